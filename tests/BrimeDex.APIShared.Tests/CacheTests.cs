/*
 * Checks the two keyed caches and the all-or-none cache through the Cache registry. A
 * GALRITIXObjectCache takes key and value pairs. A UnivIDCache takes whole objects keyed by their
 * ID. An AllOrNoneUnivIDCache accepts only a complete table. FlushAll must empty every registered
 * cache while leaving it usable.
 */
using System;
using System.Collections;
using BrimeDex.APIShared;
using Xunit;

namespace BrimeDex.APIShared.Tests
{
    public class CacheTests
    {
        /// <summary>
        /// Builds a new Widget on each call, so the assertions on it rely on value equality rather
        /// than identity.
        /// </summary>
        private static Widget W(int id) { return new Widget(new UnivID(UnivIDDomain.GALRITIX, WidgetFactory.Type, id)); }

        [Fact]
        public void ObjectAndTypeCachesKeepWhatIsPut()
        {
            Cache.Register("TST_OBJECTS", new GALRITIXObjectCache(UnivIDDomain.GALRITIX));
            ICache objects = Cache.GetCache("TST_OBJECTS");
            objects.Put("a", "alpha");
            Assert.Equal("alpha", objects.GetItem("a"));
            Assert.Equal(new object[] { "alpha" }, objects.ToArray(new object[0]));
            // An object cache refuses the one-argument Put that a UnivID cache takes.
            Assert.Throws<ArgumentException>(() => objects.Put(W(1)));
            objects.Put("a", "alpha 2");
            Assert.Equal("alpha 2", objects.GetItem("a"));
            Assert.Contains("TST_OBJECTS", objects.ToString());

            Cache.Register(WidgetFactory.Type, new UnivIDCache(UnivIDDomain.GALRITIX, WidgetFactory.Type));
            ICache widgets = Cache.GetCache(WidgetFactory.Type);
            widgets.Put(W(1));
            Assert.Equal(W(1), widgets.GetItem(W(1).ID));
            Assert.Equal(1, widgets.CurrentSize);
            Widget[] all = (Widget[])widgets.ToArray(new Widget[0]);
            Assert.Equal(new[] { W(1) }, all);
            // A UnivIDCache is bound to one domain, so a Custom-domain widget is refused.
            Assert.Throws<IllegalUnivIDException>(() => widgets.Put(new Widget(new UnivID(UnivIDDomain.Custom, WidgetFactory.Type, 2))));

            Assert.Throws<ArgumentOutOfRangeException>(() => Cache.GetCache("TST_UNREGISTERED"));
            // At least the two caches registered here are counted, and any others in the process
            // may add to the total.
            Assert.True(Cache.FlushAll() >= 2);
            Assert.Null(objects.GetItem("a"));
            Assert.Equal(0, widgets.CurrentSize);
        }

        [Fact]
        public void AllOrNoneCachesTakeOnlyWholeTables()
        {
            UnivIDType type = UnivIDType.Register("TSTALLORNONE", "All or none widgets", new WidgetFactory(), true);
            AllOrNoneUnivIDCache cache = new AllOrNoneUnivIDCache(UnivIDDomain.GALRITIX, type);
            Assert.True(Cache.Register(type, cache));
            Widget one = new Widget(new UnivID(UnivIDDomain.GALRITIX, type, 1));
            // Assert.Throws matches the exact type, so single puts must raise a plain Exception.
            Assert.Throws<Exception>(() => cache.Put(one));
            Assert.False(cache.IsAllOrNoneLoaded);

            Hashtable wrongType = new Hashtable { { W(1).ID, W(1) } };
            // The table holds only a widget of another type, so the whole table is refused and the
            // loaded flag stays false.
            Assert.Throws<IllegalUnivIDException>(() => cache.PutAllOrNone(wrongType));
            Assert.False(cache.IsAllOrNoneLoaded);

            cache.PutAllOrNone(new Hashtable { { one.ID, one } });
            Assert.True(cache.IsAllOrNoneLoaded);
            Assert.Same(one, cache.GetItem(one.ID));
            Assert.Equal(1, cache.CurrentSize);
            // a loaded table is not replaced
            cache.PutAllOrNone(new Hashtable());
            Assert.Single(cache.ToTypedList<Widget>());

            // Flushing resets the loaded flag as well as the entries, so the table can be loaded
            // again.
            Cache.FlushAll();
            Assert.False(cache.IsAllOrNoneLoaded);
            Assert.Equal(0, cache.CurrentSize);
        }
    }
}
