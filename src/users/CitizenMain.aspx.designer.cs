// Controls of CitizenMain.aspx that the code-behind uses.
public partial class users_CitizenMain
{
    protected global::System.Web.UI.WebControls.Label lblAccount, lblNameAddress, lblFAs, lblOwed, lblReferenceNumber,
        lblDatePaid, lblInvoicesPaid, lblTotalPaid;
}
