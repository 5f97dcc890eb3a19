/*
 * Writes a sheet's data to an XML writer through two explicit ISerializeData.Serialize
 * implementations. Both first commit the active row's data in every view when the sheet is bound.
 * They then serialize the data models under fixed element names, append table views and end with
 * data validations. The single-argument form also writes default group footers, the range group
 * model, the sheet corner and, in one case, sort info. The two-argument form writes fewer parts
 * and in a different order. The two private table writers differ only in the serialization
 * interface they hand over for each table view.
 */
namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        bool FarPoint.Win.Spread.ISerializeData.Serialize(System.Xml.XmlTextWriter writer)
        {
            // The first test uses the non-short-circuit &, so both null checks always run; the
            // data-source check then short-circuits. Row data is committed only when views, an
            // active cell and a data source all exist, and this happens before any model is
            // written.
            if (((this.spreadViews != null) 
                        & (this.ActiveCell != null)) 
                        && (this.DataSource != null))
            {
                System.Collections.IEnumerator enumerator = this.spreadViews.GetEnumerator();
                for (; enumerator.MoveNext(); )
                {
                    FarPoint.Win.Spread.SpreadView view;
                    view = ((FarPoint.Win.Spread.SpreadView)(enumerator.Current));
                    view.CommitRowData(this, this.ActiveRowIndex, false);
                }
            }
            // Each model goes out under its own element name, with the executing assembly passed
            // to the serializer.
            Serializer.SerializeObject(this.DataModel, "DataArea", writer, System.Reflection.Assembly.GetExecutingAssembly());
            Serializer.SerializeObject(this.RowHeaderDataModel, "RowHeader", writer, System.Reflection.Assembly.GetExecutingAssembly());
            Serializer.SerializeObject(this.ColumnHeaderDataModel, "ColumnHeader", writer, System.Reflection.Assembly.GetExecutingAssembly());
            Serializer.SerializeObject(this.ColumnFooterDataModel, "ColumnFooter", writer, System.Reflection.Assembly.GetExecutingAssembly());
            // Group footers are written only when ShouldSerializeDefaultGroupFooter returns true.
            if (this.ShouldSerializeDefaultGroupFooter())
            {
                Serializer.SerializeObject(this.groupFooters, "DefaultGroupFooter", writer, System.Reflection.Assembly.GetExecutingAssembly());
            }
            // ignoreCreateWorksheet is raised just for the range group model's serialization and
            // lowered right after it. The type test reads the rangeGroupModel field, while the
            // cast reads the RangeGroupModel property.
            if ((this.rangeGroupModel is WorkSheetRangeGroupModel))
            {
                ((FarPoint.Win.Spread.WorkSheetRangeGroupModel)(this.RangeGroupModel)).ignoreCreateWorksheet = true;
            }
            Serializer.SerializeObject(this.RangeGroupModel, "RangeGroupModel", writer, System.Reflection.Assembly.GetExecutingAssembly());
            if ((this.rangeGroupModel is WorkSheetRangeGroupModel))
            {
                ((FarPoint.Win.Spread.WorkSheetRangeGroupModel)(this.RangeGroupModel)).ignoreCreateWorksheet = false;
            }
            Serializer.SerializeObject(this.SheetCornerDataModel, "SheetCornerDataModel", writer, System.Reflection.Assembly.GetExecutingAssembly());
            // Table views follow the sheet corner, so they come after every data model in the
            // output.
            this.WriteTableViews(writer);
            GrapeCity.Spreadsheet.AutoFilter autoFilter = this.worksheet.AutoFilter;
            if ((autoFilter != null))
            {
                // Sort info is written only when the worksheet has an auto filter whose range row
                // is -1; with no auto filter, nothing is written here.
                if ((autoFilter.Range.Row == -1))
                {
                    Serializer.SerializeObject(this.EnhancedSortInfo, "SortInfo", writer, System.Reflection.Assembly.GetExecutingAssembly());
                }
            }
            // The internal validation manager may be null, and validations are written only when
            // it exists.
            FarPoint.Win.Spread.DataValidationManager validations = this.ValidationsInternal;
            if ((validations != null))
            {
                validations.WriteValidations(writer);
            }
            return true;
        }
        bool FarPoint.Win.Spread.ISerializeData.Serialize(System.Xml.XmlTextWriter writer, bool flag)
        {
            if (((this.spreadViews != null) 
                        & (this.ActiveCell != null)) 
                        && (this.DataSource != null))
            {
                System.Collections.IEnumerator enumerator = this.spreadViews.GetEnumerator();
                for (; enumerator.MoveNext(); )
                {
                    FarPoint.Win.Spread.SpreadView view;
                    view = ((FarPoint.Win.Spread.SpreadView)(enumerator.Current));
                    view.CommitRowData(this, this.ActiveRowIndex, false);
                }
            }
            // This form writes the headers and footer before the data area. It skips group
            // footers, range groups and sort info.
            Serializer.SerializeObject(this.RowHeaderDataModel, "RowHeader", writer, System.Reflection.Assembly.GetExecutingAssembly());
            Serializer.SerializeObject(this.ColumnHeaderDataModel, "ColumnHeader", writer, System.Reflection.Assembly.GetExecutingAssembly());
            Serializer.SerializeObject(this.ColumnFooterDataModel, "ColumnFooter", writer, System.Reflection.Assembly.GetExecutingAssembly());
            Serializer.SerializeObject(this.DataModel, "DataArea", writer, System.Reflection.Assembly.GetExecutingAssembly());
            Serializer.SerializeObject(this.SheetCornerDataModel, "SheetCornerDataModel", writer, System.Reflection.Assembly.GetExecutingAssembly());
            this.WriteTableViews(writer);
            // Validations are read through the public Validations property and cast to
            // DataValidationManager before they are written.
            FarPoint.Win.Spread.DataValidationManager validations = ((FarPoint.Win.Spread.DataValidationManager)((object)(this.Validations)));
            validations.WriteValidations(writer);
            return true;
        }
        private void WriteTableViews(System.Xml.XmlTextWriter writer)
        {
            // The wrapper element is written only when TableModel holds at least one entry. The
            // loop, however, counts and indexes the worksheet's Tables collection.
            if (((this.TableModel != null) 
                        && (this.TableModel.Count > 0)))
            {
                writer.WriteStartElement("TableViewCollection");
                GrapeCity.Spreadsheet.Tables tables = this.worksheet.Tables;
                int index = 0;
                int count = tables.Count;
                for (; (index < count); index = (index + 1))
                {
                    // Each table is cast to TableHandle, and its TableView is serialized as
                    // ISerializeData under the element name TableView.
                    Serializer.SerializeObject((((object)(tables[index])) as global::TableHandle).TableView, typeof(FarPoint.Win.Spread.ISerializeData), "TableView", writer);
                }
                writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Builds the same TableViewCollection structure as WriteTableViews, but serializes each
        /// table view through ISerializePresentation.
        /// </summary>
        private void WriteTablePresentation(System.Xml.XmlTextWriter writer)
        {
            if (((this.TableModel != null) 
                        && (this.TableModel.Count > 0)))
            {
                writer.WriteStartElement("TableViewCollection");
                GrapeCity.Spreadsheet.Tables tables = this.worksheet.Tables;
                int index = 0;
                int count = tables.Count;
                for (; (index < count); index = (index + 1))
                {
                    Serializer.SerializeObject((((object)(tables[index])) as global::TableHandle).TableView, typeof(FarPoint.Win.Spread.ISerializePresentation), "TableView", writer);
                }
                writer.WriteEndElement();
            }
        }
    }
}
