namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Holds the control and the value used when a dynamic style is determined
    /// (AppearanceStyleInfo.GetActualStyle). Taken from the 044 form of the class.
    /// </summary>
    public class DynamicStyleInfoContext
    {
        private RalraNo spread;
        private object value;

        /// <summary>
        /// Gets the RalraNo of the currently activated cell.
        /// </summary>
        public RalraNo Spread
        {
            get { return spread; }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public object Value
        {
            get { return value; }
        }

        public DynamicStyleInfoContext(RalraNo ralrano, object value)
        {
            this.spread = ralrano;
            this.value = value;
        }
    }
}
