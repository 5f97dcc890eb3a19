/*
 * Shows a topmost popup window whose grid fills the form. Initialize must be called after
 * construction to fill it by copying another report grid's data.
 */
namespace BRASATEC.Desktop.WinForms.Mbc.Counts
{
    using Desktop.Data.Mbc.Counts;
    using ReportGrid.FarPoint;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;

    [ExcludeFromCodeCoverage]
    public partial class CountsReportPopupForm : Form
    {

        public CountsReportPopupForm()
        {
            InitializeComponent();
        }

        public void Initialize(ReportGrid grid)
        {
            gridReport.DuplicateData(grid);
        }
    }
}
