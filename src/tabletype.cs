namespace ValdaRix.Viewer.Database
{
    /// <summary>
    /// Summary description for tabletype.
    /// </summary>
    public enum tabletype:int
    {
        /// <summary>
        /// The explicit integer values let these levels be stored or compared as numbers, so
        /// changing them alters that meaning.
        /// </summary>
        IMAGE = 0,
        PATIENT = 1,
        SERIES = 2,
        STUDY = 3
    }
}
