/*
 * Holds the scroll state of a sheet view's panes: for each row pane its top row, preferred height
 * and pixel offset, for each column pane its left column, preferred width and offset, and a
 * separate frozen pane addressed as index -1. The Get/Set helpers send pane -1 to the Frozen
 * fields and any other index into the arrays. UpdatedViewportVirtualX/Y turn those row and column
 * positions into distances from the sheet origin through the worksheet drawing's GetDistance,
 * filling VirtualX/VirtualY and the frozen values. Serialize writes the counts, the active panes
 * and one element per pane. Deserialize reads them back and reallocates the arrays whenever it
 * reads a count, so counts must come before the pane entries.
 */
using System;
using System.Xml;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.Spreadsheet.UI;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represent the information of the viewport in Sheetview.
	/// </summary>
	[Serializable]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public class SpreadViewportInfo : ISerializeSupport
	{
		internal BorderLayoutEngine[,] LayoutEngines;

		/// <summary>
		/// Length of TopRow, PreferredHeight and TopOffset; Deserialize reallocates those arrays to
		/// this size when it reads the count.
		/// </summary>
		public int RowPaneCount = 1;

		/// <summary>
		/// Length of LeftColumn, PreferredWidth and LeftOffset, reallocated the same way by
		/// Deserialize.
		/// </summary>
		public int ColumnPaneCount = 1;

		/// <summary>
		/// First row shown in each row pane; the SheetView constructor starts pane 0 at
		/// FrozenRowCount, so it begins just after the frozen rows.
		/// </summary>
		public int[] TopRow = new int[1];

		public int[] LeftColumn = new int[1];

		/// <summary>
		/// Starts at -1 for the single default pane; Serialize and Deserialize carry the value
		/// through unchanged.
		/// </summary>
		public int[] PreferredWidth = new int[1] { -1 };

		public int[] PreferredHeight = new int[1] { -1 };

		public int[] TopOffset = new int[1];

		public int[] LeftOffset = new int[1];

		/// <summary>
		/// Set to -1 by the SheetView constructor when the active cell lies in the frozen region;
		/// -1 is the index the Get/Set helpers map to the frozen pane.
		/// </summary>
		public int ActiveRowPane;

		public int ActiveColumnPane;

		/// <summary>
		/// Scroll position of the frozen pane (index -1); GetLeftColumn and GetTopRow return these
		/// instead of reading the arrays.
		/// </summary>
		public int FrozenLeftColumn;

		public int FrozenTopRow;

		/// <summary>
		/// -1.0 until UpdateVirtualX/UpdateVirtualY compute the frozen pane's distance.
		/// </summary>
		public double FrozenVirtualX = -1.0;

		public double FrozenVirtualY = -1.0;

		/// <summary>
		/// One slot per column pane; UpdatedViewportVirtualX adds one more at index ColumnPaneCount
		/// for where the trailing frozen columns start.
		/// </summary>
		public double[] VirtualX = new double[1] { -1.0 };

		public double[] VirtualY = new double[1] { -1.0 };

		public SpreadViewportInfo()
		{
		}

		/// <summary>
		/// Builds the state for a single pane from the sheet's frozen counts and active cell.
		/// </summary>
		public SpreadViewportInfo(SheetView sheetView)
		{
			int num = sheetView.FrozenRowCount;
			int num2 = sheetView.FrozenColumnCount;
			// Must run before the virtual updates, because UpdateVirtualX/Y read LeftColumn and
			// TopRow to compute the distances.
			TopRow[0] = num;
			LeftColumn[0] = num2;
			UpdatedViewportVirtualX(sheetView);
			UpdatedViewportVirtualY(sheetView);
			if (num2 > 0 && num2 > sheetView.ActiveColumnIndex)
			{
				ActiveColumnPane = -1;
			}
			// Example: FrozenRowCount 2 and ActiveRowIndex 1 gives 2 > 0 and 2 > 1, so
			// ActiveRowPane becomes -1; with ActiveRowIndex 5 it stays 0.
			if (num > 0 && num > sheetView.ActiveRowIndex)
			{
				ActiveRowPane = -1;
			}
			Worksheet worksheet = (Worksheet)(object)sheetView.Worksheet;
			// On chart sheets the offsets come from sheetView.RalraNo; they are set after the
			// virtual updates, so the distances computed above were taken with a zero offset.
			if (((ISheet)worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.Chart)
			{
				TopOffset[0] = sheetView.RalraNo.p_ba;
				LeftOffset[0] = sheetView.RalraNo.p_az;
			}
		}

		/// <summary>
		/// Pane -1 means the frozen pane; any other index is used directly, and one outside the
		/// array throws IndexOutOfRangeException.
		/// </summary>
		internal int GetLeftColumn(int pane)
		{
			if (pane != -1)
			{
				return this.LeftColumn[pane];
			}
			return this.FrozenLeftColumn;
		}

		internal void SetLeftColumn(int pane, int column)
		{
			if (pane == -1)
			{
				this.FrozenLeftColumn = column;
				return;
			}
			this.LeftColumn[pane] = column;
		}

		internal int GetTopRow(int pane)
		{
			if (pane != -1)
			{
				return this.TopRow[pane];
			}
			return this.FrozenTopRow;
		}

		internal void SetTopRow(int pane, int row)
		{
			if (pane == -1)
			{
				this.FrozenTopRow = row;
				return;
			}
			this.TopRow[pane] = row;
		}

		/// <summary>
		/// The frozen pane has no pixel offset, so it always reports 0.
		/// </summary>
		internal int GetLeftOffset(int pane)
		{
			if (pane != -1)
			{
				return this.LeftOffset[pane];
			}
			return 0;
		}

		internal int GetTopOffset(int pane)
		{
			if (pane != -1)
			{
				return this.TopOffset[pane];
			}
			return 0;
		}

		/// <summary>
		/// Replaces VirtualX with ColumnPaneCount + 1 slots and visits panes -1 through
		/// ColumnPaneCount. Example: ColumnPaneCount 2 gives an array of length 3 and the loop runs
		/// for i = -1, 0, 1, 2. The last slot stays 0.0 unless the sheet has trailing frozen
		/// columns.
		/// </summary>
		public void UpdatedViewportVirtualX(SheetView sheetView)
		{
			int num = this.ColumnPaneCount + 1;
			this.FrozenVirtualX = -1.0;
			this.VirtualX = new double[num];
			for (int i = -1; i < num; i++)
			{
				this.UpdateVirtualX(sheetView, i);
			}
		}

		private void UpdateVirtualX(SheetView sheetView, int pane)
		{
			WorksheetDrawing val = (WorksheetDrawing)(object)((Worksheet)sheetView.Worksheet).Drawing;
			// When the view shows formulas, horizontal distances are measured at twice the sheet's
			// X scale.
			double num = sheetView.ScaleDimensionX;
			if (((Worksheet)sheetView.Worksheet).View.DisplayFormulas)
			{
				num *= 2.0;
			}
			if (pane >= -1 && pane < this.ColumnPaneCount)
			{
				double offset = (double)this.GetLeftOffset(pane);
				int num2 = this.GetLeftColumn(pane);
				// Anchors at row 0 and the pane's left column with zero cell offsets, so
				// GetDistance gives the x distance from the origin to that column; the pane's
				// pixel offset is added to it.
				AnchorPoint val2 = new AnchorPoint(0, 0.0, num2, 0.0);
				val.GetDistance(ref AnchorPoint.Origin, ref val2, out var distanceX, out var _, num, 1.0);
				if (pane == -1)
				{
					this.FrozenVirtualX = distanceX + offset;
				}
				else
				{
					this.VirtualX[pane] = distanceX + offset;
				}
			}
			else if (pane == this.ColumnPaneCount && sheetView.FrozenTrailingColumnCount > 0)
			{
				// Start column of the trailing frozen block. Example: ColumnCount 20,
				// FrozenTrailingColumnCount 3 and FrozenColumnCount 2 give Max(2, 17) = 17. Max
				// keeps the start from falling inside the leading frozen columns.
				int num3 = Math.Max(sheetView.FrozenColumnCount, sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount);
				AnchorPoint val3 = new AnchorPoint(0, 0.0, num3, 0.0);
				val.GetDistance(ref AnchorPoint.Origin, ref val3, out var distanceX2, out var _, num, 1.0);
				this.VirtualX[pane] = distanceX2;
			}
		}

		public void UpdatedViewportVirtualY(SheetView sheetView)
		{
			int num = this.RowPaneCount + 1;
			this.FrozenVirtualY = -1.0;
			this.VirtualY = new double[num];
			for (int i = -1; i < num; i++)
			{
				this.UpdateVirtualY(sheetView, i);
			}
		}

		private void UpdateVirtualY(SheetView sheetView, int pane)
		{
			WorksheetDrawing val = (WorksheetDrawing)(object)((Worksheet)sheetView.Worksheet).Drawing;
			if (pane >= -1 && pane < this.RowPaneCount)
			{
				double offset = (double)this.GetTopOffset(pane);
				int num = this.GetTopRow(pane);
				AnchorPoint val2 = new AnchorPoint(num, 0.0, 0, 0.0);
				// The vertical distance uses ScaleDimensionX as its Y scale and has no doubling in
				// formula view.
				val.GetDistance(ref AnchorPoint.Origin, ref val2, out var _, out var distanceY, 1.0, (double)sheetView.ScaleDimensionX);
				if (pane == -1)
				{
					this.FrozenVirtualY = distanceY + offset;
				}
				else
				{
					this.VirtualY[pane] = distanceY + offset;
				}
			}
			else if (pane == this.RowPaneCount && sheetView.FrozenTrailingRowCount > 0)
			{
				// Example: RowCount 100, FrozenTrailingRowCount 2 and FrozenRowCount 3 give Max(3,
				// 98) = 98.
				int num2 = Math.Max(sheetView.FrozenRowCount, sheetView.RowCount - sheetView.FrozenTrailingRowCount);
				AnchorPoint val3 = new AnchorPoint(num2, 0.0, 0, 0.0);
				val.GetDistance(ref AnchorPoint.Origin, ref val3, out var _, out var distanceY2, 1.0, (double)sheetView.ScaleDimensionX);
				this.VirtualY[pane] = distanceY2;
			}
		}

		/// <summary>
		/// Writes the counts and active panes before the pane lists, which is the order Deserialize
		/// needs. Each pane element carries its index as an attribute. The Virtual and Frozen
		/// values are not written.
		/// </summary>
		public bool Serialize(XmlTextWriter w)
		{
			w.WriteElementString("RowPaneCount", RowPaneCount.ToString((IFormatProvider)CultureInfo.InvariantCulture));
			w.WriteElementString("ColumnPaneCount", ColumnPaneCount.ToString((IFormatProvider)CultureInfo.InvariantCulture));
			w.WriteElementString("ActiveRowPane", ActiveRowPane.ToString((IFormatProvider)CultureInfo.InvariantCulture));
			w.WriteElementString("ActiveColumnPane", ActiveColumnPane.ToString((IFormatProvider)CultureInfo.InvariantCulture));
			w.WriteStartElement("RowPanes");
			for (int i = 0; i < RowPaneCount; i++)
			{
				w.WriteStartElement("RowPane");
				w.WriteAttributeString("row", i.ToString((IFormatProvider)CultureInfo.InvariantCulture));
				w.WriteElementString("TopRow", TopRow[i].ToString((IFormatProvider)CultureInfo.InvariantCulture));
				w.WriteElementString("PreferredHeight", PreferredHeight[i].ToString((IFormatProvider)CultureInfo.InvariantCulture));
				w.WriteElementString("TopOffset", TopOffset[i].ToString((IFormatProvider)CultureInfo.InvariantCulture));
				w.WriteEndElement();
			}
			w.WriteEndElement();
			w.WriteStartElement("ColumnPanes");
			for (int j = 0; j < ColumnPaneCount; j++)
			{
				w.WriteStartElement("ColumnPane");
				w.WriteAttributeString("column", j.ToString((IFormatProvider)CultureInfo.InvariantCulture));
				w.WriteElementString("LeftColumn", LeftColumn[j].ToString((IFormatProvider)CultureInfo.InvariantCulture));
				w.WriteElementString("PreferredWidth", PreferredWidth[j].ToString((IFormatProvider)CultureInfo.InvariantCulture));
				w.WriteElementString("LeftOffset", LeftOffset[j].ToString((IFormatProvider)CultureInfo.InvariantCulture));
				w.WriteEndElement();
			}
			w.WriteEndElement();
			return true;
		}

		/// <summary>
		/// Keeps one flag for each element that is currently open and assigns each Text node to
		/// whichever flag is set. Pane indices come from the row and column attributes. Reading
		/// stops at the ColumnPanes end tag.
		/// </summary>
		public bool Deserialize(XmlNodeReader r)
		{
			bool flag = false;
			bool flag2 = false;
			bool flag3 = false;
			bool flag4 = false;
			bool flag5 = false;
			bool flag6 = false;
			bool flag7 = false;
			bool flag8 = false;
			bool flag9 = false;
			bool flag10 = false;
			bool flag11 = false;
			bool flag12 = false;
			bool flag13 = false;
			bool flag14 = false;
			int num = -1;
			int num2 = -1;
			// An empty element has no children, so it returns before Read moves the reader past
			// it.
			if (r.IsEmptyElement)
			{
				return true;
			}
			while (r.Read())
			{
				switch (r.NodeType)
				{
				case XmlNodeType.Element:
					if (r.Name.Equals("RowPaneCount"))
					{
						flag = true;
					}
					else if (r.Name.Equals("ColumnPaneCount"))
					{
						flag2 = true;
					}
					else if (r.Name.Equals("ActiveRowPane"))
					{
						flag3 = true;
					}
					else if (r.Name.Equals("ActiveColumnPane"))
					{
						flag4 = true;
					}
					else if (r.Name.Equals("RowPanes"))
					{
						flag5 = true;
					}
					else if (flag5 && r.Name.Equals("RowPane") && r.MoveToAttribute("row"))
					{
						// MoveToAttribute places the reader on the attribute, so Value is the pane
						// index; num stays -1 until a RowPane with a row attribute is read.
						num = XmlConvert.ToInt32(r.Value);
						flag6 = true;
					}
					else if (flag6 && r.Name.Equals("TopRow"))
					{
						flag7 = true;
					}
					else if (flag6 && r.Name.Equals("PreferredHeight"))
					{
						flag11 = true;
					}
					else if (flag6 && r.Name.Equals("TopOffset"))
					{
						flag8 = true;
					}
					else if (r.Name.Equals("ColumnPanes"))
					{
						flag9 = true;
					}
					else if (flag9 && r.Name.Equals("ColumnPane") && r.MoveToAttribute("column"))
					{
						num2 = XmlConvert.ToInt32(r.Value);
						flag10 = true;
					}
					else if (flag10 && r.Name.Equals("LeftColumn"))
					{
						flag12 = true;
					}
					else if (flag10 && r.Name.Equals("PreferredWidth"))
					{
						flag13 = true;
					}
					else if (flag10 && r.Name.Equals("LeftOffset"))
					{
						flag14 = true;
					}
					break;
				case XmlNodeType.Text:
					if (flag)
					{
						// Reading a count replaces the arrays with zero-filled ones and discards
						// any pane values read before it. VirtualY gets RowPaneCount slots here;
						// UpdatedViewportVirtualY allocates RowPaneCount + 1.
						RowPaneCount = XmlConvert.ToInt32(r.Value);
						TopRow = new int[RowPaneCount];
						PreferredHeight = new int[RowPaneCount];
						TopOffset = new int[RowPaneCount];
						VirtualY = new double[RowPaneCount];
					}
					else if (flag2)
					{
						ColumnPaneCount = XmlConvert.ToInt32(r.Value);
						LeftColumn = new int[ColumnPaneCount];
						PreferredWidth = new int[ColumnPaneCount];
						LeftOffset = new int[ColumnPaneCount];
						VirtualX = new double[ColumnPaneCount];
					}
					else if (flag3)
					{
						ActiveRowPane = XmlConvert.ToInt32(r.Value);
					}
					else if (flag4)
					{
						ActiveColumnPane = XmlConvert.ToInt32(r.Value);
					}
					else if (flag7 && 0 <= num && num < RowPaneCount)
					{
						TopRow[num] = XmlConvert.ToInt32(r.Value);
					}
					else if (flag11 && 0 <= num && num < RowPaneCount)
					{
						PreferredHeight[num] = XmlConvert.ToInt32(r.Value);
					}
					else if (flag8 && 0 <= num && num < RowPaneCount)
					{
						TopOffset[num] = XmlConvert.ToInt32(r.Value);
					}
					else if (flag12 && 0 <= num2 && num2 < ColumnPaneCount)
					{
						LeftColumn[num2] = XmlConvert.ToInt32(r.Value);
					}
					else if (flag13 && 0 <= num2 && num2 < ColumnPaneCount)
					{
						PreferredWidth[num2] = XmlConvert.ToInt32(r.Value);
					}
					else if (flag14 && 0 <= num2 && num2 < ColumnPaneCount)
					{
						LeftOffset[num2] = XmlConvert.ToInt32(r.Value);
					}
					break;
				case XmlNodeType.EndElement:
					if (flag && r.Name.Equals("RowPaneCount"))
					{
						flag = false;
					}
					else if (flag2 && r.Name.Equals("ColumnPaneCount"))
					{
						flag2 = false;
					}
					else if (flag3 && r.Name.Equals("ActiveRowPane"))
					{
						flag3 = false;
					}
					else if (flag4 && r.Name.Equals("ActiveColumnPane"))
					{
						flag4 = false;
					}
					else if (flag5 && r.Name.Equals("RowPanes"))
					{
						flag5 = false;
					}
					else if (flag6 && r.Name.Equals("RowPane"))
					{
						flag6 = false;
					}
					else if (flag7 && r.Name.Equals("TopRow"))
					{
						flag7 = false;
					}
					else if (flag11 && r.Name.Equals("PreferredHeight"))
					{
						flag11 = false;
					}
					else if (flag8 && r.Name.Equals("TopOffset"))
					{
						flag8 = false;
					}
					else if (flag9 && r.Name.Equals("ColumnPanes"))
					{
						// Returns at the ColumnPanes end tag and leaves the reader on it, so the
						// caller's reading continues after this block.
						return true;
					}
					if (flag10 && r.Name.Equals("ColumnPane"))
					{
						flag10 = false;
					}
					else if (flag12 && r.Name.Equals("LeftColumn"))
					{
						flag12 = false;
					}
					else if (flag13 && r.Name.Equals("PreferredWidth"))
					{
						flag13 = false;
					}
					else if (flag14 && r.Name.Equals("LeftOffset"))
					{
						flag14 = false;
					}
					break;
				}
			}
			return true;
		}
	}
}
