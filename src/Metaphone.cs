using System;
using System.Globalization;
using System.Text;

namespace BrimeDex.APIShared
{
    /// <summary> 
    ///  Encodes strings that are compared according to their similarity in sound. 
    ///  A Metaphone is an encoded representation of a string (Such as a product name, 
    ///  a nickname for a company, or a loose reference to a product). 
    ///  Clients use <see cref="Equals"/> or <see cref="IsCompatible(Metaphone)"/> 
    ///  to limit the range of Metaphones to check. 
    ///  They then use <see cref="ContainsSql"/> to execute a wildcard search via a SQL predicate. 
    ///  The column searched would contain the metaphone represenatation of some text snippet with the help of the Metaphone method. 
    /// </summary> 
    [Serializable]
    public class Metaphone
    {
        /// <summary>
        /// Code produced by ConvertString; words are joined by single spaces and it is empty when
        /// no word yields a code.
        /// </summary>
        private readonly string metaText;
        private readonly CultureInfo locale;
        /// <summary>
        /// Lazily split cache of metaText; not serialized, so it is rebuilt on first use after
        /// deserialization. Two threads may both build it, which only wastes the split because both
        /// results are equal.
        /// </summary>
        [NonSerialized] private volatile string[] words;

        /// <summary>
        /// Same cache as GetWords; both fill the same field, so they always return the same array.
        /// </summary>
        private string[] Words { get { if (words == null) words = this.ToString().Split(' '); return words; } }

        /// <summary>
        /// Transform given text into sound-equivalent one understandable by both compared languages
        /// </summary>
        /// <param name="s">given text.</param>
        /// <returns>The sound-equivalent text created.</returns>
        static string GetMeta(string s)
        {
            // Rules below compare upper-case letters only; lower-case letters fall through to the
            // non-alpha path and are dropped, so callers must pass upper-case text (ConvertString
            // relies on SearchableText for that).
            string text = s;
            StringBuilder output = new StringBuilder(text.Length);

            // Silent first letter is removed, e.g. "KNIFE" becomes "NIFE" and "WRAP" becomes
            // "RAP".
            if (text.StartsWith("AE", StringComparison.OrdinalIgnoreCase)
            || text.StartsWith("GN", StringComparison.OrdinalIgnoreCase)
            || text.StartsWith("KN", StringComparison.OrdinalIgnoreCase)
            || text.StartsWith("PN", StringComparison.OrdinalIgnoreCase)
            || text.StartsWith("WR", StringComparison.OrdinalIgnoreCase))
            {
                text = text.Substring(1);
            }
            else if (text.StartsWith("WH", StringComparison.OrdinalIgnoreCase))
            {
                // "WHITE" becomes "WITE" so the W is then kept before the vowel.
                text = "W" + text.Substring(2);
            }
            else if (text.StartsWith("X", StringComparison.OrdinalIgnoreCase))
            {
                // Leading X sounds as S; a later X still becomes "KS".
                text = "S" + text.Substring(1);
            }

            if (text.EndsWith("MB", StringComparison.OrdinalIgnoreCase))
            {
                // Drops the final B of "MB", e.g. "LAMB" becomes "LAM".
                text = text.Substring(0, text.Length - 1);
            }

            //
            //  3. Look for vowels and drop them unless they occur at the 
            //     beginning of the text.
            //
            char[] bufTwoChars = new char[2];
            // The index is advanced inside each branch by one to three characters, because
            // multi-letter rules consume the letters they match.
            for (int i = 0; i < text.Length; )
            {
                char cursor = text[i];
                if (IsVowel(cursor))
                {
                    // A vowel is kept only at index zero, after the prefix rules above have run,
                    // so "AEON" keeps the E, not the A.
                    if (GetPrevChar( text, i ) == Char.MinValue  )
                    {
                        output.Append( cursor );
                    }
                    i = i + 1;
                }
                else if (IsNonTransform(cursor))
                {
                    output.Append(cursor);
                    i = i + 1;
                }
                else
                {
                    switch (cursor)
                    {
                        //
                        //  4. Parse non-vowels (transformable)
                        //
                        case 'C':
                            //  CIA => X
                            GetNextTwoChars(text, i, bufTwoChars);
                            // "CIA" consumes three characters, e.g. "SPECIAL" gives "SPXL".
                            if (bufTwoChars[0] == 'I'
                                && bufTwoChars[1] == 'A')
                            {
                                output.Append('X');
                                i = i + 3;
                                continue;
                            }
                            switch (bufTwoChars[0])
                            {
                                //  CH => X[not following "S"]
                                //  CH => K[following "S"]
                                case 'H':
                                    // "SCH" gives K, as in "SCHOOL" => "SKL"; otherwise "CH" gives
                                    // X.
                                    if (GetPrevChar(text, i) == 'S')
                                    {
                                        output.Append('K');
                                    }
                                    else
                                    {
                                        output.Append('X');
                                    }
                                    i = i + 2;
                                    continue;
                                    //  CE, CI, and CY => S [not following "S"]
                                case 'E':
                                case 'I':
                                case 'Y':
                                    // After S the C is silent in "SCE", "SCI", "SCY"; both paths
                                    // skip the C and the following vowel.
                                    if (GetPrevChar(text, i) != 'S')
                                    {
                                        output.Append( 'S' );
                                        i = i + 2;
                                    }
                                    else
                                    {
                                        i = i + 2;
                                    }
                                    continue;
                                default:
                                    //  C => K
                                    output.Append('K');
                                    i = i + 1;
                                    continue;
                            }
                        case 'D':
                            //
                            //  D => J [followed by GE, GI, GY]
                            //
                            GetNextTwoChars(text, i, bufTwoChars);
                            // "DGE" consumes three letters and yields J, e.g. "EDGE" => "EJ".
                            if (bufTwoChars[0] == 'G')
                            {
                                if (bufTwoChars[1] == 'E'
                                    || bufTwoChars[1] == 'I'
                                    || bufTwoChars[1] == 'Y')
                                {
                                    output.Append('J');
                                    i = i + 3;
                                    continue;
                                }
                            }
                            //
                            // D => T
                            //
                            output.Append('T');
                            i = i + 1;
                            continue;
                        case 'G':
                            //
                            // GH => F unless preceded by certain letters.
                            // GN => G is dropped.
                            //
                            switch (GetNextChar(text, i))
                            {
                                case 'H':
                                    bool is2 = false;
                                    // These look back three or four letters to leave GH silent in
                                    // words like "NIGHT" or "BOUGHT"; the index guards only keep
                                    // the lookups in range.
                                    if (i > 5)
                                    {
                                        if (text[i - 4] == 'H')
                                        {
                                            is2 = true;
                                        }
                                    }
                                    if (!is2)
                                    {
                                        if (i > 4)
                                        {
                                            if (text[i - 3] == 'H')
                                            {
                                                is2 = true;
                                            }
                                        }
                                    }
                                    if (!is2)
                                    {
                                        if (i > 2)
                                        {
                                            if (text[i - 3] == 'B' || text[i - 3] == 'D')
                                            {
                                                is2 = true;
                                            }
                                        }
                                    }
                                    if (!is2)
                                    {
                                        output.Append('F');
                                    }
                                    // GH is always consumed as a pair whether or not F is emitted.
                                    i = i + 2;
                                    continue;
                                case 'N':
                                    //
                                    // G is dropped before N.
                                    //
                                    i = i + 1;
                                    continue;
                                case 'E':
                                case 'I':
                                case 'Y':
                                    output.Append('J');
                                    i = i + 1;
                                    continue;
                                case 'G':
                                    //
                                    // G => K
                                    //
                                    output.Append( 'K');
                                    // Doubled G is consumed as one K; ConvertString keeps double G
                                    // and C for this reason.
                                    i = i + 2;
                                    continue;
                                default:
                                    output.Append('K');
                                    i = i + 1;
                                    continue;
                            }
                        case 'H':
                            //
                            // H => H when followed by a vowel or at the end of the word.
                            //
                            if (IsVowel(GetNextChar(text, i)))
                            {
                                output.Append('H');
                                i = i + 1;
                                continue;
                            }
                            //
                            // Fallthrough: These are the conditional expressions to exclude
                            // silent "H".
                            //
                            if (GetNextChar(text, i) == Char.MinValue)
                            {
                                output.Append('H');
                                i = i + 1;
                                continue;
                            }
                            // H after a vowel and not before one is silent, e.g. "OHM" => "OM".
                            if (IsVowel(GetPrevChar(text, i)))
                            {
                                i = i + 1;
                                continue;
                            }
                            switch (GetNextChar(text, i))
                            {
                                // H before these consonants is silent; other consonants keep it.
                                case 'C':
                                case 'G':
                                case 'P':
                                case 'S':
                                case 'T':
                                    i = i + 1;
                                    continue;
                                default:
                                    output.Append('H');
                                    i = i + 1;
                                    continue;
                            }
                        case 'K':
                            //
                            // K, unless following a C.
                            //
                            if (GetPrevChar(text, i) != 'C')
                            {
                                output.Append('K');
                            }
                            i = i + 1;
                            continue;
                        case 'P':
                            //
                            // P => F [followed by H].
                            //
                            if (GetNextChar(text, i) == 'H')
                            {
                                output.Append('F');
                                i = i + 2;
                                continue;
                            }
                            // Emits the string "P"; same effect as appending the char.
                            output.Append("P");
                            i = i + 1;
                            continue;
                        case 'Q':
                            output.Append('K');
                            i = i + 1;
                            continue;
                        case 'S':
                            GetNextTwoChars(text, i, bufTwoChars);
                            //
                            // S => X [followed by H]
                            //
                            if (bufTwoChars[0] == 'H')
                            {
                                output.Append('X');
                                i = i + 2;
                                continue;
                            }
                            //
                            // S => X [followed by IA or IO]
                            //
                            if (bufTwoChars[0] == 'I')
                            {
                                if (bufTwoChars[1] == 'A'
                                    || bufTwoChars[1] == 'O')
                                {
                                    output.Append('X');
                                    i = i + 3;
                                    continue;
                                }
                            }
                            output.Append('S');
                            i = i + 1;
                            continue;
                        case 'T':
                            //
                            // T => X [followed by "IA" or "IO"]
                            //
                            GetNextTwoChars(text, i, bufTwoChars);
                            if (bufTwoChars[0] == 'I')
                            {
                                if (bufTwoChars[1] == 'A' || bufTwoChars[1] == 'O')
                                {
                                    output.Append('X');
                                    i = i + 3;
                                    continue;
                                }
                            }
                            //
                            // "TCH" => X
                            // 
                            if (bufTwoChars[0] == 'C' && bufTwoChars[1] == 'H')
                            {
                                output.Append('X');
                                i = i + 3;
                                continue;
                            }
                            //
                            // T => 0 [followed by "H"]
                            //
                            if (GetNextChar(text, i) == 'H')
                            {
                                // Digit zero stands for the TH sound, so a code can hold '0'
                                // besides letters.
                                output.Append('0');
                                i = i + 2;
                                continue;
                            }
                            //
                            // Just pass it through.
                            //
                            output.Append('T');
                            i = i + 1;
                            continue;
                        case 'V':
                            output.Append('F');
                            i = i + 1;
                            continue;
                        case 'W':
                            // W and Y are kept only when a vowel follows; a vowel is never emitted
                            // after them except at index zero.
                            if (IsVowel(GetNextChar(text, i)))
                            {
                                output.Append('W');
                            }
                            i = i + 1;
                            continue;
                        case 'X':
                            // Inside a word X becomes two letters, so the code can be longer than
                            // the input.
                            output.Append("KS");
                            i = i + 1;
                            continue;
                        case 'Y':
                            if (IsVowel(GetNextChar(text, i)))
                            {
                                output.Append('Y');
                            }
                            i = i + 1;
                            continue;
                        case 'Z':
                            output.Append('S');
                            i = i + 1;
                            continue;
                    }
                    //
                    //   Non alpha characters are ignored.
                    //
                    i = i + 1;
                }
            }
            return output.ToString();
        }

        /// <summary>
        /// Determine if given character is vowel or not.
        /// </summary>
        /// <param name="c">character to check for vowel.</param>
        /// <returns>is true if given character is vowel otherwise returns false.</returns>
        static bool IsVowel(char c)
        {
            // Y is not a vowel here; it has its own rule in GetMeta.
            switch (c)
            {
                case 'A':
                case 'E':
                case 'I':
                case 'O':
                case 'U':
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Determine if given character is non-convertable character or not.
        /// </summary>
        /// <param name="c">character to check for non-convertable character.</param>
        /// <returns>is true if given character is non-convertable character otherwise returns false.</returns>
        static bool IsNonTransform(char c)
        {
            // These consonants are copied unchanged.
            switch (c)
            {
                case 'B':
                case 'F':
                case 'J':
                case 'L':
                case 'M':
                case 'N':
                case 'R':
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Fills buffer with the two characters after index, using Char.MinValue past the end;
        /// buffer must hold at least two elements.
        /// </summary>
        static void GetNextTwoChars(string source, int index, char[] buffer)
        {
            index++;
            for (int i = 0; i < 2; i++)
            {
                if (i + index >= source.Length)
                {
                    buffer[i] = Char.MinValue;
                }
                else
                {
                    buffer[i] = source[i + index];
                }
            }
        }

        /// <summary>
        /// Provide next character after source[index].
        /// </summary>
        /// <param name="source">incoming string to check for char.</param>
        /// <param name="index">point to check.</param>
        /// <returns>next character </returns>
        static char GetNextChar(string source, int index)
        {
            // Returns Char.MinValue at the last index, so rules can test for end of word by
            // comparing with it.
            if (index < source.Length - 1)
            {
                return source[index + 1];
            }
            return Char.MinValue;
        }

        /// <summary>
        /// Provide previous character before source[index].
        /// </summary>
        /// <param name="source">incoming string to check for char.</param>
        /// <param name="index">point to check.</param>
        /// <returns>previous character</returns>
        static char GetPrevChar(string source, int index)
        {
            // Char.MinValue at index zero marks the start of the word.
            if (index > 0)
            {
                return source[index - 1];
            }
            return Char.MinValue;
        }
        /// <summary>
        ///   Checks to see if a character is in the ABC's
        /// </summary>
        /// <param name="c">given character to check.</param>
        /// <returns>is true if given character is in the ABC otherwise returns false.</returns>
        private static bool isABC(char c)
        {
            // K is not listed, so a one-letter fallback in ConvertString is never K.
            switch (c)
            {
                case 'A':
                case 'B':
                case 'C':
                case 'D':
                case 'E':
                case 'F':
                case 'G':
                case 'H':
                case 'I':
                case 'J':
                case 'L':
                case 'M':
                case 'N':
                case 'O':
                case 'P':
                case 'Q':
                case 'R':
                case 'S':
                case 'T':
                case 'U':
                case 'V':
                case 'W':
                case 'X':
                case 'Y':
                case 'Z':
                    return true;
                default:
                    return false;
            }
        }
        
        /// <summary>
        /// Only English-language cultures can be encoded; two cultures count as equal by ISO
        /// language code alone, so "en-GB" and "en-US" both pass.
        /// </summary>
        internal static bool CanEncode(CultureInfo obj)
        {
            return obj.TwoLetterISOLanguageName.Equals(new CultureInfo("en").TwoLetterISOLanguageName);
        }

        /// <summary> 
        ///  Create a Metaphone from the given text with the given culture. 
        /// </summary> 
        /// <param name="text"></param> 
        /// <exception cref="ArgumentException"> thrown if text is empty or null </exception> 
        public Metaphone(string text, CultureInfo locale)
        {
            // Null or empty input is rejected, but text that yields no code is accepted and gives
            // an empty code.
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentException(Utils.GetResourceMessageString("EmptyTextError"), "text");
            }
            // A null locale falls back to the installed UI culture.
            this.locale = locale ?? CultureInfo.InstalledUICulture;
            // Calls a virtual method from the constructor, so an override runs before a derived
            // constructor body and sees only base fields set.
            this.metaText = ConvertString(text);
        }

        /// <summary> 
        ///  Create a Metaphone from the given text with the default culture. 
        /// </summary> 
        /// <param name="text"></param> 
        /// <exception cref="ArgumentException"> thrown if text is empty or null </exception> 
        public Metaphone(string text) : this(text, CultureInfo.InstalledUICulture) { }

        /// <summary> 
        ///   Converts a string into a Metaphone 
        /// </summary> 
        /// <seealso cref="Metaphone.ToString"/> 
        public virtual string ConvertString(string text)
        {
            // Normalizes the input via SearchableText before encoding; the rules below expect its
            // output.
            text = new SearchableText(text, locale).ToString();
            char firstChar = ' ';
            if (text.Length > 0)
            {
                firstChar = text[0];
            }
            StringBuilder buffer = new StringBuilder(text.Length);
            bool space = false;
            for (int idx = 0; idx < text.Length; idx++)
            {
                char currchar = text[idx];
                // Collapses runs of the same letter, e.g. "BBB" to "B", except C and G, whose
                // doubled forms have their own rules in GetMeta.
                if (buffer.Length == 0 || currchar == 'C' || currchar == 'G' || buffer[buffer.Length - 1] != currchar)
                {
                    buffer.Append(currchar);
                }
                // Remembers whether the text has several words, which decides between word-by-word
                // encoding and one pass.
                if (!space && (char.IsWhiteSpace(text[idx]) || text[idx].Equals('-')))
                {
                    space = true;
                }
            }
            text = buffer.ToString();
            string metaText = "";
            // Whitespace-only text yields an empty code.
            if (string.IsNullOrWhiteSpace(text))
            {
                return "";
            }
            if (space)
            {
                // Separators come from the input text, but words are rejoined below with single
                // spaces only, so stored codes use one separator.
                string[] words = text.Split(' ', '-', '\t', '\n', '\r');
                buffer = new StringBuilder(text.Length);
                for (int i = 0; i < words.Length; i++)
                {
                    string metawrd = GetMeta(words[i]);
                    // Words that encode to nothing are dropped, so no double spaces or leading
                    // spaces appear.
                    if (metawrd != null && !string.IsNullOrWhiteSpace(metawrd))
                    {
                        if (buffer.Length > 0)
                        {
                            buffer.Append(' ');
                        }
                        buffer.Append(metawrd);
                    }
                }
                metaText = buffer.ToString();
            }
            else
            {
                metaText = GetMeta(text);
            }
            if (metaText == null || metaText.Length == 0)
            {
                // If nothing encodes, the first letter is kept as a one-letter code, e.g. "A"
                // gives "A"; such codes are still not meaningful.
                if (firstChar != ' ' && isABC(firstChar))
                {
                    return firstChar.ToString();
                }
                return "";
            }
            return metaText;
        }

        /// <summary> 
        ///   Returns the Metaphone code for this word. 
        /// </summary> 
        /// <result> 
        ///   The code for a word consists of letters (e.g. "SML"). 
        /// </result> 
        public sealed override string ToString()
        {
            return metaText;
        }

        /// <summary> 
        ///   Returns a hash code for this Metaphone. 
        /// </summary> 
        /// <returns>Hash codee</returns> 
        public sealed override int GetHashCode()
        {
            // Hash follows the code text only; Equals also needs a matching type, which only
            // narrows equality, so equal objects still share a hash.
            return this.metaText == null ? 0 : metaText.GetHashCode();
        }

        /// <summary> 
        ///   Returns true if the given metaphone has identical metaphone codes 
        ///   and the given metaphone is inter-convertable with the existing metaphone. 
        /// </summary> 
        /// <returns></returns> 
        /// <param name="obj">The object to compare to this metaphone instance.</param> 
        public sealed override bool Equals(object obj)
        {
            Metaphone theOther = obj as Metaphone;
            if (theOther == null)
                return false;
            // Equality needs the same runtime type and the same code, and is false when the other
            // code has fewer than two characters, so two short codes are never equal, not even to
            // themselves.
            return this.IsCompatible(theOther) && ToString().Equals(theOther.ToString());
        }

        /// <summary> 
        ///   Returns true if the represented metaphone can be used to wildcard 
        ///   search for the given metaphone. 
        /// 
        ///   <p>A metaphone contains another metaphone only if both are compatible and 
        ///   every word of the given metaphone occurs in this metaphone.</p> 
        /// 
        ///   <p>This method is used to check if the represented metaphone 
        ///   (a user hint or query value) might contain the given metaphone 
        ///   (probably a value stored in the database). It does not mean the 
        ///   user hint is factually contained in the metaphone.</p> 
        /// </summary> 
        /// <param name="metaphone">the metaphone to check</param> 
        /// <returns>true if the represented metaphone contains the metaphone.</returns> 
        /// <seealso cref="Metaphone.IsCompatible(Metaphone)"/> 
        /// <seealso cref="Metaphone.Equals"/> 
        public bool Contains(Metaphone metaphone)
        {
            if (metaphone == null)
            {
                return false;
            }
            // Both sides must have at least two characters, so short codes never match.
            if (!IsMeaningful || !metaphone.IsMeaningful || !IsCompatible(metaphone))
            {
                return false;
            }
            string[] words = metaphone.Words;
            for (int i = 0; i < words.Length; i++)
            {
                // Each word is found as a substring anywhere, not only at word boundaries, and
                // case is ignored; "SM" is contained in "KSMT".
                if (ToString().IndexOf(words[i], 0, StringComparison.OrdinalIgnoreCase) < 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary> 
        ///  Returns a pattern of the form '[metaphone][escapeCharacter]' 
        ///  that can be used to find values that begin with the represented metaphone. 
        /// </summary> 
        /// <returns>pattern that does wildcard search</returns> 
        /// <seealso cref="Metaphone.ContainsSql"/> 
        public string StartsWithSql(char escapeCharacter)
        {
            if (!IsMeaningful)
            {
                // A tab never appears in a code, so this pattern should match no stored value.
                return "\t"; // unlikely to match anything
            }
            StringBuilder buffer = new StringBuilder(ToString().Length + 1);
            // The escape character is appended as the trailing wildcard, e.g. code "SML" with '%'
            // gives "SML%". The code is not escaped, so it must hold no wildcard characters.
            buffer.Append(ToString()).Append(escapeCharacter);
            return buffer.ToString();
        }

        /// <summary> 
        ///  Returns a pattern of the form '[escapeCharacter][metaphone][escapeCharacter]' 
        ///  that can be used to find values that contain the represented metaphone. 
        /// </summary> 
        /// <returns>The pattern that does wildcard search</returns> 
        /// <seealso cref="Metaphone.StartsWithSql"/> 
        public string ContainsSql(char escapeCharacter)
        {
            if (!IsMeaningful)
            {
                return "\t"; // unlikely to match anything
            }
            StringBuilder buffer = new StringBuilder(ToString().Length + 2);
            // With '%', code "SML" gives "%SML%".
            buffer.Append(escapeCharacter).Append(ToString()).Append(escapeCharacter);
            return buffer.ToString();
        }

        /// <summary> 
        /// Create a wildcard search that looks for each word in the metaphone. 
        /// <example> 
        /// <para>For example:</para> 
        /// <para>metaphone == 'WTNSN'</para> 
        /// <para>ExhaustiveSql('@', "ExactMatchColumn") == "(ExactMatchColumn like ('WTNSN@') or ExactMatchColumn like ('@ WTNSN@'))"</para> 
        /// <para>where '@' is the escape character.</para> 
        /// </example> 
        /// </summary> 
        /// <returns>the wildcard search for each word in the metaphone.</returns> 
        /// <param name="searchColumn"> the column in the table to do the search on </param> 
        public string ExhaustiveSql(char escapeCharacter, string searchColumn)
        {
            if (!IsMeaningful)
            {
                return "\t"; // unlikely to match anything
            }
            // Capacity is only a starting size; the builder grows as column names and words are
            // added.
            StringBuilder buffer = new StringBuilder(ToString().Length + 2);
            // A word is matched when it starts the value or follows a space, and all words must
            // match because the groups are joined with "and".
            string[] bits = GetWords();

            for (int i = 0; i < bits.Length; i++)
            {
                if (i == 0)
                {
                    buffer.Append("(");
                }
                else
                {
                    buffer.Append(") and (");
                }
                buffer.Append(searchColumn);
                // The code and the column name are inserted into the SQL text as given; a code
                // holds only letters, digits and spaces.
                buffer.Append(" like ('").Append(bits[i]).Append(escapeCharacter).Append("') or ");
                buffer.Append(searchColumn);
                buffer.Append(" like ('");
                buffer.Append(escapeCharacter).Append(" ").Append(bits[i]).Append(escapeCharacter);
                buffer.Append("')");
            }
            // Closes the last group; when the code is meaningful there is always at least one
            // word, so the opening "(" was written.
            buffer.Append(")");
            return buffer.ToString();
        }
        /// <summary> 
        ///   Returns an array of words (space separated substrings) in this 
        ///   Metaphone (including empty strings). 
        /// </summary> 
        protected internal string[] GetWords()
        {
            if (words == null)
            {
                // Split on the single space that ConvertString puts between words.
                words = ToString().Split(' ');
            }
            return words;
        }

        /// <summary> 
        ///   Returns true if the this metaphone is prepended with the given metaphone 
        /// </summary> 
        /// <param name="metaphone">the metaphone to use as the prefix</param> 
        /// <returns></returns> 
        /// <seealso cref="Metaphone.IsCompatible(Metaphone)"/> 
        /// <seealso cref="Metaphone.Equals"/> 
        public bool StartsWith(Metaphone metaphone)
        {
            // Unlike Contains, a null argument throws here, since IsCompatible runs only after the
            // IsMeaningful check and a null reaches metaphone.ToString only if IsCompatible
            // returned true, which it does not for null; the prefix match ignores case and word
            // boundaries.
            return IsMeaningful && IsCompatible(metaphone)
              && ToString().StartsWith(metaphone.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary> 
        ///  Returns true if this metaphone's text has two or more characters. 
        /// </summary> 
        /// <seealso cref="Metaphone.IsCompatible(Metaphone)"/> 
        /// <seealso cref="Metaphone.Equals"/> 
        public bool IsMeaningful
        {
            get
            {
                // Length counts spaces too, so a code like "A B" is meaningful.
                return ToString().Length >= 2;
            }
        }

        /// <summary> 
        /// <p>Returns true if the specifed metaphone's metaphone codes are 
        ///  valid and can in theory convert to this metaphone.</p> 
        /// 
        /// <p>Metaphones are compatible if the specified metaphone is meaningful and 
        /// both are of the same type.</p> 
        /// </summary> 
        /// <returns> 
        ///  true if the metaphone passed in is compatible 
        ///  with this metaphone 
        /// </returns> 
        public bool IsCompatible(Metaphone metaphone)
        {
            if (metaphone == null)
            {
                return false;
            }
            // Only the argument is checked for meaning; this instance may still be short.
            if (!metaphone.IsMeaningful)
            {
                return false;
            }
            // Runtime types must match exactly, so a subclass is never compatible with its base.
            return this.GetType().Equals(metaphone.GetType());
        }

        /// <summary> 
        /// Returns true if another metaphone can be created for given culture 
        /// and has an inter-convertable metaphone code with this metaphone. 
        /// </summary> 
        /// <param name="obj"></param>             
        /// <returns> 
        /// true if a metaphone can be created for the given culture 
        /// and it will be compatible with this instance. 
        /// </returns> 
        public virtual bool IsCompatible(CultureInfo obj)
        {
            // Tests the culture alone, not this instance's locale.
            return CanEncode(obj);
        }

        /// <summary> 
        ///   Gets the locale of this instance. 
        /// </summary> 
        public CultureInfo Locale
        {
            get { return locale; }
        }
    }
}
