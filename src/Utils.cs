namespace BrimeDex.APIShared {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Resources;
    using System.Reflection;
#pragma warning disable 168
#pragma warning restore 168

    public sealed class Utils {
        private Utils() {}

        internal static string GetResourceMessageString( string name ) {
            string ret = RES.GetString( name );

            // An empty resource value is treated like a missing one and throws.
            if( string.IsNullOrEmpty( ret ) )
                throw new IndexOutOfRangeException( string.Format( "The resource you are attempting to access does not exist: {0}.", name ) );

            return ret;
        }

        internal static Multistring getValidMultiStringVal( DataRow row, int column, MultistringType mstype ) {
            String enUS = GetString( row, column );
            if( !String.IsNullOrEmpty( enUS ) ) {
                // Null or empty column text gives null instead of an empty Multistring.
                return new Multistring( enUS, APILocale, false, mstype, null, null, null );
            } else {
                return null;
            }
        }

        /// <summary>
        /// Multicontent
        /// </summary>
        internal static Dictionary<String, string> SqlByAccount = new Dictionary<string, string>();
        /// <summary>
        /// Read outside the lock in GetSqlForAS and set only after every row is added, so a failed
        /// load leaves it false and the next call retries.
        /// </summary>
        internal static bool isSqlByAccountLoaded = false;

        internal static string GetSqlForAS(string sqlName, string account_id) {
            if(!isSqlByAccountLoaded) {
                LoadSqlByAccount();
            }
            // Key is account id, underscore, sql name, the same order LoadSqlByAccount builds from
            // columns 0 and 1; for example account "42" and name "GetDrug" give "42_GetDrug".
            if(SqlByAccount.ContainsKey(account_id + "_" + sqlName))
                return SqlByAccount[account_id + "_" + sqlName];
            else
                return "";
        }

        internal static void LoadSqlByAccount() {

            // Double-checked load: the second test inside the lock stops a waiting thread from
            // adding the same rows again, which Dictionary.Add would reject.
            if(!isSqlByAccountLoaded) {
                lock(SqlByAccount) {
                    if(!isSqlByAccountLoaded) {
                        // Rows that a failed load added before it threw are dropped before retrying.
                        SqlByAccount.Clear();
                        using(DataTable sqlTable = DataConnectionAPIShared.GetInstance().ExecuteSQL("GetSqlByAccount")) {
                            foreach(DataRow dsqlTable in sqlTable.Rows) {
                                // A repeated account and name pair in the table throws an
                                // ArgumentException, aborting the load with the flag still false.
                                SqlByAccount.Add((dsqlTable[0] +"_"+ dsqlTable[1]), dsqlTable[2].ToString());
                            }
                        }
                        isSqlByAccountLoaded = true;
                    }
                }
            }

        }

        /// <summary>
        /// Get API Locale
        /// </summary>
        /// <returns>CultureInfo</returns>
        public static CultureInfo APILocale {
            get {
                // Id 1 maps to en-US in getAPILocale.
                return getAPILocale( 1 );
            }
        }


        public static string ClassCastException( object expected, object found ) {
            string fnd;
            // The resource message gets the expected type name first and the found type name
            // second.
            if( null == expected ) {
                fnd = "null";
            } else {
                fnd = expected.GetType().Name;
            }

            string fo;
            if( null == found ) {
                fo = "null";
            } else {
                fo = found.GetType().Name;
            }

            object[] args = { fnd, fo };
            return string.Format( CultureInfo.CurrentCulture, Utils.GetResourceMessageString( "ClassCastException_Message" ), args );
        }


        /// <summary>
        /// Get API locale
        /// </summary>
        /// <returns>CultureInfo</returns>
        public static CultureInfo getAPILocale( int id ) {
            CultureInfo info = null;
            switch( id ) {
            case 1:
                info = new CultureInfo( "en-US" );
                break;
            case 2:
                info = new CultureInfo( "es-US" );
                break;
            case 3:
                info = new CultureInfo( "fr" );
                break;
            }
            // Any id other than 1, 2 or 3 returns null.
            return info;
        }

        /// <summary>
        /// Returns a 32 bit signed integer value based upon the column value
        /// </summary>
        public static Int32 GetInt32( DataRow row, Int32 columnIndex ) {
            // Null becomes 0, so callers cannot tell a null column from a stored zero; non-integer
            // text throws FormatException.
            if( row.IsNull( columnIndex ) )
                return 0;
            return Int32.Parse( row[columnIndex].ToString(), CultureInfo.InvariantCulture );
        }

        /// <summary>
        /// Returns a 32 bit signed integer value based upon the column value
        /// </summary>
        public static Int32 GetInt32( DataRow row, string columnName ) {
            if( row.IsNull( columnName ) )
                return 0;
            return Int32.Parse( row[columnName].ToString(), CultureInfo.InvariantCulture );
        }

        public static bool IsDBNull( DataRow row, int columnIndex ) {
            return row.IsNull(columnIndex);
        }

        public static bool IsDBNull( DataRow row, string columnName ) {
            return row.IsNull(columnName);
        }


        /// <summary>
        /// Returns a string value of the column assuming the value is present, otherwise nulls
        /// </summary>
        public static string GetString( DataRow row, int columnIndex ) {
            if( row.IsNull( columnIndex ) )
                return null;
            return row[columnIndex].ToString();
        }
        
        /// <summary>
        /// Returns a string value of the column assuming the value is present, otherwise nulls
        /// </summary>
        public static string GetString( DataRow row, string columnName ) {
            if( row.IsNull( columnName ) )
                return null;
            return row[columnName].ToString();
        }

        /// <summary>
        /// Returns a decimal value of the column assuming the value is present, otherwise 0
        /// </summary>
        public static decimal GetDecimal( DataRow row, int columnIndex ) {
            if( row.IsNull( columnIndex ) )
                return 0;
            // Parsed with the invariant culture, so the text must use a period as the decimal
            // separator, for example "1.5".
            return Decimal.Parse( row[columnIndex].ToString(), CultureInfo.InvariantCulture );
        }

        /// <summary>
        /// Returns a decimal value of the column assuming the value is present, otherwise 0
        /// </summary>
        public static decimal GetDecimal( DataRow row, string columnName ) {
            if( row.IsNull( columnName ) )
                return 0;
            return Decimal.Parse( row[columnName].ToString(), CultureInfo.InvariantCulture );
        }

        /// <summary>
        /// Returns a decimal value of the column assuming the value is present, otherwise null
        /// </summary>
        public static decimal? GetNullableDecimal( DataRow row, int columnIndex ) {
            if( row.IsNull( columnIndex ) )
                return null;
            return Decimal.Parse( row[columnIndex].ToString(), CultureInfo.InvariantCulture );
        }

        /// <summary>
        /// Returns a decimal value of the column assuming the value is present, otherwise null
        /// </summary>
        public static decimal? GetNullableDecimal( DataRow row, string columnName ) {
            if( row.IsNull( columnName ) )
                return null;
            return Decimal.Parse( row[columnName].ToString(), CultureInfo.InvariantCulture );
        }

        /// <summary>
        /// Returns a double value of the column assuming the value is present, otherwise 0
        /// </summary>
        public static double GetDouble( DataRow row, int columnIndex ) {
            if( row.IsNull( columnIndex ) )
                return 0;
            return double.Parse(row[columnIndex].ToString(), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns a boolean value based upon an integer value in the column, nonzero values are true, null and 0 result in a false
        /// </summary>
        public static bool GetIndicator( DataRow row, int columnIndex ) {
            // Null and 0 both give false; any other integer, including negatives, gives true.
            return Utils.GetInt32( row, columnIndex ) != 0 ? true : false;
        }

        /// <summary>
        /// Returns a boolean value based upon an integer value in the column, nonzero values are true, null and 0 result in a false
        /// </summary>
        public static bool GetIndicator( DataRow row, string columnName ) {
            return Utils.GetInt32( row, columnName ) != 0 ? true : false;
        }

        public static UnivIDType[] GetAllUnivIDTypes() {
            return UnivIDType.GetAllSharedAPIUnivIDTypes();
        }

        public static string GetSQLText( string sqlName, ResourceManager objRMSQL) {
            String databaseid  = "";

            // First check to see if we should be using another database.
            if(String.Compare(GetValueFromClaimByType("IsAlertSpace"), "true", StringComparison.OrdinalIgnoreCase) == 0 && sqlName != "GetSqlByAccount") {
                String clientid = GetValueFromClaimByType("ClientId");
                databaseid = GetSqlForAS(sqlName, clientid);
            }

            // If there is no other database, carry on as usual.
            if(String.IsNullOrEmpty(databaseid))
                databaseid = objRMSQL.GetString(sqlName);

            return databaseid;
        }

        public static string GetValueFromClaimByType(string claimType) {
            ClaimsIdentityHelper cih = new ClaimsIdentityHelper();
            return cih.GetValueFromClaimByType(claimType);
        }

        private static readonly ResourceManager RES = new ResourceManager( "BrimeDex.APIShared.MelneLiaMessages", Assembly.GetAssembly( typeof( Utils ) ) );

        internal static readonly ResourceManager CoreResourceManager = new ResourceManager("BrimeDex.DIF4.Core.FDBDIF4SQL", Assembly.GetAssembly( typeof( DataConnectionAPIShared ) ));

        private static List<UnivIDType> allTypes = new List<UnivIDType>();

    }
}
