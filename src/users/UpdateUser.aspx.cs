/*
 * Shows and saves the account holder's own alarm registration. On first load it fills the form
 * from ALARM_LICENSES and ALARM_RELATED_NAMES for the session's AlarmNo, and on submit it writes
 * the edited values back. Page_Load runs on every request: it checks the session, reads optional
 * custom field settings and creates the data access object that the submit handler and the helpers
 * reuse. Company dropdowns hold entries shaped "Name - (code)": getACInList builds that text from
 * a stored code, and getCBValue parses the code back out into text boxes that the submit reads.
 * Submit takes a snapshot of the rows, updates the license, responsible party, custom fields and
 * two contact slots, logs an action, can post a summary note, and records an audit comparison
 * before redirecting.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;

public partial class users_UpdateUser : System.Web.UI.Page
{
    // Reg update form may request different fields as custom fields
    private String mCustom1Label = "";
    /// <summary>
    /// Setting key Custom1Field names the database column behind the first custom box; together
    /// with the label it decides whether the box is shown at all.
    /// </summary>
    private String mCustom1Field = "";
    /// <summary>
    /// Used for the text box MaxLength; it stays 50 when Custom1MaxLength is not a whole number.
    /// </summary>
    private int iCustom1MaxLength = 50;
    private Boolean bCustom1IsRequired = false;

    /// <summary>
    /// Second custom box, configured from the Custom2 keys in the same way as the first.
    /// </summary>
    private String mCustom2Label = "";
    private String mCustom2Field = "";
    private int iCustom2MaxLength = 50;
    private Boolean bCustom2IsRequired = false;

    /// <summary>
    /// Set in Page_Load only after both session values are found, and rebuilt on each request
    /// because page fields do not survive between postbacks.
    /// </summary>
    myDataAccess data;
    protected void Page_Load(object sender, EventArgs e)
    {
	// Both session checks send the visitor away before any database work. A missing connection
	// string goes to the Default.aspx one folder up, and a missing AlarmNo goes to this folder's
	// Default.aspx.
	if (Session["connectionString"] == null || Session["connectionString"].ToString().Equals(""))
        {
            Response.Redirect("../Default.aspx"); return;
        }
        if (Session["AlarmNo"] == null || Session["AlarmNo"].ToString().Equals(""))
        {
            Response.Redirect("Default.aspx"); return;
        }
        // Custom Fields from Config Web File
        try
        {
            // AppSettings returns null for a missing key, and ToString then throws; the outer
            // catch swallows it. One missing key therefore stops every later key in this block
            // from being read, and those fields keep their defaults. For example, without
            // Custom1IsRequired neither the Custom1 max length nor any Custom2 setting is loaded.
            mCustom1Label = ConfigurationManager.AppSettings["Custom1Label"].ToString();
            mCustom1Field = ConfigurationManager.AppSettings["Custom1Field"].ToString();
            // The box is required only when the setting reads "True" in any letter case; any other
            // text leaves it optional.
            bCustom1IsRequired = (ConfigurationManager.AppSettings["Custom1IsRequired"].ToString().Equals("True", StringComparison.InvariantCultureIgnoreCase));
            String mMaxLength1 = ConfigurationManager.AppSettings["Custom1MaxLength"].ToString();
            try
            {
                // A value such as "abc" throws FormatException here; the inner catch keeps the
                // current length, and loading goes on with Custom2.
                iCustom1MaxLength = System.Convert.ToInt32(mMaxLength1);
            }
            catch
            {
            }

            mCustom2Label = ConfigurationManager.AppSettings["Custom2Label"].ToString();
            mCustom2Field = ConfigurationManager.AppSettings["Custom2Field"].ToString();
            bCustom2IsRequired = (ConfigurationManager.AppSettings["Custom2IsRequired"].ToString().Equals("True", StringComparison.InvariantCultureIgnoreCase));

            String mMaxLength2 = ConfigurationManager.AppSettings["Custom2MaxLength"].ToString();
            try
            {
                iCustom2MaxLength = System.Convert.ToInt32(mMaxLength2);
            }
            catch
            {
            }
        }
        catch
        {
        }

        data = new myDataAccess(Session["connectionString"].ToString());
        // Setup and data loading happen only on the first request. On postbacks the controls keep
        // their posted values, including the tooltips that carry the custom column names.
        if (!IsPostBack)
        {
            // Tooltips are cleared first so a hidden custom field has an empty name.
            // saveCustomField then returns at once and no column is written.
            lblCustom1.ToolTip = "";
            lblCustom2.ToolTip = "";
            // A box is shown only when both its column name and its label are configured; if
            // either is empty, the box is hidden and its tooltip stays blank.
            if (!mCustom1Field.Equals("") && !mCustom1Label.Equals(""))
            {
                lblCustom1.Text = mCustom1Label;
                txtCustom1.Visible = true;
                lblCustom1.Visible = true;
                txtCustom1.MaxLength = iCustom1MaxLength;
                // The tooltip carries the configured column name across postbacks.
                // saveCustomField and the data load use it to pick both the table and the column:
                // names starting with CUSTOM map to ALARM_LICENSES and names starting with ID map
                // to the responsible party row.
                lblCustom1.ToolTip = mCustom1Field; //Hack
            }
            else
            {
                lblCustom1.Visible = false;
                txtCustom1.Visible = false;
            }
            if (!mCustom2Field.Equals("") && !mCustom2Label.Equals(""))
            {
                lblCustom2.Text = mCustom2Label;
                txtCustom2.Visible = true;
                lblCustom2.Visible = true;
                txtCustom2.MaxLength = iCustom2MaxLength;
                lblCustom2.ToolTip = mCustom2Field; //Hack
            }
            else
            {
                lblCustom2.Visible = false;
                txtCustom2.Visible = false;
            }
            // The required validator is enabled only for a visible box, so a hidden box never
            // blocks submission; the red label marks which fields are required.
            if (txtCustom1.Visible == true && bCustom1IsRequired == true)
            {
                txtCustomFieldValidator1.Enabled = true;
                lblCustom1.ForeColor = System.Drawing.Color.Red;
                txtCustomFieldValidator1.ErrorMessage = lblCustom1.Text + " required";
            }
            else
            {
                txtCustomFieldValidator1.Enabled = false;
            }

            if (txtCustom2.Visible == true && bCustom2IsRequired == true)
            {
                txtCustomFieldValidator2.Enabled = true;
                lblCustom2.ForeColor = System.Drawing.Color.Red;
                txtCustomFieldValidator2.ErrorMessage = lblCustom2.Text + " required";
            }
            else
            {
                txtCustomFieldValidator2.Enabled = false;
            }


            // This key is read without a null check, so a missing ForceEmailOnRegistration key
            // throws here, outside any catch.
            String sForceEmail = ConfigurationManager.AppSettings["ForceEmailOnRegistration"].ToString();


            // Only "TRUE" in any case turns on both email validators and colours both email cells
            // red; any other text disables the validators and clears the style.
            if (!(sForceEmail.ToUpper().Equals("TRUE")))
            {
                EmailV1.Enabled = false;
                RPeMailV1.Enabled = false;
                tdEmail1.Attributes["style"] = "";
                tdEmail2.Attributes["style"] = "";
            }
            else
            {
                EmailV1.Enabled = true;
                RPeMailV1.Enabled = true;
                tdEmail1.Attributes["style"] = "color: #FF0000";
                tdEmail2.Attributes["style"] = "color: #FF0000";
            }


            // Each company becomes one text like "X - (1234)", the same shape getACInList
            // produces, so a stored code can later be matched through SelectedValue.
            OleDbDataReader m = data.myDataReader("SELECT CompanyName + ' - (' + AlarmNo + ')' As tName FROM ALARM_COMPANIES ORDER By CompanyName");
            // The placeholder sits at index 0 of every list and parses to -1 in getCBValue; all
            // four lists get the same items in the same order.
            cbMonitoredBy.Items.Add("N/A None - (-1)");
            cbSoldBy.Items.Add("N/A None - (-1)");
            cbServicedBy.Items.Add("N/A None - (-1)");
            cbInstalledBy.Items.Add("N/A None - (-1)");
            while (m.Read())
            {
                cbMonitoredBy.Items.Add(m["tName"].ToString());
                cbSoldBy.Items.Add(m["tName"].ToString());
                cbServicedBy.Items.Add(m["tName"].ToString());
                cbInstalledBy.Items.Add(m["tName"].ToString());
            }
            m.Close();
            cbMonitoredBy.SelectedIndex = 0;
            cbSoldBy.SelectedIndex = 0;
            cbServicedBy.SelectedIndex = 0;
            cbInstalledBy.SelectedIndex = 0;

            // This first call uses whatever txtLocationType holds before the license row is read;
            // the stored location type is applied again once the row is loaded.
            FixFirstName(txtLocationType.Text);

            if (!(Session["AlarmNo"].ToString().Equals("")))
            {
                String mAlarmNo = Session["AlarmNo"].ToString();
                // sqlText doubles single quotes so that the account number stays inside the string
                // literal.
                m = data.myDataReader("SELECT * FROM ALARM_LICENSES WHERE AlarmNo = '" + sqlText(mAlarmNo) + "'");
                if (m.Read())
                {
                    lblAlarmNo.Text = mAlarmNo;
                    txtLocationType.Text = m["LocationType"].ToString();
                    FixFirstName(m["LocationType"].ToString()); // After we have the Locationtype
                    txtLastName.Text = m["LastName"].ToString();
                    txtFirstName.Text = m["FirstName"].ToString();
                    txtStrNum.Text = m["StrNum"].ToString();
                    txtStrPrefix.Text = m["StrPrefix"].ToString();
                    txtStreet.Text = m["Street"].ToString();
                    txtStrSuffix.Text = m["Suffix"].ToString();
                    txtStrPostDir.Text = m["StrDirection"].ToString();
                    txtSuite.Text = m["Suite"].ToString();
                    txtCity.Text = m["City"].ToString();
                    txtState.Text = m["State"].ToString();
                    txtZip.Text = m["Zip"].ToString();
                    txtEmail.Text = m["email"].ToString();
                    txtPhone1.Text = m["Phone1"].ToString();
                    txtPhone2.Text = m["Phone2"].ToString();
                    txtComments.Text = m["Comments"].ToString();

                    // A tooltip name starting with CUSTOM, in any case, is read from this
                    // ALARM_LICENSES row; names starting with ID are read later from the
                    // responsible-party row.
                    if (lblCustom1.ToolTip.ToUpper().StartsWith("CUSTOM"))
                    {
                        txtCustom1.Text = m[lblCustom1.ToolTip].ToString();
                    }

                    if (lblCustom2.ToolTip.ToUpper().StartsWith("CUSTOM"))
                    {
                        txtCustom2.Text = m[lblCustom2.ToolTip].ToString();
                    }

                    // getACInList returns either the company text built the same way as the list
                    // items or the placeholder, so the value assigned here has the shape of an
                    // item in the list.
                    cbMonitoredBy.SelectedValue = getACInList(m["MonitoredBy"].ToString());
                    cbSoldBy.SelectedValue = getACInList(m["SoldBy"].ToString());
                    cbServicedBy.SelectedValue = getACInList(m["ServicedBy"].ToString());
                    cbInstalledBy.SelectedValue = getACInList(m["InstalledBy"].ToString());

                    // The change handlers are called directly because setting SelectedValue in
                    // code raises no event; they copy each list's code into the text box that
                    // btnSubmit reads.
                    cbMonitoredBy_SelectedIndexChanged(sender, e);
                    cbSoldBy_SelectedIndexChanged(sender, e);
                    cbServicedBy_SelectedIndexChanged(sender, e);
                    cbInstalledBy_SelectedIndexChanged(sender, e);
                }
                m.Close();
                // An empty stored suffix hides the prefix, post-direction and suffix boxes of the
                // site address; their text is still posted and saved.
                if (txtStrSuffix.Text.Equals(""))
                {
                    txtStrPostDir.Visible = false;
                    txtStrPrefix.Visible = false;
                    txtStrSuffix.Visible = false;
                }
                // Only the first matching responsible-party row is read. Its Person_ID goes into
                // lblRPPersonID so the submit can target that same row.
                m = data.myDataReader("SELECT * FROM ALARM_RELATED_NAMES WHERE PersonType = 'Responsible Party' AND LicType = 'AR' AND AlarmNo = '" + sqlText(mAlarmNo) + "'");
                if (m.Read())
                {
                    lblRPPersonID.Text = m["Person_ID"].ToString();
                    txtRPLastName.Text = m["LastName"].ToString();
                    txtRPFirstName.Text = m["FirstName"].ToString();
                    txtRPStrNum.Text = m["StrNum"].ToString();
                    txtRPStrPrefix.Text = m["StrPrefix"].ToString();
                    txtRPStreet.Text = m["Street"].ToString();
                    txtRPStrSuffix.Text = m["Suffix"].ToString();
                    txtRPStrPostDir.Text = m["StrDirection"].ToString();
                    txtRPSuite.Text = m["Suite"].ToString();
                    txtRPCity.Text = m["City"].ToString();
                    txtRPState.Text = m["State"].ToString();
                    txtRPZip.Text = m["Zip"].ToString();
                    txtRPEmail.Text = m["email"].ToString();
                    txtRPPhone1.Text = m["Phone1"].ToString();
                    txtRPPhone2.Text = m["Phone2"].ToString();
                    txtRPPhone3.Text = m["Phone3"].ToString();
                    txtRPPhone4.Text = m["Phone4"].ToString();
                    // This is a hack to use the lblCustom1.Tooltip as custom field name in related name table!
                    if (lblCustom1.ToolTip.ToUpper().StartsWith("ID"))
                    {
                        // Reads an ID-prefixed custom column from the responsible-party row; when
                        // no such row exists, the box stays empty.
                        txtCustom1.Text = m[lblCustom1.ToolTip].ToString();
                    }

                    if (lblCustom2.ToolTip.ToUpper().StartsWith("ID"))
                    {
                        txtCustom2.Text = m[lblCustom2.ToolTip].ToString();
                    }
                }
                m.Close();
                if (txtRPStrSuffix.Text.Equals(""))
                {
                    txtRPStrPostDir.Visible = false;
                    txtRPStrPrefix.Visible = false;
                    txtRPStrSuffix.Visible = false;
                }
                // Rows that are not the responsible party are read in Person_id order, so the
                // lowest ID fills contact slot 1 and the next one fills slot 2.
                m = data.myDataReader("SELECT * FROM ALARM_RELATED_NAMES WHERE PersonType <> 'Responsible Party' AND LicType = 'AR' AND AlarmNo = '" + sqlText(mAlarmNo) + "' ORDER By Person_id");
                if (m.HasRows)
                {
                    // counter picks the slot: 0 fills C1, and any later row fills C2. After two
                    // rows the loop breaks, so a third contact is not shown. With a single row, C2
                    // and lblC2PersonID stay empty, which the submit treats as no existing second
                    // contact.
                    int counter = 0;
                    while (m.Read())
                    {
                        if (counter.Equals(0))
                        {
                            lblC1PersonID.Text = m["Person_ID"].ToString();
                            txtC1LastName.Text = m["LastName"].ToString();
                            txtC1FirstName.Text = m["FirstName"].ToString();
                            txtC1StrNum.Text = m["StrNum"].ToString();
                            txtC1Street.Text = m["Street"].ToString();
                            txtC1Suite.Text = m["Suite"].ToString();
                            txtC1City.Text = m["City"].ToString();
                            txtC1State.Text = m["State"].ToString();
                            txtC1Zip.Text = m["Zip"].ToString();
                            txtC1Email.Text = m["email"].ToString();
                            txtC1Phone1.Text = m["Phone1"].ToString();
                            txtC1Phone2.Text = m["Phone2"].ToString();
                            txtC1Phone3.Text = m["Phone3"].ToString();
                            txtC1Phone4.Text = m["Phone4"].ToString();
                        }
                        else
                        {
                            lblC2PersonID.Text = m["Person_ID"].ToString();
                            txtC2LastName.Text = m["LastName"].ToString();
                            txtC2FirstName.Text = m["FirstName"].ToString();
                            txtC2StrNum.Text = m["StrNum"].ToString();
                            txtC2Street.Text = m["Street"].ToString();
                            txtC2Suite.Text = m["Suite"].ToString();
                            txtC2City.Text = m["City"].ToString();
                            txtC2State.Text = m["State"].ToString();
                            txtC2Zip.Text = m["Zip"].ToString();
                            txtC2Email.Text = m["email"].ToString();
                            txtC2Phone1.Text = m["Phone1"].ToString();
                            txtC2Phone2.Text = m["Phone2"].ToString();
                            txtC2Phone3.Text = m["Phone3"].ToString();
                            txtC2Phone4.Text = m["Phone4"].ToString();
                        }
                        counter++;
                        if (counter >= 2)
                        {
                            break;
                        }
                    }
                }
                m.Close();
            }
        }
    }
    /// <summary>
    /// Turns a stored company code into dropdown text. For code 1234 with a matching company, the
    /// result is the company name followed by " - (1234)"; when the lookup gives an empty name, the
    /// placeholder "N/A None - (-1)" is returned.
    /// </summary>
    protected String getACInList(String mAC)
    {
        String mOut = "N/A None - (-1)";
        String mCompanyName = data.getOneField("SELECT CompanyName FROM ALARM_COMPANIES WHERE AlarmNo = '" + sqlText(mAC) + "'", false);
        if (!mCompanyName.Equals(""))
        {
            mOut = mCompanyName + " - (" + mAC + ")";
        }
        return mOut;
    }
    protected void cbLocation_SelectedIndexChanged(object sender, EventArgs e)
    {
    }
    /// <summary>
    /// Shows or hides the first-name box according to the NeedFirstName value stored for the given
    /// license type in LU2_LICENSE_FEE.
    /// </summary>
    protected void FixFirstName(String mLic)
    {
        String mNeedFirstName = data.getOneField("SELECT NeedFirstName FROM LU2_LICENSE_FEE WHERE LicenseType = '" + sqlText(mLic) + "'", true);
        // Only the exact text "0" hides the box. Any other result, including an empty one, shows
        // it and narrows the last-name box to 300 to make room.
        if (!mNeedFirstName.Equals("0"))
        {
            txtFirstName.Visible = true;
            txtLastName.Width = new Unit(300);
        }
        else
        {
            // When the box is hidden, its text is also cleared, so the submit saves an empty first
            // name; the last-name box widens to 500.
            txtFirstName.Text = "";
            txtFirstName.Visible = false;
            txtLastName.Width = new Unit(500);
        }
    }
    /// <summary>
    /// Copies the site address into the responsible-party address boxes on the server, including
    /// prefix, suffix and post-direction even while those are hidden. Names, phones and email are
    /// not copied.
    /// </summary>
    protected void btnCopySite_Click(object sender, EventArgs e)
    {
        txtRPStrNum.Text = txtStrNum.Text;
        txtRPStrPrefix.Text = txtStrPrefix.Text;
        txtRPStreet.Text = txtStreet.Text;
        txtRPStrSuffix.Text = txtStrSuffix.Text;
        txtRPStrPostDir.Text = txtStrPostDir.Text;
        txtRPSuite.Text = txtSuite.Text;
        txtRPCity.Text = txtCity.Text;
        txtRPState.Text = txtState.Text;
        txtRPZip.Text = txtZip.Text;
    }

    protected void btnSubmit_Click(object sender, EventArgs e)
    {
        // These text boxes hold the company codes filled in by the dropdown handlers, such as
        // "1234", or "-1" for none.
        String mMB = txtMonitoredBy.Text;
        String mSB = txtSoldBy.Text;
        String mSvcB = txtServicedBy.Text;
        String mINB = txtInstalledBy.Text;
	// Read without a null check and before the try block, so a session without AlarmNo throws
	// here, outside the catch below.
	String mAlarmNo = Session["AlarmNo"].ToString();

        // Audit trail start
        try
        {
            // Getting details before change
            Object[] mOutValMain = null;
            // Each snapshot row is an object array filled by GetValues in field order, so it can
            // be compared with the rows read after the update.
            Object[] mOutValNames = null;
            // Reserving 100 spaces for up to 99 responsible parties plus the new one
            Object[] mOutNames = new Object[100];
            // The single license row is wrapped in a one-element array so that it has the same
            // shape as the names list when passed to compareData.
            Object[] mOutMain = new Object[1];
            if (!mAlarmNo.Equals(""))
            {
                OleDbDataReader m;
                try
                {
                    // Errors while taking the snapshot are swallowed, so the update still runs;
                    // the before-arrays may then be empty or only partly filled.
                    m = data.myDataReader("SELECT * FROM ALARM_LICENSES WHERE AlarmNo = '" + sqlText(mAlarmNo) + "'");
                    if (m.Read())
                    {
                        mOutValMain = new Object[m.FieldCount];
                        m.GetValues(mOutValMain);
                        mOutMain[0] = mOutValMain;
                    }
                    m.Close();
                    m = data.myDataReader("SELECT * FROM ALARM_RELATED_NAMES WHERE LicType = 'AR' AND AlarmNo = '" + sqlText(mAlarmNo) + "' ORDER By Person_ID");
                    Int32 mCounter = 0;
                    while (m.Read())
                    {
                        mOutValNames = new Object[m.FieldCount];
                        m.GetValues(mOutValNames);
                        mOutNames[mCounter] = mOutValNames;
                        mCounter++;
                    }
                    m.Close();
                }
                catch
                {
                }

            // Read before the update so the action log can show both the old and the new status.
            String mPrevStatus = data.getOneField("SELECT CurrentStatus FROM ALARM_LICENSES WHERE AlarmNo = '" + sqlText(mAlarmNo) + "'", false);

            // Without a StatusUpdatingAccounts key the status is "Web-Updated"; a non-empty key
            // supplies its own value, and an empty key keeps the previous status. For example, a
            // previous status "Active" with the key set to "" saves "Active" again.
            String mStatus = "Web-Updated";
            if (ConfigurationManager.AppSettings["StatusUpdatingAccounts"] != null)
            {
                mStatus = ConfigurationManager.AppSettings["StatusUpdatingAccounts"].ToString();
            }

            if (mStatus.Equals("")) mStatus = mPrevStatus;
            String mPhone1 = txtPhone1.Text;
            String mPhone2 = txtPhone2.Text;
            // Names and address parts are upper-cased before saving, while phones, email, comments
            // and location type are saved as typed. Dates are passed as short date strings in the
            // server's culture.
            data.updateLicenseRecordFull("<Default>", mAlarmNo, txtLastName.Text.ToUpper(), txtFirstName.Text.ToUpper(), "",
                txtStrNum.Text.ToUpper(), txtStrPrefix.Text.ToUpper(), txtStreet.Text.ToUpper(), txtStrSuffix.Text.ToUpper(),
                txtStrPostDir.Text.ToUpper(), txtSuite.Text.ToUpper(), txtCity.Text.ToUpper(), txtState.Text.ToUpper(),
                txtZip.Text.ToUpper(), mPhone1, mPhone2, mStatus, txtLocationType.Text, mMB, mSB, mSvcB, mINB, txtEmail.Text, DateTime.Today.ToShortDateString(), "", DateTime.Today.ToShortDateString(), "", 
                txtComments.Text, "", "", "", "", "", "", "", "", "", 0, 0, 0, 0, 0, 0, "",
                "HmeWrkPh3Ph4", "", "", "", "", "", "", "", "", 0, "User: " + mAlarmNo);

            // Update Responsible Party
            String mRPPersonid = lblRPPersonID.Text;
            String mRPPhone1 = txtRPPhone1.Text;
            String mRPPhone2 = txtRPPhone2.Text;
            String mRPPhone3 = txtRPPhone3.Text;
            String mRPPhone4 = txtRPPhone4.Text;
            // The responsible-party row is written only when no ID was loaded or when the loaded
            // ID is an AR record of this AlarmNo. A posted ID that belongs to another account is
            // skipped.
            if (mRPPersonid.Equals("") || isAccountPerson(mAlarmNo, mRPPersonid))
            {
                data.updateRelatedName(mRPPersonid, txtRPLastName.Text.ToUpper(), txtRPFirstName.Text.ToUpper(), "", txtRPStrNum.Text.ToUpper(), txtRPStrPrefix.Text.ToUpper(),
                    txtRPStreet.Text.ToUpper(), txtRPStrSuffix.Text.ToUpper(), txtRPStrPostDir.Text.ToUpper(), txtRPSuite.Text.ToUpper(), txtRPCity.Text.ToUpper(),
                    txtRPState.Text.ToUpper(), txtRPZip.Text.ToUpper(), txtRPPhone1.Text, txtRPPhone2.Text, txtRPPhone3.Text, txtRPPhone4.Text, txtRPEmail.Text);
            }

            // Update custom fields
            String mCustomValue1 = txtCustom1.Text.Trim();
            String mCustomValue2 = txtCustom2.Text.Trim();
            String mCustomLabel1 = lblCustom1.Text;
            String mCustomLabel2 = lblCustom2.Text;
            String mCustomName1 = lblCustom1.ToolTip;
            String mCustomName2 = lblCustom2.ToolTip;
            // A call does nothing for a hidden box because its tooltip is empty; the values are
            // trimmed before saving.
            saveCustomField(mAlarmNo, mCustomName1, mCustomLabel1, mCustomValue1);
            saveCustomField(mAlarmNo, mCustomName2, mCustomLabel2, mCustomValue2);

            // Update Contact 1
            if (txtC1LastName.Text.Equals(""))
            {
                // Clearing a contact's last name removes that contact: an existing row is deleted,
                // and the add/update step below skips the slot because the name is empty. A blank
                // name with no loaded ID changes nothing.
                if (!lblC1PersonID.Text.Equals("")) // there's a C1 in the DB, drop them
                {
                    // Convert.ToInt64 throws on a non-numeric ID. The outer catch then writes the
                    // error message instead of redirecting, and no later step runs.
                    data.UpdateRecord("DELETE FROM ALARM_RELATED_NAMES WHERE Person_ID = " + Convert.ToInt64(lblC1PersonID.Text) + " AND LicType = 'AR' AND AlarmNo = '" + sqlText(mAlarmNo) + "'");
                }
            }

            // Update Contact 2
            if (txtC2LastName.Text.Equals(""))
            {
                if (!lblC2PersonID.Text.Equals("")) // there's a C2 in the DB, drop them
                {
                    data.UpdateRecord("DELETE FROM ALARM_RELATED_NAMES WHERE Person_ID = " + Convert.ToInt64(lblC2PersonID.Text) + " AND LicType = 'AR' AND AlarmNo = '" + sqlText(mAlarmNo) + "'");
                }
            }

            // C1 phone logic start
            if (!txtC1LastName.Text.Equals(""))
            {
                String mC1Phone1 = txtC1Phone1.Text;
                String mC1Phone2 = txtC1Phone2.Text;
                String mC1Phone3 = txtC1Phone3.Text;
                String mC1Phone4 = txtC1Phone4.Text;

                // A loaded ID means an update, again only when the row belongs to this account. No
                // ID means a new contact, inserted with PersonType "Contact" and LicType "AR".
                if (!lblC1PersonID.Text.Equals(""))
                {
                    if (isAccountPerson(mAlarmNo, lblC1PersonID.Text))
                    {
                        data.updateRelatedName (lblC1PersonID.Text, txtC1LastName.Text.ToUpper(), txtC1FirstName.Text.ToUpper(), "", txtC1StrNum.Text.ToUpper(), "",
                            txtC1Street.Text.ToUpper(), "", "", txtC1Suite.Text.ToUpper(), txtC1City.Text.ToUpper(),
                            txtC1State.Text.ToUpper(), txtC1Zip.Text.ToUpper(), mC1Phone1, mC1Phone2, mC1Phone3, mC1Phone4, txtC1Email.Text);
                    }
                }
                else // add as new record
                {
                    
                    data.addRelatedNameRecord("<Default>", mAlarmNo, "Contact", "AR", txtC1LastName.Text.ToUpper(), txtC1FirstName.Text.ToUpper(), "",
                        txtC1StrNum.Text.ToUpper(), "", txtC1Street.Text.ToUpper(), "", "", txtC1Suite.Text.ToUpper(),
                        txtC1City.Text.ToUpper(), txtC1State.Text.ToUpper(), txtC1Zip.Text.ToUpper(), mC1Phone1, mC1Phone2, mC1Phone3, mC1Phone4, 0,
                        "HmeWrkPh3Ph4", txtC1Email.Text, "", "", "", "", "", "", "", "", "", 0, "", "", "", "","");
                }
            }
            // C2 phone logic start
            if (!txtC2LastName.Text.Equals(""))
            {
                // Slot 2 follows the same rules as contact 1.
                String mC2Phone1 = txtC2Phone1.Text;
                String mC2Phone2 = txtC2Phone2.Text;
                String mC2Phone3 = txtC2Phone3.Text;
                String mC2Phone4 = txtC2Phone4.Text;

                if (!lblC2PersonID.Text.Equals(""))
                {
                    if (isAccountPerson(mAlarmNo, lblC2PersonID.Text))
                    {
                        data.updateRelatedName(lblC2PersonID.Text, txtC2LastName.Text.ToUpper(), txtC2FirstName.Text.ToUpper(), "", txtC2StrNum.Text.ToUpper(), "",
                            txtC2Street.Text.ToUpper(), "", "", txtC2Suite.Text.ToUpper(), txtC2City.Text.ToUpper(), txtC2State.Text.ToUpper(), 
                            txtC2Zip.Text.ToUpper(), mC2Phone1, mC2Phone2, mC2Phone3, mC2Phone4, txtC2Email.Text);
                    }
                }
                else // add as new record
                {
                    data.addRelatedNameRecord("<Default>", mAlarmNo, "Contact", "AR", txtC2LastName.Text.ToUpper(), txtC2FirstName.Text.ToUpper(), "",
                        txtC2StrNum.Text.ToUpper(), "", txtC2Street.Text.ToUpper(), "", "", txtC2Suite.Text.ToUpper(),
                        txtC2City.Text.ToUpper(), txtC2State.Text.ToUpper(), txtC2Zip.Text, mC2Phone1, mC2Phone2, mC2Phone3,
                        mC2Phone4, 0, "HmeWrkPh3Ph4", txtC2Email.Text, "", "", "", "", "", "", "", "", "", 0, "", "", "", "","");
                }

            }

            // Logged after every record change; the text names the account and shows the previous
            // and new status.
            data.addActionRecord("<Default>", mAlarmNo, "AR", "Web-Updated", "0", "0", "0", "0", false, "", "", 0, 0, 0, 
		"", "", 0, "", 
		"Account updated Online by: " + mAlarmNo +
                "\r\nPrevious Status: " + mPrevStatus + ". New Status: " + mStatus, 
		"", "", 0, 0, 0);

            // Notification is on when ShowPopUpWhenUpdating is missing; when the key is present,
            // only "TRUE" in any case keeps it on.
            Boolean bNotifyChange = true;
            if (ConfigurationManager.AppSettings["ShowPopUpWhenUpdating"] != null)
            {
                bNotifyChange = (ConfigurationManager.AppSettings["ShowPopUpWhenUpdating"].ToString().ToUpper().Equals("TRUE")); // True to notify via Counter pop
            }
            if (bNotifyChange)
            {
                String mFilter = "<Default>"; // We need to prevent notification to the person who submitted it from seeing it
                String mType = "Online Updates";
                // The note is dated tomorrow, so updates made on the same day share one note,
                // found by type and reminder date.
                String mDate = DateTime.Today.AddDays(1).ToShortDateString(); // This is a recall notice
                // A null JurisdictionName in the session throws here, and the outer catch writes
                // the error instead of redirecting.
                String mLine1 = "These " + Session["JurisdictionName"].ToString() + " Account(s) " + mType + "\r\n";
                String mLine2 = "Account: " + mAlarmNo + "\r\n";
                mLine2 = mLine2 + "Name: " + txtLastName.Text + "\r\n";
                mLine2 = mLine2 + "Address: " + txtStrNum.Text + " " + txtStreet.Text + "\r\n";
                // Looks for an existing summary note with this type and date; an empty first field
                // means none was found.
                String[] mCounterAlert = data.getXXFields("SELECT AutoCount1, Notes FROM ALARM_NOTES WHERE LetterType = '" + mType + "' AND reminderDate = " + data.searchDate(mDate), 2);
                // With no existing note, a new one is added holding the header line and this
                // account's lines. Otherwise only mLine2 is appended to the note identified by
                // AutoCount1.
                if (mCounterAlert[0].Equals(""))
                {
                    if (!(mFilter.Equals("<Default>")))
                    {
                        data.addNotesRecord("<ALL>", "<ALL>", "Online: " + mAlarmNo, mDate, mType, DateTime.Today.ToShortDateString(), mLine1 + mLine2, false);
                    }
                    else
                    {
                        data.addNotesRecord(mFilter, "<ALL>", "Online: " + mAlarmNo, mDate, mType, DateTime.Today.ToShortDateString(), mLine1 + mLine2, false);
                    }
                }
                else
                {
                    //summarized message present! append to it
                    String mPrevNotes = mCounterAlert[1];
                    String mAutoCount1 = mCounterAlert[0];
                    data.updateNotesRecord(mAutoCount1, mPrevNotes, mLine2, mDate, "<ALL>");
                }
            }

            // Audit trail comparison after change
            try
            {
                // Both tables are read again in the same order as the snapshot, so compareData can
                // pair the license row with mOutMain and the Person_ID-ordered names with
                // mOutNames.
                m = data.myDataReader("SELECT * FROM ALARM_LICENSES WHERE AlarmNo = '" + sqlText(mAlarmNo) + "'");
                OleDbDataReader n = data.myDataReader("SELECT * FROM ALARM_RELATED_NAMES WHERE LicType = 'AR' AND AlarmNo = '" + sqlText(mAlarmNo) + "' ORDER By Person_ID");
                myAuditTrail mAuditTrail = new myAuditTrail(data);
                mAuditTrail.compareData(0, "<Default>", mAlarmNo, "AR", "Main Table", "User: " + mAlarmNo, mOutMain, m);
                mAuditTrail.compareData(0, "<Default>", mAlarmNo, "AR", "Names Table", "User: " + mAlarmNo, mOutNames, n);
                mAuditTrail = null;
            }
            catch
            {
            }
            }
            // Reached only when every step above ran without an exception; otherwise the catch
            // below writes the message.
            Response.Redirect("UserRegFormPreview.aspx");
        }
        catch (Exception ex)
        {
            // Response.End stops the page after the message is written, so the form is not
            // rendered again.
            Response.Write("Error = " + ex.Message);
            Response.End();
        }

    }
    /// <summary>
    /// Writes one custom value to the column named by mCustomFieldName. The switch holds the
    /// accepted names: CUSTOM1 to CUSTOM6 go to the license row, and ID1 and ID2 go to the
    /// responsible-party row. Any other name is ignored, and failures are swallowed.
    /// </summary>
    private void saveCustomField(String mAlarmNo, String mCustomFieldName, String mCustomFieldLabel, String mCustomFieldValue)
    {
        if (mCustomFieldName.Equals(""))
        {
            return;
        }

	try 
        {
            // The match uses the upper-cased name, but the name goes into the SQL as given, so
            // "custom3" updates column custom3.
            switch (mCustomFieldName.ToUpper())
            {
                case "CUSTOM1":
                case "CUSTOM2":
                case "CUSTOM3":
                case "CUSTOM4":
                case "CUSTOM5":
                case "CUSTOM6":
                    data.UpdateRecord("UPDATE ALARM_LICENSES Set " + mCustomFieldName + " = '" + mCustomFieldValue.Replace("'", "''") + "' WHERE AlarmNo = '" + sqlText(mAlarmNo) + "'");
                    break;
                case "ID1":
                case "ID2":
                    // For ID columns the label is saved next to the value; for "ID1" the label
                    // goes into ID1Caption.
                    String mCustomLabelName = mCustomFieldName + "Caption";
                    // The WHERE clause selects every AR responsible-party row of the account
                    // rather than one Person_ID.
                    data.UpdateRecord("UPDATE ALARM_RELATED_NAMES Set " + mCustomFieldName + " = '" + mCustomFieldValue.Replace("'", "''") + "', " +
                        mCustomLabelName + " = '" + mCustomFieldLabel.Replace("'", "''") + "' " +
                        "WHERE persontype = 'Responsible Party' AND LicType = 'AR' AND AlarmNo = '" + sqlText(mAlarmNo) + "'");
                    break;
            }
        }
        catch
        {
        }
    }
    protected void cbMonitoredBy_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Each of these handlers copies the code of the selected entry into its matching text box.
        txtMonitoredBy.Text = getCBValue(cbMonitoredBy.SelectedValue);
    }
    protected void cbSoldBy_SelectedIndexChanged(object sender, EventArgs e)
    {
        txtSoldBy.Text = getCBValue(cbSoldBy.SelectedValue);
    }
    protected void cbServicedBy_SelectedIndexChanged(object sender, EventArgs e)
    {
        txtServicedBy.Text = getCBValue(cbServicedBy.SelectedValue);
    }
    protected void cbInstalledBy_SelectedIndexChanged(object sender, EventArgs e)
    {
        txtInstalledBy.Text = getCBValue(cbInstalledBy.SelectedValue);
    }
    protected String getCBValue(String sEntry)
    {
        String sOut = "-1";
        // LastIndexOf finds the last marker, so a name that itself contains " - (" still yields
        // the trailing code: "A - (B) - (1234)" gives "1234".
        int p = sEntry.LastIndexOf(" - (");
        if (p > -1)
        {
            // For "X - (1234)", p is 1 and Substring(5) gives "1234)"; removing ")" leaves "1234".
            // The placeholder gives "-1", and text without the marker also gives "-1".
            sOut = sEntry.Substring(p + 4).Trim();
            sOut = sOut.Replace(")", "").Trim();
        }
        else
            sOut = "-1";
        return sOut;
    }
    // True when the related name record belongs to the given account
    private Boolean isAccountPerson(String mAlarmNo, String mPersonID)
    {
        // True only when the ID exists as an AR related name of this AlarmNo. A non-numeric ID
        // makes Convert.ToInt64 throw instead of returning false.
        String mFound = data.getOneField("SELECT Person_ID FROM ALARM_RELATED_NAMES WHERE Person_ID = " + Convert.ToInt64(mPersonID) + " AND LicType = 'AR' AND AlarmNo = '" + sqlText(mAlarmNo) + "'", false);
        return !mFound.Equals("");
    }
    // Escapes single quotes for values placed inside SQL string literals
    private String sqlText(String mValue)
    {
        // For example, "it's" becomes "it''s"; a null value throws because Replace is called on
        // it.
        return mValue.Replace("'", "''");
    }
}
