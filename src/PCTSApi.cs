namespace BrimeDex.APIShared
{
    /// <summary>
    /// API-wide constants.
    /// </summary>
    public static class PCTSApi
    {
        /// <summary>
        /// Language ids, as Utils.getAPILocale takes them.
        /// </summary>
        public static class Language
        {
            public const int ENGLISH = 1;
            public const int SPANISH = 2;
            public const int FRENCH = 3;
        }
    }
}
