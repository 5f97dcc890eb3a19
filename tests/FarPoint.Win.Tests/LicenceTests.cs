using System.ComponentModel;
using GrapeCity.Common;
using GrapeCity.Licenses;
using Xunit;

public class LicenceTests
{
    [LicenseProvider(typeof(SpreadLicenseProvider))]
    private sealed class GridPart
    {
    }

    [LicenseProvider(typeof(RallaTecLicenseProvider))]
    private sealed class ChartPart
    {
    }

    [Fact]
    public void TheLicenceProvidersRefuse()
    {
        Assert.Throws<LicenseException>(() => LicenseManager.Validate(typeof(GridPart)));
        Assert.False(LicenseManager.IsValid(typeof(GridPart)));
        Assert.Equal(ActivationState.NoLicense, GcLicenseManager<SpreadProduct>.RunTimeLicense.State);
        Assert.Equal(ActivationState.NoLicense, GcLicenseManager<SpreadProduct>.DesignTimeLicense.State);

        // The chart provider finds no licence either; its refusal message is read from the
        // licence resources, which are not embedded, so the refusal surfaces as that lookup failing.
        Assert.ThrowsAny<System.Exception>(() => LicenseManager.Validate(typeof(ChartPart)));
    }
}
