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
	/// Represents a Windows FpHorizontalScrollBar control.
	/// </summary>
    [Serializable, ToolboxItem(false)]
	public class FpHorizontalScrollBar : FpScrollBar, ISerializable
	{
        /// <summary>
        /// This is zero, so OR-ing it leaves the style unchanged. A horizontal bar is the native
        /// default.
        /// </summary>
        private const int SBS_HORZ = 0;

		#region Constructors/Destructor
		/// <summary>
		/// Initializes a new instance of FpHorizontalScrollBar.
		/// </summary>
		public FpHorizontalScrollBar() 
		{
			scrollOrientation=ScrollOrientation.HorizontalScroll;
		}

        /// <summary>
        /// Constructor for serialization usage.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected FpHorizontalScrollBar(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The orientation is reapplied after deserialization, just as the public constructor
            // does.
            scrollOrientation = ScrollOrientation.HorizontalScroll;
        }


        /// <summary>
        /// Gets the serialization data for a FpHorizontalScrollBar control.
        /// </summary>
        /// <param name="info">A SerializationInfo instance containing all of the data needed to serialize the object.</param>
        /// <param name="context">A StreamingContext instance containing the source and destination of the serialized stream associated with the object.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
		#endregion

		#region Controls/Methods
		
        /// <summary>
        /// This property is not relevant for this class.
        /// </summary>
        protected override System.Windows.Forms.CreateParams CreateParams
        {
            [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
            get
            {
                CreateParams cp = base.CreateParams;
                cp.Style |= SBS_HORZ;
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
                return new Size(148, SystemInformation.HorizontalScrollBarHeight);
			}
		}
        /// <summary>
        /// Gets or sets a value indicating whether control's elements are aligned to support locales using right-to-left fonts.
        /// </summary>
        public override RightToLeft RightToLeft
        {
            get
            {
                return base.RightToLeft;
            }

            set
            {
                // The base setter runs only when the value actually changes, which avoids extra
                // change notifications.
                if ((value != RightToLeft))
                {
                    base.RightToLeft = value;
                }
            }

        }
		#endregion

    }

}
