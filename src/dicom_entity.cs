/*
 * Describes one DICOM entity's settings: ID, AE title, port, description, inactivity interval,
 * default and query/retrieve flags, and study-complete messaging through a System.Messaging queue.
 * Every member is plain storage, and nothing here opens or uses the queue.
 */
using System.Messaging;

namespace ValdaRix.Viewer.Database
{
    /// <summary>
    /// Summary description for dicom_entity.
    /// </summary>
    public class dicom_entity
    {

        /// <summary>
        /// The ID starts at -1 until a caller assigns one; Port has no initializer and starts at 0.
        /// </summary>
        private int _DicomEntityID = -1;
        private string _AETitle = "";
        private int _Port;
        private string _Description = "";

        private int _inactiveInterval = 15000;
        private bool _studyCompleteMsg;
        /// <summary>
        /// The queue name and the SCQ queue object are set independently: assigning
        /// StudyCompleteQueue does not create or change SCQ, and the StudyCompleteMsg flag checks
        /// neither.
        /// </summary>
        private string _StudyCompleteQueue = "";
        /// <summary>
        /// Both flags start false.
        /// </summary>
        private bool _allowQueryRetrieve;
        private bool _isDefault;

        /// <summary>
        /// Has no initializer, so SCQ is null until a caller assigns a MessageQueue.
        /// </summary>
        MessageQueue _SCQ;

        public System.Messaging.MessageQueue SCQ
        {
            get { return _SCQ; }
            set { _SCQ = value; }
        }

        public bool IsDefault
        {
            get { return _isDefault; }
            set { _isDefault = value; }
        }

        public int InactiveInterval
        {
            get { return _inactiveInterval; }
            set { _inactiveInterval = value; }
        }

        public bool StudyCompleteMsg
        {
            get { return _studyCompleteMsg; }
            set { _studyCompleteMsg = value; }
        }

        public bool AllowQueryRetrieve
        {
            get { return _allowQueryRetrieve; }
            set { _allowQueryRetrieve = value; }
        }

        public int DicomEntityID
        {
            get
            {
                return _DicomEntityID;
            }
            set
            {
                _DicomEntityID = value;
            }
        }

        public string AETitle
        {
            get
            {
                return _AETitle;
            }
            set
            {
                _AETitle = value;
            }
        }

        public int Port
        {
            get
            {
                return _Port;
            }
            set
            {
                _Port = value;
            }
        }

        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Description = value;
            }
        }

        public string StudyCompleteQueue
        {
            get { return _StudyCompleteQueue; }
            set { _StudyCompleteQueue = value; }
        }


    }
}
