/*
 * Keeps the threshold-and-icon entries of an icon-set conditional format as a list that works in
 * two modes. Until the rule reports that it is attached to a worksheet, entries live in the base
 * list storage and the preset style is kept in _iconSetStyle. After that, every read and write
 * goes through the rule's IconSetCfRuleBridge arrays, and the style comes from the rule. The
 * bridge stores entries in the opposite order to the list, so list index i maps to rule slot
 * ValueLength - i - 1, and the insert and remove paths reverse whole arrays, splice, and reverse
 * back. Structural changes mark the style Custom, but Initialize and AttachRule raise
 * _ignoreListChanged so their own rebuilds keep the chosen style.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents a set of conditional formatting icon results.
	/// </summary>
	[DesignerSerializer(typeof(FarPoint.Win.Spread.Design.ConditionalFormattingIconRuleSetCodeDomSerializer), typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer))]
    public class ConditionalFormattingIconRuleSet : ListBase<ConditionalFormattingIconValue>
	{
		/// <summary>
		/// While true, OnListChanged neither resets the style nor forwards the event. Initialize
		/// and AttachRule save and restore the previous value, so a nested call keeps an outer
		/// suppression.
		/// </summary>
		[NonSerialized]
		private bool _ignoreListChanged = false;
		private IconSetConditionalFormattingRule _rule;
		/// <summary>
		/// Used only while no rule is attached. Custom means the entries were not generated for a
		/// preset.
		/// </summary>
		private ConditionalFormattingIconSetStyle _iconSetStyle = ConditionalFormattingIconSetStyle.Custom;

		/// <summary>
		/// A preset style gets its default entries through Initialize; Custom leaves the list
		/// empty.
		/// </summary>
		internal ConditionalFormattingIconRuleSet(ConditionalFormattingIconSetStyle style)
		{
			Initialize(style);
		}

		/// <summary>
		/// Sets the given <see cref="IconSetConditionalFormattingRule"/> as rule of this instance.
		/// </summary>
		/// <param name="rule">The <see cref="IconSetConditionalFormattingRule"/> object.</param>
		internal void AttachRule(IconSetConditionalFormattingRule rule)
		{
		    // Clear runs with notifications suppressed and before _rule is replaced, so it empties
		    // the current storage without marking the style Custom.
		    var ignoreListChanged = _ignoreListChanged;
			_ignoreListChanged = true;
			Clear();
			_rule = rule;
			_ignoreListChanged = ignoreListChanged;
		}

		/// <summary>
		/// Gets a value that indicates rule has been attached to a worksheet or not.
		/// </summary>
		bool IsRuleAttached
		{
			// Both conditions are needed; a rule that is set but not yet attached still leaves the
			// data in the base list.
			get { return _rule != null && _rule.HasAttackedToWorksheet; }
		}

		/// <summary>
		/// Called when the list changes.
		/// </summary>
		/// <param name="e">Event Argument ListChangedEventArgs</param>
		protected override void OnListChanged(ListChangedEventArgs e)
		{
			// During a rebuild the base event is skipped as well.
			if (_ignoreListChanged) return;
			switch (e.ListChangedType)
			{
				// Adding, removing, moving or resetting entries means they no longer match a
				// generated preset. ItemChanged is not listed here, because the indexer setter
				// decides the style itself.
				case ListChangedType.Reset:
				case ListChangedType.ItemAdded:
				case ListChangedType.ItemDeleted:
				case ListChangedType.ItemMoved:
					_iconSetStyle = ConditionalFormattingIconSetStyle.Custom;
					break;
			}
			base.OnListChanged(e);
		}

		/// <summary>
		/// Gets or Sets value at the specified index of the collection.
		/// </summary>
		/// <param name="index">index of the value</param>
		/// <returns>The value.</returns>
		public override ConditionalFormattingIconValue this[int index]
		{
			get
			{
				if (IsRuleAttached)
				{
					// Checked before mirroring, because an out-of-range index would land on
					// another slot instead of failing: with ValueLength 3, index 3 maps to slot -1
					// and index -1 maps to slot 3.
					if (index >= Count || index < 0)
						throw new ArgumentOutOfRangeException();

					var cfRule = _rule.CFRule as IconSetCfRuleBridge;

					// Values always come from the mirrored slot, but when IsReversedInternal is
					// set the icon is read from slot index itself. With ValueLength 3 and index 0,
					// the value comes from slot 2, and the icon comes from slot 0 if reversed,
					// else slot 2.
					var iconIndex = new ConditionalFormattingIconSetIndex(cfRule.GetIcon(cfRule.IsReversedInternal ? index : cfRule.ValueLength - index - 1));
				    var cfValue = cfRule.GetValue(cfRule.ValueLength - index - 1);
				    var value = ConditionalFormatBridge.ToConditionalFormattingValue(cfValue, 
						cfRule.GetWorksheet(), 0, 0);
					// A new object is built from the rule's data on each read rather than returned
					// from list storage.
					return new ConditionalFormattingIconValue(value.Value, value.Type, cfValue.GreaterThanOrEquals, iconIndex, false);
				}
				return base[index];
			}
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                ConditionalFormattingIconValue oldValue;
                // Reading this[index] first also applies the attached-mode range check. Nothing is
                // written or raised when old and new compare equal.
                if ((oldValue = this[index]) != value)
                {
                    if (IsRuleAttached)
                    {
                        var cfRule = _rule.CFRule as IconSetCfRuleBridge;
                        // The icon is rewritten only when its index changes or the new icon is
                        // Custom; the value is always written.
                        if (oldValue.IconSetIndex != value.IconSetIndex || value.IconSetIndex.IconSetStyle == ConditionalFormattingIconSetStyle.Custom)
                        {
                            cfRule.SetIcon(cfRule.ValueLength - index - 1, value.IconSetIndex.ToCfIcon());
                        }

                        var cfValue = ConditionalFormatBridge.ToCfValue(value, cfRule.GetWorksheet(), 0, 0);
                        
                        var worksheet = cfRule.GetWorksheet();
                        // A false result from SetValue passes the converted value to
                        // ValidateCfValue together with the worksheet and rule.
                        if (!cfRule.SetValue(cfRule.ValueLength - index - 1, cfValue))
                        {
                            ConditionalFormattingUtils.ValidateCfValue(worksheet, cfValue, cfRule);
                        }
                        // Raised through the override; ItemChanged is not among its cases, so the
                        // style is left unchanged.
                        OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index, 1));
                    }
                    else
                    {
                        // Suppression keeps any notification raised by the base assignment from
                        // being handled; one ItemChanged is raised after the flag is cleared.
                        _ignoreListChanged = true;
                        // A new icon, or a Custom icon, means the entries no longer match a
                        // preset. A new threshold with the same preset icon keeps the style.
                        if (base[index].IconSetIndex != value.IconSetIndex || value.IconSetIndex.IconSetStyle == ConditionalFormattingIconSetStyle.Custom)
                        {
                            _iconSetStyle = ConditionalFormattingIconSetStyle.Custom;
                        }
                        base[index] = value;
                        _ignoreListChanged = false;
                        OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index, 1));
                    }
                }
            }
		}

		/// <summary>
		/// Sets the given value at the specified index of the collection.
		/// </summary>
		/// <param name="index">index of the value</param>
		/// <param name="iconValue">The value.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetItem(int index, ConditionalFormattingIconValue iconValue)
		{
			this[index] = iconValue;
		}

		internal override void AddItem(ConditionalFormattingIconValue item)
		{
			if (IsRuleAttached)
			{
				// The new entry goes into rule slot 0 and existing slots move up by one. Because
				// slots are mirrored, this appends it at list index count, which is the index
				// reported in the event: with three entries, the new one becomes list index 3.
				var count = Count;
				var cfRule = _rule.CFRule as IconSetCfRuleBridge;
				var values = new GrapeCity.Spreadsheet.CfValue[count + 1];
				var icons = new GrapeCity.Spreadsheet.CfIcon[count + 1];

				var existValues = cfRule.GetValues();
				var existIcons = cfRule.GetIcons();

				var cfValue = ConditionalFormatBridge.ToCfValue(item, cfRule.GetWorksheet(), 0, 0);
				try
				{
					values[0] = cfValue;
					Array.Copy(existValues, 0, values, 1, count);
					icons[0] = item.IconSetIndex.ToCfIcon();
					Array.Copy(existIcons, 0, icons, 1, count);

					// Slot 0 is blanked to NoIcon and Undefined before both whole arrays are
					// replaced.
					cfRule.SetIcon(0, GrapeCity.Spreadsheet.CfIcon.NoIcon);
					cfRule.SetValue(0, GrapeCity.Spreadsheet.CfValue.Undefined);
					cfRule.SetValues(values);
					cfRule.SetIcons(icons);
					OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, count, 1));
				}
				catch
				{
					// On any failure the arrays read before the change are put back, then the new
					// value goes to ValidateCfValue.
					cfRule.SetValues(existValues);
					cfRule.SetIcons(existIcons);
					ConditionalFormattingUtils.ValidateCfValue(cfRule.GetWorksheet(), cfValue, cfRule);
				}
			}
			else
			{
				base.AddItem(item);
			}
		}

		internal override int GetCount()
		{
			// Count, the range checks and the slot mirroring all use this same ValueLength.
			if (IsRuleAttached)
				return (_rule.CFRule as IconSetCfRuleBridge).ValueLength;
			return base.GetCount();
		}

		internal override void ClearItems()
		{
			if (IsRuleAttached)
			{
				var cfRule = _rule.CFRule as IconSetCfRuleBridge;
				var count = Count;
				// Every slot is blanked and one ItemDeleted covers the whole range; with zero
				// entries no event is raised.
				if (count > 0)
				{
					for (int i = 0; i < count; i++)
					{
						cfRule.SetIcon(i, GrapeCity.Spreadsheet.CfIcon.NoIcon);
						cfRule.SetValue(i, GrapeCity.Spreadsheet.CfValue.Undefined);
					}
					OnListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, 0, count));
				}
				// Reports an icon count of zero even when the list was already empty.
				cfRule.NotifyChangeIconsCount(0);
			}
			else
			{
				base.ClearItems();
			}
		}

		internal override void InsertItem(int index, ConditionalFormattingIconValue item)
		{
			// A single insert uses the range path, so validation, mirroring and rollback stay in
			// one place.
			var items = new System.Collections.Generic.List<ConditionalFormattingIconValue>();
			items.Add(item);
			InsertRangeCore(index, items);
		}

		internal override void InsertRangeCore(int index, System.Collections.Generic.IEnumerable<ConditionalFormattingIconValue> collection)
		{
			// Count is read once; an index equal to it appends.
			var count = Count;
			if (collection == null)
				throw new ArgumentNullException();
			if (index > count || index < 0)
				throw new ArgumentOutOfRangeException();

			if (IsRuleAttached)
			{
				var cfRule = _rule.CFRule as IconSetCfRuleBridge;

				var ren = new System.Collections.Generic.List<GrapeCity.Spreadsheet.CfValue>();
				var cons = new System.Collections.Generic.List<GrapeCity.Spreadsheet.CfIcon>();
				// All items are converted before the rule is touched, so a conversion failure
				// leaves it unchanged.
				foreach (var item in collection)
				{
					ren.Add(ConditionalFormatBridge.ToCfValue(item, cfRule.GetWorksheet(), 0, 0));
					cons.Add(item.IconSetIndex.ToCfIcon());
				}
				var newValues = ren.ToArray();
				var newIcons = cons.ToArray();
				var length = newValues.Length;

				// An empty collection changes nothing and raises no event.
				if (length > 0)
				{
					// Existing values are reversed into list order, the new block is spliced in at
					// index, and the result is reversed back into rule order. With list [a,b,c],
					// index 1 and new [x,y], the list becomes [a,x,y,b,c] and the rule stores
					// [c,b,y,x,a].
					var values = new GrapeCity.Spreadsheet.CfValue[count];
					cfRule.GetValues().CopyTo(values, 0);
					Array.Reverse(values);
					var resultValues = new GrapeCity.Spreadsheet.CfValue[count + length];
					if (index < count)
						Array.Copy(values, index, resultValues, index + length, count - index);
					Array.Copy(values, 0, resultValues, 0, index);
					newValues.CopyTo(resultValues, index);
					Array.Reverse(resultValues);

					// Icons go through the same splice so each stays paired with its value.
					var resultIcons = new GrapeCity.Spreadsheet.CfIcon[count + length];
					var icons = new GrapeCity.Spreadsheet.CfIcon[count];
					cfRule.GetIcons().CopyTo(icons, 0);
					Array.Reverse(icons);
					if (index < count)
						Array.Copy(icons, index, resultIcons, index + length, count - index);
					Array.Copy(icons, 0, resultIcons, 0, index);
					newIcons.CopyTo(resultIcons, index);
					Array.Reverse(resultIcons);
					// SetValues reports in errorIndex the rule-order position of a value it
					// rejected; -1 means none was named.
					int errorIndex = -1;
					
					try
					{
						cfRule.SetIcon(0, GrapeCity.Spreadsheet.CfIcon.NoIcon);
						cfRule.SetValue(0, GrapeCity.Spreadsheet.CfValue.Undefined);
						cfRule.SetValues(resultValues, out errorIndex);
						cfRule.SetIcons(resultIcons);
						OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index, length));
					}
					catch
					{
						// Reversing again restores rule order before the old arrays are written
						// back.
						Array.Reverse(icons);
						cfRule.SetIcons(icons);
						Array.Reverse(values);
						cfRule.SetValues(values);
						// A named value goes to ValidateCfValue; any other failure is rethrown
						// after the rollback.
						if (errorIndex != -1)
						{
							ConditionalFormattingUtils.ValidateCfValue(cfRule.GetWorksheet(), resultValues[errorIndex], cfRule);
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
				base.InsertRangeCore(index, collection);
			}
		}

		internal override bool RemoveItem(ConditionalFormattingIconValue item)
		{
			return base.RemoveItem(item);
		}

		internal override int IndexOfItem(ConditionalFormattingIconValue item)
		{
			if (IsRuleAttached)
			{
				var cfRule = _rule.CFRule as IconSetCfRuleBridge;
				var icons = cfRule.GetIcons();
				var values = cfRule.GetValues();
				int index = -1;
				
				// Only the first slot whose icon equals the item's icon is examined. Its value
				// must also match, or -1 is returned without checking later slots.
				var icon = item.IconSetIndex.ToCfIcon();
				for (int i = 0; i < icons.Length; i++)
				{
					if (icon == icons[i])
					{
						index = i;
						break;
					}
				}

				if (index != -1)
				{
					var cfValue = ConditionalFormatBridge.ToCfValue(item, cfRule.GetWorksheet(), 0, 0);
					if (cfValue.Equals(values[index]))
					{
						// Mirrors the slot back to a list index: with ValueLength 4, slot 1 is
						// list index 2.
						return cfRule.ValueLength - index - 1;
					}
				}
				return -1;
			}
			return base.IndexOfItem(item);
		}

        internal override void RemoveItemAt(int index)
        {
            if (IsRuleAttached)
            {
                var count = Count;
                if (index >= count || index < 0)
                {
                    throw new ArgumentOutOfRangeException();
                }
                var cfRule = _rule.CFRule as IconSetCfRuleBridge;
                var icons = cfRule.GetIcons();
                var values = cfRule.GetValues();
                var length = count - 1;

                var resultIcons = new GrapeCity.Spreadsheet.CfIcon[length];
                // Both arrays are reversed into list order, copied around the removed position and
                // reversed back. With list [a,b,c,d] and index 1, the list becomes [a,c,d], stored
                // in the rule as [d,c,a].
                Array.Reverse(icons);
                Array.Copy(icons, 0, resultIcons, 0, index);
                if (index < length)
                {
                    Array.Copy(icons, index + 1, resultIcons, index, length - index);
                }
                Array.Reverse(resultIcons);

                // Icons are written before values; both new arrays are one shorter.
                cfRule.SetIcons(resultIcons);

                var resultValues = new GrapeCity.Spreadsheet.CfValue[length];
                Array.Reverse(values);
                Array.Copy(values, 0, resultValues, 0, index);
                if (index < length)
                {
                    Array.Copy(values, index + 1, resultValues, index, length - index);
                }
                Array.Reverse(resultValues);
                cfRule.SetValues(resultValues);
                OnListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index, 1));
            }
            else
            {
                base.RemoveItemAt(index);
            }
        }

        internal override bool ContainsItem(ConditionalFormattingIconValue item)
        {
            if (IsRuleAttached)
            {
                var cfRule = _rule.CFRule as IconSetCfRuleBridge;
                var index = -1;
                var icons = cfRule.GetIcons();
                var values = cfRule.GetValues();
                // A null item is looked up as an empty slot, NoIcon with Undefined.
                var icon = item == null ? GrapeCity.Spreadsheet.CfIcon.NoIcon : item.IconSetIndex.ToCfIcon();
                var value = item == null ? GrapeCity.Spreadsheet.CfValue.Undefined : ConditionalFormatBridge.ToCfValue(item, cfRule.GetWorksheet(), 0, 0);
                // Unlike IndexOfItem, every slot with a matching icon has its value compared.
                for (int i = 0; i < icons.Length; i++)
                {
                    if (icons[i] == icon)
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
            return base.ContainsItem(item);
        }

		internal override void SetCapacity(int count)
		{
			// Capacity is ignored while attached and reported as Count.
			if (!IsRuleAttached)
				base.SetCapacity(count);
		}

		internal override int GetCapacity()
		{
			if (IsRuleAttached)
			{
				return Count;
			}
			return base.GetCapacity();
		}

		internal override System.Collections.Generic.IEnumerator<ConditionalFormattingIconValue> GetEnumeratorCore()
		{
			if (IsRuleAttached)
			{
				// Enumerates a snapshot, so changes to the rule during enumeration are not seen.
				var item = this.GetAllItems();
				return new System.Collections.Generic.List<ConditionalFormattingIconValue>(item).GetEnumerator();
			}
			return base.GetEnumeratorCore();
		}

		private ConditionalFormattingIconValue[] GetAllItems()
		{
			if (IsRuleAttached)
			{
				var cfRule = _rule.CFRule as IconSetCfRuleBridge;
				var icons = cfRule.GetIcons();
				var values = cfRule.GetValues();
				// Both arrays are reversed into list order, so entry i pairs the value and icon
				// from rule slot ValueLength - i - 1.
				Array.Reverse(icons);
				Array.Reverse(values);

				var iconValues = new ConditionalFormattingIconValue[icons.Length];
				for (int i = 0; i < icons.Length; i++)
				{
					var value = ConditionalFormatBridge.ToConditionalFormattingValue(values[i], cfRule.GetWorksheet(), 0, 0);
					iconValues[i] = new ConditionalFormattingIconValue(value.Value, value.Type, values[i].GreaterThanOrEquals, new ConditionalFormattingIconSetIndex(icons[i]));
				}
				return iconValues;
			}
			// Null when detached; it is only called in attached mode.
			return null;
		}

		internal override int BinarySearchCore(int index, int count, ConditionalFormattingIconValue item, System.Collections.Generic.IComparer<ConditionalFormattingIconValue> comparer)
		{
			if (IsRuleAttached)
			{
				// Same argument checks as List<T>.BinarySearch. The search then runs on a
				// list-order snapshot, and a miss returns Array.BinarySearch's negative
				// complement.
				if (index < 0)
				{
					throw new ArgumentOutOfRangeException();
				}
				if (count < 0)
				{
					throw new ArgumentOutOfRangeException();
				}
				if (Count - index < count)
				{
					throw new ArgumentException();
				}
				var items = GetAllItems();
				return Array.BinarySearch(items, index, count, item, comparer);
			}
			return base.BinarySearchCore(index, count, item, comparer);
		}

		internal ConditionalFormattingIconRuleSet(ConditionalFormattingIconRuleSet ruleSet)
		{
			// A Custom source is copied entry by entry through Add. A preset source first has its
			// default entries generated, which sets the style, and then each entry is overwritten
			// by index with a copy of the source's entry.
			if (ruleSet.IconSetStyle == ConditionalFormattingIconSetStyle.Custom)
			{
				for (int i = 0; i < ruleSet.Count; i++)
				{
					this.Add(ruleSet[i].CreateCopy());
				}
			}
			else
			{
				Initialize(ruleSet.IconSetStyle);
				// The loop runs over the generated entries, so the source must have at least that
				// many.
				for (int i = 0; i < this.Count; i++)
				{
					this[i] = ruleSet[i].CreateCopy();
				}
			}
		}
		/// <summary>
		/// The icon set style of this conditional formatting rule.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ConditionalFormattingIconSetStyle IconSetStyle
		{
			get
			{
				if (IsRuleAttached)
				{
					// While attached, the style is converted from the rule's IconSet and the local
					// field is ignored.
					return ConditionalFormatBridge.ToIconSetStyle((_rule.CFRule as IconSetCfRuleBridge).IconSet);
				}
				return _iconSetStyle;
			}
			set
			{
				// Assigning the current style does nothing; any other value regenerates every
				// entry through Initialize, discarding custom thresholds.
				if (this.IconSetStyle != value)
				{
					Initialize(value);
				}
			}
		}

		internal void SetRuleIconSet(ConditionalFormattingIconSetStyle a)
		{
			// Stores only the style and leaves the entries unchanged.
			if (IsRuleAttached)
			{
				(_rule.CFRule as IconSetCfRuleBridge).IconSet = ConditionalFormatBridge.ToIconSetType(a, 0);
			}
			else
			{
				this._iconSetStyle = a;
			}
		}

		private void Initialize(ConditionalFormattingIconSetStyle iconSetStyle)
		{
			// The previous flag is saved so that a call from within another suppressed section
			// stays suppressed.
			var org = _ignoreListChanged;
			_ignoreListChanged = true;

			if (iconSetStyle != ConditionalFormattingIconSetStyle.Custom)
			{
				// A preset is rebuilt with one entry per icon, from highest threshold to lowest:
				// the percent is round(100 * (max - i) / iconCount) away from zero, with icon max
				// - i. Three icons give 67 with icon 2, 33 with icon 1 and 0 with icon 0; with
				// eight icons the first threshold, 87.5, becomes 88.
				int iconCount = IconCatalog.GetIconCount(iconSetStyle);
				Clear();
				// A style with an icon count of zero leaves the list empty.
				if (iconCount > 0)
				{
					int max = iconCount - 1;
					for (int i = 0; i <= max; i++)
					{
						Add(new ConditionalFormattingIconValue((object)(int)Math.Round(100.0 * (max - i) / iconCount, MidpointRounding.AwayFromZero), ConditionalFormattingValueType.Percent, true, new ConditionalFormattingIconSetIndex(iconSetStyle, max - i)));
					}
				}
			}
			else
			{
				Clear();
			}

			// Stored after the rebuild: in the rule when attached, otherwise in the field.
			SetRuleIconSet(iconSetStyle);
			_ignoreListChanged = org;
			// The Reset goes straight to base.OnListChanged, skipping the override, so the style
			// just stored is not turned back into Custom. It is raised even when the caller had
			// suppressed notifications.
			base.OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, 0, Count));
		}
	}
}
