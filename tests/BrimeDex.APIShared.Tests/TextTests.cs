/*
 * Exercises the library's text handling. It covers Multistring entries picked by weighted
 * preferences, searches over normalised text and sound codes together with the SQL patterns they
 * emit, decimal rounding and formatting, and fixed code sets. It also covers patient age ranges
 * and a filter over items that carry one. The Multistring tests share a fixture with entries in
 * two languages, short and long, singular and plural, plus a Tall Man spelling. Preset preferences
 * refuse changes, while copies and clones of them accept new weights.
 */
using System;
using System.Globalization;
using System.Linq;
using BrimeDex.APIShared;
using Xunit;

namespace BrimeDex.APIShared.Tests
{
    public class MultistringTests
    {
        private static readonly CultureInfo English = new CultureInfo("en-US"), Spanish = new CultureInfo("es-US");

        /// <summary>A unit-like description: long and short, singular and plural, a Tall Man entry and a Spanish one.</summary>
        private static Multistring Tablet()
        {
            // Entries keep the order they are added in; searches and FullDescription report them
            // in that order.
            Multistring text = new Multistring("tablet", English);
            text.AddEntry("tablets", English, true, MultistringType.LongDescription);
            text.AddEntry("tab", English, false, MultistringType.ShortDescription);
            text.AddEntry("tabs", English, true, MultistringType.ShortDescription);
            text.AddEntry("TABlet", English, false, MultistringType.LongDescription, MultistringStandard.Tallman);
            text.AddEntry("comprimido", Spanish, false, MultistringType.LongDescription, MultistringStandard.ConsumerText);
            return text;
        }

        [Fact]
        public void PresetPreferencesPickTheBestEntry()
        {
            Multistring text = Tablet();
            // The presets weight language, standard and type: the Tall Man preset prefers the Tall
            // Man spelling, the short preset the short form, and the Spanish consumer preset the
            // Spanish entry.
            Assert.Equal("TABlet", text.GetSingular(MultistringPreference.USEnglishLongTallman));
            Assert.Equal("tab", text.GetSingular(MultistringPreference.USEnglishShort));
            Assert.Equal("tablet", text.GetSingular(MultistringPreference.USEnglishLong));
            Assert.Equal("comprimido", text.GetSingular(MultistringPreference.USSpanishConsumer));
            // GetPlural applies the same weighting to the entries flagged as plural.
            Assert.Equal("tablets", text.GetPlural(MultistringPreference.USEnglishLong));
            Assert.Equal("tabs", text.GetPlural(MultistringPreference.USEnglishShort));
            // the default preference takes the first entry
            Assert.Equal("tablet", text.GetSingular(MultistringPreference.Default));
            // ToString returns the Tall Man entry rather than the first one. FullDescription
            // quotes the chosen text, then each other entry in insertion order; the 13 presets are
            // all counted by ToArray.
            Assert.Equal("TABlet", text.ToString());
            Assert.Equal("\"TABlet\" (\"tablets\", \"tab\", \"tabs\", \"comprimido\")", text.FullDescription);
            Assert.Equal("\"aspirin\"", new Multistring("aspirin").FullDescription);
            Assert.Equal(13, MultistringPreference.ToArray().Length);

            // no entries: a hash, a description and an explanation with no title
            Multistring empty = new Multistring(new MultistringEntry[0]);
            Assert.Equal(0, empty.GetHashCode());
            Assert.Equal("\"\"", empty.FullDescription);
            // The hit comes from a different Multistring, and the empty one still reports the
            // hit's text after a leading space.
            Assert.Equal(" (found as tabs)", empty.ExplainSearch(Tablet().SearchEquals(new SearchableText("tabs", English)), MultistringPreference.USEnglishLong));
            // a plural first entry in a neutral locale: the default preference picks the closest singular
            Multistring neutral = new Multistring("tablets", new CultureInfo("en"), true, MultistringType.LongDescription);
            neutral.AddEntry("tablet", English, false, MultistringType.LongDescription);
            Assert.Equal("tablet", neutral.GetSingular(MultistringPreference.Default));
        }

        [Fact]
        public void CustomPreferencesAndLockedPresets()
        {
            MultistringPreference mine = new MultistringPreference();
            // The language weight of 20 outweighs the short-form weight of 5, so the Spanish long
            // entry beats the English short one.
            mine.AddLanguagePreference("es", 20);
            mine.AddTypePreference(MultistringType.ShortDescription, 5);
            Assert.Equal("comprimido", Tablet().GetSingular(mine));
            // a plural criterion with no plural entry falls back to the singular entries
            MultistringPreference plural = new MultistringPreference();
            plural.AddTypePreference(MultistringType.Plural, 10);
            plural.AddTypePreference(MultistringType.ShortDescription, 5);
            Multistring singular = new Multistring("tablet", English);
            singular.AddEntry("tab", English, false, MultistringType.ShortDescription);
            // With no plural entry to reward, the short-form weight decides the pick.
            Assert.Equal("tab", singular.GetSingular(plural));
            // The copy starts from the US English long weights under its own name; its added Tall
            // Man weight of 50 changes its pick, while the preset still returns the plain long
            // form.
            MultistringPreference copy = new MultistringPreference(MultistringPreference.USEnglishLong, "mine");
            copy.AddStandardPreference(MultistringStandard.Tallman, 50);
            Assert.Equal("TABlet", Tablet().GetSingular(copy));
            Assert.Equal("tablet", Tablet().GetSingular(MultistringPreference.USEnglishLong));

            // The Add methods on presets throw ArgumentException with this fixed message; an empty
            // language, a null type and a null global preference are refused too.
            ArgumentException locked = Assert.Throws<ArgumentException>(() => MultistringPreference.USEnglishLong.AddTypePreference(MultistringType.Synonym, 1));
            Assert.Equal("method not available in predefined preferences", locked.Message);
            Assert.Throws<ArgumentException>(() => MultistringPreference.Default.AddCountryPreference("US", 1));
            Assert.Throws<ArgumentException>(() => mine.AddLanguagePreference("", 1));
            Assert.Throws<ArgumentException>(() => mine.AddTypePreference(null, 1));
            Assert.Throws<ArgumentException>(() => Multistring.GlobalPreference = null);
            // a clone of a preset can be changed
            MultistringPreference clone = MultistringPreference.USEnglishShort.Clone();
            clone.AddTypePreference(MultistringType.Synonym, 1);
        }

        [Fact]
        public void SearchesEntriesAndExplainsAHit()
        {
            Multistring text = Tablet();
            // Equality ignores case, so "TAB" finds only "tab"; starts-with and contains return
            // hits in insertion order, and the Spanish entry is left out.
            Assert.Equal(new[] { "tab" }, text.SearchEquals(new SearchableText("TAB", English)).Select(e => e.Text));
            Assert.Equal(new[] { "tablet", "tablets", "tab", "tabs", "TABlet" }, text.SearchStartsWith(new SearchableText("tab", English)).Select(e => e.Text));
            Assert.Equal(new[] { "tablet", "tablets", "TABlet" }, text.SearchContains(new SearchableText("BLE", English)).Select(e => e.Text));
            // only English entries have a metaphone
            Assert.Equal(new[] { "tablet", "tablets", "TABlet" }, text.SearchMetaphone(new Metaphone("tablit", English)).Select(e => e.Text));
            // "tablit" and "tablet" share a code with the long forms, while the short forms do not
            // match it.
            Assert.True(text.HasMetaphone(new Metaphone("tablet", English)));
            Assert.False(text.HasContains(new SearchableText("capsule", English)));
            Assert.True(text.HasEquals(new SearchableText("Comprimido", Spanish)));

            MultistringEntry[] hits = text.SearchEquals(new SearchableText("tabs", English));
            // ExplainSearch titles the result with the preference's pick and adds the hit text
            // when it differs; a hit on the title itself adds nothing.
            Assert.Equal("tablet (found as tabs)", text.ExplainSearch(hits, MultistringPreference.USEnglishLong));
            Assert.Equal("tablet", text.ExplainSearch(text.SearchEquals(new SearchableText("tablet", English)), MultistringPreference.USEnglishLong));
        }
    }

    public class SearchTests
    {
        private static readonly CultureInfo English = new CultureInfo("en-US");

        [Fact]
        public void SearchableTextNormalisesAndMatches()
        {
            // Normalising upper-cases the text and drops accents. It turns hyphens into spaces,
            // removes apostrophes, periods, commas and percent signs, and collapses runs of
            // spaces.
            SearchableText text = new SearchableText("Café  au-lait, O'Neil's 2.5%", English);
            Assert.Equal("CAFE AU LAIT ONEILS 25", text.ToString());
            Assert.Equal(new SearchableText("cafe au lait oneils 25", English), text);
            // Contains works on the normalised characters, so a probe may cross a word boundary,
            // as "afe ONE" does, but word order matters; StartsWith matches only at the start.
            Assert.True(text.Contains(new SearchableText("au lait", English)));
            Assert.True(text.Contains(new SearchableText("afe ONE", English)));
            Assert.False(text.Contains(new SearchableText("lait au", English)));
            Assert.True(text.StartsWith(new SearchableText("caf", English)));
            Assert.False(text.StartsWith(new SearchableText("au", English)));
            // Text made only of removed characters is not meaningful and matches nothing, while an
            // empty string is refused outright.
            SearchableText empty = new SearchableText("...%", English);
            Assert.False(empty.IsMeaningful);
            Assert.False(text.Contains(empty));
            Assert.Throws<ArgumentException>(() => new SearchableText("", English));
            // Compatibility depends on the culture passed: fr-CA is accepted and ja-JP is not.
            Assert.True(text.IsCompatible(new CultureInfo("fr-CA")));
            Assert.False(text.IsCompatible(new CultureInfo("ja-JP")));
        }

        [Fact]
        public void SearchableTextBuildsSqlFragments()
        {
            SearchableText text = new SearchableText("aspirin buffered", English);
            // StartsWithSql appends the wildcard and ContainsSql wraps the text in it.
            // ExhaustiveSql requires each word at the column's start or after a space, and joins
            // the words with and.
            Assert.Equal("ASPIRIN BUFFERED%", text.StartsWithSql('%'));
            Assert.Equal("%ASPIRIN BUFFERED%", text.ContainsSql('%'));
            Assert.Equal("(NAME like ('ASPIRIN%') or NAME like ('% ASPIRIN%')) and (NAME like ('BUFFERED%') or NAME like ('% BUFFERED%'))",
                text.ExhaustiveSql('%', "NAME"));
            // Text that normalises to nothing yields a tab character instead of a pattern.
            Assert.Equal("\t", new SearchableText("''", English).ContainsSql('%'));
        }

        [Fact]
        public void MetaphoneEncodesBySound()
        {
            // Codes follow sound, so Smith and Smyth share SM0; each word of a phrase is coded
            // separately, and the codes are joined by a space.
            Metaphone smith = new Metaphone("Smith", English);
            Assert.Equal(smith, new Metaphone("Smyth", English));
            Assert.Equal("SM0", smith.ToString());
            Metaphone phrase = new Metaphone("Knife Phone", English);
            Assert.Equal("NF FN", phrase.ToString());
            // Matching and SQL building follow the SearchableText rules, applied to the codes
            // instead of the letters.
            Assert.True(phrase.Contains(new Metaphone("phone", English)));
            Assert.True(phrase.StartsWith(new Metaphone("nife", English)));
            Assert.False(phrase.StartsWith(new Metaphone("phone", English)));
            Assert.Equal("NF FN%", phrase.StartsWithSql('%'));
            Assert.Equal("%NF FN%", phrase.ContainsSql('%'));
            Assert.Equal("(C like ('NF%') or C like ('% NF%')) and (C like ('FN%') or C like ('% FN%'))", phrase.ExhaustiveSql('%', "C"));
            // a one-letter code is not meaningful and matches nothing
            Metaphone a = new Metaphone("A", English);
            // A one-letter code is unequal even to an identical code, and its ContainsSql gives
            // the same tab as meaningless text.
            Assert.Equal("A", a.ToString());
            Assert.False(a.IsMeaningful);
            Assert.False(a.Equals(new Metaphone("A", English)));
            Assert.Equal("\t", a.ContainsSql('%'));
        }
    }

    public class ValueTypeTests
    {
        [Fact]
        public void DecimalUtilitiesRoundAndFormat()
        {
            // Round takes the half upward: 2.5 gives 3 rather than the even 2, and 2.49 gives 2.
            Assert.Equal(3m, DecimalUtilities.Round(2.5m));
            Assert.Equal(2m, DecimalUtilities.Round(2.49m));
            // The long form is scaled by a million: 1.5 becomes 1500000.
            Assert.Equal(1500000L, DecimalUtilities.ConvertDecimalToLong(1.5m));
            // Display formatting keeps only the decimals needed: 1.2500 uses two and 5.000 none,
            // while the USISMP form uses six. Expected strings use the current culture, so the
            // test holds in any locale.
            Assert.Equal(1.25m.ToString("n2", CultureInfo.CurrentCulture), DecimalUtilities.FormatForDisplay(1.2500m));
            Assert.Equal(0.1234568m.ToString("n6", CultureInfo.CurrentCulture), DecimalUtilities.FormatForUSISMP(0.1234568m));
            Assert.Equal(5m.ToString("n0", CultureInfo.CurrentCulture), DecimalUtilities.FormatForDisplay(5.000m));
        }

        [Fact]
        public void FixedCodeSets()
        {
            // GetInstance returns the shared instance for a known ID; for an unknown DoseUnitType
            // ID, GetInstance gives null and GetInstanceX throws IDNotFoundException.
            Assert.Same(IngredientStrengthStatusCode.Trace, IngredientStrengthStatusCode.GetInstance(3));
            Assert.Same(IngredientStrengthStatusCode.NotSpecified, IngredientStrengthStatusCode.GetInstance(9));
            Assert.Equal("Specified", IngredientStrengthStatusCode.Specified.ToString());

            Assert.Same(Content.DoseUnitType.DosingFormUnit, Content.DoseUnitType.GetInstance(2));
            Assert.Null(Content.DoseUnitType.GetInstance(5));
            Assert.Throws<IDNotFoundException>(() => Content.DoseUnitType.GetInstanceX(5));
            // The metric dose unit sorts before the form unit.
            Assert.True(Content.DoseUnitType.DosingMetricUnit.CompareTo(Content.DoseUnitType.DosingFormUnit) < 0);

            // GetAll returns the genders in this order; Equals holds for the same value and fails
            // across values.
            Assert.Equal(new[] { "Male", "Female", "Non gender specific" }, Content.GALRITIXGender.GetAll().Select(g => g.ToString()));
            Assert.True(Content.GALRITIXGender.Male.Equals(Content.GALRITIXGender.GetAll()[0]));
            Assert.False(Content.GALRITIXGender.Male.Equals(Content.GALRITIXGender.Female));
        }
    }

    public class PatientAgeRangeTests
    {
        /// <summary>
        /// Minimal item that only carries a range, enough for the filter.
        /// </summary>
        private sealed class Item : IPatientAgeRangeItem
        {
            public Item(PatientAgeRange range) { AgeRange = range; }
            public PatientAgeRange AgeRange { get; private set; }
        }

        [Fact]
        public void RangeRules()
        {
            // Containment takes ages or ranges: Pediatric covers Child but not the reverse, and 15
            // lies in 13 to 19 years while 20 does not.
            PatientAgeRange teens = new PatientAgeRange(new PatientAge(13), new PatientAge(19));
            Assert.True(PatientAgeRange.Pediatric.Contains(PatientAgeRange.Child));
            Assert.False(PatientAgeRange.Child.Contains(PatientAgeRange.Pediatric));
            Assert.True(teens.Contains(new PatientAge(15)));
            Assert.False(teens.Contains(new PatientAge(20)));
            // ExtendsAgeRange holds for Neonate and Infant whichever one is asked, but not for
            // Neonate and Child.
            Assert.True(teens.Intersects(PatientAgeRange.Adolescent));
            Assert.False(teens.Intersects(PatientAgeRange.Geriatric));
            Assert.True(PatientAgeRange.Infant.ExtendsAgeRange(PatientAgeRange.Neonate));
            Assert.True(PatientAgeRange.Neonate.ExtendsAgeRange(PatientAgeRange.Infant));
            Assert.False(PatientAgeRange.Neonate.ExtendsAgeRange(PatientAgeRange.Child));
            // GetRange returns the preset instance itself: 10 days is Neonate and 30 years is
            // Adult.
            Assert.Same(PatientAgeRange.Neonate, PatientAgeRange.GetRange(new PatientAge(10, false)));
            Assert.Same(PatientAgeRange.Adult, PatientAgeRange.GetRange(new PatientAge(30)));
            // A reversed range throws, and so does a bound built from a birth date.
            Assert.Throws<ArgumentException>(() => new PatientAgeRange(20, 10));
            Assert.Throws<ArgumentException>(() => new PatientAgeRange(new PatientAge(DateTime.Now.AddDays(-5)), new PatientAge(10)));
            // Presets print their name; a custom range from 10 to 10, counted in days by the
            // integer constructor, prints as a single age.
            Assert.Equal("Neonate", PatientAgeRange.Neonate.ToString());
            Assert.Equal("An age of 10 days", new PatientAgeRange(10, 10).ToString());
        }

        [Fact]
        public void FilterKeepsTheItemsOfAnAge()
        {
            Item child = new Item(PatientAgeRange.Child), adult = new Item(PatientAgeRange.Adult), alsoAdult = new Item(PatientAgeRange.Adult), pediatric = new Item(PatientAgeRange.Pediatric);
            IPatientAgeRangeItem[] items = { adult, child, alsoAdult, pediatric };
            // GetAgeRanges drops duplicates and does not keep input order, since Adult comes first
            // in the items but last in the result; null gives an empty result.
            Assert.Equal(new[] { PatientAgeRange.Child, PatientAgeRange.Pediatric, PatientAgeRange.Adult }, PatientAgeRangeFilter.GetAgeRanges(items));
            Assert.Empty(PatientAgeRangeFilter.GetAgeRanges(null));
            // GetAgeRangeItems keeps input order: an age of 5 years keeps Child and Pediatric, the
            // Adolescent range keeps only Pediatric, and a null age gives null rather than an
            // empty array.
            Assert.Equal(new IPatientAgeRangeItem[] { child, pediatric }, PatientAgeRangeFilter.GetAgeRangeItems(items, new PatientAge(5)));
            Assert.Equal(new IPatientAgeRangeItem[] { pediatric }, PatientAgeRangeFilter.GetAgeRangeItems(items, PatientAgeRange.Adolescent));
            Assert.Null(PatientAgeRangeFilter.GetAgeRangeItems(items, (PatientAge)null));
        }
    }
}
