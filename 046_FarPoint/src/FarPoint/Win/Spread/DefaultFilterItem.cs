using System;
using System.Xml;
using System.Collections;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Text;
using System.Data;
using System.ComponentModel;
using System.Globalization;
using System.Collections.Generic;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Default filter item class.
    /// </summary>
    [Serializable]
    public class DefaultFilterItem : BaseFilterItem, ICloneable
    {
        /// <summary>
        /// Save version
        /// </summary>
        private const int saveVersion = 1;

        /// <summary>
        /// Default state, shared with the source of the copy constructor; the XML form carries only
        /// this flag, so the match text and blank flags are not restored from XML.
        /// </summary>
        private bool displayAtTopOfList = true;
        private string filterByString = null;
        /// <summary>
        /// When true, Filter ignores filterByString and returns the rows whose text is null or
        /// empty; this check comes before ShowNonBlanks, so it wins if both are set.
        /// </summary>
        internal bool ShowBlanks = false;			// By default we do not want to filter out blanks.
        internal bool ShowNonBlanks = false;			// By default we do not want to filter out non blanks.

        /// <summary>
        /// Constructor.
        /// </summary>
        public DefaultFilterItem()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="sheetView"></param>
        public DefaultFilterItem(SheetView sheetView)
        {
            this.sheetView = sheetView;
        }

        /// <summary>
        /// Copies the flags and match text but not sheetView, so a clone has no sheet until one is
        /// assigned, and Filter or ShowInDropDown on it would dereference null.
        /// </summary>
        internal DefaultFilterItem(DefaultFilterItem source)
        {
            this.displayAtTopOfList = source.displayAtTopOfList;
            this.ShowBlanks = source.ShowBlanks;
            this.ShowNonBlanks = source.ShowNonBlanks;
            this.filterByString = source.filterByString;
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public DefaultFilterItem(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Stays -1 if the version key is missing; GetInt32 then throws SerializationException
            // and the catch below reads the older key layouts.
            int version = -1;
            try
            {
                version = info.GetInt32("DefaultFilterItem_saveVersion");
                // Only a stream written with version 1 or later has these named keys; a lower
                // stored version leaves the defaults in place.
                if (version >= DefaultFilterItem.saveVersion)
                {
                    displayAtTopOfList = info.GetBoolean("displayAtTopOfList");
                    this.filterByString = info.GetString("filterByString");
                }
            }
            catch (SerializationException)
            {
                // NOTE: Reads properties encoded by previous versions.
                if (info.ObjectType == typeof(DefaultFilterItem))
                {
                    // its base class is serialized as list instead of property so,
                    // e.g. displayName is kept for DefaultFilterItem.
                    this.displayAtTopOfList = info.GetBoolean("c");
                    this.filterByString = info.GetString("b");
                }
                else
                {
                    // Tries the namespace-qualified key names first and falls back to the
                    // unqualified ones; if both are missing the second exception escapes the
                    // constructor.
                    try
                    {
                        // NOTE: This block is for old version spread data encoding methods.
                        // displayName is serialized as property
                        this.displayAtTopOfList = info.GetBoolean("FarPoint.Win.Spread.DefaultFilterItem+c");
                        this.filterByString = info.GetString("FarPoint.Win.Spread.DefaultFilterItem+b");
                    }
                    catch (SerializationException)
                    {
                        // NOTE: Very first version of DefaultFilterItem serialized data
                        this.displayAtTopOfList = info.GetBoolean("DefaultFilterItem+c");
                        this.filterByString = info.GetString("DefaultFilterItem+b");
                    }
                }
            }
        }

        /// <summary>
        /// Fills a SerializationInfo with serialized object data.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data is written first, and the version key must come with the fields so the
            // deserialization constructor takes its fast path.
            base.GetObjectData(info, context);
            info.AddValue("DefaultFilterItem_saveVersion", DefaultFilterItem.saveVersion);
            info.AddValue("displayAtTopOfList", displayAtTopOfList);
            info.AddValue("filterByString", this.filterByString);
        }

        internal override GrapeCity.Spreadsheet.Filter AttachSheetView(SheetView spr)
        {
            return new DefaultFilterCreator(this);
        }

        /// <summary>
        /// Gets a string of this filter item.
        /// </summary>
        /// <value></value>
        public override string DisplayName
        {
            get
            {
                // Fixed text; UserSpecifiedFilterItem overrides this to show its own match string.
                return "Default Filter";
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not this item should be displayed at the top of the filter dialog drop downs list.
        /// </summary>
        /// <value></value>
        public override bool DisplayAtTopOfList
        {
            get { return displayAtTopOfList; }
            set { displayAtTopOfList = value; }
        }

        /// <summary>
        /// Gets or sets the filter by text.
        /// </summary>
        /// <value></value>
        protected internal string FilterByString
        {
            get { return this.filterByString; }
            set { this.filterByString = value; }
        }

        private bool IsItemMatchFilter(string cellText)
        {
            // Ordinal, case-sensitive comparison against the display text; a null cell never
            // matches, and a null filterByString matches nothing.
            if (cellText != null && cellText.Equals(filterByString))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tests if a column and list of visible rows will be displayed when data is being filtered.
        /// </summary>
        /// <param name="columnIndex"></param>
        /// <param name="filteredInRowList"></param>
        /// <returns></returns>
        public override bool ShowInDropDown(int columnIndex, int[] filteredInRowList)
        {
            // A null row list means there is no prior filtering to check against, so the item is
            // always offered.
            if (filteredInRowList == null)
            {
                return true;
            }
            // The model column is mapped once to the view column the text is read from.
            int viewColumn = sheetView.GetViewColumnFromModelColumn(columnIndex);
            for (int i = 0; i < filteredInRowList.Length; i++)
            {
                int rowIndex = filteredInRowList[i];
                string text = sheetView.GetText(rowIndex, viewColumn);
                // Empty cells are skipped, so an item whose match text is empty can never appear
                // through this loop.
                if (text != null && text.Length > 0)
                {
                    if (this.IsItemMatchFilter(text))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
		/// Generates the filtered row list.
		/// </summary>
		/// <param name="columnIndex"></param>
		/// <returns></returns>
        public override int[] Filter(int columnIndex)
        {
            // Blank and non-blank modes pass the view column, while the text-match path below
            // treats columnIndex as a model column.
            if (ShowBlanks)
            {
                return this.BlanksFilterItem(sheetView.GetViewColumnFromModelColumn(columnIndex));
            }
            else if (ShowNonBlanks)
            {
                return this.NonBlanksFilterItem(sheetView.GetViewColumnFromModelColumn(columnIndex));
            }
            else
            {
                ArrayList rows = new ArrayList();
                int[] filteredRows = null;

                // A null return means no rows at all. Callers must accept null as well as an empty
                // array, because no zero-length array is ever returned.
                if (this.filterByString == null || this.filterByString.Length == 0)
                {
                    return filteredRows;
                }

                int rowIndex = -1;
                object val = null;
                bool hasDS = false;
                // When the sheet is bound to a data source, the optimized enumerators are skipped
                // so that every bound row is visited.
                hasDS = sheetView.DataSource != null;

                int rowCount = sheetView.RowCount;
                //IWorksheetDataEnumerator use for worksheet data model 
                GrapeCity.Spreadsheet.Win.IWorksheetDataEnumerator dataEnumerator =               
                sheetView.IsWorksheetDataModel && !hasDS ? 
                    Model.WorksheetDataModel.WorksheetDataModelEnumerator.CreateEnumeratorForRange(sheetView.DataModel as Model.WorksheetDataModel, 0, columnIndex, rowCount - 1, columnIndex, false) 
                        : null;
                // With an enumerator the loop runs until MoveNext fails. Without one the condition
                // is always true and each branch below must break when the rows run out.
                while ((dataEnumerator != null) ? dataEnumerator.MoveNext() : true) //since while condition will depend upon dataEnumerator so originally code work as if dataEnumerator is null it also, So please remember.
                {
                    if (dataEnumerator != null)
                    {
                        rowIndex = dataEnumerator.RowIndex;                      
                    }
                    else if (!hasDS && sheetView.DataModel is FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2)
                    {
                            FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2 opt2 = (FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2)sheetView.DataModel;
                            // NextNonEmptyRow is passed the previous row, starting at -1, and
                            // returns -1 once no non-empty row is left.
                            rowIndex = opt2.NextNonEmptyRow(rowIndex);
                            if (rowIndex == -1)
                            {
                                break;
                            }
                        }
                        else if (!hasDS && sheetView.DataModel is FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport)
                        {
                            FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport opt = (FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport)sheetView.DataModel;
                            rowIndex++;
                            if (rowIndex >= rowCount)
                            {
                                break;
                            }
                            // Rows the model reports as unused are skipped without reading their
                            // value; the counter has already advanced, so the loop still moves on.
                            if (!opt.IsRowUsed(rowIndex))
                            {
                                continue;
                            }
                        }
                        else
                        {
                            rowIndex++;
                            if (rowIndex >= rowCount)
                            {
                                break;
                            }
                        }
                    // The model value only decides whether the cell is tested. The match itself
                    // uses the formatted display text, so a value of 5 shown as "5.00" matches
                    // only "5.00".
                    val = (dataEnumerator != null)? dataEnumerator.Current : sheetView.DataModel.GetValue(rowIndex, columnIndex); //fetching value from model (whether iterator is null or not).
                    // Cells with a null model value are never matched, even when their display
                    // text would equal the filter string.
                    if ((val != null))
                    {
                        int viewRow = sheetView.GetViewRowFromModelRow(rowIndex);
                        int viewColumn = sheetView.GetViewColumnFromModelColumn(columnIndex);
                        string displayText = sheetView.GetText(viewRow, viewColumn);
                        if (this.IsItemMatchFilter(displayText))
                        {
                            // The stored indices are view rows, not the model rows used for
                            // enumeration.
                            rows.Add(viewRow);
                        }
                    }
                }

                if (rows.Count > 0)
                {
                    filteredRows = new int[rows.Count];
                    rows.CopyTo(filteredRows);
                    rows.Clear();
                }

                return filteredRows;
            }
        }

        /// <summary>
        /// Gets the filtered row list that will filter out cells that are blank.
        /// </summary>
        /// <returns></returns>
        protected internal int[] BlanksFilterItem(int viewColumn)
        {
            ArrayList rows = new ArrayList();
            int[] filteredRows = null;

            int rowCount = sheetView.RowCount;
            // Every model row up to RowCount is visited with no sparse shortcut, so the cost grows
            // with RowCount whatever the data density.
            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                int viewRow = sheetView.GetViewRowFromModelRow(rowIndex);
                string displayText = sheetView.GetText(viewRow, viewColumn);
                // Null and empty text both count as blank; text of only spaces is not blank.
                if (displayText == null || displayText.Length == 0)
                {
                    rows.Add(viewRow);
                }
            }

            // Returns null rather than an empty array when nothing matches, the same as Filter.
            if (rows.Count > 0)
            {
                filteredRows = new int[rows.Count];
                rows.CopyTo(filteredRows);
                rows.Clear();
            }

            return filteredRows;
        }

        /// <summary>
        /// Gets the filtered row list that will filter out cells that are not blank.
        /// </summary>
        /// <returns></returns>
        protected internal int[] NonBlanksFilterItem(int viewColumn)
        {
            ArrayList rows = new ArrayList();
            int[] filteredRows = null;

            int rowCount = sheetView.RowCount;
            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                int viewRow = sheetView.GetViewRowFromModelRow(rowIndex);
                string displayText = sheetView.GetText(viewRow, viewColumn);
                // The exact complement of the blank test, so over the same rows the two lists
                // split them between them.
                if (displayText != null && displayText.Length > 0)
                {
                    rows.Add(viewRow);
                }
            }

            if (rows.Count > 0)
            {
                filteredRows = new int[rows.Count];
                rows.CopyTo(filteredRows);
                rows.Clear();
            }

            return filteredRows;
        }

        /// <summary>
        /// Serializes the data.
        /// </summary>
        /// <param name="w"></param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool Serialize(XmlTextWriter w)
        {
            // Writes only the display flag, so the match text and blank or non-blank mode are lost
            // through XML. The element name is the one Deserialize looks for.
            w.WriteStartElement("CustomFilterItem");
            w.WriteAttributeString("displayAtTopOfList", displayAtTopOfList.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteEndElement();
            return true;
        }

        /// <summary>
        /// Deserialize the data.
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool Deserialize(XmlNodeReader r)
        {
            // Advances one node at most; if the reader is still not on the element after that,
            // nothing is read and true is still returned.
            if (!r.Name.Equals("CustomFilterItem"))
            {
                r.Read();
            }
            if (r.Name.Equals("CustomFilterItem"))
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.EndElement:
                        break;
                    case XmlNodeType.Element:

                        // displayAtTopOfList				
                        if (r.MoveToAttribute("displayAtTopOfList"))
                        {
                            // Convert.ToBoolean accepts only "True" or "False" in any letter case
                            // and throws otherwise, which matches the invariant-culture text
                            // written by Serialize.
                            this.displayAtTopOfList = Convert.ToBoolean(r.Value);
                        }
                        // Moves the reader back from the attribute to the element so the caller's
                        // further reading starts at the element.
                        r.MoveToElement();
                        break;
                }
            }
            return true;
        }

        #region ICloneable Members

        public object Clone()
        {
            // The copy has no sheetView; see the copy constructor.
            return new DefaultFilterItem(this);
        }

        #endregion
    }
}
