// Stand-in for DicomObjects.DicomDataSet (the DicomObjects library is served by no package
// registry here): elements by group and element, with the members the viewer database calls.
using System;
using System.Collections.Generic;
using DicomObjects.Enums;

namespace DicomObjects
{
    /// <summary>
    /// A set of DICOM elements keyed by group and element.
    /// </summary>
    public class DicomDataSet
    {
        private SortedDictionary<uint, DicomAttribute> _elements = new SortedDictionary<uint, DicomAttribute>();
        private ValidationTypes _validationTypes;
        private object _tag;

        public ValidationTypes ValidationTypes
        {
            get { return _validationTypes; }
            set { _validationTypes = value; }
        }

        /// <summary>
        /// Free use of the caller.
        /// </summary>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// Study Instance UID (0020,000D).
        /// </summary>
        public string StudyUID
        {
            get { return GetText(0x0020, 0x000D); }
            set { Add(0x0020, 0x000D, value); }
        }

        /// <summary>
        /// Series Instance UID (0020,000E).
        /// </summary>
        public string SeriesUID
        {
            get { return GetText(0x0020, 0x000E); }
            set { Add(0x0020, 0x000E, value); }
        }

        /// <summary>
        /// SOP Instance UID (0008,0018).
        /// </summary>
        public string InstanceUID
        {
            get { return GetText(0x0008, 0x0018); }
            set { Add(0x0008, 0x0018, value); }
        }

        /// <summary>
        /// The element at the tag, or null when the data set has none.
        /// </summary>
        public DicomAttribute this[int group, int element]
        {
            get
            {
                DicomAttribute attribute;
                _elements.TryGetValue(Key(group, element), out attribute);
                return attribute;
            }
        }

        /// <summary>
        /// Adds the element, or replaces the value of the one already at that tag.
        /// </summary>
        public void Add(int group, int element, object value)
        {
            _elements[Key(group, element)] = new DicomAttribute(value);
        }

        /// <summary>
        /// The element's value as text, or null when the data set has none.
        /// </summary>
        internal string GetText(int group, int element)
        {
            DicomAttribute attribute = this[group, element];
            return attribute == null ? null : Convert.ToString(attribute.Value);
        }

        private static uint Key(int group, int element)
        {
            return ((uint)group << 16) | (uint)(element & 0xFFFF);
        }
    }
}
