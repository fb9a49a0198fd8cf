using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace BrimeDex.APIShared
{
    /// <summary>
    /// Container class for string containing pointers to locale, type, standard, and meta information.
    /// </summary>
    /// <seealso cref="MultistringType"/>
    /// <seealso cref="MultistringStandard"/>
    [Serializable]
    public sealed class Multistring : IComparable<Multistring>, IComparable
    {

        #region Properties, Constructors

        /// <summary>
        /// Volatile so a preference set on one thread is seen by others without a lock. It is read
        /// at call time whenever a null preference is passed, so changing it changes what ToString
        /// and GetSingular return for Multistrings that already exist.
        /// </summary>
        private static volatile MultistringPreference globalDefaultPreference = MultistringPreference.USEnglishLongTallman;
        /// <summary>
        /// Gets or sets the global <c>MultistringPreference</c> used by any Multistring that uses the default <c>MultistringPreference</c>.
        /// </summary>
        public static MultistringPreference GlobalPreference
        {
            get { return globalDefaultPreference; }
            set
            {
                MultistringPreference gdp = value;
                // Null is rejected so that GetSingular and GetPlural can always call BestEntry or
                // Clone on the global value without checking it.
                if (value == null)
                    throw new ArgumentException(Utils.GetResourceMessageString("Multistring_NullPreference"));
                globalDefaultPreference = gdp;
            }
        }

        /// <summary>
        /// Unlike the preference, the locale is read only when an entry is created. Changing it
        /// later does not alter the locale of entries that already exist.
        /// </summary>
        private static volatile CultureInfo globalDefaultLocale = Utils.APILocale;
        /// <summary>
        /// Gets or sets the global default <c>CultureInfo</c> used when none is specified.
        /// </summary>
        public static CultureInfo GlobalLocale
        {
            get { return globalDefaultLocale; }
            set
            {
                CultureInfo gdl = value;
                // Null is rejected because MultistringEntry falls back to this value for a null
                // locale, and every entry must end up with a locale.
                if (value == null)
                    throw new ArgumentException(Utils.GetResourceMessageString("Multistring_NullLocale"));
                globalDefaultLocale = gdl;
            }
        }


        /// <summary>
        /// This list is also the lock object for every reader and writer of the entries. New code
        /// that touches it should lock on it too. Entry order matters: Equals compares entries by
        /// position and GetHashCode uses the first one.
        /// </summary>
        internal IList entries = new ArrayList();
        /// <summary>
        /// Constructs a <c>Multistring</c> using the provided <c>MultistringEntries</c>.
        /// </summary>
        public Multistring(MultistringEntry[] entries)
        {
            // A null array is rejected, but an empty array is accepted and gives a Multistring
            // with no entries.
            if (entries == null)
                throw new ArgumentException(Utils.GetResourceMessageString("EmptyTextError"), "entries");
            // Entries keep the order of the array. Filtered results and FullDescription follow
            // that order.
            for (int i = 0; i < entries.Length; i++)
                this.entries.Add(entries[i]);
        }


        /// <summary>
        /// Constructs a <c>Multistring</c> using the provided <c>String</c> and default metatdata.
        /// </summary>
        ///
        /// <param name="text">An <c>String</c> containing the text of this <c>Multistring</c> entry.</param>
        public Multistring(string text)
        {
            // Text is never stored as null, because MultistringEntry.Equals and GetHashCode call
            // methods on it.
            if (text == null)
                text = string.Empty;

            //then add it in
            entries.Add(new MultistringEntry(text, globalDefaultLocale, false, MultistringType.LongDescription, null, null, null));
        }

        /// <summary>
        /// Constructs a <c>Multistring</c> with one singular entry of the default type and no
        /// standard, whose searchText and metaphone are generated as needed.
        /// </summary>
        public Multistring(string text, CultureInfo locale)
            : this(text, locale, false, null, null, null, null)
        {
        }

        /// <summary>
        /// Constructs a <c>Multistring</c> with one entry of no standard, whose searchText and
        /// metaphone are generated as needed.
        /// </summary>
        public Multistring(string text, CultureInfo locale, bool isPlural, MultistringType type)
            : this(text, locale, isPlural, type, null, null, null)
        {
        }

        /// <param name="text">An <c>String</c> containing the text of this <c>Multistring</c> entry, or <c>null</c> for an empty text.</param>
        /// <param name="locale">
        /// A <c>CultureInfo</c> containing the locale for this <c>Multistring</c> entry, or
        /// a <c>null</c> <c>CultureInfo</c> to use the global default locale.
        /// </param>
        /// <param name="isPlural">A <c>boolean</c> indicating if this <c>MultistringEntry</c> is a plural, impacting how it is matched</param>
        /// <param name="type">
        /// A <c>MultistringType</c> to be used for this entry or
        /// <c>null</c> to use the globally default <c>MultistringType</c>.
        /// </param>
        /// <param name="standard">
        /// A <c>MultistringStandard</c> to be used for this entry or
        /// <c>null</c> to specify no standard.
        /// </param>
        /// <param name="searchText">
        /// A <c>SearchableText</c> to be used during search calculations.  If <c>null</c>, one will be generated as needed.
        /// </param>
        /// <param name="metaphone">
        /// A <c>Metaphone</c> to be used during search calculations.  If <c>null</c>, one will be generated as needed.
        /// </param>
        public Multistring(string text, CultureInfo locale, bool isPlural, MultistringType type, MultistringStandard standard, SearchableText searchText, Metaphone metaphone)
        {
            if (text == null)
                text = string.Empty;

            // No lock is needed here because the instance is not yet visible to other threads. A
            // null locale or type is replaced with its default inside MultistringEntry.
            entries.Add(new MultistringEntry(text, locale, isPlural, type, standard, searchText, metaphone));
        }
        #endregion

        #region Accessors

        /// <summary>
        /// Returns a copy of each of the entries for this <c>Multistring</c>
        /// </summary>
        /// <returns>An array of this instance's entry objects.</returns>
        public MultistringEntry[] Entries()
        {
            // The copy is taken under the lock, so the caller gets a snapshot that later AddEntry
            // calls do not change.
            lock (entries) //lock for thread-safe copying
            {
                MultistringEntry[] items = new MultistringEntry[entries.Count];
                entries.CopyTo(items, 0);
                return items;
            }
        }

        /// <summary>
        /// Returns a copy of the entries for this <c>Multistring</c> of the given <c>MultistringType</c>.
        /// </summary>
        /// <param name="filter">
        /// A <c>MultistringType</c> for the returned entries.
        /// To get all entries, pass in a <c>null</c> filter.
        /// </param>
        /// <returns>An array of this instance's entry objects that match the filter.</returns>
        public MultistringEntry[] Entries(MultistringType filter)
        {
            // A null filter means no filtering and returns every entry.
            if (filter == null)
                return Entries();

            return Entries(new MultistringType[] { filter });
        }

        /// <summary>
        /// Returns a copy of the entries for this <c>Multistring</c> of the given <c>MultistringType</c>s
        /// </summary>
        /// <param name="filters">An array of <c>MultistringType</c> for the returned entries.</param>
        /// <returns>An array of this instance's entry objects that match the filters.</returns>
        public MultistringEntry[] Entries(MultistringType[] filters)
        {
            //if null or no entries return all entries
            if (filters == null || filters.Length == 0)
                return Entries();

            lock (entries)
            {
                IList list = new ArrayList();
                // An entry is added once for each filter it equals, so a type repeated in filters
                // makes the entry appear more than once. The result keeps entry order, not filter
                // order.
                foreach (MultistringEntry entry in entries)
                    foreach (MultistringType type in filters)
                        if (entry.MultistringType.Equals(type))
                            list.Add(entry);

                MultistringEntry[] items = new MultistringEntry[list.Count];
                list.CopyTo(items, 0);

                return items;
            }

        }


        #endregion

        #region Modification

        /// <summary>
        /// Adds a new entry of no standard, whose searchText and metaphone are generated as needed.
        /// </summary>
        public void AddEntry(string text, CultureInfo locale, bool isPlural, MultistringType type)
        {
            AddEntry(text, locale, isPlural, type, null, null, null);
        }

        /// <summary>
        /// Adds a new entry whose searchText and metaphone are generated as needed.
        /// </summary>
        public void AddEntry(string text, CultureInfo locale, bool isPlural, MultistringType type, MultistringStandard standard)
        {
            AddEntry(text, locale, isPlural, type, standard, null, null);
        }

        /// <summary>
        /// Adds a new entry to this <c>Multistring</c>.
        /// </summary>
        ///
        /// <param name="text">An <c>String</c> containing the text of this <c>Multistring</c> entry, or <c>null</c> for an empty text.</param>
        /// <param name="locale">
        /// A <c>CultureInfo</c> containing the locale for this <c>Multistring</c> entry, or
        /// a <c>null</c> <c>CultureInfo</c> to use the global default locale.
        /// </param>
        /// <param name="isPlural">A <c>boolean</c> indicating if this <c>MultistringEntry</c> is a plural, impacting how it is matched</param>
        /// <param name="type">
		/// A <c>MultistringType</c> to be used for this entry or
		/// <c>null</c> to use the globally default <c>MultistringType</c>.
		/// </param>
        /// <param name="standard">
        /// A <c>MultistringStandard</c> to be used for this entry or
        /// <c>null</c> to specify no standard.
        /// </param>
        /// <param name="searchText">
        /// A <c>SearchableText</c> to be used during search calculations.  If <c>null</c>, one will be generated as needed.
        /// </param>
        /// <param name="metaphone">
        /// A <c>Metaphone</c> to be used during search calculations.  If <c>null</c>, one will be generated as needed.
        /// </param>
        public void AddEntry(string text, CultureInfo locale, bool isPlural, MultistringType type, MultistringStandard standard, SearchableText searchText, Metaphone metaphone)
        {
            if (text == null)
                text = string.Empty;

            // The lock keeps concurrent adds from corrupting the ArrayList and keeps copies from
            // seeing a half-finished add.
            lock (entries) //lock for thread-safe add
                entries.Add(new MultistringEntry(text, locale, isPlural, type, standard, searchText, metaphone));
        }
        #endregion

        #region Object Methods

        /// <summary>
        /// Returns the singular value of this entry with the current default preference.
        /// </summary>
        /// <returns>Text string representation of this <c>Multistring</c></returns>
        public override string ToString()
        {
            // This can return null when no entry fits the global preference, because GetSingular
            // does.
            return GetSingular();
        }

        /// <returns>
        /// <c>True</c> if the specified <c>Object</c> is semantically equivalent to this one, <c>False</c> otherwise.
        /// </returns>
        public override bool Equals(Object obj)
        {
            // A non-Multistring argument becomes null and so compares unequal.
            return Equals(obj as Multistring);
        }

        /// <returns>
        /// <c>True</c> if the specified <c>Object</c> is semantically equivalent to this one, <c>False</c> otherwise.
        /// </returns>
        public bool Equals(Multistring item)
        {
            if (item == null)
                return false;
            // Equality is order-sensitive: two Multistrings with the same entries in a different
            // order are unequal. Entry equality ignores locale. The other list is copied under its
            // own lock, so no thread ever holds both locks.
            IList others;
            lock (item.entries) others = new ArrayList(item.entries);
            lock (entries) {
                if (entries.Count != others.Count)
                    return false;

                for (int i = 0; i < entries.Count; i++)
                    if (!entries[i].Equals(others[i]))
                        return false;
            }
            return true;
        }

        /// <returns>The hash code for this object.</returns>
        public override int GetHashCode()
        {
            // The hash comes from the first entry's text only. That fits Equals, because equal
            // Multistrings have equal first entries and so equal first texts. No entries hash as 0.
            if (entries.Count == 0)
                return 0;
            MultistringEntry entry = (MultistringEntry)entries[0];
            return  entry.GetHashCode();
        }

        /// <returns>
        /// The full description for this object suitable for debugging and testing ease,
        /// which may include numerous entries.
        /// </returns>
        public string FullDescription
        {
            get
            {
                //start with dup set and add in this set
                HashSet<string> dups = new HashSet<string>();

                //add in and format
                string text = ToString() ?? string.Empty;
                // The preferred text is recorded first, so it appears in front and is not repeated
                // in the brackets. Duplicates are found case-insensitively through invariant
                // upper-casing. For example, preferred "Foo" with entries "Foo", "FOO" and "Bar"
                // gives "Foo" ("Bar"), with each text in quotes.
                dups.Add(text.ToUpper(CultureInfo.InvariantCulture));
                StringBuilder sbDisplay = new StringBuilder();
                sbDisplay.Append('"');
                sbDisplay.Append(text);
                sbDisplay.Append('"');


                //next add in the others
                StringBuilder sbOthers = new StringBuilder();
                lock (entries) {
                    for (int i = 0; i < entries.Count; i++)
                    {
                        text = ((MultistringEntry)entries[i]).Text;

                        //if we haven't seen it, then add it
                        if (!dups.Contains(text.ToUpper(CultureInfo.InvariantCulture)))
                        {
                           dups.Add(text.ToUpper(CultureInfo.InvariantCulture));
                           if (sbOthers.Length > 0)
                               sbOthers.Append(", ");

                           sbOthers.Append('"');
                           sbOthers.Append(text);
                           sbOthers.Append('"');
                        }
                    }
                }

                //if we have any others, format them
                if (sbOthers.Length > 0)
                {
                    // The bracketed list is added only when at least one entry text differs from
                    // the preferred text.
                    sbDisplay.Append(" (");
                    sbDisplay.Append(sbOthers);
                    sbDisplay.Append(")");
                }
                return sbDisplay.ToString();
            }
        }
        #endregion

        #region IComparable Implementation

        /// <summary>
        /// Allows you to compare items to determine sort order
        /// </summary>
        /// <param name="other">other instance</param>
        /// <returns>0 if the same, a negative value if this instance sorts first, a positive value if the other instance sorts first or is null</returns>
        public int CompareTo(Multistring other)
        {
            // Null sorts before any instance, so this instance sorts after it.
            if (other == null)
                return 1;

            // Sorting uses the texts chosen by the global preference and compares them ordinally.
            // The order is therefore case-sensitive and culture-independent, so "Z" sorts before
            // "a". A null preferred text sorts before any non-null one.
            return string.Compare(ToString(), other.ToString(), StringComparison.Ordinal);
        }


        /// <summary>Compare Implementation</summary>
        public int CompareTo(Object obj)
        {
            // A non-Multistring argument is treated as null and returns 1.
            return CompareTo(obj as Multistring);
        }
        #endregion

        #region Convenience Methods

        /// <summary>
        /// Convenience method to return the singular default locale string contained in this set.
        /// </summary>
        /// <returns>Singular string, first priority and matching locale, or null if there is no singular string</returns>
        /// <seealso cref="ToString"/>
        public string GetSingular()
        {
            return GetSingular(null);
        }

        /// <summary>
        /// Convenience method to return the singular default locale string for the given preference.
        /// Returns null if there is no singular string.
        /// </summary>
        /// <returns>Singular string or null</returns>
        public string GetSingular(MultistringPreference preference)
        {
            String value = null;

            // A null preference is resolved to GlobalPreference at each call, not once per
            // instance.
            if (preference == null)
                preference = GlobalPreference;

            // Only the first element of the returned list is used. An empty list gives null.
            List<MultistringEntry> entries = preference.BestEntry(this);

            if (entries.Count > 0)
                value = entries[0].Text;

            return value;
        }

        /// <summary>
        /// Convenience method to return the plural default locale string contained in this set.
        /// </summary>
        /// <returns>Plural string, first priority and matching locale, or empty string if there is no plural string</returns>
        public string GetPlural()
        {
            return GetPlural(null);
        }
        /// <summary>
        /// Convenience method to return the plural default locale string for the given preference.
        /// Returns empty string if there is no plural string.
        /// </summary>
        /// <returns>Plural string or empty string</returns>
        public string GetPlural(MultistringPreference preference)
        {
            // Unlike GetSingular, the result is an empty string rather than null when no entry is
            // found.
            String value = "";
            MultistringPreference mpref;

            // The preference is cloned so that adding the Plural type preference never changes the
            // caller's object or the shared global one.
            if (preference == null)
                mpref = GlobalPreference.Clone();
            else
                mpref = preference.Clone();

            //add if this type isn't specified
            mpref.AddTypePreference(MultistringType.Plural, 10);

            List<MultistringEntry> entries = mpref.BestEntry(this);

            if (entries.Count > 0)
                value = entries[0].Text;


            return value;
        }
        #endregion

        #region Metaphone Search

        /// <summary>
        /// Returns all entries that <c>StartsWith</c> the specified Metaphone key and are appropriately
        /// candidates.  See <c>Metaphone.FromValue</c> for information on Metaphone strings and keys.
        /// If there aren't any phonetic candidates, it will return a zero length array.
        /// </summary>
        ///
        /// <param name="metaphone">
        /// A <c>Metaphone</c> to use for the search.  If <c>null</c>, an empty <c>MultistringEntry</c>
        /// array will be returned.
        /// </param>
        ///
        /// <returns>Zero or more <c>MultistringEntry</c> objects that match the criteria.</returns>
        public MultistringEntry[] SearchMetaphone(Metaphone metaphone)
        {
            ArrayList list = new ArrayList();

            //copy once
            lock (entries)
            {
                // Matches are collected under the lock, and the array is then built outside it
                // from the private list.
                list = new ArrayList(entries.Count);
                // Entries whose Metaphone is null never match. That happens when their standard is
                // not searchable or their locale cannot be encoded.
                foreach (MultistringEntry entry in entries)
                    if (entry.Metaphone != null && entry.Metaphone.StartsWith(metaphone))
                        list.Add(entry);
            }

            MultistringEntry[] results = new MultistringEntry[list.Count];
            list.CopyTo(results);
            return results;
        }

        /// <summary>
        /// Returns <c>true</c> if any of the entries <c>StartsWith</c> the specified Metaphone key and are appropriately
        /// candidates.  See <c>Metaphone.FromValue</c> for information on Metaphone strings and keys.
        /// If there aren't any phonetic candidates, it will return <c>false</c>.
        /// </summary>
        ///
        /// <param name="metaphone">
        /// A <c>Metaphone</c> to use for the search.  If <c>null</c>, <c>false</c> will be returned.
        /// </param>
        ///
        /// <returns><c>true</c> if there is a match, <c>false</c> otherwise.</returns>
        public bool HasMetaphone(Metaphone metaphone)
        {
            // This stops at the first match and builds no list, unlike SearchMetaphone.
            lock (entries)
                foreach (MultistringEntry entry in entries)
                        if (entry.Metaphone != null && entry.Metaphone.StartsWith(metaphone))
                            return true;

            return false;
        }
        #endregion

        #region Search

        /// <summary>
        /// Returns all entries that <c>Equals</c> the upper case normalized processing form
        /// of this <c>SearchableText</c>.
        /// </summary>
        ///
        /// <param name="text">
        /// A <c>SearchableText</c> to use for the search.  If <c>null</c>, an empty <c>MultistringEntry</c>
        /// array will be returned.
        /// </param>
        ///
        /// <returns>Zero or more <c>MultistringEntry</c> objects that match the criteria.</returns>
        public MultistringEntry[] SearchEquals(SearchableText text)
        {
            ArrayList list;

            //copy once
            lock (entries)
            {
                // Reading SearchText can create a SearchableText and cache it on the entry, and
                // here that happens while the lock is held.
                list = new ArrayList(entries.Count);
                foreach (MultistringEntry entry in entries)
                    if (entry.SearchText != null && entry.SearchText.Equals(text))
                        list.Add(entry);
            }

            MultistringEntry[] results = new MultistringEntry[list.Count];
            list.CopyTo(results);
            return results;
        }

        /// <summary>
        /// Returns <c>true</c> if any of the entries <c>Equals</c> the upper case normalized processing form
        /// of this <c>SearchableText</c>.
        /// </summary>
        ///
        /// <param name="text">
        /// A <c>SearchableText</c> to use for the search.  If <c>null</c>, then <c>false</c> will be returned.
        /// </param>
        ///
        /// <returns><c>true</c> if there is a match, <c>false</c> otherwise.</returns>
        public bool HasEquals(SearchableText text)
        {
            // This stops at the first match and builds no list.
            lock (entries)
                foreach (MultistringEntry entry in entries)
                    if (entry.SearchText != null && entry.SearchText.Equals(text))
                        return true;
            return false;
        }

        /// <summary>
        /// Returns all entries <c>StartsWith</c> the upper case normalized processing form
        /// of this <c>SearchableText</c>.
        /// </summary>
        ///
        /// <param name="text">
        /// A <c>SearchableText</c> to use for the search.  If <c>null</c>, an empty <c>MultistringEntry</c>
        /// array will be returned.
        /// </param>
        ///
        /// <returns>Zero or more <c>MultistringEntry</c> objects that match the criteria.</returns>
        public MultistringEntry[] SearchStartsWith(SearchableText text)
        {
            ArrayList list;

            //copy once
            lock (entries)
            {
                list = new ArrayList(entries.Count);
                foreach (MultistringEntry entry in entries)
                    if (entry.SearchText != null && entry.SearchText.StartsWith(text))
                        list.Add(entry);
            }

            MultistringEntry[] results = new MultistringEntry[list.Count];
            list.CopyTo(results);
            return results;
        }

        /// <summary>
        /// Returns <c>true</c> if any of the entries <c>StartsWith</c> the upper case normalized processing form
        /// of this <c>SearchableText</c>.
        /// </summary>
        ///
        /// <param name="text">
        /// A <c>SearchableText</c> to use for the search.  If <c>null</c>, then <c>false</c> will be returned.
        /// </param>
        ///
        /// <returns><c>true</c> if there is a match, <c>false</c> otherwise.</returns>
        public bool HasStartsWith(SearchableText text)
        {
            // This stops at the first match and builds no list.
            lock (entries)
                foreach (MultistringEntry entry in entries)
                    if (entry.SearchText != null && entry.SearchText.StartsWith(text))
                        return true;
            return false;
        }

        /// <summary>
        /// Returns all entries that <c>Contains</c> the upper case normalized processing form
        /// of this <c>SearchableText</c>.
        /// </summary>
        ///
        /// <param name="text">
        /// A <c>SearchableText</c> to use for the search.  If <c>null</c>, an empty <c>MultistringEntry</c>
        /// array will be returned.
        /// </param>
        ///
        /// <returns>Zero or more <c>MultistringEntry</c> objects that match the criteria.</returns>
        public MultistringEntry[] SearchContains(SearchableText text)
        {
            ArrayList list;

            //copy once
            lock (entries)
            {
                list = new ArrayList(entries.Count);
                foreach (MultistringEntry entry in entries)
                    if (entry.SearchText != null && entry.SearchText.Contains(text))
                        list.Add(entry);
            }

            MultistringEntry[] results = new MultistringEntry[list.Count];
            list.CopyTo(results);
            return results;
        }

        /// <summary>
        /// Returns <c>true</c> if any of the entries <c>Contains</c> the upper case normalized processing form
        /// of this <c>SearchableText</c>.
        /// </summary>
        ///
        /// <param name="text">
        /// A <c>SearchableText</c> to use for the search.  If <c>null</c>, then <c>false</c> will be returned.
        /// </param>
        ///
        /// <returns><c>true</c> if there is a match, <c>false</c> otherwise.</returns>
        public bool HasContains(SearchableText text)
        {
            // This stops at the first match and builds no list.
            lock (entries)
                foreach (MultistringEntry entry in entries)
                    if (entry.SearchText != null && entry.SearchText.Contains(text))
                        return true;
            return false;
        }
        #endregion

        #region Explain Search

        /// <summary>
        /// Provide user understandable string of what search phrase we matched on
        /// </summary>
        /// <param name="results">results from a search</param>
        /// <param name="preference">MultistringPreference used for the search</param>
        /// <returns>user understandable string of what search phrase we matched on</returns>
        public string ExplainSearch(MultistringEntry[] results, MultistringPreference preference)
        {
            // The title is the text the preference would display. A hit is explained only when its
            // text differs from the title, ignoring case through invariant upper-casing.
            String title = GetSingular(preference);

            // The first differing hit in result order is used. If results is empty, or every hit
            // is the title itself, the title is returned alone.
            foreach (MultistringEntry entry in results)
            {
                if (title == null || !entry.Text.ToUpper(CultureInfo.InvariantCulture).Equals(title.ToUpper(CultureInfo.InvariantCulture)))
                {
                    // The resource format gets the title as argument 0 and the matched text as
                    // argument 1, and is formatted with the current culture.
                    String resData = Utils.GetResourceMessageString("Multistring_explainSearch");
                    String[] args = { title, entry.Text };
                    return String.Format(CultureInfo.CurrentCulture, resData, args);
                }
            }
            return title;
        }
        #endregion
    }

    /// <summary>
    /// An <c>entry</c> object in a <c>Multistring</c>.  As much as possible, this class
    /// should be treated as immutable.  It is impacted by, but not much more than, <c>Multistring</c>.
    /// </summary>
    [Serializable]
    public sealed class MultistringEntry
    {
        #region Fields
        private readonly string text;
        private readonly CultureInfo locale;
        private readonly MultistringType type;
        private readonly MultistringStandard standard;
        private readonly bool isPlural;
        /// <summary>
        /// Metaphone and searchText are not readonly because they are filled in lazily. They are
        /// volatile so that a value built on one thread is seen by others. Two threads may each
        /// build one for the same entry; both are made from the same text and locale, and the later
        /// write is kept.
        /// </summary>
        private volatile Metaphone metaphone;
        private volatile SearchableText searchText;
        #endregion

        #region Properties, Constructors

        internal MultistringEntry(string text, CultureInfo locale, bool isPlural, MultistringType type, MultistringStandard standard, SearchableText searchText, Metaphone metaphone)
        {
            // Text is stored as given. The Multistring callers have already replaced null with an
            // empty string.
            this.text = text;

            //ensire locale points to something useful
            this.locale = locale ?? Multistring.GlobalLocale;

            //ensure type points to something useful
            this.type = type ?? MultistringType.LongDescription;

            // A null standard means the entry has no standard and is treated as searchable.
            this.standard = standard;
            this.isPlural = isPlural;
            this.searchText = searchText;
            this.metaphone = metaphone;
        }
        #endregion

        #region Object Methods

        /// <summary>
        /// Returns the text value of this entry.
        /// </summary>
        ///
        /// <returns>an <c>String</c> containing the text value of this entry</returns>
        public override string ToString()
        {
            return text;
        }

        /// <returns>
        /// <c>True</c> if the specified <c>Object</c> is semantically equivalent to this one, <c>False</c> otherwise.
        /// </returns>
        public override bool Equals(Object obj)
        {
            return Equals(obj as MultistringEntry);
        }

        /// <returns>
        /// <c>True</c> if the specified <c>Object</c> is semantically equivalent to this one, <c>False</c> otherwise.
        /// </returns>
        public bool Equals(MultistringEntry item)
        {
            // Locale, searchText and metaphone take no part in equality. Two entries with the same
            // text, type, plurality and standard but different locales are equal. The text
            // comparison is ordinal and case-sensitive.
            if (item == null)
                return false;
            //compare the text first so that most mismatches short circuit early
            return text.Equals(item.text) && type.Equals(item.type) && isPlural == item.isPlural &&
                   ((standard == null && item.standard == null) || (standard != null && standard.Equals(item.standard)));
        }

        /// <returns>The hash code for this object.</returns>
        public override int GetHashCode()
        {
            // Text alone is enough for the hash, because equal entries always have equal text.
            return text.GetHashCode();
        }
        #endregion

        #region Member Access

        /// <summary>
        /// Returns the text value of this entry.
        /// </summary>
        /// <returns>an <c>String</c> containing the text value of this entry</returns>
        public string Text
        {
            get { return text; }
        }

        /// <summary>
        /// Returns the locale of this entry.
        /// </summary>
        ///
        /// <returns>
        /// a <c>CultureInfo</c> for the value of this entry; the global default locale if
        /// no locale was specified.
        /// </returns>
        public CultureInfo Locale
        {
            get { return locale; }
        }

        /// <summary>
        /// Returns the type of this entry.
        /// </summary>
        ///
        /// <returns>a <c>MultistringType</c> for this entry</returns>
        /// <seealso cref="MultistringType"/>
        public MultistringType MultistringType
        {
            get { return type; }
        }

        /// <summary>
        /// Returns the standard of of this entry.
        /// </summary>
        ///
        /// <returns>a <c>MultistringStandard</c> for this entry</returns>
        /// <seealso cref="MultistringStandard"/>
        public MultistringStandard Standard
        {
            get { return standard; }
        }

        /// <summary>
        /// Returns the plurality of of this entry.
        /// </summary>
        ///
        /// <returns><c>True</c> if this entry is a plural, <c>false</c> otherwise</returns>
        /// <seealso cref="MultistringStandard"/>
        public bool IsPlural
        {
            get { return isPlural; }
        }

        /// <summary>
        /// Returns the searchability of of this entry.  If <c>null</c> for this <c>MultistringEntry</c> is not searchable
        /// or returns the text to be searched on.
        /// </summary>
        ///
        /// <returns>The <c>SearchableText</c> of these entries</returns>
        /// <seealso cref="SearchableText"/>
        public SearchableText SearchText
        {
            get
            {
                // A non-searchable standard hides the SearchableText even when one was passed to
                // the constructor.
                if (standard != null && !standard.IsSearchable)
                    return null;
                // A SearchableText is built only for a locale that can be encoded. Otherwise this
                // stays null and the entry never matches a text search. Once built, the value is
                // cached.
                if (searchText == null && SearchableText.CanEncode(locale))
                    searchText = new SearchableText(text, locale);

                return searchText;
            }
        }

        /// <summary>
        /// Returns the searchability of of this entry.  If <c>null</c> for this <c>MultistringEntry</c> is not searchable
        /// or returns the text to be searched on.
        /// </summary>
        ///
        /// <returns>The <c>Metaphone</c> of these entries</returns>
        /// <seealso cref="Metaphone"/>
        public Metaphone Metaphone
        {
            get
            {
                // A non-searchable standard hides the Metaphone even when one was passed to the
                // constructor.
                if (standard != null && !standard.IsSearchable)
                    return null;
                // The type is named in full here because the property shares its name. A Metaphone
                // is built only for a locale that can be encoded, and once built it is cached.
                if (metaphone == null && BrimeDex.APIShared.Metaphone.CanEncode(locale))
                    metaphone = new Metaphone(text, locale);

                return metaphone;
            }
        }
        #endregion
    }

}
