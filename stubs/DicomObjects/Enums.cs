// Stand-in for DicomObjects.Enums (the DicomObjects library is served by no package registry
// here): the enumerations the viewer database names, each with its default member only.
namespace DicomObjects.Enums
{
    /// <summary>
    /// Checks applied to values added to a data set.
    /// </summary>
    public enum ValidationTypes
    {
        None = 0
    }

    /// <summary>
    /// How an image is stretched into its area.
    /// </summary>
    public enum StretchModes
    {
        None = 0
    }

    /// <summary>
    /// How an image is rotated.
    /// </summary>
    public enum RotateState
    {
        None = 0
    }

    /// <summary>
    /// How an image is flipped.
    /// </summary>
    public enum FlipState
    {
        None = 0
    }
}
