// Stand-in for DicomObjects.DicomImageCollection (the DicomObjects library is served by no
// package registry here): a plain list of images.
using System.Collections.Generic;

namespace DicomObjects
{
    /// <summary>
    /// A list of images.
    /// </summary>
    public class DicomImageCollection : List<DicomImage>
    {
    }
}
