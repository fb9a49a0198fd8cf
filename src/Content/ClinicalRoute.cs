using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;

namespace BrimeDex.APIShared.Content
{

  /// <summary>
  /// This class represents a single route that is used to administer a medication through the
  /// body's biological systems, national-level (e.g. United States) context.
  /// 
  /// National-level routes are assigned by each member country based on theles listed for:
  /// 1. Absorption 
  /// 2. Absorption Location 
  /// 3. Distribution Location 
  /// 4. Site of Action
  /// 
  /// This class has an associated cache.
  /// </summary>
  public sealed class ClinicalRoute : CodeDescription
  {
    private static readonly string CLINICAL_ROUTE_ADVERB_EXCEPTIONS;

    private new const int FLD_RT_ID = 0;

    private new const int FLD_RT_DESC_SHORT = 1;

    private new const int FLD_RT_DESC_LONG = 2;

    private new const int FLD_RT_ADVERB = 3;

    private const int FLD_DRCM_RT_ID = 4;

    private const int FLD_DRCM_SCREEN_RT_ID = 5;

    private const int FLD_POEM_RT_ID = 6;

    private const int FLD_MED_RT_ID = 7;

    private const int FLD_OV_CLINICAL_RT_ID = 8;

    private const int FLD_GCRT = 9;

    private const int FLD_DISC_RT_CODE = 10;

    private const int FLD_DISC_RT_ADMIN_TEXT = 11;

    private const int FLD_VALID_CNS_RT_CODE = 12;

    private readonly Multistring adverb;

    private readonly bool isDiscRoute;

    private readonly Multistring discRouteAdminText;

    private readonly string strDRCMRouteID;

    private readonly string strDRCMScreenRouteID;

    private readonly int intPOEMRouteID;

    private volatile ClinicalRoute[] discSingleRoutes;

    private volatile ClinicalRouteDosageForm[] dosageForms;

    public static UnivIDType UnividType { get; private set; }

    /// <summary>
    /// This class represents a single route that is used to administer a medication through the
    /// body's biological systems.  This class has an associated cache.
    /// </summary>
    /// <value>The IV.</value>
    public static ClinicalRoute IV { get; internal set; }
    /// <summary>
    /// This class represents a single route that is used to administer a medication through the
    /// body's biological systems.  This class has an associated cache.
    /// </summary>
    /// <value>The oral.</value>
    public static ClinicalRoute Oral { get; internal set; }

    private static List<string> continuousRouteID = new List<string>();
    // Added after 6.4
    private const string CLINRT_CACHENAME = "CLINRT_ID";

    static ClinicalRoute()
    {
      // The setting replaces the built-in list whole, and each ID must be wrapped in pipes,
      // because the constructor matches "|" + ID + "|" as a substring.
      CLINICAL_ROUTE_ADVERB_EXCEPTIONS = !string.IsNullOrEmpty(Config.GetSetting("ClinicalRouteAdverbExceptions")) ? Config.GetSetting("ClinicalRouteAdverbExceptions") : "|186|194|206|212|215|216|217|232|233|";
      // Runs after the exception list is set, because init loads every route and each constructor
      // reads that list.
      init();
    }

    private static void init()
    {
      {
        // Registration must come before the lookups below, since GetInstanceX resolves through
        // this type's factory and cache.
        UnividType = UnivIDType.Register("CLINRT", "Clinical Route", new Factory(), true);
        Cache.Register(UnividType, new MyCache());
        // A second cache keyed by route ID string, used only to remember the associated DRC screen
        // route for each route.
        Cache.Register(CLINRT_CACHENAME, new GALRITIXObjectCache(UnivIDDomain.GALRITIX));
      }
      try
      {
        // IV (194) and Oral (212) must exist in the load-all result; a missing one stops type
        // initialization with RowNotInTableException.
        ClinicalRoute.IV = (ClinicalRoute) new UnivID(UnivIDDomain.GALRITIX, UnividType, 194).GetInstanceX();
        ClinicalRoute.Oral = (ClinicalRoute) new UnivID(UnivIDDomain.GALRITIX, UnividType, 212).GetInstanceX();
      }
      catch (IDNotFoundException e)
      {
        throw new RowNotInTableException(string.Format("It appears that the galritix_master_route is empty or missing a key value. Clinical Route {0} is required for this application!", e.UnivID), e);
      }

      {
        // Each returned row gives a route ID that IsContinuous treats as continuous; the list is
        // only appended to, so a repeated init adds duplicates, which Contains ignores.
        using (DataTable dataTable = DataConnectionAPIShared.GetInstance().ExecuteSQL("ClinicalRoute_RouteType"))
        {
          foreach (DataRow row in dataTable.Rows)
          {
            ClinicalRoute.continuousRouteID.Add(Utils.GetString(row, 0));
          }
        }
      }
    }

    /// <summary>
    /// This class represents a single route that is used to administer a medication through the
    /// body's biological systems.
    /// </summary>
    /// <param name="row">DataRow containing table columns</param>
    private ClinicalRoute(DataRow row)
      : base
      (
      new UnivID(UnivIDDomain.GALRITIX, UnividType, Utils.GetInt32(row, FLD_RT_ID)),
      new Multistring(row[FLD_RT_DESC_LONG].ToString(), Utils.APILocale, false, MultistringType.LongDescription)
      )
    {
      Description.AddEntry(row[FLD_RT_DESC_SHORT].ToString(), Utils.APILocale, false, MultistringType.ShortDescription);

      string strTempAdverb = string.Empty;
      string strTempAdverb2 = string.Empty;

      // Starting with release 9.9.1 if the adverb is null then it can use the code description.
      if (!(row[FLD_RT_ADVERB] is DBNull))
      {
        strTempAdverb = row[FLD_RT_ADVERB].ToString();
        strTempAdverb2 = row[FLD_RT_ADVERB].ToString();
      }

      // For IDs in the exception list, the short adverb is replaced by the route's short
      // description, while the long adverb keeps the database value.
      if (CLINICAL_ROUTE_ADVERB_EXCEPTIONS.Contains("|" + ID.ID + "|"))
      {
        strTempAdverb2 = row[FLD_RT_DESC_SHORT].ToString();
      }

      // An empty or null adverb column gives no long entry; the adverb is then built from the
      // short entry alone, or stays null when both are empty.
      adverb = string.Empty.Equals(strTempAdverb) ? null : new Multistring(strTempAdverb, Utils.APILocale, false, MultistringType.LongDescription);

      if (!string.Empty.Equals(strTempAdverb2))
      {
        if (adverb != null)
        {
          adverb.AddEntry(strTempAdverb2, Utils.APILocale, false, MultistringType.ShortDescription);
        }
        else
        {
          adverb = new Multistring(strTempAdverb2, Utils.APILocale, false, MultistringType.ShortDescription);
        }
      }

      isDiscRoute = Utils.GetIndicator(row, FLD_DISC_RT_CODE);
      discRouteAdminText = row[FLD_DISC_RT_ADMIN_TEXT] is DBNull ? null : new Multistring(row[FLD_DISC_RT_ADMIN_TEXT].ToString(), Utils.APILocale, false, MultistringType.LongDescription);
      // DRCM and screen IDs stay null when the column is DBNull, and
      // GetAssociatedDRCScreenClinicalRoute relies on that null to skip its query.
      strDRCMRouteID = row[FLD_DRCM_RT_ID] is DBNull ? null : Utils.GetString(row, FLD_DRCM_RT_ID);
      strDRCMScreenRouteID = row[FLD_DRCM_SCREEN_RT_ID] is DBNull ? null : Utils.GetString(row, FLD_DRCM_SCREEN_RT_ID);
      intPOEMRouteID = Utils.GetInt32(row, FLD_POEM_RT_ID);
    }

    /**@returns true if continuous*/
    public bool IsContinuous
    {
      // Compares against the ID string, so the IDs loaded in init must be formatted the same way
      // as ID.ID.
      get { return continuousRouteID.Contains(ID.ID); }
    }

    /// <summary>
    /// Returns a singleton instance of a ClinicalRoute based on the specified Univ-ID
    /// </summary>
    /// <param name="id">
    /// The Univ-ID code of the record to retrieve.
    /// </param>
    /// <returns>returns an instance of a ClinicalRoute object.</returns>
    public static new ClinicalRoute GetInstance(int id)
    {
      return (ClinicalRoute)CodeDescription.GetInstance(UnividType, id);
    }

    /// <summary>
    /// Return the instance of a ClinicalRoute object based on the Univ-ID.
    /// </summary>
    /// <param name="id">
    /// The Univ-ID code of the record to retrieve.
    /// </param>
    /// <returns>returns an instance of a ClinicalRoute object.</returns>
    public static new ClinicalRoute GetInstanceX(int id)
    {
      return (ClinicalRoute)CodeDescription.GetInstanceX(UnividType, id);
    }

    /// <summary>
    /// Returns an array of all ClinicalRoutes.
    /// </summary>
    /// <returns>returns an array of all ClinicalRoutes.</returns>
    public static ClinicalRoute[] GetAll()
    {
      // An empty cache triggers a full reload, which also re-registers the type and cache and
      // appends to the continuous list again.
      if (ClinicalRoute.cache.CurrentSize == 0)
      {
        ClinicalRoute.init();
      }
      return (ClinicalRoute[])ClinicalRoute.cache.ToArray(new ClinicalRoute[0]);
    }

    private static ICache cache
    {
      get { return Cache.GetCache(UnividType); }
    }

    /// <summary>
    /// Returns the adverb describing administration via this route.
    /// </summary>
    /// <value>The adverb.</value>
    public Multistring Adverb
    {
      get { return adverb; }
    }

    /// <summary>
    /// Whether this is a special ClinicalRoute specific to the Discretionary Database.
    /// </summary>
    /// <value><c>true</c> if this instance is discretionary route; otherwise, <c>false</c>.</value>
    public bool IsDiscretionaryRoute
    {
      get { return isDiscRoute; }
    }

    /// <summary>
    /// Returns the administration text for this discretionary route.
    /// </summary>
    /// <value>The discretionary route admin text.</value>
    public Multistring DiscretionaryRouteAdminText
    {
      get { return discRouteAdminText; }
    }

    /// <summary>
    /// Returns the DRC ID for this Clinical Route, if the ClinicalRoute
    /// is part of the Discretionary system.
    /// </summary>
    /// <value>The NDDFDRCM route ID.</value>
    public string NDDFDRCMRouteID
    {
      get { return strDRCMRouteID; }
    }

    /// <summary>
    /// The DRC ScreenRoute ID
    /// </summary>
    /// <value>The NDDFDRCM screen route ID.</value>
    public string NDDFDRCMScreenRouteID
    {
      get { return strDRCMScreenRouteID; }
    }

    /// <summary>
    /// Returns the POEM route identifier.
    /// </summary>
    /// <value>The NDDFPoem route ID.</value>
    public int NDDFPoemRouteID
    {
      get { return intPOEMRouteID; }
    }

    /// <summary>
    /// Retrieves the settings for each legal dosage form for administration via the calling ClinicalRoute.
    /// </summary>
    /// <returns>Returns an array of DosageForm objects representing each legal dosage form for administration via the calling ClinicalRoute.</returns>
    public ClinicalRouteDosageForm[] GetClinicalRouteDosageForms()
    {
      // Lazy load with no lock: two threads may both query, but each publishes a complete array
      // through the volatile field, so readers never see a partial list.
      if (this.dosageForms == null)
      {
        List<ClinicalRouteDosageForm> dosageForms = new List<ClinicalRouteDosageForm>();

        using (DataTable table = DataConnectionAPIShared.GetInstance().ExecuteSQL("ClinicalRoute_loadDosageFormVerbs", new DataConnectionSQLParameter("par1", DbType.Int32, ID.IDAsInt)))
        {
          foreach (DataRow dr in table.Rows)
          {
            dosageForms.Add(new ClinicalRouteDosageForm(dr));
          }
        }

        this.dosageForms = dosageForms.ToArray();
      }

      // The cached array itself is returned, so a caller that writes into it changes what later
      // callers get.
      return this.dosageForms;
    }

    /// <summary>
    /// Retrieves the setting for a particular legal dosage for administration via the calling ClinicalRoute.
    /// </summary>
    /// <param name="dosageForm">The DosageForm for which to retrieve the ClinicalRouteDosageForm information.</param>
    /// <returns>Returns a ClinicalRouteDosageForm representing the legal setting for the specified DosageForm object via the calling ClinicalRoute.</returns>
    public ClinicalRouteDosageForm GetClinicalRouteDosageForm(DosageForm dosageForm)
    {
      if (dosageForm == null)
      {
        return null;
      }

      ClinicalRouteDosageForm[] dosageForms = this.GetClinicalRouteDosageForms();

      // Linear scan returning the first match; a duplicate dosage form for this route yields only
      // the earlier row.
      for (int x = 0; x < dosageForms.Length; x++)
      {
        // Equals is called on the resolved DosageForm, so a row whose form ID does not resolve
        // will throw here.
        if (dosageForms[x].DosageForm.Equals(dosageForm))
        {
          return dosageForms[x];
        }
      }

      return null;
    }

    //Added 5.2
    /// <summary>
    /// Retrieves an array of single routes under this discretionary route. If this
    /// route is not a discretionary route than the array will be empty.
    /// </summary>
    /// <returns>Returns an array of ClinicalRoutes.</returns>
    public ClinicalRoute[] GetDiscretionarySingleRoutes()
    {
      if (this.discSingleRoutes == null)
      {
        // A non-discretionary route caches an empty array without touching the database.
        if (this.IsDiscretionaryRoute == false)
        {
          this.discSingleRoutes = new ClinicalRoute[0];
        }
        else
        {
          List<ClinicalRoute> hsDBDiscSingleRoutes = new List<ClinicalRoute>();

          using (DataTable dt = DataConnectionAPIShared.GetInstance().ExecuteSQL("ClinicalRoute_loadDiscretionarySingleRoutes", new DataConnectionSQLParameter("par1", DbType.Int32, this.ID.IDAsInt)))
          {
            foreach (DataRow dr in dt.Rows)
            {
              // Column 0 must parse as an invariant-culture integer; a route ID GetInstance cannot
              // find adds a null entry to the array.
              hsDBDiscSingleRoutes.Add(ClinicalRoute.GetInstance(int.Parse(dr[0].ToString(), CultureInfo.InvariantCulture)));
            }
          }

          this.discSingleRoutes = hsDBDiscSingleRoutes.ToArray();
        }
      }

      return this.discSingleRoutes;
    }

    /// <summary>
    /// Gets the associated DRC screen clinical route.
    /// </summary>
    /// <returns>ClinicalRoute.</returns>
    public ClinicalRoute GetAssociatedDRCScreenClinicalRoute()
    {
      ClinicalRoute returnVal = null;
      string strDecodeCacheKey = this.ID.ID;
      // Checks the shared route-ID cache first; only a found result is stored, so routes with no
      // associated screen route query again on every call.
      returnVal = (ClinicalRoute)Cache.GetCache(ClinicalRoute.CLINRT_CACHENAME).GetItem(strDecodeCacheKey);

      // Routes without a screen route ID never query and return null.
      if (returnVal == null && this.NDDFDRCMScreenRouteID != null)
      {
        // Then try to lookup
        using (DataTable dt = DataConnectionAPIShared.GetInstance().ExecuteSQL("ClinicalRoute_loadAssociatedDRCScreenClinicalRoutes", new DataConnectionSQLParameter("par1", DbType.Int32, this.ID.IDAsInt)))
        {
          if (dt.Rows.Count > 0)
          {
            // When several rows come back, only the first is used.
            returnVal = ClinicalRoute.GetInstance(Utils.GetInt32(dt.Rows[0], 0));
            Cache.GetCache(ClinicalRoute.CLINRT_CACHENAME).Put(strDecodeCacheKey, returnVal);
          }
        }
      }

      return returnVal;
    }

    /// <summary>
    /// Cache holding all clinical routes.
    /// </summary>
    private sealed class MyCache : AllOrNoneUnivIDCache
    {
      internal MyCache()
        : base(UnivIDDomain.GALRITIX, ClinicalRoute.UnividType)
      {
      }
    }

    /// <summary>
    /// Factory creating ClinicalRoute instances from database rows.
    /// </summary>
    private sealed class Factory : AllOrNoneFactory
    {
      protected override IUnivIDObject GetInstance(DataRow row)
      {
        return new ClinicalRoute(row);
      }

      protected override UnivIDType GetUnivIDType()
      {
        return ClinicalRoute.UnividType;
      }

      protected override string GetLoadAllSQL()
      {
        return "ClinicalRoute_LoadAll";
      }

      protected override IDataConnection GetDataConnection()
      {
        return DataConnectionAPIShared.GetInstance();
      }
    }
  }
}
