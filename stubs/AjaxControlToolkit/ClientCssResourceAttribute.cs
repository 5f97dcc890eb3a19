// Stand-in for AjaxControlToolkit.ClientCssResourceAttribute: names the style sheet resource an extender's client part uses
// (not kept: the stand-in's client behaviours use no style sheet).
using System;

namespace AjaxControlToolkit
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ClientCssResourceAttribute : Attribute
    {
        public ClientCssResourceAttribute(string resourceName)
        {
        }
    }
}
