/*
 * Exercises SheetView and its models: cell values, sizes, whole-row and whole-column moves and
 * copies, outline groups, grouping data models, clipboard, sort and filter, dialogs reached by
 * reflection, named styles, filter items and several serialization round trips. Most tests start
 * from NewSheet, a new 4 row by 3 column sheet. The private model classes implement only some of
 * the data model interfaces, so the grid has to work with what they offer. Indices are zero-based,
 * and in MoveRange, CopyRange and ClearRange a row or column of -1 with a count of -1 selects
 * whole columns or whole rows.
 */
using FarPoint.Win.Spread;
using Xunit;

public class SheetTests
{
    /// <summary>
    /// Returns a new 4 row by 3 column sheet on each call, so the tests share no state.
    /// </summary>
    private static SheetView NewSheet()
    {
        var sheet = new SheetView();
        sheet.RowCount = 4;
        sheet.ColumnCount = 3;
        return sheet;
    }

    [Fact]
    public void TypedValuesReadBack()
    {
        var sheet = NewSheet();
        sheet.SetValue(0, 0, 12.5);
        sheet.SetText(1, 0, "north");
        Assert.Equal(12.5, System.Convert.ToDouble(sheet.GetValue(0, 0)));
        Assert.Equal("north", sheet.GetText(1, 0));
    }

    [Fact]
    public void RowHeightsAndColumnWidthsStayOnTheirAxes()
    {
        var sheet = NewSheet();
        // A new sheet's columns are 60 wide and its rows 20 high; after column 1 and row 3 are
        // changed, column 0 and row 0 must keep these values, so a size set on one axis never
        // lands on the other.
        Assert.Equal(60f, sheet.Columns[0].Width);
        Assert.Equal(20f, sheet.Rows[0].Height);
        sheet.Columns[1].Width = 77;
        sheet.Rows[3].Height = 44;
        Assert.Equal(77f, sheet.Columns[1].Width);
        Assert.Equal(44f, sheet.Rows[3].Height);
        Assert.Equal(60f, sheet.Columns[0].Width);
        Assert.Equal(20f, sheet.Rows[0].Height);
    }

    [Fact]
    public void WholeColumnsMoveWithTheirWidths()
    {
        var sheet = NewSheet();
        sheet.SetText(0, 0, "a");
        sheet.Columns[0].Width = 90;
        // Moves whole column 0 to column 2: the text and the width of 90 go with it, and the
        // emptied column 0 returns to the default width of 60.
        sheet.MoveRange(-1, 0, -1, 2, -1, 1, false);
        Assert.Equal("a", sheet.GetText(0, 2));
        Assert.Equal("", sheet.GetText(0, 0));
        Assert.Equal(90f, sheet.Columns[2].Width);
        Assert.Equal(60f, sheet.Columns[0].Width);
    }

    [Fact]
    public void WholeColumnsAndRowsCopyWithTheirSizes()
    {
        var sheet = NewSheet();
        sheet.SetText(0, 0, "a");
        sheet.Columns[0].Width = 90;
        sheet.Rows[0].Height = 33;
        // Copies whole column 0 to column 2, leaving the source in place; the width of 90 is
        // copied too.
        sheet.CopyRange(-1, 0, -1, 2, -1, 1, false);
        Assert.Equal("a", sheet.GetText(0, 2));
        Assert.Equal("a", sheet.GetText(0, 0));
        Assert.Equal(90f, sheet.Columns[2].Width);
        // Copies whole row 0 to row 3; row 0 now holds "a" in both columns 0 and 2, so row 3 gets
        // "a" at column 2 and the height of 33, while column 0 keeps its width.
        sheet.CopyRange(0, -1, 3, -1, 1, -1, false);
        Assert.Equal("a", sheet.GetText(3, 2));
        Assert.Equal(33f, sheet.Rows[3].Height);
        Assert.Equal(90f, sheet.Columns[0].Width);
    }

    [Fact]
    public void ALevelButtonHidesAndCollapsesTheDeeperGroups()
    {
        var sheet = NewSheet();
        sheet.RowCount = 10;
        // The outer group covers rows 1 to 6 and the inner one rows 2 and 3, which makes the inner
        // one the deeper level.
        sheet.AddRangeGroup(1, 6, true);
        sheet.AddRangeGroup(2, 2, true);
        var outline = ((GrapeCity.Spreadsheet.Worksheet)sheet.AsWorksheet()).LayoutManager.RowOutline;
        // As the grid's level button 2 calls it, with no group event listeners.
        outline.ShowLevels(2, false);
        // At level 2 only the inner group collapses: row 1 of the outer group stays visible, rows
        // 2 and 3 hide, and the outer group stays expanded.
        Assert.True(sheet.GetRowVisible(1));
        Assert.False(sheet.GetRowVisible(2));
        Assert.False(sheet.GetRowVisible(3));
        Assert.Equal(GroupState.Collapsed, sheet.GetRangeGroupInfo(2, true)[0].State);
        Assert.Equal(GroupState.Expanded, sheet.GetRangeGroupInfo(1, true)[0].State);
        // At level 1 the outer group collapses too, hiding row 1.
        outline.ShowLevels(1, false);
        Assert.False(sheet.GetRowVisible(1));
        Assert.Equal(GroupState.Collapsed, sheet.GetRangeGroupInfo(1, true)[0].State);
    }

    [Fact]
    public void GroupFooterColumnStyleKeepsItsCellType()
    {
        var sheet = NewSheet();
        for (int r = 0; r < 4; r++)
            sheet.SetText(r, 0, r % 2 == 0 ? "a" : "b");
        // The grouping model wraps the sheet's own data, groups it by column 0 ascending and shows
        // group footers; it is then set as the sheet's data model.
        var model = new FarPoint.Win.Spread.Model.GroupDataModel(sheet.Models.Data) { GroupFooterVisible = true };
        model.Group(new[] { new SortInfo(0, true) });
        sheet.Models.Data = model;
        Assert.True(model.IsGroupFooter(3));
        var style = new StyleInfo { CellType = new FarPoint.Win.Spread.CellType.NumberCellType { DecimalPlaces = 3 } };
        // The style is set through the footer's own style manager, and the sheet must report that
        // NumberCellType with 3 decimal places for the footer cell at row 3, column 1.
        model.GetGroupFooter(3).StyleManager.SetColumnStyle(1, style);
        var cellType = Assert.IsType<FarPoint.Win.Spread.CellType.NumberCellType>(sheet.GetStyleInfo(3, 1).CellType);
        Assert.Equal(3, cellType.DecimalPlaces);
    }

    // A grouping data model that also clears a range in one call.
    private class RangeClearingGroupDataModel : FarPoint.Win.Spread.Model.GroupDataModel, FarPoint.Win.Spread.Model.IRangeSupport
    {
        public RangeClearingGroupDataModel(FarPoint.Win.Spread.Model.ISheetDataModel target) : base(target) { }
        /// <summary>
        /// A negative start or count stands for the whole axis: Clear(-1, 1, -1, 1) sets rows 0 to
        /// RowCount-1 of column 1 alone to null, one cell at a time.
        /// </summary>
        public void Clear(int row, int column, int rowCount, int columnCount)
        {
            for (int r = row < 0 ? 0 : row; r < (rowCount < 0 ? RowCount : row + rowCount); r++)
                for (int c = column < 0 ? 0 : column; c < (columnCount < 0 ? ColumnCount : column + columnCount); c++)
                    SetValue(r, c, null);
        }
        /// <summary>
        /// These remaining range members do nothing, so Clear is the only one that changes data.
        /// </summary>
        public void AddRows(int row, int rowCount) { }
        public void AddColumns(int column, int columnCount) { }
        public void RemoveRows(int row, int rowCount) { }
        public void RemoveColumns(int column, int columnCount) { }
        public void Copy(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount) { }
        public void Move(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount) { }
        public void Swap(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount) { }
    }

    [Fact]
    public void ClearingDataOfWholeColumnsPutsBackTheGroupingItSuspended()
    {
        var sheet = NewSheet();
        sheet.SetText(0, 1, "x");
        var model = new RangeClearingGroupDataModel(sheet.Models.Data);
        sheet.Models.Data = model;
        // Clears the data of whole column 1 through the model; afterwards the cell is empty and
        // grouping is no longer suspended.
        sheet.ClearRange(-1, 1, -1, 1, true);
        Assert.Equal("", sheet.GetText(0, 1));
        Assert.False(model.SuspendGrouping);
    }

    [Fact]
    public void FormulaRecomputesWhenItsInputChanges()
    {
        var sheet = NewSheet();
        sheet.SetValue(0, 0, 2);
        sheet.SetValue(0, 1, 3);
        sheet.SetFormula(0, 2, "A1*B1");
        // 2 * 3 = 6; after A1 becomes 10, reading the cell again gives 10 * 3 = 30 without an
        // explicit recalculation.
        Assert.Equal(6.0, System.Convert.ToDouble(sheet.GetValue(0, 2)));
        sheet.SetValue(0, 0, 10);
        Assert.Equal(30.0, System.Convert.ToDouble(sheet.GetValue(0, 2)));
    }

    [Fact]
    public void CopiedRangePastesElsewhere()
    {
        var sheet = NewSheet();
        sheet.SetText(0, 0, "a");
        sheet.SetText(1, 0, "b");
        // The clip holds two rows of one column ("a", "b"); pasting it at row 2, column 1 writes
        // them to rows 2 and 3.
        string clip = sheet.GetClip(0, 0, 2, 1);
        sheet.SetClip(2, 1, 2, 1, clip);
        Assert.Equal("a", sheet.GetText(2, 1));
        Assert.Equal("b", sheet.GetText(3, 1));
    }

    [Fact]
    public void SpecialClipPastesIntoASheetWithoutControl()
    {
        var sheet = NewSheet();
        sheet.SetText(0, 0, "a");
        RowClipInfoRange rows = null;
        ColumnClipInfoRange columns = null;
        // The row and column info ranges start as null and are passed by reference to
        // FromCellRange.
        var clip = CellInfoRange.FromCellRange(sheet, new FarPoint.Win.Spread.Model.CellRange(0, 0, 1, 1), ref rows, ref columns);
        // Pastes values only into a sheet that is not hosted in a control.
        sheet.SetClipSpecial(2, 1, 1, 1, clip, ClipboardPasteOptions.Values, false, false, false);
        Assert.Equal("a", sheet.GetText(2, 1));
    }

    [Fact]
    public void ClipboardTextPastesIntoRange()
    {
        var sheet = NewSheet();
        // Tab separates cells and CRLF separates rows, so the 2x2 block lands from row 1, column
        // 1: x at (1,1), y at (1,2), z at (2,1), w at (2,2).
        var data = new System.Windows.Forms.DataObject(System.Windows.Forms.DataFormats.Text, "x\ty\r\nz\tw");
        sheet.ClipboardPaste(ClipboardPasteOptions.All, data, new FarPoint.Win.Spread.Model.CellRange(1, 1, 2, 2));
        Assert.Equal("y", sheet.GetText(1, 2));
        Assert.Equal("z", sheet.GetText(2, 1));
    }

    [Fact]
    public void RowsSortAndFilter()
    {
        var sheet = NewSheet();
        string[] names = { "pear", "apple", "fig", "apple" };
        for (int r = 0; r < names.Length; r++)
            sheet.SetText(r, 0, names[r]);

        // Ascending sort gives apple, apple, fig, pear.
        Assert.True(sheet.SortRows(0, true, false));
        Assert.Equal("apple", sheet.GetText(0, 0));
        Assert.Equal("pear", sheet.GetText(3, 0));

        sheet.Columns[0].AllowAutoFilter = true;
        // Filtering for "apple" keeps the two apple rows at 0 and 1 and hides fig and pear at 2
        // and 3.
        sheet.AutoFilterColumn(0, "apple", -1);
        Assert.False(sheet.RowFilter.IsRowFilteredOut(0));
        Assert.False(sheet.RowFilter.IsRowFilteredOut(1));
        Assert.True(sheet.RowFilter.IsRowFilteredOut(2));
        Assert.True(sheet.RowFilter.IsRowFilteredOut(3));
        var xml = new System.IO.MemoryStream(); Assert.True(sheet.Save(xml, false)); xml.Position = 0;
        var opened = new SheetView(); Assert.True(opened.Open(xml));
        // After saving and loading, a row is hidden exactly when its text is not "apple", so the
        // check holds whatever row order the loaded sheet has.
        for (int r = 0; r < names.Length; r++)
            Assert.Equal(opened.GetText(r, 0) != "apple", opened.RowFilter.IsRowFilteredOut(r));
    }

    [Fact]
    public void ASavedFilterLoadedIntoASheetWithoutAutoFilterHidesItsRows()
    {
        string[] names = { "pear", "apple", "fig", "apple" };
        var source = NewSheet();
        var sheet = NewSheet();
        for (int r = 0; r < names.Length; r++)
        {
            source.SetText(r, 0, names[r]);
            sheet.SetText(r, 0, names[r]);
        }
        source.Columns[0].AllowAutoFilter = true;
        // Only the source sheet gets the auto-filter; the target sheet holds the same unsorted
        // names but none of the filter settings.
        source.AutoFilterColumn(0, "apple", -1);
        var text = new System.IO.StringWriter();
        var writer = new System.Xml.XmlTextWriter(text);
        ((HideRowFilter)source.RowFilter).Serialize(writer);
        writer.Flush();

        var filter = new HideRowFilter(sheet);
        sheet.RowFilter = filter;
        var doc = new System.Xml.XmlDocument();
        doc.LoadXml(text.ToString());
        var reader = new System.Xml.XmlNodeReader(doc.DocumentElement);
        reader.Read();
        // The loaded filter hides rows 0 and 2 (pear, fig) and keeps the apple rows 1 and 3, as on
        // the source.
        Assert.True(filter.Deserialize(reader));
        for (int r = 0; r < names.Length; r++)
            Assert.Equal(names[r] != "apple", sheet.RowFilter.IsRowFilteredOut(r));
    }

    [Fact]
    public void TextExportFiltersRowsOnlyWithTheFilterFlag()
    {
        var sheet = NewSheet();
        string[] names = { "pear", "apple", "fig", "apple" };
        for (int r = 0; r < names.Length; r++)
            sheet.SetText(r, 0, names[r]);
        sheet.Columns[0].AllowAutoFilter = true;
        sheet.AutoFilterColumn(0, "apple", -1);
        // Exports rows 0 to 3 of column 0 with no headers, the given separators and an empty quote
        // string, and returns the text.
        string Export(TextFileFlags flags)
        {
            var stream = new System.IO.MemoryStream();
            Assert.True(sheet.SaveTextFileRange(0, 0, 4, 1, stream, flags, FarPoint.Win.Spread.Model.IncludeHeaders.None, "\n", ",", "", System.Text.Encoding.UTF8));
            return System.Text.Encoding.UTF8.GetString(stream.ToArray());
        }
        Assert.Contains("pear", Export(TextFileFlags.None));
        // The pear row is hidden by the filter, yet it is left out of the export only when
        // FilterRows is passed.
        Assert.DoesNotContain("pear", Export(TextFileFlags.FilterRows));
    }

    [Fact]
    public void ASelectionModelOfAnotherSheetBringsItsSelections()
    {
        // Writes each selection as row,column,rowCount,columnCount, joined by semicolons, so two
        // sheets can be compared as strings.
        string Ranges(SheetView sheet) => string.Join(";", System.Linq.Enumerable.Select(sheet.GetSelections(), r => $"{r.Row},{r.Column},{r.RowCount},{r.ColumnCount}"));
        var first = NewSheet();
        first.AddSelection(1, 1, 2, 2);
        var second = NewSheet();
        // Giving the second sheet the first sheet's selection model must also bring over the
        // selections it already holds.
        second.Models.Selection = first.Models.Selection;
        Assert.Contains("1,1,2,2", Ranges(second));
        Assert.Equal(Ranges(first), Ranges(second));
    }

    [Fact]
    public void GroupingAskedOfAnEmptyModelGroupsTheRowsAddedLater()
    {
        // The target has no rows when Group is called; after it gets two rows, row 0 must be a
        // group row.
        var target = new FarPoint.Win.Spread.Model.DefaultSheetDataModel(0, 2);
        var model = new FarPoint.Win.Spread.Model.GroupDataModel(target);
        model.Group(new[] { new SortInfo(0, true) });
        target.RowCount = 2;
        Assert.True(model.IsGroup(0));
    }

    [Fact]
    public void ShapeCopiesAsAPicture()
    {
        var worksheet = (GrapeCity.Spreadsheet.Worksheet)NewSheet().AsWorksheet();
        var shape = new GrapeCity.Spreadsheet.Drawing.Shape(worksheet.Drawing, GrapeCity.Spreadsheet.Drawing.ShapeType.AutoShape)
        {
            StartAnchorPoint = new GrapeCity.Spreadsheet.Drawing.AnchorPoint(0, 0, 0, 0),
            EndAnchorPoint = new GrapeCity.Spreadsheet.Drawing.AnchorPoint(2, 0, 2, 0)
        };
        // Copying the shape as a bitmap must return a picture.
        Assert.NotNull(shape.CopyPicture(GrapeCity.Spreadsheet.Drawing.CopyPictureFormat.Bitmap, null, true));
    }

    // A comment made with its own bounds is added to the sheet there, not at the default 75 by 75 box.
    [Fact]
    public void ACommentIsAddedAtTheBoundsItIsMadeWith()
    {
        var sheet = NewSheet();
        // Rectangle(x 100, y 50, width 120, height 60).
        var bounds = new System.Drawing.Rectangle(100, 50, 120, 60);
        var comment = new FarPoint.Win.Spread.DrawingSpace.Internal.StickyNoteCommentBase(bounds);
        sheet.AddShape(comment);
        Assert.Equal(bounds, comment.Rectangle);
    }

    [Fact]
    public void HyperlinksOfTheCommandAndOfTheDialogAreOneStore()
    {
        var sheet = NewSheet();
        var worksheet = (GrapeCity.Spreadsheet.Worksheet)sheet.AsWorksheet();
        const System.Reflection.BindingFlags Any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
        // Reads an instance field by name, whatever its visibility.
        object Field(object o, string name) => o.GetType().GetField(name, Any).GetValue(o);
        // Creates a dialog by type name from the grid's assembly, passing the given constructor
        // arguments, whatever the constructor's visibility.
        System.Windows.Forms.Form Dialog(string type, params object[] args) => (System.Windows.Forms.Form)System.Activator.CreateInstance(typeof(SheetView).Assembly.GetType(type), Any, null, args, null);
        // The command's link (as typed text makes it) is the one the place picker opens with.
        Assert.True(new GrapeCity.Spreadsheet.Commands.CreateHyperlinkCommand(worksheet, 0, 0, "www.example.org").Execute().Success);
        using (var picker = Dialog("FarPoint.Win.Spread.Dialogs.SelectPlaceInDocument", worksheet, false))
            Assert.Equal("http://www.example.org", ((GrapeCity.Spreadsheet.Hyperlink)Field(picker, "_hyperlink"))?.Address);
        // The dialog's OK on the mail page links the active cell; the link moves with the cell.
        using (var dialog = Dialog("HyperlinkForm", worksheet))
        {
            dialog.Show();
            ((System.Windows.Forms.RadioButton)Field(dialog, "rbMail")).Checked = true;
            ((System.Windows.Forms.TextBox)Field(Field(dialog, "mailPage"), "txtEmailAddress")).Text = "someone@example.org";
            // Calls the OK handler directly, without a click event.
            dialog.GetType().GetMethod("OnOkClick", Any).Invoke(dialog, new object[] { null, System.EventArgs.Empty });
        }
        // Moves the single cell at row 0, column 0 to row 2, column 1; the mail link must be found
        // at the new position.
        sheet.MoveRange(0, 0, 2, 1, 1, 1, false);
        Assert.Equal("mailto:someone@example.org", worksheet.GetHyperlink(2, 1).Address);
    }

    // The insert dialog's first option reads "shift cells right".
    [Fact]
    public void TheInsertDialogsFirstOptionShiftsCellsRight()
    {
        const System.Reflection.BindingFlags Any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
        var type = typeof(SheetView).Assembly.GetType("FarPoint.Win.Spread.Dialogs.InsertOptionsForm");
        using (var dialog = (System.Windows.Forms.Form)System.Activator.CreateInstance(type, Any, null, new object[] { false, true, false, false }, null))
        {
            // The dialog is made with the given option flags, and confirming without choosing
            // anything gives Right as the selected direction.
            type.GetMethod("OnOkConfirmed", Any).Invoke(dialog, new object[] { System.EventArgs.Empty });
            Assert.Equal(GrapeCity.Spreadsheet.InsertShiftDirection.Right, type.GetProperty("SelectedDirection").GetValue(dialog));
        }
    }

    // Three rows counting down (3, 2, 1) in column 0, so an ascending sort moves row 0 to row 2.
    private static SheetView RowsCountingDown()
    {
        var sheet = new SheetView();
        sheet.RowCount = 3;
        sheet.ColumnCount = 2;
        for (int row = 0; row < 3; row++)
            sheet.SetValue(row, 0, 3 - row);
        return sheet;
    }

    // The Win grid finding a cell by its tag after the rows are sorted.
    [Fact]
    public void ATaggedCellIsFoundAtItsRowAfterASort()
    {
        var sheet = RowsCountingDown();
        // The tag sits at row 0, column 1, next to the value 3, so the ascending sort moves it to
        // row 2.
        sheet.Cells[0, 1].Tag = "total";

        Assert.True(sheet.SortRows(0, true, false));
        Cell cell = sheet.Cells["total"];
        Assert.NotNull(cell);
        Assert.Equal(2, cell.Row.Index);
        Assert.Equal("total", cell.Tag);
    }

    // The Win grid's row formula after the rows are sorted.
    [Fact]
    public void ARowFormulaIsReadAtItsRowAfterASort()
    {
        var sheet = RowsCountingDown();
        // The formula is read back right away and kept, so the later check compares with the text
        // as the sheet stores it.
        sheet.Rows[0].Formula = "2+4";
        string formula = sheet.Rows[0].Formula;
        Assert.NotEqual(string.Empty, formula);

        Assert.True(sheet.SortRows(0, true, false));
        // The row formula follows its row to index 2, and row 0 is left with no formula, read as
        // an empty string.
        Assert.Equal(formula, sheet.Rows[2].Formula);
        Assert.Equal(string.Empty, sheet.Rows[0].Formula);
    }

    // A column filter's drop-down list after the columns are sorted.
    private sealed class TextItem : DefaultFilterItem
    {
        /// <summary>
        /// Filters on the given text through FilterByString.
        /// </summary>
        public TextItem(SheetView sheet, string text) : base(sheet)
        {
            FilterByString = text;
        }
    }

    [Fact]
    public void AnItemOfAMovedColumnIsOfferedForItsText()
    {
        var sheet = new SheetView();
        sheet.RowCount = 3;
        sheet.ColumnCount = 2;
        string[] first = { "a", "b", "c" };
        string[] second = { "x", "y", "z" };
        for (int r = 0; r < 3; r++)
        {
            sheet.SetText(r, 0, first[r]);
            sheet.SetText(r, 1, second[r]);
        }
        // The descending sort on row 0 puts "x" before "a", so the two columns swap places.
        Assert.True(sheet.SortColumns(0, false));
        Assert.Equal("x", sheet.GetText(0, 0));

        // Model column 1 ("x", "y", "z") now stands in view column 0.
        Assert.True(new TextItem(sheet, "y").ShowInDropDown(1, new[] { 0, 1, 2 }));
        // "b" belongs to the other model column, so it is not offered for model column 1.
        Assert.False(new TextItem(sheet, "b").ShowInDropDown(1, new[] { 0, 1, 2 }));
    }

    [Fact]
    public void AnAxisWithAParentAndADefaultSizeSaves()
    {
        var orientation = FarPoint.Win.Spread.Model.SheetAxisOrientation.Vertical;
        var parent = new FarPoint.Win.Spread.Model.DefaultSheetAxisModel(3, orientation);
        var axis = new FarPoint.Win.Spread.Model.DefaultSheetAxisModel(3, orientation, parent);
        // Row -1 sets the axis default size, which must be written as defaultSize="30" even though
        // the axis has a parent.
        axis.SetSize(-1, 30);
        var text = new System.IO.StringWriter();
        var w = new System.Xml.XmlTextWriter(text);
        w.WriteStartElement("Axis");
        Assert.True(axis.Serialize(w));
        w.WriteEndElement();
        Assert.Contains("defaultSize=\"30\"", text.ToString());
    }

    [Fact]
    public void ASheetsRowAxisSavedWithoutItsWorksheetLoadsBack()
    {
        var axis = NewSheet().Models.RowAxis;
        // The sheet's models set this before a save, so that the loaded axis waits for the sheet's worksheet.
        axis.GetType().GetField("ignoreCreateWorksheet", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(axis, true);
        var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        var stream = new System.IO.MemoryStream();
        formatter.Serialize(stream, axis);
        stream.Position = 0;
        // Deserializing must give back an object of the same axis type.
        Assert.IsType(axis.GetType(), formatter.Deserialize(stream));
    }

    [Fact]
    public void TheLastNamedStyleOfASheetCanBeReplacedByANewName()
    {
        var sheet = NewSheet();
        // The sheet gets a new, empty collection, so only the two styles added here are in it.
        sheet.NamedStyles = new NamedStyleCollection();
        NamedStyleCollection styles = sheet.NamedStyles;
        styles.Add(new NamedStyle("first"));
        styles.Add(new NamedStyle("last"));
        int count = styles.Count;
        // Replacing the last style by one with a new name keeps the count and puts the new style
        // at that index.
        styles[count - 1] = new NamedStyle("other");
        Assert.Equal("other", styles[count - 1].Name);
        Assert.Equal(count, styles.Count);
    }

    [Fact]
    public void ANamedStyleCanBeReplacedByOneOfTheSameName()
    {
        var styles = new NamedStyleCollection();
        styles.Add(new NamedStyle("first"));
        styles.Add(new NamedStyle("last"));
        var replacement = new NamedStyle("first");
        // A replacement with the same name as the style it replaces is accepted; Find then returns
        // the replacement, and the count stays 2.
        styles[0] = replacement;
        Assert.Same(replacement, styles[0]);
        Assert.Same(replacement, styles.Find("first"));
        Assert.Equal(2, styles.Count);
    }

    [Fact]
    public void ACopiedValuesFilterKeepsItsOwnValues()
    {
        var source = new MultiValuesFilterItem(new[] { new FilterItemValue("a"), new FilterItemValue("b") });
        var copy = new MultiValuesFilterItem(source);
        // Clearing and refilling the copy's list must leave the source's two values untouched, so
        // the copy holds its own list.
        copy.FilterItems.Clear();
        copy.FilterItems.Add(new FilterItemValue("c"));
        Assert.Equal(2, source.FilterItems.Count);
        Assert.Single(copy.FilterItems);
    }

    [Fact]
    public void ACustomFilterKeepsItsOrLogicWhenItsRowFilterLeavesTheSheet()
    {
        var sheet = NewSheet();
        var rowFilter = new HideRowFilter(sheet);
        rowFilter.AddColumn(0);
        sheet.RowFilter = rowFilter;
        // The filter matches "a" or "b" through two Equal conditions; And is set to false after
        // the item has been added to the column.
        var item = new CustomFilterItem(new FilterCondition(CustomFilterOperatorType.Equal, "a"), new FilterCondition(CustomFilterOperatorType.Equal, "b"), true);
        rowFilter.ColumnDefinitions[0].Filters.Add(item);
        item.And = false;
        // Replacing the sheet's row filter must not reset the item's And flag.
        sheet.RowFilter = new HideRowFilter(sheet);
        Assert.False(item.And);
    }

    // A data model that tells used rows apart but cannot find the next non-empty row.
    private sealed class UsedRowsModel : FarPoint.Win.Spread.Model.ISheetDataModel, FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport
    {
        private readonly object[] values;
        public UsedRowsModel(params object[] values) { this.values = values; }
        public int ColumnCount { get { return 1; } set { } }
        public int RowCount { get { return values.Length; } set { } }
        public bool IsEmpty() { return false; }
        /// <summary>
        /// A row is used when it is inside the array and holds a non-null value.
        /// </summary>
        public bool IsRowUsed(int row) { return row < values.Length && values[row] != null; }
        public bool IsEditable(int row, int column) { return true; }
        public object GetValue(int row, int column) { return values[row]; }
        public void SetValue(int row, int column, object value) { }
        public string GetNote(int row, int column) { return null; }
        public void SetNote(int row, int column, string value) { }
        public object GetTag(int row, int column) { return null; }
        public void SetTag(int row, int column, object value) { }
        public event FarPoint.Win.Spread.Model.SheetDataModelEventHandler Changed { add { } remove { } }
        /// <summary>
        /// Always reports no further column, whatever row is asked for.
        /// </summary>
        public int NextNonEmptyColumnInRow(int row, int column) { return -1; }
    }

    [Fact]
    public void AnAboveAverageFilterEndsOnAModelThatOnlyTellsUsedRows()
    {
        var sheet = NewSheet();
        // The values 2, 4, null and 9 average (2+4+9)/3 = 5 over the used rows, so only row 3,
        // holding 9, is above average.
        sheet.Models.Data = new UsedRowsModel(2, 4, null, 9);
        var item = new DynamicFilterItem(DynamicFilterType.AboveAverage);
        item.SheetView = sheet;
        // Runs on a pool thread with a 20-second wait, so a loop that never ends fails the test
        // instead of hanging it.
        var filtering = System.Threading.Tasks.Task.Run(() => item.Filter(0));
        Assert.True(filtering.Wait(System.TimeSpan.FromSeconds(20)));
        Assert.Equal(new[] { 3 }, filtering.Result);
    }

    [Fact]
    public void ClearingTheColumnFooterRowsLeavesTheSheetRows()
    {
        var sheet = NewSheet();
        sheet.ColumnFooter.RowCount = 2;
        sheet.ColumnFooter.Rows.Clear();
        // Removing the footer's two rows leaves the sheet's own 4 rows.
        Assert.Equal(4, sheet.RowCount);
        Assert.Equal(0, sheet.ColumnFooter.RowCount);
    }

    // An array formula of the column footer read from the sheet's XML is set over its cells when the formulas load.
    [Fact]
    public void AColumnFooterArrayFormulaLoadsFromXml()
    {
        var sheet = NewSheet();
        sheet.ColumnFooter.Visible = true;
        var stream = new System.IO.MemoryStream();
        Assert.True(sheet.Save(stream, false));
        // Turns the empty, self-closing ColumnFooter element into one holding the value 5 at row
        // 0, column 0 and the array formula A1*2 over row 0, columns 1 and 2.
        string xml = System.Text.RegularExpressions.Regex.Replace(System.Text.Encoding.UTF8.GetString(stream.ToArray()),
            "(<ColumnFooter class=\"FarPoint.Win.Spread.Model.SubDefaultSheetDataModel\"[^>]*?) ?/>",
            "$1><Cells><Cell row=\"0\" column=\"0\"><Data type=\"System.Int32\">5</Data></Cell>"
            + "<Cell row=\"0\" column=\"1\"><ArrayFormula row2=\"0\" column2=\"2\">A1*2</ArrayFormula></Cell></Cells></ColumnFooter>");

        var opened = new SheetView();
        Assert.True(opened.Open(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml))));
        Assert.Equal("=A1*2", opened.ColumnFooter.Cells[0, 1].FormulaArray);
        // A1 reads the footer's own cell holding 5, so the array's last cell at column 2 shows 5*2
        // = 10.
        Assert.Equal(10.0, System.Convert.ToDouble(opened.ColumnFooter.Cells[0, 2].Value));
    }

    [Fact]
    public void APasswordCellIsLeftOutOfACopyAfterASort()
    {
        var sheet = NewSheet();
        sheet.Columns[0].CellType = new FarPoint.Win.Spread.CellType.TextCellType { PasswordChar = '*' };
        sheet.SetText(0, 0, "secret");
        sheet.SetText(0, 1, "b");
        sheet.SetText(1, 1, "a");
        // Sorting on column 1 ascending moves the "a" row to row 0 and the "b" row, with the
        // password cell, to row 1.
        Assert.True(sheet.SortRows(1, true, false));

        sheet.ClipboardCopy(new FarPoint.Win.Spread.Model.CellRange(0, 0, 2, 2), ClipboardCopyOptions.All);
        // The copy is read back from the system clipboard as a CellInfoRange stored under its full
        // type name.
        var cells = (CellInfoRange)System.Windows.Forms.Clipboard.GetDataObject().GetData(typeof(CellInfoRange).FullName);
        Assert.Equal("b", cells[1, 1].Value);
        // The password cell, now at row 1, column 0, has no value in the copy, while its neighbour
        // "b" is copied.
        Assert.Null(cells[1, 0]?.Value);
    }

    [Fact]
    public void PreviousNonEmptyRowFromTheEndFindsTheLastRow()
    {
        var model = new FarPoint.Win.Spread.Model.DefaultSheetDataModel(4, 3);
        model.SetValue(1, 0, "a");
        model.SetValue(3, 0, "b");
        // Starting from -1 means from the end; the last non-empty row is 3, even though row 2 is
        // empty.
        Assert.Equal(3, model.PreviousNonEmptyRow(-1));
    }

    // Two cell objects taken for the same position are equal, so a set holds them once.
    [Fact]
    public void TwoCellObjectsForOnePositionCountOnceInASet()
    {
        var sheet = NewSheet();
        var cells = new System.Collections.Generic.HashSet<Cell>();
        cells.Add(sheet.Cells[1, 2]);
        // Each indexer call gives a new cell object; equality by position lets the set keep one
        // for (1,2), so the set ends with 2 entries.
        cells.Add(sheet.Cells[1, 2]);
        cells.Add(sheet.Cells[2, 1]);
        Assert.Equal(2, cells.Count);
        Assert.Contains(sheet.Cells[2, 1], cells);
    }

    [Fact]
    public void AnAscendingAutoSortStaysAscendingWhenTheFrozenRowSettingResorts()
    {
        var sheet = NewSheet();
        string[] names = { "pear", "apple", "fig", "kiwi" };
        for (int r = 0; r < names.Length; r++)
            sheet.SetText(r, 0, names[r]);

        // The ascending sort brings "apple" to row 0.
        sheet.AutoSortColumn(0, true, true);
        Assert.Equal("apple", sheet.GetText(0, 0));
        // The setter sorts the last auto-sorted column again, in the direction it was sorted.
        sheet.AutoSortFrozenRows = !sheet.AutoSortFrozenRows;
        Assert.Equal("apple", sheet.GetText(0, 0));
        Assert.Equal("pear", sheet.GetText(3, 0));
    }

    [Fact]
    public void ACellOfAnotherSheetStartsTheTagSearchAtTheTop()
    {
        var sheet = NewSheet();
        sheet.Cells[2, 1].Tag = "total";
        // The start cell belongs to another sheet, so the search starts at the top and finds the
        // tag at row 2, column 1.
        Cell found = sheet.GetCellFromTag(NewSheet().Cells[0, 0], "total");
        Assert.NotNull(found);
        Assert.Equal(2, found.Row.Index);
        Assert.Equal(1, found.Column.Index);
    }

    [Fact]
    public void AColumnHoldingAnArrayFormulaIsNotMovedAlone()
    {
        var sheet = NewSheet();
        sheet.SetValue(0, 1, 1);
        sheet.SetValue(1, 1, 2);
        // The array formula covers rows 0 and 1 of column 0 and reads column 1.
        sheet.Cells[0, 0, 1, 0].FormulaArray = "B1:B2*2";
        // Moving only column 0 would split the array from its range, so the move throws and the
        // formula stays where it was.
        Assert.Throws<System.InvalidOperationException>(() => sheet.MoveColumn(0, 2, true));
        Assert.Equal("B1:B2*2", sheet.Cells[0, 0].FormulaArray);
    }

    [Fact]
    public void ClearingCellsBoundToAViewOfATableWithoutDataSetEmptiesThem()
    {
        var table = new System.Data.DataTable();
        table.Columns.Add("Name", typeof(string));
        // Code does not allow DBNull, so it cannot be emptied to DBNull the way the other two
        // columns are.
        table.Columns.Add("Code", typeof(string)).AllowDBNull = false;
        table.Columns.Add("Note", typeof(string));
        table.Rows.Add("north", "N", "cold");
        var model = new FarPoint.Win.Spread.Model.DefaultSheetDataModel();
        model.DataSource = table.DefaultView;

        // Clears Name and Code of row 0, then the data of Note; Name and Note become DBNull, while
        // Code keeps "N".
        model.Clear(0, 0, 1, 2);
        model.ClearData(0, 2, 1, 1);

        Assert.Equal(System.DBNull.Value, table.Rows[0]["Name"]);
        Assert.Equal("N", table.Rows[0]["Code"]);
        Assert.Equal(System.DBNull.Value, table.Rows[0]["Note"]);
    }

    [Fact]
    public void ShowingAnAlreadyVisibleRowKeepsTheVisibleCount()
    {
        var axis = new FarPoint.Win.Spread.Model.DefaultSheetAxisModel(10, FarPoint.Win.Spread.Model.SheetAxisOrientation.Vertical);
        var counts = (FarPoint.Win.Spread.Model.IOptimizedSheetAxisModelSupport)axis;
        // All 10 rows start visible; showing an already visible row must not count it twice, and
        // hiding it gives 9.
        Assert.Equal(10, counts.GetVisibleCount(10));
        axis.SetVisible(2, true);
        Assert.Equal(10, counts.GetVisibleCount(10));
        axis.SetVisible(2, false);
        Assert.Equal(9, counts.GetVisibleCount(10));
    }

    /// <summary>
    /// Item type of the bound list; Lines holds a DataView, which GetChildDataModel is asked to
    /// open by property name.
    /// </summary>
    public class Order
    {
        public string Name { get; set; }
        public System.Data.DataView Lines { get; set; }
    }

    [Fact]
    public void AChildModelOfAListItemHoldingAViewCanBeTaken()
    {
        var table = new System.Data.DataTable();
        table.Columns.Add("Item");
        table.Rows.Add("a");
        var model = new FarPoint.Win.Spread.Model.DefaultSheetDataModel();
        model.DataSource = new System.Collections.Generic.List<Order> { new Order { Name = "o", Lines = table.DefaultView } };
        // Row 0 is the single Order, and its Lines view must yield a child model.
        Assert.NotNull(model.GetChildDataModel(0, "Lines"));
    }

    [Fact]
    public void ACopiedStyleKeepsItsCellPadding()
    {
        var style = new StyleInfo();
        style.CellPadding = new CellPadding(1, 2, 3, 4);
        // The copy constructor must carry the padding over; its Top is 2, and the copy must equal
        // the original.
        var copy = new StyleInfo(style);
        Assert.NotNull(copy.CellPadding);
        Assert.Equal(2, copy.CellPadding.Top);
        Assert.True(copy.Equals(style));
    }
}
