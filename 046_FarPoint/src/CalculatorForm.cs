/*
 * Hosts a calculator in a fixed dialog with OK and Cancel buttons and serves it as a cell's popup
 * sub-editor. SetValue converts an incoming value to a double and loads it into the calculator,
 * and GetValue reads the calculator's value back. OK, by click or Space key-up, sets DialogResult
 * and raises ValueChanged and then CloseUp; Cancel and Escape raise only CloseUp. The child
 * controls are built either by the constructor that takes button texts or by Deserialize after it
 * has read those texts. Serialize and Deserialize round-trip the two texts and the button visual
 * style.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using System.Xml;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.DPISupporting;

/// <summary>
/// CalculatorForm calculates the result of a mathematical expression.
/// </summary>
internal class CalculatorForm : Form, ISubEditor, ISerializeSupport
{
    #region Fields
    /// <summary>
    /// Backing field for ValueChanged; only the OK paths raise it, and it stays null until a
    /// handler is added.
    /// </summary>
    private EventHandler _valueChanged;
    private EventHandler _closeUp;

    private Calculator _calculator;
    private FpButton _okButton;
    private FpButton _cancelButton;
    private string _okText;
    private string _cancelText;
    #endregion

    #region Events
    /// <summary>
    /// Occurs when the Value property changes.
    /// </summary>
    public event EventHandler ValueChanged
    {
        add
        {
            EventHandler handler = _valueChanged;
            EventHandler comparand;

            // Lock-free add: the handler list is read, combined and written back only if no other
            // thread replaced the field in between, otherwise it retries.
            do
            {
                comparand = handler;
                EventHandler value2 = (EventHandler)Delegate.Combine(comparand, value);
                // CompareExchange returns the value the field held; if that differs from
                // comparand, another thread changed it and the loop repeats with the newer list.
                handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref _valueChanged, value2, comparand);
            }
            while ((object)handler != (object)comparand);
        }
        remove
        {
            EventHandler handler = _valueChanged;
            EventHandler comparand;
            do
            {
                comparand = handler;
                // Delegate.Remove yields null once the last handler is gone, so the field returns
                // to null and the raise sites' null checks skip it.
                EventHandler value2 = (EventHandler)Delegate.Remove(comparand, value);
                handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref _valueChanged, value2, comparand);
            }
            while ((object)handler != (object)comparand);
        }
    }

    /// <summary>
    /// Occurs when the editor should be torn down.
    /// </summary>
    public event EventHandler CloseUp
    {
        add
        {
            EventHandler handler = _closeUp;
            EventHandler comparand;

            do
            {
                comparand = handler;
                EventHandler value2 = (EventHandler)Delegate.Combine(comparand, value);
                handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref _closeUp, value2, comparand);
            }
            while ((object)handler != (object)comparand);

        }
        remove
        {
            EventHandler handler = _closeUp;
            EventHandler comparand;
            do
            {
                comparand = handler;
                EventHandler value2 = (EventHandler)Delegate.Remove(comparand, value);
                handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref _closeUp, value2, comparand);
            }
            while ((object)handler != (object)comparand);
        }
    }
    #endregion



    #region Constructors
    /// <summary>
    /// Initializes a new instance of the CalculatorForm class.
    /// </summary>
    internal CalculatorForm()
    {
    }

    /// <summary>
    /// Initializes a new instance of the CalculatorForm class.
    /// </summary>
    /// <param name="okText">The text to show on the OK button.</param>
    /// <param name="cancelText">The text to show on the Cancel button.</param>
    /// <param name="visualStyle">The visual style of the buttons.</param>
    public CalculatorForm(string okText, string cancelText, VisualStyles visualStyle)
    {
        _okText = okText;
        _cancelText = cancelText;

        // InitializeComponent reads _okText and _cancelText for the button captions, so they must
        // be assigned first.
        InitializeComponent(visualStyle);


    }

    /// <summary>
    /// The finalizer passes false, so Dispose skips the branch that unhooks handlers and disposes
    /// children, and runs only the base cleanup.
    /// </summary>
    ~CalculatorForm()
    {
        Dispose(false);
    }
    #endregion

    #region Method

    /// <summary>
    /// Lays out at 96 DPI and lets AutoScaleMode.Dpi scale it: the calculator is 244x295 at (5,5),
    /// the buttons sit at y=305 below it, and the client area is 254x332. KeyPreview lets the
    /// form's KeyUp see Escape even when a child has focus.
    /// </summary>
    private void InitializeComponent(VisualStyles visualStyles)
    {
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        ControlBox = false;
        

        _calculator = new Calculator();
        _okButton = new FpButton();
        _cancelButton = new FpButton();

        this.SuspendLayout();
        
        this.AutoScaleDimensions = new SizeF(96F, 96F);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        _okButton.VisualStyles = visualStyles;
        _cancelButton.VisualStyles = visualStyles;

        _calculator.ButtonVisualStyle = visualStyles;
        
        _calculator.Location = new Point(5, 5);
        _calculator.Size=new Size(244, 295);
        
        _okButton.Location=new Point(5, 305);
        _okButton.Size=new Size(60, 22);
        
        _cancelButton.Location = new Point(180, 305);
        _cancelButton.Size= new Size(60, 22);
        
        _cancelButton.Text = _cancelText;
        _okButton.Text = _okText;

        AcceptButton = _okButton;
        CancelButton = _cancelButton;

        Controls.Add(_calculator);
        Controls.Add(_okButton);
        Controls.Add(_cancelButton);
       

        this.KeyPreview = true;
        KeyUp += new KeyEventHandler(CalculatorForm_KeyUp);

        _okButton.Click += new EventHandler(okButton_Click);
        _okButton.KeyUp += new KeyEventHandler(okButton_KeyUp);

        _cancelButton.Click += new EventHandler(cancelButton_Click);
        _cancelButton.KeyUp += new KeyEventHandler(cancelButton_KeyUp);


        Text = SpreadResources.ResourceStrings2.GetString("Calculator.Title");
        ClientSize = new Size(254, 332);
        this.ResumeLayout();
        this.PerformLayout();
    }

    protected override void OnSizeChanged(EventArgs e)
    {
        base.OnSizeChanged(e);
        // Any resize snaps the width back to the 254 client width plus 10, scaled; at a scale
        // factor of 1.5 that is 381 + 15 = 396. The height is left as set.
        this.Width = (int)(254 * DPIUtils.ScaleFactor + 10 * DPIUtils.ScaleFactor);
    }
    #endregion

    #region Event Handlers
    /// <summary>
    /// Space on a focused button is handled on key-up so it matches Click: Cancel sets the result
    /// and closes without raising ValueChanged.
    /// </summary>
    void cancelButton_KeyUp(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Space)
        {
            DialogResult = DialogResult.Cancel;
            if (_closeUp != null)
            {
                _closeUp(this, EventArgs.Empty);
            }
        }
    }

    void okButton_KeyUp(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Space)
        {
            // ValueChanged is raised before CloseUp so listeners can still read the value through
            // GetValue before the editor is torn down.
            DialogResult = DialogResult.OK;
            if (_valueChanged != null)
            {
                _valueChanged(this, EventArgs.Empty);
            }
            if (_closeUp != null)
            {
                _closeUp(this, EventArgs.Empty);
            }
        }
    }

    void CalculatorForm_KeyUp(object sender, KeyEventArgs e)
    {
        // Escape closes without setting DialogResult and without raising ValueChanged.
        if ((e.KeyCode == Keys.Escape) && (_closeUp != null))
        {
            _closeUp(this, EventArgs.Empty);
        }
    }

    void okButton_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.OK;
        if (_valueChanged != null)
        {
            _valueChanged(this, EventArgs.Empty);
        }
        if (_closeUp != null)
        {
            _closeUp(this, EventArgs.Empty);
        }
    }

    void cancelButton_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        if (_closeUp != null)
        {
            _closeUp(this, EventArgs.Empty);
        }
    }
    #endregion

    #region ISubEditor Members

    /// <summary>
    /// Resets both buttons' Value to 0, then centers the popup in the working area of the screen
    /// that holds the cell; cellBounds only picks the screen. With a working area of 1920x1040 at
    /// (0,0) and a size of 264x360: X = 960 - 132 = 828 and Y = 520 - 180 = 340.
    /// </summary>
    public Point GetLocation(Rectangle cellBounds)
    {
        _okButton.Value = 0;
        _cancelButton.Value = 0;
        
        Point popupLocation = new Point(0);
        Size popupSize = GetPreferredSize();

        var workingArea = Screen.FromRectangle(cellBounds).WorkingArea;
        popupLocation.Y = workingArea.Y + (workingArea.Height / 2) - (popupSize.Height / 2);
        popupLocation.X = workingArea.X + (workingArea.Width / 2) - (popupSize.Width / 2);

        return popupLocation;
    }

    public Control GetSubEditorControl()
    {
        return this;
    }

    public object GetValue()
    {
        return _calculator.Value;
    }

    public void SetValue(object initialValue)
    {
        // A null value is treated as 0.
        if (initialValue == null)
        {
            initialValue = 0d;
        }

        if (initialValue is double)
        {
            _calculator.SetValue2((double)initialValue);
        }
        else
        {
            double value = 0;

            // Tries the current culture first, then the invariant culture, and only then
            // ParseFraction. Whichever parse succeeds first wins, and ParseFraction's result is
            // used whether or not it reports success.
            if (!double.TryParse(initialValue.ToString(), NumberStyles.Any, CultureInfo.CurrentCulture, out value) &&
                !double.TryParse(initialValue.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out value))
            {
                bool parsed;
                value = NumberCellType.ParseFraction(initialValue.ToString(), out parsed);
            }                
            _calculator.SetValue2(value);
        }
    }

    /// <summary>
    /// Gets the prefered width and height of the form.
    /// </summary>
    /// <returns>The size the control want to be.</returns>
    public Size GetPreferredSize()
    {
        return this.Size;
    }
    #endregion


    #region serialization

    /// <summary>
    /// Serializes the CalculatorForm to an XML stream.
    /// </summary>
    /// <param name="writer">The stream.</param>
    public bool Serialize(XmlTextWriter writer)
    {
        // These element names must match the ones Deserialize tests for.
        writer.WriteElementString("okText", _okText);
        writer.WriteElementString("cancelText", _cancelText);
        // Both buttons are given the same style, so the OK button's style stands for both.
        Serializer.SerializeEnum((Enum)_okButton.VisualStyles, "visualStyles", writer);
        return true;
    }

    /// <summary>
    /// Deserializes the CalculatorForm from an XML stream.
    /// </summary>
    /// <param name="reader">The stream.</param>
    /// <returns>Whether this method runs successfully.</returns>
    public bool Deserialize(XmlNodeReader reader)
    {
        // Each flag marks which setting element is open, so the next Text node is assigned to that
        // setting.
        bool isOKText = false;
        bool isCancelText = false;
        bool isVisualStyles = false;
        // Stays at the enum default if no visualStyles element is read.
        VisualStyles visualStyle = default(VisualStyles);

        bool bFinished = false;
        while (!bFinished)
        {
            // Running out of input also ends the loop, and the controls are still built from
            // whatever was read.
            if (!reader.Read())
            {
                break;
            }

            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    if (reader.Name.Equals("okText"))
                    {
                        isOKText = true;
                    }
                    else if (reader.Name.Equals("cancelText"))
                    {
                        isCancelText = true;
                    }
                    else if (reader.Name.Equals("visualStyles"))
                    {
                        isVisualStyles = true;
                    }
                    break;

                case XmlNodeType.Text:
                    if (isOKText)
                    {
                        _okText = reader.Value;
                    }
                    else if (isCancelText)
                    {
                        _cancelText = reader.Value;
                    }
                    else if (isVisualStyles)
                    {
                        visualStyle = (VisualStyles)Serializer.DeserializeEnumValue(reader.Value, typeof(VisualStyles));
                    }
                    break;

                case XmlNodeType.EndElement:
                    // An end element clears its flag only when it closes the element that set it.
                    if (isOKText && reader.Name.Equals("okText"))
                    {
                        isOKText = false;

                    }
                    else if (isCancelText && reader.Name.Equals("cancelText"))
                    {
                        isCancelText = false;

                    }
                    else if (isVisualStyles && reader.Name.Equals("visualStyles"))
                    {
                        isVisualStyles = false;
                    }
                    else
                    {
                        // An end element that closes none of the settings ends the loop, so all
                        // settings inside the enclosing element are read in one call.
                        bFinished = true;
                    }

                    break;
                default:
                    break;
            }
        } 

        // Builds the controls from the texts and style just read; an instance made with the
        // parameterless constructor gets its controls only here.
        InitializeComponent(visualStyle);
        return true;
    }

    #endregion
    protected override void Dispose(bool disposing)
    {
        // The IsDisposed check keeps repeated Dispose calls from disposing the children twice; the
        // handlers are unhooked before the children are disposed.
        if ((disposing) && (!IsDisposed))
        {               
            KeyUp -= new KeyEventHandler(CalculatorForm_KeyUp);                
            _okButton.Click -= new EventHandler(okButton_Click);
            _cancelButton.Click -= new EventHandler(cancelButton_Click);
            _calculator.Dispose();
            _okButton.Dispose();
            _cancelButton.Dispose();                
            // The managed cleanup is already done at this point, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }
        base.Dispose(disposing);
    }
}
