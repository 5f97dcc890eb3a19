// Stand-in for AjaxControlToolkit.ExtenderControlPropertyAttribute: marks an extender setting passed to the client.
using System;

namespace AjaxControlToolkit
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ExtenderControlPropertyAttribute : Attribute
    {
    }
}
