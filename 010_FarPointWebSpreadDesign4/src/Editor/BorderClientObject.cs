using System;
using System.Runtime.InteropServices;

namespace FarPoint.Web.Spread.Design4.Editor
{
    /// <summary>
    /// Client object class.
    /// </summary>
    [ComVisible(true)]
	public class BorderClientObject : MarshalByRefObject
    {
        /// <summary>
        /// Occurs when the user clicks a side border button.
        /// </summary>
        internal event EventHandler<ClientSetBorderEventArgs> ClientSetBorder;
        /// <summary>
        /// Occurs when the user changes the border style.
        /// </summary>
        internal event EventHandler<ClientBorderStyleChangedEventArgs> ClientBorderStyleChanged;
        /// <summary>
        /// The constructor is internal, so only this assembly creates the object that the editor
        /// page calls into through COM.
        /// </summary>
        internal BorderClientObject()
        {
        }
        /// <summary>
        /// Raises the ClientSetBorder event.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="style">The style.</param>
        public void OnSetBorder(string side, string style)
        {
            // Nothing is raised when no handler is attached, so calls from the page are then
            // silently dropped.
            if (ClientSetBorder != null)
            {
                // The side and style strings pass through unchecked, exactly as the page sent
                // them.
                ClientSetBorder(this, new ClientSetBorderEventArgs(side, style));
            }
        }
        /// <summary>
        /// Raises the ClientBorderStyleChanged event.
        /// </summary>
        /// <param name="borderStyle">The border style.</param>
        public void OnStyleChanged(string borderStyle)
        {
            // As with OnSetBorder, the call does nothing when no handler is attached, and the
            // style string is not validated.
            if (ClientBorderStyleChanged != null)
            {
                ClientBorderStyleChanged(this, new ClientBorderStyleChangedEventArgs(borderStyle));
            }
        }
    }
}
