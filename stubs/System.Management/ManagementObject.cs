// Stand-in for a WMI object (WMI can't be had under Mono): a bag of named property values.
namespace System.Management
{
    public class ManagementObject
    {
        internal ManagementObject(PropertyDataCollection properties)
        {
            Properties = properties;
        }

        public PropertyDataCollection Properties { get; }
    }
}
