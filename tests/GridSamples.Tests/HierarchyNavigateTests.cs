using System.ComponentModel;
using Xunit;

public class HierarchyNavigateTests
{
    // 050 and its VB twin 035: the form that binds the offices/people/cars/pets hierarchy holds the grid,
    // whose licence check refuses before any sheet is bound.
    [Fact]
    public void TheHierarchyFormsStopAtTheGridLicence()
    {
        Assert.Throws<LicenseException>(() => new SpreadCustomActionsSample.HierarchyNavigate());
        Assert.Throws<LicenseException>(() => new SpreadCustomActionsSampleVB.HierarchyNavigate1());
    }
}
