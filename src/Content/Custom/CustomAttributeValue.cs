using System;
using System.Collections.Generic;
using System.Text;

using System.Data;
using BrimeDex.APIShared;


namespace BrimeDex.APIShared.Content.Custom
{
	/// <summary>
	/// An attribute that AHFS has associated with an item
	/// </summary>
	/// <remarks>
	/// Attribute Names and attribute values form name-value pairs. Values can 
	/// pick up something that's new in a handbook. Values have strings, but the 
	/// specific internal values of an item will exist in ItemCategory
	/// </remarks>
	[Serializable()]
	public sealed class CustomAttributeValue : IComparable<CustomAttributeValue>
	{
		private CustomAttributeName customattname;
		private string id;
		private int sequence;
		private Multistring value;
		private Multistring description;
		/// <summary>
		/// Get the attribute values for the object passed in
		/// </summary>
		/// <param name="inputObject">The object to get attributes of</param>
		/// <returns>An array of attribute values which inputObject contains</returns>
		public static CustomAttributeValue[] GetAttributeValues(IUnivIDObject inputObject)
		{
			// Load values
			List<CustomAttributeValue> vals = new List<CustomAttributeValue>();
			// The parameter is the full UnivID string of the object, not its integer id, so the
			// stored ids must be in that string form.
			DataConnectionSQLParameter parID = new DataConnectionSQLParameter(DataConnectionAPIShared.DataConnection.PSParameterSymbol + "par1", DbType.String, inputObject.ID.ToString());
			DataTable dtv = DataConnectionAPIShared.GetInstance().ExecuteSQL("CustomAttributeValue_GetAttributeValues", parID);
			foreach (DataRow dr in dtv.Rows)
			{
				// GetInstance returns null for an unknown attribute name id, and the value is
				// still added with a null AttributeName.
				CustomAttributeName anm = CustomAttributeName.GetInstance(Utils.GetInt32(dr, 0));
				CustomAttributeValue val;
				val = new CustomAttributeValue(anm, inputObject.ID.ToString(), Utils.GetInt32(dr, 1), Utils.getValidMultiStringVal(dr, 2, MultistringType.LongDescription), Utils.getValidMultiStringVal(dr, 3, MultistringType.LongDescription));
				vals.Add(val);
			}
			dtv.Dispose();
			return vals.ToArray();
		}

		/// <summary>
		/// Fields are set once here and only exposed through getters, so instances do not change
		/// after construction.
		/// </summary>
		internal CustomAttributeValue(CustomAttributeName name, string newid, int newsequence, Multistring newvalue, Multistring newdescription)
		{
			customattname = name;
			id = newid;
			sequence = newsequence;
			value = newvalue;
			description = newdescription;
		}
		/// <summary>
		/// Returns the IUnivIDObject associated with this attribute name
		/// </summary>
		/// <returns></returns>
		public IUnivIDObject GetUnivIDObject()
		{
			UnivID _u;
			try
			{
				// An id that does not parse as a UnivID gives null instead of an exception;
				// GetUnivIDObjectX lets the exception through.
				_u = new UnivID(id);
			}
			catch (Exception)
			{ return null; }
			return _u.GetInstance();
		}
		/// <summary>
		/// Returns the IUnivIDObject associated with this attribute name
		/// </summary>
		/// <returns></returns>
		public IUnivIDObject GetUnivIDObjectX()
		{
			return (new UnivID(id)).GetInstanceX();
		}

		/// <summary>
		/// The id being assigned to this observation
		/// </summary>
		public string ID
		{
			get { return id; }
		}
		/// <summary>
		/// The attribute name assigned to this object
		/// </summary>
		public CustomAttributeName AttributeName
		{
			get { return customattname; }
		}
		/// <summary>
		/// An integer used for ordering. Objects of this type ordered by attributename with equal attributenames 
		/// ordered by this value.
		/// </summary>
		public int Sequence
		{
			get { return sequence; }
		}
		/// <summary>
		/// The multistring value of the attribute being assigned to this object
		/// </summary>
		public Multistring AttributeValue
		{
			get { return value; }
		}
		/// <summary>
		/// A multistring description of the attribute being assigned to this object
		/// </summary>
		public Multistring AttributeValueDescription
		{
			get { return description; }
		}

		/// <summary>
		/// Order is by ID string, then attribute name id, then attribute value; Sequence takes no
		/// part, so two values differing only in Sequence compare as equal.
		/// </summary>
		public int CompareTo(CustomAttributeValue obj)
		{
			// First compare IDs.
			int c = ID.CompareTo(obj.ID);
			if (c < 0) { return -1; }
			if (c > 0) { return 1; }
			// Next compare attribute names
			int an1 = 0;
			// A missing name or ID on either side counts as 0, so it sorts before every positive id.
			if (AttributeName != null && AttributeName.ID != null) { an1 = AttributeName.ID.IDAsInt; }
			int an2 = obj.AttributeName != null && obj.AttributeName.ID != null ? obj.AttributeName.ID.IDAsInt : 0;
			if (an1 < an2) { return -1; }
			if (an1 > an2) { return 1; }
			// Next compare attribute values
			int av = 0;
			// A null value on this side compares as equal to any value on the other side.
			if (AttributeValue != null) { av = AttributeValue.CompareTo(obj.AttributeValue); }
			// Compare
			if (av < 0) { return -1; }
			if (av > 0) { return 1; }
			return 0;
		}

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			if (this.AttributeName != null)
			{
				sb.Append(AttributeName.ToString());
			}
			if (this.AttributeValue != null)
			{
				sb.Append(" - " + this.AttributeValue.ToString());
			}
			if (this.AttributeValueDescription != null)
			{
				sb.Append(" " + this.AttributeValueDescription.ToString());
			}
			return sb.ToString();
		}
	}
}
