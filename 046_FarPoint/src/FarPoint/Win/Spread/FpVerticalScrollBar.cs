using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Runtime.Serialization;
using System.Security.Permissions;
using FarPoint.Win;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents a Windows FpVerticalScrollBar control. Inherits from ScrollBar.
	/// </summary>
    [Serializable, ToolboxItem(false)]
	public class FpVerticalScrollBar : FpScrollBar, ISerializable
	{
        /// <summary>
        /// This is the window style bit that is OR'd into the creation parameters to make the
        /// native scroll bar vertical.
        /// </summary>
        private const int SBS_VERT = 1;

		#region Constructors/Destructor
		/// <summary>
        /// Initializes a new instance of FpVerticalScrollBar.
		/// </summary>
		public FpVerticalScrollBar()  {
            // The orientation is set in both constructors because deserialization bypasses the
            // public constructor.
            scrollOrientation=ScrollOrientation.VerticalScroll;

        }

        /// <summary>
        /// Constructor for serialization usage.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected FpVerticalScrollBar(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            scrollOrientation = ScrollOrientation.VerticalScroll;
        }

        /// <summary>
        /// Gets the serialization data for a FpVerticalScrollBar control.
        /// </summary>
        /// <param name="info">A SerializationInfo instance containing all of the data needed to serialize the object.</param>
        /// <param name="context">A StreamingContext instance containing the source and destination of the serialized stream associated with the object.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
		#endregion

		#region Properties

        /// <summary>
        /// This property is not relevant for this class.
        /// </summary>
        protected override System.Windows.Forms.CreateParams CreateParams
        {
            [SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.UnmanagedCode)]
            get
            {
                CreateParams cp = base.CreateParams;
                cp.Style |= SBS_VERT;
                return cp;
            }
        }

        /// <summary>
        /// Gets the default size of the control.
        /// </summary>
        protected override Size DefaultSize
		{
			get
			{
                // The width follows the system scroll bar width, and 148 pixels is the default
                // length.
                return new Size(SystemInformation.VerticalScrollBarWidth, 148);
			}
		}

        /// <summary>
        /// Property is not supported by this class.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override RightToLeft RightToLeft
        {
            // Right-to-left is always reported as No, and any value set is ignored, because
            // mirroring does not apply to a vertical bar.
            get
            {
                return RightToLeft.No;
            }

            set
            {
            }
        
        }

        /// <summary>
        /// Occurs when the value of the System.Windows.Forms.Control.RightToLeft property changes.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler RightToLeftChanged
        {
            // The event is hidden from the designer but still forwards to the base event, so
            // existing subscribers keep working.
            add
            {
                base.RightToLeftChanged += value; 
            }
            remove
            {
                base.RightToLeftChanged -= value;
            }
        }
        #endregion

	}
}
