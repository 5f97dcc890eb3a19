using System;
using System.ComponentModel;
using System.Resources;

[AttributeUsage(AttributeTargets.All)]
internal class ResourceDescriptionAttribute : System.ComponentModel.DescriptionAttribute
{
    private ResourceManager _resources;
    private string _descID;
    public ResourceDescriptionAttribute(string description)
    {
        _descID = description;
        // Resources are looked up in the assembly that declares the runtime type of this
        // attribute.
        _resources = new ResourceManager("FarPoint.PluginCalendar.WinForms.Description", GetType().Assembly);
    }

    public override string Description
    {
        get
        {
            // _resources is always set in the constructor, so the empty-string branch is unreachable
            // through this class.
            if (_resources != null)
            {
                return _resources.GetString(_descID);
            }
            return string.Empty;
        }
    }
}
