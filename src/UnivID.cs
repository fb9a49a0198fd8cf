using System;
using System.Text;
using System.Globalization;

namespace BrimeDex.APIShared
{
    /// <summary>
    /// The UnivID is used to uniquely identify an object out of the
    /// database in a universal format. This provides for a single format
    /// to use all across GALRITIX, and a single type to use for all transportation
    /// of ids from one object to another. It is a generic wrapper for any other 
    /// object ids and domain ids that will be used from application to application.
    /// This UnivID object is, at its most basic level, a simple String object and can
    /// be severed as a String object if desired.
    /// </summary>
    [Serializable]
    public sealed class UnivID : IComparable, IComparable<UnivID>
    {
        /// <summary>
        /// The Domain that this ID is associated with.
        /// </summary>
        private readonly UnivIDDomain domain;

        /// <summary>
        /// The Type of ID this is.
        /// </summary>
        private readonly UnivIDType type;

        /// <summary>
        /// The String representation of the ID.
        /// </summary>
        private readonly string strID;

        /// <summary>
        /// The <see cref="String"/> representation of the ID.
        /// </summary>
        private volatile string stringIDToReturn = null;

        /// <summary>
        /// The <see cref="Int32"/> representation of the ID.
        /// </summary>
        private int intIDToReturn; // can't set readonly outside constructor

        /// <summary>
        /// The result of ToString()
        /// </summary>
        private volatile String toString = null;

        /// <summary>
        /// Caches the integer form of the id in intIDToReturn. Every constructor ends with this
        /// call.
        /// </summary>
        private void Initalize()
        {
            setIDasInt();
        }

        /// <summary>
        /// Determines if the ID portion of the two UnivIDs are equal or not.
        /// </summary>
        /// <param name="o">Object to compare the ID to.</param>
        /// <returns>True, if the ID portion of the UnivID is the same.</returns>
        private bool IDEquals(UnivID o)
        {
            // Compares the raw id, including any part before a '-' that the ID property strips.
            return strID.Equals(o.strID);
        }

        /// <summary>
        /// Helper function to parse a string for a UnivID into its correct domain.
        /// </summary>
        /// <param name="s">String to parse.</param>
        /// <returns>Container domain.</returns>
        private static UnivIDDomain ParseDomain(string s)
        {
            // For "MOD.X+42" the domain is "MOD". The id is cut off at the first '+' first, so
            // dots inside the id never move the split. Trailing dots are then removed, and the
            // domain is whatever precedes the last remaining dot.
            string s2 = s;
            // drop off anything after a '+'
            int i = s2.IndexOf('+');
            if (i >= 0)
            {
                s2 = s2.Substring(0, i);
            }
            // drop any ending '.'s
            while (s2.EndsWith(".", StringComparison.OrdinalIgnoreCase))
            {
                s2 = s2.Substring(0, (s2.Length - 1));
            }
            i = s2.LastIndexOf('.');
            // With no dot, the constructor replaces the null domain with GALRITIX.
            if (i < 0)
            {
                // handle the odd case where there is no
                // '.' on the New style, so return null
                return null;
            }
            // UnivIDDomain.GetInstance gives GALRITIX for an unknown name.
            return UnivIDDomain.GetInstance(s2.Substring(0, i));
        }

        /// <summary>
        /// Helper function to parse the type out of a univid string passed in.
        /// </summary>
        /// <param name="s">String to parse into the UnivIDType.</param>
        /// <returns>The type contained within the String passed in.</returns>
        private static UnivIDType ParseType(string s)
        {
            UnivIDType ttype = null;
            string s2 = s;
            // drop off anything after a '+'
            int index = s2.IndexOf('+');
            if (index >= 0)
            {
                s2 = s2.Substring(0, index);
            }

            // drop any ending '.'s, because sometimes the f-ing '.' 
            // is left on!
            while (s2.EndsWith(".", StringComparison.OrdinalIgnoreCase))
            {
                s2 = s2.Substring(0, (s2.Length - 1));
            }

            //
            // The string should resemble: Domain.Type but who knows,
            // so walk backwards and find the next previous known type
            //
            index = s2.LastIndexOf(".", StringComparison.OrdinalIgnoreCase);
            // This uses the same cutting as ParseDomain: "MOD.X+42" yields the type text "X", and
            // "X+42" with no dot also yields "X".
            if (index < 0)
            {
                //
                // Odd case, but maybe its just the type...
                //
                ttype = UnivIDType.GetInstance(s2);
            }
            else
            {
                //
                // Expected case, there is a "Domain.Type"
                //
                ttype = UnivIDType.GetInstance(s2.Substring(index + 1));
            }

            // A null type is reported with the whole input, since the id cannot be interpreted
            // without a type.
            if (ttype == null)
            {
                //
                // Ok, no type at all, can't do much, 
                // because we don't know how to parse the 
                // id...
                //
                throw new UnivIDFormException(s);
            }
            return ttype;
        }

        /// <summary>
        /// Helper function to parse the id out of a univid string passed in.
        /// </summary>
        /// <param name="s">String to parse univid out of.</param>
        /// <returns>The id contained within the univid string passed in.</returns>
        private static string ParseID(string s)
        {
            //
            // The id begins after the first '+'
            //
            int index = s.IndexOf('+');
            if (index < 0)
            {
                throw new UnivIDFormException(s);
            }
            // Everything after the first '+' is the id, further '+' included: "MOD.X+1+2" gives
            // "1+2". An empty remainder is refused later by the constructor.
            return s.Substring(index + 1);
        }

        /// <summary>
        /// The integer form of the ID, or <see cref="Int32.MinValue"/> if not known yet.
        /// </summary>
        private int intID = Int32.MinValue;

        #region Constructors
        /// <summary>
        /// Creates a UnivID of the specified type with the specified String id.
        /// </summary>
        /// <param name="domain">The Domain this id is associated with.</param>
        /// <param name="type">The Type the id being passed in is associated with.</param>
        /// <param name="id">The id to create this object around. This is
        /// any string that will unique identify the object within our database.</param>
        public UnivID(UnivIDDomain domain, UnivIDType type, string id)
        {

            if (string.IsNullOrEmpty(id))
            {
                throw new System.ArgumentException(Utils.GetResourceMessageString("UnivID_EmptyIDError"));
            }
            if (domain == null)
            {
                // A null domain, as from a string without a dot, falls back to GALRITIX.
                domain = UnivIDDomain.GALRITIX;
            }
            // Int32.MinValue means "no integer form" in intID and IDAsInt, so its text
            // "-2147483648" cannot be an id. This also refuses Int32.MinValue passed to the
            // integer constructor.
            if (Int32.MinValue.ToString(CultureInfo.InvariantCulture).Equals(id))
            {
                throw new System.ArgumentException(Utils.GetResourceMessageString("UnivID_MIN_VALUEIDError"));
            }
            this.domain = domain;
            this.type = type;
            strID = id;
            if (type == null)
            {
                throw new System.ArgumentException(Utils.GetResourceMessageString("UnivID_EmptyTypeError"));
            }
            // Reached with intID still at its initializer value, so the id is parsed here.
            Initalize();
        }

        /// <summary>
        /// Creates a UnivID of the specified type with the specified Integer id.
        /// </summary>
        /// <param name="domain">The Domain this id is associated with.</param>
        /// <param name="type">The Type the id being passed in is associated with.</param>
        /// <param name="id">The id to create this object around. This is
        /// an integer that will uniquely identify our object within the database.</param>
        public UnivID(UnivIDDomain domain, UnivIDType type, int id)
            : this(domain, type, id.ToString(CultureInfo.InvariantCulture))
        {
            // Field initializers run only in the chained-to constructor, so by now the string
            // constructor has already parsed the id. Setting intID and running Initalize again
            // makes IDAsInt equal the given integer, even when the type's IdAsIntValid is false.
            intID = id;
            Initalize();
        }

        /// <summary>
        /// Creates a UnivID of the specified type with the specified String id.
        /// </summary>
        /// <param name="univID">The UnivId that is contained within a string.</param>
        public UnivID(string univID)
            : this(ParseDomain(univID), ParseType(univID), ParseID(univID))
        {
            // The chained constructor has already cached the integer, so this call only copies it
            // again.
            Initalize();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// The String representation of the UnivID object.
        /// </summary>
        /// <returns>The String representation of our object.</returns>
        public override string ToString()
        {
            if (toString == null)
            {
                // The format is Domain.Type+id using the raw id: domain MOD, type text X and id
                // "42" give "MOD.X+42", the form UnivID(string) parses. The capacity leaves out
                // the domain length, and the builder grows as needed. Concurrent first calls build
                // the same string.
                StringBuilder sb = new StringBuilder(this.UnivIDType.ToString().Length + strID.Length + 1);
                sb.Append(this.Domain);
                sb.Append('.');
                sb.Append(this.UnivIDType);
                sb.Append('+');
                sb.Append(strID);
                toString = sb.ToString();
            }
            return toString;

        }

        /// <summary>
        /// Compares this <see cref="UnivID"/> to another.
        /// </summary>
        /// <param name="obj">Other <see cref="UnivID"/>.</param>
        /// <returns>True, if the <see cref="UnivID"/>s are the one and the same.</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as UnivID);
        }

        /// <summary>
        /// A type safe equals method for the <see cref="UnivID"/>.
        /// </summary>
        /// <param name="item"><see cref="UnivID"/> to compare this object to.</param>
        /// <returns>True, if the <see cref="UnivID"/>s are the one and the same.</returns>
        public bool Equals(UnivID item)
        {
            if (item == null)
            {
                return false;
            }
            // All three parts must match. The raw id is compared, so "National-5" and "5" are not
            // equal.
            return IDEquals(item) && type.Equals(item.type) && domain.Equals(item.domain);
        }

        /// <summary>
        /// Compares this object to another object for sorting purposes.
        /// </summary>
        /// <param name="obj">Object to compare this object to.</param>
        /// <returns>An int that is less than 0 if this object comes first alphabetically.
        /// An int greater than 0 if the compared to object comes first alphabetically.
        /// An int of 0 if both objects are the same.</returns>
        public int CompareTo(object obj)
        {
            return CompareTo(obj as UnivID);
        }

        /// <summary>
        /// Compares this object to another object for sorting purposes.
        /// </summary>
        /// <param name="other">Object to compare this object to.</param>
        /// <returns>An int that is less than 0 if this object comes first alphabetically.
        /// An int greater than 0 if the compared to object comes first alphabetically.
        /// An int of 0 if both objects are the same.</returns>
        public int CompareTo(UnivID other)
        {
            if (other == null)
            {
                // A null, or a non-UnivID passed to CompareTo(object), sorts before every UnivID.
                return 1;
            }
            int result = this.Domain.CompareTo(other.Domain);
            if (result != 0)
            {
                return result;
            }
            result = this.UnivIDType.CompareTo(other.UnivIDType);
            if (result != 0)
            {
                return result;
            }

            // Within one domain and type, ids with an integer form come first in numeric order, so
            // 9 sorts before 10. The rest follow in current-culture text order of ID.
            if (this.IDAsInt != Int32.MinValue)
            {
                if (other.IDAsInt == Int32.MinValue)
                {
                    result = -1;
                }
                else
                {
                    if (this.IDAsInt == other.IDAsInt)
                    {
                        result = 0;
                    }
                    else
                    {
                        if (this.IDAsInt < other.IDAsInt)
                        {
                            result = -1;
                        }
                        else
                        {
                            result = 1;
                        }
                    }
                }
            }
            else
            {
                if (other.IDAsInt != Int32.MinValue)
                {
                    result = 1;
                }
                else
                {
                    // This compares ID, which drops the part before the first '-'. Ids that differ
                    // only there compare as 0 even though Equals is false, and the order can vary
                    // with the thread's culture.
                    result = String.Compare(this.ID, other.ID, StringComparison.CurrentCulture);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns a hash value for this object.
        /// </summary>
        /// <returns>A hash value for this object.</returns>
        /// <remarks>Not all hash values are guarenteed to be unique.</remarks>
        public override int GetHashCode()
        {
            // Hashes only the stripped ID. Equal objects share the raw id and so the ID, which
            // keeps this consistent with Equals. Domain and type do not affect the hash.
            return ID.GetHashCode();
        }
        #endregion

        #region Properties

        /// <summary>
        /// The Domain portion of the UnivID.
        /// </summary>
        public UnivIDDomain Domain
        {
            get { return domain; }
        }

        /// <summary>
        /// The Type portion of the UnivID.
        /// </summary>
        public UnivIDType UnivIDType
        {
            get { return type; }
        }

        /// <summary>
        /// The <see cref="String"/> representation of the ID.
        /// </summary>
        public string ID
        {
            get
            {
                // Strips up to and including the first '-' unless the id starts with '-':
                // "National-12345" gives "12345", "A-B-C" gives "B-C", and "-5" stays "-5". The
                // value is cached on first use.
                if (stringIDToReturn == null)
                {
                    // for vet, equine and human, strip off "National-" from NDC
                    // since it is not in the PC
                    this.stringIDToReturn = strID.Contains( "-" ) && !strID.StartsWith( "-" ) ? strID.Substring(strID.IndexOf("-") + 1) : strID;
                }
                return stringIDToReturn;
            }
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// Sets the ID portion of our UnivID object to an integer variable if possible.
        /// </summary>
        private void setIDasInt()
        {
            // Parsing is skipped when an integer was already set, which is how the integer
            // constructor's value survives.
            if (intID == Int32.MinValue)
            {
                // Types whose IdAsIntValid is false never get an integer form from parsing.
                if (!type.IdAsIntValid)
                {
                    intID = Int32.MinValue;
                }
                else
                {
                    // Parses ID, not the raw id, so "National-123" yields 123. int.TryParse writes
                    // 0 on failure, so the marker value is restored; ids outside the Int32 range
                    // also fail.
                    if (!int.TryParse(this.ID, out intID))
                    {
                        intID = Int32.MinValue;
                    }
                }
            }
            this.intIDToReturn = intID;
        }

        /// <summary>
        /// The Integer portion of the UnivID, if available.
        /// </summary>
        public int IDAsInt
        {
            get { return intIDToReturn; }
        }
        #endregion

        #region Instance Methods
        /// <summary>
        /// Returns an object associated with this UnivID object.
        /// </summary>
        /// <returns>An object associated with this UnivID object.</returns>
        public IUnivIDObject GetInstanceX()
        {
            UnivIDObjectFactory factory = UnivIDObjectFactory.GetFactory(this.UnivIDType);
            if (factory == null)
            {
                throw new NoUnivIDFactoryException(this.UnivIDType);
            }
            IUnivIDObject obj = null;
            try
            {
                obj = factory.GetInstance(this);
            }
            catch (Exception e)
            {
                // Any exception from the factory is wrapped together with this id.
                throw new UnivIDLoadException(e, this);
            }
            if (obj == null)
            {
                throw new IDNotFoundException(this);
            }
            return obj;
        }

        /// <summary>
        /// Returns an object associated with this UnivID object.
        /// </summary>
        /// <returns>An object associated with this UnivID object.</returns>
        public IUnivIDObject GetInstance()
        {
            try
            {
                // A type with no factory, and the three listed exception types, turn into a null
                // result. Any other exception reaches the caller.
                return UnivIDObjectFactory.GetFactory(this.UnivIDType)?.GetInstance(this);
            }
            catch (NoUnivIDFactoryException)
            {
                //no op
            }
            catch (UnivIDLoadException)
            {
                //no op
            }
            catch (IDNotFoundException)
            {
            }
            return null;
        }
        #endregion
    } // end of class Framework.UnivID
}
