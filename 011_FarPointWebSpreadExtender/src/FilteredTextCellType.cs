/*
 * Gives a spreadsheet cell a text editor filtered by an AJAX Control Toolkit
 * FilteredTextBoxExtender. The constructor adds it as the only extender, and each property
 * forwards straight to it, so the filter settings live on the extender instance and the cell type
 * keeps none of its own.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using AjaxControlToolkit;
namespace FarPoint.Web.Spread.Extender
{
    [Serializable]
    public class FilteredTextCellType : ExtenderCellType
    {
        public FilteredTextCellType()
        {
            Extenders.Add(new FilteredTextBoxExtender());
        }

        #region FilteredTextBoxExtender

        /// <summary>
        /// Every property below reads and writes through this accessor, which depends on the
        /// constructor having placed the extender at index 0.
        /// </summary>
        private FilteredTextBoxExtender E { get { return Extenders[0] as FilteredTextBoxExtender; } }

        [DefaultValue(FilterTypes.Custom), FpDescription("FilteredTextCellType.FilterType")]
        public FilterTypes FilterType
        {
            get { return E.FilterType; }
            set { E.FilterType = value; }
        }

        [DefaultValue(FilterModes.ValidChars), FpDescription("FilteredTextCellType.FilterMode")]
        public FilterModes FilterMode
        {
            get { return E.FilterMode; }
            set { E.FilterMode = value; }
        }

        [DefaultValue(""), FpDescription("FilteredTextCellType.ValidChars")]
        public string ValidChars
        {
            get { return E.ValidChars; }
            set { E.ValidChars = value; }
        }

        [DefaultValue(""), FpDescription("FilteredTextCellType.InvalidChars")]
        public string InvalidChars
        {
            get { return E.InvalidChars; }
            set { E.InvalidChars = value; }
        }


        [DefaultValue(250), FpDescription("FilteredTextCellType.FilterInterval")]
        public int FilterInterval
        {
            get { return E.FilterInterval; }
            set { E.FilterInterval = value; }
        }
        #endregion
    }
}
