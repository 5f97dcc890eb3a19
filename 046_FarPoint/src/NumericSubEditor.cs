using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;

/// <summary>
/// NumericSubEditor is a calculator control used as a sub-editor of a cell.
/// </summary>
[Serializable]
internal class NumericSubEditor : Calculator, ISubEditor
{
    #region Event

    private EventHandler _valueChanged;
    /// <summary>
    /// Occurs when the Value property changes.
    /// </summary>
    public event EventHandler ValueChanged
    {
        add
        {
            // Same lock-free compare-and-swap subscription as in CalculatorForm: retry until no
            // concurrent change intervenes.
            EventHandler handler = _valueChanged;
            EventHandler comparand;

            do
            {
                comparand = handler;
                EventHandler value2 = (EventHandler)Delegate.Combine(comparand, value);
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
                EventHandler value2 = (EventHandler)Delegate.Remove(comparand, value);
                handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref _valueChanged, value2, comparand);
            }
            while ((object)handler != (object)comparand);
        }
    }

    private EventHandler _closeUp;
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

    /// <summary>
    /// Set while SetValue writes a value into the display, so OnChange does not report a change the
    /// user did not make.
    /// </summary>
    private bool gAutoCalculating;

    #region Overrides
    /// <summary>
    /// Handles the control's KeyDown event.
    /// </summary>
    /// <param name="e">The KeyEventArgs that contains the event data.</param>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        // The base class handles the key first, so Return is processed by the calculator before
        // the value is reported and the editor closes.
        base.OnKeyDown(e);
        if (e.KeyCode == Keys.Escape && _closeUp!=null)
        {
            _closeUp(this, EventArgs.Empty);
        }
        else if (e.KeyCode == Keys.Return)
        {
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

    /// <summary>
    /// Handles the Change event of the input control.
    /// </summary>
    /// <param name="e">The EventArgs that contains the event data.</param>
    protected override void OnChange(EventArgs e)
    {

        // Changes made while SetValue is running are suppressed completely, including the base
        // handling.
        if (gAutoCalculating)
        {
            return;
        }

        base.OnChange(e);
        if (_valueChanged != null)
        {
            _valueChanged(this, EventArgs.Empty);
        }
    }
    #endregion

    #region Constructor

    /// <summary>
    /// Creates a new instance of the NumericSubEditor class.
    /// </summary>
    /// <param name="visualStyle">The visual style of the control.</param>
    public NumericSubEditor(VisualStyles visualStyle)
    {
        ButtonVisualStyle = visualStyle;
    }

    #endregion

    #region ISubEditor Members

    /// <summary>
    /// Gets the value of the editor.
    /// </summary>
    /// <returns>The value of the editor.</returns>
    public object GetValue()
    {
        double value = 0;
        // The display text is parsed with the current culture, then the invariant culture. If both
        // fail, the result is 0.
        if (!double.TryParse(display.Text, NumberStyles.Any, CultureInfo.CurrentCulture, out value))
        {
            double.TryParse(display.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
        }
        return value;
    }

    /// <summary>
    /// Sets the value of the editor.
    /// </summary>
    /// <param name="value">The value to set to the editor.</param>
    public void SetValue(object value)
    {
        // The flag stays set for the whole update so any Change raised by SetValue2 is ignored. It
        // is not reset if SetValue2 throws.
        gAutoCalculating = true;
        if (value == null)
        {
            value = 0d;
        }

        if (value is double)
        {
            SetValue2((double)value);
        }
        else
        {
            double number = 0;
            // Same fallback order as CalculatorForm.SetValue: current culture, invariant culture,
            // then fraction text.
            if (!double.TryParse(value.ToString(), NumberStyles.Any, CultureInfo.CurrentCulture, out number) &&
                !double.TryParse(value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out number))
            {
                bool parsed;
                number = NumberCellType.ParseFraction(value.ToString(), out parsed);                    
            }
            
            SetValue2(number);
        }

        gAutoCalculating = false;
        
    }

    /// <summary>
    /// Gets the prefered width and height of the editor.
    /// </summary>
    /// <returns>The size the control want to be.</returns>
    public Size GetPreferredSize()
    {
        return Size;
    }

    #endregion

    #region ISubEditor Members


    public Point GetLocation(Rectangle cellBounds)
    {
        // An empty point means this editor does not choose its own position.
        return Point.Empty;
    }

    public Control GetSubEditorControl()
    {
        return this;
    }

    #endregion
}
