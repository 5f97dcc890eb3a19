/*
 * Holds a filter made of one or two FilterCondition objects joined by an and-flag, and returns the
 * rows of a sheet column that pass it. Filter goes through a chain of overloads that ends in
 * IIntegerFilterA.Filter. That method walks the model rows of sheetView, reads either the cell
 * value or its display text for each condition, and collects the rows that match. The support type
 * stored beside the conditions decides how Label names the filter and how ObjectValue adds or
 * strips asterisks around a single text condition. Serialize and Deserialize write and read the
 * same child elements of a CustomFilterItem element, after the base class's own data.
 */
using System;
using System.Globalization;
using System.Xml;
using FarPoint.Win.Spread;
using xns = FarPoint.Win;

/// <summary>
/// Represents a custom filter. You can obtain this class reference from a filter bar header context menu.
/// </summary>
[Serializable]
internal class TwoConditionFilterItem : BaseFilterItem, IFilterListItem, IFilterItem, ICloneable, IIntegerFilterB, IIntegerFilterA
{
  private bool m_bDisplayAtTopOfList = false;

  /// <summary>
  /// Used only by Label, ObjectValue and serialization; Filter never reads it.
  /// </summary>
  private CustomFilterItem.FilterSupportType m_supportType;
  private bool m_bAndFilter;
  /// <summary>
  /// The first condition is non-null after the public constructor or the FirstCondition setter; the
  /// second one is optional.
  /// </summary>
  private FilterCondition m_firstCondition, m_secondCondition;

  public override bool Equals(object o)
  {
    // Both the base state and the type must match before any field of this class is compared.
    if (!(o is TwoConditionFilterItem) || !base.Equals(o))
      return false;

    TwoConditionFilterItem ref_obj = (TwoConditionFilterItem)o;

    return m_bAndFilter == ref_obj.m_bAndFilter && m_supportType == ref_obj.m_supportType &&
              FilterCondition.AreEqual(m_firstCondition, ref_obj.m_firstCondition) && FilterCondition.AreEqual(m_secondCondition, ref_obj.m_secondCondition);
  }

  /// <summary>
  /// Overridden. 
  /// </summary>
  public override int GetHashCode()
  {
    // Only the base hash is used; the fields compared in Equals do not enter it.
    return base.GetHashCode();
  }


  /// <summary>
  /// Overridden.
  /// </summary>
  public override bool Deserialize(XmlNodeReader reader)
  {
    bool bResult = base.Deserialize(reader);
    if (bResult && !reader.IsEmptyElement)
    {        
      // Set to false after a nested condition is read, so the next pass examines the node the
      // reader already stands on instead of reading past it.
      bool bRead = true;

      // Each flag marks which element is open, so a Text node can be routed to the right field.
      // The loop stops only on the CustomFilterItem end tag or when Read returns false.
      bool bCustomItemMode = false, bDisplayAtTop = false, bAndMode = false, bEnd = false;
      bool beSupportType = false;
      do
      {
        if (bRead)
        {
          if (!reader.Read())
            break;            
        }
        else
          bRead = true;

        switch (reader.NodeType)
        {
          case XmlNodeType.Element:
            if (reader.Name.Equals("CustomFilterItem"))
              bCustomItemMode = true;
            else if (reader.Name.Equals("displayAtTopOfList"))
              bDisplayAtTop = true;
            else if (reader.Name.Equals("andFilter"))
              bAndMode = true;
            else if (reader.Name.Equals("firstCondition"))
            {
              m_firstCondition = xns.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FilterCondition)) as FilterCondition;
              bRead = false;
            }
            else if (reader.Name.Equals("secondCondition"))
            {
              m_secondCondition = xns.Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(FilterCondition)) as FilterCondition;
              bRead = false;
            }
            else if (reader.Name.Equals("supportType"))
              beSupportType = true; 
            break;
          case XmlNodeType.Text:
            if (bDisplayAtTop)
              m_bDisplayAtTopOfList = System.Xml.XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
            else if (bAndMode)
              m_bAndFilter = System.Xml.XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
            else if (beSupportType)
              m_supportType = (CustomFilterItem.FilterSupportType)xns.Serializer.DeserializeEnumValue(reader.Value, typeof(CustomFilterItem.FilterSupportType));
            break;
          case XmlNodeType.EndElement:
            if (bCustomItemMode && reader.Name.Equals("CustomFilterItem"))
              bEnd = true;
            else if (bDisplayAtTop && reader.Name.Equals("displayAtTopOfList"))
              bDisplayAtTop = false;
            else if (bAndMode && reader.Name.Equals("andFilter"))
              bAndMode = false;
            else if (beSupportType && reader.Name.Equals("supportType"))
              beSupportType = false; 
            break;
        }
      } while (!bEnd);
    }
    return bResult;
  }

  /// <summary>
  /// Overridden.
  /// </summary>
  public override bool Serialize(XmlTextWriter textWriter)
  {
    bool bResult = base.Serialize(textWriter);
    if (bResult)
    {
      textWriter.WriteStartElement("CustomFilterItem");
      textWriter.WriteElementString("displayAtTopOfList", m_bDisplayAtTopOfList.ToString(CultureInfo.InvariantCulture));
      textWriter.WriteElementString("andFilter", m_bAndFilter.ToString(CultureInfo.InvariantCulture));

      if (m_firstCondition != null)
        xns.Serializer.SerializeObject(m_firstCondition, "firstCondition", textWriter);
      if (m_secondCondition != null)
        xns.Serializer.SerializeObject(m_secondCondition, "secondCondition", textWriter);

      // The default support type is not written; Deserialize then leaves the field at its default,
      // so the value survives a round trip.
      if (m_supportType != default(CustomFilterItem.FilterSupportType))
        xns.Serializer.SerializeEnum(m_supportType, "supportType", textWriter);
        
      textWriter.WriteEndElement();
    }
    return bResult;
  }

  /// <summary>
  /// Overridden.
  /// </summary>
  public override string DisplayName
  {
    get
    {
      return ResourceStrings3.GetString("DisplayName.CustomFilter");
    }
  }

  /// <summary>
  /// Overridden.
  /// </summary>
  public override bool DisplayAtTopOfList
  {
    get { return m_bDisplayAtTopOfList; }
    set { m_bDisplayAtTopOfList = value; }
  }

  /// <summary>
  /// Overridden.
  /// </summary>
  public override int[] Filter(int index)
  {
    // An index of -1 for both bounds means the whole sheet, and a flag of false keeps
    // alternating-row styles.
    return (this as IIntegerFilterB).Filter(index, -1, -1);
  }
  int[] IIntegerFilterB.Filter(int index, int fromRowModel, int toRowModel)
  {
    return (this as IIntegerFilterA).Filter(index, fromRowModel, toRowModel, false);
  }
  int[] IIntegerFilterA.Filter(int index, int fromRowModel, int toRowModel, bool flag)
  {
    bool bChk1 = (m_firstCondition != null);
    bool bChk2 = (m_secondCondition != null);
    // With no condition there is no result, so the method returns null rather than an empty array.
    if (!bChk1 && !bChk2)
      return null;

    if (sheetView == null)
      return null;

    // A negative bound is widened to the sheet's edge. For RowCount 5, the call (-1, -1) scans
    // rows 0 through 4.
    if (fromRowModel < 0)
      fromRowModel = 0;
    if (toRowModel < 0)
      toRowModel = sheetView.RowCount - 1;

    if (toRowModel < 0 || toRowModel < fromRowModel)
      return null;

    // startRow begins one row before the range and endRowModel one row past it, because the loop
    // advances before it reads. For rows 0 through 4 these are -1 and 5.
    int startRow = fromRowModel - 1, endRowModel = toRowModel + 1;
    System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
    object obj1 = null;      

    // True only when the and-flag is set and both conditions exist. In that case a row must pass
    // the first condition before the second is tried; otherwise passing either condition is
    // enough.
    bool bOperatorOr = m_bAndFilter && bChk1 && bChk2;

    string sCompText = null;
    int iRowCopy = -1;
    // Returns null when every condition present is always false.
    if (bChk1)
    {
      if ((m_firstCondition as FilterCondition).IsAlwaysFalse)
      {
        if (bChk2)
        {
          if ((m_secondCondition as FilterCondition).IsAlwaysFalse)
            return null;
        }
        else
          return null;
      }
    }
    else
    {
      if ((bChk2 && (m_secondCondition as FilterCondition).IsAlwaysFalse))
        return null;
    }

    // When HasHorizontalGridLines is true, model rows are converted to view rows, and the result
    // is sorted at the end.
    bool bMonto = sheetView.HasHorizontalGridLines;
    bool bZero = !sheetView.DisplayZero;
    int iViewCol = sheetView.GetViewColumnFromModelColumn(index);

    bool bUseRenderer1 = bChk1 && !m_firstCondition.IsCheckWithDisplayText;
    bool bUseRenderer2 = bChk2 && !m_secondCondition.IsCheckWithDisplayText;

    // Tells whether a row with no content would pass the first condition: value-based conditions
    // test null, text-based ones test an empty string.
    bool bEmptyRow = bChk1 && ((bUseRenderer1 && m_firstCondition.Matches(null)) ||
      (!bUseRenderer1 && m_firstCondition.Matches(string.Empty)));

    // The second condition decides the empty-row case when it could change the outcome: empty rows
    // already pass the first condition in and-mode, or fail it in the other mode.
    if (bChk2 && ((bEmptyRow && bOperatorOr) || (!bEmptyRow && !bOperatorOr)))
      bEmptyRow = m_secondCondition.Matches(null);
    // A cell value is fetched only when a condition tests values or when zeros must count as
    // empty; display text is fetched only when a condition tests text.
    bool bConditional = bUseRenderer1 || bUseRenderer2 || bZero;
    bool bRenderText = (bChk1 && !bUseRenderer1) || (bChk2 && !bUseRenderer2);

    bool bSupportSheetStyleModel = sheetView.DataSource != null;
    FarPoint.Win.Spread.Model.ISheetStyleModel styleModel = sheetView.StyleModel;
    var optStyleModel = styleModel as FarPoint.Win.Spread.Model.IOptimizedFilterStyleModel;
    bool bSupportOptStyle = optStyleModel != null;

    // When flag is true the alternate-row index stays 0. Otherwise it is the row modulo
    // AltRowCount; with AltRowCount 3, row 7 gets index 1.
    int altRowCount = flag ? 0 : styleModel.AltRowCount;
    FarPoint.Win.Spread.CellType.IRenderer cellRenderer;
    StyleInfo styleinfo = new StyleInfo();

    FarPoint.Win.Spread.Model.ISheetDataModel dataModel = sheetView.DataModel;

    FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2 supportNoneEmptyRowMethod = null;
    FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport supportUsedRowMethod = null;

    // The optimized enumeration is used only without a DataSource, and the non-empty-row form is
    // preferred over the used-row form.
    bool bOpNoneEmptyRow = !bSupportSheetStyleModel && dataModel is FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2;
    bool bOpUsedRow = !bSupportSheetStyleModel && dataModel is FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport;
    if (bOpNoneEmptyRow)
      supportNoneEmptyRowMethod = (FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2)dataModel;
    else if (bOpUsedRow)
      supportUsedRowMethod = (FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport)dataModel;

    while (true)
    {
      int iCurrentRow = startRow;
      if (bOpNoneEmptyRow)
      {
        // A jump skips empty rows. From -1, a return of 2 means rows 0 and 1 are empty, and they
        // are added below if bEmptyRow. A return of -1 sends the scan to the end, so every
        // remaining row counts as empty.
        startRow = supportNoneEmptyRowMethod.NextNonEmptyRow(startRow);

        if (startRow == -1)
          startRow = endRowModel;
      }
      else if (bOpUsedRow)
      {
        // Advances like the other modes, then skips unused rows up to the next used row or
        // endRowModel, so the skipped rows get the same empty-row handling below.
        startRow++;
        while (startRow < endRowModel && !supportUsedRowMethod.IsRowUsed(startRow))
          startRow++;
      }
      else
        startRow++;

      if (bEmptyRow)
      {
        // In plain stepping this range is empty, because startRow is exactly iCurrentRow + 1.
        for (int i = iCurrentRow + 1; i < startRow; i++)
          list.Add(bMonto ? sheetView.GetViewRowFromModelRow(i) : i);
      }

      // Empty rows are added before the end test, so the rows skipped on the final jump are still
      // counted.
      if (startRow >= endRowModel)
        break;
      if (bConditional)
      {
        obj1 = dataModel.GetValue(startRow, index);
        if (bSupportOptStyle)
        {
          if (optStyleModel is FarPoint.Win.Spread.Model.ICompositeStyleSource)
            cellRenderer = ((FarPoint.Win.Spread.Model.ICompositeStyleSource)optStyleModel).GetCompositeInfo(startRow, index, 0, styleinfo, flag).Renderer;
          else
            cellRenderer = optStyleModel.GetCompositeInfo(startRow, index, altRowCount > 0 ? startRow % altRowCount : 0, styleinfo).Renderer;
        }
        else
          cellRenderer = styleModel.GetCompositeInfo(startRow, index, altRowCount > 0 ? startRow % altRowCount : 0, styleinfo).Renderer;

        // Receives obj1 by reference together with the cell's renderer, so the value checked below
        // may be replaced.
        ConditionalFormattingUtils.TryMaskPasswordValue(ref obj1, cellRenderer);
      }

      if (bRenderText)
      {
        // GetText takes a view row and a view column. The row computed here is reused when the row
        // is added.
        iRowCopy = bMonto ? sheetView.GetViewRowFromModelRow(startRow) : startRow;
        sCompText = sheetView.GetText(iRowCopy, iViewCol);

        sCompText = sCompText == null ? string.Empty : sCompText;
      }

      if (bZero)
      {
        // With DisplayZero off, a numeric zero is compared as empty text, matching what the sheet
        // shows.
        if (FarPoint.CalcEngine.CalcConvert.IsNumber(obj1) && (FarPoint.CalcEngine.CalcConvert.ToDouble(obj1) == 0))
          sCompText = string.Empty;
      }

      bool bCheck1 = bChk1 && (bUseRenderer1 ? (m_firstCondition as FilterCondition).Matches(obj1) : (m_firstCondition as FilterCondition).Matches(sCompText));

      if (bCheck1 && !bOperatorOr)
      {
        list.Add(bRenderText ? iRowCopy : (bMonto ? sheetView.GetViewRowFromModelRow(startRow) : startRow));
      }
      else if (bOperatorOr && !bCheck1)          
      {
        // In and-mode, a row that fails the first condition is dropped without testing the second.
        continue;
      }
      else if (bChk2)
      {
        bool bCheck2 = bUseRenderer2 ? (m_secondCondition as FilterCondition).Matches(obj1) : (m_secondCondition as FilterCondition).Matches(sCompText);
        if (bCheck2)
          list.Add(bRenderText ? iRowCopy : (bMonto ? sheetView.GetViewRowFromModelRow(startRow) : startRow));
      }
    }

    // No matches gives null, not an empty array.
    if (list.Count > 0)
    {
      int[] iList = list.ToArray();
      if (sheetView.HasHorizontalGridLines)
        System.Array.Sort(iList);

      return iList;
    }
    else
      return null;
  }

  /// <summary>
  /// Overridden.
  /// </summary>
  public override bool ShowInDropDown(int index, int[] filterKeys)
  {
    // Always true, whatever the column or keys.
    return true;
  }

#region internal

  internal CustomFilterItem.FilterSupportType SupportType
  {
    get { return m_supportType; }
    set { m_supportType = value; }
  }

  /// <summary>
  /// Gets the label for the check box item.
  /// </summary>
  public string Label
  {
    get
    {
      // A specific label exists only for a single condition. With two conditions, DisplayName is
      // returned.
      if (m_firstCondition != null && m_secondCondition == null)
      {
        if (m_supportType == CustomFilterItem.FilterSupportType.Contains)
        {
          if (m_firstCondition.Operator == CustomFilterOperatorType.Equal)
            return ResourceStrings3.GetString("FilterBarContextMenu.Contains");
          else if (m_firstCondition.Operator == CustomFilterOperatorType.NotEqual)
            return ResourceStrings3.GetString("FilterBarContextMenu.DoesNotContain");            
          
        }
        else if (m_supportType == CustomFilterItem.FilterSupportType.BeginsWith)
        {
          if (m_firstCondition.Operator == CustomFilterOperatorType.Equal)
            return ResourceStrings3.GetString("FilterBarContextMenu.BeginsWith");
          else if (m_firstCondition.Operator == CustomFilterOperatorType.NotEqual)
            return ResourceStrings3.GetString("FilterBarContextMenu.DoesNotBeginWith");
        }
        else if (m_supportType == CustomFilterItem.FilterSupportType.EndsWith)
        {
          if (m_firstCondition.Operator == CustomFilterOperatorType.Equal)
            return ResourceStrings3.GetString("FilterBarContextMenu.EndsWith");
          else if (m_firstCondition.Operator == CustomFilterOperatorType.NotEqual)
            return ResourceStrings3.GetString("FilterBarContextMenu.DoesNotEndWith");
        }
        else if (m_supportType == CustomFilterItem.FilterSupportType.DateComparison)
        {
          if (m_firstCondition.Operator == CustomFilterOperatorType.GreaterThan)              
            return ResourceStrings3.GetString("FilterBarContextMenu.After");
          else if (m_firstCondition.Operator == CustomFilterOperatorType.LessThan)
            return ResourceStrings3.GetString("FilterBarContextMenu.Before");            
        }
        // Fallback for other operators and support types: the resource key is "FilterOperator."
        // followed by the operator's enum name.
        return ResourceStrings3.GetString("FilterOperator." + m_firstCondition.Operator.ToString());          
      }
      return DisplayName;
    }
  }

  /// <summary>
  /// Gets or sets the object used to control filter state.
  /// </summary>
  public object ObjectValue
  {
    get
    {
      // Only a single condition has an editable value; with two conditions the getter returns
      // null.
      if (m_firstCondition != null && m_secondCondition == null)
      {
        if (m_firstCondition.Value == null)
          return string.Empty;
        string str = m_firstCondition.Value.ToString();
        // Removes the wildcards that the setter adds, so "*abc*" under Contains reads back as
        // "abc".
        if (m_supportType == CustomFilterItem.FilterSupportType.Contains)
        {
          if (str.StartsWith("*"))
            str = str.Substring(1, str.Length - 1);
          if (str.EndsWith("*"))
            str = str.Substring(0, str.Length - 1);
          return str;
        }
        else if (m_supportType == CustomFilterItem.FilterSupportType.BeginsWith && (m_firstCondition as FilterCondition).Kind == FilterCondition.ValueKind.Text)
        {
          if (str.EndsWith("*"))
          {
            str = str.Substring(0, str.Length - 1);
            return str;
          }
        }
        else if (m_supportType == CustomFilterItem.FilterSupportType.EndsWith && (m_firstCondition as FilterCondition).Kind == FilterCondition.ValueKind.Text)
        {
          if (str.StartsWith("*"))
          {
            str = str.Substring(1, str.Length - 1);
            return str;
          }
        }
        return m_firstCondition.Value;
      }
      return null;
    }
    set
    {
      if (m_firstCondition != null)
      {
        // Setting a value always reduces the filter to its first condition. Nothing changes if
        // there is no first condition.
        m_secondCondition = null;
        if (value is string)
        {
          if (m_supportType == CustomFilterItem.FilterSupportType.Contains)
          {
            // Wraps the text for the wildcard match; under BeginsWith, "abc" is stored as "abc*".
            m_firstCondition.Value = "*" + value.ToString() + "*";
            return;
          }
          else if (m_supportType == CustomFilterItem.FilterSupportType.BeginsWith)
          {
            m_firstCondition.Value = value.ToString() + "*";
            return;
          }
          else if (m_supportType == CustomFilterItem.FilterSupportType.EndsWith)
          {
            m_firstCondition.Value = "*" + value.ToString();
            return;
          }
          // Strings under other support types, and all non-string values, are stored unchanged
          // through SetValueAllowingNull.
          m_firstCondition.SetValueAllowingNull(value);
        }
        else
          m_firstCondition.SetValueAllowingNull(value);
      }
    }
  }

  /// <summary>
  /// Gets a value that indicates whether the object value can be edited.
  /// </summary>
  public bool IsObjectValueEditable
  {
    get
    {
      // Mirrors the single-condition test used by Label and ObjectValue.
      return (m_firstCondition != null && m_secondCondition == null);
    }
  }
#endregion

  /// <summary>
  /// Creates a copy of this filter item.
  /// </summary>
  public object Clone()
  {
    // Uses the private constructor. It copies the conditions, the and-flag and the support type.
    TwoConditionFilterItem item = new TwoConditionFilterItem();
    item.m_firstCondition = m_firstCondition.Clone() as FilterCondition;      
    if (m_secondCondition != null)
      item.m_secondCondition = m_secondCondition.Clone() as FilterCondition;
    item.m_bAndFilter = this.m_bAndFilter;
    item.SupportType = m_supportType;
    return item;
  } 

  /// <summary>
  /// Gets or sets the logical operator, either AND or OR, to be applied to two FilterConditions.
  /// </summary>
  public bool AndFilter
  {
    get { return m_bAndFilter; }
    set { m_bAndFilter = value; }
  }
  /// <summary>
  /// Gets or sets the first (required) custom filter condition.
  /// </summary>
  public FilterCondition FirstCondition
  {
    get { return m_firstCondition; }
    set 
    {
      // Null promotes the second condition to first; if there is no second condition, it throws.
      if (value == null)
      {
        if (m_secondCondition != null)
        {
          m_firstCondition = m_secondCondition;
          m_secondCondition = null;
        }
        else
          throw new ArgumentNullException();
      }
      else
        m_firstCondition = value;
    }
  }
  /// <summary>
  /// Gets or sets the second (optional) custom filter condition.
  /// </summary>
  public FilterCondition SecondCondition
  {
    get { return m_secondCondition; }
    set { m_secondCondition = value; }
  }

  /// <summary>
  /// Used by Clone, which fills in the fields directly.
  /// </summary>
  private TwoConditionFilterItem()
  {
  }

  /// <summary>
  /// Initializes a new instance of the class with two FilterConditions .
  /// </summary>
  /// <param name="firstCondition">First filter condition.</param>
  /// <param name="secondCondition">Second filter condition.</param>
  /// <param name="andFilter">True to use the AND logical operator.</param>
  public TwoConditionFilterItem(FilterCondition firstCondition, FilterCondition secondCondition, bool andFilter)
  {
    // As in the FirstCondition setter, a lone second condition becomes the first, and two nulls
    // throw.
    if (firstCondition != null)
    {
      m_firstCondition = firstCondition;
      m_secondCondition = secondCondition;
    }
    else if (secondCondition != null)
      m_firstCondition = secondCondition;
    else
      throw new ArgumentNullException();

    m_bAndFilter = andFilter;
  }

  internal override bool IsCustomFilter()
  {
    // Always true for this type.
    return true;
  }
}
