using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace BrimeDex.APIShared
{
    public sealed class DataConnection
    {
        #region Variables

        /// <summary>
        /// Static lock shared by all instances. It serializes trace-file writes in ExecuteSQL, and
        /// whole commands in ExecuteSQLforXML.
        /// </summary>
        private static readonly object lockit = new object();
        private string dbParameterSymbol = "";
        private bool dbTrace = false;
        private TextWriter dbTraceFile = null;
        private IDbConnection dbCon = null;
        private bool dbHoldConnection = false;

        #endregion


        #region Constructor

            /// <summary>
            /// The parameter symbol starts empty, and tracing starts off and without a file, until
            /// the caller sets them.
            /// </summary>
            public DataConnection()
            {
            }

        #endregion

        #region Properties

            /// <summary>
            /// Gets and sets the database connection.  Use this property to set an existing IDbConnection
            /// object rather than using sh_dbconnection.
            /// </summary>
            public IDbConnection Connection
            {
                get
                {
                    return dbCon;
                }
                set
                {
                    // Setting a new connection disposes the old one; the same object assigned again
                    // is kept as it is.
                    if (dbCon != null && !ReferenceEquals(dbCon, value))
                        dbCon.Dispose();

                    dbCon = value;
                }
            }

            /// <summary>
            /// Indicates whether to use a new database connection with each
            /// call to ExecuteSQL and ExecuteSQLasArray or to use the
            /// existing database connection.  When false the connection is
            /// opened and closed within SQLExecSingle and SQLExecSingleArray.
            /// When true the connection is left open.
            /// </summary>
            [Obsolete("This property is not recommended for use. Instead, consider specifying pooling=true on the connectionString property of the DBConnection config setting.  This will allow the .NET data providers to handle sharing/pooling of the database connections.")]
            public bool HoldConnection
            {
                get
                {
                    return dbHoldConnection;
                }
                set
                {
                    dbHoldConnection = value;
                }
            }

            /// <summary>
            /// The symbol used to identify parameters in SQL commands.
            /// Commonly this is "@" however some providers may use other
            /// symbols/formats.
            /// </summary>
            public string PSParameterSymbol
            {
                get
                {
                    return dbParameterSymbol;
                }
                set
                {
                    dbParameterSymbol = value;
                }
            }

            /// <summary>
            /// Returns/Sets trace file object.  By Default this is the Trace.
            /// </summary>
            public TextWriter SQLTraceFile
            {
                get
                {
                    return dbTraceFile;
                }
                set
                {
                    if (dbTraceFile != null)
                    {
                        // If trace file is the same reference - do nothing
                        if (dbTraceFile.Equals(value))
                            return;

                        dbTraceFile.Flush();
                        dbTraceFile.Dispose();
                    }

                    dbTraceFile = value;

                }
            }

            /// <summary>
            /// Indicates whether to log SQL information to a trace file.
            /// </summary>
            public bool SQLTraceOn
            {
                get
                {
                    return dbTrace;
                }
                set
                {
                    dbTrace = value;
                }
            }

        #endregion


        #region Methods

            /// <summary>
            /// Executes a SQL command. If needed, adds the ? parameter symbol and removes the | symbol.
            /// </summary>
            public DataTable ExecuteSQL(string SQL, string SQLName, List<DataConnectionSQLParameter> SQLParameters)
            {
                IDbConnection dbConn = Connection;
                if (dbConn == null)
                    throw new ArgumentException(Utils.GetResourceMessageString("Database_InvalidConnInfo"));

                string sqlStatement = SQL;
                if (sqlStatement == null)
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Utils.GetResourceMessageString("Database_InvalidSQL"), SQLName));

                // Placeholders are written as "|parName" and turned into the provider's symbol.
                // For example, with "@" the text "|parId" becomes "@parId".
                sqlStatement = sqlStatement.Replace(("|par"), PSParameterSymbol + "par");

                // Positional providers need "?" placeholders. Each parameter name is replaced where
                // no word character follows it, so a name that is a prefix of another leaves the
                // longer one whole; then doubled marks are collapsed.
                if (PSParameterSymbol.Equals("?"))
                {
                    // SQLParameters must not be null, and here its entries must not be null
                    // either; the binding loop below skips null entries, but this loop does not.
                    foreach (var dcsp in SQLParameters)
                        sqlStatement = Regex.Replace(sqlStatement, Regex.Escape(dcsp.ParameterName) + @"(?!\w)", "?");

                    sqlStatement = sqlStatement.Replace("??", "?");
                }

                Stopwatch sw = new Stopwatch();
                sw.Start();

                DataTable dtSQL = null;
                IDbCommand dbComSub = (IDbCommand)dbConn.CreateCommand();
                dbComSub.CommandText = sqlStatement;

                foreach (var dcsp in SQLParameters)
                {
                    if (dcsp != null)
                    {
                        //If we are requesting a SqlParameter and we are using a SqlConnection and we are a string being passed in- 
                        //we will want to instantiate the SqlParameter Size property on it to avoid performance issues with the index it may need to use on the type.
                        {
                            // The provider type is matched by name rather than by type test. A
                            // string value gets VarChar with its exact length, and a null value
                            // is sent as DBNull.
                            if (dcsp.ParameterType == DbType.String && dbComSub.GetType().Name == "SqlCommand")
                            {
                                SqlParameter SqlParam = ((SqlCommand)dbComSub).Parameters.Add(dcsp.ParameterName, SqlDbType.VarChar, ((string)dcsp.ParameterValue ?? "").Length);
                                SqlParam.Value = dcsp.ParameterValue ?? DBNull.Value;
                                continue;
                            }
                        }

                        IDataParameter parameter = (IDataParameter)dbComSub.CreateParameter();
                        parameter.DbType = dcsp.ParameterType;
                        parameter.ParameterName = dcsp.ParameterName;
                        parameter.Value = dcsp.ParameterValue;
                        dbComSub.Parameters.Add(parameter);
                    }
                }


                IDataReader dataReader = null;

                try
                {
                    // A connection that was already open is still closed in finally, so each call
                    // leaves the connection closed.
                    if (dbConn.State == ConnectionState.Closed)
                        dbConn.Open();

                    dataReader = dbComSub.ExecuteReader();

                    //Create a new DataSet to hold this DataTable.
                    dtSQL = new DataTable();
                    dtSQL.Locale = CultureInfo.InvariantCulture;
                    dtSQL.BeginLoadData();
                    // The table is briefly attached to a DataSet with constraints off while it
                    // loads, so that constraint checks are not applied to joined result columns.
                    // It is then detached so the DataSet can be disposed.
                    DataSet dataSet = new DataSet();
                    dataSet.EnforceConstraints = false;
                    using (DataSet dataset = dataSet)
                    {
                        dataset.Tables.Add(dtSQL);
                        dtSQL.Load(dataReader);
                        // This line is needed to fix a bug that can occur in .NET 4 if you have unique, non-system table and/or column names in a simple query join!
                        dataset.Tables.Remove(dtSQL);
                    }

                    dtSQL.EndLoadData();



                }
                finally
                {
                    if (dataReader != null)
                        dataReader.Close();

                    dbComSub.Dispose();

                    // Force closed if manual open
                    if (dbConn.State == ConnectionState.Open)
                        dbConn.Close();
                }

                // Timing covers preparing, executing and loading, but not trace formatting.
                sw.Stop();

                if (SQLTraceOn)
                {
                    StringBuilder trace = new StringBuilder();
                    trace.Append(DateTime.Now.ToString() + "|");
                    trace.Append(SQLName.Replace("_", ".") + "|");
                    trace.Append(sw.ElapsedMilliseconds + " millisecond(s))|");
                    trace.Append(sqlStatement);
                    string traceStatement = trace.ToString();

                    foreach (var dcsp in SQLParameters)
                    {
                        if (dcsp != null)
                        {
                            string value = dcsp.ParameterValue == null ? "NULL" : dcsp.ParameterValue.ToString();

                            //Need to surround strings in parameters.
                            if (dcsp.ParameterType == DbType.String && dcsp.ParameterValue != null)
                                value = "'" + dcsp.ParameterValue.ToString() + "'";

                            if (PSParameterSymbol.Equals("?"))
                            {
                                // Positional mode replaces every "?" with each value in turn, so
                                // the trace text is only approximate when there are several
                                // parameters.
                                traceStatement = traceStatement.Replace(PSParameterSymbol, value);
                            }
                            else
                            {
                                traceStatement = traceStatement.Replace(dcsp.ParameterName, value);
                            }
                        }
                    }

                    // Leftover symbols are removed, so the trace is for reading, not for
                    // re-running.
                    traceStatement = traceStatement.Replace(PSParameterSymbol, "");

                    if (SQLTraceFile != null)
                    {
                        lock (lockit) 
                        {
                            dbTraceFile.WriteLine(traceStatement);
                            dbTraceFile.Flush();
                        }
                    }
                    else
                    {
                        Trace.WriteLine(traceStatement);
                        Trace.Flush();
                    }
                }

                return dtSQL;
            }

            /// <summary>
            /// Executes a SQL command that returns XML. If needed, adds the ? parameter symbol and removes the | symbol.
            /// </summary>
            public XmlDocument[] ExecuteSQLforXML(string SQL, string SQLName, List<DataConnectionSQLParameter> SQLParameters)
            {
                IDbConnection dbConn = Connection;
                if (dbConn == null)
                    throw new ArgumentException(Utils.GetResourceMessageString("Database_InvalidConnInfo"));

                string sqlStatement = SQL;
                if (sqlStatement == null)
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Utils.GetResourceMessageString("Database_InvalidSQL"), SQLName));

                sqlStatement = sqlStatement.Replace(("|par"), PSParameterSymbol + "par");

                if (PSParameterSymbol.Equals("?"))
                {
                    foreach (DataConnectionSQLParameter sqlParameter in SQLParameters)
                        sqlStatement = Regex.Replace(sqlStatement, Regex.Escape(sqlParameter.ParameterName) + @"(?!\w)", "?");

                    sqlStatement = sqlStatement.Replace("??", "?");
                }

                Stopwatch sw = new Stopwatch();
                sw.Start();

                List<XmlDocument> results = new List<XmlDocument>();

                // The whole command runs under the static lock, so XML queries from all instances
                // are serialized.
                lock (lockit) 
                {
                    IDbCommand dbComSub = dbConn.CreateCommand();
                    dbComSub.CommandText = sqlStatement;

                    foreach (DataConnectionSQLParameter sqlParameter in SQLParameters)
                    {
                        if (sqlParameter != null)
                        {
                            if (sqlParameter.ParameterType == DbType.String && dbComSub.GetType().Name == "SqlCommand")
                            {
                                SqlParameter SqlParam = ((SqlCommand)dbComSub).Parameters.Add(sqlParameter.ParameterName, SqlDbType.VarChar, ((string)sqlParameter.ParameterValue ?? "").Length);
                                SqlParam.Value = sqlParameter.ParameterValue ?? DBNull.Value;
                                continue;
                            }

                            IDataParameter parameter = dbComSub.CreateParameter();
                            parameter.DbType = sqlParameter.ParameterType;
                            parameter.ParameterName = sqlParameter.ParameterName;
                            parameter.Value = sqlParameter.ParameterValue;
                            dbComSub.Parameters.Add(parameter);
                        }
                    }

                    IDataReader dr = null;
                    try
                    {
                        if (dbConn.State == ConnectionState.Closed)
                            dbConn.Open();

                        dbComSub.CommandType = CommandType.Text;
                        dr = dbComSub.ExecuteReader();

                        while (dr.Read())
                        {
                            // Each row's first column must hold one complete XML document; a row
                            // that does not parse fails the call.
                            string resultsSet = dr[0].ToString();
                            XmlDocument xmlDoc = new XmlDocument();
                            // Null resolver stops external entities and DTDs from being fetched
                            // while parsing.
                            xmlDoc.XmlResolver = null;
                            xmlDoc.LoadXml(resultsSet);
                            results.Add(xmlDoc);
                        }
                    }
                    catch (Exception e)
                    {
                        // Failures reach the caller, so an error is never taken for an empty result.
                        string exceptionsMessage = e.Message;
                        throw;
                    }
                    finally
                    {
                        if (dr != null)
                            dr.Close();

                        dbComSub.Dispose();

                        // Force closed if manual open
                        if (dbConn.State == ConnectionState.Open)
                            dbConn.Close();
                    }
                }

                sw.Stop();

                if (SQLTraceOn)
                {
                    StringBuilder trace = new StringBuilder();
                    trace.Append(DateTime.Now.ToString() + "|");
                    trace.Append(SQLName.Replace("_", ".") + "|");
                    trace.Append(sw.ElapsedMilliseconds + " millisecond(s))|");
                    trace.Append(sqlStatement);
                    string traceStatement = trace.ToString();

                    foreach (object o in SQLParameters)
                    {
                        if (o != null)
                        {
                            DataConnectionSQLParameter Parameter = (DataConnectionSQLParameter)o;
                            string value = Parameter.ParameterValue == null ? "NULL" : Parameter.ParameterValue.ToString();

                            //Need to surround strings in parameters.
                            if (Parameter.ParameterType == DbType.String && Parameter.ParameterValue != null)
                                value = "'" + Parameter.ParameterValue.ToString() + "'";

                            if (PSParameterSymbol.Equals("?"))
                            {
                                traceStatement = traceStatement.Replace(PSParameterSymbol, value);
                            }
                            else
                            {
                                traceStatement = traceStatement.Replace(Parameter.ParameterName, value);
                            }
                        }
                    }

                    traceStatement = traceStatement.Replace(PSParameterSymbol, "");

                    if (SQLTraceFile != null)
                    {
                        lock (lockit)
                        {
                            dbTraceFile.WriteLine(traceStatement);
                            dbTraceFile.Flush();
                        }
                    }
                    else
                    {
                        Trace.WriteLine(traceStatement);
                        Trace.Flush();
                    }
                }

                return results.ToArray();
            }

        #endregion
    }


}
