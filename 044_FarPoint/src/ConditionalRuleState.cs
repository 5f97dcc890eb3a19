/*
 * Holds one conditional-formatting rule's before and after state for the manager dialog and for
 * ConditionalFormattingUndoAction. The main constructor keeps the source rule as OriginalRule and
 * clones it into Rule, so dialog edits go to the clone. It also records the source's priority,
 * StopIfTrue and a list of Clone2 copies of its ranges. The setters on Rule, RulePriority,
 * RuleStopIfTrue and OriginalRanges raise flags that HasChanges combines, and nothing here clears
 * them. The copy constructor carries all flags and values into a state for a new owner, with the
 * source's Owner becoming OriginalOwner.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

internal class ConditionalRuleState : IComparable<ConditionalRuleState>
{
    bool isChanged;
    public bool IsChanged
    {
        get
        {
            return isChanged;
        }
        set
        {
            // The flag only goes one way. false then true gives true, and true then false stays
            // true.
            if (!isChanged && isChanged != value)
            {
                isChanged = true;
            }
        }
    }

    IConditionalFormattingRule rule;
    public IConditionalFormattingRule Rule
    {
        get { return rule; }
        // Any assignment, even of the same rule, counts as a replacement.
        set { ruleReplaced = true; rule = value; }
    }

    bool stopIfTrueChanged;
    public bool StopIfTrueChanged
    {
        get { return stopIfTrueChanged; }
    }

    public bool RuleStopIfTrue
    {
        // Rules that don't support StopIfTrue read as false.
        get { return rule is IStopablePrePaintConditionalFormattingRule ? ((IStopablePrePaintConditionalFormattingRule)rule).StopIfTrue : false; }
        set 
        { 
            // Writes through to the cloned rule and flags the change only when the value differs.
            // For rules without StopIfTrue this does nothing.
            if(rule is IStopablePrePaintConditionalFormattingRule && ((IStopablePrePaintConditionalFormattingRule)rule).StopIfTrue != value)
            {
                ((IStopablePrePaintConditionalFormattingRule)rule).StopIfTrue = value;
                stopIfTrueChanged = true;
            }
        }
    }

    bool ruleReplaced;
    public bool RuleReplaced
    {
        get { return ruleReplaced; }
    }

    IConditionalFormattingRule originalRule;
    public IConditionalFormattingRule OriginalRule
    {
        get { return originalRule; }
    }

    ConditionalFormatting originalOwner;
    public ConditionalFormatting OriginalOwner
    {
        get { return originalOwner; }
    }

     ConditionalFormatting owner;
     public ConditionalFormatting Owner
     {
         get { return owner; }
     }

    List<CellRange> ranges;
    public List<CellRange> Ranges
    {
        get { return ranges; }
    }

    bool rangesChanged;
    public bool RangesChanged
    {
        get { return rangesChanged; }
    }

    List<CellRange> originalRanges;
    public List<CellRange> OriginalRanges
    {
        get { return originalRanges; }
        set 
        { 
            // List comparison here is by reference, so assigning a different list with equal
            // ranges still sets rangesChanged.
            if(originalRanges != value)
            {
                originalRanges = value;
                rangesChanged = true;
            }
        
        }
    }

    bool originalStopIfTrue;
    public bool OriginalStopIfTrue
    {
        get { return originalStopIfTrue; }
    }

    /// <summary>
    /// Int32.MaxValue stands for "no rule". The constructors overwrite it.
    /// </summary>
    int originalPriority = Int32.MaxValue;
    internal int OriginalPriority
    {
        get
        {
            return originalPriority;
        }
        set
        {
            // Unlike RulePriority, this setter never raises priorityChanged.
            if (originalPriority != value)
            {
                originalPriority = value;
            }
        }
    }

    bool priorityChanged;
    public bool PriorityChanged
    {
        get { return priorityChanged; }
    }

    public int RulePriority
    {
        get 
        {
            if (rule != null)
            {
                return rule.Priority;
            }
            else
            {
                return Int32.MaxValue;
            }
        }

        set 
        { 
            // Changes the clone's priority and flags it. With no rule the setter is ignored and
            // the getter returns Int32.MaxValue.
            if(rule != null && rule.Priority != value)
            {
                rule.Priority = value;
                priorityChanged = true;
            }

        }
    }

    /// <summary>
    /// Left is the default kind, and the five-argument constructor passes it explicitly.
    /// </summary>
    Orientation2 changeKind = Orientation2.Left;
    public Orientation2 ChangeKind
    {
        get { return changeKind; }
        set 
        { 
            if(ChangeKind != value)
            {
                changeKind = value;
            }
        }
    }

    public ConditionalRuleState(SheetView sheet, ConditionalFormatting formatting, IConditionalFormattingRule sourceRule, GrapeCity.Spreadsheet.StyleFormat format, GrapeCity.Spreadsheet.GradientFillEffect gradient):this(sheet, formatting, sourceRule, Orientation2.Left, format, gradient)
    {
    }

    public ConditionalRuleState(SheetView sheet, ConditionalRuleState source, ConditionalFormatting formatting)
    {
        // Rule, OriginalRule and both range lists are shared with the source, not copied. The new
        // state differs only in SheetView, Owner and OriginalOwner.
        sheetView = sheet;
        changeKind = source.ChangeKind;
        owner = formatting;
        this.isChanged = source.IsChanged;
        this.priorityChanged = source.PriorityChanged;
        originalPriority = source.OriginalPriority;
        this.rangesChanged = source.RangesChanged;
        this.ranges = source.Ranges;
        this.ruleReplaced = source.RuleReplaced;
        rule = source.Rule;
        originalRule = source.OriginalRule;
        this.stopIfTrueChanged = source.StopIfTrueChanged;
        this.originalStopIfTrue = source.OriginalStopIfTrue;
        originalOwner = source.Owner;
        this.originalRanges = source.OriginalRanges;
        this.styleFormat = source.StyleFormat;
        this.gradientFill = source.GradientFill;
    }

    /// <summary>
    /// Clones the source rule so edits stay off the live rule until applied. With a null
    /// formatting, Ranges and OriginalRanges are left null.
    /// </summary>
    public ConditionalRuleState(SheetView sheet, ConditionalFormatting formatting, IConditionalFormattingRule sourceRule, Orientation2 kind, GrapeCity.Spreadsheet.StyleFormat format, GrapeCity.Spreadsheet.GradientFillEffect gradient)
    {
        this.sheetView = sheet;
        owner = formatting;
        originalRule = sourceRule;

        // A null source rule gives priority Int32.MaxValue, StopIfTrue false and a null Rule.
        originalPriority = sourceRule == null ? int.MaxValue : sourceRule.Priority;

        originalStopIfTrue = false;
        if (sourceRule is IStopablePrePaintConditionalFormattingRule)
        {
            originalStopIfTrue = ((IStopablePrePaintConditionalFormattingRule)sourceRule).StopIfTrue;
        }
        // Ranges aliases the formatting's live range list. OriginalRanges instead gets Clone2
        // copies taken now, which serve as the before snapshot.
        ranges = formatting == null ? null : formatting.RangesInternal;
        changeKind = kind;
        // If Clone returns something that isn't an IConditionalFormattingRule, the as cast leaves
        // Rule null.
        rule = sourceRule == null ? null : sourceRule.Clone() as IConditionalFormattingRule;
        if (formatting != null && formatting.RangesInternal != null)
        {
            if (originalRanges == null)
            {
                originalRanges = new List<CellRange>();
            }

            for (int i = 0; i < formatting.RangesInternal.Count; i++)
            {
                originalRanges.Add(formatting.RangesInternal[i].Clone2());
            }
        }
        styleFormat = format;
        gradientFill = gradient;
    }

    public bool HasChanges
    {
        get
        {
            // IsChanged takes no part here. Only the four flags raised by the setters count.
            return RangesChanged || RuleReplaced || PriorityChanged || StopIfTrueChanged;
        }
    }

    GrapeCity.Spreadsheet.StyleFormat styleFormat;
    public GrapeCity.Spreadsheet.StyleFormat StyleFormat
    {
        get
        {
            return styleFormat;
        }
        set
        {
            // Assignment is skipped when Equals reports the value unchanged. Either way, no change
            // flag is raised.
            if (!styleFormat.Equals(value))
            {
                styleFormat = value;
            }
        }
    }

    GrapeCity.Spreadsheet.GradientFillEffect gradientFill;
    public GrapeCity.Spreadsheet.GradientFillEffect GradientFill 
    {
        get
        {
            return gradientFill;
        }
        set
        {
            if (!gradientFill.Equals(value))
            {
                gradientFill = value;
            }
        }
    }

    SheetView sheetView;
    public SheetView SheetView
    {
        get { return sheetView; }
        set
        {
            if (sheetView != value)
            {
                sheetView = value;
            }
        }
    }

    public int CompareTo(ConditionalRuleState other)
    {
        // Sorts ascending by the priority captured at creation. For example, 2 against 5 gives -3.
        // A state with no rule has Int32.MaxValue and sorts after rules with positive priorities.
        return OriginalPriority - other.OriginalPriority;
    }
}
