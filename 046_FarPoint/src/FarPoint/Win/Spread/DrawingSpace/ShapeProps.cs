/*
 * Runs a modal editor for one drawing shape: a property grid edits a preview copy of the shape, a
 * drawing surface inside the "Preview" group box draws that copy, and the edited shape is touched
 * only when the dialog closes with OK. The Shape setter must run before the dialog is shown,
 * because it builds the preview by serializing the shape to XML and loading it back as a new
 * object, then scales and positions it to fit. Grid edits go to the preview and are checked in the
 * value-changed and name-changing handlers. On an OK close the closing handler calls applyChanges,
 * which copies the preview's XML back onto the shape, either through an undo action on the owning
 * spread or directly.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Resources;
using FarPoint.Win.Spread;

using FarPoint.Win.Spread.DrawingSpace.Internal;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.UndoRedo;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// Shape props editor form. 
    /// PropertyGrid control and preview canvas are embedded.
    /// </summary>
    public class ShapeProps : Form
    {
        #region Member Variables
		private System.ComponentModel.Container components = null;
        /// <summary>
        /// Shape being edited; it keeps its values until applyChanges copies the preview onto it.
        /// </summary>
        private PSShape elem = null;		// To be edited.
        /// <summary>
        /// Separate copy of the edited shape built from its XML; every grid edit and every preview
        /// drawing uses this object.
        /// </summary>
        private PSShape preview = null;	// Bind to PropertyGrid.				
        private System.Windows.Forms.PropertyGrid pgShape;		
		internal System.Windows.Forms.Button okButton;
		internal System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.GroupBox shapePreview;
        private Control owner = null;
        private DrawingSurface2 previewArea;
        /// <summary>
        /// Together with x, height and width, the edited shape's bounds as they were when Shape was
        /// set; the scaling code and the no-undo branch of applyChanges read them back.
        /// </summary>
        private int y;
        private int x;
        private int height;
        internal System.Windows.Forms.Button backColorButton;
        private System.Windows.Forms.ContextMenuStrip previewPropertyGridMenu;
        private System.Windows.Forms.ToolStripMenuItem resetLabelItem;
        private int width;
        /// <summary>
        /// Last Text value of the preview that was not blank, used to undo a blank entry in the
        /// property grid.
        /// </summary>
        private string text;
        #endregion	//Member Variables

        #region Constructor/Destructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public ShapeProps()
        {
            InitializeComponent();
            // Inset the surface in the group box: 5 px on each side and 15 px at the top for the
            // caption; with the 232x288 client area this gives bounds (5, 15, 222, 268).
            this.previewArea = new DrawingSurface2();         
            Rectangle clientRect = this.shapePreview.ClientRectangle;
            this.previewArea.SetBounds(clientRect.X + 5, clientRect.Y + 15, clientRect.Width - 10, clientRect.Height - 20);
            this.shapePreview.Controls.Add(previewArea);

            // Right-clicking the grid opens the single "Reset Selected Property" item.
            this.pgShape.ContextMenuStrip = this.previewPropertyGridMenu;

        }

        public ShapeProps(Control control)
            : this()
        {

            // The owner decides which branch applyChanges takes: undo-tracked when it is a RalraNo
            // with AllowUndo, direct otherwise.
            this.owner = control;
        }

		/// <summary>
		/// Cleanup any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
			base.Dispose( disposing );
        }

        #endregion	// Constructor/Destructor

        #region InitializeComponent
        private void InitializeComponent()
		{
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.pgShape = new System.Windows.Forms.PropertyGrid();
            this.shapePreview = new System.Windows.Forms.GroupBox();
            this.backColorButton = new System.Windows.Forms.Button();
            this.previewPropertyGridMenu = new System.Windows.Forms.ContextMenuStrip();
            this.resetLabelItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.okButton.Location = new System.Drawing.Point(306, 304);
            this.okButton.Name = "ShapePropsOKButton";
            this.okButton.Size = new System.Drawing.Size(80, 24);
            this.okButton.TabIndex = 2;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.shapePropsOKButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cancelButton.Location = new System.Drawing.Point(392, 304);
            this.cancelButton.Name = "ShapePropsCancelButton";
            this.cancelButton.Size = new System.Drawing.Size(80, 24);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler(this.shapePropsCancelButton_Click);
            // 
            // pgShape
            // 
            this.pgShape.BackColor = System.Drawing.SystemColors.Control;
            this.pgShape.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.pgShape.Location = new System.Drawing.Point(248, 8);
            this.pgShape.Name = "pgShape";
            this.pgShape.Size = new System.Drawing.Size(224, 288);
            this.pgShape.TabIndex = 0;
            this.pgShape.LostFocus += new System.EventHandler(this.pgShape_LostFocus);
            this.pgShape.PropertyValueChanged += new PropertyValueChangedEventHandler(pgShape_ProertyValueChanged);
            // 
            // shapePreview
            // 
            this.shapePreview.BackColor = System.Drawing.SystemColors.Control;
            this.shapePreview.Location = new System.Drawing.Point(8, 8);
            this.shapePreview.Name = "shapePreview";
            this.shapePreview.Size = new System.Drawing.Size(232, 288);
            this.shapePreview.TabIndex = 4;
            this.shapePreview.TabStop = false;
            this.shapePreview.Text = "Preview";
            // 
            // backColorButton
            // 
            this.backColorButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.backColorButton.Location = new System.Drawing.Point(8, 304);
            this.backColorButton.Name = "shapePreviewBCButton";
            this.backColorButton.Size = new System.Drawing.Size(232, 24);
            this.backColorButton.TabIndex = 1;
            this.backColorButton.Text = "Preview Area Background Color";
            this.backColorButton.Click += new System.EventHandler(this.shapePreviewBCButton_Click);
            // 
            // previewPropertyGridMenu
            // 
            this.previewPropertyGridMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.resetLabelItem});
            // 
            // resetLabelItem
            // 
            this.resetLabelItem.Text = "Reset Selected Property";
            this.resetLabelItem.Click += new System.EventHandler(this.resetLabelItem_Click);
            // 
            // ShapeProps
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(482, 332);
            this.Controls.Add(this.backColorButton);
            this.Controls.Add(this.shapePreview);
            this.Controls.Add(this.pgShape);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ShapeProps";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Shape Properties";
            this.Load += new System.EventHandler(this.ShapeProps_Load);
            this.Closing += new CancelEventHandler(this.ShapeProps_Closing);
            this.ResumeLayout(false);

        } //End InitializeComponent
        #endregion //InitializeComponent

        #region Properties

        /// <summary>
        /// Owner as a RalraNo, or null when the dialog was opened without one.
        /// </summary>
        internal RalraNo SpreadControl
        {
            get
            {
                if (this.owner is RalraNo)
                {
                    return this.owner as RalraNo;
                }
                else return null;
            }

        }
       

        #endregion // Properties

        #region Methods
        /// <summary>
        /// Sets the Browsable attribute of the named properties</summary>
        /// <param name="elem">Object whose properties are changed</param>
        /// <param name="propertyList">Browsable value for each property</param>
        /// <param name="elemList">Names of the properties</param>
        private void PropertiesBrowsable(object elem , List<bool> propertyList, List<string> elemList)
        {
            // The two lists are matched by index, so propertyList needs an entry for every name,
            // and each name must be a property of elem's type.
            for (int i = 0; i < elemList.Count; i++)
            {
                string elemname = elemList[i];
                bool setting = propertyList[i];
                AttributeCollection propertyAttrs = TypeDescriptor.GetProperties(elem.GetType())[elemname].Attributes;
                BrowsableAttribute browsableAttribute = null;
                browsableAttribute = (BrowsableAttribute)propertyAttrs[typeof(BrowsableAttribute)];
                // Only a value that differs is written, which makes repeated calls with the same
                // setting do nothing.
                if (setting != browsableAttribute.Browsable)
                {
                    // The Browsable value is overwritten by reflection on the attribute's one
                    // non-public instance field; if the attribute does not have exactly one such
                    // field, nothing changes. The attribute belongs to the type's property
                    // description rather than to one object, which is why the closing handler
                    // turns it back on.
                    FieldInfo[] pfieldinfos = browsableAttribute.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
                    FieldInfo pfield = pfieldinfos == null || pfieldinfos.Length != 1 ? null : pfieldinfos[0];
                    if (pfield != null)
                        pfield.SetValue(browsableAttribute, setting, BindingFlags.Instance | BindingFlags.NonPublic, null, null);
                }
            }
        }

        #region Shape Property

        /// <summary>
        /// this property is used for get shape and set shape
        /// </summary>
        public virtual PSShape Shape
        {
            get
            {
                
                return this.elem;
            }

            set
            {
                // elem is stored first; the rest of the setter builds the preview from it, so
                // every assignment replaces the preview and its grid binding.
                this.elem = value;
                SheetView attachedSheetView = null;
                CellNote cellNote = value as CellNote;
                if (cellNote != null)
                {
                    attachedSheetView = cellNote.Sheet;
                }
                //---------------------------------------
                // Ignore non-runtime serializable props.
                string txt = Serializer.GetObjectXml(this.elem, "PreviewShapeProps");
                // The XML round trip makes an independent object of the same shape type, so grid
                // edits cannot reach elem before OK.
                this.preview = (PSShape)Serializer.LoadObjectXml(typeof(PSShape), txt, "PreviewShapeProps");
                // Hide the Formula property of a camera shape while it is edited here.

                if (this.preview is SpreadCameraShape)
                {
                    // Formula is hidden for a camera shape while the dialog is open;
                    // ShapeProps_Closing makes it browsable again.
                    List<bool> propertyList = new List<bool>();
                    propertyList.Add(false);
                    List<string> elemList = new List<string>();
                    elemList.Add("Formula");

                    PropertiesBrowsable(this.preview, propertyList, elemList);
                }

                // Pass the owning spread to the preview chart.
                if (this.preview is SpreadChart && this.owner is RalraNo)
                {
                    SpreadChart previewChart = (SpreadChart)this.preview as SpreadChart;
                    previewChart.FindSheetViewForFormula((RalraNo)(this.owner));
                }
                

                // Put the preview note in preview mode on the same sheet.
                if (cellNote != null)
                {
                    // The copy is a cell note as well, and it is pointed at the original note's
                    // sheet, which the XML copy does not carry over.
                    cellNote= preview as CellNote;
                    cellNote.PreviewMode = true;
                    cellNote.Sheet = attachedSheetView;
                    cellNote.propertiesPreviewMode = true;
                }

                //--------------------------
                // Adjust to the right size.
                this.y = this.elem.Top;
                this.x = this.elem.Left;
                this.height = this.elem.Height;
                this.width = this.elem.Width;

                if (!(value is CellNote))
                {
                    // The form's outer Width and Height are the limits. For example, with a form
                    // 498 wide and a preview of 996 x 200, the width becomes 498 and the height
                    // 200 * 498 / 996 = 100. Only one side is checked: height is tested only when
                    // the width already fits. Cell notes are never scaled.
                    if (this.Width < this.preview.Width)
                    {
                        this.preview.Width = this.Width;
                        int dynHeight = this.preview.Height * this.Width / this.width;

                        // With a small camera shape the integer result can be 0, and then the
                        // other side keeps its size.
                        if (this.preview is SpreadCameraShape && dynHeight < 1)
                        {
                            //unable to obtain a proportional height for the preview camera
                        }

                        else
                        {
                            this.preview.Height = dynHeight;

                        }
                    }
                    else if (this.Height < this.preview.Height)
                    {
                        this.preview.Height = this.Height;
                        // Same rule with the sides swapped: for a form 360 high and a preview of
                        // 300 x 720, the height becomes 360 and the width 300 * 360 / 720 = 150.
                        int dynWidth = this.preview.Width * this.Height / this.height;
                        if (this.preview is SpreadCameraShape && dynWidth < 1)
                        {
                            //unable to obtain a proportional width for the preview camera
                        }
                        else
                        {
                            this.preview.Width = dynWidth;
                        }
                    }
                }

                // A line is shifted by half its thickness so the half of the stroke lying outside
                // its bounds still lands in the preview; a thickness of 5 gives Top = Left = 2
                // after truncation.
                if (this.preview is LineShape)
                {
                    this.preview.Top = (int)(((LineShape)this.preview).Thickness / 2);
                    this.preview.Left = (int)(((LineShape)this.preview).Thickness / 2);
                }
                else
                {
                    this.preview.Top = 0;
                    this.preview.Left = 0;
                }




                //----------------------
                // Init property grid.
                this.pgShape.SelectedObject = this.preview;
                // Seed the last-good text so that blanking Text in the grid can fall back to it.
                this.text = this.preview.Text;
                this.previewArea.SetContainedObject(this.preview);
                // The handler is attached to the new preview so that a rename in the grid is
                // checked against the other shapes on the active sheet.
                this.preview.NameChanging += new NameChangingEventHandler(Preview_NameChanging);
            } // set
        } // Shape

        #endregion // Shape property



        void Preview_NameChanging(object sender, NameChangingEventArgs e)
        {
            // Keeping elem's current name is allowed. Any other name already used by a shape in
            // the active sheet's drawing container throws, and the property grid rejects the edit.
            if (e.NewName != this.elem.Name && this.owner is RalraNo
                && ((RalraNo)this.owner).ActiveSheet.DrawingContainer.GetShape(e.NewName) != null)
            {
                throw new Exception(SpreadResources.ResourceStrings2.GetString("RalraNo.DuplicatedShapeName"));
            }
           

        }

        #region Event Handling

        /// <summary>
        /// Load event handler.
        /// </summary>
        private void ShapeProps_Load(object sender, System.EventArgs e)
        {
            // swap labels for localization
            ResourceManager rm = null;
            rm = SpreadResources.ResourceStrings2;
            this.okButton.Text = rm.GetString("Button.OK");
            this.cancelButton.Text = rm.GetString("Button.Cancel");
            this.shapePreview.Text = rm.GetString("Shape.Preview");
            this.backColorButton.Text = rm.GetString("Shape.Preview.BackColor");
            this.resetLabelItem.Text = rm.GetString("PropGrid.Reset");
            // The title depends on the shape type, so Shape has to be set before the form loads.
            if (this.Shape != null && this.Shape is CellNote)
            {
                this.Text = rm.GetString("CellNoteProps.Title");
            }
            else
            {
                this.Text = rm.GetString("ShapeProps.Title");
            }

            // set the icon        
            if (ActiveForm != null)
            {
                this.Icon = ActiveForm.Icon;
            }

        }// ShapeProps_Load

        /// <summary>
        /// Apply changes to the source object.</summary>
        void applyChanges()
        {
            // Only an owner that is a RalraNo with undo enabled gets the tracked path; any other
            // owner, or none, takes the direct copy in the else branch.
            RalraNo spread = this.owner as RalraNo;
            if (spread != null && spread.AllowUndo)
            {
                // The undo action is created from elem before anything on it is changed, and it is
                // handed to the undo manager only after the copy is finished.
                ChildChangeUndoAction undo = new ChildChangeUndoAction(spread.ActiveSheet, this.elem, false);
                undo.Enabled = true;

                // The three images are cleared before the XML copy; the preview's XML then
                // supplies whichever images it still has.
                this.elem.Picture = null;
                this.elem.BackgroundImage = null;
                this.elem.ForegroundImage = null;
                
                Rectangle rect = this.elem.Rectangle;
                //Set coordinates to store them for later in case they are CellNote

                float x = 0;
                float y = 0;
                CellNote note = null;
                
                // The note's X and Y are kept before the copy because the preview note's position
                // is not used for the note itself.
                if(this.elem is CellNote)
                {
                    note = this.elem as CellNote;
                    
                    x = note.X;
                    y = note.Y;
                }

                // Mark the drawing container as loading while the properties are copied
                bool asyncLoadState = spread.ActiveSheet.DrawingContainer.loading;
                // The container's loading flag is set around the XML copy and then put back to its
                // earlier value, not simply switched off.
                spread.ActiveSheet.DrawingContainer.loading = true;

                bool updateRotationAngle = false;
                if (this.preview != null && !(this.preview is CellNote))
                {
                    // A new angle is set on elem first and its rectangle is read again, because
                    // rotating changes the bounds; the preview is then given those bounds so the
                    // XML copy carries them.
                    if (elem.RotationAngle != preview.RotationAngle)
                    {                       
                        // bounds will be updated by rotation angle change
                        elem.RotationAngle = preview.RotationAngle;
                        rect = this.elem.Rectangle;

                    }
                    else
                    {
                        updateRotationAngle = true;
                    }
                    this.preview.SetBounds(rect);
                }

                // Recorded before the copy so the active object can be restored if the copy
                // changes it.
                bool isActiveShape = spread.ActiveWindowlessObject == elem;

                // Copy every serializable property from the preview onto the edited shape.
                FarPoint.Win.Serializer.SetObjectXml(this.elem, Serializer.GetObjectXml(this.preview, "PreviewShapeProps"), "PreviewShapeProps");                

                // restore the loading state
                spread.ActiveSheet.DrawingContainer.loading = asyncLoadState;

                if (this.elem is SpreadChart && spread.ActiveWindowlessObject == elem)
                {
                    spread.ActiveView.ShowChartIndicator((SpreadChart)elem);
                }

                // restore the stored position of a cell note
                if (this.elem is CellNote)
                {
                    rect.X = (int)x;
                    rect.Y = (int)y;
                    // Width and height come from elem after the copy, so a size edited in the grid
                    // is kept while the position comes from the stored X and Y.
                    rect.Width = this.elem.Width;
                    rect.Height = this.elem.Height;
                }

                // Undo the zoom scaling of a cell note so the undo manager gets its unscaled bounds.
                if (elem is CellNote && elem.ZoomFactor != 1)
                {
                    // For example, ZoomFactor 2 and rect (100, 40, 200, 80) give ratio 0.5 and
                    // bounds (50, 20, 100, 40).
                    float ratio = 1 / elem.ZoomFactor;
                    rect = Rectangle.Round(new RectangleF(ratio * rect.X, ratio * rect.Y, ratio * rect.Width,
                        ratio * rect.Height));
                }
                // Bounds are set again for cell notes and for any non-camera shape whose rotation
                // angle changed; other shapes keep the bounds that came from the XML copy.
                if (!(this.elem is SpreadCameraShape) && updateRotationAngle == false)
                { 
                    this.elem.SetBounds(rect); 
                }
               
                spread.UndoManager.PerformUndoAction(undo);

                if (isActiveShape && spread.ActiveWindowlessObject != elem)
                {
                    spread.ActiveWindowlessObject = elem;
                }
               
            } // Has access to the spread.
            else // Changes cannot be undone.
            {
                // Without undo, the preview's XML is copied straight onto elem. The preview's
                // position was moved to 0 or half the line thickness, and its size may have been
                // scaled to fit, so the original bounds are put back from the fields.
                string txt = Serializer.GetObjectXml(this.preview, "PreviewShapeProps");
                // A text shape whose text and font did not change keeps the copied size; otherwise
                // the size comes from the stored width and height.
                bool keepCopiedSize = elem is TextShape && this.preview.Text == this.elem.Text && this.preview.Font.Equals(this.elem.Font);
                Serializer.SetObjectXml(this.elem, txt, "PreviewShapeProps");

                // Serializer includes size.
                if (keepCopiedSize)
                {
                    this.elem.Location = new Point(x, y);
                }
                else
                {                    
                    this.elem.SetBounds(x, y, width, height);
                }

                // After the copy, each image the preview no longer has is cleared on elem.
                if (this.preview.Picture == null)
                {
                    this.elem.Picture = null;
                }

                if (this.preview.BackgroundImage == null)
                {
                    this.elem.BackgroundImage = null;
                }

                if (this.preview.ForegroundImage == null)
                {
                    this.elem.ForegroundImage = null;
                }
            }
        }

        /// <summary>
        /// PropertyGrid exit event handler.</summary>
        private void pgShape_LostFocus(object sender, System.EventArgs e)
        {
            // Focus leaving the whole form counts as OK, so the changes are applied by the closing
            // handler.
            if (!ContainsFocus)
            {
                DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// Apply OK button click event handler</summary>
        private void shapePropsOKButton_Click(Object sender, EventArgs e)
        {
            // A null or empty name shows a message and leaves the dialog open; a non-empty name
            // closes with OK and the closing handler applies the changes.
            bool check = this.preview.Name != null && this.preview.Name.Length > 0;
            if (check)
            {


                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                ResourceManager rm = null;             
                rm =SpreadResources.ResourceStrings2;
                string nullEmptyNames = "";
                if (rm == null)
                {
                    nullEmptyNames = SpreadResources.ResourceStrings2.GetString("RalraNo.NullOrEmptyShapeName");
                }
                else
                    nullEmptyNames = rm.GetString("Shape.NonNullNames_Redo");
                MessageBox.Show(nullEmptyNames);
            }
               

        }// shapePropsOKButton_Click

        /// <summary>
        /// Cancel button click event handler</summary>
        private void shapePropsCancelButton_Click(Object sender, EventArgs e)
        {
			this.DialogResult = DialogResult.Cancel;
            this.Close();
        }  // shapePropsCancelButton_Click


        /// <summary>
        /// PropertyGrid change event handler.</summary>
        private void pgShape_ProertyValueChanged(Object sender, PropertyValueChangedEventArgs e)
        {
            // When dynamically changing labels' property, re-draw it.           
            if (this.preview is LineShape)
            {
                // Both grid labels change the thickness, so the half-thickness offset from the
                // Shape setter is calculated again.
                if (e.ChangedItem.Label == "Thickness" || e.ChangedItem.Label == "ShapeOutlineThickness")
                {
                    this.preview.Top = (int)(((LineShape)this.preview).Thickness / 2);
                    this.preview.Left = (int)(((LineShape)this.preview).Thickness / 2);
                }
            }

            if(this.preview is TextShape)
            {
                if(e.ChangedItem.Label=="Text")
                {
                    // Text that is empty after trimming shows a message and goes back to the last
                    // good value; any other text becomes the new last good value.
                    if(this.preview.Text.Trim().Length==0)
                    {
                        MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidTextProperty"), SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidPropertyForTextShape"));
                        this.preview.Text = this.text;
                        ((PropertyGrid)sender).Refresh();
                    }
                    else this.text = this.preview.Text;
                }
                else if (e.ChangedItem.Label == "Size" && e.ChangedItem.PropertyDescriptor.ComponentType.FullName == "System.Drawing.Font")
                {
                    ((PropertyGrid)sender).Refresh();
                }
            }

            if (this.preview is CellNote)
            {
                if (e.ChangedItem.Label == "Width" || e.ChangedItem.Label == "Height")
                {
                    // Changing a note's Width or Height resizes the surface's scrollable area so
                    // the whole note can still be reached.
                    this.previewArea.EnsureScrollableSize(this.preview.Width, this.preview.Height);
                }
            }
            
                // Redraw the preview after any change; nothing is redrawn while the preview has no
                // parent.
                if (this.preview != null && this.preview.Parent!=null)
                {
                    preview.Parent.Invalidate();                    
                }
        }


        private void ShapeProps_Closing(Object sender, CancelEventArgs e)
        {
            // Only an OK result writes to elem; Cancel and closing the window leave the shape as
            // it was.
            if (this.DialogResult == DialogResult.OK)
            {
                this.applyChanges();
                    
            }
          
            // Turns Formula back on, because the attribute changed in the Shape setter is not tied
            // to this preview only.
            if (this.preview is SpreadCameraShape)
            {
                List<bool> propertyList = new List<bool>();
                propertyList.Add(true);
                List<string> elemList = new List<string>();
                elemList.Add("Formula");

                PropertiesBrowsable(this.preview, propertyList, elemList);
            }
            if (this.previewArea != null)
                this.previewArea.Dispose();

        }

        private void shapePreviewBCButton_Click(object sender, EventArgs e)
        {
            // The picker starts from the preview area's current back color.
            ColorPicker picker = new ColorPicker(this.previewArea.BackColor, true);
            
            picker.Location = new Point(this.backColorButton.Left, this.backColorButton.Top + this.backColorButton.Height);
            picker.Width = this.backColorButton.Width;
            picker.Name = "pickerPreviewBCPicker";

            this.Controls.Add(picker);
            picker.ShowDropDown();
            // The color is read right after ShowDropDown returns and applies only to the preview
            // surface, never to the shape.
            this.previewArea.BackColor = picker.Color;
            this.Controls.Remove(picker);
            
            // keep the dialog in front after the picker has closed
            this.BringToFront();

        }

        private void resetLabelItem_Click(object sender, EventArgs e)
        {
            // Resets whichever property row is selected in the grid.
            this.pgShape.ResetSelectedProperty();            
        }

        #endregion //Event Handling

        #endregion // Methods
    }// ShapeProps
}
