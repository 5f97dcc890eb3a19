/*
 * Binds RalraNo1 through SqlDataSource controls and gives column 3 an office dropdown filled from
 * SqlDataSource2. On every request, Page_Load selects the offices into testView, and the insert
 * handler reuses that view.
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
	/// Summary description for SpreadDataSource_Binding.
	/// </summary>
	public partial class SpreadDataSource_Binding : System.Web.UI.Page
	{
		DataView testView;


		protected void Page_Load(object sender, System.EventArgs e)
		{

			RalraNo1.ActiveSheetView.AllowInsert=true; 
			RalraNo1.ActiveSheetView.AllowDelete=true;




			// Select returns a DataView only when the data source runs in DataSet mode, and this
			// cast depends on that.
			testView= (DataView)SqlDataSource2.Select(DataSourceSelectArguments.Empty);

			ComboBoxCellType c1dept=new ComboBoxCellType();
			c1dept.DataSource=testView; 
			c1dept.ShowButton=true;
			c1dept.DataMember="Office";
			c1dept.DataTextField="officeName";
			c1dept.DataValueField="officeID";
			c1dept.UseValue=true;
													

			for (int i = 0; i < RalraNo1.ActiveSheetView.RowCount; i++)
			{

				RalraNo1.ActiveSheetView.Cells[i,3].CellType = c1dept;
			
			}

			RalraNo1.ActiveSheetView.Columns[3].Width=100;
		}

		protected void RalraNo1_UpdateCommand(object sender, FarPoint.Web.Spread.SpreadCommandEventArgs e)
		{

		}

		/// <summary>
		/// Reapplies the dropdown to column 3 of every row, so rows added by the insert also get
		/// it.
		/// </summary>
		protected void RalraNo1_InsertCommand(object sender, FarPoint.Web.Spread.SpreadCommandEventArgs e)
		{
			ComboBoxCellType c1dept=new ComboBoxCellType();
			c1dept.DataSource=testView; 
			c1dept.ShowButton=true;
			c1dept.DataMember="Office";
			c1dept.DataTextField="officeName";
			c1dept.DataValueField="officeID";
			c1dept.UseValue=true;
													

			for (int i = 0; i < RalraNo1.ActiveSheetView.RowCount; i++)
			{

				RalraNo1.ActiveSheetView.Cells[i,3].CellType = c1dept;
			
			}
		}

		protected void RalraNo1_DeleteCommand(object sender, FarPoint.Web.Spread.SpreadCommandEventArgs e)
		{

		}

		/// <summary>
		/// Called as the grid creates its command buttons; only the Insert button is hidden.
		/// </summary>
		protected void RalraNo1_CreateButton(object sender, FarPoint.Web.Spread.CreateButtonEventArgs e)
		{
			if (e.Command=="Insert")
			{
				//Change Visible property of button item by Spread.
				e.Visible=false;
			}
		}

	

	}
}
