/*
 * Edits the Employees table in RalraNo1 one row at a time through a row edit template and writes
 * the changes back with one SqlDataAdapter. Page_Load runs on every request: it reloads the three
 * tables into a new DataSet and rebuilds the adapter's commands, which the handlers then use.
 * Every handler changes ds.Tables[0] and calls Update, which sends SQL for each Added, Modified or
 * Deleted row.
 */
using System;

using System.Data;
using System.Data.SqlClient;

using System.Web;

using FarPoint.Web.Spread;


namespace SpreadASP_CRUD
{
	/// <summary>
	/// Use ADO.NET to bind Spread data.
	/// </summary>
	public partial class ADO_NET_Binding_Row_Edit : System.Web.UI.Page
	{


		private SqlDataAdapter employeeDataAdapter;
		private DataSet ds;

	
		protected void Page_Load(object sender, EventArgs e)
		{
			RalraNo1.ActiveSheetView.EnableRowEditTemplate =true;
			RalraNo1.EnableClientScript=true;	
	
			RalraNo1.ActiveSheetView.OperationMode =FarPoint.Web.Spread.OperationMode.RowMode;

			RalraNo1.ActiveSheetView.Protect = true;
			RalraNo1.ActiveSheetView.Columns[0].Locked = true;

			
			try {


				// The database server is named by the CRUDSample connection string of web.config.
				string connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["CRUDSample"].ConnectionString;

				// Create multiple data adapters
				employeeDataAdapter = new SqlDataAdapter("SELECT * FROM dbo.Employees",connectionString);
				SqlDataAdapter officeDataAdapter= new SqlDataAdapter("SELECT * FROM dbo.Offices",connectionString);
				SqlDataAdapter productsDataAdapter= new SqlDataAdapter("SELECT * FROM dbo.Products",connectionString);

				// Tables are used by position: 0 is Employees, 1 is Offices and 2 is Products.
				ds=new DataSet();
				employeeDataAdapter.Fill(ds,"Employees");
				officeDataAdapter.Fill(ds,"Offices");
				productsDataAdapter.Fill(ds,"Products");

				SqlConnection connection= new SqlConnection(connectionString);
	
				//Create the update command
				SqlCommand updateCommand = new SqlCommand("UPDATE Employees SET EmployeeName = @EmployeeName, Age = @Age, OfficeID = @OfficeID WHERE EmployeeID = @EmployeeID", connection);
				updateCommand.Parameters.Add("@EmployeeName",SqlDbType.NVarChar,50,"EmployeeName");
				updateCommand.Parameters.Add("@Age",SqlDbType.Int,3,"Age");
				updateCommand.Parameters.Add("@OfficeID",SqlDbType.Int,5,"OfficeID");
				SqlParameter parameter=updateCommand.Parameters.Add("@EmployeeID", SqlDbType.Int);
				parameter.SourceColumn="EmployeeID";
				// The WHERE key takes EmployeeID as it was loaded, not any edited value.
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
				
		


		
				ComboBoxCellType c1dept=new ComboBoxCellType();
				c1dept.DataSource=ds.Tables[1];
				c1dept.ShowButton=true;
				c1dept.DataMember="Office";
				c1dept.DataTextField="officeName";
				c1dept.DataValueField="officeID";
				// The shared dropdown shows officeName and uses officeID as its value, and the
				// loop gives it to column 3 of each existing row.
				c1dept.UseValue=true;
													

				for (int i = 0; i < RalraNo1.ActiveSheetView.RowCount; i++)
				{

					RalraNo1.ActiveSheetView.Cells[i,3].CellType = c1dept;
			
				}
				RalraNo1.ActiveSheetView.Columns[3].Width=100;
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
			
			// The row index from CommandArgument addresses ds.Tables[0] directly, so the sheet and
			// table row orders must match.
			int row=(int)e.CommandArgument;
			int i;
			for (i=0;i<=e.EditValues.Count-1;i++)
			{
				// Only entries not equal to RalraNo.Unchanged are copied, with column i of
				// EditValues going to column i of the row. Unlike the cell-editing page, values
				// are stored without any byte conversion.
				if (e.EditValues[i] != RalraNo.Unchanged)
				{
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

			// The key is the last row's EmployeeID plus one, so 7 gives 8; an empty table throws
			// here.
			row1["EmployeeID"]=(int)ds.Tables[0].Rows[ds.Tables[0].Rows.Count-1]["EmployeeID"]+1;
   

			ds.Tables[0].Rows.Add(row1);

		

			ComboBoxCellType c1dept=new ComboBoxCellType();
			c1dept.DataSource=ds.Tables[1];
			c1dept.ShowButton=true;
			c1dept.DataMember="Office";
			c1dept.DataTextField="officeName";
			c1dept.DataValueField="officeID";
			c1dept.UseValue=true;

			RalraNo1.ActiveSheetView.Cells[newIndex-1,3].CellType = c1dept;
			// Runs after the dropdown is set and sends an INSERT for the Added row.
			employeeDataAdapter.Update(ds.Tables[0]);

		}

		protected void RalraNo1_DeleteCommand(object sender, FarPoint.Web.Spread.SpreadCommandEventArgs e)
		{

				
			// Marks the row as Deleted, and Update then issues a DELETE using its original
			// EmployeeID.
			ds.Tables[0].Rows[(int)e.CommandArgument].Delete();

			employeeDataAdapter.Update(ds.Tables[0]);

		}

		protected void Button1_Click(object sender, System.EventArgs e)
		{
			// The grid's SaveChanges runs before the adapter writes every pending row change.
			RalraNo1.SaveChanges();
			employeeDataAdapter.Update(ds.Tables[0]); 
 
		}

		protected void Button2_Click(object sender, System.EventArgs e)
		{

			DataRow row1 = ds.Tables[0].NewRow();

			// Uses the same key rule as the insert handler; the new row reaches the database only
			// when Update runs at the end.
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
			// Deletes the last row in table order (index 3 of 4, for example) and then writes the
			// deletion.
			ds.Tables[0].Rows[ds.Tables[0].Rows.Count-1].Delete();
			RalraNo1.SaveChanges();
			employeeDataAdapter.Update(ds.Tables[0]); 
		}
	}
}
