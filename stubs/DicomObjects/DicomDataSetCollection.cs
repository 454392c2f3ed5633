// Stand-in for DicomObjects.DicomDataSetCollection (the DicomObjects library is served by no
// package registry here): a plain list of data sets.
using System.Collections.Generic;

namespace DicomObjects
{
    /// <summary>
    /// A list of data sets.
    /// </summary>
    public class DicomDataSetCollection : List<DicomDataSet>
    {
    }
}
