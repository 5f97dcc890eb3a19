/*
 * Picks structures out of a record list, by BiffRec code or by exact runtime class, keeping their
 * original order. Each Select method has a WithContinue form that can also keep CONTINUE records
 * following a match; the plain forms pass false. IndexOfRecord and IndexOfType return the first
 * matching position or -1. The input lists are only read, never changed.
 */
using System;
using System.Collections.Generic;
using FarPoint.Excel;

internal static class RecordFilter
{
	public static List<IBiff8Structure> SelectRecords(List<IBiff8Structure> records, BiffRec recordType)
	{
		return RecordFilter.SelectRecordsWithContinue(records, false, recordType);
	}

	/// <summary>
	/// flag stays true while every record since the last match has been a CONTINUE. For [A,
	/// CONTINUE, CONTINUE, B, CONTINUE], type A and includeContinue, the result is A plus both
	/// CONTINUEs; B clears flag, so the last CONTINUE is dropped.
	/// </summary>
	public static List<IBiff8Structure> SelectRecordsWithContinue(List<IBiff8Structure> records, bool includeContinue, BiffRec recordType)
	{
		List<IBiff8Structure> list = new List<IBiff8Structure>();
		bool flag = false;
		foreach (IBiff8Structure biff8Structure in records)
		{
			if (biff8Structure.Type == recordType)
			{
				flag = true;
				list.Add(biff8Structure);
			}
			else
			{
				// Any non-matching record other than a chained CONTINUE ends the chain.
				if (biff8Structure.Type != BiffRec.CONTINUE || !includeContinue || !flag)
				{
					flag = false;
					continue;
				}
				list.Add(biff8Structure);
			}
		}
		return list;
	}

	public static List<IBiff8Structure> SelectRecordsAny(List<IBiff8Structure> records, params BiffRec[] recordTypes)
	{
		return RecordFilter.SelectRecordsAnyWithContinue(records, false, recordTypes);
	}

	/// <summary>
	/// Same chaining rule as SelectRecordsWithContinue, but against a set of codes; an empty set
	/// selects nothing.
	/// </summary>
	public static List<IBiff8Structure> SelectRecordsAnyWithContinue(List<IBiff8Structure> records, bool includeContinue, params BiffRec[] recordTypes)
	{
		List<IBiff8Structure> list = new List<IBiff8Structure>();
		bool flag = false;
		foreach (IBiff8Structure biff8Structure in records)
		{
			if (Array.IndexOf(recordTypes, biff8Structure.Type) != -1)
			{
				flag = true;
				list.Add(biff8Structure);
			}
			else
			{
				if (biff8Structure.Type != BiffRec.CONTINUE || !includeContinue || !flag)
				{
					flag = false;
					continue;
				}
				list.Add(biff8Structure);
			}
		}
		return list;
	}

	public static int IndexOfRecord(List<IBiff8Structure> records, BiffRec recordType)
	{
		for (int i = 0; i < records.Count; i++)
		{
			if (records[i].Type == recordType)
			{
				return i;
			}
		}
		return -1;
	}

	public static List<IBiff8Structure> SelectByType(List<IBiff8Structure> records, Type type)
	{
		return RecordFilter.SelectByTypeWithContinue(records, false, type);
	}

	/// <summary>
	/// Compares exact runtime types, so subclasses of type do not match; the CONTINUE chain is
	/// still judged by the BiffRec code.
	/// </summary>
	public static List<IBiff8Structure> SelectByTypeWithContinue(List<IBiff8Structure> records, bool includeContinue, Type type)
	{
		List<IBiff8Structure> list = new List<IBiff8Structure>();
		bool flag = false;
		foreach (IBiff8Structure biff8Structure in records)
		{
			if (biff8Structure.GetType() == type)
			{
				flag = true;
				list.Add(biff8Structure);
			}
			else
			{
				if (biff8Structure.Type != BiffRec.CONTINUE || !includeContinue || !flag)
				{
					flag = false;
					continue;
				}
				list.Add(biff8Structure);
			}
		}
		return list;
	}

	public static List<IBiff8Structure> SelectByTypes(List<IBiff8Structure> records, params Type[] types)
	{
		return RecordFilter.SelectByTypesWithContinue(records, false, types);
	}

	public static List<IBiff8Structure> SelectByTypesWithContinue(List<IBiff8Structure> records, bool includeContinue, params Type[] types)
	{
		List<IBiff8Structure> list = new List<IBiff8Structure>();
		bool flag = false;
		foreach (IBiff8Structure biff8Structure in records)
		{
			if (Array.IndexOf(types, biff8Structure.GetType()) != -1)
			{
				flag = true;
				list.Add(biff8Structure);
			}
			else
			{
				if (biff8Structure.Type != BiffRec.CONTINUE || !includeContinue || !flag)
				{
					flag = false;
					continue;
				}
				list.Add(biff8Structure);
			}
		}
		return list;
	}

	/// <summary>
	/// Uses an exact type match as SelectByType does; returns -1 when there is no match or the list
	/// is empty.
	/// </summary>
	public static int IndexOfType(List<IBiff8Structure> records, Type type)
	{
		for (int i = 0; i < records.Count; i++)
		{
			if (records[i].GetType() == type)
			{
				return i;
			}
		}
		return -1;
	}
}
