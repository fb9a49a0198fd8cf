using System;
using System.Globalization;
using System.Resources;

namespace BrimeDex.APIShared
{
	/// <summary>
	/// Non-unchecked exception that is thrown when the <code>UnivIDObjectFactory</code>
	/// found when a search is attempted on an identifier is found to
	/// be non-searchable (ie: <code>!UnivIDObjectFactory.DefaultInstance.IsSearchable()</code>);
	/// 
	/// It is illegal to attempt a SearchableObject search using non-searchable
	/// identifiers. (It is illegal to use the object to search for any other living
	/// members of the <code>PCTSApi.PCTSObjectType</code> to which it applies).
	/// </summary>
	/// <seealso cref="UnivIDType"/>
	/// <seealso cref="UnivIDObjectFactory"/>
	/// <seealso cref="IUnivIDObjectFactory"/>
	/// <seealso cref="SearchableObject"/> 
	[Serializable]
	public sealed class NonSearchableUnivIDFactoryException : Exception
	{
		// Instance attributes
		private readonly UnivIDType univIDType;
		/// <summary>
		/// May be the default factory instance whose IsSearchable() returned false.
		/// </summary>
		private readonly UnivIDObjectFactory univIDObjectFactory;
	
		// Object methods
		internal NonSearchableUnivIDFactoryException(UnivIDType type,
			UnivIDObjectFactory factory)
		{
			univIDType = type;
			univIDObjectFactory = factory;
		}

		/// <summary> Returns the <code>UnivIDType</code> that was sent to <code>UnivIDObject.GetFactory()</code>.</summary>
		/// <returns> the UnivIDType that was sent to UnivIDObjectFactory.GetFactory().
		/// </returns>
		public UnivIDType UnivIDType
		{
			get
			{
				return univIDType;
			}
		}


		/// <summary> Returns the <code>UnivIDObjectFactory</code> that was found for this
		/// identifier type.
		/// 
		/// </summary>
		/// <returns> the UnivIDObjectFactory that was found, in spite of the fact
		/// that the factory's IsSearchable() method returned false.
		/// </returns>
		public UnivIDObjectFactory UnivIDObjectFactory
		{
			get
			{
				return univIDObjectFactory;
			}
		}


		public override string Message
		{
			get
			{
				// The resource text may use {0} for the identifier type and {1} for the factory.
				// Both are formatted through their ToString.
				object[] oa = new object[] { univIDType, univIDObjectFactory };
				// Formatted with the current culture each time Message is read, not when the
				// exception is thrown.
				return string.Format(CultureInfo.CurrentCulture,MESS_NOFACTORY, oa);
			}
		}

		/// <summary>Localized string to put in exception</summary>
		private static readonly string MESS_NOFACTORY = Utils.GetResourceMessageString(
			"UnivIDException_NonSearchableFactory");
	}
}
