/*
 * Holds a patient's weight as a measured amount in any unit that converts to kilograms, and
 * reports it in kilograms or grams by converting on each read. The constructor and
 * GetValidUnitsOfMeasure both use IsValidUnitOfMeasure, so the units they accept are the same.
 * IsNull counts a zero amount as no weight.
 */
namespace BrimeDex.APIShared
{
    using System;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Patient's weight.
    /// </summary>
	[Serializable()]
	public sealed class PatientWeight : MeasuredAmountWrappedObject, IPatientParameter, System.IEquatable<PatientWeight>
	{       
        #region Constants

            private const string error_mustbeconvertibletokilogram = "Patient Weight must be convertible to kilogram!";
            private const string error_mustbegreaterthanzero = "Patient Weight must be greater than zero!";
                       
        #endregion

        #region Variables

            private static readonly Content.UnitOfMeasure baseunitofmeasure = Content.UnitOfMeasure.Kilogram;

        #endregion

        #region Constructors

            private void validate(decimal amount, Content.UnitOfMeasure uom)
            {
                // A null unit, or one that fails IsValidUnitOfMeasure, raises ArgumentException
                // before any amount check.
                if (uom == null || !IsValidUnitOfMeasure(uom)) throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, error_mustbeconvertibletokilogram));
                // Only negative amounts throw, so zero is accepted and later reads as null through
                // IsNull.
                if (amount < 0) throw new ArgumentOutOfRangeException(string.Format(CultureInfo.CurrentCulture, error_mustbegreaterthanzero, amount));
            }

            public PatientWeight(decimal amount, Content.UnitOfMeasure unit)
            {
                // Validation runs before measuredAmount is assigned, so an instance is never built
                // around a bad unit or a negative amount.
                validate(amount, unit);
                measuredAmount = new MeasuredAmount(amount, unit);
            }
        #endregion

        #region Properties

            /// <summary>
            /// Patient's weight in kilograms.
            /// </summary>
            public decimal PatientWeightinKilograms
            {
                get
                {
                    // Nothing is cached: each read converts the stored amount, whatever unit it
                    // was built with.
                    return ToMeasuredAmount().Convert(Content.UnitOfMeasure.Kilogram).Amount;
                }   
            }

            public bool IsNull
            {
                get
                {
                    // A zero amount in any unit is treated as null as well. PatientWeightRange
                    // uses a zero end to mean an open end.
                    return base.IsNull || Amount.Equals(new decimal(0.0));
                }
            }

            /// <summary>
            /// Patient's weight in grams.
            /// </summary>
            public decimal PatientWeightinGrams
            {
                get 
                {
                    return ToMeasuredAmount().Convert(Content.UnitOfMeasure.Gram).Amount;
                }
            }
        #endregion

        #region Methods

            /// <summary>
            /// Returns a String representation of the Weight.
            /// </summary>
            public override string ToString()
            {
                // Guards the case where the base value was never set, rather than formatting a
                // null amount.
                if (measuredAmount == null) return string.Format("A patient weight of null.");
                return string.Format("A patient weight of {0}.", ToMeasuredAmount());
            }


        /// <summary>
        /// Returns a collection of what Units of Measure can be used to store a patient's weight.
        /// </summary>
        public static Content.UnitOfMeasure[] GetValidUnitsOfMeasure()
        {
            var returnuoms = new System.Collections.Generic.List<Content.UnitOfMeasure>();
            // Every known unit is filtered with the same test the constructor uses.
            foreach (var uom in Content.UnitOfMeasure.GetAll())
            {
                if (IsValidUnitOfMeasure(uom)) returnuoms.Add(uom);
            }

            return returnuoms.ToArray();
        }

        /// <summary>
        /// Determines if a passed in UOM is a valid one to store a patient's weight in.
        /// </summary>
        public static bool IsValidUnitOfMeasure(Content.UnitOfMeasure uom)
        {
            // A unit that needs a patient parameter is excluded even when it converts to
            // kilograms.
            return uom != null && uom.IsConvertible(baseunitofmeasure) && !uom.IsPatientParameterRequired;
        }

            public bool Equals(PatientWeight other)
            {
                // Compares the measured amounts with Equals, not the Equivalent test that
                // PatientWeightRange uses for its ends.
                return other != null && other.ToMeasuredAmount().Equals(this.ToMeasuredAmount());
            }
        #endregion
    }
}
