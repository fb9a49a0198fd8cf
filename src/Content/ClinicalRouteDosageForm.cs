using System;
using System.Data;

namespace BrimeDex.APIShared.Content
{
  /// <summary>
  /// Links a clinical route with a dosage form, holding the verb and prepositional
  /// phrase used to describe administering that dosage form via that route.
  /// </summary>
  [Serializable]
  public sealed class ClinicalRouteDosageForm
  {

    private const int FLD_CLINICAL_RT_ID = 0;

    private const int FLD_DOSAGE_FORM_ID = 1;

    private const int FLD_VERB = 2;

    private const int FLD_PREPOSITIONAL_PHRASE = 3;

    private readonly UnivID clinicalRoute;

    private readonly UnivID dosageForm;

    private readonly Multistring verb;

    private readonly Multistring prepositionalPhrase;

    /// <summary>
    /// Initializes a new instance of the <see cref="ClinicalRouteDosageForm"/> class.
    /// </summary>
    /// <param name="row">The row.</param>
    internal ClinicalRouteDosageForm(DataRow row)
    {
      // Only IDs are kept; ClinicalRoute and DosageForm are resolved from their caches on each
      // property read.
      clinicalRoute = new UnivID(UnivIDDomain.GALRITIX, ClinicalRoute.UnividType, Utils.GetInt32(row, FLD_CLINICAL_RT_ID));
      dosageForm = new UnivID(UnivIDDomain.GALRITIX, DosageForm.UnividType, Utils.GetInt32(row, FLD_DOSAGE_FORM_ID));
      verb = new Multistring(row[FLD_VERB].ToString(), Utils.APILocale, false, MultistringType.LongDescription);
      // A DBNull phrase gives null, while the verb is always built, even from a DBNull column,
      // which becomes an empty string.
      prepositionalPhrase = row[FLD_PREPOSITIONAL_PHRASE] is DBNull ? null : new Multistring(row[FLD_PREPOSITIONAL_PHRASE].ToString(), Utils.APILocale, false, MultistringType.LongDescription);
    }

    /// <summary>
    /// Returns the Clinical Route.
    /// </summary>
    /// <value>The clinical route.</value>
    public ClinicalRoute ClinicalRoute
    {
      // Resolves through the route cache each time; the result may be null if the ID is not
      // loaded.
      get { return (ClinicalRoute)clinicalRoute.GetInstance(); }
    }

    /// <summary>
    /// Returns the dosage form.
    /// </summary>
    /// <value>The dosage form.</value>
    public DosageForm DosageForm
    {
      get { return (DosageForm)dosageForm.GetInstance(); }
    }

    /// <summary>
    /// Returns the verb.
    /// </summary>
    /// <value>The verb.</value>
    public Multistring Verb
    {
      get { return verb; }
    }

    /// <summary>
    /// Returns the prepositional phrase.
    /// </summary>
    /// <value>The prepositional phrase.</value>
    public Multistring PrepositionalPhrase
    {
      get { return prepositionalPhrase; }
    }
  }
}
