namespace BRASATEC.Desktop.WinForms.Core
{
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// One page of a tab strip; Title is the text of its tab.
    /// </summary>
    public class TabStripItem : Panel
    {
        private string _title = string.Empty;

        [DefaultValue("")]
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value ?? string.Empty;
                Parent?.Invalidate();
            }
        }
    }
}
