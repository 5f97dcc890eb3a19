// Stand-in for AjaxControlToolkit.ExtenderControlEventAttribute: marks an extender setting naming a client event handler.
using System;

namespace AjaxControlToolkit
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ExtenderControlEventAttribute : Attribute
    {
    }
}
