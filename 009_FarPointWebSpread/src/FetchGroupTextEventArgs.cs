using System;
using System.ComponentModel;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// Provides data for the FetchGroupItem event.
    /// </summary>
    public class FetchGroupTextEventArgs : EventArgs
    {
        /// <summary>
        /// Title text the handler may replace before the group title is shown.
        /// </summary>
        private string text;
        /// <summary>
        /// Group whose title is being produced; read-only for handlers.
        /// </summary>
        private FarPoint.Web.Spread.Model.Group group;

        /// <summary>
        /// Represents the event's data.
        /// </summary>
        /// <param name="group"></param>
        /// <param name="text"></param>
        public FetchGroupTextEventArgs(FarPoint.Web.Spread.Model.Group group, string text)
        {
            this.text = text;
            this.group = group;
        }

        /// <summary>
        /// Gets or sets the text that displays in the title bar.
        /// </summary>
        [DefaultValue("")]
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }

        /// <summary>
        /// Gets the group for which the title is being drawn.
        /// </summary>
        public FarPoint.Web.Spread.Model.Group Group
        {
            get
            {
                return group;
            }
        }
    }
}
