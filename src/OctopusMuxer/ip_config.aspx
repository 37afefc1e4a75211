<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ip_config.aspx.cs" Inherits="OctopusMuxer.ip_config" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Network Settings</title>
</head>
<body>
    <form id="form1" runat="server">
        <div>
            <asp:Image ID="ImageLogo" runat="server" AlternateText="Logo" />
            <asp:Label ID="LabelProductName" runat="server" Font-Bold="true" Font-Size="X-Large" />
        </div>
        <div>
            <asp:HyperLink ID="HyperLink3" runat="server" NavigateUrl="~/Teltemex/Default.aspx">Multiplexer</asp:HyperLink> |
            <asp:HyperLink ID="HyperLink1" runat="server" NavigateUrl="~/OctopusMuxer/ip_config.aspx">Network Settings</asp:HyperLink> |
            <asp:HyperLink ID="HyperLink2" runat="server" NavigateUrl="~/OctopusMuxer/device_control.aspx">Device Control</asp:HyperLink> |
            <asp:HyperLink ID="HyperLink4" runat="server" NavigateUrl="~/OctopusMuxer/about.aspx">About</asp:HyperLink> |
            <asp:HyperLink ID="HyperLink5" runat="server" NavigateUrl="~/HelloWorld/WebForm1.aspx">Login</asp:HyperLink>
        </div>
    </form>
</body>
</html>
