/*
 * Converts decimal amounts to scaled longs, rounds them, and formats them showing only fractional
 * digits up to the last nonzero one. Both formatters count those digits with GetSignificantDigits,
 * then format with that many decimals in the current culture.
 */
using System;
using System.Globalization;

namespace BrimeDex.APIShared
{
    public sealed class DecimalUtilities
    {
        public static int DecimalToLongMultiplier = 1000000;

        /// <summary>
        /// Counts fractional digits up to the last nonzero one, capped at limit; 1.2300 gives 2,
        /// while 5 and 5.000 give 0.
        /// </summary>
        internal static int GetSignificantDigits(decimal amount, int limit)
        {
            string AmountStr = amount.ToString(CultureInfo.InvariantCulture);
            int DecimalIndex = AmountStr.IndexOf('.');

            if (DecimalIndex == -1)
            {
                // No decimal point exists
                return 0;
            }

            int SigDigitCount = AmountStr.Substring(DecimalIndex + 1).Length;

            if (SigDigitCount > limit)
            {
                SigDigitCount = limit;
            }

            // Walks backward from the capped position so trailing zeros are skipped.
            for (int LoopIdx = DecimalIndex + SigDigitCount; LoopIdx > DecimalIndex; LoopIdx--)
            {
                if (Int16.Parse(AmountStr.Substring(LoopIdx, 1), CultureInfo.InvariantCulture) > 0)
                {
                    return LoopIdx - DecimalIndex;
                }
            }

            return 0;
        }

        public static long ConvertDecimalToLong(decimal value)
        {
            // Scales by one million; the cast drops any further fraction, so 1.2345678 becomes
            // 1234567.
            return (long)decimal.Multiply(value, DecimalToLongMultiplier);
        }

        public static decimal Round(decimal amount)
        {
            // Adds one half then floors, so 2.5 becomes 3 and -2.5 becomes -2.
            return decimal.Floor(decimal.Add(amount, 0.5m));
        }

        public static string FormatForUSISMP(decimal amount)
        {
            int SigDigitCount = DecimalUtilities.GetSignificantDigits(amount, 6);

            string formatStr = "{0:n" + SigDigitCount.ToString(CultureInfo.InvariantCulture) + "}";

            return string.Format(CultureInfo.CurrentCulture, formatStr, amount);
        }

        public static string FormatForDisplay(decimal amount)
        {
            int SigDigitCount = DecimalUtilities.GetSignificantDigits(amount, 28);

            string formatStr = "{0:n" + SigDigitCount.ToString(CultureInfo.InvariantCulture) + "}";

            return string.Format(CultureInfo.CurrentCulture, formatStr, amount);
        }
    }
}
