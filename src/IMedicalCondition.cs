namespace BrimeDex.APIShared
{
	/// <summary>
	/// An interface containing properties and methods which are needed in methods which need to 
	/// search for objects of this type.
	/// </summary>
	public interface IMedicalCondition
	{
		/// <summary>
		/// Globally unique ID
		/// </summary>
		UnivID ID { get; }
		/// <summary>
		/// GPI DX Descriptions, GALRITIX Treatment condition (multistring obj)
		/// </summary>
		Multistring Description { get; }
		/// <summary>
		/// GPI treatment coding (int)
		/// </summary>
		int DxID { get; }
	}
}
