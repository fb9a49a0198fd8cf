namespace BrimeDex.APIShared
{
	/// <summary>
	/// An interface describing the methods of objects which connect to the underlying databases
	/// </summary>
	/// <remarks>
	/// All client uses of the GALRITIX APIShared package should obtain a concrete IDataConnection derived 
	/// object which is 'connected' to their application.
	/// </remarks>
	public interface IDataConnection
	{
		/// <summary>
		/// Performs a SQL query, with no parameters, on the underlying database, and returns a 
		/// dataset.
		/// </summary>
		/// <param name="SQLName">The name of the SQL statement being executed</param>
		/// <returns>
		/// A dataset containing the results of the executed query
		/// </returns>
		System.Data.DataTable ExecuteSQL(string SQLName);
		/// <summary>
		/// Performs a SQL query, with parameters, on the underlying database, and returns a 
		/// dataset.
		/// </summary>
		/// <param name="SQLName">The name of the SQL statement being executed</param>
		/// <param name="GALRITIXPar">The parameters to use in the SQL statement</param>
		/// <param name="SearchOperator">LIKE, IN, =, etc.</param>
		/// <returns>
		/// A dataset containing the results of the executed query
		/// </returns>
		System.Data.DataTable ExecuteSQL(string SQLName, DataConnectionSQLParameter GALRITIXPar, string SearchOperator = null);
	}
}
