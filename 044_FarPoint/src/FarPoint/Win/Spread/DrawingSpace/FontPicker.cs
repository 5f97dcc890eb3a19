/*
 * A user control for picking a font family, size and bold, italic or underline style, with a
 * rich-text preview of the result. The constructor builds the layout, swaps the placeholder label
 * for a FontSelector, and picks the toolbar item indexes for normal or compact mode. Font
 * selection, size edits and toolbar clicks all lead to EnableButtons, which rebuilds the preview
 * font from the checked buttons and from the style-availability flags that FontChanged stores.
 * FontSelected is raised after a font change, a size text change and a toolbar item click.
 */
namespace FarPoint.Win.Spread.DrawingSpace
{
    using FarPoint.Win.DPISupporting;
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.CellType;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Globalization;
    using System.Reflection;
    using System.Resources;
    using System.Threading;
    using System.Windows.Forms;

    [DesignTimeVisible(false), ToolboxItem(false)]
    public class FontPicker : UserControl
    {
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel _tableBg;
        private TableLayoutPanel _tableSize;
        internal ToolStrip StyleToolBar;
        internal ToolStripButton BoldButton;
        internal ToolStripButton ItalicButton;
        internal ImageList ToolImages;
        internal Label FontSelectorHolder;
        internal Label FontLabel;
        internal RichTextBox PreviewBox;
        internal Label TextLabel;
        private IContainer components;
        private ToolStripButton Underline;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator2;
        internal Label SizeLabel;
        internal TextBox SizeTextBox;
        private CheckBox CBRenderListWithFont;
        private FontSelector TextAndFontFontSelector;
        /// <summary>
        /// Style-availability flags for the selected family, written by FontChanged and read by
        /// EnableButtons and ToolBar_ButtonClick; _strikethru holds whether the Regular style is
        /// available.
        /// </summary>
        private bool _bolditalic = false;
        private bool _bold = false;
        private bool _italic = false;
        private bool _strikethru = false;
        private bool _underline = false;
        /// <summary>
        /// Set from compactMode before InitializeComponent runs, so the designer code already sees
        /// the final value when it decides whether to add the preview panel.
        /// </summary>
        private bool _inDialog = true;
        /// <summary>
        /// Indexes into StyleToolBar.Items; separators sit between the buttons in normal mode (0,
        /// 2, 4) but are removed in compact mode (0, 1, 2).
        /// </summary>
        private int _boldNumber;
        private int _italicNumber = 2;
        private int _underlineNumber = 4;
        private EventHandler _fontSelected;

        /// <summary>
        /// Lock-free add and remove: each loop combines or removes the handler and swaps it in only
        /// if the field still holds the value read, retrying when another thread changed it
        /// meanwhile.
        /// </summary>
        public event EventHandler FontSelected
        {
            add
            {
                EventHandler handler2;
                EventHandler fontSelected = this._fontSelected;
                do
                {
                    handler2 = fontSelected;
                    EventHandler handler3 = (EventHandler)Delegate.Combine(handler2, value);
                    fontSelected = Interlocked.CompareExchange<EventHandler>(ref this._fontSelected, handler3, handler2);
                }
                while (!ReferenceEquals(fontSelected, handler2));
            }
            remove
            {
                EventHandler handler2;
                EventHandler fontSelected = this._fontSelected;
                do
                {
                    handler2 = fontSelected;
                    EventHandler handler3 = (EventHandler)Delegate.Remove(handler2, value);
                    fontSelected = Interlocked.CompareExchange<EventHandler>(ref this._fontSelected, handler3, handler2);
                }
                while (!ReferenceEquals(fontSelected, handler2));
            }
        }

        /// <summary>
        /// Prefix joined with the icon file names in ScaleControl to form embedded resource names.
        /// </summary>
        private const string _resName = "FarPoint.Win.Spread.SpreadResources.";
        /// <summary>
        /// Initial size of the control; the minimum size keeps this width but allows a height of
        /// 90.
        /// </summary>
        private const int _initW = 320;
        private const int _initH = 195;
        private MultiScalingImageListResourcesManager _imageManager;

        public FontPicker()
            : this(true, false)
        {
        }

        public FontPicker(bool renderListWithFont)
            : this(renderListWithFont, false)
        {
        }

        /// <summary>
        /// The order matters: _inDialog must be set before InitializeComponent, the controls must
        /// exist before InitializeFontSelector, and the final FontChanged call syncs the flags,
        /// buttons and preview once everything is wired.
        /// </summary>
        public FontPicker(bool renderListWithFont, bool compactMode)
        {
            this._inDialog = compactMode;
            this.InitializeComponent();
            if (this._inDialog)
            {
                this._boldNumber = 0;
                this._italicNumber = 1;
                this._underlineNumber = 2;
            }
            else
            {
                this._boldNumber = 0;
                this._italicNumber = 2;
                this._underlineNumber = 4;
            }
            this.InitializeFontSelector(renderListWithFont);
            ResourceManager manager = null;
            // Localized strings replace the designer defaults only when a resource manager is
            // available.
            manager = global::SpreadResources.Manager;
            if (manager != null)
            {
                this.FontLabel.Text = manager.GetString("Label.TextAndFontPrompt");
                this.TextLabel.Text = manager.GetString("Label.TextAndFont.Text");
                this.SizeLabel.Text = manager.GetString("Label.TextAndFont.Size");
                this.CBRenderListWithFont.Text = manager.GetString("Checkbox.RenderFontNames");
                this.BoldButton.ToolTipText = manager.GetString("Toolbar.Bold.TipText");
                this.ItalicButton.ToolTipText = manager.GetString("Toolbar.Italic.TipText");
                this.Underline.ToolTipText = manager.GetString("Toolbar.Underline.TipText");
            }
            // With no font selected yet, the flags stay false, so EnableButtons disables Bold and
            // Italic and returns early, leaving Underline enabled.
            this.FontChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// After the RTF is replaced, EnableButtons rebuilds the preview font from the current
        /// selector, size and buttons.
        /// </summary>
        public void SetRtf(string rtf)
        {
            PreviewBox.Rtf = rtf;
            EnableButtons();
        }
      
        /// <summary>
        /// The image manager is built once, with Bold, Italic and Underline added in the order that
        /// matches the buttons' ImageIndex values 0, 1 and 2; each scaling then swaps in a list
        /// sized for factor.Width and reassigns it to the toolbar.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);

            if (this._imageManager == null)
            {
                this._imageManager = new MultiScalingImageListResourcesManager(new Size(16, 16), ColorDepth.Depth32Bit, false);
                this._imageManager.AddImage(Assembly.GetAssembly(typeof(BorderEditorControl)), _resName + "Bold.png");
                this._imageManager.AddImage(Assembly.GetAssembly(typeof(BorderEditorControl)), _resName + "Italic.png");
                this._imageManager.AddImage(Assembly.GetAssembly(typeof(BorderEditorControl)), _resName + "Underline.png");
            }

            ToolImages = this._imageManager.GetImageList(factor.Width);
            StyleToolBar.ImageList = ToolImages;
        }

        /// <summary>
        /// Creates the real font selector, gives it the placeholder's position and tab index, and
        /// puts it into the placeholder's cell (0, 0) of _tableBg.
        /// </summary>
        private void InitializeFontSelector(bool renderListWithFont)
        {
            TextAndFontFontSelector = new FontSelector(renderListWithFont);
            TextAndFontFontSelector.Dock = DockStyle.Fill;
            TextAndFontFontSelector.Location = FontSelectorHolder.Location;
            if (this._inDialog)
            {
                // In compact mode the selector takes three quarters of the placeholder width, for
                // example 216 * 3 / 4 = 162.
                TextAndFontFontSelector.Width = 3 * FontSelectorHolder.Width / 4;
            }
            else
            {
                TextAndFontFontSelector.Width = FontSelectorHolder.Width;
            }
            TextAndFontFontSelector.TabIndex = FontSelectorHolder.TabIndex;
            TextAndFontFontSelector.Name = "textFontSelector";
            TextAndFontFontSelector.SelectedIndexChanged += new EventHandler(this.FontChanged);
            // These handlers run after the ones added in InitializeComponent, so the preview is
            // updated and the buttons are toggled before FontSelected is raised.
            SizeTextBox.TextChanged += new EventHandler(this.TextAndFontSize_TextChanged);
            StyleToolBar.ItemClicked += new ToolStripItemClickedEventHandler(this.ToolBar1_ButtonClicked);
            _tableBg.Controls.Remove(FontSelectorHolder);
            _tableBg.Controls.Add(TextAndFontFontSelector, 0, 0);

            // Lines up the bottoms when the toolbar is taller; for example a 24-pixel toolbar
            // beside a 21-pixel selector moves up by 3.
            if (StyleToolBar.Height > TextAndFontFontSelector.Height)
            {
                StyleToolBar.Top = TextAndFontFontSelector.Top - (StyleToolBar.Height - TextAndFontFontSelector.Height);
            }
            else
            {
                StyleToolBar.Top = TextAndFontFontSelector.Top;
            }

            // Changing Checked raises CheckedChanged, which passes the setting on to the selector.
            CBRenderListWithFont.Checked = renderListWithFont;

            if (_inDialog)
            {
                // Aligning controls for compact mode.
                int owGap = 8;

                TextAndFontFontSelector.HideImage = true;
                CBRenderListWithFont.Visible = false;
                PreviewBox.Visible = false;
                TextLabel.Visible = false;

                // Places the size row owGap below the selector; the text box fills the rest of the
                // selector width, for example 162 - (60 + 8) = 94.
                SizeLabel.Top = TextAndFontFontSelector.Top + TextAndFontFontSelector.Height + owGap;
                SizeTextBox.Top = TextAndFontFontSelector.Top + TextAndFontFontSelector.Height + owGap;
                SizeLabel.Width = 60;
                SizeTextBox.Left = SizeLabel.Left + SizeLabel.Width + owGap;
                SizeTextBox.Width = TextAndFontFontSelector.Width - (SizeLabel.Width + owGap);
                // Moving Toolbtn on right of Fontslector.
                StyleToolBar.AutoSize = false;
                // Removing index 3 before index 1 keeps the second index valid: [Bold, sep,
                // Italic, sep, Underline] becomes [Bold, sep, Italic, Underline], then [Bold,
                // Italic, Underline], which matches the compact indexes 0, 1 and 2.
                StyleToolBar.Items.RemoveAt(3);
                StyleToolBar.Items.RemoveAt(1);
                StyleToolBar.Left = TextAndFontFontSelector.Left + TextAndFontFontSelector.Width + owGap;
            }
        }
        /// <summary>
        /// Disposes the scaled image manager and the components container, which owns the image
        /// list from the designer code.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this._imageManager != null)
                {
                    this._imageManager.Dispose();
                    this._imageManager = null;
                }

                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style setup; the toolbar's first image list comes from a resource stream and is
        /// replaced in ScaleControl, and ToolBar_ButtonClick is subscribed here, so it toggles a
        /// button before ToolBar1_ButtonClicked reports the click.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager manager1 = new System.Resources.ResourceManager(typeof(FontPicker));
            this.StyleToolBar = new ToolStrip();
            this.BoldButton = new ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ItalicButton = new ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.Underline = new ToolStripButton();
            this.ToolImages = new ImageList(this.components);
            this.FontSelectorHolder = new Label();
            this.FontLabel = new Label();
            this.PreviewBox = new RichTextBox();
            this.TextLabel = new Label();
            this.SizeLabel = new Label();
            this.SizeTextBox = new TextBox();
            this.CBRenderListWithFont = new CheckBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this._tableBg = new TableLayoutPanel();
            this._tableSize = new TableLayoutPanel();

            this.StyleToolBar.AutoSize = false;
            this.StyleToolBar.Items.AddRange(new ToolStripItem[] { BoldButton, toolStripSeparator1, ItalicButton,toolStripSeparator2, Underline });
            this.StyleToolBar.ImageList = this.ToolImages;
            this.StyleToolBar.Location = new System.Drawing.Point(227, 32);
            this.StyleToolBar.Name = "ToolBar1";
            this.StyleToolBar.ShowItemToolTips = true;
            this.StyleToolBar.Size = new System.Drawing.Size(80, 24);
            this.StyleToolBar.TabIndex = 3;
            this.StyleToolBar.TabStop = true;
            this.StyleToolBar.ItemClicked += new ToolStripItemClickedEventHandler(this.ToolBar_ButtonClick);
            this.StyleToolBar.KeyPress += new KeyPressEventHandler(this.ToolBar_KeyPress);

            this.BoldButton.ImageIndex = 0;
            this.BoldButton.CheckOnClick = false;
            this.BoldButton.Tag = "Bold";
            this.BoldButton.ToolTipText = "Bold";
            this.ItalicButton.ImageIndex = 1;
            this.ItalicButton.CheckOnClick = false;
            this.ItalicButton.Tag = "Italic";
            this.ItalicButton.ToolTipText = "Italic";
            this.Underline.ImageIndex = 2;
            this.Underline.CheckOnClick = false;
            this.Underline.Tag = "Underline";
            this.Underline.ToolTipText = "Underline";
            this.ToolImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.ToolImages.ImageSize = new System.Drawing.Size(16, 16);
            this.ToolImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(manager1.GetObject("ImageList1.ImageStream")));
            this.ToolImages.TransparentColor = System.Drawing.Color.Magenta;
            this.FontSelectorHolder.Location = new System.Drawing.Point(4, 26);
            this.FontSelectorHolder.Name = "TextAndFontFontSelectorHolder";
            this.FontSelectorHolder.Size = new System.Drawing.Size(216, 35);
            this.FontSelectorHolder.TabIndex = 2;
            this.FontSelectorHolder.Text = "FontSelectorPlaceHolder";
   
            this.FontLabel.Location = new System.Drawing.Point(4, 5);
            this.FontLabel.Name = "TextAndFontFontLabel";
            this.FontLabel.Size = new System.Drawing.Size(256, 16);
            this.FontLabel.TabIndex = 1;
            this.FontLabel.Text = "Select &font:";

            this.PreviewBox.AutoSize = false;
            this.PreviewBox.Font = new Font("Meiryo UI", 15.75F, FontStyle.Regular, GraphicsUnit.Point, 0);

            Panel _panelTextAndFontText = new Panel();
            this.PreviewBox.Name = "TextAndFontText";
            this.PreviewBox.BorderStyle = BorderStyle.None;
            _panelTextAndFontText.Location = new System.Drawing.Point(4, 105);
            _panelTextAndFontText.Size = new System.Drawing.Size(300, 55);
            _panelTextAndFontText.TabIndex = 6;
            this.PreviewBox.Text = "";

            this.PreviewBox.Dock = System.Windows.Forms.DockStyle.Fill;
            _panelTextAndFontText.Dock = System.Windows.Forms.DockStyle.Fill;
            _panelTextAndFontText.BorderStyle = BorderStyle.FixedSingle;
            _panelTextAndFontText.Controls.Add(PreviewBox);

            this.TextLabel.Location = new System.Drawing.Point(4, 83);
            this.TextLabel.Name = "TextAndFontTextLabel";
            this.TextLabel.Size = new System.Drawing.Size(272, 16);
            this.TextLabel.TabIndex = 5;
            this.TextLabel.Text = "&Text:";

            this.SizeLabel.Location = new System.Drawing.Point(4, 167);
            this.SizeLabel.Name = "TextAndFontSizeLabel";
            this.SizeLabel.Size = new System.Drawing.Size(84, 16);
            this.SizeLabel.TabIndex = 7;
            this.SizeLabel.Text = "&Size:";
            this.SizeLabel.TextAlign = ContentAlignment.BottomLeft;
            this.SizeTextBox.ImeMode = ImeMode.Off;
            this.SizeTextBox.Location = new System.Drawing.Point(99, 166);
            this.SizeTextBox.Name = "TextAndFontSize";
            this.SizeTextBox.TabIndex = 8;
            this.SizeTextBox.Text = "20";
            this.SizeTextBox.KeyPress += new KeyPressEventHandler(this.TextAndFontSize_KeyPress);
            this.SizeTextBox.TextChanged += new EventHandler(this.TextAndFontSize_UpdatePreview);

            this.CBRenderListWithFont.Location = new System.Drawing.Point(6, 62);
            this.CBRenderListWithFont.Name = "CBRenderListWithFont";
            this.CBRenderListWithFont.Size = new System.Drawing.Size(264, 21);
            this.CBRenderListWithFont.AutoSize=true;
            this.CBRenderListWithFont.TabIndex = 4;
            this.CBRenderListWithFont.Text = "&List font names in their font";
            this.CBRenderListWithFont.CheckedChanged += new EventHandler(this.CBRenderListWithFont_CheckedChanged);

            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.RowStyles.Clear();
            this.tableLayoutPanel1.ColumnStyles.Clear();
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Controls.Add(FontLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._tableBg, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.CBRenderListWithFont, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.TextLabel, 0, 3);
            if (this._inDialog == false)
            {
                this.tableLayoutPanel1.Controls.Add(_panelTextAndFontText, 0, 4);
                this.tableLayoutPanel1.Controls.Add(this._tableSize, 0, 5);
            }
            else
            {
                this.tableLayoutPanel1.Controls.Add(this._tableSize, 0, 4);
            }
            this._tableBg.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 70));
            this._tableBg.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30));
            this._tableBg.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this._tableBg.Controls.Add(this.FontSelectorHolder, 0, 0);
            this._tableBg.Controls.Add(this.StyleToolBar, 1, 0);
            this._tableBg.AutoSize = true;

            this._tableSize.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this._tableSize.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this._tableSize.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this._tableSize.Controls.Add(this.SizeLabel, 0, 0);
            this._tableSize.Controls.Add(this.SizeTextBox, 1, 0);

            this.Padding = new Padding(5);
            this.Controls.Add(this.tableLayoutPanel1);            
            this.Name = "FontPicker";
            this.Size = new System.Drawing.Size(_initW, _initH);
            this.MinimumSize = new Size(_initW, 90);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
        }

        public virtual string FontName
        {
            get
            {
                // Returns null when nothing is selected.
                if (TextAndFontFontSelector.SelectedIndex == -1)
                {
                    return null;
                }
                return TextAndFontFontSelector.Items[TextAndFontFontSelector.SelectedIndex].ToString();
            }
            set
            {
                if (TextAndFontFontSelector != null)
                {
                    // A name that is not in the list gives -1 from IndexOf, which clears the
                    // selection.
                    int index = TextAndFontFontSelector.Items.IndexOf(value);
                    this.TextAndFontFontSelector.SelectedIndex = index;
                }
            }
        }

        public virtual Font SelectedFont
        {
            get
            {
                // Returns the font EnableButtons last built for the preview, not one assembled
                // from the controls on demand.
                return this.PreviewBox.Font;
            }
            set
            {
                if (value == null)
                {
                    // A null value falls back to the control's DefaultFont.
                    value = DefaultFont;
                }
                // Each of these assignments can raise handlers: a new index runs FontChanged, and
                // new size text runs EnableButtons and raises FontSelected, so one set can raise
                // the event more than once.
                FontName = value.Name;
                this.PreviewBox.Font = value;
                this.SizeTextBox.Text = value.Size.ToString();
                ((ToolStripButton)StyleToolBar.Items[_boldNumber]).Checked = value.Bold;
                ((ToolStripButton)StyleToolBar.Items[_italicNumber]).Checked = value.Italic;
                ((ToolStripButton)StyleToolBar.Items[_underlineNumber]).Checked = value.Underline;
                // Rebuilds the preview font from the checked buttons; for example Arial 12 Bold
                // gives "Arial", "12" and a checked Bold button.
                EnableButtons();
            }
        }

        public virtual string TextString
        {
            get
            {
                return this.PreviewBox.Text;
            }
            set
            {
                // Normalizes line breaks: "a\nb\r\nc" becomes "a\nb\nc" and then "a\r\nb\r\nc",
                // and only text that has a break turns on Multiline.
                if (value != null && value.IndexOf("\n") != -1)
                {
                    value = value.Replace("\r\n", "\n");
                    value = value.Replace("\n", "\r\n");
                    this.PreviewBox.Multiline = true;
                }
                else
                {
                    this.PreviewBox.Multiline = false;
                }
                this.PreviewBox.Text = value;
            }
        }

        public virtual float FontSize
        {
            get
            {
                try
                {
                    // Parses with the current culture; empty or unparsable text gives 0, whereas
                    // EnableButtons falls back to 20 in that case.
                    return Convert.ToSingle(SizeTextBox.Text);
                }
                catch
                {
                    return 0F;
                }
            }
            set
            {
                // Assigning the text raises TextChanged, which refreshes the preview and raises
                // FontSelected.
                SizeTextBox.Text = value.ToString();
            }
        }

        private void ToolBar1_ButtonClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Raised only after ToolBar_ButtonClick has toggled the clicked button, because that
            // handler was subscribed first.
            if (this._fontSelected != null)
            {
                this._fontSelected(this, EventArgs.Empty);
            }
        }

        private void TextAndFontSize_TextChanged(object sender, EventArgs e)
        {
            // Raised on every edit of the size text, including partial input.
            if (this._fontSelected != null)
            {
                this._fontSelected(this, EventArgs.Empty);
            }
        }

        private void FontChanged(object sender, EventArgs e)
        {
            // We don't want to process SelectedIndexChanged if no font is selected.
            if (TextAndFontFontSelector.SelectedIndex != -1)
            {
                // Builds a FontFamily from the selected item's text to ask which styles the family
                // supports.
                FontFamily ff = new FontFamily(TextAndFontFontSelector.Items[TextAndFontFontSelector.SelectedIndex].ToString());

                _strikethru = ff.IsStyleAvailable(FontStyle.Regular);
                _bold = ff.IsStyleAvailable(FontStyle.Bold);
                _italic = ff.IsStyleAvailable(FontStyle.Italic);
                // Underline is treated as always available.
                _underline = true;
                _bolditalic = ff.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic);

                StyleToolBar.Items[_boldNumber].Enabled = _bold;
                StyleToolBar.Items[_italicNumber].Enabled = _italic;
                StyleToolBar.Items[_underlineNumber].Enabled = _underline;

                // When the family offers bold italic, both buttons are enabled even if the single
                // style is missing.
                if (_bolditalic == true)
                {
                    StyleToolBar.Items[_boldNumber].Enabled = true;
                    StyleToolBar.Items[_italicNumber].Enabled = true;
                }
            }
            EnableButtons();

            if (this._fontSelected != null)
            {
                this._fontSelected(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Works out a fallback style fs from the availability flags and the wanted style fs2 from
        /// the checked buttons, then sets the preview font to fs2, or to fs if the family rejects
        /// fs2.
        /// </summary>
        private void EnableButtons()
        {
            // Enable or disable the bold, italic, and underline buttons if they are 
            // offered by the font selected.

            BoldButton.Enabled = true;
            ItalicButton.Enabled = true;
            Underline.Enabled = true;
            FontStyle fs = FontStyle.Regular;
            FontStyle fs2;
            // When Regular is available, the fallback is Regular (0); otherwise it is a style the
            // family offers, for example Bold for a bold-only family.
            if (_strikethru == false)
            {
                if (_bolditalic == false)
                {
                    if (_italic == false)
                    {
                        if (_bold == false)
                        {
                            // No usable style is known, so Bold and Italic are disabled and the
                            // preview is left unchanged; Underline stays enabled because of the
                            // early return.
                            BoldButton.Enabled = false;
                            ItalicButton.Enabled = false;
                            return;
                        }
                        else
                        {
                            fs2 = fs = FontStyle.Bold;
                        }
                    }
                    else
                    {
                        fs2 = fs = FontStyle.Italic;
                    }
                }
                else
                {
                    if (_italic)
                    {
                        fs2 = fs = FontStyle.Italic;
                    }
                    else
                    {
                        if (_bold)
                        {
                            fs2 = fs = FontStyle.Bold;
                        }
                        else
                        {
                            fs2 = fs = FontStyle.Bold | FontStyle.Italic;
                        }
                    }
                }
            }
            else
            {
                fs2 = fs = 0;
            }

            if (_underline == false)
            {
                Underline.Enabled = false;
            }

            // If no button is checked, fs2 keeps the fallback style chosen above.
            if (BoldButton.Checked && ItalicButton.Checked && Underline.Checked)
            {
                fs2 = FontStyle.Bold | FontStyle.Italic | FontStyle.Underline;
            }
            else if (BoldButton.Checked && ItalicButton.Checked)
            {
                fs2 = FontStyle.Bold | FontStyle.Italic;
            }
            else if (BoldButton.Checked && Underline.Checked)
            {
                fs2 = FontStyle.Bold | FontStyle.Underline;
            }
            else if (ItalicButton.Checked && Underline.Checked)
            {
                fs2 = FontStyle.Italic | FontStyle.Underline;
            }
            else if (BoldButton.Checked)
            {
                fs2 = FontStyle.Bold;
            }
            else if (ItalicButton.Checked)
            {
                fs2 = FontStyle.Italic;
            }
            else if (Underline.Checked)
            {
                fs2 = FontStyle.Underline;
            }

            // 20 matches the designer's default size text and is used when the text does not
            // parse.
            float size = 20;
            try
            {
                size = Convert.ToSingle(SizeTextBox.Text);
            }
            catch
            {
                size = 20;
            }
            if (TextAndFontFontSelector.SelectedIndex != -1)
            {
                try
                {
                    // The Font constructor throws ArgumentException when the family does not
                    // support the style; the retry uses the fallback, and if that also fails the
                    // preview keeps its previous font.
                    this.PreviewBox.Font = new Font(TextAndFontFontSelector.Items[TextAndFontFontSelector.SelectedIndex].ToString(), size, fs2);
                }
                catch (ArgumentException)
                {
                    try
                    {
                        this.PreviewBox.Font = new Font(TextAndFontFontSelector.Items[TextAndFontFontSelector.SelectedIndex].ToString(), size, fs);
                    }
                    catch
                    {
                    }
                }
            }
        }

        private void ToolBar_KeyPress(object o, KeyPressEventArgs e)
        {
            ToolStripItemClickedEventArgs tbaa = null;
            if (e.KeyChar == 'b' || e.KeyChar == 'B')
            {
                tbaa = new ToolStripItemClickedEventArgs(StyleToolBar.Items[_boldNumber]);
                this.ToolBar_ButtonClick(this, tbaa);
                this.ToolBar1_ButtonClicked(this, tbaa);
            }
            else if (e.KeyChar == 'i' || e.KeyChar == 'I')
            {
                tbaa = new ToolStripItemClickedEventArgs(StyleToolBar.Items[_italicNumber]);
                this.ToolBar_ButtonClick(this, tbaa);
                this.ToolBar1_ButtonClicked(this, tbaa);
            }
            else if (e.KeyChar == 'u' || e.KeyChar == 'U')
            {
                tbaa = new ToolStripItemClickedEventArgs(StyleToolBar.Items[_underlineNumber]);
                this.ToolBar_ButtonClick(this, tbaa);
                this.ToolBar1_ButtonClicked(this, tbaa);
            }
        }

        /// <summary>
        /// Bold and Italic toggle only when the family offers bold italic as well as that single
        /// style; Underline toggles whenever _underline is set.
        /// </summary>
        private void ToolBar_ButtonClick(object sender, ToolStripItemClickedEventArgs e)
        {
            // Given all the accelerators, let's change switch states only on ones that let us.
            // We update checked states first, then call EnableButtons.

            if (_bolditalic == true)
            {
                if (e.ClickedItem.Equals(this.ItalicButton) && _italic == true)
                {
                    this.ItalicButton.Checked = !this.ItalicButton.Checked;
                }
                if (e.ClickedItem.Equals(this.BoldButton) && _bold == true)
                {
                    this.BoldButton.Checked = !this.BoldButton.Checked;
                }
            }
            if (e.ClickedItem.Equals(this.Underline) && _underline == true)
            {
                this.Underline.Checked = !this.Underline.Checked;
            }

            EnableButtons();
        }

        private void TextAndFontSize_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Lets through digits, control keys such as Backspace, and the first character of the
            // current culture's decimal separator; any other typed key is dropped.
            if (!char.IsNumber(e.KeyChar) && !char.IsControl(e.KeyChar) && e.KeyChar != CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0])
            {
                e.Handled=true;
            }
        }

        private void TextAndFontSize_UpdatePreview(object sender, EventArgs e)
        {
            // Keeps the preview in step with the size text.
            EnableButtons();
        }

        private void CBRenderListWithFont_CheckedChanged(object sender, EventArgs e)
        {
            // Switches whether the selector draws each font name in its own font.
            TextAndFontFontSelector.RenderListWithFont = CBRenderListWithFont.Checked;
        }
    }
}
