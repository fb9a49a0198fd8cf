/*
 * Dose types, read as one whole set through DoseType_LoadAll. The static constructor registers the
 * DOSETYPE UnivIDType with an all-or-none factory and cache, then resolves five fixed ids into
 * static properties. Rows become DoseType objects through the private constructor, which reads
 * columns by fixed position. Lookups by id go through CodeDescription, and GetAll reads the
 * factory's cache, which loads the current client's set on first use.
 */
using System;
using System.Data;

namespace BrimeDex.APIShared {
  [Serializable()]
  public sealed class DoseType : CodeDescription {
    /// <summary>
    /// Column positions in each row of the load result; the SQL must return its columns in this
    /// order.
    /// </summary>
    private const int FLD_DOSE_TYPE_ID = 0;
    private const int FLD_DOSE_TYPE_DESC = 1;
    private const int FLD_LEGACY_DOSE_TYPE_CD = 2;
    private const int FLD_OV_ADJUSTMENT_IND = 3;

    private readonly string legacyDoseTypeCode;
    private readonly bool orderViewAdjustmentInd;

    static DoseType() {
      // Runs once before DoseType is first used. An exception here surfaces as
      // TypeInitializationException and leaves the type unusable for the rest of the process.
      init();
    }
    public static UnivIDType UnividType {get; internal set;}
    private static void init() {
      // The type is registered before the cache because MyCache reads UnividType in its
      // constructor.
      UnividType = UnivIDType.Register("DOSETYPE", "Dosing Type", new Factory(), true);
      Cache.Register(UnividType, new MyCache());
      // Ids 1, 2, 3, 6 and 7 must exist. A missing one becomes a RowNotInTableException naming the
      // UnivID, which aborts type initialisation.
      try {
        Loading = (DoseType)new UnivID(UnivIDDomain.GALRITIX, UnividType, 1).GetInstanceX();
        Maintenance = (DoseType)new UnivID(UnivIDDomain.GALRITIX, UnividType, 2).GetInstanceX();
        Post_Dialysis =
          (DoseType) new UnivID(UnivIDDomain.GALRITIX, UnividType, 3).GetInstanceX();
        Test = (DoseType)new UnivID(UnivIDDomain.GALRITIX, UnividType, 6).GetInstanceX();
        Single = (DoseType)new UnivID(UnivIDDomain.GALRITIX, UnividType, 7).GetInstanceX();
      } catch (IDNotFoundException ifdex) {
        throw new System.Data.RowNotInTableException(string.Format("It appears that galritix_dose_type is empty or missing a key value. Dose Type {0} is required for this application!", ifdex.UnivID), ifdex);
      }
    }
    /// <summary>
    /// The row goes to the base constructor. The legacy code is taken as the column's string form,
    /// and the indicator is read through Utils.GetIndicator.
    /// </summary>
    private DoseType(DataRow row) : base(UnividType, row) {
      legacyDoseTypeCode = row[FLD_LEGACY_DOSE_TYPE_CD].ToString();
      orderViewAdjustmentInd = Utils.GetIndicator(row, FLD_OV_ADJUSTMENT_IND);
    }
    private sealed class MyCache : AllOrNoneUnivIDCache {
      internal MyCache() : base(UnivIDDomain.GALRITIX, UnividType) { }
    }
    private sealed class Factory : AllOrNoneFactory {
      protected override IUnivIDObject GetInstance(DataRow row) {
        return new DoseType(row);
      }
      protected override UnivIDType GetUnivIDType() {
        return UnividType;
      }
      protected override string GetLoadAllSQL() {
        return "DoseType_LoadAll";
      }
      protected override IDataConnection GetDataConnection() {
        return APIShared.DataConnectionAPIShared.GetInstance();
      }
    }

    public static DoseType GetInstance(int id) {
      return (DoseType)CodeDescription.GetInstance(UnividType, id);
    }
    public static DoseType GetInstanceX(int id) {
      return (DoseType)CodeDescription.GetInstanceX(UnividType, id);
    }

    public static DoseType[] GetAll() {
      // An empty cache for the current client reruns init, which registers and resolves again.
      if (cache.CurrentSize == 0) init();
      // CurrentSize is read twice, each time through the cache property. ToArray uses only the
      // array's element type, so the result is a real DoseType[] and the cast succeeds.
      return (DoseType[])cache.ToArray(new DoseType[cache.CurrentSize]);
    }
    
    private static ICache cache {
      get {
        // Each access asks the factory for its cache, which loads the current client's set if it
        // is missing.
        return ((AllOrNoneFactory)UnivIDObjectFactory.GetFactory(UnividType)).GetCache();
      }
    }
    
    /// <summary>
    /// The Loading dose type.
    /// </summary>
    public static DoseType Loading { get; internal set; }
    /// <summary>
    /// The Maintenance dose type.
    /// </summary>
    public static DoseType Maintenance { get; internal set; }
    /// <summary>
    /// The post-Dialysis dose type.
    /// </summary>
    public static DoseType Post_Dialysis { get; internal set; }
    /// <summary>
    /// The test dose type.
    /// </summary>
    public static DoseType Test { get; internal set; }
    /// <summary>
    /// The single-dose dose type.
    /// </summary>
    public static DoseType Single { get; internal set; }
    public string LegacyDoseTypeCode { get { return legacyDoseTypeCode; } }
    public bool IsAdjustedTypeInOrderView { get { return orderViewAdjustmentInd; } }
  }
}
