/*
 * Base for factories whose objects are loaded as one whole set. GetCache finds the cache
 * registered for the subclass's UnivIDType. If that cache is all-or-none and not yet loaded for
 * the current client, LoadAll runs the subclass's SQL, builds one object per row and hands the
 * table to PutAllOrNone. GetInstance then reads from that cache, so the first lookup for a client
 * triggers the load.
 */
using System;
using System.Collections;
using System.Data;

namespace BrimeDex.APIShared {
  public abstract class AllOrNoneFactory : UnivIDObjectFactory  {
    protected abstract IUnivIDObject GetInstance(DataRow row);
    protected abstract UnivIDType GetUnivIDType();

    protected abstract string GetLoadAllSQL();
    protected abstract IDataConnection GetDataConnection();

    public override IUnivIDObject GetInstance(UnivID univID) {
      IUnivIDObject idObject = null;
      // IDs from another domain get null without touching the cache, so no load is triggered for
      // them.
      if (univID.Domain.Equals(UnivIDDomain)) {
        ICache cache = GetCache();
        if(cache != null) {
          idObject = cache.GetItem(univID);
        }
      }
      return idObject;
    }
    public override UnivIDDomain UnivIDDomain {
      get { return UnivIDDomain.GALRITIX; }
    }

    internal virtual Hashtable LoadAll(ICache cache) {
      Hashtable instances = null;
      using(DataTable data = GetDataConnection().ExecuteSQL(GetLoadAllSQL())) {
        instances = new Hashtable(data.Rows.Count);
        foreach(DataRow row in data.Rows) {
          IUnivIDObject instance = GetInstance(row);
          // Each instance is keyed by its own ID, the same key GetItem(UnivID) looks up. Two rows
          // giving the same ID make Hashtable.Add throw, and nothing is cached.
          instances.Add(instance.ID, instance);
        }
      }
      // If another thread has loaded this client in the meantime, PutAllOrNone ignores this table,
      // though it is still returned.
      cache.PutAllOrNone(instances);
      return instances; 
    }
    public ICache GetCache() {
      // Cache.GetCache throws ArgumentOutOfRangeException for an unregistered type rather than
      // returning null.
      Cache registeredCache = (Cache) Cache.GetCache(GetUnivIDType());
      if (registeredCache != null) {
        if (registeredCache.IsAllOrNoneCache && !registeredCache.IsAllOrNoneLoaded) {
          LoadAll(registeredCache);
        }
      }
      return registeredCache as ICache;
    }
  }
}
