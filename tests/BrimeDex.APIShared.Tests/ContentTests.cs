/*
 * Checks the reference content loaded from the database for routes, dosage forms, dose types,
 * frequencies and custom attributes, plus the scan that finds the content types. Lookups by id
 * return null from GetInstance and throw from GetInstanceX. Links between objects, such as a
 * route's dosage forms, resolve to the same cached objects that direct lookups return. Several
 * assertions trace derived values, such as doses per period, against the rows' intervals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrimeDex.APIShared;
using BrimeDex.APIShared.Content;
using BrimeDex.APIShared.Content.Custom;
using Xunit;

namespace BrimeDex.APIShared.Tests
{
    public class ClinicalRouteTests
    {
        /// <summary>
        /// Sorts the ids so the assertions do not depend on the order the loaders return.
        /// </summary>
        private static int[] Ids(IEnumerable<IUnivIDObject> items) { return items.Select(i => i.ID.IDAsInt).OrderBy(i => i).ToArray(); }

        [Fact]
        public void RoutesLoadWithTheirAdverbs()
        {
            // Seven routes are expected in the table.
            Assert.Equal(new[] { 194, 212, 215, 220, 230, 231, 240 }, Ids(ClinicalRoute.GetAll()));
            Assert.Equal("intravenous", ClinicalRoute.IV.ToString());
            Assert.Equal(ClinicalRoute.Oral, ClinicalRoute.GetInstanceX(212));
            // Route 1 is not among the seven ids, so the non-throwing lookup gives null.
            Assert.Null(ClinicalRoute.GetInstance(1));
            Assert.True(ClinicalRoute.IV.IsContinuous);
            Assert.False(ClinicalRoute.Oral.IsContinuous);

            // a route keeps its adverb; IV and Oral are in ClinicalRouteAdverbExceptions, so their short adverb is their short description
            Assert.Equal("subcutaneously", ClinicalRoute.GetInstanceX(240).Adverb.GetSingular(MultistringPreference.USEnglishShort));
            Assert.Equal("IV", ClinicalRoute.IV.Adverb.GetSingular(MultistringPreference.USEnglishShort));
            Assert.Equal("orally", ClinicalRoute.Oral.Adverb.GetSingular(MultistringPreference.USEnglishLong));
            Assert.Equal("PO", ClinicalRoute.Oral.Adverb.GetSingular(MultistringPreference.USEnglishShort));
            // no adverb: an excepted route takes its short description, another has none
            Assert.Equal("EN", ClinicalRoute.GetInstanceX(215).Adverb.ToString());
            // Route 220 is not excepted and has no adverb, so it gets null rather than a fallback
            // text.
            Assert.Null(ClinicalRoute.GetInstanceX(220).Adverb);
            // The route also carries its ids in the two NDDF code sets, one as text and one as a
            // number.
            Assert.Equal("IV", ClinicalRoute.IV.NDDFDRCMRouteID);
            Assert.Equal(4, ClinicalRoute.IV.NDDFPoemRouteID);
        }

        [Fact]
        public void RouteDosageFormsAndTheirVerbs()
        {
            // Each returned entry links one dosage form to the oral route, and here that gives
            // forms 10, 11 and 12.
            ClinicalRouteDosageForm[] forms = ClinicalRoute.Oral.GetClinicalRouteDosageForms();
            Assert.Equal(new[] { 10, 11, 12 }, Ids(forms.Select(f => f.DosageForm)));
            ClinicalRouteDosageForm solution = ClinicalRoute.Oral.GetClinicalRouteDosageForm(DosageForm.GetInstanceX(12));
            Assert.Equal("drink", solution.Verb.ToString());
            Assert.Null(solution.PrepositionalPhrase);
            Assert.Equal(ClinicalRoute.Oral, solution.ClinicalRoute);
            Assert.Equal("by mouth", ClinicalRoute.Oral.GetClinicalRouteDosageForm(DosageForm.GetInstanceX(10)).PrepositionalPhrase.ToString());
            // Form 13 exists but has no link to the oral route, and a null form is answered with
            // null rather than an exception.
            Assert.Null(ClinicalRoute.Oral.GetClinicalRouteDosageForm(DosageForm.GetInstanceX(13)));
            Assert.Null(ClinicalRoute.Oral.GetClinicalRouteDosageForm(null));
        }

        [Fact]
        public void DiscretionaryAndScreenRoutes()
        {
            ClinicalRoute either = ClinicalRoute.GetInstanceX(230);
            Assert.True(either.IsDiscretionaryRoute);
            // The discretionary route's text joins the adverbs of its single routes, IV (194) and
            // oral (212).
            Assert.Equal("give intravenously or by mouth", either.DiscretionaryRouteAdminText.ToString());
            Assert.Equal(new[] { 194, 212 }, Ids(either.GetDiscretionarySingleRoutes()));
            // A route that is not discretionary gives an empty array, not null.
            Assert.Empty(ClinicalRoute.Oral.GetDiscretionarySingleRoutes());

            ClinicalRoute push = ClinicalRoute.GetInstanceX(231);
            Assert.Equal(ClinicalRoute.IV, push.GetAssociatedDRCScreenClinicalRoute());
            // After the lookup, the CLINRT_ID cache maps the text of route 231 to its screen route
            // IV.
            Assert.Equal(ClinicalRoute.IV, Cache.GetCache("CLINRT_ID").GetItem("231"));
            // Routes 240 and oral have no screen route, so both give null.
            Assert.Null(ClinicalRoute.GetInstanceX(240).GetAssociatedDRCScreenClinicalRoute());
            Assert.Null(ClinicalRoute.Oral.GetAssociatedDRCScreenClinicalRoute());
        }
    }

    public class DosageFormTests
    {
        [Fact]
        public void DosageFormsLoadWithTheirMedFormsAndUnits()
        {
            // Four forms exist, and form 13 is the one that no route uses.
            Assert.Equal(new[] { 10, 11, 12, 13 }, DosageForm.GetAll().Select(f => f.ID.IDAsInt).OrderBy(i => i));
            DosageForm tablet = DosageForm.GetInstanceX(10);
            Assert.Equal("tablet", tablet.ToString());
            Assert.Equal("tab", tablet.Description.GetSingular(MultistringPreference.USEnglishShort));
            Assert.Equal(new[] { 1, 3 }, tablet.NDDFMedDosageFormIDs);
            Assert.Equal(tablet, DosageForm.GetDosageFormFromMedDosageForm(3));
            // Ids 0 and 99 match no form and give null instead of throwing.
            Assert.Null(DosageForm.GetDosageFormFromMedDosageForm(0));
            Assert.Null(DosageForm.GetDosageFormFromMedDosageForm(99));
            Assert.Equal(UnitOfMeasure.GetInstanceX(483), tablet.RXUnit);
            // Form 13 has no RX unit.
            Assert.Null(DosageForm.GetInstanceX(13).RXUnit);
            Assert.Null(DosageForm.GetInstance(99));
        }

        [Fact]
        public void DosageFormRoutesAreACopy()
        {
            DosageForm solution = DosageForm.GetInstanceX(12);
            // The array returned here is replaced with null below to show that the form keeps its
            // own list.
            ClinicalRouteDosageForm[] routes = solution.GetClinicalRouteDosageForms();
            Assert.Equal(new[] { 194, 212 }, routes.Select(r => r.ClinicalRoute.ID.IDAsInt).OrderBy(i => i));
            routes[0] = null;
            // A fresh call still has no null entry, so each call hands out a separate array.
            Assert.DoesNotContain(null, solution.GetClinicalRouteDosageForms());
            Assert.Equal("infuse", solution.GetClinicalRouteDosageForm(ClinicalRoute.IV).Verb.ToString());
            // The tablet has no IV link, so the lookup gives null.
            Assert.Null(DosageForm.GetInstanceX(10).GetClinicalRouteDosageForm(ClinicalRoute.IV));
        }
    }

    public class DoseTypeTests
    {
        [Fact]
        public void DoseTypesLoad()
        {
            Assert.Equal(new[] { 1, 2, 3, 6, 7 }, DoseType.GetAll().Select(d => d.ID.IDAsInt).OrderBy(i => i));
            Assert.Equal("Loading", DoseType.Loading.ToString());
            Assert.Equal("PD", DoseType.Post_Dialysis.LegacyDoseTypeCode);
            // Only some dose types are marked as adjusted in order view, and here Post_Dialysis is
            // one and Maintenance is not.
            Assert.True(DoseType.Post_Dialysis.IsAdjustedTypeInOrderView);
            Assert.False(DoseType.Maintenance.IsAdjustedTypeInOrderView);
            Assert.Equal(DoseType.Test, DoseType.GetInstanceX(6));
            Assert.Equal("Single", DoseType.Single.ToString());
            Assert.Null(DoseType.GetInstance(4));
        }
    }

    /// <summary>
    /// Each frequency has an interval, which is sometimes a range, and the test derives dose counts
    /// from it over a given period.
    /// </summary>
    public class FrequencyIntervalTests
    {
        private static FrequencyInterval F(int id) { return FrequencyInterval.GetInstanceX(id); }
        private static MeasuredAmount A(decimal amount, UnitOfMeasure unit) { return new MeasuredAmount(amount, unit); }

        [Fact]
        public void FrequenciesLoad()
        {
            // The table has ten frequencies, and later checks refer to them by id.
            Assert.Equal(10, FrequencyInterval.GetAll().Length);
            Assert.Equal("once", FrequencyInterval.Once.ToString());
            Assert.Equal("UD", FrequencyInterval.PerPackageInstructions.SigCode);
            FrequencyInterval q4to6 = F(5);
            Assert.Equal(A(4, UnitOfMeasure.Hour), q4to6.IntervalAmount);
            Assert.Equal(A(6, UnitOfMeasure.Hour), q4to6.IntervalAmountUpper);
            Assert.True(q4to6.IsRange);
            Assert.False(F(4).IsRange);
            // The count comes from the lower bound, since 24 h / 4 h = 6 and the upper bound of 6
            // h would give 4.
            Assert.Equal(A(6, UnitOfMeasure.Day), q4to6.DosesPerDay);
            // Frequency 8 is another way of writing frequency 2, while 2 itself has no alternate.
            Assert.Equal(F(2), F(8).AlternateExpression);
            Assert.Null(F(2).AlternateExpression);
            Assert.False(FrequencyInterval.Once.HasIntervalAmount);
            // Frequencies 1 and 3 are of one type, 4 is of another, and the ranged frequency 5
            // differs from 4.
            Assert.True(F(1).IsSameType(F(3)));
            Assert.False(F(1).IsSameType(F(4)));
            Assert.False(F(4).IsSameType(q4to6));
            // Frequencies compare by position in their order, with 2 before 3 and 4 after 3.
            Assert.True(F(2).CompareTo(F(3)) < 0);
            Assert.True(F(4).CompareTo(F(3)) > 0);
        }

        [Fact]
        public void DosesPerTimeInterval()
        {
            // Once needs no period and gives one dose even for null.
            Assert.Equal(1m, FrequencyInterval.Once.GetDosesPerTimeInterval(null));
            Assert.Equal(14m, F(2).GetDosesPerTimeInterval(A(1, UnitOfMeasure.Week)));
            Assert.Equal(1m, F(2).GetDosesPerTimeInterval(A(12, UnitOfMeasure.Hour)));
            // the row's own interval gives the frequency amount
            Assert.Equal(1m, F(9).GetDosesPerTimeInterval(A(3, UnitOfMeasure.Day)));
            // A count unit such as Each is not time, and its amount is taken as the dose count, so
            // 4 each gives 4.
            Assert.Equal(4m, F(2).GetDosesPerTimeInterval(A(4, UnitOfMeasure.Each)));
            // Unit 483 is handled like Each, and 3 gives 3.
            Assert.Equal(3m, F(2).GetDosesPerTimeInterval(A(3, UnitOfMeasure.GetInstanceX(483))));
            // Only Once accepts a null period, and other frequencies throw.
            Assert.Throws<ArgumentException>(() => F(2).GetDosesPerTimeInterval(null));
            // A mass unit is neither time nor a count, so it is refused with this message.
            ArgumentException notTime = Assert.Throws<ArgumentException>(() => F(2).GetDosesPerTimeInterval(A(1, UnitOfMeasure.Milligram)));
            Assert.StartsWith("Frequency cannot have a time interval", notTime.Message);
        }

        [Fact]
        public void FrequenciesInRange()
        {
            int[] Ids(FrequencyInterval[] f) { return f.Select(x => x.ID.IDAsInt).OrderBy(i => i).ToArray(); }
            // Once (1 a day) and per package instructions are left out; the bounds may come in either order
            Assert.Equal(new[] { 1, 2, 3, 8 }, Ids(FrequencyInterval.GetFrequenciesInRange(F(1), F(3), false)));
            Assert.Equal(new[] { 1, 2, 3, 8 }, Ids(FrequencyInterval.GetFrequenciesInRange(F(3), F(1), false)));
            // Passing true keeps only frequencies of the bounds' type, which drops 8.
            Assert.Equal(new[] { 1, 2, 3 }, Ids(FrequencyInterval.GetFrequenciesInRange(F(1), F(3), true)));
            // bounds of different types do not limit by type
            Assert.Equal(new[] { 2, 3, 4, 8 }, Ids(FrequencyInterval.GetFrequenciesInRange(F(2), F(4), true)));
            // A null bound is refused, and the message names the parameter, freq1 here.
            ArgumentException e = Assert.Throws<ArgumentException>(() => FrequencyInterval.GetFrequenciesInRange(null, F(3), false));
            Assert.Contains("'freq1'", e.Message);
            Assert.Throws<ArgumentException>(() => FrequencyInterval.GetFrequenciesInRange(F(1), null, false));
        }
    }

    /// <summary>
    /// Checks the custom attribute names, their text and phonetic searches, and the attribute
    /// values that attach a name to any content object.
    /// </summary>
    public class CustomAttributeTests
    {
        private static int[] Ids(IEnumerable<IUnivIDObject> items) { return items.Select(i => i.ID.IDAsInt).OrderBy(i => i).ToArray(); }

        [Fact]
        public void NamesLoadAndSearch()
        {
            CustomAttributeName storage = CustomAttributeName.GetInstanceX(1);
            Assert.Equal("Storage Temperature", storage.ToString());
            // The Custom domain prints as CST.
            Assert.Equal("CST.CSTATTNAME+1", storage.ID.ToString());
            // Repeated lookups return the same cached instance.
            Assert.Same(storage, CustomAttributeName.GetInstance(1));
            Assert.Null(CustomAttributeName.GetInstance(9));
            // Parsing the printed id goes through the registered factory and gives back that same
            // instance.
            Assert.Same(storage, new UnivID("CST.CSTATTNAME+1").GetInstance());
            Assert.True(UnivIDType.GetInstance("CSTATTNAME").IsSearchable);

            Assert.Equal(new[] { 1, 2, 3 }, Ids(CustomAttributeName.SearchAll()));
            // Only names 1 and 2 contain "e", so the contains search is a substring match.
            Assert.Equal(new[] { 1, 2 }, Ids(CustomAttributeName.SearchContains(new SearchableText("e"))));
            // Name 3 is stored as "Color", so this equality search ignores case.
            Assert.Equal(new[] { 3 }, Ids(CustomAttributeName.SearchEquals(new SearchableText("color"))));
            Assert.Equal(new[] { 2 }, Ids(CustomAttributeName.SearchStartsWith(new SearchableText("shelf"))));
            // No match gives an empty result, not null.
            Assert.Empty(CustomAttributeName.SearchContains(new SearchableText("...")));
        }

        [Fact]
        public void PhoneticSearchesGoThroughTheSearchableType()
        {
            // The phonetic searches are on the searchable type rather than on the class.
            UnivIDTypeSearchable type = CustomAttributeName.UnividType;
            // "kuler" finds name 3 because it sounds like "color", though it does not match its
            // spelling.
            Assert.Equal(new[] { 3 }, Ids(type.SearchEqualsMetaphone(new Metaphone("kuler"))));
            Assert.Equal(new[] { 2 }, Ids(type.SearchStartsWithMetaphone(new Metaphone("shelf"))));
            Assert.Equal(new[] { 1 }, Ids(type.SearchContainsMetaphone(new Metaphone("temperature"))));
            Assert.Equal(new[] { 1 }, Ids(type.SearchExhaustiveMetaphone(new Metaphone("temperature"))));
            Assert.Equal(new[] { 1, 2 }, Ids(type.SearchExhaustive(new SearchableText("e"))));
            Assert.Empty(type.SearchContainsMetaphone(new Metaphone("x")));
        }

        [Fact]
        public void ValuesOfAnObjectAndOfAName()
        {
            DosageForm tablet = DosageForm.GetInstanceX(10);
            CustomAttributeValue[] values = CustomAttributeValue.GetAttributeValues(tablet);
            // Each value prints as "name - value", and the tablet has two values.
            Assert.Equal(new[] { "Color - White", "Storage Temperature - Room temperature 20 to 25 C" }, values.Select(v => v.ToString()).OrderBy(s => s));
            CustomAttributeValue storage = values.Single(v => v.Sequence == 1);
            // Both lookups resolve the value's owner to the tablet.
            Assert.Equal(tablet, storage.GetUnivIDObjectX());
            Assert.Equal(tablet, storage.GetUnivIDObject());
            // Form 13 has no values and gives an empty array.
            Assert.Empty(CustomAttributeValue.GetAttributeValues(DosageForm.GetInstanceX(13)));

            // Name 1 is used on route 194 and form 10, and ID holds the owner's UnivID as text.
            CustomAttributeValue[] items = CustomAttributeName.GetInstanceX(1).GetItems();
            Assert.Equal(new[] { "GALRITIX.CLINRT+194", "GALRITIX.DOSEFRM+10" }, items.Select(v => v.ID).OrderBy(s => s));
            Assert.Equal(ClinicalRoute.IV, items.Single(v => v.ID == "GALRITIX.CLINRT+194").GetUnivIDObject());
            // After sorting, the route value comes first.
            Array.Sort(items);
            Assert.Equal("GALRITIX.CLINRT+194", items[0].ID);
            // The value with sequence 2 sorts after the one with sequence 1.
            Assert.True(values.Single(v => v.Sequence == 2).CompareTo(storage) > 0);
            // a value whose attribute name is unknown sorts first
            CustomAttributeValue[] capsule = CustomAttributeValue.GetAttributeValues(DosageForm.GetInstanceX(11));
            Array.Sort(capsule);
            // The sort puts the value with no attribute name first.
            Assert.Null(capsule[0].AttributeName);
        }
    }

    public class TypeScanTests
    {
        [Fact]
        public void TheScanFindsTheContentTypesAndSetsLoadTheirObjects()
        {
            // The scan must report each of the eight content types.
            string[] shared = UnivIDType.GetAllSharedAPIUnivIDTypes().Select(t => t.Name).ToArray();
            foreach (string name in new[] { "UOM", "UOMTYPE", "INGSTRTYPCD", "DOSETYPE", "CLINRT", "DOSEFRM", "FREQINT", "CSTATTNAME" })
            {
                Assert.Contains(name, shared);
            }
            // The test asserts that listing every type gives as many as the shared scan.
            Assert.Equal(shared.Length, UnivIDType.GetAllUnivIDTypes().Length);

            UnivIDSet set = new UnivIDSet(new IUnivIDObject[] { ClinicalRoute.IV, DosageForm.GetInstanceX(10), DoseType.Loading, CustomAttributeName.GetInstanceX(2) });
            // Dose type 5 is not among the loaded ids, so the set now holds four resolvable ids
            // and one that cannot be resolved.
            set.Add(new UnivID("GALRITIX.DOSETYPE+5"));
            // GetInstances drops the unresolvable id, while GetInstancesX throws.
            Assert.Equal(4, set.GetInstances().Count);
            Assert.Throws<IDNotFoundException>(() => set.GetInstancesX());
            set.Remove(new UnivID("GALRITIX.DOSETYPE+5"));
            Assert.Equal(new object[] { ClinicalRoute.IV, DosageForm.GetInstanceX(10), DoseType.Loading, CustomAttributeName.GetInstanceX(2) }.OrderBy(o => o.ToString()),
                set.GetInstancesX().Cast<object>().OrderBy(o => o.ToString()));
            // an id of another domain is not served by an all-or-none factory
            Assert.Null(new UnivID("MOD.CLINRT+194").GetInstance());
        }
    }
}
