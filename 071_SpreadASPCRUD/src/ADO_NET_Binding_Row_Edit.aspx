<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ADO_NET_Binding_Row_Edit.aspx.cs" Inherits="SpreadASP_CRUD.ADO_NET_Binding_Row_Edit" %>
<%@ Register Assembly="FarPoint.Web.Spread" Namespace="FarPoint.Web.Spread" TagPrefix="FarPoint" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Employees</title>
</head>
<body>
    <form id="form1" runat="server">
        <FarPoint:RalraNo ID="RalraNo1" runat="server" Height="320" Width="800"
            OnUpdateCommand="RalraNo1_UpdateCommand" OnInsertCommand="RalraNo1_InsertCommand"
            OnDeleteCommand="RalraNo1_DeleteCommand">
            <Sheets>
                <FarPoint:SheetView SheetName="Employees" />
            </Sheets>
        </FarPoint:RalraNo>
        <asp:Button ID="Button1" runat="server" Text="Save" OnClick="Button1_Click" />
        <asp:Button ID="Button2" runat="server" Text="Add Row" OnClick="Button2_Click" />
        <asp:Button ID="Button3" runat="server" Text="Delete Last Row" OnClick="Button3_Click" />
    </form>
</body>
</html>
