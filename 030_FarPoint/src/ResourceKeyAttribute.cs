using System;
using System.ComponentModel;
using FarPoint.Win.Chart;

/// <summary>
/// Names a chart property in the property grid by a key of the chart's resources; a key the
/// resources do not hold is shown as it is.
/// </summary>
[AttributeUsage(AttributeTargets.All)]
internal sealed class ResourceKeyAttribute : DisplayNameAttribute
{
    private readonly string key;
    private string text;

    public ResourceKeyAttribute(string key)
        : base(key)
    {
        this.key = key;
    }

    public override string DisplayName
    {
        get
        {
            if (this.text == null)
            {
                string localized = DefaultResources.ResourceManager.GetString(this.key, DefaultResources.Culture);
                this.text = string.IsNullOrEmpty(localized) ? this.key : localized;
            }
            return this.text;
        }
    }
}
