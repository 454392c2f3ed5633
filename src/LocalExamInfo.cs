/*
 * Carries the descriptive fields of one exam as plain strings: patient, accession, modalities,
 * description, date and time, study ID and UID, sex, birthdate, referring physician and
 * institution. Each property simply reads or replaces its backing field, with no parsing, trimming
 * or validation, so values come back exactly as stored.
 */
namespace ValdaRix.Viewer.Database
{
    /// <summary>
    /// Summary description for LocalExamInfo.
    /// </summary>
    public class LocalExamInfo
    {

        /// <summary>
        /// Every field starts as an empty string, so a fresh instance never returns null; a null
        /// appears only if a caller assigns one.
        /// </summary>
        private string _PatientID = "";
        private string _PatientName = "";
        private string _Accession = "";
        private string _Modalities = "";
        private string _Description = "";
        /// <summary>
        /// Date and Time are kept as raw text; unlike SeriesType, this class has no helper that
        /// turns them into display form.
        /// </summary>
        private string _Date = "";
        private string _Time = "";
        private string _StudyID = "";
        private string _Sex = "";
        /// <summary>
        /// Birthdate is also raw text and is not compared with Date or any other field.
        /// </summary>
        private string _Birthdate = "";
        private string _ReferringMD = "";
        private string _Institution = "";
        /// <summary>
        /// StudyInstanceUID is stored apart from StudyID with no link between them, so setting one
        /// leaves the other unchanged.
        /// </summary>
        private string _StudyInstanceUID = "";

        /// <summary>
        /// PatientID and PatientName are independent, so changing one does not update the other.
        /// </summary>
        public string PatientID
        {
            get
            {
                return _PatientID;
            }
            set
            {
                _PatientID = value;
            }
        }

        public string PatientName
        {
            get
            {
                return _PatientName;
            }
            set
            {
                _PatientName = value;
            }
        }

        public string Accession
        {
            get
            {
                return _Accession;
            }
            set
            {
                _Accession = value;
            }
        }


        /// <summary>
        /// Modalities is held as one string; splitting it into separate modality codes is left to
        /// callers.
        /// </summary>
        public string Modalities
        {
            get
            {
                return _Modalities;
            }
            set
            {
                _Modalities = value;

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

        public string Date
        {
            get
            {
                return _Date;
            }
            set
            {
                _Date = value;
            }
        }
        public string Time
        {
            get
            {
                return _Time;
            }
            set
            {
                _Time = value;
            }
        }

        public string StudyID
        {
            get
            {
                return _StudyID;
            }
            set
            {
                _StudyID = value;
            }
        }


        public string Sex
        {
            get
            {
                return _Sex;
            }
            set
            {
                _Sex = value;
            }
        }

        public string Birthdate
        {
            get
            {
                return _Birthdate;
            }
            set
            {
                _Birthdate = value;
            }
        }

        public string ReferringMD
        {
            get
            {
                return _ReferringMD;
            }
            set
            {
                _ReferringMD = value;
            }
        }

        public string Institution
        {
            get
            {
                return _Institution;
            }
            set
            {
                _Institution = value;
            }
        }


        /// <summary>
        /// The setter accepts any value, including an empty string, which is also the starting
        /// value.
        /// </summary>
        public string StudyInstanceUID
        {
            get
            {
                return _StudyInstanceUID;
            }
            set
            {
                _StudyInstanceUID = value;
            }
        }



        
    }

}
