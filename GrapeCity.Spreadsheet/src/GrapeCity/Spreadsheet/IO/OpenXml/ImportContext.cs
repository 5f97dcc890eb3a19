namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>What reading a spreadsheet file needs: the unit converter and the options.</summary>
    public class ImportContext
    {
        public ImportContext(UnitConverter converter)
        {
            Converter = converter ?? new UnitConverter(96);
        }

        public UnitConverter Converter { get; }

        public ImportOptions Options { get; set; }

        /// <summary>The package of the file being read (set by the reader that opened it), or null.</summary>
        public System.IO.Packaging.Package Package { get; set; }

        /// <summary>The workbook a file is read into: the set's active workbook (a new one when it has none).</summary>
        protected internal virtual Workbook CreateImportingWorkbook(WorkbookSet workbookSet, string name)
            => workbookSet.ActiveWorkbook ?? (name == null ? workbookSet.Workbooks.Add() : workbookSet.Workbooks.Add(name));

        /// <summary>Called before the cells are read into <paramref name="workbook"/>.</summary>
        internal virtual void StartImporting(Workbook workbook)
        {
        }

        /// <summary>True when only the cells' values are read (no formats, links, views or notes); the host's open flags tell.</summary>
        internal virtual bool IsLoadDataOnly() => false;

        /// <summary>True when, reading only the values, their formulas are read too.</summary>
        internal virtual bool IsLoadDatAndFormulaOnly() => false;

        /// <summary>True when a number under a date or time format is read as a date.</summary>
        internal virtual bool IsPreferDateTime() => false;

        /// <summary>Offers the host an element of <paramref name="part"/> the reader does not read itself (<paramref name="reader"/> stands on it; <paramref name="data"/> is the sheet or the workbook); true when the host took it.</summary>
        internal virtual bool ResolveElement(GrapeCity.IO.Packaging.PackagePart part, object data, System.Xml.XmlReader reader) => false;

        /// <summary>Offers the host an attribute of the workbook's window (<paramref name="reader"/> stands on it); true when the host took it.</summary>
        internal virtual bool ResolveAttribute(string prefix, object data, System.Xml.XmlReader reader) => false;

        /// <summary>Tells the host of the drawing <paramref name="part"/> of <paramref name="sheet"/> (the sheet's relationship <paramref name="prefix"/>:id <paramref name="id"/>); true when the host reads it.</summary>
        internal virtual bool ResolveDrawing(GrapeCity.IO.Packaging.PackagePart part, string prefix, string id, Worksheet sheet) => false;

        /// <summary>Lets the host take the workbook's default font as its own.</summary>
        internal virtual void CorrectSpreadFont(Font workbookFont)
        {
        }

        /// <summary>Lets the host put its own data on a cell format read from the file (<paramref name="numberFormatId"/>: its number format's id, 0 for none).</summary>
        internal virtual void CorrectStyleFormat(ref StyleFormat format, int numberFormatId)
        {
        }

        /// <summary>Called after the cells were read, while <see cref="Package"/> is still open (the host reads its own parts here).</summary>
        protected internal virtual void FinalizeImporting()
        {
        }

        /// <summary>The sheet being read, or null.</summary>
        public Worksheet Worksheet { get; set; }
    }
}
