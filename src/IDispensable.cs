using BrimeDex.APIShared.Content;

namespace BrimeDex.APIShared
{
	/// <summary>
	/// The standard set of attributes of classes which are dispensable
	/// </summary>
	public interface IDispensable : IUnivIDObject
	{
		#region IDispensable Members

		/// <summary>
		/// Return a representation of the hierarchical object with ingredient strengths 
		/// at the correct level of the hierarchy
		/// </summary>
		/// <returns>An unhiearchical represenatation of ingredient strengths</returns>
		/// <remarks>
		/// To GroupBy, two things must be true. First, any given ingredient  must appear in 
		/// only a single branch. Second, at most one (root)IHICSeqNO must appear in any level.
		/// </remarks>
		object GroupBy();
		/// <summary>
		/// The maximum strength of this dispensable
		/// </summary>
		/// <remarks>
		/// Units may or may not be present. When present, they are passed as 
		/// Coded objects (IUnivIDObjects).
		/// </remarks>
		MeasuredAmount Strength { get; }
		/// <summary>
		/// The time when the maximum strength is present
		/// </summary>
		/// <remarks>
		/// If null, assume at time of dispensing.
		/// </remarks>
		IngredientStrengthTypeCode StrengthTypeCode { get; }
		/// <summary>
		/// The ingredient associated with the strength in multi-active drugs, or null if none specified
		/// </summary>
		IHICSeqNo StrengthIngredient { get; }
		/// <summary>
		/// The piece count, regardless of source
		/// </summary>
		int PieceCount { get; }
		/// <summary>
		/// The source of the information on the piece count
		/// </summary>
		CodeDescription PieceCountSourceCode { get; }
		/// <summary>
		/// The per-item cost of the item
		/// </summary>
		decimal ItemCost { get; }
		/// <summary>
		/// The access cost of the item
		/// </summary>
		/// <remarks>
		/// Fees and other charges to ensure access to the item. Delivery 
		/// and handling charges. Any charge beyond the cost of the item.
		/// </remarks>
		decimal AccessCost { get; }
		/// <summary>
		/// The additional cost of opening or splitting the package in 
		/// order to dispense this item.
		/// </summary>
		decimal SplitCost { get; }
		/// <summary>
		/// Get the strength of an ingredient in an item
		/// </summary>
		/// <returns></returns>
		IngredientStrength[] GetNDDFIngredientStrength();
		/// <summary>
		/// Get the strength of an ingredient in an item
		/// </summary>
		/// <param name="ingredient">The ingredient for which strength is being requested</param>
		/// <returns></returns>
		IngredientStrength GetNDDFIngredientStrength(IHICSeqNo ingredient);
		/// <summary>
		/// The item's dose form
		/// </summary>
		DosageForm DoseForm { get; }

		#endregion
	}
}
