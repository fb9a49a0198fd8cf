namespace BrimeDex.APIShared
{
    /// <summary>
    /// The Cache that supports Univ IDs.
    /// </summary>
    public class UnivIDCache : Cache
    {
        /// <summary>
        /// Creates an instance of the UnivIDCache.
        /// </summary>
        /// <param name="domain">The UnivID Domain this instance will be used for.</param>
        /// <param name="type">The type of data stored in this cache.</param>
        public UnivIDCache(UnivIDDomain domain, UnivIDType type) : base(domain, type, false)
        {
        }
    }
}
