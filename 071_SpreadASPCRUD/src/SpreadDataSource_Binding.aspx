<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SpreadDataSource_Binding.aspx.cs" Inherits="SpreadASP_CRUD.SpreadDataSource_Binding" %>
<%@ Register Assembly="FarPoint.Web.Spread" Namespace="FarPoint.Web.Spread" TagPrefix="FarPoint" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Employees through a data source</title>
</head>
<body>
    <form id="form1" runat="server">
        <FarPoint:RalraNo ID="RalraNo1" runat="server" Height="320" Width="800"
            OnUpdateCommand="RalraNo1_UpdateCommand" OnInsertCommand="RalraNo1_InsertCommand"
            OnDeleteCommand="RalraNo1_DeleteCommand" OnCreateButton="RalraNo1_CreateButton">
            <Sheets>
                <FarPoint:SheetView SheetName="Employees" DataSourceID="SqlDataSource1" DataKeyNames="EmployeeID" />
            </Sheets>
        </FarPoint:RalraNo>
        <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:CRUDSample %>"
            SelectCommand="SELECT * FROM Employees"
            UpdateCommand="UPDATE Employees SET EmployeeName = @EmployeeName, Age = @Age, OfficeID = @OfficeID WHERE EmployeeID = @EmployeeID"
            InsertCommand="INSERT INTO Employees (EmployeeID, EmployeeName, Age, OfficeID) VALUES (@EmployeeID, @EmployeeName, @Age, @OfficeID)"
            DeleteCommand="DELETE FROM Employees WHERE EmployeeID = @EmployeeID">
            <UpdateParameters>
                <asp:Parameter Name="EmployeeName" Type="String" />
                <asp:Parameter Name="Age" Type="Int32" />
                <asp:Parameter Name="OfficeID" Type="Int32" />
                <asp:Parameter Name="EmployeeID" Type="Int32" />
            </UpdateParameters>
            <InsertParameters>
                <asp:Parameter Name="EmployeeID" Type="Int32" />
                <asp:Parameter Name="EmployeeName" Type="String" />
                <asp:Parameter Name="Age" Type="Int32" />
                <asp:Parameter Name="OfficeID" Type="Int32" />
            </InsertParameters>
            <DeleteParameters>
                <asp:Parameter Name="EmployeeID" Type="Int32" />
            </DeleteParameters>
        </asp:SqlDataSource>
        <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:CRUDSample %>"
            SelectCommand="SELECT OfficeID, OfficeName FROM Offices" />
    </form>
</body>
</html>
