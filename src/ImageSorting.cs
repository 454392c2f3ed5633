namespace ValdaRix.Viewer.Database
{
    /// <summary>
    /// Summary description for ImageSorting.
    /// </summary>
    public enum ImageSorting
    {
        /// <summary>
        /// The explicit numbers let these values be stored or compared as integers, so changing
        /// them alters any saved meaning.
        /// </summary>
        POS = 0,
        ASC = 1,
        DES = 2,
        OVERFLOW = 3
    }
}
