/*
 * Runs TableStyleCommand's add and modify commands against a workbook's TableStyles, then walks
 * them back with Undo, newest first. The parts dictionary maps each table element to a format and
 * an int. After Modify, an element left out of the dictionary is no longer defined on the style.
 * The final bool decides here whether the style becomes DefaultTableStyle.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Spreadsheet.Commands;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>Table styles made and changed through the table style editor's commands.</summary>
    public class TableStyleCommandJobs
    {
        [Fact]
        public void StyleIsAddedRenamedAndPutBackByUndo()
        {
            var workbook = (Workbook)new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture).Workbooks.Add();
            var bold = StyleFormat.Empty;
            bold.Font.Bold = true;
            var parts = new Dictionary<TableStyleElementType, Tuple<StyleFormat, int>> { { TableStyleElementType.HeaderRow, Tuple.Create(bold, 1) } };
            var add = TableStyleCommand.Add(workbook, parts, "Mine", true);
            Assert.True(add.Execute().Success);
            Assert.True(((TableStyle)workbook.TableStyles["Mine"]).IsDefined(TableStyleElementType.HeaderRow));
            // With true as the last argument, the new style also becomes the workbook default.
            Assert.Equal("Mine", workbook.TableStyles.DefaultTableStyle);
            // A second style of that name is refused.
            Assert.False(TableStyleCommand.Add(workbook, parts, "mine", false).Execute().Success);

            // Renames "Mine" to "Renamed" and passes no parts, so the header row format is
            // dropped. With false, the default, which named this style, is cleared.
            var modify = TableStyleCommand.Modify(workbook, new Dictionary<TableStyleElementType, Tuple<StyleFormat, int>>(), "Mine", false, "Renamed");
            Assert.True(modify.Execute().Success);
            Assert.Null(workbook.TableStyles["Mine"]);
            Assert.False(((TableStyle)workbook.TableStyles["Renamed"]).IsDefined(TableStyleElementType.HeaderRow));
            Assert.Null(workbook.TableStyles.DefaultTableStyle);

            // Undo restores the name, the header part and the default together. Undoing the add
            // afterwards removes the style.
            modify.Undo();
            Assert.True(((TableStyle)workbook.TableStyles["Mine"]).IsDefined(TableStyleElementType.HeaderRow));
            Assert.Equal("Mine", workbook.TableStyles.DefaultTableStyle);
            add.Undo();
            Assert.Null(workbook.TableStyles["Mine"]);
        }
    }
}
