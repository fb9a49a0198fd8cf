using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Globalization;

namespace BrimeDex.APIShared
{
    /// <summary>
    /// The CodeDescription abstract class is a class with a pair of ID/Description.
    /// </summary>
    [Serializable()]
    public abstract class CodeDescription : IUnivIDObject, IComparable, IComparable<CodeDescription>
    {
        private UnivID univID;
        private Multistring description;

        /// <summary>
        /// Constructor for CodeDescription. 
        /// </summary>
        /// <param name="univid">The UnivID for this item.</param>
        /// <param name="description">The Description for this item.</param>
        public CodeDescription(UnivID univid, Multistring description)
        {
            this.univID = univid;
            this.description = description;
        }

        /// <summary>
        /// Constructor for CodeDescription.  Defaults the ID.UnivIDDomain to GALRITIX.
        /// </summary>
        /// <param name="type">The UnivIDType for this item.</param>
        /// <param name="row">The DataRow of returned SQL data.</param>
        public CodeDescription(UnivIDType type, DataRow row) : this(UnivIDDomain.GALRITIX, type, row)
        {
        }

        /// <summary>
        /// Constructor for CodeDescription. 
        /// </summary>
        /// <param name="domain">The UnivIDDomain for this item.</param>
        /// <param name="type">The UnivIDType for this item.</param>
        /// <param name="row">The DataRow of returned SQL data.</param>
        public CodeDescription(UnivIDDomain domain, UnivIDType type, DataRow row) : this(new UnivID(domain, type, Utils.GetString(row, 0)),
            new Multistring(row[1].ToString(), new CultureInfo("en-US")))
        {
        }

        /// <summary>
        /// Gets the Univ ID.
        /// </summary>
        public virtual UnivID ID
        {
            get { return univID; }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        public virtual Multistring Description
        {
            get { return description; }
        }

		/// <summary>
		/// Returns the Description Multistring as a string.
		/// </summary>
        public override string ToString()
        {
            return Description.ToString();
        }

		/// <summary>
		/// The items will be the same if the ID is the same.
		/// </summary>
		/// <returns>The Object's HashCode.</returns>
        public override int GetHashCode()
        {
            // The hash uses only the ID, matching Equals, so items with equal IDs land in the same
            // hash bucket whatever their descriptions.
            return ID.GetHashCode();
        }

        /// <summary>
        /// The items will be the same if the ID is the same.
        /// </summary>
        /// <param name="obj">The object we're comparing this too.</param>
        /// <returns>True if the objects are the same, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            // An object that is not a CodeDescription never equals this item.
            return Equals(obj as CodeDescription);
        }

        /// <summary>
        /// The items will be the same if the ID is the same.
        /// </summary>
        /// <param name="item">The item we're comparing this too.</param>
        /// <returns>True if the objects are the same, false otherwise.</returns>
        public bool Equals(CodeDescription item)
        {
            if (item == null)
            {
                return false;
            }
			return ID.Equals(item.ID);
		}

		/// <summary>
        /// Compares this object with another.
        /// 
        /// A null value is greater than a non-null value.
        /// </summary>
        /// <param name="obj">The object to compare this one with.</param>
        /// <returns>1 if this object is greater than the other, -1 if it is less, or 0 if they are equal.</returns>
        public virtual int CompareTo(object obj)
        {
            // An argument that is not a CodeDescription becomes null here, so this item sorts
            // before it.
            return this.CompareTo(obj as CodeDescription);
        }

        /// <summary>
        /// Compares this object with another.
        /// 
        /// A null value is greater than a non-null value.
        /// </summary>
        /// <param name="item">The item to compare this one with.</param>
        /// <returns>1 if this object is greater than the other, -1 if it is less, or 0 if they are equal.</returns>
        public int CompareTo(CodeDescription item)
        {
            if (item == null)
            {
                // Null sorts after every item.
                return 1;
            }
            
			// Items sort by UnivIDType first and by description only within the same type. The ID
			// value itself never takes part, so two unequal items of the same type and description
			// compare as 0.
			int result = this.ID.UnivIDType.CompareTo(item.ID.UnivIDType);
			if (result != 0)
			{
				return result;
			}

			// Both descriptions are lowercased with the current culture before the ordinal
			// comparison, so the order can differ between cultures.
			return string.CompareOrdinal(this.ToString().ToLower(CultureInfo.CurrentCulture), item.ToString().ToLower(CultureInfo.CurrentCulture));
        }

        /// <summary>
        /// Gets an item given a Univ ID.
        /// </summary>
        /// <param name="id">The Univ ID of the requested item.</param>
        /// <returns>An IUnivIDObject, or null if the requested object cannot be found.</returns>
        public static IUnivIDObject GetInstance(UnivID id)
        {
            if (id != null)
            {
                // Only the type and ID value are passed on. The domain is taken again from the
                // type's factory in GetInstanceX.
                return GetInstance(id.UnivIDType, id.ID);
            }

            return null;
        }

        /// <summary>
        /// Gets an item given a Univ ID.  Throws an appropriate exception
        /// if the object could not be found.
        /// </summary>
        /// <param name="id">The Univ ID of the requested item.</param>
        /// <returns>An IUnivIDObject.</returns>
        public static IUnivIDObject GetInstanceX(UnivID id)
        {
            if (id != null)
            {
                return GetInstanceX(id.UnivIDType, id.ID);
            }

            throw new ArgumentNullException("id", "UnivID May Not Be Null");
        }

        /// <summary>
        /// Gets an item given a type and ID.
        /// </summary>
        /// <param name="id">The ID fo the requested object.</param>
        /// <param name="type">The type of the requested object.</param>
        /// <returns>An IUnivIDObject or null if the requested object cannot be found.</returns>
        public static IUnivIDObject GetInstance(UnivIDType type, int id)
        {
            return GetInstance(type, id.ToString());
        }

        /// <summary>
        /// Gets an item given a type and ID.
        /// </summary>
        /// <param name="id">The ID fo the requested object.</param>
        /// <param name="type">The type of the requested object.</param>
        /// <returns>An IUnivIDObject or null if the requested object cannot be found.</returns>
        public static IUnivIDObject GetInstance(UnivIDType type, String id)
        {
            IUnivIDObject retValue = null;
            try
            {
                // Every exception from the lookup is swallowed here, including a failed factory
                // lookup for the type. Callers cannot tell a missing item from any other failure.
                retValue = GetInstanceX(type, id);
            }
            catch (Exception)
            {
                /* Do Nothing.... Caller will get a null object. */
            }

            return retValue;
        }

        /// <summary>
        /// Gets an item given a type and ID.  Throws the appropriate exception
        /// if the object could not be found.
        /// </summary>
        /// <param name="type">The type of the requested object.</param>
        /// <param name="id">The ID fo the requested object.</param>
        /// <returns>An IUnivIDObject.</returns>
        public static IUnivIDObject GetInstanceX(UnivIDType type, int id)
        {
            return GetInstanceX(type, id.ToString());
        }

        /// <summary>
        /// Gets an item given a type and ID.  Throws the appropriate exception
        /// if the object could not be found.
        /// </summary>
        /// <param name="type">The type of the requested object.</param>
        /// <param name="id">The ID fo the requested object.</param>
        /// <returns>An IUnivIDObject.</returns>
        public static IUnivIDObject GetInstanceX(UnivIDType type, String id)
        {
            // The domain always comes from the factory registered for the type, never from the
            // caller.
            UnivIDObjectFactory factory = UnivIDObjectFactory.GetFactory(type);
            if (factory == null)
                throw new NoUnivIDFactoryException(type);
            UnivID univId = new UnivID(factory.UnivIDDomain, type, id);
            return univId.GetInstanceX();
        }

        /// <summary>
        /// Generate a list of chunks for where clauses.
        /// </summary>
        /// <typeparam name="T">T must be either an Int or String type.</typeparam>
        /// <param name="objectIDs">The incoming list of object IDs to turn into a list of where clause fragments.</param>
        /// <param name="quoteIDs">True to quote the ids, false otherwise.</param>
        /// <returns>A list of string where fragements with the objectIDs appropriately quoted and grouped.</returns>
        protected static List<string> ChunkIDsIntoWhereClause<T>(List<T> objectIDs, bool quoteIDs)
        {
            // A generic constraint cannot limit T to int or string, so the check is made at run
            // time.
            if (typeof(T) != typeof(string) && typeof(T) != typeof(int))
            {
                throw new ArgumentOutOfRangeException("<T> must be an int or string.");
            }

            List<string> retCol = new List<string>();

            StringBuilder sb = new StringBuilder();
            sb.Append("(");

            int maxInGroup = 500;  // The max items in an IN clause.
            int incrementor = 0;
            foreach (var item in objectIDs)
            {
                incrementor++;
                if (quoteIDs)
                {
                    // Embedded single quotes are doubled, so O'Neil becomes 'O''Neil'.
                    sb.Append("'").Append(item.ToString().Replace("'", "''")).Append("',");
                }
                else
                {
                    // Without quoteIDs, each ID's ToString text is appended unchanged.
                    sb.Append(item.ToString()).Append(",");
                }

                // A fragment is closed as soon as it holds maxInGroup IDs. For example, 1201 IDs
                // give three fragments holding 500, 500 and 201 IDs.
                if (incrementor >= maxInGroup)
                {
                    // Drops the trailing comma left by the last appended ID before the group is
                    // closed.
                    sb.Remove(sb.Length - 1, 1);
                    sb.Append(")");
                    retCol.Add(sb.ToString());
                    // Resetting the counter and buffer starts the next fragment with "(" and a
                    // count of zero.
                    incrementor = 0;

                    sb.Clear();
                    sb.Append("(");
                }
            }

            // Because the counter is reset at 500, it is always below maxInGroup here, so only the
            // count above zero matters. An empty list adds nothing and returns an empty list
            // rather than "()".
            if (incrementor > 0 && incrementor < maxInGroup)
            {
                sb.Remove(sb.Length - 1, 1);
                sb.Append(")");
                retCol.Add(sb.ToString());
            }

            return retCol;
        }
    }
}
