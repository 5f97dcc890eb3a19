/*
 * Exposes the row header of a SheetView as an object that a property grid can edit, reading and
 * writing every setting on the owning sheetView. Beyond that reference, it keeps only the lazily
 * created Cells, Columns, Rows and AlternatingRows accessors. The clipboard methods validate row
 * and column against the row-header data model, treat -1 as the whole axis, and clamp the counts.
 * They then hand the block to SpreadSerializer._GetClip or _SetClip, passing "\r\n" and "\t" as
 * separators. The Value variants differ from the plain ones only in the first flag they pass to
 * the serializer.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// ExpandableObjectConverter lets the property grid show this object's own properties as a
    /// nested, expandable node under its owner.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
	public class RowHeader
	{
		/// <summary>
		/// Every property and method below dereferences this sheet, and the constructor does not
		/// check it for null.
		/// </summary>
		internal SheetView sheetView;
		private Cells cells;
		private Columns columns;
		private Rows rows;
		private AlternatingRows alternating;

		internal RowHeader(SheetView sheetView)
		{
			this.sheetView = sheetView;
		}

    /// <summary>
    /// Gets the cells.
    /// </summary>
    /// <value>The cells.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Cells Cells
		{
			get
			{
				if (cells == null)
				{
					// Created on first access and reused afterwards; each accessor in this class
					// is built with the same sheetView and the same flag pattern true, false,
					// false, false.
					cells = new Cells(sheetView, true, false, false, false);
				}
				return cells;
			}
		}

    /// <summary>
    /// Gets the columns.
    /// </summary>
    /// <value>The columns.</value>
		[Browsable( false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Columns Columns
		{
			get 
			{
				if (columns == null)
				{
					columns = new Columns(sheetView, true, false, false, false);
				}
				return columns;
			}
		}

    /// <summary>
    /// Gets the rows.
    /// </summary>
    /// <value>The rows.</value>
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Rows Rows
		{
			get 
			{
				if (rows == null)
				{
					rows = new Rows(sheetView, true, false, false, false);
				}
				return rows;
			}
		}

    /// <summary>
    /// Gets the alternating row.
    /// </summary>
    /// <value>The alternating row.</value>
		[Browsable(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AlternatingRows AlternatingRows
		{
			get
			{
				if (alternating == null)
				{
					alternating = new AlternatingRows(sheetView, true, false, false, false);
				}
				return alternating;
			}
		}

    /// <summary>
    /// Gets or sets the default cell style.
    /// </summary>
    /// <value>The default cell style.</value>
		[FpDescription("RowHeader.DefaultStyle"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[NotifyParentProperty(true), RefreshProperties(RefreshProperties.Repaint), Category("Appearance")]
		public StyleInfo DefaultStyle
		{
			get
			{
				// The default style lives on the sheet, so changing it here and on
				// sheetView.RowHeaderDefault is the same change.
				return sheetView.RowHeaderDefault;
			}
			set 
			{
				sheetView.RowHeaderDefault = value;
			}
		}

		/// <summary>
		/// StyleNameConverter builds its drop-down from the internal NamedStyles property at the
		/// end of this class, which it reaches through its non-public reflection lookup.
		/// </summary>
		[NotifyParentProperty(true),
		DefaultValue(""),
		FpDescription("RowHeader.DefaultStyleName"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		RefreshProperties(RefreshProperties.Repaint),
		TypeConverter(typeof(StyleNameConverter))]
		public string DefaultStyleName
		{
			get
			{
				// The name is read at row -1, column -1; a style model that does not implement
				// INamedStyleSupport reports an empty string, matching DefaultValue("").
				if (sheetView.RowHeaderStyleModel is INamedStyleSupport)
				{
					return ((INamedStyleSupport)sheetView.RowHeaderStyleModel).GetDirectName(-1, -1);
				}
				return "";
			}

			set
			{
				if (sheetView.RowHeaderStyleModel is INamedStyleSupport)
				{
					((INamedStyleSupport)sheetView.RowHeaderStyleModel).SetDirectName(-1, -1, value);
				}
				// InitRowHeaderDefault runs after every assignment, whether or not the style model
				// accepted the name.
				sheetView.InitRowHeaderDefault();
			}
		}

    /// <summary>
    /// Gets or sets a value indicating how the row and column headings (labels), automatically number the rows and columns. (This property is not available when using a template.)
    /// </summary>
    /// <value>The automatic text.</value>
    [FpDescription("RowHeader.AutoText"), DefaultValue(HeaderAutoText.Numbers),
	Category("Appearance")]
		public HeaderAutoText AutoText
		{
			get
			{
				return sheetView.RowHeaderAutoText;
			}
			set
			{
				sheetView.RowHeaderAutoText = value;
			}
		}

    /// <summary>
    /// Gets or sets a value indicating which the row and column headings (labels) to modify when creating dynamic headings or headings (labels) using strings.
    /// </summary>
    /// <value>The index of the automatic text.</value>
    [FpDescription("RowHeader.AutoTextIndex"), DefaultValue(-1),
		Category("Appearance")]
		public int AutoTextIndex
		{
			get
			{
				return sheetView.RowHeaderAutoTextIndex;
			}
			set
			{
				sheetView.RowHeaderAutoTextIndex = value;
			}
		}

    /// <summary>
    /// Gets or sets a value indicating whether the row header is visible or hidden.
    /// </summary>
    /// <value><c>true</c> if visible visible; otherwise, <c>false</c>.</value>
    [DefaultValue(true), FpDescription("RowHeader.Visible")]
		public bool Visible
		{
			get
			{
				return sheetView.RowHeaderVisible;
			}
			set
			{
				sheetView.RowHeaderVisible = value;
			}
		}

    /// <summary>
    /// Gets or sets width of the Row Header.
    /// </summary>
    /// <value>The width.</value>
    [DefaultValue(40), FpDescription("RowHeader.Width")]
		public int Width
		{
			get
			{
				return sheetView.RowHeaderWidth;
			}
			set
			{
				sheetView.RowHeaderWidth = value;
			}
		}

    /// <summary>
    /// Gets or sets the number of columns in the Row Header.
    /// </summary>
    /// <value>The column count.</value>
    [FpDescription("RowHeader.ColumnCount"), DefaultValue(1)]
		public int ColumnCount
		{
			get
			{
				// The count comes from the row-header data model, not from the sheet's own
				// ColumnCount.
				return sheetView.RowHeaderDataModel.ColumnCount;
			}
			
			set
			{
				// Assigning the current count does nothing; a new count is accepted from 0 to 256
				// inclusive, so 257 or -1 throws ArgumentOutOfRangeException.
				if (sheetView.RowHeaderDataModel.ColumnCount != value)
				{
					if (0 <= value && value <= 256)
					{
						sheetView.RowHeaderDataModel.ColumnCount = value;
					}
					else
					{
						throw new ArgumentOutOfRangeException("value", "Value was out of the range: 0 to 256.");
					}
				}
			}
		}

		/// <summary>
		/// Returns the text of a block of row-header cells; the index checks and clamping below are
		/// repeated verbatim in GetClipValue, SetClip and SetClipValue.
		/// </summary>
		public string GetClip(int row, int column, int rowCount, int columnCount)
		{
			ISheetDataModel currentDataModel = sheetView.RowHeaderDataModel;

			// row may be -1 or any index up to RowCount - 1; with 5 header rows, -1 and 4 pass
			// while 5 or -2 throws.
			if ((row < -1) || (currentDataModel.RowCount <= row))
			{
				throw new ArgumentOutOfRangeException("row", row, "Invalid row index specified (must be between -1 and " + (currentDataModel.RowCount - 1).ToString() + ").");
			}
			if ((column < -1) || (currentDataModel.ColumnCount <= column))
			{
				throw new ArgumentOutOfRangeException("column", column, "Invalid column index specified (must be between -1 and " + (currentDataModel.ColumnCount - 1).ToString() + ").");
			}

			// row -1 ignores rowCount and takes all rows from 0; otherwise a negative or too large
			// count is cut to the rows left. Example: with RowCount 10, row 7 and rowCount 5 (or
			// -1) gives rowCount 3.
			if (row == -1)
			{
				row = 0;
				rowCount = currentDataModel.RowCount;
			}
			else if (rowCount <= -1 || (rowCount > currentDataModel.RowCount - row))
			{
				rowCount = currentDataModel.RowCount - row;
			}

			// The column range is resolved the same way; with 3 header columns, column 1 and
			// columnCount 9 gives columnCount 2.
			if (column == -1)
			{
				column = 0;
				columnCount = currentDataModel.ColumnCount;
			}
			else if (columnCount <= -1 || (columnCount > currentDataModel.ColumnCount - column))
			{
				columnCount = currentDataModel.ColumnCount - column;
			}
			
			// The first flag is false here and true in GetClipValue, which is the only difference
			// between the two methods.
			return Model.SpreadSerializer._GetClip(sheetView, row, column, rowCount, columnCount, false, true, false, false, "\r\n", "\t", null, false);
		}

		public string GetClipValue(int row, int column, int rowCount, int columnCount)
		{
			ISheetDataModel currentDataModel = sheetView.RowHeaderDataModel;

			if ((row < -1) || (currentDataModel.RowCount <= row))
			{
				throw new ArgumentOutOfRangeException("row", row, "Invalid row index specified (must be between -1 and " + (currentDataModel.RowCount - 1).ToString() + ").");
			}
			if ((column < -1) || (currentDataModel.ColumnCount <= column))
			{
				throw new ArgumentOutOfRangeException("column", column, "Invalid column index specified (must be between -1 and " + (currentDataModel.ColumnCount - 1).ToString() + ").");
			}

			if (row == -1)
			{
				row = 0;
				rowCount = currentDataModel.RowCount;
			}
			else if (rowCount <= -1 || (rowCount > currentDataModel.RowCount - row))
			{
				rowCount = currentDataModel.RowCount - row;
			}

			if (column == -1)
			{
				column = 0;
				columnCount = currentDataModel.ColumnCount;
			}
			else if (columnCount <= -1 || (columnCount > currentDataModel.ColumnCount - column))
			{
				columnCount = currentDataModel.ColumnCount - column;
			}

			return SpreadSerializer._GetClip(sheetView, row, column, rowCount, columnCount, true, true, false, false, "\r\n", "\t", null, false);
		}

		public void SetClip(int row, int column, int rowCount, int columnCount, string value)
		{
			bool indexFlag = false;
			ISheetDataModel currentDataModel = sheetView.RowHeaderDataModel;

			// A null value returns before any index check, so bad indexes are not reported when
			// the value is null.
			if (value == null)
			{
				return;
			}

			if ((row < -1) || (currentDataModel.RowCount <= row))
			{
				throw new ArgumentOutOfRangeException("row", row, "Invalid row index specified (must be between -1 and " + (currentDataModel.RowCount - 1).ToString() + ").");
			}
			if ((column < -1) || (currentDataModel.ColumnCount <= column))
			{
				throw new ArgumentOutOfRangeException("column", column, "Invalid column index specified (must be between -1 and " + (currentDataModel.ColumnCount - 1).ToString() + ").");
			}

			// indexFlag records that the caller passed columnCount as -1 before the clamping below
			// replaces it with a real count; it is handed to _SetClip.
			if (columnCount == -1)
			{
				indexFlag = true;
			}

			if (row == -1)
			{
				row = 0;
				rowCount = currentDataModel.RowCount;
			}
			else if (rowCount <= -1 || (rowCount > currentDataModel.RowCount - row))
			{
				rowCount = currentDataModel.RowCount - row;
			}

			if (column == -1)
			{
				column = 0;
				columnCount = currentDataModel.ColumnCount;
			}
			else if (columnCount <= -1 || (columnCount > currentDataModel.ColumnCount - column))
			{
				columnCount = currentDataModel.ColumnCount - column;
			}

			// Line endings are normalised to CRLF. Text with no CRLF first has each CR turned into
			// CRLF, then, if it still has none, each LF. For example, "a\nb" becomes "a\r\nb",
			// while "a\r\nb\nc" is kept as is because it already contains a CRLF.
			if (value.IndexOf("\r\n") == -1)
			{
				value = value.Replace("\r", "\r\n");
			}
			if (value.IndexOf("\r\n") == -1)
			{
				value = value.Replace("\n", "\r\n");
			}

			// Here the first flag is false, the same as in GetClip.
			Model.SpreadSerializer._SetClip(sheetView, row, column, rowCount, columnCount, false, true, false, false, value, "\r\n", "\t", null, false, indexFlag, true);
		}

		/// <summary>
		/// Works exactly as SetClip, except that it passes true as the first flag to _SetClip,
		/// matching GetClipValue.
		/// </summary>
		public void SetClipValue(int row, int column, int rowCount, int columnCount, string value)
		{
			bool indexFlag = false;
			ISheetDataModel currentDataModel = sheetView.RowHeaderDataModel;

			if (value == null)
			{
				return;
			}

			if ((row < -1) || (currentDataModel.RowCount <= row))
			{
				throw new ArgumentOutOfRangeException("row", row, "Invalid row index specified (must be between -1 and " + (currentDataModel.RowCount - 1).ToString() + ").");
			}
			if ((column < -1) || (currentDataModel.ColumnCount <= column))
			{
				throw new ArgumentOutOfRangeException("column", column, "Invalid column index specified (must be between -1 and " + (currentDataModel.ColumnCount - 1).ToString() + ").");
			}

			if (columnCount == -1)
			{
				indexFlag = true;
			}

			if (row == -1)
			{
				row = 0;
				rowCount = currentDataModel.RowCount;
			}
			else if (rowCount <= -1 || (rowCount > currentDataModel.RowCount - row))
			{
				rowCount = currentDataModel.RowCount - row;
			}

			if (column == -1)
			{
				column = 0;
				columnCount = currentDataModel.ColumnCount;
			}
			else if (columnCount <= -1 || (columnCount > currentDataModel.ColumnCount - column))
			{
				columnCount = currentDataModel.ColumnCount - column;
			}

			if (value.IndexOf("\r\n") == -1)
			{
				value = value.Replace("\r", "\r\n");
			}
			if (value.IndexOf("\r\n") == -1)
			{
				value = value.Replace("\n", "\r\n");
			}

			Model.SpreadSerializer._SetClip(sheetView, row, column, rowCount, columnCount, true, true, false, false, value, "\r\n", "\t", null, false, indexFlag, true);
		}

        /// <summary>
        /// Returns a System.String that represents the current RowHeader.
        /// </summary>
        /// <returns>A System.String that represents the current RowHeader.</returns>
		public override string ToString()
		{
			return null;
		}

        /// <summary>
        /// Gets the named styles.
        /// </summary>
        /// <value>The named styles.</value>
		internal NamedStyleCollection NamedStyles
		{
			get
			{
				// Not public, so only the non-public lookup in StyleNameConverter and
				// ParentStyleNameConverter finds it.
				return sheetView.NamedStyles;
			}
		}
	}
}
