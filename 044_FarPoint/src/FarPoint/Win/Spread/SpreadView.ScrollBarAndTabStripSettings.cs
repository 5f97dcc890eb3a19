/*
 * Holds the scroll-bar, tab-strip, skin, cursor and text-tip settings of a spreadsheet view. Most
 * public properties keep their value in a backing member and then relayout, rebuild the scroll
 * bars or repaint when the value changes. Changing the vertical or horizontal scroll mode follows
 * a fixed order: it clears the cached layout engine, refreshes shapes over frozen trailing rows or
 * columns when entering a pixel-scrolling mode, and resets viewport pixel offsets when leaving
 * one. ScaleScrollOffsets rescales those pixel offsets when the zoom changes. Several internal
 * properties return a fixed value while designer mode is reported and otherwise fall through to a
 * stored setting. The text-tip timer is created by StartTipTimer and torn down by HideTextTip.
 */
using System;
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread
{
	public partial class SpreadView:ISerializable,IDisposable,IFormulaContext
	{
        /// <summary>
        /// Lazily builds the vertical layout engine for the current sheet on first read and caches
        /// it in verticalLayoutEngine. When there is no sheet view, the getter returns null and
        /// caches nothing, so the next read tries again. The setter detaches the engine it
        /// replaces. The scroll-mode and track-policy setters assign null here, which detaches the
        /// current engine and forces the next read to build a fresh one.
        /// </summary>
        LayoutEngine contentVerticalLayoutEngine {
            get {
                // Only a missing engine is rebuilt. An existing engine is returned as is, even if
                // the active sheet has changed since it was attached.
                if (verticalLayoutEngine == null)
                {
                    SheetView sheet = GetSheetView();
                    if (sheet != null)
                    {
                       // The new engine is attached to the sheet right after construction, and it
                       // is stored in the field before the attach call.
                       verticalLayoutEngine = new LayoutEngine(AxisOrientation.Off, true);
                            verticalLayoutEngine.Attach(sheet);
                       
                    }
                }
                return verticalLayoutEngine;
            }
            set 
            {
                // Assigning the engine already in use does nothing, so a live engine is never
                // detached and then kept.
                if (verticalLayoutEngine != value)
                {
                    if (verticalLayoutEngine != null)
                    {
                        // The old engine is detached before the field is overwritten, so it stops
                        // being tied to the sheet it was attached to.
                        verticalLayoutEngine.Detach();
                    }
                    verticalLayoutEngine = value;
                }
            }
        }

        /// <summary>
        /// Rescales the pixel scroll offset of every viewport in proportion to a zoom change, so
        /// the same content stays near the top or left edge. Each axis is handled on its own, and
        /// only when all of these hold: the axis has no child relations, it is in a pixel-scrolling
        /// mode, and its layout engine field is already built. The old zoom is read from that
        /// engine's range axis. The method only has an effect while the engine still holds the
        /// previous zoom; once the engine reports newZoomFactor, nothing changes.
        /// </summary>
        void ScaleScrollOffsets(float newZoomFactor)
        {
            if (!HasVerticalChildRelations())
            {
                // Only the pixel-based modes Scrolling and AutoMinRow keep a top offset worth
                // scaling. Other modes scroll by whole rows, so their offsets are left alone.
                if (this.verticalScrollMode == VerticalScrollMode.Scrolling || this.verticalScrollMode == VerticalScrollMode.AutoMinRow)
                {
                    if (verticalLayoutEngine != null)
                    {
                        // Reads the field directly rather than contentVerticalLayoutEngine, so
                        // calling this method never creates an engine as a side effect.
                        float factor = verticalLayoutEngine.rangeAxis.ZoomFactor;
                        if (factor != newZoomFactor)
                        {
                            // Every vertical viewport is scaled separately, because each split
                            // pane keeps its own top offset.
                            for (int i = 0; i < VerticalScrollBars.Length; i++)
                            {
                                int offset = GetViewportTopOffset(i);
                                // Offsets of zero are skipped because scaling them gives zero
                                // anyway. Negative offsets are also left unchanged.
                                if (offset > 0)
                                {
                                    // The new offset is offset × new / old, rounded half away from
                                    // zero. For example, 25 px at zoom 1.0 going to 1.5 gives
                                    // 37.5, which rounds to 38. Going back, 45 px at zoom 1.5
                                    // going to 1.0 gives 30.
                                    offset = (int)Math.Round((double)(offset * newZoomFactor / factor), MidpointRounding.AwayFromZero);
                                    SetViewportTopOffset(i, offset);
                                }
                            }
                        }
                    }
                }
            }

            // Mirrors the vertical pass for columns. It uses AutoMinColumn in place of AutoMinRow,
            // the horizontal engine's zoom, and the viewport left offsets.
            if (!HasHorizontalChildRelations())
            {
                if (this.horizontalScrollMode == HorizontalScrollMode.Scrolling || this.horizontalScrollMode == HorizontalScrollMode.AutoMinColumn)
                {
                    if (horizontalLayoutEngine != null)
                    {
                        float factor = horizontalLayoutEngine.rangeAxis.ZoomFactor;
                        if (factor != newZoomFactor)
                        {
                            for (int i = 0; i < horizontalScrollBars.Length; i++)
                            {
                                int offset = GetViewportLeftOffset(i);
                                if (offset > 0)
                                {
                                    // Same formula as the vertical pass. For example, a left
                                    // offset of 100 px going from zoom 2.0 to 1.0 becomes 50.
                                    offset = (int)Math.Round((double)(offset * newZoomFactor / factor), MidpointRounding.AwayFromZero);
                                    SetViewportLeftOffset(i, offset);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Switches how the vertical axis scrolls. The setter runs in this order: discard the
        /// cached engine; remember the old mode and store the new one; refresh shapes over frozen
        /// trailing rows if the new mode is pixel-based; reset the offsets if the old mode was
        /// pixel-based, otherwise repaint unstuck frozen trailing rows; and finally rebuild the
        /// scroll bars. Assigning the current mode skips all of this.
        /// </summary>
        [DefaultValue(VerticalScrollMode.Auto)]
        internal VerticalScrollMode VerticalScrollbarMode
        {
            get
            {
                return verticalScrollMode;
            }
            set
            {
                    if (verticalScrollMode != value)
                    {
                        // Clearing through the property setter detaches the old engine, so the
                        // next read of contentVerticalLayoutEngine builds a new one for the sheet.
                        contentVerticalLayoutEngine = null;
                        VerticalScrollMode oldMode = verticalScrollMode;
                        verticalScrollMode = value;

                        // Entering Scrolling or AutoMinRow may move shapes that sit over the
                        // frozen trailing area, so those shapes are refreshed here.
                        if (value == VerticalScrollMode.Scrolling || value == VerticalScrollMode.AutoMinRow)
                        {
                            SpreadShapesContainer shpContainer = null;
                            List<PSShape> list = null;
                            SheetView activeSheet = GetSheetView();
                            if (activeSheet != null)
                            {
                                // The refresh happens only when the sheet has at least one frozen
                                // trailing row, the active sheet index is not -1, and the Sheets
                                // collection exists and is non-empty.
                                bool canfreeze = activeSheet.FrozenTrailingRowCount > 0;
                                if (canfreeze && ActiveSheetIndex != -1 && Sheets != null && Sheets.Count > 0)
                                {
                                    shpContainer = activeSheet.DrawingContainer;
                                    // RefreshShapes receives exactly the shapes over the frozen
                                    // area. The list is local to this call and is cleared once it
                                    // has been used.
                                    list = shpContainer.GetShapesOverFrozenArea();
                                    shpContainer.RefreshShapes(list, false);
                                    list.Clear();
                                }
                            }
                        }

                        //reset offset for scrolling mode.
                        if (oldMode == VerticalScrollMode.Scrolling || oldMode == VerticalScrollMode.AutoMinRow)
                        {                                                    
                            // Leaving a pixel mode puts each viewport back on its current top row
                            // with a zero pixel offset, so no partial-row offset from the old mode
                            // carries over into row-based scrolling.
                            for (int i = 0; i < VerticalScrollBars.Length; i++)
                            {
                                int top = this.GetViewportTopRow(i);
                                SetViewportCore(i, top, 0, false, false, true);
                            }
                        }
                        else
                        {
                            // Coming from a row-based mode, frozen trailing rows that are not
                            // stuck to the bottom edge are repainted. Nothing is repainted when
                            // there are no frozen trailing rows or when they stick to the edge.
                            SheetView sheet=this.GetSheetView();
                            if (sheet != null && sheet.FrozenTrailingRowCount > 0 && !sheet.StickFrozenRowsToEdge())
                            {
                                InvalidateRows();
                            }
                        }
                        // The scroll bars are rebuilt only once a root container exists. Before
                        // that, the new mode is simply stored and takes effect when the view is
                        // laid out.
                        if (RootContainer != null)
                        {
                            ResetVerticalScrollBars();
                        }
                    }
            }
        }

        /// <summary>
        /// Horizontal counterpart of VerticalScrollbarMode. It uses frozen trailing columns,
        /// AutoMinColumn and the column viewports. Here the new mode is stored before the cached
        /// horizontal engine is cleared, but no step in between reads the engine.
        /// </summary>
        [DefaultValue(HorizontalScrollMode.Auto)]
        internal HorizontalScrollMode HorizontalScrollbarMode
        {
            get
            {
                return horizontalScrollMode;
            }
            set
            {
                    if (horizontalScrollMode != value)
                    {
                        HorizontalScrollMode oldMode = horizontalScrollMode;
                        horizontalScrollMode = value;
                        contentHorizonLayoutEngine = null;

                        if (value == HorizontalScrollMode.Scrolling || value == HorizontalScrollMode.AutoMinColumn)
                        {                                                      
                                SpreadShapesContainer shpContainer = null;
                                List<PSShape> list = null;
                                SheetView activeSheet = GetSheetView();
                                if (activeSheet != null)
                                {
                                    // As on the vertical axis, shapes are refreshed only with at
                                    // least one frozen trailing column and a valid, non-empty set
                                    // of sheets.
                                    bool canfreeze = activeSheet.FrozenTrailingColumnCount > 0;
                                    if (canfreeze && ActiveSheetIndex != -1 && Sheets != null && Sheets.Count > 0)
                                    {
                                        shpContainer = activeSheet.DrawingContainer;
                                        list = shpContainer.GetShapesOverFrozenArea();
                                        shpContainer.RefreshShapes(list, false);
                                        list.Clear();
                                    }
                                }
                        }

                        //reset offset for scrolling mode.
                        if (oldMode == HorizontalScrollMode.Scrolling || oldMode == HorizontalScrollMode.AutoMinColumn)
                        {                            
                            // Each horizontal viewport is moved back to its current left column
                            // with a zero pixel offset. This uses SetViewportPositionInternal,
                            // whereas the vertical setter uses SetViewportCore.
                            for (int i = 0; i < horizontalScrollBars.Length; i++)
                            {
                                int left = this.GetViewportLeftColumn(i);
                                SetViewportPositionInternal(i, left, 0, false, false, true);
                            }
                        }
                        else
                        {
                            SheetView sheet = GetSheetView();
                            // Frozen trailing columns that do not stick to the right edge are
                            // repainted after a switch from a column-based mode.
                            if (sheet != null && sheet.FrozenTrailingColumnCount > 0 && !sheet.StickFrozenColumnsToEdge())
                            {
                                InvalidateColumns();
                            }
                        }
                        if (RootContainer != null)
                        {
                            ResetHorizontalScrollBars();
                        }
                    }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the track policy setting for the vertical scroll bar.
        /// </summary>
        [DefaultValue(ScrollBarTrackPolicy.Off)]
        public ScrollBarTrackPolicy ScrollBarTrackPolicy            
        {
            get
            {
                return ScrollTrackPolicy;
            }
            set
            {
                // The policy is stored in ScrollTrackPolicy. When it changes, both cached layout
                // engines are dropped first, so the next layout read rebuilds them after the
                // policy has been updated.
                if (ScrollTrackPolicy != value)
                {
                    contentHorizonLayoutEngine = null;
                    contentVerticalLayoutEngine = null;
                    ScrollTrackPolicy = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that determines whether the scroll tip is visible in both horizontal and vertical scroll bars.
        /// </summary>
        /// <remarks>When you scroll with the scroll bar, this displays the corresponding row or column position.</remarks>
        [DefaultValue(ScrollTipPolicy.Off)]
        public ScrollTipPolicy ScrollTipPolicy            
        {
            get
            {
                return ScrollTipMode;
            }
            set
            {
                // The value is stored in ScrollTipMode. Assigning the same value does not
                // propagate it to child views or reload anything.
                if (ScrollTipMode != value)
                {
                    ScrollTipMode = value;

                    // childViews holds object arrays. Only entries that are SpreadView instances
                    // get the new policy; other objects are skipped. Each child's own setter
                    // passes the value further down to its children.
                    if (childViews != null)
                    {
                        foreach (object[] objects in childViews)
                        {
                            foreach (object obj in objects)
                            {
                                if (obj is SpreadView)
                                {
                                    ((SpreadView)obj).ScrollTipPolicy = value;
                                }
                            }
                        }
                    }

                    // The render context is reloaded only when the new policy includes the
                    // vertical bar (Vertical or Both). A change to Horizontal or Off only updates
                    // the stored mode.
                    if (ScrollTipMode == ScrollTipPolicy.Vertical || ScrollTipMode == ScrollTipPolicy.Both)
                    {
                        if (RenderContext != null)
                        {
                            RenderContext.Reload();
                        }
                    }
                }
            }
        }

        [DefaultValue(true)]
        public bool ScrollBarMaxAlign
        {
            get
            {
                // A child view (one with a parentView) always reports true and ignores
                // assignments. Only the top-level view keeps this setting, in IsHorizontalSplit.
                if (parentView != null)
                {
                    return true;
                }
                return this.IsHorizontalSplit;
            }
            set
            {
                if (parentView != null)
                {
                    return;
                }
                // A change rebuilds both the horizontal and vertical scroll bars, even though only
                // one flag changed.
                if (this.IsHorizontalSplit != value)
                {
                    this.IsHorizontalSplit = value;
                    ResetHorizontalScrollBars();
                    ResetVerticalScrollBars();
                }
            }
        }


        [DefaultValue(true)]
        public bool ScrollBarShowMax
        {
            get
            {
                // Like ScrollBarMaxAlign, a child view always reports true. The top-level value
                // lives in IsVerticalSplit.
                if (parentView != null) {
                    return true;
                }
                return this.IsVerticalSplit;
            }
            set 
            {
                if (parentView != null)
                {
                    return;
                }
                // Besides rebuilding both scroll bars, this change also drops both cached layout
                // engines, unlike ScrollBarMaxAlign. The next layout therefore measures against
                // the new setting.
                if (this.IsVerticalSplit != value)
                {
                    contentHorizonLayoutEngine = null;
                    contentVerticalLayoutEngine = null;
                    this.IsVerticalSplit = value;
                    ResetHorizontalScrollBars();
                    ResetVerticalScrollBars();
                }
            }
        }

        /// <summary>
        /// Gets or sets the theme applied for spread.
        /// </summary>
        public SpreadSkin Skin
        {
            get
            {
                return Skin3;
            }
            set
            {
                // Replacing the skin works in steps. The old skin loses this view's Changed
                // handler and is told it is detached. A non-null new skin that is not yet
                // initialized is initialized against this view. In every other case (a null skin,
                // or one already initialized), the control's default skin is applied. The value is
                // then pushed to every child view. Assigning null when the skin is already null
                // still reapplies the default skin.
                if (Skin3 != value)
                {
                    if (Skin3 != null)
                    {
                        Skin3.Changed -= new EventHandler(OnSkinChanged);
                        Skin3.OnDetached(this);
                    }
                    Skin3 = value;
                    // A skin that reports Inited is not initialized again. That branch falls
                    // through to ApplyDefaultSkin, just like a null skin.
                    if (Skin3 != null && !Skin3.Inited)
                    {
                        Skin3.Init(this);
                    }
                    else
                    {
                        ApplyDefaultSkin();
                    }

                    // Each child first tells its current skin that it is detached, then receives
                    // the same skin through its own Skin setter, which repeats this logic for the
                    // child's children.
                    for (int i = 0; i < childViews.Count; i++)
                    {
                        SpreadView child = GetChildSpreadView(i);
                        if (child != null)
                        {
                            if (child.Skin != null) child.Skin.OnDetached(child);
                            child.Skin = value;
                        }
                    }
                }
                else if (value == null)
                {
                    ApplyDefaultSkin();                
                }
            }
        }

        /// <summary>
        /// The method which apply the skin.
        /// </summary>
       internal void ApplyDefaultSkin()
        {
            // Does nothing unless the view belongs to a control that has a DefaultSkin. When it
            // acts, it replaces the scroll bars with new instances, clears the focus, interface
            // and selection renderers, copies the active skin's status-bar skin to the status bar,
            // and, before the owner finishes initializing, resets the sheet styles.
            if (spreadControl != null && spreadControl.DefaultSkin != null) {
                    // refresh the skin for always create new spread.
                    if (HorizontalScrollBar != null)
                    {
                        // Assigning through the HorizontalScrollBar property unhooks, removes and
                        // disposes the old bar before storing the new one. A bar is replaced only
                        // if one already exists.
                        HorizontalScrollBar = new SpreadHScrollBar();
                    }

                    if (VerticalScrollBar != null)
                    {
                        VerticalScrollBar = new SpreadVScrollBar();
                    }

                    // These renderers are set to null here, so whatever was built from the
                    // previous skin is not kept.
                    FocusRenderer = null;
                    InterfaceRenderer2 = null;
                    this.selectionRenderer = null;

                    if (spreadControl != null && spreadControl.StatusBar2 != null)
                    {
                        spreadControl.StatusBar2.Skin = spreadControl.ActiveSkin.StatusBarSkin;
                    }

                    // Styles are reset only while the owner reports it is not yet initialized. The
                    // loop returns from the whole method at the first sheet whose
                    // CanApplySpreadSkin is false, so any later sheets keep their styles.
                    if (Owner != null && !Owner.IsInitialized2)
                    {
                        foreach (SheetView sheet in Sheets)
                        {
                            if (!sheet.CanApplySpreadSkin)
                            {
                                //this sheet has its own style.
                                return;
                            }
                            sheet.ResetStyles();
                        }
                    }
            }
        }

        /// <summary>
        /// Runs when a skin raises Changed and re-initializes that skin against this view. The
        /// sender must be a SpreadSkin, or the cast throws InvalidCastException.
        /// </summary>
        private void OnSkinChanged(object sender, EventArgs e)
        {
            ((SpreadSkin)sender).Init(this);
        }

        /// <summary>
		/// Gets or sets the horizontal scroll bar.
		/// </summary>
        /// <remarks>You can customize the horizontal scroll bar. Refer to <see cref="SpreadHScrollBar"/>.</remarks>
		public SpreadHScrollBar HorizontalScrollBar 
		{
            get 
            {
                // Only slot 0 of the horizontal scroll-bar array is exposed. The getter returns
                // null when the array is null or empty.
                if (horizontalScrollBars != null && horizontalScrollBars.Length > 0) {
                    return horizontalScrollBars[0];
                }
                return null;
            }
			set 
			{
				// Assigning the bar already in slot 0 returns at once. This keeps the bar from
				// being disposed and then reused.
				if (horizontalScrollBars!=null && horizontalScrollBars.Length>0 && horizontalScrollBars[0]==value)
				{
					return;
				}

                // The old bar's Scroll handler is removed, the bar is taken out of the control's
                // Controls collection and disposed, and the new value goes into slot 0. When the
                // array is null or empty, the value is not stored, but
                // UpdateHorizontalScrollBars(true) still runs.
                if (horizontalScrollBars != null && horizontalScrollBars.Length > 0)
                {
                    horizontalScrollBars[0].Scroll -= new ScrollEventHandler(HandleScrollBarScroll);
                    spreadControl.Controls.Remove(horizontalScrollBars[0]);
                    horizontalScrollBars[0].Dispose();
                    horizontalScrollBars[0] = value;
                }
                // Runs on every real assignment, so the layout of the horizontal bars is refreshed
                // after the swap.
                UpdateHorizontalScrollBars(true);
            }
		}

        /// <summary>
		/// Gets or sets the vertical scroll bar.
		/// </summary>
        /// <remarks>You can customize the vertical scroll bar. Refer to <see cref="SpreadVScrollBar"/>.</remarks>
        public SpreadVScrollBar VerticalScrollBar
		{
            get 
            {
                // Like HorizontalScrollBar, this exposes only slot 0, here of VerticalScrollBars,
                // and returns null when that array is null or empty.
                if (VerticalScrollBars != null && VerticalScrollBars.Length > 0) { 
                    return VerticalScrollBars[0];
                }
                return null;
            }
			set 
			{
                if (VerticalScrollBars != null && VerticalScrollBars.Length > 0 && VerticalScrollBars[0] == value)
				{
					return;
				}

                // Same swap as the horizontal setter, except that the handler removed is
                // HandleScrollBarScroll2. Other bars in the array (for split panes) are not
                // touched.
                if (VerticalScrollBars != null && VerticalScrollBars.Length > 0)
                {
                    VerticalScrollBars[0].Scroll -= new ScrollEventHandler(HandleScrollBarScroll2);
                    spreadControl.Controls.Remove(VerticalScrollBars[0]);
                    VerticalScrollBars[0].Dispose();
                    VerticalScrollBars[0] = value;
                }
                UpdateVerticalScrollBars(true);
			}
		}

        /// <summary>
        /// Gets or sets the location of the tab strip in relation to the horizontal scroll bar.
        /// </summary>
        [DefaultValue(TabStripPlacement.WithHorizontalScrollBar)]
        public TabStripPlacement TabStripPlacement
        {
            get
            {
                return tabStripPlacement;
            }
            set
            {
                // Placement changes relayout the whole view, because the tab strip shares space
                // with the horizontal scroll bar.
                if (tabStripPlacement != value)
                {
                    tabStripPlacement = value;
                    ResetLayout();
                }
            }
        }

	    /// <summary>
        /// Get the designer behavior.
        /// </summary>
        private DesignerBehaviors DesignBehavior
        {
            // Returns the control's DesignerBehaviors only when IsSheetViewMissing() is true, and
            // DesignerBehaviors.None otherwise. Whenever None is returned, every property below
            // that tests DesignMode falls through to its stored setting.
            get
            {
                if (IsSheetViewMissing())
                {
                    return spreadControl.DesignerBehaviors;
                }
                else
                {
                    return DesignerBehaviors.None;
                }
            }
        }

        internal ScrollBarPolicy HorizontalScrollPolicy2
        {
            get
            {
                // In designer mode the result is Always. Otherwise it returns
                // VerticalScrollPolicy.
                if ((DesignBehavior & DesignerBehaviors.DesignMode) != 0)
                {
                    return ScrollBarPolicy.Always;
                }
                else
                {
                    return VerticalScrollPolicy;
                }
            }
        }

        internal ScrollBarPolicy ScrollBarVisibility
        {
            get
            {
                // In designer mode the result is Always. Otherwise it returns
                // HorizontalScrollPolicy.
                if ((DesignBehavior & DesignerBehaviors.DesignMode) != 0)
                {
                    return ScrollBarPolicy.Always;
                }
                else
                {
                    return HorizontalScrollPolicy;
                }
            }
        }

        internal TabStripPolicy TabStripVisibility3
        {
            get
            {
                // In designer mode the tab strip is reported as Always. Otherwise the
                // TabStripVisibility value set through TabStripPolicy applies.
                if ((DesignBehavior & DesignerBehaviors.DesignMode) != 0)
                {
                    return TabStripPolicy.Always;
                }
                else
                {
                    return TabStripVisibility;
                }
            }
        }

        internal bool EffectiveAllowDragDrop
        {
            get
            {
                // In designer mode this is false. Otherwise it returns IsFormulaEditing, the
                // member that the AllowDragDrop property reads and writes.
                if ((DesignBehavior & DesignerBehaviors.DesignMode) != 0)
                {
                    return false;
                }
                else
                {
                    return IsFormulaEditing;
                }
            }
        }

        internal bool HasColumnDragFocus
        {
            get
            {
                SheetView sheet = GetSheetView();
                if (sheet == null)
                {
                    return false;
                }
                // False when there is no sheet view. Otherwise it requires IsPainting, and then
                // either the Protect legacy flag on the control or a true result from
                // IsEditAllowed for the worksheet lock value cast from 65536.
                return IsPainting && ((spreadControl.LegacyBehaviors & LegacyBehaviors.Protect) != 0 || IsEditAllowed(sheet.Worksheet, (GrapeCity.Spreadsheet.WorksheetLocks)65536));
            }
        }

        internal bool HasRightInset
        {
            get
            {
                SheetView sheet = GetSheetView();
                if (sheet == null)
                {
                    return false;
                }
                // Same shape as HasColumnDragFocus, but it requires IsLayoutPending and tests the
                // lock value cast from 32768.
                return this.IsLayoutPending && ((spreadControl.LegacyBehaviors & LegacyBehaviors.Protect) != 0 || IsEditAllowed(sheet.Worksheet, (GrapeCity.Spreadsheet.WorksheetLocks)32768));
            }
        }

        internal bool EffectiveAllowEditOverflow
        {
            get
            {
                // In designer mode this is false. Otherwise it returns IsClipboardBusy.
                if ((DesignBehavior & DesignerBehaviors.DesignMode) != 0)
                {
                    return false;
                }
                else
                {
                    return IsClipboardBusy;
                }
            }
        }

        internal bool IsInteractive
        {
            get
            {
                // In designer mode this is true. Otherwise it returns IsResizing, the member
                // behind AllowUserFormulas. HasDrawingLayer relies on this as its first test.
                if ((DesignBehavior & DesignerBehaviors.DesignMode) != 0)
                {
                    return true;
                }
                else
                {
                    return IsResizing;
                }
            }
        }

        internal bool ShowRowHeaders
        {
            get
            {
                // In designer mode this is true. Otherwise it returns IsPrinting, the member
                // behind AutoClipboard.
                if ((DesignBehavior & DesignerBehaviors.DesignMode) != 0)
                {
                    return true;
                }
                else
                {
                    return IsPrinting;
                }
            }
        }

        internal bool UndoEnabled
        {
            get
            {
                // In designer mode this is true. Otherwise it returns IsHeaderHidden.
                if ((DesignBehavior & DesignerBehaviors.DesignMode) != 0)
                {
                    return true;
                }
                else
                {
                    return IsHeaderHidden;
                }
            }
        }

        internal bool EffectiveAllowRowResize
        {
            get
            {
                // In designer mode this is true. Otherwise it returns IsRecalculating.
                if ((DesignBehavior & DesignerBehaviors.DesignMode) != 0)
                {
                    return true;
                }
                else
                {
                    return IsRecalculating;
                }
            }
        }

        internal bool EffectiveAllowSheetTabEdit
        {
            get
            {
                // In designer mode this is false. Otherwise it returns autoScrollEnabled.
                if ((DesignBehavior & DesignerBehaviors.DesignMode) != 0)
                {
                    return false;
                }
                else
                {
                    return autoScrollEnabled;
                }
            }
        }

        internal SelectionBlockOptions SelectionBlockFlags
        {
            get
            {
                // In designer mode every block kind (cells, rows, columns and the whole sheet) can
                // be selected. Otherwise the stored SelectionBlockMode applies.
                if ((DesignBehavior & DesignerBehaviors.DesignMode) != 0)
                {
                    return SelectionBlockOptions.Cells | SelectionBlockOptions.Rows | SelectionBlockOptions.Columns | SelectionBlockOptions.Sheet;
                }
                else
                {
                    return SelectionBlockMode;
                }
            }
        }


        /// <summary>
        /// Gets or sets a value specifying when the tab strip will appear.
        /// </summary>
        [DefaultValue(TabStripPolicy.AsNeeded)]
        public TabStripPolicy TabStripPolicy
        {
            get
            {
                return this.TabStripVisibility;
            }
            set
            {
                // The value is stored in TabStripVisibility. The workbook's sheet tabs are shown
                // for every policy except Never. Without a control or workbook, the value is only
                // stored, with no relayout.
                if (TabStripVisibility != value)
                {
                    TabStripVisibility = value;
                    if (spreadControl != null && spreadControl.Workbook != null)
                    {
                        spreadControl.Workbook.SetSheetTabVisible(!(value == FarPoint.Win.Spread.TabStripPolicy.Never));
                        ResetLayout();
                    }
                }
            }
        }
        
        /// <summary>
        /// Gets or sets the location of the horizontal scroll bar in the spreadsheet. 
        /// </summary>
        [DefaultValue(0.5)]
        [FpDescription("SpreadView.TabStripRatio")]
        public double TabStripRatio
        {
            get
            {
                // With no control attached, the locally stored ratio is returned. Once attached,
                // the workbook's SheetTabRatio is the source of truth.
                if (spreadControl == null)
                {
                    return this.tabStripRatio;
                }
                return ((GrapeCity.Spreadsheet.Workbook)spreadControl.Workbook).SheetTabRatio;
            }
            set
            {
                // Values outside 0 to 1 inclusive are ignored without an error. For example, 1.2
                // leaves the ratio unchanged, while 0.3 is written both locally and to the
                // workbook. The comparison uses the getter, so with a control attached it checks
                // against the workbook's value.
                if (TabStripRatio != value && 0 <= value && value <= 1)
                {
                    // The local field is updated even when a control is attached, so it still
                    // holds the ratio if the view is later used without one.
                    this.tabStripRatio = value;
                    if (spreadControl != null)
                    {
                        ((GrapeCity.Spreadsheet.Workbook)spreadControl.Workbook).SheetTabRatio = value;
                    }
                    ResetLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the policy used to determine whether a split box appears in the horizontal scroll bar.
        /// </summary>
        [DefaultValue(SplitBoxPolicy.Always)]
        public SplitBoxPolicy ColumnSplitBoxPolicy
        {
            get
            {
                return LeftSplitBoxPolicy;
            }
            set
            {
                // The column split-box policy is stored in LeftSplitBoxPolicy. A change relayouts
                // the view so the box is shown or hidden.
                if (LeftSplitBoxPolicy != value)
                {
                    LeftSplitBoxPolicy = value;
                    ResetLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating where to align the split box relative to the horizontal scroll bar.
        /// </summary>
        [DefaultValue(SplitBoxAlignment.Leading)]
        public SplitBoxAlignment ColumnSplitBoxAlignment
        {
            get
            {
                return LeftSplitBoxAlignment;
            }
            set
            {
                // The column split-box alignment is stored in LeftSplitBoxAlignment and relayouts
                // the view on change.
                if (LeftSplitBoxAlignment != value)
                {
                    LeftSplitBoxAlignment = value;
                    ResetLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the policy used to determine whether a split box appears in the vertical scroll bar.
        /// </summary>
        [DefaultValue(SplitBoxPolicy.Always)]
        public SplitBoxPolicy RowSplitBoxPolicy
        {
            get
            {
                return RightSplitBoxPolicy;
            }
            set
            {
                // The row split-box policy is stored in RightSplitBoxPolicy and relayouts the view
                // on change.
                if (RightSplitBoxPolicy != value)
                {
                    RightSplitBoxPolicy = value;
                    ResetLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating where to align the split box relative to the vertical scroll bar.
        /// </summary>
        [DefaultValue(SplitBoxAlignment.Leading)]
        public SplitBoxAlignment RowSplitBoxAlignment
        {
            get
            {
                return RightSplitBoxAlignment;
            }
            set
            {
                // The row split-box alignment is stored in RightSplitBoxAlignment and relayouts
                // the view on change.
                if (RightSplitBoxAlignment != value)
                {
                    RightSplitBoxAlignment = value;
                    ResetLayout();
                }
            }
        }
        
		/// <summary>
		/// Gets the ActionMap.
		/// </summary>
		/// <seealso cref="SetActionMap"/>
		public virtual ActionMap GetActionMap()
		{
			// Returns the same ActionBindings instance that SetActionMap stores, so changes made
			// to the returned map act on this view.
			return ActionBindings;
		}

		/// <summary>
		/// Sets the ActionMap.
		/// </summary>
		/// <param name="value">The ActionMap.</param>
        public virtual void SetActionMap(ActionMap value)
        {
            // Stores the reference as given, without copying or a null check.
            ActionBindings = value;
        }

        /// <summary>
        /// Acts as a mapping of user definable cursor index to cursor object.
        /// Gets a specific type of mouse cursor.
        /// </summary>
        /// <param name="index">The <see cref="CursorType"/> type of the mouse cursor.</param>
        public Cursor GetCursor(CursorType index)
        {
            // Each CursorType maps to its own member. There are three exceptions. ColumnHeader,
            // ColumnFooter and RowHeader fall back to a second source when their own member is
            // null. FilterBar and FilterBarHeader read the same member, so setting either one
            // changes both. Any value without a case returns the standard arrow cursor.
            switch (index)
            {
                case CursorType.Normal:
                    return cursorNormal ;

                case CursorType.RowResize:
                    return SplitCursor;

                case CursorType.ColumnResize:
                    return expandCursor;

                case CursorType.LockedCell:
                    return cursorLockedCell;

                case CursorType.ColumnHeader:
                    // A null originalCursor means no override was set, so the cursor of
                    // spvCursorHeader is used. Passing null to SetCursor for ColumnHeader brings
                    // that fallback back.
                    return originalCursor ?? spvCursorHeader.Cursor;

                case CursorType.FilterBar:
                    return arrowCursor;
                
                case CursorType.FilterBarHeader:
                    return arrowCursor;

                case CursorType.ColumnFooter:
                    // A null PreviousCursor falls back to the cursor of spvCursorColFooter.
                    return PreviousCursor ?? spvCursorColFooter.Cursor;

                case CursorType.FooterCorner:
                    return defaultCursor;

                case CursorType.RowHeader:
                    // A null spvCursorRowHeader falls back to the cursor of
                    // spvCursorRowHeaderLocal2.
                    return this.spvCursorRowHeader ?? spvCursorRowHeaderLocal2.Cursor;

                case CursorType.DragDropArea:
                    return customDragCursor;

                case CursorType.Corner:
                    return cursorCorner;

                case CursorType.TabStrip:
                    return BaseCursor;

                case CursorType.DragFill:
                    return DefaultCursor;

                case CursorType.DragFillSeries:
                    return AlternateCursor;

                case CursorType.RowColumnSplitBar:
                    return this.cursorRowColSplitBar;

                case CursorType.RowSplitBar:
                    return cursorRowSplitBar;

                case CursorType.ColumnSplitBar:
                    return cursorColSplitBar;

                case CursorType.RowSplitBox:
                    return cursorRowSplitBox;

                case CursorType.ColumnSplitBox:
                    return cursorColSplitBox;

                case CursorType.TabStripSplitBox:
                    return cursorTabStripSplitBox;
                
                case CursorType.RangeGroup:
                    return cursorRangeGroup;

                case CursorType.TitleBar:
                    return cursorTitleBar;
              
                case CursorType.GrayArea:
                    return defaultCursor2;

                case CursorType.ColumnOutResize:
                    return cursorColOutResize;

                case CursorType.RowOutResize:
                    return cursorRowOutResize;
                case CursorType.Duplicate:
                    return cursorDuplicateDrawItem;
                case CursorType.Move:
                    return cursorMoveDrawItem;
                case CursorType.Moving:
                    return cursorMovingDrawItem;
                case CursorType.Rotate:
                    return cursorRotateDrawItem;
                case CursorType.Rotating:
                    return cursorRotatingDrawItem;
                case CursorType.AdjustmentArrow:
                    return cursorAdjustmentArrow;
                case CursorType.Unavailable:
                    return cursorUnavailableDrawItem;
                case CursorType.ShapeNodeAdd:
                    return cursorNodeAdd;
                case CursorType.ShapeNodeDelete:
                    return cursorNodeDel;
                case CursorType.ShapeNodeMove:
                    return cursorNodeMove;
                case CursorType.ShapeStartAdding:
                    return cursorStartAdding;
                case CursorType.ShapeFreeform:
                    return cursorFreeform;
                case CursorType.ShapeScribble:
                    return cursorScribble;

                case CursorType.CropPictureTopLeft:
                    return fillDisabledCursor;
                case CursorType.CropPictureTop:
                    return resizeCursor;
                case CursorType.CropPictureTopRight:
                    return cursorCropTopRight;
                case CursorType.CropPictureRight:
                    return cursorCropRight;
                case CursorType.CropPictureBottomRight:
                    return cursorCropBottomRight;
                case CursorType.CropPictureBottom:
                    return cursorCropBottom;
                case CursorType.CropPictureBottomLeft:
                    return fillCursor;
                case CursorType.CropPictureLeft:
                    return BorderFlags;

                case CursorType.ColorPicker:
                    return cursorColorPicker;
                default:
                    return System.Windows.Forms.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Acts as a mapping of user definable cursor index to cursor object.
        /// set a cursor of a specific type <see cref="CursorType"/> with a given cursor.
        /// </summary>
        /// <param name="index">Sets a cursor of a certain <see cref="CursorType"/> type.</param>
        /// <param name="cursor">The cursor to set.</param>
        public void SetCursor(CursorType index, Cursor cursor)
        {
            // Write-side twin of GetCursor. Each case stores the cursor in the member that
            // GetCursor reads for the same CursorType. Values without a case are ignored, and null
            // is stored like any other cursor.
            switch (index)
            {
                case CursorType.Normal:
                    cursorNormal = cursor;
                    break;

                case CursorType.RowResize:
                    SplitCursor = cursor;
                    break;

                case CursorType.ColumnResize:
                    expandCursor = cursor;
                    break;

                case CursorType.LockedCell:
                    cursorLockedCell = cursor;
                    break;

                case CursorType.ColumnHeader:
                    // Storing null here makes GetCursor return the spvCursorHeader fallback again.
                    originalCursor = cursor;
                    break;

                case CursorType.FilterBar:
                    // FilterBar and FilterBarHeader share arrowCursor, so the last one set applies
                    // to both.
                    arrowCursor = cursor;
                    break;

                case CursorType.FilterBarHeader:
                    arrowCursor = cursor;
                    break;

                case CursorType.ColumnFooter:
                    PreviousCursor = cursor;
                    break;

                case CursorType.FooterCorner:
                    defaultCursor = cursor;
                    break;

                case CursorType.RowHeader:
                    this.spvCursorRowHeader = cursor;
                    break;

                case CursorType.DragDropArea:
                    customDragCursor = cursor;
                    break;

                case CursorType.Corner:
                    cursorCorner = cursor;
                    break;

                case CursorType.TabStrip:
                    BaseCursor = cursor;
                    break;

                case CursorType.DragFill:
                    DefaultCursor = cursor;
                    break;

                case CursorType.DragFillSeries:
                    AlternateCursor = cursor;
                    break;

                case CursorType.RowColumnSplitBar:
                    this.cursorRowColSplitBar = cursor;
                    break;

                case CursorType.RowSplitBar:
                    cursorRowSplitBar = cursor;
                    break;

                case CursorType.ColumnSplitBar:
                    cursorColSplitBar = cursor;
                    break;

                case CursorType.RowSplitBox:
                    cursorRowSplitBox = cursor;
                    break;

                case CursorType.ColumnSplitBox:
                    cursorColSplitBox = cursor;
                    break;

                case CursorType.TabStripSplitBox:
                    cursorTabStripSplitBox = cursor;
                    break;

                case CursorType.RangeGroup:
                    cursorRangeGroup = cursor;
                    break;

                case CursorType.TitleBar:
                    cursorTitleBar = cursor;
                    break;

                case CursorType.GrayArea:
                    defaultCursor2 = cursor;
                    break;

                case CursorType.ColumnOutResize:
                    cursorColOutResize = cursor;
                    break;

                case CursorType.RowOutResize:
                    cursorRowOutResize = cursor;
                    break;

                case CursorType.Duplicate:
                    cursorDuplicateDrawItem = cursor;
                    break;
                case CursorType.Move:
                    cursorMoveDrawItem = cursor;
                    break;
                case CursorType.Moving:
                    cursorMovingDrawItem = cursor;
                    break;
                case CursorType.Rotate:
                    cursorRotateDrawItem = cursor;
                    break;
                case CursorType.Rotating:
                    cursorRotatingDrawItem = cursor;
                    break;
                case CursorType.AdjustmentArrow:
                    cursorAdjustmentArrow = cursor;
                    break;
                case CursorType.Unavailable:
                    cursorUnavailableDrawItem = cursor;
                    break;
                case CursorType.ShapeNodeAdd:
                    cursorNodeAdd = cursor;
                    break;
                case CursorType.ShapeNodeDelete:
                    cursorNodeDel = cursor;
                    break;
                case CursorType.ShapeNodeMove:
                    cursorNodeMove = cursor;
                    break;
                case CursorType.ShapeStartAdding:
                    cursorStartAdding = cursor;
                    break;
                case CursorType.ShapeScribble:
                    cursorScribble = cursor;
                    break;
                case CursorType.ShapeFreeform:
                    cursorFreeform = cursor;
                    break;

                case CursorType.CropPictureTopLeft:
                    fillDisabledCursor = cursor;
                    break;
                case CursorType.CropPictureTop:
                    resizeCursor = cursor;
                    break;
                case CursorType.CropPictureTopRight:
                    cursorCropTopRight = cursor;
                    break;
                case CursorType.CropPictureRight:
                    cursorCropRight = cursor;
                    break;
                case CursorType.CropPictureBottomRight:
                    cursorCropBottomRight = cursor;
                    break;
                case CursorType.CropPictureBottom:
                    cursorCropBottom = cursor;
                    break;
                case CursorType.CropPictureBottomLeft:
                    fillCursor = cursor;
                    break;
                case CursorType.CropPictureLeft:
                    BorderFlags = cursor;
                    break;

                case CursorType.ColorPicker:
                    cursorColorPicker = cursor;
                    break;
               
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to suspend animations.
        /// </summary>
        [DefaultValue(false)]
        public bool SuspendAnimations
        {
            get
            {
                return IsDragFillActive;
            }
            set
            {
                // The flag is stored in IsDragFillActive. Turning it on stops the paint timer.
                // Turning it off restarts the timer only when the focus renderer is an animated
                // one, because no other renderer needs repeated repaints. Assigning the current
                // value does nothing.
                if (IsDragFillActive != value)
                {
                    IsDragFillActive = value;
                    if (value == true)
                    {
                        StopPaintTimer();
                    }
                    else if (value == false)
                    {
                        if (FocusRenderer is IAnimatedFocusIndicatorRenderer)
                        {
                            StartPaintTimer();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that determines whether cell content can overflow when the cell is locked.
        /// </summary>
        [DefaultValue(false)]
        public bool AllowCellOverflow
        {
            get
            {
                // With a control attached, the value is the inverse of the workbook's
                // CompatibleFeatures.CellOverflow flag. Without a control, it comes from
                // IsInitialized, which SetAllowCellOverflow also writes.
                if (spreadControl != null)
                {
                    return !((GrapeCity.Spreadsheet.Workbook)spreadControl.Workbook).CompatibleFeatures.CellOverflow;
                }

                return this.IsInitialized;
            }
            set
            {
                // After the value is written, sheet calculations are refreshed (only with a
                // control attached) and the span cache is reset. This runs on every assignment,
                // changed or not.
                SetAllowCellOverflow(value);
                if (spreadControl != null)
                {
                    spreadControl.RefreshSheetCalculations();
                }
                ResetSpanCache();
            }
        }

        /// <summary>
        /// Keeps both stores in step. True is saved locally and written as CellOverflow = false to
        /// the workbook, and false the other way round.
        /// </summary>
        private void SetAllowCellOverflow(bool value)
        {
            this.IsInitialized = value;
            if (spreadControl != null)
            {
                ((GrapeCity.Spreadsheet.Workbook)spreadControl.Workbook).CompatibleFeatures.CellOverflow = !value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the cell display can expand to overlap the adjacent cell during cell editing.
        /// </summary>
        /// <example>
        /// [C#]
        /// <code>
        /// RalraNo1.AllowEditOverflow = false;
        /// </code>
        /// </example>
        [DefaultValue(false)]
        public bool AllowEditOverflow
        {
            get
            {
                // The value is stored in IsCellEditing. Nothing is invalidated when it changes.
                return IsCellEditing;
            }
            set
            {
                IsCellEditing = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether drag-and-drop can be used to move and copy a range of 
        /// cells from one location to another.
        /// </summary>
        /// <example>
        /// [C#]
        /// <code>
        /// RalraNo1.AllowDragDrop = false;
        /// </code>
        /// </example>
        [DefaultValue(false)]
        public bool AllowDragDrop
        {
            get
            {
                // The value is stored in IsFormulaEditing, which EffectiveAllowDragDrop returns
                // outside designer mode.
                return this.IsFormulaEditing;
            }
            set
            {
                this.IsFormulaEditing = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether cells that have errors are marked with a triangle in the upper right corner of the cell.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowCellErrors
        {
            get
            {
                return AllowRowDrag;
            }
            set
            {
                // The value is stored in AllowRowDrag. A change repaints the view so the error
                // markers appear or disappear.
                if (AllowRowDrag != value)
                {
                    AllowRowDrag = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether rows that contain cells that have errors are marked with 
        /// a down-pointing triangle in the row header to the left and above the cell with the error.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowRowErrors
        {
            get
            {
                return AllowColumnDrag;
            }
            set
            {
                // The value is stored in AllowColumnDrag, and the view is repainted on change.
                if (AllowColumnDrag != value)
                {
                    AllowColumnDrag = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating how the spread scales the control and content if the X and Y scales of the container change. 
        /// </summary>
        /// <example>
        /// [C#]
        /// This example sets the scale mode to be based on the scale of the spreadsheet, but without giving local row heights priority.
        /// <code>
        /// RalraNo1.SpreadScaleMode = ScaleMode.SpreadBasedPriorityToDefault;
        /// </code>
        /// </example>
        [DefaultValue(ScaleMode.None)]
        [FpDescription("RalraNo.SpreadScaleMode")]
        public ScaleMode SpreadScaleMode
        {
            get
            {
                return scaleMode;
            }
            // Only the mode is stored. Nothing is relaid out or repainted here.
            set
            {
                scaleMode = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="IErrorIconRenderer"/>.
        /// </summary>
        [Browsable(false)]
        public IErrorIconRenderer ErrorIconRenderer
        {
            get
            {
                return ErrorIconRenderer2;
            }
            set
            {
                // A null renderer is ignored, so once a renderer is set it cannot be cleared
                // through this property.
                if (value != null)
                {
                    ErrorIconRenderer2 = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether cells that have data entered in them can be selected and copied 
        /// to the adjacent cells by dragging the handle in the corner of the cell range.
        /// </summary>
        /// <remarks>
        /// <para>To use <see cref="AllowDragFill"/>:
        /// Enable <see cref="FarPoint.Win.Spread.InputMap.ExtendSelectionDown"/> and
        /// <see cref="FarPoint.Win.Spread.InputMap.ExtendSelectionRight"/> action.</para>
        /// 
        /// <para>To extend a cell range, use CTRL+SHIFT+ARROW, then use
        /// CTRL+D or CTRL+R to copy the previously selected cells down or right.</para>
        /// </remarks>
        /// <example>
        /// [C#]
        /// <code>
        ///RalraNo1.AllowDragFill = true;
        /// RalraNo1.InputMap.Get(InputMapMode.WhenFocused).Put(new Keystroke(Keys.Down, Keys.Shift | Keys.Control), SpreadActions.ExtendSelectionDown);
        /// RalraNo1.InputMap.Get(InputMapMode.WhenFocused).Put(new Keystroke(Keys.Right, Keys.Shift | Keys.Control), SpreadActions.ExtendSelectionRight);
        /// RalraNo1.InputMap.Put(new Keystroke(Keys.D, Keys.Control), SpreadActions.ExtendSelectionDown);
        /// RalraNo1.InputMap.Put(new Keystroke(Keys.R, Keys.Control), SpreadActions.ExtendSelectionRight);
        /// </code>
        /// </example>
        /// <seealso cref="InputMap"/>
        /// <seealso cref="InputMapMode"/>
        /// <seealso cref="AllowDragDrop"/>
        /// <seealso cref="RangeDragFillMode"/>
        [DefaultValue(false)]
        public bool AllowDragFill
        {
            get
            {
                return this.IsSelectingCells;
            }
            set
            {
                // The value is stored in IsSelectingCells, and BeginDragFill(false, true) is
                // called on every assignment, even when the value has not changed.
                this.IsSelectingCells = value;
                this.BeginDragFill(false, true);
            }
        }

        internal bool AllowEdits
        {
            get
            {
                // Without designer-mode behavior on the control, this follows AllowDragFill
                // (IsSelectingCells). With it, the AllowDragFill designer flag decides instead.
                if (!spreadControl.HasDesignModeBehavior)
                    return this.IsSelectingCells;
                else
                    return ((DesignBehavior & DesignerBehaviors.AllowDragFill) != 0);
            }
        }

        /// <summary>
        /// Gets or sets a value that determines the method for filling a range by dragging the fill handle.
        /// </summary>
        /// <remarks>
        /// <para>If the text and Number or Month and Day are tied between cells, the automatic fill uses the first cell.</para>
        /// </remarks>
        /// <example>
        /// [C#]
        /// <code>
        /// RalraNo1.ActiveSheet.SetValue(0, 0, "Text1", false);
        /// RalraNo1.ActiveSheet.SetValue(1, 0, "Text2", false);
        /// RalraNo1.ActiveSheet.RowCount = 20;
        /// RalraNo1.AllowDragFill = true;
        /// RalraNo1.RangeDragFillMode = DragFillMode.SmartFill;    
        /// </code>
        /// </example>
        [DefaultValue(DragFillMode.ControlCopy)]
        public DragFillMode RangeDragFillMode
        {
            get
            {
                return this.DragFillMode;
            }
            set
            {
                // The mode is stored in DragFillMode. Assigning the same value does nothing.
                if (this.DragFillMode != value)
                {
                    this.DragFillMode = value;                    
                }
            }
        }
	
        /// <summary>
        /// Gets or sets a value indicating whether the control automatically evaluates user-defined formulas.
        /// </summary>
        /// <example>
        /// [C#]
        /// <code>
        /// RalraNo1.AllowUserFormula = true;
        /// </code>
        /// </example>
        [DefaultValue(false)]
        public bool AllowUserFormulas
        {
            get
            {
                return IsResizing;
            }
            // The value is stored in IsResizing, which IsInteractive also returns outside designer
            // mode.
            set
            {
                IsResizing = value;
            }
        }

        private bool HasDrawingLayer
        {
            get
            {
                // Checked in order: an interactive view always has the layer. Otherwise, while a
                // modeless form is showing, the active cell editor must exist and report errors.
                // In every other case it depends on whether the formula text box exists and allows
                // user formulas.
                if (IsInteractive == true)
                {
                    return true;
                }
                else if (IsModelessFormShowing)
                {
                    IFormulaEditor2 editor = ActiveCellEditor;
                    return editor != null && editor.HasErrors;
                }
                else
                {
                    return formulaTextBox != null && formulaTextBox.IsAllowUserFormula;
                }
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether the Copy, Cut, Paste, and Delete key operations can be used 
        /// to edit the Spread from within a cell.
        /// </summary>
        [DefaultValue(true)]
        public bool AutoClipboard
		{
            get 
            {
                return IsPrinting; 
            }
            set
            {
                // The value is stored in IsPrinting. It is then copied to the cell editor and the
                // filter-bar control, but only when they are SuperEditBase instances, so their
                // clipboard keys follow this setting. Other editor types are left unchanged.
                this.IsPrinting = value;
                if (this.editorControl != null && this.editorControl is SuperEditBase)
                {
                    ((SuperEditBase)this.editorControl).AllowClipboardKeys = this.IsPrinting;
                }
                if (this.filterBarControl != null && this.filterBarControl is SuperEditBase)
                {
                    ((SuperEditBase)this.filterBarControl).AllowClipboardKeys = this.IsPrinting;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that determines the mode in which borders between cells are drawn.
        /// </summary>
        [DefaultValue(BorderCollapse.Separate)]
        [FpDescription("SpreadView.BorderCollapse")]
        public BorderCollapse BorderCollapse
        {
            get
            {
                return borderCollapseMode;
            }
            set
            {
                // Changing how borders collapse only needs a repaint, not a relayout.
                if (borderCollapseMode != value)
                {
                    borderCollapseMode = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that determines the style of the scroll bar.
        /// </summary>
        [DefaultValue(VisualStyles.Auto)]
        [FpDescription("RalraNo.VisualStyles")]
        public VisualStyles VisualStyles
        {
            get
            {
                return defaultVisualStyles;
            }
            set
            {
                // A style change repaints the view and rebuilds both scroll bars so they draw in
                // the new style.
                if (defaultVisualStyles != value)
                {
                    defaultVisualStyles = value;
                    Invalidate();
                    ResetHorizontalScrollBars();
                    ResetVerticalScrollBars();
                }
            }
        }


        /// <summary>
        /// Gets or sets a value specifying when a button is drawn on the cells.
        /// </summary>
        /// <example>
        /// [C#]
        /// <code>
        /// RalraNo1.ButtonDrawMode = ButtonDrawModes.CellEnter;
        /// </code>
        /// </example>
        [DefaultValue(ButtonDrawModes.Always)]
        [FpDescription("RalraNo.ButtonDrawMode")]
        public ButtonDrawModes ButtonDrawMode
        {
            get
            {
                return this.ButtonDrawMode2;
            }
            set
            {
                // The value is stored in ButtonDrawMode2, and the view is repainted on change.
                if (this.ButtonDrawMode2 != value)
                {
                    this.ButtonDrawMode2 = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether to use the the note indicator on the cells.
        /// </summary>
        [DefaultValue(true)]
        public bool CellNoteIndicatorVisible
        {
            get
            {
                return IsMouseCaptured;
            }
            set
            {
                // The value is stored in IsMouseCaptured, and the view is repainted on change.
                if (IsMouseCaptured != value)
                {
                    IsMouseCaptured = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether or not the cells will use auto-float-cell behavior, by default false.
        /// When AutoCellFloat is true, the cell that contains text less than or equal to the default size
        /// of the cell is ignored and the text may overlap with other cells.
        /// </summary>
        [DefaultValue(false)]
        public bool AllowCellContentFloat
        {
            get
            {
                return IsAnimating;
            }
            set
            {
                // The value is stored in IsAnimating, and the view is repainted on change.
                if (value != IsAnimating)
                {
                    IsAnimating = value;
                    Invalidate();
                }
            }
        }

        internal TitleInfo TitleInfo
        {
            get
            {
                // Created on first read, so the getter never returns null. Setting null followed
                // by a read gives a new, empty TitleInfo.
                if (titleInfo == null)
                {
                    titleInfo = new TitleInfo();
                }
                return titleInfo;
            }
            set
            {
                if (value != titleInfo)
                {
                    titleInfo = value;
                    // Removing the handler before adding it means a TitleInfo that is assigned
                    // again ends up subscribed once, not twice.
                    if (titleInfo != null)
                    {
                        titleInfo.Changed -= new PropertyChangeHandler(OnSheetPropertyChanged);
                        titleInfo.Changed += new PropertyChangeHandler(OnSheetPropertyChanged);
                    }
                    // The property-changed notification is raised for any new value, including
                    // null.
                    OnSheetPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("TitleInfo"));
                }
            }
        }


        private bool SubTitleVisible
        {
            get
            {
                // Reads the TitleInfo of the current sheet, not this view's own TitleInfo. It is
                // false when there is no sheet view.
                SheetView sheet = GetSheetView();
                if (sheet == null)
                {
                    return false;
                }
                return sheet.TitleInfo.Visible;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether an tab insert button is displayed in the tab strip.
        /// </summary>

        [DefaultValue(false)]
        public bool TabStripInsertTab
        {
            get
            {
                return IsScrolling;
            }
            set
            {
                // The value is stored in IsScrolling. A change notifies listeners through
                // NotifyLeftTabChanged.
                if (IsScrolling != value)
                {
                    IsScrolling = value;
                    NotifyLeftTabChanged();
                }
            }
        }

        internal void SetTabStripInsertTabImage(Image i)
        {
            // A metafile is turned into a bitmap before it is stored. Any other image, or null, is
            // stored as given. The change event is raised either way.
            if (i is Metafile)
            {
                i = ButtonCellType.CopyMetafileToBitmap(i);
            }
            backgroundImage2 = i;
            OnTabStripInsertTabImageChanged();
        }

        /// <summary>
        /// Gets or sets the image used to insert a tab.
        /// </summary>
        [FpDescription("RalraNo.TabStripInsertTabImage")]
        public Image TabStripInsertTabImage
        {
            get
            {
                return backgroundImage2;
            }
            set
            {
                SetTabStripInsertTabImage(value);
            }

        }

        /// <summary>
        /// Gets or sets a value indicating when a <see cref="TipAppearance"/> is shown.
        /// </summary>
        public TextTipPolicy TextTipPolicy
        {
            get
            {
                return TextTipMode;
            }
            set
            {
                // Any visible tip and its timer are removed before the policy changes, so a tip
                // started under the old policy does not linger.
                HideTextTip();
                TextTipMode = value;
            }
        }

        public int TextTipDelay
        {
            get
            {
                return TipDelay;
            }
            set
            {
                // Zero and negative delays are ignored. The value later becomes a Windows Forms
                // Timer interval in milliseconds, and that interval must be positive.
                if (value > 0)
                {
                    TipDelay = value;
                }
            }
        }


        /// <summary>
        /// Gets or sets the appearance of a text tip.
        /// </summary>
        public TipAppearance TextTipAppearance
        {
            get
            {
                return this.TipStyle;
            }
            set
            {
                // Values are copied into the existing TipStyle instead of replacing it, so the
                // getter keeps returning the same object. If no font arrives with the copy,
                // Control.DefaultFont is used.
                this.TipStyle.CopyFrom(value);
                if (this.TipStyle.Font == null)
                {
                    this.TipStyle.Font = Control.DefaultFont;               
                }
            }
        }

        internal bool ShouldSerializeTextTipAppearance()
        {
            // The appearance is left out of serialization only when it matches the defaults: Info
            // background, InfoText foreground and the default control font. A null TipStyle makes
            // this return true.
            if (this.TipStyle != null
                && this.TipStyle.BackColor == System.Drawing.SystemColors.Info
                && this.TipStyle.ForeColor == System.Drawing.SystemColors.InfoText
                && Control.DefaultFont.Equals(this.TipStyle.Font))
            {
                return false;
            }

            return true;
        }

        private void OnTextTipTick(object sender, EventArgs e)
        {
            // Hides the current tip, then sends this view a left mouse-down at the current pointer
            // position. The position is first converted from screen to control client coordinates.
            HideTextTip();

            Point mousePosition = new Point(Control.MousePosition.X, Control.MousePosition.Y);
            mousePosition = spreadControl.PointToClient(mousePosition); // Convert to Client Position
            this.HandleMouseDown(new MouseEventArgs(MouseButtons.Left, 1, mousePosition.X, mousePosition.Y, 0));

        }

        /// <summary>
        /// Determines whether to start a text tip timer.
        /// </summary>
        protected void StartTipTimer()
        {
            // A timer is created only when none exists, so calling this again while one is running
            // neither restarts it nor changes its delay. The interval is read from TextTipDelay
            // when the timer is created.
            if (tipTimer == null)
            {
                tipTimer = new System.Windows.Forms.Timer();
                tipTimer.Interval = TextTipDelay;
                tipTimer.Start();
                tipTimer.Tick += new EventHandler(OnTipTimerTick);            
            }
        }

        internal void HideTextTip()
        {
            // Stops, unhooks and disposes the timer, then clears the field so the next
            // StartTipTimer creates a fresh one.
            if (tipTimer != null)
            {
                tipTimer.Stop();
                tipTimer.Tick -= new EventHandler(OnTipTimerTick);
                tipTimer.Dispose();
                tipTimer = null;
            }
            // The tip itself is hidden only while ActionButton is visible.
            if (ActionButton.Visible)
            {
                HideTip();
            }
        }



	}

}
