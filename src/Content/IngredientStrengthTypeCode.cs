using System;
using System.Data;

namespace BrimeDex.APIShared.Content
{
	/// <summary> Represents a legacy classification term that helps denote the meaning of an ingredient strength.</summary>
	/// <remarks>
	/// <para>The identification of one of these type codes tells you what the
	///  ingredient strength refers to within the establishment of the drug product's claimed strength.
	/// An example is, a 10/25-mg hydrochlorothiazide/propranolol capsule will have ingredient_strength rows
	/// for hydrochlorothiazide and propranolol respectively that refer to the base types
	/// for each ingredient.  </para>
	/// <para>Restrictions: </para>
	/// <para>1) To be a reference database, this codes must never change; this guarantee is supported. </para>
	/// <para>2) No new codes will ever be added, because we have determined all possible
	/// interpretations to be represented by this set. </para>
	/// <para>If at some point in the future we do add a new row to this database,
	/// for forward compatibility software must handle un-known codes gracefully.
	/// It is recommended that if a code is detected that does not have a matching value in the master data provided,
	/// that the term base be used in interpretation.  </para>
	/// </remarks>
	[ Serializable ]
	public sealed class IngredientStrengthTypeCode : CodeDescription
	{

		#region static variable declarations and methods

		/// <summary>
		/// The UnivIDType of IngredientStrengthTypeCode.  This type is registered to UnivIDDomain.GALRITIX.
		/// </summary>
		/// <see cref="UnivIDType.Register">UnivIDType.Register</see>
		public static UnivIDType UnividType
		{
			get;
			internal set;
		}

		static IngredientStrengthTypeCode()
		{
			init();
		}


		/// <summary>
		/// Not Specified code.
		/// </summary>
		public static IngredientStrengthTypeCode NotSpecified
		{
			get;
			internal set;
		}

		/// <summary>
		/// Base code.
		/// </summary>
		public static IngredientStrengthTypeCode Base
		{
			get;
			internal set;
		}

		/// <summary>
		/// Elemental code.
		/// </summary>
		public static IngredientStrengthTypeCode Elemental
		{
			get;
			internal set;
		}

		/// <summary>
		/// Base Plus Salt code.
		/// </summary>
		public static IngredientStrengthTypeCode BasePlusSalt
		{
			get;
			internal set;
		}

		/// <summary>
		/// Component code.
		/// </summary>
		public static IngredientStrengthTypeCode Component
		{
			get;
			internal set;
		}

		private static void init()
		{
			// Registration has to come before the UnivID lookups below, which resolve through the
			// factory registered here.
			UnividType = UnivIDType.Register("INGSTRTYPCD", "Ingredient Strength Type Code", new Factory(), true);
			Cache.Register(UnividType, new MyCache());
			try
			{
				// Codes 0 to 4 must all be present; if any one is missing, type initialization
				// fails with the RowNotInTableException below.
				NotSpecified = new UnivID(UnivIDDomain.GALRITIX, UnividType, 0).GetInstanceX() as IngredientStrengthTypeCode;
				Base = new UnivID(UnivIDDomain.GALRITIX, UnividType, 1).GetInstanceX() as IngredientStrengthTypeCode;
				Elemental = new UnivID(UnivIDDomain.GALRITIX, UnividType, 2).GetInstanceX() as IngredientStrengthTypeCode;
				BasePlusSalt = new UnivID(UnivIDDomain.GALRITIX, UnividType, 3).GetInstanceX() as IngredientStrengthTypeCode;
				Component = new UnivID(UnivIDDomain.GALRITIX, UnividType, 4).GetInstanceX() as IngredientStrengthTypeCode;
			}
			catch (IDNotFoundException e)
			{
				throw new RowNotInTableException(
					"It appears that the galritix_gen_disp_ingstr_type is empty or missing a key value. Ingredient Strength Type Code "
					+ e.UnivID + " is required for this application!", e);
			}

		}

		#endregion

		/// <summary>
		/// The base class reads the id and description from the row, so the row must match the
		/// column layout that CodeDescription expects.
		/// </summary>
		private IngredientStrengthTypeCode(DataRow row)
			: base(UnividType, row)
		{
		}

		/// <summary>
		/// Returns the correct IngredientStrengthTypeCode according to its GALRITIX id.
		/// </summary>
		public static IngredientStrengthTypeCode GetInstance(int id)
		{
			return CodeDescription.GetInstance(UnividType, id) as IngredientStrengthTypeCode;
		}

		/// <summary>
		/// Returns the correct IngredientStrengthTypeCode according to its GALRITIX id.
		/// </summary>
		public static new IngredientStrengthTypeCode GetInstanceX(int id)
		{
			return CodeDescription.GetInstanceX(UnividType, id) as IngredientStrengthTypeCode;
		}


		/// <summary>
		/// Returns all instances of IngredientStrengthTypeCode objects.  No relevant instances should be left out.
		/// The list is ordered.
		/// </summary>
		/// <returns>Sorted array of IngredientStrengthTypeCodes.</returns>
		public static IngredientStrengthTypeCode[] GetAll()
		{
			// An empty cache causes the codes to load again before the array is built.
			if (cache.CurrentSize == 0)
			{
				init();
			}
			// The target array is sized from the current cache count before the copy.
			return cache.ToArray(new IngredientStrengthTypeCode[cache.CurrentSize]) as IngredientStrengthTypeCode[];
		}

		private static ICache cache
		{
			get { return ((AllOrNoneFactory)UnivIDObjectFactory.GetFactory(UnividType)).GetCache(); }
		}

		#region MyCache

		private class MyCache : AllOrNoneUnivIDCache
		{
			internal MyCache()
				: base(UnivIDDomain.GALRITIX, UnividType)
			{
			}
		}

		#endregion

		#region Factory

		private class Factory : AllOrNoneFactory
		{


			protected override IUnivIDObject GetInstance(DataRow row)
			{
				return new IngredientStrengthTypeCode(row);
			}

			protected override UnivIDType GetUnivIDType()
			{
				return IngredientStrengthTypeCode.UnividType;
			}

			protected override string GetLoadAllSQL()
			{
				return "IngredientStrengthTypeCode_LoadAll";
			}

			protected override IDataConnection GetDataConnection()
			{
				return DataConnectionAPIShared.GetInstance();
			}

		}
		#endregion




	}
}
