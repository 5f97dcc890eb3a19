using System;
using System.ComponentModel;
using AjaxControlToolkit;
using System.Web.UI;
using System.Drawing.Design;
using System.Web.UI.WebControls;

namespace FarPoint.Web.Spread.Extender
{
    /// <summary>
    /// Slider extender
    /// </summary>
    [Serializable]
    public class SliderCellType : ExtenderCellType
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SliderCellType"/> class.
        /// </summary>
        public SliderCellType()
            : base()
        {
            // Properties below read the extender at index 0, so this must be the first entry
            // added.
            Extenders.Add(new AjaxControlToolkit.SliderExtender());
        }

        #endregion

        #region Logic

        /// <summary>
        /// Gets the editor control.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="style">The style of the editor.</param>
        /// <param name="margin">The padding inside the editor.</param>
        /// <param name="value">The value of the editor.</param>
        /// <param name="upperLevel">if set to <c>true</c> [upper level].</param>
        /// <returns>The editor control.</returns>
        public override Control GetEditorControl(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
        {
            ExtenderContainer container = base.GetEditorControl(id, parent, style, margin, value, upperLevel) as ExtenderContainer;
            if (container == null)
                return null;

            // The layout is rebuilt at PreRender, after the container has all its children, so the
            // wrapping table can take them over.
            container.PreRender += new EventHandler(Editor_PreRender);

            return container;
        }

        /// <summary>
        /// Handles the PreRender event of the Editor control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        void Editor_PreRender(object sender, EventArgs e)
        {                     
            ExtenderContainer container = (ExtenderContainer)sender;
            Table filler = new Table();
            filler.CellSpacing = 0;
            filler.CellPadding = 0;
            filler.Width = Unit.Percentage(100);

            TableRow row = new TableRow();

            // The vertical branch stretches the table and the row to the full height as well as
            // the full width.
            if (Orientation == AjaxControlToolkit.SliderOrientation.Vertical)
            {
                filler.Height = Unit.Percentage(100);
                row.Height = Unit.Percentage(100);
                // In a vertical layout the container is stretched to full height only when the
                // browser is not reported as "IE"; in IE the container keeps its own height.
                if( (container.Page != null) && (container.Page.Request.Browser.Browser != "IE"))
                {
                    container.Height = Unit.Percentage(100);
                }
            }
            
            TableCell targetCell = new TableCell();
            targetCell.Style.Add(HtmlTextWriterStyle.Padding, "0px");
            targetCell.Style.Add(HtmlTextWriterStyle.Position, "relative");

            // Adding a control to another parent removes it from the container, so index 0 always
            // holds the next child, and the loop ends once the container is empty.
            while (container.Controls.Count != 0)
            {
                targetCell.Controls.Add(container.Controls[0]);
            }
            
            row.Cells.Add(targetCell);
            // An oversized width makes the slider cell take up all the space, so the label cell
            // shrinks to its content.
            targetCell.Width = 2000;

            TableCell cell = new TableCell();
            cell.Style.Add(HtmlTextWriterStyle.Padding, "0px");
            Label boundController = new Label();
            // A fresh GUID without dashes gives the label an ID that stays unique across cells on
            // the same page.
            boundController.ID = "tb_" + Guid.NewGuid().ToString().Replace("-", "");
            boundController.Style.Add(HtmlTextWriterStyle.WhiteSpace, "nowrap");

            cell.Controls.Add(boundController);
            row.Cells.Add(cell);
            filler.Rows.Add(row);
            filler.Width = Unit.Percentage(100);
            container.Controls.Add(filler);
            ((AjaxControlToolkit.SliderExtender)container.Extenders[0]).BoundControlID = boundController.ClientID;
        }        

        #endregion

        #region Properties

        /// <summary>
        /// Gets the slider extender.
        /// </summary>
        /// <value>The slider.</value>
        private AjaxControlToolkit.SliderExtender E { get { return Extenders[0] as AjaxControlToolkit.SliderExtender; } }

        /// <summary>
        /// gets or sets the value at the less end of the slider,
        /// 
        /// this must be less than maximum
        /// </summary>
        /// <value></value>
        [DefaultValue(0)]
        [FpDescription("SliderCellType.Minimum")]
        public Double Minimum
        {
            // This must stay below Maximum. The setter does not enforce that order.
            get { return E.Minimum; }
            set { E.Minimum = value; }
        }

        /// <summary>
        /// gets or sets the value at the more end of the slider,
        /// 
        /// this must be greater than minimum
        /// </summary>
        /// <value></value>
        [DefaultValue(100)]
        [FpDescription("SliderCellType.Maximum")]
        public Double Maximum
        {
            get { return E.Maximum; }
            set { E.Maximum = value; }
        }
               
        /// <summary>
        /// gets or sets the Rail CSS class
        /// </summary>
        /// <value></value>
        [DefaultValue("")]
        [FpDescription("SliderCellType.RailCssClass")]
        public string RailCssClass
        {
            get { return E.RailCssClass; }
            set { E.RailCssClass = value; }
        }

        /// <summary>
        /// gets or sets the Handle image URL
        /// </summary>
        /// <value></value>
        [DefaultValue("")]
        [UrlProperty]
        [Editor("System.Web.UI.Design.ImageUrlEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        [FpDescription("SliderCellType.HandleImageUrl")]
        public string HandleImageUrl
        {
            get { return E.HandleImageUrl; }
            set { E.HandleImageUrl = value; }
        }

        /// <summary>
        /// sets the handle cssclass
        /// </summary>
        /// <value></value>
        [DefaultValue("")]
        [FpDescription("SliderCellType.HandleCssClass")]
        public string HandleCssClass
        {
            get { return E.HandleCssClass; }
            set { E.HandleCssClass = value; }
        }

        /// <summary>
        /// gets or sets whether to enable handle animation,
        /// 
        /// if animations are enabled, the handle will glide to a new position,
        /// when changed programmatically
        /// </summary>
        /// <value></value>
        [DefaultValue(false)]
        [FpDescription("SliderCellType.EnableHandleAnimation")]
        public Boolean EnableHandleAnimation
        {
            get { return E.EnableHandleAnimation; }
            set { E.EnableHandleAnimation = value; }
        }

        /// <summary>
        /// gets or sets the number of steps the slider should jump in,
        /// if there is no snap to line,
        /// 
        /// 0 indicates that straightforward sliding is expected
        /// </summary>
        /// <value></value>
        [DefaultValue(0)]
        [FpDescription("SliderCellType.Steps")]
        public Int32 Steps
        {
            // Zero means continuous sliding. Any other value is the number of discrete positions.
            get { return E.Steps; }
            set { E.Steps = value; }
        }

        /// <summary>
        /// gets or sets the orientation of the slider
        /// </summary>
        /// <value></value>

        [DefaultValue(SliderOrientation.Horizontal)]
        [FpDescription("SliderCellType.Orientation")]
        public AjaxControlToolkit.SliderOrientation Orientation
        {
            get { return E.Orientation; }
            set { E.Orientation = value; }
        }

        /// <summary>
        /// gets or sets the number of decimal places the result should be rounded to
        /// </summary>
        /// <value></value>
        [DefaultValue(0)]
        [FpDescription("SliderCellType.Decimals")]
        public Int32 Decimals
        {
            get { return E.Decimals; }
            set { E.Decimals = value; }
        }

        /// <summary>
        /// gets or sets whether the ValueChanged event should be raised only at MouseUp or as soon as value changes
        /// </summary>
        /// <value></value>
        [DefaultValue(true)]
        [FpDescription("SliderCellType.RaiseChangeOnlyOnMouseUp")]
        public Boolean RaiseChangeOnlyOnMouseUp
        {
            get { return E.RaiseChangeOnlyOnMouseUp; }
            set { E.RaiseChangeOnlyOnMouseUp = value; }
        }

        /// <summary>
        /// gets or sets the tooltip text that should be displayed when the user
        /// hovers the mouse over the handle.
        /// 
        /// By default, the tooltip will be set to a percentage between 
        /// the minimum and the maximum values.
        /// 
        /// The following replacement fields may be used in the tooltip:
        ///   {0} - the current value of the slider
        ///   {1} - the boundControl specified to the extender
        /// </summary>
        /// <value></value>

        [DefaultValue("")]
        [FpDescription("SliderCellType.TooltipText")]
        public string TooltipText
        {
            // In the text, {0} is the current value and {1} is the bound control. When the text is
            // empty, a percentage between Minimum and Maximum is shown.
            get { return E.TooltipText; }
            set { E.TooltipText = value; }
        }
        #endregion

    }
}
