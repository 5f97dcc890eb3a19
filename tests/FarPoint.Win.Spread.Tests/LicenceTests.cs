using System.ComponentModel;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using Xunit;

public class LicenceTests
{
    // Run under xvfb-run -a: the form is shown before the grid is put on it.
    [Fact]
    public void FormHostingTheGridIsRefusedWithoutLicence()
    {
        using (var form = new Form())
        {
            form.Show();
            Assert.Throws<LicenseException>(() => form.Controls.Add(new RalraNo()));
            Assert.Empty(form.Controls);
        }
    }
}
