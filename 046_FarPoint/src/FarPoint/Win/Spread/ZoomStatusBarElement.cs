/*
 * Shows the spread's zoom percentage in the status bar and opens the Zoom dialog when it is
 * left-clicked. On attach it subscribes to the spread's active-sheet and sheet-collection events
 * and to the active sheet's PropertyChanged and SheetViewEndReset. Each of these leads to
 * CalculateValue, which rebuilds zoomText and raises "Value". attachedSheet tracks which sheet
 * holds the handlers, so they can be moved when the active sheet changes and removed on detach.
 * Mouse events toggle isHover, which Dopaint uses to draw a highlight.
 */
namespace FarPoint.Win.Spread
{
    using FarPoint.Win;
    using FarPoint.Win.Spread.DrawingSpace;
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing;
    using System.Globalization;
    using System.Reflection;
    using System.Windows.Forms;
    using FarPoint.Win.Text;

    [TypeConverter(typeof(ZoomStatusBarElement.ZoomElementConverter))]
    public class ZoomStatusBarElement : FpBaseStatusBarElement
    {
        /// <summary>
        /// Displayed text such as "125%"; it is also what Value returns.
        /// </summary>
        private string zoomText;
        /// <summary>
        /// Set by mouse movement and cleared on mouse up or leave; while true, Dopaint fills the
        /// hover color.
        /// </summary>
        private bool isHover;
        /// <summary>
        /// The sheet that currently carries this element's PropertyChanged and SheetViewEndReset
        /// handlers, or null after detach.
        /// </summary>
        private SheetView attachedSheet;

        public override void OnAttachSpreadContext()
        {
            if ((this.Owner != null) && (this.Owner.Owner != null))
            {
                base.MenuText = Localizer.Instance.GetLocalizedText(this.Owner.Owner, "StatusBar.ContextMenu.Zoom", SpreadResources.ResourceStrings2.GetString("StatusBar.ZoomMenuStrip"));
                // ActiveSheetChangeHandler serves both events; for the collection event it
                // receives the CollectionChangeEventArgs as plain EventArgs.
                this.Owner.Owner.ActiveSheetChanged += new EventHandler(this.ActiveSheetChangeHandler);
                this.Owner.Owner.Sheets.Changed += new System.ComponentModel.CollectionChangeEventHandler(this.ActiveSheetChangeHandler);
                this.CalculateValue();
                if (this.Owner.Owner.ActiveSheet != null)
                {
                    // Handlers on a previously attached sheet are removed first, so that each
                    // sheet notifies this element only while it is active.
                    if (this.attachedSheet != null)
                    {
                        this.attachedSheet.PropertyChanged -= new SheetViewPropertyChangeEventHandler(this.ZoomChanged);
                        this.attachedSheet.SheetViewEndReset -= new EventHandler(this.SheetViewEndInitHandler);
                    }
                    this.attachedSheet = this.Owner.Owner.ActiveSheet;
                    this.attachedSheet.PropertyChanged += new SheetViewPropertyChangeEventHandler(this.ZoomChanged);
                    this.attachedSheet.SheetViewEndReset += new EventHandler(this.SheetViewEndInitHandler);
                }
            }
        }

        /// <summary>
        /// After a sheet reset, the zoom is read again, since no ZoomFactor property change may
        /// have been raised.
        /// </summary>
        protected void SheetViewEndInitHandler(object sender, EventArgs e)
        {
            this.CalculateValue();
        }

        /// <summary>
        /// Removes every handler added on attach and forgets the sheet; an owner without a spread
        /// skips the spread events, but the sheet is still released.
        /// </summary>
        public override void OnDetachSpreadContext()
        {
            if ((this.Owner != null) && (this.Owner.Owner != null))
            {
                this.Owner.Owner.ActiveSheetChanged -= new EventHandler(this.ActiveSheetChangeHandler);
                this.Owner.Owner.Sheets.Changed -= new System.ComponentModel.CollectionChangeEventHandler(this.ActiveSheetChangeHandler);
            }
            if (this.attachedSheet != null)
            {
                this.attachedSheet.PropertyChanged -= new SheetViewPropertyChangeEventHandler(this.ZoomChanged);
                this.attachedSheet.SheetViewEndReset -= new EventHandler(this.SheetViewEndInitHandler);
                this.attachedSheet = null;
            }
        }

        /// <summary>
        /// Does nothing without an owner or spread; otherwise it formats the zoom and raises
        /// "Value".
        /// </summary>
        public override void CalculateValue()
        {
            if (this.Owner != null)
            {
                RalraNo spread = this.Owner.Owner;
                if (spread != null)
                {
                    double factor = spread.ZoomFactor;
                    FarPoint.Win.Spread.SheetView activeSheet = spread.ActiveSheet;
                    // Only when the active worksheet's view has ZoomToFit set and the worksheet
                    // type matches the fixed value 4 is the spread zoom replaced by
                    // ShapeResolver.PaperZoomFactor, computed from viewport 0 of the root workbook
                    // view.
                    if (((activeSheet != null) && ((GrapeCity.Spreadsheet.Worksheet) activeSheet.Worksheet).View.ZoomToFit) && (((GrapeCity.Spreadsheet.ISheet) activeSheet.Worksheet).Type == (GrapeCity.Spreadsheet.WorksheetType) 4))
                    {
                        SpreadView rootView = spread.GetRootWorkbook();
                        factor = (float) ShapeResolver.PaperZoomFactor((GrapeCity.Spreadsheet.Worksheet) activeSheet.Worksheet, spread.AnnotationHandler.GetViewportWidth(rootView, 0), spread.AnnotationHandler.GetViewportHeight(rootView, 0));
                    }
                    // The factor is taken as a float, scaled to a percentage and rounded half away
                    // from zero. Example: 1.125 gives 112.5, which rounds to "113%".
                    this.zoomText = ((int) Math.Round((double) (((float) factor) * 100f), MidpointRounding.AwayFromZero)) + "%";
                    base.FireOnChanged("Value");
                }
            }
        }

        public override string GetTextTip(Point pt)
        {
            return SpreadResources.ResourceStrings2.GetString("StatusBar.ZoomTextTip");
        }

        /// <summary>
        /// Width needed by zoomText in the owner's font, plus 4 pixels of padding, rounded up.
        /// Example: a measured width of 27.3 gives 31.3 and then 32. A null text needs no space.
        /// </summary>
        public override int GetPreferedWidth()
        {
            if (this.zoomText == null)
            {
                return 0;
            }
            // A 1x1 bitmap supplies a Graphics for measuring only; both are disposed before
            // returning.
            Bitmap image = new Bitmap(1, 1);
            Graphics graphics = Graphics.FromImage(image);
            int num = (int) Math.Ceiling((double) (graphics.MeasureString(this.zoomText, this.Owner.Font).Width + 4f));
            graphics.Dispose();
            image.Dispose();
            return num;
        }

        /// <summary>
        /// "Hover" is raised only on the change from not hovering to hovering, not on every move.
        /// </summary>
        public override void OnMouseMove(MouseEventArgs e)
        {
            if (!this.isHover)
            {
                this.isHover = true;
                base.FireOnChanged("Hover");
            }
        }

        public override void Dopaint(Graphics g, Rectangle r)
        {
            SolidBrush brush = null;
            FpStatusBar owner = this.Owner as FpStatusBar;
            // The hover fill is drawn only when the owner is an FpStatusBar that is neither in
            // edit mode nor showing a modeless form.
            if (this.isHover && ((owner != null) && (!owner.IsInEditMode && !owner.IsModelessFormShowing)))
            {
                SolidBrush brush2 = new SolidBrush(this.Owner.ZoomButtonHoverColor);
                g.FillRectangle(brush2, r);
                brush2.Dispose();
            }
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            // Every text rectangle is moved down by the font's default adding space from
            // TextHelper, and the text is centered both ways.
            int addingSpace = TextHelper.GetDefaultAddingSpace(g, this.Owner.Font);
            // When the spread is disabled, the text gets a ControlLightLight copy offset by one
            // pixel right and down, and is drawn over it in ControlDark.
            bool flag = (this.Owner.Owner != null) && !this.Owner.Owner.Enabled;
            if (flag)
            {
                RectangleF shadowRectangle = new RectangleF((float) (r.Left + 1), (float) ((r.Top + 1) + addingSpace), (float) r.Width, (float) r.Height);
                brush = new SolidBrush(SystemColors.ControlLightLight);
                g.DrawString(this.zoomText, this.Owner.Font, brush, shadowRectangle, format);
                brush.Dispose();
            }
            Color foreColor = flag ? SystemColors.ControlDark : this.Owner.ForeColor;
            brush = new SolidBrush(foreColor);
            Rectangle layoutRectangle = new Rectangle(r.Left, r.Top + addingSpace, r.Width, r.Height);
            g.DrawString(this.zoomText, this.Owner.Font, brush, layoutRectangle, format);
            brush.Dispose();
        }

        /// <summary>
        /// "100%" is shown until CalculateValue runs.
        /// </summary>
        public ZoomStatusBarElement()
        {
            this.zoomText = "100%";
        }

        /// <summary>
        /// ZoomElementConverter targets this constructor so that generated code restores Visible
        /// and Align.
        /// </summary>
        public ZoomStatusBarElement(bool visible, ElementAlign align) : this()
        {
            this.visible = visible;
            this.align = align;
        }

        /// <summary>
        /// Of all sheet property changes, only ZoomFactor triggers a recalculation.
        /// </summary>
        protected virtual void ZoomChanged(object sender, SheetViewPropertyChangeEventArgs e)
        {
            if (e.PropertyName.Equals("ZoomFactor"))
            {
                this.CalculateValue();
            }
        }

        /// <summary>
        /// Pressing does nothing; the dialog opens on release in OnMouseUp.
        /// </summary>
        public override void OnMouseDown(MouseEventArgs e)
        {
        }

        /// <summary>
        /// Only a left-button release opens the dialog, but hover is cleared and "Hover" raised for
        /// any button.
        /// </summary>
        public override void OnMouseUp(MouseEventArgs e)
        {
            if (((this.Owner != null) && (this.Owner.Owner != null)) && (e.Button.ToString() == "Left"))
            {
                FarPoint.Win.Spread.SheetView activeSheet = (this.Owner.Owner != null) ? this.Owner.Owner.ActiveSheet : null;
                // The dialog's minimum percentage is the active sheet's MinZoomFactor times 100,
                // truncated, or 10 when there is no active sheet. Example: 0.25 gives 25.
                Zoom zoomDialog = new Zoom(this.Owner.Owner, (activeSheet != null) ? ((int) (activeSheet.MinZoomFactor * 100f)) : 10);
                // ShowDialog is modal, so hover is reset only after the dialog closes.
                zoomDialog.ShowDialog(this.Owner.Owner);
            }
            this.isHover = false;
            base.FireOnChanged("Hover");
        }

        public override void OnMouseLeave(EventArgs e)
        {
            this.isHover = false;
            base.FireOnChanged("Hover");
        }

        /// <summary>
        /// Recalculates the text and then moves the PropertyChanged and SheetViewEndReset handlers
        /// from the old sheet to the new active sheet; with no active sheet, the old sheet keeps
        /// them.
        /// </summary>
        protected virtual void ActiveSheetChangeHandler(object sender, EventArgs e)
        {
            if ((this.Owner != null) && (this.Owner.Owner != null))
            {
                this.CalculateValue();
                if (this.Owner.Owner.ActiveSheet != null)
                {
                    if (this.attachedSheet != null)
                    {
                        this.attachedSheet.PropertyChanged -= new SheetViewPropertyChangeEventHandler(this.ZoomChanged);
                        this.attachedSheet.SheetViewEndReset -= new EventHandler(this.SheetViewEndInitHandler);
                    }
                    this.attachedSheet = this.Owner.Owner.ActiveSheet;
                    this.attachedSheet.PropertyChanged += new SheetViewPropertyChangeEventHandler(this.ZoomChanged);
                    this.attachedSheet.SheetViewEndReset += new EventHandler(this.SheetViewEndInitHandler);
                }
            }
        }

        internal override object Value
        {
            get
            {
                return this.zoomText;
            }
        }

        /// <summary>
        /// Replaces the text without raising "Value", so nothing is notified to redraw.
        /// </summary>
        internal void SetZoomText(string value)
        {
            this.zoomText = value;
        }

        /// <summary>
        /// For an InstanceDescriptor target, the converter describes a complete call to the (bool,
        /// ElementAlign) constructor with Visible and Align; all other targets use the base
        /// converter.
        /// </summary>
        internal class ZoomElementConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    ZoomStatusBarElement element = (ZoomStatusBarElement) value;
                    return new InstanceDescriptor(element.GetType().GetConstructor(new Type[] { typeof(bool), typeof(ElementAlign) }), new object[] { element.Visible, element.Align }, true);
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
