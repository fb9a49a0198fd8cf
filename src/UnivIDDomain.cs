using System;
using System.Globalization;

namespace BrimeDex.APIShared
{
	/// <summary>
    /// A Domain for Ids to live in.
	/// </summary>
    [Serializable()]
    public sealed class UnivIDDomain : IComparable, IComparable<UnivIDDomain>
    {
        /// <summary>
        /// Object for locking
        /// </summary>
        static private readonly object lockit = new object();
        /// <summary>
        /// Hashtable containing the values of this enumeration
        /// </summary>
        static private readonly System.Collections.IDictionary VALUES = new System.Collections.Hashtable();

        #region Static members

        /// <summary>
        /// The BrimeDex domain, which is default if we don't recognize it
        /// </summary>
        public static readonly UnivIDDomain GALRITIX = new UnivIDDomain("GALRITIX", "BrimeDex");

        /// <summary>
        /// Modifed domain
        /// </summary>
        public static readonly UnivIDDomain Modified = new UnivIDDomain("MOD", "Modified");

        /// <summary>
        /// Custom domain
        /// </summary>
        public static readonly UnivIDDomain Custom = new UnivIDDomain("CST", "Custom");
        #endregion

        #region Private variables
        /// <summary>
        /// The String representation of this Domain.
        /// </summary>
        private readonly string name;

        /// <summary>
        /// The String description for this Domain.
        /// </summary>
        private readonly string description;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates an enumerated domain object using the specified name and description.
        /// </summary>
        /// <param name="name">The name for this domain.</param>
        /// <param name="description">The description for this domain.</param>
        private UnivIDDomain(string name, string description)
        {
            // Names are trimmed, upper-cased with the invariant culture and interned. Register and
            // GetInstance normalise the same way before lookup, so " mod" finds MOD.
            this.name = string.Intern(name.Trim().ToUpper(CultureInfo.InvariantCulture));
            this.description = description;
            // Static fields initialise in textual order, so VALUES must stay declared above
            // GALRITIX, Modified and Custom, which register themselves here during type
            // initialisation. That happens outside lockit. A later instance with the same name
            // replaces the entry.
            VALUES[this.name] = this;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// The name for this domain object.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// The description for this domain object.
        /// </summary>
        public string Description
        {
            get { return description; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Determines if the domain supplied, is the same as the current instance.
        /// </summary>
        /// <param name="obj">Domain.</param>
        /// <returns>If the two objects are equal, true.</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as UnivIDDomain);
        }

        /// <summary>
        /// Determines if the domain supplied, is the same as the current instance.
        /// </summary>
        /// <param name="item">Domain.</param>
        /// <returns>If the two objects are equal, true.</returns>
        public bool Equals(UnivIDDomain item)
        {
            if (item == null)
            {
                return false;
            }
            // Identity is the name alone: two instances with the same name but different
            // descriptions are equal.
            return name.Equals(item.name);
        }

        public int CompareTo(object obj)
        {
            return CompareTo(obj as UnivIDDomain);
        }

        public int CompareTo(UnivIDDomain other)
        {
            if (other == null)
            {
                return 1;
            }
            // Orders by name ignoring case. Since names are stored in upper case, this matches
            // ordinal order.
            return String.Compare(this.ToString(), other.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString()
        {
            return this.Name;
        }

        public override int GetHashCode()
        {
            // Matches Equals, which also uses only the name.
            return this.Name.GetHashCode();
        }
        #endregion

        #region Static methods

        /// <summary>
        /// Adds or overwrites a custom domain to the list of Domains
        /// </summary>
        /// <param name="domainName">The name to overwrite the current domain name or add a new domain with.</param>
        /// <param name="domainDescription">The description to overwrite the current domain description or
        /// add a new domain with.</param>
        /// <returns>The newly added UnivIDDomain object.</returns>
        static public UnivIDDomain Register(string domainName, string domainDescription)
        {
            domainName = domainName.Trim().ToUpper(CultureInfo.InvariantCulture);
            lock (lockit)
            {
                UnivIDDomain domain = (UnivIDDomain)VALUES[domainName];
                // A different non-null description replaces the registered instance with a new
                // one. Existing references stay equal to it because Equals uses only the name. A
                // null description keeps the registered entry.
                if (domain == null || (domainDescription != null && !string.Equals(domain.Description, domainDescription)))
                {
                    domain = new UnivIDDomain(string.Intern(domainName), domainDescription);
                    VALUES[domain.Name] = domain;
                }
                return domain;
            }
        } // end of method Register

        /// <summary>
        /// Returns the domain with the specified name, but if there is no such domain, it returns <tt>GALRITIX</tt>.
        /// </summary>
        /// <param name="domainName">The name to search for.</param>
        /// <returns>The specified domain, or <tt>GALRITIX</tt>.</returns>
        static public UnivIDDomain GetInstance(string domainName)
        {      // Always normalize the strings we use as labels
            domainName = domainName.Trim().ToUpper(CultureInfo.InvariantCulture);
            lock (lockit)
            {           // this is not the way to register new domains
                UnivIDDomain domain;
                // An unknown name gives GALRITIX and adds nothing to the registry.
                if (VALUES.Contains(domainName))
                {
                    domain = (UnivIDDomain)VALUES[domainName];
                }
                else
                {
                    domain = GALRITIX;
                }
                return domain;
            }
        } // end of method GetInstance

        /// <summary>
        /// Returns an array of all of the available domains.
        /// </summary>
        /// <returns>All domains this library knows about.</returns>
        static public UnivIDDomain[] ToArray()
        {
            lock (lockit)
            {
                // The copy is taken under the lock, so the array stays fixed while others
                // register. Its order follows Hashtable enumeration and is not defined.
                UnivIDDomain[] result = new UnivIDDomain[VALUES.Count];
                int idx = 0;
                System.Collections.IEnumerator e = VALUES.GetEnumerator();
                while (e.MoveNext())
                {
                    result[idx++] = (UnivIDDomain)((System.Collections.DictionaryEntry)e.Current).Value;
                }
                return result;
            }
        } // end of method ToArray
        #endregion
    } // end of class UnivIDDomain
}
