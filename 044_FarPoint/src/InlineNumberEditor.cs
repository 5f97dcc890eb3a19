/*
 * Embeds the calculator directly as an inline sub-editor, reporting edits through ValueChanged and
 * ending the edit through CloseUp. Escape raises CloseUp, Return raises ValueChanged and then
 * CloseUp, and every change notification raises ValueChanged. The exception is while SetValue is
 * loading a value, when the notifyChange guard suppresses change handling. GetValue parses the
 * display text, and GetLocation leaves placement to the host.
 */
using System;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using FarPoint.Win;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread;

[Serializable]
internal class InlineNumberEditor : CalculatorControl, ISubEditor
{
    #region Fields
    // Events
    // Ensure multicast delegate safe
    public event EventHandler ValueChanged;
    public event EventHandler CloseUp;
    // Methods
    #endregion

    #region Methods
    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        // The base key handling runs first, then Escape ends the edit without committing.
        if (e.KeyCode == Keys.Escape)
        {
            if (this.CloseUp != null)
            {
                this.CloseUp(this, EventArgs.Empty);
                return;
            }
        }
        else if (e.KeyCode == Keys.Return)
        {
            if (this.ValueChanged != null)
            {
                this.ValueChanged(this, EventArgs.Empty);
            }
            if (this.CloseUp != null)
            {
                this.CloseUp(this, EventArgs.Empty);
                return;
            }
        }
    }

    protected override void OnChange(EventArgs e)
    {
        // While SetValue is running, both the base change handling and ValueChanged are skipped,
        // so loading a value is not reported as an edit.
        if (this.notifyChange)
        {
            return;
        }
        base.OnChange(e);
        if (this.ValueChanged != null)
        {
            this.ValueChanged(this, EventArgs.Empty);
        }
    }
    #endregion

    #region Constructor
    public InlineNumberEditor(VisualStyles visualStyles)
    {
        this.ButtonVisualStyles = visualStyles;
    }
    #endregion

    #region ISubEditor methods

    /// <summary>
    /// Get the value from the control.
    /// </summary>
    public object GetValue()
    {
        double d = 0.0;
        // If the text fails under both the current and the invariant culture, TryParse leaves d at
        // 0, so 0 is returned.
        if (!double.TryParse(this.display.Text, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out d))
        {
            double.TryParse(this.display.Text, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out d);
        }
        return d;
    }
    /// <summary>
    /// Only SetValue sets this flag, and only for the time it is running.
    /// </summary>
    bool notifyChange = false;
    /// <summary>
    /// Set the value to the control.
    /// </summary>
    public void SetValue(object val)
    {
        this.notifyChange = true;
        if (val == null)
        {
            val = 0.0;
        }
        if (val is double)
        {
            this.SetDisplayValue((double)val);
        }
        else
        {
            double d = 0.0;
            // Same order as the popup: the current culture, then the invariant culture, then
            // fraction text, whose flag is ignored.
            if (!double.TryParse(val.ToString(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out d) && !double.TryParse(val.ToString(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out d))
            {
                bool flag = false;
                d = NumberCellType.ParseFractionText(val.ToString(), out flag);
            }
            this.SetDisplayValue(d);
        }
        this.notifyChange = false;
    }

    /// <summary>
    /// Get the control that is used as the subeditor.
    /// </summary>
    public Control GetSubEditorControl()
    {
        return this;
    }

    /// <summary>
    /// Get the preferred size of the calculator editor.
    /// </summary>
    public Size GetPreferredSize()
    {
        return base.Size;
    }

    /// <summary>
    /// Gets the location of the editor.
    /// </summary>
    public Point GetLocation(Rectangle cellRectangle)
    {
        // The editor reports no position of its own, (0,0).
        return Point.Empty;
    }
    #endregion
}
