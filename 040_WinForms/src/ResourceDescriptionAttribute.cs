using System;
using System.ComponentModel;
using System.Resources;

[AttributeUsage(AttributeTargets.All)]
internal class ResourceDescriptionAttribute : System.ComponentModel.DescriptionAttribute
{
    private ResourceManager _rm;
    private string _descID;
    public ResourceDescriptionAttribute(string description)
    {
        _descID = description;
        // Resources are looked up in the assembly that declares the runtime type of this
        // attribute.
        _rm = new ResourceManager("FarPoint.PluginCalendar.WinForms.Description", GetType().Assembly);
    }

    public override string Description
    {
        get
        {
            // _rm is always set in the constructor, so the empty-string branch is unreachable
            // through this class.
            if (_rm != null)
            {
                return _rm.GetString(_descID);
            }
            return string.Empty;
        }
    }
}
