/*
 * Holds the strength data for one ingredient: identifiers, a status, a primary and an alternate
 * strength each tagged with a type code, plus volume, time and range amounts. All fields are
 * assigned only in the constructor and exposed through getters. ToString builds display text from
 * the identifier, the strengths and the volume, and GetAppropriateStrength picks whichever
 * strength matches a requested type code. IngredientStrengthStatusCode is a fixed set of three
 * shared instances, and GetInstance maps integer ids onto them.
 */
using System.Text;
using System.Linq;

namespace BrimeDex.APIShared
{
    [System.Serializable]
    public sealed class IngredientStrength
    {
        /// <summary>
        /// Stores every argument as given, with no null checks. Note that volume is the fifth
        /// parameter, ahead of the type codes, so positional callers must keep that order.
        /// </summary>
        public IngredientStrength(UnivID gcnseqno, IHICSeqNo hicseqno, IngredientStrengthStatusCode strengthStatusCode, MeasuredAmount strength, MeasuredAmount volume, BrimeDex.APIShared.Content.IngredientStrengthTypeCode strengthTypeCode, MeasuredAmount altStrength, BrimeDex.APIShared.Content.IngredientStrengthTypeCode altStrengthTypeCode, MeasuredAmount time, MeasuredAmount rangeMax, MeasuredAmount rangeMin)
        {
            this.gcnseqno = gcnseqno;
            this.hicseqno = hicseqno;
            this.strengthStatusCode = strengthStatusCode;
            this.strength = strength;
            this.volume = volume;
            this.strengthTypeCode = strengthTypeCode;
            this.altStrength = altStrength;
            this.altStrengthTypeCode = altStrengthTypeCode;
            this.time = time;
            this.rangeMax = rangeMax;
            this.rangeMin = rangeMin;
        }

        public UnivID NDDFGCNSeqNo
        {
            get { return this.gcnseqno; }
        }

        public IHICSeqNo NDDFHICSeqNo
        {
            get { return this.hicseqno; }
        }

        public IngredientStrengthStatusCode StrengthStatusCode
        {
            get { return this.strengthStatusCode; }
        }

        public MeasuredAmount Strength
        {
            get { return this.strength; }
        }

        public BrimeDex.APIShared.Content.IngredientStrengthTypeCode StrengthTypeCode
        {
            get { return this.strengthTypeCode; }
        }

        public MeasuredAmount AltStrength
        {
            get { return this.altStrength; }
        }

        public BrimeDex.APIShared.Content.IngredientStrengthTypeCode AltStrengthTypeCode
        {
            get { return this.altStrengthTypeCode; }
        }

        public MeasuredAmount Time
        {
            get { return this.time; }
        }

        public MeasuredAmount Volume
        {
            get { return this.volume; }
        }

        public MeasuredAmount RangeMax
        {
            get { return this.rangeMax; }
        }

        public MeasuredAmount RangeMin
        {
            get { return this.rangeMin; }
        }


        /// <summary>
        /// With strength, alternate strength and volume all set, the result reads "&lt;hic&gt;
        /// (&lt;strength&gt; as &lt;type&gt; [&lt;alt&gt; as &lt;altType&gt;] per &lt;volume&gt;)".
        /// When strength is null, only the identifier text is returned. Time and the range amounts
        /// are never shown.
        /// </summary>
        public override string ToString()
        {
			StringBuilder stringBuilder = new StringBuilder();

			IHICSeqNo cacheEntryKey = NDDFHICSeqNo;

			if (cacheEntryKey != null) stringBuilder.Append(cacheEntryKey.ToString());

            if (this.strength != null)
            {                            
                stringBuilder.Append(" (" + this.strength.ToString() + " as " + this.strengthTypeCode.ToString());

                // The alternate bracket is added only when the alternate amount and its Unit are
                // both non-null. The volume suffix is checked independently of it.
                if (this.altStrength != null && this.altStrength.Unit != null)
                {
                    stringBuilder.Append(" [" + this.altStrength.ToString() + " as " + this.altStrengthTypeCode.ToString() + "]");
                }
                if(this.volume != null)
                {
                    stringBuilder.Append(" per " + this.volume.ToString());
                }
                stringBuilder.Append(")");
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// The primary type code is checked first, so when both codes equal typeCode the primary
        /// strength wins. The result is null when neither code matches. typeCode itself must not be
        /// null, since Equals is called on it.
        /// </summary>
        public BrimeDex.APIShared.MeasuredAmount GetAppropriateStrength(BrimeDex.APIShared.Content.IngredientStrengthTypeCode typeCode)
        {
            if (typeCode.Equals(this.strengthTypeCode))
                return this.strength;
            else if (typeCode.Equals(this.altStrengthTypeCode))
                return this.altStrength;
        
            return null;
        }


		#region private fields
        private UnivID gcnseqno;
        private IHICSeqNo hicseqno;
        private IngredientStrengthStatusCode strengthStatusCode;
        private MeasuredAmount strength;
        private MeasuredAmount volume;
        private BrimeDex.APIShared.Content.IngredientStrengthTypeCode strengthTypeCode;
        private MeasuredAmount altStrength;
        private BrimeDex.APIShared.Content.IngredientStrengthTypeCode altStrengthTypeCode;
        private MeasuredAmount time;
        private MeasuredAmount rangeMax;
        private MeasuredAmount rangeMin;        
		#endregion
    }

    /// <summary>
    /// Other assemblies cannot construct instances because the constructor is internal, so values
    /// obtained through GetInstance are the three shared static objects.
    /// </summary>
    [System.Serializable]
    public sealed class IngredientStrengthStatusCode
    {
        public static readonly IngredientStrengthStatusCode NotSpecified = new IngredientStrengthStatusCode(1, "Not Specified");

        public static readonly IngredientStrengthStatusCode Specified = new IngredientStrengthStatusCode(2, "Specified");

        public static readonly IngredientStrengthStatusCode Trace = new IngredientStrengthStatusCode(3, "Trace");


        internal IngredientStrengthStatusCode(int val, string desc)
        {
            this.id = val;
            this.description = desc;
        }

        /// <summary>
        /// An id outside 1 to 3, such as 0 or 7, falls back to NotSpecified. The returned ID can
        /// therefore differ from the one passed in: GetInstance(7).ID is 1.
        /// </summary>
        public static IngredientStrengthStatusCode GetInstance(int id)
        {
            switch(id)
            {
                case 1: return NotSpecified;
                case 2: return Specified;
                case 3: return Trace;
                default: return NotSpecified;
            }
        }

        public int ID
        {
            get { return this.id; }
        }

        public string Description
        {
            get { return this.description; }
        }

        /// <summary>
        /// Returns the description, such as "Trace", not the numeric id.
        /// </summary>
        public override string ToString()
        {
            return this.description;
        }


		#region private fields
        private int id;
        private string description;
		#endregion
    }
}
