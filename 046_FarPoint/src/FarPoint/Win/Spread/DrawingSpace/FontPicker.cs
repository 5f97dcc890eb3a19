/*
 * A user control for choosing a font family, a size and bold, italic or underline styles, with a
 * rich text box that previews the result. The constructor builds a table layout, swaps a
 * placeholder label for a FontSelector and wires the selector, the size box and the style toolbar
 * to handlers. Any change goes through UpdatePreview, which builds the preview's Font from the
 * selected family name, the parsed size and the checked buttons. The style availability flags are
 * set when a family is selected and then read by UpdatePreview and by the toolbar click handler.
 * Compact mode hides the preview and the checkbox and removes the toolbar separators, which
 * changes the button indices.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using System.Reflection;
using FarPoint.Win.DPISupporting;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// Provides a control for selecting a font.
    /// </summary>
    [DesignTimeVisible(false), ToolboxItem(false)]
    public class FontPicker : UserControl
    {
        #region (Name), InitializeComponent(), Dispose(), fonts
        /// <summary>
        /// Resource name prefix for the embedded PNGs that ScaleControl loads into the scaling
        /// image manager.
        /// </summary>
        const string ScalingImagesPath = "FarPoint.Win.Spread.SpreadResources.";
        internal Label fontSelectorHolder;
        internal Label fontLabel;
        internal RichTextBox previewText;
        internal Label textLabel;
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel lytBase;
        private TableLayoutPanel lytTop;
        private TableLayoutPanel lytSize;
        internal ToolStrip styleToolStrip;
        internal ToolStripButton boldButton;
        internal ToolStripButton italicButton;
        internal ImageList toolbarImages;
        private ToolStripButton ButtonUnderline;
        private ToolStripSeparator sep1;
        private ToolStripSeparator sep2;
        internal Label sizeLabel;
        internal TextBox sizeTextBox;
        private CheckBox CBRenderListWithFont;
        private FontSelector _fontSelector;
        /// <summary>
        /// Set from the selected family in FontSelector_SelectedIndexChanged. They are all false
        /// until a family is selected.
        /// </summary>
        bool FontHasRegular;
        bool FontHasBold;
        bool FontHasBoldItalic;
        bool FontHasItalic;
        bool FontHasUnderline;
        bool _compactMode;
        /// <summary>
        /// Positions of the bold, italic and underline buttons in styleToolStrip.Items. In full
        /// mode the separators sit at 1 and 3, giving 0, 2 and 4. Compact mode removes the
        /// separators, giving 0, 1 and 2.
        /// </summary>
        int BoldIndex = 0;
        int ItalicIndex = 2;
        int UnderlinedIndex = 4;
        private EventHandler _fontSelected = null;
        private MultiScalingImageListResourcesManager _resourceManager;

        const int INITIAL_WIDTH = 320;
        const int INITIAL_HEIGHT = 195;

        /// <summary>
        /// Occurs when a font is selected or something is changed
        /// in the font picker.
        /// </summary>
        public event EventHandler FontSelected
        {
            // Lock-free add: reads the current delegate, combines it with the new handler and
            // stores the result only if the field still holds the value that was read. Otherwise
            // it retries, so a concurrent add or remove is not lost.
            add
            {
                EventHandler evHandler;
                do
                {
                    evHandler = _fontSelected;
                    EventHandler evNew = (EventHandler)Delegate.Combine(evHandler, value);
                    if (evHandler == System.Threading.Interlocked.CompareExchange(ref _fontSelected, evNew, evHandler)) break;
                }
                while (true);
            }
            // Same compare-and-retry loop as add, using Delegate.Remove.
            remove
            {
                EventHandler evHandler;
                do
                {
                    evHandler = _fontSelected;
                    EventHandler evNew = (EventHandler)Delegate.Remove(evHandler, value);
                    if (evHandler == System.Threading.Interlocked.CompareExchange(ref _fontSelected, evNew, evHandler)) break;
                }
                while (true);
            }
        }

        /// <summary>
        /// Initializes a new instance of the FontPicker class.
        /// </summary>
        public FontPicker() : this(true, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the FontPicker class.
        /// </summary>
        public FontPicker(bool renderListWithFont) : this(renderListWithFont, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the FontPicker class.
        /// </summary>
        /// <param name="renderListWithFont">
        /// Set to <c>true</c> to have the font list rendered in the fonts,
        /// otherwise <c>false</c>.
        /// </param>
        /// <param name="compactMode">
        /// Set to <c>true</c> to use the picker in a compact mode without
        /// the font images, otherwise <c>false</c>.
        /// </param>
        public FontPicker(bool renderListWithFont, bool compactMode)
        {
            // Must be set before InitializeComponent, which reads it to decide whether the preview
            // panel goes into the layout.
            _compactMode = compactMode;
            InitializeComponent();
           
            // These indices must match the separators that AddFontSelector removes in compact
            // mode.
            if(_compactMode)
            {
                this.BoldIndex = 0;
                this.ItalicIndex = 1;
                this.UnderlinedIndex = 2;
            }
            else
            {
                this.BoldIndex = 0;
                this.ItalicIndex = 2;
                this.UnderlinedIndex = 4;
            }

            // Must run after InitializeComponent, because it reads the placeholder's position,
            // width and tab index and moves the toolbar relative to the new selector.
            AddFontSelector(renderListWithFont);
            ResourceManager res = null;
            res = SpreadResources.ResourceStrings2;
            // If no resource set is available, the English texts set in InitializeComponent stay
            // in place.
            if (res != null)
            {
                fontLabel.Text = res.GetString("Label.TextAndFontPrompt");
                textLabel.Text = res.GetString("Label.TextAndFont.Text");
                sizeLabel.Text = res.GetString("Label.TextAndFont.Size");
                CBRenderListWithFont.Text = res.GetString("Checkbox.RenderFontNames");
                boldButton.ToolTipText = res.GetString("Toolbar.Bold.TipText");
                italicButton.ToolTipText = res.GetString("Toolbar.Italic.TipText");
                ButtonUnderline.ToolTipText = res.GetString("Toolbar.Underline.TipText");
            }
            // Computes the style flags for the initial selection and applies the preview. No
            // handler can be attached yet, so FontSelected is not raised here.
            FontSelector_SelectedIndexChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// Sets the preview text as rich text.
        /// </summary>
        /// <param name="rtf">The rich text.</param>
        public void SetRtf(string rtf)
        {
            // After the content is replaced, the picker's current family, size and styles are
            // applied again through UpdatePreview.
            previewText.Rtf = rtf;
            UpdatePreview();
        }

        /// <summary>
        /// Scales the control and reloads the toolbar images for the scale factor.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            // The manager is created on the first scale and reused afterwards. Images are added in
            // the order bold, italic, underline so they line up with the buttons' ImageIndex
            // values 0, 1 and 2.
            if (_resourceManager == null)
            {
                _resourceManager = new MultiScalingImageListResourcesManager(new Size(16, 16), ColorDepth.Depth32Bit, false);
                _resourceManager.AddImage(typeof(BorderEditorControl).Assembly, ScalingImagesPath + "Bold.png");
                _resourceManager.AddImage(typeof(BorderEditorControl).Assembly, ScalingImagesPath + "Italic.png");
                _resourceManager.AddImage(typeof(BorderEditorControl).Assembly, ScalingImagesPath + "Underline.png");
            }
            // The list is chosen by the horizontal factor. It replaces the 8-bit list from
            // InitializeComponent as the strip's images.
            toolbarImages = _resourceManager.GetImageList(factor.Width);
            styleToolStrip.ImageList = toolbarImages;
        }

        /// <summary>
        /// Creates the FontSelector in place of the placeholder label and subscribes the change
        /// handlers. In compact mode it also hides the preview parts and re-lays out the size row
        /// and the toolbar.
        /// </summary>
        private void AddFontSelector(bool renderListWithFont)
        {
            _fontSelector = new FontSelector(renderListWithFont);
            _fontSelector.Dock = DockStyle.Fill;
            _fontSelector.Location = fontSelectorHolder.Location;
            if (_compactMode)
            {
                // Compact mode gives the selector three quarters of the placeholder width, for
                // example 216 becomes 162.
                _fontSelector.Width = 3 * fontSelectorHolder.Width / 4;
            }
            else
            {
                _fontSelector.Width = fontSelectorHolder.Width;
            }
            _fontSelector.TabIndex = fontSelectorHolder.TabIndex;
            _fontSelector.Name = "textFontSelector";
            // InitializeComponent already subscribed TextAndFontSize_TextChanged and
            // ToolBar1_ButtonClick. These notifiers are added after them, so they run later and
            // the preview is updated before FontSelected subscribers are called.
            _fontSelector.SelectedIndexChanged += new EventHandler(FontSelector_SelectedIndexChanged);
            sizeTextBox.TextChanged += new EventHandler(TextAndFontSize_NotifyFontSelected);
            styleToolStrip.ItemClicked += new ToolStripItemClickedEventHandler(ToolBar1_NotifyFontSelected);
            // The selector takes the placeholder's cell (0,0) in the top row.
            lytTop.Controls.Remove(fontSelectorHolder);
            lytTop.Controls.Add(_fontSelector, 0, 0);
            // Aligns the bottom edges when the toolbar is taller. For example, a 24-pixel strip
            // and a 20-pixel selector put the strip 4 pixels above the selector's top.
            if (styleToolStrip.Height > _fontSelector.Height)
            {
                styleToolStrip.Top = _fontSelector.Top - (styleToolStrip.Height - _fontSelector.Height);
            }
            else
            {
                styleToolStrip.Top = _fontSelector.Top;
            }
            // A change of Checked raises CheckedChanged, which copies the value into the
            // selector's RenderListWithFont.
            CBRenderListWithFont.Checked = renderListWithFont;
            if (_compactMode)
            {
                // Pixel spacing used between the compact-mode controls.
                int gap = 8;
                _fontSelector.HideImage = true;
                CBRenderListWithFont.Visible = false;
                previewText.Visible = false;
                textLabel.Visible = false;
                sizeLabel.Top = _fontSelector.Top + _fontSelector.Height + gap;
                sizeTextBox.Top = _fontSelector.Top + _fontSelector.Height + gap;
                sizeLabel.Width = 60;
                sizeTextBox.Left = sizeLabel.Left + sizeLabel.Width + gap;
                sizeTextBox.Width = _fontSelector.Width - (sizeLabel.Width + gap);
                styleToolStrip.AutoSize = false;
                // Removes sep2 at index 3 before sep1 at index 1. Removing index 1 first would
                // shift the underline button to index 3 and remove it instead.
                styleToolStrip.Items.RemoveAt(3);
                styleToolStrip.Items.RemoveAt(1);
                styleToolStrip.Left = _fontSelector.Left + _fontSelector.Width + gap;
            }
        }

        /// <summary>
        /// This supports the .NET Framework infrastructure and is not intended
        /// for use outside of the form designer.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ResourceManager resources = new System.Resources.ResourceManager(typeof(FontPicker));
            this.styleToolStrip = new ToolStrip();
            this.boldButton = new ToolStripButton();
            sep1 = new ToolStripSeparator();
            this.italicButton = new ToolStripButton();
            sep2 = new ToolStripSeparator();
            this.ButtonUnderline = new ToolStripButton();
            this.toolbarImages = new System.Windows.Forms.ImageList(this.components);
            this.fontSelectorHolder = new System.Windows.Forms.Label();
            this.fontLabel = new System.Windows.Forms.Label();
            this.previewText = new System.Windows.Forms.RichTextBox();

            this.textLabel = new System.Windows.Forms.Label();
            this.sizeLabel = new System.Windows.Forms.Label();
            this.sizeTextBox = new System.Windows.Forms.TextBox();
            this.CBRenderListWithFont = new System.Windows.Forms.CheckBox();
            this.lytBase = new TableLayoutPanel();
            this.lytTop = new TableLayoutPanel();
            this.lytSize = new TableLayoutPanel();
            // 
            // styleToolStrip
            // 
            this.styleToolStrip.AutoSize = false;
            this.styleToolStrip.Items.AddRange(new ToolStripItem[] { boldButton, sep1, italicButton, sep2, ButtonUnderline });
            this.styleToolStrip.ImageList = this.toolbarImages;
            this.styleToolStrip.Location = new Point(227, 32);
            this.styleToolStrip.Name = "ToolBar1";
            this.styleToolStrip.ShowItemToolTips = true;
            this.styleToolStrip.Size = new Size(80, 24);
            this.styleToolStrip.TabIndex = 3;
            this.styleToolStrip.TabStop = true;
            this.styleToolStrip.ItemClicked += new ToolStripItemClickedEventHandler(ToolBar1_ButtonClick);
            this.styleToolStrip.KeyPress += new KeyPressEventHandler(ToolBar1_KeyPress);
            // 
            // boldButton
            // 
            this.boldButton.ImageIndex = 0;
            this.boldButton.CheckOnClick = false;
            this.boldButton.Tag = "Bold";
            this.boldButton.ToolTipText = "Bold";
            // 
            // italicButton
            // 
            this.italicButton.ImageIndex = 1;
            this.italicButton.CheckOnClick = false;
            this.italicButton.Tag = "Italic";
            this.italicButton.ToolTipText = "Italic";
            // 
            // ButtonUnderline
            // 
            this.ButtonUnderline.ImageIndex = 2;
            this.ButtonUnderline.CheckOnClick = false;
            this.ButtonUnderline.Tag = "Underline";
            this.ButtonUnderline.ToolTipText = "Underline";
            // 
            // toolbarImages
            // 
            this.toolbarImages.ColorDepth = ColorDepth.Depth8Bit;
            this.toolbarImages.ImageSize = new Size(16, 16);
            this.toolbarImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageList1.ImageStream")));
            this.toolbarImages.TransparentColor = System.Drawing.Color.Magenta;
            // 
            // fontSelectorHolder
            // 
            this.fontSelectorHolder.Location = new Point(4, 26);
            this.fontSelectorHolder.Name = "TextAndFontFontSelectorHolder";
            this.fontSelectorHolder.Size = new Size(216, 35);
            this.fontSelectorHolder.TabIndex = 2;
            this.fontSelectorHolder.Text = "FontSelectorPlaceHolder";
            // 
            // fontLabel
            // 
            this.fontLabel.Location = new Point(4, 5);
            this.fontLabel.Name = "TextAndFontFontLabel";
            this.fontLabel.Size = new Size(256, 16);
            this.fontLabel.TabIndex = 1;
            this.fontLabel.Text = "Select &font:";
            // 
            // previewText
            // 
            this.previewText.AutoSize = false;
            this.previewText.Font = new Font("Microsoft Sans Serif", 15.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            Panel TextAndFontPanel = new Panel();
            this.previewText.Name = "TextAndFontText";
            this.previewText.BorderStyle = BorderStyle.None;
            TextAndFontPanel.Location = new Point(4, 105);
            TextAndFontPanel.Size = new Size(300, 55);
            TextAndFontPanel.TabIndex = 6;
            this.previewText.Text = "";
            this.previewText.Dock = DockStyle.Fill;
            TextAndFontPanel.Dock = DockStyle.Fill;
            TextAndFontPanel.BorderStyle = BorderStyle.FixedSingle;
            TextAndFontPanel.Controls.Add(this.previewText);
            // 
            // textLabel
            // 
            this.textLabel.Location = new Point(4, 83);
            this.textLabel.Name = "TextAndFontTextLabel";
            this.textLabel.Size = new Size(272, 16);
            this.textLabel.TabIndex = 5;
            this.textLabel.Text = "&Text:";
            // 
            // sizeLabel
            // 
            this.sizeLabel.Location = new System.Drawing.Point(4, 167);
            this.sizeLabel.Name = "TextAndFontSizeLabel";
            this.sizeLabel.Size = new System.Drawing.Size(84, 16);
            this.sizeLabel.TabIndex = 7;
            this.sizeLabel.Text = "&Size:";
            this.sizeLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // sizeTextBox
            // 
            this.sizeTextBox.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.sizeTextBox.Location = new System.Drawing.Point(99, 166);
            this.sizeTextBox.Name = "TextAndFontSize";
            this.sizeTextBox.TabIndex = 8;
            this.sizeTextBox.Text = "20";
            this.sizeTextBox.KeyPress += new KeyPressEventHandler(TextAndFontSize_KeyPress);
            this.sizeTextBox.TextChanged += new EventHandler(TextAndFontSize_TextChanged);
            // 
            // CBRenderListWithFont
            // 
            this.CBRenderListWithFont.Location = new System.Drawing.Point(6, 62);
            this.CBRenderListWithFont.Name = "CBRenderListWithFont";
            this.CBRenderListWithFont.Size = new System.Drawing.Size(264, 21);
            this.CBRenderListWithFont.AutoSize = true;
            this.CBRenderListWithFont.TabIndex = 4;
            this.CBRenderListWithFont.Text = "&List font names in their font";
            this.CBRenderListWithFont.CheckedChanged += new EventHandler(CBRenderListWithFont_CheckedChanged);
            //----------------------------->>>TableLayout
            this.lytBase.AutoSize = true;
            lytBase.RowStyles.Clear();
            lytBase.ColumnStyles.Clear();
            lytBase.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));

            lytBase.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            lytBase.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            lytBase.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            lytBase.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            lytBase.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            lytBase.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            this.lytBase.Dock = DockStyle.Fill;
            lytBase.Controls.Add(this.fontLabel, 0, 0);
            lytBase.Controls.Add(this.lytTop, 0, 1);
            lytBase.Controls.Add(this.CBRenderListWithFont, 0, 2);
            lytBase.Controls.Add(this.textLabel, 0, 3);
            if (!_compactMode)
            {
                lytBase.Controls.Add(TextAndFontPanel, 0, 4);
                lytBase.Controls.Add(lytSize, 0, 5);
            }
            else
            {
                lytBase.Controls.Add(this.lytSize, 0, 4);
            }
            //------
            lytTop.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 70));
            lytTop.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30));
            lytTop.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            lytTop.Controls.Add(this.fontSelectorHolder, 0, 0);
            lytTop.Controls.Add(this.styleToolStrip,1,0);
            this.lytTop.AutoSize = true;
            //------
            lytSize.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            lytSize.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            lytSize.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            lytSize.Controls.Add(this.sizeLabel, 0, 0);
            lytSize.Controls.Add(this.sizeTextBox, 1, 0);

            this.Padding = new Padding(5);
            this.Controls.Add(this.lytBase);
            this.Name = "FontPicker";
            this.Size = new System.Drawing.Size(INITIAL_WIDTH, INITIAL_HEIGHT);
            this.MinimumSize = new System.Drawing.Size(INITIAL_WIDTH, 90);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
        }

        /// <summary>
        /// Releases the scaling image manager and the components container, which owns the image
        /// list created in InitializeComponent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_resourceManager != null)
                {
                    _resourceManager.Dispose();
                    _resourceManager = null;
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Public Methods (5)

        /// <summary>
        /// Gets or sets the font name.
        /// </summary>
        /// <value>The font name.</value>
        public virtual string FontName
        {
            get
            {
                // With no selection the name is null.
                if (_fontSelector.SelectedIndex == -1)
                {
                    return null;
                }
                return _fontSelector.Items[_fontSelector.SelectedIndex].ToString();
            }
            set
            {
                // A name that is not in the list gives -1 from IndexOf, and that -1 is passed on
                // as the selected index.
                if (_fontSelector != null)
                {
                    int i = _fontSelector.Items.IndexOf(value);
                    _fontSelector.SelectedIndex = i;
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected font.
        /// </summary>
        /// <value>The selected font.</value>
        public virtual Font SelectedFont
        {
            get
            {
                return previewText.Font;
            }
            set
            {
                // A null font falls back to Control.DefaultFont.
                if (value == null)
                {
                    value = Control.DefaultFont;
                }
                // Changing the name can trigger the selector's change handler, and setting the
                // size text raises TextChanged, before the style buttons below are set. The final
                // UpdatePreview rebuilds the preview from all of the new values.
                FontName = value.Name;
                previewText.Font = value;
                // The size is formatted in the current culture, for example "10.5" or "10,5",
                // which matches the culture-based parse in FontSize and UpdatePreview.
                sizeTextBox.Text = value.Size.ToString();
                boldButton.Checked = value.Bold;
                italicButton.Checked = value.Italic;
                ButtonUnderline.Checked = value.Underline;
                UpdatePreview();
            }
        }

        /// <summary>
        /// Gets or sets the text string.
        /// </summary>
        /// <value>The text string.</value>
        public virtual string TextString
        {
            get
            {
                return previewText.Text;
            }
            set
            {
                // "\r\n" is first collapsed to "\n" and then every "\n" is expanded, so
                // "a\r\nb\nc" becomes "a\r\nb\r\nc" without ever producing "\r\r\n". Multiline is
                // turned on only when there is a newline.
                if (value != null && (value.IndexOf("\n") != -1))
                {
                    value = value.Replace("\r\n", "\n");
                    value = value.Replace("\n", "\r\n");
                    previewText.Multiline = true;
                }
                else
                {
                    previewText.Multiline = false;
                }
                previewText.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the font.
        /// </summary>
        /// <value>The size of the font.</value>
        public virtual float FontSize
        {
            get
            {
                try
                {
                    // Parses with the current culture. Empty or non-numeric text throws, and 0 is
                    // returned instead.
                    return Convert.ToSingle(sizeTextBox.Text);
                }
                catch
                {
                    return 0f;
                }
            }
            set
            {
                sizeTextBox.Text = value.ToString();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Raises FontSelected after a toolbar click, once ToolBar1_ButtonClick has already updated
        /// the preview.
        /// </summary>
        private void ToolBar1_NotifyFontSelected(object sender, ToolStripItemClickedEventArgs e)
        {
            if (_fontSelected != null)
            {
                _fontSelected(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Raises FontSelected after a size edit, once TextAndFontSize_TextChanged has already
        /// updated the preview.
        /// </summary>
        private void TextAndFontSize_NotifyFontSelected(object sender, EventArgs e)
        {
            if (_fontSelected != null)
            {
                _fontSelected(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Reads which faces the selected family provides, enables the matching buttons, refreshes
        /// the preview and raises FontSelected.
        /// </summary>
        private void FontSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_fontSelector.SelectedIndex != -1)
            {
                FontFamily family = new FontFamily(_fontSelector.Items[_fontSelector.SelectedIndex].ToString());
                FontHasRegular = family.IsStyleAvailable(FontStyle.Regular);
                FontHasBold = family.IsStyleAvailable(FontStyle.Bold);
                FontHasItalic = family.IsStyleAvailable(FontStyle.Italic);
                // Underline is treated as available for every family.
                FontHasUnderline = true;
                FontHasBoldItalic = family.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic);

                // Uses the index fields so that the same code reaches the right buttons in both
                // compact and full layouts.
                styleToolStrip.Items[BoldIndex].Enabled = FontHasBold;
                styleToolStrip.Items[ItalicIndex].Enabled = FontHasItalic;
                styleToolStrip.Items[UnderlinedIndex].Enabled = FontHasUnderline;

                // A family with a bold-italic face gets both buttons enabled, even if a single
                // bold or italic face is missing.
                if (FontHasBoldItalic)
                {
                    styleToolStrip.Items[BoldIndex].Enabled = true;
                    styleToolStrip.Items[ItalicIndex].Enabled = true;
                }

            }
            UpdatePreview();
            if (_fontSelected != null)
            {
                _fontSelected(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Applies the selected font, size and styles to the preview text.
        /// </summary>
        private void UpdatePreview()
        {
            // Re-enables all three buttons, then works out a fallback style that the family
            // supports. That style is used when no button is checked or when the requested style
            // cannot be created.
            boldButton.Enabled = true;
            italicButton.Enabled = true;
            ButtonUnderline.Enabled = true;

            FontStyle DefaultFontStyle = FontStyle.Regular;

            FontStyle NewFontStyle;
            // Fallback chain when there is no regular face. For example, a family with only italic
            // and bold-italic faces gets Italic as its default.
            if (FontHasRegular == false)
            {
                if (FontHasBoldItalic == false)
                {
                    if (FontHasItalic == false)
                    {
                        if (FontHasBold == false)
                        {
                            // No known face, which includes the state before any selection: bold
                            // and italic are disabled and the preview font is left unchanged.
                            boldButton.Enabled = false;
                            italicButton.Enabled = false;
                            return;
                        }
                        DefaultFontStyle = NewFontStyle = FontStyle.Bold;
                    }
                    else
                    {
                        DefaultFontStyle = NewFontStyle = FontStyle.Italic;
                    }
                }
                else if (FontHasItalic == true)
                {
                    DefaultFontStyle = NewFontStyle = FontStyle.Italic;
                }
                else if (FontHasBold == true)
                {
                    DefaultFontStyle = NewFontStyle = FontStyle.Bold;
                }
                else
                {
                    DefaultFontStyle = NewFontStyle = FontStyle.Bold | FontStyle.Italic;
                }
            }
            else
            {
                DefaultFontStyle = NewFontStyle = FontStyle.Regular;
            }
            // Not reached after a selection, because FontHasUnderline is then always true.
            if (FontHasUnderline == false)
            {
                ButtonUnderline.Enabled = false;
            }
            // Maps the checked buttons to a style. With nothing checked, NewFontStyle keeps the
            // fallback default.
            if (boldButton.Checked == true && italicButton.Checked == true && ButtonUnderline.Checked == true)
            {
                NewFontStyle = FontStyle.Bold | FontStyle.Italic | FontStyle.Underline;
            }
            else if (boldButton.Checked == true && italicButton.Checked == true)
            {
                NewFontStyle = FontStyle.Bold | FontStyle.Italic;
            }
            else if (boldButton.Checked == true && ButtonUnderline.Checked == true)
            {
                NewFontStyle = FontStyle.Bold | FontStyle.Underline;
            }
            else if (italicButton.Checked == true && ButtonUnderline.Checked == true)
            {
                NewFontStyle = FontStyle.Italic | FontStyle.Underline;
            }
            else if (boldButton.Checked == true)
            {
                NewFontStyle = FontStyle.Bold;
            }
            else if (italicButton.Checked == true)
            {
                NewFontStyle = FontStyle.Italic;
            }
            else if (ButtonUnderline.Checked == true)
            {
                NewFontStyle = FontStyle.Underline;
            }

            // Text that cannot be parsed falls back to 20. A parsed 0 or a negative size makes the
            // Font constructor below throw ArgumentException.
            float FontSize = 20f;
            try
            {
                FontSize = Convert.ToSingle(sizeTextBox.Text);
            }
            catch 
            {
                FontSize = 20f;
            }
            if (_fontSelector.SelectedIndex != -1)
            {
                try
                {
                    // If the family cannot build the requested style, GDI+ throws
                    // ArgumentException and the default style is tried next. A second failure is
                    // swallowed and the previous preview font stays.
                    previewText.Font =  new Font(_fontSelector.Items[_fontSelector.SelectedIndex].ToString(), FontSize, NewFontStyle);
                }
                catch (ArgumentException)
                {
                    try
                    {
                        previewText.Font =  new Font(_fontSelector.Items[_fontSelector.SelectedIndex].ToString(), FontSize, DefaultFontStyle);
                    }
                    catch { }
                }
            }
        }

        private void ToolBar1_KeyPress(object sender, KeyPressEventArgs e)
        {
            ToolStripItemClickedEventArgs button = null;
            if (e.KeyChar == 'b' || e.KeyChar == 'B')
            {
                button = new ToolStripItemClickedEventArgs(styleToolStrip.Items[BoldIndex]);
                ToolBar1_ButtonClick(this, button);
                ToolBar1_NotifyFontSelected(this, button);
            }
            else if (e.KeyChar == 'i' || e.KeyChar == 'I')
            {
                button = new ToolStripItemClickedEventArgs(styleToolStrip.Items[ItalicIndex]);
                ToolBar1_ButtonClick(this, button);
                ToolBar1_NotifyFontSelected(this, button);
            }
            else if (e.KeyChar == 'u' || e.KeyChar == 'U')
            {
                button = new ToolStripItemClickedEventArgs(styleToolStrip.Items[UnderlinedIndex]);
                ToolBar1_ButtonClick(this, button);
                ToolBar1_NotifyFontSelected(this, button);
            }
        }

        /// <summary>
        /// Occurs when user toggles any of the buttons(Bold, Italic, Underline).
        /// Note:When user toggles font decoration(like Bold, Italic etc.), then
        /// appropriate font box is disabled if associated font doesnt supports it.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToolBar1_ButtonClick(object sender, ToolStripItemClickedEventArgs e)
        {
            // Bold and italic can only be toggled when the family has a bold-italic face and the
            // single style as well. For other families these buttons cannot be checked by
            // clicking.
            if (FontHasBoldItalic)
            {
                if (e.ClickedItem.Equals(italicButton) && FontHasItalic) 
                    italicButton.Checked = !italicButton.Checked;
                if (e.ClickedItem.Equals(boldButton) && FontHasBold) 
                    boldButton.Checked = !boldButton.Checked;
            }
            
            // Underline toggles on its own, because FontHasUnderline is true once a family is
            // selected.
            if (e.ClickedItem.Equals(ButtonUnderline) && FontHasUnderline) 
                ButtonUnderline.Checked = !ButtonUnderline.Checked;
            UpdatePreview();
        }

        private void TextAndFontSize_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Allows digits, control keys such as Backspace, and the first character of the
            // culture's decimal separator. Pasted text is not filtered, so bad input is handled by
            // the parse fallbacks instead.
            if (!Char.IsNumber(e.KeyChar) && !Char.IsControl(e.KeyChar) &&
                e.KeyChar != System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0])
            {
                e.Handled = true;
            }
        }

        private void TextAndFontSize_TextChanged(object sender, EventArgs e)
        {
            // Rebuilds the preview on every size edit. FontSelected is raised by the separate
            // notifier subscribed after this handler.
            UpdatePreview();
        }

        private void CBRenderListWithFont_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the selector's list rendering in step with the checkbox.
            _fontSelector.RenderListWithFont = CBRenderListWithFont.Checked;
        }
        #endregion
    }
}
