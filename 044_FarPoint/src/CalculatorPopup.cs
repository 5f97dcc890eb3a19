/*
 * Shows a calculator in a fixed-size dialog with OK and cancel buttons, and serves as a
 * spreadsheet sub-editor. The host loads a number with SetValue, places the popup with GetLocation
 * and reads the result back with GetValue. OK, by click or Space, sets DialogResult.OK and raises
 * ValueChanged and then CloseUp. Cancel sets DialogResult.Cancel and raises only CloseUp. Escape
 * raises only CloseUp. The parameterless constructor creates no child controls, so Deserialize
 * must build them through InitializeComponent before any other member touches display or the
 * buttons.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using FarPoint.Win;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

internal class CalculatorPopup : Form, ISubEditor, ISerializeSupport
{
    #region Events

    // Events need to be multicast safe
    public event EventHandler ValueChanged;
    public event EventHandler CloseUp;

    #endregion

    #region Fields

    // Fields
    private CalculatorControl display;
    private FpButton ok;
    private FpButton canceltextbox;
    /// <summary>
    /// Caption of the OK button; it is also written to and read from XML as okText.
    /// </summary>
    private string sok;
    /// <summary>
    /// Caption of the cancel button; it is also written to and read from XML as cancelText.
    /// </summary>
    private string scancel;

    #endregion

    #region Constructor/Destructor

    // Ensure this class can only be created via serialization
    internal CalculatorPopup()
    {
    }

    /// <summary>
    /// The captions are stored first because InitializeComponent copies them into the button Text
    /// properties.
    /// </summary>
    public CalculatorPopup(string ok, string cancel, VisualStyles visualStyles)
    {
        sok = ok;
        scancel = cancel;
        InitializeComponent(visualStyles);
    }

    ~CalculatorPopup()
    {
        // Passing false skips the child and handler cleanup in Dispose, so only the base class
        // cleanup runs from the finalizer.
        Dispose(false);
    }

    #endregion

    #region Methods

    // Methods
    private void InitializeComponent(VisualStyles visualStyles)
    {
        FormBorderStyle = FormBorderStyle.FixedSingle;
        MaximizeBox = false;
        MinimizeBox = false;
        ControlBox = false;
        display = new CalculatorControl();
        ok = new FpButton();
        canceltextbox = new FpButton();

        SuspendLayout();

        AutoScaleDimensions = new SizeF(96F, 96F);
        AutoScaleMode = AutoScaleMode.Dpi;
        ok.VisualStyles = visualStyles;
        canceltextbox.VisualStyles = visualStyles;
        display.ButtonVisualStyles = visualStyles;


        // display
        display.Location = new Point(5, 5);
        display.Size = new Size(0xF4, 0x127);
        // ok
        ok.Location = new Point(5, 0x131);
        ok.Size = new Size(60, 22);
        // cancel
        canceltextbox.Location = new Point(180, 0x131);
        canceltextbox.Size = new Size(60, 22);
        canceltextbox.Text = scancel;

        ok.Text = sok;
        AcceptButton = ok;
        CancelButton = canceltextbox;
        Controls.Add(display);
        Controls.Add(ok);
        Controls.Add(canceltextbox);
        // Form
        KeyPreview = true;
        KeyUp += new KeyEventHandler(OnFormKeyUp);
        ok.Click += new EventHandler(ok_click);
        ok.KeyUp += new KeyEventHandler(ok_KeyUp);
        canceltextbox.Click += new EventHandler(cancel_click);
        canceltextbox.KeyUp += new KeyEventHandler(cancel_KeyUp);
        Text = ResourceHolder.Resources.GetString("Calculator.Title");

        ClientSize = new Size(254, 332);

        ResumeLayout();
        PerformLayout();
    }

    protected override void OnSizeChanged(EventArgs e)
    {
        base.OnSizeChanged(e);
        // The width is pinned to 264 logical pixels, 254 plus 10, scaled for the screen, whatever
        // width was requested; at a scale factor of 1.5 this gives 381 + 15 = 396. The height is
        // left as it was.
        Width = (int)(254f * DPIUtils.ScaleFactor + 10f * DPIUtils.ScaleFactor);
    }

    private void cancel_KeyUp(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Space)
        {
            // Pressing Space on the cancel button behaves like clicking it.
            this.DialogResult = DialogResult.Cancel;
            if (CloseUp != null)
            {
                CloseUp(this, System.EventArgs.Empty);
            }
        }
    }

    private void ok_KeyUp(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Space)
        {
            // ValueChanged comes before CloseUp, so commit handlers run before any close-up
            // handling.
            this.DialogResult = DialogResult.OK;
            if (ValueChanged != null)
            {
                ValueChanged(this, System.EventArgs.Empty);
            }
            if (CloseUp != null)
            {
                CloseUp(this, System.EventArgs.Empty);
            }
        }
    }
    private void OnFormKeyUp(object sender, KeyEventArgs e)
    {
        // KeyPreview lets Escape from any child reach this handler; it raises CloseUp but sets no
        // DialogResult and raises no ValueChanged.
        if (e.KeyCode == Keys.Escape)
        {
            if (CloseUp != null)
            {
                CloseUp(this, System.EventArgs.Empty);
            }
        }
    }

    private void ok_click(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.OK;
        if (ValueChanged != null)
        {
            ValueChanged(this, System.EventArgs.Empty);
        }
        if (CloseUp != null)
        {
            CloseUp(this, System.EventArgs.Empty);
        }
    }

    private void cancel_click(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.Cancel;
        if (CloseUp != null)
        {
            CloseUp(this, System.EventArgs.Empty);
        }
    }

    #endregion

    #region ISubEditor methods

    // Methods

    /// <summary>
    /// Get the location of the sub editor.
    /// </summary>
    public Point GetLocation(Rectangle cellRectangle)
    {
        // Both button values are set back to 0 each time the popup is placed.
        ok.Value = 0;
        canceltextbox.Value = 0;
        Point location = new Point(0);
        Size prefSize = GetPreferredSize();
        Rectangle workingArea = Screen.FromRectangle(cellRectangle).WorkingArea;
        // The popup is centred on the working area of the screen that holds the cell, not next to
        // the cell. For a 1920x1040 area at the origin and a 264x360 size, X = 960 - 132 = 828 and
        // Y = 520 - 180 = 340.
        location.Y = (workingArea.Y + (workingArea.Height / 2)) - (prefSize.Height / 2);
        location.X = (workingArea.X + (workingArea.Width / 2)) - (prefSize.Width / 2);
        return location;
    }

    /// <summary>
    /// Get the sub editor control.
    /// </summary>
    public Control GetSubEditorControl()
    {
        return this;
    }

    /// <summary>
    /// Get the value from the sub editor control.
    /// </summary>
    public object GetValue()
    {
        return display.DisplayValue;
    }

    /// <summary>
    /// Set the value to the sub edit control.
    /// </summary>
    public void SetValue(object val)
    {
        // A null value is shown as 0.
        if (val == null)
        {
            val = 0.0;
        }
        if (val is double)
        {
            display.SetDisplayValue((double)val);
        }
        else
        {
            double d = 0.0;
            // Non-double values go through their string form: first the current culture, then the
            // invariant culture, and last fraction parsing, whose success flag is ignored.
            if (!double.TryParse(val.ToString(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out d) && !double.TryParse(val.ToString(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out d))
            {
                bool flag = false;
                d = NumberCellType.ParseFractionText(val.ToString(), out flag);
            }
            display.SetDisplayValue(d);
        }
    }

    public Size GetPreferredSize()
    {
        // This is the form's current size, which GetLocation uses for centring.
        return this.Size;
    }

    #region ISerializeSupport methods

    /// <summary>
    /// Serializes the component's properties to the XmlTextWriter.
    /// </summary>
    /// <param name="xmlWriter">XmlTextWriter to write the component's contents.</param>
    /// <returns>Always true.</returns>
    public bool Serialize(XmlTextWriter xmlWriter)
    {
        xmlWriter.WriteElementString("okText", sok);
        xmlWriter.WriteElementString("cancelText", scancel);
        // The visual style is taken from the OK button; all three controls were given the same
        // style in InitializeComponent.
        Serializer.SerializeEnum(ok.VisualStyles, "visualStyles", xmlWriter);

        return true;
    }

    /// <summary>
    /// Deserializes the component's properties from an XmlNodeReader.
    /// </summary>
    /// <param name="xmlReader">XmlNodeReader to read the component's contents.</param>
    /// <returns>Always true.</returns>
    public bool Deserialize(XmlNodeReader xmlReader)
    {
        // Each flag marks which known element's text node is being read. If no visualStyles
        // element appears, the style stays Auto.
        bool readingOkText = false;
        bool readingCancelText = false;
        bool readingVisual = false;
        bool done = false;
        VisualStyles visualStyle = VisualStyles.Auto;

        // Reading stops when the reader runs out or at the first end element that does not close
        // an open known element, such as the enclosing element.
        while (!done && xmlReader.Read())
        {
            switch (xmlReader.NodeType)
            {
                case XmlNodeType.Element:
                    if (xmlReader.Name.Equals("okText"))
                    {
                        readingOkText = true;
                    }
                    else if (xmlReader.Name.Equals("cancelText"))
                    {
                        readingCancelText = true;
                    }
                    else if (xmlReader.Name.Equals("visualStyles"))
                    {
                        readingVisual = true;
                    }
                    break;

                case XmlNodeType.Text:
                    if (readingOkText)
                    {
                        sok = xmlReader.Value;
                    }
                    else if (readingCancelText)
                    {
                        scancel = xmlReader.Value;
                    }
                    else if (readingVisual)
                    {
                        visualStyle = (VisualStyles)Serializer.DeserializeEnumValue(xmlReader.Value, typeof(FarPoint.Win.VisualStyles));
                    }
                    break;

                case XmlNodeType.EndElement:
                    {
                        if (readingOkText && xmlReader.Name.Equals("okText"))
                        {
                            readingOkText = false;
                        }
                        else if (readingCancelText && xmlReader.Name.Equals("cancelText"))
                        {
                            readingCancelText = false;
                        }
                        else if (readingVisual && xmlReader.Name.Equals("visualStyles"))
                        {
                            readingVisual = false;
                        }
                        else
                        {
                            done = true;
                        }
                        break;
                    }
            }
        }

        // The controls are built only now, with the captions and style just read.
        InitializeComponent(visualStyle);

        return true;
    }
    #endregion

    /// <summary>
    /// This member overrides <see cref="Form.Dispose()" />.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // Only on an explicit dispose: the form and Click handlers are detached, the three
        // children are disposed, and finalization is suppressed.
        if (disposing && !IsDisposed)
        {
            KeyUp -= new KeyEventHandler(this.OnFormKeyUp);
            ok.Click -= new EventHandler(ok_click);
            canceltextbox.Click -= new EventHandler(cancel_click);
            display.Dispose();
            ok.Dispose();
            canceltextbox.Dispose();
            GC.SuppressFinalize(this);
        }
        base.Dispose(disposing);
    }
    #endregion
}
