using System;
using System.Collections;
using System.Globalization;

namespace FarPoint.Web.Spread.Model
{
	/// <summary>
	/// Works out the order of the rows (or columns) of a block of a sheet by its sort keys. The
	/// sort is stable: rows whose keys are equal keep their order. Empty cells go last in either
	/// direction; numbers come before text.
	/// </summary>
	internal class SortImp
	{
		private SheetView sheetView;

		public SortImp(SheetView sheetView)
		{
			this.sheetView = sheetView;
		}

		/// <summary>
		/// True when a span of the sheet lies (partly) in the block.
		/// </summary>
		public bool RangeContainsSpans(int row, int column, int rowCount, int columnCount)
		{
			ISheetSpanModel spans = sheetView.SpanModel;
			if (spans == null)
				return false;
			IEnumerator e = spans.GetEnumerator(row, column, rowCount, columnCount);
			return e != null && e.MoveNext();
		}

		/// <summary>
		/// The model indexes of the rows (byRows) or columns of the block in sorted order: entry k
		/// is the one that goes to view position start + k. Null when there is nothing to sort.
		/// </summary>
		public int[] QuickSort(int row, int column, int rowCount, int columnCount, bool byRows, SortInfo[] sortInfo)
		{
			int start = byRows ? row : column;
			int count = byRows ? rowCount : columnCount;
			if (count <= 0 || sortInfo == null || sortInfo.Length == 0)
				return null;
			ISheetDataModel model = sheetView.DataModel;
			int[] order = new int[count];
			for (int i = 0; i < count; i++)
				order[i] = byRows ? sheetView.GetModelRowFromViewRow(start + i) : sheetView.GetModelColumnFromViewColumn(start + i);
			int[] positions = new int[count];
			for (int i = 0; i < count; i++)
				positions[i] = i;
			Array.Sort(positions, delegate (int a, int b)
			{
				foreach (SortInfo info in sortInfo)
				{
					object va = byRows ? model.GetValue(order[a], info.Index) : model.GetValue(info.Index, order[a]);
					object vb = byRows ? model.GetValue(order[b], info.Index) : model.GetValue(info.Index, order[b]);
					int result = Compare(va, vb, info);
					if (result != 0)
						return result;
				}
				return a.CompareTo(b);
			});
			int[] sorted = new int[count];
			for (int i = 0; i < count; i++)
				sorted[i] = order[positions[i]];
			return sorted;
		}

		private static int Compare(object a, object b, SortInfo info)
		{
			bool emptyA = a == null || (a is string && ((string)a).Length == 0);
			bool emptyB = b == null || (b is string && ((string)b).Length == 0);
			if (emptyA || emptyB)
				return emptyA == emptyB ? 0 : (emptyA ? 1 : -1);
			int result = info.Comparer != null ? info.Comparer.Compare(a, b) : CompareValues(a, b);
			return info.Ascending ? result : -result;
		}

		private static int CompareValues(object a, object b)
		{
			bool numberA = IsNumber(a);
			bool numberB = IsNumber(b);
			if (numberA && numberB)
				return Convert.ToDouble(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(b, CultureInfo.InvariantCulture));
			if (numberA != numberB)
				return numberA ? -1 : 1;
			if (a is DateTime && b is DateTime)
				return ((DateTime)a).CompareTo((DateTime)b);
			return string.Compare(a.ToString(), b.ToString(), true, CultureInfo.CurrentCulture);
		}

		private static bool IsNumber(object o)
		{
			return o is double || o is float || o is decimal || o is int || o is long || o is short || o is byte
				|| o is uint || o is ulong || o is ushort || o is sbyte || o is bool;
		}
	}
}
