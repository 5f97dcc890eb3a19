/*
 * Produces the editor for a multi-column drop-down bound to a data source, and converts between
 * the text shown in its edit column and the value held in its data column. GetEditorControl
 * returns a plain DropDownList when the parent cell has neither an enclosing RalraNo nor a Page.
 * When a RalraNo is found it returns a MultiColumnComboBox configured from this editor's settings,
 * and it returns null when there is a Page but no RalraNo. GetSelectedDataFromText and
 * GetSelectedTextFromData each build a new RalraNo bound to DataSource and DataMember, then
 * resolve the edit and data columns by name or index. Both then scan the rows for the first match.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel.Design;

using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread.Editor
{
    /// <summary>
    /// Defines a multi column editor which renders a combo box in run time editing period.
    /// </summary>
    [Serializable]
    public class MultiColumnEditor : BaseEditor
    {
        /// <summary>
        /// Copied onto each created MultiColumnComboBox; this class does not use it otherwise.
        /// </summary>
        private bool autoPostBack;
        /// <summary>
        /// Index of the column whose text is displayed and matched; a non-empty ColumnEditName
        /// takes precedence in the lookup methods.
        /// </summary>
        private int columnEdit;
        private string columnEditName = string.Empty;
        /// <summary>
        /// Index of the column holding the stored value; a non-empty DataColumnName takes
        /// precedence in the lookup methods.
        /// </summary>
        private int dataColumn;
        private string dataColumnName = string.Empty;
        /// <summary>
        /// Passed to the temporary RalraNo's DataMember before DataBind in both lookup methods.
        /// </summary>
        private string dataMember = string.Empty;
        private object dataSource;
        private ListAlignment listAlignment;
        private int listOffset;
        /// <summary>
        /// -1 is the default and the smallest value the setter accepts.
        /// </summary>
        private short listWidth = -1;
        /// <summary>
        /// Default drop-down height; the setter accepts 0 and up.
        /// </summary>
        private short listHeight = 200;
        private int[] columnWidths;

        // internal use only:
        private int listSelectedIndex = -1;

        /// <summary>
        /// Gets or sets whether or not the control will automatically post back to the server after a change.
        /// </summary>
        [DefaultValue(false)]
        public bool AutoPostBack
        {
            get
            {
                return autoPostBack;
            }
            set
            {
                autoPostBack = value;
            }
        }

        /// <summary>
        /// Gets or sets the column edit.
        /// </summary>
        public int ColumnEdit
        {
            get
            {
                return columnEdit;
            }
            set
            {
                columnEdit = value;
            }
        }

        /// <summary>
        /// Gets or sets the column edit name.
        /// </summary>
        public string ColumnEditName
        {
            get
            {
                return columnEditName;
            }
            set
            {
                columnEditName = value;
            }
        }

        /// <summary>
        /// Gets or sets the data column.
        /// </summary>
        public int DataColumn
        {
            get
            {
                return dataColumn;
            }
            set
            {
                dataColumn = value;
            }
        }

        /// <summary>
        /// Gets or sets the data column name.
        /// </summary>
        public string DataColumnName
        {
            get
            {
                return dataColumnName;
            }
            set
            {
                dataColumnName = value;
            }
        }

        /// <summary>
        /// Gets or sets the data member.
        /// </summary>
        public string DataMember
        {
            get
            {
                return dataMember;
            }
            set
            {
                dataMember = value;
            }
        }

        /// <summary>
        /// Gets or sets the data source.
        /// </summary>
        public object DataSource
        {
            get
            {
                return dataSource;
            }
            set
            {
                dataSource = value;
            }
        }

        /// <summary>
        /// Gets or sets the list alignment.
        /// </summary>
        public ListAlignment ListAlignment
        {
            get
            {
                return listAlignment;
            }
            set
            {
                listAlignment = value;
            }
        }

        /// <summary>
        /// Gets or sets the list offset.
        /// </summary>
        public int ListOffset
        {
            get
            {
                return listOffset;
            }
            set
            {
                listOffset = value;
            }
        }

        /// <summary>
        /// Gets or sets the list width.
        /// </summary>
        public short ListWidth
        {
            get
            {
                return listWidth;
            }
            set
            {
                // Example: setting -2 throws, and the previous width is kept.
                if (value < -1)
                {
                    throw (new ArgumentOutOfRangeException("value", "ListWidth must be greater than or equal to -1."));
                }
                listWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the list height.
        /// </summary>
        public short ListHeight
        {
            get
            {
                return listHeight;
            }
            set
            {
                // Zero is allowed; any negative value throws without changing the height.
                if (value < 0)
                {
                    throw (new ArgumentOutOfRangeException("value", "ListHeight must be greater than or equal to 0."));
                }
                listHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets the column widths.
        /// </summary>
        public int[] ColumnWidths
        {
            get
            {
                return columnWidths;
            }
            set
            {
                columnWidths = value;
            }
        }

        /// <summary>
        /// Gets or sets item selected index in the drop-down list.
        /// </summary>
        internal int ListSelectedIndex
        {
            get
            {
                return listSelectedIndex;
            }
            set
            {
                listSelectedIndex = value;
            }
        }

        /// <summary>
        /// Gets the editor control.
        /// </summary>
        /// <param name="id">The editor id.</param>
        /// <param name="parent">The parent table cell.</param>
        /// <param name="value">The cell value.</param>
        public override Control GetEditorControl(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel)
        {
            if (upperLevel == false)
            {
                ApplyStyleTo(parent, style, margin, upperLevel);
            }

            RalraNo spread = GetSpread(parent);

            // A RalraNo is looked for first; only when none exists and the cell has no Page does
            // the fallback list get built.
            if ((spread == null) && (parent.Page == null))
            {
                // Fallback placeholder at 95% width and the parent's height. It reads ForeColor,
                // BackColor and Font from style directly, so style must not be null here.
                DropDownList dropDownList = new DropDownList();
                dropDownList.Width = Unit.Percentage(95);
                dropDownList.Height = parent.Height;

                if (id != null)
                {
                    dropDownList.ID = id;
                }

                dropDownList.ForeColor = style.ForeColor;
                dropDownList.BackColor = style.BackColor;
                dropDownList.Font.CopyFrom(style.Font);

                return dropDownList;
            }
            else if (spread != null)
            {
                // Settings are copied at creation, so changes to this editor afterwards do not
                // reach an already created box.
                MultiColumnComboBox button = CreateMultiColumnComboBox(spread);

                button.Width = Unit.Percentage(100);
                button.Height = parent.Height;

                if (id != null)
                {
                    button.ID = id;
                }
                // The current cell value is shown as the box text through ToString; a null value
                // leaves the text unset.
                if (value != null)
                {
                    button.Text = value.ToString();
                }

                button.ForeColor = style.ForeColor;
                button.BackColor = style.BackColor;
                button.Font.CopyFrom(style.Font);

                return button;
            }

            // Reached when the parent has a Page but no enclosing RalraNo.
            return null;
        }

        private MultiColumnComboBox CreateMultiColumnComboBox(RalraNo spread)
        {
            // Builds the box for the given RalraNo and takes a snapshot of every list and column
            // setting, including the internal ListSelectedIndex.
            return new MultiColumnComboBox(spread)
            {
                ColumnEdit = ColumnEdit,
                ColumnEditName = ColumnEditName,
                DataColumn = DataColumn,
                DataColumnName = DataColumnName,
                DataMember = DataMember,
                DataSource = DataSource,
                ListAlignment = this.ListAlignment,
                ListOffset = ListOffset,
                ListWidth = ListWidth,
                ListHeight = ListHeight,
                ColumnWidths = ColumnWidths,
                ListSelectedIndex = ListSelectedIndex
            };
        }

        /// <summary>
        /// Follows Parent links from the given control, stopping before the Page, and returns the
        /// first RalraNo found or null.
        /// </summary>
        private RalraNo GetSpread(Control c)
        {
            Control temp = c;
            while ((temp != null) && !(temp is Page))
            {
                if (temp is RalraNo)
                {
                    return (RalraNo)temp;
                }
                else
                {
                    temp = temp.Parent;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a throwaway RalraNo bound to DataSource, finds the first row whose edit-column
        /// text matches s, and returns that row's data-column value. Returns null for empty input,
        /// no data source, a non-default model or no match.
        /// </summary>
        internal object GetSelectedDataFromText(String s)
        {
            // Null or empty input returns before any binding work is done.
            if ((s == null) || (s.Length <= 0))
            {
                return null;
            }

            if (DataSource == null)
            {
                return null;
            }

            // Very inefficient, but no way to get the list data, in order
            // to find the value from its key.  Also doesn't ever
            // reuse the RalraNo.			
            RalraNo spread = new RalraNo();
            // The single added sheet is made active so that ActiveSheetView and the row and cell
            // lookups below refer to it.
            spread.Sheets.Add(new SheetView());
            spread.DataSource = DataSource;
            spread.DataMember = dataMember;
            spread.DataBind();
            spread.ActiveSheetViewIndex = 0;

            // Column names can only be resolved through DefaultSheetDataModel; any other model
            // returns null.
            DefaultSheetDataModel model = spread.ActiveSheetView.DataModel as DefaultSheetDataModel;
            if (model == null)
            {
                return null;
            }

            // A name, when given, replaces the numeric index through model.GetColumnIndex.
            int colEdit = ColumnEdit;
            if (ColumnEditName != null && ColumnEditName.Length > 0)
            {
                colEdit = model.GetColumnIndex(ColumnEditName);
            }

            int dataCol = DataColumn;
            if (DataColumnName != null && DataColumnName.Length > 0)
            {
                dataCol = model.GetColumnIndex(DataColumnName);
            }

            // Any index outside 0 to ColumnCount-1, whether set directly or returned by the name
            // lookup, falls back to column 0.
            if (dataCol < 0 || dataCol >= spread.ActiveSheetView.ColumnCount)
            {
                dataCol = 0;
            }

            if (colEdit < 0 || colEdit >= spread.ActiveSheetView.ColumnCount)
            {
                colEdit = 0;
            }

            int i = 0;
            // The first row whose edit-column text equals s, either exactly or after trimming both
            // sides, wins. Example: cell text "Apple " matches s "Apple".
            for (i = 0; i < spread.Rows.Count; i++)
            {
                if (spread.Cells[i, colEdit].Text.Equals(s) ||
                    !spread.Cells[i, colEdit].Text.Equals(s) && spread.Cells[i, colEdit].Text.Trim() == s.Trim())
                {
                    break;
                }
            }
            // Running past the last row means no row matched.
            if (i >= spread.Rows.Count)
            {
                return null;
            }

            // Returns the raw Value, not the text, from the same row's data column.
            object result = spread.Cells[i, dataCol].Value;
            spread.Dispose();

            return result;
        }

        /// <summary>
        /// Reverse of GetSelectedDataFromText: finds the row whose data-column value matches o and
        /// returns its edit-column text. It falls back to o.ToString() when there is no data
        /// source, the model is not the default one, or no row matches; a null o returns null.
        /// </summary>
        internal String GetSelectedTextFromData(Object o)
        {
            if (o == null)
            {
                return null;
            }

            String result = o.ToString();

            if (DataSource == null)
            {
                return result;
            }

            RalraNo spread = new RalraNo();
            spread.Sheets.Add(new SheetView());
            // Row and column counts are cleared before binding, which GetSelectedDataFromText does
            // not do.
            spread.Rows.Count = 0;
            spread.Columns.Count = 0;
            spread.DataSource = DataSource;
            spread.DataMember = dataMember;
            spread.DataBind();
            spread.ActiveSheetViewIndex = 0;

            DefaultSheetDataModel model = spread.ActiveSheetView.DataModel as DefaultSheetDataModel;
            if (model == null)
            {
                return result;
            }

            int colEdit = ColumnEdit;
            if (ColumnEditName != null && ColumnEditName.Length > 0)
            {
                colEdit = model.GetColumnIndex(ColumnEditName);
            }

            int dataCol = DataColumn;
            if (DataColumnName != null && DataColumnName.Length > 0)
            {
                dataCol = model.GetColumnIndex(DataColumnName);
            }

            // Out-of-range indices fall back to column 0, as in GetSelectedDataFromText.
            if (dataCol < 0 || dataCol >= spread.ActiveSheetView.ColumnCount)
            {
                dataCol = 0;
            }

            if (colEdit < 0 || colEdit >= spread.ActiveSheetView.ColumnCount)
            {
                colEdit = 0;
            }

            int i = 0;
            for (i = 0; i < spread.Rows.Count; i++)
            {
                // Rows with a null value are skipped. Otherwise a row matches by Equals or by
                // equal ToString text. Example: o as the int 5 matches a cell value "5" through
                // the string comparison.
                if (spread.Cells[i, dataCol].Value != null && (spread.Cells[i, dataCol].Value.Equals(o) ||
                    (!spread.Cells[i, dataCol].Value.Equals(o) && spread.Cells[i, dataCol].Value.ToString() == o.ToString())))
                {
                    break;
                }
            }
            if (i >= spread.Rows.Count)
            {
                return result;
            }

            // Returns the displayed Text of the edit column rather than its value.
            result = spread.Cells[i, colEdit].Text;
            spread.Dispose();
            return result;
        }
    }
}
