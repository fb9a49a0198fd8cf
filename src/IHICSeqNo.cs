using System.Linq;

namespace BrimeDex.APIShared
{
	/// <summary>
	/// An interface describing classes which implement the hierarchical ingredient code defined in NDDF
	/// </summary>
	/// <remarks>
	/// Often, this interface will be implemented by a multi-interface, both inheriting from this interface and the 
	/// IUnivIDObject interface.
	/// </remarks>
	public interface IHICSeqNo : IUnivIDObject
	{
		/// <summary>
		/// Returns the item at the top of the HIC tree below the null node
		/// </summary>
		/// <remarks>
		/// If the object itself is an IHICSeqNo with a null node, the object itself should be returned.
		/// Null is an allowable object for this method to return.
		/// </remarks>
		IHICSeqNo HICRoot { get; }
	}
}
