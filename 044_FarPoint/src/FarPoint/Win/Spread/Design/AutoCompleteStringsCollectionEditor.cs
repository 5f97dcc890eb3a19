/*
 * Lets a designer edit an AutoCompleteStringCollection as plain text, one string per line.
 * EditValue gives the base CollectionEditor a copy of the collection, and the nested form shows
 * the copy's items in a multiline text box. When OK is clicked, the text is split back into items.
 * They are stored only if they differ from the current ones, and the owning PropertyGrid is then
 * told through reflection that a value was set.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

namespace FarPoint.Win.Spread.Design
{
	internal class AutoCompleteStringsCollectionEditor : CollectionEditor
	{
		public AutoCompleteStringsCollectionEditor(Type type) : base(type) 
		{
		}

		protected override CollectionEditor.CollectionForm CreateCollectionForm()
		{
			return new StringCollectionForm(this);
		}

		/// <summary>
		/// Copies every string into a new collection and edits that copy, so this method leaves the
		/// passed collection as it was; whatever the base editor returns becomes the result.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			AutoCompleteStringCollection tempValue = new AutoCompleteStringCollection();
			AutoCompleteStringCollection valuePassed = value as AutoCompleteStringCollection;
			string[] strArr = new string[valuePassed.Count];
			valuePassed.CopyTo(strArr, 0);
			tempValue.AddRange(strArr);
			value = tempValue;
			return base.EditValue(context, provider, value);
		}

		private class StringCollectionForm : CollectionForm
		{
			Button cancelButton;
			AutoCompleteStringsCollectionEditor editor;
			Label instruction;
			Button okButton;
			TableLayoutPanel okCancelTableLayoutPanel;
			TextBox textEntry; // Simple multiline editing box
			
			public StringCollectionForm(CollectionEditor editor)
				: base(editor) 
			{
				// The cast gives access to the editor's Context in the OK handler.
				// InitializeComponent must run first because it creates the controls that
				// HookEvents and the text assignments use; these texts replace the literals set
				// there.
				this.editor = (AutoCompleteStringsCollectionEditor)editor;
				this.InitializeComponent();
				this.HookEvents();
				this.instruction.Text = Spread.DesignTime.Description.StringCollectionForm_Instruction;
				this.Text = Spread.DesignTime.Description.StringCollectionForm_Text;
				this.cancelButton.Text = Spread.DesignTime.Description.StringCollectionForm_Cancel;
			}

			/// <summary>
			/// Escape in the text box is routed to the Cancel button and marked handled, so the
			/// text box does not act on it too.
			/// </summary>
			private void Edit1_keyDown(object sender, KeyEventArgs e) 
			{
				if (e.KeyCode == Keys.Escape) 
				{
					this.cancelButton.PerformClick();
					e.Handled = true;
				}
			}
			
			private void HookEvents() 
			{
				this.textEntry.KeyDown += new KeyEventHandler(this.Edit1_keyDown);
				this.okButton.Click += new EventHandler(this.OKButton_click);
			}

			/// <summary>
			/// Builds the label, an anchored multiline text box, and OK/Cancel buttons in a
			/// two-column table; each button's DialogResult closes the form.
			/// </summary>
			private void InitializeComponent() 
			{
				this.instruction = new Label();
				this.textEntry = new TextBox();
				this.okButton = new Button();
				this.cancelButton = new Button();
				this.okCancelTableLayoutPanel = new TableLayoutPanel();
				this.okCancelTableLayoutPanel.SuspendLayout();
				this.SuspendLayout();

				// 
				// instruction
				// 
				this.instruction.Margin = new System.Windows.Forms.Padding(3, 1, 3, 0);
				this.instruction.Name = "instruction";
				this.instruction.AutoSize = true;
				this.instruction.Location = new System.Drawing.Point(12, 10);
				this.instruction.Margin = new System.Windows.Forms.Padding(3, 1, 3, 0);
				this.instruction.Size = new System.Drawing.Size(227, 13);
				this.instruction.TabIndex = 0;
				this.instruction.Text = "&Enter the string in the collection (one per line):";
				// 
				// textEntry
				// 
				this.textEntry.AcceptsTab = true;
				this.textEntry.AcceptsReturn = true;
				this.textEntry.Name = "textEntry";
				this.textEntry.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
				this.textEntry.Location = new System.Drawing.Point(12, 27);
				this.textEntry.Multiline = true;
				this.textEntry.ScrollBars = ScrollBars.Both;
				this.textEntry.Size = new System.Drawing.Size(451, 213);
				this.textEntry.TabIndex = 0;
				this.textEntry.WordWrap = false;
				//
				// okButton
				// 
				this.okButton.DialogResult = DialogResult.OK;
				this.okButton.Margin = new Padding(0, 0, 3, 0);
				this.okButton.Name = "okButton";
				this.okButton.Anchor = AnchorStyles.Left | AnchorStyles.Right;
				this.okButton.AutoSize = true;
				this.okButton.Location = Point.Empty;
				this.okButton.Margin = new Padding(0, 0, 3, 0);
				this.okButton.Size = new Size(75, 23);
				this.okButton.TabIndex = 1;
				this.okButton.Text = "OK";
				// 
				// cancelButton
				// 
				this.cancelButton.DialogResult = DialogResult.Cancel;
				this.cancelButton.Margin = new Padding(3, 0, 0, 0);
				this.cancelButton.Name = "cancelButton";
				this.cancelButton.Anchor = AnchorStyles.Left | AnchorStyles.Right;
				this.cancelButton.AutoSize = true;
				this.cancelButton.Location = new Point(81, 0);
				this.cancelButton.Margin = new Padding(3, 0, 0, 0);
				this.cancelButton.Size = new Size(75, 23);
				this.cancelButton.TabIndex = 2;
				this.cancelButton.Text = "Cancel";
				// 
				// okCancelTableLayoutPanel
				// 
				this.okCancelTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
				this.okCancelTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
				this.okCancelTableLayoutPanel.Controls.Add(this.okButton, 0, 0);
				this.okCancelTableLayoutPanel.Controls.Add(this.cancelButton, 1, 0);
				this.okCancelTableLayoutPanel.Name = "okCancelTableLayoutPanel";
				this.okCancelTableLayoutPanel.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
				this.okCancelTableLayoutPanel.AutoSize = true;
				this.okCancelTableLayoutPanel.ColumnCount = 2;
				this.okCancelTableLayoutPanel.Location = new Point(307, 246);
				this.okCancelTableLayoutPanel.RowCount = 1;
				this.okCancelTableLayoutPanel.Size = new Size(156, 23);
				this.okCancelTableLayoutPanel.TabIndex = 4;
				this.okCancelTableLayoutPanel.RowStyles.Add(new RowStyle());
				
				//
				// StringCollectionEditor
				// 
				this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
				this.ClientSize = new System.Drawing.Size(475, 281);
				this.Location = new System.Drawing.Point(7, 7);
				this.MinimumSize = new System.Drawing.Size(300, 200);
				this.StartPosition = FormStartPosition.CenterScreen;
				this.Text = "String Collection Editor";
				this.AutoScaleMode = AutoScaleMode.Font;
				this.Controls.Add(this.okCancelTableLayoutPanel);
				this.Controls.Add(this.instruction);
				this.Controls.Add(this.textEntry);
				this.HelpButton = true;
				this.MaximizeBox = false;
				this.MinimizeBox = false;
				this.Name = "StringCollectionEditor";
				this.ShowIcon = false;
				this.ShowInTaskbar = false;
				this.okCancelTableLayoutPanel.ResumeLayout(false);
				this.okCancelTableLayoutPanel.PerformLayout();
				this.ResumeLayout(false);
				this.PerformLayout();
			}
			
			/// <summary>
			/// Splits on '\n' and trims '\r' from each piece, so "a\r\nb" gives ["a","b"]; if that
			/// equals the current items in order, the result is Cancel and nothing is stored.
			/// </summary>
			private void OKButton_click(object sender, EventArgs e) 
			{
				char[] newline = new char[] { '\n' };
				char[] trim = new char[] { '\r' };

				string[] split = this.textEntry.Text.Split(newline);
				object[] cachedItems = Items;
				// Trim off carriage-returns
				int splitLength = split.Length;
				for (int i = 0; i < splitLength; i++) 
				{
					split[i] = split[i].Trim(trim);
				}
				bool differ = true;

				// Compare length and each individual item.  If we they 
				// are the same, we don't need to reset the items in
				// the array.  This preserves inherited items.
				if (splitLength == cachedItems.Length) 
				{
					int index;
					for (index = 0; index < splitLength; index++) 
					{
						if (!split[index].Equals((string)cachedItems[index])) 
						{
							break;
						}
					}
					if (index == splitLength)
					{
						differ = false;
					}
				}
				if (!differ) 
				{
					//If there are no changes, don't set anything.
					this.DialogResult = DialogResult.Cancel;
					return;
				}

				// We check length after compare because we want to give the 
				// user the option of adding a newline to the end. 
				if (split.Length != 0 && split[split.Length - 1].Length == 0) 
				{
					// A trailing newline leaves an empty last piece, which is dropped only after
					// the comparison: "a\r\nb\r\n" gives three pieces against two items, so it
					// counts as changed and ["a","b"] is stored.
					splitLength--;
				}
				object[] temp = new object[splitLength];
				for (int i = 0; i < splitLength; i++) 
				{
					temp[i] = split[i];
				}                    
				Items = temp;

				// Reads ParentGridEntry from the context's runtime type, then that entry's
				// OwnerGrid, and invokes PropertyGrid's non-public OnPropertyValueSet with the
				// entry and a null second argument.
				object objWithInvokablePropThatNeedsForced = this.editor.Context.GetType().GetProperty("ParentGridEntry").GetValue(this.editor.Context, null);
				Type gridEntryType = objWithInvokablePropThatNeedsForced.GetType();
				PropertyInfo inforPropGridDecsPropertyGrid = gridEntryType.GetProperty("OwnerGrid", BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty);
				PropertyGrid ownerGrid = (PropertyGrid)inforPropGridDecsPropertyGrid.GetValue(objWithInvokablePropThatNeedsForced, null);
				MethodInfo methodInforPropgGridDoesPropGrid = typeof(PropertyGrid).GetMethod("OnPropertyValueSet", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.IgnoreReturn);
				methodInforPropgGridDoesPropGrid.Invoke(ownerGrid, new Object[] { objWithInvokablePropThatNeedsForced, null }); ;
			}

			/// <summary>
			/// Joins the string items with "\r\n", the inverse of the split in the OK handler;
			/// items that are not strings are left out.
			/// </summary>
			protected override void OnEditValueChanged() 
			{
				object[] items = Items;
				string text = string.Empty;
				for (int i = 0; i < items.Length; i++) 
				{
					if (items[i] is string)
					{
						text += (string)items[i];
						if (i != items.Length - 1)
						{
							text += "\r\n";
						}
					}
				}
				this.textEntry.Text = text;
			}
		}
	}
}
