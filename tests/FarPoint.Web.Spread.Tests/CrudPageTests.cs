/*
 * Drives the 071 pages through Site against a fresh CrudDatabase whose address is put into the
 * pages' web.config, then reads the Employees table back with scalar queries to see what each
 * postback wrote. One test needs no database and checks only the page's HTML.
 */
using System;
using System.Data.SqlClient;
using Xunit;

namespace FarPoint.Web.Spread.Tests
{
    public class CrudPageTests
    {
        /// <summary>
        /// Each query gets a new parameter, because one SqlParameter cannot belong to two commands'
        /// collections.
        /// </summary>
        private static SqlParameter Id(int id) => new SqlParameter("@id", id);

        [Fact]
        public void Page071BindsEditsInsertsDeletesAndSavesRowsThroughAdoNet()
        {
            using (var db = new CrudDatabase())
            using (var site = new Site("071_SpreadASPCRUD", db.WebConfig))
            {
                const string page = "ADO_NET_Binding.aspx";
                string html = site.Get(page);
                Assert.Contains("Suzuki", html);

                // Row 1 of the grid holds EmployeeID 2, so posting column 1 of that row renames
                // that employee.
                site.PostBack(page, "RalraNo1", "Update", site.GridData("RalraNo1", 1, 1, 1, 1, "Yamada"));
                Assert.Equal("Yamada", db.Scalar("SELECT EmployeeName FROM Employees WHERE EmployeeID = @id", Id(2)));

                // Button2 posts with no grid data and leaves four employees; Button3 then leaves
                // three.
                site.PostBack(page, "Button2", "");
                Assert.Equal(4L, Convert.ToInt64(db.Scalar("SELECT COUNT(*) FROM Employees")));

                site.PostBack(page, "Button3", "");
                Assert.Equal(3L, Convert.ToInt64(db.Scalar("SELECT COUNT(*) FROM Employees")));

                // Button1's post carries an edit to row 2, the row of EmployeeID 3, which it saves
                // as age 51.
                site.PostBack(page, "Button1", "", site.GridData("RalraNo1", 2, 2, 2, 2, "51"));
                Assert.Equal(51L, Convert.ToInt64(db.Scalar("SELECT Age FROM Employees WHERE EmployeeID = @id", Id(3))));
            }
        }
    
        [Fact]
        public void Page071EditsARowInRowEditMode()
        {
            using (var db = new CrudDatabase())
            using (var site = new Site("071_SpreadASPCRUD", db.WebConfig))
            {
                const string page = "ADO_NET_Binding_Row_Edit.aspx";
                site.Get(page);

                // Edit,0 puts row 0 into row edit mode; the Update that follows writes the new
                // name to EmployeeID 1.
                site.PostBack(page, "RalraNo1", "Edit,0", site.GridData("RalraNo1", 0, 1));
                site.PostBack(page, "RalraNo1", "Update", site.GridData("RalraNo1", 0, 1, 0, 1, "Kato"));

                Assert.Equal("Kato", db.Scalar("SELECT EmployeeName FROM Employees WHERE EmployeeID = @id", Id(1)));
            }
        }

        [Fact]
        public void Page071SavesARangeOfTheGridToADataTable()
        {
            // No CrudDatabase is given here, because this page fills its grid without the
            // database.
            using (var site = new Site("071_SpreadASPCRUD"))
            {
                string html = site.Get("SaveToDataTable.aspx");

                // The 4x4 range holds row + column in each cell; the last row reads 3 4 5 6.
                Assert.Matches(">3</td><td[^>]*>4</td><td[^>]*>5</td><td[^>]*>6</td>", html);
            }
        }

        [Fact]
        public void Page071BindsEmployeesThroughSqlDataSourceAndDeletesTheActiveRow()
        {
            using (var db = new CrudDatabase())
            using (var site = new Site("071_SpreadASPCRUD", db.WebConfig))
            {
                const string page = "SpreadDataSource_Binding.aspx";
                string html = site.Get(page);

                Assert.Contains("Takahashi", html);
                Assert.Contains("Osaka", html);

                // A plain post keeps the grid's state, active cell included; the next post's active row is the one
                // deleted, by its EmployeeID key.
                site.PostBack(page, "", "", site.GridData("RalraNo1", 0, 1));
                // The active row 2 in this post is the row of EmployeeID 3, so that employee is
                // deleted and two are left.
                site.PostBack(page, "RalraNo1", "Delete", site.GridData("RalraNo1", 2, 1));
                Assert.Equal(0L, Convert.ToInt64(db.Scalar("SELECT COUNT(*) FROM Employees WHERE EmployeeID = @id", Id(3))));
                Assert.Equal(2L, Convert.ToInt64(db.Scalar("SELECT COUNT(*) FROM Employees")));
            }
        }
}
}
