/*
 * Lets the user pick a font family from a list, type a size into a text box and toggle bold,
 * italic and underline, and keeps a Font built from those controls in selectedFont. The list's
 * index change, size edits, toolbar clicks and b/i/u key presses all lead to UpdateSelectedFont.
 * That method rebuilds the font and, if the requested style is rejected, retries with a style the
 * family supports. After the rebuild the same paths raise FontSelected unless suppressEvents is
 * on, which the OriginalFont setter uses while it loads a font into the controls. IsDirty compares
 * the result with OriginalFont.
 */
namespace FarPoint.Win.Spread.DrawingSpace
{
    using FarPoint.Win.Spread;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Resources;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// This control extends the UserControl to allow for the customization of Spread's TextAndFont
    /// shape object.
    /// </summary>
    [DesignTimeVisible(false), ToolboxItem(false)]
    public class FontPickerWide : UserControl
    {
        internal ToolStrip toolBar;
        internal ToolStripButton boldButton;
        internal ToolStripButton italicButton;
        internal ImageList imageList;
        /// <summary>
        /// Placeholder sized in the designer; CreateFontSelector copies its location, width and tab
        /// index to the real selector and then removes it from Controls.
        /// </summary>
        internal Label fontSelectorHolder;
        private IContainer components;
        private ToolStripButton underlineButton;
        private ToolStripSeparator separator1;
        private ToolStripSeparator separator2;
        internal Label sizeLabel;
        internal TextBox sizeTextBox;
        /// <summary>
        /// Holds either the font assigned through SelectedFont or one built from the controls by
        /// UpdateSelectedFont; it stays null until one of them produces a font.
        /// </summary>
        private Font selectedFont;
        /// <summary>
        /// Baseline that IsDirty compares selectedFont against; only the OriginalFont setter writes
        /// it.
        /// </summary>
        private Font originalFont;
        private FontSelector fontSelector;
        /// <summary>
        /// Style availability of the selected family, filled in by
        /// FontSelector_SelectedIndexChanged; all are false until that handler first runs with a
        /// selection.
        /// </summary>
        private bool regularAvailable;
        private bool boldAvailable;
        private bool boldItalicAvailable;
        private bool italicAvailable;
        /// <summary>
        /// Set to true for every family, so the underline button is never disabled by
        /// UpdateSelectedFont.
        /// </summary>
        private bool underlineAvailable;
        /// <summary>
        /// While true, no FontSelected is raised and UpdateSelectedFont leaves selectedFont as it
        /// is.
        /// </summary>
        private bool suppressEvents;
        /// <summary>
        /// Never assigned in this class, so it stays 0, the bold button's slot in toolBar.Items.
        /// Separators occupy slots 1 and 3, so italic and underline sit at 2 and 4, and the code
        /// indexes them with those literals.
        /// </summary>
        private int boldIndex;
        private const int italicIndex = 2;
        private const int underlineIndex = 4;
        private EventHandler fontSelected;

        /// <summary>
        /// Fires when the font has been selected.
        /// </summary>
        public event EventHandler FontSelected
        {
            // Lock-free update: read the current delegate, build the combined one and swap it in
            // only if the field still holds what was read. If another thread changed it meanwhile,
            // CompareExchange returns the newer value and the loop retries with it.
            add
            {
                EventHandler handler2;
                EventHandler fontSelected = this.fontSelected;
                do
                {
                    handler2 = fontSelected;
                    EventHandler handler3 = (EventHandler) Delegate.Combine(handler2, value);
                    fontSelected = Interlocked.CompareExchange<EventHandler>(ref this.fontSelected, handler3, handler2);
                }
                while (fontSelected != handler2);
            }
            // Same retry loop as add; removing a handler that is not subscribed leaves the list as
            // it was.
            remove
            {
                EventHandler handler2;
                EventHandler fontSelected = this.fontSelected;
                do
                {
                    handler2 = fontSelected;
                    EventHandler handler3 = (EventHandler) Delegate.Remove(handler2, value);
                    fontSelected = Interlocked.CompareExchange<EventHandler>(ref this.fontSelected, handler3, handler2);
                }
                while (fontSelected != handler2);
            }
        }

        /// <summary>
        /// Initializes a new instance of the FontPickerWide class.
        /// </summary>
        public FontPickerWide()
        {
            // Must run first, because CreateFontSelector reads the placeholder's position and
            // attaches to the buttons and text box created here.
            this.InitializeComponent();
            this.CreateFontSelector(true);
            // Localized texts replace the designer defaults only when the resource manager exists;
            // otherwise the texts set in InitializeComponent stay.
            ResourceManager localizeRes = global::SpreadResources.ResourceStrings2;
            if (localizeRes != null)
            {
                this.sizeLabel.Text = localizeRes.GetString("Label.TextAndFont.Size");
                this.boldButton.ToolTipText = localizeRes.GetString("Toolbar.Bold.TipText");
                this.italicButton.ToolTipText = localizeRes.GetString("Toolbar.Italic.TipText");
                this.underlineButton.ToolTipText = localizeRes.GetString("Toolbar.Underline.TipText");
            }
        }

        /// <summary>
        /// Replaces the placeholder label with a FontSelector at the same place, width and tab
        /// order. It subscribes its own handlers on top of the ones InitializeComponent wired, so a
        /// toolbar click or a size edit runs both sets.
        /// </summary>
        private void CreateFontSelector(bool showAll)
        {
            this.fontSelector = new FontSelector(showAll);
            this.fontSelector.Location = this.fontSelectorHolder.Location;
            this.fontSelector.Width = this.fontSelectorHolder.Width;
            this.fontSelector.TabIndex = this.fontSelectorHolder.TabIndex;
            this.fontSelector.Name = "textFontSelector";
            this.fontSelector.SelectedIndexChanged += new EventHandler(this.FontSelector_SelectedIndexChanged);
            // These handlers come after the designer's, so for a click or a size edit the font is
            // rebuilt first and FontSelected is raised afterwards, letting listeners read the new
            // font.
            this.sizeTextBox.TextChanged += new EventHandler(this.OnSizeTextChanged);
            // Adapts the Click signature to OnToolBarItemClicked; it is attached only to the three
            // buttons, so the cast to ToolStripItem holds.
            EventHandler forwardClick = (s, args) => this.OnToolBarItemClicked(s, new ToolStripItemClickedEventArgs((ToolStripItem)s));
            this.boldButton.Click += forwardClick;
            this.italicButton.Click += forwardClick;
            this.underlineButton.Click += forwardClick;
            this.Controls.Remove(this.fontSelectorHolder);
            this.Controls.Add(this.fontSelector);
            // Aligns bottoms when the toolbar is taller. For example, a 24-pixel toolbar beside a
            // 20-pixel selector whose top is 8 gets a top of 8 - 4 = 4; otherwise the tops line
            // up.
            if (this.toolBar.Height > this.fontSelector.Height)
            {
                this.toolBar.Top = this.fontSelector.Top - (this.toolBar.Height - this.fontSelector.Height);
            }
            else
            {
                this.toolBar.Top = this.fontSelector.Top;
            }
            this.fontSelector.HideImage = true;
        }

        /// <summary>
        /// Disposes of the resources (other than memory) used by the control.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged 
        /// resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns the ImageList created with it, so disposing it releases the button
            // images.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This routine initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FontPickerWide));
            this.toolBar = new System.Windows.Forms.ToolStrip();
            this.boldButton = new System.Windows.Forms.ToolStripButton();
            this.separator1 = new System.Windows.Forms.ToolStripSeparator();
            this.italicButton = new System.Windows.Forms.ToolStripButton();
            this.separator2 = new System.Windows.Forms.ToolStripSeparator();
            this.underlineButton = new System.Windows.Forms.ToolStripButton();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.fontSelectorHolder = new System.Windows.Forms.Label();
            this.sizeLabel = new System.Windows.Forms.Label();
            this.sizeTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // ToolBar1
            // 
            this.toolBar.AutoSize = false;
            this.toolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.boldButton,
            this.separator1,
            this.italicButton,
            this.separator2,
            this.underlineButton});
            this.toolBar.Dock = System.Windows.Forms.DockStyle.None;
            this.toolBar.ImageList = this.imageList;
            this.toolBar.Location = new System.Drawing.Point(346, 7);
            this.toolBar.Name = "ToolBar1";
            this.toolBar.ShowItemToolTips = true;
            this.toolBar.Size = new System.Drawing.Size(80, 24);
            this.toolBar.TabIndex = 5;
            this.toolBar.TabStop = true;
            this.boldButton.Click += new System.EventHandler(this.ToolBarButton_Click);
            this.italicButton.Click += new System.EventHandler(this.ToolBarButton_Click);
            this.underlineButton.Click += new System.EventHandler(this.ToolBarButton_Click);
            this.toolBar.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ToolBar1_KeyPress);
            // 
            // Bold
            // 
            this.boldButton.ImageIndex = 0;
            this.boldButton.CheckOnClick = true;
            this.boldButton.Tag = "Bold";
            this.boldButton.ToolTipText = "Bold";
            // 
            // Italic
            // 
            this.italicButton.ImageIndex = 1;
            this.italicButton.CheckOnClick = true;
            this.italicButton.Tag = "Italic";
            this.italicButton.ToolTipText = "Italic";
            // 
            // UnderLine
            // 
            this.underlineButton.ImageIndex = 2;
            this.underlineButton.CheckOnClick = true;
            this.underlineButton.Tag = "Underline";
            this.underlineButton.ToolTipText = "Underline";
            // 
            // ImageList1
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageList1.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Magenta;
            // 
            // TextAndFontFontSelectorHolder
            // 
            this.fontSelectorHolder.Location = new System.Drawing.Point(2, 8);
            this.fontSelectorHolder.Name = "TextAndFontFontSelectorHolder";
            this.fontSelectorHolder.Size = new System.Drawing.Size(232, 22);
            this.fontSelectorHolder.TabIndex = 2;
            this.fontSelectorHolder.Text = "FontSelectorPlaceHolder";
            // 
            // TextAndFontSizeLabel
            // 
            this.sizeLabel.Location = new System.Drawing.Point(241, 11);
            this.sizeLabel.Name = "TextAndFontSizeLabel";
            this.sizeLabel.Size = new System.Drawing.Size(56, 16);
            this.sizeLabel.TabIndex = 3;
            this.sizeLabel.Text = "&Size:";
            // 
            // TextAndFontSize
            // 
            this.sizeTextBox.Location = new System.Drawing.Point(304, 9);
            this.sizeTextBox.Name = "TextAndFontSize";
            this.sizeTextBox.Size = new System.Drawing.Size(35, 20);
            this.sizeTextBox.TabIndex = 4;
            this.sizeTextBox.Text = "20";
            this.sizeTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextAndFontSize_KeyPress);
            this.sizeTextBox.TextChanged += new System.EventHandler(this.TextAndFontSize_TextChanged);
            // 
            // FontPickerWide
            // 
            this.Controls.Add(this.sizeTextBox);
            this.Controls.Add(this.sizeLabel);
            this.Controls.Add(this.fontSelectorHolder);
            this.Controls.Add(this.toolBar);
            this.Name = "FontPickerWide";
            this.Size = new System.Drawing.Size(432, 40);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Gets or sets the name of the selected font.
        /// </summary>
        protected virtual string FontName
        {
            get
            {
                // Reads the item at the current index, so a selection must exist.
                return this.fontSelector.Items[this.fontSelector.SelectedIndex].ToString();
            }
            set
            {
                // The null check covers calls made before CreateFontSelector has run.
                if (this.fontSelector != null)
                {
                    // A name missing from the list yields -1, which is then assigned as
                    // SelectedIndex.
                    int index = this.fontSelector.Items.IndexOf(value);
                    this.fontSelector.SelectedIndex = index;
                }
            }
        }

        /// <summary>
        /// Gets or sets size of the selected font.
        /// </summary>
        protected virtual float FontSize
        {
            get
            {
                float num2;
                try
                {
                    // Parses with the current culture; text that fails, such as an empty box,
                    // reads as 0.
                    num2 = Convert.ToSingle(this.sizeTextBox.Text);
                }
                catch
                {
                    num2 = 0f;
                }
                return num2;
            }
            set
            {
                // Formats with the current culture, the same culture the getter and
                // UpdateSelectedFont parse with.
                this.sizeTextBox.Text = value.ToString();
            }
        }

        /// <summary>
        /// This routine checks to see if the selected Font has changed from the original font.
        /// </summary>
        public virtual bool IsDirty()
        {
            // Both null gives false; a selected font with no original gives true; otherwise
            // originalFont.Equals decides, so a null selected font against a set original counts
            // as dirty.
            bool flag = false;
            if ((this.originalFont == null) && (this.selectedFont != null))
            {
                flag = true;
            }
            else if (this.originalFont != null)
            {
                flag = !this.originalFont.Equals(this.selectedFont);
            }
            return flag;
        }

        /// <summary>
        /// Gets or sets the original Font.
        /// </summary>
        public virtual Font OriginalFont
        {
            get
            {
                return this.originalFont;
            }
            set
            {
                // The stored original keeps a null; only the controls are loaded from
                // Control.DefaultFont in that case.
                this.originalFont = value;
                // Covers the index change caused by FontName and the size box's text change.
                // Loading a font therefore raises no FontSelected, and each UpdateSelectedFont
                // call it triggers, including the one below, keeps selectedFont unchanged.
                this.suppressEvents = true;
                if (value == null)
                {
                    value = Control.DefaultFont;
                }
                if (value != null)
                {
                    this.FontName = value.Name;
                    this.sizeTextBox.Text = value.Size.ToString();
                    ((ToolStripButton)this.toolBar.Items[this.boldIndex]).Checked = value.Bold;
                    ((ToolStripButton)this.toolBar.Items[2]).Checked = value.Italic;
                    ((ToolStripButton)this.toolBar.Items[4]).Checked = value.Underline;
                    this.UpdateSelectedFont();
                }
                this.suppressEvents = false;
            }
        }

        /// <summary>
        /// Gets or sets the selected Font.
        /// </summary>
        public virtual Font SelectedFont
        {
            get
            {
                return this.selectedFont;
            }
            set
            {
                // Unlike OriginalFont, this setter leaves suppressEvents off. The size text change
                // below can therefore raise FontSelected, and the closing UpdateSelectedFont can
                // replace the assigned font with one rebuilt from the list, size box and buttons.
                if (value == null)
                {
                    value = Control.DefaultFont;
                }
                this.FontName = value.Name;
                // Assigned after FontName, so any rebuild triggered by that index change is
                // overwritten here before the other controls are synced.
                this.selectedFont = value;
                this.sizeTextBox.Text = value.Size.ToString();
                ((ToolStripButton)this.toolBar.Items[this.boldIndex]).Checked = value.Bold;
                ((ToolStripButton)this.toolBar.Items[2]).Checked = value.Italic;
                ((ToolStripButton)this.toolBar.Items[4]).Checked = value.Underline;
                this.UpdateSelectedFont();
            }
        }

        /// <summary>
        /// Raised after toolbar clicks, through forwardClick, and after b/i/u key presses; it
        /// carries no details, so listeners read SelectedFont.
        /// </summary>
        private void OnToolBarItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (!this.suppressEvents && (this.fontSelected != null))
            {
                this.fontSelected(this, EventArgs.Empty);
            }
        }

        private void OnSizeTextChanged(object sender, EventArgs e)
        {
            if (!this.suppressEvents && (this.fontSelected != null))
            {
                this.fontSelected(this, EventArgs.Empty);
            }
        }

        private void FontSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Availability is recomputed only for a real selection; with no selection the previous
            // flags stay in force.
            if (this.fontSelector.SelectedIndex != -1)
            {
                FontFamily family = new FontFamily(this.fontSelector.Items[this.fontSelector.SelectedIndex].ToString());
                this.regularAvailable = family.IsStyleAvailable(FontStyle.Regular);
                this.boldAvailable = family.IsStyleAvailable(FontStyle.Bold);
                this.italicAvailable = family.IsStyleAvailable(FontStyle.Italic);
                this.underlineAvailable = true;
                this.boldItalicAvailable = family.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic);
                this.toolBar.Items[this.boldIndex].Enabled = this.boldAvailable;
                this.toolBar.Items[2].Enabled = this.italicAvailable;
                this.toolBar.Items[4].Enabled = this.underlineAvailable;
                // When the family has a bold-italic face, both buttons stay usable even if bold or
                // italic alone is missing; ToolBar1_ButtonClick then checks the partner button so
                // that the combined face is requested.
                if (this.boldItalicAvailable)
                {
                    this.toolBar.Items[this.boldIndex].Enabled = true;
                    this.toolBar.Items[2].Enabled = true;
                }
            }
            // UpdateSelectedFont first re-enables all three buttons and then applies its own
            // checks, so the final Enabled state comes from there.
            this.UpdateSelectedFont();
            if (!this.suppressEvents && (this.fontSelected != null))
            {
                this.fontSelected(this, EventArgs.Empty);
            }
        }

        private void UpdateSelectedFont()
        {
            ToolStripButton button = (ToolStripButton)this.toolBar.Items[this.boldIndex];
            ToolStripButton button2 = (ToolStripButton)this.toolBar.Items[2];
            ToolStripButton button3 = (ToolStripButton)this.toolBar.Items[4];
            button.Enabled = true;
            button2.Enabled = true;
            button3.Enabled = true;
            FontStyle fStyle = FontStyle.Regular;
            FontStyle fallbackStyle;
            // Picks fallbackStyle, the style retried when the requested one is rejected. Regular
            // is used if the family has it. Otherwise, when bold-italic exists, the first
            // available of Italic and Bold is used, else Bold|Italic. Failing all that, Italic or
            // Bold alone is used.
            if (!this.regularAvailable)
            {
                if (this.boldItalicAvailable)
                {
                    if (this.italicAvailable)
                    {
                        fStyle = fallbackStyle = FontStyle.Italic;
                    }
                    else if (this.boldAvailable)
                    {
                        fStyle = fallbackStyle = FontStyle.Bold;
                    }
                    else
                    {
                        fStyle = fallbackStyle = FontStyle.Bold | FontStyle.Italic;
                    }
                }
                else if (this.italicAvailable)
                {
                    fStyle = fallbackStyle = FontStyle.Italic;
                }
                else
                {
                    // With no regular, italic, bold or bold-italic face, bold and italic are
                    // disabled and selectedFont is left unchanged.
                    if (!this.boldAvailable)
                    {
                        button.Enabled = false;
                        button2.Enabled = false;
                        return;
                    }
                    fStyle = fallbackStyle = FontStyle.Bold;
                }
            }
            else
            {
                fStyle = fallbackStyle = FontStyle.Regular;
            }
            if (!this.underlineAvailable)
            {
                button3.Enabled = false;
            }
            // Checked buttons override the fallback. All three checked give Bold|Italic|Underline,
            // two give that pair, and one gives its own style; with none checked, the fallback
            // stays. For example, bold and underline checked with italic off gives Bold|Underline.
            if (!button.Checked || !button2.Checked || !button3.Checked)
            {
                if (button.Checked && button2.Checked)
                {
                    fStyle = FontStyle.Bold | FontStyle.Italic;
                }
                else if (button.Checked && button3.Checked)
                {
                    fStyle = FontStyle.Bold | FontStyle.Underline;
                }
                else if (button2.Checked && button3.Checked)
                {
                    fStyle = FontStyle.Italic | FontStyle.Underline;
                }
                else if (button.Checked)
                {
                    fStyle = FontStyle.Bold;
                }
                else if (button2.Checked)
                {
                    fStyle = FontStyle.Italic;
                }
                else if (button3.Checked)
                {
                    fStyle = FontStyle.Underline;
                }
            }
            else
            {
                fStyle = FontStyle.Bold | FontStyle.Italic | FontStyle.Underline;
            }
            // A size that fails to parse becomes 20 here, whereas FontSize reports 0.
            float emSize = 20f;
            try
            {
                emSize = Convert.ToSingle(this.sizeTextBox.Text);
            }
            catch
            {
                emSize = 20f;
            }
            // Nothing is rebuilt without a selection or while suppressEvents is on.
            if (!this.suppressEvents && (this.fontSelector.SelectedIndex != -1))
            {
                try
                {
                    this.selectedFont = new Font(this.fontSelector.Items[this.fontSelector.SelectedIndex].ToString(), emSize, fStyle);
                }
                catch (ArgumentException)
                {
                    // The Font constructor throws ArgumentException for a style the family lacks
                    // or for a size of 0 or less, so the fallback style is tried next. If that
                    // also fails, selectedFont keeps its previous value; a size of 0 fails both
                    // times.
                    try
                    {
                        this.selectedFont = new Font(this.fontSelector.Items[this.fontSelector.SelectedIndex].ToString(), emSize, fallbackStyle);
                    }
                    catch
                    {
                    }
                }
            }
        }

        private void ToolBar1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Key presses do not raise Click, so Checked is toggled by hand here and the same two
            // steps a click runs follow: the rebuild, then FontSelected.
            if ((e.KeyChar == 'b') || (e.KeyChar == 'B'))
            {
                ((ToolStripButton)this.toolBar.Items[this.boldIndex]).Checked = !((ToolStripButton)this.toolBar.Items[this.boldIndex]).Checked;
                this.ToolBar1_ButtonClick(this, new ToolStripItemClickedEventArgs(this.toolBar.Items[this.boldIndex]));
                this.OnToolBarItemClicked(this, new ToolStripItemClickedEventArgs(this.toolBar.Items[this.boldIndex]));
            }
            else if ((e.KeyChar == 'i') || (e.KeyChar == 'I'))
            {
                ((ToolStripButton)this.toolBar.Items[2]).Checked = !((ToolStripButton)this.toolBar.Items[2]).Checked;
                this.ToolBar1_ButtonClick(this, new ToolStripItemClickedEventArgs(this.toolBar.Items[2]));
                this.OnToolBarItemClicked(this, new ToolStripItemClickedEventArgs(this.toolBar.Items[2]));
            }
            else if ((e.KeyChar == 'u') || (e.KeyChar == 'U'))
            {
                ((ToolStripButton)this.toolBar.Items[4]).Checked = !((ToolStripButton)this.toolBar.Items[4]).Checked;
                this.ToolBar1_ButtonClick(this, new ToolStripItemClickedEventArgs(this.toolBar.Items[4]));
                this.OnToolBarItemClicked(this, new ToolStripItemClickedEventArgs(this.toolBar.Items[4]));
            }
        }

        private void ToolBar1_ButtonClick(object sender, ToolStripItemClickedEventArgs e)
        {
            ToolStripButton button = (ToolStripButton)this.toolBar.Items[this.boldIndex];
            ToolStripButton button2 = (ToolStripButton)this.toolBar.Items[2];
            ToolStripButton button3 = (ToolStripButton)this.toolBar.Items[4];
            // CheckOnClick has already toggled Checked when Click arrives. For a family with a
            // bold-italic face, checking italic when italic alone is missing also checks bold, and
            // checking bold when bold alone is missing also checks italic.
            if (this.boldItalicAvailable)
            {
                if (e.ClickedItem.Equals(button2) && (button2.Checked && !this.italicAvailable))
                {
                    button.Checked = true;
                }
                if (e.ClickedItem.Equals(button) && (button.Checked && !this.boldAvailable))
                {
                    button2.Checked = true;
                }
            }
            this.UpdateSelectedFont();
        }

        private void ToolBarButton_Click(object sender, EventArgs e)
        {
            // Wraps the clicked item in the ToolStripItemClickedEventArgs that
            // ToolBar1_ButtonClick inspects.
            this.ToolBar1_ButtonClick(sender, new ToolStripItemClickedEventArgs((ToolStripItem)sender));
        }

        private void TextAndFontSize_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Blocks typed characters other than numbers, control keys such as Backspace, and the
            // first character of the current culture's decimal separator.
            if (((!char.IsNumber(e.KeyChar) && !char.IsControl(e.KeyChar)) && (e.KeyChar != System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0])))
            {
                e.Handled = true;
            }
        }

        private void TextAndFontSize_TextChanged(object sender, EventArgs e)
        {
            // Rebuilds on every edit; the FontSelected notification comes from OnSizeTextChanged,
            // which was subscribed after this handler.
            this.UpdateSelectedFont();
        }
    }
}
