/*
 * Loads an .xlsx package from a stream into a workbook from the import context. Read copies the
 * stream, opens the package, reads the shared strings and the cell formats once into lists indexed
 * by position, then walks the workbook's sheet entries in order, filling one worksheet per entry.
 * While it runs, the package and then each worksheet sit on the context. Defined names are read
 * only after every sheet, and the workbook is calculated last. Small parsers (TryParseCell, Rgb,
 * Text, Error) are shared by the cell, style, note and link readers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>
    /// Reads the cells of an .xlsx file into a workbook: its sheets by name and order, their values (numbers, shared and inline
    /// text, logicals, errors) and formulas. The package stays on the context while the reading runs, for the host's own parts;
    /// the parts this reader does not read are offered to the host through the context (ResolveElement, ResolveAttribute, ResolveDrawing).
    /// </summary>
    internal static class XlsxReader
    {
        private static readonly XNamespace Main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        private static readonly XNamespace Rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

        /// <summary>
        /// Returns IncorrectFormat when the bytes do not start with the zip signature or no
        /// workbook part is found, otherwise Succeeded; valuesOnly drops both styles and formulas,
        /// whatever the context asks.
        /// </summary>
        internal static OpenResult Read(Stream stream, ImportContext context, WorkbookSet workbookSet, bool valuesOnly)
        {
            // The whole input is copied into memory, so a non-seekable stream can still be opened
            // as a package and its first two bytes checked.
            var data = new MemoryStream();
            // -1 marks a stream whose position cannot be restored.
            long start = stream.CanSeek ? stream.Position : -1;
            stream.CopyTo(data);
            // GetBuffer can be longer than the data written, so the check below tests Length
            // rather than the buffer's size.
            var bytes = data.GetBuffer();
            if (data.Length < 2 || bytes[0] != (byte)'P' || bytes[1] != (byte)'K')
            {
                // The stream is left where it was, for the reader the caller falls back to.
                if (start >= 0) stream.Position = start;
                return new OpenResult(Reason.IncorrectFormat);
            }
            // CopyTo leaves the copy's position at its end; the package must be opened from its
            // start.
            data.Position = 0;
            using (var package = System.IO.Packaging.Package.Open(data, FileMode.Open, FileAccess.Read))
            {
                // Takes the part named by the package's first officeDocument relationship; if that
                // target part is missing, the file is rejected.
                var workbookPart = FindWorkbookPart(package);
                if (workbookPart == null) return new OpenResult(Reason.IncorrectFormat);
                // Set before the workbook is created, so the host's own hooks can reach the
                // package's parts while the import runs.
                context.Package = package;
                var workbook = context.CreateImportingWorkbook(workbookSet, null);
                context.StartImporting(workbook);
                // && binds tighter than ||: formulas are dropped when valuesOnly, or when only
                // data is loaded and the host did not ask for data and formulas together.
                bool dataOnly = valuesOnly || context.IsLoadDataOnly(), noFormulas = valuesOnly || dataOnly && !context.IsLoadDatAndFormulaOnly();
                bool preferDateTime = context.IsPreferDateTime();
                // Both lists are indexed as the file indexes them (si and xf order), so the cells'
                // "s" attributes can be used directly as indexes.
                var strings = ReadSharedStrings(package, workbookPart);
                // A null context makes ReadStyles skip the host's font and style corrections when
                // only data is read.
                var styles = ReadStyles(package, workbookPart, dataOnly ? null : context);
                var root = XDocument.Load(workbookPart.GetStream()).Root;
                // The host is offered the workbook's parts this reader does not read (its window's attributes one by one).
                var bookPart = new GrapeCity.IO.Packaging.PackagePart(workbookPart);
                // sheets, definedNames and bookViews are read here; every other child of the
                // workbook root is passed whole to the host.
                foreach (var e in root.Elements().Where(x => x.Name != Main + "sheets" && x.Name != Main + "definedNames" && x.Name != Main + "bookViews"))
                    context.ResolveElement(bookPart, workbook, Reader(e));
                // Only the first workbookView is looked at.
                var window = root.Element(Main + "bookViews")?.Element(Main + "workbookView");
                if (window != null)
                {
                    var r = Reader(window);
                    // The reader already stands on the element (see Reader), so the attribute walk
                    // starts from its first attribute.
                    for (bool more = r.MoveToFirstAttribute(); more; more = r.MoveToNextAttribute())
                        context.ResolveAttribute(r.Prefix, workbook, r);
                }
                // A workbook with no sheets element still finishes the import, with no sheet
                // touched.
                var sheets = root.Element(Main + "sheets")?.Elements(Main + "sheet").ToList() ?? new List<XElement>();
                for (int i = 0; i < sheets.Count; i++)
                {
                    // Sheets are matched to the workbook by position: existing worksheets are
                    // reused in order, and further ones are added under the file's name.
                    string name = (string)sheets[i].Attribute("name");
                    var sheet = i < workbook.Worksheets.Count ? workbook.Worksheets[i] : workbook.Worksheets.Add(name);
                    // Ordinal comparison, so a change of case alone still renames the sheet.
                    if (!string.Equals(sheet.Name, name, StringComparison.Ordinal))
                    {
                        // A sheet still holding the name (one read later, or one the file lacks) steps aside first.
                        var holder = workbook.FindSheet(name);
                        if (holder != null && holder != sheet)
                        {
                            // The first free suffix is taken, e.g. "Data" becomes "Data (1)", or
                            // "Data (2)" when "Data (1)" already exists.
                            int n = 1;
                            while (workbook.FindSheet(holder.Name + " (" + n + ")") != null) n++;
                            holder.Name = holder.Name + " (" + n + ")";
                        }
                        sheet.Name = name;
                    }
                    // A reused sheet keeps nothing of its earlier cells.
                    sheet.Clear(0, 0, sheet.RowCount, sheet.ColumnCount);
                    var part = Target(package, workbookPart, (string)sheets[i].Attribute(Rel + "id"));
                    // A sheet entry whose relationship or part is missing leaves the sheet renamed
                    // and cleared, with no cells, host resolution or visibility set.
                    if (part == null) continue;
                    // Tells the context which sheet the following host callbacks belong to.
                    context.Worksheet = sheet;
                    var document = XDocument.Load(part.GetStream());
                    ReadCells(sheet, document, strings, styles, dataOnly, noFormulas, preferDateTime);
                    // Links, view, notes and margins are read only when more than data is loaded.
                    if (!dataOnly)
                    {
                        ReadHyperlinks(sheet, document, part);
                        ReadView(sheet, document);
                        ReadNotes(sheet, package, part);
                        ReadPageMargins(sheet, document);
                    }
                    // Runs after the cells, so the host's handling of the sheet's remaining
                    // elements finds the cells already in place.
                    Resolve(context, package, part, sheet, document);
                    string state = (string)sheets[i].Attribute("state");
                    // Any state other than hidden or veryHidden, or none at all, makes the sheet
                    // visible.
                    sheet.Visible = state == "hidden" ? SheetVisibility.Hidden : state == "veryHidden" ? SheetVisibility.VeryHidden : SheetVisibility.Visible;
                }
                // Cleared so that the workbook-level steps below are not tied to the last sheet.
                context.Worksheet = null;
                // Read after all sheets, so a localSheetId index meets the final sheet list and
                // sheet names in the formulas already exist.
                ReadDefinedNames(workbook, root.Element(Main + "definedNames"));
                context.FinalizeImporting();
                // Formulas were set without their values being computed from one another, so the
                // workbook is recalculated once at the end.
                workbook.Calculate();
            }
            return OpenResult.Succeeded;
        }

        // The sheet's parts this reader does not read go to the host: its elements (those of sheetPr one by one: page setup
        // properties, tab colour), then its drawing (this model reads none: handed whole to the host where the workbook
        // does not keep the host's chart engine, which takes it by ResolveDrawing).
        private static void Resolve(ImportContext context, System.IO.Packaging.Package package, System.IO.Packaging.PackagePart part, Worksheet sheet, XDocument document)
        {
            // Wraps the packaging part in the type the host's callbacks take.
            var sheetPart = new GrapeCity.IO.Packaging.PackagePart(part);
            // Children of sheetPr go to the host one by one, and every element not named in Own
            // goes whole, pageMargins included, after ReadPageMargins has already read it.
            foreach (var e in document.Root.Elements())
                if (e.Name == Main + "sheetPr")
                    foreach (var p in e.Elements()) context.ResolveElement(sheetPart, sheet, Reader(p));
                else if (!Own.Contains(e.Name.LocalName))
                    context.ResolveElement(sheetPart, sheet, Reader(e));
            // Without a drawing element or a matching relationship, Target returns null and the
            // method ends here.
            var drawing = document.Root.Element(Main + "drawing");
            string id = (string)drawing?.Attribute(Rel + "id");
            var target = Target(package, part, id);
            if (target == null) return;
            var drawingPart = new GrapeCity.IO.Packaging.PackagePart(target);
            // The drawing element is known to exist here, because a target was found through its
            // id.
            context.ResolveDrawing(drawingPart, drawing.GetPrefixOfNamespace(Rel), id, sheet);
            // The drawing part's root is also offered as an element, but only when the workbook
            // does not keep the chart engine.
            if (!sheet.Workbook.CompatibleFeatures.ChartEngine)
                context.ResolveElement(drawingPart, sheet, Reader(XDocument.Load(target.GetStream()).Root));
        }

        // The elements of a sheet this reader reads itself (the drawing is told to the host apart).
        private static readonly HashSet<string> Own = new HashSet<string> { "sheetData", "sheetViews", "cols", "mergeCells", "hyperlinks", "drawing" };

        // A reader standing on the element.
        private static System.Xml.XmlReader Reader(XElement element)
        {
            // MoveToContent puts the reader on the element itself, so its name and attributes can
            // be read at once.
            var reader = element.CreateReader();
            reader.MoveToContent();
            return reader;
        }

        private static System.IO.Packaging.PackagePart FindWorkbookPart(System.IO.Packaging.Package package)
        {
            // Only the first relationship whose type ends with "/officeDocument" is tried.
            foreach (var r in package.GetRelationships())
                if (r.RelationshipType.EndsWith("/officeDocument", StringComparison.Ordinal))
                {
                    // Package-level targets are resolved against the package root.
                    var uri = PackUriHelper.ResolvePartUri(new Uri("/", UriKind.Relative), r.TargetUri);
                    return package.PartExists(uri) ? package.GetPart(uri) : null;
                }
            return null;
        }

        private static System.IO.Packaging.PackagePart Target(System.IO.Packaging.Package package, System.IO.Packaging.PackagePart source, string id)
        {
            // A null, empty or unknown relationship id gives null rather than an exception.
            if (string.IsNullOrEmpty(id) || !source.RelationshipExists(id)) return null;
            // The target is resolved relative to the source part's own URI, as part relationships
            // are.
            var uri = PackUriHelper.ResolvePartUri(source.Uri, source.GetRelationship(id).TargetUri);
            return package.PartExists(uri) ? package.GetPart(uri) : null;
        }

        /// <summary>
        /// Returns an empty list when the workbook has no sharedStrings relationship or its part is
        /// missing; "s" cells then get no value.
        /// </summary>
        private static List<string> ReadSharedStrings(System.IO.Packaging.Package package, System.IO.Packaging.PackagePart workbookPart)
        {
            var list = new List<string>();
            var r = workbookPart.GetRelationships().FirstOrDefault(x => x.RelationshipType.EndsWith("/sharedStrings", StringComparison.Ordinal));
            if (r == null) return list;
            var part = Target(package, workbookPart, r.Id);
            if (part == null) return list;
            foreach (var si in XDocument.Load(part.GetStream()).Root.Elements(Main + "si"))
                list.Add(Text(si));
            return list;
        }

        // The text of a string item: its plain text, or its runs' texts one after another (phonetic runs left out).
        private static string Text(XElement item)
        {
            // A direct t child wins; otherwise the texts of the r runs are joined, a run without t
            // adding nothing.
            var t = item.Element(Main + "t");
            if (t != null) return t.Value;
            return string.Concat(item.Elements(Main + "r").Select(r => (string)r.Element(Main + "t")));
        }

        /// <summary>
        /// valuesOnly here receives Read's noFormulas; merges, column widths and row heights are
        /// applied even when only data is read.
        /// </summary>
        private static void ReadCells(Worksheet sheet, XDocument document, List<string> strings, List<StyleFormat> styles, bool dataOnly, bool valuesOnly, bool preferDateTime)
        {
            foreach (var m in document.Root.Element(Main + "mergeCells")?.Elements(Main + "mergeCell") ?? Enumerable.Empty<XElement>())
            {
                // A merge reference like "A1:C3" becomes rows 0-2 and columns 0-2; a reference
                // without exactly two valid ends is skipped.
                var ends = ((string)m.Attribute("ref") ?? string.Empty).Split(':');
                if (ends.Length == 2 && TryParseCell(ends[0], out int r1, out int c1) && TryParseCell(ends[1], out int r2, out int c2))
                    sheet.LayoutManager.MergedCells.Merge(r1, c1, r2, c2);
            }
            var layout = sheet.LayoutManager;
            foreach (var col in document.Root.Element(Main + "cols")?.Elements(Main + "col") ?? Enumerable.Empty<XElement>())
            {
                // The file's 1-based min and max become 0-based; a missing attribute counts as 1,
                // and max is cut to the sheet's last column.
                int min = ((int?)col.Attribute("min") ?? 1) - 1, max = Math.Min(((int?)col.Attribute("max") ?? 1) - 1, sheet.ColumnCount - 1);
                double? width = (double?)col.Attribute("width");
                bool hidden = (string)col.Attribute("hidden") == "1" || (string)col.Attribute("hidden") == "true";
                for (int c = Math.Max(0, min); c <= max; c++)
                {
                    // A width in characters of the default font's digits (7 pixels each at 96 dpi).
                    if (width.HasValue) layout.SetColumnWidth(c, (int)Math.Round(width.Value * 7));
                    if (hidden) layout.SetColumnHidden(c, true);
                }
            }
            var data = document.Root.Element(Main + "sheetData");
            if (data == null) return;
            foreach (var r in data.Elements(Main + "row"))
            {
                // A row without r gives -1 and is skipped, like rows beyond the sheet.
                int row = ((int?)r.Attribute("r") ?? 0) - 1;
                if (row < 0 || row >= sheet.RowCount) continue;
                // A height in points (96 / 72 pixels each).
                if ((string)r.Attribute("customHeight") == "1" && (double?)r.Attribute("ht") is double height)
                    layout.SetRowHeight(row, (int)Math.Round(height * 96 / 72));
                if ((string)r.Attribute("hidden") == "1" || (string)r.Attribute("hidden") == "true") layout.SetRowHidden(row, true);
            }
            // Cells are found through every row but placed by their own r reference, so a row's
            // skipped attributes do not drop its cells.
            foreach (var c in data.Elements(Main + "row").Elements(Main + "c"))
            {
                if (!TryParseCell((string)c.Attribute("r"), out int row, out int column)) continue;
                // A cell without a type is a number.
                string type = (string)c.Attribute("t") ?? "n";
                string v = (string)c.Element(Main + "v");
                object value = null;
                switch (type)
                {
                    case "s":
                        // An unparsable or out-of-range string index leaves the value null, so
                        // nothing is set.
                        if (int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int index) && index >= 0 && index < strings.Count) value = strings[index];
                        break;
                    case "inlineStr":
                        var inline = c.Element(Main + "is");
                        value = inline == null ? null : Text(inline);
                        break;
                    case "str":
                        value = v;
                        break;
                    case "b":
                        // Only "1" gives true; any other text, or none, gives false.
                        value = v == "1";
                        break;
                    case "e":
                        // Known error texts become calc errors; any other text is kept as a
                        // string.
                        value = Error(v);
                        break;
                    default:
                        // A missing or unparsable number leaves the value null.
                        if (double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out double number)) value = number;
                        break;
                }
                int? xf = (int?)c.Attribute("s");
                // Style 0 is never applied, and indexes past the list are ignored.
                bool styled = xf.HasValue && xf.Value > 0 && xf.Value < styles.Count;
                // A number under a date or time format is a date where the host prefers dates.
                if (preferDateTime && value is double serial && styled && styles[xf.Value].NumberFormat.GetFormatter(CultureInfo.InvariantCulture).ContainsDateTimeFormat())
                    value = DateTime.FromOADate(serial);
                // Null values are not set; the sheet was cleared beforehand.
                if (value != null) sheet.SetValue(row, column, value);
                if (!dataOnly && styled) sheet.SetStyleFormat(row, column, 1, 1, styles[xf.Value]);
                string formula = (string)c.Element(Main + "f");
                // The file stores formulas without "=", so one is added before the engine parses
                // the text.
                if (!valuesOnly && !string.IsNullOrEmpty(formula))
                {
                    try
                    {
                        sheet.SetFormula(row, column, "=" + formula);
                    }
                    catch (FormatException)
                    {
                        // A formula this engine cannot read keeps the value the file saved for it.
                    }
                }
            }
        }

        // The cell formats (cellXfs) as styles: number format (custom codes or built-in ids), font (name, size, bold, italic,
        // RGB colour), solid fill (RGB colour), border sides and alignment (horizontal, vertical, wrapping, indent, shrinking, rotation).
        private static List<StyleFormat> ReadStyles(System.IO.Packaging.Package package, System.IO.Packaging.PackagePart workbookPart, ImportContext context)
        {
            // Index i of the list is the style of xf index i, since one entry is added per xf
            // whatever it holds.
            var list = new List<StyleFormat>();
            var r = workbookPart.GetRelationships().FirstOrDefault(x => x.RelationshipType.EndsWith("/styles", StringComparison.Ordinal));
            var part = r == null ? null : Target(package, workbookPart, r.Id);
            if (part == null) return list;
            var root = XDocument.Load(part.GetStream()).Root;
            // Custom format codes by id; a code here takes precedence over the built-in format
            // with the same id.
            var codes = new Dictionary<int, string>();
            foreach (var f in root.Element(Main + "numFmts")?.Elements(Main + "numFmt") ?? Enumerable.Empty<XElement>())
                codes[(int)f.Attribute("numFmtId")] = (string)f.Attribute("formatCode");
            var fonts = root.Element(Main + "fonts")?.Elements(Main + "font").ToList() ?? new List<XElement>();
            // The first font is the workbook's default, for the host to take (unless only data is read).
            if (fonts.Count > 0) context?.CorrectSpreadFont(ReadFont(fonts[0]));
            var fills = root.Element(Main + "fills")?.Elements(Main + "fill").ToList() ?? new List<XElement>();
            var borders = root.Element(Main + "borders")?.Elements(Main + "border").ToList() ?? new List<XElement>();
            foreach (var xf in root.Element(Main + "cellXfs")?.Elements(Main + "xf") ?? Enumerable.Empty<XElement>())
            {
                var style = StyleFormat.Empty;
                int numFmt = (int?)xf.Attribute("numFmtId") ?? 0;
                // Id 0 leaves the default number format.
                if (numFmt != 0)
                    style.NumberFormat = codes.TryGetValue(numFmt, out string code) ? new NumberFormat(numFmt, code) : BuiltInNumberFormats.GetBuiltInNumberFormat(numFmt);
                int fontId = (int?)xf.Attribute("fontId") ?? 0;
                // Font 0 is the default font handled above, so only later fonts are set on the
                // style.
                if (fontId > 0 && fontId < fonts.Count) style.Font = ReadFont(fonts[fontId]);
                int fillId = (int?)xf.Attribute("fillId") ?? 0;
                // Fills 0 and 1 are never read; a later fill counts only when it is a solid
                // pattern with an RGB or theme foreground colour.
                var solid = fillId > 1 && fillId < fills.Count ? fills[fillId].Element(Main + "patternFill") : null;
                if (solid != null && (string)solid.Attribute("patternType") == "solid" && Rgb(solid.Element(Main + "fgColor")) is Color back)
                    style.Fill = new Fill(back);
                int borderId = (int?)xf.Attribute("borderId") ?? 0;
                // Border 0 is skipped like font 0.
                if (borderId > 0 && borderId < borders.Count) style.Border = ReadBorder(borders[borderId]);
                var alignment = xf.Element(Main + "alignment");
                if (alignment != null)
                {
                    // Names are matched to enum members ignoring case; names the enum lacks leave
                    // the default.
                    if (Enum.TryParse((string)alignment.Attribute("horizontal") ?? string.Empty, true, out HorizontalAlignment h)) style.Alignment.HAlignment = h;
                    if (Enum.TryParse((string)alignment.Attribute("vertical") ?? string.Empty, true, out VerticalAlignment v)) style.Alignment.VAlignment = v;
                    if ((string)alignment.Attribute("wrapText") == "1" || (string)alignment.Attribute("wrapText") == "true") style.Alignment.WrapText = true;
                    if ((int?)alignment.Attribute("indent") is int indent && indent > 0) style.Alignment.Indent = indent;
                    if ((string)alignment.Attribute("shrinkToFit") == "1" || (string)alignment.Attribute("shrinkToFit") == "true") style.Alignment.ShrinkToFit = true;
                    // Degrees up to 90, those down as 91-180, stacked text as 255.
                    if ((int?)alignment.Attribute("textRotation") is int rotation && rotation != 0) style.Alignment.TextRotation = rotation > 90 && rotation <= 180 ? 90 - rotation : rotation;
                }
                // The host's own data of the format (its formatter and cell type), unless only data is read.
                context?.CorrectStyleFormat(ref style, numFmt);
                list.Add(style);
            }
            return list;
        }

        // The four sides of a border ("thin", "mediumDashed"... with their colours; black when a side names none).
        private static Border ReadBorder(XElement border)
        {
            // A missing side, or one whose style names no BorderLineStyle member, gives the
            // default BorderLine.
            BorderLine Side(string name)
            {
                var side = border.Element(Main + name);
                if (side == null || !Enum.TryParse((string)side.Attribute("style") ?? string.Empty, true, out BorderLineStyle style)) return default(BorderLine);
                return new BorderLine(style, Rgb(side.Element(Main + "color")) ?? Color.FromArgb(0, 0, 0));
            }
            return new Border { Left = Side("left"), Top = Side("top"), Right = Side("right"), Bottom = Side("bottom") };
        }

        private static Font ReadFont(XElement font)
        {
            // A font without a name gets a null name, and one without a size gets 11.
            var f = new Font((string)font.Element(Main + "name")?.Attribute("val"), (double?)font.Element(Main + "sz")?.Attribute("val") ?? 11);
            // A b or i element turns the style on by its presence alone; its val attribute is not
            // read.
            if (font.Element(Main + "b") != null) f.Bold = true;
            if (font.Element(Main + "i") != null) f.Italic = true;
            if (Rgb(font.Element(Main + "color")) is Color color) f.Color = color;
            return f;
        }

        // An "AARRGGBB" colour, or a theme colour with its tint (indexed colours are left to the defaults).
        private static Color? Rgb(XElement color)
        {
            if (color == null) return null;
            string argb = (string)color.Attribute("rgb");
            if (argb != null && uint.TryParse(argb, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint value))
                return Color.FromArgb(unchecked((int)(argb.Length == 6 ? 0xFF000000 | value : value)));
            // Theme indexes outside the range of ThemeColors up to FollowedHyperlink give null; a
            // missing tint counts as 0.
            if ((int?)color.Attribute("theme") is int theme && theme >= 0 && theme <= (int)GrapeCity.Core.ThemeColors.FollowedHyperlink)
                return Color.FromThemeColor((GrapeCity.Core.ThemeColors)theme, (double?)color.Attribute("tint") ?? 0);
            return null;
        }

        // The notes of the sheet's cells (the comments part: text and author).
        private static void ReadNotes(Worksheet sheet, System.IO.Packaging.Package package, System.IO.Packaging.PackagePart sheetPart)
        {
            // The comments part comes from the sheet part's relationships, not the workbook's.
            var r = sheetPart.GetRelationships().FirstOrDefault(x => x.RelationshipType.EndsWith("/comments", StringComparison.Ordinal));
            var part = r == null ? null : Target(package, sheetPart, r.Id);
            if (part == null) return;
            var root = XDocument.Load(part.GetStream()).Root;
            // Authors are kept by position, so authorId indexes this list directly.
            var authors = root.Element(Main + "authors")?.Elements(Main + "author").Select(a => a.Value).ToList() ?? new List<string>();
            foreach (var c in root.Element(Main + "commentList")?.Elements(Main + "comment") ?? Enumerable.Empty<XElement>())
            {
                if (!TryParseCell((string)c.Attribute("ref"), out int row, out int column)) continue;
                var text = c.Element(Main + "text");
                // The text goes through Text, so rich runs are joined into plain text.
                var note = sheet.AddComment(row, column, text == null ? string.Empty : Text(text));
                int author = (int?)c.Attribute("authorId") ?? -1;
                // A missing or out-of-range authorId leaves the note's author unset.
                if (author >= 0 && author < authors.Count) note.Author = authors[author];
            }
        }

        // The sheet's page margins (inches), read before the host takes the page setup with them.
        private static void ReadPageMargins(Worksheet sheet, XDocument document)
        {
            var m = document.Root.Element(Main + "pageMargins");
            // Margins stay as they were when the element is missing, and so does each margin the
            // element omits.
            if (m == null) return;
            var setup = sheet.PageSetup;
            setup.LeftMargin = (double?)m.Attribute("left") ?? setup.LeftMargin;
            setup.RightMargin = (double?)m.Attribute("right") ?? setup.RightMargin;
            setup.TopMargin = (double?)m.Attribute("top") ?? setup.TopMargin;
            setup.BottomMargin = (double?)m.Attribute("bottom") ?? setup.BottomMargin;
            setup.HeaderMargin = (double?)m.Attribute("header") ?? setup.HeaderMargin;
            setup.FooterMargin = (double?)m.Attribute("footer") ?? setup.FooterMargin;
        }

        // The sheet's view: gridlines, zoom and frozen rows and columns.
        private static void ReadView(Worksheet sheet, XDocument document)
        {
            // Only the first sheetView is read.
            var view = document.Root.Element(Main + "sheetViews")?.Element(Main + "sheetView");
            if (view == null) return;
            if ((string)view.Attribute("showGridLines") == "0" || (string)view.Attribute("showGridLines") == "false") sheet.View.DisplayGridlines = false;
            // Zero or negative zoom values are ignored.
            if ((int?)view.Attribute("zoomScale") is int zoom && zoom > 0) sheet.View.ZoomScale = zoom;
            var pane = view.Element(Main + "pane");
            // Only frozen panes are read; a split pane that is not frozen leaves the frozen counts
            // as they were.
            if (pane != null && ((string)pane.Attribute("state") == "frozen" || (string)pane.Attribute("state") == "frozenSplit"))
            {
                // The split is read as a double and cut to an int, e.g. "3" freezes three rows; a
                // missing split gives 0.
                sheet.LayoutManager.FrozenRowCount = (int?)(double?)pane.Attribute("ySplit") ?? 0;
                sheet.LayoutManager.FrozenColumnCount = (int?)(double?)pane.Attribute("xSplit") ?? 0;
            }
        }

        // The links of cells: to an address outside (the sheet part's relationship) and/or a place inside the workbook.
        private static void ReadHyperlinks(Worksheet sheet, XDocument document, System.IO.Packaging.PackagePart part)
        {
            foreach (var h in document.Root.Element(Main + "hyperlinks")?.Elements(Main + "hyperlink") ?? Enumerable.Empty<XElement>())
            {
                // Only the first cell of a range reference is linked, e.g. "B2:D4" gives B2.
                if (!TryParseCell(((string)h.Attribute("ref") ?? string.Empty).Split(':')[0], out int row, out int column)) continue;
                string id = (string)h.Attribute(Rel + "id");
                // An external target comes from the sheet part's relationship and is kept as
                // written; an in-workbook place comes from location.
                string address = !string.IsNullOrEmpty(id) && part.RelationshipExists(id) ? part.GetRelationship(id).TargetUri.OriginalString : null;
                var link = new Hyperlink(HyperlinkType.Range)
                {
                    Address = address,
                    SubAddress = (string)h.Attribute("location"),
                    ScreenTip = (string)h.Attribute("tooltip"),
                    TextToDisplay = (string)h.Attribute("display"),
                };
                // The link type is Range for every link, whether it has an address, a location or
                // both.
                sheet.SetHyperlink(row, column, link);
            }
        }

        // Names of the workbook, or of a sheet (localSheetId); one the engine cannot read is left out.
        private static void ReadDefinedNames(Workbook workbook, XElement names)
        {
            // A workbook without definedNames adds nothing.
            if (names == null) return;
            foreach (var n in names.Elements(Main + "definedName"))
            {
                string name = (string)n.Attribute("name");
                int? local = (int?)n.Attribute("localSheetId");
                // A localSheetId outside the sheet list falls back to the workbook's names.
                var owner = local.HasValue && local.Value >= 0 && local.Value < workbook.Worksheets.Count ? workbook.Worksheets[local.Value].Names : workbook.Names;
                try
                {
                    // The file stores the formula without "=", so one is added; names the engine
                    // rejects are skipped.
                    owner.Add(name, "=" + n.Value);
                }
                catch (Exception ex) when (ex is ArgumentException || ex is FormatException)
                {
                }
            }
        }

        /// <summary>
        /// Maps the file's error texts to calc errors; other texts are returned unchanged.
        /// </summary>
        private static object Error(string text)
        {
            switch (text)
            {
                case "#NULL!": return CalcError.Null;
                case "#DIV/0!": return CalcError.DivideByZero;
                case "#VALUE!": return CalcError.Value;
                case "#REF!": return CalcError.Reference;
                case "#NAME?": return CalcError.Name;
                case "#NUM!": return CalcError.Number;
                case "#N/A": return CalcError.NotAvailable;
                default: return text;
            }
        }

        // "B12" -> row 11, column 1.
        private static bool TryParseCell(string reference, out int row, out int column)
        {
            // Both outputs are -1 whenever false is returned.
            row = column = -1;
            if (string.IsNullOrEmpty(reference)) return false;
            int i = 0, col = 0;
            while (i < reference.Length && char.IsLetter(reference[i])) col = col * 26 + (char.ToUpperInvariant(reference[i++]) - 'A' + 1);
            // Fails with no letters or with a row number that is not a plain positive integer,
            // e.g. "12", "A0", "A-1" and "A1B".
            if (i == 0 || !int.TryParse(reference.Substring(i), NumberStyles.None, CultureInfo.InvariantCulture, out int r) || r < 1) return false;
            row = r - 1;
            column = col - 1;
            return true;
        }
    }
}
