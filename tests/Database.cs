using ValdaRix.Config.Definitions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValdaRix.Viewer.Database.Tests
{
    /// <summary>
    /// The sample database that db/start.sh loads, opened as the viewer opens it.
    /// </summary>
    public static class Database
    {
        public const string Key = @"HKEY_CURRENT_USER\Software\ValdaRix\Viewer";
        public const string DSN = "Server=127.0.0.1;Port=3307;Database=viewer;Uid=viewer;Pwd=viewer;SslMode=Disabled";
        public const string Study = "1.2.3.1.1";
        public const string ExcludedClass = "1.2.840.10008.5.1.4.1.1.88.11";

        /// <summary>
        /// Saves the DSN option and opens the database.
        /// </summary>
        public static ViewerDB Open()
        {
            Util.SetRegString(Key, OptionNames.iRecallDatabaseConnection.DotNetConnectorDSN, DSN);
            return new ViewerDB();
        }
    }
}
