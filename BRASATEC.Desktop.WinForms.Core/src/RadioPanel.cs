/*
 * Puts an option button in the header of a group panel and keeps the radio panels of one parent
 * exclusive. A click on the button sets Checked instead of letting the button toggle itself. When
 * the button becomes checked, each sibling RadioPanel of the same parent is cleared.
 * CheckedChanged is raised on every change, whether the panel was checked or cleared.
 */
namespace BRASATEC.Desktop.WinForms.Core
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// A group panel whose header is an option button: of the radio panels sharing a parent, one
    /// is checked, and checking one clears the others.
    /// </summary>
    public class RadioPanel : GroupPanel
    {
        private readonly RadioButton _button = new RadioButton();

        public event EventHandler CheckedChanged;

        public RadioPanel()
        {
            _button.AutoSize = true;
            _button.Location = new Point(4, 1);
            _button.BackColor = Color.Transparent;
            // With AutoCheck off the button never changes itself on a click; the Click handler
            // below sets Checked, and the CheckedChanged handler clears the other panels.
            _button.AutoCheck = false;
            _button.Click += (o, e) => Checked = true;
            _button.CheckedChanged += (o, e) =>
            {
                // Only a panel that has just been checked clears its siblings. Each cleared
                // sibling runs this handler too, but its Checked is false, so it stops here and
                // the loop does not recurse. A panel with no parent clears nothing.
                if (_button.Checked && Parent != null)
                {
                    foreach (RadioPanel other in Parent.Controls.OfType<RadioPanel>().Where(p => p != this))
                    {
                        other.Checked = false;
                    }
                }
                CheckedChanged?.Invoke(this, EventArgs.Empty);
            };
            Controls.Add(_button);
        }

        [DefaultValue(false)]
        public bool Checked
        {
            get { return _button.Checked; }
            set { _button.Checked = value; }
        }

        public override string Text
        {
            get { return base.Text; }
            set
            {
                // The title is kept on the panel as well as on the button, so Text reads back what
                // was set.
                base.Text = value;
                _button.Text = value;
            }
        }

        protected override int HeaderTextLeft => Width;
    }
}
