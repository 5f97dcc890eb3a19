namespace BRASATEC.Desktop.WinForms.Application
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Where a kind of window (by type name) was last shown.
    /// </summary>
    public class FormState
    {
        public string FormName { get; set; }

        public Rectangle Bounds { get; set; }

        public FormWindowState WindowState { get; set; }
    }
}
