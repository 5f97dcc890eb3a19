/*
 * Nested helpers of RalraNo for design-time editing, tag scanning, sheet events and touch
 * tracking. ButtonDrawModeEditor shows a drop-down checklist of six button draw options in a
 * property grid. EditValue ticks the items whose flags are set in the current value and waits for
 * the drop-down to close. It then joins the checked labels, in a fixed order, into one
 * comma-separated string, and ApplyDrawModes turns that string back into a flag combination
 * written through the property descriptor. SlashEscapeHelper finds slash-prefixed tags in text,
 * skipping any whose slash is escaped by an odd run of slashes before it; the other types are a
 * sheet-carrying event argument, a mutable bag of touch-strip state and delegate signatures.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace FarPoint.Win.Spread {
    public partial class RalraNo
    {
        #region encapsulations

        /// <summary>
        /// As a UITypeEditor, a property grid asks it first for its edit style through GetEditStyle
        /// and then calls EditValue when the user opens the editor; the only state kept between
        /// calls is the two fields below.
        /// </summary>
        internal class ButtonDrawModeEditor : UITypeEditor
        {
            /// <summary>
            /// Fetched from the service provider at the start of each EditValue call and used to
            /// host the drop-down; it stays null until a call obtains the service.
            /// </summary>
            private IWindowsFormsEditorService editorService = null;
            /// <summary>
            /// Recreated on every EditValue call, so checks from an earlier edit never carry over;
            /// item indexes 0 to 5 are tied to the SetItemChecked calls and to the label order used
            /// when building the result string.
            /// </summary>
            private System.Windows.Forms.CheckedListBox checkedList = null;

            /// <summary>
            /// Maps a label string to the matching flag combination and writes it through
            /// context.PropertyDescriptor. The 64 cases cover "Always" plus each of the 63
            /// non-empty subsets of the six labels, each spelled in checklist order and joined by
            /// ", ". The match is exact and case-sensitive, and there is no default branch, so any
            /// other spelling or order leaves the property untouched. Example: "Current Row, Always
            /// Edit Button" sets CurrentRow | AlwaysEditButtons. A new checklist label needs every
            /// new combination added here in the same order.
            /// </summary>
            private void ApplyDrawModes(ITypeDescriptorContext context, string modes)
            {
                switch (modes)
                {
                    // Reached when no item was checked, because EditValue substitutes "Always" for
                    // an empty result string.
                    case "Always":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.Always);
                        break;
                    case "Current Cell":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell);
                        break;
                    case "Current Column":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentColumn);
                        break;
                    // Multi-label strings keep checklist order; "Current Column, Current Cell"
                    // would match no case and change nothing.
                    case "Current Cell, Current Column":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn);
                        break;
                    case "Current Row":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentRow);
                        break;
                    case "Current Cell, Current Row":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentRow);
                        break;
                    case "Current Column, Current Row":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow);
                        break;
                    case "Current Cell, Current Column, Current Row":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow);
                        break;
                    // From here each block of eight runs through the Cell, Column and Row subsets
                    // with one mix of the three "Always ... Button" labels appended, before moving
                    // to the next mix.
                    case "Always Primary Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.AlwaysPrimaryButton);
                        break;
                    case "Current Cell, Always Primary Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.AlwaysPrimaryButton);
                        break;
                    case "Current Column, Always Primary Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentColumn | ButtonDrawModes.AlwaysPrimaryButton);
                        break;
                    case "Current Cell, Current Column, Always Primary Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.AlwaysPrimaryButton);
                        break;
                    case "Current Row, Always Primary Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton);
                        break;
                    case "Current Cell, Current Row, Always Primary Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton);
                        break;
                    case "Current Column, Current Row, Always Primary Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton);
                        break;
                    case "Current Cell, Current Column, Current Row, Always Primary Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton);
                        break;
                    case "Always Secondary Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.AlwaysSecondaryButton);
                        break;
                    case "Current Cell, Always Secondary Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.AlwaysSecondaryButton);
                        break;
                    case "Current Column, Always Secondary Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentColumn | ButtonDrawModes.AlwaysSecondaryButton);
                        break;
                    case "Current Cell, Current Column, Always Secondary Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.AlwaysSecondaryButton);
                        break;
                    case "Current Row, Always Secondary Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysSecondaryButton);
                        break;
                    case "Current Cell, Current Row, Always Secondary Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysSecondaryButton);
                        break;
                    case "Current Column, Current Row, Always Secondary Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysSecondaryButton);
                        break;
                    case "Current Cell, Current Column, Current Row, Always Secondary Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysSecondaryButton);
                        break;
                    case "Always Primary Button, Always Secondary Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton);
                        break;
                    case "Current Cell, Always Primary Button, Always Secondary Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton);
                        break;
                    case "Current Column, Always Primary Button, Always Secondary Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentColumn | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton);
                        break;
                    case "Current Cell, Current Column, Always Primary Button, Always Secondary Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton);
                        break;
                    case "Current Row, Always Primary Button, Always Secondary Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton);
                        break;
                    case "Current Cell, Current Row, Always Primary Button, Always Secondary Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton);
                        break;
                    case "Current Column, Current Row, Always Primary Button, Always Secondary Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton);
                        break;
                    case "Current Cell, Current Column, Current Row, Always Primary Button, Always Secondary Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton);
                        break;
                    // The label is the singular "Always Edit Button" while the flag is
                    // AlwaysEditButtons; the case text must match the checklist item text, not the
                    // enum member name.
                    case "Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Current Cell, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Current Column, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentColumn | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Current Cell, Current Column, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Current Row, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Current Cell, Current Row, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Current Column, Current Row, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Current Cell, Current Column, Current Row, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Always Primary Button, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Current Cell, Always Primary Button, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Current Column, Always Primary Button, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentColumn | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Current Cell, Current Column, Always Primary Button, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Current Row, Always Primary Button, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Current Cell, Current Row, Always Primary Button, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Current Column, Current Row, Always Primary Button, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Current Cell, Current Column, Current Row, Always Primary Button, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Always Secondary Button, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.AlwaysSecondaryButton | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Current Cell, Always Secondary Button, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.AlwaysSecondaryButton | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Current Column, Always Secondary Button, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentColumn | ButtonDrawModes.AlwaysSecondaryButton | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Current Cell, Current Column, Always Secondary Button, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.AlwaysSecondaryButton | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Current Row, Always Secondary Button, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysSecondaryButton | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Current Cell, Current Row, Always Secondary Button, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysSecondaryButton | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Current Column, Current Row, Always Secondary Button, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysSecondaryButton | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Current Cell, Current Column, Current Row, Always Secondary Button, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysSecondaryButton | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Always Primary Button, Always Secondary Button, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Current Cell, Always Primary Button, Always Secondary Button, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Current Column, Always Primary Button, Always Secondary Button, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentColumn | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Current Cell, Current Column, Always Primary Button, Always Secondary Button, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Current Row, Always Primary Button, Always Secondary Button, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Current Cell, Current Row, Always Primary Button, Always Secondary Button, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    case "Current Column, Current Row, Always Primary Button, Always Secondary Button, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton | ButtonDrawModes.AlwaysEditButtons);
                        break;
                    // All six labels checked gives all six flags OR-ed together.
                    case "Current Cell, Current Column, Current Row, Always Primary Button, Always Secondary Button, Always Edit Button":
                        context.PropertyDescriptor.SetValue(context.Instance, ButtonDrawModes.CurrentCell | ButtonDrawModes.CurrentColumn | ButtonDrawModes.CurrentRow | ButtonDrawModes.AlwaysPrimaryButton | ButtonDrawModes.AlwaysSecondaryButton | ButtonDrawModes.AlwaysEditButtons);
                        break;
                }
            }

            /// <summary>
            /// Runs one edit session: it checks its inputs, seeds the checklist from the current
            /// value, shows it, and converts the ticks back into a value. It returns the incoming
            /// value unchanged when context, instance or provider is null, when no editor service
            /// is available, or when the current value cannot be read as ButtonDrawModes. Otherwise
            /// it returns what the descriptor holds after ApplyDrawModes has set it.
            /// </summary>
            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                if ((context != null) && (context.Instance != null) && (provider != null))
                {
                    // The cast requires whatever the provider returns to implement
                    // IWindowsFormsEditorService; a null result is checked just below.
                    editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

                    // Without the service there is nowhere to host the drop-down, so the edit is
                    // skipped and the original value is returned.
                    if (editorService != null)
                    {
                        // Borderless so it sits flush in the drop-down frame; CheckOnClick makes a
                        // single click toggle a box instead of first selecting the row, and the
                        // width is fixed at 150 pixels.
                        checkedList = new System.Windows.Forms.CheckedListBox();
                        checkedList.BorderStyle = System.Windows.Forms.BorderStyle.None;
                        checkedList.CheckOnClick = true;
                        checkedList.Width = 150;
                        // Item order matters: indexes 0 to 5 here match the SetItemChecked indexes
                        // below and the order labels are appended to the result string, which in
                        // turn must match the case strings in ApplyDrawModes.
                        checkedList.Items.Add("Current Cell");
                        checkedList.Items.Add("Current Column");
                        checkedList.Items.Add("Current Row");
                        checkedList.Items.Add("Always Primary Button");
                        checkedList.Items.Add("Always Secondary Button");
                        checkedList.Items.Add("Always Edit Button");
                        try
                        {
                            // The nested try turns any failure reading or unboxing the current
                            // value, such as a null or a value of another type, into
                            // ArgumentException; the outer catch then returns the value as it was,
                            // without showing the drop-down.
                            try
                            {
                                // Each flag test is independent, so a value with several bits set
                                // checks several items; for example CurrentCell |
                                // AlwaysPrimaryButton ticks items 0 and 3. Always has no item of
                                // its own.
                                ButtonDrawModes csa = (ButtonDrawModes)context.PropertyDescriptor.GetValue(context.Instance);
                                if ((csa & ButtonDrawModes.CurrentCell) != 0)
                                {
                                    checkedList.SetItemChecked(0, true);
                                }
                                if ((csa & ButtonDrawModes.CurrentColumn) != 0)
                                {
                                    checkedList.SetItemChecked(1, true);
                                }
                                if ((csa & ButtonDrawModes.CurrentRow) != 0)
                                {
                                    checkedList.SetItemChecked(2, true);
                                }
                                if ((csa & ButtonDrawModes.AlwaysPrimaryButton) != 0)
                                {
                                    checkedList.SetItemChecked(3, true);
                                }
                                if ((csa & ButtonDrawModes.AlwaysSecondaryButton) != 0)
                                {
                                    checkedList.SetItemChecked(4, true);
                                }
                                // Index 5 is the "Always Edit Button" label, tested against
                                // AlwaysEditButtons.
                                if ((csa & ButtonDrawModes.AlwaysEditButtons) != 0)
                                {
                                    checkedList.SetItemChecked(5, true);
                                }
                            }
                            catch
                            {
                                // Whatever exception occurred, it is replaced by a bare
                                // ArgumentException, so its type and message go no further than
                                // the outer catch just below.
                                throw new ArgumentException();
                            }
                        }
                        catch (ArgumentException)
                        {
                            // Returning the original value tells the property grid nothing
                            // changed.
                            return value;
                        }
                        // Sized one row taller than the item count, so six items give a list seven
                        // item heights tall with a spare row below the last option.
                        checkedList.Height = (checkedList.ItemHeight * (checkedList.Items.Count + 1));

                        checkedList.SelectedIndexChanged += new EventHandler(OnItemSelectionChanged);

                        // DropDownControl blocks until the user closes the drop-down, so
                        // everything after this line reads the final check states.
                        editorService.DropDownControl(this.checkedList);

                        // Labels are appended in the fixed checklist order with ", " only before a
                        // label that follows another. Checking Always Edit Button and then Current
                        // Column gives "Current Column, Always Edit Button" regardless of click
                        // order.
                        StringBuilder stringBuilder = new StringBuilder();

                        // The first label needs no separator because nothing can come before it.
                        if (checkedList.CheckedItems.Contains("Current Cell"))
                        {
                            stringBuilder.Append("Current Cell");
                        }
                        if (checkedList.CheckedItems.Contains("Current Column"))
                        {
                            // A non-empty builder means an earlier label was already written, so a
                            // separator goes in first.
                            if (stringBuilder.Length != 0)
                            {
                                stringBuilder.Append(", ");
                            }
                            stringBuilder.Append("Current Column");
                        }
                        if (checkedList.CheckedItems.Contains("Current Row"))
                        {
                            if (stringBuilder.Length != 0)
                            {
                                stringBuilder.Append(", ");
                            }
                            stringBuilder.Append("Current Row");
                        }
                        if (checkedList.CheckedItems.Contains("Always Primary Button"))
                        {
                            if (stringBuilder.Length != 0)
                            {
                                stringBuilder.Append(", ");
                            }
                            stringBuilder.Append("Always Primary Button");
                        }
                        if (checkedList.CheckedItems.Contains("Always Secondary Button"))
                        {
                            if (stringBuilder.Length != 0)
                            {
                                stringBuilder.Append(", ");
                            }
                            stringBuilder.Append("Always Secondary Button");
                        }
                        if (checkedList.CheckedItems.Contains("Always Edit Button"))
                        {
                            if (stringBuilder.Length != 0)
                            {
                                stringBuilder.Append(", ");
                            }
                            stringBuilder.Append("Always Edit Button");
                        }
                        // With no item checked the string becomes "Always", so clearing every box
                        // stores ButtonDrawModes.Always rather than leaving the value unchanged.
                        if (stringBuilder.Length == 0)
                        {
                            stringBuilder.Append("Always");
                        }

                        // The new value is written through the descriptor here, not only returned
                        // to the caller.
                        ApplyDrawModes(context, stringBuilder.ToString());

                        // Reads back what the descriptor now holds, so the grid receives the value
                        // actually stored after the set.
                        return context.PropertyDescriptor.GetValue(context.Instance);
                    }
                }
                // Every failed check ends here with the caller's value untouched.
                return value;
            }

            /// <summary>
            /// The drop-down arrow is offered only when there is a context and a target instance,
            /// the same checks EditValue makes before editing.
            /// </summary>
            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                // Without a context or instance the base class decides the edit style.
                if ((context != null) && (context.Instance != null))
                {
                    return UITypeEditorEditStyle.DropDown;
                }
                return base.GetEditStyle(context);
            }

            private void OnItemSelectionChanged(Object sender, EventArgs e)
            {
            }
        }

        /// <summary>
        /// Scans strings for tags written as a slash plus a short letter code, where a slash can
        /// itself be escaped by another slash. A match counts only when the run of slashes directly
        /// before its own slash has an even length.
        /// </summary>
        private class SlashEscapeHelper
        {
            /// <summary>
            /// Escape character and tag codes. IndexOfUnescapedFrom prepends SlashChar to a code
            /// that lacks it, so "r" and "/r" find the same tag. Because IndexOf matches prefixes,
            /// a search for ColumnTag also matches where ClipTag appears.
            /// </summary>
            public const char SlashChar = '/';
            public const string NewlineTag = "n";
            public const string RowTag = "r";
            public const string ColumnTag = "c";
            public const string LineTag = "l";
            public const string ClipTag = "cl";

            /// <summary>
            /// 連続する文字列の数値を数えます。
            /// </summary>
            /// <param name="ch">対象の文字列。</param>
            /// <param name="s">検索文字列。</param>
            public static int CountTrailingChars(char ch, string s)
            {
                // Null or empty input has no trailing characters, so the count is 0.
                if (string.IsNullOrEmpty(s))
                {
                    return 0;
                }

                int r = 0;
                // Walks backward from the last character and stops at the first one that differs:
                // "ab//" with '/' gives 2, "a/b" gives 0, and "///" gives 3.
                for (int i = s.Length - 1; i >= 0; i--)
                {
                    if (s[i] != ch)
                    {
                        break;
                    }
                    r++;
                }

                return r;
            }

            /// <summary>
            /// 指定文字列を前方より検索し最初に見つかったインデックスを返します。
            /// </summary>
            /// <param name="s">対象の文字列。</param>
            /// <param name="target">検索文字列。</param>
            /// <returns>検索文字列のインデックスを返します。検索文字列が見つからなかった場合 -1 を返します。</returns>
            public static int IndexOfUnescaped(string s, string target)
            {
                // Same search starting from the beginning of s.
                return IndexOfUnescapedFrom(s, target, 0);
            }

            /// <summary>
            /// 指定文字列を前方より検索し最初に見つかったインデックスを返します。
            /// </summary>
            /// <param name="s">対象の文字列。</param>
            /// <param name="target">検索文字列。</param>
            /// <param name="startIndex">検索開始位置を指定します。</param>
            /// <returns>検索文字列のインデックスを返します。検索文字列が見つからなかった場合 -1 を返します。</returns>
            public static int IndexOfUnescapedFrom(string s, string target, int startIndex)
            {
                // Prepends the slash so callers can pass the bare tag code. s and target must not
                // be null, and startIndex must be between 0 and s.Length, or the string calls
                // throw.
                if (target.StartsWith(SlashEscapeHelper.SlashChar.ToString()) == false)
                {
                    target = SlashEscapeHelper.SlashChar + target;
                }

                startIndex = s.IndexOf(target, startIndex);
                // An odd count of slashes just before the match means the match's own slash is
                // escaped; an even count, including zero, leaves it live. Example: in "x//r/r"
                // searching for "/r", the first hit at index 2 has "x/" before it, one trailing
                // slash, so it is skipped. The next hit at index 4 has "x//r" before it, with no
                // trailing slash, so 4 is returned.
                while (startIndex != -1 && (CountTrailingChars(SlashEscapeHelper.SlashChar, s.Substring(0, startIndex)) % 2 != 0))
                {
                    // Resumes two characters on, past the escaped slash and the character after
                    // it, which for a two-character target is the whole rejected match.
                    startIndex = s.IndexOf(target, startIndex + 2);
                }

                // Returns -1 when no unescaped occurrence remains, including when s does not
                // contain the tag at all.
                return startIndex;
            }
        }

        /// <summary>
        /// Event data holding one SheetView, given to the constructor and replaceable later through
        /// Sheet; it is the argument type of SheetNameChangedEventHandler.
        /// </summary>
        internal class SheetNameChangedEventArgs : EventArgs
        {
            #region P R O P E R T I E S
            #region sheetview
            private SheetView sheetView;
            public SheetView Sheet
            {
                get { return sheetView; }
                set { sheetView = value; }
            }
            #endregion
            #endregion

            #region C O N S T R U C T O R S

            public SheetNameChangedEventArgs(SheetView sheet) : base()
            {
                // Assigns through the property, so the field is set exactly as a later Sheet
                // assignment would set it; a null sheet is stored as given.
                this.Sheet = sheet;
            }

            #endregion
        }

        /// <summary>
        /// Mutable record of touch-strip state: a position, two offsets, a showing area, a distance
        /// and active and pressed flags. It has no logic of its own, so any rule linking these
        /// values is kept by the code that sets them.
        /// </summary>
        private class TouchState
        {
            #region fields
            /// <summary>
            /// Position starts at the origin, the numeric fields at zero and both flags false;
            /// showingArea starts at its type's default.
            /// </summary>
            private Point position = new Point(0, 0);
            private int startOffset = 0;
            private int endOffset = 0;
            private TouchStripShowingArea showingArea;
            private bool isActive = false;
            private int distance = 0;
            private bool isPressed = false;
            #endregion fields

            #region properties

            internal Point Position
            {
                get { return position; }
                set { position = value; }
            }

            internal int StartOffset
            {
                get { return startOffset; }
                set { startOffset = value; }
            }

            internal int EndOffset
            {
                get { return endOffset; }
                set { endOffset = value; }
            }

            internal TouchStripShowingArea ShowingArea
            {
                get { return showingArea; }
                set { showingArea = value; }
            }

            internal bool IsActive
            {
                get { return isActive; }
                set { isActive = value; }
            }

            internal int Distance
            {
                get { return distance; }
                set { distance = value; }
            }

            internal bool IsPressed
            {
                get { return isPressed; }
                set { isPressed = value; }
            }

            #endregion properties
        }
        #endregion


        #region delegates
        /// <summary>
        /// Receives the control and the index of the sheet concerned.
        /// </summary>
        internal delegate void SheetRemovalHandler(RalraNo spread, int index);
        /// <summary>
        /// Parameterless callback with no result.
        /// </summary>
        internal delegate void SimpleCallback();
        /// <summary>
        /// Follows the sender and event-args pattern, with the nested SheetNameChangedEventArgs
        /// carrying the sheet.
        /// </summary>
        internal delegate void SheetNameChangedEventHandler(object sender, SheetNameChangedEventArgs e);
        #endregion

        /// <summary>
        /// Private to RalraNo, so only code inside the class can create or invoke instances of it.
        /// </summary>
        private delegate void KeyboardShowRequest();
    }

}
