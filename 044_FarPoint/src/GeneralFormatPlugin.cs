/*
 * Wraps one GeneralFormatter as an editor with no label text, no control and no change event. Text
 * enters through IsMatchingText, which creates the formatter on first use or re-points it at the
 * new string. GetDisplayText and GetLabelText read the string back, and Formatter returns that
 * same instance. Because LabelControl is null, NumberFormatPanel keeps its clones out of the
 * category list and only tries them in FormatValue against the typed text.
 */
#region using ディレクティブ

using System;
using System.Windows.Forms;
using System.Globalization;
using FarPoint.Win;
using FarPoint.Win.Spread.Model;

#endregion

internal class GeneralFormatPlugin : ILabelEditor, ICloneable, IDisposable
{
    /// <summary>
    /// Null until IsMatchingText gets non-empty text or Formatter is read; afterwards the same
    /// instance is mutated, so holders of the Formatter result see later text.
    /// </summary>
    private GeneralFormatter _formatter;

    #region Constructor
    public GeneralFormatPlugin()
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
            return string.Empty;
        }
    }

    /// <summary>
    /// Return Panel
    /// </summary>
    public Control LabelControl
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// Return Format string
    /// </summary>
    /// <returns>Format string</returns>
    public string GetLabelText()
    {
        return this.GetDisplayText();
    }

    /// <summary>
    /// Return Format string
    /// </summary>
    /// <returns></returns>
    public string GetDisplayText()
    {
        if (_formatter != null)
        {
            return _formatter.FormatString;
        }
        return string.Empty;
    }

    /// <summary>
    /// Set Fotmat String
    /// </summary>
    /// <param name="formatstring">Format string</param>
    public bool IsMatchingText(string formatstring)
    {
        // Null or empty text returns false and leaves any existing formatter untouched.
        if (string.IsNullOrEmpty(formatstring))
        {
            return false;
        }
        if (_formatter == null)
        {
            _formatter = new GeneralFormatter(formatstring, false, true);
        }
        else
        {
            _formatter.SetFormatString(formatstring, false);
        }

        // Reapplied on every call, so the number format follows the current culture at the time of
        // the latest text.
        _formatter.NumberFormat = System.Globalization.CultureInfo.CurrentCulture.NumberFormat;
        return true;

    }
    #endregion

    /// <summary>
    /// Return TypeName.
    /// </summary>
    public override string ToString()
    {
        return LabelText;
    }

    public object Clone()
    {
        // The cast routes the call to the explicit ILabelEditor.Clone below instead of back into
        // this method.
        return ((ILabelEditor)this).Clone();
    }

    /// <summary>
    /// Dispose
    /// </summary>
    public void Dispose()
    {
    }



    ILabelEditor ILabelEditor.Clone()
    {
        GeneralFormatPlugin nofp = new GeneralFormatPlugin();
        // A source that never got text yields a clone with a null formatter; otherwise the clone
        // builds its own formatter from the string, so none is shared.
        if (this._formatter != null)
        {
            nofp.IsMatchingText(this.GetDisplayText());
        }
        return nofp;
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
            if (_formatter == null)
            {
                _formatter = new GeneralFormatter();
            }
            return _formatter;
        }
    }

    /// <summary>
    /// Register ILabelFormatter
    /// </summary>
    /// <param name="lf">ILabelFormatter</param>
    public void SetFormatter(ILabelFormatter lf)
    {
        return;
    }

    /// <summary>
    /// Check Format String
    /// </summary>
    public bool TryApplyFormatter(ILabelFormatter lf)
    {
        return false;
    }
    #endregion



    /// <summary>
    /// EventHandler
    /// </summary>
    event EventHandler ILabelEditor.LabelChanged
    {
        // Subscriptions are discarded, so this editor never raises LabelChanged.
        add
        {
        }
        remove
        {
        }
    }

}
