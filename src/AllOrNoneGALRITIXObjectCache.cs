/*
 * Defines a Cache subclass that only fixes one base-constructor argument.
 */
namespace BrimeDex.APIShared
{
    public class AllOrNoneGALRITIXObjectCache : Cache
    {
        /// <summary>
        /// Passes the domain through and always supplies true as the second argument.
        /// </summary>
        public AllOrNoneGALRITIXObjectCache(UnivIDDomain domain) : base(domain, true)
        { }
    }
}
