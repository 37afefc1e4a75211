/*
 * Drives the device page through the shared Site, one browser-like round trip per step, and checks
 * the labels, boxes and lists it renders after loading, saving devices, connecting, starting and
 * stopping, applying settings, uploading SI files and editing inputs and outputs. Each Post or
 * Choose returns a new Page built from the response, and the page it was called on keeps its own
 * fields, so several posts can start from one form. All tests talk to one running site and its
 * single device state. Tests that add devices, inputs or outputs delete them again, and they take
 * counts and indexes from the page rather than fixing them.
 */
using Xunit;

[Collection("site")]
public class MuxerPageTests
{
    /// <summary>
    /// This constant hides System.IO.Path inside the class, which is why file paths below are built
    /// with the fully qualified System.IO.Path.Combine.
    /// </summary>
    const string Path = "/Teltemex/Default.aspx";
    readonly Site site;
    public MuxerPageTests(Site site) { this.site = site; }

    [Fact]
    public void Load_ShowsTheDevice()
    {
        Page page = site.Get(Path);
        Assert.Equal("Trial", page.Text("LabelLicenseType"));
        Assert.Equal("#MUX-0001", page.Text("LabelDeviceID"));
        Assert.Equal("OK", page.Text("IdConnectionStatus"));
        Assert.Equal("10.0.409", page.Text("LabelVersionInfo"));
        Assert.StartsWith("Status: ", page.Text("LabelStatus"));
        Assert.DoesNotContain("value=\"-1\"", page.Input("TS_IdText"));
        // Options prefixes the selected entry with '*', so this checks that the first IP input is
        // listed and already selected when the page loads.
        Assert.StartsWith("*#1. IP - ", page.Options("InputInterfacesList")[0]);
        Assert.StartsWith("*#1. IP - ", page.Options("OutputsList")[0]);
    }

    [Fact]
    public void DeviceList_SaveLoadDeleteAndRefuseADuplicate()
    {
        Page page = site.Get(Path);
        // The saved device comes back selected, shown by the '*' on its list entry.
        page = page.Post("DeviceNameId=Bench", "SnmpIpId=127.0.0.1", "SnmpPortId=16999", "SaveDeviceId=Save");
        Assert.Contains("*Bench", page.Options("DevicesListId"));
        // The name differs from Bench while the port repeats, and the save is still refused as a
        // duplicate.
        Assert.Equal("Error saving: such device already exists",
            page.Post("DeviceNameId=Twin", "SnmpPortId=16999", "SaveDeviceId=Save").Text("LabelStatus"));
        // Choosing a saved device posts back and fills the name box with that device's settings.
        Page loaded = page.Choose("DevicesListId", "Local stand-in");
        Assert.Contains("value=\"Local stand-in\"", loaded.Input("DeviceNameId"));
        // Bench is selected in the posted list, so Delete removes it; the options are joined so
        // one check covers every entry.
        page = loaded.Post("DevicesListId=Bench", "DeleteDeviceId=Delete");
        Assert.DoesNotContain("Bench", string.Join(",", page.Options("DevicesListId")));
    }

    [Fact]
    public void Connect_MarksTheDeviceActiveAndFailsWhereNothingAnswers()
    {
        Page page = site.Get(Path);
        // The current port is read from the box so the connection can be restored once the failing
        // port has been tried.
        string port = System.Text.RegularExpressions.Regex.Match(page.Input("SnmpPortId"), "value=\"(\\d+)\"").Groups[1].Value;
        // Nothing is expected to answer on port 1, so the connect attempt fails.
        Page failed = page.Post("SnmpPortId=1", "ConnectOkId=Connect");
        Assert.Equal("Failed", failed.Text("IdConnectionStatus"));
        Assert.Equal("Status: Error: Communication Failed!", failed.Text("LabelStatus"));
        // Reconnecting on the original port leaves the device connected for the other tests in the
        // collection.
        Page back = failed.Post("SnmpPortId=" + port, "ConnectOkId=Connect");
        Assert.Equal("OK", back.Text("IdConnectionStatus"));
        // Connecting writes the active flag into Devices.xml, and Site restores that file's bytes
        // when the collection ends.
        string devices = File.ReadAllText(System.IO.Path.Combine(Site.Root, "src/App_Data/App_LocalResources/Devices.xml"));
        Assert.Matches("port=\"" + port + "\" active=\"true\"", devices);
    }

    [Fact]
    public void StartStopAndTheStatusTimer()
    {
        // A transport stream id of "abc" makes the Set command fail, and the Start button must
        // stay enabled.
        Page refused = site.Get(Path).Post("TS_IdText=abc", "StartButton=Start");
        Assert.Equal("Status: Error: Failed to execute Set command!", refused.Text("LabelStatus"));
        Assert.DoesNotContain("disabled", refused.Input("StartButton"));
        // Posting __EVENTTARGET=TimerStatus acts like a tick of the status timer and refreshes the
        // status labels.
        Assert.Equal("Status: Stopped", refused.Post("__EVENTTARGET=TimerStatus").Text("LabelStatus"));
        // A fresh Get, so the rejected "abc" is not part of the form this time.
        Page page = site.Get(Path).Post("StartButton=Start");
        // Page skips disabled inputs when it collects fields, so the disabled Start button is no
        // longer posted with later forms.
        Assert.Contains("disabled", page.Input("StartButton"));
        Assert.DoesNotContain("disabled", page.Input("StopButton"));
        page = page.Post("__EVENTTARGET=TimerStatus");
        Assert.Equal("Status: Running", page.Text("LabelStatus"));
        Assert.StartsWith("Uptime: ", page.Text("LabelUptime"));
        Assert.StartsWith("Total CC Errors: ", page.Text("LabelCCErrors"));
        Assert.EndsWith(" bps", page.Text("LabelActualOutBitrate"));
        Assert.Equal("No errors", page.Text("LabelLastError"));
        page = page.Post("StopButton=Stop");
        Assert.Contains("disabled", page.Input("StopButton"));
        Assert.Equal("Status: Stopped", page.Post("__EVENTTARGET=TimerStatus").Text("LabelStatus"));
    }

    [Fact]
    public void MainSettings_AppliedValuesAreReadBack()
    {
        Page page = site.Get(Path);
        Assert.Equal("Status: Error: Failed to execute Set command!", page.Post("TS_IdText=abc", "SetMuxConfig=Apply").Text("LabelStatus"));
        // Post copies the fields, so this starts from the untouched form and not from the refused
        // "abc" one.
        page.Post("OutBitrateText=20000000", "TS_IdText=77", "NW_IdText=88", "NWOrg_IdText=99",
            "AutoStartDropdown=1", "LogVerbostityDropdown=3", "SetMuxConfig=Apply");
        // A fresh Get shows that the values are read back from the device, not echoed from the
        // post.
        Page after = site.Get(Path);
        Assert.Contains("value=\"20000000\"", after.Input("OutBitrateText"));
        Assert.Contains("value=\"77\"", after.Input("TS_IdText"));
        Assert.Contains("value=\"88\"", after.Input("NW_IdText"));
        Assert.Contains("value=\"99\"", after.Input("NWOrg_IdText"));
        Assert.Contains("*On", after.Options("AutoStartDropdown"));
        Assert.Contains("*Debug", after.Options("LogVerbostityDropdown"));
        // Autostart is switched back off so later tests keep starting from a stopped state.
        after.Post("AutoStartDropdown=0", "SetMuxConfig=Apply");
    }

    [Fact]
    public void SiXmlUpload_SavesAnXmlFileAndRefusesOthers()
    {
        Page page = site.Get(Path);
        // Upload sends every field of the page plus the file part and the pressed button.
        Page done = page.Upload("FileUploadControl", "test_si.xml", "<si><service id=\"1\"/></si>", "SiXmlUploadButton");
        Assert.Equal("Success", done.Text("LabelUploadStatus"));
        Assert.Contains("*test_si.xml", done.Options("SiXmlDropdown"));
        // Site deletes SI files that appear during the run, so this upload does not outlast the
        // collection.
        Assert.True(File.Exists(System.IO.Path.Combine(Site.Root, "src/si_config/test_si.xml")));
        // Both refusals post from the original page: one with a wrong extension and one with no
        // file chosen.
        Assert.Equal("This is not a valid .xml file.", page.Upload("FileUploadControl", "notes.txt", "x", "SiXmlUploadButton").Text("LabelUploadStatus"));
        Assert.Equal("Please specify the .xml file to upload", page.Upload("FileUploadControl", "", "", "SiXmlUploadButton").Text("LabelUploadStatus"));
    }

    [Fact]
    public void Inputs_SelectShowsParametersAndStatistics()
    {
        // The list values are 0-based indexes while the labels count from 1, so value "1" selects
        // entry "#2.".
        Page page = site.Get(Path).Choose("InputInterfacesList", "1");
        Assert.Equal("#2. DVB-ASI - slot # 1", page.Options("InputInterfacesList")[1].TrimStart('*'));
        Assert.Contains("*DVB-ASI", page.Options("InputType"));
        Assert.Contains("*ASI slot #1", page.Options("InterfaceText"));
        // A DVB-ASI input has no multicast group, so its box is rendered disabled.
        Assert.Contains("disabled", page.Input("MulticastGroup"));
        Assert.Equal("Signal Status: Missing", page.Text("Label_InStatsSignalStatus"));
        // Index 0 is the IP input, whose statistics are fixed numbers in the test setup.
        page = page.Choose("InputInterfacesList", "0");
        Assert.Equal("Signal Status: OK", page.Text("Label_InStatsSignalStatus"));
        Assert.Equal("Incoming Bitrate: 4200000", page.Text("Label_InStatsBitrate"));
        Assert.Equal("CC Errors: 3", page.Text("Label_InStatsCC_Errors"));
        Assert.Equal("Signal Interruptions: 1", page.Text("Label_InStatsFailovers"));
        Assert.Equal("Buffer (packets): 120", page.Text("Label_PacketsInBuf"));
        Assert.Contains("value=\"5000\"", page.Input("Port"));
        Assert.Contains("checked", page.Input("CheckBoxSI_Source"));
    }

    [Fact]
    public void Inputs_AddApplyAndDelete()
    {
        Page page = site.Get(Path);
        int count = page.Options("InputInterfacesList").Length;
        page = page.Post("Port=7000", "MulticastGroup=239.9.9.9", "AddInput=Add");
        string[] list = page.Options("InputInterfacesList");
        Assert.Equal(count + 1, list.Length);
        Assert.Equal("#" + (count + 1) + ". IP - 239.9.9.9:7000", list[count]);
        // Apply edits the selected input in place, so the count stays the same and only its
        // address and port change.
        page = page.Choose("InputInterfacesList", count.ToString()).Post("Port=7700", "MulticastGroup=239.8.8.8", "ApplyInput=Apply");
        Assert.Equal("*#" + (count + 1) + ". IP - 239.8.8.8:7700", page.Options("InputInterfacesList")[count]);
        // Delete removes the selected input, which is the one just applied.
        page = page.Post("Delete=Delete");
        Assert.Equal(count, page.Options("InputInterfacesList").Length);
    }

    [Fact]
    public void Inputs_CloneSendsTheConfigWithThePortRaisedBy100()
    {
        Page page = site.Get(Path).Choose("InputInterfacesList", "0");
        string[] before = page.Options("InputInterfacesList");
        page = page.Post("Clone=Clone");
        string[] after = page.Options("InputInterfacesList");
        Assert.Equal(before.Length + 1, after.Length);
        Assert.Equal("#" + after.Length + ". IP - 239.0.0.1:5100", after[after.Length - 1].TrimStart('*'));
        // The clone is at index before.Length; it is chosen and deleted to restore the list.
        page.Choose("InputInterfacesList", before.Length.ToString()).Post("Delete=Delete");
    }

    [Fact]
    public void Inputs_TypeChangeListsThatTypesInterfaces()
    {
        Page asi = site.Get(Path).Choose("InputType", "DVB-ASI");
        // Choosing a type lists only that type's interfaces and disables the IP-only boxes.
        Assert.Equal(new[] { "ASI slot #1", "ASI slot #3" }, asi.Options("InterfaceText"));
        Assert.Contains("disabled", asi.Input("MulticastGroup"));
        Assert.Contains("disabled", asi.Input("Port"));
        Page ip = asi.Choose("InputType", "IP");
        Assert.Equal(new[] { "127.0.0.1" }, ip.Options("InterfaceText"));
        Assert.DoesNotContain("disabled", ip.Input("Port"));
    }

    [Fact]
    public void Outputs_SelectAddCloneApplyAndDelete()
    {
        Page page = site.Get(Path);
        int count = page.Options("OutputsList").Length;
        // A new output is appended at index count and selected, as the '*' shows.
        page = page.Post("OutputDestIP=239.3.3.3", "OutputPortText=3000", "ButtonOutputAdd=Add");
        Assert.Equal("*#" + (count + 1) + ". IP - 239.3.3.3:3000", page.Options("OutputsList")[count]);
        // Clone copies the selected output with the port raised by 100 (3000 becomes 3100) and
        // selects the copy.
        page = page.Post("ButtonOutputClone=Clone");
        Assert.Equal("*#" + (count + 2) + ". IP - 239.3.3.3:3100", page.Options("OutputsList")[count + 1]);
        page = page.Post("OutputDestIP=239.4.4.4", "ApplyOutput=Apply");
        Assert.Equal("*#" + (count + 2) + ". IP - 239.4.4.4:3100", page.Options("OutputsList")[count + 1]);
        page = page.Choose("OutputsList", count.ToString());
        Assert.Contains("value=\"239.3.3.3\"", page.Input("OutputDestIP"));
        Assert.Contains("*IP", page.Options("OutType"));
        // The first Delete removes the original at index count. The clone then moves down to index
        // count, so it is chosen and deleted too.
        page = page.Post("ButtonOutputDelete=Delete").Choose("OutputsList", count.ToString()).Post("ButtonOutputDelete=Delete");
        Assert.Equal(count, page.Options("OutputsList").Length);
    }

    [Fact]
    public void Outputs_TypeAndInterfaceChange()
    {
        Page asi = site.Get(Path).Choose("OutType", "DVB-ASI");
        Assert.Equal(new[] { "ASI slot #2", "ASI slot #3" }, asi.Options("OutInterfaceText"));
        // For DVB-ASI the port box is disabled and the destination box carries no value at all.
        Assert.Contains("disabled", asi.Input("OutputPortText"));
        Assert.DoesNotContain("value=", asi.Input("OutputDestIP"));
        Page ip = asi.Choose("OutType", "IP");
        Assert.DoesNotContain("disabled", ip.Input("OutputDestIP"));
        // Choosing an IP interface fills the destination box with that interface's address.
        Assert.Contains("value=\"127.0.0.2\"", ip.Choose("OutInterfaceText", "127.0.0.2").Input("OutputDestIP"));
        // Posted from the DVB-ASI page, so the output is added on ASI slot 3.
        Page dvb = asi.Post("OutInterfaceText=ASI slot #3", "ButtonOutputAdd=Add");
        string[] list = dvb.Options("OutputsList");
        Assert.EndsWith("DVB-ASI - Slot 3", list[list.Length - 1]);
        string[] cloned = dvb.Post("ButtonOutputClone=Clone").Options("OutputsList");
        Assert.Equal(list.Length + 1, cloned.Length);
        Assert.EndsWith("DVB-ASI - Slot 3", cloned[list.Length]);
        // Posting from dvb, where the added output is still selected, deletes it. The clone then
        // moves to index list.Length - 1, so it is chosen and deleted.
        dvb.Post("ButtonOutputDelete=Delete").Choose("OutputsList", (list.Length - 1).ToString()).Post("ButtonOutputDelete=Delete");
    }

    [Fact]
    public void PidTree_ShowsInputsProgramsAndPids()
    {
        Page page = site.Get(Path);
        // The PID tree is rendered into the page's HTML rather than a labelled span, so the raw
        // markup is searched.
        Assert.Contains("PID Tree:", page.Html);
        Assert.Contains("Input #1 (IP)", page.Html);
        Assert.Contains("Program 1 (PMT PID 256)", page.Html);
        Assert.Contains("PID 257 (type 2)", page.Html);
    }
}
