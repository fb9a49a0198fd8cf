using System;
using BrimeDex.APIShared.Content;



namespace BrimeDex.APIShared {
	/// <summary>
	/// <p>Represents a set of ages using PatientAge objects as the range endpoints.
	/// Guarantees that low &lt;= high. Automatically compares age endpoints.</p>
	/// </summary>
	/// <remarks>
	/// <p>Use PatientAgeRange to compare one age range to another or to an age.</p>
	/// <p>Library includes a number of predefined age ranges. See the class properties.</p>
	/// </remarks>
	[Serializable]
	public sealed class PatientAgeRange : IComparable, IComparable<PatientAgeRange>, IEquatable<PatientAgeRange> {

        static readonly string MESS_XTHROUGHY = Utils.GetResourceMessageString ("PatientAgeRange_XThroughY");

        /// <summary>
        /// Neonate: 0-29 days
        /// </summary>
        public static readonly PatientAgeRange Neonate = new PatientAgeRange(0, 29, Utils.GetResourceMessageString("PatientAgeRange_Neonate"));

        /// <summary>
        /// Infant: 30-364 days
        /// </summary>
        public static readonly PatientAgeRange Infant = new PatientAgeRange(30, 364, Utils.GetResourceMessageString("PatientAgeRange_Infant"));

        /// <summary>
        /// Child: 1-12 years
        /// </summary>
        public static readonly PatientAgeRange Child = new PatientAgeRange(365, 4744, Utils.GetResourceMessageString("PatientAgeRange_Child"));

        /// <summary>
        /// Adolescent: 13-17 years
        /// </summary>
        public static readonly PatientAgeRange Adolescent = new PatientAgeRange(4745, 6569, Utils.GetResourceMessageString("PatientAgeRange_Adolescent"));

        /// <summary>
        /// Adult: 18-64 years
        /// </summary>
        public static readonly PatientAgeRange Adult = new PatientAgeRange(6570, 23724, Utils.GetResourceMessageString("PatientAgeRange_Adult"));

        /// <summary>
        /// Geriatric: 65+ years
        /// </summary>
        public static readonly PatientAgeRange Geriatric = new PatientAgeRange(23725, 40150, Utils.GetResourceMessageString("PatientAgeRange_Geriatric"));

        /// <summary>
        /// Pediatric: 1-17 years
        /// </summary>
        public static readonly PatientAgeRange Pediatric = new PatientAgeRange(365, 6569, Utils.GetResourceMessageString("PatientAgeRange_Pediatric"));

        /// <summary>
        /// Adult and Adolescent: 13-64 years
        /// </summary>
        public static readonly PatientAgeRange AdultAdolescent = new PatientAgeRange(4745, 23724, Utils.GetResourceMessageString("PatientAgeRange_Adult_and_Adolescent"));

        /// <summary>
        /// Adult and Geriatric: 18+ years
        /// </summary>
        public static readonly PatientAgeRange AdultGeriatric = new PatientAgeRange(6570, 40150, Utils.GetResourceMessageString("PatientAgeRange_Adult_and_Geriatric"));



        /// <summary>
        /// This must stay below the range fields it lists, because static fields initialize in
        /// textual order and above them it would hold nulls. GetRange depends on this order.
        /// </summary>
        static readonly PatientAgeRange[] KnownRanges = new PatientAgeRange[]
           { Neonate, Infant, Child, Adolescent, Adult, Geriatric, Pediatric, AdultAdolescent, AdultGeriatric };

        private readonly PatientAge start;
        private readonly PatientAge end;
        private readonly string name;


        /// <summary>
        /// Endpoints must be fixed ages, since a birth-date age changes daily and would move the
        /// bounds. Enforcing low &lt;= high here is what Contains and Intersects rely on.
        /// </summary>
        private PatientAgeRange(PatientAge ageLow, PatientAge ageHigh, string name) {
            if (ageLow == null || ageHigh == null)
                throw new ArgumentException(Utils.GetResourceMessageString("PatientAgeRange_AgeHighAgeNullError"));

            if (ageLow.IsVariable || ageHigh.IsVariable)
                throw new ArgumentException(Utils.GetResourceMessageString("PatientAgeRange_AgeBasedOnDateError"));

            if (ageLow.CompareTo(ageHigh) > 0)
                throw new ArgumentException(Utils.GetResourceMessageString("PatientAgeRange_AgeHighAgeLowError"));

            start = ageLow;
            end = ageHigh;
            this.name = name;
        }

        /// <summary>
        /// Predefined and day-based ranges build their endpoints as exact ages, not estimates.
        /// </summary>
        private PatientAgeRange(int ageInDaysLow, int ageInDaysHigh, string name)
            : this(new PatientAge(ageInDaysLow, false), new PatientAge(ageInDaysHigh, false), name) {
        }

        /// <summary>
        /// Constructs a dedicated age range object.
        /// </summary>
        /// <param name="ageLow">Low age</param>
        /// <param name="ageHigh">High age</param>
        public PatientAgeRange(PatientAge ageLow, PatientAge ageHigh)
            : this(ageLow, ageHigh, null) {
        }

        /// <summary>
        /// Constructs an age range object.
        /// </summary>
        /// <param name="ageInDaysLow">Low age in days</param>
        /// <param name="ageInDaysHigh">High age in days</param>
        public PatientAgeRange(int ageInDaysLow, int ageInDaysHigh)
            : this(ageInDaysLow, ageInDaysHigh, null) {
        }

        /// <summary>
        /// Determine a textual description of the Age Range.
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            // Only ranges from the public constructors have no name, and those are described by
            // their day bounds.
            return (name != null ? name : (Low.AgeInDays.Equals(High.AgeInDays)
                       ? String.Format("An age of {0}", new MeasuredAmount(Low.AgeInDays, UnitOfMeasure.Day))
                       : String.Format("An age range of {0:n0} to {1}", Low.AgeInDays, new MeasuredAmount(High.AgeInDays, UnitOfMeasure.Day))));
        }

        /// <summary>
        /// Hash code given the start and end age.
        /// </summary>
        /// <returns>hash of start and end age</returns>
		public override int GetHashCode() {
			// A fixed age hashes to its day count, so 0 to 29 hashes to 0 ^ 29 = 29.
			return start.GetHashCode() ^ end.GetHashCode();
		}

		public override bool Equals(Object obj) {
			return Equals(obj as PatientAgeRange);
        }
        /// <summary>
        /// The name takes no part, so new PatientAgeRange(0, 29) equals Neonate.
        /// </summary>
        public bool Equals(PatientAgeRange obj) {
            if (obj == null)
                return false;
            return start.Equals(obj.start) && end.Equals(obj.end);
        }

        /// <summary>
        /// Ranges sort by low bound, then by high bound.
        /// </summary>
        public int CompareTo(PatientAgeRange other) {
            if (other == null)
                return 1;
            int cmp = start.CompareTo(other.start);
            if (cmp == 0)
                cmp = end.CompareTo(other.end);
            return cmp;
        }

        public int CompareTo(object obj) {
            return CompareTo(obj as PatientAgeRange);
        }

        /// <summary>
        /// Low age
        /// </summary>
        public PatientAge Low {
			get { return start; }
		}

		/// <summary>
		/// High age
		/// </summary>
		public PatientAge High {
			get { return end; }
		}

        /// <summary>
        /// Determine if a range is contained within this age range.
        /// </summary>
        /// <param name="range">Age range to check</param>
        /// <returns>
        /// true, if <paramref name="range"/> is contained within this age range;
        /// false, otherwise
        /// </returns>
        public bool Contains(PatientAgeRange range) {
            // Both bounds are inclusive. The range must not be null.
            return start.CompareTo(range.start) <= 0 && end.CompareTo(range.end) >= 0;
        }

        /// <summary>
        /// Determine if an age is contained within this age range.
        /// </summary>
        /// <param name="age">Age to check</param>
        /// <returns>
        /// true, if age is contained within this age range;
        /// false, otherwise
        /// </returns>
        public bool Contains(PatientAge age) {
            // A null age compares below every bound, so it is never contained.
            return start.CompareTo(age) <= 0 && end.CompareTo(age) >= 0;
        }

        /// <summary>
        /// Determine if a range passed as an argument intersects
        /// the current range.
        /// </summary>
        /// <param name="range">Age range to check</param>
        /// <returns> 
        /// true, if <paramref name="range"/> has any overlap with this age range;
        /// false, otherwise. 
		/// </returns>
        public bool Intersects(PatientAgeRange range) {
            // Testing all four endpoints also catches one range lying wholly inside the other, as
            // with 0 to 100 and 10 to 20. Because bounds are inclusive, 0 to 29 and 29 to 40
            // intersect.
            return Contains(range.start) || Contains(range.end) || range.Contains(start) || range.Contains(end);
        }

        /// <summary>
        /// Determines if a range passed as an argument extends this range.  
        /// Both limits of the range must be integers
        /// </summary>
        /// <param name="range">PatientAgeRange</param>
        /// <returns>
        /// true, if the low limit of <paramref name="range"/> is one greater than the high limit of this range;
        /// true, if the high limit of <paramref name="range"/> is one less than the low limit of this range;
        /// false, otherwise.
        /// </returns>
        public bool ExtendsAgeRange(PatientAgeRange range) {
            // This holds only for adjacent ranges with no shared day. Neonate (0 to 29) and Infant
            // (30 to 364) extend each other in either order but do not intersect, and overlapping
            // ranges give false.
            if (Low.AgeInDays == range.High.AgeInDays + 1) return true;
            if (range.Low.AgeInDays == High.AgeInDays + 1) return true;
            return false;
        }


        /// <summary>
        /// Given a particular age, get the age range definition including that age.
        /// </summary>
        public static PatientAgeRange GetRange(PatientAge age) {
			// The first match is returned. The six basic groups come first and cover 0 through
			// 40150 days without gaps, so a combined group such as Pediatric is never returned.
			for (int x = 0; x < KnownRanges.Length; x++)
				if (KnownRanges[x].Contains(age))
					return KnownRanges[x];
			// This is reached for a null age, or for a birth-date age that has grown past 40150
			// days since it was created.
			return null;
        }
    } // public class PatientAgeRange
} // end namespace
