/*
 * Lets the user pick a VersionCheckOptions value from a drop-down list of every member of the
 * enumeration, each shown by its description, and exposes the pick as Option.
 */
namespace BRASATEC.Desktop.WinForms.Application
{
    using System.ComponentModel;
    using System.Windows.Forms;

    using BRASATEC.Desktop.Application.Abstractions;
    using BRASATEC.Desktop.WinForms.Core;
    using BRASATEC.Extensions.Core;

    /// <summary>
    /// Picks how often the program looks for a newer version.
    /// </summary>
    public class VersionUpdateOptionView : UserControl
    {
        private ComboBox _options = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };

        public VersionUpdateOptionView()
        {
            Controls.Add(_options);
            ComboBoxHelper<VersionCheckOptions>.CreateHelpers(ref _options, EnumerationExtensions.GetValues<VersionCheckOptions>());
            // The control is exactly as tall as its one combo box.
            Height = _options.Height;
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public VersionCheckOptions Option
        {
            // With nothing selected, SelectedValue is not a VersionCheckOptions, so Never is
            // returned.
            get { return _options.SelectedValue is VersionCheckOptions option ? option : VersionCheckOptions.Never; }
            set { _options.SelectedValue = value; }
        }
    }
}
