using System;
using System.Data;
using System.Data.OleDb;

namespace BrimeDex.APIShared
{
	// Holds a parameter's name, database type and value together, so values passed on to SQL
	// keep their proper type instead of being treated as plain objects.
	public sealed class DataConnectionSQLParameter
	{
		private String ParName = "";
		/// <summary>
		/// Int32 only until the constructor runs, since every instance must supply its own type.
		/// </summary>
		private DbType ParType = DbType.Int32;
		private object ParValue = null;

		/// <summary>
		/// Stores the values as given; a null name or value is kept as is, and no check ties the
		/// value to the declared type.
		/// </summary>
		public DataConnectionSQLParameter(String Name, DbType Type, Object Value)
		{
			ParName = Name;
			ParType = Type;
			ParValue = Value;
		}

		public DbType ParameterType
		{
			get { return ParType;   }
		}
		public String ParameterName
		{
			get { return ParName;   }
		}

		public Object ParameterValue
		{
			get { return ParValue;  }
		}
	}
}
