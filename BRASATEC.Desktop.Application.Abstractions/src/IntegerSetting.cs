namespace BRASATEC.Desktop.Application.Abstractions
{
    /// <summary>
    /// A whole-number setting with a default and an inclusive range. It starts at its default;
    /// a value outside the range is kept but reported by IsValid.
    /// </summary>
    public class IntegerSetting
    {
        public IntegerSetting(int defaultValue, int min, int max)
        {
            Defaults = new SettingDefaults<int>(defaultValue, min, max);
            Value = defaultValue;
        }

        public int Value { get; set; }

        public SettingDefaults<int> Defaults { get; }

        public bool IsValid => Value >= Defaults.Min && Value <= Defaults.Max;

        public static implicit operator int(IntegerSetting setting)
        {
            return setting.Value;
        }
    }
}
