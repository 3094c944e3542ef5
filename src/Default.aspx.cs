using System;
using System.Configuration;

// Site entry: puts the database and the jurisdiction's name into the session, then goes to sign-in.
public partial class _Default : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Session["connectionString"] = ConfigurationManager.ConnectionStrings["AlarmDB"].ConnectionString;
        Session["JurisdictionName"] = ConfigurationManager.AppSettings["JurisdictionName"];
        Response.Redirect("users/Default.aspx");
    }
}
