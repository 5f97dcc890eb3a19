<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="File1.aspx.cs" Inherits="WebApplication15.WebForm1" %>
<%@ Register Assembly="FarPoint.Web.Spread" Namespace="FarPoint.Web.Spread" TagPrefix="FarPoint" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>Two grids</title>
</head>
<body>
    <form id="form1" runat="server">
        <div>
            <FarPoint:RalraNo ID="RalraNo1" runat="server" Height="250" Width="500">
                <Sheets>
                    <FarPoint:SheetView SheetName="Sheet1" />
                </Sheets>
            </FarPoint:RalraNo>
            <br />
            <FarPoint:RalraNo ID="RalraNo2" runat="server" Height="250" Width="500">
                <Sheets>
                    <FarPoint:SheetView SheetName="Sheet1" />
                </Sheets>
            </FarPoint:RalraNo>
        </div>
    </form>
</body>
</html>
