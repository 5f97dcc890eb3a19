/*
 * Orders two row indexes of a sheet data model by a list of sort keys, where the first key that
 * does not tie decides. CountTiedSortKeys walks the same keys to count how many tie before the
 * first difference. Both rely on CompareCell, which reads the two cells, brings mismatched value
 * types into line, puts blank cells last and reverses the result for descending keys.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

internal class SortComparer : IComparer
{
	private ISheetDataModel data;
	private SortInfo[] colSortInfos;

	public SortComparer(ISheetDataModel data, SortInfo[] collumnStart)
	{
		this.colSortInfos = collumnStart;
		this.data = data;
	}

	public int Compare(object x, object y)
	{
		int rowIndexNewOrder = 0;
		int rowIndexOldOrder = 0;

		int i;
		int cntSortColumns;
		int colIndex;
		int result;
		int rowCount;
		int colCount;

		rowCount = this.data.RowCount;
		colCount = this.data.ColumnCount;

		rowIndexNewOrder = (int)x;
		rowIndexOldOrder = (int)y;

		cntSortColumns = this.colSortInfos.Length;
		result = 0;		
		// The loop stops at the first nonzero result. Null keys and keys whose Index falls outside
		// 0 to ColumnCount-1 are skipped and count as a tie.
		for (i = 0; ((i < cntSortColumns) && (result == 0)); i++)
		{
			if (this.colSortInfos[i] != null)
			{
				colIndex = this.colSortInfos[i].Index;							
				if ((colIndex >= 0) && (colIndex < colCount))
				{
					result = this.CompareCell(colIndex, i, rowIndexNewOrder, rowIndexOldOrder);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// For example, with keys A, B and C, where A ties and B differs, the loop breaks at B and
	/// returns 1. Keys that are skipped are not counted.
	/// </summary>
	public int CountTiedSortKeys(int rowNewOrder, int rowOldOrder)
	{
		int	colCount = this.data.ColumnCount;						

		int cntSortColumns = 0;
		int result = 0;
		for (int i = 0; i < this.colSortInfos.Length; i ++)
		{
			if (this.colSortInfos[i] != null)
			{
				int colIndex = this.colSortInfos[i].Index;
							
				if ((colIndex >= 0) && (colIndex < colCount))
				{
					result = this.CompareCell(colIndex, i, rowNewOrder, rowOldOrder);

					if (result != 0)
						break;
					
					cntSortColumns++;
				}
			}
		}
		return cntSortColumns;
	}

	[DebuggerStepThrough]
	private int CompareCell(int colIndex, int sortInfoIndex, int rowIndexNewOrder, int rowIndexOldOrder)
	{
		bool ascending = this.colSortInfos[sortInfoIndex].Ascending;
		IComparer userComparer = this.colSortInfos[sortInfoIndex].Comparer;

		int result = 0;
		object valA, valB;

		valA = this.data.GetValue(rowIndexNewOrder, colIndex);
		valB = this.data.GetValue(rowIndexOldOrder, colIndex);
		
		
		// Type coercion and blank handling apply only when the key has no comparer of its own; a
		// custom comparer gets the raw cell values.
		if (userComparer == null)
		{
			userComparer = Comparer.Default;
			// An int side becomes a double first. Then valB is converted to valA's type, failing
			// that valA to valB's type, and failing both the two become strings. For example,
			// "abc" against 3 turns 3 into 3.0, fails to turn "abc" into a double, and then turns
			// 3.0 into a string.
			if ((valA != null) && (valB != null) && !(valA.GetType()).Equals(valB.GetType()))
			{
				if (valA is int) // if int, type cast into double for precision, and change into string in exception
				{
					valA = Convert.ToDouble(valA, CultureInfo.InvariantCulture);
				}
				else if (valB is int)
				{
					valB = Convert.ToDouble(valB, CultureInfo.InvariantCulture);
					try 
					{
						valA = Convert.ChangeType(valA, valB.GetType());
					} 
					catch 
					{
					}
				}
				try 
				{					
					try 
					{
						valB = Convert.ChangeType(valB,valA.GetType());
					} 
					catch 
					{
						throw (new InvalidCastException());
					}
				} 
				catch (InvalidCastException)
				{												
					try 
					{                        
						try 
						{                            
							valA = Convert.ChangeType(valA,valB.GetType());
						} 
						catch 
						{
							throw (new InvalidCastException());
						}
					} 
					catch (InvalidCastException) 
					{
						valA = valA.ToString();
						valB = valB.ToString();
					}
				}
			}

			// These returns come before the descending negation, so null or empty cells sort after
			// filled ones in both directions.
			if (((valA == null) || valA.Equals(String.Empty)) && 
			    ((valB != null) && !valB.Equals(String.Empty)))
			{
				return 1;
			}

			if (((valA != null) && !valA.Equals(String.Empty)) && 
			    ((valB == null) || valB.Equals(String.Empty)))
			{
				return -1;
			}
			
			if (((valA == null) || valA.Equals(String.Empty)) && 
			    ((valB == null) || valB.Equals(String.Empty)))
			{
				return 0;
			}
		}
		
		// An ArgumentException from the comparer leaves result at 0, so the two rows count as
		// tied.
		try
		{
			result = userComparer.Compare(valA, valB);
		}
		catch (ArgumentException)
		{
		}

		if (!ascending)
		{
			result = -result;
		}
		return result;
    }
}
