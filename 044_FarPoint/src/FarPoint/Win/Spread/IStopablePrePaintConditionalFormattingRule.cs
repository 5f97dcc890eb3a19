namespace FarPoint.Win.Spread
{
    /// <summary>
    /// IStopablePrePaintConditionalFormattingRule interface.
    /// </summary>
    public interface IStopablePrePaintConditionalFormattingRule : IPrePaintConditionalFormattingRule, IConditionalFormattingRule, System.ComponentModel.INotifyPropertyChanged, System.ICloneable
    {
        /// <summary>
        /// Gets or sets if this rule should stop other rule to be tested.
        /// </summary>
        bool StopIfTrue { get; set; }

    }
}
