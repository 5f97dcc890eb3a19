// Stand-in for AjaxControlToolkit.ExtenderControlBase: the base of the extenders. An extender keeps its settings in
// view state and describes them to the client as a behavior ("AjaxControlToolkit.<Name>Behavior") on the control it
// extends, registering the script that defines the behaviors (Behaviors.js, a plain form of each).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Web.UI;

[assembly: WebResource("AjaxControlToolkit.Behaviors.js", "text/javascript")]

namespace AjaxControlToolkit
{
    public abstract class ExtenderControlBase : ExtenderControl
    {
        public string BehaviorID
        {
            get { return GetPropertyValue("BehaviorID", (string)null) ?? ClientID; }
            set { SetPropertyValue("BehaviorID", value); }
        }

        protected T GetPropertyValue<T>(string name, T defaultValue)
        {
            object value = ViewState[name];
            return value == null ? defaultValue : (T)value;
        }

        protected void SetPropertyValue<T>(string name, T value)
        {
            ViewState[name] = value;
        }

        protected override IEnumerable<ScriptDescriptor> GetScriptDescriptors(Control targetControl)
        {
            string type = "AjaxControlToolkit." + GetType().Name.Replace("Extender", "") + "Behavior";
            var descriptor = new ScriptBehaviorDescriptor(type, targetControl.ClientID);
            descriptor.AddProperty("id", BehaviorID);
            foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (property.IsDefined(typeof(ExtenderControlPropertyAttribute), true) && ViewState[property.Name] != null)
                {
                    object value = property.GetValue(this, null);
                    descriptor.AddProperty(char.ToLowerInvariant(property.Name[0]) + property.Name.Substring(1), value is Enum ? value.ToString() : value);
                }
            }
            return new ScriptDescriptor[] { descriptor };
        }

        protected override IEnumerable<ScriptReference> GetScriptReferences()
        {
            string url = Page.ClientScript.GetWebResourceUrl(typeof(ExtenderControlBase), "AjaxControlToolkit.Behaviors.js");
            return new ScriptReference[] { new ScriptReference(url) };
        }
    }
}
