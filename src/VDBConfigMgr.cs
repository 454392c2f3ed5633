/*
 * Reads the image and series table layout from the configured database once and caches it in one
 * lazily created instance: primary keys, column names known to the DICOM dictionary, a SELECT
 * statement over those columns, a schema DataSet, and each column's type, size and nullability.
 * The constructor fixes the order: keys and names first, then the SELECT strings built from the
 * names, then the schema queries that extend those strings with key filters, and last the
 * validation tables filled from DESCRIBE. Each database step opens its own connection from the
 * configured provider factory. ColumnValidationInfo and MySqlDataType turn a MySQL type text such
 * as varchar(64) into a name and a size.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ValdaRix.Config;
using ValdaRix.Dicom.Dictionary;
using System.Data;
using System.Data.Common;
using ValdaRix.Utilities;
using ValdaRix.Common.Logger;
using OptionNames = ValdaRix.Config.Definitions.OptionNames;

namespace ValdaRix.Viewer.Database
{
    /// <summary>
    /// Single shared holder of table metadata, reached through GetVDBConfigMgr; the constructor is
    /// private, so the connection settings and table names are read once per process.
    /// </summary>
    public class VDBConfigMgr
    {
        /// <summary>
        /// Lock object that serialises the first construction in GetVDBConfigMgr.
        /// </summary>
        private static object _ClassLock = typeof(VDBConfigMgr);
        /// <summary>
        /// Cached instance; it stays null if the constructor throws, so the next GetVDBConfigMgr
        /// call tries again.
        /// </summary>
        private static VDBConfigMgr _VDBConfigMgr = null;
        
        /// <summary>
        /// Result of GetTableSchema for the image table, or null if that query failed.
        /// </summary>
        private DataSet _imageTableSchema;
        public DataSet ImageTableSchema
        {
            get { return _imageTableSchema; }
        }


        private DataSet _seriesTableSchema;
        public DataSet SeriesTableSchema
        {
            get { return _seriesTableSchema; }
        }

        private List<string> _imageNames;
        /// <summary>
        /// Returns the live list, so a caller that changes it also changes what later users of this
        /// instance see.
        /// </summary>
        public List<string> imageNames
        {
            get { return _imageNames; }
        }

        private List<string> _seriesNames;
        public List<string> seriesNames
        {
            get { return _seriesNames; }
        }



        /// <summary>
        /// Primary key columns of the image table in DESCRIBE order; GetTableSchema turns them into
        /// the WHERE clause.
        /// </summary>
        private List<string> _imageTableKeys;
        public List<string> imageTableKeys
        {
            get { return _imageTableKeys; }
        }

        private List<string> _seriesTableKeys;
        public List<string> seriesTableKeys
        {
            get { return _seriesTableKeys; }
        }

        private string _ImageSelectString;
        private string _SeriesSelectString;

        /// <summary>
        /// Set as a side effect of GetTableSchema rather than in the constructor, so it stays null
        /// until that method has run for the image table.
        /// </summary>
        private string _imageInsertString;
        private string _seriesInsertString;


        private string _providerName = "";
        private string _connectionstring = "";
        private string _seriesTableName = "";
        public string SeriesTableName
        {
            get { return _seriesTableName; }
        }
        private string _imageTableName = "";
        public string ImageTableName
        {
            get { return _imageTableName; }
            // Changing the name afterwards does not rebuild the select strings, schemas or
            // validation tables, which keep the name read at construction.
            set { _imageTableName = value; }
        }

        public string ImageSelectString
        {
            get { return _ImageSelectString; }
        }

        public string SeriesSelectString
        {
            get { return _SeriesSelectString; }
        }

        public string ImageInsertString
        {
            get { return _imageInsertString; }
        }

        public string SeriesInsertString
        {
            get { return _seriesInsertString; }
        }

       
        /// <summary>
        /// Keyed by column name and filled by InitializeValidationTable; GetColumnMaxLength reads
        /// sizes from here.
        /// </summary>
        private Dictionary<string, ColumnValidationInfo> _seriesvalidationTable = null;
        private Dictionary<string, ColumnValidationInfo> _imagevalidationTable = null;

       
        public Dictionary<string, ColumnValidationInfo> SeriesvalidationTable
        {
            get
            {
                return _seriesvalidationTable;
            }
            // Replacing the dictionary changes what GetColumnMaxLength returns for series columns.
            set
            {
                _seriesvalidationTable = value;
            }

        }

        public Dictionary<string, ColumnValidationInfo> ImagevalidationTable
        {
            get
            {
                return _imagevalidationTable;
            }
            set
            {
                _imagevalidationTable = value;
            }
        }


        /// <summary>
        /// Reads connection and table settings and then loads all metadata; any step that throws
        /// outside its own catch, such as a failed Open in InitializeValidationTable, propagates
        /// out of GetVDBConfigMgr.
        /// </summary>
        private VDBConfigMgr()
        {
            string con = Util.GetRegString(OptionNames.iRecallDatabaseConnection.DotNetConnectorDSN, "");
            // An empty DSN is rejected at once, before any connection is attempted.
            if (con == "")
            {
                throw new Exception("Missing DotNetConnectorDSN");
            }
            // The stored connection string is passed through Formatter.TransformToDisplay before
            // it is used for connections.
            _connectionstring = Formatter.TransformToDisplay(con, "FORMAT_KEY_PLACEHOLDER");
            // The provider defaults to the MySQL ADO.NET provider, which matches the backquote
            // quoting and DESCRIBE statements used below.
            _providerName = Util.GetRegString(OptionNames.iRecallDatabaseConnection.DotNetConnectorName, "MySql.Data.MySqlClient");
            _seriesTableName = Util.GetRegString(OptionNames.DICOMServer.SeriesTableName,"series");
            _imageTableName = Util.GetRegString(OptionNames.DICOMServer.ImageTableName,"image");
           

            // Keys and column names must be loaded before buildSelectString, which reads
            // imageNames.
            _imageTableKeys = new List<string>();
            GetPrimaryKey(_imageTableName, _imageTableKeys);            
            _imageNames = new List<string>();
            GetColumnNames(_imageTableName, _imageNames);

            _seriesTableKeys = new List<string>();
            GetPrimaryKey(_seriesTableName, _seriesTableKeys);            
            _seriesNames = new List<string>();
            GetColumnNames(_seriesTableName, _seriesNames);

            // The select strings must exist before GetTableSchema, which appends a WHERE clause to
            // them.
            _ImageSelectString = buildSelectString(tabletype.IMAGE);
            _SeriesSelectString = buildSelectString(tabletype.SERIES);

            _imageTableSchema = GetTableSchema(tabletype.IMAGE);
            _seriesTableSchema = GetTableSchema(tabletype.SERIES);
            _imagevalidationTable = new Dictionary<string, ColumnValidationInfo>();
            _seriesvalidationTable = new Dictionary<string, ColumnValidationInfo>();
            // Validation tables come last; each reads the table with DESCRIBE on its own
            // connection.
            InitializeValidationTable(_seriesTableName, _seriesvalidationTable);
            InitializeValidationTable(_imageTableName, _imagevalidationTable);
        }

        /// <summary>
        /// Lazily creates the single instance under the class lock, so two threads asking at the
        /// same time share one construction.
        /// </summary>
        public static VDBConfigMgr GetVDBConfigMgr()
        {
            lock (_ClassLock)
            {
                if (_VDBConfigMgr == null)
                {
                    _VDBConfigMgr = new VDBConfigMgr();
                }
                return _VDBConfigMgr;
            }
        } // end GetVDBConfigMgr

        /// <summary>
        /// Doubles each backquote so a name placed between backquotes stays one identifier, for
        /// example a`b becomes a``b; null passes through unchanged.
        /// </summary>
        private static string EscapeIdentifier(string name)
        {
            return name == null ? null : name.Replace("`", "``");
        }

        /// <summary>
        /// Adds one entry per column from DESCRIBE, taking the Field, Type and Null columns of each
        /// row; existing entries are not cleared, so a repeated column name throws on Add.
        /// </summary>
        public void InitializeValidationTable(string tablename, Dictionary<string, ColumnValidationInfo> validationTable)
        {
            ColumnValidationInfo va;
            DbProviderFactory factory = DbProviderFactories.GetFactory(_providerName);           
            DbConnection connection = factory.CreateConnection();            
            connection.ConnectionString = _connectionstring;            
            // The connection is opened before the using block, so a failure here escapes the
            // method without a handler.
            connection.Open();
            using (connection)
            {
                string selectSQL = "DESCRIBE `" + EscapeIdentifier(tablename) + "`;";
                DbCommand DBcmd = factory.CreateCommand();
                DBcmd.CommandText = selectSQL;
                DBcmd.Connection = connection;
                DbDataReader reader = DBcmd.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // A per-row catch means a column that cannot be parsed is written to the
                        // console and left out, while the remaining columns are still added.
                        try
                        {
                            va = new ColumnValidationInfo();
                            va.TableName = tablename;
                            va.Columname = reader["Field"].ToString();
                            // For int(11) GetSQLType gives name int and M 11, and GetFullSize then
                            // gives 4; for varchar(64) it gives 64.
                            MySqlDataType type = va.GetSQLType(reader["Type"].ToString());                           
                            va.TypeName = type.Name;
                            va.Maxlength = va.GetFullSize(type.Name, type.M);
                            // DESCRIBE reports nullability as YES or NO, so only an exact YES
                            // marks the column as nullable.
                            va.CanBeNull = reader["Null"].ToString().CompareTo("YES") == 0;                           
                            validationTable.Add(va.Columname, va);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("InitializeValidationTable: [{0}] = {1}", tablename, e.Message);
                        }
                    }
                }
                reader.Close();
            }
        }


        /// <summary>
        /// Builds a query that returns the table's columns but no rows and fills a DataSet named
        /// after the table; returns null after logging if opening or filling fails, and an empty
        /// DataSet for any other table type.
        /// </summary>
        public DataSet GetTableSchema(tabletype tt)
        {           
            string table_name = "";
            string selectSQL = "";
            DataSet ds = new DataSet();
            switch (tt)
            {
                case tabletype.IMAGE:
                    table_name = _imageTableName;
                    // With keys k1 and k2 this gives the select string plus WHERE k1 is NULL AND
                    // k2 is NULL; MySQL primary key columns cannot hold NULL, so the fill brings
                    // back the columns with no rows.
                    selectSQL = ImageSelectString + " WHERE ";
                    for (int ix = 0; ix < imageTableKeys.Count; ix++)
                    {
                        selectSQL += imageTableKeys[ix];
                        selectSQL += " is NULL";
                        if (ix < imageTableKeys.Count - 1)
                        {
                            selectSQL += " AND ";                           
                        }
                    }
                    // The same filtered statement is kept as the image insert string for other
                    // callers.
                    _imageInsertString = selectSQL;
                    break;
                case tabletype.SERIES:
                    table_name = _seriesTableName;
                    selectSQL = SeriesSelectString + " WHERE ";
                    for (int ix = 0; ix < seriesTableKeys.Count; ix++)
                    {
                        selectSQL += seriesTableKeys[ix];
                        selectSQL += " is NULL";
                        if (ix < seriesTableKeys.Count - 1)
                        {
                            selectSQL += " AND ";
                           
                        }
                    }
                    _seriesInsertString = selectSQL;
                    break;
                default:
                    break;
            }

            try
            {
                DbProviderFactory factory = DbProviderFactories.GetFactory(_providerName);               
                DbConnection connection = factory.CreateConnection();
                connection.ConnectionString = _connectionstring;                
                connection.Open();
                using (connection)
                {
                    try
                    {
                        DbCommand DBcmd = factory.CreateCommand();                       
                        DBcmd.CommandText = selectSQL;
                        DBcmd.Connection = connection;
                        DbDataAdapter adp = factory.CreateDataAdapter();
                        adp.SelectCommand = DBcmd;
                        // Attaching a command builder with backquote quoting lets the adapter
                        // generate insert, update and delete commands from this SELECT with quoted
                        // column names.
                        DbCommandBuilder builder = factory.CreateCommandBuilder();
                        builder.DataAdapter = adp;                         
                        builder.QuotePrefix = "`";                         
                        builder.QuoteSuffix = "`";                        
                        adp.Fill(ds, table_name);
                    }
                    catch (Exception e)
                    {
                        RALNEZOLog.LogMessage(RALNEZOLog.LogMessageType.Error, String.Format("GetTableSchema: [{0}] = {1}", table_name, e.Message));
                        ds = null;
                    }
                }
            }
            catch (Exception e)
            {
                // Reached when the factory lookup or the connection open fails, as opposed to the
                // inner catch that covers the command and fill.
                RALNEZOLog.LogMessage(RALNEZOLog.LogMessageType.Error, String.Format("GetTableSchema: [{0}] = {1}", table_name, e.Message));
                ds = null;
            }
            return ds;         
        }   

        /// <summary>
        /// Produces SELECT `c1`,`c2` FROM `table` from the stored column list; returns an empty
        /// string for any table type other than image and series, or after logging an error.
        /// </summary>
        private string buildSelectString(tabletype tt)
        {
            string selectSQL = "";
            string table_name;
            List<string> columnNames;
            switch (tt)
            {
                case tabletype.IMAGE:
                    columnNames = imageNames;                  
                    table_name = _imageTableName;
                    break;
                case tabletype.SERIES:
                    columnNames = seriesNames;                   
                    table_name = _seriesTableName;
                    break;               
                case tabletype.PATIENT:
                default:
                    return selectSQL;
            }
            try
            {
                // An empty column list makes this index throw; the catch logs it and the method
                // returns an empty string.
                string strSQL = "`" + EscapeIdentifier(columnNames[0]) + "`,";
                for (int ix = 1; ix < columnNames.Count; ix++)
                {
                    strSQL += "`" + EscapeIdentifier(columnNames[ix]) + "`,";
                }

                if (tt == tabletype.STUDY)
                {
                    strSQL += "`PatientUID`,";
                    strSQL += "`AccessDate`,";
                    strSQL += "`AccessTime`,";
                }
                // Strips the trailing comma left by the loop, so columns A and B give `A`,`B`.
                strSQL = strSQL.Remove(strSQL.LastIndexOf(','), 1);
                selectSQL = "SELECT " + strSQL + " FROM `" + EscapeIdentifier(table_name) + "`";
            }
            catch (Exception e)
            {
                RALNEZOLog.LogMessage(RALNEZOLog.LogMessageType.Error, String.Format("buildSelectString: [{0}] = {1}", table_name, e.Message));
            }
            return selectSQL;
        }


        /// <summary>
        /// Clears the list and fills it with each column whose DESCRIBE Key value is PRI, so a
        /// composite key yields several names in table order; on a connection error the list stays
        /// empty and the error is only logged.
        /// </summary>
        private void GetPrimaryKey(string table_name, List<string> PrimaryKeyList)
        {
            try
            {
                PrimaryKeyList.Clear();
                DbProviderFactory factory = DbProviderFactories.GetFactory(_providerName);
                DbConnection connection = factory.CreateConnection();
                connection.ConnectionString = _connectionstring;
                connection.Open();
                using (connection)
                {
                    string selectSQL = "DESCRIBE `" + EscapeIdentifier(table_name) + "`;";
                    DbCommand DBcmd = factory.CreateCommand();
                    DBcmd.CommandText = selectSQL;
                    DBcmd.Connection = connection;
                    DbDataReader reader = DBcmd.ExecuteReader();
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            try
                            {
                                if (reader["Key"].ToString().CompareTo("PRI") == 0)
                                {
                                    PrimaryKeyList.Add(reader["Field"].ToString());
                                }
                            }
                            catch (Exception e)
                            {
                                RALNEZOLog.LogMessage(RALNEZOLog.LogMessageType.Error, String.Format("GetPrimaryKey: [{0}] = {1}", table_name, e.Message));
                            }
                        }
                    }
                    reader.Close();
                }
            }
            catch (Exception e)
            {
                RALNEZOLog.LogMessage(RALNEZOLog.LogMessageType.Error, String.Format("GetPrimaryKeyEx: [{0}] = {1}", table_name, e.Message));
            }
        }


        /// <summary>
        /// Looks up the Maxlength computed by GetFullSize; returns 0 when the table name matches
        /// neither stored name, and also when the column is absent, since the KeyNotFoundException
        /// is caught and logged.
        /// </summary>
        public int GetColumnMaxLength(string tableName, string columnName)
        {
            int maxLength = 0;
            try
            {
                if (tableName.CompareTo(_seriesTableName) == 0)
                {
                    maxLength = _seriesvalidationTable[columnName].Maxlength;
                }
                else if (tableName.CompareTo(_imageTableName) == 0)
                {
                    maxLength = _imagevalidationTable[columnName].Maxlength;
                }
            }
            catch (Exception e)
            {
                RALNEZOLog.LogMessage(RALNEZOLog.LogMessageType.Error, String.Format("getColumnMaxLength: {0}", e.Message));
            }
            return maxLength;
        }

        /// <summary>
        /// Reads column metadata with FillSchema, which loads the table's structure without its
        /// rows, and keeps only the columns the master DICOM dictionary knows, sorted with
        /// TagSortClass; this order becomes the column order of the select string.
        /// </summary>
        public void GetColumnNames(string table_name, List<string> ColumnNameList)
        {
            DataSet DS;
            IComparer<string> Tagcomparer = new TagSortClass();
            ColumnNameList.Clear();
           
            try
            {
                DbProviderFactory factory = DbProviderFactories.GetFactory(_providerName);
                
                DbConnection connection = factory.CreateConnection();
                connection.ConnectionString = _connectionstring;
                connection.Open();
                using (connection)
                {
                    string selectSQL = "SELECT * FROM `" + EscapeIdentifier(table_name) + "`";
                    DbCommand DBcmd = factory.CreateCommand();
                    DBcmd.CommandText = selectSQL;
                    DBcmd.Connection = connection;
                    DbDataAdapter adp = factory.CreateDataAdapter();
                    adp.SelectCommand = DBcmd;

                    DS = new DataSet();
                    adp.FillSchema(DS, SchemaType.Source, table_name);
                    foreach (DataColumn dc in DS.Tables[0].Columns)
                    {
                        try
                        {
                            // Columns unknown to the dictionary are dropped, apart from
                            // ReferencedStudyComponent, which is kept for the series table only.
                            if (MasterDicomDictionary.GetInstance ().IsIn (dc.ColumnName))
                            {
                                ColumnNameList.Add(dc.ColumnName);                                
                            }
                            else if (table_name.CompareTo(_seriesTableName) == 0)
                            {
                                if (dc.ColumnName.CompareTo("ReferencedStudyComponent") == 0)
                                {
                                    ColumnNameList.Add("ReferencedStudyComponent");
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            RALNEZOLog.LogMessage(RALNEZOLog.LogMessageType.Event, String.Format("GetColumnNames: [{0}] = {1}", table_name, e.Message));
                        }
                    }
                    // A sort failure is logged and leaves the list in schema order rather than
                    // discarding the names.
                    try
                    {
                        ColumnNameList.Sort(Tagcomparer);
                    }
                    catch (Exception e)
                    {
                        RALNEZOLog.LogMessage(RALNEZOLog.LogMessageType.Event, String.Format("GetColumnNames: [{0}] = {1}", table_name, e.Message));
                    }
                }
            }
            catch (Exception e)
            {
                RALNEZOLog.LogMessage(RALNEZOLog.LogMessageType.Event, String.Format("GetColumnNames: [{0}] = {1}", table_name, e.Message));
            }
        }
    } // End Class

    /// <summary>
    /// A parsed column type: Name is the type word as written in the DESCRIBE text and M is the
    /// first number in it, or 0 when there is none.
    /// </summary>
    public class MySqlDataType
    {
        private int _m;
        private string _name = "";

        public MySqlDataType()
        {
        }

        public MySqlDataType(string name, int size)
        {
            _name = name;
            _m = size;
        }
        public int M
        {
            get
            {
                return _m;
            }
            set
            {
                _m = value;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }

        }
    }


    /// <summary>
    /// Size and nullability of one column, filled from a DESCRIBE row; each instance builds its own
    /// size table and regexes.
    /// </summary>
    public class ColumnValidationInfo
    {
        /// <summary>
        /// Upper-case type name to byte size; the CHAR and VARCHAR entries are not reached through
        /// GetFullSize, which returns M for those types first.
        /// </summary>
        private Dictionary<string, int> _DataSize;

        private string _tableName;
        private string _columname;
        private string _typeName;
        private int _maxlength;
        private bool _canBeNull;
        private Regex _typeNameRegex;
        private Regex _numberRegex;

        public bool CanBeNull
        {
            get
            {
                return _canBeNull;
            }
            set
            {
                _canBeNull = value;
            }
        }

        public string TableName
        {
            get
            {
                return _tableName;
            }
            set
            {
                _tableName = value;
            }
        }

        public string Columname
        {
            get
            {
                return _columname;
            }
            set
            {
                _columname = value;
            }
        }

        public string TypeName
        {
            get
            {
                return _typeName;
            }
            set
            {
                _typeName = value;
            }

        }

        public int Maxlength
        {
            get
            {
                return _maxlength;
            }
            set
            {
                _maxlength = value;
            }

        }
        /// <summary>
        /// Alternatives are tried left to right at each position, so the longer names DATETIME and
        /// TIMESTAMP come before DATE and TIME and are not cut short.
        /// </summary>
        private string _typeNameExpression = "TINYINT|SMALLINT|MEDIUMINT|INT|BIGINT|FLOAT|DOUBLE|DECIMAL|NUMERIC|DATETIME|DATE|TIMESTAMP|TIME|YEAR|CHAR|VARCHAR|TINYBLOB|TINYTEXT|BLOB|TEXT|MEDIUMBLOB|MEDIUMTEXT|LONGBLOB|LONGTEXT";
        private string _numberExpression = "[0-9]+";

        public ColumnValidationInfo()
        {
            _DataSize = new Dictionary<string, int>();
            _DataSize.Add("TINYINT", 1);
            _DataSize.Add("SMALLINT", 2);
            _DataSize.Add("MEDIUMINT", 3);
            _DataSize.Add("INT", 4);
            _DataSize.Add("INTEGER", 4);
            _DataSize.Add("BIGINT", 8);
            _DataSize.Add("SMALLFLOAT", 4);
            _DataSize.Add("BIGFLOAT", 8);
            _DataSize.Add("DOUBLE", 8);
            _DataSize.Add("DATE", 3);
            _DataSize.Add("DATETIME", 8);
            _DataSize.Add("TIMESTAMP", 4);
            _DataSize.Add("TIME", 3);
            _DataSize.Add("YEAR", 1);
            _DataSize.Add("CHAR", 1);
            _DataSize.Add("VARCHAR", 1);
            _DataSize.Add("TINYBLOB", 255);
            _DataSize.Add("TINYTEXT", 255);
            _DataSize.Add("BLOB", 65535);
            _DataSize.Add("TEXT", 65535);
            _DataSize.Add("MEDIUMBLOB", 16777215);
            _DataSize.Add("MEDIUMTEXT", 16777215);
            _typeNameRegex = new Regex(_typeNameExpression);
            _numberRegex = new Regex(_numberExpression);
        }

        /// <summary>
        /// Converts a type name and M into the maximum size used for validation. FLOAT(24) gives 4
        /// and FLOAT(30) gives 8. VARCHAR(64) gives 64 and CHAR(10) gives 10. Any type with no
        /// entry, such as LONGTEXT, throws KeyNotFoundException.
        /// </summary>
        public int GetFullSize(string DataTypeName, int M)
        {
            if (DataTypeName.ToUpper().CompareTo("FLOAT") == 0)
            {
                if (M <= 24)
                {
                    return _DataSize["SMALLFLOAT"];
                }
                return _DataSize["BIGFLOAT"];
            }
            if (DataTypeName.ToUpper().CompareTo("VARCHAR") == 0 || DataTypeName.ToUpper().CompareTo("CHAR") == 0)
            {
                return M;
            }
            return _DataSize[DataTypeName.ToUpper()];
        }

        /// <summary>
        /// Splits a DESCRIBE type text into name and size: decimal(10,2) gives name decimal and M
        /// 10, and double gives name double and M 0; text with no listed type leaves Name empty.
        /// </summary>
        public MySqlDataType GetSQLType(string strType)
        {
            MySqlDataType type = new MySqlDataType();
            string upperType = strType.ToUpper();
            Match nameMatch = _typeNameRegex.Match(upperType);
            if (nameMatch.Success)
            {
                // The match runs on the upper-case copy but the substring comes from the original
                // text, so Name keeps the original case and GetFullSize upper-cases it again.
                type.Name = strType.Substring(nameMatch.Index, nameMatch.Length);
            }
            Match numberMatch = _numberRegex.Match(upperType);
            if (numberMatch.Success)
            {
                // Only the first run of digits is used, so a second number such as the scale of a
                // decimal is ignored.
                type.M = Convert.ToInt32(strType.Substring(numberMatch.Index, numberMatch.Length));
            }
            return type;
        }
    }
}
