using System;

namespace FarPoint.PluginCalendar.WinForms
{
    /// <summary>
    /// Names the help topic that documents a member of the calendar.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class HelpTopicAttribute : Attribute
    {
        private readonly string topic;

        public HelpTopicAttribute(string topic)
        {
            this.topic = topic;
        }

        public string Topic
        {
            get { return topic; }
        }
    }
}
