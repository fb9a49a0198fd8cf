using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using BrimeDex.APIShared;

namespace BrimeDex.APIShared.Content.Custom
{
	/// <summary>
	/// A technical name for an attribute
	/// </summary>
	/// <remarks>
	/// Attribute Names and attribute values form name-value pairs. Names identify how 
	/// the value fits into the detailed structure of what is known about the item
	/// </remarks>
	[Serializable()]
	public sealed class CustomAttributeName : CodeDescription
	{
		/// <summary>
		/// The factory from which instances of CustomAttributeNames may be obtained
		/// </summary>
		public static readonly UnivIDTypeSearchable UnividType;
		/// <summary>
		/// Get a CustomAttributeName from the cache, or from the database
		/// </summary>
		/// <param name="id">The unique identifier of the CustomAttributeName</param>
		/// <returns>A CustomAttributeName, or null if no instance with that id exists</returns>
		public static CustomAttributeName GetInstance(int id)
		{
			return (CustomAttributeName)CustomAttributeName.GetInstance(UnividType, id);
		}
		/// <summary>
		/// Get a CustomAttributeName from the cache, or from the database, or raise an error
		/// </summary>
		/// <param name="id">The unique identifier of the CustomAttributeName</param>
		/// <returns>A CustomAttributeName, or raises an error</returns>
		public static new CustomAttributeName GetInstanceX(int id)
		{
			return (CustomAttributeName)CustomAttributeName.GetInstanceX(UnividType, id);
		}
		static CustomAttributeName()
		{
			// Registration must happen before the cache is registered, because the cache is keyed
			// by the UnividType that Register returns.
			UnividType = (UnivIDTypeSearchable)UnivIDTypeSearchable.Register("CSTATTNAME", "Custom Attribute Name",
				true, false, new Factory());
			Cache.Register(UnividType, new UnivIDCache(UnivIDDomain.Custom, UnividType));
		}

		private CustomAttributeName(DataRow row)
			: base(new UnivID(UnivIDDomain.Custom, UnividType, Utils.GetInt32(row, 0)),
			Utils.getValidMultiStringVal(row, 1, MultistringType.LongDescription))
		{ }

		private CustomAttributeName(UnivID univID, DataRow row)
			: base(univID, Utils.getValidMultiStringVal(row, 1, MultistringType.LongDescription))
		{ }

		/// <summary>
		/// Resolved on every access, so the cache registered in the static constructor is always
		/// the one used.
		/// </summary>
		private static ICache cache
		{
			get { return Cache.GetCache(UnividType); }
		}
		/// <summary>
		/// Retrieves the items from the associated database.
		/// </summary>
		/// <returns></returns>
		/// <remarks>
		/// The CustomAttributeName object itself is retrieved from the cache. But multiple 
		/// calls to this function will retrieve independent sets of data from the database.
		/// </remarks>
		public CustomAttributeValue[] GetItems()
		{
			// Load values according to attributename
			List<CustomAttributeValue> vals = new List<CustomAttributeValue>();
			// The attribute name's integer id is the only parameter; each call runs the query
			// again and builds new value objects.
			DataConnectionSQLParameter parID = new DataConnectionSQLParameter(DataConnectionAPIShared.DataConnection.PSParameterSymbol + "par1", DbType.Int32, this.ID.IDAsInt);
			DataTable dtv = DataConnectionAPIShared.GetInstance().ExecuteSQL("CustomAttributeName_GetItems", parID);
			foreach (DataRow dr in dtv.Rows)
			{
				// Column 0 is used as the value's ID string, column 1 as Sequence, columns 2 and 3
				// as the value and its description.
				vals.Add(new CustomAttributeValue(this, dr[0].ToString(), Utils.GetInt32(dr, 1), Utils.getValidMultiStringVal(dr, 2, MultistringType.LongDescription), Utils.getValidMultiStringVal(dr, 3, MultistringType.LongDescription)));
			}
			dtv.Dispose();
			return vals.ToArray();
		}
		/// <summary>
		/// Search for all objects of this type.
		/// </summary>
		/// <returns>The set of all objects of this type</returns>
		/// <remarks>
		/// Because the number of CustomAttributeName objects is small, using search-all to 
		/// populate the cache is done at field creation time. Subsequently, search-all 
		/// is not a good way to see if the cache contains valid objects.
		/// </remarks>
		public static new CustomAttributeName[] SearchAll()
		{
			return (CustomAttributeName[])UnividType.SearchAll();
		}
		/// <summary>
		/// Returns a list of CustomAttributeName objects whose description fields contain the text being 
		/// searched for.
		/// </summary>
		/// <param name="text">The text being searched for</param>
		/// <returns>A list of objects of this type with description fields containing the search text</returns>
		public static new CustomAttributeName[] SearchContains(SearchableText text)
		{
			return (CustomAttributeName[])UnividType.SearchContains(text);
		}
		/// <summary>
		/// Returns a list of CustomAttributeName objects whose description fields are equal to 
		/// the text being searched for.
		/// </summary>
		/// <param name="text">The text being searched for</param>
		/// <returns>A list of objects of this type with description fields equal to the search text</returns>
		public static new CustomAttributeName[] SearchEquals(SearchableText text)
		{
			return (CustomAttributeName[])UnividType.SearchEquals(text);
		}
		/// <summary>
		/// Returns a list of CustomAttributeName objects whose description fields begin with the text 
		/// being searched for.
		/// </summary>
		/// <param name="text">The text being searched for</param>
		/// <returns>A list of objects of this type with description fields containing the search text</returns>
		public static new CustomAttributeName[] SearchStartsWith(SearchableText text)
		{
			return (CustomAttributeName[])UnividType.SearchStartsWith(text);
		}
		/// <summary>
		/// Does a search using Metaphones which starts with search
		/// </summary>
		/// <param name="metaphone"></param>
		/// <returns>A list of items</returns>
		public static new CustomAttributeName[] SearchStartsWithPhonetic(Metaphone metaphone)
		{
			return (CustomAttributeName[])UnividType.SearchStartsWithMetaphone(metaphone);
		}
		/// <summary>
		/// Does a search using Metaphones which has the items description containing the search text
		/// </summary>
		/// <param name="metaphone"></param>
		/// <returns>A list of items</returns>
		public static new CustomAttributeName[] SearchContainsPhonetic(Metaphone metaphone)
		{
			return (CustomAttributeName[])UnividType.SearchContainsMetaphone(metaphone);
		}

		/// <summary>
		/// A factory class for obtaining instances of CustomAttributeName
		/// </summary>
		private sealed class Factory : UnivIDObjectFactorySearchable
		{
			/// <summary>
			/// Get a CustomAttributeName from the cache, or the database, by UnivID
			/// </summary>
			/// <param name="univID">The UnivID of the CustomAttributeName being requested</param>
			/// <returns>The CustomAttributeName, or null if no such item exists</returns>
			public override IUnivIDObject GetInstance(UnivID univID)
			{
				// An id from any other domain returns null without touching the cache or the
				// database.
				if (!univID.Domain.Equals(UnivIDDomain)) { return null; }
				CustomAttributeName item = (CustomAttributeName)cache.GetItem(univID);
				if (item == null)
				{
					DataConnectionSQLParameter parID = new DataConnectionSQLParameter(DataConnectionAPIShared.DataConnection.PSParameterSymbol + "par1", DbType.Int32, univID.IDAsInt);
					DataTable dt = DataConnectionAPIShared.GetInstance().ExecuteSQL("CustomAttributeName_Load", parID);
					// No row means no such id; the result stays null and nothing is cached, so a
					// later call queries the database again.
					if (dt.Rows.Count > 0)
					{
						item = new CustomAttributeName(dt.Rows[0]);
						cache.Put(item);
					}
					dt.Dispose();
				}
				return item;
			}

			/// <summary>
			/// The domain for objects of this type
			/// </summary>
			public override UnivIDDomain UnivIDDomain
			{
				get { return BrimeDex.APIShared.UnivIDDomain.Custom; }
			}

			protected internal override IUnivIDObject[] SearchAll()
			{
				return search(null, SearchType.SEARCHTYPE_ALL);
			}
			protected internal override IUnivIDObject[] SearchStartsWith(BrimeDex.APIShared.SearchableText text)
			{
				return search(text, SearchType.SEARCHTYPE_STARTSWITH);
			}

			protected internal override IUnivIDObject[] SearchContains(BrimeDex.APIShared.SearchableText text)
			{
				return search(text, SearchType.SEARCHTYPE_CONTAINS);
			}

			protected internal override IUnivIDObject[] SearchEquals(BrimeDex.APIShared.SearchableText text)
			{
				return search(text, SearchType.SEARCHTYPE_EQUALS);
			}

			/// <summary>
			/// Exhaustive search is treated exactly like a contains search for this type.
			/// </summary>
			protected internal override IUnivIDObject[] SearchExhaustive(BrimeDex.APIShared.SearchableText text)
			{
				return search(text, SearchType.SEARCHTYPE_CONTAINS);
			}

			/// <summary>
			/// Exhaustive metaphone search is treated exactly like a contains metaphone search.
			/// </summary>
			protected internal override IUnivIDObject[] SearchExhaustiveMetaphone(BrimeDex.APIShared.Metaphone metaphone)
			{
				return SearchContainsMetaphone(metaphone);
			}

			private static IUnivIDObject[] search(SearchableText text, SearchType searchType)
			{
				List<CustomAttributeName> _items = new List<CustomAttributeName>();
				// Only SEARCHTYPE_ALL is allowed a null text; every other search type reads
				// text.IsMeaningful here, so it must be non-null. When the text is not meaningful
				// the result is an empty array and the database is not queried.
				if (searchType == SearchType.SEARCHTYPE_ALL || text.IsMeaningful)
				{
					// Every search loads all rows and filters in memory, so the cost of any text
					// search grows with the total number of attribute names, not with the number
					// of matches.
					DataTable dt = DataConnectionAPIShared.GetInstance().ExecuteSQL("CustomAttributeName_LoadAll");
					foreach (DataRow row in dt.Rows)
					{
						bool add = false;
						// The description is upper-cased with the invariant culture, but each
						// comparison below is also OrdinalIgnoreCase, so the match does not depend
						// on the case of either side.
						string desc = row[1].ToString().ToUpper(System.Globalization.CultureInfo.InvariantCulture);
						if (searchType == SearchType.SEARCHTYPE_CONTAINS && desc.IndexOf(text.ToString(), StringComparison.OrdinalIgnoreCase) > -1)
						{ add = true; }
						if (searchType == SearchType.SEARCHTYPE_EQUALS && desc.Equals(text.ToString(), StringComparison.OrdinalIgnoreCase))
						{ add = true; }
						if (searchType == SearchType.SEARCHTYPE_STARTSWITH && desc.StartsWith(text.ToString(), StringComparison.OrdinalIgnoreCase))
						{ add = true; }
						if (searchType == SearchType.SEARCHTYPE_ALL)
						{ add = true; }
						if (add)
						{
							UnivID key = new UnivID(BrimeDex.APIShared.UnivIDDomain.Custom, CustomAttributeName.UnividType, BrimeDex.APIShared.Utils.GetInt32(row, 0));
							// A cached instance takes precedence over the freshly read row, so
							// every search returns the same object that GetInstance returns for
							// that id.
							CustomAttributeName item = (CustomAttributeName)cache.GetItem(key);
							if (item == null)
							{
								// The row is read with the key built above, not with the
								// constructor that rebuilds the UnivID from column 0, so the cache
								// lookup and the stored item use the same key.
								item = new CustomAttributeName(key, row);
								((UnivIDCache)cache).PutLazy(item);
							}
							_items.Add(item);
						}
					}
					dt.Dispose();
				}
				return _items.ToArray();
			}

			protected internal override IUnivIDObject[] SearchStartsWithMetaphone(BrimeDex.APIShared.Metaphone metaphone)
			{
				List<CustomAttributeName> _items = new List<CustomAttributeName>();
				if (metaphone.IsMeaningful)
				{
					// Phonetic searches run over the full SearchAll result and compute a Metaphone
					// for each description on every call; an empty or non-meaningful metaphone
					// yields an empty array.
					foreach (CustomAttributeName item in CustomAttributeName.SearchAll())
					{
						Metaphone _met = new Metaphone(item.Description.FullDescription);
						if (_met.StartsWith(metaphone) && !_items.Contains(item))
						{ _items.Add(item); }
					}
				}
				return _items.ToArray();
			}

			protected internal override IUnivIDObject[] SearchContainsMetaphone(BrimeDex.APIShared.Metaphone metaphone)
			{
				List<CustomAttributeName> _items = new List<CustomAttributeName>();
				if (metaphone.IsMeaningful)
				{
					foreach (CustomAttributeName item in CustomAttributeName.SearchAll())
					{
						Metaphone _met = new Metaphone(item.Description.FullDescription);
						if (_met.Contains(metaphone) && !_items.Contains(item))
						{ _items.Add(item); }
					}
				}
				return _items.ToArray();
			}

			protected internal override IUnivIDObject[] SearchEqualsMetaphone(BrimeDex.APIShared.Metaphone metaphone)
			{
				List<CustomAttributeName> _items = new List<CustomAttributeName>();
				if (metaphone.IsMeaningful)
				{
					foreach (CustomAttributeName item in CustomAttributeName.SearchAll())
					{
						Metaphone _met = new Metaphone(item.Description.FullDescription);
						if (_met.Equals(metaphone) && !_items.Contains(item))
						{ _items.Add(item); }
					}
				}
				return _items.ToArray();
			}


			private enum SearchType { SEARCHTYPE_CONTAINS, SEARCHTYPE_EQUALS, SEARCHTYPE_STARTSWITH, SEARCHTYPE_ALL };
		}
	}
}
