<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="Teltemex._Default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Multiplexer</title>
</head>
<body>
<form id="form1" runat="server" enctype="multipart/form-data">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <div>
        <asp:Image ID="ImageLogo" runat="server" AlternateText="Logo" />
        <asp:Label ID="LabelProductName" runat="server" Font-Bold="true" Font-Size="X-Large" />
        <asp:UpdatePanel ID="UpdatePanel9" runat="server">
            <ContentTemplate>
                Licence: <asp:Label ID="LabelLicenseType" runat="server" />
                Device ID: <asp:Label ID="LabelDeviceID" runat="server" />
                Version: <asp:Label ID="LabelVersionInfo" runat="server" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </div>
    <div>
        <asp:HyperLink ID="HyperLink3" runat="server" NavigateUrl="~/Teltemex/Default.aspx">Multiplexer</asp:HyperLink> |
        <asp:HyperLink ID="HyperLink1" runat="server" NavigateUrl="~/OctopusMuxer/ip_config.aspx">Network Settings</asp:HyperLink> |
        <asp:HyperLink ID="HyperLink2" runat="server" NavigateUrl="~/OctopusMuxer/device_control.aspx">Device Control</asp:HyperLink> |
        <asp:HyperLink ID="HyperLink4" runat="server" NavigateUrl="~/OctopusMuxer/about.aspx">About</asp:HyperLink> |
        <asp:HyperLink ID="HyperLink5" runat="server" NavigateUrl="~/HelloWorld/WebForm1.aspx">Login</asp:HyperLink>
    </div>

    <asp:Table ID="IdTableInputs" runat="server">
        <asp:TableRow><asp:TableCell><asp:Label ID="Label148" runat="server" Text="Inputs" Font-Bold="true" /></asp:TableCell></asp:TableRow>
    </asp:Table>
    <asp:UpdatePanel ID="UpdatePanelInputInterfaces" runat="server">
        <ContentTemplate>
            <asp:ListBox ID="InputInterfacesList" runat="server" AutoPostBack="true" Rows="6" Width="320px" OnSelectedIndexChanged="OnSelectedInputChange" />
            <asp:Button ID="Clone" runat="server" Text="Clone" OnClick="OnCloneInput" />
            <asp:Button ID="AddInput" runat="server" Text="Add" OnClick="OnAddInput" />
            <asp:Button ID="Delete" runat="server" Text="Delete" OnClick="OnDeleteInput" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelInputStats" runat="server">
        <ContentTemplate>
            <asp:Label ID="Label1" runat="server" Text="Input statistics:" /><br />
            <asp:Label ID="Label_InStatsSignalStatus" runat="server" /><br />
            <asp:Label ID="Label_InStatsBitrate" runat="server" /><br />
            <asp:Label ID="Label_InStatsCC_Errors" runat="server" /><br />
            <asp:Label ID="Label_InStatsFailovers" runat="server" /><br />
            <asp:Label ID="Label_PacketsInBuf" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelInputParameters" runat="server">
        <ContentTemplate>
            <asp:Label ID="Label4" runat="server" Text="Type:" />
            <asp:DropDownList ID="InputType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="OnInputTypeChanged" /><br />
            <asp:Label ID="Label5" runat="server" Text="Interface:" />
            <asp:DropDownList ID="InterfaceText" runat="server" /><br />
            <asp:Label ID="Label6" runat="server" Text="Port:" />
            <asp:TextBox ID="Port" runat="server" /><br />
            <asp:Label ID="Label7" runat="server" Text="Multicast group:" />
            <asp:TextBox ID="MulticastGroup" runat="server" /><br />
            <asp:Label ID="Label25" runat="server" Text="SI source:" />
            <asp:CheckBox ID="CheckBoxSI_Source" runat="server" /><br />
            <asp:Label ID="Label10" runat="server" Text="Interface status:" />
            <asp:Label ID="LabelApplyStatus" runat="server" />
            <asp:Button ID="ApplyInput" runat="server" Text="Apply" OnClick="OnApplyInput" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelTreeView" runat="server">
        <ContentTemplate>
            <asp:Label ID="LabelPidTreeText" runat="server" Text="PID tree of the inputs:" />
            <asp:TreeView ID="TreeViewInputs" runat="server" ExpandDepth="2" />
            <asp:Label ID="IdPidTreeHiddenXml" runat="server" Visible="false" />
            <asp:XmlDataSource ID="XmlDataSourceInputs" runat="server" EnableCaching="false" />
        </ContentTemplate>
    </asp:UpdatePanel>

    <asp:UpdatePanel ID="UpdatePanelStatus" runat="server">
        <ContentTemplate>
            <asp:Timer ID="TimerStatus" runat="server" Interval="5000" OnTick="OnStatusTimerTick" />
            <asp:Label ID="Label21" runat="server" Text="Device" Font-Bold="true" />
            <asp:Label ID="Label234" runat="server" Text="IP:" />
            <asp:Label ID="ActSnmpIP" runat="server" />
            <asp:Label ID="Label24" runat="server" Text="Port:" />
            <asp:Label ID="ActSnmpPort" runat="server" />
            <asp:Label ID="Label19" runat="server" Text="Connection:" />
            <asp:Label ID="IdConnectionStatus" runat="server" /><br />
            <asp:Label ID="LabelStatus" runat="server" /><br />
            <asp:Label ID="LabelUptime" runat="server" /><br />
            <asp:Label ID="LabelCCErrors" runat="server" />
            <asp:Label ID="Label9" runat="server" Text=" " />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelMuxControl" runat="server">
        <ContentTemplate>
            <asp:Label ID="Label20" runat="server" Text="IP:" />
            <asp:TextBox ID="SnmpIpId" runat="server" />
            <asp:Label ID="Label165" runat="server" Text="Port:" />
            <asp:TextBox ID="SnmpPortId" runat="server" />
            <asp:Label ID="Label22" runat="server" Text="Name:" />
            <asp:TextBox ID="DeviceNameId" runat="server" />
            <asp:Label ID="Label27" runat="server" Text="Devices:" />
            <asp:DropDownList ID="DevicesListId" runat="server" AutoPostBack="true" DataSourceID="DevicesList" DataTextField="name" DataValueField="name" OnSelectedIndexChanged="OnDeviceLoad" />
            <asp:XmlDataSource ID="DevicesList" runat="server" DataFile="~/App_Data/App_LocalResources/Devices.xml" XPath="/devices/device" EnableCaching="false" />
            <asp:Button ID="SaveDeviceId" runat="server" Text="Save" OnClick="OnDeviceSave" />
            <asp:Button ID="DeleteDeviceId" runat="server" Text="Delete" OnClick="OnDeviceDelete" />
            <asp:Button ID="ConnectOkId" runat="server" Text="Connect" OnClick="OnConnectClick" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelStartStop" runat="server">
        <ContentTemplate>
            <asp:Button ID="StartButton" runat="server" Text="Start" OnClick="OnStart" />
            <asp:Button ID="StopButton" runat="server" Text="Stop" OnClick="OnStop" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelMainSettings" runat="server">
        <Triggers>
            <asp:PostBackTrigger ControlID="SiXmlUploadButton" />
        </Triggers>
        <ContentTemplate>
            <asp:Label ID="Label149" runat="server" Text="Main settings" Font-Bold="true" /><br />
            <asp:Label ID="Label13" runat="server" Text="Out bitrate:" />
            <asp:TextBox ID="OutBitrateText" runat="server" /><br />
            <asp:Label ID="Label14" runat="server" Text="Network ID:" />
            <asp:TextBox ID="NW_IdText" runat="server" Text="-1" /><br />
            <asp:Label ID="Label8" runat="server" Text="Original network ID:" />
            <asp:TextBox ID="NWOrg_IdText" runat="server" Text="-1" /><br />
            <asp:Label ID="Label15" runat="server" Text="TS ID:" />
            <asp:TextBox ID="TS_IdText" runat="server" Text="-1" /><br />
            <asp:Label ID="Label17" runat="server" Text="Autostart:" />
            <asp:DropDownList ID="AutoStartDropdown" runat="server">
                <asp:ListItem Text="Off" Value="0" />
                <asp:ListItem Text="On" Value="1" />
            </asp:DropDownList><br />
            <asp:Label ID="Label26" runat="server" Text="Log verbosity:" />
            <asp:DropDownList ID="LogVerbostityDropdown" runat="server">
                <asp:ListItem Text="Errors" Value="0" />
                <asp:ListItem Text="Warnings" Value="1" />
                <asp:ListItem Text="Info" Value="2" />
                <asp:ListItem Text="Debug" Value="3" />
            </asp:DropDownList><br />
            <asp:Button ID="SetMuxConfig" runat="server" Text="Apply settings" OnClick="OnApplyMuxerConfig" /><br />
            <asp:Label ID="Label23" runat="server" Text="SI XML" Font-Bold="true" />
            <asp:Label ID="Label18" runat="server" Text="File:" />
            <asp:DropDownList ID="SiXmlDropdown" runat="server" OnInit="SiXmlDropdown_OnInit" />
            <asp:HyperLink ID="SiXmlDownloadHyperlink" runat="server" NavigateUrl="~/si_config/" Text="SI XML files" />
            <asp:FileUpload ID="FileUploadControl" runat="server" />
            <asp:Button ID="SiXmlUploadButton" runat="server" Text="Upload" OnClick="ButtonSiXmlUpload_OnClick" />
            <asp:Label ID="LabelUploadStatus" runat="server" />
            <asp:Label ID="Label11" runat="server" Text=" " />
        </ContentTemplate>
    </asp:UpdatePanel>

    <asp:Label ID="Label3" runat="server" Text="Outputs" Font-Bold="true" />
    <asp:UpdatePanel ID="UpdatePanelOutputInterfaces" runat="server">
        <ContentTemplate>
            <asp:ListBox ID="OutputsList" runat="server" AutoPostBack="true" Rows="4" Width="320px" OnSelectedIndexChanged="OnSelectedOutputChange" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelOutputParameters" runat="server">
        <ContentTemplate>
            <asp:Button ID="ButtonOutputClone" runat="server" Text="Clone" OnClick="OnOutputClone" />
            <asp:Button ID="ButtonOutputAdd" runat="server" Text="Add" OnClick="OnOutputAdd" />
            <asp:Button ID="ButtonOutputDelete" runat="server" Text="Delete" OnClick="OnOutputDelete" />
            <asp:Label ID="Label2" runat="server" Text=" " />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanel5" runat="server">
        <ContentTemplate>
            <asp:Label ID="Label45" runat="server" Text="Type:" />
            <asp:DropDownList ID="OutType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="OnOutputTypeChanged" /><br />
            <asp:Label ID="Label46" runat="server" Text="Interface:" />
            <asp:DropDownList ID="OutInterfaceText" runat="server" AutoPostBack="true" OnSelectedIndexChanged="OnOutputInterfaceChanged" /><br />
            <asp:Label ID="LabelPortComment" runat="server" Text="Destination:" />
            <asp:TextBox ID="OutputDestIP" runat="server" />
            <asp:TextBox ID="OutputAsiPort" runat="server" Visible="false" /><br />
            <asp:Label ID="Label12" runat="server" Text="Port:" />
            <asp:TextBox ID="OutputPortText" runat="server" /><br />
            <asp:Button ID="ApplyOutput" runat="server" Text="Apply" OnClick="OnApplyOutput" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanel10" runat="server">
        <ContentTemplate>
            <asp:Label ID="Label16" runat="server" Text="Actual out bitrate:" />
            <asp:Label ID="LabelActualOutBitrate" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanel6" runat="server">
        <ContentTemplate>
            <asp:Label ID="label101" runat="server" Text="Last error message:" />
            <asp:Label ID="LabelLastError" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
</form>
</body>
</html>
