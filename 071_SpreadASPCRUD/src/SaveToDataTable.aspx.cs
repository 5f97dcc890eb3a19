/*
 * Fills a 4 by 4 sheet with numbers and copies a block of it into a new DataTable.
 */
using System;

using System.Data;

using System.Web;

using FarPoint.Web.Spread;


using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


namespace SpreadASP_CRUD
{
	/// <summary>
	/// Summary description for SaveToDataTable.
	/// </summary>
	public partial class SaveToDataTable : System.Web.UI.Page
	{

	
		protected void Page_Load(object sender, System.EventArgs e)
		{
			RalraNo1.ActiveSheetView.RowCount =4;
			RalraNo1.ActiveSheetView.ColumnCount =4;

			for (int i=0;i<4;i++)
			{

				for (int j=0;j<4;j++)
				{
					// Each cell holds the sum of its row and column indexes, so cell [2,3] holds
					// 5.
					RalraNo1.ActiveSheetView.Cells[i,j].Value=i+j;
				}
			}
			SaveDataTable(0,0,4,4);
			
		}
		/// <summary>
		/// Start indexes are inclusive and end indexes exclusive, so (0,0,4,4) copies all 16 cells.
		/// The columns are added without names, so DataTable names them Column1, Column2 and so on.
		/// </summary>
		protected DataTable SaveDataTable(int rowStart,int colStart,int rowEnd,int colEnd)
		{
           
			DataTable dt=new DataTable("Table1");

			for (int ColIndex=colStart;ColIndex<colEnd;ColIndex++)
			{
				DataColumn dc=new DataColumn();
				dt.Columns.Add(dc);	;
			}
	
			for (int RowIndex=rowStart;RowIndex<rowEnd;RowIndex++)
			{  
				DataRow dr= dt.NewRow();
				for (int ColIndex=colStart;ColIndex<colEnd;ColIndex++)
				{
					dr[ColIndex]=RalraNo1.ActiveSheetView.GetValue(RowIndex,ColIndex); 
				}           
				dt.Rows.Add(dr);
			}

				
			return dt;
		}



	

	}
}
