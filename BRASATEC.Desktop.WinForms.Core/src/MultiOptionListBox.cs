/*
 * Keeps variables and their options as one flat list of Entry items, each header followed by its
 * options. A checked header marks the chosen variable. Choose keeps a single header checked and
 * clears the options of the other variables. _updating turns the OnItemCheck rules off while code
 * sets checks. User clicks go through OnItemCheck, which defers to Choose; SetSelectedVariable and
 * GetSelectedVariable set and read the choice by variable number.
 */
namespace BRASATEC.Desktop.WinForms.Core
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// A list of variables, each followed by its options (categories): one variable is chosen at
    /// a time, like an option button, and the options of the chosen one can be checked. With
    /// CheckSubItemsAutomatically, choosing a variable checks all its options.
    /// </summary>
    public class MultiOptionListBox : CheckedListBox
    {
        private class Entry
        {
            public int Variable;
            /// <summary>
            /// -1 marks the variable's own header row; 0 and up is the option's position in the
            /// array given to AddVariable.
            /// </summary>
            public int Option = -1;
            public string Label;

            public bool IsVariable => Option < 0;

            public override string ToString()
            {
                // Options are indented six spaces under their variable.
                return IsVariable ? Label : "      " + Label;
            }
        }

        /// <summary>
        /// Set while code changes checks, so OnItemCheck lets those changes through unchecked by
        /// its rules.
        /// </summary>
        private bool _updating;

        [DefaultValue(true)]
        public bool CheckSubItemsAutomatically { get; set; } = true;

        public void Clear()
        {
            Items.Clear();
        }

        public void AddVariable(int variable, string label, string[] options)
        {
            Items.Add(new Entry { Variable = variable, Label = label });
            for (int i = 0; i < options.Length; i++)
            {
                // Each option carries its variable's number, so a lookup by variable finds the
                // header and all its options.
                Items.Add(new Entry { Variable = variable, Option = i, Label = options[i] });
            }
        }

        /// <summary>
        /// Chooses the variable and checks its options as given (one flag per option).
        /// </summary>
        public void SetSelectedVariable(int variable, bool[] options)
        {
            Choose(variable);
            _updating = true;
            foreach (var pair in Entries().Where(p => p.Value.Variable == variable && !p.Value.IsVariable))
            {
                // Flags past the array's end clear the option: three options with flags {true}
                // leave only the first checked, overriding any automatic check Choose made.
                SetItemChecked(pair.Key, pair.Value.Option < options.Length && options[pair.Value.Option]);
            }
            _updating = false;
        }

        /// <summary>
        /// Chooses the variable and checks all its options or none.
        /// </summary>
        public void SetSelectedVariable(int variable, bool checkOptions)
        {
            int count = Entries().Count(p => p.Value.Variable == variable && !p.Value.IsVariable);
            SetSelectedVariable(variable, Enumerable.Repeat(checkOptions, count).ToArray());
        }

        /// <summary>
        /// The chosen variable (-1 for none) and the check of each of its options.
        /// </summary>
        public void GetSelectedVariable(ref int variable, ref bool[] options)
        {
            KeyValuePair<int, Entry> chosen = Entries().FirstOrDefault(p => p.Value.IsVariable && GetItemChecked(p.Key));
            if (chosen.Value == null)
            {
                variable = -1;
                options = new bool[0];
                return;
            }
            int chosenVariable = chosen.Value.Variable;
            variable = chosenVariable;
            // Options come back in list order, which is their order in AddVariable.
            options = Entries().Where(p => p.Value.Variable == chosenVariable && !p.Value.IsVariable).Select(p => GetItemChecked(p.Key)).ToArray();
        }

        protected override void OnItemCheck(ItemCheckEventArgs ice)
        {
            base.OnItemCheck(ice);
            var entry = Items[ice.Index] as Entry;
            if (_updating || entry == null)
            {
                return;
            }
            if (entry.IsVariable)
            {
                // A header cannot be unchecked by clicking; the click is turned back into a check.
                if (ice.NewValue != CheckState.Checked)
                {
                    ice.NewValue = CheckState.Checked;
                    return;
                }
                // Choose runs later through the message queue, after this check has been applied,
                // rather than setting other items from inside the ItemCheck event.
                BeginInvokeChoose(entry.Variable);
            }
            else if (!IsChosen(entry.Variable))
            {
                // An option of a variable that is not chosen keeps its state.
                ice.NewValue = ice.CurrentValue;
            }
        }

        private void BeginInvokeChoose(int variable)
        {
            if (IsHandleCreated)
            {
                BeginInvoke((MethodInvoker)(() => Choose(variable)));
            }
            else
            {
                Choose(variable);
            }
        }

        private void Choose(int variable)
        {
            _updating = true;
            foreach (var pair in Entries())
            {
                if (pair.Value.IsVariable)
                {
                    SetItemChecked(pair.Key, pair.Value.Variable == variable);
                }
                else if (pair.Value.Variable != variable)
                {
                    SetItemChecked(pair.Key, false);
                }
                else if (CheckSubItemsAutomatically)
                {
                    SetItemChecked(pair.Key, true);
                }
            }
            _updating = false;
        }

        private bool IsChosen(int variable)
        {
            return Entries().Any(p => p.Value.IsVariable && p.Value.Variable == variable && GetItemChecked(p.Key));
        }

        private IEnumerable<KeyValuePair<int, Entry>> Entries()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                // Items not added as Entry are skipped, but the index kept is still each entry's
                // position in Items.
                if (Items[i] is Entry entry)
                {
                    yield return new KeyValuePair<int, Entry>(i, entry);
                }
            }
        }
    }
}
