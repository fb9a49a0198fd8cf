using System;
using System.Collections.Generic;

namespace BrimeDex.APIShared.Content
{
    /// <summary>
    /// Dose unit type
    /// </summary>
    public sealed class DoseUnitType : IEquatable<DoseUnitType>, IComparable<DoseUnitType>
    {
        /// <summary>
        /// The description
        /// </summary>
        private String description;

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public String Description
        {
            get { return description; }
        }

        /// <summary>
        /// The dose unit type dosing form unit
        /// </summary>
        public static readonly DoseUnitType DosingFormUnit;

        /// <summary>
        /// The dose unit type dosing metric unit
        /// </summary>
        public static readonly DoseUnitType DosingMetricUnit;

        /// <summary>
        /// The dose unit type not available for dosing
        /// </summary>
        public static readonly DoseUnitType NotAvailableForDosing;

        /// <summary>
        /// The identifier
        /// </summary>
        private int id;

        /// <summary>
        /// The univid type
        /// </summary>
        private static readonly UnivIDType unividType;

        /// <summary>
        /// Initializes the <see cref="DoseUnitType"/> class.
        /// </summary>
        static DoseUnitType()
        {
            // These three are the complete set of ids. A new instance must also be added to
            // GetAll, or both lookups miss it.
            DosingFormUnit = new DoseUnitType(2, "Form Dose Unit");
            DosingMetricUnit = new DoseUnitType(1, "Metric Dose Unit");
            NotAvailableForDosing = new DoseUnitType(0, "Unit Not Available for Dosing");
            // Used only to build the not-found message in GetInstanceX.
            unividType = new UnivIDType("DoseUnitType", "Dose Unit Type", false, false, true);
        }

        /// <summary>
        /// Get the instance.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// An instance or null
        /// </returns>
        public static DoseUnitType GetInstance(int id)
        {
            // Scans the fixed set from GetAll. An id outside 0, 1, 2 returns null rather than
            // throwing.
            foreach (DoseUnitType t in GetAll())
            {
                if (t.id == id)
                {
                    return t;
                }
            }

            return null;
        }

        /// <summary>
        /// Get a DoseUnitType based on id.
        /// </summary>
        /// <param name="id"> </param>
        /// <returns> </returns>
        public static DoseUnitType GetInstanceX(int id)
        {
            foreach (DoseUnitType t in GetAll())
            {
                if (t.id == id)
                {
                    return t;
                }
            }

            // Unlike GetInstance, an unknown id raises IDNotFoundException. Its message is the
            // type descriptor, then "+", then the id.
            throw new IDNotFoundException(unividType + "+" + id);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DoseUnitType"/> class.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <param name="description">
        /// The description.
        /// </param>
        private DoseUnitType(int id, String description)
        {
            this.id = id;
            this.description = description;
        }

        /// <summary>
        /// Get all the DoseUnitTypes.
        /// </summary>
        /// <returns> An array of DoseUnitType </returns>
        public static DoseUnitType[] GetAll()
        {
            // Each call builds a fresh array in form, metric, not-available order, not id order.
            List<DoseUnitType> v = new List<DoseUnitType>();

            v.Add(DosingFormUnit);
            v.Add(DosingMetricUnit);
            v.Add(NotAvailableForDosing);

            return v.ToArray();
        }

        /// <summary>
        /// Return Equals test.
        /// </summary>
        /// <param name="other">
        /// The other.
        /// </param>
        /// <returns>
        /// The comparable
        /// </returns>
        public bool Equals(object other)
        {
            // Delegates to the typed overload, so null or any non-DoseUnitType object gives false.
            return Equals(other as DoseUnitType);
        }

        /// <summary>
        /// Return Equals test
        /// </summary>
        /// <param name="other"> </param>
        /// <returns> </returns>
        public bool Equals(DoseUnitType other)
        {
            // Identity is the id alone and the description is ignored. A null other is never
            // equal.
            return other != null && other.id == id;
        }

        /// <summary>
        /// Return Compare value.
        /// </summary>
        /// <param name="other">
        /// The other.
        /// </param>
        /// <returns>
        /// The comparison int
        /// </returns>
        public int CompareTo(DoseUnitType other)
        {
            // A null other compares as if its id were 0, so Metric (1) against null gives 1. With
            // ids 0 to 2 the subtraction stays small, and the sign orders by id.
            return other == null ? id : id - other.id;
        }
    }
}
