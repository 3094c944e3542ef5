/*
 * On first load, shows a payment receipt for the alarm account held in session: it reads the
 * license holder's name and address, the count of non-ignored alarm responses and the balance
 * still owed, then fills labels from transaction values left in session. It then blanks
 * InvoicesPaid and AmountPaid, so a reload hits the redirect guard and the receipt appears only
 * once per payment.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class users_CitizenMain : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            if (Session["InvoicesPaid"] == null || Session["InvoicesPaid"].ToString().Equals(""))
            {
                Response.Redirect("UserMain.aspx");
            }

            Session["LicType"] = "AR";

            myDataAccess dataAccess = new myDataAccess(Session["connectionString"].ToString());
            // Single quotes are doubled because the account number is embedded inside quoted SQL
            // literals below.
            string alarmNo = Session["AlarmNo"].ToString().Replace("'", "''");

            string[] strLicNames = dataAccess.getXXFields("SELECT LastName, FirstName FROM ALARM_LICENSES WHERE AlarmNo = '" + alarmNo + "'", 2);
            string LicName = strLicNames[0];
            // The first name is appended only when present, e.g. "Smith" and "John" give "Smith,
            // John"; otherwise just "Smith".
            if(!strLicNames[1].Equals(""))
            {
                LicName = LicName + ", " + strLicNames[1];
            }

            string[] Address = dataAccess.getXXFields("SELECT StrNum + ' ' + FullStreet As tAddress, City, State, Zip FROM ALARM_LICENSES WHERE AlarmNo = '" + alarmNo + "'", 4);

            // Setup what is visible to the user
            lblAccount.Text = Session["AlarmNo"].ToString();
            lblNameAddress.Text = HttpUtility.HtmlEncode(LicName) + "<br>" + HttpUtility.HtmlEncode(Address[0]) + "<br>" + HttpUtility.HtmlEncode(Address[1]) + ", " + HttpUtility.HtmlEncode(Address[2]) + " " + HttpUtility.HtmlEncode(Address[3]);
            string cnt = dataAccess.getOneField("SELECT COUNT(*) As tCnt FROM ALARM_RESPONSES WHERE IgnoreAlarm = 0 AND AlarmNo = '" + alarmNo + "'",true);
            lblFAs.Text = cnt;

            // Each charged row owes Charge minus net payment and adjudication, e.g. Charge 100,
            // payment 60, refund 10, adjudication 20 gives 100 - (50 + 20) = 30.
            string balanceDue = dataAccess.getOneField("SELECT SUM(Charge - ((payment - refund) + adjudication)) As tOwed FROM ALARM_ACTIONS WHERE Charge > 0 AND AlarmNo = '" + alarmNo + "'",true);
            if (balanceDue.Equals(""))
            {
                balanceDue = "0";
            }
            lblOwed.Text = Convert.ToDouble(balanceDue).ToString("C");

            lblReferenceNumber.Text = Session["TransactionID"].ToString();
            lblDatePaid.Text = System.DateTime.Today.ToShortDateString();
            lblInvoicesPaid.Text = Session["InvoicesPaid"].ToString();

            string amtPaid = Session["AmountPaid"].ToString();
            // An empty amount is shown as-is for the same reason.
            if(amtPaid.Equals(""))
            {
                lblTotalPaid.Text = amtPaid;
            }
            else
            {
                lblTotalPaid.Text = Convert.ToDouble(amtPaid).ToString("C");
            }
            // Clear these values out
            Session["InvoicesPaid"] = "";
            Session["AmountPaid"] = "";
        }
    }

    protected void btnSubmit_Click(object sender, System.EventArgs e)
    {
        Response.Redirect("UserMain.aspx");
    }
}
