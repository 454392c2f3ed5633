/*
 * Reads and writes a DICOM viewer's relational store of patients, studies, series and images
 * through ADO.NET provider factories, so the concrete driver is chosen by a provider name read
 * from the registry. The constructor resolves the connection string and provider once and loads
 * the set of SOP Class UIDs to hide; after that, each public method opens its own connection, runs
 * one query and fills a list, collection, entity or binding source supplied by the caller. The
 * excluded set is the only state shared across calls: ReturnAllImages and GetImageList drop rows
 * whose SOP class is in it. The two series methods call GetSeriesRelatedInstances once per row,
 * which opens a second connection while the first reader is still open. Error handling differs by
 * method: the series queries rethrow to the caller, while the rest log through RALNEZOLog and
 * return false, partial or empty results.
 */
namespace ValdaRix.Viewer.Database
{
    #region Using Directives
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Linq;
    using System.Windows.Forms;
    using System.Reflection;

    using ValdaRix.Dicom.Dictionary;

    using Wintellect.PowerCollections;

    using ValdaRix.Common.Logger;
    using ValdaRix.Config;

    using DicomObjects;
    using DicomObjects.Enums;
    #endregion


    /// <summary>
    /// Each instance holds its own connection settings and exclusion set. A constructor failure
    /// throws, so any instance that exists has a non-empty DSN and an exclusion set loaded for the
    /// "RALNEZOView" mnemonic.
    /// </summary>
    public class ViewerDB
    {

        /// <summary>
        /// SOP Class UIDs whose instances are left out of the image lists. Created in the
        /// constructor and filled from the mapviewersopclassomit table. Because it is a Set, a UID
        /// listed twice in that table is stored once.
        /// </summary>
        private Set<string> _excludedSOPClasses;
        /// <summary>
        /// The setter replaces the set object outright. GetViewerExclusions clears whatever object
        /// this property holds at that moment, and ReturnAllImages and GetImageList read the field
        /// directly, so a replacement affects both of them.
        /// </summary>
        public Set<string> ExcludedSOPClasses
        {
            get { return _excludedSOPClasses; }
            set { _excludedSOPClasses = value; }
        }

        #region Private Vars
        /// <summary>
        /// Invariant name passed to DbProviderFactories.GetFactory on every call. It is set once in
        /// the constructor and never changed afterwards.
        /// </summary>
        String _providerName = "";
        /// <summary>
        /// Connection string assigned to each new connection. It is derived once in the constructor
        /// from the registry DSN, never read from the registry again.
        /// </summary>
        String _connectionstring = "";
        #endregion

        #region Constructor

        /// <summary>
        /// Order matters here: the connection string and provider must be known before
        /// GetViewerExclusions runs its query, and the exclusion set must exist before that call.
        /// </summary>
        public ViewerDB()
        {
            try
            {
                // An empty default means a missing registry value and an empty stored value are
                // treated alike and both rejected on the next line.
                string dotNetConnectorDSN = Util.GetRegString(ValdaRix.Config.Definitions.OptionNames.iRecallDatabaseConnection.DotNetConnectorDSN, "");

                if (dotNetConnectorDSN == "")
                {
                    // This exception is caught below, logged and rethrown, so no instance is
                    // created without a DSN.
                    throw new Exception("Missing DotNetConnectorDSN");
                }

                // The stored DSN is not used as is. It is passed through
                // Formatter.TransformToDisplay with a fixed key, and the result becomes the
                // connection string for every later connection.
                _connectionstring = ValdaRix.Utilities.Formatter.TransformToDisplay(dotNetConnectorDSN, "YOUR_CONNECTION_KEY");
                // When the registry has no provider name, the MySql.Data.MySqlClient factory is
                // used. That factory must be registered with DbProviderFactories, or every method
                // fails when it calls GetFactory.
                _providerName = Util.GetRegString(ValdaRix.Config.Definitions.OptionNames.iRecallDatabaseConnection.DotNetConnectorName, "MySql.Data.MySqlClient");
                // The set must be created before the next call. GetViewerExclusions dereferences
                // the ExcludedSOPClasses property both inside its try block and in its return
                // statement, and the return statement sits outside the try, so a null set would
                // throw out of the constructor.
                _excludedSOPClasses = new Set<string>();

                // The field is passed as the target, so the set this call clears and the set it
                // fills are the same object. The boolean result is ignored. A query failure is
                // logged inside the call rather than thrown, which leaves the set empty and
                // excludes nothing.
                GetViewerExclusions("RALNEZOView", _excludedSOPClasses);
            }
            catch (Exception _e)
            {
                // Any failure, including the missing DSN above, is logged and then rethrown to
                // whoever constructs the object.
                RALNEZOLog.LogMessage(RALNEZOLog.LogMessageType.ERROR, string.Format("ViewDB Constructor: {0}", _e.Message));
                throw _e;
            }
        }

        #endregion Constructor

        #region Private Methods

        /// <summary>
        /// Every query parameter in this class goes through this helper, so each value is bound as
        /// a string. A null argument is sent as an empty string, never as DBNull, so a null UID
        /// matches only rows whose column holds an empty string.
        /// </summary>
        private static void AddParameter(DbCommand cmd, string name, string value)
        {
            DbParameter param = cmd.CreateParameter();
            param.ParameterName = name;
            param.Value = value ?? string.Empty;
            cmd.Parameters.Add(param);
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Counts the image rows that belong to one series within one study. A COUNT with no GROUP
        /// BY returns one row, so the result is that count; 0 is returned only if no row comes
        /// back. Failures are rethrown. GetSeries and GetSelectedSeries catch them and store 0 for
        /// that series.
        /// </summary>
        public int GetSeriesRelatedInstances(string StudyInstanceUID, string SeriesUID)
        {
            int returnCount = 0;
            String sql = "";
            try
            {
                DbProviderFactory factory = DbProviderFactories.GetFactory(_providerName);
                using (DbConnection conn = factory.CreateConnection())
                {
                    conn.ConnectionString = _connectionstring;
                    conn.Open();
                    // Both UIDs must match. A series UID that was stored under a different study
                    // gives 0 here.
                    sql = "SELECT COUNT(image.SOPInstanceUID) AS SeriesInstances FROM image WHERE image.SeriesInstanceUID = @SeriesUID AND image.StudyInstanceUID = @StudyInstanceUID;";

                    DbCommand cmd = factory.CreateCommand();
                    cmd.CommandText = sql;
                    cmd.Connection = conn;
                    AddParameter(cmd, "@SeriesUID", SeriesUID);
                    AddParameter(cmd, "@StudyInstanceUID", StudyInstanceUID);

                    // The reader is closed explicitly at the end. If an exception is thrown first,
                    // the enclosing using block still disposes the connection.
                    DbDataReader reader = cmd.ExecuteReader();
                    if (reader.HasRows == true)
                    {
                        if (reader.Read())
                        {
                            try
                            {
                                // Convert.ToInt32 accepts the provider's integer type for COUNT,
                                // whatever its width. For example, a series with 3 image rows
                                // returns 3.
                                returnCount = Convert.ToInt32(reader["SeriesInstances"]);
                            }
                            catch (InvalidCastException ice)
                            {
                                throw ice;
                            }
                        }
                    }
                    reader.Close();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return returnCount;
        }

        /// <summary>
        /// Fills SeriesList with the rows of the series table that belong to StudyUID and whose UID
        /// is in SeriesUIDCollection, one SeriesType per row. The list is cleared first, so earlier
        /// contents never survive. Each result also carries an image count from
        /// GetSeriesRelatedInstances. Database errors propagate to the caller.
        /// </summary>
        public void GetSelectedSeries(String StudyUID, List<SeriesType> SeriesList, List<String> SeriesUIDCollection)
        {
            String sql = "";
            SeriesList.Clear();
            // An empty collection would produce "AND ()", which is not valid SQL. Returning here
            // leaves the list cleared and empty instead.
            if (SeriesUIDCollection.Count == 0)
            {
                return;
            }
            try
            {
                sql = "SELECT `SeriesNumber` as \"Series Number\",`SeriesDescription` as \"Series Description\"" +
                    ",`SeriesDate` as \"Series Date\",`SeriesTime` as \"Series Time\",`Modality`, `SeriesInstanceUID` from series " +
                        " WHERE series.ReferencedStudyComponent = @StudyUID AND (";

                // The series conditions are grouped, so the study filter holds for each of them.
                for (int i = 0; i < SeriesUIDCollection.Count; i++)
                {
                    // Placeholders are numbered by position. With two UIDs the clause ends "... =
                    // @StudyUID AND (`SeriesInstanceUID` =  @SeriesUID0 OR `SeriesInstanceUID` =
                    // @SeriesUID1);".
                    sql += String.Format("`SeriesInstanceUID` =  @SeriesUID{0}", i);
                    // " OR " goes only between terms, so the last placeholder is followed directly
                    // by the closing parenthesis.
                    if (i < SeriesUIDCollection.Count - 1)
                    {
                        sql += " OR ";
                    }


                }
                // This closes the group opened after the study filter.
                sql += ");";

                DbProviderFactory factory = DbProviderFactories.GetFactory(_providerName);
                using (DbConnection conn = factory.CreateConnection())
                {
                    conn.ConnectionString = _connectionstring;
                    conn.Open();
                    DbCommand cmd = factory.CreateCommand();
                    cmd.CommandText = sql;
                    cmd.Connection = conn;
                    AddParameter(cmd, "@StudyUID", StudyUID);
                    for (int i = 0; i < SeriesUIDCollection.Count; i++)
                    {
                        // The parameter names are built with the same index i as the SQL text, so
                        // @SeriesUIDn always binds SeriesUIDCollection[n]. A duplicate UID in the
                        // collection only repeats an OR term; it does not duplicate rows.
                        AddParameter(cmd, "@SeriesUID" + i, SeriesUIDCollection[i]);
                    }

                    DbDataReader reader = cmd.ExecuteReader();

                    if (reader.HasRows == true)
                    {
                        while (reader.Read())
                        {
                            // Each column is read in its own try block. A column that fails
                            // becomes an empty string, and the row is still added.
                            SeriesType st = new SeriesType();

                            try
                            {
                                try
                                {
                                    st.SeriesNumber = reader["Series Number"].ToString();
                                }
                                catch (Exception)
                                {
                                    st.SeriesNumber = "";
                                }
                                try
                                {
                                    st.SeriesDescription = reader["Series Description"].ToString();
                                }
                                catch (Exception)
                                {
                                    st.SeriesDescription = "";
                                }
                                try
                                {
                                    st.SeriesDate = reader["Series Date"].ToString();
                                }
                                catch (Exception)
                                {
                                    st.SeriesDate = "";
                                }
                                try
                                {
                                    st.SeriesTime = reader["Series Time"].ToString();
                                }
                                catch (Exception)
                                {
                                    st.SeriesTime = "";
                                }
                                try
                                {
                                    st.SeriesModality = reader["Modality"].ToString();
                                }
                                catch (Exception)
                                {
                                    st.SeriesModality = "";
                                }

                                try
                                {
                                    // The UID must be read before the count below, because that
                                    // count looks images up by it. A failed read leaves "" here,
                                    // and the count for "" is normally 0.
                                    st.SeriesInstanceUID = reader["SeriesInstanceUID"].ToString();
                                }
                                catch (Exception)
                                {
                                    st.SeriesInstanceUID = "";
                                }

                                try
                                {
                                    // This opens a second connection while this method's reader is
                                    // still open on the first one. Any failure there is stored as
                                    // 0 rather than ending the listing.
                                    st.SeriesInstances = GetSeriesRelatedInstances(StudyUID, st.SeriesInstanceUID);
                                }
                                catch (Exception)
                                {
                                    st.SeriesInstances = 0;
                                }

                                try
                                {
                                    // The display fields are computed after all raw columns are
                                    // set. An exception from either one is swallowed as an empty
                                    // string.
                                    st.SeriesDisplayTime = st.GetSeriesDisplayTime();
                                }
                                catch (Exception)
                                {
                                    st.SeriesDisplayTime = "";
                                }

                                try
                                {
                                    st.SeriesDisplayDate = st.GetSeriesDisplayDate();
                                }
                                catch (Exception)
                                {
                                    st.SeriesDisplayDate = "";
                                }

                                // A row reaches the list once all its fields, each possibly
                                // defaulted, are assigned.
                                SeriesList.Add(st);

                            }
                            catch (InvalidCastException ice)
                            {
                                // The reader is closed before rethrowing, and the outer handler
                                // passes the exception on to the caller.
                                reader.Close();
                                throw ice;
                            }
                            catch (Exception ex)
                            {
                                reader.Close();
                                throw ex;
                            }
                        }
                    }
                    // Reached normally, including when the query returned no rows.
                    reader.Close();
                }
            }
            catch (Exception ex)
            {

                // Unlike the methods further down, which log and return, this method lets database
                // and connection errors reach the caller.
                throw ex;

            }
        }

        // Get a list of all series in a study
        public void GetSeries(String StudyUID, List<SeriesType> SeriesList)
        {

            // Same row mapping as GetSelectedSeries but without the UID filter. It returns every
            // series whose ReferencedStudyComponent equals StudyUID, in whatever order the
            // database yields.
            String sql = "";
            // Cleared first, so on success the list holds only this study's series. If an
            // exception is thrown partway through, the list keeps the rows added before it.
            SeriesList.Clear();

            try
            {

                DbProviderFactory factory = DbProviderFactories.GetFactory(_providerName);
                using (DbConnection conn = factory.CreateConnection())
                {
                    conn.ConnectionString = _connectionstring;
                    conn.Open();
                    // The aliases with spaces must match the reader keys used below exactly; a
                    // mismatch turns that field into "" through its catch block.
                    sql = "SELECT `SeriesNumber` as \"Series Number\",`SeriesDescription` as \"Series Description\"" +
                        ",`SeriesDate` as \"Series Date\",`SeriesTime` as \"Series Time\",`Modality`, `SeriesInstanceUID` from series " +
                            " WHERE series.ReferencedStudyComponent = @StudyUID;";

                    DbCommand cmd = factory.CreateCommand();
                    cmd.CommandText = sql;
                    cmd.Connection = conn;
                    AddParameter(cmd, "@StudyUID", StudyUID);

                    DbDataReader reader = cmd.ExecuteReader();

                    if (reader.HasRows == true)
                    {
                        while (reader.Read())
                        {
                            SeriesType st = new SeriesType();
                            try
                            {
                                try
                                {
                                    st.SeriesNumber = reader["Series Number"].ToString();
                                }
                                catch (Exception)
                                {
                                    st.SeriesNumber = "";
                                }
                                try
                                {
                                    st.SeriesDescription = reader["Series Description"].ToString();
                                }
                                catch (Exception)
                                {
                                    st.SeriesDescription = "";
                                }
                                try
                                {
                                    st.SeriesDate = reader["Series Date"].ToString();
                                }
                                catch (Exception)
                                {
                                    st.SeriesDate = "";
                                }
                                try
                                {
                                    st.SeriesTime = reader["Series Time"].ToString();
                                }
                                catch (Exception)
                                {
                                    st.SeriesTime = "";
                                }
                                try
                                {
                                    st.SeriesModality = reader["Modality"].ToString();
                                }
                                catch (Exception)
                                {
                                    st.SeriesModality = "";
                                }
                                try
                                {
                                    st.SeriesInstanceUID = reader["SeriesInstanceUID"].ToString();
                                }
                                catch (Exception)
                                {
                                    st.SeriesInstanceUID = "";
                                }

                                try
                                {
                                    // One extra connection and count query runs per series row. A
                                    // study with N series therefore makes N + 1 round trips.
                                    st.SeriesInstances = GetSeriesRelatedInstances(StudyUID, st.SeriesInstanceUID);
                                }
                                catch (Exception)
                                {
                                    st.SeriesInstances = 0;
                                }

                                try
                                {
                                    st.SeriesDisplayTime = st.GetSeriesDisplayTime();
                                }
                                catch (Exception)
                                {
                                    st.SeriesDisplayTime = "";
                                }

                                try
                                {
                                    st.SeriesDisplayDate = st.GetSeriesDisplayDate();
                                }
                                catch (Exception)
                                {
                                    st.SeriesDisplayDate = "";
                                }

                                SeriesList.Add(st);
                            }
                            catch (InvalidCastException ice)
                            {
                                // Closing the reader here is followed by a rethrow, and the outer
                                // catch rethrows again to the caller.
                                reader.Close();
                                throw ice;
                            }
                            catch (Exception ex)
                            {
                                reader.Close();
                                throw ex;
                            }
                        }
                    }
                    reader.Close();
                }
            }
            catch (Exception ex)
            {

                throw ex;

            }
        }

        /// <summary>
        /// Inserts one row into the image or series table, built from a DicomDataSet using the
        /// column list, table name, SELECT text and schema held by VDBConfigMgr. PATIENT and any
        /// other value return true without writing anything. It returns false, after logging, when
        /// configuration, connection, mapping or insert fails. It never throws.
        /// </summary>
        public bool AddPresentationStateToDatabase(DicomDataSet img, tabletype tt)
        {
            bool ok = true;
            String tableName = null;
            List<string> columnNames;
            String sqlInsertString = "";
            DataTable schema = null;
            DataSet mySchema = new DataSet();

            // This is called only for its side effects; the instance it returns is discarded.
            // GetAttrAsString below is used statically.
            MasterDicomDictionary.GetInstance();

            VDBConfigMgr vdbConfigMgr;

            try
            {
                vdbConfigMgr = VDBConfigMgr.GetVDBConfigMgr();

                switch (tt)
                {
                    case tabletype.IMAGE:
                        columnNames = vdbConfigMgr.imageNames;
                        tableName = vdbConfigMgr.ImageTableName;
                        sqlInsertString = vdbConfigMgr.ImageInsertString;
                        // DataSet.Clone copies structure without data, so adding the new row
                        // touches only this copy, never the schema held by the config manager.
                        mySchema = vdbConfigMgr.ImageTableSchema.Clone();
                        break;
                    case tabletype.SERIES:
                        columnNames = vdbConfigMgr.seriesNames;
                        tableName = vdbConfigMgr.SeriesTableName;
                        sqlInsertString = vdbConfigMgr.SeriesInsertString;
                        mySchema = vdbConfigMgr.SeriesTableSchema.Clone();
                        break;
                    case tabletype.PATIENT:
                    default:
                        // Returning the initial true means a PATIENT request reports success
                        // although no row is written.
                        return ok;

                }

                DbProviderFactory factory = DbProviderFactories.GetFactory(_providerName);
                using (DbConnection conn = factory.CreateConnection())
                {
                    conn.ConnectionString = _connectionstring;
                    conn.Open();
                    try
                    {
                        DbCommand cmd = factory.CreateCommand();
                        cmd.CommandType = CommandType.Text;
                        // The configured string is run as the adapter's SELECT. The command
                        // builder derives the INSERT statement from that SELECT.
                        cmd.CommandText = sqlInsertString;

                        cmd.Connection = conn;

                        DbDataAdapter adapter = factory.CreateDataAdapter();
                        adapter.SelectCommand = cmd;

                        DbCommandBuilder builder = factory.CreateCommandBuilder();
                        builder.DataAdapter = adapter;
                        // Backtick quoting lets the generated INSERT name columns containing
                        // spaces or reserved words.
                        builder.QuotePrefix = "`";
                        builder.QuoteSuffix = "`";

                        // Only the first table of the cloned schema is used; the row is built
                        // against its columns.
                        schema = mySchema.Tables[0];

                        DataRow row = schema.NewRow();

                        // Every configured column gets one lookup. A column whose value stays
                        // empty is left unset, so the row keeps that column's default.
                        for (int k = 0; k < columnNames.Count; k++)
                        {
                            String columnName = columnNames[k];
                            String columnValue = "";
                            DicomAttribute at = null;
                            try
                            {
                                //Special case for Series table: Get StudyInstanceUID of the parent
                                if (tt == tabletype.SERIES && columnName.CompareTo("ReferencedStudyComponent") == 0)
                                {
                                    at = img.Attr("StudyInstanceUID");
                                }
                                else
                                {
                                    at = img.Attr(columnName);
                                }

                                // Any exception from the lookup or the conversion is swallowed by
                                // the empty catch below. That leaves columnValue as "", and the
                                // column is skipped.
                                columnValue = MasterDicomDictionary.GetAttrAsString(at);

                            }
                            catch (Exception)
                            {
                            }
                            if (columnValue != null && columnValue.Length > 0)
                            {
                                // Values longer than the configured column width are cut, not
                                // rejected. With a maximum of 64, a 70-character UID keeps its
                                // first 64 characters. A negative maximum makes Remove throw, and
                                // the whole insert is logged and reported as false.
                                int maxLength = vdbConfigMgr.GetColumnMaxLength(tableName, columnName);
                                if (columnValue.Length > maxLength)
                                {
                                    columnValue = columnValue.Remove(maxLength);
                                }
                                row[columnName] = columnValue;
                            }
                        }
                        // The row must be added to the table before Update, because Update sends
                        // only rows in the Added state.
                        schema.Rows.Add(row);

                        // GetInsertCommand reads the SELECT's schema over the open connection, so
                        // it has to run inside this using block.
                        adapter.InsertCommand = builder.GetInsertCommand();
                        adapter.Update(schema);
                    }
                    catch (Exception _e)
                    {
                        // Mapping or insert failures are logged with the table name and turn the
                        // result to false. The connection is still disposed.
                        RALNEZOLog.LogMessage(RALNEZOLog.LogMessageType.ERROR, string.Format("InsertRow: [{0}] = {1}", tableName, _e.Message));
                        ok = false;
                    }
                }
            }
            catch (DbException _e)
            {
                // Database errors raised before the inner block, for example while opening the
                // connection, also log the provider's error code.
                RALNEZOLog.LogMessage(RALNEZOLog.LogMessageType.ERROR, string.Format("InsertRow: [{0}] = {1} Code = {2}", tableName, _e.Message, _e.ErrorCode));
                ok = false;
            }
            catch (Exception _e)
            {
                // Other failures, such as a missing configuration manager, are logged here.
                // tableName may still be null at that point.
                RALNEZOLog.LogMessage(RALNEZOLog.LogMessageType.ERROR, string.Format("InsertRow: [{0}] = {1}", tableName, _e.Message));
                ok = false;
            }
            return ok;
        }

        /// <summary>
        /// Appends one ImageFileName for each image row of the study whose SOP class is not
        /// excluded. Names is not cleared, so repeated calls accumulate. Nothing is thrown: errors
        /// are logged, and the caller keeps whatever was added.
        /// </summary>
        public void ReturnAllImages(string StudyUID, string basePath, ImageFileCollection Names, string Suffix)
        {
            String sql = "";
            try
            {
                DbProviderFactory factory = DbProviderFactories.GetFactory(_providerName);
                using (DbConnection conn = factory.CreateConnection())
                {
                    conn.ConnectionString = _connectionstring;
                    conn.Open();

                    sql = "Select `StudyInstanceUID`,`SeriesInstanceUID`,`SOPInstanceUID`,`SOPClassUID` From image Where `StudyInstanceUID` = @StudyUID;";

                    DbCommand cmd = factory.CreateCommand();
                    cmd.CommandText = sql;
                    cmd.Connection = conn;
                    AddParameter(cmd, "@StudyUID", StudyUID);
                    DbDataReader reader = cmd.ExecuteReader();
                    if (reader.HasRows == true)
                    {
                        while (reader.Read())
                        {
                            try
                            {
                                // Exclusion is checked against the set loaded at construction, or
                                // as later changed. Rows whose class is listed are skipped
                                // silently.
                                if (!_excludedSOPClasses.Contains(reader["SOPClassUID"].ToString()))
                                {
                                    String SSUID = reader["StudyInstanceUID"].ToString();
                                    String SRUID = reader["SeriesInstanceUID"].ToString();
                                    String iUID = reader["SOPInstanceUID"].ToString();
                                    // The path comes from basePath, the study, series and instance
                                    // UIDs, and Suffix, in that order. GetImageList builds its
                                    // paths the same way.
                                    ImageFileName fileName = new ImageFileName(basePath, SSUID, SRUID, iUID, Suffix);
                                    Names.Add(fileName);
                                }
                            }
                            catch (Exception _e)
                            {
                                // A failure on one row is logged and only that row is dropped; the
                                // loop continues with the next one.
                                RALNEZOLog.LogMessage(RALNEZOLog.LogMessageType.ERROR, string.Format("{0} error adding image name: {1}", MethodInfo.GetCurrentMethod().Name, _e.Message));
                            }
                        }
                    }
                    reader.Close();
                }
            }
            catch (Exception _e)
            {
                RALNEZOLog.LogMessage(RALNEZOLog.LogMessageType.ERROR, string.Format("{0}: {1}", MethodInfo.GetCurrentMethod().Name, _e.Message));
            }
        }

        /// <summary>
        /// Runs the caller's SQL text exactly as given, with no parameters, and appends one
        /// LocalExamInfo per result row. Columns are matched by name, so the query must return them
        /// under the names read below. Any column it lacks throws IndexOutOfRangeException in the
        /// indexer, and its catch turns that field into "".
        /// </summary>
        public void ReturnFilteredLocalStudies(List<LocalExamInfo> localExamInfoList, String Sql)
        {

            try
            {
                DbProviderFactory factory = DbProviderFactories.GetFactory(_providerName);
                using (DbConnection conn = factory.CreateConnection())
                {
                    conn.ConnectionString = _connectionstring;
                    conn.Open();

                    DbCommand cmd = factory.CreateCommand();
                    cmd.CommandText = Sql;
                    cmd.Connection = conn;
                    // The list is not cleared. A failure in the query or while reading is logged
                    // below, and the rows added before it stay in the list.
                    DbDataReader reader = cmd.ExecuteReader();
                    if (reader.HasRows == true)
                    {
                        while (reader.Read())
                        {
                            // Every field has its own fallback, so a row is always added, even
                            // when all of its fields are empty.
                            LocalExamInfo lxIf = new LocalExamInfo();
                            try
                            {
                                lxIf.PatientID = reader["PatientID"].ToString();
                            }
                            catch (Exception)
                            {
                                lxIf.PatientID = "";
                            }

                            try
                            {
                                lxIf.PatientName = reader["PatientsName"].ToString();
                            }
                            catch (Exception)
                            {
                                lxIf.PatientName = "";
                            }
                            try
                            {
                                lxIf.Accession = reader["AccessionNumber"].ToString();
                            }
                            catch (Exception)
                            {
                                lxIf.Accession = "";
                            }

                            try
                            {
                                lxIf.Modalities = reader["ModalitiesInStudy"].ToString();
                            }
                            catch (Exception)
                            {
                                lxIf.Modalities = "";
                            }

                            try
                            {
                                lxIf.Description = reader["StudyDescription"].ToString();
                            }
                            catch (Exception)
                            {
                                lxIf.Description = "";
                            }

                            try
                            {
                                lxIf.Date = reader["StudyDate"].ToString();
                            }
                            catch (Exception)
                            {
                                lxIf.Date = "";
                            }

                            try
                            {
                                lxIf.Time = reader["StudyTime"].ToString();
                            }
                            catch (Exception)
                            {
                                lxIf.Time = "";
                            }

                            try
                            {
                                lxIf.StudyID = reader["StudyID"].ToString();
                            }
                            catch (Exception)
                            {
                                lxIf.StudyID = "";
                            }

                            try
                            {
                                lxIf.Sex = reader["PatientsSex"].ToString();
                            }
                            catch (Exception)
                            {
                                lxIf.Sex = "";
                            }

                            try
                            {
                                lxIf.Birthdate = reader["PatientsBirthDate"].ToString();
                            }
                            catch (Exception)
                            {
                                lxIf.Birthdate = "";
                            }

                            try
                            {
                                lxIf.ReferringMD = reader["ReferringPhysiciansName"].ToString();
                            }
                            catch (Exception)
                            {
                                lxIf.ReferringMD = "";
                            }

                            try
                            {
                                lxIf.Institution = reader["InstitutionName"].ToString();
                            }
                            catch (Exception)
                            {
                                lxIf.Institution = "";
                            }

                            try
                            {
                                lxIf.StudyInstanceUID = reader["StudyInstanceUID"].ToString();
                            }
                            catch (Exception)
                            {
                                lxIf.StudyInstanceUID = "";
                            }


                            // Rows keep the order produced by the caller's query.
                            localExamInfoList.Add(lxIf);
                        }
                    }
                    reader.Close();
                }
            }
            catch (Exception _e)
            {
                RALNEZOLog.LogMessage(RALNEZOLog.LogMessageType.ERROR, string.Format("ReturnAllImages: {0}", _e.Message));
            }
        }

        /// <summary>
        /// Loads the SOP Class UIDs recorded for ViewerMnemonic into excludedSOPClasses. The set
        /// behind the ExcludedSOPClasses property is cleared first, and the result is whether that
        /// property's set ends up non-empty. The constructor passes that same set, so it is cleared
        /// and refilled in one step.
        /// </summary>
        public bool GetViewerExclusions(String ViewerMnemonic, Set<string> excludedSOPClasses)
        {

            try
            {
                // Clearing happens before the query, so a failed query leaves the property's set
                // empty rather than keeping the previous exclusions.
                this.ExcludedSOPClasses.Clear();

                DbProviderFactory factory = DbProviderFactories.GetFactory(_providerName);
                using (DbConnection conn = factory.CreateConnection())
                {
                    conn.ConnectionString = _connectionstring;
                    conn.Open();

                    string sql = "SELECT `SOPClassUID` FROM mapviewersopclassomit WHERE `ViewerMnemonic` = @ViewerMnemonic;";

                    DbCommand cmd = factory.CreateCommand();
                    cmd.CommandText = sql;
                    cmd.Connection = conn;
                    AddParameter(cmd, "@ViewerMnemonic", ViewerMnemonic);
                    DbDataReader reader = cmd.ExecuteReader();
                    if (reader.HasRows == true)
                    {
                        while (reader.Read())
                        {
                            string SOPClassUID = reader["SOPClassUID"].ToString();
                            // A UID recorded twice for the mnemonic is stored once, because the
                            // target is a Set.
                            excludedSOPClasses.Add(SOPClassUID);


                        }
                    }

                    reader.Close();
                }
            }
            catch (Exception _e)
            {
                RALNEZOLog.LogMessage(RALNEZOLog.LogMessageType.ERROR, string.Format("GetCubeDicomEntity: {0}", _e.Message));
            }
            // This statement is outside the try block. Its result counts the property's set, not
            // the excludedSOPClasses argument, unless the two are the same object.
            return this.ExcludedSOPClasses.Count > 0;
        }

        /// <summary>
        /// Copies the first active row flagged IsDefault in CubeDICOMEntity into ent. It returns
        /// true only when such a row was read and every field converted. If a conversion fails
        /// partway, ent stays partly filled, the error is logged and false is returned.
        /// </summary>
        public bool GetDefaultDicomEntity(dicom_entity ent)
        {
            bool retval = false;
            try
            {
                DbProviderFactory factory = DbProviderFactories.GetFactory(_providerName);
                using (DbConnection conn = factory.CreateConnection())
                {
                    conn.ConnectionString = _connectionstring;
                    conn.Open();

                    // Without ORDER BY, if several rows are flagged active and default, which one
                    // is read first depends on the database.
                    string sql = "SELECT * FROM CubeDICOMEntity WHERE Active=1 AND IsDefault=1";

                    DbCommand cmd = factory.CreateCommand();
                    cmd.CommandText = sql;
                    cmd.Connection = conn;
                    DbDataReader reader = cmd.ExecuteReader();
                    if (reader.HasRows && reader.Read())
                    {
                        // Convert.ToInt32 throws on a NULL column, which lands in the catch below.
                        ent.DicomEntityID = Convert.ToInt32(reader["DICOMEntityID"]);
                        ent.AETitle = reader["AETitle"].ToString();
                        ent.Port = Convert.ToInt32(reader["Port"]);
                        ent.Description = reader["Description"].ToString();
                        int val = Convert.ToInt32(reader["StudyCompleteMsg"]);
                        // The flags are only ever set to true. A stored 0 or 2 leaves ent's
                        // existing value in place, so a reused entity keeps an earlier true.
                        if (val == 1)
                        {
                            ent.StudyCompleteMsg = true;
                        }
                        val = Convert.ToInt32(reader["AllowQueryRetrieve"]);
                        if (val == 1)
                        {
                            ent.AllowQueryRetrieve = true;
                        }
                        val = Convert.ToInt32(reader["IsDefault"]);
                        if (val == 1)
                        {
                            ent.IsDefault = true;
                        }
                        ent.InactiveInterval = Convert.ToInt32(reader["InactiveInterval"]);
                        ent.StudyCompleteQueue = reader["StudyCompleteQueue"].ToString();
                        // This is set only after the last field is copied, so true means every
                        // column was read.
                        retval = true;
                    }

                    reader.Close();
                }
            }
            catch (Exception _e)
            {
                RALNEZOLog.LogMessage(RALNEZOLog.LogMessageType.ERROR, string.Format("GetCubeDicomEntity: {0}", _e.Message));
            }
            return retval;
        }
        /// <summary>
        /// Appends one entity for each active CubeDICOMEntity row, using the same field mapping and
        /// true-only flags as GetDefaultDicomEntity. The result is true whenever the list ends up
        /// non-empty. That includes entries the caller had already added, and rows added before a
        /// failed conversion stopped the loop.
        /// </summary>
        public bool GetCubeDicomEntity(List<dicom_entity> entitylist)
        {
            try
            {
                DbProviderFactory factory = DbProviderFactories.GetFactory(_providerName);
                using (DbConnection conn = factory.CreateConnection())
                {
                    conn.ConnectionString = _connectionstring;
                    conn.Open();

                    string sql = "SELECT * FROM CubeDICOMEntity WHERE Active=1";

                    DbCommand cmd = factory.CreateCommand();
                    cmd.CommandText = sql;
                    cmd.Connection = conn;
                    DbDataReader reader = cmd.ExecuteReader();
                    if (reader.HasRows == true)
                    {
                        while (reader.Read())
                        {
                            // Each row gets a new entity, so its flags start at their defaults and
                            // become true only when the column value is 1.
                            dicom_entity dicomEntity = new dicom_entity();

                            dicomEntity.DicomEntityID = Convert.ToInt32(reader["DICOMEntityID"]);
                            dicomEntity.AETitle = reader["AETitle"].ToString();
                            dicomEntity.Port = Convert.ToInt32(reader["Port"]);
                            dicomEntity.Description = reader["Description"].ToString();
                            int val = Convert.ToInt32(reader["StudyCompleteMsg"]);
                            if (val == 1)
                            {
                                dicomEntity.StudyCompleteMsg = true;
                            }
                            val = Convert.ToInt32(reader["AllowQueryRetrieve"]);
                            if (val == 1)
                            {
                                dicomEntity.AllowQueryRetrieve = true;
                            }
                            val = Convert.ToInt32(reader["IsDefault"]);
                            if (val == 1)
                            {
                                dicomEntity.IsDefault = true;
                            }
                            // A NULL or non-numeric value here throws, ends the loop and is
                            // logged. The entities added before it remain in the list.
                            dicomEntity.InactiveInterval = Convert.ToInt32(reader["InactiveInterval"]);
                            dicomEntity.StudyCompleteQueue = reader["StudyCompleteQueue"].ToString();
                            entitylist.Add(dicomEntity);
                        }
                    }

                    reader.Close();
                }
            }
            catch (Exception _e)
            {
                RALNEZOLog.LogMessage(RALNEZOLog.LogMessageType.ERROR, string.Format("{0}: {1}", MethodInfo.GetCurrentMethod().Name, _e.Message));
            }
            return entitylist.Count > 0;
        }


        /// <summary>
        /// Loads the servers whose CStoreOut column equals "1" into a DataTable and binds it to
        /// bindingSource1. The result is true only when at least one row was found. When there are
        /// none, or an error occurs, the binding source is left as it was and false is returned.
        /// </summary>
        public bool GetCStoreDestinations(BindingSource bindingSource1)
        {
            DataSet dataSet;
            DataTable schema;
            bool retval = false;

            try
            {
                DbProviderFactory factory = DbProviderFactories.GetFactory(_providerName);
                using (DbConnection conn = factory.CreateConnection())
                {
                    conn.ConnectionString = _connectionstring;
                    conn.Open();

                    // The column names contain spaces, so they need backtick quoting; the bound
                    // table exposes them under those same names.
                    string sql = "Select `Description`, `Server ID`, `Hostname`, `Port` " +
                        ",`AE Title` From server WHERE `CStoreOut` = \"1\";";

                    DbCommand cmd = factory.CreateCommand();
                    cmd.CommandText = sql;
                    cmd.Connection = conn;

                    DbDataAdapter adapter = factory.CreateDataAdapter();
                    adapter.SelectCommand = cmd;

                    dataSet = new DataSet();
                    // Fill copies the rows into the DataSet, which stays usable as the binding
                    // source after the using block closes the connection.
                    adapter.Fill(dataSet);

                    schema = dataSet.Tables[0];

                    // The first table is the only result set of this single SELECT. An empty
                    // result leaves the current DataSource untouched.
                    if (schema != null && schema.Rows.Count > 0)
                    {
                        bindingSource1.DataSource = schema;
                        retval = true;
                    }
                }
            }
            catch (Exception _e)
            {
                RALNEZOLog.LogMessage(RALNEZOLog.LogMessageType.ERROR, string.Format("{0}: {1}", MethodInfo.GetCurrentMethod().Name, _e.Message));
            }
            return retval;
        }
        #endregion Public Method

        /// <summary>
        /// Clears both collections, then loads every instance of the study joined with its series
        /// row. Grayscale softcopy presentation states go into GSPCollection as bare data sets, and
        /// every other SOP class goes into ImageCollection as a RALNEZODicomImage. Excluded SOP
        /// classes go into neither. Errors are logged, not thrown, so the collections may be partly
        /// filled.
        /// </summary>
        public void GetImageList(String StudyInstanceUID, DicomImageCollection ImageCollection, DicomDataSetCollection GSPCollection, String BaseDir, String Suffix)
        {
            ImageCollection.Clear();
            GSPCollection.Clear();
            try
            {
                DbProviderFactory factory = DbProviderFactories.GetFactory(_providerName);
                using (DbConnection conn = factory.CreateConnection())
                {
                    conn.ConnectionString = _connectionstring;
                    conn.Open();

                    // Rows are ordered by series UID, which keeps each series contiguous. Order
                    // within a series is left to the database.
                    String sql = "SELECT image.StudyInstanceUID, image.SeriesInstanceUID," +
                        "image.SOPInstanceUID,series.SeriesDescription ,series.SeriesNumber, image.SOPClassUID," +
                        "image.InstanceNumber, image.ImagePositionPatient, image.ImageOrientationPatient, series.SeriesDate, series.SeriesTime " +
                        "FROM image, Series where image.StudyInstanceUID = @StudyInstanceUID " +
                        "AND Image.SeriesInstanceUID = Series.SeriesInstanceUID ORDER BY series.SeriesInstanceUID;";

                    DbCommand cmd = factory.CreateCommand();
                    cmd.CommandText = sql;
                    cmd.Connection = conn;
                    AddParameter(cmd, "@StudyInstanceUID", StudyInstanceUID);
                    DbDataReader reader = cmd.ExecuteReader();
                    if (reader.HasRows == true)
                    {
                        while (reader.Read())
                        {
                            // Exclusion is tested before the GSPS check, so an excluded
                            // presentation state class is dropped too.
                            if (!_excludedSOPClasses.Contains(reader["SOPClassUID"].ToString()))
                            {
                                if (reader["SOPClassUID"].ToString().CompareTo(DicomUIDs.SOPClasses.GrayscaleSoftcopyPresentationState) == 0)
                                {
                                    DicomDataSet dataSet = new DicomDataSet();
                                    // Validation is turned off on each new data set before any
                                    // attribute is added to it.
                                    dataSet.ValidationTypes = ValidationTypes.None;
                                    dataSet.StudyUID = reader["StudyInstanceUID"].ToString();
                                    dataSet.SeriesUID = reader["SeriesInstanceUID"].ToString();
                                    dataSet.InstanceUID = reader["SOPInstanceUID"].ToString();
                                    // Instance Number (0020,0013), Series Description (0008,103E)
                                    // and Series Number (0020,0011) are always added, whatever the
                                    // column holds.
                                    dataSet.Add(0x0020, 0x0013, reader["InstanceNumber"]);
                                    dataSet.Add(0x0008, 0x103E, reader["SeriesDescription"]);
                                    dataSet.Add(0x0020, 0x0011, reader["SeriesNumber"]);
                                    // Series Date (0008,0021) and Series Time (0008,0031) are
                                    // added only when the column's text is non-empty, so empty or
                                    // NULL values never create the attribute.
                                    if (reader["SeriesDate"].ToString() != "")
                                    {
                                        dataSet.Add(0x0008, 0x0021, reader["SeriesDate"]);
                                    }
                                    if (reader["SeriesTime"].ToString() != "")
                                    {
                                        dataSet.Add(0x0008, 0x0031, reader["SeriesTime"]);
                                    }
                                    ImageFileName fileName = new ImageFileName(BaseDir, dataSet.StudyUID, dataSet.SeriesUID, dataSet.InstanceUID, Suffix);
                                    // For presentation states the file path is carried in Tag,
                                    // since a bare DicomDataSet has no InstancePath.
                                    dataSet.Tag = fileName.ToString();
                                    GSPCollection.Add(dataSet);
                                }
                                else
                                {
                                    RALNEZODicomImage image = new RALNEZODicomImage();
                                    image.DataSet.ValidationTypes = ValidationTypes.None;
                                    image.StudyUID = reader["StudyInstanceUID"].ToString();
                                    image.SeriesUID = reader["SeriesInstanceUID"].ToString();
                                    image.InstanceUID = reader["SOPInstanceUID"].ToString();
                                    image.DataSet.Add(0x0020, 0x0013, reader["InstanceNumber"]);
                                    image.DataSet.Add(0x0008, 0x103E, reader["SeriesDescription"]);
                                    image.DataSet.Add(0x0020, 0x0011, reader["SeriesNumber"]);
                                    if (reader["SeriesDate"].ToString() != "")
                                    {
                                        image.DataSet.Add(0x0008, 0x0021, reader["SeriesDate"]);
                                    }
                                    if (reader["SeriesTime"].ToString() != "")
                                    {
                                        image.DataSet.Add(0x0008, 0x0031, reader["SeriesTime"]);
                                    }
                                    // Only images receive Image Position Patient (0020,0032) and
                                    // Image Orientation Patient (0020,0037), again only when the
                                    // column's text is non-empty.
                                    if (reader["ImagePositionPatient"].ToString() != "")
                                    {
                                        image.DataSet.Add(0x0020, 0x0032, reader["ImagePositionPatient"]);
                                    }
                                    if (reader["ImageOrientationPatient"].ToString() != "")
                                    {
                                        image.DataSet.Add(0x0020, 0x0037, reader["ImageOrientationPatient"]);
                                    }
                                    ImageFileName fileName = new ImageFileName(BaseDir, image.StudyUID, image.SeriesUID, image.InstanceUID, Suffix);
                                    // The path is built from BaseDir, the three UIDs and Suffix,
                                    // matching the layout used by ReturnAllImages.
                                    image.InstancePath = fileName.ToString();
                                    ImageCollection.Add(image);
                                }
                            }
                        }
                    }
                    reader.Close();
                }
            }
            catch (Exception _e)
            {
                RALNEZOLog.LogMessage(RALNEZOLog.LogMessageType.ERROR, string.Format("{0}: {1}", MethodInfo.GetCurrentMethod().Name, _e.Message));
            }
        }


        //Loads from database
        public void ReturnAllLocalStudies(List<LocalExamInfo> localExamInfoList)
        {
            // Appends every study joined to its patient through PatientUID, sorted by patient
            // name. Fields are mapped and defaulted exactly as in ReturnFilteredLocalStudies. The
            // list is not cleared, and a failure is logged, keeping the rows already added.
            try
            {
                DbProviderFactory factory = DbProviderFactories.GetFactory(_providerName);
                using (DbConnection conn = factory.CreateConnection())
                {
                    conn.ConnectionString = _connectionstring;
                    conn.Open();

                    // A study whose PatientUID matches no patient row is left out by this inner
                    // join.
                    string sql = "SELECT patient.PatientsName, patient.PatientsSex, patient.PatientsBirthDate,"
                        + " patient.PatientID,study.AccessionNumber, study.StudyInstanceUID, study.ModalitiesInStudy, study.StudyID,"
                    + "study.InstitutionName, study.ReferringPhysiciansName, study.StudyDescription, study.StudyDate, study.StudyTime "
                        + "From patient, study where study.PatientUID = patient.PatientUID ORDER BY PatientsName";

                    DbCommand cmd = factory.CreateCommand();
                    cmd.CommandText = sql;
                    cmd.Connection = conn;
                    DbDataReader reader = cmd.ExecuteReader();
                    if (reader.HasRows == true)
                    {
                        while (reader.Read())
                        {
                            LocalExamInfo lxIf = new LocalExamInfo();
                            try
                            {
                                lxIf.PatientID = reader["PatientID"].ToString();
                            }
                            catch (Exception)
                            {
                                lxIf.PatientID = "";
                            }

                            try
                            {
                                lxIf.PatientName = reader["PatientsName"].ToString();
                            }
                            catch (Exception)
                            {
                                lxIf.PatientName = "";
                            }
                            try
                            {
                                lxIf.Accession = reader["AccessionNumber"].ToString();
                            }
                            catch (Exception)
                            {
                                lxIf.Accession = "";
                            }

                            try
                            {
                                lxIf.Modalities = reader["ModalitiesInStudy"].ToString();
                            }
                            catch (Exception)
                            {
                                lxIf.Modalities = "";
                            }

                            try
                            {
                                lxIf.Description = reader["StudyDescription"].ToString();
                            }
                            catch (Exception)
                            {
                                lxIf.Description = "";
                            }

                            try
                            {
                                lxIf.Date = reader["StudyDate"].ToString();
                            }
                            catch (Exception)
                            {
                                lxIf.Date = "";
                            }

                            try
                            {
                                lxIf.Time = reader["StudyTime"].ToString();
                            }
                            catch (Exception)
                            {
                                lxIf.Time = "";
                            }

                            try
                            {
                                lxIf.StudyID = reader["StudyID"].ToString();
                            }
                            catch (Exception)
                            {
                                lxIf.StudyID = "";
                            }

                            try
                            {
                                lxIf.Sex = reader["PatientsSex"].ToString();
                            }
                            catch (Exception)
                            {
                                lxIf.Sex = "";
                            }

                            try
                            {
                                lxIf.Birthdate = reader["PatientsBirthDate"].ToString();
                            }
                            catch (Exception)
                            {
                                lxIf.Birthdate = "";
                            }

                            try
                            {
                                lxIf.ReferringMD = reader["ReferringPhysiciansName"].ToString();
                            }
                            catch (Exception)
                            {
                                lxIf.ReferringMD = "";
                            }

                            try
                            {
                                lxIf.Institution = reader["InstitutionName"].ToString();
                            }
                            catch (Exception)
                            {
                                lxIf.Institution = "";
                            }

                            try
                            {
                                lxIf.StudyInstanceUID = reader["StudyInstanceUID"].ToString();
                            }
                            catch (Exception)
                            {
                                lxIf.StudyInstanceUID = "";
                            }

                            // A row is added even if every field fell back to an empty string.
                            localExamInfoList.Add(lxIf);
                        }
                    }
                    reader.Close();
                }
            }
            catch (Exception _e)
            {
                RALNEZOLog.LogMessage(RALNEZOLog.LogMessageType.ERROR, string.Format("ReturnAllImages: {0}", _e.Message));
            }
        }
    }
}
