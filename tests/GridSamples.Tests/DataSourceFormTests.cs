using System.ComponentModel;
using Xunit;

public class DataSourceFormTests
{
    // 072: the form binding DataTables as sheet tables builds its grid from the form resources first;
    // the grid's licence check refuses there.
    [Fact]
    public void TheTableBindingFormStopsAtTheGridLicence()
    {
        Assert.Throws<LicenseException>(() => new WindowsFormsApp1.Form1());
    }
}
