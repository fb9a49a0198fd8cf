/*
 * Keyed caches per UnivIDType or per name, plus whole-set caches held per client. Normal caches
 * store each value through MemoryCacheManager in one shared MemoryCache, with a sliding expiration
 * and a key suffixed with the cache's region. Region queries scan the whole MemoryCache and filter
 * on the region kept in each wrapper. All-or-none caches skip MemoryCache and keep one Hashtable
 * per client id, filled once by PutAllOrNone and read by GetItem, ToArray and CurrentSize. A cache
 * must be registered through Register before the static GetCache can return it, and FlushAll
 * empties every registered cache.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.Caching;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Security.Claims;

namespace BrimeDex.APIShared {
  public abstract class Cache : ICache
  {
    /// <summary>
    /// The region is kept beside the value because stored keys are never parsed back. Region scans
    /// compare RegionName by exact string equality.
    /// </summary>
    class MemoryCacheObjectWrapper
    { 
      public object CacheObject { get; set; }
      public string RegionName { get; set; }
    }

    /// <summary>
    /// One MemoryCache and one default expiration serve the whole process. Both are built from
    /// Config on first use of this class and are not reread afterwards.
    /// </summary>
    static class MemoryCacheManager {
      static MemoryCache _memoryCache = SetupMemoryCache();
      static TimeSpan _defaultExpiration = GetExpiration();
      static MemoryCache SetupMemoryCache() {
        // A missing or empty setting falls back to "80", which is passed to MemoryCache as the
        // physicalMemoryLimitPercentage string.
        string physicalMemoryLimitPercentage = "";
        if (Config.HasSetting("CachePhysicalMemoryLimitPercentage"))
          physicalMemoryLimitPercentage = Config.GetSetting("CachePhysicalMemoryLimitPercentage");
        if (string.IsNullOrEmpty(physicalMemoryLimitPercentage))
          physicalMemoryLimitPercentage = "80";
        NameValueCollection config = new NameValueCollection();
        config.Add("physicalMemoryLimitPercentage",physicalMemoryLimitPercentage);
        return new MemoryCache("MKFAPIShared_UnivIDCache", config);
      }
      /// <summary>
      /// Gives the sliding expiration for every Set without an explicit one: the configured minutes
      /// when they parse as an int, otherwise 1440 minutes (one day). For example, "30" gives 30
      /// minutes and "abc" gives 1440.
      /// </summary>
      static TimeSpan GetExpiration() {
        string cacheExpirationString = "";
        if (Config.HasSetting("CacheExpirationInMinutes"))
          cacheExpirationString = Config.GetSetting("CacheExpirationInMinutes");
        if (!string.IsNullOrEmpty(cacheExpirationString)) {
          int minutes = 0;
          if (int.TryParse(cacheExpirationString, out minutes)) {
            return new TimeSpan(0, minutes, 0);
          }
          else
            return new TimeSpan(0, 1440, 0);
        }
        else
          return new TimeSpan(0, 1440, 0);
      }
      /// <summary>
      /// MemoryCache.Set replaces any entry already stored under the built key. Every Set overload
      /// returns true in every case.
      /// </summary>
      public static bool Set(string key, object value, string cacheRegion, CacheEntryRemovedCallback cacheItemRemovedCallback) {
        CacheItemPolicy policy = new CacheItemPolicy() { SlidingExpiration = _defaultExpiration, RemovedCallback = cacheItemRemovedCallback };
        _memoryCache.Set(BuildKey(key, cacheRegion), WrapObject(value, cacheRegion), policy);
        return true;
      }
      public static bool Set(string key, object value, string cacheRegion) {
        CacheItemPolicy policy = new CacheItemPolicy() { SlidingExpiration = _defaultExpiration };
        _memoryCache.Set(BuildKey(key, cacheRegion), WrapObject(value, cacheRegion), policy);
        return true;
      }
      public static bool Set(string key, object value, TimeSpan slidingExpiration, string cacheRegion) {
        CacheItemPolicy policy = new CacheItemPolicy() { SlidingExpiration = slidingExpiration };
        _memoryCache.Set(BuildKey(key, cacheRegion), WrapObject(value, cacheRegion), policy);
        return true;
      }
      /// <summary>
      /// A client prefix is added only when the IsAlertSpace claim is "true" and a ClientId claim
      /// is present; unlike GetClientId, there is no "1" default. Example: key "abc", region "R"
      /// and client "7" give "7|abc|R"; without the claims the result is "abc|R".
      /// </summary>
      static string BuildKey(string key, string cacheRegion) {
        string clientId = "";
        // Inside an alert space the key is prefixed with the client id, as in GetClientId.
        if (string.Compare(Utils.GetValueFromClaimByType("IsAlertSpace"), "true", StringComparison.OrdinalIgnoreCase) == 0)
        {
          clientId = Utils.GetValueFromClaimByType("ClientId");
        }
        if (!string.IsNullOrEmpty(clientId))
          key = clientId + "|" + key;
        // The key is built as client | key | region, so client "12" with key "3" stays apart
        // from client "1" with key "23".
        if (!string.IsNullOrEmpty(cacheRegion))
          return key + "|" + cacheRegion;
        else
          return key;
      }
      static MemoryCacheObjectWrapper WrapObject(object value, string cacheRegion) {
        return new MemoryCacheObjectWrapper { CacheObject = value, RegionName = cacheRegion  };
      }
      /// <summary>
      /// A missing key gives null from MemoryCache.Get, and that null is passed on.
      /// </summary>
      static object UnWrapObject(object mcow) {
        if (mcow != null)
          return (mcow as MemoryCacheObjectWrapper).CacheObject;
        else
          return null;
      }
      public static void Remove(string key, string cacheRegion) {
        _memoryCache.Remove(BuildKey(key, cacheRegion));
      }
      /// <summary>
      /// Each region scan visits every entry in the shared MemoryCache, so its cost grows with all
      /// cached data. Entries with any client prefix in that region are included.
      /// </summary>
      public static List<object> GetValues(string cacheRegion) {
        List<object> values = new List<object>();
        foreach (var keyValuePair in _memoryCache) {
          var cow = keyValuePair.Value as MemoryCacheObjectWrapper;
          if (cow != null && cow.RegionName == cacheRegion)
            values.Add(cow.CacheObject);
        }
        return values;
      }
      public static long GetCount(string cacheRegion) {
        long count = 0;
        foreach (var keyValuePair in _memoryCache) {
          var cow = keyValuePair.Value as MemoryCacheObjectWrapper;
          if (cow != null && cow.RegionName == cacheRegion)
            count++;
        }
        return count;
      }
      public static object Get(string key, string cacheRegion) {
        return UnWrapObject(_memoryCache.Get(BuildKey(key, cacheRegion)));
      }
      public static bool Contains(string key, string cacheRegion) {
        return _memoryCache.Contains(BuildKey(key, cacheRegion));
      }
      /// <summary>
      /// Only entries whose wrapper region matches are removed; other regions and all-or-none data
      /// are left untouched.
      /// </summary>
      public static void Flush(string cacheRegion) {
        foreach(var item in _memoryCache)
        {
          var cow = item.Value as MemoryCacheObjectWrapper;
          if (cow != null && cow.RegionName == cacheRegion)
            _memoryCache.Remove(item.Key);
        }
      }
      /// <summary>
      /// Returns the stored keys as BuildKey built them, with client prefix and region suffix, not
      /// the keys originally passed to Set.
      /// </summary>
      public static List<string> GetKeys(string cacheRegion) {
        List<string> keys = new List<string>();
        foreach (var keyValuePair in _memoryCache) {
          var cow = keyValuePair.Value as MemoryCacheObjectWrapper;
          if (cow != null && cow.RegionName == cacheRegion)
            keys.Add(keyValuePair.Key);
        }
        return keys;
      }
      /// <summary>
      /// The result's keys are the full stored keys, as in GetKeys.
      /// </summary>
      public static Dictionary<string, object> GetItems(string cacheRegion) {
        Dictionary<string, object> result = new Dictionary<string, object>();
        foreach (var keyValuePair in _memoryCache) {
          var cow = keyValuePair.Value as MemoryCacheObjectWrapper;
          if (cow != null && cow.RegionName == cacheRegion)
            result.Add(keyValuePair.Key, cow.CacheObject);
        }
        return result;
      }
    }
    
    private const string allornone_errormsg_put = "This is an All or None Cache. An individual item cannot be inserted.";
    /// <summary>
    /// Fixed at construction. It decides, in every read and write, whether the per-client Hashtable
    /// or MemoryCache is used.
    /// </summary>
    private bool isAllOrNoneCache;
    
    /// <summary>
    /// Null for object caches, which get their region name from Register(string, Cache) instead.
    /// </summary>
    private UnivIDType unividtype = null;
    private UnivIDDomain unividdomain = null;
    private string cacheregion = null;
    /// <summary>
    /// Guards PutAllOrNone's double-checked load and Flush's clear of allOrNoneData.
    /// </summary>
    private volatile object localcachelock = new object();
    /// <summary>
    /// Maps a client id from GetClientId to that client's Hashtable of items. A client counts as
    /// loaded as soon as its key exists.
    /// </summary>
    private Hashtable allOrNoneData = new Hashtable();

    /// <summary>
    /// These registries are process-wide. A type or name is registered once, and later
    /// registrations for it are ignored.
    /// </summary>
    private static volatile Dictionary<UnivIDType, Cache> registeredUnivIDCaches = new Dictionary<UnivIDType, Cache>();
    private static volatile Dictionary<string, Cache> registeredObjectCaches = new Dictionary<string, Cache>();

    #region Constructors
    /// <summary>
    /// Constructor for object caches. No type is set, so CacheRegion comes from SetCacheRegion and
    /// Put(IUnivIDObject) is refused.
    /// </summary>
    protected Cache(UnivIDDomain domain, bool isallornonecache) {
      unividdomain = domain;
      isAllOrNoneCache = isallornonecache;
    }
    protected Cache(UnivIDDomain domain, UnivIDType type, bool isallornone) {
      unividtype = type;
      unividdomain = domain;
      isAllOrNoneCache = isallornone;
    }
    #endregion

    #region Properties
    public bool IsAllOrNoneLoaded {
      // Checked per client, so one client's load does not mark the cache as loaded for another
      // client.
      get { return allOrNoneData.ContainsKey(GetClientId()); }
    }
    private string CacheRegion {
      get {
        if (unividtype != null)
          return unividtype.ToString();
        else
          return cacheregion;
      }
    }
    protected void SetCacheRegion(string name) {
      cacheregion = name;
    }
    public bool IsAllOrNoneCache { get { return isAllOrNoneCache; } }
    /// <summary>
    /// Returns the ClientId claim only when the IsAlertSpace claim equals "true" (ignoring case)
    /// and the id is non-empty. Every other case maps to "1", so all callers outside an alert space
    /// share one all-or-none table.
    /// </summary>
    private static string GetClientId() {
      string clientId = Utils.GetValueFromClaimByType("ClientId");
      if (string.Compare(Utils.GetValueFromClaimByType("IsAlertSpace"), "true", StringComparison.OrdinalIgnoreCase) != 0 || String.IsNullOrEmpty(clientId)) {
        clientId = "1";
      }
      return clientId;
    }
    /// <summary>
    /// Each value is cast to T, so a value of another type throws InvalidCastException. All-or-none
    /// caches return only the current client's items, or an empty list if that client is not
    /// loaded.
    /// </summary>
    public IList<T> ToTypedList<T>() {
      var items = new List<T>();
      if (IsAllOrNoneCache) {
        if (allOrNoneData != null && allOrNoneData[GetClientId()] != null)
        {
            foreach (T item in ((Hashtable) allOrNoneData[GetClientId()]).Values) {
                items.Add(item);
            }
        }
      }
      else {
        foreach (T item in MemoryCacheManager.GetValues(CacheRegion))
          items.Add(item);
      }
      return items;
    }
    #endregion

    #region Internal Functions
    /// <summary>
    /// Throws IllegalUnivIDException with a resource message when the ID's domain or type differs
    /// from this cache's. It is called before any IUnivIDObject is stored.
    /// </summary>
    protected internal void CheckDomainAndType(UnivID univID) {
      if (!unividdomain.Equals(univID.Domain)) {
        object[] prms = { univID.Domain, unividdomain };
        throw new IllegalUnivIDException(this.ToString(), univID, string.Format(CultureInfo.CurrentCulture, Utils.GetResourceMessageString("Cache_DomainMatchError"), prms));
      }
      if (!unividtype.Equals(univID.UnivIDType)) {
        object[] prms = { univID.UnivIDType, unividtype };
        throw new IllegalUnivIDException(this.ToString(), univID, string.Format(CultureInfo.CurrentCulture, Utils.GetResourceMessageString("Cache_TypeMatchError"), prms));
      }
    }
    public override int GetHashCode() {
      return base.GetHashCode();
    }
    public sealed override string ToString() {
      // Object caches have no type set, so they show their region instead.
      object[] prms = { unividdomain, unividtype != null ? unividtype.Description : CacheRegion, this.CurrentSize.ToString(CultureInfo.CurrentCulture) };
      return string.Format(CultureInfo.CurrentCulture, Utils.GetResourceMessageString("Cache_toString"), prms);
    }
    #endregion

    #region Public Functions
    /// <summary>
    /// Normal caches count every entry in their region across all client prefixes. All-or-none
    /// caches count only the current client's table, giving 0 when it is not loaded.
    /// </summary>
    public int CurrentSize {
      get {
        if (!IsAllOrNoneCache){
          return (int)MemoryCacheManager.GetCount(CacheRegion);
        }else {
          if (allOrNoneData != null && allOrNoneData[GetClientId()] != null)
            return ((Hashtable) allOrNoneData[GetClientId()]).Count;
          else
            return 0;
        }
      }
    }
    /// <summary>
    /// Only the element type of the passed array is used, never its length or contents. The result
    /// is created with that element type, so every cached value must be of that type or the copy
    /// throws. For example, passing new DoseType[0] yields a real DoseType[] typed as
    /// IUnivIDObject[], which the caller can cast back.
    /// </summary>
    public IUnivIDObject[] ToArray(IUnivIDObject[] objects) {
      if (objects == null)
        throw new ArgumentNullException();
      if (unividtype == null)
        throw new ArgumentException("This is an object cache.  An array of IUnivIDObject must be submitted.");
      if (isAllOrNoneCache) {
        if (allOrNoneData == null || allOrNoneData[GetClientId()] == null) return (IUnivIDObject[])Array.CreateInstance(objects.GetType().GetElementType(), 0);
        List<IUnivIDObject> items = new List<IUnivIDObject>(((Hashtable) allOrNoneData[GetClientId()]).Count);
        foreach (DictionaryEntry de in (Hashtable) allOrNoneData[GetClientId()]) {
            items.Add((IUnivIDObject) de.Value);
        }
        Array ary = Array.CreateInstance(objects.GetType().GetElementType(), items.Count);
        items.CopyTo((IUnivIDObject[])ary, 0);
        return (IUnivIDObject[])ary;
      }
     
      else {
        // This is the same region as CacheRegion, since unividtype is set on this path.
        List<object> content = MemoryCacheManager.GetValues(unividtype.ToString());
        Array ary = Array.CreateInstance(objects.GetType().GetElementType(), content.Count);

        content.CopyTo((IUnivIDObject[])ary, 0);
        return (IUnivIDObject[])ary;
      }
    }
    /// <summary>
    /// Counterpart for object caches; it refuses caches that have a UnivIDType.
    /// </summary>
    public object[] ToArray(object[] objects) {
      if (objects == null)
        throw new ArgumentNullException();
      if (unividtype != null)
        throw new ArgumentException("This is an IUnivIDObject cache.  An array of objects must be submitted.");
      if (isAllOrNoneCache) {
        if (allOrNoneData == null || allOrNoneData[GetClientId()] == null) return (object[])Array.CreateInstance(objects.GetType().GetElementType(), 0);
        List<object> items = new List<object>(allOrNoneData.Count);
        foreach (DictionaryEntry de in (Hashtable) allOrNoneData[GetClientId()]) {
            items.Add(de.Value);
        }
        Array ary = Array.CreateInstance(objects.GetType().GetElementType(), items.Count);
        items.CopyTo((object[])ary, 0);
        return (object[])ary;
      }
      else {
          List<object> content = MemoryCacheManager.GetValues(CacheRegion);
          Array ary = Array.CreateInstance(objects.GetType().GetElementType(), content.Count);
          content.CopyTo((object[])ary, 0);
          return (object[])ary;
      }
    }

    /// <summary>
    /// All-or-none caches drop every client's table, so the next AllOrNoneFactory.GetCache reloads
    /// through LoadAll. Other caches remove their region's MemoryCache entries.
    /// </summary>
    private void Flush() {
      if (isAllOrNoneCache) {
        if (allOrNoneData != null) {
          lock (localcachelock) {
            allOrNoneData.Clear();
          }
        }
      }
      else {
        MemoryCacheManager.Flush(CacheRegion);
      }
    }
    /// <summary>
    /// The UnivID's string form is the MemoryCache key, so two IDs with equal strings share one
    /// entry.
    /// </summary>
    private string MakeKey(UnivID id) {
      return id.ToString();
    }
    /// <summary>
    /// An all-or-none read needs the current client's table to be loaded first, which
    /// AllOrNoneFactory.GetCache does. The UnivID itself is the key, matching the IDs LoadAll used,
    /// and a missing item gives null.
    /// </summary>
    public IUnivIDObject GetItem (UnivID univID) {
      if (IsAllOrNoneCache) {
          return (IUnivIDObject)((Hashtable)allOrNoneData[GetClientId()])[univID];
      }
      else
        return (IUnivIDObject)MemoryCacheManager.Get(MakeKey(univID), CacheRegion);
    }
    /// <summary>
    /// All-or-none tables are searched with the string itself as key, so only items stored under
    /// string keys are found.
    /// </summary>
    public object GetItem (string key) {
      if (IsAllOrNoneCache)
        return ((Hashtable)allOrNoneData[GetClientId()])[key];
      else
        return MemoryCacheManager.Get(key, CacheRegion);
    }
    public static Dictionary<string, object> GetItems(string cacheRegion) {
      return MemoryCacheManager.GetItems(cacheRegion);
    }
    public static List<string> GetKeys(string cacheRegion) {
      return MemoryCacheManager.GetKeys(cacheRegion);
    }
    /// <summary>
    /// Loads the current client's table once. The loaded check is repeated inside the lock so two
    /// threads cannot both add, and a table passed after loading is ignored. Every value is
    /// validated before the client's entry is stored, so one bad item throws and leaves the client
    /// unloaded.
    /// </summary>
    public void PutAllOrNone(Hashtable items) {
      if (!IsAllOrNoneCache)
        throw new Exception("This function can only be used with an all or none cache.");

      if (!IsAllOrNoneLoaded) {
        lock (localcachelock) {
          if (!IsAllOrNoneLoaded) {
            // A new table is built from the entries, so later additions or removals in items do
            // not reach the cache.
            Hashtable allOrNoneData = new Hashtable(items.Count);
            foreach (DictionaryEntry di in items) {
              // IUnivIDObjects must match this cache's domain and type. Other values are accepted
              // only by caches without a UnivIDType.
              if (di.Value is IUnivIDObject) {
                this.CheckDomainAndType(((IUnivIDObject)di.Value).ID);
              }
              else {
                if (unividtype != null)
                  throw new FormatException(String.Format("This is a {0} type cache.  This item does not match the cache type.", CacheRegion));
              }
              allOrNoneData.Add(di.Key, di.Value);
            }
            this.allOrNoneData.Add(GetClientId(), allOrNoneData);
          }
        }
      }
    }
    /// <summary>
    /// Checks run in this order: type cache, not all-or-none, non-null, then domain and type. The
    /// item is then stored under MakeKey's key without a removal callback.
    /// </summary>
    public void Put(IUnivIDObject obj) {
        if (unividtype == null)
            throw new ArgumentException(
                "An IUnivIDObject can only be added to a UnivIDType cache. If this item must be cached, please type cast to an object and give a key.");

        if(IsAllOrNoneCache)
            throw new Exception(allornone_errormsg_put);
        if (obj == null)
            throw new ArgumentNullException("A null object cannot be stored.");

        this.CheckDomainAndType(obj.ID);
        MemoryCacheManager.Set(MakeKey(obj.ID), obj, unividtype.ToString(), null);
    }
    /// <summary>
    /// The value goes into this cache's region under the caller's key, replacing any existing entry
    /// under that key.
    /// </summary>
    public void Put(string key, object obj) {
      if (IsAllOrNoneCache)
        throw new Exception(allornone_errormsg_put);
      if (obj == null)
        throw new ArgumentNullException("A null object cannot be stored.");
      MemoryCacheManager.Set(key, obj, CacheRegion, null);
    }
    /// <summary>
    /// Put runs on a new task and this method returns at once. Any exception from Put stays in that
    /// task and never reaches the caller.
    /// </summary>
    public void PutLazy(IUnivIDObject obj) {
      Task t = new Task(() => 
      {
        Put(obj);
      });
      t.Start();
    }
    public void PutLazy(string key, object obj) {
        Task t = new Task(() => {
            Put(key, obj);
        });
        t.Start();
    }
    #endregion

    #region Static Methods
    /// <summary>
    /// An unregistered type makes the dictionary throw, and that is rethrown as
    /// ArgumentOutOfRangeException with the original as inner exception.
    /// </summary>
    public static ICache GetCache(UnivIDType UnividType) {
      try {
        return registeredUnivIDCaches[UnividType];
      }
      catch (Exception ex) {
        throw new ArgumentOutOfRangeException(string.Format("The unividtype cache of [{0}] has not been registered. Please register the cache.", UnividType), ex);
      }
    }
    public static ICache GetCache(string cacheType) {
      try {
        return registeredObjectCaches[cacheType];
      }
      catch (Exception ex) {
        throw new ArgumentOutOfRangeException(string.Format("The object cache of [{0}] has not been registered. Please register the cache.", cacheType), ex);
      }
    }
    /// <summary>
    /// An object cache's region is its registration name. If the name is already taken, the new
    /// cache is neither registered nor given a region, yet true is returned.
    /// </summary>
    public static bool Register(string cacheType, Cache cache) {
      if (cache == null)
        throw new ArgumentException(Utils.GetResourceMessageString("Cache_NullCacheError"));
      if (!registeredObjectCaches.ContainsKey(cacheType)) {
        lock (registeredObjectCaches) {
          if (!registeredObjectCaches.ContainsKey(cacheType)) {
            cache.SetCacheRegion(cacheType);
            registeredObjectCaches.Add(cacheType, cache);
          }
        }
      }
      return true;
    }
    /// <summary>
    /// Returns true when the type is added or was already present before the lock. It returns false
    /// only if another thread registered the type between the two checks.
    /// </summary>
    public static bool Register(UnivIDType type, Cache cache) {
      bool successfulRegister = false;
      if (cache == null)
        throw new ArgumentException(Utils.GetResourceMessageString("Cache_NullCacheError"));
      if (!registeredUnivIDCaches.ContainsKey(type)) {
        lock (registeredUnivIDCaches) {
          if (!registeredUnivIDCaches.ContainsKey(type)) {
            registeredUnivIDCaches.Add(type, cache); 
            successfulRegister = true;
          } 
        }
      }
      else {
          successfulRegister = true;
      }
      return successfulRegister;
    }
    /// <summary>
    /// Both registry locks are held while flushing. The return value is the number of registered
    /// caches, not items removed: 2 object caches and 3 type caches give 5.
    /// </summary>
    public static int FlushAll() {
      lock (registeredUnivIDCaches) {
        lock (registeredObjectCaches) {
          foreach (Cache cache in registeredObjectCaches.Values) {
            cache.Flush();
          }
        }
        foreach (Cache cache in registeredUnivIDCaches.Values) {
          cache.Flush();
        }
      }
      return registeredObjectCaches.Values.Count + registeredUnivIDCaches.Values.Count;
    }
    #endregion
  }
}
