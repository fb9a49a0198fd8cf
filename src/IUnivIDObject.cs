using System;

namespace BrimeDex.APIShared
{
	/// <summary>
	///  Methods and properties which all UnivIDObjects must implement
	/// </summary>
	public interface IUnivIDObject : IComparable
	{
		/// <summary>
		///  The UnivID associated with this object
		/// </summary>
		UnivID ID { get; }
		/// <summary>
		///  The description of this object
		/// </summary>
		Multistring Description { get; }
	}
}
