using System;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.VisualStyles;
using System.ComponentModel;
using FarPoint.Win.Spread.UpgradeHelpers.PInvoke;
using Thread = System.Threading.Thread;
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Summary description for FpVerticalScrollBar.
    /// </summary>
    [Serializable()]
    [ToolboxItem(false)]
    public class FpVerticalScrollBar : FpScrollBar, ISerializable
    {
        /// <summary>
        /// Creates a new instance without setting its parent.
        /// </summary>
        public FpVerticalScrollBar()
        {
            // The serialization constructor sets the orientation again as well, since the
            // orientation is not restored from the saved data.
            p_Orientation = ScrollOrientation.VerticalScroll;
        }
        /// <summary>
        /// Intializes a new instance with serialization info and context.
        /// </summary>
        /// <param name="info">A String containing the name of the parameter that contains the object value.</param>
        /// <param name="context">An ObjectType specifying the type of the value parameter.</param>
        protected FpVerticalScrollBar(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            p_Orientation = ScrollOrientation.VerticalScroll;
        }
        /// <summary>
        /// Gets an object with all the necessary information required to serialize the target object.
        /// </summary>
        /// <param name="info">A String containing the name of the parameter that contains the object value.</param>
        /// <param name="context">An ObjectType specifying the type of the value parameter.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
        /// <summary>
        /// Inherits from base.
        /// </summary>
        protected override CreateParams CreateParams 
        {
            [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.UnmanagedCode)]
            get
            {
                CreateParams cp = base.CreateParams;
                cp.Style |= NativeMethods.SBS_VERT;
                return cp;
            }
        }

        /// <summary>
        /// Inherits from base.
        /// </summary>
        protected override Size DefaultSize 
        {
            get
            {
                // Uses the system scroll bar width; the length of 148 is only the size used until
                // the bar is laid out.
                return new Size(SystemInformation.VerticalScrollBarWidth, 148);
            }
        }

        /// <summary>
        /// Get/Set RightToLeft.
        /// Important: currently vtScrollBar does not support RightToLeft style, so don't let user set it,
        /// because there is no exception handling during setting vscrollbar's RightToLeft property.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override RightToLeft RightToLeft
        {
            get
            {
                // Always returns No, and setting it has no effect.
                return RightToLeft.No;
            }
            set
            {
            }
        }

        /// <summary>
        /// Inherit from base.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        new public event EventHandler RightToLeftChanged
        {
            add
            {
                base.RightToLeftChanged += value;
            }
            remove
            {
                base.RightToLeftChanged -= value;
            }
        }
    }
    /// <summary>
    /// hzScrollBar defines the css horizontal scrollbar. It is inherited of FpScrollBar. The difference between
    /// vtScrollBar and hzScrollBar is their CreateParams.
    /// </summary>
    [Serializable()]
    [ToolboxItem(false)]
    public class FpHorizontalScrollBar : FpScrollBar, ISerializable
    {
        /// <summary>
        /// Creates a new instance without setting its parent.
        /// </summary>
        public FpHorizontalScrollBar()
        {
            p_Orientation = ScrollOrientation.HorizontalScroll;
        }
        /// <summary>
        /// Intializes a new instance with serialization info and context.
        /// </summary>
        /// <param name="info">A String containing the name of the parameter that contains the object value.</param>
        /// <param name="context">An ObjectType specifying the type of the value parameter.</param>
        protected FpHorizontalScrollBar(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            p_Orientation = ScrollOrientation.HorizontalScroll;
        }
        /// <summary>
        /// Gets an object with all the necessary information required to serialize the target object.
        /// </summary>
        /// <param name="info">A String containing the name of the parameter that contains the object value.</param>
        /// <param name="context">An ObjectType specifying the type of the value parameter.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
        /// <summary>
        /// Inherits from base.
        /// </summary>
        protected override CreateParams CreateParams 
        {
            [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.UnmanagedCode)]
            get
            {
                CreateParams cp = base.CreateParams;
                cp.Style = cp.Style | NativeMethods.SBS_HORZ;
                return cp;
            }
        }

        /// <summary>
        /// Inherits from base.
        /// </summary>
        protected override Size DefaultSize 
        {
            get
            {
                return new Size(148, SystemInformation.HorizontalScrollBarHeight);
            }
        }
        /// <summary>
        /// Inherits from base.
        /// </summary>
        public override RightToLeft RightToLeft
        {
            get
            {
                return base.RightToLeft;
            }
            set
            {
                // Only a changed value is passed to the base, so setting the current value again
                // does not trigger the base setter.
                if(value != base.RightToLeft)
                {
                    base.RightToLeft = value;
                }
            }
        }
    }
}
