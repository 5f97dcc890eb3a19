using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Web;
using System.Web.UI;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// Base class for items in a filter.  An item may be a string,
    /// a date value, etc.
    /// </summary>
    [Serializable]
    public abstract class BaseFilterItem : IFilterItem, ISerializeSupport
    {
        /// <summary>
        /// Initializes a new instance of the BaseFilterItem class.
        /// </summary>
        public BaseFilterItem()
        {
        }

        /// <summary>
        /// Gets or sets the display name used to identify 
        /// the filter item to the user. (Ex. Default 
        /// Filter.
        /// </summary>
        public virtual string DisplayName
        {
            get
            {
                return string.Empty;
            }

        }

        /// <summary>
        /// Gets or sets the SheetView that the filter item 
        /// is associated with.
        /// </summary>
        public virtual SheetView SheetView
        {
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets whether the filter item appears at the top
        /// of the "Custom Filters" list.
        /// </summary>
        public virtual bool DisplayAtTopOfList
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Determines whether the filter will display in 
        /// the drop down list.
        /// </summary>
        /// <param name="columnIndex">Column the filter is applied to.</param>
        /// <param name="filteredInRowList">List of rows to test for.</param>
        /// <returns>True if the filter should display in the drop down list.</returns>
        public virtual bool ShowInDropDown(int columnIndex, int[] filteredInRowList)
        {
            return false;
        }

        /// <summary>
        /// Gets the list of filtered in rows for the filter.
        /// </summary>
        /// <param name="columnIndex">The column the filter is applied to.</param>
        /// <returns>A collection of filtered in rows.</returns>
        public virtual int[] Filter(int columnIndex)
        {
            // The base item selects no rows and returns an empty array, never null.
            return new int[0];
        }

        /// <summary>
        /// Serializes a BaseFilterItem to the specified writer.
        /// </summary>
        /// <param name="w">Specifies the XmlTextWriter used to serialize the BaseFilterItem.</param>
        /// <returns>True if the serialization succeeds, false otherwise.</returns>
        public virtual bool Serialize(XmlTextWriter w)
        {
            return true;
        }

        /// <summary>
        /// Deserializes a BaseFilterItem from the specified reader.
        /// </summary>
        /// <param name="r">The XmlNodeReader used to deserialize the BaseFilterItem.</param>
        /// <returns>True if the deserialization succeeds, false otherwise.</returns>
        public virtual bool Deserialize(XmlNodeReader r)
        {
            return true;
        }
    }

    /// <summary>
    /// Represents a default filter item which contains
    /// the List&amp;Match and Blanks/Non-Blanks filter
    /// items.
    /// </summary>
    [Serializable]
    public class DefaultFilterItem : BaseFilterItem
    {
        /// <summary>
        /// The sheet view is not carried through binary serialization. It must be set through the
        /// SheetView setter before Filter, ShowInDropDown or the blanks methods run, because they
        /// use it without a null check.
        /// </summary>
        [NonSerialized]
        private SheetView sheetView;
        private string filterByString;
        private bool displayAtTopOfList = true;

        /// <summary>
        /// Initializes a new instance of the DefaultFilterItem class.
        /// </summary>
        public DefaultFilterItem()
        {
        }

        /// <summary>
        /// Initializes a new instance of the DefaultFilterItem class.
        /// </summary>
        /// <param name="sheetView"></param>
        public DefaultFilterItem(SheetView sheetView)
        {
            this.sheetView = sheetView;
        }

        /// <summary>
        /// Gets or sets the SheetView the DefaultFilterItem is associated with.
        /// </summary>
        public override SheetView SheetView
        {
            set
            {
                sheetView = value;
            }
        }

        /// <summary>
        /// Gets or sets the display name that will show in the FilterDropDown
        /// window for this filter.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return "Default Filter";
            }
        }

        /// <summary>
        /// Gets or sets whether the filter item appears at the top
        /// of the "Custom Filters" list.
        /// </summary>
        public override bool DisplayAtTopOfList
        {
            get
            {
                return displayAtTopOfList;
            }
            set
            {
                displayAtTopOfList = value;
            }
        }

        /// <summary>
        /// Gets or sets the string that must be matched to include
        /// a row in the filter.
        /// </summary>
        protected internal string FilterByString
        {
            get
            {
                return filterByString;
            }
            set
            {
                filterByString = value;
            }
        }

        private bool IsFilteredIn(string value)
        {
            // The match is exact and case-sensitive. A null value never matches, even when
            // filterByString is also null.
            if ((value != null && value.Equals(filterByString)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether the filter will display in 
        /// the drop down list.
        /// </summary>
        /// <param name="columnIndex">Column the filter is applied to.</param>
        /// <param name="filteredInRowList">List of rows to test for.</param>
        /// <returns>True if the filter should display in the drop down list.</returns>
        public override bool ShowInDropDown(int columnIndex, int[] filteredInRowList)
        {
            // A null row list is treated as no filtering yet, so the item is always offered.
            if (filteredInRowList == null)
            {
                return true;
            }

            for (int i = 0; i < filteredInRowList.Length; i++)
            {
                int viewRow = filteredInRowList[i];
                // columnIndex is a view column, which GetText converts to the model column itself.
                string val = sheetView.GetText(viewRow, columnIndex);
                // Empty cell text never counts as a match, so blank rows alone never make this
                // item appear.
                if (val != null && val.Length > 0 && IsFilteredIn(val))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the list of filtered in rows for the filter.
        /// </summary>
        /// <param name="columnIndex">The column the filter is applied to.</param>
        /// <returns>A collection of filtered in rows.</returns>
        public override int[] Filter(int columnIndex)
        {
            ArrayList dis = new ArrayList();
            int[] result = null;

            // A null or empty match string means no rows are selected. The result is null, not an
            // empty array, unlike the base class, so callers must handle both.
            if (filterByString == null || filterByString.Length == 0)
            {
                return result;
            }

            int modelRow = -1;
            object val = null;
            bool mixedMode = false;
            // if there is a datasource (per cell or row level data binding)
            // then we have to go through all rows

            mixedMode = sheetView.DataSource != null;

            int rowCount = sheetView.RowCount;
            // go through model rows
            while (true)
            {
                // When the model can enumerate non-empty rows, only those rows are visited.
                // NextNonEmptyRow returns -1 at the end. With a DataSource set, this shortcut is
                // bypassed and every row up to RowCount is visited.
                if (!mixedMode && (sheetView.DataModel is IOptimizedEnumerationSupport2))
                {
                    IOptimizedEnumerationSupport2 oes = sheetView.DataModel as IOptimizedEnumerationSupport2;
                    modelRow = oes.NextNonEmptyRow(modelRow);
                    if (modelRow == -1)
                    {
                        break;
                    }
                }
                else if (!mixedMode && (sheetView.DataModel is IOptimizedEnumerationSupport))
                {
                    IOptimizedEnumerationSupport oes = sheetView.DataModel as IOptimizedEnumerationSupport;
                    modelRow++;
                    if (modelRow >= rowCount)
                    {
                        break;
                    }
                    // Rows the model reports as unused are skipped without reading a value. The
                    // increment above still advances modelRow past them.
                    if (!oes.IsRowUsed(modelRow))
                    {
                        continue;
                    }
                }
                else
                {
                    modelRow++;
                    if (modelRow >= rowCount)
                    {
                        break;
                    }
                }

                // columnIndex is used as a model column here. It is converted to a view column
                // only for the text lookup below.
                val = sheetView.DataModel.GetValue(modelRow, columnIndex);

                // if the cell has a value, check the filter item
                // get the view row associated with the model row
                if (val != null)
                {
                    // The match is made on the formatted display text, not the raw value. For
                    // example, a stored 1.5 shown as "1.50" matches "1.50" and not "1.5". Cells
                    // whose model value is null are never included.
                    int viewRow = sheetView.GetViewRowFromModelRow(modelRow);
                    int viewColumn = sheetView.GetViewColumnFromModelColumn(columnIndex);
                    string fmtVal = sheetView.GetText(viewRow, viewColumn);
                    if (IsFilteredIn(fmtVal))
                    {
                        dis.Add(viewRow);
                    }
                }
            }

            // When no row matches, null is returned rather than an empty array.
            if (dis.Count > 0)
            {
                result = new int[dis.Count];
                dis.CopyTo(result);
                dis.Clear();
            }

            return result;
        }

        /// <summary>
        /// Determines what rows are filtered for the Blanks filter item.
        /// </summary>
        /// <param name="viewColumn">The column the filter is applied to.</param>
        /// <returns>The rows which are filtered in.</returns>
        protected internal int[] BlanksFilterItem(int viewColumn)
        {
            ArrayList filteredRows = new ArrayList();
            int[] result = null;
            // This walks model rows 0 to RowCount - 1 and converts each one to its view row. A
            // cell counts as blank when its text is null or empty.
            for (int i = 0; i < sheetView.RowCount; i++)
            {
                int viewRow = sheetView.GetViewRowFromModelRow(i);
                string val = sheetView.GetText(viewRow, viewColumn);
                if (val == null || val.Length == 0)
                {
                    filteredRows.Add(viewRow);
                }
            }
            // When no row qualifies, null is returned rather than an empty array.
            if (filteredRows.Count > 0)
            {
                result = new int[filteredRows.Count];
                filteredRows.CopyTo(result);
                filteredRows.Clear();
            }

            return result;
        }

        /// <summary>
        /// Determines what rows are filtered for the NonBlanks filter item.
        /// </summary>
        /// <param name="viewColumn">The column the filter is applied to.</param>
        /// <returns>The rows which are filtered in.</returns>
        protected internal int[] NonBlanksFilterItem(int viewColumn)
        {
            ArrayList filteredRows = new ArrayList();
            int[] result = null;

            for (int i = 0; i < sheetView.RowCount; i++)
            {
                int viewRow = sheetView.GetViewRowFromModelRow(i);
                string val = sheetView.GetText(viewRow, viewColumn);
                // This is the exact complement of the blanks test. Every row lands in exactly one
                // of the two lists.
                if (val != null && val.Length > 0)
                {
                    filteredRows.Add(viewRow);
                }
            }
            if (filteredRows.Count > 0)
            {
                result = new int[filteredRows.Count];
                filteredRows.CopyTo(result);
                filteredRows.Clear();
            }

            return result;
        }

        /// <summary>
        /// Serializes a DefaultFilterItem to the specified writer.
        /// </summary>
        /// <param name="w">Specifies the XmlTextWriter used to serialize the DefaultFilterItem.</param>
        /// <returns>True if the serialization succeeds, false otherwise.</returns>
        public override bool Serialize(XmlTextWriter w)
        {
            w.WriteStartElement("CustomFilterItem");
            // Invariant culture writes "True" or "False", which Convert.ToBoolean parses back in
            // any culture.
            w.WriteAttributeString("displayAtTopOfList", displayAtTopOfList.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteEndElement();
            return true;
        }

        /// <summary>
        /// Deserializes a DefaultFilterItem from the specified reader.
        /// </summary>
        /// <param name="r">The XmlNodeReader used to deserialize the DefaultFilterItem.</param>
        /// <returns>True if the deserialization succeeds, false otherwise.</returns>
        public override bool Deserialize(XmlNodeReader r)
        {
            // Hack to keep old FSD files working
            if (!r.Name.Equals("CustomFilterItem"))
            {
                // The reader advances one node only when it is not yet on CustomFilterItem. If it
                // still is not there, the item keeps its defaults and true is returned.
                r.Read();
            }
            if (r.Name.Equals("CustomFilterItem"))
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.MoveToAttribute("displayAtTopOfList"))
                        {
                            // Convert.ToBoolean throws FormatException for text other than a
                            // boolean literal.
                            this.displayAtTopOfList = Convert.ToBoolean(r.Value);
                        }
                        // This returns the reader from the attribute to the element, so the caller
                        // continues from a node position.
                        r.MoveToElement();
                        break;
                    case XmlNodeType.EndElement:
                        break;
                }
            }
            return true;
        }
    }
}
