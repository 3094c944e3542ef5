/*
 * xUnit tests that drive the site's pages through one shared Host and check the rendered HTML, the
 * redirects and the rows written. The static fields are set once for the class; the constructor
 * reloads the database before every test, because xUnit builds a new instance for each test.
 * Fields reads the values a browser would send from a page, Post sends them back with changes, and
 * Label reads one element's text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using Xunit;

// The site's pages run in process against the database that setup.sh loads; each test starts
// from db/alarm.sql loaded anew.
public class PageTests
{
    /// <summary>
    /// Static initializers run in textual order, so root is set before StartHost uses it.
    /// </summary>
    private static readonly String root = FindRoot();
    private static readonly Host host = StartHost();
    /// <summary>
    /// In the format the SQL compares against: a save files its notice with tomorrow as the
    /// reminder date.
    /// </summary>
    private static readonly String tomorrow = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");

    public PageTests()
    {
        // ON_ERROR_STOP makes psql exit with a nonzero code at the first SQL error, so the
        // assertion below catches a failed reload.
        ProcessStartInfo psql = new ProcessStartInfo("psql", "-q -h 127.0.0.1 -U alarm -d alarm -v ON_ERROR_STOP=1 -f db/alarm.sql");
        // Set so that the relative path db/alarm.sql resolves from the project root.
        psql.WorkingDirectory = root;
        psql.UseShellExecute = false;
        psql.EnvironmentVariables["PGPASSWORD"] = "alarm";
        Process p = Process.Start(psql);
        p.WaitForExit();
        Assert.Equal(0, p.ExitCode);
    }

    [Fact]
    public void ReceiptShowsThePaymentOnceThenGoesToUserMain()
    {
        // An amount of "25.5" must show as "$25.50" in the receipt.
        String html = Receipt("1001", "25.5");
        Assert.Contains("SMITH, JANE<br>120 N MAIN ST E<br>SPRINGFIELD, IL 62701", html);
        Assert.Equal("2", Label(html, "lblFAs"));
        Assert.Equal("$80.00", Label(html, "lblOwed"));
        Assert.Equal("TX-123", Label(html, "lblReferenceNumber"));
        Assert.Equal(DateTime.Today.ToString("M/d/yyyy"), Label(html, "lblDatePaid"));
        Assert.Equal("INV-7, INV-9", Label(html, "lblInvoicesPaid"));
        Assert.Equal("$25.50", Label(html, "lblTotalPaid"));
        // A second request with the same session, made without re-setting the payment values, must
        // redirect to UserMain instead of showing the receipt again.
        Assert.EndsWith("users/UserMain.aspx", host.Request("users/CitizenMain.aspx", null)[1]);
    }

    [Fact]
    public void ReceiptWithNoChargedActionsOwesNothing()
    {
        // Account 1002 has no charged actions, so the amount owed formats as zero.
        Assert.Equal("$0.00", Label(Receipt("1002", "10"), "lblOwed"));
    }

    [Fact]
    public void ShowsTheRegistration()
    {
        host.SignIn("1001");
        String html = host.Request("users/UpdateUser.aspx", null)[0];
        Dictionary<String, String> f = Fields(html);
        Assert.Equal("SMITH", f["txtLastName"]);
        Assert.Equal("JANE", f["txtFirstName"]);
        Assert.Equal("MAIN", f["txtStreet"]);
        Assert.Equal("ST", f["txtStrSuffix"]);
        Assert.Equal("JOHN", f["txtRPFirstName"]);
        Assert.Equal("OAK", f["txtRPStreet"]);
        Assert.Equal("DOE", f["txtC1LastName"]);
        Assert.Equal("", f["txtC2LastName"]);
        Assert.Equal("ACME ALARM - (9001)", f["cbMonitoredBy"]);
        Assert.Equal("9001", f["txtMonitoredBy"]);
        Assert.Equal("-1", f["txtServicedBy"]);
        Assert.Equal("GATE 42", f["txtCustom1"]);
        Assert.Equal("D1234567", f["txtCustom2"]);
        Assert.Equal("Gate Code", Label(html, "lblCustom1"));
        Assert.Contains("id=\"tdEmail1\" style=\"color: #FF0000\"", html);
    }

    [Fact]
    public void UpdateUserRedirectsWithoutSessionAndHidesWhatTheAccountLacks()
    {
        host.SignIn("");
        // An empty AlarmNo sends the user to sign-in; an empty connection string sends them to the
        // site entry, which fills the session again.
        Assert.EndsWith("users/Default.aspx", host.Request("users/UpdateUser.aspx", null)[1]);
        host.Set("connectionString", "");
        Assert.Equal("/Default.aspx", host.Request("users/UpdateUser.aspx", null)[1]);

        host.SignIn("1002");
        Dictionary<String, String> f = Fields(host.Request("users/UpdateUser.aspx", null)[0]);
        Assert.Equal("CORNER BAKERY", f["txtLastName"]);
        // Fields only collects inputs that were rendered, so a missing key means the page did not
        // output that box for account 1002.
        Assert.False(f.ContainsKey("txtFirstName"));
        Assert.False(f.ContainsKey("txtStrSuffix"));
        Assert.Equal("", f["txtC1LastName"]);
    }

    [Fact]
    public void PickingACompanyPutsItsNumberInTheHiddenBox()
    {
        host.SignIn("1001");
        // Passing cbMonitoredBy as the event target imitates the dropdown's postback. The number
        // in parentheses of the chosen text must land in txtMonitoredBy, while txtSoldBy keeps its
        // value.
        Dictionary<String, String> f = Fields(Post(host.Request("users/UpdateUser.aspx", null)[0], "cbMonitoredBy",
            "cbMonitoredBy", "NORTH - (24H) MONITORING - (9003)")[0]);
        Assert.Equal("9003", f["txtMonitoredBy"]);
        Assert.Equal("9002", f["txtSoldBy"]);
    }

    [Fact]
    public void CopySiteAddressFillsTheResponsiblePartyAddress()
    {
        host.SignIn("1001");
        // Sends no event target, because a submit button posts as a name and value pair.
        Dictionary<String, String> f = Fields(Post(host.Request("users/UpdateUser.aspx", null)[0], null, "btnCopySite", "Copy site address")[0]);
        Assert.Equal("120", f["txtRPStrNum"]);
        Assert.Equal("MAIN", f["txtRPStreet"]);
        Assert.Equal("APT 2", f["txtRPSuite"]);
        Assert.Equal("SPRINGFIELD", f["txtRPCity"]);
        Assert.Equal("62701", f["txtRPZip"]);
        Assert.Equal("SMITH", f["txtRPLastName"]);
    }

    [Fact]
    public void SaveWritesTheRegistrationActionNoticeAndAuditTrail()
    {
        host.SignIn("1001");
        String[] r = Post(host.Request("users/UpdateUser.aspx", null)[0], null, "btnSubmit", "Submit",
            "txtLastName", "Smythe", "txtCustom1", "GATE 7", "txtCustom2", "D999", "txtRPPhone2", "555-0199", "txtC1Email", "rd@example.com");
        Assert.EndsWith("users/UserRegFormPreview.aspx", r[1]);
        Assert.Equal("SMYTHE|N MAIN ST E|GATE 7|Web-Updated|9001", host.Sql(
            "SELECT LastName + '|' + FullStreet + '|' + Custom1 + '|' + CurrentStatus + '|' + MonitoredBy FROM ALARM_LICENSES WHERE AlarmNo = '1001'"));
        Assert.Equal("D999|Driver License|555-0199", host.Sql(
            "SELECT ID1 + '|' + ID1Caption + '|' + Phone2 FROM ALARM_RELATED_NAMES WHERE PersonType = 'Responsible Party' AND AlarmNo = '1001'"));
        Assert.Equal("rd@example.com", host.Sql("SELECT email FROM ALARM_RELATED_NAMES WHERE LastName = 'DOE'"));
        Assert.Contains("Previous Status: Active. New Status: Web-Updated", host.Sql(
            "SELECT Comments FROM ALARM_ACTIONS WHERE ActionType = 'Web-Updated' AND AlarmNo = '1001'"));
        // Lines within a notice are separated by \r\n.
        Assert.Contains("Account: 1001\r\nName: Smythe", host.Sql(
            "SELECT Notes FROM ALARM_NOTES WHERE LetterType = 'Online Updates' AND ReminderDate = '" + tomorrow + "'"));
        Assert.Equal("SMITH", host.Sql("SELECT OldValue FROM ALARM_AUDIT WHERE NewValue = 'SMYTHE' AND ChangedBy = 'User: 1001'"));
        Assert.Equal("SMYTHE", Fields(host.Request("users/UpdateUser.aspx", null)[0])["txtLastName"]);
    }

    [Fact]
    public void SaveDropsAClearedContactAndAddsANewOne()
    {
        host.SignIn("1001");
        Post(host.Request("users/UpdateUser.aspx", null)[0], null, "btnSubmit", "Submit",
            "txtC1LastName", "", "txtC2LastName", "Brown", "txtC2FirstName", "Lee", "txtC2Phone1", "555-0130");
        // After the save, the account has only one contact: the cleared first contact is gone and
        // the new one is stored in upper case.
        Assert.Equal("BROWN LEE 555-0130", host.Sql(
            "SELECT string_agg(LastName + ' ' + FirstName + ' ' + Phone1, ',') FROM ALARM_RELATED_NAMES WHERE PersonType = 'Contact' AND AlarmNo = '1001'"));
    }

    [Fact]
    public void ASecondSaveTheSameDayAppendsToTheNotice()
    {
        host.SignIn("1001");
        Post(host.Request("users/UpdateUser.aspx", null)[0], null, "btnSubmit", "Submit");
        host.SignIn("1002");
        Post(host.Request("users/UpdateUser.aspx", null)[0], null, "btnSubmit", "Submit");
        // Two saves on the same day by different accounts leave one notice, holding both accounts
        // in save order.
        Assert.Equal("1", host.Sql("SELECT COUNT(*) FROM ALARM_NOTES WHERE LetterType = 'Online Updates'"));
        String notes = host.Sql("SELECT Notes FROM ALARM_NOTES WHERE LetterType = 'Online Updates'");
        Assert.Matches("Account: 1001[\\s\\S]*Account: 1002", notes);
    }

    // What the payment service leaves in the session, then the receipt.
    private static String Receipt(String alarmNo, String amountPaid)
    {
        host.SignIn(alarmNo);
        host.Set("InvoicesPaid", "INV-7, INV-9");
        host.Set("AmountPaid", amountPaid);
        host.Set("TransactionID", "TX-123");
        return host.Request("users/CitizenMain.aspx", null)[0];
    }

    private static String Label(String html, String id)
    {
        // Takes the text between the element with this id and the next '<', HTML-decoded. It
        // returns "" when there is no match, because a failed match's group value is "".
        return HttpUtility.HtmlDecode(Regex.Match(html, "id=\"" + id + "\"[^>]*>([^<]*)<").Groups[1].Value);
    }

    // The values a browser would post back from the page's form.
    private static Dictionary<String, String> Fields(String html)
    {
        Dictionary<String, String> f = new Dictionary<String, String>();
        // Submit inputs are skipped because a browser posts only the button that was clicked,
        // which Post adds. An input with no value attribute posts "".
        foreach (Match m in Regex.Matches(html, "<input [^>]*>"))
        {
            if (Attr(m.Value, "type") != "submit") f[Attr(m.Value, "name")] = Attr(m.Value, "value") ?? "";
        }
        foreach (Match m in Regex.Matches(html, "<select name=\"(\\w+)\"[\\s\\S]*?</select>"))
        {
            // The pattern expects selected before value in the option tag; a select with no
            // selected option gives "".
            f[m.Groups[1].Value] = HttpUtility.HtmlDecode(Regex.Match(m.Value, "selected=\"selected\" value=\"([^\"]*)\"").Groups[1].Value);
        }
        // The optional newline after the opening tag is dropped, because it is not part of the
        // textarea's value.
        foreach (Match m in Regex.Matches(html, "<textarea [^>]*name=\"(\\w+)\"[^>]*>\\r?\\n?([^<]*)</textarea>"))
        {
            f[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
        }
        return f;
    }

    private static String Attr(String tag, String name)
    {
        // The leading space keeps a name from matching the tail of a longer attribute name.
        Match m = Regex.Match(tag, " " + name + "=\"([^\"]*)\"");
        return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : null;
    }

    // Posts the page's form back with the named changes (pairs of name and value).
    private static String[] Post(String html, String eventTarget, params String[] changes)
    {
        Dictionary<String, String> f = Fields(html);
        // "" for button posts; a control's name when imitating that control's postback.
        f["__EVENTTARGET"] = eventTarget ?? "";
        // changes holds name and value pairs, for example "txtLastName", "Smythe"; an odd count
        // throws IndexOutOfRangeException.
        for (int i = 0; i < changes.Length; i += 2) f[changes[i]] = changes[i + 1];
        String action = Regex.Match(html, "action=\"([^\"]*)\"").Groups[1].Value;
        // Values are URL-encoded but keys are not, which is enough for the control names these
        // tests use.
        return host.Request("users/" + action, String.Join("&", f.Select(p => p.Key + "=" + HttpUtility.UrlEncode(p.Value))));
    }

    private static String FindRoot()
    {
        // Walks up from the test binaries until a directory holds db/alarm.sql. TrimEnd stops
        // GetDirectoryName from returning the same directory when it ends in '/'. If no directory
        // holds the file, the path eventually runs out and Path.Combine throws.
        String dir = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "db", "alarm.sql"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
        return dir;
    }

    private static Host StartHost()
    {
        String src = Path.Combine(root, "src");
        // Copies the test assembly into the site's bin folder so the site's application domain can
        // load the Host type.
        File.Copy(typeof(Host).Assembly.Location, Path.Combine(src, "bin", Path.GetFileName(typeof(Host).Assembly.Location)), true);
        // Creates an application domain rooted at src under virtual path "/", and returns a proxy
        // to the Host created inside it.
        return (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", src);
    }
}
