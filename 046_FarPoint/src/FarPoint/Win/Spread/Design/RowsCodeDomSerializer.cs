/*
 * Generates designer code for a Rows collection belonging to a sheet, row header, sheet corner,
 * column header or column footer, writing only the rows that carry custom settings. The parent
 * decides which axis, data and style models are inspected. A first pass walks every model row and
 * marks in a sparse index those that have axis properties set, a formula, error text or a direct
 * style. The shared Default row is then serialized, followed by each marked row addressed through
 * Get(index). A status dialog with a cancel button is shown once the state's time allowance has
 * passed, and cancelling sets that state's Set flag, which makes any later call reading the same
 * state return at once.
 */
using System;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System.CodeDom;
using System.Reflection;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.Design
{
    internal class RowsCodeDomSerializer : CodeDomSerializer
    {
        /// <summary>
        /// Set to true by the dialog's cancel button; each loop checks it at the start of an
        /// iteration, so a cancel takes effect at the next row.
        /// </summary>
        bool quit = false;
        void OnCancel(object sender, EventArgs e)
        {
            quit = true;
        }
        
        private static Attribute[] designTimeProperties = new Attribute[] { new DesignOnlyAttribute(true) };
        /// <summary>
        /// Passed to SerializeProperties so that only properties whose DesignOnly is false are
        /// written as code.
        /// </summary>
        private static Attribute[] runTimeProperties = new Attribute[] { new DesignOnlyAttribute(false) };

        public override object
            Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            return null;
        }
        
        /// <summary>
        /// A row counts as styled only when the model holds a direct StyleInfo for it; styles that
        /// merely apply through defaults do not count. Callers in this file pass column -1.
        /// </summary>
        private bool HasStyle(ISheetStyleModel model, int row, int column)
        {
            StyleInfo info = model.GetDirectInfo(row, column, null);
            if (info != null)
            {
                return true;
            }
            return false;
        }

        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            Rows rows;
            Row row;
            SheetView sheetview;
            ISheetAxisModel axismodel = null;
            ISheetDataModel datamodel = null;
            ISheetStyleModel stylemodel = null;
            CodeStatementCollection statements = null;
            CodeExpression element;
            CodeExpression target;
            Assembly runtimeAssembly = typeof(CodeDomSerializer).Assembly;
            object setDesignTimeExpression;

            // A single marker object: any non-null entry in the sparse index means that row must
            // be written, so one shared instance is enough.
            object includeRow = new object();
            // Sparse per-row index; only marked rows hold a value, and NextNonNullIndexOf later
            // visits just those.
            SparseArray2 index = new SparseArray2();
            bool axisSet = false;
            bool formulaSet = false;
            bool styleSet = false;
            bool isColumnHeader = false;
            bool isRowHeader = false;
            bool isColumnFooter = false;
            int count;
            int c;

            SerializationStatusDialog status;

            // Retrieve shared information
            //
            SerializationContextState contextState = (SerializationContextState)manager.Context[typeof(SerializationContextState)];
            // A fresh state is used when none is shared through the context, so cancel and timing
            // then concern this call alone.
            if (contextState == null)
            {
                contextState = new SerializationContextState();
            }

            // English fallbacks, replaced by localized text once the value has been checked.
            string serializing = "Serializing";
            string gathering = "Gathering information for serialization...";

            // Any value that is not a Rows collection, null included, is rejected with an
            // ArgumentException.
            if (!(value is Rows))
            {
                throw new ArgumentException(DesignTime.ExceptionStrings.RalraNo_SpreadRowsExpected, "value");
            }

            serializing = DesignTime.Description.SerializationStatusDialog_Serializing;
            gathering = DesignTime.Description.SerializationStatusDialog_Gatheringinformation;
            rows = (Rows)value;

            count = rows.Count;

            object parent = rows.Parent;
            string name;
            // The parent chooses the models and the name shown in the dialog. The last branch
            // casts every other parent to ColumnHeader, so a parent of another type throws at that
            // cast.
            if (parent is SheetView)
            {
                sheetview = (SheetView)parent;
                name = sheetview.Site.Name;
                axismodel = sheetview.Models.RowAxis;
                if (sheetview.Models.Data is IExpressionSupport)
                {
                    // Formulas are examined only when the data model implements
                    // IExpressionSupport; otherwise datamodel stays null and formulas never mark a
                    // row.
                    datamodel = sheetview.Models.Data;
                }
                stylemodel = sheetview.Models.Style;
            }
            else if (parent is RowHeader)
            {
                // A row header leaves axismodel null, so its rows are marked only through
                // formulas, error text or direct styles.
                sheetview = ((RowHeader)parent).SheetView;
                name = sheetview.Site.Name + ".RowHeader";
                if (sheetview.Models.RowHeaderData is IExpressionSupport)
                {
                    datamodel = sheetview.Models.RowHeaderData;
                }
                stylemodel = sheetview.Models.RowHeaderStyle;
            }
            else if (parent is SheetCorner)
            {
                sheetview = ((SheetCorner)parent).SheetView;
                name = sheetview.Site.Name;
                // The sheet corner reads the column header's row axis, since its rows line up with
                // the column header rows.
                axismodel = sheetview.Models.ColumnHeaderRowAxis;
                if (sheetview.Models.SheetCornerData is IExpressionSupport)
                {
                    datamodel = sheetview.Models.SheetCornerData;
                }
                stylemodel = sheetview.Models.SheetCornerStyle;
            }
            else if (parent is ColumnFooter)
            {
                isColumnFooter = true;
                sheetview = ((ColumnFooter)parent).SheetView;
                name = sheetview.Site.Name + ".ColumnFooter";
                axismodel = sheetview.Models.ColumnFooterRowAxis;
                if (sheetview.Models.ColumnFooterData is IExpressionSupport)
                {
                    datamodel = sheetview.Models.ColumnFooterData;
                }
                stylemodel = sheetview.Models.ColumnFooterStyle;
            }
            else // ColumnHeader
            {
                isColumnHeader = true;
                sheetview = ((ColumnHeader)parent).SheetView;
                name = sheetview.Site.Name + ".ColumnHeader";
                axismodel = sheetview.Models.ColumnHeaderRowAxis;
                if (sheetview.Models.ColumnHeaderData is IExpressionSupport)
                {
                    datamodel = sheetview.Models.ColumnHeaderData;
                }
                stylemodel = sheetview.Models.ColumnHeaderStyle;
            }
            // On the older runtime, statements are appended to the collection already in the
            // context, so this method adds to the caller's list rather than building its own.
            if (runtimeAssembly.GetName(false).Version.Major < 2)
            {
                statements = (CodeStatementCollection)manager.Context[typeof(CodeStatementCollection)];
            }
            if (statements == null)
            {
                statements = new CodeStatementCollection();
            }

            element = null;
            ExpressionContext cntx = (ExpressionContext)manager.Context[typeof(ExpressionContext)];
            if (cntx != null)
            {
                element = cntx.Expression;
            }
            // Without an expression for the Rows collection, no Get or Default reference can be
            // built, so no code is produced.
            if (element == null)
            {
                return null;
            }

            //Just return if a model is not set
            if (contextState.Set || (axismodel == null || axismodel.IsEmpty()) && (datamodel == null || datamodel.IsEmpty()) && (stylemodel == null || stylemodel.IsEmpty()))
            {
                //There is nothing to serialize, so return (no column dialog)
                return statements;
            }
            // Past the early return, at least one model has content. The dialog starts hidden and
            // is shown only when the time allowance runs out.
            status = new SerializationStatusDialog();
            status.progress.Visible = false;
            status.Text = serializing + (name + ".Rows");
            status.label.Text = gathering;
            status.cancel.Click += new System.EventHandler(this.OnCancel);

            //track the number of rows
            index.Length = count;

            // Computed once, these flags let the per-row checks skip any model that is null or
            // empty.
            axisSet = (axismodel != null && !axismodel.IsEmpty());
            formulaSet = (datamodel != null && !datamodel.IsEmpty());
            styleSet = (stylemodel != null && !stylemodel.IsEmpty());

            // Sheet rows, and row header rows, which also take this loop, are marked by view row
            // through GetViewRowFromModelRow; column header and footer rows are marked by model
            // row.
            if (!isColumnHeader && !isRowHeader && !isColumnFooter)
            {
                for (int modelCounter = 0; modelCounter < count; modelCounter++)
                {

                    //allow for cancel of serialization
                    if (quit)
                    {
                        contextState.Set = true;
                        status.Close();
                        return statements;
                    }

                    //Open the status dialog if serialization is taking longer than the allowed time
                    if (status.Visible)
                    {
                        // DoEvents keeps the visible dialog painting and lets a click on cancel
                        // run OnCancel, which is what sets quit.
                        Application.DoEvents();
                    }
                    else
                    {
                        // Elapsed is measured from the state's Start, so with shared state, time
                        // spent before this call counts toward showing the dialog.
                        if (DateTime.Now - contextState.Start > contextState.Elapsed)
                        {
                            status.Show();
                        }
                    }

                    // see if this row is set
                    bool axisSetPerColumn = axisSet && axismodel.IsPropertySet(modelCounter, SheetAxisProperty.Any);
                    // In this loop a row is also chosen when the data model supports error text
                    // and the row's error text is non-empty; the header and footer loops check
                    // only axis, formula and style.
                    bool formulasSetPerColumn = (formulaSet && ((IExpressionSupport)datamodel).GetFormula(modelCounter, -1) != string.Empty) ||
                       (formulaSet && datamodel is IErrorTextSupport && !string.IsNullOrEmpty(((IErrorTextSupport)datamodel).GetRowErrorText(modelCounter)));
                    bool stylesSetPerColumn = (styleSet && HasStyle(stylemodel, modelCounter, -1));
                    if (axisSetPerColumn || formulasSetPerColumn || stylesSetPerColumn)
                    {
                        // Example: if GetViewRowFromModelRow(5) returns 2, index 2 is marked, and
                        // later rows[2] is serialized through Get(2).
                        index[sheetview.GetViewRowFromModelRow(modelCounter)] = includeRow;
                    }

                }
            }
            else if (isColumnHeader)
            {
                for (int modelCounter = 0; modelCounter < count; modelCounter++)
                {
                    //allow for cancel of serialization
                    if (quit)
                    {
                        contextState.Set = true;
                        status.Close();
                        return statements;
                    }

                    //Open the status dialog if serialization is taking longer than the allowed time
                    if (status.Visible)
                    {
                        Application.DoEvents();
                    }
                    else
                    {
                        if (DateTime.Now - contextState.Start > contextState.Elapsed)
                        {
                            status.Show();
                        }
                    }

                    // see if this row is set
                    if (axisSet && axismodel.IsPropertySet(modelCounter, SheetAxisProperty.Any) || formulaSet && ((IExpressionSupport)datamodel).GetFormula(modelCounter, -1) != String.Empty || styleSet && HasStyle(stylemodel, modelCounter, -1))
                    {
                        index[modelCounter] = includeRow;
                    }

                }
            }
            else
            {
                for (int modelCounter = 0; modelCounter < count; modelCounter++)
                {
                    //allow for cancel of serialization
                    if (quit)
                    {
                        contextState.Set = true;
                        status.Close();
                        return statements;
                    }

                    //Open the status dialog if serialization is taking longer than the allowed time
                    if (status.Visible)
                    {
                        Application.DoEvents();
                    }
                    else
                    {
                        if (DateTime.Now - contextState.Start > contextState.Elapsed)
                        {
                            status.Show();
                        }
                    }

                    // see if this row is set
                    if (axisSet && axismodel.IsPropertySet(modelCounter, SheetAxisProperty.Any) || formulaSet && ((IExpressionSupport)datamodel).GetFormula(modelCounter, -1) != String.Empty || styleSet && HasStyle(stylemodel, modelCounter, -1))
                    {
                        index[modelCounter] = includeRow;
                    }

                }
            }

            // Default is serialized before any single row, so its statements come first in the
            // generated code, ahead of every per-row statement.
            target = new CodePropertyReferenceExpression(element, "Default");

            //Push the new context onto the serialization manager so our Nested serializations
            //will build off of this expression. This allows us to defer the code that makes
            //their context.
            if (runtimeAssembly.GetName(false).Version.Major < 2)
            {
                // On the older runtime, the expression is supplied by pushing a
                // CodeValueExpression, created by reflection from its type name, onto the context
                // stack; the finally block below pops it.
                setDesignTimeExpression = runtimeAssembly.CreateInstance(
                    "System.ComponentModel.Design.Serialization.CodeValueExpression", 
                    false,
                    BindingFlags.CreateInstance,
                    null,
                    new object[] { target, rows.Default },
                    null,
                    null);
                manager.Context.Push(setDesignTimeExpression);
            }
            else
            {
                // We are on the 2.0 framework, and our runtime is
                // 2.0.                
                MethodInfo mi = typeof(CodeDomSerializer).GetMethod("SetExpression", 
                    BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance,
                    null,
                    new Type[] { typeof(IDesignerSerializationManager), 
                    typeof(object), typeof(CodeExpression) },
                    null);
                if (mi != null)
                {
                    mi.Invoke(this, new object[] { manager, rows.Default, target });
                }
            }

            try
            {
                base.SerializeProperties(manager, statements, rows.Default, runTimeProperties);
            }
            finally
            {
                //Pop our design time expression context off the stack. We do this
                //so that the nested serializer can push their context expression.
                if (runtimeAssembly.GetName(false).Version.Major < 2)
                {
                    manager.Context.Pop();
                }
            }  
   

            // When index.Count is zero, no single row is written and only the Default statements
            // are returned.
            int capacity = index.Count;
            if (capacity == 0)
            {
                status.Close();
                return statements;
            }

            int progress = 0;

            status.progress.Visible = false;
            // The bar advances from 0 toward capacity by one step per marked row.
            status.progress.Maximum = capacity;

            c = -1;

            // Starting from -1, NextNonNullIndexOf yields the next marked index after c and -1
            // ends the loop; for example, marks at 2 and 7 give c = 2, then 7, then -1.
            for (c = index.NextNonNullIndexOf(c); c != -1; c = index.NextNonNullIndexOf(c))
            {
                //allow for cancel of serialization
                if (quit)
                {
                    contextState.Set = true;
                    status.Close();
                    return statements;
                }

                // For example, with name Sheet1 and c = 7 the label reads Sheet1.Rows(7).
                status.label.Text = name + ".Rows(" + c.ToString() + ")";
                status.progress.Value = progress;

                //Open the status dialog if serialization is taking longer than the allowed time
                if (status.Visible)
                {
                    Application.DoEvents();
                }
                else
                {
                    if (DateTime.Now - contextState.Start > contextState.Elapsed)
                    {
                        status.Show();
                    }
                }

                progress++;

                // c is the marked index, a view row for a sheet, and the Get(c) call emitted below
                // addresses that same index.
                row = rows[c];

                target = new CodeMethodInvokeExpression(element, "Get", new CodeExpression[] { new CodePrimitiveExpression(c) });

                //Push the new context onto the serialization manager so our Nested serializations
                //will build off of this expression. This allows us to defer the code that makes
                //their context.
                if (runtimeAssembly.GetName(false).Version.Major < 2)
                {
                    setDesignTimeExpression = runtimeAssembly.CreateInstance(
                        "System.ComponentModel.Design.Serialization.CodeValueExpression", 
                        false,
                        BindingFlags.CreateInstance,
                        null,
                        new object[] { target, row },
                        null,
                        null);
                    manager.Context.Push(setDesignTimeExpression);
                }
                else
                {
                    // We are on the 2.0 framework, and our runtime is
                    // 2.0.                
                    MethodInfo mi = typeof(CodeDomSerializer).GetMethod("SetExpression", 
                        BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance, 
                        null,
                        new Type[] { typeof(IDesignerSerializationManager), 
                    typeof(object), typeof(CodeExpression) },
                        null);
                    if (mi != null)
                    {
                        // Recording target for this row makes its nested property code be written
                        // against Get(c).
                        mi.Invoke(this, new object[] { manager, row, target });
                    }
                }

                try
                {
                    // Each row's runtime properties are appended to the same statements list as
                    // Default's, so the returned list holds all of them in index order.
                    base.SerializeProperties(manager, statements, row, runTimeProperties);
                }
                finally
                {
                    //Pop our design time expression context off the stack. We do this
                    //so that the nested serializer can push their context expression.
                    if (runtimeAssembly.GetName(false).Version.Major < 2)
                    {
                        // Popping only on the older runtime matches the push above; the newer path
                        // pushed nothing onto the context.
                        manager.Context.Pop();
                    }
                }
            }

            // The dialog is closed on every exit after it was created: cancel, no marked rows, or
            // normal completion.
            status.Close();
            return statements;
        }
    }
}
