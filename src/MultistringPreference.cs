using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Collections.Generic;

namespace BrimeDex.APIShared
{
	/// <summary>
	/// <code>MultistringPreference</code> encompasses various criterias
	/// for choosing the best text to display out of a multistring instance.
	/// New instances may be created using the constructor or the copy
	/// constructor and they may be populated using the helper methods:
	/// <list type="">
	/// <item>AddLocalePreference</item>
	/// <item>AddLanguagePreference</item>
	/// <item>AddCountryPreference</item>
	/// <item>AddStandardPreference</item>
	/// <item>AddTypePreference</item>
	/// </list>
	/// 
	/// Typically, one would get preconfigured instances of
	/// <code>MultistringPreference</code> from the static members of this
	/// class.
	/// </summary>
	/// <seealso cref="Multistring"/>
	[Serializable]
	public class MultistringPreference
	{
		/// <summary>
		/// Has no entries, so BestEntry always falls back to the first entry of the multistring, or
		/// to a preference derived from that entry.
		/// </summary>
		public static readonly MultistringPreference Default = new MultistringPreference(
			"(Default)",    // Name
			null,             // Locale, 
			null,  0,         // Type, weight
			null,  0,         // Type, weight
			null, 0);          // Standard, value

		/// <summary>
		/// With these weights an English, long-description, JCAHO entry scores 10 + 10 + 5 = 25,
		/// while an English short-description JCAHO entry scores 10 + 1 + 5 = 16.
		/// </summary>
		public static readonly MultistringPreference USEnglishLong = new MultistringPreference(
			"(US/EN Long)",    // Name
			Utils.getAPILocale(PCTSApi.Language.ENGLISH),         // Locale, weight
			MultistringType.LongDescription, 10,      // Type, weight
			MultistringType.ShortDescription, 1,      // Type, weight
			MultistringStandard.JCAHO, 5);          // Standard, value

		public static readonly MultistringPreference USEnglishShort = new MultistringPreference(
			"US/EN Short",    // Name
			Utils.getAPILocale(PCTSApi.Language.ENGLISH),    //Locale, weight
			MultistringType.LongDescription, 1,      // Type, weight
			MultistringType.ShortDescription, 10,     // Type, weight
			MultistringStandard.JCAHO, 5);         // Standard, value

		public static readonly MultistringPreference USEnglishLongTallman = new MultistringPreference(
			"US/EN Long TallMan",   // Name
			Utils.getAPILocale(PCTSApi.Language.ENGLISH),              // Locale, weight
			MultistringType.LongDescription, 10,      // Type, weight
			MultistringType.ShortDescription, 5,      // Type, weight
			MultistringStandard.Tallman, 10);       // Standard, value

		public static readonly MultistringPreference USEnglishShortTallman = new MultistringPreference(
			"US/EN Short TallMan",    // Name
			Utils.getAPILocale(PCTSApi.Language.ENGLISH),              // Locale, weight
			MultistringType.LongDescription, 5,      // Type, weight
			MultistringType.ShortDescription, 10,     // Type, weight
			MultistringStandard.Tallman, 10);       // Standard, value

		public static readonly MultistringPreference USEnglishLongLowerGeneric = new MultistringPreference(
			"US/EN Long Lowercase Generics",   // Name
			Utils.getAPILocale(PCTSApi.Language.ENGLISH),         // Locale, weight
			MultistringType.LongDescription, 10,      // Type, weight
			MultistringType.ShortDescription, 5,      // Type, weight
			MultistringStandard.LowerGeneric, 10);  // Standard, value

		public static readonly MultistringPreference USEnglishShortLowerGeneric = new MultistringPreference(
			"US/EN Short Lowercase Generics", // Name
			Utils.getAPILocale(PCTSApi.Language.ENGLISH),    // Locale, weight
			MultistringType.LongDescription, 5,       // Type, weight
			MultistringType.ShortDescription, 10,     // Type, weight
			MultistringStandard.LowerGeneric, 10);  // Standard, value

		public static readonly MultistringPreference USEnglishProfessional = new MultistringPreference(
			"(US/EN Professional)",   // Name
			Utils.getAPILocale(PCTSApi.Language.ENGLISH),     // Locale, weight
			MultistringType.LongDescription, 5,       // Type, weight
			MultistringType.ShortDescription, 1,      // Type, weight
			MultistringStandard.ProfessionalText, 10);// Standard, value

		public static readonly MultistringPreference USEnglishConsumer = new MultistringPreference(
			"(US/EN Consumer)",   // Name
			Utils.getAPILocale(PCTSApi.Language.ENGLISH), // Locale, weight
			MultistringType.LongDescription, 5,       // Type, weight
			MultistringType.ShortDescription, 1,      // Type, weight
			MultistringStandard.ConsumerText, 10);    // Standard, value

		public static readonly MultistringPreference USSpanishProfessional = new MultistringPreference(
			"(US/SP Professional)",   // Name
			Utils.getAPILocale(PCTSApi.Language.SPANISH),     // Locale, weight
			MultistringType.LongDescription, 5,       // Type, weight
			MultistringType.ShortDescription, 1,      // Type, weight
			MultistringStandard.ProfessionalText, 10);// Standard, value

		public static readonly MultistringPreference USSpanishConsumer = new MultistringPreference(
			"(US/SP Consumer)",   // Name
			Utils.getAPILocale(PCTSApi.Language.SPANISH),     // Locale, weight
			MultistringType.LongDescription, 5,       // Type, weight
			MultistringType.ShortDescription, 1,      // Type, weight
			MultistringStandard.ConsumerText, 10);    // Standard, value

		public static readonly MultistringPreference USFrenchProfessional = new MultistringPreference(
			"(US/FR Professional)",   // Name
			Utils.getAPILocale(PCTSApi.Language.FRENCH),     // Locale, weight
			MultistringType.LongDescription, 5,       // Type, weight
			MultistringType.ShortDescription, 1,      // Type, weight
			MultistringStandard.ProfessionalText, 10);// Standard, value

		public static readonly MultistringPreference USFrenchConsumer = new MultistringPreference(
			"(US/FR Consumer)",   // Name
			Utils.getAPILocale(PCTSApi.Language.FRENCH),     // Locale, weight
			MultistringType.LongDescription, 5,       // Type, weight
			MultistringType.ShortDescription, 1,      // Type, weight
			MultistringStandard.ConsumerText, 10);    // Standard, value

		/// <summary>
		/// Order of this array is the order ToArray returns. Add any new preset here too or it will
		/// not be listed.
		/// </summary>
		private static readonly MultistringPreference[] VALUES = new MultistringPreference[]{
																								Default,
																								USEnglishLong,
																								USEnglishShort,
																								USEnglishLongTallman,
																								USEnglishShortTallman,
																								USEnglishLongLowerGeneric,
																								USEnglishShortLowerGeneric,
																								USEnglishProfessional,
																								USEnglishConsumer,
																								USSpanishProfessional,
																								USSpanishConsumer,
																								USFrenchProfessional,
																								USFrenchConsumer};
										
		// Instance attributes

		private readonly string name;
		/// <summary>
		/// Set only by the private constructor once the presets are filled in. Every Add*Preference
		/// method throws while it is set.
		/// </summary>
		private bool locked = false;  // If the item is configured then it
		// becomes read-only

		// Object methods

		protected internal MultistringPreference(string name)
		{
			if (name != null)
			{
				// Names are kept upper-case and interned, so two instances whose names differ only
				// in case compare equal in Equals.
				this.name = String.Intern(name.ToUpper(CultureInfo.InvariantCulture));
			}
		}


		/// <summary>
		/// The locale always gets weight 10 here. Null arguments are skipped, which is how Default
		/// ends up with no entries.
		/// </summary>
		private MultistringPreference(string name, CultureInfo locale,
			MultistringType type1, int type1Value,
			MultistringType type2, int type2Value,
			MultistringStandard standard, int standardValue)
			: this(name)
		{
	
			if (locale != null)
			{
				this.AddLocalePreference(locale, 10);
			}
			
			if (type1 != null)
			{
				this.AddTypePreference(type1, type1Value);
			}
			
			if (type2 != null)
			{
				this.AddTypePreference(type2, type2Value);
			}
			
			if (standard != null)
			{
				this.AddStandardPreference(standard, standardValue);
			}
			
			// Locks the preset after it is built, so a shared static instance cannot be changed by
			// callers.
			this.locked = true;  // This instance is now read-only
		}


		/// <summary>
		/// Holds one weighted criterion. Normally only one of language, country, type or standard
		/// is set, but a locale entry sets both language and country.
		/// </summary>
		[Serializable]
		private class MultistringPrefEntry
		{
			/// <summary>
			/// Lazily cached text. Equals and GetHashCode depend on it, so the fields it is built
			/// from must never change after construction.
			/// </summary>
			[NonSerialized]
			private volatile string toString;
			readonly internal int value;
			readonly internal string language, country;
			readonly internal MultistringStandard standard;
			readonly internal MultistringType type;


			internal MultistringPrefEntry(int value, string language, string country,
				MultistringType type, MultistringStandard standard)
			{
				this.value = value;
				this.language = language;
				this.country = country;
				this.type = type;
				this.standard = standard;
			}

			public override string ToString()
			{
				if (toString == null)
				{
					// Only the first non-null field is written out, except that a locale entry
					// writes its country after its language.
					StringBuilder sb = new StringBuilder();
					if (language != null)
					{
						sb.Append(language);
						if (country != null)
						{
							sb.Append('-');
							sb.Append(country);
						}
					}
					else if (country != null)
					{
						sb.Append(country);
					}

					else if (standard != null)
					{
						sb.Append(standard);
					}

					else if (type != null)
					{
						sb.Append(type);
					}

					sb.Append('=');
					sb.Append(value);
					toString = sb.ToString();
				}
				return toString;
			}

			public override bool Equals(object obj)
			{
				return this.Equals(obj as MultistringPrefEntry);
			}

			public bool Equals(MultistringPrefEntry item)
			{
				if (item == null)
				{
					return false;
				}
				return this.ToString().Equals(item.ToString());
			}

			public override int GetHashCode()
			{
				return this.ToString().GetHashCode();
			}
		}

		// The list of preferences

		private readonly IList entries = new ArrayList();


		/// <summary>
		/// Returns the best text for the given multistring and preferences
		/// </summary>
		/// <remarks>
		/// If the preference has entries defined for language, country,
		/// standard then this criteria is checked in the following order:
		/// <ul>
		/// <li> Plural
		/// <li> Locale
		/// <li> Standard
		/// <li> MultistringType
		/// </ul>
		/// </remarks> 
		/// <param name="val">The multistring</param>
		/// <returns>The best text for the multistring based on these preferences</returns>
		/// <see cref="Multistring.ToString()"/>
		internal List<MultistringEntry> BestEntry(Multistring val)
		{
			List<MultistringEntry> bestEntries = null;
			// A single entry is returned as it is, with no check of plural or of any preference.
			if (val.entries.Count == 1)
			{
				bestEntries = new List<MultistringEntry>();
				bestEntries.Add((MultistringEntry)val.entries[0]);
			}
			else
			{
				// Any Plural type entry switches the search to plural entries. BestEntry(val,
				// false) is the fallback.
				bool isPlural = IsPlural();
				bestEntries = BestEntry(val, isPlural);
			}
			return bestEntries;
		}

		private List<MultistringEntry> BestEntry(Multistring val, bool isPlural)
		{
			List<MultistringEntry> bestEntries = null;
			// With no criteria the first entry wins, provided its plural flag matches what was
			// asked for.
			if (entries.Count == 0)
			{
				MultistringEntry first;
				bestEntries = new List<MultistringEntry>();
				first = (MultistringEntry)val.entries[0];
				if (first.IsPlural == isPlural)
				{
					bestEntries.Add(first);
				}
				else
				{
					MultistringPreference tmpPref;
					// Otherwise a temporary preference is built from the first entry's locale
					// (100), type (50) and optional standard (30), so the closest match to the
					// first entry is picked. That preference has entries, so this recursion runs
					// only one level deep.
					tmpPref = new MultistringPreference();
					// A neutral locale has no region, so only its language is preferred.
					if (first.Locale.IsNeutralCulture)
						tmpPref.AddLanguagePreference(first.Locale.TwoLetterISOLanguageName, 100);
					else
						tmpPref.AddLocalePreference(first.Locale, 100);
					tmpPref.AddTypePreference(first.MultistringType, 50);
					if (first.Standard != null)
					{
						tmpPref.AddStandardPreference(first.Standard, 30);
					}
					bestEntries = tmpPref.BestEntry(val, isPlural);
				}
			}
			else
			{
				List<MultistringEntry> bestEntry = null;

				bestEntry = this.getBestEntry(val, isPlural);
				if (bestEntry != null)
				{
					bestEntries = bestEntry;
				}
				else if (isPlural)
				{
					bestEntries = this.BestEntry(val, false);
				}
			}
			return bestEntries;
		}

		/// <summary>
		/// Returns every entry that shares the top score, in multistring order. When val has entries
		/// it is never empty, because best starts at int.MinValue and so the first entry always sets
		/// it. A plural search that finds no plural entry returns null, so the caller falls back.
		/// </summary>
		private List<MultistringEntry> getBestEntry(Multistring val, bool isPlural)
		{
			List<MultistringEntry> bestEntries = null;
			bestEntries = new List<MultistringEntry>();
			int best = int.MinValue;
			// The multistring's list is locked before this preference's list. Any other code that
			// takes both locks has to use the same order to avoid deadlock.
			lock (val.entries)
			{ // Lock the Multistring's list
				lock (entries)
				{ // Lock our list
					// Cycle through each multistring entry
					foreach (MultistringEntry curr in val.entries)
					{
						// Cycle through each pref entry and add up
						// a score
						int score = 0;
						score = getScore(curr, isPlural);
						// See if we beat our previous highest score
						if (score > best)
						{ // Clear our list if we did
							best = score;
							bestEntries.Clear();
							bestEntries = new List<MultistringEntry>();
							bestEntries.Add(curr);
						}
						else if (score == best)
						{ // If we tie last high score add it to the list
							bestEntries.Add(curr);
						}
					}
				}
			}
			return isPlural && !bestEntries.Exists(e => e.IsPlural) ? null : bestEntries;
		}

		/// <summary>
		/// Each criterion adds its weight at most once. Because of the continue statements, only
		/// the first check that matches counts, in this order: language, country, standard, type,
		/// plural. Entries whose plural flag differs from isPlural score 0.
		/// </summary>
		private int getScore(MultistringEntry currEntry, bool isPlural)
		{
			int score = 0;

			foreach (MultistringPrefEntry pref in entries)
			{
				if (isPlural == currEntry.IsPlural)
				{
					// Accepts either the two-letter or the three-letter ISO language code.
					if ((pref.language == currEntry.Locale.TwoLetterISOLanguageName) ||
						(pref.language == currEntry.Locale.ThreeLetterISOLanguageName))
					{

						score += pref.value;

						continue;
					}

					// RegionInfo cannot be built from a neutral culture such as plain "en", so
					// those entries are only matched on language, standard and type.
					if (!currEntry.Locale.IsNeutralCulture)
					{
						if ((pref.country == new RegionInfo(currEntry.Locale.LCID).TwoLetterISORegionName) ||
							(pref.country == new RegionInfo(currEntry.Locale.LCID).ThreeLetterISORegionName))
						{
							score += pref.value;

							continue;
						}
					}

					if ((pref.standard != null) && (pref.standard == currEntry.Standard))
					{
						score += pref.value;

						continue;
					}

					if ((pref.type != null) && (pref.type == currEntry.MultistringType))
					{
						score += pref.value;

						continue;
					}

					// Plural entries also collect the weight of a Plural type preference, even
					// when their own type is something else.
					if ((pref.type != null) && (currEntry.IsPlural && (pref.type == MultistringType.Plural)))
					{
						score += pref.value;
					}
				}
			}

			return score;
		}


		/// <summary>
		/// Returns an array of all the available preferences.
		/// </summary>
		/// <returns> an array of MultistringPreference objects.
		/// </returns>
		public static MultistringPreference[] ToArray()
		{
			// Returns a copy, so callers cannot reorder or replace the shared presets.
			lock (VALUES)
			{
				MultistringPreference[] vals = new MultistringPreference[VALUES.Length];
				Array.Copy(VALUES, vals, VALUES.Length);
				return vals;
			}
		}

		/// <summary> Creates a new instance of MultistringPreference</summary>
		public MultistringPreference() : this(null)
		{
		}


		/// <summary>
		/// Copy constructor was made public because clients may want to
		/// create a clone and then add additional criteria to their
		/// new instance.
		/// </summary>
		/// <param name="preference">The preference to clone</param>
		/// <param name="name">Name for this instance</param>
		public MultistringPreference(MultistringPreference preference, string name)
			: this(name)
		{
			// The entries are immutable and are shared, not duplicated. The new instance is not
			// locked, so criteria can be added to a copy of a preset.
			foreach (MultistringPrefEntry entry in preference.entries)
			{
				this.entries.Add(entry);
			}
		}

		/// <summary>
		/// Returns the name for this instance, in upper case.
		/// </summary>
		/// <value>The name for this instance</value>
		public string Name
		{
			get
			{
				return name;
			}
		}
		/// <summary>Returns a string representation of this MultistringPreference.</summary>
		/// <returns> a string representing this MultistringPreference's entries.
		/// <p>
		/// <b>This information is meant for debugging only, it is subject
		/// to change without notice.</b>
		/// </p>
		/// </returns>
		public override string ToString()
		{
			StringBuilder ret = new StringBuilder();
			if (name != null)
			{
				ret.Append(name);
				ret.Append(" (");
			}
			lock (entries)
			{
				for (int i = 0; i < entries.Count; i++)
				{
					if (i > 0)
					{
						ret.Append(", ");
					}
					ret.Append(((MultistringPrefEntry)entries[i]).ToString());
				}
			}
			if (name != null)
			{
				ret.Append(")");
			}
			return ret.ToString();
		}


		/// <summary>
		/// Returns true if and only if multistring types such as LONGDESC,
		/// SHORTDESC, OBSOLETE, ABBREV or synonyms. In other words if the
		/// entry has a type preference defined with MultistringType.Plural
		/// it is plural.
		/// </summary>
		/// <returns>True if the multistring is plural</returns>
		private bool IsPlural()
		{
			bool ret = false;

			foreach (MultistringPrefEntry entry in this.entries)
			{
				MultistringType t = entry.type;

				if (t != null)
				{
					if (t.Equals(MultistringType.Plural))
					{
						ret = true;
					}
				}
			}

			return ret;
		}


		/// <summary>
		/// Is this object equal to another object
		/// </summary>
		/// <param name="obj">Object to compare ourself to</param>
		/// <returns>true if they are equal</returns>
		public sealed override bool Equals(Object obj)
		{
			MultistringPreference other = obj as MultistringPreference;
			if (other == null)
			{
				return false;
			}
			// Names are compared first. After that the entries must match one-for-one in the same
			// order, so the same criteria added in a different order are not equal.
			if (!string.Equals(this.name, other.name))
			{
				return false;
			}

			// The other list is copied under its own lock, so no thread ever holds both locks.
			IList others;
			lock (other.entries)
				others = new ArrayList(other.entries);
			lock (entries)
				{
					if (entries.Count != others.Count)
					{
						return false;
					}
					for (int i = 0; i < entries.Count; i++)
					{
						if (!entries[i].Equals(others[i]))
						{
							return false;
						}
					}
				}
			return true;
		}

		/// <summary>
		/// Returns a hash code for this object
		/// </summary>
		/// <returns>The hash code</returns>
		public override int GetHashCode()
		{
			// Unnamed instances hash by their entries, in order, as Equals compares them.
			if (name != null)
			{
				return name.GetHashCode();
			}
			int hash = 0;
			lock (entries)
				foreach (MultistringPrefEntry entry in entries)
					hash = hash * 31 + entry.GetHashCode();
			return hash;
		}


		/// <summary>
		/// Defines a locale preference.
		/// <example>
		/// To match any International English, one may do something like: <br/>
		/// <code>
		/// MultistringPreference pref = new MultistringPreference();
		/// 
		/// pref.AddLocalePreference(new CultureInfo("en-GB"), 5);
		/// pref.AddLocalePreference(new CultureInfo("en-CA"), 5);
		/// pref.AddLocalePreference(new CultureInfo("en-AU"), 5);
		/// </code>
		/// </example>
		/// </summary>
		///
		/// <param name="locale">Locale to prefer</param>
		/// <param name="value">Weight of preference</param>
		public void AddLocalePreference(CultureInfo locale, int value)
		{
			if (locale == null)
			{
				throw new ArgumentException(
					Utils.GetResourceMessageString(
						"MultistringPreference_NullLocaleError"));
			}

			if (locked)
			{
				throw new ArgumentException(
					Utils.GetResourceMessageString("MultistringPreference_ModifyPreConfiguredError"));
			}
			// RegionInfo needs a specific culture, so a neutral locale such as "en" makes this
			// constructor throw.
			RegionInfo region = new RegionInfo(locale.Name);
			
			// Stores the two-letter language code together with the two-letter region code, the
			// form getScore compares, in a single entry.
			AddEntry(new MultistringPrefEntry(value,
				locale.TwoLetterISOLanguageName, region.TwoLetterISORegionName,
				null, null));

		}

		/// <summary>
		/// Inserts a new preference entry.
		/// </summary>
		/// <param name="entry">The preference to add</param>
		private void AddEntry(MultistringPrefEntry entry)
		{
			lock (this.entries)
			{
				this.entries.Add(entry);
			}
		}



		/// <summary>
		/// Defines a language preference.
		/// </summary>
		///
		/// <see cref="AddLanguagePreference(string, int) "/>
		///
		/// <param name="language">Language to prefer</param>
		/// <param name="value">Weight of preference</param>
		public void AddLanguagePreference(
			string language, int value)
		{
			if (string.IsNullOrEmpty(language))
			{
				throw new ArgumentException(Utils.GetResourceMessageString("MultistringPreference_EmptyLanguageError"));
			}
			if (locked)
			{
				throw new ArgumentException(
					Utils.GetResourceMessageString("MultistringPreference_ModifyPreConfiguredError"));
			}
			AddEntry(
				new MultistringPrefEntry(value, language, null, null, null));
		}
		/// <summary>
		/// Defines a country preference.
		/// </summary>
		///
		/// <param name="country">Country to prefer</param>
		/// <param name="value">Weight of preference</param>
		public void AddCountryPreference(string country, int value)
		{
			if (string.IsNullOrEmpty(country))
			{
				throw new ArgumentException(
					Utils.GetResourceMessageString("MultistringPreference_EmptyCountryError"));
			}
			if (locked)
			{
				throw new ArgumentException(
					Utils.GetResourceMessageString("MultistringPreference_ModifyPreConfiguredError"));
			}

			// Use invariant culture
			country = String.Intern(country.ToUpper(CultureInfo.InvariantCulture));
			AddEntry(new MultistringPrefEntry(value, null, country, null, null));

		}

		/// <summary>
		/// Defines a <code>MultistringType</code> preference.
		/// </summary>
		///
		/// <param name="type">Type to prefer</param>
		/// <param name="value">Weight of preference</param>
		/// <see cref="MultistringType"/>
		public void AddTypePreference(MultistringType type, int value)
		{
			if (type == null)
			{
				throw new ArgumentException(
					Utils.GetResourceMessageString("MultistringPreference_EmptyTypeError"));
			}
			if (locked)
			{
				throw new ArgumentException(
					Utils.GetResourceMessageString("MultistringPreference_ModifyPreConfiguredError"));
			}
			AddEntry(new MultistringPrefEntry(value, null, null, type, null));
		}

		/// <summary>
		/// Defines a <code>MultistringStandard</code> preference.
		/// </summary>
		///
		/// <param name="std">Standard to prefer</param>
		/// <param name="value">Weight of preference</param>
		/// <see cref="MultistringStandard"/>
		public void AddStandardPreference(MultistringStandard std, int value)
		{
			if (std == null)
			{
				throw new ArgumentException(
					Utils.GetResourceMessageString("MultistringPreference_EmptyStandardError"));
			}

			if (locked)
			{
				throw new ArgumentException(
					Utils.GetResourceMessageString("MultistringPreference_ModifyPreConfiguredError"));
			}
			AddEntry(new MultistringPrefEntry(value, null, null, null, std));
		}

		/// <summary>
		/// Returns a clone of this MultistringPreference
		/// </summary>
		/// <returns>The clone</returns>
		public MultistringPreference Clone()
		{
			MultistringPreference ret = null;
			// Uses the name-only constructor, so the clone is never locked even when this instance
			// is.
			ret = new MultistringPreference(this.name);
			foreach (MultistringPrefEntry entry in entries)
			{
				ret.AddEntry(entry);
			}
			return ret;
		}
	}

	/// <summary>
	/// Derives from MultistringType, so a standard can be passed anywhere a type is accepted. Type
	/// and standard checks in getScore are separate fields, though.
	/// </summary>
	[Serializable]
	public class MultistringStandard : MultistringType
	{
		/// <summary>The Tallman standard (sound-alike,look-alike medication name list from US FDA)</summary>
		public static readonly MultistringStandard Tallman =	new MultistringStandard(
			"TALLMAN", Utils.GetResourceMessageString("MultistringStandard_TallMan"), true);

		/// <summary>The standard set by the Joint Commission of Health Care Organizations </summary>
		public static readonly MultistringStandard JCAHO = new MultistringStandard(
			"JCAHO", Utils.GetResourceMessageString("MultistringStandard_JCAHO"), true);

		/// <summary>The "preferred" name from our master file</summary>
		public static readonly MultistringStandard GALRITIXPreferred = new MultistringStandard(
			"FDBPREF", Utils.GetResourceMessageString("MultistringStandard_GALRITIXPref"), true);

		/// <summary>Various names we've come across</summary>
		public static readonly MultistringStandard Various = new MultistringStandard(
			"VARIOUS", Utils.GetResourceMessageString("MultistringStandard_Various"), true);

		/// <summary>Lowercase generics returned by our most recent standards</summary>
		public static readonly MultistringStandard LowerGeneric = new MultistringStandard(
			"LOWERGENERIC", Utils.GetResourceMessageString("MultistringStandard_LowerGeneric"), true);

		/// <summary>Consumer text</summary>
		public static readonly MultistringStandard ConsumerText = new MultistringStandard(
			"CONSUMERTEXT", Utils.GetResourceMessageString("MultistringStandard_ConsumerText"), true);

		/// <summary>Professional Text</summary>
		public static readonly MultistringStandard ProfessionalText = new MultistringStandard(
			"PROFESSIONALTEXT", Utils.GetResourceMessageString("MultistringStandard_ProfessionalText"), true);

		private static readonly MultistringStandard[] VALUES = new MultistringStandard[]{
																							 Tallman, 
																							 JCAHO, 
																							 GALRITIXPreferred,
																							 Various, 
																							 LowerGeneric, 
																							 ConsumerText, 
																							 ProfessionalText};

		/// <summary>
		/// Not serialized, so after deserialization this reads false.
		/// </summary>
		[NonSerialized]
		private readonly bool search;

		protected internal MultistringStandard(string name, string description, bool search)
			: base(name, description)
		{
			this.search = search;
		}

		/// <summary>
		/// Is this a searchable Standard.
		/// </summary>
		public bool IsSearchable
		{
			get
			{
				return search;
			}
		}

		public static new MultistringStandard[] ToArray()
		{
			lock (VALUES)
			{
				MultistringStandard[] vals = new MultistringStandard[VALUES.Length];
				Array.Copy(VALUES, vals, VALUES.Length);
				return vals;
			}
		}
	}

	/// <summary>
	/// The type of a Multistring. 
	/// 
	/// MultistringType is a type-safe enumeration. You may use its contents to configure your
	/// <see cref="MultistringPreference">MultistringPreference's</see> as well as get an idea of what
	/// kind of Multistring was returned to you (use <see cref="Multistring.MultistringType"/> to access
	/// this--not applicable if iterating over Multstring entries).
	/// </summary>
	/// <remarks>
	/// <code>MultistringType</code> defines the type of text
	/// in a given <see cref="MultistringEntry"/>. <code>MultistringType</code>
	/// is a typesafe enumeration class. The following values are defined
	/// as public static instances:
	/// <list type="">
	/// <item>Acronym</item>
	/// <item>LongDescription</item>
	/// <item>ShortDescription</item>
	/// <item>ObsoleteName</item>
	/// <item>Synonym</item>
	/// <item>Plural</item>
	/// </list>
	/// </remarks>
	[Serializable]
	public class MultistringType
	{
		/// <summary>A long description like Cimetidine Base</summary>
		public static readonly MultistringType LongDescription =
			new MultistringType(
				"LONGDESC", Utils.GetResourceMessageString("MultistringType_LongDesc"));


		/// <summary>A short description like Cimetidine </summary>
		public static readonly MultistringType ShortDescription =
			new MultistringType(
				"SHORTDESC", Utils.GetResourceMessageString("MultistringType_ShortDesc"));


		/// <summary>A synonym for Cimetidine </summary>
		public static readonly MultistringType Synonym =
			new MultistringType(
				"SYN", Utils.GetResourceMessageString("MultistringType_Syn"));


		/// <summary>An acronym of Cimetidine. </summary>
		public static readonly MultistringType Acronym =
			new MultistringType(
				"ABBREV", Utils.GetResourceMessageString("MultistringType_Abbrev"));


		/// <summary>An obsolete description</summary>
		public static readonly MultistringType ObsoleteName =
			new MultistringType(
				"OBSOLETE", Utils.GetResourceMessageString("MultistringType_Obs"));


		/// <summary>Indicates that this entry should return true for <code>IsPlural()</code>.
		/// since this type is a synonym for at least one other entry. (Use <see cref="MultistringEntry.IsPlural"/> to access this value.)</summary>
		public static readonly MultistringType Plural =
			new MultistringType(
				"PLURAL", Utils.GetResourceMessageString("MultistringType_Plural"));


		private static readonly MultistringType[] VALUES =
			new MultistringType[]{LongDescription, ShortDescription,
									 Synonym, Acronym, ObsoleteName, Plural};

		// Instance attributes

		private readonly string name;

		/// <summary>
		/// Not serialized, so a deserialized instance has a null description, and ToString then
		/// returns null.
		/// </summary>
		[NonSerialized]
		private readonly string description;

		protected internal MultistringType(string name, string description)
		{
			// A null name throws here, so every type must be given a name.
			this.name = String.Intern(name.ToUpper(CultureInfo.InvariantCulture));
			this.description = description;
		}

		/// <summary>
		/// Returns the name for this instance
		/// </summary>
		/// <value>Name</value>
		public string Name
		{
			get
			{
				return name;
			}
		}

		/// <summary>
		/// Returns a user-readable description of this item 
		/// </summary>
		/// <value>Descrption</value>
		public string Description
		{
			get
			{
				return description;
			}
		}

		/// <summary>
		/// Uses reference equality. Matching in getScore depends on these static singleton
		/// instances.
		/// </summary>
		public sealed override bool Equals(Object obj) { return base.Equals(obj); }

		public override string ToString() { return this.Description; }

		/// <summary>
		/// Hashes by name while Equals uses identity. Distinct instances with the same name share a
		/// hash code but are not equal.
		/// </summary>
		public override int GetHashCode() { return this.name.GetHashCode(); }

		/// <summary>
		/// Returns an array of all the <code>MultistringType</code>
		/// instances. This array is a copy and may be modified safely
		/// by clients
		/// </summary>
		/// <returns>An arraw of <code>MultistringTypes</code> instances
		/// </returns>
		public static MultistringType[] ToArray()
		{
			lock (VALUES)
			{
				MultistringType[] vals = new MultistringType[VALUES.Length];
				Array.Copy(VALUES, vals, VALUES.Length);
				return vals;
			}
		}
	}
}
