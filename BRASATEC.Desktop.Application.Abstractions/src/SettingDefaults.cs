namespace BRASATEC.Desktop.Application.Abstractions
{
    /// <summary>
    /// The default value of a setting and the range its values must lie in.
    /// </summary>
    public class SettingDefaults<T>
    {
        public SettingDefaults(T value, T min, T max)
        {
            Value = value;
            Min = min;
            Max = max;
        }

        /// <summary>
        /// The default value.
        /// </summary>
        public T Value { get; }

        public T Min { get; }

        public T Max { get; }
    }
}
