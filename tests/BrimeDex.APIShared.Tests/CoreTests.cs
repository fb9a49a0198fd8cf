/*
 * Checks the settings lookup, the parsing, ordering and registries of UnivID and its parts,
 * loading objects through the registered factory, and the set operations of UnivIDSet.
 */
using System;
using System.Collections;
using System.Linq;
using BrimeDex.APIShared;
using Xunit;

namespace BrimeDex.APIShared.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void SettingsComeFromOverridesThenAppConfigThenDefaults()
        {
            // The value comes from the built-in defaults.
            Assert.Equal("galritix_dose_type", Config.GetSetting("DoseType_LoadAll"));
            Assert.Equal("75", Config.GetSetting("CachePhysicalMemoryLimitPercentage"));
            // an app setting without a built-in default is read, but is no known setting
            Assert.Equal("caller", Config.GetSetting("CallerOwnSetting"));
            // HasSetting is true only for names with a built-in default, even when App.config
            // supplies a value.
            Assert.False(Config.HasSetting("CallerOwnSetting"));
            Assert.True(Config.HasSetting("ClinicalRoute_LoadAll"));

            Config.SetSetting("CacheExpirationInMinutes", "30");
            Config.SetSetting("CallerOwnSetting", "ignored");
            Assert.Equal("30", Config.GetSetting("CacheExpirationInMinutes"));
            Assert.Equal("caller", Config.GetSetting("CallerOwnSetting"));
            Config.SetSetting("CacheExpirationInMinutes", "");
            // An empty override clears the earlier one, and the lookup falls back to 1440.
            Assert.Equal("1440", Config.GetSetting("CacheExpirationInMinutes"));
        }

        [Fact]
        public void GetSettingXRefusesAnUnknownName()
        {
            ArgumentException e = Assert.Throws<ArgumentException>(() => Config.GetSettingX("NoSuchSetting"));
            // The exception names the unknown setting in quotes.
            Assert.Contains("'NoSuchSetting'", e.Message);
            Assert.Equal("@", Config.GetSettingX("DBParameterSymbol"));
        }
    }

    public class UnivIDTests
    {
        [Fact]
        public void ParsesAndPrintsDomainTypeAndId()
        {
            UnivIDType type = WidgetFactory.Type;
            // The text before the dot is the domain, the text between the dot and '+' is the type,
            // and the rest is the id.
            UnivID id = new UnivID("MOD.TSTWIDGET+42");
            Assert.Equal(UnivIDDomain.Modified, id.Domain);
            Assert.Equal(type, id.UnivIDType);
            Assert.Equal("42", id.ID);
            Assert.Equal(42, id.IDAsInt);
            Assert.Equal("MOD.TSTWIDGET+42", id.ToString());
            // The printed form parses back to an equal UnivID.
            Assert.Equal(id, new UnivID(id.ToString()));
            // no dot: the domain falls back to GALRITIX; '-' prefixes are stripped from ID
            UnivID national = new UnivID("TSTWIDGET+National-7");
            Assert.Equal(UnivIDDomain.GALRITIX, national.Domain);
            Assert.Equal("7", national.ID);
            Assert.Equal(7, national.IDAsInt);
            // The two share domain, type and ID text, yet they are not equal.
            Assert.False(new UnivID(UnivIDDomain.GALRITIX, type, "7").Equals(national));
        }

        [Fact]
        public void MalformedStringsAreRefused()
        {
            // An unregistered type is a form error, and its message includes the whole input.
            UnivIDFormException noType = Assert.Throws<UnivIDFormException>(() => new UnivID("GALRITIX.NOSUCHTYPE+1"));
            Assert.Contains("GALRITIX.NOSUCHTYPE+1", noType.Message);
            // A missing '+' is a form error, but an empty id after it raises a plain
            // ArgumentException.
            Assert.Throws<UnivIDFormException>(() => new UnivID("GALRITIX.TSTWIDGET"));
            Assert.Throws<ArgumentException>(() => new UnivID("GALRITIX.TSTWIDGET+"));
            // int.MinValue is refused as an integer id.
            Assert.Throws<ArgumentException>(() => new UnivID(UnivIDDomain.GALRITIX, WidgetFactory.Type, int.MinValue));
        }

        [Fact]
        public void IntegerIdsSortFirstInNumericOrder()
        {
            UnivIDType type = WidgetFactory.Type;
            UnivID nine = new UnivID(UnivIDDomain.GALRITIX, type, 9);
            UnivID ten = new UnivID(UnivIDDomain.GALRITIX, type, 10);
            UnivID text = new UnivID(UnivIDDomain.GALRITIX, type, "ABC");
            UnivID[] ids = { text, ten, nine };
            // Integer ids sort by value, so 9 comes before 10, which text order would put first,
            // and text ids come after all integer ids.
            Array.Sort(ids);
            Assert.Equal(new[] { nine, ten, text }, ids);
            // The domain is compared before the id, so Custom 100 sorts before GALRITIX 9.
            Assert.True(new UnivID(UnivIDDomain.Custom, type, 100).CompareTo(nine) < 0);
            // Any id compares greater than null.
            Assert.Equal(1, nine.CompareTo(null));
            Assert.Equal(0, nine.CompareTo(new UnivID("GALRITIX.TSTWIDGET+9")));
        }

        [Fact]
        public void DomainAndTypeRegistries()
        {
            // The name is trimmed and upper-cased, so " vet " is registered as VET and found by
            // that name.
            UnivIDDomain vet = UnivIDDomain.Register(" vet ", "Veterinary");
            Assert.Same(vet, UnivIDDomain.GetInstance("VET"));
            Assert.Equal("Veterinary", vet.Description);
            Assert.Contains(vet, UnivIDDomain.ToArray());
            Assert.Same(UnivIDDomain.Custom, UnivIDDomain.GetInstance("cst"));
            // an unknown name gives the default domain and is not registered
            Assert.Same(UnivIDDomain.GALRITIX, UnivIDDomain.GetInstance("tstunknown"));
            Assert.DoesNotContain(UnivIDDomain.ToArray(), d => d.Name == "TSTUNKNOWN");
            UnivIDDomain.Register("tstnodescription", null);
            // Registering an existing name again sets a description that was null.
            Assert.Equal("Described", UnivIDDomain.Register("tstnodescription", "Described").Description);

            // Type lookups also trim and ignore case.
            Assert.Same(WidgetFactory.Type, UnivIDType.GetInstance(" tstwidget "));
            Assert.Null(UnivIDType.GetInstance("NOSUCHTYPE"));
            Assert.Contains(WidgetFactory.Type, UnivIDType.ToArray());
            // a second registration under the same name keeps the first type
            Assert.Same(WidgetFactory.Type, UnivIDType.Register("tstwidget", "other", new WidgetFactory()));
        }

        [Fact]
        public void InstancesComeFromTheRegisteredFactory()
        {
            UnivIDType type = WidgetFactory.Type;
            // The widget comes from WidgetFactory, which is registered for the type.
            IUnivIDObject widget = new UnivID(UnivIDDomain.GALRITIX, type, 1).GetInstanceX();
            Assert.Equal("Widget 1", widget.ToString());
            Assert.Equal(widget, CodeDescription.GetInstanceX(type, 1));
            Assert.Equal(widget, CodeDescription.GetInstance(new UnivID("GALRITIX.TSTWIDGET+1")));

            UnivID missing = new UnivID(UnivIDDomain.GALRITIX, type, 5);
            Assert.Null(missing.GetInstance());
            // The exception carries the same UnivID instance that was requested.
            Assert.Same(missing, Assert.Throws<IDNotFoundException>(() => missing.GetInstanceX()).UnivID);
            Assert.Null(CodeDescription.GetInstance(type, 5));

            // For id 13 the factory throws, and the error arrives wrapped with the factory's
            // exception inside.
            UnivID broken = new UnivID(UnivIDDomain.GALRITIX, type, 13);
            UnivIDLoadException load = Assert.Throws<UnivIDLoadException>(() => broken.GetInstanceX());
            Assert.IsType<InvalidOperationException>(load.InnerException);

            // The type is registered with no factory, so GetInstanceX and CodeDescription throw
            // naming the type, while GetInstance gives null.
            UnivIDType unserved = UnivIDType.Register("TSTNOFACTORY", "No factory", null);
            NoUnivIDFactoryException none = Assert.Throws<NoUnivIDFactoryException>(() => new UnivID(UnivIDDomain.GALRITIX, unserved, 1).GetInstanceX());
            Assert.Contains("TSTNOFACTORY", none.Message);
            Assert.Null(new UnivID(UnivIDDomain.GALRITIX, unserved, 1).GetInstance());
            Assert.Throws<NoUnivIDFactoryException>(() => CodeDescription.GetInstanceX(unserved, 1));
        }
    }

    public class UnivIDSetTests
    {
        [Fact]
        public void SetOperations()
        {
            UnivIDType type = WidgetFactory.Type;
            UnivID one = new UnivID(UnivIDDomain.GALRITIX, type, 1), two = new UnivID(UnivIDDomain.GALRITIX, type, 2), five = new UnivID(UnivIDDomain.GALRITIX, type, 5);
            Widget w1 = new Widget(one), w2 = new Widget(two);
            // Two entries of one object collapse to one id.
            UnivIDSet set = new UnivIDSet(new IUnivIDObject[] { w1, w1 });
            Assert.Single(set);
            // Add reports whether the id was new.
            Assert.True(set.Add(w2));
            Assert.False(set.Add(w2));
            // A bare id can be added even though no widget object with id 5 exists.
            set.Add(five);
            Assert.True(set.Contains(w2));

            // Filter keeps the input order and drops objects whose ids are not in the set, such as
            // widget 3.
            Assert.Equal(new object[] { w2, w1 }, set.Filter(new IUnivIDObject[] { w2, new Widget(new UnivID(UnivIDDomain.GALRITIX, type, 3)), w1 }).Cast<object>());
            // unknown ids are dropped by GetInstances and refused by GetInstancesX
            Assert.Equal(2, set.GetInstances().Count);
            Assert.Throws<IDNotFoundException>(() => set.GetInstancesX());

            UnivIDSet other = new UnivIDSet(set);
            other.Remove(five);
            // Retaining other's ids removes 5 from set.
            set.RetainAll(other);
            Assert.Equal(new[] { one, two }, set.ToArray().OrderBy(i => i));
            set.RemoveAll(new UnivIDSet(new IUnivIDObject[] { w1 }));
            Assert.Equal(new[] { two }, set.ToArray());
            Assert.Equal(2, other.Count);
        }
    }
}
