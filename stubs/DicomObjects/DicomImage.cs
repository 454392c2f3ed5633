// Stand-in for DicomObjects.DicomImage (the DicomObjects library is served by no package registry
// here): an image's data set and display area. It reads DICOM Part 10 files in explicit VR little
// endian only, and it decodes and draws no pixels.
using System.Drawing;
using System.IO;

namespace DicomObjects
{
    /// <summary>
    /// A DICOM image: its data set and the area it is shown in.
    /// </summary>
    public class DicomImage
    {
        private DicomDataSet _dataSet;
        private RectangleF _area;

        public DicomImage()
            : this(new DicomDataSet())
        {
        }

        public DicomImage(DicomDataSet dataSet)
        {
            _dataSet = dataSet;
        }

        /// <summary>
        /// Reads a DICOM Part 10 file held in memory.
        /// </summary>
        public DicomImage(byte[] bytes)
            : this(new MemoryStream(bytes))
        {
        }

        /// <summary>
        /// Reads a DICOM Part 10 file from the stream.
        /// </summary>
        public DicomImage(Stream stream)
            : this(Part10Reader.Read(stream))
        {
        }

        /// <summary>
        /// Reads a DICOM Part 10 file from disk.
        /// </summary>
        public DicomImage(string fileName)
            : this(File.ReadAllBytes(fileName))
        {
        }

        public DicomDataSet DataSet
        {
            get { return _dataSet; }
        }

        public RectangleF Area
        {
            get { return _area; }
            set { _area = value; }
        }

        public string StudyUID
        {
            get { return _dataSet.StudyUID; }
            set { _dataSet.StudyUID = value; }
        }

        public string SeriesUID
        {
            get { return _dataSet.SeriesUID; }
            set { _dataSet.SeriesUID = value; }
        }

        public string InstanceUID
        {
            get { return _dataSet.InstanceUID; }
            set { _dataSet.InstanceUID = value; }
        }

        /// <summary>
        /// Patient's Name (0010,0010) as stored, or null.
        /// </summary>
        public string Name
        {
            get { return _dataSet.GetText(0x0010, 0x0010); }
        }
    }
}
