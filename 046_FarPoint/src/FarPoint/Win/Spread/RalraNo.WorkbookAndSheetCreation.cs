/*
 * Holds part of the RalraNo spreadsheet control: static defaults, a lazily created mouse tooltip
 * and refresh timer, and the wiring that binds a workbook to the control. SetWorkbook removes the
 * old workbook's CalcFunctionResolver and name box hook, installs the resolver on the new
 * workbook, and copies the legacy-behavior flags into its compatible features. Sheet views are
 * then built from that workbook's worksheets by CreateSheetViewFor and AddNewSheetView, so a
 * workbook must be set before sheets are created. Clipboard notification, chart activation and
 * removal helpers that act on the active windowless element, registry-backed designer settings and
 * status bar layout follow. Most properties forward to spreadView without a null check, so the
 * view must exist when they are used.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Data;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.ComponentModel.Design.Serialization;
using System.Security.Permissions;
using Microsoft.Win32;

namespace FarPoint.Win.Spread
{
    public partial class RalraNo : Control, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, IInternalCommunication, ISupportInitialize, ISerializeSupport3, ISerializeStyles2, ISerializeDrawing, IWindowlessChildSupport, FarPoint.Win.Spread.DrawingSpace.IHostChildControls, FarPoint.Win.Touch.IManipulationEvents, FarPoint.Win.Touch.ITouchEvents, ITouchStatusProvider, ISheetViewInitializer, ICustomTypeDescriptor
    {
        #region Fields
        #region Private Fields
        /// <summary>
        /// Win32 query for whether the clipboard currently holds data in a given registered format
        /// id. HandleClipboardEvent uses it to react only to the formats this control recognizes.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "IsClipboardFormatAvailable")]
        private static extern bool IsClipboardFormatAvailable(uint format);
        #endregion
        #endregion

        /// <summary>
        /// Runs once, before the type is first used. It sets the static defaults that instance
        /// properties fall back to, then initializes the base style defaults, and finally loads the
        /// calculation functions.
        /// </summary>
        static RalraNo()
        {
            DefaultInputScope = InputScopeNameValue.Default;
            DefaultSelectionEnabled = true;
            DefaultCellPadding = 0;
            DefaultGridColor = Color.Empty;
            DefaultSelectionColor = Color.Empty;
            DefaultShowHorizontalGrid = false;
            DefaultShowVerticalGrid = true;
            DefaultAllowZoom = true;
            DefaultPanningMode = SpreadPanningMode.Both;
            DefaultBoundaryFeedback = Spread.BoundaryFeedbackMode.Split;
            DefaultTouchFeedback = true;
            DefaultZoomFactor = 0.05f;
            DefaultRowHeaderWidth = 0;
            DefaultResizeZeroMode = Spread.ResizeZeroIndicator.Default;
            DefaultScaleFactor = 1.5f;
            DefaultStatusBarVisible = false;
            allowContextFallback = false;
            StyleInfo.InitializeBaseDefaults();
            LoadCalcFunctions();
        }

        #region Properties

        #region MouseToolTip

        /// <summary>
        /// Returns the shared tooltip and creates it on first request. When create is false nothing
        /// is created, so a null result means no tooltip exists yet. In the chained assignment
        /// AutomaticDelay is set first, and WinForms derives the other delays from it; InitialDelay
        /// is then set to the same 250 ms.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ToolTip GetMouseToolTip(bool create = true)
        {
            // Copied to a local so the same instance is tested, assigned and returned.
            ToolTip toolTip = mouseToolTip;
            if (create && toolTip == null)
            {
                mouseToolTip = toolTip = new ToolTip();
                toolTip.InitialDelay = toolTip.AutomaticDelay = 250;
            }
            return toolTip;
        }

        /// <summary>
        /// Never creates the tooltip. It hides it only when one exists and is active, and hides it
        /// from this control when no other control is passed.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void HideMouseToolTip(Control control = null)
        {
            ToolTip toolTip = mouseToolTip;
            if (toolTip != null && toolTip.Active)
            {
                toolTip.Hide(control ?? this);
            }
        }

        #endregion

        internal bool IsReady()
        {
            return IsPrintingPending;
        }

        internal bool IsRendering
        {
            get
            {
                return isRendering;
            }
            private set
            {
                isRendering = value;
            }
        }

        /// <summary>
        /// Keeps a single WinForms timer. A running timer is stopped and its previously stored
        /// handler detached, so only the newest handler fires. Example: starting with handler A at
        /// 100 ms and then with handler B at 500 ms leaves only B, ticking every 500 ms.
        /// </summary>
        internal void StartRefreshTimer(EventHandler handler, int interval)
        {
            if (refreshTimer != null)
            {
                refreshTimer.Stop();
                refreshTimer.Tick -= timerTickHandler;
            }
            else
            {
                refreshTimer = new System.Windows.Forms.Timer();
            }
            // Stored so that StopRefreshTimer and the next StartRefreshTimer can detach exactly
            // this handler.
            timerTickHandler = handler;
            refreshTimer.Tick += handler;
            refreshTimer.Interval = interval;
            refreshTimer.Start();
        }

        /// <summary>
        /// Stops the timer and detaches the last handler, but keeps the timer object so the next
        /// StartRefreshTimer reuses it. Does nothing if the timer was never started.
        /// </summary>
        internal void StopRefreshTimer()
        {
            if (refreshTimer != null)
            {
                refreshTimer.Stop();
                refreshTimer.Tick -= timerTickHandler;
            }
        }

        #region Workbook+Formula Related

        /// <summary>
        /// Passing the current workbook again is a no-op. Otherwise the outgoing workbook loses
        /// this control's CalcFunctionResolver and the name box unhooks from it. The incoming
        /// workbook has any stored resolver removed from its engine, and it is attached to this
        /// control when that resolver was not CalcFunctionResolver. The stored slot is then cleared
        /// and CalcFunctionResolver is added. Passing null clears all sheets before dropping the
        /// workbook. The sync argument goes to FeatureSet.Synchronize.
        /// </summary>
        internal void SetWorkbook(global::SpreadWorkbookImpl book, bool sync = true)
        {
            // Reference comparison. It keeps the resolver from being removed and added again for
            // the same workbook.
            if (workbook == book) { return; }

            if (workbook != null)
            {
                workbook.FormulaEngine.RemoveResolver(CalcFunctionResolver);
                if (NameBoxControl != null) NameBoxControl.UnhookUIManager();
            }

            if (book != null)
            {
                workbook = book;
                if (book.FormulaResolver != null)
                {
                    book.FormulaEngine.RemoveResolver(book.FormulaResolver);
                    // A workbook whose stored resolver is already this control's own skips
                    // AttachSpread.
                    if (book.FormulaResolver != CalcFunctionResolver)
                    {
                        book.AttachSpread(this, spreadView);
                    }
                }
                book.FormulaResolver = null;
                book.FormulaEngine.AddResolver(CalcFunctionResolver);

                ((GrapeCity.Spreadsheet.Workbook)workbook).CompatibleFeatures.LegacyProtect = (LegacyBehaviors & Spread.LegacyBehaviors.Protect) != 0;
                ((GrapeCity.Spreadsheet.Workbook)workbook).CompatibleFeatures.AutoRowHeight = (LegacyBehaviors & Spread.LegacyBehaviors.AutoRowHeight) != 0;
            }
            else
            {
                // Sheets are cleared while the old workbook is still assigned. Views are therefore
                // removed before the workbook behind them is released.
                Sheets.ClearSheets(false);
                workbook = book;
            }

            // Feature synchronization and the name box hook run only when a workbook remains.
            // After a null assignment neither of them runs.
            if (workbook != null)
            {
                FeatureSet.Synchronize(sync);
                if (NameBoxControl != null) NameBoxControl.HookUIManager();
            }
        }

        /// <summary>
        /// The setter always passes sync = true. Call SetWorkbook directly to skip synchronization.
        /// </summary>
        internal global::SpreadWorkbookImpl Workbook
        {
            get { return workbook; }
            set { SetWorkbook(value, true); }
        }

        /// <summary>
        /// Copies FeatureSet into the workbook's compatible features. Most of these flags are
        /// inverted: a compatible flag is true when the enhanced feature is off. For example,
        /// RichClipboard = true gives Clipboard = false. The legacy flags map directly. Requires a
        /// workbook, since Workbook is cast and dereferenced.
        /// </summary>
        internal void SyncCompatibleFeatures()
        {
            var f = FeatureSet;

            var cfs = ((GrapeCity.Spreadsheet.Workbook)Workbook).CompatibleFeatures;
            cfs.Clipboard = !f.RichClipboard;
            cfs.RichText = !f.RichText;
            // RichTextEdit is converted to its numeric value, and any nonzero value sets the flag.
            // Unlike the neighbouring flags, this one is not inverted.
            cfs.RichTextEdit = (uint)f.RichTextEdit != 0;
            cfs.ShapeEngine = !f.EnhancedShapeEngine;
            cfs.ChartEngine = !f.EnhancedChartEngine;
            cfs.AutoCreateHyperlink = !f.AutoCreateHyperlink;

            cfs.AutoRowHeight = (LegacyBehaviors & LegacyBehaviors.AutoRowHeight) != 0;
            cfs.LegacyProtect = (LegacyBehaviors & LegacyBehaviors.Protect) != 0;
            // CellOverflow is the inverse of the view's AllowCellOverflow. It is left as it was
            // when there is no view yet.
            if (spreadView != null) { cfs.CellOverflow = !spreadView.AllowCellOverflow; }
        }

        #region DocumentProperties

        /// <summary>
        /// Reads and writes the workbook's built-in document properties directly, so it needs a
        /// workbook. Browsable(false) hides it from the property grid.
        /// </summary>
        [Category("Behavior"), FpDescription("RalraNo.DocumentProperties"), Browsable(false)]
        public GrapeCity.Spreadsheet.DocumentProperties DocumentProperties
        {
            get { return ((GrapeCity.Spreadsheet.Workbook)Workbook).BuiltinDocumentProperties; }
            set { ((GrapeCity.Spreadsheet.Workbook)Workbook).BuiltinDocumentProperties = value; }
        }
        #endregion

        #region CellSpanSelectionPolicy

        [DefaultValue(CellSpanSelectionPolicy.Default), Category("Behavior"), FpDescription("RalraNo.CellSpanSelectionPolicy")]
        public CellSpanSelectionPolicy CellSpanSelectionPolicy
        {
            get
            {
                return spreadView.CellSpanSelectionPolicy;
            }
            set
            {
                // Repaints only on an actual change. Assigning the same policy costs nothing.
                if (spreadView.CellSpanSelectionPolicy != value)
                {
                    spreadView.CellSpanSelectionPolicy = value;
                    Invalidate();
                }
            }
        }

        #endregion

        internal bool IsInitialized { get { return isDeserializing; } }

        #region ActiveView

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        internal SpreadView ActiveView
        {
            get
            {
                return spreadView;
            }
            // Null assignments are ignored. A new view first clears every child control of this
            // control, status bar included. It is then sized to the current client rectangle and
            // attached to this control.
            set
            {
                if (value != null)
                {
                    Controls.Clear();
                    spreadView = value;
                    spreadView.SetViewBounds(base.ClientRectangle.X, base.ClientRectangle.Y, base.ClientRectangle.Width, base.ClientRectangle.Height);
                    spreadView.AttachToSpread(this);
                }
            }
        }

        #endregion

        #region DragFillDataOnly

        [DefaultValue(false), Category("Behavior"), FpDescription("RalraNo.DragFillDataOnly")]
        public bool DragFillDataOnly
        {
            get { return spreadView.DragFillDataOnly; }
            set { spreadView.DragFillDataOnly = value; }
        }

        #endregion

        #region EnableDragFillMenu

        [DefaultValue(true), Category("Behavior"), FpDescription("RalraNo.DragFillEnhanced")]
        public bool EnableDragFillMenu
        {
            get { return spreadView.EnableDragFillMenu; }
            set { spreadView.EnableDragFillMenu = value; }
        }

        #endregion

        public void HideDragFillPopup()
        {
            spreadView.BeginDragFill(false, true);
        }

        #region ContextState

        /// <summary>
        /// Created lazily on first read. Setting null is allowed, and the next read creates a fresh
        /// instance, so the getter never returns null.
        /// </summary>
        internal global::ExcelContext ContextState
        {
            get
            {
                if (options == null)
                    options = new global::ExcelContext();
                return options;
            }
            set
            {
                options = value;
            }
        }

        internal bool IsPrintPreviewShowing
        {
            get
            {
                return KeepPrintDocument;
            }
        }

        #endregion

        #region Layout suspension flag

        /// <summary>
        /// Boolean view over suspendCount: it is true while the count is nonzero. Assigning the
        /// current value does nothing, so a true assignment only raises the count from zero. A
        /// false assignment lowers it by one. Example: count 0, set true gives 1; set true again
        /// stays 1; set false gives 0. From a count of 3, set false gives 2, still suspended.
        /// </summary>
        private bool IsLayoutSuspended2
        {
            get { return suspendCount != 0; }
            set
            {

                if (IsLayoutSuspended2 == value) return;

                AdjustSuspendCount(value);
            }
        }

        /// <summary>
        /// The decrement is clamped at zero, so an unmatched release never makes the count
        /// negative.
        /// </summary>
        private void AdjustSuspendCount(bool val)
        {
            if (val)
            {
                suspendCount++;
            }
            else
            {
                suspendCount = Math.Max(0, suspendCount - 1);
            }
        }

        #endregion

        internal bool IsPrintingToPdf
        {
            get
            {
                return IsWritingPdf;
            }
        }

        #endregion

        #endregion

        #region Methods

        #region SheetView

        /// <remarks> This method is to maintain Framework extensibility </remarks>>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual SheetView CreateSheetView() { return CreateSheetViewFor(null, -1, -1, true); }

        /// <summary>
        /// Runs on the UI thread through Invoke. Because the Action returns nothing, the chart is
        /// handed back in args.Result.
        /// </summary>
        private void CreateChartResult(QueryValueEventArgs args)
        {
            args.Result = new FarPoint.Win.Spread.Chart.SpreadChart(true);
        }

        /// <summary>
        /// Off the UI thread, creation is marshalled with Invoke, which blocks until it finishes;
        /// the chart is then read from the event args. On the UI thread the chart is built
        /// directly. The two paths use different constructors: the marshalled one passes true, the
        /// direct one passes nothing.
        /// </summary>
        internal FarPoint.Win.Spread.Chart.SpreadChart CreateSpreadChart()
        {
            if (InvokeRequired)
            {
                QueryValueEventArgs args = new QueryValueEventArgs(null);
                Invoke(new Action<QueryValueEventArgs>(CreateChartResult), new object[] { args });
                return (FarPoint.Win.Spread.Chart.SpreadChart)args.Result;
            }
            return new FarPoint.Win.Spread.Chart.SpreadChart();
        }

        /// <remarks> This method is to maintain Framework extensibility </remarks>>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual SheetView CreateSheetView(GrapeCity.Spreadsheet.Worksheet worksheet)
        {
            SheetView sv = new SheetView((GrapeCity.Spreadsheet.Worksheet)(worksheet as global::SpreadWorksheet2));
            // Edit mode and row height work apply only to ordinary worksheets. Other sheet types
            // get a plain view.
            if (((GrapeCity.Spreadsheet.ISheet)worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.Worksheet)
            {
                var legacy = LegacyBehaviors;
                // First argument: on when the PropertyDefaults legacy flag is set. Second: on when
                // the Style legacy flag is clear. Third: on when the Protect legacy flag is set.
                sv.ApplyEditMode((legacy & Spread.LegacyBehaviors.PropertyDefaults) != 0,
                    (legacy & Spread.LegacyBehaviors.Style) == 0, (legacy & Spread.LegacyBehaviors.Protect) != 0, 0);
                // Row heights are recomputed only when the AutoRowHeight legacy behavior is off.
                if ((LegacyBehaviors & Spread.LegacyBehaviors.AutoRowHeight) == 0)
                    sv.UpdateAutoRowHeight();
            }
            return sv;
        }

        /// <remarks> This method is to maintain Framework extensibility </remarks>>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual SheetView CreateSheetView(NamedStyleCollection nameStyles) { return CreateSheetViewFor(null, -1, -1, true); }

        /// <summary>
        /// Sets the workbook, with feature sync, and attaches it to this control and the view. Each
        /// existing sheet view is then rebound to the workbook worksheet with the same SheetName,
        /// so matching is by name, not by position. Extra row-filter data is restored where
        /// applicable, and the named styles are attached last.
        /// </summary>
        internal void AttachWorkbook(global::SpreadWorkbookImpl wb)
        {
            Workbook = wb;
            Workbook.AttachSpread(this, spreadView);
            // The sheet count is read once before the loop starts.
            for (int i = Sheets.Count, j = 0; j < i; j++)
            {
                var sheetview = Sheets[j];
                var w = (global::SpreadWorksheet2)(object)((GrapeCity.Spreadsheet.Workbook)wb).Sheets[sheetview.SheetName];
                sheetview.ChangeWorksheet(w, null, true);

                DefaultRowFilter row = (sheetview.RowFilter as DefaultRowFilter);
                // Only views whose filter is a DefaultRowFilter restore extended data. Other
                // filters are skipped through the null-conditional call.
                row?.RestoreExtendData();
            }

            namedStyles.AttachWorkbook(wb);
        }

        /// <summary>
        /// The workbook adds a sized sheet only when both rowCount and columnCount differ from -1.
        /// Otherwise the factory creates a default-sized sheet. Example: (null, 100, -1) takes the
        /// factory path because columnCount is -1. The view gets legacy-driven edit mode and, when
        /// shareNamedStyle is true, the control's named style collection. It is not inserted into
        /// Sheets here.
        /// </summary>
        internal SheetView CreateSheetViewFor(
            string sheetName = null, int rowCount = -1, int columnCount = -1, bool shareNamedStyle = true)
        {
            SheetView sheetView = null;
            if (rowCount != -1 && columnCount != -1)
            {
                sheetView = new SheetView((GrapeCity.Spreadsheet.Worksheet)Workbook.AddSheetWithSize(rowCount, columnCount, sheetName));
            }
            else
            {
                sheetView = new SheetView((GrapeCity.Spreadsheet.Worksheet)global::WorksheetFactory.CreateWorksheetInBook(Workbook, sheetName));
            }

            var legacy = LegacyBehaviors;
            sheetView.ApplyEditMode((legacy & Spread.LegacyBehaviors.PropertyDefaults) != 0,
               (legacy & Spread.LegacyBehaviors.Style) == 0, (legacy & Spread.LegacyBehaviors.Protect) != 0, 0);
            if (shareNamedStyle) { sheetView.NamedStyles = namedStyles; }
            return sheetView;
        }

        /// <summary>
        /// Gives an existing sheet view the same legacy-driven edit mode that CreateSheetViewFor
        /// applies to new views.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetDefaultProperty(SheetView sheetView)
        {
            var legacy = LegacyBehaviors;
            sheetView.ApplyEditMode((legacy & Spread.LegacyBehaviors.PropertyDefaults) != 0,
                (legacy & Spread.LegacyBehaviors.Style) == 0, (legacy & Spread.LegacyBehaviors.Protect) != 0, 0);
        }

        /// <summary>
        /// Adds a new SheetView in the sheet index specified in sheetIndex parameter.
        /// </summary>
        /// <param name="sheetIndex">Index in the SheetView collection at which this method should insert this SheetView. If it is -1, a SheetView is added to the end.</param>
        /// <param name="sheetName">The name of the SheetView.</param>
        /// <param name="rowCount">The rowCount created to the SheetView.</param>
        /// <param name="columnCount">The columnCount created to the SheetView.</param>
        /// <param name="shareNamedStyle">When the sheetView uses the same NamedStyles as this control's NamedStyles. If false, the sheetView uses its own NamedStyles.</param>
        /// <param name="replace">Flag which decides whether to replace old sheet or not.</param>
        /// <returns>The created Sheetview.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">sheetIndex</exception>
        public SheetView AddNewSheetView(
            int sheetIndex = -1, string sheetName = null, int rowCount = -1, int columnCount = -1, bool shareNamedStyle = true,
            bool replace = false)
        {
            // Valid indices run from -1 through SheetCount inclusive. With 3 sheets, index 3
            // appends and index 4 throws.
            if ((sheetIndex > SheetCount) || (sheetIndex < -1))
            {
                throw new ArgumentOutOfRangeException("sheetIndex");
            }
            if (sheetIndex == -1)
            {
                sheetIndex = SheetCount;
            }

            // Replacement happens only when the index names an existing sheet, and removal skips
            // the reset. At SheetCount there is nothing to replace, and the new sheet is appended.
            if (replace && sheetIndex < SheetCount) Sheets.RemoveAtNoReset(sheetIndex);

            var sv = CreateSheetViewFor(sheetName, rowCount, columnCount, shareNamedStyle);
            // A view created without a name is flagged so it can be renamed.
            if (sheetName == null) sv.renameEnabled = true;

            Sheets.InsertSheetCore(sheetIndex, sv, true);
            // The view is read back from the collection after insertion. The caller gets whatever
            // object Sheets holds at that index.
            sv = Sheets[sheetIndex];

            // Legacy behaviors are applied only after the view is inside the collection.
            sv.ApplyLegacyBehaviors(LegacyBehaviors, true);

            return sv;
        }

        #endregion

        private void OnSpreadChangedStart(RalraNo sheet, int totalpagesprinted, int moepage)
        {
        }
        private void OnSpreadChangedEnd(RalraNo sheet, int nextpage, int moepage)
        {
        }

        #region TitleInfo
        [Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), FpDescription("RalraNo.TitleInfo"), NotifyParentProperty(true), RefreshProperties(RefreshProperties.Repaint)]
        public TitleInfo TitleInfo
        {
            get { return spreadView.TitleInfo; }
            set { spreadView.TitleInfo = value; }
        }

        #endregion

        #region AllowCellContentFloat

        [Category("Behavior"), DefaultValue(false), FpDescription("RalraNo.AllowCellContentFloat")]
        public bool AllowCellContentFloat
        {
            get { return spreadView.AllowCellContentFloat; }
            set { spreadView.AllowCellContentFloat = value; }
        }
        #endregion

        #region DesignMode

        /// <summary>
        /// This control handles both runtime and design time. This property tells you current situation.
        /// </summary>
        protected internal new bool DesignMode
        {
            // Re-exposes the base DesignMode as protected internal, so other types in this
            // assembly can test it.
            get { return base.DesignMode; }
        }

        #endregion

        #region ClipboardChanged

        /// <summary>
        /// Subscribers are stored in the SpreadWorkbookFactory delegate. OnClipboardChanged invokes
        /// it, and the public remove accessor tests it for null.
        /// </summary>
        private event EventHandler ClipboardChangedInternal
        {
            add { SpreadWorkbookFactory += value; }
            remove { SpreadWorkbookFactory -= value; }
        }

        /// <summary>
        /// This is called when the contents in the clip-board is changed
        /// </summary>
        [Category("Action"), FpDescription("RalraNo.ClipboardChanged")]
        public event EventHandler ClipboardChanged
        {
            add
            {
                ClipboardChangedInternal += value;
                // Monitoring starts at once only when the window handle already exists. Before
                // that, adding a subscriber does not call EnsureClipboardNotifier.
                if (IsHandleCreated) { EnsureClipboardNotifier(); }
            }
            remove
            {
                ClipboardChangedInternal -= value;
                // The notifier is released only after the last subscriber is gone.
                if (SpreadWorkbookFactory == null)
                    ReleaseClipboardNotifier(false);
            }
        }

        /// <summary>
        /// Raises the public event first. Then, if a UI manager exists, it sends that manager a
        /// state-changed event flagged as a clipboard change. The null-conditional call skips
        /// raising it when the workbook set has no manager.
        /// </summary>
        internal void NotifyClipboardChanged()
        {
            OnClipboardChanged(EventArgs.Empty);
            if (HasUIManager())
            {
                var e = new GrapeCity.Spreadsheet.UI.SystemStateEventArgs();
                e.Clipboard = true;
                var ui = (SpreadWinUIManager)Workbook.WorkbookSet.UIManager;

                ui?.RaiseStateChanged(e);
            }
        }

        /// <summary>
        /// Override to intercept the event. Call the base method to keep subscribers notified.
        /// </summary>
        protected virtual void OnClipboardChanged(EventArgs e)
        {
            SpreadWorkbookFactory?.Invoke(this, e);
        }

        #endregion

        #endregion
        #region Chart

        /// <summary>
        /// Looks up each clipboard chart by name in the sheet's drawing container. The first match
        /// is removed from Charts, after deactivating it if it was the active element. The method
        /// then returns true at once, so later charts are left alone. Returns false when no name
        /// matches.
        /// </summary>
        internal bool RemoveClipboardCharts(SheetView sheetView, FarPoint.Win.Spread.Chart.SpreadChartClipboardInfo chartClipboardInfo)
        {
            foreach (FarPoint.Win.Spread.Chart.SpreadChart item in chartClipboardInfo.Charts)
            {
                var chart = (FarPoint.Win.Spread.Chart.SpreadChart)sheetView.DrawingContainer.ContainedObjects.Find(item.Name);
                if (chart != null)
                {
                    if (windowlessElement == chart) ActiveWindowlessObject = null;
                    sheetView.Charts.Remove(chart);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes every listed chart shape by name from the sheet's drawing container. A shape
        /// that is currently active is deactivated first.
        /// </summary>
        internal void RemoveChartShapes(SheetView sheetView, FarPoint.Win.Spread.Chart.SpreadChartClipboardInfo chartClipboardInfo)
        {
            foreach (FarPoint.Win.Spread.Chart.SpreadChart item in chartClipboardInfo.Charts)
            {
                var chart = (FarPoint.Win.Spread.Chart.SpreadChart)sheetView.DrawingContainer.ContainedObjects.Find(item.Name);
                if (ActiveWindowlessObject == chart) ActiveWindowlessObject = null;
                sheetView.DrawingContainer.RemoveShape(item.Name);
            }
        }

        /// <summary>
        /// Works on the passed container, not the sheet's. For each chart, the active element is
        /// cleared when it is a chart of the same name, the shape is removed, and the element just
        /// before the removed position becomes active. Removal from the front wraps to the last
        /// element. With [A,B,C], removing B activates A, and removing A activates C. An empty
        /// container leaves nothing active.
        /// </summary>
        internal void RemoveChartShapesAndUpdateActive(SheetView sheetView, FarPoint.Win.Spread.Chart.SpreadChartClipboardInfo chartClipboardInfo, FarPoint.Win.Spread.DrawingSpace.SpreadShapesContainer drawingContainer)
        {
            foreach (FarPoint.Win.Spread.Chart.SpreadChart item in chartClipboardInfo.Charts)
            {
                if (windowlessElement is FarPoint.Win.Spread.Chart.SpreadChart && ((FarPoint.Win.Spread.Chart.SpreadChart)windowlessElement).Name.Equals(item.Name)) ActiveWindowlessObject = null;
                // The position is taken before removal, so it still refers to the removed shape's
                // slot.
                var index = drawingContainer.ContainedObjects.IndexOf(drawingContainer.ContainedObjects.Find(item.Name));
                drawingContainer.RemoveShape(item.Name);
                if (drawingContainer.ContainedObjects.Count != 0)
                    ActiveWindowlessObject = (ElementWindowless)(index == 0 ? drawingContainer.ContainedObjects[drawingContainer.ContainedObjects.Count - 1] : drawingContainer.ContainedObjects[index - 1]);
                else
                    ActiveWindowlessObject = null;
            }
        }

        internal static bool IsSpreadChart(object windowlessObj)
        {
            return windowlessObj != null && windowlessObj is FarPoint.Win.Spread.Chart.SpreadChart;
        }

        /// <summary>
        /// Applies only to charts; other objects are ignored. Turns off the tooltip, removes resize
        /// grips and hides the view's chart indicator. An open context menu is closed with the
        /// AppFocusChange reason.
        /// </summary>
        internal void DeactivateChart(SpreadView spv, object windowlessObj)
        {
            if (windowlessObj != null && windowlessObj is FarPoint.Win.Spread.Chart.SpreadChart)
            {
                var chart = (FarPoint.Win.Spread.Chart.SpreadChart)windowlessObj;
                chart.DisableTooltip();
                chart.deleteGripsIfVisible();
                spv.HideChartIndicator();
                if (chart.ContextMenuStrip != null)
                {
                    if (chart.ContextMenuStrip.Visible)
                    {
                        chart.ContextMenuStrip.Close(ToolStripDropDownCloseReason.AppFocusChange);
                    }
                }
            }
        }

        /// <summary>
        /// Counterpart of DeactivateChart for charts: turns on the tooltip, draws grips if they are
        /// hidden, and shows the view's indicator for this chart.
        /// </summary>
        internal void ActivateChart(SpreadView spv, object windowlessObj)
        {
            if (windowlessObj != null && windowlessObj is FarPoint.Win.Spread.Chart.SpreadChart)
            {
                var chart = (FarPoint.Win.Spread.Chart.SpreadChart)windowlessObj;
                chart.EnableTooltip();
                chart.drawGripsIfNotVisible();
                spv.ShowChartIndicator(chart);
            }
        }

        /// <summary>
        /// Returns true when the key is consumed. Escape, with or without Shift, invokes the view's
        /// lg delegate when the chart is locked and lg is set; an unlocked chart decides in its own
        /// ProcessDialogKey. Tab and the listed Shift or Control navigation keys are reported as
        /// handled only while the view is chart-locked or the chart is captured. Everything else
        /// returns false.
        /// </summary>
        private bool HandleChartDialogKey(SpreadView sv, ElementWindowless windowlessObj, Keys keyData)
        {
            if (windowlessObj != null && windowlessObj is FarPoint.Win.Spread.Chart.SpreadChart)
            {
                if (keyData == Keys.Escape || keyData == (Keys.Shift | Keys.Escape))
                {
                    if (sv.isChartLocked)
                    {
                        if (sv.lg != null)
                        {
                            sv.lg.Invoke();
                            return true;
                        }
                    }
                    else
                    {
                        var chart = (FarPoint.Win.Spread.Chart.ChartShape)windowlessObj;
                        if (chart.ProcessDialogKey(keyData))
                            return true;
                    }
                }
                else if (keyData == Keys.Tab || keyData == (Keys.Shift | Keys.Tab) ||
                            keyData == (Keys.Shift | Keys.Home) || keyData == (Keys.Shift | Keys.End) ||
                            keyData == (Keys.Shift | Keys.PageUp) || keyData == (Keys.Shift | Keys.PageDown) ||
                            keyData == (Keys.Control | Keys.Home) || keyData == (Keys.Control | Keys.End) ||
                            keyData == (Keys.Control | Keys.PageUp) || keyData == (Keys.Control | Keys.PageDown))
                {
                    var chart = (FarPoint.Win.Spread.Chart.SpreadChart)windowlessObj;
                    if (sv.isChartLocked || chart.ChartCaptured)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Applies only to charts. When the chart is not being dragged, an active inner element has
        /// its change cancelled and the chart view redrawn. Otherwise all move and resize flags are
        /// cleared, and any capture is ended with EndCapture(true). The tooltip is disabled in
        /// every chart case, even during a drag.
        /// </summary>
        private void ReleaseChartCapture(ElementWindowless windowlessObj)
        {
            if (windowlessObj != null && windowlessObj is FarPoint.Win.Spread.Chart.SpreadChart)
            {
                var chart = (FarPoint.Win.Spread.Chart.SpreadChart)windowlessObj;
                if (!chart.IsDragging)
                {
                    if (chart.activeInnerObject != null)
                    {
                        chart.ChangingCancel();
                        ((FarPoint.Win.Spread.Chart.ChartShape)chart).InvalidateChartView();
                    }
                    else
                    {
                        chart._isMoving = chart.resizingStarted = chart._isMovingStarted = chart._isResizingSet = false;
                        if (chart.ChartCaptured)
                        {
                            chart.ChartCaptured = false;
                            chart.EndCapture(true);
                        }
                    }
                }
                chart.DisableTooltip();
            }
        }

        private void ForwardChartMouseEvent(ElementWindowless windowlessObj, MouseEventArgs e)
        {
            if (windowlessObj != null && windowlessObj is FarPoint.Win.Spread.Chart.SpreadChart)
            {
                var wObj = (FarPoint.Win.Spread.Chart.SpreadChart)windowlessObj;
                wObj.OnForwardedMouse(e);
            }
        }

        /// <summary>
        /// True when any move or resize flag or the capture flag is set on a chart. Any other
        /// object yields false.
        /// </summary>
        private bool IsChartBusy(ElementWindowless windowlessObj)
        {
            if (windowlessObj != null && windowlessObj is FarPoint.Win.Spread.Chart.SpreadChart)
            {
                var chart = (FarPoint.Win.Spread.Chart.SpreadChart)windowlessObj;
                return chart._isMovingStarted || chart._isResizingSet || chart._isMoving || chart.resizingStarted || chart.ChartCaptured;
            }
            return false;
        }

        internal void EnableChartTooltipFor(ElementWindowless windowlessObj)
        {
            if (windowlessObj != null && windowlessObj is FarPoint.Win.Spread.Chart.SpreadChart)
            {
                var chart = (FarPoint.Win.Spread.Chart.SpreadChart)windowlessObj;
                chart.EnableTooltip();
            }
        }
        #endregion
        #region Clipboard

        /// <summary>
        /// ClipboardChanged fires only when the clipboard holds one of the five formats tested
        /// here. While the workbook set has a cut or copy pending, the view's copy selection is
        /// cleared and the method returns without a UI state event. Otherwise a UI manager, if
        /// present, gets a clipboard state event. Requires a workbook.
        /// </summary>
        private void HandleClipboardEvent(object sender, EventArgs e)
        {
            if (IsClipboardFormatAvailable(cellClipboardFormat) ||
                IsClipboardFormatAvailable(richClipboardFormat) ||
                IsClipboardFormatAvailable(oemTextFormatId) ||
                IsClipboardFormatAvailable(cellInfoFormatId) ||
                IsClipboardFormatAvailable(biffClipboardFormat))
            {
                NotifyClipboardChanged();
            }
            if (workbook.WorkbookSet.CutCopyMode != GrapeCity.Spreadsheet.CutCopyMode.None)
            {
                ActiveView.ClearCopyingSelection();
                return;
            }
            if (HasUIManager())
            {
                var ev = new GrapeCity.Spreadsheet.UI.SystemStateEventArgs();
                ev.Clipboard = true;
                NotifyUIState(ev);
            }
        }

        #endregion

        #region Designer Information

        #region AutoLaunchSpreadDesigner

        /// <summary>
        /// Preference that indicates whether the Spread Designer tool
        /// is launched automatically when you insert a new Spread control
        /// on a Windows form.
        /// </summary>
        [
        DesignOnly(true),
        DefaultValue(true),
        Category("Design"),
        FpDescription("RalraNo.AutoLaunchDesigner"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public virtual bool AutoLaunchSpreadDesigner
        {
            // Reads the AutoLaunchDesigner value under the Startup category, defaulting to true.
            // Convert.ToBoolean parses the stored "True" or "False" strings.
            get { return Convert.ToBoolean(GetDesignerSetting("Startup", "AutoLaunchDesigner", true)); }
            set
            {
                bool setting = Convert.ToBoolean(GetDesignerSetting("Startup", "AutoLaunchDesigner", true));
                bool success = this.TrySetDesignerSetting("AutoLaunchDesigner", (setting == true) ? "False" : "True");
                // On a failed write the user sees a localized message box; nothing is thrown.
                if (!success)
                {
                    string unableToSave = global::SpreadResources.ResourceStrings2.GetString("SpreadDesigner.UnabletoSaveAutoLaunch");
                    MessageBox.Show(unableToSave);
                }
            }
        }

        #endregion

        #region GetDesignerSetting

        /// <summary>
        /// Gets a given Spread Designer Setting from HKEY_CURRENT_USER.
        /// If not found, returns the default value.
        /// </summary>
        /// <returns>Returns the set value in the registry if found, or the
        /// value defaultIfNotFound if not found</returns>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Object GetDesignerSetting(string category, string key, Object defaultIfNotFound)
        {
            // The lookup path is a fixed designer settings path under HKEY_CURRENT_USER, with the
            // category appended as the last subkey.
            string REGPATH = "Software\\VB and VBA Program Settings\\FarPoint.Win.Spread.Design\\";
            Object returnVal = null;
            bool isRetValSet = false;


            // A null or empty key or category skips the registry entirely and returns the default.
            if ((key != null) && (key.Length != 0) &&
                (category != null) && (category.Length != 0))
            {
                REGPATH = REGPATH + category;

                //getting value from HKEY_CURRENT_USER
                RegistryKey currentUserKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REGPATH);
                if (currentUserKey != null)
                {
                    // The default applies only when the category key is missing. If the key exists
                    // but holds no such value, GetValue yields null, and that null is returned.
                    returnVal = currentUserKey.GetValue(key);
                    isRetValSet = true;
                    currentUserKey.Close();
                }
            }
            if (!isRetValSet)
            {
                returnVal = defaultIfNotFound;
            }

            return returnVal;
        }

        #endregion
        #region helper functions to open/create required keys
        /// <summary>
        /// Opens the chain from Software down to the designer key's Startup subkey for writing.
        /// Each missing level is created and then reopened writable, because the CreateSubKey
        /// results are not kept. Any exception is swallowed, so the result is the Startup key or
        /// null. The intermediate keys are closed in finally. The returned key belongs to the
        /// caller, who must close it.
        /// </summary>
        private static RegistryKey OpenSettingsKey()
        {
            RegistryKey swKey = null;
            RegistryKey vbvbaPgmStgKey = null;
            RegistryKey designerSubKey = null;
            RegistryKey startupSubKey = null;

            try
            {
                swKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", true);

                vbvbaPgmStgKey = swKey.OpenSubKey("VB and VBA Program Settings", true);
                if (vbvbaPgmStgKey == null)
                {
                    swKey.CreateSubKey("VB and VBA Program Settings");
                    vbvbaPgmStgKey = swKey.OpenSubKey("VB and VBA Program Settings", true);
                }

                designerSubKey = vbvbaPgmStgKey.OpenSubKey("FarPoint.Win.Spread.Design", true);
                if (designerSubKey == null)
                {
                    vbvbaPgmStgKey.CreateSubKey("FarPoint.Win.Spread.Design");
                    designerSubKey = vbvbaPgmStgKey.OpenSubKey("FarPoint.Win.Spread.Design", true);
                }

                // The path always ends at Startup, so every value TrySetDesignerSetting writes
                // lands under that subkey.
                startupSubKey = designerSubKey.OpenSubKey("Startup", true);
                if (startupSubKey == null)
                {
                    designerSubKey.CreateSubKey("Startup");
                    startupSubKey = designerSubKey.OpenSubKey("Startup", true);
                }
            }
            catch
            {
                // Catch absolutely any exception.
            }
            finally
            {
                if (vbvbaPgmStgKey != null)
                {
                    vbvbaPgmStgKey.Close();
                }

                if (designerSubKey != null)
                {
                    designerSubKey.Close();
                }
            }
            return startupSubKey;
        }

        #endregion

        /// <summary>
        /// Sets a given Designer Setting - to be stored in the registry
        /// </summary>
        /// <param name="key">Name of setting to be stored</param>
        /// <param name="value">The value to be saved - must be a string</param>
        /// <returns>Boolean indicating success or failure</returns>
        internal bool TrySetDesignerSetting(string key, string value)
        {
            // Nothing is written unless key is non-empty and value is non-null.
            if (key != null && key.Length != 0 && value != null)
            {
                RegistryKey designerKey;

                try
                {
                    designerKey = OpenSettingsKey();
                }
                catch
                {
                    return false;
                }

                if (designerKey != null)
                {
                    try
                    {
                        // Stored as a registry string, which the getter later parses with
                        // Convert.ToBoolean.
                        designerKey.SetValue(key, (object)value);
                    }
                    catch
                    {
                        // The key is closed on both the failure path and the success path.
                        designerKey.Close();
                        return false;
                    }
                    designerKey.Close();
                }
            }

            return true;
        }
        #endregion


        #region Status Bar

        #region StatusBarVisible

        /// <summary>
        /// ApplyStatusBarVisibility runs even when the flag is unchanged. A status bar whose
        /// Visible state differs from the flag is brought back in line.
        /// </summary>
        [Category("Behavior"), DefaultValue(false),
        FpDescription("RalraNo.StatusBarVisible")]
        public bool StatusBarVisible
        {
            get { return showStatusBar; }
            set
            {
                if (value != showStatusBar)
                {
                    showStatusBar = value;
                }

                // Show the status bar if it isn't shown yet
                ApplyStatusBarVisibility();
            }
        }

        /// <summary>
        /// Acts only when the status bar's Visible differs from StatusBarVisible. Layout is
        /// suspended while it is toggled, the view bounds are recomputed from the client rectangle,
        /// and the control repaints before layout resumes. Requires a status bar, since StatusBar
        /// is dereferenced.
        /// </summary>
        private void ApplyStatusBarVisibility()
        {
            if (StatusBar.Visible != StatusBarVisible)
            {
                SuspendLayout();
                StatusBar.Visible = StatusBarVisible;
                if (spreadView != null)
                {
                    spreadView.SetViewBounds(base.ClientRectangle.X, base.ClientRectangle.Y,
                        base.ClientRectangle.Width, base.ClientRectangle.Height);
                }
                Invalidate();
                ResumeLayout();
            }
        }

        #endregion

        #region StatusBar

        internal FpStatusBar StatusBar2
        {
            get
            {
                return statusBar;
            }
            set
            {
                // The old status bar is unhooked, removed from Controls and disposed, so it must
                // not be reused. A non-null value is required, because it is dereferenced right
                // after assignment. skinSuppressed is true only for the duration of Controls.Add.
                if (statusBar != value)
                {
                    if (statusBar != null)
                    {
                        statusBar.SizeChanged -= new EventHandler(OnStatusBarSizeChanged);
                        Controls.Remove(statusBar);
                        statusBar.Dispose();
                    }
                    statusBar = value;
                    statusBar.Owner = this;
                    statusBar.skinSuppressed = true;
                    Controls.Add(statusBar);
                    statusBar.skinSuppressed = false;
                    statusBar.SizeChanged += new EventHandler(OnStatusBarSizeChanged);
                }
            }
        }

        /// <summary>
        /// Same bounds, repaint and layout sequence as ApplyStatusBarVisibility. It keeps the
        /// view's bounds current whenever the hosted status bar changes size.
        /// </summary>
        void OnStatusBarSizeChanged(object sender, EventArgs e)
        {
            SuspendLayout();
            if (spreadView != null)
            {
                spreadView.SetViewBounds(base.ClientRectangle.X, base.ClientRectangle.Y,
                    base.ClientRectangle.Width, base.ClientRectangle.Height);
            }
            Invalidate();
            ResumeLayout();
        }

        /// <summary>
        /// Read-only interface view of the hosted status bar. Replacing it goes through StatusBar2.
        /// </summary>
        [Browsable(false)]
        public IFpStatusBar StatusBar => statusBar;

        #endregion

        #endregion
    }
}
