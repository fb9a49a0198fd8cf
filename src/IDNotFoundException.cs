/*
 * Exception for an ID that is valid but absent from the repository, holding the ID when given one
 * plus its text. Message inserts that text into a resource template. GetObjectData and the private
 * constructor carry both fields across serialization under the keys "id" and "unividString", which
 * must stay matched.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Globalization;

namespace BrimeDex.APIShared {

    #region IDNotFoundException
    /// <summary>
    /// This exception is thrown if the requested UnivID is valid, 
    /// but cannot be found in the repository.</summary>
    [Serializable()]
    public sealed class IDNotFoundException : Exception {
        /// <summary>
        /// Loaded once, when the type is first used; its {0} placeholder receives unividString.
        /// </summary>
        private static readonly String MESS_IDNOTFOUND =
            Utils.GetResourceMessageString("UnivIDException_IDNotFound");
        private readonly UnivID id;

        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) {
                throw new ArgumentNullException("info");
            }
            base.GetObjectData(info, context);
            // Base fields are written first, then id and its text.
            info.AddValue("id", id);
            info.AddValue("unividString", unividString);
        }

        /// <summary>
        /// Deserialization constructor; reads back exactly the keys GetObjectData writes.
        /// </summary>
        private IDNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) {
            id = (UnivID)info.GetValue("id", typeof(UnivID));
            unividString = info.GetString("unividString");
        }

        private readonly String unividString = "";

        public IDNotFoundException(UnivID id) {
            this.id = id;
            unividString = id.ToString();
        }

        /// <summary>
        /// The id field is not set here, so UnivID returns the field's default for instances built
        /// from text.
        /// </summary>
        public IDNotFoundException(String univIDString) {
            unividString = univIDString;
        }

        public UnivID UnivID {
            get {
                return id;
            }
        }

        /// <summary>
        /// Overrides Exception.getMessage() to print UnivID</summary>
        /// <returns>
        /// Returns String message</returns>
        public override String Message {
            // Built from unividString alone, not from any message passed to the base class.
            get {
                object[] messageInserts = {unividString};
                return String.Format(CultureInfo.CurrentCulture,MESS_IDNOTFOUND, messageInserts);
            }
        }
    }
    #endregion
}
