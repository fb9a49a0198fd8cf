using System;
using System.Security.Permissions;
using System.Runtime.Serialization;
using System.Globalization;

namespace BrimeDex.APIShared
{
	/// <summary>
	/// IllegalUnivIDException is returned when calling One GetItemByXXXX() method with a 
	/// UnivID of a wrong type.
	/// </summary>
	[Serializable]
	public sealed class IllegalUnivIDException : Exception
	{
		private readonly UnivID univID;
		private readonly string errorMessage;
		private readonly string cacheDescription;

		/// <summary>
		/// The base constructor is not given the message; the Message override below supplies it
		/// from errorMessage or the resource fallback.
		/// </summary>
		internal IllegalUnivIDException(string cacheDescription, UnivID univID,
				string message) {
			this.cacheDescription = cacheDescription;
			this.univID = univID;
			this.errorMessage = message;
		}

		private IllegalUnivIDException(SerializationInfo info, StreamingContext context) : base(info, context) {
			this.cacheDescription = info.GetString("cacheDescription");
			this.univID = (UnivID)info.GetValue("univID", typeof(UnivID));
			this.errorMessage = info.GetString("errorMessage");
		}

		/// <summary>
		/// Returns the univID that is passed in to a cache as invalid
		/// </summary>
		public UnivID UnivID { get { return this.univID; } }

		/// <summary>
		/// When overridden in a derived class, sets the <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> with information about the exception.
		/// </summary>
		/// <exception cref="T:System.ArgumentNullException">The <paramref name="info"></paramref> parameter is a null reference (Nothing in Visual Basic).</exception>
		/// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"></see> that holds the serialized object data about the exception being thrown.</param>
		/// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"></see> that contains contextual information about the source or destination.</param>
		/// <PermissionSet>
		/// 	<IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="SerializationFormatter" />
		/// </PermissionSet>
		[SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Checked before base.GetObjectData so a null info fails with this parameter name.
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			base.GetObjectData(info, context);
			// These names are the keys written to the serialization stream; renaming them changes
			// what readers of that stream see.
			info.AddValue("cacheDescription", this.cacheDescription);
			info.AddValue("univID", this.univID);
			info.AddValue("errorMessage", this.errorMessage);
		}

		/// <summary>
		/// Returns a custom <see cref="T:System.Exception.Message"></see> for use by this class.
		/// </summary>
		public override string Message
		{
			get
			{
				// A null message falls back to the resource text, formatted with the rejected
				// UnivID and the cache description.
				if (this.errorMessage != null) 
				{
					return this.errorMessage;
				}

				object[] args = { this.univID, this.cacheDescription };
				return String.Format(CultureInfo.CurrentCulture, Utils.GetResourceMessageString("Cache_UnivIDMatchError"), args);
			}
		}
	} // end class 
} // end namespace
