using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;

namespace BrimeDex.APIShared.Content
{

  /// <summary>
  /// This class represents a dosage form in which a medication is supplied.
  /// This class has an associated cache.
  /// </summary>
  [Serializable]
  public sealed class DosageForm : CodeDescription
  {

    private new const int FLD_DOSAGE_FORM_ID = 0;

    private new const int FLD_DOSAGE_FORM_DESC_SHORT = 1;

    private new const int FLD_DOSAGE_FORM_DESC_LONG = 2;

    private const int FLD_RX_UOM_ID = 3;

    /// <summary>
    /// These two indexes apply to rows of the med-dosage-form query in LoadAll, not to the load-all
    /// row, so they overlap the ones above.
    /// </summary>
    private const int FLD_OV_DOSAGE_FORM_ID = 0;

    private const int FLD_MED_DOSAGE_FORM_ID = 1;

    /// <summary>
    /// Univ-Id type that can be used for the DosageForm
    /// </summary>
    public static UnivIDType UnividType { get; internal set; }

    static DosageForm()
    {
      init();
    }
    private static void init()
    {
      UnividType = UnivIDType.Register("DOSEFRM", "Dosage Form", new Factory(), true);
      Cache.Register(UnividType, new MyCache());
    }

    /// <summary>
    /// Replaced in LoadAll with the shared list from the med-dosage-form map; stays empty for forms
    /// with no med IDs.
    /// </summary>
    private List<int> intMedDosageFormIDs = new List<int>();

    private readonly UnivID rxUOMID;

  /// <summary>
  /// Marked NonSerialized, so a deserialized instance reloads its route links on first use.
  /// </summary>
  [NonSerialized()]
    private ClinicalRouteDosageForm[] clinicalRoutes;

    /// <summary>
    /// Initializes a new instance of the <see cref="DosageForm"/> class.
    /// </summary>
    /// <param name="row">The row.</param>
    private DosageForm(DataRow row)
      : base
      (
      new UnivID(UnivIDDomain.GALRITIX, UnividType, Utils.GetInt32(row, FLD_DOSAGE_FORM_ID)),
      new Multistring(row[FLD_DOSAGE_FORM_DESC_LONG].ToString(), Utils.APILocale, false, MultistringType.LongDescription)
      )
    {

      Description.AddEntry(row[FLD_DOSAGE_FORM_DESC_SHORT].ToString(), Utils.APILocale, false, MultistringType.ShortDescription);
      rxUOMID = row[FLD_RX_UOM_ID] is DBNull ? null : new UnivID(UnivIDDomain.GALRITIX, UnitOfMeasure.UnividType, Utils.GetInt32(row, FLD_RX_UOM_ID));

    }

    /// <summary>
    /// Returns the DosageForm with the specified id.
    /// </summary>
    /// <param name="id">The id.</param>
    /// <returns>DosageForm.</returns>
    public static DosageForm GetInstance(int id)
    {
      return (DosageForm)GetInstance(UnividType, id);
    }

    /// <summary>
    /// Returns the DosageForm with the specified id.
    /// </summary>
    /// <param name="id">The id.</param>
    /// <returns>DosageForm.</returns>
    public static DosageForm GetInstanceX(int id)
    {
      return (DosageForm)GetInstanceX(UnividType, id);
    }

    /// <summary>
    /// Returns an array of all DosageForms.
    /// </summary>
    /// <returns>DosageForm[].</returns>
    public static DosageForm[] GetAll()
    {
      // An empty cache triggers re-registration of the type and cache before reading.
      if (cache.CurrentSize == 0)
        init();
      return (DosageForm[])cache.ToArray(new DosageForm[0]);
    }

    private static ICache cache
    {
      // Reads the cache held by the registered factory rather than looking it up by type as
      // ClinicalRoute does.
      get { return ((AllOrNoneFactory)UnivIDObjectFactory.GetFactory(UnividType)).GetCache(); }
    }

    /// <summary>
    /// Gets the dosage form from med dosage form.
    /// </summary>
    /// <param name="medDoseFormID">The med dose form ID.</param>
    /// <returns>DosageForm.</returns>
    public static DosageForm GetDosageFormFromMedDosageForm(int medDoseFormID)
    {
      // Zero is treated as "no med dosage form" and returns null without loading all forms.
      if (medDoseFormID == 0)
      {
        return null;
      }

      DosageForm[] allDoseForms = GetAll();
      // Scans every form and returns the first whose med ID list holds the ID; if two forms share
      // a med ID the earlier in cache order wins.
      for (int x = 0; x < allDoseForms.Length; x++)
      {
        if (allDoseForms[x].intMedDosageFormIDs.Contains(medDoseFormID))
        {
          return allDoseForms[x];
        }
      }

      return null;
    }

    /// <summary>
    /// Gets the rx unit of measure.
    /// </summary>
    /// <value>The NDDFRXUOM unit.</value>
    public UnitOfMeasure RXUnit
    {
      get { return rxUOMID != null ? (UnitOfMeasure)rxUOMID.GetInstance() : null; }
    }

    /// <summary>
    /// Gets the NDDF med dosage form i ds.
    /// </summary>
    /// <value>The NDDFMed dosage form i ds.</value>
    public int[] NDDFMedDosageFormIDs
    {
      get { return intMedDosageFormIDs.ToArray(); }
    }

    /// <summary>
    /// Retrieves the settings for each legal clinical route of administration for the calling dosage form.
    /// </summary>
    /// <returns>Returns an array of ClinicalRouteDosageForm objects representing each legal setting for the calling dosage form of administration.</returns>
    public ClinicalRouteDosageForm[] GetClinicalRouteDosageForms()
    {
      if (this.clinicalRoutes == null)
      {
        IDataConnection connection = DataConnectionAPIShared.GetInstance();
        DataConnectionSQLParameter par1 = new DataConnectionSQLParameter("par1", DbType.Int32, this.ID.IDAsInt);

        DataTable table = connection.ExecuteSQL("DosageForm_loadClinicalRouteVerbs", par1);
        // The array is sized from the row count and filled before it is published, so another
        // thread never sees empty entries.
        ClinicalRouteDosageForm[] routes = new ClinicalRouteDosageForm[table.Rows.Count];

        for (int x = 0; x < table.Rows.Count; x++)
        {
          routes[x] = new ClinicalRouteDosageForm(table.Rows[x]);
        }
        this.clinicalRoutes = routes;

        // The table is disposed only on success; an exception while building entries leaves it to
        // the finalizer.
        table.Dispose();
      }

      // A shallow copy is returned, so callers can reorder or overwrite slots without affecting
      // the cached array; the entries themselves are shared.
      return (ClinicalRouteDosageForm[])this.clinicalRoutes.Clone();
    }

    /// <summary>
    /// Retrieves the setting for a particular clinical route of administration for the calling dosage form.
    /// </summary>
    /// <param name="clinicalRoute">The ClinicalRoute for which to retrieve the ClinicalRouteDosageForm information.</param>
    /// <returns>Returns a ClinicalRouteDosageForm representing the legal setting for the specified ClinicalRoute object for the calling dosage form of administration.</returns>
    public ClinicalRouteDosageForm GetClinicalRouteDosageForm(ClinicalRoute clinicalRoute)
    {
      if (clinicalRoute == null)
      {
        return null;
      }

      foreach (ClinicalRouteDosageForm dosageForm in this.GetClinicalRouteDosageForms())
      {
        // Dereferences the resolved route, which throws if the linked route ID is not in the route
        // cache.
        if (dosageForm.ClinicalRoute.Equals(clinicalRoute))
        {
          return dosageForm;
        }
      }

      return null;
    }

    /// <summary>
    /// Cache holding all dosage forms.
    /// </summary>
    private sealed class MyCache : AllOrNoneUnivIDCache
    {
      internal MyCache():
        base(UnivIDDomain.GALRITIX, UnividType){}
    }

    /// <summary>
    /// Class Factory.
    /// </summary>
    private sealed class Factory : AllOrNoneFactory
    {
      /// <summary>
      /// Gets the instance.
      /// </summary>
      /// <param name="row">The row.</param>
      /// <returns>IUnivIDObject.</returns>
      protected override IUnivIDObject GetInstance(DataRow row)
      {
        return new DosageForm(row);
      }

      /// <summary>
      /// Gets the type of the univ ID.
      /// </summary>
      /// <returns>UnivIDType.</returns>
      protected override UnivIDType GetUnivIDType()
      {
        return UnividType;
      }

      /// <summary>
      /// Gets the load all SQL.
      /// </summary>
      /// <returns>System.String.</returns>
      protected override string GetLoadAllSQL()
      {
        return "DosageForm_LoadAll";
      }

      /// <summary>
      /// Gets the data connection.
      /// </summary>
      /// <returns>IDataConnection.</returns>
      protected override IDataConnection GetDataConnection()
      {
        return DataConnectionAPIShared.GetInstance();
      }

      /// <summary>
      /// Gets the instance.
      /// </summary>
      /// <param name="univID">The univ ID.</param>
      /// <returns>IUnivIDObject.</returns>
      public override IUnivIDObject GetInstance(UnivID univID)
      {
        // IDs from any other domain give null rather than a lookup.
        if (!univID.Domain.Equals(this.UnivIDDomain)) return null;
        return (DosageForm)GetCache().GetItem(univID);
      }

      /// <summary>
      /// Gets the univ ID domain.
      /// </summary>
      /// <value>The univ ID domain.</value>
      public override UnivIDDomain UnivIDDomain
      {
        get { return UnivIDDomain.GALRITIX; }
      }

      internal override Hashtable LoadAll(ICache cache)
      {

        Hashtable medDosageForms = null;
        Hashtable dosageForms = null;
        DataTable dt;

        // Need to first query for the med doses ids that go with each dosage form
        using (dt = DataConnectionAPIShared.GetInstance().ExecuteSQL("DosageForm_MedDosageForms"))
        {
          medDosageForms = new Hashtable(dt.Rows.Count);

          foreach (DataRow row in dt.Rows)
          {
            // Builds the key from the string form of column 0, and it must equal the ID built from
            // the integer column in the constructor, or the med IDs are never attached.
            UnivID univ = new UnivID(UnivIDDomain.GALRITIX, UnividType, row[0].ToString());
            List<int> medDoseIDs = null;

            if (medDosageForms.ContainsKey(univ))
            {
              medDoseIDs = (List<int>)medDosageForms[univ];
            }
            else
            {
              // Create a new list that will hold the med dose ids
              medDoseIDs = new List<int>();
              medDosageForms.Add(univ, medDoseIDs);
            }

            // Several rows per dosage form collect into one list; for example, rows (10,3) and
            // (10,1) give form 10 the list [3,1], which is sorted to [1,3] below.
            medDoseIDs.Add(Utils.GetInt32(row, 1));
          }
        }

        // Now build the list of DosageForm objects.
        // This will set the list of Med dose ids as well.
        using (dt = DataConnectionAPIShared.GetInstance().ExecuteSQL("DosageForm_LoadAll"))
        {
          dosageForms = new Hashtable(dt.Rows.Count);

          foreach (DataRow row in dt.Rows)
          {
            DosageForm doseForm = new DosageForm(row);

            // Check to see if this DosageForm has any associated medDoseFormIDs.
            // Then add the medDoseFormIDs to the DosageForm.
            if (medDosageForms.ContainsKey(doseForm.ID))
            {

              // The list from the map is adopted directly, and the sort is needed because
              // GetDosageFormFromMedDosageForm callers and NDDFMedDosageFormIDs see it in that
              // order.
              doseForm.intMedDosageFormIDs = (List<int>)medDosageForms[doseForm.ID];
              doseForm.intMedDosageFormIDs.Sort();
            }

            dosageForms.Add(doseForm.ID, doseForm);
          }
        }

        // All forms are stored in one step, so readers never see a half-loaded cache.
        cache.PutAllOrNone(dosageForms);
        // Clearing the map leaves the lists now owned by the DosageForm objects intact, since only
        // the map's references are dropped.
        medDosageForms.Clear();

        return dosageForms;
      }
    }
  }
}
