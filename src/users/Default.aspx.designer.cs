// Controls of Default.aspx that the code-behind uses.
public partial class users_Default
{
    protected global::System.Web.UI.WebControls.TextBox txtAlarmNo;
}
