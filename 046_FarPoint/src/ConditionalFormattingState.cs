/*
 * Captures one conditional-formatting rule before an edit and tracks what the edit changes. The
 * main constructor keeps the passed rule, its priority, its stop-if-true flag and the formatting's
 * range list as originals. It then works on a clone of the rule and on clones of each range. The
 * Rule, Ranges, Priority and StopIfTrue setters record which kind of change happened.
 * ConditionalFormattingUndoAction reads these originals and flags to reverse or replay the edit,
 * and CompareTo orders states by original priority.
 */
using System;
using System.Collections.Generic;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using ConditionalFormatting = FarPoint.Win.Spread.ConditionalFormatting;

internal class ConditionalFormattingState : IComparable<ConditionalFormattingState>
{
    /// <summary>
    /// Starts at int.MaxValue, the same value Priority reports when there is no rule.
    /// </summary>
    private int originalPriority = int.MaxValue;

    private Phase changeKind = Phase.Running;

    /// <summary>
    /// One-way latch: once true it stays true, and assigning false never clears it.
    /// </summary>
    public bool IsModified
    {
        get
        {
            return this.isModified;
        }
        set
        {
            if (!this.isModified && this.isModified != value)
            {
                this.isModified = true;
            }
        }
    }

    public IConditionalFormattingRule Rule
    {
        get
        {
            return this.rule;
        }
        // Any assignment, even of the same rule, sets RuleReplaced, and undo then swaps the whole
        // rule back instead of restoring single properties.
        set
        {
            this.ruleReplaced = true;
            this.rule = value;
        }
    }

    public bool StopIfTrueChanged
    {
        get
        {
            return this.stopIfTrueChanged;
        }
    }

    /// <summary>
    /// A rule that is not an IStopablePrePaintConditionalFormattingRule always reads false here and
    /// ignores assignments, so StopIfTrueChanged stays false for it.
    /// </summary>
    public bool StopIfTrue
    {
        get
        {
            return this.rule is IStopablePrePaintConditionalFormattingRule && ((IStopablePrePaintConditionalFormattingRule)this.rule).StopIfTrue;
        }
        set
        {
            IConditionalFormattingRule current = this.rule;
            if (current is IStopablePrePaintConditionalFormattingRule && ((IStopablePrePaintConditionalFormattingRule)current).StopIfTrue != value)
            {
                ((IStopablePrePaintConditionalFormattingRule)current).StopIfTrue = value;
                this.stopIfTrueChanged = true;
            }
        }
    }

    public bool RuleReplaced
    {
        get
        {
            return this.ruleReplaced;
        }
    }

    public IConditionalFormattingRule OriginalRule
    {
        get
        {
            return this.originalRule;
        }
    }

    public ConditionalFormatting OriginalFormatting
    {
        get
        {
            return originalFormatting;
        }
    }

    public ConditionalFormatting Formatting
    {
        get
        {
            return this.formatting;
        }
    }

    public List<CellRange> OriginalRanges
    {
        get
        {
            return this.originalRanges;
        }
    }

    public bool RangesChanged
    {
        get
        {
            return this.rangesChanged;
        }
    }

    /// <summary>
    /// Compares by reference, so passing a new list with the same cells still sets RangesChanged,
    /// while editing the current list in place does not.
    /// </summary>
    public List<CellRange> Ranges
    {
        get
        {
            return this.ranges;
        }
        set
        {
            if (this.ranges != value)
            {
                this.ranges = value;
                this.rangesChanged = true;
            }
        }
    }

    public bool OriginalStopIfTrue
    {
        get
        {
            return originalStopIfTrue;
        }
    }

    internal int OriginalPriority
    {
        get
        {
            return originalPriority;
        }
        // Unlike the Priority setter, this records no change flag.
        set
        {
            if (originalPriority != value)
            {
                originalPriority = value;
            }
        }
    }

    public bool PriorityChanged
    {
        get
        {
            return priorityChanged;
        }
    }

    /// <summary>
    /// Reads and writes the working clone, so the original rule keeps its priority until undo or
    /// redo copies a value onto it. With no rule this reports int.MaxValue and ignores writes.
    /// </summary>
    public int Priority
    {
        get
        {
            if (this.rule != null)
            {
                return this.rule.Priority;
            }
            return int.MaxValue;
        }
        set
        {
            if (this.rule != null && this.rule.Priority != value)
            {
                this.rule.Priority = value;
                priorityChanged = true;
            }
        }
    }

    /// <summary>
    /// Undo reads this as follows: Running with changes restores edited properties, Initial removes
    /// the whole formatting from the sheet, and Complete adds the original rule back.
    /// </summary>
    public Phase ChangeKind
    {
        get
        {
            return this.changeKind;
        }
        set
        {
            if (ChangeKind != value)
            {
                this.changeKind = value;
            }
        }
    }

    public ConditionalFormattingState(SheetView sheetView, ConditionalFormatting formatting, IConditionalFormattingRule rule, StyleFormat style, GradientFillEffect gradient) : this(sheetView, formatting, rule, Phase.Running, style, gradient)
    {

    }

    /// <summary>
    /// Shares the other state's rule, range lists and flags instead of cloning them. The other
    /// state's current Formatting becomes OriginalFormatting, which is where undo puts the original
    /// rule back when RangesChanged is set.
    /// </summary>
    public ConditionalFormattingState(SheetView sheetView, ConditionalFormattingState other, ConditionalFormatting formatting)
    {
        this.sheetView = sheetView;
        this.changeKind = other.ChangeKind;
        this.formatting = formatting;
        this.isModified = other.IsModified;
        this.priorityChanged = other.PriorityChanged;
        this.originalPriority = other.OriginalPriority;
        this.rangesChanged = other.RangesChanged;
        this.originalRanges = other.OriginalRanges;
        this.ruleReplaced = other.ruleReplaced;
        this.rule = other.Rule;
        this.originalRule = other.OriginalRule;
        this.stopIfTrueChanged = other.StopIfTrueChanged;
        this.originalStopIfTrue = other.OriginalStopIfTrue;
        this.originalFormatting = other.Formatting;
        this.ranges = other.Ranges;
        this.style = other.Style;
        this.gradient = other.Gradient;
    }

    /// <summary>
    /// Keeps the passed rule as OriginalRule and a clone as the working Rule, so Priority and
    /// StopIfTrue edits touch only the clone. OriginalRanges points at the formatting's own list,
    /// while Ranges gets a clone of each entry.
    /// </summary>
    public ConditionalFormattingState(SheetView sheetView, ConditionalFormatting formatting, IConditionalFormattingRule rule, Phase changeKind, StyleFormat style, GradientFillEffect gradient)
    {
        this.sheetView = sheetView;
        this.formatting = formatting;
        this.originalRule = rule;
        originalPriority = rule == null ? int.MaxValue : rule.Priority;
        this.originalStopIfTrue = false;
        if (rule is IStopablePrePaintConditionalFormattingRule)
        {
            this.originalStopIfTrue = ((IStopablePrePaintConditionalFormattingRule)rule).StopIfTrue;
        }
        this.originalRanges = formatting?.RangesInternal;
        this.changeKind = changeKind;
        this.rule = ((rule == null && rule == null) ? null : (rule.Clone() as IConditionalFormattingRule));
        // If formatting or its range list is null, Ranges stays null.
        if (formatting != null && formatting.RangesInternal != null)
        {
            if (this.ranges == null)
            {
                this.ranges = new List<CellRange>();
            }
            for (int i = 0; i < formatting.RangesInternal.Count; i++)
            {
                this.ranges.Add(formatting.RangesInternal[i].Clone2());
            }
        }
        this.style = style;
        this.gradient = gradient;
    }

    /// <summary>
    /// Style, Gradient and IsModified are not counted, so a state whose only change is its style
    /// does not enter the Running branch of undo or redo.
    /// </summary>
    public bool HasChanges
    {
        get
        {
            return RangesChanged || RuleReplaced || PriorityChanged || StopIfTrueChanged;
        }
    }

    public StyleFormat Style
    {
        get
        {
            return this.style;
        }
        set
        {
            if (!this.style.Equals(value))
            {
                this.style = value;
            }
        }
    }

    public GradientFillEffect Gradient
    {
        get
        {
            return this.gradient;
        }
        set
        {
            if (!this.gradient.Equals(value))
            {
                this.gradient = value;
            }
        }
    }

    /// <summary>
    /// Filled by ConditionalFormattingUndoAction.SaveUndoState and written into the working rule on
    /// redo.
    /// </summary>
    internal StyleFormat PreviousStyle { get => this.previousStyle; set => this.previousStyle = value; }

    internal GradientFillEffect PreviousGradient { get => this.previousGradient; set => this.previousGradient = value; }

    public SheetView SheetView
    {
        get
        {
            return sheetView;
        }
        set
        {
            if (sheetView != value)
            {
                sheetView = value;
            }
        }
    }

    /// <summary>
    /// Orders by original priority, ascending: 2 against 5 gives -3, so the priority-2 state comes
    /// first.
    /// </summary>
    public int CompareTo(ConditionalFormattingState other)
    {
        return this.OriginalPriority - other.OriginalPriority;
    }

    private bool priorityChanged;

    private StyleFormat style;

    private GradientFillEffect gradient;

    private StyleFormat previousStyle;

    private GradientFillEffect previousGradient;

    private SheetView sheetView;

    private bool isModified;

    private IConditionalFormattingRule rule;

    private bool stopIfTrueChanged;

    private bool ruleReplaced;

    private IConditionalFormattingRule originalRule;

    private ConditionalFormatting originalFormatting;

    private ConditionalFormatting formatting;

    private List<CellRange> originalRanges;

    private bool rangesChanged;

    private List<CellRange> ranges;

    private bool originalStopIfTrue;
}
