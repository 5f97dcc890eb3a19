/*
 * Fills the sheet with a small sales list, wraps it in a table, and summarizes it in a pivot table
 * placed beside it. The constructor writes the data, builds a pivot cache from the table, creates
 * the pivot from that cache, then assigns fields and a style. When the form becomes visible, the
 * Shown handler opens the fields dialog for the same pivot, which the constructor stored in a
 * field.
 */
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.PivotTables;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Spread.Dialogs;

namespace spreadsheet_pivot_tables
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Set in the constructor and read by the Shown handler, so it must be assigned before the
        /// form is shown.
        /// </summary>
        private IPivotTable _pivotTable;
        private Form _pivotFieldsDialog;

        public Form1()
        {
            InitializeComponent();

            // Populate sample spreadsheet data.
            IWorkbook workbook = ralraNo1.AsWorkbook();
            IWorksheet worksheet = workbook.ActiveSheet;

            // The array is written from A1, and its first row becomes the header whose texts later
            // serve as pivot field names.
            worksheet.SetValue(0, 0, new object[,]
            {
                { "OrderDate", "Region", "City", "Category", "Product", "Quantity"},
                { "2025-07-01", "East", "Jersey", "Breads", "Bakery", 1120 },
                { "2025-07-01", "East", "Jersey", "Breads", "Cookie", 563 },
                { "2025-07-02", "East", "Washington, DC", "Breads", "Bakery", 1281 },
                { "2025-07-02", "East", "Washington, DC", "Breads", "Cookie", 546 },
                { "2025-07-01", "East", "Jersey", "Beverages", "Coffee", 326 },
                { "2025-07-02", "East", "Washington, DC", "Beverages", "Coffee", 205 },
                { "2025-07-02", "East", "Washington, DC", "Beverages", "Juice", 186 },
                { "2025-07-01", "West", "San Francisco", "Breads", "Bakery", 1262 },
                { "2025-07-01", "West", "San Francisco", "Breads", "Cookie", 349 },
                { "2025-07-01", "West", "Seattle", "Breads", "Bakery", 524 },
                { "2025-07-01", "West", "Seattle", "Breads", "Cookie", 196 },
                { "2025-07-01", "West", "San Francisco", "Beverages", "Coffee", 363 },
                { "2025-07-01", "West", "Seattle", "Beverages", "Coffee", 100 },
                { "2025-07-02", "East", "Jersey", "Beverages", "Juice", 120 },
                { "2025-07-02", "West", "San Francisco", "Breads", "Bakery", 350 },
                { "2025-07-02", "West", "Seattle", "Beverages", "Tea", 180 },
                { "2025-07-02", "East", "Jersey", "Breads", "Cookie", 75 },
                { "2025-07-03", "West", "San Francisco", "Beverages", "Juice", 210 },
                { "2025-07-03", "East", "Boston", "Breads", "Bakery", 420 }
            });

            // Arguments 0, 0, 20, 6 cover A1:F20, which is the header plus 19 records across six
            // columns. Rows added to the array without widening this range stay out of the pivot.
            ITable table = worksheet.Tables.Add(0, 0, 20, 6);
            IPivotCache cache = workbook.PivotCaches.Create(table);
            // Starting at I1 leaves columns G and H empty between the source data and the pivot.
            _pivotTable = cache.CreatePivotTable(worksheet.Cells["I1"]);

            // Assign row, column, filter, and value fields.
            IPivotFields fields = _pivotTable.PivotFields;
            // Fields are looked up by header text, so renaming a header breaks these lookups. Each
            // cell sums matching quantities: East, Jersey, Breads, Cookie gets 563 + 75 = 638.
            _pivotTable.AddDataField(fields["Quantity"], "Sum of quantity", ConsolidationFunction.Sum);
            fields["Region"].Orientation = PivotFieldOrientation.Row;
            // Added after Region, so each region's cities nest under it.
            fields["City"].Orientation = PivotFieldOrientation.Row;
            fields["Category"].Orientation = PivotFieldOrientation.Column;
            fields["Product"].Orientation = PivotFieldOrientation.Column;
            // As a page field, OrderDate filters the whole pivot instead of splitting it into rows
            // or columns.
            fields["OrderDate"].Orientation = PivotFieldOrientation.Page;

            ITableStyle tableStyle = ralraNo1.AsWorkbook().TableStyles[BuiltInPivotStyles.PivotStyleLight18];
            _pivotTable.TableStyle = tableStyle;

            // Show the "PivotTable Fields" dialog after the form is done showing.
            this.Shown += Form1_Shown;
        }

        private void Form1_Shown(object sender, EventArgs e)
        {
            // Show the dialog after the form is done showing.
            _pivotFieldsDialog = BuiltInDialogs.PivotTableFields(ralraNo1, _pivotTable);
            // Passing this makes the form the owner, and Show opens the dialog modeless, so the
            // sheet stays usable.
            _pivotFieldsDialog.Show(this);
        }
    }
}
