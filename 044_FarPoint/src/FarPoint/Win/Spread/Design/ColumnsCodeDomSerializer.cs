/*
 * Generates the CodeDOM statements that rebuild spreadsheet columns and sparkline groups in
 * designer code. ColumnsCodeDomSerializer first writes the run-time properties of the collection's
 * Default column. It then writes the properties of each column that has axis, formula, style,
 * auto-sort or filter settings, while showing a progress dialog that can be cancelled. It reads
 * the models of whichever part of the sheet owns the collection, marks matching columns in a
 * sparse array, and then walks the marked indices in ascending order. The cancel flag is copied
 * into a SerializationProgressState taken from the manager's context, so other calls that share
 * that context can see it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.ComponentModel.Design.Serialization;
using System.Collections;
using System.Reflection;
using System.CodeDom;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread;
using System.ComponentModel.Design;

namespace FarPoint.Win.Spread.Design 
{
	/// <summary>
	/// This class serializes a Columns collection
	/// </summary>
	internal class ColumnsCodeDomSerializer : CodeDomSerializer 
	{

        /// <summary>
        /// Attribute filters for SerializeProperties. runTimeProperties keeps only properties whose
        /// DesignOnly value is false, which also matches properties without the attribute, so
        /// design-only settings are not written into the generated code.
        /// </summary>
        static Attribute[] designTimeProperties = new Attribute[] { new DesignOnlyAttribute(true)};
        static Attribute[] runTimeProperties =  new Attribute[] { new DesignOnlyAttribute(false) };

        /// <summary>
        /// Set by OnCancel when the dialog's cancel button is clicked. Each loop in Serialize polls
        /// it and, when it is set, copies it into the shared progress state, closes the dialog and
        /// returns the statements gathered so far. Serialize resets it to false after wiring the
        /// handler.
        /// </summary>
        bool quit = false;
		// cancel button handler
		private void OnCancel(object sender, EventArgs e)
		{
			quit = true;
		}

        /// <summary>
        /// For internal use only
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="codeObject"></param>
        /// <returns></returns>
        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            // Always yields null, so this serializer never rebuilds a Columns object from code.
            return null;
        }

        // helper function to determine if there's any style stored at the model given the row/column
        private bool HasStyle(ISheetStyleModel model, int row, int column)
        {
            // Only presence matters: any non-null direct StyleInfo at that position counts,
            // whatever it contains. Serialize passes row -1 together with each model column index.
            StyleInfo info = model.GetDirectInfo(row, column, null);
            if (info != null)
                return true;
            return false;
        }
        /// <summary>
        /// Serializes the specified value.
        /// </summary>
        /// <param name="manager">The serialization manager.</param>
        /// <param name="value">The value.</param>
        /// <returns>A CodeDom object to be emitted into InitializeComponent method.</returns>
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            // The major version of the assembly that defines CodeDomSerializer decides two things
            // below. It decides whether the context's statement collection is reused. It also
            // decides how an object is bound to its CodeExpression: by pushing a
            // CodeValueExpression onto the context, or by invoking SetExpression through
            // reflection.
            Assembly ad = typeof(CodeDomSerializer).Assembly;
            Columns cols;
            Column col;
            SheetView sheet = null;
            ISheetAxisModel axis = null;
            ISheetDataModel data = null;
            ISheetStyleModel style = null;
            CodeStatementCollection statements = null;
            CodeExpression scope;
            CodeExpression expression;
            CodeExpression codeExpression;
            object o;
            object obj;
            // Marker stored in haveProperties. Any non-null entry marks a column for output, so
            // the boolean true stored later for sort and filter columns has the same effect.
            object sentinel = new object();
            // Sparse per-column marks. TotalNonNullCount gives the progress total, and
            // GetNextNonNull walks only the marked indices.
            SparseArray2 haveProperties = new SparseArray2();
            bool isRowHeader = false;
            bool bound = false;
            bool hasAxisProperties = false;
            bool hasDataProperties = false;
            bool hasStyle = false;
            bool isFarPointSpreadDesigner = false;
            int count;
            int total;
            int process;
            string sheetName;
            bool autoSort = false;
            bool filter = false;

            SerializationStatusDialog dialog = new SerializationStatusDialog();

            String title = "Serializing";
            String description = "Gathering information for serialization...";


            // retrieve the shared progress state, if any
            SerializationProgressState option = (SerializationProgressState)manager.Context[typeof(SerializationProgressState)];
            // Without a shared state a fresh one is used, so a cancel recorded here cannot reach
            // other calls.
            if (option == null)
                option = new SerializationProgressState();
            // Anything other than Columns is rejected before work starts, so the casts below can
            // rely on a Columns instance.
            if (!(value is Columns))
                throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_ColumnsExpected, "value");

            title = FarPoint.Win.Spread.DesignTime.Description.SerializationStatusDialog_Serializing;
            description = FarPoint.Win.Spread.DesignTime.Description.SerializationStatusDialog_Gatheringinformation;


            // gather information depending on object type
            cols = (Columns)value;
            count = cols.Count;
            o = cols.Parent;
            // Each owner type supplies its own axis, data and style models, plus a display name
            // for the dialog. The data model is kept only when it implements IExpressionSupport,
            // because formulas are read through that interface. The column header and footer
            // branches leave axis null, so those parents are judged on data and style alone. Any
            // other parent is cast to ColumnHeader.
            if (o is SheetView)
            {
                sheet = (SheetView)o;
                sheetName = sheet.Site.Name;
                axis = sheet.Models.ColumnAxis;
                if ((sheet.Models.Data as IExpressionSupport) != null)
                    data = sheet.Models.Data;
                style = sheet.Models.Style;
            }
            else if (o is RowHeader)
            {
                isRowHeader = true;
                sheet = ((RowHeader)o).SheetView;
                sheetName = sheet.Site.Name + ".RowHeader";
                axis = sheet.Models.RowHeaderColumnAxis;
                if ((sheet.Models.RowHeaderData as IExpressionSupport) != null)
                    data = sheet.Models.RowHeaderData;
                style = sheet.Models.RowHeaderStyle;
            }
            else if (o is SheetCorner)
            {
                sheet = ((SheetCorner)o).SheetView;
                sheetName = sheet.Site.Name + ".SheetCorner";
                axis = sheet.Models.RowHeaderColumnAxis;
                if ((sheet.Models.SheetCornerData as IExpressionSupport) != null)
                    data = sheet.Models.SheetCornerData;
                style = sheet.Models.SheetCornerStyle;
            }
            else if (o is ColumnFooter)
            {
                sheet = ((ColumnFooter)o).SheetView;
                sheetName = sheet.Site.Name + ".ColumnFooter";
                if ((sheet.Models.ColumnFooterData as IExpressionSupport) != null)
                    data = sheet.Models.ColumnFooterData;
                style = sheet.Models.ColumnFooterStyle;
            }
            else
            {
                sheet = ((ColumnHeader)o).SheetView;
                sheetName = sheet.Site.Name + ".ColumnHeader";
                if ((sheet.Models.ColumnHeaderData as IExpressionSupport) != null)
                    data = sheet.Models.ColumnHeaderData;
                style = sheet.Models.ColumnHeaderStyle;
            }

            // With the older framework, statements are appended to the collection already held by
            // the context. Otherwise, or when the context holds none, a new collection is built
            // and returned to the caller.
            if (ad.GetName(false).Version.Major < 2)
                statements = (CodeStatementCollection)manager.Context[typeof(CodeStatementCollection)];
            if (statements == null)
                statements = new CodeStatementCollection();

            expression = null;
            ExpressionContext ex = (ExpressionContext)manager.Context[typeof(ExpressionContext)];
            if (ex != null)
            {
                expression = ex.Expression;
            }
            // Without an expression for the collection there is nothing to build the Default and
            // Get references on, so no statements are produced.
            if (expression == null)
            {
                return null;
            }
            // since the object being serialized (a column) does not necessarily own the expression, we
            // need to check if it is row header AND column header before saying
            // it has axis properties, since they will be generated there
            if (!isRowHeader && !(o is ColumnHeader) && sheet.InternalShouldSerializeAutoSortColumns() && !isFarPointSpreadDesigner && !(o is ColumnFooter))
            {
                // Auto-sort indexes are considered only for parents other than the row header,
                // column header and column footer, and only when the sheet reports that they
                // should be serialized.
                autoSort = true;
            }
            if (!isRowHeader && !(o is ColumnHeader) && sheet.RowFilter != null && !isFarPointSpreadDesigner && !(o is ColumnFooter))
            {
                filter = true;
            }
            else if (option._quit || (((axis == null || axis.IsEmpty()) && (data == null || data.IsEmpty())) && (style == null || style.IsEmpty())))
            {
                // cancel pressed previously or no data, so exiting now
                dialog.Close();
                // This early return is reached only when the row-filter branch was not taken. In
                // that case, a cancel from an earlier call, or all three models being absent or
                // empty, ends the work here.
                return statements;
            }

            // we need to check for everything here because the deserializer will have to throw away every column upon deserializing
            // any of the elements anyway.  otherwise deserialization will be wrong-- since we can't just resize the collection like
            // we could with rows
            dialog.progressBar.Visible = false;
            // For example, with a row header parent on a sheet sited as S, the title ends in
            // S.RowHeader.Columns.
            dialog.Text = title + sheetName + ".Columns";
            dialog.descriptionLabel.Text = description;
            // The handler only sets quit. Because the loops call Application.DoEvents while the
            // dialog is visible, a click can be handled in the middle of serialization.
            dialog.cancelButton.Click += new EventHandler(this.OnCancel);
            quit = false;

            // Sized to the column count, which is the number of columns each loop scans.
            haveProperties.Length = count;
            // Each of these is computed once, so the loops skip empty or absent models without
            // querying them for every column.
            hasAxisProperties = axis != null && !axis.IsEmpty();
            hasDataProperties = (data != null && !data.IsEmpty());
            hasStyle = (style != null && !style.IsEmpty());
            // The first loop marks the view column that shows model column i. The two other
            // branches mark model indices directly. In the first loop a formula counts only when
            // it is non-null and non-empty.
            if (!isRowHeader && !isFarPointSpreadDesigner)
            {
                for (int i = 0; i < count; i++)
                {
                    if (quit)
                    {
                        option._quit = true;
                        dialog.Close();
                        return statements;
                    }
                    // The dialog stays hidden until the time elapsed since the shared start time
                    // exceeds the shared show time. Once it is visible, DoEvents keeps it painted
                    // and lets a cancel click run.
                    if (dialog.Visible)
                        Application.DoEvents();
                    else if (DateTime.Now - option._startTime > option._showTime)
                        dialog.Show();
                    // mark the view column that corresponds to the model column 'i'
                    if (hasAxisProperties && axis.IsPropertySet(i, SheetAxisProperty.Any)
                        || hasDataProperties && !string.IsNullOrEmpty(((IExpressionSupport)data).GetFormula(-1, i))
                        || hasStyle && HasStyle(style, -1, i))
                        haveProperties[sheet.GetViewColumnFromModelColumn(i)] = sentinel;
                }
            }
            else if (isFarPointSpreadDesigner)
            {
                // Same test as the row header loop: model index i is marked without any view
                // mapping.
                for (int i = 0; i < count; i++)
                {
                    if (quit)
                    {
                        option._quit = true;
                        dialog.Close();
                        return statements;
                    }
                    if (dialog.Visible)
                        Application.DoEvents();
                    else if (DateTime.Now - option._startTime > option._showTime)
                        dialog.Show();
                    if (hasAxisProperties && axis.IsPropertySet(i, SheetAxisProperty.Any)
                        || hasDataProperties && ((IExpressionSupport)data).GetFormula(-1, i) != string.Empty
                        || hasStyle && HasStyle(style, -1, i))
                        haveProperties[i] = sentinel;
                }
            }
            else
            {
                // Row header columns are marked by model index without mapping to view order.
                for (int i = 0; i < count; i++)
                {
                    // otherwise we need to just serialize everything
                    if (quit)
                    {
                        option._quit = true;
                        dialog.Close();
                        return statements;
                    }
                    if (dialog.Visible)
                        Application.DoEvents();
                    else if (DateTime.Now - option._startTime > option._showTime)
                        dialog.Show();
                    if (hasAxisProperties && axis.IsPropertySet(i, SheetAxisProperty.Any)
                        || hasDataProperties && ((IExpressionSupport)data).GetFormula(-1, i) != string.Empty
                        || hasStyle && HasStyle(style, -1, i))
                        haveProperties[i] = sentinel;
                }
            }

            // save allow auto sort indexes and show indicator indexes since they are internal to the columns collection
            // just save them since we are saving all columns anyway
            if (autoSort)
            {
                // Every index in either list is marked, so those columns go through
                // SerializeProperties even if no model records anything for them.
                ArrayList allowSort = sheet.AllowAutoSortIndexes;
                ArrayList showIndicator = sheet.ShowIndicatorIndexes;
                foreach (int index in allowSort)
                    haveProperties[index] = true;
                foreach (int index in showIndicator)
                    haveProperties[index] = true;

            }
            // save the filter's allow filter models since they are internal to the colum.
            if (filter)
            {
                // Each column that allows filtering is marked, even if it has no other settings.
                for (int i = 0; i < count; i++)
                {
                    if (sheet.GetColumnAllowFilter(i))
                        haveProperties[i] = true;
                }
            }

            // create CodeDom expression objects
            scope = new CodePropertyReferenceExpression(expression, "Default");

            // Support objects
            if (ad.GetName(false).Version.Major < 2)
            {
                // Binds cols.Default to the expression collection.Default, so its property
                // statements are generated against that reference. The pushed entry is popped in
                // the finally block below.
                obj = ad.CreateInstance("System.ComponentModel.Design.Serialization.CodeValueExpression", false, BindingFlags.CreateInstance, null, new object[] { scope, cols.Default }, null, null);
                manager.Context.Push(obj);
            }
            else
            {
                // SetExpression is non-public on CodeDomSerializer, so it is looked up by
                // reflection. If the lookup fails, no binding is made and SerializeProperties runs
                // anyway.
                MethodInfo m = typeof(CodeDomSerializer).GetMethod("SetExpression", BindingFlags.NonPublic | BindingFlags.InvokeMethod | BindingFlags.Instance, null, new Type[] { typeof(IDesignerSerializationManager), typeof(object), typeof(CodeExpression) }, null);

                if (m != null)
                {
                    m.Invoke(this, new object[] { manager, cols.Default, scope });
                }
            }
            try
            {
                // Default column properties are written before the empty-marks check, so they
                // appear even when no individual column is marked.
                SerializeProperties(manager, statements, cols.Default, runTimeProperties);
            }
            finally
            {
                if (ad.GetName(false).Version.Major < 2)
                {
                    manager.Context.Pop();
                }
            }

            total = haveProperties.TotalNonNullCount;
            // If nothing is marked, only the Default statements are returned.
            if (total == 0)
            {
                dialog.Close();
                return statements;
            }
            process = 0;

            dialog.progressBar.Visible = true;
            dialog.progressBar.Maximum = total;

            int column = -1;

            // Example: with 5 columns where only 1 and 3 are marked, total is 2, the bar's maximum
            // is 2, and the loop visits 1, then 3, then stops when GetNextNonNull returns -1.
            column = haveProperties.GetNextNonNull(column);
            while (column != -1)
            {
                if (quit)
                {
                    option._quit = true;
                    dialog.Close();
                    return statements;
                }
                // report progress
                dialog.descriptionLabel.Text = sheetName + ".Columns(" + column.ToString() + ")";
                // The value is set before process is incremented, so the bar shows how many
                // columns are already finished.
                dialog.progressBar.Value = process;
                if (dialog.Visible)
                    Application.DoEvents();
                else if (DateTime.Now - option._startTime > option._showTime)
                    dialog.Show();

                process++;
                // The column is read by its marked index, and the generated code reaches the same
                // column through collection.Get(index). That call expression is bound to col so
                // its property statements target it.
                col = cols[column];
                // construct indexer/spreadcells expression
                codeExpression = new CodeMethodInvokeExpression(expression, "Get", new CodePrimitiveExpression(column));

                if (ad.GetName(false).Version.Major < 2)
                {
                    obj = ad.CreateInstance("System.ComponentModel.Design.Serialization.CodeValueExpression", false, BindingFlags.CreateInstance, null, new object[] { codeExpression, col }, null, null);
                    manager.Context.Push(obj);
                }
                else
                {
                    MethodInfo m = typeof(CodeDomSerializer).GetMethod("SetExpression", BindingFlags.NonPublic | BindingFlags.InvokeMethod | BindingFlags.Instance, null, new Type[] { typeof(IDesignerSerializationManager), typeof(object), typeof(CodeExpression) }, null);

                    if (m != null)
                    {
                        m.Invoke(this, new object[] { manager, col, codeExpression });
                    }
                }
                try
                {
                    // Each marked column's run-time properties are appended to the same statement
                    // collection that is finally returned.
                    SerializeProperties(manager, statements, col, runTimeProperties);
                }
                finally
                {
                    if (ad.GetName(false).Version.Major < 2)
                    {
                        // Removes the CodeValueExpression pushed for this column, even if
                        // SerializeProperties throws, so later columns do not see a stale binding.
                        manager.Context.Pop();
                    }
                }
                column = haveProperties.GetNextNonNull(column);
            }
            dialog.Close();
            return statements;

        }
    }
}
namespace FarPoint.Win.Spread.Design
{
	/// <summary>
	/// Writes code for a sparkline group held in a variable named by GetUniqueName. First it
	/// assigns a new instance of the renderer's runtime type to Renderer. Next come the setting's
	/// own statements and an assignment of the setting's variable to Setting. Then, for each
	/// sparkline, its statements are followed by an Add call with its variable.
	/// </summary>
	internal class SparklineGroupCodeDomSerializer : CodeDomSerializer
	{
		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			CodeStatementCollection stmts = new CodeStatementCollection();
			ISparklineGroup c = value as ISparklineGroup;
			string name = GetUniqueName(manager, c);
			CodeExpression createExpression;
			CodeExpression createName = new CodeVariableReferenceExpression(
						name);
			createExpression = new CodePropertyReferenceExpression(createName, "Renderer");
			CodeExpression instanceExpression = null;


			// The renderer is recreated from its type alone through a parameterless constructor.
			// No renderer properties are written here.
			instanceExpression = new CodeObjectCreateExpression(new CodeTypeReference(c.Renderer.GetType()));

			CodeExpression codeExpression;
			codeExpression = instanceExpression;

			CodeAssignStatement statement = new CodeAssignStatement(createExpression, codeExpression);
			stmts.Add(statement);

			CodeDomSerializer settingSer;
			object o = new CodeStatementCollection();

			// If no serializer is registered for ISparklineSetting, o stays an empty collection
			// and only the Setting assignment is emitted.
			settingSer = (CodeDomSerializer)manager.GetSerializer(typeof(ISparklineSetting), typeof(CodeDomSerializer));

			if (settingSer != null)
			{
				o = settingSer.Serialize(manager, c.Setting);
			}

			// The Setting assignment refers to the setting by whatever name the manager holds for
			// it.
			string created = manager.GetName(c.Setting);

			createExpression = new CodePropertyReferenceExpression(createName, "Setting");

			instanceExpression = new CodeVariableReferenceExpression(created);
			CodeExpression codeExpression2;
			codeExpression2 = instanceExpression;

			// The setting's own statements, which declare its variable, come before the assignment.
			stmts.AddRange((CodeStatementCollection)o);
			statement = new CodeAssignStatement(createExpression, codeExpression2);
			stmts.Add(statement);


			for (int i = 0; i < c.Count; i++)
			{

				// Each sparkline is handed to the serializer registered for ISparkline. The Add
				// call below refers to the sparkline by its manager name.
				settingSer = (CodeDomSerializer)manager.GetSerializer(typeof(ISparkline), typeof(CodeDomSerializer));

				if (settingSer != null)
				{
					o = settingSer.Serialize(manager, c[i]);
				}

				stmts.AddRange((CodeStatementCollection)o);

				instanceExpression = new CodeVariableReferenceExpression(manager.GetName(c[i]));

				CodeExpression codeExpression3;
				codeExpression3 = instanceExpression;

				CodeMethodInvokeExpression statement2 =
							new CodeMethodInvokeExpression(createName, "Add", codeExpression3);
				stmts.Add(statement2);
			}

			return stmts;
		}
	}

    /// <summary>
    /// Emits code that recreates each group in a sparkline container and adds it to the container's
    /// existing expression.
    /// </summary>
    internal class SparklineContainerSerializer : CollectionCodeDomSerializer
    {
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            CodeStatementCollection stmts = new CodeStatementCollection();
            ISparklineContainer ds = value as ISparklineContainer;
            if (ds != null)
            {

                // GetExpression returns the expression already associated with the container, and
                // every Add call targets it.
                CodeExpression sparkGroupsExpression = GetExpression(manager, ds); 

                string name = GetUniqueName(manager, ds);

                CodeExpression adapterExpression = new CodeVariableReferenceExpression(name);




                for (int i = 0; i < ds.Count; i++)
                {
                    ISparklineGroup group = ds[i];
                    object o = new CodeStatementCollection();

                    CodeDomSerializer settingSer;
                    settingSer = (CodeDomSerializer)manager.GetSerializer(typeof(ISparklineGroup), typeof(CodeDomSerializer));

                    if (settingSer != null)
                    {
                        o = settingSer.Serialize(manager, group);
                    }

                    CodeExpression expr1 = new CodeVariableReferenceExpression(manager.GetName(group));

                    // Emits a declaration such as GroupType name = new GroupType(); using the
                    // group's runtime type and manager name. The group is then added, and only
                    // after that are its own statements appended, so the variable exists before
                    // those statements use it.
                    CodeVariableDeclarationStatement statement = new CodeVariableDeclarationStatement(
                        new CodeTypeReference(group.GetType()),
                        manager.GetName(group),
                                new CodeObjectCreateExpression(
                        new CodeTypeReference(group.GetType())));
                    stmts.Add(statement);


                    CodeExpression expr3 = new CodeVariableReferenceExpression(manager.GetName(group));


                    CodeMethodInvokeExpression statement2 =
                        new CodeMethodInvokeExpression(sparkGroupsExpression, "Add", expr3);
                    stmts.Add(statement2);
                    stmts.AddRange((CodeStatementCollection)o);
                }
            }
            return stmts;
        }
    }

}
/// <summary>
/// A method-call expression that also carries one extra CodeExpression through IExpressionHolder.
/// The base constructor receives the target, method name and arguments, and the extra expression
/// starts as null.
/// </summary>
[Serializable]
[System.Runtime.InteropServices.ComVisible(true)]
[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch)]
internal class MethodInvokeWithTarget : CodeMethodInvokeExpression, IExpressionHolder
{
    private CodeExpression expression;
    public MethodInvokeWithTarget(CodeExpression targetObject, string methodName, params CodeExpression[] parameters) : base(targetObject, methodName, parameters)
    {
    }

    /// <summary>
    /// Read and written freely. Nothing in this class reads it or checks it against the call's own
    /// target or arguments.
    /// </summary>
    public CodeExpression Expression
    {
        get
        {
            return expression;
        }
        set
        {
            expression = value;
        }
    }
}
/// <summary>
/// An assignment statement that also carries one extra CodeStatement through IStatementHolder. The
/// left and right sides go to the base constructor, and the extra statement starts as null.
/// </summary>
[Serializable]
[System.Runtime.InteropServices.ComVisible(true)]
[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch)]
internal class AssignStatementWithNext : CodeAssignStatement, IStatementHolder
{
    private CodeStatement statement;
    public AssignStatementWithNext(CodeExpression left, CodeExpression right) : base(left, right)
    {
    }

    /// <summary>
    /// A plain slot. Setting it changes nothing about the assignment itself.
    /// </summary>
    public CodeStatement Statement
    {
        get
        {
            return statement;
        }
        set
        {
            statement = value;
        }
    }
}
