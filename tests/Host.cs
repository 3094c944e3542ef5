/*
 * Gives tests a way into the site's own application domain: ApplicationHost creates Host there,
 * and tests call it through a cross-domain proxy, which is why it derives from MarshalByRefObject.
 * SignIn builds the session collection; Request wraps each call in a fresh HttpContext bound to
 * that same collection, so values one page stores are visible to the next. Sql reads through
 * myDataAccess using the session's connection string. SignIn must run before Set, Sql or Request,
 * because items is null until it does.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Compilation;
using System.Web.Configuration;
using System.Web.Hosting;
using System.Web.SessionState;
using System.Web.UI;

// Runs the site's pages in the site's own application domain, with one session kept across requests.
public class Host : MarshalByRefObject
{
    private SessionStateItemCollection items;

    /// <summary>
    /// A null lease never expires, so the proxy held by the tests stays usable for as long as they
    /// run.
    /// </summary>
    public override object InitializeLifetimeService() { return null; }

    // What the site entry and the sign-in put into the session.
    public void SignIn(String alarmNo)
    {
        // A new collection each time, so values left by earlier requests, such as payment details,
        // are dropped.
        items = new SessionStateItemCollection();
        items["connectionString"] = ConfigurationManager.ConnectionStrings["AlarmDB"].ConnectionString;
        items["JurisdictionName"] = ConfigurationManager.AppSettings["JurisdictionName"];
        items["AlarmNo"] = alarmNo;
    }

    public void Set(String key, String value) { items[key] = value; }

    public String Sql(String sql) { return new myDataAccess(items["connectionString"].ToString()).getOneField(sql, false); }

    // The page's HTML and where it redirected to; post is a form body, or null for a GET.
    public String[] Request(String page, String post)
    {
        StringWriter writer = new StringWriter();
        HttpContext context = new HttpContext(new WorkerRequest(page, writer, post));
        // The session state container gets id "test", a 20-minute timeout, is marked new and
        // writable, and wraps items, so the page's Session reads and writes the collection this
        // Host keeps.
        SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("test", items,
            new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
        // Set so that code reading HttpContext.Current sees this request.
        HttpContext.Current = context;
        GlobalizationSection globalization = (GlobalizationSection)WebConfigurationManager.GetSection("system.web/globalization");
        // Applies the culture from web.config to this thread, so date parsing and currency
        // formatting match the running site.
        Thread.CurrentThread.CurrentCulture = new CultureInfo(globalization.Culture);
        typeof(HttpContext).GetMethod("BeginTimeoutPossible", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(context, null);
        // Response.Redirect ends a request by aborting the thread. ResetAbort cancels that abort
        // so this method can still return the output and the RedirectLocation.
        try
        {
            ((IHttpHandler)BuildManager.CreateInstanceFromVirtualPath("~/" + page, typeof(Page))).ProcessRequest(context);
            // Pushes the buffered page output into writer before it is read.
            context.Response.Flush();
        }
        catch (ThreadAbortException)
        {
            Thread.ResetAbort();
        }
        // Element 0 is the HTML; element 1 is the redirect target, or null if the page did not
        // redirect.
        return new String[] { writer.ToString(), context.Response.RedirectLocation };
    }

    private class WorkerRequest : SimpleWorkerRequest
    {
        private readonly String path;
        private readonly byte[] body;

        public WorkerRequest(String page, TextWriter writer, String post) : base(page, "", writer)
        {
            // "users/UserMain.aspx" becomes "/users/UserMain.aspx".
            path = "/" + page;
            // A null body marks a GET, which GetHttpVerbName relies on.
            body = post == null ? null : Encoding.UTF8.GetBytes(post);
        }

        public override String GetUriPath() { return path; }
        public override String GetFilePath() { return path; }
        public override String GetPathInfo() { return ""; }
        public override String GetHttpVerbName() { return body == null ? "GET" : "POST"; }
        public override byte[] GetPreloadedEntityBody() { return body; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }

        public override String GetKnownRequestHeader(int index)
        {
            // These headers make ASP.NET parse the body into Request.Form.
            if (body != null && index == HeaderContentType) return "application/x-www-form-urlencoded";
            if (body != null && index == HeaderContentLength) return body.Length.ToString();
            return base.GetKnownRequestHeader(index);
        }
    }
}
