using System.ComponentModel;
using System.IO;
using Xunit;

public class BatchFormTests
{
    // 076: Main passes the root folder; the list of its .bat files is a grid, whose licence check refuses
    // before the folder is read.
    [Fact]
    public void TheBatchFormStopsAtTheGridLicence()
    {
        Assert.Throws<LicenseException>(() => new UsC_TBatch.frmMain(Path.GetTempPath()));
    }
}
