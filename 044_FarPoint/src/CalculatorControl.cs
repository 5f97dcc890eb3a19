/*
 * Implements a calculator control with the four arithmetic operators, memory keys, square root,
 * reciprocal and percent, laid out as a grid of buttons under a read-only display. Clicks and
 * mapped keys drive a small state machine. Typed digits build entryValue. An operator moves the
 * value into storedResult and keeps the operator's button text. Equals, or a further operator,
 * folds currentOperand into storedResult. Most handlers redraw through UpdateDisplay, which raises
 * ValueChanged2, and then refocus the control so key presses keep reaching OnKeyDown. In touch
 * mode, ApplyScale enlarges the whole control tree by ScaleFactor, and RestoreScale shrinks it
 * back once SuspendAutoSize has set its flag.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.SuperEdit;
using FarPoint.Win.Touch;

internal class CalculatorControl : ControlBase
{
	/// <summary>
	/// Keeps a text box's font from before scaling. ScaleControl boxes it into the text box's Tag,
	/// and UnscaleControl unboxes it, putting SavedFont back only when HasFont is true.
	/// </summary>
	private struct TextBoxState2
	{
		private bool hasFont;

		private Font savedFont;

		public bool HasFont
		{
			get
			{
				return hasFont;
			}
			set
			{
				hasFont = value;
			}
		}

		public Font SavedFont
		{
			get
			{
				return savedFont;
			}
			set
			{
				savedFont = value;
			}
		}
	}

	/// <summary>
	/// Idle collects whole digits in entryValue, and DecimalEntry collects digits after the point.
	/// OperatorPending waits for a right operand, with storedResult as the left one. OperandEntry
	/// means an operator was pressed straight after =. EqualsResult shows storedResult, while
	/// UnaryResult and MemoryRecall show currentOperand. ErrorState shows errorText, and only C,
	/// CE, MS or SetDisplayValue move to another state.
	/// </summary>
	private enum CalcState
	{
		Idle,
		DecimalEntry,
		OperatorPending,
		UnaryResult,
		OperandEntry,
		EqualsResult,
		MemoryRecall,
		ErrorState
	}

	public delegate void ValueChangedHandler(object sender, EventArgs e);

	/// <summary>
	/// Shows "M" after MS or a nonzero M+, and a single space after MC.
	/// </summary>
	private FixedSizeTextBox memoryIndicator;

	private Panel memoryPanel;

	private FpButton equalsButton;

	private FpButton decimalButton;

	private FpButton zeroButton;

	private FpButton addButton;

	private FpButton threeButton;

	private FpButton twoButton;

	private FpButton oneButton;

	private FpButton subtractButton;

	private FpButton fiveButton;

	private FpButton fourButton;

	private FpButton multiplyButton;

	private FpButton eightButton;

	private FpButton sevenButton;

	private FpButton divideButton;

	private FpButton reciprocalButton;

	private FpButton sqrtButton;

	private FpButton memoryRecallButton;

	private FpButton clearButton;

	private FpButton clearEntryButton;

	private FpButton signButton;

	private FpButton memoryAddButton;

	private FpButton memoryClearButton;

	/// <summary>
	/// Read-only text box that UpdateDisplay writes and DisplayValue parses back into a number.
	/// </summary>
	protected FixedSizeTextBox display;

	private Panel displayPanel;

	private FpButton sixButton;

	private FpButton nineButton;

	private FpButton backspaceButton;

	private FpButton memoryStoreButton;

	private FpButton percentButton;

	private Panel mainPanel;

	/// <summary>
	/// Total kept by MS and M+ and shown by MR; only MC sets it back to zero, and C leaves it
	/// alone.
	/// </summary>
	private double memoryValue;

	/// <summary>
	/// Amount last added by M+ or last recalled by MR; M+ in MemoryRecall state, which has no case
	/// of its own, adds this amount again.
	/// </summary>
	private double lastMemoryValue;

	/// <summary>
	/// Left operand and running total that ApplyOperator updates; shown in OperatorPending,
	/// OperandEntry and EqualsResult.
	/// </summary>
	protected double storedResult;

	/// <summary>
	/// Right operand for ApplyOperator and the value ApplyUnary transforms; shown in UnaryResult
	/// and MemoryRecall.
	/// </summary>
	private double currentOperand;

	/// <summary>
	/// Typed digits held as a whole number, whose real value is entryValue / 10^decimalPlaces;
	/// typing 1 . 2 5 leaves 125 with decimalPlaces 2, read as 1.25.
	/// </summary>
	protected double entryValue;

	/// <summary>
	/// Count of digits after the point during entry, and the precision of the F format used for
	/// display; UpdateDisplay overwrites it with the digit count of any result it shows.
	/// </summary>
	private int decimalPlaces;

	/// <summary>
	/// Text of the operator button still to be applied ("+", "-", "X" or "/"), or null. Equals
	/// leaves it set, so pressing = again repeats the last operation.
	/// </summary>
	private string pendingOperator;

	private CalcState state;

	/// <summary>
	/// Text shown in ErrorState, set by ApplyOperator or ApplyUnary at the moment they enter that
	/// state.
	/// </summary>
	private string errorText;

	private VisualStyles visualStyles;

	/// <summary>
	/// Set by SuspendAutoSize in touch mode; RestoreScale does nothing unless it is true, and
	/// clears it afterwards.
	/// </summary>
	private bool autoSizeSuspended;

	/// <summary>
	/// Parent form's AutoSize from before SuspendAutoSize forced it to true; RestoreScale writes it
	/// back.
	/// </summary>
	private bool savedAutoSize;

	/// <summary>
	/// Guards DisplayValue against re-entry: its UpdateDisplay call raises ValueChanged2, and a
	/// handler may read DisplayValue again.
	/// </summary>
	private bool refreshingDisplay;

	private MouseTapStylusStatusTracker tapTracker;

	/// <summary>
	/// Touch-mode multiplier; at 1.5 a 36 by 30 button becomes 54 by 45. RestoreScale divides by
	/// the value current at that time, so changing it between ApplyScale and RestoreScale leaves
	/// sizes wrong.
	/// </summary>
	private float scaleFactor = 1.5f;

	/// <summary>
	/// Gates ApplyScale and SuspendAutoSize on the device type reported by the tracker attached in
	/// the constructor.
	/// </summary>
	internal bool IsTouchMode => tapTracker.DeviceType == MessageDeviceType.Touch;

	internal float ScaleFactor
	{
		get
		{
			return scaleFactor;
		}
		set
		{
			scaleFactor = value;
		}
	}

	/// <summary>
	/// Raised at the end of every UpdateDisplay call, whether or not the text changed, including
	/// each read of DisplayValue.
	/// </summary>
	public event ValueChangedHandler ValueChanged2;

	protected virtual void OnChange(EventArgs e)
	{
		if (ValueChanged2 != null)
		{
			ValueChanged2(this, e);
		}
	}

	/// <summary>
	/// Attaches the tap tracker and zeroes the calculator state. Then builds every button and the
	/// two framed text boxes inside SuspendLayout/ResumeLayout, so layout runs once at the end.
	/// </summary>
	public CalculatorControl()
	{
		tapTracker = new MouseTapStylusStatusTracker();
		tapTracker.Attach();
		SuspendLayout();
		memoryValue = 0.0;
		lastMemoryValue = 0.0;
		storedResult = 0.0;
		currentOperand = 0.0;
		entryValue = 0.0;
		decimalPlaces = 0;
		pendingOperator = null;
		state = CalcState.Idle;
		errorText = null;
		visualStyles = default(VisualStyles);
		backspaceButton = new FpButton();
		memoryIndicator = new FixedSizeTextBox();
		memoryIndicator.ReadOnly = true;
		memoryPanel = new Panel();
		equalsButton = new FpButton();
		decimalButton = new FpButton();
		zeroButton = new FpButton();
		addButton = new FpButton();
		threeButton = new FpButton();
		twoButton = new FpButton();
		oneButton = new FpButton();
		subtractButton = new FpButton();
		sixButton = new FpButton();
		fiveButton = new FpButton();
		fourButton = new FpButton();
		multiplyButton = new FpButton();
		nineButton = new FpButton();
		eightButton = new FpButton();
		sevenButton = new FpButton();
		divideButton = new FpButton();
		reciprocalButton = new FpButton();
		sqrtButton = new FpButton();
		memoryRecallButton = new FpButton();
		clearButton = new FpButton();
		clearEntryButton = new FpButton();
		signButton = new FpButton();
		memoryAddButton = new FpButton();
		memoryClearButton = new FpButton();
		display = new FixedSizeTextBox();
		display.ReadOnly = true;
		displayPanel = new Panel();
		memoryStoreButton = new FpButton();
		percentButton = new FpButton();
		// Buttons sit on a grid with columns at x 8, 46, 84, 122, 160 and 198 and rows at y 110,
		// 156, 202 and 248. That gives 36-pixel-wide buttons with a 2-pixel gap across and a
		// 16-pixel gap down. Backspace, CE and C form the row at y 64.
		backspaceButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
		backspaceButton.Location = new Point(40, 64);
		backspaceButton.Size = new Size(116, 30);
		backspaceButton.Text = "Backspace";
		// TabStop is false on every child, so tabbing never lands on a button. The handlers' Focus
		// calls keep focus on the calculator itself, where OnKeyDown reads the keys.
		backspaceButton.TabStop = false;
		memoryIndicator.Font = new Font("Arial", 12f, FontStyle.Regular);
		memoryIndicator.Location = new Point(1, 1);
		memoryIndicator.Size = new Size(26, 26);
		memoryIndicator.Dock = DockStyle.Fill;
		memoryIndicator.TextAlign = HorizontalAlignment.Center;
		memoryIndicator.TabStop = false;
		// A black panel with 1-pixel padding around a docked text box draws a one-pixel frame; the
		// display uses the same pattern.
		memoryPanel.BackColor = Color.Black;
		memoryPanel.Padding = new Padding(1);
		memoryPanel.Location = new Point(8, 65);
		memoryPanel.Size = new Size(28, 28);
		memoryPanel.Controls.Add(memoryIndicator);
		memoryPanel.TabStop = false;
		equalsButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
		equalsButton.Location = new Point(198, 248);
		equalsButton.Size = new Size(36, 30);
		equalsButton.Text = "=";
		equalsButton.TabStop = false;
		decimalButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
		decimalButton.Location = new Point(122, 248);
		decimalButton.Size = new Size(36, 30);
		decimalButton.Text = ".";
		decimalButton.TabStop = false;
		zeroButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
		zeroButton.Location = new Point(46, 248);
		zeroButton.Size = new Size(36, 30);
		// OnDigitClick converts the digit buttons' Text to a number, so each label must stay a
		// single numeral.
		zeroButton.Text = "0";
		zeroButton.TabStop = false;
		addButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
		addButton.Location = new Point(160, 248);
		addButton.Size = new Size(36, 30);
		addButton.Text = "+";
		addButton.TabStop = false;
		threeButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
		threeButton.Location = new Point(122, 202);
		threeButton.Size = new Size(36, 30);
		threeButton.Text = "3";
		threeButton.TabStop = false;
		twoButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
		twoButton.Location = new Point(84, 202);
		twoButton.Size = new Size(36, 30);
		twoButton.Text = "2";
		twoButton.TabStop = false;
		oneButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
		oneButton.Location = new Point(46, 202);
		oneButton.Size = new Size(36, 30);
		oneButton.Text = "1";
		oneButton.TabStop = false;
		subtractButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
		subtractButton.Location = new Point(160, 202);
		subtractButton.Size = new Size(36, 30);
		subtractButton.Text = "-";
		subtractButton.TabStop = false;
		sixButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
		sixButton.Location = new Point(122, 156);
		sixButton.Size = new Size(36, 30);
		sixButton.Text = "6";
		sixButton.TabStop = false;
		fiveButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
		fiveButton.Location = new Point(84, 156);
		fiveButton.Size = new Size(36, 30);
		fiveButton.Text = "5";
		fiveButton.TabStop = false;
		fourButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
		fourButton.Location = new Point(46, 156);
		fourButton.Size = new Size(36, 30);
		fourButton.Text = "4";
		fourButton.TabStop = false;
		multiplyButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
		multiplyButton.Location = new Point(160, 156);
		multiplyButton.Size = new Size(36, 30);
		// Operator button text doubles as the operator code that ApplyOperator compares, so this
		// label must stay "X" for multiplication to work.
		multiplyButton.Text = "X";
		multiplyButton.TabStop = false;
		nineButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
		nineButton.Location = new Point(122, 110);
		nineButton.Size = new Size(36, 30);
		nineButton.Text = "9";
		nineButton.TabStop = false;
		eightButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
		eightButton.Location = new Point(84, 110);
		eightButton.Size = new Size(36, 30);
		eightButton.Text = "8";
		eightButton.TabStop = false;
		sevenButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
		sevenButton.Location = new Point(46, 110);
		sevenButton.Size = new Size(36, 30);
		sevenButton.Text = "7";
		sevenButton.TabStop = false;
		divideButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
		divideButton.Location = new Point(160, 110);
		divideButton.Size = new Size(36, 30);
		divideButton.Text = "/";
		divideButton.TabStop = false;
		reciprocalButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
		reciprocalButton.Location = new Point(198, 202);
		reciprocalButton.Size = new Size(36, 30);
		// ApplyUnary matches "1/x" and "sqrt" exactly; with any other label the operand passes
		// through unchanged.
		reciprocalButton.Text = "1/x";
		reciprocalButton.TabStop = false;
		sqrtButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
		sqrtButton.Location = new Point(198, 110);
		sqrtButton.Size = new Size(36, 30);
		sqrtButton.Text = "sqrt";
		sqrtButton.TabStop = false;
		memoryRecallButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
		memoryRecallButton.Location = new Point(8, 156);
		memoryRecallButton.Size = new Size(36, 30);
		memoryRecallButton.Text = "MR";
		memoryRecallButton.TabStop = false;
		clearButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
		clearButton.Location = new Point(198, 64);
		clearButton.Size = new Size(36, 30);
		clearButton.Text = "C";
		clearButton.TabStop = false;
		clearEntryButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
		clearEntryButton.Location = new Point(160, 64);
		clearEntryButton.Size = new Size(36, 30);
		clearEntryButton.Text = "CE";
		clearEntryButton.TabStop = false;
		signButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
		signButton.Location = new Point(84, 248);
		signButton.Size = new Size(36, 30);
		signButton.Text = "+/-";
		signButton.TabStop = false;
		memoryAddButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
		memoryAddButton.Location = new Point(8, 248);
		memoryAddButton.Size = new Size(36, 30);
		memoryAddButton.Text = "M+";
		memoryAddButton.TabStop = false;
		memoryClearButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
		memoryClearButton.Location = new Point(8, 110);
		memoryClearButton.Size = new Size(36, 30);
		memoryClearButton.Text = "MC";
		memoryClearButton.TabStop = false;
		display.Font = new Font("Microsoft Sans Serif", 12.25f, FontStyle.Regular);
		display.Location = new Point(1, 1);
		display.Size = new Size(220, 26);
		display.Text = "0";
		display.TextAlign = HorizontalAlignment.Right;
		display.Dock = DockStyle.Fill;
		display.TabStop = false;
		displayPanel.Padding = new Padding(1);
		displayPanel.BackColor = Color.Black;
		displayPanel.Location = new Point(8, 17);
		displayPanel.Size = new Size(222, 28);
		displayPanel.TabStop = false;
		displayPanel.Controls.Add(display);
		memoryStoreButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
		memoryStoreButton.Location = new Point(8, 202);
		memoryStoreButton.Size = new Size(36, 30);
		memoryStoreButton.Text = "MS";
		memoryStoreButton.TabStop = false;
		percentButton.Location = new Point(198, 156);
		percentButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
		percentButton.Size = new Size(36, 30);
		percentButton.Text = "%";
		percentButton.TabStop = false;
		// Each digit button shares one handler that reads the digit from the sender's Text. The
		// four operators likewise share OnOperatorClick, and sqrt and 1/x share OnUnaryClick.
		zeroButton.Click += OnDigitClick;
		oneButton.Click += OnDigitClick;
		twoButton.Click += OnDigitClick;
		threeButton.Click += OnDigitClick;
		fourButton.Click += OnDigitClick;
		fiveButton.Click += OnDigitClick;
		sixButton.Click += OnDigitClick;
		sevenButton.Click += OnDigitClick;
		eightButton.Click += OnDigitClick;
		nineButton.Click += OnDigitClick;
		// Clicking the read-only display hands focus back to the calculator, so keyboard entry
		// keeps working.
		display.Click += OnDisplayClick;
		addButton.Click += OnOperatorClick;
		subtractButton.Click += OnOperatorClick;
		divideButton.Click += OnOperatorClick;
		multiplyButton.Click += OnOperatorClick;
		signButton.Click += OnSignClick;
		equalsButton.Click += OnEqualsClick;
		clearButton.Click += OnClearClick;
		clearEntryButton.Click += OnClearEntryClick;
		decimalButton.Click += OnDecimalClick;
		sqrtButton.Click += OnUnaryClick;
		percentButton.Click += OnPercentClick;
		reciprocalButton.Click += OnUnaryClick;
		memoryRecallButton.Click += OnMemoryRecallClick;
		memoryAddButton.Click += OnMemoryAddClick;
		backspaceButton.Click += OnBackspaceClick;
		memoryClearButton.Click += OnMemoryClearClick;
		memoryStoreButton.Click += OnMemoryStoreClick;
		// The bordered main panel sits 1 pixel inside a client area 2 pixels larger each way,
		// leaving a one-pixel margin on every side.
		mainPanel = new Panel();
		mainPanel.Location = new Point(1, 1);
		mainPanel.Size = new Size(242, 293);
		mainPanel.BorderStyle = BorderStyle.FixedSingle;
		ClientSize = new Size(244, 295);
		Controls.Add(mainPanel);
		mainPanel.Controls.Add(backspaceButton);
		mainPanel.Controls.Add(memoryStoreButton);
		mainPanel.Controls.Add(percentButton);
		mainPanel.Controls.Add(memoryPanel);
		mainPanel.Controls.Add(equalsButton);
		mainPanel.Controls.Add(decimalButton);
		mainPanel.Controls.Add(zeroButton);
		mainPanel.Controls.Add(addButton);
		mainPanel.Controls.Add(threeButton);
		mainPanel.Controls.Add(twoButton);
		mainPanel.Controls.Add(oneButton);
		mainPanel.Controls.Add(subtractButton);
		mainPanel.Controls.Add(sixButton);
		mainPanel.Controls.Add(fiveButton);
		mainPanel.Controls.Add(fourButton);
		mainPanel.Controls.Add(multiplyButton);
		mainPanel.Controls.Add(nineButton);
		mainPanel.Controls.Add(eightButton);
		mainPanel.Controls.Add(sevenButton);
		mainPanel.Controls.Add(divideButton);
		mainPanel.Controls.Add(reciprocalButton);
		mainPanel.Controls.Add(sqrtButton);
		mainPanel.Controls.Add(memoryRecallButton);
		mainPanel.Controls.Add(clearButton);
		mainPanel.Controls.Add(clearEntryButton);
		mainPanel.Controls.Add(signButton);
		mainPanel.Controls.Add(memoryAddButton);
		mainPanel.Controls.Add(memoryClearButton);
		mainPanel.Controls.Add(displayPanel);
		TabIndex = 0;
		ResumeLayout();
	}

	/// <summary>
	/// Passes disposing false, so the Dispose override skips all of its cleanup and only the base
	/// call runs.
	/// </summary>
	~CalculatorControl()
	{
		Dispose(disposing: false);
	}

	/// <summary>
	/// Undoes ApplyScale by dividing every size and location by scaleFactor and restoring saved
	/// text box fonts, then gives the parent form back its AutoSize. It acts only after
	/// SuspendAutoSize set its flag. ApplyScale must also have run since then, because
	/// UnscaleControl unboxes every text box's Tag.
	/// </summary>
	internal void RestoreScale()
	{
		if (autoSizeSuspended)
		{
			SuspendLayout();
			UnscaleControl(this);
			if (Parent != null && Parent is Form)
			{
				(Parent as Form).AutoSize = savedAutoSize;
			}
			ResumeLayout(performLayout: true);
			autoSizeSuspended = false;
		}
	}

	/// <summary>
	/// Multiplies the size and location of the control and each descendant by scaleFactor in one
	/// layout pass; outside touch mode it does nothing. Running it twice without RestoreScale in
	/// between scales twice and saves already-scaled fonts.
	/// </summary>
	internal void ApplyScale()
	{
		if (IsTouchMode)
		{
			SuspendLayout();
			ScaleControl(this);
			ResumeLayout(performLayout: true);
		}
	}

	/// <summary>
	/// Remembers the parent form's AutoSize and forces it to true while scaled. The flag is set
	/// even when the parent is not a form, and RestoreScale then only unscales.
	/// </summary>
	internal void SuspendAutoSize()
	{
		if (IsTouchMode)
		{
			if (Parent is Form form)
			{
				savedAutoSize = form.AutoSize;
				form.AutoSize = true;
			}
			autoSizeSuspended = true;
		}
	}

	/// <summary>
	/// Walks the tree depth first, starting from the calculator itself when given this. A text box
	/// gets a scaled font, with its old font parked in Tag, and its children are not visited. Any
	/// other control is resized and moved, then each child is handled the same way.
	/// </summary>
	private void ScaleControl(Control control)
	{
		if (control is TextBox textBox)
		{
			textBox.Tag = new TextBoxState2
			{
				HasFont = true,
				SavedFont = textBox.Font
			};
			textBox.Font = FontScaler.Scale(textBox.Font, scaleFactor);
			textBox.Location = ScalePoint(textBox.Location);
			textBox.Size = ScaleSize(textBox.Size);
			return;
		}
		control.Size = ScaleSize(control.Size);
		control.Location = ScalePoint(control.Location);
		foreach (Control child in control.Controls)
		{
			ScaleControl(child);
		}
	}

	/// <summary>
	/// Reverses ScaleControl over the same tree. The scaled font is disposed before the saved one
	/// is put back. A Tag holding anything other than a TextBoxState2, null included, makes the
	/// unboxing cast throw.
	/// </summary>
	private void UnscaleControl(Control control)
	{
		if (control is TextBox textBox)
		{
			TextBoxState2 textBoxState = (TextBoxState2)textBox.Tag;
			if (textBoxState.HasFont)
			{
				textBox.Font.Dispose();
				textBox.Font = textBoxState.SavedFont;
			}
			textBox.Location = UnscalePoint(textBox.Location);
			textBox.Size = UnscaleSize(textBox.Size);
			return;
		}
		control.Location = UnscalePoint(control.Location);
		control.Size = UnscaleSize(control.Size);
		foreach (Control child in control.Controls)
		{
			UnscaleControl(child);
		}
	}

	/// <summary>
	/// Rounds each scaled dimension with Math.Round, which sends halves to the even neighbour. At
	/// 1.5, a value of 17 becomes 25.5 and then 26.
	/// </summary>
	private Size ScaleSize(Size size)
	{
		return new Size((int)Math.Round((double)((float)size.Width * scaleFactor)), (int)Math.Round((double)((float)size.Height * scaleFactor)));
	}

	private Point ScalePoint(Point point)
	{
		return new Point((int)Math.Round((double)((float)point.X * scaleFactor)), (int)Math.Round((double)((float)point.Y * scaleFactor)));
	}

	/// <summary>
	/// Inverse of ScaleSize. At 1.5 every integer survives the round trip: rounding moves a scaled
	/// value by at most 0.5, which is at most a third after dividing. For example, 26 / 1.5 = 17.33
	/// rounds back to 17.
	/// </summary>
	private Size UnscaleSize(Size size)
	{
		return new Size((int)Math.Round((double)((float)size.Width / scaleFactor)), (int)Math.Round((double)((float)size.Height / scaleFactor)));
	}

	private Point UnscalePoint(Point point)
	{
		return new Point((int)Math.Round((double)((float)point.X / scaleFactor)), (int)Math.Round((double)((float)point.Y / scaleFactor)));
	}

	/// <summary>
	/// True only when the boxed value is one of eleven numeric primitive types, byte being tested
	/// last. Null, char, bool and numeric strings all give false.
	/// </summary>
	internal static bool IsNumericValue(object value)
	{
		if (!(value is double) && !(value is float) && !(value is decimal) && !(value is long) && !(value is int) && !(value is short) && !(value is sbyte) && !(value is ulong) && !(value is uint) && !(value is ushort))
		{
			return value is byte;
		}
		return true;
	}

	/// <summary>
	/// Maps keys onto the same handlers the buttons use, passing the matching button as sender,
	/// because the handlers read the digit or operator from its Text. Delete goes through
	/// PerformClick, which raises the C button's Click. Keys not listed do nothing beyond the base
	/// call.
	/// </summary>
	protected override void OnKeyDown(KeyEventArgs e)
	{
		base.OnKeyDown(e);
		switch (e.KeyCode)
		{
		case Keys.Delete:
			clearButton.PerformClick();
			break;
		case Keys.D0:
		case Keys.NumPad0:
			OnDigitClick(zeroButton, EventArgs.Empty);
			break;
		case Keys.D1:
		case Keys.NumPad1:
			OnDigitClick(oneButton, EventArgs.Empty);
			break;
		case Keys.D2:
		case Keys.NumPad2:
			OnDigitClick(twoButton, EventArgs.Empty);
			break;
		case Keys.D3:
		case Keys.NumPad3:
			OnDigitClick(threeButton, EventArgs.Empty);
			break;
		case Keys.D4:
		case Keys.NumPad4:
			OnDigitClick(fourButton, EventArgs.Empty);
			break;
		case Keys.D5:
		case Keys.NumPad5:
			OnDigitClick(fiveButton, EventArgs.Empty);
			break;
		case Keys.D6:
		case Keys.NumPad6:
			OnDigitClick(sixButton, EventArgs.Empty);
			break;
		case Keys.D7:
		case Keys.NumPad7:
			OnDigitClick(sevenButton, EventArgs.Empty);
			break;
		case Keys.D8:
		case Keys.NumPad8:
			// Shift+8 gives * on a US layout; Shift with NumPad8 is treated the same way.
			if (e.Shift)
			{
				OnOperatorClick(multiplyButton, EventArgs.Empty);
			}
			else
			{
				OnDigitClick(eightButton, EventArgs.Empty);
			}
			break;
		case Keys.D9:
		case Keys.NumPad9:
			OnDigitClick(nineButton, EventArgs.Empty);
			break;
		case Keys.Add:
			OnOperatorClick(addButton, EventArgs.Empty);
			break;
		// Unshifted = means equals, while Shift+= (the + character on a US layout) means addition.
		case Keys.Oemplus:
			if (e.Shift)
			{
				OnOperatorClick(addButton, EventArgs.Empty);
			}
			else
			{
				OnEqualsClick(equalsButton, EventArgs.Empty);
			}
			break;
		// This key divides whether or not Shift is held.
		case Keys.OemQuestion:
			OnOperatorClick(divideButton, EventArgs.Empty);
			break;
		case Keys.OemPeriod:
			OnDecimalClick(decimalButton, EventArgs.Empty);
			break;
		case Keys.Subtract:
		case Keys.OemMinus:
			OnOperatorClick(subtractButton, EventArgs.Empty);
			break;
		case Keys.Divide:
			OnOperatorClick(divideButton, EventArgs.Empty);
			break;
		case Keys.Multiply:
			OnOperatorClick(multiplyButton, EventArgs.Empty);
			break;
		case Keys.Decimal:
			OnDecimalClick(decimalButton, EventArgs.Empty);
			break;
		case Keys.Back:
			OnBackspaceClick(backspaceButton, EventArgs.Empty);
			break;
		}
	}

	/// <summary>
	/// Appends one digit to entryValue. After any result or operator state, a digit starts a new
	/// number from zero in Idle; after =, it also drops the pending operator so a fresh calculation
	/// begins. A negative entry grows away from zero: -3 then 7 gives -30 - 7 = -37. ErrorState
	/// ignores digits.
	/// </summary>
	private void OnDigitClick(object sender, EventArgs e)
	{
		if (state != CalcState.ErrorState)
		{
			if (state == CalcState.EqualsResult)
			{
				pendingOperator = null;
			}
			if (state != CalcState.Idle && state != CalcState.DecimalEntry)
			{
				entryValue = 0.0;
				state = CalcState.Idle;
			}
			FpButton obj = (FpButton)sender;
			entryValue *= 10.0;
			if (entryValue < 0.0)
			{
				entryValue -= Convert.ToDouble(obj.Text);
			}
			else
			{
				entryValue += Convert.ToDouble(obj.Text);
			}
			if (state == CalcState.DecimalEntry)
			{
				decimalPlaces++;
			}
			else
			{
				// Outside decimal entry the count is reset, clearing the value UpdateDisplay left
				// from a previous result.
				decimalPlaces = 0;
			}
			UpdateDisplay(state);
		}
		Focus();
	}

	/// <summary>
	/// Redraws the display from the current state, then parses its text with the current culture
	/// and, failing that, the invariant one. If both parses fail, as with "Error" or "Undefined",
	/// TryParse leaves result at 0.
	/// </summary>
	public double DisplayValue
	{
		get
		{
			if (!refreshingDisplay)
			{
				refreshingDisplay = true;
				try
				{
					UpdateDisplay(state);
				}
				finally
				{
					refreshingDisplay = false;
				}
			}
			double result = 0.0;
			if (!double.TryParse(display.Text, NumberStyles.Any, (IFormatProvider)CultureInfo.CurrentCulture, out result))
			{
				double.TryParse(display.Text, NumberStyles.Any, (IFormatProvider)CultureInfo.InvariantCulture, out result);
			}
			return result;
		}
	}

	/// <summary>
	/// Pushes the style to each of the 27 buttons, while the panels and text boxes keep their own
	/// look; a new button must be added here to follow the setting.
	/// </summary>
	public VisualStyles ButtonVisualStyles
	{
		get
		{
			return visualStyles;
		}
		set
		{
			visualStyles = value;
			equalsButton.VisualStyles = value;
			decimalButton.VisualStyles = value;
			zeroButton.VisualStyles = value;
			addButton.VisualStyles = value;
			threeButton.VisualStyles = value;
			twoButton.VisualStyles = value;
			oneButton.VisualStyles = value;
			subtractButton.VisualStyles = value;
			fiveButton.VisualStyles = value;
			fourButton.VisualStyles = value;
			multiplyButton.VisualStyles = value;
			eightButton.VisualStyles = value;
			sevenButton.VisualStyles = value;
			divideButton.VisualStyles = value;
			reciprocalButton.VisualStyles = value;
			sqrtButton.VisualStyles = value;
			memoryRecallButton.VisualStyles = value;
			clearButton.VisualStyles = value;
			clearEntryButton.VisualStyles = value;
			signButton.VisualStyles = value;
			memoryAddButton.VisualStyles = value;
			memoryClearButton.VisualStyles = value;
			sixButton.VisualStyles = value;
			nineButton.VisualStyles = value;
			backspaceButton.VisualStyles = value;
			memoryStoreButton.VisualStyles = value;
			percentButton.VisualStyles = value;
		}
	}

	/// <summary>
	/// Chooses the value to show from displayState, which can differ from state; for example,
	/// callers pass OperatorPending to show a freshly folded storedResult. The error test uses the
	/// field state instead, so any call made after an error shows errorText.
	/// </summary>
	private void UpdateDisplay(CalcState displayState)
	{
		if (state != CalcState.ErrorState)
		{
			string text = null;
			switch (displayState)
			{
			case CalcState.Idle:
				// In Idle decimalPlaces is normally 0, so a whole number shows with no separator.
				text = entryValue.ToString("F" + decimalPlaces.ToString());
				break;
			case CalcState.DecimalEntry:
			{
				// Divides the digits back into place: 125 with two places is 1.25, formatted with
				// F2.
				double pow = entryValue;
				pow /= Math.Pow(10.0, decimalPlaces);
				text = pow.ToString("F" + decimalPlaces.ToString());
				break;
			}
			case CalcState.OperatorPending:
			case CalcState.OperandEntry:
			case CalcState.EqualsResult:
			{
				// The digit count comes from the F15 text with trailing zeros trimmed. 2.5 gives
				// "2.5", one place after the separator. 3 gives "3." and zero places. The count is
				// written back into decimalPlaces and used as the display precision.
				int num = 0;
				string text2 = storedResult.ToString("F15").TrimEnd('0');
				int num2 = text2.IndexOf(RegionalSettings.DefaultSettings.DecimalSeparator, 0, text2.Length);
				if (num2 != -1)
				{
					num = text2.Length - 1 - num2;
				}
				decimalPlaces = num;
				text = storedResult.ToString("F" + decimalPlaces.ToString());
				break;
			}
			case CalcState.UnaryResult:
			case CalcState.MemoryRecall:
			{
				int num3 = 0;
				string text3 = currentOperand.ToString("F15").TrimEnd('0');
				int num4 = text3.IndexOf(RegionalSettings.DefaultSettings.DecimalSeparator, 0, text3.Length);
				if (num4 != -1)
				{
					num3 = text3.Length - 1 - num4;
				}
				decimalPlaces = num3;
				text = currentOperand.ToString("F" + decimalPlaces.ToString());
				break;
			}
			}
			display.Text = text;
		}
		else
		{
			display.Text = errorText;
		}
		OnChange(EventArgs.Empty);
	}

	/// <summary>
	/// Switches to DecimalEntry. After =, it starts over at 0, clearing the stored result and
	/// operand. After an operator, unary or memory result, it only clears the entry and keeps
	/// storedResult and pendingOperator for the coming operand. In Idle the typed digits are kept,
	/// a second point changes nothing, and ErrorState is left as it is. Only the after-= case
	/// redraws, showing 0.
	/// </summary>
	private void OnDecimalClick(object sender, EventArgs e)
	{
		bool flag = false;
		if (state == CalcState.EqualsResult)
		{
			entryValue = 0.0;
			currentOperand = 0.0;
			storedResult = 0.0;
			decimalPlaces = 0;
			flag = true;
		}
		else if (state == CalcState.OperandEntry || state == CalcState.OperatorPending || state == CalcState.UnaryResult || state == CalcState.MemoryRecall)
		{
			entryValue = 0.0;
			decimalPlaces = 0;
		}
		if (state != CalcState.ErrorState)
		{
			state = CalcState.DecimalEntry;
		}
		if (flag)
		{
			UpdateDisplay(state);
		}
		Focus();
	}

	/// <summary>
	/// Resets through SetDisplayValue(0), leaving EqualsResult with no pending operator; this also
	/// leaves ErrorState, and memory is untouched.
	/// </summary>
	private void OnClearClick(object sender, EventArgs e)
	{
		SetDisplayValue(0.0);
		Focus();
	}

	/// <summary>
	/// Clears only the current entry and operand, so storedResult and pendingOperator survive: 5 +
	/// 3 CE 4 = gives 9. Setting Idle also leaves ErrorState.
	/// </summary>
	private void OnClearEntryClick(object sender, EventArgs e)
	{
		entryValue = 0.0;
		currentOperand = 0.0;
		decimalPlaces = 0;
		state = CalcState.Idle;
		UpdateDisplay(CalcState.Idle);
		Focus();
	}

	/// <summary>
	/// Negates whichever value the current state shows. In OperatorPending, OperandEntry and
	/// ErrorState nothing is negated, but the display is still redrawn.
	/// </summary>
	private void OnSignClick(object sender, EventArgs e)
	{
		switch (state)
		{
		case CalcState.Idle:
		case CalcState.DecimalEntry:
			entryValue *= -1.0;
			break;
		case CalcState.EqualsResult:
			storedResult *= -1.0;
			break;
		case CalcState.UnaryResult:
		case CalcState.MemoryRecall:
			currentOperand *= -1.0;
			break;
		}
		UpdateDisplay(state);
		Focus();
	}

	/// <summary>
	/// Loads value as if it were the result of =. Entry, stored result and operand all become
	/// value, any pending operator is dropped, and the state becomes EqualsResult. decimalPlaces is
	/// set back to 0 once the display is drawn.
	/// </summary>
	public void SetDisplayValue(double value)
	{
		int num = 0;
		string text = value.ToString("F15").TrimEnd('0');
		int num2 = text.IndexOf(RegionalSettings.DefaultSettings.DecimalSeparator, 0, text.Length);
		if (num2 != -1)
		{
			num = text.Length - 1 - num2;
		}
		entryValue = value;
		decimalPlaces = num;
		storedResult = value;
		currentOperand = value;
		pendingOperator = null;
		state = CalcState.EqualsResult;
		UpdateDisplay(CalcState.EqualsResult);
		decimalPlaces = 0;
	}

	/// <summary>
	/// Records an operator. With typed entry or a recalled memory value, the first operator copies
	/// the operand into storedResult, and a later one folds the previous operator in first: 2 + 3 X
	/// shows 5 and waits to multiply. After a unary result, that result becomes the left operand.
	/// Pressing an operator while one is pending, or after =, only replaces it. ErrorState matches
	/// no branch.
	/// </summary>
	private void OnOperatorClick(object sender, EventArgs e)
	{
		FpButton fpButton = (FpButton)sender;
		if (state == CalcState.Idle || state == CalcState.DecimalEntry || state == CalcState.MemoryRecall)
		{
			if (state == CalcState.Idle || state == CalcState.DecimalEntry)
			{
				currentOperand = entryValue / Math.Pow(10.0, decimalPlaces);
			}
			// The state is set before ApplyOperator runs, so an ErrorState set by a division by
			// zero is not overwritten.
			state = CalcState.OperatorPending;
			if (pendingOperator == null)
			{
				pendingOperator = fpButton.Text;
				storedResult = currentOperand;
			}
			else
			{
				ApplyOperator(pendingOperator);
				UpdateDisplay(CalcState.OperatorPending);
				pendingOperator = fpButton.Text;
			}
		}
		else if (state == CalcState.UnaryResult)
		{
			state = CalcState.OperatorPending;
			pendingOperator = fpButton.Text;
			storedResult = currentOperand;
		}
		else if (state == CalcState.OperatorPending)
		{
			state = CalcState.OperatorPending;
			if (pendingOperator != null)
			{
				pendingOperator = fpButton.Text;
			}
		}
		else if (state == CalcState.EqualsResult)
		{
			// The previous result stays in storedResult, and OperandEntry tells equals to use it
			// as the right operand too, so 4 X = gives 16.
			pendingOperator = fpButton.Text;
			state = CalcState.OperandEntry;
		}
		else if (state == CalcState.OperandEntry)
		{
			pendingOperator = fpButton.Text;
			state = CalcState.OperandEntry;
		}
		Focus();
	}

	/// <summary>
	/// Folds currentOperand into storedResult with the operator named by its button text. Division
	/// by zero leaves storedResult unchanged and enters ErrorState with a message looked up from
	/// resources. Any other text does nothing.
	/// </summary>
	private void ApplyOperator(string op)
	{
		if (!(op == "+"))
		{
			if (!(op == "-"))
			{
				if (!(op == "X"))
				{
					if (!(op == "/"))
					{
						return;
					}
					if (currentOperand == 0.0)
					{
						state = CalcState.ErrorState;
						errorText = SpreadResources.p_ab.GetString("Calculator.DivideByZero");
					}
					else
					{
						storedResult /= currentOperand;
					}
				}
				else
				{
					storedResult *= currentOperand;
				}
			}
			else
			{
				storedResult -= currentOperand;
			}
		}
		else
		{
			storedResult += currentOperand;
		}
	}

	/// <summary>
	/// Completes the pending operation. After typing, the typed value is the right operand; in
	/// OperandEntry, the stored result is. Otherwise the operand from the previous step is reused,
	/// so 2 + 3 = = shows 5 then 8, and 2 + = shows 4. Without a pending operator the state may
	/// change, but the display is not redrawn.
	/// </summary>
	private void OnEqualsClick(object sender, EventArgs e)
	{
		if (state != CalcState.ErrorState)
		{
			if (state == CalcState.Idle || state == CalcState.DecimalEntry)
			{
				currentOperand = entryValue / Math.Pow(10.0, decimalPlaces);
				state = CalcState.EqualsResult;
			}
			else if (state == CalcState.OperandEntry)
			{
				currentOperand = storedResult;
				state = CalcState.EqualsResult;
			}
			if (pendingOperator != null)
			{
				// Set before ApplyOperator runs so that a division-by-zero ErrorState from it is
				// kept.
				state = CalcState.EqualsResult;
				ApplyOperator(pendingOperator);
				UpdateDisplay(CalcState.EqualsResult);
			}
		}
		Focus();
	}

	private void OnPercentClick(object sender, EventArgs e)
	{
		// Percent is taken of the stored result. For example, with storedResult 200 and entryValue
		// 15 the result is 30. entryValue is first divided by 10^decimalPlaces, and the state
		// is not changed.
		currentOperand = storedResult / 100.0 * (entryValue / Math.Pow(10.0, decimalPlaces));
		entryValue = currentOperand;
		UpdateDisplay(CalcState.UnaryResult);
		Focus();
	}

	/// <summary>
	/// Applies sqrt or 1/x to the value the state shows and, when an operator is waiting, folds the
	/// result in straight away. In ErrorState no branch matches, so the click only refocuses.
	/// </summary>
	private void OnUnaryClick(object sender, EventArgs e)
	{
		FpButton fpButton = (FpButton)sender;
		if (state == CalcState.Idle || state == CalcState.DecimalEntry)
		{
			state = CalcState.UnaryResult;
			currentOperand = entryValue / Math.Pow(10.0, decimalPlaces);
			if (!ApplyUnary(fpButton.Text))
			{
				// ApplyUnary has already entered ErrorState, so this call shows errorText
				// whichever state is passed.
				UpdateDisplay(CalcState.ErrorState);
				Focus();
				return;
			}
			// With typed entry and an operator pending, 9 + 16 sqrt gives an operand of 4 and then
			// storedResult 13, which is shown. The operator is cleared and the state stays
			// UnaryResult, so the next operator takes 13 as its left operand.
			if (pendingOperator == null)
			{
				UpdateDisplay(CalcState.UnaryResult);
			}
			else
			{
				ApplyOperator(pendingOperator);
				currentOperand = storedResult;
				UpdateDisplay(CalcState.OperatorPending);
				pendingOperator = null;
			}
		}
		else if (state == CalcState.UnaryResult || (pendingOperator == null && (state == CalcState.OperatorPending || state == CalcState.MemoryRecall)))
		{
			state = CalcState.UnaryResult;
			pendingOperator = null;
			if (!ApplyUnary(fpButton.Text))
			{
				UpdateDisplay(CalcState.ErrorState);
				Focus();
				return;
			}
			UpdateDisplay(CalcState.UnaryResult);
		}
		else if (pendingOperator != null && (state == CalcState.OperatorPending || state == CalcState.MemoryRecall))
		{
			state = CalcState.UnaryResult;
			if (!ApplyUnary(fpButton.Text))
			{
				UpdateDisplay(CalcState.ErrorState);
				Focus();
				return;
			}
			ApplyOperator(pendingOperator);
			currentOperand = storedResult;
			UpdateDisplay(CalcState.OperatorPending);
			pendingOperator = null;
		}
		else if (state == CalcState.EqualsResult || state == CalcState.OperandEntry)
		{
			// After =, or in OperandEntry, the stored result is transformed and any pending
			// operator is dropped.
			state = CalcState.UnaryResult;
			pendingOperator = null;
			currentOperand = storedResult;
			if (!ApplyUnary(fpButton.Text))
			{
				UpdateDisplay(CalcState.ErrorState);
				Focus();
				return;
			}
			UpdateDisplay(CalcState.UnaryResult);
		}
		Focus();
	}

	/// <summary>
	/// Returns false after entering ErrorState for 1/x of zero or the square root of a negative
	/// number, leaving currentOperand unchanged. Any other text returns true and changes nothing.
	/// </summary>
	private bool ApplyUnary(string op)
	{
		switch (op)
		{
		case "1/x":
			if (currentOperand == 0.0)
			{
				state = CalcState.ErrorState;
				errorText = "Error";
				return false;
			}
			currentOperand = 1.0 / currentOperand;
			break;
		case "sqrt":
			if (currentOperand < 0.0)
			{
				state = CalcState.ErrorState;
				errorText = "Undefined";
				return false;
			}
			currentOperand = Math.Sqrt(currentOperand);
			break;
		}
		return true;
	}

	/// <summary>
	/// Stores entryValue, scaled by decimalPlaces during entry, then clears the entry and
	/// switches to MemoryRecall so that the next operator uses the stored value.
	/// </summary>
	private void OnMemoryStoreClick(object sender, EventArgs e)
	{
		memoryValue = (state == CalcState.Idle || state == CalcState.DecimalEntry) ? entryValue / Math.Pow(10.0, decimalPlaces) : entryValue;
		memoryIndicator.Text = "M";
		entryValue = 0.0;
		currentOperand = memoryValue;
		// Setting MemoryRecall here also takes the calculator out of ErrorState, since nothing in
		// this handler checks for it.
		state = CalcState.MemoryRecall;
		Focus();
	}

	/// <summary>
	/// Adds the value the current state shows to memory and turns the indicator on. A zero value or
	/// ErrorState returns early, leaving memory, indicator and focus unchanged. MemoryRecall has no
	/// case, so M+ there re-adds lastMemoryValue: after MR shows 5, M+ makes memory 10. Typed entry
	/// is first scaled by decimalPlaces and then treated as a recalled value.
	/// </summary>
	private void OnMemoryAddClick(object sender, EventArgs e)
	{
		switch (state)
		{
		case CalcState.Idle:
		case CalcState.DecimalEntry:
			if (entryValue == 0.0)
			{
				return;
			}
			currentOperand = entryValue / Math.Pow(10.0, decimalPlaces);
			lastMemoryValue = currentOperand;
			state = CalcState.MemoryRecall;
			break;
		case CalcState.UnaryResult:
			if (currentOperand == 0.0)
			{
				return;
			}
			lastMemoryValue = currentOperand;
			break;
		case CalcState.OperatorPending:
		case CalcState.OperandEntry:
		case CalcState.EqualsResult:
			if (storedResult == 0.0)
			{
				return;
			}
			lastMemoryValue = storedResult;
			break;
		case CalcState.ErrorState:
			return;
		}
		memoryValue += lastMemoryValue;
		memoryIndicator.Text = "M";
		Focus();
	}

	/// <summary>
	/// Makes the memory value the current operand and shows it. After =, the pending operator is
	/// dropped so the recalled value starts a new calculation. Otherwise a pending operator stays,
	/// so 5 + MR = with 3 in memory gives 8.
	/// </summary>
	private void OnMemoryRecallClick(object sender, EventArgs e)
	{
		if (state != CalcState.ErrorState)
		{
			if (state == CalcState.EqualsResult)
			{
				pendingOperator = null;
			}
			currentOperand = memoryValue;
			lastMemoryValue = memoryValue;
			state = CalcState.MemoryRecall;
			UpdateDisplay(CalcState.MemoryRecall);
		}
		Focus();
	}

	/// <summary>
	/// Clears memory and blanks the indicator with a space; ignored in ErrorState.
	/// </summary>
	private void OnMemoryClearClick(object sender, EventArgs e)
	{
		if (state != CalcState.ErrorState)
		{
			memoryIndicator.Text = " ";
			lastMemoryValue = 0.0;
			memoryValue = 0.0;
		}
		Focus();
	}

	/// <summary>
	/// Drops the last typed digit by dividing by 10 and rounding toward zero, so 125 becomes 12 and
	/// -125 becomes -12. With decimal places it removes one, so 1.25 becomes 1.2, and once none
	/// remain the state returns to Idle. In any other state only the display is redrawn.
	/// </summary>
	private void OnBackspaceClick(object sender, EventArgs e)
	{
		if (state == CalcState.Idle || state == CalcState.DecimalEntry)
		{
			if (entryValue >= 0.0)
			{
				entryValue = Math.Floor(entryValue / 10.0);
			}
			else
			{
				entryValue = Math.Ceiling(entryValue / 10.0);
			}
			if (decimalPlaces > 0)
			{
				decimalPlaces--;
				if (decimalPlaces == 0)
				{
					state = CalcState.Idle;
				}
			}
		}
		UpdateDisplay(state);
		Focus();
	}

	private void OnDisplayClick(object sender, EventArgs e)
	{
		Focus();
	}

	/// <summary>
	/// Cleans up only when called with disposing true on a control not yet disposed. It detaches
	/// and releases the tap tracker, removes every handler wired in the constructor and disposes
	/// each child control, then suppresses finalization. The base call runs on both paths.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && !base.IsDisposed)
		{
			tapTracker.Detach();
			tapTracker = null;
			zeroButton.Click -= OnDigitClick;
			oneButton.Click -= OnDigitClick;
			twoButton.Click -= OnDigitClick;
			threeButton.Click -= OnDigitClick;
			fourButton.Click -= OnDigitClick;
			fiveButton.Click -= OnDigitClick;
			sixButton.Click -= OnDigitClick;
			sevenButton.Click -= OnDigitClick;
			eightButton.Click -= OnDigitClick;
			nineButton.Click -= OnDigitClick;
			display.Click -= OnDisplayClick;
			addButton.Click -= OnOperatorClick;
			subtractButton.Click -= OnOperatorClick;
			divideButton.Click -= OnOperatorClick;
			multiplyButton.Click -= OnOperatorClick;
			signButton.Click -= OnSignClick;
			equalsButton.Click -= OnEqualsClick;
			clearButton.Click -= OnClearClick;
			clearEntryButton.Click -= OnClearEntryClick;
			decimalButton.Click -= OnDecimalClick;
			sqrtButton.Click -= OnUnaryClick;
			percentButton.Click -= OnPercentClick;
			reciprocalButton.Click -= OnUnaryClick;
			memoryRecallButton.Click -= OnMemoryRecallClick;
			memoryAddButton.Click -= OnMemoryAddClick;
			backspaceButton.Click -= OnBackspaceClick;
			memoryClearButton.Click -= OnMemoryClearClick;
			memoryStoreButton.Click -= OnMemoryStoreClick;
			memoryIndicator.Dispose();
			equalsButton.Dispose();
			decimalButton.Dispose();
			zeroButton.Dispose();
			addButton.Dispose();
			threeButton.Dispose();
			twoButton.Dispose();
			oneButton.Dispose();
			subtractButton.Dispose();
			fiveButton.Dispose();
			fourButton.Dispose();
			multiplyButton.Dispose();
			eightButton.Dispose();
			sevenButton.Dispose();
			divideButton.Dispose();
			reciprocalButton.Dispose();
			sqrtButton.Dispose();
			memoryRecallButton.Dispose();
			clearButton.Dispose();
			clearEntryButton.Dispose();
			signButton.Dispose();
			memoryAddButton.Dispose();
			memoryClearButton.Dispose();
			display.Dispose();
			sixButton.Dispose();
			nineButton.Dispose();
			backspaceButton.Dispose();
			memoryStoreButton.Dispose();
			percentButton.Dispose();
			memoryPanel.Dispose();
			displayPanel.Dispose();
			mainPanel.Dispose();
			GC.SuppressFinalize(this);
		}
		base.Dispose(disposing);
	}
}
