using System;
using System.Globalization;
using System.Security.Permissions;

using BrimeDex.APIShared.Content;

namespace BrimeDex.APIShared
{
	/// <summary>
	/// Represents a numeric amount with attributes.
	/// </summary>
	[Serializable]
	public sealed class MeasuredAmount: IComparable, IComparable<MeasuredAmount>
	{
		private readonly decimal amount;
		private readonly UnitOfMeasure uom;
		/// <summary>
		/// This cache is not serialized, so it is recomputed after deserialization.
		/// </summary>
		[NonSerialized]
		private long absoluteAmount;

		/// <summary>
		/// This function converts amount 'amount' in unit 'amountUOM' to the unit of measure 'convertTo'.
		/// </summary>
		private static decimal Convert(decimal amount, UnitOfMeasure from, UnitOfMeasure to)
		{
			// A zero ratio means neither unit converts to the other.
			decimal tzRatio = 0.0m;

			if (from.IsConvertible(to))
			{
				tzRatio = from.Convert(to);
			}
			else
			if (to.IsConvertible(from))
			{
				tzRatio = decimal.Divide(1.0m, to.Convert(from));
			}

			if (tzRatio.CompareTo(0.0m) == 0)
			{
				// decimal.MinValue is the "no conversion" sentinel that CompareTo and Round test
				// for.
				return decimal.MinValue;
			}

			// For example, an amount of 2 with a ratio of 1000 gives 2000, always rounded to 6
			// decimals.
			return decimal.Round(decimal.Multiply(amount, tzRatio), 6);
		}

		/// <summary>
		/// Convenience method for determining if the reference unit is convertable to the given unit.
		/// It will also evaluate the result to the maximum digit that produces a clinical value.
		/// </summary>
		/// <param name="uom">Unit of measure to check convertibility</param>
		/// <returns>Indicates that unit of measure can be converted to the reference unit.</returns>
		public bool IsConvertibleResultingInClinicalValue(UnitOfMeasure uom)
		{
			// Only true when this unit converts to uom and a nonzero amount stays nonzero at 5
			// decimals after conversion; a zero amount always passes.
			if (uom == null || !this.Unit.IsConvertible(uom))
				return false;

			bool trouble = true;
			try
			{
				// Ensure that a value exists, not zero, after conversion	
				return (this.Amount.Equals(decimal.Zero) || !Math.Round(this.Convert(uom, 28).Amount, 5).Equals(0.0m));
			}
			catch (ArgumentOutOfRangeException)
			{
				// A conversion that throws counts as not convertible, so the method returns false
				// instead of throwing.
				trouble = false;
			}
			catch (OverflowException)
			{
				trouble = false;
			}
			return trouble;
		}

		/// <summary>
		/// Answers whether the a decimal number is a whole number or not.
		/// </summary>
		private static bool isWholeNumber(decimal amount)
		{
			return amount.Equals(decimal.Truncate(amount));
		}

		/// <summary>
		/// Indicates the variance that exists between the source and target MeasuredAmounts.
		/// NOTE: In the event that the MeasuredAmounts being compared are of incompatible units,
		/// decimal.MaxValue will be returned. A negative value is returned when the source amount is
		/// greater then the target amount. A positive value is returned when the source amount is less
		/// then the target amount.
		/// </summary>
		/// <param name="other">The target MeasuredAmount.</param>
		/// <param name="digits">The number of digits to round the value to.</param>
		/// <returns>The comparative variance that exists between the source and target MeasuredAmounts.</returns>
		public decimal Variance(MeasuredAmount other, int digits = 28)
		{
			// decimal.MaxValue doubles as the "incompatible" result, so callers cannot tell it
			// from a real huge variance.
			if (other == null || !this.Unit.IsConvertible(other.Unit))
			{
				return decimal.MaxValue;
			}

			other = other.Convert(this.Unit, digits);

			if (other.Amount == this.Amount)
			{
				return decimal.Zero;
			}

			decimal variance = decimal.Zero;

			try
			{
				variance = this.Amount - other.Amount;
			}
			catch (Exception)
			{
				return decimal.MaxValue;
			}

			try
			{
				// The result is (other - this) / this. For example, this = 10 and other = 12 gives
				// -2 / -10 = 0.2, while other = 8 gives -0.2.
				return Math.Round(decimal.Divide(variance,
					decimal.Multiply(-1.0m, this.Amount)), digits);
			}
			catch (DivideByZeroException)
			{
				// A zero source amount cannot be a denominator, so the sign of the difference
				// picks the extreme value: a smaller source, a negative difference, gives MaxValue.
				return (variance < decimal.Zero ? decimal.MaxValue : decimal.MinValue);
			}
			catch (OverflowException)
			{
				return (variance < decimal.Zero ? decimal.MaxValue : decimal.MinValue);
			}
		}

		/// <summary>
		/// Create a MeasuredAmount 
		/// </summary>
		/// <param name="value">Value to create measured amount.</param>
		/// <param name="unitOfMeasure">The measured amount type.</param>
		public MeasuredAmount(decimal value, UnitOfMeasure unitOfMeasure)
		{
			this.amount = value;
			// The unit is never null, because this is the only constructor; GetHashCode and the
			// conversions rely on that.
			this.uom = unitOfMeasure
				?? throw new ArgumentNullException(
					"The unit of measure cannot be null");
		}

		/// <summary>
		/// Returns true if value is a whole number.
		/// </summary>
		public bool IsWholeNumber
		{
			get { return isWholeNumber(this.amount); }
		}

		/// <summary>
		/// Returns The measured amount. 
		/// </summary>
		public decimal Amount
		{
			get { return this.amount; }
		}

		/// <summary>
		/// Returns a long integer that represents the amount converted to the comparison unit.
		/// The absolute value is intended to be an aid in comparing measured amounts for sorting.
		/// Note:  This number may or may not have clinical relevance by itself without context.  It is properly considered a unit-relative value.
		/// </summary>
		public long AbsoluteAmount
		{
			get
			{
				// Zero means "not computed yet", so an amount that really converts to 0 is
				// recomputed on every call.
				if (this.absoluteAmount != 0) return this.absoluteAmount;

				var tz = this.uom.Convert(this.uom.GetComparisonUnit());

				this.absoluteAmount = DecimalUtilities.ConvertDecimalToLong(decimal.Multiply(this.amount, tz));
				return this.absoluteAmount;
			}
		}

		/// <summary>
		/// Returns the number of significant digits.
		/// </summary>
		public int GetSignificantDigits()
		{
			return GetSignificantDigits(6);
		}

		/// <summary>
		/// Returns the number of significant digits.
		/// </summary>
		public int GetSignificantDigits(int limit)
		{
			return DecimalUtilities.GetSignificantDigits(this.amount, limit);
		}

		/// <summary>
		/// Returns the unit of measure. Will be null if this is a textual result that
		/// should not be displayed as a measured amount (such as 'zero', '5-10', etc)
		/// </summary>
		public UnitOfMeasure Unit
		{
			get { return this.uom; }
		}

		/// <summary>
		/// Returns the singular or plural description depending on the value of 'amount'.
		/// Returns the empty string if 'uom' is 'null'
		/// </summary>
		public string UnitDescription()
		{
			return UnitDescription(null);
		}

		/// <summary>
		/// Returns the singular or plural description depending on the value of 'amount'.
		/// Returns the empty string if 'uom' is 'null'
		/// </summary>
		public string UnitDescription(MultistringPreference preference)
		{
			if (this.uom == null)
			{
				return String.Empty;
			}

			// Every amount other than exactly 1 uses the plural, including 0 and 0.5.
			if (!this.Amount.Equals(1.0m))
			{
				return this.Unit.Description.GetPlural(preference);
			}

			return this.Unit.Description.GetSingular(preference);
		}

		/// <summary>
		/// Overrides the equal comparator to compare amount and uom.
		/// </summary>
		/// <param name="obj">The object that you are checking equality with</param>
		/// <returns>Indicator that the two measuredAmounts are equal.</returns>
		public override bool Equals(object obj)
		{
			return Equals(obj as MeasuredAmount);
		}

		/// <summary>
		/// Indicates whether the specified parameter is equal to the measured amounts.
		/// </summary>
		/// <param name="item">Object to assess reference equality to.</param>
		/// <returns>Bool indicating reference equality has occurred.</returns>
		public bool Equals(MeasuredAmount item)
		{
			// This is exact equality: 1000 of one unit and 1 of an equivalent unit are not Equal;
			// use Equivalent for that.
			if (item != null)
				return this.Amount.Equals(item.Amount)
					&& this.Unit.Equals(item.Unit);

			return false;
		}

		/// <summary>
		/// Checks to see if the amount and type passed in on the incoming measure amount
		/// is equivalent to the amount and type as this measure amount 
		/// </summary>
		/// <param name="other">The MeasuredAmout that you are checking for equivalence</param>
		/// <param name="digits"></param>
		/// <returns>Indicator that the amounts are equal</returns>
		public bool Equivalent(MeasuredAmount other, int digits = 28)
		{
			// The other amount is converted to this unit before both are rounded to digits.
			return
				other != null
				&& IsComparable(other)
				&& Math.Round(this.amount, digits) == Math.Round(other.Convert(this.Unit).amount, digits);
		}

		/// <summary>
		/// Indicates whether a specified MeasuredAmount is equal to the target.
		/// </summary>
		/// <param name="other">The source MeasuredAmount</param>
		/// <param name="digits"></param>
		/// <returns></returns>
		public bool IsEqualTo(MeasuredAmount other, int digits = 28)
		{
			return other != null && Equivalent(other, digits);
		}

		/// <summary>
		/// Indicates whether the MeasuredAmount is greater then
		/// the target MeasuredAmount.
		/// </summary>
		/// <param name="other">The source MeasuredAmount</param>
		/// <param name="digits"></param>
		/// <returns>A bool indicating greater then.</returns>
		public bool IsGreaterThan(MeasuredAmount other, int digits = 28)
		{
			if (other == null)
			{
				return false;
			}

			if (IsComparable(other))
			{
				// Ensure source and target amounts are in their comparison units.
				var source = this.ConvertToComparisonUnit();
				other = other.ConvertToComparisonUnit();

				// Both sides are moved to comparison units first, then the source is converted to
				// the other's unit, so the rounding at digits happens in a common unit.
				return Math.Round(source.Convert(other.Unit).Amount, digits)
					> Math.Round(other.Amount, digits);
			}

			return false;
		}

		/// <summary>
		/// Indicates whether the MeasuredAmount is less then
		/// the target MeasuredAmount.
		/// </summary>
		/// <param name="other">The source MeasuredAmount</param>
		/// <param name="digits"></param>
		/// <returns></returns>
		public bool IsLessThan(MeasuredAmount other, int digits = 28)
		{
			if (other == null)
			{
				return false;
			}

			if (IsComparable(other))
			{
				// Ensure source and target amounts are in their comparison units.
				var source = this.ConvertToComparisonUnit();
				other = other.ConvertToComparisonUnit();

				return Math.Round(source.Convert(other.Unit).Amount, digits)
					< Math.Round(other.Amount, digits);
			}

			return false;
		}

		/// <summary>
		/// Indicates whether a specified MeasuredAmount is less then or equal to the target.
		/// </summary>
		/// <param name="other">The source MeasuredAmount</param>
		/// <param name="digits"></param>
		/// <returns></returns>
		public bool IsLessThanOrEqualTo(MeasuredAmount other, int digits = 28)
		{
			// Strict comparison and equivalence both return false for incomparable units, so this
			// is false then as well.
			return other != null && (IsLessThan(other, digits) || Equivalent(other, digits));
		}

		/// <summary>
		/// Indicates whether a specified MeasuredAmount is greater then or equal to the target.
		/// </summary>
		/// <param name="other">The source MeasuredAmount</param>
		/// <param name="digits"></param>
		/// <returns></returns>
		public bool IsGreaterThanOrEqualTo(MeasuredAmount other, int digits = 28)
		{
			return other != null &&
				(IsGreaterThan(other, digits) || Equivalent(other, digits));
		}

		/// <summary>
		/// Indicates whether the two source MeasuredAmounts are of compatible types for
		/// comparison.
		/// </summary>
		/// <param name="other">Target measured amount.</param>
		/// <returns>bool indicating compability.</returns>
		public bool IsComparable(MeasuredAmount other)
		{
			return other != null
				&& this.IsConvertibleResultingInClinicalValue(other.Unit)
				&& other.IsConvertibleResultingInClinicalValue(this.Unit);
		}

		/// <summary>
		/// Hash function for localized largest type.
		/// </summary>
		/// <returns>hash</returns>
		public override int GetHashCode()
		{
			// Equal values give equal hashes, because Equals compares the same two fields.
			return this.amount.GetHashCode() ^ this.uom.GetHashCode();
		}

		/// <summary>
		/// Returns the value of the object as a string
		/// </summary>
		public override string ToString()
		{
			return ToString(Multistring.GlobalPreference);
		}

		/// <summary>
		/// Returns the value of the measured amount as a string.
		/// </summary>
		/// <param name="preference">The multistring preference.</param>
		/// <returns>Returns a string of the measure amount object.</returns>
		public string ToString(MultistringPreference preference)
		{
			object[] args = {
					DecimalUtilities.FormatForDisplay(this.Amount),
					this.UnitDescription(preference)
				};
			return String.Format(CultureInfo.CurrentCulture,
		        Utils.GetResourceMessageString("MeasuredAmount_ToString"), args);
		}

		/// <summary>
		///     This method compares this MeasuredAmount with another MeasuredAmount for ordering.
		///
		///		This method converts the source and target MeasuredAmounts to the appropriate level
		///		of comparison resolution and returns the result in a decimal value.
		/// </summary>
		public int CompareTo(MeasuredAmount other)
		{
			if (other == null)
			{
				return 1;
			}

			// Lets convet the source and the target to a resolution.
			decimal convertedComparator = Convert(amount, this.uom, other.uom);

			// Is the resolve 'unavailable' value? If so lets use the
			// object level comparison instead.
			if (decimal.MinValue == convertedComparator)
			{
				// Incompatible units are ordered by unit alone, which keeps sorting total.
				return this.Unit.CompareTo(other.Unit);
			}

			// Lets compare the Amounts in the same scalers.
			int comparison = convertedComparator.CompareTo(other.Amount);

			// Is the returned comparison for amount 0 (both the same)? If so lets
			// see if the 'unit of measure' is the same. If they are not, then lets
			// order using them instead.
			if (comparison == 0)
			{
				// Equal amounts are tie-broken by unit type instead of being reported as 0.
				return this.Unit.CompareToByUnitType(other.Unit);
			}

			// Let's finally return the comparision.
			return comparison;
		}

		/// <summary>
		///     This method compares this MeasuredAmount with another MeasuredAmount for ordering.
		///
		///		This method converts the source and target MeasuredAmounts to the appropriate level
		///		of comparison resolution and returns the result in a decimal value.
		/// </summary>
		public int CompareTo(object obj)
		{
			return CompareTo(obj as MeasuredAmount);
		}

		/// <summary>
		/// Return the measured amount rounded off to the closest measure amount
		/// increment. The returned amount is the measured amount nearest that uom type.
		/// </summary>
		/// <param name="increment">The measured amount the increment with the uom to round off toS</param>
		public MeasuredAmount Round(MeasuredAmount increment)
		{
			if (increment == null)
				return this;

			// The result is expressed in the increment's unit, not this amount's unit.
			decimal resultCompose = Convert(this.amount, this.uom, increment.uom);

			// This constructed value equals decimal.MinValue, the sentinel returned when the units
			// cannot be converted; the amount is then returned unrounded.
			if (new decimal(-1, -1, -1, true, 0) == resultCompose)
				return this;

			// For example, 7.4 with an increment of 2.5 gives 2.96 increments;
			// DecimalUtilities.Round sets the count, which is multiplied back by 2.5. A zero
			// increment amount throws DivideByZeroException.
			resultCompose = decimal.Divide(resultCompose, increment.amount);
			resultCompose = decimal.Multiply(DecimalUtilities.Round(resultCompose), increment.amount);

			return new MeasuredAmount(resultCompose, increment.Unit);            
		}

		/// <summary>
		/// Determines if this measured amount is evenly divible by the input measured amount.
		/// // NOTE: Will return true if this measured amount is not the same unit as the
		/// // passed measured amount are comparable. Otherwise the result will be false.
		/// </summary>
		/// <param name="input">MeasuredAmount. The Measured amount that is the denominator to test for even divisibility.</param>
		/// <returns>Bool indication results of comparison.</returns>
		public bool IsEvenlyDivisibleBy(MeasuredAmount input)
		{
			if (input == null)
			{
				return false;
			}
			// Lets check to see if we have any non convertable units
			// in the mix.
			if (this.uom.Equals(input.uom))
			{
				// With the same unit no conversion is needed; a zero input amount throws
				// DivideByZeroException here.
				return isWholeNumber(decimal.Divide(this.amount, input.amount));
			}

			try
			{
				// Both directions are tried, because either conversion may land on a whole
				// quotient while the other leaves a rounding residue.
				var convertedMeasure = input.Convert(this.Unit);

				if (isWholeNumber(decimal.Divide(this.amount, convertedMeasure.amount)))
					return true;

				// We have to convert this measure to the designated measure ...
				return isWholeNumber(decimal.Divide(this.Convert(input.Unit)
					.amount, input.amount));
			}
			catch (NotSupportedException)
			{
				
			}

			// Only NotSupportedException is turned into false; range and overflow errors from
			// Convert propagate.
			return false;
		}

		/// <summary>
		/// Returns the MeasuredAmount computed via multiplcation with the input value.
		/// </summary>
		/// <param name="factor">The decimal to use to multiply the measured amount</param>
		public MeasuredAmount Multiply(decimal factor)
		{
			// we must return an object with the same precision for the end result.
			if (factor.CompareTo(decimal.One) == 0)
				return this;

			var returnValue = new MeasuredAmount(decimal.Multiply(this.amount, factor), this.uom);

			// Ensure that the returned amounts are converted to the comparison unit and that
			// they have the desired precision (unconverted values can yield a wide precision range).
			if (returnValue.IsWholeNumber)
			{
				// A whole result stays in the original unit; only fractional results are moved to
				// the comparison unit.
				return returnValue;
			}

			var cvtCompratorResult = returnValue.ConvertToComparisonUnit();

			// An unchanged amount means the comparison-unit conversion had no effect, so the
			// original unit is kept.
			if (returnValue.amount.CompareTo(cvtCompratorResult.amount) == 0)
				return returnValue; // The comparator conversion did not work.

			return cvtCompratorResult;
		}


		/// <summary>
		/// Convert the MeasuredAmout from its current unit to the unit requested. 
		/// </summary>
		/// <param name="to">The unit to convert the measured amount to.</param>
		/// <param name="digits">The number of decimal places to round the result.</param>  
		///
		/// <exception cref="NotSupportedException">The current unit is a null reference.</exception>
		/// <exception cref="ArgumentOutOfRangeException">The conversion ratio is not valid.</exception>
		/// <exception cref="OverflowException">The conversion ratio exceeds the limits of the Decimal type.</exception>
		public MeasuredAmount Convert(UnitOfMeasure to, int digits = 28)
		{
			decimal resultCompose = decimal.Zero;
			UnitOfMeasure fromUnit = this.Unit;

			if (fromUnit == null)
			{
				throw new NotSupportedException(Utils.GetResourceMessageString("MeasuredAmount_convertNullUnit"));
			}

			if (to == null || fromUnit.Equals(to))
			{
				// Same or null target returns this unrounded; digits is ignored in that case.
				return this;
			}

			// Determine the appropriate source to target unit resulting conversion ratio.
			var toFromRatio = to.ConversionRatio(this.Unit);
			var fromToRatio = this.Unit.ConversionRatio(to);

			// Convert unit of measure to whole number, unless target value is not
			// evenly divisible.
			if (toFromRatio != decimal.Zero && ((toFromRatio % decimal.One) == decimal.Zero) && (fromToRatio % decimal.One) != decimal.Zero)
			{
				resultCompose = decimal.Multiply(this.amount, decimal.Divide(1.0m, toFromRatio));
			}
			else
			{
				// Check to see if the numbers have been converted already, if so we can handle them as a
				// whole number.
				if (toFromRatio != decimal.Zero && (toFromRatio == Math.Round(toFromRatio, 5))
					&& (fromToRatio % decimal.One!= decimal.Zero))
				{
					resultCompose = decimal.Multiply(this.amount, decimal.Divide(1.0m, toFromRatio));
				}
				else
				{
					resultCompose = decimal.Multiply(this.amount, fromUnit.Convert(to));
				}
			}

			// Almost got closer to the number, but a fraction is showing up. Lets flag it.
			if (0.0m != this.Amount && 0.0m == resultCompose)
			{
				throw new ArgumentOutOfRangeException(
					String.Format("The conversion of {0} to {1} exceeds the limits of this data type.",
					this, to));
			}

			return new MeasuredAmount(Math.Round(resultCompose, digits), to);
		}

		/// <summary>
		/// Indicates the amount and unit of measure should be in an available 'comparison' mode.
		/// NOTE: In the event that the amount has a comparable standard, the amount will be converted to that standard,
		/// otherwise the source amount will be returned.
		/// </summary>
		/// <returns>A measured amount that stands for comparison evaluation</returns>
		public MeasuredAmount ConvertToComparisonUnit()
		{
			// The conversion happens only when it keeps a nonzero value; otherwise the amount
			// stays in its own unit.
			if (this.IsConvertibleResultingInClinicalValue(this.uom.GetComparisonUnit()))
			{
				return Convert(this.uom.GetComparisonUnit());
			}

			return this;
		}

		/// <summary>
		///  Applies the patient parameter to the measured amount where it is be required.
		///  NOTE: If the measured amount doest not require a patient parameter, it will return
		///  the measured amount as is.
		/// </summary>
		/// <param name="item">The patient parameter to apply.</param>
		/// <param name="digits">int Number of digits to round the result to.</param>
		public MeasuredAmount ApplyPatientParameter(IPatientParameter item, int digits = 28)
		{
			if (item == null)
			{
				return this;
			}

			IPatientParameter[] parametersToApply = { item };

			return ApplyPatientParameter(parametersToApply, digits);
		}

		/// <summary>
		/// Applies the patient parameter to the measured amount where it is be required.
		/// NOTE: If the measured amount doest not require a patient parameter, it will return
		/// the measured amount as is.
		/// </summary>
		/// <param name="parameters">The patient parameter array to appy</param>
		/// <param name="digits">int Number of digits to round the result to.</param>
		public MeasuredAmount ApplyPatientParameter(IPatientParameter[] parameters, int digits = 28)
		{
			if (parameters == null)
			{
				return this;
			}

			// The units' own flag decides; an amount whose unit needs no parameter is returned
			// unchanged whatever is passed.
			if (!this.uom.IsPatientParameterRequired)
			{
				return this;
			}

			PatientBodySurfaceArea patientBodySurface = null;
			PatientWeight patientWeight = null;

			// The first matching parameter is applied and the rest are ignored; null elements
			// never match.
			foreach (IPatientParameter param in parameters)
			{
				// Body surface size?
				if (param is PatientBodySurfaceArea && (this.Unit.RequiredPatientParameterCode == 2
							|| this.Unit.RequiredPatientParameterCode == 5))
				{
					patientBodySurface = (PatientBodySurfaceArea)param;
					return applyPatientParameter(patientBodySurface, digits);
				}
				else if (param is PatientWeight && this.Unit.RequiredPatientParameterCode == 1)
				{
					patientWeight = (PatientWeight)param;
					return applyPatientParameter(patientWeight, digits);
				}
			}
			return this;
		}


		#region private methods
		/// <summary>
		/// Conditionally applies the PatientBodySurfaceArea item to this MeasuredAmount depending on the IsPatientParameterRequired flag.
		/// </summary>
		/// <param name="patientBSA">PatientBodySurfaceArea</param>
		/// <exception cref="NotSupportedException">Patient BSA not convertible to meter squared.</exception>
		private MeasuredAmount applyPatientParameter(PatientBodySurfaceArea patientBSA, int digits)
		{
			if (this.Unit.IsPatientParameterRequired)
			{
				string[] noHookupArgs = { };
	
				if (this.Unit.PatientParameter.Equals(UnitOfMeasure.MeterSquared))
				{
					if (!patientBSA.Unit.IsConvertible(UnitOfMeasure.MeterSquared))
					{
						throw new NotSupportedException(string.Format(CultureInfo.CurrentCulture,
							Utils.GetResourceMessageString("MeasuredAmount_applyPatientParameterBSA"), noHookupArgs));
					}
	
					if (!patientBSA.Unit.Equals(UnitOfMeasure.MeterSquared))
					{
						// A BSA in another area unit is converted to square meters and applied
						// through one more call.
						return (applyPatientParameter(new PatientBodySurfaceArea(
							patientBSA.ToMeasuredAmount().Convert(UnitOfMeasure.MeterSquared).Amount,
							UnitOfMeasure.MeterSquared), digits));
					}
	
					// Apply the patient BSA with the 'multiply' operator.
					return new MeasuredAmount(Math.Round(decimal.Multiply(patientBSA.Amount, this.Amount), digits),
						this.uom.ParameterIncorporatedUnit);
				}
				
				// For this parameter the dose is scaled by BSA / 1.73. For example, 10 with a BSA
				// of 0.865 m² gives 5.
				if (this.Unit.PatientParameter.Equals(UnitOfMeasure.OnePoint73Squared))
				{
	
					if (!patientBSA.Unit.IsConvertible(UnitOfMeasure.MeterSquared))
					{
						throw new NotSupportedException(string.Format(CultureInfo.CurrentCulture,
							Utils.GetResourceMessageString("MeasuredAmount_applyPatientParameterBSA"), noHookupArgs));
					}
	
					if (!patientBSA.Unit.Equals(UnitOfMeasure.MeterSquared))
					{
						return (applyPatientParameter(new PatientBodySurfaceArea(
							patientBSA.ToMeasuredAmount().Convert(UnitOfMeasure.MeterSquared).Amount,
							UnitOfMeasure.MeterSquared), digits));
					}
	
					// Apply the corrected BSA with the 'multiply' operator.
					return new MeasuredAmount(Math.Round(decimal.Multiply(
						decimal.Divide(patientBSA.Amount, new decimal(1.73)), this.Amount), digits),
						this.uom.ParameterIncorporatedUnit);
				}
			}
			// A parameter other than MeterSquared or OnePoint73Squared leaves the amount
			// unchanged.
			return this;
		}

		/// <summary>
		/// Conditionally applies the PatientWeight item to this MeasuredAmount depending on the IsPatientParameterRequired flag.
		/// </summary>
		/// <param name="patientWeight">PatientWeight</param>
		/// <exception cref="NotSupportedException">If unable to convert.</exception>

		private MeasuredAmount applyPatientParameter(PatientWeight patientWeight, int digits)
		{
			UnitOfMeasure parameterUnit = UnitOfMeasure.Kilogram;

			if (this.Unit.RequiredPatientParameterCode == 1)
			{
				string[] noHookupArgs = { };

				if (!patientWeight.Unit.IsConvertible(UnitOfMeasure.Kilogram))
				{
					throw new NotSupportedException(string.Format(CultureInfo.CurrentCulture,
						Utils.GetResourceMessageString("MeasuredAmount_applyPatientParameterWeight"), noHookupArgs));
				}

				if (!patientWeight.Unit.Equals(UnitOfMeasure.Kilogram))
				{
					// The weight is converted to kilograms first. For example, 70000 grams becomes
					// 70 kg, and 70 × 2 gives 140 in the parameter-incorporated unit.
					return new MeasuredAmount(Math.Round(decimal.Multiply(patientWeight.ToMeasuredAmount().Convert(parameterUnit).Amount, 
						this.Amount), digits), this.uom.ParameterIncorporatedUnit);
				}

				// Apply the patient weight with the 'multiply' operator.
				return new MeasuredAmount(Math.Round(decimal.Multiply(patientWeight.Amount, this.Amount), digits), this.uom.ParameterIncorporatedUnit);
			}
			return this;
		}
		#endregion
	}
}
