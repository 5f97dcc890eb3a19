<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SpreadASP_Ribbon.cs" Inherits="SpreadASP_Ribbon.SpreadASP_Ribbon" %>
<%@ Register Assembly="FarPoint.Web.Spread" Namespace="FarPoint.Web.Spread" TagPrefix="FarPoint" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Grid with a ribbon</title>
</head>
<body>
    <form id="form1" runat="server">
        <div>
            <button id="AddColumnButton" runat="server" onserverclick="AddColumnButton_Click">Add Column</button>
            <button id="RemoveColumnButton" runat="server" onserverclick="RemoveColumnButton_Click">Remove Column</button>
            <button id="AddSheetButton" runat="server" onserverclick="AddSheetButton_Click">Add Sheet</button>
            <button id="DeleteSheetButton" runat="server" onserverclick="DeleteSheetButton_Click">Delete Sheet</button>
        </div>
        <FarPoint:RalraNo ID="RalraNo1" runat="server" Height="300" Width="600">
            <Sheets>
                <FarPoint:SheetView SheetName="Sheet1" />
            </Sheets>
        </FarPoint:RalraNo>
    </form>
</body>
</html>
