/*
 * Filters a column's rows by the text each cell displays, as items in a drop-down filter.
 * DefaultFilterItem keeps the view rows whose text equals filterByString exactly, or, when
 * blanksOnly or nonBlanksOnly is set, the rows whose text is empty or not. The scan uses the
 * cheapest row enumeration the sheet's data model offers. UserSpecifiedFilterItem takes its match
 * string from its constructor, shows it as its display name and is always listed in the drop-down.
 * Binary serialization stores the drop-down position and the match string under versioned names
 * with fallbacks, while XML stores only the position.
 */
namespace FarPoint.Win.Spread
{
    [System.Serializable]
    public class DefaultFilterItem : BaseFilterItem, System.ICloneable
    {
        #region Fields

        /// <summary>
        /// Backing value for DisplayAtTopOfList, true by default; saved under the key
        /// "displayAtTopOfList".
        /// </summary>
        private bool isAutofilter = true;
        /// <summary>
        /// Exact text to match; while it is null or empty, Filter returns null unless a blank flag
        /// is set.
        /// </summary>
        private string filterByString;
        private const int DefaultFilterItem_saveVersion = 1;
        /// <summary>
        /// Filter checks blanksOnly first, so when both flags are set, blank rows win.
        /// </summary>
        internal bool blanksOnly;
        internal bool nonBlanksOnly;
        #endregion

        #region Constructors and Destructors

        public DefaultFilterItem()
        {
        }

        /// <summary>
        /// The owner sheet must be set before ShowInDropDown or Filter runs, since both read it
        /// without a null check.
        /// </summary>
        public DefaultFilterItem(SheetView sheetView)
            : base()
        {
            OwnerSheet = sheetView;
        }

        /// <summary>
        /// Copies the four fields only; OwnerSheet is not set on the copy.
        /// </summary>
        internal DefaultFilterItem(DefaultFilterItem di)
        {
            this.isAutofilter = di.isAutofilter;
            blanksOnly = di.blanksOnly;
            nonBlanksOnly = di.nonBlanksOnly;
            this.filterByString = di.filterByString;

        }

        /// <summary>
        /// Restores base state first. It then reads the versioned keys, falling back to the short
        /// keys when the stored type is exactly DefaultFilterItem, and otherwise to the
        /// namespace-qualified keys, then the class-qualified keys.
        /// </summary>
        public DefaultFilterItem(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            int saveVersion = -1;
            try
            {
                saveVersion = info.GetInt32("DefaultFilterItem_saveVersion");
                if (saveVersion >= DefaultFilterItem_saveVersion)
                {
                    isAutofilter = info.GetBoolean("displayAtTopOfList");
                    filterByString = info.GetString("filterByString");
                }
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                if (info.ObjectType == typeof(DefaultFilterItem))
                {
                    isAutofilter = info.GetBoolean("c");
                    filterByString = info.GetString("b");
                }
                else
                {
                    try
                    {
                        isAutofilter = info.GetBoolean("FarPoint.Win.Spread.DefaultFilterItem+c");
                        filterByString = info.GetString("FarPoint.Win.Spread.DefaultFilterItem+b");
                    }
                    catch (System.Runtime.Serialization.SerializationException)
                    {
                        isAutofilter = info.GetBoolean("DefaultFilterItem+c");
                        filterByString = info.GetString("DefaultFilterItem+b");
                    }
                }
            }
        }

        #endregion

        internal override GrapeCity.Spreadsheet.Filter CreateCommonFilter(SheetView sheet)
        {
            // The sheet argument is not used; the ItemFilter is built from this item alone.
            return new ItemFilter(this);
        }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("DefaultFilterItem_saveVersion", DefaultFilterItem_saveVersion);
            info.AddValue("displayAtTopOfList", isAutofilter);
            info.AddValue("filterByString", filterByString);
        }

        public override string DisplayName
        {
            get
            {
                return "Default Filter";
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the item is placed at the beginning of the list in the drop-down.
        /// </summary>
        /// <value>
        /// <c>true</c> if placed at the beginning of the list in the drop-down; otherwise, <c>false</c>.
        /// </value>
        public override bool DisplayAtTopOfList
        {
            get
            {
                return isAutofilter;
            }
            set
            {
                isAutofilter = value;
            }
        }

        protected internal string FilterByString
        {
            get { return filterByString; }
            set { filterByString = value; }
        }

        /// <summary>
        /// Exact, case-sensitive equality with filterByString: "abc" does not match "ABC", and null
        /// never matches.
        /// </summary>
        private bool CheckValue(string val)
        {
            if (val != null && val.Equals(this.filterByString))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows in drop down.
        /// </summary>
        public override bool ShowInDropDown(int columnIndex, int[] filteredInRowList)
        {
            // A null list means the filtered rows are not known yet, so the item is shown.
            if (filteredInRowList == null)
            {
                // filtered list hasn't been determined
                return true;
            }

            // check if filterInRowList contains a value that matches the internal filter string
            int viewColumn = this.OwnerSheet.GetViewColumnFromModelColumn(columnIndex);
            for (int i = 0; i < filteredInRowList.Length; i++)
            {
                int viewRow = filteredInRowList[i];
                // The column is mapped once before the loop. Only non-empty text can match.
                string val = this.OwnerSheet.GetText(viewRow, viewColumn);

                // Empty text is skipped, so an empty filterByString can never make the item
                // visible here.
                if (val != null && val.Length > 0 && CheckValue(val))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Filters the specified column index.
        /// </summary>
        /// <param name="columnIndex">The column index.</param>
        /// <returns>view row indexes</returns>
        public override int[] Filter(int columnIndex)
        {
            // The blank flags ignore filterByString and test every model row through the view
            // column.
            if (blanksOnly)
            {
                return BlanksFilterItem(this.OwnerSheet.GetViewColumnFromModelColumn(columnIndex));
            }
            else if (nonBlanksOnly)
            {
                return NonBlanksFilterItem(this.OwnerSheet.GetViewColumnFromModelColumn(columnIndex));
            }

            System.Collections.ArrayList AL = new System.Collections.ArrayList();
            int[] items = null;

            // No match string means no rows; the result is null, not an empty array.
            if (this.filterByString == null
                || this.filterByString.Length == 0)
            {
                return items;
            }
            // Every path, IOptimizedEnumerationSupport included, advances before reading, so the
            // scan starts at -1. For example, NextNonEmptyRow(-1) returns the first used row.
            int modelRow = -1;
            object val = null;
            bool a_ = false;
            // Bound sheets (non-null DataSource) skip the worksheet enumerator and both optimized
            // paths and count rows one by one.
            a_ = this.OwnerSheet.DataSource != null;
            int modelRowCount = this.OwnerSheet.RowCount;
            // The range enumerator covers model rows 0 to RowCount-1 of this one column and is
            // created only for an unbound worksheet data model.
            GrapeCity.Spreadsheet.Win.IWorksheetDataEnumerator ide = this.OwnerSheet.IsWorksheetDataModel && !a_
                ? FarPoint.Win.Spread.Model.WorksheetDataModel.WorksheetDataModelEnumerator.CreateEnumeratorForRange(this.OwnerSheet.DataModel as FarPoint.Win.Spread.Model.WorksheetDataModel,
                0, columnIndex, modelRowCount - 1, columnIndex, false) : null;

            while (true)
            {
                if (ide != null)
                {
                    if (!ide.MoveNext())
                    {
                        break;
                    }
                    modelRow = ide.RowIndex;
                }
                else
                {
                    if (!a_)
                    {

                        FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2 iOpti2 = this.OwnerSheet.DataModel as FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2;
                        if (iOpti2 != null)
                        {
                            // NextNonEmptyRow returns -1 when no used row follows, which ends the
                            // scan.
                            modelRow = iOpti2.NextNonEmptyRow(modelRow);
                            if (modelRow == -1)
                            {
                                break;
                            }
                        }
                        else
                        {
                            FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport iOpti = this.OwnerSheet.DataModel as FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport;
                            if (iOpti != null)
                            {
                                modelRow++;
                                if (modelRow >= modelRowCount)
                                {
                                    break;
                                }
                                // Unused rows are skipped without reading a value; continue goes
                                // back to advance modelRow.
                                if (!iOpti.IsRowUsed(modelRow))
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                modelRow++;
                                if (modelRow >= modelRowCount)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        modelRow++;
                        if (modelRow >= modelRowCount)
                        {
                            break;
                        }
                    }
                }

                // A null value skips the row, but the match itself compares the displayed text
                // from GetText, not the raw value: a 5 shown as "5.00" matches "5.00" but not "5".
                val = ide != null ? ide.Current : this.OwnerSheet.DataModel.GetValue(modelRow, columnIndex);
                if (val != null)
                {
                    // Results are view rows, so they follow the sheet's current row order.
                    int viewRow = this.OwnerSheet.GetViewRowFromModelRow(modelRow);
                    int viewColumn = this.OwnerSheet.GetViewColumnFromModelColumn(columnIndex);

                    string text = this.OwnerSheet.GetText(viewRow, viewColumn);

                    if (CheckValue(text))
                    {
                        AL.Add(viewRow);
                    }
                }
            }

            // Nothing matched leaves items null, as for a missing match string.
            if (AL.Count > 0)
            {
                items = new int[AL.Count];
                AL.CopyTo(items);
                AL.Clear();
            }
            return items;
        }

        /// <summary>
        /// Takes a view column already mapped by the caller; scans every model row, maps it to its
        /// view row and keeps those whose text is null or empty. Returns null when none qualify.
        /// </summary>
        protected internal int[] BlanksFilterItem(int viewColumn)
        {
            System.Collections.ArrayList AL = new System.Collections.ArrayList();
            int[] items = null;
            for (int i = 0, rc = this.OwnerSheet.RowCount; i < rc; i++)
            {
                int viewRow = OwnerSheet.GetViewRowFromModelRow(i);
                string text = this.OwnerSheet.GetText(viewRow, viewColumn);
                if (text == null || text.Length == 0)
                {
                    AL.Add(viewRow);
                }
            }

            if (AL.Count > 0)
            {
                items = new int[AL.Count];
                AL.CopyTo(items);
                AL.Clear();
            }
            return items;

        }

        /// <summary>
        /// Mirror of BlanksFilterItem: keeps view rows whose text is non-empty; null when none
        /// qualify.
        /// </summary>
        protected internal int[] NonBlanksFilterItem(int viewColumn)
        {
            System.Collections.ArrayList AL = new System.Collections.ArrayList();
            int[] items = null;
            for (int i = 0; i < this.OwnerSheet.RowCount; i++)
            {
                int viewRow = OwnerSheet.GetViewRowFromModelRow(i);
                string text = this.OwnerSheet.GetText(viewRow, viewColumn);
                if (text != null && text.Length > 0)
                {
                    AL.Add(viewRow);
                }
            }

            if (AL.Count > 0)
            {
                items = new int[AL.Count];
                AL.CopyTo(items);
                AL.Clear();
            }
            return items;

        }

        /// <summary>
        /// Writes only the position as an attribute of a CustomFilterItem element; the match string
        /// and blank flags are not written, the base is not called, and true is returned.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool Serialize(System.Xml.XmlTextWriter w)
        {
            w.WriteStartElement("CustomFilterItem");
            w.WriteAttributeString("displayAtTopOfList", isAutofilter.ToString(System.Globalization.CultureInfo.InvariantCulture));
            w.WriteEndElement();
            return true;
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool Deserialize(System.Xml.XmlNodeReader r)
        {
            // When the reader is not on the element, advances one node and checks again; any other
            // node leaves the item unchanged.
            if (!r.Name.Equals("CustomFilterItem"))
            {
                r.Read();
            }
            if (r.Name.Equals("CustomFilterItem"))
            {
                switch (r.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        if (r.MoveToAttribute("displayAtTopOfList"))
                        {
                            // Convert.ToBoolean accepts "True" or "False" in any case, matching
                            // bool.ToString output.
                            this.isAutofilter = System.Convert.ToBoolean(r.Value);
                        }
                        // Returns to the element so the caller continues from the CustomFilterItem
                        // node.
                        r.MoveToElement();
                        break;

                }
            }
            return true;
        }

        public object Clone()
        {
            // Through the copy constructor, so the clone has no owner sheet.
            DefaultFilterItem cfi = new DefaultFilterItem(this);
            return cfi;
        }
    }

    [System.Serializable]
    public class UserSpecifiedFilterItem : DefaultFilterItem, System.ICloneable
    {
        #region Constructors and Destructors

        public UserSpecifiedFilterItem(SheetView sheet, string filterBy)
            : base(sheet)
        {
            // Stored through FilterByString, so the inherited Filter matches rows against this
            // text.
            FilterByString = filterBy;
        }


        /// <summary>
        /// Copies the match string and flags through the base copy constructor.
        /// </summary>
        private UserSpecifiedFilterItem(UserSpecifiedFilterItem usi)
            : base(usi)
        {
        }

        #endregion

        #region Public Methods

        public override bool ShowInDropDown(int columnIndex, int[] filteredInRowList)
        {
            // Always listed, unlike the base item, which checks the filtered rows for matching
            // text.
            return true;
        }

        #endregion

        #region Public Properties

        public override string DisplayName
        {
            get
            {
                // The match string doubles as the label, so a null filterBy gives a null display
                // name.
                return this.FilterByString;
            }
        }

        /// <summary>
        /// The class lists ICloneable again, so calls through that interface reach this method and
        /// return a UserSpecifiedFilterItem rather than a DefaultFilterItem.
        /// </summary>
        public object Clone()
        {
            UserSpecifiedFilterItem cfi = new UserSpecifiedFilterItem(this);
            return cfi;
        }


        #endregion
        internal override bool IsSpecialItem()
        {
            return true;
        }

    }
}
