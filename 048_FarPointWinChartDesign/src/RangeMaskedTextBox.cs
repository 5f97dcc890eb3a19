using System;
using System.Globalization;
using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design
{
  /// <summary>
  /// A masked text box holding one end of a stripe's range: <see cref="Value"/> is the text read
  /// as the <see cref="MaskedTextBox.ValidatingType"/>, in the invariant culture.
  /// </summary>
  internal class RangeMaskedTextBox : MaskedTextBox
  {
    /// <summary>
    /// Gets or sets the value of the text; text that does not read as the validating type is 0.
    /// </summary>
    public object Value
    {
      get
      {
        Type type = this.ValidatingType ?? typeof(double);
        try
        {
          return Convert.ChangeType(this.Text, type, CultureInfo.InvariantCulture);
        }
        catch (FormatException)
        {
          return Convert.ChangeType(0, type, CultureInfo.InvariantCulture);
        }
        catch (InvalidCastException)
        {
          return Convert.ChangeType(0, type, CultureInfo.InvariantCulture);
        }
      }
      set
      {
        this.Text = Convert.ToString(value, CultureInfo.InvariantCulture);
      }
    }

    /// <summary>
    /// Gets or sets the text of the value; null leaves the box empty.
    /// </summary>
    public string ValueText
    {
      get { return this.Text; }
      set { this.Text = value ?? string.Empty; }
    }
  }
}
