/*
 * Provides a dialog for editing a working copy of a sheet's cells, columns, rows and default style
 * through a property grid, and for writing those edits back to the sheet it was opened on. The
 * constructor clones the sheets into an embedded spread control. It tries a data-contract round
 * trip first and falls back to binary formatting. It then copies display settings from the owning
 * control and hooks change events from models, shapes and notes so that edits enable Apply.
 * Clicks, cell moves and selection changes decide which objects the grid shows and what the label
 * above it says. Apply, OK, or answering Yes on close runs ApplyChanges, which serializes the
 * clone's models into the source sheet and then rebuilds filters, sort, row and column order,
 * notes, range groups and named styles around them.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.Model;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win.DPISupporting;
using T = FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// CellsEditorForm provides the CellsEditor dialog box for 
	/// implementing user-customized cell editing.
	/// </summary>
	public class CellsEditorForm : Form, IElementNotify, IElementDeletedNotify
	{
		private Panel buttonPanel;
		private Panel spreadPanel;
		private Splitter splitter;
		private Panel propertiesPanel;
		private Label labelSpread;
		/// <summary>
		/// Embedded spread control that holds the cloned sheets; every edit in the dialog happens
		/// here and never directly on the source sheet.
		/// </summary>
		private CellsEditorSpread spreadEditor;
		/// <summary>
		/// The clone that matches the sheet passed to the constructor; ApplyChanges reads from it
		/// and its model events drive the Apply button.
		/// </summary>
		private SheetView editSheet;
		private Label labelProperties;
		private PropertyGrid propertyGrid;
		private Button buttonHelp;
		private Button buttonCancel;
		private Button buttonOK;
		private Button buttonApply;
		/// <summary>
		/// The sheet passed to the constructor and the target of ApplyChanges; OnApplyClick skips
		/// the apply step when it is null.
		/// </summary>
		private SheetView sourceSheet;
		/// <summary>
		/// Set by header and footer clicks so that the LeaveCell event that follows does not
		/// replace the chosen column, row or style in the grid with a single cell; it is cleared
		/// after one skip.
		/// </summary>
		private bool skipLeaveCell;
		/// <summary>
		/// The source sheet's own named style collection, kept only when it has entries;
		/// RestoreNamedStyles puts it back on the source sheet and its style models after an apply
		/// or a cancel.
		/// </summary>
		private NamedStyleCollection namedStyles;
		/// <summary>
		/// Label formats for the property grid heading; {0:0} and the other placeholders take row
		/// and column indexes, and the constructor replaces every one with a localized resource.
		/// </summary>
		private string cellPropertiesFormat = "Cell({0:0},{1:0}) &Properties:";
		private string columnFooterCellPropertiesFormat = "Column footer cell({0:0},{1:0}) &Properties:";
		private string cellsPropertiesFormat = "Cell{0:0},{1:0}) - Cell({2:0},{3:0}) &Properties:";
		private string columnPropertiesFormat = "Column({0:0}) &Properties:";
		private string columnsPropertiesFormat = "Column({0:0}) - Column({1:0}) &Properties:";
		private string rowPropertiesFormat = "Row({0:0}) &Properties:";
		private string rowsPropertiesFormat = "Row({0:0}) - Row({1:0}) &Properties:";
		private string defaultStylePropertiesText = "SheetView.DefaultStyle &Properties:";
		/// <summary>
		/// Prompt texts for the close and auto-generate-columns dialogs; the constructor later
		/// overwrites them with strings from other resource keys.
		/// </summary>
		private string applyChangesTitle = SpreadResources.ResourceStrings2.GetString("RalraNo.ApplyChangeTitle");
		private string applyChangesText = SpreadResources.ResourceStrings2.GetString("RalraNo.ApplyChanges");
		private string changeAutoGenerateColumnsTitle = SpreadResources.ResourceStrings2.GetString("RalraNo.ChangeAutoGenerateColumn");
		private string changeAutoGenerateColumnsText = SpreadResources.ResourceStrings2.GetString("RalraNo.ChangeAutoGenerateColumnWarning");
		/// <summary>
		/// The clone's AllowNoteEdit value before the constructor forced it to true; ApplyChanges
		/// puts it back only while the models are serialized, so the source sheet keeps its own
		/// setting.
		/// </summary>
		private bool originalAllowNoteEdit = false;
		/// <summary>
		/// Backing delegates for the Applying and Applied events, changed only through the
		/// compare-exchange accessors below.
		/// </summary>
		private EventHandler applying;
		private EventHandler applied;
		private System.ComponentModel.Container components;

		/// <summary>
		/// An event that is fired to indicate that a cell editing is about to be applied.
		/// </summary>
		public event EventHandler Applying
		{
			// Adds a handler without a lock: it combines the handler with the current delegate and
			// stores the result only if the field still holds the delegate it read, retrying
			// otherwise.
			add
			{
				EventHandler handler2;
				EventHandler applying = this.applying;
				do
				{
					handler2 = applying;
					EventHandler handler3 = (EventHandler)Delegate.Combine(handler2, value);
					// CompareExchange returns the value the field held before the call; when that
					// equals handler2, the swap succeeded and the loop ends.
					applying = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.applying, handler3, handler2);
				}
				while (applying != handler2);
			}
			// Removes a handler with the same read, remove and compare-exchange retry as the add
			// accessor.
			remove
			{
				EventHandler handler2;
				EventHandler applying = this.applying;
				do
				{
					handler2 = applying;
					EventHandler handler3 = (EventHandler)Delegate.Remove(handler2, value);
					applying = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.applying, handler3, handler2);
				}
				while (applying != handler2);
			}
		}
		/// <summary>
		/// An event that is fired to indicate that a cell editing has been applied.
		/// </summary>
		public event EventHandler Applied
		{
			// Same lock-free compare-exchange pattern as the Applying accessors, applied to the
			// applied field.
			add
			{
				EventHandler handler2;
				EventHandler applied = this.applied;
				do
				{
					handler2 = applied;
					EventHandler handler3 = (EventHandler)Delegate.Combine(handler2, value);
					applied = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.applied, handler3, handler2);
				}
				while (applied != handler2);
			}
			remove
			{
				EventHandler handler2;
				EventHandler applied = this.applied;
				do
				{
					handler2 = applied;
					EventHandler handler3 = (EventHandler)Delegate.Remove(handler2, value);
					applied = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.applied, handler3, handler2);
				}
				while (applied != handler2);
			}
		}
		/// <summary>
		/// Raises the Applying event.
		/// </summary>
		protected virtual void OnApplying(EventArgs e)
		{
			// Called by ApplyChanges after the clone's models have been serialized and before the
			// target sheet is changed, so handlers still see the target in its old state.
			if (this.applying != null)
			{
				this.applying(this, e);
			}
		}

		/// <summary>
		/// Raises the Applied event.
		/// </summary>
		protected virtual void OnApplied(EventArgs e)
		{
			// Called by ApplyChanges once models, data source, row and column order, filter and
			// sort are on the target, and before formulas are reloaded and notes are rewired.
			if (this.applied != null)
			{
				this.applied(this, e);
				return;
			}
		}
        /// <summary>
        /// Initializes a new instance of the CellsEditorForm class.
        /// </summary>
        public CellsEditorForm(SheetView sheetView)
        {
            // Stored before InitializeComponent because that method reads the source sheet to pick
            // legacy behaviors, scale mode and skin for the editor.
            this.sourceSheet = sheetView;
            InitializeComponent();
            // Sets first-pass texts; the constructor later replaces most of them with strings from
            // other resource keys.
            LocalizeComponent();

            // Set up the spread to be what we want.
            if (sheetView != null)
            {
                // Copy the structure
                System.IO.Stream stream = new GrapeCity.Core.ChunkedMemoryStream();
                // Fallback serializer, used only when the data-contract round trip throws.
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                // Becomes true only when the data-contract write and read both succeed; it decides
                // whether the binary path runs.
                bool deep = false;
                var serializer = new DataContractSerializer(typeof(FarPoint.Win.Spread.SheetView), new DataContractSerializerSettings() { DataContractResolver = GrapeCity.Spreadsheet.SpreadSerializerHelper.DataContractResolver });

                // Removes the editor's own sheets so that its sheet indexes match the source
                // collection and lindex picks the right clone.
                spreadEditor.Sheets.Clear();
                // When the sheet is shown in a view, every sheet of that view's collection is
                // cloned in order; otherwise only the passed sheet is cloned in the branch below.
                if (sheetView.SpreadViews.Count > 0)
                {
                    SheetViewCollection selectedSheets = ((SpreadView)sheetView.SpreadViews[0]).Sheets;

                    if (((SpreadView)sheetView.SpreadViews[0]).Owner != null)
                    {
                        FarPoint.Win.Spread.RalraNo spread = ((SpreadView)sheetView.SpreadViews[0]).Owner;
                        // The editor shares the owner's table style collection by reference rather
                        // than copying it.
                        spreadEditor.TableStyleCollection = spread.TableStyleCollection;
                    }

                    // Position of the passed sheet in the source collection; after the loop it
                    // selects the matching clone as editSheet.
                    int lindex = selectedSheets.IndexOf(sheetView);

                    for (int idx = 0; idx < selectedSheets.Count; ++idx)
                    {
                        SheetView newSheet = selectedSheets[idx];
                        // Formula parsing is suspended on the source sheet while it is serialized,
                        // and the saved flag is restored after the clone is added, or before
                        // rethrowing if binary serialization fails.
                        bool suspendParseFormula = newSheet.SuspendParseFormula;
                        newSheet.SuspendParseFormula = true;

                        // The source sheet's auto filter is captured before cloning because the
                        // clone's filter is rebuilt from it below.
                        var sa = (GrapeCity.Spreadsheet.Win.AutoFilter.SpreadAutoFilterBase)newSheet.Worksheet.AutoFilter;
                        deep = false;
                        try
                        {
                            // Round trip through the data-contract serializer; any exception falls
                            // through to the binary path.
                            serializer.WriteObject(stream, newSheet);
                            stream.Seek(0L, System.IO.SeekOrigin.Begin);
                            newSheet = (FarPoint.Win.Spread.SheetView)serializer.ReadObject(stream);
                            deep = true;
                        }
                        catch (Exception)
                        {
                            // Drops any partial data-contract output so the binary serializer
                            // writes into an empty stream.
                            stream.SetLength(0L);
                        }
                        if (!deep)
                        {
                            try
                            {
                                // A failure here restores the source sheet's parse flag and
                                // rethrows, so the constructor fails and the source is left as it
                                // was.
                                binaryFormatter.Serialize(stream, newSheet);
                            }
                            catch
                            {
                                newSheet.SuspendParseFormula = suspendParseFormula;
                                throw;
                            }

                            stream.Seek(0L, System.IO.SeekOrigin.Begin);
                            newSheet = (FarPoint.Win.Spread.SheetView)binaryFormatter.Deserialize(stream);
                        }

                        // A filter range with Row of -1 is treated as no filter, and nothing is
                        // rebuilt.
                        if(sa!= null)
                        {
                            var ar = sa.Range;
                            if(ar.Row!=-1)
                            {
                                var range = sa.Range;
                                // Re-creates the filter on the clone over the same range, copies
                                // the source criteria into it, then marks those rows dirty and
                                // reports a visibility change so the clone hides the same rows.
                                newSheet.Worksheet.Cells[range.Row, range.Column, range.Row2, range.Column2].AutoFilter(false, true);
                                sa.CopyToInternal(newSheet.Worksheet.AutoFilter);
                                newSheet.Worksheet.Layout.MarkRowRangeDirty(range.Row, range.Row2);
                                newSheet.Worksheet.Layout.NotifyRowVisibilityChangedInternal(range.Row, range.Row2, false);
                            }
                        }

                        // Clones start without named styles; any the source has are cloned into
                        // the editor's collection after the loop.
                        newSheet.NamedStyles = null;
                        // Only when the row selector is shown, a clone of the owner view's bitmap
                        // manager 14 is installed on the editor's root workbook.
                        if (newSheet.ShowRowSelector)
                        {
                            var ralraNo = ((SpreadView)sheetView.SpreadViews[0]);
                            var image = ralraNo.GetBitmapManager(14);
                            if (image != null)
                            {
                                this.spreadEditor.GetRootWorkbook().SetImageDPISupport(14, (MultiScalingBitmapManager)image.Clone());
                            }
                        }

                        // Grouping is turned off on every clone shown in the editor.
                        newSheet.GroupBarInfo.Visible = false;
                        newSheet.AllowGroup = false;

                        // Formula parsing for sparklines and the sheet, and formula loading in the
                        // default data model, stay suspended until every clone has been added; the
                        // loop after this one resumes them.
                        if(newSheet.SparklineContainer != null && newSheet.SparklineContainer is Model.ISuspendFormulaParsing)
                        {
                            ((Model.ISuspendFormulaParsing)newSheet.SparklineContainer).SuspendFormulaParsing();
                        }

                        newSheet.SuspendFormulaParsing();
                        if(newSheet.DataModel is Model.DefaultSheetDataModel)
                        {
                            ((Model.DefaultSheetDataModel)newSheet.DataModel).SuspendFormularLoading();
                        }
                            
                        // The stream is truncated after each sheet so the next one is serialized
                        // from an empty buffer.
                        spreadEditor.Sheets.Add(newSheet);
                        stream.SetLength(0L);
                        // Restores the flag on the original sheet, not on the clone held in
                        // newSheet.
                        selectedSheets[idx].SuspendParseFormula = suspendParseFormula;
                    }

                    // Picks the clone at the source sheet's position as the sheet that gets edited
                    // and applied back.
                    editSheet = spreadEditor.Sheets[lindex];
                    // The auto-filter sort state is copied from the source sheet into the clone's
                    // filter.
                    if (editSheet.HasAutoFilterSort())
                    {
                        var sort = editSheet.Worksheet.AutoFilter.Sort;
                        SortApplier.CopySort(sheetView.Worksheet.AutoFilter.Sort, sort, false);
                    }

                    stream.Close();

                    // Resumes parsing only for clones whose sparkline container supports
                    // suspension; the others resume in the loop after this branch.
                    foreach (SheetView sv in spreadEditor.Sheets)
                    {
                        if (sv.SparklineContainer != null && sv.SparklineContainer is Model.ISuspendFormulaParsing)
                        {
                            var refrStyleOld = sv.ReferenceStyle;
                            // Sparkline formulas are parsed with the R1C1 reference style in
                            // effect, and the sheet's previous style is restored right after.
                            sv.ReferenceStyle = Model.ReferenceStyle.R1C1;
                            ((Model.ISuspendFormulaParsing)sv.SparklineContainer).ResumeFormulaParsing();
                            sv.ReferenceStyle = refrStyleOld;
                            sv.ResumeFormulaParsing();

                            if(sv.DataModel is Model.DefaultSheetDataModel)
                            {
                                ((Model.DefaultSheetDataModel)sv.DataModel).ResumeFormulaLoading();
                            }
                        }
                    }

                    // Loads formulas for the editor's sheets once all clones and their parsing
                    // state are in place.
                    spreadEditor.LoadFormulas(false);
                }
                else
                {
                    // With no view, only the passed sheet is cloned, using the same
                    // data-contract-then-binary sequence.
                    deep = false;
                    try
                    {
                        serializer.WriteObject(stream, sheetView);
                        stream.Seek(0L, System.IO.SeekOrigin.Begin);
                        spreadEditor.Sheets.Add((SheetView)serializer.ReadObject(stream));
                        deep = true;
                    }
                    catch (Exception)
                    {
                        stream.SetLength(0L);
                    }

                    if (!deep)
                    {
                        try
                        {
                            binaryFormatter.Serialize(stream, sheetView);
                        }
                        catch (Exception)
                        {
                            throw;
                        }

                        stream.Seek(0L, System.IO.SeekOrigin.Begin);
                        spreadEditor.Sheets.Add((SheetView)binaryFormatter.Deserialize(stream));
                    }

                    // The single clone becomes editSheet; its group bar is hidden and it uses the
                    // editor's named style collection.
                    editSheet = spreadEditor.Sheets[0];
                    editSheet.GroupBarInfo.Visible = false;
                    editSheet.NamedStyles = spreadEditor.NamedStyles;
                    stream.Close();
                }

                // Resumes parsing on every clone, including any already resumed in the sparkline
                // loop.
                foreach(SheetView sv in spreadEditor.Sheets)
                {
                    sv.ResumeFormulaParsing();
                }

                spreadEditor.LoadSheetLayouts();
                
                // Named styles are cloned one by one into the editor; the original collection is
                // kept so it can be restored later, and a source without named styles leaves
                // namedStyles null.
                if (sheetView.NamedStyles != null && sheetView.NamedStyles.Count > 0)
                {
                    namedStyles = sheetView.NamedStyles;
                    foreach (NamedStyle ns in sheetView.NamedStyles)
                    {
                        spreadEditor.NamedStyles.Add((NamedStyle)ns.Clone());
                    }
                }

                (editSheet.NotesContainer).AttachOwner(spreadEditor, false, false);
                // Remembers the clone's note setting before forcing note editing on for the
                // dialog.
                this.originalAllowNoteEdit = editSheet.AllowNoteEdit;
                editSheet.AllowNoteEdit = true;

                // Gives the clone a new shapes container bound to it in place of the one it came
                // with.
                this.editSheet.DrawingContainer = new SpreadShapesContainer(this.editSheet);
                if (editSheet.ControlContainer != null)
                {
                    // Embedded controls on the clone are owned by the editor control.
                    editSheet.ControlContainer.Owner = spreadEditor;
                }
                // Headers are forced visible and the operation mode set to Normal, so the header
                // and corner clicks that OnCellClick turns into column, row and default-style
                // selections are available whatever the source settings.
                editSheet.ColumnHeaderVisible = true;
                editSheet.RowHeaderVisible = true;
                editSheet.OperationMode = OperationMode.Normal;


                editSheet.FrozenColumnCount = editSheet.FrozenColumnCount;
                editSheet.FrozenRowCount = editSheet.FrozenRowCount;

                // A clone without a data source is bound to the source's data source and member;
                // its row and column counts are saved first and written back after binding, so the
                // clone keeps its own size.
                if (editSheet.DataSource == null && sheetView.DataSource != null)
                {
                    int iRowCount = editSheet.RowCount;
                    int iColumnCount = editSheet.ColumnCount;

                    editSheet.DataSource = sheetView.DataSource;
                    editSheet.RowCount = iRowCount;
                    editSheet.ColumnCount = iColumnCount;
                    editSheet.DataMember = sheetView.DataMember;
                }

                // Pick up settings from the the original spread control.
                if (sheetView.SpreadViews.Count > 0 && ((SpreadView)sheetView.SpreadViews[0]).Owner != null)
                {
                    RalraNo ownerSpread = ((SpreadView)sheetView.SpreadViews[0]).Owner;

                    spreadEditor.AllowCellOverflow = ownerSpread.AllowCellOverflow;
                    spreadEditor.AllowEditOverflow = ownerSpread.AllowEditOverflow;
                    ISheetDataModel isdm = editSheet.Models.DataModel2;

                    // Row and column move settings are copied only for an unbound sheet without
                    // child relations whose data model supports ranges.
                    if (isdm is IRangeSupport && editSheet.DataSource == null && editSheet.ChildRelationCount == 0)
                    {
                        spreadEditor.AllowColumnMove = ownerSpread.AllowColumnMove;
                        spreadEditor.AllowRowMove = ownerSpread.AllowRowMove;
                        spreadEditor.AllowColumnMoveMultiple = ownerSpread.AllowColumnMoveMultiple;
                        spreadEditor.AllowRowMoveMultiple = ownerSpread.AllowRowMoveMultiple;
                        spreadEditor.ShowDragBandOnMoving = ownerSpread.ShowDragBandOnMoving;
                    }

                    spreadEditor.AllowRowMoveDataAllowAddNew = ownerSpread.AllowRowMoveDataAllowAddNew;
                    spreadEditor.BackColor = ownerSpread.BackColor;
                    spreadEditor.BackgroundImage = ownerSpread.BackgroundImage;
                    spreadEditor.BorderCollapse = ownerSpread.BorderCollapse;
                    spreadEditor.ButtonDrawMode = ownerSpread.ButtonDrawMode;
                    spreadEditor.CellNoteIndicatorVisible = ownerSpread.CellNoteIndicatorVisible;
                    spreadEditor.ClipboardOptions = ownerSpread.ClipboardOptions;
                    spreadEditor.ClipboardPasteToFill = ownerSpread.ClipboardPasteToFill;
                    spreadEditor.ColumnSplitBoxAlignment = ownerSpread.ColumnSplitBoxAlignment;
                    spreadEditor.EditModeReplace = ownerSpread.EditModeReplace;
                    spreadEditor.MoveActiveOnFocus = ownerSpread.MoveActiveOnFocus;
                    spreadEditor.RetainSelectionBlock = ownerSpread.RetainSelectionBlock;
                    spreadEditor.RowSplitBoxAlignment = ownerSpread.RowSplitBoxAlignment;
                    spreadEditor.ScrollBarMaxAlign = ownerSpread.ScrollBarMaxAlign;
                    spreadEditor.ScrollBarShowMax = ownerSpread.ScrollBarShowMax;
                    spreadEditor.ScrollBarTrackPolicy = ownerSpread.ScrollBarTrackPolicy;
                    spreadEditor.TextTipDelay = ownerSpread.TextTipDelay;
                    spreadEditor.TextTipPolicy = ownerSpread.TextTipPolicy;
                    spreadEditor.Font = ownerSpread.Font;
                    spreadEditor.RangeDragFillMode = ownerSpread.RangeDragFillMode;
                    spreadEditor.ShowCellErrors = ownerSpread.ShowCellErrors;
                    spreadEditor.ShowRowErrors = ownerSpread.ShowRowErrors;
                    spreadEditor.RightToLeft = ownerSpread.RightToLeft;

                    VisualStyles visualStyles = editSheet.VisualStyles;
                    editSheet.VisualStyles = visualStyles;

                    // Scroll bar renderers are cloned so the editor does not share instances with
                    // the owner; the focus, selection and interface renderers below are assigned
                    // by reference.
                    if (ownerSpread.HorizontalScrollBar.Renderer != null)
                    {
                        spreadEditor.HorizontalScrollBar.Renderer = ownerSpread.HorizontalScrollBar.Renderer.Clone() as IScrollBarRenderer;
                    }
                    else
                    {
                        spreadEditor.HorizontalScrollBar.Renderer = null;
                    }

                    spreadEditor.HorizontalScrollBar.Buttons = ownerSpread.HorizontalScrollBar.Buttons;

                    if (ownerSpread.VerticalScrollBar.Renderer != null)
                    {
                        spreadEditor.VerticalScrollBar.Renderer = ownerSpread.VerticalScrollBar.Renderer.Clone() as IScrollBarRenderer;
                    }
                    else
                    {
                        spreadEditor.VerticalScrollBar.Renderer = null;
                    }

                    spreadEditor.VerticalScrollBar.Buttons = ownerSpread.VerticalScrollBar.Buttons;
                    spreadEditor.FocusRenderer = ownerSpread.FocusRenderer;
                    spreadEditor.SelectionRenderer = ownerSpread.SelectionRenderer;
                    spreadEditor.InterfaceRenderer = ownerSpread.InterfaceRenderer;

                    // Always off in the editor, whatever the owner uses.
                    spreadEditor.AllowEditorReservedLocations = false;
                    spreadEditor.VerticalScrollBarSmallChange = ownerSpread.VerticalScrollBarSmallChange;
                    spreadEditor.HorizontalScrollBarSmallChange = ownerSpread.HorizontalScrollBarSmallChange;

                    spreadEditor.CellNoteIndicatorRenderer = ownerSpread.CellNoteIndicatorRenderer;
                    spreadEditor.CellNoteIndicatorVisible = ownerSpread.CellNoteIndicatorVisible;

                    spreadEditor.UseOptimizedSelectionForTouch = ownerSpread.UseOptimizedSelectionForTouch;
                    spreadEditor.TouchSelectionGripperThickness = ownerSpread.TouchSelectionGripperThickness;
                    spreadEditor.TouchSelectionGripperLineColor = ownerSpread.TouchSelectionGripperLineColor;
                    spreadEditor.TouchSelectionGripperBackColor = ownerSpread.TouchSelectionGripperBackColor;
                    spreadEditor.TapToAddSelection = ownerSpread.TapToAddSelection;
                    spreadEditor.ResizeZeroIndicator = ownerSpread.ResizeZeroIndicator;
                    spreadEditor.AutoScrollWhenKeyboardShowing = ownerSpread.AutoScrollWhenKeyboardShowing;
                    spreadEditor.InputScope = ownerSpread.InputScope;
                    spreadEditor.PanningMode = ownerSpread.PanningMode;
                    spreadEditor.BoundaryFeedbackMode = ownerSpread.BoundaryFeedbackMode;
                    spreadEditor.AllowUserToTouchZoom = ownerSpread.AllowUserToTouchZoom;
                    spreadEditor.TouchZoomSnapDistance = ownerSpread.TouchZoomSnapDistance;
                    spreadEditor.TouchDropDownScale = ownerSpread.TouchDropDownScale;
                    spreadEditor.HeaderIndicatorPositionAdjusting = ownerSpread.HeaderIndicatorPositionAdjusting;
                    // AddRange appends the owner's snap points to whatever the editor's list
                    // already holds.
                    spreadEditor.TouchZoomSnapPoints.AddRange(ownerSpread.TouchZoomSnapPoints);
                    spreadEditor.ShowGrippersInEditingStatus = ownerSpread.ShowGrippersInEditingStatus;
                    spreadEditor.PaintSelectionBorder = ownerSpread.PaintSelectionBorder;
                    spreadEditor.PaintSelectionHeader = ownerSpread.PaintSelectionHeader;
                    spreadEditor.PaintActiveCellInSelection = ownerSpread.PaintActiveCellInSelection;
                    spreadEditor.VerticalScrollBarMode = ownerSpread.VerticalScrollBarMode;
                    spreadEditor.HorizontalScrollBarMode = ownerSpread.HorizontalScrollBarMode;
                    spreadEditor.CellSpanSelectionPolicy = ownerSpread.CellSpanSelectionPolicy;

                    // Designer behaviors come from the sheet's own control, which is read
                    // separately from the view owner used above.
                    var fps = sheetView.RalraNo;
                    if (fps != null)
                    {
                        spreadEditor.DesignerBehaviors = fps.DesignerBehaviors;
                    }
                }
            }

            // Events are wired only after the clones exist, so the setup work above cannot reach
            // these handlers.
            buttonApply.Click += new EventHandler(OnApplyClick);
            buttonOK.Click += new EventHandler(OnOKClick);
            buttonCancel.Click += new EventHandler(OnCancelClick);
            this.buttonHelp.Click += new EventHandler(OnHelpClick);
            this.propertyGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(OnPropertyValueChanged);
            // Selection changes on the clone update the property grid through OnSelectionChanged.
            editSheet.Models.Selection.Changed += new SheetSelectionModelEventHandler(OnSelectionChanged);
            spreadEditor.CellClick += new CellClickEventHandler(OnCellClick);
            spreadEditor.CellDoubleClick += new CellClickEventHandler(OnCellClick);
            spreadEditor.LeaveCell += new LeaveCellEventHandler(OnLeaveCell);
            spreadEditor.DragDropBlock += new DragDropBlockEventHandler(OnDragDropBlock);
            spreadEditor.DragFillBlock += new DragFillBlockEventHandler(OnDragFillBlock);
            spreadEditor.Change += new ChangeEventHandler(OnChange);
            spreadEditor.Error += new ErrorEventHandler(OnSpreadError);

            // Hook up events from Sheet models so that when they are changed, the Apply button is enabled.
            editSheet.DrawingContainer.ContainedObjects.AddNotify(this);
            // The form registers as add and delete listener on the shapes collection, and shapes
            // already present get a Changed handler; shapes added later get a PropertyChanged
            // handler through ElementNotify.
            editSheet.DrawingContainer.ContainedObjects.AddDeletedNotify(this);
            foreach (PSObject shape in editSheet.DrawingContainer.ContainedObjects)
            {
                shape.Changed += new EventHandler(OnShapeChanged);
            }

            // Notes get the same listener registration and Changed handlers as shapes.
            editSheet.NotesContainer.ContainedObjects.AddNotify(this);
            editSheet.NotesContainer.ContainedObjects.AddDeletedNotify(this);
            foreach (PSObject cn in editSheet.NotesContainer.ContainedObjects)
            {
                cn.Changed += new EventHandler(OnNoteChanged);
            }

            // Range group, axis, data and span model changes each enable Apply through their
            // handlers.
            editSheet.Models.RangeGroupModel.Changed += new RangeGroupModelEventHandler(OnRangeGroupModelChanged);
            editSheet.Models.ColumnAxis.Changed += new SheetAxisModelEventHandler(OnAxisModelChanged);
            editSheet.Models.ColumnHeaderData.Changed += new SheetDataModelEventHandler(OnDataModelChanged);
            editSheet.Models.ColumnFooterData.Changed += new SheetDataModelEventHandler(OnDataModelChanged);
            editSheet.Models.ColumnHeaderRowAxis.Changed += new SheetAxisModelEventHandler(OnAxisModelChanged);
            editSheet.Models.ColumnFooterRowAxis.Changed += new SheetAxisModelEventHandler(OnAxisModelChanged);
            editSheet.Models.ColumnHeaderSpan.Changed += new SheetSpanModelEventHandler(OnSpanModelChanged);
            editSheet.Models.ColumnFooterSpan.Changed += new SheetSpanModelEventHandler(OnSpanModelChanged);
            editSheet.Models.ColumnHeaderStyle.Changed += new SheetStyleModelEventHandler(OnStyleModelChanged);
            editSheet.Models.ColumnFooterStyle.Changed += new SheetStyleModelEventHandler(OnStyleModelChanged);
            editSheet.Models.Data.Changed += new SheetDataModelEventHandler(OnDataModelChanged);
            editSheet.Models.RowAxis.Changed += new SheetAxisModelEventHandler(OnAxisModelChanged);
            editSheet.Models.RowHeaderColumnAxis.Changed += new SheetAxisModelEventHandler(OnAxisModelChanged);
            editSheet.Models.RowHeaderData.Changed += new SheetDataModelEventHandler(OnDataModelChanged);
            editSheet.Models.RowHeaderSpan.Changed += new SheetSpanModelEventHandler(OnSpanModelChanged);
            editSheet.Models.RowHeaderStyle.Changed += new SheetStyleModelEventHandler(OnStyleModelChanged);
            editSheet.Models.Span.Changed += new SheetSpanModelEventHandler(OnSpanModelChanged);
            editSheet.Models.Style.Changed += new SheetStyleModelEventHandler(OnStyleModelChanged);

            // Localization
            this.Text = SpreadResources.ResourceStrings2.GetString("CellsEditor.Title");
            // Second localization pass with different resource keys, overriding both
            // LocalizeComponent and the field initializers.
            labelSpread.Text = SpreadResources.ResourceStrings2.GetString("CellsEditor.labelSpread");
            this.columnFooterCellPropertiesFormat = SpreadResources.ResourceStrings2.GetString("CellsEditor.ColumnFooterProperties");
            this.cellPropertiesFormat = SpreadResources.ResourceStrings2.GetString("CellsEditor.CellProperties");
            cellsPropertiesFormat = SpreadResources.ResourceStrings2.GetString("CellsEditor.CellsProperties");
            this.columnPropertiesFormat = SpreadResources.ResourceStrings2.GetString("CellsEditor.ColumnProperties");
            this.columnsPropertiesFormat = SpreadResources.ResourceStrings2.GetString("CellsEditor.ColumnsProperties");
            rowPropertiesFormat = SpreadResources.ResourceStrings2.GetString("CellsEditor.RowProperties");
            rowsPropertiesFormat = SpreadResources.ResourceStrings2.GetString("CellsEditor.RowsProperties");
            this.defaultStylePropertiesText = SpreadResources.ResourceStrings2.GetString("CellsEditor.DefaultStyleProperties");
            buttonOK.Text = SpreadResources.ResourceStrings2.GetString("CellsEditor.OK");
            buttonCancel.Text = SpreadResources.ResourceStrings2.GetString("CellsEditor.Cancel");
            buttonApply.Text = SpreadResources.ResourceStrings2.GetString("CellsEditor.Apply");
            this.buttonHelp.Text = SpreadResources.ResourceStrings2.GetString("CellsEditor.Help");
            this.applyChangesTitle = SpreadResources.ResourceStrings2.GetString("CellsEditor.ApplyChangesTitle");
            this.applyChangesText = SpreadResources.ResourceStrings2.GetString("CellsEditor.ApplyChanges");
            this.changeAutoGenerateColumnsTitle = SpreadResources.ResourceStrings2.GetString("CellsEditor.ChangeAutoGenerateColumnsTitle");
            this.changeAutoGenerateColumnsText = SpreadResources.ResourceStrings2.GetString("CellsEditor.ChangeAutoGenerateColumns");

            // Setup our new spread to make the first cell active.
            spreadEditor.ActiveSheet.ResetChildViews();
            // After clearing, any selection the model still reports is turned into property grid
            // objects; with none, the grid falls back to the active cell, column, row or default
            // style depending on the sheet's size.
            spreadEditor.ActiveSheet.ClearSelection();
            if (spreadEditor.ActiveSheet.SelectionCount > 0)
            {
                object[] newSelection;
         
                Model.CellRange curSelection = spreadEditor.ActiveSheet.GetSelection(0);
                // Row and column counts of -1 mark a whole-sheet selection, which maps to the
                // sheet's default style.
                if (curSelection.RowCount == -1 && curSelection.ColumnCount == -1)
                {
                    newSelection = new object[1];
                    newSelection[0] = spreadEditor.ActiveSheet.DefaultStyle;
                    spreadEditor.ActiveSheet.AddSelection(-1, -1, -1, -1);
                    labelProperties.Text = defaultStylePropertiesText;
                }
                else if (curSelection.RowCount > 0 && curSelection.ColumnCount > 0)
                {
                    // Cells are stored row by row; for a 2 by 3 block starting at row 2, column 3,
                    // cell (3,5) lands at (3-2)*3+(5-3) = 5.
                    newSelection = new object[curSelection.RowCount * curSelection.ColumnCount];
                    for (int curRow = curSelection.Row; curRow < curSelection.Row + curSelection.RowCount; ++curRow)
                    {
                        for (int curColumn = curSelection.Column; curColumn < curSelection.Column + curSelection.ColumnCount; ++curColumn)
                        {
                            newSelection[(curRow - curSelection.Row) * curSelection.ColumnCount + (curColumn - curSelection.Column)] = spreadEditor.ActiveSheet.Cells[curRow, curColumn];
                        }
                    }
                }
                else if (curSelection.RowCount == -1)
                {
                    // A row count of -1 marks whole columns, so one Column object is stored per
                    // selected column.
                    newSelection = new object[curSelection.ColumnCount];
                    for (int curColumn = curSelection.Column; curColumn < curSelection.Column + curSelection.ColumnCount; ++curColumn)
                    {
                        newSelection[curColumn - curSelection.Column] = spreadEditor.ActiveSheet.Columns[curColumn];
                    }
                }
                else if (curSelection.ColumnCount == -1)
                {
                    // A column count of -1 marks whole rows, so one Row object is stored per
                    // selected row.
                    newSelection = new object[curSelection.RowCount];
                    for (int curRow = curSelection.Row; curRow < curSelection.Row + curSelection.RowCount; ++curRow)
                    {
                        newSelection[curRow - curSelection.Row] = spreadEditor.ActiveSheet.Rows[curRow];
                    }
                }
                else
                {
                    // Any other shape falls back to the active cell alone, and the selection is
                    // cleared.
                    newSelection = new object[1];
                    newSelection[0] = editSheet.ActiveCell;
                    spreadEditor.ActiveSheet.ClearSelection();
                    labelProperties.Text = string.Format(cellPropertiesFormat, editSheet.ActiveRowIndex, editSheet.ActiveColumnIndex);
                }

                propertyGrid.SelectedObjects = newSelection;
            }
            else if (spreadEditor.ActiveSheet.RowCount > 0 && spreadEditor.ActiveSheet.ColumnCount > 0)
            {
                // A sheet with both rows and columns starts with its active cell in the grid.
                propertyGrid.SelectedObject = editSheet.ActiveCell;
                labelProperties.Text = string.Format(cellPropertiesFormat, editSheet.ActiveRowIndex, editSheet.ActiveColumnIndex);
            }
            else if (spreadEditor.ActiveSheet.ColumnCount > 0)
            {
                // A sheet with columns but no rows shows its active column, and that whole column
                // is selected.
                propertyGrid.SelectedObject = editSheet.ActiveColumn;
                spreadEditor.ActiveSheet.AddSelection(-1, editSheet.ActiveColumnIndex, -1, 1);
                labelProperties.Text = string.Format(columnPropertiesFormat, editSheet.ActiveColumnIndex);
            }
            else if (spreadEditor.ActiveSheet.RowCount > 0)
            {
                // A sheet with rows but no columns shows its active row, and that whole row is
                // selected.
                propertyGrid.SelectedObject = editSheet.ActiveRow;
                spreadEditor.ActiveSheet.AddSelection(editSheet.ActiveRowIndex, -1, 1, -1);
                labelProperties.Text = string.Format(rowPropertiesFormat, editSheet.ActiveRowIndex);
            }
            else
            {
                // An empty sheet shows its default style, and the whole sheet is selected.
                propertyGrid.SelectedObject = spreadEditor.ActiveSheet.DefaultStyle;
                spreadEditor.ActiveSheet.AddSelection(-1, -1, -1, -1);
                labelProperties.Text = this.defaultStylePropertiesText;
            }

            // Tab key movement disables - Tab key moves the selection
            spreadEditor.GetInputMap(InputMapMode.WhenAncestorOfFocused).Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.None);
            // Tab and Shift+Tab are mapped to no action while focus is inside the editor, so they
            // perform no spread action.
            spreadEditor.GetInputMap(InputMapMode.WhenAncestorOfFocused).Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.None);

            // Make sure the tab strip is never showing
            spreadEditor.TabStripPolicy = TabStripPolicy.Never;


            // Shows the clone of the passed sheet; with the tab strip hidden, the other clones are
            // never selectable.
            spreadEditor.ActiveSheet = editSheet;

            (spreadEditor.GetRootWorkbook()).DetachSheetViewModels();
            (spreadEditor.GetRootWorkbook()).AttachSheetViewModels();
            (spreadEditor.GetRootWorkbook()).UpdateNotesInRange(-1, -1, -1, -1);

            // Each view showing the clone is moved to the active row's binding position, but only
            // when a row is active.
            foreach (SpreadView spreadView in editSheet.SpreadViews)
            {
                if (editSheet.ActiveRowIndex >= 0)
                {
                    spreadView.SetBindingPosition(editSheet.ActiveRowIndex);
                }
            }

            spreadEditor.Focus();
            // Apply starts disabled, so only edits made after the dialog opens enable it.
            buttonApply.Enabled = false;
        }

        /// <summary>
        /// First-pass texts for the form, labels and buttons; the constructor overrides them
        /// afterwards.
        /// </summary>
        private void LocalizeComponent()
        {
            // Localization
            System.Resources.ResourceManager resMgr = null;

            resMgr = SpreadResources.ResourceStrings2;
            this.Text = resMgr.GetString("CellsEditorForm.Title");
            labelSpread.Text = resMgr.GetString("Label.SelectedCell");
            labelProperties.Text = resMgr.GetString("Label.Properties");
            buttonOK.Text = resMgr.GetString("Button.OK");
            buttonCancel.Text = resMgr.GetString("Button.Cancel");
            buttonApply.Text = resMgr.GetString("Button.Apply");
            this.buttonHelp.Text = resMgr.GetString("Button.Help");
        }

        /// <summary>
        /// Only the add-new-item error on a sheet that allows adding rows is handled: its exception
        /// message is shown as a warning and the error is cancelled, while all other errors are
        /// left unchanged.
        /// </summary>
        private void OnSpreadError(object sender, ErrorEventArgs e)
        {
            if (spreadEditor.ActiveSheet.DataAllowAddNew && e.ErrorMessage != null && e.ErrorMessage.Equals(SheetView.addNewItemErrorMessage))
            {
                MessageBox.Show(e.Exception.Message, "FarPoint", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Releases the resources used by the form.
        /// </summary>
        /// <param name="disposing">True if this is being called through Dispose; false if being called by the finalizer.</param>
        protected override void Dispose(bool disposing)
        {
            // Unhooks the form's handlers from the buttons, grid, editor and clone models, and
            // detaches the clone's notes from their owner before disposing components.
            if (disposing)
            {
                buttonApply.Click -= new EventHandler(OnApplyClick);
                buttonOK.Click -= new EventHandler(OnOKClick);
                this.buttonHelp.Click -= new EventHandler(OnHelpClick);
                this.propertyGrid.PropertyValueChanged -= new PropertyValueChangedEventHandler(OnPropertyValueChanged);
                // Unhooks from the active sheet's selection model, which is the clone because the
                // constructor made it active.
                spreadEditor.ActiveSheet.Models.Selection.Changed -= new SheetSelectionModelEventHandler(OnSelectionChanged);
                spreadEditor.CellClick -= new CellClickEventHandler(OnCellClick);
                spreadEditor.CellDoubleClick -= new CellClickEventHandler(OnCellClick);
                spreadEditor.LeaveCell -= new LeaveCellEventHandler(OnLeaveCell);
                spreadEditor.DragDropBlock -= new DragDropBlockEventHandler(OnDragDropBlock);
                spreadEditor.DragFillBlock -= new DragFillBlockEventHandler(OnDragFillBlock);
                spreadEditor.Change -= new ChangeEventHandler(OnChange);

                // Unhook events from Sheet models.
                editSheet.Models.ColumnAxis.Changed -= new SheetAxisModelEventHandler(OnAxisModelChanged);
                editSheet.Models.ColumnHeaderData.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
                editSheet.Models.ColumnFooterData.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
                editSheet.Models.ColumnHeaderRowAxis.Changed -= new SheetAxisModelEventHandler(OnAxisModelChanged);
                editSheet.Models.ColumnFooterRowAxis.Changed -= new SheetAxisModelEventHandler(OnAxisModelChanged);
                editSheet.Models.ColumnHeaderSpan.Changed -= new SheetSpanModelEventHandler(OnSpanModelChanged);
                editSheet.Models.ColumnFooterSpan.Changed -= new SheetSpanModelEventHandler(OnSpanModelChanged);
                editSheet.Models.ColumnHeaderStyle.Changed -= new SheetStyleModelEventHandler(OnStyleModelChanged);
                editSheet.Models.ColumnFooterStyle.Changed -= new SheetStyleModelEventHandler(OnStyleModelChanged);
                editSheet.Models.Data.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
                editSheet.Models.RowAxis.Changed -= new SheetAxisModelEventHandler(OnAxisModelChanged);
                editSheet.Models.RowHeaderColumnAxis.Changed -= new SheetAxisModelEventHandler(OnAxisModelChanged);
                editSheet.Models.RowHeaderData.Changed -= new SheetDataModelEventHandler(OnDataModelChanged);
                editSheet.Models.RowHeaderSpan.Changed -= new SheetSpanModelEventHandler(OnSpanModelChanged);
                editSheet.Models.RowHeaderStyle.Changed -= new SheetStyleModelEventHandler(OnStyleModelChanged);
                editSheet.Models.Span.Changed -= new SheetSpanModelEventHandler(OnSpanModelChanged);
                editSheet.Models.Style.Changed -= new SheetStyleModelEventHandler(OnStyleModelChanged);
                editSheet.Models.RangeGroupModel.Changed -= new RangeGroupModelEventHandler(OnRangeGroupModelChanged);

                editSheet.NotesContainer.AttachOwner(null, false, true);
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Builds the layout: the spread panel fills the left, and the splitter and property panel
        /// dock right above a bottom button panel. The editor takes the source control's legacy
        /// behaviors, or all legacy behaviors when there is no owning control, and also copies its
        /// DPI zoom scale mode and any custom default skin when no skin is set.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonPanel = new Panel();
            this.spreadPanel = new Panel();
            this.splitter = new Splitter();
            this.propertiesPanel = new Panel();
            this.labelSpread = new Label();
            var spread = sourceSheet.GetFirstOwnerSpread();
            var leb = spread == null ? LegacyBehaviors.All : spread.LegacyBehaviors;
            spreadEditor = new CellsEditorSpread(this, leb);
            this.labelProperties = new Label();
            this.propertyGrid = new FilteredPropertyGrid();
            this.buttonHelp = new Button();
            buttonCancel = new Button();
            buttonOK = new Button();
            buttonApply = new Button();
            this.buttonPanel.SuspendLayout();
            this.spreadPanel.SuspendLayout();
            this.propertiesPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.buttonPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																		this.buttonHelp,
																		buttonCancel,
																		buttonOK,
																		buttonApply});
            this.buttonPanel.Dock = DockStyle.Bottom;
            this.buttonPanel.Location = new System.Drawing.Point(0, 358);
            this.buttonPanel.Name = "panel1";
            this.buttonPanel.Size = new System.Drawing.Size(480, 40);
            this.buttonPanel.TabIndex = 3;
            // 
            // panel2
            // 
            this.spreadPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																		spreadEditor,
																		this.labelSpread});
            this.spreadPanel.Dock = DockStyle.Fill;
            this.spreadPanel.Name = "panel2";
            this.spreadPanel.Size = new System.Drawing.Size(256, 358);
            this.spreadPanel.TabIndex = 0;
            // 
            // splitter1
            // 
            this.splitter.Dock = DockStyle.Right;
            this.splitter.Location = new System.Drawing.Point(256, 0);
            this.splitter.Name = "splitter1";
            this.splitter.Size = new System.Drawing.Size(6, 358);
            this.splitter.TabIndex = 1;
            this.splitter.TabStop = false;
            // 
            // panel3
            // 
            this.propertiesPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																		this.propertyGrid,
																		this.labelProperties});
            this.propertiesPanel.Dock = DockStyle.Right;
            this.propertiesPanel.Location = new System.Drawing.Point(259, 0);
            this.propertiesPanel.Name = "panel3";
            this.propertiesPanel.Size = new System.Drawing.Size(221, 358);
            this.propertiesPanel.TabIndex = 2;
            // 
            // labelSpread
            // 
            this.labelSpread.Dock = DockStyle.Top;
            this.labelSpread.Name = "labelSpread";
            this.labelSpread.Size = new System.Drawing.Size(256, 23);
            this.labelSpread.TabIndex = 2;
            this.labelSpread.Text = "&Select cell(s), column(s), or row(s):";
            // 
            // spreadEditor
            // 
            spreadEditor.AllowDragDrop = true;
            spreadEditor.AllowDragFill = true;
            spreadEditor.AllowUserFormulas = true;
            spreadEditor.AutoClipboard = true;
            spreadEditor.Dock = DockStyle.Fill;
            spreadEditor.Location = new System.Drawing.Point(0, 23);
            spreadEditor.Name = "ralraNo1";
            spreadEditor.Size = new System.Drawing.Size(256, 335);
            if (sourceSheet != null && sourceSheet.RalraNo != null && sourceSheet.RalraNo.SpreadScaleMode == ScaleMode.ZoomDpiSupport)
            {
                spreadEditor.SpreadScaleMode = ScaleMode.ZoomDpiSupport;
            }
            spreadEditor.TabIndex = 3;
            if (spread != null && spread.Skin == null && !(spread.DefaultSkin is DefaultSpreadSkin))
            {
                spreadEditor.DefaultSkin = spread.DefaultSkin;
            }
            // 
            // labelProperties
            // 
            this.labelProperties.Dock = DockStyle.Top;
            this.labelProperties.Name = "labelProperties";
            this.labelProperties.Size = new System.Drawing.Size(221, 23);
            this.labelProperties.TabIndex = 4;
            this.labelProperties.Text = "Cell(0,0) &Properties:";
            // 
            // propertyGrid
            // 
            this.propertyGrid.CommandsVisibleIfAvailable = true;
            this.propertyGrid.Dock = DockStyle.Fill;
            this.propertyGrid.LargeButtons = false;
            this.propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.propertyGrid.Location = new System.Drawing.Point(0, 23);
            this.propertyGrid.Name = "propertyGrid1";
            this.propertyGrid.Size = new System.Drawing.Size(221, 335);
            this.propertyGrid.TabIndex = 5;
            this.propertyGrid.Text = "propertyGrid1";
            this.propertyGrid.ToolbarVisible = false;
            this.propertyGrid.ViewBackColor = System.Drawing.SystemColors.Window;
            this.propertyGrid.ViewForeColor = System.Drawing.SystemColors.WindowText;
            // 
            // buttonHelp
            // 
            this.buttonHelp.Anchor = AnchorStyles.Right;
            this.buttonHelp.Location = new System.Drawing.Point(392, 8);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new System.Drawing.Size(80, 24);
            this.buttonHelp.TabIndex = 15;
            this.buttonHelp.Text = "Help";
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = AnchorStyles.Right;
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new System.Drawing.Point(216, 8);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(75, 24);
            buttonCancel.TabIndex = 13;
            buttonCancel.Text = "Cancel";
            // 
            // buttonOK
            // 
            buttonOK.Anchor = AnchorStyles.Right;
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new System.Drawing.Point(128, 8);
            buttonOK.Name = "buttonOK";
            buttonOK.TabIndex = 12;
            buttonOK.Text = "OK";
            // 
            // buttonApply
            // 
            buttonApply.Anchor = AnchorStyles.Right;
            buttonApply.Location = new System.Drawing.Point(304, 8);
            buttonApply.Name = "buttonApply";
            buttonApply.TabIndex = 14;
            buttonApply.Text = "Apply";
            // 
            // CellsEditorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = buttonCancel;
            this.ClientSize = new System.Drawing.Size(480, 398);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		this.spreadPanel,
																		this.splitter,
																		this.propertiesPanel,
																		this.buttonPanel});
            this.DockPadding.All = 8;
            this.Name = "Form3";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Cell, Column, and Row Editor";
            this.buttonPanel.ResumeLayout(false);
            this.spreadPanel.ResumeLayout(false);
            this.propertiesPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Applies only to a bound sheet that auto-generates columns. It finds the DataTable behind
        /// a DataTable, a DataSet (the DataMember table, or the first table when DataMember is
        /// empty) or a DataView, and compares its columns with the data model's bindings. The user
        /// is asked at most once. Yes keeps each sheet column on its current data column and turns
        /// auto-generation off, while No changes nothing. The method returns true only when the
        /// dialog result is Cancel.
        /// </summary>
        private bool IsAutoGenerateColumnsChangeCanceled()
        {
            DialogResult dialogResult = DialogResult.Yes;
            if (editSheet.DataSource != null && editSheet.AutoGenerateColumns)
            {
                System.Data.DataTable dataTable = null;
                if (editSheet.DataSource is System.Data.DataTable)
                {
                    dataTable = (System.Data.DataTable)editSheet.DataSource;
                }
                else if (editSheet.DataSource is System.Data.DataSet)
                {
                    System.Data.DataSet dataSet = (System.Data.DataSet)editSheet.DataSource;
                    string dataMember = editSheet.DataMember;
                    if (dataMember != null && dataMember.Length > 0)
                    {
                        dataTable = dataSet.Tables[dataMember];
                    }
                    else
                    {
                        dataTable = dataSet.Tables[0];
                    }
                }
                else if (editSheet.DataSource is System.Data.DataView)
                {
                    dataTable = ((System.Data.DataView)editSheet.DataSource).Table;
                }

                if(dataTable != null && editSheet.Models.Data is Model.IDataSourceSupport)
                {
                    int i;
                    Model.IDataSourceSupport ids = (Model.IDataSourceSupport)editSheet.Models.Data;
                    for (i = 0; i < dataTable.Columns.Count; ++i)
                    {
                        // A mismatch is an unbound column or a different name, for example table
                        // column 0 "Name" against a model column bound to "Id".
                        if (!ids.IsColumnBound(i) || dataTable.Columns[i].ColumnName != ids.GetDataColumnName(i))
                        {
                            dialogResult = MessageBox.Show(this, this.changeAutoGenerateColumnsText, this.changeAutoGenerateColumnsTitle, MessageBoxButtons.YesNo);
                            if (dialogResult == DialogResult.Yes)
                            {
                                // Names are read before AutoGenerateColumns is turned off and then
                                // written back column by column, so each sheet column stays on the
                                // data column it showed.
                                string[] dataModelNames = new string[editSheet.ColumnCount];
                                for (i = 0; i < editSheet.ColumnCount; ++i)
                                {
                                    dataModelNames[i] = ids.GetDataColumnName(i);
                                }

                                ids.AutoGenerateColumns = false;

                                for (i = 0; i < editSheet.ColumnCount; ++i)
                                {
                                    ids.SetModelDataColumn(i, dataModelNames[i]);
                                }
                            }
                            // Stops after the first mismatch, so only one prompt is shown whatever
                            // the number of differing columns.
                            break;
                        }
                    }
                }
            }
            return dialogResult == DialogResult.Cancel;
        }

        /// <summary>
        /// Specifies the action to take when the form is closing.
        /// </summary>
        /// <param name="e">A CancelEventArgs that contains the event data.</param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // A prompt is shown only when Apply is enabled; Yes applies the edits and sets the
            // result to OK, while No lets the form close and drops the edits.
            DialogResult shouldApply = DialogResult.No;

            if (buttonApply.Enabled)
            {
                shouldApply = MessageBox.Show(this, this.applyChangesText, this.applyChangesTitle, MessageBoxButtons.YesNo);
            }

            if (shouldApply == DialogResult.Yes)
            {
                OnApplyClick(buttonApply, EventArgs.Empty);
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                if (shouldApply == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Copies the edited clone into the target by serializing the clone's models and
        /// deserializing them into the target, then restores the target's selection settings,
        /// binding, row and column order, filters, notes and groups. Protection is lifted for the
        /// whole operation and restored in finally, including on early return or exception.
        /// </summary>
        private void ApplyChanges(FarPoint.Win.Spread.SheetView target, FarPoint.Win.Spread.SheetView source)
        {
            bool protect = target.Protect;
            target.Protect = false;
            try
            {
                System.IO.Stream stream = new GrapeCity.Core.ChunkedMemoryStream();
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                bool deep = false;
                var serializer = new DataContractSerializer(typeof(FarPoint.Win.Spread.SheetView), new DataContractSerializerSettings() { DataContractResolver = GrapeCity.Spreadsheet.SpreadSerializerHelper.DataContractResolver });

                // The clone's viewport is restored at the end, and the target's viewport is put
                // back right after the swap.
                SpreadViewportInfo spreadViewportInfo = source.ViewportInfo;
                SpreadViewportInfo topLeftPosition = target.ViewportInfo;

                // Keeps the target's current notes container so its event handlers can be moved to
                // the container that arrives with the new models.
                DrawingSpace.SpreadNotesContainer spreadNotesContainer = target.NotesContainer;
                // When auto-generation is cancelled, the method returns before anything on either
                // sheet has changed.
                if (this.IsAutoGenerateColumnsChangeCanceled())
                {
                    return;
                }
                // Ends an active cell edit so the typed value is in the clone's models before they
                // are serialized.
                if (spreadEditor.ActiveView.EditMode)
                {
                    spreadEditor.StopCellEditing();
                }
                // For a target with a component site, the clone's selection is cleared before its
                // models are serialized.
                if (target.Site != null)
                {
                    source.Models.Selection.ClearSelection();
                }

                // A pending new row at the active position is committed to the data source first,
                // so the serialized models include it.
                if (source.DataAllowAddNew && source.ActiveRowIndex > -1)
                {
                    RalraNo owner = source.GetFirstOwnerSpread();
                    if (owner != null)
                    {
                        SpreadView v = owner.GetRootWorkbook();
                        if (v != null)
                        {
                            v.CommitRowData(source, source.ActiveRowIndex, false);
                        }
                    }
                }

                // Drops the clone's drawing container from its model set before the models are
                // serialized.
                source.Models.DrawingContainer2 = null;

                // Get the settings from the edited sheet
                source.ViewportInfo = target.ViewportInfo;
                // The clone temporarily takes the target's viewport and original note setting so
                // the serialized models carry them; note editing is turned back on for the clone
                // right after.
                source.AllowNoteEdit = this.originalAllowNoteEdit;
                try
                {
                    // Only writes here, and deep then selects which serializer reads the stream
                    // back into the target.
                    serializer.WriteObject(stream, source.Models);
                    deep = true;
                }
                catch (Exception)
                {
                    stream.SetLength(0L);
                }
                if (!deep)
                {
                    binaryFormatter.Serialize(stream, source.Models);
                }
                source.AllowNoteEdit = true;
                stream.Seek(0L, System.IO.SeekOrigin.Begin);
                // Raised with the serialized models ready but the target still untouched.
                OnApplying(EventArgs.Empty);

                // Apply the settings to the original sheet
                Model.SelectionPolicy selectionPolicy = target.SelectionPolicy;
                // Selection policy and unit are saved because the incoming models replace them,
                // and they are written back after the swap.
                Model.SelectionUnit selectionUnit = target.SelectionUnit;
                // The target is resized to the clone's row and column counts before its models are
                // replaced.
                if (target.RowCount != source.RowCount)
                {
                    target.RowCount = source.RowCount;
                }
                if (target.ColumnCount != source.ColumnCount)
                {
                    target.ColumnCount = source.ColumnCount;
                }

                // The old notes and shapes are detached and disposed before the swap; the
                // deserialized models bring their own notes container.
                target.NotesContainer.DetachFromSheet();
                target.NotesContainer.Dispose(true);
                target.NotesContainer = null;
                target.DrawingContainer.DisposeShapes();

                // Shape updates stay suspended while the models are deserialized and reference
                // styles reloaded, and the finally block restores the previous flag even if
                // reading fails.
                var suspendOld = target.DrawingContainer.suspendUpdates;
                try
                {
                    target.DrawingContainer.suspendUpdates = true;

                    if (deep)
                    {
                        target.Models = (FarPoint.Win.Spread.SheetView.DocumentModels)serializer.ReadObject(stream);
                    }

                    if (!deep)
                    {
                        target.Models = (FarPoint.Win.Spread.SheetView.DocumentModels)binaryFormatter.Deserialize(stream);
                    }

                    // Reapplies the calculation engine's reference style to the new models and
                    // calls LoadExpressionECF.
                    target.SetReferenceStyle(true, target.Worksheet.WorkbookImpl.WorkbookSet.CalculationEngine.ReferenceStyle);
                    target.LoadExpressionECF();
                    stream.Close();
                }
                finally
                {
                    target.DrawingContainer.suspendUpdates = suspendOld;
                }
                // The new notes container listens for property changes on the root sheet and takes
                // the sheet's horizontal scale as its zoom.
                target.GetRootSheet().PropertyChanged += new SheetViewPropertyChangeEventHandler(target.NotesContainer.OnSheetPropertyChanged);
                target.NotesContainer.ZoomFactor = target.ScaleDimensionX;

                target.SelectionPolicy = selectionPolicy;
                target.SelectionUnit = selectionUnit;
                target.AutoSortColumns = source.AutoSortColumns;
                // The active cell moves to the clone's active position when the clone has one.
                if (source.ActiveCell != null)
                {
                    target.SetActiveCell(source.ActiveRowIndex, source.ActiveColumnIndex, false);
                }

                // The unbound new-row index and the sizes are saved because rebinding the data
                // source can change them, and they are written back after it.
                int autoBindingRowIndex = source.UnBoundNewRowIndex;
                int rowCount = target.RowCount;
                int columnCount = target.ColumnCount;
                target.DataMember = source.DataMember;
                bool isMovingRange = target.isMovingRange;
                // DataSource is assigned with isMovingRange and shape-update suspension both on,
                // and each flag goes back to its previous value right after.
                target.isMovingRange = true;
                suspendOld = target.DrawingContainer.suspendUpdates;
                target.DrawingContainer.suspendUpdates = true;
                target.DataSource = source.DataSource;
                target.DrawingContainer.suspendUpdates = suspendOld;
                target.isMovingRange = isMovingRange;
                target.RowCount = rowCount;
                target.ColumnCount = columnCount;

                // The target's row order is reset, and then each non-null entry of the clone's row
                // map is replayed as an exchange. For example, an entry at 3 holding 5 exchanges
                // model rows 3 and 5, and NextNonNullIndex ends the loop by returning -1.
                target.ViewportInfo = topLeftPosition;
                target.RowIndexes.Clear();
                target.RowViewIndexes.Clear();
                if (source.RowIndexes != null && source.RowIndexes.Count > 0)
                {
                    int rowIndex = -1;
                    source.RowIndexes.NextNonNullIndex(ref rowIndex);
                    while (rowIndex > -1)
                    {
                        target.ExchangeModelRow(rowIndex, (int)source.RowIndexes[rowIndex]);
                        source.RowIndexes.NextNonNullIndex(ref rowIndex);
                    }
                }

                // Column order is rebuilt the same way as row order, from the clone's column map.
                target.ColumnIndexes.Clear();
                target.ColumnViewIndexes.Clear();
                if (source.ColumnIndexes != null && source.ColumnIndexes.Count > 0)
                {
                    int columnIndex = -1;
                    source.ColumnIndexes.NextNonNullIndex(ref columnIndex);
                    while (columnIndex > -1)
                    {
                        target.ExchangeModelColumn(columnIndex, (int)source.ColumnIndexes[columnIndex]);
                        source.ColumnIndexes.NextNonNullIndex(ref columnIndex);
                    }
                }

                // Written after rebinding, which can change it.
                target.UnBoundNewRowIndex = autoBindingRowIndex;

                // A clone filter with a range replaces any existing target filter: a new filter is
                // built on the same range, the criteria are copied, and the rows are refreshed.
                bool autoFilterCopied = false;
                var af = source.Worksheet.AutoFilter as GrapeCity.Spreadsheet.Win.AutoFilter.SpreadAutoFilterBase;
                if(af != null)
                {
                    var ar = af.Range;
                    if (ar.Row != -1)
                    {
                        var range = af.Range;
                        if (target.Worksheet.AutoFilter != null)
                        {
                            target.Worksheet.AutoFilter.Delete();
                        }
                        target.Worksheet.Cells[range.Row, range.Column, range.Row2, range.Column2].AutoFilter(false, true);
                        af.CopyToInternal(target.Worksheet.AutoFilter);
                        target.Worksheet.Layout.MarkRowRangeDirty(range.Row, range.Row2);
                        target.Worksheet.Layout.NotifyRowVisibilityChangedInternal(range.Row, range.Row2, false);
                        autoFilterCopied = true;
                    }
                }
                // Without an auto filter, a DefaultRowFilter is deep-copied with the same
                // data-contract-then-binary sequence, while any other row filter type is shared by
                // reference.
                if (!autoFilterCopied && source.RowFilter != null)
                {
                    if (source.RowFilter is DefaultRowFilter)
                    {
                        // A fresh stream is needed because the first one was closed after the
                        // models were read.
                        stream = new GrapeCity.Core.ChunkedMemoryStream();
                        deep = false;
                        serializer = new DataContractSerializer(typeof(DefaultRowFilter), new DataContractSerializerSettings() { DataContractResolver = GrapeCity.Spreadsheet.SpreadSerializerHelper.DataContractResolver });
                        try
                        {
                            serializer.WriteObject(stream, source.RowFilter);
                            stream.Seek(0L, System.IO.SeekOrigin.Begin);
                            target.RowFilter = (DefaultRowFilter)serializer.ReadObject(stream);
                            deep = true;
                        }
                        catch (Exception)
                        {
                            stream.SetLength(0L);
                        }
                        if (!deep)
                        {
                            binaryFormatter.Serialize(stream, source.RowFilter);
                            stream.Seek(0L, System.IO.SeekOrigin.Begin);
                            target.RowFilter = (DefaultRowFilter)binaryFormatter.Deserialize(stream);
                        }
                        stream.Close();
                    }
                    else
                    {
                        target.RowFilter = source.RowFilter;
                    }
                }

                // Copies the clone's auto-filter sort into the target's filter.
                if (source.HasAutoFilterSort())
                {
                    var sort = source.Worksheet.AutoFilter.Sort;
                    SortApplier.CopySort(target.Worksheet.AutoFilter.Sort, sort, false);
                }

                // Raised before formulas are reloaded and notes, groups and named styles are
                // rebuilt.
                OnApplied(EventArgs.Empty);
                stream.Close();

                // Gives the clone back the viewport it had before serialization.
                source.ViewportInfo = spreadViewportInfo;
                target.LoadFormulas(false);

                // Each view showing the target refreshes its formula box at the active cell.
                foreach (SpreadView spreadView in target.SpreadViews)
                {
                    SheetView sheetView = spreadView.GetSheetView();
                    if (sheetView != null)
                    {
                        if (spreadView.FormulaTextBox != null)
                        {
                            // The formula box is refreshed at the active cell, so it reflects the
                            // models swapped in above.
                            spreadView.UpdateFormulaTextBox(true);
                        }
                    }
                }

                // Note size, move and create handlers are carried over from the old notes
                // container to the new one.
                target.NotesContainer.NoteSized += spreadNotesContainer.GetNoteSizedHandler();
                target.NotesContainer.NoteMoved += spreadNotesContainer.GetNoteMovedHandler();
                target.NotesContainer.NoteCreated += spreadNotesContainer.GetNoteCreatedHandler();

                // Each note now on the target is reported to the target's notes container, with
                // this form as sender.
                foreach (FarPoint.Win.Spread.DrawingSpace.Internal.CellNote cellNote in target.NotesContainer.ContainedObjects)
                {
                    target.NotesContainer.ElementNotify(this, cellNote);
                }

                // Row groups are reapplied first, then column groups, before the axis caches are
                // invalidated and the shapes redrawn.
                this.ApplyRangeGroups(target, true);
                this.ApplyRangeGroups(target, false);
                target.CachedLinearRangeAxisManager.InvalidateCaches();
                target.DrawingContainer.RefreshAllShapes(false);
                // Puts the source's original named style collection back, since the models that
                // arrived came from the clone.
                this.RestoreNamedStyles();
                // When any row or column group level exists, a range-group change is raised for
                // both directions with event type -1.
                if (target.RangeGroupModel.GetGroupLevels(true) > 0 ||
                    target.RangeGroupModel.GetGroupLevels(false) > 0)
                {
                    target.OnSheetRangeGroupModelChanged(target.RangeGroupModel, new RangeGroupModelEventArgs(true, (RangeGroupModelEventType)(-1)));
                    target.OnSheetRangeGroupModelChanged(target.RangeGroupModel, new RangeGroupModelEventArgs(false, (RangeGroupModelEventType)(-1)));
                }

                // Passes -1 for every range argument.
                target.UpdateChartOnLayoutChanged(-1, -1, -1, -1);

                // Each view of the target is moved to the active row's binding position when a row
                // is active.
                foreach (SpreadView spreadView in target.SpreadViews)
                {

                    if (target.ActiveRowIndex >= 0)
                    {
                        spreadView.SetBindingPosition(target.ActiveRowIndex);
                    }
                }
            }
            finally
            {
                target.Protect = protect;
            }
        }

        /// <summary>
        /// For each group level from 1 up to the level count, resets the sizes of every group's
        /// rows (shift true) or columns (shift false) and updates shapes for the group's expanded
        /// or collapsed state. Start and End are inclusive, so a group from 4 to 7 covers 7 - 4 + 1
        /// = 4 entries starting at 4.
        /// </summary>
        private void ApplyRangeGroups(SheetView sheet, bool shift)
        {
            int groupLevels = sheet.RangeGroupModel.GetGroupLevels(shift);
            for (int i = 0; i < groupLevels; i++)
            {
                RangeGroupInfo[] rangeGroupInfo = sheet.RangeGroupModel.GetRangeGroupInfo(i + 1, shift);
                if (rangeGroupInfo != null)
                {
                    RangeGroupInfo[] array = rangeGroupInfo;
                    for (int j = 0; j < array.Length; j++)
                    {
                        RangeGroupInfo rangeGroupInfo2 = array[j];
                        if (shift)
                        {
                            sheet.CachedLinearRangeAxisManager.ResetRowSizes(rangeGroupInfo2.Start, rangeGroupInfo2.End - rangeGroupInfo2.Start + 1);
                        }
                        else
                        {
                            sheet.CachedLinearRangeAxisManager.ResetColumnSizes(rangeGroupInfo2.Start, rangeGroupInfo2.End - rangeGroupInfo2.Start + 1);
                        }
                        sheet.DrawingContainer.UpdateShapesForRangeGroup(rangeGroupInfo2.Start, rangeGroupInfo2.End - rangeGroupInfo2.Start + 1,
                            rangeGroupInfo2.State == GroupState.Expanded, shift, null);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless a source sheet exists and its named styles were saved in the
        /// constructor; otherwise it assigns that collection to the sheet and to each style model
        /// that supports named styles, plus the filter bar's style model when there is a filter
        /// bar.
        /// </summary>
        private void RestoreNamedStyles()
        {
            if(sourceSheet != null && namedStyles!=null)
            {
                sourceSheet.NamedStyles = namedStyles;
                if(sourceSheet.Models.Style is Model.INamedStyleSupport)
                {
                    ((Model.INamedStyleSupport)sourceSheet.Models.Style).NamedStyles = namedStyles;
                }

                if (sourceSheet.Models.ColumnHeaderStyle is Model.INamedStyleSupport)
                {
                    ((Model.INamedStyleSupport)sourceSheet.Models.ColumnHeaderStyle).NamedStyles = namedStyles;
                }

                if (sourceSheet.Models.FilterBar != null)
                    sourceSheet.Models.FilterBar.styleModel.NamedStyles = namedStyles;

                if (sourceSheet.Models.ColumnFooterStyle is Model.INamedStyleSupport)
                {
                    ((Model.INamedStyleSupport)sourceSheet.Models.ColumnFooterStyle).NamedStyles = namedStyles;
                }

                if (sourceSheet.Models.SheetCornerStyle is Model.INamedStyleSupport)
                {
                    ((Model.INamedStyleSupport)sourceSheet.Models.SheetCornerStyle).NamedStyles = namedStyles;
                }

                if (sourceSheet.Models.RowHeaderStyle is Model.INamedStyleSupport)
                {
                    ((Model.INamedStyleSupport)sourceSheet.Models.RowHeaderStyle).NamedStyles = namedStyles;
                }
            }
        }

        #region Event Handlers
        /// <summary>
        /// Disabling Apply afterwards means a later close does not prompt to apply the same edits
        /// again.
        /// </summary>
        private void OnApplyClick(object sender, EventArgs e)
        {
            if (sourceSheet != null)
            {
                this.ApplyChanges(sourceSheet, editSheet);
            }
            buttonApply.Enabled = false;
        }
        /// <summary>
        /// Leaves cell edit mode, then applies only pending changes; the button's OK dialog result
        /// closes the form, and OnClosing finds Apply disabled.
        /// </summary>
        private void OnOKClick(object sender, EventArgs e)
        {
            spreadEditor.EditMode = false;
            if (buttonApply.Enabled)
            {
                this.OnApplyClick(buttonApply, EventArgs.Empty);
            }
        }
        /// <summary>
        /// The Cancel dialog result closes the form, and OnClosing still prompts if edits are
        /// pending.
        /// </summary>
        private void OnCancelClick(object sender, EventArgs e)
        {
            this.RestoreNamedStyles();
        }
        private void OnHelpClick(object sender, EventArgs e)
        {
            RalraNo.DisplayHelp(this, SpreadResources.ResourceStrings2.GetString("Help_Url_Suffix.SDCellsEditor"), null, null);
        }

        /// <summary>
        /// A sheet without child relations is returned as is; for a hierarchical sheet, the sheet
        /// of the root workbook's active view is used, which can be a child sheet.
        /// </summary>
        private SheetView GetEditedSheet(SheetView sheet)
        {
            if (sheet.ChildRelationCount < 1)
            {
                return sheet;
            }
            return this.spreadEditor.GetRootWorkbook().activeSpreadView.GetSheetView();
        }

        /// <summary>
        /// Data grid cell click event handler to handle when the user clicks on a cell.
        /// </summary>
        /// <param name="sender">SheetView</param>
        /// <param name="e">event arguments</param>
        private void OnCellClick(object sender, CellClickEventArgs e)
        {
            // Only left clicks change the grid. The corner shows the default style. The footer at
            // the row header only sets the skip flag. A column header shows that column and also
            // selects it when it auto-sorts. A row header shows the row, a footer cell shows that
            // footer cell, and any other click shows the clicked cell.
            if (e.Button != System.Windows.Forms.MouseButtons.Left)
                return;

            SheetView SpSheet = GetEditedSheet(spreadEditor.ActiveSheet);

            if (e.ColumnHeader && e.RowHeader)
            {
                labelProperties.Text = defaultStylePropertiesText;
                propertyGrid.SelectedObject = SpSheet.DefaultStyle;
                // Every header and footer branch sets the flag so the following LeaveCell does not
                // replace this choice with a cell.
                skipLeaveCell = true;
            }
            else if (e.ColumnFooter && e.RowHeader)
            {
                skipLeaveCell = true;
            }
            else if (e.ColumnHeader)
            {
                labelProperties.Text = string.Format(columnPropertiesFormat, e.Column);
                propertyGrid.SelectedObject = SpSheet.Columns[e.Column];

                if (SpSheet.Columns[e.Column].AllowAutoSort)
                {
                    SpSheet.Models.Selection.ClearSelection();
                    SpSheet.Models.Selection.AddSelection(-1, e.Column, -1, 1);
                }

                skipLeaveCell = true;
            }
            else if (e.RowHeader)
            {
                labelProperties.Text = string.Format(rowPropertiesFormat, e.Row);
                propertyGrid.SelectedObject = SpSheet.Rows[e.Row];
                skipLeaveCell = true;
            }
            else if (e.ColumnFooter)
            {
                labelProperties.Text = string.Format(columnFooterCellPropertiesFormat, e.Row, e.Column);
                propertyGrid.SelectedObject = SpSheet.ColumnFooter.Cells[e.Row, e.Column];
                skipLeaveCell = true;
            }
            else
            {
                labelProperties.Text = string.Format(cellPropertiesFormat, e.Row, e.Column);
                propertyGrid.SelectedObject = SpSheet.Cells[e.Row, e.Column];
            }
        }

        /// <summary>
        /// Moving to another cell shows that cell, unless a header or footer click has just set the
        /// skip flag; in that case the flag is cleared and this one event is ignored.
        /// </summary>
        private void OnLeaveCell(object sender, LeaveCellEventArgs e)
        {
            if (skipLeaveCell)
            {
                skipLeaveCell = false;
                return;
            }
            labelProperties.Text = string.Format(cellPropertiesFormat, e.NewRow, e.NewColumn);
            SheetView SpSheet = GetEditedSheet(spreadEditor.ActiveSheet);
            propertyGrid.SelectedObject = SpSheet.Cells[e.NewRow, e.NewColumn];
        }

        /// <summary>
        /// Indexes are clamped to the last row and column, so a change reported at row 12 on a
        /// 10-row sheet shows row 9. The handler also enables Apply.
        /// </summary>
        private void OnChange(object sender, ChangeEventArgs e)
        {
            SheetView SpSheet = GetEditedSheet(spreadEditor.ActiveSheet);
            propertyGrid.SelectedObject = SpSheet.Cells[Math.Min(e.Row, SpSheet.RowCount - 1), Math.Min(e.Column, SpSheet.ColumnCount - 1)];
            buttonApply.Enabled = true;
        }

        /// <summary>
        /// Uses the span-adjusted first selection and ignores null or invalid ranges. Row and
        /// Column of -1 select the default style, Row of -1 selects whole columns, and Column of -1
        /// selects whole rows. The label shows inclusive bounds, so Column 2 with ColumnCount 3
        /// reads as columns 2 to 4.
        /// </summary>
        private void OnSelectionChanged(object sender, SheetSelectionModelEventArgs e)
        {
            SheetView SpSheet = GetEditedSheet(spreadEditor.ActiveSheet);
            Model.CellRange cr = spreadEditor.GetSpanAdjustedRange(SpSheet.GetSelection(0), false);

            if (cr == null || !cr.IsValidRange(SpSheet))
                return;

            if (cr.Row == -1 && cr.Column == -1)
            {
                labelProperties.Text = defaultStylePropertiesText;
                propertyGrid.SelectedObject = SpSheet.DefaultStyle;
                return;
            }

            if (cr.Row == -1)
            {
                if (cr.ColumnCount == 1)
                {
                    labelProperties.Text = string.Format(columnPropertiesFormat, cr.Column);
                    propertyGrid.SelectedObject = SpSheet.Columns[cr.Column];
                }
                else
                {
                    labelProperties.Text = string.Format(columnsPropertiesFormat, cr.Column, cr.Column + cr.ColumnCount - 1);
                    Column[] cols = new Column[cr.ColumnCount];
                    for (int i = 0; i < cr.ColumnCount; ++i)
                    {
                        cols[i] = SpSheet.Columns[cr.Column + i];
                    }
                    propertyGrid.SelectedObjects = cols;
                }

                return;
            }
            if (cr.Column == -1)
            {
                if (cr.RowCount == 1)
                {
                    labelProperties.Text = string.Format(rowPropertiesFormat, cr.Row);
                    propertyGrid.SelectedObject = SpSheet.Rows[cr.Row];
                }
                else
                {
                    labelProperties.Text = string.Format(rowsPropertiesFormat, cr.Row, cr.Row + cr.RowCount - 1);
                    Row[] rows = new Row[cr.RowCount];
                    for (int i = 0; i < cr.RowCount; ++i)
                    {
                        rows[i] = SpSheet.Rows[cr.Row + i];
                    }
                    propertyGrid.SelectedObjects = rows;
                }

                return;
            }

            if (cr.ColumnCount == 1 && cr.RowCount == 1)
            {
                labelProperties.Text = string.Format(cellPropertiesFormat, cr.Row, cr.Column);
                propertyGrid.SelectedObject = SpSheet.Cells[cr.Row, cr.Column];
            }
            else
            {
                labelProperties.Text = string.Format(cellsPropertiesFormat, cr.Row, cr.Column, cr.Row + cr.RowCount - 1, cr.Column + cr.ColumnCount - 1);
                Cell[] cells = new Cell[cr.RowCount * cr.ColumnCount];
                for (int i = 0; i < cr.RowCount; ++i)
                {
                    for (int j = 0; j < cr.ColumnCount; ++j)
                    {
                        // Cells are stored row by row, matching the layout the constructor uses
                        // for its initial selection.
                        cells[i * cr.ColumnCount + j] = SpSheet.Cells[cr.Row + i, cr.Column + j];
                    }
                }
                propertyGrid.SelectedObjects = cells;
            }
        }

        /// <summary>
        /// Drag-and-drop of blocks is always allowed in the editor.
        /// </summary>
        private void OnDragDropBlock(object sender, DragDropBlockEventArgs e)
        {
            e.Cancel = false;
        }

        /// <summary>
        /// Drag-fill is allowed and copies more than data alone, because DataOnly is false.
        /// </summary>
        private void OnDragFillBlock(object sender, DragFillBlockEventArgs e)
        {
            e.Cancel = false;
            e.DataOnly = false;
        }

        /// <summary>
        /// Any grid edit enables Apply. Reading the changed item's parent may throw, and the parent
        /// then stays null. When the parent property is a cell type or picture, each selected cell,
        /// column or row is invalidated to repaint, and any other selected object raises a
        /// sheet-wide cell change with -1, -1.
        /// </summary>
        private void OnPropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            GridItem propertyGridItem = null;
            buttonApply.Enabled = true;
            try
            {
                propertyGridItem = e.ChangedItem.Parent;
            }
            catch (Exception)
            {
            }
            if (propertyGridItem != null && propertyGridItem.PropertyDescriptor != null)
            {
                if (propertyGridItem.PropertyDescriptor.PropertyType.Equals(typeof(ICellType))
                    || propertyGridItem.PropertyDescriptor.PropertyType.Equals(typeof(Picture)))
                {
                    foreach (object o in propertyGrid.SelectedObjects)
                    {
                        if (o is Cell)
                            ((Cell)o).Invalidate();
                        else if (o is Column)
                            ((Column)o).Invalidate();
                        else if (o is Row)
                            ((Row)o).Invalidate();
                        else
                            editSheet.RaiseCellChanged(-1, -1);
                    }
                }
            }
        }

        /// <summary>
        /// Row and column axis changes, such as sizes or counts, enable Apply.
        /// </summary>
        private void OnAxisModelChanged(object sender, SheetAxisModelEventArgs e)
        {
            buttonApply.Enabled = true;
        }

        /// <summary>
        /// Grouping changes enable Apply.
        /// </summary>
        private void OnRangeGroupModelChanged(object sender, RangeGroupModelEventArgs e)
        {
            buttonApply.Enabled = true;
        }

        /// <summary>
        /// Data changes in the sheet, header and footer areas enable Apply.
        /// </summary>
        private void OnDataModelChanged(object sender, SheetDataModelEventArgs e)
        {
            buttonApply.Enabled = true;
        }

        /// <summary>
        /// Span changes enable Apply.
        /// </summary>
        private void OnSpanModelChanged(object sender, SheetSpanModelEventArgs e)
        {
            buttonApply.Enabled = true;
        }

        private void OnStyleModelChanged(object sender, SheetStyleModelEventArgs e)
        {
        }

        /// <summary>
        /// Shape changes on the clone enable Apply.
        /// </summary>
        private void OnShapeChanged(object sender, EventArgs e)
        {
            buttonApply.Enabled = true;
        }

        /// <summary>
        /// Refreshes the changed note's container when it has one, then enables Apply.
        /// </summary>
        private void OnNoteChanged(object sender, EventArgs e)
        {
            DrawingSpace.Internal.CellNote note = sender as DrawingSpace.Internal.CellNote;
            if (note != null && note.container != null)
            {
                note.container.Refresh();
            }

            buttonApply.Enabled = true;
        }

        /// <summary>
        /// Called when an element is added to a watched container; the new element gets a
        /// PropertyChanged handler and Apply is enabled.
        /// </summary>
        void IElementNotify.ElementNotify(object realsender, object notifyinfo)
        {
            FarPoint.Win.ElementWindowless el = (FarPoint.Win.ElementWindowless)notifyinfo;
            if (el != null)
            {
                el.PropertyChanged += new PropertyChangedEventHandler(OnElementPropertyChanged);
            }
            buttonApply.Enabled = true;
        }

        /// <summary>
        /// Called when an element is removed; its PropertyChanged handler is removed and Apply is
        /// enabled.
        /// </summary>
        void IElementDeletedNotify.ElementDeletedNotify(object realsender, object notifyinfo)
        {
            FarPoint.Win.ElementWindowless el = (FarPoint.Win.ElementWindowless)notifyinfo;
            if (el != null)
            {
                el.PropertyChanged -= new PropertyChangedEventHandler(OnElementPropertyChanged);
            }
            buttonApply.Enabled = true;
        }

        /// <summary>
        /// Property changes on shapes or notes added after the dialog opened enable Apply.
        /// </summary>
        private void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            buttonApply.Enabled = true;
        }

        #endregion
    }
}
