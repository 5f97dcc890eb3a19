/*
 * Gives a spreadsheet cell an editor with an AJAX Control Toolkit NumericUpDownExtender. The
 * constructor adds the extender at index 0, and each property forwards to it through E without
 * checks, so the cell type holds no values of its own. Designer attributes shape how the settings
 * are edited: ID references for the up and down buttons, a URL editor and service path converter
 * for the service paths, and a multi-line text editor for RefValues.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using AjaxControlToolkit;
using System.Drawing.Design;

namespace FarPoint.Web.Spread.Extender
{
    [Serializable]
    public class NumericUpDownCellType : ExtenderCellType
    {
        public NumericUpDownCellType()
        {
            Extenders.Add(new NumericUpDownExtender());
        }


        #region NumericUpDownExtender
        /// <summary>
        /// Relies on the constructor's extender at index 0; the as-cast gives null if another type
        /// is there.
        /// </summary>
        private NumericUpDownExtender E { get { return Extenders[0] as NumericUpDownExtender; } }

        /// <summary>
        /// IDReferenceProperty marks the value as the ID of another control, so a designer can
        /// offer the control IDs on the page.
        /// </summary>
        [IDReferenceProperty(typeof(Control)), FpDescription("NumericUpDownCellType.TargetButtonUpID")]
        public string TargetButtonUpID
        {
            get { return E.TargetButtonUpID; }
            set { E.TargetButtonUpID = value; }
        }

        [IDReferenceProperty(typeof(Control)), FpDescription("NumericUpDownCellType.TargetButtonDownID")]
        public string TargetButtonDownID
        {
            get { return E.TargetButtonDownID; }
            set { E.TargetButtonDownID = value; }
        }

        [Editor("System.Web.UI.Design.UrlEditor", typeof(UITypeEditor)), TypeConverter(typeof(ServicePathConverter)), FpDescription("NumericUpDownCellType.ServiceUpPath"), UrlProperty]
        public string ServiceUpPath
        {
            get { return E.ServiceUpPath; }
            set { E.ServiceUpPath = value; }
        }

        [FpDescription("NumericUpDownCellType.ServiceUpMethod")]
        public string ServiceUpMethod
        {
            get { return E.ServiceUpMethod; }
            set { E.ServiceUpMethod = value; }
        }

        [TypeConverter(typeof(ServicePathConverter)), FpDescription("NumericUpDownCellType.ServiceDownPath"), Editor("System.Web.UI.Design.UrlEditor", typeof(UITypeEditor)), UrlProperty]
        public string ServiceDownPath
        {
            get { return E.ServiceDownPath; }
            set { E.ServiceDownPath = value; }
        }

        [FpDescription("NumericUpDownCellType.ServiceDownMethod")]
        public string ServiceDownMethod
        {
            get { return E.ServiceDownMethod; }
            set { E.ServiceDownMethod = value; }
        }

        /// <summary>
        /// Only Step declares a default (1.0); Minimum, Maximum and Width declare none.
        /// </summary>
        [DefaultValue(1.0), FpDescription("NumericUpDownCellType.Step")]
        public double Step
        {
            get { return E.Step; }
            set { E.Step = value; }
        }

        [FpDescription("NumericUpDownCellType.Minimum")]
        public double Minimum
        {
            get { return E.Minimum; }
            set { E.Minimum = value; }
        }

        [FpDescription("NumericUpDownCellType.Maximum")]
        public double Maximum
        {
            get { return E.Maximum; }
            set { E.Maximum = value; }
        }

        /// <summary>
        /// MultilineStringEditor lets a designer enter this text over several lines.
        /// </summary>
        [Editor("System.ComponentModel.Design.MultilineStringEditor", typeof(UITypeEditor)), FpDescription("NumericUpDownCellType.RefValues")]
        public string RefValues
        {
            get { return E.RefValues; }
            set { E.RefValues = value; }
        }

        [FpDescription("NumericUpDownCellType.Width")]
        public int Width
        {
            get { return E.Width; }
            set { E.Width = value; }
        }

        [FpDescription("NumericUpDownCellType.Tag")]
        public string Tag
        {
            get { return E.Tag; }
            set { E.Tag = value; }
        }
        #endregion
    }
}
