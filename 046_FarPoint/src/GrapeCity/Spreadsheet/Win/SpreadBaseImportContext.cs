using System;
using FarPoint.Excel;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The context an Excel file is read into a grid workbook with: the workbook made for it, the
    /// grid's open options, the resolver of what the worksheet model does not read itself, and the
    /// hooks the grid's import overrides (what to load, styles, fonts, page setup).
    /// </summary>
    public class SpreadBaseImportContext : ImportContext
    {
        private readonly Func<string> nameGetter;

        public SpreadBaseImportContext(UnitConverter converter, SpreadBaseImportResolver resolver, Func<string> nameGetter)
            : base(converter)
        {
            Resolver = resolver;
            this.nameGetter = nameGetter;
        }

        /// <summary>What the grid reads beyond the worksheet model.</summary>
        public SpreadBaseImportResolver Resolver { get; }

        /// <summary>The grid's open options.</summary>
        public new ExcelOpenFlags Options { get; set; }

        /// <summary>The workbook the file is read into.</summary>
        public Workbook Workbook { get; protected set; }

        /// <summary>The name the imported workbook gets (null when none is asked for).</summary>
        protected string RequestedName => nameGetter?.Invoke();

        /// <summary>The features the imported workbook is made compatible with.</summary>
        protected virtual CompatibleFeatures CompatibleFeatures => Workbook?.CompatibleFeatures;

        /// <summary>The reader's step: the grid's own, with the grid's choice of flattened styles.</summary>
        protected internal override Workbook CreateImportingWorkbook(WorkbookSet workbookSet, string name) => CreateImportingWorkbook(workbookSet, name, IsFlattenStyle());

        /// <summary>Makes the workbook the file is read into, in the set <paramref name="workbookSet"/>.</summary>
        protected virtual Workbook CreateImportingWorkbook(WorkbookSet workbookSet, string name, bool flattenStyle)
        {
            Workbook workbook = workbookSet.Workbooks.Add();
            if (!string.IsNullOrEmpty(name))
                workbook.Name = name;
            workbook.Styles.IsFlattenStyles = flattenStyle;
            return workbook;
        }

        /// <summary>Starts reading into <paramref name="workbook"/>.</summary>
        internal override void StartImporting(Workbook workbook)
        {
            Workbook = workbook;
        }

        /// <summary>Ends the reading (the workbook is complete).</summary>
        protected internal override void FinalizeImporting()
        {
            Workbook?.Invalidate();
        }

        /// <summary>Takes the named styles of the file into the grid workbook's style store.</summary>
        protected void ImportNamedStyles()
        {
            var book = Workbook as SpreadWorkbook;
            if (book == null)
                return;
            foreach (IStyle style in Workbook.Styles)
                if (book.FindStyleId(style.Name) == SpreadWorkbook.NoStyle)
                    book.AddStyleFormat(Workbook.Styles.GetStyleFormat(style), style.Name);
        }

        internal virtual bool IsFlattenStyle() => false;

        internal override bool IsLoadDataOnly() => false;

        internal override bool IsLoadDatAndFormulaOnly() => false;

        internal virtual bool IsLoadDataAsCombo() => false;

        internal virtual bool IsDocumentCaching() => false;

        internal override bool IsPreferDateTime() => false;

        // The reader's offers go to the resolver (none without one).
        internal override bool ResolveElement(PackagePart part, object data, System.Xml.XmlReader reader) => Resolver != null && Resolver.ResolveElement(part, this, data, reader);

        internal override bool ResolveAttribute(string prefix, object data, System.Xml.XmlReader reader) => Resolver != null && Resolver.ResolveAttribute(prefix, this, data, reader);

        internal override bool ResolveDrawing(PackagePart part, string prefix, string id, Worksheet sheet) => Resolver != null && Resolver.ResolveDrawing(part, this, prefix, id, sheet);

        /// <summary>The grid formatter a number format of the file stands for (none in the base).</summary>
        internal virtual ISpreadWinNumberFormatExtendData CreateNumberFormatExtendData(int result, string format, out object editor, bool isIgnoreGeneralNumberFormat = false)
        {
            editor = null;
            return null;
        }

        /// <summary>Lets the grid change a formatter for the alignment of the cell; false when nothing changed.</summary>
        internal virtual bool CorrectAlignment(ref ISpreadWinNumberFormatExtendData compatibleExtendData, SpreadWinExtendData extendData, Alignment alignment, out ISpreadWinNumberFormatExtendData newExtendData, bool clearNumberFormat)
        {
            newExtendData = compatibleExtendData;
            return false;
        }

        /// <summary>The reader's step for each cell format: the grid's formatter and cell type of its number format, fitted to its alignment.</summary>
        internal override void CorrectStyleFormat(ref StyleFormat format, int numberFormatId)
        {
            object editor = null;
            ISpreadWinNumberFormatExtendData number = numberFormatId == 0 ? null : CreateNumberFormatExtendData(numberFormatId, format.NumberFormatCode, out editor);
            var data = new StyleExtendData();
            if (editor is FarPoint.Win.Spread.CellType.ICellType cellType)
                data.CellType = cellType;
            if (CorrectAlignment(ref number, data, format.Alignment, out ISpreadWinNumberFormatExtendData fitted, false) && fitted != null)
                number = fitted;
            if (number != null)
                format.NumberFormat = new NumberFormat(format.NumberFormatCode, number as ICellType);
            if (!data.IsEmpty)
                format.Extended = data;
        }

        /// <summary>Lets the grid take the workbook's font as its own.</summary>
        internal override void CorrectSpreadFont(Font workbookFont)
        {
        }

        /// <summary>Adds a named style read from the file to the grid workbook.</summary>
        internal virtual void AddNamedStyle(BaseStyleInfo styleInfo, string name)
        {
            var book = Workbook as SpreadWorkbook;
            if (book != null && styleInfo != null && book.FindStyleId(name) == SpreadWorkbook.NoStyle)
                book.AddStyleFormat(book.ToStyleFormat(styleInfo), name);
        }

        /// <summary>Takes the page setup of the sheet into the grid's print settings.</summary>
        internal virtual void LoadPageSetupInfo(SpreadWorksheet worksheet)
        {
        }
    }
}
