/*
 * Writes the sheet's data part to XML. It first ends any pending data-row edit in the attached
 * views, then writes the row header, column header, column footer, data area and sheet corner
 * models as named elements. After those come the table views and the validation manager's output.
 * Table views go inside one TableViewCollection element: one helper writes them through their data
 * contract and a separate helper writes them through their presentation contract.
 */
namespace FarPoint.Win.Spread
{
    using System;
    using System.ComponentModel;
    using MirrorModel;
    using Model;
    using View;
    using FarPoint.CalcEngine;
    using System.Xml;
    using System.Reflection;
    using Renderer;

    public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, global::IImportState, ICustomTypeDescriptor
    {
        bool ISerializeData.Serialize(XmlTextWriter writer, bool writeData)
        {
            // Edits are ended only when views exist, a cell is active and the sheet is data bound,
            // so the active row's edit is closed before any model is written.
            if (spreadViews != null && ActiveCell != null)
            {
                if (this.DataSource != null)
                {
                    foreach (SpreadView view in spreadViews)
                        view.EndDataRowEdit(this, this.ActiveRowIndex, false);
                }
            }
            
            // Each string is the element name its model is written under, and the models appear in
            // the output in this fixed order.
            Serializer.SerializeObject(this.RowHeaderDataModel, @"RowHeader", writer, Assembly.GetExecutingAssembly());
            Serializer.SerializeObject(this.ColumnHeaderDataModel, @"ColumnHeader", writer, Assembly.GetExecutingAssembly());
            Serializer.SerializeObject(this.ColumnFooterDataModel, @"ColumnFooter", writer, Assembly.GetExecutingAssembly());
            Serializer.SerializeObject(this.DataModel, @"DataArea", writer, Assembly.GetExecutingAssembly());
            Serializer.SerializeObject(this.SheetCornerDataModel, @"SheetCornerDataModel", writer, Assembly.GetExecutingAssembly());

            this.SerializeTableViews(writer);

            DataValidationManager validations = (DataValidationManager)Validations;
            validations.m_m(writer);

            return true;
        }
        private void SerializeTableViews(XmlTextWriter writer)
        {
            // When there are no tables, nothing is written, not even an empty TableViewCollection
            // element.
            if (this.tableRanges3 != null && tableRanges3.TableCount > 0)
            {
                writer.WriteStartElement(@"TableViewCollection");
                var xlTables = ((GrapeCity.Spreadsheet.Worksheet)worksheet).Tables;

                for (int n = 0, j = xlTables.Count; n < j; ++n)
                {
                    // Each table is cast to ViewBoundTable, and its View is written as a TableView
                    // child through the ISerializeData contract.
                    Serializer.SerializeObject((xlTables[n] as global::ViewBoundTable).View, typeof(ISerializeData), @"TableView", writer);
                }
                writer.WriteEndElement();
            }
        }
        private void SerializeTableViewsPresentation(XmlTextWriter writer)
        {
            if (this.tableRanges3 != null && tableRanges3.TableCount > 0)
            {
                writer.WriteStartElement(@"TableViewCollection");
                var xlTables = ((GrapeCity.Spreadsheet.Worksheet)worksheet).Tables;

                for (int n = 0, j = xlTables.Count; n < j; ++n)
                {
                    // This is the same walk as SerializeTableViews, but each view goes through
                    // ISerializePresentation instead.
                    Serializer.SerializeObject((xlTables[n] as global::ViewBoundTable).View, typeof(ISerializePresentation), @"TableView", writer);
                }
                writer.WriteEndElement();
            }
        }
    }
}
