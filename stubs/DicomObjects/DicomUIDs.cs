// Stand-in for DicomObjects.DicomUIDs (the DicomObjects library is served by no package registry
// here): only the SOP class that the viewer database names.
namespace DicomObjects
{
    /// <summary>
    /// Well-known DICOM UIDs.
    /// </summary>
    public static class DicomUIDs
    {
        /// <summary>
        /// SOP class UIDs.
        /// </summary>
        public static class SOPClasses
        {
            public const string GrayscaleSoftcopyPresentationState = "1.2.840.10008.5.1.4.1.1.11.1";
        }
    }
}
