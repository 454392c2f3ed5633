/*
 * Holds the five parts of one image file path: base path, study, series and image directory names,
 * and suffix. ToString joins them into a single backslash-separated path; the parts are only
 * stored, never checked.
 */
namespace ValdaRix.Viewer.Database
{
    /// <summary>
    /// Summary description for ImageFileName.
    /// </summary>
    public class ImageFileName
    {
        public string BasePath
        {
            get { return _BasePath; }
            set { _BasePath = value; }
        }

        public string StudyDir
        {
            get { return _studyDir; }
            set { _studyDir = value; }
        }

        public string SeriesDir
        {
            get { return _seriesDir; }
            set { _seriesDir = value; }
        }

        public string ImageDir
        {
            get { return _imageDir; }
            set { _imageDir = value; }
        }

        public string Suffix
        {
            get { return _suffix; }
            set { _suffix = value; }
        }

        private string _BasePath = "";

        private string _studyDir = "";

        private string _seriesDir = "";

        public string _imageDir = "";

        private string _suffix = "";

        /// <summary>
        /// Arguments map one to one onto the parts in path order and are not checked; a null part
        /// becomes an empty segment when ToString joins them.
        /// </summary>
        public ImageFileName(string BaseDir, string Study, string Series, string Image, string suffix)
        {
            _BasePath = BaseDir;
            _studyDir = Study;
            _seriesDir = Series;
            _imageDir = Image;
            _suffix = suffix;
        }
            
        public override string ToString()
        {
            // With BasePath "root", StudyDir "st", SeriesDir "se", ImageDir "im" and Suffix "dcm"
            // this gives root\st\se\im.dcm; an empty Suffix still leaves the trailing dot.
            return BasePath + "\\" + StudyDir + "\\" + SeriesDir + "\\" + ImageDir + "." + Suffix;
        }



    }
}
