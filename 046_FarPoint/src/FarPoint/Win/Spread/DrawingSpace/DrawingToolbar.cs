/*
 * Hosts a floating tool window with two tool strips and several context menus that create drawing
 * shapes and edit the active shape of an owner control that supports windowless children. Menu
 * clicks, tool strip clicks and the public string-keyed entry points (SetShapeStyle, AddShape and
 * the static methods that take an RalraNo) all lead to the same helpers, most of them static and
 * taking the owner control as a parameter. Each edit checks that the owner has an active object
 * that is not a note, records a ChildChangeUndoAction when the owner is an RalraNo with AllowUndo
 * set, changes the shape and then repaints the owner. A new shape gets the first free numbered
 * name in the container and a default location worked out from the active cell, and then enters
 * the container through an undo action or directly. The owner and container come from the
 * two-argument constructor or the properties, and only the constructor hooks the annotation-mode
 * and container-change events that Dispose later unhooks.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using FarPoint.Win.Spread.UndoRedo;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Drawing2D;
using System.Text;
using System.Drawing;
using System.Drawing.Design;
using System.Resources;
using System.Security.Cryptography;
using FarPoint.Win.DPISupporting;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// Members marked internal can be reached from the rest of the assembly, so other code can
    /// restyle or rehost these strips and menus. The private members are touched only by the
    /// methods below.
    /// </summary>
    public class DrawingToolbar : System.Windows.Forms.Form
	{
        /// <summary>
        /// Drop-down of DrawButton. Each click on Draw first runs UpdateShapeMenu, which decides
        /// which of its top-level entries are visible.
        /// </summary>
        internal System.Windows.Forms.ContextMenuStrip ShapeMenu;
        /// <summary>
        /// Holds the shape-creating items. After the designer code has built it, the constructor
        /// moves Diamond, Chevron, Checkmark and X out of this menu and into SpecialMenu.
        /// </summary>
        internal System.Windows.Forms.ToolStripMenuItem AutoShapeMenu;
        internal System.Windows.Forms.ToolStripMenuItem LineMenu;
        internal System.Windows.Forms.ToolStripMenuItem NormalLineItem;
        internal System.Windows.Forms.ToolStripMenuItem StartArrowItem;
        internal System.Windows.Forms.ToolStripMenuItem EndArrowItem;
        internal System.Windows.Forms.ToolStripMenuItem RectangleMenu;
        internal System.Windows.Forms.ToolStripMenuItem DefaultRectangleItem;
        internal System.Windows.Forms.ToolStripMenuItem RoundedRectangleItem;
        internal System.Windows.Forms.ToolStripMenuItem EllipseItem;
        internal System.Windows.Forms.ToolStripMenuItem StarMenu;
        internal System.Windows.Forms.ToolStripMenuItem TriangleItem;
        internal System.Windows.Forms.ToolStripMenuItem PolygonItem;
        internal System.Windows.Forms.ToolStripMenuItem DiamondItem;
        internal System.Windows.Forms.ToolStripMenuItem TextItem;
        internal System.Windows.Forms.ToolStripMenuItem ArrowMenu;
        internal System.Windows.Forms.ToolStripMenuItem StraightArrowItem;
        internal System.Windows.Forms.ToolStripMenuItem CurvedArrowItem;
        internal System.Windows.Forms.ToolStripMenuItem BentArrowItem;
        internal System.Windows.Forms.ToolStripMenuItem SquareBalloonItem;
        internal System.Windows.Forms.ToolStripMenuItem CalloutArrowItem;
        internal System.Windows.Forms.ToolStripMenuItem TwoWayArrowItem;
        internal System.Windows.Forms.ToolStripMenuItem ThreeWayArrowItem;
        internal System.Windows.Forms.ToolStripMenuItem FourWayArrowItem;
        /// <summary>
        /// Ends up with its eight designer items followed by the four items the constructor moves
        /// in from AutoShapeMenu.
        /// </summary>
        internal System.Windows.Forms.ToolStripMenuItem SpecialMenu;
        internal System.Windows.Forms.ToolStripMenuItem UniversalNoItem;
        internal System.Windows.Forms.ToolStripMenuItem LightningBoltItem;
        internal System.Windows.Forms.ToolStripMenuItem DonutItem;
        internal System.Windows.Forms.ToolStripMenuItem BannerItem;
        internal System.Windows.Forms.ToolStripMenuItem HeartItem;
        internal System.Windows.Forms.ToolStripMenuItem CrescentItem;
        internal System.Windows.Forms.ToolStripMenuItem ArcItem;
        internal System.Windows.Forms.ToolStripMenuItem BurstItem;
        internal System.Windows.Forms.ToolStripMenuItem FivePointStarItem;
        internal System.Windows.Forms.ToolStripMenuItem EditorCalloutItem;
        internal System.Windows.Forms.ToolStripMenuItem BalloonMenu;
        internal System.Windows.Forms.ToolStripMenuItem CaptionBalloonItem;
        internal System.Windows.Forms.ToolStripMenuItem ThoughtBalloonItem;
        internal System.Windows.Forms.ToolStripMenuItem ExclamationBalloonItem;
        internal System.Windows.Forms.ToolStripMenuItem ChevronItem;
        internal System.Windows.Forms.ToolStripMenuItem CheckmarkItem;
        internal System.Windows.Forms.ToolStripMenuItem XItem;
        /// <summary>
        /// Shown and hidden by UpdateShapeMenu together with the commands that need an active
        /// shape.
        /// </summary>
        internal System.Windows.Forms.ToolStripSeparator ShapeMenuSeparator;
        internal System.Windows.Forms.ToolStripMenuItem OrderMenu;
        internal System.Windows.Forms.ToolStripMenuItem BringToFrontItem;
        internal System.Windows.Forms.ToolStripMenuItem SendToBackItem;
        internal System.Windows.Forms.ToolStripMenuItem NudgeMenu;
        internal System.Windows.Forms.ToolStripMenuItem NudgeUpItem;
        internal System.Windows.Forms.ToolStripMenuItem NudgeDownItem;
        internal System.Windows.Forms.ToolStripMenuItem NudgeLeftItem;
        internal System.Windows.Forms.ToolStripMenuItem NudgeRightItem;
        internal System.Windows.Forms.ToolStripMenuItem RotateMenu;
        internal System.Windows.Forms.ToolStripMenuItem RotateResetItem;
        internal System.Windows.Forms.ToolStripMenuItem Rotate5Item;
        internal System.Windows.Forms.ToolStripMenuItem Rotate45Item;
        internal System.Windows.Forms.ToolStripMenuItem Rotate90Item;
        internal System.Windows.Forms.ToolStripMenuItem Rotate180Item;
        internal System.Windows.Forms.ToolStripMenuItem Rotate270Item;
        internal System.Windows.Forms.ToolStripMenuItem RotateCustomItem;
        internal System.Windows.Forms.ToolStripMenuItem FlipMenu;
        internal System.Windows.Forms.ToolStripMenuItem FlipHorizontalItem;
        internal System.Windows.Forms.ToolStripMenuItem FlipVerticalItem;
        internal System.Windows.Forms.ToolStripMenuItem ScaleMenu;
        internal System.Windows.Forms.ToolStripMenuItem Scale10Item;
        internal System.Windows.Forms.ToolStripMenuItem Scale25Item;
        internal System.Windows.Forms.ToolStripMenuItem Scale50Item;
        internal System.Windows.Forms.ToolStripMenuItem Scale75Item;
        internal System.Windows.Forms.ToolStripMenuItem Scale150Item;
        internal System.Windows.Forms.ToolStripMenuItem Scale200Item;
        internal System.Windows.Forms.ToolStripMenuItem Scale300Item;
        internal System.Windows.Forms.ToolStripMenuItem ScaleCustomItem;
        internal System.Windows.Forms.ToolStripMenuItem PictureMenu;
        internal System.Windows.Forms.ToolStripMenuItem SetPictureItem;
        internal System.Windows.Forms.ToolStripMenuItem ClearPictureItem;
        /// <summary>
        /// UpdateShapeMenu hides this separator and DeleteMenu when the container it resolves is
        /// null or empty.
        /// </summary>
        internal System.Windows.Forms.ToolStripSeparator DeleteSeparator;
        internal System.Windows.Forms.ToolStripMenuItem DeleteMenu;
        internal System.Windows.Forms.ToolStripMenuItem DeleteActiveItem;
        internal System.Windows.Forms.ToolStripMenuItem DeleteAllItem;
        /// <summary>
        /// Drop-down of ThicknessButton. Its Opened handler ticks the item that matches the active
        /// shape's current thickness.
        /// </summary>
        internal System.Windows.Forms.ContextMenuStrip OutlineThicknessMenu;
        internal System.Windows.Forms.ToolStripMenuItem ThicknessNoneItem;
        internal System.Windows.Forms.ToolStripMenuItem Thickness1Item;
        internal System.Windows.Forms.ToolStripMenuItem Thickness2Item;
        internal System.Windows.Forms.ToolStripMenuItem Thickness3Item;
        internal System.Windows.Forms.ToolStripMenuItem Thickness4Item;
        internal System.Windows.Forms.ToolStripMenuItem Thickness5Item;
        internal System.Windows.Forms.ToolStripMenuItem Thickness10Item;
        internal System.Windows.Forms.ToolStripMenuItem ThicknessCustomItem;
        /// <summary>
        /// Drop-down of OutlineStyleButton. Its Opened handler ticks the item that matches the
        /// active shape's DashStyle.
        /// </summary>
        internal System.Windows.Forms.ContextMenuStrip OutlineStyleMenu;
        internal System.Windows.Forms.ToolStripMenuItem SolidOutlineItem;
        internal System.Windows.Forms.ToolStripMenuItem DashOutlineItem;
        internal System.Windows.Forms.ToolStripMenuItem DotOutlineItem;
        internal System.Windows.Forms.ToolStripMenuItem DashDotOutlineItem;
        internal System.Windows.Forms.ToolStripMenuItem DashDotDotOutlineItem;
        /// <summary>
        /// Drop-down of ShadowButton. Its Opened handler ticks a preset item only when the shadow
        /// matches the preset offset, color and alpha, and ticks Custom otherwise.
        /// </summary>
        internal System.Windows.Forms.ContextMenuStrip ShadowMenu;
        internal System.Windows.Forms.ToolStripMenuItem ShadowNoneItem;
        internal System.Windows.Forms.ToolStripMenuItem ShadowRightItem;
        internal System.Windows.Forms.ToolStripMenuItem ShadowBottomRightItem;
        internal System.Windows.Forms.ToolStripMenuItem ShadowBottomItem;
        internal System.Windows.Forms.ToolStripMenuItem ShadowBottomLeftItem;
        internal System.Windows.Forms.ToolStripMenuItem ShadowLeftItem;
        internal System.Windows.Forms.ToolStripMenuItem ShadowTopLeftItem;
        internal System.Windows.Forms.ToolStripMenuItem ShadowTopItem;
        internal System.Windows.Forms.ToolStripMenuItem ShadowTopRightItem;
        internal System.Windows.Forms.ToolStripMenuItem ShadowCustomItem;
		/// <summary>
		/// Carries the Draw and Properties buttons. ToolbarPanel_SizeChanged sets its width to the
		/// sum of its item widths.
		/// </summary>
		internal System.Windows.Forms.ToolStrip MainToolStrip;
        /// <summary>
        /// Carries the shape and style buttons. ItemClicked dispatches on each button's Tag string,
        /// and this is the only strip that receives the scaled image list.
        /// </summary>
        internal System.Windows.Forms.ToolStrip SupplementToolStrip;
        internal System.Windows.Forms.ToolStripSeparator SupplementSeparator1;
        internal System.Windows.Forms.ToolStripButton LineButton;
        internal System.Windows.Forms.ToolStripButton RectangleButton;
        internal System.Windows.Forms.ToolStripButton EllipseButton;
        internal System.Windows.Forms.ToolStripButton ImageButton;
        internal System.Windows.Forms.ToolStripButton TextButton;
        internal System.Windows.Forms.ToolStripSeparator SupplementSeparator2;
        internal System.Windows.Forms.ToolStripButton BackColorButton;
        internal System.Windows.Forms.ToolStripButton OutlineColorButton;
        internal System.Windows.Forms.ToolStripButton ForeColorButton;
        internal System.Windows.Forms.ToolStripSeparator SupplementSeparator3;
        /// <summary>
        /// The drop-down buttons open their menus by themselves through DropDown. Their Tag values
        /// still reach SupplementToolStrip_ItemClicked.
        /// </summary>
        internal System.Windows.Forms.ToolStripDropDownButton ThicknessButton;
        internal System.Windows.Forms.ToolStripDropDownButton OutlineStyleButton;
        internal System.Windows.Forms.ToolStripDropDownButton ShadowButton;
        /// <summary>
        /// Tag "Draw" is the value MainToolStrip_ItemClicked tests before it refreshes ShapeMenu.
        /// </summary>
        internal System.Windows.Forms.ToolStripDropDownButton DrawButton;
        private System.Windows.Forms.ToolStripSeparator MainSeparator1;
        /// <summary>
        /// A plain menu item whose text is "-", not a ToolStripSeparator. It starts hidden along
        /// with RotateHorizontalItem and RotateVerticalItem.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem RotateSeparatorItem;
        private System.Windows.Forms.ToolStripMenuItem RotateHorizontalItem;
        private System.Windows.Forms.ToolStripMenuItem RotateVerticalItem;
        private System.Windows.Forms.ToolStripMenuItem Rotate1Item;
        internal System.Windows.Forms.ToolStripButton PropertiesButton;
        internal System.Windows.Forms.ToolStripSeparator MainSeparator2;
        /// <summary>
        /// Created in the constructor rather than in the designer code. Its ImageIndex flips
        /// between 11 and 12 and serves as the on/off state that ItemClicked reads.
        /// </summary>
        internal System.Windows.Forms.ToolStripButton AnnotationModeButton;
        /// <summary>
        /// Receives both tool strips in the constructor. The ToolbarPanel property exposes it so
        /// the strips can sit in another form, a case the color pickers handle when they compute
        /// their position.
        /// </summary>
        private FlowLayoutPanel toolbarPanel;
        /// <summary>
        /// Created by InitializeComponent. The picture and image commands below build their own
        /// OpenFileDialog instead.
        /// </summary>
        internal System.Windows.Forms.OpenFileDialog ImageOpenDialog;
        internal System.Windows.Forms.FontDialog FontPickerDialog;
        /// <summary>
        /// Container created by InitializeComponent and disposed only when Dispose runs with
        /// disposing set to true.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The symbol last chosen in SymbolDialog. It is handed to the next dialog and updated from
        /// the dialog when it closes.
        /// </summary>
        private int initSymbol;
        /// <summary>
        /// Holds only an IWindowlessChildSupport control, or null. Both the constructor and the
        /// OwningControl setter turn any other control into null.
        /// </summary>
        private System.Windows.Forms.Control owningControl;
        /// <summary>
        /// Receives every new shape and is searched for unused names. Handlers for clicks on either
        /// tool strip return at once while it is null.
        /// </summary>
        private FarPoint.Win.Spread.DrawingSpace.PSContainer shapeContainer = null;
        private int containerYOffset = 0;
        private int containerXOffset = 0;
        /// <summary>
        /// Assigned by SetLanguage. The delete confirmations and the annotation close-figures
        /// prompt read it, so SetLanguage has to run before any of those.
        /// </summary>
        private ResourceManager resourceManager;
        /// <summary>
        /// Numbering starts at 1, so the default value 0 is not a member. CreateArrow returns null
        /// for any value it does not list.
        /// </summary>
        private enum ArrowKind
        {
            Straight = 1,
            Curved,
            Bent,
            TwoWay,
            ThreeWay,
            FourWay,
            Callout
        }
        /// <summary>
        /// Numbering starts at 1, and CreateBalloon returns null for any value it does not test.
        /// </summary>
        private enum BalloonKind
        {
            Caption = 1,
            Thought,
            Exclamation,
            Square
        }
        /// <summary>
        /// Despite its name, it is used only as both coordinates of the fallback point in
        /// GetChartLocationOffset.
        /// </summary>
        private int IMAGE_BASE_SIZE = 15;
        /// <summary>
        /// Number of toolbar images loaded, at indexes 0 through 12. The button ImageIndex values
        /// point into this list, with 11 and 12 taken by the annotation button's two states.
        /// </summary>
        private const int ImageCount = 13;
        /// <summary>
        /// Each resource name is built from the base path, the index and this extension. For index
        /// 3 the result is RESOURCE_IMAGE_BASE_PATH followed by "3.png".
        /// </summary>
        const string IMAGE_EXTENSION = ".png";
        const string RESOURCE_IMAGE_BASE_PATH = "FarPoint.Win.Spread.SpreadResources.DrawingToolbar.toolbarImages";
        /// <summary>
        /// Created on the first SetToolbarScaling call. Later calls only ask it for a list that
        /// fits a new scale factor.
        /// </summary>
        private MultiScalingImageListResourcesManager m_imageListManager;
        /// <summary>
        /// True by default, which means commands do not pull focus back to the owner after they
        /// act.
        /// </summary>
        private bool ownsFocus = true;

		/// <summary>
		/// The order of steps here matters, because each step uses controls or fields set up by the
		/// ones before it.
		/// </summary>
		public DrawingToolbar()
		{
            // Has to run first, since every line below touches controls that it creates.
            InitializeComponent();

			// The separator goes on the supplement strip despite its name, and it is added before
			// the annotation button so that it sits to the button's left.
			this.MainSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.SupplementToolStrip.Items.Add(this.MainSeparator2);

			// Created before SetLanguage because SetLanguage sets this button's tooltip, and it
			// would fail on a null field.
			this.AnnotationModeButton = new ToolStripButton();
			// Index 11 is the image for the idle state. SupplementToolStrip_ItemClicked switches
			// it to 12 when annotation mode starts and back to 11 when it stops.
			this.AnnotationModeButton.ImageIndex = 11;
			// With CheckOnClick, each click toggles the checked state of the button.
			this.AnnotationModeButton.CheckOnClick = true;
			// The ItemClicked switch matches on this Tag value.
			this.AnnotationModeButton.Tag = "AnnotationMode";
			this.AnnotationModeButton.ToolTipText = "Annotation Mode";
			this.SupplementToolStrip.Items.Add(this.AnnotationModeButton);

            // Replaces the designer texts and tooltips with resource strings and sets
            // resourceManager, which later methods rely on.
            SetLanguage();

			// MainToolStrip is added first so the flow panel lays it out to the left of
			// SupplementToolStrip.
			this.toolbarPanel.Controls.Add(this.MainToolStrip);
			this.toolbarPanel.Controls.Add(this.SupplementToolStrip);

            // These four removals and the AddRange below move Diamond, Chevron, Checkmark and X to
            // the end of SpecialMenu.
            AutoShapeMenu.DropDownItems.Remove(DiamondItem);
            AutoShapeMenu.DropDownItems.Remove(ChevronItem);
            AutoShapeMenu.DropDownItems.Remove(CheckmarkItem);
            AutoShapeMenu.DropDownItems.Remove(XItem);
            SpecialMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { DiamondItem, ChevronItem, CheckmarkItem, XItem });
            // Computes the scale relative to 96 DPI. At 144 DPI, for example, the width is 144, so
            // the factor is 144 / 96 = 1.5.
            this.SetToolbarScaling(this.CurrentAutoScaleDimensions.Width / 96f);

            // Borrows the icon of the form that is active while the toolbar is built. Load repeats
            // this in case a different form is active by then.
            if (Form.ActiveForm != null)
            {
                this.Icon = Form.ActiveForm.Icon;
            }
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="DrawingToolbar"/> class.  Creates the drawing toolbar bar with a specified control and
        /// drawing container.
        /// </summary>
        public DrawingToolbar(System.Windows.Forms.Control control, PSContainer container) : this()
        {
            // Stored as given, even when null. Handlers for clicks on either tool strip then
            // return early, and the Add* methods do nothing.
            this.shapeContainer = container;
            // Only a control that implements IWindowlessChildSupport becomes the owner. With any
            // other control the owner stays null, and every shape command finds no active shape.
            if (control is IWindowlessChildSupport)
            {
                this.owningControl = control;
            }
            else
            {
                this.owningControl = null;
            }

            // Annotation events are subscribed only for an RalraNo owner, and Dispose removes the
            // same pair, so add any new subscription in both places.
            if (this.owningControl is RalraNo)
            {
                ((RalraNo)this.owningControl).AnnotationModeStarting += _RalraNo_AnnotationModeStarting;
                ((RalraNo)this.owningControl).AnnotationModeEnding += _RalraNo_AnnotationModeEnding;
            }

            // Capture the remove event for spreadshapescontainers
            if (this.shapeContainer is SpreadShapesContainer)
            {
                // Subscribed only for a SpreadShapesContainer. Dispose removes the handler under
                // the same type test, so both tests have to stay the same.
                this.shapeContainer.Changed += _DrawingContainer_Changed;
            }

            // The parameterless constructor has already tried this once. Repeating it here costs
            // nothing when the active form has not changed.
            if ((Form.ActiveForm != null))
            {
                this.Icon = Form.ActiveForm.Icon;
            }
        }

        /// <summary>
        /// Runs when the RalraNo owner enters annotation mode. It clears the active object so that
        /// no shape stays selected, then tints the drawing surface.
        /// </summary>
        void _RalraNo_AnnotationModeStarting(object sender, AnnotationModeEventArgs e)
        {
            if (this.owningControl != null && this.owningControl is RalraNo)
            {
                ((RalraNo)this.owningControl).ActiveWindowlessObject = null;
            }

            if (e.DrawingSurface != null)
            {
                // An alpha of 24 out of 255 gives a faint, mostly transparent blue over the sheet,
                // with black as the drawing color.
                e.DrawingSurface.BackColor = Color.FromArgb(24, Color.Blue);
                e.DrawingSurface.ForeColor = Color.Black;
            }
        }

        /// <summary>
        /// Runs when annotation mode ends. It asks whether to close the drawn figures, but only
        /// when the surface's path holds at least one point.
        /// </summary>
        void _RalraNo_AnnotationModeEnding(object sender, AnnotationModeEventArgs e)
        {
            if (e.DrawingSurface != null)
            {
                // The cast assumes the event's surface is a DrawingSurface, because only that type
                // exposes Path and CloseFigures.
                GraphicsPath gp = ((DrawingSurface)e.DrawingSurface).Path;

                if (gp != null)
                {
                    if (gp.PointCount > 0)
                    {
                        // The message box is owned by the toolbar, and both strings come from
                        // resourceManager, which SetLanguage has set by this point.
                        if (MessageBox.Show(this, resourceManager.GetString("AnnotationMode.CloseFigures"), resourceManager.GetString("AnnotationMode.CloseFiguresTitle"), MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            ((DrawingSurface)e.DrawingSurface).CloseFigures = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unhooks the owner and container events whether or not disposing is true, then drops the
        /// references the toolbar holds.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            // Uses the same type test as the constructor's subscription, so only a handler that
            // was added gets removed.
            if (this.owningControl is RalraNo)
            {
                ((RalraNo)this.owningControl).AnnotationModeStarting -= _RalraNo_AnnotationModeStarting;
                ((RalraNo)this.owningControl).AnnotationModeEnding -= _RalraNo_AnnotationModeEnding;
            }

            // Remove events
            if (this.shapeContainer is SpreadShapesContainer)
            {
                this.shapeContainer.Changed -= _DrawingContainer_Changed;
            }

            // After these assignments the disposed toolbar no longer refers to its owner,
            // container or panel.
            this.owningControl = null;
            this.shapeContainer = null;
            this.toolbarPanel = null;
            base.Dispose(disposing);
        }

		#region Component Designer generated code
        /// <summary>
        /// This method is required for Windows Forms designer support. Do not modify its contents.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DrawingToolbar));
            ImageOpenDialog = new System.Windows.Forms.OpenFileDialog();
            FontPickerDialog = new System.Windows.Forms.FontDialog();
            toolbarPanel = new System.Windows.Forms.FlowLayoutPanel();
            ShapeMenu = new System.Windows.Forms.ContextMenuStrip();
            AutoShapeMenu = new System.Windows.Forms.ToolStripMenuItem();
            LineMenu = new System.Windows.Forms.ToolStripMenuItem();
            NormalLineItem = new System.Windows.Forms.ToolStripMenuItem();
            StartArrowItem = new System.Windows.Forms.ToolStripMenuItem();
            EndArrowItem = new System.Windows.Forms.ToolStripMenuItem();
            RectangleMenu = new System.Windows.Forms.ToolStripMenuItem();
            DefaultRectangleItem = new System.Windows.Forms.ToolStripMenuItem();
            RoundedRectangleItem = new System.Windows.Forms.ToolStripMenuItem();
            EllipseItem = new System.Windows.Forms.ToolStripMenuItem();
            StarMenu = new System.Windows.Forms.ToolStripMenuItem();
            TriangleItem = new System.Windows.Forms.ToolStripMenuItem();
            PolygonItem = new System.Windows.Forms.ToolStripMenuItem();
            DiamondItem = new System.Windows.Forms.ToolStripMenuItem();
            TextItem = new System.Windows.Forms.ToolStripMenuItem();
            ArrowMenu = new System.Windows.Forms.ToolStripMenuItem();
            StraightArrowItem = new System.Windows.Forms.ToolStripMenuItem();
            CurvedArrowItem = new System.Windows.Forms.ToolStripMenuItem();
            BentArrowItem = new System.Windows.Forms.ToolStripMenuItem();
            SquareBalloonItem = new System.Windows.Forms.ToolStripMenuItem();
            CalloutArrowItem = new System.Windows.Forms.ToolStripMenuItem();
            TwoWayArrowItem = new System.Windows.Forms.ToolStripMenuItem();
            ThreeWayArrowItem = new System.Windows.Forms.ToolStripMenuItem();
            FourWayArrowItem = new System.Windows.Forms.ToolStripMenuItem();
            SpecialMenu = new System.Windows.Forms.ToolStripMenuItem();
            UniversalNoItem = new System.Windows.Forms.ToolStripMenuItem();
            LightningBoltItem = new System.Windows.Forms.ToolStripMenuItem();
            DonutItem = new System.Windows.Forms.ToolStripMenuItem();
            BannerItem = new System.Windows.Forms.ToolStripMenuItem();
            HeartItem = new System.Windows.Forms.ToolStripMenuItem();
            CrescentItem = new System.Windows.Forms.ToolStripMenuItem();
            ArcItem = new System.Windows.Forms.ToolStripMenuItem();
            BurstItem = new System.Windows.Forms.ToolStripMenuItem();
            FivePointStarItem = new System.Windows.Forms.ToolStripMenuItem();
            EditorCalloutItem = new System.Windows.Forms.ToolStripMenuItem();
            BalloonMenu = new System.Windows.Forms.ToolStripMenuItem();
            CaptionBalloonItem = new System.Windows.Forms.ToolStripMenuItem();
            ThoughtBalloonItem = new System.Windows.Forms.ToolStripMenuItem();
            ExclamationBalloonItem = new System.Windows.Forms.ToolStripMenuItem();
            ChevronItem = new System.Windows.Forms.ToolStripMenuItem();
            CheckmarkItem = new System.Windows.Forms.ToolStripMenuItem();
            XItem = new System.Windows.Forms.ToolStripMenuItem();
            ShapeMenuSeparator = new System.Windows.Forms.ToolStripSeparator();
            OrderMenu = new System.Windows.Forms.ToolStripMenuItem();
            BringToFrontItem = new System.Windows.Forms.ToolStripMenuItem();
            SendToBackItem = new System.Windows.Forms.ToolStripMenuItem();
            NudgeMenu = new System.Windows.Forms.ToolStripMenuItem();
            NudgeUpItem = new System.Windows.Forms.ToolStripMenuItem();
            NudgeDownItem = new System.Windows.Forms.ToolStripMenuItem();
            NudgeLeftItem = new System.Windows.Forms.ToolStripMenuItem();
            NudgeRightItem = new System.Windows.Forms.ToolStripMenuItem();
            RotateMenu = new System.Windows.Forms.ToolStripMenuItem();
            RotateResetItem = new System.Windows.Forms.ToolStripMenuItem();
            Rotate5Item = new System.Windows.Forms.ToolStripMenuItem();
            Rotate45Item = new System.Windows.Forms.ToolStripMenuItem();
            Rotate90Item = new System.Windows.Forms.ToolStripMenuItem();
            Rotate180Item = new System.Windows.Forms.ToolStripMenuItem();
            Rotate270Item = new System.Windows.Forms.ToolStripMenuItem();
            RotateCustomItem = new System.Windows.Forms.ToolStripMenuItem();
            FlipMenu = new System.Windows.Forms.ToolStripMenuItem();
            FlipHorizontalItem = new System.Windows.Forms.ToolStripMenuItem();
            FlipVerticalItem = new System.Windows.Forms.ToolStripMenuItem();
            ScaleMenu = new System.Windows.Forms.ToolStripMenuItem();
            Scale10Item = new System.Windows.Forms.ToolStripMenuItem();
            Scale25Item = new System.Windows.Forms.ToolStripMenuItem();
            Scale50Item = new System.Windows.Forms.ToolStripMenuItem();
            Scale75Item = new System.Windows.Forms.ToolStripMenuItem();
            Scale150Item = new System.Windows.Forms.ToolStripMenuItem();
            Scale200Item = new System.Windows.Forms.ToolStripMenuItem();
            Scale300Item = new System.Windows.Forms.ToolStripMenuItem();
            ScaleCustomItem = new System.Windows.Forms.ToolStripMenuItem();
            PictureMenu = new System.Windows.Forms.ToolStripMenuItem();
            SetPictureItem = new System.Windows.Forms.ToolStripMenuItem();
            ClearPictureItem = new System.Windows.Forms.ToolStripMenuItem();
            DeleteSeparator = new System.Windows.Forms.ToolStripSeparator();
            DeleteMenu = new System.Windows.Forms.ToolStripMenuItem();
            DeleteActiveItem = new System.Windows.Forms.ToolStripMenuItem();
            DeleteAllItem = new System.Windows.Forms.ToolStripMenuItem();
            OutlineThicknessMenu = new System.Windows.Forms.ContextMenuStrip();
            ThicknessNoneItem = new System.Windows.Forms.ToolStripMenuItem();
            Thickness1Item = new System.Windows.Forms.ToolStripMenuItem();
            Thickness2Item = new System.Windows.Forms.ToolStripMenuItem();
            Thickness3Item = new System.Windows.Forms.ToolStripMenuItem();
            Thickness4Item = new System.Windows.Forms.ToolStripMenuItem();
            Thickness5Item = new System.Windows.Forms.ToolStripMenuItem();
            Thickness10Item = new System.Windows.Forms.ToolStripMenuItem();
            ThicknessCustomItem = new System.Windows.Forms.ToolStripMenuItem();
            OutlineStyleMenu = new System.Windows.Forms.ContextMenuStrip();
            SolidOutlineItem = new System.Windows.Forms.ToolStripMenuItem();
            DashOutlineItem = new System.Windows.Forms.ToolStripMenuItem();
            DotOutlineItem = new System.Windows.Forms.ToolStripMenuItem();
            DashDotOutlineItem = new System.Windows.Forms.ToolStripMenuItem();
            DashDotDotOutlineItem = new System.Windows.Forms.ToolStripMenuItem();
            ShadowMenu = new System.Windows.Forms.ContextMenuStrip();
            ShadowNoneItem = new System.Windows.Forms.ToolStripMenuItem();
            ShadowRightItem = new System.Windows.Forms.ToolStripMenuItem();
            ShadowBottomRightItem = new System.Windows.Forms.ToolStripMenuItem();
            ShadowBottomItem = new System.Windows.Forms.ToolStripMenuItem();
            ShadowBottomLeftItem = new System.Windows.Forms.ToolStripMenuItem();
            ShadowLeftItem = new System.Windows.Forms.ToolStripMenuItem();
            ShadowTopLeftItem = new System.Windows.Forms.ToolStripMenuItem();
            ShadowTopItem = new System.Windows.Forms.ToolStripMenuItem();
            ShadowTopRightItem = new System.Windows.Forms.ToolStripMenuItem();
            ShadowCustomItem = new System.Windows.Forms.ToolStripMenuItem();
            SupplementToolStrip = new System.Windows.Forms.ToolStrip();
            SupplementSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            LineButton = new System.Windows.Forms.ToolStripButton();
            RectangleButton = new System.Windows.Forms.ToolStripButton();
            EllipseButton = new System.Windows.Forms.ToolStripButton();
            ImageButton = new System.Windows.Forms.ToolStripButton();
            TextButton = new System.Windows.Forms.ToolStripButton();
            SupplementSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            BackColorButton = new System.Windows.Forms.ToolStripButton();
            OutlineColorButton = new System.Windows.Forms.ToolStripButton();
            ForeColorButton = new System.Windows.Forms.ToolStripButton();
            SupplementSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            ThicknessButton = new System.Windows.Forms.ToolStripDropDownButton();
            OutlineStyleButton = new System.Windows.Forms.ToolStripDropDownButton();
            ShadowButton = new System.Windows.Forms.ToolStripDropDownButton();
            MainToolStrip = new System.Windows.Forms.ToolStrip();
            DrawButton = new System.Windows.Forms.ToolStripDropDownButton();
            MainSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            PropertiesButton = new System.Windows.Forms.ToolStripButton();
            RotateSeparatorItem = new System.Windows.Forms.ToolStripMenuItem();
            RotateHorizontalItem = new System.Windows.Forms.ToolStripMenuItem();
            RotateVerticalItem = new System.Windows.Forms.ToolStripMenuItem();
            Rotate1Item = new System.Windows.Forms.ToolStripMenuItem();
            toolbarPanel.SuspendLayout();
            SuspendLayout();
            // 
            // ShapeMenu
            // 
            ShapeMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { AutoShapeMenu, ShapeMenuSeparator, OrderMenu, NudgeMenu, RotateMenu, FlipMenu, ScaleMenu, PictureMenu, DeleteSeparator, DeleteMenu });
            // 
            // AutoShapeMenu
            // 
            AutoShapeMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { LineMenu, RectangleMenu, EllipseItem, StarMenu, TriangleItem, PolygonItem, DiamondItem, TextItem, ArrowMenu, BalloonMenu, ChevronItem, CheckmarkItem, XItem, SpecialMenu });
            AutoShapeMenu.Text = "&AutoShape";
            // 
            // LineMenu
            // 
            LineMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { NormalLineItem, StartArrowItem, EndArrowItem });
            LineMenu.Text = "&Line";
            // 
            // NormalLineItem
            // 
            NormalLineItem.Text = "&Normal";
            NormalLineItem.Click += new System.EventHandler(NormalLineItem_Click);
            // 
            // StartArrowItem
            // 
            StartArrowItem.Text = "&Start Arrow";
            StartArrowItem.Click += new System.EventHandler(StartArrowItem_Click);
            // 
            // EndArrowItem
            // 
            EndArrowItem.Text = "&End Arrow";
            EndArrowItem.Click += new System.EventHandler(EndArrowItem_Click);
            // 
            // RectangleMenu
            // 
            RectangleMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { DefaultRectangleItem, RoundedRectangleItem });
            RectangleMenu.Text = "&Rectangle";
            // 
            // DefaultRectangleItem
            // 
            DefaultRectangleItem.Text = "&Default";
            DefaultRectangleItem.Click += new System.EventHandler(DefaultRectangleItem_Click);
            // 
            // RoundedRectangleItem
            // 
            RoundedRectangleItem.Text = "&Rounded Corners";
            RoundedRectangleItem.Click += new System.EventHandler(RoundedRectangleItem_Click);
            // 
            // EllipseItem
            // 
            EllipseItem.Text = "Ell&ipse";
            EllipseItem.Click += new System.EventHandler(EllipseItem_Click);
            // 
            // StarMenu
            // 
            StarMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { FivePointStarItem, BurstItem });
            StarMenu.Text = "&Star";
            StarMenu.Click += new System.EventHandler(StarMenu_Click);
            // 
            // FivePointStarItem
            // 
            FivePointStarItem.Text = "&Five Point Star";
            FivePointStarItem.Click += new System.EventHandler(FivePointStarItem_Click);
            // 
            // BurstItem
            // 
            BurstItem.Text = "&Burst";
            BurstItem.Click += new System.EventHandler(BurstItem_Click);
            // 
            // TriangleItem
            // 
            TriangleItem.Text = "&Triangle";
            TriangleItem.Click += new System.EventHandler(TriangleItem_Click);
            // 
            // PolygonItem
            // 
            PolygonItem.Text = "&Polygon...";
            PolygonItem.Click += new System.EventHandler(PolygonItem_Click);
            // 
            // DiamondItem
            // 
            DiamondItem.Text = "&Diamond";
            DiamondItem.Click += new System.EventHandler(DiamondItem_Click);
            // 
            // TextItem
            // 
            TextItem.Text = "T&ext...";
            TextItem.Click += new System.EventHandler(TextItem_Click);
            // 
            // ArrowMenu
            // 
            ArrowMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { StraightArrowItem, CurvedArrowItem, BentArrowItem, TwoWayArrowItem, ThreeWayArrowItem, FourWayArrowItem, CalloutArrowItem });
            ArrowMenu.Text = "&Arrow";
            // 
            // StraightArrowItem
            // 
            StraightArrowItem.Text = "&Straight";
            StraightArrowItem.Click += new System.EventHandler(StraightArrowItem_Click);
            // 
            // CurvedArrowItem
            // 
            CurvedArrowItem.Text = "&Curved";
            CurvedArrowItem.Click += new System.EventHandler(CurvedArrowItem_Click);
            // 
            // BentArrowItem
            // 
            BentArrowItem.Text = "&Bent";
            BentArrowItem.Click += new System.EventHandler(BentArrowItem_Click);
            // 
            // TwoWayArrowItem
            // 
            TwoWayArrowItem.Text = "&Two Way";
            TwoWayArrowItem.Click += new System.EventHandler(TwoWayArrowItem_Click);
            // 
            // ThreeWayArrowItem
            // 
            ThreeWayArrowItem.Text = "T&hree Way";
            ThreeWayArrowItem.Click += new System.EventHandler(ThreeWayArrowItem_Click);
            // 
            // FourWayArrowItem
            // 
            FourWayArrowItem.Text = "&Four Way";
            FourWayArrowItem.Click += new System.EventHandler(FourWayArrowItem_Click);
            // 
            // CalloutArrowItem
            // 
            CalloutArrowItem.Text = "Call&out";
            CalloutArrowItem.Click += new System.EventHandler(CalloutArrowItem_Click);
            // 
            // BalloonMenu
            // 
            BalloonMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { CaptionBalloonItem, ThoughtBalloonItem, ExclamationBalloonItem, SquareBalloonItem });
            BalloonMenu.Text = "&Balloon";
            // 
            // CaptionBalloonItem
            // 
            CaptionBalloonItem.Text = "&Caption";
            CaptionBalloonItem.Click += new System.EventHandler(CaptionBalloonItem_Click);
            // 
            // ThoughtBalloonItem
            // 
            ThoughtBalloonItem.Text = "&Thought";
            ThoughtBalloonItem.Click += new System.EventHandler(ThoughtBalloonItem_Click);
            // 
            // ExclamationBalloonItem
            // 
            ExclamationBalloonItem.Text = "&Exclamation";
            ExclamationBalloonItem.Click += new System.EventHandler(ExclamationBalloonItem_Click);
            // 
            // SquareBalloonItem
            // 
            SquareBalloonItem.Text = "&Square";
            SquareBalloonItem.Click += new System.EventHandler(SquareBalloonItem_Click);
            // 
            // ChevronItem
            // 
            ChevronItem.Text = "&Chevron";
            ChevronItem.Click += new System.EventHandler(ChevronItem_Click);
            // 
            // CheckmarkItem
            // 
            CheckmarkItem.Text = "C&heckmark";
            CheckmarkItem.Click += new System.EventHandler(CheckmarkItem_Click);
            // 
            // XItem
            // 
            XItem.Text = "&X";
            XItem.Click += new System.EventHandler(XItem_Click);
            // 
            // SpecialMenu
            // 
            SpecialMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { UniversalNoItem, DonutItem, ArcItem, BannerItem, LightningBoltItem, HeartItem, CrescentItem, EditorCalloutItem });
            SpecialMenu.Text = "Spe&cial";
            // 
            // UniversalNoItem
            // 
            UniversalNoItem.Text = "Universal &No";
            UniversalNoItem.Click += new System.EventHandler(UniversalNoItem_Click);
            // 
            // DonutItem
            // 
            DonutItem.Text = "Don&ut";
            DonutItem.Click += new System.EventHandler(DonutItem_Click);
            // 
            // ArcItem
            // 
            ArcItem.Text = "&Arc";
            ArcItem.Click += new System.EventHandler(ArcItem_Click);
            // 
            // BannerItem
            // 
            BannerItem.Text = "&Banner";
            BannerItem.Click += new System.EventHandler(BannerItem_Click);
            // 
            // LightningBoltItem
            // 
            LightningBoltItem.Text = "&Lightning Bolt";
            LightningBoltItem.Click += new System.EventHandler(LightningBoltItem_Click);
            // 
            // HeartItem
            // 
            HeartItem.Text = "Hea&rt";
            HeartItem.Click += new System.EventHandler(HeartItem_Click);
            // 
            // CrescentItem
            // 
            CrescentItem.Text = "Cr&escent";
            CrescentItem.Click += new System.EventHandler(CrescentItem_Click);
            // 
            // EditorCalloutItem
            // 
            EditorCalloutItem.Text = "&Editor Callout";
            EditorCalloutItem.Click += new System.EventHandler(EditorCalloutItem_Click);
            // 
            // OrderMenu
            // 
            OrderMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { BringToFrontItem, SendToBackItem });
            OrderMenu.Text = "&Order";
            // 
            // BringToFrontItem
            // 
            BringToFrontItem.Text = "&Bring to Front";
            BringToFrontItem.Click += new System.EventHandler(BringToFrontItem_Click);
            // 
            // SendToBackItem
            // 
            SendToBackItem.Text = "&Send to Back";
            SendToBackItem.Click += new System.EventHandler(SendToBackItem_Click);
            // 
            // NudgeMenu
            // 
            NudgeMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { NudgeUpItem, NudgeDownItem, NudgeLeftItem, NudgeRightItem });
            NudgeMenu.Text = "&Nudge";
            // 
            // NudgeUpItem
            // 
            NudgeUpItem.Text = "&Up";
            NudgeUpItem.Click += new System.EventHandler(NudgeUpItem_Click);
            // 
            // NudgeDownItem
            // 
            NudgeDownItem.Text = "&Down";
            NudgeDownItem.Click += new System.EventHandler(NudgeDownItem_Click);
            // 
            // NudgeLeftItem
            // 
            NudgeLeftItem.Text = "&Left";
            NudgeLeftItem.Click += new System.EventHandler(NudgeLeftItem_Click);
            // 
            // NudgeRightItem
            // 
            NudgeRightItem.Text = "&Right";
            NudgeRightItem.Click += new System.EventHandler(NudgeRightItem_Click);
            // 
            // RotateMenu
            // 
            RotateMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { RotateResetItem, Rotate1Item, Rotate5Item, Rotate45Item, Rotate90Item, Rotate180Item, Rotate270Item, RotateCustomItem, RotateSeparatorItem, RotateHorizontalItem, RotateVerticalItem });
            RotateMenu.DropDownOpened += new System.EventHandler(RotateMenu_DropDownOpened);
            // 
            // RotateResetItem
            // 
            RotateResetItem.Text = "&Reset";
            RotateResetItem.Click += new System.EventHandler(RotateResetItem_Click);
            // 
            // Rotate5Item
            // 
            Rotate5Item.Text = "&5 degrees";
            Rotate5Item.Click += new System.EventHandler(Rotate5Item_Click);
            // 
            // Rotate45Item
            // 
            Rotate45Item.Text = "&45 degrees";
            Rotate45Item.Click += new System.EventHandler(Rotate45Item_Click);
            // 
            // Rotate90Item
            // 
            Rotate90Item.Text = "&90 degrees";
            Rotate90Item.Click += new System.EventHandler(Rotate90Item_Click);
            // 
            // Rotate180Item
            // 
            Rotate180Item.Text = "1&80 degrees";
            Rotate180Item.Click += new System.EventHandler(Rotate180Item_Click);
            // 
            // Rotate270Item
            // 
            Rotate270Item.Text = "&270 degrees";
            Rotate270Item.Click += new System.EventHandler(Rotate270Item_Click);
            // 
            // RotateCustomItem
            // 
            RotateCustomItem.Text = "&Custom...";
            RotateCustomItem.Click += new System.EventHandler(RotateCustomItem_Click);
            // 
            // FlipMenu
            // 
            FlipMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { FlipHorizontalItem, FlipVerticalItem });
            FlipMenu.Text = "&Flip";
            // 
            // FlipHorizontalItem
            // 
            FlipHorizontalItem.Text = "&Horizontal";
            FlipHorizontalItem.Click += new System.EventHandler(FlipHorizontalItem_Click);
            // 
            // FlipVerticalItem
            // 
            FlipVerticalItem.Text = "&Vertical";
            FlipVerticalItem.Click += new System.EventHandler(FlipVerticalItem_Click);
            // 
            // ScaleMenu
            // 
            ScaleMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { Scale10Item, Scale25Item, Scale50Item, Scale75Item, Scale150Item, Scale200Item, Scale300Item, ScaleCustomItem });
            ScaleMenu.Text = "&Scale";
            // 
            // Scale10Item
            // 
            Scale10Item.Text = "&10 %";
            Scale10Item.Click += new System.EventHandler(Scale10Item_Click);
            // 
            // Scale25Item
            // 
            Scale25Item.Text = "&25 %";
            Scale25Item.Click += new System.EventHandler(Scale25Item_Click);
            // 
            // Scale50Item
            // 
            Scale50Item.Text = "&50 %";
            Scale50Item.Click += new System.EventHandler(Scale50Item_Click);
            // 
            // Scale75Item
            // 
            Scale75Item.Text = "&75 %";
            Scale75Item.Click += new System.EventHandler(Scale75Item_Click);
            // 
            // Scale150Item
            // 
            Scale150Item.Text = "15&0 %";
            Scale150Item.Click += new System.EventHandler(Scale150Item_Click);
            // 
            // Scale200Item
            // 
            Scale200Item.Text = "200 &%";
            Scale200Item.Click += new System.EventHandler(Scale200Item_Click);
            // 
            // Scale300Item
            // 
            Scale300Item.Text = "&300 %";
            Scale300Item.Click += new System.EventHandler(Scale300Item_Click);
            // 
            // ScaleCustomItem
            // 
            ScaleCustomItem.Text = "&Custom...";
            ScaleCustomItem.Click += new System.EventHandler(ScaleCustomItem_Click);
            // 
            // PictureMenu
            // 
            PictureMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { SetPictureItem, ClearPictureItem });
            PictureMenu.Text = "&Picture";
            // 
            // SetPictureItem
            // 
            SetPictureItem.Text = "&Set Picture...";
            SetPictureItem.Click += new System.EventHandler(SetPictureItem_Click);
            // 
            // ClearPictureItem
            // 
            ClearPictureItem.Text = "&Clear";
            ClearPictureItem.Click += new System.EventHandler(ClearPictureItem_Click);
            // 
            // DeleteSeparator
            // 
            DeleteSeparator.Text = "-";
            // 
            // DeleteMenu
            // 
            DeleteMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { DeleteActiveItem, DeleteAllItem });
            DeleteMenu.Text = "&Delete";
            // 
            // DeleteActiveItem
            // 
            DeleteActiveItem.Text = "&Active";
            DeleteActiveItem.Click += new System.EventHandler(DeleteActiveItem_Click);
            // 
            // DeleteAllItem
            // 
            DeleteAllItem.Text = "A&ll";
            DeleteAllItem.Click += new System.EventHandler(DeleteAllItem_Click);
            // 
            // OutlineThicknessMenu
            // 
            OutlineThicknessMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { ThicknessNoneItem, Thickness1Item, Thickness2Item, Thickness3Item, Thickness4Item, Thickness5Item, Thickness10Item, ThicknessCustomItem });
            OutlineThicknessMenu.Opened += new System.EventHandler(OutlineThicknessMenu_Opened);
            // 
            // ThicknessNoneItem
            // 
            ThicknessNoneItem.Text = "&None";
            ThicknessNoneItem.Click += new System.EventHandler(ThicknessNoneItem_Click);
            // 
            // Thickness1Item
            // 
            Thickness1Item.Text = "&1 pixel";
            Thickness1Item.Click += new System.EventHandler(Thickness1Item_Click);
            // 
            // Thickness2Item
            // 
            Thickness2Item.Text = "&2 pixels";
            Thickness2Item.Click += new System.EventHandler(Thickness2Item_Click);
            // 
            // Thickness3Item
            // 
            Thickness3Item.Text = "&3 pixels";
            Thickness3Item.Click += new System.EventHandler(Thickness3Item_Click);
            // 
            // Thickness4Item
            // 
            Thickness4Item.Text = "&4 pixels";
            Thickness4Item.Click += new System.EventHandler(Thickness4Item_Click);
            // 
            // Thickness5Item
            // 
            Thickness5Item.Text = "&5 pixels";
            Thickness5Item.Click += new System.EventHandler(Thickness5Item_Click);
            // 
            // Thickness10Item
            // 
            Thickness10Item.Text = "1&0 pixels";
            Thickness10Item.Click += new System.EventHandler(Thickness10Item_Click);
            // 
            // ThicknessCustomItem
            // 
            ThicknessCustomItem.Text = "&Custom...";
            ThicknessCustomItem.Click += new System.EventHandler(ThicknessCustomItem_Click);
            // 
            // OutlineStyleMenu
            // 
            OutlineStyleMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { SolidOutlineItem, DashOutlineItem, DotOutlineItem, DashDotOutlineItem, DashDotDotOutlineItem });
            OutlineStyleMenu.Opened += new System.EventHandler(OutlineStyleMenu_Opened);
            // 
            // SolidOutlineItem
            // 
            SolidOutlineItem.Text = "&Solid";
            SolidOutlineItem.Click += new System.EventHandler(SolidOutlineItem_Click);
            // 
            // DashOutlineItem
            // 
            DashOutlineItem.Text = "&Dash";
            DashOutlineItem.Click += new System.EventHandler(DashOutlineItem_Click);
            // 
            // DotOutlineItem
            // 
            DotOutlineItem.Text = "D&ot";
            DotOutlineItem.Click += new System.EventHandler(DotOutlineItem_Click);
            // 
            // DashDotOutlineItem
            // 
            DashDotOutlineItem.Text = "D&ash Dot";
            DashDotOutlineItem.Click += new System.EventHandler(DashDotOutlineItem_Click);
            // 
            // DashDotDotOutlineItem
            // 
            DashDotDotOutlineItem.Text = "Dash Dot Do&t";
            DashDotDotOutlineItem.Click += new System.EventHandler(DashDotDotOutlineItem_Click);
            // 
            // ShadowMenu
            // 
            ShadowMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { ShadowNoneItem, ShadowRightItem, ShadowBottomRightItem, ShadowBottomItem, ShadowBottomLeftItem, ShadowLeftItem, ShadowTopLeftItem, ShadowTopItem, ShadowTopRightItem, ShadowCustomItem });
            ShadowMenu.Opened += new System.EventHandler(ShadowMenu_Opened);
            // 
            // ShadowNoneItem
            // 
            ShadowNoneItem.Text = "&None";
            ShadowNoneItem.Click += new System.EventHandler(ShadowNoneItem_Click);
            // 
            // ShadowRightItem
            // 
            ShadowRightItem.Text = "&Right";
            ShadowRightItem.Click += new System.EventHandler(ShadowRightItem_Click);
            // 
            // ShadowBottomRightItem
            // 
            ShadowBottomRightItem.Text = "B&ottom Right";
            ShadowBottomRightItem.Click += new System.EventHandler(ShadowBottomRightItem_Click);
            // 
            // ShadowBottomItem
            // 
            ShadowBottomItem.Text = "&Bottom";
            ShadowBottomItem.Click += new System.EventHandler(ShadowBottomItem_Click);
            // 
            // ShadowBottomLeftItem
            // 
            ShadowBottomLeftItem.Text = "Botto&m Left";
            ShadowBottomLeftItem.Click += new System.EventHandler(ShadowBottomLeftItem_Click);
            // 
            // ShadowLeftItem
            // 
            ShadowLeftItem.Text = "&Left";
            ShadowLeftItem.Click += new System.EventHandler(ShadowLeftItem_Click);
            // 
            // ShadowTopLeftItem
            // 
            ShadowTopLeftItem.Text = "To&p Left";
            ShadowTopLeftItem.Click += new System.EventHandler(ShadowTopLeftItem_Click);
            // 
            // ShadowTopItem
            // 
            ShadowTopItem.Text = "&Top";
            ShadowTopItem.Click += new System.EventHandler(ShadowTopItem_Click);
            // 
            // ShadowTopRightItem
            // 
            ShadowTopRightItem.Text = "Top R&ight";
            ShadowTopRightItem.Click += new System.EventHandler(ShadowTopRightItem_Click);
            // 
            // ShadowCustomItem
            // 
            ShadowCustomItem.Text = "&Custom...";
            ShadowCustomItem.Click += new System.EventHandler(ShadowCustomItem_Click);
            // 
            // SupplementToolStrip
            // 
            SupplementToolStrip.Anchor = AnchorStyles.Top;
            SupplementToolStrip.AutoSize = true;
            SupplementToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { SupplementSeparator1, LineButton, RectangleButton, EllipseButton, ImageButton, TextButton, SupplementSeparator2, BackColorButton, OutlineColorButton, ForeColorButton, SupplementSeparator3, ThicknessButton, OutlineStyleButton, ShadowButton });
            SupplementToolStrip.Dock = DockStyle.None;
            SupplementToolStrip.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
            SupplementToolStrip.Location = new Point(216, 0);
            SupplementToolStrip.Name = "ToolBar2";
            SupplementToolStrip.ShowItemToolTips = true;
            SupplementToolStrip.Size = new Size(506, 29);
            SupplementToolStrip.TabIndex = 5;
            SupplementToolStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(SupplementToolStrip_ItemClicked);
            SupplementToolStrip.DoubleClick += new System.EventHandler(SupplementToolStrip_DoubleClick);
            SupplementToolStrip.MouseDown += new System.Windows.Forms.MouseEventHandler(SupplementToolStrip_MouseDown);
            SupplementToolStrip.MouseUp += new System.Windows.Forms.MouseEventHandler(SupplementToolStrip_MouseUp);
            SupplementToolStrip.MouseMove += new System.Windows.Forms.MouseEventHandler(SupplementToolStrip_MouseMove);
            // 
            // LineButton
            // 
            LineButton.ImageIndex = 0;
            LineButton.Tag = "Line";
            LineButton.ToolTipText = "Line";
            // 
            // RectangleButton
            // 
            RectangleButton.ImageIndex = 1;
            RectangleButton.Tag = "Rectangle";
            RectangleButton.ToolTipText = "Rectangle";
            // 
            // EllipseButton
            // 
            EllipseButton.ImageIndex = 2;
            EllipseButton.Tag = "Ellipse";
            EllipseButton.ToolTipText = "Ellipse";
            // 
            // ImageButton
            // 
            ImageButton.ImageIndex = 3;
            ImageButton.Tag = "Image";
            ImageButton.ToolTipText = "Image";
            // 
            // TextButton
            // 
            TextButton.ImageIndex = 4;
            TextButton.Tag = "Text";
            TextButton.ToolTipText = "Text";
            // 
            // BackColorButton
            // 
            BackColorButton.ImageIndex = 5;
            BackColorButton.Tag = "BackColor";
            BackColorButton.ToolTipText = "BackColor";
            // 
            // OutlineColorButton
            // 
            OutlineColorButton.ImageIndex = 6;
            OutlineColorButton.Tag = "OutlineColor";
            OutlineColorButton.ToolTipText = "Outline Color";
            // 
            // ForeColorButton
            // 
            ForeColorButton.ImageIndex = 7;
            ForeColorButton.Tag = "ForeColor";
            ForeColorButton.ToolTipText = "ForeColor";
            // 
            // ThicknessButton
            // 
            ThicknessButton.DropDown = OutlineThicknessMenu;
            ThicknessButton.ImageIndex = 8;
            ThicknessButton.Tag = "OutlineThickness";
            ThicknessButton.ToolTipText = "Outline Thickness";
            // 
            // OutlineStyleButton
            // 
            OutlineStyleButton.DropDown = OutlineStyleMenu;
            OutlineStyleButton.ImageIndex = 9;
            OutlineStyleButton.Tag = "OutlineStyle";
            OutlineStyleButton.ToolTipText = "Outline Style";
            // 
            // ShadowButton
            // 
            ShadowButton.DropDown = ShadowMenu;
            ShadowButton.ImageIndex = 10;
            ShadowButton.Tag = "DropShadow";
            ShadowButton.ToolTipText = "Drop Shadow";
            // 
            // MainToolStrip
            // 
            MainToolStrip.AutoSize = true;
            MainToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { DrawButton, MainSeparator1, PropertiesButton });
            MainToolStrip.Dock = DockStyle.None;
            MainToolStrip.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
            MainToolStrip.Name = "ToolBar1";
            MainToolStrip.ShowItemToolTips = true;
            MainToolStrip.Size = new Size(544, 30);
            MainToolStrip.Location = new Point(3, 3);
            MainToolStrip.TabIndex = 4;
            MainToolStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(MainToolStrip_ItemClicked);
            MainToolStrip.DoubleClick += new System.EventHandler(MainToolStrip_DoubleClick);
            MainToolStrip.MouseDown += new System.Windows.Forms.MouseEventHandler(MainToolStrip_MouseDown);
            MainToolStrip.MouseUp += new System.Windows.Forms.MouseEventHandler(MainToolStrip_MouseUp);
            MainToolStrip.MouseMove += new System.Windows.Forms.MouseEventHandler(MainToolStrip_MouseMove);
            // 
            // DrawButton
            // 
            DrawButton.DropDown = ShapeMenu;
            DrawButton.Tag = "Draw";
            DrawButton.Text = "Draw";
            DrawButton.ToolTipText = "Draw";
            // 
            // PropertiesButton
            // 
            PropertiesButton.Tag = "Properties";
            PropertiesButton.Text = "Properties...";
            PropertiesButton.ToolTipText = "Properties";
            // 
            // RotateSeparatorItem
            // 
            RotateSeparatorItem.Text = "-";
            RotateSeparatorItem.Visible = false;
            // 
            // RotateHorizontalItem
            // 
            RotateHorizontalItem.Text = "&Horizontal";
            RotateHorizontalItem.Visible = false;
            RotateHorizontalItem.Click += new System.EventHandler(RotateHorizontalItem_Click);
            // 
            // RotateVerticalItem
            // 
            RotateVerticalItem.Text = "&Vertical";
            RotateVerticalItem.Visible = false;
            RotateVerticalItem.Click += new System.EventHandler(RotateVerticalItem_Click);
            // 
            // Rotate1Item
            // 
            Rotate1Item.Text = "&1 degree";
            Rotate1Item.Click += new System.EventHandler(Rotate1Item_Click);
            // 
            // toolbarPanel
            // 
            toolbarPanel.Name = "DrawingToolbarPanel";
            toolbarPanel.AutoSize = true;
            toolbarPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            toolbarPanel.SizeChanged += new System.EventHandler(ToolbarPanel_SizeChanged);
            toolbarPanel.TabIndex = 4;
            // 
            // DrawingToolbar
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(toolbarPanel);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DrawingToolbar";
            StartPosition = FormStartPosition.Manual;
            Text = "DrawingToolbar";
            Load += new System.EventHandler(DrawingToolbar_Load);
            Activated += new System.EventHandler(DrawingToolbar_Activated);
            KeyDown += new System.Windows.Forms.KeyEventHandler(DrawingToolbar_KeyDown);
            ResumeLayout(false);
            toolbarPanel.ResumeLayout(false);
            PerformLayout();

        }

        #endregion

        /// <summary>
        /// Overridden to support DPI scaling.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // The base method scales the child controls first. The image list is then swapped for
            // one that matches the new factor.
            base.ScaleControl(factor, specified);
            this.SetToolbarScaling(factor.Width);
        }

        /// <summary>
        /// Builds the image manager once, with a 16x16 base size and 32-bit color, then assigns the
        /// list that fits the given factor. Calls after the first only do that assignment.
        /// </summary>
        private void SetToolbarScaling(float baseScalingFactor)
        {
            if (m_imageListManager == null)
            {
                m_imageListManager = new MultiScalingImageListResourcesManager(new Size(16, 16),
                    ColorDepth.Depth32Bit, false);
                // Loads images 0 through ImageCount - 1 in order, so an image's position in the
                // list is its button ImageIndex.
                for (int i = 0; i < ImageCount; i++)
                {
                    m_imageListManager.AddImage(typeof(DrawingToolbar).Assembly,
                        RESOURCE_IMAGE_BASE_PATH + i.ToString() + IMAGE_EXTENSION);
                }
            }
            // Only the supplement strip uses images. MainToolStrip's Draw and Properties buttons
            // show text.
            SupplementToolStrip.ImageList = m_imageListManager.GetImageList(baseScalingFactor);
        }

        /// <summary>
        /// Repeats the icon borrowing at load time, because the form that is active then may differ
        /// from the one active during construction.
        /// </summary>
        private void DrawingToolbar_Load(object sender, System.EventArgs e)
        {
            if (Form.ActiveForm != null)
            {
                this.Icon = Form.ActiveForm.Icon;
            }
        }

        /// <summary>
        /// Lets callers place the panel and its two strips inside another form. PickBackColor and
        /// the other color pickers then add up the parent offsets.
        /// </summary>
        public virtual System.Windows.Forms.Control ToolbarPanel
        {
            get { return toolbarPanel; }
        }

        public virtual System.Windows.Forms.Control ToolbarMain
        {
            get { return MainToolStrip; }
        }

        public virtual System.Windows.Forms.Control ToolbarSupplement
        {
            get { return SupplementToolStrip; }
        }

        #region Toolbar Events

        /// <summary>
        /// Raises the form's own DoubleClick event, so handlers on the toolbar also see
        /// double-clicks that land on the strip covering the form.
        /// </summary>
        private void MainToolStrip_DoubleClick(System.Object sender, System.EventArgs e)
        {
            this.OnDoubleClick(e);
        }


        /// <summary>
        /// Passes the arguments on unchanged, so the mouse coordinates stay relative to the strip,
        /// not to the form.
        /// </summary>
        private void MainToolStrip_MouseDown(System.Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.OnMouseDown(e);
        }

        private void MainToolStrip_MouseUp(System.Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.OnMouseUp(e);
        }

        private void MainToolStrip_MouseMove(System.Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.OnMouseMove(e);
        }

        /// <summary>
        /// The supplement strip forwards its double-click to the form the same way the main strip
        /// does.
        /// </summary>
        private void SupplementToolStrip_DoubleClick(System.Object sender, System.EventArgs e)
        {
            this.OnDoubleClick(e);
        }


        /// <summary>
        /// Coordinates here are relative to the supplement strip, which sits to the right of the
        /// main strip inside the panel.
        /// </summary>
        private void SupplementToolStrip_MouseDown(System.Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.OnMouseDown(e);
        }

        private void SupplementToolStrip_MouseUp(System.Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.OnMouseUp(e);
        }

        private void SupplementToolStrip_MouseMove(System.Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.OnMouseMove(e);
        }

        /// <summary>
        /// KeyPreview is set in InitializeComponent, so the form sees Delete before any focused
        /// strip does. The key acts only when a non-note object is active.
        /// </summary>
        private void DrawingToolbar_KeyDown(System.Object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && HasActiveShape())
            {
                // Uses ResourceStrings2 directly, with the title and prompt keys of the owner's
                // delete confirmation, and asks before removing anything.
                if (MessageBox.Show(global::SpreadResources.ResourceStrings2.GetString("RalraNo.ConfirmDeleteActiveShape"), global::SpreadResources.ResourceStrings2.GetString("RalraNo.ConfirmDeleteShape"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // Unlike DeleteActiveItem_Click, this path ignores the returned index, so no
                    // neighboring shape gets selected after the delete.
                    RemoveShapes(0);
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// If set to true, the toolbar will attempt to ensure that the owning control stays focused.
        /// </summary>
        public virtual bool OwnsFocus
        {
            // When false, most commands call Focus on the owner after they act, and RefreshControl
            // does the same when the owner is not already focused.
            get { return ownsFocus; }
            set { ownsFocus = value; }
        }

        public virtual System.Windows.Forms.Control OwningControl
        {
            get { return owningControl; }
            // Applies the same IWindowlessChildSupport rule as the constructor. It does not add or
            // remove the annotation-mode subscriptions, which only the constructor and Dispose
            // handle.
            set
            {
                if (value is IWindowlessChildSupport)
                {
                    this.owningControl = value;
                }
                else
                {
                    this.owningControl = null;
                }
            }
        }

        public virtual PSContainer ShapeContainer
        {
            get { return this.shapeContainer;  }
            // Replaces the container without touching the Changed subscription, which stays on the
            // container the constructor received.
            set { this.shapeContainer = value; }
        }

        /// <summary>
        /// EditorBrowsable(Never) hides this property from code-completion lists. The value is only
        /// stored and returned.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public virtual int ContainerXOffset
        {
            get { return containerXOffset; }
            set { containerXOffset = value; }
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public virtual int ContainerYOffset
        {
            get { return containerYOffset; }
            set { containerYOffset = value; }
        }

        /// <summary>
        /// Returns a top-left point that centers a box of the given width and height in the first
        /// viewport, measured from the top-left visible cell of a copy of the workbook at zoom 1.
        /// </summary>
        public Point GetChartLocationOffset(int width, int height)
        {
            int x;
            int y;
            int top;
            int left;

            Point point = Point.Empty;
            FarPoint.Win.Spread.DrawingSpace.Internal.CellNote note = null;

            // This expects the owner to be an RalraNo; any failure inside the try falls back to a
            // fixed point.
            RalraNo spread = this.owningControl as RalraNo;

            top = spread.ActiveSheet.ActiveRowIndex;
            left = spread.ActiveSheet.ActiveColumnIndex;

            try
            {
                // Reads the viewport layout and the size of viewport 0 from the real control,
                // before the copy changes zoom or freezing.
                SpreadViewportInfo viewportInfo = spread.GetRootWorkbook().GetViewportInfo(spread.ActiveSheet);

                int viewportWidth = spread.GetRootWorkbook().GetViewportWidth(0, true);
                int viewportHeight = spread.GetRootWorkbook().GetViewportHeight(0, true);

                // Builds a second RalraNo with the same legacy behaviors and features. The
                // workbook is copied into it through a MemoryStream, so the zoom and freeze
                // changes below affect only the copy.
                RalraNo tempSpread = new RalraNo(spread.LegacyBehaviors);
                tempSpread.Features.RestoreState(spread.Features.SaveState());

                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                spread.Save(ms, false);

                // The stream is rewound to position 0, because Save leaves it at the end and Open
                // reads from the current position.
                ms.Seek(0, System.IO.SeekOrigin.Begin);
                tempSpread.Open(ms, false);

                // With trailing frozen rows or columns the copy is also unfrozen before the note
                // is measured. Otherwise only its zoom is reset. Both branches then anchor a note
                // at viewport 0's top row and left column.
                if (spread.ActiveSheet.FrozenTrailingRowCount > 0 || spread.ActiveSheet.FrozenTrailingColumnCount > 0)
                {
                    tempSpread.ZoomFactor = 1.0f;

                    tempSpread.ActiveSheet.FrozenRowCount = 0;
                    tempSpread.ActiveSheet.FrozenColumnCount = 0;
                    tempSpread.ActiveSheet.FrozenTrailingRowCount = 0;
                    tempSpread.ActiveSheet.FrozenTrailingColumnCount = 0;

                    // The CellNote is built against the copy's sheet, so its AnchorPoint reflects
                    // the unfrozen layout at zoom 1.
                    note = new FarPoint.Win.Spread.DrawingSpace.Internal.CellNote(tempSpread.ActiveSheet, viewportInfo.TopRow[0], viewportInfo.LeftColumn[0]);
                }
                else
                {
                    tempSpread.ZoomFactor = 1.0f;
                    note = new FarPoint.Win.Spread.DrawingSpace.Internal.CellNote(tempSpread.ActiveSheet, viewportInfo.TopRow[0], viewportInfo.LeftColumn[0]);
                }

                // Works in integer arithmetic until the division by ScaleDimensionX. For anchor
                // (100, 50), viewport 800x600, scale 1 and a 200x100 box: x = 100 - 60 + 400 - 100
                // = 340 and y = 50 + 300 - 50 = 300.
                x = note.AnchorPoint.X - 60 + (int)(viewportWidth / 2 / spread.ActiveSheet.ScaleDimensionX) - width / 2;
                y = note.AnchorPoint.Y + (int)(viewportHeight / 2 / spread.ActiveSheet.ScaleDimensionX) - height / 2;

                // Clamps each coordinate to at least 8. A computed x of -20 therefore becomes 8.
                point = new Point(x > 8 ? x : 8, y > 8 ? y : 8);
            }
            catch (Exception)
            {
                // Any failure in the copy or measuring steps gives the fixed point (15, 15).
                point = new Point(IMAGE_BASE_SIZE, IMAGE_BASE_SIZE);
            }
            return point;
        }

        #endregion

        #region Private Utils

        /// <summary>
        /// Returns the horizontal distance between the last scrollable column and the next column,
        /// minus that next column's width. GetDefaultChartLocation adds it when trailing columns
        /// are frozen.
        /// </summary>
        private static float CalculateShapeWidthByWidthMinusLastCell(RalraNo spread)
        {
            float result;
            int row = 0;
            int column = 0;
            int x;
            int y;

            FarPoint.Win.Spread.DrawingSpace.Internal.CellNote noteA = null;
            FarPoint.Win.Spread.DrawingSpace.Internal.CellNote noteB = null;

            // Picks the bottom row and the last column before the trailing frozen columns.
            row = spread.ActiveSheet.RowCount - 1;
            column = spread.ActiveSheet.ColumnCount - spread.ActiveSheet.FrozenTrailingColumnCount - 1;

            try
            {
                // When a note object already exists for the cell, x is its original left edge
                // minus the gap between its rectangle and its anchor.
                noteA = spread.ActiveSheet.NotesContainer.FindNoteAt(row, column);
                if (noteA != null)
                {
                    int offsetX = noteA.Rectangle.X - noteA.AnchorPoint.X;
                    x = noteA.OriginalRectangle.X - offsetX;
                }
                else if (!string.IsNullOrEmpty(spread.ActiveSheet.Cells[row, column].Note))
                {
                    // A cell that has note text but no note object is switched to StickyNote for a
                    // moment so the container creates one. Its previous style is put back right
                    // after the read.
                    NoteStyle previousStyle = spread.ActiveSheet.Cells[row, column].NoteStyle;
                    spread.ActiveSheet.Cells[row, column].NoteStyle = NoteStyle.StickyNote;
                    noteA = spread.ActiveSheet.NotesContainer.FindNoteAt(row, column);
                    x = noteA.Left;
                    spread.ActiveSheet.Cells[row, column].NoteStyle = previousStyle;
                }
                else
                {
                    // A cell with no note gets a temporary "Test" note in StickyNote style just to
                    // be measured. The note is then removed and the old style restored, so the
                    // cell ends as it started.
                    NoteStyle previousStyle = spread.ActiveSheet.Cells[row, column].NoteStyle;
                    spread.ActiveSheet.Cells[row, column].NoteStyle = NoteStyle.StickyNote;
                    spread.ActiveSheet.SetNote(row, column, "Test");
                    noteA = spread.ActiveSheet.NotesContainer.FindNoteAt(row, column);
                    x = noteA.Left;
                    spread.ActiveSheet.SetNote(row, column, null);
                    spread.ActiveSheet.Cells[row, column].NoteStyle = previousStyle;
                }

                // Repeats the same three-way lookup for the next column to the right, which is the
                // first trailing frozen column.
                noteB = spread.ActiveSheet.NotesContainer.FindNoteAt(row, column + 1);
                if (noteB != null)
                {
                    int offsetX = noteB.Rectangle.X - noteB.AnchorPoint.X;
                    y = noteA.OriginalRectangle.X - offsetX;
                }
                else if (!string.IsNullOrEmpty(spread.ActiveSheet.Cells[row, column + 1].Note))
                {
                    NoteStyle previousStyle = spread.ActiveSheet.Cells[row, column + 1].NoteStyle;
                    spread.ActiveSheet.Cells[row, column + 1].NoteStyle = NoteStyle.StickyNote;
                    noteB = spread.ActiveSheet.NotesContainer.FindNoteAt(row, column + 1);
                    y = noteB.Left;
                    spread.ActiveSheet.Cells[row, column + 1].NoteStyle = previousStyle;
                }
                else
                {
                    NoteStyle previousStyle = spread.ActiveSheet.Cells[row, column + 1].NoteStyle;
                    spread.ActiveSheet.Cells[row, column + 1].NoteStyle = NoteStyle.StickyNote;
                    spread.ActiveSheet.SetNote(row, column + 1, "Test");
                    noteB = spread.ActiveSheet.NotesContainer.FindNoteAt(row, column + 1);
                    y = noteB.Left;
                    spread.ActiveSheet.SetNote(row, column + 1, null);
                    spread.ActiveSheet.Cells[row, column + 1].NoteStyle = previousStyle;
                }

                // Example: x = 500, y = 650, scale 1 and a next-column width of 80 give (650 -
                // 500) / 1 - 80 = 70.
                result = ((y - x) / spread.ActiveSheet.ScaleDimensionX) - spread.ActiveSheet.Cells[row, column + 1].Column.Width;
                // When the next column is the sheet's last column, 60 is added, so the 70 above
                // becomes 130.
                if (column + 1 == spread.ActiveSheet.ColumnCount - 1)
                {
                    result = result + 60;
                }
            }
            catch (Exception)
            {
                // Any exception during the measurement gives 0, and the caller then adds no
                // horizontal shift.
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// The vertical counterpart of the width method. It measures the last scrollable row and
        /// the row below it in the last column, and subtracts a 10-pixel margin where it forces a
        /// note.
        /// </summary>
        private static float CalculateShapeHeightByHeightMinusLastCell(RalraNo spread)
        {
            float result;
            int row = 0;
            int column = 0;
            int x;
            int y;

            FarPoint.Win.Spread.DrawingSpace.Internal.CellNote noteA = null;
            FarPoint.Win.Spread.DrawingSpace.Internal.CellNote noteB = null;

            // Picks the last row before the trailing frozen rows, together with the sheet's last
            // column.
            row = spread.ActiveSheet.RowCount - spread.ActiveSheet.FrozenTrailingRowCount - 1;
            column = spread.ActiveSheet.ColumnCount - 1;

            try
            {
                noteA = spread.ActiveSheet.NotesContainer.FindNoteAt(row, column);
                if (noteA != null)
                {
                    int offsetY = noteA.Rectangle.Y - noteA.AnchorPoint.Y;
                    x = noteA.OriginalRectangle.Y - offsetY;
                }
                else if (!string.IsNullOrEmpty(spread.ActiveSheet.Cells[row, column].Note))
                {
                    NoteStyle previousStyle = spread.ActiveSheet.Cells[row, column].NoteStyle;
                    spread.ActiveSheet.Cells[row, column].NoteStyle = NoteStyle.StickyNote;
                    noteA = spread.ActiveSheet.NotesContainer.FindNoteAt(row, column);
                    x = noteA.OriginalRectangle.Y - 10;
                    spread.ActiveSheet.Cells[row, column].NoteStyle = previousStyle;
                }
                else
                {
                    NoteStyle previousStyle = spread.ActiveSheet.Cells[row, column].NoteStyle;
                    spread.ActiveSheet.Cells[row, column].NoteStyle = NoteStyle.StickyNote;
                    spread.ActiveSheet.SetNote(row, column, "Test");
                    noteA = spread.ActiveSheet.NotesContainer.FindNoteAt(row, column);
                    x = noteA.OriginalRectangle.Y - 10;
                    spread.ActiveSheet.SetNote(row, column, null);
                    spread.ActiveSheet.Cells[row, column].NoteStyle = previousStyle;
                }

                noteB = spread.ActiveSheet.NotesContainer.FindNoteAt(row + 1, column);
                if (noteB != null)
                {
                    int offsetY = noteB.Rectangle.Y - noteB.AnchorPoint.Y;
                    y = noteA.OriginalRectangle.Y - offsetY;
                }
                else if (!string.IsNullOrEmpty(spread.ActiveSheet.Cells[row + 1, column].Note))
                {
                    NoteStyle previousStyle = spread.ActiveSheet.Cells[row + 1, column].NoteStyle;
                    spread.ActiveSheet.Cells[row + 1, column].NoteStyle = NoteStyle.StickyNote;
                    noteB = spread.ActiveSheet.NotesContainer.FindNoteAt(row + 1, column);
                    y = noteB.Left;
                    spread.ActiveSheet.Cells[row + 1, column].NoteStyle = previousStyle;
                }
                else
                {
                    NoteStyle previousStyle = spread.ActiveSheet.Cells[row + 1, column].NoteStyle;
                    spread.ActiveSheet.Cells[row + 1, column].NoteStyle = NoteStyle.StickyNote;
                    spread.ActiveSheet.SetNote(row + 1, column, "Test");
                    noteB = spread.ActiveSheet.NotesContainer.FindNoteAt(row + 1, column);
                    y = noteB.OriginalRectangle.Y - 10;
                    spread.ActiveSheet.SetNote(row + 1, column, null);
                    spread.ActiveSheet.Cells[row + 1, column].NoteStyle = previousStyle;
                }

                // Example: x = 400, y = 430, scale 1 and a row height of 20 give (430 - 400) / 1 -
                // 20 = 10.
                result = ((y - x) / spread.ActiveSheet.ScaleDimensionX) - spread.ActiveSheet.Cells[row, column].Row.Height;
            }
            catch (Exception)
            {
                // Any failure gives 0, and the caller then adds no vertical shift.
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Uses the toolbar's own owner. The static overload below does the actual work, so the
        /// static API can reach it too.
        /// </summary>
        private Point GetDefaultChartLocation()
        {
            return GetDefaultChartLocation(this.owningControl);
        }

        /// <summary>
        /// Chooses where a new shape appears. Near the active cell it takes one of three branches
        /// (panes frozen at zoom 1, panes frozen at another zoom, no freezing), and when there is
        /// no active cell it uses the center of the first viewport.
        /// </summary>
        private static Point GetDefaultChartLocation(System.Windows.Forms.Control control)
        {
            double x;
            double y;
            int top;
            int left;

            Point point = Point.Empty;
            FarPoint.Win.Spread.DrawingSpace.Internal.CellNote note = null;

            // Callers pass an RalraNo. The two reads just below come before the try, so they are
            // not covered by the (15, 15) fallback.
            RalraNo spread = control as RalraNo;

            top = spread.ActiveSheet.ActiveRowIndex;
            left = spread.ActiveSheet.ActiveColumnIndex;

            try
            {
                // Both indexes have to be 0 or more. Otherwise the sheet has no active cell and
                // the viewport-center branch runs.
                if (top >= 0 && left >= 0)
                {
                    // Any frozen leading or trailing rows or columns choose the frozen-pane path.
                    if (spread.ActiveSheet.FrozenRowCount > 0 || spread.ActiveSheet.FrozenColumnCount > 0 || spread.ActiveSheet.FrozenTrailingRowCount > 0 || spread.ActiveSheet.FrozenTrailingColumnCount > 0)
                    {
                        float fAX = 0, fAY = 0;

                        // The trailing corrections are computed only for the dimensions that
                        // actually have trailing frozen panes. Otherwise they stay 0.
                        if (spread.ActiveSheet.FrozenTrailingColumnCount > 0)
                        {
                            fAX = CalculateShapeWidthByWidthMinusLastCell(spread);
                        }
                        if (spread.ActiveSheet.FrozenTrailingRowCount > 0)
                        {
                            fAY = CalculateShapeHeightByHeightMinusLastCell(spread);
                        }

                        // At a scale of exactly 1 the live sheet is measured directly, with no
                        // copy of the workbook.
                        if (spread.ActiveSheet.ScaleDimensionX == 1)
                        {
                            // Uses the active cell's existing note object when there is one.
                            note = spread.ActiveSheet.NotesContainer.FindNoteAt(spread.ActiveSheet.ActiveRowIndex, spread.ActiveSheet.ActiveColumnIndex);
                            if (note != null)
                            {
                                int offsetX = note.Rectangle.X - note.AnchorPoint.X;
                                int offsetY = note.Rectangle.Y - note.AnchorPoint.Y;

                                // Example: OriginalRectangle.X = 300, column width 80, offset 10
                                // and fAX 0 give 300 - 80 - 10 = 210.
                                x = note.OriginalRectangle.X - (int)spread.ActiveSheet.ActiveCell.Column.Width - offsetX + (int)fAX;
                                y = note.OriginalRectangle.Y - offsetY + (int)fAY;
                            }
                            else
                            {
                                // An empty note text means a temporary sticky note has to be
                                // created before anything can be measured.
                                if (string.IsNullOrEmpty(spread.ActiveSheet.Cells[spread.ActiveSheet.ActiveRowIndex, spread.ActiveSheet.ActiveColumnIndex].Note))
                                {
                                    NoteStyle previousStyle = spread.ActiveSheet.Cells[spread.ActiveSheet.ActiveRowIndex, spread.ActiveSheet.ActiveColumnIndex].NoteStyle;
                                    spread.ActiveSheet.Cells[spread.ActiveSheet.ActiveRowIndex, spread.ActiveSheet.ActiveColumnIndex].NoteStyle = NoteStyle.StickyNote;
                                    note = spread.ActiveSheet.NotesContainer.FindNoteAt(spread.ActiveSheet.ActiveRowIndex, spread.ActiveSheet.ActiveColumnIndex);
                                    // If the sheet still yields no note object, the origin of
                                    // viewport (0, 0) is used instead.
                                    if (note == null)
                                    {
                                        Rectangle viewportRectangle = spread.GetViewportRectangle(0, 0);
                                        x = viewportRectangle.X;
                                        y = viewportRectangle.Y;
                                    }
                                    else
                                    {
                                        // The 10 * scale term is the same fixed margin the height
                                        // helper uses. At scale 1 with OriginalRectangle.X = 300
                                        // and a column width of 80, x = 300 - 80 - 10 = 210.
                                        x = (int)(note.OriginalRectangle.X / spread.ActiveSheet.ScaleDimensionX) - (int)spread.ActiveSheet.ActiveCell.Column.Width - (int)(10 * spread.ActiveSheet.ScaleDimensionX) + (int)fAX;
                                        y = (int)(note.OriginalRectangle.Y / spread.ActiveSheet.ScaleDimensionX) - (int)(10 * spread.ActiveSheet.ScaleDimensionX) + (int)fAY;
                                    }
                                    // The note was empty before, so clearing it and restoring the
                                    // style leaves the cell as it was.
                                    spread.ActiveSheet.SetNote(spread.ActiveSheet.ActiveRowIndex, spread.ActiveSheet.ActiveColumnIndex, null);
                                    spread.ActiveSheet.Cells[spread.ActiveSheet.ActiveRowIndex, spread.ActiveSheet.ActiveColumnIndex].NoteStyle = previousStyle;
                                }
                                else
                                {
                                    // The cell already has note text. Only its style is switched
                                    // and then restored, and the text is left as it is.
                                    NoteStyle previousStyle = spread.ActiveSheet.Cells[spread.ActiveSheet.ActiveRowIndex, spread.ActiveSheet.ActiveColumnIndex].NoteStyle;
                                    spread.ActiveSheet.Cells[spread.ActiveSheet.ActiveRowIndex, spread.ActiveSheet.ActiveColumnIndex].NoteStyle = NoteStyle.StickyNote;
                                    note = spread.ActiveSheet.NotesContainer.FindNoteAt(spread.ActiveSheet.ActiveRowIndex, spread.ActiveSheet.ActiveColumnIndex);
                                    x = (int)(note.OriginalRectangle.X / spread.ActiveSheet.ScaleDimensionX) - (int)spread.ActiveSheet.ActiveCell.Column.Width - (int)(10 * spread.ActiveSheet.ScaleDimensionX) + (int)fAX;
                                    y = (int)(note.OriginalRectangle.Y / spread.ActiveSheet.ScaleDimensionX) - (int)(10 * spread.ActiveSheet.ScaleDimensionX) + (int)fAY;
                                    spread.ActiveSheet.Cells[spread.ActiveSheet.ActiveRowIndex, spread.ActiveSheet.ActiveColumnIndex].NoteStyle = previousStyle;
                                }

                                // In the last column, x moves 60 pixels further right.
                                if (left == spread.ActiveSheet.ColumnCount - 1)
                                {
                                    x = x + 60;
                                }
                            }
                        }
                        else
                        {
                            // At any other scale a fresh RalraNo gets a copy of the workbook and
                            // is unfrozen, so the cell can be measured without panes.
                            RalraNo testSpread = new RalraNo();
                            {
                                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                                spread.Save(ms, false);
                                ms.Seek(0, System.IO.SeekOrigin.Begin);
                                testSpread.Open(ms);
                                testSpread.ActiveSheet.FrozenRowCount = 0;
                                testSpread.ActiveSheet.FrozenColumnCount = 0;
                                testSpread.ActiveSheet.FrozenTrailingRowCount = 0;
                                testSpread.ActiveSheet.FrozenTrailingColumnCount = 0;
                                note = testSpread.ActiveSheet.NotesContainer.FindNoteAt(testSpread.ActiveSheet.ActiveRowIndex, testSpread.ActiveSheet.ActiveColumnIndex);

                                note = new FarPoint.Win.Spread.DrawingSpace.Internal.CellNote(testSpread.ActiveSheet,
                                    testSpread.ActiveSheet.ActiveRowIndex, testSpread.ActiveSheet.ActiveColumnIndex);

                                // Divides by the copy's scale to return to unscaled coordinates,
                                // then subtracts the active column's width.
                                x = (int)(note.OriginalRectangle.X / testSpread.ActiveSheet.ScaleDimensionX - (int)testSpread.ActiveSheet.ActiveCell.Column.Width);
                                y = (int)(note.OriginalRectangle.Y / testSpread.ActiveSheet.ScaleDimensionX);

                                // fAX is added only when the active column lies inside the
                                // trailing frozen columns of the real sheet.
                                if (spread.ActiveSheet.ActiveColumnIndex >= (spread.ActiveSheet.ColumnCount - spread.ActiveSheet.FrozenTrailingColumnCount))
                                {
                                    x = x + (int)fAX;
                                }
                                // fAY is added only when the active row lies inside the trailing
                                // frozen rows.
                                if (spread.ActiveSheet.ActiveRowIndex >= (spread.ActiveSheet.RowCount - spread.ActiveSheet.FrozenTrailingRowCount))
                                {
                                    y = y + (int)fAY;
                                }
                            }
                        }
                    }
                    else
                    {
                        // With no frozen panes the workbook is copied and the copy's zoom is set
                        // to 1, so the measured rectangle is unscaled.
                        RalraNo testSpread = new RalraNo();
                        System.IO.MemoryStream ms = new System.IO.MemoryStream();
                        spread.Save(ms, false);
                        ms.Seek(0, System.IO.SeekOrigin.Begin);
                        testSpread.Open(ms);
                        testSpread.ZoomFactor = 1.0f;

                        // The note uses the real sheet's active indexes against the copy's sheet,
                        // whose layout matches because it was just loaded from the same save.
                        note = new FarPoint.Win.Spread.DrawingSpace.Internal.CellNote(testSpread.ActiveSheet, spread.ActiveSheet.ActiveRowIndex, spread.ActiveSheet.ActiveColumnIndex);

                        x = note.OriginalRectangle.X - (int)spread.ActiveSheet.ActiveCell.Column.Width;
                        y = note.OriginalRectangle.Y;
                    }

                    point = new Point((int)x, (int)y);
                }
                else
                {
                    // Without an active cell the shape is centered near the first viewport,
                    // starting from its top-left visible cell.
                    SpreadViewportInfo viewportInfo = spread.GetRootWorkbook().GetViewportInfo(spread.ActiveSheet);

                    int viewportWidth = spread.GetRootWorkbook().GetViewportWidth(0, true);
                    int viewportHeight = spread.GetRootWorkbook().GetViewportHeight(0, true);

                    // A sheet with zero rows is given one row for a moment so a CellNote can be
                    // built, then set back to 0.
                    if (spread.ActiveSheet.RowCount == 0)
                    {
                        spread.ActiveSheet.RowCount = 1;
                        note = new FarPoint.Win.Spread.DrawingSpace.Internal.CellNote(spread.ActiveSheet, viewportInfo.TopRow[0], viewportInfo.LeftColumn[0]);
                        // Example: anchor (0, 0) and a 800x600 viewport give (0 + 400 - 160, 0 +
                        // 300 - 50) = (240, 250).
                        point = new Point(note.AnchorPoint.X + viewportWidth / 2 - 160, note.AnchorPoint.Y + viewportHeight / 2 - 50);
                        spread.ActiveSheet.RowCount = 0;
                    }
                    else if (spread.ActiveSheet.ColumnCount == 0)
                    {
                        // The zero-column case works the same way, using ColumnCount.
                        spread.ActiveSheet.ColumnCount = 1;
                        note = new FarPoint.Win.Spread.DrawingSpace.Internal.CellNote(spread.ActiveSheet, viewportInfo.TopRow[0], viewportInfo.LeftColumn[0]);
                        point = new Point(note.AnchorPoint.X + viewportWidth / 2 - 100, note.AnchorPoint.Y + viewportHeight / 2 - 50);
                        spread.ActiveSheet.ColumnCount = 0;
                    }
                    else
                    {
                        note = new FarPoint.Win.Spread.DrawingSpace.Internal.CellNote(spread.ActiveSheet, viewportInfo.TopRow[0], viewportInfo.LeftColumn[0]);
                        // Same example: anchor (0, 0) and a 800x600 viewport give (300, 250),
                        // because this branch subtracts 100 where the zero-row branch subtracts
                        // 160.
                        point = new Point(note.AnchorPoint.X + viewportWidth / 2 - 100, note.AnchorPoint.Y + viewportHeight / 2 - 50);
                    }
                }
            }
            catch (Exception)
            {
                // Any failure in the branches above places the shape at (15, 15).
                point = new Point(15, 15);
            }

            return point;
        }

        private void NormalLineItem_Click(object sender, System.EventArgs e)
        {
            // Cap style 0 means no arrowheads. CreateLine turns 1 into a start arrow and 2 into an
            // end arrow.
            AddLine(0);
        }

        private void StartArrowItem_Click(object sender, System.EventArgs e)
        {
            AddLine(1);
        }

        private void EndArrowItem_Click(object sender, System.EventArgs e)
        {
            AddLine(2);
        }

        private void DefaultRectangleItem_Click(object sender, System.EventArgs e)
        {
            AddRectangle();
        }

        private void RoundedRectangleItem_Click(object sender, System.EventArgs e)
        {
            AddRoundedRectangle();
        }

        private void EllipseItem_Click(object sender, System.EventArgs e)
        {
            AddEllipse();
        }

        private void StarMenu_Click(object sender, System.EventArgs e)
        {
        }

        private void FivePointStarItem_Click(object sender, System.EventArgs e)
        {
            AddFivePointStar();
        }

        private void BurstItem_Click(object sender, System.EventArgs e)
        {
            AddBurst();
        }

        private void TriangleItem_Click(object sender, System.EventArgs e)
        {
            AddTriangle();
        }

        private void PolygonItem_Click(object sender, System.EventArgs e)
        {
            AddPolygon();
        }

        private void DiamondItem_Click(object sender, System.EventArgs e)
        {
            AddDiamond();
        }

        private void TextItem_Click(object sender, System.EventArgs e)
        {
            AddText();
        }

        private void StraightArrowItem_Click(object sender, System.EventArgs e)
        {
            AddArrow(ArrowKind.Straight);
        }

        private void CurvedArrowItem_Click(object sender, System.EventArgs e)
        {
            AddArrow(ArrowKind.Curved);
        }

        private void ArcItem_Click(object sender, System.EventArgs e)
        {
            AddArc();
        }

        private void CrescentItem_Click(object sender, System.EventArgs e)
        {
            AddCrescent();
        }

        private void HeartItem_Click(object sender, System.EventArgs e)
        {
            AddHeart();
        }

        private void BannerItem_Click(object sender, System.EventArgs e)
        {
            AddBanner();
        }

        private void DonutItem_Click(object sender, System.EventArgs e)
        {
            AddDonut();
        }

        private void UniversalNoItem_Click(object sender, System.EventArgs e)
        {
            AddUniversalNo();
        }

        private void LightningBoltItem_Click(object sender, System.EventArgs e)
        {
            AddLightningBolt();
        }

        private void EditorCalloutItem_Click(object sender, System.EventArgs e)
        {
            AddEditorCallout();
        }

        /// <summary>
        /// The square balloon is added through the same path as the other balloon kinds. Only the
        /// kind differs.
        /// </summary>
        private void SquareBalloonItem_Click(object sender, System.EventArgs e)
        {
            AddBalloon((BalloonKind.Square), true);
        }

        private void BentArrowItem_Click(object sender, System.EventArgs e)
        {
            AddArrow(ArrowKind.Bent);
        }

        private void CalloutArrowItem_Click(object sender, System.EventArgs e)
        {
            AddArrow(ArrowKind.Callout);
        }

        private void TwoWayArrowItem_Click(object sender, System.EventArgs e)
        {
            AddArrow(ArrowKind.TwoWay);
        }

        private void ThreeWayArrowItem_Click(object sender, System.EventArgs e)
        {
            AddArrow(ArrowKind.ThreeWay);
        }

        private void FourWayArrowItem_Click(object sender, System.EventArgs e)
        {
            AddArrow(ArrowKind.FourWay);
        }

        /// <summary>
        /// Passes OwnsFocus so ApplyBackColor can put focus back on the owner when the toolbar does
        /// not keep it.
        /// </summary>
        private void SetBackColor(System.Drawing.Color color)
        {
            ApplyBackColor(this.owningControl, color, this.OwnsFocus);
        }

        /// <summary>
        /// Opens a ColorPicker under the back-color button, starting from the shape's current
        /// BackColor, and applies the color read from the picker after ShowDropDown returns.
        /// </summary>
        private void PickBackColor()
        {
            if (!HasActiveShape())
            {
                return;
            }

            // The cast assumes every active windowless object that passes HasActiveShape is a
            // PSObject.
            PSObject shape = (PSObject)((IWindowlessChildSupport)this.owningControl).ActiveWindowlessObject;

            if (shape is PSShape)
            {
                Control toolStrip = SupplementToolStrip;
                // Starts just below the strip. A strip at (216, 0) with height 29 gives (216, 29).
                Point location = new Point(toolStrip.Left, (toolStrip.Top + toolStrip.Height));
                Form parentForm;
                if ((parentForm = toolStrip.FindForm()) != null) // -> has parent form
                {
                    ColorPicker cPicker = new ColorPicker(shape.BackColor);
                    cPicker.Parent = parentForm;
                    // When the strips are hosted in another form through ToolbarPanel, the left
                    // and top of every ancestor up to that form are added, so the point is in the
                    // form's coordinates.
                    if (!(parentForm is DrawingToolbar)) // need to account for offset in DockContainer
                    {
                        for (Control parentControl = toolStrip.Parent; parentControl != null && parentControl != parentForm; parentControl = parentControl.Parent)
                        {
                            location.Offset(parentControl.Left, parentControl.Top);
                        }
                        // In the hosted case the point is also moved right by the picker's own
                        // width.
                        location.Offset(cPicker.Width, 0);
                    }
                    parentForm.Controls.Add(cPicker);
                    // The picker's left edge is moved right by the button width. With a 23-pixel
                    // button the example above lands at (239, 29).
                    cPicker.Location = new Point(location.X + BackColorButton.Bounds.Width, location.Y);
                    // The button shows as checked while the picker is up, and is cleared after the
                    // color is applied.
                    BackColorButton.Checked = true;
                    // The code reads cPicker.Color right after this call returns and applies it to
                    // the shape.
                    cPicker.ShowDropDown();
                    RalraNo sp = this.owningControl as RalraNo;
                    // Without undo, or with an owner that is not an RalraNo, the color is assigned
                    // directly and nothing is recorded.
                    if (sp != null && sp.AllowUndo)
                    {
                        // The undo action is built before the property changes and performed after
                        // it, with Enabled set (the undo step raises its completion event); every undoable edit in this file follows that
                        // order.
                        ChildChangeUndoAction cAction = new ChildChangeUndoAction(sp.ActiveSheet, shape);
                        cAction.Enabled = true;
                        shape.BackColor = cPicker.Color;
                        sp.UndoManager.PerformUndoAction(cAction);
                    }
                    else
                    {
                        shape.BackColor = cPicker.Color;
                    }

                    // A new picker is created on every call and removed from the form afterwards.
                    parentForm.Controls.Remove(cPicker);
                }
                else // -> use drawing toolbar as parent form
                {
                    // When no form is found, the toolbar's own Controls collection hosts the
                    // picker.
                    ColorPicker cPicker = new ColorPicker(shape.BackColor);
                    base.Controls.Add(cPicker);
                    cPicker.Location = new Point(location.X + BackColorButton.Bounds.Width, location.Y);
                    this.BackColorButton.Checked = true;
                    cPicker.ShowDropDown();
                    RalraNo sp = this.owningControl as RalraNo;
                    if (sp != null && sp.AllowUndo)
                    {
                        ChildChangeUndoAction cAction = new ChildChangeUndoAction(sp.ActiveSheet, shape);
                        cAction.Enabled = true;
                        shape.BackColor = cPicker.Color;
                        sp.UndoManager.PerformUndoAction(cAction);
                    }
                    else
                    {
                        shape.BackColor = cPicker.Color;
                    }

                    base.Controls.Remove(cPicker);
                }

                BackColorButton.Checked = false;
            }

            // Focus goes back to the owner when the toolbar does not keep it, even when the active
            // object is not a shape.
            if (!this.OwnsFocus && this.owningControl != null)
            {
                this.owningControl.Focus();
            }
        }

        /// <summary>
        /// Checks for an active shape first, because ApplyForeColor does not check on its own.
        /// </summary>
        private void SetForeColor(System.Drawing.Color color)
        {
            if (!HasActiveShape())
            {
                return;
            }

            ApplyForeColor(this.owningControl, color);

            if (!this.OwnsFocus && this.owningControl != null)
            {
                this.owningControl.Focus();
            }
        }

        /// <summary>
        /// Same flow as PickBackColor, but it starts from ForeColor, writes ForeColor back and
        /// checks ForeColorButton while the picker is up.
        /// </summary>
        private void PickForeColor()
        {
            if (!HasActiveShape())
            {
                return;
            }

            PSObject shape = (PSObject)((IWindowlessChildSupport)this.owningControl).ActiveWindowlessObject;

            if (shape is PSShape)
            {
                Control toolStrip = SupplementToolStrip;
                Point location = new Point(toolStrip.Left, (toolStrip.Top + toolStrip.Height));
                Form parentForm;
                if ((parentForm = toolStrip.FindForm()) != null) // -> has parent form
                {
                    ColorPicker cPicker = new ColorPicker(shape.ForeColor);
                    // Setting Parent already adds the picker to the form's Controls. The Add call
                    // below then keeps it in the same collection.
                    cPicker.Parent = parentForm;
                    if (!(parentForm is DrawingToolbar)) // need to account for offset in DockContainer
                    {
                        for (Control parentControl = toolStrip.Parent; parentControl != null && parentControl != parentForm; parentControl = parentControl.Parent)
                        {
                            location.Offset(parentControl.Left, parentControl.Top);
                        }
                        location.Offset(cPicker.Width, 0);
                    }
                    parentForm.Controls.Add(cPicker);
                    cPicker.Location = new Point(location.X + this.ForeColorButton.Bounds.Width, location.Y);
                    this.ForeColorButton.Checked = true;
                    cPicker.ShowDropDown();
                    RalraNo sp = this.owningControl as RalraNo;
                    if (sp != null && sp.AllowUndo)
                    {
                        ChildChangeUndoAction cAction = new ChildChangeUndoAction(sp.ActiveSheet, shape);
                        cAction.Enabled = true;
                        shape.ForeColor = cPicker.Color;
                        sp.UndoManager.PerformUndoAction(cAction);
                    }
                    else
                    {
                        shape.ForeColor = cPicker.Color;
                    }

                    parentForm.Controls.Remove(cPicker);
                }
                else // -> use drawing toolbar as parent form
                {
                    ColorPicker cPicker = new ColorPicker(shape.ForeColor);
                    base.Controls.Add(cPicker);
                    cPicker.Location = new Point(location.X + this.ForeColorButton.Bounds.Width, location.Y);
                    this.ForeColorButton.Checked = true;
                    cPicker.ShowDropDown();
                    RalraNo sp = this.owningControl as RalraNo;
                    if (sp != null && sp.AllowUndo)
                    {
                        ChildChangeUndoAction cAction = new ChildChangeUndoAction(sp.ActiveSheet, shape);
                        cAction.Enabled = true;
                        shape.ForeColor = cPicker.Color;
                        sp.UndoManager.PerformUndoAction(cAction);
                    }
                    else
                    {
                        shape.ForeColor = cPicker.Color;
                    }

                    base.Controls.Remove(cPicker);
                }

                ForeColorButton.Checked = false;
            }

            if (!this.OwnsFocus && this.owningControl != null)
            {
                this.owningControl.Focus();
            }
        }

        /// <summary>
        /// Guards for an active shape and then hands the owner to ApplyOutlineColor, which works on
        /// the IWindowlessChildSupport interface.
        /// </summary>
        private void SetOutlineColor(System.Drawing.Color color)
        {
            if (!HasActiveShape())
            {
                return;
            }

            ApplyOutlineColor(this.owningControl as IWindowlessChildSupport, color);

            if (!this.OwnsFocus && this.owningControl != null)
            {
                this.owningControl.Focus();
            }
        }

        /// <summary>
        /// Same flow as the other pickers, but the starting color and the result go through
        /// ShapeOutlineColor, which only PSShape has.
        /// </summary>
        private void PickOutlineColor()
        {
            if (!HasActiveShape())
            {
                return;
            }

            PSObject shape = (PSObject)((IWindowlessChildSupport)this.owningControl).ActiveWindowlessObject;

            if (shape is PSShape)
            {
                Control toolStrip = SupplementToolStrip;
                Point location = new Point(toolStrip.Left, (toolStrip.Top + toolStrip.Height));
                Form parentForm;
                if ((parentForm = toolStrip.FindForm()) != null) // -> has parent form
                {
                    ColorPicker cPicker = new ColorPicker(((PSShape)shape).ShapeOutlineColor);
                    cPicker.Parent = parentForm;
                    if (!(parentForm is DrawingToolbar)) // need to account for offset in DockContainer
                    {
                        for (Control parentControl = toolStrip.Parent; parentControl != null && parentControl != parentForm; parentControl = parentControl.Parent)
                        {
                            location.Offset(parentControl.Left, parentControl.Top);
                        }
                        location.Offset(cPicker.Width, 0);
                    }
                    parentForm.Controls.Add(cPicker);
                    cPicker.Location = new Point(location.X + this.OutlineColorButton.Bounds.Width, location.Y);
                    OutlineColorButton.Checked = true;
                    cPicker.ShowDropDown();
                    RalraNo sp = this.owningControl as RalraNo;
                    if (sp != null && sp.AllowUndo)
                    {
                        ChildChangeUndoAction cAction = new ChildChangeUndoAction(sp.ActiveSheet, shape);
                        cAction.Enabled = true;
                        ((PSShape)shape).ShapeOutlineColor = cPicker.Color;
                        sp.UndoManager.PerformUndoAction(cAction);
                    }
                    else
                    {
                        ((PSShape)shape).ShapeOutlineColor = cPicker.Color;
                    }

                    parentForm.Controls.Remove(cPicker);
                }
                else // -> use drawing toolbar as parent form
                {
                    ColorPicker cPicker = new ColorPicker(((PSShape)shape).ShapeOutlineColor);
                    base.Controls.Add(cPicker);
                    cPicker.Location = new Point(location.X + this.OutlineColorButton.Bounds.Width, location.Y);
                    OutlineColorButton.Checked = true;
                    cPicker.ShowDropDown();
                    RalraNo sp = this.owningControl as RalraNo;
                    if (sp != null && sp.AllowUndo)
                    {
                        ChildChangeUndoAction cAction = new ChildChangeUndoAction(sp.ActiveSheet, shape);
                        cAction.Enabled = true;
                        ((PSShape)shape).ShapeOutlineColor = cPicker.Color;
                        sp.UndoManager.PerformUndoAction(cAction);
                    }
                    else
                    {
                        ((PSShape)shape).ShapeOutlineColor = cPicker.Color;
                    }

                    base.Controls.Remove(cPicker);
                }

                OutlineColorButton.Checked = false;
            }

            if (!this.OwnsFocus && this.owningControl != null)
            {
                this.owningControl.Focus();
            }
        }

        private void ThicknessButtonClicked()
        {
            HasActiveShape();
        }

        private void OutlineStyleButtonClicked()
        {
            HasActiveShape();
        }

        private void ShadowButtonClicked()
        {
            HasActiveShape();
        }

        /// <summary>
        /// Builds an ArcShape named "arc" plus the first free index, at the default location and
        /// with the shape's own default size. Nothing is added to any container here.
        /// </summary>
        private static PSShape CreateArc(RalraNo spread, PSContainer container)
        {
            ArcShape result = new ArcShape();

            // Redraw stays false while the name and bounds are set, and is set back to true before
            // the shape is returned. Each Create* method that returns a shape follows this order.
            result.Redraw = false;
            // If "arc1" and "arc2" already exist in the container, the index is 3 and the name
            // becomes "arc3".
            result.Name = "arc" + GetNextNameIndex(spread, container, "arc");

            Point point = GetDefaultChartLocation(spread);

            // Passing the shape's own Width and Height to SetBounds changes only its position.
            result.SetBounds(point.X, point.Y, result.Width, result.Height);
            result.Redraw = true;

            return result;
        }

        /// <summary>
        /// The cast requires the owner to be an RalraNo. AddShapeToContainer then places the shape
        /// and makes it active.
        /// </summary>
        private void AddArc()
        {
            AddShapeToContainer(CreateArc((RalraNo)owningControl, this.shapeContainer));
        }

        /// <summary>
        /// Same steps as CreateArc, with the "crescent" name prefix.
        /// </summary>
        private static PSShape CreateCrescent(RalraNo spread, PSContainer container)
        {
            CrescentShape result = new CrescentShape();

            result.Redraw = false;
            result.Name = "crescent" + GetNextNameIndex(spread, container, "crescent");

            Point point = GetDefaultChartLocation(spread);

            result.SetBounds(point.X, point.Y, result.Width, result.Height);
            result.Redraw = true;

            return result;
        }

        private void AddCrescent()
        {
            AddShapeToContainer(CreateCrescent((RalraNo)owningControl, this.shapeContainer));
        }

        /// <summary>
        /// Same steps as CreateArc, with the "heart" name prefix.
        /// </summary>
        private static PSShape CreateHeart(RalraNo spread, PSContainer container)
        {
            HeartShape result = new HeartShape();

            result.Redraw = false;
            result.Name = "heart" + GetNextNameIndex(spread, container, "heart");

            Point point = GetDefaultChartLocation(spread);

            result.SetBounds(point.X, point.Y, result.Width, result.Height);
            result.Redraw = true;

            return result;
        }

        private void AddHeart()
        {
            AddShapeToContainer(CreateHeart((RalraNo)owningControl, this.shapeContainer));
        }

        /// <summary>
        /// Same steps as CreateArc, with the "banner" name prefix.
        /// </summary>
        private static PSShape CreateBanner(RalraNo spread, PSContainer container)
        {
            BannerShape result = new BannerShape();

            result.Redraw = false;
            result.Name = "banner" + GetNextNameIndex(spread, container, "banner");

            Point point = GetDefaultChartLocation(spread);
            result.SetBounds(point.X, point.Y, result.Width, result.Height);
            result.Redraw = true;

            return result;
        }

        private void AddBanner()
        {
            AddShapeToContainer(CreateBanner((RalraNo)owningControl, this.shapeContainer));
        }

        /// <summary>
        /// Same steps as CreateArc, with the "donut" name prefix.
        /// </summary>
        private static PSShape CreateDonut(RalraNo spread, PSContainer container)
        {
            DonutShape result = new DonutShape();

            result.Redraw = false;
            result.Name = "donut" + GetNextNameIndex(spread, container, "donut");

            Point point = GetDefaultChartLocation(spread);

            result.SetBounds(point.X, point.Y, result.Width, result.Height);
            result.Redraw = true;

            return result;
        }

        private void AddDonut()
        {
            AddShapeToContainer(CreateDonut((RalraNo)owningControl, this.shapeContainer));
        }

        /// <summary>
        /// Same steps as CreateArc, with the "universalno" name prefix.
        /// </summary>
        private static PSShape CreateUniversalNo(RalraNo spread, PSContainer container)
        {
            UniversalNoShape result = new UniversalNoShape();

            result.Redraw = false;
            result.Name = "universalno" + GetNextNameIndex(spread, container, "universalno");

            Point point = GetDefaultChartLocation(spread);

            result.SetBounds(point.X, point.Y, result.Width, result.Height);
            result.Redraw = true;

            return result;
        }

        private void AddUniversalNo()
        {
            AddShapeToContainer(CreateUniversalNo((RalraNo)owningControl, this.shapeContainer));
        }

        /// <summary>
        /// Same steps as CreateArc, with the "editorcallout" name prefix.
        /// </summary>
        private static PSShape CreateEditorCallout(RalraNo spread, PSContainer container)
        {
            EditorCalloutShape result = new EditorCalloutShape();

            result.Redraw = false;
            result.Name = "editorcallout" + GetNextNameIndex(spread, container, "editorcallout");

            Point point = GetDefaultChartLocation(spread);

            result.SetBounds(point.X, point.Y, result.Width, result.Height);
            result.Redraw = true;

            return result;
        }

        private void AddEditorCallout()
        {
            AddShapeToContainer(CreateEditorCallout((RalraNo)owningControl, this.shapeContainer));
        }

        /// <summary>
        /// Same steps as CreateArc, with the "lightningbolt" name prefix.
        /// </summary>
        private static PSShape CreateLightningBolt(RalraNo spread, PSContainer container)
        {
            LightningBoltShape result = new LightningBoltShape();

            result.Redraw = false;
            result.Name = "lightningbolt" + GetNextNameIndex(spread, container, "lightningbolt");

            Point point = GetDefaultChartLocation(spread);

            result.SetBounds(point.X, point.Y, result.Width, result.Height);
            result.Redraw = true;

            return result;
        }

        private void AddLightningBolt()
        {
            AddShapeToContainer(CreateLightningBolt((RalraNo)owningControl, this.shapeContainer));
        }

        /// <summary>
        /// Same steps as CreateArc, with the "burst" name prefix.
        /// </summary>
        private static PSShape CreateBurst(RalraNo spread, PSContainer container)
        {
            BurstShape result = new BurstShape();

            result.Redraw = false;
            result.Name = "burst" + GetNextNameIndex(spread, container, "burst");

            Point point = GetDefaultChartLocation(spread);

            result.SetBounds(point.X, point.Y, result.Width, result.Height);
            result.Redraw = true;

            return result;
        }

        private void AddBurst()
        {
            AddShapeToContainer(CreateBurst((RalraNo)owningControl, this.shapeContainer));
        }

        private void CaptionBalloonItem_Click(object sender, System.EventArgs e)
        {
            // Each balloon handler passes true for showText, just as the string-keyed AddShape
            // does.
            AddBalloon(BalloonKind.Caption, true);
        }

        private void ThoughtBalloonItem_Click(object sender, System.EventArgs e)
        {
            AddBalloon(BalloonKind.Thought, true);
        }

        private void ExclamationBalloonItem_Click(object sender, System.EventArgs e)
        {
            AddBalloon(BalloonKind.Exclamation, true);
        }

        private void ChevronItem_Click(object sender, System.EventArgs e)
        {
            AddChevron();
        }
        
        private void CheckmarkItem_Click(object sender, System.EventArgs e)
        {
            AddCheckmark();
        }

        private void XItem_Click(object sender, System.EventArgs e)
        {
            AddX();
        }

        /// <summary>
        /// Moves the active shape to the front of the container. Objects that are not PSShape are
        /// left where they are, but the owner is still refreshed.
        /// </summary>
        private static void BringShapeToFront(System.Windows.Forms.Control sp, PSContainer container, bool ownsFocus)
        {
            if (!IsShapeActive(sp))
            {
                return;
            }

            IWindowlessChildSupport support = (IWindowlessChildSupport)sp;
            PSObject sh = (PSObject)support.ActiveWindowlessObject;

            if (sh is PSShape)
            {
                container.BringToFront(sh);
                // The same object is assigned as the active object again after the reorder, so the
                // owner keeps it selected.
                support.ActiveWindowlessObject = sh;
            }

            RefreshControl(sp, ownsFocus);
        }


        private void BringToFrontItem_Click(System.Object sender, System.EventArgs e)
        {
            BringShapeToFront(this.owningControl, this.shapeContainer, this.OwnsFocus);
        }

        /// <summary>
        /// The counterpart of BringShapeToFront, calling SendToBack on the container.
        /// </summary>
        private static void SendShapeToBack(System.Windows.Forms.Control sp, PSContainer container, bool ownsFocus)
        {
            if (!IsShapeActive(sp))
            {
                return;
            }

            IWindowlessChildSupport ch = (IWindowlessChildSupport)sp;
            PSObject sh = (PSObject)ch.ActiveWindowlessObject;

            if (sh is PSShape)
            {
                container.SendToBack(sh);
                ch.ActiveWindowlessObject = sh;
            }

            RefreshControl(sp, ownsFocus);
        }

        private void SendToBackItem_Click(System.Object sender, System.EventArgs e)
        {
            SendShapeToBack(this.owningControl, this.shapeContainer, this.OwnsFocus);
        }

        /// <summary>
        /// Moves the active shape by distance units along Top. Callers pass -1 or +1, and each call
        /// makes its own undo entry.
        /// </summary>
        private static void NudgeVertical(System.Windows.Forms.Control sp, int distance, bool ownsFocus)
        {
            if (!IsShapeActive(sp))
            {
                return;
            }

            PSObject sh = (PSObject)((IWindowlessChildSupport)sp).ActiveWindowlessObject;

            if (!(sh is PSShape))
            {
                return;
            }

            // Only an RalraNo with AllowUndo set records the move. Any other owner just changes
            // Top.
            RalraNo spread = sp as RalraNo;
            if (spread != null && spread.AllowUndo)
            {
                ChildChangeUndoAction cAction = new ChildChangeUndoAction(spread.ActiveSheet, sh);
                cAction.Enabled = true;
                ((PSShape)sh).Top += distance;
                spread.UndoManager.PerformUndoAction(cAction);
            }
            else
            {
                ((PSShape)sh).Top += distance;
            }

            // Repaints the owner it was given and refocuses it when ownsFocus is false.
            RefreshControl(sp, ownsFocus);
        }

        private void NudgeUpItem_Click(System.Object sender, System.EventArgs e)
        {
            // Negative distance moves the shape up, because Top decreases.
            NudgeVertical(this.owningControl, -1, this.OwnsFocus);
        }

        private void NudgeDownItem_Click(System.Object sender, System.EventArgs e)
        {
            NudgeVertical(this.owningControl, +1, this.OwnsFocus);
        }

        /// <summary>
        /// The horizontal counterpart of NudgeVertical, changing Left instead of Top.
        /// </summary>
        private static void NudgeHorizontal(System.Windows.Forms.Control sp, int distance, bool ownsFocus)
        {
            if (!IsShapeActive(sp))
            {
                return;
            }

            PSObject sh = (PSObject)((IWindowlessChildSupport)sp).ActiveWindowlessObject;

            if (!(sh is PSShape))
            {
                return;
            }

            RalraNo spread = sp as RalraNo;
            if (spread != null && spread.AllowUndo)
            {
                ChildChangeUndoAction cAction = new ChildChangeUndoAction(spread.ActiveSheet, sh);
                cAction.Enabled = true;
                ((PSShape)sh).Left += distance;
                spread.UndoManager.PerformUndoAction(cAction);
            }
            else
            {
                ((PSShape)sh).Left += distance;
            }

            // The refresh gets the RalraNo cast, so an owner that is not an RalraNo is neither
            // repainted nor focused here.
            RefreshControl(spread, ownsFocus);
        }

        private void NudgeLeftItem_Click(System.Object sender, System.EventArgs e)
        {
            NudgeHorizontal(this.owningControl, -1, this.OwnsFocus);
        }

        private void NudgeRightItem_Click(System.Object sender, System.EventArgs e)
        {
            NudgeHorizontal(this.owningControl, +1, this.OwnsFocus);
        }

        /// <summary>
        /// Angle 0 makes ApplyRotation set RotationAngle to 0 outright. The other handlers rotate
        /// by their amount relative to the current angle.
        /// </summary>
        private void RotateResetItem_Click(System.Object sender, System.EventArgs e)
        {
            ApplyRotation(this.owningControl, 0, this.OwnsFocus);
        }

        private void Rotate5Item_Click(System.Object sender, System.EventArgs e)
        {
            ApplyRotation(this.owningControl, 5, this.OwnsFocus);
        }

        private void Rotate45Item_Click(System.Object sender, System.EventArgs e)
        {
            ApplyRotation(this.owningControl, 45, this.OwnsFocus);
        }

        private void Rotate90Item_Click(System.Object sender, System.EventArgs e)
        {
            ApplyRotation(this.owningControl, 90, this.OwnsFocus);
        }

        private void Rotate180Item_Click(System.Object sender, System.EventArgs e)
        {
            ApplyRotation(this.owningControl, 180, this.OwnsFocus);
        }

        private void Rotate270Item_Click(System.Object sender, System.EventArgs e)
        {
            ApplyRotation(this.owningControl, 270, this.OwnsFocus);
        }

        /// <summary>
        /// Sets up the shared numeric TextInput for the rotate, scale, thickness and polygon
        /// dialogs, so the prompt sizes itself and the input box stretches to the right.
        /// </summary>
        private static void ConfigureTextInput(TextInput input)
        {
            input.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            input.AutoSize = input.TextInputPrompt.AutoSize = true;
            input.TextInputPrompt.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
            input.TextInputInputBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        }

        /// <summary>
        /// Asks for an absolute angle and rotates the active shape by the difference from its
        /// current angle. Cancel and text that does not parse leave the shape unchanged.
        /// </summary>
        private static void RotateCustom(System.Windows.Forms.Control sp, bool ownsFocus)
        {
            if (!IsShapeActive(sp))
            {
                return;
            }

            PSObject sh = (PSObject)((IWindowlessChildSupport)sp).ActiveWindowlessObject;

            TextInput tInput = new TextInput(false);
            ConfigureTextInput(tInput);
            ResourceManager rm = global::SpreadResources.ResourceStrings2;
            tInput.Text = rm.GetString("Dialog.RotateCustom.Title");
            tInput.TextInputPrompt.Text = rm.GetString("Dialog.RotateCustom.Prompt");
            // The current angle is kept so the delta can be computed after the dialog closes.
            float defaultAngle = sh.RotationAngle;
            // The "#0" format rounds to a whole number for display. An angle of 37.6 shows as
            // "38".
            tInput.TextInputInputBox.Text = defaultAngle.ToString("#0");
            // NumbersOnly limits what can be typed. Parsing below still catches the conversion
            // errors.
            tInput.NumbersOnly = true;

            float dResult;
            // The dialog is owned by the form that contains the owner control.
            if (tInput.ShowDialog(sp.FindForm()) == DialogResult.OK)
            {
                try
                {
                    dResult = Convert.ToSingle(tInput.TextInputInputBox.Text);
                }
                catch (OverflowException)
                {
                    // An overflowing entry becomes 0, which is then treated as a target angle of
                    // 0.
                    dResult = 0;
                }
                catch (InvalidCastException)
                {
                    dResult = 0;
                }
                catch (FormatException)
                {
                    // Text that cannot be parsed ends the command without any change.
                    return;
                }
            }
            else
            {
                return;
            }

            // Rotate takes a delta. With a current angle of 30 and an entry of 90 it receives 60,
            // and with an entry of 0 it receives -30.
            if (sh is PSShape)
            {
                RalraNo spread = sp as RalraNo;
                if (spread != null && spread.AllowUndo)
                {
                    ChildChangeUndoAction cAction = new ChildChangeUndoAction(spread.ActiveSheet, sh);
                    cAction.Enabled = true;
                    ((PSShape)sh).Rotate(dResult - defaultAngle);
                    spread.UndoManager.PerformUndoAction(cAction);
                }
                else
                {
                    ((PSShape)sh).Rotate(dResult - defaultAngle);
                }

                // The refresh happens only when a PSShape was rotated.
                RefreshControl(sp, ownsFocus);
            }
        }

        private void RotateCustomItem_Click(System.Object sender, System.EventArgs e)
        {
            RotateCustom(this.owningControl, this.OwnsFocus);
        }

        private void FlipHorizontalItem_Click(System.Object sender, System.EventArgs e)
        {
            ApplyFlip(this.owningControl, true, this.OwnsFocus);
        }

        private void FlipVerticalItem_Click(System.Object sender, System.EventArgs e)
        {
            ApplyFlip(this.owningControl, false, this.OwnsFocus);
        }

        private void Scale10Item_Click(System.Object sender, System.EventArgs e)
        {
            // The factor is a fraction of the current size, so 0.1f shrinks the shape to a tenth.
            ApplyScale(this.owningControl, 0.1f, this.OwnsFocus);
        }

        private void Scale25Item_Click(System.Object sender, System.EventArgs e)
        {
            ApplyScale(this.owningControl, 0.25f, this.OwnsFocus);
        }

        private void Scale50Item_Click(System.Object sender, System.EventArgs e)
        {
            ApplyScale(this.owningControl, 0.5f, this.OwnsFocus);
        }

        private void Scale75Item_Click(System.Object sender, System.EventArgs e)
        {
            ApplyScale(this.owningControl, 0.75f, this.OwnsFocus);
        }

        private void Scale150Item_Click(System.Object sender, System.EventArgs e)
        {
            ApplyScale(this.owningControl, 1.5f, this.OwnsFocus);
        }

        private void Scale200Item_Click(System.Object sender, System.EventArgs e)
        {
            // Factors above 1 enlarge the shape. 2 doubles both width and height.
            ApplyScale(this.owningControl, 2, this.OwnsFocus);
        }

        private void Scale300Item_Click(System.Object sender, System.EventArgs e)
        {
            ApplyScale(this.owningControl, 3, this.OwnsFocus);
        }

        /// <summary>
        /// Asks for a percentage and scales both axes by it. The dialog reopens when scaling
        /// through the undo path throws.
        /// </summary>
        private static void ScaleCustom(System.Windows.Forms.Control sp, bool ownsFocus)
        {
            if (!IsShapeActive(sp))
            {
                return;
            }

            PSObject sh = (PSObject)((IWindowlessChildSupport)sp).ActiveWindowlessObject;

            // Starts at -1, so an entry that never parses cannot pass the dResult >= 0 test by
            // accident.
            float dResult = -1;

            TextInput tInput = new TextInput(false);
            ConfigureTextInput(tInput);
            ResourceManager rm = global::SpreadResources.ResourceStrings2;
            tInput.Text = rm.GetString("Dialog.ScaleCustom.Title");
            tInput.TextInputPrompt.Text = rm.GetString("Dialog.ScaleCustom.Prompt");
            // The default entry of 100 percent leaves the size as it is if accepted unchanged.
            tInput.TextInputInputBox.Text = "100";
            tInput.NumbersOnly = true;
            // Negative entries are refused at input, which keeps dResult at 0 or above for the
            // test below.
            tInput.AllowNegativeNumbers = false;

            bool bEx = false;
            // Loops until bEx becomes true, which happens after a scale call that does not throw.
            // Cancel returns at once.
            while (bEx == false)
            {
                if (tInput.ShowDialog(sp.FindForm()) == DialogResult.OK)
                {
                    try
                    {
                        dResult = Convert.ToSingle(tInput.TextInputInputBox.Text);
                    }
                    catch (OverflowException)
                    {
                        // An overflowing entry becomes 0, which means a scale factor of 0.
                        dResult = 0;
                    }
                    catch (InvalidCastException)
                    {
                        dResult = 0;
                    }
                    catch (FormatException)
                    {
                        // Text that cannot be parsed leaves the loop without scaling.
                        break;
                    }
                }
                else
                {
                    return;
                }

                // Divides the percentage by 100. An entry of 150 scales by 1.5 and an entry of 50
                // by 0.5.
                if (sh is PSShape && dResult >= 0)
                {
                    RalraNo spread = sp as RalraNo;
                    if (spread != null && spread.AllowUndo)
                    {
                        ChildChangeUndoAction cAction = new ChildChangeUndoAction(spread.ActiveSheet, sh);
                        cAction.Enabled = true;
                        try
                        {
                            ((PSShape)sh).Scale((dResult / 100.0f), (dResult / 100.0f));
                            bEx = true;
                        }
                        catch (Exception ex)
                        {
                            // The exception's message is shown and bEx stays false, so the dialog
                            // opens again.
                            MessageBox.Show(ex.Message);
                        }
                        // The undo action is performed even when scaling threw.
                        spread.UndoManager.PerformUndoAction(cAction);
                    }
                    else
                    {
                        ((PSShape)sh).Scale(dResult / 100.0f, dResult / 100.0f);
                        // On this path an exception from Scale leaves the method. The refresh and
                        // the loop end are skipped.
                        bEx = true;
                    }

                    // Runs after each scaling attempt, including a failed one on the undo path.
                    RefreshControl(sp, ownsFocus);
                }
            }
        }

        private void ScaleCustomItem_Click(System.Object sender, System.EventArgs e)
        {
            ScaleCustom(this.owningControl, this.OwnsFocus);
        }

        private void SetPictureItem_Click(object sender, EventArgs e)
        {
            // true selects the set-picture path of ApplyPicture, which opens a file dialog.
            ApplyPicture(owningControl, true, this.OwnsFocus);
        }

        private void ClearPictureItem_Click(object sender, EventArgs e)
        {
            ClearPicture(owningControl, this.OwnsFocus);
        }

        /// <summary>
        /// Removes selected shape(s)
        /// </summary>
        /// <param name="mode">0-Active, 1-Last, -1 All</param>
        private int RemoveShapes(int mode)
        {
            // -1 is returned whenever no neighbor can be named, including every call that goes
            // through the undo path.
            int index = -1;

            RalraNo spread = this.owningControl as RalraNo;
            // With undo enabled each removal is an undoable action. The plain removal code below
            // runs only without undo or without an RalraNo owner.
            if (spread != null && spread.AllowUndo)
            {
                if (mode == -1)
                {
                    // Walks from the last index down to 0, so if each action removes its object at
                    // once, the indexes still to be visited stay valid.
                    for (int i = this.shapeContainer.ContainedObjects.Count - 1; i >= 0; i--)
                    {
                        DeleteChildObjectUndoAction cAction2 = new DeleteChildObjectUndoAction(spread.ActiveSheet, this.shapeContainer.ContainedObjects[i]);
                        cAction2.Enabled = true;
                        spread.UndoManager.PerformUndoAction(cAction2);
                    }
                    // The undo path also clears the drawing containers of every child view,
                    // recursively.
                    RemoveChildViewShapes(spread.ActiveSheet, spread);
                }
                else
                {
                    // Any mode other than -1 deletes the object held in the owner's
                    // windowlessElement field. The mode value is not used here.
                    DeleteChildObjectUndoAction cAction = new DeleteChildObjectUndoAction(spread.ActiveSheet, spread.windowlessElement);
                    cAction.Enabled = true;
                    spread.UndoManager.PerformUndoAction(cAction);
                }
            }
            else
            {
                // Mode 0 removes the active object and works out which object should be selected
                // next.
                if (mode == 0)
                {
                    PSObject sho = (PSObject)((IWindowlessChildSupport)owningControl).ActiveWindowlessObject;
                    if (sho != null)
                    {
                        // Parent is cleared before the object leaves the container.
                        sho.Parent = null;
                        index = this.shapeContainer.ContainedObjects.IndexOf(sho);
                        this.shapeContainer.ContainedObjects.Remove(sho);

                        ((IWindowlessChildSupport)owningControl).ActiveWindowlessObject = null;

                        // Example: removing index 1 from [a, b, c] gives index 0, which is a.
                        // Removing index 0 gives Count - 1 = 1 in the remaining [b, c], which is
                        // c. An empty container gives -1.
                        if (index <= 0)
                        {
                            index = this.shapeContainer.ContainedObjects.Count - 1;
                        }
                        else
                        {
                            index--;
                        }
                    }
                }
                else if (mode == 1)
                {
                    // Mode 1 removes the last contained object, clearing the active object first
                    // if the last object is the active one.
                    if (((IWindowlessChildSupport)owningControl).ActiveWindowlessObject == this.shapeContainer.ContainedObjects[this.shapeContainer.ContainedObjects.Count - 1])
                    {
                        ((IWindowlessChildSupport)owningControl).ActiveWindowlessObject = null;
                    }

                    ((PSObject)this.shapeContainer.ContainedObjects[this.shapeContainer.ContainedObjects.Count - 1]).Parent = null;
                    this.shapeContainer.ContainedObjects.RemoveAt(this.shapeContainer.ContainedObjects.Count - 1);

                    // The new last index is returned, or -1 when the container is now empty.
                    index = this.shapeContainer.ContainedObjects.Count - 1;
                }
                else if (mode == -1)
                {
                    // Mode -1 detaches every object from its parent before the container is
                    // cleared.
                    for (int i = 0; i < this.shapeContainer.ContainedObjects.Count; i++)
                    {
                        ((PSObject)this.shapeContainer.ContainedObjects[i]).Parent = null;
                    }

                    // A SpreadShapesContainer clears through ClearShapes. Any other container
                    // clears its collection.
                    if (this.shapeContainer is SpreadShapesContainer)
                    {
                        ((SpreadShapesContainer)this.shapeContainer).ClearShapes();
                    }
                    else
                    {
                        this.shapeContainer.ContainedObjects.Clear();
                    }

                    ((IWindowlessChildSupport)owningControl).ActiveWindowlessObject = null;
                }
            }

            // The owner is repainted in every mode, even when nothing was removed.
            RefreshOwner();
            return index;

        }

        /// <summary>
        /// Walks all child views depth first. It queues one delete undo action for each drawing
        /// object, starting from each container's last index.
        /// </summary>
        private static void RemoveChildViewShapes(SheetView parent, RalraNo spread)
        {
            foreach (SheetView sheet in parent.ChildViews)
            {
                if (sheet.DrawingContainer != null && sheet.DrawingContainer.ContainedObjects != null)
                {
                    for (int i = sheet.DrawingContainer.ContainedObjects.Count - 1; i >= 0; i--)
                    {
                        DeleteChildObjectUndoAction cAction2 = new DeleteChildObjectUndoAction(sheet, sheet.DrawingContainer.ContainedObjects[i]);
                        cAction2.Enabled = true;
                        spread.UndoManager.PerformUndoAction(cAction2);
                    }
                }

                // Recursion reaches the children of every child view, not just the first level.
                RemoveChildViewShapes(sheet, spread);
            }
        }

        /// <summary>
        /// After the user confirms, removes the active shape and selects the neighbor that
        /// RemoveShapes returns.
        /// </summary>
        private void DeleteActiveItem_Click(System.Object sender, System.EventArgs e)
        {
            if (HasActiveShape())
            {
                string str = resourceManager.GetString("Dialog.DeleteActive.Prompt");
                string strTitle = resourceManager.GetString("Dialog.DeleteActive.Title");

                if (MessageBox.Show(str, strTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    int index = RemoveShapes(0);
                    // A negative index means no neighbor exists, or the removal went through undo,
                    // so nothing is selected.
                    if (index >= 0)
                    {
                        ((IWindowlessChildSupport)owningControl).ActiveWindowlessObject = (ElementWindowless)this.shapeContainer.ContainedObjects[index];
                    }
                    // Repaints again, so the newly selected object is shown with its selection.
                    RefreshOwner();
                }
            }
        }

        /// <summary>
        /// Works only when the owner supports windowless children. Passing false for confirm skips
        /// the question, which SetShapeStyle allows.
        /// </summary>
        private void DeleteAllShapes(bool confirm = true)
        {
            if (owningControl is IWindowlessChildSupport)
            {
                if (confirm)
                {
                    string str = resourceManager.GetString("Dialog.DeleteAll.Prompt");
                    string strTitle = resourceManager.GetString("Dialog.DeleteAll.Title");

                    if (MessageBox.Show(str, strTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        RemoveShapes(-1);
                    }
                }
                else
                {
                    RemoveShapes(-1);
                }
            }
        }

        private void DeleteAllItem_Click(System.Object sender, System.EventArgs e)
        {
            DeleteAllShapes(true);
        }

        #endregion

        #region Internal methods for context menus (and toolbar)

        /// <summary>
        /// Dispatches supplement-strip clicks by Tag string, then repaints the owner and refocuses
        /// it when the toolbar does not keep focus.
        /// </summary>
        private void SupplementToolStrip_ItemClicked(System.Object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
        {
            if (this.shapeContainer == null)
            {
                return;
            }

            // Each case matches a Tag set on a button. A Tag not listed here falls through to the
            // refresh only.
            switch (e.ClickedItem.Tag.ToString())
            {
                case "Line":
                    AddLine(0);
                    break;
                case "Rectangle":
                    AddRectangle();
                    break;
                case "Ellipse":
                    AddEllipse();
                    break;
                case "Image":
                    AddImage();
                    break;
                case "Text":
                    AddText();
                    break;
                case "BackColor":
                    PickBackColor();
                    break;
                case "OutlineColor":
                    PickOutlineColor();
                    break;
                case "ForeColor":
                    PickForeColor();
                    break;
                case "OutlineThickness":
                    // The drop-down buttons open their menus themselves. These cases only run the
                    // active-shape check.
                    ThicknessButtonClicked();
                    break;
                case "OutlineStyle":
                    OutlineStyleButtonClicked();
                    break;
                case "DropShadow":
                    ShadowButtonClicked();
                    break;
                case "AnnotationMode":
                    // Annotation mode needs an RalraNo owner. Any other owner ignores the click.
                    if (this.owningControl is RalraNo)
                    {
                        RalraNo spread = (RalraNo)this.owningControl;

                        // The mode changes only when the clicked item reports Pressed at the time
                        // ItemClicked fires.
                        if (e.ClickedItem.Pressed)
                        {
                            // The image index doubles as the mode state. 11 starts the mode and
                            // switches to 12, and 12 stops it and switches back to 11.
                            if (e.ClickedItem.ImageIndex == 11)
                            {
                                spread.StartAnnotationMode();
                                e.ClickedItem.ImageIndex = 12;
                            }
                            else
                            {
                                spread.StopAnnotationMode();
                                e.ClickedItem.ImageIndex = 11;
                            }
                        }
                    }
                    break;
            }

            RefreshOwner();
            if (!this.OwnsFocus && this.owningControl != null)
            {
                this.owningControl.Focus();
            }
        }

        /// <summary>
        /// Handles the main strip. Draw refreshes the shape menu, and Properties opens the property
        /// dialog for the active shape or the last one in the container.
        /// </summary>
        private void MainToolStrip_ItemClicked(System.Object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
        {
            if (this.shapeContainer == null)
            {
                return;
            }

            // Clicking Draw recomputes menu visibility so the menu matches the current container
            // and selection.
            if (e.ClickedItem.Tag.ToString() == "Draw")
            {
                UpdateShapeMenu();
            }
            else if (e.ClickedItem.Tag.ToString() == "Properties")
            {
                // With no active shape the dialog shows the container's last object. With an empty
                // container nothing opens.
                if (!HasActiveShape())
                {
                    if (this.shapeContainer.ContainedObjects.Count > 0)
                    {
                        ShowProperties((PSObject)this.shapeContainer.ContainedObjects[this.shapeContainer.ContainedObjects.Count - 1]);
                    }
                }
                else
                {
                    ShowProperties((PSObject)((IWindowlessChildSupport)owningControl).ActiveWindowlessObject);
                }

                if (!this.OwnsFocus && this.owningControl != null)
                {
                    this.owningControl.Focus();
                }
            }
        }

        /// <summary>
        /// Depth-first search for the drawing container that holds sho, starting at view and going
        /// through ChildViews. It returns null if no container holds it.
        /// </summary>
        private PSContainer FindContainer(FarPoint.Win.Spread.SheetView view, RalraNo spread, PSObject sho)
        {
            // The starting view's DrawingContainer is read without a null check, unlike the child
            // views below.
            if (view.DrawingContainer.ContainedObjects.Contains(sho))
            {
                return view.DrawingContainer;
            }
            foreach (SheetView sub in view.ChildViews)
            {
                if (sub.DrawingContainer != null && sub.DrawingContainer.ContainedObjects.Contains(sho))
                {
                    return sub.DrawingContainer;
                }
                PSContainer found = FindContainer(sub, spread, sho);
                if (found != null)
                {
                    return found;
                }
            }
            
            return null;
        }

        /// <summary>
        /// Shows the Delete entries only when the resolved container holds objects, and the shape
        /// commands only when an active shape exists.
        /// </summary>
        private void UpdateShapeMenu()
        {
            PSContainer container = this.shapeContainer;

            RalraNo spread = owningControl as RalraNo;
            if (spread != null)
            {
                // With an RalraNo owner the container is looked up from the active object, so a
                // shape inside a child view uses that view's container.
                FarPoint.Win.Spread.SheetView view = spread.ActiveView.GetSheetView();
                ElementWindowless wObject = ((IWindowlessChildSupport)owningControl).ActiveWindowlessObject;
                if (view != null && wObject != null && wObject is PSObject)
                {
                    // When the search finds nothing, container becomes null and the Delete entries
                    // are hidden.
                    container = FindContainer(view, spread, (PSObject)wObject);
                }
            }

            if (container == null || container.ContainedObjects.Count == 0)
            {
                DeleteMenu.Visible = false;
                DeleteSeparator.Visible = false;
            }
            else
            {
                DeleteMenu.Visible = true;
                DeleteSeparator.Visible = true;
            }

            // Notes and data validation notes do not count as active shapes, so the commands stay
            // hidden while one of them is selected.
            if (!HasActiveShape())
            {
                NudgeMenu.Visible = false;
                OrderMenu.Visible = false;
                RotateMenu.Visible = false;
                FlipMenu.Visible = false;
                ScaleMenu.Visible = false;
                PictureMenu.Visible = false;
                ShapeMenuSeparator.Visible = false;
                this.DeleteActiveItem.Visible = false;
            }
            else
            {
                NudgeMenu.Visible = true;
                OrderMenu.Visible = true;
                RotateMenu.Visible = true;
                FlipMenu.Visible = true;
                ScaleMenu.Visible = true;
                PictureMenu.Visible = true;
                ShapeMenuSeparator.Visible = true;
                this.DeleteActiveItem.Visible = true;
                // Clear starts disabled and is enabled only when the active PSShape has a Picture.
                this.ClearPictureItem.Enabled = false;

                PSObject pso = (PSObject)((IWindowlessChildSupport)owningControl).ActiveWindowlessObject;
                if (pso is PSShape && ((PSShape)pso).Picture != null)
                {
                    this.ClearPictureItem.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Unticks every thickness item and then ticks the one that matches the active shape's
        /// thickness, with Custom covering any other value.
        /// </summary>
        private void OutlineThicknessMenu_Opened(System.Object sender, System.EventArgs e)
        {
            if (HasActiveShape())
            {
                PSObject sh = (PSObject)((IWindowlessChildSupport)owningControl).ActiveWindowlessObject;
                if (sh is PSShape)
                {
                    float dResult = ((PSShape)sh).ShapeOutlineThickness;

                    this.ThicknessNoneItem.Checked = false;
                    this.Thickness1Item.Checked = false;
                    this.Thickness2Item.Checked = false;
                    this.Thickness3Item.Checked = false;
                    this.Thickness4Item.Checked = false;
                    this.Thickness5Item.Checked = false;
                    this.Thickness10Item.Checked = false;
                    this.ThicknessCustomItem.Checked = false;

                    // Uses exact float equality. 2 ticks "2 pixels", while 2.5 or 2.0001 ticks
                    // Custom.
                    if (dResult == 0)
                    {
                        this.ThicknessNoneItem.Checked = true;
                    }
                    else if (dResult == 1)
                    {
                        this.Thickness1Item.Checked = true;
                    }
                    else if (dResult == 2)
                    {
                        this.Thickness2Item.Checked = true;
                    }
                    else if (dResult == 3)
                    {
                        this.Thickness3Item.Checked = true;
                    }
                    else if (dResult == 4)
                    {
                        this.Thickness4Item.Checked = true;
                    }
                    else if (dResult == 5)
                    {
                        this.Thickness5Item.Checked = true;
                    }
                    else if (dResult == 10)
                    {
                        this.Thickness10Item.Checked = true;
                    }
                    else
                    {
                        this.ThicknessCustomItem.Checked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Unticks all shadow items and then ticks None, one of the eight directions, or Custom.
        /// </summary>
        private void ShadowMenu_Opened(System.Object sender, System.EventArgs e)
        {
            if (HasActiveShape())
            {
                PSObject sh = (PSObject)((IWindowlessChildSupport)owningControl).ActiveWindowlessObject;
                if (sh is PSShape)
                {
                    PSShape s = (PSShape)sh;
                    this.ShadowNoneItem.Checked = false;
                    this.ShadowBottomItem.Checked = false;
                    this.ShadowBottomLeftItem.Checked = false;
                    this.ShadowBottomRightItem.Checked = false;
                    this.ShadowTopItem.Checked = false;
                    this.ShadowTopLeftItem.Checked = false;
                    this.ShadowTopRightItem.Checked = false;
                    this.ShadowLeftItem.Checked = false;
                    this.ShadowRightItem.Checked = false;
                    this.ShadowCustomItem.Checked = false;

                    // A direction counts as a preset only with offset 5, Color.DarkGray and alpha
                    // 128. Color == also compares the stored name state, so a color given as plain
                    // ARGB values never matches Color.DarkGray.
                    if (s.ShadowDirection == ShadowDirection.None)
                    {
                        this.ShadowNoneItem.Checked = true;
                    }
                    else if (s.ShadowOffset == 5.0f && s.ShadowColor == Color.DarkGray && s.AlphaBlendShadowColor == 128)
                    {
                        if (s.ShadowDirection == ShadowDirection.Bottom)
                        {
                            this.ShadowBottomItem.Checked = true;
                        }
                        else if (s.ShadowDirection == ShadowDirection.BottomLeft)
                        {
                            this.ShadowBottomLeftItem.Checked = true;
                        }
                        else if (s.ShadowDirection == ShadowDirection.BottomRight)
                        {
                            this.ShadowBottomRightItem.Checked = true;
                        }
                        else if (s.ShadowDirection == ShadowDirection.Top)
                        {
                            this.ShadowTopItem.Checked = true;
                        }
                        else if (s.ShadowDirection == ShadowDirection.TopLeft)
                        {
                            this.ShadowTopLeftItem.Checked = true;
                        }
                        else if (s.ShadowDirection == ShadowDirection.TopRight)
                        {
                            this.ShadowTopRightItem.Checked = true;
                        }
                        else if (s.ShadowDirection == ShadowDirection.Left)
                        {
                            this.ShadowLeftItem.Checked = true;
                        }
                        else if (s.ShadowDirection == ShadowDirection.Right)
                        {
                            this.ShadowRightItem.Checked = true;
                        }
                    }
                    else
                    {
                        this.ShadowCustomItem.Checked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the active object when the Rotate submenu opens. The menu's items are not
        /// changed here.
        /// </summary>
        private void RotateMenu_DropDownOpened(System.Object sender, System.EventArgs e)
        {
            if (HasActiveShape())
            {
                PSObject sh = (PSObject)((IWindowlessChildSupport)owningControl).ActiveWindowlessObject;
            }
        }

        /// <summary>
        /// Unticks the five style items and ticks the one that matches. A DashStyle not listed,
        /// such as Custom, leaves all five unticked.
        /// </summary>
        private void OutlineStyleMenu_Opened(System.Object sender, System.EventArgs e)
        {
            if (HasActiveShape())
            {
                PSObject sh = (PSObject)((IWindowlessChildSupport)owningControl).ActiveWindowlessObject;
                if (sh is PSShape)
                {
                    PSShape s = (PSShape)sh;
                    DashStyle dResult = s.ShapeOutlineStyle;

                    this.DashOutlineItem.Checked = false;
                    this.DotOutlineItem.Checked = false;
                    this.DashDotOutlineItem.Checked = false;
                    this.DashDotDotOutlineItem.Checked = false;
                    this.SolidOutlineItem.Checked = false;

                    if (dResult == DashStyle.Dash)
                    {
                        this.DashOutlineItem.Checked = true;
                    }
                    else if (dResult == DashStyle.Dot)
                    {
                        this.DotOutlineItem.Checked = true;
                    }
                    else if (dResult == DashStyle.DashDot)
                    {
                        this.DashDotOutlineItem.Checked = true;
                    }
                    else if (dResult == DashStyle.DashDotDot)
                    {
                        this.DashDotDotOutlineItem.Checked = true;
                    }
                    else if (dResult == DashStyle.Solid)
                    {
                        this.SolidOutlineItem.Checked = true;
                    }
                }
            }
        }

        private void ThicknessNoneItem_Click(System.Object sender, System.EventArgs e)
        {
            // Thickness 0 goes through ApplyThickness like the other fixed values. Only -1 opens
            // the custom dialog.
            ApplyThickness(this.owningControl, 0, this.OwnsFocus);
        }

        private void Thickness1Item_Click(System.Object sender, System.EventArgs e)
        {
            ApplyThickness(this.owningControl, 1, this.OwnsFocus);
        }

        private void Thickness2Item_Click(System.Object sender, System.EventArgs e)
        {
            ApplyThickness(this.owningControl, 2, this.OwnsFocus);
        }

        private void Thickness3Item_Click(System.Object sender, System.EventArgs e)
        {
            ApplyThickness(this.owningControl, 3, this.OwnsFocus);
        }

        private void Thickness4Item_Click(System.Object sender, System.EventArgs e)
        {
            ApplyThickness(this.owningControl, 4, this.OwnsFocus);
        }

        private void Thickness5Item_Click(System.Object sender, System.EventArgs e)
        {
            ApplyThickness(this.owningControl, 5, this.OwnsFocus);
        }

        private void Thickness10Item_Click(System.Object sender, System.EventArgs e)
        {
            ApplyThickness(this.owningControl, 10, this.OwnsFocus);
        }

        /// <summary>
        /// Asks for a non-negative thickness, starting from the current value, and applies it with
        /// undo when available. Cancel or text that cannot be parsed changes nothing.
        /// </summary>
        private static void ThicknessCustom(System.Windows.Forms.Control sp, bool ownsFocus)
        {
            if (!IsShapeActive(sp))
            {
                return;
            }
            // Only a shape has an outline thickness, so any other active object ends the command
            // before the dialog is made.
            PSShape activeShape = ((IWindowlessChildSupport)sp).ActiveWindowlessObject as PSShape;
            if (activeShape == null)
            {
                return;
            }

            float dResult;

            TextInput tInput = new TextInput(false);
            ConfigureTextInput(tInput);
            ResourceManager rm = global::SpreadResources.ResourceStrings2;
            tInput.Text = rm.GetString("Dialog.ThicknessCustom.Title");
            tInput.TextInputPrompt.Text = rm.GetString("Dialog.ThicknessCustom.Prompt");
            // The input starts with the shape's current thickness in the float's default string
            // form.
            tInput.TextInputInputBox.Text = activeShape.ShapeOutlineThickness.ToString();
            tInput.NumbersOnly = true;
            tInput.AllowNegativeNumbers = false;
            if (tInput.ShowDialog(sp.FindForm()) == DialogResult.OK)
            {
                try
                {
                    dResult = Convert.ToSingle(tInput.TextInputInputBox.Text);
                }
                catch (OverflowException)
                {
                    // An overflowing entry becomes thickness 0.
                    dResult = 0;
                }
                catch (InvalidCastException)
                {
                    dResult = 0;
                }
                catch (FormatException)
                {
                    return;
                }
            }
            else
            {
                return;
            }

            // The active object is read again after the modal dialog closes, and that object is
            // the one that receives the new thickness.
            PSObject sh = (PSObject)((IWindowlessChildSupport)sp).ActiveWindowlessObject;

            // The test for 0 or more matters only on the overflow path, because negative input is
            // refused.
            if (sh is PSShape && dResult >= 0)
            {
                RalraNo spread = sp as RalraNo;
                if (spread != null && spread.AllowUndo)
                {
                    ChildChangeUndoAction cAction = new ChildChangeUndoAction(spread.ActiveSheet, sh);
                    cAction.Enabled = true;
                    ((PSShape)sh).ShapeOutlineThickness = dResult;
                    spread.UndoManager.PerformUndoAction(cAction);
                }
                else
                {
                    ((PSShape)sh).ShapeOutlineThickness = dResult;
                }

                RefreshControl(sp, ownsFocus);
            }
        }

        private void ThicknessCustomItem_Click(System.Object sender, System.EventArgs e)
        {
            ThicknessCustom(this.owningControl, this.OwnsFocus);
        }

        /// <summary>
        /// Sets the active shape's dash style. It returns early for no active object or an object
        /// that is not a PSShape.
        /// </summary>
        private static void SetOutlineStyle(System.Windows.Forms.Control sp, DashStyle s, bool ownsFocus)
        {
            if (!IsShapeActive(sp))
            {
                return;
            }

            PSObject sh = (PSObject)((IWindowlessChildSupport)sp).ActiveWindowlessObject;

            if (!(sh is PSShape))
            {
                return;
            }

            RalraNo spread = sp as RalraNo;
            if (spread != null && spread.AllowUndo)
            {
                ChildChangeUndoAction cAction = new ChildChangeUndoAction(spread.ActiveSheet, sh);
                cAction.Enabled = true;
                ((PSShape)sh).ShapeOutlineStyle = s;
                spread.UndoManager.PerformUndoAction(cAction);
            }
            else
            {
                ((PSShape)sh).ShapeOutlineStyle = s;
            }

            // RefreshControl gets the RalraNo cast here, so an owner that is not an RalraNo is
            // neither repainted nor focused by this method.
            RefreshControl(spread, ownsFocus);
        }

        private void SolidOutlineItem_Click(System.Object sender, System.EventArgs e)
        {
            SetOutlineStyle(this.owningControl, DashStyle.Solid, this.OwnsFocus);
        }

        private void DashOutlineItem_Click(System.Object sender, System.EventArgs e)
        {
            SetOutlineStyle(this.owningControl, DashStyle.Dash, this.OwnsFocus);
        }

        private void DotOutlineItem_Click(System.Object sender, System.EventArgs e)
        {
            SetOutlineStyle(this.owningControl, DashStyle.Dot, this.OwnsFocus);
        }

        private void DashDotOutlineItem_Click(System.Object sender, System.EventArgs e)
        {
            SetOutlineStyle(this.owningControl, DashStyle.DashDot, this.OwnsFocus);
        }

        private void DashDotDotOutlineItem_Click(System.Object sender, System.EventArgs e)
        {
            SetOutlineStyle(this.owningControl, DashStyle.DashDotDot, this.OwnsFocus);
        }

        /// <summary>
        /// Sets only ShadowDirection. The offset, color and alpha stay as they are, so
        /// ShadowMenu_Opened shows a preset only if those already match.
        /// </summary>
        private static void SetShadowDirection(System.Windows.Forms.Control sp, ShadowDirection s, bool ownsFocus)
        {
            if (!IsShapeActive(sp))
            {
                return;
            }

            PSObject sh = (PSObject)((IWindowlessChildSupport)sp).ActiveWindowlessObject;

            if (!(sh is PSShape))
            {
                return;
            }

            RalraNo spread = sp as RalraNo;
            if (spread != null && spread.AllowUndo)
            {
                ChildChangeUndoAction cAction = new ChildChangeUndoAction(spread.ActiveSheet, sh);
                cAction.Enabled = true;
                ((PSShape)sh).ShadowDirection = s;
                spread.UndoManager.PerformUndoAction(cAction);
            }
            else
            {
                ((PSShape)sh).ShadowDirection = s;
            }

            RefreshControl(sp, ownsFocus);
        }

        private void ShadowNoneItem_Click(System.Object sender, System.EventArgs e)
        {
            SetShadowDirection(this.owningControl, ShadowDirection.None, this.OwnsFocus);
        }

        private void ShadowRightItem_Click(System.Object sender, System.EventArgs e)
        {
            SetShadowDirection(this.owningControl, ShadowDirection.Right, this.OwnsFocus);
        }

        private void ShadowBottomRightItem_Click(System.Object sender, System.EventArgs e)
        {
            SetShadowDirection(this.owningControl, ShadowDirection.BottomRight, this.OwnsFocus);
        }

        private void ShadowBottomItem_Click(System.Object sender, System.EventArgs e)
        {
            SetShadowDirection(this.owningControl, ShadowDirection.Bottom, this.OwnsFocus);
        }

        private void ShadowBottomLeftItem_Click(System.Object sender, System.EventArgs e)
        {
            SetShadowDirection(this.owningControl, ShadowDirection.BottomLeft, this.OwnsFocus);
        }

        private void ShadowLeftItem_Click(System.Object sender, System.EventArgs e)
        {
            SetShadowDirection(this.owningControl, ShadowDirection.Left, this.OwnsFocus);
        }

        private void ShadowTopLeftItem_Click(System.Object sender, System.EventArgs e)
        {
            SetShadowDirection(this.owningControl, ShadowDirection.TopLeft, this.OwnsFocus);
        }

        private void ShadowTopItem_Click(System.Object sender, System.EventArgs e)
        {
            SetShadowDirection(this.owningControl, ShadowDirection.Top, this.OwnsFocus);
        }

        private void ShadowTopRightItem_Click(System.Object sender, System.EventArgs e)
        {
            SetShadowDirection(this.owningControl, ShadowDirection.TopRight, this.OwnsFocus);
        }

        /// <summary>
        /// Opens ShadowProps on the active PSShape. This method records no undo action and does not
        /// refresh the owner.
        /// </summary>
        private static void ShowShadowProperties(System.Windows.Forms.Control sp)
        {
            if (!IsShapeActive(sp))
            {
                return;
            }

            PSObject sh = (PSObject)((IWindowlessChildSupport)sp).ActiveWindowlessObject;

            if (!(sh is PSShape))
            {
                return;
            }

            ShadowProps tProps = new ShadowProps();
            tProps.Shape = (PSShape)sh;
            tProps.ShowDialog(sp.FindForm());
        }

        private void ShadowCustomItem_Click(System.Object sender, System.EventArgs e)
        {
            ShowShadowProperties(this.owningControl);
        }

        /// <summary>
        /// Uses the current owner, which is null when no IWindowlessChildSupport control was given.
        /// </summary>
        private bool HasActiveShape()
        {
            return IsShapeActive(this.owningControl);
        }

        /// <summary>
        /// True only when the control supports windowless children and has an active object that is
        /// neither a sticky-note comment nor a data-validation note.
        /// </summary>
        private static bool IsShapeActive(System.Windows.Forms.Control control)
        {
            var childSupport = control as IWindowlessChildSupport;
            if (childSupport != null && childSupport.ActiveWindowlessObject != null
                && !(childSupport.ActiveWindowlessObject is DrawingSpace.Internal.StickyNoteCommentBase)
                && !(childSupport.ActiveWindowlessObject is DataValidationNote))
            {
                return true;
            }
            return false;
        }

        #endregion

        #region Internal methods for the shared design-time interface

        /// <summary>
        /// Opens ShapeProps for so. The cast requires so to be a PSShape, and a null argument opens
        /// nothing.
        /// </summary>
        private static void ShowShapeProperties(System.Windows.Forms.Control sp, PSObject so)
        {
            if (so != null)
            {
                ShapeProps d = new ShapeProps(sp);
                d.Shape = (PSShape)so;
                d.ShowDialog(sp.FindForm());

            }
        }

        private void ShowProperties(PSObject s)
        {
            ShowShapeProperties(this.owningControl, s);
        }

        /// <summary>
        /// Updates the active object, then invalidates and updates the control so it repaints at
        /// once. When ownsFocus is false, focus moves to the control if it lacks it.
        /// </summary>
        private static void RefreshControl(System.Windows.Forms.Control sp, bool ownsFocus)
        {
            if (sp != null)
            {
                if (IsShapeActive(sp))
                {
                    ((IWindowlessChildSupport)sp).ActiveWindowlessObject.Update();
                }
                sp.Invalidate();
                sp.Update();
            }

            if (!ownsFocus)
            {
                if (sp != null && !sp.Focused)
                {
                    sp.Focus();
                }
            }
        }

        /// <summary>
        /// Uses the toolbar's own owner and OwnsFocus setting.
        /// </summary>
        private void RefreshOwner()
        {
            RefreshControl(this.owningControl, this.OwnsFocus);
        }

        /// <summary>
        /// Counts up from 1 until prefix plus n is not found in the container. This overload also
        /// repaints the owner and returns 1 when owner or container is null.
        /// </summary>
        private int GetNextNameIndex(string prefix)
        {
            int n = 1;
            if (this.owningControl != null && this.shapeContainer != null)
            {
                for (; this.shapeContainer.ContainedObjects.Find(prefix + n.ToString()) != null; n++)
                {
                }

                RefreshOwner();
            }
            return n;
        }

        /// <summary>
        /// The same search without the repaint. It returns 1 when either argument is null, even if
        /// names are taken.
        /// </summary>
        private static int GetNextNameIndex(System.Windows.Forms.Control control, PSContainer container, string prefix)
        {
            int n = 1;
            if (control != null && container != null)
            {
                for (; container.ContainedObjects.Find(prefix + n.ToString()) != null; n++)
                {
                }
            }
            return n;
        }

        /// <summary>
        /// Puts s into the container, makes it the active object, updates the button states and
        /// repaints. It does nothing while owner or container is null.
        /// </summary>
        private void AddShapeToContainer(PSObject s)
        {
            if (this.owningControl != null && this.shapeContainer != null)
            {
                // A shape bound for a SpreadShapesContainer goes through AddChildUndoAction when
                // undo is enabled, and through AddShape otherwise.
                if (this.shapeContainer is SpreadShapesContainer && s is PSShape)
                {
                    RalraNo spread = this.owningControl as RalraNo;
                    if (spread != null && spread.AllowUndo)
                    {
                        spread.UndoManager.PerformUndoAction(new AddChildUndoAction(spread.ActiveSheet, s));
                    }
                    else
                    {
                        ((SpreadShapesContainer)this.shapeContainer).AddShape((PSShape)s);
                    }
                }
                else
                {
                    // Other containers or objects are attached to the owner and added directly,
                    // without undo.
                    s.AttachOwner(owningControl, false, false);
                    this.shapeContainer.ContainedObjects.Add(s, true);
                }

                ((IWindowlessChildSupport)owningControl).ActiveWindowlessObject = s;
                // Runs after the new object is active, so the style buttons come back enabled.
                UpdateButtonStates();
                RefreshOwner();
            }
        }

        #endregion

        #region Shared interface

        /// <summary>
        /// Applies the shape command described by the event arguments to the active shape.
        /// </summary>
        public void SetShapeStyle(ShapeEventArgs e, bool isConfirm = true)
        {
            // Matches fixed command names. Spellings such as "OutLineColor" and "ThickNess" must
            // be given exactly as written, and unknown names do nothing.
            switch (e.ShapeType)
            {
                case "DeleteActive":
                    // The click handlers ignore their arguments, so null sender and args are
                    // enough here.
                    DeleteActiveItem_Click(null, null);
                    break;
                case "DeleteAll":
                    // isConfirm is used only by this case and lets callers delete everything
                    // without a prompt.
                    DeleteAllShapes(isConfirm);
                    break;
                case "BackColor":
                    SetBackColor(e.ShapeColor);
                    break;
                case "ForeColor":
                    SetForeColor(e.ShapeColor);
                    break;
                case "OutLineColor":
                    SetOutlineColor(e.ShapeColor);
                    break;
                case "ThickNess":
                    // ChildType carries menu-style values such as "2 pixels", which SetThickness
                    // maps to the matching handler.
                    SetThickness(e.ChildType);
                    break;
                case "OutLineStyle":
                    SetOutlineStyleByName(e.ChildType);
                    break;
                case "DropShadow":
                    SetDropShadow(e.ChildType);
                    break;
                case "BringToFront":
                    BringToFrontItem_Click(null, null);
                    break;
                case "SendToBack":
                    SendToBackItem_Click(null, null);
                    break;
                case "Rotate":
                    RotateShape(e.ChildType);
                    break;
                case "Flip":
                    FlipShape(e.ChildType);
                    break;
                case "Scale":
                    ScaleShape(e.ChildType);
                    break;
                case "Picture":
                    SetPictureItem_Click(null, null);
                    break;
                case "PictureClear":
                    ClearPictureItem_Click(null, null);
                    break;
                case "Property":
                    // Calls the parameterless overload, which shows the active shape or the
                    // container's last object.
                    ShowProperties();
                    break;
                case "Move":
                    MoveShape(e.ChildType);
                    break;
                case "StartAnnotationMode":
                    if (this.owningControl is RalraNo)
                    {
                        RalraNo spread = (RalraNo)this.owningControl;
                        spread.StartAnnotationMode();
                    }
                    break;
                case "StopAnnotationMode":
                    if (this.owningControl is RalraNo)
                    {
                        RalraNo spread = (RalraNo)this.owningControl;
                        spread.StopAnnotationMode();
                    }
                    break;
            }
        }

        /// <summary>
        /// Shows the properties dialog.
        /// </summary>
        public static void Property(RalraNo spread)
        {
            // Uses the active sheet's DrawingContainer for the fallback to the last object, and
            // passes false for ownsFocus, so the spread control gets focus afterwards.
            ShowPropertiesFor(spread, spread.ActiveSheet.DrawingContainer, false);
        }

        /// <summary>
        /// Sets the background color of the shape at design-time.
        /// </summary>
        public static void BackColor(RalraNo spread, Color color)
        {
            // false for ownsFocus means the spread control gets focus after the change.
            ApplyBackColor(spread, color, false);
        }

        /// <summary>
        /// Sets BackColor on the active PSShape with the usual undo pattern. Focus is restored only
        /// when an active object was found.
        /// </summary>
        private static void ApplyBackColor(System.Windows.Forms.Control rsp, System.Drawing.Color clr, bool ownsFocus)
        {
            if (!IsShapeActive(rsp))
            {
                return;
            }

            PSObject sh = (PSObject)((IWindowlessChildSupport)rsp).ActiveWindowlessObject;

            if (sh is PSShape)
            {
                RalraNo spread = rsp as RalraNo;
                if (spread != null && spread.AllowUndo)
                {
                    ChildChangeUndoAction cAction = new ChildChangeUndoAction(spread.ActiveSheet, sh);
                    cAction.Enabled = true;
                    sh.BackColor = clr;
                    spread.UndoManager.PerformUndoAction(cAction);
                }
                else
                {
                    sh.BackColor = clr;
                }
            }

            if (!ownsFocus && rsp != null)
            {
                rsp.Focus();
            }
        }

        /// <summary>
        /// Sets the foreground color of the shape at design-time.
        /// </summary>
        public static void ForeColor(RalraNo spread, Color color)
        {
            // ApplyForeColor does not check for an active shape, so the caller needs one.
            ApplyForeColor(spread, color);
        }

        /// <summary>
        /// Reads the active object directly. A null or non-PSShape object skips the change, and no
        /// repaint or focus change follows.
        /// </summary>
        private static void ApplyForeColor(System.Windows.Forms.Control rsp, System.Drawing.Color color)
        {
            PSObject sh = (PSObject)((IWindowlessChildSupport)rsp).ActiveWindowlessObject;

            if (sh is PSShape)
            {
                RalraNo spread = rsp as RalraNo;
                if (spread != null && spread.AllowUndo)
                {
                    ChildChangeUndoAction cAction = new ChildChangeUndoAction(spread.ActiveSheet, sh);
                    cAction.Enabled = true;
                    sh.ForeColor = color;
                    spread.UndoManager.PerformUndoAction(cAction);
                }
                else
                {
                    sh.ForeColor = color;
                }
            }
        }

        /// <summary>
        /// Sets the outline color of the shape at design-time.
        /// </summary>
        public static void OutlineColor(RalraNo spread, Color color)
        {
            ApplyOutlineColor(spread, color);
        }

        /// <summary>
        /// Takes the interface rather than a Control, so the RalraNo cast below decides whether
        /// undo applies.
        /// </summary>
        private static void ApplyOutlineColor(IWindowlessChildSupport rsp, System.Drawing.Color color)
        {
            PSObject sh = (PSObject)rsp.ActiveWindowlessObject;

            if (sh is PSShape)
            {
                RalraNo spread = rsp as RalraNo;
                if (spread != null && spread.AllowUndo)
                {
                    ChildChangeUndoAction cAction = new ChildChangeUndoAction(spread.ActiveSheet, sh);
                    cAction.Enabled = true;
                    ((PSShape)sh).ShapeOutlineColor = color;
                    spread.UndoManager.PerformUndoAction(cAction);
                }
                else
                {
                    ((PSShape)sh).ShapeOutlineColor = color;
                }
            }
        }

        /// <summary>
        /// Sets the outline thickness of the shape.
        /// </summary>
        /// <param name="thickness">0 for None, 1 for 1 pixel, 2 for 2 pixels, 3 for 3 pixels, 4 for 4 pixels, 5 for 5 pixels, 10 for 10 pixels, or -1 for custom thickness.</param>
        public static void Thickness(RalraNo spread, float thickness)
        {
            // -1 opens the custom dialog. Any other value, including ones not in the menu, is
            // applied as it is.
            ApplyThickness(spread, thickness, false);
        }

        /// <summary>
        /// The -1 check comes before the active-shape check, because ThicknessCustom does its own
        /// guard.
        /// </summary>
        private static void ApplyThickness(System.Windows.Forms.Control sp, float thickness, bool ownsFocus)
        {
            if (thickness == -1)
            {
                ThicknessCustom(sp, ownsFocus);
                return;
            }

            if (!IsShapeActive(sp))
            {
                return;
            }

            PSObject sh = (PSObject)((IWindowlessChildSupport)sp).ActiveWindowlessObject;

            if (sh is PSShape)
            {
                RalraNo spread = sp as RalraNo;
                if (spread != null && spread.AllowUndo)
                {
                    ChildChangeUndoAction cAction = new ChildChangeUndoAction(spread.ActiveSheet, sh);
                    cAction.Enabled = true;
                    ((PSShape)sh).ShapeOutlineThickness = thickness;
                    spread.UndoManager.PerformUndoAction(cAction);
                }
                else
                {
                    ((PSShape)sh).ShapeOutlineThickness = thickness;
                }

                RefreshControl(sp, ownsFocus);
            }
        }

        /// <summary>
        /// Sets the outline style of the shape.
        /// </summary>
        public static void OutlineStyle(RalraNo spread, string outLineStyle)
        {
            // Accepts "Solid", "Dash", "Dot", "DashDot" or "DashDotDot". Any other string changes
            // nothing.
            ApplyOutlineStyle(outLineStyle, spread, false);
        }

        private static void ApplyOutlineStyle(string style, System.Windows.Forms.Control control, bool ownsFocus)
        {
            switch (style)
            {
                case "Solid":
                    SetOutlineStyle(control, DashStyle.Solid, ownsFocus);
                    break;
                case "Dash":
                    SetOutlineStyle(control, DashStyle.Dash, ownsFocus);
                    break;
                case "Dot":
                    SetOutlineStyle(control, DashStyle.Dot, ownsFocus);
                    break;
                case "DashDot":
                    SetOutlineStyle(control, DashStyle.DashDot, ownsFocus);
                    break;
                case "DashDotDot":
                    SetOutlineStyle(control, DashStyle.DashDotDot, ownsFocus);
                    break;
            }
        }

        /// <summary>
        /// Sets the drop shadow for the shape.
        /// </summary>
        public static void DropShadow(RalraNo spread, string dropShadow)
        {
            ApplyDropShadow(dropShadow, spread, false);
        }

        /// <summary>
        /// Maps names to ShadowDirection values. "Custom..." opens the shadow dialog, and unknown
        /// names do nothing.
        /// </summary>
        private static void ApplyDropShadow(string direction, System.Windows.Forms.Control control, bool ownsFocus)
        {
            switch (direction)
            {
                case "None":
                    SetShadowDirection(control, ShadowDirection.None, ownsFocus);
                    break;
                case "Right":
                    SetShadowDirection(control, ShadowDirection.Right, ownsFocus);
                    break;
                case "Bottom":
                    SetShadowDirection(control, ShadowDirection.Bottom, ownsFocus);
                    break;
                case "BottomLeft":
                    SetShadowDirection(control, ShadowDirection.BottomLeft, ownsFocus);
                    break;
                case "Left":
                    SetShadowDirection(control, ShadowDirection.Left, ownsFocus);
                    break;
                case "TopLeft":
                    SetShadowDirection(control, ShadowDirection.TopLeft, ownsFocus);
                    break;
                case "Top":
                    SetShadowDirection(control, ShadowDirection.Top, ownsFocus);
                    break;
                case "TopRight":
                    SetShadowDirection(control, ShadowDirection.TopRight, ownsFocus);
                    break;
                case "BottomRight":
                    SetShadowDirection(control, ShadowDirection.BottomRight, ownsFocus);
                    break;
                case "Custom...":
                    ShowShadowProperties(control);
                    break;
            }
        }

        /// <summary>
        /// Brings the shape to the front.
        /// </summary>
        public static void BringToFront(RalraNo spread)
        {
            // Passes true for ownsFocus, so unlike the other static commands no focus change is
            // forced.
            BringShapeToFront(spread, spread.ActiveSheet.DrawingContainer, true);
        }

        /// <summary>
        /// Sends the shape to the back.
        /// </summary>
        public static void SendToBack(RalraNo spread)
        {
            // Passes false for ownsFocus, so the spread control gets focus after the reorder.
            SendShapeToBack(spread, spread.ActiveSheet.DrawingContainer, false);
        }

        /// <summary>
        /// Rotates the shape by a specified angle. 0, 5, 45, 90, 180, 270, or -1 to open the custom angle dialog box.
        /// </summary>
        public static void Rotate(RalraNo spread, float angle)
        {
            ApplyRotation(spread, angle, false);
        }

        /// <summary>
        /// -1 opens the custom dialog, 0 sets an absolute angle of 0, and other values rotate
        /// relative to the current angle.
        /// </summary>
        private static void ApplyRotation(System.Windows.Forms.Control sp, float angle, bool ownsFocus)
        {
            if (angle == -1)
            {
                // The custom dialog always receives false for ownsFocus, whatever the caller
                // passed.
                RotateCustom(sp, false);
                return;
            }

            if (!IsShapeActive(sp))
            {
                return;
            }

            PSObject sh = (PSObject)((IWindowlessChildSupport)sp).ActiveWindowlessObject;

            if (sh is PSShape)
            {
                RalraNo spread = sp as RalraNo;
                if (spread != null && spread.AllowUndo)
                {
                    ChildChangeUndoAction cAction = new ChildChangeUndoAction(spread.ActiveSheet, sh);
                    cAction.Enabled = true;
                    // Reset assigns RotationAngle, while every other angle goes through Rotate. A
                    // shape at 30 degrees ends at 0 on reset.
                    if (angle == 0)
                    {
                        ((PSShape)sh).RotationAngle = 0;
                    }
                    else
                    {
                        ((PSShape)sh).Rotate(angle);
                    }
                    spread.UndoManager.PerformUndoAction(cAction);
                }
                else if (angle == 0)
                {
                    ((PSShape)sh).RotationAngle = 0;
                }
                else
                {
                    ((PSShape)sh).Rotate(angle);
                }

                RefreshControl(sp, ownsFocus);
            }
        }

        /// <summary>
        /// Flips the shape either horizontally or vertically.
        /// </summary>
        /// <param name="horizontal">Specifies whether the shape should be flipped horizontally or vertically.</param>
        public static void Flip(RalraNo spread, bool horizontal = true)
        {
            ApplyFlip(spread, horizontal, false);
        }

        /// <summary>
        /// true flips across the vertical axis through FlipShapeHorizontal, and false calls
        /// FlipShapeVertical.
        /// </summary>
        private static void ApplyFlip(System.Windows.Forms.Control sp, bool horizontal, bool ownsFocus)
        {
            if (!IsShapeActive(sp))
            {
                return;
            }

            PSObject sh = (PSObject)((IWindowlessChildSupport)sp).ActiveWindowlessObject;

            if (sh is PSShape)
            {
                RalraNo spread = sp as RalraNo;
                if (spread != null && spread.AllowUndo)
                {
                    ChildChangeUndoAction cAction = new ChildChangeUndoAction(spread.ActiveSheet, sh);
                    cAction.Enabled = true;
                    if (horizontal)
                    {
                        ((PSShape)sh).FlipShapeHorizontal();
                    }
                    else
                    {
                        ((PSShape)sh).FlipShapeVertical();
                    }
                    spread.UndoManager.PerformUndoAction(cAction);
                }
                else if (horizontal)
                {
                    ((PSShape)sh).FlipShapeHorizontal();
                }
                else
                {
                    ((PSShape)sh).FlipShapeVertical();
                }

                RefreshControl(sp, ownsFocus);
            }
        }

        /// <summary>
        /// Scales the shape by a specified value. 0 opens the dialog box for a custom value.
        /// </summary>
        public static void Scale(RalraNo spread, float scaleValue)
        {
            ApplyScale(spread, scaleValue, false);
        }

        /// <summary>
        /// A scale of 0 opens the percentage dialog. Any other value multiplies both axes by it.
        /// </summary>
        private static void ApplyScale(System.Windows.Forms.Control sp, float scale, bool ownsFocus)
        {
            if (scale == 0)
            {
                ScaleCustom(sp, false);
                return;
            }

            if (!IsShapeActive(sp))
            {
                return;
            }

            PSObject sh = (PSObject)((IWindowlessChildSupport)sp).ActiveWindowlessObject;

            if (sh is PSShape)
            {
                RalraNo spread = sp as RalraNo;
                if (spread != null && spread.AllowUndo)
                {
                    ChildChangeUndoAction cAction = new ChildChangeUndoAction(spread.ActiveSheet, sh);
                    cAction.Enabled = true;
                    // On the undo path an exception from Scale is shown in a message box, and the
                    // undo action is still performed.
                    try
                    {
                        ((PSShape)sh).Scale(scale, scale);
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                    }
                    spread.UndoManager.PerformUndoAction(cAction);
                }
                else
                {
                    ((PSShape)sh).Scale(scale, scale);
                }

                RefreshControl(sp, ownsFocus);
            }
        }

        /// <summary>
        /// Sets or clears the picture of the shape (an image to be drawn over its surface).
        /// </summary>
        public static void Picture(RalraNo spread, bool isSet = true)
        {
            ApplyPicture(spread, isSet, false);
        }

        /// <summary>
        /// false clears the picture. true opens a file dialog and loads the chosen file as the
        /// active shape's Picture.
        /// </summary>
        private static void ApplyPicture(System.Windows.Forms.Control sp, bool isSet, bool ownsFocus)
        {
            if (!isSet)
            {
                ClearPicture(sp, ownsFocus);
                return;
            }

            ResourceManager rm = global::SpreadResources.ResourceStrings2;

            try
            {
                if (IsShapeActive(sp))
                {
                    PSObject sh = (PSObject)((IWindowlessChildSupport)sp).ActiveWindowlessObject;
                    if (sh is PSShape)
                    {
                        OpenFileDialog fd = new OpenFileDialog();
                        fd.CheckFileExists = true;
                        fd.DefaultExt = "bmp";
                        fd.Multiselect = false;
                        // The filter and title come from resources. FilterIndex 0 is below the
                        // dialog's first index of 1.
                        fd.Filter = rm.GetString("Menu.Picture.OpenFileDlgFilter");
                        fd.FilterIndex = 0;
                        fd.Title = rm.GetString("Menu.Picture.OpenFileDlgText");

                        // The file is loaded only after OK, with the dialog owned by the control's
                        // form.
                        if (DialogResult.OK == fd.ShowDialog(sp.FindForm()))
                        {
                            RalraNo spread = sp as RalraNo;
                            if (spread != null && spread.AllowUndo)
                            {
                                ChildChangeUndoAction cAction = new ChildChangeUndoAction(spread.ActiveSheet, sh);
                                cAction.Enabled = true;
                                ((PSShape)sh).Picture = System.Drawing.Image.FromFile(fd.FileName);
                                spread.UndoManager.PerformUndoAction(cAction);
                            }
                            else
                            {
                                ((PSShape)sh).Picture = System.Drawing.Image.FromFile(fd.FileName);
                            }

                            RefreshControl(sp, ownsFocus);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the dialog or from loading the image is shown with a
                // localized title, and the shape keeps its old picture.
                System.Windows.Forms.MessageBox.Show(ex.Message, rm.GetString("DrawingToolBarErrorTitle"));
            }
        }

        /// <summary>
        /// Sets Picture to null on the active PSShape, with undo when available.
        /// </summary>
        private static void ClearPicture(System.Windows.Forms.Control sp, bool ownsFocus)
        {
            if (!IsShapeActive(sp))
            {
                return;
            }

            PSObject sh = (PSObject)((IWindowlessChildSupport)sp).ActiveWindowlessObject;

            if (!(sh is PSShape))
            {
                return;
            }

            RalraNo spread = sp as RalraNo;
            if (spread != null && spread.AllowUndo)
            {
                ChildChangeUndoAction cAction = new ChildChangeUndoAction(spread.ActiveSheet, sh);
                cAction.Enabled = true;
                ((PSShape)sh).Picture = null;
                spread.UndoManager.PerformUndoAction(cAction);
            }
            else
            {
                ((PSShape)sh).Picture = null;
            }

            // The RalraNo cast is passed on, so an owner that is not an RalraNo is neither
            // repainted nor focused here.
            RefreshControl(spread, ownsFocus);
        }

        /// <summary>
        /// Moves the shape in a specified direction.
        /// </summary>
        public static void Move(RalraNo spread, string direction)
        {
            // Diagonal moves make two separate nudges, vertical first and then horizontal, each
            // with its own undo entry. Unknown directions are ignored.
            switch (direction)
            {
                case "Up":
                    NudgeVertical(spread, -1, false);
                    break;
                case "Down":
                    NudgeVertical(spread, +1, false);
                    break;
                case "RightDown":
                    NudgeVertical(spread, +1, false);
                    NudgeHorizontal(spread, +1, false);
                    break;
                case "Right":
                    NudgeHorizontal(spread, +1, false);
                    break;
                case "RightUp":
                    NudgeVertical(spread, -1, false);
                    NudgeHorizontal(spread, +1, false);
                    break;
                case "LeftUp":
                    NudgeVertical(spread, -1, false);
                    NudgeHorizontal(spread, -1, false);
                    break;
                case "LeftDown":
                    NudgeVertical(spread, +1, false);
                    NudgeHorizontal(spread, -1, false);
                    break;
                case "Left":
                    NudgeHorizontal(spread, -1, false);
                    break;
            }
        }

        /// <summary>
        /// Opens the property dialog for the active shape, or else for the container's last object.
        /// Nothing opens for an empty container.
        /// </summary>
        private static void ShowPropertiesFor(System.Windows.Forms.Control sp, PSContainer container, bool ownsFocus)
        {
            if (!IsShapeActive(sp))
            {
                if (container.ContainedObjects.Count > 0)
                {
                    ShowShapeProperties(sp, (PSObject)container.ContainedObjects[container.ContainedObjects.Count - 1]);
                }
            }
            else
            {
                ShowShapeProperties(sp, (PSObject)((IWindowlessChildSupport)sp).ActiveWindowlessObject);
            }

            // Unlike RefreshControl, this method moves focus without repainting.
            if (!ownsFocus && sp != null && !sp.Focused)
            {
                sp.Focus();
            }
        }

        private void ShowProperties()
        {
            ShowPropertiesFor(this.owningControl, this.shapeContainer, this.OwnsFocus);
        }

        /// <summary>
        /// Goes through the click handlers so the toolbar's OwnsFocus applies. For diagonals the
        /// horizontal nudge runs first, the opposite order from the static Move.
        /// </summary>
        private void MoveShape(string direction)
        {
            switch (direction)
            {
                case "Right":
                    NudgeRightItem_Click(null, null);
                    break;
                case "RightDown":
                    NudgeRightItem_Click(null, null);
                    NudgeDownItem_Click(null, null);
                    break;
                case "RightUp":
                    NudgeRightItem_Click(null, null);
                    NudgeUpItem_Click(null, null);
                    break;
                case "Left":
                    NudgeLeftItem_Click(null, null);
                    break;
                case "LeftUp":
                    NudgeLeftItem_Click(null, null);
                    NudgeUpItem_Click(null, null);
                    break;
                case "LeftDown":
                    NudgeLeftItem_Click(null, null);
                    NudgeDownItem_Click(null, null);
                    break;
                case "Down":
                    NudgeDownItem_Click(null, null);
                    break;
                case "Up":
                    NudgeUpItem_Click(null, null);
                    break;
            }
        }

        /// <summary>
        /// Keys have no space before the percent sign, as in "10%", unlike the menu texts.
        /// </summary>
        private void ScaleShape(string value)
        {
            switch (value)
            {
                case "10%":
                    Scale10Item_Click(null, null);
                    break;
                case "25%":
                    Scale25Item_Click(null, null);
                    break;
                case "50%":
                    Scale50Item_Click(null, null);
                    break;
                case "75%":
                    Scale75Item_Click(null, null);
                    break;
                case "150%":
                    Scale150Item_Click(null, null);
                    break;
                case "200%":
                    Scale200Item_Click(null, null);
                    break;
                case "300%":
                    Scale300Item_Click(null, null);
                    break;
                case "Custom...":
                    ScaleCustomItem_Click(null, null);
                    break;
            }
        }

        private void FlipShape(string direction)
        {
            switch (direction)
            {
                case "Horizontal":
                    FlipHorizontalItem_Click(null, null);
                    break;
                case "Vertical":
                    FlipVerticalItem_Click(null, null);
                    break;
            }
        }

        /// <summary>
        /// "1" goes to Rotate1Item_Click, which rotates by one degree through its own code, not
        /// through ApplyRotation.
        /// </summary>
        private void RotateShape(string value)
        {
            switch (value)
            {
                case "Reset":
                    RotateResetItem_Click(null, null);
                    break;
                case "1":
                    Rotate1Item_Click(null, null);
                    break;
                case "5":
                    Rotate5Item_Click(null, null);
                    break;
                case "45":
                    Rotate45Item_Click(null, null);
                    break;
                case "90":
                    Rotate90Item_Click(null, null);
                    break;
                case "180":
                    Rotate180Item_Click(null, null);
                    break;
                case "270":
                    Rotate270Item_Click(null, null);
                    break;
                case "Custom...":
                    RotateCustomItem_Click(null, null);
                    break;
            }
        }

        private void SetDropShadow(string direction)
        {
            ApplyDropShadow(direction, this.owningControl, this.OwnsFocus);
        }

        private void SetOutlineStyleByName(string style)
        {
            ApplyOutlineStyle(style, this.owningControl, this.OwnsFocus);
        }

        /// <summary>
        /// The keys are fixed English strings, and they do not follow the localized menu texts.
        /// </summary>
        private void SetThickness(string value)
        {
            switch (value)
            {
                case "None":
                    ThicknessNoneItem_Click(null, null);
                    break;
                case "1 pixel":
                    Thickness1Item_Click(null, null);
                    break;
                case "2 pixels":
                    Thickness2Item_Click(null, null);
                    break;
                case "3 pixels":
                    Thickness3Item_Click(null, null);
                    break;
                case "4 pixels":
                    Thickness4Item_Click(null, null);
                    break;
                case "5 pixels":
                    Thickness5Item_Click(null, null);
                    break;
                case "10 pixels":
                    Thickness10Item_Click(null, null);
                    break;
                case "Custom...":
                    ThicknessCustomItem_Click(null, null);
                    break;
            }
        }

        #endregion

        #region Specialty methods

        /// <summary>
        /// Opens SymbolDialog for the owner, passing the previously chosen symbol and the caret
        /// position of the cell editor when the owner is in edit mode.
        /// </summary>
        public void ShowSymbolDialog()
        {
            RalraNo spread = this.owningControl as RalraNo;
            int startPos = -1;
            // The owner has to be an RalraNo, because its EditMode is read before anything else.
            if (spread.EditMode)
            {
                if (spread.EditingControl is FarPoint.Win.Spread.CellType.GeneralEditor)
                {
                    startPos = (spread.EditingControl as FarPoint.Win.Spread.CellType.GeneralEditor).SelectionStart;
                }
                else if (spread.EditingControl is global::CellEditor)
                {
                    startPos = (spread.EditingControl as global::CellEditor).SelectionStart;
                }
            }
            // startPos stays -1 outside edit mode, or when the editor is neither of the two types
            // checked above.
            SymbolDialog symbolForm = new SymbolDialog(spread, initSymbol,startPos);
            // A new dialog and a new handler are created on each call. The handler stores the
            // final symbol for the next call.
            symbolForm.FormClosing += new FormClosingEventHandler(symbolForm_FormClosing);
            symbolForm.ShowDialog();
        }

        void symbolForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Reads InitSymbol from the closing dialog, so the next ShowSymbolDialog starts from
            // it.
            this.initSymbol = ((SymbolDialog)sender).InitSymbol;
        }

        #endregion

        #region Shapes Only

        /// <summary>
        /// Creates a shape by name and returns it without adding it to any container. The caller
        /// has to place it.
        /// </summary>
        public static PSShape AddShape(RalraNo spread, string ShapeType)
        {
            // The active sheet's container is used only to find a free name.
            SpreadShapesContainer container = spread.ActiveSheet.DrawingContainer;

            switch (ShapeType)
            {
                case "Line1":
                    // "Line1" has no arrowheads and "Line2" has a start arrow. No key gives an end
                    // arrow.
                    return CreateLine(spread, container, 0);
                case "Line2":
                    return CreateLine(spread, container, 1);
                case "Banner":
                    return CreateBanner(spread, container);
                case "EditorCallout":
                    return CreateEditorCallout(spread, container);
                case "Polygon":
                    return CreatePolygon(spread, container);
                case "Burst":
                    return CreateBurst(spread, container);
                case "Ellipse":
                    return CreateEllipse(spread, container);
                case "Chevron":
                    return CreateChevron(spread, container);
                case "Diamond":
                    return CreateDiamond(spread, container);
                case "Checkmark":
                    return CreateCheckmark(spread, container);
                case "Crescent":
                    return CreateCrescent(spread, container);
                case "Donut":
                    return CreateDonut(spread, container);
                case "Heart":
                    return CreateHeart(spread, container);
                case "LightningBolt":
                    return CreateLightningBolt(spread, container);
                case "X":
                    return CreateX(spread, container);
                case "UniversalNo":
                    return CreateUniversalNo(spread, container);
                case "Triangle":
                    return CreateTriangle(spread, container);
                case "FivePointStar":
                    return CreateFivePointStar(spread, container);
                case "Arc":
                    return CreateArc(spread, container);
                case "Rectangle":
                    return CreateRectangle(spread, container);
                case "RoundedRectangle":
                    return CreateRoundedRectangle(spread, container);
                case "Balloon1":
                    // The balloon numbers do not follow menu order: 1 is Caption, 2 Exclamation, 3
                    // Square and 4 Thought.
                    return CreateBalloon(spread, container, BalloonKind.Caption, true);
                case "Balloon2":
                    return CreateBalloon(spread, container, BalloonKind.Exclamation, true);
                case "Balloon3":
                    return CreateBalloon(spread, container, BalloonKind.Square, true);
                case "Balloon4":
                    return CreateBalloon(spread, container, BalloonKind.Thought, true);
                case "Arrow1":
                    // Arrow numbering also differs from menu order, with 3 as TwoWay and 4 as
                    // Bent.
                    return CreateArrow(spread, container, ArrowKind.Straight);
                case "Arrow2":
                    return CreateArrow(spread, container, ArrowKind.Curved);
                case "Arrow3":
                    return CreateArrow(spread, container, ArrowKind.TwoWay);
                case "Arrow4":
                    return CreateArrow(spread, container, ArrowKind.Bent);
                case "Arrow5":
                    return CreateArrow(spread, container, ArrowKind.ThreeWay);
                case "Arrow6":
                    return CreateArrow(spread, container, ArrowKind.FourWay);
                case "Arrow7":
                    return CreateArrow(spread, container, ArrowKind.Callout);
                case "Image":
                    // "Image" and "WordArt" open dialogs and return null when the user cancels.
                    return CreateImage(spread, container);
                case "WordArt":
                    return CreateText(spread, container);
            }

            // Unknown names return null.
            return null;
        }

        /// <summary>
        /// Uses the same names as the static overload, but each shape is added to the container and
        /// made active.
        /// </summary>
        public void AddShape(string ShapeType)
        {
            switch (ShapeType)
            {
                case "Line1":
                    AddLine(0);
                    break;
                case "Line2":
                    AddLine(1);
                    break;
                case "Banner":
                    AddBanner();
                    break;
                case "EditorCallout":
                    AddEditorCallout();
                    break;
                case "Polygon":
                    AddPolygon();
                    break;
                case "Burst":
                    AddBurst();
                    break;
                case "Ellipse":
                    AddEllipse();
                    break;
                case "Chevron":
                    AddChevron();
                    break;
                case "Diamond":
                    AddDiamond();
                    break;
                case "Checkmark":
                    AddCheckmark();
                    break;
                case "Crescent":
                    AddCrescent();
                    break;
                case "Donut":
                    AddDonut();
                    break;
                case "Heart":
                    AddHeart();
                    break;
                case "LightningBolt":
                    AddLightningBolt();
                    break;
                case "X":
                    AddX();
                    break;
                case "UniversalNo":
                    AddUniversalNo();
                    break;
                case "Triangle":
                    AddTriangle();
                    break;
                case "FivePointStar":
                    AddFivePointStar();
                    break;
                case "Arc":
                    AddArc();
                    break;
                case "Rectangle":
                    AddRectangle();
                    break;
                case "RoundedRectangle":
                    AddRoundedRectangle();
                    break;
                case "Balloon1":
                    AddBalloon(BalloonKind.Caption, true);
                    break;
                case "Balloon2":
                    AddBalloon(BalloonKind.Exclamation, true);
                    break;
                case "Balloon3":
                    AddBalloon(BalloonKind.Square, true);
                    break;
                case "Balloon4":
                    AddBalloon(BalloonKind.Thought, true);
                    break;
                case "Arrow1":
                    AddArrow(ArrowKind.Straight);
                    break;
                case "Arrow2":
                    AddArrow(ArrowKind.Curved);
                    break;
                case "Arrow3":
                    AddArrow(ArrowKind.TwoWay);
                    break;
                case "Arrow4":
                    AddArrow(ArrowKind.Bent);
                    break;
                case "Arrow5":
                    AddArrow(ArrowKind.ThreeWay);
                    break;
                case "Arrow6":
                    AddArrow(ArrowKind.FourWay);
                    break;
                case "Arrow7":
                    AddArrow(ArrowKind.Callout);
                    break;
                case "Image":
                    AddImage();
                    break;
                case "WordArt":
                    AddText();
                    break;
            }
        }

        /// <summary>
        /// A 75x75 ellipse named "ellipse" plus the first free index.
        /// </summary>
        private static PSShape CreateEllipse(RalraNo spread, PSContainer container)
        {
            EllipseShape result = new EllipseShape();

            result.Redraw = false;
            result.Name = "ellipse" + GetNextNameIndex(spread, container, "ellipse");

            Point point = GetDefaultChartLocation(spread);

            // Unlike the shapes that keep their own default size, the ellipse gets a fixed 75x75
            // box.
            result.SetBounds(point.X, point.Y, 75, 75);
            result.Redraw = true;

            return result;
        }

        private void AddEllipse()
        {
            AddShapeToContainer(CreateEllipse((RalraNo)owningControl, this.shapeContainer));
        }

        /// <summary>
        /// A 100x100 rectangle named "rectangle" plus the first free index.
        /// </summary>
        private static PSShape CreateRectangle(RalraNo spread, PSContainer container)
        {
            RectangleShape result = new RectangleShape();

            result.Redraw = false;
            result.Name = "rectangle" + GetNextNameIndex(spread, container, "rectangle");

            Point point = GetDefaultChartLocation(spread);

            result.SetBounds(point.X, point.Y, 100, 100);
            result.Redraw = true;

            return result;
        }

        private void AddRectangle()
        {
            AddShapeToContainer(CreateRectangle((RalraNo)owningControl, this.shapeContainer));
        }

        /// <summary>
        /// Uses the prefix "roundrectangle", so its numbering runs separately from that of plain
        /// rectangles.
        /// </summary>
        private static PSShape CreateRoundedRectangle(RalraNo spread, PSContainer container)
        {
            RoundedRectangleShape result = new RoundedRectangleShape();

            result.Redraw = false;
            result.Name = "roundrectangle" + GetNextNameIndex(spread, container, "roundrectangle");

            Point point = GetDefaultChartLocation(spread);

            result.SetBounds(point.X, point.Y, 100, 100);
            result.Redraw = true;

            return result;
        }

        private void AddRoundedRectangle()
        {
            AddShapeToContainer(CreateRoundedRectangle((RalraNo)owningControl, this.shapeContainer));
        }

        /// <summary>
        /// Lets the user pick an image file and wraps it in a borderless RectangleShape sized to
        /// the image. It returns null on cancel or failure.
        /// </summary>
        private static PSShape CreateImage(RalraNo spread, PSContainer container)
        {
            OpenFileDialog fd = new OpenFileDialog();
            fd.CheckFileExists = true;
            fd.DefaultExt = "bmp";
            fd.Multiselect = false;
            ResourceManager rm = global::SpreadResources.ResourceStrings2;
            fd.Filter = rm.GetString("Menu.Picture.OpenFileDlgFilter");
            fd.FilterIndex = 0;
            fd.Title = rm.GetString("Dialog.Image.Title");

            try
            {
                if (DialogResult.OK == fd.ShowDialog(spread.FindForm()))
                {
                    RectangleShape result = new RectangleShape();

                    result.Redraw = false;
                    result.Name = "image" + GetNextNameIndex(spread, container, "image");
                    // Transparent fill and outline leave only the background image visible.
                    result.BackColor = Color.Transparent;
                    // The image is stretched over the shape. Color.Magenta is passed as the
                    // Picture's third argument.
                    result.BackgroundImage = new Picture(System.Drawing.Image.FromFile(fd.FileName), RenderStyle.Stretch, Color.Magenta);
                    result.ShapeOutlineColor = Color.Transparent;

                    Point point = GetDefaultChartLocation(spread);

                    // The bounds take the image's pixel size, so a 320x200 file gives a 320x200
                    // shape.
                    result.SetBounds(point.X, point.Y,
                        result.BackgroundImage.Image.Width,
                        result.BackgroundImage.Image.Height);
                    result.Redraw = true;

                    return result;
                }
            }
            catch (Exception ex)
            {
                // Load errors are shown in a message box, and the method then returns null.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }

            return null;
        }

        private void AddImage()
        {
            // A null result means the user cancelled or loading failed, and nothing is added.
            PSShape p = CreateImage((RalraNo)owningControl, this.shapeContainer);

            if (p != null)
            {
                AddShapeToContainer(p);
            }
        }

        /// <summary>
        /// Takes any Control, since it only names and positions the line. capStyle values other
        /// than 1 and 2 give a plain line.
        /// </summary>
        private static LineShape CreateLine(System.Windows.Forms.Control control, PSContainer container, int capStyle)
        {
            LineShape result = new LineShape();

            result.Redraw = false;
            result.Name = "line" + GetNextNameIndex(control, container, "line");

            if (capStyle == 1)
            {
                result.StartCap = LineCap.ArrowAnchor;
            }
            else if (capStyle == 2)
            {
                result.EndCap = LineCap.ArrowAnchor;
            }

            // A 1-pixel line on a transparent background.
            result.Thickness = 1.0f;
            result.BackColor = Color.Transparent;

            Point point = GetDefaultChartLocation(control);

            // A 100x20 box at the default location.
            result.SetBounds(point.X, point.Y, 100, 20);
            result.Redraw = true;

            return result;
        }

        private void AddLine(int capStyle)
        {
            LineShape sh = CreateLine((RalraNo)owningControl, this.shapeContainer, capStyle);
            AddShapeToContainer(sh);
        }

        /// <summary>
        /// Uses the prefix "star" and a fixed 96x96 box.
        /// </summary>
        private static PSShape CreateFivePointStar(RalraNo spread, PSContainer container)
        {
            FivePointStarShape result = new FivePointStarShape();

            result.Redraw = false;
            result.Name = "star" + GetNextNameIndex(spread, container, "star");

            Point point = GetDefaultChartLocation(spread);
            result.SetBounds(point.X, point.Y, 96, 96);
            result.Redraw = true;

            return result;
        }

        private void AddFivePointStar()
        {
            AddShapeToContainer(CreateFivePointStar((RalraNo)owningControl, this.shapeContainer));
        }

        /// <summary>
        /// Asks for the text and font first. On OK it builds a 300x60 TextShape, and on cancel it
        /// refocuses the owner and returns null.
        /// </summary>
        private static PSShape CreateText(RalraNo spread, PSContainer container)
        {
            TextShape result = new TextShape();

            result.Redraw = false;
            result.Name = "text" + GetNextNameIndex(spread, container, "text");

            TextAndFont taf = new TextAndFont();
            // The dialog starts with the control default font and the text "Sample Text".
            taf.SelectedFont = Control.DefaultFont;
            taf.TextString = "Sample Text";

            if (taf.ShowDialog(spread.FindForm()) == DialogResult.OK)
            {
                result.Text = taf.TextString;
                result.Font = taf.SelectedFont;
                Point point = GetDefaultChartLocation(spread);
                result.SetBounds(point.X, point.Y, 300, 60);
                result.Redraw = true;

                return result;
            }
            else
            {
                // The shape built above is discarded on cancel, so its Redraw stays false without
                // effect.
                spread.Focus();
                return null;
            }
        }

        private void AddText()
        {
            PSShape p = CreateText((RalraNo)owningControl, this.shapeContainer);
            if (p != null)
            {
                AddShapeToContainer(p);
            }
        }

        /// <summary>
        /// A chevron at 100x80.
        /// </summary>
        private static PSShape CreateChevron(RalraNo spread, PSContainer container)
        {
            ChevronShape result = new ChevronShape();

            result.Redraw = false;
            result.Name = "chevron" + GetNextNameIndex(spread, container, "chevron");
            Point point = GetDefaultChartLocation(spread);
            result.SetBounds(point.X, point.Y, 100, 80);
            result.Redraw = true;

            return result;
        }

        private void AddChevron()
        {
            AddShapeToContainer(CreateChevron((RalraNo)owningControl, this.shapeContainer));
        }

        /// <summary>
        /// Triangle, diamond, checkmark and X all use a fixed 100x100 box.
        /// </summary>
        private static PSShape CreateTriangle(RalraNo spread, PSContainer container)
        {
            TriangleShape result = new TriangleShape();

            result.Redraw = false;
            result.Name = "triangle" + GetNextNameIndex(spread, container, "triangle");

            Point point = GetDefaultChartLocation(spread);

            result.SetBounds(point.X, point.Y, 100, 100);
            result.Redraw = true;

            return result;
        }

        private void AddTriangle()
        {
            AddShapeToContainer(CreateTriangle((RalraNo)owningControl, this.shapeContainer));
        }

        private static PSShape CreateDiamond(RalraNo spread, PSContainer container)
        {
            DiamondShape result = new DiamondShape();

            result.Redraw = false;
            result.Name = "diamond" + GetNextNameIndex(spread, container, "diamond");

            Point point = GetDefaultChartLocation(spread);

            result.SetBounds(point.X, point.Y, 100, 100);
            result.Redraw = true;

            return result;
        }

        private void AddDiamond()
        {
            AddShapeToContainer(CreateDiamond((RalraNo)owningControl, this.shapeContainer));
        }

        private static PSShape CreateCheckmark(RalraNo spread, PSContainer container)
        {
            CheckmarkShape result = new CheckmarkShape();

            result.Redraw = false;
            result.Name = "checkmark" + GetNextNameIndex(spread, container, "checkmark");

            Point point = GetDefaultChartLocation(spread);

            result.SetBounds(point.X, point.Y, 100, 100);
            result.Redraw = true;

            return result;
        }

        private void AddCheckmark()
        {
            AddShapeToContainer(CreateCheckmark((RalraNo)owningControl, this.shapeContainer));
        }

        private static PSShape CreateX(RalraNo spread, PSContainer container)
        {
            XShape result = new XShape();

            result.Redraw = false;
            result.Name = "x" + GetNextNameIndex(spread, container, "x");

            Point point = GetDefaultChartLocation(spread);

            result.SetBounds(point.X, point.Y, 100, 100);
            result.Redraw = true;

            return result;
        }

        private void AddX()
        {
            AddShapeToContainer(CreateX((RalraNo)owningControl, this.shapeContainer));
        }

        /// <summary>
        /// Asks for a number of sides, starting at 5, and builds a 100x100 MultiSideShape. Cancel
        /// or text that cannot be parsed returns null.
        /// </summary>
        private static PSShape CreatePolygon(RalraNo spread, PSContainer container)
        {
            int result;

            TextInput tInput = new TextInput(false);
            ConfigureTextInput(tInput);
            ResourceManager rm = global::SpreadResources.ResourceStrings2;
            tInput.Text = rm.GetString("Dialog.Polygon.Title");
            tInput.TextInputPrompt.Text = rm.GetString("Dialog.Polygon.Prompt");
            tInput.TextInputInputBox.Text = "5";
            tInput.NumbersOnly = true;
            tInput.AllowNegativeNumbers = false;
            if (tInput.ShowDialog(spread.FindForm()) == DialogResult.OK)
            {
                try
                {
                    result = Convert.ToInt32(tInput.TextInputInputBox.Text);
                }
                catch (OverflowException)
                {
                    // An overflowing entry falls back to 8 sides.
                    result = 8;
                }
                catch (InvalidCastException)
                {
                    result = 8;
                }
                catch (FormatException)
                {
                    return null;
                }
            }
            else
            {
                return null;
            }

            MultiSideShape result2 = new MultiSideShape();

            result2.Redraw = false;
            // Sides is set before the name and bounds, while Redraw is still false.
            result2.Sides = result;
            result2.Name = "multiside" + GetNextNameIndex(spread, container, "multiside");

            Point point = GetDefaultChartLocation(spread);
            result2.SetBounds(point.X, point.Y, 100, 100);
            result2.Redraw = true;

            return result2;
        }

        private void AddPolygon()
        {
            PSShape p = CreatePolygon((RalraNo)owningControl, this.shapeContainer);
            if (p != null)
            {
                AddShapeToContainer(p);
            }
        }

        /// <summary>
        /// Builds the arrow shape that matches kind at the default location. It returns null for a
        /// kind not listed.
        /// </summary>
        private static PSShape CreateArrow(RalraNo spread, PSContainer container, ArrowKind kind)
        {
            switch (kind)
            {
                case ArrowKind.Straight:
                 {
                    ArrowShape result = new ArrowShape();

                    result.Redraw = false;
                    result.Name = "arrow" + GetNextNameIndex(spread, container, "arrow");

                    Point point = GetDefaultChartLocation(spread);

                    // The straight arrow gets a fixed 120x35 box, and the curved and bent arrows
                    // get 100x100.
                    result.SetBounds(point.X, point.Y, 120, 35);
                    result.Redraw = true;

                    return result;
                }

                case ArrowKind.Curved:
                 {
                    CurvedArrowShape result = new CurvedArrowShape();

                    result.Redraw = false;
                    result.Name = "curvearrow" + GetNextNameIndex(spread, container, "curvearrow");

                    Point point = GetDefaultChartLocation(spread);

                    result.SetBounds(point.X, point.Y, 100, 100);
                    result.Redraw = true;

                    return result;
                }

                case ArrowKind.Bent:
                 {
                    BentArrowShape result = new BentArrowShape();

                    result.Redraw = false;
                    result.Name = "bentarrow" + GetNextNameIndex(spread, container, "bentarrow");

                    Point point = GetDefaultChartLocation(spread);

                    result.SetBounds(point.X, point.Y, 100, 100);
                    result.Redraw = true;

                    return result;
                }

                case ArrowKind.TwoWay:
                 {
                    TwoWayArrowShape result = new TwoWayArrowShape();

                    result.Redraw = false;
                    result.Name = "twowayarrow" + GetNextNameIndex(spread, container, "twowayarrow");

                    Point point = GetDefaultChartLocation(spread);

                    // The two-way, three-way, four-way and callout arrows keep their own default
                    // sizes.
                    result.SetBounds(point.X, point.Y, result.Width, result.Height);
                    result.Redraw = true;

                    return result;
                }

                case ArrowKind.ThreeWay:
                 {
                    ThreeWayArrowShape result = new ThreeWayArrowShape();

                    result.Redraw = false;
                    result.Name = "threewayarrow" + GetNextNameIndex(spread, container, "threewayarrow");

                    Point point = GetDefaultChartLocation(spread);

                    result.SetBounds(point.X, point.Y, result.Width, result.Height);
                    result.Redraw = true;

                    return result;
                }

                case ArrowKind.FourWay:
                 {
                    FourWayArrowShape result = new FourWayArrowShape();

                    result.Redraw = false;
                    result.Name = "fourwayarrow" + GetNextNameIndex(spread, container, "fourwayarrow");

                    Point point = GetDefaultChartLocation(spread);

                    result.SetBounds(point.X, point.Y, result.Width, result.Height);
                    result.Redraw = true;

                    return result;
                }

                case ArrowKind.Callout:
                 {
                    CalloutArrowShape result = new CalloutArrowShape();

                    result.Redraw = false;
                    result.Name = "calloutarrow" + GetNextNameIndex(spread, container, "calloutarrow");

                    Point point = GetDefaultChartLocation(spread);

                    result.SetBounds(point.X, point.Y, result.Width, result.Height);
                    result.Redraw = true;

                    return result;
                }

                default:
                    return null;
            }
        }

        private void AddArrow(ArrowKind kind)
        {
            AddShapeToContainer(CreateArrow((RalraNo)owningControl, this.shapeContainer, kind));
        }

        /// <summary>
        /// Builds a balloon with sample text and a PaleGoldenrod fill with black text. The size
        /// depends on the kind.
        /// </summary>
        private static PSShape CreateBalloon(RalraNo spread, PSContainer container, BalloonKind kind, bool showText)
        {
            if (kind == BalloonKind.Caption)
            {
                CaptionBalloonShape result = new CaptionBalloonShape();

                result.Redraw = false;
                result.Name = "captionballoon" + GetNextNameIndex(spread, container, "captionballoon");
                result.Text = "So I said...";
                result.BackColor = Color.PaleGoldenrod;
                result.ForeColor = Color.Black;
                Point point = GetDefaultChartLocation(spread);
                // Caption and thought balloons are 250x150.
                result.SetBounds(point.X, point.Y, 250, 150);
                result.Redraw = true;

                return result;
            }

            if (kind == BalloonKind.Thought)
            {
                ThoughtBalloonShape result = new ThoughtBalloonShape();

                result.Redraw = false;
                result.Name = "thoughtballoon" + GetNextNameIndex(spread, container, "thoughtballoon");
                result.Text = "Hmmm...";
                result.BackColor = Color.PaleGoldenrod;
                result.ForeColor = Color.Black;
                Point point = GetDefaultChartLocation(spread);
                result.SetBounds(point.X, point.Y, 250, 150);
                result.Redraw = true;

                return result;
            }

            if (kind == BalloonKind.Exclamation)
            {
                ExclamationBalloonShape result = new ExclamationBalloonShape();

                result.Redraw = false;
                result.Name = "exclamationballoon" + GetNextNameIndex(spread, container, "exclamationballoon");
                result.Text = "Yikes!";
                result.BackColor = Color.PaleGoldenrod;
                result.ForeColor = Color.Black;
                Point point = GetDefaultChartLocation(spread);
                // The exclamation balloon is 200x200.
                result.SetBounds(point.X, point.Y, 200, 200);
                result.Redraw = true;

                return result;
            }

            if (kind == BalloonKind.Square)
            {
                SquareCaptionBalloonShape result = new SquareCaptionBalloonShape();

                result.Redraw = false;
                result.Name = "squareballoon" + GetNextNameIndex(spread, container, "squareballoon");
                result.Text = "Seriously...";
                result.BackColor = Color.PaleGoldenrod;
                result.ForeColor = Color.Black;
                Point point = GetDefaultChartLocation(spread);
                // The square balloon keeps its own default size.
                result.SetBounds(point.X, point.Y, result.Width, result.Height);
                result.Redraw = true;

                return result;
            }

            // A kind outside the four tested values gives null.
            return null;
        }

        private void AddBalloon(BalloonKind kind, bool showText)
        {
            AddShapeToContainer(CreateBalloon((RalraNo)owningControl, this.shapeContainer, kind, showText));
        }

        #endregion

        #region Non-Editable

        /// <summary>
        /// Enables the style buttons only while a non-note object is active.
        /// </summary>
        private void UpdateButtonStates()
        {
            bool enable = HasActiveShape();
            EnableShapeButtons(enable);
        }

        /// <summary>
        /// Only the style and Properties buttons change. The shape-creating buttons stay enabled.
        /// </summary>
        private void EnableShapeButtons(bool enable)
        {
            this.BackColorButton.Enabled = enable;
            this.ForeColorButton.Enabled = enable;
            this.OutlineColorButton.Enabled = enable;
            this.ThicknessButton.Enabled = enable;
            this.OutlineStyleButton.Enabled = enable;
            this.ShadowButton.Enabled = enable;
            this.ShadowButton.Enabled = enable;
            this.PropertiesButton.Enabled = enable;
        }

        /// <summary>
        /// Every activation of the toolbar window brings the buttons back in line with the current
        /// selection.
        /// </summary>
        private void DrawingToolbar_Activated(object sender, System.EventArgs e)
        {
            UpdateButtonStates();
        }

        /// <summary>
        /// Disables the style buttons when the shape that raised the event is no longer in the
        /// container. Nothing here enables them again.
        /// </summary>
        void _DrawingContainer_Changed(object sender, System.EventArgs e)
        {
            if (sender is PSShape && !shapeContainer.ContainedObjects.Contains(sender))
            {
                EnableShapeButtons(false);
            }
        }

        /// <summary>
        /// Loads every menu text and tooltip from ResourceStrings2 and keeps that manager in
        /// resourceManager for later prompts.
        /// </summary>
        private void SetLanguage()
        {
            resourceManager = global::SpreadResources.ResourceStrings2;
            AutoShapeMenu.Text = resourceManager.GetString("AutoShape");
            LineMenu.Text = resourceManager.GetString("AutoShape.Line");
            NormalLineItem.Text = resourceManager.GetString("AutoShape.Line.Normal");
            StartArrowItem.Text = resourceManager.GetString("AutoShape.Line.StartArrow");
            EndArrowItem.Text = resourceManager.GetString("AutoShape.Line.EndArrow");
            RectangleMenu.Text = resourceManager.GetString("AutoShape.Rectangle");
            DefaultRectangleItem.Text = resourceManager.GetString("AutoShape.Rectangle.Default");
            RoundedRectangleItem.Text = resourceManager.GetString("AutoShape.Rectangle.Rounded");
            EllipseItem.Text = resourceManager.GetString("AutoShape.Ellipse");
            StarMenu.Text = resourceManager.GetString("AutoShape.Star");
            TriangleItem.Text = resourceManager.GetString("AutoShape.Triangle");
            PolygonItem.Text = resourceManager.GetString("AutoShape.Polygon");
            DiamondItem.Text = resourceManager.GetString("AutoShape.Diamond");
            TextItem.Text = resourceManager.GetString("AutoShape.Text");
            ArrowMenu.Text = resourceManager.GetString("AutoShape.Arrow");
            StraightArrowItem.Text = resourceManager.GetString("AutoShape.Arrow.Straight");
            CurvedArrowItem.Text = resourceManager.GetString("AutoShape.Arrow.Curved");
            BalloonMenu.Text = resourceManager.GetString("AutoShape.Balloon");
            CaptionBalloonItem.Text = resourceManager.GetString("AutoShape.Balloon.Caption");
            ThoughtBalloonItem.Text = resourceManager.GetString("AutoShape.Balloon.Thought");
            ExclamationBalloonItem.Text = resourceManager.GetString("AutoShape.Balloon.Exclamation");
            ChevronItem.Text = resourceManager.GetString("AutoShape.Chevron");
            CheckmarkItem.Text = resourceManager.GetString("AutoShape.Checkmark");
            XItem.Text = resourceManager.GetString("AutoShape.X");
            OrderMenu.Text = resourceManager.GetString("Menu.Order");
            BringToFrontItem.Text = resourceManager.GetString("Menu.Order.BringToFront");
            SendToBackItem.Text = resourceManager.GetString("Menu.Order.SendToBack");
            NudgeMenu.Text = resourceManager.GetString("Menu.Nudge");
            NudgeUpItem.Text = resourceManager.GetString("Menu.Nudge.Up");
            NudgeDownItem.Text = resourceManager.GetString("Menu.Nudge.Down");
            NudgeLeftItem.Text = resourceManager.GetString("Menu.Nudge.Left");
            NudgeRightItem.Text = resourceManager.GetString("Menu.Nudge.Right");
            RotateMenu.Text = resourceManager.GetString("Menu.Rotate");
            RotateResetItem.Text = resourceManager.GetString("Menu.Rotate.Reset");
            Rotate5Item.Text = resourceManager.GetString("Menu.Rotate.5Degrees");
            Rotate45Item.Text = resourceManager.GetString("Menu.Rotate.45Degrees");
            Rotate90Item.Text = resourceManager.GetString("Menu.Rotate.90Degrees");
            Rotate180Item.Text = resourceManager.GetString("Menu.Rotate.180Degrees");
            Rotate270Item.Text = resourceManager.GetString("Menu.Rotate.270Degrees");
            RotateCustomItem.Text = resourceManager.GetString("Menu.Rotate.Custom");
            FlipMenu.Text = resourceManager.GetString("Menu.Flip");
            FlipHorizontalItem.Text = resourceManager.GetString("Menu.Flip.Horizontal");
            FlipVerticalItem.Text = resourceManager.GetString("Menu.Flip.Vertical");
            ScaleMenu.Text = resourceManager.GetString("Menu.Scale");
            Scale10Item.Text = resourceManager.GetString("Menu.Scale.10");
            Scale25Item.Text = resourceManager.GetString("Menu.Scale.25");
            Scale50Item.Text = resourceManager.GetString("Menu.Scale.50");
            Scale75Item.Text = resourceManager.GetString("Menu.Scale.75");
            Scale150Item.Text = resourceManager.GetString("Menu.Scale.150");
            Scale200Item.Text = resourceManager.GetString("Menu.Scale.200");
            Scale300Item.Text = resourceManager.GetString("Menu.Scale.300");
            ScaleCustomItem.Text = resourceManager.GetString("Menu.Scale.Custom");
            PictureMenu.Text = resourceManager.GetString("Menu.Picture");
            SetPictureItem.Text = resourceManager.GetString("Menu.Picture.Set");
            ClearPictureItem.Text = resourceManager.GetString("Menu.Picture.Clear");
            DeleteMenu.Text = resourceManager.GetString("Menu.Delete");
            DeleteActiveItem.Text = resourceManager.GetString("Menu.Delete.Active");
            DeleteAllItem.Text = resourceManager.GetString("Menu.Delete.All");
            ThicknessNoneItem.Text = resourceManager.GetString("Menu.Thickness.None");
            Thickness1Item.Text = resourceManager.GetString("Menu.Thickness.1Pixel");
            Thickness2Item.Text = resourceManager.GetString("Menu.Thickness.2Pixel");
            Thickness3Item.Text = resourceManager.GetString("Menu.Thickness.3Pixel");
            Thickness4Item.Text = resourceManager.GetString("Menu.Thickness.4Pixel");
            Thickness5Item.Text = resourceManager.GetString("Menu.Thickness.5Pixel");
            Thickness10Item.Text = resourceManager.GetString("Menu.Thickness.10Pixel");
            ThicknessCustomItem.Text = resourceManager.GetString("Menu.Thickness.Custom");
            SolidOutlineItem.Text = resourceManager.GetString("Menu.Outline.Solid");
            DashOutlineItem.Text = resourceManager.GetString("Menu.Outline.Dash");
            DotOutlineItem.Text = resourceManager.GetString("Menu.Outline.Dot");
            DashDotOutlineItem.Text = resourceManager.GetString("Menu.Outline.DashDot");
            DashDotDotOutlineItem.Text = resourceManager.GetString("Menu.Outline.DashDotDot");
            ShadowNoneItem.Text = resourceManager.GetString("Menu.Shadow.None");
            ShadowRightItem.Text = resourceManager.GetString("Menu.Shadow.Right");
            ShadowBottomRightItem.Text = resourceManager.GetString("Menu.Shadow.BottomRight");
            ShadowBottomItem.Text = resourceManager.GetString("Menu.Shadow.Bottom");
            ShadowBottomLeftItem.Text = resourceManager.GetString("Menu.Shadow.BottomLeft");
            ShadowLeftItem.Text = resourceManager.GetString("Menu.Shadow.Left");
            ShadowTopLeftItem.Text = resourceManager.GetString("Menu.Shadow.TopLeft");
            ShadowTopItem.Text = resourceManager.GetString("Menu.Shadow.Top");
            ShadowTopRightItem.Text = resourceManager.GetString("Menu.Shadow.TopRight");
            ShadowCustomItem.Text = resourceManager.GetString("Menu.Shadow.Custom");
            LineButton.ToolTipText = resourceManager.GetString("Menu.Line.Tip");
            RectangleButton.ToolTipText = resourceManager.GetString("Menu.Rectangle.Tip");
            EllipseButton.ToolTipText = resourceManager.GetString("Menu.Ellipse.Tip");
            ImageButton.ToolTipText = resourceManager.GetString("Menu.Image.Tip");
            TextButton.ToolTipText = resourceManager.GetString("Menu.Text.Tip");
            BackColorButton.ToolTipText = resourceManager.GetString("Menu.BackColor.Tip");
            OutlineColorButton.ToolTipText = resourceManager.GetString("Menu.OutlineColor.Tip");
            ForeColorButton.ToolTipText = resourceManager.GetString("Menu.ForeColor.Tip");
            ThicknessButton.ToolTipText = resourceManager.GetString("Menu.Thickness.Tip");
            OutlineStyleButton.ToolTipText = resourceManager.GetString("Menu.Outline.Tip");
            ShadowButton.ToolTipText = resourceManager.GetString("Menu.Shadow.Tip");
            DrawButton.Text = resourceManager.GetString("Menu.Draw");
            DrawButton.ToolTipText = resourceManager.GetString("Menu.Draw.Tip");
            PropertiesButton.Text = resourceManager.GetString("Menu.Properties");
            PropertiesButton.ToolTipText = resourceManager.GetString("Menu.Properties.Tip");
            RotateHorizontalItem.Text = resourceManager.GetString("Menu.Rotate.Horizontal");
            RotateVerticalItem.Text = resourceManager.GetString("Menu.Rotate.Vertical");
            Rotate1Item.Text = resourceManager.GetString("Menu.Rotate.1Degree");
            // The window caption also comes from resources, replacing the designer's
            // "DrawingToolbar".
            this.Text = resourceManager.GetString("DrawingToolbar.Title");
            BentArrowItem.Text = resourceManager.GetString("AutoShape.Arrow.Bent");
            SquareBalloonItem.Text = resourceManager.GetString("AutoShape.Balloon.Square");
            CalloutArrowItem.Text = resourceManager.GetString("AutoShape.Arrow.Callout");
            TwoWayArrowItem.Text = resourceManager.GetString("AutoShape.Arrow.TwoWay");
            ThreeWayArrowItem.Text = resourceManager.GetString("AutoShape.Arrow.ThreeWay");
            FourWayArrowItem.Text = resourceManager.GetString("AutoShape.Arrow.FourWay");
            SpecialMenu.Text = resourceManager.GetString("AutoShape.Special");
            UniversalNoItem.Text = resourceManager.GetString("AutoShape.UniversalNo");
            DonutItem.Text = resourceManager.GetString("AutoShape.Donut");
            ArcItem.Text = resourceManager.GetString("AutoShape.Arc");
            BannerItem.Text = resourceManager.GetString("AutoShape.Banner");
            LightningBoltItem.Text = resourceManager.GetString("AutoShape.LightningBolt");
            HeartItem.Text = resourceManager.GetString("AutoShape.Heart");
            CrescentItem.Text = resourceManager.GetString("AutoShape.Crescent");
            FivePointStarItem.Text = resourceManager.GetString("AutoShape.Star.FivePoint");
            BurstItem.Text = resourceManager.GetString("AutoShape.Star.Burst");
            EditorCalloutItem.Text = resourceManager.GetString("AutoShape.EditorCallout");
            // Requires AnnotationModeButton to exist already, which is why the constructor creates
            // it before calling this method.
            AnnotationModeButton.ToolTipText = resourceManager.GetString("Menu.AnnotationMode");
        }

        /// <summary>
        /// Fits MainToolStrip to its items and gives the rest of the panel width to
        /// SupplementToolStrip, placed right after it.
        /// </summary>
        private void ToolbarPanel_SizeChanged(System.Object sender, System.EventArgs e)
        {
            int iDrawWidth = 0;
            foreach (ToolStripItem item in this.MainToolStrip.Items)
            {
                // Item widths are added up. Widths of 60, 6 and 80 give a MainToolStrip width of
                // 146.
                iDrawWidth += item.Bounds.Width;
            }
            
            this.MainToolStrip.Width = iDrawWidth;

            this.SupplementToolStrip.Left = this.MainToolStrip.Left + this.MainToolStrip.Width;
            // With a panel 700 pixels wide, the supplement strip starts at the main strip's left
            // edge plus 146 and is 554 pixels wide.
            this.SupplementToolStrip.Width = this.ToolbarPanel.Width - this.MainToolStrip.Width;
        }

        #endregion

        #region Rotate 

        /// <summary>
        /// Rotates the active shape by one degree relative to its current angle, with the usual
        /// undo pattern, and then repaints the owner.
        /// </summary>
        private void Rotate1Item_Click(System.Object sender, System.EventArgs e)
        {
            if (HasActiveShape())
            {
                PSObject sh = (PSObject)((IWindowlessChildSupport)owningControl).ActiveWindowlessObject;
                if (sh is PSShape)
                {
                    RalraNo spread = owningControl as RalraNo;
                    if (spread != null && spread.AllowUndo)
                    {
                        ChildChangeUndoAction cAction = new ChildChangeUndoAction(spread.ActiveSheet, sh);
                        cAction.Enabled = true;
                        ((PSShape)sh).Rotate(1);
                        spread.UndoManager.PerformUndoAction(cAction);
                    }
                    else
                    {
                        ((PSShape)sh).Rotate(1);
                    }

                    RefreshOwner();
                }
            }
        }

        /// <summary>
        /// Sets an absolute angle of 0, the same result as Reset.
        /// </summary>
        private void RotateHorizontalItem_Click(System.Object sender, System.EventArgs e)
        {
            if (HasActiveShape())
            {
                PSObject sh = (PSObject)((IWindowlessChildSupport)owningControl).ActiveWindowlessObject;
                if (sh is PSShape)
                {
                    RalraNo spread = owningControl as RalraNo;
                    if (spread != null && spread.AllowUndo)
                    {
                        ChildChangeUndoAction cAction = new ChildChangeUndoAction(spread.ActiveSheet, sh);
                        cAction.Enabled = true;
                        ((PSShape)sh).RotationAngle = 0;
                        spread.UndoManager.PerformUndoAction(cAction);
                    }
                    else
                    {
                        ((PSShape)sh).RotationAngle = 0;
                    }

                    RefreshOwner();
                }
            }
        }

        /// <summary>
        /// Sets an absolute angle of 90, whatever the shape's current angle is.
        /// </summary>
        private void RotateVerticalItem_Click(System.Object sender, System.EventArgs e)
        {
            if (HasActiveShape())
            {
                PSObject sh = (PSObject)((IWindowlessChildSupport)owningControl).ActiveWindowlessObject;
                if (sh is PSShape)
                {
                    RalraNo spread = owningControl as RalraNo;
                    if (spread != null && spread.AllowUndo)
                    {
                        ChildChangeUndoAction cAction = new ChildChangeUndoAction(spread.ActiveSheet, sh);
                        cAction.Enabled = true;
                        ((PSShape)sh).RotationAngle = 90;
                        spread.UndoManager.PerformUndoAction(cAction);
                    }
                    else
                    {
                        ((PSShape)sh).RotationAngle = 90;
                    }

                    RefreshOwner();
                }
            }
        }

        #endregion
	}
}
