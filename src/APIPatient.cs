namespace BrimeDex.APIShared
{
    using System;

    /// <summary>
    /// Represents the age of a patient who was born prematurely.
    /// For use in determining if a patient should be dosed as "preterm neonate" or a "term neonate".
    /// </summary>
    [Serializable()]
    public sealed class PatientGestationalAgeRange : System.IEquatable<PatientGestationalAgeRange>
    {
        #region Variables

            private PatientGestationalAge lowAge;

            private PatientGestationalAge highAge;

            private readonly string name;

        #endregion

        #region Properties

            /// <summary>
            /// Gest the lower age of the patient's gestational age.
            /// </summary>
            public PatientGestationalAge LowAge 
            { 
                get
                {
                    return lowAge;
                }
            }

            /// <summary>
            /// Gets the higher age of the patient's gestational age.
            /// </summary>
            public PatientGestationalAge HighAge 
            {
                get
                {
                    return highAge; 
                }
            }

        #endregion

        #region Constructors

            /// <param name="low">The lower age range of the patients gestational age.</param>
            /// <param name="high">The high age range of the patients gestational age.</param>
            public PatientGestationalAgeRange(PatientGestationalAge low, PatientGestationalAge high, string name)
            {
                // Both ends are required; an open or unbounded end is expressed as an age of 0
                // weeks, never as null.
                if (low == null || high == null) throw new ArgumentNullException("A valid low and high gestational age at birth must be included.");

                // A high age of 0 weeks means "no upper bound", so it is exempt from the low <=
                // high check. For example, (30, 0) is accepted and reads as "30 weeks or more".
                if (high.PatientGestationalAgeInWeeks < low.PatientGestationalAgeInWeeks && high.PatientGestationalAgeInWeeks != 0) throw new ArgumentOutOfRangeException("The high gestational age at birth must be greater than or equal to the low gestational age.");

                lowAge = low;
                highAge = high;
                this.name = name;
            }

        #endregion

        #region Methods

            /// <summary>
            /// Determines whether or not a given preterm neonate's age is within the parameters of a defined range.
            /// </summary>
            public bool Contains(PatientGestationalAge age)
            {
                // Low and high both at 0 weeks matches every age.
                if (LowAge.PatientGestationalAgeInWeeks == 0 && HighAge.PatientGestationalAgeInWeeks == 0) return true;

                // Both ends are inclusive. For example, the range 28 to 32 contains 28, 30 and 32.
                if (LowAge.PatientGestationalAgeInWeeks <= HighAge.PatientGestationalAgeInWeeks)
                {
                    if (age.PatientGestationalAgeInWeeks >= LowAge.PatientGestationalAgeInWeeks && age.PatientGestationalAgeInWeeks <= HighAge.PatientGestationalAgeInWeeks) return true;
                }
                else if (LowAge.PatientGestationalAgeInWeeks > HighAge.PatientGestationalAgeInWeeks)
                {
                    // This branch is reached when low > high, which the constructor only allows
                    // when high is 0; it then acts as a lower bound only.
                    if (age.PatientGestationalAgeInWeeks >= LowAge.PatientGestationalAgeInWeeks) return true;
                }

                return false;
            }

            /// <summary>
            /// Returns a String representation of this preterm neonate age.
            /// </summary>
            public override string ToString()
            {
                if (UnBounded) return string.Format("A Patient's Gestational Age is not applicable.");
                else if (!(HighAge.Amount == 0)) return string.Format("A Patient Gestational Range from {0} to {1}.", this.LowAge.PatientGestationalAgeInWeeks, this.HighAge.ToMeasuredAmount());
                else return string.Format("A Patient Gestational Age of at least {0}.", this.LowAge.ToMeasuredAmount());
            }

            /// <summary>
            /// Indicates whether this instance matches all gestational ages.
            /// </summary>
            public bool UnBounded
            {
                get
                {
                    // Null ends are tested even though the constructor rejects nulls, so this
                    // stays safe on an instance restored by serialization.
                    return (LowAge == null || LowAge.PatientGestationalAgeInWeeks == 0) && (HighAge == null || HighAge.PatientGestationalAgeInWeeks == 0);
                }
            }

            public bool Equals(PatientGestationalAgeRange other)
            {
                // LowAge and HighAge are dereferenced without a null check; a range holding a null
                // end throws here.
                return other != null && LowAge.Equals(other.LowAge) && HighAge.Equals(other.HighAge);
            }

        #endregion
    }

    /// <summary>
    /// This class represents a patient's gestational age (age since conception) in weeks. Typically used when a patient has been born prematurely.
    /// </summary>
    [Serializable()]
    public sealed class PatientGestationalAge : MeasuredAmountWrappedObject, System.IEquatable<PatientGestationalAge>
    {
        #region Variables

            /// <summary>
            /// Full term is 37 weeks; FullTerm is built from this value in the static constructor.
            /// </summary>
            private static int FullTermInweeks = 37;

            private static readonly Content.UnitOfMeasure base_unit = Content.UnitOfMeasure.Week;

            private readonly int gestationalAgeInWeeks;

            public static PatientGestationalAge FullTerm;

        #endregion

        #region Constructors

            /// <summary>
            /// Initializes a new instance of the PatientGestationalAge class.
            /// </summary>
            public PatientGestationalAge(int ageinWeeks)
            {
                // Accepted range is 0 to 44 weeks inclusive. Elsewhere 0 is read as "unset" or
                // "unbounded" in range checks.
                if (ageinWeeks > 44)
                    throw new ArgumentOutOfRangeException("ageinWeeks", ageinWeeks, "Gestational age cannot be greater than 44 weeks.");
                else if (ageinWeeks < 0)
                    throw new ArgumentOutOfRangeException("ageinWeeks", ageinWeeks, "Gestational age cannot be less than 0 weeks.");

                // The amount is always stored in weeks; other units are not accepted for this
                // type.
                measuredAmount = new MeasuredAmount(Convert.ToDecimal(ageinWeeks), base_unit);
                gestationalAgeInWeeks = ageinWeeks;
            }

            static PatientGestationalAge()
            {               
                // FullTerm is a public static field with no readonly, so callers can replace it.
                FullTerm = new PatientGestationalAge(FullTermInweeks);
            }
        #endregion

        #region Properties

            /// <summary>
            /// Gets the number of weeks the patient has been gestating.
            /// </summary>
            public int PatientGestationalAgeInWeeks
            {
                get
                {
                    return gestationalAgeInWeeks;
                }
            }

        #endregion

        #region Methods

            /// <summary>
            /// Returns a String representation of this preterm neonate age.
            /// </summary>
            public override string ToString()
            {
                return string.Format("A gestational age at birth age of {0}", measuredAmount);
            }

            public static Content.UnitOfMeasure[] GetValidUnitsOfMeasure()
            {
                System.Collections.Generic.List<Content.UnitOfMeasure> returnuoms = new System.Collections.Generic.List<Content.UnitOfMeasure>();
                returnuoms.Add(base_unit);

                return returnuoms.ToArray();
            }

            public static bool IsValidUnitOfMeasure(Content.UnitOfMeasure uom)
            {
                // Only the week unit is accepted; the cast to CodeDescription selects the
                // base-type comparison.
                return uom != null && uom.Equals((CodeDescription)base_unit);
            }

            public bool Equals(PatientGestationalAge other)
            {
                // Compares whole weeks only. The name passed to the owning range plays no part in
                // equality.
                return other != null && other.PatientGestationalAgeInWeeks == PatientGestationalAgeInWeeks;
            }

        #endregion
    }
}
