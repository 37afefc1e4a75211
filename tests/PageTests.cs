/*
 * Checks the login form, the about page and the device control and network settings pages through
 * the shared Site. The about test compares labels with values computed in the test process, and
 * the device tests read state back from a fresh Get after each change. The firmware test accepts
 * either starting state, and the shutdown test polls a log in the site's run directory.
 */
using Xunit;

[Collection("site")]
public class LoginAndAboutTests
{
    readonly Site site;
    public LoginAndAboutTests(Site site) { this.site = site; }

    [Fact]
    public void LoginForm_UnknownUserGetsTheFailureText()
    {
        Page login = site.Get("/HelloWorld/WebForm1.aspx");
        Assert.Contains("Login1$UserName", login.Html);
        Page after = login.Post("Login1$UserName=nobody", "Login1$Password=wrong", "Login1$LoginButton=Log In");
        // An unknown user and password get the login control's failure text instead of being let
        // in.
        Assert.Contains("Your login attempt was not successful", after.Html);
    }

    [Fact]
    public void About_ShowsTheProductInfo()
    {
        Page about = site.Get("/OctopusMuxer/about.aspx");
        // InitCopyrightInfo fills the struct through ref; the page must show the same strings as
        // this in-process object.
        var info = new Teltemex.ProductInfo();
        var ci = new Teltemex.ProductInfo.copyright_info();
        info.InitCopyrightInfo(ref ci);
        Assert.Equal(info.GetProductName(), about.Text("LabelProductName"));
        Assert.Contains("src=\"../Images/logo.png\"", about.Html);
        Assert.Equal(ci.copyright, about.Text("LabelCopyright"));
        Assert.Equal(ci.designed_by, about.Text("LabelDesignedBy"));
        Assert.Equal(ci.techsupport, about.Text("LabelTechsupport"));
        // The logo's relative src from /OctopusMuxer/ resolves to /Images/logo.png, which must be
        // served with status 200.
        Assert.Equal(200, (int)site.Http.GetAsync(site.Base + "/Images/logo.png").Result.StatusCode);
    }
}

[Collection("site")]
public class DeviceControlTests
{
    readonly Site site;
    public DeviceControlTests(Site site) { this.site = site; }

    [Fact]
    public void FirmwareRestart_StartsAStoppedServiceAndRestartsARunningOne()
    {
        Page page = site.Get("/OctopusMuxer/device_control.aspx");
        // Firmware may start in either state; a disabled one is enabled first so the restart check
        // below always runs on a running service.
        if (page.Text("LabelStatus") == "Firmware status: disabled")
        {
            Assert.Equal("Enabled successfully", page.Post("ButtonFmwRestart=Firmware restart").Text("LabelStatus"));
            // The response to the restart shows its outcome in LabelStatus, so the page is loaded
            // again to read the state.
            page = site.Get("/OctopusMuxer/device_control.aspx");
        }
        Assert.Equal("Firmware status: enabled", page.Text("LabelStatus"));
        Assert.Equal("Re-enabled successfully", page.Post("ButtonFmwRestart=Firmware restart").Text("LabelStatus"));
        Assert.Equal("Firmware status: enabled", site.Get("/OctopusMuxer/device_control.aspx").Text("LabelStatus"));
    }

    [Fact]
    public void RestartAndPowerOff_RunShutDown()
    {
        Page page = site.Get("/OctopusMuxer/device_control.aspx");
        // Restart and power off are both posted; their commands are expected in shutdown.log
        // inside the run directory given to the start script.
        page.Post("ButtonRestart=Restart");
        page.Post("ButtonShutdown=Power off");
        string path = Path.Combine(site.RunDir, "shutdown.log"), log = "";
        // Polls up to 50 times, 100 ms apart (about 5 seconds), and stops early once the power-off
        // line appears.
        for (int i = 0; i < 50 && !log.Contains("-s -t 0 -f"); i++, Thread.Sleep(100))
            log = File.Exists(path) ? File.ReadAllText(path) : "";
        Assert.Contains("ShutDown -r -t 0 -f", log);
        Assert.Contains("ShutDown -s -t 0 -f", log);
    }

    [Fact]
    public void NetworkSettings_AppliedValuesShowOnTheNextLoad()
    {
        Page page = site.Get("/OctopusMuxer/ip_config.aspx");
        Assert.Contains("Network Settings Configuration", page.Html);
        // The first adapter's row: IP, subnet, gateway, DNS text boxes, then the Apply IP Change button.
        string[] boxes = System.Text.RegularExpressions.Regex.Matches(page.Html, "<input type=\"text\" value=\"[^\"]*\" name=\"(ctl\\d+)\"")
            .Select(m => m.Groups[1].Value).ToArray();
        // The regex gathers text boxes in page order with their generated ctl names, and at least
        // four are needed for one adapter.
        Assert.True(boxes.Length >= 4, "no IP-enabled adapter listed");
        string apply = System.Text.RegularExpressions.Regex.Match(page.Html, "name=\"(ctl\\d+)\" value=\"Apply IP Change\"").Groups[1].Value;
        // 300 is outside an IPv4 octet's 0 to 255 range, so the change is refused.
        Page refused = page.Post(boxes[2] + "=192.0.2.300", apply + "=Apply IP Change");
        Assert.Contains("Unable to Set IP", refused.Html);
        // Post copies the fields, so this starts from the original form and not from the refused
        // value.
        page.Post(boxes[0] + "=127.0.0.77", boxes[1] + "=255.0.0.0", boxes[2] + "=127.0.0.1", boxes[3] + "=127.0.0.53", apply + "=Apply IP Change");
        Page after = site.Get("/OctopusMuxer/ip_config.aspx");
        Assert.Contains("value=\"127.0.0.77\"", after.Input(boxes[0]));
        Assert.Contains("value=\"127.0.0.53\"", after.Input(boxes[3]));
        // After the network change the firmware service is expected to still be running.
        Assert.Equal("Firmware status: enabled", site.Get("/OctopusMuxer/device_control.aspx").Text("LabelStatus"));
    }

    [Fact]
    public void DvbAsi_ChangedDirectionShowsOnTheNextLoad()
    {
        Page page = site.Get("/OctopusMuxer/ip_config.aspx");
        Assert.Contains("Permanent Input", page.Html);
        Assert.Contains("Permanent Output", page.Html);
        var lists = System.Text.RegularExpressions.Regex.Matches(page.Html, "<select name=\"(ctl\\d+)\"").Select(m => m.Groups[1].Value).ToArray();
        // The first select on the page is taken as the first ASI port's direction.
        string first = lists[0];
        // Single fails unless exactly one option is marked selected; the '*' marker is stripped.
        string now = page.Options(first).Single(o => o.StartsWith("*")).Substring(1);
        string other = now == "Input" ? "Output" : "Input";
        string apply = System.Text.RegularExpressions.Regex.Match(page.Html, "name=\"(ctl\\d+)\" value=\"Apply ASI\"").Groups[1].Value;
        page.Post(first + "=" + other, apply + "=Apply ASI");
        // The opposite direction must be the selected one on a fresh load.
        Assert.Contains("*" + other, site.Get("/OctopusMuxer/ip_config.aspx").Options(first));
    }
}
