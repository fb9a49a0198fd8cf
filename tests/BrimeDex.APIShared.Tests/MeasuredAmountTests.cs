/*
 * Exercises measured amounts and patient parameters through a helper that builds each amount from
 * a unit ID. The MeasuredAmount tests cover conversion and printing, comparison across units of
 * one kind, rounding, division and variance, and scaling a per-weight or per-area dose by a
 * patient parameter. The patient parameter tests check construction limits, accepted units and
 * range containment for weight, body surface area, age and gestational age. They also check how an
 * ingredient strength returns the amount stored for a strength type.
 */
using System;
using System.Linq;
using BrimeDex.APIShared;
using BrimeDex.APIShared.Content;
using Xunit;

namespace BrimeDex.APIShared.Tests
{
    public class MeasuredAmountTests
    {
        private static MeasuredAmount A(decimal amount, int unit) { return new MeasuredAmount(amount, UnitOfMeasure.GetInstanceX(unit)); }
        /// <summary>
        /// Unit IDs for the helper; the assertions below hold only if each ID resolves to the unit
        /// its constant name gives.
        /// </summary>
        private const int MG = 367, G = 368, ML = 380, KG = 168, LB = 200, M2 = 164, MG_PER_KG = 901, MG_PER_M2 = 902;

        [Fact]
        public void ConvertsAndPrints()
        {
            // 500 mg converted to grams is 0.5 g, which must equal an amount built directly in
            // grams and prints with the plural unit name.
            MeasuredAmount half = A(500, MG).Convert(UnitOfMeasure.Gram);
            Assert.Equal(A(0.5m, G), half);
            Assert.Equal("0.5 grams", half.ToString());
            Assert.Equal("1 milligram", A(1, MG).ToString());
            Assert.Equal("milligrams", A(2, MG).UnitDescription());
            // Converting to null returns the same instance, not a copy; converting a mass to a
            // volume throws NotSupportedException, and a null unit is refused at construction.
            Assert.Same(half, half.Convert(null));
            Assert.Throws<NotSupportedException>(() => A(1, MG).Convert(UnitOfMeasure.Milliliter));
            Assert.Throws<ArgumentNullException>(() => new MeasuredAmount(1, null));
        }

        [Fact]
        public void ComparesAcrossUnits()
        {
            // Comparison converts first: 1 g is 1000 mg, so it is greater than 500 mg, and 200 mg
            // is less than 1 g.
            Assert.True(A(1, G).CompareTo(A(500, MG)) > 0);
            Assert.True(A(200, MG).CompareTo(A(1, G)) < 0);
            // equal amounts in different units order by unit size
            Assert.True(A(1000, MG).CompareTo(A(1, G)) < 0);
            Assert.True(A(1, G).IsGreaterThan(A(500, MG)));
            Assert.True(A(500, MG).IsLessThan(A(1, G)));
            // IsEqualTo and Equivalent compare converted amounts, so 1000 mg matches 1 g, while
            // Equals, which also weighs the stored unit, tells them apart.
            Assert.True(A(1000, MG).IsEqualTo(A(1, G)));
            Assert.True(A(1000, MG).Equivalent(A(1, G)));
            // The or-equal forms accept the converted-equal case: 1000 mg is at least 1 g, and 999
            // mg is at most 1 g.
            Assert.True(A(1000, MG).IsGreaterThanOrEqualTo(A(1, G)));
            Assert.True(A(999, MG).IsLessThanOrEqualTo(A(1, G)));
            Assert.False(A(1000, MG).Equals(A(1, G)));
            // amounts of different kinds are not comparable
            Assert.False(A(1, MG).IsComparable(A(1, ML)));
            // When the kinds differ, these comparisons report false rather than throwing.
            Assert.False(A(1, MG).IsGreaterThan(A(1, ML)));
            Assert.False(A(1, MG).Equivalent(A(1, ML)));
        }

        [Fact]
        public void RoundsDividesMultipliesAndMeasuresVariance()
        {
            // Rounding works in the step's unit: 0.37 g is 370 mg, and 370 / 50 = 7.4 rounds to 7
            // steps, giving 350 mg; 380 / 50 = 7.6 rounds to 8, giving 400 mg.
            Assert.Equal(A(350, MG), A(0.37m, G).Round(A(50, MG)));
            Assert.Equal(A(400, MG), A(0.38m, G).Round(A(50, MG)));
            // 1000 mg divides into exactly 4 steps of 250 mg, while 1000 / 300 leaves a remainder;
            // an amount of another kind is not accepted as a divisor.
            Assert.True(A(1, G).IsEvenlyDivisibleBy(A(250, MG)));
            Assert.False(A(1, G).IsEvenlyDivisibleBy(A(300, MG)));
            Assert.False(A(1, G).IsEvenlyDivisibleBy(A(1, ML)));
            Assert.Equal(A(6, MG), A(3, MG).Multiply(2));
            // a fraction moves to the comparison unit
            Assert.Equal(A(0.0075m, G), A(3, MG).Multiply(2.5m));
            // Variance is the relative difference from the source: (110 − 100) / 100 = 0.1. 1 g
            // against 1000 mg gives 0, and decimal.MaxValue marks amounts of different kinds.
            Assert.Equal(0.1m, A(100, MG).Variance(A(110, MG)));
            Assert.Equal(0m, A(1, G).Variance(A(1000, MG)));
            Assert.Equal(decimal.MaxValue, A(1, G).Variance(A(1, ML)));
            // a zero source is smaller than any positive target
            Assert.Equal(decimal.MaxValue, A(0, MG).Variance(A(5, MG)));
        }

        [Fact]
        public void AppliesPatientWeightAndBodySurface()
        {
            // 2 mg per kilogram with a 70 kg weight gives 2 × 70 = 140 mg.
            MeasuredAmount perKg = A(2, MG_PER_KG);
            Assert.Equal(A(140, MG), perKg.ApplyPatientParameter(new PatientWeight(70, UnitOfMeasure.Kilogram)));
            // A weight in the LB unit is first turned into kilograms with the factor 0.45359237,
            // so 154 of it gives 2 × 154 × 0.45359237 mg.
            Assert.True(A(2 * 154 * 0.45359237m, MG).Equals(perKg.ApplyPatientParameter(new PatientWeight(154, UnitOfMeasure.GetInstanceX(LB)))));
            // A per-area dose is multiplied by the area: 100 × 1.5 = 150 mg.
            Assert.Equal(A(150, MG), A(100, MG_PER_M2).ApplyPatientParameter(new PatientBodySurfaceArea(1.5m, UnitOfMeasure.MeterSquared)));
            // An overload takes a further argument, here 6; this case expects 173 of unit 907 over
            // 1 m² to give 100 mg.
            Assert.Equal(A(100, MG), A(173, 907).ApplyPatientParameter(new PatientBodySurfaceArea(1m, UnitOfMeasure.MeterSquared), 6));
            // the first parameter that fits the unit is applied; others leave the amount as it is
            IPatientParameter[] both = { new PatientBodySurfaceArea(2, UnitOfMeasure.MeterSquared), new PatientWeight(10, UnitOfMeasure.Kilogram) };
            // The surface area does not fit a per-kilogram unit and is passed over, so the 10 kg
            // weight gives 2 × 10 = 20 mg.
            Assert.Equal(A(20, MG), perKg.ApplyPatientParameter(both));
            // When no parameter fits, the amount has no per-patient unit, or the parameter is
            // null, the same instance is returned.
            Assert.Same(perKg, perKg.ApplyPatientParameter(new PatientBodySurfaceArea(2, UnitOfMeasure.MeterSquared)));
            MeasuredAmount plain = A(5, MG);
            Assert.Same(plain, plain.ApplyPatientParameter(new PatientWeight(70, UnitOfMeasure.Kilogram)));
            Assert.Same(perKg, perKg.ApplyPatientParameter((IPatientParameter)null));
        }
    }

    public class PatientParameterTests
    {
        private static PatientWeight Kg(decimal amount) { return new PatientWeight(amount, UnitOfMeasure.Kilogram); }

        [Fact]
        public void PatientWeightAndItsRange()
        {
            // 154 in this unit converts as 154 × 0.45359237 = 69.85322498 kg, and 70 kg reads back
            // as 70000 g.
            PatientWeight weight = new PatientWeight(154, UnitOfMeasure.GetInstanceX(200));
            Assert.Equal(69.85322498m, weight.PatientWeightinKilograms);
            Assert.Equal(70000m, Kg(70).PatientWeightinGrams);
            // A zero weight is accepted and flagged as null; a unit that is not a valid weight
            // unit throws ArgumentException, and a negative amount throws
            // ArgumentOutOfRangeException.
            Assert.True(Kg(0).IsNull);
            Assert.Throws<ArgumentException>(() => new PatientWeight(1, UnitOfMeasure.Milliliter));
            Assert.Throws<ArgumentException>(() => new PatientWeight(1, UnitOfMeasure.GetInstanceX(901)));
            Assert.Throws<ArgumentOutOfRangeException>(() => Kg(-1));
            Assert.Contains(UnitOfMeasure.GetInstanceX(200), PatientWeight.GetValidUnitsOfMeasure());

            // Bounds are inclusive and compared after conversion: 15000 g is 15 kg, inside 10 to
            // 20 kg, and 20 kg itself is inside.
            PatientWeightRange range = new PatientWeightRange(Kg(10), Kg(20), "10 to 20 kg");
            Assert.True(range.Contains(new PatientWeight(15000, UnitOfMeasure.Gram)));
            Assert.True(range.Contains(Kg(20)));
            Assert.False(range.Contains(Kg(21)));
            // A zero upper bound leaves the range open above, zero at both ends makes it
            // unbounded, and a lower bound above the upper one throws.
            Assert.True(new PatientWeightRange(Kg(10), Kg(0), "at least 10 kg").Contains(Kg(100)));
            Assert.True(new PatientWeightRange(Kg(0), Kg(0), "any").UnBounded);
            Assert.Throws<ArgumentOutOfRangeException>(() => new PatientWeightRange(Kg(20), Kg(10), "reversed"));
            // Equality compares the converted bounds and ignores the description: 10000 g equals
            // 10 kg.
            Assert.Equal(range, new PatientWeightRange(new PatientWeight(10000, UnitOfMeasure.Gram), Kg(20), "same"));
            // Null bounds give a range that contains any weight; two such ranges are equal
            // whatever their descriptions, but neither equals a bounded range.
            PatientWeightRange unbounded = new PatientWeightRange(null, null, "any");
            Assert.True(unbounded.Contains(Kg(70)));
            Assert.False(unbounded.Equals(range));
            Assert.True(unbounded.Equals(new PatientWeightRange(null, null, "none")));
        }

        [Fact]
        public void PatientBodySurfaceAreaRefusals()
        {
            // Zero area is allowed and flagged as null; a negative area throws, and the message
            // includes the value.
            Assert.True(new PatientBodySurfaceArea(0, UnitOfMeasure.MeterSquared).IsNull);
            ArgumentOutOfRangeException negative = Assert.Throws<ArgumentOutOfRangeException>(() => new PatientBodySurfaceArea(-1, UnitOfMeasure.MeterSquared));
            Assert.Contains("-1", negative.Message);
            // Assert.Throws matches the exact type, so a wrong unit must raise a plain Exception;
            // MeterSquared is the only unit listed as valid.
            Assert.Throws<Exception>(() => new PatientBodySurfaceArea(1, UnitOfMeasure.Kilogram));
            Assert.Throws<Exception>(() => new PatientBodySurfaceArea(1, UnitOfMeasure.GetInstanceX(902)));
            Assert.Equal(new[] { UnitOfMeasure.MeterSquared }, PatientBodySurfaceArea.GetValidUnitsOfMeasure());
        }

        [Fact]
        public void PatientAgeReadsInDaysMonthsOrYears()
        {
            // The printed unit follows the size: 90 days still prints in days, 200 days prints as
            // 6 months, 1 year as 12 months, and 5 years in years.
            Assert.Equal("10 days", new PatientAge(10, false).ToString());
            Assert.Equal("90 days", new PatientAge(90, false).ToString());
            Assert.Equal("6 months", new PatientAge(200, false).ToString());
            Assert.Equal("12 months", new PatientAge(1).ToString());
            Assert.Equal("5 years", new PatientAge(5).ToString());
            // An age of 200 years comes out as 40150 days, which is 110 × 365, and is flagged as
            // an estimate.
            Assert.Equal(40150, new PatientAge(200).AgeInDays);
            Assert.True(new PatientAge(200).IsEstimate);
            // A negative age and a future birth date both throw; a birth date three days back
            // gives 3 days and the same hash as an age built from 3 days.
            Assert.Throws<ArgumentException>(() => new PatientAge(-1, false));
            Assert.Throws<ArgumentException>(() => new PatientAge(DateTime.Now.AddDays(2)));
            Assert.Equal(3, new PatientAge(DateTime.Now.AddDays(-3)).AgeInDays);
            Assert.Equal(new PatientAge(3, false).GetHashCode(), new PatientAge(DateTime.Now.AddDays(-3)).GetHashCode());
        }

        [Fact]
        public void GestationalAgeAndItsRange()
        {
            // Bounds are inclusive weeks: 30 lies in 28 to 36, 37 does not, and a one-week range
            // contains that week.
            PatientGestationalAgeRange preterm = new PatientGestationalAgeRange(new PatientGestationalAge(28), new PatientGestationalAge(36), "preterm");
            Assert.True(preterm.Contains(new PatientGestationalAge(30)));
            Assert.False(preterm.Contains(new PatientGestationalAge(37)));
            Assert.True(new PatientGestationalAgeRange(new PatientGestationalAge(30), new PatientGestationalAge(30), "30 weeks").Contains(new PatientGestationalAge(30)));
            // A zero upper bound leaves the range open above, so a range starting at full term
            // contains 40 weeks but not 36; zero at both ends contains any age.
            PatientGestationalAgeRange term = new PatientGestationalAgeRange(PatientGestationalAge.FullTerm, new PatientGestationalAge(0), "term");
            Assert.True(term.Contains(new PatientGestationalAge(40)));
            Assert.False(term.Contains(new PatientGestationalAge(36)));
            Assert.True(new PatientGestationalAgeRange(new PatientGestationalAge(0), new PatientGestationalAge(0), "any").Contains(new PatientGestationalAge(20)));
            // A reversed range and an age of 45 weeks throw ArgumentOutOfRangeException; weeks are
            // accepted as the unit and days are not.
            Assert.Throws<ArgumentOutOfRangeException>(() => new PatientGestationalAgeRange(new PatientGestationalAge(36), new PatientGestationalAge(28), "reversed"));
            Assert.Throws<ArgumentOutOfRangeException>(() => new PatientGestationalAge(45));
            Assert.Equal(UnitOfMeasure.Week, PatientGestationalAge.FullTerm.Unit);
            Assert.True(PatientGestationalAge.IsValidUnitOfMeasure(UnitOfMeasure.Week));
            Assert.False(PatientGestationalAge.IsValidUnitOfMeasure(UnitOfMeasure.Day));
        }

        [Fact]
        public void IngredientStrengthPicksTheStrengthOfAType()
        {
            // The five type codes carry the string IDs 0 to 4; sorting makes the check independent
            // of GetAll's order.
            Assert.Equal(new[] { "0", "1", "2", "3", "4" }, Array.ConvertAll(IngredientStrengthTypeCode.GetAll(), c => c.ID.ID).OrderBy(s => s));
            Assert.Equal("Base", IngredientStrengthTypeCode.Base.ToString());
            Assert.Equal(IngredientStrengthTypeCode.Elemental, IngredientStrengthTypeCode.GetInstanceX(2));
            // GetAppropriateStrength returns the very instance stored for the requested type, and
            // null for a type with no stored amount.
            MeasuredAmount salt = new MeasuredAmount(325, UnitOfMeasure.Milligram), iron = new MeasuredAmount(65, UnitOfMeasure.Milligram);
            IngredientStrength strength = new IngredientStrength(null, null, IngredientStrengthStatusCode.Specified, salt,
                new MeasuredAmount(5, UnitOfMeasure.Milliliter), IngredientStrengthTypeCode.BasePlusSalt, iron, IngredientStrengthTypeCode.Elemental, null, null, null);
            Assert.Same(salt, strength.GetAppropriateStrength(IngredientStrengthTypeCode.BasePlusSalt));
            Assert.Same(iron, strength.GetAppropriateStrength(IngredientStrengthTypeCode.Elemental));
            Assert.Null(strength.GetAppropriateStrength(IngredientStrengthTypeCode.Base));
            // ToString starts with a space, puts the second amount in square brackets after the
            // first, and ends with the per-volume amount.
            Assert.Equal(" (325 milligrams as Base plus Salt [65 milligrams as Elemental] per 5 milliliters)", strength.ToString());
        }
    }
}
