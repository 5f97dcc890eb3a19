/*
 * Implements a custom filter for one spreadsheet column that holds up to two FilterCondition
 * objects joined by AND or OR, and returns the rows that satisfy them. Filter(column) passes
 * through the IIntFilter3 and IIntFilter4 overloads into a single scan. The scan walks model rows,
 * reads each cell's raw value or a string for it from OwnerSheet, and tests the conditions; rows
 * are reported as view rows when the sheet maps rows. Serialize and Deserialize round-trip the
 * state as a CustomFilterItem XML element after the base item's output. Label and ObjectValue
 * present a lone condition to the filter bar, adding or stripping '*' wildcards according to the
 * support kind.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

/// <summary>
/// The public constructor and the FirstCondition setter move a lone second condition into the first
/// slot and throw when both are null, so the first slot is the one that Clone, Label and
/// ObjectValue inspect.
/// </summary>
[Serializable]
class ConditionalFilterItem : BaseFilterItem, IListFilterItem, IFilterItem, ICloneable, IIntFilter3, IIntFilter4
{
        
    //Property Declarations
    bool m_displayAtTopOfList=false;
    /// <summary>
    /// Support kind that decides how Label names the condition and how ObjectValue adds or strips
    /// '*' wildcards; it is written to XML only when it differs from the enum default.
    /// </summary>
    CustomFilterItem.SupportKind m_type;
    /// <summary>
    /// When true and both conditions are present, the scan in IIntFilter4.Filter accepts a row only
    /// if both conditions match; otherwise either matching condition is enough.
    /// </summary>
    bool m_andFilter = false;
    /// <summary>
    /// When the item holds a single condition, it sits here, and it is what Label, ObjectValue and
    /// IsObjectValueEditable look at.
    /// </summary>
    FilterCondition m_firstCondition;
    /// <summary>
    /// Optional second condition; null when the item holds one condition.
    /// </summary>
    FilterCondition m_secondCondition;
    /// <summary>
    /// Two items are equal when the base item is equal and they agree on AndFilter, support kind
    /// and both conditions as compared by FilterCondition.AreEqual; DisplayAtTopOfList takes no
    /// part.
    /// </summary>
    public override bool Equals(object filterItem)
            {
                if (!(filterItem is ConditionalFilterItem) || !(base.Equals(filterItem)))
                {
                    return false;
                }
                ConditionalFilterItem item = (ConditionalFilterItem)filterItem;
                return (this.AndFilter == item.AndFilter
                    && this.m_type == item.m_type
                    && FilterCondition.AreEqual(this.FirstCondition, item.FirstCondition)
                    && FilterCondition.AreEqual(this.SecondCondition, item.SecondCondition));
            }
            
            /// <summary>
            /// Uses only the base hash, which stays consistent with Equals because equal items must
            /// also be equal at the base level.
            /// </summary>
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
    
    //Constructors
    ConditionalFilterItem() { }
    
    /// <summary>
    /// If first is null, second takes the first slot; both null throws ArgumentNullException.
    /// </summary>
    public ConditionalFilterItem(FilterCondition first, FilterCondition second, bool andFilter)
    {
        if (first != null)
        {
            m_firstCondition = first;
            m_secondCondition = second;
        }
        else
        {
            if (second != null)
            {
                m_firstCondition = second;
            }
            else
            {
                throw new System.ArgumentNullException();
            }
        }
        this.m_andFilter = andFilter;
    }
    
    //Methods
    #region ISerializable Members
    ///<summary>
    ///Loads the state of the current fragment from an XmlReader.
    ///</summary>
    ///<param name="reader">The XmlReader to use when loading the current fragment.</param>
    public override bool Deserialize(System.Xml.XmlNodeReader reader)
    {
        // Reads this item's own part only after the base has read its state successfully and only
        // when the element has content; the returned flag is always the base's result.
        bool success = base.Deserialize(reader);
        if (success && !(reader.IsEmptyElement))
        {
            // read is cleared after a condition element is handed to the serializer, so the next
            // pass examines the reader's current node instead of calling Read first.
            bool read = true;
            // Each found flag marks which element is open so the following Text node goes to the
            // matching field; foundSpreadSkins marks the CustomFilterItem wrapper, whose end tag
            // stops the loop.
            bool foundSpreadSkins = false;
            bool foundDisplayAtTopOfList = false;
            bool foundAndFilter = false;
            bool foundSupportType = false;
            bool foundEndTag = false;
            while ((!(foundEndTag)))
            {
                if (read)
                {
                    if (!(reader.Read()))
                    {
                        // Running out of input ends the loop without the wrapper's end tag,
                        // keeping whatever was read so far.
                        break;
                    }
                }
                read = true;
                switch (reader.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        if (reader.Name.Equals("CustomFilterItem"))
                        {
                            foundSpreadSkins = true;
                        }
                        else if (reader.Name.Equals("displayAtTopOfList"))
                        {
                            foundDisplayAtTopOfList = true;
                        }
                        else if (reader.Name.Equals("andFilter"))
                        {
                            foundAndFilter = true;
                        }
                        else if (reader.Name.Equals("firstCondition"))
                        {
                            m_firstCondition = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FilterCondition)) as FilterCondition;
                            read = false;
                        }
                        else if (reader.Name.Equals("secondCondition"))
                        {
                            m_secondCondition = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FilterCondition)) as FilterCondition;
                            read = false;
                        }
                        else if (reader.Name.Equals("supportType"))
                        {
                            foundSupportType = true;
                        }
                        break;
                    case System.Xml.XmlNodeType.Text:
                        if (foundDisplayAtTopOfList)
                        {
                            // Serialize writes bool.ToString output such as "True", while
                            // XmlConvert.ToBoolean accepts only lowercase "true", "false", "1" or
                            // "0", so the text is lowered with the invariant culture first.
                            this.m_displayAtTopOfList = System.Xml.XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else if (foundAndFilter)
                        {
                            this.AndFilter = System.Xml.XmlConvert.ToBoolean(reader.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else if (foundSupportType)
                        {
                            this.m_type = (CustomFilterItem.SupportKind)(FarPoint.Win.Serializer.DeserializeEnumValue(reader.Value, typeof(CustomFilterItem.SupportKind)));
                        }
                        break;
                    //  If we hit the closing tag, we are done reading in from
                    //  Xml, and it is time to exit the loop.
                    case System.Xml.XmlNodeType.EndElement:
                        if (foundSpreadSkins && (reader.Name.Equals("CustomFilterItem")))
                        {
                            foundEndTag = true;
                        }
                        else if (foundDisplayAtTopOfList && (reader.Name.Equals("displayAtTopOfList")))
                        {
                            // Clearing the flag on the field's end tag keeps later text from being
                            // routed to this field.
                            foundDisplayAtTopOfList = false;
                        }
                        else if (foundAndFilter && (reader.Name.Equals("andFilter")))
                        {
                            foundAndFilter = false;
                        }
                        else if (foundSupportType && reader.Name.Equals("supportType"))
                        {
                            foundSupportType = false;
                        }
                        break;
                }
            }
        }
        return success;
    }

    public override bool Serialize(System.Xml.XmlTextWriter writer)
    {
        bool success = base.Serialize(writer);
        if (success)
        {
            // Null conditions and a default support kind are left out, so Deserialize leaves those
            // fields at whatever they already hold.
            writer.WriteStartElement("CustomFilterItem");
            writer.WriteElementString("displayAtTopOfList", m_displayAtTopOfList.ToString(System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteElementString("andFilter", this.m_andFilter.ToString(System.Globalization.CultureInfo.InvariantCulture));
            if (m_firstCondition != null)
            {
                FarPoint.Win.Serializer.SerializeObject(m_firstCondition, "firstCondition", writer);
            }
            if (m_secondCondition != null)
            {
                FarPoint.Win.Serializer.SerializeObject(m_secondCondition, "secondCondition", writer);
            }
            if (this.m_type != default(CustomFilterItem.SupportKind))
            {
                FarPoint.Win.Serializer.SerializeEnum(m_type, "supportType", writer);
            }
            writer.WriteEndElement();
        }
        return success;
    }

    #endregion
    
    /// <summary>
    /// Localized name looked up by key; Label falls back to it when the item does not hold exactly
    /// one first condition.
    /// </summary>
    public override string DisplayName
    {
        get { return LocalizedStrings.m_ae("DisplayName.CustomFilter"); }
    }
    public override bool DisplayAtTopOfList
    {
        set { m_displayAtTopOfList = value; }
        get { return m_displayAtTopOfList; }
    }
    
    /// <summary>
    /// Scans all rows; the -1 bounds are widened to 0 and RowCount - 1 by the IIntFilter4 overload,
    /// and alternating-row styles are taken into account.
    /// </summary>
    public override int[] Filter(int column)
    {
        return ((IIntFilter3)this).Filter(column, -1, -1);
    }
    
    /// <summary>
    /// Same scan over an inclusive row range, with ignoreOrFilter false.
    /// </summary>
    int[] IIntFilter3.Filter(int column, int start, int end)
    {
        return ((IIntFilter4)this).Filter(column, start, end, false);
    }

    /// <summary>
    /// Returns the matching rows of the model column from start to end inclusive, as view rows when
    /// the sheet maps rows. It returns null when nothing matches, no condition exists, OwnerSheet
    /// is null or the range is empty. ignoreOrFilter makes the renderer lookup skip alternating-row
    /// styles. Example: start -1 and end -1 on a 10-row sheet scan rows 0 to 9.
    /// </summary>
    int[] IIntFilter4.Filter(int column, int start, int end, bool ignoreOrFilter)
    {
        bool hasFirstCondition = (this.m_firstCondition != null);
        bool hasSecondCondition = (this.m_secondCondition != null);
        if ((!(hasFirstCondition)) && ((!(hasSecondCondition))))
        {
            return null;
        }
        if (this.OwnerSheet == null)
        {
            return null;
        }
        if (start < 0)
        {
            start = 0;
        }
        if (end < 0)
        {
            end = this.OwnerSheet.RowCount - 1;
        }
        // A 0-row sheet gives end -1 and returns null here; start 5 with end 3 does too.
        if ((end < 0) || ((end < start)))
        {
            return null;
        }
        // row starts one before start because every path, the IsRowUsed one included, increments
        // before using it. endRow is one past the last row, as an exclusive bound.
        int row = start - 1;
        int endRow = end + 1;
        List<int> matchedRows = new List<int>();
        bool foundMatch = false;
        object rowValue = null;
        // bUseOrFilter is true only when AndFilter is set and both conditions exist; in the loop
        // it makes a row need both matches.
        bool bUseOrFilter = ((this.m_andFilter) && ((hasFirstCondition)) && ((hasSecondCondition)));
        string rowString = null;
        int mappedRow = -1;

        // Returns null early when every present condition IsAlwaysFalse.
        if (hasFirstCondition)
        {
            if (m_firstCondition.IsAlwaysFalse)
            {
                if (hasSecondCondition)
                {
                    if (m_secondCondition.IsAlwaysFalse)
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
        }
        else if (m_secondCondition.IsAlwaysFalse) return null; //not hasFirstCondition implies hasSecondCondition


        bool mappedRows = OwnerSheet.HasMappedRow;
        bool omitZero = !OwnerSheet.DisplayZero;
        int colView = OwnerSheet.GetViewColumnFromModelColumn(column);
        
        // When these flags are true, the condition is tested against the raw cell value from the
        // data model; when false, it is tested against the string from OwnerSheet.m_hy.
        bool firstConditionCheckWithDisplayText = hasFirstCondition && !m_firstCondition.IsCheckWithDisplayText;
        bool secondConditionCheckWithDisplayText = hasSecondCondition && !m_secondCondition.IsCheckWithDisplayText;
        
        // Tests whether an empty cell passes the first condition, by trying it on null or on the
        // empty string, whichever kind of input it would see during the scan.
        bool firstConditionAlwaysTrue = hasFirstCondition && (firstConditionCheckWithDisplayText && m_firstCondition.MatchesValue(null)
            || !firstConditionCheckWithDisplayText && m_firstCondition.MatchesValue(string.Empty));

        // The second condition's result on null replaces the flag in AND mode when the first
        // matched, in OR mode when it did not, and when there is no first condition. Example: in
        // OR mode, a first condition that rejects empty text and a second that accepts null make
        // every skipped row match.
        if (hasSecondCondition)
        {
            if (bUseOrFilter && firstConditionAlwaysTrue 
             || !firstConditionAlwaysTrue && !bUseOrFilter)

                firstConditionAlwaysTrue = m_secondCondition.MatchesValue(null);
        }

        // The raw value is fetched when some condition tests it or when zeros must be hidden, and
        // the string only when some condition tests strings; when needDisplayText is false,
        // rowValue stays null for the whole scan.
        bool needDisplayText = firstConditionCheckWithDisplayText || secondConditionCheckWithDisplayText || omitZero;
        bool needRowString = hasFirstCondition && !firstConditionCheckWithDisplayText || hasSecondCondition && !secondConditionCheckWithDisplayText;

        // foundMatch here only records whether the sheet has a DataSource; with one, neither
        // optimized enumeration interface is used and every row is visited.
        foundMatch = OwnerSheet.DataSource != null;

        
        ISheetStyleModel sheetStyleModel = OwnerSheet.StyleModel;
        IOptimizedFilterStyleModel osm = (sheetStyleModel as IOptimizedFilterStyleModel);
        bool ofs = osm != null;
        // Am is the alternating-row count used to pick the style index row % Am; ignoreOrFilter
        // sets it to 0, so index 0 is always used. Example: with 3 alternating rows, row 7 uses
        // index 1.
        int Am = ignoreOrFilter ? 0 : sheetStyleModel.AltRowCount;
        FarPoint.Win.Spread.CellType.IRenderer ren;
        StyleInfo si = new StyleInfo();
        FarPoint.Win.Spread.Model.ISheetDataModel dataModel = OwnerSheet.DataModel;

        FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2 ro = null;
        FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport ronf = null;

        // IOptimizedEnumerationSupport2 takes precedence when the data model implements both
        // interfaces.
        bool isro = !foundMatch && (dataModel is FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2);
        bool isronf = !foundMatch && (dataModel is FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport);

        if (isro)
            ro = dataModel as FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2;
        else if (isronf)
            ronf = dataModel as FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport;



        while (true)
        {
            // prevNonEmpty remembers the last row examined, so the rows jumped over can be filled
            // in below.
            int prevNonEmpty = row;

            if (isro)
            {
                // NextNonEmptyRow returning -1 moves row to endRow, so the gap fill covers
                // everything to the end of the range and the loop then stops.
                row = ro.NextNonEmptyRow(row);
                if (row == -1)
                {
                    row = endRow;
                }
            }
            else if (isronf)
            {
                // This path skips unused rows up to the next used row or endRow, so the skipped
                // rows go through the same gap fill as NextNonEmptyRow.
                row++;
                while (row < endRow && !ronf.IsRowUsed(row))
                {
                    row++;
                }
            }
            else
            {
                row++;
            }
            // first condition always matched
            if (firstConditionAlwaysTrue)
            {
                // Adds every skipped row between the previous examined row and the current one;
                // the plain row++ path never leaves a gap. Example: prevNonEmpty 2 and row 6 add
                // rows 3, 4 and 5.
                for (int i = prevNonEmpty + 1; i < row; i++)
                {
                    matchedRows.Add(mappedRows ? this.OwnerSheet.GetViewRowFromModelRow(i) : i);
                }
            }


            // The break comes after the gap fill, so trailing skipped rows are still added.
            if (row >= endRow) break;

            if (needDisplayText)
            {
                rowValue = dataModel.GetValue(row, column);
                if (ofs)
                {
                    if (osm is IStyleCompositor)
                    {
                        // The renderer serves only TryMaskPasswordValue below; the
                        // IStyleCompositor path passes ignoreOrFilter itself instead of a
                        // row-derived index.
                        ren = ((IStyleCompositor)osm).GetCompositeInfo(row, column, 0, si, ignoreOrFilter).Renderer;
                    }
                    else {
                        ren = osm.GetCompositeInfo(row, column, Am > 0 ? row % Am : 0, si).Renderer;
                    }
                }
                else {
                    ren = sheetStyleModel.GetCompositeInfo(row, column, Am > 0 ? row % Am : 0, si).Renderer;
                }
                ConditionalFormattingUtils.TryMaskPasswordValue(ref rowValue, ren);
            }

            if (needRowString)
            {
                // mappedRow is the view row, reused when adding the row so the mapping is not
                // computed twice.
                mappedRow = mappedRows ? this.OwnerSheet.GetViewRowFromModelRow(row) : row;
                rowString = this.OwnerSheet.m_hy(mappedRow, colView);
                // A null string becomes empty, so string conditions always receive a non-null
                // value.
                rowString = rowString == null ? string.Empty : rowString;
            }

            // With DisplayZero off, a numeric zero is tested as an empty string, as if the cell
            // were blank.
            if (omitZero && FarPoint.CalcEngine.CalcConvert.IsNumber(rowValue) && FarPoint.CalcEngine.CalcConvert.ToDouble(rowValue) == 0)
            {
                rowString = string.Empty;
            }

            // In OR mode, a first match adds the row at once; otherwise the second condition
            // decides. In AND mode the second is tried only after the first has matched, so both
            // must match.
            bool isMatch = hasFirstCondition &&
                  (firstConditionCheckWithDisplayText ? m_firstCondition.MatchesValue(rowValue) : m_firstCondition.MatchesValue(rowString));
            if (isMatch && !bUseOrFilter)
            {
                // needRowString means mappedRow was already computed for this row; otherwise the
                // view row is derived here.
                matchedRows.Add(needRowString ? mappedRow : (mappedRows ? this.OwnerSheet.GetViewRowFromModelRow(row) : row));
            }
            else if (!bUseOrFilter || isMatch)
            {
                isMatch = hasSecondCondition
                    && (secondConditionCheckWithDisplayText ? m_secondCondition.MatchesValue(rowValue) : m_secondCondition.MatchesValue(rowString));
                if (isMatch)
                {
                    matchedRows.Add(needRowString ? mappedRow : (mappedRows ? this.OwnerSheet.GetViewRowFromModelRow(row) : row));
                }
            }
        }

        if (matchedRows.Count > 0)
        {
            int[] _matchedRows = matchedRows.ToArray();
            // Mapped view rows can come out of model order, so the array is sorted only in that
            // case.
            if (this.OwnerSheet.HasMappedRow)
            {
                Array.Sort(_matchedRows);
            }
            return _matchedRows;
        }
        else return null;
    }

    /// <summary>
    /// Always true, whatever the column or rows.
    /// </summary>
    public override bool ShowInDropDown(int column, int[] viewRows)
            {
                return true;
            }

    /// <summary>
    /// Internal accessor for the support kind in m_type; Clone uses it to copy the kind.
    /// </summary>
    internal CustomFilterItem.SupportKind HasWorksheetData
    {
        get { return m_type; }
        set { m_type = value; }
    }

            /// <summary>
            /// The label to be showed in filter bar.
            /// </summary>
            public string Label
            {
                // Names a lone first condition: the support kind and operator choose a localized
                // key, and other combinations fall back to "FilterOperator." plus the operator
                // name, such as "FilterOperator.GreaterThan". Any other set of conditions returns
                // DisplayName.
                get
                {
                    if (m_firstCondition != null && m_secondCondition == null)
                    {
                        if (m_type == CustomFilterItem.SupportKind.Contains)
                        {
                            if (m_firstCondition.Operator == CustomFilterOperatorType.Equal)
                                return LocalizedStrings.m_ae("FilterBarContextMenu.Contains");
                            else if (m_firstCondition.Operator == CustomFilterOperatorType.NotEqual)
                                return LocalizedStrings.m_ae("FilterBarContextMenu.DoesNotContain");
                        }
                        else if (m_type == CustomFilterItem.SupportKind.BeginsWith)
                        {
                            if (m_firstCondition.Operator == CustomFilterOperatorType.Equal)
                                return LocalizedStrings.m_ae("FilterBarContextMenu.BeginsWith");
                            else if (m_firstCondition.Operator == CustomFilterOperatorType.NotEqual)
                                return LocalizedStrings.m_ae("FilterBarContextMenu.DoesNotBeginWith");
                        }
                        else if (m_type == CustomFilterItem.SupportKind.EndsWith)
                        {
                            if (m_firstCondition.Operator == CustomFilterOperatorType.Equal)
                                return LocalizedStrings.m_ae("FilterBarContextMenu.EndsWith");
                            else if (m_firstCondition.Operator == CustomFilterOperatorType.NotEqual)
                                return LocalizedStrings.m_ae("FilterBarContextMenu.DoesNotEndWith");
                        }
                        else if (m_type == CustomFilterItem.SupportKind.DateCompare)
                        {
                            if (m_firstCondition.Operator == CustomFilterOperatorType.GreaterThan)
                                return LocalizedStrings.m_ae("FilterBarContextMenu.After");
                            else if (m_firstCondition.Operator == CustomFilterOperatorType.LessThan)
                                return LocalizedStrings.m_ae("FilterBarContextMenu.Before");
                        }
                        return LocalizedStrings.m_ae("FilterOperator." + m_firstCondition.Operator.ToString());
                    }
                    return DisplayName;
                }
            }

            public object ObjectValue
            {
                // Gives a lone first condition's value with wildcards stripped by support kind:
                // Contains drops a leading and a trailing '*', so "*abc*" gives "abc"; BeginsWith
                // and EndsWith drop only their trailing or leading '*', and only for text values.
                // A null value gives an empty string.
                get
                {
                    if (m_firstCondition != null && m_secondCondition == null)
                    {
                        if (m_firstCondition.Value == null) return string.Empty;
                        string condtionStr = m_firstCondition.Value.ToString();

                        if (m_type == CustomFilterItem.SupportKind.Contains)
                        {
                            if (condtionStr.StartsWith("*"))
                            {
                                condtionStr = condtionStr.Substring(1, condtionStr.Length - 1);
                            }
                            if (condtionStr.EndsWith("*"))
                            {
                                condtionStr = condtionStr.Substring(0, condtionStr.Length - 1);
                            }
                            return condtionStr;
                        }
                        else if (m_type == CustomFilterItem.SupportKind.BeginsWith
                            && m_firstCondition.ValueKind == FilterCondition.ValueKind2.Text)
                        {
                            if (condtionStr.EndsWith("*"))
                            {
                                return condtionStr.Substring(0, condtionStr.Length - 1);
                            }
                        }
                        else if (m_type == CustomFilterItem.SupportKind.EndsWith
                            && m_firstCondition.ValueKind == FilterCondition.ValueKind2.Text)
                        {
                            if (condtionStr.StartsWith("*"))
                            {
                                return condtionStr.Substring(1, condtionStr.Length - 1);
                            }
                        }
                        // Values without the expected wildcard, and every other support kind, come
                        // back as the stored object rather than its string.
                        return m_firstCondition.Value;
                    }
                    // Two conditions, or no first condition, give null.
                    return null;
                }
                // Drops the second condition, then wraps a string in '*' by support kind: "abc"
                // becomes "*abc*" for Contains, "abc*" for BeginsWith and "*abc" for EndsWith.
                // Other strings and non-strings go through SetValueInternal. Nothing happens when
                // there is no first condition.
                set
                {
                    if (m_firstCondition != null)
                    {
                        m_secondCondition = null;
                        if (value is string)
                        {
                            if (m_type == CustomFilterItem.SupportKind.Contains)
                            {
                                m_firstCondition.Value = "*" + value.ToString() + "*";
                                return;
                            }
                            else if (m_type == CustomFilterItem.SupportKind.BeginsWith)
                            {
                                m_firstCondition.Value = value.ToString() + "*";
                                return;
                            }
                            else if (m_type == CustomFilterItem.SupportKind.EndsWith)
                            {
                                m_firstCondition.Value = "*" + value.ToString();
                                return;
                            }
                            m_firstCondition.SetValueInternal(value);
                            return;
                        }
                        m_firstCondition.SetValueInternal(value);
                    }
                }
            }

            /// <summary>
            /// True under the same condition for which ObjectValue's getter returns a value instead
            /// of null.
            /// </summary>
            public bool IsObjectValueEditable
            {
                get
                {
                    return m_firstCondition != null && m_secondCondition == null;
                }
            }

            /// <summary>
            /// Builds the copy through the private constructor and clones each condition instead of
            /// sharing it; m_firstCondition must be non-null, since it is cloned without a check.
            /// </summary>
            public object Clone()
            {
                ConditionalFilterItem item = new ConditionalFilterItem();
                item.m_firstCondition = m_firstCondition.Clone() as FilterCondition;
                if (m_secondCondition != null)
                {
                    item.m_secondCondition = m_secondCondition.Clone() as FilterCondition;
                }
                item.m_andFilter = m_andFilter;
                item.HasWorksheetData = m_type;
                return item;
            }

#pragma warning disable 1591 // ignore missing documentation warning
    public bool AndFilter
    {
        get { return m_andFilter; }
        set { m_andFilter = value; }
    }

    public FarPoint.Win.Spread.FilterCondition FirstCondition
    {
        get { return m_firstCondition; }
        set 
        {
            // Assigning null moves the second condition into the first slot and clears the second;
            // with no second condition it throws ArgumentNullException.
            if (value == null)
            {
                if (m_secondCondition != null)
                {
                    m_firstCondition = m_secondCondition;
                    m_secondCondition = null;
                    return;
                }
                else throw new System.ArgumentNullException();
            }
            m_firstCondition = value; 
        }
    }
#pragma warning restore 1591
    /// <summary>
    /// Set without checks; null leaves the item with one condition.
    /// </summary>
    public FarPoint.Win.Spread.FilterCondition SecondCondition
    {
        get { return m_secondCondition; }
        set { m_secondCondition = value; }
    }

    internal override bool IsSpecialItem()                {                    return true;                }
}
