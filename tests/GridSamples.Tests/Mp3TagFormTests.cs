using System.ComponentModel;
using Xunit;

public class Mp3TagFormTests
{
    // 051: the file list with its tags is a grid on the main form.
    [Fact]
    public void TheTagFormStopsAtTheGridLicence()
    {
        Assert.Throws<LicenseException>(() => new FillMp3TagFrFname.FrmMain());
    }
}
