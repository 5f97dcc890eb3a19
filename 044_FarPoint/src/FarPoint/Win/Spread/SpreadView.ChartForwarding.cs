/*
 * Holds part of the spreadsheet view: binary serialization of its settings, the defaults those
 * settings return to, some boolean property wrappers, and chart-forwarding helpers. It also has
 * idle-time cleanup of unfinished mouse gestures and syncing of the active row with a bound data
 * source. The deserializing constructor reads the same key strings that GetObjectData writes, and
 * it checks a save version so older streams without later keys still load. ResetToDefaults and the
 * deserializing constructor both rebuild the sheet-view collection and then hook its
 * Changing/Changed handlers. The first instance created by the deserializing constructor loads the
 * shared static cursors.
 */
namespace FarPoint.Win.Spread
{
	using System;
	using System.ComponentModel;
	using System.Collections;
	using System.Drawing;
	using System.IO;
	using System.Runtime.Serialization;
	using System.Security.Permissions;
	using System.Windows.Forms;

	using FarPoint.Win;
	using FarPoint.Win.Spread.Chart;
	using FarPoint.Win.Spread.Model;

	public partial class SpreadView : ISerializable, IDisposable, global::IFormulaContext
	{
		#region Constructor

		/// <summary>
		/// Rebuilds a view from a serialization stream after the chained constructor has set up the
		/// base state. Any missing key or failed cast in the outer block becomes an
		/// ArgumentException, which the outer catch swallows. Reading stops at that point, later
		/// members keep the values the chained constructor gave them, and the instance still counts
		/// toward cursor loading.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public SpreadView(SerializationInfo info, StreamingContext context) : this((RalraNo)null)
		{
			try
			{
				try
				{
					// Version gates below: above 0 adds the drag-fill and scale entries, above 1
					// adds the IME flag, above 2 adds the scrollbar modes, and above 3 adds the
					// touch and preferred-size entries. A version-2 stream reads the IME flag but
					// skips the scroll modes and the version-4 block.
					var saveVer = info.GetInt32("SpreadView_saveVersion");

					var vpInfo = (SpreadViewportInfo[])info.GetValue("viewportInfo", typeof(SpreadViewportInfo[]));
					var sheetViewArray = (SheetView[])info.GetValue("sheetViews", typeof(SheetView[]));
					// The collection is rebuilt around this view and the current control before
					// the stored sheet views are added, so the restored sheets belong to this
					// instance.
					sheetViews = new SheetViewCollection(this.spreadControl, this);
					sheetViews.AddRange(sheetViewArray);

					this.ExtraProperties = new Hashtable();

					// When this is a top-level view whose control has a workbook, this assignment
					// writes the workbook's active sheet index rather than a local field.
					activeSheet = info.GetInt32("activeSheet");
					ScrollOffset = info.GetInt32("leftTab");
					HorizontalScrollPolicy = (ScrollBarPolicy)info.GetValue("horizontalScrollBarPolicy", typeof(ScrollBarPolicy));
					VerticalScrollPolicy = (ScrollBarPolicy)info.GetValue("verticalScrollBarPolicy", typeof(ScrollBarPolicy));
					ScrollTrackPolicy = (ScrollBarTrackPolicy)info.GetValue("scrollBarTrackPolicy", typeof(ScrollBarTrackPolicy));

					HorizontalScrollBar = (SpreadHScrollBar)info.GetValue("horizontalScrollBar", typeof(SpreadHScrollBar));
					VerticalScrollBar = (SpreadVScrollBar)info.GetValue("verticalScrollBar", typeof(SpreadVScrollBar));
					if (saveVer > 2)
					{
						verticalScrollMode = (VerticalScrollMode)info.GetValue("VerticalScrollbarMode", typeof(VerticalScrollMode));
						horizontalScrollMode = (HorizontalScrollMode)info.GetValue("HorizontalScrollbarMode", typeof(HorizontalScrollMode));
					}
					ScrollTipMode = (ScrollTipPolicy)info.GetValue("scrollTipPolicy", typeof(ScrollTipPolicy));
					IsHorizontalSplit = (bool)info.GetValue("scrollBarMaxAlign", typeof(bool));
					IsVerticalSplit = (bool)info.GetValue("scrollBarShowMax", typeof(bool));

					this.tabStripPlacement = (TabStripPlacement)info.GetValue("tabStripPlacement", typeof(TabStripPlacement));
					TabStripVisibility = (TabStripPolicy)info.GetValue("tabStripPolicy", typeof(TabStripPolicy));
					// Accepts the ratio either as a fraction or as a percentage: 0.5 stays 0.5,
					// while 50 is above 1 and becomes 50 / 100 = 0.5.
					var r = info.GetDouble("tabStripRatio");
					this.tabStripRatio = r <= 1 ? r : r / 100;

					this.LeftSplitBoxPolicy = (SplitBoxPolicy)info.GetValue("columnSplitBoxPolicy", typeof(SplitBoxPolicy));
					LeftSplitBoxAlignment = (SplitBoxAlignment)info.GetValue("columnSplitBoxAlignment", typeof(SplitBoxAlignment));
					RightSplitBoxPolicy = (SplitBoxPolicy)info.GetValue("rowSplitBoxPolicy", typeof(SplitBoxPolicy));
					RightSplitBoxAlignment = (SplitBoxAlignment)info.GetValue("rowSplitBoxAlignment", typeof(SplitBoxAlignment));

					normalInputMap = (InputMap)info.GetValue("inputMapWhenFocusNormal", typeof(InputMap));
					AncestorOfFocusedNormalMap = (InputMap)info.GetValue("inputMapWhenAncestorOfFocusNormal", typeof(InputMap));
					this.readOnlyInputMap = (InputMap)info.GetValue("inputMapWhenFocusReadOnly", typeof(InputMap));
					AncestorOfFocusedReadOnlyMap = (InputMap)info.GetValue("inputMapWhenAncestorOfFocusReadOnly", typeof(InputMap));
					rowModeInputMap = (InputMap)info.GetValue("inputMapWhenFocusRowMode", typeof(InputMap));
					this.AncestorOfFocusedRowModeMap = (InputMap)info.GetValue("inputMapWhenAncestorOfFocusRowMode", typeof(InputMap));
					this.singleSelectInputMap = (InputMap)info.GetValue("inputMapWhenFocusSingleSelect", typeof(InputMap));
					this.AncestorOfFocusedSingleSelectMap = (InputMap)info.GetValue("inputMapWhenAncestorOfFocusSingleSelect", typeof(InputMap));
					this.multiSelectInputMap = (InputMap)info.GetValue("inputMapWhenFocusMultiSelect", typeof(InputMap));
					this.focusedMultiSelectInputMap = (InputMap)info.GetValue("inputMapWhenAncestorOfFocusMultiSelect", typeof(InputMap));
					extendedSelectInputMap = (InputMap)info.GetValue("inputMapWhenFocusExtendedSelect", typeof(InputMap));
					ancestorExtendedFocusMap = (InputMap)info.GetValue("inputMapWhenAncestorOfFocusExtendedSelect", typeof(InputMap));
					shapeFocusInputMap = (InputMap)info.GetValue("inputMapWhenShapeHasFocus", typeof(InputMap));
					childFocusInputMap = (InputMap)info.GetValue("inputMapWhenChildHasFocus", typeof(InputMap));

					// Written by GetObjectData under the same key, so the pair must stay in step
					// if either side changes.
					SetAllowCellOverflow(info.GetBoolean("allowCellOverflow"));
					this.IsCellEditing = info.GetBoolean("allowEditOverflow");

					if (saveVer > 0)
					{
						this.DragFillMode = (DragFillMode)info.GetValue("RangeDragFillMode", typeof(DragFillMode));
						CustomFillSeries = (CustomFillSeriesList)info.GetValue("CustomFillSeriesList", typeof(CustomFillSeriesList));
						IsAutoFitEnabled = info.GetBoolean("DragFillDataOnly");
						cellSpanPolicy = (CellSpanSelectionPolicy)info.GetValue("CellSpanSelectionPolicy", typeof(CellSpanSelectionPolicy));
						AllowColumnDrag = info.GetBoolean("ShowRowErrors");
						AllowRowDrag = info.GetBoolean("ShowCellErrors");
						scaleMode = (ScaleMode)info.GetValue("SpreadScaleMode", typeof(ScaleMode));
					}
					// Streams older than version 2 have no IME entry, so IME settings default to
					// being applied.
					if (saveVer > 1)
					{
						applyImeSettings = info.GetBoolean("autoImeMode");
					}
					else
					{
						applyImeSettings = true;
					}

					this.IsFormulaEditing = info.GetBoolean("allowDragDrop");
					IsSelectingCells = info.GetBoolean("allowDragFill");
					IsFillDragActive = info.GetBoolean("enableDragFillMenu");
					this.IsResizing = info.GetBoolean("allowUserFormulas");
					IsPrinting = info.GetBoolean("autoClipboard");
					borderCollapseMode = (BorderCollapse)info.GetValue("borderCollapse", typeof(BorderCollapse));
					this.ButtonDrawMode2 = (ButtonDrawModes)info.GetValue("buttonDrawMode", typeof(ButtonDrawModes));
					IsMouseCaptured = info.GetBoolean("cellNoteIndicatorVisible");
					ClipboardMode = (ClipboardOptions)info.GetValue("clipboardOptions", typeof(ClipboardOptions));
					IsClipboardBusy = info.GetBoolean("editModePermanent");
					IsOverlayVisible = info.GetBoolean("editModeReplace");
					IsDraggingSelection = info.GetBoolean("moveActiveOnFocus");
					IsKeyboardSelecting = info.GetBoolean("retainSelBlock");
					SelectionBlockMode = (SelectionBlockOptions)info.GetValue("selectBlockOptions", typeof(SelectionBlockOptions));
					if (saveVer > 3)
					{
						IsTouchEnabled = info.GetBoolean("_autoAdvance");
						IsAnimating = info.GetBoolean("allowCellContentFloat");
						PreferredColumnOptions = (PreferredSizeColumnOptions)info.GetValue("_autofitColumnOptions", typeof(PreferredSizeColumnOptions));
						PreferredRowOptions = (PreferredSizeRowOptions)info.GetValue("_autofitRowOptions", typeof(PreferredSizeRowOptions));
					}

					// A missing key in this group only skips the rest of the group; it does not
					// abort the whole deserialization as the outer handler would.
					try
					{
						this.defaultVisualStyles = (VisualStyles)info.GetValue("visualStyles", typeof(VisualStyles));
						IsDragFillActive = false;
						this.IsHeaderHidden = info.GetBoolean("allowUndo");
						this.IsRecalculating = info.GetBoolean("allowSheetMove");
						this.IsScrolling = info.GetBoolean("TabStripInsertTab");
						this.IsTabNavigating = info.GetBoolean("ClipboardPasteToFill");
					}
					catch (Exception) { }

					this.TextTipMode = (TextTipPolicy)info.GetValue("textTip", typeof(TextTipPolicy));
					this.TipDelay = info.GetInt32("textTipDelay");
					this.TipStyle.Font = (System.Drawing.Font)info.GetValue("textTipFont", typeof(System.Drawing.Font));
					this.TipStyle.BackColor = (System.Drawing.Color)info.GetValue("textTipBackColor", typeof(System.Drawing.Color));
					this.TipStyle.ForeColor = (System.Drawing.Color)info.GetValue("textTipForeColor", typeof(System.Drawing.Color));

					// Hooked only after all stored sheet views were added, so the restore itself
					// does not raise these handlers.
					sheetViews.Changing += new CollectionChangeEventHandler(this.DetachRemovedSheetViews);
					sheetViews.Changed += new CollectionChangeEventHandler(this.HandleSheetViewsChanged);

					// Scroll offsets of -1 and a 1x1 viewport are the same starting values
					// ResetToDefaults sets.
					this.ScrollOffsetX = ScrollOffsetY = -1;
					ViewportWidth = 1;
					this.ViewportHeight = 1;
					this.allowRowMoveDataAllowAddNew = (bool)info.GetValue("allowRowMoveDataAllowAddNew", typeof(bool));
				}
				catch (Exception e)
				{
					throw new ArgumentException(e.Message);
				}
			}
			catch (ArgumentException)
			{
			}
			// The lock serializes the instance counter across threads, so the shared cursors load
			// once, when the count first reaches 1.
			lock (SelectedShapePlaceholder)
			{
				++InstanceCount;
				if (InstanceCount == 1) LoadCursors();
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Writes every setting under a fixed key; the deserializing constructor reads them back by
		/// the same names, gated on the version written here.
		/// </summary>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		[SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Must be at least as high as the highest version checked by the deserializing
			// constructor, or newer entries written below are skipped on load.
			info.AddValue("SpreadView_saveVersion", 4);

			// Copies the Hashtable values in its enumeration order, so the array order is not tied
			// to the order of insertion.
			SpreadViewportInfo[] vpInfo = new SpreadViewportInfo[this.ExtraProperties.Count];
			this.ExtraProperties.Values.CopyTo(vpInfo, 0);
			info.AddValue("viewportInfo", vpInfo);

			SheetView[] sheetViewArray = new SheetView[sheetViews.Count];
			sheetViews.CopyTo(sheetViewArray, 0);
			info.AddValue("sheetViews", sheetViewArray);

			info.AddValue("activeSheet", activeSheet);
			info.AddValue("leftTab", ScrollOffset);
			info.AddValue("horizontalScrollBarPolicy", HorizontalScrollPolicy);
			info.AddValue("verticalScrollBarPolicy", VerticalScrollPolicy);
			info.AddValue("scrollBarTrackPolicy", ScrollTrackPolicy);
			info.AddValue("VerticalScrollbarMode", verticalScrollMode);
			info.AddValue("HorizontalScrollbarMode", horizontalScrollMode);

			info.AddValue("scrollTipPolicy", ScrollTipMode);
			info.AddValue("scrollBarMaxAlign", IsHorizontalSplit);
			info.AddValue("scrollBarShowMax", IsVerticalSplit);

			info.AddValue("tabStripPlacement", tabStripPlacement);
			info.AddValue("tabStripPolicy", TabStripVisibility);
			// When a control is attached, the ratio lives on its workbook, so that value is saved
			// instead of the local field.
			info.AddValue("tabStripRatio", (this.spreadControl != null) ? ((GrapeCity.Spreadsheet.Workbook)this.spreadControl.Workbook).SheetTabRatio : tabStripRatio);

			info.AddValue("columnSplitBoxPolicy", LeftSplitBoxPolicy);
			info.AddValue("columnSplitBoxAlignment", this.LeftSplitBoxAlignment);
			info.AddValue("rowSplitBoxPolicy", RightSplitBoxPolicy);
			info.AddValue("rowSplitBoxAlignment", this.RightSplitBoxAlignment);

			info.AddValue("inputMapWhenFocusNormal", normalInputMap);
			info.AddValue("inputMapWhenAncestorOfFocusNormal", AncestorOfFocusedNormalMap);
			info.AddValue("inputMapWhenFocusReadOnly", readOnlyInputMap);
			info.AddValue("inputMapWhenAncestorOfFocusReadOnly", AncestorOfFocusedReadOnlyMap);
			info.AddValue("inputMapWhenFocusRowMode", rowModeInputMap);
			info.AddValue("inputMapWhenAncestorOfFocusRowMode", AncestorOfFocusedRowModeMap);
			info.AddValue("inputMapWhenFocusSingleSelect", singleSelectInputMap);
			info.AddValue("inputMapWhenAncestorOfFocusSingleSelect", AncestorOfFocusedSingleSelectMap);
			info.AddValue("inputMapWhenFocusMultiSelect", multiSelectInputMap);
			info.AddValue("inputMapWhenAncestorOfFocusMultiSelect", focusedMultiSelectInputMap);
			info.AddValue("inputMapWhenFocusExtendedSelect", extendedSelectInputMap);
			info.AddValue("inputMapWhenAncestorOfFocusExtendedSelect", ancestorExtendedFocusMap);
			info.AddValue("inputMapWhenShapeHasFocus", shapeFocusInputMap);
			info.AddValue("inputMapWhenChildHasFocus", childFocusInputMap);

			info.AddValue("allowCellOverflow", IsInitialized);
			info.AddValue("allowEditOverflow", IsCellEditing);

			info.AddValue("RangeDragFillMode", this.DragFillMode);
			info.AddValue("CustomFillSeriesList", this.CustomFillSeries);
			info.AddValue("DragFillDataOnly", this.IsAutoFitEnabled);
			info.AddValue("CellSpanSelectionPolicy", this.cellSpanPolicy);
			info.AddValue("SpreadScaleMode", this.SpreadScaleMode);
			info.AddValue("ShowCellErrors", this.ShowCellErrors);
			info.AddValue("ShowOutline", this.ActiveRowCol);
			info.AddValue("ShowRowErrors", this.ShowRowErrors);

			info.AddValue("allowDragDrop", IsFormulaEditing);
			info.AddValue("allowDragFill", IsSelectingCells);
			info.AddValue("enableDragFillMenu", IsFillDragActive);
			info.AddValue("allowUserFormulas", IsResizing);
			info.AddValue("autoClipboard", IsPrinting);
			info.AddValue("borderCollapse", borderCollapseMode);
			info.AddValue("buttonDrawMode", ButtonDrawMode2);
			info.AddValue("cellNoteIndicatorVisible", IsMouseCaptured);
			info.AddValue("clipboardOptions", ClipboardMode);
			info.AddValue("editModePermanent", IsClipboardBusy);
			info.AddValue("editModeReplace", IsOverlayVisible);
			info.AddValue("moveActiveOnFocus", IsDraggingSelection);
			info.AddValue("retainSelBlock", IsKeyboardSelecting);
			info.AddValue("selectBlockOptions", SelectionBlockMode);

			info.AddValue("visualStyles", defaultVisualStyles);
			info.AddValue("autoImeMode", applyImeSettings);

			info.AddValue("textTip", TextTipMode);
			info.AddValue("textTipDelay", TipDelay);
			info.AddValue("textTipFont", this.TipStyle.Font);
			info.AddValue("textTipBackColor", this.TipStyle.BackColor);
			info.AddValue("textTipForeColor", this.TipStyle.ForeColor);
			info.AddValue("suspendAnimations", false);

			info.AddValue("allowUndo", IsHeaderHidden);
			info.AddValue("allowSheetMove", IsRecalculating);
			info.AddValue("TabStripInsertTab", this.IsScrolling);
			info.AddValue("ClipboardPasteToFill", IsTabNavigating);
			info.AddValue("horizontalScrollBar", this.horizontalScrollBars);
			info.AddValue("verticalScrollBar", this.VerticalScrollBars);

			info.AddValue("allowRowMoveDataAllowAddNew", allowRowMoveDataAllowAddNew);

			info.AddValue("_autoAdvance", IsTouchEnabled);
			info.AddValue("allowCellContentFloat", IsAnimating);
			info.AddValue("_autofitColumnOptions", PreferredColumnOptions);
			info.AddValue("_autofitRowOptions", PreferredRowOptions);
		}

		/// <summary>
		/// Rebuilds all fourteen input maps from scratch. Only the first two builders get the
		/// initInputMap flag, and Excel-style shortcuts are used only when a control is attached
		/// and asks for them.
		/// </summary>
		internal void ApplyInputMaps(bool initInputMap = true)
		{
			var useExcelShortcuts = spreadControl != null && spreadControl.UsesExcelKeyboardShortcuts;
			this.normalInputMap = CreateShapeInputMapChain(useExcelShortcuts, initInputMap);
			AncestorOfFocusedNormalMap = CreateChildInputMapChain(useExcelShortcuts, initInputMap);
			this.readOnlyInputMap = CreateNavigationInputMap2(useExcelShortcuts);
			AncestorOfFocusedReadOnlyMap = CreateSelectionInputMap(useExcelShortcuts);
			rowModeInputMap = CreateRowInputMap(useExcelShortcuts);
			this.AncestorOfFocusedRowModeMap = CreateColumnInputMap(useExcelShortcuts);
			this.singleSelectInputMap = CreateCellInputMap(useExcelShortcuts);
			this.AncestorOfFocusedSingleSelectMap = CreateItemInputMap(useExcelShortcuts);
			this.multiSelectInputMap = CreateSheetInputMap(useExcelShortcuts);
			this.focusedMultiSelectInputMap = CreateExtendInputMap(useExcelShortcuts);
			extendedSelectInputMap = CreateScrollInputMap(useExcelShortcuts);
			ancestorExtendedFocusMap = CreateEditInputMap(useExcelShortcuts);
			shapeFocusInputMap = CreateShapeFocusInputMap(useExcelShortcuts);
			// The child-focus map is the only one built without the Excel-shortcut choice.
			childFocusInputMap = CreateChildFocusInputMap();
		}

		/// <summary>
		/// When ralraNo is true, title and sheet-view collection handlers are not hooked here.
		/// Whoever passes true must attach them.
		/// </summary>
		private void ResetToDefaults(bool ralraNo)
		{
			defaultNoteRenderer = new DefaultNoteIndicatorRenderer();
			ErrorIconRenderer2 = new DefaultErrorIconRenderer();
			horizontalScrollBars = null;
			VerticalScrollBars = null;
			verticalScrollMode = VerticalScrollMode.Normal;
			horizontalScrollMode = HorizontalScrollMode.Normal;

			// Every setting that GetObjectData saves is returned here to its initial value, along
			// with transient gesture and layout state.
			this.ActiveFocusRenderer = DefaultFocusRenderer;
			this.CellFocusRenderer = new DefaultFocusIndicatorRenderer(2);
			this.focusIndicatorRenderer = new DefaultFocusIndicatorRenderer(2);
			ExtraProperties = new Hashtable();
			HorizontalScrollPolicy = ScrollBarPolicy.Always;
			VerticalScrollPolicy = ScrollBarPolicy.Always;
			ScrollTrackPolicy = ScrollBarTrackPolicy.Off;
			ScrollTipMode = ScrollTipPolicy.Off;
			IsHorizontalSplit = true;
			IsVerticalSplit = true;
			LastHitCell = RowCol.Both;
			this.tabStripPlacement = TabStripPlacement.WithHorizontalScrollBar;
			TabStripVisibility = TabStripPolicy.AsNeeded;
			// With no control there is no workbook, so the ratio is left untouched.
			if (this.spreadControl != null)
			{
				((GrapeCity.Spreadsheet.Workbook)this.spreadControl.Workbook).SheetTabRatio = 0.5;
			}
			LeftSplitBoxPolicy = SplitBoxPolicy.Always;
			LeftSplitBoxAlignment = SplitBoxAlignment.Leading;
			RightSplitBoxPolicy = SplitBoxPolicy.Always;
			RightSplitBoxAlignment = SplitBoxAlignment.Leading;
			// Input maps are rebuilt before the action map, and both depend on whether a control
			// is attached at this moment.
			ApplyInputMaps(true);
			// Without a control the rich-clipboard feature cannot be queried, so the older
			// clipboard actions are chosen.
			var isOldGcRichClipboard = this.spreadControl == null || !this.spreadControl.Features.RichClipboard;
			var useExcelShortcuts = spreadControl != null && spreadControl.UsesExcelKeyboardShortcuts;
			ActionBindings = CreateBuiltInActionMap(useExcelShortcuts, isOldGcRichClipboard);
			SetAllowCellOverflow(false);
			IsCellEditing = false;
			DragFillMode = DragFillMode.ControlCopy;
			cellSpanPolicy = CellSpanSelectionPolicy.Default;
			CustomFillSeries = new CustomFillSeriesList(this);
			IsAutoFitEnabled = false;
			IsFormulaEditing = false;
			IsSelectingCells = false;
			IsFillDragActive = true;
			this.SkinRenderer = null;
			IsResizing = false;
			IsPrinting = true;
			borderCollapseMode = BorderCollapse.Separate;
			ButtonDrawMode2 = ButtonDrawModes.Always;
			IsMouseCaptured = true;
			ClipboardMode = ClipboardOptions.AllHeaders;
			IsClipboardBusy = false;
			IsOverlayVisible = false;
			IsDraggingSelection = true;
			IsKeyboardSelecting = true;
			SelectionBlockMode = SelectionBlockOptions.Cells | SelectionBlockOptions.Rows | SelectionBlockOptions.Columns | SelectionBlockOptions.Sheet;
			defaultVisualStyles = VisualStyles.Auto;
			IsDragFillActive = false;
			IsScrolling = false;
			IsTabNavigating = false;
			TextTipMode = TextTipPolicy.Off;
			TipDelay = 500;
			this.TipStyle.Font = Control.DefaultFont;
			this.TipStyle.BackColor = SystemColors.Info;
			this.TipStyle.ForeColor = SystemColors.InfoText;

			SelectionStartRow = 1;
			this.SelectionStartColumn = 1;
			CachedWidth = 1;
			CachedHeight = 1;
			this.LastFillRowSpan = 1;
			LastFillColumnSpan = 1;
			SplitHorizontalPixels = 1;
			SplitVerticalPixels = 1;
			HoveredTabButton = TabStripButton.None;
			// Replaces the sheet-view collection, so handlers hooked on the old collection no
			// longer fire for the new one.
			sheetViews = new SheetViewCollection(this.spreadControl, this);
			if (!ralraNo)
			{
				if (this.TitleInfo != null)
				{
					this.titleInfo.Changed += new global::PropertyChangeHandler(this.OnSheetPropertyChanged);
				}
				this.sheetViews.Changing += new CollectionChangeEventHandler(this.DetachRemovedSheetViews);
				this.sheetViews.Changed += new CollectionChangeEventHandler(this.HandleSheetViewsChanged);
				this.AttachSheetView();
			}

			ActiveNoteRenderer = new global::CellEditor(this);

			// The first view to reach this line claims the root workbook; later views leave an
			// existing parent view in place.
			if (GetRootWorkbook().ParentView == null)
				GetRootWorkbook().ParentView = this;

			this.ScrollOffsetX = ScrollOffsetY = -1;
			ViewportWidth = 1;
			this.ViewportHeight = 1;
			// The handlers below restore idle state: no split (index -1), no pending layout, and
			// no active drags.
			IsHandlingEvent = true;
			ResetLayoutSuspension();
			IsPainting = IsNoteVisible = false;
			this.IsLayoutPending = this.IsDragFilling2 = false;
			IsSkinApplied = true;
			RowSplitIndex = ColumnSplitIndex = -1;
			IsShiftAnchored = IsBoxDragging = false;
			FocusedRowIndex = insertMarkerCount = 1;
			IsHeaderHidden = true;
			IsDirtyLayout = false;
			this.IsRecalculating = false;
			RenderContext = new global::ScrollingContentRenderer(this);
			Skin = null;
			IsTouchEnabled = false;
			PreferredColumnOptions = PreferredSizeColumnOptions.ExcludeSpans;
			PreferredRowOptions = PreferredSizeRowOptions.ExcludeSpans;
		}

		/// <summary>
		/// Stored in IsAutoFitEnabled, the same member saved under the "DragFillDataOnly" key; the
		/// DefaultValue attribute matches the false set by ResetToDefaults.
		/// </summary>
		[DefaultValue(false)]
		public bool DragFillDataOnly
		{
			get
			{
				return IsAutoFitEnabled;
			}
			set
			{
				IsAutoFitEnabled = value;
			}
		}

		/// <summary>
		/// Backed by IsPainting, which ResetToDefaults sets to false in line with the DefaultValue.
		/// </summary>
		[DefaultValue(false)]
		public bool AllowColumnMove
		{
			get
			{
				return IsPainting;
			}
			set
			{
				IsPainting = value;
			}
		}

		/// <summary>
		/// Backed by IsLayoutPending, which ResetToDefaults clears, matching the default of false.
		/// </summary>
		[DefaultValue(false)]
		public bool AllowRowMove
		{
			get
			{
				return this.IsLayoutPending;
			}
			set
			{
				this.IsLayoutPending = value;
			}
		}

		/// <summary>
		/// Backed by IsSkinApplied, which ResetToDefaults sets to true, matching the DefaultValue
		/// of true.
		/// </summary>
		[DefaultValue(true)]
		public bool ShowDragBandOnMoving
		{
			get
			{
				return IsSkinApplied;
			}
			set
			{
				IsSkinApplied = value;
			}
		}

		/// <summary>
		/// Saved and restored under its own key; the setter writes only when the value changes and
		/// raises nothing.
		/// </summary>
		public bool AllowRowMoveDataAllowAddNew
		{
			get
			{
				return allowRowMoveDataAllowAddNew;
			}
			set
			{
				if (value != allowRowMoveDataAllowAddNew)
				{
					allowRowMoveDataAllowAddNew = value;
				}
			}
		}

		/// <summary>
		/// Backed by IsShiftAnchored, cleared by ResetToDefaults.
		/// </summary>
		[DefaultValue(false)]
		public bool AllowColumnMoveMultiple
		{
			get
			{
				return IsShiftAnchored;
			}
			set
			{
				IsShiftAnchored = value;
			}
		}

		/// <summary>
		/// Backed by IsBoxDragging, cleared by ResetToDefaults.
		/// </summary>
		[DefaultValue(false)]
		public bool AllowRowMoveMultiple
		{
			get
			{
				return IsBoxDragging;
			}
			set
			{
				IsBoxDragging = value;
			}
		}

		/// <summary>
		/// The type test already yields false for null; every chart helper below uses this check,
		/// so on any other target or null each one does nothing or returns false or null.
		/// </summary>
		private static bool IsSpreadChart(object target)
		{
			return (target != null && target is SpreadChart);
		}

		/// <summary>
		/// Closes the chart's context menu only when it exists and is showing.
		/// </summary>
		private void CloseChartContextMenu(object target)
		{
			if (IsSpreadChart(target))
			{
				SpreadChart chart = (SpreadChart)target;
				if (chart.ContextMenuStrip != null && chart.ContextMenuStrip.Visible)
					chart.ContextMenuStrip.Close();
			}
		}

		/// <summary>
		/// Takes a windowless element and casts through object, since the element type is not
		/// statically a chart.
		/// </summary>
		private void ClearChartSelection(ElementWindowless target)
		{
			if (IsSpreadChart(target))
			{
				SpreadChart chart = (SpreadChart)(object)target;
				chart.SelectedObject = null;
				chart.ResetSelection();
			}
		}

		private void NotifyChartDeactivated(object target)
		{
			if (IsSpreadChart(target))
			{
				((SpreadChart)target).UpdateRestrictedKeys();
			}
		}

		/// <summary>
		/// Passes the key event straight to the chart; non-chart targets ignore the event.
		/// </summary>
		private void ForwardChartKeyDown(object target, KeyEventArgs ke)
		{
			if (IsSpreadChart(target))
			{
				((SpreadChart)target).OnKeyDown(ke);
			}
		}

		private void ForwardChartKeyUp(object target, KeyEventArgs ke)
		{
			if (IsSpreadChart(target))
			{
				((SpreadChart)target).OnKeyUp(ke);
			}
		}

		/// <summary>
		/// Unlike the other helpers, this tests for ChartShape rather than SpreadChart and returns
		/// that shape's selected object.
		/// </summary>
		private object GetChartShapeSelectedObject(object target)
		{
			if (target != null && target is ChartShape)
			{
				var ci = (ChartShape)target;
				return ci.SelectedObject;
			}
			return null;
		}

		/// <summary>
		/// Returns whatever the chart reports about handling the key; false means the view should
		/// process it itself.
		/// </summary>
		private bool ProcessChartDialogKey(object target, Keys keyData)
		{
			if (IsSpreadChart(target))
			{
				var chartControl = (SpreadChart)target;
				return chartControl.ProcessDialogKey(keyData);
			}
			return false;
		}

		private bool IsChartFocused(object target)
		{
			return IsSpreadChart(target) && ((SpreadChart)target).chartEditMode;
		}

		/// <summary>
		/// While the chart is resizing or moving by its left, right or top edge, the press is
		/// forwarded as a mouse move and true tells the caller it was handled.
		/// </summary>
		private bool ForwardChartMouseDown(object target, MouseEventArgs me)
		{
			if (IsSpreadChart(target))
			{
				SpreadChart ci = (SpreadChart)target;
				if ((ci.resizing || ci.movingLeft || ci.movingRight || ci.movingTop))
				{
					ci.HandleMouseMove(me);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// True only for a ChartShape that reports an active drag; any other element gives false.
		/// </summary>
		private bool IsChartShapeDragging(ElementWindowless target)
		{
			var result = (object)target != null && (object)target is ChartShape;
			if (result)
			{
				result = ((ChartShape)(object)target).IsDragging();
			}
			return result;
		}

		private bool IsChartCaptured(object target)
		{
			return IsSpreadChart(target) && ((SpreadChart)target).ChartCaptured;
		}

		/// <summary>
		/// Busy means any resize or edge move is in progress or the chart holds the mouse capture.
		/// </summary>
		private bool IsChartBusy(object target)
		{
			if (IsSpreadChart(target))
			{
				var chart = (SpreadChart)target;
				return (chart.resizing || chart.movingLeft || chart.movingRight || chart.movingTop || chart.ChartCaptured);
			}
			return false;
		}

		private void ResetChartState(object target)
		{
			if (IsSpreadChart(target))
			{
				SpreadChart chart = (SpreadChart)target;
				chart.HideTooltip();
			}
		}

		/// <summary>
		/// Fills each shared static cursor only while it is still null, so repeat calls keep the
		/// cursors already loaded.
		/// </summary>
		private static void LoadCursors()
		{
			if (SpreadView.sharedNativeCursor == null)
			{
				SpreadView.sharedNativeCursor = LoadCursor("FarPoint.Win.Spread.SpreadResources.default.cur");
			}
			if (SpreadView.ArrowCursorSource == null)
			{
				SpreadView.ArrowCursorSource = LoadCursor("FarPoint.Win.Spread.SpreadResources.DragFill.cur");
			}
			if (SpreadView.FillNativeCursor == null)
			{
				SpreadView.FillNativeCursor = LoadCursor("FarPoint.Win.Spread.SpreadResources.DragFillSeries.cur");
			}
			if (SpreadView.DefaultDragCursor == null)
			{
				SpreadView.DefaultDragCursor = LoadCursor("FarPoint.Win.Spread.SpreadResources.DRAGMOVE.cur");
			}
			if (colHeaderSelectCursor == null)
			{
				colHeaderSelectCursor = LoadCursor("FarPoint.Win.Spread.SpreadResources.Table.tblSelectColumn.cur");
			}
			if (colFooterSelectCursor == null)
			{
				colFooterSelectCursor = LoadCursor("FarPoint.Win.Spread.SpreadResources.Cursors.SelectColumnFooter.cur");
			}
			if (rowHeaderSelectCursor == null)
			{
				rowHeaderSelectCursor = LoadCursor("FarPoint.Win.Spread.SpreadResources.Table.tblSelectRow.cur");
			}
			if (rowHeaderSelectRTLCursor == null)
			{
				rowHeaderSelectRTLCursor = LoadCursor("FarPoint.Win.Spread.SpreadResources.Table.tblSelectRowRTL.cur");
			}
			if (allSelectCursor == null)
			{
				allSelectCursor = LoadCursor("FarPoint.Win.Spread.SpreadResources.Table.tblSelectAll.cur");
			}
			if (allSelectRTLCursor == null)
			{
				allSelectRTLCursor = LoadCursor("FarPoint.Win.Spread.SpreadResources.Table.tblSelectAllRTL.cur");
			}
			if ((CachedCursor == null))
			{
				CachedCursor = LoadCursor("FarPoint.Win.Spread.SpreadResources.ResizeGripperHor.cur");
			}
			if ((DragNativeCursor == null))
			{
				DragNativeCursor = LoadCursor("FarPoint.Win.Spread.SpreadResources.ResizeGripperVer.cur");
			}
		}
		/// <summary>
		/// Reads a cursor from an embedded resource and closes the stream once read. It returns
		/// null when the reader yields no cursor, so callers keep a null cursor in that case.
		/// </summary>
		private static NativeCursor LoadCursor(string name)
		{
			System.Windows.Forms.Cursor cursor;
			Stream cursorStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
			cursor = global::NativeMethods.CursorReader.LoadCursorFromFile(cursorStream);
			cursorStream.Close();
			cursorStream.Dispose();
			if (cursor != null)
			{
				return new NativeCursor(cursor, cursor.Handle);
			}
			return null;
		}
		/// <summary>
		/// The split-box location is cleared even when there is no sheet view to resize.
		/// </summary>
		private void OnSheetViewResize(object sender, System.EventArgs e)
		{
			SplitBoxLocation = System.Drawing.Point.Empty;
			// Ensure that the worksheet's layers are sized properly.
			SheetView sv = this.GetSheetView();
			if (sv == null)
			{
				return;
			}
			// The notes and drawing layers are each sized to the control's whole client rectangle,
			// not to a viewport.
			if (sv.NotesContainer != null)
			{
				sv.NotesContainer.SetBounds(this.spreadControl.ClientRectangle);
			}
			if (sv.DrawingContainer != null)
			{
				sv.DrawingContainer.SetBounds(this.spreadControl.ClientRectangle);
			}
			this.InvalidateDragFillArea();
		}
		private void OnActiveSheetRefresh(object sender, EventArgs e)
		{
			this.HideTip();
		}
		/// <summary>
		/// Runs while the application is idle to clear pending state and finish any unfinished
		/// gesture.
		/// </summary>
		private void OnApplicationIdle(object sender, EventArgs e)
		{
			this.pendingTarget = null;
			// The drag-fill menu is closed only when the fill menu feature is enabled.
			if (IsFillDragActive && this.DragFillContextMenu != null)
			{
				DragFillContextMenu.Close();
				dragFillMenuOpen = false;
			}
			// Active row data is refreshed only when no cell editor or filter bar control is open.
			if (this.editorControl == null && filterBarControl == null)
				RefreshActiveRowData(GetSheetView());

			if (isDragging3)
			{
				SyncActiveSelection();
			}
			// When the comment popup or bottom panel is showing and another form has become
			// active, the panel state is updated.
			if ((this.commentPopup != null && this.commentPopup.Visible) ||
				(this.bottomPanel != null && this.bottomPanel.Visible))
			{
				var activeForm = Form.ActiveForm;
				var calendarForm = activeForm;
				if (activeForm != null && calendarForm != spreadControl.TopLevelControl && calendarForm != this.commentPopup && calendarForm != bottomPanel)
				{
					UpdatePanelState(true);
				}
			}
			RefreshAutoFillIndicator();
			// Only the first set gesture flag in this chain is finished on each pass, then the
			// method returns; the order is the priority. For example, if both isResizing and
			// isDragDropping are set, only CommitRowResizing runs this time.
			if (isResizing)
			{
				CommitRowResizing();
				return;
			}
			else if (isRowSelecting2)
			{
				InvalidateHoveredHeader();
				CommitSelectionChange();
				return;
			}
			else if (isClipboardBusy)
			{
				StopColumnResizing();
				return;
			}
			else if (isColumnSelecting)
			{
				InvalidateHoveredHeader();
				StopColumnSelecting();
				return;
			}
			else if (IsLayoutSuspended)
			{
				StopCellSelecting();
				return;
			}
			else if (isDragDropping)
			{
				StopDragDropping();
				return;
			}
			else if (IsDragFilling)
			{
				StopDragFilling();
				return;
			}
			else if (this.isTableResizing)
			{
				StopTableResizing();
				return;
			}
			else if (isEditingCell)
			{
				EndSplitterDrag();
				return;
			}
			else if (isDragging)
			{
				EndSplitBarDrag();
				return;
			}
			else if (isFiltering)
			{
				StopDropDownCellResize();
				return;
			}
			else if (isButtonActive)
			{
				ReleaseTabButton();
				return;
			}
			else if (isDragging2)
			{
				StopFormulaCellRangeResizing();
				return;
			}
			else if (isFormulaActive)
			{
				StopFormulaCellRangeMoving();
				return;
			}
			else if (hasActiveRangeSelection)
			{
				RefreshFormulaEditState();
				return;
			}
			else if (IsCornerDragging && this.AssociatedChartObject != null)
			{
				CommitChartEdit();
				return;
			}
			else if (IsCellDragging && this.AssociatedChartObject != null)
			{
				EndIndicatorDrag();
			}

		}
		/// <summary>
		/// Layout is reset before invalidating, so the repaint uses fresh layout.
		/// </summary>
		private void OnSpreadRefresh(object sender, System.EventArgs e)
		{
			this.ResetLayout();
			this.Invalidate();
		}
		/// <summary>
		/// Exposes the flag that makes OnDataSourcePositionChanged ignore binding position changes.
		/// </summary>
		internal bool IgnorePosChange
		{
			get
			{
				return suppressBindingEvents;
			}
		}
		/// <summary>
		/// Exact type match, so a subclass of the default model counts as custom.
		/// </summary>
		private bool IsDefaultSelectionModel2(FarPoint.Win.Spread.Model.ISheetSelectionModel selModel)
		{
			return (selModel.GetType() == typeof(FarPoint.Win.Spread.Model.DefaultSheetSelectionModel));
		}
		/// <summary>
		/// Moves the active row to the row at the binding manager's current position, unless
		/// binding events are suppressed or the data model asks to ignore position changes.
		/// </summary>
		private void OnDataSourcePositionChanged(object sender, System.EventArgs e)
		{
			FarPoint.Win.Spread.Model.IDataSourceSupport ids = null;
			var sheet = GetSheetView();
			if (sheet != null && sheet.DataModel is FarPoint.Win.Spread.Model.IDataSourceSupport && !suppressBindingEvents)
			{
				if (!(sheet.DataModel is FarPoint.Win.Spread.Model.IDataSourceSupport1) || !((FarPoint.Win.Spread.Model.IDataSourceSupport1)sheet.DataModel).IgnorePositionChange)
				{
					// The default model loses its whole selection, while a custom model loses only
					// the active cell (a 1x1 block).
					if (IsDefaultSelectionModel2(sheet.SelectionModel))
					{
						sheet.SelectionModel.ClearSelection();
					}
					else
						sheet.SelectionModel.RemoveSelection(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, 1, 1);
					ids = (FarPoint.Win.Spread.Model.IDataSourceSupport)sheet.DataModel;
					// Two steps of mapping: binding position to model row through the data model,
					// then model row to the row index the sheet shows.
					int row = ids.GetModelRowFromDataRow(this.bindingManager.Position);
					row = sheet.GetViewRowFromModelRow(row);
					// bindingUpdating is raised while the active row is set, so code that reacts
					// to that change can tell it came from the binding; it is cleared again only
					// on normal exit.
					this.bindingUpdating = true;
					sheet.ActiveRowIndex = row;
					int vpIndex = this.GetActiveRowPane();
					global::SegmentList vp = this.GetRowPane(vpIndex, true);
					// Scrolls the active row pane only when the new row is not already inside one
					// of its segments.
					if (vp != null && vp.FindSegment(row) == null)
					{
						this.SetViewportTopRow(vpIndex, row, false);
					}
					this.bindingUpdating = false;
				}
			}
		}
		/// <summary>
		/// Whether activeSheet reads and writes the workbook's active sheet index: a top-level view
		/// whose control has a workbook.
		/// </summary>
		private bool UsesWorkbookActiveSheet
		{
			get { return this.Parent == null && this.spreadControl != null && this.spreadControl.Workbook != null; }
		}
		/// <summary>
		/// Top-level views keep the active sheet on the workbook, so reads and writes from anywhere
		/// go to the workbook; other views use their own field.
		/// </summary>
		internal int activeSheet
		{
			get
			{
				if (this.UsesWorkbookActiveSheet)
					return ((GrapeCity.Spreadsheet.Workbook)this.spreadControl.Workbook).ActiveSheetIndex;
				return this.activeSheetIndex;
			}
			set
			{
				if (this.UsesWorkbookActiveSheet)
					((GrapeCity.Spreadsheet.Workbook)this.spreadControl.Workbook).ActiveSheetIndex = value;
				else
					this.activeSheetIndex = value;
			}
		}
		/// <summary>
		/// A public reset always forces the view state reset.
		/// </summary>
		public void Reset()
		{
			ResetView(true);
		}
		/// <summary>
		/// Both fixed arguments passed to ResetViewState are true; only force varies between
		/// callers.
		/// </summary>
		internal void ResetView(bool force)
		{
			this.ResetViewState(force, true, true);
		}
		#endregion
	}
}
