using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Native;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Win
{
    using DrawingFont = System.Drawing.Font;

    /// <summary>
    /// A workbook of the grid: a worksheet-model workbook whose cell styles are kept by id (see the
    /// style part of this class), with the hooks the grid's workbook overrides: sheet creation,
    /// removal and moves, the window elements the workbook shows, the defaults of its styles, and
    /// the questions the export asks about the grid's save options.
    /// </summary>
    public abstract partial class SpreadWorkbook : Workbook
    {
        private bool showHorizontalScroll = true;
        private bool showVerticalScroll = true;
        private bool showSheetTabs = true;

        /// <summary>The cached parts of the file the workbook was opened from, kept to be written back (null when not caching).</summary>
        internal DocumentCaching documentCaching;

        protected SpreadWorkbook(SpreadWorkbookSet workbookSet, bool legacyMode)
            : base(workbookSet, null, legacyMode)
        {
        }

        #region sheets

        /// <summary>The active sheet as the worksheet model keeps it, without the grid's stand-ins.</summary>
        internal Worksheet GetActiveSheet()
        {
            return base.ActiveSheet;
        }

        /// <summary>
        /// Makes a sheet at <paramref name="index"/> (the end when out of range) through the set's
        /// factory, of the given type; the workbook's OnWorksheetCreated hook runs for it.
        /// </summary>
        internal Worksheet CreateWorksheet(string name, WorksheetType type, int index)
        {
            if (index < 0 || index > Worksheets.Count)
                index = Worksheets.Count;
            return Worksheets.Insert(index, name, type, true, type != WorksheetType.ChartSheet);
        }

        /// <summary>A chart sheet with no chart on it yet.</summary>
        internal Worksheet CreateEmptyChartSheet(string name, int index)
        {
            if (index < 0 || index > Worksheets.Count)
                index = Worksheets.Count;
            return Worksheets.Insert(index, name, WorksheetType.ChartSheet, true, false);
        }

        /// <summary>Takes a sheet out of the workbook; the OnWorksheetRemoved hook runs for it.</summary>
        internal void RemoveWorksheet(Worksheet worksheet)
        {
            if (worksheet == null || Worksheets.IndexOf(worksheet) < 0)
                return;
            Worksheets.Remove(worksheet);
        }

        /// <summary>Moves a sheet in the tab order; the OnWorksheetMoved hook runs when it moved.</summary>
        internal void MoveWorksheet(Worksheet worksheet, int index)
        {
            if (Worksheets.IndexOf(worksheet) < 0)
                return;
            Worksheets.Move(worksheet, index);
        }

        /// <summary>The color of a sheet's tab.</summary>
        protected virtual Color ResolveTabColor(Worksheet worksheet)
        {
            return worksheet == null ? Color.Empty : worksheet.TabColor;
        }

        #endregion

        #region window elements

        public virtual bool ShowHorizontalScroll
        {
            get { return showHorizontalScroll; }
            set { showHorizontalScroll = value; }
        }

        public virtual bool ShowVerticalScroll
        {
            get { return showVerticalScroll; }
            set { showVerticalScroll = value; }
        }

        public virtual bool ShowSheetTabs
        {
            get { return showSheetTabs; }
            set { showSheetTabs = value; }
        }

        /// <summary>Shows the moving border around the ranges being copied or cut.</summary>
        protected virtual void ShowCopyingUI(Worksheet worksheet, CutCopyMode mode)
        {
        }

        /// <summary>Shows the card of a cell (the comment or note shown over it).</summary>
        protected virtual void ShowCard()
        {
        }

        /// <summary>Brings the block of cells into view.</summary>
        protected virtual void Show(int row, int column, int row2, int column2)
        {
        }

        /// <summary>Called before a threaded comment changes or goes away.</summary>
        protected virtual void OnBeforeTheadedCommentChanged(Worksheet worksheet, ICommentThreaded comment)
        {
        }

        #endregion

        #region styles

        /// <summary>An empty style info of the grid's kind.</summary>
        public abstract BaseStyleInfo CreateEmptyStyleInfo();

        /// <summary>The font cells have when no style gives one.</summary>
        internal virtual DrawingFont GetDefaultFont()
        {
            return null;
        }

        /// <summary>The style info of the sheet's default style (the first sheet's when none is given).</summary>
        internal virtual object GetDefaultStyleInfo(SpreadWorksheet worksheet = null)
        {
            return null;
        }

        /// <summary>The named style of that name the grid defines by default, or null.</summary>
        internal virtual BaseStyleInfo FindDefaultNamedStyle(string name)
        {
            return null;
        }

        /// <summary>Called when the named styles of the workbook changed.</summary>
        internal virtual void NotifyNamedStylesChanged()
        {
        }

        /// <summary>
        /// True when the styles are kept flat (each cell's own composed style) rather than through the
        /// grid's named styles.
        /// </summary>
        internal virtual bool IsFlattenStyleMode()
        {
            return Styles.IsFlattenStyles;
        }

        /// <summary>True when borders are drawn as the earlier grid drew them.</summary>
        protected virtual bool IsLegacyBorder()
        {
            return LegacyMode;
        }

        /// <summary>The differential format id of the grid's default style, int.MinValue for none.</summary>
        internal virtual int GetDefaultDxfId()
        {
            return int.MinValue;
        }

        /// <summary>True when the border already holds the grid border it was converted to.</summary>
        internal virtual bool HasCachedBorder(ref Border border)
        {
            return false;
        }

        /// <summary>Puts the grid formatter of the worksheet number format into the grid style.</summary>
        protected virtual void SetNumberFormat(BaseStyleInfo info, ref NumberFormat format)
        {
            ISpreadWinNumberFormatExtendData data = format == null ? null : format.CellType as ISpreadWinNumberFormatExtendData;
            if (data != null)
                data.ApplyNumberForrmat(info);
        }

        /// <summary>The format string and built-in id of a grid formatter (left as they are by default).</summary>
        internal virtual void GetNumberFormat(ISpreadWinNumberFormatExtendData extendData, ref string formatString, ref short index)
        {
            if (extendData == null)
                return;
            IFormatProvider provider;
            string code;
            extendData.GetParseFormat(out provider, out code);
            if (!string.IsNullOrEmpty(code))
            {
                formatString = code;
                index = (short)Styles.GetNumberFormatId(code);
            }
        }

        /// <summary>The number format of a value shown by a cell type; false when the cell type gives none.</summary>
        internal virtual bool GetNumberFormat(object cellType, object value, out short index, out string formatString, IFormatProvider formatProvider = null, string culture = null)
        {
            index = 0;
            formatString = null;
            return false;
        }

        /// <summary>Lets the grid change the alignment a style exports with (the indent it draws with).</summary>
        internal virtual void Export_CorrectAlignment(SpreadWinExtendData extendData, ref Alignment alignment, int indent)
        {
        }

        #endregion

        #region calculation, printing and drawing

        /// <summary>The formula engine of the workbook's formulas.</summary>
        protected virtual FormulaEngine CreateFormulaEngine(bool a1, bool attachCulture)
        {
            return new FormulaEngine();
        }

        /// <summary>The function a macro name stands for, or null.</summary>
        protected virtual Delegate GetMacroFunction(Workbook workbook, string name)
        {
            return null;
        }

        /// <summary>Brings the workbook back to its first state.</summary>
        protected virtual void ResetInternal(bool resetStyles)
        {
            Reset();
        }

        /// <summary>The renderer cells are printed with.</summary>
        protected virtual ICellRenderer CreateDefaultPrintRenderer()
        {
            return null;
        }

        /// <summary>The graphics wrapper of a device context.</summary>
        internal virtual WindowsGraphics CreateWindowsGraphics(object deviceContext)
        {
            return null;
        }

        #endregion

        #region saving

        /// <summary>Writes the workbook (see <see cref="Save"/>).</summary>
        protected virtual bool SaveAsCore(Stream stream, FileFormat format = FileFormat.OpenXMLWorkbook, string password = null, ExportContext context = null)
        {
            return Save(stream, context, format, password);
        }

        /// <summary>
        /// Writes the workbook as an Open XML package with the options of the grid's context: the
        /// worksheet model has no writer of its own, so the grid's Excel exporter writes the sheets of
        /// the control the context names, with its save flags and password. False when no control is
        /// named (the exporter writes a control's sheets). The package is of the kind <paramref name="format"/>
        /// names (Strict, macro-enabled); <paramref name="password"/>, when given, is used before the context's.
        /// </summary>
        internal bool Save(Stream stream, ExportContext context, FileFormat format, string password = null)
        {
            var grid = context as ExportContextImpl;
            if (grid == null || grid.spread == null)
                return false;
            var flags = grid.SaveFlags | FarPoint.Excel.ExcelSaveFlags.UseOOXMLFormat;
            if (format == FileFormat.StrictOpenXml)
                flags |= FarPoint.Excel.ExcelSaveFlags.SaveAsStrictOpenXml;
            else if (format == FileFormat.OpenXMLWorkbookMacroEnabled)
                flags |= FarPoint.Excel.ExcelSaveFlags.SaveAsMacroEnabled;
            var exporter = new SpreadExcelExporter(grid.spread);
            exporter.ExportMode = SpreadExcelExporter.ExportMode2.Optimized;
            return exporter.SaveStreamWithOptions(stream, flags, password ?? grid.PasswordProvider?.Invoke());
        }

        /// <summary>Writes the workbook as <paramref name="format"/>; false when it could not be written.</summary>
        public bool SaveAs(Stream stream, FileFormat format = FileFormat.OpenXMLWorkbook, string password = null, ExportContext context = null)
        {
            return SaveAsCore(stream, format, password, context);
        }

        internal virtual bool Export_IsDataOnly(ExportContext context) => false;

        internal virtual bool Export_IsNoFormula(ExportContext context) => false;

        internal virtual bool Export_IsSaveAsViewed(ExportContext context) => false;

        internal virtual bool Export_IsAutoRowHeight(ExportContext context) => false;

        internal virtual bool Export_IsCustomRowHeader(ExportContext context) => false;

        internal virtual bool Export_IsDocumentCaching(ExportContext context) => documentCaching != null;

        /// <summary>The defined names the print settings add (print area and titles), by name.</summary>
        internal virtual Hashtable Export_GetPrintInfoCustomName(ExportContext context) => null;

        internal virtual void ExportFileVersion_2_WorkbookPr(XmlWriter writer, PackagePart part, ExportContext context)
        {
        }

        internal virtual void ExportOleSize_2_WebPublishObjectsr(XmlWriter writer, PackagePart part, ExportContext context)
        {
        }

        internal virtual void ExportFunctionGroups(XmlWriter writer, PackagePart part, ExportContext context)
        {
        }

        /// <summary>
        /// True when the defined name <paramref name="current"/> refers to something other than the block
        /// of the sheet (so the block must not be written over it).
        /// </summary>
        internal bool Export_IsExternaReferecen(Worksheet sheet, int row, int column, int row2, int column2, Expression current)
        {
            if (current == null)
                return false;
            var expression = current as ReferenceExpression;
            if (expression == null)
                return true;
            RangeReference reference = expression.Reference;
            return reference.Row != row || reference.Column != column || reference.Row2 != row2 || reference.Column2 != column2;
        }

        #endregion

        #region defined names and tables

        /// <summary>Adds a defined name read from an Excel file (to the sheet when given).</summary>
        internal void AddCustomNameForImportExcel(string name, string formula, string comment, Worksheet worksheet = null)
        {
            Names names = worksheet != null ? worksheet.Names : Names;
            DefinedName added = names.Add(name, formula);
            if (added != null && comment != null)
                added.Comment = comment;
        }

        /// <summary>Reads the formulas of the defined names again (all of them, or those not read yet).</summary>
        internal void ParseDefinedNames(bool parseAll)
        {
            Invalidate();
        }

        /// <summary>True when any sheet has a table.</summary>
        internal bool HasAnyTable()
        {
            foreach (Worksheet sheet in Worksheets)
                if (sheet.Tables.Count > 0)
                    return true;
            return false;
        }

        /// <summary>The tables of every sheet, in sheet order.</summary>
        internal Table[] GetAllTables()
        {
            var all = new List<Table>();
            foreach (Worksheet sheet in Worksheets)
                for (int i = 0; i < sheet.Tables.Count; i++)
                    all.Add(sheet.Tables[i]);
            return all.ToArray();
        }

        /// <summary>The table of that name on any sheet, or null.</summary>
        internal Table FindTable(string name)
        {
            return GetTable(name);
        }

        #endregion
    }
}
