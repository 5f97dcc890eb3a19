/*
 * Exposes a contiguous block of view rows in one area of a sheet (data area, row header, column
 * header, sheet corner or column footer) as one object. Getters read the first row of the block,
 * and most setters write every row of it. Each member first picks the area's data, style or axis
 * model. It then converts a view row to a model row through TryMapToModelRow, which stores the
 * result in the shared modelrow field that the next call reads. Style properties take one of three
 * paths: direct StyleInfo records when the style model is not mapped, per-row style ids in the
 * workbook's style table in legacy mode, and range-wide modifiers or worksheet ranges otherwise.
 * The shared _si buffer must be filled by ModelGetDirectInfo before it is changed and written back
 * through ModelSetDirectInfo.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Text;
using System.Windows.Forms;
using FarPoint.Excel;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using System.Globalization;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using MergePolicy = FarPoint.Win.Spread.Model.MergePolicy;
using ImeMode = System.Windows.Forms.ImeMode;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Row object which contains properties and methods used to customize
	/// row level formatting and provide data access to a row in active sheet.
	/// </summary>
	public class Row
	{
		/// <summary>
		/// Bit values that tell ApplyStyleId, StyleExtendModifier and Cell.FireStyleChanged which
		/// style attribute changed. Each named flag is its own power of two, so flags can be
		/// combined with OR.
		/// </summary>
		static class StyleFlags
		{
			/// <summary>
			/// -1 has every bit set in two's complement, so it stands for every attribute at once.
			/// The resets that rebuild a whole style id pass this value.
			/// </summary>
			internal const int All = -1;
			internal const int BackColor = 1;
			internal const int ForeColor = 2;
			internal const int HorizontalAlignment = 4;
			internal const int VerticalAlignment = 8;
			internal const int Font = 16;
			internal const int Border = 32;
			internal const int Editor = 64;
			internal const int Renderer = 128;
			internal const int Formatter = 256;
			internal const int Locked = 512;
			internal const int ParentStyleName = 1024;
			internal const int TabStop = 4096;
			internal const int NoteIndicatorColor = 8192;
			internal const int CanFocus = 16384;
			internal const int VisualStyles = 32768;
			internal const int TextIndent = 65536;
			internal const int NoteIndicatorSize = 131072;
			internal const int CellPadding = 262144;
			internal const int NoteIndicatorPosition = 524288;
			internal const int ImeMode = 1048576;
			internal const int ImeSentenceMode = 2097152;
			internal const int InputScope = 4194304;
			internal const int LockBackColor = 8388608;
			internal const int LockForeColor = 16777216;
			internal const int LockFont = 33554432;
			internal const int CellType = 67108864;
		}

		/// <summary>
		/// Sheet that owns the block; every model lookup, worksheet call and change notification
		/// goes through it.
		/// </summary>
		SheetView	m_parent;
		/// <summary>
		/// First view row of the block; the block runs from here to viewrow2 inclusive. Both are -1
		/// for the default row until the constructor possibly widens them.
		/// </summary>
		protected int     viewrow;
		/// <summary>
		/// Last view row of the block, inclusive. The row count used in notifications is viewrow2 -
		/// viewrow + 1, so view rows 2 to 4 give 3.
		/// </summary>
		protected int     viewrow2;
		/// <summary>
		/// Scratch result of the last TryMapToModelRow call. Loops call TryMapToModelRow(i) and
		/// then read this field, so nothing may remap between the two calls.
		/// </summary>
		int     modelrow;
		/// <summary>
		/// Second scratch row, used only by GetModelStyle. Group mapping rewrites it there without
		/// disturbing modelrow.
		/// </summary>
		int     modelrow2;
		/// <summary>
		/// True when this object stands for an area's default settings rather than real rows. Model
		/// calls then use modelrow -1, and TryMapToModelRow is bypassed.
		/// </summary>
		internal bool    isDefaultRow;
		/// <summary>
		/// Filled by Cell.GetStyleFlags. When true, styles are kept as style ids in the workbook's
		/// style table rather than as direct StyleInfo records.
		/// </summary>
		bool    isStyleMapped;
		/// <summary>
		/// When none of these four area flags is set, the data-area models are used. When several
		/// are set, the order of checks in each Get*Model method decides which model is used.
		/// </summary>
		bool    isRowHeader;
		bool    isColHeader;
		bool    isSheetCorner;
		bool    isFooter;
		/// <summary>
		/// Also filled by Cell.GetStyleFlags. When it is true, GetModelStyle casts the style model
		/// to GroupStyleModel and maps rows through the worksheet before it reads a style id.
		/// </summary>
		internal bool inGroupModel;
		/// <summary>
		/// Padding object handed out by CellPadding and kept between calls. Its PropertyChanged
		/// handler writes any edit back to the model.
		/// </summary>
		CellPadding _cellPadding;
		/// <summary>
		/// Range created on the first read of Validation and reused afterward.
		/// </summary>
		GrapeCity.Spreadsheet.IRange _validationRange;
	    /// <summary>
	    /// Shared scratch StyleInfo for the direct-info path. Its contents reflect this block only
	    /// right after ModelGetDirectInfo, and every read-modify-write reuses this single instance.
	    /// </summary>
	    readonly StyleInfo _si = new StyleInfo(); 
	    internal NamedStyleCollection NamedStyles
		{
			get
			{
				return m_parent.NamedStyles;
			}
		}

		/// <summary>
		/// Builds a new RangeStyledRow with the same view range and area flags; every call creates
		/// a new object.
		/// </summary>
		internal RangeStyledRow GetRowWrapper()
		{
			return new RangeStyledRow (m_parent, viewrow, viewrow2, isRowHeader, isColHeader, isSheetCorner, isFooter);
		}

        /// <summary>
        /// True when the sheet has no owning control or that control keeps the Style legacy
        /// behavior. Style-mapped setters then write per-row style ids through ApplyStyleId instead
        /// of using range-wide modifiers.
        /// </summary>
        private bool legacyStyle
        {
            get {
                return m_parent.RalraNo == null || (m_parent.RalraNo.LegacyBehaviors & LegacyBehaviors.Style) != LegacyBehaviors.None;
            }
        }

        #region ctor

        /// <summary>
        /// Single-row form that passes row as both the first and the last view row.
        /// </summary>
        internal Row(SheetView parent, int row, bool isRowHeader, bool isColHeader, bool isSheetCorner, bool isFooter): this(parent, row, row, isRowHeader, isColHeader, isSheetCorner, isFooter)
		{
		}

		/// <summary>
		/// Re-reads isStyleMapped and inGroupModel from the area's current style model. Without
		/// this call both flags keep the values captured in the constructor.
		/// </summary>
		internal void LoadStyleFlags()
		{
			Cell.GetStyleFlags(GetStyleModel(), out isStyleMapped, out inGroupModel);
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Row"/> class.
		/// </summary>
		/// <param name="parent">Parent <see cref="SheetView"/>.</param>
		internal Row(SheetView parent, int view1, int view2 ,bool isRowHeader, bool isColHeader, bool isSheetCorner, bool isFooter)
		{
			m_parent = parent;
			viewrow = view1;
			viewrow2 = view2;
			this.isRowHeader = isRowHeader;
			this.isColHeader = isColHeader;
			this.isSheetCorner = isSheetCorner;
			this.isFooter = isFooter;
			// A block of -1 to -1 marks the default row.
			isDefaultRow = ((view1 == -1) && (view2 == -1));
			// The flags must be read before the default-row branch, because that branch depends on
			// isStyleMapped.
			Cell.GetStyleFlags(GetStyleModel(), out isStyleMapped, out inGroupModel);
			if (isDefaultRow)
			{
				modelrow = -1;
				// A style-mapped default row outside legacy mode is widened to every row of the
				// data model, so the range-wide setters cover rows 0 to RowCount - 1. For example,
				// RowCount 100 gives viewrow 0 and viewrow2 99. isDefaultRow stays true, so the
				// per-row loops still target modelrow -1 on each pass.
				if (isStyleMapped && !legacyStyle)
				{
					viewrow = 0;
					viewrow2 = GetSheetDataModel().RowCount - 1;
				}
			}
		}
		#endregion

		#region public - methods
		
		/// <summary>
		/// Invalidates the areas of the control specified within the cell.
		/// </summary>
		public void Invalidate(){
			// Nothing is raised for the default row, or when the first view row does not map to a
			// model row.
			if(!TryMapToModelRow(viewrow))
				return;
			// Header, corner and footer blocks report a change of their whole style model by
			// property name instead of a cell range.
			if (isRowHeader)
			{
				m_parent.RaisePropertyChanged("RowHeaderStyleModel");
			}
			else if (isColHeader)
			{
				m_parent.RaisePropertyChanged("ColumnHeaderStyleModel");
			}
			else if (isSheetCorner)
			{
				m_parent.RaisePropertyChanged("SheetCornerStyleModel");
			}
			else if (isFooter) 
			{
				m_parent.RaisePropertyChanged("ColumnFooterStyleModel");
			}
			else
			{
				// Data rows raise one cell change for the block. View rows 2 to 4 give start 2 and
				// count 3, with -1 for the columns.
				m_parent.RaiseCellChanged(viewrow, -1, viewrow2 - viewrow + 1, -1);
			}
		}
		
		/// <summary>
		/// Notifies the sheet of a one-row change only when DefaultSheetStyleModel reports that the
		/// old and new cell types differ in character set. Row header, column header, corner and
		/// footer blocks are skipped.
		/// </summary>
		void UpdateSelectionIfCharacterSetChanged (int row, int column, FarPoint.Win.Spread.CellType.ICellType oldType, FarPoint.Win.Spread.CellType.ICellType newType)
		{
			if (isSheetCorner || isRowHeader || isColHeader || isFooter || m_parent == null)
			{
				return;
			}
			if (DefaultSheetStyleModel.IsCharacterSetChanged(oldType, newType))
				m_parent.NotifySheetRowsChanged(row, column, 1, 1);
		}
		
		/// <summary>
		/// Same notification without the cell-type test. The legacy IME and input-scope setters
		/// call it after each row.
		/// </summary>
		void UpdateSelection (int row, int column)
		{
			if (isSheetCorner || isRowHeader || isColHeader || isFooter || m_parent == null)
			{
				return;
			}
			m_parent.NotifySheetRowsChanged(row, column, 1, 1);
		}

		/// <summary>
		/// Picks the row axis model for the area. The row header has no branch of its own and uses
		/// the data area's RowAxisModel.
		/// </summary>
		ISheetAxisModel GetSheetAxisModel()
		{
			ISheetAxisModel axisModel;
			if (isColHeader)
				axisModel = m_parent.ColumnHeaderRowAxisModel;
			else if (isSheetCorner)
				axisModel = m_parent.SheetCornerRowAxisModel;
			else if (isFooter)
				axisModel = m_parent.ColumnFooterRowAxisModel;
			else
				axisModel = m_parent.RowAxisModel;
			return axisModel;
		}

		/// <summary>
		/// Picks the data model for the area; a block with no area flag uses the sheet's DataModel.
		/// </summary>
		ISheetDataModel GetSheetDataModel()
		{
			ISheetDataModel dataModel;
			if (isRowHeader)
				dataModel = m_parent.RowHeaderDataModel;
			else if (isColHeader)
				dataModel = m_parent.ColumnHeaderDataModel;
			else if (isSheetCorner)
				dataModel = m_parent.SheetCornerDataModel;
			else
			{
				if (isFooter)
					return m_parent.ColumnFooterDataModel;
				dataModel = m_parent.DataModel;
			}
			return dataModel;
		}

		/// <summary>
		/// Picks the style model for the area. The constructor, LoadStyleFlags, GetModelStyle and
		/// every direct-info read and write go through it.
		/// </summary>
		internal ISheetStyleModel GetStyleModel()
		{
			ISheetStyleModel styleModel;
			if (isRowHeader)
				styleModel = m_parent.RowHeaderStyleModel;
			else if (isColHeader)
				styleModel = m_parent.ColumnHeaderStyleModel;
			else if (isSheetCorner)
				styleModel = m_parent.SheetCornerStyleModel;
			else if (isFooter)
				styleModel = m_parent.ColumnFooterStyleModel;
			else
				styleModel = m_parent.StyleModel;
			return styleModel;
		}
		
		/// <summary>
		/// Checks if an object is equal to a Spread row.
		/// </summary>
		/// <returns>True if the object is equal to a Spread Row; otherwise, false.</returns>
		/// <param name="o">
		///      The object to compare with.
		///  </param>
		public override bool Equals(object o)
		{
			// Two rows are equal when they belong to the same sheet, span the same view rows and
			// sit in the same area.
			if(o is Row )
			{
				Row col =  (Row )o;			
				return (   m_parent==col.m_parent && 
					viewrow==col.viewrow && 
					viewrow2==col.viewrow2 &&
					isRowHeader==col.isRowHeader &&
					isColHeader==col.isColHeader &&
					isSheetCorner==col.isSheetCorner &&
					isFooter==col.isFooter);
			}
			return false;
		}
		
		/// <summary>
		/// Get the hash code of Spread row.
		/// </summary>
		/// <returns>The hash code of Spread row.</returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		
		/// <summary>
		/// Adds a row.
		/// </summary>
		public void Add()
		{
			// In the row header, adding goes through the sheet's Rows collection and inserts one
			// row at the first row's model index, whatever the size of the block.
			if(isRowHeader && !isDefaultRow && TryMapToModelRow(viewrow))
			{
				m_parent.Rows.Add(modelrow, 1);
				return;
			}

			ISheetDataModel dm = this.GetSheetDataModel();
			// Other areas let the data model insert as many rows as the block spans, at the first
			// model row, so view rows 2 to 4 insert 3 rows. The default row and models without
			// IRangeSupport are left unchanged.
			if (!isDefaultRow && TryMapToModelRow(viewrow) && dm is IRangeSupport)
				((IRangeSupport)dm).AddRows(modelrow, viewrow2 - viewrow + 1);
		}
		
		/// <summary>
		/// Removes this row.
		/// </summary>
		/// <overloads>
		/// Removes this row.
		/// </overloads>
		public void Remove()
		{
			// Row-header removal also goes through the sheet's Rows collection and removes one
			// row.
			if (!isDefaultRow && TryMapToModelRow(viewrow) && isRowHeader) {
				m_parent.Rows.Remove(modelrow, 1);
				return;
			}

			ISheetDataModel dm = this.GetSheetDataModel();
			if (!isDefaultRow && TryMapToModelRow(viewrow) && dm is IRangeSupport)
			{
				// Calls RemoveRows once per row of the block, each time at the same first model
				// row. View rows 2 to 4 make 3 calls, all at modelrow.
				for (int i = viewrow2 - viewrow + 1; i > 0; i--)
					((IRangeSupport)dm).RemoveRows(modelrow, 1);
			}
		}

		
		/// <summary>
		/// Returns the data for a range of rows as a string that can be used for the formula for rows this row
		/// </summary>
		/// <returns>A string that can be used as the formula for all the cells of this row</returns>
		public override string ToString()
		{
			// Uses the sheet's current reference style.
			return ToString(m_parent.ReferenceStyle);
		}
		
		#endregion
		
		#region Range Properties
		/// <summary>
		/// Returns the data for a range of rows as a string that can be used for the formula for rows this row
		/// </summary>
		/// <param name="referenceStyle">The reference style to be used (A1 or R1C1).</param>
		/// <returns>A string that can be used as the formula for all the cells of this row</returns>
		public string ToString(Model.ReferenceStyle referenceStyle)
		{
			// Row header, column header and footer blocks have no formula address and return an
			// empty string. So does a data model without IExpressionSupport.
			if (isRowHeader || isColHeader || isFooter)
			{
				return string.Empty;
			}
			ISheetDataModel dm = this.GetSheetDataModel();
			StringBuilder formula = new StringBuilder();
			if (dm is IExpressionSupport)
			{
				IExpressionSupport expSp = (IExpressionSupport)dm;
				switch (referenceStyle)
				{
					// Absolute A1 row range with 1-based numbers: view rows 2 to 4 give $3:$5.
					case Model.ReferenceStyle.A1:
						formula.Append("$");
						formula.Append((viewrow + 1).ToString(CultureInfo.InvariantCulture));
						formula.Append(":$");
						formula.Append((viewrow2 + 1).ToString(CultureInfo.InvariantCulture));
						break;
					// R1C1 form of the same absolute range: view rows 2 to 4 give R3:R5.
					case Model.ReferenceStyle.R1C1:
						formula.Append("R");
						formula.Append((viewrow + 1).ToString(CultureInfo.InvariantCulture));
						formula.Append(":R");
						formula.Append((viewrow2 + 1).ToString(CultureInfo.InvariantCulture));
						break;
				}
			}
			return formula.ToString();
		}
		
		/// <summary>
		/// Returns the data for a range of rows as a string that can be used for the formula for rows this row
		/// </summary>
		/// <param name="relativeTo">The cell to calculate the relative address from.</param>
		/// <returns>A string that can be used as the formula for all the cells of this row</returns>
		public string ToString(Row relativeTo)
		{
			// Uses the sheet's reference style with the given anchor row.
			return ToString(relativeTo, m_parent.ReferenceStyle);
		}


		/// <summary>
		/// Returns the data for a range of rows as a string that can be used for the formula for rows this row
		/// </summary>
		/// <param name="relativeTo">The cell to calculate the relative address from.</param>
		/// <param name="referenceStyle">The reference style to be used (A1 or R1C1).</param>
		/// <returns>A string that can be used as the formula for all the cells of this row</returns>
		public string ToString(Row relativeTo, Model.ReferenceStyle referenceStyle)
		{
			if (isRowHeader || isColHeader || isFooter)
			{
				return string.Empty;
			}
			ISheetDataModel dm = this.GetSheetDataModel();
			StringBuilder formula = new StringBuilder();
			if (dm is IExpressionSupport)
			{
				IExpressionSupport expSp = (IExpressionSupport)dm;
				switch (referenceStyle)
				{
					// The A1 form is a plain 1-based range such as 3:5, with no dollar signs, and
					// relativeTo is not used.
					case Model.ReferenceStyle.A1:
						formula.Append((viewrow + 1).ToString());
						formula.Append(":");
						formula.Append((viewrow2 + 1).ToString());
						break;
					case Model.ReferenceStyle.R1C1:
						// The anchor is needed only for R1C1 output, and a null anchor throws
						// here.
						if (relativeTo == null)
							throw new ArgumentNullException("relativeTo", SpreadResources.ResourceStrings2.GetString("RalraNo.NullRelativeRow"));
						formula.Append("R");
						// Offsets count from the anchor's first view row, and the brackets are
						// left out when an offset is zero. Rows 2 to 4 against anchor row 3 give
						// R[-1]:R[1]; row 3 alone against anchor 3 gives R:R.
						if (viewrow - relativeTo.viewrow != 0)
						{
							formula.Append("[");
							formula.Append((viewrow - relativeTo.viewrow).ToString());
							formula.Append("]");
						}
						formula.Append(":R");
						if (viewrow2 - relativeTo.viewrow != 0)
						{
							formula.Append("[");
							formula.Append((viewrow2 - relativeTo.viewrow).ToString());
							formula.Append("]");
						}
						break;
				}
			}
			return formula.ToString();
		}

	    /// <summary>
	    /// Designer serialization hook. For the default row, Visible is written only when it was
	    /// set explicitly on the axis at index -1. Other rows compare with the Default row of their
	    /// Rows collection.
	    /// </summary>
	    bool ShouldSerializeVisible()
		{
			if (isDefaultRow)
			{
				ISheetAxisModel axisModel = GetSheetAxisModel();
				if (axisModel != null)
					return axisModel.IsPropertySet(-1, SheetAxisProperty.Visible);
			}
			return Visible != Parent.Default.Visible;
		}

		/// <summary>
		/// Column header and footer rows never serialize Resizable. For the other default rows, the
		/// axis model's explicit-set mark at index -1 decides.
		/// </summary>
		bool ShouldSerializeResizable()
		{
			if (!isColHeader && isDefaultRow && !isFooter)
			{
				ISheetAxisModel axisModel = GetSheetAxisModel();
				if (axisModel != null)
					return axisModel.IsPropertySet(-1, SheetAxisProperty.Resizable);
			}
			return !isFooter && !isColHeader && Resizable != Parent.Default.Resizable;
		  }


		/// <summary>
		/// All style ShouldSerialize methods share one rule. A row with a named style serializes
		/// none of these attributes. Otherwise an attribute is written only when it is set in the
		/// row's direct StyleInfo, which ModelGetDirectInfo loads into _si.
		/// </summary>
		bool ShouldSerializeBackColor()
		{
			if(StyleName != String.Empty)
				return false;
			ModelGetDirectInfo();
			return _si.IsPropertySet(SheetStyleProperty.BackColor);
		}

		bool ShouldSerializeLockBackColor()
		{
			if(StyleName != String.Empty)
				return false;
			ModelGetDirectInfo();
			return _si.IsPropertySet(SheetStyleProperty.LockBackColor);
		}

		bool ShouldSerializeLockForeColor()
		{
			if(StyleName != String.Empty)
				return false;
			ModelGetDirectInfo();
			return _si.IsPropertySet(SheetStyleProperty.LockForeColor);
		}

		bool ShouldSerializeLockFont()
		{
			if(StyleName != String.Empty)
				return false;
			ModelGetDirectInfo();
			return _si.IsPropertySet(SheetStyleProperty.LockFont);
		}

		bool ShouldSerializeNoteIndicatorColor()
		{
			if(StyleName != String.Empty)
				return false;
			ModelGetDirectInfo();
			return _si.IsPropertySet(SheetStyleProperty.NoteIndicatorColor);
		}

		bool ShouldSerializeNoteIndicatorSize()
		{
			if(StyleName != String.Empty)
				return false;
			ModelGetDirectInfo();
			return _si.IsPropertySet(SheetStyleProperty.NoteIndicatorSize);
		}

		bool ShouldSerializeNoteIndicatorPosition()
		{
			if(StyleName != String.Empty)
				return false;
			ModelGetDirectInfo();
			return _si.IsPropertySet(SheetStyleProperty.NoteIndicatorPosition);
		}

		bool ShouldSerializeCanFocus()
		{
			if(StyleName != String.Empty)
				return false;
			ModelGetDirectInfo();
			return _si.IsPropertySet(SheetStyleProperty.CanFocus);
		}
		
		bool ShouldSerializeTabStop()
		{
			if(StyleName != String.Empty)
				return false;
			ModelGetDirectInfo();
			return _si.IsPropertySet(SheetStyleProperty.TabStop);
		}
		
		/// <summary>
		/// Set NoteIndicatorColor to default.
		/// </summary>
		public void ResetNoteIndicatorColor()
		{
			// Style-mapped rows: for each mapped row, the extend data under the row's style id is
			// cloned and the attribute is cleared on the clone. ApplyStyleId then receives both
			// the old id and the id that ResetExtendData returns. Cloning leaves the data
			// registered under the old id unchanged, and rows whose extend data lacks the
			// attribute are skipped.
			if (isStyleMapped)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						int idx = GetModelStyle();
						if (SheetStyle.TryGetExtendData(idx, out var so) &&
						    so is StyleExtendData cni && cni.HasNoteIndicatorColor())
						{
							cni = (StyleExtendData) cni.CloneInternal();
							cni.ResetNoteIndicatorColor();

							m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.ResetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.NoteIndicatorColor, false, false, true);
						}
					}
				}
			}
			else
			{
				// Direct-info path: for each mapped row, the StyleInfo is loaded, the attribute
				// cleared and the record written back. ModelGetDirectInfo has to run first because
				// _si is shared.
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.ResetNoteIndicatorColor();
						ModelSetDirectInfo();
					}
				}
			}
		}
		
		/// <summary>
		/// Set NoteIndicatorSize to default.
		/// </summary>
		public void ResetNoteIndicatorSize()
		{
			// Uses the same clone, clear and reapply steps as ResetNoteIndicatorColor, tagged with
			// the NoteIndicatorSize flag.
			if (isStyleMapped)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						int idx = GetModelStyle();
						if (SheetStyle.TryGetExtendData(idx, out var so) &&
						    so is StyleExtendData cni && cni.HasNoteIndicatorSize())
						{
							cni = (StyleExtendData) cni.CloneInternal();
							cni.ResetNoteIndicatorSize();

							m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.ResetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.NoteIndicatorSize, false, false, true);

						}
					}
				}
			}
			else
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.ResetNoteIndicatorSize();
						ModelSetDirectInfo();
					}
				}
			}
		}

		/// <summary>
		/// Set NoteIndicatorPosition to default.
		/// </summary>
		public void ResetNoteIndicatorPosition()
		{
			// Same steps for the indicator position, followed by a single repaint of the notes
			// container.
			if (isStyleMapped)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						int idx = GetModelStyle();
						if (SheetStyle.TryGetExtendData(idx, out var so) &&
						    so is StyleExtendData cni && cni.HasNoteIndicatorPosition())
						{
							cni = (StyleExtendData) cni.CloneInternal();
							cni.ResetNoteIndicatorPosition();

							m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.ResetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.NoteIndicatorPosition, false, false, true);
						}
					}
				}
			}
			else
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.ResetNoteIndicatorPosition();
						ModelSetDirectInfo();
					}
				}
			}
            // Repaints the notes container once after every row is reset; the color and size
            // resets do not repaint it.
            InvalidateNoteIndicators();
		}
		
		/// <summary>
		/// Set CanFocus to default.
		/// </summary>
		public void ResetCanFocus()
		{
			// Clears CanFocus by cloning the extend data, or in the direct StyleInfo, the same way
			// as the note indicator resets.
			if (isStyleMapped)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						int idx = GetModelStyle();
						if (SheetStyle.TryGetExtendData(idx, out var so) &&
						    so is StyleExtendData cni && cni.HasCanFocus())
						{
							cni = (StyleExtendData) cni.CloneInternal();
							cni.ResetCanFocus();

							m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.ResetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.CanFocus, false, false, true);
						}
					}
				}
			}
			else
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.ResetCanFocus();
						ModelSetDirectInfo();
					}
				}
			}
		}
		
		/// <summary>
		/// Set TabStop to default.
		/// </summary>
		public void ResetTabStop()
		{
			// Same clone-and-clear steps for TabStop, tagged with the TabStop flag.
			if (isStyleMapped)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						int idx = GetModelStyle();
						if (SheetStyle.TryGetExtendData(idx, out var so) &&
						    so is StyleExtendData cni && cni.HasTabStop())
						{
							cni = (StyleExtendData) cni.CloneInternal();
							cni.ResetTabStop();
							m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.ResetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.TabStop, false, false, true);
						}
					}
				}
			}
			else
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.ResetTabStop();
						ModelSetDirectInfo();
					}
				}
			}
		}
		
		/// <summary>
		/// Set VisualStyles to default.
		/// </summary>
		public void ResetVisualStyles()
		{
			// Same clone-and-clear steps for VisualStyles.
			if (isStyleMapped)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						int idx = GetModelStyle();
						if (SheetStyle.TryGetExtendData(idx, out var so) &&
						    so is StyleExtendData cni && cni.HasVisualStyles())
						{
							cni = (StyleExtendData) cni.CloneInternal();
							cni.ResetVisualStyles();

							m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.ResetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.VisualStyles, false, false, true);
						}
					}
				}
			}
			else
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.ResetVisualStyles();
						ModelSetDirectInfo();
					}
				}
			}
		}
		
		/// <summary>
		/// The VisualStyles, IME, input scope and remaining style hooks below follow the same
		/// named-style test and direct-info check.
		/// </summary>
		bool ShouldSerializeVisualStyles()
		{
			if(StyleName != String.Empty)
				return false;
			ModelGetDirectInfo();
			return _si.IsPropertySet(SheetStyleProperty.VisualStyles);
		}

	    bool ShouldSerializeImeMode()
		{
			if(StyleName != String.Empty)
				return false;
			ModelGetDirectInfo();
			return _si.IsPropertySet(SheetStyleProperty.ImeMode);
		}

        bool ShouldSerializeImeSentenceMode()
		{
			if(StyleName != String.Empty)
				return false;
			ModelGetDirectInfo();
			return _si.IsPropertySet(SheetStyleProperty.ImeSentenceMode);
		}

		bool ShouldSerializeInputScope()
		{
			if (StyleName != String.Empty)
				return false;
			ModelGetDirectInfo();
			return _si.IsPropertySet(SheetStyleProperty.InputScope);
		}

		bool ShouldSerializeForeColor()
		{
			if(StyleName != String.Empty)
				return false;
			ModelGetDirectInfo();
			return _si.IsPropertySet(SheetStyleProperty.ForeColor);
		}

		bool ShouldSerializeBorder()
		{
			if(StyleName != String.Empty)
				return false;
			ModelGetDirectInfo();
			return _si.IsPropertySet(SheetStyleProperty.Border);
		}

		bool ShouldSerializeFont()
		{
			if(StyleName != String.Empty)
				return false;
			ModelGetDirectInfo();
			return _si.IsPropertySet(SheetStyleProperty.Font);
		}

		bool ShouldSerializeHorizontalAlignment()
		{
			if(StyleName != String.Empty)
				return false;
			ModelGetDirectInfo();
			return _si.IsPropertySet(SheetStyleProperty.HorizontalAlignment);
		}

		bool ShouldSerializeVerticalAlignment()
		{
			if(StyleName != String.Empty)
				return false;
			ModelGetDirectInfo();
			return _si.IsPropertySet(SheetStyleProperty.VerticalAlignment);
		}

		bool ShouldSerializeLocked()
		{
			if(StyleName != String.Empty)
				return false;
			ModelGetDirectInfo();
			return _si.IsPropertySet(SheetStyleProperty.Locked);
		}

		bool ShouldSerializeCellType()
		{
			if(StyleName != String.Empty)
				return false;
			ModelGetDirectInfo();
			return _si.IsPropertySet(SheetStyleProperty.CellType);
		}

		/// <summary>
		/// With a named style nothing is written. The default row is written when its parent name
		/// differs from the area's built-in default: the header default for the row header, column
		/// header and footer, and DataAreaDefault otherwise. Other rows are written when their
		/// parent name is not empty.
		/// </summary>
		bool ShouldSerializeParentStyleName()
		{
			if(StyleName != String.Empty)
				return false;
            if (viewrow == -1)
            {
                if (isRowHeader || isColHeader || isFooter)
                {
                    return !ParentStyleName.Equals(DefaultStyleCollection.HeaderDefault.Name);
                }
                else
                {
                    return !ParentStyleName.Equals("DataAreaDefault");
                }
            }
            return !ParentStyleName.Equals(string.Empty);

		}

		/// <summary>
		/// Skipped for column headers, the default row and footers, and when the label still equals
		/// the automatic text the sheet generates for this view row.
		/// </summary>
		bool ShouldSerializeLabel()
		{
			return !(isColHeader ||
					viewrow == -1 ||
					isFooter || 
					this.Label == m_parent.GetRowAutoText(viewrow));
		}

		bool ShouldSerializeErrorText()
		{
			return !string.IsNullOrEmpty(ErrorText);
		}
		
		/// <summary>
		/// Row-header heights are never written. A default row is written only when its size was
		/// set explicitly and differs from the skin's default column-header row height, or from 20
		/// when the sheet has no owning control. Other rows compare with the Default row of their
		/// collection.
		/// </summary>
		bool ShouldSerializeHeight()
		{
			if (isRowHeader)
				return false;
			if(isDefaultRow)
			{
				ISheetAxisModel axisModel = GetSheetAxisModel();
				if (axisModel != null && !axisModel.IsPropertySet(-1, SheetAxisProperty.Size))
					return false;

				if (m_parent.RalraNo != null)
					return Height != m_parent.RalraNo.ActiveSkin.DefaultColumnHeaderRowHeight;
				return Height != 20f;
			}
			return (!isRowHeader && Height != Parent.Default.Height);
    	}

		/// <summary>
		/// Same rule as ShouldSerializeVisible, applied to MergePolicy.
		/// </summary>
		bool ShouldSerializeMergePolicy()
		{
			if (isDefaultRow)
			{
				ISheetAxisModel axisModel = GetSheetAxisModel();
				if (axisModel != null)
					return axisModel.IsPropertySet(-1, SheetAxisProperty.MergePolicy);
            }
            return MergePolicy != Parent.Default.MergePolicy;
		 }

	    /// <summary>
	    /// TextIndent and CellPadding use the same named-style and direct-info test as the other
	    /// style attributes.
	    /// </summary>
	    bool ShouldSerializeTextIndent()
		{
			if(StyleName != String.Empty)
				return false;
			ModelGetDirectInfo();
			return _si.IsPropertySet(SheetStyleProperty.TextIndent);
		}

		bool ShouldSerializeCellPadding()
		{
			if (StyleName != String.Empty)
				return false;
			ModelGetDirectInfo();
			return _si.IsPropertySet(SheetStyleProperty.CellPadding);
		}
		
		/// <summary>
		/// Set Visible to default.
		/// </summary>
		public void ResetVisible()
		{
			// Clears the explicit Visible value on the axis for each mapped row, so the row falls
			// back to the axis default. Nothing happens when the area has no axis model.
			ISheetAxisModel axisModel = GetSheetAxisModel();
			if (axisModel != null)
			{
				for (int i = viewrow; i <= viewrow2; i++)
					if (isDefaultRow || TryMapToModelRow(i))
						axisModel.ResetProperty(modelrow, SheetAxisProperty.Visible);
			}
        }
		
		/// <summary>
		/// Set Resizable to default.
		/// </summary>
		public void ResetResizable()
		{
			// Same axis reset for Resizable.
			ISheetAxisModel axisModel = GetSheetAxisModel();
			if (axisModel != null)
			{
				for (int i = viewrow; i <= viewrow2; i++)
					if (isDefaultRow || TryMapToModelRow(i))
						axisModel.ResetProperty(modelrow, SheetAxisProperty.Resizable);
			}
		}
		
		/// <summary>
		/// Set ParentStyleName to default.
		/// </summary>
		public void ResetParentStyleName()
		{
			// Clears the parent style name held in the extend data, or in the direct StyleInfo,
			// for each mapped row.
			if(isStyleMapped)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{						
						int idx = GetModelStyle();
						if (SheetStyle.TryGetExtendData(idx, out var so) &&
						    so is StyleExtendData cni && cni.HasParent())
						{
							cni = (StyleExtendData) cni.CloneInternal();
							cni.ResetParent();

							m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.ResetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.ParentStyleName, false, false, true);
						}
					}
				}
			}
            else
            {
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
		                ModelGetDirectInfo();
		                _si.ResetParent();
		                ModelSetDirectInfo();
					}
				}
            }
		}
		
		/// <summary>
		/// Set Label to default.
		/// </summary>
		public void ResetLabel()
		{
			// Clears only the first view row's label, by storing null in the row-header column
			// that shows automatic text. When RowHeaderAutoTextIndex is -1, the last row-header
			// column is used, so with 3 columns column 2 is cleared.
			if (!isColHeader && viewrow != -1 && TryMapToModelRow(viewrow))
			{					
				int index = m_parent.RowHeaderAutoTextIndex;
				if(index == -1)
					index = m_parent.RowHeaderColumnCount - 1;
				m_parent.SetRowLabel(viewrow, index, null);
			}
		}
		
		/// <summary>
		/// Set MergePolicy to default.
		/// </summary>
		public void ResetMergePolicy()
		{
			// The first row must map, or be the default row, before any row of the block is reset.
			if (isDefaultRow || TryMapToModelRow(viewrow))
			{
				ISheetAxisModel axisModel = GetSheetAxisModel();
				if (axisModel != null)
				{
					for (int i = viewrow; i <= viewrow2; i++)
						if (isDefaultRow || TryMapToModelRow(i))
							axisModel.ResetProperty(modelrow, SheetAxisProperty.MergePolicy);
				}
			}
		}
		
		/// <summary>
		/// Set TextIndent to default.
		/// </summary>
		public void ResetTextIndent()
		{
			// Style-mapped rows get a new id from ResetAlignment with only the Indent attribute
			// named. ApplyStyleId receives the old and the new id with the All flag.
			if (isStyleMapped)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						int idx = GetModelStyle();
						m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.ResetAlignment(idx, AlignmentAttributes.Indent, false), GetStyleModel(), inGroupModel, StyleFlags.All, false, false, true);
					}
				}
			}
			else
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.ResetTextIndent();
						ModelSetDirectInfo();
					}
				}
			}
		}

		/// <summary>
		/// Set CellPadding to default.
		/// </summary>
		public void ResetCellPadding()
		{
			// Same clone-and-clear steps for padding, with one extra step on the cached padding
			// object.
			if (isStyleMapped)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						int idx = GetModelStyle();
						if (SheetStyle.TryGetExtendData(idx, out var so) &&
						    so is StyleExtendData cni && cni.HasCellPadding())
						{
							cni = (StyleExtendData) cni.CloneInternal();
							// Replaces the cached padding with an empty object and moves the
							// change handler to it. The getter copies from the model only when
							// padding is set, so without this step a later read would still show
							// the old values.
							ChangeCellPaddingValue(null);
							cni.ResetCellPadding();
							m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.ResetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.CellPadding, false, false, true);
						}
					}
				}
			}
			else
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.ResetCellPadding();
						ModelSetDirectInfo();
					}
				}
			}
		}

		/// <summary>
		/// Set BackColor to default.
		/// </summary>
		public void ResetBackColor()
		{
			// Style-mapped rows: SheetStyle.ResetBackColor returns the id of the style without a
			// background color, and ApplyStyleId receives the old and the new id with the All
			// flag. The foreground color, border, locked, font and alignment resets below use the
			// same id swap.
			if (isStyleMapped)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						int idx = GetModelStyle();
						m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.ResetBackColor(idx, false), GetStyleModel(), inGroupModel, StyleFlags.All, false, false, true);
					}
				}
			}
			else
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.ResetBackColor();
						ModelSetDirectInfo();
					}
				}
			}
		}

		  /// <summary>
		  /// Sets the LockBackColor to default.
		  /// </summary>
		  public void ResetLockBackColor()
		{
			// Clears LockBackColor in the extend data, or in the direct StyleInfo, the same way as
			// the note indicator resets.
			if (isStyleMapped)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						int idx = GetModelStyle();
						if (SheetStyle.TryGetExtendData(idx, out var so) &&
						    so is StyleExtendData cni && cni.HasLockBackColor())
						{
							cni = (StyleExtendData) cni.CloneInternal();
							cni.ResetLockBackColor();
							m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.ResetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.LockBackColor, false, false, true);
						}
					}
				}
			}
			else
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.ResetLockBackColor();
						ModelSetDirectInfo();
					}
				}
			}
		}

		/// <summary>
		/// Sets the LockForeColor to default.
		/// </summary>
		public void ResetLockForeColor()
		{
			// Same clone-and-clear steps for LockForeColor.
			if (isStyleMapped)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						int idx = GetModelStyle();
						if (SheetStyle.TryGetExtendData(idx, out var so) &&
						    so is StyleExtendData cni && cni.HasLockForeColor())
						{
							cni = (StyleExtendData) cni.CloneInternal();
							cni.ResetLockForeColor();

							m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.ResetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.LockForeColor, false, false, true);
						}
					}
				}
			}
			else
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.ResetLockForeColor();
						ModelSetDirectInfo();
					}
				}
			}
		}

		/// <summary>
		/// Sets the LockFont to default.
		/// </summary>
		public void ResetLockFont()
		{
			// Same clone-and-clear steps for LockFont.
			if (isStyleMapped)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						int idx = GetModelStyle();
						if (SheetStyle.TryGetExtendData(idx, out var so) &&
						    so is StyleExtendData cni && cni.HasLockFont())
						{
							cni = (StyleExtendData) cni.CloneInternal();
							cni.ResetLockFont();

							m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.ResetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.LockFont, false, false, true);
						}
					}
				}
			}
			else
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.ResetLockFont();
						ModelSetDirectInfo();
					}
				}
			}
		}

		/// <summary>
		/// Set ImeMode to default.
		/// </summary>
		public void ResetImeMode()
		{
			// The two IME resets pass true as the eighth ApplyStyleId argument, where the other
			// extend-data resets pass false.
			if (isStyleMapped)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						int idx = GetModelStyle();
						if (SheetStyle.TryGetExtendData(idx, out var so) &&
						    so is StyleExtendData cni && cni.HasImeMode())
						{
							cni = (StyleExtendData) cni.CloneInternal();
							cni.ResetImeMode();

							m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.ResetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.ImeMode, true, false, true);
						}
					}
				}
			}
			else
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.ResetImeMode();
						ModelSetDirectInfo();
					}
				}
			}
		}

		/// <summary>
		/// Set ImeSentenceMode to default.
		/// </summary>
		public void ResetImeSentenceMode()
		{
			if (isStyleMapped)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						int idx = GetModelStyle();
						if (SheetStyle.TryGetExtendData(idx, out var so) &&
						    so is StyleExtendData cni && cni.HasImeSentenceMode())
						{
							cni = (StyleExtendData) cni.CloneInternal();
							cni.ResetImeSentenceMode();

							m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.ResetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.ImeSentenceMode, true, false, true);
						}
					}
				}
			}
			else
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.ResetImeSentenceMode();
						ModelSetDirectInfo();
					}
				}
			}
		}

		/// <summary>
		/// Set ForeColor to default.
		/// </summary>
		public void ResetForeColor()
		{
			// Same id swap as ResetBackColor, using SheetStyle.ResetForeColor.
			if (isStyleMapped)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						int idx = GetModelStyle();
						m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.ResetForeColor(idx, false), GetStyleModel(), inGroupModel, StyleFlags.All, false, false, true);
					}
				}
			}
			else
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.ResetForeColor();
						ModelSetDirectInfo();
					}
				}
			}
		}

		/// <summary>
		/// Set Border to default.
		/// </summary>
		public void ResetBorder()
		{
			// Same id swap, using SheetStyle.ResetBorder.
			if (isStyleMapped)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						int idx = GetModelStyle();
						m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.ResetBorder(idx, false), GetStyleModel(), inGroupModel, StyleFlags.All, false, false, true);
					}
				}
			}
			else
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.ResetBorder();
						ModelSetDirectInfo();
					}
				}
			}
		}

		  /// <summary>
		  /// Set CellType to default.
		  /// </summary>
		public void ResetCellType()
		{
			// For a style-mapped row a cell type is held in three places: editor and renderer in
			// the extend data, and the formatter in the number format. Editor and renderer are
			// cleared first, and idx moves to the resulting id so that the formatter reset builds
			// on it. With the old id, the second ApplyStyleId would bring the editor and renderer
			// back. The formatter is reset only when the style id has extend data.
			if (isStyleMapped)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						int idx = GetModelStyle();
						if (SheetStyle.TryGetExtendData(idx, out var so))
						{
							if (so is StyleExtendData cni)
							{
								if (cni.HasEditor() || cni.HasRenderer())
								{
									cni = (StyleExtendData) cni.CloneInternal();
									cni.ResetEditor();
									cni.ResetRenderer();

									int newIdx = SheetStyle.ResetExtendData(idx, cni, false);
									m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, newIdx, GetStyleModel(), inGroupModel, StyleFlags.All, false, false, false);
									idx = newIdx;
								}
							}
							m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.ResetFormatter(idx, false), GetStyleModel(), inGroupModel, StyleFlags.All, false, false, true);
						}
					}
				}
			}
			else
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.ResetCellType();
						ModelSetDirectInfo();
					}
				}
			}
		}

		/// <summary>
		/// Set Locked to default.
		/// </summary>
		public void ResetLocked()
		{
			// Same id swap, using SheetStyle.ResetLocked.
			if (isStyleMapped)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						int idx = GetModelStyle();
						m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.ResetLocked(idx, false), GetStyleModel(), inGroupModel, StyleFlags.All, false, false, true);
					}
				}
			}
			else
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.ResetLocked();
						ModelSetDirectInfo();
					}
				}
			}
		}

		/// <summary>
		/// Set Font to default.
		/// </summary>
		public void ResetFont()
		{
			// Same id swap, using SheetStyle.ResetFont.
			if (isStyleMapped)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						int idx = GetModelStyle();
						m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.ResetFont(idx, false), GetStyleModel(), inGroupModel, StyleFlags.All, false, false, true);
					}
				}
			}
			else
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.ResetFont();
						ModelSetDirectInfo();
					}
				}
			}
		}

		/// <summary>
		/// Set HorizontalAlignment to default.
		/// </summary>
		public void ResetHorizontalAlignment()
		{
			// Same id swap, with ResetAlignment naming only the horizontal alignment.
			if (isStyleMapped)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						int idx = GetModelStyle();
						m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.ResetAlignment(idx, AlignmentAttributes.HAlignment, false), GetStyleModel(), inGroupModel, StyleFlags.All, false, false, true);
					}
				}
			}
			else
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.ResetHorizontalAlignment();
						ModelSetDirectInfo();
					}
				}
			}
		}

		  /// <summary>
		  /// Set VerticalAlignment to default.
		  /// </summary>
		public void ResetVerticalAlignment()
		{
			// Same id swap, with ResetAlignment naming only the vertical alignment.
			if (isStyleMapped)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						int idx = GetModelStyle();
						m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.ResetAlignment(idx, AlignmentAttributes.VAlignment, false), GetStyleModel(), inGroupModel, StyleFlags.All, false, false, true);
					}
				}
			}
			else
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.ResetVerticalAlignment();
						ModelSetDirectInfo();
					}
				}
			}
	}

		/// <summary>
		/// Set Height to default.
		/// </summary>
		public void ResetHeight()
		{
			ISheetAxisModel axisModel = GetSheetAxisModel();
			if (axisModel != null)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						// A row that is hidden, has an explicitly set size and a size of 0 also
						// gets Visible reset, so clearing the height shows it again. This test has
						// to come before the Size reset, because IsPropertySet would report false
						// afterward.
						if (!axisModel.GetVisible(modelrow) && axisModel.IsPropertySet(modelrow, SheetAxisProperty.Size) && axisModel.GetSize(modelrow) == 0)
							axisModel.ResetProperty(modelrow, SheetAxisProperty.Visible);
						axisModel.ResetProperty(modelrow, SheetAxisProperty.Size);
					}
				}
	        }
	    }


	    #endregion
		
    
		#region IRange

		/// <summary>
		/// Returns the worksheet that backs the area; the sheet corner has none and returns null.
		/// </summary>
		GrapeCity.Spreadsheet.Worksheet GetSheet()
		{
			if (isRowHeader)
			{
				return m_parent.Worksheet.RowHeader as GrapeCity.Spreadsheet.Worksheet;
			}
			if (isColHeader)
			{
				return m_parent.Worksheet.ColumnHeader as GrapeCity.Spreadsheet.Worksheet;
			}
			if (isSheetCorner)
			{
				return null;
			}
			if (isFooter)
			{
				return m_parent.Worksheet.ColumnFooter as GrapeCity.Spreadsheet.Worksheet;
			}
			return m_parent.Worksheet;
		}

		/// <summary>
		/// Returns a range covering whole rows row to row2 of the area's worksheet, used to read
		/// and write style attributes outside legacy mode. The row header returns null when the
		/// sheet has no rows, and the corner always returns null.
		/// </summary>
		GrapeCity.Spreadsheet.IRange GetRangeModelForFlattenedReadOnly(int row, int row2)
		{
			if (isRowHeader)
			{
				GrapeCity.Spreadsheet.IWorksheet ws = m_parent.Worksheet;
				if (ws.RowCount > 0)
					return ws.RowHeader.Cells[row, -1, row2, -1].EntireRow;
				return null;
			}
			if (isColHeader)
			{
				return ((GrapeCity.Spreadsheet.IWorksheet)m_parent.Worksheet.ColumnHeader).Cells[row, -1, row2, -1].EntireRow;
			}
			if (isSheetCorner)
			{
				return null;
			}
			if (isFooter)
			{
				return ((GrapeCity.Spreadsheet.IWorksheet)m_parent.Worksheet.ColumnFooter).Cells[row, -1, row2, -1].EntireRow;
			}
			// With a GroupDataModel, both ends are converted through GetIndex, and the unconverted
			// indices are used if either result is negative. For example, rows 5 to 7 converting
			// to 3 and 5 give Rows[3, 5].
			GroupDataModel groupModel = GetSheetDataModel() as GroupDataModel;
			if (groupModel != null)
			{
				int first = groupModel.GetIndex(row);
				int last = groupModel.GetIndex(row2);
				if (first >= 0 && last >= 0)
					return m_parent.Worksheet.Rows[first, last];
				return m_parent.Worksheet.Rows[row, row2];
			}
			return m_parent.Worksheet.Rows[row, row2];
		}

		/// <summary>
		/// Callers pass a view row. Column header, footer and corner blocks use it unchanged as the
		/// model row, while the data area and row header convert it through the sheet. The result
		/// is stored in modelrow even when it is out of range, and true comes back only for 0 &lt;=
		/// modelrow &lt; RowCount. The default row always returns false and leaves modelrow
		/// unchanged, which is why callers test isDefaultRow first.
		/// </summary>
		internal bool TryMapToModelRow(int modelRow)
		{
			if(!isDefaultRow)
			{
				ISheetDataModel dm = GetSheetDataModel();
				if (isColHeader || isFooter || isSheetCorner)
					modelrow = modelRow;
				else
					modelrow = m_parent.GetModelRowFromViewRow(modelRow);
				if(dm != null && 0 <= modelrow && modelrow < dm.RowCount)
					return true;
			}
			return false;
		}
		#endregion End IRange

		#region StyleInfo

		/// <summary>
		/// Clears _si and fills it with the direct style stored for modelrow, where column -1 means
		/// the whole row. modelrow must already hold the mapped row, or -1 for the default row.
		/// </summary>
		void ModelGetDirectInfo() 
		{
			ISheetStyleModel style = GetStyleModel();
			_si.Reset();
			style.GetDirectInfo(modelrow, -1, _si);
		}
		
		/// <summary>
		/// Writes _si back to modelrow, but skips the write when _si is empty and the row has no
		/// direct style yet, so nothing is stored for a row that had none. An existing entry is
		/// overwritten even when _si is empty.
		/// </summary>
		void ModelSetDirectInfo() 
		{
			ISheetStyleModel style = GetStyleModel();
			if(!_si.IsEmpty || style.GetDirectInfo(modelrow, -1, null) != null)
				style.SetDirectInfo(modelrow, -1, _si);
		}
		#endregion

		/// <summary>
		/// Gets the <see cref="SheetView"/> containing this <see cref="Row"/>.
		/// </summary>
		internal SheetView OwnerSheet
		{
			get { return m_parent; }
		}

		/// <summary>
		/// Workbook implementation that holds the shared style table; the ids returned by
		/// GetModelStyle index into it.
		/// </summary>
		private SpreadWorkbookImpl SheetStyle
		{
			get { return m_parent.Worksheet.WorkbookImpl; }
		}

		/// <summary>
		/// Returns the style id stored for modelrow, or int.MinValue when no branch finds one. In a
		/// mapped group model with a real row, MapGroupIndex converts the row held in modelrow2,
		/// and a negative result leaves int.MinValue. Sub-default style models are read directly.
		/// </summary>
		private int GetModelStyle()
		{
			int styleId = int.MinValue;
			ISheetStyleModel style = GetStyleModel();
			WorksheetStyleModel worksheetStyle = style as WorksheetStyleModel;
			modelrow2 = modelrow;
			if (inGroupModel)
			{
				GroupStyleModel groupStyle = (GroupStyleModel)style;
				worksheetStyle = groupStyle.Target as WorksheetStyleModel;
				if (modelrow <= -1 || !groupStyle.IsMapped())
				{
					styleId = worksheetStyle.GetStyleId(modelrow2, -1);
				}
				else
				{
					int column = 0;
					m_parent.Worksheet.MapGroupIndex(ref modelrow2, ref column, groupStyle);
					if (modelrow2 >= 0)
						styleId = worksheetStyle.GetStyleId(modelrow2, -1);
				}
			}
			else if (worksheetStyle != null)
			{
				styleId = worksheetStyle.GetStyleId(modelrow2, -1);
			}
			else if (style is SubDefaultSheetStyleModel subStyle)
			{
				styleId = subStyle.GetStyleId(modelrow2, -1);
			}
			return styleId;
		}

		/// <summary>
		/// Stores formatter in the number-format extend data of style id i; i is a style id, not a
		/// row. Nothing happens when the stored formatter is already the same object. Existing
		/// extend data is cloned rather than changed, so the entry under i stays as it was.
		/// </summary>
		private void SetFormatter(int i, FarPoint.Win.Spread.CellType.IFormatter formatter)
		{
			FarPoint.Win.Spread.CellType.IFormatter formatter1 = null;
			
			ISpreadWinNumberFormatExtendData nfExtendData;
			if (SheetStyle.TryGetNumberFormatExtendData(i, out nfExtendData) && nfExtendData is NumberFormatExtendData apNfed)
			{
				formatter1 = apNfed.Formatter;
			}
            if (formatter1 != formatter)
            {
                NumberFormatExtendData aped;
                if (nfExtendData != null)
                    aped = nfExtendData.Clone() as NumberFormatExtendData;
                else
                    aped = new NumberFormatExtendData();
                aped.Formatter = formatter;
                this.m_parent.Worksheet.ApplyStyleId(this.modelrow, -1, i, SheetStyle.SetFormatter(i, aped, false), GetStyleModel(), inGroupModel, StyleFlags.Formatter, false, false, true);
			}
		}

		/// <summary>
		/// Gets the index of the first row.
		/// </summary>
		[Browsable(false)]
		public int Index
		{
			get { return viewrow; }
		}

		/// <summary>
		/// Gets the index of the last row.
		/// </summary>
		[Browsable(false)]
		public int Index2
		{
			get { return viewrow2; }
		}

		/// <summary>
		/// Gets or sets the description of a row.
		/// </summary>
		[DefaultValue(null)]
		[Browsable(true)]
		[FpDescription("Row.ErrorText")]
		public string ErrorText
		{
			get
			{
				return RowErrorText;
			}
			set
			{
				RowErrorText = value;
			}
		}

		/// <summary>
		/// Reads the error text of the first row. The setter writes every mapped row and skips rows
		/// that already hold the same text. A data model without IErrorTextSupport returns null and
		/// ignores writes.
		/// </summary>
		internal virtual string RowErrorText
		{
			get
			{

				if (isDefaultRow || this.TryMapToModelRow(viewrow))
				{
					if (GetSheetDataModel() is IErrorTextSupport errorTextModel)
						return errorTextModel.GetRowErrorText(modelrow);
				}
				return null;
			}
			set
			{
				if (GetSheetDataModel() is IErrorTextSupport errorTextModel)
				{
					for (int i = viewrow; i <= viewrow2; i++)
					{
						if (isDefaultRow || this.TryMapToModelRow(i))
						{
							if (errorTextModel.GetRowErrorText(modelrow) != value)
								errorTextModel.SetRowErrorText(modelrow, value);
						}
					}
				}
			}
		}

        /// <summary>
        /// Clears the error text by storing null for each mapped row; models without
        /// IErrorTextSupport are left alone.
        /// </summary>
        internal void ResetErrorText()
        {
			if (GetSheetDataModel() is IErrorTextSupport errorTextModel)
			{
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || this.TryMapToModelRow(i))
					{
						errorTextModel.SetRowErrorText(modelrow, null);
					}
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the user-definable data for the row.
		/// <seealso cref="FarPoint.Win.Spread.Row"/></summary>
		[TypeConverter(typeof(StringConverter))]
		[DefaultValue(null)]
		[FpDescription("Row.Tag")]
		public object Tag
		{
			get
			{
				return TagValue;
			}
			set
			{
				TagValue = value;
			}
		}

		/// <summary>
		/// Tags are kept on the axis model per model row. The getter reads the first row, and the
		/// setter stores the same object for every mapped row.
		/// </summary>
		internal virtual object TagValue
		{
			get
			{
				if (isDefaultRow || TryMapToModelRow(viewrow))
				{
					ISheetAxisModel axisModel = GetSheetAxisModel();
					if (axisModel != null)
						return axisModel.GetTag(modelrow);
				}
				return null;
			}
			set
			{
				ISheetAxisModel axisModel = GetSheetAxisModel();
				if (axisModel != null)
				{
					for (int i = viewrow; i <= viewrow2; i++)
						if (isDefaultRow || TryMapToModelRow(i))
							axisModel.SetTag(modelrow, value);
				}
			}
		}


		/// <summary>
		/// Gets or sets the formula for this row.
		/// </summary>
		[DefaultValue("")]
		[FpDescription("Row.Formula")]
		[Editor(typeof(FormulaEditor2), typeof(System.Drawing.Design.UITypeEditor))]
		public string Formula
		{
			get
			{
				return FormulaText;
			}
			set
			{
				FormulaText = value;
			}
		}

		/// <summary>
		/// The getter reads the formula at the model row mapped from viewrow. An empty string
		/// stands for no formula or no expression support.
		/// </summary>
		internal virtual string FormulaText
		{
			get
			{
				ISheetDataModel dm = GetSheetDataModel();
				if (dm != null && dm is IExpressionSupport && TryMapToModelRow(viewrow))
				{
					string s = ((IExpressionSupport)dm).GetFormula(modelrow, -1);
					if (s != null)
						return s;
				}
				return string.Empty;
			}
			// The setter takes one of three routes depending on the data model. In each one, the
			// first view row must map to a model row or nothing is written.
			set
			{
				ISheetDataModel dm = GetSheetDataModel();
				if (dm != null && dm is IExpressionSupport && TryMapToModelRow(viewrow) && TryMapToModelRow(viewrow))
				{
					bool recalc = m_parent.CanSaveAsExcel(ExcelSaveFlags.NoFlagsSet);
					// A worksheet data model takes the whole view range in one SetFormula call
					// when the sheet can be saved as Excel with no flags and has neither column
					// mapping nor horizontal grid lines. If the range test below fails, nothing is
					// written. If any of the other conditions fails, the general route is taken.
					if (dm is WorksheetDataModel wdm && recalc && !m_parent.HasColumnMapping && !m_parent.HasHorizontalGridLines)
					{
						if (viewrow >= 0 && viewrow2 <= wdm.RowCount)
							wdm.SetFormula(viewrow, -1, viewrow2, -1, value, true, false, true);
					}
					else if (dm is SubDefaultSheetDataModel)
					{
						// A SubDefaultSheetDataModel also takes the view range in one call, with
						// the same bounds test.
						if (viewrow >= 0 && viewrow2 <= dm.RowCount)
							((SubDefaultSheetDataModel)dm).SetFormula(viewrow, -1, viewrow2, -1, value);
					}
					else
					{
						// General route: the formula is parsed once at the first model row, and
						// every further mapped row receives that same parsed Expression object
						// instead of being parsed again.
						DefaultSheetDataModel ddm = dm as DefaultSheetDataModel;
                        bool forceCalc = false, old = false, old2 = false;
    					if (ddm != null)
                        {
                            // Captured before any change: whether to recalculate at the end, and
                            // the two flags the finally block restores. IsDirty is forced to true
                            // while the formulas are written.
                            forceCalc = ddm.CalcSettingsStore.AutoCalculate;
                            old = ddm.SuspendFireChanged;
                            old2 = ddm.CalcSettingsStore.IsDirty;
							ddm.CalcSettingsStore.IsDirty = true;
						}
                        // The finally block restores both suspend flags to their earlier values
                        // even if parsing throws. It then recalculates once when automatic
                        // calculation is on.
                        try
                        {
                            if (ddm != null)
                                ddm.SuspendFireChanged = true;

                            ((IExpressionSupport)dm).SetFormula(modelrow, -1, value);
                            FarPoint.CalcEngine.Expression highexp = ((IExpressionSupport)dm).GetExpression(modelrow, -1);

                            for (int i = viewrow + 1; i <= viewrow2; i++)
                            {
                                if (TryMapToModelRow(i))
                                    ((IExpressionSupport)dm).SetExpression(modelrow, -1, highexp);
                            }
                        }
                        finally
                        {
                            if (ddm != null)
                            {
                                ddm.SuspendFireChanged = old;
                                ddm.CalcSettingsStore.IsDirty = old2;

                                if (forceCalc)
                                    ddm.CalcSettingsStore.Recalculate2();
                            }
                        }
					}
				}
			}
		}		

		/// <summary>
		/// Gets or sets the text to use for the row label.
		/// </summary>
		[FpDescription("Row.Label")]
		[Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, version=2.0.0.0, culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public string Label
		{
			get
			{
				return LabelText;
			}
			set
			{
				LabelText = value;
			}
		}

		internal virtual string LabelText
		{
			get
			{
				// The label is read from the first view row, in the row-header column given by
				// AutoTextIndex. An index outside 0 to ColumnCount - 1 falls back to the last
				// column, so with 3 columns an index of 5 reads column 2. The default row, column
				// header, corner and footer return null.
				if(!isColHeader && TryMapToModelRow(viewrow) && !isSheetCorner && !isFooter)
				{
					int index = m_parent.RowHeader.AutoTextIndex;
					if(index < 0 || index >= m_parent.RowHeaderDataModel.ColumnCount)
						index = m_parent.RowHeaderDataModel.ColumnCount -1;
					return m_parent.GetRowLabel(viewrow, index);
				}
				return null;
			}
			set
			{
				// The setter uses the same column choice, writes every mapped row and stores null
				// in place of an empty string. The default row is skipped because TryMapToModelRow
				// rejects it.
				if(!isColHeader && !isSheetCorner && !isFooter)
				{
					int index = m_parent.RowHeader.AutoTextIndex;
					if(index < 0 || index >= m_parent.RowHeaderDataModel.ColumnCount)
						index = m_parent.RowHeaderDataModel.ColumnCount -1;
					for (int i = viewrow; i <= viewrow2; i++)
					{
						if (TryMapToModelRow(i))
							m_parent.SetRowLabel(i, index, value != null && value.Length > 0 ? value : null);
					}
				}
			}
		}

		/// <summary>
		/// Gets parent of the current row.
		/// </summary>
		[Browsable(false)] 
		public Rows Parent
		{
			// Returns the rows collection of the block's area; the ShouldSerialize methods compare
			// against its Default row.
			get
			{
				if (isRowHeader)
				{
					return m_parent.RowHeader.Rows;
				}
				if (isColHeader)
				{
					return m_parent.ColumnHeader.Rows;
				}
				if (isSheetCorner)
				{
					return m_parent.SheetCorner.Rows;
				}
				if (isFooter)
				{
					return m_parent.ColumnFooter.Rows;
				}
				return m_parent.Rows;
			}

		}

	    #region axis model
		/// <summary>
		/// Gets or sets the row height.
		/// </summary>
		[FpDescription("Row.Height")]
		public float Height
		{
			get
			{
				return HeightValue;
			}
			set
			{
				HeightValue = value;
			}
		}

		internal virtual float HeightValue
		{
			// Returns the axis size of the first row, or 0 when the row does not map or the area
			// has no axis model.
			get
			{
				if (isDefaultRow || TryMapToModelRow(viewrow))
				{
					ISheetAxisModel axisModel = GetSheetAxisModel();
					if (axisModel != null)
						return axisModel.GetSize(modelrow);
				}
				return 0;
			}
			set
			{
                // Convert.ToInt32 rounds to the nearest integer with halves to even, so 20.6
                // becomes 21 and 20.5 becomes 20. The range check applies to the rounded value,
                // and anything outside -1 to 9999999 throws before any row changes.
                int intValue = Convert.ToInt32(value);
				if (intValue < -1 || intValue > 9999999)
					throw new ArgumentOutOfRangeException("value", value, SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowHeight"));

				ISheetAxisModel axisModel = GetSheetAxisModel();
				if (axisModel != null)
				{
					for (int i = viewrow; i <= viewrow2; i++)
					{
						if (isDefaultRow || TryMapToModelRow(i))
						{
                            // -1 clears the explicit height, so the row returns to the axis
                            // default.
                            if (intValue == -1)
                                axisModel.ResetProperty(modelrow, SheetAxisProperty.Size);
                            else
                            {
								int oldSize = axisModel.GetSize(modelrow);
                                float oldValue = oldSize;
                                // On a WorksheetAxisModel the size is written only when it differs
                                // from the stored whole-number size. Outside loading, the row is
                                // then shown for a positive height and hidden for a height of 0.
                                if (axisModel is WorksheetAxisModel wam)
                                {
                                    if (oldValue != value)
                                        SetAxisSizeInternal(wam, modelrow, intValue);
                                    if (!m_parent.isLoading)
                                        wam.SetVisible(modelrow, intValue > 0);
                                }
                                else
								    axisModel.SetSize(modelrow, intValue);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Override point for the size write that the Height setter uses on worksheet axis models.
		/// </summary>
		internal virtual void SetAxisSizeInternal(WorksheetAxisModel wam, int modelrow, int intValue)
		{
			wam.SetSizeInternal(modelrow, intValue, false, true, false);
		}

		/// <summary>
		/// Gets or sets whether the row height can be modified by dragging in the row header a row header should also be present.
		/// </summary>
		[FpDescription("Row.Resizable")]
		public bool Resizable
		{
			get
			{
				return ResizableValue;
			}
			set
			{
				ResizableValue = value;
			}
		}

		internal virtual bool ResizableValue
		{
			get
			{
				// Returns false when the first row does not map or the area has no axis model; the
				// setter writes every mapped row.
				if (isDefaultRow || TryMapToModelRow(viewrow))
				{
					ISheetAxisModel axisModel = GetSheetAxisModel();
					if (axisModel != null)
						return axisModel.GetResizable(modelrow);
				}
				return false;
			}
			set
			{
				ISheetAxisModel axisModel = GetSheetAxisModel();
				if (axisModel != null)
				{
					for (int i = viewrow; i <= viewrow2; i++)
						if (isDefaultRow || TryMapToModelRow(i))
							axisModel.SetResizable(modelrow, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the row is visible.
		/// </summary>
		[FpDescription("Row.Visible")]
		public bool Visible
		{
			get 
			{
				return VisibleValue;
			}
			set 
			{
				VisibleValue = value;
			}
		}

		internal virtual bool VisibleValue
		{
			get
			{
				// Returns false when the first row does not map or the area has no axis model.
				if (isDefaultRow || TryMapToModelRow(viewrow))
				{
					ISheetAxisModel axisModel = GetSheetAxisModel();
					if (axisModel != null)
						return axisModel.GetVisible(modelrow);
				}
				return false;
			}
			set
			{
				ISheetAxisModel axisModel = GetSheetAxisModel();
				if (axisModel != null)
				{
					// Drawing is suspended, and so is the layout of each view's owning control
					// that is not already suspended, so layout waits until every row has been
					// changed.
					bool cacheDrawing = m_parent.DrawingContainer.suspend;
					bool resumeLayout = false;
					try
					{
						m_parent.DrawingContainer.suspend = true;
						for (int file = 0; file < m_parent.SpreadViews.Count; file++)
						{
							if (m_parent.SpreadViews[file] is SpreadView)
							{
								SpreadView v = (SpreadView)m_parent.SpreadViews[file];
								RalraNo p = v.Owner;
								if (p != null && !((SpreadView)m_parent.SpreadViews[file]).LayoutSuspended)
								{
									p.SuspendLayout();
									resumeLayout = true;
								}
							}
						}
						for (int i = viewrow; i <= viewrow2; i++)
						{
							if (isDefaultRow || TryMapToModelRow(i))
								axisModel.SetVisible(modelrow, value);
						}
					}
					finally
					{
						// The finally block runs even if SetVisible throws. It first restores the
						// drawing container's earlier suspend state. Then, if any owner was
						// suspended here, it resumes layout on every SpreadView owner, and last it
						// refreshes the shapes collection.
						m_parent.DrawingContainer.suspend = cacheDrawing;
						if (resumeLayout)
						{
							for (int file = 0; file < m_parent.SpreadViews.Count; file++)
							{
								if (m_parent.SpreadViews[file] is SpreadView)
								{
									RalraNo p = ((SpreadView)m_parent.SpreadViews[file]).Owner;
									if (p != null)
									{
										p.ResumeLayout();
									}
								}
							}
						}

						m_parent.DrawingContainer.UpdateShapesCollection(null);

					}
				}
			}
		}
		#endregion
		
		/// <summary>
		/// Gets or sets the style for this row.
		/// </summary>
		[TypeConverter(typeof(StyleNameConverter))]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[FpDescription("Row.StyleName")]
		public string StyleName 
		{
			get
			{
				return StyleNameValue;
			}
			set
			{
				StyleNameValue = value;
			}
		}

		internal virtual string StyleNameValue
		{
			get
			{
				// Reads the direct named style of the first row. An empty string means no name, or
				// a style model without named-style support.
				ISheetStyleModel style = GetStyleModel();
				if (isDefaultRow || TryMapToModelRow(viewrow))
				{
					if (style is INamedStyleSupport)
						return ((INamedStyleSupport)style).GetDirectName(modelrow, -1);
				}
				return string.Empty;
			}
			set
			{
				ISheetStyleModel style = GetStyleModel();
				if (style is INamedStyleSupport)
				{
					for (int i = viewrow; i <= viewrow2; i++)
					{
						// For the default row the name goes to the sheet's DefaultStyleName rather
						// than to a row entry.
						if (isDefaultRow)
						{
                            m_parent.DefaultStyleName = value;
						}
						else if (TryMapToModelRow(i))
						{
							((INamedStyleSupport)style).SetDirectName(modelrow, -1, value);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the parent style for this row.
		/// </summary>
		[TypeConverter(typeof(ParentStyleNameConverter))]
		[FpDescription("Row.ParentStyleName")]
		public string ParentStyleName
		{
			get
			{
				return ParentStyleValue;
			}
			set
			{
				ParentStyleValue = value;
			}
		}

		internal virtual string ParentStyleValue
		{
			get
			{
				// Style-mapped rows read the parent name from the extend data of the row's style
				// id, with an empty string when none is set. Other rows read the direct StyleInfo.
				if(isDefaultRow || TryMapToModelRow(viewrow))
				{
					if (isStyleMapped)
					{
						if (SheetStyle.TryGetExtendData(GetModelStyle(), out var so) &&
						    so is StyleExtendData cni && cni.HasParent())
                        {
							return cni.Parent;
                        }
						return String.Empty;
					}
					ModelGetDirectInfo();
				}
				return _si.Parent;
			}
			set
			{
				// Setter paths shared by the extend-data properties below. With legacy styles,
				// each mapped row's extend data is cloned or created, changed, and applied under a
				// new style id when the value differs. Otherwise a single StyleExtendModifier
				// carries the value and its flag.
				if (isStyleMapped)
				{
					if (legacyStyle)
					{
						StyleExtendData cni;
						for (int row = viewrow; row <= viewrow2; row++)
						{
							if (isDefaultRow || TryMapToModelRow(row))
							{
								var idx = GetModelStyle();
								if (SheetStyle.TryGetExtendData(idx, out var so))
								{
									cni = (StyleExtendData) so;
									if (!cni.HasParent() || cni.Parent != value)
									{
										cni = (StyleExtendData) cni.CloneInternal();
										cni.Parent = value;
										m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.ParentStyleName, false, false, true);
									}
								}
								else
								{
									cni = new StyleExtendData();
									cni.Parent = value;
									m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.ParentStyleName, false, false, true);
								}
							}
						}
					}
					else
					{
						StyleExtendData cni = new StyleExtendData();
						cni.Parent = value;
						StyleExtendModifier so = new StyleExtendModifier(cni, StyleFlags.ParentStyleName);
						// With view indexes, each row is applied at the model index that
						// TryMapToModelRow gives. Without them, one call covers the view range.
						if (m_parent.HasViewIndexes)
						{
							GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
							for (int row = viewrow; row <= viewrow2; row++)
							{
								if (isDefaultRow || TryMapToModelRow(row))
								{
									ws.ApplyStyleExtend(modelrow, -1, modelrow, -1, so);
								}
							}
						}
						else
						{
							GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
							ws.ApplyStyleExtend(viewrow, -1, viewrow2, -1, so);
						}
					}
				}
				else
				{
					for (int row = viewrow; row <= viewrow2; row++)
					{
						if (isDefaultRow || TryMapToModelRow(row))
						{
							ModelGetDirectInfo();
							_si.Parent = value;
							ModelSetDirectInfo();
						}
					}
				}
			}
		}


		/// <summary>
		/// Gets or sets the color of the note indicator.
		/// </summary>
		[FpDescription("Row.NoteIndicatorColor")]
		public System.Drawing.Color NoteIndicatorColor
		{
			get
			{
				return NoteIndicatorColorValue;
			}
			set
			{
				NoteIndicatorColorValue = value;
			}
		}

		internal virtual System.Drawing.Color NoteIndicatorColorValue
		{
			get
			{
				if(isDefaultRow || TryMapToModelRow(viewrow))
				{
					if (isStyleMapped)
					{
						// When the style id's extend data has no note indicator color, the
						// StyleExtendData default is returned rather than the direct StyleInfo
						// value.
						if (SheetStyle.TryGetExtendData(GetModelStyle(), out var so) &&
						    so is StyleExtendData cni && cni.HasNoteIndicatorColor())
                        {
							return cni.NoteIndicatorColor;
                        }
						return StyleExtendData.DefaultNoteIndicatorColor;
					}
					ModelGetDirectInfo();
				}
				return _si.NoteIndicatorColor;
			}
			set
			{
				if(isStyleMapped)
				{
					if(legacyStyle)
					{
						StyleExtendData cni;
						for(int row= viewrow; row <= viewrow2; row++)
						{
							if(isDefaultRow || TryMapToModelRow(row))
							{
								var idx = GetModelStyle();
								if (SheetStyle.TryGetExtendData(idx, out var so))
								{
									cni = (StyleExtendData) so;
									// Skips the id change when the stored color already equals
									// value, so an unchanged row keeps its style id.
									if (!cni.HasNoteIndicatorColor() || cni.NoteIndicatorColor != value)
									{
										cni = (StyleExtendData) cni.CloneInternal();
										cni.NoteIndicatorColor = value;
										m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.NoteIndicatorColor, false, false, true);
									}
								}
								else
								{
									cni = new StyleExtendData();
									cni.NoteIndicatorColor = value;
									m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.NoteIndicatorColor, false, false, true);
								}
							}
						}
					}
					else
					{
						StyleExtendData cni = new StyleExtendData();
						cni.NoteIndicatorColor = value;
						StyleExtendModifier so = new StyleExtendModifier(cni, StyleFlags.NoteIndicatorColor);
						if(m_parent.HasViewIndexes)
						{
							GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
							for(int row= viewrow; row <= viewrow2; row++)
							{
								if(isDefaultRow || TryMapToModelRow(row))
								{
									ws.ApplyStyleExtend(modelrow, -1, modelrow, -1, so);
								}
							}
						}
						else
						{
							GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
							ws.ApplyStyleExtend(viewrow, -1, viewrow2, -1, so);
						}
					}
				}
				else
				{
					for(int row= viewrow; row <= viewrow2; row++)
					{
						if(isDefaultRow || TryMapToModelRow(row))
						{
							ModelGetDirectInfo();
							_si.NoteIndicatorColor = value;
							ModelSetDirectInfo();
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the size of the note indicator.
		/// </summary>
		[FpDescription("Row.NoteIndicatorSize")]
		[TypeConverter(typeof(NoteIndicatorSizeConverter))]
		public System.Drawing.Size NoteIndicatorSize
		{
			get
			{
				return NoteIndicatorSizeValue;
			}
			set
			{
				NoteIndicatorSizeValue = value;
			}
		}

		internal virtual System.Drawing.Size NoteIndicatorSizeValue
		{
			get
			{
				if(isDefaultRow || TryMapToModelRow(viewrow))
				{
					if (isStyleMapped)
					{
						// Same lookup for the indicator size, falling back to the StyleExtendData
						// default.
						if (SheetStyle.TryGetExtendData(GetModelStyle(), out var so) &&
						    so is StyleExtendData cni && cni.HasNoteIndicatorSize())
						{
							return cni.NoteIndicatorSize;
						}
						return StyleExtendData.DefaultNoteIndicatorSize;
					}
					ModelGetDirectInfo();
				}
				return _si.NoteIndicatorSize;
			}
			set
			{
				System.Drawing.Size s = value;
				// Width and height must each lie in 0 to 9999999; anything else throws before any
				// row changes.
				if (s.Width < 0 || s.Width > 9999999 || s.Height < 0 || s.Height > 9999999)
					throw new ArgumentOutOfRangeException("value", value, SpreadResources.ResourceStrings2.GetString("RalraNo.NoteIndicatorSize.InvalidHeightAndWidth"));
				if (isStyleMapped)
				{
					if (legacyStyle)
					{
						StyleExtendData cni;
                        for (int row = viewrow; row <= viewrow2; row++)
                        {
							if (isDefaultRow || TryMapToModelRow(row))
							{
								var idx = GetModelStyle();
								if (SheetStyle.TryGetExtendData(idx, out var so))
								{
									cni = (StyleExtendData) so;
									if (!cni.HasNoteIndicatorSize() || cni.NoteIndicatorSize != value)
									{
										cni = (StyleExtendData) cni.CloneInternal();
										cni.NoteIndicatorSize = value;
										m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.NoteIndicatorSize, false, false, true);
									}
								}
								else
								{
									cni = new StyleExtendData();
									cni.NoteIndicatorSize = value;
									m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.NoteIndicatorSize, false, false, true);
								}
							}
						}
					}
					else
					{
						StyleExtendData cni = new StyleExtendData();
						cni.NoteIndicatorSize = value;
						StyleExtendModifier so = new StyleExtendModifier(cni, StyleFlags.NoteIndicatorSize);
						if (m_parent.HasViewIndexes)
						{
							GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
							for (int row = viewrow; row <= viewrow2; row++)
							{
								if (isDefaultRow || TryMapToModelRow(row))
								{
									ws.ApplyStyleExtend(modelrow, -1, modelrow, -1, so);
								}
							}
						}
						else
						{
							GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
							ws.ApplyStyleExtend(viewrow, -1, viewrow2, -1, so);
						}
					}
				}
				else
				{
					for (int row = viewrow; row <= viewrow2; row++)
					{
						if (isDefaultRow || TryMapToModelRow(row))
						{
							ModelGetDirectInfo();
							_si.NoteIndicatorSize = value;
							ModelSetDirectInfo();
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the note indicator position.
		/// </summary>
		[FpDescription("Row.NoteIndicatorPosition")]
		public NoteIndicatorPosition NoteIndicatorPosition
		{
			get
			{
				return NoteIndicatorPositionValue;
			}
			set
			{
				NoteIndicatorPositionValue = value;
			}
		}

		internal virtual NoteIndicatorPosition NoteIndicatorPositionValue
		{
			get
			{
				if(isDefaultRow || TryMapToModelRow(viewrow))
				{
					if (isStyleMapped)
					{
						// Same lookup for the indicator position, falling back to the
						// StyleExtendData default.
						if (SheetStyle.TryGetExtendData(GetModelStyle(), out var so) &&
						    so is StyleExtendData cni && cni.HasNoteIndicatorPosition())
						{
							return cni.NoteIndicatorPosition;
						}
						return StyleExtendData.DefaultNoteIndicatorPosition;
					}
					ModelGetDirectInfo();
				}
				return _si.NoteIndicatorPosition;
			}
			set
			{
				if (isStyleMapped)
				{
					if (legacyStyle)
					{
						for (int row = viewrow; row <= viewrow2; row++)
						{
							if (isDefaultRow || TryMapToModelRow(row))
							{
								var idx = GetModelStyle();
								if (SheetStyle.TryGetExtendData(idx, out var so))
								{
									var cni = (StyleExtendData) so;
									if (!cni.HasNoteIndicatorPosition() || cni.NoteIndicatorPosition != value)
									{
										cni = (StyleExtendData) cni.CloneInternal();
										cni.NoteIndicatorPosition = value;
										m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.NoteIndicatorPosition, false, false, true);
									}
								}
								else
								{
									var cni = new StyleExtendData();
									cni.NoteIndicatorPosition = value;
									m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.NoteIndicatorPosition, false, false, true);
								}
							}
						}
					}
					else
					{
						// Only data-area blocks invalidate their sheet range after the modifier is
						// applied. The notes container is repainted after every path.
						var collapsing = !isRowHeader && !isColHeader && !isFooter;
						StyleExtendData cni = new StyleExtendData();
						cni.NoteIndicatorPosition = value;
						StyleExtendModifier so = new StyleExtendModifier(cni, StyleFlags.NoteIndicatorPosition);
						if (m_parent.HasViewIndexes)
						{
							GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
							for (int row = viewrow; row <= viewrow2; row++)
							{
								if (isDefaultRow || TryMapToModelRow(row))
								{
									ws.ApplyStyleExtend(modelrow, -1, modelrow, -1, so);
									if (collapsing)
                                        Cell.InvalidateSheetRange(modelrow, -1, modelrow, -1, m_parent);
                                }
							}
						}
						else
						{
							GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
							ws.ApplyStyleExtend(viewrow, -1, viewrow2, -1, so);
                            if (collapsing)
                                Cell.InvalidateSheetRange(viewrow, -1, viewrow2 - viewrow + 1, -1, m_parent);
						}
					}
				}
				else
				{
					for (int row = viewrow; row <= viewrow2; row++)
					{
						if (isDefaultRow || TryMapToModelRow(row))
						{
							ModelGetDirectInfo();
							_si.NoteIndicatorPosition = value;
							ModelSetDirectInfo();
						}
					}
				}
				InvalidateNoteIndicators();
            }
		}

        /// <summary>
        /// Repaints the control that hosts notes, but only when the sheet has a notes container
        /// that holds at least one object and has a parent.
        /// </summary>
        void InvalidateNoteIndicators()
        {
            if ((m_parent != null) && (m_parent.NotesContainer != null) && (m_parent.NotesContainer.ContainedObjects != null) && (m_parent.NotesContainer.ContainedObjects.Count > 0) && (m_parent.NotesContainer.Parent != null))
            {
                m_parent.NotesContainer.Parent.Invalidate();
            }
        }

		/// <summary>
		/// Gets or sets a value that determines whether a row can receive input focus.
		/// </summary>
		[Browsable(true)]
		[FpDescription("Row.CanFocus")]
		public bool CanFocus
		{
			get
			{
				return CanFocusValue;
			}
			set
			{
				CanFocusValue = value;
			}
		}

		internal virtual bool CanFocusValue
		{
			get
			{
				if(isDefaultRow || TryMapToModelRow(viewrow))
				{
					if (isStyleMapped)
					{
						// Returns the StyleExtendData default when the style id's extend data does
						// not set CanFocus.
						if (SheetStyle.TryGetExtendData(GetModelStyle(), out var so) &&
						    so is StyleExtendData cni && cni.HasCanFocus())
						{
							return cni.CanFocus;
						}
						return StyleExtendData.DefaultCanFocus;
					}
					ModelGetDirectInfo();
				}
				return _si.CanFocus;
			}
			set
			{
				ISheetStyleModel style = GetStyleModel();
				if(isStyleMapped)
				{
					if(legacyStyle)
					{
						StyleExtendData cni;
						for(int row = viewrow; row <= viewrow2; row++)
						{
							if(isDefaultRow || TryMapToModelRow(row))
							{
								var idx = GetModelStyle();
								if (SheetStyle.TryGetExtendData(idx, out var so))
								{
									cni = (StyleExtendData) so;
									if (!cni.HasCanFocus() || cni.CanFocus != value)
									{
										cni = (StyleExtendData) cni.CloneInternal();
										cni.CanFocus = value;
										m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.CanFocus, false, false, true);
									}
								}
								else
								{
									cni = new StyleExtendData();
									cni.CanFocus = value;
									m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.CanFocus, false, false, true);
								}
							}
						}
					}
					else
					{
						StyleExtendData cni = new StyleExtendData();
						cni.CanFocus = value;
						StyleExtendModifier so = new StyleExtendModifier(cni, StyleFlags.CanFocus);
						if(m_parent.HasViewIndexes)
						{
							GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
							for(int row = viewrow; row <= viewrow2; row++)
							{
								if(isDefaultRow || TryMapToModelRow(row))
								{
									ws.ApplyStyleExtend(modelrow, -1, modelrow, -1, so);
								}
							}
						}
						else
						{
							GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
							ws.ApplyStyleExtend(viewrow, -1, viewrow2, -1, so);
						}
					}
				}
				else
				{
					for(int row = viewrow; row <= viewrow2; row++)
					{
						if(isDefaultRow || TryMapToModelRow(row))
						{
							ModelGetDirectInfo();
							_si.CanFocus = value;
							ModelSetDirectInfo();
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets a value indicating whether the user can give the focus to the row using the TAB key.
		/// </summary>
		[FpDescription("Row.TabStop")]
		public bool TabStop
		{
			get
			{
				return TabStopInternal;
			}
			set
			{
				TabStopInternal = value;
			}
		}

		internal virtual bool TabStopInternal
		{
			get
			{
				if(isDefaultRow || TryMapToModelRow(viewrow))
				{
					if (isStyleMapped)
					{
						// Returns the StyleExtendData default when the style id's extend data does
						// not set TabStop.
						if (SheetStyle.TryGetExtendData(GetModelStyle(), out var so) &&
						    so is StyleExtendData cni && cni.HasTabStop())
						{
							return cni.TabStop;
						}
						return StyleExtendData.DefaultTabStop;
					}
					ModelGetDirectInfo();
				}
				return _si.TabStop;
			}
			set
			{
				if(isStyleMapped)
				{
					if(legacyStyle)
					{
						StyleExtendData cni;
						for(int row = viewrow; row <= viewrow2; row++)
						{
							if(isDefaultRow || TryMapToModelRow(row))
							{
								var idx = GetModelStyle();
								if (SheetStyle.TryGetExtendData(idx, out var so))
								{
									cni = (StyleExtendData) so;
									if (!cni.HasTabStop() || cni.TabStop != value)
									{
										cni = (StyleExtendData) cni.CloneInternal();
										cni.TabStop = value;
										m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.TabStop, false, false, true);
									}
								}
								else
								{
									cni = new StyleExtendData();
									cni.TabStop = value;
									m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.TabStop, false, false, true);
								}
							}
						}
					}
					else
					{
						var cni = new StyleExtendData();
						cni.TabStop = value;
						var so = new StyleExtendModifier(cni, StyleFlags.TabStop);
						if (m_parent.HasViewIndexes)
						{
							GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
							for (int row = viewrow; row <= viewrow2; row++)
							{
								if(isDefaultRow || TryMapToModelRow(row))
								{
									ws.ApplyStyleExtend(modelrow, -1, modelrow, -1, so);
								}
							}
						}
						else
						{
							GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
							ws.ApplyStyleExtend(viewrow, -1, viewrow2, -1, so);
						}
					}
				}
				else
				{
					for (int row = viewrow; row <= viewrow2; row++)
					{
						if (isDefaultRow || TryMapToModelRow(row))
						{
							ModelGetDirectInfo();
							_si.TabStop = value;
							ModelSetDirectInfo();
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the visual styles for this row.
		/// </summary>
		[FpDescription("Row.VisualStyles")]
		public VisualStyles VisualStyles
		{
			get
			{
				return VisualStylesValue;
			}
			set
			{
				VisualStylesValue = value;
			}
		}

		internal virtual VisualStyles VisualStylesValue
		{
			get
			{
				if (isDefaultRow || TryMapToModelRow(viewrow))
				{
					if (isStyleMapped)
					{
						// Returns the StyleExtendData default when the style id's extend data does
						// not set VisualStyles.
						if (SheetStyle.TryGetExtendData(GetModelStyle(), out var so) &&
						    so is StyleExtendData cni && cni.HasVisualStyles())
						{
							return cni.VisualStyles;
						}
						return StyleExtendData.DefaultVisualStyles;
					}
					ModelGetDirectInfo();
				}
				return _si.VisualStyles;
			}
			set
			{
				if (isStyleMapped)
				{
					if (legacyStyle)
					{
						StyleExtendData cni;
						for (int row = viewrow; row <= viewrow2; row++)
						{
							if (isDefaultRow || TryMapToModelRow(row))
							{
								var idx = GetModelStyle();
								if (SheetStyle.TryGetExtendData(idx, out var so))
								{
									cni = (StyleExtendData) so;
									if (!cni.HasVisualStyles() || cni.VisualStyles != value)
									{
										cni = (StyleExtendData) cni.CloneInternal();
										cni.VisualStyles = value;
										m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.VisualStyles, false, false, true);
									}
								}
								else
								{
									cni = new StyleExtendData();
									cni.VisualStyles = value;
									m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.VisualStyles, false, false, true);
								}
							}
						}
					}
					else
					{
						StyleExtendData cni = new StyleExtendData();
						cni.VisualStyles = value;
						StyleExtendModifier so = new StyleExtendModifier(cni, StyleFlags.VisualStyles);
						if (m_parent.HasViewIndexes)
						{
							GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
							for (int row = viewrow; row <= viewrow2; row++)
							{
								if (isDefaultRow || TryMapToModelRow(row))
								{
									ws.ApplyStyleExtend(modelrow, -1, modelrow, -1, so);
								}
							}

						}
						else
						{
							GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
							ws.ApplyStyleExtend(viewrow, -1, viewrow2, -1, so);
						}
					}
				}
				else
				{
					for (int row = viewrow; row <= viewrow2; row++)
					{
						if (isDefaultRow || TryMapToModelRow(row))
						{
							ModelGetDirectInfo();
							_si.VisualStyles = value;
							ModelSetDirectInfo();
						}
					}
				}
			}
		}

		/// <summary>
		/// True only when the area's data model is a GroupDataModel and GetIndex returns a negative
		/// index for a. Style getters and setters then use the direct StyleInfo path instead of the
		/// style table.
		/// </summary>
		private bool SuspendedByScopeId(int a)
		{
			ISheetDataModel model = GetSheetDataModel();
			GroupDataModel groupModel = model as GroupDataModel;
			if (groupModel != null)
				return groupModel.GetIndex(a) < 0;
			return false;
		}

		/// <summary>
		/// Gets or sets the background color of the cell. This color fills the entire interior of the cell.
		/// </summary>
		[FpDescription("Row.BackColor")]
		public System.Drawing.Color BackColor
		{
			get
			{
				return BackColorValue;
            }
            set
            {
				BackColorValue = value;
			}
		}

		internal virtual System.Drawing.Color BackColorValue
		{
			get
			{
				if (isDefaultRow || TryMapToModelRow(viewrow))
				{
					// This group test uses the view row, whereas the other style getters pass
					// modelrow.
					if (isStyleMapped && !SuspendedByScopeId(viewrow))
					{
						if (legacyStyle && !SuspendedByScopeId(modelrow))
						{
							// Legacy styles read the color stored for the row's style id. Outside
							// legacy mode, the color is read from the range's interior and
							// converted to a drawing color.
							if (SheetStyle.TryGetBackColor(GetModelStyle(), out var bc))
							{
								return bc;
							}
						}
                        else
                        {
							return SCStyleExtensions.ToDrawingColor(GetRangeModelForFlattenedReadOnly(modelrow, modelrow).Interior.Color, SheetStyle);
						}
					}
					else
					{
						ModelGetDirectInfo();
					}
				}
				return _si.BackColor;
			}
			set
			{
				ISheetStyleModel style = GetStyleModel();
				if (isStyleMapped)
				{
					if (isDefaultRow || TryMapToModelRow(viewrow))
					{
						// Rows that a group data model cannot index fall through to the
						// direct-info loop at the end.
						if (!SuspendedByScopeId(modelrow))
						{
							if (legacyStyle)
							{
								for (int i = viewrow; i <= viewrow2; i++)
								{
									if (isDefaultRow || TryMapToModelRow(i))
									{
										var idx = GetModelStyle();
										m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetBackColor(idx, value, false), style, inGroupModel, StyleFlags.BackColor, false, false, true);
									}
								}
							}
							else
							{
								// An empty color clears the fill; any other color becomes a solid
								// pattern fill that carries value.
								GrapeCity.Spreadsheet.Fill fill = value.IsEmpty ? GrapeCity.Spreadsheet.Fill.NoFill : new GrapeCity.Spreadsheet.Fill(GrapeCity.Spreadsheet.PatternType.Solid, GrapeCity.Spreadsheet.Color.FromIndexedColor(56, 0d), SCStyleExtensions.ToColorData(value));
								if (m_parent.HasViewIndexes)
								{
									for (int i = viewrow; i <= viewrow2; i++)
									{
										if (isDefaultRow || TryMapToModelRow(i))
										{
											GetRangeModelForFlattenedReadOnly(modelrow, modelrow).Interior.ApplyInterior(fill);
											Cell.FireStyleChanged(style, inGroupModel, StyleFlags.BackColor, modelrow, -1, 1, 1, false);
										}
									}
								}
								else
								{
									GetRangeModelForFlattenedReadOnly(viewrow, viewrow2).Interior.ApplyInterior(fill);
									// FireStyleChanged receives the first view row and the row
									// count, with -1 for the columns, so listeners get one notice
									// for the block.
									Cell.FireStyleChanged(style, inGroupModel, StyleFlags.BackColor, viewrow, -1, viewrow2 - viewrow + 1, -1, false);
								}
							}
							// Returning here leaves the direct-info loop below to rows that are
							// not style-mapped, do not map, or fall outside the group index.
							return;
						}
					}
				}
				for (int i = viewrow; i <= viewrow2; i++)
				{
					if (isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.BackColor = value;
						ModelSetDirectInfo();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the background color of the locked cell.
		/// </summary>
		[FpDescription("Row.LockBackColor")]
		public System.Drawing.Color LockBackColor
		{
			get
			{
				return LockBackColorValue;
			}
			set
			{
				LockBackColorValue = value;
			}
		}

		internal virtual System.Drawing.Color LockBackColorValue
		{
			get
			{
				if(isDefaultRow || TryMapToModelRow(viewrow))
				{
					if (isStyleMapped)
					{
						// Returns the StyleExtendData default when the style id's extend data does
						// not set LockBackColor.
						if (SheetStyle.TryGetExtendData(GetModelStyle(), out var so) &&
						    so is StyleExtendData cni && cni.HasLockBackColor())
						{
							return cni.LockBackColor;
						}
						return StyleExtendData.DefaultLockBackColor;
					}
					ModelGetDirectInfo();
				}
				return _si.LockBackColor;
			}
			set
			{
				if (isStyleMapped)
				{
					var style = GetStyleModel();
					if (legacyStyle)
					{
						StyleExtendData cni;
						for (int i = viewrow; i <= viewrow2; i++)
						{
							if (isDefaultRow || TryMapToModelRow(i))
							{
								var idx = GetModelStyle();
								if (SheetStyle.TryGetExtendData(idx, out var so))
								{
									cni = (StyleExtendData) so;
									if (!cni.HasLockBackColor() || cni.LockBackColor != value)
									{
										cni = (StyleExtendData) cni.CloneInternal();
										cni.LockBackColor = value;
										m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), style, inGroupModel, StyleFlags.LockBackColor, false, false, true);
									}
								}
								else
								{
									cni = new StyleExtendData();
									cni.LockBackColor = value;
									m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), style, inGroupModel, StyleFlags.LockBackColor, false, false, true);
								}
							}
						}
					}
					else
					{
						StyleExtendData cni = new StyleExtendData();
						cni.LockBackColor = value;
						StyleExtendModifier so = new StyleExtendModifier(cni, StyleFlags.LockBackColor);
						if (m_parent.HasViewIndexes)
						{
							GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
							for (int i = viewrow; i <= viewrow2; i++)
							{
								if (isDefaultRow || TryMapToModelRow(i))
								{
									ws.ApplyStyleExtend(modelrow, -1, modelrow, -1, so);
									// Unlike ParentStyleName and the note indicator setters, the
									// lock-color and lock-font setters also raise FireStyleChanged
									// after each modifier is applied.
									Cell.FireStyleChanged(style, inGroupModel, StyleFlags.LockBackColor, modelrow, -1, 1, 1, false);
                                }
							}
						}
						else
						{
							GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
							ws.ApplyStyleExtend(viewrow, -1, viewrow2, -1, so);
							Cell.FireStyleChanged(style, inGroupModel, StyleFlags.LockBackColor, viewrow, -1, viewrow2 - viewrow + 1, -1, false);
						}
					}
				}
				else
				{
					for (int i = viewrow; i <= viewrow2; i++)
					{
						if (isDefaultRow || TryMapToModelRow(i))
						{
							ModelGetDirectInfo();
							_si.LockBackColor = value;
							ModelSetDirectInfo();
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the foreground color of the locked cell.
		/// </summary>
		[FpDescription("Row.LockForeColor")]
		public System.Drawing.Color LockForeColor
		{
			get
			{
				return LockForeColorValue;
			}
			set
			{
				LockForeColorValue = value;
			}
		}

		internal virtual System.Drawing.Color LockForeColorValue
		{
			get
			{
				if(isDefaultRow || TryMapToModelRow(viewrow))
				{
					if (isStyleMapped)
					{
						// Returns the StyleExtendData default when the style id's extend data does
						// not set LockForeColor.
						if (SheetStyle.TryGetExtendData(GetModelStyle(), out var so) &&
						    so is StyleExtendData cni && cni.HasLockForeColor())
						{
							return cni.LockForeColor;
						}
						return StyleExtendData.DefaultLockForeColor;
					}
					ModelGetDirectInfo();
				}
				return _si.LockForeColor;
			}
			set
			{
				if(isStyleMapped)
				{
					var style = GetStyleModel();
					if(legacyStyle)
					{
						StyleExtendData cni;
						for(int i = viewrow; i <= viewrow2; i++)
						{
							if(isDefaultRow || TryMapToModelRow(i))
							{
								var idx = GetModelStyle();
								if (SheetStyle.TryGetExtendData(idx, out var so))
								{
									cni = (StyleExtendData) so;
									if (!cni.HasLockForeColor() || cni.LockForeColor != value)
									{
										cni = (StyleExtendData) cni.CloneInternal();
										cni.LockForeColor = value;
										m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), style, inGroupModel, StyleFlags.LockForeColor, false, false, true);
									}
								}
								else
								{
									cni = new StyleExtendData();
									cni.LockForeColor = value;
									m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), style, inGroupModel, StyleFlags.LockForeColor, false, false, true);
								}
							}
						}
					}
					else
					{
						StyleExtendData cni = new StyleExtendData();
						cni.LockForeColor = value;
						StyleExtendModifier so = new StyleExtendModifier(cni, StyleFlags.LockForeColor);
						if(m_parent.HasViewIndexes)
						{
							GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
							for(int i = viewrow; i <= viewrow2; i++)
							{
								if(isDefaultRow || TryMapToModelRow(i))
								{
									ws.ApplyStyleExtend(modelrow, -1, modelrow, -1, so);
									Cell.FireStyleChanged(style, inGroupModel, StyleFlags.LockForeColor, modelrow, -1, 1, 1, false);
                                }
							}
						}
						else
						{
							GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
							ws.ApplyStyleExtend(viewrow, -1, viewrow2, -1, so);
							Cell.FireStyleChanged(style, inGroupModel, StyleFlags.LockForeColor, viewrow, -1, viewrow2 - viewrow + 1, -1, false);
						}
					}
				}
				else
				{
					for(int i = viewrow; i <= viewrow2; i++)
					{
						if(isDefaultRow || TryMapToModelRow(i))
						{
							ModelGetDirectInfo();
							_si.LockForeColor = value;
							ModelSetDirectInfo();
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Sets the font to use on a locked cell.
		/// </summary>
		[FpDescription("Row.LockFont")]
		public System.Drawing.Font LockFont
		{
			get
			{
				return LockFontValue;
			}
			set
			{
				LockFontValue = value;
			}
		}

		internal virtual System.Drawing.Font LockFontValue
		{
			get
			{
				if(isDefaultRow || TryMapToModelRow(viewrow))
				{
					if (isStyleMapped)
					{
						// Returns the StyleExtendData default when the style id's extend data does
						// not set LockFont.
						if (SheetStyle.TryGetExtendData(GetModelStyle(), out var so) &&
						    so is StyleExtendData cni && cni.HasLockFont())
						{
							return cni.LockFont;
						}
						return StyleExtendData.DefaultLockFont;
					}
					ModelGetDirectInfo();
				}
				return _si.LockFont;
			}
			set
			{
				if(isStyleMapped)
				{
					var style = GetStyleModel();
					if(legacyStyle)
					{
						StyleExtendData cni;
						for(int i = viewrow; i <= viewrow2; i++)
						{
							if(isDefaultRow || TryMapToModelRow(i))
							{
								var idx = GetModelStyle();
								if (SheetStyle.TryGetExtendData(idx, out var so))
								{
									cni = (StyleExtendData) so;
									if (!cni.HasLockFont() || cni.LockFont != value)
									{
										cni = (StyleExtendData) cni.CloneInternal();
										cni.LockFont = value;
										m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), style, inGroupModel, StyleFlags.LockFont, false, false, true);
									}
								}
								else
								{
									cni = new StyleExtendData();
									cni.LockFont = value;
									m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), style, inGroupModel, StyleFlags.LockFont, false, false, true);
								}
							}
						}
					}
					else
					{
						StyleExtendData cni = new StyleExtendData();
						cni.LockFont = value;
						StyleExtendModifier so = new StyleExtendModifier(cni, StyleFlags.LockFont);
						if(m_parent.HasViewIndexes)
						{
							GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
							for(int i = viewrow; i <= viewrow2; i++)
							{
								if(isDefaultRow || TryMapToModelRow(i))
								{
									ws.ApplyStyleExtend(modelrow, -1, modelrow, -1, so);
									Cell.FireStyleChanged(style, inGroupModel, StyleFlags.LockFont, modelrow, -1, 1, 1, false);
                                }
							}
						}
						else
						{
							GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
							ws.ApplyStyleExtend(viewrow, -1, viewrow2, -1, so);
							Cell.FireStyleChanged(style, inGroupModel, StyleFlags.LockFont, viewrow, -1, viewrow2 - viewrow + 1, -1, false);
						}
					}
				}
				else
				{
					for(int i = viewrow; i <= viewrow2; i++)
					{
						if(isDefaultRow || TryMapToModelRow(i))
						{
							ModelGetDirectInfo();
							_si.LockFont = value;
							ModelSetDirectInfo();
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the foreground color of the cell.
		/// </summary>
		[FpDescription("Row.ForeColor")]
		public System.Drawing.Color ForeColor
		{
			get
			{
				return ForeColorValue;
			}
			set
			{
				ForeColorValue = value;
			}
		}

		internal virtual System.Drawing.Color ForeColorValue
		{
			get
			{
				if(isDefaultRow || TryMapToModelRow(viewrow))
				{
					if (isStyleMapped && !SuspendedByScopeId(modelrow))
					{
						// Legacy styles read the fore color stored for the style id; outside
						// legacy mode, the color comes from the range's font.
						if (legacyStyle)
						{
							if (SheetStyle.TryGetForeColor(GetModelStyle(), out var fc))
							{
								return fc;
							}
						}
						else
						{
							return SheetStyle.ToDrawingColor(GetRangeModelForFlattenedReadOnly(modelrow, modelrow).Font);
						}
					}
					else
					{
						ModelGetDirectInfo();
					}
				}
				return _si.ForeColor;
			}
			set
			{
				if(isStyleMapped)
				{
					if(isDefaultRow || TryMapToModelRow(viewrow))
					{
						if (!SuspendedByScopeId(modelrow))
						{
							var style = GetStyleModel();
							if(legacyStyle)
							{
								for(int i = viewrow; i <= viewrow2; i++)
								{
									if(isDefaultRow || TryMapToModelRow(i))
									{
										var idx = GetModelStyle();
										// SetForeColor returns the id of a style that differs only
										// in fore color, and ApplyStyleId receives both ids with
										// the ForeColor flag.
										m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetForeColor(idx, value, false), style, inGroupModel, StyleFlags.ForeColor, false, false, true);
									}
								}
							}
							else
							{
								if(m_parent.HasViewIndexes)
								{
									for(int i = viewrow; i <= viewrow2; i++)
									{
										if(isDefaultRow || TryMapToModelRow(i))
										{
											GetRangeModelForFlattenedReadOnly(modelrow, modelrow).Font.Color = SCStyleExtensions.ToColorData(value);
											Cell.FireStyleChanged(style, inGroupModel, StyleFlags.ForeColor, modelrow, -1, 1, 1, false);
	                                    }
									}
								}
								else
								{
									GetRangeModelForFlattenedReadOnly(viewrow, viewrow2).Font.Color = SCStyleExtensions.ToColorData(value);
									Cell.FireStyleChanged(style, inGroupModel, StyleFlags.ForeColor, viewrow, -1, viewrow2 - viewrow + 1, -1, false);
								}
							}
							return;
						}
					}
				}
				for(int i = viewrow; i <= viewrow2; i++)
				{
					if(isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.ForeColor = value;
						ModelSetDirectInfo();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the amount of space between the cell content and the left edge of the cell.
		/// </summary>
		[FpDescription("Row.TextIndent")]
		public int TextIndent
		{
			get
			{
				return TextIndentValue;
			}
			set
			{
				TextIndentValue = value;
			}
		}

		internal virtual int TextIndentValue
		{
			get
			{
				if(isDefaultRow || TryMapToModelRow(viewrow))
				{
					if (isStyleMapped && !SuspendedByScopeId(modelrow))
					{
						// Legacy styles read the indent from the alignment stored for the style
						// id; outside legacy mode, it is the range's IndentLevel.
						if (legacyStyle)
						{
							if (SheetStyle.TryGetAlignment(GetModelStyle(), out var alignment))
							{
								return alignment.Indent;
							}
						}
						else
						{
							return GetRangeModelForFlattenedReadOnly(modelrow, modelrow).IndentLevel;
						}
					}
					else
					{
						ModelGetDirectInfo();
					}
				}
				return _si.TextIndent;
			}
			set
			{
				// Negative indents throw before any row changes; no upper bound is checked here.
				if(value < 0)
					throw new ArgumentOutOfRangeException();
				if(isStyleMapped)
				{
					if (isDefaultRow || TryMapToModelRow(viewrow))
					{
						if(!SuspendedByScopeId(modelrow))
						{
							ISheetStyleModel style = GetStyleModel();
							if(legacyStyle)
							{
								for(int i = viewrow; i <= viewrow2; i++)
								{
									if(isDefaultRow || TryMapToModelRow(i))
									{
										var idx = GetModelStyle();
										m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetIndent(idx, value, false), style, inGroupModel, StyleFlags.TextIndent, false, false, true);
									}
								}
							}
							else
							{
								if(m_parent.HasViewIndexes)
								{
									for(int i = viewrow; i <= viewrow2; i++)
									{
										if(isDefaultRow || TryMapToModelRow(i))
										{
											GetRangeModelForFlattenedReadOnly(modelrow, modelrow).IndentLevel = value;
											Cell.FireStyleChanged(style, inGroupModel, StyleFlags.TextIndent, modelrow, -1, 1, 1, false);
                                        }
                                    }
								}
								else
								{
									GetRangeModelForFlattenedReadOnly(viewrow, viewrow2).IndentLevel = value;
									Cell.FireStyleChanged(style, inGroupModel, StyleFlags.TextIndent, viewrow, -1, viewrow2 - viewrow + 1, -1, false);
                                }
							}
							return;
						}
					}
				}
				for(int i = viewrow; i <= viewrow2; i++)
				{
					if(isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.TextIndent = value;
						ModelSetDirectInfo();
					}
				}
			}
		}

		/// <summary>
		/// Gets the cell padding.
		/// </summary>
		/// <value><c>CellPadding</c>: <see cref="FarPoint.Win.Spread.CellPadding"/>.</value>
		/// <remarks>The cell padding.</remarks>
		[FpDescription("Row.CellPadding")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[RefreshProperties(RefreshProperties.All)]
		[NotifyParentProperty(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CellPadding CellPadding
		{
			get
			{
				return CellPaddingValue;
			}
			set
			{
				CellPaddingValue = value;
			}
		}

		internal virtual CellPadding CellPaddingValue
		{
			get
			{
				if(isDefaultRow || TryMapToModelRow(viewrow))
				{
					// The padding object is created once and subscribed to its own change event.
					// Editing a property of the returned object therefore calls
					// OnCellPaddingChanged and writes the values to every row of the block.
					if(_cellPadding == null)
					{
						_cellPadding = new CellPadding();
						_cellPadding.PropertyChanged += OnCellPaddingChanged;
					}
					// Each read refreshes the cached object from the model. When style-mapped, it
					// copies from the style id's extend data, and the object is left as it was if
					// no padding is stored there. Otherwise it copies from the direct StyleInfo.
					if (isStyleMapped)
					{
						if (SheetStyle.TryGetExtendData(GetModelStyle(), out var so) &&
						    so is StyleExtendData cni && cni.HasCellPadding())
						{
							_cellPadding.CopyFrom(cni.CellPadding, false);
						}
					}
					else
					{
						ModelGetDirectInfo();
						_cellPadding.CopyFrom(_si.CellPadding, false);
					}
				}
				return _cellPadding;
			}
            set {
                // Assigning the same object does nothing. A different object replaces the cached
                // one, takes over the change handler and is written to the model.
                if (_cellPadding != value)
                {
                    ChangeCellPaddingValue(value);
                    ModelSetDirectInfoCellPadding();
                }
            }
        }

		/// <summary>
		/// Keeps a single subscription: the handler is removed from the old object before it is
		/// added to the new one, and null becomes a new empty CellPadding.
		/// </summary>
		private void ChangeCellPaddingValue(CellPadding newValue)
		{
			if (_cellPadding != null)
			{
				_cellPadding.PropertyChanged -= OnCellPaddingChanged;
			}
			_cellPadding = newValue ?? new CellPadding();
			_cellPadding.PropertyChanged += OnCellPaddingChanged;
		}

		internal void OnCellPaddingChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) 
		{
			ModelSetDirectInfoCellPadding();
		}
		
		/// <summary>
		/// Writes the cached padding to every mapped row through the same three style paths as the
		/// other properties. Both the CellPadding setter and edits to the cached object end here.
		/// </summary>
		void ModelSetDirectInfoCellPadding()
		{
			if (isStyleMapped)
			{
				var style = GetStyleModel();
				if(legacyStyle)
				{
					StyleExtendData cni;
					for(int i = viewrow; i <= viewrow2; i++)
					{
						if(isDefaultRow || TryMapToModelRow(i))
						{
							var idx = GetModelStyle();
							if (SheetStyle.TryGetExtendData(idx, out var so))
							{
								cni = (StyleExtendData) so;
								// Existing extend data is cloned and gets its own padding object
								// before the values are copied, so stored data never shares
								// _cellPadding.
								if (cni.CellPadding != _cellPadding)
								{
									cni = (StyleExtendData) cni.CloneInternal();
									if (cni.CellPadding == null)
										cni.CellPadding = new CellPadding();
									cni.CellPadding.CopyFrom(_cellPadding, true);
									m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), style, inGroupModel, StyleFlags.CellPadding, false, false, true);
								}
							}
							else
							{
								cni = new StyleExtendData();
								cni.CellPadding = new CellPadding();
								cni.CellPadding.CopyFrom(_cellPadding, false);
								m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), style, inGroupModel, StyleFlags.CellPadding, false, false, true);
							}
						}
					}
				}
				else
				{
					StyleExtendData cni = new StyleExtendData();
					cni.CellPadding = new CellPadding();
					cni.CellPadding.CopyFrom(_cellPadding, false);
					StyleExtendModifier so = new StyleExtendModifier(cni, StyleFlags.CellPadding);
					if(m_parent.HasViewIndexes)
					{
						GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
						for(int i = viewrow; i <= viewrow2; i++)
						{
							if(isDefaultRow || TryMapToModelRow(i))
							{
								ws.ApplyStyleExtend(modelrow, -1, modelrow, -1, so);
								Cell.FireStyleChanged(style, inGroupModel, StyleFlags.CellPadding, modelrow, -1, 1, 1, false);
                            }
                        }
					}
					else
					{
						GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
						ws.ApplyStyleExtend(viewrow, -1, viewrow2, -1, so);
						Cell.FireStyleChanged(style, inGroupModel, StyleFlags.CellPadding, viewrow, -1, viewrow2 - viewrow + 1, -1, false);
                    }
				}
			}
			else
			{
				for(int i = viewrow; i <= viewrow2; i++)
				{
					if(isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						// The direct path copies into the CellPadding that _si already holds
						// rather than replacing it.
						_si.CellPadding.CopyFrom(_cellPadding, true);
						ModelSetDirectInfo();
					}
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the input scope for the cell.
		/// </summary>
		[DefaultValue(InputScopeNameValue.Inherit)]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.All)]
		[FpDescription("Row.InputScope")]
		public InputScopeNameValue InputScope
		{
			get
			{
				return InputScopeValue;
			}
			set
			{
				InputScopeValue = value;
			}
		}

		internal virtual InputScopeNameValue InputScopeValue
		{
			get
			{
				if(isDefaultRow || TryMapToModelRow(viewrow))
				{
					if (isStyleMapped)
					{
						// Returns the StyleExtendData default when the style id's extend data does
						// not set an input scope.
						if (SheetStyle.TryGetExtendData(GetModelStyle(), out var so) &&
						    so is StyleExtendData cni && cni.HasInputScope())
						{
							return cni.InputScope;
						}
						return StyleExtendData.DefaultInputScope;
					}
					ModelGetDirectInfo();
				}
				return _si.InputScope;
			}
			set
			{
				if (isStyleMapped)
				{
					var style = GetStyleModel();
					if (legacyStyle)
					{
						StyleExtendData cni;
						for(int i = viewrow; i <= viewrow2; i++)
						{
							if(isDefaultRow || TryMapToModelRow(i))
							{
								var idx = GetModelStyle();
								if (SheetStyle.TryGetExtendData(idx, out var so))
								{
									cni = (StyleExtendData) so;
									if (!cni.HasInputScope() || cni.InputScope != value)
									{
										cni = (StyleExtendData) cni.CloneInternal();
										cni.InputScope = value;
										m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), style, inGroupModel, StyleFlags.InputScope, false, false, true);
									}
								}
								else
								{
									cni = new StyleExtendData();
									cni.InputScope = value;
									m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), style, inGroupModel, StyleFlags.InputScope, false, false, true);
								}
								// The legacy path notifies the sheet of a one-row change after
								// each row; UpdateSelection skips header, corner and footer rows.
								UpdateSelection(modelrow, -1);
							}
						}
					}
					else
					{
						StyleExtendData cni = new StyleExtendData();
						cni.InputScope = value;
						StyleExtendModifier so = new StyleExtendModifier(cni, StyleFlags.InputScope);
						if (m_parent.HasViewIndexes)
						{
							GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
							for (int i = viewrow; i <= viewrow2; i++)
							{
								if (isDefaultRow || TryMapToModelRow(i))
								{
									ws.ApplyStyleExtend(modelrow, -1, modelrow, -1, so);
									// The input scope and IME sentence mode setters pass true as
									// the last FireStyleChanged argument; the IME mode setter
									// passes false.
									Cell.FireStyleChanged(style, inGroupModel, StyleFlags.InputScope, modelrow, -1, 1, 1, true);
                                }
                            }
						}
						else
						{
							GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
							ws.ApplyStyleExtend(viewrow, -1, viewrow2, -1, so);
							Cell.FireStyleChanged(style, inGroupModel, StyleFlags.InputScope, viewrow, -1, viewrow2 - viewrow + 1, -1, true);
						}
					}
				}
				else
				{
					for (int i = viewrow; i <= viewrow2; i++)
					{
						if (isDefaultRow || TryMapToModelRow(i))
						{
							ModelGetDirectInfo();
							_si.InputScope = value;
							ModelSetDirectInfo();
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the IME sentence mode for the cell.
		/// </summary>
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.All)]
		[FpDescription("Row.ImeSentenceMode")]
		public ImeSentenceMode ImeSentenceMode
		{
			get
			{
				return ImeSentenceModeValue;
			}
			set
			{
				ImeSentenceModeValue = value;
			}
		}

		internal virtual ImeSentenceMode ImeSentenceModeValue
		{
			get
			{
				if(isDefaultRow || TryMapToModelRow(viewrow))
				{
					if (isStyleMapped)
					{
						// Returns the StyleExtendData default when the style id's extend data does
						// not set an IME sentence mode.
						if (SheetStyle.TryGetExtendData(GetModelStyle(), out var so) &&
						    so is StyleExtendData cni && cni.HasImeSentenceMode())
						{
							return cni.ImeSentenceMode;
						}
						return StyleExtendData.DefaultImeSentenceMode;
					}
					ModelGetDirectInfo();
				}
				return _si.ImeSentenceMode;
			}
			set
			{
				if(isStyleMapped)
				{
					var style = GetStyleModel();
					if(legacyStyle)
					{
						StyleExtendData cni;
						for(int i = viewrow; i <= viewrow2; i++)
						{
							if(isDefaultRow || TryMapToModelRow(i))
							{
								var idx = GetModelStyle();
								if (SheetStyle.TryGetExtendData(idx, out var so))
								{
									cni = (StyleExtendData) so;
									if (!cni.HasImeSentenceMode() || cni.ImeSentenceMode != value)
									{
										cni = (StyleExtendData) cni.CloneInternal();
										cni.ImeSentenceMode = value;
										m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.ImeSentenceMode, true, false, true);
									}
								}
								else
								{
									cni = new StyleExtendData();
									cni.ImeSentenceMode = value;
									m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.ImeSentenceMode, true, false, true);
								}
								UpdateSelection(modelrow, -1);
							}
						}
					}
					else
					{
						StyleExtendData cni = new StyleExtendData();
						cni.ImeSentenceMode = value;
						StyleExtendModifier so = new StyleExtendModifier(cni, StyleFlags.ImeSentenceMode);
						if(m_parent.HasViewIndexes)
						{
							GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
							for(int i = viewrow; i <= viewrow2; i++)
							{
								if(isDefaultRow || TryMapToModelRow(i))
								{
									ws.ApplyStyleExtend(modelrow, -1, modelrow, -1, so);
									Cell.FireStyleChanged(style, inGroupModel, StyleFlags.ImeSentenceMode, modelrow, -1, 1, 1, true);
                                }
                            }
						}
						else
						{
							GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
							ws.ApplyStyleExtend(viewrow, -1, viewrow2, -1, so);
							Cell.FireStyleChanged(style, inGroupModel, StyleFlags.ImeSentenceMode, viewrow, -1, viewrow2 - viewrow + 1, -1, true);
						}
					}
					// Returning here means the direct-info loop below runs only when the style is
					// not mapped.
					return;
				}
				for(int i = viewrow; i <= viewrow2; i++)
				{
					if(isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.ImeSentenceMode = value;
						ModelSetDirectInfo();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the conversion state of the input method editor (IME) to use on the current cell.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[NotifyParentProperty(true)]
		[FpDescription("Row.ImeMode")]
		public ImeMode ImeMode
		{
			get
			{
				return ImeModeValue;
			}
			set
			{
				ImeModeValue = value;
			}
		}

		internal virtual ImeMode ImeModeValue
		{
			get
			{
				if(isDefaultRow || TryMapToModelRow(viewrow))
				{
					if (isStyleMapped)
					{
						// Returns the StyleExtendData default when the style id's extend data does
						// not set an IME mode.
						if (SheetStyle.TryGetExtendData(GetModelStyle(), out var so) &&
						    so is StyleExtendData cni && cni.HasImeMode())
						{
							return cni.ImeMode;
						}
						return StyleExtendData.DefaultImeMode;
					}
					ModelGetDirectInfo();
				}
				return _si.ImeMode;
			}
			set
			{
				if(isStyleMapped)
				{
					var style = GetStyleModel();
					if (legacyStyle)
					{
						StyleExtendData cni;
						for (int i = viewrow; i <= viewrow2; i++)
						{
							if(isDefaultRow || TryMapToModelRow(i))
							{
								var idx = GetModelStyle();
								if (SheetStyle.TryGetExtendData(idx, out var so))
								{
									cni = (StyleExtendData) so;
									if (!cni.HasImeMode() || cni.ImeMode != value)
									{
										cni = (StyleExtendData) cni.CloneInternal();
										cni.ImeMode = value;
										// The legacy IME setters pass true as the eighth
										// ApplyStyleId argument, where the other extend-data
										// setters pass false.
										m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), style, inGroupModel, StyleFlags.ImeMode, true, false, true);
									}
								}
								else
								{
									cni = new StyleExtendData();
									cni.ImeMode = value;
									m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), style, inGroupModel, StyleFlags.ImeMode, true, false, true);
								}
								UpdateSelection(modelrow, -1);
							}
						}
					}
					else
					{
						StyleExtendData cni = new StyleExtendData();
						cni.ImeMode = value;
						StyleExtendModifier so = new StyleExtendModifier(cni, StyleFlags.ImeMode);
						if(m_parent.HasViewIndexes)
						{
							GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
							for(int i = viewrow; i <= viewrow2; i++)
							{
								if(isDefaultRow || TryMapToModelRow(i))
								{
									ws.ApplyStyleExtend(modelrow, -1, modelrow, -1, so);
									Cell.FireStyleChanged(style, inGroupModel, StyleFlags.ImeMode, modelrow, -1, 1, 1, false);
                                }
                            }
						}
						else
						{
							GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
							ws.ApplyStyleExtend(viewrow, -1, viewrow2, -1, so);
							Cell.FireStyleChanged(style, inGroupModel, StyleFlags.ImeMode, viewrow, -1, viewrow2 - viewrow + 1, -1, false);
						}
					}
				}
				else
				{
					for(int i = viewrow; i <= viewrow2; i++)
					{
						if(isDefaultRow || TryMapToModelRow(i))
						{
							ModelGetDirectInfo();
							_si.ImeMode = value;
							ModelSetDirectInfo();
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the border configuration of the cell.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[NotifyParentProperty(true)]
		[FpDescription("Row.Border")]
		[TypeConverter(typeof(BorderConverter))]
		public IBorder Border
		{
			get
			{
				return BorderValue;
			}
			set
			{
				BorderValue = value;
			}
		}

		internal virtual IBorder BorderValue
		{
			get
			{
				if(isDefaultRow || TryMapToModelRow(viewrow))
				{
					if (isStyleMapped && !SuspendedByScopeId(modelrow))
					{
						if(legacyStyle && !SuspendedByScopeId(modelrow))
						{
							// Legacy styles read the border stored for the style id; outside
							// legacy mode, the range's borders are converted back to a border
							// object.
							if (SheetStyle.TryGetBorder(GetModelStyle(), out var b))
							{
								return b;
							}
						}
						else
						{
							return SheetStyle.ToGdiBorder(GetRangeModelForFlattenedReadOnly(modelrow, modelrow).Borders);
						}
					}
					else
					{
						ModelGetDirectInfo();
					}
				}
				return _si.Border;
			}
			set
			{
				if(isStyleMapped)
				{
					if(isDefaultRow || TryMapToModelRow(viewrow))
					{
						if (!SuspendedByScopeId(modelrow))
						{
							var style = GetStyleModel();
							// The value is converted to the spreadsheet Border once, before the
							// loop, and reused for every row.
							GrapeCity.Spreadsheet.Border border = DifferentialFormatExtensions.ToBorder(value);
							if(legacyStyle)
							{
								for(int i = viewrow; i <= viewrow2; i++)
								{
									if(isDefaultRow || TryMapToModelRow(i))
									{
										var idx = GetModelStyle();
										m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetBorder(idx, border, false), style, inGroupModel, StyleFlags.Border, false, false, true);
									}
								}
							}
							else
							{
								if(m_parent.HasViewIndexes)
								{
									for(int i = viewrow; i <= viewrow2; i++)
									{
										if(isDefaultRow || TryMapToModelRow(i))
										{
											GetRangeModelForFlattenedReadOnly(modelrow, modelrow).Borders.ApplyBorder(border);
											Cell.FireStyleChanged(style, inGroupModel, StyleFlags.Border, modelrow, -1, 1, 1, false);
	                                    }
	                                }
								}
								else
								{
									GetRangeModelForFlattenedReadOnly(viewrow, viewrow2).Borders.ApplyBorder(border);
									Cell.FireStyleChanged(style, inGroupModel, StyleFlags.Border, viewrow, -1, viewrow2 - viewrow + 1, -1, false);
								}
							}
							return;
						}
					}
				}
				for(int i = viewrow; i <= viewrow2; i++)
				{
					if(isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.Border = value;
						ModelSetDirectInfo();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets whether a horizontal page break is to be put just after specified row
		/// when the sheet is printed or exported to the HTML format.
		/// </summary>
		/// <value>true to insert a horizontal page break; otherwise, false.</value>
		[DefaultValue(false)]
		[FpDescription("Row.PageBreak")]
		public bool PageBreak
		{
			get
			{
				return PageBreakValue;
			}
			set
			{
				PageBreakValue = value;
			}
		}

		internal virtual bool PageBreakValue
		{
			get
			{
				// Page breaks are kept on the axis per model row. The getter returns false when
				// the row does not map or the area has no axis model.
				if (isDefaultRow || TryMapToModelRow(viewrow))
				{
					ISheetAxisModel axisModel = GetSheetAxisModel();
					if (axisModel != null)
						return axisModel.GetPageBreak(modelrow);
				}
				return false;
			}
			set
			{
				ISheetAxisModel axisModel = GetSheetAxisModel();
				if (axisModel != null)
				{
					for (int i = viewrow; i <= viewrow2; i++)
						if (isDefaultRow || TryMapToModelRow(i))
							axisModel.SetPageBreak(modelrow, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the font to use in drawing the text to the cell.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[FpDescription("Row.Font")]
		public System.Drawing.Font Font
		{
			get
			{
				return FontValue;
			}
			set
			{
				FontValue = value;
			}
		}

		internal virtual System.Drawing.Font FontValue
		{
			get
			{
				if(isDefaultRow || TryMapToModelRow(viewrow))
				{
					if (isStyleMapped && !SuspendedByScopeId(modelrow))
					{
						if(legacyStyle)
						{
							if (SheetStyle.TryGetFont(GetModelStyle(), out var f))
							{
								return f;
							}
						}
						else
						{
							// The range is null for the corner or an empty row header, and then
							// _si's value is returned.
							GrapeCity.Spreadsheet.IRange rm = GetRangeModelForFlattenedReadOnly(modelrow, modelrow);
							if(rm != null)
								return SheetStyle.ToGdiFont(rm.Font);
						}
					}
					else
					{
						ModelGetDirectInfo();
					}
				}
				return _si.Font;
			}
			set
			{
				if(isStyleMapped)
				{
					if(isDefaultRow || TryMapToModelRow(viewrow))
					{
						if (!SuspendedByScopeId(modelrow))
						{
							var style = GetStyleModel();
							// The spreadsheet font is built with the row's current ForeColor as
							// its color, so setting Font keeps the color. Null becomes an empty
							// font.
							GrapeCity.Spreadsheet.Font f = (value != null ? SCStyleExtensions.ToSCFont(value, SCStyleExtensions.ToColorData(ForeColor)) : GrapeCity.Spreadsheet.Font.Empty);

							if(legacyStyle)
							{
								for(int i = viewrow; i <= viewrow2; i++)
								{
									if(isDefaultRow || TryMapToModelRow(i))
									{
										var idx = GetModelStyle();
										m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetFont(idx, f, false), style, inGroupModel, StyleFlags.Font, false, false, true);
									}
								}
							}
							else
							{
								if(m_parent.HasViewIndexes)
								{
									for(int i = viewrow; i <= viewrow2; i++)
									{
										if(isDefaultRow || TryMapToModelRow(i))
										{
											GetRangeModelForFlattenedReadOnly(modelrow, modelrow).Font.ApplyFont(f);
											Cell.FireStyleChanged(style, inGroupModel, StyleFlags.Font, modelrow, -1, 1, 1, false);
	                                    }
	                                }
								}
								else
								{
									GetRangeModelForFlattenedReadOnly(viewrow, viewrow2).Font.ApplyFont(f);
									Cell.FireStyleChanged(style, inGroupModel, StyleFlags.Font, viewrow, -1, viewrow2 - viewrow + 1, -1, false);
								}
							}
							return;
						}
					}
				}
				for(int i = viewrow; i <= viewrow2; i++)
				{
					if(isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.Font = value;
						ModelSetDirectInfo();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets how the content of a cell is aligned horizontally.
		/// </summary>
		[FpDescription("Row.HorizontalAlignment")]
		public CellHorizontalAlignment HorizontalAlignment
		{
			get
			{
				return HorizontalAlignmentValue;
			}
			set
			{
				HorizontalAlignmentValue = value;
			}
		}

		internal virtual CellHorizontalAlignment HorizontalAlignmentValue
		{
			get
			{
				if(isDefaultRow || TryMapToModelRow(viewrow))
				{
					if (isStyleMapped && !SuspendedByScopeId(modelrow))
					{
						if(legacyStyle)
						{
							if (SheetStyle.TryGetHorizontalAlignment(GetModelStyle(), out var horizontalAlignment))
							{
								// AlignmentHelper converts between the spreadsheet alignment and
								// CellHorizontalAlignment; the setter below converts the other
								// way.
								return AlignmentHelper.ToCellHorizontalAlignment(horizontalAlignment);
							}
						}
						else
						{
							return AlignmentHelper.ToCellHorizontalAlignment(GetRangeModelForFlattenedReadOnly(modelrow, modelrow).HorizontalAlignment);
						}
					}
					else
					{
						ModelGetDirectInfo();
					}
				}
				return _si.HorizontalAlignment;
			}
			set
			{
				if(isStyleMapped)
				{
					if(isDefaultRow || TryMapToModelRow(viewrow))
					{
						if (!SuspendedByScopeId(modelrow))
						{
							var style = GetStyleModel();
							if(legacyStyle)
							{
								for(int i = viewrow; i <= viewrow2; i++)
								{
									if(isDefaultRow || TryMapToModelRow(i))
									{
										var idx = GetModelStyle();
										// SetHAlignment returns the id of a style that differs
										// only in horizontal alignment; ApplyStyleId receives both
										// ids.
										m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetHAlignment(idx, AlignmentHelper.ToSCHorizontalAlignment(value), false), style, inGroupModel, StyleFlags.HorizontalAlignment, false, false, true);
									}
								}
							}
							else
							{
								if(m_parent.HasViewIndexes)
								{
									for(int i = viewrow; i <= viewrow2; i++)
									{
										if(isDefaultRow || TryMapToModelRow(i))
										{
											GetRangeModelForFlattenedReadOnly(modelrow, modelrow).HorizontalAlignment = AlignmentHelper.ToSCHorizontalAlignment(value);
											Cell.FireStyleChanged(style, inGroupModel, StyleFlags.HorizontalAlignment, modelrow, -1, 1, 1, false);
	                                    }
	                                }
								}
								else
								{
									GetRangeModelForFlattenedReadOnly(viewrow, viewrow2).HorizontalAlignment = AlignmentHelper.ToSCHorizontalAlignment(value);
									Cell.FireStyleChanged(style, inGroupModel, StyleFlags.HorizontalAlignment, viewrow, -1, viewrow2 - viewrow + 1, -1, false);
								}
							}
							return;
						}
					}
				}
				for(int i = viewrow; i <= viewrow2; i++)
				{
					if(isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.HorizontalAlignment = value;
						ModelSetDirectInfo();
					}
				}
			}
		}


		/// <summary>
		/// Gets or sets how the content of a cell is aligned vertically.
		/// </summary>
		[FpDescription("Row.VerticalAlignment")]
		public CellVerticalAlignment VerticalAlignment
		{
			get
			{
				return VerticalAlignmentValue;
			}
			set
			{
				VerticalAlignmentValue = value;
			}
		}

		internal virtual CellVerticalAlignment VerticalAlignmentValue
		{
			get
			{
				if(isDefaultRow || TryMapToModelRow(viewrow))
				{
					if (isStyleMapped && !SuspendedByScopeId(modelrow))
					{
						if(legacyStyle)
						{
							// Same conversion for vertical alignment, read from the style id in
							// legacy mode and from the range otherwise.
							if (SheetStyle.TryGetVerticalAlignment(GetModelStyle(), out var verticalAlignment))
							{
								return AlignmentHelper.ToCellVerticalAlignment(verticalAlignment);
							}
						}
						else
						{
							return AlignmentHelper.ToCellVerticalAlignment(GetRangeModelForFlattenedReadOnly(modelrow, modelrow).VerticalAlignment);
						}
					}
					else
					{
						ModelGetDirectInfo();
					}
				}
				return _si.VerticalAlignment;
			}
			set
			{
				if(isStyleMapped)
				{
					if(isDefaultRow || TryMapToModelRow(viewrow))
					{
						if (!SuspendedByScopeId(modelrow))
						{
							var style = GetStyleModel();
							if(legacyStyle)
							{
								for(int i = viewrow; i <= viewrow2; i++)
								{
									if(isDefaultRow || TryMapToModelRow(i))
									{
										var idx = GetModelStyle();
										m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetVAlignment(idx, AlignmentHelper.ToSCVerticalAlignment(value), false), GetStyleModel(), inGroupModel, StyleFlags.VerticalAlignment, false, false, true);
									}
								}
							}
							else
							{
								if(m_parent.HasViewIndexes)
								{
									for(int i = viewrow; i <= viewrow2; i++)
									{
										if(isDefaultRow || TryMapToModelRow(i))
										{
											GetRangeModelForFlattenedReadOnly(modelrow, modelrow).VerticalAlignment = AlignmentHelper.ToSCVerticalAlignment(value);
											Cell.FireStyleChanged(style, inGroupModel, StyleFlags.VerticalAlignment, modelrow, -1, 1, 1, false);
	                                    }
	                                }
								}
								else
								{
									GetRangeModelForFlattenedReadOnly(viewrow, viewrow2).VerticalAlignment = AlignmentHelper.ToSCVerticalAlignment(value);
									Cell.FireStyleChanged(style, inGroupModel, StyleFlags.VerticalAlignment, viewrow, -1, viewrow2 - viewrow + 1, -1, false);
								}
							}
							return;
						}
					}
				}
				for(int i = viewrow; i <= viewrow2; i++)
				{
					if(isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.VerticalAlignment = value;
						ModelSetDirectInfo();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets whether merging is allowed for this row.
		/// <seealso cref="FarPoint.Win.Spread.Model.MergePolicy"/>
		/// </summary>
		[FpDescription("Row.MergePolicy")]
		public MergePolicy MergePolicy
		{
			get
			{
				return MergePolicyValue;
			}
			set
			{
				MergePolicyValue = value;
			}
		}

		internal virtual MergePolicy MergePolicyValue
		{
			get
			{
				// Returns MergePolicy.None when the row does not map or the area has no axis
				// model; the setter writes every mapped row.
				if (isDefaultRow || TryMapToModelRow(viewrow))
				{
					ISheetAxisModel axisModel = GetSheetAxisModel();
					if (axisModel != null)
						return axisModel.GetMergePolicy(modelrow);
				}

				return MergePolicy.None;
			}
			set
			{
				ISheetAxisModel axisModel = GetSheetAxisModel();
				if (axisModel != null)
				{
					for (int i = viewrow; i <= viewrow2; i++)
						if (isDefaultRow || TryMapToModelRow(i))
							axisModel.SetMergePolicy(modelrow, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the editor used when the cell is in the edit mode.
		/// <seealso cref="FarPoint.Win.Spread.CellType.IEditor"/>
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FarPoint.Win.Spread.CellType.IEditor Editor
		{
			get
			{
				// A style-mapped row reads the editor kept in the style id's extend data; other
				// rows read the direct StyleInfo.
				if(isDefaultRow || TryMapToModelRow(viewrow))
				{
					if (isStyleMapped)
					{
						if (SheetStyle.TryGetExtendData(GetModelStyle(), out var so) &&
						    so is StyleExtendData cni && cni.HasEditor())
						{
							return cni.Editor;
						}
					}
					else
					{
						ModelGetDirectInfo();
					}
				}
				return _si.Editor;
			}
			set
			{
				if(isStyleMapped)
				{
					if(legacyStyle)
					{
						StyleExtendData cni;
						for(int i = viewrow; i <= viewrow2; i++)
						{
							if(isDefaultRow || TryMapToModelRow(i))
							{
								var idx = GetModelStyle();
								if (SheetStyle.TryGetExtendData(idx, out var so))
								{
									cni = (StyleExtendData) so;
									// Skips the id change when the stored editor is already the
									// same object.
									if (!cni.HasEditor() || cni.Editor != value)
									{
										cni = (StyleExtendData) so.CloneInternal();
										cni.Editor = value;
										m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.Editor, false, false, true);
									}
								}
								else
								{
									cni = new StyleExtendData();
									cni.Editor = value;
									m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), GetStyleModel(), inGroupModel, StyleFlags.Editor, false, false, true);
								}
							}
						}
					}
				}
				else
				{
					for(int i = viewrow; i <= viewrow2; i++)
					{
						if(isDefaultRow || TryMapToModelRow(i))
						{
							ModelGetDirectInfo();
							_si.Editor = value;
							ModelSetDirectInfo();
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the renderer to use in drawing the cell content.
		/// <seealso cref="FarPoint.Win.Spread.CellType.IRenderer"/>
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FarPoint.Win.Spread.CellType.IRenderer Renderer
		{
			get
			{
				if(isDefaultRow || TryMapToModelRow(viewrow))
				{
					// A style-mapped row reads the renderer kept in the style id's extend data;
					// other rows read the direct StyleInfo.
					if (isStyleMapped)
					{
						if (SheetStyle.TryGetExtendData(GetModelStyle(), out var so) &&
						    so is StyleExtendData cni && cni.HasRenderer())
						{
							return cni.Renderer;
						}
					}
					else
					{
						ModelGetDirectInfo();
					}
				}
				return _si.Renderer;
			}
			set
			{
				if(isStyleMapped)
				{
					var style = GetStyleModel();
					if(legacyStyle)
					{
						StyleExtendData cni;
						for (int i = viewrow; i <= viewrow2; i++)
						{
							if(isDefaultRow || TryMapToModelRow(i))
							{
								var idx = GetModelStyle();
								if (SheetStyle.TryGetExtendData(idx, out var so))
								{
									cni = (StyleExtendData) so;
									if (!cni.HasRenderer() || cni.Renderer != value)
									{
										cni = (StyleExtendData) so.CloneInternal();
										cni.Renderer = value;
										m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), style, inGroupModel, StyleFlags.Renderer, false, false, true);
									}
								}
								else
								{
									cni = new StyleExtendData();
									cni.Renderer = value;
									m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), style, inGroupModel, StyleFlags.Renderer, false, false, true);
								}
							}
						}
					}
					else
					{
						// Outside legacy mode, the modifier path is taken for row header, column
						// header and footer blocks.
						if (isFooter || isColHeader || isRowHeader)
						{
							GrapeCity.Spreadsheet.Worksheet ws = GetSheet();
							StyleExtendData cni = new StyleExtendData();
							cni.Renderer = value;
							StyleExtendModifier so = new StyleExtendModifier(cni, StyleFlags.Renderer);
							if(m_parent.HasViewIndexes)
							{
								for(int i = viewrow; i <= viewrow2; i++)
								{
									if(isDefaultRow || TryMapToModelRow(i))
									{
										ws.ApplyStyleExtend(modelrow, -1, modelrow, -1, so);
										Cell.FireStyleChanged(style, inGroupModel, StyleFlags.Renderer, modelrow, -1, 1, 1, false);
                                    }
                                }
							}
							else
							{
								ws.ApplyStyleExtend(viewrow, -1, viewrow2, -1, so);
								Cell.FireStyleChanged(style, inGroupModel, StyleFlags.Renderer, viewrow, -1, viewrow2 - viewrow +1, -1, false);
							}
							return;
						}
					}
				}
				else
				{
					for(int i = viewrow; i <= viewrow2; i++)
					{
						if(isDefaultRow || TryMapToModelRow(i))
						{
							ModelGetDirectInfo();
							_si.Renderer = value;
							ModelSetDirectInfo();
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets an IFormatter from the current cell.
		/// </summary>
		/// <value>
		/// The formatter for the cell, or null when a formatter is not set.
		/// </value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FarPoint.Win.Spread.CellType.IFormatter Formatter
		{
			get
			{
				if(isDefaultRow || TryMapToModelRow(viewrow))
				{
					if (isStyleMapped)
					{
						// Reads the formatter held in the number-format extend data of the row's
						// style id.
						if (SheetStyle.TryGetNumberFormatExtendData(GetModelStyle(), out var nfs) &&
						    nfs is NumberFormatExtendData apNfed)
						{
							return apNfed.Formatter;
						}
					}
					else
					{
						ModelGetDirectInfo();
					}
				}
				return _si.Formatter;
			}
			set
			{
				if(isStyleMapped)
				{
					if(legacyStyle)
					{
						for(int i = viewrow; i <= viewrow2; i++)
						{
							if(isDefaultRow || TryMapToModelRow(i))
							{
								// Each row's current style id is passed to SetFormatter, which
								// leaves a row alone when its formatter is already the same
								// object.
								SetFormatter(GetModelStyle(), value);
							}
						}
					}
				}
				else
				{
					for(int i = viewrow; i <= viewrow2; i++)
					{
						if(isDefaultRow || TryMapToModelRow(i))
						{
							ModelGetDirectInfo();
							_si.Formatter = value;
							ModelSetDirectInfo();
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the row is locked; cells in this row will be read-only even in the editing mode when this is true.
		/// </summary>
		[FpDescription("Row.Locked")]
		public bool Locked
		{
			get
			{
				return LockedValue;
			}
			set
			{
				LockedValue = value;
			}
		}

		internal virtual bool LockedValue
		{
			get
			{
				if(isDefaultRow || TryMapToModelRow(viewrow))
				{
					// Legacy styles read the locked flag stored for the style id; outside legacy
					// mode, the range's Locked value is returned.
					if (isStyleMapped && !SuspendedByScopeId(modelrow))
					{
						if(legacyStyle)
						{
							if (SheetStyle.TryGetLocked(GetModelStyle(), out var locked))
							{
								return locked;
							}
						}
						else
						{
							return GetRangeModelForFlattenedReadOnly(modelrow, modelrow).Locked;
						}
					}
					else
					{
						ModelGetDirectInfo();
					}
				}
				return _si.Locked;
			}
			set
			{
				if(isStyleMapped)
				{
					if(isDefaultRow || TryMapToModelRow(viewrow))
					{
						if (!SuspendedByScopeId(modelrow))
						{
							ISheetStyleModel style = GetStyleModel();
							if(legacyStyle)
							{
								for(int i = viewrow; i <= viewrow2; i++)
								{
									if(isDefaultRow || TryMapToModelRow(i))
									{
										var idx = GetModelStyle();
										m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetLocked(idx, value, false), style, inGroupModel, StyleFlags.Locked, false, false, true);
									}
								}
							}
							else
							{
								if(m_parent.HasViewIndexes)
								{
									for(int i = viewrow; i <= viewrow2; i++)
									{
										if(isDefaultRow || TryMapToModelRow(i))
										{
											GetRangeModelForFlattenedReadOnly(modelrow, modelrow).Locked = value;
											Cell.FireStyleChanged(style, inGroupModel, StyleFlags.Locked, modelrow, -1, 1, 1, false);
	                                    }
	                                }
								}
								else
								{
									GetRangeModelForFlattenedReadOnly(viewrow, viewrow2).Locked = value;
									Cell.FireStyleChanged(style, inGroupModel, StyleFlags.Locked, viewrow, -1, viewrow2 - viewrow + 1, -1, false);
								}
							}
							return;
						}
					}
				}
				for(int i = viewrow; i <= viewrow2; i++)
				{
					if(isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.Locked = value;
						ModelSetDirectInfo();
					}
				}
			}
		}

		/// <summary>
		/// Gets the preferred size for the height based on the font of the cells.
		/// </summary>
		/// <returns>A value representing the preferred height for this cell.</returns>
		[FpDescription("Row.GetPreferredHeight")]
		public float GetPreferredHeight()
		{
			// Delegates to the sheet by area, for the first view row: column header, footer, and
			// otherwise the data-row measure, which the row header also uses.
			if(isColHeader)
				return m_parent.GetColumnHeaderPreferredHeight(this.viewrow);
			else if (isFooter)
				return m_parent.GetColumnFooterPreferredHeight(this.viewrow);
			else
				return m_parent.GetPreferredRowHeight(this.viewrow);
		}

		/// <summary>
		/// Gets or sets the type for this cell.
		/// <seealso cref="FarPoint.Win.Spread.CellType"/>
		/// </summary>
		[FpDescription("Row.CellType")]
		[RefreshProperties(RefreshProperties.All)]
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(DesignTimeCellTypeConverter))]
		public FarPoint.Win.Spread.CellType.ICellType CellType
		{
			get
			{
				return CellTypeValue;
			}
			set
			{
				CellTypeValue = value;
			}
		}

		internal virtual FarPoint.Win.Spread.CellType.ICellType CellTypeValue
		{
			get
			{
				if(isDefaultRow || TryMapToModelRow(viewrow))
				{
					// A style-mapped row reports a cell type only when one ICellType object fills
					// the editor, renderer and formatter, which is how the non-legacy setter below
					// stores it. Any other combination returns the direct StyleInfo value.
					if (isStyleMapped)
					{
						var idx = GetModelStyle();
						if (SheetStyle.TryGetExtendData(idx, out var o))
						{
							var cni = o as StyleExtendData;
							if (cni != null && cni.Editor is FarPoint.Win.Spread.CellType.ICellType && cni.Editor == cni.Renderer &&
							    SheetStyle.TryGetNumberFormatExtendData(idx, out var o1) &&
							    ((NumberFormatExtendData)o1).Formatter == cni.Editor)
							{
								return cni.Editor as FarPoint.Win.Spread.CellType.ICellType;
							}
						}
					}
					else
					{
						ModelGetDirectInfo();
					}
				}
				return _si.CellType;
			}
			set
			{
				if(isStyleMapped)
				{
					ISheetStyleModel style = GetStyleModel();
					if(legacyStyle)
					{
						for(int i = viewrow; i <= viewrow2; i++)
						{
							if(isDefaultRow || TryMapToModelRow(i))
							{
								var idx = GetModelStyle();
								// TryGetCellTypeData yields the extend data to store and ic, which
								// is later passed as the old type. When a number format is also
								// needed it is applied first, and idx is read again because that
								// call gave the row a new style id. ic is dropped when it differs
								// from iic.
								if (Cell.TryGetCellTypeData(value, idx, SheetStyle, out var cni, out var ic))
								{
									if (Cell.TryGetNumberFormat(idx, value, SheetStyle, out var apNfed, out var iic))
									{
										m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetFormatter(idx, apNfed, false), style, inGroupModel, StyleFlags.Formatter, false, false, false);
										idx = GetModelStyle();
										if (ic != iic)
											ic = null;
									}
									m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetExtendData(idx, cni, false), style, inGroupModel, StyleFlags.CellType, false, false, true);
									// Notifies the sheet only when ic and the new type differ in
									// character set.
									UpdateSelectionIfCharacterSetChanged(modelrow, -1, ic, value);
								}
								else if (Cell.TryGetNumberFormat(idx, value, SheetStyle, out var formatData, out _))
								{
									m_parent.Worksheet.ApplyStyleId(modelrow, -1, idx, SheetStyle.SetFormatter(idx, formatData, false), style, inGroupModel, StyleFlags.Formatter, false, false, true);
								}
							}
						}
					}
					else
					{
						// Outside legacy mode, one object is stored as editor, renderer and
						// formatter, so the getter above recognizes it as a cell type.
						var ws = GetSheet();
						var cni = new StyleExtendData();
						cni.Editor = value;
						cni.Renderer = value;
						var so = new StyleExtendModifier(cni, StyleFlags.CellType);
						var nfm = new FormatterModifier(value);
						if(m_parent.HasViewIndexes)
						{
							for(int i = viewrow; i <= viewrow2; i++)
							{
								if(isDefaultRow || TryMapToModelRow(i))
								{
									ws.ApplyStyleExtend(modelrow, -1, modelrow, -1, so);
									ws.ApplyStyleFormatter(modelrow, -1, modelrow, -1, nfm);
									Cell.FireStyleChanged(style, inGroupModel, StyleFlags.CellType, modelrow, -1, 1, 1, false);
                                }
                            }
						}
						else
						{
							ws.ApplyStyleExtend(viewrow, -1, viewrow2, -1, so);
							ws.ApplyStyleFormatter(viewrow, -1, viewrow2, -1, nfm);
							Cell.FireStyleChanged(style, inGroupModel, StyleFlags.CellType, viewrow, -1, viewrow2 - viewrow + 1, -1, false);
						}
					}
					// Style-mapped rows never reach the direct-info loop below.
					return;
				}
				for(int i = viewrow; i <= viewrow2; i++)
				{
					if(isDefaultRow || TryMapToModelRow(i))
					{
						ModelGetDirectInfo();
						_si.CellType = value;
						ModelSetDirectInfo();
					}
				}
			}
		}

		/// <summary>
		/// Gets the validation settings of this row.
		/// </summary>
		[Browsable(false)]
		public GrapeCity.Spreadsheet.IValidation Validation
		{
			get
			{
				// Built only for data rows, over model rows modelrow to modelrow + (viewrow2 -
				// viewrow); view rows 2 to 4 with first model row 7 give rows 7 to 9. Once built,
				// the range is kept. Header, corner and footer blocks, and an unmapped first row,
				// return null.
				if (_validationRange == null && !isRowHeader && !isColHeader && !isSheetCorner && !isFooter && TryMapToModelRow(viewrow))
				{
					_validationRange = m_parent.Worksheet.Cells[modelrow, -1, modelrow + viewrow2 - viewrow, -1];
				}
				return _validationRange?.Validation;
			}
		}
    }
}
