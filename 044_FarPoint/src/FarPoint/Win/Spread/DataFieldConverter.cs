using System;
using System.ComponentModel;
using System.Collections;
using System.Data;
using System.ComponentModel.Design;
using System.Windows.Forms;
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Converter for DataField property of the Column
    /// </summary>
    public class DataFieldConverter : TypeConverter
    {
        /// <summary>
        /// Constructor of the <see cref="System.ComponentModel.TypeConverter">DataFieldConverter</see> class.
        /// </summary>
        public DataFieldConverter()
        {

        }

        /// <summary>
        /// Gets the DataSource for the Column
        /// </summary>
        /// <param name="context">Type Converter Context</param>
        /// <returns>DataSource of the column</returns>
        protected object GetDataSource(ITypeDescriptorContext context)
        {
            DataTable table = null;
            Column column = null;
            // The designer context may hold a single Column or, with several columns selected, an
            // array of them.
            if (context.Instance is Column)
            {
                column = (Column)context.Instance;
            }
            else if (context.Instance is Array)
            {
                Array coll = (Array)context.Instance;
                object val2 = null;
                // Only a non-empty one-dimensional array is inspected, and only its first element
                // decides the data source.
                if (((coll.Rank == 1) && (coll.GetLength(0) > 0)))
                {
                    val2 = coll.GetValue(coll.GetLowerBound(0));
                }
                if (val2 is Column)
                {
                    column = (Column)val2;
                }
            }
            if (column != null && column.OwnerSheet.DataModel is Spread.Model.IDataSourceSupport)
            {
                object dataSource = (((Spread.Model.IDataSourceSupport)column.OwnerSheet.DataModel).DataSource);

                if (dataSource is DataTable)
                {
                    table = (DataTable)dataSource;
                }
                else if (dataSource is DataSet)
                {
                    DataSet set = (DataSet)dataSource;
                    string dataMember = column.OwnerSheet.DataMember;
                    // A null or empty DataMember falls back to the first table, so a DataSet with
                    // no tables throws here.
                    if (dataMember != null && dataMember.Length > 0)
                    {
                        table = set.Tables[dataMember];
                    }
                    else
                    {
                        table = set.Tables[0];
                    }
                }
                else if (dataSource is DataView)
                {
                    table = ((DataView)dataSource).Table;
                }
                else if (dataSource != null)
                {
                    if (dataSource is BindingSource)
                    {
                        BindingSource bs = (BindingSource)dataSource;
                        dataSource = bs.DataSource;
                        if (dataSource is DataTable)
                        {
                            table = (DataTable)dataSource;
                        }
                        else if (dataSource is DataSet)
                        {
                            DataSet set = (DataSet)dataSource;
                            string dataMember = column.OwnerSheet.DataMember;
                            if (dataMember != null && dataMember.Length > 0)
                            {
                                table = set.Tables[dataMember];
                            }
                            else
                            {
                                // The sheet's DataMember wins; the BindingSource's own DataMember
                                // is used only when the sheet has none.
                                dataMember = bs.DataMember;
                                if (dataMember != null && dataMember.Length > 0)
                                {
                                    table = set.Tables[dataMember];
                                }
                                else
                                {
                                    table = set.Tables[0]; // consider only first table of dataset
                                }
                            }
                        }
                        else if (dataSource is DataView)
                        {
                            table = ((DataView)dataSource).Table;
                        }
                        else if (dataSource is Type && (dataSource).GetType().FullName == "System.RuntimeType")
                        {
                            return ((Type)dataSource).UnderlyingSystemType;
                        }
                    }
                    else
                    {
                        // Any other non-binding-source object is returned as it is;
                        // GetStandardValues lists fields only for DataTable or Type results.
                        return dataSource;
                    }
                }
            }
            return table;
        }
        /// <summary>
        /// Gets a collection of standard values for the data type this type converter is designed for when provided with a format context.
        /// </summary>
        /// <param name="context">An <see cref="System.ComponentModel.ITypeDescriptorContext">ITypeDescriptorContext</see>
        /// That provides a format context.</param>
        /// <returns>A <see cref="System.ComponentModel.TypeConverter.StandardValuesCollection">StandardValuesCollection</see>
        /// That holds a standard set of valid values or null if the data type does not support a standard set of values.</returns>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            ArrayList items = new ArrayList();
            if (context != null)
            {
                object dataSource = GetDataSource(context);
                if (dataSource != null)
                {
                    // A leading null entry lets the user clear the field; it is added only when a
                    // source was found.
                    items.Add(null);
                    if (dataSource is DataTable)
                    {
                        DataTable column = (DataTable)dataSource;
                        foreach (DataColumn item in column.Columns)
                        {
                            items.Add(item.ColumnName);
                        }
                    }
                    else if (dataSource is Type)
                    {
                        Type type = (Type)dataSource;
                        // Only public instance properties are offered as field names.
                        System.Reflection.PropertyInfo[] p = type.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Public);
                        foreach (System.Reflection.PropertyInfo pinfo in p)
                        {
                            items.Add(pinfo.Name);
                        }
                    }
                }
            }
            return new TypeConverter.StandardValuesCollection(items);
        }
        /// <summary>
        /// Determines whether to retrieve a list of standard values by using this context.
        /// </summary>
        /// <param name="context">An <see cref="System.ComponentModel.ITypeDescriptorContext">ITypeDescriptorContext</see>
        /// That provides a format context.</param>
        /// <returns>Returns <see langword="true">true</see> if it provides standard values;otherwise false</returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Always true, even when no source is found, in which case the list is empty.
            return true;
        }
    }

}
