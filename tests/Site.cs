/*
 * Starts the site with its own start script on two free ports before the first test and shuts it
 * down after the last one. Devices.xml is put back afterwards and uploaded SI files are removed.
 * Site holds the shared HttpClient and base URL. Page turns each response into form fields and
 * posts them back as a browser would, with the pressed control, a chosen list value or a file.
 * Tests chain Page objects, and each post copies the current fields, so an earlier page can be
 * posted again unchanged.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The site as a user starts it: the start script on free ports, stopped again after the tests.
/// Devices.xml and the uploaded SI files are put back as they were.
/// </summary>
public sealed class Site : IDisposable
{
    public static readonly string Root = FindRoot();
    public readonly string Base, RunDir;
    /// <summary>
    /// Redirects are followed, and the long timeout allows for slow first requests.
    /// </summary>
    public readonly HttpClient Http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true }) { Timeout = TimeSpan.FromSeconds(120) };
    readonly Process start;
    readonly string devices = Path.Combine(Root, "src/App_Data/App_LocalResources/Devices.xml");
    readonly byte[] devicesBefore;
    readonly string[] siBefore;

    public Site()
    {
        // The snapshot is taken before the script starts, so Dispose can put the file back byte
        // for byte.
        devicesBefore = File.ReadAllBytes(devices);
        siBefore = SiFiles();
        RunDir = Directory.CreateTempSubdirectory("mux-site-").FullName;
        // Each port comes from the OS and is released again before the script binds it.
        int web = FreePort(), fastcgi = FreePort();
        Base = "http://127.0.0.1:" + web;
        var info = new ProcessStartInfo("bash", "\"" + Path.Combine(Root, "start") + "\"") { RedirectStandardOutput = true, RedirectStandardError = true };
        info.Environment["WEB_PORT"] = web.ToString();
        info.Environment["FASTCGI_PORT"] = fastcgi.ToString();
        info.Environment["RUN_DIR"] = RunDir;
        start = Process.Start(info);
        // The output is read asynchronously so full stdout and stderr pipes can't block the
        // script.
        start.BeginOutputReadLine();
        start.BeginErrorReadLine();
        // Polls the about page every 500 ms for up to 120 seconds. Connection failures surface as
        // AggregateException from Result and are retried, and the loop gives up early if the
        // script exits.
        for (var until = DateTime.UtcNow.AddSeconds(120); ; Thread.Sleep(500))
        {
            try
            {
                if (Http.GetAsync(Base + "/OctopusMuxer/about.aspx").Result.StatusCode == HttpStatusCode.OK) break;
            }
            catch (AggregateException) { }
            if (DateTime.UtcNow > until || start.HasExited) throw new Exception("the site did not start");
        }
    }

    public Page Get(string path) => Page.Load(this, Base + path, null);

    public void Dispose()
    {
        // Sends SIGTERM so the script can stop its servers, and kills the whole process tree if it
        // is still running after 10 seconds.
        Process.Start("kill", "-TERM " + start.Id).WaitForExit();
        if (!start.WaitForExit(10000)) start.Kill(true);
        File.WriteAllBytes(devices, devicesBefore);
        // Only files absent from the starting snapshot are deleted, so SI files that were there
        // before stay.
        foreach (string f in SiFiles().Except(siBefore)) File.Delete(f);
        Directory.Delete(RunDir, true);
    }

    static string[] SiFiles()
    {
        string dir = Path.Combine(Root, "src/si_config");
        return Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0];
    }

    static int FreePort()
    {
        // Binding port 0 on loopback lets the OS pick a free port, which is read from the endpoint
        // before the listener is stopped.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    static string FindRoot()
    {
        // Walks up from the test binaries' directory until it finds the directory that holds the
        // start script.
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "start"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }
}

[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<Site> { }

/// <summary>
/// A page as a browser holds it: its form fields, posted back with the pressed control.
/// </summary>
public class Page
{
    public readonly string Url, Html;
    readonly Site site;
    /// <summary>
    /// Field name to posted value, in the form a browser would submit.
    /// </summary>
    public readonly Dictionary<string, string> Fields = new Dictionary<string, string>();

    Page(Site site, string url, string html)
    {
        this.site = site;
        Url = url;
        Html = html;
        foreach (Match m in Regex.Matches(html, "<input[^>]*>"))
        {
            string tag = m.Value, name = Attr(tag, "name"), type = Attr(tag, "type") ?? "text";
            // Submit buttons are added only when pressed, file inputs only by Upload, and disabled
            // fields are never posted, as in a browser.
            if (name == null || type == "submit" || type == "file" || tag.Contains("disabled=")) continue;
            // A checkbox is posted as "on" only when checked; an unchecked one is left out
            // entirely.
            if (type == "checkbox") { if (tag.Contains("checked=")) Fields[name] = "on"; continue; }
            Fields[name] = Attr(tag, "value") ?? "";
        }
        foreach (Match m in Regex.Matches(html, "<select[^>]*name=\"([^\"]*)\".*?</select>", RegexOptions.Singleline))
        {
            // The value is taken only from an option tag that starts with selected="selected"
            // value=; without one the list posts nothing.
            Match selected = Regex.Match(m.Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
            if (selected.Success) Fields[m.Groups[1].Value] = WebUtility.HtmlDecode(selected.Groups[1].Value);
        }
    }

    public static Page Load(Site site, string url, HttpContent body)
    {
        // No body means GET, otherwise POST.
        HttpResponseMessage r = body == null ? site.Http.GetAsync(url).Result : site.Http.PostAsync(url, body).Result;
        string html = r.Content.ReadAsStringAsync().Result;
        // On a failure status the response HTML becomes the assert message.
        Assert.True(r.IsSuccessStatusCode, html);
        // The URL after redirects is kept, with its query string, so later posts return to that
        // address.
        return new Page(site, r.RequestMessage.RequestUri.ToString(), html);
    }

    /// <summary>Posts the form with these fields changed ("name=value"; a value of null drops it).</summary>
    public Page Post(params string[] changes)
    {
        // A copy, so this Page's fields stay as they were and it can be posted again.
        var fields = new Dictionary<string, string>(Fields);
        foreach (string c in changes)
        {
            int eq = c.IndexOf('=');
            // Splits at the first '=', so values may contain '='. "pass_1002=null" removes the
            // field, while "name=" posts an empty value.
            if (c.EndsWith("=null")) fields.Remove(c.Substring(0, eq)); else fields[c.Substring(0, eq)] = c.Substring(eq + 1);
        }
        return Load(site, Url, new FormUrlEncodedContent(fields));
    }

    /// <summary>Posts the form as multipart, with a file in the named file input.</summary>
    public Page Upload(string input, string fileName, string content, string button)
    {
        var body = new MultipartFormDataContent();
        foreach (var f in Fields) body.Add(new StringContent(f.Value), f.Key);
        body.Add(new StringContent(""), button);
        var file = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(content));
        file.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(fileName.Length > 0 ? "text/xml" : "application/octet-stream");
        // MultipartFormDataContent refuses an empty file name, so a quoted empty string is passed
        // to post a file part with no name, as when no file is chosen.
        body.Add(file, input, fileName.Length > 0 ? fileName : "\"\"");
        return Load(site, Url, body);
    }

    /// <summary>Choosing in an AutoPostBack list: the new value, posted with __EVENTTARGET.</summary>
    public Page Choose(string list, string value) => Post(list + "=" + value, "__EVENTTARGET=" + list);

    /// <summary>The text of a span (label) by id.</summary>
    public string Text(string id)
    {
        // Matches lazily up to the first closing span and returns null when the id is absent.
        Match m = Regex.Match(Html, "<span id=\"" + id + "\"[^>]*>(.*?)</span>", RegexOptions.Singleline);
        return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
    }

    /// <summary>The options of a list, the selected one marked with a leading '*'.</summary>
    public string[] Options(string name)
    {
        // A missing list gives an empty match and so an empty array.
        Match m = Regex.Match(Html, "<select[^>]*name=\"" + name + "\".*?</select>", RegexOptions.Singleline);
        return Regex.Matches(m.Value, "<option([^>]*)>([^<]*)<").Select(o =>
            (o.Groups[1].Value.Contains("selected") ? "*" : "") + WebUtility.HtmlDecode(o.Groups[2].Value)).ToArray();
    }

    /// <summary>The input tag of a field, to read its value or whether it is disabled.</summary>
    public string Input(string name) => Regex.Match(Html, "<input[^>]*name=\"" + Regex.Escape(name) + "\"[^>]*>").Value;

    static string Attr(string tag, string name)
    {
        // The leading space keeps a search for "name" from matching inside a longer attribute name
        // ending in it.
        Match m = Regex.Match(tag, " " + name + "=\"([^\"]*)\"");
        return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
    }
}
