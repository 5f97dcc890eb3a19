/*
 * Implements a custom column filter of up to two conditions joined by And or Or, with persistence,
 * filtering and filter-bar display. FirstCondition, SecondCondition and And keep their state in
 * one of two places: in private fields, or, when IsUseSpreadCommonData is true, as criteria on the
 * CustomFilter held in spreadFilter. Every property reads and writes whichever store is active.
 * AttachSheetView builds that shared filter from the fields, and ResetItemState rebuilds it from
 * the current values. State is saved both by binary serialization (versioned keys with older-key
 * fallbacks) and as XML. ObjectValue wraps a typed value in '*' wildcards according to SupportType
 * and strips them again on read.
 */
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A filter item limited to two conditions, with a flag saying how they combine and a format
    /// for the first condition's value. Implements the integer filter interfaces by passing the
    /// work to a temporary TwoConditionFilterItem.
    /// </summary>
    [Serializable]
    public class CustomFilterItem : BaseFilterItem, IFilterListItem, IFilterItem, ICloneable, IIntegerFilterB, IIntegerFilterA
    {
        /// <summary>
        /// Always held in this field, in either storage mode, and never passed to the shared
        /// filter.
        /// </summary>
        private bool _DisplayAtTopOfList = false;
        /// <summary>
        /// Field store for the first condition, used when IsUseSpreadCommonData is false; the
        /// constructors and AttachSheetView read it directly.
        /// </summary>
        private FilterCondition _FirstCondition;
        /// <summary>
        /// Field store for the second condition; null means the filter has a single condition.
        /// </summary>
        private FilterCondition _SecondCondition;
        /// <summary>
        /// Field store for the join: true means both conditions must match, false means either may.
        /// </summary>
        private bool _And;
        /// <summary>
        /// Tells how the first condition's value is formatted. Contains, BeginsWith and EndsWith
        /// make the ObjectValue setter add '*' wildcards and the getter remove them. DateComparison
        /// only changes the wording chosen by Label.
        /// </summary>
        internal enum FilterSupportType
        {
            /// <summary>
            /// The default value; Serialize leaves out the supportType element when the format is
            /// this value.
            /// </summary>
            Unspecified2,
            Contains,
            BeginsWith,
            EndsWith,
            // Date specific
            DateComparison,
        }

        /// <summary>
        /// Held in a field in both storage modes, unlike the conditions and the join flag.
        /// </summary>
        private FilterSupportType _FilterStringFormat;

        /// <summary>
        /// Written under CustomFilterItem_saveVersion; the serialization constructor reads the
        /// named keys only when the stored version is at least 1.
        /// </summary>
        const int currentVersion = 1;

        /// <summary>
        /// Copies state through the public getters, so whichever store the source uses is read. The
        /// values go into this item's fields. In field mode the two items share the same
        /// FilterCondition instances; Clone copies them instead.
        /// </summary>
        internal CustomFilterItem(
             CustomFilterItem i)
        {
            _DisplayAtTopOfList = i._DisplayAtTopOfList;
            this._And = i.And;
            _FirstCondition = i.FirstCondition;
            _SecondCondition = i.SecondCondition;
            this._FilterStringFormat = i.SupportType;
        }

        /// Creates a new instance of the CustomFilterItem class from serialized data.

        protected CustomFilterItem(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
            // Stays -1 only until GetInt32 runs. If the version key is missing, GetInt32 throws
            // SerializationException and the catch below reads the older key sets. A stored
            // version below 1 reads nothing, leaving the defaults.
            int iVersion = -1;

            // Reads the key names that GetObjectData writes now.
            try
            {
                iVersion = info.GetInt32("CustomFilterItem_saveVersion");
                if (iVersion >= 1)
                {
                    this._DisplayAtTopOfList = info.GetBoolean("displayAtTopOfList");
                    this._And = info.GetBoolean("and");
                    this._FirstCondition = (FilterCondition)info.GetValue("firstCondition", typeof(FilterCondition));
                    this._SecondCondition = (FilterCondition)info.GetValue("secondCondition", typeof(FilterCondition));
                    this._FilterStringFormat = (FilterSupportType)info.GetValue("supportType", typeof(FilterSupportType));
                }
            }
            catch (SerializationException)
            {
                // Older data is read through a fallback chain. If the serialized type is exactly
                // CustomFilterItem, the short keys are read. Otherwise the type-prefixed keys are
                // tried first, then the shorter prefixed keys. An exception from that last attempt
                // is not caught here.
                if (info.ObjectType == typeof(CustomFilterItem))
                {
                    this._DisplayAtTopOfList = info.GetBoolean("a");
                    this._And = info.GetBoolean("d");
                    this._FirstCondition = (FilterCondition)info.GetValue("e", typeof(FilterCondition));
                    this._SecondCondition = (FilterCondition)info.GetValue("f", typeof(FilterCondition));
                    this._FilterStringFormat = (FilterSupportType)info.GetValue("c", typeof(FilterSupportType));
                }
                else
                {
                    // Tries the fully prefixed key names first.
                    try
                    {
                        this._DisplayAtTopOfList = info.GetBoolean("FarPoint.Win.Spread.CustomFilterItem+a");
                        this._And = info.GetBoolean("FarPoint.Win.Spread.CustomFilterItem+d");
                        this._FirstCondition = (FilterCondition)info.GetValue("FarPoint.Win.Spread.CustomFilterItem+e", typeof(FilterCondition));
                        this._SecondCondition = (FilterCondition)info.GetValue("FarPoint.Win.Spread.CustomFilterItem+f", typeof(FilterCondition));
                        this._FilterStringFormat = (FilterSupportType)info.GetValue("FarPoint.Win.Spread.CustomFilterItem+c", typeof(FilterSupportType));
                    }
                    catch (SerializationException)
                    {
                        // Falls back to the shorter prefixed key names.
                        this._DisplayAtTopOfList = info.GetBoolean("CustomFilterItem+a");
                        this._And = info.GetBoolean("CustomFilterItem+d");
                        this._FirstCondition = (FilterCondition)info.GetValue("CustomFilterItem+e", typeof(FilterCondition));
                        this._SecondCondition = (FilterCondition)info.GetValue("CustomFilterItem+f", typeof(FilterCondition));
                        this._FilterStringFormat = (FilterSupportType)info.GetValue("CustomFilterItem+c", typeof(FilterSupportType));
                    }
                }
            }
        }

        /// Serializes the current state of an instance into the specified SerializationInfo class instance.

        public override void GetObjectData(
            SerializationInfo info,
            StreamingContext context)
        {
            // The base writes its values first, so the item's own keys are added alongside them.
            // Each key written here matches the ones the serialization constructor reads at
            // version 1.
            base.GetObjectData(info, context);
            info.AddValue("CustomFilterItem_saveVersion", CustomFilterItem.currentVersion);
            info.AddValue("displayAtTopOfList", this._DisplayAtTopOfList);
            // And and the two conditions are read through their properties, so the shared filter's
            // values are saved in common-data mode. DisplayAtTopOfList and the support type come
            // from their fields.
            info.AddValue("and", this.And);
            info.AddValue("firstCondition", this.FirstCondition);
            info.AddValue("secondCondition", this.SecondCondition);
            info.AddValue("supportType", this._FilterStringFormat);
        }

        /// <summary>
        /// Always reports true for this item type.
        /// </summary>
        internal override bool ComputeUseSpreadCommonData()
        {
            return true;
        }
        /// <summary>
        /// Builds the shared filter from the fields. A null condition becomes
        /// CustomFilterCriteria.None, and each condition is converted with operator None and no
        /// extra argument.
        /// </summary>
        internal override Filter AttachSheetView(SheetView sheet)
        {
            return new CustomFilterAdapter(this, _FirstCondition == null ? CustomFilterCriteria.None : FilterHelpers.ToCustomFilterCriteria(_FirstCondition, CustomFilterOperator.None, null), _SecondCondition == null ? CustomFilterCriteria.None : FilterHelpers.ToCustomFilterCriteria(_SecondCondition, CustomFilterOperator.None, null), _And);
        }
        /// <summary>
        /// Does nothing when IsUseSpreadCommonData is false, because the fields already hold the
        /// state.
        /// </summary>
        internal override void ResetItemState()
        {
            // Setting spreadFilter to null and then assigning the conditions and And again rebuilds
            // the spread filter from them. All three getters must run before the reset,
            // because afterward they would read from the cleared filter.
            if (IsUseSpreadCommonData)
            {
                bool isAnd = And;
                FilterCondition first = FirstCondition;
                FilterCondition second = SecondCondition;
                this.spreadFilter = null;
                FirstCondition = first;
                SecondCondition = second;
                And = isAnd;
            }
        }
        /// Determines whether two Object instances are equal.
        /// true if equal, otherwise false.

        public override bool Equals(object obj)
        {
            // Two items are equal when the base items are equal and And, the support type and both
            // conditions match. FilterCondition.AreEqual compares the conditions.
            // DisplayAtTopOfList is not compared.
            if (!(obj is CustomFilterItem) || (!base.Equals(obj)))
            {
                return false;
            }
            CustomFilterItem rhs = (CustomFilterItem)obj;
            return And == rhs.And &&
                _FilterStringFormat == rhs._FilterStringFormat &&
                FilterCondition.AreEqual(FirstCondition, rhs.FirstCondition) &&
                FilterCondition.AreEqual(SecondCondition, rhs.SecondCondition);
        }

        /// Returns the HashCode for the current instance.

        public override int GetHashCode()
        {
            // Uses only the base hash. This stays consistent with Equals, which requires
            // base.Equals to be true.
            return base.GetHashCode();
        }

        /// Reads the filter settings from an XML element.

        public override bool Deserialize(XmlNodeReader r)
        {
            // Base fields are read first; the item's own elements are read only if that succeeds
            // and the current element has content. For an empty element the base result is
            // returned unchanged.
            bool _Success = base.Deserialize(r);
            if (_Success)
            {
                if (!r.IsEmptyElement)
                {
                    // After a condition element the nested deserializer has already moved the
                    // reader to the next node. Setting read to false skips one Read so that node
                    // is not lost.
                    bool read = true;
                    // The other flags mark which simple element is open, so the Text node that
                    // follows is assigned to the right field.
                    bool customFilterItemElement = false;
                    bool displayAtTopOfListElement = false;
                    bool andFilterElement = false;
                    bool filterStringFormatElement = false;

                    do
                    {
                        if (read)
                        {
                            // If the input ends before the closing CustomFilterItem tag, the loop
                            // stops and the method still returns true.
                            if (!r.Read())
                            {
                                break;
                            }
                        }
                        else
                        {
                            read = true;
                        }
                        switch (r.NodeType)
                        {
                            case XmlNodeType.Element:
                                if (r.Name.Equals("CustomFilterItem"))
                                {
                                    customFilterItemElement = true;
                                }
                                else if (r.Name.Equals("displayAtTopOfList"))
                                {
                                    displayAtTopOfListElement = true;
                                }
                                else if (r.Name.Equals("andFilter"))
                                {
                                    andFilterElement = true;
                                }
                                else if (r.Name.Equals("firstCondition"))
                                {
                                    // The Serializer builds the condition and reads the whole
                                    // firstCondition element. The as cast leaves null if a
                                    // different type comes back.
                                    this._FirstCondition = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(FilterCondition)) as FilterCondition);
                                    read = false;
                                }
                                else if (r.Name.Equals("secondCondition"))
                                {
                                    this._SecondCondition = (Serializer.CreateObjectInstanceAndDeserialize(r, typeof(FilterCondition)) as FilterCondition);
                                    read = false;
                                }
                                else if (r.Name.Equals("supportType"))
                                {
                                    filterStringFormatElement = true;
                                }
                                break;
                            case XmlNodeType.Text:
                                if (displayAtTopOfListElement)
                                {
                                    // bool.ToString writes "True" or "False", while
                                    // XmlConvert.ToBoolean accepts only lowercase "true", "false",
                                    // "1" or "0". The value is therefore lowercased first.
                                    this._DisplayAtTopOfList = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                                }
                                else if (andFilterElement)
                                {
                                    this._And = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                                }
                                else if (filterStringFormatElement)
                                {
                                    // Turns the element text back into a FilterSupportType through
                                    // the shared Serializer helper.
                                    this._FilterStringFormat = (FilterSupportType)Serializer.DeserializeEnumValue(
                                         r.Value,
                                         typeof(FilterSupportType));
                                }
                                break;
                            case XmlNodeType.EndElement:
                                // The closing CustomFilterItem tag ends the read. The other
                                // closing tags clear their flag so that later text is not assigned
                                // to a field already read.
                                if (customFilterItemElement && r.Name.Equals("CustomFilterItem"))
                                {
                                    return true;
                                }
                                else if (displayAtTopOfListElement && r.Name.Equals("displayAtTopOfList"))
                                {
                                    displayAtTopOfListElement = false;
                                }
                                else if (andFilterElement && r.Name.Equals("andFilter"))
                                {
                                    andFilterElement = false;
                                }
                                else if (filterStringFormatElement && r.Name.Equals("supportType"))
                                {
                                    filterStringFormatElement = false;
                                }
                                break;
                        }
                    }
                    while (true);
                    // Reached only when Read fails and breaks the loop.
                    return true;
                }
            }
            return _Success;
        }

        /// Serializes filter information and generates XML.
        /// The Serialize method returns true if serialization completes successfully, otherwise it returns false.

        public override bool Serialize(XmlTextWriter w)
        {
            // The item's own element is written only if the base succeeded; the base result is
            // returned either way.
            bool result = base.Serialize(w);
            if (result)
            {
                w.WriteStartElement("CustomFilterItem");
                // Invariant culture gives "True" or "False", which Deserialize lowercases before
                // parsing.
                w.WriteElementString("displayAtTopOfList", this._DisplayAtTopOfList.ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("andFilter", And.ToString(CultureInfo.InvariantCulture));
                // A null condition writes no element. On reading, the matching field then keeps
                // its value, so a null second condition comes back as null on a new item.
                FilterCondition first = FirstCondition;
                if (first != null)
                {
                    Serializer.SerializeObject(first, "firstCondition", w);
                }
                FilterCondition second = SecondCondition;
                if (second != null)
                {
                    Serializer.SerializeObject(second, "secondCondition", w);
                }
                // Unspecified2 is not written, so reading such XML leaves the format at its
                // default.
                if (_FilterStringFormat != FilterSupportType.Unspecified2)
                {
                    Serializer.SerializeEnum(_FilterStringFormat, "supportType", w);
                }
                w.WriteEndElement();
            }
            return result;
        }

        /// Gets the Property Grid or custom filter display name.

        public override string DisplayName
        {
            get
            {
                // Localized text from the resource table.
                return ResourceStrings3.GetString("DisplayName.CustomFilter");
            }
        }

        /// Setting for whether to display this filter item at top of the list.
        /// true if this filter item is displayed at the top of the list, otherwise false.

        public override bool DisplayAtTopOfList
        {
            get
            {
                return this._DisplayAtTopOfList;
            }
            set
            {
                this._DisplayAtTopOfList = value;
            }
        }



        /// Gets the filtered-in rows for the specified column using the current filter.

        public override int[] Filter(int columnIndex)
        {
            // Passes -1 for both range bounds, then false for the flag through the next overload.
            // What these values mean is decided by the implementation that receives them.
            return ((IIntegerFilterB)this).Filter(columnIndex, -1, -1);
        }
        int[] IIntegerFilterB.Filter(int columnIndex, int rangeStart, int rangeEnd)
        {
            return ((IIntegerFilterA)this).Filter(columnIndex, rangeStart, rangeEnd, false);
        }
        /// <summary>
        /// When IsCustomizeItemUseSpreadCommonLogic is false, builds a temporary
        /// TwoConditionFilterItem from the current conditions, join flag, sheet view and support
        /// type, and returns its row list. Otherwise returns null.
        /// </summary>
        int[] IIntegerFilterA.Filter(int columnIndex, int rangeStart, int rangeEnd, bool flag)
        {
            if (!IsCustomizeItemUseSpreadCommonLogic)
            {
                TwoConditionFilterItem item = new TwoConditionFilterItem(FirstCondition, SecondCondition, And);
                item.SheetView = this.sheetView;
                item.SupportType = this._FilterStringFormat;
                return ((IIntegerFilterA)item).Filter(columnIndex, rangeStart, rangeEnd, flag);
            }
            return null;
        }

        /// Setting for whether the filter button can be shown in the dropdown menu in filter UI.
        /// Always true.

        public override bool ShowInDropDown(int columnIndex, int[] filteredInRowList)
        {
            // Returns true for every column and every row list.
            return true;
        }

        /// <summary>
        /// Read and written by Clone, the copy constructor and the filtering path, outside the
        /// public API.
        /// </summary>
        internal FilterSupportType SupportType
        {
            get
            {
                return _FilterStringFormat;
            }
            set
            {
                this._FilterStringFormat = value;
            }
        }
        /// Gets the filter label on the filter button.

        public string Label
        {
            // A specific label is chosen only when there is a first condition and no second. For
            // example, BeginsWith with operator Equal gives the "BeginsWith" menu text, and
            // NotEqual gives "DoesNotBeginWith". Any other pairing falls through to the generic
            // operator text. With two conditions, or none, the label is DisplayName.
            get
            {
                FilterCondition f1 = this.FirstCondition;
                FilterCondition f2 = this.SecondCondition;
                if ((f1 != null) && (f2 == null))
                {
                    // Return user-friendly display string.
                    // "Contains"
                    if (_FilterStringFormat == FilterSupportType.Contains)
                    {
                        if (_FirstCondition.Operator == CustomFilterOperatorType.Equal)
                        {
                            return ResourceStrings3.GetString("FilterBarContextMenu.Contains");
                        }
                        else if (_FirstCondition.Operator == CustomFilterOperatorType.NotEqual)
                        {
                            return ResourceStrings3.GetString("FilterBarContextMenu.DoesNotContain");
                        }
                    }
                    // "Begins With"
                    else if (_FilterStringFormat == FilterSupportType.BeginsWith)
                    {
                        if (f1.Operator == CustomFilterOperatorType.Equal)
                        {
                            return ResourceStrings3.GetString("FilterBarContextMenu.BeginsWith");
                        }
                        else if (f1.Operator == CustomFilterOperatorType.NotEqual)
                        {
                            return ResourceStrings3.GetString("FilterBarContextMenu.DoesNotBeginWith");
                        }
                    }
                    // "Ends With"
                    else if (_FilterStringFormat == FilterSupportType.EndsWith)
                    {
                        if (f1.Operator == CustomFilterOperatorType.Equal)
                        {
                            return ResourceStrings3.GetString("FilterBarContextMenu.EndsWith");
                        }
                        else if (f1.Operator == CustomFilterOperatorType.NotEqual)
                        {
                            return ResourceStrings3.GetString("FilterBarContextMenu.DoesNotEndWith");
                        }
                    }
                    else if (_FilterStringFormat == FilterSupportType.DateComparison)
                    {
                        // For dates, GreaterThan reads as "After" and LessThan as "Before".
                        if (f1.Operator == CustomFilterOperatorType.GreaterThan)
                        {
                            return ResourceStrings3.GetString("FilterBarContextMenu.After");
                        }
                        else if (f1.Operator == CustomFilterOperatorType.LessThan)
                        {
                            return ResourceStrings3.GetString("FilterBarContextMenu.Before");
                        }
                    }

                    // Builds the resource key from the operator name. For example, Contains with
                    // operator GreaterThan gives "FilterOperator.GreaterThan".
                    return ResourceStrings3.GetString("FilterOperator." + f1.Operator.ToString());
                }
                return DisplayName;
            }
        }

        /// Gets and sets the Object value that is shown in Filter Bar dropdown value area.

        public object ObjectValue
        {
            get
            {
                // Both branches apply the same rules. In common-data mode the shared filter's
                // criteria decide whether exactly one condition exists; otherwise the fields
                // decide. In either mode a null value gives an empty string, and two conditions,
                // or none, give null.
                if (IsUseSpreadCommonData)
                {
                    var v = this.spreadFilter as CustomFilter;
                    // Custom filter (raw string support)
                    if (v.Criteria1.Operator != CustomFilterOperator.None && v.Criteria2.Operator == CustomFilterOperator.None)
                    {
                        var fc = FirstCondition;
                        if (fc.Value == null)
                        {
                            return string.Empty;
                        }
                        string value = fc.Value.ToString();

                        switch (_FilterStringFormat)
                        {
                            // Strip any '*' characters manually added in setter based on filter string format/type.
                            case FilterSupportType.Contains:
                                // Removes at most one '*' at each end. For example, "*abc*" gives
                                // "abc", and "*" alone gives "". This happens whatever the value's
                                // Kind.
                                if (value.StartsWith("*"))
                                {
                                    value = value.Substring(1, value.Length - 1);
                                }
                                if (value.EndsWith("*"))
                                {
                                    value = value.Substring(0, value.Length - 1);
                                }
                                return value;
                            case FilterSupportType.BeginsWith:
                                // Removes the trailing '*' only for text values; "abc*" gives
                                // "abc". A value of any other Kind falls through and is returned
                                // as stored.
                                if (fc.Kind == FilterCondition.ValueKind.Text && value.EndsWith("*"))
                                {
                                    return value.Substring(0, value.Length - 1);
                                }
                                break;
                            case FilterSupportType.EndsWith:
                                if (fc.Kind == FilterCondition.ValueKind.Text && value.StartsWith("*"))
                                {
                                    return value.Substring(1, value.Length - 1);
                                }
                                break;
                            default:
                                break;
                        }

                        // Returns the stored object rather than its string, so numbers and dates
                        // keep their type.
                        return fc.Value;
                    }
                    return null;
                }
                else
                {
                    // Custom filter (raw string support)
                    if (_FirstCondition != null && _SecondCondition == null)
                    {
                        if (this._FirstCondition.Value == null)
                        {
                            return string.Empty;
                        }
                        string value = this._FirstCondition.Value.ToString();

                        switch (_FilterStringFormat)
                        {
                            // Strip any '*' characters manually added in setter based on filter string format/type.
                            case FilterSupportType.Contains:
                                if (value.StartsWith("*"))
                                {
                                    value = value.Substring(1, value.Length - 1);
                                }
                                if (value.EndsWith("*"))
                                {
                                    value = value.Substring(0, value.Length - 1);
                                }
                                return value;
                            case FilterSupportType.BeginsWith:
                                if (_FirstCondition.Kind == FilterCondition.ValueKind.Text && value.EndsWith("*"))
                                {
                                    return value.Substring(0, value.Length - 1);
                                }
                                break;
                            case FilterSupportType.EndsWith:
                                if (_FirstCondition.Kind == FilterCondition.ValueKind.Text && value.StartsWith("*"))
                                {
                                    return value.Substring(1, value.Length - 1);
                                }
                                break;
                            default:
                                break;
                        }

                        return this._FirstCondition.Value;
                    }
                    return null;
                }
            }

            set
            {
                // Picks the first condition from whichever store is active, then changes that
                // instance in place.
                FilterCondition valueFirstCondition = this._FirstCondition;
                if (this.IsUseSpreadCommonData)
                {
                    valueFirstCondition = FirstCondition;
                }
                if (valueFirstCondition != null)
                {
                    // Setting a value turns the filter back into a single condition, but only the
                    // field-held second condition is cleared here.
                    this._SecondCondition = null;
                    // This setter and the getter are inverses. For example, "abc" under Contains
                    // is stored as "*abc*", under BeginsWith as "abc*" and under EndsWith as
                    // "*abc". UseDisplayText is then set to true.
                    if (value != null && _FilterStringFormat == FilterSupportType.Contains)
                    {
                        valueFirstCondition.UseDisplayText = true;
                        valueFirstCondition.Value = "*" + value.ToString() + "*";
                    }
                    else if (value != null && _FilterStringFormat == FilterSupportType.BeginsWith)
                    {
                        valueFirstCondition.UseDisplayText = true;
                        valueFirstCondition.Value = value.ToString() + "*";
                    }
                    else if (value != null && _FilterStringFormat == FilterSupportType.EndsWith)
                    {
                        valueFirstCondition.UseDisplayText = true;
                        valueFirstCondition.Value = "*" + value.ToString();
                    }
                    else
                    {
                        // A null value, or an unwrapped format, stores the value as given with
                        // UseDisplayText false; SetValueAllowingNull allows null.
                        valueFirstCondition.UseDisplayText = false;
                        valueFirstCondition.SetValueAllowingNull(value);
                    }
                }
                // In common-data mode the changed condition is assigned back through
                // FirstCondition, which converts it to Criteria1 on the shared filter. If there
                // was no first condition, this passes null to that setter. The setter then
                // promotes the second criterion or throws ArgumentNullException. In field mode
                // null is simply stored.
                if (this.IsUseSpreadCommonData)
                {
                    FirstCondition = valueFirstCondition;
                }
                else
                {
                    this._FirstCondition = valueFirstCondition;
                }
            }
        }

        /// Gets whether the Object value that is shown in Filter Bar dropdown value area is editable.

        public bool IsObjectValueEditable
        {
            get
            {
                // Reads only the fields: editable when there is a first condition and no second.
                return this._FirstCondition != null && (this._SecondCondition == null);
            }
        }
        /// The Clone method creates a new instance of the CustomFilterItem class with the properties copied from the current instance.

        public object Clone()
        {

            // Copies the conditions with FilterCondition.Clone rather than sharing them. A first
            // condition is required here, because only the second is checked for null.
            CustomFilterItem n = new CustomFilterItem();
            if (IsUseSpreadCommonData)
            {
                n.FirstCondition = FirstCondition.Clone() as FilterCondition;
                if (SecondCondition != null)
                {
                    n.SecondCondition = SecondCondition.Clone() as FilterCondition;
                }
                n.And = this.And;
                n.SupportType = this._FilterStringFormat;
                // Runs after the conditions, join flag and support type are set on the copy. The
                // copy then gets its own shared filter, built for this item's sheetView.
                n.spreadFilter = n.AttachSheetView(this.sheetView);
            }
            else
            {
                n._FirstCondition = this._FirstCondition.Clone() as FilterCondition;
                if (_SecondCondition != null)
                {
                    n._SecondCondition = this._SecondCondition.Clone() as FilterCondition;
                }
                n._And = _And;
                n.SupportType = this._FilterStringFormat;
            }
            return n;
        }


        /// And is a setting of the And logical operator when two filters are used.

        public bool And
        {
            get
            {
                // In common-data mode the value lives only on the shared CustomFilter; the _And
                // field is not kept in sync.
                if (IsUseSpreadCommonData)
                {
                    return (this.spreadFilter as CustomFilter).And;
                }
                else
                {
                    return _And;
                }
            }
            set
            {
                if (IsUseSpreadCommonData)
                {
                    (this.spreadFilter as CustomFilter).And = value;
                }
                else
                {
                    this._And = value;
                }
            }
        }

        /// Use the FirstCondition property to obtain and configure the first filter condition.

        public FilterCondition FirstCondition
        {
            get
            {
                if (IsUseSpreadCommonData)
                {
                    // Converts Criteria1 to a FilterCondition on each read; the 1 passed to
                    // ToFilterCondition marks it as the first criterion.
                    var v = this.spreadFilter as CustomFilter;
                    return FilterHelpers.ToFilterCondition(v.Criteria1, this, 1);
                }
                return _FirstCondition;
            }
            set
            {
                // Setting null removes the first condition and moves the second up, keeping the
                // rule that a second condition never exists without a first. For example, with
                // first A and second B, assigning null leaves A gone and B as the only condition.
                // If there is no second condition, ArgumentNullException is thrown.
                if (value == null)
                {
                    if (IsUseSpreadCommonData)
                    {
                        var v = (this.spreadFilter as CustomFilter);
                        if (v.Criteria2.Operator != CustomFilterOperator.None)
                        {
                            v.Criteria1 = v.Criteria2;
                            v.Criteria2 = CustomFilterCriteria.None;
                        }
                        else
                        {
                            throw new ArgumentNullException();
                        }
                    }
                    else
                    {
                        if (this._SecondCondition != null)
                        {
                            this._FirstCondition = this._SecondCondition;
                            this._SecondCondition = null;
                        }
                        else
                        {
                            throw new ArgumentNullException();
                        }
                    }
                }
                else
                {
                    // In common-data mode the condition is converted to criteria with operator
                    // None and no extra argument, replacing Criteria1.
                    if (IsUseSpreadCommonData)
                    {
                        (this.spreadFilter as CustomFilter).Criteria1 = FilterHelpers.ToCustomFilterCriteria(value, CustomFilterOperator.None, null);
                    }
                    else
                    {
                        this._FirstCondition = value;
                    }
                }
            }
        }

        /// Use the SecondCondition property to obtain and configure the second filter condition.

        public FilterCondition SecondCondition
        {
            get
            {
                if (IsUseSpreadCommonData)
                {
                    // Converts Criteria2 on each read; index 2 marks the second criterion.
                    var v = this.spreadFilter as CustomFilter;
                    return FilterHelpers.ToFilterCondition(v.Criteria2, this, 2);
                }
                return _SecondCondition;
            }
            set
            {
                // Unlike FirstCondition, null is accepted here and nothing is moved.
                if (IsUseSpreadCommonData)
                {
                    (this.spreadFilter as CustomFilter).Criteria2 = FilterHelpers.ToCustomFilterCriteria(value, CustomFilterOperator.None, null);
                }
                else
                {
                    this._SecondCondition = value;
                }
            }
        }


        /// <summary>
        /// Leaves both conditions null; used by Clone, which fills in the state afterwards.
        /// </summary>
        internal CustomFilterItem()
        { }

        /// Creates a new instance of the CustomFilterItem class and specifies the first and second filter condition used to filter tables.
        /// CustomFilterItem is restricted to two conditions.

        public CustomFilterItem(FilterCondition firstCusFilter, FilterCondition secondCusFilter, bool and)
        {
            // Same rule as the FirstCondition setter. For example, (null, B, and) stores B as the
            // first condition with no second, and (null, null, and) throws ArgumentNullException.
            // Only the fields are written.
            if (firstCusFilter != null)
            {
                this._FirstCondition = firstCusFilter;
                this._SecondCondition = secondCusFilter;
            }
            else if (secondCusFilter != null)
            {
                this._FirstCondition = secondCusFilter;
            }
            else
            {
                throw new ArgumentNullException();
            }
            this._And = and;
        }
        /// <summary>
        /// Marks this item as a custom filter for code that checks the item kind.
        /// </summary>
        internal override bool IsCustomFilter()
        {
            return true;
        }
    }
}
