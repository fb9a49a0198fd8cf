/*
 * Patient body surface area, validated at construction. The amount must be non-negative, and the
 * unit must be convertible to square meters without requiring another patient parameter.
 */
using System;
using System.Collections.Generic;
using BrimeDex.APIShared.Content;
namespace BrimeDex.APIShared{
  [Serializable()]
  public class PatientBodySurfaceArea : MeasuredAmountWrappedObject, IPatientParameter {
    readonly static UnitOfMeasure valid_baseunit = UnitOfMeasure.MeterSquared;

    /// <summary>
    /// A null unit fails IsValidUnitOfMeasure and throws the generic Exception. Zero is accepted: 0
    /// m² constructs but reports IsNull.
    /// </summary>
    public PatientBodySurfaceArea(decimal amount, UnitOfMeasure unit) {
      if (amount < 0 )
        throw new ArgumentOutOfRangeException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Utils.GetResourceMessageString("PatientBSA_ArgumentOutOfRangeMessage"), amount));
      // This binds to the class's own hiding IsValidUnitOfMeasure, not the base version that
      // accepts every unit.
      if (!IsValidUnitOfMeasure(unit))
        throw new Exception(string.Format(System.Globalization.CultureInfo.CurrentCulture, Utils.GetResourceMessageString("PatientBSA_ArgumentWrongUnits")));
      measuredAmount = new MeasuredAmount(amount, unit);
    }
    public override string ToString() {
      return string.Format("A Patient BSA Amount of {0}", ToMeasuredAmount());
    }
    /// <summary>
    /// This hides rather than overrides, so code holding the value as MeasuredAmountWrappedObject
    /// gets the base check, where a zero amount with a unit is not null.
    /// </summary>
    public new bool IsNull { 
      get { 
        return base.IsNull || Amount.Equals(0.0m); 
      }
    }
    /// <summary>
    /// Scans every unit and keeps those passing the same test as IsValidUnitOfMeasure.
    /// </summary>
    new public static UnitOfMeasure[] GetValidUnitsOfMeasure() {
        List<UnitOfMeasure> uoms = new List<UnitOfMeasure>();
        foreach (UnitOfMeasure uom in UnitOfMeasure.GetAll()) {
            if (uom.IsConvertible(valid_baseunit) && !uom.IsPatientParameterRequired) {
                uoms.Add(uom);
            }
        }
        return uoms.ToArray();
    }
    new public static bool IsValidUnitOfMeasure(UnitOfMeasure uom) {
        return (uom != null) && ((uom.IsConvertible(valid_baseunit)) && (!uom.IsPatientParameterRequired));
    }
   }
}
