/*
 * Presents the icon thresholds of an icon-set conditional format as a list that works in two
 * modes. Until a worksheet-attached rule is present, items live in the inherited local list and
 * the chosen style is kept in a field. Once the rule is attached, every read and write is
 * translated onto the rule's icon and value arrays, which store entries in the opposite order to
 * list indexes. Choosing a preset style rebuilds the items with equal percent steps, while
 * structural edits switch the style to Custom. A flag suppresses change notifications during bulk
 * rebuilds, so that those rebuilds neither mark the style as Custom nor notify listeners item by
 * item.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;

namespace FarPoint.Win.Spread
{
    [DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.ConditionalFormattingIconRuleSetCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0,Culture=neutral, PublicKeyToken=327c3516b1b18457",
        "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public class ConditionalFormattingIconRuleSet : ListBase<ConditionalFormattingIconValue>
    {
        // variables

        [NonSerialized]
        bool _disableEvents = false;

        /// <summary>
        /// Worksheet-side rule; when it is non-null and attached, its arrays replace the base list
        /// as the store of items.
        /// </summary>
        IconSetConditionalFormattingRule _rule;
        /// <summary>
        /// Read only in local mode; attached mode reads the style from the rule's IconSet instead.
        /// </summary>
        ConditionalFormattingIconSetStyle _iconStyle = ConditionalFormattingIconSetStyle.Custom;

        // methods

        protected override void OnListChanged(ListChangedEventArgs e)
        {
            // Set during rebuilds and clears, so the many Clear and Add notifications neither
            // reset the style nor reach listeners one by one.
            if (_disableEvents)
            {
                return;
            }

            // Adding, removing, moving or resetting items means the list no longer matches a
            // preset, so the style falls back to Custom. ItemChanged is left alone because the
            // indexer setter decides that case itself.
            switch (e.ListChangedType)
            {
                case ListChangedType.Reset:
                case ListChangedType.ItemAdded:
                case ListChangedType.ItemDeleted:
                case ListChangedType.ItemMoved:
                    _iconStyle = ConditionalFormattingIconSetStyle.Custom;
                    break;

                default:
                    break;
            }

            base.OnListChanged(e);
        }

        public override ConditionalFormattingIconValue this[int index]
        {
            get
            {
                // if bound to workbook
                if (IsConditionalFormattingRuleAttachedToWorkbook)
                {
                    // Bounds come from the rule's count, because the base list stays empty in this
                    // mode.
                    if (index >= CountCore() || index < 0)
                    { throw new ArgumentOutOfRangeException(); }

                    // Rule arrays run last-to-first: with ValueLength 3, list index 0 reads slot 2
                    // and index 2 reads slot 0. The icon follows the same reversal unless
                    // IsReversedInternal is set, in which case it is read at the list index
                    // itself.
                    CfRuleAdapter2 iconRule = _rule.worksheetRule as CfRuleAdapter2;
                    var iconSet = new ConditionalFormattingIconSetIndex(
                        iconRule.GetIcon(iconRule.IsReversedInternal ? index : iconRule.ValueLength - index - 1));

                    CfValue cfValue = iconRule.GetValue(iconRule.ValueLength - index - 1);
                    var iconvalue = CfValueConverter.ToConditionalFormattingValue(cfValue, iconRule.GetWorksheet(), 0, 0);
                    // A new item is built on every read, so editing the returned object does not
                    // change the rule; assign through the setter instead.
                    ConditionalFormattingIconValue c = new ConditionalFormattingIconValue(
                        iconvalue.Value, iconvalue.Type, cfValue.GreaterThanOrEquals, iconSet, false);
                    return c;
                }
                else
                {
                    return base[index];
                }
            }
            set
            {
                if (value == null)
                { throw new ArgumentNullException(); }

                // Reads through this indexer, so in attached mode the comparison is against the
                // item rebuilt from the rule.
                ConditionalFormattingIconValue oldValue = this[index];
                if (oldValue != value)
                {
                    if (IsConditionalFormattingRuleAttachedToWorkbook)
                    {
                        CfRuleAdapter2 iconRule = _rule.worksheetRule as CfRuleAdapter2;

                        if ((oldValue.IconSetIndex != value.IconSetIndex) || value.IconSetIndex.IconSetStyle == ConditionalFormattingIconSetStyle.Custom)
                        {
                            // IconSet.ToSC()内でCustomは扱わないので、条件付、custom以外の場合は、スタイルが変わっていないとき何もしていません。
                            iconRule.SetIcon(iconRule.ValueLength - index - 1, value.IconSetIndex.ToCfIcon());
                        }

                        CfValue cfValue;
                        var iconRule_Worksheet = iconRule.GetWorksheet();
                        // Uses the same reversed slot as the getter. When SetValue returns false,
                        // the converted value kept in cfValue is passed with the rule to
                        // ValidateCfValue.
                        if (!iconRule.SetValue(iconRule.ValueLength - index - 1, cfValue = CfValueConverter.ToValue(value, iconRule.GetWorksheet(), 0, 0)))
                        {
                            ConditionalFormattingUtils.ValidateCfValue(iconRule_Worksheet, cfValue, iconRule);
                        }

                        // Raised by hand because writing to the rule arrays produces no list
                        // notification of its own.
                        OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index, 1));
                    }
                    else
                    {
                        // Suppresses any notification from the base assignment, so that
                        // ItemChanged is raised only once, afterwards.
                        _disableEvents = true;

                        // A different icon, or a Custom icon, means the list no longer matches a
                        // preset, so the stored style becomes Custom. Changing only the threshold
                        // keeps the preset.
                        if (base[index].IconSetIndex != value.IconSetIndex || value.IconSetIndex.IconSetStyle == ConditionalFormattingIconSetStyle.Custom)
                        {
                            _iconStyle = ConditionalFormattingIconSetStyle.Custom;
                        }

                        base[index] = value;

                        _disableEvents = false;

                        OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index, 1));
                    }
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetItem(int index, ConditionalFormattingIconValue iconValue)
        {
            // Same as assigning through the indexer, including its null check and its handling of
            // both modes.
            this[index] = iconValue;
        }

        internal ConditionalFormattingIconRuleSet(ConditionalFormattingIconSetStyle style)
        {
            _iconStyle = ConditionalFormattingIconSetStyle.Custom;
            // Fills in the preset's default items; passing Custom leaves the list empty.
            ApplyIconSetStyle(style);
        }

        internal void AttachRule(IconSetConditionalFormattingRule excelRule)
        {
            // The flag is saved and restored rather than cleared, so a caller that is already
            // suppressing events keeps that state. Clear runs while any previous _rule is still in
            // place, so it empties whichever store was active before the new rule takes over.
            bool initRule = _disableEvents;
            _disableEvents = true;
            Clear();

            _rule = excelRule;

            _disableEvents = initRule;
        }

        /// <summary>
        /// A rule that is assigned but not yet attached to a worksheet still leaves the list in
        /// local mode.
        /// </summary>
        bool IsConditionalFormattingRuleAttachedToWorkbook { get { return _rule != null && _rule.HasAttackedToWorksheet; } }

        #region ListBase

        internal override void AppendItem(ConditionalFormattingIconValue item)
        {
            if (IsConditionalFormattingRuleAttachedToWorkbook)
            {
                // The new item goes into rule slot 0, which is the last list position under the
                // reversed mapping. With two existing entries, the arrays become [new, old0, old1]
                // and ItemAdded reports list index 2.
                int count = CountCore();
                CfRuleAdapter2 iconRule = _rule.worksheetRule as CfRuleAdapter2;

                CfValue[] values = new CfValue[count + 1];
                CfIcon[] icons = new CfIcon[count + 1];
                CfValue[] sourceValues = iconRule.GetValues();
                CfIcon[] sourceIcons = iconRule.GetIcons();
                CfValue cfValue = CfValueConverter.ToValue(item, iconRule.GetWorksheet(), 0, 0);

                try
                {
                    values[0] = cfValue;
                    System.Array.Copy(sourceValues, 0, values, 1, count);
                    icons[0] = item.IconSetIndex.ToCfIcon();
                    System.Array.Copy(sourceIcons, 0, icons, 1, count);

                    iconRule.SetIcon(0, CfIcon.NoIcon);
                    iconRule.SetValue(0, CfValue.Undefined);
                    iconRule.SetValues(values);
                    iconRule.SetIcons(icons);

                    OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, count, 1));
                }
                catch
                {
                    // On any failure, the original arrays are put back and the converted value is
                    // handed to ValidateCfValue; the caught exception is not rethrown here.
                    iconRule.SetValues(sourceValues);
                    iconRule.SetIcons(sourceIcons);
                    ConditionalFormattingUtils.ValidateCfValue(iconRule.GetWorksheet(), cfValue, iconRule);
                }
            }
            else
            {
                base.AppendItem(item);
            }
        }

        internal override int CountCore()
        {
            if (IsConditionalFormattingRuleAttachedToWorkbook)
            {
                // In attached mode the count is the rule's ValueLength, and the local list's count
                // is ignored.
                return (_rule.worksheetRule as CfRuleAdapter2).ValueLength;
            }
            else
            {
                return base.CountCore();
            }
        }

        internal override void ClearItems()
        {
            if (IsConditionalFormattingRuleAttachedToWorkbook)
            {
                // Each slot is emptied to NoIcon and Undefined, and one ItemDeleted covering all
                // indexes is raised. NotifyChangeIconsCount(0) is then called even when the rule
                // was already empty.
                CfRuleAdapter2 iconRule = _rule.worksheetRule as CfRuleAdapter2;
                int count = CountCore();
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        iconRule.SetIcon(i, CfIcon.NoIcon);
                        iconRule.SetValue(i, CfValue.Undefined);
                    }
                    OnListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, 0, count));
                }

                iconRule.NotifyChangeIconsCount(0);
            }
            else
            {
                base.ClearItems();
            }
        }

        internal override void InsertItem(int index, ConditionalFormattingIconValue item)
        {
            // Wraps the single item so that one-item and many-item inserts share the same reversal
            // and rollback path.
            List<ConditionalFormattingIconValue> list = new List<ConditionalFormattingIconValue>();
            list.Add(item);
            InsertRangeCore(index, list);
        }

        internal override void InsertRangeCore(int index, IEnumerable<ConditionalFormattingIconValue> list)
        {
            int oldCount = CountCore();
            if (list == null)
            { throw new ArgumentNullException(); }
            // An index equal to the count is allowed and means append.
            if (index > oldCount || index < 0)
            { throw new ArgumentOutOfRangeException(); }

            if (IsConditionalFormattingRuleAttachedToWorkbook)
            {
                CfRuleAdapter2 iconRule = _rule.worksheetRule as CfRuleAdapter2;

                var valuesTmp = new List<CfValue>();
                var iconsTmp = new List<CfIcon>();
                foreach (ConditionalFormattingIconValue item in list)
                {
                    // Every item is converted before the rule is touched, so a conversion
                    // exception leaves the rule unchanged.
                    valuesTmp.Add(CfValueConverter.ToValue(item, iconRule.GetWorksheet(), 0, 0));
                    iconsTmp.Add(item.IconSetIndex.ToCfIcon());
                }

                var addValues = valuesTmp.ToArray();
                var addIcons = iconsTmp.ToArray();

                int addCount = addValues.Length;
                if (addCount > 0)
                {
                    // The rule's arrays are flipped into list order, the new items are spliced in
                    // at index, and the result is flipped back. With rule [w0,w1,w2] and item X at
                    // list index 1, list order [w2,w1,w0] becomes [w2,X,w1,w0], which is stored as
                    // [w0,w1,X,w2].
                    CfValue[] sourceValues = new CfValue[oldCount];
                    iconRule.GetValues().CopyTo(sourceValues, 0);
                    System.Array.Reverse(sourceValues);

                    CfValue[] values = new CfValue[oldCount + addCount];
                    // The tail only moves when inserting before the end; at index 0 the following
                    // Copy copies nothing.
                    if (index < oldCount)
                    {
                        System.Array.Copy(sourceValues, index, values, index + addCount, oldCount - index);
                    }
                    System.Array.Copy(sourceValues, 0, values, 0, index);
                    addValues.CopyTo(values, index);

                    // reverce
                    System.Array.Reverse(values);

                    // Icons go through the identical reversal and splice, so each icon stays
                    // paired with its threshold.
                    CfIcon[] icons = new CfIcon[oldCount + addCount];
                    CfIcon[] sourceIcons = new CfIcon[oldCount];
                    iconRule.GetIcons().CopyTo(sourceIcons, 0);
                    System.Array.Reverse(sourceIcons);
                    if (index < oldCount)
                    {
                        System.Array.Copy(sourceIcons, index, icons, index + addCount, oldCount - index);
                    }
                    System.Array.Copy(sourceIcons, 0, icons, 0, index);
                    addIcons.CopyTo(icons, index);
                    System.Array.Reverse(icons);

                    // Stays -1 unless SetValues reports which entry of the rule-ordered values
                    // array it rejected.
                    int addFailuredIndex = -1;
                    try
                    {
                        iconRule.SetIcon(0, CfIcon.NoIcon);
                        iconRule.SetValue(0, CfValue.Undefined);
                        iconRule.SetValues(values, out addFailuredIndex);
                        iconRule.SetIcons(icons);

                        OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index, addCount));
                    }
                    catch
                    {
                        // Both saved copies are flipped back to rule order to restore the rule. A
                        // rejected value goes to ValidateCfValue, and any other failure is
                        // rethrown.
                        System.Array.Reverse(sourceIcons);
                        iconRule.SetIcons(sourceIcons);

                        System.Array.Reverse(sourceValues);
                        iconRule.SetValues(sourceValues);
                        if (addFailuredIndex != -1)
                        {
                            ConditionalFormattingUtils.ValidateCfValue(iconRule.GetWorksheet(), values[addFailuredIndex], iconRule);
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
            }
            else
            {
                base.InsertRangeCore(index, list);
            }
        }

        internal override bool RemoveItem(ConditionalFormattingIconValue item)
        {
            // Goes to the base implementation in both modes.
            return base.RemoveItem(item);
        }

        internal override int IndexOfItem(ConditionalFormattingIconValue item)
        {
            if (IsConditionalFormattingRuleAttachedToWorkbook)
            {
                // Finds the first rule slot whose icon equals the item's icon, then requires that
                // slot's value to match as well. A hit at slot s is returned as list index
                // CountCore()-s-1, so slot 0 of 3 is index 2.
                CfRuleAdapter2 iconRule = _rule.worksheetRule as CfRuleAdapter2;
                CfIcon[] icons = iconRule.GetIcons();
                CfValue[] values = iconRule.GetValues();
                int index = -1;

                CfIcon icon = item.IconSetIndex.ToCfIcon();


                for (int i = 0; i < icons.Length; i++)
                {
                    if (icon.Equals(icons[i]))
                    {
                        index = i;
                        break;
                    }
                }

                if (index != -1)
                {
                    if(CfValueConverter.ToValue(item, iconRule.GetWorksheet(), 0, 0).Equals(values[index]))
                    {
                        return CountCore() - index - 1;
                    }
                }

                return - 1;
            }
            else
            {
                return base.IndexOfItem(item);
            }
        }

        internal override void RemoveItemAt(int index)
        {
            if (IsConditionalFormattingRuleAttachedToWorkbook)
            {
                int count = CountCore();
                if (index >= count || index < 0)
                { throw new ArgumentOutOfRangeException(); }

                CfRuleAdapter2 iconRule = _rule.worksheetRule as CfRuleAdapter2;

                // Uses the same flip-splice-flip as insertion: with rule [w0,w1,w2], removing list
                // index 0 drops w2 and stores [w0,w1]. Icons are written before values, each as a
                // whole new array.
                var sourceIcons = iconRule.GetIcons();
                var sourceValues = iconRule.GetValues();

                int newCount = count - 1;

                // icon
                {
                    CfIcon[] icons = new CfIcon[newCount];
                    System.Array.Reverse(sourceIcons);
                    System.Array.Copy(sourceIcons, 0, icons, 0, index);
                    // Removing the last list index leaves no tail to shift.
                    if (index < newCount)
                    {
                        System.Array.Copy(sourceIcons, index + 1, icons, index, newCount - index);
                    }
                    System.Array.Reverse(icons);
                    iconRule.SetIcons(icons);
                }
                {
                    // value
                    CfValue[] values = new CfValue[newCount];
                    System.Array.Reverse(sourceValues);
                    System.Array.Copy(sourceValues, 0, values, 0, index);
                    if (index < newCount)
                    {
                        System.Array.Copy(sourceValues, index + 1, values, index, newCount - index);
                    }
                    System.Array.Reverse(values);
                    iconRule.SetValues(values);
                }

                OnListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index, 1));
            }
            else
            {
                base.RemoveItemAt(index);
            }
        }

        internal override bool ContainsItem(ConditionalFormattingIconValue item)
        {
            if (IsConditionalFormattingRuleAttachedToWorkbook)
            {
                // A null item is compared as NoIcon with an Undefined value. Every slot with a
                // matching icon is checked, and true is returned at the first one whose value also
                // matches.
                CfRuleAdapter2 iconRule = _rule.worksheetRule as CfRuleAdapter2;
                int index = -1;

                CfIcon[] icons = iconRule.GetIcons();
                CfValue[] values = iconRule.GetValues();

                CfIcon icon = item == null ? CfIcon.NoIcon : item.IconSetIndex.ToCfIcon();
                CfValue value = item == null ? CfValue.Undefined : CfValueConverter.ToValue(item, iconRule.GetWorksheet(), 0, 0);

                for (int i = 0; i < icons.Length; i++)
                {
                    if (icons[i].Equals(icon))
                    {
                        index = i;

                        if (values[index].Equals(value))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            else
            {
                return base.ContainsItem(item);
            }
        }

        internal override void SetCapacity(int capacity)
        {
            // While attached, capacity requests are ignored and GetCapacity reports the current
            // count.
            if (!IsConditionalFormattingRuleAttachedToWorkbook)
            {
                base.SetCapacity(capacity);
            }
        }

        internal override int GetCapacity()
        {
            if (IsConditionalFormattingRuleAttachedToWorkbook)
            {
                return CountCore();
            }
            else
            {
                return base.GetCapacity();
            }
        }

        internal override IEnumerator<ConditionalFormattingIconValue> GetEnumeratorCore()
        {
            if (IsConditionalFormattingRuleAttachedToWorkbook)
            {
                // Enumerates a snapshot built from the rule, so rule changes made later are not
                // seen by an enumerator already running.
                var array = InternalToArray();
                return new List<ConditionalFormattingIconValue>(array).GetEnumerator();
            }
            else
            {
                return base.GetEnumeratorCore();
            }
        }

        /// <summary>
        /// Builds items in list order by reversing the arrays returned for icons and values.
        /// Returns null when not attached, so callers check the mode first.
        /// </summary>
        ConditionalFormattingIconValue[] InternalToArray()
        {
            if (IsConditionalFormattingRuleAttachedToWorkbook)
            {
                CfRuleAdapter2 iconRule = _rule.worksheetRule as CfRuleAdapter2;
                var icons = iconRule.GetIcons();
                var values = iconRule.GetValues();
                System.Array.Reverse(icons);
                System.Array.Reverse(values);
                ConditionalFormattingIconValue[] array = new ConditionalFormattingIconValue[icons.Length];
                for (int i = 0; i < icons.Length; i++)
                {
                    var iconvalue = CfValueConverter.ToConditionalFormattingValue(values[i], iconRule.GetWorksheet(), 0, 0);
                    array[i] = new ConditionalFormattingIconValue(
                        iconvalue.Value, iconvalue.Type,
                        values[i].GreaterThanOrEquals, new ConditionalFormattingIconSetIndex(icons[i]));
                }

                return array;
            }

            return null;
        }

        internal override int BinarySearchCore(int index, int count, ConditionalFormattingIconValue item, IComparer<ConditionalFormattingIconValue> comparer)
        {
            if (IsConditionalFormattingRuleAttachedToWorkbook)
            {
                // Range checks match Array.BinarySearch over index..index+count-1. The snapshot
                // must be sorted by comparer for the result to be meaningful, and a miss returns
                // the bitwise complement of the insertion point.
                if (index < 0)
                { throw new ArgumentOutOfRangeException(); }

                if (count < 0)
                { throw new ArgumentOutOfRangeException(); }

                if (CountCore() - index < count)
                { throw new ArgumentException(); }

                var array = InternalToArray();
                return System.Array.BinarySearch(array, index, count, item, comparer);
            }
            else
            {
                return base.BinarySearchCore(index, count, item, comparer);
            }
        }

        #endregion

        internal ConditionalFormattingIconRuleSet(ConditionalFormattingIconRuleSet basedCopy)
        {
            _iconStyle = ConditionalFormattingIconSetStyle.Custom;

            // A Custom source is copied item by item. For a preset, the preset is applied first to
            // produce the right count and icons, and each item is then overwritten with a copy
            // through the indexer setter, whose rules decide whether the style stays the preset.
            if (basedCopy.IconSetStyle == ConditionalFormattingIconSetStyle.Custom)
            {
                for (int i = 0, count = basedCopy.Count; i < count; i++)
                {
                    Add(basedCopy[i].CreateCopy());
                }
            }
            else
            {
                ApplyIconSetStyle(basedCopy.IconSetStyle);

                // The bound is this list's count, which comes from the preset just applied.
                for (int i = 0; i < Count; i++)
                {
                    this[i] = basedCopy[i].CreateCopy();
                }
            }
        }

        /// <summary>
        /// アイコン セット スタイルを設定または取得します。
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ConditionalFormattingIconSetStyle IconSetStyle
        {
            get
            {
                if (IsConditionalFormattingRuleAttachedToWorkbook)
                {
                    return CfValueConverter.ToIconSetStyle(((CfRuleAdapter2)_rule.worksheetRule).IconSet);
                }
                else
                {
                    return _iconStyle;
                }
            }
            set
            {
                // Assigning the current style does nothing, so existing thresholds are not
                // rebuilt.
                if (IconSetStyle != value)
                {
                    ApplyIconSetStyle(value);
                }
            }
        }

        internal void SetIconSetStyleInternal(ConditionalFormattingIconSetStyle style)
        {
            // Stores only the style and does not rebuild items; in attached mode it writes the
            // rule's IconSet.
            if (IsConditionalFormattingRuleAttachedToWorkbook)
            {
                ((CfRuleAdapter2)_rule.worksheetRule).IconSet = CfValueConverter.ToIconSetType(style, 0);
            }
            else
            {
                _iconStyle = style;
            }
        }

        void ApplyIconSetStyle(ConditionalFormattingIconSetStyle style)
        {
            bool initRule = _disableEvents;
            _disableEvents = true;

            if (style != ConditionalFormattingIconSetStyle.Custom)
            {
                int count = IconSetCache.GetIconCount(style);

                Clear();

                if (count > 0)
                {
                    // For a preset with n icons, item j gets threshold round(100*(n-1-j)/n)
                    // percent, rounding midpoints away from zero, with icon n-1-j. For n=3 this
                    // gives 67, 33 and 0 with icons 2, 1 and 0; for n=4 it gives 75, 50, 25 and 0.
                    for (int i = count - 1, j = 0; j <= i; j++)
                    {
                        Add(new ConditionalFormattingIconValue(((int)System.Math.Round(100.0 * (i - j) / count, MidpointRounding.AwayFromZero))
                            , ConditionalFormattingValueType.Percent, true,
                            new ConditionalFormattingIconSetIndex(style, i - j)));
                    }
                }
            }
            else
            {
                Clear();
            }

            SetIconSetStyleInternal(style);

            _disableEvents = initRule;

            // Calls base.OnListChanged directly, because this class's override would turn a Reset
            // into Custom and undo the style just set. Listeners get one Reset for the whole
            // rebuild.
            base.OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, 0, this.Count));
        }
    }
}
