using System;
using System.Collections;
using System.Globalization;
using System.Xml;

namespace FarPoint.Web.Spread.Model
{
	/// <summary>
	/// The cell spans of a sheet, kept as a list of ranges that do not overlap: adding a span
	/// removes the spans it overlaps. Rows and columns added or removed move, grow or shrink the
	/// spans with them.
	/// </summary>
	[Serializable]
	public class DefaultSheetSpanModel : BaseSheetSpanModel, IRangeSupport, ISerializeSupport
	{
		private ArrayList spans = new ArrayList();

		public DefaultSheetSpanModel()
		{
		}

		public override bool IsEmpty()
		{
			return spans.Count == 0;
		}

		/// <summary>
		/// The spans that overlap the block.
		/// </summary>
		public override IEnumerator GetEnumerator(int row, int column, int rowCount, int columnCount)
		{
			ArrayList list = new ArrayList();
			foreach (CellRange span in spans)
				if (span.Intersects(row, column, rowCount, columnCount))
					list.Add(span);
			return list.GetEnumerator();
		}

		public virtual IEnumerator GetEnumerator()
		{
			return new ArrayList(spans).GetEnumerator();
		}

		/// <summary>
		/// Adds a span anchored at (row, column); spans it overlaps are removed first. A span of
		/// one cell or less is not kept.
		/// </summary>
		public override bool Add(int row, int column, int rowCount, int columnCount)
		{
			if (row < 0 || column < 0 || rowCount < 1 || columnCount < 1)
				return false;
			for (int i = spans.Count - 1; i >= 0; i--)
				if (((CellRange)spans[i]).Intersects(row, column, rowCount, columnCount))
					spans.RemoveAt(i);
			if (rowCount == 1 && columnCount == 1)
				return true;
			spans.Add(new CellRange(row, column, rowCount, columnCount));
			return true;
		}

		/// <summary>
		/// Removes the span that holds the cell.
		/// </summary>
		public override void Remove(int row, int column)
		{
			CellRange span = Find(row, column);
			if (span != null)
				spans.Remove(span);
		}

		/// <summary>
		/// The span that holds the cell, or null.
		/// </summary>
		public override CellRange Find(int row, int column)
		{
			foreach (CellRange span in spans)
				if (span.Contains(row, column))
					return span;
			return null;
		}

		public override void Clear()
		{
			spans.Clear();
		}

		#region IRangeSupport

		/// <summary>
		/// Spans below the inserted rows move down; a span the rows are inserted into grows.
		/// </summary>
		public void AddRows(int row, int rowCount)
		{
			for (int i = 0; i < spans.Count; i++)
			{
				CellRange s = (CellRange)spans[i];
				if (s.Row >= row)
					spans[i] = new CellRange(s.Row + rowCount, s.Column, s.RowCount, s.ColumnCount);
				else if (s.Row + s.RowCount > row)
					spans[i] = new CellRange(s.Row, s.Column, s.RowCount + rowCount, s.ColumnCount);
			}
		}

		public void AddColumns(int column, int columnCount)
		{
			for (int i = 0; i < spans.Count; i++)
			{
				CellRange s = (CellRange)spans[i];
				if (s.Column >= column)
					spans[i] = new CellRange(s.Row, s.Column + columnCount, s.RowCount, s.ColumnCount);
				else if (s.Column + s.ColumnCount > column)
					spans[i] = new CellRange(s.Row, s.Column, s.RowCount, s.ColumnCount + columnCount);
			}
		}

		/// <summary>
		/// Spans lose the removed rows; those left with one cell go.
		/// </summary>
		public void RemoveRows(int row, int rowCount)
		{
			for (int i = spans.Count - 1; i >= 0; i--)
			{
				CellRange s = (CellRange)spans[i];
				int first = s.Row;
				int last = s.Row + s.RowCount;
				int newFirst = first < row ? first : Math.Max(row, first - rowCount);
				int removed = Math.Max(0, Math.Min(last, row + rowCount) - Math.Max(first, row));
				int newCount = s.RowCount - removed;
				if (newCount < 1 || (newCount == 1 && s.ColumnCount == 1))
					spans.RemoveAt(i);
				else
					spans[i] = new CellRange(newFirst, s.Column, newCount, s.ColumnCount);
			}
		}

		public void RemoveColumns(int column, int columnCount)
		{
			for (int i = spans.Count - 1; i >= 0; i--)
			{
				CellRange s = (CellRange)spans[i];
				int first = s.Column;
				int last = s.Column + s.ColumnCount;
				int newFirst = first < column ? first : Math.Max(column, first - columnCount);
				int removed = Math.Max(0, Math.Min(last, column + columnCount) - Math.Max(first, column));
				int newCount = s.ColumnCount - removed;
				if (newCount < 1 || (newCount == 1 && s.RowCount == 1))
					spans.RemoveAt(i);
				else
					spans[i] = new CellRange(s.Row, newFirst, s.RowCount, newCount);
			}
		}

		/// <summary>
		/// Removes the spans anchored in the block; -1 on an axis stands for all of it.
		/// </summary>
		public void Clear(int row, int column, int rowCount, int columnCount)
		{
			for (int i = spans.Count - 1; i >= 0; i--)
			{
				CellRange s = (CellRange)spans[i];
				if (InBlock(s, row, column, rowCount, columnCount))
					spans.RemoveAt(i);
			}
		}

		private static bool InBlock(CellRange s, int row, int column, int rowCount, int columnCount)
		{
			return (row == -1 || (row <= s.Row && s.Row < row + rowCount)) &&
				(column == -1 || (column <= s.Column && s.Column < column + columnCount));
		}

		/// <summary>
		/// The spans anchored in the source block are added again at the same place in the
		/// destination block.
		/// </summary>
		public void Copy(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
		{
			foreach (CellRange s in Anchored(fromRow, fromColumn, rowCount, columnCount))
				Add(Offset(s.Row, fromRow, toRow), Offset(s.Column, fromColumn, toColumn), s.RowCount, s.ColumnCount);
		}

		public void Move(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
		{
			ArrayList moved = Anchored(fromRow, fromColumn, rowCount, columnCount);
			foreach (CellRange s in moved)
				spans.Remove(s);
			Clear(toRow, toColumn, rowCount, columnCount);
			foreach (CellRange s in moved)
				Add(Offset(s.Row, fromRow, toRow), Offset(s.Column, fromColumn, toColumn), s.RowCount, s.ColumnCount);
		}

		public void Swap(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
		{
			ArrayList a = Anchored(fromRow, fromColumn, rowCount, columnCount);
			ArrayList b = Anchored(toRow, toColumn, rowCount, columnCount);
			foreach (CellRange s in a)
				spans.Remove(s);
			foreach (CellRange s in b)
				spans.Remove(s);
			foreach (CellRange s in a)
				Add(Offset(s.Row, fromRow, toRow), Offset(s.Column, fromColumn, toColumn), s.RowCount, s.ColumnCount);
			foreach (CellRange s in b)
				Add(Offset(s.Row, toRow, fromRow), Offset(s.Column, toColumn, fromColumn), s.RowCount, s.ColumnCount);
		}

		private ArrayList Anchored(int row, int column, int rowCount, int columnCount)
		{
			ArrayList list = new ArrayList();
			foreach (CellRange s in spans)
				if (InBlock(s, row, column, rowCount, columnCount))
					list.Add(s);
			return list;
		}

		private static int Offset(int index, int from, int to)
		{
			return from == -1 || to == -1 ? index : index - from + to;
		}

		#endregion

		#region XML

		/// <summary>
		/// Writes each span as a CellRange element.
		/// </summary>
		public bool Serialize(XmlTextWriter w)
		{
			foreach (CellRange s in spans)
			{
				w.WriteStartElement("CellRange");
				w.WriteAttributeString("Row", s.Row.ToString(CultureInfo.InvariantCulture));
				w.WriteAttributeString("Column", s.Column.ToString(CultureInfo.InvariantCulture));
				w.WriteAttributeString("RowCount", s.RowCount.ToString(CultureInfo.InvariantCulture));
				w.WriteAttributeString("ColumnCount", s.ColumnCount.ToString(CultureInfo.InvariantCulture));
				w.WriteEndElement();
			}
			return true;
		}

		public bool Deserialize(XmlNodeReader r)
		{
			if (r.IsEmptyElement)
				return true;
			int depth = r.Depth;
			while (r.Read())
			{
				if (r.NodeType == XmlNodeType.EndElement && r.Depth == depth)
					break;
				if (r.NodeType == XmlNodeType.Element && r.Name == "CellRange")
				{
					int row = XmlConvert.ToInt32(r.GetAttribute("Row"));
					int column = XmlConvert.ToInt32(r.GetAttribute("Column"));
					int rowCount = XmlConvert.ToInt32(r.GetAttribute("RowCount"));
					int columnCount = XmlConvert.ToInt32(r.GetAttribute("ColumnCount"));
					Add(row, column, rowCount, columnCount);
				}
			}
			return true;
		}

		#endregion
	}
}
