/*
 * A user control that pairs a FormulaTextBox with a square select button at its right edge. The
 * constructor builds both children with resizing suppressed, then runs one layout pass. Later size
 * changes and scaling repeat that layout, which sizes the button from the measured line height and
 * gives the text box the width to its left. Changes reported by the inner box become
 * RangeSelectionChanged while the box is handling focus state; otherwise they update LastText and
 * raise TextEdited. A programmatic Text assignment arms a one-shot flag that makes the next such
 * change go unreported. Pressing and releasing the button with any mouse button except the right
 * one focuses the text box and raises SelectButtonClick.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;
using GrapeCity.Spreadsheet;


namespace FarPoint.Win.Spread	
{
	/// <summary>
	/// Formula text box with a range select button.
	/// </summary>
	[ToolboxItem(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ModelessTextBox : UserControl
	{

		public event EventHandler SelectButtonClick;

		internal event EventHandler TextEdited;
		internal event EventHandler RangeSelectionChanged;

		private bool _isCompact;
		
		private FormulaTextBox _textBox;

		private Image _chartIndicatorImage;
		private Image _selectButtonImage;
		private string _lastText = "";
		private Button _selectButton;

		/// <summary>
		/// Scale factor from the last ScaleControl call. Its width sets the image resolution in
		/// UpdateIndicatorImage.
		/// </summary>
		private SizeF _currentFactor;

		/// <summary>
		/// _allowReadOnly guards MyOnSizeChanged against re-entry from its own Height change.
		/// _disableResize blocks layout while the constructor is still setting up the children.
		/// </summary>
		bool _allowReadOnly;
		bool _disableResize;

		
		public ModelessTextBox(bool isMultiline)
			: this()
		{
			MultilineEnabled = isMultiline;
		}

		public ModelessTextBox()
		{
			_currentFactor = new SizeF(1, 1);
			// Blocks layout until both children exist and are configured, since setting Size below
			// would otherwise run MyOnSizeChanged early.
			_disableResize = true;

			_textBox = new FormulaTextBox();
			_selectButton = new Button();

			_textBox.Multiline = false;
			_textBox.AcceptsTab = false;
			_textBox.ForceFormulaPrefix = true;
			_textBox.SkipReferenceSync = false;

			_textBox.BorderStyle = BorderStyle.None;
			_textBox.ScrollBars = RichTextBoxScrollBars.None;


			_textBox.Location = new Point(2, 2);
			_textBox.Font = this.Font;
			_textBox.Size = new Size(72, 13);

			_selectButton.TabStop = false;
			_selectButton.Margin = Padding.Empty;
			_selectButton.BackgroundImageLayout = ImageLayout.Stretch;

			this.BackColor = SystemColors.Window;
			this.Controls.Add(_textBox);
			this.Controls.Add(_selectButton);

			base.BorderStyle = BorderStyle.FixedSingle;

			// The field already starts false, so this assignment does not call
			// UpdateIndicatorImage. The explicit call at the end of the constructor loads the
			// images.
			IsCompact = false;
			base.Size = new Size(100, 21);
			base.AutoScaleMode = AutoScaleMode.Inherit;

			_selectButton.MouseDown += ButtonMouseDown;
			_selectButton.MouseUp += ButtonMouseUp;

			_textBox.FormulaChanged += OnBaseFormulaTextBoxFormulaChanged;
			_textBox.TextChanged += OnFormularTextBoxTextChanged;

			_disableResize = false;

			// First real layout, now that _disableResize has been cleared.
			MyOnSizeChanged();

			UpdateIndicatorImage();
		}

		void OnFormularTextBoxTextChanged(object sender, EventArgs e)
		{
			OnTextChanged(e);
		}

		internal int GetSingleLineHeight()
		{
			return global::NativeMethods.MeasureLineHeight(_textBox) + BorderMargin;
		}

		int GetHeightForCurrentSetting(int width, out int lines)
		{
			int lineHeight = global::NativeMethods.MeasureLineHeight(_textBox);

			// In multiline mode, the line count is as many whole lines as fit after the border
			// margin, at least one. With a line height of 13 and an argument of 47, that is
			// (47-8)/13 = 3 lines and a height of 3*13+8+2 = 49. Single-line mode always gives one
			// line.
			lines = Math.Max(1, MultilineEnabled ? (width - BorderMargin) / lineHeight : 1);

			return lines * lineHeight + BorderMargin + 2;
		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			return new Size(proposedSize.Width, GetHeightForCurrentSetting(proposedSize.Height, out _));
		}

		/// <summary>
		/// Calculate the proper height of modelessTextBox from the inputted width.
		/// </summary>
		/// <param name="width">The wanted Width</param>
		/// <returns>The calculated height</returns>
		internal int GetHeightForWidth(int width)
		{
			int lineHeight = global::NativeMethods.MeasureLineHeight(_textBox);

			int margin = BorderMargin;

			// Unlike GetHeightForCurrentSetting, this ignores the multiline setting and adds no
			// extra 2 pixels.
			int lines = Math.Max(1, (width - margin) / lineHeight);

			return margin + lines * lineHeight;
		}

		void MyOnSizeChanged()
		{
			if (_allowReadOnly || _disableResize)
			{
				return;
			}
			// Set before the Height change below, which raises OnSizeChanged again and would
			// otherwise recurse into this method.
			_allowReadOnly = true;

			var clientSize = this.ClientSize;

			// The button is square, with its side equal to one line's height plus the border
			// margin.
			int buttonWidth = GetSingleLineHeight();

			int totalHeight = GetHeightForCurrentSetting(clientSize.Height, out int lines);

			_textBox.Height = lines * global::NativeMethods.MeasureLineHeight(_textBox);

			bool isSingleLineAndNotMultiline = MultilineEnabled == false && lines == 1;

			_selectButton.Size = new Size(buttonWidth, buttonWidth);

			_textBox.Location = new Point(ButtonMargin, ButtonMargin);

			// Only in single-line mode does the control take the computed height. Otherwise the
			// button is centred vertically in the current client area.
			if (isSingleLineAndNotMultiline)
			{
				_selectButton.Left = clientSize.Width - buttonWidth;
				this.Height = totalHeight;
			}
			else
			{
				_selectButton.Location = new Point(clientSize.Width - buttonWidth, (clientSize.Height - buttonWidth) / 2);
			}

			//textbox is appeared before select button, so don't obscure it.
			_textBox.Width = _selectButton.Left - 1 - BorderMargin;

			_allowReadOnly = false;
		}

		/// <summary>
		/// Children are not scaled by the framework. MyOnSizeChanged lays them out after
		/// ScaleControl records the factor.
		/// </summary>
		protected override bool ScaleChildren { get { return false; } }
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			MyOnSizeChanged();
		}

		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			base.ScaleControl(factor, specified);

			_currentFactor = factor;

			MyOnSizeChanged();

		}

		internal bool PreserveText
		{
			get { return _forViewControl; }
			set { _forViewControl = value; }
		}

		bool _forViewControl;

		protected override void OnEnabledChanged(EventArgs e)
		{
			// Unless PreserveText is set, disabling shows DisableText and enabling clears the box.
			// Both go through the Text setter and so arm its one-shot flag.
			if (!_forViewControl)
			{
				if (Enabled == false)
				{
					Text = DisableText;
				}
				else
				{
					Text = "";
				}
			}

			base.OnEnabledChanged(e);
		}

		void ButtonMouseDown(object sender, MouseEventArgs e)
		{
			// Right clicks are ignored, so they neither move focus nor count as a button press.
			if (e.Button == MouseButtons.Right)
			{
				return;
			}
			_textBox.Focus();
		}

		void ButtonMouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				return;
			}
			_textBox.Focus();

			// The event is raised on mouse up, after focus has returned to the text box.
			if (SelectButtonClick != null)
			{
				SelectButtonClick(this, new EventArgs());
			}
		}




		void OnBaseFormulaTextBoxFormulaChanged(object sender, EventArgs e)
		{
			// Changes made while the inner box is handling focus state count as range selections
			// rather than edits.
			if (_textBox.IsHandlingFocusState)
			{
				RangeSelectionChanged?.Invoke(this, e);
			}
			else
			{
				// Swallows exactly one change after a programmatic Text assignment, leaving
				// LastText and TextEdited untouched.
				if (_ignoreTextChangeOnceByIndicatorAppeared)
				{
					_ignoreTextChangeOnceByIndicatorAppeared = false;
					return;
				}
				_lastText = _textBox.Text;

				if (TextEdited != null)
				{
					TextEdited(this, new EventArgs());
				}
			}
		}



		/// <devdoc>
		///  <para>
		///    This method updates the indicator control flag and indicator image.
		///  </para>
		/// </devdoc>
		[DefaultValue(false)]
		public bool IsCompact
		{
			get
			{
				return _isCompact;
			}
			set
			{
				// Compact mode turns on reference choosing in the inner box and switches the
				// button image.
				if (_isCompact != value)
				{
					_isCompact = value;
					_textBox.IsReferenceChoosing = value;
					UpdateIndicatorImage();
				}
			}
		}

		private void UpdateIndicatorImage()
		{
			// Old images are disposed before reloading at the current scale. The button then shows
			// the chart indicator image in compact mode, or the select image otherwise.
			if (_chartIndicatorImage != null)
			{
				_chartIndicatorImage.Dispose();
			}
			_chartIndicatorImage = DPIUtils.GetImage(typeof(ModelessTextBox).Assembly, "FarPoint.Win.Spread.SpreadResources.Chart.ModelessForm.ChartDataIndicatorButton.BackgroundImage.png", _currentFactor.Width);
			if (_selectButtonImage != null)
			{
				_selectButtonImage.Dispose();
			}
			_selectButtonImage = DPIUtils.GetImage(typeof(ModelessTextBox).Assembly, "FarPoint.Win.Spread.SpreadResources.Chart.ModelessForm.SelectButtonBase.BackgroundImage.png", _currentFactor.Width);

			_selectButton.BackgroundImage = IsCompact ? _chartIndicatorImage : _selectButtonImage;
		}

		

		

		/// <devdoc>
		///  <para>
		///    This property returns the last text change value.
		///  </para>
		/// </devdoc>
		[DefaultValue("")]
		public string LastText
		{
			get
			{
				return _lastText;
			}
			set
			{
				_lastText = value;
			}
		}




		[DefaultValue(false)]
		public bool FormulaAsRelative
		{
			get
			{
				// Each of these properties forwards straight to a setting on the inner text box
				// and stores nothing itself.
				return _textBox.SkipReferenceSync;
			}
			set
			{
				_textBox.SkipReferenceSync = value;
			}
		}

		public bool AutoExcludeSheetName
		{
			get
			{
				return _textBox.InlineCompletionEnabled;
			}
			set
			{
				_textBox.InlineCompletionEnabled = value;
			}
		}

		public bool AutoIncludeEqualSign
		{
			get
			{
				return _textBox.ForceFormulaPrefix;
			}
			set
			{
				_textBox.ForceFormulaPrefix = value;
			}
		}

		public bool PreferModifyRangeReference
		{
			get
			{
				return _textBox.IsSpreadAttached;
			}
			set
			{
				this._textBox.IsSpreadAttached = value;
			}
		}

		[DefaultValue('\0')]
		public char SeparatorChar
		{
			get
			{
				return _textBox.ArgumentSeparator;
			}
			set
			{
				_textBox.ArgumentSeparator = value;
			}
		}


		public override string Text
		{
			get
			{
				return _textBox.Text;
			}

			set
			{
				// An unchanged value returns before the one-shot flag is set, so the flag is only
				// armed when the text actually changes.
				if (_textBox.Text == value)
				{
					return;
				}

				_ignoreTextChangeOnceByIndicatorAppeared = true;

				//Modify multiline property when needed.
				if (!string.IsNullOrEmpty(value))
				{
					var myFormulaTextBox = _textBox;
					// Text containing a newline turns multiline on. Nothing here turns it back
					// off.
					if (myFormulaTextBox.Multiline == false && value.IndexOf('\n') >= 0)
					{
						_textBox.Multiline = true;
					}
				}
				_textBox.Text = value;
				// Puts the caret at the end with nothing selected.
				_textBox.SelectionStart = _textBox.Text.Length;
				_textBox.SelectionLength = 0;
			}
		}


		public FormulaTextBox TextBox
		{
			get
			{
				return _textBox;
			}
		}


		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_selectButtonImage?.Dispose();
				_chartIndicatorImage?.Dispose();
			}

			base.Dispose(disposing);
		}

		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			base.SetBoundsCore(x, y, width, height, specified);
		}

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			// When the control is hosted on a ModelessFormBase, that form is handed this control
			// to attach.
			var parent = FindForm() as ModelessFormBase;
			if (parent != null)
			{
				parent.AttachTextBox(this);
			}
		}

	


		#region Default Property.

		[DefaultValue("")]
		public string DisableText { get; set; } = "";

		internal bool MultilineEnabled
		{
			get
			{
				return _textBox.Multiline;
			}
			set
			{
				_textBox.Multiline = value;
			}
		}

		/// <summary>
		/// Used in height calculations and in the text box width. ButtonMargin is the text box's
		/// top-left offset.
		/// </summary>
		const int BorderMargin = 8;

		const int ButtonMargin = 3;

		private bool _ignoreTextChangeOnceByIndicatorAppeared;

		#endregion


	}
}
