namespace BRASATEC.Desktop.Application.Abstractions
{
    /// <summary>
    /// A yes/no setting with a default; it starts at its default.
    /// </summary>
    public class BooleanSetting
    {
        public BooleanSetting(bool defaultValue)
        {
            Default = defaultValue;
            Value = defaultValue;
        }

        public bool Value { get; set; }

        public bool Default { get; }

        public static implicit operator bool(BooleanSetting setting)
        {
            return setting.Value;
        }
    }
}
