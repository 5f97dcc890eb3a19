using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The grid's handling of worksheet data validations: copies, the XML form of the built-in
    /// (Excel) validations in a saved grid, cell ranges as A1 text, and the list validations an
    /// Excel import turns into drop-down lists.
    /// </summary>
    /// <remarks>
    /// XML of a built-in validation, inside the grid's &lt;Validation&gt; element:
    /// &lt;dataValidation type= operator= errorStyle= allowBlank= showDropDown= showInputMessage=
    /// showErrorMessage= errorTitle= error= promptTitle= prompt= imeMode= sqref="A1:B2 C3"&gt;
    /// &lt;formula1&gt;..&lt;/formula1&gt;&lt;formula2&gt;..&lt;/formula2&gt;&lt;/dataValidation&gt;
    /// (enum values by name, flags as 1/0).
    /// </remarks>
    internal static class DataValidationExtensions
    {
        private const string ElementName = "dataValidation";

        /// <summary>The ranges of list validations an Excel import collected for one sheet.</summary>
        internal static List<Reference[]> comboBoxRangeList = new List<Reference[]>();

        /// <summary>The items of each collected list, joined by the culture's list separator.</summary>
        internal static List<string> comboBoxFormulaList = new List<string>();

        /// <summary>Whether each collected list shows an error for a value not in it.</summary>
        internal static List<bool> comboBoxShowErrorList = new List<bool>();

        /// <summary>The ranges of a validation.</summary>
        internal static Reference[] GetRangeRefs(DataValidation validation)
        {
            return validation == null ? new Reference[0] : validation.GetRangeRefs();
        }

        /// <summary>A copy of a validation with its ranges and validators.</summary>
        internal static DataValidation CloneInternal(DataValidation validation)
        {
            return validation == null ? null : validation.CloneIncludeRangesAndDataValidators();
        }

        #region Lists of an Excel import

        /// <summary>Starts collecting the list validations of a sheet (the lists are emptied).</summary>
        internal static void InitilizeComboboxInjecting()
        {
            comboBoxRangeList.Clear();
            comboBoxFormulaList.Clear();
            comboBoxShowErrorList.Clear();
        }

        /// <summary>
        /// Adds the collected lists to a sheet's validations as list validations with an in-cell
        /// drop-down (items split at the culture's list separator).
        /// </summary>
        internal static void InjectComboBoxData(DataValidations validations)
        {
            if (validations == null)
                return;
            string separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            for (int i = 0; i < comboBoxRangeList.Count && i < comboBoxFormulaList.Count; i++)
            {
                Reference[] ranges = comboBoxRangeList[i];
                if (ranges == null || ranges.Length == 0)
                    continue;
                string[] items = (comboBoxFormulaList[i] ?? string.Empty).Split(new[] { separator }, StringSplitOptions.None);
                var validation = new BuiltInDataValidation(validations, items);
                bool showError = i < comboBoxShowErrorList.Count ? comboBoxShowErrorList[i] : true;
                validation.ShowError = showError;
                validation.IgnoreBlank = !showError;
                validation.InCellDropdown = true;
                validations.Add(validation, ranges);
            }
        }

        #endregion

        #region References as text

        /// <summary>
        /// Writes count ranges as A1 text separated by spaces, moved by rowOffset and columnOffset
        /// (whole rows as 1:3, whole columns as A:C).
        /// </summary>
        internal static void WriteSequenceReferences(XmlWriter writer, Reference[] references, int count, int rowOffset, int columnOffset)
        {
            writer.WriteString(ToSequenceText(references, count, rowOffset, columnOffset));
        }

        /// <summary>The ranges as A1 text separated by spaces.</summary>
        internal static string ToSequenceText(Reference[] references, int count, int rowOffset, int columnOffset)
        {
            var text = new StringBuilder();
            if (references == null)
                return string.Empty;
            for (int i = 0; i < count && i < references.Length; i++)
            {
                if (text.Length > 0)
                    text.Append(' ');
                Reference r = references[i];
                int row = r.Row < 0 ? -1 : r.Row + rowOffset;
                int row2 = r.Row2 < 0 ? -1 : r.Row2 + rowOffset;
                int column = r.Column < 0 ? -1 : r.Column + columnOffset;
                int column2 = r.Column2 < 0 ? -1 : r.Column2 + columnOffset;
                string first = CellText(row, column);
                string last = CellText(row2, column2);
                text.Append(first);
                if (last != first || row < 0 || column < 0)
                    text.Append(':').Append(last);
            }
            return text.ToString();
        }

        private static string CellText(int row, int column)
        {
            string text = column < 0 ? string.Empty : ColumnLetters(column);
            if (row >= 0)
                text += (row + 1).ToString(CultureInfo.InvariantCulture);
            return text;
        }

        private static string ColumnLetters(int column)
        {
            var letters = new StringBuilder();
            for (int c = column + 1; c > 0; c = (c - 1) / 26)
                letters.Insert(0, (char)('A' + (c - 1) % 26));
            return letters.ToString();
        }

        /// <summary>
        /// Reads ranges written as A1 text separated by a character (absolute marks $ allowed);
        /// parts that are no range are skipped.
        /// </summary>
        internal static Reference[] ParseSequenceReferences(string text, char separator)
        {
            var references = new List<Reference>();
            if (string.IsNullOrEmpty(text))
                return references.ToArray();
            foreach (string part in text.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries))
            {
                Reference reference;
                if (TryParseRange(part.Trim(), out reference))
                    references.Add(reference);
            }
            return references.ToArray();
        }

        private static bool TryParseRange(string text, out Reference reference)
        {
            reference = Reference.Empty;
            string[] corners = text.Replace("$", string.Empty).Split(':');
            if (corners.Length == 0 || corners.Length > 2)
                return false;
            int row, column, row2, column2;
            if (!TryParseCell(corners[0], out row, out column))
                return false;
            if (corners.Length == 1)
            {
                row2 = row;
                column2 = column;
            }
            else if (!TryParseCell(corners[1], out row2, out column2))
            {
                return false;
            }
            if ((row < 0) != (row2 < 0) || (column < 0) != (column2 < 0) || (row < 0 && column < 0))
                return false;
            reference = new Reference(row, column, row2, column2);
            return true;
        }

        /// <summary>A cell of A1 text: column letters then row digits (either may be missing, giving -1).</summary>
        private static bool TryParseCell(string text, out int row, out int column)
        {
            row = -1;
            column = -1;
            int i = 0;
            int letters = 0;
            while (i < text.Length && char.IsLetter(text[i]))
            {
                letters = letters * 26 + (char.ToUpperInvariant(text[i]) - 'A' + 1);
                i++;
            }
            if (i > 0)
                column = letters - 1;
            if (i < text.Length)
            {
                int number;
                if (!int.TryParse(text.Substring(i), NumberStyles.None, CultureInfo.InvariantCulture, out number) || number < 1)
                    return false;
                row = number - 1;
            }
            return i > 0 || row >= 0;
        }

        #endregion

        #region XML of the built-in validations

        /// <summary>Writes a built-in validation (with its ranges) as one dataValidation element.</summary>
        internal static void WriteBuildDataValidation(this XmlWriter writer, DataValidation validation, ExportContext context)
        {
            BuiltInDataValidation builtIn = validation as BuiltInDataValidation;
            writer.WriteStartElement(ElementName);
            if (builtIn != null)
            {
                writer.WriteAttributeString("type", builtIn.Type.ToString());
                writer.WriteAttributeString("operator", builtIn.Operator.ToString());
            }
            writer.WriteAttributeString("errorStyle", validation.AlertStyle.ToString());
            writer.WriteAttributeString("allowBlank", validation.IgnoreBlank ? "1" : "0");
            writer.WriteAttributeString("showDropDown", validation.InCellDropdown ? "1" : "0");
            writer.WriteAttributeString("showInputMessage", validation.ShowInput ? "1" : "0");
            writer.WriteAttributeString("showErrorMessage", validation.ShowError ? "1" : "0");
            WriteText(writer, "errorTitle", validation.ErrorTitle);
            WriteText(writer, "error", validation.ErrorMessage);
            WriteText(writer, "promptTitle", validation.InputTitle);
            WriteText(writer, "prompt", validation.InputMessage);
            writer.WriteAttributeString("imeMode", validation.IMEMode.ToString());
            Reference[] ranges = validation.GetRangeRefs();
            writer.WriteAttributeString("sqref", ToSequenceText(ranges, ranges.Length, 0, 0));
            if (builtIn != null)
            {
                if (builtIn.Formula1 != null)
                    writer.WriteElementString("formula1", builtIn.Formula1);
                if (builtIn.Formula2 != null)
                    writer.WriteElementString("formula2", builtIn.Formula2);
            }
            writer.WriteEndElement();
        }

        private static void WriteText(XmlWriter writer, string name, string value)
        {
            if (value != null)
                writer.WriteAttributeString(name, value);
        }

        /// <summary>
        /// Reads the built-in validation of the grid's Validation element the reader is in (on the
        /// element or on one of its attributes) into a sheet's validations.
        /// </summary>
        internal static void ReadElement(XmlReader reader, DataValidations validations)
        {
            if (reader.NodeType == XmlNodeType.Attribute)
                reader.MoveToElement();
            ReadElements(reader, validations);
        }

        /// <summary>
        /// Reads the grid's Validation element the reader is on (its dataValidation children)
        /// into a sheet's validations; the reader ends on the element's end.
        /// </summary>
        internal static void ReadElements(XmlReader reader, DataValidations validations)
        {
            if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
                return;
            using (XmlReader sub = reader.ReadSubtree())
            {
                sub.Read();
                while (sub.Read())
                {
                    if (sub.NodeType == XmlNodeType.Element && sub.Name == ElementName)
                        ReadDataValidation(sub, validations);
                }
            }
        }

        /// <summary>
        /// Reads the Validation elements (older saved grids: several in one fragment) from the
        /// reader's position on into a sheet's validations.
        /// </summary>
        internal static void ReadDataValidations(XmlReader reader, Worksheet worksheet)
        {
            if (worksheet == null)
                return;
            do
            {
                if (reader.NodeType != XmlNodeType.Element)
                    continue;
                if (reader.Name == ElementName)
                    ReadDataValidation(reader, worksheet.DataValidations);
                else
                    ReadElements(reader, worksheet.DataValidations);
            }
            while (reader.Read());
        }

        /// <summary>Reads one dataValidation element (the reader on it) into a sheet's validations.</summary>
        private static void ReadDataValidation(XmlReader reader, DataValidations validations)
        {
            DataValidationType type = ReadEnum(reader.GetAttribute("type"), DataValidationType.AnyValue);
            DataValidationOperator op = ReadEnum(reader.GetAttribute("operator"), DataValidationOperator.Between);
            DataValidationErrorStyle style = ReadEnum(reader.GetAttribute("errorStyle"), DataValidationErrorStyle.Stop);
            bool allowBlank = reader.GetAttribute("allowBlank") == "1";
            bool dropDown = reader.GetAttribute("showDropDown") == "1";
            bool showInput = reader.GetAttribute("showInputMessage") == "1";
            bool showError = reader.GetAttribute("showErrorMessage") == "1";
            string errorTitle = reader.GetAttribute("errorTitle");
            string error = reader.GetAttribute("error");
            string promptTitle = reader.GetAttribute("promptTitle");
            string prompt = reader.GetAttribute("prompt");
            GrapeCity.Spreadsheet.ImeMode imeMode = ReadEnum(reader.GetAttribute("imeMode"), default(GrapeCity.Spreadsheet.ImeMode));
            Reference[] ranges = ParseSequenceReferences(reader.GetAttribute("sqref"), ' ');
            string formula1 = null, formula2 = null;
            if (!reader.IsEmptyElement)
            {
                using (XmlReader sub = reader.ReadSubtree())
                {
                    sub.Read();
                    while (sub.Read())
                    {
                        if (sub.NodeType != XmlNodeType.Element)
                            continue;
                        if (sub.Name == "formula1")
                            formula1 = sub.ReadElementContentAsString();
                        else if (sub.Name == "formula2")
                            formula2 = sub.ReadElementContentAsString();
                    }
                }
            }
            if (ranges.Length == 0)
                return;
            var validation = new BuiltInDataValidation(validations, type, op, formula1, formula2)
            {
                AlertStyle = style,
                IgnoreBlank = allowBlank,
                InCellDropdown = dropDown,
                ShowInput = showInput,
                ShowError = showError,
                ErrorTitle = errorTitle,
                ErrorMessage = error,
                InputTitle = promptTitle,
                InputMessage = prompt,
                IMEMode = imeMode
            };
            validations.Add(validation, ranges);
        }

        private static T ReadEnum<T>(string text, T fallback) where T : struct
        {
            T value;
            return text != null && Enum.TryParse(text, out value) ? value : fallback;
        }

        #endregion
    }
}
