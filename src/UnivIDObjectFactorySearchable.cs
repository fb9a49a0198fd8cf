/*
 * Abstract search operations that a factory must implement for a searchable type.
 * UnivIDTypeSearchable casts the registered factory to this class and forwards each of its public
 * search calls to the matching method here.
 */
namespace BrimeDex.APIShared {
    public abstract class UnivIDObjectFactorySearchable : UnivIDObjectFactory {
        /// <summary>
        /// SearchAll(); the internal API
        /// </summary>
        protected internal abstract IUnivIDObject[] SearchAll();

        /// <summary>
        /// The three metaphone searches mirror the starts-with, equals and contains text searches,
        /// but they match on a phonetic key.
        /// </summary>
        protected internal abstract IUnivIDObject[] SearchStartsWithMetaphone(Metaphone metaphone);

        protected internal abstract IUnivIDObject[] SearchContainsMetaphone(Metaphone metaphone);

        protected internal abstract IUnivIDObject[] SearchEqualsMetaphone(Metaphone metaphone);

        protected internal abstract IUnivIDObject[] SearchEquals(SearchableText text);

        protected internal abstract IUnivIDObject[] SearchStartsWith(SearchableText text);

        protected internal abstract IUnivIDObject[] SearchContains(SearchableText text);

        //// The exhaustive searches must search all languages of all labels...

        protected internal abstract IUnivIDObject[] SearchExhaustive(SearchableText text);

        protected internal abstract IUnivIDObject[] SearchExhaustiveMetaphone(Metaphone metaphone);
    }
}
