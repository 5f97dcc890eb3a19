/*
 * Provides the vertical scroll bar used by the spread control. It cannot receive focus and starts
 * with a clone of the default button set. Each window message is first passed to CallSpreadWndProc
 * along with the parent control. When that call returns true, the message goes only to the default
 * window procedure, so the base scroll bar's own handling is skipped.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Runtime.Serialization;
using System.Windows.Forms;


namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Summary description for VScrollBar.
	/// </summary>
	[Serializable]
    [ToolboxItem(false)]
    [DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, version=19.0.4800.2026, Culture=neutral, PublicKeyToken=a5fa960294d899e7", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [TypeConverter(typeof(ScrollBarConverter))]
    public class SpreadVScrollBar : FpVerticalScrollBar
	{
#region Constructor and Destructor

		/// <summary>
		/// SpreadVScrollBar constructor
		/// </summary>
        public SpreadVScrollBar() 
		{
            // Turning off Selectable keeps clicks on the bar from taking focus.
            SetStyle(ControlStyles.Selectable, false);
            // A clone of DefaultButtons is assigned here, not the shared DefaultButtons instance
            // itself.
            Buttons = (FpScrollBarButtonCollection)FpScrollBarButtonCollection.DefaultButtons.Clone();
        }

       
        /// <summary>
        /// Deserialization only calls the base, so this class adds no serialized state.
        /// </summary>
        protected SpreadVScrollBar(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

	    /// <summary>
	    /// SpreadVScrollBar constructor
	    /// </summary>
        /// <param name="buttons">Buttons - FpScrollBarButtonCollection</param>
        public SpreadVScrollBar(FpScrollBarButtonCollection buttons) 
		{
            // Unlike the parameterless constructor, this one leaves the Selectable style
            // unchanged.
            Buttons = buttons;
        }

#endregion



#region Event Handler

		/// <summary>
		/// SpreadVScrollBar event handler.
		/// </summary>
		/// <param name="m" />A <see cref="System.Windows.Forms.Message"/> that represents the window message to process. 
        protected override void WndProc(ref Message m) 
		{
            // The parent spread gets the first chance to process the message.
            if (SpreadHScrollBar.CallSpreadWndProc(this.Parent, ref m))
			{                
                DefWndProc(ref m);
                return;
            }
            base.WndProc(ref m);
        }
#endregion
    }
}
