/*
 * Combines several child conditional-format rules that draw or measure cell text into one rule,
 * evaluating them over a priority-sorted array. Screen painting, PDF painting and plain evaluation
 * all walk the array in order, and so does preferred-size measuring. Once a data bar child
 * succeeds, later data bar children are skipped, and icon set children are handled the same way.
 * The StopPainting flag of the combined result comes from the child with the smallest Priority
 * value. The ShowConditionalFormatOnly setting is kept in a local field or passed through to the
 * worksheet rule adapter, and it is saved through ISerializable and through XML attributes.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Security;
using System.Xml;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.CellType;

using GcSs = GrapeCity.Spreadsheet;
using IO = System.IO;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Defines the format of the cell when some preconditions are met.
    /// </summary>
    [Serializable]
    public class PrePaintTextConditionalFormattingRule : ConditionalFormattingRule, IPrePaintConditionalRule, IPrePaintTextConditionalFormattingRule, IPdfPrintableRule
    {
        #region Fields

        /// <summary>
        /// Set only by the array constructor from CheckIfRulesCanPrint, and returned as
        /// IPdfPrintableRule.CanPrint. The field is not serialized, so a deserialized or
        /// copy-constructed instance reports false.
        /// </summary>
        [NonSerialized]
        private bool ruleInUse = false;
        /// <summary>
        /// Child rules held in RuleComparer order. The field is not serialized, so after
        /// deserialization it is null and every evaluation method returns its starting result
        /// unchanged.
        /// </summary>
        [NonSerialized]
        private IPrePaintTextConditionalFormattingRule[] rules;

        /// <summary>
        /// Written to the serialization stream under the save-version key by GetObjectData.
        /// </summary>
        const int save_version = 0;
        /// <summary>
        /// Backing value for ShowConditionalFormatOnly, used only when UseSpreadCommonData is
        /// false.
        /// </summary>
        private bool _showCFOnly;

        #endregion

        /// <summary>
        /// Gets the rule effecting information.
        /// </summary>
        /// <param name="appearance">The appearance.</param>
        /// <param name="value">The object.</param>
        /// <param name="isSelected">if set to <c>true</c> [is selected].</param>
        /// <param name="isLocked">if set to <c>true</c> [is locked].</param>
        /// <param name="zoomFactor">The zoom factor.</param>
        /// <returns>
        /// PrePaintTextResult.
        /// </returns>
        public virtual PrePaintTextResult GetRuleEffectingInfo(Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            // Evaluation only: there is no Graphics, the bounds are Rectangle.Empty, isPainting is
            // false and no executed result is passed, so children are asked for their effect but
            // nothing is drawn.
            return GetRuleEffectingInfo(null, Rectangle.Empty, appearance, value, isSelected, isLocked, zoomFactor, false, GcSs.CfExecutedResult.Empty);
        }

        /// <summary>
        /// The explicit interface member forwards to the internal virtual overload, so subclasses
        /// override a single method for both entry points.
        /// </summary>
        PrePaintTextResult IPrePaintConditionalRule.GetRuleEffectingInfo(Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, GcSs.CfExecutedResult result)
        {
            return GetRuleEffectingInfo(appearance, value, isSelected, isLocked, zoomFactor, result);
        }

        internal virtual PrePaintTextResult GetRuleEffectingInfo(Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, GcSs.CfExecutedResult result)
        {
            // Same as the public overload, but it forwards the caller's executed result to
            // children that accept one.
            return GetRuleEffectingInfo(null, Rectangle.Empty, appearance, value, isSelected, isLocked, zoomFactor, false, result);
        }

        /// <summary>
        /// Paints the cell.
        /// </summary>
        /// <param name="g">The graphics.</param>
        /// <param name="r">The rectangle.</param>
        /// <param name="appearance">The appearance.</param>
        /// <param name="value">The object.</param>
        /// <param name="isSelected">if set to <c>true</c> [is selected].</param>
        /// <param name="isLocked">if set to <c>true</c> [is locked].</param>
        /// <param name="zoomFactor">The zoom factor.</param>
        /// <returns>PrePaintTextResult.</returns>
        public virtual PrePaintTextResult PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            // Drawing path: isPainting is true, so each child paints into g within r.
            return GetRuleEffectingInfo(g, r, appearance, value, isSelected, isLocked, zoomFactor, true, GcSs.CfExecutedResult.Empty);
        }


        /// <summary>
        /// Gets the rule effecting information.
        /// </summary>
        /// <param name="g">The graphics.</param>
        /// <param name="r">The rectangle.</param>
        /// <param name="appearance">The appearance.</param>
        /// <param name="value">The object.</param>
        /// <param name="isSelected">if set to <c>true</c> [is selected].</param>
        /// <param name="isLocked">if set to <c>true</c> [is locked].</param>
        /// <param name="zoomFactor">The zoom factor.</param>
        /// <param name="isPainting">if set to <c>true</c> [is painting].</param>
        /// <returns>PrePaintTextResult.</returns>
        private PrePaintTextResult GetRuleEffectingInfo(
            Graphics g,
            Rectangle r,
            Appearance appearance,
            object value,
            bool isSelected,
            bool isLocked,
            float zoomFactor,
            bool isPainting,
            GcSs.CfExecutedResult result)
        {
            // The combined bounds start as r and are narrowed by each child's bounds. For example,
            // r = (0,0,100,20) and a child bounds of (20,0,80,20) leave (20,0,80,20). When nothing
            // is painted, the bounds stay r.
            PrePaintTextResult e_result = new PrePaintTextResult(r, false);
            if (this.rules != null)
            {

                // Smaller Priority values take precedence. Only the child with the smallest value
                // seen so far decides StopPainting.
                int lowestPriority = int.MaxValue;
                bool stopPainting = false;
                bool hasXlBarRule = false;
                bool hasXlIconRule = false;
                for (int i = 0, Length = this.rules.Length; i < Length; i++)
                {
                    IPrePaintTextConditionalFormattingRule rule = this.rules[i];
                    Type rttpe = rule.GetType();
                    if (rule != null)
                    {
                        // After a data bar child has succeeded, later data bar children are passed
                        // over. Because the array is sorted, the first successful one in comparer
                        // order wins. The icon set check below works the same way.
                        if (hasXlBarRule && RuleComparer.DatabarRuleType.IsAssignableFrom(rttpe))
                        {
                            continue;
                        }
                        if (hasXlIconRule && RuleComparer.IconSetRuleType.IsAssignableFrom(rttpe))
                        {
                            continue;
                        }
                        PrePaintTextResult result2 = null;
                        // There are three dispatch paths. Evaluation calls GetRuleEffectingInfo.
                        // Painting passes the executed result to children that implement
                        // IPrePaintConditionalRule, and the rest use the plain PaintCell.
                        if (!isPainting)
                        {
                            result2 = rule.GetRuleEffectingInfo(appearance, value, isSelected, isLocked, zoomFactor);
                        }
                        else if (rule is IPrePaintConditionalRule)
                        {
                            result2 = (rule as IPrePaintConditionalRule).PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor, result);
                        }
                        else
                        {
                            result2 = rule.PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor);
                        }
                        // Only a successful child sets a skip flag, so a data bar that did not
                        // apply does not block a later one. Because of the else-if, a type that
                        // matches both kinds sets only the data bar flag.
                        if (result2.Success)
                        {
                            if (!hasXlBarRule && RuleComparer.DatabarRuleType.IsAssignableFrom(rttpe))
                            {
                                hasXlBarRule = true;
                            }
                            else if (!hasXlIconRule && RuleComparer.IconSetRuleType.IsAssignableFrom(rttpe))
                            {
                                hasXlIconRule = true;
                            }
                        }

                        // Bounds are narrowed only while painting with a real Graphics. In
                        // evaluation mode the result keeps the caller's rectangle.
                        if (isPainting && g != null)
                        {
                            e_result.Bounds = Rectangle.Intersect(e_result.Bounds, result2.Bounds);
                        }

                        // This is checked whether or not the child succeeded, and the comparison
                        // is strict, so ties keep the earlier child. For example, priorities 3, 1,
                        // 1 take StopPainting from the second child.
                        if (rule.Priority < lowestPriority)
                        {
                            stopPainting = result2.StopPainting;
                            lowestPriority = rule.Priority;
                        }
                    }
                }

                // If rules is non-empty but no child updated the flag, false is stored.
                e_result.StopPainting = stopPainting;
            }

            return e_result;
        }

        /// <summary>
        /// Gets the preferred size.
        /// </summary>
        ///
        /// <param name="g">The graphics.</param>
        /// <param name="size">The size.</param>
        /// <param name="appearance">The appearance.</param>
        /// <param name="value">The object.</param>
        /// <param name="zoomFactor">The zoom factor.</param>
        /// <param name="showCFOnly">The show C f only.</param>
        /// <returns>System.Drawing.Size.</returns>
        public virtual Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor, bool showCFOnly)
        {
            // Public entry point with no executed result, using CfExecutedResult.Empty.
            return GetPreferredSize(g, size, appearance, value, zoomFactor, showCFOnly, GcSs.CfExecutedResult.Empty);
        }

        Size IPrePaintConditionalRule.GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor, bool showCFOnly, GcSs.CfExecutedResult result)
        {
            // Interface entry point that passes the executed result through to the internal
            // overload.
            return GetPreferredSize(g, size, appearance, value, zoomFactor, showCFOnly, result);
        }

        internal virtual Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor, bool showCFOnly, GcSs.CfExecutedResult result)
        {
            if (this.rules != null)
            {
                // Works on a copy so the entries can be set to null to mark excluded children
                // without touching this.rules. The copy is shallow and the rule objects are
                // shared.
                IPrePaintTextConditionalFormattingRule[] rulesList = new IPrePaintTextConditionalFormattingRule[this.rules.Length];
                Array.Copy(this.rules, rulesList, this.rules.Length);
                int lowestPriority = int.MaxValue;
                bool hasXlBarRule = false;
                bool hasXlIconRule = false;

                for (int i = 0; i < rulesList.Length; i++)
                {
                    IPrePaintTextConditionalFormattingRule rule = rulesList[i];
                    Type rttpe = rule.GetType();
                    // Children that are skipped because a data bar or icon set already succeeded
                    // are nulled, so the second pass leaves them out of the size.
                    if (rule == null || (hasXlBarRule && RuleComparer.DatabarRuleType.IsAssignableFrom(rttpe))
                        || (hasXlIconRule && RuleComparer.IconSetRuleType.IsAssignableFrom(rttpe)))
                    {
                        rulesList[i] = null;
                    }
                    else
                    {
                        // Evaluated as not selected and not locked. Selection and lock state do
                        // not take part in sizing.
                        PrePaintTextResult result2 = (rule is IPrePaintConditionalRule) ? (rule as IPrePaintConditionalRule).GetRuleEffectingInfo(appearance, value, false, false, zoomFactor, result) : rule.GetRuleEffectingInfo(appearance, value, false, false, zoomFactor);
                        if (result2.Success)
                        {
                            // The caller's showCFOnly is replaced by the StopPainting of the
                            // successful child with the smallest Priority. If no child succeeds,
                            // the caller's value passes through unchanged.
                            if (rule.Priority < lowestPriority)
                            {
                                lowestPriority = rule.Priority;
                                showCFOnly = result2.StopPainting;
                            }
                            if (!hasXlBarRule && RuleComparer.DatabarRuleType.IsAssignableFrom(rttpe))
                            {
                                hasXlBarRule = true;
                            }
                            else if (!hasXlIconRule && RuleComparer.IconSetRuleType.IsAssignableFrom(rttpe))
                            {
                                hasXlIconRule = true;
                            }
                        }
                        else
                        {
                            // Children that do not apply to this value are removed from sizing.
                            rulesList[i] = null;
                        }
                    }
                }

                // The size is chained through the remaining children in array order, and each
                // child receives the previous child's output. For example, a start of 50x20 might
                // become 60x20 after the first child and 60x24 after the second.
                for (int i = 0; i < rulesList.Length; i++)
                {
                    IPrePaintTextConditionalFormattingRule rule = rulesList[i];
                    if (rule != null)
                    {
                        size = (rule is IPrePaintConditionalRule) ? (rule as IPrePaintConditionalRule).GetPreferredSize(g, size, appearance, value, zoomFactor, showCFOnly, result) : rule.GetPreferredSize(g, size, appearance, value, zoomFactor, showCFOnly);
                    }
                }
            }
            return size;
        }

        /// <summary>
        /// Picks the font in this precedence: the selection font when the appearance contains a
        /// selection, then the lock font for locked cells, then the null-value font for a null
        /// value, then the appearance font. EditBaseCellType.DefaultFont is the last resort when
        /// Font is null.
        /// </summary>
        internal Font ResolveFont(Appearance c, bool isLocked, object v)
        {
            if (c.ContainsSelection && c.SelectionFont != null)
            {
                return c.SelectionFont;
            }
            else if (isLocked && c.LockFont != null)
            {
                return c.LockFont;
            }
            else if (v == null && c.NullFont != null)
            {
                return c.NullFont;
            }
            else if (c.Font == null)
            {
                return EditBaseCellType.DefaultFont;
            }
            return c.Font;
        }

        /// <summary>
        /// Returns all  rules in the <see cref="PrePaintTextConditionalFormattingRule"/>.
        /// </summary>
        /// <returns>Null if there is no rules in the collection.</returns>
        public virtual IPrePaintTextConditionalFormattingRule[] GetAllRules()
        {
            // Callers get null, not an empty array, when there are no children.
            if (rules == null || rules.Length == 0)
            {
                return null;
            }

            // Returns a copy so callers cannot reorder or replace the internal array, though the
            // rule objects themselves are shared.
            IPrePaintTextConditionalFormattingRule[] rulesList = new IPrePaintTextConditionalFormattingRule[this.rules.Length];
            Array.Copy(rules, rulesList, rules.Length);
            return rulesList;
        }

        /// <summary>
        /// True only when the list is non-null and every element implements IPdfPrintableRule with
        /// CanPrint true. A null list gives false, and an empty list gives true.
        /// </summary>
        private bool CheckIfRulesCanPrint(IList rules)
        {
            if (rules != null)
            {
                foreach (IConditionalFormattingRule rule in rules)
                {
                    IPdfPrintableRule cfrule = rule as IPdfPrintableRule;

                    if (cfrule != null)
                    {
                        if (!cfrule.CanPrint)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the combination rule.
        /// </summary>
        /// <value>The rules.</value>
        internal IPrePaintTextConditionalFormattingRule[] Rules
        {
            get
            {
                // Returns the internal array itself, not a copy, unlike GetAllRules.
                return this.rules;
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="PrePaintTextConditionalFormattingRule"/> class.
        /// </summary>
        protected PrePaintTextConditionalFormattingRule() : base()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrePaintTextConditionalFormattingRule"/> class.
        /// </summary>
        /// <param name="newRules">The new rules.</param>
        internal PrePaintTextConditionalFormattingRule(IPrePaintTextConditionalFormattingRule[] newRules)
        {
            // Sorts only when the input is out of order. An already ordered array is stored as
            // given and stays shared with the caller. List.Sort is not stable, so children that
            // compare equal can change their relative order.
            if (IsSorted(newRules) == false)
            {
                List<IPrePaintTextConditionalFormattingRule> sortingList = new List<IPrePaintTextConditionalFormattingRule>(newRules);
                sortingList.Sort(new Comparison<IPrePaintTextConditionalFormattingRule>(RuleComparer.Instance.Compare));
                this.rules = sortingList.ToArray();
            }
            else
            {
                this.rules = newRules;
            }
            // PDF printing is enabled only if every child can print.
            ruleInUse = CheckIfRulesCanPrint(this.rules);
        }


        internal PrePaintTextConditionalFormattingRule(PrePaintTextConditionalFormattingRule c)
            : base(c)
        {
            // ShowConditionalFormatOnly is copied while the base-class suspendDepth counter is
            // raised, and the counter is restored right after.
            this.suspendDepth++;
            this.ShowConditionalFormatOnly = c.ShowConditionalFormatOnly;
            this.suspendDepth--;
        }

        /// <summary>
        /// Compares adjacent pairs with RuleComparer. A null array or one with fewer than two
        /// entries counts as sorted. For example, with three rules, a comparison of rule 0 against
        /// rule 1 that returns a positive value gives false.
        /// </summary>
        internal static bool IsSorted(IPrePaintTextConditionalFormattingRule[] rules)
        {
            if (rules == null || rules.Length < 2)
            {
                return true;
            }
            for (int i = 1; i < rules.Length; i++)
            {
                if (RuleComparer.Instance.Compare(rules[i - 1], rules[i]) > 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrePaintTextConditionalFormattingRule"/> class from serialization.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected PrePaintTextConditionalFormattingRule(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The property is restored under the same raised suspendDepth as in the copy
            // constructor. The key names must match those written by GetObjectData.
            this.suspendDepth++;
            int version = info.GetInt32("PrePaintTextConditionalFormattingRuleSaveVersion");
            ShowConditionalFormatOnly = info.GetBoolean("ShowConditionalFormatOnly");
            this.suspendDepth--;
        }


        /// <summary>
        ///     Populates a serialization info object with the data needed to serialize the PrePaintTextConditionalFormattingRule.
        /// </summary>
        /// <param name="info">The object to be populated with serialization information.</param>
        /// <param name="context">The destination context of the serialization.</param>        
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // The version is stored alongside the setting so the deserialization constructor can
            // read it back under the same key.
            info.AddValue("PrePaintTextConditionalFormattingRuleSaveVersion", save_version);
            info.AddValue("ShowConditionalFormatOnly", ShowConditionalFormatOnly);
        }

        internal override void WriteXmlAttributes(XmlTextWriter spvFile)
        {
            base.WriteXmlAttributes(spvFile);

            // The attribute is written only when the setting is true. On reading, a missing
            // attribute leaves the default of false.
            if (ShowConditionalFormatOnly)
            {
                spvFile.WriteAttributeString("showCFOnly", bool.TrueString);
            }
        }

        internal override void ReadXmlAttribute(System.Xml.XmlNodeReader reader)
        {
            string name = reader.Name;

            switch (name)
            {
                case "showCFOnly":
                    // bool.Parse accepts "True" or "False" in any letter case and throws
                    // FormatException for other text.
                    this.ShowConditionalFormatOnly = bool.Parse(reader.Value);
                    break;
                default:
                    // Any other attribute is handled by the base rule.
                    base.ReadXmlAttribute(reader);
                    break;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show conditional format only].
        /// </summary>
        /// <value><c>true</c> if [show conditional format only]; otherwise, <c>false</c>.</value>
        [DefaultValue(false)]
        public bool ShowConditionalFormatOnly
        {
            get
            {
                // With common data, the value comes from the worksheet adapter: ShowIconOnly for a
                // CfRuleAdapter2, otherwise the inverse of the data bar adapter's ShowValue.
                if (this.UseSpreadCommonData)
                {
                    return worksheetRule is CfRuleAdapter2 ? (worksheetRule as CfRuleAdapter2).ShowIconOnly : !(worksheetRule as DatabarCfRuleAdapter).ShowValue;
                }
                return _showCFOnly;
            }

            set
            {
                // Assigning the current value does nothing and raises no change notification.
                if (this.ShowConditionalFormatOnly != value)
                {
                    if (this.UseSpreadCommonData)
                    {
                        if (worksheetRule is CfRuleAdapter2)
                        {
                            (worksheetRule as CfRuleAdapter2).ShowIconOnly = value;
                        }
                        else
                        {
                            (worksheetRule as DatabarCfRuleAdapter).ShowValue = !value;
                        }
                    }
                    else
                    {
                        _showCFOnly = value;
                    }
                    // Raised after the new value is stored, in either storage mode.
                    this.OnPropertyChanged("ShowConditionalFormatOnly");
                }
            }
        }


        internal override GcSs.CfRule CreateWorksheetRule()
        {
            // The worksheet-side rule is an adapter that wraps this instance.
            return new CfRuleAdapter(this);
        }

        #region IPdfPrintableRule Members

        /// <summary>
        /// Reflects the printability checked when the rule array was built.
        /// </summary>
        bool IPdfPrintableRule.CanPrint =>  this.ruleInUse; 

        PrePaintTextResult IPdfPrintableRule.PaintCell(FarPoint.PDF.PdfGraphics g, RectangleF r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            // The float rectangle is rounded coordinate by coordinate to start the combined
            // bounds.
            PrePaintTextResult e_result = new PrePaintTextResult(Rectangle.Round(r), false);
            if (this.rules != null)
            {
                int lowestPriority = int.MaxValue;
                bool stopPainting = false;
                bool hasXlBarRule = false;
                bool hasXlIconRule = false;
                // Follows the same skip and priority logic as the screen path, but each element is
                // driven through its PDF PaintCell.
                foreach (IPdfPrintableRule rule in this.rules)
                {
                    Type rttpe = rule.GetType();
                    if (rule != null)
                    {
                        if (hasXlBarRule && RuleComparer.DatabarRuleType.IsAssignableFrom(rttpe))
                        {
                            continue;
                        }
                        if (hasXlIconRule && RuleComparer.IconSetRuleType.IsAssignableFrom(rttpe))
                        {
                            continue;
                        }
                        PrePaintTextResult result = rule.PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor);
                        if (result.Success)
                        {
                            if (!hasXlBarRule && RuleComparer.DatabarRuleType.IsAssignableFrom(rttpe))
                            {
                                hasXlBarRule = true;
                            }
                            else if (!hasXlIconRule && RuleComparer.IconSetRuleType.IsAssignableFrom(rttpe))
                            {
                                hasXlIconRule = true;
                            }
                        }
                        // Unlike the screen path, the bounds are always narrowed, since the PDF
                        // graphics is not checked for null.
                        e_result.Bounds = Rectangle.Intersect(e_result.Bounds, result.Bounds);

                        // Priority is read through IConditionalFormattingRule because the loop
                        // variable is typed as IPdfPrintableRule.
                        if (((IConditionalFormattingRule)rule).Priority < lowestPriority)
                        {
                            stopPainting = result.StopPainting;
                            lowestPriority = ((IConditionalFormattingRule)rule).Priority;
                        }
                    }
                }

                e_result.StopPainting = stopPainting;
            }

            return e_result;
        }

        #endregion

        #region IPrePaintConditionalRule Members

        PrePaintTextResult IPrePaintConditionalRule.PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, GcSs.CfExecutedResult result)
        {
            // The interface painting entry forwards to the internal overload so that subclasses
            // can override it.
            return PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor, result);
        }

        internal virtual PrePaintTextResult PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor, GcSs.CfExecutedResult result)
        {
            // Runs the shared loop in painting mode and passes the executed result to each child.
            return this.GetRuleEffectingInfo(g, r, appearance, value, isSelected, isLocked, zoomFactor, true, result);
        }

        #endregion
    }
}
