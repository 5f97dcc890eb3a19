/*
 * Translates auto-filter data between the GrapeCity.Spreadsheet model and the FarPoint.Win.Spread
 * types, in both directions. Most methods come in pairs, such as calendar, operator,
 * dynamic-filter and grouping mappings, and any value a mapping does not list falls back to a
 * fixed default rather than throwing. Other helpers reshape a FilterData snapshot into display
 * lists: labelled values, icon indexes, font colors and fills. Those helpers report through an out
 * flag whether the "no icon", automatic-color or no-fill entry was present, and leave that entry
 * out of the returned list. The class is static and keeps no state, so calls can be made in any
 * order.
 */
using System.Linq;

internal static class FilterConverter
{
    /// <summary>
    /// Returns the filter item for a model filter. A filter that already holds an item returns that
    /// item unchanged; otherwise a wrapper matching the filter's concrete type is built and its
    /// item is bound to the sheet's active view. A null filter, or one of a type not listed below,
    /// matches no branch and yields null.
    /// </summary>
    public static FarPoint.Win.Spread.IFilterItem ConvertFilter(GrapeCity.Spreadsheet.Worksheet a, GrapeCity.Spreadsheet.Filter b)
    {
        // Filters that already carry an item are returned as they are, so no second wrapper is
        // created for them.
        if (b is IFilterItemHolder)
        {
            return ((IFilterItemHolder)b).FilterItem;
        }

        // Stays null when no branch below matches, which makes the method return null at the end.
        GrapeCity.Spreadsheet.Filter c = null;

        if (b is GrapeCity.Spreadsheet.MultiValuesFilter)
        {
            c = new MultiValuesItemFilter((GrapeCity.Spreadsheet.MultiValuesFilter)b);
        }
        else if (b is GrapeCity.Spreadsheet.CustomFilter)
        {
            c = new CustomItemFilter((GrapeCity.Spreadsheet.CustomFilter)b);
        }
        else if (b is GrapeCity.Spreadsheet.IconFilter)
        {
            c = new IconItemFilter((GrapeCity.Spreadsheet.IconFilter)b);
        }
        else if (b is GrapeCity.Spreadsheet.Top10Filter)
        {
            c = new Top10ItemFilter((GrapeCity.Spreadsheet.Top10Filter)b);
        }
        else if (b is GrapeCity.Spreadsheet.DynamicFilter)
        {
            c = new DynamicItemFilter((GrapeCity.Spreadsheet.DynamicFilter)b);
        }
        else if (b is GrapeCity.Spreadsheet.ColorFilter)
        {
            // A color filter matches either on cell fill or on font color, and ByFillColor picks
            // which of the two wrappers is built.
            GrapeCity.Spreadsheet.ColorFilter d = (GrapeCity.Spreadsheet.ColorFilter)b;

            if (d.ByFillColor)
            {
                c = new ColorItemFilter(a.Workbook, d.Fill);
            }
            else
            {
                // The font-color wrapper is given the color, false, and the inverse of the
                // workbook's IsFlattenStyles setting.
                c = new ColorItemFilter(d.FontColor, false, !a.Workbook.Styles.IsFlattenStyles);
            }
        }

        // Every newly built wrapper is tied to the worksheet's active view before its item is
        // handed out; the cast assumes the worksheet is a SpreadWorksheetAdapter.
        if (c != null)
        {
            ((IFilterItemHolder)c).FilterItem.SheetView = ((SpreadWorksheetAdapter)a).ActiveView;
            return ((IFilterItemHolder)c).FilterItem;
        }

        return null;
    }

    /// <summary>
    /// Maps a .NET Calendar to the model's calendar type, and is the inverse of ToCalendar. A null
    /// calendar, a calendar class not listed, or a Gregorian calendar whose subtype is not in the
    /// switch all come back as Default.
    /// </summary>
    public static GrapeCity.Spreadsheet.CalendarType ToCalendarType(this System.Globalization.Calendar a)
    {
        if (a == null)
        {
            return GrapeCity.Spreadsheet.CalendarType.Default;
        }

        if (a is System.Globalization.GregorianCalendar)
        {
            System.Globalization.GregorianCalendar b = (System.Globalization.GregorianCalendar)a;

            // Gregorian calendars are told apart only by their GregorianCalendarTypes value; for
            // example USEnglish maps to GregorianUs.
            switch (b.CalendarType)
            {
                case System.Globalization.GregorianCalendarTypes.Localized:
                    return GrapeCity.Spreadsheet.CalendarType.Gregorian;

                case System.Globalization.GregorianCalendarTypes.Arabic:
                    return GrapeCity.Spreadsheet.CalendarType.GregorianArabic;

                case System.Globalization.GregorianCalendarTypes.MiddleEastFrench:
                    return GrapeCity.Spreadsheet.CalendarType.GregorianMeFrench;

                case System.Globalization.GregorianCalendarTypes.TransliteratedEnglish:
                    return GrapeCity.Spreadsheet.CalendarType.GregorianXlitEnglish;

                case System.Globalization.GregorianCalendarTypes.TransliteratedFrench:
                    return GrapeCity.Spreadsheet.CalendarType.GregorianXlitFrench;

                case System.Globalization.GregorianCalendarTypes.USEnglish:
                    return GrapeCity.Spreadsheet.CalendarType.GregorianUs;
            }
        }
        else if (a is System.Globalization.HebrewCalendar)
        {
            return GrapeCity.Spreadsheet.CalendarType.Hebrew;
        }
        else if (a is System.Globalization.HijriCalendar)
        {
            return GrapeCity.Spreadsheet.CalendarType.Hijri;
        }
        else if (a is System.Globalization.JapaneseCalendar)
        {
            return GrapeCity.Spreadsheet.CalendarType.Japan;
        }
        else if (a is System.Globalization.KoreanCalendar)
        {
            return GrapeCity.Spreadsheet.CalendarType.Korea;
        }
        else if (a is System.Globalization.TaiwanCalendar)
        {
            return GrapeCity.Spreadsheet.CalendarType.Taiwan;
        }
        else if (a is System.Globalization.ThaiBuddhistCalendar)
        {
            return GrapeCity.Spreadsheet.CalendarType.Thai;
        }

        // Reached by unlisted calendar classes and by Gregorian subtypes the switch does not
        // cover.
        return GrapeCity.Spreadsheet.CalendarType.Default;
    }

    /// <summary>
    /// Builds the labelled entries shown in a filter list. The order is: date values whose
    /// formatting succeeded or that had no formatter, then date values whose formatting failed,
    /// then plain texts.
    /// </summary>
    public static LabeledValue[] BuildFilterItems(GrapeCity.Spreadsheet.FilterData a, GrapeCity.Spreadsheet.Worksheet b)
    {
        System.Collections.Generic.List<LabeledValue> c = new System.Collections.Generic.List<LabeledValue>();

        // Date items are handled only when DateValues is non-null; a null collection adds nothing.
        if (a.DateValues != null)
        {
            // Collects the entries whose formatting failed, so they can be appended after all the
            // good date entries.
            System.Collections.Generic.List<LabeledValue> d = new System.Collections.Generic.List<LabeledValue>();

            foreach (GrapeCity.Spreadsheet.FilterData.DateTimeItem g in a.DateValues)
            {
                // Records whether the item had at least one formatter; when it has none, the
                // fallback below supplies a label.
                bool h = false;

                // Each formatter adds one entry, so a date item with two formatters yields two
                // entries with the same value.
                foreach (GrapeCity.Spreadsheet.IFormatter j in g.GetFormatters())
                {
                    GrapeCity.Spreadsheet.FormatResult k = j.Format(g.Value, b.Workbook.FormatOptions);

                    if (k.Success)
                    {
                        c.Add(new LabeledValue(g.Value, k.Text));
                    }
                    else
                    {
                        // A failed format keeps the real value but takes the shared error text as
                        // its label.
                        d.Add(new LabeledValue(g.Value, GrapeCity.Spreadsheet.Win.AutoFilter.FormatResultUtils.GetErrorFormattedText()));
                    }

                    h = true;
                }

                // An item with no formatters is labelled with the value's ToString() text.
                // Example: dates A (formats fine), B (format fails) and C (no formatter), plus
                // text "x", come out as A, C, B-error, x.
                if (!h)
                {
                    c.Add(new LabeledValue(g.Value, g.Value.ToString()));
                }
            }

            if (d.Count != 0)
            {
                c.AddRange(d);
            }
        }

        // Text entries use the same string as both the value and the label.
        if (a.Texts != null)
        {
            foreach (string q in a.Texts)
            {
                c.Add(new LabeledValue(q, q));
            }
        }

        return c.ToArray();
    }

    /// <summary>
    /// Returns a column's label in a form fit for a single-line caption. A null or empty label
    /// gives string.Empty.
    /// </summary>
    public static string GetColumnHeaderText(FarPoint.Win.Spread.SheetView a, int b)
    {
        string c = a.Columns[b].Label;

        if (!string.IsNullOrEmpty(c))
        {
            // Line breaks and tabs are removed rather than replaced with spaces, so the parts on
            // either side join directly.
            c = c.Replace("\n", string.Empty).Replace("\r", string.Empty).Replace("\t", string.Empty);

            // Labels over 20 characters keep their first 18 and gain "...", giving 21 in total; a
            // 25-character label becomes 18 characters followed by "...".
            if (c.Length > 20)
            {
                c = c.Substring(0, 18) + "...";
            }

            return c;
        }

        return string.Empty;
    }

    /// <summary>
    /// Converts the icon list of the filter data into icon-set indexes. The out flag reports
    /// whether a NoIcon entry was seen. A null icon list gives an empty array with the flag false.
    /// </summary>
    public static FarPoint.Win.Spread.ConditionalFormattingIconSetIndex[] GetIconSetIndexes(GrapeCity.Spreadsheet.FilterData a, out bool b)
    {
        GrapeCity.Spreadsheet.CfIcon[] c = a.Icons;
        System.Collections.Generic.List<FarPoint.Win.Spread.ConditionalFormattingIconSetIndex> d = new System.Collections.Generic.List<FarPoint.Win.Spread.ConditionalFormattingIconSetIndex>();
        b = false;

        if (c != null)
        {
            for (int e = 0, f = c.Length; e < f; e++)
            {
                GrapeCity.Spreadsheet.CfIcon g = c[e];

                // Only the first NoIcon sets the flag and is dropped. Any later NoIcon fails the
                // !b test and is added as an index, so [A, NoIcon, B, NoIcon] gives [A, B, NoIcon]
                // with the flag true.
                if (!b && g == GrapeCity.Spreadsheet.CfIcon.NoIcon)
                {
                    b = true;
                }
                else
                {
                    d.Add(new FarPoint.Win.Spread.ConditionalFormattingIconSetIndex(g));
                }
            }
        }

        return d.ToArray();
    }

    /// <summary>
    /// Builds a new .NET Calendar for a model calendar type and is the inverse of ToCalendarType;
    /// Gregorian variants get the matching GregorianCalendarTypes value.
    /// </summary>
    public static System.Globalization.Calendar ToCalendar(this GrapeCity.Spreadsheet.CalendarType a)
    {
        System.Globalization.Calendar b = null;

        switch (a)
        {
            case GrapeCity.Spreadsheet.CalendarType.Gregorian:
                b = new System.Globalization.GregorianCalendar(System.Globalization.GregorianCalendarTypes.Localized);
                break;

            case GrapeCity.Spreadsheet.CalendarType.GregorianArabic:
                b = new System.Globalization.GregorianCalendar(System.Globalization.GregorianCalendarTypes.Arabic);
                break;

            case GrapeCity.Spreadsheet.CalendarType.GregorianMeFrench:
                b = new System.Globalization.GregorianCalendar(System.Globalization.GregorianCalendarTypes.MiddleEastFrench);
                break;

            case GrapeCity.Spreadsheet.CalendarType.GregorianXlitEnglish:
                b = new System.Globalization.GregorianCalendar(System.Globalization.GregorianCalendarTypes.TransliteratedEnglish);
                break;

            case GrapeCity.Spreadsheet.CalendarType.GregorianXlitFrench:
                b = new System.Globalization.GregorianCalendar(System.Globalization.GregorianCalendarTypes.TransliteratedFrench);
                break;

            case GrapeCity.Spreadsheet.CalendarType.GregorianUs:
                b = new System.Globalization.GregorianCalendar(System.Globalization.GregorianCalendarTypes.USEnglish);
                break;

            case GrapeCity.Spreadsheet.CalendarType.Hebrew:
                b = new System.Globalization.HebrewCalendar();
                break;

            case GrapeCity.Spreadsheet.CalendarType.Hijri:
                b = new System.Globalization.HijriCalendar();
                break;

            case GrapeCity.Spreadsheet.CalendarType.Japan:
                b = new System.Globalization.JapaneseCalendar();
                break;

            case GrapeCity.Spreadsheet.CalendarType.Korea:
                b = new System.Globalization.KoreanCalendar();
                break;

            case GrapeCity.Spreadsheet.CalendarType.Taiwan:
                b = new System.Globalization.TaiwanCalendar();
                break;

            case GrapeCity.Spreadsheet.CalendarType.Thai:
                b = new System.Globalization.ThaiBuddhistCalendar();
                break;
        }

        // Default, and any value the switch does not list, returns null, so callers must handle
        // having no calendar.
        return b;
    }

    /// <summary>
    /// Builds model filter criteria from a Spread filter condition. The operator comes from the
    /// optional argument b, or from the condition when b is left at zero. The value comes from the
    /// condition's own typed value, or from the optional override c when c is non-null.
    /// </summary>
    public static GrapeCity.Spreadsheet.CustomFilterCriteria ToCustomFilterCriteria(this FarPoint.Win.Spread.FilterCondition a, GrapeCity.Spreadsheet.CustomFilterOperator b = 0, object c = null)
    {
        // A null condition gives the None criteria instead of throwing.
        if (a == null)
        {
            return GrapeCity.Spreadsheet.CustomFilterCriteria.None;
        }

        // When b is zero the operator is taken from the condition's xl operator type; an operator
        // type ToGrapeCityOperator does not list gives None.
        GrapeCity.Spreadsheet.CustomFilterOperator d = b == 0 ? ToGrapeCityOperator(a.xl) : b;

        if (c == null)
        {
            // The ValueKind tag picks which of the condition's typed value properties is read. A
            // kind that is not listed leaves the switch and ends in None at the bottom.
            switch (a.ValueKind)
            {
                case FarPoint.Win.Spread.FilterCondition.ValueKind2.Error:
                    return new GrapeCity.Spreadsheet.CustomFilterCriteria(d, a.ErrorValue.Error);

                case FarPoint.Win.Spread.FilterCondition.ValueKind2.Text:
                    return new GrapeCity.Spreadsheet.CustomFilterCriteria(d, a.TextValue.ToString());

                case FarPoint.Win.Spread.FilterCondition.ValueKind2.Empty:
                    return new GrapeCity.Spreadsheet.CustomFilterCriteria(d, (string)null);

                case FarPoint.Win.Spread.FilterCondition.ValueKind2.Number:
                    return new GrapeCity.Spreadsheet.CustomFilterCriteria(d, a.NumericValue);

                case FarPoint.Win.Spread.FilterCondition.ValueKind2.Boolean2:
                    // Boolean values are built through the shared helper instead of a constructor
                    // like the other kinds.
                    return GrapeCity.Spreadsheet.Win.AutoFilter.SpreadFilterUtils.CreateBoolTypeFilterCriteria(d, a.BoolValue);

                case FarPoint.Win.Spread.FilterCondition.ValueKind2.DateTime:
                    return new GrapeCity.Spreadsheet.CustomFilterCriteria(d, a.DateValue);
            }
        }
        else
        {
            // An override value is checked only as an error or a string. Any other object, a
            // number for example, is not converted and gives criteria with a null string.
            if (c is FarPoint.CalcEngine.CalcError)
            {
                return new GrapeCity.Spreadsheet.CustomFilterCriteria(d, ((FarPoint.CalcEngine.CalcError)c).Error);
            }
            else if (c is string)
            {
                return new GrapeCity.Spreadsheet.CustomFilterCriteria(d, (string)c);
            }
            else
            {
                return new GrapeCity.Spreadsheet.CustomFilterCriteria(d, (string)null);
            }
        }

        // Reached only when no override was given and the ValueKind matched no case.
        return GrapeCity.Spreadsheet.CustomFilterCriteria.None;
    }

    /// <summary>
    /// Builds a Spread filter condition from model criteria. The criteria's value type picks the
    /// constructor overload, and b and c are passed on unchanged. Each branch also passes the
    /// wildcard flag worked out from the criteria.
    /// </summary>
    public static FarPoint.Win.Spread.FilterCondition ToFilterCondition(this GrapeCity.Spreadsheet.CustomFilterCriteria a, FarPoint.Win.Spread.CustomFilterItem b, int c)
    {
        // Criteria with no operator give no condition. This check matters because
        // ToFarPointOperatorType would otherwise turn that operator into Equal.
        if (a.Operator == 0)
        {
            return null;
        }

        // Operators the mapper does not list come back as Equal.
        FarPoint.Win.Spread.CustomFilterOperatorType d = ToFarPointOperatorType(a.Operator);

        if (((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)a.Value).ValueType == GrapeCity.CalcEngine.PrimitiveValueType.Text)
        {
            return new FarPoint.Win.Spread.FilterCondition(d, ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)a.Value).GetText(null, true), b, c, GrapeCity.Spreadsheet.Win.AutoFilter.AutoFilterExtensions.GetStringContainWildcard(a));
        }
        else if (((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)a.Value).ValueType == GrapeCity.CalcEngine.PrimitiveValueType.Numeric)
        {
            return new FarPoint.Win.Spread.FilterCondition(d, ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)a.Value).GetNumber(null, true), b, c, GrapeCity.Spreadsheet.Win.AutoFilter.AutoFilterExtensions.GetStringContainWildcard(a));
        }
        else if (((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)a.Value).ValueType == GrapeCity.CalcEngine.PrimitiveValueType.Empty)
        {
            // An empty value becomes an empty string condition, so the condition keeps a text
            // value rather than null.
            return new FarPoint.Win.Spread.FilterCondition(d, string.Empty, b, c, GrapeCity.Spreadsheet.Win.AutoFilter.AutoFilterExtensions.GetStringContainWildcard(a));
        }
        else if (((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)a.Value).ValueType == GrapeCity.CalcEngine.PrimitiveValueType.Logical)
        {
            return new FarPoint.Win.Spread.FilterCondition(d, ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)a.Value).GetLogical(null, true), b, c, GrapeCity.Spreadsheet.Win.AutoFilter.AutoFilterExtensions.GetStringContainWildcard(a));
        }
        else if (((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)a.Value).ValueType == GrapeCity.CalcEngine.PrimitiveValueType.Date)
        {
            return new FarPoint.Win.Spread.FilterCondition(d, ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)a.Value).GetDate(null, true), b, c, GrapeCity.Spreadsheet.Win.AutoFilter.AutoFilterExtensions.GetStringContainWildcard(a));
        }
        else
        {
            // Any value type not tested above is read as an error and converted through
            // CalcValueHelper.MapError.
            return new FarPoint.Win.Spread.FilterCondition(d, CalcValueHelper.MapError(((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)a.Value).GetError(null)), b, c, GrapeCity.Spreadsheet.Win.AutoFilter.AutoFilterExtensions.GetStringContainWildcard(a));
        }
    }

    /// <summary>
    /// Returns the criteria's value as a boxed plain object: string, number, bool, mapped error or
    /// date. Criteria with no operator give null.
    /// </summary>
    public static object GetCriteriaValue(this GrapeCity.Spreadsheet.CustomFilterCriteria a)
    {
        if (a.Operator == GrapeCity.Spreadsheet.CustomFilterOperator.None)
        {
            return null;
        }

        // Empty values, and any type not listed, fall out of the switch and return null, whereas
        // ToFilterCondition turns Empty into string.Empty.
        switch (((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)a.Value).ValueType)
        {
            case GrapeCity.CalcEngine.PrimitiveValueType.Text:
                return ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)a.Value).GetText(null, true);

            case GrapeCity.CalcEngine.PrimitiveValueType.Numeric:
                return ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)a.Value).GetNumber(null, true);

            case GrapeCity.CalcEngine.PrimitiveValueType.Logical:
                return ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)a.Value).GetLogical(null, true);

            case GrapeCity.CalcEngine.PrimitiveValueType.Error:
                return CalcValueHelper.MapError(((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)a.Value).GetError(null));

            case GrapeCity.CalcEngine.PrimitiveValueType.Date:
                return ((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)a.Value).GetDate(null, true);
        }

        return null;
    }

    /// <summary>
    /// A direct cast: it depends on both grouping enums using the same numeric values, and an
    /// out-of-range number passes through without any check.
    /// </summary>
    public static GrapeCity.Spreadsheet.DateTimeGrouping ToDateTimeGrouping(this FarPoint.Win.Spread.DateTimeGroupingType a)
    {
        return (GrapeCity.Spreadsheet.DateTimeGrouping)a;
    }

    /// <summary>
    /// The inverse cast of ToDateTimeGrouping, resting on the same numeric match between the two
    /// enums.
    /// </summary>
    public static FarPoint.Win.Spread.DateTimeGroupingType ToDateTimeGroupingType(this GrapeCity.Spreadsheet.DateTimeGrouping a)
    {
        return (FarPoint.Win.Spread.DateTimeGroupingType)a;
    }

    /// <summary>
    /// Maps each Spread dynamic filter type to the model type of the same name.
    /// </summary>
    public static GrapeCity.Spreadsheet.DynamicFilterType ToGrapeCityDynamicFilterType(this FarPoint.Win.Spread.DynamicFilterType a)
    {
        switch (a)
        {
            case FarPoint.Win.Spread.DynamicFilterType.AboveAverage:
                return GrapeCity.Spreadsheet.DynamicFilterType.AboveAverage;

            case FarPoint.Win.Spread.DynamicFilterType.BelowAverage:
                return GrapeCity.Spreadsheet.DynamicFilterType.BelowAverage;

            case FarPoint.Win.Spread.DynamicFilterType.LastMonth:
                return GrapeCity.Spreadsheet.DynamicFilterType.LastMonth;

            case FarPoint.Win.Spread.DynamicFilterType.LastQuarter:
                return GrapeCity.Spreadsheet.DynamicFilterType.LastQuarter;

            case FarPoint.Win.Spread.DynamicFilterType.LastWeek:
                return GrapeCity.Spreadsheet.DynamicFilterType.LastWeek;

            case FarPoint.Win.Spread.DynamicFilterType.LastYear:
                return GrapeCity.Spreadsheet.DynamicFilterType.LastYear;

            case FarPoint.Win.Spread.DynamicFilterType.M1:
                return GrapeCity.Spreadsheet.DynamicFilterType.M1;

            case FarPoint.Win.Spread.DynamicFilterType.M2:
                return GrapeCity.Spreadsheet.DynamicFilterType.M2;

            case FarPoint.Win.Spread.DynamicFilterType.M3:
                return GrapeCity.Spreadsheet.DynamicFilterType.M3;

            case FarPoint.Win.Spread.DynamicFilterType.M4:
                return GrapeCity.Spreadsheet.DynamicFilterType.M4;

            case FarPoint.Win.Spread.DynamicFilterType.M5:
                return GrapeCity.Spreadsheet.DynamicFilterType.M5;

            case FarPoint.Win.Spread.DynamicFilterType.M6:
                return GrapeCity.Spreadsheet.DynamicFilterType.M6;

            case FarPoint.Win.Spread.DynamicFilterType.M7:
                return GrapeCity.Spreadsheet.DynamicFilterType.M7;

            case FarPoint.Win.Spread.DynamicFilterType.M8:
                return GrapeCity.Spreadsheet.DynamicFilterType.M8;

            case FarPoint.Win.Spread.DynamicFilterType.M9:
                return GrapeCity.Spreadsheet.DynamicFilterType.M9;

            case FarPoint.Win.Spread.DynamicFilterType.M10:
                return GrapeCity.Spreadsheet.DynamicFilterType.M10;

            case FarPoint.Win.Spread.DynamicFilterType.M11:
                return GrapeCity.Spreadsheet.DynamicFilterType.M11;

            case FarPoint.Win.Spread.DynamicFilterType.M12:
                return GrapeCity.Spreadsheet.DynamicFilterType.M12;

            case FarPoint.Win.Spread.DynamicFilterType.NextMonth:
                return GrapeCity.Spreadsheet.DynamicFilterType.NextMonth;

            case FarPoint.Win.Spread.DynamicFilterType.NextQuarter:
                return GrapeCity.Spreadsheet.DynamicFilterType.NextQuarter;

            case FarPoint.Win.Spread.DynamicFilterType.NextWeek:
                return GrapeCity.Spreadsheet.DynamicFilterType.NextWeek;

            case FarPoint.Win.Spread.DynamicFilterType.NextYear:
                return GrapeCity.Spreadsheet.DynamicFilterType.NextYear;

            case FarPoint.Win.Spread.DynamicFilterType.Q1:
                return GrapeCity.Spreadsheet.DynamicFilterType.Q1;

            case FarPoint.Win.Spread.DynamicFilterType.Q2:
                return GrapeCity.Spreadsheet.DynamicFilterType.Q2;

            case FarPoint.Win.Spread.DynamicFilterType.Q3:
                return GrapeCity.Spreadsheet.DynamicFilterType.Q3;

            case FarPoint.Win.Spread.DynamicFilterType.Q4:
                return GrapeCity.Spreadsheet.DynamicFilterType.Q4;

            case FarPoint.Win.Spread.DynamicFilterType.ThisMonth:
                return GrapeCity.Spreadsheet.DynamicFilterType.ThisMonth;

            case FarPoint.Win.Spread.DynamicFilterType.ThisQuarter:
                return GrapeCity.Spreadsheet.DynamicFilterType.ThisQuarter;

            case FarPoint.Win.Spread.DynamicFilterType.ThisWeek:
                return GrapeCity.Spreadsheet.DynamicFilterType.ThisWeek;

            case FarPoint.Win.Spread.DynamicFilterType.ThisYear:
                return GrapeCity.Spreadsheet.DynamicFilterType.ThisYear;

            case FarPoint.Win.Spread.DynamicFilterType.Today:
                return GrapeCity.Spreadsheet.DynamicFilterType.Today;

            case FarPoint.Win.Spread.DynamicFilterType.Tomorrow:
                return GrapeCity.Spreadsheet.DynamicFilterType.Tomorrow;

            case FarPoint.Win.Spread.DynamicFilterType.YearToDate:
                return GrapeCity.Spreadsheet.DynamicFilterType.YearToDate;

            case FarPoint.Win.Spread.DynamicFilterType.Yesterday:
                return GrapeCity.Spreadsheet.DynamicFilterType.Yesterday;
        }

        // A value the switch does not list is mapped to AboveAverage, not reported as an error.
        return GrapeCity.Spreadsheet.DynamicFilterType.AboveAverage;
    }

    /// <summary>
    /// The inverse of ToGrapeCityDynamicFilterType. The cases cover the same names in a different
    /// order, and order has no effect on a switch.
    /// </summary>
    public static FarPoint.Win.Spread.DynamicFilterType ToFarPointDynamicFilterType(this GrapeCity.Spreadsheet.DynamicFilterType a)
    {
        switch (a)
        {
            case GrapeCity.Spreadsheet.DynamicFilterType.AboveAverage:
                return FarPoint.Win.Spread.DynamicFilterType.AboveAverage;

            case GrapeCity.Spreadsheet.DynamicFilterType.M4:
                return FarPoint.Win.Spread.DynamicFilterType.M4;

            case GrapeCity.Spreadsheet.DynamicFilterType.M8:
                return FarPoint.Win.Spread.DynamicFilterType.M8;

            case GrapeCity.Spreadsheet.DynamicFilterType.BelowAverage:
                return FarPoint.Win.Spread.DynamicFilterType.BelowAverage;

            case GrapeCity.Spreadsheet.DynamicFilterType.M12:
                return FarPoint.Win.Spread.DynamicFilterType.M12;

            case GrapeCity.Spreadsheet.DynamicFilterType.M2:
                return FarPoint.Win.Spread.DynamicFilterType.M2;

            case GrapeCity.Spreadsheet.DynamicFilterType.M1:
                return FarPoint.Win.Spread.DynamicFilterType.M1;

            case GrapeCity.Spreadsheet.DynamicFilterType.M7:
                return FarPoint.Win.Spread.DynamicFilterType.M7;

            case GrapeCity.Spreadsheet.DynamicFilterType.M6:
                return FarPoint.Win.Spread.DynamicFilterType.M6;

            case GrapeCity.Spreadsheet.DynamicFilterType.LastMonth:
                return FarPoint.Win.Spread.DynamicFilterType.LastMonth;

            case GrapeCity.Spreadsheet.DynamicFilterType.LastQuarter:
                return FarPoint.Win.Spread.DynamicFilterType.LastQuarter;

            case GrapeCity.Spreadsheet.DynamicFilterType.LastWeek:
                return FarPoint.Win.Spread.DynamicFilterType.LastWeek;

            case GrapeCity.Spreadsheet.DynamicFilterType.LastYear:
                return FarPoint.Win.Spread.DynamicFilterType.LastYear;

            case GrapeCity.Spreadsheet.DynamicFilterType.M3:
                return FarPoint.Win.Spread.DynamicFilterType.M3;

            case GrapeCity.Spreadsheet.DynamicFilterType.M5:
                return FarPoint.Win.Spread.DynamicFilterType.M5;

            case GrapeCity.Spreadsheet.DynamicFilterType.NextMonth:
                return FarPoint.Win.Spread.DynamicFilterType.NextMonth;

            case GrapeCity.Spreadsheet.DynamicFilterType.NextQuarter:
                return FarPoint.Win.Spread.DynamicFilterType.NextQuarter;

            case GrapeCity.Spreadsheet.DynamicFilterType.NextWeek:
                return FarPoint.Win.Spread.DynamicFilterType.NextWeek;

            case GrapeCity.Spreadsheet.DynamicFilterType.NextYear:
                return FarPoint.Win.Spread.DynamicFilterType.NextYear;

            case GrapeCity.Spreadsheet.DynamicFilterType.M11:
                return FarPoint.Win.Spread.DynamicFilterType.M11;

            case GrapeCity.Spreadsheet.DynamicFilterType.M10:
                return FarPoint.Win.Spread.DynamicFilterType.M10;

            case GrapeCity.Spreadsheet.DynamicFilterType.Q1:
                return FarPoint.Win.Spread.DynamicFilterType.Q1;

            case GrapeCity.Spreadsheet.DynamicFilterType.Q2:
                return FarPoint.Win.Spread.DynamicFilterType.Q2;

            case GrapeCity.Spreadsheet.DynamicFilterType.Q3:
                return FarPoint.Win.Spread.DynamicFilterType.Q3;

            case GrapeCity.Spreadsheet.DynamicFilterType.Q4:
                return FarPoint.Win.Spread.DynamicFilterType.Q4;

            case GrapeCity.Spreadsheet.DynamicFilterType.M9:
                return FarPoint.Win.Spread.DynamicFilterType.M9;

            case GrapeCity.Spreadsheet.DynamicFilterType.ThisMonth:
                return FarPoint.Win.Spread.DynamicFilterType.ThisMonth;

            case GrapeCity.Spreadsheet.DynamicFilterType.ThisQuarter:
                return FarPoint.Win.Spread.DynamicFilterType.ThisQuarter;

            case GrapeCity.Spreadsheet.DynamicFilterType.ThisWeek:
                return FarPoint.Win.Spread.DynamicFilterType.ThisWeek;

            case GrapeCity.Spreadsheet.DynamicFilterType.ThisYear:
                return FarPoint.Win.Spread.DynamicFilterType.ThisYear;

            case GrapeCity.Spreadsheet.DynamicFilterType.Today:
                return FarPoint.Win.Spread.DynamicFilterType.Today;

            case GrapeCity.Spreadsheet.DynamicFilterType.Tomorrow:
                return FarPoint.Win.Spread.DynamicFilterType.Tomorrow;

            case GrapeCity.Spreadsheet.DynamicFilterType.YearToDate:
                return FarPoint.Win.Spread.DynamicFilterType.YearToDate;

            case GrapeCity.Spreadsheet.DynamicFilterType.Yesterday:
                return FarPoint.Win.Spread.DynamicFilterType.Yesterday;
        }

        // Unlisted values fall back to AboveAverage, the same default the forward mapping uses.
        return FarPoint.Win.Spread.DynamicFilterType.AboveAverage;
    }

    /// <summary>
    /// Maps the six comparison operators by name.
    /// </summary>
    public static FarPoint.Win.Spread.CustomFilterOperatorType ToFarPointOperatorType(this GrapeCity.Spreadsheet.CustomFilterOperator a)
    {
        switch (a)
        {
            case GrapeCity.Spreadsheet.CustomFilterOperator.Equal:
                return FarPoint.Win.Spread.CustomFilterOperatorType.Equal;

            case GrapeCity.Spreadsheet.CustomFilterOperator.GreaterThan:
                return FarPoint.Win.Spread.CustomFilterOperatorType.GreaterThan;

            case GrapeCity.Spreadsheet.CustomFilterOperator.GreaterThanOrEqual:
                return FarPoint.Win.Spread.CustomFilterOperatorType.GreaterThanOrEqual;

            case GrapeCity.Spreadsheet.CustomFilterOperator.LessThan:
                return FarPoint.Win.Spread.CustomFilterOperatorType.LessThan;

            case GrapeCity.Spreadsheet.CustomFilterOperator.LessThanOrEqual:
                return FarPoint.Win.Spread.CustomFilterOperatorType.LessThanOrEqual;

            case GrapeCity.Spreadsheet.CustomFilterOperator.NotEqual:
                return FarPoint.Win.Spread.CustomFilterOperatorType.NotEqual;
        }

        // Any other model operator, None included, becomes Equal. Because of this, None does not
        // survive a round trip through ToGrapeCityOperator.
        return FarPoint.Win.Spread.CustomFilterOperatorType.Equal;
    }

    /// <summary>
    /// The reverse operator mapping. Here an unknown operator type gives None rather than a default
    /// comparison.
    /// </summary>
    public static GrapeCity.Spreadsheet.CustomFilterOperator ToGrapeCityOperator(this FarPoint.Win.Spread.CustomFilterOperatorType a)
    {
        switch (a)
        {
            case FarPoint.Win.Spread.CustomFilterOperatorType.Equal:
                return GrapeCity.Spreadsheet.CustomFilterOperator.Equal;

            case FarPoint.Win.Spread.CustomFilterOperatorType.GreaterThan:
                return GrapeCity.Spreadsheet.CustomFilterOperator.GreaterThan;

            case FarPoint.Win.Spread.CustomFilterOperatorType.GreaterThanOrEqual:
                return GrapeCity.Spreadsheet.CustomFilterOperator.GreaterThanOrEqual;

            case FarPoint.Win.Spread.CustomFilterOperatorType.LessThan:
                return GrapeCity.Spreadsheet.CustomFilterOperator.LessThan;

            case FarPoint.Win.Spread.CustomFilterOperatorType.LessThanOrEqual:
                return GrapeCity.Spreadsheet.CustomFilterOperator.LessThanOrEqual;

            case FarPoint.Win.Spread.CustomFilterOperatorType.NotEqual:
                return GrapeCity.Spreadsheet.CustomFilterOperator.NotEqual;
        }

        // A None result lets ToCustomFilterCriteria produce criteria that ToFilterCondition will
        // later turn into null.
        return GrapeCity.Spreadsheet.CustomFilterOperator.None;
    }

    /// <summary>
    /// Returns, in ascending order, each index in the inclusive range b..c that does not appear in
    /// a. A negative upper bound c is replaced by d. Example: a = {2, 2, 5, 9}, b = 1, c = 5 gives
    /// [1, 3, 4].
    /// </summary>
    internal static int[] GetMissingIndexes(int[] a, int b, int c, int d)
    {
        // A null list counts as "no index present", so the whole range comes back.
        if (a == null)
        {
            a = new int[0];
        }

        // A negative lower bound is clamped to zero.
        if (b < 0)
        {
            b = 0;
        }

        if (c < 0)
        {
            c = d;
        }

        // The array size is the range length minus the distinct entries of a that fall inside the
        // range. Distinct keeps the duplicate 2 in the example from shrinking the array, and the 9
        // outside the range is not counted.
        int e = c - b + 1 - a.Where(x => x >= b && x <= c).Distinct().Count();
        int[] f = new int[e];
        int g = 0;

        // The fill loop tests the same range and membership as the count above, so exactly e slots
        // are written.
        for (int h = b; h <= c; h++)
        {
            if (!a.Contains(h))
            {
                f[g++] = h;
            }
        }

        return f;
    }

    /// <summary>
    /// Turns each color into a solid fill; the output array matches the input length and order.
    /// </summary>
    public static GrapeCity.Spreadsheet.Fill[] ToFills(GrapeCity.Spreadsheet.Color[] a)
    {
        GrapeCity.Spreadsheet.Fill[] b = new GrapeCity.Spreadsheet.Fill[a.Length];

        for (int c = 0, d = a.Length; c < d; c++)
        {
            // The same color is used for both pattern colors, so the fill looks the same whatever
            // color the renderer draws from.
            b[c] = new GrapeCity.Spreadsheet.Fill(GrapeCity.Spreadsheet.PatternType.Solid, a[c], a[c]);
        }

        return b;
    }

    /// <summary>
    /// Builds solid fills from the font colors in the filter data, and sets the out flag when an
    /// automatic color is present. When the list is null, or too short for the c rule, an empty
    /// array is returned rather than null.
    /// </summary>
    public static GrapeCity.Spreadsheet.Fill[] GetFontColorFills(GrapeCity.Spreadsheet.FilterData a, out bool b, bool c)
    {
        GrapeCity.Spreadsheet.Color[] d = a.FontColors;
        b = false;
        System.Collections.Generic.List<GrapeCity.Spreadsheet.Fill> e = new System.Collections.Generic.List<GrapeCity.Spreadsheet.Fill>();

        if (d != null)
        {
            // A single color is used only when c is true; with c false, only two or more colors
            // produce fills.
            if (d.Length > 1 || (d.Length == 1 && c))
            {
                for (int f = 0, g = d.Length; f < g; f++)
                {
                    GrapeCity.Spreadsheet.Color h = d[f];

                    // As with icons, only the first automatic color sets the flag and is skipped,
                    // while later automatic colors become fills. The whole list is scanned, not
                    // only its end.
                    if (!b && h.IsAutoColor())
                    {
                        b = true;
                    }
                    else
                    {
                        e.Add(new GrapeCity.Spreadsheet.Fill(GrapeCity.Spreadsheet.PatternType.Solid, h, h));
                    }
                }
            }
        }

        return e.ToArray();
    }

    /// <summary>
    /// Returns the font colors from the filter data, with the flag set when the last entry is an
    /// automatic color. Returns null when there are no colors or the c rule is not met.
    /// </summary>
    public static GrapeCity.Spreadsheet.Color[] GetFontColors(GrapeCity.Spreadsheet.FilterData a, out bool b, bool c)
    {
        b = false;
        GrapeCity.Spreadsheet.Color[] d = a.FontColors;

        if (d != null)
        {
            int e = d.Length;

            // Same length rule as GetFontColorFills: more than one color, or exactly one when c is
            // true.
            if (e > 1 || (e == 1 && c))
            {
                // Only the final entry is tested for an automatic color. The clone starts at 0
                // with a count of e - 1, so that final entry is left out; a single automatic color
                // with c true gives an empty array and a true flag.
                if (d[e - 1].IsAutoColor())
                {
                    b = true;
                    GrapeCity.Spreadsheet.Color[] f = GrapeCity.Spreadsheet.Win.ArrayHelperUtils.Clone(d, 0, e - 1);

                    return f;
                }

                b = false;

                // Returns the filter data's own array rather than a copy, so changing the result
                // changes the shared array too.
                return d;
            }
        }

        // Null here differs from GetFontColorFills, which gives an empty array in the same case.
        return null;
    }

    /// <summary>
    /// Returns the fills from the filter data, with the flag set when the last entry is the no-fill
    /// entry. Otherwise it mirrors GetFontColors step for step.
    /// </summary>
    public static GrapeCity.Spreadsheet.Fill[] GetFills(GrapeCity.Spreadsheet.FilterData a, out bool b, bool c)
    {
        GrapeCity.Spreadsheet.Fill[] d = a.Fills;
        b = false;

        if (d != null)
        {
            int g = d.Length;
            int e = g;

            // g and e hold the same length, so the test reads as: more than one fill, or exactly
            // one when c is true.
            if (g > 1 || (e == 1 && c))
            {
                // A trailing no-fill entry is cut off by cloning the first e - 1 fills; [red,
                // blue, none] gives [red, blue] and a true flag.
                if (d[e - 1].IsNoFill())
                {
                    b = true;
                    GrapeCity.Spreadsheet.Fill[] f = GrapeCity.Spreadsheet.Win.ArrayHelperUtils.Clone(d, 0, e - 1);

                    return f;
                }

                b = false;

                return d;
            }
        }

        // Null is returned when there are no fills or the c rule is not met.
        return null;
    }
}
