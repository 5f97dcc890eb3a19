/*
 * Turns a spreadsheet conditional-formatting entry into a public, editable collection of rules
 * bound to one or more cell ranges, keeping each public rule paired with an engine-side CfRule.
 * Rules come in through Add, AddRange, XML deserialization or the serialization constructor. All
 * of these go through AddRuleInternal or AddRulesInternal and then AddInternalRule, which wraps
 * non-native rules in an adapter; after that, property-change and custom-icon handlers are hooked
 * and the Changed event is raised. AttachToSheet registers the ranges with the worksheet's store,
 * and UpdateRules then reparses each rule's value formulas with the top-left cell as context;
 * detaching removes the entry from the store and restores rule priorities. Ranges can be replaced
 * only while detached, because ApplyRanges throws once the formatting is in a worksheet store.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Xml;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;
using Range = FarPoint.Win.Spread.Model.CellRange;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents a collection of related conditional formatting rules. 
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ConditionalFormatting.ConditionalFormattingConverter))]
    public sealed class ConditionalFormatting : SpreadConditionalFormatting, ICollection<IConditionalFormattingRule>, IEnumerable<IConditionalFormattingRule>, IEnumerable, IDeserializationCallback, ISerializeSupport, ICloneable, ISerializable
    {
        /// <summary>
        /// Version number that GetObjectData writes under "saveVersion"; the deserializing
        /// constructor reads that entry back.
        /// </summary>
        private const int CurrentSaveVersion = 0;

        /// <summary>
        /// View set by AttachToSheet. SheetView returns it only while this formatting is not live
        /// in a worksheet store; otherwise the worksheet's own view is returned. It is not
        /// serialized, so it is null after binary deserialization.
        /// </summary>
        [NonSerialized]
        internal SheetView attachedSheetView;

        /// <summary>
        /// Delegate behind the Changed event; excluded from serialization so subscribers are never
        /// written out with the formatting.
        /// </summary>
        [NonSerialized]
        private ConditionalFormattingChangedEventHandler m_eventHandler_notSerialized;

        /// <summary>
        /// Counter shared by every instance. AttachToSheet copies its current value into runtimeId
        /// and then advances it with Interlocked.Increment.
        /// </summary>
        internal static int nextRuntimeId = 0;

        /// <summary>
        /// Identifier assigned on attach unless IgnoreRuntimeID is set. CloneInternal copies it and
        /// both serialization paths round-trip it, so a copy can carry the same identifier as its
        /// source.
        /// </summary>
        internal int runtimeId;

        /// <summary>
        /// When set, ValidateRule does not use this formatting's own top-left cell as the formula
        /// context; it derives the context from the parent's current top-left cell shifted by
        /// topRow and leftColumn.
        /// </summary>
        internal ConditionalFormatting parentFormatting;

        /// <summary>
        /// Row recorded alongside parentFormatting; ValidateRule subtracts the current top row from
        /// it to get the shift applied to the parent's top row.
        /// </summary>
        internal int topRow;

        /// <summary>
        /// Column counterpart of topRow, used the same way against the parent's left column.
        /// </summary>
        internal int leftColumn;

        /// <summary>
        /// Backing field for IgnoreRuntimeID; when true, AttachToSheet leaves runtimeId untouched.
        /// </summary>
        private bool m_ignoreRuntimeIDOnCopyOperation = false;

        /// <summary>
        /// This API notifies the formula has been changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="typeOfChange"></param>
        public void NotifyFormulaChanged(object sender, FarPoint.Win.Spread.Model.FormulaChangedType typeOfChange) { }


        /// <summary>
        /// This event is no longer supported.
        /// </summary>
        [Browsable(false), Obsolete("This event is not longer supported!"), EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler ConditionalFormattingSplit
        {
            // Handlers are kept in a private event; splitFormatConditions is the only code here
            // that invokes them.
            add { m_parentControlConditionalFormattingSplit += value; }
            remove { m_parentControlConditionalFormattingSplit -= value; }
        }

        /// <summary>
        /// Private storage for ConditionalFormattingSplit subscribers.
        /// </summary>
        private event System.EventHandler m_parentControlConditionalFormattingSplit;

        /// <summary>
        /// Passes the sender and arguments unchanged to the split handlers, and does nothing when
        /// none are subscribed.
        /// </summary>
        private void splitFormatConditions(object sender, EventArgs e)
        {
            if (m_parentControlConditionalFormattingSplit != null)
                m_parentControlConditionalFormattingSplit(sender, e);
        }

        /// <summary>
        /// Engine worksheet taken from the base FormatConditions store. It is null when there is no
        /// store or when the store's worksheet is not a SpreadWorksheet2.
        /// </summary>
        internal SpreadWorksheet2 Worksheet
        {
            get
            {
                if (base.FormatConditions != null)
                    return base.FormatConditions.Worksheet as SpreadWorksheet2;
                return null;
            }
        }

        /// <summary>
        /// An attachment to a worksheet store takes precedence over the locally remembered view, so
        /// the two sources cannot disagree while the formatting is live.
        /// </summary>
        internal SheetView SheetView
        {
            get
            {
                if (this.IsAttachtoWorksheet)
                {
                    return this.Worksheet.SheetView;
                }
                return this.attachedSheetView;
            }
            set
            {
                // Assigning the property attaches without restoring stored priorities and with
                // full formula validation (both flags false).
                this.AttachToSheet(value, false, false);
            }
        }

        /// <summary>
        /// Moves the formatting onto a view in a fixed order. It compares with the current view,
        /// refuses a direct switch between two views, removes the entry from the old view, stores
        /// the new one, assigns a runtime id, and then registers and validates. Any failure in the
        /// last step is rolled back.
        /// </summary>
        internal void AttachToSheet(SheetView iCFContainer, bool keepPriority, bool notNeedToUpdateExcelCondFormatObj = false)
        {
            SheetView oldSheetView = this.SheetView;
            // Attaching to the same view again, or setting null while already detached, returns
            // without touching ids or rules.
            if (oldSheetView == iCFContainer)
                return;

            // Switching directly between views is rejected. For example, attached to view A, a
            // call with view B throws; the caller must first set null (detach) and then set B.
            if (oldSheetView != null && iCFContainer != null)
                throw new ArgumentException();

            if (oldSheetView != null)
                this.HardRemoveCfFromOldSheetView();

            // Must be stored before SetNewSheetViewItem runs, because that method reads SheetView,
            // which falls back to this field while the formatting is not yet in a store.
            this.attachedSheetView = iCFContainer;

            if (!this.IgnoreRuntimeID)
            {
                runtimeId = nextRuntimeId;
                // The id is read before the counter is incremented, so the first attached
                // formatting gets 0, the next 1, and so on.
                System.Threading.Interlocked.Increment(ref nextRuntimeId);
            }

            try
            {
                // On failure the partly registered entry is removed and the view reference
                // cleared, so the formatting is left detached and the exception is rethrown.
                this.SetNewSheetViewItem(keepPriority, notNeedToUpdateExcelCondFormatObj);
            }
            catch
            {
                this.HardRemoveCfFromOldSheetView();
                this.attachedSheetView = null;
                throw;
            }
        }

        /// <summary>
        /// Resolves the engine rule behind a public rule. A native ConditionalFormattingRule
        /// carries it in worksheetRule; any other rule is found by identity with FindCfRule. The
        /// engine rule is then deleted and its range item cleared. A null argument is ignored.
        /// </summary>
        internal void DeleteRule(IConditionalFormattingRule iCfRule)
        {
            if (iCfRule != null)
            {
                GrapeCity.Spreadsheet.CfRule currentJFCRule;
                if (iCfRule is ConditionalFormattingRule)
                {
                    currentJFCRule = ((ConditionalFormattingRule)iCfRule).worksheetRule;
                }
                else
                {
                    currentJFCRule = this.FindCfRule(iCfRule);
                }
                currentJFCRule.Delete();
                currentJFCRule.SetRangeItem(null);
            }
        }

        /// <summary>
        /// Adds one public rule to the engine collection without events or priority handling; those
        /// are done by the callers.
        /// </summary>
        internal void AddInternalRule(IConditionalFormattingRule item)
        {
            // A rule whose owner still lists it is rejected. A rule whose ConditionalFormatting
            // points at a formatting that no longer contains it is accepted.
            if (item.ConditionalFormatting != null && item.ConditionalFormatting.Contains(item))
            {
                throw new InvalidOperationException(global::SpreadResources.ResourceStrings2.GetString("ConditionalFormattingRule.ConditionalFormatting.OnlyBelong"));
            }

            // Native rules already own an engine rule, so it is added as is. When the formatting
            // is live it is validated at once, and the boolean result of ValidateRule is not used
            // here.
            if (item is ConditionalFormattingRule)
            {
                GrapeCity.Spreadsheet.CfRule targetItem = ((ConditionalFormattingRule)item).worksheetRule;
                this.AddSpreadCommonRule(targetItem);
                if (this.IsAttachtoWorksheet)
                {
                    this.ValidateRule(targetItem, false);
                }

                return;
            }

            GrapeCity.Spreadsheet.CfRule itemToAdd;
            // The checks run from most specific to least specific, so a rule implementing both
            // pre-paint interfaces is wrapped through the first constructor.
            if (item is IPrePaintConditionalFormattingRule)
            {
                itemToAdd = new CfRuleAdapter((IPrePaintConditionalFormattingRule)item);
            }
            else if (item is IPrePaintTextConditionalFormattingRule)
            {
                itemToAdd = new CfRuleAdapter((IPrePaintTextConditionalFormattingRule)item);
            }
            else
            {
                itemToAdd = new CfRuleAdapter(item);
            }

            // The adapter starts with the public rule's priority. AddRuleInternal may overwrite it
            // afterwards.
            itemToAdd.SetPriority(item.Priority);
            this.AddSpreadCommonRule(itemToAdd);
        }

        /// <summary>
        /// Reparses every value of the rule in the formula context of the formatting's top-left
        /// cell and writes each value back. At the first value the rule refuses, it reports through
        /// ValidateCfValue and returns false, skipping the style copy below. It returns true
        /// otherwise, including when validation is skipped by the flag.
        /// </summary>
        internal bool ValidateRule(GrapeCity.Spreadsheet.CfRule itemToAdd, bool notNeedToUpdateExcelCondFormatObj)
        {
            if (!notNeedToUpdateExcelCondFormatObj)
            {
                var fe = this.Worksheet.Workbook.FormulaEngine;
                this.FindTopLeft(out var tempRow, out var tempCol);
                // Example of the parent shift: parent top-left now (10, 3), topRow 5, leftColumn
                // 1, own top-left (7, 2). Then tempRow = 10 - (5 - 7) = 12 and tempCol = 3 - (1 -
                // 2) = 4.
                if (this.parentFormatting != null)
                {
                    this.parentFormatting.FindTopLeft(out var oldRow, out var oldCol);
                    tempRow = oldRow - (this.topRow - tempRow);
                    tempCol = oldCol - (this.leftColumn - tempCol);
                }
                // Every path out of this block leaves the context. The failure branch exits before
                // calling ValidateCfValue, so that call runs outside the formula context.
                fe.EnterContext(this.Worksheet, tempRow, tempCol);

                GrapeCity.Spreadsheet.CfValue cfValue = GrapeCity.Spreadsheet.CfValue.Undefined;

                for (int valueCounter = 0, valueCount = itemToAdd.GetValuesCount(); valueCounter < valueCount; valueCounter++)
                {
                    cfValue = itemToAdd.GetValue(valueCounter);
                    SCConditionFormattingExtensions.SpreadParseCfValueFormulas(ref cfValue, fe);
                    // The value is written back even when it did not change; a false return is the
                    // only signal that the rule refused it.
                    if (!itemToAdd.SetValue(valueCounter, cfValue))
                    {
                        fe.ExitContext();
                        ConditionalFormattingUtils.ValidateCfValue(this.Worksheet, cfValue, itemToAdd);
                        return false;
                    }
                }
                fe.ExitContext();
            }
            // A classic rule stores its highlight style in a cached style until it is attached;
            // here that style is copied into the differential format and the cache is cleared, so
            // it is applied only once. A rule attached before (a formatting added again, or a copy
            // of it) has no cache left, so Style first reads it back from the differential format.
            if (itemToAdd is GrapeCity.Spreadsheet.Win.ConditionalFormatting.SpreadClassicRule)
            {
                ClassicRuleWrapper classicCfRuleEx = itemToAdd as ClassicRuleWrapper;
                HighlightConditionalFormattingRule hcfr = classicCfRuleEx.Rule as HighlightConditionalFormattingRule;
                // The font is always copied from the rule's Style. Fill, border and number
                // formatter are copied only when the cached style has them set, so unset parts
                // stay empty in the differential format.
                classicCfRuleEx.Formatting.Font = hcfr.Style.CreateGrapeCityFont();
                if (hcfr.m_cachedStyle.IsBackColorSet())
                {
                    var c = hcfr.m_cachedStyle.BackColor.ToColorData();
                    // A solid pattern with the same color as foreground and background reproduces
                    // a plain back color.
                    classicCfRuleEx.Formatting.Fill = new GrapeCity.Spreadsheet.Fill(GrapeCity.Spreadsheet.PatternType.Solid, c, c);
                }
                if (hcfr.m_cachedStyle.IsBorderSet())
                {
                    classicCfRuleEx.Formatting.Border = DifferentialFormatExtensions.ToBorder(hcfr.m_cachedStyle.Border);
                }
                if (hcfr.m_cachedStyle.IsFormatterSet())
                {
                    var fmtExt = new NumberFormatExtendData();
                    fmtExt.Formatter = hcfr.m_cachedStyle.Formatter;
                    classicCfRuleEx.Formatting.SetFormatExtendData(fmtExt);
                }
                hcfr.m_cachedStyle = null;
            }
            return true;
        }

        /// <summary>
        /// Called after binary deserialization so that every restored rule again reports property
        /// changes and icon requests to this formatting.
        /// </summary>
        internal void HookRuleEvents()
        {
            for (int i = 0, count = base.GetRuleLength(); i < count; i++)
            {
                // The cast requires every stored engine rule to implement IRuleProvider; any other
                // rule makes it throw.
                IConditionalFormattingRule iCfRule = ((IRuleProvider)this.SpreadCommonRules[i]).Rule;
                iCfRule.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ConditionalFormatting_PropertyChanged);
                IconSetConditionalFormattingRule ir = iCfRule as IconSetConditionalFormattingRule;
                if (ir != null)
                {
                    ir.GetCustomIcon += IcfRule_GetCustomIcon;
                }

            }
        }

        /// <summary>
        /// Reverse of ValidateRule's style copy. For a live formatting it lets the engine rule
        /// adjust its values through AdjustValueAfterRemoved, and for a highlight rule in a classic
        /// wrapper it rebuilds m_cachedStyle from the current differential format. Native rules
        /// always record the engine priority in storedPriority, so later UpdateRules or DetachRules
        /// calls can restore it.
        /// </summary>
        internal void RefreshRule(GrapeCity.Spreadsheet.CfRule targetItem, GrapeCity.CalcEngine.FormulaEngine fe, GrapeCity.Spreadsheet.Workbook spreadBook)
        {
            if (targetItem is IRuleProvider)
            {
                IConditionalFormattingRule iCfRule = ((IRuleProvider)targetItem).Rule;
                if (this.IsAttachtoWorksheet)
                {
                    targetItem.AdjustValueAfterRemoved(fe);
                    if (iCfRule is HighlightConditionalFormattingRule && targetItem is ClassicRuleWrapper)
                    {
                        GrapeCity.Spreadsheet.DifferentialFormat formating;
                        if ((formating = ((ClassicRuleWrapper)(targetItem)).GetFormattingInternal()) != null)
                        {
                            HighlightConditionalFormattingRule hcfr = iCfRule as HighlightConditionalFormattingRule;
                            hcfr.m_cachedStyle = CfValueConverter.FromDifferentialFormat(formating, spreadBook);
                        }
                    }
                }

                if (iCfRule is ConditionalFormattingRule)
                    (iCfRule as ConditionalFormattingRule).storedPriority = targetItem.GetPriority();
            }
        }

        /// <summary>
        /// Returns the public rule paired with an engine rule, or null when the engine rule has no
        /// provider.
        /// </summary>
        internal IConditionalFormattingRule ToPublicRule(GrapeCity.Spreadsheet.CfRule baseT)
        {
            IRuleProvider t = baseT as IRuleProvider;
            if (t != null)
            {
                return t.Rule;
            }
            return null;
        }

        /// <summary>
        /// Linear search by reference identity over the engine rules. Empty slots are skipped, the
        /// first match wins, and null means the rule is not here.
        /// </summary>
        internal GrapeCity.Spreadsheet.CfRule FindCfRule(IConditionalFormattingRule toFind)
        {
            GrapeCity.Spreadsheet.CfRule[] scr = this.GetItems();
            foreach (GrapeCity.Spreadsheet.CfRule t in scr)
            {
                if (t == null)
                    continue;

                if (((IRuleProvider)t).Rule == toFind)
                {
                    return t;
                }
            }
            return null;
        }

        /// <summary>
        /// Live means three things at once: CfIndex is not -1, a FormatConditions store exists, and
        /// that store has not marked the index deleted.
        /// </summary>
        private bool IsAttachtoWorksheet
        {
            get
            {
                return this.CfIndex != -1 && this.FormatConditions != null && (!this.FormatConditions.IsDeleteCfIndex(this.CfIndex));
            }
        }

        /// <summary>
        /// Registers the ranges with the view's worksheet store when this formatting has no live
        /// index there, normalizing the references against the view first. When normalization
        /// leaves no reference, nothing is registered and UpdateRules finds the formatting not
        /// live, so rule validation is skipped.
        /// </summary>
        private void SetNewSheetViewItem(bool keepPriority, bool notNeedToUpdateExcelCondFormatObj)
        {
            if (this.SheetView != null)
            {
                var tSheet = this.SheetView.Worksheet;
                if (this.CfIndex == -1 || tSheet.ConditionalFormattingStore.IsDeleteCfIndex(this.CfIndex))
                {
                    GrapeCity.Spreadsheet.Reference[] targetProps = this.RangeReferences;
                    this.SheetView.NormalizeReferences(ref targetProps);
                    if (targetProps.Length > 0)
                        tSheet.ConditionalFormattingStore.Add(targetProps, this, false);
                }
            }
            // Runs even when there is no view, so detached formattings still pass through the same
            // rule pass; its live check then keeps it from doing work.
            this.UpdateRules(notNeedToUpdateExcelCondFormatObj, keepPriority);
        }

        /// <summary>
        /// Same registration step as SetNewSheetViewItem, but using CoverToRightDown, followed by
        /// validation of each rule while live. With keepPriority, native rules get their
        /// storedPriority back. The first rule that fails validation triggers RecalculateRules and
        /// ends the loop, so later rules are left unvalidated.
        /// </summary>
        internal void UpdateRules(bool notNeedToUpdateExcelCondFormatObj, bool keepPriority)
        {
            if (this.SheetView != null)
            {
                var tSheet = this.SheetView.Worksheet;
                if (this.CfIndex == -1 || tSheet.ConditionalFormattingStore.IsDeleteCfIndex(this.CfIndex))
                {
                    GrapeCity.Spreadsheet.Reference[] targetProps = this.RangeReferences;
                    tSheet.CoverToRightDown(ref targetProps);
                    if (targetProps.Length > 0)
                        tSheet.ConditionalFormattingStore.Add(targetProps, this, false);
                }
            }
            if (this.IsAttachtoWorksheet)
            {
                var spreadCommonRules = this.SpreadCommonRules;
                // The rule count is read once before the loop.
                for (int counter = 0, len = base.GetRuleLength(); counter < len; counter++)
                {
                    if (this.ValidateRule(spreadCommonRules[counter], notNeedToUpdateExcelCondFormatObj))
                    {
                        if (keepPriority)
                        {
                            IRuleProvider provider = spreadCommonRules[counter] as IRuleProvider;
                            if (provider != null)
                            {
                                ConditionalFormattingRule rule = provider.Rule as ConditionalFormattingRule;
                                if (rule != null)
                                {
                                    spreadCommonRules[counter].SetPriority(rule.storedPriority);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Recalculation here refreshes all rules from the engine, including those
                        // already validated in this loop.
                        this.RecalculateRules();
                        return;
                    }
                }
            }
        }

        private void HardRemoveCfFromOldSheetView()
        {
            // A slot already marked deleted, or already emptied by the worksheet (which leaves no
            // format conditions), has nothing left to remove, so both removal and detaching are
            // skipped.
            if (this.IsAttachtoWorksheet)
            {
                // The entry is taken out of the store before the rules are detached, so
                // DetachRules runs on a formatting that is no longer registered.
                this.Remove();
                this.DetachRules();
            }
        }

        /// <summary>
        /// After RemoveManager, each engine rule's range item is pointed back at this formatting
        /// and native rules get their storedPriority back, so the rules stay grouped and ordered
        /// while detached.
        /// </summary>
        internal void DetachRules()
        {
            this.RemoveManager();
            // The loop walks a snapshot of the rules, so changes SetRangeItem makes to the live
            // collection do not disturb the iteration.
            List<GrapeCity.Spreadsheet.CfRule> dictCopyList = new List<GrapeCity.Spreadsheet.CfRule>(base.SpreadCommonRules);
            foreach (GrapeCity.Spreadsheet.CfRule t in dictCopyList)
            {
                if (t != null)
                {
                    t.SetRangeItem(this);
                    if (t is IRuleProvider)
                    {
                        var rule = ((IRuleProvider)t).Rule;
                        if (rule is ConditionalFormattingRule)
                        {
                            t.SetPriority(((rule as ConditionalFormattingRule).storedPriority));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes every rule inside one formula context at the top-left cell. It returns early
        /// when there are no rules and does nothing while not live.
        /// </summary>
        internal void RecalculateRules()
        {
            List<GrapeCity.Spreadsheet.CfRule> dictCopyList = new List<GrapeCity.Spreadsheet.CfRule>(base.SpreadCommonRules);
            if (dictCopyList.Count == 0)
                return;
            if (this.IsAttachtoWorksheet)
            {
                var fe = this.Worksheet.Workbook.FormulaEngine;
                this.FindTopLeft(out var row, out var col);
                fe.EnterContext(this.Worksheet, row, col);

                foreach (GrapeCity.Spreadsheet.CfRule targetItem in dictCopyList)
                {
                    if (targetItem != null)
                    {
                        this.RefreshRule(targetItem, fe, this.Worksheet.Workbook);
                    }
                }
                fe.ExitContext();
            }
        }

        /// <summary>
        /// The copy keeps this formatting's runtimeId. The flag is passed on to
        /// CloneWithRangesRules to control whether ranges are carried over.
        /// </summary>
        internal ConditionalFormatting CloneInternal(bool ignoreRangeReference = false)
        {
            ConditionalFormatting target = null;
            target = this.CloneWithRangesRules(ignoreRangeReference) as ConditionalFormatting;
            target.runtimeId = this.runtimeId;
            return target;
        }

        /// <summary>
        /// Adds one rule and hooks its events. Without keepPriority, a view that has a
        /// ConditionalFormattingModel assigns max priority + 1 (for example, max 4 gives 5); with
        /// no such view the rule keeps the priority its adapter copied. With keepPriority, the
        /// rule's own priority is written back after adding. A rule already present is ignored and
        /// no event is raised.
        /// </summary>
        internal void AddRuleInternal(IConditionalFormattingRule item, bool keepPriority)
        {
            if (item == null)
                throw new ArgumentNullException();

            int priority = item.Priority;
            bool shouldModifyVisualPriority = false;
            GrapeCity.Spreadsheet.CfRule targetItem;
            if (!keepPriority)
            {
                var vw = this.SheetView == null ? null : this.SheetView.ConditionalFormatting as ConditionalFormattingModel;
                priority = 0;
                shouldModifyVisualPriority = (vw != null);
                if (shouldModifyVisualPriority)
                {
                    priority = ConditionalFormattingUtils.GetMaxRulePriority(this.SheetView.ConditionalFormatting) + 1;
                }
            }

            targetItem = null;
            // Containment is by reference, so adding the same rule object twice is a no-op.
            if (!this.Contains(item))
            {
                try
                {
                    this.AddInternalRule(item);
                    // The engine rule is looked up after adding because a non-native rule only
                    // gets its adapter inside AddInternalRule.
                    targetItem = this.FindCfRule(item);
                }
                catch
                {
                    try
                    {
                        // The rollback removes whatever was added and clears ownership. Errors
                        // during the rollback are swallowed so that the original exception is the
                        // one rethrown.
                        this.DeleteRule(item);
                        item.ConditionalFormatting = null;
                    }
                    catch { }
                    throw;
                }

                // The chosen priority is written to both the public rule and its engine rule so
                // the two agree.
                if (shouldModifyVisualPriority || keepPriority)
                {
                    item.Priority = priority;
                    if (targetItem != null)
                        targetItem.SetPriority(priority);
                }

                // 添加事件
                item.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ConditionalFormatting_PropertyChanged);
                IconSetConditionalFormattingRule ir = item as IconSetConditionalFormattingRule;
                if (ir != null)
                {
                    ir.GetCustomIcon += IcfRule_GetCustomIcon;
                }

                // The collection-changed event is raised only when a rule was actually added.
                RaiseCFChanged(this, new ConditionalFormattingChangedEventArgs(ConditionalFormattingChangedEventType.RuleCollectionChanged));
            }
        }

        /// <summary>
        /// Adds the rule to the end of the ConditionalFormatting.
        /// </summary>
        /// <param name="item">
        /// The object to add to the ISupportRules object.
        /// </param>
        public void Add(IConditionalFormattingRule item)
        {
            // Public adds never keep the caller's priority when a view model is present; the rule
            // goes to the end of the priority order.
            this.AddRuleInternal(item, false);
        }

        /// <summary>
        /// Forwards icon requests from icon-set rules to the attached view. It returns null when
        /// detached or when no arguments were passed.
        /// </summary>
        private System.Drawing.Icon IcfRule_GetCustomIcon(object sender, GetCustomIconEventArgs arg)
        {
            System.Drawing.Icon icon = null;
            SheetView sheetView = this.SheetView;
            if (sheetView != null && arg != null)
            {
                icon = sheetView.RaiseGetCustomIcon(arg);
            }
            return icon;
        }

        /// <summary>
        /// Batch form of AddRuleInternal. It raises a single collection-changed event and, on
        /// failure, removes every rule it had added. With keepPriority the sequence is enumerated
        /// once to collect priorities and a second time to add, so it must yield the same items in
        /// the same order both times.
        /// </summary>
        internal void AddRulesInternal(IEnumerable<IConditionalFormattingRule> items, bool keepPriority)
        {
            if (items == null)
                throw new ArgumentNullException();
            List<int> priority = new List<int>();
            var satisFyItem = new List<IConditionalFormattingRule>();
            int runningPriority;
            bool shouldModifyVisualPriority;
            if (keepPriority)
            {
                foreach (IConditionalFormattingRule item in items)
                {
                    // With keepPriority, a null element throws before any rule has been added.
                    if (item == null)
                        throw new ArgumentNullException();
                    priority.Add(item.Priority);
                }
            }

            runningPriority = 0;
            shouldModifyVisualPriority = false;
            if (!keepPriority)
            {
                var vw = this.SheetView == null ? null : this.SheetView.ConditionalFormatting as ConditionalFormattingModel;
                runningPriority = 0;
                shouldModifyVisualPriority = (vw != null);
                if (shouldModifyVisualPriority)
                {
                    // The running priority starts at the current maximum and is incremented before
                    // each use. For example, max 4 and three new rules give priorities 5, 6 and 7.
                    runningPriority = ConditionalFormattingUtils.GetMaxRulePriority(this.SheetView.ConditionalFormatting);
                }
            }
            try
            {
                foreach (IConditionalFormattingRule item in items)
                {
                    // Rules already present are skipped and do not appear in the list used for
                    // priorities, events or rollback.
                    if (!this.Contains(item))
                    {
                        this.AddInternalRule(item);
                        satisFyItem.Add(item);
                    }
                }
            }
            catch
            {
                // Added rules are removed in reverse order of adding.
                for (int i = satisFyItem.Count - 1; i >= 0; i--)
                {
                    IConditionalFormattingRule item = satisFyItem[i];
                    this.DeleteRule(item);
                }
                throw;
            }

            if (satisFyItem.Count > 0)
            {
                int b = 0;
                foreach (IConditionalFormattingRule item in satisFyItem)
                {
                    if (keepPriority)
                    {
                        // Collected priorities are consumed in order, one per added rule.
                        item.Priority = priority[b++];
                    }
                    else if (shouldModifyVisualPriority)
                    {
                        item.Priority = ++runningPriority;
                    }

                    // 添加事件
                    item.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ConditionalFormatting_PropertyChanged);
                    IconSetConditionalFormattingRule ir = item as IconSetConditionalFormattingRule;
                    if (ir != null)
                    {
                        ir.GetCustomIcon += IcfRule_GetCustomIcon;
                    }

                }
                // One event covers the whole batch, and it is raised only when at least one rule
                // was added.
                RaiseCFChanged(this, new ConditionalFormattingChangedEventArgs(ConditionalFormattingChangedEventType.RuleCollectionChanged));
            }
        }

        /// <summary>
        /// Adds the elements of the specified collection to the end of the ConditionalFormatting.
        /// </summary>
        /// <param name="collection">The collection whose elements should be added to the end of the ConditionalFormatting.</param>
        public void AddRange(System.Collections.Generic.IEnumerable<IConditionalFormattingRule> collection)
        {
            // Public batch adds append after the current maximum priority when a view model is
            // present.
            this.AddRulesInternal(collection, false);
        }

        /// <summary>
        /// Translates a rule's property change into a Changed event. A Priority change is flagged
        /// true. Rule-specific arguments raise an event only when DataChanged is set, and any other
        /// property change always raises with false. Senders that are not rules are ignored.
        /// </summary>
        private void ConditionalFormatting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var rule = sender as IConditionalFormattingRule;
            if (rule != null)
            {
                if (e.PropertyName == nameof(IConditionalFormattingRule.Priority))
                {
                    this.RaiseCFChanged(this, new ConditionalFormattingChangedEventArgs(rule, true));
                }
                else if (e is ConditionalFormattingRulePropertyChangedEventArgs)
                {
                    var eBis = (ConditionalFormattingRulePropertyChangedEventArgs)e;
                    if (eBis.DataChanged)
                    {
                        this.RaiseCFChanged(this, new ConditionalFormattingChangedEventArgs(rule, false));
                    }
                }
                else
                {
                    this.RaiseCFChanged(this, new ConditionalFormattingChangedEventArgs(rule, false));
                }
            }
        }

        /// <summary>
        /// Occurs when the conditional formatting collection is changed.
        /// </summary>
        [Browsable(false), Obsolete("This API is no longer supported"), EditorBrowsable(EditorBrowsableState.Never)]
        public event ConditionalFormattingChangedEventHandler Changed
        {
            // Synchronized accessors lock on this instance while the delegate is combined or
            // removed.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_eventHandler_notSerialized += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_eventHandler_notSerialized -= value;
            }
        }

        /// <summary>
        /// Raises Changed only when someone is subscribed.
        /// </summary>
        private void RaiseCFChanged(object sender, ConditionalFormattingChangedEventArgs e)
        {
            if (this.m_eventHandler_notSerialized != null)
                this.m_eventHandler_notSerialized(sender, e);
        }

        /// <summary>
        /// Determines whether any range intersects the given area.
        /// </summary>
        /// <param name="targetPosRow">Target pos row.</param>
        /// <param name="targetPosColumn">Target pos column.</param>
        /// <param name="targetRowCount">Target row count.</param>
        /// <param name="targetColCount">Target column count.</param>
        /// <returns>true if a range intersects the area; otherwise, false.</returns>
        internal bool IntersectsArea(int targetPosRow, int targetPosColumn, int targetRowCount, int targetColCount)
        {
            // The range list is rebuilt from the references on every call. One intersecting range
            // is enough to return true.
            foreach (var range in ranges)
            {
                if (range.Intersects(targetPosRow, targetPosColumn, targetRowCount, targetColCount))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The area must lie inside a single range. An area split across two adjacent ranges, such
        /// as rows 0-9 covered by 0-4 and 5-9, returns false.
        /// </summary>
        internal bool ContainsArea(int targetPosRow, int targetPosColumn, int targetRowCount, int targetColCount)
        {
            foreach (var range in ranges)
            {
                if (range.Contains(targetPosRow, targetPosColumn, targetRowCount, targetColCount))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A null array returns false and an empty array returns true. Otherwise every range must
        /// be contained in one of this formatting's ranges.
        /// </summary>
        internal bool ContainsAllRanges(Range[] cellranges)
        {
            if (cellranges != null)
            {
                foreach (var range in cellranges)
                {
                    if (!ContainsArea(range.Row, range.Column, range.RowCount, range.ColumnCount))
                        return false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes all rules from the ConditionalFormatting.
        /// </summary>
        public void Clear()
        {
            // Works in two passes over a count captured up front: first it unhooks every rule's
            // handlers, then it removes the engine rules from a snapshot. An empty formatting
            // returns without raising an event.
            int counter = base.GetRuleLength();
            if (counter == 0)
                return;

            for (int i = 0; i < counter; i++)
            {
                IConditionalFormattingRule item = ((IRuleProvider)base.SpreadCommonRules[i]).Rule;
                // 消除事件
                item.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ConditionalFormatting_PropertyChanged);
                IconSetConditionalFormattingRule ir = item as IconSetConditionalFormattingRule;
                if (ir != null)
                {
                    ir.GetCustomIcon -= IcfRule_GetCustomIcon;
                }
            }

            // The snapshot keeps the indices valid while RemoveScRuleFromtConditionalFormatting
            // shrinks the live collection.
            List<GrapeCity.Spreadsheet.CfRule> tempCommonRules = new List<GrapeCity.Spreadsheet.CfRule>(base.SpreadCommonRules);
            for (int i = 0; i < counter; i++)
            {
                GrapeCity.Spreadsheet.CfRule value = tempCommonRules[i];
                if (value != null)
                {
                    this.RemoveScRuleFromtConditionalFormatting(value);
                    value.SetRangeItem(null);
                }
            }

            RaiseCFChanged(this, new ConditionalFormattingChangedEventArgs(ConditionalFormattingChangedEventType.RuleCollectionChanged));
        }

        /// <summary>
        /// Determines whether a rules is in the ISupportRules.
        /// </summary>
        /// <param name="item">
        /// The object to locate in the ConditionalFormatting.
        /// </param>
        /// <returns>
        /// true if item is found in the ConditionalFormatting; otherwise, false.
        /// </returns>
        public bool Contains(IConditionalFormattingRule item)
        {
            // Compares by reference against each engine rule's public rule, so an equal but
            // distinct rule object is not found.
            for (int i = 0, count = base.GetRuleLength(); i < count; i++)
            {
                if (((IRuleProvider)(this.SpreadCommonRules[i])).Rule == item)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies the entire ConditionalFormatting to a compatible one-dimensional array, starting at the specified index of the target array.
        /// </summary>
        /// <param name="array">The one-dimensional array that is the destination of the elements copied from ConditionalFormatting. The array must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        public void CopyTo(IConditionalFormattingRule[] array, int arrayIndex)
        {
            // Copies from a fresh list, so List.CopyTo's own checks apply to a null array, a
            // negative index or too little room.
            this.GetListRules().CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Gets the number of rules contained in the ConditionalFormatting.
        /// </summary>
        public int Count
        {
            get { return base.GetRuleLength(); }
        }

        /// <summary>
        /// Gets a value indicating whether the ISupportRules is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the ConditionalFormatting.
        /// </summary>
        /// <param name="item">
        /// The object to remove from the ISupportRules.
        /// </param>
        /// <returns>
        /// true if item is successfully removed from the ConditionalFormatting; otherwise, false.
        /// This method also returns false if item is not found in the ConditionalFormatting.
        /// </returns>
        public bool Remove(IConditionalFormattingRule item)
        {
            // Removes the engine rule, unhooks the handlers, clears the rule's owner, notifies the
            // calculation engine of a visual change, and raises Changed. The range references are
            // read before removal so that the notification covers the cells this formatting
            // applies to.
            if (this.Contains(item))
            {
                var refs = base.RangeReferences;
                var itemToRemove = this.FindCfRule(item);
                this.RemoveScRuleFromtConditionalFormatting(itemToRemove);
                // 消除事件
                item.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(ConditionalFormatting_PropertyChanged);

                IconSetConditionalFormattingRule ir = item as IconSetConditionalFormattingRule;
                if (ir != null)
                {
                    ir.GetCustomIcon -= IcfRule_GetCustomIcon;
                }

                item.ConditionalFormatting = null;

                SpreadWorksheet2 worksheet = null;
                if (this.SheetView != null)
                {
                    if (null != (worksheet = this.SheetView.Worksheet))
                        worksheet.WorkbookSet.CalculationEngine.NotifyVisualChanged(worksheet, refs);
                }

                RaiseCFChanged(this, new ConditionalFormattingChangedEventArgs(ConditionalFormattingChangedEventType.RuleCollectionChanged));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns an enumerator that iterates through the elements of the ConditionalFormatting.
        /// </summary>
        /// <returns>
        /// An IEnumerator interface that is a over the ConditionalFormatting.
        /// </returns>
        public System.Collections.Generic.IEnumerator<IConditionalFormattingRule> GetEnumerator()
        {
            // Enumeration runs over a snapshot list, so adding or removing rules while enumerating
            // does not affect the loop.
            if (base.GetRuleLength() == 0)
                return new List<IConditionalFormattingRule>().GetEnumerator();

            return GetListRules().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Creates an instance with no ranges or rules; used by CreateNewInstance and the
        /// serialization constructor.
        /// </summary>
        private ConditionalFormatting()
        {
        }

        /// <summary>
        /// Binds a new instance to an existing engine store through the base constructor.
        /// </summary>
        internal ConditionalFormatting(GrapeCity.Spreadsheet.FormatConditions store)
            : base(store)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ConditionalFormatting class for the specified range.
        /// </summary>
        /// <param name="range">The cell range.</param>
        public ConditionalFormatting(Range range)
            : this(range, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ConditionalFormatting class for the specified ranges.
        /// </summary>
        /// <param name="ranges">The cell ranges.</param>
        public ConditionalFormatting(IEnumerable<Range> ranges)
            : this(ranges, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ConditionalFormatting class for the specified range and rules.
        /// </summary>
        /// <param name="range">The cell range.</param>
        /// <param name="rules">The rules.</param>
        public ConditionalFormatting(Range range, params IConditionalFormattingRule[] rules)
            : this()
        {
            // The range is set before the rules are added. A null or empty range throws in
            // SetRange before any rule is touched.
            this.SetRange(range);
            if (rules != null && rules.Length != 0)
                this.AddRange(rules);
        }

        /// <summary>
        /// Initializes a new instance of the ConditionalFormatting class for the specified ranges and rules.
        /// </summary>
        /// <param name="ranges">The cell ranges.</param>
        /// <param name="rules">The rules.</param>
        public ConditionalFormatting(IEnumerable<Range> ranges, params IConditionalFormattingRule[] rules)
        {
            // Ranges are filtered and sorted before any rule is added, and the call throws when no
            // valid range remains.
            this.SetRanges(ranges, false);
            if (rules != null && rules.Length != 0)
                this.AddRange(rules);
        }

        /// <summary>
        /// Rebuilds the current ranges, replaces each source range with its target, merges ranges
        /// that touch, and applies the result. This can only succeed while the formatting is not
        /// live.
        /// </summary>
        internal void AdjustRangesForChange(List<Range> sourceRanges, List<Range> targetRanges)
        {
            GrapeCity.Spreadsheet.Reference[] references = base.RangeReferences;
            List<Range> currentRanges = new List<Range>();
            for (int i = 0, count = references.Length; i < count; i++)
                currentRanges.Add(new Range(references[i]));
            CellRangeConverter2.ReplaceRanges(currentRanges, sourceRanges, targetRanges);
            CellRangeConverter2.MergeAdjacentRanges(currentRanges, false);
            this.ApplyRanges(currentRanges);
        }

        /// <summary>
        /// With needToKeepEmptyItem, ranges are merged and the merge result is returned; otherwise
        /// invalid ranges are dropped and false is returned. In both cases the ranges are sorted,
        /// and an empty result throws before anything is applied.
        /// </summary>
        internal bool SetRanges(IEnumerable<Range> targetRanges, bool needToKeepEmptyItem)
        {
            List<Range> rangesCopy = new List<Range>();
            rangesCopy.AddRange(targetRanges);
            bool result;
            if (needToKeepEmptyItem)
            {
                result = CellRangeConverter2.MergeAdjacentRanges(rangesCopy, false);
            }
            else
            {
                CellRangeConverter2.RemoveInvalidRanges(rangesCopy);
                result = false;
            }
            rangesCopy.Sort(rangesComparison);
            if (rangesCopy.Count == 0)
                throw new ArgumentException();
            this.ApplyRanges(rangesCopy);
            return result;
        }

        /// <summary>
        /// Orders ranges by column, then row, then column count, then row count. For example, a
        /// range at row 5, column 1 sorts before one at row 0, column 2.
        /// </summary>
        private int rangesComparison(Range x, Range y)
        {
            if (x.Column != y.Column)
                return x.Column.CompareTo(y.Column);
            if (x.Row != y.Row)
                return x.Row.CompareTo(y.Row);
            if (x.ColumnCount != y.ColumnCount)
                return x.ColumnCount.CompareTo(y.ColumnCount);
            return x.RowCount.CompareTo(y.RowCount);
        }

        /// <summary>
        /// A single range is applied as given: it is not merged, filtered or sorted.
        /// </summary>
        private void SetRange(Range cellRange)
        {
            if (cellRange == null)
                throw new ArgumentNullException();
            if (cellRange.IsEmpty())
                throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.EmptyCellRange"), "cellRange");
            List<Range> rangeList = new List<Range>();
            rangeList.Add(cellRange);
            this.ApplyRanges(rangeList);
        }

        /// <summary>
        /// Converts each range to a range reference and hands the array to the base, but only while
        /// not live. On a live formatting it throws InvalidOperationException, so ranges must be
        /// changed before attaching or after detaching.
        /// </summary>
        internal void ApplyRanges(List<Range> cellRanges)
        {
            if (!this.IsAttachtoWorksheet)
            {
                GrapeCity.Spreadsheet.Reference[] references = new GrapeCity.Spreadsheet.Reference[cellRanges.Count];
                for (int i = 0; i < cellRanges.Count; i++)
                    references[i] = (GrapeCity.Spreadsheet.Reference)cellRanges[i].ToRangeReference();
                base.SetRangesReferenceInternal(references);
                return;
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Builds a new list on every read. Each stored reference must be a RangeReference or the
        /// cast throws.
        /// </summary>
        private List<FarPoint.Win.Spread.Model.CellRange> ranges
        {
            get
            {
                var currentReference = new List<Range>();
                foreach (GrapeCity.Spreadsheet.Reference refe1 in this.RangeReferences)
                {
                    var refe = (GrapeCity.CalcEngine.RangeReference)refe1;
                    currentReference.Add(new Range(refe));
                }
                return currentReference;
            }
        }

        /// <summary>
        /// Gets the ranges contained in the ConditionalFormatting.
        /// </summary>
        public IEnumerable<Range> Ranges
        {
            get
            {
                // The iterator takes its snapshot on the first MoveNext, not when the property is
                // read.
                List<Range> cellRangesInternalClone = this.ranges;
                for (var i = 0; i < cellRangesInternalClone.Count; i++)
                    yield return cellRangesInternalClone[i];
                yield break;
            }
        }

        internal List<Range> RangesInternal
        {
            get
            {
                return ranges;
            }
        }

        internal List<IConditionalFormattingRule> RulesInternal
        {
            get
            {
                return this.GetListRules();
            }
        }

        /// <summary>
        /// Gets the rules contained in the ConditionalFormatting.
        /// </summary>
        public IEnumerable<IConditionalFormattingRule> Rules
        {
            get
            {
                // Reads the live rule collection on each step; the count is fixed when iteration
                // starts.
                for (int i = 0, count = this.GetRuleLength(); i < count; i++)
                    yield return ((IRuleProvider)(this.SpreadCommonRules[i])).Rule;
                yield break;
            }
        }

        /// <summary>
        /// Gets the average value.
        /// </summary>
        /// <exception cref="ArgumentNullException">When the property SheetView is null.</exception>
        public double AverageValue
        {
            get
            {
                if (this.SheetView != null)
                {
                    // Statistics come from the worksheet's store for this formatting's CfIndex. A
                    // detached formatting throws ArgumentNullException even though no argument was
                    // passed.
                    return this.SheetView.Worksheet.ConditionalFormattingStore.GetCfAverageValue(CfIndex);
                }
                throw new ArgumentNullException();
            }
        }

        /// <summary>
        /// Gets the standard deviation.
        /// </summary>
        /// <exception cref="ArgumentNullException">When the property SheetView is null.</exception>
        public double StandardDeviation
        {
            get
            {
                if (this.SheetView != null)
                {
                    return this.SheetView.Worksheet.ConditionalFormattingStore.GetCfStdevValue(CfIndex);
                }
                throw new ArgumentNullException();
            }
        }


        /// <summary>
        /// Gets the double array values.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Obsolete]
        public double[] DoubleValues
        {
            get
            {
                return new double[0];
            }
        }

        /// <summary>
        /// Gets the values count.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Obsolete]
        public int ValuesCount
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets the value of the cell at the given index across the ranges.
        /// </summary>
        /// <param name="index">The zero-based index of the cell within the ranges.</param>
        /// <returns>The value.</returns>
        public object GetValue(int index)
        {
            bool emptyRange = false;
            return GetValueInternal(index, ref emptyRange);
        }

        /// <summary>
        /// Treats the ranges, in stored order, as one row-major sequence of cells. A negative start
        /// becomes 0 and a negative count means the whole sheet. With range A at row 2, column 1,
        /// size 3x4 (12 cells), index 5 maps to row 5/4 + 2 = 3 and column 5%4 + 1 = 2, while index
        /// 14 skips A and maps to index 2 of the next range. This requires an attached view.
        /// </summary>
        internal object GetValueInternal(int index, ref bool emptyRange)
        {
            SheetView sheet = this.SheetView;
            foreach (var cellRange in this.ranges)
            {
                int currentRowIndex = cellRange.Row >= 0 ? cellRange.Row : 0;
                int currentColumnIndex = cellRange.Column >= 0 ? cellRange.Column : 0;
                int currentRowCount = cellRange.RowCount >= 0 ? cellRange.RowCount : sheet.RowCount;
                int currentColumnCount = cellRange.ColumnCount >= 0 ? cellRange.ColumnCount : sheet.ColumnCount;
                int currentItemCountInCurrentRange = currentRowCount * currentColumnCount;
                if (index < currentItemCountInCurrentRange)
                {
                    int checkingActualRow = index / currentColumnCount + currentRowIndex;
                    int checkingActualCol = index % currentColumnCount + currentColumnIndex;
                    // A row past the last row with data sets emptyRange and returns null; a column
                    // past the last data column returns null without setting the flag.
                    if (checkingActualRow > sheet.GetLastNonEmptyRow(NonEmptyItemFlag.Data))
                    {
                        emptyRange = true;
                        return null;
                    }
                    if (checkingActualCol > sheet.GetLastNonEmptyColumn(NonEmptyItemFlag.Data))
                        return null;

                    var tmpModel = sheet.DataModel;
                    // View positions are mapped to model positions only when the row or column
                    // index maps are populated; otherwise view and model indices are the same.
                    checkingActualRow = sheet.RowIndexes.PopulatedEnd > 0
                        ? sheet.GetModelRowFromViewRow(checkingActualRow)
                        : checkingActualRow;
                    checkingActualCol = sheet.ColumnIndexes.PopulatedEnd > 0
                        ? sheet.GetModelColumnFromViewColumn(checkingActualCol)
                        : checkingActualCol;
                    return tmpModel.GetValue(checkingActualRow, checkingActualCol);
                }
                index = index - currentItemCountInCurrentRange;
            }
            // Reached when the index is past the total cell count of all ranges.
            throw new ArgumentOutOfRangeException();
        }

        void IDeserializationCallback.OnDeserialization(object sender)
        {
            HookRuleEvents();
        }

        /// <summary>
        /// Writes a Ranges element with one Range per reference, then a Rules element with each
        /// public rule, in collection order. It always returns true.
        /// </summary>
        bool ISerializeSupport.Serialize(XmlTextWriter writer)
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            writer.WriteStartElement("Ranges");
            GrapeCity.Spreadsheet.Reference[] cellRanges = this.RangeReferences;
            for (int i = 0, ecount = cellRanges.Length; i < ecount; i++)
                Serializer.SerializeObject(new Range(cellRanges[i]), typeof(ISerializeSupport), "Range", writer, executingAssembly, null);
            writer.WriteEndElement();//ranges  
            writer.WriteStartElement("Rules");
            for (int i = 0, strCount = GetRuleLength(); i < strCount; i++)
                Serializer.SerializeObject(((IRuleProvider)(this.SpreadCommonRules[i])).Rule, "Rule", writer, executingAssembly);

            writer.WriteEndElement();//Rules
            return true;
        }

        /// <summary>
        /// Reads child elements until the end tag that matches the starting element's name. Ranges
        /// are collected as they are read, rules are added with keepPriority so that saved
        /// priorities return, and the ranges are applied only at the end. An empty element returns
        /// true without changes.
        /// </summary>
        bool ISerializeSupport.Deserialize(XmlNodeReader reader)
        {
            if (reader.IsEmptyElement)
                return true;
            string name = reader.Name;
            List<Range> cellRanges = new List<Range>();
            do
            {
                reader.Read();
                switch (reader.Name)
                {
                    case "Ranges":
                        if (!reader.IsEmptyElement)
                        {
                            do
                            {
                                reader.Read();
                                if (reader.Name == "Range")
                                {
                                    var range3 = new Range();
                                    ((ISerializeSupport)range3).Deserialize(reader);
                                    cellRanges.Add(range3);
                                }
                            } while (!(reader.NodeType == XmlNodeType.EndElement && reader.Name == "Ranges"));
                        }
                        break;
                    case "Rules":
                        if (!reader.IsEmptyElement)
                        {
                            // The reader is advanced once to the first rule. After that,
                            // deserializing each rule is expected to move the reader on, and the
                            // loop stops at the first node that is not a Rule.
                            reader.Read();
                            do
                            {
                                if (reader.Name != "Rule")
                                {
                                    break;
                                }
                                IConditionalFormattingRule item = (IConditionalFormattingRule)Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(IConditionalFormattingRule));
                                // Rules are added before the ranges are applied, so at this point
                                // the formatting has no ranges from this document yet.
                                AddRuleInternal(item, true);
                            } while (!(reader.NodeType == XmlNodeType.EndElement && reader.Name == "Rules"));
                        }
                    break;
                }
            } while (!(reader.NodeType == XmlNodeType.EndElement && reader.Name == name));
            // Unlike SetRanges, this does not sort, filter or reject an empty list, and it throws
            // if the formatting is live.
            ApplyRanges(cellRanges);
            return true;
        }

        internal bool IsEmpty
        {
            get
            {
                // A null reference array counts as empty, the same as a zero-length one.
                return base.RangeReferences == null || base.RangeReferences.Length == 0;
            }
        }

        internal void OffsetRanges(int rowOffset, int columnOffset)
        {
            GrapeCity.Spreadsheet.Reference[] references = base.RangeReferences;
            // Offset is called on each reference of the array returned by RangeReferences.
            for (int i = 0; i < references.Length; i++)
                references[i].Offset(rowOffset, columnOffset);
        }

        internal void IntersectWithArea(int row, int column, int rowCount, int columnCount)
        {
            // Converts counts to inclusive end positions: row 3 with rowCount 4 ends at row 6. A
            // row or column of -1 stays -1 at both ends.
            base.IntersectWith((GrapeCity.Spreadsheet.Reference)new GrapeCity.CalcEngine.RangeReference(row, column, row != -1 ? row + rowCount - 1 : -1, column != -1 ? column + columnCount - 1 : -1));
        }

        internal bool IgnoreRuntimeID
        {
            get { return m_ignoreRuntimeIDOnCopyOperation; }
            set { m_ignoreRuntimeIDOnCopyOperation = value; }
        }

        object ICloneable.Clone()
        {
            // The clone carries the same runtimeId and, with the false flag, the range references.
            return this.CloneInternal(false);
        }

        /// <summary>
        /// This method is obsolete and always returns null.
        /// </summary>
        [Obsolete, EditorBrowsable(EditorBrowsableState.Never)]
        public object Evaluate(int row, int column, string formula)
        {
            return null;
        }

        /// <summary>
        /// This method is obsolete and always returns null.
        /// </summary>
        [Obsolete, EditorBrowsable(EditorBrowsableState.Never)]
        public object Evaluate(int row, int column, FarPoint.CalcEngine.Expression expr)
        {
            return null;
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Layout: saveVersion, RuntimeID, RuleCount, then Rules[0..n-1], RangeCount, then
            // CellRanges[0..n-1]. The deserializing constructor reads these keys back.
            info.AddValue("saveVersion", CurrentSaveVersion);
            info.AddValue("RuntimeID", this.runtimeId);
            GrapeCity.Spreadsheet.CfRule[] uRules = this.SpreadCommonRules;
            int strCount = base.GetRuleLength();
            info.AddValue("RuleCount", strCount);
            for (int i = 0; i < strCount; i++)
            {
                info.AddValue("Rules[" + i + "]", ((IRuleProvider)(uRules[i])).Rule, typeof(IConditionalFormattingRule));
            }
            GrapeCity.Spreadsheet.Reference[] cellRanges = this.RangeReferences;
            info.AddValue("RangeCount", cellRanges.Length);
            for (int i = 0, ecount = cellRanges.Length; i < ecount; i++)
                info.AddValue("CellRanges[" + i + "]", new Range(cellRanges[i]), typeof(Range));
        }

        /// <summary>
        /// Rules are restored through Add while detached; with no view there is no model, so each
        /// rule keeps its saved priority. The ranges are applied last through SetRanges, which
        /// filters and sorts them and throws when none is valid.
        /// </summary>
        private ConditionalFormatting(SerializationInfo info, StreamingContext context)
            : this()
        {
            int saveVersion = info.GetInt32("saveVersion");
            this.runtimeId = info.GetInt32("RuntimeID");

            int rulesCount = info.GetInt32("RuleCount");
            for (int i = 0; i < rulesCount; i++)
            {
                IConditionalFormattingRule item = (IConditionalFormattingRule)info.GetValue("Rules[" + i + "]", typeof(IConditionalFormattingRule));
                this.Add(item);
            }

            int rangesCount = info.GetInt32("RangeCount");
            List<Range> ranges = new List<Range>(rangesCount);
            for (int i = 0; i < rangesCount; i++)
            {
                Range targetCellRange = (Range)info.GetValue("CellRanges[" + i + "]", typeof(Range));
                ranges.Add(targetCellRange);
            }
            this.SetRanges(ranges, false);
        }

        internal override GrapeCity.Spreadsheet.ConditionalFormatting CreateNewInstance()
        {
            // Returns an instance with no ranges or rules through the private constructor.
            return new ConditionalFormatting();
        }

        /// <summary>
        /// Gets the rules contained in the ConditionalFormatting as a list.
        /// </summary>
        /// <returns>The list of rules.</returns>
        public List<IConditionalFormattingRule> GetListRules()
        {
            // Each call builds a new list, so changing the list never changes this formatting.
            List<IConditionalFormattingRule> convertedRules = new List<IConditionalFormattingRule>();
            for (int counter = 0, len = base.GetRuleLength(); counter < len; counter++)
            {
                var temp = base.SpreadCommonRules[counter];
                convertedRules.Add(((IRuleProvider)temp).Rule);
            }
            return convertedRules;
        }

        internal override void AdjustRuleData(GrapeCity.Spreadsheet.CfRule targetItem)
        {
            // Rule data is evaluated in this formatting's context by the utility class.
            ConditionalFormattingUtils.EvaluateRuleInContext(targetItem, this);
        }

        /// <summary>
        /// Reparses every value formula at the top-left cell. Unlike ValidateRule, it ignores
        /// refused values, applies no parent shift and does not copy classic styles. It requires a
        /// worksheet, so the formatting must be live.
        /// </summary>
        internal void ReparseRuleFormulas()
        {
            var tmpRules = this.SpreadCommonRules;
            var fe = this.Worksheet.Workbook.FormulaEngine;
            this.FindTopLeft(out int tempRow, out int tempCol);
            fe.EnterContext(this.Worksheet, tempRow, tempCol);
            for (int counter = 0, len = base.GetRuleLength(); counter < len; counter++)
            {
                var itemToAdd = tmpRules[counter];
                if (itemToAdd != null)
                {
                    // The value count is read again on each pass of the inner loop.
                    for (int valueCounter = 0; valueCounter < itemToAdd.GetValuesCount(); valueCounter++)
                    {
                        GrapeCity.Spreadsheet.CfValue cfValue = itemToAdd.GetValue(valueCounter);
                        SCConditionFormattingExtensions.SpreadParseCfValueFormulas(ref cfValue, fe);
                        itemToAdd.SetValue(valueCounter, cfValue);
                    }
                }
            }

            fe.ExitContext();
        }

        /// <summary>
        /// Determines whether the given ranges cover the same cells as this ConditionalFormatting.
        /// </summary>
        /// <param name="targetProps">Target props.</param>
        /// <returns>true if the ranges are the same; otherwise, false.</returns>
        internal bool HasSameRanges(Range[] targetProps)
        {
            // Drops ranges contained in others, then compares counts, and then compares pairwise
            // after sorting. Passing range A together with a smaller range inside A reduces to A
            // alone. The result relies on this formatting's ranges being stored in the same sort
            // order, which SetRanges produces.
            var count = this.ranges.Count;
            List<Range> tmpRanges = new List<Range>();
            tmpRanges.AddRange(targetProps);
            CellRangeConverter2.RemoveContainedRanges(tmpRanges);
            // Holds the number of ranges left after removing contained ones, and bounds the
            // comparison loop.
            var hasEmptyRange = tmpRanges.Count;
            if (count != tmpRanges.Count)
                return false;
            tmpRanges.Sort(rangesComparison);
            for (int i = 0; i < hasEmptyRange; i++)
            {
                if (!this.ranges[i].Equals(tmpRanges[i]))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Presents a double array as a one-row calc array. A null array has zero columns, and
        /// GetValue ignores the row argument.
        /// </summary>
        private class DoubleCalcArray : FarPoint.CalcEngine.CalcArray
        {
            private double[] array;

            public DoubleCalcArray(double[] array)
            {
                this.array = array;
            }

            public override int RowCount
            {
                get { return 1; }
            }

            public override int ColumnCount
            {
                get { return this.array != null ? this.array.Length : 0; }
            }

            public override object GetValue(int row, int col)
            {
                return this.array[col];
            }
        }

        private class ConditionalFormattingConverter : InstanceDescriptorTypeConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
            {
                if (destType == typeof(InstanceDescriptor))
                {
                    ConditionalFormatting cachedCF = (ConditionalFormatting)value;
                    // Describes the formatting as a call to the ranges-and-rules constructor with
                    // the current ranges and rules, marked complete. Rebuilding through that
                    // constructor sorts and filters the ranges again.
                    return new InstanceDescriptor(cachedCF.GetType().GetConstructor(new Type[] { typeof(IEnumerable<Range>), typeof(IConditionalFormattingRule[]) }),
                        new object[] { cachedCF.RangesInternal.ToArray(), cachedCF.RulesInternal.ToArray() }, true);
                }

                return base.ConvertTo(context, culture, value, destType);
            }
        }

        /// <summary>
        /// Holds a group of items together with one length value, which SparseListCursor adds to
        /// its position after the group's last item.
        /// </summary>
        private class RuleBucket
        {
            public int Length;
            public List<object> Items;

            public RuleBucket(List<object> items, int length)
            {
                this.Items = items;
                this.Length = length;
            }
        }

        /// <summary>
        /// A start row and a row count, used to merge the row extents of ranges.
        /// </summary>
        private class RowSpan
        {
            public int Start;
            public int Length;

            public RowSpan(int start, int length)
            {
                this.Start = start;
                this.Length = length;
            }

            /// <summary>
            /// Sorts by start ascending and, for equal starts, longer spans first. For example, (2,
            /// 5) sorts before (2, 3), and both sort before (4, 1).
            /// </summary>
            public static int CompareSpans(RowSpan span1, RowSpan span2)
            {
                if (span1.Start != span2.Start)
                {
                    return span1.Start - span2.Start;
                }

                return span2.Length - span1.Length;
            }

            /// <summary>
            /// Clips the ranges to the sheet's size and keeps only each result's row start and row
            /// count.
            /// </summary>
            public static List<RowSpan> FromRanges(List<Range> takenRanges, SheetView sheetView)
            {
                List<RowSpan> spans = new List<RowSpan>(takenRanges.Count);
                List<Range> emptiedRanges = CellRangeConverter2.IntersectRangeList(takenRanges, new Range(0, 0, sheetView.RowCount, sheetView.ColumnCount));
                if (emptiedRanges != null)
                {
                    foreach (var emptiedRange in emptiedRanges)
                    {
                        spans.Add(new RowSpan(emptiedRange.Row, emptiedRange.RowCount));
                    }
                }
                return spans;
            }

            /// <summary>
            /// After contained spans are removed and the list is sorted, each span absorbs every
            /// later span that overlaps or touches it. For example, (0, 3) and (3, 2) become (0,
            /// 5), because 0 + 3 &gt;= 3.
            /// </summary>
            public static void MergeSpans(List<RowSpan> spans)
            {
                RemoveContained(spans);
                spans.Sort(CompareSpans);
                for (int i = 0; i < spans.Count; i++)
                {
                    RowSpan currentSpan = spans[i];
                    for (int j = i + 1; j < spans.Count; j++)
                    {
                        if (currentSpan.Start + currentSpan.Length >= spans[j].Start)
                        {
                            currentSpan = new RowSpan(currentSpan.Start, spans[j].Start + spans[j].Length - currentSpan.Start);
                            spans.RemoveAt(j);
                            j--;
                            spans[i] = currentSpan;
                        }
                    }
                }
            }

            /// <summary>
            /// Removes every span that lies within another one, comparing each span with those
            /// before it. For example, with (2, 5) and (3, 2), the second covers rows 3-4 inside
            /// 2-6 and is removed. Lists with fewer than two spans are left alone.
            /// </summary>
            public static void RemoveContained(List<RowSpan> spans)
            {
                if (spans == null || spans.Count < 2)
                    return;
                for (int i = spans.Count - 1; i >= 0; i--)
                {
                    RowSpan span1 = spans[i];
                    for (int j = i - 1; j >= 0; j--)
                    {
                        RowSpan span2 = spans[j];
                        if (span1.Start <= span2.Start && span1.Start + span1.Length >= span2.Start + span2.Length)
                        {
                            spans.RemoveAt(j);
                            // After an earlier element is removed, i is lowered so it still points
                            // at span1.
                            i--;
                        }
                        else if (span1.Start >= span2.Start && span1.Start + span1.Length <= span2.Start + span2.Length)
                        {
                            spans.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the non-null buckets in index order and yields each item with rowHeight 0. After a
        /// bucket's last item it adds the bucket's Length to a running position that starts at
        /// StartValue; once the buckets run out, it yields one final (null, position) pair and then
        /// returns false. Reset must be called before the first TryGetNext.
        /// </summary>
        private class SparseListCursor
        {
            private int startValue;
            private SparseArray2 members;
            private int headPtr;
            private int leftPosHeader;
            private int virtualPos;
            private bool needBreak;

            public SparseListCursor(int capacity)
            {
                this.members = new SparseArray2(capacity);
            }

            /// <summary>
            /// An empty slot reads as null.
            /// </summary>
            public RuleBucket this[int index]
            {
                get
                {
                    object item = this.members[index];
                    return item != null ? (RuleBucket)item : null;
                }
                set
                {
                    this.members[index] = value;
                }
            }

            public int StartValue
            {
                get { return this.startValue; }
                set { this.startValue = value; }
            }

            public void Reset()
            {
                this.needBreak = false;
                // The first bucket is found by searching from -1, and -1 as the result means there
                // are no buckets.
                this.headPtr = this.members.NextNonNullIndexOf(-1);
                if (this.headPtr != -1)
                {
                    this.leftPosHeader = 0;
                }
                else
                {
                    this.leftPosHeader = -1;
                }
                this.virtualPos = this.startValue;
            }

            /// <summary>
            /// Example: StartValue 10, a bucket at slot 2 with items a and b and Length 3, and a
            /// bucket at slot 5 with item c and Length 1. The calls yield (a, 0), (b, 0), (c, 0),
            /// then (null, 14), and then false.
            /// </summary>
            public bool TryGetNext(out object targetItem, out int rowHeight)
            {
                if (this.needBreak)
                {
                    targetItem = null;
                    rowHeight = 0;
                    return false;
                }
                // Both markers at -1 means every bucket has been consumed, so only the final
                // position remains to be reported.
                if (this.headPtr == -1 && this.leftPosHeader == -1)
                {
                    targetItem = null;
                    rowHeight = this.virtualPos;
                    this.needBreak = true;
                    return true;
                }
                RuleBucket actPtr = (RuleBucket)this.members[this.headPtr];
                var itemList = actPtr.Items;
                targetItem = itemList[this.leftPosHeader];
                rowHeight = 0;
                // At the last item of a bucket, the position advances by the bucket's Length and
                // the cursor moves to the next non-null slot.
                if (this.leftPosHeader == itemList.Count - 1)
                {
                    this.virtualPos += actPtr.Length;
                    this.headPtr = this.members.NextNonNullIndexOf(this.headPtr);
                    if (this.headPtr != -1)
                    {
                        this.leftPosHeader = 0;
                    }
                    else
                    {
                        this.leftPosHeader = -1;
                    }
                }
                else
                {
                    this.leftPosHeader++;
                }
                return true;
            }
        }
    }

}
