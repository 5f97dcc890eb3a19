namespace GrapeCity.Spreadsheet.PivotTables
{
    public interface IPivotField
    {
        string Name { get; set; }

        string SourceName { get; }

        PivotFieldOrientation Orientation { get; set; }

        int Position { get; set; }

        ConsolidationFunction Function { get; set; }

        object CurrentPage { get; set; }

        /// <summary>The field's place among the pivot table's fields (its source column); -1 for the data (Values) field.</summary>
        int Index { get; }

        /// <summary>The text shown for the field (its name).</summary>
        string Caption { get; set; }

        IPivotTable PivotTable { get; }

        /// <summary>How the field's items are ordered.</summary>
        FieldSortType AutoSortOrder { get; }

        /// <summary>The field whose values order the items (the field itself when null or its own name).</summary>
        string AutoSortField { get; }

        /// <summary>Orders the items of the field, by their captions or by a data field's values.</summary>
        void AutoSort(FieldSortType order, string field);

        /// <summary>The field and item a "show values as" calculation compares with.</summary>
        IPivotField BaseField { get; }

        IPivotItem BaseItem { get; }

        PivotFieldCalculation Calculation { get; set; }

        /// <summary>Whether the field's values are numbers or dates (Number for text too).</summary>
        PivotFieldDataType DataType { get; }

        bool IsCalculated { get; }

        /// <summary>The number format of a data field's values.</summary>
        string NumberFormat { get; set; }

        /// <summary>The function of the field's subtotals (None: no subtotals, Automatic: the data field's function).</summary>
        ConsolidationFunction Subtotals { get; set; }

        bool ShowAllItems { get; set; }

        bool RepeatLabels { get; set; }

        bool LayoutCompactRow { get; set; }

        bool LayoutBlankLine { get; set; }

        LayoutFormType LayoutForm { get; set; }

        SubtotalLocationType LayoutSubtotalLocation { get; set; }

        bool IncludeNewItemsInFilter { get; set; }

        bool EnableMultiplePageItems { get; set; }

        /// <summary>The distinct values of the field, as items that can be hidden.</summary>
        IPivotItems PivotItems { get; }

        /// <summary>The items hidden from the table.</summary>
        IPivotItems HiddenItems { get; }

        /// <summary>The items made by formulas (none: calculated items are not supported).</summary>
        IPivotItems CalculatedItems { get; }

        IPivotFilters PivotFilters { get; }
    }
}
