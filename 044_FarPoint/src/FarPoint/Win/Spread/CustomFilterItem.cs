namespace FarPoint.Win.Spread
{
	using System;
	using System.Xml;
	using System.Runtime.Serialization;
	using System.Globalization;
    using GrapeCity.Spreadsheet;

	/// <summary>
	/// Represents a custom filter in the columns.
	/// </summary>
	[Serializable]
	public class CustomFilterItem : BaseFilterItem, IListFilterItem, IFilterItem, ICloneable, IIntFilter3, IIntFilter4
	{
		const int VERSION = 1;

        /// <summary>
        /// Gets the label string or the filter operator string to be shown in the drop down listview.
        /// </summary>
        public string Label
        {
            get
            {
                FilterCondition condition1 = FirstCondition;
                FilterCondition condition2 = SecondCondition;
                // A specific label is chosen only when there is exactly one condition. Two
                // conditions, or none, fall back to the generic display name.
                if (condition1 != null && condition2 == null)
                {
                    // BeginsWith and EndsWith are also stored with the Contains operator, and only
                    // the wildcard placement in the value tells them apart. That is why
                    // supportType, not the operator, picks the label.
                    if (supportType == SupportKind.Contains)
                    {
                        switch(condition1.Operator)
                        {
                            case CustomFilterOperatorType.Contains:
                                return LocalizedStrings.GetString("FilterBarContextMenu.Contains");
                            case CustomFilterOperatorType.NotEqual:
                                return LocalizedStrings.GetString("FilterBarContextMenu.DoesNotContain");
                            default:
                                break;
                        }
                    }
                    else if (supportType == SupportKind.BeginsWith)
                    {
                        switch(condition1.Operator)
                        {
                            case CustomFilterOperatorType.Contains:
                                return LocalizedStrings.GetString("FilterBarContextMenu.BeginsWith");
                            case CustomFilterOperatorType.NotEqual:
                                return LocalizedStrings.GetString("FilterBarContextMenu.DoesNotBeginWith");
                            default:
                                break;
                        }
                    }
                    else if (supportType == SupportKind.EndsWith)
                    {
                        switch(condition1.Operator)
                        {
                            case CustomFilterOperatorType.Contains:
                                return LocalizedStrings.GetString("FilterBarContextMenu.EndsWith");
                            case CustomFilterOperatorType.NotEqual:
                                return LocalizedStrings.GetString("FilterBarContextMenu.DoesNotEndWith");
                            default:
                                break;
                        }
                    }
                    else if (supportType == SupportKind.DateCompare)
                    {
                        switch(condition1.Operator)
                        {
                            case CustomFilterOperatorType.GreaterThan:
                                return LocalizedStrings.GetString("FilterBarContextMenu.After");
                            case CustomFilterOperatorType.LessThan:
                                return LocalizedStrings.GetString("FilterBarContextMenu.Before");
                            default:
                                break;
                        }
                    }

					// This is the fallback for operators the wildcard and date kinds do not name.
					// It builds a resource key from the enum name, so renaming an operator changes
					// the key that is looked up.
					return LocalizedStrings.GetString("FilterOperator." + condition1.Operator.ToString());
				}
                
				return DisplayName;
			}
		}

        /// <summary>
        /// Gets and sets the object whose tag is getting or setting the first or the second condition.
        /// </summary>
		public object ObjectValue
		{
			get
			{
                if (IsUseSpreadCommonData)
                {
                    GrapeCity.Spreadsheet.CustomFilter _CustomFilter = this.CommonFilter as GrapeCity.Spreadsheet.CustomFilter;
                    // An editable value exists only when the first criterion is set and the second
                    // is None. For a two-condition filter this returns null.
                    if (_CustomFilter.Criteria1.Operator != GrapeCity.Spreadsheet.CustomFilterOperator.None && _CustomFilter.Criteria2.Operator == GrapeCity.Spreadsheet.CustomFilterOperator.None)
                    {
                        FilterCondition _Condition = FirstCondition;
                        // A missing value is shown as an empty string rather than null, so the
                        // editor always has text.
                        if (_Condition.Value == null)
                            return string.Empty;
                        string _strVal = _Condition.Value.ToString();
                        if (supportType == SupportKind.Contains)
                        {
                            // This strips the stars that the setter added, one at each end. For
                            // example, "*abc*" gives "abc", and "abc" stays "abc". Only one star
                            // is removed at each end, so "**abc" gives "*abc".
                            if (_strVal.StartsWith("*"))
                                _strVal = _strVal.Substring(1, _strVal.Length - 1);
                            if (_strVal.EndsWith("*"))
                                _strVal = _strVal.Substring(0, _strVal.Length - 1);
                            return _strVal;
                        }
                        else
                        {
                            // Stars are stripped only from text values. For other value kinds, and
                            // for DateCompare, the stored object is returned as it is, so a date
                            // stays a date.
                            if (supportType == SupportKind.BeginsWith && _Condition.ValueKind == FilterCondition.ValueKind2.Text && _strVal.EndsWith("*"))
                                return _strVal.Substring(0, _strVal.Length - 1);
                            if (supportType == SupportKind.EndsWith && _Condition.ValueKind == FilterCondition.ValueKind2.Text && _strVal.StartsWith("*"))
                                return _strVal.Substring(1, _strVal.Length - 1);
                            return _Condition.Value;
                        }
                    }
                    return null;
                }
                else
                {
                    // This mirrors the shared-data branch above, but reads the local conditions.
                    if (firstCusFilter != null && secondCusFilter == null)
                    {
                        if (firstCusFilter.Value == null)
                            return string.Empty;
        
                        string _strVal = firstCusFilter.Value.ToString();
                    
                        if (supportType == SupportKind.Contains)
                        {
                            if (_strVal.StartsWith("*"))
                                _strVal = _strVal.Substring(1, _strVal.Length - 1);
                            if (_strVal.EndsWith("*"))
                                _strVal = _strVal.Substring(0, _strVal.Length - 1);
        
                            return _strVal;
                        }
                        else
                        {
                            if (supportType == SupportKind.BeginsWith && firstCusFilter.ValueKind == FilterCondition.ValueKind2.Text && _strVal.EndsWith("*"))
                                return _strVal.Substring(0, _strVal.Length - 1);
                            if (supportType == SupportKind.EndsWith && firstCusFilter.ValueKind == FilterCondition.ValueKind2.Text && _strVal.StartsWith("*"))
                                return _strVal.Substring(1, _strVal.Length - 1);
                            return firstCusFilter.Value;
                        }
                    }
        
                    return null;
                }
			}
			set
			{
				// The value is written to the shared filter's first condition when shared data is
				// in use, and to the local first condition otherwise; if there is no first
				// condition the value is dropped and only the write-back below runs.
				FilterCondition condition = firstCusFilter;
                if (IsUseSpreadCommonData)
                    condition = FirstCondition;
                if (condition != null)
                {
                    // Setting the editable value always leaves a single-condition filter: any
                    // local second condition is discarded, so an AND/OR pair cannot survive an
                    // edit.
                    this.secondCusFilter = null;

                    // This records whether a wildcard pattern was built. For Default and
                    // DateCompare, or for a null value, the raw value is stored unchanged with
                    // wildcards off.
                    bool changedOp = false;
                    switch(supportType)
                    {
                        case SupportKind.Contains:
                            if (value != null)
                            {
                                condition.UsesWildcards = true;
                                // Contains is stored as a wildcard match on both sides, so "abc"
                                // becomes "*abc*". The getter strips these stars back off to show
                                // "abc".
                                condition.Value = "*" + value.ToString() + "*";
                                changedOp = true;
                            }
                            break;
                        case SupportKind.BeginsWith:
                            if (value != null)
                            {
                                condition.UsesWildcards = true;
                                // BeginsWith puts the star only at the end, so "abc" becomes
                                // "abc*".
                                condition.Value = value.ToString() + "*";
                                changedOp = true;
                            }
                            break;
                        case SupportKind.EndsWith:
                            if (value != null)
                            {
                                condition.UsesWildcards = true;
                                // EndsWith puts the star only at the front, so "abc" becomes
                                // "*abc".
                                condition.Value = "*" + value.ToString();
                                changedOp = true;
                            }
                            break;
                    }
                    if (!changedOp)
                    {
                        condition.UsesWildcards = false;
                        // SetValueInternal is used instead of the Value setter, and wildcard
                        // matching is turned off, so a null or non-text value, such as a date for
                        // DateCompare, is kept as given.
                        condition.SetValueInternal(value);
                    }
				}
                // The condition is written back in both modes. With shared data, FirstCondition
                // returns a converted copy, so changes to it take effect only through this setter.
                if (IsUseSpreadCommonData)
                    FirstCondition = condition;
                else
                    firstCusFilter = condition;
			}
		}
        /// <summary>
        /// Gets a value indicating whether the ObjectValue is editable.
        /// </summary>
        public bool IsObjectValueEditable
        {
            // This tests only the local fields, not the shared filter used by ObjectValue. With
            // shared data in use, the answer can differ from whether ObjectValue returns a value.
            get { return firstCusFilter != null && secondCusFilter == null; }
        }

		#region Private Members

		bool displayAtTopOfList;
        SupportKind supportType;
		bool and;
		FilterCondition firstCusFilter;
		FilterCondition secondCusFilter;

        internal CustomFilterItem(CustomFilterItem src)
        {
            displayAtTopOfList = src.displayAtTopOfList;
			and = src.And;
			// The conditions are copied by reference through the public getters, not cloned, so
			// the two items share the same condition objects unless the getters build new ones.
			firstCusFilter = src.FirstCondition;
			secondCusFilter = src.SecondCondition;
            supportType = src.SupportType;
        }

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		internal CustomFilterItem()
		{
		}
		
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="firstCusFilter">Specifies the first filter condition.</param>
		/// <param name="secondCusFilter">Specified the second filter condition.</param>
		/// <param name="and">Set whether the custom filter uses AND logic to determine which filtered items are displayed if this property is null. Set this property to <see langword="true" /> to create filter items based upon the intersection of two lists. The set this property to <see langword="false" /> to create filter items based upon the union of two lists.</param>
		public CustomFilterItem(FilterCondition firstCusFilter, FilterCondition secondCusFilter, bool and)
		{
			// The first slot is never left empty while the second is filled: a lone second
			// condition is moved to the first slot. If both are null, the constructor throws.
			if (firstCusFilter != null)
			{
				this.firstCusFilter = firstCusFilter;
				this.secondCusFilter = secondCusFilter;
			}
			else if (secondCusFilter != null)
				this.firstCusFilter = secondCusFilter;
			else
				throw new ArgumentNullException();
			
            this.and = and;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
		protected CustomFilterItem(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
            // The versioned keys are tried first. If the version key is absent, GetInt32 throws a
            // SerializationException, and the older key layouts below are tried instead.
            int cVersion = -1;

            try
            {
                cVersion = info.GetInt32("CustomFilterItem_saveVersion");
                // An unknown version below 1 leaves every field at its default without raising an
                // error.
                if (cVersion >= 1)
                {
                    displayAtTopOfList = info.GetBoolean("displayAtTopOfList");
                    and = info.GetBoolean("and");
                    firstCusFilter = (FilterCondition)info.GetValue("firstCondition", typeof(FilterCondition));
                    secondCusFilter = (FilterCondition)info.GetValue("secondCondition", typeof(FilterCondition));
                    supportType = (SupportKind)info.GetValue("supportType", typeof(SupportKind));
                }
            }
            catch (SerializationException)
            {
                // These are older short key names. They are used as-is when the stored type is
                // exactly this class; for derived types they were saved with a type-qualified
                // prefix.
                if (info.ObjectType == typeof(CustomFilterItem))
                {
                    displayAtTopOfList = info.GetBoolean("a");
                    and = info.GetBoolean("d");
                    firstCusFilter = (FilterCondition)info.GetValue("e", typeof(FilterCondition));
                    secondCusFilter = (FilterCondition)info.GetValue("f", typeof(FilterCondition));
                    supportType = (SupportKind)info.GetValue("c", typeof(SupportKind));
                }
                else
                {
                    try
                    {
                        // The fully qualified prefix is tried first, then the prefix without a
                        // namespace. If neither is found, the second exception escapes to the
                        // caller.
                        displayAtTopOfList = info.GetBoolean("FarPoint.Win.Spread.CustomFilterItem+a");
                        and = info.GetBoolean("FarPoint.Win.Spread.CustomFilterItem+d");
                        firstCusFilter = (FilterCondition)info.GetValue("FarPoint.Win.Spread.CustomFilterItem+e", typeof(FilterCondition));
                        secondCusFilter = (FilterCondition)info.GetValue("FarPoint.Win.Spread.CustomFilterItem+f", typeof(FilterCondition));
                        supportType = (SupportKind)info.GetValue("FarPoint.Win.Spread.CustomFilterItem+c", typeof(SupportKind));
                    }
                    catch (SerializationException)
                    {
                        displayAtTopOfList = info.GetBoolean("CustomFilterItem+a");
                        and = info.GetBoolean("CustomFilterItem+d");
                        firstCusFilter = (FilterCondition)info.GetValue("CustomFilterItem+e", typeof(FilterCondition));
                        secondCusFilter = (FilterCondition)info.GetValue("CustomFilterItem+f", typeof(FilterCondition));
                        supportType = (SupportKind)info.GetValue("CustomFilterItem+c", typeof(SupportKind));
                    }
                }
            }
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Allows an object to control its own serialization and deserialization.
		/// </summary>
		/// <param name="info">The object to populate with data.</param>
		/// <param name="context">The destination for this serialization.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData (info, context);
			// Key names and VERSION must stay in step with the deserialization constructor. Adding
			// fields means raising VERSION and reading them under a new version check.
			info.AddValue("CustomFilterItem_saveVersion", VERSION);
			info.AddValue("displayAtTopOfList", this.displayAtTopOfList);
			// The public getters are used so that shared-data state is saved as well. The result
			// is converted to local conditions before it is stored.
			info.AddValue("and", And);
			info.AddValue("firstCondition", FirstCondition);
			info.AddValue("secondCondition", SecondCondition);
			info.AddValue("supportType", supportType);
		}

		#endregion

        internal override bool HasCommonData()
        {
            return true;
        }

        internal override bool IsSpecialItem()
        {
            return true;
        }

        internal override GrapeCity.Spreadsheet.Filter CreateCommonFilter(SheetView view)
        {
            // Missing local conditions map to CustomFilterCriteria.None, so a single-condition
            // item yields a shared filter whose second criterion is None.
            CustomItemFilter _CustomFilter = new CustomItemFilter(this, firstCusFilter == null ? GrapeCity.Spreadsheet.CustomFilterCriteria.None : FilterConverter.ToCustomFilterCriteria(firstCusFilter, GrapeCity.Spreadsheet.CustomFilterOperator.None, null), secondCusFilter == null ? GrapeCity.Spreadsheet.CustomFilterCriteria.None : FilterConverter.ToCustomFilterCriteria(secondCusFilter, GrapeCity.Spreadsheet.CustomFilterOperator.None, null), and == true ? true : false);
            return _CustomFilter;
        }

        internal override void OnReset()
        {
            // The conditions and And are read before CommonFilter is cleared, because after that the
            // getters no longer reach the old shared filter. They are then written back, so the
            // conditions and their AND/OR logic survive the reset.
            if (IsUseSpreadCommonData)
            {
                bool _And = And;
                FilterCondition _FirstCondition = FirstCondition;
                FilterCondition _SecondCondition = SecondCondition;
                this.CommonFilter = null;
                // FirstCondition must be restored before SecondCondition, because the first setter
                // would move a lone second criterion into the first slot.
                FirstCondition = _FirstCondition;
                SecondCondition = _SecondCondition;
                And = _And;
            }
        }

		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// Equality requires the same runtime family, the same base state, the same AND flag,
			// the same support kind, and matching conditions compared by value.
			if ((!(obj is CustomFilterItem) || !base.Equals(obj)) || ((CustomFilterItem)obj).And != And)
				return false;

            CustomFilterItem t = (CustomFilterItem) obj;

            if (supportType != t.supportType)
                return false;

            if ((FilterCondition.AreEqual(FirstCondition, t.FirstCondition) && FilterCondition.AreEqual(SecondCondition, t.SecondCondition)))
                return true;
            return false;
		}
		
		/// <summary>
		/// Gets the hash code.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// The hash is left to the base class. Since base equality is part of Equals, items
			// that are equal here also pass the base comparison.
			return base.GetHashCode();
		}

		#region Properties

		/// <summary>
		/// Gets a value indicating whether this item should be displayed at the top of a sorted and filtered list item.
		/// </summary>
		public override bool DisplayAtTopOfList
		{
			get
			{
				return this.displayAtTopOfList;
			}
			set
			{
				this.displayAtTopOfList = value;
			}
		}

		/// <summary>
		/// Gets the display name of this item.
		/// </summary>
		public override string DisplayName
		{
			get
			{
				return LocalizedStrings.GetString("DisplayName.CustomFilter");
			}
		}


		#endregion

        #region Filtering

        /// <summary>
        /// This method is used internally by Spread and is not intended to be called by user code.  This method gets the index of filtered rows for the specified column index that allows 'And' or 'Or' operator which are used for evaluation; otherwise, returns <b>null</b> (nothing in Visual Basic).
        /// </summary>
        /// <param name="columnIndex">Specifies the index of a column used for filtering.</param>
        /// <returns>Returns an array of index of filtered rows or <b>null</b> (nothing in Visual Basic).</returns>
        public override int[] Filter(int columnIndex)
        {
            // Minus one for both bounds means no row range is given.
            return ((IIntFilter3)this).Filter(columnIndex, -1, -1);
        }

        /// <summary>
        /// This method is used internally by Spread and is not intended to be called by user code.  This method gets the index of filtered rows for a specified column using custom filter logic.  This method must return an array of index of filtered rows or <b>null</b> (nothing in Visual Basic) finally.
        /// </summary>
        /// <param name="columnIndex">Specifies the index of a column used for filtering.</param>
        /// <param name="rowStart">Specifies the start index of range to use as a filter.  -1 indicates a filter range is not specified.</param>
        /// <param name="rowEnd">Specifies the end index of range to use as a filter.  -1 indicates a filter range is not specified.</param>
        /// <returns>Returns an array of index of filtered rows.</returns>
        int[] IIntFilter3.Filter(int columnIndex, int rowStart, int rowEnd)
        {
            return ((IIntFilter4)this).Filter(columnIndex, rowStart, rowEnd, false);
        }

        /// <summary>
        /// Returns filtered results using a combination of the two conditions.
        /// </summary>
        /// <param name="columnIndex">Specifies the index of a column used for filtering.</param>
        /// <param name="rowStart">Specifies the start of range of a filter.  -1 of indicates no filter.</param>
        /// <param name="rowEnd">Specifies the end of range of a filter.  -1 of indicates no filter.</param>
        /// <param name="usePreviousAutoFilterRange">Specifies to use the previous range of auto filter.</param>
        /// <returns>Returns an array of index of filtered rows</returns>
        int[] IIntFilter4.Filter(int columnIndex, int rowStart, int rowEnd, bool usePreviousAutoFilterRange)
        {
            // Evaluation is handed to a ConditionalFilterItem built from the current conditions.
            // When HasWorksheetData is true, this item returns null instead of row indices.
            if (!HasWorksheetData)
            {
				ConditionalFilterItem condition = new ConditionalFilterItem(FirstCondition, SecondCondition, And);
				condition.SheetView = this.OwnerSheet;
				// The support kind is passed on so the delegate can tell contains, begins-with,
				// ends-with and date matching apart.
				condition.HasWorksheetData = this.supportType;
                return ((IIntFilter4)condition).Filter(columnIndex, rowStart, rowEnd, usePreviousAutoFilterRange);
			}
			return null;
        }

        #endregion Filtering

        /// <summary>
        /// Returns whether show in the drop down listbox.
        /// </summary>
        /// <param name="columnIndex">Specifies the index of a column in which to aggregate values of rows.</param>
        /// <param name="filteredInRowList">Specifies that filtered rows' indices.</param>
        /// <returns>Returns <b>true</b> if this item shows in a drop down list; otherwise, returns <b>false</b>.</returns>
        public override bool ShowInDropDown(int columnIndex, int[] filteredInRowList)
        {
            return true;
        }

        internal SupportKind SupportType
        {
            get { return this.supportType; }
            set { this.supportType = value;}
        }

		/// <summary>
		/// Returns a cloned instance of CustomFilterItem.
		/// </summary>
		/// <returns>Returns a cloned instance of CustomFilterItem.</returns>
		public object Clone()
		{
            // The parameterless constructor gives an item with no conditions. Each branch then
            // fills either the shared filter or the local fields.
            CustomFilterItem _Item = new CustomFilterItem();
            if (IsUseSpreadCommonData)
            {
                // The first condition is cloned without a null check, so each branch assumes a
                // first condition exists, which the public constructor guarantees.
                _Item.FirstCondition = FirstCondition.Clone() as FilterCondition;
                if (SecondCondition != null)
                    _Item.SecondCondition = SecondCondition.Clone() as FilterCondition;
                _Item.And = And;
                _Item.SupportType = supportType;
                // A new shared filter is built from the clone's own fields, so the clone never
                // shares a shared-filter instance with the source.
                _Item.CommonFilter = _Item.CreateCommonFilter(this.OwnerSheet);
            }
            else
            {
                // The conditions are cloned, so editing the copy does not change the source's
                // conditions.
                _Item.firstCusFilter = firstCusFilter.Clone() as FilterCondition;
                if (secondCusFilter != null)
                    _Item.secondCusFilter = secondCusFilter.Clone() as FilterCondition;
                _Item.and = and;
                _Item.SupportType = supportType;
            }
            return _Item;
		}

		#region Public Properties

		/// <summary>
		/// Gets or sets a value indicating whether this custom filter uses AND logic to determine which filtered items are displayed. Set this property to <b>true</b> (<b>True</b> in Visual Basic) to create filter items based upon the intersection of two lists. The set this property to <b>false</b> (<b>False</b> in Visual Basic) to create filter items based upon the union of two lists.
		/// </summary>
		public bool And
		{
			get
			{
                if (IsUseSpreadCommonData)
                    return (this.CommonFilter as GrapeCity.Spreadsheet.CustomFilter).And;
				return and;
			}
			set
			{
                if (IsUseSpreadCommonData)
                    (this.CommonFilter as GrapeCity.Spreadsheet.CustomFilter).And = value;
                else
    				and = value;
			}
		}

		/// <summary>
		/// Gets or sets the first filter condition.
		/// </summary>
		public FilterCondition FirstCondition
		{
			get
			{
                if (IsUseSpreadCommonData)
                    return FilterConverter.ToFilterCondition((this.CommonFilter as GrapeCity.Spreadsheet.CustomFilter).Criteria1, this, 1);
                return firstCusFilter;
			}
			set
			{
                // Clearing the first condition promotes the second into its place and empties the
                // second slot. If there is no second condition, this throws, so a custom filter
                // always keeps at least one condition.
                if (value == null)
                {
                    if (IsUseSpreadCommonData)
                    {
                        GrapeCity.Spreadsheet.CustomFilter _CustomFilter = this.CommonFilter as GrapeCity.Spreadsheet.CustomFilter;
                        if (_CustomFilter.Criteria2.Operator != GrapeCity.Spreadsheet.CustomFilterOperator.None)
                        {
                            _CustomFilter.Criteria1 = _CustomFilter.Criteria2;
                            _CustomFilter.Criteria2 = GrapeCity.Spreadsheet.CustomFilterCriteria.None;
                            return;
                        }
                        throw new ArgumentNullException();
                    }
                    else
                    {
                        if (this.secondCusFilter != null)
                        {
                            this.firstCusFilter = this.secondCusFilter;
                            this.secondCusFilter = null;
                            return;
                        }
                        throw new ArgumentNullException();
                    }
                }
                // Setting a non-null condition never touches the second condition or the AND flag.
                if (IsUseSpreadCommonData)
                    (this.CommonFilter as GrapeCity.Spreadsheet.CustomFilter).Criteria1 = FilterConverter.ToCustomFilterCriteria(value, GrapeCity.Spreadsheet.CustomFilterOperator.None, null);
                else
    				this.firstCusFilter = value;
			}
		}

		/// <summary>
		/// Gets or sets the second filter condition.
		/// </summary>
		public FilterCondition SecondCondition
		{
			get
			{
                if (IsUseSpreadCommonData)
                    return FilterConverter.ToFilterCondition((this.CommonFilter as GrapeCity.Spreadsheet.CustomFilter).Criteria2, this, 2);
                return secondCusFilter;
			}
			set
			{
                // A null value is handed to the converter. In local mode it simply clears the
                // second condition.
                if (IsUseSpreadCommonData)
    				(this.CommonFilter as GrapeCity.Spreadsheet.CustomFilter).Criteria2 = FilterConverter.ToCustomFilterCriteria(value, GrapeCity.Spreadsheet.CustomFilterOperator.None, null);
                else
                    this.secondCusFilter = value;
			}
		}

        /// <summary>
        /// Default means the label and editable value come from the operator alone. The other kinds
        /// change how wildcards are added to and stripped from the value.
        /// </summary>
        internal enum SupportKind
        {
            Default,
            Contains,
            BeginsWith,
            EndsWith,
            DateCompare
        }

		#endregion

        #region Xml Serialization

        /// <summary>
        /// This method is reserved for internal use and is not intended to be called by user code.  Use this method to read the state of an object from an XML format.
        /// </summary>
        /// <param name="r">The XML Reader used for deserialization.</param>
        /// <returns></returns>
        public override bool Deserialize(XmlNodeReader r)
        {
            #region XmlSchema
            /* Xml spread:schema
			<xs:schema elementFormDefault="qualified" attributeFormDefault="unqualified" xmlns:xs="http://www.w3.org/2001/XMLSchema" xmlns:spread="http://schemas.microsoft.com/win/2004/08/ralraNo" xmlns:msdata="urn:schemas-microsoft-com:xml-msdata">
			<xs:element name="CustomFilterItem">
				<xs:complexType>
					<xs:all>
						<xs:element name="displayAtTopOfList" type="xs:boolean" minOccurs="0" />
						<xs:element name="andFilter" type="xs:boolean" minOccurs="0" />
						<xs:element ref="spread:firstCondition" minOccurs="0" />
						<xs:element ref="spread:secondCondition" minOccurs="0" />
					</xs:all>
				</xs:complexType>
			</xs:element>
			<xs:element name="firstCondition">
				<xs:complexType>
					<xs:all>
						<xs:element name="operator" minOccurs="0" type="spread:filterConditionType" />
						<xs:element name="conditionValue" minOccurs="0" />
					</xs:all>
				</xs:complexType>
			</xs:element>
			<xs:element name="secondCondition">
				<xs:complexType>
					<xs:all>
						<xs:element name="operator" minOccurs="0" type="spread:filterConditionType" />
						<xs:element name="conditionValue" minOccurs="0" />
					</xs:all>
				</xs:complexType>
			</xs:element>
		</xs:schema>
			*/
            #endregion

            bool isSuccess = base.Deserialize(r);

            // Fields are read only after the base element has been read without error. An empty
            // element leaves every field unchanged.
            if (isSuccess)
            {
                if (!r.IsEmptyElement)
                {
                    bool bRead = true;
                    bool bInCustomFilterItem = false;
                    bool bInDisplayAtTopOfList = false;
                    bool bInAndFilter = false;
                    bool bInSupportType = false;
                    bool exit = false;

                    do
                    {
                        // After a condition is read by the nested deserializer, the reader already
                        // sits on the next node, so one Read is skipped to avoid losing that node.
                        if (bRead)
                        {
                            // If the input ends before the closing CustomFilterItem tag, the loop
                            // stops and keeps whatever has been read so far.
                            if (!r.Read())
                                break;
                        }
                        else
                            bRead = true;

                        switch (r.NodeType)
                        {
                            case XmlNodeType.Element:
                                if (r.Name.Equals("CustomFilterItem"))
                                {
                                    bInCustomFilterItem = true;
                                }
                                else if (r.Name.Equals("displayAtTopOfList"))
                                {
                                    bInDisplayAtTopOfList = true;
                                }
                                else if (r.Name.Equals("andFilter"))
                                {
                                    bInAndFilter = true;
                                }
                                else if (r.Name.Equals("firstCondition"))
                                {
                                    // Conditions read from XML always go into the local fields,
                                    // even when shared data is in use.
                                    firstCusFilter = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(FilterCondition)) as FilterCondition;
                                    bRead = false;
                                }
                                else if (r.Name.Equals("secondCondition"))
                                {
                                    secondCusFilter = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(FilterCondition)) as FilterCondition;
                                    bRead = false;
                                }
                                else if (r.Name.Equals("supportType"))
                                {
                                    bInSupportType = true;
                                }
                                break;
                            case XmlNodeType.Text:
                                if (bInDisplayAtTopOfList)
                                {
                                    // The text is lower-cased first so that "True" and "False", as
                                    // written by bool.ToString, pass XmlConvert's strict boolean
                                    // parsing.
                                    displayAtTopOfList = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                                }
                                else if (bInAndFilter)
                                {
                                    and = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                                }
                                else if (bInSupportType)
                                {
                                    supportType = (SupportKind)Serializer.DeserializeEnumValue(r.Value, typeof(SupportKind));
                                }
                                break;
                            case XmlNodeType.EndElement:
                                // The loop ends only at the closing tag of an element that was
                                // opened here, so a stray end tag earlier does not stop it.
                                if (bInCustomFilterItem && r.Name.Equals("CustomFilterItem"))
                                {
                                    exit = true;
                                }
                                else if (bInDisplayAtTopOfList && r.Name.Equals("displayAtTopOfList"))
                                {
                                    bInDisplayAtTopOfList = false;
                                }
                                else if (bInAndFilter && r.Name.Equals("andFilter"))
                                {
                                    bInAndFilter = false;
                                }
                                else if (bInSupportType && r.Name.Equals("supportType"))
                                {
                                    bInSupportType = false;
                                }
                                break;
                        }
                    } while (!exit);
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// This method is reserved for internal use and is not intended to be called by user code.  Use this method to write the state of an object into an XML format.
        /// </summary>
        /// <param name="w">The XML writer used for serialization.</param>
        /// <returns></returns>
        public override bool Serialize(XmlTextWriter w)
        {
            #region XmlSchema
            /* Xml spread:schema
			<xs:schema elementFormDefault="qualified" attributeFormDefault="unqualified" xmlns:xs="http://www.w3.org/2001/XMLSchema" xmlns:spread="http://schemas.microsoft.com/win/2004/08/ralraNo" xmlns:msdata="urn:schemas-microsoft-com:xml-msdata">
			<xs:element name="CustomFilterItem">
				<xs:complexType>
					<xs:all>
						<xs:element name="displayAtTopOfList" type="xs:boolean" minOccurs="0" />
						<xs:element name="andFilter" type="xs:boolean" minOccurs="0" />
						<xs:element ref="spread:firstCondition" minOccurs="0" />
						<xs:element ref="spread:secondCondition" minOccurs="0" />
					</xs:all>
				</xs:complexType>
			</xs:element>
			<xs:element name="firstCondition">
				<xs:complexType>
					<xs:all>
						<xs:element name="operator" minOccurs="0" type="spread:filterConditionType" />
						<xs:element name="conditionValue" minOccurs="0" />
					</xs:all>
				</xs:complexType>
			</xs:element>
			<xs:element name="secondCondition">
				<xs:complexType>
					<xs:all>
						<xs:element name="operator" minOccurs="0" type="spread:filterConditionType" />
						<xs:element name="conditionValue" minOccurs="0" />
					</xs:all>
				</xs:complexType>
			</xs:element>
		</xs:schema>
			*/
            #endregion

            bool isSuccess = base.Serialize(w);

            if (isSuccess)
            {
                w.WriteStartElement("CustomFilterItem");
                w.WriteElementString("displayAtTopOfList", this.displayAtTopOfList.ToString(CultureInfo.InvariantCulture));
                // Booleans are written as "True" or "False". The reader lower-cases them before
                // parsing.
                w.WriteElementString("andFilter", And.ToString(CultureInfo.InvariantCulture));

                FilterCondition _Condition = FirstCondition;
                if (_Condition != null)
                {
                    Serializer.SerializeObject(_Condition, "firstCondition", w);
                }
                _Condition = SecondCondition;
                if (_Condition != null)
                {
                    Serializer.SerializeObject(_Condition, "secondCondition", w);
                }
                // Default is omitted, and a missing supportType element leaves the field at
                // Default when it is read back. The schema above does not list this element.
                if (supportType != SupportKind.Default)
                {
                    Serializer.SerializeEnum(supportType, "supportType", w);
                }
                w.WriteEndElement();
            }

            return isSuccess;
        }

        #endregion
    }
}
