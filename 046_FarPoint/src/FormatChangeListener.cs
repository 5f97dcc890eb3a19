/// <summary>The owner of a date-time format picker, told whenever the picked number format changes.</summary>
internal interface FormatChangeListener
{
    void OnNumberFormatPropertyChanged();
}
