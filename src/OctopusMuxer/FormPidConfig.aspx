<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="FormPidConfig.aspx.cs" Inherits="OctopusMuxer.PidConfig" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>PID configuration</title>
    <script type="text/javascript">
        function SetAllPass(checked) {
            var boxes = document.getElementsByTagName("input");
            for (var i = 0; i < boxes.length; i++) {
                if (boxes[i].type == "checkbox" && boxes[i].id.indexOf("pass_") == 0)
                    boxes[i].checked = checked;
            }
            return false;
        }
        function BlockAll() { return SetAllPass(true); }
        function UnblockAll() { return SetAllPass(false); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <h2><asp:Label ID="IdHeader" runat="server" /></h2>
        <asp:PlaceHolder ID="MainTablePlaceholder" runat="server" />
        <p><asp:Label ID="LabelError" runat="server" ForeColor="Red" /></p>
        <asp:Label ID="Label1" runat="server" Text="Blocked PIDs are left out of the output; a new PID remaps one." />
        <input id="Button1" type="submit" value="Apply" runat="server" onserverclick="OnApply" />
    </form>
</body>
</html>
