using System;
using System.Resources;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Globalization;

namespace BrimeDex.APIShared
{
	/// <summary>
	/// Exception that is thrown when attempting to retrieve the <code>UnivIDObjectFactory</code> for
	/// a UnivIDType for which we don't register a <code>UnivIDObjectFactory</code> (at the time of 
	/// this writing, we don't register an object factory for the
	/// <code>Multistring</code> identifier).
	///
	/// </summary>
	/// <see cref="UnivIDType.GetFactory"/>
	/// <seealso cref="UnivIDType.New"/>
	/// <seealso cref="SearchableObject"/> 
	[Serializable]
	public sealed class NoUnivIDFactoryException : Exception
	{
		// Instance attributes
		private readonly UnivIDType univIDType;

		// Object methods
		internal NoUnivIDFactoryException(UnivIDType univIDType) : base()
		{
			this.univIDType = univIDType;
		}

		private NoUnivIDFactoryException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			this.univIDType = (UnivIDType)info.GetValue("univIDType", typeof(UnivIDType));
		}

		/// <summary>
		/// Serialization adds the identifier type to the base exception data. Because of the link
		/// demand, callers need the serialization formatter permission.
		/// </summary>
		[SecurityPermissionAttribute(SecurityAction.LinkDemand,
		Flags = SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if(info==null)
				throw new ArgumentNullException("info");
			base.GetObjectData(info, context);
			// Stored under the key "univIDType". Code that reads this exception back must use the
			// same key.
			info.AddValue("univIDType",univIDType);
		}


		/// <summary> Returns the <code>UnivIDType</code> for which there was no <code>UnivIDObjectFactory</code>.</summary>
		/// <returns> the UnivIDType for which there was no UnivIDObjectFactory.
		/// </returns>
		public UnivIDType UnivIDType
		{
			get
			{
				return univIDType;
			}
		}


		public override string Message
		{
			get
			{
				object[] oa = new object[] { univIDType };
				// The resource text is expected to contain {0} for the identifier type.
				return string.Format(CultureInfo.CurrentCulture,MESS_NOFACTORY, oa);
			}
		}

		/// <summary>Localized exception text</summary>
		private static readonly string MESS_NOFACTORY = Utils.GetResourceMessageString(
			"UnivIDException_NoFactory");
	}
}
