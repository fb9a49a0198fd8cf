using System;
using System.Data;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BrimeDex.APIShared.Content
{
    /// <summary>
    /// Defines a unit of measure.
    /// </summary>
		[Serializable]
    public sealed class UnitOfMeasure : CodeDescription
    {
        private static Dictionary<string, UnitOfMeasure> patientparameterindex = new Dictionary<string, UnitOfMeasure>();
        /// <summary>
        /// The univid type.
        /// </summary>
        public static UnivIDType UnividType { get; internal set; }
        /// <summary>
        /// The Nanogram unit.
        /// </summary>
        public static UnitOfMeasure Nanogram { get; internal set; }
        /// <summary>
        /// The Kilogram unit.
        /// </summary>
        public static UnitOfMeasure Kilogram { get; internal set; }
        /// <summary>
        /// The Each unit.
        /// </summary>
        public static UnitOfMeasure Each { get; internal set; }
        /// <summary>
        /// The Dose unit.
        /// </summary>
        public static UnitOfMeasure Dose { get; internal set; }
        /// <summary>
        /// The Day unit.
        /// </summary>
        public static UnitOfMeasure Day { get; internal set; }
        /// <summary>
        /// The Week unit.
        /// </summary>
        public static UnitOfMeasure Week { get; internal set; }
        /// <summary>
        /// The Month unit.
        /// </summary>
        public static UnitOfMeasure Month { get; internal set; }
        /// <summary>
        /// The Hour unit.
        /// </summary>
        public static UnitOfMeasure Hour { get; internal set; }
        /// <summary>
        /// The Minute unit.
        /// </summary>
        public static UnitOfMeasure Minute { get; internal set; }
        /// <summary>
        /// The Second unit.
        /// </summary>
        public static UnitOfMeasure Second { get; internal set; }
        /// <summary>
        /// The Milligram unit.
        /// </summary>
        public static UnitOfMeasure Milligram { get; internal set; }
        /// <summary>
        /// The Gram unit.
        /// </summary>
        public static UnitOfMeasure Gram { get; internal set; }
        /// <summary>
        /// The Microgram unit.
        /// </summary>
        public static UnitOfMeasure Microgram { get; internal set; }
        /// <summary>
        /// The Milliliter unit.
        /// </summary>
        public static UnitOfMeasure Milliliter { get; internal set; }
        /// <summary>
        /// The MeterSquared unit.
        /// </summary>
        public static UnitOfMeasure MeterSquared { get; internal set; }
        /// <summary>
        /// The OnePoint73Squared unit.
        /// </summary>
        public static UnitOfMeasure OnePoint73Squared { get; internal set; }
        /// <summary>
        /// the Year unit.
        /// </summary>
        public static UnitOfMeasure Year { get; internal set; }
        private static UnitOfMeasure Lesion { get; set; }
        private static UnitOfMeasure centimetersSquaredofLesion { get; set; }
        private static UnitOfMeasure gramofCarbohydrate { get; set; }
        private const string DOSEFORM_CACHENAME = "DOSEFORM_IDS";
        private const string COMPONENT_CONVERSIONCACHE = "COMPONENTCONVERSIONCACHE";
        private const int FLD_UOM_ID = 0;
        private const int FLD_UOM_DESC = 1;
        private const int FLD_UOM_PLURAL_DESC = 2;
        private const int FLD_UOM_ABBR = 3;
        private const int FLD_UOM_PLURAL_ABBR = 4;
        private const int FLD_UOM_PREFERRED_DESC = 5;
        private const int FLD_UOM_PLURAL_PREFERRED_DESC = 6;
        private const int FLD_UOM_STDS_ORG_DESC = 7;
        private const int FLD_UOM_PLURAL_STDS_ORG_DESC = 8;
        private const int FLD_UOM_STDS_ORG_ABBR = 9;
        private const int FLD_UOM_PLURAL_STDS_ORG_ABBR = 10;
        private const int FLD_UOM_COMPONENT1_ID = 11;
        private const int FLD_UOM_COMPONENT2_ID = 12;
        private const int FLD_UOM_COMPONENT3_ID = 13;
        private const int FLD_UOM_TYPE_CD = 14;
        private const int FLD_RATE_IND = 16;
        private const int FLD_DOSE_IND = 17;
        private const int FLD_INTERVAL_IND = 18;
        private const int FLD_PATIENT_PARAM_REQ_CD = 19;
        private const int FLD_PARAM_INCORP_UOM_ID = 20;
        private const int FLD_PEDIATRIC_DOSE_TEXT_IND = 21;
        private const int FLD_COMPARISON_UOM_ID = 22;
        private const int FLD_DR2_UNITS = 23;
        private const int FLD_POEUNITCDE = 24;
        private const int FLD_INGREDIENT_STRENGTH_UOM_ID = 25;
        private const int FLD_DOSING_UNIT_TYPE_CD = 26;
        private const int FLD_CONV_FROM_UOM_ID = 0;
        private const int FLD_CONV_TO_UOM_ID = 1;
        private const int FLD_CONV_UOM_CONVERSION_FACTOR = 2;
        private const int fld_no_patient_param_cd = 0;
        private class ComponentConversionCache : Cache
        {
            public ComponentConversionCache()
                : base(UnivIDDomain.GALRITIX, false)
            {
            }
        }
        /// <summary>
        /// The static constructor runs init once per AppDomain, before first use of any static
        /// member. Every unit below must be present in the loaded unit table, or type
        /// initialization fails for the whole class.
        /// </summary>
        static UnitOfMeasure()
        {
            init();
        }

        private static void init()
        {
            // The type must be registered before the caches and before any GetInstanceX call. The
            // instance constructor and MyCache both read UnividType, so it must already be set
            // when the first row is built.
            UnividType = UnivIDType.Register("UOM", "Unit of Measure", new Factory(), true);
            // The dose-form ID list and the pairwise conversion results get their own caches, kept
            // apart from the unit objects, so they can be filled lazily.
            Cache.Register(DOSEFORM_CACHENAME, new GALRITIXObjectCache(UnivIDDomain.GALRITIX));
            Cache.Register(COMPONENT_CONVERSIONCACHE, new ComponentConversionCache());
            // This is an all-or-none cache: the first lookup loads every row through
            // Factory.GetLoadAllSQL, so the GetInstanceX calls below fill the whole table at once.
            Cache.Register(UnividType, new MyCache());
            try
            {
                Nanogram = GetInstanceX(424);
                Kilogram = GetInstanceX(168);
                Each = GetInstanceX(482);
                Dose = GetInstanceX(161);
                Day = GetInstanceX(133);
                Week = GetInstanceX(135);
                Month = GetInstanceX(141);
                Hour = GetInstanceX(410);
                Minute = GetInstanceX(405);
                Second = GetInstanceX(412);
                Milligram = GetInstanceX(367);
                Gram = GetInstanceX(368);
                Microgram = GetInstanceX(372);
                Milliliter = GetInstanceX(380);
                MeterSquared = GetInstanceX(164);
                OnePoint73Squared = GetInstanceX(831);
                Year = GetInstanceX(143);
                Lesion = GetInstanceX(166);
                centimetersSquaredofLesion = GetInstanceX(186);
                gramofCarbohydrate = GetInstanceX(837);

            }
            catch (IDNotFoundException e)
            {
                // This turns a missing key unit into a data error that names the unit ID. The
                // original exception is kept as the inner exception.
                throw new RowNotInTableException("It appears that the galritix_master_unit is empty or missing a key value. Unit of Measure " +
                                               e.UnivID + " is required for this application!", e);
            }

            // Keys are the string form of the patient parameter code read from each row.
            // PatientParameter looks up patientParameter.ToString(), so these strings must match
            // that form exactly. Calling init again (see GetAll) replaces the entries with the
            // reloaded units.
            patientparameterindex["1"] = Kilogram;
            patientparameterindex["2"] = MeterSquared;
            patientparameterindex["3"] = Lesion;
            patientparameterindex["4"] = centimetersSquaredofLesion;
            patientparameterindex["5"] = OnePoint73Squared;
            patientparameterindex["6"] = gramofCarbohydrate;
        }

        private sealed class MyCache : AllOrNoneUnivIDCache
        {
            internal MyCache() : base(UnivIDDomain.GALRITIX, UnividType) { }
        }

        /// <summary>
        /// This maps a target unit's UnivID to a decimal factor, filled once per instance by
        /// clinicallyDirectedConversion. It is also the lock object for that load, so it must never
        /// be reassigned.
        /// </summary>
        private volatile IDictionary conversions = new Hashtable();
        private readonly int componentId1;
        private readonly int componentId2;
        private readonly int componentId3;
        private readonly int patientParameter;
        private readonly UnivID typeCode;
        /// <summary>
        /// Component1 is always added, even when its ID is zero or less. Components 2 and 3 are
        /// added only when positive.
        /// </summary>
        private readonly IList<UnivID> componentIDs = new List<UnivID>(3);
        private readonly bool isRate;
        private readonly bool isInterval;
        private readonly bool isDose;
        private bool isDoseForm;
        private volatile bool isDoseFormInitialized;
        private readonly bool pediatricDoseText;
        private readonly UnivID paramIncorpID;
        private readonly UnivID comparisonUOMID;
        private readonly string dr2UnitCode;
        private readonly int poemUnitCode;
        private readonly int ingredientStrengthCode;
        private DoseUnitType doseunitType;
        private bool areConversionsLoaded;
        /// <summary>
        /// Rows are read by column position, using the FLD_ constants. Reordering the columns of
        /// the load query breaks every field read here.
        /// </summary>
        private UnitOfMeasure(DataRow row)
            : base(new UnivID(UnivIDDomain.GALRITIX, UnividType, Utils.GetInt32(row, FLD_UOM_ID)),
                new Multistring(Utils.GetString(row, FLD_UOM_DESC)))
        {
            CultureInfo locale = Utils.APILocale;
            Description.AddEntry(Utils.GetString(row, FLD_UOM_PLURAL_DESC), locale, true, MultistringType.LongDescription);
            Description.AddEntry(Utils.GetString(row, FLD_UOM_ABBR), locale, false, MultistringType.ShortDescription);
            Description.AddEntry(Utils.GetString(row, FLD_UOM_PLURAL_ABBR), locale, true, MultistringType.ShortDescription);
            Description.AddEntry(Utils.GetString(row, FLD_UOM_PREFERRED_DESC), locale, false,
                MultistringType.LongDescription, MultistringStandard.GALRITIXPreferred);
            Description.AddEntry(Utils.GetString(row, FLD_UOM_PLURAL_PREFERRED_DESC), locale, true,
                MultistringType.LongDescription, MultistringStandard.GALRITIXPreferred);
            // The standards-organisation descriptions are optional. An entry is added only when
            // the column holds text, whereas the plain and preferred entries above are always
            // added.
            string dummy = Utils.GetString(row, FLD_UOM_STDS_ORG_DESC);
            if (!string.IsNullOrEmpty(dummy))
            {
                Description.AddEntry(dummy, locale, false, MultistringType.LongDescription, MultistringStandard.JCAHO);
            }
            dummy = Utils.GetString(row, FLD_UOM_PLURAL_STDS_ORG_DESC);
            if (!string.IsNullOrEmpty(dummy))
            {
                Description.AddEntry(dummy, locale, true, MultistringType.LongDescription, MultistringStandard.JCAHO);
            }
            dummy = Utils.GetString(row, FLD_UOM_STDS_ORG_ABBR);
            if (!string.IsNullOrEmpty(dummy))
            {
                Description.AddEntry(dummy, locale, false, MultistringType.ShortDescription, MultistringStandard.JCAHO);
            }
            dummy = Utils.GetString(row, FLD_UOM_PLURAL_STDS_ORG_ABBR);
            if (!string.IsNullOrEmpty(dummy))
            {
                Description.AddEntry(dummy, locale, true, MultistringType.ShortDescription, MultistringStandard.JCAHO);
            }
            
            this.componentId1 = Utils.GetInt32(row, FLD_UOM_COMPONENT1_ID);
            componentIDs.Add(new UnivID(UnivIDDomain.GALRITIX, UnividType, componentId1));

            this.componentId2 = Utils.GetInt32(row, FLD_UOM_COMPONENT2_ID);
            if (componentId2 > 0)
            {
                componentIDs.Add(new UnivID(UnivIDDomain.GALRITIX, UnividType, componentId2));
            }
            this.componentId3 = Utils.GetInt32(row, FLD_UOM_COMPONENT3_ID);
            if (componentId3 > 0)
            {
                componentIDs.Add(new UnivID(UnivIDDomain.GALRITIX, UnividType, componentId3));
            }
            this.patientParameter = Utils.GetInt32(row, FLD_PATIENT_PARAM_REQ_CD);
            // When there is no incorporated-parameter unit (zero or less), the unit points at
            // itself. That way ParameterIncorporatedUnit always resolves to some unit.
            int dummyInt = Utils.GetInt32(row, FLD_PARAM_INCORP_UOM_ID);
            if (dummyInt > 0)
            {
                paramIncorpID = new UnivID(UnivIDDomain.GALRITIX, UnividType, dummyInt);
            }
            else
            {
                paramIncorpID = this.ID;
            }
            // A null comparison column means the unit is its own comparison unit.
            // GetComparisonUnit relies on this self-reference to return this.
            if (row.IsNull(FLD_COMPARISON_UOM_ID))
            {
                comparisonUOMID = ID;
            }
            else
            {
                int d = Utils.GetInt32(row, FLD_COMPARISON_UOM_ID);
                comparisonUOMID = new UnivID(UnivIDDomain.GALRITIX, UnividType, d);
            }
            // A null type code leaves UnitType null. componentConversionFactor then refuses any
            // conversion within a type for that unit.
            this.typeCode = row.IsNull(FLD_UOM_TYPE_CD) ? null : new UnivID(UnivIDDomain.GALRITIX, UnitOfMeasureTypeCode.UnividType, Utils.GetInt32(row, FLD_UOM_TYPE_CD));
            this.isRate = Utils.GetIndicator(row, FLD_RATE_IND);
            this.isInterval = Utils.GetIndicator(row, FLD_INTERVAL_IND);
            this.isDose = Utils.GetIndicator(row, FLD_DOSE_IND);
            this.pediatricDoseText = Utils.GetIndicator(row, FLD_PEDIATRIC_DOSE_TEXT_IND);
            this.dr2UnitCode = row.IsNull(FLD_DR2_UNITS) ? null : row[FLD_DR2_UNITS].ToString();
            this.poemUnitCode = Utils.GetInt32(row, FLD_POEUNITCDE);
            this.ingredientStrengthCode = Utils.GetInt32(row, FLD_INGREDIENT_STRENGTH_UOM_ID);
            doseunitType = Content.DoseUnitType.GetInstanceX(Utils.GetInt32(row, FLD_DOSING_UNIT_TYPE_CD));
        }
        ///<summary>
        ///Get the patient parameter required unit partterns.
        ///</summary>
        public int RequiredPatientParameterCode
        {
            get
            {
                return this.patientParameter;
            }
        }
        ///<summary>
        ///Get the ConversionRatio for the unit.
        ///</summary>
        public decimal ConversionRatio(UnitOfMeasure unit)
        {
            return findConversionFactor(unit);

        }

        /// <summary>
        /// This converts between two units using the stored direct factors and the shared
        /// comparison unit. It returns 0 when no conversion exists. It never splits the units into
        /// their components.
        /// </summary>
        private decimal componentConversionFactor(UnitOfMeasure unit)
        {
            //a unit will always have a ratio of 1 when comparing itself.
            if (this.Equals(unit))
            {
                return 1.0M;
            }
            decimal conversionFactor = 0.0M;

            //is there a clinically directed conversion?
            conversionFactor = this.clinicallyDirectedConversion(unit);
            // A stored factor of exactly -1 marks a conversion that is barred. It is reported as
            // 0, meaning not convertible, and no other route is tried.
            if (conversionFactor.Equals(-1))
            {
                return 0.0M;
            }
            // if not zero, return the conversion, otherwise we need to
            // see if we can convert within types.
            if (!conversionFactor.Equals(0))
            {
                return conversionFactor;
            }
            // see if the comparison units can handle the conversion
            if (this.GetComparisonUnit().Equals(unit))
            {
                return clinicallyDirectedConversion(unit);
            }

            // We don't support complex compound uom
            if (this.UnitType == null || unit.UnitType == null ||
                !this.UnitType.ID.Equals(unit.UnitType.ID))
            {
                return 0.0M;
            }
            // Two units that both compare through Each are not converted through it. Counts of
            // different things must not be treated as interchangeable.
            if (this.GetComparisonUnit().Equals(Each) && unit.GetComparisonUnit().Equals(Each))
            {
                return 0.0M;
            }
            // Both units are expressed in their common comparison unit and the two factors are
            // divided. For example, if this→base is 0.001 and unit→base is 1, the result is 0.001
            // / 1 = 0.001.
            if (this.GetComparisonUnit().Equals(unit.GetComparisonUnit()))
            {
                decimal aToVol = unit.clinicallyDirectedConversion(unit.GetComparisonUnit());
                if (aToVol.Equals(0.0M))
                {
                    return aToVol;
                }
                decimal bToVol = this.clinicallyDirectedConversion(this.GetComparisonUnit());
                if (bToVol.Equals(0.0M))
                {
                    return bToVol;
                }
                return bToVol / aToVol;

            }
            else
            {
                return 0.0M;
            }

        }
        /// <summary>
        /// This is the main conversion entry point. It tries the direct table, then the comparison
        /// unit, then splits compound units into components. Results, including 0, are cached per
        /// ordered pair.
        /// </summary>
        private decimal findConversionFactor(UnitOfMeasure unit, bool firstpass = true)
        {
            if (unit == null)
            {
                return 0.0M;
            }
            //is the component conversion cached?
            string cacheKey = string.Format("{0}|{1}", this.ID, unit.ID);
            ICache c = Cache.GetCache(COMPONENT_CONVERSIONCACHE);
            // The cache stores a boxed decimal. Any other value, or a miss, falls through to a
            // fresh computation.
            if (c.GetItem(cacheKey) is decimal)
            {
                return (decimal)c.GetItem(cacheKey);
            }
            decimal conversionFactor = 1.0M;
            conversionFactor = this.clinicallyDirectedConversion(unit);
            // A barred conversion, -1, returns 0 before anything is put in the cache, so it is
            // looked up again on every call.
            if (conversionFactor.Equals(-1))
            {
                return 0.0M;
            }
            if (conversionFactor.Equals(0))
            {
                conversionFactor = componentConversionFactor(unit);
                if (conversionFactor.Equals(0))
                {
                    // Components are split only on the first pass. The recursive calls pass false,
                    // so a component is never split again, and the recursion goes at most one
                    // level deep.
                    if (firstpass)
                    {
                        // Units with different numbers of components cannot be paired. A unit with
                        // a third component but no second is also rejected, because the pairing
                        // below assumes that slots 1 and 2 are filled.
                        if (this.GetComponents().Count() != unit.GetComponents().Count() ||
                            (this.Component3 != null && unit.Component3 != null && this.Component2 == null && unit.Component2 == null))
                        {
                            conversionFactor = 0;
                            c.Put(cacheKey, conversionFactor);
                            return conversionFactor;
                        }
                        // Each pair of matching components is converted on its own. A zero at any
                        // step means no conversion, and that zero is cached.
                        decimal A = this.Component1.findConversionFactor(unit.Component1, !firstpass);
                        if (A.Equals(0))
                        {
                            conversionFactor = A;
                            c.Put(cacheKey, conversionFactor);
                            return conversionFactor;
                        }
                        decimal B = this.Component2.findConversionFactor(unit.Component2, !firstpass);
                        if (B.Equals(0))
                        {
                            conversionFactor = B;
                            c.Put(cacheKey, conversionFactor);
                            return conversionFactor;
                        }
                        // Two-part units have no third component, so C defaults to 1 and the ratio
                        // reduces to A / B.
                        decimal C = (this.Component3 == null && unit.Component3 == null)
                            ? 1.0M
                            : this.Component3.findConversionFactor(unit.Component3, !firstpass);
                        if (C.Equals(0))
                        {
                            conversionFactor = C;
                            c.Put(cacheKey, conversionFactor);
                            return conversionFactor;
                        }
                        // The numerator factor is divided by the factors of the later components.
                        // For example, with A = 0.001 and B = 0.001 and no third part, the result
                        // is 0.001 / 0.001 / 1 = 1.
                        conversionFactor = ((A / B) / C);
                    }
                }
            }
            // The value cached here is the one computed, including 0 from the component path when
            // firstpass is false. Later calls for the same pair return it without recomputing.
            c.Put(cacheKey, conversionFactor);
            return conversionFactor;

        }


        /// <summary>
        /// This returns the stored factor from this unit to the target, or 0 if none is stored. The
        /// conversion rows for this unit are read once and kept in the conversions table.
        /// </summary>
        private decimal clinicallyDirectedConversion(UnitOfMeasure unit)
        {
            //after reading this into a dictionary, if conversions is not null,
            //subsequent calls won't go to the database.  This speeds performance

            if (this.Equals(unit))
            {
                return 1.0M;
            }

            // Double-checked load: the flag is tested again inside the lock, so only one thread
            // reads the rows for a given instance.
            if (!areConversionsLoaded)
            {
                lock (conversions)
                {
                    if (!areConversionsLoaded)
                    {
                        List<UOMConversionTableItem> toBeAdded = new List<UOMConversionTableItem>();
                        foreach (UOMConversionTableItem item in UOMConversionTableItem.GetConversionFactors(this))
                        {
                            // if the conversion factor can be repesented to 6 decimal places, there is a directed conversion value.
                            if (Math.Round(item.ConversionFactor, 6) == item.ConversionFactor)
                            {
                                // A row stored in this unit's direction is used as is. A row
                                // stored in the reverse direction is inverted, so 1000 becomes
                                // 0.001, but only when no forward entry is already present.
                                if (this.ID.Equals(item.From))
                                {
                                    conversions[item.To] = item.ConversionFactor;
                                }
                                else if (conversions[item.From] == null)
                                {
                                    conversions[item.From] = 1.0M / item.ConversionFactor;
                                }
                            }
                            else
                            {
                                toBeAdded.Add(item);
                            }

                        }
                        //we do these later to make sure we have exact conversion factors where they exists before we calculate  
                        //the conversion ratios
                        foreach (UOMConversionTableItem item in toBeAdded)
                        {
                            if (Math.Round(item.ConversionFactor, 6) != item.ConversionFactor && conversions[item.To] == null)
                            {
                                conversions[item.To] = item.ConversionFactor;
                            }
                        }

                        // The flag is set only after both loops finish. Readers outside the lock
                        // therefore never see a half-built table as loaded.
                        areConversionsLoaded = true;
                    }
                }
            }
            
            // Indexing a Hashtable with a missing key returns null, so an absent conversion falls
            // through to 0.
            if (conversions[unit.ID] != null)
            {
                return (decimal)conversions[unit.ID];
            }

            return 0;

        }
        /// <summary>
        /// One of the units in a compound unit
        /// </summary>
        public UnitOfMeasure Component1
        {
            get
            {
                // An ID of zero or less means the slot is empty, and the property returns null.
                return (componentId1 <= 0 ? null : GetInstance(componentId1));
            }
        }

        /// <summary>
        /// One of the units in a compound unit
        /// </summary>
        public UnitOfMeasure Component2
        {
            get
            {
                return (componentId2 <= 0 ? null : GetInstance(componentId2));
            }
        }

        /// <summary>
        /// One of the units in a compound unit
        /// </summary>
        public UnitOfMeasure Component3
        {
            get
            {
                return (componentId3 <= 0 ? null : GetInstance(componentId3));
            }
        }

        /// <summary>
        /// Returns the instance given the id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>The code description.</returns>
        public static new UnitOfMeasure GetInstance(int id)
        {
            return (UnitOfMeasure)GetInstance(UnitOfMeasure.UnividType, id);
        }

        ///<summary>
        ///Returns the instance given the id or
        ///throws IDNotFoundException</summary>
        ///<param name="id">The univid value</param>
        ///<returns>The code description matching the id.</returns>
        public static new UnitOfMeasure GetInstanceX(int id)
        {
            return (UnitOfMeasure)CodeDescription.GetInstanceX(UnividType, id);
        }

        /// <summary>
        /// returns all instances of this type.
        /// </summary>
        /// <returns>All instanes of this type.</returns>
        public static UnitOfMeasure[] GetAll()
        {
            // An empty cache triggers init again, which reloads through the factory before the
            // array is built.
            if (cache.CurrentSize == 0)
            {
                init();
            }
            return (UnitOfMeasure[])cache.ToArray(new UnitOfMeasure[0]);
        }

        /// <summary>
        /// Returns all units that are marked as dose forms.
        /// </summary>
        /// <returns>All dose form units.</returns>
        public static UnitOfMeasure[] GetFormUnits()
        {
            List<UnitOfMeasure> formUnits = new List<UnitOfMeasure>();
            foreach (UnitOfMeasure unit in GetAll())
            {
                if (unit.IsDoseForm)
                {
                    formUnits.Add(unit);
                }
            }
            return formUnits.ToArray();
        }
        private static ICache cache
        {
            get { return ((AllOrNoneFactory)UnivIDObjectFactory.GetFactory(UnividType)).GetCache(); }
        }

        /// <summary>
        /// Gets the comparison unit for this unit.
        /// </summary>
        /// <returns>Returns the unit or this unit if
        /// the instance is not found.</returns>
        public UnitOfMeasure GetComparisonUnit()
        {
            // If the comparison ID names this unit, or names a unit that cannot be found, the unit
            // compares as itself.
            if (comparisonUOMID.Equals(ID))
            {
                return this;
            }
            if (comparisonUOMID.GetInstance() == null)
            {
                return this;
            }
            return (UnitOfMeasure)comparisonUOMID.GetInstance();
        }

        /// <summary>
        /// Returns the component parts of a compound unit.
        /// </summary>
        public UnitOfMeasure[] GetComponents()
        {
            List<UnitOfMeasure> units = new List<UnitOfMeasure>(3);
            if (Component1 != null)
            {
                units.Add(Component1);
            }
            if (Component2 != null)
            {
                units.Add(Component2);
            }
            if (Component3 != null)
            {
                units.Add(Component3);
            }
            return (UnitOfMeasure[])units.ToArray();
        }

        /// <summary>
        /// Returns the integer portion of the id.
        /// </summary>
        public int IDAsInt
        {
            get
            {
                return ID.IDAsInt;
            }
        }

        /// <summary>
        /// If this is a ratio that requires a patient param, this
        /// will return that param.
        /// </summary>
        public UnitOfMeasure ParameterIncorporatedUnit
        {
            get { return (UnitOfMeasure)paramIncorpID.GetInstance(); }
        }

        /// <summary>
        /// Indicates what incorporated unit is if a ratio
        /// </summary>
        public UnitOfMeasure PatientParameter
        {
            get
            {
                // Only ratio units, those with more than one component, map to a patient
                // parameter. Codes with no entry in the index give null.
                if(IsRatio && patientparameterindex.ContainsKey(this.patientParameter.ToString()))
                {
                    return patientparameterindex[this.patientParameter.ToString()];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns the UnitOfMeasureTypeCode for this instance.
        /// </summary>
        public UnitOfMeasureTypeCode UnitType
        {
            get
            {
                return typeCode == null
                           ? null
                           : (UnitOfMeasureTypeCode)typeCode.GetInstance();
            }
        }

        public int UnitTypeID
        {
            get
            {
                return typeCode == null
                 ? 0
                 : typeCode.IDAsInt;
            }
        }

        /// <summary>
        /// Returns the original corresponding unit code for this instance from the NDPF's DR2_Units Table
        /// </summary>
        public string NDDFDR2UnitCode
        {
            get
            {
                return dr2UnitCode;
            }
        }

        /// <summary>
        /// Returns the original corresponding unit code for this instance from the NDPF's DR2_Units Table
        /// </summary>
        public int NDDFPOEMUnitCode
        {
            get
            {
                return poemUnitCode;
            }
        }

        /// <summary>
        /// Returns the original corresponding unit code for this instance from the NDPF's StrengthUOM.Descriptions Table
        /// </summary>
        public int NDDFIngredientStrengthCode
        {
            get
            {
                return ingredientStrengthCode;
            }
        }

        /// <summary>
        /// Compares units within their UnivIDTypes.
        /// </summary>
        /// <param name="other">The object to compare.</param>
        /// <returns>An integer result of the comparison.</returns>
        public int CompareToByUnitType(object other)
        {
            // Units that are not convertible, and the case where this converts to exactly 1 of the
            // other unit, both return 0. Otherwise the sign follows whether the factor is above or
            // below 1.
            UnitOfMeasure unit = other as UnitOfMeasure;
            if (unit == null)
            {
                return 1;
            }
            if (this.IsConvertible(unit))
            {
                decimal x = this.Convert(unit);
                if (x.CompareTo(1M) > 0)
                {
                    return 1;
                }
                else if (x.CompareTo(1M) < 0)
                {
                    return -1;
                }
            }

            return 0;
        }

        public static UnitOfMeasure[] GetUOMsByType(UnitOfMeasureTypeCode typeCodeToMatch)
        {
            // A null type matches nothing, and the method returns an empty array, not null.
            if (typeCodeToMatch == null)
            {
                return new UnitOfMeasure[0];
            }
            UnitOfMeasure[] matchingUOMs = UnitOfMeasure.GetAll();
            List<UnitOfMeasure> uomsOfType = new List<UnitOfMeasure>();
            foreach (UnitOfMeasure thisUOM in matchingUOMs)
            {
                if (typeCodeToMatch.Equals(thisUOM.UnitType))
                {
                    uomsOfType.Add(thisUOM);
                }
            }
            return uomsOfType.ToArray();
        }

        public static UnitOfMeasure[] GetUOMsByType(UnitOfMeasureTypeCode[] items)
        {
            if(items == null || items.Length == 0)
            {
                return new UnitOfMeasure[0];
            }
            List<UnitOfMeasure> uomsOfType = new List<UnitOfMeasure>();
            foreach (UnitOfMeasure thisUOM in UnitOfMeasure.GetAll())
            {
                foreach (UnitOfMeasureTypeCode typeCodeToMatch in items)
                {
                    if (typeCodeToMatch.Equals(thisUOM.UnitType))
                    {
                        uomsOfType.Add(thisUOM);
                        // The break stops a unit from being added more than once when it matches
                        // several of the requested types.
                        break;
                    }
                }
            }
            return uomsOfType.ToArray();
        }

        /// <summary>
        /// Get all NDDF DR2 Units that matching the corresponding NDDF DR2 Unit
        /// </summary>
        /// <param name="dr2Unit"></param>
        /// <returns>If no corresponding item is found, null is returned.</returns>
        public static UnitOfMeasure[] GetUnitFromNDDFDR2Unit(string dr2Unit)
        {
            // Null or empty input gives null. When no unit matches, the result is also null, not
            // an empty array.
            if (string.IsNullOrEmpty(dr2Unit))
            {
                return null;
            }

            List<UnitOfMeasure> units = new List<UnitOfMeasure>();
            UnitOfMeasure[] allUnits = GetAll();

            for (int i = 0; i < allUnits.Length; i++)
            {
                string nddfUnitCode = allUnits[i].NDDFDR2UnitCode;
                if (dr2Unit.Equals(nddfUnitCode))
                {
                    units.Add(allUnits[i]);
                }
            }
            if (units.Count > 0)
            {
                return units.ToArray();
            }
            return null;
        }

        /// <summary>
        /// Returns the DoseUnitType of this UOM.
        /// </summary>
        public DoseUnitType DoseUnitType
        {
            get
            {
                return doseunitType;
            }
        }

        /// <summary>
        /// Get all NDDF POEM Units that matching the corresponding NDDF POEM Unit
        /// </summary>
        /// <param name="poemUnitCode"></param>
        /// <returns>If no corresponding item is found, null is returned.</returns>
        public static UnitOfMeasure[] GetUnitFromNDDFPOEMUnit(int poemUnitCode)
        {
            // Codes of zero or less give null without a scan.
            if (poemUnitCode <= 0)
            {
                return null;
            }

            UnitOfMeasure[] allUnits = GetAll();

            List<UnitOfMeasure> units = new List<UnitOfMeasure>();

            for (int i = 0; i < allUnits.Length; i++)
            {
                if (allUnits[i].NDDFPOEMUnitCode == poemUnitCode)
                {
                    units.Add(allUnits[i]);
                }
            }
            if (units.Count == 0)
            {
                return null;
            }

            return units.ToArray();
        }
        /// <summary>
        /// Get the UnitOfMeasure matching the corresponding NDDF ingredient strength unit
        /// </summary>
        /// <param name="ingredientUOMID"></param>
        /// <returns>If no corresponding item is found, null is returned.</returns>
        public static UnitOfMeasure GetUnitFromNDDFIngredientStrengthUnit(int ingredientUOMID)
        {
            // Only zero is excluded up front. The first unit with a matching code is returned,
            // even if several units share that code.
            if (ingredientUOMID == 0)
            {
                return null;
            }

            UnitOfMeasure[] allUnits = GetAll();
            for (int i = 0; i < allUnits.Length; i++)
            {
                if (allUnits[i].NDDFIngredientStrengthCode == ingredientUOMID)
                {
                    return allUnits[i];
                }
            }

            return null;
        }

        /// <summary>
        ///Returns the conversion factor for converting this unit into the
        /// specified unit.
        /// </summary>
        /// <param name="unit">The unit to convert into</param>
        /// <returns>The conversion factor.</returns>
        /// <remarks>You can convert a unit into itself, and the converison factor will
        /// be 1</remarks>
        /// <exception cref="NotSupportedException">Thrown if the specified
        /// unit is not convertible with this unit.</exception>
        public decimal Convert(UnitOfMeasure unit)
        {
            // A null unit throws NullReferenceException here. A unit equal to this returns 1
            // without any lookup.
            if (unit.Equals(this))
            {
                return 1.0M;
            }

            decimal retVal = findConversionFactor(unit);

            // A factor of 0 means no conversion exists, and Convert throws instead of returning 0.
            // Call IsConvertible first to avoid the exception.
            if (retVal.Equals(0M))
            {
                object[] exceptArgs = new object[] { this.ToString(), unit.ToString() };
                throw new NotSupportedException(string.Format(CultureInfo.CurrentCulture,
                    Utils.GetResourceMessageString("UnitOfMeasure_ConversionError"), exceptArgs));
            }
            // The result is rounded to 16 decimal places. Cached factors keep their full
            // precision.
            return Math.Round(retVal, 16);
        }


        /// <summary>
        /// Returns true if the unit is of type UnitOfMeasureTypeCode.Area.
        /// </summary>
        public bool IsArea
        {
            get
            {
                return UnitOfMeasureTypeCode.Area.Equals(UnitType);
            }
        }

        /// <summary>
        /// Returns true if the other instance is convertable with this instance.
        /// </summary>
        /// <param name="unit">The instance to test.</param>
        /// <returns>True if a conversion factor exists between the instances, otherwise false.</returns>
        public bool IsConvertible(UnitOfMeasure unit)
        {
            if (unit == null)
            {
                return false;
            }
            else
            {
                // A null unit gives false. Any nonzero factor counts as convertible.
                return !findConversionFactor(unit).Equals(0.0M);
            }
        }
        ///<summary>
        /// determines if a unit is a dose unit.
        /// </summary>
        public bool IsDose
        {
            get
            {
                return isDose;
            }
        }

        /// <summary>
        /// Returns true if this type has been marked to be a dose form.
        /// </summary>
        public bool IsDoseForm
        {
            get
            {
                if (!isDoseFormInitialized)
                {
                    ICache c = Cache.GetCache(DOSEFORM_CACHENAME);
                    List<int> doseFormIDs = c.GetItem(DOSEFORM_CACHENAME) as List<int>;
                    // The shared list of dose-form IDs is loaded once and cached. An empty result
                    // is not kept as a hit, so the query runs again on the next instance that
                    // checks.
                    if (doseFormIDs == null || doseFormIDs.Count == 0)
                    {
                        using (DataTable typeTable = DataConnectionAPIShared.GetInstance().ExecuteSQL("UnitOfMeasure_isDoseForm"))
                        {
                            doseFormIDs = new List<int>(typeTable.Rows.Count);
                            foreach (DataRow row in typeTable.Rows)
                            {
                                doseFormIDs.Add(Utils.GetInt32(row, 0));
                            }
                            c.Put(DOSEFORM_CACHENAME, doseFormIDs);
                        }
                    }
                    // A unit that needs a patient parameter is judged by its incorporated unit's
                    // ID, not by its own ID.
                    isDoseForm = doseFormIDs.Contains(IsPatientParameterRequired && ParameterIncorporatedUnit != null ? ParameterIncorporatedUnit.ID.IDAsInt : this.ID.IDAsInt);
                    // The flag is set only after the value, so another thread never reads it early,
                    // and a failed lookup is tried again.
                    isDoseFormInitialized = true;
                }
                return isDoseForm;
            }
        }

        public bool IsEquivalent(UnitOfMeasure unit)
        {
            // Only a factor of exactly 1 counts as equivalent. A missing conversion, which gives
            // 0, returns false.
            if (!this.findConversionFactor(unit).Equals(1))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true if the unit is a rate.
        /// </summary>
        public bool IsRate
        {
            get
            {
                return isRate;
            }
        }

        /// <summary>
        /// Returns true if the unit has more than one component unit.
        /// </summary>
        public bool IsRatio
        {
            get
            {
                // Count of non-null components; a plain unit has one.
                return GetComponents().Length > 1;
            }
        }

        /// <summary>
        /// determines a unit's type.
        /// </summary>
        /// <param name="unit">The unit to compare.</param>
        public bool IsSameUnitType(UnitOfMeasure unit)
        {
            if (unit == null)
            {
                return false;
            }
            return this.UnitTypeID == unit.UnitTypeID;
        }

        /// <summary>
        /// Returns true if the unit is a kind of unit that requires a patient param.
        /// </summary>
        public bool IsPatientParameterRequired
        {
            get
            {
                if (PatientParameter == null)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// indicates that the pediatric dose text would be required.
        /// </summary>
        public bool IsPediatricDoseTextUnit
        {
            get
            {
                return this.pediatricDoseText;
            }
        }
        /// <summary>
        /// Returns an array of UnitOfMeasure objects that can be converted to 
        /// from this unit.
        /// </summary>
        /// <returns>An array of UnitOfMeasure objects that can be converted to</returns>
        public UnitOfMeasure[] GetConvertibleUnitsOfMeasure()
        {
            UnitOfMeasure[] units = UnitOfMeasure.GetAll();
            List<UnitOfMeasure> retVal = new List<UnitOfMeasure>(10);
            foreach (UnitOfMeasure unit in units)
            {
                if (this.IsConvertible(unit))
                {
                    retVal.Add(unit);
                }
            }
            return retVal.ToArray();
        }
        /// <summary>
        /// The class to define the Factory.
        /// </summary>
        private sealed class Factory : AllOrNoneFactory
        {
            /// <summary>
            /// Creates an instance of the object associate with the datarow.
            /// </summary>
            /// <param name="row">data row</param>
            /// <returns>instance</returns>
            protected override IUnivIDObject GetInstance(DataRow row)
            {
                return new UnitOfMeasure(row);
            }
            /// <summary>
            /// Gets the univid type.
            /// </summary>
            /// <returns>Univid type.</returns>
            protected override UnivIDType GetUnivIDType()
            {
                return UnitOfMeasure.UnividType;
            }
            /// <summary>
            /// Gets the sql to load all data.
            /// </summary>
            /// <returns>sql to load all data.</returns>
            protected override string GetLoadAllSQL()
            {
                return "UnitOfMeasure_LoadAll";
            }
            /// <summary>
            /// Gets the data connection.
            /// </summary>
            /// <returns>data connection.</returns>
            protected override IDataConnection GetDataConnection()
            {
                return DataConnectionAPIShared.GetInstance();
            }
        }
        public static UnitOfMeasure GetPatientParameterByID(string code)
        {
            if (code == null)
            {
                return null;
            }
            // An unknown code throws KeyNotFoundException from the dictionary indexer. Only null
            // returns null.
            return patientparameterindex[code];
        }


    }
}
