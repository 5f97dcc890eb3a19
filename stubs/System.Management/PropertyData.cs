// Stand-in for a WMI property (WMI can't be had under Mono).
namespace System.Management
{
    public class PropertyData
    {
        internal PropertyData(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }
}
