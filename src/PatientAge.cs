/*
 * Holds a patient's age either as a fixed day count or as a birth date that is measured against
 * the current clock on every read. Both constructor paths validate against the day limits; the
 * fixed-age path goes through load. AgeInDays is the single source that formatting, equality,
 * hashing and ordering all read. Years are converted with a flat 365 days per year, in both
 * directions.
 */
using System;
using System.Globalization;
using BrimeDex.APIShared.Content;



namespace BrimeDex.APIShared {
	/// <summary>
	/// Immutable class to store patient age, both variable and static.
	/// Public methods in hierarchy expect age in days or years.
	/// </summary> 
	[Serializable]
public sealed class PatientAge : IComparable, IComparable<PatientAge> {
		static readonly string MESS_XYEARS = Utils.GetResourceMessageString("PatientAge_XYears");
		static readonly string MESS_XMONTHS = Utils.GetResourceMessageString("PatientAge_XMonths");
		static readonly string MESS_XDAYS = Utils.GetResourceMessageString("PatientAge_XDays");
		static readonly string MESS_INVALIDBIRTHDATE = Utils.GetResourceMessageString("PatientAge_InvalidBirthdate");
		public static readonly int MinAgeInDays = 0;
        /// <summary>
        /// Equals 110 years times 365 days, so it matches MaxAgeInYears under the class's 365-day
        /// year.
        /// </summary>
        public static readonly int MaxAgeInDays = 40150;
        public static readonly int MaxAgeInYears = 110;
        public static readonly PatientAge Neonate = new PatientAge(14, true);
        public static readonly PatientAge Infant = new PatientAge(197, true);
        public static readonly PatientAge Child = new PatientAge(2554, true);
        public static readonly PatientAge Adolescent = new PatientAge(5657, true);
        public static readonly PatientAge Adult = new PatientAge(15147, true);
        public static readonly PatientAge Geriatric = new PatientAge(31937, true);
        public static readonly PatientAge Pediatric = new PatientAge(3467, true);

        private int ageInDays;
        private bool isEstimate;
		/// <summary>
		/// DateTime.MinValue marks a fixed age; any other value makes the age variable and makes
		/// AgeInDays ignore the ageInDays field.
		/// </summary>
		private readonly DateTime birthDate = DateTime.MinValue;

		/// <summary>
		/// To create static ages, pass age in days and IsEstimate true/false.
		/// To create variable ages, pass birth date.
		/// </summary>
		public PatientAge(int ageInDays, bool isEstimate) {
			load(ageInDays, isEstimate);
		}

        public PatientAge(int ageInYears) {
            // A year count always yields an estimate, for example 2 years becomes 730 days.
            load(ageInYears * 365, true);
        }

        private void load(int daysOld, bool estimate) {
            if (daysOld < MinAgeInDays)
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Utils.GetResourceMessageString("PatientAge_MinimumAgeError"), daysOld, MinAgeInDays));
            // Over-limit ages are clamped to 40150 days and flagged as estimates rather than
            // rejected, while negative ages throw.
            if (daysOld > MaxAgeInDays) {
                daysOld = MaxAgeInDays;
                estimate = true;
            }
            this.ageInDays = daysOld;
            this.isEstimate = estimate;
        }

        public PatientAge(DateTime birthDateIn) {
            this.birthDate = birthDateIn;
            // Computed from DateTime.Now, so a future birth date gives a negative age and throws.
            int age = AgeInDays;
            if (age < MinAgeInDays || age > MaxAgeInDays)
                throw new ArgumentException(
                    String.Format(CultureInfo.CurrentCulture, MESS_INVALIDBIRTHDATE, birthDate));
        }

        public override string ToString() {
            int days = AgeInDays;
            int years = AgeInYears;

            string age;

            // Two or more years prints years, so 500 days (1 year) falls through to 16 months, and
            // 60 days prints days.
            if (years > 1)
                age = new MeasuredAmount(years, UnitOfMeasure.Year).ToString();
            else {
                if (days > 90)
                    age = new MeasuredAmount(days / 30, UnitOfMeasure.Month).ToString();
                else
                    age = new MeasuredAmount(days, UnitOfMeasure.Day).ToString();
            }

            return age;
        }

        public override bool Equals(object obj) {
            return Equals(obj as PatientAge);
        }
        public bool Equals(PatientAge item) {
            if (item == null)
                return false;
            // Compares day counts only, so estimate flags and fixed versus variable storage are
            // ignored.
            return this.AgeInDays == item.AgeInDays;
        }

        public override int GetHashCode() {
			// For a variable age this value changes as time passes.
			return AgeInDays;
		}

        public int CompareTo(PatientAge other) {
            if (other == null)
                return 1;
            else
                return this.AgeInDays - other.AgeInDays;
        }

        public int CompareTo(object obj) {
            return CompareTo(obj as PatientAge);
        }

        public int AgeInDays {
            get {
                if (birthDate.Equals(DateTime.MinValue) == false)
                    return ((TimeSpan)(DateTime.Now - birthDate)).Days;
                return ageInDays;
            }
        }

        public int AgeInYears {
			//Return the age in years and whole number only.
			get {
                // Truncates, so 729 days gives 1 year.
                if (birthDate.Equals(DateTime.MinValue) == false)
                    return AgeInDays / 365;
                return ageInDays / 365;
            }
		}

		public bool IsEstimate {
			get {return isEstimate;}
		}

		public bool IsVariable {
			get {return !birthDate.Equals(DateTime.MinValue);}
		}
	} // public class PatientAge
} // end namespace
