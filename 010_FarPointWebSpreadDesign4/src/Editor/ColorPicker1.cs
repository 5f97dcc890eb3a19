/*
 * Displays a color as a swatch beside its name and replaces it through a ColorDialog. The Color
 * setter and HasValue both redraw through ShowColor, but only a real change of Color raises
 * ColorChanged. Setting HasValue to false blanks the display without touching the stored color,
 * and picking a color in the dialog switches HasValue back on.
 */
namespace FarPoint.Web.Spread.Design4.Editor
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Shows a color as a swatch with its name and lets the user pick another through the color
    /// dialog. Without a value (several values selected, or none) the swatch is blank; picking a
    /// color gives it one. A change of the color is told through ColorChanged.
    /// </summary>
    internal class ColorPicker1 : UserControl
    {
        private readonly Panel _swatch = new Panel();
        private readonly Label _name = new Label();
        private readonly Button _button = new Button();
        private Color _color = Color.Empty;
        /// <summary>
        /// False means the picker stands for no single color; the stored color is kept but not
        /// shown.
        /// </summary>
        private bool _hasValue = true;

        public event EventHandler ColorChanged;

        public ColorPicker1()
        {
            _swatch.BorderStyle = BorderStyle.FixedSingle;
            _swatch.Location = new Point(2, 3);
            _swatch.Size = new Size(20, 16);
            _name.AutoSize = false;
            _name.TextAlign = ContentAlignment.MiddleLeft;
            _name.Location = new Point(26, 3);
            _name.Size = new Size(100, 16);
            _name.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            _button.Text = "...";
            _button.Size = new Size(26, 22);
            _button.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            _button.Click += new EventHandler(Button_Click);
            Controls.Add(_swatch);
            Controls.Add(_name);
            Controls.Add(_button);
            Size = new Size(160, 24);
            // Runs on each layout so the button stays at the right edge and the name label fills
            // the gap, never below zero width. At a width of 160 the button sits at 134, and the
            // name is 134 - 26 - 2 = 106 wide.
            Layout += delegate
            {
                _button.Location = new Point(ClientSize.Width - _button.Width, 0);
                _name.Width = Math.Max(_button.Left - _name.Left - 2, 0);
            };
            ShowColor();
        }

        [DefaultValue(typeof(Color), "")]
        public Color Color
        {
            get { return _color; }
            set
            {
                // Setting the same color does nothing: no redraw and no event.
                if (_color != value)
                {
                    _color = value;
                    ShowColor();
                    if (ColorChanged != null)
                    {
                        ColorChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Whether the picker shows a color at all.
        /// </summary>
        [DefaultValue(true)]
        public bool HasValue
        {
            get { return _hasValue; }
            set
            {
                _hasValue = value;
                ShowColor();
            }
        }

        private void ShowColor()
        {
            // An empty color, or no value, shows the system control color so the swatch looks
            // blank.
            _swatch.BackColor = _hasValue && !_color.IsEmpty ? _color : SystemColors.Control;
            // A named color shows its name, such as Red. A color built from numbers, such as RGB
            // 18, 52, 86, shows its HTML form "#123456".
            _name.Text = !_hasValue ? string.Empty : _color.IsEmpty ? "(none)" : _color.IsNamedColor ? _color.Name : ColorTranslator.ToHtml(_color);
        }

        private void Button_Click(object sender, EventArgs e)
        {
            using (ColorDialog dialog = new ColorDialog())
            {
                dialog.Color = _color;
                dialog.FullOpen = true;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Set before Color so that the redraw triggered by the setter already shows
                    // the picked color.
                    _hasValue = true;
                    Color = dialog.Color;
                    // Needed when the picked color equals the stored one. The setter then does
                    // nothing, but HasValue has just turned on and the display must catch up.
                    ShowColor();
                }
            }
        }
    }
}
