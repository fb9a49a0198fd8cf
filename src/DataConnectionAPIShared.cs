using System;
using System.Collections.Generic;
using System.Resources;
using System.Reflection;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Configuration.Provider;
using System.IO;
using System.Diagnostics;
using System.Globalization;
using System.Data.Common;
using System.Xml.Schema;

namespace BrimeDex.APIShared
{
    /// <summary>
    /// Each instance owns one DataConnection, while provider, connection string, parameter symbol
    /// and factory are static, so SetConnectionInformation affects every instance created
    /// afterwards.
    /// </summary>
    public class DataConnectionAPIShared : IDataConnection
    {
        #region Private Constructor
        private DataConnectionAPIShared()
        {
            Init();
        }

        private void Init()
        {
            // Copies the current static settings into a fresh DataConnection, so it must run after
            // those statics are set; any connection this instance held is replaced.
            dbConnection = new DataConnection();
            dbConnection.PSParameterSymbol = dbParameterSymbol;
            dbConnection.SQLTraceOn = sqlTraceOn;
            dbConnection.SQLTraceFile = sqlTraceFile;
        }
        #endregion
        #region Private Static members
        private static readonly ResourceManager objRMSQL = new
            ResourceManager("BrimeDex.APIShared.MelneLiaSQL",
            Assembly.GetAssembly(typeof(DataConnectionAPIShared)));

        private static string dbConnectionString = string.Empty;
        private static string dbConnectionProvider = string.Empty;
        private static string dbParameterSymbol = string.Empty;

        private static StreamWriter sqlTraceFile;   // TraceFile
        private static bool sqlTraceOn;             // True if trace is on, default false

        private DataConnection dbConnection;
        private static DbProviderFactory dbfactory = null;

        /// <summary>
        /// Sets the fields of this class from values in the config file
        /// </summary>
        static DataConnectionAPIShared()
        {
            dbConnectionString = Config.GetSetting("DBConnectionString");
            dbConnectionProvider = Config.GetSetting("DBConnectionProvider");
            // Runs right after the provider is read, since CreateDbFactory uses
            // dbConnectionProvider. Here a missing provider is only traced; the error surfaces
            // later in GetConnection.
            CreateDbFactory();

            dbParameterSymbol = Config.GetSetting("DBParameterSymbol");

            string traceon = Config.GetSetting("DBSQLTraceOn");
            // Tracing is on only when the setting equals "TRUE" ignoring case; a missing or other
            // value leaves it off.
            if (!String.IsNullOrEmpty(traceon) && traceon.ToUpper(CultureInfo.InvariantCulture).Equals("TRUE"))
                sqlTraceOn = true;
            else
                sqlTraceOn = false;

            if (sqlTraceOn)
            {
                string traceFile = Config.GetSetting("DBSQLTraceFile");
                if (!String.IsNullOrEmpty(traceFile))
                {
                    try
                    {
                        // Opens in append mode. A failure is written to Trace and not rethrown, so
                        // the type still initializes, with sqlTraceFile left null.
                        sqlTraceFile = new StreamWriter(traceFile, true);
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(
                            String.Format(CultureInfo.CurrentCulture,
                            Utils.GetResourceMessageString("Database_CreatingTraceFile")));
                        Trace.WriteLine(e.Message);
                        Trace.WriteLine(e.StackTrace);
                        Trace.Flush();
                    }
                }
            }
        }

        private static bool CreateDbFactory()
        {
            bool foundProvider = false;
            // An empty provider leaves dbfactory unchanged and returns false.
            if (!String.IsNullOrEmpty(dbConnectionProvider))
            {
                foreach (DataRow dr in DbProviderFactories.GetFactoryClasses().Rows)
                {
                    // Ordinal, case-sensitive match against the registered invariant names.
                    if (dr["InvariantName"].ToString().Equals(dbConnectionProvider))
                    {
                        foundProvider = true;
                        break;
                    }
                }
                if (!foundProvider)
                {
                    Trace.WriteLine(
                     String.Format(CultureInfo.CurrentCulture,
                     Utils.GetResourceMessageString("Database_DBConnectionProvider_NotInstalled"),
                     dbConnectionProvider));
                    Trace.Flush();
                }
                else
                {
                    dbfactory = DbProviderFactories.GetFactory(dbConnectionProvider);
                }
            }

            return foundProvider;
        }

        #endregion

        #region Static Accessor
        /// <summary>
        /// Instance Accessor that returns this class </summary>
        /// <returns>
        /// DataConnectionAPIShared</returns>
        public static DataConnectionAPIShared GetInstance()
        {
            // Every call builds a new instance with its own DataConnection.
            return new DataConnectionAPIShared();
        }
        #endregion

        #region Setting Connection Information from UI application
        /// <summary>
        /// sets the connection information with the connection string and connection provider passed in
        ///     this method will determine the database parameter symbol based on the connection provider.
        /// </summary>
        /// <param name="connectionProvider">Connection Provider</param>
        /// <param name="connectionString">Connection String</param>
        public void SetConnectionInformation(String connectionProvider, String connectionString)
        {
            SetConnectionInformation(connectionProvider, connectionString, GetDatabaseParameterSymbol(connectionProvider));
        }

        /// <summary>
        /// sets the connection information with the connection string and connection provider passed in
        /// </summary>
        /// <param name="connectionProvider">Connection Provider</param>
        /// <param name="connectionString">Connection String</param>
        /// <param name="bindingParameterSymbol">Database Binding Parameter Symbol</param>
        public void SetConnectionInformation(String connectionProvider, String connectionString,
            String bindingParameterSymbol)
        {
            // The provider is assigned before the check because CreateDbFactory reads
            // dbConnectionProvider; when it throws, the previous settings stay.
            string previousProvider = dbConnectionProvider;
            dbConnectionProvider = connectionProvider;

            if (!CreateDbFactory())
            {
                dbConnectionProvider = previousProvider;
                throw new ApplicationException(
                    String.Format(CultureInfo.CurrentCulture,
                    Utils.GetResourceMessageString("Database_DBConnectionProvider_NotInstalled"),
                    connectionProvider));
            }
            dbConnectionString = connectionString;
            dbParameterSymbol = bindingParameterSymbol;

            // clear the cache
            Cache.FlushAll();

            // Create a new data connection
            Init();
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// gets a new data connection
        /// </summary>
        public static DataConnection DataConnection
        {
            get
            {
                // Each read builds a new instance, so callers never share a DataConnection through
                // this property. The instance's connection is handed on with it.
                DataConnectionAPIShared instance = new DataConnectionAPIShared();
                instance.GetConnection();
                return instance.dbConnection;
            }
        }
        #region public static string DbConnectionString
        /// <summary>
        /// gets the database connection String</summary>
        /// Init: Set in Static Constructor</add>
        public static string DbConnectionString
        {
            get
            {
                return dbConnectionString;
            }
        }
        #endregion
        #region public static string DbConnectionProvider
        /// <summary>
        /// gets the database connection provider</summary>
        /// Init: Set in Static Constructor</add>
        public static string DbConnectionProvider
        {
            get
            {
                return dbConnectionProvider;
            }
        }
        #endregion
        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the database paraement symbol for a provided connection provider.  If the provider
        /// is not found, it will return the default '@'.  
        /// </summary>
        /// <param name="providerName">the invariant name of the connection provider</param>
        /// <returns>the database parameter symbol</returns>
        private string GetDatabaseParameterSymbol(string providerName)
        {
            // Only a provider registered in DbProviderFactories gets a specific symbol; an
            // unregistered name keeps "@". "System.Data.Odbc", when installed, gives "?".
            String paramSymbol = "@";  // default, this covers mySQL and Microsoft providers
            foreach (DataRow dr in DbProviderFactories.GetFactoryClasses().Rows)
            {
                if (dr["InvariantName"].ToString().Equals(providerName))
                {
                    switch (providerName)
                    {
                        case "System.Data.Odbc":
                            paramSymbol = "?";
                            break;
                        case "System.Data.OracleClient":
                        case "Oracle.DataAccess.Client":
                            paramSymbol = ":";
                            break;
                        default:
                            paramSymbol = "@";
                            break;
                    }
                }
            }
            return paramSymbol;
        }

        /// <summary>
        /// gets the connection for this ApplicationDataConnection</summary>
        /// <returns>
        /// IDataConnection Connection</returns>
        private IDbConnection GetConnection()
        {
            // Reuses the connection already created for this instance; a new one is created here
            // but not opened.
            IDbConnection connection = dbConnection.Connection;
            if (connection != null)
                return connection;

            // A null return is turned into an ArgumentException by ExecuteSQL.
            if (String.IsNullOrEmpty(dbConnectionString) || String.IsNullOrEmpty(dbConnectionProvider))
                return null;

            // throw an error if no factory
            if (dbfactory == null)
                throw new ApplicationException(
                    String.Format(CultureInfo.CurrentCulture,
                    Utils.GetResourceMessageString("Database_DBConnectionProvider_NotInstalled"),
                    dbConnectionProvider));

            connection = dbfactory.CreateConnection();
            connection.ConnectionString = dbConnectionString;
            dbConnection.Connection = connection;
            return connection;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Default ExecuteSQL() method for IDatabase.
        /// </summary>
        /// <param name="SQLName">the sql name</param>
        /// <param name="GALRITIXPar">a database parameter</param>
        /// <param name="SearchOperator">the search operator for the additional sql clause; not used here</param>
        /// <returns>
        /// the datatable result, null if 0 rows were returned</returns>
        public DataTable ExecuteSQL(string SQLName, DataConnectionSQLParameter GALRITIXPar, string SearchOperator = null)
        {
            // Binds to the two-parameter overload, since C# prefers the candidate that needs no
            // default argument, so this does not recurse; SearchOperator is dropped.
            return ExecuteSQL(SQLName, GALRITIXPar);
        }

        /// <summary>
        /// Default ExecuteSQL() method for IDatabase.
        /// </summary>
        /// <param name="SQLName">the sql name</param>
        /// <returns>the datatable result, null if 0 rows were returned</returns>
        public DataTable ExecuteSQL(string SQLName)
        {
            // An empty list runs the named SQL with no bound parameters.
            return ExecuteSQL(SQLName, new List<DataConnectionSQLParameter>());
        }

        /// <summary>
        /// Default ExecuteSQL() implementation for IDatabase.
        /// </summary>
        /// <param name="SQLName">the sql name</param>
        /// <param name="GALRITIXPar">the database parameter for the where clause in the sql</param>
        /// <returns> the datatable result, null if 0 rows were returned</returns>
        public DataTable ExecuteSQL(String SQLName, DataConnectionSQLParameter GALRITIXPar)
        {
            List<DataConnectionSQLParameter> GALRITIXParameters = new List<DataConnectionSQLParameter>(1);
            GALRITIXParameters.Add(GALRITIXPar);
            return ExecuteSQL(SQLName, GALRITIXParameters);
        }

        /// <summary>
        /// Default ExecuteSQL() implementation for IDatabase.
        /// </summary>
        /// <param name="SQLName">the sql name</param>
        /// <param name="GALRITIXParameters">the list of database parameters for the where clause in the sql</param>
        /// <returns>the datatable result, null if 0 rows were returned</returns>
        public DataTable ExecuteSQL(String SQLName, List<DataConnectionSQLParameter> GALRITIXParameters)
        {
            // Checked first so a missing connection string or provider fails before the SQL name
            // is looked up.
            if (GetConnection() == null)
            {
                throw new ArgumentException(Utils.GetResourceMessageString("Database_InvalidConnInfo"));
            }
            string sqlString = Utils.GetSQLText(SQLName, objRMSQL);
            if (sqlString == null)
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                Utils.GetResourceMessageString("Database_InvalidSQLName"), SQLName));
            }
            // The version setting is keyed by the SQL name itself. With ClinicalRoute_LoadAll set
            // to "V2_", "FROM GALRITIX.{0}CLINICALROUTES" becomes "FROM GALRITIX.V2_CLINICALROUTES";
            // a null setting formats as empty.
            string GALRITIXVersion = Config.GetSetting(SQLName);
            // Any literal brace in the SQL text must be doubled, or String.Format throws
            // FormatException.
            string newSQLString = String.Format(sqlString, GALRITIXVersion);

            return dbConnection.ExecuteSQL(newSQLString, SQLName, GALRITIXParameters);
        }
        #endregion
    }
}
