/*
 * Provides the font page of a style editor: it merges the font name, size, fore color and five
 * decoration flags of one or more styles, shows them in controls, previews them as rendered HTML
 * and writes edits back. OnPreInit detaches handlers and resets the merged fields, OnCompareStyle
 * folds each style it receives into those fields, OnInit loads them into the controls and
 * reattaches handlers, and OnApply writes back only resolved values. A null field means the
 * compared styles disagree, shown as an indeterminate check box, a cleared size, no color or a
 * placeholder font name. The font list is owner-drawn, each entry in its own face, with fonts
 * cached per family.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Web.UI;
using System.Web.UI.WebControls;
using CheckBox = System.Windows.Forms.CheckBox;
using Label = System.Windows.Forms.Label;
using Panel = System.Windows.Forms.Panel;
using BorderStyle = System.Windows.Forms.BorderStyle;
using Image = System.Drawing.Image;

namespace FarPoint.Web.Spread.Design4.Editor {
    [StyleEditorAttribute("Font", 2)]
    internal class StyleFont : StyleEditorControl {

        /// <summary>
        /// True until a style has been compared; the first style seeds every merged field, and
        /// later ones can only clear them.
        /// </summary>
        private bool _first;
        private string _fontName;
        /// <summary>
        /// Each nullable field holds the value shared by all compared styles, or null once any two
        /// disagree.
        /// </summary>
        private bool? _bold;
        private bool? _italic;
        private bool? _underline;
        private bool? _strikeout;
        private bool? _overline;
        private Color? _color;
        /// <summary>
        /// Size is kept as its FontUnit text, so sizes match only when their strings match.
        /// </summary>
        private string _size;

        private IContainer components;
        private DoubleBufferedComboBox comboBoxFont;
        private UnitEditor unitEditor1;
        private ColorPicker1 colorPicker1;
        private Label label1;
        private Label label2;
        private Label label3;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private CheckBox checkBoxItalic;
        private CheckBox checkBoxBold;
        private CheckBox checkBoxStrikeout;
        private CheckBox checkBoxOverline;
        private CheckBox checkBoxUnderline;
        private Panel panel1;
        private FpWebBrowser fpWebBrowser1;

        // cache symbol fonts.
        private readonly Dictionary<string, bool> _symbolFonts = new Dictionary<string, bool>();
        /// <summary>
        /// Keyed by localized family name; the sorted order becomes the combo list order, and
        /// DrawItem looks the family up by item text.
        /// </summary>
        private readonly SortedDictionary<string, FontFamily> _fontFamilies = new SortedDictionary<string, FontFamily>();
        /// <summary>
        /// Fonts built for drawing list entries, keyed by family name; an entry may be null, and
        /// Dispose releases the rest.
        /// </summary>
        private readonly Dictionary<string, Font> _fontCache = new Dictionary<string, Font>();
		/// <summary>
		/// Selected index seen by the previous DrawItem call, or -1; the row at this index gets its
		/// background repainted on the next draw.
		/// </summary>
		private int _lastSelectedIndex = -1;

        public StyleFont() {
            InitializeComponent();
            if (_fontFamilies.Count == 0) {
                // Enumerates the installed families and fills the combo with their names in sorted
                // order.
                InstalledFontCollection fontCollection = new InstalledFontCollection();
                FontFamily[] fontFamilies = fontCollection.Families;
                foreach (FontFamily fontFamily in fontFamilies)
                {
                    // Two families may share a localized name (fontconfig lists some twice); the list shows it once.
                    _fontFamilies[fontFamily.GetName(System.Globalization.CultureInfo.CurrentCulture.LCID)] = fontFamily;
                }

                List<string> fontList = new List<string>(_fontFamilies.Keys);
                comboBoxFont.Items.AddRange(fontList.ToArray());
            }
        }

        internal Style Current {
            get {
                // Any unresolved value (no size, no color, or a check box still indeterminate)
                // yields null, which UpdatePreview shows as a blank page.
                if (unitEditor1.Value.Value == null || !colorPicker1.HasValue || 
                    checkBoxBold.CheckState == CheckState.Indeterminate ||
                    checkBoxItalic.CheckState == CheckState.Indeterminate ||
                    checkBoxUnderline.CheckState == CheckState.Indeterminate ||
                    checkBoxStrikeout.CheckState == CheckState.Indeterminate ||
                    checkBoxOverline.CheckState == CheckState.Indeterminate) {
                    return null;
                }
                
                Style style = new Style();
                // No selection, for example after the edit text was cleared, becomes an empty
                // name.
                style.Font.Name = ((string)comboBoxFont.SelectedItem) ?? string.Empty;
                try {
                    // Parsing the editor text can throw; the fallback "medium" matches the
                    // editor's FallbackValue.
                    style.Font.Size = new FontUnit(unitEditor1.Value.Value);
                }
                catch {
                    style.Font.Size = new FontUnit("medium");
                }
                style.ForeColor = colorPicker1.Color;
                style.Font.Bold = checkBoxBold.Checked;
                style.Font.Italic = checkBoxItalic.Checked;
                style.Font.Underline = checkBoxUnderline.Checked;
                style.Font.Strikeout = checkBoxStrikeout.Checked;
                style.Font.Overline = checkBoxOverline.Checked;
                return style;
            }
        }

        protected override bool OnPreInit() {
            // Handlers come off first so clearing the combo below cannot run StatusChanged and
            // overwrite _fontName.
            unitEditor1.ValueChanged -= new EventHandler(StatusChanged);
            colorPicker1.ColorChanged -= new EventHandler(StatusChanged);
            comboBoxFont.DrawItem -= new DrawItemEventHandler(comboBoxFont_DrawItem);
            comboBoxFont.MeasureItem -= new MeasureItemEventHandler(comboBoxFont_MeasureItem);
            comboBoxFont.SelectedIndexChanged -= new EventHandler(StatusChanged);
            comboBoxFont.TextUpdate -= new EventHandler(comboBoxFont_TextUpdate);

            _first = true;
			_lastSelectedIndex = -1;
            _fontName = null;
            _bold = _italic = _underline = _strikeout = _overline = null;
            _color = null;
            _size = null;

            comboBoxFont.Text = null;
            comboBoxFont.SelectedItem = null;

            return true;
        }

        /// <summary>
        /// First call copies every property; later calls null any field that differs. Example:
        /// Arial bold then Arial regular leaves _fontName "Arial" and sets _bold to null. A nulled
        /// field stays null, since null never equals a value. Always returns false.
        /// </summary>
        protected override bool OnCompareStyle(StyleWrapper style) {
            if (_first) {
                _first = false;
                _fontName = style.Font.Name;
                _size = style.Font.Size.ToString();
                _bold = style.Font.Bold;
                _italic = style.Font.Italic;
                _underline = style.Font.Underline;
                _strikeout = style.Font.Strikeout;
                _overline = style.Font.Overline;
                _color = style.ForeColor;
            }
            else {
                if (_fontName != style.Font.Name) {
                    _fontName = null;
                }

                // Sizes are compared as text, so only identical FontUnit strings count as equal.
                if (_size != style.Font.Size.ToString()) {
                    _size = null;
                }

                if (_bold != style.Font.Bold) {
                    _bold = null;
                }

                if (_italic != style.Font.Italic) {
                    _italic = null;
                }

                if (_underline != style.Font.Underline) {
                    _underline = null;
                }

                if (_strikeout != style.Font.Strikeout) {
                    _strikeout = null;
                }

                if (_overline != style.Font.Overline) {
                    _overline = null;
                }

                if (_color != style.ForeColor) {
                    _color = null;
                }
            }

            return false;
        }

        /// <summary>
        /// Controls are filled before handlers are attached, so these assignments do not trigger
        /// StatusChanged; the preview is then rendered once.
        /// </summary>
        protected override bool OnInit() {
            if (_fontName == null) {
                // Conflicting names show a placeholder with no selection; OnApply then leaves the
                // existing name untouched.
                comboBoxFont.Text = "(conflict)";
                comboBoxFont.SelectedIndex = -1;
            }
            else {
                comboBoxFont.SelectedItem = _fontName;
            }
            // A null size clears the editor, which makes Current null until the user enters a
            // size.
            unitEditor1.Value.Value = _size ?? null;
            // A conflicting color clears HasValue, so OnApply skips the fore color.
            colorPicker1.HasValue = _color.HasValue;
            colorPicker1.Color = _color ?? Color.Empty;

            SetCheckBox(checkBoxBold, _bold);
            SetCheckBox(checkBoxItalic, _italic);
            SetCheckBox(checkBoxUnderline, _underline);
            SetCheckBox(checkBoxStrikeout, _strikeout);
            SetCheckBox(checkBoxOverline, _overline);
            comboBoxFont.TextUpdate += new EventHandler(comboBoxFont_TextUpdate);
            comboBoxFont.SelectedIndexChanged += new EventHandler(StatusChanged);
            comboBoxFont.MeasureItem += new MeasureItemEventHandler(comboBoxFont_MeasureItem);
            comboBoxFont.DrawItem += new DrawItemEventHandler(comboBoxFont_DrawItem);
            colorPicker1.ColorChanged += new EventHandler(StatusChanged);
            unitEditor1.ValueChanged += new EventHandler(StatusChanged);
            UpdatePreview();
            return true;
        }

        /// <summary>
        /// Builds the result on a scratch copy of the current font, so properties whose controls
        /// are still unresolved keep their existing values, then assigns the whole font back.
        /// </summary>
        protected override bool OnApply() {
            // these missing properties are lost when we overwrite this.
            Style style = new Style();
            style.Font.CopyFrom(this.Style.Font);

            if (colorPicker1.HasValue) {
                // Fore color is written straight to the target style, not to the scratch copy.
                this.Style.ForeColor = colorPicker1.Color;
            }
            
            if (_fontName != null) {
                // Null means conflict and the name is kept. With no selection, _fontName is used
                // instead; after TextUpdate set it to "", the name written is empty.
                style.Font.Name = ((string)comboBoxFont.SelectedItem) ?? _fontName;
            }
            
            // Unlike Current, there is no fallback here if the size text cannot be parsed.
            if (unitEditor1.Value.Value != null) {
                style.Font.Size = new FontUnit(unitEditor1.Value.Value);
            }
            
            if (checkBoxBold.CheckState != CheckState.Indeterminate) {
                style.Font.Bold = checkBoxBold.Checked;
            }
            
            if (checkBoxItalic.CheckState != CheckState.Indeterminate) {
                style.Font.Italic = checkBoxItalic.Checked;
            }
            
            if (checkBoxUnderline.CheckState != CheckState.Indeterminate) {
                style.Font.Underline = checkBoxUnderline.Checked;
            }
            
            if (checkBoxStrikeout.CheckState != CheckState.Indeterminate) {
                style.Font.Strikeout = checkBoxStrikeout.Checked;
            }
            
            if (checkBoxOverline.CheckState != CheckState.Indeterminate) {
                style.Font.Overline = checkBoxOverline.Checked;
            }

            this.Style.Font = style.Font;
            return true;
        }

        /// <summary>
        /// Shared handler for every editing control. Re-reading the selection lets a pick after a
        /// conflict make the name applicable; no selection sets _fontName back to null.
        /// </summary>
        private void StatusChanged(object sender, EventArgs e) {
            _fontName = (string)comboBoxFont.SelectedItem;
            UpdatePreview();
        }

        /// <summary>
        /// Renders Current as a one-cell HTML table with fixed sample text in the chosen font and
        /// color, then loads it into the browser control.
        /// </summary>
        private void UpdatePreview() {
            Style s = Current;
            if (s == null) {
                fpWebBrowser1.DocumentText = "";
            }
            else {
                Table table = new Table();
                table.Width = Unit.Percentage(100);
                table.Height = Unit.Percentage(100);
                table.Style.Add(HtmlTextWriterStyle.TextAlign, "center");
                table.Style.Add(HtmlTextWriterStyle.Overflow, "hidden");
                table.Style.Add(HtmlTextWriterStyle.Padding, "0px");
                // Fixed layout with hidden overflow keeps a large sample clipped to the preview
                // area instead of stretching the table.
                table.Style.Add("table-layout", "fixed");

                TableRow row = new TableRow();
                table.Rows.Add(row);

                TableCell cell = new TableCell();
                cell.Text = "FarPoint Spread";
                row.Cells.Add(cell);
                cell.VerticalAlign = VerticalAlign.Middle;
                cell.HorizontalAlign = HorizontalAlign.Center;
                cell.ForeColor = s.ForeColor;
                cell.Font.CopyFrom(s.Font);

                table.Rows.Add(new TableRow());
                cell.Style.Add(HtmlTextWriterStyle.Cursor, "default");

                // The web control markup is rendered to a string and wrapped in a minimal page
                // with zero margin.
                StringWriter tw = new StringWriter();
                table.RenderControl(new HtmlTextWriter(tw));
                string content = "<html><body style=\"margin:0px\">" + tw + "</body></html>";
                fpWebBrowser1.DocumentText = content;
            }
        }

        /// <summary>
        /// A null value makes the box three-state and indeterminate. A known value makes it
        /// two-state, so the user cannot cycle back to indeterminate. StatusChanged is attached
        /// afterward, so setting the state here does not refresh the preview.
        /// </summary>
        private void SetCheckBox(CheckBox cb, bool? value) {
            cb.ThreeState = value == null;
            if (value == null)
                cb.CheckState = CheckState.Indeterminate;
            else
                cb.Checked = (bool)value;
            cb.CheckStateChanged += new EventHandler(StatusChanged);
        }


        private void comboBoxFont_MeasureItem(object sender, MeasureItemEventArgs e) {
            // Every entry gets the same 28-pixel row, enough for the 11-point sample text.
            e.ItemHeight = 28;
        }

        /// <summary>
        /// Entries in the list are drawn in their own family, while the edit portion uses the
        /// default font. Fonts are made lazily in the first available style (regular, bold, italic,
        /// then bold italic) at 11 points and cached by name. Any failure while drawing is
        /// swallowed and the entry is skipped.
        /// </summary>
        private void comboBoxFont_DrawItem(object sender, DrawItemEventArgs e) {
            if (e.Index == -1) {
                return;
            }

            string text = (string)this.comboBoxFont.Items[e.Index];
            FontFamily fontFamily = _fontFamilies[text];

            Font font = e.Font;

            try {
                Font font2;
                bool isSymbol;
                LOGFONT lf;

                if (e.State != DrawItemState.ComboBoxEdit) {
                    isSymbol = false;

                    // try to find font cache
                    _symbolFonts.TryGetValue(text, out isSymbol);
                    // Families already cached, or known to be symbol fonts, skip creation.
                    if (_fontCache.TryGetValue(text, out font2) == false && !isSymbol) {
                        try {
                            if (fontFamily.IsStyleAvailable(FontStyle.Regular)) {
                                font2 = new Font(fontFamily, 11, FontStyle.Regular);
                            }
                            else if (fontFamily.IsStyleAvailable(FontStyle.Bold)) {
                                font2 = new Font(fontFamily, 11, FontStyle.Bold);
                            }
                            else if (fontFamily.IsStyleAvailable(FontStyle.Italic)) {
                                font2 = new Font(fontFamily, 11, FontStyle.Italic);
                            }
                            else if (fontFamily.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic)) {
                                font2 = new Font(fontFamily, 11, FontStyle.Bold | FontStyle.Italic);
                            }
                            _fontCache[text] = font2;

                            lf = new LOGFONT();
                            font2.ToLogFont((object)lf);
                            // A character set of 2 marks the family as symbol; it is remembered,
                            // and such entries are drawn in the default font so the name stays
                            // readable.
                            if (lf.lfCharSet == 2) {
                                _symbolFonts[text] = isSymbol = true;
                            }
                        }
                        catch {
                            // manually cached font might be defunct.
                        }
                    }

                    if (font2 != null && !isSymbol) {
                        font = font2;
                    }
                }

                // Paints the background for the selected row and for the row at the previous
                // index, then records the current selection for the next call.
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected || e.Index == _lastSelectedIndex) {
                    e.DrawBackground();
                }
				_lastSelectedIndex = comboBoxFont.SelectedIndex;

                SizeF sizef = e.Graphics.MeasureString(text, font);
                using (Brush brush = new SolidBrush(e.ForeColor)) {
                    // Text is centered vertically: top plus (row height minus text height) / 2.
                    // For example, a 28-pixel row with 17-pixel text starts 5.5 pixels down.
                    // NoWrap keeps long names on one line.
                    e.Graphics.DrawString(text, font, brush, e.Bounds.Left, e.Bounds.Top + (e.Bounds.Height - sizef.Height) / 2, new StringFormat(StringFormatFlags.NoWrap));
                }
            }
            catch {
                // might be defuncted cached font - just ignore drawing it.
            }
        }

        /// <summary>
        /// Clearing the text drops the selection, which runs StatusChanged and sets _fontName to
        /// null; the later assignment to "" must come after it, so OnApply writes an empty name
        /// instead of treating it as a conflict.
        /// </summary>
        private void comboBoxFont_TextUpdate(object sender, EventArgs e) {
            if (string.IsNullOrEmpty(comboBoxFont.Text)) {
                comboBoxFont.SelectedIndex = -1;
                _fontName = "";
            }
        }

        /// <summary>
        /// Cached fonts are created by this control, so they are disposed here along with the
        /// designer components.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
                foreach (Font font in _fontCache.Values) {
                    if (font != null) {
                        font.Dispose();
                    }
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// OwnerDrawVariable on the combo is what makes MeasureItem and DrawItem run. The Simple
        /// style keeps the list always open. The size editor offers the named CSS sizes and falls
        /// back to "medium".
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(StyleFont));
            this.comboBoxFont = new DoubleBufferedComboBox();
            this.unitEditor1 = new UnitEditor();
            this.colorPicker1 = new ColorPicker1();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.groupBox1 = new GroupBox();
            this.panel1 = new Panel();
            this.fpWebBrowser1 = new FpWebBrowser();
            this.groupBox2 = new GroupBox();
            this.checkBoxItalic = new CheckBox();
            this.checkBoxBold = new CheckBox();
            this.checkBoxStrikeout = new CheckBox();
            this.checkBoxOverline = new CheckBox();
            this.checkBoxUnderline = new CheckBox();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBoxFont
            // 
            this.comboBoxFont.DoubleBuffered = true;
            this.comboBoxFont.DrawMode = DrawMode.OwnerDrawVariable;
            this.comboBoxFont.DropDownHeight = 300;
            this.comboBoxFont.DropDownStyle = ComboBoxStyle.Simple;
            this.comboBoxFont.IntegralHeight = false;
            this.comboBoxFont.Location = new Point(14, 29);
            this.comboBoxFont.Name = "comboBoxFont";
            this.comboBoxFont.Size = new Size(183, 188);
            this.comboBoxFont.TabIndex = 0;
            // 
            // unitEditor1
            // 
            this.unitEditor1.FallbackValue = "medium";
            this.unitEditor1.IncludeValue = new string[] {
                "xx-small",
                "x-small",
                "small",
                "medium",
                "large",
                "x-large",
                "xx-large",
                "larger",
                "smaller"};
            this.unitEditor1.Location = new Point(203, 28);
            this.unitEditor1.Name = "unitEditor1";
            this.unitEditor1.Size = new Size(200, 29);
            this.unitEditor1.TabIndex = 1;
            this.unitEditor1.Value.Value = "medium";
            // 
            // colorPicker1
            // 
            this.colorPicker1.Color = Color.Empty;
            this.colorPicker1.HasValue = true;
            this.colorPicker1.Location = new Point(203, 91);
            this.colorPicker1.Name = "colorPicker1";
            this.colorPicker1.Padding = new Padding(2);
            this.colorPicker1.Size = new Size(200, 45);
            this.colorPicker1.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(11, 13);
            this.label1.Name = "label1";
            this.label1.Size = new Size(31, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "&Font:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(203, 12);
            this.label2.Name = "label2";
            this.label2.Size = new Size(30, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "&Size:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(203, 75);
            this.label3.Name = "label3";
            this.label3.Size = new Size(34, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "&Color:";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.Location = new Point(14, 241);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new Padding(15, 9, 15, 13);
            this.groupBox1.Size = new Size(404, 100);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Preview";
            // 
            // panel1
            // 
            this.panel1.BorderStyle = BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.fpWebBrowser1);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(15, 22);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(374, 65);
            this.panel1.TabIndex = 0;
            // 
            // fpWebBrowser1
            // 
            this.fpWebBrowser1.Dock = DockStyle.Fill;
            this.fpWebBrowser1.Location = new Point(0, 0);
            this.fpWebBrowser1.MinimumSize = new Size(20, 20);
            this.fpWebBrowser1.Name = "fpWebBrowser1";
            this.fpWebBrowser1.Size = new Size(372, 63);
            this.fpWebBrowser1.TabIndex = 0;
            this.fpWebBrowser1.TabStop = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.checkBoxItalic);
            this.groupBox2.Controls.Add(this.checkBoxBold);
            this.groupBox2.Controls.Add(this.checkBoxStrikeout);
            this.groupBox2.Controls.Add(this.checkBoxOverline);
            this.groupBox2.Controls.Add(this.checkBoxUnderline);
            this.groupBox2.Location = new Point(203, 157);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(200, 60);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Style";
            // 
            // checkBoxItalic
            // 
            this.checkBoxItalic.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxItalic.Image = ((Image)(resources.GetObject("checkBoxItalic.Image")));
            this.checkBoxItalic.Location = new Point(60, 19);
            this.checkBoxItalic.Name = "checkBoxItalic";
            this.checkBoxItalic.Size = new Size(23, 23);
            this.checkBoxItalic.TabIndex = 1;
            this.checkBoxItalic.UseVisualStyleBackColor = true;
            // 
            // checkBoxBold
            // 
            this.checkBoxBold.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxBold.Image = ((Image)(resources.GetObject("checkBoxBold.Image")));
            this.checkBoxBold.Location = new Point(31, 19);
            this.checkBoxBold.Name = "checkBoxBold";
            this.checkBoxBold.Size = new Size(23, 23);
            this.checkBoxBold.TabIndex = 0;
            this.checkBoxBold.UseVisualStyleBackColor = true;
            // 
            // checkBoxStrikeout
            // 
            this.checkBoxStrikeout.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxStrikeout.Image = ((Image)(resources.GetObject("checkBoxStrikeout.Image")));
            this.checkBoxStrikeout.Location = new Point(147, 19);
            this.checkBoxStrikeout.Name = "checkBoxStrikeout";
            this.checkBoxStrikeout.Size = new Size(23, 23);
            this.checkBoxStrikeout.TabIndex = 4;
            this.checkBoxStrikeout.UseVisualStyleBackColor = true;
            // 
            // checkBoxOverline
            // 
            this.checkBoxOverline.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxOverline.Image = ((Image)(resources.GetObject("checkBoxOverline.Image")));
            this.checkBoxOverline.Location = new Point(118, 19);
            this.checkBoxOverline.Name = "checkBoxOverline";
            this.checkBoxOverline.Size = new Size(23, 23);
            this.checkBoxOverline.TabIndex = 3;
            this.checkBoxOverline.UseVisualStyleBackColor = true;
            // 
            // checkBoxUnderline
            // 
            this.checkBoxUnderline.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxUnderline.Image = ((Image)(resources.GetObject("checkBoxUnderline.Image")));
            this.checkBoxUnderline.Location = new Point(89, 19);
            this.checkBoxUnderline.Name = "checkBoxUnderline";
            this.checkBoxUnderline.Size = new Size(23, 23);
            this.checkBoxUnderline.TabIndex = 2;
            this.checkBoxUnderline.UseVisualStyleBackColor = true;
            // 
            // StyleFont
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.colorPicker1);
            this.Controls.Add(this.unitEditor1);
            this.Controls.Add(this.comboBoxFont);
            this.DoubleBuffered = true;
            this.Name = "StyleFont";
            this.Size = new Size(432, 365);
            this.groupBox1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/system.runtime.interopservices.layoutkind.aspx
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        internal class LOGFONT {
            /// <summary>
            /// Managed mirror of the Win32 LOGFONT filled by Font.ToLogFont; field order,
            /// byte-sized booleans and the 32-character face name must match the native layout, or
            /// lfCharSet is read from the wrong offset.
            /// </summary>
            public int lfHeight = 0;
            public int lfWidth = 0;
            public int lfEscapement = 0;
            public int lfOrientation = 0;
            public int lfWeight = 0;
            [MarshalAs(UnmanagedType.U1)]
            public bool lfItalic = false;
            [MarshalAs(UnmanagedType.U1)]
            public bool lfUnderline = false;
            [MarshalAs(UnmanagedType.U1)]
            public bool lfStrikeOut = false;
            /// <summary>
            /// Read by DrawItem to detect symbol fonts.
            /// </summary>
            public byte lfCharSet = 0;
            public byte lfOutPrecision = 0;
            public byte lfClipPrecision = 0;
            public byte lfQuality = 0;
            public byte lfPitchAndFamily = 0;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string lfFaceName = null;
        }
    }

    /// <summary>
    /// Double-buffered ComboBox. setting to comboBoxFont.DoubleBuffered doesn't work, because DoubleBuffered is protected property.
    /// </summary>
    internal class DoubleBufferedComboBox : ComboBox {
        /// <summary>
        /// Hides the protected base property with a public one so the designer code can set double
        /// buffering on the combo.
        /// </summary>
        public new bool DoubleBuffered {
            get {
                return base.DoubleBuffered;
            }
            set {
                base.DoubleBuffered = value;
            }
        }
    }
}
