#region using ディレクティブ

using System;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread.Model;
#endregion

internal class DateTimeFormatPlugin : ILabelEditor, ICloneable, IDisposable
{
    #region field
    private DateTimeFormatPanel _display;
    /// <summary>
    /// This flag makes repeated Dispose calls do nothing after the first.
    /// </summary>
    private bool _disposedValue = false;
    #endregion

    #region Constructor
    public DateTimeFormatPlugin()
    {

    }
    #endregion

    #region Plugin Interface
    /// <summary>
    /// Return TypeName
    /// </summary>
    public string LabelText
    {
        get
        {
            return SpreadResources.ResourceStrings2.GetString("NumberDateTimeFormatPlugin.DateFormatterName");
        }
    }

    /// <summary>
    /// Return Panel
    /// </summary>
    public Control LabelControl
    {
        get
        {
            // The panel is created lazily, so even querying LabelControl creates a control.
            if (_display == null)
            {
                _display = new DateTimeFormatPanel(this);
                _display.TabIndex = 1;
            }
            return _display;
        }
    }

    /// <summary>
    /// Return the format string on the text box of a format panel.
    /// </summary>
    /// <returns>Format string</returns>
    public string GetDisplayText()
    {
        DateTimeFormatPanel _dp = (DateTimeFormatPanel)this.LabelControl;
        return _dp.FormatCode;
    }

    /// <summary>
    /// Set the format string to the text boxt of a format panel.
    /// </summary>
    /// <param name="formatstring">Format string</param>
    public bool IsMatchingText(string formatstring)
    {
        DateTimeFormatPanel _dp = (DateTimeFormatPanel)this.LabelControl;
        try
        {
            _dp.FormatCode = formatstring;
        }
        catch
        {
            return false;
        }

        return true;
    }
    #endregion

    /// <summary>
    /// Return TypeName.
    /// </summary>
    /// <returns>TypeName</returns>
    public override string ToString()
    {
        return LabelText;
    }

    object ICloneable.Clone()
    {
        return Clone();
    }

    /// <summary>
    /// Dispose
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
    }

    /// <summary>
    /// Dispose
    /// </summary>
    /// <param name="disposing">Boolean</param>
    protected virtual void Dispose(bool disposing)
    {
        if (!_disposedValue)
        {
            if (disposing)
            {
                if (this._display != null)
                {
                    // Disposal is marshalled to the panel's UI thread when called from elsewhere.
                    if (this._display.InvokeRequired)
                    {
                        this._display.BeginInvoke(new CrossAppDomainDelegate(this._display.Dispose));
                    }
                    else
                    {
                        this._display.Dispose();
                    }

                    this._display = null;
                }
            }
        }
        _disposedValue = true;
    }

    /// <summary>
    /// Create the clone of this object.
    /// </summary>
    /// <returns></returns>
    public ILabelEditor Clone()
    {
        DateTimeFormatPlugin _clone = new DateTimeFormatPlugin();
        // The clone copies only the format code, not any DateTimeFormat set through SetFormatter.
        _clone.IsMatchingText(this.GetDisplayText());
        return _clone;
    }

    /// <summary>
    /// EventHandler
    /// </summary>
    public event EventHandler LabelChanged;

    /// <summary>
    /// Plug in the changed-event.
    /// </summary>
    internal void RaiseFormatChanged()
    {
        if (this.LabelChanged != null)
        {
            this.LabelChanged(this, EventArgs.Empty);
        }
    }

    #region ILabelFormatterPlugInRegister メンバ

    /// <summary>
    /// ILabelFormatter
    /// </summary>
    /// <returns>ILabelFormatter</returns>
    public ILabelFormatter Formatter
    {
        get
        {
            DateTimeFormatPanel dt = (DateTimeFormatPanel)this.LabelControl;
            string fcode = dt.FormatCode;
            // Each access builds a new GeneralFormatter from the panel's current code and
            // date-time info.
            GeneralFormatter formatter = new GeneralFormatter(fcode, true, true);
            formatter.DateTimeFormat = dt.GetDateTimeFormat();
            return formatter;
        }
    }

    /// <summary>
    /// Register ILabelFormatter
    /// </summary>
    /// <param name="lf">ILabelFormatter</param>
    public void SetFormatter(ILabelFormatter lf)
    {
        DateTimeFormatPanel dt = (DateTimeFormatPanel)this.LabelControl;
        // DateTimeFormat is read by reflection, so any formatter type that exposes it can be
        // loaded. Other types are ignored.
        System.Reflection.PropertyInfo property = ((object)lf).GetType().GetProperty("DateTimeFormat");
        if (property != null)
        {
            System.Globalization.DateTimeFormatInfo Info = (System.Globalization.DateTimeFormatInfo)property.GetValue((object)lf, null);
            dt.SetDateTimeFormat(Info);
        }
    }

    /// <summary>
    /// Return Fotmat String
    /// </summary>
    /// <returns></returns>
    public string GetLabelText()
    {
        DateTimeFormatPanel dt = (DateTimeFormatPanel)this.LabelControl;
        return dt.FormatCode;
    }

    /// <summary>
    /// Check Format String
    /// </summary>
    /// <returns>A value that indicates whether the specified format string </returns>
    public bool TryApplyFormatter(ILabelFormatter lf)
    {
        // Only GeneralFormatters that report a date format are taken by this plugin.
        if (lf is GeneralFormatter)
        {
            GeneralFormatter g = (GeneralFormatter)lf;
            return g.IsDateFormat;
        }
        return false;
    }
    #endregion
}
