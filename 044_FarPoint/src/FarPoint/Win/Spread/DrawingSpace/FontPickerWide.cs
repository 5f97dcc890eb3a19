/*
 * Lets the user pick a font by combining a font-family selector, a size text box and a toolbar of
 * Bold, Italic and Underline toggle buttons, and keeps a System.Drawing.Font built from their
 * current state. Each change to the selection, the size text or a toolbar button is routed to
 * FontValidationHelper. It works from the styles the chosen family supports, picks a style from
 * the checked buttons and rebuilds the selected font, and then the FontSelected event is raised.
 * OriginalFont and SelectedFont push a font into the controls. The shared _bFontInit flag stops
 * both font rebuilding and notification while OriginalFont does so. IsDirty compares the two
 * fonts.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Resources;
using Fp = FarPoint.Win.Spread;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.DrawingSpace.Internal;


namespace FarPoint.Win.Spread.DrawingSpace
{
	[DesignTimeVisible(false), ToolboxItem(false)]
	public class FontPickerWide : System.Windows.Forms.UserControl
	{


        #region core code

		/// <summary>
		/// Builds the designer layout first, then swaps in the real font selector. Localized texts
		/// replace the designer's English defaults only when the shared resource manager is
		/// available.
		/// </summary>
		public FontPickerWide()
		{
			InitializeComponent();
			InitializeToolStrip(true);

            System.Resources.ResourceManager res = null;
            res = global::SpreadResources.CoreLocalizedResource;
            if (res != null)
            {
                SizeLabel.Text = res.GetString("Label.TextAndFont.Size", null);
                BoldButton.ToolTipText = res.GetString("Toolbar.Bold.TipText", null);
                ItalicButton.ToolTipText = res.GetString("Toolbar.Italic.TipText", null);
                _otbbUnderline.ToolTipText = res.GetString("Toolbar.Underline.TipText", null);
            }
 		}

		/// <summary>
		/// Replaces the FontSelectorHolder placeholder label with a FontSelector at the same
		/// location, width and tab index, and hooks up the notification handlers. The ItemClicked
		/// and TextChanged handlers added here run after the validation handlers wired in
		/// InitializeComponent, because WinForms raises handlers in subscription order. Listeners
		/// of FontSelected therefore see the font already rebuilt.
		/// </summary>
		private void InitializeToolStrip(bool hideImage)
		{
			_ofsFontSelector = new FontSelector(hideImage);
			_ofsFontSelector.Location = FontSelectorHolder.Location;
			_ofsFontSelector.Width = FontSelectorHolder.Width;
			_ofsFontSelector.TabIndex = FontSelectorHolder.TabIndex;
			_ofsFontSelector.Name = "textFontSelector";
			_ofsFontSelector.SelectedIndexChanged += new EventHandler(ComboFonts_SelectedIndexChanged);
			SizeTextBox.TextChanged += new EventHandler(TextBox_TextChanged);
			ToolBar.ItemClicked += new ToolStripItemClickedEventHandler(ToolStrip_ItemClicked);
			this.Controls.Remove(FontSelectorHolder);
			this.Controls.Add(_ofsFontSelector);
			// align the toolstrip with the bottom of the font selector
			if(ToolBar.Height > _ofsFontSelector.Height)
			{
				// A toolbar taller than the selector is raised so their bottoms line up; for
				// example, a 24-pixel toolbar beside a 21-pixel selector gets Top = selector top −
				// 3.
				ToolBar.Top = _ofsFontSelector.Top - (ToolBar.Height - _ofsFontSelector.Height);
			}
			else
			{
				ToolBar.Top = _ofsFontSelector.Top;
			}

            _ofsFontSelector.HideImage = true;
		}


        #endregion

        #region Internal Variables

        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.ToolStrip ToolBar;
        internal System.Windows.Forms.ToolStripButton BoldButton;
        internal System.Windows.Forms.ToolStripButton ItalicButton;
        private System.Windows.Forms.ToolStripButton _otbbUnderline;
        private System.Windows.Forms.ToolStripSeparator _otsp1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        internal System.Windows.Forms.ImageList ToolImages;
        internal System.Windows.Forms.Label FontSelectorHolder;
        internal System.Windows.Forms.Label SizeLabel;
        internal System.Windows.Forms.TextBox SizeTextBox;
        private System.Drawing.Font _ofFontSelected;
        private System.Drawing.Font _ofOrigFont;
        private FontSelector _ofsFontSelector;
		/// <summary>
		/// Style availability of the currently selected family, filled in by
		/// ComboFonts_SelectedIndexChanged and read by FontValidationHelper. All start false, so
		/// before any family is selected no style counts as available.
		/// </summary>
		private bool _bBoldAvailable = false;
		private	bool _bItalicAvailable = false;
		private	bool _bUnderlineAvailable = false;
		private	bool _bRegularAvailable = false;

		private	bool _bBoldItalicAvailable = false;
		/// <summary>
		/// True while OriginalFont is pushing a font into the controls. While it is set,
		/// FontValidationHelper skips building _ofFontSelected and the handlers skip raising
		/// FontSelected.
		/// </summary>
		private bool _bFontInit = false;
		/// <summary>
		/// Positions of the buttons in ToolBar.Items; the separators sit at 1 and 3. These must
		/// change if the item order in InitializeComponent changes.
		/// </summary>
		private int _nBoldIndex = 0, _nItalicIndex = 2, _nUnderlineIndex = 4;
        #endregion

        #region Constructor & Destructor

        protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FarPoint.Win.Spread.DrawingSpace.FontPickerWide));
			this.ToolBar = new System.Windows.Forms.ToolStrip();
			this.BoldButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.ItalicButton = new System.Windows.Forms.ToolStripButton();
			this._otsp1 = new System.Windows.Forms.ToolStripSeparator();
			this._otbbUnderline = new System.Windows.Forms.ToolStripButton();
			this.ToolImages = new System.Windows.Forms.ImageList(this.components);
			this.FontSelectorHolder = new System.Windows.Forms.Label();
			this.SizeLabel = new System.Windows.Forms.Label();
			this.SizeTextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// ToolBar
			// 
			this.ToolBar.AutoSize = false;
			this.ToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.BoldButton,
            this.toolStripSeparator1,
            this.ItalicButton,
            this._otsp1,
            this._otbbUnderline});
			this.ToolBar.Dock = System.Windows.Forms.DockStyle.None;
			this.ToolBar.ImageList = this.ToolImages;
			this.ToolBar.Location = new System.Drawing.Point(346, 7);
			this.ToolBar.Name = "ToolBar1";
			this.ToolBar.ShowItemToolTips = true;
			this.ToolBar.Size = new System.Drawing.Size(80, 24);
			this.ToolBar.TabIndex = 5;
			this.ToolBar.TabStop = true;
			this.ToolBar.ItemClicked += new ToolStripItemClickedEventHandler(_otbtsTextAndFont_ButtonClick);
			this.ToolBar.KeyPress += new System.Windows.Forms.KeyPressEventHandler(ToolStrip_OnKeyPress);
			
			// 
			// BoldButton
			// 
			this.BoldButton.ImageIndex = 0;
			this.BoldButton.CheckOnClick = true;
			this.BoldButton.Tag = "Bold";
			this.BoldButton.ToolTipText = "Bold";
			// 
			// ItalicButton
			// 
			this.ItalicButton.ImageIndex = 1;
			this.ItalicButton.CheckOnClick = true;
			this.ItalicButton.Tag = "Italic";
			this.ItalicButton.ToolTipText = "Italic";
			// 
			// _otbbUnderline
			// 
			this._otbbUnderline.ImageIndex = 2;
			this._otbbUnderline.CheckOnClick = true;
			this._otbbUnderline.Tag = "Underline";
			this._otbbUnderline.ToolTipText = "Underline";
			// 
			// ToolImages
			// 
			this.ToolImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.ToolImages.ImageSize = new System.Drawing.Size(16, 16);
			this.ToolImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageList1.ImageStream")));
			this.ToolImages.TransparentColor = System.Drawing.Color.Magenta;
			// 
			// FontSelectorHolder
			// 
			this.FontSelectorHolder.Location = new System.Drawing.Point(2, 8);
			this.FontSelectorHolder.Name = "TextAndFontFontSelectorHolder";
			this.FontSelectorHolder.Size = new System.Drawing.Size(232, 22);
			this.FontSelectorHolder.TabIndex = 2;
			this.FontSelectorHolder.Text = "FontSelectorPlaceHolder";
			// 
			// SizeLabel
			// 
			this.SizeLabel.Location = new System.Drawing.Point(241, 11);
			this.SizeLabel.Name = "TextAndFontSizeLabel";
			this.SizeLabel.Size = new System.Drawing.Size(56, 16);
			this.SizeLabel.TabIndex = 3;
			this.SizeLabel.Text = "&Size:";
			// 
			// SizeTextBox
			// 
			this.SizeTextBox.Location = new System.Drawing.Point(304, 9);
			this.SizeTextBox.Name = "TextAndFontSize";
			this.SizeTextBox.Size = new System.Drawing.Size(35, 20);
			this.SizeTextBox.TabIndex = 4;
			this.SizeTextBox.Text = "20";
			this.SizeTextBox.KeyPress += new KeyPressEventHandler(TextBox_KeyPress);
			this.SizeTextBox.TextChanged += new EventHandler(FontSize_TextChanged);
			// 
			// FontPickerWide
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.SizeTextBox,
																		  this.SizeLabel,
																		  this.FontSelectorHolder,
																		  this.ToolBar});
			this.Name = "FontPickerWide";
			this.Size = new System.Drawing.Size(432, 40);
			this.ResumeLayout(false);
		}
		#endregion
		#endregion


		#region Exposed Properties
		protected virtual string FontName
		{
			get { return _ofsFontSelector.Items[_ofsFontSelector.SelectedIndex].ToString();}
			set
			{
				if (_ofsFontSelector != null)
				{
					// Looks the name up among the selector's items. Changing the selection runs
					// ComboFonts_SelectedIndexChanged, which refreshes style availability and the
					// font.
					int index = _ofsFontSelector.Items.IndexOf(value);
					_ofsFontSelector.SelectedIndex = index;
				}
			}
		}

		protected virtual float FontSize
		{
			get 
			{
				try
				{
					// Parsed with the current culture. Text that does not convert, including an
					// empty box, reads as 0, whereas FontValidationHelper falls back to 20
					// instead.
					return Convert.ToSingle(SizeTextBox.Text);
				}
				catch
				{
					return 0;
				}
			}
			set 
			{
				SizeTextBox.Text = value.ToString();
			}
		}

		/// <summary>
		/// A null original counts as dirty only once a font has been selected. Otherwise
		/// Font.Equals decides, comparing family, size, style and the font's other attributes.
		/// </summary>
		public virtual bool IsDirty()
		{
			bool bIsDirty = false;
			
			if(_ofOrigFont == null)
			{
				if(_ofFontSelected != null)
					bIsDirty = true;
			}
			else bIsDirty = !_ofOrigFont.Equals( _ofFontSelected );
			
			return bIsDirty;
		}
		
		public virtual System.Drawing.Font OriginalFont
		{
			get
			{
				return _ofOrigFont;
			}
			set
			{
				// The original is stored as given, even when null; only the controls fall back to
				// Control.DefaultFont.
				_ofOrigFont = value;

				// suppress font creation and the FontSelected notification
				// while the original font is being applied
				_bFontInit = true;

				if(value == null)
					value = Control.DefaultFont;

                if (value != null)
                {

                    // With _bFontInit set, the selection and size changes below still update
                    // button availability. They neither rebuild _ofFontSelected nor raise
                    // FontSelected, so showing the original font leaves SelectedFont untouched.
                    FontName = value.Name;
                    SizeTextBox.Text = value.Size.ToString();
                    ((ToolStripButton)(ToolBar.Items[_nBoldIndex])).Checked = value.Bold;
                    ((ToolStripButton)(ToolBar.Items[_nItalicIndex])).Checked = value.Italic;
                    ((ToolStripButton)(ToolBar.Items[_nUnderlineIndex])).Checked = value.Underline;

                    FontValidationHelper();
                }

				// end of the initialization of the Font
				_bFontInit = false; 
			}
		}



		public virtual System.Drawing.Font SelectedFont
		{
			get
			{
				return _ofFontSelected;
			}
			set
			{

                // Unlike OriginalFont, this setter leaves _bFontInit false, so the family and size
                // changes may rebuild the font and raise FontSelected. The assigned font is stored
                // after the family changes. However, the final FontValidationHelper call rebuilds
                // _ofFontSelected from the controls whenever the selector has a selection. The
                // getter then returns a new Font built from name, size and checked buttons rather
                // than the instance passed in.
                if (value == null)
                    value = Control.DefaultFont;

				FontName = value.Name;
				_ofFontSelected = value;
				SizeTextBox.Text = value.Size.ToString();
                ((ToolStripButton)(ToolBar.Items[_nBoldIndex])).Checked = value.Bold;
                ((ToolStripButton)(ToolBar.Items[_nItalicIndex])).Checked = value.Italic;
                ((ToolStripButton)(ToolBar.Items[_nUnderlineIndex])).Checked = value.Underline;

                FontValidationHelper();
				}
		}
		#endregion

		// Initialized notification
		public event EventHandler FontSelected;

		#region Event Handlers

		/// <summary>
		/// Second ItemClicked handler: runs after _otbtsTextAndFont_ButtonClick has rebuilt the
		/// font, then tells listeners.
		/// </summary>
		private void ToolStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			if ((false == _bFontInit) && (FontSelected != null))
				FontSelected(this, new EventArgs());
		}
		private void TextBox_TextChanged(object sender, System.EventArgs e)
		{
			if ((_bFontInit == false) && (FontSelected != null))
				FontSelected(this, new EventArgs());
		}

		/// <summary>
		/// Reads which styles the newly selected family offers, enables the buttons to match, then
		/// rebuilds the font and notifies listeners.
		/// </summary>
		private void ComboFonts_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// update the tool bar state
			if (_ofsFontSelector.SelectedIndex != -1)
			{
                FontFamily currentFontFamily = new FontFamily(_ofsFontSelector.Items[_ofsFontSelector.SelectedIndex].ToString());

				_bRegularAvailable = currentFontFamily.IsStyleAvailable(FontStyle.Regular);
				_bBoldAvailable = currentFontFamily.IsStyleAvailable(FontStyle.Bold);
				_bItalicAvailable = currentFontFamily.IsStyleAvailable(FontStyle.Italic);
				_bUnderlineAvailable = true; // allow user to specify underline fonts
				_bBoldItalicAvailable = currentFontFamily.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic);

                ToolBar.Items[_nBoldIndex].Enabled = _bBoldAvailable;
                ToolBar.Items[_nItalicIndex].Enabled = _bItalicAvailable;
                ToolBar.Items[_nUnderlineIndex].Enabled = _bUnderlineAvailable;

                // A family with a combined bold-italic face keeps both buttons enabled even if one
                // single style is missing; the click handler then pairs the buttons.
                if (_bBoldItalicAvailable)
                {
                    ToolBar.Items[_nBoldIndex].Enabled = true;
                    ToolBar.Items[_nItalicIndex].Enabled = true;
                }

			}
			
			// Runs even with no selection; at index -1 the availability flags keep their previous
			// values and no font is built.
			FontValidationHelper();
			if ((_bFontInit == false) && (FontSelected != null))
				FontSelected(this, new EventArgs());
		}
		/// <summary>
		/// Chooses a style and builds _ofFontSelected. fsFallBack is a style the family is known to
		/// support, used when the style from the buttons is rejected. Each call starts by enabling
		/// all three buttons, overriding the enabling done in ComboFonts_SelectedIndexChanged
		/// except where this method disables a button again.
		/// </summary>
		private void FontValidationHelper()
		{
            ToolStripButton tbBold = (ToolStripButton) ToolBar.Items[_nBoldIndex];
			ToolStripButton tbItalic = (ToolStripButton) ToolBar.Items[_nItalicIndex];
			ToolStripButton tbUnderline = (ToolStripButton) ToolBar.Items[_nUnderlineIndex];
		
			tbBold.Enabled = true;
			tbItalic.Enabled = true;
			tbUnderline.Enabled = true;
			FontStyle SelectedFontStyle = FontStyle.Regular, fsFallBack = FontStyle.Regular;

			// When Regular is missing, the fallback prefers Italic, then Bold, then Bold|Italic;
			// for example, a family with only Bold and Bold|Italic faces falls back to Bold.
			if(_bRegularAvailable)
			{
				SelectedFontStyle = fsFallBack = FontStyle.Regular;
			}
			else // REGULAR is unavailable - fall back on an available style
			{
				if(_bBoldItalicAvailable)
				{
					if(_bItalicAvailable)
					{
						SelectedFontStyle = fsFallBack = FontStyle.Italic;
					}
					else if(_bBoldAvailable)
					{
						SelectedFontStyle = fsFallBack = FontStyle.Bold;
					}
					else
					{
						SelectedFontStyle = fsFallBack = FontStyle.Bold | FontStyle.Italic;
					}
				}
				else if(_bItalicAvailable)
				{
					SelectedFontStyle = fsFallBack = FontStyle.Italic;
				}
				else if(_bBoldAvailable)
				{
					SelectedFontStyle = fsFallBack = FontStyle.Bold;
				}
				else
				{
					// No usable single or combined style: Bold and Italic are disabled and no font
					// is built, leaving _ofFontSelected as it was.
					tbBold.Enabled = false;
					tbItalic.Enabled = false;
					return;
				}
			}

			if(!_bUnderlineAvailable)
				tbUnderline.Enabled = false;

			// The checked buttons override the fallback, and with none checked the fallback stays;
			// for example, Bold and Underline checked gives Bold|Underline.
			if(tbBold.Checked && tbItalic.Checked && tbUnderline.Checked)
				SelectedFontStyle = FontStyle.Bold | FontStyle.Italic | FontStyle.Underline;
			else if(tbBold.Checked && tbItalic.Checked)
				SelectedFontStyle = FontStyle.Bold | FontStyle.Italic;
			else if(tbBold.Checked && tbUnderline.Checked)
				SelectedFontStyle = FontStyle.Bold | FontStyle.Underline;
			else if(tbItalic.Checked && tbUnderline.Checked)
				SelectedFontStyle = FontStyle.Italic | FontStyle.Underline;
			else if(tbBold.Checked)
				SelectedFontStyle = FontStyle.Bold;
			else if(tbItalic.Checked)
				SelectedFontStyle = FontStyle.Italic;
			else if(tbUnderline.Checked)
				SelectedFontStyle = FontStyle.Underline;

			// create the new font
			float fFontSize = 20;
			try
			{
				// An empty or unparsable size falls back to 20.
				fFontSize = Convert.ToSingle(SizeTextBox.Text);
			}
			catch
			{
				fFontSize = 20;
			}

			// A style the family cannot render makes the Font constructor throw ArgumentException,
			// so the fallback style is tried next. If that also fails, for instance with a size of
			// 0, the previous font is kept.
			if((_bFontInit == false) && (_ofsFontSelector.SelectedIndex != -1))
			{
				try
				{
					_ofFontSelected = new System.Drawing.Font(_ofsFontSelector.Items[_ofsFontSelector.SelectedIndex].ToString(), fFontSize, SelectedFontStyle);
				}
				catch(System.ArgumentException)
				{
					// revert to safe
					try
					{
						_ofFontSelected = new System.Drawing.Font(_ofsFontSelector.Items[_ofsFontSelector.SelectedIndex].ToString(), fFontSize, fsFallBack);
					}
					catch{}
				}
			}

		}

		// Input validation routine
		private void TextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Lets through digits, control keys such as Backspace, and the first character of the
			// current culture's decimal separator. Any other key is swallowed by setting Handled.
			if(!(System.Char.IsNumber(e.KeyChar)) && !(System.Char.IsControl(e.KeyChar)) && (e.KeyChar != System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0]))
				e.Handled = true;
		}

		/// <summary>
		/// First TextChanged handler, wired in InitializeComponent, so the font is rebuilt before
		/// TextBox_TextChanged notifies listeners.
		/// </summary>
		private void FontSize_TextChanged(object sender, System.EventArgs e)
		{
			FontValidationHelper();
		}

		private void ToolStrip_OnKeyPress(Object sender, KeyPressEventArgs e)
		{
			if(e.KeyChar == 'b' || e.KeyChar == 'B')
			{
				((ToolStripButton)(ToolBar.Items[_nBoldIndex])).Checked = !((ToolStripButton)(ToolBar.Items[_nBoldIndex])).Checked;
				_otbtsTextAndFont_ButtonClick(this, new ToolStripItemClickedEventArgs(ToolBar.Items[_nBoldIndex]));
				ToolStrip_ItemClicked(this, new ToolStripItemClickedEventArgs(ToolBar.Items[_nBoldIndex]));
			}
			else if(e.KeyChar == 'i' || e.KeyChar == 'I')
			{
				((ToolStripButton)(ToolBar.Items[_nItalicIndex])).Checked = !((ToolStripButton)(ToolBar.Items[_nItalicIndex])).Checked;				
				_otbtsTextAndFont_ButtonClick(this, new ToolStripItemClickedEventArgs(ToolBar.Items[_nItalicIndex]));
				ToolStrip_ItemClicked(this, new ToolStripItemClickedEventArgs(ToolBar.Items[_nItalicIndex]));
			}
			else if(e.KeyChar == 'u' || e.KeyChar == 'U')
			{
				((ToolStripButton)(ToolBar.Items[_nUnderlineIndex])).Checked = !((ToolStripButton)(ToolBar.Items[_nUnderlineIndex])).Checked;				
				_otbtsTextAndFont_ButtonClick(this, new ToolStripItemClickedEventArgs(ToolBar.Items[_nUnderlineIndex]));
				ToolStrip_ItemClicked(this, new ToolStripItemClickedEventArgs(ToolBar.Items[_nUnderlineIndex]));
			}
		}

		/// <summary>
		/// First handler on every toolbar click. For a family with a bold-italic face but no plain
		/// italic face, Italic being checked also checks Bold. Likewise, Bold checked in a family
		/// without plain bold checks Italic, so the resulting style is one the family has.
		/// </summary>
		private void _otbtsTextAndFont_ButtonClick(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
		{
			ToolStripButton tbBold = (ToolStripButton) ToolBar.Items[_nBoldIndex];
			ToolStripButton tbItalic = (ToolStripButton) ToolBar.Items[_nItalicIndex];
			ToolStripButton tbUnderline = (ToolStripButton) ToolBar.Items[_nUnderlineIndex];

			if(_bBoldItalicAvailable)
			{
				if(e.ClickedItem.Equals(tbItalic))
				{
					if(tbItalic.Checked && _bItalicAvailable == false)
						tbBold.Checked = true;
				}
				if(e.ClickedItem.Equals(tbBold))
				{
					if(tbBold.Checked && _bBoldAvailable == false)
						tbItalic.Checked = true;
				}
			}

			FontValidationHelper();
		}

        #endregion

    }

}
