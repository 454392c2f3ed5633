using System;
using System.Collections.Generic;
using System.Globalization;
using DicomObjects;

namespace ValdaRix.Dicom.Dictionary
{
    /// <summary>
    /// The DICOM attributes that the image and series tables store, by keyword.
    /// </summary>
    public class MasterDicomDictionary
    {
        private static object _ClassLock = typeof(MasterDicomDictionary);
        private static MasterDicomDictionary _MasterDicomDictionary = null;
        private Dictionary<string, int[]> _tags = new Dictionary<string, int[]>();

        private MasterDicomDictionary()
        {
            _tags.Add("SOPClassUID", new int[] { 0x0008, 0x0016 });
            _tags.Add("SOPInstanceUID", new int[] { 0x0008, 0x0018 });
            _tags.Add("SeriesDate", new int[] { 0x0008, 0x0021 });
            _tags.Add("SeriesTime", new int[] { 0x0008, 0x0031 });
            _tags.Add("Modality", new int[] { 0x0008, 0x0060 });
            _tags.Add("SeriesDescription", new int[] { 0x0008, 0x103E });
            _tags.Add("StudyInstanceUID", new int[] { 0x0020, 0x000D });
            _tags.Add("SeriesInstanceUID", new int[] { 0x0020, 0x000E });
            _tags.Add("SeriesNumber", new int[] { 0x0020, 0x0011 });
            _tags.Add("InstanceNumber", new int[] { 0x0020, 0x0013 });
            _tags.Add("ImagePositionPatient", new int[] { 0x0020, 0x0032 });
            _tags.Add("ImageOrientationPatient", new int[] { 0x0020, 0x0037 });
        }

        public static MasterDicomDictionary GetInstance()
        {
            lock (_ClassLock)
            {
                if (_MasterDicomDictionary == null)
                {
                    _MasterDicomDictionary = new MasterDicomDictionary();
                }
                return _MasterDicomDictionary;
            }
        }

        public bool IsIn(string keyword)
        {
            return _tags.ContainsKey(keyword);
        }

        /// <summary>
        /// The keyword's group and element, or null for a keyword the dictionary lacks.
        /// </summary>
        public int[] GetTag(string keyword)
        {
            int[] tag;
            _tags.TryGetValue(keyword, out tag);
            return tag;
        }

        /// <summary>
        /// The attribute's value as invariant text, or null for no attribute.
        /// </summary>
        public static string GetAttrAsString(DicomAttribute attribute)
        {
            if (attribute == null)
            {
                return null;
            }
            return Convert.ToString(attribute.Value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Looks attributes of a data set up by dictionary keyword.
    /// </summary>
    public static class DicomDataSetKeywords
    {
        /// <summary>
        /// The data set's attribute for the keyword, or null where the keyword is unknown or the
        /// attribute absent.
        /// </summary>
        public static DicomAttribute Attr(this DicomDataSet dataSet, string keyword)
        {
            int[] tag = MasterDicomDictionary.GetInstance().GetTag(keyword);
            return tag == null ? null : dataSet[tag[0], tag[1]];
        }
    }
}
