/*
 * Turns each row of the "UnitOfMeasure_Conversions" load into an item that holds a from unit, a to
 * unit and a decimal factor. The static constructor registers the item type and an all-or-none
 * cache before first use, and the nested Factory supplies the connection, the query name and the
 * row constructor. GetAll reads every cached item, and GetConversionFactors filters them by a unit
 * at either end.
 */
namespace BrimeDex.APIShared.Content {
    using System.Data;
    using System;
    using System.Collections.Generic;


    //
    // UnitOfMeasureConversionTable is extracted from the database UOMCONV_TABLE
    // It is loaded as all because the table is static and used as lookup for other tables
    //
    internal class UOMConversionTableItem : CodeDescription {
        // For loading columns from database.
        const int FLD_FROM = 0;
        /// <summary>
        /// Column positions in the loaded row: 0 is the from unit, 1 the to unit and 2 the factor.
        /// </summary>
        const int FLD_TO = FLD_FROM + 1;
        const int FLD_CONVERSION = FLD_FROM + 2;

        private UnivID to;
        private UnivID from;
        private decimal conversionFactor;

        static internal UnivIDType UnividType;

        /// <summary>
        /// Item ids come from this counter, not from the row, so they follow load order and start
        /// at 1.
        /// </summary>
        private static int uCounter = 1;
        private static object lockit = new object();

        static UOMConversionTableItem() {
            init();
        }

        private static void init() {
            UnividType = UnivIDType.Register( "UOMCONV", "Unit of Measure Conversion", new Factory() );
            Cache.Register( UnividType, new AllOrNoneUnivIDCache( UnivIDDomain.GALRITIX, UnividType ) );
        }
        
        private static UnivID getNextId() {
            int id = 0;
            // uCounter++ yields the old value under the lock, so concurrent constructions get
            // distinct ids: the first call gets 1 and leaves 2.
            lock( lockit ) {
                id = uCounter++;
            }

            return new UnivID( UnivIDDomain.GALRITIX, UnividType, id );
        }


        #region Construction ==================================================
        private UOMConversionTableItem( DataRow row ) : base( getNextId(), new Multistring("A Conversion Value") ) {
            // GetString gives null for a database null, and both unit ids are built from the
            // column text.
            to = new UnivID( UnivIDDomain.GALRITIX, UnitOfMeasure.UnividType, Utils.GetString( row, FLD_TO ) );
            from = new UnivID( UnivIDDomain.GALRITIX, UnitOfMeasure.UnividType, Utils.GetString( row, FLD_FROM ) );
            // GetDecimal parses with the invariant culture, so "2.5" becomes 2.5 and a null column
            // becomes 0.
            conversionFactor = Utils.GetDecimal( row, FLD_CONVERSION );
        }

        #endregion ====================================================


        public UnivID To { get { return to; } }
        public UnivID From { get { return from; } }
        public decimal ConversionFactor { get { return conversionFactor; } }


        private static ICache cache { // Type ICache
            get {
                // The cast only holds while the factory registered for UnividType derives from
                // AllOrNoneFactory, as Factory below does.
                return ((AllOrNoneFactory)UnivIDObjectFactory.GetFactory( UnividType )).GetCache(); // Type ICache
            }
        }


        /// <summary>
        /// Get all the unit of measure conversion
        /// </summary>
        /// <returns>array of UOMConversionTable items</returns>
        static public UOMConversionTableItem[] GetAll() {
            // An empty cache makes init run again, which registers the type and the cache anew.
            if( cache.CurrentSize == 0 )
                init();
            return (UOMConversionTableItem[])cache.ToArray( new UOMConversionTableItem[cache.CurrentSize] );
        }

        /// <summary>
        /// Gets the converted values given a base uom
        /// </summary>
        /// <returns>UOM_CONVERSION_TABLE[]</returns>
        static public UOMConversionTableItem[] GetConversionFactors( UnitOfMeasure uom ) {
            List<UOMConversionTableItem> items = new List<UOMConversionTableItem>();
            foreach( UOMConversionTableItem item in GetAll() ) {
                // Matching is by integer id at either end, so a row from 1 to 2 is returned for a
                // unit whose IDAsInt is 1 or 2; callers must read From and To to learn the
                // direction.
                if( item.From.IDAsInt == uom.IDAsInt || item.To.IDAsInt == uom.IDAsInt ) {
                    items.Add( item );
                }
            }
            return items.ToArray();
        }

        private sealed class Factory : AllOrNoneFactory {
            protected override IUnivIDObject GetInstance( DataRow row ) {
                return new UOMConversionTableItem( row );
            }

            protected override UnivIDType GetUnivIDType() {
                return UnividType;
            }

            protected override string GetLoadAllSQL() {
                return "UnitOfMeasure_Conversions";
            }

            protected override IDataConnection GetDataConnection()
            {
                return DataConnectionAPIShared.GetInstance();
            }
        }
    }
}
