// Stand-in for DicomObjects.DicomLabel (the DicomObjects library is served by no package
// registry here): the viewer database only holds labels in lists and fields, so it is empty.
namespace DicomObjects
{
    /// <summary>
    /// A label drawn over an image; it carries nothing here.
    /// </summary>
    public class DicomLabel
    {
    }
}
