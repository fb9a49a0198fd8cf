namespace BrimeDex.APIShared
{
    using System;

    /// <summary>
    /// An instance of this class represents a defined range of patient weights.
    /// Contains methods to return this range as well as determine if a passed in weight falls within the defined range.
    /// </summary>
    [Serializable()]
    public sealed class PatientWeightRange : System.IEquatable<PatientWeightRange>
    {   
        #region Variables

            private PatientWeight lowWeight;

            private PatientWeight highWeight;

            private readonly string name;

        #endregion

        #region Constructors

            /// <param name="low">The lower edge of the patient weight range.</param>
            /// <param name="high">The upper edge of the patient weight range.</param>
            public PatientWeightRange(PatientWeight low, PatientWeight high, string name, bool overriderangevalidation = false)
            {
                // overriderangevalidation lets callers build a range with low above high; Contains
                // then matches nothing unless high is 0.
                if (!overriderangevalidation && !IsValidRange(low, high)) throw new ArgumentOutOfRangeException("The low weight must be less than or equal to the high weight.");
                lowWeight = low;
                highWeight = high;
                this.name = name;
            }

            public static bool IsValidRange(PatientWeight low, PatientWeight high)
            {
                bool isValid = false;

                // Both ends null or zero means an unbounded range, which is always valid.
                if ((low == null || low.IsNull) && (high == null || high.IsNull))
                    return true;

                // A zero low passes the first test, and a zero high means "no upper bound". For
                // example, (5 kg, 0) is valid, and so is (2 kg, 10 kg). A null on only one side is
                // rejected.
                if (low != null && high != null &&
                   (low.Amount.Equals(new decimal(0.0)) || !low.IsNull) &&
                   (high.Amount == decimal.Zero || low.ToMeasuredAmount().IsLessThanOrEqualTo(high.ToMeasuredAmount())))
                    isValid = true;

                return isValid;
            }

        #endregion

        #region Properties

            /// <summary>
            /// Gets the high weight in the weight range.
            /// </summary>
            public PatientWeight HighWeight 
            { 
                get 
                {
                    return highWeight; 
                } 
            }

            /// <summary>
            /// Gets the low weight in the weight range.
            /// </summary>
            public PatientWeight LowWeight 
            {
                get
                {
                    return lowWeight;
                }

            }

            public string Name { get { return name; } }

        #endregion

        #region Methods

            /// <summary>
            /// Determines if a patient weight is valid within the range.
            /// If the low range and the high range are both null - will return true.
            /// If the low range is populated and the high range is not - will return true if the passed in weight is greater than or equal to the low range.
            /// If the low range is not populated and the high range is populated - will return true if the passed in weight is less than or equal to the passed in weight.
            /// If both are populated - will return true if the passed in weight is greater than or equal to the low range and less than or equal to the high range.
            /// </summary>
            public bool Contains(PatientWeight other)
            {
                // A missing or zero weight only matches ranges with no lower bound.
                if (other == null || other.IsNull) return LowWeight == null || LowWeight.IsNull || LowWeight.Amount == decimal.Zero;
                // A range built with a null on one side throws from here on.
                if ((LowWeight == null || LowWeight.IsNull) && (HighWeight == null || HighWeight.IsNull)) return true;

                // Both ends are inclusive, and a zero high drops the upper check. For example, a 5
                // kg weight is in (5 kg, 10 kg) and in (5 kg, 0).
                if (LowWeight.ToMeasuredAmount().IsLessThanOrEqualTo(other.ToMeasuredAmount()))
                    if (HighWeight.Amount == 0.0m || other.ToMeasuredAmount().IsLessThanOrEqualTo(HighWeight.ToMeasuredAmount()))
                        return true;

                return false;
            }


            /// <summary>
            /// Returns a String representation of the Weight Range.
            /// </summary>
            public override string ToString()
            {
                if (UnBounded) return string.Format("A Patient's Weight is not applicable.");
                else if (HighWeight.Amount == decimal.Zero) return string.Format("A Patient Weight of at least {0}.", LowWeight.ToMeasuredAmount());
                else return string.Format("A Patient Weight Range from {0} to {1}", LowWeight.ToMeasuredAmount(), HighWeight.ToMeasuredAmount());
            }

            /// <summary>
            /// Indicates whether this instance matches all weights.
            /// </summary>
            public bool UnBounded
            {
                get
                {
                    // Compares in grams so that a zero in any unit counts as unbounded.
                    return  (LowWeight == null || LowWeight.PatientWeightinGrams == decimal.Zero) && (HighWeight == null || HighWeight.PatientWeightinGrams == decimal.Zero);
                }
            }

            public bool Equals(PatientWeightRange other)
            {
                if (other == null) return false;
                // Equivalent is used here rather than Equals, so 1 kg and 1000 g ends compare as
                // equal; null ends match only null ends.
                return (LowWeight == null ? other.LowWeight == null : other.LowWeight != null && other.LowWeight.ToMeasuredAmount().Equivalent(LowWeight.ToMeasuredAmount()))
                    && (HighWeight == null ? other.HighWeight == null : other.HighWeight != null && other.HighWeight.ToMeasuredAmount().Equivalent(HighWeight.ToMeasuredAmount()));
            }

        #endregion
    }
}
