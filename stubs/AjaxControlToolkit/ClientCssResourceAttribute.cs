// Stand-in for AjaxControlToolkit.ClientCssResourceAttribute: names the style sheet resource an extender's client part uses.
using System;

namespace AjaxControlToolkit
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ClientCssResourceAttribute : Attribute
    {
        public ClientCssResourceAttribute(string resourceName)
        {
            ResourceName = resourceName;
        }

        public string ResourceName { get; }
    }
}
