/*
 * Tests the PID configuration page for one input, chosen by the n, ip and port query values. It
 * lists programs and PIDs, reports errors in LabelError, applies edits that are read back on the
 * next load, and adds and deletes explicit PIDs. Field names end in the PID they belong to, so
 * each post names the program or stream it changes.
 */
using Xunit;

[Collection("site")]
public class PidConfigTests
{
    readonly Site site;
    public PidConfigTests(Site site) { this.site = site; }

    // The second input of the stand-in, counted from 0 as the page's n is.
    Page Open() => site.Get("/OctopusMuxer/FormPidConfig.aspx?n=1&ip=127.0.0.1&port=16161");

    /// <summary>
    /// Counts table rows whose Explicit PID cell is followed by a number, for comparing before and
    /// after an add or a delete.
    /// </summary>
    static int ExplicitRows(Page page) => System.Text.RegularExpressions.Regex.Matches(page.Html, "<td>Explicit PID</td><td>\\d").Count;

    [Fact]
    public void Show_ListsProgramsAndPidsOrTellsWhatIsWrong()
    {
        Page page = Open();
        Assert.Contains("Input #2", page.Text("IdHeader"));
        Assert.Equal("Signal Status: Missing", page.Text("LabelError"));
        Assert.Contains("Program #10 (PID: 1000)", page.Html);
        Assert.Contains("MPEG1 Video", page.Html);
        Assert.Contains("MPEG1 Audio", page.Html);
        Assert.Contains("Dolby AC3", page.Html);
        // Input returns an empty string when no tag matches, so PID 1002 has a language box and
        // PID 1001 has none.
        Assert.NotEmpty(page.Input("lang_1002"));
        Assert.Empty(page.Input("lang_1001"));
        Assert.NotEmpty(page.Input("prognum_1000"));
        Assert.NotEmpty(page.Input("extpid_1000"));
        // Without ip and port the request is refused before any device is contacted.
        Assert.Equal("Invalid request parameters", site.Get("/OctopusMuxer/FormPidConfig.aspx?n=1").Text("LabelError"));
        // n=40 names an input the device does not answer for, giving the communication error.
        Assert.Equal("Error: No communication to the multiplexer engine",
            site.Get("/OctopusMuxer/FormPidConfig.aspx?n=40&ip=127.0.0.1&port=16161").Text("LabelError"));
    }

    [Fact]
    public void Apply_ChangesAreReadBackFromTheDevice()
    {
        Page applied = Open().Post("new_pid_1001=1101", "pass_1002=on", "lang_1002=eng", "prog_name_1000=News", "Button1=Apply");
        Assert.Equal("Operation Successful", applied.Text("LabelError"));
        Page page = Open();
        Assert.Contains("value=\"1101\"", page.Input("new_pid_1001"));
        Assert.Contains("checked", page.Input("pass_1002"));
        Assert.DoesNotContain("checked", page.Input("pass_1001"));
        Assert.Contains("value=\"eng\"", page.Input("lang_1002"));
        Assert.Contains("value=\"News\"", page.Input("prog_name_1000"));
        // Empty values and a dropped pass checkbox ("=null" removes the field, as an unchecked box
        // is absent) undo the applied edits.
        page.Post("new_pid_1001=", "pass_1002=null", "lang_1002=", "prog_name_1000=", "Button1=Apply");
    }

    [Fact]
    public void ExplicitPid_AddRefusalsAndDelete()
    {
        Page page = Open();
        int rows = ExplicitRows(page);
        Assert.Equal("Error: empty field. External PID can't be added", page.Post("extpid_1000=", "strtype_1000=6", "addpid_1000=Add").Text("LabelError"));
        // 8191 is 0x1FFF itself, and the range excludes it.
        Assert.Equal("Error: PID shall be in the range 0 < PID < 0x1FFF", page.Post("extpid_1000=8191", "strtype_1000=6", "addpid_1000=Add").Text("LabelError"));
        Assert.Equal("Error: PID 1001 already exists in this PMT", page.Post("extpid_1000=1001", "strtype_1000=6", "addpid_1000=Add").Text("LabelError"));
        // 1000 is the program's PMT PID, shown as "Program #10 (PID: 1000)".
        Assert.Equal("Error: External PID can't be set to PMT PID", page.Post("extpid_1000=1000", "strtype_1000=6", "addpid_1000=Add").Text("LabelError"));
        page = page.Post("extpid_1000=1500", "strtype_1000=6", "addpid_1000=Add");
        Assert.Equal(rows + 1, ExplicitRows(page));
        Assert.Contains("<td>Explicit PID</td><td>1500</td><td>6</td>", page.Html);
        // The delete button name carries both the PMT PID and the explicit PID.
        page = page.Post("delpid_1000_1500=Delete");
        Assert.Equal(rows, ExplicitRows(page));
    }
}
