using System;
using BRASATEC.Data.Legacy;

namespace BRASATEC.Data.CBC
{
    /// <summary>
    /// Extension methods for conversions between legacy and BRASATEC-CBC versions of some data classes
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Convert a legacy constraint comparator to a CBC constraint comparator
        /// </summary>
        /// <param name="lcomp">legacy comparator</param>
        /// <returns>CBC comparator</returns>
        public static ConstraintComparator ToCBCComparator(this LegacyConstraintFile.ConstraintComparator lcomp)
        {
            switch (lcomp)
            {
                case LegacyConstraintFile.ConstraintComparator.GreaterThan:
                    return ConstraintComparator.GreaterThan;
                case LegacyConstraintFile.ConstraintComparator.LessThan:
                    return ConstraintComparator.LessThan;
                // Only the two comparators are mapped; any other value throws ArgumentException.
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Convert a legacy constraint to a CBC constraint
        /// </summary>
        /// <param name="lcon">legacy constraint</param>
        /// <returns>CBC constraint</returns>
        public static Constraint ToCBCConstraint(this LegacyConstraintFile.Constraint lcon)
        {
            switch (lcon.Type)
            {
                case LegacyConstraintFile.ConstraintType.Level:
                    // The as-cast relies on Type matching the runtime subclass; a mismatch gives
                    // null and then a NullReferenceException.
                    LegacyConstraintFile.LevelConstraint lc = lcon as LegacyConstraintFile.LevelConstraint;
                    return new LevelConstraint(lc.Attribute, lc.Level1, lc.Level2);
                case LegacyConstraintFile.ConstraintType.LinearZero:
                    LegacyConstraintFile.LinearZeroConstraint lzc = lcon as LegacyConstraintFile.LinearZeroConstraint;
                    // The comparator is converted too, so an unmapped comparator throws
                    // ArgumentException from here.
                    return new LinearZeroConstraint(lzc.Attribute, lzc.Comparator.ToCBCComparator());
                case LegacyConstraintFile.ConstraintType.TwoLinears:
                    LegacyConstraintFile.TwoLinearsConstraint tlc = lcon as LegacyConstraintFile.TwoLinearsConstraint;
                    return new TwoLinearsConstraint(tlc.Attribute1, tlc.Comparator.ToCBCComparator(), tlc.Attribute2);
                default:
                    // Unknown constraint types throw instead of being dropped.
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Convert a legacy chioce tast type to a CBC choice task type
        /// </summary>
        /// <param name="ltype">legacy type</param>
        /// <returns>CBC type</returns>
        public static ChoiceTaskType ToCBCChoiceTaskType(this LegacyAttributeFile.ChoiceTaskType ltype)
        {
            switch (ltype)
            {
                case LegacyAttributeFile.ChoiceTaskType.Random:
                    return ChoiceTaskType.Random;
                case LegacyAttributeFile.ChoiceTaskType.Fixed:
                    return ChoiceTaskType.Fixed;
                // Only Random and Fixed are mapped; other task types throw ArgumentException.
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Convert a legacy choice task list item to a CBC one
        /// </summary>
        /// <param name="litem">legacy list item</param>
        /// <returns>CBC list item</returns>
        public static CBCData.ChoiceTaskListItem ToCBCChoiceTaskListItem(this LegacyAttributeFile.ChoiceTaskListItem litem)
        {
            // TaskLabel and IncludeTask are copied as they are; only the task type is converted.
            return new CBCData.ChoiceTaskListItem(litem.TaskLabel, litem.TaskType.ToCBCChoiceTaskType(), litem.IncludeTask);
        }

        /// <summary>
        /// Convert a legacy choice task list item list to a CBC choice task list item list
        /// </summary>
        /// <param name="alitems">legacy list item list</param>
        /// <returns>CBC list item list</returns>
        public static CBCData.ChoiceTaskListItem[] ToCBCChoiceTaskListItemList(this LegacyAttributeFile.ChoiceTaskListItem[] alitems)
        {
            // The new array keeps the same length and order as the legacy one; an empty input
            // gives an empty array and a null input throws.
            CBCData.ChoiceTaskListItem[] newlitems = new CBCData.ChoiceTaskListItem[alitems.Length];
            for (int i=0; i<newlitems.Length;i++)
            {
                // A null element throws, and one bad task type stops the whole conversion.
                newlitems[i] = alitems[i].ToCBCChoiceTaskListItem();
            }
            return newlitems;
        }
    }
}
