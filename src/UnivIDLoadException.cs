using System;

namespace BrimeDex.APIShared {

    #region UnivIDLoadException
    /// <summary>
    /// This exception is thrown when the factory of a UnivID's type fails while it loads the
    /// object; the factory's exception is the inner exception.</summary>
    [Serializable()]
    public sealed class UnivIDLoadException : Exception {
        public UnivIDLoadException(Exception cause, UnivID id)
            : base(id + ": " + cause.Message, cause) {
        }
    }
    #endregion
}
