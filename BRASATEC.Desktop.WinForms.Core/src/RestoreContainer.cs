namespace BRASATEC.Desktop.WinForms.Core
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A split container whose splitter bar carries a "Restore defaults" link; clicking it raises
    /// RestoreClicked for the content to reset itself.
    /// </summary>
    public class RestoreContainer : SplitContainer
    {
        private readonly LinkLabel _link = new LinkLabel { Text = "Restore defaults", AutoSize = true };

        public event EventHandler RestoreClicked;

        public RestoreContainer()
        {
            Orientation = Orientation.Horizontal;
            FixedPanel = FixedPanel.Panel2;
            _link.LinkClicked += (o, e) => RestoreClicked?.Invoke(this, EventArgs.Empty);
            _link.Location = new Point(4, 4);
            Panel2.Controls.Add(_link);
        }
    }
}
