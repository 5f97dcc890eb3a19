using System;
using System.Data.SqlClient;
using Xunit;

namespace FarPoint.Web.Spread.Tests
{
    public class CrudPageTests
    {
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

                site.PostBack(page, "RalraNo1", "Update", site.GridData("RalraNo1", 1, 1, 1, 1, "Yamada"));
                Assert.Equal("Yamada", db.Scalar("SELECT EmployeeName FROM Employees WHERE EmployeeID = @id", Id(2)));

                site.PostBack(page, "Button2", "");
                Assert.Equal(4L, Convert.ToInt64(db.Scalar("SELECT COUNT(*) FROM Employees")));

                site.PostBack(page, "Button3", "");
                Assert.Equal(3L, Convert.ToInt64(db.Scalar("SELECT COUNT(*) FROM Employees")));

                site.PostBack(page, "Button1", "", site.GridData("RalraNo1", 2, 2, 2, 2, "51"));
                Assert.Equal(51L, Convert.ToInt64(db.Scalar("SELECT Age FROM Employees WHERE EmployeeID = @id", Id(3))));
            }
        }
    }
}
