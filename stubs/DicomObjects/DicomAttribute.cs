// Stand-in for DicomObjects.DicomAttribute (the DicomObjects library is served by no package
// registry here): one element's value, as added or as read from a file.
namespace DicomObjects
{
    /// <summary>
    /// One element of a data set.
    /// </summary>
    public class DicomAttribute
    {
        private object _value;

        public DicomAttribute(object value)
        {
            _value = value;
        }

        /// <summary>
        /// Text for text elements read from a file, the bytes for the others; what was added
        /// otherwise.
        /// </summary>
        public object Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
