/*
 * Supplies a designer drop-down of field names for a column's data field. GetDataSource finds the
 * column being edited, either directly or as the first entry of a multi-selection array, reads its
 * sheet's data source and reduces it to a DataTable. GetStandardValues then lists "(none)"
 * followed by that table's column names.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Reflection;

namespace FarPoint.Web.Spread
{

	/// <summary>
	/// Summary description for DataFieldConverter.
	/// </summary>
	public class DataFieldConverter : TypeConverter
	{
		protected object GetDataSource(ITypeDescriptorContext context)
		{
			DataTable table = null;
			Column ownerCol = null;
			if (context.Instance is Column) 
			{
				ownerCol = (Column)context.Instance;
			}
			else if (context.Instance is Array) 
			{
				Array columnCol = (Array)context.Instance;
				object firstCol = null;
				// Only one-dimensional, non-empty arrays are used, and only their first element
				// decides the table.
				if (columnCol.Rank == 1 && columnCol.GetLength(0) > 0) 
				{
					firstCol = columnCol.GetValue(columnCol.GetLowerBound(0));
				}
				if (firstCol is Column) 
				{
					ownerCol = (Column)firstCol;
				}
			}
			// A data model without IDataSourceSupport, or a source that is not a DataTable,
			// DataSet or DataView, yields null, so only "(none)" is listed.
			if (ownerCol != null && ownerCol.sheetView.DataModel is Model.IDataSourceSupport)
			{
				object ds = ((Model.IDataSourceSupport)ownerCol.sheetView.DataModel).DataSource;
				if (ds is DataTable) 
				{
					table = (DataTable)ds;
				}
				else if (ds is DataSet) 
				{
					DataSet dataSet = (DataSet)ds;
					string dataMember = ownerCol.sheetView.DataMember;
					if (dataMember != null && dataMember.Length > 0)
					{
						// A DataMember selects the table by name, and DataTableCollection returns
						// null for an unknown name; without one the first table is used.
						table = dataSet.Tables[dataMember];
					}
					else 
					{
						table = dataSet.Tables[0];
					}
				}
				else if (ds is DataView) 
				{
					table = ((DataView)ds).Table;
				}
				else 
				{
				}
			}
			return table;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			ArrayList colList = new ArrayList();
			object ds = GetDataSource(context);
			colList.Add("(none)");
			if (ds is DataTable)
			{
				DataTable table = (DataTable)ds;
				foreach (DataColumn col in  table.Columns)
				{
					colList.Add(col.ColumnName);
				}
			} 
			else if (ds is Type) 
			{
				Type type = (Type)ds;
				PropertyInfo[] props = type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
				foreach (PropertyInfo prop in props) 
				{
					colList.Add(prop.Name);
				}
			}

			return new StandardValuesCollection(colList); 
		}

		public override bool GetStandardValuesSupported(	ITypeDescriptorContext context)
		{
			// Returning true makes the property editor offer the list as a drop-down.
			return true;
		}
	}



}
