namespace ValdaRix.Config.Definitions
{
    /// <summary>
    /// Names of the viewer's options, grouped by the part that reads them. Each constant holds
    /// its own name.
    /// </summary>
    public class OptionNames
    {
        /// <summary>
        /// The database connection.
        /// </summary>
        public class iRecallDatabaseConnection
        {
            public const string DotNetConnectorDSN = "DotNetConnectorDSN";
            public const string DotNetConnectorName = "DotNetConnectorName";
        }

        /// <summary>
        /// The DICOM server's tables.
        /// </summary>
        public class DICOMServer
        {
            public const string SeriesTableName = "SeriesTableName";
            public const string ImageTableName = "ImageTableName";
        }
    }
}
