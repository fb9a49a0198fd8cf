/*
 * Exercises the unit-of-measure catalog. The tests cover lookup by ID, direct, inverted and
 * comparison-unit conversion, refusal of barred or unrelated pairs, and ratio units built from
 * components. They also cover patient parameters, dosage-form and NDDF code lookups, and reloading
 * after a global cache flush. All tests read the same static units and lookup tables, so the
 * expected counts and ID sets depend on the loaded data. The flush test discards those shared
 * caches mid-run and checks that rebuilt lookups give equal results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrimeDex.APIShared;
using BrimeDex.APIShared.Content;
using Xunit;

namespace BrimeDex.APIShared.Tests
{
    public class UnitOfMeasureTests
    {
        /// <summary>
        /// Uses GetInstanceX rather than GetInstance, so an unknown ID fails at once with
        /// IDNotFoundException instead of a null reference later.
        /// </summary>
        private static UnitOfMeasure U(int id) { return UnitOfMeasure.GetInstanceX(id); }
        /// <summary>
        /// Sorts the IDs so expected arrays can be written ascending whatever the source order;
        /// duplicates are kept and would show as a mismatch.
        /// </summary>
        private static int[] Ids(IEnumerable<CodeDescription> items) { return items.Select(i => i.ID.IDAsInt).OrderBy(i => i).ToArray(); }

        [Fact]
        public void UnitsLoadFromTheDatabase()
        {
            // The full loaded set; the same count is checked again after the flush.
            Assert.Equal(33, UnitOfMeasure.GetAll().Length);
            Assert.Equal("milligram", UnitOfMeasure.Milligram.ToString());
            Assert.Equal(UnitOfMeasure.Milligram, UnitOfMeasure.GetInstance(367));
            // Unknown IDs give null from GetInstance but throw from GetInstanceX.
            Assert.Null(UnitOfMeasure.GetInstance(999));
            Assert.Throws<IDNotFoundException>(() => UnitOfMeasure.GetInstanceX(999));
            Assert.Equal("milligrams", UnitOfMeasure.Milligram.Description.GetPlural());
            Assert.Equal(UnitOfMeasureTypeCode.Weight, UnitOfMeasure.Milligram.UnitType);
            Assert.Equal(UnitOfMeasure.Gram, UnitOfMeasure.Milligram.GetComparisonUnit());
            Assert.Equal(DoseUnitType.DosingMetricUnit, UnitOfMeasure.Milligram.DoseUnitType);
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, Ids(UnitOfMeasureTypeCode.GetAll()));
        }

        [Fact]
        public void ConvertsDirectInvertedAndThroughTheComparisonUnit()
        {
            // Convert gives how many of the argument unit make one of this unit; the reverse call
            // returns the inverted factor.
            Assert.Equal(1000m, UnitOfMeasure.Gram.Convert(UnitOfMeasure.Milligram));
            Assert.Equal(0.001m, UnitOfMeasure.Milligram.Convert(UnitOfMeasure.Gram));
            Assert.Equal(1000m, UnitOfMeasure.Milligram.Convert(UnitOfMeasure.Microgram));
            // Consistent with routing through gram: 1 mg = 0.001 g = 0.000001 kg.
            Assert.Equal(0.000001m, UnitOfMeasure.Milligram.ConversionRatio(UnitOfMeasure.Kilogram));
            Assert.Equal(0.45359237m, U(200).Convert(UnitOfMeasure.Kilogram));
            Assert.Equal(7m, UnitOfMeasure.Week.Convert(UnitOfMeasure.Day));
            Assert.True(UnitOfMeasure.Second.IsConvertible(UnitOfMeasure.Minute));
            // IsEquivalent is stricter than IsConvertible: a unit matches itself, but gram and
            // milligram differ by a factor of 1000.
            Assert.True(UnitOfMeasure.Gram.IsEquivalent(UnitOfMeasure.Gram));
            Assert.False(UnitOfMeasure.Gram.IsEquivalent(UnitOfMeasure.Milligram));
        }

        [Fact]
        public void RefusesBarredAndUnrelatedConversions()
        {
            UnitOfMeasure carbohydrate = U(837), tablet = U(483), capsule = U(484);
            Assert.False(carbohydrate.IsConvertible(UnitOfMeasure.Gram));
            // The refusal holds in both directions.
            Assert.False(UnitOfMeasure.Gram.IsConvertible(carbohydrate));
            // ConversionRatio reports an impossible conversion as 0, whereas Convert throws
            // NotSupportedException.
            Assert.Equal(0m, carbohydrate.ConversionRatio(UnitOfMeasure.Gram));
            // two counts that both compare through Each are not interchangeable
            Assert.True(tablet.IsConvertible(UnitOfMeasure.Each));
            Assert.False(tablet.IsConvertible(capsule));
            // Weight and volume are different unit types.
            Assert.False(UnitOfMeasure.Milligram.IsConvertible(UnitOfMeasure.Milliliter));
            // a unit with no stored factor to its comparison unit does not convert through it
            Assert.False(U(203).IsConvertible(UnitOfMeasure.Milligram));
            // A null target yields false rather than an exception.
            Assert.False(UnitOfMeasure.Milligram.IsConvertible(null));
            Assert.Throws<NotSupportedException>(() => UnitOfMeasure.Milligram.Convert(UnitOfMeasure.Milliliter));
        }

        [Fact]
        public void RatioUnitsConvertThroughTheirComponents()
        {
            UnitOfMeasure mgPerMl = U(903), gPerL = U(904), mgPerKg = U(901), mcgPerKg = U(906);
            Assert.True(mgPerMl.IsRatio);
            // Components come back numerator first, then denominator.
            Assert.Equal(new[] { UnitOfMeasure.Milligram, UnitOfMeasure.Milliliter }, mgPerMl.GetComponents());
            // Each component scales by 1000 and the factors cancel: 1 mg/mL = 0.001 g per 0.001 L
            // = 1 g/L.
            Assert.True(mgPerMl.IsEquivalent(gPerL));
            // Only the numerators differ, so the factor is milligram-to-microgram (1000) over
            // kilogram-to-kilogram (1).
            Assert.Equal(1000m, mgPerKg.Convert(mcgPerKg));
            // The denominators, kilogram and milliliter, are not convertible.
            Assert.False(mgPerKg.IsConvertible(mgPerMl));
            // different numbers of components never convert
            Assert.False(mgPerKg.IsConvertible(UnitOfMeasure.Milligram));
            // The convertible set includes the unit itself.
            Assert.Equal(new[] { 901, 906 }, Ids(mgPerKg.GetConvertibleUnitsOfMeasure()));
            // Ratio units are absent here because their component count differs from kilogram's.
            Assert.Equal(new[] { 168, 200, 367, 368, 372, 424 }, Ids(UnitOfMeasure.Kilogram.GetConvertibleUnitsOfMeasure()));
        }

        [Fact]
        public void PatientParametersOfRatioUnits()
        {
            UnitOfMeasure mgPerKg = U(901), mgPerM2 = U(902);
            Assert.Equal(UnitOfMeasure.Kilogram, mgPerKg.PatientParameter);
            Assert.True(mgPerKg.IsPatientParameterRequired);
            // For mg/kg, the kilogram denominator is the parameter and the milligram numerator is
            // the incorporated unit.
            Assert.Equal(UnitOfMeasure.Milligram, mgPerKg.ParameterIncorporatedUnit);
            Assert.Equal(UnitOfMeasure.MeterSquared, mgPerM2.PatientParameter);
            // Being a ratio alone does not give a unit a patient parameter.
            Assert.Null(U(903).PatientParameter);
            Assert.Null(UnitOfMeasure.Milligram.PatientParameter);
            Assert.Equal(UnitOfMeasure.OnePoint73Squared, UnitOfMeasure.GetPatientParameterByID("5"));
            Assert.Null(UnitOfMeasure.GetPatientParameterByID(null));
            // Null gives null, but an unknown key throws KeyNotFoundException instead of returning
            // null.
            Assert.Throws<KeyNotFoundException>(() => UnitOfMeasure.GetPatientParameterByID("9"));
        }

        [Fact]
        public void FormUnitsTypesAndNddfLookups()
        {
            // the dosage forms' Rx units, and a per-kilogram unit judged by its incorporated unit
            Assert.Equal(new[] { 380, 483, 484, 909 }, Ids(UnitOfMeasure.GetFormUnits()));
            Assert.Equal(new[] { 164, 186, 831 }, Ids(UnitOfMeasure.GetUOMsByType(UnitOfMeasureTypeCode.Area)));
            // The array overload returns the union of each type's units.
            Assert.Equal(new[] { 164, 186, 380, 381, 831 }, Ids(UnitOfMeasure.GetUOMsByType(new[] { UnitOfMeasureTypeCode.Area, UnitOfMeasureTypeCode.Volume })));
            // A null type gives an empty result, not an exception.
            Assert.Empty(UnitOfMeasure.GetUOMsByType((UnitOfMeasureTypeCode)null));
            Assert.True(UnitOfMeasure.MeterSquared.IsArea);

            // One NDDF code can map to several units; an unknown code gives null rather than an
            // empty set.
            Assert.Equal(new[] { 482, 483, 484 }, Ids(UnitOfMeasure.GetUnitFromNDDFDR2Unit("EA")));
            Assert.Null(UnitOfMeasure.GetUnitFromNDDFDR2Unit("XX"));
            Assert.Equal(new[] { 483, 484 }, Ids(UnitOfMeasure.GetUnitFromNDDFPOEMUnit(7)));
            Assert.Null(UnitOfMeasure.GetUnitFromNDDFPOEMUnit(0));
            // Ingredient-strength codes resolve to a single unit.
            Assert.Equal(UnitOfMeasure.Microgram, UnitOfMeasure.GetUnitFromNDDFIngredientStrengthUnit(3));
            Assert.Null(UnitOfMeasure.GetUnitFromNDDFIngredientStrengthUnit(0));
        }

        [Fact]
        public void CachesReloadAfterFlushAll()
        {
            // Captured before the flush so it can be compared with the reloaded instance.
            UnitOfMeasure before = U(367);
            Assert.True(before.IsConvertible(UnitOfMeasure.Gram));
            Cache.FlushAll();
            Assert.Equal(33, UnitOfMeasure.GetAll().Length);
            UnitOfMeasure after = U(367);
            // The flush drops cached instances, so the lookup builds a new object, while equality
            // does not depend on reference identity.
            Assert.NotSame(before, after);
            Assert.Equal(before, after);
            // Conversion factors and form units are rebuilt as well.
            Assert.Equal(0.001m, after.Convert(UnitOfMeasure.Gram));
            Assert.Equal(new[] { 380, 483, 484, 909 }, Ids(UnitOfMeasure.GetFormUnits()));
        }
    }
}
