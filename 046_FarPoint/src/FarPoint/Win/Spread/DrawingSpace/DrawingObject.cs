using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using FarPoint.Win.Spread.Model;
using System.Drawing.Imaging;
using FarPoint.PDF;

namespace FarPoint.Win.Spread.DrawingSpace
{
    #region enums

    /// <summary>
    /// Indicates the mouse actions used to move a drawing object.
    /// </summary>
    public enum Moving : short
    {
        /// <summary>
        /// Specifies that moving is disabled 
        /// </summary>
        None = 0,               

        /// <summary>
        /// Indicates that the object may be moved left and right but not
        /// up and down. 
        /// </summary>
        Horizontal = 1,         

        /// <summary>
        /// Indicates the object may be moved up and down but not left and right.
        /// </summary>
        Vertical = 2,            
        
        /// <summary>
        /// Indicates the object may be moved left and right or up and down and 
        /// diagonally.
        /// </summary>
        HorizontalAndVertical = 3   
    }

    /// <summary>
    /// Indicates the mouse actions used to resize the object.
    /// </summary>
    public enum Sizing : short
    {
        /// <summary>
        /// Specifies the you cannot resize this the object with the mouse
        /// </summary>
        None = 0,               

        /// <summary>
        /// Specifies that resizing is enabled for the object on its vertical axis.
        /// </summary>
        Height = 1,              

        /// <summary>
        /// Specifies that resizing is enabled for the object on its horizontal axis.
        /// </summary>
        Width = 2,               
        
        /// <summary>
        /// Specifies that the object may be resized horizontally, vertically, or  
        /// on the diagonal. 
        /// </summary>
        HeightAndWidth = 3   
    }

    /// <summary>
    /// Specifies how a brush should stretched inside its bounding rectangle.
    /// </summary>
    public enum GradientStyle
    {
        /// <summary>
        /// Specified no gradient brush.
        /// </summary>
        None,
        /// <summary>
        /// Specifies a gradient brush along the diagonal using a linear top down orientation. 
        /// </summary>
        LinearTopDown,
        /// <summary>
        /// Specifies a gradient brush along the diagonal using a linear bottom up orientation. 
        /// </summary>
        LinearBottomUp,
        /// <summary>
        /// Specifies a gradient brush along the diagonal using a linear left right orientation. 
        /// </summary>
        LinearLeftRight,
        /// <summary>
        /// Specifies a gradient brush along the diagonal using a linear right left orientation. 
        /// </summary>
        LinearRightLeft,
        /// <summary>
        /// Specifies a gradient brush along the diagonal using a linear top right and bottom left orientation. 
        /// </summary>
        LinearTopRightBottomLeft,
        /// <summary>
        /// Specifies a gradient brush along the diagonal using a linear top left and bottom right orientation. 
        /// </summary>
        LinearTopLeftBottomRight,
        /// <summary>
        /// Specifies a gradient brush in a radial pattern from the center.
        /// </summary>
        RadialFromCenter,
        /// <summary>
        /// Specifies a gradient brush in a radial pattern into the center.
        /// </summary>
        RadialIntoCenter,
    }

    /// <summary>
    /// Specifies the direction of the shadow for the object.
    /// </summary>
    public enum ShadowDirection
    {
        /// <summary>
        /// Specifies no shadow.
        /// </summary>
        None,
        /// <summary>
        /// Specifies position the shadow on the right side of the object.
        /// </summary>
        Right,
        /// <summary>
        /// Specifies position the shadow on the lower right corner of the object.
        /// </summary>
        BottomRight,
        /// <summary>
        /// Specifies position the shadow at the bottom of the object.
        /// </summary>
        Bottom,
        /// <summary>
        /// Specifies position the shadow on the lower left corner of the object.
        /// </summary>
        BottomLeft,
        /// <summary>
        /// Specifies position the shadow on the left side of the object.
        /// </summary>
        Left,
        /// <summary>
        /// Specifies position the shadow on the upper left corner of the object.
        /// </summary>
        TopLeft,
        /// <summary>
        /// Specifies position the shadow on the top of the object.
        /// </summary>
        Top,
        /// <summary>
        /// Specifies position the shadow on the upper right corner of the object.
        /// </summary>
        TopRight,
    }

    #endregion

    #region eventhandlers

    /// <summary>
    /// Represents the method that handles the ObjectChanged event of a PSObject. 
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">Contains the different events generated by a 
    /// IPSObject  implementor.</param>
    public delegate void ObjectChangedEventHandler(Object sender, 
        ObjectChangedEventArgs e);

    #endregion

    #region interfaces

    /// <summary>
    /// Plug-in developers can use this interface to add PS Objects like Image, Text, Graph and RoundedText on the 
    /// spreadsheet, and they are userfriendly in moving and sizing.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IPSObject
    {
        /// <summary>
        /// Gets or sets the top coordinate of the image.
        /// </summary>
        /// <value>An Int32 representing the top coordinate.</value>
        /// <remarks>The top must be between -16000000 and 16000000</remarks>
        int Top { get; set; }

        /// <summary>
        /// Gets or sets the left coordinate of the image.
        /// </summary>
        /// <value>An Int32 representing the left coordinate.</value>
        /// <remarks>The left must be between -16000000 and 16000000</remarks>
        int Left { get; set; }

        /// <summary>
        /// Gets or sets the height of the image.
        /// </summary>
        /// <value>An Int32 representing the image height.</value>
        /// <remarks>Be aware that large values may take a long time to render and will be difficult to read on most screens.</remarks>
        int Height { get; set; }

        /// <summary>
        /// Gets or sets the width of the image.
        /// </summary>
        /// <value>An Int32 representing the image width.</value>
        /// <remarks>Be aware that large values may take a long time to render and will be difficult to read on most screens.</remarks>
        int Width { get; set; }

        /// <summary>
        /// Gets or sets the size of the image.
        /// </summary>
        /// <value>An Int32 representing the image size.</value>
        Size Size { get; set; }

        /// <summary>
        /// Gets or sets the location of the image.
        /// </summary>
        /// <value>An Point representing the image coordinate based location.</value>
        Point Location { get; set; }

        /// <summary>
        /// Gets or sets the way the mouse can be used to move the object.
        /// </summary>
        /// <value>A Moving value that specifies the mouse actions supported.</value>
        Moving CanMove { get; set; }

        /// <summary>
        /// Gets or sets the way the mouse can be used to size the object.
        /// </summary>
        /// <value>A Sizing value that specifies the mouse actions supported.</value>
        Sizing CanSize { get; set; }

        /// <summary>
        /// Gets or sets the anchor that determines how an object is moved and 
        /// sized with cell anchor.
        /// </summary>
        /// <value>A Int32 that specifies the anchor that determines how an object is 
        /// moved and sized with cell anchor. </value>
        int Anchor { get; set; }

        /// <summary>
        /// Gets or sets a value deciding whether the object is proportionally sized or not. If it is true, the object will be proportionally sized.
        /// </summary>        
        bool SizeProportional { get; set; }

        /// <summary>
        /// Represents the method that handle to get the grab handle rectangles.
        /// </summary>
        /// <param name="r">The current rectangle of the object.</param>
        /// <param name="handleRects">The array of valid grab handle rectangles.</param>
        void GetGrabHandleRectangles(Rectangle r,
            ref Rectangle[] handleRects);

        /// <summary>
        /// Represents the method that handle to paint the grab handles 
        /// colors.
        /// </summary>
        /// <param name="g">The Graphics for painting.</param>
        /// <param name="r">The current rectangle of the object.</param>
        void PaintGrabHandles(Graphics g, Rectangle r);

        /// <summary>
        /// Handles the main MouseEnter event.
        /// </summary>        
        /// <param name="sender">The IPSObject that caused the event.</param>
        /// <param name="e">A MouseEventArgs that contains the event data. </param>
        void DoMouseEnter(object sender, MouseEventArgs e);

        /// <summary>
        /// Handles the main MouseLeave event.
        /// </summary>        
        /// <param name="sender">The IPSObject that caused the event.</param>
        /// <param name="e">A MouseEventArgs that contains the event data. </param>
        void DoMouseLeave(object sender, MouseEventArgs e);

        /// <summary>
        /// Occurs when the user moves the mouse inside the spreadsheet.
        /// </summary>
        [Category("Misc")]
        [FpDescription("IPSObject.MouseEnter")]
        event MouseEventHandler MouseEnter;

        /// <summary>
        /// Occurs when the user moves out from the spreadsheet.
        /// </summary>
        [Category("Misc")]
        [FpDescription("IPSObject.MouseLeave")]
        event MouseEventHandler MouseLeave;
    }

    /// <summary>
    /// Plug-in developers can use this interface to print the IPSObjects, if their IPSObjects are supporting 
    /// this interface
    /// </summary>
    public interface IPdfSupportPSObject
    {
        /// <summary>
        /// Represents the method that handle to print the IPSObjects
        /// </summary>
        /// <param name="g">The Graphics for printing.</param>
        /// <param name="rectangle">Canvas region for IPSObject.</param>
        /// <param name="zoomFactor">The current zooming value to set to graphics</param>
        void Print(PdfGraphics g, Rectangle rectangle, float zoomFactor);
    }

    /// <summary>
    /// Interface to embedded the content to spreadsheet.
    /// </summary>
    public interface IEmbeddedControlSupport
    {
        /// <summary>
        /// Gets or sets the way the mouse can be used to move the embedded control.
        /// </summary>
        /// <value>A Moving value that specifies the mouse actions supported.</value>
        Moving CanMove { get; set; }

        /// <summary>
        /// Gets or sets the way the mouse can be used to size the embedded control.
        /// </summary>
        /// <value>A Sizing value that specifies the mouse actions supported.</value>
        Sizing CanSize { get; set; }

        /// <summary>
        /// Gets or sets the activation policy of the embedded control.
        /// </summary>
        ChildActivationPolicy ActivationPolicy { get; set; }

        /// <summary>
        /// Paints the embedded control.
        /// </summary>
        /// <param name="g">The Graphics for painting.</param>
        /// <param name="r">The current rectangle of the object.</param>
        /// <param name="appearance">The Appearance to get embedded control correspond to this appearance.</param>
        /// <param name="value">The value to set to embedded control.</param>
        /// <param name="isSelected">If true, the embedded control is selected, otherwise not selected.</param>
        /// <param name="isLocked">If true, the embedded control is locked.</param>
        /// <param name="zoomFactor">To set the font size correspond to spreadsheet zoom factor.</param>
        void ControlPaint(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor);
    }

    /// <summary>
    /// Support the embedded child control.
    /// </summary>
    public interface IHostChildControls
    {
        /// <summary>
        /// Gets or sets the control registered with sheetview and displayed in Sub Editor mode.
        /// </summary>
        Control ActiveChildControl { get; set; }

        /// <summary>
        /// Gets or sets the value for whether to use design mode for the active child control.
        /// </summary>
        bool AllowChildControlDesign { get; set; }
    }

    #endregion

}
