<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="about.aspx.cs" Inherits="OctopusMuxer.About" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>About</title>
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
        <p><asp:Label ID="LabelCopyright" runat="server" /></p>
        <p><asp:Label ID="LabelDesignedBy" runat="server" /></p>
        <p><asp:Label ID="LabelTechsupport" runat="server" /></p>
    </form>
</body>
</html>
