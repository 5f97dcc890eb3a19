/*
 * Shows the Employees table in the RalraNo1 grid and writes grid and button edits back to the
 * database through one SqlDataAdapter. Page_Load runs on every request, postbacks included. Each
 * time, it reloads the Employees, Offices and Products tables into a new DataSet and rebuilds the
 * adapter's insert, update and delete commands before any event handler runs, and every handler
 * relies on those two fields. Each handler changes rows of ds.Tables[0] and then calls Update,
 * which sends an INSERT, UPDATE or DELETE for each row whose state is Added, Modified or Deleted.
 * Render wires the Add and Delete buttons inside the grid to post back commands that
 * RalraNo1_ButtonCommand handles.
 */
using System;

using System.Data;
using System.Data.SqlClient;

using System.Web;

using FarPoint.Web.Spread;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


namespace SpreadASP_CRUD
{
	/// <summary>
	/// Use ADO.NET to bind Spread data.
	/// </summary>
	public partial class ADO_NET_Binding : System.Web.UI.Page
	{


		private SqlDataAdapter employeeDataAdapter;
		private DataSet ds;		
		


	
		protected void Page_Load(object sender, EventArgs e)
		{
			RalraNo1.ActiveSheetView.AllowInsert=true; 
			RalraNo1.ActiveSheetView.AllowDelete=true; 
			// With the sheet protected, the Locked flag keeps column 0 from being edited.
			RalraNo1.ActiveSheetView.Protect=true;
			RalraNo1.ActiveSheetView.Columns[0].Locked=true;
			
			try {


				// The database server is named by the CRUDSample connection string of web.config.
				string connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["CRUDSample"].ConnectionString;

				// Create multiple data adapters
				employeeDataAdapter = new SqlDataAdapter("SELECT * FROM dbo.Employees",connectionString);
				SqlDataAdapter offsetDataAdapter= new SqlDataAdapter("SELECT * FROM dbo.Offices",connectionString);
				SqlDataAdapter productsDataAdapter= new SqlDataAdapter("SELECT * FROM dbo.Products",connectionString);

				// The code reads tables by position, following the Fill order below: 0 is
				// Employees, 1 is Offices and 2 is Products.
				ds=new DataSet();
				employeeDataAdapter.Fill(ds,"Employees");
				offsetDataAdapter.Fill(ds,"Offices");
				productsDataAdapter.Fill(ds,"Products");

				SqlConnection connection= new SqlConnection(connectionString);
	
				//Create the update command
				SqlCommand updateCommand = new SqlCommand("UPDATE Employees SET EmployeeName = @EmployeeName, Age = @Age, OfficeID = @OfficeID WHERE EmployeeID = @EmployeeID", connection);
				updateCommand.Parameters.Add("@EmployeeName",SqlDbType.NVarChar,50,"EmployeeName");
				updateCommand.Parameters.Add("@Age",SqlDbType.Int,3,"Age");
				updateCommand.Parameters.Add("@OfficeID",SqlDbType.Int,5,"OfficeID");
				SqlParameter parameter=updateCommand.Parameters.Add("@EmployeeID", SqlDbType.Int);
				parameter.SourceColumn="EmployeeID";
				// The WHERE key takes EmployeeID as it was loaded, so the UPDATE still finds the
				// row even if that value were changed in the DataSet.
				parameter.SourceVersion=DataRowVersion.Original;
				employeeDataAdapter.UpdateCommand=updateCommand;
				

				//Create the insert command
				SqlCommand insertCommand = new SqlCommand("INSERT INTO Employees (EmployeeID, EmployeeName, Age, OfficeID) VALUES (@EmployeeID, @EmployeeName, @Age, @OfficeID)", connection);
				insertCommand.Parameters.Add("@EmployeeID",SqlDbType.Int,5,"EmployeeID");
				insertCommand.Parameters.Add("@EmployeeName",SqlDbType.NVarChar,50,"EmployeeName");
				insertCommand.Parameters.Add("@Age",SqlDbType.Int,3,"Age");
				insertCommand.Parameters.Add("@OfficeID",SqlDbType.Int,5,"OfficeID");
				employeeDataAdapter.InsertCommand=insertCommand;

				
					
				// Create the delete command
				SqlCommand deleteCommand = new SqlCommand("DELETE FROM Employees WHERE EmployeeID = @EmployeeID", connection);
				deleteCommand.Parameters.Add("@EmployeeID",SqlDbType.NChar,5,"EmployeeID").SourceVersion=DataRowVersion.Original;
				employeeDataAdapter.DeleteCommand=deleteCommand;

	    				
				// set the FarPoint Spread data source to the data set.
				RalraNo1.DataSource=ds.Tables[0];
				RalraNo1.DataBind();
		


				// Combox type

								
				ComboBoxCellType c1dept=new ComboBoxCellType();
				// The office dropdown lists the Offices rows, showing officeName as each item's
				// text and officeID as its value.
				c1dept.DataSource=ds.Tables[1];
				c1dept.ShowButton=true;
				c1dept.DataMember="Office";
				c1dept.DataTextField="officeName";
				c1dept.DataValueField="officeID";
				c1dept.UseValue=true;

				CheckBoxCellType c1=new CheckBoxCellType(); 											

				// Columns 3, 4 and 5 get the office dropdown, a hyperlink whose target is the
				// cell's own text, and a checkbox. One dropdown and one checkbox instance are
				// shared by all rows, while each row gets its own hyperlink type.
				for (int i = 0; i < RalraNo1.ActiveSheetView.RowCount; i++)
				{

					RalraNo1.ActiveSheetView.Cells[i,3].CellType = c1dept;




					HyperLinkCellType c2=new HyperLinkCellType();
					c2.NavigateUrl = RalraNo1.ActiveSheetView.Cells[i,4].Text;
					RalraNo1.ActiveSheetView.Cells[i,4].CellType = c2;
					RalraNo1.ActiveSheetView.Cells[i,5].CellType = c1;
				} 
				RalraNo1.ActiveSheetView.Columns[3].Width=200;
				RalraNo1.ActiveSheetView.Columns[4].Width=300;                		

			}
			catch(SqlException)
			{
				throw;
			}
			catch(Exception)
			{
				throw;
			}
		}

		protected void RalraNo1_UpdateCommand(object sender, FarPoint.Web.Spread.SpreadCommandEventArgs e)
		{
			
			// CommandArgument carries the edited row's index, which is used directly as the index
			// into ds.Tables[0].
			int row=(int)e.CommandArgument;
			int i;
			// EditValues holds one entry per column, in table column order. Entries left as
			// RalraNo.Unchanged are skipped, so only edited cells change the DataRow.
			for (i=0;i<=e.EditValues.Count-1;i++)
			{
				if (e.EditValues[i] != RalraNo.Unchanged)
				{
					// Checkbox text is turned into a byte before it is stored: "false" gives 0 and
					// "True" gives 1, and any other value is stored as given.
					if (e.EditValues[i].Equals("false"))
					{
						e.EditValues[i]=(byte)0;
					}
					else if (e.EditValues[i].Equals("True") )
						
					{
						e.EditValues[i]=(byte)1;
					}
					ds.Tables[0].Rows[row][i]=e.EditValues[i];
				}
			}


			employeeDataAdapter.Update(ds.Tables[0]);
			e.Handled =true;        
			
		}

		protected void RalraNo1_InsertCommand(object sender, FarPoint.Web.Spread.SpreadCommandEventArgs e)
		{
				
			int newIndex=RalraNo1.ActiveSheetView.RowCount;
			DataRow row1 = ds.Tables[0].NewRow();

			// The new key is the last row's EmployeeID plus one, so a last row holding 12 gives
			// 13. On an empty table, Rows[-1] throws.
			row1["EmployeeID"]=(int)ds.Tables[0].Rows[ds.Tables[0].Rows.Count-1]["EmployeeID"]+1;
   

			ds.Tables[0].Rows.Add(row1);

			// The row is in the Added state, so Update runs InsertCommand with the new EmployeeID
			// and the other columns at their defaults.
			employeeDataAdapter.Update(ds.Tables[0]);
		
			ComboBoxCellType c1dept=new ComboBoxCellType();
			c1dept.DataSource=ds.Tables[1];
			c1dept.ShowButton=true;
			c1dept.DataMember="Office";
			c1dept.DataTextField="officeName";
			c1dept.DataValueField="officeID";
			c1dept.UseValue=true;

			RalraNo1.ActiveSheetView.Cells[newIndex-1,3].CellType = c1dept;

		}

		protected void RalraNo1_DeleteCommand(object sender, FarPoint.Web.Spread.SpreadCommandEventArgs e)
		{

				
			// Delete marks the row as Deleted, and Update then sends a DELETE using its original
			// EmployeeID.
			ds.Tables[0].Rows[(int)e.CommandArgument].Delete();

			employeeDataAdapter.Update(ds.Tables[0]);

		}

		protected void Button1_Click(object sender, System.EventArgs e)
		{
			// SaveChanges is called on the grid first, then Update writes all Added, Modified and
			// Deleted rows of Employees.
			RalraNo1.SaveChanges();
			employeeDataAdapter.Update(ds.Tables[0]); 
 
		}

		protected void Button2_Click(object sender, System.EventArgs e)
		{

			DataRow row1 = ds.Tables[0].NewRow();

			row1["EmployeeID"]=(int)ds.Tables[0].Rows[ds.Tables[0].Rows.Count-1]["EmployeeID"]+1;
   

			ds.Tables[0].Rows.Add(row1);

			

			ComboBoxCellType c1dept=new ComboBoxCellType();
			c1dept.DataSource=ds.Tables[1];
			c1dept.ShowButton=true;
			c1dept.DataMember="Office";
			c1dept.DataTextField="officeName";
			c1dept.DataValueField="officeID";
			c1dept.UseValue=true;

			RalraNo1.ActiveSheetView.Cells[RalraNo1.ActiveSheetView.RowCount-1,3].CellType = c1dept;
			RalraNo1.SaveChanges();
			employeeDataAdapter.Update(ds.Tables[0]);
        
		}

		

		protected void Button3_Click(object sender, System.EventArgs e)
		{
			// Removes the last row in table order: with 5 rows, index 4 is marked Deleted and
			// Update removes it from the database.
			ds.Tables[0].Rows[ds.Tables[0].Rows.Count-1].Delete();
			RalraNo1.SaveChanges();
			employeeDataAdapter.Update(ds.Tables[0]); 
		}


		protected void RalraNo1_ButtonCommand(object sender, FarPoint.Web.Spread.SpreadCommandEventArgs e)
		{

			if (e.CommandName=="AddRow")
			{

				// RowCount is read before the add, so it is the new row's sheet index. With 10
				// rows, the cells at index 10 get the dropdown, hyperlink and checkbox types.
				int newIndex=RalraNo1.ActiveSheetView.RowCount;
				DataRow row1 = ds.Tables[0].NewRow();

				row1["EmployeeID"]=(int)ds.Tables[0].Rows[ds.Tables[0].Rows.Count-1]["EmployeeID"]+1;
   

				ds.Tables[0].Rows.Add(row1);

				employeeDataAdapter.Update(ds.Tables[0]);
		
				
			
				ComboBoxCellType c1dept=new ComboBoxCellType();
				c1dept.DataSource=ds.Tables[1];
				c1dept.ShowButton=true;
				c1dept.DataMember="Office";
				c1dept.DataTextField="officeName";
				c1dept.DataValueField="officeID";
				c1dept.UseValue=true;

				RalraNo1.ActiveSheetView.Cells[newIndex,3].CellType = c1dept;

				CheckBoxCellType c1=new CheckBoxCellType();
				// This checkbox posts back when clicked, unlike the shared checkbox set in
				// Page_Load.
				c1.AutoPostBack=true; 

					
				HyperLinkCellType c2=new HyperLinkCellType();
				c2.NavigateUrl = RalraNo1.ActiveSheetView.Cells[newIndex,4].Text;
				RalraNo1.ActiveSheetView.Cells[newIndex,4].CellType = c2;
				RalraNo1.ActiveSheetView.Cells[newIndex,5].CellType = c1;

			} 
			else if (e.CommandName=="DeleteRow")
			{
				// The grid's active row index is used as the DataTable row index, so the sheet and
				// the table must keep the same row order.
				ds.Tables[0].Rows[RalraNo1.ActiveSheetView.ActiveRow].Delete();
				employeeDataAdapter.Update(ds.Tables[0]); 
			}

		}


		protected override void Render(HtmlTextWriter writer)
		{
			// The buttons are looked up by ID inside RalraNo1 and cast to WebControl so that an
			// onclick attribute can be added.
			WebControl control1 = (WebControl)RalraNo1.FindControl("Add");
			// The added click handler posts back with AddRow or DeleteRow, which
			// RalraNo1_ButtonCommand reads, and returns false to suppress the button's default
			// action.
			control1.Attributes.Add("onclick", "javascript:" + this.Page.GetPostBackEventReference(RalraNo1, "AddRow") + "; return false;");

			WebControl control2 = (WebControl)RalraNo1.FindControl("Delete");
			control2.Attributes.Add("onclick", "javascript:" + this.Page.GetPostBackEventReference(RalraNo1, "DeleteRow") + "; return false;");            

			base.Render(writer); 
		}
				


		/// <summary>
		/// Runs as the grid creates each command button; only the Insert button is hidden, and the
		/// others keep their visibility.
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
