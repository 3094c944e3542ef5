// Controls of UpdateUser.aspx that the code-behind uses.
public partial class users_UpdateUser
{
    protected global::System.Web.UI.WebControls.Label lblAlarmNo, lblCustom1, lblCustom2, lblRPPersonID, lblC1PersonID, lblC2PersonID;
    protected global::System.Web.UI.WebControls.TextBox txtLocationType, txtLastName, txtFirstName, txtStrNum, txtStrPrefix,
        txtStreet, txtStrSuffix, txtStrPostDir, txtSuite, txtCity, txtState, txtZip, txtEmail, txtPhone1, txtPhone2, txtComments,
        txtCustom1, txtCustom2, txtMonitoredBy, txtSoldBy, txtServicedBy, txtInstalledBy;
    protected global::System.Web.UI.WebControls.TextBox txtRPLastName, txtRPFirstName, txtRPStrNum, txtRPStrPrefix, txtRPStreet,
        txtRPStrSuffix, txtRPStrPostDir, txtRPSuite, txtRPCity, txtRPState, txtRPZip, txtRPEmail, txtRPPhone1, txtRPPhone2,
        txtRPPhone3, txtRPPhone4;
    protected global::System.Web.UI.WebControls.TextBox txtC1LastName, txtC1FirstName, txtC1StrNum, txtC1Street, txtC1Suite,
        txtC1City, txtC1State, txtC1Zip, txtC1Email, txtC1Phone1, txtC1Phone2, txtC1Phone3, txtC1Phone4;
    protected global::System.Web.UI.WebControls.TextBox txtC2LastName, txtC2FirstName, txtC2StrNum, txtC2Street, txtC2Suite,
        txtC2City, txtC2State, txtC2Zip, txtC2Email, txtC2Phone1, txtC2Phone2, txtC2Phone3, txtC2Phone4;
    protected global::System.Web.UI.WebControls.DropDownList cbMonitoredBy, cbSoldBy, cbServicedBy, cbInstalledBy;
    protected global::System.Web.UI.WebControls.RequiredFieldValidator txtCustomFieldValidator1, txtCustomFieldValidator2,
        EmailV1, RPeMailV1;
    protected global::System.Web.UI.HtmlControls.HtmlTableCell tdEmail1, tdEmail2;
}
