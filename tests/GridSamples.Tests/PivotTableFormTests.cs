using System.ComponentModel;
using Xunit;

public class PivotTableFormTests
{
    // 023: Main configures the application, then the form builds its grid before the pivot table.
    [Fact]
    public void ThePivotTableFormStopsAtTheGridLicence()
    {
        Assert.Throws<LicenseException>(() => new spreadsheet_pivot_tables.Form1());
    }
}
