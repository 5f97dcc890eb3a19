using System.ComponentModel;
using Xunit;

public class DateControlFormTests
{
    // 021: the date control is a grid of one date cell, so the form stops at the grid's licence check.
    [Fact]
    public void TheDateFormStopsAtTheGridLicence()
    {
        Assert.Throws<LicenseException>(() => new DateContolPoc.Form1());
    }
}
