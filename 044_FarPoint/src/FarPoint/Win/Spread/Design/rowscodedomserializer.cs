/*
 * Writes designer code for the rows of a sheet, row header, sheet corner, column footer or column
 * header. The owner type selects the row-axis, data and style models. One scan over every row
 * marks those that carry axis properties, formulas, direct styles or, for the sheet and row
 * header, row error text. Rows.Default is then serialized, followed by each marked row through a
 * Get(index) call. A status dialog appears once the shared SerializationProgressState's wait time
 * has passed. Its Cancel button sets quit, which every loop checks; the loop then flags the shared
 * state, closes the dialog and returns the statements gathered so far.
 */
using System;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DesignTime;
using FarPoint.Win.Spread.Model;
using System.Windows.Forms;



namespace FarPoint.Win.Spread.Design
{
    internal class RowsCodeDomSerializer : CodeDomSerializer
    {
        private static Attribute[] designTimeProperties = new Attribute[] { new DesignOnlyAttribute(true) };
        private static Attribute[] runTimeProperties = new Attribute[] { new DesignOnlyAttribute(false) };


        /// <summary>
        /// Set only by the dialog's Cancel click handler below. Each scan and emit loop polls it
        /// before handling the next row.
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

        /// <summary>
        /// A row counts as styled when the style model returns direct style info for it; callers
        /// here pass -1 as the column.
        /// </summary>
        private bool HasStyle(ISheetStyleModel model, int row, int column)
        {
            StyleInfo style = model.GetDirectInfo(row, column, null);

            if (style != null)
                return true;
            else
                return false;
        }

        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            Rows rows;
            SheetView sheet;
            object owner;
            ISheetAxisModel rowAxis = null;
            ISheetDataModel data = null;
            ISheetStyleModel style = null;
            CodeStatementCollection collection = null;
            CodeExpression expression;
            CodeExpression newExpr;

            Assembly serializerAssm = typeof(CodeDomSerializer).Assembly;

            object val;

            object marker = new object();

            SparseArray2 rowMarks = new SparseArray2();

            bool isColumnHeader = false;
            bool hasAxis = false;
            bool hasData = false;
            bool hasStyles = false;
            bool isFooter = false;
            int rowCount;

            SerializationStatusDialog progress2 = new SerializationStatusDialog();

            int total;
            int index;
            string name2;

            // Taken from the context so that a Cancel set by one serializer is seen by others
            // sharing the same state. When none is present, a local instance is used, and its
            // Cancel affects only this call.
            SerializationProgressState progressData = (SerializationProgressState)manager.Context[typeof(SerializationProgressState)];
            if (progressData == null)
            {
                progressData = new SerializationProgressState();
            }



            string title = "Serializing";
            string description = "Gathering information for serialization...";
            if (!(value is Rows))
            {
                throw new ArgumentException(ExceptionStrings.RalraNo_SpreadRowsExpected, "value");
            }
            title = Description.SerializationStatusDialog_Serializing;
            description = Description.SerializationStatusDialog_Gatheringinformation;
            rows = (Rows)value;
            rowCount = rows.Count;
            owner = rows.Parent;
            // Each owner type maps to its own models and dialog caption. Any owner not matched
            // here is cast to ColumnHeader, so an unexpected owner type throws
            // InvalidCastException. The row header gets no row-axis model, so only its data and
            // styles can mark rows.
            if (owner is SheetView)
            {
                sheet = (SheetView)owner;
                name2 = sheet.Site.Name;
                rowAxis = sheet.Models.RowAxis;
                // Data is kept only when it supports IExpressionSupport, because the row scan
                // reads formulas through that interface.
                if (sheet.Models.Data is IExpressionSupport)
                {
                    data = sheet.Models.Data;
                }
                style = sheet.Models.Style;
            }
            else if (owner is RowHeader)
            {
                sheet = ((RowHeader)owner).SheetView;
                name2 = sheet.Site.Name + ".RowHeader";
                if (sheet.Models.RowHeaderData is IExpressionSupport)
                {
                    data = sheet.Models.RowHeaderData;
                }
                style = sheet.Models.RowHeaderStyle;
            }
            else if (owner is SheetCorner)
            {
                sheet = ((SheetCorner)owner).SheetView;
                name2 = sheet.Site.Name;
                rowAxis = sheet.Models.ColumnHeaderRowAxis;
                if (sheet.Models.SheetCornerData is IExpressionSupport)
                {
                    data = sheet.Models.SheetCornerData;
                }
                style = sheet.Models.SheetCornerStyle;
            }
            else if (owner is ColumnFooter)
            {
                isFooter = true;
                sheet = ((ColumnFooter)owner).SheetView;
                name2 = sheet.Site.Name + ".ColumnFooter";
                rowAxis = sheet.Models.ColumnFooterRowAxis;
                if (sheet.Models.ColumnFooterData is IExpressionSupport)
                {
                    data = sheet.Models.ColumnFooterData;
                }
                style = sheet.Models.ColumnFooterStyle;
            }
            else
            {
                isColumnHeader = true;
                ColumnHeader header = (ColumnHeader)owner;
                sheet = header.SheetView;
                name2 = sheet.Site.Name + ".ColumnHeader";
                rowAxis = sheet.Models.ColumnHeaderRowAxis;
                if (sheet.Models.ColumnHeaderData is IExpressionSupport)
                {
                    data = sheet.Models.ColumnHeaderData;
                }
                style = sheet.Models.ColumnHeaderStyle;
            }

            if (serializerAssm.GetName(false).Version.Major < 2)
            {
                collection = (CodeStatementCollection)manager.Context[typeof(CodeStatementCollection)];
            }
            if (collection == null)
            {
                collection = new CodeStatementCollection();
            }
            expression = null;
            ExpressionContext context = (ExpressionContext)manager.Context[typeof(ExpressionContext)];
            if (context != null)
            {
                expression = context.Expression;
            }
            if (expression == null)
            {
                return null;
            }
            // Nothing is written, not even Default, when an earlier serializer was cancelled or
            // when all three models are absent or empty.
            if ((progressData.Cancel ||
                (((rowAxis == null) || rowAxis.IsEmpty()) &&
                ((data == null) || data.IsEmpty()) &&
                ((style == null) || style.IsEmpty()))))
            {
                return collection;
            }
            // Cancel is wired before any loop runs, so a click during the scan is caught too.
            // rowMarks is sized to the row count so that every index the scan stores fits.
            progress2.progressBar.Visible = false;
            progress2.Text = title + name2 + ".Rows";
            progress2.progressLabel.Text = description;
            progress2.cancel.Click += new EventHandler(OnCancel);
            rowMarks.Length = rowCount;
            hasAxis = ((rowAxis != null) && !rowAxis.IsEmpty());
            hasData = ((data != null) && !data.IsEmpty());
            hasStyles = ((style != null) && !style.IsEmpty());
            // The sheet and row header store marks under the view row, while column header and
            // footer rows store them under the model index. Only the first path also checks row
            // error text.
            if (!isColumnHeader && !isFooter)
            {
                index = 0;
                while (index < rowCount)
                {
                    if (quit)
                    {
                        progressData.Cancel = true;
                        progress2.Close();
                        return collection;
                    }
                    // Once the dialog is visible, DoEvents lets it repaint and receive the Cancel
                    // click. Before that, it is shown only after the time since StartTime exceeds
                    // InitialWaitTime.
                    if (progress2.Visible)
                    {
                        Application.DoEvents();
                    }
                    else if (DateTime.Now.Ticks - progressData.StartTime.Ticks > progressData.InitialWaitTime.Ticks)
                    {
                        progress2.Show();
                    }
                    // A row is marked if any of these hold: any axis property is set, a row
                    // formula is not empty, a direct row style exists, or (when the data supports
                    // IErrorTextSupport) it has row error text.
                    if (((hasAxis && rowAxis.IsPropertySet(index, SheetAxisProperty.Any))
                        || (hasData && ((IExpressionSupport)data).GetFormula(index, -1) != string.Empty)
                        || (hasStyles && this.HasStyle(style, index, -1)))
                        || (hasData && data is IErrorTextSupport && !string.IsNullOrEmpty(((IErrorTextSupport)data).GetRowErrorText(index))))
                    {
                        // Because the mark is keyed by view row, the emit loop later calls Get
                        // with view positions and reads rows[] by the same position.
                        rowMarks[sheet.GetViewRowFromModelRow(index)] = marker;
                    }
                    index++;
                }
            }
            else
            {
                index = 0;
                while (index < rowCount)
                {
                    if (quit)
                    {
                        progressData.Cancel = true;
                        progress2.Close();
                        return collection;
                    }
                    if (progress2.Visible)
                    {
                        Application.DoEvents();
                    }
                    else if (DateTime.Now.Ticks - progressData.StartTime.Ticks > progressData.InitialWaitTime.Ticks)
                    {
                        progress2.Show();
                    }
                    if (((hasAxis && rowAxis.IsPropertySet(index, SheetAxisProperty.Any))
                        || (hasData && ((IExpressionSupport)data).GetFormula(index, -1) != string.Empty) || (hasStyles && this.HasStyle(style, index, -1))))
                    {
                        rowMarks[index] = marker;
                    }
                    index++;
                }

            }
            // Default is serialized before any single row, so the generated code sets defaults
            // first and per-row overrides after them. It goes through the same expression-linking
            // steps used for each row.
            newExpr = new CodePropertyReferenceExpression(expression, "Default");
            if (serializerAssm.GetName(false).Version.Major < 2)
            {
                val = serializerAssm.CreateInstance("System.ComponentModel.Design.Serialization.CodeValueExpression", false, BindingFlags.CreateInstance, null, new object[] { newExpr, rows.Default }, null, null);
                manager.Context.Push(val);
            }
            else
            {
                var SafeSetExpression = typeof(CodeDomSerializer).GetMethod("SetExpression", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod,
                    null, new Type[] { typeof(IDesignerSerializationManager), typeof(object), typeof(CodeExpression) }, null);
                if (SafeSetExpression != null)
                {
                    SafeSetExpression.Invoke(this, new object[] { manager, rows.Default, newExpr });
                }
            }
            try
            {
                this.SerializeProperties(manager, collection, rows.Default, runTimeProperties);
            }
            finally
            {
                if (serializerAssm.GetName(false).Version.Major < 2)
                {
                    manager.Context.Pop();
                }
            }
            // When no row was marked, only the Default statements are returned.
            total = rowMarks.TotalNonNullCount;
            if (total == 0)
            {
                progress2.Close();
                return collection;
            }
            int actual = 0;
            progress2.progressBar.Visible = false;
            progress2.progressBar.Maximum = total;
            // Starting from -1 makes GetNextNonNull yield the first mark. The loop ends when it
            // yields -1, so only marked rows are visited, in ascending order.
            index = -1;
            index = rowMarks.GetNextNonNull(index);
            while (index != -1)
            {
                if (quit)
                {
                    progressData.Cancel = true;
                    progress2.Close();
                    return collection;
                }
                // The label shows the row being written, and the bar value stays one behind the
                // row count actually written, running from 0 to total - 1.
                progress2.progressLabel.Text = name2 + ".Rows(" + index.ToString() + ")";
                progress2.progressBar.Value = actual;
                if (progress2.Visible)
                {
                    Application.DoEvents();
                }
                else if (DateTime.Now.Ticks - progressData.StartTime.Ticks > progressData.InitialWaitTime.Ticks)
                {
                    progress2.Show();
                }
                actual++;
                Row row = rows[index];
                // The same Get(index) form appears in the generated code, so each row's property
                // statements apply to the row at that position.
                newExpr = new CodeMethodInvokeExpression(expression, "Get", new CodePrimitiveExpression(index));
                if (serializerAssm.GetName(false).Version.Major < 2)
                {
                    val = serializerAssm.CreateInstance("System.ComponentModel.Design.Serialization.CodeValueExpression", false, BindingFlags.CreateInstance, null, new object[] { newExpr, row }, null, null);
                    manager.Context.Push(val);
                }
                else
                {
                    var SafeSetExpression = typeof(CodeDomSerializer).GetMethod("SetExpression", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod,
                        null, new Type[] { typeof(IDesignerSerializationManager), typeof(object), typeof(CodeExpression) }, null);
                    if (SafeSetExpression != null)
                    {
                        SafeSetExpression.Invoke(this, new object[] { manager, row, newExpr });
                    }
                }
                try
                {
                    this.SerializeProperties(manager, collection, row, runTimeProperties);
                }
                finally
                {
                    // The pop matches the push made for older serializers and runs in finally, so
                    // the context stack stays balanced if serialization throws.
                    if (serializerAssm.GetName(false).Version.Major < 2)
                    {
                        manager.Context.Pop();
                    }
                }
                index = rowMarks.GetNextNonNull(index);
            }
            progress2.Close();
            return collection;
        }

    }
}
