/*
 * Edits an AutoCompleteStringCollection at design time as plain text, one string per line, in
 * place of the usual list-style collection editor dialog. EditValue copies the incoming collection
 * and passes the copy to the base CollectionEditor, which opens the form made by
 * CreateCollectionForm. When the edit value changes, OnEditValueChanged joins the items into the
 * text box. On OK, OKButton_click splits the text back into items and then tells the owning
 * PropertyGrid, through reflection, that a property value was set.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Reflection;
using System.Drawing;
using System.Drawing.Text;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DesignTime;

namespace FarPoint.Win.Spread.Design
{
    #region UITypeEditor

    /// <summary>
    /// Summary description for AutoCompleteStringsCollectionEditor.
    /// </summary>
    internal class AutoCompleteStringsCollectionEditor : CollectionEditor
    {
        /// <summary>
        /// Dialog with a label, a multiline text box and an OK/Cancel pair; the Items it gets from
        /// CollectionForm are the strings being edited.
        /// </summary>
        private class StringCollectionForm : CollectionForm
        {
            private Button cancelButton;
            private AutoCompleteStringsCollectionEditor editor;
            private Label instruction;
            private Button okButton;
            private TableLayoutPanel okCancelTableLayoutPanel;
            private TextBox textEntry;

            #region Constructor

            /// <summary>
            /// InitializeComponent must run first, because HookEvents and the text assignments
            /// below use the controls it creates.
            /// </summary>
            public StringCollectionForm(CollectionEditor editor)
                : base(editor)
            {
                this.editor = (AutoCompleteStringsCollectionEditor)editor;
                InitializeComponent();
                HookEvents();
                instruction.Text = Description.StringCollectionForm_Instruction;
                Text = Description.StringCollectionForm_Text;
                cancelButton.Text = Description.StringCollectionForm_Cancel;
            }

            #endregion

            #region Handle events

            /// <summary>
            /// Escape in the multiline box clicks Cancel; marking the key handled stops further
            /// processing of it.
            /// </summary>
            private void Edit1_keyDown(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Escape)
                {
                    cancelButton.PerformClick();
                    e.Handled = true;
                }
            }

            private void HookEvents()
            {
                textEntry.KeyDown += new KeyEventHandler(Edit1_keyDown);
                okButton.Click += new EventHandler(OKButton_click);
}

            #endregion

            #region Initialize

            private void InitializeComponent()
            {
                instruction = new Label();
                textEntry = new TextBox();
                okButton = new Button();
                cancelButton = new Button();
                okCancelTableLayoutPanel = new TableLayoutPanel();
                okCancelTableLayoutPanel.SuspendLayout();
                SuspendLayout();

                // 
                // instruction
                // 
                instruction.Margin = new Padding(3, 1, 3, 0);
                instruction.Name = "instruction";
                instruction.AutoSize = true;
                instruction.Location = new Point(12, 10);
                instruction.Margin = new Padding(3, 1, 3, 0);
                instruction.Size = new Size(227, 13);
                instruction.TabIndex = 0;
                instruction.Text = "&Enter the string in the collection (one per line):";

                // 
                // textEntry
                // 
                textEntry.AcceptsTab = true;
                textEntry.AcceptsReturn = true;
                textEntry.Name = "textEntry";
                textEntry.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
                textEntry.Location = new Point(12, 27);
                textEntry.Multiline = true;
                textEntry.ScrollBars = ScrollBars.Both;
                textEntry.Size = new Size(451, 213);
                textEntry.TabIndex = 0;

                // Keep long lines from wrapping
                textEntry.WordWrap = false;

                // 
                // okButton
                // 
                okButton.DialogResult = DialogResult.OK;
                okButton.Margin = new Padding(0, 0, 3, 0);
                okButton.Name = "okButton";
                okButton.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                okButton.AutoSize = true;
                okButton.Location = Point.Empty;
                okButton.Margin = new Padding(0, 0, 3, 0);
                okButton.Size = new Size(75, 23);
                okButton.TabIndex = 1;
                okButton.Text = "OK";
                // 
                // cancelButton
                // 
                cancelButton.DialogResult = DialogResult.Cancel;
                cancelButton.Margin = new Padding(3, 0, 0, 0);
                cancelButton.Name = "cancelButton";
                cancelButton.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                cancelButton.AutoSize = true;
                cancelButton.Location = new Point(81, 0);
                cancelButton.Margin = new Padding(3, 0, 0, 0);
                cancelButton.Size = new Size(75, 23);
                cancelButton.TabIndex = 2;
                cancelButton.Text = "Cancel";
                // 
                // okCancelTableLayoutPanel
                // 
                okCancelTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
                okCancelTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
                okCancelTableLayoutPanel.Controls.Add(okButton, 0, 0);
                okCancelTableLayoutPanel.Controls.Add(cancelButton, 1, 0);
                okCancelTableLayoutPanel.Name = "okCancelTableLayoutPanel";
                okCancelTableLayoutPanel.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
                okCancelTableLayoutPanel.AutoSize = true;
                okCancelTableLayoutPanel.ColumnCount = 2;
                okCancelTableLayoutPanel.Location = new Point(307, 246);
                okCancelTableLayoutPanel.RowCount = 1;
                okCancelTableLayoutPanel.Size = new Size(156, 23);
                okCancelTableLayoutPanel.TabIndex = 4;
                okCancelTableLayoutPanel.RowStyles.Add(new RowStyle());
                // 
                // StringCollectionForm
                // 
                AutoScaleDimensions = new SizeF(6F, 13F);
                ClientSize = new Size(475, 281);
                Location = new Point(7, 7);
                MinimumSize = new Size(300, 200);
                StartPosition = FormStartPosition.CenterScreen;
                Text = "String Collection Editor";
                AutoScaleMode = AutoScaleMode.Font;
                Controls.Add(okCancelTableLayoutPanel);
                Controls.Add(instruction);
                Controls.Add(textEntry);
                HelpButton = true;
                MaximizeBox = false;
                MinimizeBox = false;
                Name = "StringCollectionEditor";
                ShowIcon = false;
                ShowInTaskbar = false;
                okCancelTableLayoutPanel.ResumeLayout(false);
                okCancelTableLayoutPanel.PerformLayout();
                ResumeLayout(false);
                PerformLayout();
            }
            #endregion

            /// <summary>
            /// Splits on '\n' and trims '\r' from each piece. For example, "a\r\nb\r\n" gives
            /// ["a","b",""].
            /// </summary>
            private void OKButton_click(object sender, EventArgs e)
            {
                char[] newLineChars = new char[] { '\n' };
                char[] carriageReturnChars = new char[] { '\r' };
                string[] lines = textEntry.Text.Split(newLineChars);
                object[] currentItems = Items;
                int length = lines.Length;
                int i = 0;
                
                for (int j = 0; j < length; j++)
                    lines[j] = lines[j].Trim(carriageReturnChars);


                // Stays true unless the lines match the current items one for one, in the same
                // order and count.
                bool flag = true;
                
                if (length == currentItems.Length)
                {
                    for (i = 0; i < length; i++)
                    {
                        if (!lines[i].Equals((string)currentItems[i]))
                        {
                            break;
                        }
                    }
                    if (i == length)
                    {
                        flag = false;
                    }
                }
                
                // Text equal to the current items closes the dialog as Cancel, so nothing is
                // written back.
                if (!flag)
                {
                    DialogResult = DialogResult.Cancel;
                }
                else
                {
                    // Drops one trailing empty piece, left by text ending in a newline;
                    // ["a","b",""] becomes two items.
                    if ((lines.Length != 0) && (lines[lines.Length - 1].Length == 0))
                    {
                        length--;
                    }
                    
                    object[] _items = new object[length];
                    for (int k = 0; k < length; k++)
                    {
                        _items[k] = lines[k];
                    }

                    Items = _items;
                    // Reaches the context's ParentGridEntry, then its OwnerGrid, and invokes
                    // PropertyGrid's non-public OnPropertyValueSet with that entry. Each step is
                    // looked up by name at run time.
                    object parentGridEntry = editor.Context.GetType().GetProperty("ParentGridEntry").GetValue(editor.Context, null);
                    Type type = parentGridEntry.GetType();
                    PropertyInfo property = type.GetProperty("OwnerGrid", BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
                    PropertyGrid _ownerGrid = (PropertyGrid)property.GetValue(parentGridEntry, null);
                    MethodInfo method = typeof(PropertyGrid).GetMethod("OnPropertyValueSet", BindingFlags.Instance | BindingFlags.NonPublic);
                    method.Invoke(_ownerGrid, new object[] { parentGridEntry, null });
                }

            }

            /// <summary>
            /// Shows the items as text joined by "\r\n" with no trailing newline, so unchanged text
            /// splits back into equal items. Items that are not strings are skipped.
            /// </summary>
            protected override void OnEditValueChanged()
            {
                object[] currentItems = Items;
                string str = string.Empty;
                for(int i = 0; i < currentItems.Length; i++)
                {
                    if(currentItems[i] is string)
                    {
                        str += (string)currentItems[i];
                        if(i != currentItems.Length - 1)
                        {
                            str += "\r\n";
                        }
                    }
                }
                textEntry.Text = str;
            }
        }

        public AutoCompleteStringsCollectionEditor(Type type)
            :base(type) 
        {
        }

        protected override CollectionForm CreateCollectionForm()
        {
            return new StringCollectionForm(this);    
        }

        /// <summary>
        /// Copies the strings into a new collection so the form edits a copy rather than the
        /// instance held by the property.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            AutoCompleteStringCollection cloneVal = new AutoCompleteStringCollection();

            AutoCompleteStringCollection astrCol = value as AutoCompleteStringCollection;
            string[] strs = new string[astrCol.Count];

            astrCol.CopyTo(strs, 0);
            cloneVal.AddRange(strs);

            value = cloneVal;

            return base.EditValue(context,provider,value);
        }
    }
    #endregion
}
