using System.Globalization;
using System.Resources;

namespace FarPoint.PluginCalendar.WinForms
{
    /// <summary>
    /// The string table of the calendar (messages of its exceptions). A key the table does not
    /// hold, or a table that is not embedded, gives null, so the exception's default message
    /// applies.
    /// </summary>
    internal sealed class PluginCalendarResource : ResourceManager
    {
        private static PluginCalendarResource resourceManager;

        private PluginCalendarResource() : base("FarPoint.PluginCalendar.WinForms.PluginCalendar", typeof(PluginCalendarResource).Assembly)
        {
        }

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    resourceManager = new PluginCalendarResource();
                }
                return resourceManager;
            }
        }

        public override string GetString(string name, CultureInfo culture)
        {
            try
            {
                return base.GetString(name, culture);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }
    }
}
