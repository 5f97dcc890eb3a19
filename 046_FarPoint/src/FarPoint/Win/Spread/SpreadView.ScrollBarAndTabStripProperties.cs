using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.Serialization;
using System.Windows.Forms;

using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, IPageLayoutMetrics
    {
        #region --Resize

        /// <summary>
        /// Rescales the top and left viewport offsets to a new scale factor. This only applies on
        /// an axis that is in a viewport scroll mode and has no child relations on that axis, and
        /// only when that axis's layout group was laid out at a different scale. Vertical offsets
        /// are handled first, then horizontal, each independently.
        /// </summary>
        private void RescaleViewportOffsets(float dpi)
        {
            // Views with vertical child relations are never rescaled here. Their offsets are left
            // as they are.
            if (HasVerticalChildRelations() == false)
            {
                if (this.VerticalScrollbarMode == VerticalScrollMode.Pixel ||
                    this.VerticalScrollbarMode == VerticalScrollMode.PixelEnhanced)
                {
                    // Without a vertical layout group there is no scale factor to compare against,
                    // so nothing is rescaled.
                    if (rowLayoutEngine != null)
                    {
                        float dpi2 = rowLayoutEngine.RangeHandle.ZoomFactor;
                        // If the group already uses the requested scale, skip the loop. Rescaling
                        // again would multiply by a ratio of 1, which does nothing but round.
                        if (dpi2 != dpi)
                        {
                            for (int i = 0; i < verticalScrollBars.Length; i++)
                            {
                                int topOffset = this.GetViewportTopOffset(i);
                                // Offsets of zero or less are left alone. Zero scales to zero, and
                                // only positive offsets are rescaled.
                                if (topOffset > 0)
                                {
                                    // Rescale the stored offset by the ratio of the new scale to
                                    // the one the group was laid out at. For example, an offset of
                                    // 50 laid out at 1.0 and rescaled to 1.5 becomes
                                    // Math.Round(75.0) = 75, and 33 at 1.0 rescaled to 1.25 is
                                    // 41.25, which rounds to 41. A half such as 20.5 rounds away
                                    // from zero to 21, not to the even 20.
                                    topOffset = (int)Math.Round(topOffset * dpi / dpi2, MidpointRounding.AwayFromZero);
                                    SetViewportTopOffsetInternal(i, topOffset);
                                }
                            }
                        }
                    }
                }
            }

            // The horizontal pass follows the same rules as the vertical pass above, using the
            // horizontal group, scroll bars and left offsets.
            if (HasHorizontalChildRelations() == false)
            {
                if (this.HorizontalScrollbarMode == HorizontalScrollMode.Pixel ||
                    this.HorizontalScrollbarMode == HorizontalScrollMode.PixelEnhanced)
                {
                    if (columnLayoutEngine != null)
                    {
                        float dpi2 = columnLayoutEngine.RangeHandle.ZoomFactor;
                        if (dpi2 != dpi)
                        {
                            for (int i = 0; i < this.horizontalScrollBars.Length; i++)
                            {
                                int leftOffset = this.GetViewportLeftOffset(i);
                                if (leftOffset > 0)
                                {
                                    // For example, a left offset of 120 laid out at 1.5 and
                                    // rescaled to 1.0 becomes 80. A half such as 40.5 rounds away
                                    // from zero to 41.
                                    leftOffset = (int)Math.Round(leftOffset * dpi / dpi2, MidpointRounding.AwayFromZero);
                                    SetViewportLeftOffsetInternal(i, leftOffset);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The vertical layout engine is created lazily. When it is null and a sheet view exists, a
        /// new engine is built and attached to that sheet. With no sheet view the getter returns
        /// null.
        /// </summary>
        private LayoutEngine contentVerticalLayoutEngine
        {
            get
            {
                if (rowLayoutEngine == null)
                {
                    SheetView sheetView = this.GetSheetView();
                    if (sheetView != null)
                    {
                        rowLayoutEngine = new LayoutEngine(AxisOrientation.Off, true);
                        rowLayoutEngine.Attach(sheetView);
                    }
                }
                return rowLayoutEngine;
            }

            // The old engine is detached before it is replaced, so it stops tracking its sheet.
            // Setting null discards the engine, and the next get rebuilds one from the current
            // sheet.
            set
            {
                if (rowLayoutEngine != value)
                {
                    if (rowLayoutEngine != null)
                    {
                        rowLayoutEngine.Detach();
                    }

                    rowLayoutEngine = value;
                }
            }
        }

        /// <summary>
        /// The definition of the scroll bar(s) when the control is in viewport mode.
        ///	This is only useful if you have split the spreadsheet into a vertical 
        ///	viewport and a horizontal viewport.  Scroll Bar Mode determines how the
        ///	scroll bar(s) scroll the viewports.
        /// </summary>
        /// <value>The mode of vertical scrollbar.</value>
        [System.ComponentModel.DefaultValue(VerticalScrollMode.Row)]
        internal VerticalScrollMode VerticalScrollbarMode
        {
            get
            {
                return verticalScrollMode;
            }

            set
            {
                if (this.verticalScrollMode != value)
                {
                    // Drop the cached vertical layout engine so the next access rebuilds it under
                    // the new mode.
                    this.contentVerticalLayoutEngine = null;

                    // Keep the old mode, because the restore step further down depends on whether
                    // the view is leaving a viewport mode.
                    VerticalScrollMode oldMode = this.verticalScrollMode;

                    this.verticalScrollMode = value;

                    if (value == VerticalScrollMode.Pixel ||
                        value == VerticalScrollMode.PixelEnhanced)
                    {
                        DrawingSpace.SpreadShapesContainer drawingContainer = null;
                        List<DrawingSpace.PSShape> shapes = null;

                        SheetView aSheetView = this.GetSheetView();
                        if (aSheetView != null)
                        {
                            // Entering a viewport mode with frozen trailing rows requires the
                            // shapes to be updated first. This happens only when there is an
                            // active sheet and at least one sheet exists.
                            bool frozenTrailingRow = aSheetView.FrozenTrailingRowCount > 0;
                            if (frozenTrailingRow &&
                                this.ActiveSheetIndex != -1 && this.Sheets != null && this.Sheets.Count > 0)
                            {
                                drawingContainer = aSheetView.DrawingContainer;
                                shapes = drawingContainer.GetShapes();
                                drawingContainer.RefreshShapes(shapes, false);
                                // Only the local list returned by GetShapes is cleared here, after
                                // the update call has used it.
                                shapes.Clear();
                            }
                        }
                    }

                    // Leaving a viewport mode scrolls each viewport back to its own top row, so
                    // the offset used within that row is dropped.
                    if (oldMode == VerticalScrollMode.Pixel ||
                        oldMode == VerticalScrollMode.PixelEnhanced)
                    {
                        for (int i = 0; i < verticalScrollBars.Length; i++)
                        {
                            int topRow = this.GetViewportTopRow(i);
                            this.ScrollViewport(i, topRow, 0, false, false, true);
                        }
                    }
                    else
                    {
                        // Entering a viewport mode from a non-viewport mode only needs a row
                        // layout pass when trailing rows are frozen and not stuck to the edge.
                        SheetView sv = this.GetSheetView();
                        if (sv != null && sv.FrozenTrailingRowCount > 0 &&
                            !sv.IsTrailingRowStickToEdge())
                        {
                            this.InvalidateRowLayout();
                        }
                    }

                    // The scroll bars are refreshed only after the viewport layout exists. Before
                    // that point there is nothing to refresh.
                    if (viewportLayout != null)
                    {
                        this.RefreshVerticalScrollBars();
                    }
                }
            }
        }

        /// <summary>
        /// The definition of the scroll bar(s) when the control is in viewport mode.
        ///	This is only useful if you have split the spreadsheet into a vertical 
        ///	viewport and a horizontal viewport.  Scroll Bar Mode determines how the
        ///	scroll bar(s) scroll the viewports.
        /// </summary>
        /// <value>The mode of horizontal scrollbar.</value>
        [System.ComponentModel.DefaultValue(HorizontalScrollMode.Column)]
        internal HorizontalScrollMode HorizontalScrollbarMode
        {
            get
            {
                return horizontalScrollMode;
            }

            set
            {
                if (this.horizontalScrollMode != value)
                {
                    HorizontalScrollMode oldMode = this.horizontalScrollMode;

                    this.horizontalScrollMode = value;

                    // The horizontal engine is cleared after the new mode is stored. The vertical
                    // setter does it in the opposite order, before storing the mode.
                    this.contentHorizonLayoutEngine = null;

                    if (value == HorizontalScrollMode.Pixel ||
                        value == HorizontalScrollMode.PixelEnhanced)
                    {
                        DrawingSpace.SpreadShapesContainer drawingContainer = null;
                        List<DrawingSpace.PSShape> shapes = null;

                        SheetView aSheetView = this.GetSheetView();
                        if (aSheetView != null)
                        {
                            bool frozenTrailingColumn = aSheetView.FrozenTrailingColumnCount > 0;
                            // This mirrors the vertical setter, using frozen trailing columns in
                            // place of rows.
                            if (frozenTrailingColumn && this.ActiveSheetIndex != -1 &&
                                this.Sheets != null && this.Sheets.Count > 0)
                            {
                                drawingContainer = aSheetView.DrawingContainer;
                                shapes = drawingContainer.GetShapes();
                                drawingContainer.RefreshShapes(shapes, false);
                                shapes.Clear();
                            }
                        }
                    }

                    if (oldMode == HorizontalScrollMode.Pixel ||
                        oldMode == HorizontalScrollMode.PixelEnhanced)
                    {
                        for (int i = 0; i < this.horizontalScrollBars.Length; i++)
                        {
                            int leftCol = this.GetViewportLeftColumn(i);
                            // Leaving a viewport mode resets each column viewport to its left
                            // column with a zero offset. This path calls ScrollViewportRaw,
                            // whereas the vertical setter calls ScrollViewport.
                            this.ScrollViewportRaw(i, leftCol, 0, false, false, true);
                        }
                    }
                    else
                    {
                        // Entering a viewport mode only needs a column layout pass when trailing
                        // columns are frozen and not stuck to the edge.
                        SheetView sv = this.GetSheetView();
                        if (sv != null && sv.FrozenTrailingColumnCount > 0 &&
                            !sv.IsTrailingColumnStickToEdge())
                        {
                            this.InvalidateColumnLayout();
                        }
                    }

                    if (viewportLayout != null)
                    {
                        this.RefreshHorizontalScrollBars();
                    }
                }
            }
        }

        #endregion

        #region --ScrollBar Drag

        /// <summary>
        /// Gets or sets the <see cref="T:FarPoint.Win.Spread.ScrollBarTrackPolicy"/> property.
        /// </summary>
        /// <value>A <see cref="T:FarPoint.Win.Spread.ScrollBarTrackPolicy"/> setting.</value>
        /// <remarks>The <b>ScrollBarTrackPolicy</b> property determines if scroll bar tracking occurs in horizontal, vertical or both directions.</remarks>
        /// <example>
        /// <code language="VB">RalraNo1.ScrollBarTrackPolicy = ScrollBarTrackPolicy.Horizontal
        /// </code>
        /// </example>
        [System.ComponentModel.DefaultValue(ScrollBarTrackPolicy.Off)]
        public ScrollBarTrackPolicy ScrollBarTrackPolicy
        {
            get
            {
                return trackPolicy;
            }

            set
            {
                if (this.trackPolicy != value)
                {
                    // Both layout engines are cleared so they are rebuilt under the new tracking
                    // policy.
                    this.contentHorizonLayoutEngine = null;
                    this.contentVerticalLayoutEngine = null;

                    this.trackPolicy = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="T:FarPoint.Win.Spread.ScrollTipPolicy"/> property.
        /// </summary>
        /// <value>A <see cref="T:FarPoint.Win.Spread.ScrollTipPolicy"/> setting.</value>
        /// <remarks>The <b>ScrollTipPolicy</b> property determines what scrolling tip - if any - is displayed.</remarks>
        [System.ComponentModel.DefaultValue(ScrollTipPolicy.Off)]
        public ScrollTipPolicy ScrollTipPolicy
        {
            get
            {
                return scrollTip;
            }

            set
            {
                if (this.scrollTip != value)
                {
                    this.scrollTip = value;

                    // The new policy is pushed down to every child SpreadView. Entries that are
                    // not SpreadView instances are skipped.
                    if (this.childViews != null)
                    {
                        foreach (object[] viewso in this.childViews)
                        {
                            foreach (object so in viewso)
                            {
                                if (so is SpreadView)
                                {
                                    ((SpreadView)so).ScrollTipPolicy = value;
                                }
                            }
                        }
                    }

                    // The fill renderer is reset only when the new policy includes a vertical tip.
                    if (this.scrollTip == ScrollTipPolicy.Vertical ||
                        this.scrollTip == ScrollTipPolicy.Both)
                    {
                        if (this.fillRenderer != null)
                        {
                            this.fillRenderer.SetParameters();
                        }
                    }
                }
            }
        }

        #endregion

        #region --MaxMode

        /// <summary>
        /// Gets or sets a value indicating whether the horizontal and vertical scrollbars are positioned at far right corner and at the bottom.
        /// </summary>
        /// <value>
        /// True if the scrollbar is positioned at far right corner and at the bottom; false if the scrollbar is just following the cell area.
        /// </value>
        /// <remarks>
        /// The <see cref="P:FarPoint.Win.Spread.SpreadView.ScrollBarMaxAlign"/> property is set to maximize view’s cell area.<br />
        /// By default the value is true.<br />
        /// View which has <see cref="T:FarPoint.Win.Spread.ScrollBarShowMax"/> property false will NOT be the MAX view. <br />
        /// View which is not MAX should be positined on the left side of the MAX view. <see cref="P:FarPoint.Win.Spread.SpreadView.Location"/> <br />
        /// View which has <see cref="T:FarPoint.Win.Spread.ScrollBarShowMax"/> property true will behave a master because it can be used to detect the max size and possible scroll range.<br />
        /// </remarks>
        [DefaultValue(true)]
        public bool ScrollBarMaxAlign
        {
            get
            {
                // A view with a parent always reports true here. Setting the value on such a view
                // has no effect.
                if (this.parentView2 != null)
                {
                    return true;
                }
                return this.scrollBarMaxAlign;
            }

            set
            {
                // A view with a parent ignores assignment, so a child view always follows its
                // parent.
                if (this.parentView2 != null)
                {
                    return;
                }
                if (this.scrollBarMaxAlign != value)
                {
                    this.scrollBarMaxAlign = value;

                    this.RefreshHorizontalScrollBars();
                    this.RefreshVerticalScrollBars();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the horizontal and vertical scrollbars should be allocated with the max width(height) on the right side(bottom).
        /// </summary>
        /// <value>
        ///  True if the width(height) is maxed, false if the width(height) is reduced to fit real estate of the rightmost(bottommost) scrollbar.
        /// </value>
        /// <remarks>
        /// The <see cref="P:FarPoint.Win.Spread.SpreadView.ScrollBarShowMax"/> property is set to adjust scrollbar’s size when only one scrollbar exists.<br />
        /// By default the value is true.<br />
        /// <br />
        /// </remarks>
        [DefaultValue(true)]
        public bool ScrollBarShowMax
        {
            get
            {
                // As with ScrollBarMaxAlign, a view with a parent always returns true and ignores
                // writes.
                if (this.parentView2 != null)
                {
                    return true;
                }
                return this.clampToColumnCount;
            }

            set
            {
                if (this.parentView2 != null)
                {
                    return;
                }
                if (this.clampToColumnCount != value)
                {
                    // The layout engines are dropped before the new value is stored and the scroll
                    // bars are refreshed, so the refresh rebuilds the engines with the new value.
                    this.contentHorizonLayoutEngine = null;
                    this.contentVerticalLayoutEngine = null;

                    this.clampToColumnCount = value;

                    this.RefreshHorizontalScrollBars();
                    this.RefreshVerticalScrollBars();
                }
            }
        }

        #endregion

        #region --SpreadSkin

        /// <summary>
        /// Gets or sets the skin.
        /// </summary>
        /// <value>
        /// A SpreadSkin to be used as the layout and style defaults for this instance.
        /// </value>
        public SpreadSkin Skin
        {
            get
            {
                return skin;
            }
            set
            {
                // Assigning the skin that is already set does nothing, except that assigning null
                // again still resets the skin controls.
                if (skin != value)
                {
                    // Unhook from the old skin before switching, so a later change to that skin
                    // cannot reapply itself to this view.
                    if (skin != null)
                    {
                        // disconnect from old skin
                        skin.Changed -= new System.EventHandler(OnSkinChanged);
                        skin.RemoveView(this);
                    }

                    skin = value;

                    // A default skin, or null, is not applied. Instead the controls are reset to
                    // their plain state.
                    if (skin != null && !skin.IsDefaultSpreadSkin)
                    {
                        skin.ApplyToView(this);
                    }
                    else
                    {
                        ResetSkinControls();
                    }

                    // The same skin is propagated to each child view. Each child first unregisters
                    // from its own current skin, then goes through this same setter.
                    for (int i = 0; i < childViews.Count; i++)
                    {
                        SpreadView tempView = GetParentViewAt(i);
                        if (tempView != null)
                        {
                            if (tempView.Skin != null)
                            {
                                tempView.Skin.RemoveView(tempView);
                            }
                            tempView.Skin = value;
                        }
                    }
                }
                else
                {
                    if (value == null)
                    {
                        // The skin in this class was already null, but there might be a skin
                        // object that has been applied to sheets.  Since a skin was explicitly 
                        // set here, ensure that the sheets all have their skins cleared.
                        ResetSkinControls();
                    }
                }
            }
        }
        /// <summary>
        /// Restores the scroll bars, renderers and status bar skin to their unskinned defaults.
        /// This runs only when the control has a default skin.
        /// </summary>
        internal void ResetSkinControls()
        {
            if (spreadControl != null && spreadControl.DefaultSkin != null)
            {
                // A scroll bar is replaced only where one already exists. The setter disposes the
                // old bar.
                if (HorizontalScrollBar != null)
                {
                    HorizontalScrollBar = new SpreadHScrollBar();
                }
                if (VerticalScrollBar != null)
                {
                    VerticalScrollBar = new SpreadVScrollBar();
                }
                this.FocusRenderer = null;
                interfaceRenderer = null;
                selectionRenderer = null;
                if (spreadControl != null && spreadControl.StatusBar2 != null)
                {
                    spreadControl.StatusBar2.Skin = spreadControl.ActiveSkin.StatusBarSkin;
                }

                // Sheet styles are reset only while the owner is not yet initialized. At the first
                // sheet that cannot take a spread skin the loop stops, and later sheets keep their
                // styles.
                if (this.Owner != null && this.Owner.IsInitialized == false)
                {
                    foreach (SheetView sheet in Sheets)
                    {
                        if (sheet.CanApplySpreadSkin == false)
                        {
                            return;
                        }
                        sheet.ResetStyles();
                    }
                }
            }
        }

        #endregion

        #region --ScrollBar Event Handling

        private void OnSkinChanged(object sender, EventArgs e)
        {
            ((SpreadSkin)sender).ApplyToView(this);
        }

        /// <summary>
        /// Gets or sets the horizontal scroll bar.
        /// </summary>
        /// <value>The horizontal scroll bar.</value>
        public SpreadHScrollBar HorizontalScrollBar
        {
            get
            {
                if (horizontalScrollBars != null && horizontalScrollBars.Length > 0)
                {
                    return horizontalScrollBars[0];
                }
                return null;
            }
            set
            {
                // Assigning the current bar does nothing, so it is not disposed by mistake.
                if (horizontalScrollBars != null && horizontalScrollBars.Length > 0 && horizontalScrollBars[0] == value)
                {
                    return;
                }
                // The old bar is unhooked from scrolling, removed from the control and disposed
                // before the new one takes slot 0. The view owns the bar from then on.
                if (horizontalScrollBars != null && horizontalScrollBars.Length > 0)
                {
                    horizontalScrollBars[0].Scroll -= new System.Windows.Forms.ScrollEventHandler(OnScrollBarScroll);
                    spreadControl.Controls.Remove(horizontalScrollBars[0]);
                    horizontalScrollBars[0].Dispose();
                    horizontalScrollBars[0] = value;
                }
                // This runs even when no bar array exists. In that case the value is not stored,
                // and only the update is made.
                UpdateHorizontalScrollBars(true);
            }
        }

        /// <summary>
        /// Gets or sets the vertical scroll bar.
        /// </summary>
        /// <value>The vertical scroll bar.</value>
        public SpreadVScrollBar VerticalScrollBar
        {
            get
            {
                if (verticalScrollBars != null && verticalScrollBars.Length > 0)
                {
                    return verticalScrollBars[0];
                }
                return null;
            }
            set
            {
                if (verticalScrollBars != null && verticalScrollBars.Length > 0 && verticalScrollBars[0] == value)
                {
                    return;
                }
                if (verticalScrollBars != null && verticalScrollBars.Length > 0)
                {
                    // The vertical bar is unhooked from HandleVerticalScroll. This must match the
                    // handler that was attached, or the old bar keeps a reference to this view.
                    verticalScrollBars[0].Scroll -= new System.Windows.Forms.ScrollEventHandler(HandleVerticalScroll);
                    spreadControl.Controls.Remove(verticalScrollBars[0]);
                    verticalScrollBars[0].Dispose();
                    verticalScrollBars[0] = value;
                }
                UpdateVerticalScrollBars(true);
            }
        }

        #endregion

        #region --TabStrip Layout

        /// <summary>
        /// Placement of the horizontal scroll bar in relationship to the tab strip.
        /// </summary>
        /// <value>The placement.</value>
        [DefaultValue(TabStripPlacement.WithHorizontalScrollBar)]
        public TabStripPlacement TabStripPlacement
        {
            get
            {
                return tabPlacement;
            }

            set
            {
                if (this.tabPlacement != value)
                {
                    tabPlacement = value;
                    ResetLayout();
                }
            }
        }

        #endregion

        #region --Published Designer Behavior Overrides

        /// <summary>
        /// Designer behaviors only apply when the sheet view is missing. Otherwise None is
        /// returned, and every Internal policy below falls back to its own stored setting.
        /// </summary>
        private DesignerBehaviors DesignerBehaviors
        {
            get
            {
                if (IsSheetViewMissing())
                {
                    return spreadControl.DesignerBehaviors;
                }
                else
                {
                    return FarPoint.Win.Spread.DesignerBehaviors.None;
                }
            }
        }

        internal ScrollBarPolicy VerticalScrollBarPolicyInternal
        {
            get
            {
                // In design mode the scroll bars are always shown, whatever the runtime policy
                // says.
                if ((DesignerBehaviors & FarPoint.Win.Spread.DesignerBehaviors.DesignMode) != 0)
                {
                    return ScrollBarPolicy.Always;
                }
                else
                {
                    return scrollBarPolicy;
                }
            }
        }

        internal ScrollBarPolicy HorizontalScrollBarPolicyInternal
        {
            get
            {
                if ((DesignerBehaviors & FarPoint.Win.Spread.DesignerBehaviors.DesignMode) != 0)
                {
                    return ScrollBarPolicy.Always;
                }
                else
                {
                    return horizontalScrollBarPolicy;
                }
            }
        }

        internal TabStripPolicy TabStripPolicyInternal
        {
            get
            {
                if ((DesignerBehaviors & FarPoint.Win.Spread.DesignerBehaviors.DesignMode) != 0)
                {
                    return FarPoint.Win.Spread.TabStripPolicy.Always;
                }
                else
                {
                    return tabStripPolicy;
                }
            }
        }

        internal bool AllowDragDropInternal
        {
            get
            {
                // Drag and drop of cells is turned off in design mode.
                if ((DesignerBehaviors & FarPoint.Win.Spread.DesignerBehaviors.DesignMode) != 0)
                {
                    return false;
                }
                else
                {
                    return allowDragDrop;
                }
            }
        }

        internal bool AllowColumnMoveInternal
        {
            get
            {
                SheetView aSheetView = this.GetSheetView();
                if (aSheetView == null)
                {
                    return false;
                }
                else
                {
                    // Columns can be moved only when AllowColumnMove is set, and in addition
                    // either the legacy protect behavior is on or the sheet is unlocked for
                    // moving columns.
                    return AllowColumnMove &&
                      ((spreadControl.LegacyBehaviors & LegacyBehaviors.Protect) != 0 ||
                      IsSheetUnlockedFor(aSheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.MoveColumns));
                }
            }
        }

        internal bool AllowRowMoveInternal
        {
            get
            {
                SheetView aSheetView = this.GetSheetView();
                if (aSheetView == null)
                {
                    return false;
                }
                else
                {
                    // This follows the same rule as AllowColumnMoveInternal, but it is gated on
                    // AllowRowMove and the lock flag of moving rows.
                    return AllowRowMove &&
                      ((spreadControl.LegacyBehaviors & LegacyBehaviors.Protect) != 0 ||
                      IsSheetUnlockedFor(aSheetView.Worksheet, GrapeCity.Spreadsheet.WorksheetLocks.MoveRows));
                }
            }
        }

        internal bool EditModePermanentInternal
        {
            get
            {
                if ((DesignerBehaviors & FarPoint.Win.Spread.DesignerBehaviors.DesignMode) != 0)
                {
                    return false;
                }
                else
                {
                    return editModePermanent;
                }
            }
        }

        internal bool AllowUserFormulasInternal
        {
            get
            {
                if ((DesignerBehaviors & FarPoint.Win.Spread.DesignerBehaviors.DesignMode) != 0)
                {
                    return true;
                }
                else
                {
                    return allowUserFormulas;
                }
            }
        }

        internal bool AutoClipboardInternal
        {
            get
            {
                if ((DesignerBehaviors & FarPoint.Win.Spread.DesignerBehaviors.DesignMode) != 0)
                {
                    return true;
                }
                else
                {
                    return autoClipboard;
                }
            }
        }

        internal bool AllowUndoInternal
        {
            get
            {
                if ((DesignerBehaviors & FarPoint.Win.Spread.DesignerBehaviors.DesignMode) != 0)
                {
                    return true;
                }
                else
                {
                    return allowUndo;
                }
            }
        }

        internal bool AllowSheetMoveInternal
        {
            get
            {
                if ((DesignerBehaviors & FarPoint.Win.Spread.DesignerBehaviors.DesignMode) != 0)
                {
                    return true;
                }
                else
                {
                    return allowSheetMove;
                }
            }
        }

        internal bool AllowEditorReservedLocationsInternal
        {
            get
            {
                if ((DesignerBehaviors & FarPoint.Win.Spread.DesignerBehaviors.DesignMode) != 0)
                {
                    return false;
                }
                else
                {
                    return this.allowReservedLocations;
                }
            }
        }

        internal SelectionBlockOptions SelectionBlockOptionsInternal
        {
            get
            {
                // Design mode allows selecting cells, rows, columns and the whole sheet.
                if ((DesignerBehaviors & FarPoint.Win.Spread.DesignerBehaviors.DesignMode) != 0)
                {
                    return SelectionBlockOptions.Cells |
                      SelectionBlockOptions.Rows |
                      SelectionBlockOptions.Columns |
                      SelectionBlockOptions.Sheet;
                }
                else
                {
                    return blockOptions;
                }
            }
        }

        #endregion

        #region --TabStrip

        /// <summary>
        /// Gets or sets a value controlling how the sheet tabs are displayed.
        /// Default is AsNeeded. A value of Never indicates no sheet tabs.
        /// </summary>
        /// <value>Default is AsNeeded.</value>
        [DefaultValue(TabStripPolicy.AsNeeded)]
        public TabStripPolicy TabStripPolicy
        {
            get
            {
                return tabStripPolicy;
            }
            set
            {
                if (this.tabStripPolicy != value)
                {
                    this.tabStripPolicy = value;
                    // The workbook is told only when a control and workbook exist. The layout is
                    // reset in that same case only, even though the new value is always stored.
                    if (this.spreadControl != null && this.spreadControl.Workbook != null)
                    {
                        spreadControl.Workbook.SetShowSheetTabs(!(value == FarPoint.Win.Spread.TabStripPolicy.Never));
                        ResetLayout();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value representing the width of the sheet tabs as a percentage of the width 
        /// of the entire spread component.  Default is 50%
        ///
        /// For example, a value of 0.9 causes 90% of the spread component to be
        /// presented to tabs and 10% to the horizontal scroll bar.
        /// </summary>
        [DefaultValue(0.5), FpDescription("SpreadView.TabStripRatio")]
        public double TabStripRatio
        {
            get
            {
                // Without a control, the ratio is kept in the local field. With a control, the
                // workbook's value is used.
                if (spreadControl == null)
                {
                    return printScale;
                }
                else
                {
                    return ((GrapeCity.Spreadsheet.Workbook)spreadControl.Workbook).SheetTabRatio;
                }
            }
            set
            {
                // Values outside 0 to 1 are silently ignored. For example, 0.9 gives the tabs 90
                // percent of the width, while 1.5 changes nothing.
                if (TabStripRatio != value && 0.0 <= value && value <= 1.0)
                {
                    printScale = value;
                    if (spreadControl != null)
                    {
                        ((GrapeCity.Spreadsheet.Workbook)spreadControl.Workbook).SheetTabRatio = value;
                    }
                    ResetLayout();
                }
            }
        }

        #endregion

        #region --Attribute/Flag/Policy

        /// <summary>
        /// Gets or sets a value that controls the display of the column splitbox.
        /// </summary>
        /// <remarks>
        /// <b>ColumnSplitBoxPolicy</b> determines the appearance of the column split box (the adjustment box found 
        /// in the upper right hand corner of viewport0) and the two vertical divider bars (in viewport0 and viewport0) that 
        /// split a viewport into left and right halves.
        /// 
        /// The property can take one of the following values: *Never,* *Always* or *Split*. When the value is 
        /// Never, split bar and split box are hidden from view. This setting disables the functionality inherent
        /// in the split bar and split box.  When the value is Always, the split bar and split box are always visible.  When the value is Split,
        /// the split bar and split box are only visible when user splits the spreadsheet display.
        /// </remarks>
        [DefaultValue(SplitBoxPolicy.Always)]
        public SplitBoxPolicy ColumnSplitBoxPolicy
        {
            get { return columnSplitBoxPolicy; }
            set
            {
                if (this.columnSplitBoxPolicy != value)
                {
                    this.columnSplitBoxPolicy = value;
                    ResetLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies the alignment of column split bar relative to the split box.
        /// </summary>
        /// <remarks>
        /// The property can take one of the following values: *Leading*, *Center* or *Trailing*. 
        /// </remarks>
        [DefaultValue(SplitBoxAlignment.Leading)]
        public SplitBoxAlignment ColumnSplitBoxAlignment
        {
            get
            {
                return columnSplitBoxAlignment;
            }

            set
            {
                if (this.columnSplitBoxAlignment != value)
                {
                    this.columnSplitBoxAlignment = value;
                    ResetLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that controls the display of the row splitbox.
        /// </summary>
        /// <remarks>
        /// Determines the display of the row split box (the adjustment box found 
        /// in the upper left corner of viewport0) and the two horizontal divider bars 
        /// (in viewport0 and viewport2) that split a viewport into top and bottom halves.
        /// </remarks>
        [DefaultValue(SplitBoxPolicy.Always)]
        public SplitBoxPolicy RowSplitBoxPolicy
        {
            get
            {
                return splitBoxPolicy;
            }

            set
            {
                if (this.splitBoxPolicy != value)
                {
                    this.splitBoxPolicy = value;
                    ResetLayout();
                }
            }
        }

        /// <summary>
        /// Gets or Sets a value that specifies the alignment of row split bar relative to the split box.
        /// </summary>
        [DefaultValue(SplitBoxAlignment.Leading)]
        public SplitBoxAlignment RowSplitBoxAlignment
        {
            get
            {
                return splitBoxAlignment;
            }

            set
            {
                if (this.splitBoxAlignment != value)
                {
                    this.splitBoxAlignment = value;
                    ResetLayout();
                }
            }
        }

        /// <summary>
        /// This action map to be used for the key bindings of actions.
        /// </summary>
        /// <returns>Intended to return the used action map.</returns>
        public virtual ActionMap GetActionMap()
        {
            return actionMap;
        }

        /// <summary>
        /// This action map to be used for the key bindings of actions.
        /// </summary>
        /// <param name="value">Sets the action map to use.</param>
        public virtual void SetActionMap(ActionMap value)
        {
            actionMap = value;
        }

        #endregion

        #region --CursorType

        /// <summary>
        /// Gets cursor corresponding to index.
        /// </summary>
        /// <param name="index">CursorType index.</param>
        /// <returns>Cursor.</returns>
        public Cursor GetCursor(CursorType index)
        {
            switch (index)
            {
                case CursorType.Normal: return spreadCursor;

                case CursorType.RowResize: return horizontalSplitCursor;

                case CursorType.ColumnResize: return ResizeCursor;

                case CursorType.LockedCell: return lockedCellCursor;

                case CursorType.ColumnHeader:
                    // If no header cursor has been set, the cursor of the column header cell type
                    // is used.
                    return colHeaderCursor ?? spreadCursorColumn.Cursor;

                // The filter bar and filter bar header share one cursor field, so setting either
                // one changes both.
                case CursorType.FilterBar:
                    return defaultCursor3;

                case CursorType.FilterBarHeader:
                    return defaultCursor3;

                case CursorType.ColumnFooter:
                    return colFooterCursor ?? spreadCursorColumnFooter.Cursor;

                case CursorType.FooterCorner:
                    return defaultCursor2;


                case CursorType.RowHeader:
                    return rowHeaderCursor ?? spreadCursorRow.Cursor;

                case CursorType.DragDropArea: return dragOverrideCursor;

                case CursorType.Corner: return cornerCursor;

                case CursorType.TabStrip: return defaultCursor;

                case CursorType.DragFill: return NormalCursor;

                case CursorType.DragFillSeries: return FillCursor;

                case CursorType.RowColumnSplitBar: return rowhSplitBarCursor;

                case CursorType.RowSplitBar: return rowSplitBarCursor;

                case CursorType.ColumnSplitBar: return columnSplitBarCursor;

                case CursorType.RowSplitBox: return rowSplitBoxCursor;

                case CursorType.ColumnSplitBox: return columnSplitBoxCursor;

                case CursorType.TabStripSplitBox: return tabSplitBoxCursor;

                case CursorType.RangeGroup: return rangeGroupCursor;

                case CursorType.TitleBar: return titleBarCursor;

                case CursorType.GrayArea: return DefaultCellCursor;

                case CursorType.ColumnOutResize: return EnhancedResizeCursor;

                case CursorType.RowOutResize: return rowOutResizeCursor;

                case CursorType.Duplicate: return duplicateCursor;

                case CursorType.Move: return moveCursor;

                case CursorType.Moving: return movingCursor;

                case CursorType.Rotate: return rotateCursor;

                case CursorType.Rotating: return rotatingCursor;

                case CursorType.AdjustmentArrow: return adjustmentArrowCursor;

                case CursorType.Unavailable: return unavailableCursor;

                case CursorType.ShapeNodeAdd: return nodeAddCursor;

                case CursorType.ShapeNodeDelete: return nodeDeleteCursor;

                case CursorType.ShapeNodeMove: return nodeMoveCursor;

                case CursorType.ShapeStartAdding: return startAddingCursor;

                case CursorType.ShapeFreeform: return freeformCursor;

                case CursorType.ShapeScribble: return scribbleCursor;

                case CursorType.CropPictureTopLeft: return cpTopLeftCursor;

                case CursorType.CropPictureTop: return cpTopCursor;

                case CursorType.CropPictureTopRight: return cpTopRightCursor;

                case CursorType.CropPictureRight: return cpRightCursor;

                case CursorType.CropPictureBottomRight: return cpBottomRightCursor;

                case CursorType.CropPictureBottom: return cpBottomCursor;

                case CursorType.CropPictureBottomLeft: return cpBottomLeftCursor;

                case CursorType.CropPictureLeft: return cpLeftCursor;

                case CursorType.ColorPicker: return colorPickerCursor;

                // Any cursor type not listed here falls back to the arrow cursor.
                default: return System.Windows.Forms.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Assigns a cursor to the index.
        /// </summary>
        /// <param name="index">Cursor type index.</param>
        /// <param name="cursor">Cursor.</param>
        public void SetCursor(CursorType index, System.Windows.Forms.Cursor cursor)
        {
            // Cursor types not listed here are ignored. Assigning null to a header or footer type
            // brings back the cell type's cursor on the next get.
            switch (index)
            {
                case CursorType.Normal:
                    spreadCursor = cursor;
                    break;

                case CursorType.RowResize:
                    horizontalSplitCursor = cursor;
                    break;

                case CursorType.ColumnResize:
                    ResizeCursor = cursor;
                    break;

                case CursorType.LockedCell:
                    lockedCellCursor = cursor;
                    break;

                case CursorType.ColumnHeader:
                    colHeaderCursor = cursor;
                    break;

                case CursorType.FilterBar:
                    defaultCursor3 = cursor;
                    break;

                case CursorType.FilterBarHeader:
                    defaultCursor3 = cursor;
                    break;

                case CursorType.ColumnFooter:
                    colFooterCursor = cursor;
                    break;

                case CursorType.FooterCorner:
                    this.defaultCursor2 = cursor;
                    break;

                case CursorType.RowHeader:
                    rowHeaderCursor = cursor;
                    break;

                case CursorType.DragDropArea:
                    dragOverrideCursor = cursor;
                    break;

                case CursorType.Corner:
                    cornerCursor = cursor;
                    break;

                case CursorType.TabStrip:
                    defaultCursor = cursor;
                    break;

                case CursorType.DragFill:
                    NormalCursor = cursor;
                    break;

                case CursorType.DragFillSeries:
                    FillCursor = cursor;
                    break;

                case CursorType.RowColumnSplitBar:
                    this.rowhSplitBarCursor = cursor;
                    break;

                case CursorType.RowSplitBar:
                    rowSplitBarCursor = cursor;
                    break;

                case CursorType.ColumnSplitBar:
                    this.columnSplitBarCursor = cursor;
                    break;

                case CursorType.RowSplitBox:
                    rowSplitBoxCursor = cursor;
                    break;

                case CursorType.ColumnSplitBox:
                    columnSplitBoxCursor = cursor;
                    break;

                case CursorType.TabStripSplitBox:
                    tabSplitBoxCursor = cursor;
                    break;

                case CursorType.RangeGroup:
                    rangeGroupCursor = cursor;
                    break;

                case CursorType.TitleBar:
                    titleBarCursor = cursor;
                    break;

                case CursorType.GrayArea:
                    DefaultCellCursor = cursor;
                    break;

                case CursorType.ColumnOutResize:
                    EnhancedResizeCursor = cursor;
                    break;

                case CursorType.RowOutResize:
                    rowOutResizeCursor = cursor;
                    break;

                case CursorType.Duplicate:
                    duplicateCursor = cursor;
                    break;

                case CursorType.Move:
                    moveCursor = cursor;
                    break;

                case CursorType.Moving:
                    movingCursor = cursor;
                    break;

                case CursorType.Rotate:
                    rotateCursor = cursor;
                    break;

                case CursorType.Rotating:
                    this.rotatingCursor = cursor;
                    break;

                case CursorType.AdjustmentArrow:
                    adjustmentArrowCursor = cursor;
                    break;

                case CursorType.Unavailable:
                    unavailableCursor = cursor;
                    break;

                case CursorType.ShapeNodeAdd:
                    nodeAddCursor = cursor;
                    break;

                case CursorType.ShapeNodeDelete:
                    this.nodeDeleteCursor = cursor;
                    break;

                case CursorType.ShapeNodeMove:
                    nodeMoveCursor = cursor;
                    break;

                case CursorType.ShapeStartAdding:
                    startAddingCursor = cursor;
                    break;

                case CursorType.ShapeScribble:
                    scribbleCursor = cursor;
                    break;

                case CursorType.ShapeFreeform:
                    freeformCursor = cursor;
                    break;

                case CursorType.CropPictureTopLeft:
                    cpTopLeftCursor = cursor;
                    break;

                case CursorType.CropPictureTop:
                    cpTopCursor = cursor;
                    break;

                case CursorType.CropPictureTopRight:
                    cpTopRightCursor = cursor;
                    break;

                case CursorType.CropPictureRight:
                    cpRightCursor = cursor;
                    break;

                case CursorType.CropPictureBottomRight:
                    cpBottomRightCursor = cursor;
                    break;

                case CursorType.CropPictureBottom:
                    cpBottomCursor = cursor;
                    break;

                case CursorType.CropPictureBottomLeft:
                    this.cpBottomLeftCursor = cursor;
                    break;

                case CursorType.CropPictureLeft:
                    cpLeftCursor = cursor;
                    break;

                case CursorType.ColorPicker:
                    colorPickerCursor = cursor;
                    break;
            }
        }

        #endregion

        #region --Animation and SuspendAnimation

        /// <summary>Gets or sets a value that specifies animations are suspended.</summary>
        /// <remarks>
        /// The purpose of this setting is to temporarily suspend animations in the display of the spread.
        /// The value of the property is false by default, meaning that animations are enabled. 
        /// If the property is set to true, then any active animations are suspended and are disabled.
        /// </remarks>
        [DefaultValue(false)]
        public bool SuspendAnimations
        {
            get
            {
                return suspendAnimations;
            }
            set
            {
                if (suspendAnimations != value)
                {
                    suspendAnimations = value;
                    // Suspending stops the paint timer. Resuming restarts it only when the focus
                    // renderer is animated.
                    if (value == true)
                    {
                        StopPaintTimer();
                    }
                    else if (value == false && this.FocusRenderer is IAnimatedFocusIndicatorRenderer)
                    {
                        StartPaintTimer();
                    }
                }
            }
        }

        #endregion

        #region --Policies

        /// <summary>
        /// True when spreadsheet allows cell content to overflow its cell bounds by drawing text in neighboring cells.
        /// 
        /// Setting a value of true allows a Text or Date/Time cell to draw values that don't fit under adjacent cells
        /// that are free of text. If the adjacent cells are not blank, the text will be clipped.
        /// </summary>
        [DefaultValue(false)]
        public bool AllowCellOverflow
        {
            get
            {
                if (spreadControl != null)
                {
                    // With a control, the workbook's CellOverflow compatibility flag is inverted:
                    // when that flag is set, overflow is off.
                    return !((GrapeCity.Spreadsheet.Workbook)spreadControl.Workbook).CompatibleFeatures.CellOverflow;
                }
                else
                {
                    return allowCellOverflow;
                }
            }
            set
            {
                // The workbook flag is stored in inverted form, and the sheet caches are rebuilt
                // because overflow affects how cells are laid out.
                SetCellOverflow(value);
                if (spreadControl != null)
                {
                    spreadControl.RebuildSheetCaches();
                }

                this.ClearLayoutState();
            }
        }

        private void SetCellOverflow(bool value)
        {
            allowCellOverflow = value;
            if (spreadControl != null)
            {
                ((GrapeCity.Spreadsheet.Workbook)spreadControl.Workbook).CompatibleFeatures.CellOverflow = !value;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether a user may type directly into a cell. It defaults to false.
        /// </summary>
        /// <example>
        /// <code language="VB">RalraNo1.AllowEditOverflow = true;
        /// </code>
        /// </example>
        [DefaultValue(false)]
        public bool AllowEditOverflow
        {
            get
            {
                return allowEditOverflow;
            }
            set
            {
                allowEditOverflow = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether a user may drag and drop selected cells.
        /// </summary>
        /// <remarks>
        /// When set to <b>true</b>, a user can drag and drop a block of cells to move or copy 
        /// them within the spreadsheet. This can be interesting when used with formulas. Moving 
        /// them only changes the cell coordinates, but copying them will have the same effect as 
        /// if fill mode had been used.
        /// </remarks>
        [DefaultValue(false)]
        public bool AllowDragDrop
        {
            get
            {
                return this.allowDragDrop;
            }
            set
            {
                this.allowDragDrop = value;
            }
        }

        /// <summary>
        ///  Gets or sets a value that indicates whether cell errors are visible or hidden.
        ///  The default value is false.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowCellErrors
        {
            get
            {
                return suppressNoteText;
            }
            set
            {
                if (suppressNoteText != value)
                {
                    suppressNoteText = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether row errors are visible or hidden.
        /// The default value is false.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowRowErrors
        {
            get
            {
                return showRowErrors;
            }
            set
            {
                if (showRowErrors != value)
                {
                    showRowErrors = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>Gets or sets the scaling mode when the display DPI is changed.</summary>
        /// <remarks>
        /// Set this property before showing the RalraNo control. <br />
        /// </remarks>
        /// <example>
        /// <code>RalraNo1.SpreadScaleMode = ScaleMode.Dpi;</code>
        /// </example>
        [DefaultValue(ScaleMode.None)]
        [FpDescription("RalraNo.SpreadScaleMode")]
        public ScaleMode SpreadScaleMode
        {
            get
            {
                return scaleMode;
            }

            set
            {
                scaleMode = value;
            }
        }

        /// <summary>
        /// Gets or sets an icon renderer for the cell and row validation error.
        /// </summary>
        [Browsable(false)]
        public IErrorIconRenderer ErrorIconRenderer
        {
            get
            {
                return errorIconRenderer;
            }
            set
            {
                // Null is ignored, so a renderer is always kept once one has been set.
                if (value != null)
                {
                    errorIconRenderer = value;
                    this.Invalidate();
                }
            }
        }

        #endregion

        #region --DragFill

        /// <summary>
        /// If true, a user may drag and drop handles to expand a block of cells, filling it automatically
        /// with values formatted as defined by the cell types. If Sheet.Cells[0,0].Value = "Title" and 
        /// the block is expanded one column to the right, the value "Title2" will automatically fill the second
        /// cell because changing the numeric value of the "Title2" text is a standard implemented 
        /// by this product's cell types.
        /// </summary>
        [DefaultValue(false)]
        public bool AllowDragFill
        {
            get
            {
                return allowDragFill;
            }
            set
            {
                this.allowDragFill = value;
                // Every assignment calls BeginDragFill, even when the value has not changed.
                BeginDragFill(false, true);
            }
        }

        internal bool allowDragFillInternal
        {
            get
            {
                // With designer behavior off, the stored flag is used. Otherwise the AllowDragFill
                // designer bit decides.
                if ((spreadControl.IsDesignBehaviorEnabled) == false)
                {
                    return allowDragFill;
                }
                else
                {
                    return ((this.DesignerBehaviors & FarPoint.Win.Spread.DesignerBehaviors.AllowDragFill) != 0);
                }
            }
        }

        /// <summary>
        /// Mode for filling subsequent selected cells in columns or rows.
        /// </summary>
        /// <remarks>
        /// Determines if selected cells in a column or row are 
        /// filled with values or copies of cells to which they are dragged.
        /// </remarks>
        [System.ComponentModel.DefaultValue(DragFillMode.ControlCopy)]
        public DragFillMode RangeDragFillMode
        {
            get
            {
                return dragFillMode;
            }
            set
            {
                if (dragFillMode != value)
                {
                    dragFillMode = value;
                }
            }
        }

        #endregion

        #region --UserFormulas
        /// <summary>
        /// If true, a user may type an expression beginning with =. Spread will parse
        /// the formula, insert dependencies into the dependency list and perform the 
        /// computation. If set to false, typing an = is treated like any other character
        /// but will not be interpreted as a formula even if no error occurs.
        /// </summary>
        [DefaultValue(false)]
        public bool AllowUserFormulas
        {
            get
            {
                return allowUserFormulas;
            }
            set
            {
                allowUserFormulas = value;
            }
        }

        private bool AllowInputingFormulas
        {
            get
            {
                // Formula input is allowed when user formulas are on, when a modeless form is
                // showing and its formula editor has focus, or when the formula editor is in
                // formula mode.
                if (AllowUserFormulasInternal is true)
                {
                    return true;
                }
                else if (this.IsModelessFormShowing)
                {
                    IFormulaEditor2 fe = this.FormulaEditor;
                    return fe != null && fe.HasFocusFlag;
                }
                else if (formulaEditor != null && formulaEditor.IsFormulaMode is true)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        #region --AutoClipboard

        /// <summary>
        /// If true, SpreadView performs cut/paste operations when Ctrl-X, Ctrl-C, Ctrl-V, Shift-Delete
        /// and Ctrl-Insert are pressed.  If false, events are delivered: shortcut key for cut
        /// raises ClipboardCutting and ClipboardCut events; shortcut for copy raises 
        /// ClipboardCopying and ClipboardCopied events; shortcut for paste raises ClipboardPasting
        /// and ClipboardPasted events.
        /// </summary>
        [DefaultValue(true)]
        public bool AutoClipboard
        {
            get
            {
                return autoClipboard;
            }
            set
            {
                autoClipboard = value;

                // Both the idle editor and the active editor are updated, so their clipboard keys
                // match the new setting right away.
                if (editorControl != null && editorControl is SuperEditBase)
                {
                    ((SuperEditBase)editorControl).AllowClipboardKeys = autoClipboard;
                }
                if (activeEditorControl != null && activeEditorControl is SuperEditBase)
                {
                    ((SuperEditBase)activeEditorControl).AllowClipboardKeys = autoClipboard;
                }
            }
        }

        #endregion

        #region --Border

        /// <summary>Gets or sets how border lines using the same style should be collapsed.</summary>
        /// <remarks>
        /// This property sets an option controlling horizontal and vertical borders in non-border rendering mode such
        /// as BorderCollapse, HorizontalMergeOnly or VerticalMergeOnly.
        /// </remarks>
        [FpDescription("SpreadView.BorderCollapse")]
        [DefaultValue(BorderCollapse.Separate)]
        public BorderCollapse BorderCollapse
        {
            get { return borderCollapseMode; }
            set
            {
                if (value != borderCollapseMode)
                {
                    borderCollapseMode = value;
                    Invalidate();
                }
            }
        }

        #endregion

        #region --VisualStyles

        /// <summary>Gets or sets a value indicating whether the spreadsheet is rendered with visual style.</summary>
        /// <value>The flag for the visual style.</value>
        /// <remarks>This property enables visually styled rendering in the design mode.
        /// It needs to call the <see cref="M:System.Windows.Forms.Application.EnableVisualStyles"/> method before the component is initialized.
        /// </remarks>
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
                if (defaultVisualStyles != value)
                {
                    defaultVisualStyles = value;
                    this.Invalidate();

                    this.RefreshHorizontalScrollBars();
                    this.RefreshVerticalScrollBars();
                }
            }
        }

        #endregion

        #region --ButtonDrawMode
        /// <summary>
        /// Gets or sets the mode how the ButtonCellType and CheckBoxCellType are rendered.
        /// </summary>
        /// <remarks>
        /// The default value is ButtonDrawModes.Always, the ButtonCellType and CheckBoxCellType are always rendered 
        /// with the visual style(if the visual style is enabled).<br />
        /// When the ButtonDrawModes.TableCell is set, the ButtonCellType and CheckBoxCellType are rendered in the
        /// same manner as other cell types.<br />
        /// </remarks>
        [DefaultValue(ButtonDrawModes.Always)]
        [FpDescription("RalraNo.ButtonDrawMode")]
        public ButtonDrawModes ButtonDrawMode
        {
            get
            {
                return drawModes;
            }
            set
            {
                if (drawModes != value)
                {
                    drawModes = value;
                    this.Invalidate();
                }
            }
        }

        #endregion

        #region --CellNote/NoteIndicator
        /// <summary>
        /// Gets or sets a value indicating whether an indicator shows up on a cell that has cell note attached.
        /// </summary>
        [DefaultValue(true)]
        public bool CellNoteIndicatorVisible
        {
            get
            {
                return showNoteIndicators;
            }
            set
            {
                if (showNoteIndicators != value)
                {
                    showNoteIndicators = value;
                    Invalidate();
                }
            }
        }
        #endregion

        #region --FloatingType

        /// <summary>
        /// Gets or sets a value indicating whether the cell is enabled to float.
        /// </summary>
        /// <remarks>
        /// Don't set the cell floating property directly.<br />
        /// Instead, use AllowCellContentFloat property to allow a cell to float. <br />
        /// The following steps describe the typical sequence:<br />
        /// When the editor is opened, the host view is determined first. The host is then informed about the
        /// float attempt. The host will base its decision upon the <b>AllowCellContentFloat</b>. Other properties are also
        /// examined. The host will allow the float when the result is favorable. <br />
        /// The editor is then set to floating mode which the property is set true for the cell. <br />
        /// When float mode ends, the cell property CellFloating is set false, meaning the float mode has ended and the cell's
        /// next editor will no longer allow float. <br />
        /// <br />
        /// You can use the floating function manually by editing cell property <see cref="P:FarPoint.Win.Spread.CellType.CellType.CellFloating"/>.<br />
        /// In this case, make sure to set the value back to false when the float mode ends. Otherwise,
        /// the next editor to be opened on the cell will float unexpectedly.<br />
        /// <br />
        /// Note that this property is exclusively used in the spreadsheet view. No extra floating editor will be opened when
        /// the workbook is rendered in the scrolling panels.<br />
        /// </remarks>
        [DefaultValue(false)]
        public bool AllowCellContentFloat
        {
            get
            {
                return isVirtualRowMode;
            }
            set
            {
                if (value != isVirtualRowMode)
                {
                    isVirtualRowMode = value;
                    Invalidate();
                }
            }
        }

        #endregion

        #region --TitleInfo
        internal TitleInfo TitleInfo
        {
            get
            {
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
                    // The handler is removed before it is added again, so that reassigning an
                    // object does not subscribe it twice. The property change is raised even when
                    // null is assigned.
                    if ((titleInfo = value) != null)
                    {
                        titleInfo.Changed -= new PropertyChangedHandler(OnViewPropertyChanged);
                        titleInfo.Changed += new PropertyChangedHandler(OnViewPropertyChanged);
                    }
                    // since the title info has changed, need to restructure the title rendering
                    OnViewPropertyChanged(this, new PropertyChangedEventArgs("TitleInfo"));
                }
            }
        }

        private bool SubTitleVisible
        {
            get
            {
                SheetView activeSheetView = this.GetSheetView();
                return activeSheetView != null && activeSheetView.TitleInfo.Visible;
            }
        }
        #endregion

        #region --Tab Handling (New and Images)
        /// <summary>
        /// Gets or sets a value indicating whether the last tab contains a tab used to insert new sheets.
        /// </summary>
        [DefaultValue(true)]
        public bool TabStripInsertTab
        {
            get { return allowColumnDrag; }
            set
            {
                if (allowColumnDrag != value)
                {
                    allowColumnDrag = value;
                    InvalidateSheetLayout();
                }
            }
        }

        internal void SetTabStripInsertTabImage(Image value)
        {
            // A metafile image is copied into a bitmap before it is stored.
            if (value is Metafile)
            {
                value = ButtonCellType.CopyImageToBitmap(value);
            }
            specialTabImage = value;
            this.InvalidateAndEnsureTabVisible();
        }

        /// <summary>
        /// Gets or sets the image displayed on the new tab in the sheet tab area.
        /// </summary>
        [FpDescriptionAttribute("RalraNo.TabStripInsertTabImage")]
        public Image TabStripInsertTabImage
        {
            get { return specialTabImage; }
            set
            {
                SetTabStripInsertTabImage(value);
            }
        }
        #endregion

        #region --TextTip
        /// <summary>
        /// A tip appearance attempts to show the cell's text without changing the cell size.
        /// If the cell text is too large to be displayed, a cell tip pops out cell content with larger size.
        /// </summary>
        /// <remarks>
        /// The popup tip is shown for all cell text types when <b>TextTipPolicy</b> has a value other than Off.
        /// </remarks>
        public TextTipPolicy TextTipPolicy
        {
            get
            {
                return textTipPolicy;
            }
            set
            {
                // Any pending or visible tip is cleared before the policy changes.
                HideTextTip2();
                this.textTipPolicy = value;
            }
        }

        /// <summary>
        /// This timer controls the delay between when the tip is shown after the mouse is paused over a cell.
        /// </summary>
        /// <remarks>The value should be positive.</remarks>
        /// <example>
        /// <code language="VB">RalraNo1.TextTipDelay = 400
        /// </code>
        /// </example>
        public int TextTipDelay
        {
            get
            {
                return tipDelayMs;
            }
            set
            {
                // Zero or negative delays are ignored and the previous delay is kept.
                if (value > 0)
                {
                    tipDelayMs = value;
                }
            }
        }

        /// <summary>The appearance of a text tip.</summary>
        /// <remarks>
        ///If there are multi - lines in the tip a call like the following should be
        ///made.The following example shows setting the tip text to 3 lines: the
        ///sheet name, the row name and the cell text contents.
        ///<b>RalraNo1.TextTipAppearance.Text = sheetName & Chr(13) & rowName & Chr(13) & _
        ///text</b></remarks>
        /// <example>
        /// The following example shows how to allow the text tip.
        /// <code language="VB">RalraNo1.TextTipPolicy = TextTipPolicy.Fixed
        /// RalraNo1.TextTipDelay = 500
        /// RalraNo1.TextTipAppearance.ForeColor = Color.Red
        /// RalraNo1.TextTipAppearance.BackColor = Color.Lavender
        /// </code>
        /// </example>
        public TipAppearance TextTipAppearance
        {
            get
            {
                return tipAppearance;
            }
            set
            {
                // The values are copied into the existing appearance rather than replacing it. A
                // missing font falls back to the default control font.
                tipAppearance.CopyFrom(value);

                if (tipAppearance.Font == null)
                {
                    tipAppearance.Font = Control.DefaultFont;
                }
            }
        }

        internal bool ShouldSerializeTextTipAppearance()
        {
            // The appearance is not serialized when it matches the defaults: the info back and
            // fore colors and the default control font.
            if (tipAppearance != null &&
                tipAppearance.BackColor == SystemColors.Info &&
                tipAppearance.ForeColor == SystemColors.InfoText &&
                Control.DefaultFont.Equals(tipAppearance.Font))
            {
                return false;
            }

            return true;
        }

        private void ShowTextTipAtMouse(object sender, System.EventArgs e)
        {
            HideTextTip2();
            System.Drawing.Point pt = new System.Drawing.Point(Control.MousePosition.X, Control.MousePosition.Y);
            pt = spreadControl.PointToClient(pt);
            // The tip is shown by simulating a left mouse press at the cursor's position,
            // converted to client coordinates.
            ProcessMouseDown(new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, pt.X, pt.Y, 0));
        }

        /// <summary>
        /// Starts a tip timer.
        /// </summary>
        protected void StartTipTimer()
        {
            // A timer is created only when none exists, so repeated calls do not reset a delay
            // that is already pending. The delay is read once, when the timer is created.
            if (tipTimer == null)
            {
                tipTimer = new System.Windows.Forms.Timer();
                tipTimer.Interval = TextTipDelay;
                tipTimer.Start();
                tipTimer.Tick += new System.EventHandler(OnTipTimerTick);
            }
        }

        /// <summary>
        /// Stops the tip timer.
        /// </summary>
        internal void HideTextTip2()
        {
            if (tipTimer != null)
            {
                tipTimer.Stop();
                // The timer is unhooked and disposed, then set to null, so the next StartTipTimer
                // creates a fresh one.
                tipTimer.Tick -= new System.EventHandler(OnTipTimerTick);
                tipTimer.Dispose();
                tipTimer = null;
            }

            if (toolTip.Visible)
            {
                HideTextTip();
            }
        }
        #endregion
    }
}
