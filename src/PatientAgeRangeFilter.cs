/*
 * Static filters over arrays of IPatientAgeRangeItem. GetAgeRanges gathers the distinct age ranges
 * the items carry, in sorted order. The two GetAgeRangeItems overloads keep, in input order, the
 * items whose range contains a given age or a given range.
 */
using System;
using System.Collections.Generic;

namespace BrimeDex.APIShared
{
	public sealed class PatientAgeRangeFilter
	{

		public static PatientAgeRange[] GetAgeRanges(IPatientAgeRangeItem[] ageRangeItems)
		{
			// A null array yields an empty array here, whereas both GetAgeRangeItems overloads
			// return null for null input.
			if (ageRangeItems == null) { return new PatientAgeRange[]{}; }
			List<PatientAgeRange> unOrderedList = new List<PatientAgeRange>();
			for(int i=0; i<ageRangeItems.Length;i++)
			{
				PatientAgeRange tempPatientAgeRange = ageRangeItems[i].AgeRange;
				// Duplicates are detected through PatientAgeRange equality, and items with a null
				// range are skipped.
				if (!unOrderedList.Contains(tempPatientAgeRange) && tempPatientAgeRange!=null) { unOrderedList.Add(tempPatientAgeRange); }
			}
			// The order comes from PatientAgeRange's default comparison.
			unOrderedList.Sort();
			return unOrderedList.ToArray();

		}

		public static IPatientAgeRangeItem[] GetAgeRangeItems(IPatientAgeRangeItem[] ageRangeItems, PatientAge age)
		{
			if (ageRangeItems == null || age == null) { return null; }
			List<IPatientAgeRangeItem> ageRangeItemList = new List<IPatientAgeRangeItem>();
				for (int i = 0; i < ageRangeItems.Length; i++)
				{
					IPatientAgeRangeItem tempAgeRangeItem = ageRangeItems[i];
					// Each item must carry a non-null AgeRange, because it is dereferenced here.
					if (tempAgeRangeItem.AgeRange.Contains(age))
					{
						ageRangeItemList.Add(tempAgeRangeItem);
					}
				}
			return ageRangeItemList.ToArray();
		}


		public static IPatientAgeRangeItem[] GetAgeRangeItems(IPatientAgeRangeItem[] ageRangeItems, PatientAgeRange ageRange)
		{
			if (ageRangeItems == null || ageRange == null) { return null; }
			List<IPatientAgeRangeItem> ageRangeItemList = new List<IPatientAgeRangeItem>();
			for (int i = 0; i < ageRangeItems.Length; i++)
			{
				IPatientAgeRangeItem tempAgeRangeItem = ageRangeItems[i];
				if (tempAgeRangeItem.AgeRange.Contains(ageRange))
				{
					ageRangeItemList.Add(tempAgeRangeItem);
				}
			}
			return ageRangeItemList.ToArray();
		}


	}
}
