/*
 * Records one conditional-formatting edit as an array of ConditionalFormattingState so it can be
 * undone and redone. The first PerformUndoAction call repaints the affected formattings and calls
 * SaveUndoState. SaveUndoState keeps the array in savedStates and captures the highlight rules'
 * differential formats as each state's previous style. Undo puts back the original rules,
 * priorities and stop-if-true flags, then clears states. A later PerformUndoAction finds states
 * null and replays the edit from savedStates, with ApplyDifferentialFormat writing styles into the
 * inner classic rule on both paths.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;
using System.Collections.Generic;
using LegacyBehaviors = FarPoint.Win.Spread.LegacyBehaviors;

internal class ConditionalFormattingUndoAction : FarPoint.Win.Spread.UndoRedo.UndoAction
{
    /// <summary>
    /// While this is non-null the edit counts as applied; Undo sets it to null, which sends the
    /// next PerformUndoAction into the redo branch.
    /// </summary>
    private ConditionalFormattingState[] states;

    /// <summary>
    /// Holds the same array as states and survives Undo clearing states, so redo can restore it.
    /// </summary>
    private ConditionalFormattingState[] savedStates;

    public ConditionalFormattingUndoAction(ConditionalFormattingState[] states)
    {
        this.states = states;
        base.Enabled = true;
    }

    protected override bool SaveUndoState()
    {
        // Returns false only when there are no states; an empty array skips the capture but still
        // returns true.
        if (this.states != null)
        {
            this.savedStates = this.states;
            int count = this.savedStates.Length;
            if (count > 0)
            {
                // The spread and its legacy flag are taken from the first state and used for every
                // state.
                RalraNo spread = this.savedStates[0].SheetView.RalraNo;
                // Styles are captured only when the Style legacy behavior is off, the same test
                // ApplyDifferentialFormat makes.
                bool useStyles = (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0;
                for (int index = 0; index < count; index++)
                {
                    ConditionalFormattingState state = this.savedStates[index];
                    IConditionalFormattingRule rule = state.Rule;
                    StyleFormat style = GrapeCity.Spreadsheet.StyleFormat.Empty;
                    GradientFillEffect gradient = GradientFillEffect.Empty;
                    if (rule is HighlightConditionalFormattingRule && useStyles)
                    {
                        // For a newly added formatting, the state's own Style and Gradient become
                        // the previous values. Otherwise those values are read from the working
                        // rule's current differential format.
                        if (state.ChangeKind == Phase.Initial)
                        {
                            state.PreviousStyle = state.Style;
                            state.PreviousGradient = state.Gradient;
                        }
                        else
                        {
                            // The inner rule must be a ClassicCfRule or this cast throws; when it
                            // has no format conditions, the previous values stay unchanged.
                            GrapeCity.Spreadsheet.ClassicCfRule classicRule = (GrapeCity.Spreadsheet.ClassicCfRule)((HighlightConditionalFormattingRule)rule).InnerRule;
                            if (classicRule.GetFormatConditions() != null)
                            {
                                ConditionalFormattingUtils.CopyFromDifferentialFormat(spread.Workbook, classicRule.Formatting, ref style, ref gradient);
                                state.PreviousStyle = style;
                                state.PreviousGradient = gradient;
                            }
                        }
                    }
                }
            }
            return true;
        }
        return false;
    }

    public override string ToString()
    {
        return SpreadResources.ResourceStrings2.GetString("ConditionalFormatting.UndoActionTitle");
    }

    public override bool Undo(object obj)
    {
        SpreadView spreadView = obj as SpreadView;
        // Changes nothing and returns false when obj is not a SpreadView or undo is disabled on
        // it.
        if (spreadView == null || !spreadView.AllowUndoInternal)
        {
            return false;
        }
        if (this.states != null)
        {
            SheetView sheetView = spreadView.GetSheetView();
            int num = this.states.Length;
            for (int i = 0; i < num; i++)
            {
                ConditionalFormattingState state = this.states[i];
                if (state.ChangeKind == Phase.Running && state.HasChanges)
                {
                    if (state.RangesChanged)
                    {
                        // A range change moves the original rule back into the formatting it came
                        // from and takes the working rule out of the current one.
                        state.OriginalFormatting.AddRuleInternal(state.OriginalRule, true);
                        state.Formatting.Remove(state.Rule);
                    }
                    if (state.RuleReplaced)
                    {
                        // Swaps the working rule for the original and writes the saved Style and
                        // Gradient back into the original's differential format.
                        state.Formatting.Remove(state.Rule);
                        state.Formatting.AddRuleInternal(state.OriginalRule, true);
                        this.ApplyDifferentialFormat(spreadView.Owner, state, true);
                    }
                    else
                    {
                        // For in-place edits, the saved priority and stop-if-true flag are copied
                        // back onto the original rule object.
                        if (state.PriorityChanged)
                        {
                            state.OriginalRule.Priority = state.OriginalPriority;
                        }
                        if (state.StopIfTrueChanged)
                        {
                            ((IStopablePrePaintConditionalFormattingRule)state.OriginalRule).StopIfTrue = state.OriginalStopIfTrue;
                        }
                    }
                    state.Formatting.InvalidateUI();
                }
                else if (state.ChangeKind == Phase.Initial)
                {
                    // The edit added the whole formatting, so the formatting is removed from the
                    // sheet's model.
                    sheetView.Models.ConditionalFormattingModel.Remove(state.Formatting);
                    state.Formatting.InvalidateUI();
                }
                else if (state.ChangeKind == Phase.Complete)
                {
                    // The edit removed the original rule, so the rule is added back and its saved
                    // style is written into it again.
                    IConditionalFormattingRule rule = state.OriginalRule;
                    state.Formatting.AddRuleInternal(rule, true);
                    this.ApplyDifferentialFormat(spreadView.Owner, state, true);
                    state.Formatting.InvalidateUI();
                }
            }
            // Clearing states marks the action as undone for PerformUndoAction.
            this.states = null;
            return true;
        }
        return false;
    }

    /// <summary>
    /// With restoreOriginal true, writes Style and Gradient into the original rule's format; with
    /// false, writes PreviousStyle and PreviousGradient into the working rule's format. It does
    /// nothing under the legacy Style behavior, for non-highlight rules, or when the inner rule has
    /// no format conditions.
    /// </summary>
    private void ApplyDifferentialFormat(RalraNo spread, ConditionalFormattingState state, bool restoreOriginal = true)
    {
        IConditionalFormattingRule conditionalFormattingRule = restoreOriginal ? state.OriginalRule : state.Rule;
        bool flag = (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0;
        if (flag && conditionalFormattingRule is HighlightConditionalFormattingRule)
        {
            GrapeCity.Spreadsheet.ClassicCfRule conditionFormatting = (GrapeCity.Spreadsheet.ClassicCfRule)((HighlightConditionalFormattingRule)conditionalFormattingRule).InnerRule;
            if (conditionFormatting.GetFormatConditions() != null)
            {
                StyleFormat styleFormat = restoreOriginal ? state.Style : state.PreviousStyle;
                GradientFillEffect gradientFillEffect = restoreOriginal ? state.Gradient : state.PreviousGradient;
                ConditionalFormattingUtils.CopyToDifferentialFormat(spread.Workbook, conditionFormatting.Formatting, ref styleFormat, ref gradientFillEffect);
            }
        }
    }

    public override bool PerformUndoAction(object obj)
    {
        SpreadView spreadView = obj as SpreadView;
        if (spreadView == null || !spreadView.AllowUndoInternal)
        {
            return false;
        }
        if (this.states != null)
        {
            int num = this.states.Length;
            for (int i = 0; i < num; i++)
            {
                ConditionalFormattingState state = this.states[i];
                // Only states the edit affected are repainted; Running states with no recorded
                // change are skipped.
                if ((state.ChangeKind == Phase.Running && state.HasChanges) || state.ChangeKind == Phase.Initial || state.ChangeKind == Phase.Complete)
                {
                    state.Formatting.InvalidateUI();
                }
            }
            // On the first run states is non-null, so SaveUndoState returns true here.
            return this.SaveUndoState();
        }
        if (this.savedStates != null)
        {
            SheetView sheetView = spreadView.GetSheetView();
            // Redo restores states from savedStates, which also lets a following Undo run again.
            this.states = this.savedStates;
            int num2 = this.states.Length;
            for (int j = 0; j < num2; j++)
            {
                ConditionalFormattingState state2 = this.states[j];
                if (state2.ChangeKind == Phase.Running && state2.HasChanges)
                {
                    if (state2.RangesChanged)
                    {
                        // This mirrors Undo: the original rule leaves its old formatting and the
                        // working rule joins the current one.
                        state2.OriginalFormatting.Remove(state2.OriginalRule);
                        state2.Formatting.AddRuleInternal(state2.Rule, true);
                    }
                    if (state2.RuleReplaced)
                    {
                        state2.Formatting.Remove(state2.OriginalRule);
                        state2.Formatting.AddRuleInternal(state2.Rule, true);
                        this.ApplyDifferentialFormat(spreadView.Owner, state2, false);
                    }
                    else
                    {
                        if (state2.PriorityChanged)
                        {
                            // Priority and StopIfTrue read the working clone, so their values are
                            // copied onto the original rule object.
                            state2.OriginalRule.Priority = state2.Priority;
                        }
                        if (state2.StopIfTrueChanged)
                        {
                            ((IStopablePrePaintConditionalFormattingRule)state2.OriginalRule).StopIfTrue = state2.StopIfTrue;
                        }
                    }
                    state2.Formatting.InvalidateUI();
                }
                else if (state2.ChangeKind == Phase.Initial)
                {
                    // The working rule goes into the formatting, the formatting is added back to
                    // the sheet model, and the captured previous style is written into the rule.
                    state2.Formatting.Add(state2.Rule);
                    sheetView.Models.ConditionalFormattingModel.Add(state2.Formatting);
                    this.ApplyDifferentialFormat(spreadView.Owner, state2, false);
                    state2.Formatting.InvalidateUI();
                }
                else if (state2.ChangeKind == Phase.Complete)
                {
                    // The original rule is removed again, repeating the deletion.
                    state2.Formatting.Remove(state2.OriginalRule);
                    state2.Formatting.InvalidateUI();
                }
            }
            return true;
        }
        return false;
    }
}
