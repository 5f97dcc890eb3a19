/*
 * Holds a sheet's viewport layout: the pane counts, the active pane, and for each row and column
 * pane its first row or column, pixel offset, preferred size and a computed virtual coordinate.
 * Pane index -1 stands for the frozen area and is mapped onto the Frozen* fields by the Get/Set
 * accessors, so the UpdatePaneVirtual methods treat frozen and scrolling panes alike. The
 * SheetView constructor sets up pane 0 and then derives the virtual coordinates. Serialize and
 * Deserialize round-trip counts and per-pane values through XML; virtual coordinates are not
 * written and are rebuilt only by UpdatedViewportVirtualX/Y. StatusBarElementChangeArgs carries
 * the property name raised by status bar element change events.
 */
using System;
using System.Xml;
using System.Globalization;
using System.ComponentModel;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;

namespace FarPoint.Win.Spread
{
		/// <summary>
		/// This class reperesents the status of viewports in the RalraNo control. This supports the xml file format that
		/// was only used for FarPoint Spread.
		/// </summary>
    [Serializable]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
	public class SpreadViewportInfo:ISerializeSupport
	{
		/// <summary>
		/// Active row pane
		/// </summary>
		public int ActiveRowPane;
		/// <summary>
		/// Active column pane
		/// </summary>
		public int ActiveColumnPane;
		/// <summary>
		/// Fixed(frozen) left column
		/// </summary>
		public int FrozenLeftColumn;
		/// <summary>
		/// Fixed(frozen) top row
		/// </summary>
		public int FrozenTopRow;

		internal BorderLayoutEngine[,] BorderLayoutEngines;

		/// <summary>
		/// Row pane count
		/// </summary>
		public int RowPaneCount=1;
		/// <summary>
		/// Column pane count
		/// </summary>
		public int ColumnPaneCount=1;

		/// <summary>
		/// Top row of each pane
		/// </summary>
		public int[] TopRow=new int[] {0};
		/// <summary>
		/// Left column of each pane
		/// </summary>
		public int[] LeftColumn=new int[]{0};

        /// <summary>
        ///  The preferred width of each column pane
        /// </summary>
        public int[] PreferredWidth = new int[] { -1 };
        /// <summary>
        /// The preferred height of each row pane
        /// </summary>
        public int[] PreferredHeight = new int[] { -1 };

        /// <summary>
		/// Top offset of each row pane
		/// </summary>
		public int[] TopOffset = new int[] { 0 };

        /// <summary>
        /// Left offset of each column pane
        /// </summary>
        public int[] LeftOffset = new int[] { 0 };

        /// <summary>
        /// The VirtualX offset for a frozen area.
        /// </summary>
        public double FrozenVirtualX = -1.0;

        /// <summary>
        /// The VirtualY offset for a frozen area.
        /// </summary>
        public double FrozenVirtualY = -1.0;

        /// <summary>
        /// The VirtualX offset for each column pane.
        /// </summary>
        public double[] VirtualX = new double[] { -1.0 };

        /// <summary>
        /// The VirtualY offset for each row pane.
        /// </summary>
        public double[] VirtualY = new double[] { -1.0 };

		/// <summary>
		/// Leaves the single-pane defaults: one row pane and one column pane starting at row and
		/// column 0, offsets 0, preferred sizes -1 and virtual coordinates -1.0.
		/// </summary>
		public SpreadViewportInfo()
		{
		}

		/// <summary>
		/// Creates a new SpreadViewportInfo based on the current SheetView.
		/// </summary>
		/// <param name="sheetView">SheetView to use</param>
		public SpreadViewportInfo(SheetView sheetView)
		{
			int frzRowCount=sheetView.FrozenRowCount;
			int frzColCount=sheetView.FrozenColumnCount;

			// The scrolling pane starts just after the frozen area, e.g. 2 frozen rows give
			// TopRow[0] = 2; FrozenTopRow and FrozenLeftColumn keep their default of 0.
			TopRow[0]=frzRowCount;
			LeftColumn[0]=frzColCount;
            // Must run after TopRow and LeftColumn are set, because the virtual coordinates are
            // measured from those first rows and columns.
            UpdatedViewportVirtualX(sheetView);
            UpdatedViewportVirtualY(sheetView);

			// The frozen pane is marked active when the active cell lies inside the frozen
			// columns: with 3 frozen columns, active column 1 gives -1, while active column 3
			// leaves the default 0.
			if(frzColCount>0 && frzColCount>sheetView.ActiveColumnIndex)
			{
				ActiveColumnPane=-1;
			}
			if(frzRowCount>0 && frzRowCount>sheetView.ActiveRowIndex)
			{
				ActiveRowPane=-1;
			}

            var spread = sheetView.Worksheet;
            // Only chart sheets copy a pixel offset from the control; every other sheet type keeps
            // offset 0 in pane 0.
            if (spread.Type == WorksheetType.ChartSheet)
            {
                // The pixel offsets are copied only for chart sheets; other types keep the
                // default offset 0.
                TopOffset[0] = sheetView.RalraNo.ChartsheetOffsetY;
                LeftOffset[0] = sheetView.RalraNo.ChartsheetOffsetX;
            }
        }


        /// <summary>
        /// Gets LeftColumn by considering FrozenLeftColumn (when index is -1).
        /// </summary>
        /// <param name="paneIndex">width group index</param>
        internal int GetLeftColumn(int paneIndex)
        {
            // Index -1 reads the frozen value; any other index goes straight into the array, so an
            // index outside 0..ColumnPaneCount-1 throws IndexOutOfRangeException.
            if( paneIndex != -1 )
                return LeftColumn[ paneIndex ];
            else
                return this.FrozenLeftColumn;
        }

        /// <summary>
        /// Sets LeftColumn by considering FrozenLeftColumn (when index is -1).
        /// </summary>
        /// <param name="paneIndex">width group index</param>
        /// <param name="leftColumn">View.LeftColumn[ width group index ] without offset</param>
        internal void SetLeftColumn(int paneIndex, int leftColumn)
        {
            // Mirrors GetLeftColumn: -1 writes the frozen field, other indexes write the pane
            // array.
            if( paneIndex == -1 )
                this.FrozenLeftColumn = leftColumn;
            else
                LeftColumn[ paneIndex ] = leftColumn;
        }

        /// <summary>
        /// Gets TopRow by considering FrozenTopRow (when index is -1).
        /// </summary>
        /// <param name="paneIndex">height group index</param>
        internal int GetTopRow(int paneIndex)
        {
            if( paneIndex != -1 )
                return TopRow[ paneIndex ];
            else
                return this.FrozenTopRow;
        }

        /// <summary>
        /// Sets TopRow by considering FrozenTopRow (when index is -1).
        /// </summary>
        /// <param name="paneIndex">height group index</param>
        /// <param name="topRow">View.TopRow[ height group index ] without offset</param>
        internal void SetTopRow(int paneIndex, int topRow)
        {
            if( paneIndex == -1 )
                this.FrozenTopRow = topRow;
            else
                TopRow[ paneIndex ] = topRow;
        }

        /// <summary>
        /// Gets LeftOffset.
        /// </summary>
        /// <param name="paneIndex">width group index</param>
        internal int GetLeftOffset(int paneIndex)
        {
            // The frozen area has no scroll offset, so index -1 always yields 0.
            if( paneIndex != -1 )
                return LeftOffset[ paneIndex ];
            else
                return 0;
        }

        /// <summary>
        /// Gets TopOffset.
        /// </summary>
        /// <param name="paneIndex">height group index</param>
        internal int GetTopOffset(int paneIndex)
        {
            if( paneIndex != -1 )
                return TopOffset[ paneIndex ];
            else
                return 0;
        }

        /// <summary>
        /// Recomputes every horizontal virtual coordinate from the current LeftColumn and
        /// LeftOffset values; call it again after changing those or ColumnPaneCount.
        /// </summary>
        public void UpdatedViewportVirtualX(SheetView sheetView)
        {
            // One slot per column pane plus a trailing slot for frozen trailing columns, e.g. 2
            // panes give 3 slots.
            var size = (ColumnPaneCount + 1);
            this.FrozenVirtualX = -1.0;   
            // A freshly allocated array holds 0.0, so the trailing slot stays 0.0 when the sheet
            // has no frozen trailing columns.
            this.VirtualX = new double[size];
            // Starts at -1 so the frozen area is computed first, then each pane, then the trailing
            // slot.
            for (int idx = -1; idx < size; idx++)
            {
                this.UpdatePaneVirtualX(sheetView, idx);
            }
        }

        private void UpdatePaneVirtualX(SheetView view, int idx)
        {
            var drawing = view.Worksheet.Drawing;
            double sdx = view.ScaleDimensionX;
            if (view.Worksheet.View.DisplayFormulas)
            {
                // The scale passed to GetDistance is doubled while the worksheet shows formulas.
                sdx *= 2;
            }
            if (idx >= -1 && idx < this.ColumnPaneCount)
            {
                double left = this.GetLeftOffset(idx);
                int column = this.GetLeftColumn(idx);

                var p = new AnchorPoint(0, 0, column, 0);
                // x is the scaled distance from the sheet origin to the left edge of the pane's
                // first column.
                drawing.GetDistance(AnchorPoint.Origin, p, out double x, out _, sdx);
                if (idx == -1)
                {
                    // The pane's pixel offset is added to that distance; if x is 192 and the
                    // offset is 10, the stored value is 202.
                    this.FrozenVirtualX = x + left;
                }
                else
                {
                    this.VirtualX[idx] = x + left;
                }
            }
            else if (idx == ColumnPaneCount && view.FrozenTrailingColumnCount > 0)
            {
                // The trailing area starts at the first trailing frozen column but never before
                // the leading frozen columns: 100 columns with 2 trailing and 1 leading give
                // Math.Max(1, 98) = 98; 3 columns with 2 leading and 2 trailing give Math.Max(2,
                // 1) = 2.
                int v = Math.Max(view.FrozenColumnCount, view.ColumnCount - view.FrozenTrailingColumnCount);
                var p = new AnchorPoint(0, 0, v, 0);
                drawing.GetDistance(AnchorPoint.Origin, p, out double x, out _, sdx);
                this.VirtualX[idx] = x;
            }
        }

        /// <summary>
        /// Vertical counterpart of UpdatedViewportVirtualX, sized RowPaneCount + 1 with the same
        /// trailing slot and -1 start.
        /// </summary>
        public void UpdatedViewportVirtualY(SheetView sheetView)
        {
            var size = (RowPaneCount + 1);
            this.FrozenVirtualY = -1.0;
            this.VirtualY = new double[size];
            for (int idx = -1; idx < size; idx++)
            {
                this.UpdatePaneVirtualY(sheetView, idx);
            }
        }

        private void UpdatePaneVirtualY(SheetView view, int idx)
        {
            var drawing = view.Worksheet.Drawing;
            if (idx >= -1 && idx < this.RowPaneCount)
            {
                double top = this.GetTopOffset(idx);
                int row = this.GetTopRow(idx);

                var p = new AnchorPoint(row, 0, 0, 0);
                // Rows are scaled with ScaleDimensionX, and this path does not double the scale
                // when formulas are displayed.
                drawing.GetDistance(AnchorPoint.Origin, p, out _, out double y, sdy: view.ScaleDimensionX);
                if (idx == -1)
                {
                    this.FrozenVirtualY = y + top;
                }
                else
                {
                    this.VirtualY[idx] = y + top;
                }
            }
            else if (idx == RowPaneCount && view.FrozenTrailingRowCount > 0)
            {
                // Same rule as the column case: e.g. 50 rows, 3 trailing and 2 frozen give
                // Math.Max(2, 47) = 47.
                int v = Math.Max(view.FrozenRowCount, view.RowCount - view.FrozenTrailingRowCount);
                var p = new AnchorPoint(v, 0, 0, 0);
                drawing.GetDistance(AnchorPoint.Origin, p, out _, out double y, sdy: view.ScaleDimensionX);
                this.VirtualY[idx] = y;
            }
        }


        /// <summary>
		/// Stores Panes informatoin on Spread, SheetView, Pane levels
		/// </summary>
        public bool Serialize(XmlTextWriter w)
		{		
			// Counts are written first because Deserialize sizes its arrays when it reads them;
			// invariant culture keeps numbers readable in any locale.
			w.WriteElementString("RowPaneCount", RowPaneCount.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("ColumnPaneCount", ColumnPaneCount.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("ActiveRowPane", ActiveRowPane.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("ActiveColumnPane", ActiveColumnPane.ToString(CultureInfo.InvariantCulture));

			// RowPanes
			w.WriteStartElement("RowPanes");
			// Indexes TopRow, PreferredHeight and TopOffset up to RowPaneCount, so each array must
			// hold at least that many entries; frozen and virtual values are not written.
			for(int i=0; i<RowPaneCount; i++)
			{
				w.WriteStartElement("RowPane");
                // This attribute carries the index that Deserialize uses to place the pane's
                // values.
                w.WriteAttributeString("row", i.ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("TopRow", TopRow[i].ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("PreferredHeight", PreferredHeight[i].ToString(CultureInfo.InvariantCulture));                
                w.WriteElementString("TopOffset", TopOffset[i].ToString(CultureInfo.InvariantCulture));
				w.WriteEndElement();
			}
			w.WriteEndElement();

			// ColumnPanes
			w.WriteStartElement("ColumnPanes");
			for(int i=0; i<ColumnPaneCount; i++)
			{
				w.WriteStartElement("ColumnPane");
                w.WriteAttributeString("column", i.ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("LeftColumn", LeftColumn[i].ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("PreferredWidth", PreferredWidth[i].ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("LeftOffset", LeftOffset[i].ToString(CultureInfo.InvariantCulture));
				w.WriteEndElement();
			}
			w.WriteEndElement();

			return true;
		}

		/// <summary>
		/// Retrieve Panes information from a xml string
		/// </summary>
		public bool Deserialize(XmlNodeReader r)
		{
			// Each flag records which element's text node comes next; the Text case picks the
			// first flag that is set.
			bool inRowPaneCount=false;
			bool inColumnPaneCount=false;
			bool inActiveRowPane=false;
			bool inActiveColumnPane=false;
			bool inRowPanes=false;
			bool inRowPane=false;
			bool inTopRow=false;
            bool inPreferredHeight=false;
			bool inTopOffset=false;
			bool inLeftOffset = false;
			bool inColumnPanes=false;
			bool inColumnPane=false;
			bool inLeftColumn=false;
            bool inPreferredWidth=false;

			// Stays -1 until a pane element with an index attribute is seen; values read while it
			// is outside the valid range are dropped.
			int rowPaneIndex=-1;
			int colPaneIndex=-1;


			// An empty element has no children, so the current values are kept and nothing is
			// read.
			if(r.IsEmptyElement) return true;

			while(r.Read())
			{
				switch(r.NodeType)
				{
					case XmlNodeType.Element:
						if(r.Name.Equals("RowPaneCount"))
						{
							inRowPaneCount=true;
						}
						else if(r.Name.Equals("ColumnPaneCount"))
						{
							inColumnPaneCount=true;
						}
						else if(r.Name.Equals("ActiveRowPane"))
						{
							inActiveRowPane=true;
						}
						else if(r.Name.Equals("ActiveColumnPane"))
						{
							inActiveColumnPane=true;
						}
						else if(r.Name.Equals("RowPanes"))
						{
							inRowPanes=true;
						}
						else if(inRowPanes && r.Name.Equals("RowPane") && r.MoveToAttribute("row"))
						{
                            rowPaneIndex = XmlConvert.ToInt32(r.Value);
							inRowPane=true;
						}
						else if(inRowPane && r.Name.Equals("TopRow"))
						{
							inTopRow=true;
						}
                        else if(inRowPane && r.Name.Equals("PreferredHeight"))
                        {
                            inPreferredHeight=true;
                        }
						else if(inRowPane && r.Name.Equals("TopOffset"))
						{
							inTopOffset = true;
						}
						else if(r.Name.Equals("ColumnPanes"))
						{
							inColumnPanes=true;
						}
						else if(inColumnPanes && r.Name.Equals("ColumnPane") && r.MoveToAttribute("column"))
						{
                            colPaneIndex = XmlConvert.ToInt32(r.Value);
							inColumnPane=true;
						}
						else if(inColumnPane && r.Name.Equals("LeftColumn"))
						{
							inLeftColumn=true;
						}
                        else if (inColumnPane && r.Name.Equals("PreferredWidth"))
                        {
                            inPreferredWidth = true;
                        }
						else if(inColumnPane && r.Name.Equals("LeftOffset"))
						{
							inLeftOffset = true;
						}
						break;

					case XmlNodeType.Text:
						if(inRowPaneCount)
						{
                            // Reading a count reallocates the per-pane arrays filled with zeros,
                            // so pane values that came before the count would be lost; VirtualY
                            // gets RowPaneCount slots here.
                            RowPaneCount = XmlConvert.ToInt32(r.Value);
							TopRow=new int[RowPaneCount];
							PreferredHeight=new int[RowPaneCount];
							TopOffset=new int[RowPaneCount];
							VirtualY = new double[RowPaneCount];
						}
						else if(inColumnPaneCount)
						{
                            // Same resizing as RowPaneCount: LeftColumn, PreferredWidth,
                            // LeftOffset and VirtualX are replaced by zero-filled arrays of the
                            // new length.
                            ColumnPaneCount = XmlConvert.ToInt32(r.Value);
							LeftColumn=new int[ColumnPaneCount];
							PreferredWidth=new int[ColumnPaneCount];
							LeftOffset=new int[ColumnPaneCount];
							VirtualX = new double[ColumnPaneCount];
						}
						else if(inActiveRowPane)
						{
                            // XmlConvert.ToInt32 throws FormatException on non-numeric text, and
                            // nothing here catches it.
                            ActiveRowPane = XmlConvert.ToInt32(r.Value);
						}
						else if(inActiveColumnPane)
						{
                            ActiveColumnPane = XmlConvert.ToInt32(r.Value);
						}
						else if(inTopRow)
						{
                            // An index outside 0..RowPaneCount-1, including the initial -1, is
                            // ignored silently rather than throwing.
                            if( 0<=rowPaneIndex && rowPaneIndex < RowPaneCount)
                                TopRow[rowPaneIndex] = XmlConvert.ToInt32(r.Value);
						}
						else if(inPreferredHeight)
						{
                            if(0<=rowPaneIndex && rowPaneIndex < RowPaneCount)
                                PreferredHeight[rowPaneIndex] = XmlConvert.ToInt32(r.Value);	
						}
						else if(inTopOffset)
						{
                            if(0<=rowPaneIndex && rowPaneIndex < RowPaneCount)
                                TopOffset[rowPaneIndex] = XmlConvert.ToInt32(r.Value);	
						}
						else if(inLeftColumn)
						{
                            // Column values follow the same bounds rule, checked against
                            // ColumnPaneCount.
                            if(0<=colPaneIndex && colPaneIndex < ColumnPaneCount)
                                LeftColumn[colPaneIndex] = XmlConvert.ToInt32(r.Value);
						}
						else if(inPreferredWidth)
						{
                            if(0<=colPaneIndex && colPaneIndex < ColumnPaneCount)
                                PreferredWidth[colPaneIndex] = XmlConvert.ToInt32(r.Value);	
						}
						else if(inLeftOffset)
						{
                            if(0<=colPaneIndex && colPaneIndex < ColumnPaneCount)
                                LeftOffset[colPaneIndex] = XmlConvert.ToInt32(r.Value);	
						}
						break;

					case XmlNodeType.EndElement:
						// Each flag is cleared only on its own end tag, so stray end tags of other
						// names leave the state untouched.
						if(inRowPaneCount && r.Name.Equals("RowPaneCount"))
						{
							inRowPaneCount=false;
						}
						else if(inColumnPaneCount && r.Name.Equals("ColumnPaneCount"))
						{
							inColumnPaneCount=false;
						}
						else if(inActiveRowPane && r.Name.Equals("ActiveRowPane"))
						{
							inActiveRowPane=false;
						}
						else if(inActiveColumnPane && r.Name.Equals("ActiveColumnPane"))
						{
							inActiveColumnPane=false;
						}
						else if(inRowPanes && r.Name.Equals("RowPanes"))
						{
							inRowPanes=false;
						}
						else if(inRowPane && r.Name.Equals("RowPane"))
						{
							inRowPane=false;
						}
						else if(inTopRow && r.Name.Equals("TopRow"))
						{
							inTopRow=false;
						}
						else if(inPreferredHeight && r.Name.Equals("PreferredHeight"))
						{
							inPreferredHeight=false;
						}
						else if(inTopOffset && r.Name.Equals("TopOffset"))
						{
							inTopOffset=false;
						}
						else if(inColumnPanes && r.Name.Equals("ColumnPanes"))
						{
							// The ColumnPanes end tag ends reading at once and leaves the reader
							// on that tag; anything after it in the same parent is not consumed.
							return true;
						}
						else if(inColumnPane && r.Name.Equals("ColumnPane"))
						{
							inColumnPane=false;
						}
						else if(inLeftColumn && r.Name.Equals("LeftColumn"))
						{
							inLeftColumn=false;
						}
						else if(inPreferredWidth && r.Name.Equals("PreferredWidth"))
						{
							inPreferredWidth=false;
						}
						else if(inLeftOffset && r.Name.Equals("LeftOffset"))
						{
							inLeftOffset=false;
						}
						break;

					default:
						break;
				}
			}
			// If no ColumnPanes end tag appears, the loop reads on to the end of the reader's
			// input.
			return true;
		}

	}

    ///<summary> 
    /// RalraNo status bar infomation change event.
    /// It is used on event delegation.   
    /// </summary>
    public class StatusBarElementChangeArgs : System.EventArgs 
    {
        /// <summary>
        /// Set once by the constructor and exposed read-only.
        /// </summary>
        private string _propertyName;
        /// <summary>
        /// Property Name
        /// </summary>
        public string PropertyName 
        {
            get { return this._propertyName; }
        }
        
        /// <summary>
        /// Initializes a new instance of the StatusBarElementChangeArgs class. 
        /// </summary>
        public StatusBarElementChangeArgs(string propertyName) 
        {
            // FpBaseStatusBarElement passes "Align", "Text", "Visible" and, for MenuText changes,
            // "TextMenuStrip".
            this._propertyName = propertyName;
        }
    }
}
