namespace BRASATEC.Desktop.Application.Abstractions
{
    /// <summary>
    /// A real-number setting with a default and an inclusive range. It starts at its default;
    /// a value outside the range (or not a number) is kept but reported by IsValid.
    /// </summary>
    public class DoubleSetting
    {
        public DoubleSetting(double defaultValue, double min, double max)
        {
            Defaults = new SettingDefaults<double>(defaultValue, min, max);
            Value = defaultValue;
        }

        public double Value { get; set; }

        public SettingDefaults<double> Defaults { get; }

        public bool IsValid => Value >= Defaults.Min && Value <= Defaults.Max;

        public static implicit operator double(DoubleSetting setting)
        {
            return setting.Value;
        }
    }
}
