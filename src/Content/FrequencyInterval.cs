using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;

namespace BrimeDex.APIShared.Content
{
	/// <summary> A frequency/interval of doses.</summary>
	/// <remarks>
	/// <para>See also <see cref="Frequency">Frequency</see> and <see cref="Interval">Interval</see>.
	/// </para>
	/// <para>The frequency amount is the number of occurrences of doses in the specified interval.
	/// A range of frequencies is represented here using two values:
	/// the <c>FrequencyAmount</c> and the <c>FrequencyAmountUpper</c>.
	/// To represent the minimum and maximum values in this range,
	/// the value in the FrequencyAmount field is less than or equal to the
	/// value in the FrequencyAmountUpper field.</para>
	/// <para>The interval amount is the time period for which the
	/// number of occurrences is to be counted.
	/// It is a <c>MeasuredAmount</c> object representing a quantity and a unit of measure,
	/// such as 4 days, 2 minutes, or 27 mg.
	/// A range of interval amounts is represented here using two values:
	/// the <c>IntervalAmount</c> and the <c>IntervalAmountUpper</c>.
	/// When a range is specified,
	/// the value in the IntervalAmount field is less than or equal to the
	/// value in the IntervalAmountUpper field.</para>
	/// <para>An example of a single frequency/interval is 4 times (frequency) per 3 days (interval).</para>
	/// <para>An example of a range of frequency/interval is 1 to 2 times (frequency) in 1 day (interval).</para>
	/// <para>Another way to refer to an interval of one is as a "unit dose".
	/// An example of the familiar dosing expression using the unit dose concept is,
	/// "3 times a day" expressed as 3 times per dose.
	/// Having an interval of one, a unit dose, is what gives the
	/// Sig (possible abbreviation for "signa" in Latin) and MedicationDose their names.  </para>
	/// <para>Multiple sources of information about medication usage
	/// (e.g., prescription Sigs, CPOE Orders, GALRITIX Monographs) and within a source of information
	/// (e.g., different parts of a monograph) use various means for denoting frequency/interval.
	/// Therefore, the FREQUENCY_INTERVAL file includes all of the valid frequencies and intervals
	/// as represented within GALRITIX content and may be found in all
	/// API(s) that are offered by GALRITIX regardless of centricity
	/// (i.e., this file is found in both the MedRx and RCM APIs.
	/// Furthermore though, much of the content within the descriptions themselves may be of
	/// interest only to MedRx.</para>
	/// <para><list type="bullet">
	/// <listheader><term>Relationships:</term></listheader>
	/// <item>Every <c>FrequencyInterval</c> has an <c>AlternativeExpression</c>.
	/// A 1;1 denormalization. The FrequencyInterval and its alternative expression essentially
	/// represent the MedicationDose concept in its two forms: a unit dose
	/// and a multi-dose dosing frequency.	The alternative
	/// expression has been pre-established by the GALRITIX (i.e., this is NOT a dynamic calculated relationship.</item>
	///	</list></para>
	/// </remarks>
	[ Serializable ]
	public sealed class FrequencyInterval : CodeDescription, IComparable<FrequencyInterval>
	{

		#region private instance variables

		/// <summary>
		/// Lower end of the doses-per-interval range; never greater than freqAmountUpper when the
		/// row is a range, and equal to it for a single frequency.
		/// </summary>
		private int freqAmount;
		private int freqAmountUpper;
		private MeasuredAmount intervalAmount;
		private MeasuredAmount intervalAmountUpper;
		/// <summary>
		/// Always holds a value in days, so CompareToByDosesPerDay can compare any two instances
		/// without converting units.
		/// </summary>
		private MeasuredAmount dosesPerDay;
		private UnivID alternateExpressionID;
		private string sigCode;

		#endregion

		#region create frequencyinterval

		/// <summary>
		/// Builds an instance from a code and description alone; the amount fields stay at their
		/// defaults (0 and null).
		/// </summary>
		private FrequencyInterval(string sigcode, string description)
									: base(new UnivID(UnivIDDomain.GALRITIX,
													  UnividType, sigcode),
										   new Multistring(description))
		{
		}

		#endregion

		#region static variable declarations and methods

		/// <summary>
		/// The UnivIDType of FrequencyInterval.  This type is registered to UnivIDDomain.GALRITIX.
		/// </summary>
		/// <see cref="UnivIDType.Register">UnivIDType.Register</see>
		public static UnivIDType UnividType
		{
			get;
			internal set;
		}

		/// <summary>
		/// Returns a FrequencyInterval that represents an GALRITIX quantity of Once.
		/// </summary>
		public static FrequencyInterval Once
		{
			get;
			internal set;
		}

		/// <summary>
		/// Returns a FrequencyInterval that represents an GALRITIX quantity of per package
		/// instructions.
		/// </summary>
		public static FrequencyInterval PerPackageInstructions
		{
			get;
			internal set;
		}

		/// <summary>
		/// The type is registered and the required rows are loaded the first time the class is
		/// touched, so Once and PerPackageInstructions are ready before any static member is read.
		/// </summary>
		static FrequencyInterval()
		{
			init();
		}

		private static void init()
		{
			// Registration has to come before the UnivID lookups below, which resolve through the
			// factory registered here.
			UnividType = UnivIDType.Register("FREQINT", "Frequency/Interval",
											 new Factory(), true);
			Cache.Register(UnividType, new MyCache());
			try
			{
				// The ids 63 and 97 must exist in the loaded table; a missing one ends type
				// initialization with the RowNotInTableException below.
				Once = new UnivID(UnivIDDomain.GALRITIX, UnividType, 63).GetInstanceX() as FrequencyInterval;
				PerPackageInstructions = new UnivID(UnivIDDomain.GALRITIX, UnividType, 97).GetInstanceX() as FrequencyInterval;
			}
			catch (IDNotFoundException e)
			{
				throw new RowNotInTableException("It appears that galritix_frequency_interval is empty or missing a key value. The frequency interval of "
						+ e.UnivID + " is required for this application!", e);
			}
		}


		#endregion

		#region create frequencyinterval from datarow

		/// <summary>
		/// Fields are read by column position (see the FLD_ constants), so the load query must
		/// return its columns in exactly that order.
		/// </summary>
		private FrequencyInterval(DataRow row)
			: base(new UnivID(UnivIDDomain.GALRITIX, UnividType,
							  Utils.GetInt32(row, FLD_FREQ_INT_ID)),
				   new Multistring(Utils.GetString(row, FLD_FREQ_INT_DESC_LONG)))
		{
			// The short description is stored twice: as a short-description entry and as the sig
			// code further down.
			base.Description.AddEntry(Utils.GetString(row, FLD_FREQ_INT_DESC_SHORT),
									  Utils.APILocale, false,
									  MultistringType.ShortDescription);

			freqAmount = Utils.GetInt32(row, FLD_FREQ_AMOUNT);
			freqAmountUpper = Utils.GetInt32(row, FLD_FREQ_AMOUNT_UPPER);

			UnitOfMeasure uom = null;
			// The value is read before the null check, but it is only used when the column is not
			// null.
			int uomID = Utils.GetInt32(row, FLD_INT_AMOUNT_UOM_ID);
			if (!row.IsNull(FLD_INT_AMOUNT_UOM_ID))
			{
				uom = UnitOfMeasure.GetInstance(uomID);
			}
			int intAmount = Utils.GetInt32(row, FLD_INT_AMOUNT);
			// An interval amount needs both a value and a unit; if either is null the amount is
			// null, which HasIntervalAmount and IsSameType read as "no interval".
			intervalAmount = row.IsNull(FLD_INT_AMOUNT) || uom == null
				? null
				: new MeasuredAmount(intAmount, uom);
			int intAmountUpper = Utils.GetInt32(row, FLD_INT_AMOUNT_UPPER);
			// Both ends of the interval range share the one unit column.
			intervalAmountUpper = row.IsNull(FLD_INT_AMOUNT_UPPER) || uom == null
				? null
				: new MeasuredAmount(intAmountUpper, uom);

			// The alternative expression is kept as an id and resolved on each access, so rows can
			// load in any order.
			int altID = Utils.GetInt32(row, FLD_ALTERNATIVE_EXPRESSION_ID);
			alternateExpressionID = row.IsNull(FLD_ALTERNATIVE_EXPRESSION_ID)
				? null : new UnivID(UnivIDDomain.GALRITIX, UnividType, altID);

			// Doses per day is always tagged with the Day unit, whatever unit the interval uses.
			dosesPerDay = new MeasuredAmount(Utils.GetDecimal(row, FLD_DOSES_PER_DAY_AMOUNT),
											 UnitOfMeasure.Day);

			sigCode = Utils.GetString(row, FLD_FREQ_INT_DESC_SHORT);

		}

		#endregion

		#region row-field constants

		/// <summary>
		/// Column positions in the FrequencyInterval_LoadAll result.
		/// </summary>
		private const int FLD_FREQ_INT_ID = 0;
		private const int FLD_FREQ_INT_DESC_SHORT = 1;
		private const int FLD_FREQ_INT_DESC_LONG = 2;
		private const int FLD_FREQ_AMOUNT = 3;
		private const int FLD_FREQ_AMOUNT_UPPER = 4;
		private const int FLD_INT_AMOUNT = 5;
		private const int FLD_INT_AMOUNT_UPPER = 6;
		private const int FLD_INT_AMOUNT_UOM_ID = 7;
		private const int FLD_ALTERNATIVE_EXPRESSION_ID = 8;
		private const int FLD_DOSES_PER_DAY_AMOUNT = 9;

		#endregion



		/// <summary>
		/// Returns the FrequencyInterval matching GALRITIX quantity id.
		/// </summary>
		/// <remarks>It is not guaranteed that the specified id is valid.
		/// In the rare case when it is not valid this method returns null.
		/// Use <c>GetInstanceX</c> to be guaranteed the object is non-null.</remarks>
		/// <param name="id">GALRITIX quantity id.</param>
		/// <returns>FrequencyInterval object.</returns>
		public static FrequencyInterval GetInstance(int id)
		{
			return CodeDescription.GetInstance(UnividType, id) as FrequencyInterval;
		}

		/// <summary>
		/// Returns the FrequencyInterval matching GALRITIX quantity id.
		/// </summary>
		/// <param name="id">GALRITIX quantity id.</param>
		/// <returns>FrequencyInterval object.</returns>
		public static new FrequencyInterval GetInstanceX(int id)
		{
			return CodeDescription.GetInstanceX(UnividType, id) as FrequencyInterval;
		}

		/// <summary>
		/// Returns all instances of FrequencyInterval objects.  No relevant instances should be left out.
		/// The list is ordered.
		/// </summary>
		/// <returns>Sorted array of FrequencyIntervals.</returns>
		public static FrequencyInterval[] GetAll()
		{
			// An empty cache causes the load to run again before the array is built.
			if (cache.CurrentSize == 0)
			{
				init();
			}
			return (FrequencyInterval[])cache.ToArray(new FrequencyInterval[0]);
		}

		/// <summary>
		/// The cache is read through the registered factory, so it is the same cache the factory
		/// fills.
		/// </summary>
		private static ICache cache
		{
			get { return ((AllOrNoneFactory)UnivIDObjectFactory.GetFactory(UnividType)).GetCache(); }
		}

		#region accessors

		/// <summary>
		/// Frequency/Interval Code.
		/// </summary>
		public string SigCode
		{
			get { return sigCode; }
		}

		/// <summary>
		/// Occurrences of dose within the interval.
		/// </summary>
		public int FrequencyAmount
		{
			get
			{
				return freqAmount;
			}
		}

		/// <summary>
		/// The upper end of the frequency amount range.
		/// </summary>
		/// <remarks>Typically, this value is the same as
		/// FrequencyAmount.</remarks>
		public int FrequencyAmountUpper
		{
			get
			{
				return freqAmountUpper;
			}
		}

		/// <summary>
		/// Whether the frequency interval has a specified interval amount.
		/// </summary>
		/// <remarks>Typically, most of the frequency/interval objects have an interval amount,
		/// however there is a minority of exceptions, such as per (or as directed) and once.</remarks>
		public bool HasIntervalAmount
		{
			get
			{
				return intervalAmount != null;
			}
		}

		/// <summary>
		/// For those frequency/interval objects that define an interval amount,
		/// this is the lower end of the interval amount range.
		/// </summary>
		/// <remarks>Check HasIntervalAmount to see whether this object has an
		/// interval amount.</remarks>
		public MeasuredAmount IntervalAmount
		{
			get
			{
				return intervalAmount;
			}
		}

		/// <summary>
		/// For those frequency/interval objects that define an interval amount,
		/// this is the upper end of the interval amount range.
		/// </summary>
		/// <remarks>Check HasIntervalAmount to see whether this object has an
		/// interval amount.
		/// Typically, this value is the same as IntervalAmount.</remarks>
		public MeasuredAmount IntervalAmountUpper
		{
			get
			{
				return intervalAmountUpper;
			}
		}

		/// <summary>
		/// This is a denormalized link to the alternate expression of this frequency/interval.
		/// </summary>
		/// <remarks>The alternative expression is pre-calculated (i.e., it is NOT a dynamic calculated
		/// relationship.
		/// <para>For example, the frequency/interval describing
		/// <c>1 tablet (dose) twice per day</c> also has the alternative expression of
		/// <c>1 tablet twice each day</c>.</para></remarks>
		public FrequencyInterval AlternateExpression
		{
			// Returns null when the row had no alternative expression id.
			get
			{
				if (alternateExpressionID == null)
				{
					return null;
				}
				return (FrequencyInterval)alternateExpressionID.GetInstance();
			}
		}

		/// <summary>
		/// The calculated doses per day for this frequency/interval (e.g., 3 times per day yields 3 doses
		/// per day).  This is useful when comparing dosing frequencies for dosing range checking.
		/// </summary>
		public MeasuredAmount DosesPerDay
		{
			get
			{
				return dosesPerDay;
			}
		}

		#endregion

		/// <summary>
		/// Gets whether this object denotes a range of intervals.
		/// </summary>
		/// <value>Read-only.  True if this object denotes a range of frequencies / intervals;
		/// false otherwise.</value>
		/// <remarks>A range specifies e.g., 3 to 4 times per day.</remarks>
		public bool IsRange
		{
			// True when the frequencies differ, when only the upper interval is set, or when the
			// two interval amounts differ. A row with only a lower interval amount counts as a
			// range, because it cannot equal a null upper.
			get
			{
				bool result = false;

				if (!FrequencyAmount.Equals(FrequencyAmountUpper))
				{
					return true;
				}

				if (IntervalAmount == null && IntervalAmountUpper != null)
				{
					return true;
				}

				if ((IntervalAmount != null) && !(IntervalAmount.Equals(IntervalAmountUpper)))
				{
					return true;
				}


				return result;
			}
		}

		/// <summary>
		/// Compares the current object with another CodeDescription object.
		/// The comparison is in the context of sorting.
		/// </summary>
		/// <remarks>This method is intended to be used by sorting algorithm(s).</remarks>
		/// <param name="obj">A CodeDescription object to compare with this object.</param>
		/// <returns>A 32-bit signed integer that indicates the result of the comparison.
		/// Negative if this object is less than the other object, 0 if they are equal,
		/// and positive if this object is greater than the other object.</returns>
		public override int CompareTo(object obj)
		{
			return CompareTo(obj as FrequencyInterval);
		}

		/// <summary>
		///  See CompareTo(object). 
		/// </summary>
		public int CompareTo(FrequencyInterval item)
		{
			if (item == null)
			{
				return 1;
			}

			int compare = CompareToByDosesPerDay(item);

			if (compare != 0)
			{
				return compare;
			}
			else
			{
				return base.CompareTo(item);
			}
		}

		/// <summary>
		/// Compares based on doses per day.
		/// <para>This method is intended for use by the sorting algorithms.</para>
		/// </summary>
		/// <param name="obj">object to compare.</param>
		/// <returns>Negative if this object has fewer doses per day than the other object, 0 if they are equal,
		/// and positive if it has more or the other object is null.</returns>
		public int CompareToByDosesPerDay(FrequencyInterval obj)
		{
			FrequencyInterval freq = obj as FrequencyInterval;
			if (freq == null)
			{
				return 1;
			}
			else
			{
				return DosesPerDay.CompareTo(freq.dosesPerDay);
			}
		}

		/// <summary>
		/// Returns an array of the valid FrequencyIntervals between the specified freq1 and freq2.
		/// </summary>
		/// <remarks>
		/// <para>The search is based on DosesPerDay, inclusively.
		/// Because both of the supplied parameters are considered in the search, they are both
		/// returned in the result if they are in fact valid frequencies/intervals in the data found here.</para>
		/// <para>Results are returned in a sorted array.</para>
		/// </remarks>
		/// <param name="freq1">One of the FrequencyIntervals supplied as one of the bounds of the search.</param>
		/// <param name="freq2">The other FrequencyInterval supplied as one of the bounds of the search.</param>
		/// <param name="limitByType">Whether to limit the search to related-type
		/// FrequencyIntervals (see IsSameType).</param>
		/// <returns>Sorted array of FrequencyInterval items.</returns>
		public static FrequencyInterval[] GetFrequenciesInRange(FrequencyInterval freq1,
																FrequencyInterval freq2,
																bool limitByType)
		{

			if (freq1 == null)
			{
				throw new ArgumentException(ArgumentException("freq1", "null"));
			}
			if (freq2 == null)
			{
				throw new ArgumentException(ArgumentException("freq2", "null"));
			}

			// Type limiting applies only when the two bounds share a type; otherwise limitByType
			// has no effect.
			bool compareByType = limitByType && freq1.IsSameType(freq2);

			FrequencyInterval fLower = freq1;
			FrequencyInterval fUpper = freq2;
			// The bounds may be given in either order. For example, bounds of 4 and 2 doses per
			// day are swapped so the lower bound is 2.
			if (freq1.DosesPerDay.Amount.CompareTo(freq2.DosesPerDay.Amount) > 0)
			{
				fLower = freq2;
				fUpper = freq1;
			}

			// GetAll returns the cached order, so the results keep that order.
			FrequencyInterval[] freqs = GetAll();
			List<FrequencyInterval> rangeFreqs = new List<FrequencyInterval>();

			foreach (FrequencyInterval freq in freqs)
			{
				if (fLower.CompareToByDosesPerDay(freq) <= 0
					&& freq.CompareToByDosesPerDay(fUpper) <= 0)
				{
					// Once and PerPackageInstructions are never returned, even when their doses
					// per day fall inside the range.
					if (!freq.Equals(Once) && !freq.Equals(PerPackageInstructions)
						&& (!compareByType || fLower.IsSameType(freq)))
					{
						rangeFreqs.Add(freq);
					}
				}
			}

			return rangeFreqs.ToArray();
		}

		/// <summary>
		/// Builds a localized message with the parameter name and state filled into the resource
		/// template.
		/// </summary>
		private static string ArgumentException(string parameterName, string illegalState)
		{
			string[] tokens = { parameterName, illegalState };
			return String.Format(Thread.CurrentThread.CurrentCulture,
							  Utils.GetResourceMessageString("IllegalArgumentException_Message"),
							  tokens);
		}

		/// <summary>
		/// Is this frequency of taking medication the same in character to the provided frequency.
		/// </summary>
		/// <remarks>
		/// <para>So, this method determines if the specified frequency (freq) is apples-to-apples 
		/// consistent with this frequency. Specifically, one frequency is the same type as another
		/// if when they are tested on the following conditions, they behave the same way.</para>
		/// <para>The following are considered in determining type:
		/// (1) is the FrequencyInterval instance a SPACE or INTERVAL type (i.e., its IntervalAmount
		/// object is (not) null),
		/// (2) are the FrequencyIntervals both a SPACE or INTERVAL type,
		/// (3) if (2) is true, is the UnitOfMeasure for IntervalAmount the same,
		/// (4) does the description of the FrequencyInterval object consider the frequency
		/// amount in its natural language description.</para>
		/// <para>For example:</para>
		/// <para>QOD, QD, 4 Times a day are of the same type, because none of them are a SPACE or INTERVAL type
		/// that is, it is not in the database (GALRITIX_FREQUENCY_INTERVAL) to include e.g., 1 ML QOD or 1 ML QD.</para>
		/// <para>Whereas, 2 times a day and 1 dose every 2 hours, even though the calculations
		/// for a Once A Day consumption rate yield the same result (48 ml/day), QA is different from QB because:</para>
		/// <para>(1) QA is a SPACE or INTERVAL type and QB is not, and</para>
		/// <para>(3) the UOMs for the differ.</para>
		/// <para>Additionally, Once is of a different type to every other FrequencyInterval (besides itself),
		/// because it does not share any of the aspects of type listed above.  However,
		/// PerPackageInstructions are the same type as every other FrequencyInterval, because
		/// it does not share any of the aspects of type listed above.</para>
		/// </remarks>
		/// <param name="freq">The FrequencyInterval you wish to test.</param>
		/// <returns>True if the two frequencies share a similar behavior when supplied to calculations, false
		/// otherwise.</returns>
		public bool IsSameType(FrequencyInterval freq)
		{
			// Every test runs even after a mismatch; the result is false if any one of them fails.
			bool theSame = true;

			if (freq == null)
			{
				throw new ArgumentNullException("freq");
			}

			// One instance has an interval amount and the other does not.
			if ((IntervalAmount == null) != (freq.IntervalAmount == null))
			{
				theSame = false;
			}

			if (IntervalAmount != null && freq.IntervalAmount != null
				&& !IntervalAmount.Unit.Equals(freq.IntervalAmount.Unit))
			{
				theSame = false;
			}

			// Compares whether each description begins with its own frequency number followed by a
			// space. For example, a frequency amount of 2 checks for "2 ".
			if (GetDescStartsWithFreqAmt() != freq.GetDescStartsWithFreqAmt())
			{
				theSame = false;
			}

			// Both must be ranges, or neither.
			if (IsRange && freq.IsRange
				|| !(IsRange || freq.IsRange))
			{
				// fine
			}
			else
			{
				theSame = false;
			}

			return theSame;
		}


		private bool GetDescStartsWithFreqAmt()
		{
			// The invariant culture keeps the number's digits the same no matter which culture the
			// thread uses.
			string freqAmtAndSpace = Convert.ToString(FrequencyAmount, System.Globalization.CultureInfo.InvariantCulture) + " ";
			return ToString().StartsWith(freqAmtAndSpace, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Returns the number of doses administered within the designated period of time.
		/// </summary>
		/// <remarks>
		/// <para>For example, if the frequency interval was 2 days per 3 days, and you wanted to know how many
		/// doses would be administered in a period of 6 days, you would pass 6 days as timeInterval,
		/// and get a result of 4.</para>
		/// <para>A special cases: If this object is Once, then the result is always 1 (effectively,
		/// the timeInterval parameter is ignored.</para>
		/// </remarks>
		/// <param name="timeInterval">span of time (e.g., 4 days).</param>
		/// <returns>The doses administered during the specified timeInterval.</returns>
		public decimal GetDosesPerTimeInterval(MeasuredAmount timeInterval)
		{

			// The Once check comes before the argument checks, so Once returns 1 even when
			// timeInterval is null.
			if (this.Equals(Once))
			{
				return Decimal.Parse("1",
									 System.Globalization.NumberStyles.Any,
									 System.Globalization.CultureInfo.InvariantCulture);
			}
			if (timeInterval == null || timeInterval.Unit == null)
			{
				throw new ArgumentException(Utils.GetResourceMessageString("FrequencyInterval_NullTimeIntervalError"));
			}
			UnitOfMeasure uom = timeInterval.Unit;
			// Each- or dose-based units are already a count of doses, so the amount is returned
			// unchanged.
			if (uom.GetComparisonUnit().Equals(UnitOfMeasure.Each)
				|| uom.GetComparisonUnit().Equals(UnitOfMeasure.Dose))
			{
				return timeInterval.Amount;
			}
			if (!uom.IsConvertible(UnitOfMeasure.Minute))
			{
				throw new ArgumentException(Utils.GetResourceMessageString("FrequencyInterval_TimeIntervalUOMError"));
			}
			// When the span matches this object's own interval, the exact frequency amount is
			// returned. For example, 2 per 3 days over 3 days returns 2.
			if (timeInterval.Equivalent(this.IntervalAmount, 28))
			{
				return Decimal.Parse(freqAmount.ToString(),
								 System.Globalization.NumberStyles.Any,
								 System.Globalization.CultureInfo.InvariantCulture);
			}

			// Holds the day factor for the given unit (the name notwithstanding); it is multiplied
			// by doses per day below.
			decimal dosesPerUTime = uom.Convert(UnitOfMeasure.Day);

			decimal dosesPerUInterval = (dosesPerDay.Amount) * dosesPerUTime;

			// The result is rounded to 6 decimal places.
			return (decimal.Round((timeInterval.Amount) * dosesPerUInterval, 6));
		}

		#region MyCache

		private class MyCache : AllOrNoneUnivIDCache
		{
			internal MyCache()
				: base(UnivIDDomain.GALRITIX, UnividType)
			{
			}
		}

		#endregion

		#region Factory

		private class Factory : AllOrNoneFactory
		{


			/// <summary>
			/// Called once for each row that the load-all query returns.
			/// </summary>
			protected override IUnivIDObject GetInstance(DataRow row)
			{
				return new FrequencyInterval(row);
			}

			protected override UnivIDType GetUnivIDType()
			{
				return FrequencyInterval.UnividType;
			}

			protected override string GetLoadAllSQL()
			{
				return "FrequencyInterval_LoadAll";
			}

			protected override IDataConnection GetDataConnection()
			{
				return DataConnectionAPIShared.GetInstance();
			}



		}
		#endregion
	}
}
