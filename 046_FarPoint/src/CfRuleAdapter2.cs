using System;
using FarPoint.Win.Spread;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;

/// <summary>
/// The worksheet's icon-set rule standing for an icon-set rule of the grid. Unlike the worksheet
/// rule, the number of icons (and thresholds) may differ from the set's: a custom set of the grid
/// can have any number, and can be changed item by item.
/// </summary>
/// <remarks>
/// The icons and the number of thresholds in use are kept here; the worksheet rule's own icons are
/// those of its set. Reversing through the worksheet rule (IconSetCfRule.Reverse) is followed here
/// the next time the icons are read.
/// </remarks>
internal sealed class CfRuleAdapter2 : IconSetCfRule, IRuleProvider
{
    private IconSetConditionalFormattingRule rule;
    private CfIcon[] icons;
    private int valueLength;
    // Whether the icons kept here are in reversed order (follows the worksheet rule's flag).
    private bool iconsReversed;

    /// <summary>A rule of a set, standing for no grid rule yet.</summary>
    internal CfRuleAdapter2(IconSetType iconSet)
        : base(iconSet)
    {
        ResetIcons(iconSet);
    }

    /// <summary>
    /// The worksheet rule of a grid rule: its icon set, thresholds and icons (the grid lists them
    /// from the highest, the worksheet from the lowest), reversal and show-icon-only setting.
    /// </summary>
    public CfRuleAdapter2(IconSetConditionalFormattingRule rule)
        : base(IconSetType.ThreeArrows)
    {
        this.rule = rule;
        ConditionalFormattingIconRuleSet ruleSet = rule.IconRuleSet;
        ConditionalFormattingIconSetStyle style = ruleSet.IconSetStyle;
        int count = ruleSet.Count;
        base.IconSet = CfValueConverter.ToIconSetType(style, count);
        ResetIcons(base.IconSet);
        NotifyChangeIconsCount(count);
        bool custom = style == ConditionalFormattingIconSetStyle.Custom;
        for (int i = 0; i < count; i++)
        {
            ConditionalFormattingIconValue item = ruleSet[i];
            SetValue(count - 1 - i, CfValueConverter.ToValue(item, null, 0, 0));
            if (custom)
                icons[count - 1 - i] = item.IconSetIndex.ToCfIcon();
        }
        if (!custom && rule.Reversed)
            Reverse();
        ShowIconOnly = rule.ShowConditionalFormatOnly;
    }

    /// <summary>Gets the grid rule the rule stands for (made for a rule built without one).</summary>
    public IConditionalFormattingRule Rule
    {
        get
        {
            if (rule == null)
                rule = new IconSetConditionalFormattingRule(false, CfValueConverter.ToIconSetStyle(base.IconSet));
            return rule;
        }
    }

    /// <summary>Gets or sets the set; setting it puts the set's icons and even thresholds in place.</summary>
    public new IconSetType IconSet
    {
        get { return base.IconSet; }
        set
        {
            base.IconSet = value;
            ResetIcons(value);
        }
    }

    /// <summary>Gets whether the icons are in reversed order.</summary>
    internal bool IsReversedInternal
    {
        get { return ReverseOrder; }
    }

    /// <summary>Gets the number of thresholds (and icons) in use.</summary>
    internal int ValueLength
    {
        get { return valueLength; }
    }

    private void ResetIcons(IconSetType iconSet)
    {
        int n = CfIcon.GetIconCount(iconSet);
        icons = new CfIcon[n];
        for (int i = 0; i < n; i++)
            icons[i] = new CfIcon(iconSet, i);
        valueLength = n;
        iconsReversed = ReverseOrder;
        if (iconsReversed)
            Array.Reverse(icons);
    }

    /// <summary>Puts the icons kept here in the order the worksheet rule's reversal flag says.</summary>
    private void FollowReversal()
    {
        if (iconsReversed != ReverseOrder)
        {
            Array.Reverse(icons, 0, Math.Min(valueLength, icons.Length));
            iconsReversed = ReverseOrder;
        }
    }

    /// <summary>Gets the icon at an index (no icon past the number in use).</summary>
    public new CfIcon GetIcon(int index)
    {
        FollowReversal();
        return index >= 0 && index < valueLength ? icons[index] : CfIcon.NoIcon;
    }

    /// <summary>Sets the icon at an index (the number in use grows to hold it).</summary>
    public new void SetIcon(int index, CfIcon icon)
    {
        if (index < 0)
            return;
        FollowReversal();
        if (index >= valueLength)
            NotifyChangeIconsCount(index + 1);
        icons[index] = icon;
    }

    /// <summary>The icons in use, in order.</summary>
    internal CfIcon[] GetIcons()
    {
        FollowReversal();
        CfIcon[] result = new CfIcon[valueLength];
        Array.Copy(icons, result, valueLength);
        return result;
    }

    /// <summary>Puts icons in place; their number becomes the number in use.</summary>
    internal void SetIcons(CfIcon[] newIcons)
    {
        FollowReversal();
        int n = newIcons == null ? 0 : newIcons.Length;
        NotifyChangeIconsCount(n);
        for (int i = 0; i < n; i++)
            icons[i] = newIcons[i];
    }

    /// <summary>The thresholds in use, in order.</summary>
    internal CfValue[] GetValues()
    {
        CfValue[] values = new CfValue[valueLength];
        for (int i = 0; i < valueLength; i++)
            values[i] = GetValue(i);
        return values;
    }

    /// <summary>Puts thresholds in place; their number becomes the number in use.</summary>
    internal void SetValues(CfValue[] values)
    {
        int failed;
        SetValues(values, out failed);
    }

    /// <summary>
    /// Puts thresholds in place (their number becomes the number in use); failedIndex is the
    /// first the rule refused, -1 when it took them all.
    /// </summary>
    internal void SetValues(CfValue[] values, out int failedIndex)
    {
        failedIndex = -1;
        int n = values == null ? 0 : values.Length;
        NotifyChangeIconsCount(n);
        for (int i = 0; i < n; i++)
            if (!SetValue(i, values[i]) && failedIndex == -1)
                failedIndex = i;
    }

    /// <summary>
    /// Sets the number of icons and thresholds in use; new places get no icon and an undefined
    /// threshold.
    /// </summary>
    internal void NotifyChangeIconsCount(int count)
    {
        if (count < 0)
            count = 0;
        FollowReversal();
        if (count > icons.Length)
        {
            CfIcon[] grown = new CfIcon[count];
            Array.Copy(icons, grown, icons.Length);
            for (int i = icons.Length; i < count; i++)
                grown[i] = CfIcon.NoIcon;
            icons = grown;
        }
        for (int i = valueLength; i < count; i++)
        {
            icons[i] = CfIcon.NoIcon;
            SetValue(i, CfValue.Undefined);
        }
        valueLength = count;
    }

    /// <summary>
    /// Shows the icon of the highest threshold a cell's number passes (the icons and number of
    /// thresholds in use here).
    /// </summary>
    internal override bool Execute(Worksheet sheet, int row, int column, ref CfExecutedResult result)
    {
        FollowReversal();
        if (valueLength == 0 || !(CellValue.Normalize(sheet.GetValue(row, column)) is double))
            return false;
        double d = (double)CellValue.Normalize(sheet.GetValue(row, column));
        double[] numbers = RangeNumbers(sheet);
        if (numbers.Length == 0)
            return false;
        int pick = 0;
        for (int i = 1; i < valueLength; i++)
        {
            CfValue threshold = GetValue(i);
            double value = threshold.Resolve(sheet, row, column, numbers[0], numbers[numbers.Length - 1], numbers);
            if (threshold.GreaterThanOrEquals ? d >= value : d > value)
                pick = i;
        }
        result.Icon = icons[pick];
        result.IconSetRule = this;
        return true;
    }

    public override CfRule Clone()
    {
        CfRuleAdapter2 copy = (CfRuleAdapter2)base.Clone();
        copy.icons = (CfIcon[])icons.Clone();
        return copy;
    }
}
