using System.Runtime.Caching;

namespace BrimeDex.APIShared
{
    /// <summary>
    /// This class is an in-memory cache for all of the UnivID Types, each of which has a unique name of type UnivIDType.
    /// </summary>
    /// <remarks>
    /// Please note that each APIFactory has its own cache. This is useful in highly tiered systems where a service tier and a Web Tier both use APIs
    /// like the FDBDIF API.
    /// 
    /// When the Cache is full it removes the object that has been in the cache the longest amount of time. If an object
    /// is found to be invalid, i.e., is no longer accessible on the file system or the cacheTimeoutMilli time has been
    /// reached, it is removed from the cache.
    /// </remarks>
    public sealed class GALRITIXObjectCache : Cache
    {
        /// <summary>
        /// Each instance is bound to the domain it is given. The meaning of the false argument is
        /// defined by the Cache base class, so check there before changing it.
        /// </summary>
        public GALRITIXObjectCache(UnivIDDomain domain)
            : base(domain, false)
        {

        }
    }
}
