<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="device_control.aspx.cs" Inherits="OctopusMuxer.device_control" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Device Control</title>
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
        <p>
            <asp:Button ID="ButtonRestart" runat="server" Text="Restart" OnClick="OnRestart" />
            <asp:Button ID="ButtonShutdown" runat="server" Text="Power off" OnClick="OnShutdown" />
            <asp:Button ID="ButtonFmwRestart" runat="server" Text="Firmware restart" OnClick="OnFirmwareRestart" />
        </p>
        <p><asp:Label ID="LabelStatus" runat="server" Text="Firmware status: unknown" /></p>
    </form>
</body>
</html>
