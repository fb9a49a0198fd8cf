namespace BrimeDex.APIShared {
    using System;

    // A System.SerializableAttribute sometimes needs to be spec'ed for classes that are instantiated and sent from the server
    //		over Remoting.  Please refer to .NET Serialization specification for more details on when to use the Serializable attribute

    [System.SerializableAttribute()]
    public sealed class UnivIDTypeSearchable : UnivIDType {
        /// <summary>
        /// Passes true for the searchable flag, so every instance of this class is registered as
        /// searchable.
        /// </summary>
        internal UnivIDTypeSearchable( string name, string description, bool isallornone, bool isIdAsIntoValid = true ) : base( name, description, true, isallornone, isIdAsIntoValid ) {
        }

        // To register is to set up the lookup linking to the classes provided...
        static public UnivIDType Register( string name, string description, bool searchable, bool isallornone, UnivIDObjectFactory factoryToRegister ) {
            // Always passes true for idasintovalid; the overload below takes that flag as a
            // parameter.
            UnivIDType type = null;
            if( !searchable ) {
                type = UnivIDType.PutType(new UnivIDType( name, description, searchable, isallornone, true ) );
            } else {
                type = UnivIDType.PutType( new UnivIDTypeSearchable( name, description, isallornone, true ) );
            }

            UnivIDObjectFactory.Register( type, factoryToRegister );
            return type;
        }

        /// <summary>
        /// A call that leaves out idasintovalid matches both overloads and does not compile, so
        /// this default can only take effect when named arguments pick this overload.
        /// </summary>
        static public UnivIDType Register( string name, string description, bool searchable, bool isallornone, UnivIDObjectFactory factoryToRegister, bool idasintovalid = true ) {
            UnivIDType type = null;

            if( !searchable ) {
                type = UnivIDType.PutType(new UnivIDType( name, description, searchable, isallornone, idasintovalid ));
            } else {
                type = UnivIDType.PutType( new UnivIDTypeSearchable( name, description, isallornone, idasintovalid ) );
            }

            UnivIDObjectFactory.Register( type, factoryToRegister );
            return type;
        }


        /// <summary>
        /// Searches the default languages (1) & (0) for all entries
        /// </summary>
        /// <returns>Any UnivIDObjects found, otherwise null.</returns>
        public IUnivIDObject[] SearchAll() {
            // An unregistered type gives null and throws NoUnivIDFactoryException; a factory of
            // the wrong class throws InvalidCastException on the cast.
            UnivIDObjectFactorySearchable fact = (UnivIDObjectFactorySearchable)UnivIDObjectFactory.GetFactory( this );
            if( fact == null )
                throw new NoUnivIDFactoryException( this );

            return fact.SearchAll();
        }

        /// <summary>
        /// Searches all entries containing default languages (1) & (0) for an exact match on each of the words in the text
        /// </summary>
        /// <returns>Any UnivIDObjects found, otherwise null.</returns>
        public IUnivIDObject[] SearchContains( SearchableText text ) {
            UnivIDObjectFactorySearchable fact = (UnivIDObjectFactorySearchable)UnivIDObjectFactory.GetFactory( this );
            if( fact == null )
                throw new NoUnivIDFactoryException( this );

            return fact.SearchContains( text );
        }

        /// <summary>
        /// Searches all entries containing default languages (1) & (0) for an exact match on all words in the text
        /// </summary>
        /// <returns>Any UnivIDObjects found, otherwise null.</returns>
        public IUnivIDObject[] SearchEquals( SearchableText text ) {
            UnivIDObjectFactorySearchable fact = (UnivIDObjectFactorySearchable)UnivIDObjectFactory.GetFactory( this );
            if( fact == null )
                throw new NoUnivIDFactoryException( this );

            return fact.SearchEquals( text );
        }

        /// <summary>
        /// Searches all entries containing default languages (1) & (0) for an approximate match
        /// based on phonetic sounds using the Metaphone.  Approximate match ignores the order of words
        /// to identify a matched entry.
        /// </summary>
        /// <returns>Any UnivIDObjects found, otherwise null.</returns>
        public IUnivIDObject[] SearchStartsWithMetaphone( Metaphone metaphone ) {
            UnivIDObjectFactorySearchable fact = (UnivIDObjectFactorySearchable)UnivIDObjectFactory.GetFactory( this );
            if( fact == null )
                throw new NoUnivIDFactoryException( this );

            return fact.SearchStartsWithMetaphone( metaphone );
        }

        /// <summary>
        /// Searches all entries containing default languages (1) & (0) for an approximate match
        /// based on phonetic sounds using the Metaphone.  Approximate match ignores the order of words
        /// to identify a matched entry.
        /// </summary>
        /// <returns>Any UnivIDObjects found, otherwise null.</returns>
        public IUnivIDObject[] SearchContainsMetaphone( Metaphone metaphone ) {
            UnivIDObjectFactorySearchable fact = (UnivIDObjectFactorySearchable)UnivIDObjectFactory.GetFactory( this );
            if( fact == null )
                throw new NoUnivIDFactoryException( this );

            return fact.SearchContainsMetaphone( metaphone );
        }

        /// <summary>
        /// Searches all entries containing default languages (1) & (0) for an approximate match
        /// based on phonetic sounds using the Metaphone.  Approximate match ignores the order of words
        /// to identify a matched entry.
        /// </summary>
        /// <returns>Any UnivIDObjects found, otherwise null.</returns>
        public IUnivIDObject[] SearchEqualsMetaphone( Metaphone metaphone ) {
            UnivIDObjectFactorySearchable fact = (UnivIDObjectFactorySearchable)UnivIDObjectFactory.GetFactory( this );
            if( fact == null )
                throw new NoUnivIDFactoryException( this );

            return fact.SearchEqualsMetaphone( metaphone );
        }

        /// <summary>
        /// Search all entries containing all the languages (0) (1) & (2) for an approximate match
        /// based on phonetic sounds using the Metaphone.  Approximate match ignores the order of words
        /// to identify a matched entry.
        /// </summary>
        /// <returns>Any UnivIDObjects found, otherwise null.</returns>
        public IUnivIDObject[] SearchExhaustiveMetaphone( Metaphone metaphone ) {
            UnivIDObjectFactorySearchable fact = (UnivIDObjectFactorySearchable)UnivIDObjectFactory.GetFactory( this );
            if( fact == null )
                throw new NoUnivIDFactoryException( this );

            return fact.SearchExhaustiveMetaphone( metaphone );
        }


        /// <summary>
        /// Searches the default languages (1) & (0) for an exact match of all words in the text starting
        /// the comparison against the first word of all the entries.  The comparison ignores non-alphabetical
        /// characters so hyphenation and extraneous characters will be excluded from the comparison.
        /// </summary>
        /// <returns>Any UnivIDObjects found, otherwise null.</returns>
        public IUnivIDObject[] SearchStartsWith( SearchableText text ) {
            UnivIDObjectFactorySearchable fact = (UnivIDObjectFactorySearchable)UnivIDObjectFactory.GetFactory( this );
            if( fact == null )
                throw new NoUnivIDFactoryException( this );

            return fact.SearchStartsWith( text );
        }

        /// <summary>
        /// Search all entries containing all languages (0) (1) & (2) for an exact match on all words in the text
        /// </summary>
        /// <returns>Any UnivIDObjects found, otherwise null.</returns>
        public IUnivIDObject[] SearchExhaustive( SearchableText text ) {
            UnivIDObjectFactorySearchable fact = (UnivIDObjectFactorySearchable)UnivIDObjectFactory.GetFactory( this );
            if( fact == null )
                throw new NoUnivIDFactoryException( this );

            return fact.SearchExhaustive( text );
        }


    }
}
