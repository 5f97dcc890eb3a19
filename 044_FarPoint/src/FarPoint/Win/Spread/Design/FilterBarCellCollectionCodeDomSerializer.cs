/*
 * Generates designer code for a sheet's filter bar cells, one group of property assignments for
 * each column whose entry in the filter bar's style model is not empty. Serialize first removes
 * the model's default entry so only per-column entries count. It then gathers those columns by
 * view index, points the current expression at `target.Get(column)` for each one, and serializes
 * that cell's non-design-only properties. A progress dialog appears after the wait time held in
 * the shared SerializationProgressState, and its Cancel button sets that state's Cancel flag.
 * Deserialize returns null.
 */
using System;
using System.CodeDom;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.Design
{
	internal class FilterBarCellCollectionCodeDomSerializer : CodeDomSerializer
	{
		/// <summary>
		/// Set by OnCancel when the dialog's Cancel button is clicked; both loops in Serialize test
		/// it at the start of each pass.
		/// </summary>
		private bool quit;

		private void OnCancel(object sender, EventArgs e)
		{
			this.quit = true;
		}

		public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
		{
			return null;
		}

		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			Assembly assembly = typeof(CodeDomSerializer).Assembly;
			SparseArray2 columns = new SparseArray2();
			SerializationStatusDialog dialog = new SerializationStatusDialog();
			// Reusing the context's progress state shares its start time, wait time and Cancel
			// flag with other serializers.
			SerializationProgressState state = (SerializationProgressState)manager.Context[typeof(
				SerializationProgressState)];
			if (state == null)
			{
				state = new SerializationProgressState();
			}
			string serializingMessage = "Serializing";
			string gatheringInformationMessage = "Gathering information for serialization...";
			if (!(value is FilterBarCellCollection))
			{
				throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_CellCollectionExpected, "value");
			}
			
			serializingMessage = FarPoint.Win.Spread.DesignTime.Description.SerializationStatusDialog_Serializing;
			gatheringInformationMessage = FarPoint.Win.Spread.DesignTime.Description.SerializationStatusDialog_Gatheringinformation;
			FilterBarCellCollection collection = (FilterBarCellCollection)value;
			Object parent = collection.Parent;
			SheetView sheetView = ((FilterBar)parent).SheetView;
			String sheetName = sheetView.Site.Name + ".FilterBar";
			int colCount = sheetView.ColumnCount;
			Type type = typeof(FilterBar);
			// The style model is a private field of FilterBar read through reflection; the as-cast
			// yields null for any other model type.
			FieldInfo info = type.GetField("styleModel", BindingFlags.Instance | BindingFlags.NonPublic);
			DefaultSheetStyleModel model = info.GetValue(sheetView.FilterBar) as DefaultSheetStyleModel;
			CodeExpression targetObject = null;
			// Without an ExpressionContext there is no target for Get calls, so nothing is
			// generated and null is returned.
			ExpressionContext context = (ExpressionContext)manager.Context[typeof(ExpressionContext)];
			if (context != null)
			{
				targetObject = context.Expression;
			}
			if (targetObject == null)
			{
				return null;
			}
			CodeStatementCollection statements = null;
			if (assembly.GetName(false).Version.Major < 2)
			{
				statements = (CodeStatementCollection)manager.Context[typeof(CodeStatementCollection)];
			}
			if (statements == null)
			{
				statements = new CodeStatementCollection();
			}
			StyleInfo defaultStyle = null;
			if (model != null)
			{
				// The entry at (-1, -1) is the default style. A named style found under its name
				// is preferred over the model's direct copy.
				String defaultStyleName = model.GetDirectName(-1, -1);
				defaultStyle = (sheetView.NamedStyles == null) ? null : sheetView.NamedStyles.Find(defaultStyleName);
			}
			if (defaultStyle == null)
			{
				defaultStyle = model.GetDirectInfo(-1, -1, null);
			}
			// Clearing the default entry makes IsEmpty and NextNonEmptyColumnInRow see only
			// per-column styles. It is restored on the early return, or later through
			// FilterBar.DefaultStyle.
			model.SetDirectInfo(-1, -1, null);
			if (state.Cancel || model.IsEmpty())
			{
				model.SetDirectInfo(-1, -1, defaultStyle);
				return statements;
			}
			dialog.m_dlg.Visible = false;
			dialog.Text = serializingMessage + sheetName + ".Cells";
			dialog.m_label.Text = gatheringInformationMessage;
			dialog.m_btnCancel.Click += new EventHandler(OnCancel);
			columns.Length = colCount;
			if ((model != null) && !model.IsEmpty())
			{
				int nColumn = -1;
				nColumn = model.NextNonEmptyColumnInRow(0, nColumn);
				// Every column found stores the same marker at its view column, so model column 4
				// shown as view column 2 sets columns[2], and output later runs in view order.
				Object marker = new Object();
				while (nColumn != -1)
				{
					if (this.quit)
					{
						state.Cancel = true;
						dialog.Close();
						return statements;
					}
					// DoEvents keeps a visible dialog responsive so a Cancel click can set quit
					// mid-loop. A hidden dialog is shown once the time since the state's start
					// exceeds its wait time.
					if (dialog.Visible)
					{
						System.Windows.Forms.Application.DoEvents();
					}
					else if ((DateTime.Now - state.m_startTime) > state.m_dialogWaitTime)
					{
						dialog.Show();
					}
					columns[sheetView.GetViewColumnFromModelColumn(nColumn)] = marker;
					nColumn = model.NextNonEmptyColumnInRow(0, nColumn);
				}
			}
			sheetView.FilterBar.DefaultStyle = defaultStyle;
			int count = columns.TotalNonNullCount;
			if (count == 0)
			{
				dialog.Close();
				return statements;
			}
			int progress = 0;
			dialog.m_dlg.Visible = true;
			dialog.m_dlg.Maximum = count;
			int index = -1;
			index = columns.GetNextNonNull(index);
			while (index != -1)
			{
				if (this.quit)
				{
					state.Cancel = true;
					dialog.Close();
					return statements;
				}
				dialog.m_label.Text = sheetName + ".Cells(" + index.ToString() + ")";
				dialog.m_dlg.Value = progress;
				if (dialog.Visible)
				{
					System.Windows.Forms.Application.DoEvents();
				}
				else if ((DateTime.Now - state.m_startTime) > state.m_dialogWaitTime)
				{
					dialog.Show();
				}
				progress++;
				FilterBarCell cell = (FilterBarCell)collection[index];
				// Registers `target.Get(index)` as this cell's expression so nested serialization
				// writes against it. Below major version 2 this is done with a reflected
				// CodeValueExpression pushed on the context and popped in finally. Otherwise the
				// non-public SetExpression is invoked, and it is skipped if not found.
				CodeExpression indexExpression = new CodeMethodInvokeExpression(targetObject, "Get", new CodeExpression[] { new CodePrimitiveExpression(index) });
				if (assembly.GetName(false).Version.Major < 2)
				{
					Object codeValueExpression = assembly.CreateInstance("System.ComponentModel.Design.Serialization.CodeValueExpression", false, BindingFlags.CreateInstance, null, new Object[] { indexExpression, cell }, null, null);
					manager.Context.Push(codeValueExpression);
				}
				else
				{
					MethodInfo method = typeof(CodeDomSerializer).GetMethod("SetExpression",
						BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic, null,
						new Type[] { typeof(IDesignerSerializationManager), typeof(object), typeof(CodeExpression) }, null);
					if (method != null)
					{
						method.Invoke(this, new Object[] { manager, cell, indexExpression });
					}
				}
				try
				{
					// runTimeProperties limits output to properties marked DesignOnly(false).
					base.SerializeProperties(manager, statements, cell, runTimeProperties);
				}
				catch (Exception)
				{
					throw;
				}
				finally
				{
					if (assembly.GetName(false).Version.Major < 2)
					{
						manager.Context.Pop();
					}
				}
				index = columns.GetNextNonNull(index);
			}
			dialog.Close();
			return statements;
		}

		private static Attribute[] runTimeProperties = new Attribute[] { new System.ComponentModel.DesignOnlyAttribute(false) };
	}
}
