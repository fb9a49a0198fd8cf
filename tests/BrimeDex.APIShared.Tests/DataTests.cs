/*
 * Checks the data layer against a live MySQL database. It covers named SQL run through the shared
 * connection, a caller's own DataConnection with |name placeholders and positional parameters, the
 * SQL trace, and per-client loading selected by claims on the current thread principal.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using System.Xml;
using BrimeDex.APIShared;
using BrimeDex.APIShared.Content;
using MySqlConnector;
using Xunit;

namespace BrimeDex.APIShared.Tests
{
    public class DataConnectionTests
    {
        /// <summary>
        /// Read once so every test can restore the shared connection to it.
        /// </summary>
        private static readonly string ConnectionString = DataConnectionAPIShared.DbConnectionString;

        [Fact]
        public void ConnectsFromAppConfigOrFromTheCaller()
        {
            Assert.Equal("MySqlConnector", DataConnectionAPIShared.DbConnectionProvider);
            Assert.Contains("Server=127.0.0.1", ConnectionString);
            DataConnectionAPIShared data = DataConnectionAPIShared.GetInstance();
            // The named statement returns five rows, one for each dose type.
            Assert.Equal(5, data.ExecuteSQL("DoseType_LoadAll").Rows.Count);
            UnitOfMeasure before = UnitOfMeasure.GetInstanceX(367);
            data.SetConnectionInformation("MySqlConnector", ConnectionString);
            // Setting the connection again makes the next lookup load a new object, so cached
            // content is not kept.
            Assert.NotSame(before, UnitOfMeasure.GetInstanceX(367));
            Assert.Equal("@", DataConnectionAPIShared.DataConnection.PSParameterSymbol);
            // The named statement takes its parameter as @par1, and 3 selects the row for Color.
            DataTable one = data.ExecuteSQL("CustomAttributeName_Load", new DataConnectionSQLParameter("@par1", DbType.Int32, 3));
            Assert.Equal("Color", one.Rows[0][1]);
        }

        [Fact]
        public void RefusesMissingConnectionSqlNameAndProvider()
        {
            DataConnectionAPIShared data = DataConnectionAPIShared.GetInstance();
            ArgumentException name = Assert.Throws<ArgumentException>(() => data.ExecuteSQL("No_Such_Sql"));
            // The message for an unknown SQL name is checked word for word.
            Assert.Equal("Passed SQLName No_Such_Sql is not cached or is invalid.", name.Message);
            // The finally block restores a working connection, because the tests share it and run
            // one after another.
            try
            {
                Assert.Throws<ApplicationException>(() => data.SetConnectionInformation("No.Such.Provider", ConnectionString));
                // The setter accepts an empty connection string, and the error comes only when a
                // statement runs.
                data.SetConnectionInformation("MySqlConnector", "");
                ArgumentException none = Assert.Throws<ArgumentException>(() => data.ExecuteSQL("DoseType_LoadAll"));
                Assert.StartsWith("The Connection String or the Database Connection Provider are null or empty.", none.Message);
            }
            finally
            {
                data.SetConnectionInformation("MySqlConnector", ConnectionString);
            }
            Assert.Equal(5, data.ExecuteSQL("DoseType_LoadAll").Rows.Count);
        }

        [Fact]
        public void TheHandedOutConnectionRunsCallersSqlAndXml()
        {
            DataConnection connection = DataConnectionAPIShared.DataConnection;
            List<DataConnectionSQLParameter> parameters = new List<DataConnectionSQLParameter>
            {
                new DataConnectionSQLParameter("@par1", DbType.Int32, 200),
                new DataConnectionSQLParameter("@par2", DbType.String, "%ous"),
            };
            // Each |name placeholder is matched to the parameter of that name, and only route 194
            // is below 200 and ends in "ous".
            DataTable rows = connection.ExecuteSQL("SELECT route_id FROM galritix_master_route WHERE route_id < |par1 AND long_description LIKE |par2 ORDER BY route_id", "Test_Routes", parameters);
            Assert.Equal(new object[] { 194 }, rows.Rows.Cast<DataRow>().Select(r => r[0]));

            // Each row's first column is parsed as its own XML document, in row order.
            XmlDocument[] xml = DataConnectionAPIShared.DataConnection.ExecuteSQLforXML(
                "SELECT CONCAT('<route id=\"', route_id, '\">', short_description, '</route>') FROM galritix_master_route WHERE route_id IN (194, |par1) ORDER BY route_id",
                "Test_Xml", new List<DataConnectionSQLParameter> { new DataConnectionSQLParameter("@par1", DbType.Int32, 212) });
            Assert.Equal(new[] { "IV", "PO" }, xml.Select(d => d.DocumentElement.InnerText));
            Assert.Equal("212", xml[1].DocumentElement.GetAttribute("id"));
            // A row that is not XML raises XmlException.
            Assert.Throws<XmlException>(() => DataConnectionAPIShared.DataConnection.ExecuteSQLforXML("SELECT 'not xml'", "Test_Xml", new List<DataConnectionSQLParameter>()));

            // positional placeholders: a name that is a prefix of another leaves the longer one whole
            DataConnection positional = new DataConnection { Connection = new MySqlConnection(ConnectionString), PSParameterSymbol = "?" };
            // With '?' as the symbol the parameters go by position, and 5 - 3 gives 2.
            DataTable sum = positional.ExecuteSQL("SELECT |par1 - |par10", "Test_Positional", new List<DataConnectionSQLParameter>
            {
                new DataConnectionSQLParameter("par1", DbType.Int32, 5),
                new DataConnectionSQLParameter("par10", DbType.Int32, 3),
            });
            // The value is converted so the assertion does not depend on the CLR type the provider
            // returns.
            Assert.Equal(2L, Convert.ToInt64(sum.Rows[0][0]));
        }

        [Fact]
        public void TracesEachStatement()
        {
            // app.config turns the trace on for every connection the library makes
            DoseType.GetInstance(1);
            DataConnectionAPIShared.GetInstance().ExecuteSQL("CustomAttributeName_Load", new DataConnectionSQLParameter("@par1", DbType.Int32, 2));
            string[] trace = ReadShared("sqltrace.log");
            // The trace shows the SQL name with '.' for '_' and ends with the statement, with the
            // parameter written in as 2.
            Assert.Contains(trace, l => l.Contains("|CustomAttributeName.Load|") && l.EndsWith("WHERE attribute_name_id = 2"));

            // a caller's own connection traces to its own file
            string path = Path.GetTempFileName();
            // SQLTraceOn sends the trace to this connection's own writer.
            DataConnection own = new DataConnection { Connection = new MySqlConnection(ConnectionString), PSParameterSymbol = "@", SQLTraceOn = true };
            own.SQLTraceFile = new StreamWriter(path);
            own.ExecuteSQL("SELECT description FROM galritix_dose_type WHERE legacy_dose_type_cd = |par1", "Test_Trace",
                new List<DataConnectionSQLParameter> { new DataConnectionSQLParameter("@par1", DbType.String, "PD") });
            own.SQLTraceFile = null;
            string line = File.ReadAllLines(path).Single();
            // The trace line gives the name, the elapsed milliseconds and the statement, with the
            // string parameter in quotes.
            Assert.Matches(@"\|Test\.Trace\|\d+ millisecond\(s\)\)\|SELECT description FROM galritix_dose_type WHERE legacy_dose_type_cd = 'PD'$", line);
            File.Delete(path);
        }

        private static string[] ReadShared(string path)
        {
            // FileShare.ReadWrite allows the log to be read while another stream still has it open
            // for writing.
            using (StreamReader reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                // Splitting on '\n' and trimming '\r' reads both line endings alike.
                return reader.ReadToEnd().Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
            }
        }
    }

    public class ClaimsTests
    {
        /// <summary>
        /// The principal carries the IsAlertSpace and ClientId claims that the claims-based loading
        /// reads.
        /// </summary>
        private static ClaimsPrincipal Client(string id)
        {
            return new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim("IsAlertSpace", "true"), new Claim("ClientId", id) }, "test"));
        }

        [Fact]
        public void EachClientLoadsThroughItsOwnSqlIntoItsOwnTable()
        {
            // Claims are used only while this setting is true, and the finally block turns it off
            // again.
            Config.SetSetting("GALRITIXUseClaimsIdentityClaims", "true");
            try
            {
                // no principal on the thread reads as no claims
                Thread.CurrentPrincipal = null;
                Assert.Null(Utils.GetValueFromClaimByType("ClientId"));
                Assert.Equal("Loading", DoseType.GetInstanceX(1).ToString());

                Thread.CurrentPrincipal = Client("7");
                // Client 7's rows all carry its prefix, so they come from a table of its own.
                Assert.Equal("Client 7 Loading", DoseType.GetInstanceX(1).ToString());
                Assert.All(DoseType.GetAll(), d => Assert.StartsWith("Client 7 ", d.ToString()));

                Thread.CurrentPrincipal = Client("8");
                // Client 8 gets the default text.
                Assert.Equal("Loading", DoseType.GetInstanceX(1).ToString());

                Thread.CurrentPrincipal = Client("7");
                // Switching back to client 7 gives its own rows again.
                Assert.Equal("Client 7 Maintenance", DoseType.GetInstanceX(2).ToString());

                // object-cache entries stay with the client that put them
                Cache.Register("TST_CLIENT_OBJECTS", new GALRITIXObjectCache(UnivIDDomain.GALRITIX));
                ICache objects = Cache.GetCache("TST_CLIENT_OBJECTS");
                objects.Put("k", "client 7");
                Assert.Equal("client 7", objects.GetItem("k"));
                Thread.CurrentPrincipal = Client("8");
                // The entry stays hidden both from another client and from a thread with no
                // principal.
                Assert.Null(objects.GetItem("k"));
                Thread.CurrentPrincipal = null;
                Assert.Null(objects.GetItem("k"));
                Thread.CurrentPrincipal = Client("1");
                objects.Put("23", "client 1");
                Thread.CurrentPrincipal = Client("12");
                // Joining client id and key gives "123" for both client 1 with key "23" and client
                // 12 with key "3", yet the lookup must miss.
                Assert.Null(objects.GetItem("3"));
            }
            finally
            {
                // Clearing the principal and the setting keeps later tests from running as a
                // client.
                Thread.CurrentPrincipal = null;
                Config.SetSetting("GALRITIXUseClaimsIdentityClaims", "");
            }
            // With claims off, the default row comes back.
            Assert.Equal("Loading", DoseType.GetInstanceX(1).ToString());
        }
    }
}
