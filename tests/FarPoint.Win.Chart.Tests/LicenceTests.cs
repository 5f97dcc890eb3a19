using System.ComponentModel;
using FarPoint.Win.Chart;
using Xunit;

public class LicenceTests
{
    [Fact]
    public void TheChartIsNotLicensed()
    {
        // At run time the provider grants only a licence key compiled into the application; there
        // is none, so the chart works unlicensed (and says so on its face).
        License license;
        Assert.False(LicenseManager.IsValid(typeof(RallaTec), new object(), out license));
        Assert.Null(license);
    }
}
