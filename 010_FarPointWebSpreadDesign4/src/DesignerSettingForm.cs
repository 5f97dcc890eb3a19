/*
 * Shows the settings object in a PropertyGrid that edits it live, so changes take effect as they
 * are made. Before the form is shown, the constructor records the value of each browsable,
 * writable property. When the form closes with any result but OK, those values are written back,
 * undoing the edits.
 */
namespace FarPoint.Web.Spread.Design4
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Edits the designer's settings in a property grid. Cancel puts back the values they had
    /// when the form opened.
    /// </summary>
    internal class DesignerSettingForm : Form
    {
        private readonly DesignerSettings _settings;
        private readonly Dictionary<PropertyDescriptor, object> _saved = new Dictionary<PropertyDescriptor, object>();

        public DesignerSettingForm(DesignerSettings settings)
        {
            _settings = settings;
            Text = "Designer Settings";
            FormBorderStyle = FormBorderStyle.Sizable;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 360);

            // The grid writes straight into the settings object, which is why Cancel has to
            // restore the saved values.
            PropertyGrid grid = new PropertyGrid
            {
                Name = "settingsGrid",
                Location = new Point(12, 12),
                Size = new Size(396, 300),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                ToolbarVisible = false,
                SelectedObject = settings
            };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(252, 324), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(333, 324), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            // Enter and Esc map to these buttons, and their DialogResult decides whether
            // OnFormClosed restores the settings.
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { grid, ok, cancel });

            // Only properties the grid shows are recorded, which matches what the user can edit.
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(settings, new System.Attribute[] { BrowsableAttribute.Yes }))
            {
                // Read-only properties are skipped because SetValue could not put them back.
                if (!property.IsReadOnly)
                {
                    _saved[property] = property.GetValue(settings);
                }
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Any result other than OK restores the settings, including closing the window from
            // its title bar.
            if (DialogResult != DialogResult.OK)
            {
                foreach (KeyValuePair<PropertyDescriptor, object> saved in _saved)
                {
                    saved.Key.SetValue(_settings, saved.Value);
                }
            }
            base.OnFormClosed(e);
        }
    }
}
