using System.Globalization;
using System.Windows.Forms;

/// <summary>
/// The date-time page of the number format panel (the page of its DateTimeFormatPlugin): the grid's
/// date-time format picker, telling the plugin whenever the picked format changes.
/// </summary>
internal class DateTimeFormatPanel : UserControl, FormatChangeListener
{
    private readonly DateTimeFormatPlugin owner;
    private readonly DateTimeFormatPicker picker;

    public DateTimeFormatPanel(DateTimeFormatPlugin owner)
    {
        this.owner = owner;
        picker = new DateTimeFormatPicker(this);
        picker.Dock = DockStyle.Fill;
        Controls.Add(picker);
    }

    /// <summary>The pattern picked; setting it selects the locale, calendar and pattern of the code.</summary>
    public string FormatCode
    {
        get { return picker.SelectedPattern; }
        set { picker.SelectedPattern = value; }
    }

    /// <summary>The date-time format of the locale and calendar picked.</summary>
    public DateTimeFormatInfo GetDateTimeFormat()
    {
        return picker.GetSelectedFormatInfo();
    }

    /// <summary>Selects the locale and calendar of a date-time format.</summary>
    public void SetDateTimeFormat(DateTimeFormatInfo info)
    {
        picker.SelectFormat(info);
    }

    void FormatChangeListener.OnNumberFormatPropertyChanged()
    {
        owner.RaiseFormatChanged();
    }
}
