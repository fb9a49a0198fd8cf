using System;
using System.Text;
using System.Globalization;

namespace BrimeDex.APIShared
{
    /// <summary>
    /// An object designed to encodes a natural language phrase for comparison/searching purposes.<br/>
    /// In a nutshell, upper-cases the text, removes accents and replaces/removes any non-alphanumeric characters.
    /// </summary>
    [Serializable]
    public class SearchableText
    {
        #region Constants

        /// <summary>The languages that can be searched with this API.</summary>
        private static readonly string[] COMPATIBLE_LANGUAGES = new string[] {
            new CultureInfo("en").TwoLetterISOLanguageName, 
            new CultureInfo("fr").TwoLetterISOLanguageName, 
            new CultureInfo("de").TwoLetterISOLanguageName, 
            new CultureInfo("it").TwoLetterISOLanguageName, 
            "es", "af", "sq", "eu", "ca", "da", "nl", "fo", "fi", "gl", "is", "ga", "no", "pt", "gd", "sv"
        };
        #endregion

        #region Private variables
        /// <summary>String that has been extracted from the users text.</summary>
        private readonly string myText;

        /// <summary>The language of the text.</summary>
        private readonly CultureInfo myLocale;

        /// <summary>
        /// The input user string, broken down as per its words.
        /// </summary>
        [NonSerialized]
        private volatile string[] words = null;
        #endregion

        #region Properties

        /// <summary>
        /// Words the User entered, presented as an array.
        /// </summary>
        /// <remarks>Visibility is 'internal protected' for efficiency purpose.</remarks>
        /// <returns>The Users entry, as distinct words.</returns>
        protected internal string[] GetWords()
        {
            // The words field is not serialized, so after deserialization it starts as null and is
            // rebuilt here. Two threads may both split at once; each stores an equal array.
            if (words == null)
            {
                // ConvertString leaves single spaces between words and none at either end, so no
                // word is empty while the text is meaningful. Callers check IsMeaningful before
                // they use the words.
                words = ToString().Split(' ');
            }
            return words;
        }

        /// <summary>
        /// Returns true if the language of the supplied locale is compatible.
        /// </summary>
        internal static bool CanEncode(CultureInfo locale)
        {
            // Only the two-letter language is compared, so any region of a listed language
            // qualifies: fr-CA and fr-FR both match "fr".
            for (int i = 0; i < COMPATIBLE_LANGUAGES.Length; i++)
            {
                if (locale.TwoLetterISOLanguageName.Equals(COMPATIBLE_LANGUAGES[i]))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// The Culture Info
        /// </summary>
        public CultureInfo Locale
        {
            get { return myLocale; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Searchable text, for searching in the database.
        /// </summary>
        /// <param name="text">Text to search with.</param>
        /// <param name="locale">The language this text is in.</param>
        public SearchableText(string text, CultureInfo locale)
        {
            if (string.IsNullOrEmpty(text))
            {
                // Only null or empty input is refused here. Text made only of punctuation passes
                // and ends up with an empty encoded form, which IsMeaningful reports.
                throw new System.ArgumentException(Utils.GetResourceMessageString("EmptyTextError"), "text");
            }
            // The locale is assigned before ConvertString runs because ConvertString is virtual.
            // An override executes before any subclass constructor body, so Locale must already be
            // set if the override reads it.
            myLocale = ((locale == null) ? CultureInfo.InstalledUICulture : locale);
            myText = ConvertString(text);
        }

        /// <summary>
        /// Searchable text, for searching in the database.
        /// </summary>
        /// <param name="text">Text to search with.</param>
        /// <remarks>The installed UI culture will be used.</remarks>
        public SearchableText(string text) : this(text, null) { }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns the encoded version.
        /// </summary>
        /// <returns>The searchable text.</returns>
        public sealed override string ToString()
        {
            return myText;
        }

        /// <summary>
        /// Returns true, if the <see cref="SearchableText"/> are equal.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            return Equals(obj as SearchableText);
        }

        /// <summary>
        /// Equals, that is type safe.
        /// </summary>
        public bool Equals(SearchableText item)
        {
            if (item == null)
            {
                return false;
            }
            // Equal means the same runtime type and the same encoded text. The locale is not
            // compared, so "Café" and "CAFE" are equal.
            return IsCompatible(item) && this.ToString().Equals(item.ToString());
        }

        public sealed override int GetHashCode()
        {
            // Consistent with Equals, since equal objects share the encoded text. Objects of
            // different types with the same text share a hash but are not equal.
            return myText.GetHashCode();
        }
        /// <summary>
        /// Returns a sql fragments, to check if text starts with something.
        /// </summary>
        /// <param name="escapeCharacter">Escape character.</param>
        /// <returns>An SQL safe string with which to evaluate that something starts with this text.</returns>
        public string StartsWithSql(char escapeCharacter)
        {
            if (!this.IsMeaningful)
            {
                // A lone tab marks "nothing to search". ConvertString turns tabs into spaces or
                // drops them, so no encoded text equals this value.
                return "\t";
            }
            StringBuilder result = new StringBuilder(myText.Length + 1);
            result.Append(this.ToString());
            // The character is appended as the trailing wildcard: "ASPIRIN" with '%' gives
            // "ASPIRIN%".
            result.Append(escapeCharacter);
            return result.ToString();
        }

        /// <summary>
        /// This method returns a 'contains' model sql, in this format: Searchable Text/char/ Searchable Text/char
        /// </summary>
        public string ContainsSql(char escapeCharacter)
        {
            if (!this.IsMeaningful)
            {
                return "\t";
            }
            StringBuilder result = new StringBuilder(myText.Length + 2);
            // Wraps the text in the character: "ASPIRIN" with '%' gives "%ASPIRIN%".
            result.Append(escapeCharacter).Append(this.ToString()).Append(escapeCharacter);
            return result.ToString();
        }
        /// <summary>
        /// This method returns a 'contains all words' model sql, 
        /// escapeCharacter/Word1/escapeCharacter escapeCharacter/Word2/escapeCharacter
        /// </summary>
        /// <param name="escapeCharacter">Escape Character.</param>
        /// <param name="searchColumn">Database column to search.</param>
        /// <returns>An SQL safe string with which to evaluate that this text contains all words of that text.</returns>
        public string ExhaustiveSql(char escapeCharacter, string searchColumn)
        {
            if (!this.IsMeaningful)
            {
                return "\t";
            }
            StringBuilder result = new StringBuilder(myText.Length + 2);
            string[] theWords = GetWords();
            // Each word must match at the start of the column or after a space anywhere in it.
            // Words "A" and "B", column C and '%' give (C like ('A%') or C like ('% A%')) and (C
            // like ('B%') or C like ('% B%')).
            for (int i = 0; i < theWords.Length; i++)
            {
                if (i == 0)
                {
                    //begin
                    result.Append("(");
                }
                else
                {
                    result.Append(") and (");
                }
                //word ends with space, or word is ending word in SSN
                result.Append(searchColumn);
                result.Append(" like ('");
                // After ConvertString a word holds only letters and digits, so no quote character
                // reaches the literal.
                result.Append(theWords[i]);
                result.Append(escapeCharacter);
                result.Append("') or ");
                //word begins with space
                result.Append(searchColumn);
                result.Append(" like ('");
                result.Append(escapeCharacter);
                result.Append(" ");
                result.Append(theWords[i]);
                result.Append(escapeCharacter);
                result.Append("')");
            }
            result.Append(")");
            return result.ToString();
        }
        #endregion

        #region Validation methods

        /// <summary>
        /// Decides if the supplied text is contained within this object.
        /// Convert the supplied text, and see if this text contains it
        /// </summary>
        /// <param name="searchText">Text to search for.</param>
        /// <returns>True, if the supplied text is contained in this object.</returns>
        public bool Contains(SearchableText searchText)
        {
            // Returns false when either side is empty or the runtime types differ.
            if (!this.IsMeaningful || !searchText.IsMeaningful || !this.IsCompatible(searchText))
            {
                return false;
            }
            int position = 0;
            foreach (string word in searchText.GetWords())
            {
                // Each word is searched from where the previous word matched. Words must therefore
                // occur in the same order, but they may be parts of longer words: "PENICILLIN V"
                // contains "CILLIN V" but not "V CILLIN". The search restarts at the start of the
                // match, not its end, so words "AB" then "A" both match at 0.
                position = myText.IndexOf(word, position, StringComparison.OrdinalIgnoreCase);
                if (position < 0) 
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Determines if this is the same type as the supplied var.
        /// </summary>
        public bool IsCompatible(SearchableText text)
        {
            // Compares the exact runtime type, so a subclass instance is never compatible with the
            // base class.
            return this.GetType().Equals(text.GetType());
        }

        /// <summary>
        /// <remarks>This is for performance as the Locale must be checked even if IsCompatible is none virtual.</remarks>
        /// </summary>
        public virtual bool IsCompatible(CultureInfo locale)
        {
            return CanEncode(locale);
        }

        /// <summary>
        /// Determines if this String is indeed meaningful... I.e. not all spaces ...
        /// </summary>
        public bool IsMeaningful
        {
            // The encoded text is empty for inputs such as "..." or "%#*".
            get { return this.myText.Length > 0; }
        }
        /// <summary>
        /// Returns true if the text starts with the supplied text.
        /// </summary>
        /// <param name="searchText">Text to see if our text starts with.</param>
        /// <returns>True, if our searchable text starts with the supplied search text.</returns>
        public bool StartsWith(SearchableText searchText)
        {
            // This is a plain prefix test, not aligned to words: "ASPIRIN" starts with "ASP".
            return  this.IsMeaningful 
                    && searchText.IsMeaningful 
                    && this.IsCompatible(searchText) 
                    && this.myText.StartsWith(searchText.ToString(), StringComparison.OrdinalIgnoreCase);
        }
        #endregion
        #region String parse

        /// <summary>
        /// Convert the string supplied by the user into an database-searchable string.
        /// </summary>
        /// <param name="searchText">Text Supplied.</param>
        /// <returns>The searchable text.</returns>
        public virtual string ConvertString(string searchText)
        {
            StringBuilder escapedTxt = new StringBuilder(searchText.Length);
            char nextLetter;
            char previousLetter = ' ';
            string meaninglessCharacters = ".\"'%#*";
            for (int i = 0; i < searchText.Length; i++)
            {
                nextLetter = searchText[i];
                // Upper-casing first lets the table below cover lower-case accents too. The
                // invariant culture keeps the result independent of Locale.
                nextLetter = char.ToUpper(nextLetter, CultureInfo.InvariantCulture);

                switch (nextLetter)
                {
                    case 'À':
                    case 'Á':
                    case 'Â':
                    case 'Ã':
                    case 'Ä':
                    case 'Å':
                        nextLetter = 'A';
                        break;
                    case 'È':
                    case 'É':
                    case 'Ê':
                    case 'Ë':
                        nextLetter = 'E';
                        break;
                    case 'Ì':
                    case 'Í':
                    case 'Î':
                    case 'Ï':
                        nextLetter = 'I';
                        break;
                    case 'Ò':
                    case 'Ó':
                    case 'Ô':
                    case 'Õ':
                    case 'Ö':
                    case 'Ø':
                        nextLetter = 'O';
                        break;
                    case 'Ù':
                    case 'Ú':
                    case 'Û':
                    case 'Ü':
                        nextLetter = 'U';
                        break;
                    case 'Ý':
                    case 'Ÿ':
                        nextLetter = 'Y';
                        break;
                    case 'Ñ':
                        nextLetter = 'N';
                        break;
                    case 'Ç':
                        nextLetter = 'C';
                        break;
                    case 'Ð':
                        nextLetter = 'D';
                        break;
                }

                // Ligatures and ß expand to two letters, so the output can be longer than the
                // input: "Œuf" becomes "OEUF". ß has no one-character upper case, so it arrives
                // here unchanged.
                if (nextLetter == 'Æ')
                {
                    escapedTxt.Append("AE");
                }
                else if (nextLetter == 'Œ')
                {
                    escapedTxt.Append("OE");
                }
                else if (nextLetter == 'ß')
                {
                    escapedTxt.Append("SS");
                }
                else if (Char.IsLetterOrDigit(nextLetter))
                {
                    escapedTxt.Append(nextLetter);
                }
                else if ((meaninglessCharacters.IndexOf(nextLetter) <= -1) && !previousLetter.Equals(' ') && !escapedTxt.ToString().EndsWith(" "))
                {
                    // Any other character becomes one space, but only if the previous character
                    // was not a space and the output does not already end in one. Runs therefore
                    // collapse: "A - B" gives "A B". The characters in meaninglessCharacters are
                    // dropped without a space, so "O'NEIL" gives "ONEIL" and "2.5" gives "25".
                    // Because previousLetter starts as a space, leading separators are dropped.
                    nextLetter = ' ';
                    escapedTxt.Append(nextLetter);
                }
                previousLetter = nextLetter;
            }
            // Removes a space produced by the last character. A space followed by a dropped
            // character, as in "A-.", survives this step, so the Trim below is still needed.
            if (previousLetter == ' ' && escapedTxt.Length > 0)
            {
                escapedTxt.Length -= 1;
            }
            if (escapedTxt.ToString().Trim() == "")
            {
                return "";
            }
            return escapedTxt.ToString().Trim();
        }
        #endregion
    }
}
