<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="InvalidDate.aspx.cs" Inherits="InvalidDateFormat.InvalidDate" %>
<%@ Register Assembly="FarPoint.Web.Spread" Namespace="FarPoint.Web.Spread" TagPrefix="FarPoint" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Date column</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <FarPoint:RalraNo ID="RalraNo1" runat="server" Height="250" Width="500">
            <Sheets>
                <FarPoint:SheetView SheetName="Sheet1" />
            </Sheets>
        </FarPoint:RalraNo>
    </form>
</body>
</html>
