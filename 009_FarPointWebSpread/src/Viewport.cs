/*
 * Turns the active sheet of a RalraNo control into ASP.NET table controls, rebuilt on each
 * pre-render: CreateUpperLevelControl when client script is on, print when printing,
 * CreateDownLevelControl otherwise. Each build first gathers merge ranges from the sheet's span
 * model and from FindAutoMergeRow/FindAutoMergeCol into LayoutModel objects addressed by visible
 * row and column. It then emits rows through CreateTableRow or CreateDownLevelTableRow, which
 * paint cells with CreateCell, CreateControl1 or CreateEditorControl. Editor and validator
 * controls are shared per editor through hashtables that resetEditorList clears. The internal
 * update methods validate and store posted edit values, recording failures in the spread's error
 * matrix at row plus one.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using FarPoint.Web.Spread.Editor;
using FarPoint.Web.Spread.Model;
using FarPoint.Web.Spread.Renderer;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Renders the active sheet of one RalraNo as HTML tables. With client script it renders one
	/// viewport part (CreateUpperLevelControl); without it, it renders the whole grid with bars,
	/// headers and footers (CreateDownLevelControl); and it can also print every sheet.
	/// </summary>
	internal class Viewport : SSPanel
	{
		/// <summary>
		/// The control being rendered. Every builder reads its ActiveSheetView, its browser flags
		/// (firefox, safari) and its load state, and several write client attributes back onto it.
		/// It is set once in the constructor.
		/// </summary>
		private RalraNo theSpread;

		/// <summary>
		/// Chains with upperLevel true, so a design-mode Viewport built this way gets the
		/// client-script layout. frozenPart keeps its initial -1, which stands for the whole
		/// scrolling area rather than one frozen quadrant.
		/// </summary>
		public Viewport(RalraNo spread, bool designMode) : this (spread, designMode, true) { }

		/// <summary>
		/// Hidden text box created by CreateValidatorHold. Every validator emitted by CreateEditors
		/// sets ControlToValidate to its ID, so this one input is the validation target for all
		/// cells of the build.
		/// </summary>
		private TextBox validatorHold;
		/// <summary>
		/// Maps each IEditor instance to the ClientID of the single hidden editor control built for
		/// it. Later cells that use the same editor only receive an FpEditorID pointing at that
		/// control, and the map's Count feeds the generated control IDs.
		/// </summary>
		private Hashtable editorList = new Hashtable();
		/// <summary>
		/// Maps each editor instance to the ClientID of its validator. The validator is added to
		/// Controls once per editor, and every other cell using that editor references it through
		/// FpValidatorID.
		/// </summary>
		private Hashtable validatorList = new Hashtable();

		/// <summary>
		/// -1 renders the whole scrolling area. 0 is the frozen-rows and frozen-columns corner, 1
		/// is frozen rows with scrolling columns, 2 is scrolling rows with frozen columns, and any
		/// other value is scrolling rows and columns, as the branches of CreateUpperLevelControl
		/// show.
		/// </summary>
		private int frozenPart = -1;
		private bool designMode;
		/// <summary>
		/// Visible column and row counts cached at the start of each build. visibleRows comes from
		/// GetVisibleRowCount(false), so under paging it is capped at PageSize minus the frozen
		/// rows.
		/// </summary>
		private int visibleCols;
		private int visibleRows;

		/// <summary>
		/// Merge layouts indexed by visible row and visible column. Find(row, col) returns the
		/// range covering a position. Only cellLayoutModel is built on the client-script path; the
		/// header, corner and footer models are assigned only by CreateDownLevelControl.
		/// </summary>
		private LayoutModel cellLayoutModel;
		private LayoutModel rowHeaderLayoutModel;
		private LayoutModel colHeaderLayoutModel;
		private LayoutModel cornerLayoutModel;
		private LayoutModel colFooterLayoutModel;
		/// <summary>
		/// Editor taken from the sheet-wide style (row -1, column -1). CreateEditors publishes its
		/// control once as FpDefaultEditorID on the spread instead of tagging each cell that uses
		/// it.
		/// </summary>
		private IEditor defaultEditor;

		/// <summary>
		/// Maps a renderer that implements IExpandoSupport to the hidden panel carrying its shared
		/// attributes, so many cells can refer to one panel through FpRef.
		/// </summary>
		private Hashtable expandoList = new Hashtable();

		/// <summary>
		/// Only design mode builds the control tree here. At run time OnPreRender builds it after
		/// clearing Controls. The cursor style is applied only when there is an active sheet and
		/// client script is enabled.
		/// </summary>
		public Viewport(RalraNo spread, bool designMode, bool upperLevel) : base("DIV")
		{
			theSpread = spread;
			// The whole subtree is recreated on every pre-render, so there is no child state to
			// restore.
			EnableViewState = false;

			if(theSpread != null && theSpread.ActiveSheetView != null && theSpread.EnableClientScript) 
			{
				// Cursor keyword converted from the sheet's GrayAreaCursorType. The checks below
				// treat only "auto" and "notset" specially.
				string cursor = RalraNo.EnumConvorterToString(theSpread.ActiveSheetView.GrayAreaCursorType);
				
				if(theSpread.ActiveSheetView.GrayAreaCursorImageUrl != null 
					&& theSpread.ActiveSheetView.GrayAreaCursorImageUrl.Length > 0 )
				{
					// A custom image becomes a CSS cursor list with the keyword as fallback. For
					// example, a resolved URL R and the keyword pointer give url('R'),pointer.
					cursor = "url('" + theSpread.ResolveClientUrl(theSpread.ActiveSheetView.GrayAreaCursorImageUrl)
						+ "')," + cursor;
				}
                
				// Only a bare keyword can match here. A list built above contains the url(...)
				// part, so it never equals "auto" and keeps its own keyword.
				if(cursor.ToLowerInvariant() == "auto") {
					cursor = "default";
				}

				// Both the "notset" keyword and an empty string leave the cursor unstyled.
				if( cursor.Length > 0 && cursor != "notset" )
					Attributes.CssStyle.Add("cursor", cursor);
			}
			
			// Stored before the build below, because CreateUpperLevelControl and
			// CreateDownLevelControl read the field rather than a parameter.
			this.designMode = designMode;
			if ( designMode ) 
			{
				if ( upperLevel ) 
				{
					CreateUpperLevelControl();
				} 
				else 
				{
					CreateDownLevelControl();
				}
			}
		}

		/// <summary>
		/// The chained constructor runs first, with frozenPart still -1, and only afterwards is the
		/// part index stored. At run time the build happens later in OnPreRender, where the stored
		/// part is in effect.
		/// </summary>
		public Viewport(RalraNo spread, bool designMode, int frozenPart) : this(spread, designMode, true)
		{
			this.frozenPart = frozenPart;

			// Each non-negative part clips its own table with overflow hidden, so the quadrant
			// shows only what fits in its box.
			if (frozenPart >= 0)
			{
				Attributes.CssStyle.Add("overflow", "hidden");
			}
		}
        
		/// <summary>
		/// Builders read the sheet through this property on each call. Changing
		/// theSpread.ActiveSheetViewIndex, as print does, therefore changes what the next build
		/// renders.
		/// </summary>
		protected SheetView ActiveSheetView
		{
			get
			{
				return theSpread.ActiveSheetView;
			}
		}

		/// <summary>
		/// The scrollbar color properties forward to the spread. The end of CreateUpperLevelControl
		/// turns each non-empty color into the matching scrollbar-*-color CSS property on this
		/// panel.
		/// </summary>
		private Color ScrollBar3DLightColor 
		{
			get 
			{
				return theSpread.ScrollBar3DLightColor;
			}
		}
		
		private Color ScrollBarArrowColor 
		{
			get 
			{
				return theSpread.ScrollBarArrowColor;
			}
		}
		
		private Color ScrollBarBaseColor  
		{
			get 
			{
				return theSpread.ScrollBarBaseColor;
			}
		}
		
		private Color ScrollBarDarkShadowColor 
		{
			get 
			{
				return theSpread.ScrollBarDarkShadowColor;
			}
		}

		private Color ScrollBarFaceColor 
		{
			get 
			{
				return theSpread.ScrollBarFaceColor;
			}
		}
		
		private Color ScrollBarHighlightColor 
		{
			get 
			{
				return theSpread.ScrollBarHighlightColor;
			}
		}

		
		private Color ScrollBarShadowColor  
		{
			get 
			{
				return theSpread.ScrollBarShadowColor;
			}
		}
		
		private Color ScrollBarTrackColor  
		{
			get 
			{
				return theSpread.ScrollBarTrackColor;
			}
		}
        
		/// <summary>
		/// Clears everything that CreateEditors, CreateValidatorHold and GetExpando accumulate.
		/// Editor, validator and expando IDs are built from the hashtable counts, so clearing them
		/// restarts numbering at zero. It runs right after Controls.Clear, which has already
		/// discarded the controls those entries named.
		/// </summary>
		protected void resetEditorList()
		{
			theSpread.Attributes.Remove("FpDefaultEditorID");
			editorList.Clear();
			validatorList.Clear();
			validatorHold = null;
			expandoList.Clear();
		}

		/// <summary>
		/// Builds the client-script table for one part. The steps are: merge ranges for the part's
		/// rectangle, then the layout model, then a fixed-layout table of data rows limited by
		/// paging and load on demand, with optional preview and child-spread rows. It finishes by
		/// propagating height to ancestor row headers and writing client attributes onto the
		/// spread.
		/// </summary>
		protected void CreateUpperLevelControl()
		{
			SheetView theView = ActiveSheetView;
			if (theView == null)
			{
				return;
			}

			// Counted before the layout is built, because CreateLayoutModel receives them as the
			// visible extent of the part.
			visibleCols = GetVisibleColCount(false);
			visibleRows = GetVisibleRowCount(false);

			// Visible position of an inserted new row within this build: the number of visible
			// rows from TopRow up to EditRow. Example: TopRow 10 and EditRow 13 with row 11 hidden
			// leaves rows 10 and 12, so the index is 2.
			int newRowIndex = -1;
			if (theSpread.IsNewRow)
			{
				newRowIndex = 0;
				for (int i = theView.TopRow; i < theView.EditRow; i += 1)
				{
					if (theView.GetRowVisible(i))
					{
						newRowIndex += 1;
					}
				}
			}
            
			cellLayoutModel = new LayoutModel(theSpread);
			if (newRowIndex >= 0)
			{
				// Registers that visible slot with the layout model, matching the extra table row
				// that the loop below emits just before EditRow.
				cellLayoutModel.TempRows.Add(newRowIndex);
			}
			// Last visible sheet row; it bounds the scrolling-row rectangle for both the merge
			// scans and the layout.
			int bottomRow = GetBottomRow();
			ISheetSpanModel mergeModel = new DefaultSheetSpanModel();
			// Frozen bounds are clamped to the last index and never below 0. Example:
			// FrozenRowCount 5 on a 3-row sheet gives 2, and an empty sheet gives 0. They serve as
			// inclusive limits for the auto-merge scans.
			int frozenRow = Math.Min(theView.FrozenRowCount, Math.Max(0,theView.RowCount - 1));
			int frozenCol = Math.Min(theView.FrozenColumnCount, Math.Max(0,theView.ColumnCount - 1));

			// In cell layout mode the safari flag drops freezing entirely, so the merge scans
			// start at row 0 and column 0.
			if (theSpread.safari && theView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode )
			{
				frozenRow = frozenCol = 0;
			}

			// Auto-merge scans only this part's rectangle. Both scanners take inclusive bounds and
			// may first back up left or up to the nearest column or row whose policy is None or
			// Always.
			if (frozenPart == 0)
			{
				FindAutoMergeRow(mergeModel, 0, 0, frozenRow, frozenCol);
				FindAutoMergeCol(mergeModel, 0, 0, frozenRow, frozenCol);
			}
			else if (frozenPart == 1)
			{
					FindAutoMergeRow(mergeModel, 0, frozenCol, frozenRow, theView.ColumnCount - 1);
					FindAutoMergeCol(mergeModel, 0, frozenCol, frozenRow, theView.ColumnCount - 1);
			}
			else if (frozenPart == 2)
			{
					// Scrolling-row parts begin at the later of TopRow and the frozen boundary, so
					// frozen rows are not scanned again here.
					int topRow1 = Math.Max(theView.TopRow, frozenRow);
					FindAutoMergeRow(mergeModel, topRow1, 0, bottomRow - 1, frozenCol);
					FindAutoMergeCol(mergeModel, topRow1, 0, bottomRow - 1, frozenCol);
			}
			else
			{
					int topRow1 = Math.Max(theView.TopRow, frozenRow);        
					FindAutoMergeRow(mergeModel, topRow1, frozenCol, bottomRow - 1, theView.ColumnCount - 1);
					FindAutoMergeCol(mergeModel, topRow1, frozenCol, bottomRow - 1, theView.ColumnCount - 1);
			}
            
			// GetVisibleFrozColCount already returns 0 under safari; the row count is zeroed next
			// for the same flag.
			int visibleFrozRowCount = GetVisibleFrozRowCount();
			int visibleFrozColCount = GetVisibleFrozColCount();

			if(theSpread.safari) 
			{
				visibleFrozRowCount = visibleFrozColCount = 0;
			}
			ISheetAxisModel rowAxis = theView.RowAxisModel;
			ISheetAxisModel colAxis = theView.ColumnAxisModel;
			ISheetSpanModel spanModel = theView.SpanModel;
			// First pass builds the layout from the sheet's own span model. Frozen parts use the
			// frozen counts as their extent and scrolling parts use visibleRows and visibleCols.
			if (frozenPart == 0)
			{
				cellLayoutModel.CreateLayoutModel(
					visibleFrozRowCount, 
					visibleFrozColCount, 
					0, 
					0, 
					theView.FrozenRowCount, 
					theView.FrozenColumnCount, spanModel, rowAxis, colAxis);
			}
			else if (frozenPart == 1)
			{
				cellLayoutModel.CreateLayoutModel(
					visibleFrozRowCount, 
					visibleCols, 
					0, 
					theView.FrozenColumnCount, 
					theView.FrozenRowCount, 
					theView.ColumnCount, spanModel, rowAxis, colAxis);
			}
			else if (frozenPart == 2)
			{
				// This branch starts at the later of TopRow and the raw FrozenRowCount rather than
				// the clamped frozenRow; the other branches mirror the merge scans above.
				int topRow1 = Math.Max(theView.TopRow, theView.FrozenRowCount);
				cellLayoutModel.CreateLayoutModel(
					visibleRows, 
					visibleFrozColCount, 
					topRow1, 
					0, 
					bottomRow, 
					theView.FrozenColumnCount, spanModel, rowAxis, colAxis);
			}
			else
			{
				int topRow1 = Math.Max(theView.TopRow, frozenRow);
				cellLayoutModel.CreateLayoutModel(
					visibleRows, 
					visibleCols, 
					topRow1, 
					frozenCol,
					bottomRow, 
					theView.ColumnCount, spanModel, rowAxis, colAxis);
			}
			// In cell layout mode a second pass feeds the auto-merge ranges collected in
			// mergeModel into the same layout model, with identical bounds. Row-template layouts
			// get no auto-merge ranges.
			if (theView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode )
			{
				if (frozenPart == 0)
				{
					cellLayoutModel.CreateLayoutModel(
						visibleFrozRowCount, 
						visibleFrozColCount, 
						0, 
						0, 
						theView.FrozenRowCount, 
						theView.FrozenColumnCount, mergeModel, theView.RowAxisModel, theView.ColumnAxisModel);
				}
				else if (frozenPart == 1)
				{
					cellLayoutModel.CreateLayoutModel(
						visibleFrozRowCount, 
						visibleCols, 
						0, 
						theView.FrozenColumnCount, 
						theView.FrozenRowCount, 
						theView.ColumnCount, mergeModel, theView.RowAxisModel, theView.ColumnAxisModel);
				}
				else if (frozenPart == 2)
				{
					int topRow1 = Math.Max(theView.TopRow, theView.FrozenRowCount);
					cellLayoutModel.CreateLayoutModel(
						visibleRows, 
						visibleFrozColCount, 
						topRow1, 
						0, 
						bottomRow, 
						theView.FrozenColumnCount, 
						mergeModel, theView.RowAxisModel, theView.ColumnAxisModel);
				}
				else
				{
					int topRow1 = Math.Max(theView.TopRow, frozenRow);
					cellLayoutModel.CreateLayoutModel(
						visibleRows, 
						visibleCols, 
						topRow1, 
						frozenCol,
						bottomRow, 
						theView.ColumnCount, 
						mergeModel, theView.RowAxisModel, theView.ColumnAxisModel);
				}
			}

			// Old controls are dropped before the registries are reset, so no editor, validator or
			// expando entry from a previous build survives into this one.
			Controls.Clear();
			this.resetEditorList();
			// Running pixel height of what is emitted: row heights plus CellSpacing per row.
			// Nested spreads add it to the parent's row header at the end.
			int surplus = 0;
			// The second argument is true for parts 0 and 2, the parts that hold frozen columns.
			Table viewTable = new TableEx(theSpread, (frozenPart == 0 || frozenPart == 2), designMode);
			viewTable.CellPadding = 0;
			viewTable.CellSpacing = theView.CellSpacing;
			viewTable.Attributes.CssStyle.Add(HtmlTextWriterStyle.Cursor, "default");
			// With firefox and no spacing the table border is 0, and the right and bottom edges
			// are drawn by style further down; every other case uses a 1-pixel border.
			if (theSpread.firefox && theView.CellSpacing == 0)
			{
				viewTable.BorderWidth = Unit.Pixel(0);
			}
			else
			{
				viewTable.BorderWidth = Unit.Pixel(1);
			}
			// With firefox and positive spacing, grid lines are replaced by the HTML border
			// attribute.
			viewTable.GridLines = theView.GridLines;
			if (theSpread.firefox && theView.CellSpacing > 0)
			{
				viewTable.GridLines = GridLines.None;
				viewTable.Attributes.Add("border", "1");
			}
			// An empty or transparent grid color leaves the table's border color unset.
			if (theView.GridLineColor != Color.Empty &&  theView.GridLineColor != Color.Transparent)
			{
				viewTable.BorderColor = theView.GridLineColor;
				viewTable.Attributes.Add("bordercolor", RalraNo.GetColorValue(theView.GridLineColor));
			}
			// These two edges pair with the zero border width chosen above for the same firefox,
			// zero-spacing case, and only when grid lines are shown.
			if (theSpread.firefox && theView.CellSpacing == 0 && theView.GridLines != GridLines.None)
			{
				viewTable.Style.Add("border-right", "1px solid " + RalraNo.GetColorValue(theView.GridLineColor));
				viewTable.Style.Add("border-bottom", "1px solid " + RalraNo.GetColorValue(theView.GridLineColor));
			}
			else
			{
				viewTable.Style.Add("border-width", "0");
			}
			// Part tables get the IDs viewport0 to viewport3; the single-table layout uses
			// viewport.
			if (frozenPart >= 0)
			{
				viewTable.ID = "viewport" + frozenPart;
			} 
			else 
			{
				viewTable.ID = "viewport";
			}
            
			// With fixed table layout, column widths come from the first row rather than from cell
			// content.
			viewTable.Attributes.CssStyle.Add("TABLE-LAYOUT", "fixed");
			Controls.Add(viewTable);

			// The style at row -1, column -1 is the sheet default. Its editor becomes
			// defaultEditor, which CreateEditors treats specially.
			StyleInfo sheetStyle = theView.GetStyleInfo(-1, -1);
			if (sheetStyle != null && sheetStyle.IsPropertySet(SheetStyleProperty.Editor))
			{
				defaultEditor = sheetStyle.Editor;
			}
			// add attributes to base viewport table on horizontal(rtl)/tabular layout
			if (theView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode)
			{				
				viewTable.Attributes.Add("COLS", theView.RowTemplate.ColumnCount + "");
			}
			// add attributes to base viewport table on vertical / horizontal(normal) layout
			if (theView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode )
			{
				// COLS carries the visible column count of this part. Example: 8 visible columns
				// with 2 visible frozen gives 2 in parts 0 and 2 and 6 in the others.
				if (frozenPart == 0 || frozenPart == 2)
				{
					viewTable.Attributes.Add("COLS", visibleFrozColCount + "");
				}
				else
				{
					viewTable.Attributes.Add("COLS", (visibleCols - visibleFrozColCount) + "");
				}
			}
			// add other attributes
			viewTable.Attributes.CssStyle.Add("width", "1px");

			// One Appearance instance is reused for every cell; CreateCell resets it before use.
			Appearance style = new Appearance();

			// visibleRowIndex counts the emitted data rows and new rows (not preview or child
			// rows). It is the row coordinate for layout lookups.
			int visibleRowIndex = 0;
			int firstTopRow = 0;
			int frozenRowCount = theView.FrozenRowCount;

			// The whole viewport and part 2 start at TopRow, or at the frozen boundary if that is
			// later; with zero columns FrozenRowCount is ignored. Other parts start at row 0 and
			// rely on the loadRow tests to stop.
			if (frozenPart < 0 || frozenPart == 2)
			{
				firstTopRow = Math.Max(theView.TopRow, theView.ColumnCount==0 ? 0 : theView.FrozenRowCount);
			}

			// Design mode always starts at the first row. Safari starts exactly at TopRow, since
			// it renders no frozen area.
			if (designMode)
			{
				firstTopRow = 0;
			}
			else if (theSpread.safari)
			{
				firstTopRow = theView.TopRow;
			}
			// With incremental loading of a sheet without child relations, scrolling parts resume
			// at the last loaded row, so each request renders only the next batch.
			if (theSpread.IncrementLoad && theView.ChildRelationCount == 0)
			{
				if (frozenPart != 0 && frozenPart != 1 && firstTopRow < theSpread.LastLoadedRow)
				{
					firstTopRow = theSpread.LastLoadedRow;
				}
			}
			// Runs to RowCount, but the loadRow test below normally ends it sooner.
			for (int r = firstTopRow; r < theView.RowCount; r++)
			{
				if (theView.GetRowVisible(r))
				{
					bool loadRow = true;
					// Decides whether row r belongs to this build. Frozen-row parts (0 and 1) take
					// only rows below FrozenRowCount in every mode; the other parts depend on load
					// on demand and paging.
					if (theSpread.AllowLoadOnDemand)
					{
						if (theSpread.IncrementLoad)
						{
							// start is where the scrolling rows begin; visible rows from start up
							// to LastLoadedRow were sent by earlier requests.
							int start = Math.Max(theView.TopRow, theSpread.safari ? 0 : theView.FrozenRowCount);
							if (frozenPart == 0 || frozenPart == 1)
							{
								loadRow = r < frozenRowCount;
							}
							else
							{
								// The first request loads LoadInitRowCount visible rows, and later
								// requests load up to LoadRowIncrement more, stopping at the page
								// limit. Example: PageSize 20, frozenRow 2, 15 rows already
								// loaded, increment 5: 15 plus the index must stay below 18, so
								// only 3 rows are added.
								loadRow = (theSpread.LastLoadedRow == 0) ? 
									visibleRowIndex < theSpread.LoadInitRowCount : 
									visibleRowIndex < theSpread.LoadRowIncrement && (!theView.AllowPage || GetVisibleRowCount(start, theSpread.LastLoadedRow - start) + visibleRowIndex < theView.PageSize - frozenRow);
							}
						}
						else
						{
							if (frozenPart == 0 || frozenPart == 1)
							{
								loadRow = r < frozenRowCount;
							}
							else
							{
								// Without incremental loading the first request also takes
								// LoadInitRowCount rows. Later requests render every row before
								// LastLoadedRow again, still capped by the page.
								loadRow = (theSpread.LastLoadedRow == 0) ? 
									visibleRowIndex < theSpread.LoadInitRowCount : 
									r < theSpread.LastLoadedRow && (!theView.AllowPage || visibleRowIndex < theView.PageSize - frozenRow); 
							}
						}
					}
					else
					{
						if (frozenPart == 0 || frozenPart == 1)
						{
							loadRow = r < frozenRowCount;
						}
						else
						{
							// Without load on demand, a page holds PageSize minus the frozen rows;
							// for example 20 and 2 give 18. Without paging every row is taken.
							loadRow = theView.AllowPage ? visibleRowIndex < theView.PageSize - frozenRow : true;
						}
					}

					// Once a condition fails it keeps failing, since r and visibleRowIndex only
					// grow, so breaking skips no row that would have passed.
					if (!loadRow)
					{
						break;
					}
					TableRow tableRow = null;
					// Group header rows get a plain TableRow; every other row uses TableRowEx
					// bound to the sheet.
					IGroupSupport groups = theView.DataModel as IGroupSupport;
					if (groups != null && groups.IsGroup(r))
					{
						tableRow = new TableRow();
					}
					else
					{
						tableRow = new TableRowEx(theView);
					}
					viewTable.Rows.Add(tableRow);
					// set row attributes
					tableRow.Attributes.Add("RalraNo", "r");
					
					// add new row
					int tableRowHeight = -1;
					// The new row is drawn just above the row it is inserted before, with height
					// GetRowHeight(-1). It takes one visible index, matching the slot registered
					// in TempRows, and a fresh row object is then created for row r itself.
					if (theSpread.IsNewRow && theView.EditRow == r)
					{
						tableRowHeight = theView.GetRowHeight(-1);
						if (tableRowHeight >= 0)
						{
							tableRow.Height = Unit.Pixel(tableRowHeight);
							surplus += tableRowHeight + theView.CellSpacing;
						}
						CreateTableRow(tableRow, r, visibleRowIndex, style, true);
						visibleRowIndex += 1;    

						tableRow = new TableRowEx(theView);
						viewTable.Rows.Add(tableRow);
						// set row attributes
						tableRow.Attributes.Add("RalraNo", "r");
					}

					// GetRowHeight2 gives the data-row height; a negative result leaves the height
					// unset and adds nothing to surplus.
					tableRowHeight = theView.GetRowHeight2(r);
					if (tableRowHeight >= 0)
					{
						tableRow.Height = Unit.Pixel(tableRowHeight);
						surplus += tableRowHeight + theView.CellSpacing;
					}
					CreateTableRow(tableRow, r, visibleRowIndex, style, false);
					visibleRowIndex += 1; 
       
					// Group headers and group footers never get a preview row.
					bool hiddenTableRow = false;
					if (groups != null) 
					{
						if (groups.IsGroup(r) || groups.IsGroupFooter(r)) 
						{
							hiddenTableRow = true;
						}
					}
					if (!hiddenTableRow && IsPreviewRowMode(theView)) 
					{
						TableRow newTableRow = new TableRow();
						viewTable.Rows.Add(newTableRow);
						CreatePreviewRow(newTableRow, viewTable, r, visibleRowIndex, true);
					}
					// Expanded rows of a hierarchical sheet get one extra full-width row per
					// visible child relation, holding the nested spread with its border removed.
					// Each such row adds only CellSpacing to surplus.
					bool showDetail = theSpread.HierarchicalView && theView.ChildRelationCount > 0;
					if (showDetail)
					{
						showDetail = theView.IsRowExpanded(r);
					}
					if (showDetail)
					{
						for (int i = 0; i < theView.ChildRelationCount; i++)
						{
							RalraNo childSpread = CreateChildSpread(theView, r, i);
							if (childSpread != null && theView.GetChildVisible(childSpread.ActiveSheetView))
							{
								childSpread.BorderWidth = Unit.Pixel(0);
								childSpread.BorderStyle = BorderStyle.None;
								childSpread.BorderColor = Color.Empty;

								tableRow = new TableRow();
								viewTable.Rows.Add(tableRow);
								TableCell templateCell = new TableCell();
								tableRow.Cells.Add(templateCell);
								// Spans every visible column of the sheet, not just this part's
								// columns.
								templateCell.ColumnSpan = GetVisibleColCount(false);
								templateCell.VerticalAlign = VerticalAlign.Top;
								// remove any margins
								templateCell.Style.Add("padding-left", "0px");
								templateCell.Style.Add("padding-right", "0px");
								
								templateCell.Controls.Add(childSpread);
								surplus += theView.CellSpacing;
							}
						}
					}
				}
			}
			// A new row appended past the last row is drawn only by parts that show scrolling
			// rows. It passes RowCount as its row index and adds its height to surplus without
			// CellSpacing.
			if ((frozenPart != 0) && (frozenPart != 1))
			{
				if (theSpread.IsNewRow && theView.EditRow >= theView.RowCount)
				{
					TableRow tableRow = new TableRowEx(theView);
					viewTable.Rows.Add(tableRow);
					int newRowHeight = theView.GetRowHeight(-1);
					if (newRowHeight >= 0)
					{
						tableRow.Height = Unit.Pixel(newRowHeight);
						surplus += newRowHeight;
					}
					tableRow.Attributes.Add("RalraNo", "r");        
					CreateTableRow(tableRow, theView.RowCount, visibleRowIndex, style, true);
					visibleRowIndex += 1;
				}
			}
			// In a nested spread each ancestor holds a row with ID child ID + "rh". That row's
			// height grows by surplus, so the parent's row header matches the height of the
			// expanded child.
			if (theSpread.GetParentSpread() != null)
			{
				if (!theSpread.ColumnHeaderVisible)
				{
					// A hidden column header still costs CellSpacing, plus 1 pixel of horizontal
					// grid line, or 2 when the parent sheet uses spacing.
					surplus += theView.CellSpacing;
					if (theView.GridLines == GridLines.Both || theView.GridLines == GridLines.Horizontal)
					{
						if (theView.Parent.CellSpacing == 0)
						{
							surplus += 1;
						}
						else
						{
							surplus += 2;
						}
					}
				}
				// Walks from this spread up to the top; at each level it adjusts the "rh" row
				// inside that level's own parent.
				for (RalraNo parentSpread = theSpread; 
					parentSpread != null && parentSpread.GetParentSpread() != null; 
					parentSpread = parentSpread.GetParentSpread())
				{
					TableRow rowHeaderRow = (TableRow) parentSpread.GetParentSpread().FindControl(parentSpread.ID + "rh");
					if (rowHeaderRow != null)
					{
						rowHeaderRow.Height = Unit.Pixel(((int) rowHeaderRow.Height.Value) + surplus);
					}            
				}
			}
            
			// Skipped when the spread is sited in a design surface; otherwise these attributes
			// carry the sheet's interaction settings to the client.
			if (theSpread.Site == null || !theSpread.Site.DesignMode)
			{
				theSpread.Attributes.Add("OperationMode", theView.OperationMode.ToString());
				theSpread.Attributes.Add("EnableRowEditTemplate", 
					theView.EnableRowEditTemplate.ToString().ToLowerInvariant());
				// Row-template layout always advertises single selection, whatever the sheet's
				// SelectionPolicy is.
				if (theView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode)
				{
					// set default option
					theSpread.Attributes.Add("SelectionPolicy", SelectionPolicy.Single.ToString());
					
				}
				else
				{
					theSpread.Attributes.Add("SelectionPolicy", theView.SelectionPolicy.ToString());
				}
				// In cell layout mode the layout attributes are removed explicitly rather than
				// just left unset.
				if (theView.LayoutMode != SheetView.LayoutModeType.CellLayoutMode )
				{
					theSpread.Attributes.Add("layoutMode", theView.LayoutMode.ToString());
					theSpread.Attributes.Add("layoutRowCount", theView.RowTemplate.VisibleRowCount.ToString());
				}
				else
				{
					theSpread.Attributes.Remove("layoutMode");
					theSpread.Attributes.Remove("layoutRowCount");
				}
				// Selection colors are sent only when set; an empty color adds nothing.
				if (theView.SelectionForeColor != Color.Empty)
				{
					string color = RalraNo.GetColorValue(theView.SelectionForeColor);
					theSpread.Attributes.Add("selectedForeColor", color);
				}
				if (theView.SelectionBackColor != Color.Empty)
				{
					// Transparent selection is sent by name for both the selected and the anchor
					// color. Otherwise the anchor uses a much lighter variant of the selection
					// color from ControlPaint.LightLight.
					if(theView.SelectionBackColor == Color.Transparent) {
						theSpread.Attributes.Add("selectedBackColor", Color.Transparent.Name);
						theSpread.Attributes.Add("anchorBackColor", Color.Transparent.Name);
					}
					else {
						string color = RalraNo.GetColorValue(theView.SelectionBackColor);
						theSpread.Attributes.Add("selectedBackColor", color);
						color = RalraNo.GetColorValue(System.Windows.Forms.ControlPaint.LightLight(theView.SelectionBackColor));
						theSpread.Attributes.Add("anchorBackColor", color);
					}
				}
			}
			// hold the original place when column headers are dynamically created
			if (!designMode && visibleFrozColCount == 0 && visibleFrozRowCount == 0)  
			{
				if (theSpread.firefox && !theView.RowHeader.Visible)
				{
					// for activating hover effect
					Attributes.CssStyle.Add("position", "relative");
				}
				else if(!theSpread.firefox && !theSpread.safari && !theView.RowHeader.Visible && !theSpread.IsStrictMode() )
				{
					// for activating hover effect
					Attributes.CssStyle.Add("position", "relative");
				}
				else
				{
					Attributes.CssStyle.Add("position", "absolute");
				}
			}
          
			// Panel background follows the spread. Each scrollbar color is written only when it is
			// not empty.
			BackColor = theSpread.BackColor;
			if (ScrollBar3DLightColor  != Color.Empty && ScrollBar3DLightColor  != Color.Empty)
				Attributes.CssStyle.Add("scrollbar-3dlight-color", RalraNo.GetColorValue(ScrollBar3DLightColor));
			if (ScrollBarArrowColor  != Color.Empty && ScrollBarArrowColor  != Color.Empty)
				Attributes.CssStyle.Add("scrollbar-arrow-color", RalraNo.GetColorValue(ScrollBarArrowColor));
			if (ScrollBarBaseColor  != Color.Empty && ScrollBarBaseColor != Color.Empty)
				Attributes.CssStyle.Add("scrollbar-base-color", RalraNo.GetColorValue(ScrollBarBaseColor));
			if (ScrollBarDarkShadowColor  != Color.Empty && ScrollBarDarkShadowColor  != Color.Empty)
				Attributes.CssStyle.Add("scrollbar-darkshadow-color", RalraNo.GetColorValue(ScrollBarDarkShadowColor));
			if (ScrollBarFaceColor  != Color.Empty && ScrollBarFaceColor  != Color.Empty)
				Attributes.CssStyle.Add("scrollbar-face-color", RalraNo.GetColorValue(ScrollBarFaceColor));
			if (ScrollBarHighlightColor  != Color.Empty && ScrollBarHighlightColor  != Color.Empty)
				Attributes.CssStyle.Add("scrollbar-highlight-color", RalraNo.GetColorValue(ScrollBarHighlightColor));
			if (ScrollBarShadowColor  != Color.Empty && ScrollBarShadowColor  != Color.Empty)
				Attributes.CssStyle.Add("scrollbar-shadow-color", RalraNo.GetColorValue(ScrollBarShadowColor));
			if (ScrollBarTrackColor  != Color.Empty && ScrollBarTrackColor  != Color.Empty)
				Attributes.CssStyle.Add("scrollbar-track-color", RalraNo.GetColorValue(ScrollBarTrackColor));

			// Scrolling-content settings are sent as attributes when enabled and removed
			// otherwise. A null column list is sent as an empty string.
			if (theView.ScrollingContentVisible) 
			{
				theSpread.Attributes.Add("scrollContent", "true");
				theSpread.Attributes.Add("scrollContentTime", theView.ScrollingContentHiddenDelay.ToString());
				theSpread.Attributes.Add("scrollContentColumns", theView.ScrollingContentColumns == null? "": theView.ScrollingContentColumns);
				theSpread.Attributes.Add("scrollContentMaxHeight", theView.ScrollingContentMaxHeight.ToString());
			} 
			else 
			{
				theSpread.Attributes.Remove("scrollContent");
				theSpread.Attributes.Remove("scrollContentTime");
				theSpread.Attributes.Remove("scrollContentColumns");
				theSpread.Attributes.Remove("scrollContentMaxHeight");
			}
		}

		/// <summary>
		/// Returns the position of relation among the sheet's child relations, or 0 when none
		/// matches, so the first relation's index doubles as the fallback.
		/// </summary>
		private int GetRelationIndex(SheetView sheet, String relation)
		{
			for (int j = 0; j < sheet.ChildRelationCount; j++)
			{
				if (sheet.GetChildRelation(j) == relation)
				{
					return j;
				}
			}
			return 0;
		}

		/// <summary>
		/// Adds a zero-height hidden row with one cell per visible column of this part. The cells
		/// carry the pixel width, the sheet column (FpCol), the visible index, an ID, and in nested
		/// spreads a NAME built from the relation path.
		/// </summary>
		protected virtual void CreateHiddenRow(Table table)
		{
			SheetView theView = theSpread.ActiveSheetView;
			TableRow row = new TableRow();
			table.Rows.Add(row);
			row.Attributes.CssStyle.Add("display", "none");
			row.Height = Unit.Pixel(0);

			string nameText = string.Empty;
			// Nested spreads build a path from the top spread's ID plus one relation index per
			// level, innermost first. Example: top ID S, where this spread is relation 0 of a
			// spread that is relation 1 of S, gives S_0_1, and column 3 gets NAME S_0_13.
			if (theSpread.GetTopSpread() != theSpread)
			{        
				nameText = theSpread.GetTopSpread().ID;
				for (RalraNo parentSpread = theSpread; parentSpread.GetParentSpread() != null; parentSpread = parentSpread.GetParentSpread())
				{
					nameText = nameText + '_' + GetRelationIndex(parentSpread.GetParentSpread().ActiveSheetView, parentSpread.ActiveSheetView.RelationName);
				}
			}

			int columnIndex = 0;

			// Same column range as CreateTableRow: scrolling columns run from the later of
			// firstCol and the frozen boundary; frozen-column parts take 0 up to
			// FrozenColumnCount; design mode takes every column.
			int firstCol = Math.Max(theView.firstCol, theView.FrozenColumnCount);
			int lastCol = theView.ColumnCount;
			// if freeze is used
			if (theView.FrozenColumnCount > 0) 
			{
				if (frozenPart ==0 ||frozenPart == 2)
				{
					firstCol = 0;
					lastCol = theView.FrozenColumnCount;
				}
			}
			if (designMode)
			{
				firstCol = 0;
				lastCol = theView.ColumnCount;
			}
			for (int column = firstCol; column < lastCol; column++)
			{
				if (theView.GetColumnVisible(column))
				{
					TableCell cell = new TableCell();
					cell.Text="h";     // height 0 is not supported in firefox
                    
					int width = theView.GetColumnWidth(column);
					if (width >= 0)
					{
						cell.Width = Unit.Pixel(width);
					}
					cell.Attributes.Add("FpCol", column.ToString());
                    
					cell.Attributes.Add("index", columnIndex.ToString());
					// The ID joins the client ID, the part and the visible index. For example, G1
					// in part 2 at index 0 gives G12col0, and the whole viewport gives G1-1col0.
					cell.ID = this.theSpread.ClientID + frozenPart + "col" + columnIndex; 
                    
					if (nameText.Length > 0)
					{
						cell.Attributes.Add("NAME", nameText + column);
					}

					// Only non-resizable columns get Sizable=false; resizable columns carry no
					// such attribute.
					if (theView.GetColumnSizeable(column) == false)
						cell.Attributes.Add("Sizable", "false");

					row.Cells.Add(cell);
					columnIndex ++;
				}
			}

			// COLS counts the cells actually added, that is, the visible columns in this part's
			// range.
			table.Attributes.Add("COLS", columnIndex.ToString("d"));
		}

		/// <summary>
		/// Counts the visible columns among the frozen ones. With the safari flag it returns 0, so
		/// callers treat freezing as absent.
		/// </summary>
		private int GetVisibleFrozColCount() 
		{
			SheetView sheetView = theSpread.ActiveSheetView;
			int count = 0;
      
			// FP-1224 Avoid split view in Safari (freeze must be after the col header)
			if(!theSpread.safari) {
				for (int i = 0; i < sheetView.FrozenColumnCount; i += 1) 
				{
					if (sheetView.GetColumnVisible(i)) 
					{
						count += 1;
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Counts the visible rows among the frozen ones. Unlike the column count it ignores
		/// safari, and callers zero it themselves.
		/// </summary>
		private int GetVisibleFrozRowCount() 
		{
			SheetView sheetView = theSpread.ActiveSheetView;
			int count = 0;
			for (int i = 0; i < sheetView.FrozenRowCount; i += 1) 
			{
				if (sheetView.GetRowVisible(i)) 
				{
					count += 1;
				}
			}
			return count;
		}

		/// <summary>
		/// With rowHeader true it counts visible row-header columns; otherwise it counts visible
		/// sheet columns. Hidden columns never count.
		/// </summary>
		private int GetVisibleColCount(bool rowHeader)
		{
			SheetView sheetView = theSpread.ActiveSheetView;
			int count = 0;
			if (rowHeader)
			{
				for (int i = 0; i < sheetView.RowHeader.ColumnCount; i += 1)
				{
					if (sheetView.GetVisible(sheetView.RowHeaderColumnAxisModel, i))
					{
						count += 1;
					}
				}
			}
			else
			{
				for (int i = 0; i < sheetView.ColumnCount; i += 1)
				{
					if (sheetView.GetColumnVisible(i))
					{
						count += 1;
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Data-row overload, counting neither header nor footer rows.
		/// </summary>
		private int GetVisibleRowCount(bool columnHeader)
		{
			return GetVisibleRowCount(columnHeader, false);
		}

		/// <summary>
		/// Header and footer modes count the visible rows of those areas. Data mode counts visible
		/// rows from TopRow and stops under paging once the count reaches PageSize minus
		/// FrozenRowCount; for example, PageSize 10 with 2 frozen rows stops at 8.
		/// </summary>
		private int GetVisibleRowCount(bool columnHeader, bool columnFooter)
		{
			SheetView sheetView = theSpread.ActiveSheetView;
			int count = 0;
			if (columnHeader)
			{
				for (int i = 0; i < sheetView.ColumnHeader.RowCount; i += 1)
				{
					if (sheetView.GetVisible(sheetView.ColumnHeaderRowAxisModel, i))
					{
						count += 1;
					}
				}
			}
			else if (columnFooter)
			{
				for (int i = 0; i < sheetView.ColumnFooter.RowCount; i += 1)
				{
					if (sheetView.GetVisible(sheetView.ColumnFooterRowAxisModel, i))
					{
						count += 1;
					}
				}
			}
			else
			{
				for (int i = sheetView.TopRow; i < sheetView.RowCount; i += 1)
				{
					if (sheetView.GetRowVisible(i))
					{
						count += 1;
					}
					int frozenRow = sheetView.FrozenRowCount;
					if (sheetView.AllowPage && count >= sheetView.PageSize - frozenRow)
					{
						break;
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Counts visible rows from start to start+count-1 with the same page cap, except that
		/// frozen rows count as 0 under safari. Example: rows 10 to 19 with two hidden give 8,
		/// unless the cap is reached first.
		/// </summary>
		private int GetVisibleRowCount( int start, int count )
		{
			SheetView sheetView = theSpread.ActiveSheetView;
			int result = 0;
			for (int i = 0; i < count; i += 1)
			{
				if (sheetView.GetRowVisible(start + i))
				{
					result += 1;
				}
				int frozenRow = sheetView.FrozenRowCount;
				if (theSpread.safari)
				{
					frozenRow = 0;
				}
				if (sheetView.AllowPage && result >= sheetView.PageSize - frozenRow)
				{
					break;
				}
			}
			return result;
		}
        
		/// <summary>
		/// Delegates to the sheet's last visible row.
		/// </summary>
		private int GetBottomRow()
		{
			SheetView sheetView = theSpread.ActiveSheetView;
			return sheetView.GetLastVisibleRow();
		}

		/// <summary>
		/// Emits one data row, or the new row, into the upper-level table. It sets FpKey, works out
		/// this part's column range and the optional row edit template, then adds one TableCell per
		/// visible column, skipping or hiding cells covered by a merge.
		/// </summary>
		protected void CreateTableRow(TableRow tableRow, int row, int visibleRowIndex, Appearance style, bool newRow)
		{
			SheetView theView = ActiveSheetView;
			// set row attributes
			if (newRow)
			{
				// FpKey is "newRow" for the inserted row and the sheet row number for every other
				// row.
				tableRow.Attributes.Add("FpKey", "newRow");
			}
			else
			{
				tableRow.Attributes.Add("FpKey", row.ToString());
			}

			// FP-1218 use a border instance per row instead of static 
			Border border = new Border();

			// Scrolling columns start at the later of firstCol and FrozenColumnCount. Safari
			// starts at 0, since it has no frozen columns.
			int firstCol = Math.Max(theView.firstCol, theView.FrozenColumnCount);
			if (theSpread.safari)
			{
				firstCol = 0;
			}
			// Counts visible column positions, emitted or skipped; it is the column coordinate for
			// cellLayoutModel.Find.
			int visibleColumnIndex = 0;
			int lastCol = theView.ColumnCount;
			// if freeze is used
			if (theView.FrozenColumnCount > 0) 
			{
				if (frozenPart ==0 ||frozenPart == 2)
				{
					firstCol = 0;
					lastCol = theView.FrozenColumnCount;
				}
			}
			if (designMode)
			{
				firstCol = 0;
				lastCol = theView.ColumnCount;
			}

			// Under safari only the first painted cell copies the row height.
			bool fixedHeight = false;
			// Template mode needs cell layout, an enabled and present row edit template, and
			// IsEditRow true for this row.
			bool isTemplateMode = (theView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode && 
				theView.EnableRowEditTemplate &&
				theSpread.RowEditTemplate != null &&
				IsEditRow(theView, row));
			bool shouldCreateTemplateRow = true;
			// With frozen columns the template goes into only one of the two column parts: the
			// frozen part when frozen columns exceed half of all columns, otherwise the scrolling
			// part. Example: 10 columns with 6 frozen picks parts 0 and 2; with 5 frozen, 5 > 5
			// fails and the scrolling part gets the template.
			if (isTemplateMode && theView.FrozenColumnCount > 0)
			{
				bool isFirstSpread = (frozenPart == 0 || frozenPart == 2);
				shouldCreateTemplateRow = theView.FrozenColumnCount > theView.ColumnCount/2 ? 
					isFirstSpread : !isFirstSpread;
			}
			
			RowEditTemplateTableCell rowEditTemplateTableCell = null;
			if (isTemplateMode)
			{
				// Clearing the height lets the template's content decide the row height.
				tableRow.Height = Unit.Empty;
				// for each row, we keep only one RowEditTemplateRowContainer
				rowEditTemplateTableCell = new RowEditTemplateTableCell();
				// Spans the part's full column range; hidden columns are included in the count.
				rowEditTemplateTableCell.ColumnSpan = lastCol - firstCol;
				// scol is the first sheet column of the range, since visibleColumnIndex is still 0
				// at this point.
				rowEditTemplateTableCell.Attributes.Add("scol", (visibleColumnIndex + firstCol).ToString());
				tableRow.Cells.Add(rowEditTemplateTableCell);

				// The part that does not host the template still gets the spanning cell, and the
				// cells below paint their controls into it.
				if (shouldCreateTemplateRow)
				{
					// set this "editRow" property to keep going on the frozen setting
					tableRow.ID = "editRow";
					RowEditTemplateContainer layoutTemplateContainer = theSpread.RowEditTemplate;
					rowEditTemplateTableCell.Attributes.Add("RowEditTemplate", "true");
					// Binding errors are swallowed and the container is added anyway.
					try
					{ 
						layoutTemplateContainer.DataBind();
					}
					catch
					{
					}
					rowEditTemplateTableCell.Controls.Add(layoutTemplateContainer);
				}
			}
			#region normal row			
			for (int column = firstCol; column < lastCol; column++)
			{
				// Hidden columns in cell layout emit no cell. For existing rows, their non-empty
				// text goes onto the row as attribute "hv" plus the column label.
				if (!theView.GetColumnVisible(column) && theView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode )
				{
					// if this column is not visible, we will also want to include the value in the header element for autotext purposes
					if (!newRow)
					{
						String val = theView.GetText(row, column);
						if (val != null)
						{
							if (val.Length > 0)
							{
								// The label row is ColumnHeader.AutoTextIndex, or the last header
								// row when that index is negative. Example: label Price and text
								// 12 give hvPrice="12".
								int idx = theView.ColumnHeader.AutoTextIndex;
								if (idx < 0)
								{
									idx = Math.Max(0, theView.ColumnHeader.RowCount - 1);
								}
								tableRow.Attributes.Add("hv" + theView.GetColumnLabel(idx, column), val);
							}
						}
					}
				}
				else
				{
					//everything is visible
					int visibleRowFromPrior = 0;
					// if increment loading enabled, we need to figure out how many rows we have loaded previously, for index calculation
					if (theSpread.IncrementLoad && theView.ChildRelationCount == 0 )
					{
						// Only the scrolling-row parts, part 2 and the whole viewport, offset
						// their rows.
						if( frozenPart == 2 || frozenPart < 0 )
						{
							// Rows already sent by earlier batches are counted, so merge lookups
							// use the position since start rather than the position within this
							// batch. Example: start 0 and LastLoadedRow 40 with all rows visible
							// give an offset of 40.
							if (theSpread.LastLoadedRow > theView.FrozenRowCount)
							{
								int start = Math.Max(theView.TopRow, theSpread.safari ? 0 : theView.FrozenRowCount);
								visibleRowFromPrior = GetVisibleRowCount(start, theSpread.LastLoadedRow - start);
							}
						}
					}
					bool visibleCell = false;
					// With RenderCoveredCell set, cells covered by a merge are emitted with
					// display none instead of being skipped, and the panel is flagged with
					// hiddenCells.
					visibleCell = theSpread.RenderCoveredCell;
					if (visibleCell)
					{
						Attributes.Add("hiddenCells", "true");
					}
					bool hideMergedCell = false;
					CellRange mergeCell = null;
					IGroupSupport groups = theView.DataModel as IGroupSupport;
					// Merges apply in cell layout mode, and also to group rows in other layouts.
					if (theView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode || (groups != null && groups.IsGroup(row)))
					{
						mergeCell = cellLayoutModel.Find(visibleRowFromPrior + visibleRowIndex, visibleColumnIndex);
						// With preview rows a merge may not span rows, because a preview row sits
						// between them. The range's first row keeps a one-row version of it, and
						// the other rows lose the merge.
						if (IsPreviewRowMode(theView) && mergeCell != null && mergeCell.RowCount > 1)
						{
							if (mergeCell.Row == visibleRowFromPrior + visibleRowIndex)
							{
								mergeCell = new CellRange(mergeCell.Row, mergeCell.Column, 1, mergeCell.ColumnCount);
							}
							else
							{
								mergeCell = null;
							}
						}
						if (mergeCell != null)
						{
							if (mergeCell.RowCount > 1 || mergeCell.ColumnCount > 1)
							{
								// A position inside a merge that is not its top-left corner is
								// either skipped, with the visible index still advanced, or kept
								// and hidden when covered cells are rendered.
								if (mergeCell.Row != visibleRowFromPrior + visibleRowIndex || mergeCell.Column != visibleColumnIndex)
								{
									if (visibleCell)
									{
										hideMergedCell = true;
									} 
									else 
									{
										visibleColumnIndex++;
										continue;
									}
								}
							}
						}
					}
					// The cell is attached before painting, because CreateCell reaches the table
					// through tc.Parent.Parent when it registers a CSS class.
					TableCell tableCell = new TableCell();
					tableRow.Cells.Add(tableCell);
					// In template mode the painted control goes into the template cell, and the
					// placeholder cell is taken out of the row again.
					if (isTemplateMode)
					{
						CreateCell(tableCell, border, style, row, column, newRow, isTemplateMode, rowEditTemplateTableCell);
						tableRow.Cells.Remove(tableCell);
					}
					else
					{
						CreateCell(tableCell, border, style, row, column, newRow);	
					}
					bool safari = theSpread.safari;
					if( safari && !fixedHeight )
					{
						fixedHeight = true;
						tableCell.Height = tableRow.Height;
					}
					// Only the top-left cell of a merge gets spans. Row-template layout spans the
					// template's visible columns instead of the range width.
					if (mergeCell != null)
					{
						if (mergeCell.RowCount > 1 || mergeCell.ColumnCount > 1)
						{
							if (mergeCell.Row == visibleRowFromPrior + visibleRowIndex && mergeCell.Column == visibleColumnIndex)
							{
								tableCell.RowSpan = mergeCell.RowCount;
								if (theView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode)
								{
									tableCell.ColumnSpan = theView.RowTemplate.VisibleColumnCount;
								}
								else
								{
									tableCell.ColumnSpan = mergeCell.ColumnCount;
								}
								// col holds the sheet column; scol holds the first column of the
								// range plus the visible index.
								tableCell.Attributes.Add("col", column.ToString());
								tableCell.Attributes.Add("scol", (visibleColumnIndex + firstCol).ToString());
							}
						}
					}
					if (visibleCell)
					{
						if (hideMergedCell)
						{
							tableCell.Attributes.CssStyle.Add("display", "none");
						}
					}
					// Advanced for every visible position, so Find stays aligned with the layout
					// grid.
					visibleColumnIndex++;
				}
			}
			#endregion
		}
		/// <summary>
		/// Non-template overload with no template cell.
		/// </summary>
		protected void CreateCell(TableCell tc, Border border, Appearance style, int row, int c, bool newRow)
		{
			CreateCell(tc, border, style, row, c, newRow, false, null);
		}

		/// <summary>
		/// Paints one cell. It composes the StyleInfo (conditional format, group or group-footer
		/// look, lock colors), picks the value and renderer, and writes either a CSS class or an
		/// inline appearance. It then creates an editor, a hidden input or a rendered control, and
		/// adds the formula, note, read-only and editor attributes.
		/// </summary>
		protected void CreateCell(
			TableCell tc, 
			Border border, 
			Appearance style, 
			int row, 
			int c, 
			bool newRow, 
			bool isTemplateMode, 
			TableCell templateCell)
		{
            
			// Under firefox the cell content is clipped to the cell.
			if(theSpread.firefox) {
				tc.Attributes.CssStyle.Add("overflow", "hidden");
			}
			// The new row is addressed as row -1 in every lookup below, including the error
			// matrix, where row + 1 becomes index 0.
			if (newRow)
			{
				row = -1;
			}
			SheetView theView = ActiveSheetView;

			// style and border are shared across the row's cells, so they are cleared before each
			// cell.
			style.ResetAll();
			border.ResetAll();

			StyleInfo cellInfo = theView.GetStyleInfo(row, c);
			NamedStyle cfStyle = null;
			// Conditional formats are matched against model coordinates and the stored value, and
			// a matching style is merged over cellInfo. Any exception is ignored and leaves the
			// plain style.
			if (theView.StyleModel is IConditionalFormatSupport ) 
			{
				IConditionalFormatSupport csm = (IConditionalFormatSupport) theView.StyleModel;
				try 
				{
					object ov = theView.GetValue(row, c);
					int modelRow = theView.GetModelRowFromViewRow(row);
					int modelColumn = theView.GetModelColumnFromViewColumn(c);
					cfStyle = csm.GetValidConditionalFormat(modelRow, modelColumn, ov, theView.DataModel);
					if (cfStyle != null)
					{
						cellInfo.Merge(cfStyle, true);
					}
				} 
				catch 
				{
				}
			}
            
			if (theView.DataModel is IGroupSupport) 
			{
				IGroupSupport groups = (IGroupSupport) theView.DataModel;
				// Group rows take the group's CSS class, or copy its look field by field, and are
				// indented 15 pixels per ancestor group. Example: a group two levels deep gets a
				// 30-pixel left margin.
				if (groups.IsGroup(row)) 
				{
					tc.Attributes.Add("group", "1");
					Group group = groups.GetGroup(row);
					GroupInfo gi = theView.GetGroupInfo(group);
					if (gi.CssClass != null && gi.CssClass.Length > 0) 
					{
						tc.CssClass = gi.CssClass;
					} 
					else 
					{
						cellInfo.BackColor = gi.BackColor;
						cellInfo.ForeColor = gi.ForeColor;
						cellInfo.Font = gi.Font;
						cellInfo.Border = gi.Border;
						cellInfo.HorizontalAlign = gi.HorizontalAlign;
						cellInfo.VerticalAlign = gi.VerticalAlign;
						cellInfo.Background = gi.Background;
						cellInfo.TabStop = gi.TabStop;
					}
					int level = 0;
					while (group.Parent != null) 
					{
						level += 1;
						group = group.Parent;
					}
					if (level > 0)
					{
						cellInfo.Margin = new Inset(level * 15, 0, 0, 0);
					}
				} 
				else if (groups.IsGroupFooter(row)) 
				{
					// Group footers take the footer's class or copy its look; they are not
					// indented.
					GroupFooter groupFooter = groups.GetGroupFooter(row);
					GroupInfo gi = theView.GetGroupFooterInfo(groupFooter);
					if (gi.CssClass != null && gi.CssClass.Length > 0) 
					{
						tc.CssClass = gi.CssClass;
					} 
					else 
					{
						cellInfo.BackColor = gi.BackColor;
						cellInfo.ForeColor = gi.ForeColor;
						cellInfo.Font = gi.Font;
						cellInfo.Border = gi.Border;
						cellInfo.HorizontalAlign = gi.HorizontalAlign;
						cellInfo.VerticalAlign = gi.VerticalAlign;
						cellInfo.Background = gi.Background;
						cellInfo.TabStop = gi.TabStop;
					}
				}
			}
			// Locked cells on a protected sheet get the lock colors, except on group header rows.
			bool locked = theView.Protect && cellInfo != null && cellInfo.IsPropertySet(SheetStyleProperty.Locked) && cellInfo.Locked;
			if (locked) 
			{
				IGroupSupport groups = theView.DataModel as IGroupSupport;
				if (groups == null || !groups.IsGroup(row)) 
				{
					if (theView.LockBackColor != Color.Empty)
					{
						cellInfo.BackColor = theView.LockBackColor;
					}
					if (theView.LockForeColor != Color.Empty)
					{
						cellInfo.ForeColor = theView.LockForeColor;
					}
				}
			}

			// The value follows GetValue's rules for posted edits, defaults, formatting and
			// encoding.
			object val = GetValue(row, c, newRow, isTemplateMode);
			Control control = null;
			// The cell's renderer, or the sheet default when none is set; group headers replace it
			// below.
			IRenderer render = GetRenderer(row, c);
            
			IGroupSupport groupModel = theView.DataModel as IGroupSupport;
			// Group headers render as an image cell showing plus or minus according to expansion
			// state. Their text is first offered to FetchGroupText handlers, which may replace it.
			if (groupModel != null && groupModel.IsGroup(row))
			{
				render = theView.GetHeaderRender();
				string image = null;
				Group group = groupModel.GetGroup(row);
				string text = null;
				if (val != null)
				{
					text = val.ToString();
				}
				FetchGroupTextEventArgs e = new FetchGroupTextEventArgs(group, text);
				theSpread.FireFetchGroupTextEvent(e);
				val = e.Text;
				bool expanded = group.Expanded;
				// The image comes from an embedded web resource when LoadFromDll is true;
				// otherwise it comes from the client folder, with the assembly version in the
				// path.
				bool loadFromDll = theSpread.LoadFromDll(theSpread.Page);
				if (loadFromDll)
				{
					if (expanded)
					{
						image = theSpread.Page.ClientScript.GetWebResourceUrl(typeof(RalraNo), "FarPoint.Web.Spread.img.minus.gif");
					}
					else
					{
						image = theSpread.Page.ClientScript.GetWebResourceUrl(typeof(RalraNo), "FarPoint.Web.Spread.img.plus.gif");
					}
				}
				else
				{
					string version = theSpread.GetAssemblyVersion();
					if (expanded)
					{
						image = RalraNo.GetFpClientLocation() + "/ralrano/" + version + "/img/minus.gif";
					}
					else
					{
						image = RalraNo.GetFpClientLocation() + "/ralrano/" + version + "/img/plus.gif";
					}
				}
				// A custom image from GetImage(1) when expanded, or GetImage(0) when collapsed,
				// overrides the default image.
				string groupImage = null;
				if (expanded)
				{
					groupImage = theSpread.GetImage(1);
				}
				else
				{
					groupImage = theSpread.GetImage(0);
				}
				if (groupImage != null && groupImage.Length > 0)
				{
					image = groupImage;
				}
				((ImageCellType) render).ImageUrl = image;
				// The text goes to the right of the image and the image is aligned to the
				// baseline, through whichever of the two renderer types applies.
				if (render is ImageRenderer)
				{
					((ImageRenderer)render).TextOnRight = true;
				}
				else if (render is ImageCellType)
				{
					((ImageCellType)render).TextOnRight = true;
				}
				if (render is ImageRenderer)
				{
					((ImageRenderer) render).ImageAlign = ImageAlign.Baseline;
				}
				else if (render is ImageCellType)
				{
					((ImageCellType) render).ImageAlign = ImageAlign.Baseline;
				}
			}
			Inset margin = null;

			// True when validation failed and the error matrix holds a message for this cell.
			// Sheet rows are stored one index lower down (row 4 at index 5) and the new row at
			// index 0.
			bool styleOn = (!theSpread.IsValid && !newRow && GetError(row + 1, c) != null) ||
				(!theSpread.IsValid && newRow != false && GetError(0, c) != null);
			
			// Only renderers that implement ICSSClassSupport, or the plain DefaultRenderer, can
			// emit a class. A renderer with its own non-empty CssClass keeps it and takes the
			// inline path.
			bool canRenderClass = (render is ICSSClassSupport || render.GetType().Equals(typeof(DefaultRenderer)));
			bool iscssClassSupport = (render is ICSSClassSupport && ((ICSSClassSupport) render).CssClass != null && ((ICSSClassSupport)render).CssClass.Length != 0);
			    
			// Class path: with no error, class rendering enabled on the spread and a suitable
			// renderer, the style becomes a class registered on the enclosing table. Cells with
			// errors always take the inline path, so the message style can be merged.
			if (!styleOn && canRenderClass && theSpread.RenderCSSClassInner && !iscssClassSupport)
			{				
				// Empty values drop underline, strikeout and overline from the style;
				// TagCloudCellType cells drop only the underline.
				if ( val == null || val.ToString().Length == 0) 
				{
					if (cellInfo.CellType is TagCloudCellType) 
					{
						cellInfo.Font.Underline = false;
					} 
					else 
					{
						cellInfo.Font.Underline = false;
						cellInfo.Font.Strikeout = false;
						cellInfo.Font.Overline = false;
					}
				}
				// A class is registered only when the cell sits in a row inside a table; a
				// detached cell gets none.
				if(tc.Parent != null && tc.Parent.Parent != null) {
					String clazz = theSpread.AddStyle(cellInfo, (Control) tc.Parent.Parent, row, false);
					if (clazz != null && clazz.Length > 0) 
					{
						tc.CssClass = clazz;
					}
					// add class name for group footer info if applicable
					GroupFooter groupFooter = groupModel != null ? groupModel.GetGroupFooter(row) : null;
					// Group footers append their own class after the generated one.
					if (groupFooter != null)
					{
						GroupInfo gi = theView.GetGroupFooterInfo(groupFooter);
						if (gi.CssClass != null && gi.CssClass.Length > 0) 
						{
							tc.CssClass = clazz + " " + gi.CssClass;
						}
					}
				}
			} 
			else 
			{                
				// Inline path: the appearance comes from the style, merged with MessageRowStyle
				// for cells with errors, plus the border and margin when they are set.
				if(cellInfo != null) 
					cellInfo.GetAppearance(style);

				if (styleOn)
				{
					style.Merge(theView.MessageRowStyle, true);
				}
				if( cellInfo != null && cellInfo.IsPropertySet(SheetStyleProperty.Border)) 
					border.Copy(cellInfo.Border);

				if(cellInfo != null && cellInfo.IsPropertySet(SheetStyleProperty.Margin))
				{
					margin = cellInfo.Margin;
				}
				PaintCellBorder(tc, row, c, border);
			}

			// In the web-based designer, cells in a hidden model row or column are painted with
			// InvisibleColor.
			if (RalraNo.InWebBasedDesigner)
			{
				int modelRow = theView.GetModelRowFromViewRow(row);
				int modelCol = theView.GetModelColumnFromViewColumn( c );
				if (!theView.RowAxisModel.GetVisible(modelRow) || !theView.ColumnAxisModel.GetVisible(modelCol))
				{
					style.BackColor = cellInfo.BackColor = SheetView.InvisibleColor;
				}
			}

			if(cellInfo != null)
			{ 
				if (cellInfo.IsPropertySet(SheetStyleProperty.Background)) 
				{
					// The background is written as part of the class when the class path was
					// taken, and inline otherwise.
					Background.Apply(tc, cellInfo.Background, theSpread, !styleOn && canRenderClass && theSpread.RenderCSSClassInner && !iscssClassSupport); 
				}
				// Only a false TabStop is emitted.
				if (cellInfo.IsPropertySet(SheetStyleProperty.TabStop))
				{
					if (cellInfo.TabStop == false)
					{
						tc.Attributes.Add("TabStop", cellInfo.TabStop.ToString().ToLower());
					}
				}
			}
			bool autoPostBack = false;
			// For the new row, an auto-postback renderer has AutoPostBack switched off while
			// painting, and the value is restored afterwards for other cells painted with it.
			if (row == -1 && render is IAutoPostBack)
			{
				autoPostBack = ((IAutoPostBack)render).AutoPostBack;
				((IAutoPostBack)render).AutoPostBack = false;
			}

			// Editability comes from the data model, in model coordinates.
			bool editable = theView.DataModel.IsEditable(theView.GetModelRowFromViewRow(row),theView.GetModelColumnFromViewColumn(c));
			// cellList is true only in Normal and RowMode; cells in other modes are marked
			// readonly below.
			bool cellList = (theView.OperationMode == OperationMode.Normal || theView.OperationMode == OperationMode.RowMode);
			bool cellLocked = theView.Protect && cellInfo != null && cellInfo.IsPropertySet(SheetStyleProperty.Locked) && cellInfo.Locked;
            
			// In the web-based designer, data-bound columns are treated as locked.
			if (RalraNo.InWebBasedDesigner && theView.DataModel is IDataSourceSupport)
			{
				IDataSourceSupport dataModel = theView.DataModel as IDataSourceSupport;
				int dataColumn = theView.GetModelColumnFromViewColumn(c);
				if (dataModel.IsColumnBound(dataColumn))
				{
					cellLocked = true;
				}
			}

			// Template mode builds the cell's control as an editor where possible; CloneEditor
			// marks the cell only while painting.
			if (isTemplateMode)
			{
				tc.Attributes.Add("CloneEditor", "true");
				bool renderEditors = theView.RenderEditors;
				bool editorHandled = false;
				// With RenderEditors, an unlocked cell that has an editor shows it when editable.
				// A locked cell falls through to the branches below.
				if (renderEditors && theView.GetEditor(row, c) != null)
				{
					if ((!theView.Protect || cellInfo == null || !cellInfo.IsPropertySet(SheetStyleProperty.Locked) || !cellInfo.Locked))
					{
						if (editable)
						{
							// always render editor
							control = CreateEditorControl(theView, row, c, tc, cellInfo, val, style, border, margin, true);
						}
						editorHandled = true;
					}
				}
				// Otherwise the new row, or the edit row under down-level editing rules, gets an
				// editor. When none can be made, a hidden input keeps the value and a display
				// control is rendered.
				if (!editorHandled && (newRow || (theSpread.IsNewRow == false && !renderEditors && ( 
					theView.OperationMode == OperationMode.Normal 
					|| theView.OperationMode == OperationMode.RowMode 
					|| theView.OperationMode == OperationMode.SingleSelect ) 
					&& theView.EditRow == row)))
				{
					if (!theView.Protect || cellInfo == null || !cellInfo.IsPropertySet(SheetStyleProperty.Locked) || !cellInfo.Locked)
					{
						if (!cellLocked && editable)
						{
							control = CreateEditorControl(theView, row, c, tc, cellInfo, val, style, border, margin, false);
						}
					}
					if (control == null)
					{
						// The hidden input is named row,column, for example -1,3 for column 3 of
						// the new row, so the value is still posted without an editor.
						System.Web.UI.HtmlControls.HtmlInputHidden hiddenControl = new System.Web.UI.HtmlControls.HtmlInputHidden();
						if (val != null)
						{
							hiddenControl.Value = val.ToString();
						}
						hiddenControl.ID = row + "," + c;
						tc.Controls.Add(hiddenControl);
						control = CreateControl1(theView, row, c, tc, cellInfo, val, style, border, margin, editable, cellList, true);
					}
				}
				if (control == null)
				{
					control = CreateControl1(theView, row, c, tc, cellInfo, val, style, border, margin, editable, cellList, false);
				}
				// Controls other than images stretch to the full cell width.
				if (control is WebControl && !(control is System.Web.UI.WebControls.Image))
				{
					((WebControl)control).Width = System.Web.UI.WebControls.Unit.Percentage(100.0);
				}
				tc.Attributes.Remove("CloneEditor");
			}
			else if (render is IRenderer2)
			{
				// A combo box with a button copies the cell's explicit back color onto the
				// Appearance before painting.
				if (render is ComboBoxCellType && ((ComboBoxCellType)render).ShowButton && cellInfo!=null && cellInfo.IsPropertySet(SheetStyleProperty.BackColor))
				{
					// set BackColor of styleinfo applied to the cell to avoid paintcell overwrite
					style.BackColor = cellInfo.BackColor;
				}
				// Non-editable cells are passed to IRenderer2 as locked; the control ID is
				// row,column.
				control = ((IRenderer2)render).PaintCell(row+","+c, tc, style, margin, val, true, !editable ? true : cellLocked, theSpread.IsPrint, cellList);
			}
			else
			{
				control = render.PaintCell(row + "," + c, tc, style, margin, val, true);
			}
			if (row == -1 && render is IAutoPostBack)
			{
				((IAutoPostBack)render).AutoPostBack = autoPostBack;
			}

			// IRenderer2 can supply a script URL that depends on the spread.
			string rendererUrl = render.RendererClientScriptUrl;
			if (render is IRenderer2)
			{
				rendererUrl = ((IRenderer2) render).RendererClientScriptUrl2(theSpread);
			}
			// The renderer script is attached as a CSS behavior, except in design mode and under
			// firefox.
			if (!designMode && rendererUrl != null && control is WebControl && !theSpread.firefox)
			{
				((WebControl) control).Attributes.CssStyle.Add("behavior", "url(" + theSpread.ResolveUrl(rendererUrl) + ")");
			}
			// The template keeps the first control and style recorded for each column and hosts
			// the control in the template cell; repeated calls for the same column add nothing.
			if (isTemplateMode)
			{
				if (!theSpread.RowEditTemplate.editors.Contains(c))
					theSpread.RowEditTemplate.editors.Add(c, control);
				if (!theSpread.RowEditTemplate.Styles.Contains(c))
					theSpread.RowEditTemplate.Styles.Add(c, cellInfo);
				if (templateCell != null && control != null && !templateCell.Controls.Contains(control))
				{
					templateCell.Controls.Add(control);
				}
			}
			else
			{
				tc.Controls.Add(control);
			}

			// Formulas are published with their leading "=".
			String formulaText = theView.GetFormula(row, c);
			if (formulaText != null && formulaText.Length > 0)
			{
				tc.Attributes.Add("FpFormula", "=" + formulaText);
			}

			// The tooltip shows the validation error when there is one, and the cell note
			// otherwise.
			string noteText = null;
			if (!theSpread.IsValid && !newRow && GetError(row + 1, c) != null ||
				!theSpread.IsValid && newRow != false && GetError(0, c) != null)
			{
				noteText = GetError(row + 1, c);
			}
			else
			{
				noteText = theView.GetNote(row, c);
			}
			if (noteText != null && noteText.Length > 0)
			{
				tc.Attributes.Add("title", noteText);
			}

			// Expando renderers share one hidden panel. The cell refers to it through FpRef, and
			// editor IDs are written on the panel instead of the cell.
			WebControl viewer = tc;
			if (render is IExpandoSupport)
			{
				viewer = GetExpando(render);
				tc.Attributes.Add("FpRef", viewer.ClientID);
				((IExpandoSupport) render).ApplyAttributes(viewer);
			}
            
			// Editors and validators are registered only outside design mode.
			if (designMode == false)
			{
				CreateEditors(tc, style, row, c, viewer);
			}
			// Non-editable cells, cells outside Normal and RowMode, and locked cells become
			// readonly; an existing FpCellType is preserved as CellType.
			if (!editable || !cellList || cellLocked)
			{
				if (tc.Attributes["FpCellType"] != null)
				{
					tc.Attributes.Add("CellType", tc.Attributes["FpCellType"]);
				}
				tc.Attributes.Add("FpCellType", "readonly");

				if (control is WebControl)
				{
					// Check box, radio list and combo controls are disabled; under firefox the
					// inner CheckBox is disabled as well.
					if (render is CheckBoxCellType || render is RadioButtonListCellType || render is ComboBoxCellType)
					{
						((WebControl) control).Enabled = false;
						if (theSpread.firefox && render is CheckBoxCellType && 
							((WebControl) control).Controls.Count > 0 && 
							((WebControl) control).Controls[0] is CheckBox)
						{
							((CheckBox) ((WebControl) control).Controls[0]).Enabled = false;
						}
					}
				}
			}
			// Buttons in non-editable or locked cells are disabled and lose their click handler.
			if (!editable || cellLocked)
			{
				if (control is WebControl) 
				{
					if(render is ButtonCellType || render is ButtonRenderer)
					{
						((WebControl) control).Enabled = false;
						((WebControl) control).Attributes.Remove("onclick");
					}
				}
			}
			// On group headers the first image inside the control toggles expansion. Printing or a
			// disabled spread leaves the image without a handler.
			if (groupModel != null && groupModel.IsGroup(row) && theSpread.Enabled && !theSpread.IsPrint)
			{
				for (int i = 0; i < control.Controls.Count; i++)
				{
					Control c1 = control.Controls[i];
					if (c1 is System.Web.UI.WebControls.Image) 
					{
						((System.Web.UI.WebControls.Image) c1).Attributes.Add("onclick", GetExpandCmdString(row));
						break;
					}
				}
			}			
		}

		/// <summary>
		/// Builds the script that expands a group row. With client script it is a direct client
		/// call (the firefox form looks the element up by ID); without it, a postback of
		/// "ExpandView, row". It is empty when there is no spread or page.
		/// </summary>
		private string GetExpandCmdString(int row)
		{
			RalraNo sp = theSpread;
			if (sp == null)
			{
				return "";
			}
			string cmd = "";
			if (sp.Page != null)
			{
				if (sp.EnableClientScript)
				{
					if(sp.firefox)
						cmd = "the_ralraNo.ExpandRow(document.getElementById('" + sp.ClientID + "'), " + row + "); return false;";
					else 
						cmd = "javascript:" + sp.ClientID + ".ExpandRow(" + row + "); return false;";
				}
				else
				{
					cmd = "javascript:" + sp.Page.ClientScript.GetPostBackEventReference(sp, "ExpandView, " + row) + ";";
				}
			}
			return cmd;
		}
        
		protected object GetValue(int row, int col, bool newRow)
		{
			return GetValue(row, col, newRow, false);
		}

		/// <summary>
		/// Picks the value to show. Existing rows use the posted edit value when client script is
		/// on and that value is neither null nor Unchanged, and the sheet value otherwise. The new
		/// row uses the posted value only after failed validation; otherwise a bound column's
		/// default is used, and Unchanged becomes null.
		/// </summary>
		protected object GetValue(int row, int col, bool newRow, bool isTemplate)
		{
			SheetView theView = ActiveSheetView;
			bool valid = false;
			object val = null;
            
			if (!newRow)
			{
				if (theSpread.EnableClientScript)
				{
					val = theSpread.GetEditValue(row, col);
				}
				// valid means a posted value was taken; such text is shown as typed and is not
				// formatted below.
				valid = !(val == null || val == RalraNo.Unchanged);
				if (!valid)
				{
					val = theView.GetValue(row, col);					
				}
			}
			else 
			{
				if (!theSpread.IsValid && theSpread.EnableClientScript)
				{
					val = theSpread.GetEditValue(-1, col);
				}
				valid = !(val == null || val == RalraNo.Unchanged );
				// A bound column of the new row is pre-filled from GetDefaultValue, which may copy
				// a parent key in child views.
				if (!valid && theView.DataModel is IDataSourceSupport) 
				{
					IDataSourceSupport dataModel = (IDataSourceSupport) theView.DataModel;
					System.Data.DataView view = dataModel.GetDataView(false);
					if (view != null && theView.IsColumnBound(col)) 
					{
						int dataCol = theView.GetModelColumnFromViewColumn(col);
						dataCol = dataModel.GetDataColumnFromModelColumn(dataCol);
						val = GetDefaultValue(view, dataModel, dataCol);
					}
				}
				if (val == RalraNo.Unchanged)
				{
					val = null;
				}
            }

			IFormatter fm = theView.GetFormatter(row, col);
			// Only model values are formatted. Argument, overflow and format exceptions leave the
			// raw value.
			if (fm != null && val != null && !valid)
			{
				try
				{
					// Coordinates outside the sheet, such as -1 for the new row, skip the
					// parse-format handling.
					if (0 <= row && row < theView.RowCount && 0 <= col && col < theView.ColumnCount)
					{
						if (theView.GetCellType(row, col) is IParseFormatSupport && theView.StyleModel is IParseFormatSupport)
						{
							ICellType ct = theView.GetCellType(row, col);
							IParseFormatSupport ctf = (IParseFormatSupport) ct;
							IParseFormatSupport smf = (IParseFormatSupport) theView.StyleModel;
							string culture = string.Empty;
							IFormatProvider fp = null;
							bool treatAsGeneralCellType = false;
							// Unless a GeneralCellType has its own format string, the style
							// model's parse culture and provider are lent to the cell type for
							// this one format call and cleared afterwards.
							if (!(ct is GeneralCellType && ((GeneralCellType) ct).FormatString != null && ((GeneralCellType) ct).FormatString.Length > 0))
							{
								smf.GetParseFormat(row, col, ref culture, ref fp);
								ctf.SetParseFormat(row, col, culture, fp);
								treatAsGeneralCellType = true;
							}
							val = fm.Format(val);
							if (treatAsGeneralCellType)
							{
								ctf.SetParseFormat(row, col, null, null);
							}
						}
						else
						{
							val = fm.Format(val);
						}
					}
					else
					{
						val = fm.Format(val);
					}
				}
				catch (System.ArgumentException)
				{
				}
				catch (System.OverflowException)
				{
				}
				catch (System.FormatException)
				{
				}
			}
			// Encoding needs a page with a server object and EncodeValue on the spread, and only
			// strings are encoded.
			if (this.Page != null && this.Page.Server != null)
			{
				if (theSpread.EncodeValue && val != null && val is string)
				{
					bool doEncode = true;
					// Without client script, the new row and the edit row in Normal or RowMode
					// stay unencoded; template cells also stay unencoded.
					if (!theSpread.EnableClientScript)
					{
						if (newRow || (theSpread.IsNewRow == false && !theView.RenderEditors && (
							theView.OperationMode == OperationMode.Normal 
							|| theView.OperationMode == OperationMode.RowMode ) 
							&& theView.EditRow == row))
						{
							doEncode = false;
						}
					}
					if (isTemplate)
					{
						doEncode = false;
					}
					if (doEncode)
					{
						val = this.Page.Server.HtmlEncode(val.ToString());
					}
				}
			}
			return val;
		}

		/// <summary>
		/// Returns the hidden panel for a renderer, creating it on first use. Example ID:
		/// LastLoadedRow 40, part 2 and the first panel give FpRef40p2r0, so successive load
		/// batches get different IDs.
		/// </summary>
		private WebControl GetExpando(IRenderer render)
		{
			WebControl viewer = null;
			if (!expandoList.ContainsKey(render))
			{
				viewer = new SSPanel();
				if (frozenPart >= 0)
				{
					viewer.ID = "FpRef" + theSpread.LastLoadedRow + "p" + frozenPart + "r" + expandoList.Count;
				}
				else
				{
					viewer.ID = "FpRef" + theSpread.LastLoadedRow + "r" + expandoList.Count;
				}
				viewer.Attributes.CssStyle.Add("display", "none");
               
				Controls.Add(viewer);                
				expandoList.Add(render, viewer);
			}
			else
			{
				viewer = expandoList[render] as WebControl;
			}
			return viewer;
		}

		protected void CreateEditors(TableCell tc, Appearance style, int row, int col)
		{
			CreateEditors(tc, style, row, col, null);
		}

		/// <summary>
		/// Ensures the cell's editor and validator controls exist once per build and points the
		/// cell at them. When wc is given, it receives the editor reference instead of the cell.
		/// </summary>
		protected void CreateEditors(TableCell tc, Appearance style, int row, int col, WebControl wc)
		{
			SheetView theView = ActiveSheetView;
			 
			IEditor editor = theView.GetEditor(row, col);
			if (editor != null)
			{
				object key = editor;
				if (!editorList.ContainsKey(key))
				{
					// The hidden editor control is built with no ID and an empty value.
					Control control = editor.GetEditorControl(null, tc, style, null, "", true);
					if (control != null)
					{
						Controls.Add(control);
						// Under load on demand, IDs include LastLoadedRow and the part, e.g.
						// Fp40p2e0, so batches do not collide; otherwise the control keeps the ID
						// it came with.
						if (theSpread.AllowLoadOnDemand)
						{
							if (frozenPart >= 0)
							{
								control.ID = "Fp" + theSpread.LastLoadedRow + "p" + frozenPart + "e" + editorList.Count;
							}
							else
							{
								control.ID = "Fp" + theSpread.LastLoadedRow + "e" + editorList.Count;
							}
						}
						else
						{
							control.ID = control.ID;
						}
						if (control is WebControl)
						{
							((WebControl) control).Attributes.CssStyle.Add("display", "none");
							((WebControl) control).Attributes.CssStyle.Add("position", "absolute");
						}
						// The sheet's default editor is published once on the spread, and cells
						// that use it get no FpEditorID.
						if (editor == defaultEditor)
						{
							theSpread.Attributes.Add("FpDefaultEditorID", control.ClientID);
						}
						else
						{
							if (wc != null)
							{
								wc.Attributes.Add("FpEditorID", control.ClientID);
							}
							else
							{
								tc.Attributes.Add("FpEditorID", control.ClientID);
							}
						}
						editorList.Add(key, control.ClientID);

						// The editor script URL is attached as a CSS behavior under the same
						// conditions as renderer scripts.
						string editorUrl = editor.EditorClientScriptUrl;
						if (editor is IEditor2)
						{
							editorUrl = ((IEditor2) editor).EditorClientScriptUrl2(theSpread);
						}
						if (!designMode && editorUrl != null && control is WebControl && !theSpread.firefox)
						{
							((WebControl) control).Attributes.CssStyle.Add("behavior", "url(" + theSpread.ResolveUrl(editorUrl) + ")");
						}
					}
				}
				else
				{
					if (editor != defaultEditor)
					{
						if (wc != null)
						{
							wc.Attributes.Add("FpEditorID", editorList[key].ToString());
						}
						else
						{
							tc.Attributes.Add("FpEditorID", editorList[key].ToString());
						}
					}
				}
			}
			// Created lazily by the first cell of a build, after resetEditorList has set it to
			// null.
			if (validatorHold == null)
			{
				CreateValidatorHold();
			}
			if (editor != null)
			{
				if (!validatorList.ContainsKey(editor))
				{
					BaseValidator validator = editor.GetValidator();
					if (validator != null)
					{
						// Every validator targets the hidden hold box rather than a per-cell
						// input.
						validator.ControlToValidate = validatorHold.ID;
						Controls.Add(validator);
						// Same ID scheme as for editors, with v in place of e.
						if (theSpread.AllowLoadOnDemand)
						{
							if (frozenPart >= 0)
							{
								validator.ID = "Fp" + theSpread.LastLoadedRow + "p" + frozenPart + "v" + validatorList.Count;
							}
							else
							{
								validator.ID = "Fp" + theSpread.LastLoadedRow + "v" + validatorList.Count;
							}
						}
						else
						{
							validator.ID = validator.ID;
						}
						tc.Attributes.Add("FpValidatorID", validator.ClientID);
						// hold all invalid characters being used in the currency validator
						if (editor is CurrencyCellType  && this.Page != null && this.Page.Server != null)
						{
							// With encoding on, a currency validator's symbol is moved out of its
							// attributes into a hidden span with ID validator ID + "cs", holding
							// the HTML-encoded text.
							if (theSpread.EncodeValue)
							{
								String sign = validator.Attributes["CurrencySymbol"];
								if (sign != null && sign.Length > 0)
								{
									validator.Attributes.Remove("CurrencySymbol");
									sign = this.Page.Server.HtmlEncode(sign);

									SSControl signControl = new SSControl("span");
									signControl.ID = validator.ID + "cs";
									signControl.Attributes.CssStyle.Add("display", "none");
									signControl.Controls.Add(new LiteralControl(sign));
									Controls.Add(signControl);
								}
							}
						}
						validatorList.Add(editor, validator.ClientID);
					}
				}
				else
				{
					tc.Attributes.Add("FpValidatorID", validatorList[editor].ToString());
				}
			}
		}

		/// <summary>
		/// Creates a hidden text box with ID ValidatorHold plus the part, e.g. ValidatorHold2 or
		/// ValidatorHold-1. It is created only when FindControl finds no control with that ID.
		/// </summary>
		protected void CreateValidatorHold()
		{
			string id = null;
			id = "ValidatorHold" + frozenPart;
            
			if (FindControl(id) == null)
			{
				validatorHold = new TextBox();
				Controls.Add(validatorHold);
				validatorHold.Attributes.CssStyle.Add("position", "absolute");
				validatorHold.Attributes.CssStyle.Add("display", "none");
				validatorHold.ID = id;
			}
		}

		/// <summary>
		/// The sheet's renderer for the cell, falling back to the sheet default; the result is null
		/// only when there is no active sheet.
		/// </summary>
		protected IRenderer GetRenderer(int r, int c)
		{
			SheetView theView = ActiveSheetView;
			if (theView != null)
			{
				IRenderer render = theView.GetRenderer(r, c);
				if (render == null)
				{
					render = GetDefaultRenderer();
				}
				return render;
			}
			return null;
		}

		protected IRenderer GetDefaultRenderer()
		{
			SheetView theView = ActiveSheetView;
			if (theView != null)
			{
				return theView.GetDefaultRenderer();
            }
			return null;
		}

		/// <summary>
		/// Scans from firstCol for the first visible column; when none is visible it returns
		/// firstCol + ColumnCount.
		/// </summary>
		protected int GetFirstVisibleCol()
		{
			SheetView theView = ActiveSheetView;
			int c;
			c = theView.firstCol;
			for (c = theView.firstCol; c < theView.firstCol + theView.ColumnCount; c++)
			{
				if (theView.GetColumnVisible(c))
				{
					break;
				}
			}
			return c;
		}

		/// <summary>
		/// A null or empty border leaves the cell untouched.
		/// </summary>
		protected void PaintCellBorder(TableCell tc, int row, int c, Border border)
		{
			if (border != null && !border.IsEmpty)
				Border.ApplyBorder(tc, border);
		}

		/// <summary>
		/// Down Level Serialization.
		/// </summary>
		protected void CreateDownLevelControl()
		{
			// Builds the script-free rendering. It lays out cells, row header, column header,
			// corner and footer, then builds an outer table with title bar, pagers, group bar,
			// command bar and hierarchy bar around a grid of header, data, new, message, preview
			// and footer rows. Design mode also sizes panels to the spread height.
			SheetView theView = ActiveSheetView;
			if (theView == null)
			{
				return;
			}
			// Corner cells spanning all header or footer rows are emitted once per build; these
			// flags track that.
			cornerCreated = false;
			footerCornerCreated = false;
			// When printing, the panel background is not set here; print() colors the last table
			// instead.
			if(!theSpread.IsPrint) 
				this.BackColor = theView.BackColor;

			// reset the vertical scroll position when paging is off
			if (theView.AllowPage == false)
			{ 
				theView.TopRow = 0;
			}

			visibleCols = this.GetVisibleColCount(false);
			visibleRows = this.GetVisibleRowCount(false);

			// Printing starts at row 0 instead of TopRow.
			int firstVisibleRow = theView.TopRow;
			if (theSpread.IsPrint)
			{
				firstVisibleRow = 0;
			}
			// Visible position of the new row, counted from the first rendered row.
			int newRowIndex = -1;
			if (theSpread.IsNewRow)
			{
				newRowIndex = 0;
				for (int i = firstVisibleRow; i < theView.EditRow; i += 1)
				{
					if (theView.GetRowVisible(i))
					{
						newRowIndex++;
					}
				}
			}
			// Position of the validation message row: the visible rows before EditRow plus one,
			// just below the edit row. Example: first row 0 and EditRow 3 with all rows visible
			// give 4.
			int errorMessageIndex = -1;
			if (theSpread.IsValid == false)
			{
				errorMessageIndex = 0;
				for (int i = firstVisibleRow; i < theView.EditRow; i++)
				{
					if (theView.GetRowVisible(i))
					{
						errorMessageIndex++;
					}
				}
				errorMessageIndex++;
			}

			cellLayoutModel = new LayoutModel(theSpread);
			if (newRowIndex >= 0)
			{
				cellLayoutModel.TempRows.Add(newRowIndex);
			}
			// Both extra rows are registered in every layout that covers data rows, the row header
			// included.
			if (errorMessageIndex >= 0)
			{
				cellLayoutModel.TempRows.Add(errorMessageIndex);
			}
			int bottomRow = GetBottomRow();

			int frozenRowCount = theView.FrozenRowCount;
			// True only when paging is on and at least one frozen row is visible; frozen rows are
			// then rendered at the top of every page.
			bool visibleFrozeRow = false;
			for (int i = 0; i < frozenRowCount; i++)
			{
				if (theView.GetRowVisible(i) && theView.AllowPage)
				{
					visibleFrozeRow = true;
					break;
				}
			}
			// With visible frozen rows, the page begins after them, so they are not rendered
			// twice.
			if (frozenRowCount > firstVisibleRow)
			{
				// FrozenRow > topRow, This will not allow to print some rows again
				if (visibleFrozeRow)
				{
					firstVisibleRow = frozenRowCount;
				}
			}
			ISheetSpanModel mergeModel = new DefaultSheetSpanModel();
			// Only the row count is clamped. frozenCol is 0 for any non-negative
			// FrozenColumnCount, so down-level scans start at column 0.
			int frozenRow = Math.Min(theView.FrozenRowCount, Math.Max(0,theView.RowCount));
			int frozenCol = Math.Min(0, theView.FrozenColumnCount);
			
			if(theSpread.safari)
			{
				frozenRow = frozenCol = 0;
			}

			// With visible frozen rows, merges are scanned separately for the frozen band (rows 0
			// to frozenRow - 1) and for the page band of visibleRows rows.
			if (visibleFrozeRow)
			{
				FindAutoMergeRow(mergeModel, 0, frozenCol, frozenRow - 1, theView.ColumnCount - 1);
				FindAutoMergeCol(mergeModel, 0, frozenCol, frozenRow - 1, theView.ColumnCount - 1);
				FindAutoMergeRow(mergeModel, firstVisibleRow, 0, firstVisibleRow + visibleRows - 1, theView.ColumnCount - 1);    
				FindAutoMergeCol(mergeModel, firstVisibleRow, 0, firstVisibleRow + visibleRows - 1, theView.ColumnCount - 1); 
			} 
			else 
			{
				// Otherwise a single scan runs from the first rendered row to bottomRow - 1.
				FindAutoMergeRow(mergeModel, firstVisibleRow, 0, bottomRow - 1, theView.ColumnCount - 1);
				FindAutoMergeCol(mergeModel, firstVisibleRow, 0, bottomRow - 1, theView.ColumnCount - 1);
			}
            
			int visibleFrozRowCount = GetVisibleFrozRowCount();
			GetVisibleFrozColCount();
			if(theSpread.safari)
			{
				visibleFrozRowCount = 0;
			}
			// The layout passes mirror the merge bands: first the sheet spans, then the auto-merge
			// ranges.
			if (visibleFrozeRow)
			{
				cellLayoutModel.CreateLayoutModel(visibleFrozRowCount, visibleCols, 0, 0, frozenRowCount, theView.ColumnCount, theView.SpanModel, theView.RowAxisModel, theView.ColumnAxisModel);
				cellLayoutModel.CreateLayoutModel(visibleRows, visibleCols, firstVisibleRow, 0, visibleRows + firstVisibleRow, theView.ColumnCount, theView.SpanModel, theView.RowAxisModel, theView.ColumnAxisModel);
			}
			else
			{
				cellLayoutModel.CreateLayoutModel(visibleRows, visibleCols, firstVisibleRow, 0, bottomRow, theView.ColumnCount, theView.SpanModel, theView.RowAxisModel, theView.ColumnAxisModel);
			}
			if (visibleFrozeRow)
			{
				cellLayoutModel.CreateLayoutModel(visibleFrozRowCount, visibleCols, 0, 0, frozenRowCount, theView.ColumnCount, mergeModel, theView.RowAxisModel, theView.ColumnAxisModel);
				cellLayoutModel.CreateLayoutModel(visibleRows, visibleCols, firstVisibleRow, 0, visibleRows + firstVisibleRow, theView.ColumnCount, mergeModel, theView.RowAxisModel, theView.ColumnAxisModel);
			}
			else
			{
				cellLayoutModel.CreateLayoutModel(visibleRows, visibleCols, firstVisibleRow, 0, bottomRow, theView.ColumnCount, mergeModel, theView.RowAxisModel, theView.ColumnAxisModel);      
			}

			// The row-header layout uses the same bands and temporary rows as the cell layout, so
			// header and cell rows stay aligned.
			int visibleRowHeaderColCount = GetVisibleColCount(true);
			rowHeaderLayoutModel = new LayoutModel(theSpread);
			if (newRowIndex >= 0)
			{
				rowHeaderLayoutModel.TempRows.Add(newRowIndex);
			}
			if (errorMessageIndex >= 0)
			{
				rowHeaderLayoutModel.TempRows.Add(errorMessageIndex);
			}
			if (visibleFrozeRow)
			{
				rowHeaderLayoutModel.CreateLayoutModel(visibleFrozRowCount, visibleRowHeaderColCount, 0, 0, visibleFrozRowCount, theView.RowHeader.ColumnCount, theView.RowHeaderSpanModel, theView.RowAxisModel, theView.RowHeaderColumnAxisModel, true, false);
				rowHeaderLayoutModel.CreateLayoutModel(visibleRows, visibleRowHeaderColCount, firstVisibleRow, 0, visibleRows + firstVisibleRow, theView.RowHeader.ColumnCount, theView.RowHeaderSpanModel, theView.RowAxisModel, theView.RowHeaderColumnAxisModel, true, false);
			}
			else
			{
				rowHeaderLayoutModel.CreateLayoutModel(visibleRows, visibleRowHeaderColCount, firstVisibleRow, 0, bottomRow, theView.RowHeader.ColumnCount, theView.RowHeaderSpanModel, theView.RowAxisModel, theView.RowHeaderColumnAxisModel, true, false);
			}
            
			// Column header and footer layouts cover all their rows; the corner layout spans the
			// visible header rows by the visible row-header columns.
			int visibleColHeaderRowCount = GetVisibleRowCount(true);
			colHeaderLayoutModel = new LayoutModel(theSpread);
			colHeaderLayoutModel.CreateColHeaderCellLayoutModel(visibleColHeaderRowCount, visibleCols, theView.ColumnHeader.RowCount, theView.ColumnCount);
            
			cornerLayoutModel = new LayoutModel(theSpread);            
			cornerLayoutModel.CreateLayoutModel(visibleColHeaderRowCount, visibleRowHeaderColCount, 0, 0, theView.SheetCorner.RowCount, theView.SheetCorner.ColumnCount, theView.SheetCornerSpanModel, theView.SheetCornerRowAxisModel, theView.SheetCornerColumnAxisModel, true, true);

			int visibleColFooterRowCount = GetVisibleRowCount(false, true);
			colFooterLayoutModel = new LayoutModel(theSpread);
			colFooterLayoutModel.CreateColFooterCellLayoutModel(visibleColFooterRowCount, visibleCols, theView.ColumnFooter.RowCount, theView.ColumnCount);            

			// Outer table that stacks the bars and the grid in rows.
			Table upperLevelTable = new Table();
			upperLevelTable.BorderWidth = Unit.Pixel(0);
			upperLevelTable.CellPadding = 0;
			upperLevelTable.CellSpacing = 0;
			theSpread.IsUpperLevel();

			// Top-level spreads copy their inline style (outside design mode), width and border
			// onto this panel and the outer table, and a percentage width becomes 100% on both.
			// Nested spreads just fill their cell.
			if (theSpread.GetParentSpread() == null)
			{
				if (!designMode)
				{
					IEnumerator e = theSpread.Style.Keys.GetEnumerator();
					while (e.MoveNext())
					{
						string key = (string) e.Current;
						this.Style.Add(key, theSpread.Style[key]);
					}
				}

				Width = theSpread.Width;
				
				if(Width.Type == UnitType.Percentage) {
					this.Width = upperLevelTable.Width = Unit.Percentage(100.0);
				}
				else {
					upperLevelTable.Width = Width;
				}
				upperLevelTable.Height = Unit.Empty;
				if (!designMode)
				{					
					// The outer table draws the spread border, except when printing without
					// firefox; in that case the grid table draws it.
					if (!theSpread.IsPrint || theSpread.firefox)
					{
						upperLevelTable.Style.Add("border-color", RalraNo.GetColorValue(theSpread.BorderColor));
						upperLevelTable.Style.Add("border-width", theSpread.BorderWidth.ToString());
						upperLevelTable.Style.Add("border-style", theSpread.BorderStyle.ToString());
						if (theSpread.firefox || theSpread.safari)
						{
							upperLevelTable.Style.Add("border-collapse", "separate");
						}
					}
				}
				upperLevelTable.CssClass = theSpread.CssClass;
			}
			else
			{
				upperLevelTable.Style.Add("border-width", "0");
				upperLevelTable.Width = Unit.Percentage(100.0);
			}
			Controls.Add(upperLevelTable);

			// pos tracks the pixels left for the grid in design mode; each bar subtracts its
			// height.
			int pos = (int) theSpread.Height.Value;
			// In design mode a missing Height or Width falls back to values parsed from the inline
			// style, and parse errors keep the defaults.
			if (designMode)
			{
				if (theSpread.Height.IsEmpty)
				{
					try
					{
						Unit unit = Unit.Parse(theSpread.Style["height"]);
						pos = (int) unit.Value;
					}
					catch
					{
					}
				}
				if (theSpread.Width.IsEmpty)
				{
					try
					{
						this.Width = Unit.Parse(theSpread.Style["width"]);
						Unit unit = this.Width;
						if (unit.Type == UnitType.Percentage)
						{
							this.Width = upperLevelTable.Width = Unit.Percentage(100.0);
						} 
						else 
						{
							upperLevelTable.Width = this.Width;
						}
					}
					catch
					{
					}
				}
			}

			// Estimated pager height for the designer, chosen by font size. Example: a 10-point
			// font gives (int)(1.5 * 10) + 3 = 18, a 14-pixel font gives 17, and slider mode needs
			// at least 28.
			int pagerHeight = 24;
			if (designMode)
			{
				if (theSpread.Pager.Font.Size.Type == FontSize.XXSmall)
				{
					pagerHeight = 16;
				}
				else if (theSpread.Pager.Font.Size.Type == FontSize.XSmall)
				{
					pagerHeight = 20;
				}
				else if (theSpread.Pager.Font.Size.Type == FontSize.Smaller)
				{
					pagerHeight = 21;
				}
				else if (theSpread.Pager.Font.Size.Type == FontSize.Small)
				{
					pagerHeight = 22;
				}
				else if (theSpread.Pager.Font.Size.Type == FontSize.Larger)
				{
					pagerHeight = 26;
				}
				else if (theSpread.Pager.Font.Size.Type == FontSize.Medium)
				{
					pagerHeight = 25;
				}
				else if (theSpread.Pager.Font.Size.Type == FontSize.Large)
				{
					pagerHeight = 32;
				}
				else if (theSpread.Pager.Font.Size.Type == FontSize.XLarge)
				{
					pagerHeight = 42;
				}
				else if (theSpread.Pager.Font.Size.Type == FontSize.XXLarge)
				{
					pagerHeight = 61;
				}
				if (theSpread.Pager.Font.Size.Unit.Type == UnitType.Pixel)
				{
					if (theSpread.Pager.Font.Size.Unit.Value > 0)
					{
						pagerHeight = ((int) theSpread.Pager.Font.Size.Unit.Value) + 3;
					}
				}
				if (theSpread.Pager.Font.Size.Unit.Type == UnitType.Point)
				{
					if (theSpread.Pager.Font.Size.Unit.Value > 0)
					{
						double pixel = 1.5;
						pagerHeight = (int) (pixel * theSpread.Pager.Font.Size.Unit.Value) + 3;
					}
				}
				if (theSpread.Pager.Mode == PagerMode.Slider)
				{
					pagerHeight = Math.Max(pagerHeight, 28);
				}
			}

			// The title bar row spans all visible columns, plus the row-header columns when they
			// are shown.
			TitleBar titleBar = null;
			if (theSpread.TitleInfo.Visible || theSpread.ActiveSheetView.TitleInfo.Visible)
			{
				titleBar = new TitleBar(theSpread, designMode);
				titleBar.ID = "titleBar";
				TableCell tc = new TableCell();
				tc.ColumnSpan = GetVisibleColCount(false);
				if (theSpread.RowHeaderVisible)
				{
					tc.ColumnSpan += theView.RowHeader.ColumnCount;
				}
				tc.Controls.Add(titleBar);
				TableRow tr = new TableRow();
				tr.Cells.Add(tc);
				upperLevelTable.Rows.Add(tr);
				if (designMode)
				{
					pos -= (int) titleBar.Height.Value;
				}
			}
			if (theView.AllowPage)
			{
				// The top pager serves the Top, TopBottom and TopCommandBar positions.
				if (theSpread.Pager.Position == PagerPosition.Top || theSpread.Pager.Position == PagerPosition.TopBottom || theSpread.Pager.Position == PagerPosition.TopCommandBar)
				{
					Pager pager = new Pager(theSpread, designMode, true);
					pager.ID = "Pager1";
					TableRow tr = new TableRow();
					upperLevelTable.Rows.Add(tr);
					tr.Cells.Add(pager);
					pager.ColumnSpan = GetVisibleColCount(false);
					if (theSpread.RowHeaderVisible)
					{
						pager.ColumnSpan += theView.RowHeader.ColumnCount;
					}
					if (designMode)
					{
						pos -= pagerHeight;
						pager.Height = Unit.Pixel(pagerHeight);
					}
				}
			}
			// The group bar appears only when grouping and the bar are enabled and the spread is
			// not printing.
			GroupBar groupBar = null;
			if (theView.AllowGroup && theView.GroupBarVisible && !theSpread.IsPrint)
			{
				groupBar = new GroupBar(theSpread, designMode);
				groupBar.ID = "groupBar";
				groupBar.Height = Unit.Pixel(theView.GroupBarHeight);
				groupBar.BackColor = theView.GroupBarBackColor;
				TableRow tr = new TableRow();
				upperLevelTable.Rows.Add(tr);
				TableCell tc = new TableCell();
				tr.Cells.Add(tc);
				tc.Controls.Add(groupBar);
				tc.ColumnSpan = GetVisibleColCount(false);
				if (theSpread.RowHeaderVisible)
				{
					tc.ColumnSpan += theView.RowHeader.ColumnCount;
				}
				if (designMode)
				{
					pos -= theView.GroupBarHeight;
					groupBar.Width = theSpread.Width;
				}
			}
			// Estimated command bar height for the designer; image-button bars keep 27.
			int commandBarHeight = 27;
			if (designMode && theSpread.CommandBar.ButtonType != ButtonType.ImageButton)
			{
				if (theSpread.CommandBar.Font.Size.Type == FontSize.XXSmall)
				{
					commandBarHeight = 23;
				}
				else if (theSpread.CommandBar.Font.Size.Type == FontSize.Small)
				{
					commandBarHeight = 30;
				}
				else if (theSpread.CommandBar.Font.Size.Type == FontSize.Larger)
				{
					commandBarHeight = 33;
				}
				else if (theSpread.CommandBar.Font.Size.Type == FontSize.Medium)
				{
					commandBarHeight = 33;
				}
				else if (theSpread.CommandBar.Font.Size.Type == FontSize.Large)
				{
					commandBarHeight = 43;
				}
				else if (theSpread.CommandBar.Font.Size.Type == FontSize.XLarge)
				{
					commandBarHeight = 57;
				}
				else if (theSpread.CommandBar.Font.Size.Type == FontSize.XXLarge)
				{
					commandBarHeight = 85;
				}
			}
			bool onBottom = true;
			onBottom = theSpread.CommandBarOnBottom;
			CommandBar commandBar = null;
			if (!onBottom)
			{
				// The command bar row appears when the bar is visible or sheet tabs must show
				// (policy Always, or AsNeeded with more than one sheet).
				if (theSpread.CommandBar.Visible || theSpread.Tab.TabControlPolicy == TabControlPolicy.Always || (theSpread.Tab.TabControlPolicy == TabControlPolicy.AsNeeded && theSpread.Tab.Count > 1))
				{
					commandBar = new CommandBar(theSpread, designMode);
					commandBar.ID = "commandBar";
					TableRow tr = new TableRow();
					if (!theSpread.CommandBar.BackColor.IsEmpty && theSpread.CommandBar.BackColor != Color.Transparent)
					{
						tr.Attributes.CssStyle.Add("background-color", RalraNo.GetColorValue(theSpread.CommandBar.BackColor));
					}
					upperLevelTable.Rows.Add(tr);
					TableCell tc = new TableCell();
					tc.ColumnSpan = GetVisibleColCount(false);
					if (theSpread.RowHeaderVisible)
					{
						tc.ColumnSpan += theView.RowHeader.ColumnCount;
					}
					tr.Cells.Add(tc);
					tc.Controls.Add(commandBar);
					if (designMode)
					{
						pos -= commandBarHeight;
						commandBar.Height = Unit.Pixel(commandBarHeight);
					}
				}
			}
			// The hierarchy bar appears when the active sheet has a child view, unless the top
			// spread is printing.
			bool isHierView = theSpread.Sheets[theSpread.ActiveSheetViewIndex].ChildView != null;
			if (isHierView && !theSpread.GetTopSpread().IsPrint)
			{
				HierBar hierBar = new HierBar(theSpread, designMode);
				hierBar.ID = "hierBar";
				TableRow tr = new TableRow();
				upperLevelTable.Rows.Add(tr);
				tr.Cells.Add(hierBar);
				hierBar.ColumnSpan = GetVisibleColCount(false);
				if (theSpread.RowHeaderVisible)
				{
					hierBar.ColumnSpan += theView.RowHeader.ColumnCount;
				}
				if (designMode)
				{
					pos -= (int) hierBar.Height.Value;
				}
			}
			// r is the sheet's first row index and offsets the header and footer row numbering.
			int r = theView.firstRow;
			// curSurplus is the visible header-row index here, and later the visible data-row
			// index.
			int curSurplus = 0;
			int surplus = 0;
			// Grid table holding the header and data rows, and footer rows outside design mode.
			Table viewTable = new TableEx(theSpread, false, designMode);
			viewTable.ID = "viewTable";
			viewTable.Style.Add("border-width", "0");
			viewTable.Width = Unit.Percentage(100.0);
			viewTable.CellSpacing = theView.CellSpacing;
			viewTable.CellPadding = 0;
			viewTable.BorderWidth = Unit.Pixel(1);
			viewTable.GridLines = theView.GridLines;
			if (theSpread.firefox && theView.CellSpacing > 0)
			{
				viewTable.GridLines = GridLines.None;
				viewTable.Attributes.Add("border", "1");
			}
			// When printing without firefox, the grid table carries the spread's border.
			if (theSpread.IsPrint && !theSpread.firefox)
			{
				viewTable.Style.Add("border-color", RalraNo.GetColorValue(theSpread.BorderColor));
				viewTable.Style.Add("border-width", theSpread.BorderWidth.ToString());
				viewTable.Style.Add("border-style", theSpread.BorderStyle.ToString());
			}
			if (theView.GridLines != GridLines.None)
			{
				viewTable.BorderWidth = Unit.Pixel(1);
				viewTable.BorderStyle = BorderStyle.Solid;
				if (theView.GridLineColor != Color.Empty && theView.GridLineColor != Color.Transparent)
				{
					viewTable.BorderColor = theView.GridLineColor;
					viewTable.Attributes.Add("bordercolor", RalraNo.GetColorValue(theView.GridLineColor));
				}
			}
			
			TableRow workRow = new TableRow();
			upperLevelTable.Rows.Add(workRow);
			TableCell tableCell1 = new TableCell();
			workRow.Cells.Add(tableCell1);
			tableCell1.VerticalAlign = VerticalAlign.Top;
			Panel panel1 = null;
			// In design mode the grid sits in a clipping panel whose height is set at the end from
			// pos.
			if (designMode)
			{
				panel1 = new Panel();
				panel1.Height = Unit.Pixel(20);
				panel1.Attributes.CssStyle.Add("overflow", "hidden");
				tableCell1.Controls.Add(panel1);
				panel1.Controls.Add(viewTable);
			}
			else
			{
				tableCell1.Controls.Add(viewTable);
			}

			if (theSpread.ColumnHeaderVisible)
			{
				for (int i = r; i < r + theView.ColumnHeader.RowCount; i += 1)
				{
					if (theView.ColumnHeaderRowAxisModel.GetVisible(i))
					{
						// In row-template layout only the last header row is emitted.
						if (theView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode || theView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode && i == r + theView.ColumnHeader.RowCount - 1)
						{
							TableRowEx row = new TableRowEx(theView, TableRowEx.SpreadPart.ColumnHeader, designMode);
							viewTable.Rows.Add(row);
							// A click on a header row posts ActiveSpread. This happens only when
							// not designing or printing, the sheet is not read-only, and
							// AutoPostBack, sorting and grouping are all off.
							if (!designMode && theSpread.Enabled && !theSpread.GetTopSpread().IsPrint && theView.OperationMode != OperationMode.ReadOnly && !theView.AutoPostBack && !theView.AllowSort && !theView.AllowGroup)
							{
								row.Attributes.Add("onclick", GetPostBackCommand("ActiveSpread"));
							}
							CreateTableHeader(i, curSurplus, row);
							// Row-template headers take the template's total row height. surplus
							// adds each row height plus the spacing when the spacing is positive.
							if (theView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode)
							{
								// add Column Header row height using actual total height of template row (rowHeight) instead of visibleRowCount
								row.Height = Unit.Pixel(theView.RowTemplate.GetTotalRowHeight());
							}
							else
							{								
								row.Height = Unit.Pixel(theView.ColumnHeaderRowAxisModel.GetVisible(i) ? theView.ColumnHeaderRowAxisModel.GetSize(i) : 0);
							}
							if (theView.CellSpacing > 0)
							{
								surplus += ((int) row.Height.Value) + theView.CellSpacing;
							}
							else
							{
								surplus += (int) row.Height.Value;
							}
							curSurplus++;
						}
					}
				}
			}
			curSurplus = 0;
			// Frozen rows are rendered first, starting at index 0, and the page then starts with
			// index frozenRowCount.
			if (visibleFrozeRow)
			{
				CreatTableRows(theView, theSpread, viewTable, 0, frozenRowCount, curSurplus);
				curSurplus = frozenRowCount;
			}
			CreatTableRows(theView, theSpread, viewTable, firstVisibleRow, theView.RowCount, curSurplus);
			// Design mode estimates the data height: each visible row plus the spacing, or plus 1
			// for the grid line when the spacing is 0.
			if (designMode)
			{
				for (int i = firstVisibleRow; (theView.AllowPage ? curSurplus < theView.PageSize : true) && i < theView.RowCount; i++)
				{
					if (theView.GetRowVisible(i))
					{
						if (theView.CellSpacing > 0)
						{
							surplus += theView.GetRowHeight(i) + theView.CellSpacing;
						}
						else
						{
							surplus += theView.GetRowHeight(i) + 1;
						}
					}
				}
			}
			// A new row past the last sheet row is appended after the data, followed by a message
			// row when validation failed.
			if (theSpread.IsNewRow)
			{
				if (theView.EditRow >= theView.RowCount)
				{
					CreateDownLevelTableRow(viewTable, theView.RowCount, curSurplus, true);
					curSurplus++;
					if (!theSpread.IsValid)
					{
						CreateMessageRow(viewTable, curSurplus);
						curSurplus++;
					}
				}
			}
			// A design surface gets a 1000-pixel filler row showing the gray area, with a
			// header-colored cell when row headers are visible.
			if (theSpread.Site != null && theSpread.Site.DesignMode)
			{
				TableRow row = new TableRow();
				row.Height = Unit.Pixel(1000);
				viewTable.Rows.Add(row);
				TableCell cell = null;
				if (theView.RowHeader.Visible && theView.RowHeader.ColumnCount > 0)
				{
					cell = new TableCell();
					cell.BackColor = theView.HeaderGrayAreaColor;
					cell.Attributes.CssStyle.Add("border-left", "0px solid " + RalraNo.GetColorValue(theSpread.ActiveSheetView.HeaderGrayAreaColor));
					cell.Attributes.CssStyle.Add("border-right", "1px solid " + RalraNo.GetColorValue(theSpread.ActiveSheetView.HeaderGrayAreaColor));
					if (theView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode )
					{
						cell.ColumnSpan = GetVisibleColCount(true);
					}
					row.Cells.Add(cell);
				}
				cell = new TableCell();
				cell.Attributes.CssStyle.Add("border-right", "0px solid");
				if (theView.GridLines != GridLines.None)
				{
					cell.Attributes.CssStyle.Add("border-top", "0px solid " + RalraNo.GetColorValue(theView.GridLineColor));
				}
				cell.ColumnSpan = GetVisibleColCount(false);
				row.Cells.Add(cell);

			}
			Panel panel2 = null;
			int extraPixels = 0;
			// Footer rows go into a separate clipped table in design mode and into the grid table
			// otherwise.
			if (theSpread.ColumnFooterVisible)
			{
				Table footerTable = null;
				if (designMode)
				{
					footerTable = new TableEx(theSpread, false, designMode);
					footerTable.ID = "footerTable";
					footerTable.Style.Add("border-width", "0");
					footerTable.Width = Unit.Percentage(100.0);
					footerTable.CellSpacing = theView.CellSpacing;
					footerTable.CellPadding = 0;
					footerTable.BorderWidth = Unit.Pixel(1);
					footerTable.GridLines = theView.GridLines;
					if (theView.GridLines != GridLines.None)
					{
						footerTable.BorderWidth = Unit.Pixel(1);
						footerTable.BorderStyle = BorderStyle.Solid;
						if (theView.GridLineColor != Color.Empty && theView.GridLineColor != Color.Transparent)
						{
							footerTable.BorderColor = theView.GridLineColor;
							footerTable.Attributes.Add("bordercolor", RalraNo.GetColorValue(theView.GridLineColor));
						}
					}
					TableRow workRow1 = new TableRow();
					upperLevelTable.Rows.Add(workRow1);
					TableCell workCell1 = new TableCell();
					workRow1.Cells.Add(workCell1);
					workCell1.VerticalAlign = VerticalAlign.Top;
					if (designMode)
					{
						panel2 = new Panel();
						panel2.Height = Unit.Pixel(20);
						panel2.Attributes.CssStyle.Add("overflow", "hidden");
						tableCell1.Controls.Add(panel2);
						panel2.Controls.Add(footerTable);
					}
					else
					{
						workCell1.Controls.Add(footerTable);
					}
				}
				curSurplus = 0;
				for (int i = r; i < r + theView.ColumnFooter.RowCount; i += 1)
				{
					if (theView.ColumnFooterRowAxisModel.GetVisible(i))
					{
						TableRow row;
						// In cell layout the footer uses a plain TableRow; other layouts use
						// TableRowEx.
						if (theView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode )
						{
							row = new TableRow();
						}
						else
						{
							row = new TableRowEx(theView, TableRowEx.SpreadPart.ColumnFooter, designMode);
						}
						if(designMode && footerTable != null)
						{
							footerTable.Rows.Add(row);
						}
						else
						{
							viewTable.Rows.Add(row);
						}
						if (designMode == false && theSpread.Enabled && theSpread.GetTopSpread().IsPrint == false && theView.OperationMode != OperationMode.ReadOnly && theView.AutoPostBack == false && theView.AllowSort == false && theView.AllowGroup == false)
						{
							row.Attributes.Add("onclick", GetPostBackCommand("ActiveSpread"));
						}
						CreateTableFooter(i, curSurplus, row);
						row.Height = Unit.Pixel(theView.ColumnFooterRowAxisModel.GetSize(i));
						// In design mode each footer row reserves at least 19 pixels plus the
						// spacing (or 1). Template layouts use the template height plus one gap
						// per template row.
						if (designMode && pos >= 0)
						{
							int rowHeight = 0;
							if (theView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode )
							{
								if (theView.CellSpacing > 0)
								{
									rowHeight = Math.Max(19, theView.ColumnFooterRowAxisModel.GetSize(i)) + theView.CellSpacing;
								}
								else
								{
									rowHeight = Math.Max(19, theView.ColumnFooterRowAxisModel.GetSize(i)) + 1;
								}
							}
							else
							{
								// set the rendered row size based on template row count
								if (theView.CellSpacing > 0)
								{
									rowHeight = theView.RowTemplate.GetTotalRowHeight() + theView.CellSpacing * (theView.RowTemplate.VisibleRowCount + 1);
								}
								else
								{
									rowHeight = theView.RowTemplate.GetTotalRowHeight() + theView.RowTemplate.VisibleRowCount;
								}
							}
							extraPixels += rowHeight;
						}
						curSurplus++;
					}
				}
			}
			// Bottom command bar, with the same visibility rule as the top one; in a design
			// surface it gets its own height and a white top border.
			commandBar = null;
			if (onBottom)
			{
				if (theSpread.CommandBar.Visible || theSpread.Tab.TabControlPolicy == TabControlPolicy.Always || (theSpread.Tab.TabControlPolicy == TabControlPolicy.AsNeeded && theSpread.Tab.Count > 1))
				{
					commandBar = new CommandBar(theSpread, designMode);
					commandBar.ID = "commandBar";
					TableRow tr = new TableRow();
					if (!theSpread.CommandBar.BackColor.IsEmpty && theSpread.CommandBar.BackColor != Color.Transparent)
					{
						tr.Attributes.CssStyle.Add("background-color", RalraNo.GetColorValue(theSpread.CommandBar.BackColor));
					}
					upperLevelTable.Rows.Add(tr);
					TableCell tc = new TableCell();
					tc.ColumnSpan = GetVisibleColCount(false);
					if (theSpread.RowHeaderVisible)
					{
						tc.ColumnSpan += theView.RowHeader.ColumnCount;
					}
					tr.Cells.Add(tc);
					tc.Controls.Add(commandBar);
					if (theSpread.Site != null && theSpread.Site.DesignMode)
					{
						pos -= commandBarHeight;
						commandBar.Height = Unit.Pixel(commandBarHeight);
						tc.Style.Add("border-top", "1px solid white");
					}
				}
			}
			// Bottom pager for the Bottom and TopBottom positions.
			if (theView.AllowPage)
			{
				if (theSpread.Pager.Position == PagerPosition.Bottom || theSpread.Pager.Position == PagerPosition.TopBottom)
				{
					Pager pager = new Pager(theSpread, designMode, false);
					pager.ID = "Pager2";
					TableRow tr = new TableRow();
					upperLevelTable.Rows.Add(tr);
					tr.Cells.Add(pager);
					pager.ColumnSpan = GetVisibleColCount(false);
					if (theSpread.RowHeaderVisible)
					{
						pager.ColumnSpan += theView.RowHeader.ColumnCount;
					}
					pager.Style.Add("border-top", "1 solid white");
					if (designMode)
					{
						pos -= pagerHeight;
						if (designMode)
						{
							pager.Height = Unit.Pixel(pagerHeight);
						}
					}
				}
			}
			// Final design sizing: subtract twice the spread border plus one pixel per pager. The
			// footer panel gets its rows' height, or whatever height is left, and the grid panel
			// takes the remainder. With a percentage spread height and no panel height, the grid
			// panel uses the accumulated surplus instead.
			if (designMode)
			{
				int totalBorderWidth = 0;
				if (theView.AllowPage)
				{
					if (theSpread.Pager.Position == PagerPosition.Top || theSpread.Pager.Position == PagerPosition.TopBottom || theSpread.Pager.Position == PagerPosition.TopCommandBar)
					{
						totalBorderWidth += 1;
					}
				}
				if (theView.AllowPage)
				{
					if (theSpread.Pager.Position == PagerPosition.Bottom || theSpread.Pager.Position == PagerPosition.TopBottom)
					{
						totalBorderWidth += 1;
					}
				}
				pos -= theSpread.GetBorderWidth() * 2 + totalBorderWidth;
				if (panel2 != null)
				{
					if (extraPixels <= pos)
					{
						pos -= extraPixels;
					}
					else
					{
						extraPixels = Math.Max(pos, 0);
						pos = 0;
					}
					panel2.Height = Unit.Pixel(extraPixels);
				}
				panel1.Height = Unit.Pixel(Math.Max(pos, 0));
				if (designMode)
				{
					if (this.Height.IsEmpty)
					{
						Unit unit = theSpread.Height; 
						if (unit.Type == UnitType.Percentage)
						{
							panel1.Height = Unit.Pixel(surplus);
						}
					}
				}
			}
		}

		/// <summary>
		/// Renders the visible sheet rows from topRow to MaxRow - 1. With paging it stops once
		/// visibleRowIndex reaches PageSize, a count that includes new and message rows.
		/// visibleRowIndex is a by-value copy, so the caller's counter does not change.
		/// </summary>
		private void CreatTableRows(SheetView theView, RalraNo theSpread, Table viewTable, int topRow, int MaxRow, int visibleRowIndex)
		{
			for (int i = topRow; (theView.AllowPage ? visibleRowIndex < theView.PageSize : true) && i < MaxRow; i += 1)
			{
				if (theView.GetRowVisible(i))
				{
					// When a new row is being inserted before row i, it is rendered first,
					// followed by its message row if validation failed.
					if (theSpread.IsNewRow && i == theView.EditRow)
					{
						CreateDownLevelTableRow(viewTable, i, visibleRowIndex, true);
						visibleRowIndex++;
						if (!theSpread.IsValid)
						{
							CreateMessageRow(viewTable, visibleRowIndex);
							visibleRowIndex++;
						}
					}
					CreateDownLevelTableRow(viewTable, i, visibleRowIndex, false);
					visibleRowIndex++;

					bool hiddenTableRow = false;
					IGroupSupport groups = theView.DataModel as IGroupSupport;
					if (groups != null) 
					{
						if (groups.IsGroup(i) || groups.IsGroupFooter(i)) 
						{
							hiddenTableRow = true;
						}
					}
					if (!hiddenTableRow && IsPreviewRowMode(theView)) 
					{
						TableRow newTableRow = new TableRow();
						viewTable.Rows.Add(newTableRow);
						CreatePreviewRow(newTableRow, viewTable, i, visibleRowIndex, false);
					}
					// An existing edit row that failed validation gets its message row directly
					// below it.
					if (theSpread.IsNewRow == false && theSpread.IsValid == false && i == theView.EditRow)
					{
						CreateMessageRow(viewTable, visibleRowIndex);
						visibleRowIndex++;
					}
					bool showDetail = theSpread.HierarchicalView && theView.ChildRelationCount > 0;
					if (showDetail)
					{
						showDetail = theView.IsRowExpanded(i);
					}
					if (showDetail)
					{
						for (int hierRelationIndex = 0; hierRelationIndex < theView.ChildRelationCount; hierRelationIndex++)
						{
							RalraNo childSpread = CreateChildSpread(theView, i, hierRelationIndex);
							if (childSpread != null && theView.GetChildVisible(childSpread.ActiveSheetView))
							{
								// Down-level children get a solid 1-pixel border in the top
								// spread's grid color, and their row gets a matching row-header
								// cell.
								childSpread.BorderWidth = Unit.Pixel(1);
								childSpread.BorderStyle = BorderStyle.Solid;
								childSpread.BorderColor = theSpread.GetTopSpread().ActiveSheetView.GridLineColor;
								TableRow workRow = new TableRow();
								viewTable.Rows.Add(workRow);
								if (theSpread.RowHeaderVisible)
								{
									CreateHeaderRow(i, visibleRowIndex, workRow, true);
								}
								TableCell workCell = new TableCell();
								workRow.Cells.Add(workCell);
								workCell.ColumnSpan = GetVisibleColCount(false);
								// remove any margins
								workCell.Style.Add("padding-left", "0px");
								workCell.Style.Add("padding-right", "0px");
								workCell.Controls.Add(childSpread);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Default postback script, which ignores clicks whose target has its own handler.
		/// </summary>
		private string GetPostBackCommand(string cmd)
		{
			return GetPostBackCommand(cmd, true);
		}

		/// <summary>
		/// Client script for a click. It finds the event target and returns early when the target
		/// is another element with its own onclick (only when checkTarget is set) or is an input,
		/// select or option element; otherwise it posts cmd back to the spread.
		/// </summary>
		private string GetPostBackCommand(string cmd, bool checkTarget)
		{
			string wholeCommand = "var t = event.target; if (t==null) t = event.srcElement;";
			if (checkTarget)
			{
				wholeCommand += "if (t.onclick!=null) if (t!=this) return;";
			}        
			wholeCommand += "if (t.tagName=='INPUT' || t.tagName=='SELECT' || t.tagName=='OPTION') return;";
			wholeCommand += theSpread.Page.ClientScript.GetPostBackEventReference(theSpread, cmd);
			return wholeCommand;
		}

		/// <summary>
		/// Returns the nested spread for one row and relation, reusing a child found by ID. A sheet
		/// with any row span, in cells or row headers, is rejected with InvalidOperationException.
		/// </summary>
		private RalraNo CreateChildSpread(SheetView theView, int row, int relationIndex)
		{
			IEnumerator enumerator = theView.SpanModel.GetEnumerator(0, 0, theView.RowCount, theView.ColumnCount);
			CellRange range;
			while (enumerator.MoveNext())
			{
				range = (CellRange) enumerator.Current;
				if (range.RowCount > 1)
				{
					throw (new InvalidOperationException("The row span is not supported for hierarchical view!"));
				}
			}
			enumerator = theView.RowHeaderSpanModel.GetEnumerator(0, 0, theView.RowCount, theView.RowHeaderColumnCount);
            CellRange r;
			while (enumerator.MoveNext())
			{
				r = (CellRange) enumerator.Current;
				if (r.RowCount > 1)
				{
					throw (new InvalidOperationException("The row span is not supported for hierarchical view!"));
				}
			}

			// The ID joins model row and relation index, e.g. 7_0, so it follows the data row
			// rather than its display position.
			string childUniqueId = theView.GetModelRowFromViewRow(row) + "_" + relationIndex;
			RalraNo childSpread = theSpread.FindChildSpread(childUniqueId);
			if (childSpread == null)
			{            
				SheetView childView = theView.GetChildView(row, relationIndex);
				if (childView == null)
				{
					return null;
				}
				childSpread = new RalraNo();
				childSpread.ID = childUniqueId;            
				childSpread.Sheets.Add(childView);
				childSpread.Sheets[0].IsTrackingViewState = true;
				childSpread.HierarchicalView = true;
				theSpread.AddChildSpread(childSpread);
			}
			else
			{
				// An existing child is given the new sheet when the row's child view has changed.
				SheetView childView = theView.GetChildView(row, relationIndex);
				if (childSpread.ActiveSheetView != childView)
				{
					childSpread.Sheets.Clear();
					childSpread.Sheets.Add(childView);
				}
			}
			// Children never show a command bar.
			childSpread.CommandBar.Visible = false;
			// Down-level children copy header, cell and corner styles, the row-header width and
			// the grid settings from the parent, and paging is turned off; the top spread is then
			// notified. With client script the notice is sent only when the parent's row header is
			// hidden.
			if (theSpread.EnableClientScript == false)
			{
				childSpread.EncodeValue = theSpread.EncodeValue;
				childSpread.Sheets[0].AllowPage = false;
				childSpread.Sheets[0].ColumnHeader.DefaultStyle.CopyFrom(theSpread.ActiveSheetView.ColumnHeader.DefaultStyle);
				childSpread.Sheets[0].RowHeader.DefaultStyle.CopyFrom(theSpread.ActiveSheetView.RowHeader.DefaultStyle);
				childSpread.Sheets[0].DefaultStyle.CopyFrom(theSpread.ActiveSheetView.DefaultStyle);
				childSpread.Sheets[0].RowHeader.Width = theSpread.ActiveSheetView.RowHeader.Width;
				childSpread.Sheets[0].SheetCornerStyle.CopyFrom(theSpread.ActiveSheetView.SheetCornerStyle);
				childSpread.Sheets[0].GridLineColor = theSpread.ActiveSheetView.GridLineColor;
				childSpread.Sheets[0].GridLines = theSpread.ActiveSheetView.GridLines;
				theSpread.GetTopSpread().OnChildViewCreated(childSpread.Sheets[0], childSpread.Pager);
			}
			else if (theSpread.RowHeader.Visible == false)
			{
				theSpread.GetTopSpread().OnChildViewCreated(childSpread.Sheets[0], childSpread.Pager);
			}

			return childSpread;
		}
		protected void SetElementWidth(TableCell tc, int width)
		{
			if (width >= 0)
			{
				tc.Width = Unit.Pixel(width);
			}
		}

		/// <summary>
		/// Preview rows show only when enabled and backed by a template or by a column index inside
		/// the sheet.
		/// </summary>
		internal static bool IsPreviewRowMode(SheetView theView)
		{
			return theView.PreviewRowVisible
			&& (theView.PreviewRowTemplate != null || (theView.PreviewRowColumnIndex >= 0 && theView.PreviewRowColumnIndex < theView.ColumnCount));
		}

		/// <summary>
		/// Adds the full-width preview row under a data row, filled from the template or from the
		/// preview column's value.
		/// </summary>
		protected void CreatePreviewRow(TableRow previewRow, Table table, int row, int visibleRowIndex, bool upperLevel)
		{
			SheetView theView = ActiveSheetView;
			if (upperLevel == false)
			{
				// Down-level: the data row is second to last, because the preview row has already
				// been added. Its row click handler, or its first cell's, is copied so clicking
				// the preview acts on the row.
				TableRow curRow = table.Rows[table.Rows.Count - 2];
				if (curRow != null && curRow.Attributes["onclick"] != null && curRow.Attributes["onclick"].Length > 0)
				{
					previewRow.Attributes.Add("onclick", curRow.Attributes["onclick"]);
				}
				else if (curRow != null && curRow.Cells.Count > 0)
				{
					foreach (TableCell cell in curRow.Cells)
					{
						if (cell.Attributes["onclick"] != null && cell.Attributes["onclick"].Length > 0)
						{
							previewRow.Attributes.Add("onclick", cell.Attributes["onclick"]);
							break;
						}
					}
				}
				previewRow.Attributes.Add("FpKey", row.ToString());		
			}
			// Upper-level preview rows are marked for the client.
			if (upperLevel)
			{
				previewRow.Attributes.Add("previewRow", "true");
			}
			if (upperLevel == false && theSpread.RowHeaderVisible)
			{
				CreateHeaderRow(row, visibleRowIndex, previewRow, false, true);
			}
			// we will not create a rowedittemplate layout here
			TableCell previewCell = new TableCell();
			previewCell.Attributes.CssStyle.Add(HtmlTextWriterStyle.Overflow, "hidden");
			previewRow.Cells.Add(previewCell);
			// A value is read only from a valid preview column.
			object val = null;
			if (theView.PreviewRowColumnIndex >= 0 && theView.PreviewRowColumnIndex < theView.ColumnCount)
			{
				val = GetValue(row, theView.PreviewRowColumnIndex, false);
			}
			IRenderer render = GetDefaultRenderer();
			// The style comes from PreviewRowStyle alone, not from cell styles, and TabStop is
			// forced off when the style is copied.
			StyleInfo cellInfo = new StyleInfo();
			cellInfo.Reset();
			if (!theView.PreviewRowStyle.IsEmpty)
			{
				if (theView.PreviewRowStyle.CssClass != null && theView.PreviewRowStyle.CssClass.Length > 0)
				{
					previewCell.CssClass = theView.PreviewRowStyle.CssClass;
				}
				else
				{
					cellInfo.BackColor = theView.PreviewRowStyle.BackColor;
					cellInfo.ForeColor = theView.PreviewRowStyle.ForeColor;
					cellInfo.Font = theView.PreviewRowStyle.Font;
					cellInfo.Border = theView.PreviewRowStyle.Border;
					cellInfo.HorizontalAlign = theView.PreviewRowStyle.HorizontalAlign;
					cellInfo.VerticalAlign = theView.PreviewRowStyle.VerticalAlign;
					cellInfo.Background = theView.PreviewRowStyle.Background;
					cellInfo.TabStop = false;
					cellInfo.Margin = theView.PreviewRowStyle.Margin;
				}
			}
			Border border = new Border();
			border.ResetAll();
			Inset margin = null;
			Appearance style = new Appearance();
			style.ResetAll();
			bool canRenderClass = (render is ICSSClassSupport || render.GetType().Equals(typeof(DefaultRenderer)));
			bool iscssClassSupport = (render is ICSSClassSupport && ((ICSSClassSupport) render).CssClass != null && ((ICSSClassSupport)render).CssClass.Length != 0);
			// Same class-or-inline choice as in CreateCell, without the error case.
			if (canRenderClass && theSpread.RenderCSSClassInner && !iscssClassSupport)
			{
				if (val == null || val.ToString().Length == 0)
				{
					cellInfo.Font.Underline = false;
					cellInfo.Font.Strikeout = false;
					cellInfo.Font.Overline = false;
				}
				if (previewCell.Parent != null && previewCell.Parent.Parent != null)
				{
					string clazz = theSpread.AddStyle(cellInfo, previewCell.Parent.Parent, row, false);
					if (clazz != null && clazz.Length > 0)
					{
						previewCell.CssClass = clazz;
					}
				}
			}
			else
			{
				if(cellInfo != null) 
					cellInfo.GetAppearance(style);

				if (cellInfo != null && cellInfo.IsPropertySet(SheetStyleProperty.Border))
				{
					border.Copy(cellInfo.Border);
				}

				if (cellInfo != null && cellInfo.IsPropertySet(SheetStyleProperty.Margin))
				{
					margin = cellInfo.Margin;
				}
			}

			if (RalraNo.InWebBasedDesigner)
			{
				int modelRow = theView.GetModelRowFromViewRow( row );
				if (!theView.RowAxisModel.GetVisible( modelRow ))
				{
					style.BackColor = cellInfo.BackColor = SheetView.InvisibleColor;
				}
			}
			if (cellInfo != null && cellInfo.IsPropertySet(SheetStyleProperty.Background))
			{
				Background.Apply(previewCell, cellInfo.Background, theSpread, canRenderClass && theSpread.RenderCSSClassInner && !iscssClassSupport);
			}
			if (cellInfo != null && cellInfo.IsPropertySet(SheetStyleProperty.TabStop))
			{
				if (cellInfo.TabStop == false)
				{
					previewCell.Attributes.Add("TabStop", cellInfo.TabStop.ToString().ToLower());
				}
			}
			// Down-level preview rows of selected or active rows use the selection colors and
			// border, except on the edit row.
			if (upperLevel == false && designMode == false && theSpread.GetTopSpread().IsPrint == false)
			{
				if (row != theView.EditRow)
				{
					if (row == theView.ActiveRow && (theView.AutoPostBack == false || theView.PreviewRowColumnIndex == theView.ActiveColumn) || theView.SelectionModel.IsSelected(row, theView.PreviewRowColumnIndex))
					{
						if (theView.SelectionBackColor != Color.Empty)
						{
							style.BackColor = theView.SelectionBackColor;
						}
						if (theView.SelectionForeColor != Color.Empty)
						{
							style.ForeColor = theView.SelectionForeColor;
						}
						if (theView.SelectionBorder != null && !theView.SelectionBorder.IsEmpty)
						{
							border.Copy(theView.SelectionBorder);
						}
					}
				}
			}
			PaintCellBorder(previewCell, row, theView.PreviewRowColumnIndex, border);
			// fillSelf decides whether this part draws the content. With frozen columns only one
			// part does, chosen by the same more-than-half rule as for the row edit template.
			bool fillSelf = true;
			int columnSpan = 0;

			int firstCol = 0;
			int lastCol = theView.ColumnCount;
			// if freeze is used
			if (upperLevel && !theSpread.safari && theView.FrozenColumnCount > 0) 
			{
				if (frozenPart ==0 ||frozenPart == 2)
				{
					lastCol = theView.FrozenColumnCount;
				}
				else
				{
					firstCol = theView.FrozenColumnCount;
				}
				bool isFirstSpread = (frozenPart == 0 || frozenPart == 2);
				fillSelf = theView.FrozenColumnCount > theView.ColumnCount/2 ? 
					isFirstSpread : !isFirstSpread;
			}
			// Row-template layout spans the template width; otherwise the cell spans the part's
			// visible columns.
			if (theView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode)
			{
				columnSpan = theView.RowTemplate.VisibleColumnCount;
			}
			else
			{
				for (int c = firstCol; c < lastCol; c++)
				{
					if (theView.GetVisible(theView.ColumnAxisModel, c))
					{
						columnSpan += 1;
					}
				}
			}
			if (fillSelf)
			{
				if (theView.PreviewRowTemplate != null)
				{
					// Template containers are cached per row on the spread: instantiated once,
					// then rebound on every build.
					PreviewRowTemplateContainer previewContainer = theSpread.PreviewRowTemplates[row] as PreviewRowTemplateContainer;
					if (previewContainer == null) {
						previewContainer = new PreviewRowTemplateContainer(theView, row);
						previewContainer.ID = "PreviewRowTemplateContainer" + row.ToString();
						theView.PreviewRowTemplate.InstantiateIn(previewContainer);
						theSpread.PreviewRowTemplates[row] = previewContainer;
					}
					previewContainer.DataBind();
					previewCell.Controls.Add(previewContainer);						
				} 
				else 
				{
					Control control = null;
					control = render.PaintCell("", previewCell, style, margin, val, false);
					previewCell.Controls.Add(control);
				}
			}
			// Template-based parts and empty parts copy colors, alignment and font onto the cell
			// itself, since no renderer painted them.
			if (theView.PreviewRowTemplate != null || !fillSelf)
			{
				previewCell.BackColor = style.BackColor;
				previewCell.ForeColor = style.ForeColor;
				previewCell.HorizontalAlign = style.HorizontalAlign;
				previewCell.VerticalAlign = style.VerticalAlign;
				previewCell.Font.CopyFrom( style.Font );
			}
			previewCell.ColumnSpan = columnSpan;
			if (upperLevel)
			{
				previewCell.Attributes.Add("scol", "0");
			}
		}

		/// <summary>
		/// Adds a row of validation messages under the edit row or new row, one cell per visible
		/// column, honoring merges.
		/// </summary>
		protected void CreateMessageRow(Table table, int visibleRowIndex)
		{
			SheetView theView = ActiveSheetView;
			TableRow row = new TableRow();
			table.Rows.Add(row);
			// Error matrix index of the edit row; the new row instead reads index 0.
			int r = theView.EditRow + 1;
			if (theSpread.RowHeaderVisible)
			{
				CreateHeaderRow(r, visibleRowIndex, row, true);
			}
			Appearance style = new Appearance();
			int firstCol = theView.firstCol;
			int visibleColumnIndex = 0;
			for (int c = firstCol; c < firstCol + theView.ColumnCount; c ++)
			{
				if (theView.GetColumnVisible(c))
				{
					CellRange mergeCell = cellLayoutModel.Find(visibleRowIndex, visibleColumnIndex);
					if (mergeCell != null)
					{
						if (mergeCell.RowCount > 1 || mergeCell.ColumnCount > 1)
						{
							if (mergeCell.Row != visibleRowIndex || mergeCell.Column != visibleColumnIndex)
							{
								visibleColumnIndex++;
								continue;
							}
						}
					}
					TableCell cell = new TableCell();
					style.ResetAll();
					// Every message cell uses MessageRowStyle and the default renderer.
					style.Merge(theView.MessageRowStyle);

					object val = null;
					if (theSpread.IsNewRow)
					{
						val = GetError(0, c);
					}
					else
					{
						val = GetError(r, c);
					}
					Control control = null;
					IRenderer render = this.GetDefaultRenderer();
					control = render.PaintCell("", cell, style, null, val, false);
					cell.Controls.Add(control);
                    
					row.Cells.Add(cell);
					visibleColumnIndex++;
				}
			}
		}

		/// <summary>
		/// Emits one column-header row: corner cells when the row header is shown, then one
		/// ColumnHeaderCell per visible column, with merges and click postbacks.
		/// </summary>
		protected void CreateTableHeader(int r, int visibleRowIndex, TableRow row)
		{
			SheetView theView = ActiveSheetView;
			if (theView == null)
			{
				return;
			}

			StyleInfo cellInfo = new StyleInfo();
			int startCol = theView.firstCol;
			// With AllowTableCorner, each header row gets its own corner cells from the corner
			// layout and cornerCreated stays false. Otherwise one corner cell spanning all header
			// rows is emitted once.
			if (cornerCreated == false && theSpread.RowHeaderVisible)
			{
				if (theSpread.ActiveSheetView.AllowTableCorner) 
				{
					int cornerColumnIndex = 0;
					for (int c = startCol; c < startCol + theView.SheetCorner.ColumnCount; c += 1)
					{
						if (theView.SheetCornerColumnAxisModel.GetVisible(c) || theView.LayoutMode != SheetView.LayoutModeType.CellLayoutMode )
						{
							// Row-template layout emits only the last corner column.
							if (theView.LayoutMode != SheetView.LayoutModeType.RowTemplateLayoutMode || c == theView.SheetCorner.ColumnCount - 1)
							{
								CellRange mergeCell = null;
								if (theView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode )
								{
									mergeCell = cornerLayoutModel.Find(visibleRowIndex, cornerColumnIndex);
									if (mergeCell != null)
									{
										if (mergeCell.RowCount > 1 || mergeCell.ColumnCount > 1)
										{
											if (mergeCell.Row != visibleRowIndex || mergeCell.Column != cornerColumnIndex)
											{
												cornerColumnIndex++;
												continue;
											}
										}
									}
								}

								CornerCell cell = new CornerCell(theSpread);
								if(theView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode )
								{
									cell.Attributes.Add("rtlPart", "c");
								}
								row.Cells.Add(cell);
								cellInfo.Reset();
								// Corner and header styles use r modulo AltRowCount to pick the
								// alternating row style.
								theView.SheetCornerStyleModel.GetCompositeInfo(r, c, r % theView.SheetCornerStyleModel.AltRowCount, cellInfo);
								cell.CreateCornerCell(r, c, cellInfo, theView.SheetCornerDataModel.GetValue(r, c));

								if (mergeCell != null)
								{
									if (mergeCell.RowCount > 1 || mergeCell.ColumnCount > 1)
									{
										if (mergeCell.Row == visibleRowIndex && mergeCell.Column == cornerColumnIndex)
										{
											cell.RowSpan = mergeCell.RowCount;
											cell.ColumnSpan = mergeCell.ColumnCount;
										}
									}
								}
								cornerColumnIndex++;
							}
						}
					}
				}
				else 
				{
					cornerCreated = true;
					TableCell tc = new TableCell();
					if (theView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode)
					{
				    	tc.Attributes.Add("rtlPart", "c");
					}
					row.Cells.Add(tc);
					CreateTableCorner(tc, false);
				}
			}

			int visibleColumnIndex = 0;
			for (int c = startCol; c < startCol + theView.DataModel.ColumnCount; c += 1)
			{
				if (theView.GetColumnVisible(c) || theView.LayoutMode != SheetView.LayoutModeType.CellLayoutMode )
				{
					CellRange mergeCell = null;
					if (theView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode )
					{
						mergeCell = colHeaderLayoutModel.Find(visibleRowIndex, visibleColumnIndex);
						if (mergeCell != null)
						{
							if (mergeCell.RowCount > 1 || mergeCell.ColumnCount > 1)
							{
								if (mergeCell.Row != visibleRowIndex || mergeCell.Column != visibleColumnIndex)
								{
									visibleColumnIndex++;
									continue;
								}
							}
						}
					}
					ColumnHeaderCell cell = new ColumnHeaderCell(theSpread);
					row.Cells.Add(cell);
					if (theView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode)
					{
						// Under firefox, header cells get explicit pixel widths summed over the
						// merged columns. Example: columns 60 and 80 pixels wide merged together
						// give 140.
						if (theSpread.firefox)
						{
							int width = 0;
							int colCount = 1;
							if (mergeCell != null && mergeCell.ColumnCount > 1)
							{
								colCount = mergeCell.ColumnCount;
							}
							for (int i = 0; i < colCount; i++)
							{
								width += theView.GetColumnWidth(c + i);
							}
							cell.Width = Unit.Pixel(width);
						}
					}
					cellInfo.Reset();
					int modelCol = theView.GetModelColumnFromViewColumn(c);
					theView.ColumnHeaderStyleModel.GetCompositeInfo(r, modelCol, r % theView.ColumnHeaderStyleModel.AltRowCount, cellInfo);
					cell.CreateHeaderCell(r, c, cellInfo, theView.GetColumnLabel(r, c));
					// With AutoPostBack each header cell posts ColumnHeaderClick,row,column.
					if (designMode == false && theView.AutoPostBack && theSpread.GetTopSpread().IsPrint == false)
					{
						cell.Attributes.Add("onclick", GetPostBackCommand("ColumnHeaderClick," + r + "," + c, false));
					}
					if (mergeCell != null)
					{
						if (mergeCell.RowCount > 1 || mergeCell.ColumnCount > 1)
						{
							if (mergeCell.Row == visibleRowIndex && mergeCell.Column == visibleColumnIndex)
							{
								cell.RowSpan = mergeCell.RowCount;
								cell.ColumnSpan = mergeCell.ColumnCount;
							}
						}
					}
					visibleColumnIndex++;
				}            
			}
			// In a design surface the first header row ends with a gray-area cell spanning all
			// header rows.
			if (theSpread.Site != null && theSpread.Site.DesignMode && visibleRowIndex == 0)
			{
				TableCell grayCell = new TableCell();
				grayCell.BackColor = theSpread.ActiveSheetView.HeaderGrayAreaColor;
				grayCell.RowSpan = theView.ColumnHeader.RowCount;
				if (theView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode)
				{
					grayCell.Attributes.Add("ControlType", "chgrayarea");
					grayCell.RowSpan = 1;
				}
				row.Cells.Add(grayCell);
				grayCell.Attributes.CssStyle.Add("border-top", "0px solid " + RalraNo.GetColorValue(theSpread.ActiveSheetView.HeaderGrayAreaColor));
				grayCell.Attributes.CssStyle.Add("border-bottom", "1px solid " + RalraNo.GetColorValue(theSpread.ActiveSheetView.HeaderGrayAreaColor));
			}
		}

		/// <summary>
		/// Footer counterpart of CreateTableHeader: one corner cell spanning all footer rows, then
		/// footer cells whose values come from the footer model.
		/// </summary>
		protected void CreateTableFooter(int r, int visibleRowIndex, TableRow row)
		{
			SheetView theView = ActiveSheetView;
			if (theView == null)
			{
				return;
			}

			StyleInfo cellInfo = new StyleInfo();
			int startCol = theView.firstCol;
			if (footerCornerCreated == false && theSpread.RowHeaderVisible)
			{
				footerCornerCreated = true;
				TableCell tc = new TableCell();
				if (theView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode )
				{
				    tc.Attributes.Add("rtlPart", "cf");
				}
				row.Cells.Add(tc);
				CreateTableFooterCorner(tc, false);
			}

			ColumnFooterCell cell;
			int visibleColumnIndex = 0;
			for (int c = startCol; c < startCol + theView.DataModel.ColumnCount; c += 1)
			{
				if (theView.GetColumnVisible(c) || theView.LayoutMode != SheetView.LayoutModeType.CellLayoutMode )
				{
					CellRange mergeCell = null;
					if (theView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode )
					{
						mergeCell = colFooterLayoutModel.Find(visibleRowIndex, visibleColumnIndex);
					}
					if (mergeCell != null)
					{
						if (mergeCell.RowCount > 1 || mergeCell.ColumnCount > 1)
						{
							if (mergeCell.Row != visibleRowIndex || mergeCell.Column != visibleColumnIndex)
							{
								visibleColumnIndex++;
								continue;
							}
						}
					}
					cell = new ColumnFooterCell(theSpread);
					row.Cells.Add(cell);

					// col header/footer width should be set up for whatever layout mode, using c not visibleColumnIndex
					if (theSpread.firefox)
					{
						int width = 0;
						int colCount = 1;
						if (mergeCell != null && mergeCell.ColumnCount > 1)
						{
							colCount = mergeCell.ColumnCount;
						}
						for (int i = 0; i < colCount; i++)
						{
							width += theView.GetColumnWidth(c + i);
						}
						cell.Width = Unit.Pixel(width);
					}
				    
					cellInfo.Reset();
					int modelCol = theView.GetModelColumnFromViewColumn(c);
					theView.ColumnFooterStyleModel.GetCompositeInfo(r, modelCol, r % theView.ColumnFooterStyleModel.AltRowCount, cellInfo);
                    
					// Footer values are looked up by model column.
					object val = SpreadColumnFooter.GetColumnFooterValue(theView, r, modelCol, false);
					cell.CreateFooterCell(r, c, cellInfo, val);
					if (designMode == false && theView.AutoPostBack && theSpread.GetTopSpread().IsPrint == false)
					{
						cell.Attributes.Add("onclick", GetPostBackCommand("ColumnFooterClick," + r + "," + c, false));
					}
					if (mergeCell != null)
					{
						if (mergeCell.RowCount > 1 || mergeCell.ColumnCount > 1)
						{
							if (mergeCell.Row == visibleRowIndex && mergeCell.Column == visibleColumnIndex)
							{
								cell.RowSpan = mergeCell.RowCount;
								cell.ColumnSpan = mergeCell.ColumnCount;
							}
						}
					}
					visibleColumnIndex++;
				}
			}
			if (theSpread.Site != null && theSpread.Site.DesignMode && visibleRowIndex == 0)
			{
				TableCell grayCell = new TableCell();
				if (theView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode)
				{
					grayCell.Attributes.Add("ControlType", "chgrayarea");
				}
				grayCell.BackColor = theSpread.ActiveSheetView.HeaderGrayAreaColor;
				grayCell.RowSpan = theView.ColumnFooter.RowCount;
				row.Cells.Add(grayCell);
				grayCell.Attributes.CssStyle.Add("border-top", "0px solid " + RalraNo.GetColorValue(theSpread.ActiveSheetView.HeaderGrayAreaColor));
				grayCell.Attributes.CssStyle.Add("border-bottom", "1px solid " + RalraNo.GetColorValue(theSpread.ActiveSheetView.HeaderGrayAreaColor));
			}
		}

		/// <summary>
		/// Footer corner: the style comes from the footer default (-1, -1, -1), and the renderer
		/// from that style, else the footer renderer, else the default renderer. It is painted with
		/// a non-breaking space.
		/// </summary>
		protected void CreateTableFooterCorner(TableCell tc, bool upperLevel)
		{
			SheetView theView = ActiveSheetView;
			Appearance style = new Appearance();
			StyleInfo cellInfo = new StyleInfo();

			theView.ColumnFooterStyleModel.GetCompositeInfo(-1, -1, -1, cellInfo);
			if (cellInfo != null && cellInfo.IsPropertySet(SheetStyleProperty.Background)) 
			{
				Background.Apply(tc, cellInfo.Background, theSpread);
			}
			cellInfo.GetAppearance(style);
			Border border;
			if (cellInfo.IsPropertySet(SheetStyleProperty.Border))
			{
				border = cellInfo.Border;
				Border.ApplyBorder(tc, border);
			}
			style.Reset(AppearanceProperty.Font);
			IRenderer render = cellInfo.Renderer;
			if (render == null)
			{
				render = theView.GetFooterRender();
			}
			if (render == null)
			{
				render = theView.GetDefaultRenderer();
			}
			Control c = render.PaintCell("", tc, style, null, @"&nbsp;", false);
			tc.Controls.Add(c);
            
			// see if we need to do some back-calculation to get the ColumnSpan/RowSpan
			tc.RowSpan = GetVisibleRowCount(false, true);
			// Cell layout spans the visible row-header columns; row-template layout uses a single
			// column.
			if (theView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode )
			{				
				tc.ColumnSpan = GetVisibleColCount(true);
			}
			else
			{
				tc.ColumnSpan = 1;
			}
		}

		/// <summary>
		/// The sheet corner style is composed from named styles (the sheet's own collection or the
		/// default one) plus the corner style model. A NamedStyle also supplies its name as the CSS
		/// class.
		/// </summary>
		protected void CreateTableCorner(TableCell tc, bool upperLevel)
		{
			SheetView theView = ActiveSheetView;
			Appearance style = new Appearance();
			StyleInfo cellInfo = new StyleInfo();
			if (theView.NamedStyles != null)
			{
				theView.NamedStyles.Compose(theView.SheetCornerStyle, cellInfo);
			}
			else
			{
				NamedStyleCollection.DefaultStyles.Compose(theView.SheetCornerStyle, cellInfo);
			}
			theView.SheetCornerStyleModel.GetCompositeInfo(0, 0, 0, cellInfo);
			if(theView.SheetCornerStyle is NamedStyle) 
			{
				tc.CssClass = ((NamedStyle)theView.SheetCornerStyle).Name;
			}
			if ( cellInfo != null && cellInfo.IsPropertySet(SheetStyleProperty.Background) )
			{
				Background.Apply(tc, cellInfo.Background, theSpread);
			}
			cellInfo.GetAppearance(style);
			Border border;
			if ( cellInfo.IsPropertySet(SheetStyleProperty.Border))
			{
				border = cellInfo.Border;
				Border.ApplyBorder(tc, border);
			}
			style.Reset(AppearanceProperty.Font);
			IRenderer render = cellInfo.Renderer;
			if (render == null)
			{
				render = theView.GetDefaultRenderer();
			}

			// Only the value of corner cell 0,0 is shown.
			object val = theView.SheetCornerDataModel.GetValue(0, 0);
			Control control = render.PaintCell("", tc, style, null, val, false);
			tc.Controls.Add(control);
            
			// see if we need to do some back-calculation to get the ColumnSpan/RowSpan
			if (theView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode )
			{
				tc.RowSpan = GetVisibleRowCount(true);
				tc.ColumnSpan = GetVisibleColCount(true);
			}
			else
			{
				// The row-template corner spans the template's visible rows.
				tc.RowSpan = theView.RowTemplate.VisibleRowCount;
				tc.ColumnSpan = 1;
			}

		}

		/// <summary>
		/// Reset by CreateDownLevelControl and set once a corner cell spanning all header or footer
		/// rows has been emitted.
		/// </summary>
		bool cornerCreated;
		bool footerCornerCreated;

		protected void CreateHeaderRow(int index, int visibleRowIndex, TableRow row, bool newRow)
		{
			CreateHeaderRow(index, visibleRowIndex, row, newRow, false);
		}

		/// <summary>
		/// Emits row-header cells for one row. The new row uses style row -1 and no label, and
		/// preview rows get an empty header cell marked as a preview.
		/// </summary>
		protected void CreateHeaderRow(int index, int visibleRowIndex, TableRow row, bool newRow, bool previewRowHeader)
		{
			SheetView theView = theSpread.ActiveSheetView;
			RowHeaderCell cell = null;
			StyleInfo cellinfo = new StyleInfo();
			int firstCol = theView.firstCol;
			int visibleColumnIndex = 0;
			for (int c = firstCol; c < firstCol + theView.RowHeaderDataModel.ColumnCount; c += 1)
			{
				if (theView.RowHeaderColumnAxisModel.GetVisible(c) || theView.LayoutMode != SheetView.LayoutModeType.CellLayoutMode )
				{
					// Row-template layout emits only the last row-header column.
					if (theView.LayoutMode != SheetView.LayoutModeType.RowTemplateLayoutMode || c == theView.RowHeaderDataModel.ColumnCount - 1)
					{
						CellRange mergeCell = null;
						if (theView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode )
						{
							mergeCell = rowHeaderLayoutModel.Find(visibleRowIndex, visibleColumnIndex);
						}
						// Same trimming of vertical merges for preview rows as for data cells.
						if (IsPreviewRowMode(theView) && mergeCell != null && mergeCell.RowCount > 1)
						{
							if (mergeCell.Row == visibleRowIndex)
							{
								mergeCell = new CellRange(mergeCell.Row, mergeCell.Column, 1, mergeCell.ColumnCount);
							}
							else
							{
								mergeCell = null;
							}
						}
						if (mergeCell != null)
						{
							if (mergeCell.RowCount > 1 || mergeCell.ColumnCount > 1)
							{
								if (mergeCell.Row != visibleRowIndex || mergeCell.Column != visibleColumnIndex)
								{
									visibleColumnIndex++;
									continue;
								}
							}
						}
						cell = new RowHeaderCell(theSpread);
						if(theView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode )
						{
							cell.Attributes.Add("rtlPart", "rh");
						}
						row.Cells.Add(cell);
						cellinfo.Reset();
						if (newRow)
						{
							theView.RowHeaderStyleModel.GetCompositeInfo(-1, c, -1, cellinfo);
							cell.CreateHeaderCell(index, c, cellinfo, null, true);
						}
						else
						{
							theView.RowHeaderStyleModel.GetCompositeInfo(theView.GetModelRowFromViewRow(index), c, index % theView.RowHeaderStyleModel.AltRowCount, cellinfo);
							if (previewRowHeader)
							{
								cell.CreateHeaderCell(index, c, cellinfo, null, false, true);
							}
							else
							{
								cell.CreateHeaderCell(index, c, cellinfo, theView.GetRowLabel(index, c), false);
							}
						}
						// With AutoPostBack each header cell, except on the new row, posts
						// RowHeaderClick,row,column.
						if (designMode == false && theView.AutoPostBack && theSpread.GetTopSpread().IsPrint == false && !newRow)
						{
							cell.Attributes.Add("onclick", GetPostBackCommand("RowHeaderClick," + index + "," + c, true));
						}
						if (mergeCell != null)
						{
							if (mergeCell.RowCount > 1 || mergeCell.ColumnCount > 1)
							{
								if(mergeCell.Row == visibleRowIndex && mergeCell.Column == visibleColumnIndex)
								{
									cell.RowSpan = mergeCell.RowCount;
									cell.ColumnSpan = mergeCell.ColumnCount;
								}
							}
						}
						visibleColumnIndex++;                
					}
				}
			}
		}


		/// <summary>
		/// Decides whether row uses the row edit template. RenderEditors and negative rows never
		/// do. Without client script, the edit row in Normal, RowMode or SingleSelect does when no
		/// row is being inserted; with client script, only the RowMode edit row does.
		/// </summary>
		private bool IsEditRow(SheetView sheet, int row)
		{
			if (row < 0)
			{
				return false;
			}
			if (sheet.RenderEditors)
			{
				return false;
			}
			if (theSpread.EnableClientScript == false)
			{
				if (theSpread.IsNewRow == false)
				{
					if (sheet.OperationMode == OperationMode.Normal
						|| sheet.OperationMode == OperationMode.RowMode
						|| sheet.OperationMode == OperationMode.SingleSelect )
					{
						return sheet.EditRow == row;
					}
				}
				return false;
			}
			return theSpread.IsNewRow == false && sheet.OperationMode == OperationMode.RowMode && sheet.EditRow == row;
		}

		/// <summary>
		/// Emits one script-free data row: row header, click postbacks and optional edit template,
		/// then per visible column an editor, a hidden input or a rendered control, plus notes and
		/// merges.
		/// </summary>
		protected void CreateDownLevelTableRow(Table table, int row, int visibleRowIndex, bool newRow)
		{
			if (newRow)
			{
				row = -1;
			}
			SheetView theView = ActiveSheetView;
			Appearance style = new Appearance();

			TableRow tr = null;
            IGroupSupport groups = theView.DataModel as IGroupSupport;
			if (groups != null && groups.IsGroup(row))
			{
				tr = new TableRow();
			}
			else
			{
				// The active row flag excludes the edit row.
				bool activeRow = (row == theView.ActiveRow && row != theView.EditRow);
				tr = new TableRowEx(theView, TableRowEx.SpreadPart.Cell, designMode, activeRow);
			}
			table.Rows.Add(tr);
			int rowHeight = theView.GetRowHeight(row);
			if (rowHeight >= 0)
			{
				tr.Height = Unit.Pixel(rowHeight);
			}
			// Printing without firefox asks PrintEvent handlers about each row, and a requested
			// page break becomes page-break-after.
			if (theSpread.firefox == false && theSpread.IsPrint)
			{
				PrintEventArgs e = new PrintEventArgs(theSpread.ActiveSheetViewIndex, false, false, false, row);
				e.Content = "";
				theSpread.FirePrintEvent(e);
				if (e.PageBreak)
				{
					tr.Attributes.CssStyle.Add("page-break-after", "always");
				}
			}
			if (theSpread.RowHeaderVisible)
			{
				CreateHeaderRow(row, visibleRowIndex, tr, newRow);
			}
			bool renderEditors = theView.RenderEditors;			
			bool hasPostBack = false;
			// Row click postbacks are added only for an enabled spread on a page, without
			// always-rendered editors.
			if (theSpread.Enabled && theSpread.Page != null && !renderEditors)
			{
				if (theView.EditRow < 0)
				{
					// With no edit row, clicking a non-active row posts Select,row. Sheets with
					// child relations put that handler on each cell instead, through hasPostBack.
					if (designMode == false && newRow == false && theView.OperationMode != OperationMode.ReadOnly  && theSpread.Enabled && row != theView.ActiveRow && theView.AutoPostBack == false && theSpread.GetTopSpread().IsPrint == false)
					{
						if (theView.ChildRelationCount == 0)
						{
							tr.Attributes.Add("onclick", GetPostBackCommand("Select," + row));
						}
						else
						{
							hasPostBack = true;
						}
					}
					// Clicking the active row in Normal or RowMode posts Edit, unless the row is
					// locked.
					if (theView.AutoPostBack == false && theSpread.GetTopSpread().IsPrint == false && newRow == false && theView.ActiveRow == row && (theView.OperationMode == OperationMode.RowMode || theView.OperationMode == OperationMode.Normal))
					{
						StyleInfo cellInfo = theView.GetStyleInfo(row, -1);
						bool locked = theView.Protect && cellInfo.IsPropertySet(SheetStyleProperty.Locked) && cellInfo.Locked;
						if(!locked) {
							tr.Attributes.Add("onclick", GetPostBackCommand("Edit"));
						}
					}
				}
				else
				{
					// During editing, clicking another row, or any row while inserting, posts
					// Update,row.
					if (designMode == false && theSpread.GetTopSpread().IsPrint == false && newRow == false)
					{
						// only if not in edit mode or editing a different row
						if (row != theView.EditRow || theSpread.IsNewRow)
						{
							if (theView.OperationMode != OperationMode.ReadOnly && theSpread.Enabled)
							{
								tr.Attributes.Add("onclick", GetPostBackCommand("Update," + row));
							}
						}
					}
				}
			}
			bool isTemplateMode = (theView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode && 
				theView.EnableRowEditTemplate &&
				theSpread.RowEditTemplate != null &&
				IsEditRow(theView, row));
			
			TableCell rowEditTemplateCell = null;
			if (isTemplateMode)
			{
				RowEditTemplateContainer layoutTemplateContainer = theSpread.RowEditTemplate;
				try
				{
					layoutTemplateContainer.DataBind();
				}
				catch
				{
				}
				rowEditTemplateCell = new TableCell();					
				// The template cell spans all visible columns, and each cell's control is moved
				// into it below.
				rowEditTemplateCell.ColumnSpan = GetVisibleColCount(false);
				rowEditTemplateCell.Controls.Add(layoutTemplateContainer);
				tr.Cells.Add(rowEditTemplateCell);
				tr.ID = "editRow";
			}
			Border border = new Border();
			bool fixedHeight = false;
			int firstCol = theView.firstCol;
			int visibleColumnIndex = 0;
			// Loops over the sheet's columns from firstCol; in non-cell layouts hidden columns are
			// not skipped.
			for (int c = firstCol; c < firstCol + theView.ColumnCount; c += 1)
			{
				if (theView.GetColumnVisible(c) || theView.LayoutMode != SheetView.LayoutModeType.CellLayoutMode )
				{
					CellRange mergeCell = null;
                    if (theView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode ||
                        (groups != null && groups.IsGroup(row))) 
					{
						mergeCell = cellLayoutModel.Find(visibleRowIndex, visibleColumnIndex);
					}
					// Row-template merges are trimmed to one row and the template's visible column
					// count.
					if (mergeCell != null && theView.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode)
					{
						if (mergeCell.ColumnCount > theView.RowTemplate.VisibleColumnCount)
						{
							mergeCell = new CellRange(mergeCell.Row, mergeCell.Column, 1, theView.RowTemplate.VisibleColumnCount);
						}
					}
					if (IsPreviewRowMode(theView) && mergeCell != null && mergeCell.RowCount > 1)
					{
						if (mergeCell.Row == visibleRowIndex)
						{
							mergeCell = new CellRange(mergeCell.Row, mergeCell.Column, 1, mergeCell.ColumnCount);
						}
						else
						{
							mergeCell = null;
						}
					}
					if (mergeCell != null)
					{
						if (mergeCell.RowCount > 1 || mergeCell.ColumnCount > 1)
						{
							if (mergeCell.Row != visibleRowIndex || mergeCell.Column != visibleColumnIndex)
							{
								visibleColumnIndex += 1;
								continue;
							}
						}
					}
					TableCell tc = new TableCell();
					tr.Cells.Add(tc);
					// Only the first emitted cell carries the row height.
					if (!fixedHeight)
					{
						rowHeight = theView.GetRowHeight(row);
						if (rowHeight >= 0)
						{
							tc.Height = Unit.Pixel(rowHeight);
						}
						fixedHeight = true;
					}
					style.ResetAll();
					border.ResetAll();
					StyleInfo cellInfo = theView.GetStyleInfo(row, c);
					Inset margin = null;
					object val = null;
					val = GetValue(row, c, newRow);
					Control control = null;
					bool editable = theView.DataModel.IsEditable(theView.GetModelRowFromViewRow(row),theView.GetModelColumnFromViewColumn(c));
					bool cellList = (theView.OperationMode == OperationMode.Normal || theView.OperationMode == OperationMode.RowMode);
					bool editorHandled = false;
					// The editor choice mirrors CreateCell's template branch: an editor when
					// editors are always rendered, else one for the new row or the edit row, with
					// a hidden input as fallback.
					if (renderEditors && theView.GetEditor(row, c) != null)
					{
						if ( (!theView.Protect || cellInfo == null || !cellInfo.IsPropertySet(SheetStyleProperty.Locked) || !cellInfo.Locked) )
						{
							if (editable)
							{
								// always render editor
								control = CreateEditorControl(theView, row, c, tc, cellInfo, val, style, border, margin, true);
							}
							editorHandled = true;
						}
					}
					if (!editorHandled && (newRow || (theSpread.IsNewRow == false && !renderEditors && (
						theView.OperationMode == OperationMode.Normal 
						|| theView.OperationMode == OperationMode.RowMode ) 
						&& theView.EditRow == row)))
					{
						if (!theView.Protect || cellInfo == null || !cellInfo.IsPropertySet(SheetStyleProperty.Locked) || !cellInfo.Locked)
						{
							if (editable)
							{
								control = CreateEditorControl(theView, row, c, tc, cellInfo, val, style, border, margin, false);
							}
						}
						if (control == null)
						{
							System.Web.UI.HtmlControls.HtmlInputHidden hiddenControl = new System.Web.UI.HtmlControls.HtmlInputHidden();
							if (val != null)
							{
								hiddenControl.Value = val.ToString();
							}
							hiddenControl.ID = row + "," + c;
							tc.Controls.Add(hiddenControl);
							control = CreateControl1(theView, row, c, tc, cellInfo, val, style, border, margin, editable, cellList, true);
						}
					}
					if (control == null)
					{
						control = CreateControl1(theView, row, c, tc, cellInfo, val, style, border, margin, editable, cellList, false);
					}
					if (control is WebControl && !(control is System.Web.UI.WebControls.Image))
					{
						((WebControl) control).Width = System.Web.UI.WebControls.Unit.Percentage(100.0);
					}

					if (control != null)
					{
						// In template mode the cell is removed and its control, hidden, is moved
						// into the template, which records each column's control and style.
						if (isTemplateMode)
						{
							tr.Cells.Remove(tc);
							theSpread.RowEditTemplate.editors.Add(c, control);
							theSpread.RowEditTemplate.Styles.Add(c, cellInfo);
							// We only have to hide it once, there's no harm in doing this over and over
							control.Visible = false;
							rowEditTemplateCell.Controls.Add(control);						
						}
						else
						{
							tc.Controls.Add(control);						
						}
					}
					string noteText = theView.GetNote(row, c);
					if (noteText != null && noteText.Length > 0)
					{
						tc.Attributes.Add("title", noteText);
					}
					// Script-free AutoPostBack sheets post CellClick,row,column from every cell
					// except the active one and unlocked button cells.
					if (designMode == false && theSpread.EnableClientScript == false && theSpread.GetTopSpread().IsPrint == false && (row != theView.ActiveRow || c != theView.ActiveColumn))
					{
						if (theView.AutoPostBack)
						{
							bool locked = theView.Protect && cellInfo != null && cellInfo.IsPropertySet(SheetStyleProperty.Locked) && cellInfo.Locked;
							if(	locked || cellInfo == null || cellInfo.CellType == null || !(cellInfo.CellType is ButtonCellType)) {
								tc.Attributes.Add("onclick", GetPostBackCommand("CellClick," + row + "," + c));
							}
						}
					}
					// Sheets with child relations put the Select postback on the cells themselves.
					if (designMode == false && newRow == false && theSpread.GetTopSpread().IsPrint == false)
					{
						if (hasPostBack)
						{
							tc.Attributes.Add("onclick", GetPostBackCommand("Select," + row));
						}
					}
					if (mergeCell != null)
					{
						if (mergeCell.RowCount > 1 || mergeCell.ColumnCount > 1)
						{
							if (mergeCell.Row == visibleRowIndex && mergeCell.Column == visibleColumnIndex)
							{
								tc.RowSpan = mergeCell.RowCount;
								tc.ColumnSpan = mergeCell.ColumnCount;
							}
						}
					}
					visibleColumnIndex += 1;
				}
			}
			// In a design surface the first data row ends with a cell spanning all visible rows.
			if (theSpread.Site != null && theSpread.Site.DesignMode && visibleRowIndex == 0)
			{
				TableCell rightCell = new TableCell();
				rightCell.RowSpan = GetVisibleRowCount(false);
				tr.Cells.Add(rightCell);
				if (theView.GridLines != GridLines.None)
				{
					rightCell.Attributes.CssStyle.Add("border-left", "1px solid " + RalraNo.GetColorValue(theView.GridLineColor));
				}
				rightCell.Attributes.CssStyle.Add("border-bottom", "0px solid");
			}
		}

		/// <summary>
		/// Builds an editor control for a cell. It applies the style and border, picks the cell's
		/// editor or the default one, chooses the text to show, and creates the control with ID
		/// row,column while the editor's auto postback is held off.
		/// </summary>
		private Control CreateEditorControl(
			SheetView theView, 
			int row, 
			int c, 
			TableCell tc, 
			StyleInfo cellInfo, 
			object v, 
			Appearance style, 
			Border border, 
			Inset margin, 
			bool renderEditors)
		{
			#region Cell Rendering
			if ( cellInfo != null )
				cellInfo.GetAppearance(style);

			if (cellInfo != null && cellInfo.IsPropertySet(SheetStyleProperty.Border))
			{
				border.Copy(cellInfo.Border);
			}

			if (cellInfo != null && cellInfo.IsPropertySet(SheetStyleProperty.Margin))
			{
				margin = cellInfo.Margin;
			}
			PaintCellBorder(tc, row, c, border);
			#endregion

			#region Create Editor Control
			IEditor editor = theView.GetEditor(row, c);
			if (editor == null)
			{
				editor = theView.GetDefaultEditor();
			}
			string id = row + "," + c;

			// disable editors auto postback
			bool autoPostBack = false;
			if (editor is IAutoPostBack)
			{
				autoPostBack = ((IAutoPostBack)editor).AutoPostBack;
				((IAutoPostBack)editor).AutoPostBack = false;
			}

			object rowEditTemplateValue = v;
			// After failed validation the editor shows the posted text instead of the stored
			// value, unless editors are always rendered.
			if (!renderEditors && !theSpread.IsValid)
			{
				v = theSpread.GetEditValue(row, c);
			}

			// With client script, a RowMode edit-template row whose posted value is Unchanged
			// falls back to the original value.
			if( theSpread.EnableClientScript && theView.EnableRowEditTemplate && row == theView.EditRow && theView.OperationMode == OperationMode.RowMode && v == RalraNo.Unchanged)
			{
				v = rowEditTemplateValue;
			}

			// A formula takes precedence over any value and is shown with its "=" prefix.
			string formulaText = theView.GetFormula(row, c);

			if (formulaText != null && formulaText.Length > 0)
			{
				v = "=" + formulaText;
			}
			Control control = editor.GetEditorControl(id, tc, style, margin, v, false);

			if (editor is IAutoPostBack)
			{
				((IAutoPostBack)editor).AutoPostBack = autoPostBack;
			}

			#endregion
			return control;
		}

		/// <summary>
		/// Display-control counterpart of CreateCell's painting, used down-level and as a fallback.
		/// It composes the style the same way, adds selection colors, then paints through
		/// IRenderer2 with the editable flags or through plain PaintCell; the new row gets an empty
		/// control ID.
		/// </summary>
		private Control CreateControl1(
			SheetView theView, 
			int row, 
			int c, 
			TableCell tc, 
			StyleInfo cellInfo, 
			object v, 
			Appearance style, 
			Border border, 
			Inset margin, 
			bool editable,			
			bool editmode,
			bool newRow)
		{
			#region Create Control
			IRenderer render = GetRenderer(row, c);
			NamedStyle cfStyle = null;
			if (theView.StyleModel is IConditionalFormatSupport ) 
			{
				IConditionalFormatSupport csm = (IConditionalFormatSupport) theView.StyleModel;
				try 
				{
					object ov = theView.GetValue(row, c);
					int modelRow = theView.GetModelRowFromViewRow(row);
					int modelColumn = theView.GetModelColumnFromViewColumn(c);
					cfStyle = csm.GetValidConditionalFormat(modelRow, modelColumn, ov, theView.DataModel);
					if (cfStyle != null)
					{
						cellInfo.Merge(cfStyle, true);
					}
				} 
				catch 
				{
				}
			}
			if (theView.DataModel is IGroupSupport) 
			{
				IGroupSupport groups = (IGroupSupport) theView.DataModel;
				if (groups.IsGroup(row)) 
				{
					Group group = groups.GetGroup(row);
					GroupInfo gi = theView.GetGroupInfo(group);
					if (gi.CssClass != null && gi.CssClass.Length > 0) 
					{
						tc.CssClass = gi.CssClass;
					} 
					else 
					{
						cellInfo.BackColor = gi.BackColor;
						cellInfo.ForeColor = gi.ForeColor;
						cellInfo.Font = gi.Font;
						cellInfo.Border = gi.Border;
						cellInfo.HorizontalAlign = gi.HorizontalAlign;
						cellInfo.VerticalAlign = gi.VerticalAlign;
						cellInfo.Background = gi.Background;
						cellInfo.TabStop = gi.TabStop;
					}
					int level = 0;
					while (group.Parent != null) 
					{
						level += 1;
						group = group.Parent;
					}
					if (level > 0)
					{
						cellInfo.Margin = new Inset(level * 15, 0, 0, 0);
					}
				} 
				else if (groups.IsGroupFooter(row)) 
				{
					GroupFooter groupFooter = groups.GetGroupFooter(row);
					GroupInfo gi = theView.GetGroupFooterInfo(groupFooter);
					if (gi.CssClass != null && gi.CssClass.Length > 0) 
					{
						tc.CssClass = gi.CssClass;
					} 
					else 
					{
						cellInfo.BackColor = gi.BackColor;
						cellInfo.ForeColor = gi.ForeColor;
						cellInfo.Font = gi.Font;
						cellInfo.Border = gi.Border;
						cellInfo.HorizontalAlign = gi.HorizontalAlign;
						cellInfo.VerticalAlign = gi.VerticalAlign;
						cellInfo.Background = gi.Background;
					}
				}
			}
			
			IGroupSupport groupModel = theView.DataModel as IGroupSupport;
			if (groupModel != null && groupModel.IsGroup(row))
			{
				render = theView.GetHeaderRender();
				string image = null;
				Group group = groupModel.GetGroup(row);
				string text = null;
				if (v != null)
				{
					text = v.ToString();
				}
				FetchGroupTextEventArgs e = new FetchGroupTextEventArgs(group, text);
				theSpread.FireFetchGroupTextEvent(e);
				v = e.Text;
				bool expanded = group.Expanded;
				bool loadFromDll = theSpread.LoadFromDll(theSpread.Page);
				if (loadFromDll)
				{
					if (expanded)
					{
						image = theSpread.Page.ClientScript.GetWebResourceUrl(typeof(RalraNo), "FarPoint.Web.Spread.img.minus.gif");
					}
					else
					{
						image = theSpread.Page.ClientScript.GetWebResourceUrl(typeof(RalraNo), "FarPoint.Web.Spread.img.plus.gif");
					}
				}
				else
				{
					string version = theSpread.GetAssemblyVersion();
					if (expanded)
					{
						image = RalraNo.GetFpClientLocation() + "/ralrano/" + version + "/img/minus.gif";
					}
					else
					{
						image = RalraNo.GetFpClientLocation() + "/ralrano/" + version + "/img/plus.gif";
					}
				}
				
				string groupImage = null;
				if (expanded)
				{
					groupImage = theSpread.GetImage(1);
				}
				else
				{
					groupImage = theSpread.GetImage(0);
				}
				if (groupImage != null && groupImage.Length > 0)
				{
					image = groupImage;
				}
				((ImageCellType) render).ImageUrl = image;
				if (render is ImageRenderer)
				{
					((ImageRenderer)render).TextOnRight = true;
				}
				else if (render is ImageCellType)
				{
					((ImageCellType)render).TextOnRight = true;
				}
				if (render is ImageRenderer)
				{
					((ImageRenderer) render).ImageAlign = ImageAlign.Baseline;
				}
				else if (render is ImageCellType)
				{
					((ImageCellType) render).ImageAlign = ImageAlign.Baseline;
				}
			}
			
			bool locked = theView.Protect && cellInfo != null && cellInfo.IsPropertySet(SheetStyleProperty.Locked) && cellInfo.Locked;
			if (locked) 
			{
				if (groupModel == null ||!groupModel.IsGroup(row)) 
				{
					if (theView.LockBackColor != Color.Empty)
					{
						cellInfo.BackColor = theView.LockBackColor;
					}
					if (theView.LockForeColor != Color.Empty)
					{
						cellInfo.ForeColor = theView.LockForeColor;
					}
				}
			}
            
			bool canRenderClass = (render is ICSSClassSupport || render.GetType().Equals(typeof(DefaultRenderer)));
			bool iscssClassSupport = (render is ICSSClassSupport && ((ICSSClassSupport) render).CssClass != null && ((ICSSClassSupport)render).CssClass.Length != 0);
			if (canRenderClass && theSpread.RenderCSSClassInner && !iscssClassSupport)
			{				
				if (v == null || v.ToString().Length == 0) 
				{
						cellInfo.Font.Underline = false;
						cellInfo.Font.Strikeout = false;
						cellInfo.Font.Overline = false;
				}
				if(tc.Parent != null && tc.Parent.Parent != null) {
					String clazz = theSpread.AddStyle(cellInfo, (Control) tc.Parent.Parent, row, false);
					if (clazz != null && clazz.Length > 0) 
					{
						tc.CssClass = clazz;
					}
				}
			} 
			else 
			{
				if(cellInfo != null) 
					cellInfo.GetAppearance(style);

				if ( cellInfo != null && cellInfo.IsPropertySet(SheetStyleProperty.Border)) 
				{
					border.Copy(cellInfo.Border);
				}

				if(cellInfo != null && cellInfo.IsPropertySet(SheetStyleProperty.Margin))
				{
					margin = cellInfo.Margin;
				}
			}
			if ( cellInfo != null && cellInfo.IsPropertySet(SheetStyleProperty.Background) )
			{
				Background.Apply(tc, cellInfo.Background, theSpread, canRenderClass && theSpread.RenderCSSClassInner && !iscssClassSupport);
			}
			if ( cellInfo != null && cellInfo.IsPropertySet(SheetStyleProperty.TabStop))
			{
				if (cellInfo.TabStop == false)
				{
					tc.Attributes.Add("TabStop", cellInfo.TabStop.ToString().ToLower());
				}
			}
			// Selection styling applies outside design mode and printing, and never on the edit
			// row. The active row counts as selected, unless AutoPostBack limits that to the
			// active cell.
			if (designMode == false && theSpread.GetTopSpread().IsPrint == false)
			{
				// no selection rows in edit mode
				if (row != theView.EditRow)
				{
					if (row == theView.ActiveRow && (theView.AutoPostBack == false || c == theView.ActiveColumn) || theView.SelectionModel.IsSelected(row, c))
					{
						if (theView.SelectionBackColor != Color.Empty)
						{
							style.BackColor = theView.SelectionBackColor;
						}
						if (theView.SelectionForeColor != Color.Empty)
						{
							style.ForeColor = theView.SelectionForeColor;
						}
						if (theView.SelectionBorder != null && !theView.SelectionBorder.IsEmpty)
						{
							border.Copy(theView.SelectionBorder);
						}
					}
				}
			}
			PaintCellBorder(tc, row, c, border);
			Control control = null;
			bool cellLocked = theView.Protect && cellInfo != null && cellInfo.IsPropertySet(SheetStyleProperty.Locked) && cellInfo.Locked;
			if(newRow)
			{
				if (render is IRenderer2)
				{
					control = ((IRenderer2)render).PaintCell("", tc, style, margin, v, false, !editable ? true : cellLocked, theSpread.IsPrint, editmode);
				}
				else
				{
					control = render.PaintCell("", tc, style, margin, v, false);
				}
			}
			else
			{
				string id = row + "," + c;
				if (render is IRenderer2)
				{
					control = ((IRenderer2)render).PaintCell(id, tc, style, margin, v, false, !editable ? true : cellLocked, theSpread.IsPrint, editmode);
				}
				else
				{
					control = render.PaintCell(id, tc, style, margin, v, false);
				}
			}

			// the background applies to the image block, so the expand click is attached to the image only
			if (groupModel != null && groupModel.IsGroup(row) && theSpread.Enabled && !theSpread.IsPrint)
			{
				// Same image click hookup as in CreateCell.
				for (int i = 0; i < control.Controls.Count; i++){
					Control c1 = control.Controls[i];
					if (c1 is System.Web.UI.WebControls.Image) 
					{ 
						((System.Web.UI.WebControls.Image) c1).Attributes.Add("onclick", GetExpandCmdString(row));
						break;
					}
				}
			}
			return control;
			#endregion
		}

		/// <summary>
		/// Validates every posted edit value of one row and records each failure in the error
		/// matrix. Columns whose value is RalraNo.Unchanged are not validated. Returns false when
		/// at least one column failed. Negative rows return false without validating.
		/// </summary>
		internal bool OnUpdate(int row)
		{
			if (row < 0)
			{
				return false;
			}
			SheetView theView = ActiveSheetView;
			if (theView == null)
			{
				return false;
			}
			bool valid = true;
			ISheetDataModel theModel = theView.DataModel;
			if (theModel != null)
			{
				// The new row is validated as row -1; its errors land at matrix index 0, and other
				// rows' errors at row + 1.
				int r = row;
				if (theSpread.IsNewRow)
				{
					r = -1;
				}
				int columns = theModel.ColumnCount;
				int firstCol = theView.firstCol;
                
				for (int c = firstCol; c < firstCol + columns; c++)
				{
					object v = theSpread.GetEditValue(r, c);
					// Unchanged columns are not validated.
					if (v != RalraNo.Unchanged)
					{
						string error = theSpread.Validate(v, r, c);
						if (error != null)
						{
							SetError(r + 1, c, error);
							valid = false;
						}
					}
				}
			}
			return valid;
		}

		/// <summary>
		/// Rebuilds the whole subtree on each pre-render. Nothing is built unless this spread and
		/// every ancestor have at least one sheet. Client script gives the upper-level build,
		/// printing gives the multi-sheet print, and anything else gives the down-level build.
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			Controls.Clear();
			ClearChildViewState();
			RalraNo spread = this.theSpread;
			bool designable = spread != null;            
			while (spread != null)
			{
				if (spread.Sheets.Count == 0)
				{
					designable = false;
					break;
				}
				spread = spread.GetParentSpread();
			}
			if (designable)
			{
				if (this.theSpread.EnableClientScript)
				{
					try
					{
						CreateUpperLevelControl();
					}
					catch (System.Exception ex)
					{
						throw ex;
					}
				}
				else if (theSpread.IsPrint)
				{
					print();
				}
				else
				{
					CreateDownLevelControl();
				}
			}
			base.OnPreRender(e);
		}

		/// <summary>
		/// Renders every visible sheet one after another for printing. Command bar visibility,
		/// pager position, tab policy and the active sheet are saved, replaced so no navigation
		/// renders, and restored at the end. Each sheet's paging is off while it is built.
		/// </summary>
		private void print()
		{
			bool commandBar = theSpread.CommandBar.Visible;
			PagerPosition pager = theSpread.Pager.Position;
			TabControlPolicy tab = theSpread.Tab.TabControlPolicy;
			int activeView = theSpread.ActiveSheetViewIndex;
			theSpread.CommandBar.Visible = false;
			theSpread.Pager.Position = PagerPosition.CommandBar;
			theSpread.Tab.TabControlPolicy = TabControlPolicy.Never;
			bool first = true;
			for (int i = 0; i < theSpread.Sheets.Count; i++)
			{
				theSpread.ActiveSheetViewIndex = i;
				SheetView theView = theSpread.Sheets[i];
				if (theView.Visible)
				{
					bool allowPaging = theView.AllowPage;
					OperationMode mode = theView.OperationMode;
					theView.AllowPage = false;

					// Before each sheet, PrintEvent handlers may skip it or supply heading
					// content, optionally with a page break before it; the sheet name is the
					// default content.
					PrintEventArgs pe = new PrintEventArgs(theSpread.ActiveSheetViewIndex, true, !first, false);
					pe.Content = theView.SheetName;
					theSpread.FirePrintEvent(pe);
					if (!pe.Skip)
					{
						first = false;
						if (pe.Content != null && pe.Content.Length > 0)
						{
							if (pe.PageBreak)
							{
								Controls.Add(new LiteralControl("<div style=\"page-break-before:always\">" + pe.Content + "</div>" + "<br>"));
							}
							else
							{
								Controls.Add(new LiteralControl("<div>" + pe.Content + "</div>" + "<br>"));
							}
						}
						// CreateDownLevelControl adds to Controls without clearing, so the sheets
						// accumulate in order.
						CreateDownLevelControl();
						// The last control is this sheet's outer table, and it takes the sheet's
						// back color.
						if (Controls.Count > 0)
						{
							Table t = null;
							if (Controls[Controls.Count - 1] is Table)
							{
								t = (Table) Controls[Controls.Count - 1];
								t.BackColor = theView.BackColor;
							}
						}
                        
						theView.AllowPage = allowPaging;
						// After each sheet, handlers may add trailing content; otherwise three
						// line breaks separate the sheets.
						pe = new PrintEventArgs(theSpread.ActiveSheetViewIndex, false, false, false);
						pe.Content = null;
						theSpread.FirePrintEvent(pe);
						if (pe.Content != null && pe.Content.Length > 0)
						{
							if (pe.PageBreak)
							{
								Controls.Add(new LiteralControl("<div style=\"page-break-after:always\">" + pe.Content + "</div>" + "<br>"));
							}
							else
							{
								Controls.Add(new LiteralControl("<div>" + pe.Content + "</div>" + "<br>"));
							}
						}
						else
						{
							Controls.Add(new LiteralControl("<br>" + "<br>" + "<br>"));
						}
					}
					else
					{
						theView.AllowPage = allowPaging;
					}
				}
			}
			theSpread.ActiveSheetViewIndex = activeView;
			theSpread.CommandBar.Visible = commandBar;
			theSpread.Pager.Position = pager;
			theSpread.Tab.TabControlPolicy = tab;
		}

		/// <summary>
		/// Script-free output drops any overflow styles, such as those set for frozen parts, before
		/// rendering.
		/// </summary>
		protected override void Render(HtmlTextWriter output)
		{
			if (!theSpread.EnableClientScript) {
				Attributes.CssStyle.Remove("overflow-x");
				Attributes.CssStyle.Remove("overflow-y");
				Attributes.CssStyle.Remove("overflow");
			}
			base.Render(output);
		}
        
		/// <summary>
		/// Returns the text after a leading "=": "=A1+1" gives "A1+1", while "5", an empty string
		/// and null give null.
		/// </summary>
		internal string GetFormula(object val)
		{
			if (val == null )
			{
				return null;
			}
			string formula = val.ToString();
			if (formula == null || formula.Length == 0)
			{
				return null;
			}
			if (formula[0] == '=')
			{
				return formula.Substring(1);
			}
			return null;
		}

		/// <summary>
		/// Parses posted text with the cell's formatter; null and Unchanged pass through as they
		/// are.
		/// </summary>
		private object ParseValue(object val, int row, int column)
		{
			if (val != null && val != RalraNo.Unchanged)
			{
				StyleInfo style = ActiveSheetView.StyleModel.GetDirectInfo(row, column, null);
				if (style == null)
				{
					style = new StyleInfo();
					style.CellType = new GeneralCellType();
				}
				style = ActiveSheetView.GetStyleInfo(row, column);
				if (style.Formatter != null)
				{
					if (style.Formatter is IParseFormatSupport && ActiveSheetView.StyleModel is IParseFormatSupport)
					{
						IFormatProvider fp = null;
						string culture = "";
						IParseFormatSupport st = (IParseFormatSupport) ActiveSheetView.StyleModel;
						IParseFormatSupport sf = (IParseFormatSupport) style.Formatter;
						val = style.Formatter.Parse(val.ToString());
						sf.GetParseFormat(row, column, ref culture, ref fp);
						st.SetParseFormat(row, column, culture, fp);
					}
					else
					{
						val = style.Formatter.Parse(val.ToString());
					}
				}
			}
			return val;
		}

		/// <summary>
		/// The error matrix is created lazily with one row more than the sheet: index 0 is the new
		/// row and sheet row r is at r + 1.
		/// </summary>
		private void SetError(int row, int column, string error)
		{
			if (theSpread.errorMessage == null)
			{
				theSpread.errorMessage = new SparseMatrix(ActiveSheetView.RowCount + 1, ActiveSheetView.ColumnCount);
			}
			theSpread.errorMessage[row, column] = error;
		}

		/// <summary>
		/// Returns null when no errors have been recorded.
		/// </summary>
		private string GetError(int row, int column)
		{
			if (theSpread.errorMessage != null)
			{
				return (string) theSpread.errorMessage[row, column];
			}
			return null;
		}

		/// <summary>
		/// Merge lookups for callers outside the build; null before a build has created the layout.
		/// </summary>
		internal CellRange GetMergeCell(int row, int column)
		{
			if (cellLayoutModel == null)
			{
				return null;
			}
			return cellLayoutModel.Find(row, column);
		}

		internal IEnumerator GetMergeCells(int row, int column, int rowCount, int columnCount)
		{
			if (cellLayoutModel == null)
			{
				return null;
			}
			return cellLayoutModel.GetEnumerator(row, column, rowCount, columnCount);
		}

		/// <summary>
		/// Validates posted values given as XML. The nodes are siblings whose key attribute is a
		/// row number or "newRow", and each child is keyed by column and holds the text. Every
		/// failure is recorded, and the result is false if any value failed.
		/// </summary>
		internal bool ValidateEditValues(XmlNode node)
		{
			bool result = true;
			while (node != null)
			{
				if (node.Attributes["key"].Value == "newRow")
				{
					for (XmlNode child = node.FirstChild; child != null; child = child.NextSibling)
					{
						int key = int.Parse(child.Attributes["key"].Value);
						object val = child.InnerText;
						string error = theSpread.Validate(val, -1, key);
						if (error != null)
						{
							result = false;
							SetError(0, key, error);
						}
					}
				}
				else
				{
					int row = int.Parse(node.Attributes["key"].Value);
					for (XmlNode child = node.FirstChild; child != null; child = child.NextSibling)
					{
						int key = int.Parse(child.Attributes["key"].Value);
						object val = child.InnerText;
						string error = theSpread.Validate(val, row, key);
						if (error != null)
						{
							result = false;
							SetError(row + 1, key, error);
						}
					}
				}
				node = node.NextSibling;
			}
			return result;
		}

		/// <summary>
		/// Writes the posted values of view row r into the model, skipping Unchanged values.
		/// Columns that are child keys of the parent relation are written after all the others, and
		/// any failed column makes the result false. Returns false at once when editors are always
		/// rendered.
		/// </summary>
		internal bool UpdateRow(int r, ArrayList editValues)
		{
			bool updated = true;
			SheetView theView = ActiveSheetView;
			if (theView.RenderEditors)
			{
				return false;
			}
			ISheetDataModel dataModel = theView.DataModel;
			// Model row for the data lookups; rv is the matching DataRowView when the model is
			// data bound and the row lies within the view.
			int row = theView.GetModelRowFromViewRow(r);
			DataRowView rv = null;
			if (dataModel is IDataSourceSupport)
			{
				IDataSourceSupport dsm = (IDataSourceSupport) dataModel;
				System.Data.DataView dv = dsm.GetDataView(false);
				int di = dsm.GetDataRowFromModelRow(row);
				if (dv != null && di >= 0 && di < dv.Count)
				{
					rv = dv[di];
				}
			}
			DataRelation relation = null;
			if (rv != null && dataModel is IChildModelSupport)
			{
				relation = rv.DataView.Table.ParentRelations[((IChildModelSupport) dataModel).ParentRelationName];
			}
			// Ordinals of this table's columns that link it to its parent table.
			ArrayList ordinals = new ArrayList();
			if (relation != null)
			{
				for (int i = 0; i < relation.ChildColumns.Length; i++)
				{
					ordinals.Add(relation.ChildColumns[i].Ordinal);
				}
			}
			int firstCol = theView.firstCol;
			// The loop index is the view column used for editValues and error positions; col is
			// the model column.
			for (int modelColumn = firstCol; modelColumn < firstCol + dataModel.ColumnCount; modelColumn++)
			{
				object val = editValues[modelColumn];
				if (val != RalraNo.Unchanged)
				{
					int col = theView.GetModelColumnFromViewColumn(modelColumn);
					if (ordinals.Count > 0 && dataModel is IDataSourceSupport)
					{
						int dataCol = ((IDataSourceSupport) dataModel).GetDataColumnFromModelColumn(col);
						if (ordinals.Contains(dataCol))
						{
							continue;
						}
					}
					bool result = UpdateValue(r, modelColumn, row, col, val, theView, dataModel, rv);
					if (!result)
					{
						updated = result;
					}
				}
			}
			// Key columns are written last, mapped back from data ordinal to model column and then
			// to view column.
			if (dataModel is IDataSourceSupport)
			{
				for (int i = 0; i < ordinals.Count; i++)
				{
					int ordinal = (int) ordinals[i];
					int col = ((IDataSourceSupport) dataModel).GetModelColumnFromDataColumn(ordinal);
					int viewCol = theView.GetViewColumnFromModelColumn(col);
					object val = editValues[viewCol];
					if (val != RalraNo.Unchanged)
					{
						bool result = UpdateValue(r, viewCol, row, col, val, theView, dataModel, rv);
						if (!result)
						{
							updated = result;
						}
					}
				}
			}
			// When auto calculation is on and the row is data bound, formulas are recalculated
			// once after the whole row.
			if (rv != null && dataModel is ICalculationSupport && ((ICalculationSupport) dataModel).AutoCalculation)
			{
				((ICalculationSupport) dataModel).RecalculateAll();
			}
			return updated;
		}

		/// <summary>
		/// Writes one value. A formula from posted text goes to SetFormula. Plain text clears any
		/// existing formula, is parsed, and is then either converted to the bound column's type and
		/// stored or sent to the model for unbound cells. Every exception becomes an error at r +
		/// 1, c and a false result.
		/// </summary>
		internal bool UpdateValue(int r, int c, int row, int col, object val, SheetView theView, ISheetDataModel dataModel, DataRowView drv)
		{
			bool updated = true;
			try
			{
				try
				{
					string formula = null;
					if (theView.AllowUserFormulas)
					{
						formula = GetFormula(val);
					}

					if (formula != null && formula.Length > 0 && dataModel is IExpressionSupport)
					{
						// The cell's parse format is cleared before a formula is stored.
						if (theView.StyleModel is IParseFormatSupport)
						{
							((IParseFormatSupport) theView.StyleModel).SetParseFormat(r, c, null, null);
						}
						theView.SetFormula(r, c, formula);
					}
					else if (formula == null || formula.Length == 0)
					{
						if (theView.AllowUserFormulas && dataModel is IExpressionSupport)
						{
							formula = theView.GetFormula(r, c);
							if (formula != null && formula.Length > 0)
							{
								theView.SetFormula(r, c, "");
							}
						}
						val = ParseValue(val, r, c);                        
						if (drv != null && ((IDataSourceSupport) dataModel).IsColumnBound(col))
						{
							int dataColumn = ((IDataSourceSupport) dataModel).GetDataColumnFromModelColumn(col);
							DataColumn dataCol = drv.Row.Table.Columns[dataColumn];
							if (dataCol.ReadOnly == false)
							{
								// an empty string is not converted for non-string (nullable) columns
								if( dataCol.DataType == typeof(string) || (val !=null && val.ToString().Length>0))
								{
									// Example: "42" for an Int32 column becomes 42, while "" for
									// that column skips conversion and becomes DBNull below.
									val = System.Convert.ChangeType(val , dataCol.DataType);
								}

								if (val == null || (val is string && val.ToString().Length == 0 && dataCol.DataType != typeof(string)))
								{
									val = DBNull.Value;
								}
								// Read-only bound columns are skipped without an error.
								drv.Row[dataColumn] = val;
							}
						}
						else
						{
							dataModel.SetValue(row, col, val);
						}
					}
				}
				catch (System.Exception errorEx)
				{
					// Any failure is rethrown as an ArgumentException carrying its message, so the
					// outer handler records every error the same way.
					throw new ArgumentException(errorEx.Message);
				}
			}
			catch (ArgumentException ex)
			{
				SetError(r + 1, c, ex.Message);
				updated = false;
			}
			return updated;
		}

		/// <summary>
		/// Removes the one model row behind view row r when the model supports ranges; a failure is
		/// recorded at r + 1, column 0. On success the active row moves up to the nearest visible
		/// row at or above it, or to -1.
		/// </summary>
		internal bool DeleteRow(int r, int count)
		{
			bool result = true;
			SheetView theView = ActiveSheetView;
			if (theView.RenderEditors)
			{
				return false;
			}
			int row = theView.GetModelRowFromViewRow(r);
            
			ISheetDataModel dataModel = theView.DataModel;
			if (dataModel != null && dataModel is IRangeSupport)
			{
				try
				{
					try
					{
						((IRangeSupport) dataModel).RemoveRows(row, 1);
					}
					catch (System.Exception errorEx)
					{
						throw new ArgumentException(errorEx.Message);
					}
				}
				catch (ArgumentException ex)
				{
					SetError(r + 1, 0, ex.Message);
					result = false;
				}
			}
			if (result)
			{
				r = theView.ActiveRow;
				while (r >= 0 && !theView.GetRowVisible(r))
				{
					r -= 1;
				}
				theView.ActiveRow = r;
			}
			return result;
		}

		/// <summary>
		/// Inserts a row at view row row (at the end when row is negative) and fills it with posted
		/// values, defaults for non-null bound columns, and constraint checks. On any failure the
		/// row is removed again.
		/// </summary>
		internal bool InsertRow(int row, ArrayList editValues)
		{
			bool result = true;
			SheetView theView = ActiveSheetView;
			if (row < 0)
			{
				row = theView.RowCount;
			}
			if (theView.RenderEditors)
			{
				return false;
			}
			ISheetDataModel dataModel = theView.DataModel;
			if (dataModel != null && dataModel is IRangeSupport)
			{
				bool constraint = false;
				// DataSet constraints are suspended while the row is filled, then re-enabled; a
				// violation becomes an error on the first visible column.
				if (theView.DataSource is DataSet)
				{
					constraint = ((DataSet)theView.DataSource).EnforceConstraints;
					if (constraint)
					{
						((DataSet)theView.DataSource).EnforceConstraints = false;
					}
				}
				// The row count before insertion decides how to undo: remove the model row if the
				// count grew, otherwise delete the data row.
				int lastCount = dataModel.RowCount;
				((IRangeSupport) dataModel).AddRows(row, 1);
				int modelRow = theView.GetModelRowFromViewRow(row);
				DataRowView drv = null;
				if (dataModel is IDataSourceSupport)
				{
					System.Data.DataView dv = ((IDataSourceSupport) dataModel).GetDataView(true);
					int di = ((IDataSourceSupport) dataModel).GetDataRowFromModelRow(modelRow);
					if (dv != null && di >= 0 && di < dv.Count)
					{
						drv = dv[di];
					}
				}
				int firstCol = theView.firstCol;
				
				for (int c = firstCol; c < firstCol + dataModel.ColumnCount; c++)
				{
					if (editValues[c] != RalraNo.Unchanged)
					{
						try
						{
							try
							{
								// Here posted values are parsed before formula detection.
								object val = ParseValue(editValues[c], row, c);
								int col = theView.GetModelColumnFromViewColumn(c);
								string formula = null;
								if (theView.AllowUserFormulas)
								{
									formula = GetFormula(val);
								}
								if (formula != null && formula.Length > 0 && dataModel is IExpressionSupport)
								{
									theView.SetFormula(row, c, formula);
								}
								else
								{
									if (theView.AllowUserFormulas && dataModel is IExpressionSupport)
									{
										formula = theView.GetFormula(row, c);
										if (formula != null && formula.Length > 0)
										{
											theView.SetFormula(row, c, "");
										}
									}
									if (drv != null && ((IDataSourceSupport) dataModel).IsColumnBound(col))
									{
										int dataColumn = ((IDataSourceSupport) dataModel).GetDataColumnFromModelColumn(col);
										DataColumn dataCol = drv.Row.Table.Columns[dataColumn];
										if (dataCol.ReadOnly == false)
										{
											// an empty string is not converted for non-string (nullable) columns
											if( dataCol.DataType == typeof(string) || (val !=null && val.ToString().Length>0))
											{
												val = System.Convert.ChangeType(val , dataCol.DataType);
											}

											if (val == null || (val is string && val.ToString().Length == 0 && dataCol.DataType != typeof(string)))
											{
												val = DBNull.Value;
											}
											drv.Row[dataColumn] = val;
										}
									}
									else
									{
										dataModel.SetValue(modelRow, col, val);
									}
								}
							}
							catch (System.Exception errorEx)
							{
								throw new ArgumentException(errorEx.Message);
							}
						}
						catch (ArgumentException ex)
						{
							SetError(0, c, ex.Message);
							result = false;
						}
					}
					else
					{
						// For unchanged bound columns that reject nulls, a default (the column
						// default or the parent key) is stored; a DBNull default is reported as
						// "The column can't be null."
						int col = theView.GetModelColumnFromViewColumn(c);
						if (((IDataSourceSupport) dataModel).IsColumnBound(col))
						{
							int dataCol = ((IDataSourceSupport) dataModel).GetDataColumnFromModelColumn(col);
							if (drv != null && !drv.DataView.Table.Columns[dataCol].AllowDBNull && !drv.DataView.Table.Columns[dataCol].ReadOnly)
							{
								object newValue = GetDefaultValue(drv.DataView, (IDataSourceSupport) dataModel, dataCol);
								if (newValue != DBNull.Value)
								{
									drv.Row[dataCol] = newValue;
								}
								else
								{
									SetError(0, c, "The column can't be null.");
									result = false;
								}
							}
						}
					}
				}

				if (constraint && theView.DataSource is DataSet)
				{
					try
					{
						try
						{
							((DataSet)theView.DataSource).EnforceConstraints = true;
						}
						catch (System.Exception errorEx)
						{
							int i = 0;
							while (i < theView.ColumnCount && theView.GetColumnVisible(i) == false)
							{
								i += 1;
							}
							if (i < theView.ColumnCount)
							{
								SetError(0, i, errorEx.Message);
							}
							throw new ArgumentException();
						}
					}
					catch (ArgumentException)
					{
						result = false;
					}
				}
				if (result == false)
				{
					try
					{
						if (lastCount < dataModel.RowCount)
						{
							((IRangeSupport) dataModel).RemoveRows(modelRow, 1);
						}
						else
						{
							drv.Row.Delete();
						}
						if (constraint && theView.DataSource is DataSet)
						{
							((DataSet)theView.DataSource).EnforceConstraints = true;
						}
					}
					catch
					{
					}
				}
				if (drv != null && dataModel is ICalculationSupport && ((ICalculationSupport) dataModel).AutoCalculation)
				{
					((ICalculationSupport) dataModel).RecalculateAll();
				}
			}
			return result;
		}

		/// <summary>
		/// Default value for a bound column: the DataColumn's DefaultValue, replaced for
		/// child-relation key columns by the parent row's value in the matching parent column.
		/// Example: a child column OrderId linked to the parent column Id takes the parent row's
		/// Id.
		/// </summary>
		private object GetDefaultValue(System.Data.DataView dv, IDataSourceSupport dss, int dataCol)
		{
            object defaultValue = null;
            System.Data.DataColumn column = dv.Table.Columns[dataCol];
            defaultValue = column.DefaultValue;
            if (dss is IChildModelSupport)
            {
                System.Data.DataRelation relation = dv.Table.ParentRelations[((IChildModelSupport) dss).ParentRelationName];
                if (relation != null)
                {
                    for (int i = 0; i < relation.ParentColumns.Length; i++)
                    {
                        object obj1 = relation.ChildColumns.GetValue(i);
                        if (obj1 is System.Data.DataColumn)
                        {
                            System.Data.DataColumn parentChildCol = (System.Data.DataColumn) obj1;
                            if (parentChildCol.Ordinal == dataCol)
                            {
                                obj1 = relation.ParentColumns.GetValue(i);
                                if (obj1 is System.Data.DataColumn)
                                {
                                    System.Data.DataColumn parentCol = (System.Data.DataColumn) obj1;
                                    if (((IChildModelSupport) dss).Parent is IDataSourceSupport)
                                    {
                                        IDataSourceSupport parentDss = (IDataSourceSupport) ((IChildModelSupport) dss).Parent;
                                        int parentDataRow = parentDss.GetDataRowFromModelRow(((IChildModelSupport) dss).ParentRowIndex);
                                        defaultValue = parentDss.GetDataView(false)[parentDataRow][parentCol.ColumnName];
                                    }
                                }
                            }
                        }
                    }
                }
            }
			return defaultValue;
		}

		/// <summary>
		/// Adds vertical merges of equal, non-empty text inside the given inclusive rectangle to
		/// mergeModel, skipping positions already covered by sheet spans or by earlier merges.
		/// </summary>
		internal void FindAutoMergeCol(ISheetSpanModel mergeModel, int topRow, int leftColumn, int bottomRow, int rightColumn)
		{
			SheetView theView = theSpread.ActiveSheetView;
			// Restricted columns depend on merges in the column to their left, so the scan first
			// backs up to the nearest column, at or left of leftColumn, whose policy is None or
			// Always, or to column 0. Example: columns 2 and 3 Restricted and column 1 Always,
			// starting at 3, scan from 1.
			for (; leftColumn > 0; leftColumn--)
			{
				MergePolicy policy = GetColumnMerge(leftColumn);
				if (policy == MergePolicy.None || policy == MergePolicy.Always)
				{
					break;
				}
			}
			for (int column = leftColumn; column <= rightColumn; column += 1)
			{
				MergePolicy policy = GetColumnMerge(column);
				if (policy != MergePolicy.None)
				{
					int viewRow = topRow;
					int mergeSpan = 0;
					// After a merge of n extra rows, the next candidate starts n + 1 rows down.
					for (; viewRow <= bottomRow; viewRow += mergeSpan + 1)
					{
						CellRange existingRange = theView.SpanModel.Find(viewRow, column);
						if (existingRange == null)
						{
							existingRange = mergeModel.Find(viewRow, column);
						}
						if (existingRange != null)
						{
							mergeSpan = 0;
						}
						else
						{
							string text = theView.GetText(viewRow, column);
							if (text == null || text.Length == 0)
							{
								mergeSpan = 0;
							}
							else
							{
								// Restricted: the start cell must lie inside a merge of the left
								// column, or it is skipped.
								if (policy == MergePolicy.Restricted)
								{
									if (column > 0)
									{
										existingRange = mergeModel.Find(viewRow, column - 1);
										if (existingRange == null)
										{
											mergeSpan = 0;
											continue;
										}
									}
								}
								CellRange topRange = null;
								mergeSpan = 0;
								// Extends downward while the text matches exactly, no existing
								// range covers the next cell, and, for Restricted, the left
								// column's merge is the same range. Example: A, A, A, B in rows 0
								// to 3 gives one three-row range.
								while (viewRow + mergeSpan + 1 <= bottomRow)
								{
									string s = theView.GetText(viewRow + mergeSpan + 1, column);
									if (s == null || s.Length == 0 || !text.Equals(s))
									{
										break;
									}
									if (column >= 0)
									{
										topRange = theView.SpanModel.Find(viewRow + mergeSpan + 1, column);
										if (topRange == null)
										{
											topRange = mergeModel.Find(viewRow + mergeSpan + 1, column);
										}
										if (topRange != null)
										{
											break;
										}
									}
									if (policy == MergePolicy.Restricted)
									{
										if (column > 0)
										{
											topRange = mergeModel.Find(viewRow + mergeSpan + 1, column - 1);
											if (topRange == null || existingRange == null || !topRange.Equals(existingRange))
											{
												break;
											}
										}
									}
									mergeSpan += 1;
								}
							}
							if (mergeSpan > 0)
							{
								mergeModel.Add(viewRow, column, 1 + mergeSpan, 1);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Horizontal counterpart: merges runs of equal text across each row, and Restricted rows
		/// follow the merges of the row above.
		/// </summary>
		internal void FindAutoMergeRow(ISheetSpanModel mergeModel, int topRow, int leftColumn, int bottomRow, int rightColumn)
		{
			SheetView theView = theSpread.ActiveSheetView;
			// Backs up rows the same way, to the nearest row with policy None or Always, or to row
			// 0.
			for (; topRow > 0; topRow--)
			{
				MergePolicy policy = GetRowMerge(topRow);
				if (policy == MergePolicy.None || policy == MergePolicy.Always)
				{
					break;
				}
			}
			for (int viewRow = topRow; viewRow <= bottomRow; viewRow += 1)
			{
				MergePolicy policy = GetRowMerge(viewRow);
				if (policy != MergePolicy.None)
				{
					int column = leftColumn;
					int mergeSpan = 0;
					for (; column <= rightColumn; column += mergeSpan + 1)
					{
						CellRange existingRange = theView.SpanModel.Find(viewRow, column);
						if (existingRange == null)
						{
							existingRange = mergeModel.Find(viewRow, column);
						}
						if (existingRange != null)
						{
							mergeSpan = 0;
						}
						else
						{
							string text = theView.GetText(viewRow, column);
							if (text == null || text.Length == 0)
							{
								mergeSpan = 0;
							}
							else
							{
								if (policy == MergePolicy.Restricted)
								{
									if (viewRow > 0)
									{
										existingRange = mergeModel.Find(viewRow - 1, column);
										if (existingRange == null)
										{
											mergeSpan = 0;
											continue;
										}
									}
								}
								CellRange leftRange = null;
								mergeSpan = 0;
								while (column + mergeSpan + 1 <= rightColumn)
								{
									string s = theView.GetText(viewRow, column + mergeSpan + 1);
									if (s == null || s.Length == 0 || !text.Equals(s))
									{
										break;
									}
									if (viewRow > 0)
									{
										leftRange = theView.SpanModel.Find(viewRow, column + mergeSpan + 1);
										if (leftRange == null)
										{
											leftRange = mergeModel.Find(viewRow, column + mergeSpan + 1);
										}
										if (leftRange != null)
										{
											break;
										}
									}
									if (policy == MergePolicy.Restricted)
									{
										if (viewRow > 0)
										{
											leftRange = mergeModel.Find(viewRow - 1, column + mergeSpan + 1);
											if (leftRange == null || existingRange == null || !leftRange.Equals(existingRange))
											{
												break;
											}
										}
									}
									mergeSpan += 1;
								}
							}
							if (mergeSpan > 0)
							{
								mergeModel.Add(viewRow, column, 1, 1 + mergeSpan);
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Merge policies are read and written by model index, so a policy stays with its model row
		/// or column whatever view index it has.
		/// </summary>
		internal MergePolicy GetRowMerge(int row)
		{
			SheetView theView = ActiveSheetView;
			int modelRow = theView.GetModelRowFromViewRow(row);
			return theView.RowAxisModel.GetMergePolicy(modelRow);
		}

		internal void SetRowMerge(int row, MergePolicy value)
		{
			SheetView theView = ActiveSheetView;
			int modelRow = theView.GetModelRowFromViewRow(row);
			theView.RowAxisModel.SetMergePolicy(modelRow, value);
		}

		internal MergePolicy GetColumnMerge(int column)
		{
			SheetView theView = ActiveSheetView;
			int modelColumn = theView.GetModelColumnFromViewColumn(column);
			return theView.ColumnAxisModel.GetMergePolicy(modelColumn);
		}

		internal void SetColumnMerge(int column, MergePolicy value)
		{
			SheetView theView = ActiveSheetView;
			int modelColumn = theView.GetModelColumnFromViewColumn(column);
			theView.ColumnAxisModel.SetMergePolicy(modelColumn, value);
		}	
	}
}
