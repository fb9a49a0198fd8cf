/*
 * Holds the category codes that group units of measure, such as weight, volume and time, loaded
 * from a table through an all-or-none factory and cache. The static constructor registers the type
 * with its factory and then calls init, which registers the cache and resolves seven well-known
 * codes by id. If any of those codes is missing, type setup fails. Instances are built only by the
 * factory from data rows, and lookups by id and GetAll read through the registered cache.
 * UnitOfMeasure compares these codes when deciding whether two units can convert within one
 * category.
 */
using System;
using System.Data;

namespace BrimeDex.APIShared.Content
{
    /// <summary>
    /// Defines the UnitOfMeasureTypeCode.
    /// </summary>
    [Serializable]
    public sealed class UnitOfMeasureTypeCode : CodeDescription
    {
        /// <summary>
        /// The UnividType that is defined for this class.
        /// </summary>
        public static readonly UnivIDType UnividType;
        /// <summary>
        /// Weight
        /// </summary>
        public static UnitOfMeasureTypeCode Weight { get; private set; }
        /// <summary>
        /// Volume
        /// </summary>
        public static UnitOfMeasureTypeCode Volume { get; private set; }
        /// <summary>
        /// Time
        /// </summary>
        public static UnitOfMeasureTypeCode Time { get; private set; }
        /// <summary>
        /// Quantity
        /// </summary>
        public static UnitOfMeasureTypeCode Quantity { get; private set; }
        /// <summary>
        /// Length
        /// </summary>
        public static UnitOfMeasureTypeCode Length { get; private set; }
        /// <summary>
        /// Area
        /// </summary>
        public static UnitOfMeasureTypeCode Area { get; private set; }
        /// <summary>
        /// Concentration
        /// </summary>
        public static UnitOfMeasureTypeCode Concentration { get; private set; }
        static UnitOfMeasureTypeCode()
        {
            // UnividType must be assigned before init runs, because both the cache registration
            // and the id lookups in init are keyed by it.
            UnividType = UnivIDType.Register("UOMTYPE", "Unit of Measure Type Code", new Factory(), true);
            init();
        }

        private static void init()
        {
            // init is also called from GetAll when the cache is empty, so this registration runs
            // again at that point.
            Cache.Register(UnividType, new MyCache());
            try
            {
                // Each GetInstanceX throws IDNotFoundException when the id has no row, and the
                // catch below turns that into a RowNotInTableException naming the missing id.
                Weight = (UnitOfMeasureTypeCode)new UnivID(UnivIDDomain.GALRITIX, UnividType, 1).GetInstanceX();
                Volume = (UnitOfMeasureTypeCode)new UnivID(UnivIDDomain.GALRITIX, UnividType, 2).GetInstanceX();
                Time = (UnitOfMeasureTypeCode)new UnivID(UnivIDDomain.GALRITIX, UnividType, 3).GetInstanceX();
                Quantity = (UnitOfMeasureTypeCode)new UnivID(UnivIDDomain.GALRITIX, UnividType, 4).GetInstanceX();
                Length = (UnitOfMeasureTypeCode)new UnivID(UnivIDDomain.GALRITIX, UnividType, 5).GetInstanceX();
                Area = (UnitOfMeasureTypeCode)new UnivID(UnivIDDomain.GALRITIX, UnividType, 6).GetInstanceX();
                Concentration = (UnitOfMeasureTypeCode)new UnivID(UnivIDDomain.GALRITIX, UnividType, 7).GetInstanceX();
            }
            catch (IDNotFoundException e)
            {
                throw new RowNotInTableException("It appears that the galritix_uom_type_description is empty or missing a key value. Unit of Measure " +
                                               e.UnivID + " is required for this application!", e);
            }
        }

        private sealed class MyCache : AllOrNoneUnivIDCache
        {
            internal MyCache() : base(UnivIDDomain.GALRITIX, UnividType) { }
        }
        /// <summary>
        /// The singleton factory to create UnitOfMeasureTypeCodes.
        /// </summary>
        sealed class Factory : AllOrNoneFactory
        {
            /// <summary>
            /// The base factory calls this once per row of the load-all query. The private
            /// constructor keeps this factory as the only place instances are created.
            /// </summary>
            protected override IUnivIDObject GetInstance(DataRow row)
            {
                return new UnitOfMeasureTypeCode(row);
            }
            protected override UnivIDType GetUnivIDType()
            {
                return UnitOfMeasureTypeCode.UnividType;
            }
            protected override string GetLoadAllSQL()
            {
                return "UnitOfMeasureTypeCode_LoadAll";
            }
            protected override IDataConnection GetDataConnection()
            {
                return DataConnectionAPIShared.GetInstance();
            }
        }
        private UnitOfMeasureTypeCode(DataRow row) : base(UnividType, row) { }

        /// <summary>
        /// Returns the instance given the id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>The code description.</returns>
        public static new UnitOfMeasureTypeCode GetInstance(int id)
        {
            return (UnitOfMeasureTypeCode)GetInstance(UnitOfMeasureTypeCode.UnividType, id);
        }

        ///<summary>
        ///Returns the instance given the id or
        ///throws IDNotFoundException</summary>
        ///<param name="id">The univid value</param>
        ///<returns>The code description matching the id.</returns>
        public static new UnitOfMeasureTypeCode GetInstanceX(int id)
        {
            return (UnitOfMeasureTypeCode)CodeDescription.GetInstanceX(UnividType, id);
        }

        ///<summary>
        ///returns all instances of this type.
        ///</summary>
        ///<returns>All instanes of this type.</returns>
        public static UnitOfMeasureTypeCode[] GetAll()
        {
            // An empty cache means nothing is loaded, so init registers the cache again and
            // reloads the seven codes before the array is built.
            if (cache.CurrentSize == 0)
            {
                init();
            } 
            return (UnitOfMeasureTypeCode[])cache.ToArray(new UnitOfMeasureTypeCode[cache.CurrentSize]);
        }
        private static ICache cache
        {
            // The cache is looked up by type on every access rather than held in a field, so a
            // cache registered again by init is picked up.
            get { return Cache.GetCache(UnividType); }
        }
    }
}
