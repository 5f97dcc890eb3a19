/*
 * Binds a spreadsheet workbook model to a RalraNo control. It keeps the workbook's worksheet list
 * and the control's SheetView list in step as worksheets are created, removed, moved and copied.
 * It forwards scroll-bar, tab, copy-marquee, tab-colour and show requests to the control, and
 * converts styles, borders, fonts and number formats between the two models. A save enters through
 * SaveAsCore; with a control attached, SaveWithSpread prepares each sheet (header data, panes,
 * validation lists, style storage), SaveSheets writes the package, and SaveWithSpread then undoes
 * the preparation. The control's own settings travel in a custom extension element that
 * ExportExtensionData writes and ImportExtensionData reads back through AttributeIndexes; many
 * members check the shared spreadControl field and fall back to the base workbook when it is null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Native;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Win;

using FarPoint.Win;
using FarPoint.Excel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Model;

using WinBorder = FarPoint.Win.IBorder;
using WinFont = System.Drawing.Font;
using Ld = GrapeCity.Spreadsheet.Win.SpreadWinLayoutManager;
using LegacyBehaviors = FarPoint.Win.Spread.LegacyBehaviors;
using TableStyle = GrapeCity.Spreadsheet.TableStyle;
using IFormatter = FarPoint.Win.Spread.CellType.IFormatter;

/// <summary>
/// The class is also its own IExtension&lt;Workbook&gt;: the constructor adds the instance to its
/// own Extensions list, so the same object acts as the workbook and as the handler for its custom
/// extension element, and the two extension methods receive both this workbook and any other
/// sender.
/// </summary>
internal sealed class SpreadWorkbookImpl : SpreadWorkbook, IExtension<Workbook>, IWorkbook
{
    private const int DefaultRowHeight = 20;
    private const int DefaultColumnWidth = 60;
    /// <summary>
    /// Export_GetPrintInfoCustomName uses these names as keys for the defined names it builds, and,
    /// with the "_xlnm." prefix stripped, to look up a custom name that the sheet may already hold
    /// under the short form.
    /// </summary>
    internal const string PrintAreaName = "_xlnm.Print_Area";
    internal const string PrintTitlesName = "_xlnm.Print_Titles";

    /// <summary>
    /// Enum values given by numeric cast. The save flags, export options, import option and style
    /// applyment values are tested or combined with bitwise operators below, so each must stay a
    /// distinct bit where it is combined; the sheet locks, sheet type, IME mode and vertical
    /// alignment are passed or compared as whole values.
    /// </summary>
    private const WorksheetLocks DefaultSheetLocks = (WorksheetLocks)113663;
    private const WorksheetType AlternateSheetType = (WorksheetType)5;
    /// <summary>
    /// Tested in SaveWithSpread: validation lists are moved into the worksheet only when this bit
    /// is set and styles are not flattened.
    /// </summary>
    private const ExcelSaveFlags ExportValidationFlag = (ExcelSaveFlags)16384;
    /// <summary>
    /// SaveSheets replaces the requested file format with FileFormat.OpenXMLWorkbookMacroEnabled
    /// whenever this bit is set, whatever format the caller passed.
    /// </summary>
    private const ExcelSaveFlags MacroEnabledSaveFlag = (ExcelSaveFlags)268435456;
    /// <summary>
    /// When set, SaveWithSpread adds AutoFitPerformanceOption to the context options before any
    /// sheet is prepared, so every later step sees it.
    /// </summary>
    private const ExcelSaveFlags AdvancedExportFlag = (ExcelSaveFlags)1073741824;
    /// <summary>
    /// The header options decide, per sheet, whether header row and column counts are copied into
    /// the worksheet and whether a SheetHeaderData is built; ExportPaneSettings and
    /// ExportValidationData also read them to account for the space headers take.
    /// </summary>
    private const ExportOptions ColumnHeaderOption = (ExportOptions)1;
    private const ExportOptions RowHeaderOption = (ExportOptions)2;
    private const ExportOptions AutoFitPerformanceOption = (ExportOptions)32;
    /// <summary>
    /// SaveWithSpread reads this once into numbersAsText and then clears it from the context for
    /// non-flattened saves, so the style-storage pass still honours it while the base writer no
    /// longer sees it.
    /// </summary>
    private const ExportOptions StringNumberAsTextOption = (ExportOptions)256;
    /// <summary>
    /// ImportExtensionData skips the whole extension element, moving the reader past it, unless the
    /// import context options carry this bit.
    /// </summary>
    private const ImportOptions SpreadFeaturesImportOption = (ImportOptions)16;
    private const FarPoint.Win.ImeSentenceMode DefaultImeSentenceMode = (FarPoint.Win.ImeSentenceMode)1;
    /// <summary>
    /// Export_CorrectAlignment treats this value like Top, Bottom and Distributed when deciding
    /// whether stacked text can be indented, and rewrites it to Top when it does.
    /// </summary>
    private const GrapeCity.Spreadsheet.VerticalAlignment GeneralVerticalAlignment = (GrapeCity.Spreadsheet.VerticalAlignment)255;
    /// <summary>
    /// ToStyleFormat ORs one of these bits into StyleFormat.Applyment for each style part that is
    /// set, but only in flattened style mode; in legacy style mode Applyment stays empty.
    /// </summary>
    private const StyleFormatApplyment NumberFormatApplyment = (StyleFormatApplyment)1;
    private const StyleFormatApplyment FontApplyment = (StyleFormatApplyment)2;
    private const StyleFormatApplyment AlignmentApplyment = (StyleFormatApplyment)4;
    private const StyleFormatApplyment BorderApplyment = (StyleFormatApplyment)8;
    private const StyleFormatApplyment FillApplyment = (StyleFormatApplyment)16;
    private const StyleFormatApplyment ProtectionApplyment = (StyleFormatApplyment)32;

    /// <summary>
    /// Key of the custom extension element; the import and export handlers act only when the key
    /// passed to them equals this value and hand every other key to the base.
    /// </summary>
    private static readonly Guid extensionKey = new Guid(713990718, 2474, 18874, 168, 127, 18, 178, 114, 110, 149, 4);

    private static Dictionary<string, int> attributeIndexes;
    /// <summary>
    /// Maps each attribute name of the extension element to the case number in
    /// ImportExtensionData's switch. Lookups are ordinal, so names are case sensitive: "AllowUndo"
    /// would not match "allowUndo". The numbers are not contiguous (56, 98, 100 and 101 are not
    /// used), and enabled (64) and visible (66) have entries but no switch case, so those
    /// attributes are read past with no effect.
    /// </summary>
    private static Dictionary<string, int> AttributeIndexes
    {
        get
        {
            var indexes = attributeIndexes;
            if (indexes == null)
            {
                indexes = new Dictionary<string, int>(64, StringComparer.Ordinal);
                indexes.Add("allowCellOverflow", 0);
                indexes.Add("allowColumnMove", 1);
                indexes.Add("allowColumnMoveMultiple", 2);
                indexes.Add("allowDragDrop", 3);
                indexes.Add("allowDragFill", 4);
                indexes.Add("allowEditOverflow", 5);
                indexes.Add("allowRowMove", 6);
                indexes.Add("allowRowMoveMultiple", 7);
                indexes.Add("allowUndo", 8);
                indexes.Add("allowUserFormulas", 9);
                indexes.Add("allowUserZoom", 10);
                indexes.Add("autoClipboard", 11);
                indexes.Add("autoImeMode", 12);
                indexes.Add("borderCollapse", 13);
                indexes.Add("borderStyle", 14);
                indexes.Add("clipboardOptions", 15);
                indexes.Add("clipboardPasteToFill", 16);
                indexes.Add("columnSplitBoxAlignment", 17);
                indexes.Add("columnSplitBoxPolicy", 18);
                indexes.Add("dragFillDataOnly", 19);
                indexes.Add("editModePermanent", 20);
                indexes.Add("editModeReplace", 21);
                indexes.Add("enableCrossSheetReference", 22);
                indexes.Add("horizontalScrollBarHeight", 23);
                indexes.Add("horizontalScrollBarMode", 24);
                indexes.Add("horizontalScrollBarPolicy", 25);
                indexes.Add("horizontalScrollBarSmallChange", 26);
                indexes.Add("imeMode", 27);
                indexes.Add("imeSentenceMode", 28);
                indexes.Add("leftTab", 29);
                indexes.Add("paintSelectionBorder", 30);
                indexes.Add("paintSelectionHeader", 31);
                indexes.Add("rangeDragFillMode", 32);
                indexes.Add("rowSplitBoxAlignment", 33);
                indexes.Add("rowSplitBoxPolicy", 34);
                indexes.Add("scrollBarMaxAlign", 35);
                indexes.Add("scrollBarShowMax", 36);
                indexes.Add("scrollBarTrackPolicy", 37);
                indexes.Add("selectionBlockOptions", 38);
                indexes.Add("statusBarVisible", 39);
                indexes.Add("tabStripInsertTab", 40);
                indexes.Add("tabStripPlacement", 41);
                indexes.Add("tabStripPolicy", 42);
                indexes.Add("tabStripRatio", 43);
                indexes.Add("textTipDelay", 44);
                indexes.Add("textTipPolicy", 45);
                indexes.Add("verticalScrollBarMode", 46);
                indexes.Add("verticalScrollBarPolicy", 47);
                indexes.Add("verticalScrollBarSmallChange", 48);
                indexes.Add("verticalScrollBarWidth", 49);
                indexes.Add("allowRowMoveDataAllowAddNew", 50);
                indexes.Add("allowSheetMove", 51);
                indexes.Add("buttonDrawMode", 52);
                indexes.Add("cellNoteIndicatorVisible", 53);
                indexes.Add("cellSpanSelectionPolicy", 54);
                indexes.Add("groupBarText", 55);
                indexes.Add("retainSelectionBlock", 57);
                indexes.Add("scrollTipPolicy", 58);
                indexes.Add("showCellErrors", 59);
                indexes.Add("showDragBandOnMoving", 60);
                indexes.Add("showRowErrors", 61);
                indexes.Add("allowDrop", 62);
                indexes.Add("backColor", 63);
                indexes.Add("enabled", 64);
                indexes.Add("rightToLeft", 65);
                indexes.Add("visible", 66);
                indexes.Add("enableDragFillMenu", 67);
                indexes.Add("defaultSkin", 68);
                indexes.Add("skin", 69);
                indexes.Add("allowCellContentFloat", 70);
                indexes.Add("resizeZeroIndicator", 71);
                indexes.Add("autoAdvance", 72);
                indexes.Add("autoFitColumnOptions", 73);
                indexes.Add("headerIndicatorPositionAdjusting", 74);
                indexes.Add("inputScope", 75);
                indexes.Add("paintActiveCellInSelection", 76);
                indexes.Add("panningMode", 77);
                indexes.Add("spreadScaleMode", 78);
                indexes.Add("suspendAnimations", 79);
                indexes.Add("tapToAddSelection", 80);
                indexes.Add("touchDropDownScale", 81);
                indexes.Add("touchSelectionGripperBackColor", 82);
                indexes.Add("touchSelectionGripperLineColor", 83);
                indexes.Add("touchSelectionGripperThickness", 84);
                indexes.Add("touchZoomSnapDistance", 85);
                indexes.Add("useOptimizedSelectionForTouch", 86);
                indexes.Add("visualStyles", 87);
                indexes.Add("allowEditorReservedLocations", 88);
                indexes.Add("allowUserToTouchZoom", 89);
                indexes.Add("autoFitRowOptions", 90);
                indexes.Add("autoScrollWhenKeyboardShowing", 91);
                indexes.Add("moveActiveOnFocus", 92);
                indexes.Add("showGrippersInEditingStatus", 93);
                indexes.Add("boundaryFeedbackMode", 94);
                indexes.Add("name", 95);
                indexes.Add("backgroundImageLayout", 96);
                indexes.Add("rowHeaderAutoWidthMax", 97);
                indexes.Add("enhancedShapeBehaviors", 99);
                indexes.Add("lastHyperLinkTab", 102);
                indexes.Add("showOutline", 103);
                indexes.Add("allowScrollChaining", 104);
                indexes.Add("focusCellMode", 105);
            }

            return indexes;
        }
    }

    /// <summary>
    /// The attached control, or null while the workbook stands alone. AttachSpread sets it; the
    /// overrides below that check it defer to the base workbook when it is null, while a few
    /// members read it without a check and so need a control.
    /// </summary>
    internal RalraNo spreadControl;
    /// <summary>
    /// Backing field for RootSpreadView; AttachSpread overwrites it with the view it is given, even
    /// when that view is null.
    /// </summary>
    private SpreadView rootView;

    /// <summary>The legacy behaviors in effect: the attached control's, else the workbook's own.</summary>
    internal LegacyBehaviors LegacyBehaviors => spreadControl != null ? spreadControl.LegacyBehaviors : legacyBehaviors;
    /// <summary>
    /// Used only while no control is attached; AttachSpread copies every function registered on it
    /// into the control's resolver and then clears it, so FormulaResolver returns the control's
    /// resolver from then on.
    /// </summary>
    private FunctionResolver functionResolver;
    /// <summary>
    /// Flags of the save in progress, stored by SaveWithSpread before any sheet is prepared so that
    /// GetExporter can give them to the exporter it creates for that save.
    /// </summary>
    private ExcelSaveFlags saveFlags;
    /// <summary>
    /// Created on demand by GetExporter and set back to null near the end of SaveWithSpread, so one
    /// exporter serves every sheet of one save and the next save starts fresh.
    /// </summary>
    private SpreadExcelExporter exporter;
    /// <summary>
    /// While true, OnWorksheetCreated leaves the control's sheet list alone for a newly created
    /// worksheet. AddSheet and CreateSheet set it around the base creation call and restore the
    /// earlier value rather than false, so an outer caller that already suppressed events keeps
    /// that state.
    /// </summary>
    internal bool suppressSheetEvents;
    /// <summary>
    /// The workbook's own legacy flags, consulted only when no control is attached; with a control
    /// the control's flags take over in LegacyBehaviors and LegacyBehaviorsValue.
    /// </summary>
    internal LegacyBehaviors legacyBehaviors;

    /// <summary>
    /// When the base has no active sheet, but the control shows hidden sheets and has at least one
    /// sheet, the control's first sheet stands in. Example: base returns null, ShowHiddenSheets is
    /// true and the control holds three sheets, so the worksheet behind Sheets[0] is returned
    /// instead of null.
    /// </summary>
    public override Worksheet ActiveSheet
    {
        get
        {
            var active = base.ActiveSheet;
            var spread = spreadControl;
            if (active == null && spread != null && spread.GetRootWorkbook().ShowHiddenSheets && spread.Sheets.Count > 0)
            {
                return spread.Sheets[0].Worksheet;
            }
            return active;
        }
    }

    /// <summary>
    /// Reads base.GetActiveSheet rather than base.ActiveSheet and, in the same hidden-sheets case,
    /// defers to the ActiveSheet override above; that can still give null when the control has no
    /// sheets, because this check does not test the sheet count.
    /// </summary>
    IWorksheet IWorkbook.ActiveSheet
    {
        get
        {
            var active = base.GetActiveSheet();
            var spread = spreadControl;
            if (active == null && spread != null && spread.GetRootWorkbook().ShowHiddenSheets)
            {
                return ActiveSheet;
            }
            return active;
        }
    }

    /// <summary>
    /// The same fallback expressed as an index: a negative base index becomes 0 when the control
    /// shows hidden sheets and has sheets. The setter passes the value straight to the base with no
    /// mapping.
    /// </summary>
    public override int ActiveSheetIndex
    {
        get
        {
            var active = base.ActiveSheetIndex;
            var spread = spreadControl;
            if (active < 0 && spread != null && spread.GetRootWorkbook().ShowHiddenSheets && spread.Sheets.Count > 0)
            {
                return 0;
            }
            return active;
        }
        set
        {
            base.ActiveSheetIndex = value;
        }
    }

    /// <summary>
    /// Resolved lazily from the control's root workbook while no view has been stored; a null
    /// result is not remembered, so the lookup is repeated on every read until a control or view
    /// exists.
    /// </summary>
    internal SpreadView RootSpreadView
    {
        get
        {
            if (rootView == null)
            {
                rootView = spreadControl?.GetRootWorkbook();
            }
            return rootView;
        }
        set
        {
            rootView = value;
        }
    }

    public override WorkbookSet WorkbookSet
    {
        get
        {
            return base.WorkbookSet;
        }
        // The control's name box is unhooked from the old set's UI manager before the swap and
        // hooked to the new one after it. The name box is captured even when the old set is null,
        // so assigning the first set still hooks it; assigning null unhooks it and leaves it that
        // way.
        protected set
        {
            NameBox nameBox = null;
            var spread = spreadControl;
            if (spread != null)
            {
                if ((nameBox = spread.NameBoxControl) != null && base.WorkbookSet != null)
                    nameBox.UnhookUIManager();
            }

            base.WorkbookSet = value;
            if (value != null && nameBox != null)
            {
                nameBox.HookUIManager();
            }
        }
    }

    /// <summary>
    /// True unless some sheet is Hidden and not tab-selected. Only the Hidden state is tested, so a
    /// VeryHidden sheet never makes this false, and a workbook with no sheets gives true.
    /// </summary>
    internal bool AllSheetsVisibleOrSelected
    {
        get
        {
            foreach (ISheet sheet in (IEnumerable<ISheet>)base.Sheets)
            {
                if (sheet.Visible == SheetVisibility.Hidden && !sheet.View.TabSelected)
                    return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Passes the comment to the root workbook's OnCommentRemoved, but only for a SpreadWorksheet2
    /// that has a SheetView; with no control attached, or any other worksheet type, nothing
    /// happens.
    /// </summary>
    protected override void OnBeforeTheadedCommentChanged(Worksheet worksheet, ICommentThreaded comment)
    {
        RalraNo spread = spreadControl;
        if (spread != null)
        {
            SpreadWorksheet2 sheet = worksheet as SpreadWorksheet2;
            if (sheet != null && sheet.SheetView != null)
                spread.GetRootWorkbook().OnCommentRemoved(sheet.SheetView, comment);
        }
    }

    /// <summary>
    /// With a control attached its CalcFunctionResolver is returned and the local resolver is
    /// ignored; otherwise a SpreadFunctionResolver is created on first use and kept. The setter
    /// changes only the local resolver, so it has no visible effect on reads while a control is
    /// attached.
    /// </summary>
    internal FunctionResolver FormulaResolver
    {
        get
        {
            var spread = spreadControl;
            if (spread != null)
                return spread.CalcFunctionResolver;

            if (functionResolver == null)
                functionResolver = new SpreadFunctionResolver();
            return functionResolver;
        }
        set
        {
            functionResolver = value;
        }
    }

    /// <summary>
    /// Walks the child-sheet tree below the view depth first and calls CopyNamedStyles with each
    /// child's workbook that is not this one; a child sharing this workbook is skipped for the copy
    /// but its own children are still visited.
    /// </summary>
    private void CopyChildNamedStyles(SheetView view)
    {
        var list = view.GetChildSheets();
        if (list.Count != 0)
        {
            for (var i = 0; i < list.Count; ++i)
            {
                var child = (SheetView)list[i];
                Workbook childWorkbook = child.Worksheet.WorkbookImpl;
                if (childWorkbook != this)
                    base.CopyNamedStyles(childWorkbook);
                CopyChildNamedStyles(child);
            }
        }
    }

    /// <summary>
    /// With a control attached and styles flattened, the named styles of every child sheet's
    /// workbook are gathered through CopyChildNamedStyles, starting from each of the control's
    /// sheets. In every other case each SpreadWorksheet2 that has a SheetView is checked separately
    /// against the control that owns its view.
    /// </summary>
    internal override void NotifyNamedStylesChanged()
    {
        RalraNo spread = spreadControl;
        if (spread != null && (spread.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None)
        {
            for (int count = spread.SheetCount, i = 0; i < count; ++i)
            {
                CopyChildNamedStyles(spread.Sheets[i]);
            }
        }
        else if (base.Sheets.Count > 0)
        {
            // Also reached when a control is attached but keeps legacy styles; then the decision
            // is made sheet by sheet from each view's owning control.
            for (int count = base.Sheets.Count, k = 0; k < count; ++k)
            {
                SpreadWorksheet2 sheet = base.Sheets[k] as SpreadWorksheet2;
                if (sheet != null && sheet.SheetView != null)
                {
                    RalraNo owner = sheet.SheetView.RalraNo;
                    // spread is reused for each sheet's owning control, so the test below reads
                    // that control's legacy flags rather than those of the control attached to
                    // this workbook.
                    spread = owner;
                    if (owner != null && (spread.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None)
                    {
                        base.CopyNamedStyles(sheet.SheetView.Worksheet.WorkbookImpl);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Connects the workbook to a control, or disconnects it when spread is null. The order is:
    /// unhook a name box, store the control, carry over locally registered functions, make sure the
    /// workbook set has a UI manager and fresh name boxes, store the root view, then let the
    /// control synchronise its compatible features with the workbook.
    /// </summary>
    internal void AttachSpread(RalraNo spread, SpreadView view)
    {
        // Runs only when the workbook was already attached, and unhooks the incoming control's
        // name box before spreadControl changes.
        if (spreadControl != null && spread != null && spread.NameBoxControl != null)
            spread.NameBoxControl.UnhookUIManager();
        spreadControl = spread;
        if (spread != null)
        {
            FunctionResolver resolver = spread.CalcFunctionResolver;
            // Every function added while the workbook was unattached is copied into the control's
            // resolver; the local resolver is then dropped so FormulaResolver answers with the
            // control's.
            FunctionResolver pending = functionResolver;
            if (pending != null)
            {
                var enumerator = pending.GetFunctionEnumerator();
                while (enumerator.MoveNext())
                {
                    resolver.AddFunction(enumerator.Current);
                }
            }

            functionResolver = null;
            var workbookSet = (CustomWorkbookSet)spread.Workbook.WorkbookSet;
            // Name boxes tied to an existing UI manager are cleared before a new manager may be
            // registered, and refreshed once registration is done.
            if (workbookSet.WinUIManager != null)
                workbookSet.ClearNameBoxes();

            if (!workbookSet.IsUIManagerAvailable())
                workbookSet.RegisterUIManager((UIManager)spread.GetUIManager(workbookSet));
            workbookSet.RefreshNameBoxes();
        }

        // Stored even when null; RootSpreadView then falls back to the control's root workbook on
        // its next read.
        RootSpreadView = view;
        spread?.SyncCompatibleFeatures();
    }

    public override bool ShowHorizontalScroll
    {
        get
        {
            return base.ShowHorizontalScroll;
        }
        set
        {
            // The assignment inside the condition stores the value in the base and tests that same
            // value: true sets the control's policy to Always, false to Never. A policy such as
            // AsNeeded can never come out of this setter.
            if (base.ShowHorizontalScroll = value)
            {
                if (spreadControl != null)
                    spreadControl.HorizontalScrollBarPolicy = ScrollBarPolicy.Always;
            }
            else if (spreadControl != null)
            {
                spreadControl.HorizontalScrollBarPolicy = ScrollBarPolicy.Never;
            }
        }
    }
    /// <summary>
    /// Changes only the workbook flag and leaves the control's policy alone;
    /// ExportScrollBarSettings uses this so that saving does not overwrite a policy like AsNeeded.
    /// </summary>
    internal void SetShowHorizontalScroll(bool value) { base.ShowHorizontalScroll = value; }

    public override bool ShowVerticalScroll
    {
        get
        {
            return base.ShowVerticalScroll;
        }
        set
        {
            // Same pattern as ShowHorizontalScroll: true forces Always, false forces Never on the
            // control's vertical policy.
            if (base.ShowVerticalScroll = value)
            {
                if (spreadControl != null)
                    spreadControl.VerticalScrollBarPolicy = ScrollBarPolicy.Always;
            }
            else if (spreadControl != null)
            {
                spreadControl.VerticalScrollBarPolicy = ScrollBarPolicy.Never;
            }
        }
    }
    /// <summary>
    /// Workbook flag only, without touching the control; used by ExportScrollBarSettings.
    /// </summary>
    internal void SetShowVerticalScroll(bool value) { base.ShowVerticalScroll = value; }

    public override bool ShowSheetTabs
    {
        get
        {
            return base.ShowSheetTabs;
        }
        set
        {
            // Maps true to TabStripPolicy.Always and false to Never on the control, after storing
            // the value in the base.
            if (base.ShowSheetTabs = value)
            {
                if (spreadControl != null)
                    spreadControl.TabStripPolicy = TabStripPolicy.Always;
            }
            else if (spreadControl != null)
            {
                spreadControl.TabStripPolicy = TabStripPolicy.Never;
            }
        }
    }
    /// <summary>
    /// Workbook flag only; the control's tab strip policy is not changed.
    /// </summary>
    internal void SetShowSheetTabs(bool value) { base.ShowSheetTabs = value; }

    internal void AddImportCustomName(string name, string formula, string comment, Worksheet worksheet = null)
    {
        base.AddCustomNameForImportExcel(name, formula, comment, worksheet);
    }

    /// <summary>
    /// Returns int.MinValue when no control can be reached (neither attached nor found through the
    /// root view's owner) or when that control keeps legacy styles, and 0 in flattened style mode.
    /// </summary>
    internal override int GetDefaultDxfId()
    {
        RalraNo spread = spreadControl ?? (RootSpreadView == null ? null : RootSpreadView.GetRootWorkbook().Owner);
        if (spread == null || (spread.LegacyBehaviors & LegacyBehaviors.Style) != LegacyBehaviors.None)
            return int.MinValue;
        return 0;
    }

    /// <summary>
    /// The first argument is not read; parseAll goes to the base unchanged.
    /// </summary>
    internal void ParseDefinedNamesInternal(bool unused, bool parseAll)
    {
        base.ParseDefinedNames(parseAll);
    }

    /// <summary>
    /// Builds the formula engine with this workbook as its cross-sheet parsing context and, when a
    /// control is attached, adds the control's function resolver to it after creation.
    /// </summary>
    protected override GrapeCity.CalcEngine.FormulaEngine CreateFormulaEngine(bool a, bool b)
    {
        CrossSheetParsingContext engine = new CrossSheetParsingContext(this, a, b);
        if (spreadControl != null)
            engine.AddResolver(spreadControl.CalcFunctionResolver);
        return engine;
    }

    /// <summary>
    /// Creates a sheet with the default protection and reset header layouts. Placement: append puts
    /// it after every sheet; otherwise an index of -1 or past the end puts it right after the last
    /// sheet that is not Custom, and a valid index is used as given. Example: sheets [Worksheet,
    /// Worksheet, Custom] with index -1 give index 2, ahead of the Custom sheet; with append, index
    /// 3.
    /// </summary>
    public SpreadWorksheet2 AddSheet(string name = null, int index = -1, WorksheetType type = WorksheetType.Worksheet, bool append = false)
    {
        if (append)
            index = base.Sheets.Count;
        else if (index == -1 || index >= base.Sheets.Count)
            index = GetLastRegularSheetIndex() + 1;
        // Suppresses OnWorksheetCreated's view handling during the base creation; the earlier
        // value is restored afterwards rather than false.
        var previous = suppressSheetEvents;
        suppressSheetEvents = true;
        var sheet = base.CreateWorksheet(name, type, index) as SpreadWorksheet2;
        suppressSheetEvents = previous;
        if (sheet != null)
        {
            // A sheet created without a name may be renamed automatically later; a caller-given
            // name is kept as it is.
            sheet.AllowAutoRename = string.IsNullOrEmpty(name);
            sheet.Protect(DefaultSheetLocks, null);
            var flatten = IsFlattenStyleMode();
            // Each header is cast with as and used without a null check, so the worksheet must
            // supply AutoTextSettings headers. In flattened style mode each header also gets its
            // default style after its layout is reset.
            var header = sheet.RowHeader as AutoTextSettings;
            header.WinLayoutManager.Reset(20, 31, false, false, false);
            if (flatten)
                header.InitDefaultStyle();
            header = sheet.ColumnHeader as AutoTextSettings;
            header.WinLayoutManager.Reset(20, 60, false, false, false);
            if (flatten)
                header.InitDefaultStyle();
            header = sheet.ColumnFooter as AutoTextSettings;
            header.WinLayoutManager.Reset(20, 60, false, false, false);
            if (flatten)
                header.InitDefaultStyle();
        }
        else
        {
            // Raised whenever the created sheet is not a SpreadWorksheet2; the message comes from
            // the invalid-sheet-name resource string.
            throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidSheetName"));
        }

        return sheet;
    }

    /// <summary>
    /// Like AddSheet but also sizes the sheet and lets the caller set header counts, where -1 keeps
    /// the default count. There is no append option, so an index of -1 or past the end again lands
    /// after the last non-Custom sheet. The result is used without a null check, so the creation
    /// must yield a SpreadWorksheet2.
    /// </summary>
    public SpreadWorksheet2 CreateSheet(int rowCount, int columnCount, string name = null, int index = -1, WorksheetType type = WorksheetType.Worksheet, int columnHeaderRowCount = -1, int rowHeaderColumnCount = -1, int columnFooterRowCount = -1)
    {
        if (index == -1 || index >= base.Sheets.Count)
            index = GetLastRegularSheetIndex() + 1;
        var previous = suppressSheetEvents;
        suppressSheetEvents = true;
        var flatten = IsFlattenStyleMode();
        SpreadWorksheet2 sheet;
        // In flattened style mode without the shape engine, a chart sheet is created empty through
        // CreateEmptyChartSheet; every other combination goes through CreateWorksheet.
        if (flatten && type == WorksheetType.ChartSheet && !base.CompatibleFeatures.ShapeEngine)
            sheet = base.CreateEmptyChartSheet(name, index) as SpreadWorksheet2;
        else
            sheet = base.CreateWorksheet(name, type, index) as SpreadWorksheet2;
        suppressSheetEvents = previous;
        sheet.AllowAutoRename = string.IsNullOrEmpty(name);
        // Only regular worksheets get protection and header layout resets; the last Reset argument
        // is true here where AddSheet passes false.
        if (((ISheet)sheet).Type == WorksheetType.Worksheet)
        {
            sheet.SetSize(rowCount, columnCount);
            sheet.Protect(DefaultSheetLocks, null);
            var header = sheet.RowHeader as AutoTextSettings;
            header.WinLayoutManager.Reset(20, 31, false, false, true);
            if (flatten)
                header.InitDefaultStyle();
            // The row header's column count is set after its default style is applied, while the
            // column header and footer row counts are set before theirs.
            if (rowHeaderColumnCount != -1)
                header.ColumnCount = rowHeaderColumnCount;
            header = sheet.ColumnHeader as AutoTextSettings;
            header.WinLayoutManager.Reset(20, 60, false, false, true);
            if (columnHeaderRowCount != -1)
                header.RowCount = columnHeaderRowCount;
            if (flatten)
                header.InitDefaultStyle();
            header = sheet.ColumnFooter as AutoTextSettings;
            header.WinLayoutManager.Reset(20, 60, false, false, true);
            if (columnFooterRowCount != -1)
                header.RowCount = columnFooterRowCount;
            if (flatten)
            {
                header.InitDefaultStyle();
            }
        }
        else if (((ISheet)sheet).Type == AlternateSheetType)
        {
            sheet.SetSize(rowCount, columnCount);
            if (rowHeaderColumnCount != -1)
                (sheet.RowHeader as AutoTextSettings).ColumnCount = rowHeaderColumnCount;
            if (columnHeaderRowCount != -1)
                (sheet.ColumnHeader as AutoTextSettings).RowCount = columnHeaderRowCount;
            if (columnFooterRowCount != -1)
                (sheet.ColumnFooter as AutoTextSettings).RowCount = columnFooterRowCount;
        }

        return sheet;
    }

    /// <summary>
    /// Searches backwards for the last sheet whose type is not Custom; an entry that is not an
    /// IWorksheet also counts as regular. Returns -1 for an empty workbook or one holding only
    /// Custom sheets, so callers adding 1 insert at index 0.
    /// </summary>
    private int GetLastRegularSheetIndex()
    {
        var index = base.Sheets.Count - 1;
        while (index > -1)
        {
            IWorksheet sheet = base.Sheets[index] as IWorksheet;
            if (sheet == null || ((ISheet)sheet).Type != WorksheetType.Custom)
                return index;
            --index;
        }
        return -1;
    }

    /// <summary>
    /// AddSheet with default placement and a worksheet type, then SetSize; the size is applied
    /// after the header layouts have been reset.
    /// </summary>
    public SpreadWorksheet2 AddSheetWithSize(int rowCount, int columnCount, string name = null)
    {
        var sheet = AddSheet(name, -1, WorksheetType.Worksheet, false);
        sheet.SetSize(rowCount, columnCount);
        return sheet;
    }

    /// <summary>
    /// Appends a Custom sheet after every other sheet, makes it VeryHidden and hides its name.
    /// Auto-rename is forced on even when a name is given, overriding what AddSheet chose.
    /// </summary>
    public SpreadWorksheet2 AddHiddenSheet(int rowCount, int columnCount, string name = null)
    {
        var sheet = AddSheet(name, -1, WorksheetType.Custom, true);
        sheet.SetSize(rowCount, columnCount);
        sheet.SetVisibility(SheetVisibility.VeryHidden, false);
        sheet.NameHidden = true;
        sheet.AllowAutoRename = true;
        return sheet;
    }

    /// <summary>
    /// Both indexers return null when the sheet exists but is not a SpreadWorksheet2.
    /// </summary>
    public SpreadWorksheet2 this[int index] { get { return base.Sheets[index] as SpreadWorksheet2; } }
    public SpreadWorksheet2 this[string name] { get { return base.Sheets[name] as SpreadWorksheet2; } }

    /// <summary>
    /// Returns the style's cell type only when one object plays all three roles: editor, renderer
    /// and number-format formatter, compared by reference. If any of them differs, or the style has
    /// no extension data, null is returned.
    /// </summary>
    internal FarPoint.Win.Spread.CellType.ICellType GetCellTypeFromExtendData(int styleIndex)
    {
        SpreadWinExtendData extendData;
        if (base.TryGetExtendData(styleIndex, out extendData))
        {
            StyleExtendData styleData = extendData as StyleExtendData;
            ISpreadWinNumberFormatExtendData numberFormatData;
            if (styleData != null && styleData.Editor is FarPoint.Win.Spread.CellType.ICellType && (object)styleData.Editor == (object)styleData.Renderer
                && base.TryGetNumberFormatExtendData(styleIndex, out numberFormatData)
                && (object)((NumberFormatExtendData)numberFormatData).Formatter == (object)styleData.Editor)
            {
                return styleData.Editor as FarPoint.Win.Spread.CellType.ICellType;
            }
        }
        return null;
    }

    /// <summary>
    /// Created once per save: SaveWithSpread stores saveFlags before any sheet asks for it and
    /// clears the field at the end. AutoRowHeight is removed from the exporter's flags even when
    /// the save requested it, and the exporter is bound to whichever control is attached at
    /// creation.
    /// </summary>
    internal SpreadExcelExporter GetExporter()
    {
        if (this.exporter == null)
        {
            this.exporter = new SpreadExcelExporter(spreadControl);
            this.exporter.SaveFlags = this.saveFlags;
            this.exporter.SaveFlags &= ~ExcelSaveFlags.AutoRowHeight;
            this.exporter.ExportMode = SpreadExcelExporter.ExportMode2.Optimized;
        }

        return this.exporter;
    }

    /// <summary>
    /// The workbook registers itself as an extension of its own extensible object, so the custom
    /// element's import and export calls reach this class.
    /// </summary>
    internal SpreadWorkbookImpl(CustomWorkbookSet primaryObserver, bool isXlsxMode)
        : base(primaryObserver, isXlsxMode)
    {
        // An xlsx-mode workbook starts with the NewFileFormat legacy flag; any other starts with
        // none.
        legacyBehaviors = isXlsxMode ? LegacyBehaviors.NewFileFormat : LegacyBehaviors.None;
        ((IExtensibleObject<Workbook>)this).Extensions.Add(this);
        // The workbook's own resolver until a control brings its own (RalraNo takes it out then).
        FormulaEngine.AddResolver(FormulaResolver);
    }

    /// <summary>
    /// Requires an attached control: spreadControl is read without a null check.
    /// </summary>
    internal override WinFont GetDefaultFont()
    {
        return spreadControl.Font;
    }

    /// <summary>
    /// Each Export_Is* method tests one bit of the context's save flags; the context must be an
    /// ExportContextImpl, because it is cast directly and any other type throws
    /// InvalidCastException.
    /// </summary>
    internal override bool Export_IsDataOnly(ExportContext context)
    {
        var flags = ((ExportContextImpl)context).SaveFlags;
        return (flags & ExcelSaveFlags.DataOnly) == ExcelSaveFlags.DataOnly;
    }

    internal override bool Export_IsNoFormula(ExportContext context)
    {
        var flags = ((ExportContextImpl)context).SaveFlags;
        return (flags & ExcelSaveFlags.NoFormulas) == ExcelSaveFlags.NoFormulas;
    }

    internal override bool Export_IsSaveAsViewed(ExportContext context)
    {
        var flags = ((ExportContextImpl)context).SaveFlags;
        return (flags & ExcelSaveFlags.SaveAsViewed) == ExcelSaveFlags.SaveAsViewed;
    }

    internal override bool Export_IsAutoRowHeight(ExportContext context)
    {
        var flags = ((ExportContextImpl)context).SaveFlags;
        return (flags & ExcelSaveFlags.AutoRowHeight) == ExcelSaveFlags.AutoRowHeight;
    }

    internal override bool Export_IsCustomRowHeader(ExportContext context)
    {
        var flags = ((ExportContextImpl)context).SaveFlags;
        return (flags & ExcelSaveFlags.SaveCustomRowHeaders) == ExcelSaveFlags.SaveCustomRowHeaders;
    }

    internal override bool Export_IsDocumentCaching(ExportContext context)
    {
        var flags = ((ExportContextImpl)context).SaveFlags;
        return (flags & ExcelSaveFlags.DocumentCaching) == ExcelSaveFlags.DocumentCaching;
    }

    /// <summary>
    /// Builds print-area and print-titles defined names for every sheet of the context's control.
    /// Each entry is keyed by name plus sheet index (for example "_xlnm.Print_Area0") and holds
    /// {sheet index, name, reference text}. Data-only saves add no entries; a sheet whose model
    /// lacks custom-name support, or has no scope-name enumerator, makes the whole result null.
    /// </summary>
    internal override Hashtable Export_GetPrintInfoCustomName(ExportContext context)
    {
        var parser = new FarPoint.Win.Spread.Model.Parser();
        var names = new Hashtable();
        var spread = ((ExportContextImpl)context).spread;
        var sheets = spread.Sheets;
        var count = sheets.Count;
        var flags = ((ExportContextImpl)context).SaveFlags;
        var dataOnly = (flags & ExcelSaveFlags.DataOnly) == ExcelSaveFlags.DataOnly;
        for (var index = 0; index < count; ++index)
        {
            var sheet = sheets[index];
            var printInfo = sheet.PrintInfo;
            var nameSupport = sheet.DataModel as IEnhancedCustomNameSupport;
            if (nameSupport == null)
                return null;
            var scopeNames = nameSupport.GetModelScopeNameEnumerator();
            if (scopeNames == null)
                return null;
            // A print area comes only from the CellRange print type and only when at least one of
            // its four bounds is set.
            if (printInfo != null && printInfo.PrintType == PrintType.CellRange && !dataOnly)
            {
                if (printInfo.RowStart != -1 || printInfo.RowEnd != -1 || printInfo.ColStart != -1 || printInfo.ColEnd != -1)
                {
                    // A missing start keeps the count at -1, which is passed on as is for that
                    // axis. Example: RowStart 2 and RowEnd 5 give rowCount 4; ColStart -1 gives
                    // colCount -1.
                    int rowStart = sheet.PrintInfo.RowStart;
                    int rowCount = rowStart == -1 ? -1 : sheet.PrintInfo.RowEnd - rowStart + 1;
                    int colStart = sheet.PrintInfo.ColStart;
                    int colCount = colStart == -1 ? -1 : sheet.PrintInfo.ColEnd - colStart + 1;
                    string name = PrintAreaName;
                    GrapeCity.CalcEngine.Expression current = sheet.Worksheet.GetCustomName(PrintAreaName.Replace("_xlnm.", string.Empty), (Worksheet)null);
                    // The entry is left out when the base's Export_IsExternaReferecen check
                    // reports true for these bounds together with the sheet's existing print-area
                    // name.
                    if (!base.Export_IsExternaReferecen(sheet.Worksheet, rowStart, colStart, rowStart + rowCount - 1, colStart + colCount - 1, current))
                    {
                        var range = new FarPoint.CalcEngine.ExternalRangeExpression(sheet.DataModel, rowStart, colStart, rowCount, colCount);
                        names[name + index.ToString()] = new object[] { index, name, parser.Unparse(range, 0, 0, false) };
                    }
                }
            }

            if (sheet.PrintInfo != null && !dataOnly)
            {
                var titleRow = -1;
                var titleRowCount = -1;
                var titleColumn = -1;
                var titleColumnCount = -1;
                // Every value starts at -1; GetPrintTitleRange overwrites those the sheet defines,
                // so a sheet without title rows keeps titleRow at -1 and gets no row part.
                SpreadExcelExporter.GetPrintTitleRange(sheet, true, ref titleRow, ref titleColumn, ref titleRowCount, ref titleColumnCount);
                GrapeCity.CalcEngine.Expression current = sheet.Worksheet.GetCustomName(PrintTitlesName.Replace("_xlnm.", string.Empty), (Worksheet)null);
                if (!base.Export_IsExternaReferecen(sheet.Worksheet, titleRow, titleColumn, titleRow + titleRowCount - 1, titleColumn + titleColumnCount - 1, current))
                {
                    var rows = titleRow != -1 ? new FarPoint.CalcEngine.ExternalRangeExpression(sheet.DataModel, titleRow, -1, titleRowCount, -1) : null;
                    var columns = titleColumn != -1 ? new FarPoint.CalcEngine.ExternalRangeExpression(sheet.DataModel, -1, titleColumn, -1, titleColumnCount) : null;
                    string name = PrintTitlesName;
                    // Row titles and column titles share one entry: the rows text, the columns
                    // text, or "rows,columns" when both are set; each part is unparsed with zero
                    // offsets.
                    if (rows != null || columns != null)
                    {
                        object[] entry = new object[3];
                        entry[0] = index;
                        entry[1] = name;
                        if (rows != null)
                            entry[2] = parser.Unparse(rows, 0, 0, false);
                        if (columns != null)
                            entry[2] = entry[2]?.ToString() + (rows != null ? "," + parser.Unparse(columns, 0, 0, false) : parser.Unparse(columns, 0, 0, false));
                        names[name + index.ToString()] = entry;
                    }
                }
            }
        }

        return names;
    }

    protected sealed override bool SaveAsCore(Stream stream, FileFormat format = FileFormat.OpenXMLWorkbook, string password = null, ExportContext context = null)
    {
        // Only a save while a control is attached uses the control-aware path (every kind of Open
        // XML package). Everything else goes to the base save.
        if (spreadControl == null)
            return base.SaveAsCore(stream, format, password, context);
        // Any other context, including null, is wrapped in an ExportContextImpl that always
        // carries UseOOXMLFormat and a password callback only when a password was given; its
        // spread field is set so later steps reach the control.
        if (context == null || !(context is ExportContextImpl))
        {
            // The flag passed is the inverse of the control's EnhancedShapeEngine feature.
            bool enhancedShapeCompatible = !spreadControl.Features.EnhancedShapeEngine;
            ExportContextImpl export = string.IsNullOrEmpty(password)
                ? new ExportContextImpl(context, ExcelSaveFlags.UseOOXMLFormat, null, enhancedShapeCompatible)
                : new ExportContextImpl(context, ExcelSaveFlags.UseOOXMLFormat, () => password, enhancedShapeCompatible);

            export.spread = spreadControl;
            context = export;
        }

        // Styles count as flattened when the control's Style legacy bit is clear; SaveWithSpread
        // takes many of its branches from this value.
        return SaveWithSpread(stream, context, (spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None, format, password);
    }

    /// <summary>
    /// Prepares the workbook for writing, writes it through SaveSheets and then undoes the
    /// preparation. Sheet state is backed up before header counts, span styles and style storage
    /// are changed, and the restore, cache clearing and observer resumes happen only after the
    /// package is written. The UI manager is suspended for the whole run and resumed in the finally
    /// block even if writing throws.
    /// </summary>
    private bool SaveWithSpread(Stream stream, ExportContext context, bool flattenStyles, FileFormat format, string password)
    {
        var flags = ((ExportContextImpl)context).SaveFlags;
        // Stored before anything calls GetExporter, so the exporter created during this save
        // carries these flags.
        this.saveFlags = flags;
        var exchangeable = (flags & ExcelSaveFlags.Exchangeable) == ExcelSaveFlags.Exchangeable;
        var dataOnly = (flags & ExcelSaveFlags.DataOnly) == ExcelSaveFlags.DataOnly;
        var exportValidation = (flags & ExportValidationFlag) == ExportValidationFlag;
        var saveAsViewed = (flags & ExcelSaveFlags.SaveAsViewed) == ExcelSaveFlags.SaveAsViewed;
        var advancedExport = (flags & AdvancedExportFlag) == AdvancedExportFlag;
        var spread = ((ExportContextImpl)context).spread;
        var sheetViews = spread.Sheets;
        var count = sheetViews.Count;
        int first, end;
        // A single exported worksheet narrows the work to that one sheet, but only in flattened
        // mode. Example: exported sheet at index 3 gives first 3 and end 4; without one every
        // control sheet from 0 to the count is processed.
        var exportedSheet = flattenStyles ? context.ExportedWorksheet : null;
        if (exportedSheet != null)
        {
            first = ((ISheet)exportedSheet).Index;
            end = first + 1;
        }
        else
        {
            first = 0;
            end = count;
        }

        SheetStateBackup backup = null;
        // Only non-flattened saves change sheet state that must be put back; the backup object is
        // made here and filled inside the try once the UI manager is suspended.
        if (!flattenStyles && count > 0)
        {
            backup = new SheetStateBackup(this, flags);
        }

        if (advancedExport)
            context.Options |= AutoFitPerformanceOption;

        // Captured before StringNumberAsTextOption is cleared further down, so the style-storage
        // pass still sees the request; the control's PreferTextOnExport legacy flag has the same
        // effect.
        bool numbersAsText = (context.Options & StringNumberAsTextOption) != 0 || (spread != null && (spread.LegacyBehaviors & LegacyBehaviors.PreferTextOnExport) != 0);
        var exportContext = (ExportContextImpl)context;
        var sheets = base.Sheets;
        // Workbook sheets are found by the view's SheetName, so each control sheet needs a
        // workbook sheet of that name. Their action observers stay suspended until the end of the
        // try block.
        for (var index = first; index < end; ++index)
        {
            var view = sheetViews[index];
            var sheet = (SpreadWorksheet2)sheets[view.SheetName];
            sheet.Export_SuspendActionObserver();
        }

        var uiManager = base.WorkbookSet.UIManager as SpreadWinUIManager;
        var result = false;
        try
        {
            if (uiManager != null)
                uiManager.SuspendProcessUIManager();
            backup?.BackupSheetState();
            bool exportRowHeader = (context.Options & RowHeaderOption) != 0;
            bool exportColumnHeader = (context.Options & ColumnHeaderOption) != 0;
            // In a data-only save, headers are handled only when a header option is set; panes,
            // zoom, validation, span styles and scroll bars are not touched at all.
            if (dataOnly)
            {
                if ((context.Options & (ColumnHeaderOption | RowHeaderOption)) != 0)
                {
                    for (var index = first; index < end; ++index)
                    {
                        var view = sheetViews[index];
                        // A sheet counts as having built-in headers when it is not saved as viewed
                        // and its header models are defaults only. For those, header data is built
                        // only when both header options are set, and then just for the corner.
                        // Example: built-in headers with only the row option give nothing; with
                        // both options, corner-only header data.
                        bool builtinHeaders = !saveAsViewed && view.HasOnlySubDefaultModels();
                        var cornerOnly = builtinHeaders && (context.Options & RowHeaderOption) != 0 && (context.Options & ColumnHeaderOption) != 0;
                        exportContext._builtinHeaderModels.Add(view.SheetName, builtinHeaders);
                        if (!builtinHeaders | cornerOnly)
                        {
                            var sheet = (SpreadWorksheet2)sheets[view.SheetName];
                            if (((ISheet)sheet).Type == WorksheetType.Worksheet)
                            {
                                // The worksheet is bound to its view before header counts are
                                // copied, and the SheetHeaderData created next does its export
                                // work inside its constructor, so it sees these counts.
                                sheet.SheetView = view;
                                if ((context.Options & RowHeaderOption) != 0)
                                    sheet.RowHeader.ColumnCount = view.RowHeader.ColumnCount;
                                if ((context.Options & ColumnHeaderOption) != 0)
                                    sheet.ColumnHeader.RowCount = view.ColumnHeader.RowCount;
                                if ((context.Options & RowHeaderOption) != 0 || (context.Options & ColumnHeaderOption) != 0)
                                    exportContext.headerDatas.Add(sheet.Name, new SheetHeaderData(view, exportContext, cornerOnly));
                            }
                        }
                    }
                }
            }
            else
            {
                for (var index = first; index < end; ++index)
                {
                    var view = sheetViews[index];
                    var sheet = (SpreadWorksheet2)sheets[view.SheetName];
                    if (((ISheet)sheet).Type == WorksheetType.Worksheet)
                    {
                        sheet.SheetView = view;
                        // Unlike the data-only branch, non-flattened saves never treat headers as
                        // built-in, so header data is built whenever a header option is set.
                        var builtinHeaders = (!saveAsViewed && view.HasOnlySubDefaultModels()) & flattenStyles;
                        var cornerOnly = builtinHeaders && (context.Options & RowHeaderOption) != 0 && (context.Options & ColumnHeaderOption) != 0;
                        exportContext._builtinHeaderModels.Add(view.SheetName, builtinHeaders);
                        if (!builtinHeaders | cornerOnly)
                        {
                            if ((context.Options & RowHeaderOption) != 0)
                                sheet.RowHeader.ColumnCount = view.RowHeader.ColumnCount;
                            if ((context.Options & ColumnHeaderOption) != 0)
                                sheet.ColumnHeader.RowCount = view.ColumnHeader.RowCount;
                            if ((context.Options & RowHeaderOption) != 0 || (context.Options & ColumnHeaderOption) != 0)
                                exportContext.headerDatas.Add(sheet.Name, new SheetHeaderData(view, exportContext, cornerOnly));
                        }

                        // Merged-cell styles are adjusted for exported headers with 1 and for the
                        // sheet with its alternating row count; only non-flattened saves do this.
                        if (!flattenStyles && count > 0)
                        {
                            if ((context.Options & RowHeaderOption) != 0)
                                AdjustSpanCellStyles(sheet.RowHeader as SpreadWorksheet, exchangeable, 1);

                            if ((context.Options & ColumnHeaderOption) != 0)
                                AdjustSpanCellStyles(sheet.ColumnHeader as SpreadWorksheet, exchangeable, 1);

                            AdjustSpanCellStyles(sheet, exchangeable, sheet.AlternatingRowCount);
                        }

                        ExportSheetSettings(sheet, index, view, context);
                        if (!flattenStyles)
                        {
                            if (exportValidation)
                                ExportValidationData(context, view, sheet, index, spread);
                        }
                    }
                }

                // Copies the control's scroll-bar policies into the workbook flags without
                // touching the control; any policy other than Never counts as shown.
                ExportScrollBarSettings(spread);
            }

            // Style storage is reworked only for full, non-flattened saves with at least one
            // sheet: set the default font, pre-adjust, convert each processed sheet's storage,
            // then fold the DataAreaDefault parent chain into one style whose font colour updates
            // the Normal style, and finish.
            if (!dataOnly && !flattenStyles && count > 0)
            {
                SCStyleExtensions.SetDefaultSpreadFont(this, spreadControl.Font);
                base.Export_PreAdjustStyles();
                for (var index = first; index < end; ++index)
                {
                    var view = sheetViews[index];
                    var sheet = (SpreadWorksheet2)sheets[view.SheetName];
                    sheet.Export_AdjustWorksheetStyleStorage(exchangeable, numbersAsText, false);
                }

                var namedStyles = spreadControl.NamedStyles;
                var dataArea = namedStyles.Find("DataAreaDefault");
                var parentName = dataArea.Parent;
                // Merges each ancestor in turn until a style has no parent or names one that
                // cannot be found. Example: DataAreaDefault with parent "A", A with parent "B", B
                // with none, merges A and then B.
                while (!string.IsNullOrEmpty(parentName))
                {
                    var parent = namedStyles.Find(parentName);
                    if (parent == null)
                        break;
                    dataArea.Merge(parent);
                    parentName = parent.Parent;
                }

                base.Export_UpdateFontColorOfNormalStyle(dataArea);
                base.Export_FinishAdjustStyles();
            }

            // Cleared so the base writer does not see the option; numbersAsText already captured
            // it for the style pass.
            if (!flattenStyles)
                context.Options &= ~StringNumberAsTextOption;
            // After the package is written, everything changed for export is undone: corner data
            // released, rented column data returned, backed-up sheet state restored, expression
            // views and sheet style caches cleared, context data released and the exporter
            // dropped.
            result = SaveSheets(flags, context, stream, format, password);
            exportContext.ReleaseCornerData();
            if (exportedSheet != null)
                ((SpreadWorksheet2)exportedSheet).ReturnRentedColumnDatas();
            else
            {
                foreach (SheetView view in sheetViews)
                    view.Worksheet.ReturnRentedColumnDatas();
            }

            // The restore is given a callback that calls Export_RestoreWrappedCellValues on each
            // restored view's worksheet.
            backup?.RestoreSheetState(view => view.Worksheet.Export_RestoreWrappedCellValues());
            if (exportedSheet != null)
            {
                var styleModel = ((SpreadWorksheet2)exportedSheet).SheetView.StyleModel as WorksheetStyleModel;
                if (styleModel != null)
                    styleModel.ClearAllExpressionView();
            }
            else
            {
                foreach (SheetView view in sheetViews)
                {
                    var styleModel = view.StyleModel as WorksheetStyleModel;
                    if (styleModel != null)
                        styleModel.ClearAllExpressionView();
                }
            }

            if (!flattenStyles)
                ClearSheetStyleCaches(false);
            exportContext.ReleaseData();
            // Dropped so that the next save builds a fresh exporter with its own flags and
            // control.
            if (this.exporter != null)
                this.exporter = null;

            // The observers are resumed inside the try, after the write; the finally block resumes
            // only the UI manager.
            for (var index = first; index < end; ++index)
            {
                var view = sheetViews[index];
                var sheet = (SpreadWorksheet2)sheets[view.SheetName];
                sheet.Export_ResumeActionObserver();
            }
        }
        finally
        {
            if (uiManager != null)
                uiManager.ResumeProcessUIManager();
        }

        return result;
    }

    /// <summary>
    /// Finds every merged range across the whole sheet and adjusts the style of each; the third
    /// argument is forwarded unchanged, and a sheet without merged cells is left as it is.
    /// </summary>
    private void AdjustSpanCellStyles(SpreadWorksheet ws, bool convertNum, int rowIndex)
    {
        GrapeCity.Spreadsheet.Reference[] mergedCells = null;
        if (ws.LayoutManager.FindMergedCell(0, 0, ws.RowCount - 1, ws.ColumnCount - 1, ref mergedCells))
        {
            for (int i = 0, length = mergedCells.Length; i < length; ++i)
            {
                GrapeCity.Spreadsheet.Reference cell = mergedCells[i];
                ws.Export_AdjustStyleForSpanCells(cell.Row, cell.Column, cell.Row2, cell.Column2, convertNum, rowIndex);
            }
        }
    }

    /// <summary>
    /// Copies view-level settings from the control's SheetView into the worksheet: panes, zoom
    /// (unless the sheet zooms to fit), whether zeros and grid lines show, right-to-left and the
    /// grid-line colour.
    /// </summary>
    private void ExportSheetSettings(SpreadWorksheet2 sheet, int sheetIndex, SheetView view, ExportContext context)
    {
        this.ExportPaneSettings(view, sheet, context);
        if (!sheet.View.ZoomToFit)
            sheet.ZoomFactor = view.ZoomFactor;
        bool showGridLines;
        // Grid lines are written as shown only when both directions have a type other than None
        // and a non-empty colour; hiding either direction hides both in the export.
        if (view.HorizontalGridLine.Type == GridLineType.None ||
            view.VerticalGridLine.Type == GridLineType.None ||
            view.HorizontalGridLine.Color.IsEmpty ||
            view.VerticalGridLine.Color.IsEmpty)
            showGridLines = false;
        else
            showGridLines = true;
        var rightToLeft = (view.RalraNo.RightToLeft == System.Windows.Forms.RightToLeft.Yes);

        // 64 is both the fallback passed to IndexFromColor and the value that keeps the default
        // colour: only a colour that maps to another index is written as a custom grid colour.
        // Example: IndexFromColor returns 10, so the index becomes 10 and defaultGridColor false.
        uint gridColorIndex = 64;
        bool defaultGridColor = true;
        var gridColor = WorkbookWriter.GetGridLineColor(view);
        if (gridColor != System.Drawing.Color.Empty)
        {
            var colorIndex = ExcelHelper.IndexFromColor(gridColor, 64);
            if (colorIndex != 64)
            {
                gridColorIndex = (uint)colorIndex;
                defaultGridColor = false;
            }
        }

        sheet.SetShowElements(view.DisplayZero, showGridLines, rightToLeft, defaultGridColor, gridColorIndex);
    }

    /// <summary>
    /// Turns the control's viewport state into worksheet panes. Frozen panes take the first
    /// viewport's top row and left column as pane 1. Unfrozen sheets with at most two row and two
    /// column viewports get split positions, but only when no header is being exported; otherwise
    /// that split is cleared and the top row or left column kept as pane 0. Three or more viewports
    /// in either direction leave the panes untouched.
    /// </summary>
    private void ExportPaneSettings(SheetView view, SpreadWorksheet2 sheet, ExportContext context)
    {
        var info = spreadControl.GetRootWorkbook().GetViewportInfo(view);
        if (info != null)
        {
            // Negative viewport positions are clamped to 0 before use.
            var topRow = Math.Max(info.TopRow[0], 0);
            var leftColumn = Math.Max(info.LeftColumn[0], 0);
            if (sheet.View.FreezePanes)
            {
                sheet.Layout.SetPaneColumn(1, leftColumn);
                sheet.Layout.SetPaneRow(1, topRow);
            }
            else if ((!sheet.View.FreezePanes) && ((info.RowPaneCount <= 2) && (info.ColumnPaneCount <= 2)))
            {
                int size;
                bool exportingHeaders = ((context.Options & ColumnHeaderOption) != 0 && sheet.ColumnHeader.RowCount != 0)
                    || ((context.Options & RowHeaderOption) != 0 && sheet.RowHeader.ColumnCount != 0);

                if ((!exportingHeaders) && (2 == info.RowPaneCount))
                {
                    // -1 means no preferred height, so the viewport's actual height is asked from
                    // the root workbook of the first control that owns the view.
                    if ((size = info.PreferredHeight[0]) == -1)
                    {
                        var owner = view.GetFirstOwnerSpread();
                        size = owner.GetRootWorkbook().GetViewportHeight(owner.Sheets.IndexOf(view), 0);
                    }

                    // Example: a preferred height of 100 gives SplitVertical 118; the width case
                    // adds 34 instead, so a preferred width of 200 gives SplitHorizontal 234.
                    sheet.View.SplitVertical = (size + 18);
                }
                else
                {
                    sheet.View.SplitVertical = 0;
                    sheet.Layout.SetPaneRow(0, topRow);
                }

                if ((!exportingHeaders) && (2 == info.ColumnPaneCount))
                {
                    if ((size = info.PreferredWidth[0]) == -1)
                    {
                        var owner = view.GetFirstOwnerSpread();
                        size = owner.GetRootWorkbook().GetViewportWidth(owner.Sheets.IndexOf(view), 0);
                    }

                    sheet.View.SplitHorizontal = size + 34;
                }
                else
                {
                    sheet.View.SplitHorizontal = 0;
                    sheet.Layout.SetPaneColumn(0, leftColumn);
                }
            }
        }
    }

    /// <summary>
    /// Sets the default height explicitly, passing -1 as the row, only when AutoRowHeight is not
    /// requested, the layout has a default row height set, and either no control is attached or the
    /// control keeps the AutoRowHeight legacy behaviour.
    /// </summary>
    private void ResetDefaultRowHeight(SpreadWorksheet2 worksheet, ExcelSaveFlags exportFlags)
    {
        if ((exportFlags & ExcelSaveFlags.AutoRowHeight) == 0)
        {
            if (worksheet.Layout.IsDefaultRowHeightSet() == true)
            {
                if (spreadControl == null || (spreadControl.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) != LegacyBehaviors.None)
                    worksheet.Layout.SetRowHeight(-1, worksheet.Layout.DefaultRowHeight);
            }
        }
    }

    private void ExportScrollBarSettings(RalraNo spread)
    {
        SetShowHorizontalScroll(spread.HorizontalScrollBarPolicy != ScrollBarPolicy.Never);
        SetShowVerticalScroll(spread.VerticalScrollBarPolicy != ScrollBarPolicy.Never);
    }

    /// <summary>
    /// Asks the exporter for merged ranges, or table-corner spans, as four parallel lists and zips
    /// them into references; the count filled by the exporter decides the length. The sheet index
    /// is narrowed to short for the exporter.
    /// </summary>
    internal GrapeCity.Spreadsheet.Reference[] GetMergedCellReferences(SpreadWorksheet2 sheet, int sheetIndex, bool tableCorner)
    {
        var count = 0;
        var rows = new ArrayList();
        var rows2 = new ArrayList();
        var columns = new ArrayList();
        var columns2 = new ArrayList();
        var excelExporter = GetExporter();
        if (tableCorner)
            excelExporter.AddTableCornerSpans((short)sheetIndex, ref count, rows, rows2, columns, columns2);
        else
            excelExporter.ExcelGetMergeCells((short)sheetIndex, ref count, rows, rows2, columns, columns2);
        GrapeCity.Spreadsheet.Reference[] references = new GrapeCity.Spreadsheet.Reference[count];
        for (var i = 0; i < count; ++i)
        {
            references[i] = new GrapeCity.Spreadsheet.Reference((int)rows[i], (int)columns[i], (int)rows2[i], (int)columns2[i]);
        }

        return references;
    }

    /// <summary>
    /// Writes the package through base.Save. With AutoRowHeight each processed sheet has its custom
    /// row-size flags cleared first; in flattened mode the row storage is backed up before that and
    /// restored after the write.
    /// </summary>
    private bool SaveSheets(ExcelSaveFlags flags, ExportContext context, Stream stream, FileFormat format, string password)
    {
        var spread = ((ExportContextImpl)context).spread;
        var sheetViews = spread.Sheets;
        var count = sheetViews.Count;
        var flatten = (spread.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None;
        var autoRowHeight = (flags & ExcelSaveFlags.AutoRowHeight) != 0;
        object[] rowBackups = null;
        // The backup array is indexed by absolute sheet index, so it is sized for all sheets even
        // when only one is exported.
        if (flatten & autoRowHeight)
            rowBackups = new object[count];

        int first, end;
        var exportedSheet = flatten ? context.ExportedWorksheet : null;
        if (exportedSheet != null)
        {
            first = ((ISheet)exportedSheet).Index;
            end = first + 1;
        }
        else
        {
            first = 0;
            end = count;
        }

        for (int index = first; index < end; ++index)
        {
            var view = sheetViews[index];
            var sheet = (SpreadWorksheet2)base.Sheets[view.SheetName];
            // Called for every processed sheet before writing; ResetDefaultRowHeight does nothing
            // on its own when AutoRowHeight is set.
            ResetDefaultRowHeight(sheet, flags);
            if ((flags & ExcelSaveFlags.AutoRowHeight) != 0)
            {
                if (flatten)
                {
                    rowBackups[index] = sheet.Export_BackupRowAxisStorage();
                }

                sheet.Layout.Export_ClearAllCustomSizeFlags();
            }
        }

        var result = base.Save(stream, context, (flags & MacroEnabledSaveFlag) != 0 ? FileFormat.OpenXMLWorkbookMacroEnabled : format, password);
        if (flatten & autoRowHeight)
        {
            for (int index = first; index < end; ++index)
            {
                var view = sheetViews[index];
                var sheet = (SpreadWorksheet2)base.Sheets[view.SheetName];
                sheet.Export_RestoreRowAxisStorage(rowBackups[index]);
            }
        }

        return result;
    }

    /// <summary>
    /// Moves list validations from the control into the worksheet in four passes: shift positions
    /// out of header space, cut each list to the formula length limit, drop ranges starting outside
    /// the sheet limits, and inject what is left as combo-box validations. The exporter reports
    /// each validation as a string array with parallel lists of row bounds and column bounds.
    /// </summary>
    private void ExportValidationData(ExportContext exportContext, SheetView aSheet, SpreadWorksheet2 sheet, int sheetIndex, RalraNo spread)
    {
        var excelExporter = this.GetExporter();
        var formulaLists = new ArrayList();
        var rowLists = new ArrayList();
        var columnLists = new ArrayList();
        var ignoreBlanks = new ArrayList();
        excelExporter.ExcelGetValidationData(sheetIndex, formulaLists, rowLists, columnLists, ignoreBlanks);
        // Header sizes count only when that header is exported; with no headers the two shift
        // passes do nothing.
        var rowHeaderColumns = (exportContext.Options & RowHeaderOption) != 0 ? aSheet.Worksheet.RowHeader.ColumnCount : 0;
        var columnHeaderRows = (exportContext.Options & ColumnHeaderOption) != 0 ? aSheet.Worksheet.ColumnHeader.RowCount : 0;

        // Row bounds move up by the exported column-header rows. Example: with 2 header rows the
        // bounds {5, 9} become {3, 7}.
        if (columnHeaderRows != 0)
        {
            var listCount = rowLists.Count;
            if (listCount > 0)
            {
                for (var i = 0; i < listCount; ++i)
                {
                    ArrayList ranges = rowLists[i] as ArrayList;
                    if (ranges != null)
                    {
                        for (int rangeCount = ranges.Count, j = 0; j < rangeCount; ++j)
                        {
                            object[] bounds = ranges[j] as object[];
                            if (bounds != null && bounds.Length > 0)
                            {
                                for (var k = 0; k < bounds.Length; ++k)
                                    bounds[k] = (int)bounds[k] - columnHeaderRows;
                            }
                        }
                    }
                }
            }
        }

        // Column bounds move left by the exported row-header columns in the same way.
        if (rowHeaderColumns != 0)
        {
            var listCount = columnLists.Count;
            if (listCount > 0)
            {
                for (var i = 0; i < listCount; ++i)
                {
                    ArrayList ranges = columnLists[i] as ArrayList;
                    if (ranges != null)
                    {
                        for (int rangeCount = ranges.Count, j = 0; j < rangeCount; ++j)
                        {
                            object[] bounds = ranges[j] as object[];
                            if (bounds != null && bounds.Length > 0)
                            {
                                for (var k = 0; k < bounds.Length; ++k)
                                    bounds[k] = (int)bounds[k] - rowHeaderColumns;
                            }
                        }
                    }
                }
            }
        }

        // Keeps the leading items whose lengths plus one separator each stay under 255 and drops
        // the rest. Example: items of length 100, 100 and 60: 101 and then 202 are kept, then 60 +
        // 202 + 1 = 263 stops the loop, so two items remain. A null item counts as length 0.
        for (var j = formulaLists.Count - 1; j >= 0; j--)
        {
            string[] formulas = (string[])formulaLists[j];
            int c = formulas.Length - 1;
            int formulaLength = 0;
            List<string> newFormulas = new List<string>();
            bool isOverflow = false;
            for (int index = 0; index <= c; index++)
            {
                int curLength = formulas[index] != null ? formulas[index].Length : 0;
                // one char for the list separator
                if (curLength + formulaLength + 1 < 255)
                {
                    newFormulas.Add(formulas[index]);
                    formulaLength += curLength + 1;
                }
                else
                {
                    isOverflow = true;
                    break;
                }
            }

            // Truncation raises one export warning, placed at the first range's top-left cell, or
            // at row 0, column 0 when either list is empty.
            if (isOverflow)
            {
                ArrayList rows0 = (ArrayList)rowLists[j];
                ArrayList cols0 = (ArrayList)columnLists[j];
                int row = 0;
                int col = 0;
                if (rows0.Count > 0 && cols0.Count > 0)
                {
                    // the first entry is the top-left cell
                    row = (int)((object[])rows0[0])[0];
                    col = (int)((object[])cols0[0])[0];
                }

                excelExporter.AddExportWarningMessage((short)sheetIndex, row, col, "errValidationDataOverflow", 0);
            }

            // Written back even without overflow, so each entry becomes a fresh string array of
            // the kept items.
            formulaLists[j] = newFormulas.ToArray();
        }

        // remove cells beyond the sheet limits
        for (var j = formulaLists.Count - 1; j >= 0; j--)
        {
            ArrayList rows0 = (ArrayList)rowLists[j];
            ArrayList cols0 = (ArrayList)columnLists[j];
            for (int index = rows0.Count - 1; index >= 0; index--)
            {
                // Only the start row and start column are checked; a range starting inside the
                // limits but ending outside is kept here and clamped when the references are
                // built.
                if ((int)((object[])rows0[index])[0] > ExcelXMLHelpers.EXCEL12_ROW_COUNT - 1 || (int)((object[])cols0[index])[0] > ExcelXMLHelpers.EXCEL12_COLUMN_COUNT - 1)
                {
                    rows0.RemoveAt(index);
                    cols0.RemoveAt(index);
                }
            }

            // A validation left with no ranges is removed from all three lists together so that
            // their indexes stay aligned.
            if (rows0.Count == 0)
            {
                formulaLists.RemoveAt(j);
                rowLists.RemoveAt(j);
                columnLists.RemoveAt(j);
            }
            else
            {
                rowLists[j] = rows0;
                columnLists[j] = cols0;
            }
        }

        // The combo-box lists on DataValidationExtensions are static: they are initialised here,
        // filled per validation, handed to InjectComboBoxData and cleared again.
        DataValidationExtensions.InitilizeComboboxInjecting();
        if (formulaLists.Count > 0 && rowLists.Count > 0 && columnLists.Count > 0)
        {
            // At most 60000 lists are injected; any beyond that are left out.
            var listCount = Math.Min(formulaLists.Count, 60000);
            StringBuilder builder = new StringBuilder();
            // Items are joined with the current culture's list separator.
            string separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            for (var i = 0; i < listCount; ++i)
            {
                if (formulaLists[i] is string[])
                {
                    string[] dataArray = (string[])formulaLists[i];
                    if (dataArray != null)
                    {
                        string dataStr = string.Empty;
                        for (var k = 0; k < dataArray.Length; ++k)
                        {
                            builder.Append(dataArray[k]);
                            if (k < dataArray.Length - 1)
                            {
                                builder.Append(separator);
                            }
                        }

                        dataStr = builder.ToString();
                        var rows0 = rowLists[i] as ArrayList;
                        var cols0 = columnLists[i] as ArrayList;
                        GrapeCity.Spreadsheet.Reference[] valueList = new GrapeCity.Spreadsheet.Reference[rows0.Count];
                        for (int index = 0; index < rows0.Count; index++)
                        {
                            var row = (int)((object[])rows0[index])[0];
                            var row2 = Math.Min((int)((object[])rows0[index])[1], ExcelXMLHelpers.EXCEL12_ROW_COUNT - 1);
                            var col = (int)((object[])cols0[index])[0];
                            var col2 = Math.Min((int)((object[])cols0[index])[1], ExcelXMLHelpers.EXCEL12_COLUMN_COUNT - 1);
                            valueList[index] = new GrapeCity.Spreadsheet.Reference(row, col, row2, col2);
                        }

                        DataValidationExtensions.comboBoxRangeList.Add(valueList);
                        DataValidationExtensions.comboBoxFormulaList.Add(dataStr);
                        // ignoreBlanks is inverted into show-error; a validation with no matching
                        // entry shows errors.
                        if (ignoreBlanks.Count > i)
                        {
                            DataValidationExtensions.comboBoxShowErrorList.Add(!(bool)ignoreBlanks[i]);
                        }
                        else
                        {
                            DataValidationExtensions.comboBoxShowErrorList.Add(true);
                        }
                    }

                    // The builder is reset after each list so items do not run into the next one.
                    builder.Clear();
                }
            }

            DataValidationExtensions.InjectComboBoxData(sheet.DataValidations);
            DataValidationExtensions.comboBoxRangeList.Clear();
            DataValidationExtensions.comboBoxFormulaList.Clear();
            DataValidationExtensions.comboBoxShowErrorList.Clear();
        }
    }

    /// <summary>
    /// Adjusts an alignment for export from the renderer's settings: word wrap or multiline turns
    /// on WrapText, shrink-to-fit carries over, the text orientation becomes a rotation, and a
    /// pixel indent becomes character steps for horizontal or stacked text.
    /// </summary>
    internal override void Export_CorrectAlignment(SpreadWinExtendData m, ref GrapeCity.Spreadsheet.Alignment vx, int indent)
    {
        int intRotate = -1;
        FarPoint.Win.TextOrientation orientation = FarPoint.Win.TextOrientation.TextHorizontal;
        int angle = 0;
        // m must be a StyleExtendData when it is not null; it is cast directly.
        IRenderer renderer = m != null ? ((StyleExtendData)m).Renderer : null;
        if (renderer != null)
        {
            var wrap = renderer is IWordWrapSupport && ((IWordWrapSupport)renderer).WordWrap;
            if (!wrap && renderer is IMultilineSupport)
                wrap = ((IMultilineSupport)renderer).Multiline;
            if (wrap)
            {
                vx.WrapText = true;
            }

            if (renderer is IShrinkToFitSupport && ((IShrinkToFitSupport)renderer).ShrinkToFit)
            {
                vx.ShrinkToFit = true;
            }

            EditBaseCellType editCellType;
            if ((editCellType = renderer as EditBaseCellType) != null)
            {
                orientation = editCellType.TextOrientation;
                angle = (int)editCellType.TextRotationAngle;
            }
            else
            {
                IOOXmlSupport ooxml;
                if ((ooxml = renderer as IOOXmlSupport) != null)
                {
                    orientation = ooxml.ExcelTextOrientation;
                    angle = (int)ooxml.ExcelTextRotationAngle;
                }
            }
        }

        // Maps orientation to rotation, where -1 leaves TextRotation unchanged. A custom angle is
        // narrowed to sbyte, so 45 stays 45 and 200 becomes -56; an angle of 255 becomes -1 and is
        // then not written.
        switch (orientation)
        {
            case FarPoint.Win.TextOrientation.TextVerticalFlipped:
                intRotate = 90;
                break;
            case FarPoint.Win.TextOrientation.TextVertical:
                intRotate = -90;
                break;
            case FarPoint.Win.TextOrientation.TextTopDown:
                intRotate = 255;
                break;
            case FarPoint.Win.TextOrientation.TextRotateCustom:
                intRotate = (sbyte)angle;
                break;
            default:
                intRotate = -1;
                break;
        }

        if (intRotate != -1)
        {
            vx.TextRotation = intRotate;
        }

        var ha = vx.HAlignment;
        var va = vx.VAlignment;
        // The indent, divided by 9 (20 gives 2), is written only for horizontal text with left,
        // right, justify or general horizontal alignment, or stacked top-down text with top,
        // bottom, distributed or general vertical alignment. General becomes Left or Top in those
        // cases even when the division gives 0, and an indent below 9 writes no indent.
        if (indent != 0)
        {
            byte byteIndent = 0;
            const int FONT_WIDTH = 9;
            bool bHorizontal = orientation == FarPoint.Win.TextOrientation.TextHorizontal || orientation == FarPoint.Win.TextOrientation.TextHorizontalFlipped;
            bool bHIndentable = ha == GrapeCity.Spreadsheet.HorizontalAlignment.Left || ha == GrapeCity.Spreadsheet.HorizontalAlignment.Right || ha == GrapeCity.Spreadsheet.HorizontalAlignment.Justify || ha == GrapeCity.Spreadsheet.HorizontalAlignment.General;
            if (bHorizontal & bHIndentable)
            {
                byteIndent = (byte)(indent / FONT_WIDTH);
                if (ha == GrapeCity.Spreadsheet.HorizontalAlignment.General)
                {
                    vx.HAlignment = GrapeCity.Spreadsheet.HorizontalAlignment.Left;
                }
            }

            bool bStacked = orientation == FarPoint.Win.TextOrientation.TextTopDown || orientation == FarPoint.Win.TextOrientation.TextTopDownRTL;
            bool bVIndentable = va == GrapeCity.Spreadsheet.VerticalAlignment.Top || va == GrapeCity.Spreadsheet.VerticalAlignment.Bottom || va == GrapeCity.Spreadsheet.VerticalAlignment.Distributed || va == GeneralVerticalAlignment;
            if (bStacked & bVIndentable)
            {
                byteIndent = (byte)(indent / FONT_WIDTH);
                if (va == GeneralVerticalAlignment)
                {
                    vx.VAlignment = GrapeCity.Spreadsheet.VerticalAlignment.Top;
                }
            }

            if (byteIndent != 0)
            {
                vx.Indent = byteIndent;
            }
        }
    }

    /// <summary>
    /// Writes the cached raw fileVersion and fileSharing fragments, read from the workbook of the
    /// context's control, only when the save asks for document caching and a cache exists.
    /// </summary>
    internal override void ExportFileVersion_2_WorkbookPr(XmlWriter a, PackagePart b, ExportContext c)
    {
        ExportContextImpl export = c as ExportContextImpl;
        if (export != null)
        {
            RalraNo spread = export.spread;
            DocumentCaching caching = spread.Workbook.documentCaching;
            if ((export.SaveFlags & ExcelSaveFlags.DocumentCaching) != 0 && caching != null)
            {
                a.WriteRaw(caching.fileVersion);
                a.WriteRaw(caching.fileSharing);
            }
        }
    }

    /// <summary>
    /// Same rule, but the cache is read from this workbook; the fragments are written in the listed
    /// order.
    /// </summary>
    internal override void ExportOleSize_2_WebPublishObjectsr(XmlWriter a, PackagePart b, ExportContext c)
    {
        ExportContextImpl export = c as ExportContextImpl;
        if (export != null)
        {
            if ((export.SaveFlags & ExcelSaveFlags.DocumentCaching) != 0 && documentCaching != null)
            {
                a.WriteRaw(documentCaching.oleSize);
                a.WriteRaw(documentCaching.customWorkbookViews);
                a.WriteRaw(documentCaching.smartTagPr);
                a.WriteRaw(documentCaching.smartTagTypes);
                a.WriteRaw(documentCaching.webPublishing);
                a.WriteRaw(documentCaching.fileRecoveryPr);
                a.WriteRaw(documentCaching.webPublishObjects);
            }
        }
    }

    /// <summary>
    /// Writes the cached functionGroups fragment under the same document-caching rule.
    /// </summary>
    internal override void ExportFunctionGroups(XmlWriter w, PackagePart p, ExportContext c)
    {
        ExportContextImpl export = c as ExportContextImpl;
        if (export != null)
        {
            if ((export.SaveFlags & ExcelSaveFlags.DocumentCaching) != 0 && documentCaching != null)
            {
                w.WriteRaw(documentCaching.functionGroups);
            }
        }
    }

    public override BaseStyleInfo CreateEmptyStyleInfo()
    {
        return new StyleInfo();
    }

    /// <summary>
    /// Converts the extension's formatter to an Excel format string and built-in index; index takes
    /// whatever GetExcelFormat leaves, starting from -1. Nothing changes when the extension data is
    /// not a NumberFormatExtendData.
    /// </summary>
    internal override void GetNumberFormat(ISpreadWinNumberFormatExtendData extendData, ref string formatString, ref short index)
    {
        var numberFormat = extendData as NumberFormatExtendData;
        if (numberFormat != null)
        {
            short formatIndex = -1;
            var cellType = numberFormat.Formatter as FarPoint.Win.Spread.CellType.ICellType;
            SpreadExcelExporter.GetExcelFormat(ref formatString, ref formatIndex, numberFormat.Formatter, cellType, false);
            index = formatIndex;
        }
    }

    /// <summary>
    /// Builds a temporary cell type from the formatter and value; the created cell type is used as
    /// a GeneralCellType, and its format string, date flag, date and number formats and
    /// negative-red setting become an Excel format. A DateTime value forces the date path. Returns
    /// false with index -1 and a null string otherwise.
    /// </summary>
    internal override bool GetNumberFormat(object cellType, object value, out short index, out string formatString, IFormatProvider formatProvider = null, string culture = null)
    {
        index = -1;
        formatString = null;

        FarPoint.Win.Spread.CellType.ICellType renderer;
        if (SpreadExcelExporter.TryCreateCellType(cellType as IFormatter, formatProvider, culture, value, out renderer))
        {
            var generalCellType = renderer as GeneralCellType;
            SpreadExcelExporter.GetFormatString(generalCellType.FormatString, generalCellType.IsDateFormat || value is DateTime, generalCellType.DateTimeFormat, generalCellType.NumberFormat, generalCellType.NegativeRed, ref formatString, ref index);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Uses the given sheet or, when none is given, the first workbook sheet; returns null when the
    /// workbook has no sheets.
    /// </summary>
    internal override object GetDefaultStyleInfo(SpreadWorksheet worksheet = null)
    {
        SpreadWorksheet sheet = worksheet ?? (base.Sheets.Count > 0 ? (SpreadWorksheet)base.Sheets[0] : null);
        if (sheet == null)
            return null;
        return WorksheetExtension.GetStyleInfo(sheet, 0, true);
    }

    /// <summary>
    /// Looks up the stored border for the source and converts it to the drawing border type.
    /// </summary>
    internal WinBorder ToGdiBorder(GrapeCity.Spreadsheet.IBorder source)
    {
        var border = base.GetBorder(source);
        return CellPainter.ToComplexBorder(ref border, this, false, true);
    }

    /// <summary>
    /// Looks up the stored font and creates a GDI font from it at scale 1.
    /// </summary>
    internal WinFont ToGdiFont(GrapeCity.Spreadsheet.IFont source)
    {
        var font = base.GetFont(source);
        return font.ToGdiFont(this, FontExtension.FontCreator, 1f, 0) as WinFont;
    }

    internal System.Drawing.Color ToDrawingColor(GrapeCity.Spreadsheet.IFont source)
    {
        return SCStyleExtensions.ToDrawingColor(base.GetFont(source).Color, this);
    }

    /// <summary>
    /// Returns true whenever the style has a border, even if the conversion yields null. When the
    /// stored border had no extension data before conversion but gains one carrying a border
    /// through the ref parameter, the converted border is cached under its index; HasCachedBorder
    /// recognises such borders later.
    /// </summary>
    internal bool TryGetBorder(int styleIndex, out WinBorder border)
    {
        var borderIndex = int.MinValue;
        if (base.HasBorder(styleIndex, out borderIndex))
        {
            var source = base.GetBorder(borderIndex);
            SpreadWinBorderExtendData extendData = StyleUtils.GetBorderExtendData(ref source);
            border = CellPainter.ToComplexBorder(ref source, this, false, true);
            if (border != null && extendData == null)
            {
                var converted = StyleUtils.GetBorderExtendData(ref source) as BorderExtensionData;
                if (converted.Border != null)
                    base.CachedConvertedBorder(borderIndex, ref source);
            }

            return true;
        }

        border = null;
        return false;
    }

    internal override bool HasCachedBorder(ref GrapeCity.Spreadsheet.Border a)
    {
        BorderExtensionData extendData = StyleUtils.GetBorderExtendData(ref a) as BorderExtensionData;
        return extendData != null && extendData.Border != null;
    }

    /// <summary>
    /// Repaints, on the control's active view, the cells of the active sheet's tables that use the
    /// style; tables on other sheets are not touched, and a control must be attached. The size is
    /// inclusive: rows 2 to 5 repaint 4 rows.
    /// </summary>
    internal void InvalidateTableStyleCells(TableStyle tableStyle)
    {
        var sheet = ActiveSheet;
        if (sheet != null)
        {
            var count = sheet.Tables.Count;
            if (count > 0)
            {
                RalraNo spread = this.spreadControl;
                for (int i = 0, n = count; i < n; ++i)
                {
                    var table = sheet.Tables[i];
                    if (table.TableStyle == tableStyle)
                        spread.ActiveView2.InvalidateCells(table.Range.Row, table.Range.Column, table.Range.Row2 - table.Range.Row + 1, table.Range.Column2 - table.Range.Column + 1);
                }
            }
        }
    }

    /// <summary>
    /// The tables using the old style are collected before it is deleted, then given the renamed
    /// duplicate. The duplicate is returned even when no table used the style.
    /// </summary>
    internal TableStyle ReplaceTableStyle(TableStyle tableStyle, string name)
    {
        List<Table> tables = null;
        if (base.HasAnyTable())
        {
            tables = new List<Table>();
            var allTables = base.GetAllTables();
            foreach (var table in allTables)
            {
                if (table.TableStyle == tableStyle)
                    tables.Add(table);
            }
        }

        var duplicate = tableStyle.Duplicate(name);
        tableStyle.Delete();
        if (tables != null)
        {
            foreach (var table in tables)
            {
                table.ApplyTableStyle(duplicate);
            }
        }

        return duplicate;
    }

    /// <summary>
    /// Searches only the default named styles; a null or empty name gives null.
    /// </summary>
    internal override BaseStyleInfo FindDefaultNamedStyle(string a)
    {
        if (!string.IsNullOrEmpty(a))
            return NamedStyleCollection.DefaultStyles.Find(a);
        else
            return null;
    }

    /// <summary>
    /// Every sheet must be a SpreadWorksheet2; the cast throws for any other type.
    /// </summary>
    internal void ClearSheetStyleCaches(bool all = false)
    {
        for (int i = 0; i < base.Sheets.Count; ++i)
            ((SpreadWorksheet2)base.Sheets[i]).ClearCachedSheetStyle(all);
    }

    /// <summary>
    /// Removes the matching view from the control before the base removes the worksheet, so the two
    /// sheet lists stay in step; a view that is not in the control's list is left alone.
    /// </summary>
    internal override void OnWorksheetRemoved(Worksheet worksheet)
    {
        SpreadWorksheet2 sheet = worksheet as SpreadWorksheet2;
        if (sheet != null)
        {
            SheetView view = sheet.SheetView;
            if (view != null)
            {
                RalraNo spread;
                if ((spread = view.RalraNo) != null)
                {
                    int index = spread.Sheets.IndexOf(view);
                    if (index >= 0)
                        spread.Sheets.RemoveSheetCore(index, false, false, false);
                }
            }
        }

        base.OnWorksheetRemoved(worksheet);
    }

    /// <summary>
    /// Mirrors a new worksheet into the control. The base is always called with both flags true,
    /// whatever was passed in. Chart sheets get a view and, when the chart engine is on and
    /// createChartData is true, a chart built from the active sheet's selection. Other sheets get
    /// header layouts reset, default header styles in flattened mode, and a view unless sheet
    /// events are suppressed.
    /// </summary>
    protected override void OnWorksheetCreated(Worksheet worksheet, bool initializeStyles = true, bool createChartData = true)
    {
        base.OnWorksheetCreated(worksheet, true, true);
        SpreadWorksheet2 sheet = worksheet as SpreadWorksheet2;
        if (sheet != null)
        {
            RalraNo spread;
            var sheetType = ((ISheet)worksheet).Type;
            if (sheetType == WorksheetType.ChartSheet)
            {
                spread = sheet.WorkbookImpl.spreadControl;
                // With a control attached, black-and-white printing is turned off, and the view is
                // inserted at the worksheet's position, or appended when that index is negative;
                // suppressed sheet events skip only the view and chart part.
                if (spread != null)
                {
                    worksheet.PageSetup.BlackAndWhite = false;
                    if (!this.suppressSheetEvents)
                    {
                        SheetView view = spread.CreateSheetView(worksheet);
                        int index = worksheet.Index;
                        if (index >= 0)
                        {
                            spread.Sheets.Insert(index, view);
                        }
                        else
                        {
                            spread.Sheets.Add(view);
                        }

                        if (createChartData && base.CompatibleFeatures.ChartEngine)
                        {
                            var chart = view.CreateChart();
                            RangeReference reference;
                            var activeSheet = spread.ActiveSheet;
                            var ws = activeSheet.AsWorksheet() as Worksheet;
                            // An active sheet without rows or columns leaves the chart with no
                            // formula.
                            if (ws != null && ws.RowCount > 0 && ws.ColumnCount > 0)
                            {
                                bool r1c1 = (activeSheet.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
                                string range;
                                var selectionCount = activeSheet.SelectionModel.Count;
                                // The first selected range becomes the chart formula in the active
                                // sheet's reference style. A whole-sheet selection (row and column
                                // both -1) is rewritten to rows 0 to RowCount-1, keeping the -1
                                // columns. Further ranges are passed to UpdateChartFromCellRanges.
                                if (selectionCount > 0)
                                {
                                    var firstRange = activeSheet.SelectionModel[0];
                                    reference = new RangeReference(firstRange.Row, firstRange.Column, firstRange.Row2, firstRange.Column2);
                                    if (reference.Row == -1 && reference.Column == -1)
                                    {
                                        reference = new RangeReference(0, reference.Column, activeSheet.RowCount - 1, reference.Column2);
                                    }

                                    range = r1c1 ? GrapeCity.CalcEngine.FormulaEngine.UnparseR1C1Reference(reference, ws, null) : GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(reference, ws, null);
                                    chart.Formula = range;
                                    var extension = SpreadChartExtension.Instance;
                                    if (selectionCount > 1)
                                    {
                                        var otherRanges = new FarPoint.Win.Spread.Model.CellRange[selectionCount - 1];
                                        for (var i = 1; i < selectionCount; ++i)
                                        {
                                            otherRanges[i - 1] = activeSheet.SelectionModel[i];
                                        }

                                        extension.UpdateChartFromCellRanges(chart, activeSheet, firstRange, otherRanges, 0);
                                    }
                                }
                                else
                                {
                                    // With no selection, the active cell alone becomes the chart
                                    // formula.
                                    reference = new RangeReference(ws.ActiveCell.Row, ws.ActiveCell.Column, ws.ActiveCell.Row, ws.ActiveCell.Column);
                                    range = r1c1 ? GrapeCity.CalcEngine.FormulaEngine.UnparseR1C1Reference(reference, ws, null) : GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(reference, ws, null);
                                    chart.Formula = range;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Without a control a SheetView is still created for the worksheet; the new
                    // object is not kept here.
                    new SheetView(worksheet);
                }
            }
            else
            {
                var flatten = IsFlattenStyleMode();
                // Non-flattened sheets get fixed automatic sizes on both axes: 60 for columns and
                // 20 for rows.
                if (!flatten)
                {
                    var layout = worksheet.LayoutManager as Ld;
                    layout.ColumnAxis.AutoSize = 60;
                    layout.RowAxis.AutoSize = 20;
                }

                var header = worksheet.RowHeader as AutoTextSettings;
                if (header != null)
                {
                    header.WinLayoutManager.Reset(20, 31, false, false, false);
                    // Header default styles are applied only in flattened mode and only when the
                    // caller asked for style initialisation.
                    if (flatten & initializeStyles)
                        header.InitDefaultStyle();
                }

                header = worksheet.ColumnHeader as AutoTextSettings;
                if (header != null)
                {
                    header.WinLayoutManager.Reset(20, 60, false, false, false);
                    if (flatten & initializeStyles)
                        header.InitDefaultStyle();
                }

                header = worksheet.ColumnFooter as AutoTextSettings;
                if (header != null)
                {
                    header.WinLayoutManager.Reset(20, 60, false, false, false);
                    if (flatten & initializeStyles)
                        header.InitDefaultStyle();
                }

                if (!this.suppressSheetEvents && sheet != null)
                {
                    spread = sheet.WorkbookImpl.spreadControl;
                    if (spread != null)
                    {
                        var view = spread.CreateSheetView(worksheet);
                        var index = worksheet.Index;
                        if (index >= 0)
                        {
                            spread.Sheets.Insert(index, view);
                        }
                        else
                        {
                            spread.Sheets.Add(view);
                        }

                        // When layout is not deferred, header sizes are reset, the control's
                        // legacy behaviours are applied to the view and the layout is invalidated;
                        // while layout is deferred only diagonal lines are enabled now.
                        if (!spread.LayoutDeferred)
                        {
                            view.RowHeaderColumnAxisModel.ResetProperty(-1, SheetAxisProperty.Size);
                            view.ColumnHeaderRowAxisModel.ResetProperty(-1, SheetAxisProperty.Size);
                            view.ColumnFooterRowAxisModel.ResetProperty(-1, SheetAxisProperty.Size);
                            view.ApplyLegacyBehaviors(spread.LegacyBehaviors, true);
                            spread.GetRootWorkbook().InvalidateSheetLayout();
                        }
                        else
                        {
                            view.EnableDiagonalLine = true;
                        }
                    }
                    else
                    {
                        new SheetView(worksheet);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves the control's tab from the view's current position to the worksheet's new index before
    /// the base handles the move; worksheet must be a SpreadWorksheet2.
    /// </summary>
    protected override void OnWorksheetMoved(Worksheet worksheet, int oldIndex)
    {
        var sheet = (SpreadWorksheet2)worksheet;
        RalraNo spread = sheet.WorkbookImpl.spreadControl;
        if (spread != null)
        {
            var sheets = spread.Sheets;
            var view = sheet.SheetView;
            var from = sheets.IndexOf(view);
            var to = worksheet.Index;
            sheets.MoveSheetTabInternal(from, to);
        }

        base.OnWorksheetMoved(worksheet, oldIndex);
    }

    /// <summary>
    /// Only regular worksheets are copied: the source view's content goes into the control's view
    /// at index, which must already exist at that position.
    /// </summary>
    internal override void OnWorksheetCopied(Worksheet worksheet, int index)
    {
        var sheet = (SpreadWorksheet2)worksheet;
        if (((ISheet)sheet).Type == WorksheetType.Worksheet)
        {
            var spread = spreadControl;
            if (spread != null)
            {
                var sheets = spread.Sheets;
                var source = sheet.SheetView;
                var target = sheets[index];
                source.CopyContentTo(target);
            }
        }

        base.OnWorksheetCopied(worksheet, index);
    }

    #region IExtension<Workbook>

    Guid IExtension<Workbook>.Key { get { return extensionKey; } }

    /// <summary>
    /// Reads the custom element back into the control carried by the import request. The element is
    /// skipped unless SpreadFeaturesImportOption is set. Attributes are matched through
    /// AttributeIndexes and unknown names ignored; child elements are then read one after another
    /// until a node that is not an element appears.
    /// </summary>
    void IExtension<Workbook>.ImportExtensionData(XmlReader xmlReader, PackagePart part, ImportContext importContext, IExtensibleObject<Workbook> extensibleObject, Guid key)
    {
        if (key.Equals(extensionKey))
        {
            // Read before the attributes are visited, because XmlReader reports IsEmptyElement as
            // false while positioned on an attribute.
            var isEmpty = xmlReader.IsEmptyElement;
            if ((importContext.Options & SpreadFeaturesImportOption) == 0)
            {
                if (!isEmpty)
                    OpenXmlHelper.IgnoreReadingElement(xmlReader);
                return;
            }

            // Settings go to the control from the import request, and input maps to that control's
            // active view.
            var spread = ((WorkbookImportContext)importContext).Request.Spread;
            var view = spread.ActiveView;
            var indexes = AttributeIndexes;
            int attributeIndex = -1;
            if (xmlReader.MoveToFirstAttribute())
            {
                do
                {
                    if (indexes.TryGetValue(xmlReader.LocalName, out attributeIndex))
                    {
                        // Enum settings are read as integers and cast, so any number is accepted
                        // without a range check; a value that is not numeric makes
                        // ReadContentAsInt throw.
                        switch (attributeIndex)
                        {
                            case 0:
                                spread.AllowCellOverflow = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 1:
                                spread.AllowColumnMove = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 2:
                                spread.AllowColumnMoveMultiple = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 3:
                                spread.AllowDragDrop = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 4:
                                spread.AllowDragFill = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 5:
                                spread.AllowEditOverflow = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 6:
                                spread.AllowRowMove = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 7:
                                spread.AllowRowMoveMultiple = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 8:
                                spread.AllowUndo = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 9:
                                spread.AllowUserFormulas = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 10:
                                spread.AllowUserZoom = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 11:
                                spread.AutoClipboard = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 12:
                                spread.AutoImeMode = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 13:
                                spread.BorderCollapse = (BorderCollapse)xmlReader.ReadContentAsInt();
                                break;
                            case 14:
                                spread.BorderStyle = (System.Windows.Forms.BorderStyle)xmlReader.ReadContentAsInt();
                                break;
                            case 15:
                                spread.ClipboardOptions = (ClipboardOptions)xmlReader.ReadContentAsInt();
                                break;
                            case 16:
                                spread.ClipboardPasteToFill = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 17:
                                spread.ColumnSplitBoxAlignment = (SplitBoxAlignment)xmlReader.ReadContentAsInt();
                                break;
                            case 18:
                                spread.ColumnSplitBoxPolicy = (SplitBoxPolicy)xmlReader.ReadContentAsInt();
                                break;
                            case 19:
                                spread.DragFillDataOnly = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 20:
                                spread.EditModePermanent = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 21:
                                spread.EditModeReplace = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 22:
                                spread.EnableCrossSheetReference = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 23:
                                spread.HorizontalScrollBarHeight = xmlReader.ReadContentAsInt();
                                break;
                            case 24:
                                spread.HorizontalScrollBarMode = (FarPoint.Win.HorizontalScrollMode)xmlReader.ReadContentAsInt();
                                break;
                            case 25:
                                spread.HorizontalScrollBarPolicy = (ScrollBarPolicy)xmlReader.ReadContentAsInt();
                                break;
                            case 26:
                                spread.HorizontalScrollBarSmallChange = xmlReader.ReadContentAsInt();
                                break;
                            case 27:
                                spread.ImeMode = (System.Windows.Forms.ImeMode)xmlReader.ReadContentAsInt();
                                break;
                            case 28:
                                spread.ImeSentenceMode = (FarPoint.Win.ImeSentenceMode)xmlReader.ReadContentAsInt();
                                break;
                            case 29:
                                spread.LeftTab = xmlReader.ReadContentAsInt();
                                break;
                            case 30:
                                spread.PaintSelectionBorder = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 31:
                                spread.PaintSelectionHeader = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 32:
                                spread.RangeDragFillMode = (DragFillMode)xmlReader.ReadContentAsInt();
                                break;
                            case 33:
                                spread.RowSplitBoxAlignment = (SplitBoxAlignment)xmlReader.ReadContentAsInt();
                                break;
                            case 34:
                                spread.RowSplitBoxPolicy = (SplitBoxPolicy)xmlReader.ReadContentAsInt();
                                break;
                            case 35:
                                spread.ScrollBarMaxAlign = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 36:
                                spread.ScrollBarShowMax = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 37:
                                spread.ScrollBarTrackPolicy = (ScrollBarTrackPolicy)xmlReader.ReadContentAsInt();
                                break;
                            case 38:
                                spread.SelectionBlockOptions = (SelectionBlockOptions)xmlReader.ReadContentAsInt();
                                break;
                            case 39:
                                spread.StatusBarVisible = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 40:
                                spread.TabStripInsertTab = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 41:
                                spread.TabStripPlacement = (TabStripPlacement)xmlReader.ReadContentAsInt();
                                break;
                            case 42:
                                spread.TabStripPolicy = (TabStripPolicy)xmlReader.ReadContentAsInt();
                                break;
                            case 43:
                                spread.TabStripRatio = xmlReader.ReadContentAsDouble();
                                break;
                            case 44:
                                spread.TextTipDelay = xmlReader.ReadContentAsInt();
                                break;
                            case 45:
                                spread.TextTipPolicy = (TextTipPolicy)xmlReader.ReadContentAsInt();
                                break;
                            case 46:
                                spread.VerticalScrollBarMode = (FarPoint.Win.VerticalScrollMode)xmlReader.ReadContentAsInt();
                                break;
                            case 47:
                                spread.VerticalScrollBarPolicy = (ScrollBarPolicy)xmlReader.ReadContentAsInt();
                                break;
                            case 48:
                                spread.VerticalScrollBarSmallChange = xmlReader.ReadContentAsInt();
                                break;
                            case 49:
                                spread.VerticalScrollBarWidth = xmlReader.ReadContentAsInt();
                                break;
                            case 50:
                                // ReadContentAsBoolean follows the XML Schema boolean form, so
                                // "1", "0", "true" and "false" are all accepted.
                                spread.AllowRowMoveDataAllowAddNew = xmlReader.ReadContentAsBoolean();
                                break;
                            case 51:
                                spread.AllowSheetMove = xmlReader.ReadContentAsBoolean();
                                break;
                            case 52:
                                spread.ButtonDrawMode = (ButtonDrawModes)xmlReader.ReadContentAsInt();
                                break;
                            case 53:
                                spread.CellNoteIndicatorVisible = xmlReader.ReadContentAsBoolean();
                                break;
                            case 54:
                                spread.CellSpanSelectionPolicy = (CellSpanSelectionPolicy)xmlReader.ReadContentAsInt();
                                break;
                            case 55:
                                spread.GroupBarText = xmlReader.ReadContentAsString();
                                break;
                            case 57:
                                spread.RetainSelectionBlock = xmlReader.ReadContentAsBoolean();
                                break;
                            case 58:
                                spread.ScrollTipPolicy = (ScrollTipPolicy)xmlReader.ReadContentAsInt();
                                break;
                            case 59:
                                spread.ShowCellErrors = xmlReader.ReadContentAsBoolean();
                                break;
                            case 60:
                                spread.ShowDragBandOnMoving = xmlReader.ReadContentAsBoolean();
                                break;
                            case 61:
                                spread.ShowRowErrors = xmlReader.ReadContentAsBoolean();
                                break;
                            case 62:
                                spread.AllowDrop = xmlReader.ReadContentAsBoolean();
                                break;
                            case 63:
                                // Colours are parsed from the serializer's text form, the same
                                // form ExportExtensionData writes.
                                spread.BackColor = FarPoint.Win.Serializer.DeserializeColorValue(xmlReader.Value);
                                break;
                            case 65:
                                // RightToLeft is assigned only when it differs from the control's
                                // current value.
                                var rightToLeft = (System.Windows.Forms.RightToLeft)xmlReader.ReadContentAsInt();
                                if (rightToLeft != spread.RightToLeft)
                                    spread.RightToLeft = rightToLeft;
                                break;
                            case 67:
                                spread.EnableDragFillMenu = xmlReader.ReadContentAsBoolean();
                                break;
                            case 68:
                                // Both skin attributes are looked up by name among the built-in
                                // skins.
                                spread.defaultSkin = DefaultSpreadSkins.Find(xmlReader.Value);
                                break;
                            case 69:
                                spread.SkinOverride = DefaultSpreadSkins.Find(xmlReader.Value);
                                break;
                            case 70:
                                spread.AllowCellContentFloat = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 71:
                                spread.ResizeZeroIndicator = (ResizeZeroIndicator)xmlReader.ReadContentAsInt();
                                break;
                            case 72:
                                spread.AutoAdvance = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 73:
                                spread.AutoFitColumnOptions = (PreferredSizeColumnOptions)xmlReader.ReadContentAsInt();
                                break;
                            case 74:
                                spread.HeaderIndicatorPositionAdjusting = xmlReader.ReadContentAsInt();
                                break;
                            case 75:
                                spread.InputScope = (InputScopeNameValue)xmlReader.ReadContentAsInt();
                                break;
                            case 76:
                                spread.PaintActiveCellInSelection = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 77:
                                spread.PanningMode = (SpreadPanningMode)xmlReader.ReadContentAsInt();
                                break;
                            case 78:
                                spread.SpreadScaleMode = (FarPoint.Win.Spread.ScaleMode)xmlReader.ReadContentAsInt();
                                break;
                            case 79:
                                spread.SuspendAnimations = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 80:
                                spread.TapToAddSelection = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 81:
                                spread.TouchDropDownScale = xmlReader.ReadContentAsFloat();
                                break;
                            case 82:
                                spread.TouchSelectionGripperBackColor = FarPoint.Win.Serializer.DeserializeColorValue(xmlReader.Value);
                                break;
                            case 83:
                                spread.TouchSelectionGripperLineColor = FarPoint.Win.Serializer.DeserializeColorValue(xmlReader.Value);
                                break;
                            case 84:
                                spread.TouchSelectionGripperThickness = xmlReader.ReadContentAsInt();
                                break;
                            case 85:
                                spread.TouchZoomSnapDistance = xmlReader.ReadContentAsFloat();
                                break;
                            case 86:
                                spread.UseOptimizedSelectionForTouch = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 87:
                                spread.VisualStyles = (FarPoint.Win.VisualStyles)xmlReader.ReadContentAsInt();
                                break;
                            case 88:
                                spread.AllowEditorReservedLocations = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 89:
                                spread.AllowUserToTouchZoom = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 90:
                                spread.AutoFitRowOptions = (PreferredSizeRowOptions)xmlReader.ReadContentAsInt();
                                break;
                            case 91:
                                spread.AutoScrollWhenKeyboardShowing = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 92:
                                spread.MoveActiveOnFocus = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 93:
                                spread.ShowGrippersInEditingStatus = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 94:
                                spread.BoundaryFeedbackMode = (BoundaryFeedbackMode)xmlReader.ReadContentAsInt();
                                break;
                            case 95:
                                spread.Name = xmlReader.ReadContentAsString();
                                break;
                            case 96:
                                spread.BackgroundImageLayout = (System.Windows.Forms.ImageLayout)xmlReader.ReadContentAsInt();
                                break;
                            case 97:
                                spread.ScrollOffset = xmlReader.ReadContentAsInt();
                                break;
                            case 99:
                                spread.EnhancedShapeBehaviors = (EnhancedShapeBehaviors)xmlReader.ReadContentAsInt();
                                break;
                            case 102:
                                spread.LastHyperLinkTab = (HyperLinkTab)xmlReader.ReadContentAsInt();
                                break;
                            case 103:
                                spread.ShowOutline = (RowCol)xmlReader.ReadContentAsInt();
                                break;
                            case 104:
                                spread.AllowScrollChaining = OpenXmlHelper.ReadAttributeAsBoolean(xmlReader);
                                break;
                            case 105:
                                spread.CellFocusMode = (FarPoint.Win.Spread.FocusCellMode)xmlReader.ReadContentAsInt();
                                break;
                        }
                    }
                }
                while (xmlReader.MoveToNextAttribute());
            }

            if (!isEmpty)
            {
                // Each child is handled by its local name; an unknown name is skipped whole.
                while (xmlReader.Read() && xmlReader.NodeType == XmlNodeType.Element)
                {
                    switch (xmlReader.LocalName)
                    {
                        case "titleInfo":
                            spread.TitleInfo = OpenXmlHelper.ReadObject(xmlReader) as FarPoint.Win.Spread.TitleInfo;
                            break;
                        case "textTipAppearance":
                            spread.TextTipAppearance = OpenXmlHelper.ReadObject(xmlReader) as FarPoint.Win.Spread.TipAppearance;
                            break;
                        case "customFillSeriesList":
                            if (xmlReader.IsEmptyElement)
                                break;

                            // Each series element holds item elements: the reader moves to the
                            // first item, collects item text while positioned on elements, and
                            // adds the collected items as one list.
                            while (xmlReader.Read() && xmlReader.NodeType == XmlNodeType.Element)
                            {
                                var items = new List<string>();
                                if (xmlReader.Read() && !xmlReader.IsEmptyElement)
                                {
                                    while (xmlReader.NodeType == XmlNodeType.Element)
                                    {
                                        items.Add(xmlReader.ReadElementContentAsString());
                                    }
                                }

                                spread.CustomFillSeriesList.AddList(items.ToArray());
                            }
                            break;
                        case "backgroundImage":
                            spread.BackgroundImage = OpenXmlHelper.ReadObject(xmlReader) as System.Drawing.Image;
                            break;
                        case "touchZoomSnapPoints":
                            // Snap points are appended to the control's existing list rather than
                            // replacing it.
                            var snapPoints = OpenXmlHelper.ReadObject(xmlReader) as List<float>;
                            if (snapPoints == null)
                                break;

                            spread.TouchZoomSnapPoints.AddRange(snapPoints);
                            break;
                        case "tabStripInsertTabImage":
                            spread.TabStripInsertTabImage = OpenXmlHelper.ReadObject(xmlReader) as System.Drawing.Image;
                            break;
                        case "tag":
                            spread.Tag = OpenXmlHelper.ReadObject(xmlReader);
                            break;
                        case "tabStrip":
                            var tabStrip = OpenXmlHelper.ReadObject(xmlReader) as FarPoint.Win.Spread.TabStrip;
                            if (tabStrip == null)
                                break;

                            spreadControl.TabStrip.CopyFrom(tabStrip);
                            break;
                        case "cellNoteIndicatorRenderer":
                            spread.CellNoteIndicatorRenderer = OpenXmlHelper.ReadObject(xmlReader) as FarPoint.Win.Spread.INoteIndicatorRenderer2;
                            break;
                        case "horizontalScrollBar":
                            spreadControl.HorizontalScrollBar = OpenXmlHelper.ReadObject(xmlReader) as SpreadHScrollBar;
                            break;
                        case "verticalScrollBar":
                            spreadControl.VerticalScrollBar = OpenXmlHelper.ReadObject(xmlReader) as SpreadVScrollBar;
                            break;
                        case "inputMapWhenFocusedNormal":
                            var focusedNormal = OpenXmlHelper.ReadObject(xmlReader) as InputMap;
                            if (focusedNormal == null)
                                break;

                            view.NormalInputMap = focusedNormal;
                            break;
                        case "inputMapWhenAncestorOfFocusedNormal":
                            var ancestorNormal = OpenXmlHelper.ReadObject(xmlReader) as InputMap;
                            if (ancestorNormal == null)
                                break;

                            view.NormalAncestorInputMap = ancestorNormal;
                            break;
                        case "inputMapWhenFocusedReadOnly":
                            var focusedReadOnly = OpenXmlHelper.ReadObject(xmlReader) as InputMap;
                            if (focusedReadOnly == null)
                                break;

                            view.ReadOnlyInputMap = focusedReadOnly;
                            break;
                        case "inputMapWhenAncestorOfFocusedReadOnly":
                            var ancestorReadOnly = OpenXmlHelper.ReadObject(xmlReader) as InputMap;
                            if (ancestorReadOnly == null)
                                break;

                            view.ReadOnlyAncestorInputMap = ancestorReadOnly;
                            break;
                        case "inputMapWhenFocusedRowMode":
                            var focusedRowMode = OpenXmlHelper.ReadObject(xmlReader) as InputMap;
                            if (focusedRowMode == null)
                                break;

                            view.RowModeInputMap = focusedRowMode;
                            break;
                        case "inputMapWhenAncestorOfFocusedRowMode":
                            var ancestorRowMode = OpenXmlHelper.ReadObject(xmlReader) as InputMap;
                            if (ancestorRowMode == null)
                                break;

                            view.RowModeAncestorInputMap = ancestorRowMode;
                            break;
                        case "inputMapWhenFocusedSingleSelect":
                            var focusedSingleSelect = OpenXmlHelper.ReadObject(xmlReader) as InputMap;
                            if (focusedSingleSelect == null)
                                break;

                            view.FooterKeyMap = focusedSingleSelect;
                            break;
                        case "inputMapWhenAncestorOfFocusedSingleSelect":
                            var ancestorSingleSelect = OpenXmlHelper.ReadObject(xmlReader) as InputMap;
                            if (ancestorSingleSelect == null)
                                break;

                            view.CornerKeyMap = ancestorSingleSelect;
                            break;
                        case "inputMapWhenFocusedMultiSelect":
                            var focusedMultiSelect = OpenXmlHelper.ReadObject(xmlReader) as InputMap;
                            if (focusedMultiSelect == null)
                                break;

                            view.MultiSelectInputMap = focusedMultiSelect;
                            break;
                        case "inputMapWhenAncestorOfFocusedMultiSelect":
                            var ancestorMultiSelect = OpenXmlHelper.ReadObject(xmlReader) as InputMap;
                            if (ancestorMultiSelect == null)
                                break;

                            view.MultiSelectAncestorInputMap = ancestorMultiSelect;
                            break;
                        case "inputMapWhenFocusedExtendedSelect":
                            var focusedExtendedSelect = OpenXmlHelper.ReadObject(xmlReader) as InputMap;
                            if (focusedExtendedSelect == null)
                                break;

                            view.ExtendedSelectInputMap = focusedExtendedSelect;
                            break;
                        case "inputMapWhenAncestorOfFocusedExtendedSelect":
                            var ancestorExtendedSelect = OpenXmlHelper.ReadObject(xmlReader) as InputMap;
                            if (ancestorExtendedSelect == null)
                                break;

                            view.ExtendedSelectAncestorInputMap = ancestorExtendedSelect;
                            break;
                        case "inputMapWhenShapeHasFocus":
                            var shapeFocus = OpenXmlHelper.ReadObject(xmlReader) as InputMap;
                            if (shapeFocus == null)
                                break;

                            view.ShapeFocusInputMap = shapeFocus;
                            break;
                        case "inputMapWhenChildHasFocus":
                            var childFocus = OpenXmlHelper.ReadObject(xmlReader) as InputMap;
                            if (childFocus == null)
                                break;

                            view.ChildFocusInputMap = childFocus;
                            break;
                        case "Font":
                            spread.Font = (WinFont)OpenXmlHelper.ReadObject(xmlReader);
                            break;
                        case "FocusRenderer":
                            spread.FocusRenderer = OpenXmlHelper.ReadObject(xmlReader) as IFocusIndicatorRenderer;
                            break;
                        case "focusCellColor":
                            // The colour element's child is imported as a scheme colour: the
                            // reader is moved into it first and past it afterwards.
                            if (xmlReader.IsEmptyElement)
                                break;

                            xmlReader.Read();
                            GrapeCity.Core.SchemeColor focusColor = new GrapeCity.Core.SchemeColor();
                            focusColor.Import(xmlReader);
                            spreadControl.DefaultSchemeColor = focusColor;
                            xmlReader.Read();
                            break;
                        case "SpreadSkin":
                            spread.SkinOverride = OpenXmlHelper.ReadObject(xmlReader) as SpreadSkin;
                            break;
                        default:
                            OpenXmlHelper.IgnoreReadingElement(xmlReader);
                            break;
                    }
                }
            }
        }
        else
        {
            base.ImportExtensionData(xmlReader, part, importContext, extensibleObject, key);
        }
    }

    /// <summary>
    /// Writes the control's settings as attributes of a gcSpread element, then its objects as child
    /// elements. Many attributes are written only when they differ from a fixed value; some, such
    /// as allowCellOverflow, allowDragDrop, borderCollapse and the scroll and tab policies, are
    /// always written. Numbers use the invariant culture so ImportExtensionData parses them the
    /// same on any machine.
    /// </summary>
    void IExtension<Workbook>.ExportExtensionData(XmlWriter xmlWriter, ExportContext context, IExtensibleObject<Workbook> sender, Guid key)
    {
        if (key.Equals(extensionKey))
        {
            var culture = CultureInfo.InvariantCulture;
            // sender must be a SpreadWorkbookImpl with a control attached; spread is used without
            // a null check.
            var spread = ((SpreadWorkbookImpl)sender).spreadControl;
            xmlWriter.WriteStartElement("gcSpread");
            if (spread.VisualStyles != 0)
            {
                xmlWriter.WriteAttributeString("visualStyles", ((int)spread.VisualStyles).ToString(culture));
            }

            if (!spread.UseOptimizedSelectionForTouch)
            {
                xmlWriter.WriteAttributeString("useOptimizedSelectionForTouch", "0");
            }

            if (spread.TouchZoomSnapDistance != 0.05f)
            {
                xmlWriter.WriteAttributeString("touchZoomSnapDistance", spread.TouchZoomSnapDistance.ToString(culture));
            }

            if (spread.TouchSelectionGripperThickness != 0)
            {
                xmlWriter.WriteAttributeString("touchSelectionGripperThickness", spread.TouchSelectionGripperThickness.ToString(culture));
            }

            if (!spread.TouchSelectionGripperLineColor.IsEmpty)
            {
                xmlWriter.WriteAttributeString("touchSelectionGripperLineColor", FarPoint.Win.Serializer.SerializeColorValue(spread.TouchSelectionGripperLineColor));
            }

            if (!spread.TouchSelectionGripperBackColor.IsEmpty)
            {
                xmlWriter.WriteAttributeString("touchSelectionGripperBackColor", FarPoint.Win.Serializer.SerializeColorValue(spread.TouchSelectionGripperBackColor));
            }

            if (spread.TouchDropDownScale != 1.5f)
            {
                xmlWriter.WriteAttributeString("touchDropDownScale", spread.TouchDropDownScale.ToString(culture));
            }

            if (spread.TapToAddSelection)
            {
                xmlWriter.WriteAttributeString("tapToAddSelection", "1");
            }

            if (spread.SuspendAnimations)
            {
                xmlWriter.WriteAttributeString("suspendAnimations", "1");
            }

            if (spread.SpreadScaleMode != FarPoint.Win.Spread.ScaleMode.None)
            {
                xmlWriter.WriteAttributeString("spreadScaleMode", ((int)spread.SpreadScaleMode).ToString(culture));
            }

            if (spread.PanningMode != SpreadPanningMode.Both)
            {
                xmlWriter.WriteAttributeString("panningMode", ((int)spread.PanningMode).ToString(culture));
            }

            if (spread.PaintActiveCellInSelection)
            {
                xmlWriter.WriteAttributeString("paintActiveCellInSelection", "1");
            }

            if (spread.InputScope != InputScopeNameValue.Default)
            {
                xmlWriter.WriteAttributeString("inputScope", ((int)spread.InputScope).ToString(culture));
            }

            if (spread.HeaderIndicatorPositionAdjusting != 0)
            {
                xmlWriter.WriteAttributeString("headerIndicatorPositionAdjusting", spread.HeaderIndicatorPositionAdjusting.ToString(culture));
            }

            if (spread.AutoAdvance)
            {
                xmlWriter.WriteAttributeString("autoAdvance", "1");
            }

            if (spread.AutoFitColumnOptions != PreferredSizeColumnOptions.ExcludeSpans)
            {
                xmlWriter.WriteAttributeString("autoFitColumnOptions", ((int)spread.AutoFitColumnOptions).ToString(culture));
            }

            xmlWriter.WriteAttributeString("allowCellOverflow", spread.AllowCellOverflow ? "1" : "0");
            if (spread.AllowCellContentFloat)
            {
                xmlWriter.WriteAttributeString("allowCellContentFloat", "1");
            }

            if (spread.AllowColumnMove)
            {
                xmlWriter.WriteAttributeString("allowColumnMove", "1");
            }

            if (spread.AllowColumnMoveMultiple)
            {
                xmlWriter.WriteAttributeString("allowColumnMoveMultiple", "1");
            }

            xmlWriter.WriteAttributeString("allowDragDrop", spread.AllowDragDrop ? "1" : "0");
            xmlWriter.WriteAttributeString("allowDragFill", spread.AllowDragFill ? "1" : "0");
            xmlWriter.WriteAttributeString("allowEditOverflow", spread.AllowEditOverflow ? "1" : "0");
            if (spread.AllowRowMove)
            {
                xmlWriter.WriteAttributeString("allowRowMove", "1");
            }

            if (spread.AllowRowMoveMultiple)
            {
                xmlWriter.WriteAttributeString("allowRowMoveMultiple", "1");
            }

            if (!spread.AllowUndo)
            {
                xmlWriter.WriteAttributeString("allowUndo", "0");
            }

            xmlWriter.WriteAttributeString("allowUserFormulas", spread.AllowUserFormulas ? "1" : "0");
            if (!spread.AllowUserZoom)
            {
                xmlWriter.WriteAttributeString("allowUserZoom", "0");
            }

            if (!spread.AutoClipboard)
            {
                xmlWriter.WriteAttributeString("autoClipboard", "0");
            }

            if (!spread.AutoImeMode)
            {
                xmlWriter.WriteAttributeString("autoImeMode", "0");
            }

            xmlWriter.WriteAttributeString("borderCollapse", ((int)spread.BorderCollapse).ToString(culture));
            if (spread.BorderStyle != System.Windows.Forms.BorderStyle.Fixed3D)
            {
                xmlWriter.WriteAttributeString("borderStyle", ((int)spread.BorderStyle).ToString(culture));
            }

            if (spread.ClipboardOptions != ClipboardOptions.AllHeaders)
            {
                xmlWriter.WriteAttributeString("clipboardOptions", ((int)spread.ClipboardOptions).ToString(culture));
            }

            if (spread.ClipboardPasteToFill)
            {
                xmlWriter.WriteAttributeString("clipboardPasteToFill", "1");
            }

            if (spread.ColumnSplitBoxAlignment != SplitBoxAlignment.Leading)
            {
                xmlWriter.WriteAttributeString("columnSplitBoxAlignment", ((int)spread.ColumnSplitBoxAlignment).ToString(culture));
            }

            if (spread.ColumnSplitBoxPolicy != SplitBoxPolicy.Always)
            {
                xmlWriter.WriteAttributeString("columnSplitBoxPolicy", ((int)spread.ColumnSplitBoxPolicy).ToString(culture));
            }

            if (spread.DragFillDataOnly)
            {
                xmlWriter.WriteAttributeString("dragFillDataOnly", "1");
            }

            if (spread.EditModePermanent)
            {
                xmlWriter.WriteAttributeString("editModePermanent", "1");
            }

            if (spread.EditModeReplace)
            {
                xmlWriter.WriteAttributeString("editModeReplace", "1");
            }

            if (!spread.EnableCrossSheetReference)
            {
                xmlWriter.WriteAttributeString("enableCrossSheetReference", "0");
            }

            if (spread.HorizontalScrollBarHeight != -1)
            {
                xmlWriter.WriteAttributeString("horizontalScrollBarHeight", spread.HorizontalScrollBarHeight.ToString(culture));
            }

            if (spread.HorizontalScrollBarMode != 0)
            {
                xmlWriter.WriteAttributeString("horizontalScrollBarMode", ((int)spread.HorizontalScrollBarMode).ToString(culture));
            }

            xmlWriter.WriteAttributeString("horizontalScrollBarPolicy", ((int)spread.HorizontalScrollBarPolicy).ToString(culture));
            if (spread.HorizontalScrollBarSmallChange != 1)
            {
                xmlWriter.WriteAttributeString("horizontalScrollBarSmallChange", spread.HorizontalScrollBarSmallChange.ToString(culture));
            }

            if (spread.ImeMode != System.Windows.Forms.ImeMode.NoControl)
            {
                xmlWriter.WriteAttributeString("imeMode", Convert.ToString((int)spread.ImeMode));
            }

            if (spread.ImeSentenceMode != DefaultImeSentenceMode)
            {
                xmlWriter.WriteAttributeString("imeSentenceMode", ((int)spread.ImeSentenceMode).ToString(culture));
            }

            if (spread.LeftTab != 0)
            {
                xmlWriter.WriteAttributeString("leftTab", Convert.ToString(spread.LeftTab));
            }

            if (!spread.PaintSelectionBorder)
            {
                xmlWriter.WriteAttributeString("paintSelectionBorder", "0");
            }

            if (!spread.PaintSelectionHeader)
            {
                xmlWriter.WriteAttributeString("paintSelectionHeader", "0");
            }

            if (spread.RangeDragFillMode != DragFillMode.ControlCopy)
            {
                xmlWriter.WriteAttributeString("rangeDragFillMode", ((int)spread.RangeDragFillMode).ToString(culture));
            }

            if (spread.RowSplitBoxAlignment != SplitBoxAlignment.Leading)
            {
                xmlWriter.WriteAttributeString("rowSplitBoxAlignment", ((int)spread.RowSplitBoxAlignment).ToString(culture));
            }

            if (spread.RowSplitBoxPolicy != SplitBoxPolicy.Always)
            {
                xmlWriter.WriteAttributeString("rowSplitBoxPolicy", ((int)spread.RowSplitBoxPolicy).ToString(culture));
            }

            if (!spread.ScrollBarMaxAlign)
            {
                xmlWriter.WriteAttributeString("scrollBarMaxAlign", "0");
            }

            if (!spread.ScrollBarShowMax)
            {
                xmlWriter.WriteAttributeString("scrollBarShowMax", "0");
            }

            if (spread.ScrollBarTrackPolicy != ScrollBarTrackPolicy.Both)
            {
                xmlWriter.WriteAttributeString("scrollBarTrackPolicy", ((int)spread.ScrollBarTrackPolicy).ToString(culture));
            }

            if (spread.SelectionBlockOptions != (SelectionBlockOptions.Cells | SelectionBlockOptions.Rows | SelectionBlockOptions.Columns | SelectionBlockOptions.Sheet))
            {
                xmlWriter.WriteAttributeString("selectionBlockOptions", ((int)spread.SelectionBlockOptions).ToString(culture));
            }

            xmlWriter.WriteAttributeString("statusBarVisible", spread.StatusBarVisible ? "1" : "0");
            xmlWriter.WriteAttributeString("tabStripInsertTab", spread.TabStripInsertTab ? "1" : "0");
            if (spread.TabStripPlacement != TabStripPlacement.Top)
            {
                xmlWriter.WriteAttributeString("tabStripPlacement", ((int)spread.TabStripPlacement).ToString(culture));
            }

            xmlWriter.WriteAttributeString("tabStripPolicy", ((int)spread.TabStripPolicy).ToString(culture));
            if (spread.TextTipDelay != 500)
            {
                xmlWriter.WriteAttributeString("textTipDelay", spread.TextTipDelay.ToString(culture));
            }

            if (spread.TextTipPolicy != TextTipPolicy.Floating)
            {
                xmlWriter.WriteAttributeString("textTipPolicy", ((int)spread.TextTipPolicy).ToString(culture));
            }

            if (spread.VerticalScrollBarMode != 0)
            {
                xmlWriter.WriteAttributeString("verticalScrollBarMode", ((int)spread.VerticalScrollBarMode).ToString(culture));
            }

            if (spread.VerticalScrollBarPolicy != ScrollBarPolicy.Always)
            {
                xmlWriter.WriteAttributeString("verticalScrollBarPolicy", ((int)spread.VerticalScrollBarPolicy).ToString(culture));
            }

            if (spread.VerticalScrollBarSmallChange != 1)
            {
                xmlWriter.WriteAttributeString("verticalScrollBarSmallChange", spread.VerticalScrollBarSmallChange.ToString(culture));
            }

            if (spread.VerticalScrollBarWidth != -1)
            {
                xmlWriter.WriteAttributeString("verticalScrollBarWidth", spread.VerticalScrollBarWidth.ToString(culture));
            }

            if (spread.AllowRowMoveDataAllowAddNew)
            {
                xmlWriter.WriteAttributeString("allowRowMoveDataAllowAddNew", "1");
            }

            xmlWriter.WriteAttributeString("allowSheetMove", spread.AllowSheetMove ? "1" : "0");
            xmlWriter.WriteAttributeString("buttonDrawMode", ((int)spread.ButtonDrawMode).ToString(CultureInfo.InvariantCulture));
            xmlWriter.WriteAttributeString("resizeZeroIndicator", ((int)spread.ResizeZeroIndicator).ToString(CultureInfo.InvariantCulture));
            if (!spread.CellNoteIndicatorVisible)
            {
                xmlWriter.WriteAttributeString("cellNoteIndicatorVisible", "0");
            }

            if (spread.CellSpanSelectionPolicy != CellSpanSelectionPolicy.Default)
            {
                xmlWriter.WriteAttributeString("cellSpanSelectionPolicy", ((int)spread.CellSpanSelectionPolicy).ToString(culture));
            }

            if (spread.GroupBarText != null)
            {
                xmlWriter.WriteAttributeString("groupBarText", spread.GroupBarText.ToString(culture));
            }

            if (!spread.RetainSelectionBlock)
            {
                xmlWriter.WriteAttributeString("retainSelectionBlock", "0");
            }

            if (spread.ScrollTipPolicy != ScrollTipPolicy.Off)
            {
                xmlWriter.WriteAttributeString("scrollTipPolicy", ((int)spread.ScrollTipPolicy).ToString(culture));
            }

            if (spread.LastHyperLinkTab != HyperLinkTab.FileOrWebPage)
            {
                xmlWriter.WriteAttributeString("lastHyperLinkTab", ((int)spread.LastHyperLinkTab).ToString(culture));
            }

            if (spread.AllowScrollChaining)
            {
                xmlWriter.WriteAttributeString("allowScrollChaining", "1");
            }

            if (spread.FocusCellMode != FarPoint.Win.Spread.FocusCellMode.None)
            {
                xmlWriter.WriteAttributeString("focusCellMode", ((int)spread.FocusCellMode).ToString(culture));
            }

            if (spread.ShowCellErrors)
            {
                xmlWriter.WriteAttributeString("showCellErrors", "1");
            }

            if (spread.ShowOutline != RowCol.Both)
            {
                xmlWriter.WriteAttributeString("showOutline", ((int)spread.ShowOutline).ToString(culture));
            }

            if (!spread.ShowDragBandOnMoving)
            {
                xmlWriter.WriteAttributeString("showDragBandOnMoving", "0");
            }

            if (spread.ShowRowErrors)
            {
                xmlWriter.WriteAttributeString("showRowErrors", "1");
            }

            if (spread.AllowDrop)
            {
                xmlWriter.WriteAttributeString("allowDrop", "1");
            }

            // Asks Control's non-public ShouldSerializeBackColor through reflection whether the
            // back colour differs from its default; when the method is missing or the call throws,
            // the colour is written anyway.
            var writeBackColor = true;
            try
            {
                var method = typeof(System.Windows.Forms.Control).GetMethod("ShouldSerializeBackColor", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod);
                if (method != null)
                    writeBackColor = (bool)method.Invoke(spread, null);
            }
            catch
            {
            }

            if (writeBackColor)
            {
                xmlWriter.WriteAttributeString("backColor", FarPoint.Win.Serializer.SerializeColorValue(spread.BackColor));
            }

            if (spread.RightToLeft != System.Windows.Forms.RightToLeft.Inherit)
            {
                xmlWriter.WriteAttributeString("rightToLeft", ((int)spread.RightToLeft).ToString(culture));
            }

            xmlWriter.WriteAttributeString("backgroundImageLayout", ((int)spread.BackgroundImageLayout).ToString(culture));
            if (!spread.AllowEditorReservedLocations)
            {
                xmlWriter.WriteAttributeString("allowEditorReservedLocations", "0");
            }

            if (!spread.AllowUserToTouchZoom)
            {
                xmlWriter.WriteAttributeString("allowUserToTouchZoom", "0");
            }

            if (spread.AutoFitRowOptions != PreferredSizeRowOptions.ExcludeSpans)
            {
                xmlWriter.WriteAttributeString("autoFitRowOptions", ((int)spread.AutoFitRowOptions).ToString(culture));
            }

            if (!spread.AutoScrollWhenKeyboardShowing)
            {
                xmlWriter.WriteAttributeString("autoScrollWhenKeyboardShowing", "0");
            }

            if (!spread.MoveActiveOnFocus)
            {
                xmlWriter.WriteAttributeString("moveActiveOnFocus", "0");
            }

            if (!spread.ShowGrippersInEditingStatus)
            {
                xmlWriter.WriteAttributeString("showGrippersInEditingStatus", "0");
            }

            if (spread.BoundaryFeedbackMode != BoundaryFeedbackMode.Split)
            {
                xmlWriter.WriteAttributeString("boundaryFeedbackMode", ((int)spread.BoundaryFeedbackMode).ToString(culture));
            }

            if (!string.IsNullOrEmpty(spread.Name))
            {
                // When the control is sited, the site's name is written instead of Name.
                xmlWriter.WriteAttributeString("name", spread.Site != null ? spread.Site.Name : spread.Name);
            }

            if (!spread.EnableDragFillMenu)
            {
                xmlWriter.WriteAttributeString("enableDragFillMenu", "0");
            }

            if (spread.DefaultSkin != null && !(spread.DefaultSkin is DefaultSpreadSkin))
            {
                xmlWriter.WriteAttributeString("defaultSkin", spread.DefaultSkin.Name);
            }

            // A built-in skin is written by name as an attribute; any other skin must be written
            // as a child element, and XmlWriter allows that only after all attributes, so it is
            // deferred to the end.
            bool writeSkinObject = false;
            SpreadSkin skin;
            if ((skin = spread.Skin) != null)
            {
                writeSkinObject = true;
                foreach (SpreadSkin builtinSkin in DefaultSpreadSkins.Skins)
                {
                    if (builtinSkin == skin)
                    {
                        xmlWriter.WriteAttributeString("skin", spread.Skin.Name);
                        writeSkinObject = false;
                        break;
                    }
                }
            }

            xmlWriter.WriteAttributeString("rowHeaderAutoWidthMax", spread.RowHeaderAutoWidthMax.ToString(culture));
            if (spread.EnhancedShapeBehaviors != EnhancedShapeBehaviors.TextEditing)
            {
                xmlWriter.WriteAttributeString("enhancedShapeBehaviors", ((int)spread.EnhancedShapeBehaviors).ToString(culture));
            }

            FarPoint.Win.Spread.TitleInfo titleInfo;
            if ((titleInfo = spread.ActiveView.titleInfo) != null)
            {
                OpenXmlHelper.WriteObject(xmlWriter, "titleInfo", titleInfo, null);
            }

            // focusCellColor is always written, as an element containing the exported colour.
            xmlWriter.WriteStartElement("focusCellColor");
            spread.FocusCellColor.Export(xmlWriter, this, null);
            xmlWriter.WriteEndElement();

            if (spread.ShouldSerializeHorizontalScrollBar())
            {
                OpenXmlHelper.WriteObject(xmlWriter, "horizontalScrollBar", spread.HorizontalScrollBar, null);
            }

            if (spread.ShouldSerializeVerticalScrollBar())
            {
                OpenXmlHelper.WriteObject(xmlWriter, "verticalScrollBar", spread.VerticalScrollBar, null);
            }

            if (spread.TextTipAppearance != null)
            {
                OpenXmlHelper.WriteObject(xmlWriter, "textTipAppearance", spread.TextTipAppearance, null);
            }

            var fillSeries = spread.CustomFillSeriesList;
            int seriesCount;
            if ((seriesCount = fillSeries.Count) > 0)
            {
                xmlWriter.WriteStartElement("customFillSeriesList");
                // Only series past initialCount are written, yet the element appears whenever the
                // list is non-empty, so it can be written with no series inside.
                for (int m = fillSeries.initialCount; m < seriesCount; m++)
                {
                    List<string> items = fillSeries.GetCustomList(m);
                    xmlWriter.WriteStartElement("series");
                    for (int i = 0, n = items.Count; i < n; ++i)
                    {
                        xmlWriter.WriteElementString("item", items[i]);
                    }

                    xmlWriter.WriteEndElement();
                }

                xmlWriter.WriteEndElement();
            }

            if (spread.BackgroundImage != null)
            {
                OpenXmlHelper.WriteObject(xmlWriter, "backgroundImage", spread.BackgroundImage, null);
            }

            var snapPoints = spread.TouchZoomSnapPoints;
            if (snapPoints.Count > 0)
            {
                OpenXmlHelper.WriteObject(xmlWriter, "touchZoomSnapPoints", snapPoints, null);
            }

            if (spread.TabStripInsertTabImage != null)
            {
                OpenXmlHelper.WriteObject(xmlWriter, "tabStripInsertTabImage", spread.TabStripInsertTabImage, null);
            }

            if (spread.Tag != null)
            {
                OpenXmlHelper.WriteObject(xmlWriter, "tag", spread.Tag, null);
            }

            if (spread.TabStrip != null)
            {
                OpenXmlHelper.WriteObject(xmlWriter, "tabStrip", spread.TabStrip, null);
            }

            if (spread.CellNoteIndicatorRenderer != null)
            {
                OpenXmlHelper.WriteObject(xmlWriter, "cellNoteIndicatorRenderer", spread.CellNoteIndicatorRenderer, null);
            }

            // Input maps come from the active view and are written only when the view reports they
            // need serialising.
            var view = spread.ActiveView;
            if (view.ShouldSerializeInputMapWhenFocusedNormal())
            {
                OpenXmlHelper.WriteObject(xmlWriter, "inputMapWhenFocusedNormal", view.NormalInputMap, null);
            }

            if (view.ShouldSerializeInputMapWhenAncestorOfFocusedNormal())
            {
                OpenXmlHelper.WriteObject(xmlWriter, "inputMapWhenAncestorOfFocusedNormal", view.NormalAncestorInputMap, null);
            }

            if (view.ShouldSerializeInputMapWhenFocusedReadOnly())
            {
                OpenXmlHelper.WriteObject(xmlWriter, "inputMapWhenFocusedReadOnly", view.ReadOnlyInputMap, null);
            }

            if (view.ShouldSerializeInputMapWhenAncestorOfFocusedReadOnly())
            {
                OpenXmlHelper.WriteObject(xmlWriter, "inputMapWhenAncestorOfFocusedReadOnly", view.ReadOnlyAncestorInputMap, null);
            }

            if (view.ShouldSerializeInputMapWhenFocusedRowMode())
            {
                OpenXmlHelper.WriteObject(xmlWriter, "inputMapWhenFocusedRowMode", view.RowModeInputMap, null);
            }

            if (view.ShouldSerializeInputMapWhenAncestorOfFocusedRowMode())
            {
                OpenXmlHelper.WriteObject(xmlWriter, "inputMapWhenAncestorOfFocusedRowMode", view.RowModeAncestorInputMap, null);
            }

            if (view.ShouldSerializeInputMapWhenFocusedSingleSelect())
            {
                OpenXmlHelper.WriteObject(xmlWriter, "inputMapWhenFocusedSingleSelect", view.FooterKeyMap, null);
            }

            if (view.ShouldSerializeInputMapWhenAncestorOfFocusedSingleSelect())
            {
                OpenXmlHelper.WriteObject(xmlWriter, "inputMapWhenAncestorOfFocusedSingleSelect", view.CornerKeyMap, null);
            }

            if (view.ShouldSerializeInputMapWhenFocusedMultiSelect())
            {
                OpenXmlHelper.WriteObject(xmlWriter, "inputMapWhenFocusedMultiSelect", view.MultiSelectInputMap, null);
            }

            if (view.ShouldSerializeInputMapWhenAncestorOfFocusedMultiSelect())
            {
                OpenXmlHelper.WriteObject(xmlWriter, "inputMapWhenAncestorOfFocusedMultiSelect", view.MultiSelectAncestorInputMap, null);
            }

            if (view.ShouldSerializeInputMapWhenFocusedExtendedSelect())
            {
                OpenXmlHelper.WriteObject(xmlWriter, "inputMapWhenFocusedExtendedSelect", view.ExtendedSelectInputMap, null);
            }

            if (view.ShouldSerializeInputMapWhenAncestorOfFocusedExtendedSelect())
            {
                OpenXmlHelper.WriteObject(xmlWriter, "inputMapWhenAncestorOfFocusedExtendedSelect", view.ExtendedSelectAncestorInputMap, null);
            }

            if (view.ShouldSerializeInputMapWhenShapeHasFocus())
            {
                OpenXmlHelper.WriteObject(xmlWriter, "inputMapWhenShapeHasFocus", view.ShapeFocusInputMap, null);
            }

            if (view.ShouldSerializeInputMapWhenChildHasFocus())
            {
                OpenXmlHelper.WriteObject(xmlWriter, "inputMapWhenChildHasFocus", view.ChildFocusInputMap, null);
            }

            if (spreadControl.ShouldSerializeFont())
            {
                OpenXmlHelper.WriteObject(xmlWriter, "Font", spread.Font);
            }

            if (spread.ShouldSerializeFocusRenderer())
            {
                OpenXmlHelper.WriteObject(xmlWriter, "FocusRenderer", spread.FocusRenderer, null);
            }

            if (writeSkinObject)
            {
                OpenXmlHelper.WriteObject(xmlWriter, "SpreadSkin", skin, null);
            }

            xmlWriter.WriteEndElement();
        }
        else
        {
            base.ExportExtensionData(xmlWriter, context, sender, key);
        }
    }

    #endregion

    /// <summary>
    /// The control's Style legacy bit decides while a control is attached; otherwise the workbook's
    /// style collection decides.
    /// </summary>
    internal override bool IsFlattenStyleMode()
    {
        if (spreadControl != null)
            return (spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None;
        return base.Styles.IsFlattenStyles;
    }

    /// <summary>
    /// Same rule as the LegacyBehaviors property.
    /// </summary>
    internal LegacyBehaviors LegacyBehaviorsValue
    {
        get
        {
            if (spreadControl != null)
                return spreadControl.LegacyBehaviors;
            return legacyBehaviors;
        }
    }

    /// <summary>
    /// Clears any copy marquee on the active view before marking the new one; a null worksheet or a
    /// zero mode only clears.
    /// </summary>
    protected override void ShowCopyingUI(Worksheet worksheet, CutCopyMode mode)
    {
        if (spreadControl != null)
        {
            SpreadView view = spreadControl.ActiveView;
            if (view.HasCopyingWorkbook())
                view.ClearCopyingSelection();
            if (worksheet != null && mode != 0)
                ((SpreadWorksheet2)worksheet).SheetView.MarkCopySelection(mode == CutCopyMode.Cut, null);
        }
    }

    /// <summary>
    /// A non-empty back colour on the control's tab strip wins over the base colour for that sheet.
    /// </summary>
    protected override GrapeCity.Spreadsheet.Color ResolveTabColor(Worksheet worksheet)
    {
        if (spreadControl != null)
        {
            SpreadWorksheet2 sheet = worksheet as SpreadWorksheet2;
            if (sheet != null)
            {
                int index = spreadControl.Sheets.IndexOf(sheet.SheetView);
                System.Drawing.Color color = spreadControl.TabStrip.GetTabBackColor(index, false, false, false);
                if (!color.IsEmpty)
                    return SCStyleExtensions.ToColorData(color);
            }
        }
        return base.ResolveTabColor(worksheet);
    }

    /// <summary>
    /// False without a control; with one, legacy borders apply when border collapse is not Enhanced
    /// or styles are not flattened.
    /// </summary>
    protected override bool IsLegacyBorder()
    {
        return spreadControl != null && (spreadControl.BorderCollapse != BorderCollapse.Enhanced || !spreadControl.Workbook.IsFlattenStyleMode());
    }

    internal bool IsLegacyBorderMode()
    {
        return IsLegacyBorder();
    }

    /// <summary>
    /// Runs the ShowCard action from the control's action map on the active view, when the map has
    /// one.
    /// </summary>
    protected override void ShowCard()
    {
        if (spreadControl != null)
        {
            FarPoint.Win.Spread.Action action = spreadControl.GetActionMap().Get(SpreadActions.ShowCard);
            if (action != null)
                action.PerformAction(spreadControl.ActiveView);
        }
    }

    /// <summary>
    /// Scrolls the active viewport so the top-left cell is visible at the nearest edge; row2 and
    /// column2 are not used.
    /// </summary>
    protected override void Show(int row, int column, int row2, int column2)
    {
        if (spreadControl != null)
        {
            SpreadView view = spreadControl.ActiveView;
            int rowViewport = view.GetActiveRowViewportIndex();
            int columnViewport = view.GetActiveColumnViewportIndex();
            view.ShowCell(rowViewport, columnViewport, row, column, VerticalPosition.Nearest, HorizontalPosition.Nearest);
        }
    }

    /// <summary>
    /// A device context that is not an IDeviceContext is passed on as null.
    /// </summary>
    internal override WindowsGraphics CreateWindowsGraphics(object deviceContext)
    {
        return new SpreadWindowGraphics(deviceContext as IDeviceContext, 0);
    }

    /// <summary>
    /// For a StyleInfo: extension data applies itself; a plain formatter sets only Formatter; a
    /// spread cell type becomes the whole CellType when the style has no editor or renderer, and
    /// only the Formatter otherwise, so existing editors and renderers stay. Any other style goes
    /// to the base.
    /// </summary>
    protected override void SetNumberFormat(BaseStyleInfo info, ref GrapeCity.Spreadsheet.NumberFormat format)
    {
        StyleInfo style = info as StyleInfo;
        if (style != null)
        {
            GrapeCity.Spreadsheet.ICellType cellType = format.CellType;
            var extendData = cellType as ISpreadWinNumberFormatExtendData;
            if (extendData != null)
            {
                extendData.ApplyNumberForrmat(info);
                return;
            }

            var spreadCellType = cellType as FarPoint.Win.Spread.CellType.ICellType;
            if (spreadCellType == null)
            {
                var formatter = cellType as IFormatter;
                if (formatter != null)
                    style.Formatter = formatter;
                return;
            }

            if (style.Editor == null && style.Renderer == null)
            {
                style.CellType = spreadCellType;
                return;
            }

            style.Formatter = spreadCellType;
            return;
        }

        base.SetNumberFormat(info, ref format);
    }

    /// <summary>
    /// Looks for a method with the macro's name on the control's form, first taking (object,
    /// EventArgs) and then taking nothing, binding instance methods to the form. The control's
    /// ResolveDelegate has the final say and receives null when nothing was found. A workbook that
    /// is not a SpreadWorkbookImpl gives null.
    /// </summary>
    protected override Delegate GetMacroFunction(Workbook workbook, string name)
    {
        SpreadWorkbookImpl impl = workbook as SpreadWorkbookImpl;
        if (impl != null)
        {
            RalraNo spread = impl.spreadControl;
            Delegate macro = null;
            System.Windows.Forms.Form form = spread.FindForm();
            if (form != null)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod;
                MethodInfo method = form.GetType().GetMethod(name, flags, null, new Type[] { typeof(object), typeof(EventArgs) }, null);
                if (method != null)
                {
                    macro = method.IsStatic ? method.CreateDelegate(typeof(Action<object, EventArgs>)) : method.CreateDelegate(typeof(Action<object, EventArgs>), form);
                }
                else
                {
                    method = form.GetType().GetMethod(name, flags, null, Type.EmptyTypes, null);
                    if (method != null)
                        macro = method.IsStatic ? method.CreateDelegate(typeof(System.Action)) : method.CreateDelegate(typeof(System.Action), form);
                }
            }
            return spread.ResolveDelegate(name, macro);
        }
        return null;
    }

    /// <summary>
    /// Requires an attached control; its sheet views are cleared before the base resets the
    /// workbook.
    /// </summary>
    protected override void ResetInternal(bool a)
    {
        spreadControl.Sheets.ClearSheets(false);
        base.ResetInternal(a);
    }

    /// <summary>
    /// Builds a StyleFormat from only the parts set on the style. Example: a style with only
    /// BackColor Red gives a fill and, in flattened mode, the fill applyment bit; BackColor set to
    /// Empty gives NoFill with no bit. The font is built when either font or fore colour is set,
    /// with an empty colour when only the font is. Extension data is always copied.
    /// </summary>
    internal override StyleFormat ToStyleFormat(BaseStyleInfo style)
    {
        StyleFormat format = StyleFormat.Empty;
        if (style != null)
        {
            bool flatten = IsFlattenStyleMode();
            if (style.IsBackColorSet())
            {
                if (style.BackColor.IsEmpty)
                {
                    format.Fill = GrapeCity.Spreadsheet.Fill.NoFill;
                }
                else
                {
                    format.Fill = SCStyleExtensions.GetFillFromBackColor(style.BackColor);
                    if (flatten)
                        format.Applyment |= FillApplyment;
                }
            }

            if (style.IsBorderSet())
            {
                format.Border = style.GetSCBorder();
                if (flatten)
                    format.Applyment |= BorderApplyment;
            }

            GrapeCity.Spreadsheet.Color foreColor = GrapeCity.Spreadsheet.Color.Empty;
            if (style.IsForeColorSet())
                foreColor = SCStyleExtensions.ToColorData(style.ForeColor);
            if (style.IsFontSet() || style.IsForeColorSet())
            {
                format.Font = SCStyleExtensions.ToSCFont(style.Font, foreColor);
                if (flatten)
                    format.Applyment |= FontApplyment;
            }

            if (style.IsFormatterSet())
            {
                format.NumberFormat = new GrapeCity.Spreadsheet.NumberFormat((string)null, (GrapeCity.Spreadsheet.ICellType)style.GetNumberFormatExtendData());
                if (flatten)
                    format.Applyment |= NumberFormatApplyment;
            }

            GrapeCity.Spreadsheet.Alignment alignment = GrapeCity.Spreadsheet.Alignment.Empty;
            bool hasAlignment = false;
            if (style.IsHorizontalAlignmentSet())
            {
                alignment.HAlignment = style.GetHorizontalAlignment();
                hasAlignment = true;
            }

            if (style.IsVerticalAlignmentSet())
            {
                alignment.VAlignment = style.GetVerticalAlignment();
                hasAlignment = true;
            }

            if (style.IsTextIndentSet())
            {
                alignment.Indent = style.GetTextIndent();
                hasAlignment = true;
            }

            if (hasAlignment)
            {
                format.Alignment = alignment;
                if (flatten)
                    format.Applyment |= AlignmentApplyment;
            }

            if (style.IsLockedSet())
            {
                CellProtection protection = CellProtection.Empty;
                protection.Locked = style.Locked;
                format.Protection = protection;
                if (flatten)
                    format.Applyment |= ProtectionApplyment;
            }

            format.Extended = (ICompositeExtendData)style.GetExtendData();
        }

        return format;
    }

    protected override ICellRenderer CreateDefaultPrintRenderer()
    {
        return new VisualizerCellRenderer();
    }

    /// <summary>
    /// Plain holder for one exported cell; every field is fixed at construction except styleIndex,
    /// which is internal.
    /// </summary>
    internal class ExportCellInfo : IExportExcelCellInfo
    {
        private int rowIndex;
        private int columnIndex;
        internal int styleIndex;
        private object cellValue;
        private object cellFormula;

        public ExportCellInfo(int rowIndex, int columnIndex, object cellValue, object cellFormula, int styleIndex)
        {
            this.rowIndex = rowIndex;
            this.columnIndex = columnIndex;
            this.cellValue = cellValue;
            this.cellFormula = cellFormula;
            this.styleIndex = styleIndex;
        }

        public int RowIndex
        {
            get
            {
                return this.rowIndex;
            }
        }

        public int ColumnIndex
        {
            get
            {
                return this.columnIndex;
            }
        }

        public object CellValue
        {
            get
            {
                return this.cellValue;
            }
        }

        public object CellFormula
        {
            get
            {
                return this.cellFormula;
            }
        }

        public int StyleIndex
        {
            get
            {
                return this.styleIndex;
            }
        }
    }

    /// <summary>
    /// Wraps a cell for header export: values pass through except StyleIndex, which maps the
    /// exporter's style list position to the workbook style added in BuildExportData. -1 becomes
    /// int.MinValue, and an index missing from the map makes the dictionary throw
    /// KeyNotFoundException. Example: exporter style 2 added as workbook style 57 reports 57.
    /// </summary>
    internal class ExportCellInfoWrapper : ISpreadExportExcelCellInfo
    {
        private IExportExcelCellInfo cellInfo;
        private SheetHeaderData headerData;

        internal ExportCellInfoWrapper(IExportExcelCellInfo cellInfo, SheetHeaderData headerData)
        {
            this.headerData = headerData;
            this.cellInfo = cellInfo;
        }

        public int RowIndex
        {
            get
            {
                return this.cellInfo.RowIndex;
            }
        }

        public int ColumnIndex
        {
            get
            {
                return this.cellInfo.ColumnIndex;
            }
        }

        public object CellValue
        {
            get
            {
                return this.cellInfo.CellValue;
            }
        }

        public int StyleIndex
        {
            get
            {
                if (this.cellInfo.StyleIndex == -1)
                    return int.MinValue;
                return this.headerData.styleIndexMap[this.cellInfo.StyleIndex];
            }
        }
    }

    /// <summary>
    /// Row counterpart of ExportCellInfoWrapper: cells are fetched once at construction, each
    /// GetExportCells call wraps one of them, and Count is 0 when the row has none.
    /// </summary>
    internal class ExportRowInfoWrapper : ISpreadExportExcelRowInfo
    {
        private RowExportInfo rowInfo;
        private SheetHeaderData headerData;
        private IExportExcelCellInfo[] expCells;

        internal ExportRowInfoWrapper(IExportExcelRowInfo rowInfo, SheetHeaderData headerData)
        {
            // rowInfo must be a RowExportInfo; the cast throws for any other implementation.
            this.rowInfo = (RowExportInfo)rowInfo;
            this.headerData = headerData;
            this.expCells = rowInfo.GetExportCells();
        }

        public int RowIndex
        {
            get
            {
                return this.rowInfo.RowIndex;
            }
        }

        public int StyleIndex
        {
            get
            {
                if (this.rowInfo.StyleIndex == -1)
                    return int.MinValue;
                return this.headerData.styleIndexMap[this.rowInfo.StyleIndex];
            }
        }

        public int Height
        {
            get
            {
                return this.rowInfo.Height;
            }
        }

        public bool IsHidden
        {
            get
            {
                return this.rowInfo.IsHidden;
            }
        }

        public bool IsZeroHeight
        {
            get
            {
                return this.rowInfo.IsZeroHeight;
            }
        }

        public ISpreadExportExcelCellInfo GetExportCells(int cellIndex)
        {
            return new ExportCellInfoWrapper(this.expCells[cellIndex], this.headerData);
        }

        public int Count
        {
            get
            {
                if (this.expCells == null)
                {
                    return 0;
                }

                return this.expCells.Length;
            }
        }
    }

    /// <summary>
    /// Header export data for one sheet, built in the constructor: a dedicated exporter gathers
    /// header rows, columns and styles, each style is added to the workbook, and styleIndexMap
    /// translates exporter style indexes for the wrappers. The four bounds stay -1 until
    /// BuildExportData fills them.
    /// </summary>
    internal class SheetHeaderData : HeaderData
    {
        private int lastRow = -1;
        private int firstColumn = -1;
        private int lastColumn = -1;
        private int firstRow = -1;
        private SheetView sheetView;
        private bool exportColumnHeader;
        private bool exportRowHeader;
        private SheetExporter sheetExporter;
        private IExportExcelRowInfo[] expRows;
        internal Dictionary<int, int> styleIndexMap;

        public override int LastColumn
        {
            get
            {
                return this.lastColumn;
            }
        }

        public override int LastRow
        {
            get
            {
                return this.lastRow;
            }
        }

        public override int FirstColumn
        {
            get
            {
                return this.firstColumn;
            }
        }

        public override int FirstRow
        {
            get
            {
                return this.firstRow;
            }
        }

        public override int RowCount
        {
            get
            {
                if (this.expRows != null)
                {
                    return this.expRows.Length;
                }

                return 0;
            }
        }

        /// <summary>
        /// Asks the sheet exporter on every read instead of keeping the columns.
        /// </summary>
        public override int ColumnCount
        {
            get
            {
                IExportExcelColumnInfo[] expColumns = (this.sheetExporter == null) ? null : this.sheetExporter.GetExportColumns();

                if (expColumns != null)
                {
                    return expColumns.Length;
                }

                return 0;
            }
        }

        internal override ISpreadExportExcelColumnInfo GetExportColumn(int index)
        {
            IExportExcelColumnInfo column = this.sheetExporter.GetExportColumns()[index];
            return new ExportColumnInfoWrapper(column, this);
        }

        /// <summary>
        /// Acts only while rows are held: expRows is set to null at the end, so a second call does
        /// nothing. The added workbook styles are removed only in flattened mode.
        /// </summary>
        internal void ReleaseStyles()
        {
            if (this.expRows != null)
            {
                if (this.sheetView != null)
                {
                    RalraNo spread;
                    if ((spread = this.sheetView.RalraNo) != null)
                    {
                        bool flatten = (spread.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None;
                        var workbook = spread.Workbook;
                        if (flatten && this.styleIndexMap != null && this.styleIndexMap.Count > 0)
                        {
                            foreach (int styleIndex in this.styleIndexMap.Values)
                            {
                                workbook.RemoveStyle(styleIndex);
                            }
                        }
                    }
                }

                this.expRows = null;
            }
        }

        /// <summary>
        /// Releases styles first, because ReleaseStyles reads sheetView and styleIndexMap, which
        /// are cleared afterwards.
        /// </summary>
        internal override void Dispose()
        {
            this.ReleaseStyles();
            if (this.sheetExporter != null)
            {
                this.sheetExporter.Dispose();
            }

            if (this.expRows != null)
            {
                this.expRows = null;
            }

            this.sheetView = null;
            this.styleIndexMap.Clear();
            this.styleIndexMap = null;
            base.Dispose();
        }

        /// <summary>
        /// Creates an exporter for this sheet alone, with the context's flags and Optimized mode,
        /// marked initialised. Columns and every row's cells are fetched up front. Each exporter
        /// style without a font gets DataAreaDefault's font, or the control's font when that is
        /// null, and is added to the workbook; its new index is stored under its list position.
        /// </summary>
        internal void BuildExportData(ExportContextImpl context)
        {
            var workbook = this.sheetView.Worksheet.WorkbookImpl;
            var excelExporter = new SpreadExcelExporter(context.spread);
            excelExporter.ExportMode = SpreadExcelExporter.ExportMode2.Optimized;

            excelExporter.SaveFlags = context.SaveFlags;
            excelExporter.IsInitialized = true;
            this.sheetExporter = new SheetExporter(excelExporter, this.sheetView, this.exportRowHeader, this.exportColumnHeader, false, false, false, _exportSheetCornerOnly);
            this.sheetExporter.GetExportColumns();

            this.styleIndexMap = new Dictionary<int, int>();
            this.expRows = this.sheetExporter.GetExportRows();
            if (this.expRows != null && this.expRows.Length > 0)
            {
                this.styleIndexMap = new Dictionary<int, int>();
                for (int length = this.expRows.Length, i = 0; i < length; ++i)
                {
                    RowExportInfo row = this.expRows[i] as RowExportInfo;
                    row.GetExportCells();
                }
            }

            var spread = context.spread;
            var defaultStyle = (StyleInfo)DefaultStyleCollection.DataAreaDefault.Clone();
            if (defaultStyle.Font == null)
                defaultStyle.Font = spread.Font;
            var styles = excelExporter.StyleList;
            var styleCount = styles.Count;
            if (styleCount > 0)
            {
                for (var i = 0; i < styleCount; ++i)
                {
                    var style = styles[i];
                    if (style.Font == null)
                        style.Font = defaultStyle.Font;
                    // Example: the third exporter style, added as workbook style 57, is mapped 2 →
                    // 57.
                    this.styleIndexMap.Add(i, workbook.SetStyleInfo(style, 1));
                }
            }

            exportColumnHeaderRowCount = this.sheetExporter.ColumnHeaderRows;
            exportRowHeaderColumnCount = this.sheetExporter.RowHeaderColumns;
            // The four bounds are filled through out parameters from the sheet exporter.
            this.sheetExporter.GetExportRange(out this.firstRow, out this.lastRow, out this.firstColumn, out this.lastColumn);
        }

        internal override ISpreadExportExcelRowInfo GetExportRows(int rowIndex)
        {
            IExportExcelRowInfo row = this.expRows[rowIndex];
            return new ExportRowInfoWrapper(row, this);
        }

        /// <summary>
        /// Header flags come from the context options; all export work is done here, so building a
        /// SheetHeaderData during a save is the expensive step.
        /// </summary>
        public SheetHeaderData(SheetView sheetView, ExportContextImpl context, bool exportSheetCornerOnly)
        {
            this.sheetView = sheetView;
            this.exportColumnHeader = (context.Options & ColumnHeaderOption) != 0;
            this.exportRowHeader = (context.Options & RowHeaderOption) != 0;
            _exportSheetCornerOnly = exportSheetCornerOnly;
            this.BuildExportData(context);
        }
    }

    /// <summary>
    /// Column counterpart of ExportCellInfoWrapper; StyleIndex is mapped the same way, with -1
    /// becoming int.MinValue.
    /// </summary>
    internal class ExportColumnInfoWrapper : ISpreadExportExcelColumnInfo
    {
        private SheetHeaderData headerData;
        private IExportExcelColumnInfo expColumn;

        public ExportColumnInfoWrapper(IExportExcelColumnInfo column, SheetHeaderData headerData)
        {
            this.headerData = headerData;
            this.expColumn = column;
        }

        public int ColumnIndex
        {
            get
            {
                return this.expColumn.ColumnIndex;
            }
        }

        public int StyleIndex
        {
            get
            {
                if (this.expColumn.StyleIndex == -1)
                    return int.MinValue;
                return this.headerData.styleIndexMap[this.expColumn.StyleIndex];
            }
        }

        public int Width
        {
            get
            {
                return this.expColumn.Width;
            }
        }

        public bool IsHidden
        {
            get
            {
                return this.expColumn.IsHidden;
            }
        }

        public bool IsZeroWidth
        {
            get
            {
                return this.expColumn.IsZeroWidth;
            }
        }
    }
}
