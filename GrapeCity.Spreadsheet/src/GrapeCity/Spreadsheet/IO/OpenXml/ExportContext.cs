using System;
using System.Collections.Generic;
using GrapeCity.IO.Packaging;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>What writing a spreadsheet file needs: the unit converter, the options, the sheet and part being written, and the validations gathered.</summary>
    public class ExportContext
    {
        private readonly Func<string> newId;
        private readonly List<KeyValuePair<Reference, BuiltInDataValidation>> validations = new List<KeyValuePair<Reference, BuiltInDataValidation>>();

        public ExportContext(UnitConverter converter, Func<string> newId)
        {
            Converter = converter ?? new UnitConverter(96);
            this.newId = newId;
        }

        public ExportContext(Workbook workbook, Func<string> newId)
            : this(new UnitConverter(96), newId)
        {
            Workbook = workbook;
        }

        public UnitConverter Converter { get; }

        public Workbook Workbook { get; set; }

        public ExportOptions Options { get; set; }

        /// <summary>True when writing for the clipboard rather than a file.</summary>
        public bool Clipboard { get; set; }

        public Worksheet Worksheet { get; set; }

        public Worksheet ExportedWorksheet { get; set; }

        public PackagePart ContextPackagePart { get; set; }

        public object CustomData { get; set; }

        /// <summary>A new relationship id.</summary>
        public string NewId() => newId?.Invoke() ?? "rId" + (++count).ToString(System.Globalization.CultureInfo.InvariantCulture);

        private int count;

        /// <summary>Gathers a validation of the cell (row, column) to write.</summary>
        public void Add(int row, int column, BuiltInDataValidation validation) => validations.Add(new KeyValuePair<Reference, BuiltInDataValidation>(new Reference(row, column), validation));

        public IList<KeyValuePair<Reference, BuiltInDataValidation>> Validations => validations;
    }
}
