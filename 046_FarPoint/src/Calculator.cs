/*
 * Implements a pocket-calculator control in which a grid of buttons and a read-only display drive
 * a small state machine. That machine holds the number being typed, a running accumulator, a
 * right-hand operand, a pending operator and a memory register. Button clicks and the keys mapped
 * in OnKeyDown reach the same handlers, which move between CalculatorState values, compute through
 * ApplyOperator or ApplyUnary, and refresh the text through UpdateDisplay, which also raises
 * Changed. Callers read the result through Value and can seed it through SetValue2. For touch
 * input, SuspendFormAutoSize has to run before RestoreUnscaledLayout can undo ApplyScaledLayout,
 * because it is the only place that sets isScaled.
 */
using FarPoint.Win;
using FarPoint.Win.SuperEdit;
using FarPoint.Win.Touch;
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;

/// <summary>
/// A calculator built from FpButtons on one bordered panel, with a display box and a memory
/// indicator box each framed by a black panel. Operators and unary functions are chosen by
/// comparing button text, so the Text values given in the constructor and the string checks in
/// ApplyOperator and ApplyUnary have to stay in step.
/// </summary>
internal class Calculator : ControlBase
{
    /// <summary>
    /// Boxed into a TextBox's Tag by ScaleControl so that UnscaleControl can bring back the font
    /// the box had before scaling. The default value has HasSavedFont false, so a default instance
    /// never causes a font to be restored.
    /// </summary>
    private struct FontState
    {
        private bool hasSavedFont;
        private Font savedFont;
        public bool HasSavedFont
        {
            readonly get
            {
                return this.hasSavedFont;
            }

            set
            {
                this.hasSavedFont = value;
            }
        }

        public Font SavedFont
        {
            readonly get
            {
                return this.savedFont;
            }

            set
            {
                this.savedFont = value;
            }
        }
    }

    public delegate void CalculatorEventHandler(object sender, EventArgs e);

    /// <summary>
    /// Raised at the end of every UpdateDisplay call, including refreshes that leave the text
    /// unchanged and refreshes that show the error text.
    /// </summary>
    public event CalculatorEventHandler Changed;

    /// <summary>
    /// Copies nothing and checks for null before invoking, so raising it with no subscribers does
    /// nothing.
    /// </summary>
    protected virtual void OnChange(EventArgs e)
    {
        if (this.Changed != null)
        {
            this.Changed(this, e);
        }
    }

    /// <summary>
    /// Shows "M" while memory holds a stored or added value, and a single space after MC.
    /// </summary>
    private FixedSizeTextBox memoryIndicator;

    private Panel memoryIndicatorPanel;

    private FpButton equalsButton;

    private FpButton decimalButton;

    private FpButton digit0Button;

    private FpButton addButton;

    private FpButton digit3Button;

    private FpButton digit2Button;

    private FpButton digit1Button;

    private FpButton subtractButton;

    private FpButton digit5Button;

    private FpButton digit4Button;

    private FpButton multiplyButton;

    private FpButton digit8Button;

    private FpButton digit7Button;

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
    /// The read-only text box that shows the number. The Value getter parses its text back into a
    /// double.
    /// </summary>
    protected FixedSizeTextBox display;

    private Panel displayPanel;

    private FpButton digit6Button;

    private FpButton digit9Button;

    private FpButton backspaceButton;

    private FpButton memoryStoreButton;

    private FpButton percentButton;

    private Panel containerPanel;

    /// <summary>
    /// The multiplier used for touch layout. It is 1.5 unless changed through ScaleFactor. If it
    /// changes between ApplyScaledLayout and RestoreUnscaledLayout, the sizes will not return to
    /// their starting values.
    /// </summary>
    private float scaleFactor;

    /// <summary>
    /// The memory register. MS overwrites it, M+ adds to it and MC zeroes it.
    /// </summary>
    private double memory;

    /// <summary>
    /// The amount M+ adds in a state its switch does not cover, such as MemoryRecalled. MR sets it
    /// to the recalled memory and M+ sets it to the value it adds.
    /// </summary>
    private double memoryOperand;

    /// <summary>
    /// The left-hand side and running total of a chain of operations. ApplyOperator folds operand
    /// into it, and it is shown in the OperatorPending, OperandStored and OperatorChosen states.
    /// </summary>
    protected double accumulator;

    /// <summary>
    /// The right-hand value for ApplyOperator and the input and output of ApplyUnary. It is shown
    /// in the ResultShown and MemoryRecalled states.
    /// </summary>
    private double operand;

    /// <summary>
    /// The entry being typed, kept as a whole number of digits with the decimal point removed. For
    /// example, typing 1 . 2 5 leaves 125 here with decimalPlaces 2, so every reader divides by 10
    /// to the power decimalPlaces to get 1.25.
    /// </summary>
    protected double currentValue;

    /// <summary>
    /// While typing, the count of digits after the decimal point that are held inside currentValue.
    /// UpdateDisplay overwrites it with the decimal count of the accumulator or operand whenever it
    /// shows one of them.
    /// </summary>
    private int decimalPlaces;

    /// <summary>
    /// Text of the operator button waiting for its right-hand value, or null. It stays set after =
    /// so that pressing = again repeats the last operation.
    /// </summary>
    private string pendingOperator;

    /// <summary>
    /// Picks which field the handlers act on and which one UpdateDisplay shows.
    /// </summary>
    private CalculatorState state;

    /// <summary>
    /// The text shown while state is Error. ApplyOperator and ApplyUnary set it when they fail.
    /// </summary>
    private string errorText;

    private VisualStyles visualStyle;

    /// <summary>
    /// Set only by SuspendFormAutoSize and cleared by RestoreUnscaledLayout, so a restore without a
    /// prior suspend does nothing.
    /// </summary>
    private bool isScaled;

    /// <summary>
    /// The parent form's AutoSize from before SuspendFormAutoSize switched it on.
    /// RestoreUnscaledLayout writes it back.
    /// </summary>
    private bool formAutoSize;

    /// <summary>
    /// Reports the type of the last input device. The constructor attaches it and Dispose detaches
    /// it.
    /// </summary>
    private MouseTapStylusStatusTracker tapTracker;

    /// <summary>
    /// Refreshes the display from the current state first, which also raises Changed, so the number
    /// returned is the one the user sees. It tries the current culture and then the invariant
    /// culture. If the display holds error text, both parses fail and the result is 0.
    /// </summary>
    public double Value
    {
        get
        {
            this.UpdateDisplay(this.state);
            double result = 0.0;
            if (!double.TryParse(this.display.Text, NumberStyles.Any, CultureInfo.CurrentCulture, out result))
            {
                double.TryParse(this.display.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out result);
            }
            return result;
        }
    }

    /// <summary>
    /// Stores the style and copies it to every button. Later assignments to this property are the
    /// only way the buttons pick up a new style.
    /// </summary>
    public VisualStyles ButtonVisualStyle
    {
        get
        {
            return this.visualStyle;
        }
        set
        {
            this.visualStyle = value;
            this.equalsButton.VisualStyles = value;
            this.decimalButton.VisualStyles = value;
            this.digit0Button.VisualStyles = value;
            this.addButton.VisualStyles = value;
            this.digit3Button.VisualStyles = value;
            this.digit2Button.VisualStyles = value;
            this.digit1Button.VisualStyles = value;
            this.subtractButton.VisualStyles = value;
            this.digit5Button.VisualStyles = value;
            this.digit4Button.VisualStyles = value;
            this.multiplyButton.VisualStyles = value;
            this.digit8Button.VisualStyles = value;
            this.digit7Button.VisualStyles = value;
            this.divideButton.VisualStyles = value;
            this.reciprocalButton.VisualStyles = value;
            this.sqrtButton.VisualStyles = value;
            this.memoryRecallButton.VisualStyles = value;
            this.clearButton.VisualStyles = value;
            this.clearEntryButton.VisualStyles = value;
            this.signButton.VisualStyles = value;
            this.memoryAddButton.VisualStyles = value;
            this.memoryClearButton.VisualStyles = value;
            this.digit6Button.VisualStyles = value;
            this.digit9Button.VisualStyles = value;
            this.backspaceButton.VisualStyles = value;
            this.memoryStoreButton.VisualStyles = value;
            this.percentButton.VisualStyles = value;
        }
    }

    /// <summary>
    /// Builds the whole control in code. Buttons are 36 by 30 on a grid whose columns sit 38 pixels
    /// apart from x = 8 and whose rows sit 46 pixels apart from y = 110, with Backspace, CE and C
    /// on the row at y = 64 under the display. Every value field starts at zero and state starts at
    /// Idle.
    /// </summary>
    public Calculator()
    {
        // The tracker is attached before anything else, so IsTouchInput works as soon as the
        // control exists.
        this.tapTracker = new MouseTapStylusStatusTracker();
        this.tapTracker.Attach();
        base.SuspendLayout();
        this.scaleFactor = 1.5f;
        this.memory = 0.0;
        this.memoryOperand = 0.0;
        this.accumulator = 0.0;
        this.operand = 0.0;
        this.currentValue = 0.0;
        this.decimalPlaces = 0;
        this.pendingOperator = null;
        this.state = CalculatorState.Idle;
        this.errorText = null;
        this.visualStyle = default(VisualStyles);
        this.backspaceButton = new FpButton();
        this.memoryIndicator = new FixedSizeTextBox();
        this.memoryIndicator.ReadOnly = true;
        this.memoryIndicatorPanel = new Panel();
        this.equalsButton = new FpButton();
        this.decimalButton = new FpButton();
        this.digit0Button = new FpButton();
        this.addButton = new FpButton();
        this.digit3Button = new FpButton();
        this.digit2Button = new FpButton();
        this.digit1Button = new FpButton();
        this.subtractButton = new FpButton();
        this.digit6Button = new FpButton();
        this.digit5Button = new FpButton();
        this.digit4Button = new FpButton();
        this.multiplyButton = new FpButton();
        this.digit9Button = new FpButton();
        this.digit8Button = new FpButton();
        this.digit7Button = new FpButton();
        this.divideButton = new FpButton();
        this.reciprocalButton = new FpButton();
        this.sqrtButton = new FpButton();
        this.memoryRecallButton = new FpButton();
        this.clearButton = new FpButton();
        this.clearEntryButton = new FpButton();
        this.signButton = new FpButton();
        this.memoryAddButton = new FpButton();
        this.memoryClearButton = new FpButton();
        this.display = new FixedSizeTextBox();
        this.display.ReadOnly = true;
        this.displayPanel = new Panel();
        this.memoryStoreButton = new FpButton();
        this.percentButton = new FpButton();
        // The fonts, locations and sizes here are the unscaled layout. ScaleControl and
        // UnscaleControl multiply and divide these values, so they are always the base that touch
        // scaling starts from.
        this.backspaceButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        this.backspaceButton.Location = new Point(40, 64);
        this.backspaceButton.Size = new Size(116, 30);
        this.backspaceButton.Text = "Backspace";
        // Each button is kept out of the tab order, and each handler calls Focus on the control,
        // so keyboard focus returns to the calculator itself and key presses go to OnKeyDown.
        this.backspaceButton.TabStop = false;
        this.memoryIndicator.Font = new Font("Arial", 12f, FontStyle.Regular);
        this.memoryIndicator.Location = new Point(1, 1);
        this.memoryIndicator.Size = new Size(26, 26);
        this.memoryIndicator.Dock = DockStyle.Fill;
        this.memoryIndicator.TextAlign = HorizontalAlignment.Center;
        this.memoryIndicator.TabStop = false;
        // A black panel with one pixel of padding around a docked text box gives the box a
        // one-pixel black frame. The display panel uses the same arrangement.
        this.memoryIndicatorPanel.BackColor = Color.Black;
        this.memoryIndicatorPanel.Padding = new Padding(1);
        this.memoryIndicatorPanel.Location = new Point(8, 65);
        this.memoryIndicatorPanel.Size = new Size(28, 28);
        this.memoryIndicatorPanel.Controls.Add(this.memoryIndicator);
        this.memoryIndicatorPanel.TabStop = false;
        this.equalsButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        this.equalsButton.Location = new Point(198, 248);
        this.equalsButton.Size = new Size(36, 30);
        this.equalsButton.Text = "=";
        this.equalsButton.TabStop = false;
        this.decimalButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        this.decimalButton.Location = new Point(122, 248);
        this.decimalButton.Size = new Size(36, 30);
        this.decimalButton.Text = ".";
        this.decimalButton.TabStop = false;
        this.digit0Button.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        this.digit0Button.Location = new Point(46, 248);
        this.digit0Button.Size = new Size(36, 30);
        this.digit0Button.Text = "0";
        this.digit0Button.TabStop = false;
        this.addButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        this.addButton.Location = new Point(160, 248);
        this.addButton.Size = new Size(36, 30);
        this.addButton.Text = "+";
        this.addButton.TabStop = false;
        this.digit3Button.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        this.digit3Button.Location = new Point(122, 202);
        this.digit3Button.Size = new Size(36, 30);
        this.digit3Button.Text = "3";
        this.digit3Button.TabStop = false;
        this.digit2Button.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        this.digit2Button.Location = new Point(84, 202);
        this.digit2Button.Size = new Size(36, 30);
        this.digit2Button.Text = "2";
        this.digit2Button.TabStop = false;
        this.digit1Button.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        this.digit1Button.Location = new Point(46, 202);
        this.digit1Button.Size = new Size(36, 30);
        this.digit1Button.Text = "1";
        this.digit1Button.TabStop = false;
        this.subtractButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        this.subtractButton.Location = new Point(160, 202);
        this.subtractButton.Size = new Size(36, 30);
        this.subtractButton.Text = "-";
        this.subtractButton.TabStop = false;
        this.digit6Button.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        this.digit6Button.Location = new Point(122, 156);
        this.digit6Button.Size = new Size(36, 30);
        this.digit6Button.Text = "6";
        this.digit6Button.TabStop = false;
        this.digit5Button.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        this.digit5Button.Location = new Point(84, 156);
        this.digit5Button.Size = new Size(36, 30);
        this.digit5Button.Text = "5";
        this.digit5Button.TabStop = false;
        this.digit4Button.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        this.digit4Button.Location = new Point(46, 156);
        this.digit4Button.Size = new Size(36, 30);
        this.digit4Button.Text = "4";
        this.digit4Button.TabStop = false;
        this.multiplyButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        this.multiplyButton.Location = new Point(160, 156);
        this.multiplyButton.Size = new Size(36, 30);
        // ApplyOperator tests for the capital letter X, so this text is what selects
        // multiplication.
        this.multiplyButton.Text = "X";
        this.multiplyButton.TabStop = false;
        this.digit9Button.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        this.digit9Button.Location = new Point(122, 110);
        this.digit9Button.Size = new Size(36, 30);
        this.digit9Button.Text = "9";
        this.digit9Button.TabStop = false;
        this.digit8Button.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        this.digit8Button.Location = new Point(84, 110);
        this.digit8Button.Size = new Size(36, 30);
        this.digit8Button.Text = "8";
        this.digit8Button.TabStop = false;
        this.digit7Button.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        this.digit7Button.Location = new Point(46, 110);
        this.digit7Button.Size = new Size(36, 30);
        this.digit7Button.Text = "7";
        this.digit7Button.TabStop = false;
        this.divideButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        this.divideButton.Location = new Point(160, 110);
        this.divideButton.Size = new Size(36, 30);
        this.divideButton.Text = "/";
        this.divideButton.TabStop = false;
        this.reciprocalButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        this.reciprocalButton.Location = new Point(198, 202);
        this.reciprocalButton.Size = new Size(36, 30);
        // ApplyUnary tests for the strings 1/x and sqrt, so these button texts select the unary
        // function.
        this.reciprocalButton.Text = "1/x";
        this.reciprocalButton.TabStop = false;
        this.sqrtButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        this.sqrtButton.Location = new Point(198, 110);
        this.sqrtButton.Size = new Size(36, 30);
        this.sqrtButton.Text = "sqrt";
        this.sqrtButton.TabStop = false;
        this.memoryRecallButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        this.memoryRecallButton.Location = new Point(8, 156);
        this.memoryRecallButton.Size = new Size(36, 30);
        this.memoryRecallButton.Text = "MR";
        this.memoryRecallButton.TabStop = false;
        this.clearButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        this.clearButton.Location = new Point(198, 64);
        this.clearButton.Size = new Size(36, 30);
        this.clearButton.Text = "C";
        this.clearButton.TabStop = false;
        this.clearEntryButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        this.clearEntryButton.Location = new Point(160, 64);
        this.clearEntryButton.Size = new Size(36, 30);
        this.clearEntryButton.Text = "CE";
        this.clearEntryButton.TabStop = false;
        this.signButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        this.signButton.Location = new Point(84, 248);
        this.signButton.Size = new Size(36, 30);
        this.signButton.Text = "+/-";
        this.signButton.TabStop = false;
        this.memoryAddButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        this.memoryAddButton.Location = new Point(8, 248);
        this.memoryAddButton.Size = new Size(36, 30);
        this.memoryAddButton.Text = "M+";
        this.memoryAddButton.TabStop = false;
        this.memoryClearButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        this.memoryClearButton.Location = new Point(8, 110);
        this.memoryClearButton.Size = new Size(36, 30);
        this.memoryClearButton.Text = "MC";
        this.memoryClearButton.TabStop = false;
        this.display.Font = new Font("Microsoft Sans Serif", 12.25f, FontStyle.Regular);
        this.display.Location = new Point(1, 1);
        this.display.Size = new Size(220, 26);
        this.display.Text = "0";
        this.display.TextAlign = HorizontalAlignment.Right;
        this.display.Dock = DockStyle.Fill;
        this.display.TabStop = false;
        this.displayPanel.Padding = new Padding(1);
        this.displayPanel.BackColor = Color.Black;
        this.displayPanel.Location = new Point(8, 17);
        this.displayPanel.Size = new Size(222, 28);
        this.displayPanel.TabStop = false;
        this.displayPanel.Controls.Add(this.display);
        this.memoryStoreButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        this.memoryStoreButton.Location = new Point(8, 202);
        this.memoryStoreButton.Size = new Size(36, 30);
        this.memoryStoreButton.Text = "MS";
        this.memoryStoreButton.TabStop = false;
        this.percentButton.Location = new Point(198, 156);
        this.percentButton.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular);
        this.percentButton.Size = new Size(36, 30);
        this.percentButton.Text = "%";
        this.percentButton.TabStop = false;
        // Buttons of the same kind share one handler, which tells them apart by the sender's Text.
        // Dispose removes each of these subscriptions again.
        this.digit0Button.Click += new EventHandler(this.OnDigitClick);
        this.digit1Button.Click += new EventHandler(this.OnDigitClick);
        this.digit2Button.Click += new EventHandler(this.OnDigitClick);
        this.digit3Button.Click += new EventHandler(this.OnDigitClick);
        this.digit4Button.Click += new EventHandler(this.OnDigitClick);
        this.digit5Button.Click += new EventHandler(this.OnDigitClick);
        this.digit6Button.Click += new EventHandler(this.OnDigitClick);
        this.digit7Button.Click += new EventHandler(this.OnDigitClick);
        this.digit8Button.Click += new EventHandler(this.OnDigitClick);
        this.digit9Button.Click += new EventHandler(this.OnDigitClick);
        this.display.Click += new EventHandler(this.OnDisplayClick);
        this.addButton.Click += new EventHandler(this.OnOperatorClick);
        this.subtractButton.Click += new EventHandler(this.OnOperatorClick);
        this.divideButton.Click += new EventHandler(this.OnOperatorClick);
        this.multiplyButton.Click += new EventHandler(this.OnOperatorClick);
        this.signButton.Click += new EventHandler(this.OnSignClick);
        this.equalsButton.Click += new EventHandler(this.OnEqualsClick);
        this.clearButton.Click += new EventHandler(this.OnClearClick);
        this.clearEntryButton.Click += new EventHandler(this.OnClearEntryClick);
        this.decimalButton.Click += new EventHandler(this.OnDecimalClick);
        this.sqrtButton.Click += new EventHandler(this.OnUnaryClick);
        this.percentButton.Click += new EventHandler(this.OnPercentClick);
        this.reciprocalButton.Click += new EventHandler(this.OnUnaryClick);
        this.memoryRecallButton.Click += new EventHandler(this.OnMemoryRecallClick);
        this.memoryAddButton.Click += new EventHandler(this.OnMemoryAddClick);
        this.backspaceButton.Click += new EventHandler(this.OnBackspaceClick);
        this.memoryClearButton.Click += new EventHandler(this.OnMemoryClearClick);
        this.memoryStoreButton.Click += new EventHandler(this.OnMemoryStoreClick);
        this.containerPanel = new Panel();
        this.containerPanel.Location = new Point(1, 1);
        this.containerPanel.Size = new Size(242, 293);
        this.containerPanel.BorderStyle = BorderStyle.FixedSingle;
        // The client area is two pixels larger each way than the 242 by 293 container panel, which
        // sits at (1, 1) and leaves a one-pixel margin.
        base.ClientSize = new Size(244, 295);
        base.Controls.Add(this.containerPanel);
        this.containerPanel.Controls.Add(this.backspaceButton);
        this.containerPanel.Controls.Add(this.memoryStoreButton);
        this.containerPanel.Controls.Add(this.percentButton);
        this.containerPanel.Controls.Add(this.memoryIndicatorPanel);
        this.containerPanel.Controls.Add(this.equalsButton);
        this.containerPanel.Controls.Add(this.decimalButton);
        this.containerPanel.Controls.Add(this.digit0Button);
        this.containerPanel.Controls.Add(this.addButton);
        this.containerPanel.Controls.Add(this.digit3Button);
        this.containerPanel.Controls.Add(this.digit2Button);
        this.containerPanel.Controls.Add(this.digit1Button);
        this.containerPanel.Controls.Add(this.subtractButton);
        this.containerPanel.Controls.Add(this.digit6Button);
        this.containerPanel.Controls.Add(this.digit5Button);
        this.containerPanel.Controls.Add(this.digit4Button);
        this.containerPanel.Controls.Add(this.multiplyButton);
        this.containerPanel.Controls.Add(this.digit9Button);
        this.containerPanel.Controls.Add(this.digit8Button);
        this.containerPanel.Controls.Add(this.digit7Button);
        this.containerPanel.Controls.Add(this.divideButton);
        this.containerPanel.Controls.Add(this.reciprocalButton);
        this.containerPanel.Controls.Add(this.sqrtButton);
        this.containerPanel.Controls.Add(this.memoryRecallButton);
        this.containerPanel.Controls.Add(this.clearButton);
        this.containerPanel.Controls.Add(this.clearEntryButton);
        this.containerPanel.Controls.Add(this.signButton);
        this.containerPanel.Controls.Add(this.memoryAddButton);
        this.containerPanel.Controls.Add(this.memoryClearButton);
        this.containerPanel.Controls.Add(this.displayPanel);
        base.TabIndex = 0;
        base.ResumeLayout();
    }

    /// <summary>
    /// Runs only if Dispose(true) never ran, because that path suppresses finalization. It passes
    /// false, so no child controls are touched here.
    /// </summary>
    ~Calculator()
    {
        this.Dispose(false);
    }

    /// <summary>
    /// True when the tracker's last input came from a touch device. SuspendFormAutoSize and
    /// ApplyScaledLayout both check it before acting.
    /// </summary>
    internal bool IsTouchInput
    {
        get
        {
            return this.tapTracker.DeviceType == MessageDeviceType.Touch;
        }
    }

    internal float ScaleFactor
    {
        get
        {
            return this.scaleFactor;
        }
        set
        {
            this.scaleFactor = value;
        }
    }

    /// <summary>
    /// Undoes ApplyScaledLayout by dividing every size and location by scaleFactor and giving each
    /// text box its saved font back. It then restores the parent form's AutoSize value that
    /// SuspendFormAutoSize recorded, and clears isScaled so that a second call does nothing.
    /// </summary>
    internal void RestoreUnscaledLayout()
    {
        if (this.isScaled)
        {
            base.SuspendLayout();
            this.UnscaleControl(this);
            if (base.Parent != null && base.Parent is Form)
            {
                (base.Parent as Form).AutoSize = this.formAutoSize;
            }
            base.ResumeLayout(true);
            this.isScaled = false;
        }
    }

    /// <summary>
    /// Enlarges the control, and everything inside it, by scaleFactor only when the last input was
    /// touch. It does not set isScaled, so the layout can be undone only after SuspendFormAutoSize
    /// has also run.
    /// </summary>
    internal void ApplyScaledLayout()
    {
        if (this.IsTouchInput)
        {
            base.SuspendLayout();
            this.ScaleControl(this);
            base.ResumeLayout(true);
        }
    }

    /// <summary>
    /// Makes the parent form grow to fit the enlarged layout. It records whether the form already
    /// auto-sized, so restore can put that back. It also sets isScaled, which
    /// RestoreUnscaledLayout depends on.
    /// </summary>
    internal void SuspendFormAutoSize()
    {
        // The form's previous AutoSize is recorded only when the parent is a Form. isScaled is set
        // even without such a parent, so a later restore still unscales the controls.
        if (this.IsTouchInput)
        {
            Form form = base.Parent as Form;
            if (form != null)
            {
                this.formAutoSize = form.AutoSize;
                form.AutoSize = true;
            }
            this.isScaled = true;
        }
    }

    /// <summary>
    /// Walks the control tree depth first, multiplying each control's size and location by
    /// scaleFactor. The call on the calculator itself also moves and resizes the calculator within
    /// its parent.
    /// </summary>
    private void ScaleControl(Control control)
    {
        if (control is TextBox)
        {
            TextBox textBox = control as TextBox;
            // The unscaled font is saved in Tag before it is replaced, which UnscaleControl relies
            // on when it casts Tag back to FontState.
            textBox.Tag = new FontState
            {
                HasSavedFont = true,
                SavedFont = textBox.Font
            };
            textBox.Font = FontScaler.Scale(textBox.Font, this.scaleFactor);
            textBox.Location = this.ScalePoint(textBox.Location);
            textBox.Size = this.ScaleSize(textBox.Size);
            // A text box is treated as a leaf, so its own child controls are neither scaled nor
            // visited.
            return;
        }
        control.Size = this.ScaleSize(control.Size);
        control.Location = this.ScalePoint(control.Location);
        foreach (Control child in control.Controls)
        {
            this.ScaleControl(child);
        }
    }

    /// <summary>
    /// Mirrors ScaleControl by dividing by scaleFactor. It has to run after ScaleControl has stored
    /// a FontState in every text box's Tag, because the cast below fails on a Tag holding anything
    /// else.
    /// </summary>
    private void UnscaleControl(Control control)
    {
        if (control is TextBox)
        {
            TextBox textBox = control as TextBox;
            FontState fontState = (FontState)textBox.Tag;
            if (fontState.HasSavedFont)
            {
                // The enlarged font set during scaling is disposed here, and the saved unscaled
                // font takes its place.
                textBox.Font.Dispose();
                textBox.Font = fontState.SavedFont;
            }
            textBox.Location = this.UnscalePoint(textBox.Location);
            textBox.Size = this.UnscaleSize(textBox.Size);
            return;
        }
        control.Location = this.UnscalePoint(control.Location);
        control.Size = this.UnscaleSize(control.Size);
        foreach (Control child in control.Controls)
        {
            this.UnscaleControl(child);
        }
    }

    /// <summary>
    /// Rounds each scaled value to the nearest integer. With the default factor of 1.5, a 36 by 30
    /// button becomes 54 by 45, and UnscaleSize turns 54 by 45 back into 36 by 30.
    /// </summary>
    private Size ScaleSize(Size size)
    {
        return new Size((int)Math.Round((double)(size.Width * this.scaleFactor)), (int)Math.Round((double)(size.Height * this.scaleFactor)));
    }

    private Point ScalePoint(Point point)
    {
        return new Point((int)Math.Round((double)(point.X * this.scaleFactor)), (int)Math.Round((double)(point.Y * this.scaleFactor)));
    }

    /// <summary>
    /// Divides by scaleFactor and rounds, so a value only comes back exactly when rounding in
    /// ScaleSize lost less than half a unit of the final result.
    /// </summary>
    private Size UnscaleSize(Size size)
    {
        return new Size((int)Math.Round((double)(size.Width / this.scaleFactor)), (int)Math.Round((double)(size.Height / this.scaleFactor)));
    }

    private Point UnscalePoint(Point point)
    {
        return new Point((int)Math.Round((double)(point.X / this.scaleFactor)), (int)Math.Round((double)(point.Y / this.scaleFactor)));
    }

    /// <summary>
    /// True only for a boxed value of one of the built-in integer or floating-point types, or
    /// decimal. Anything else, including null, a string or a char, gives false.
    /// </summary>
    internal static bool IsNumeric(object value)
    {
        return value is double || value is float || value is decimal || value is long || value is int || value is short || value is sbyte || value is ulong || value is uint || value is ushort || value is byte;
    }

    /// <summary>
    /// Maps keys to the click handlers, passing the matching button as sender because the handlers
    /// read the digit or operator from the sender's Text. Keys without a case are ignored after the
    /// base call.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        switch (e.KeyCode)
        {
            case Keys.Delete:
                // Delete goes through PerformClick on C, so it runs the same path as a mouse click
                // on the button.
                this.clearButton.PerformClick();
                break;
            case Keys.D0:
            case Keys.NumPad0:
                this.OnDigitClick(this.digit0Button, EventArgs.Empty);
                break;
            case Keys.D1:
            case Keys.NumPad1:
                this.OnDigitClick(this.digit1Button, EventArgs.Empty);
                break;
            case Keys.D2:
            case Keys.NumPad2:
                this.OnDigitClick(this.digit2Button, EventArgs.Empty);
                break;
            case Keys.D3:
            case Keys.NumPad3:
                this.OnDigitClick(this.digit3Button, EventArgs.Empty);
                break;
            case Keys.D4:
            case Keys.NumPad4:
                this.OnDigitClick(this.digit4Button, EventArgs.Empty);
                break;
            case Keys.D5:
            case Keys.NumPad5:
                this.OnDigitClick(this.digit5Button, EventArgs.Empty);
                break;
            case Keys.D6:
            case Keys.NumPad6:
                this.OnDigitClick(this.digit6Button, EventArgs.Empty);
                break;
            case Keys.D7:
            case Keys.NumPad7:
                this.OnDigitClick(this.digit7Button, EventArgs.Empty);
                break;
            case Keys.D8:
            case Keys.NumPad8:
                // The shifted 8 key, on either the top row or the number pad, is taken as multiply
                // rather than the digit 8.
                if (e.Shift)
                {
                    this.OnOperatorClick(this.multiplyButton, EventArgs.Empty);
                }
                else
                {
                    this.OnDigitClick(this.digit8Button, EventArgs.Empty);
                }
                break;
            case Keys.D9:
            case Keys.NumPad9:
                this.OnDigitClick(this.digit9Button, EventArgs.Empty);
                break;
            case Keys.Add:
                this.OnOperatorClick(this.addButton, EventArgs.Empty);
                break;
            case Keys.Oemplus:
                // The plus/equals key means + when shifted and = otherwise.
                if (e.Shift)
                {
                    this.OnOperatorClick(this.addButton, EventArgs.Empty);
                }
                else
                {
                    this.OnEqualsClick(this.equalsButton, EventArgs.Empty);
                }
                break;
            case Keys.OemQuestion:
                this.OnOperatorClick(this.divideButton, EventArgs.Empty);
                break;
            case Keys.OemPeriod:
                this.OnDecimalClick(this.decimalButton, EventArgs.Empty);
                break;
            case Keys.Subtract:
            case Keys.OemMinus:
                this.OnOperatorClick(this.subtractButton, EventArgs.Empty);
                break;
            case Keys.Divide:
                this.OnOperatorClick(this.divideButton, EventArgs.Empty);
                break;
            case Keys.Multiply:
                this.OnOperatorClick(this.multiplyButton, EventArgs.Empty);
                break;
            case Keys.Decimal:
                this.OnDecimalClick(this.decimalButton, EventArgs.Empty);
                break;
            case Keys.Back:
                this.OnBackspaceClick(this.backspaceButton, EventArgs.Empty);
                break;
        }
    }

    /// <summary>
    /// Appends one digit to currentValue. A digit pressed in any state other than Idle or Typing
    /// first starts a new entry at zero, and in Error it is ignored. After =, the pending operator
    /// is dropped so that the new number begins a fresh calculation.
    /// </summary>
    private void OnDigitClick(object sender, EventArgs e)
    {
        if (this.state != CalculatorState.Error)
        {
            if (this.state == CalculatorState.OperatorChosen)
            {
                this.pendingOperator = null;
            }
            if (this.state != CalculatorState.Idle && this.state != CalculatorState.Typing)
            {
                this.currentValue = 0.0;
                this.state = CalculatorState.Idle;
            }
            FpButton fpButton = (FpButton)sender;
            // The digit is added on the side away from zero to keep the sign. For example, 12
            // becomes 120 + 3 = 123, and -12 becomes -120 - 3 = -123.
            this.currentValue *= 10.0;
            if (this.currentValue < 0.0)
            {
                this.currentValue -= Convert.ToDouble(fpButton.Text);
            }
            else
            {
                this.currentValue += Convert.ToDouble(fpButton.Text);
            }
            // In Typing, each new digit is one more decimal place, so 125 with 2 places shows
            // 1.25. In Idle, the count stays 0 and the entry grows as a whole number.
            if (this.state == CalculatorState.Typing)
            {
                this.decimalPlaces++;
            }
            else
            {
                this.decimalPlaces = 0;
            }
            this.UpdateDisplay(this.state);
        }
        // Focus is taken back even when the digit is ignored, so later key presses still go to
        // OnKeyDown.
        base.Focus();
    }

    /// <summary>
    /// Shows the field that belongs to the given state. The Error test reads the field state, not
    /// the argument, so error text wins whatever format is asked for.
    /// </summary>
    private void UpdateDisplay(CalculatorState displayState)
    {
        if (this.state != CalculatorState.Error)
        {
            string text = null;
            switch (displayState)
            {
                case CalculatorState.Idle:
                    // An Idle entry is already a whole number, shown with decimalPlaces decimals.
                    // That count is 0 after a digit and can be non-zero after Backspace or CE from
                    // other states.
                    text = this.currentValue.ToString("F" + this.decimalPlaces.ToString());
                    break;
                case CalculatorState.Typing:
                    {
                        // A Typing entry is divided back to its real value and shown with exactly
                        // the typed number of decimals. For example, 120 with 2 places shows 1.20,
                        // keeping the trailing zero the user typed.
                        double num = this.currentValue;
                        num /= Math.Pow(10.0, this.decimalPlaces);
                        text = num.ToString("F" + this.decimalPlaces.ToString());
                        break;
                    }
                case CalculatorState.OperatorPending:
                case CalculatorState.OperandStored:
                case CalculatorState.OperatorChosen:
                    {
                        // The decimal count is found by formatting with 15 decimals, trimming
                        // trailing zeros and measuring what follows the separator. For example,
                        // 2.5 gives "2.500000000000000", which trims to "2.5" and gives 1 place,
                        // while 3 trims to "3." and gives 0 places. If the separator is not found,
                        // 0 places are used.
                        int num2 = 0;
                        string text2 = this.accumulator.ToString("F15");
                        text2 = text2.TrimEnd(new char[]
                        {
                                '0'
                        });
                        // The separator comes from RegionalSettings, while ToString("F15") formats
                        // with the current culture.
                        int num3 = text2.IndexOf(RegionalSettings.DefaultSettings.DecimalSeparator);
                        if (num3 != -1)
                        {
                            num2 = text2.Length - 1 - num3;
                        }
                        this.decimalPlaces = num2;
                        text = this.accumulator.ToString("F" + this.decimalPlaces.ToString());
                        break;
                    }
                case CalculatorState.ResultShown:
                case CalculatorState.MemoryRecalled:
                    {
                        int num4 = 0;
                        string text3 = this.operand.ToString("F15");
                        text3 = text3.TrimEnd(new char[]
                        {
                                '0'
                        });
                        int num5 = text3.IndexOf(RegionalSettings.DefaultSettings.DecimalSeparator);
                        if (num5 != -1)
                        {
                            num4 = text3.Length - 1 - num5;
                        }
                        this.decimalPlaces = num4;
                        text = this.operand.ToString("F" + this.decimalPlaces.ToString());
                        break;
                    }
            }
            this.display.Text = text;
        }
        else
        {
            this.display.Text = this.errorText;
        }
        // Changed is raised after both the normal path and the error path.
        this.OnChange(EventArgs.Empty);
    }

    /// <summary>
    /// Starts entering decimals by switching to Typing. In every state except Error, the following
    /// digits become fractional. Pressing it again while already Typing changes nothing.
    /// </summary>
    private void OnDecimalClick(object sender, EventArgs e)
    {
        bool flag = false;
        // After = or SetValue2, the whole calculation restarts at zero. This is the only case
        // where the display is refreshed here, and it shows 0.
        if (this.state == CalculatorState.OperatorChosen)
        {
            this.currentValue = 0.0;
            this.operand = 0.0;
            this.accumulator = 0.0;
            this.decimalPlaces = 0;
            flag = true;
        }
        else if (this.state == CalculatorState.OperandStored || this.state == CalculatorState.OperatorPending || this.state == CalculatorState.ResultShown || this.state == CalculatorState.MemoryRecalled)
        {
            this.currentValue = 0.0;
            this.decimalPlaces = 0;
        }
        // The Error state is left as it is, so a decimal point cannot bring the calculator out of
        // an error.
        if (this.state != CalculatorState.Error)
        {
            this.state = CalculatorState.Typing;
        }
        if (flag)
        {
            this.UpdateDisplay(this.state);
        }
        base.Focus();
    }

    /// <summary>
    /// Clears everything, the pending operator included, by seeding the value 0. This also takes
    /// the calculator out of Error.
    /// </summary>
    private void OnClearClick(object sender, EventArgs e)
    {
        this.SetValue2(0.0);
        base.Focus();
    }

    /// <summary>
    /// Clears only the entry and the operand and returns to Idle. The accumulator and
    /// pendingOperator stay, so 5 + 9 CE 2 = gives 7. Setting state before UpdateDisplay also means
    /// the screen no longer shows the error text.
    /// </summary>
    private void OnClearEntryClick(object sender, EventArgs e)
    {
        this.currentValue = 0.0;
        this.operand = 0.0;
        this.decimalPlaces = 0;
        this.state = CalculatorState.Idle;
        this.UpdateDisplay(CalculatorState.Idle);
        base.Focus();
    }

    /// <summary>
    /// Negates the field that is currently shown for this state. In OperatorPending, OperandStored
    /// and Error, only the display is refreshed.
    /// </summary>
    private void OnSignClick(object sender, EventArgs e)
    {
        switch (this.state)
        {
            case CalculatorState.Idle:
            case CalculatorState.Typing:
                this.currentValue *= -1.0;
                break;
            case CalculatorState.OperatorChosen:
                this.accumulator *= -1.0;
                break;
            case CalculatorState.ResultShown:
            case CalculatorState.MemoryRecalled:
                this.operand *= -1.0;
                break;
        }
        this.UpdateDisplay(this.state);
        base.Focus();
    }

    /// <summary>
    /// Puts a value into the calculator as if it were the result of =. Every value field holds the
    /// value, any pending operator is dropped, and the accumulator is shown. decimalPlaces ends at
    /// 0, so percent and MS read currentValue as the unscaled value.
    /// </summary>
    public void SetValue2(double value)
    {
        int num = 0;
        string text = value.ToString("F15");
        text = text.TrimEnd(new char[]
        {
                '0'
        });
        int num2 = text.IndexOf(RegionalSettings.DefaultSettings.DecimalSeparator);
        if (num2 != -1)
        {
            num = text.Length - 1 - num2;
        }
        this.currentValue = value;
        this.decimalPlaces = num;
        this.accumulator = value;
        this.operand = value;
        this.pendingOperator = null;
        this.state = CalculatorState.OperatorChosen;
        this.UpdateDisplay(CalculatorState.OperatorChosen);
        this.decimalPlaces = 0;
    }

    /// <summary>
    /// Records or replaces the pending binary operator, first folding in the previous one when a
    /// chain is in progress. It does nothing in Error.
    /// </summary>
    private void OnOperatorClick(object sender, EventArgs e)
    {
        FpButton fpButton = (FpButton)sender;
        if (this.state == CalculatorState.Idle || this.state == CalculatorState.Typing || this.state == CalculatorState.MemoryRecalled)
        {
            // Only a typed entry needs unscaling. After MR or MS, operand already holds the memory
            // value.
            if (this.state == CalculatorState.Idle || this.state == CalculatorState.Typing)
            {
                this.operand = this.currentValue / Math.Pow(10.0, this.decimalPlaces);
            }
            this.state = CalculatorState.OperatorPending;
            // For the first operator of a chain, the entry becomes the accumulator. Otherwise the
            // previous operator is applied, so 2 + 3 X first shows 5, and X then waits for its
            // right-hand value.
            if (this.pendingOperator == null)
            {
                this.pendingOperator = fpButton.Text;
                this.accumulator = this.operand;
            }
            else
            {
                // If this is a division by zero, ApplyOperator switches to Error and the refresh
                // shows the error text. The new operator is still stored.
                this.ApplyOperator(this.pendingOperator);
                this.UpdateDisplay(CalculatorState.OperatorPending);
                this.pendingOperator = fpButton.Text;
            }
        }
        else if (this.state == CalculatorState.ResultShown)
        {
            // After sqrt or 1/x, the result in operand starts a new chain.
            this.state = CalculatorState.OperatorPending;
            this.pendingOperator = fpButton.Text;
            this.accumulator = this.operand;
        }
        else if (this.state == CalculatorState.OperatorPending)
        {
            // Pressing a second operator straight after the first replaces it, so 2 + X means 2 X.
            this.state = CalculatorState.OperatorPending;
            if (this.pendingOperator != null)
            {
                this.pendingOperator = fpButton.Text;
            }
        }
        else if (this.state == CalculatorState.OperatorChosen)
        {
            // After =, the result in the accumulator stays as the left-hand side. OnEqualsClick's
            // OperandStored branch uses it as the right-hand side too when no new number is typed.
            this.pendingOperator = fpButton.Text;
            this.state = CalculatorState.OperandStored;
        }
        else if (this.state == CalculatorState.OperandStored)
        {
            this.pendingOperator = fpButton.Text;
            this.state = CalculatorState.OperandStored;
        }
        base.Focus();
    }

    /// <summary>
    /// Folds operand into the accumulator using the operator's button text. An unrecognised text
    /// leaves the accumulator unchanged.
    /// </summary>
    private void ApplyOperator(string op)
    {
        if (!(op == "+"))
        {
            if (!(op == "-"))
            {
                if (op == "X")
                {
                    this.accumulator *= this.operand;
                }
                else if (op == "/")
                {
                    // Division by zero sets Error with the text stored under the
                    // Calculator.DivideByZero resource key and leaves the accumulator untouched.
                    if (this.operand == 0.0)
                    {
                        this.state = CalculatorState.Error;
                        this.errorText = SpreadResources.ResourceStrings2.GetString("Calculator.DivideByZero");
                        return;
                    }
                    this.accumulator /= this.operand;
                }
            }
            else
            {
                this.accumulator -= this.operand;
            }
        }
        else
        {
            this.accumulator += this.operand;
        }
    }

    /// <summary>
    /// Completes the pending operation and leaves state at OperatorChosen with pendingOperator
    /// still set. For example, 2 + 3 = shows 5, and a further = applies + 3 again to show 8,
    /// because operand still holds 3. It does nothing in Error.
    /// </summary>
    private void OnEqualsClick(object sender, EventArgs e)
    {
        if (this.state != CalculatorState.Error)
        {
            if (this.state == CalculatorState.Idle || this.state == CalculatorState.Typing)
            {
                // The typed entry is unscaled into the right-hand value before it is applied.
                this.operand = this.currentValue / Math.Pow(10.0, this.decimalPlaces);
                this.state = CalculatorState.OperatorChosen;
                if (this.pendingOperator != null)
                {
                    this.state = CalculatorState.OperatorChosen;
                    this.ApplyOperator(this.pendingOperator);
                    this.UpdateDisplay(CalculatorState.OperatorChosen);
                }
                else
                {
                    // With no operator, = simply takes the entry as the result. The display
                    // already shows that number, so it is not refreshed.
                    this.accumulator = this.operand;
                }
            }
            else if (this.state == CalculatorState.OperandStored)
            {
                // An operator pressed after = with nothing typed reuses the result on both sides.
                // For example, 5 = X = gives 25.
                this.operand = this.accumulator;
                this.state = CalculatorState.OperatorChosen;
                if (this.pendingOperator != null)
                {
                    this.state = CalculatorState.OperatorChosen;
                    this.ApplyOperator(this.pendingOperator);
                    this.UpdateDisplay(CalculatorState.OperatorChosen);
                }
            }
            else if (this.pendingOperator != null)
            {
                // This covers repeated =, = straight after an operator (2 + = gives 4, since the
                // accumulator and operand are both 2), and = after MR or a unary result. In each
                // case the current operand is used.
                this.state = CalculatorState.OperatorChosen;
                this.ApplyOperator(this.pendingOperator);
                this.UpdateDisplay(CalculatorState.OperatorChosen);
            }
        }
        base.Focus();
    }

    /// <summary>
    /// Percent of the accumulator. For example, 200 + 10 % makes the operand 200 / 100 * 10 = 20.
    /// It removes the decimal scaling from currentValue first, and it does not change state.
    /// </summary>
    private void OnPercentClick(object sender, EventArgs e)
    {
        // With no number typed since the operator, currentValue may still be zero, so the operand
        // becomes 0.
        this.operand = this.accumulator / 100.0 * (this.currentValue / Math.Pow(10.0, this.decimalPlaces));
        this.currentValue = this.operand;
        // The ResultShown format shows operand while state stays as it was, so the next = or
        // operator still follows the path for the current state.
        this.UpdateDisplay(CalculatorState.ResultShown);
        base.Focus();
    }

    /// <summary>
    /// Applies sqrt or 1/x to the value the current state shows. If a binary operator is pending,
    /// the result is used as its right-hand value and the operation completes. A failing unary
    /// shows the error text and ends early. It does nothing in Error.
    /// </summary>
    private void OnUnaryClick(object sender, EventArgs e)
    {
        FpButton fpButton = (FpButton)sender;
        if (this.state == CalculatorState.Idle || this.state == CalculatorState.Typing)
        {
            // Setting state before calling ApplyUnary lets that method override it with Error.
            this.state = CalculatorState.ResultShown;
            this.operand = this.currentValue / Math.Pow(10.0, this.decimalPlaces);
            if (!this.ApplyUnary(fpButton.Text))
            {
                this.UpdateDisplay(CalculatorState.Error);
                base.Focus();
                return;
            }
            // With an operator pending, the result completes it. For example, 9 + 4 sqrt gives 9 +
            // 2 = 11, shown through the accumulator format. The total is also copied to operand,
            // so a following operator or unary continues from it.
            if (this.pendingOperator == null)
            {
                this.UpdateDisplay(CalculatorState.ResultShown);
            }
            else
            {
                this.ApplyOperator(this.pendingOperator);
                this.operand = this.accumulator;
                this.UpdateDisplay(CalculatorState.OperatorPending);
                this.pendingOperator = null;
            }
        }
        else if (this.state == CalculatorState.ResultShown || (this.pendingOperator == null && (this.state == CalculatorState.OperatorPending || this.state == CalculatorState.MemoryRecalled)))
        {
            // Works on the value already in operand, so pressing sqrt twice on 16 gives 4 and then
            // 2.
            this.state = CalculatorState.ResultShown;
            this.pendingOperator = null;
            if (!this.ApplyUnary(fpButton.Text))
            {
                this.UpdateDisplay(CalculatorState.Error);
                base.Focus();
                return;
            }
            this.UpdateDisplay(CalculatorState.ResultShown);
        }
        else if (this.pendingOperator != null && (this.state == CalculatorState.OperatorPending || this.state == CalculatorState.MemoryRecalled))
        {
            // After an operator with nothing typed, the operand is still the left-hand value. For
            // example, 9 + sqrt applies + 3 and gives 12.
            this.state = CalculatorState.ResultShown;
            if (!this.ApplyUnary(fpButton.Text))
            {
                this.UpdateDisplay(CalculatorState.Error);
                base.Focus();
                return;
            }
            this.ApplyOperator(this.pendingOperator);
            this.operand = this.accumulator;
            this.UpdateDisplay(CalculatorState.OperatorPending);
            this.pendingOperator = null;
        }
        else if (this.state == CalculatorState.OperatorChosen || this.state == CalculatorState.OperandStored)
        {
            // After =, the result in the accumulator is moved into operand before the function is
            // applied. For example, 16 = sqrt gives 4.
            this.state = CalculatorState.ResultShown;
            this.pendingOperator = null;
            this.operand = this.accumulator;
            if (!this.ApplyUnary(fpButton.Text))
            {
                this.UpdateDisplay(CalculatorState.Error);
                base.Focus();
                return;
            }
            this.UpdateDisplay(CalculatorState.ResultShown);
        }
        base.Focus();
    }

    /// <summary>
    /// Applies 1/x or sqrt to operand in place. It returns false after switching to Error with a
    /// fixed message on a zero divisor or a negative root. Any other text leaves operand unchanged
    /// and returns true.
    /// </summary>
    private bool ApplyUnary(string op)
    {
        if (!(op == "1/x"))
        {
            if (op == "sqrt")
            {
                if (this.operand < 0.0)
                {
                    this.state = CalculatorState.Error;
                    this.errorText = "Undefined";
                    return false;
                }
                this.operand = Math.Sqrt(this.operand);
            }
        }
        else
        {
            if (this.operand == 0.0)
            {
                this.state = CalculatorState.Error;
                this.errorText = "Error";
                return false;
            }
            this.operand = 1.0 / this.operand;
        }
        return true;
    }

    /// <summary>
    /// Stores the current entry in memory and shows the "M" indicator. While typing, the decimal
    /// scaling is removed from currentValue first. The display is not refreshed.
    /// </summary>
    private void OnMemoryStoreClick(object sender, EventArgs e)
    {
        this.memory = (this.state == CalculatorState.Idle || this.state == CalculatorState.Typing) ? this.currentValue / Math.Pow(10.0, this.decimalPlaces) : this.currentValue;
        this.memoryIndicator.Text = "M";
        // Clearing the entry and switching to MemoryRecalled makes the next digit start a new
        // number. Setting operand lets an operator or = use the stored value as its operand. This
        // also leaves the Error state, although the display keeps the error text until the next
        // refresh.
        this.currentValue = 0.0;
        this.operand = this.memory;
        this.state = CalculatorState.MemoryRecalled;
        base.Focus();
    }

    /// <summary>
    /// Adds the value the current state shows to memory. A value of zero, and the Error state,
    /// return before the indicator is set and without taking focus.
    /// </summary>
    private void OnMemoryAddClick(object sender, EventArgs e)
    {
        switch (this.state)
        {
            case CalculatorState.Idle:
            case CalculatorState.Typing:
                // The check reads the scaled entry, which is zero exactly when the real value is
                // zero.
                if (this.currentValue == 0.0)
                {
                    return;
                }
                this.operand = this.currentValue / Math.Pow(10.0, this.decimalPlaces);
                this.memoryOperand = this.operand;
                // Switching to MemoryRecalled makes the next digit start a new entry, and an
                // operator will use operand.
                this.state = CalculatorState.MemoryRecalled;
                break;
            case CalculatorState.OperatorPending:
            case CalculatorState.OperandStored:
            case CalculatorState.OperatorChosen:
                if (this.accumulator == 0.0)
                {
                    return;
                }
                this.memoryOperand = this.accumulator;
                break;
            case CalculatorState.ResultShown:
                if (this.operand == 0.0)
                {
                    return;
                }
                this.memoryOperand = this.operand;
                break;
            case CalculatorState.Error:
                return;
        }
        // In MemoryRecalled, none of the cases run, so memoryOperand keeps the last recalled or
        // added amount. For example, MR with 5 in memory followed by M+ makes memory 10.
        this.memory += this.memoryOperand;
        this.memoryIndicator.Text = "M";
        base.Focus();
    }

    /// <summary>
    /// Makes the memory value the operand and shows it. After =, the pending operator is dropped,
    /// so a following operator starts a new chain from the recalled value.
    /// </summary>
    private void OnMemoryRecallClick(object sender, EventArgs e)
    {
        if (this.state != CalculatorState.Error)
        {
            if (this.state == CalculatorState.OperatorChosen)
            {
                this.pendingOperator = null;
            }
            this.operand = this.memory;
            this.memoryOperand = this.memory;
            this.state = CalculatorState.MemoryRecalled;
            this.UpdateDisplay(CalculatorState.MemoryRecalled);
        }
        base.Focus();
    }

    /// <summary>
    /// Memory clear is ignored in Error, like MR and M+.
    /// </summary>
    private void OnMemoryClearClick(object sender, EventArgs e)
    {
        if (this.state != CalculatorState.Error)
        {
            this.memoryIndicator.Text = " ";
            this.memoryOperand = 0.0;
            this.memory = 0.0;
        }
        base.Focus();
    }

    /// <summary>
    /// Removes the last typed digit by dividing by 10 and rounding toward zero. For example, 123
    /// becomes 12 and -123 becomes -12. Outside Idle and Typing, only the display is refreshed.
    /// </summary>
    private void OnBackspaceClick(object sender, EventArgs e)
    {
        if (this.state == CalculatorState.Idle || this.state == CalculatorState.Typing)
        {
            if (this.currentValue >= 0.0)
            {
                this.currentValue = Math.Floor(this.currentValue / 10.0);
            }
            else
            {
                this.currentValue = Math.Ceiling(this.currentValue / 10.0);
            }
        }
        // Only a typed number loses a decimal place; elsewhere decimalPlaces holds the shown
        // decimal count. Reaching 0 returns to Idle so that new digits are whole numbers again.
        if ((this.state == CalculatorState.Idle || this.state == CalculatorState.Typing) && this.decimalPlaces > 0)
        {
            this.decimalPlaces--;
            if (this.decimalPlaces == 0)
            {
                this.state = CalculatorState.Idle;
            }
        }
        // For example, 1.25 (125 with 2 places) becomes 12 with 1 place and shows 1.2. Another
        // press gives 1 with 0 places, which returns the calculator to Idle.
        this.UpdateDisplay(this.state);
        base.Focus();
    }

    /// <summary>
    /// Clicking the read-only display gives focus back to the calculator so that keyboard input
    /// continues.
    /// </summary>
    private void OnDisplayClick(object sender, EventArgs e)
    {
        base.Focus();
    }

    /// <summary>
    /// The disposing path runs once, guarded by IsDisposed. It detaches the tracker, removes every
    /// click subscription the constructor added, disposes each child control and suppresses the
    /// finalizer. The finalizer path only calls the base.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && !this.IsDisposed)
        {
            // The tracker is detached before it is dropped, so it stops reporting input for a
            // control that is going away.
            this.tapTracker.Detach();
            this.tapTracker = null;
            this.digit0Button.Click -= new EventHandler(this.OnDigitClick);
            this.digit1Button.Click -= new EventHandler(this.OnDigitClick);
            this.digit2Button.Click -= new EventHandler(this.OnDigitClick);
            this.digit3Button.Click -= new EventHandler(this.OnDigitClick);
            this.digit4Button.Click -= new EventHandler(this.OnDigitClick);
            this.digit5Button.Click -= new EventHandler(this.OnDigitClick);
            this.digit6Button.Click -= new EventHandler(this.OnDigitClick);
            this.digit7Button.Click -= new EventHandler(this.OnDigitClick);
            this.digit8Button.Click -= new EventHandler(this.OnDigitClick);
            this.digit9Button.Click -= new EventHandler(this.OnDigitClick);
            this.display.Click -= new EventHandler(this.OnDisplayClick);
            this.addButton.Click -= new EventHandler(this.OnOperatorClick);
            this.subtractButton.Click -= new EventHandler(this.OnOperatorClick);
            this.divideButton.Click -= new EventHandler(this.OnOperatorClick);
            this.multiplyButton.Click -= new EventHandler(this.OnOperatorClick);
            this.signButton.Click -= new EventHandler(this.OnSignClick);
            this.equalsButton.Click -= new EventHandler(this.OnEqualsClick);
            this.clearButton.Click -= new EventHandler(this.OnClearClick);
            this.clearEntryButton.Click -= new EventHandler(this.OnClearEntryClick);
            this.decimalButton.Click -= new EventHandler(this.OnDecimalClick);
            this.sqrtButton.Click -= new EventHandler(this.OnUnaryClick);
            this.percentButton.Click -= new EventHandler(this.OnPercentClick);
            this.reciprocalButton.Click -= new EventHandler(this.OnUnaryClick);
            this.memoryRecallButton.Click -= new EventHandler(this.OnMemoryRecallClick);
            this.memoryAddButton.Click -= new EventHandler(this.OnMemoryAddClick);
            this.backspaceButton.Click -= new EventHandler(this.OnBackspaceClick);
            this.memoryClearButton.Click -= new EventHandler(this.OnMemoryClearClick);
            this.memoryStoreButton.Click -= new EventHandler(this.OnMemoryStoreClick);
            this.memoryIndicator.Dispose();
            this.equalsButton.Dispose();
            this.decimalButton.Dispose();
            this.digit0Button.Dispose();
            this.addButton.Dispose();
            this.digit3Button.Dispose();
            this.digit2Button.Dispose();
            this.digit1Button.Dispose();
            this.subtractButton.Dispose();
            this.digit5Button.Dispose();
            this.digit4Button.Dispose();
            this.multiplyButton.Dispose();
            this.digit8Button.Dispose();
            this.digit7Button.Dispose();
            this.divideButton.Dispose();
            this.reciprocalButton.Dispose();
            this.sqrtButton.Dispose();
            this.memoryRecallButton.Dispose();
            this.clearButton.Dispose();
            this.clearEntryButton.Dispose();
            this.signButton.Dispose();
            this.memoryAddButton.Dispose();
            this.memoryClearButton.Dispose();
            this.display.Dispose();
            this.digit6Button.Dispose();
            this.digit9Button.Dispose();
            this.backspaceButton.Dispose();
            this.memoryStoreButton.Dispose();
            this.percentButton.Dispose();
            this.memoryIndicatorPanel.Dispose();
            this.displayPanel.Dispose();
            this.containerPanel.Dispose();
            GC.SuppressFinalize(this);
        }
        // The base class is called on both paths, including from the finalizer.
        base.Dispose(disposing);
    }

    /// <summary>
    /// The states steer the handlers. Idle means a whole-number entry, and Typing means digits
    /// after the decimal point. OperatorPending waits for a right-hand value. ResultShown holds a
    /// unary or percent result in operand. OperandStored means an operator was chosen after =.
    /// OperatorChosen follows = or SetValue2. MemoryRecalled follows MR, MS or M+. Error shows
    /// errorText until C, CE or MS changes the state.
    /// </summary>
    private enum CalculatorState
    {
        Idle,
        Typing,
        OperatorPending,
        ResultShown,
        OperandStored,
        OperatorChosen,
        MemoryRecalled,
        Error
    }
}
