using System;

// Stand-in for the sign-in: the account number entered is the signed-in account.
public partial class users_Default : System.Web.UI.Page
{
    protected void btnSignIn_Click(object sender, EventArgs e)
    {
        Session["AlarmNo"] = txtAlarmNo.Text.Trim();
        Response.Redirect("UserMain.aspx");
    }
}
