<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebForm1.aspx.cs" Inherits="HelloWorld.WebForm1" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Login</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Login ID="Login1" runat="server" DestinationPageUrl="~/Teltemex/Default.aspx" />
        <asp:XmlDataSource ID="XmlDataSource1" runat="server" DataFile="~/App_Data/App_LocalResources/Devices.xml" XPath="/devices/device" EnableCaching="false" />
    </form>
</body>
</html>
