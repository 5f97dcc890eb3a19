/*
 * Event arguments raised by ConditionalFormattingRule.OnPropertyChanged, carrying a read-only
 * DataChanged flag fixed at construction.
 */
namespace FarPoint.Win.Spread
{
    public class ConditionalFormattingRulePropertyChangedEventArgs : System.ComponentModel.PropertyChangedEventArgs
    {
        private bool dataChanged;

        public ConditionalFormattingRulePropertyChangedEventArgs(string propertyName, bool dataChanged)
            : base(propertyName)
        {
            this.dataChanged = dataChanged;
        }

        public bool DataChanged { get { return dataChanged; } }
    }
}
