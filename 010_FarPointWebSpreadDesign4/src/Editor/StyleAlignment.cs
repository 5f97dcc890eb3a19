/*
 * Edits the horizontal and vertical alignment of the edited style through two combo boxes and a
 * 3×3 grid of preset buttons that are kept in step with each other. The host calls OnPreInit to
 * reset the controls, then OnCompareStyle once for each selected style to find the values they all
 * share, then OnInit to show those values and attach the combo handlers. StatusChanged copies a
 * checked preset into the combo boxes, or checks the preset that matches both combo values.
 * OnApply writes non-empty combo values back to Style.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Web.UI.WebControls;
using RadioButton = System.Windows.Forms.RadioButton;

namespace FarPoint.Web.Spread.Design4.Editor {
    [StyleEditor("Alignment", 1)]
    internal partial class StyleAlignment : StyleEditorControl {
        /// <summary>
        /// Holds the alignment shared by every style compared since OnPreInit. It becomes null once
        /// two compared styles disagree, and OnInit then leaves that combo box blank.
        /// </summary>
        private HorizontalAlign? _hAlign;
        private VerticalAlign? _vAlign;
        /// <summary>
        /// True until the first style is compared, so that the first style seeds the shared values
        /// instead of being compared against null.
        /// </summary>
        private bool _first;

        public StyleAlignment() {
            InitializeComponent();

            // The items are the enum names, so the selected text parses back through ParseEnum in
            // OnApply and StatusChanged.
            hAlignComboBox.Items.AddRange(Enum.GetNames(typeof(HorizontalAlign)));
            vAlignComboBox.Items.AddRange(Enum.GetNames(typeof(VerticalAlign)));
        }

        protected override bool OnPreInit() {
            // The combo handlers stay detached through the reset and the comparison pass and are
            // reattached in OnInit, so clearing the selection here does not run StatusChanged.
            hAlignComboBox.SelectedIndexChanged -= new EventHandler(StatusChanged);
            vAlignComboBox.SelectedIndexChanged -= new EventHandler(StatusChanged);

            _first = true;
            _hAlign = null;
            _vAlign = null;

            foreach (Control ctl in groupBox1.Controls) {
                RadioButton rb = ctl as RadioButton;
                if (rb != null) {
                    // The radio handler is removed only while unchecking, so the reset does not
                    // rewrite the combo boxes.
                    rb.CheckedChanged -= new EventHandler(StatusChanged);
                    rb.Checked = false;
                    rb.CheckedChanged += new EventHandler(StatusChanged);
                }
            }

            hAlignComboBox.SelectedIndex = -1;
            vAlignComboBox.SelectedIndex = -1;
            return true;
        }

        protected override bool OnCompareStyle(StyleWrapper style) {
            if (_first) {
                _first = false;
                _hAlign = style.HorizontalAlign;
                _vAlign = style.VerticalAlign;
            }
            else {
                if (_hAlign != style.HorizontalAlign) {
                    _hAlign = null;
                }
                if (_vAlign != style.VerticalAlign) {
                    _vAlign = null;
                }
            }

            // Returns true once both values are null. Nothing is shared at that point, so the
            // caller can stop comparing further styles.
            return (_hAlign == null && _vAlign == null) ? true : false;
        }

        protected override bool OnInit() {
            hAlignComboBox.SelectedIndexChanged += new EventHandler(StatusChanged);
            vAlignComboBox.SelectedIndexChanged += new EventHandler(StatusChanged);

            // Only a value that every compared style shared is shown.
            if (_hAlign != null) {
                hAlignComboBox.Text = Style.HorizontalAlign.ToString();
                hAlignComboBox.SelectedText = Style.HorizontalAlign.ToString();
            }

            if (_vAlign != null) {
                vAlignComboBox.Text = Style.VerticalAlign.ToString();
                vAlignComboBox.SelectedText = Style.VerticalAlign.ToString();
            }

            return true;
        }

        protected override bool OnApply() {
            // An empty combo box, such as one left blank after the styles disagreed, leaves that
            // property of Style unchanged.
            if (!string.IsNullOrEmpty(hAlignComboBox.Text)) {
                Style.HorizontalAlign = ParseEnum<HorizontalAlign>(hAlignComboBox.Text);
            }
            if (!string.IsNullOrEmpty(vAlignComboBox.Text)) {
                Style.VerticalAlign = ParseEnum<VerticalAlign>(vAlignComboBox.Text);
            }
            return base.OnApply();
        }

        private void StatusChanged(object sender, EventArgs e) {
            RadioButton rb = sender as RadioButton;
            // A checked preset maps its name to both values; for example, rbMiddleRight gives
            // Right and Middle. Unchecked buttons are ignored.
            if (rb != null && rb.Checked) {
                HorizontalAlign hAlign = HorizontalAlign.NotSet;
                if (rb.Name.Contains("Left")) {
                    hAlign = HorizontalAlign.Left;
                }
                else if (rb.Name.Contains("Center")) {
                    hAlign = HorizontalAlign.Center;
                }
                else if (rb.Name.Contains("Right")) {
                    hAlign = HorizontalAlign.Right;
                }

                VerticalAlign vAlign = VerticalAlign.NotSet;
                if (rb.Name.Contains("Top")) {
                    vAlign = VerticalAlign.Top;
                }
                else if (rb.Name.Contains("Middle")) {
                    vAlign = VerticalAlign.Middle;
                }
                else if (rb.Name.Contains("Bottom")) {
                    vAlign = VerticalAlign.Bottom;
                }

                // The handler is detached so that writing the combo text does not re-enter this
                // method through the combo branch below.
                hAlignComboBox.SelectedIndexChanged -= new EventHandler(StatusChanged);
                hAlignComboBox.Text = hAlign.ToString();
                hAlignComboBox.SelectedText = hAlign.ToString();
                hAlignComboBox.SelectedIndexChanged += new EventHandler(StatusChanged);

                vAlignComboBox.SelectedIndexChanged -= new EventHandler(StatusChanged);
                vAlignComboBox.Text = vAlign.ToString();
                vAlignComboBox.SelectedText = vAlign.ToString();
                vAlignComboBox.SelectedIndexChanged += new EventHandler(StatusChanged);
            }
            
            ComboBox cb = sender as ComboBox;
            // This branch runs only for a combo box sender when both boxes have text. It looks for
            // the preset named "rb" plus the vertical name plus the horizontal name, so Top and
            // Center find rbTopCenter.
            if (cb != null && !string.IsNullOrEmpty(hAlignComboBox.Text) && !string.IsNullOrEmpty(vAlignComboBox.Text)) {
                // Enum.Parse throws ArgumentException for text that is not an enum name. That case
                // is caught, and the presets are left as they are.
                try {
                    var hAlign = ParseEnum<HorizontalAlign>(hAlignComboBox.Text);
                    var vAlign = ParseEnum<VerticalAlign>(vAlignComboBox.Text);
                    var name = "rb";
                    name += vAlign.ToString();
                    name += hAlign.ToString();
                    var controls = groupBox1.Controls.Find(name, false);
                    if (controls != null && controls.Length > 0) {
                        rb = controls[0] as RadioButton;
                        if (rb != null) {
                            rb.CheckedChanged -= new EventHandler(StatusChanged);
                            rb.Checked = true;
                            rb.CheckedChanged += new EventHandler(StatusChanged);
                        }
                    }
                    else {
                        // Pairs with no preset, such as NotSet or Justify, uncheck every button.
                        // These unchecks fire this handler again, but the radio branch ignores
                        // unchecked buttons and the combo branch needs a ComboBox sender.
                        foreach (Control ctl in groupBox1.Controls) {
                            RadioButton rb2 = ctl as RadioButton;
                            if (rb2 != null) {
                                rb2.Checked = false;
                            }
                        }
                    }
                }
                catch (ArgumentException ) {
                }
            }
        }

        private static T ParseEnum<T>(string value) {
            // Enum.Parse here is case-sensitive and throws ArgumentException on an unknown name.
            return (T)Enum.Parse(typeof(T), value);
        }
    }
}
