using System;
using System.Globalization;

namespace BrimeDex.APIShared {

    #region UnivIDFormException
    /// <summary>
    /// This exception is thrown when a string cannot be parsed as a UnivID.</summary>
    [Serializable()]
    public sealed class UnivIDFormException : Exception {
        /// <summary>
        /// Read once when the type initializes; its {0} receives the malformed string.
        /// </summary>
        private static readonly String MESS_MALFORMED =
            Utils.GetResourceMessageString("UnivIDException_Malformed");

        private readonly String unividString = "";

        public UnivIDFormException(String univIDString) {
            unividString = univIDString;
        }

        public override String Message {
            get {
                object[] messageInserts = {unividString};
                return String.Format(CultureInfo.CurrentCulture, MESS_MALFORMED, messageInserts);
            }
        }
    }
    #endregion
}
