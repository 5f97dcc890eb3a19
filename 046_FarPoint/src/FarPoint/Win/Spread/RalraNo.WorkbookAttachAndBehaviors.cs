/*
 * Connects the spreadsheet control to a SpreadWorkbookImpl and controls the behavior flags that
 * decide how its sheets, styles and designer properties appear. Attach swaps workbooks: it
 * registers a UI manager on the workbook set when the set has none, detaches and closes the
 * previous workbook, rebinds named styles, picks a data-area renderer from the workbook's style
 * mode, and wraps each worksheet in a new SheetView. The LegacyBehaviors setter clears undo
 * history and resets the workbook when sheets exist, then reconfigures calculation compatibility,
 * style compositors, locking and each sheet's edit mode. WorkbookData moves the workbook in and
 * out as an Excel stream for resource serialization, gated by ShouldSerializeAsResource. The
 * ICustomTypeDescriptor members send property lookups through FilterDesignerProperties, which
 * hides properties by design mode, style mode and designer behaviors.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread {
    public partial class RalraNo : 
        Control, 
        System.ComponentModel.ISupportInitialize,
        IWindowlessChildSupport,
        DrawingSpace.IHostChildControls,
        FarPoint.Win.Touch.IManipulationEvents,
        ITouchStatusProvider,
        FarPoint.Win.Touch.ITouchEvents,
        ICustomTypeDescriptor,
        ISerializeSupport,
        ISerializeSupport3,
        ISerializeStyles,
        ISerializeStyles2,
        ISerializeData,
        ISerializePresentation2,
        ISerializePresentation,
        ISerializeSettings,
        ISerializeDrawing,
        ISheetViewInitializer,
        IInternalCommunication
    {
        /// <summary>
        /// Takes the enumeration from CalcFunctionResolver, not from the workbook set's calculation
        /// engine that the volatile-cell methods below use.
        /// </summary>
        public System.Collections.Generic.IEnumerator<GrapeCity.CalcEngine.Function> GetCustomFunctionEnumerator()
        {
            return CalcFunctionResolver.GetFunctionEnumerator();
        }

        /// <summary>
        /// Passes the engine's result through unchanged; RefreshVolatileCells treats true as the
        /// signal to repaint.
        /// </summary>
        public bool TriggerVolatileCells()
        {
            return ((GrapeCity.Spreadsheet.WorkbookBase)(Workbook)).WorkbookSet.CalculationEngine.TriggerVolatileCells();
        }

        /// <summary>
        /// Does nothing unless the engine's Calculation setting equals the value 1. In that mode
        /// the whole view is invalidated, but only when triggering volatile cells returns true, so
        /// a false result causes no repaint.
        /// </summary>
        internal void RefreshVolatileCells()
        {
            if (((GrapeCity.Spreadsheet.WorkbookBase)(Workbook)).WorkbookSet.CalculationEngine.Calculation == (GrapeCity.Spreadsheet.Calculation)1)
            {
                if (this.TriggerVolatileCells())
                {
                    this.spreadView.InvalidateCells(-1, -1, -1, -1);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ClearCachedStyle()
        {
            Workbook.ClearSheetStyleCaches(false);
        }

        /// <summary>
        /// The form is bound to this control. With showForm false it is built and returned without
        /// being shown, so the caller can show it later; the caller keeps the returned instance
        /// either way.
        /// </summary>
        public Form ShowCellValidatorsForm(Form parent, bool autoYes, bool showForm = true)
        {
            DataValidatorEditorForm form = new DataValidatorEditorForm(this, autoYes);
            if (showForm)
            {
                form.Show(parent);
            }
            return form;
        }

        /// <summary>
        /// Works like ShowCellValidatorsForm but builds a DataValidationForm. The autoYes argument
        /// goes to the form's constructor unchanged.
        /// </summary>
        public Form ShowDataValidationForm(Form parent, bool autoYes, bool showForm = true)
        {
            DataValidationForm form = new DataValidationForm(this, autoYes);
            if (showForm)
            {
                form.Show(parent);
            }
            return form;
        }

        /// <summary>
        /// Creates a fresh worksheet inside this control's workbook and binds the SheetView to it.
        /// It then applies the control's current LegacyBehaviors, the same call Attach makes for
        /// each sheet, so a sheet made this way behaves like one created during Attach.
        /// </summary>
        void ISheetViewInitializer.Initialize(SheetView sheetView)
        {
            sheetView.InitializeSheet(global::WorksheetFactory.CreateWorksheetInBook(Workbook, null), false, null, false, true);
            sheetView.ApplyLegacyBehaviors(this.LegacyBehaviors, true);
        }

        /// <summary>
        /// Has an effect only when the control is sited in a designer. A sheet is added to the
        /// container under its sheetName only when it has no Site yet, so repeated calls skip
        /// sheets already added. Renaming is turned off for each sheet added. The sheet count is
        /// read once before the loop.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void UpdateDesignTime()
        {
            if (this.Site != null)
            {
                int index = 0;
                int count = this.Sheets.Count;
                while (index < count)
                {
                    SheetView sheet = this.Sheets[index];
                    if (sheet.Site == null)
                    {
                        this.Site.Container.Add(sheet, sheet.sheetName);
                        sheet.renameEnabled = false;
                    }
                    index++;
                }
            }
        }

        /// <summary>
        /// Sheets whose ValidationsInternal is null are skipped; only sheets that hold validations
        /// get EnsureDataValidationNote.
        /// </summary>
        internal void RefreshSheetValidations()
        {
            foreach (SheetView sheetView in this.Sheets)
            {
                if (sheetView.ValidationsInternal != null)
                {
                    sheetView.EnsureDataValidationNote();
                }
            }
        }

        /// <summary>
        /// Assigning null installs a new DefaultSpreadSkin bound to this control, so after any
        /// assignment the field holds a skin. The status bar is reskinned only when it exists, is
        /// shown, and no active Skin supplies its own StatusBarSkin. The layout is reset on every
        /// assignment, even when the same skin is assigned again.
        /// </summary>
        [FpDescription("RalraNo.DefaultSkin")]
        [Category("Appearance")]
        [TypeConverter(typeof(SpreadSkinConverter2))]
        public SpreadSkin DefaultSkin
        {
            get
            {
                return defaultSkin;
            }
            set
            {
                defaultSkin = value;
                if (defaultSkin == null)
                {
                    defaultSkin = new DefaultSpreadSkin(this);
                }
                if (statusBar != null && showStatusBar)
                {
                    if (Skin == null || Skin.StatusBarSkin == null)
                    {
                        statusBar.ApplySkin(defaultSkin.StatusBarSkin);
                    }
                }
                spreadView.ResetLayout();
            }
        }

        /// <summary>
        /// An explicit Skin always takes precedence. DefaultSkin is used only when Skin is null.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public SpreadSkin ActiveSkin
        {
            get
            {
                return this.Skin ?? this.DefaultSkin;
            }
        }

        /// <summary>
        /// Returns the same object held by Workbook, typed as the IWorkbook interface.
        /// </summary>
        public GrapeCity.Spreadsheet.IWorkbook AsWorkbook()
        {
            return Workbook;
        }

        /// <summary>
        /// Attach calls this only when the workbook set has no UI manager registered yet. The
        /// argument is cast to WorkbookSet, so a set of any other type makes the cast throw
        /// InvalidCastException. Override to supply a different manager.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual SpreadWinUIManager GetUIManager(GrapeCity.Spreadsheet.IWorkbookSet workbookSet)
        {
            return new SpreadWinUIManager((GrapeCity.Spreadsheet.WorkbookSet)(object)workbookSet);
        }

        /// <summary>
        /// Returns false, changing nothing, when the argument is null, is not a SpreadWorkbookImpl,
        /// or is already attached to a control (its spreadControl is set). Returns true after a
        /// successful swap.
        /// </summary>
        public bool Attach(GrapeCity.Spreadsheet.IWorkbook workbook)
        {
            SpreadWorkbookImpl workbook1 = workbook as SpreadWorkbookImpl;
            if (workbook1 != null)
            {
                if (workbook1.spreadControl != null)
                {
                    return false;
                }
                // The workbook's set must be a CustomWorkbookSet or this cast throws. A UI manager
                // is registered at most once per set, because IsUIManagerAvailable is checked
                // first.
                CustomWorkbookSet workbookSet = (CustomWorkbookSet)(object)((GrapeCity.Spreadsheet.WorkbookBase)(workbook1)).WorkbookSet;
                if (!workbookSet.IsUIManagerAvailable())
                    ((GrapeCity.Spreadsheet.WorkbookSet)(workbookSet)).RegisterUIManager((GrapeCity.Spreadsheet.UI.UIManager)(this.GetUIManager(workbookSet)));
                // The previous workbook is torn down in a fixed order: sheet views are reset while
                // it is still attached, then it is detached, then closed. Only after that is the
                // new workbook stored.
                SpreadWorkbookImpl old = this.Workbook;
                if (old != null)
                {
                    this.ResetSheets(false);
                    old.AttachSpread(null, null);
                    ((GrapeCity.Spreadsheet.Workbook)(old)).Close(false, null, true);
                }
                // The field is assigned before AttachSpread, so code reached from AttachSpread
                // already sees the new workbook through this control.
                this.Workbook = workbook1;
                workbook1.AttachSpread(this, this.spreadView);
                // Named styles from the previous workbook are cleared before the collection is
                // pointed at the new one.
                if (this.NamedStyles.Count > 0)
                    this.NamedStyles.Clear();
                this.NamedStyles.ReplaceWorkbook(workbook1);
                // The workbook's own style mode overrides the Style flag. Flattened styles clear
                // the flag and use UniversalCellType; otherwise the flag is set and
                // GeneralCellType is used. The field is written directly, bypassing the
                // LegacyBehaviors setter, so no reset or undo clearing happens here. The renderer
                // is replaced only when the default skin is a DefaultSpreadSkin.
                if (((GrapeCity.Spreadsheet.Workbook)(workbook1)).Styles.IsFlattenStyles)
                {
                    this.legacyBehaviors &= ~LegacyBehaviors.Style;
                    DefaultSpreadSkin ld = this.defaultSkin as DefaultSpreadSkin;
                    if (ld != null)
                        ld.DataAreaRenderer = FarPoint.Win.Spread.CellType.UniversalCellType.Instance;
                }
                else
                {
                    this.legacyBehaviors |= LegacyBehaviors.Style;
                    DefaultSpreadSkin ld = this.defaultSkin as DefaultSpreadSkin;
                    if (ld != null)
                        ld.DataAreaRenderer = new CellType.GeneralCellType();
                }
                // The foreach casts each ISheet to Worksheet, so each sheet in the workbook must
                // be a Worksheet. The three flags are read from legacyBehaviors after the style
                // adjustment above. Each SheetView is added to Sheets before its edit mode and
                // behaviors are applied.
                foreach (GrapeCity.Spreadsheet.Worksheet sheet in (System.Collections.Generic.IEnumerable<GrapeCity.Spreadsheet.ISheet>)((GrapeCity.Spreadsheet.Workbook)(workbook1)).Sheets)
                {
                    bool propertyDefaults = (this.legacyBehaviors & LegacyBehaviors.PropertyDefaults) != 0;
                    bool useExcelStyle = (this.legacyBehaviors & LegacyBehaviors.Style) == 0;
                    bool protect = (this.legacyBehaviors & LegacyBehaviors.Protect) != 0;
                    SheetView sheetView = new SheetView(sheet);
                    this.Sheets.Add(sheetView);
                    sheetView.ApplyEditMode(propertyDefaults, useExcelStyle, protect, 0);
                    sheetView.ApplyLegacyBehaviors(this.legacyBehaviors, true);
                }
                // After all sheets are added, only the active sheet refreshes its views. With no
                // active sheet this step is skipped.
                if (this.ActiveSheet != null)
                {
                    this.ActiveSheet.RefreshSpreadViews();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The mask -97 clears the bits worth 32 and 64 before the comparison with 155, so those
        /// two bits never affect the result. Example: features 187 (155 plus 32) masked give 155,
        /// so this returns false and the value is not serialized; features 154 give true.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeCalFeatures()
        {
            return (((int)((GrapeCity.Spreadsheet.WorkbookBase)(this.workbook)).WorkbookSet.CalculationEngine.CalcFeatures & -97)) != 155;
        }

        /// <summary>
        /// The getter returns null while resetting or when resource serialization does not apply.
        /// Otherwise it saves the workbook into a ChunkedMemoryStream with the fixed flag value and
        /// returns that stream only when SaveExcel reports success. A failed save returns null.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public object WorkbookData
        {
            get
            {
                if (this.isResetting || !this.ShouldSerializeAsResource())
                    return (object)null;
                GrapeCity.Core.ChunkedMemoryStream chunkedMemoryStream = new GrapeCity.Core.ChunkedMemoryStream();
                return this.SaveExcel((Stream)chunkedMemoryStream, unchecked((FarPoint.Excel.ExcelSaveFlags)(-1073741808))) ? (object)chunkedMemoryStream : (object)null;
            }
            // The setter is ignored when resource serialization does not apply. A Stream is
            // rewound to its start before opening; a byte array is wrapped in a MemoryStream. Any
            // other value, including null, resets the sheets, and so does an open that returns
            // false.
            set
            {
                if (!this.ShouldSerializeAsResource())
                    return;
                Stream stream;
                if (value is Stream)
                {
                    stream = (Stream)value;
                    stream.Seek(0L, SeekOrigin.Begin);
                }
                else
                {
                    if (!(value is byte[]))
                        stream = null;
                    else
                        stream = (Stream)new MemoryStream((byte[])value);
                }
                if (stream != null)
                {
                    if (!this.OpenExcel(stream, (FarPoint.Excel.ExcelOpenFlags)1073741824))
                        this.ResetSheets(false);
                }
                else
                    this.ResetSheets(false);
            }
        }

        /// <summary>
        /// Follows the designer's ShouldSerialize naming pattern. WorkbookData is written only
        /// while SerializingWorkbookData is switched on and ShouldSerializeAsResource also agrees.
        /// </summary>
        private bool ShouldSerializeWorkbookData()
        {
            return this.serializingWorkbookData && this.ShouldSerializeAsResource();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SerializingWorkbookData {
            get => this.serializingWorkbookData;
            set => this.serializingWorkbookData = value;
        }

        /// <summary>
        /// True when the Style legacy flag is clear, or when the workbook reports at least one link
        /// source even in legacy style mode.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeAsResource()
        {
            return (this.LegacyBehaviors & LegacyBehaviors.Style) == 0 || (this.AsWorkbook().LinkSources.Length) != 0;
        }

        /// <summary>
        /// Delegates to ActiveView, so the answer reflects only the currently active view.
        /// </summary>
        internal bool IsSheetDisplayed(SheetView sheet)
        {
            return this.ActiveView.IsSheetShown(sheet);
        }

        /// <summary>
        /// The local designerBehaviors holds the bits that differ between the old and new values.
        /// rightToLeft is set only when AllowDragFill goes from on to off, and it is passed to
        /// ResetAllLayouts. activeSheet2 is read after the new flags are stored but before any
        /// index change below, so comparing it with activeSheet detects whether the flag change
        /// alone changed the active sheet.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DesignerBehaviors DesignerBehaviors {
            get => this.designerBehaviors;
            set {
                SheetView activeSheet = this.ActiveSheet;
                DesignerBehaviors designerBehaviors = this.designerBehaviors ^ value;
                bool flag = (this.designerBehaviors & DesignerBehaviors.AllowDragFill) != 0;
                this.designerBehaviors = value;
                bool rightToLeft = false;
                if (flag && (this.designerBehaviors & DesignerBehaviors.AllowDragFill) == 0)
                    rightToLeft = true;
                SheetView activeSheet2 = this.ActiveSheet;
                // With ShowHiddenSheets on, the leftmost visible tab is moved back to the active
                // sheet when it lies past it, so the active tab cannot be scrolled out of view.
                if ((this.designerBehaviors & DesignerBehaviors.ShowHiddenSheets) != 0)
                {
                    if (activeSheet2 != null && this.ActiveView2.LeftTab > this.ActiveSheetIndex)
                        this.ActiveView2.LeftTab = this.ActiveSheetIndex;
                }
                else if (this.IsDesignerBehaviorEnabled)
                {
                    // In Designer mode with no active sheet, the first visible sheet found from
                    // index 0 is taken. The view's index is written only when it differs from the
                    // workbook's. If no sheet is found, the index stays -1 and both scroll bars
                    // are updated instead.
                    int activeSheetIndex = this.ActiveSheetIndex;
                    if (activeSheetIndex == -1)
                    {
                        SheetView sheetView = this.spreadView.FindNextVisibleSheetView(0);
                        if (sheetView != null)
                        {
                            activeSheetIndex = this.spreadView.Sheets.IndexOf(sheetView);
                        }
                    }
                    if (activeSheetIndex != -1 && ((GrapeCity.Spreadsheet.Workbook)this.workbook).ActiveSheetIndex != activeSheetIndex)
                    {
                        this.spreadView.ActiveSheetIndex = activeSheetIndex;
                    }
                    if (activeSheetIndex < 0)
                    {
                        this.spreadView.UpdateHorizontalScrollBars(false);
                        this.spreadView.UpdateVerticalScrollBars(false);
                    }
                }
                // The status bar is updated only in DesignMode. The layout reset that follows runs
                // on every assignment.
                if (this.IsDesignBehaviorEnabled)
                    this.ApplyStatusBarVisibility();
                this.spreadView.ResetAllLayouts(rightToLeft);
                // When the active sheet changed, the name box list is rebuilt before RefreshState.
                // When it did not change and ShowHiddenSheets is the only changed bit, the setter
                // returns early and skips RefreshState. Example: old value ShowHiddenSheets, new
                // value none, same sheet; the difference is exactly ShowHiddenSheets, so it
                // returns.
                if (activeSheet != activeSheet2)
                {
                    NameBox nameTextBox = this.ActiveView2.NameTextBox;
                    if (nameTextBox != null)
                        nameTextBox.RefreshNameList();
                }
                else if (designerBehaviors == DesignerBehaviors.ShowHiddenSheets)
                    return;
                this.RefreshState((GrapeCity.Spreadsheet.UI.StateType)0);
            }
        }

        /// <summary>
        /// Tests the DesignMode flag. IsDesignerBehaviorEnabled below tests the separate Designer
        /// flag, and the two names differ only slightly.
        /// </summary>
        internal bool IsDesignBehaviorEnabled
        {
            get
            {
                return (this.DesignerBehaviors & DesignerBehaviors.DesignMode) != 0;
            }
        }

        internal bool IsDesignerBehaviorEnabled
        {
            get
            {
                return (this.DesignerBehaviors & DesignerBehaviors.Designer) != 0;
            }
        }

        /// <summary>
        /// Assigning the current value does nothing. Any other value clears undo history and, when
        /// sheets exist, destroys them as designer components (only when sited) and resets the
        /// workbook before the new flags are applied.
        /// </summary>
        [FpDescription("RalraNo.LegacyBehaviors")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DefaultValue(LegacyBehaviors.All)]
        [Editor(typeof(FarPoint.Win.Spread.Design.LegacyBehaviorsEditor), typeof(UITypeEditor))]
        [NotifyParentProperty(true)]
        [Category("Behavior")]
        public FarPoint.Win.Spread.LegacyBehaviors LegacyBehaviors
        {
            get
            {
                return this.legacyBehaviors;
            }
            set
            {
                if (this.legacyBehaviors == value)
                    return;
                this.UndoManager.ClearHistory();
                GrapeCity.Spreadsheet.WorkbookSet workbookSet;
                GrapeCity.Spreadsheet.StyleTable styles;
                bool propertyDefaults;
                bool useExcelStyle;
                bool protect;
                if (this.Sheets.Count != 0)
                {
                    if (this.Site != null)
                    {
                        IDesignerHost service = (IDesignerHost)this.Site.GetService(typeof(IDesignerHost));
                        // Components are destroyed from the last index down to the first, through
                        // the designer host taken from the Site.
                        for (int index = this.Sheets.Count - 1; index >= 0; --index)
                        {
                            SheetView component = this.Sheets[index];
                            service.DestroyComponent((IComponent)component);
                        }
                    }
                    ((GrapeCity.Spreadsheet.Workbook)(this.workbook)).Reset();
                }
                // The field is stored before the reconfiguration below, so code it calls reads the
                // new flags through LegacyBehaviors.
                this.legacyBehaviors = value;
                workbookSet = ((GrapeCity.Spreadsheet.WorkbookBase)(this.Workbook)).WorkbookSet;
                // The workbook set's default behavior bit follows KeepFormulaOnSetValue only when
                // the set holds exactly one workbook, so a set shared by several workbooks keeps
                // its defaults. The next statement always switches the evaluation context's Excel
                // compatibility: it is on exactly when the CalculationEngine flag is clear.
                if (workbookSet.Workbooks.Count == 1)
                {
                    if ((value & LegacyBehaviors.KeepFormulaOnSetValue) != 0)
                        workbookSet.DefaultBehaviors |= (GrapeCity.Spreadsheet.Behaviors)2L;
                    else
                        workbookSet.DefaultBehaviors &= ~(GrapeCity.Spreadsheet.Behaviors)2L;
                }
                ((GrapeCity.Spreadsheet.Win.SpreadWinEvaluationContext)(object)workbookSet.CalculationEngine.EvaluationContext).IsExcelCompatible = (value & LegacyBehaviors.CalculationEngine) == 0;
                // Excel styles remove the low-layer compositor, reject compositors and use
                // UniversalCellType. Legacy styles install a BelowLayerTableCompositor, inject
                // compositors, pass null to SetDefaultSpreadFont and use GeneralCellType. This
                // renderer choice matches the one Attach makes from the workbook's style mode.
                styles = (GrapeCity.Spreadsheet.StyleTable)(object)((GrapeCity.Spreadsheet.Workbook)(this.Workbook)).Styles;
                useExcelStyle = (value & LegacyBehaviors.Style) == 0;
                if (useExcelStyle)
                {
                    styles.AddLowLayerTableCompositor(null);
                    styles.RejectCompositors();
                    DefaultSpreadSkin ld = this.defaultSkin as DefaultSpreadSkin;
                    if (ld != null)
                        ld.DataAreaRenderer = FarPoint.Win.Spread.CellType.UniversalCellType.Instance;
                }
                else
                {
                    styles.AddLowLayerTableCompositor(new GrapeCity.Spreadsheet.Win.BelowLayerTableCompositor());
                    styles.InjectCompositors();
                    this.Workbook.SetDefaultSpreadFont(null);
                    DefaultSpreadSkin ld = this.defaultSkin as DefaultSpreadSkin;
                    if (ld != null)
                        ld.DataAreaRenderer = new CellType.GeneralCellType();
                }
                // Input maps are always rebuilt here, because ApplyPropertyDefaults is called with
                // resetInputMaps true.
                propertyDefaults = (value & LegacyBehaviors.PropertyDefaults) != 0;
                protect = (value & LegacyBehaviors.Protect) != 0;
                this.ApplyPropertyDefaults(propertyDefaults, true);
                // With the Protect flag the Normal style's Locked takes LOCKED_INITVALUE; without
                // it Locked is set to true.
                if (protect)
                    this.AsWorkbook().Styles[GrapeCity.Spreadsheet.BuiltInStyle.Normal].Locked = GrapeCity.Spreadsheet.Win.BaseStyleInfo.LOCKED_INITVALUE;
                else
                    this.AsWorkbook().Styles[GrapeCity.Spreadsheet.BuiltInStyle.Normal].Locked = true;
                // Each sheet receives the same edit-mode arguments Attach uses. The workbook's
                // LegacyProtect and AutoRowHeight features then follow their flags, and the layout
                // is reset last, after every sheet is updated.
                foreach (SheetView sheet in this.Sheets)
                {
                    sheet.ApplyEditMode(propertyDefaults, useExcelStyle, protect, 0);
                    sheet.ApplyLegacyBehaviors(value, true);
                }
                ((GrapeCity.Spreadsheet.Workbook)(this.workbook)).CompatibleFeatures.LegacyProtect = (value & LegacyBehaviors.Protect) != 0;
                ((GrapeCity.Spreadsheet.Workbook)(this.workbook)).CompatibleFeatures.AutoRowHeight = (value & LegacyBehaviors.AutoRowHeight) != 0;
                this.spreadView.ResetLayout();
            }
        }

        /// <summary>
        /// Both conditions are needed: Excel-style mode (Style flag clear) and Enhanced border
        /// collapse.
        /// </summary>
        internal bool UsesEnhancedBorders()
        {
            return (this.LegacyBehaviors & LegacyBehaviors.Style) == 0 && this.BorderCollapse == BorderCollapse.Enhanced;
        }

        internal bool UsesExcelKeyboardShortcuts
        {
            get
            {
                return this.FeatureSet.ExcelCompatibleKeyboardShortcuts;
            }
        }

        /// <summary>
        /// Reports the FeatureSet's ExcelCompatiblePrinting value.
        /// </summary>
        internal bool IsExcelLayout
        {
            get
            {
                return this.FeatureSet.ExcelCompatiblePrinting;
            }
        }

        /// <summary>
        /// Applies one of two fixed property sets. In the non-default set, BorderCollapse changes
        /// only when it is Separate, becoming Collapse, so Enhanced or any other value is kept.
        /// Passing resetInputMaps false leaves the view's input maps as they are.
        /// </summary>
        private void ApplyPropertyDefaults(bool propertyDefaults, bool resetInputMaps = true)
        {
            if (propertyDefaults)
            {
                this.AllowDragFill = false;
                this.AllowSheetMove = false;
                this.AllowUserFormulas = false;
                this.BorderCollapse = BorderCollapse.Separate;
                this.ResizeZeroIndicator = ResizeZeroIndicator.Default;
                this.TabStripPolicy = TabStripPolicy.AsNeeded;
                this.AllowDragDrop = false;
                this.AllowEditOverflow = false;
            }
            else
            {
                this.AllowDragFill = true;
                this.AllowSheetMove = true;
                this.AllowUserFormulas = true;
                if (this.BorderCollapse == BorderCollapse.Separate)
                    this.BorderCollapse = BorderCollapse.Collapse;
                this.ResizeZeroIndicator = ResizeZeroIndicator.Enhanced;
                this.TabStripPolicy = TabStripPolicy.Always;
                this.AllowDragDrop = true;
                this.AllowEditOverflow = true;
            }
            if (!resetInputMaps)
                return;
            this.spreadView.InitializeInputMaps(propertyDefaults);
        }

        /// <summary>
        /// Each ICustomTypeDescriptor member passes noCustomTypeDesc true, so TypeDescriptor builds
        /// the default reflection-based description instead of calling back into these members,
        /// which avoids endless recursion.
        /// </summary>
        AttributeCollection ICustomTypeDescriptor.GetAttributes()
        {
            return TypeDescriptor.GetAttributes((object)this, true);
        }

        string ICustomTypeDescriptor.GetClassName()
        {
            return TypeDescriptor.GetClassName((object)this, true);
        }

        string ICustomTypeDescriptor.GetComponentName()
        {
            return TypeDescriptor.GetComponentName((object)this, true);
        }

        TypeConverter ICustomTypeDescriptor.GetConverter()
        {
            return TypeDescriptor.GetConverter((object)this, true);
        }

        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent((object)this, true);
        }

        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty((object)this, true);
        }

        object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor((object)this, editorBaseType, true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return TypeDescriptor.GetEvents((object)this, true);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents((object)this, attributes, true);
        }

        /// <summary>
        /// Both GetProperties overloads run through FilterDesignerProperties, so the property grid
        /// and designer serializers see the filtered list.
        /// </summary>
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return this.FilterDesignerProperties(TypeDescriptor.GetProperties((object)this, true));
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            return this.FilterDesignerProperties(TypeDescriptor.GetProperties((object)this, attributes, true));
        }

        /// <summary>
        /// Every property descriptor is owned by the control itself.
        /// </summary>
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
        {
            return (object)this;
        }

        /// <summary>
        /// Read by FilterDesignerProperties; while true in Excel-style mode, the tab strip, title
        /// and scroll bar properties are hidden as well.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CodeDomDeserializing {
            get => this.codeDomDeserializing;
            set => this.codeDomDeserializing = value;
        }

        /// <summary>
        /// The collection is copied into a new writable one only when at least one hiding rule
        /// applies; otherwise it is returned untouched. flag1 means the control is not in
        /// DesignMode, and flag2 means Excel-style mode (Style flag clear).
        /// </summary>
        private PropertyDescriptorCollection FilterDesignerProperties(
          PropertyDescriptorCollection props)
        {
            bool flag1 = !this.DesignMode;
            bool flag2 = (this.LegacyBehaviors & LegacyBehaviors.Style) == 0;
            if (flag2 || flag1 || this.IsDesignerBehaviorEnabled)
            {
                PropertyDescriptor[] array = new PropertyDescriptor[props.Count];
                int index = 0;
                foreach (PropertyDescriptor propertyDescriptor in props)
                    array[index++] = propertyDescriptor;
                props = new PropertyDescriptorCollection(array, false);
                if (flag2)
                {
                    // Excel-style mode always hides NamedStyles. The four layout properties are
                    // hidden only while CodeDomDeserializing is also true.
                    props.Remove(props["NamedStyles"]);
                    if (this.CodeDomDeserializing)
                    {
                        props.Remove(props["TabStrip"]);
                        props.Remove(props["TitleInfo"]);
                        props.Remove(props["HorizontalScrollBar"]);
                        props.Remove(props["VerticalScrollBar"]);
                    }
                }
                // Outside DesignMode the Sheets property is hidden.
                if (flag1)
                    props.Remove(props["Sheets"]);
                // The Designer flag hides a fixed list of layout, accessibility, data-binding and
                // visibility properties.
                if (this.IsDesignerBehaviorEnabled)
                {
                    props.Remove(props["AccessibleDescription"]);
                    props.Remove(props["AccessibleName"]);
                    props.Remove(props["AccessibleRole"]);
                    props.Remove(props["AllowDrop"]);
                    props.Remove(props["Anchor"]);
                    props.Remove(props["AutoLaunchSpreadDesigner"]);
                    props.Remove(props["About"]);
                    props.Remove(props["ContextMenu"]);
                    props.Remove(props["CausesValidation"]);
                    props.Remove(props["DataMember"]);
                    props.Remove(props["DataSource"]);
                    props.Remove(props["Dock"]);
                    props.Remove(props["Enabled"]);
                    props.Remove(props["ForeColor"]);
                    props.Remove(props["Location"]);
                    props.Remove(props["MinimumSize"]);
                    props.Remove(props["MaximumSize"]);
                    props.Remove(props["Margin"]);
                    props.Remove(props["Name"]);
                    props.Remove(props["Padding"]);
                    props.Remove(props["Size"]);
                    props.Remove(props["TabIndex"]);
                    props.Remove(props["TabStop"]);
                    props.Remove(props["UseWaitCursor"]);
                    props.Remove(props["Visible"]);
                    props.Remove(props["ContextMenuStrip"]);
                }
            }
            return props;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void CopyTableStyleTo(RalraNo targetSpread, string tableStyleName)
        {
            SpreadWorkbookImpl sourceWorkbook = this.Workbook;
            SpreadWorkbookImpl ralraNo = targetSpread.Workbook;
            // The style name must exist in the source; a missing name leaves tableStyle null. A
            // style with the same name is added to the target only when the source has one.
            GrapeCity.Spreadsheet.TableStyle tableStyle = ((GrapeCity.Spreadsheet.Workbook)sourceWorkbook).TableStyles[tableStyleName] as GrapeCity.Spreadsheet.TableStyle;
            // Returns before touching the target when the source has no style of that name.
            if (tableStyle == null)
                return;
            GrapeCity.Spreadsheet.TableStyle add = ((GrapeCity.Spreadsheet.Workbook)ralraNo).TableStyles.Add(tableStyleName) as GrapeCity.Spreadsheet.TableStyle;
            // Each element type is checked and copied on its own, so only elements defined in the
            // source are written to the new target style. The values checked are 0 and 3 through
            // 14; 1 and 2 are never checked.
            if (tableStyle.IsDefined((GrapeCity.Spreadsheet.TableStyleElementType)0))
                this.CopyTableStyleElement(tableStyle, add, (GrapeCity.Spreadsheet.TableStyleElementType)0, ralraNo);
            if (tableStyle.IsDefined((GrapeCity.Spreadsheet.TableStyleElementType)3))
                this.CopyTableStyleElement(tableStyle, add, (GrapeCity.Spreadsheet.TableStyleElementType)3, ralraNo);
            if (tableStyle.IsDefined((GrapeCity.Spreadsheet.TableStyleElementType)4))
                this.CopyTableStyleElement(tableStyle, add, (GrapeCity.Spreadsheet.TableStyleElementType)4, ralraNo);
            if (tableStyle.IsDefined((GrapeCity.Spreadsheet.TableStyleElementType)5))
                this.CopyTableStyleElement(tableStyle, add, (GrapeCity.Spreadsheet.TableStyleElementType)5, ralraNo);
            if (tableStyle.IsDefined((GrapeCity.Spreadsheet.TableStyleElementType)6))
                this.CopyTableStyleElement(tableStyle, add, (GrapeCity.Spreadsheet.TableStyleElementType)6, ralraNo);
            if (tableStyle.IsDefined((GrapeCity.Spreadsheet.TableStyleElementType)7))
                this.CopyTableStyleElement(tableStyle, add, (GrapeCity.Spreadsheet.TableStyleElementType)7, ralraNo);
            if (tableStyle.IsDefined((GrapeCity.Spreadsheet.TableStyleElementType)8))
                this.CopyTableStyleElement(tableStyle, add, (GrapeCity.Spreadsheet.TableStyleElementType)8, ralraNo);
            if (tableStyle.IsDefined((GrapeCity.Spreadsheet.TableStyleElementType)9))
                this.CopyTableStyleElement(tableStyle, add, (GrapeCity.Spreadsheet.TableStyleElementType)9, ralraNo);
            if (tableStyle.IsDefined((GrapeCity.Spreadsheet.TableStyleElementType)10))
                this.CopyTableStyleElement(tableStyle, add, (GrapeCity.Spreadsheet.TableStyleElementType)10, ralraNo);
            if (tableStyle.IsDefined((GrapeCity.Spreadsheet.TableStyleElementType)11))
                this.CopyTableStyleElement(tableStyle, add, (GrapeCity.Spreadsheet.TableStyleElementType)11, ralraNo);
            if (tableStyle.IsDefined((GrapeCity.Spreadsheet.TableStyleElementType)12))
                this.CopyTableStyleElement(tableStyle, add, (GrapeCity.Spreadsheet.TableStyleElementType)12, ralraNo);
            if (tableStyle.IsDefined((GrapeCity.Spreadsheet.TableStyleElementType)13))
                this.CopyTableStyleElement(tableStyle, add, (GrapeCity.Spreadsheet.TableStyleElementType)13, ralraNo);
            if (!tableStyle.IsDefined((GrapeCity.Spreadsheet.TableStyleElementType)14))
                return;
            this.CopyTableStyleElement(tableStyle, add, (GrapeCity.Spreadsheet.TableStyleElementType)14, ralraNo);
        }

        /// <summary>
        /// Reads the same element type from source and target. StripeSize is copied only for
        /// element types 3 through 6 inclusive; for example, type 7 copies formatting alone. The
        /// formatting copy receives both this control's workbook and the target workbook.
        /// </summary>
        private void CopyTableStyleElement(
          GrapeCity.Spreadsheet.TableStyle source, 
          GrapeCity.Spreadsheet.TableStyle target, 
          GrapeCity.Spreadsheet.TableStyleElementType elementType, 
          SpreadWorkbookImpl targetWorkbook)
        {
            GrapeCity.Spreadsheet.TableStyleElement elem = source[elementType];
            GrapeCity.Spreadsheet.TableStyleElement elem2 = target[elementType];
            GrapeCity.Spreadsheet.DifferentialFormat formatting = elem.Formatting;
            GrapeCity.Spreadsheet.DifferentialFormat df = elem2.Formatting;
            if ((int)elementType >= 3 && (int)elementType <= 6)
            {
                elem2.StripeSize = elem.StripeSize;
            }
            df.CopyDxfFrom(formatting, (GrapeCity.Spreadsheet.Workbook)this.Workbook, (GrapeCity.Spreadsheet.Workbook)targetWorkbook);
        }

        /// <summary>
        /// Does nothing in this class; subclasses can override it to react to the row range given.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual void OnRowVisibilityChanged(
          SheetView sheetView,
          int row,
          int row2)
        {
        }

        /// <summary>
        /// Also does nothing here; the row and column start and count arguments describe the
        /// filtered range for overrides.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual void OnRangeAutoFiltered(
          SheetView sheetView,
          int row,
          int rowCount,
          int column,
          int columnCount)
        {
        }

        /// <summary>
        /// Virtual, so a subclass can report the tab strip as editable or not regardless of
        /// tabStrip.Editable.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual bool IsTabStripEditable()
        {
            return this.tabStrip.Editable;
        }

        /// <summary>
        /// An accessible object supplied by the query handler wins; only when it yields null does
        /// the base implementation create one.
        /// </summary>
        protected override AccessibleObject CreateAccessibilityInstance()
        {
            return this.QueryAccessibleObject((Control)this) ?? base.CreateAccessibilityInstance();
        }

        /// <summary>
        /// Raises the handler with the given control as sender and event args whose Value starts as
        /// null, then returns whatever Value the handler left. With no handler attached it returns
        /// null, which makes CreateAccessibilityInstance fall back to the base object.
        /// </summary>
        internal AccessibleObject QueryAccessibleObject(Control control)
        {
            if (this.queryAccessibilityHandler != null)
            {
                QueryAccessibleObjectValueEventArgs e = new QueryAccessibleObjectValueEventArgs((AccessibleObject)null);
                this.queryAccessibilityHandler((object)control, e);
                return e.Value;
            }
            return (AccessibleObject)null;
        }

        /// <summary>
        /// Created on first access and cached, so later reads return the same collector bound to
        /// this control.
        /// </summary>
        internal FormulaTextBox.HighlightCollector FormulaEditor2
        {
            get
            {
                return this.highlightCollector ?? (this.highlightCollector = new FormulaTextBox.HighlightCollector(this));
            }
        }

        /// <summary>
        /// Assigning the current mode does nothing. Before the new mode is stored, the focus range
        /// is invalidated with the bitwise OR of the old and new modes, so cells drawn under either
        /// mode are repainted. This is skipped when there is no active view or its ActiveSheetIndex
        /// is -1; the mode is stored in every case.
        /// </summary>
        [DefaultValue(FocusCellMode.None)]
        [FpDescription("RalraNo.FocusCellMode")]
        public FocusCellMode FocusCellMode
        {
            get
            {
                return this.CellFocusMode;
            }
            set
            {
                if (this.CellFocusMode == value)
                    return;
                var spreadView = GetActiveSpreadView();
                if (spreadView != null && spreadView.ActiveSheetIndex != -1)
                    spreadView.InvalidateFocusCellRange(this.CellFocusMode | value);
                this.CellFocusMode = value;
            }
        }
    }
}
