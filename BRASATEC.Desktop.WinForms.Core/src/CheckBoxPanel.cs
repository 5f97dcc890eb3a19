namespace BRASATEC.Desktop.WinForms.Core
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A group panel whose header is a check box switching on what the panel holds.
    /// </summary>
    public class CheckBoxPanel : GroupPanel
    {
        private readonly CheckBox _box = new CheckBox();
        private bool _indentedHeader;

        public event EventHandler CheckedChanged;

        public CheckBoxPanel()
        {
            _box.AutoSize = true;
            _box.Location = new Point(4, 1);
            _box.BackColor = Color.Transparent;
            _box.CheckedChanged += (o, e) => CheckedChanged?.Invoke(this, EventArgs.Empty);
            Controls.Add(_box);
        }

        [DefaultValue(false)]
        public bool Checked
        {
            get { return _box.Checked; }
            set { _box.Checked = value; }
        }

        /// <summary>
        /// Moves the header check box in, to line up with indented content.
        /// </summary>
        [DefaultValue(false)]
        public bool IndentedHeader
        {
            get { return _indentedHeader; }
            set
            {
                _indentedHeader = value;
                _box.Left = value ? 20 : 4;
            }
        }

        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                _box.Text = value;
            }
        }

        protected override int HeaderTextLeft => Width;
    }
}
