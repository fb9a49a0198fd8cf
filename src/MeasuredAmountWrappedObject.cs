/*
 * Base for values that wrap a MeasuredAmount set by subclasses. It exposes the amount and unit
 * with null-tolerant defaults and a default unit check that accepts every unit.
 */
using System;
using System.Linq;
using BrimeDex.APIShared.Content;
namespace BrimeDex.APIShared{
  public abstract class MeasuredAmountWrappedObject {
    protected MeasuredAmount measuredAmount;

    /// <summary>
    /// Also null when an amount exists but has no unit.
    /// </summary>
    public bool IsNull{
      get{ return measuredAmount == null || measuredAmount.Unit == null; }
    }
    public MeasuredAmount ToMeasuredAmount() { 
      return measuredAmount;
    }
    public UnitOfMeasure Unit {
      get{
          if (measuredAmount != null) {
              return measuredAmount.Unit;
          }
          return null;
      }
    }
    /// <summary>
    /// A missing amount reads as zero, so callers cannot tell it from a real zero without checking
    /// IsNull.
    /// </summary>
    public decimal Amount {
      get {
          if (measuredAmount != null)
          {
              return measuredAmount.Amount;
          }
          else
          {
              return decimal.Zero;
          }
      }
    }
    /// <summary>
    /// Subclasses hide these statics with new, and unqualified calls inside a subclass bind to the
    /// subclass version.
    /// </summary>
    public static UnitOfMeasure[] GetValidUnitsOfMeasure() {
        return UnitOfMeasure.GetAll();
    }
    public static bool IsValidUnitOfMeasure(UnitOfMeasure uom) {
        // Linear search using the array's equality check; null matches only if GetAll contains
        // null.
        return GetValidUnitsOfMeasure().Contains(uom);
    }
    public override string ToString() {
      // No wrapped amount gives an empty string.
      return measuredAmount == null ? string.Empty : measuredAmount.ToString();
    }
  }
}
