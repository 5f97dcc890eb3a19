/*
 * Records a batch of conditional-rule edits on a SpreadView so they can be rolled back and applied
 * again. The states in ruleStates are dispatched on ChangeKind: Left with HasChanges edits an
 * existing rule, Auto added a whole ConditionalFormatting, and for Right undo puts OriginalRule
 * back into Owner. The first PerformUndoAction call, while ruleStates is still set, only repaints
 * the affected owners and saves the array through SaveUndoState. Undo then restores the originals
 * and nulls ruleStates. That makes the next PerformUndoAction call take its redo branch, which
 * reapplies the edits from savedRuleStates.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;

internal class ConditionalFormattingUndoAction : UndoAction
{
    /// <summary>
    /// States still waiting to be undone. The constructor sets it, Undo nulls it, and redo restores
    /// it from savedRuleStates.
    /// </summary>
    ConditionalRuleState[] ruleStates;
    ConditionalRuleState[] savedRuleStates;
    public ConditionalFormattingUndoAction(ConditionalRuleState[] states)
    {
        ruleStates = states;
        Enabled = true;
    }

    protected override bool SaveUndoState()
    {
        if (ruleStates != null)
        {
            // Only the array reference is kept, so undo and redo act on the same
            // ConditionalRuleState objects.
            savedRuleStates = ruleStates;
            return true;
        }
        return false;
    }

    public override string ToString()
    {
        return SpreadResources.ResourceManager.GetString("ConditionalFormatting.UndoActionTitle");
    }

    public override bool Undo(object view)
    {
        SpreadView v = view as SpreadView;
        if (v == null) return false;
        // When undo is turned off on the view, nothing is reverted and ruleStates stays set.
        if (!v.UndoEnabled) return false;
        if (ruleStates != null)
        {
            SheetView v1 = v.GetSheetView();
            int length = ruleStates.Length;
            for (int i = 0; i < length; i++)
            {
                ConditionalRuleState r = ruleStates[i];
                // A Left state whose four change flags are all false is skipped entirely, with no
                // repaint.
                if (r.ChangeKind == Orientation2.Left && r.HasChanges)
                {
                    // The edited Rule lives in the new Owner while OriginalRule belonged to
                    // OriginalOwner. Undo puts the original back and then takes the edit out.
                    if (r.RangesChanged)
                    {
                        r.OriginalOwner.AddRuleInternal(r.OriginalRule, true);
                        r.Owner.Remove(r.Rule);
                    }
                    // RangesChanged and RuleReplaced can both be true, and then both blocks run on
                    // the same state.
                    if (r.RuleReplaced)
                    {
                        r.Owner.Remove(r.Rule);
                        r.Owner.AddRuleInternal(r.OriginalRule, true);

                        IConditionalFormattingRule rule = r.OriginalRule;
                        RalraNo parent = v.Owner;
                        // Backup formats are copied only when the Style bit of LegacyBehaviors is
                        // clear. They are copied only for highlight rules whose classic rule has
                        // format conditions.
                        bool showBackUpRules = (parent.LegacyBehaviors & LegacyBehaviors.Style) == 0;
                        if (showBackUpRules && rule is HighlightConditionalFormattingRule)
                        {
                            var aRule = ((HighlightConditionalFormattingRule)rule).CfRule as GrapeCity.Spreadsheet.ClassicCfRule;
                            if (aRule.GetFormatConditions() != null)
                            {
                                // Properties can't be passed by ref, so the saved style and
                                // gradient go through locals into CopyToDifferentialFormat.
                                var styleFormat = r.StyleFormat;
                                var gradientEffect = r.GradientFill;
                                ConditionalFormattingUtils.CopyToDifferentialFormat(
                                    parent.Workbook, aRule.Formatting, ref styleFormat, ref gradientEffect);
                            }
                        }
                    }
                    else
                    {
                        // When the rule was not replaced, OriginalRule is the one in the
                        // formatting. Its priority and StopIfTrue are set back from the values
                        // captured when the state was created.
                        if (r.PriorityChanged)
                        {
                            r.OriginalRule.Priority = r.OriginalPriority;
                        }

                        if (r.StopIfTrueChanged)
                        {
                            ((IStopablePrePaintConditionalFormattingRule)r.OriginalRule).StopIfTrue = r.OriginalStopIfTrue;
                        }
                    }
                    r.Owner.InvalidateUI();
                }
                else if (r.ChangeKind == Orientation2.Auto)
                {
                    // An Auto state added its whole ConditionalFormatting, so undo takes the rule
                    // out of it and removes the formatting from the sheet model.
                    r.Owner.Remove(r.Rule);
                    // Besides emptying it, the whole formatting is dropped from the sheet's
                    // collection.
                    v1.Models.ConditionalFormattings.Remove(r.Owner);
                    r.Owner.InvalidateUI();
                }
                else if (r.ChangeKind == Orientation2.Right)
                {
                    // Re-adds the original rule to its owner and, under the same legacy-style
                    // check as above, copies back its saved style and gradient.
                    IConditionalFormattingRule rule = r.OriginalRule;
                    r.Owner.AddRuleInternal(rule, true);

                    RalraNo parent = v.Owner;
                    bool showBackUpRules = (parent.LegacyBehaviors & LegacyBehaviors.Style) == 0;
                    if (showBackUpRules && rule is HighlightConditionalFormattingRule)
                    {
                        var aRule = ((HighlightConditionalFormattingRule)rule).CfRule as GrapeCity.Spreadsheet.ClassicCfRule;
                        if (aRule.GetFormatConditions() != null)
                        {
                            var styleFormat = r.StyleFormat;
                            var gradientEffect = r.GradientFill;
                            ConditionalFormattingUtils.CopyToDifferentialFormat(
                                parent.Workbook, aRule.Formatting, ref styleFormat, ref gradientEffect);
                        }
                    }

                    r.Owner.InvalidateUI();
                }
            }

            // Nulling the array makes the next PerformUndoAction call take the redo branch instead
            // of the save branch.
            ruleStates = null;

            return true;
        }

        return false;
    }

    public override bool PerformUndoAction(object view)
    {
        SpreadView v = view as SpreadView;
        if (v == null) return false;
        if (!v.UndoEnabled) return false;
        if (ruleStates != null)
        {
            int length = ruleStates.Length;
            for (int n = 0; n < length; n++)
            {
                ConditionalRuleState r = ruleStates[n];
                // Same dispatch condition as Undo, so only states that Undo would act on are
                // repainted.
                if ((r.ChangeKind == Orientation2.Left && r.HasChanges)
                        || r.ChangeKind == Orientation2.Auto || r.ChangeKind == Orientation2.Right)
                {
                    r.Owner.InvalidateUI();
                }
            }
            // Returns true only when there were states to save.
            return SaveUndoState();
        }

        if (savedRuleStates != null)
        {
            SheetView v1 = v.GetSheetView();
            // Restoring the array lets a later Undo revert these changes again.
            ruleStates = savedRuleStates;
            int length = ruleStates.Length;
            for (int i = 0; i < length; i++)
            {
                ConditionalRuleState r = ruleStates[i];
                if (r.ChangeKind == Orientation2.Left && r.HasChanges)
                {
                    // Mirror of Undo: the original leaves OriginalOwner and the edited rule goes
                    // back into Owner.
                    if (r.RangesChanged) //Range Changed
                    {
                       r.OriginalOwner.Remove(r.OriginalRule);
                       r.Owner.AddRuleInternal(r.Rule, true);
                    }

                    if (r.RuleReplaced)
                    {
                        r.Owner.Remove(r.OriginalRule);
                        r.Owner.AddRuleInternal(r.Rule, true);
                    }
                    else
                    {
                        if (r.PriorityChanged)
                        {
                            // RulePriority reads the edited clone, and that value is written onto
                            // the live OriginalRule.
                            r.OriginalRule.Priority = r.RulePriority;
                        }

                        if (r.StopIfTrueChanged)
                        {
                            ((IStopablePrePaintConditionalFormattingRule)(r.OriginalRule)).StopIfTrue = r.RuleStopIfTrue;
                        }
                    }
                    r.Owner.InvalidateUI();
                }
                else if (r.ChangeKind == Orientation2.Auto)
                {
                    // Adds the rule back to its formatting and the formatting back into the
                    // sheet's collection, reversing the Auto branch of Undo.
                    r.Owner.Add(r.Rule);
                    v1.Models.ConditionalFormattings.Add(r.Owner);
                    r.Owner.InvalidateUI();
                }
                else if (r.ChangeKind == Orientation2.Right)
                {
                    // A Right state is redone by taking OriginalRule out of Owner again.
                    r.Owner.Remove(r.OriginalRule);
                    r.Owner.InvalidateUI();
                }
            }
            return true;
        }
        return false;
    }
}
