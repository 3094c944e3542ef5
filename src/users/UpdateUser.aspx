<%@ Page Language="C#" AutoEventWireup="true" Inherits="users_UpdateUser" %>
<html>
<head runat="server"><title>Update Registration</title></head>
<body>
<form id="form1" runat="server">
<h2>Update Alarm Registration</h2>
<table>
<tr><td>Account</td><td><asp:Label ID="lblAlarmNo" runat="server" /></td></tr>
<tr><td>Location Type</td><td><asp:TextBox ID="txtLocationType" runat="server" /></td></tr>
<tr><th colspan="2">Alarm Site</th></tr>
<tr><td>Name (last, first)</td><td><asp:TextBox ID="txtLastName" runat="server" /> <asp:TextBox ID="txtFirstName" runat="server" /></td></tr>
<tr><td>Address</td><td><asp:TextBox ID="txtStrNum" runat="server" Width="60" /> <asp:TextBox ID="txtStrPrefix" runat="server" Width="40" />
 <asp:TextBox ID="txtStreet" runat="server" /> <asp:TextBox ID="txtStrSuffix" runat="server" Width="40" /> <asp:TextBox ID="txtStrPostDir" runat="server" Width="40" /></td></tr>
<tr><td>Suite</td><td><asp:TextBox ID="txtSuite" runat="server" /></td></tr>
<tr><td>City, State, Zip</td><td><asp:TextBox ID="txtCity" runat="server" /> <asp:TextBox ID="txtState" runat="server" Width="40" /> <asp:TextBox ID="txtZip" runat="server" Width="80" /></td></tr>
<tr><td>Phones</td><td><asp:TextBox ID="txtPhone1" runat="server" /> <asp:TextBox ID="txtPhone2" runat="server" /></td></tr>
<tr><td id="tdEmail1" runat="server">Email</td><td><asp:TextBox ID="txtEmail" runat="server" />
 <asp:RequiredFieldValidator ID="EmailV1" runat="server" ControlToValidate="txtEmail" ErrorMessage="Email required" /></td></tr>
<tr><td>Comments</td><td><asp:TextBox ID="txtComments" runat="server" TextMode="MultiLine" /></td></tr>
<tr><td><asp:Label ID="lblCustom1" runat="server" /></td><td><asp:TextBox ID="txtCustom1" runat="server" />
 <asp:RequiredFieldValidator ID="txtCustomFieldValidator1" runat="server" ControlToValidate="txtCustom1" /></td></tr>
<tr><td><asp:Label ID="lblCustom2" runat="server" /></td><td><asp:TextBox ID="txtCustom2" runat="server" />
 <asp:RequiredFieldValidator ID="txtCustomFieldValidator2" runat="server" ControlToValidate="txtCustom2" /></td></tr>
<tr><th colspan="2">Alarm Companies</th></tr>
<tr><td>Monitored By</td><td><asp:DropDownList ID="cbMonitoredBy" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cbMonitoredBy_SelectedIndexChanged" />
 <asp:TextBox ID="txtMonitoredBy" runat="server" style="display:none" /></td></tr>
<tr><td>Sold By</td><td><asp:DropDownList ID="cbSoldBy" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cbSoldBy_SelectedIndexChanged" />
 <asp:TextBox ID="txtSoldBy" runat="server" style="display:none" /></td></tr>
<tr><td>Serviced By</td><td><asp:DropDownList ID="cbServicedBy" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cbServicedBy_SelectedIndexChanged" />
 <asp:TextBox ID="txtServicedBy" runat="server" style="display:none" /></td></tr>
<tr><td>Installed By</td><td><asp:DropDownList ID="cbInstalledBy" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cbInstalledBy_SelectedIndexChanged" />
 <asp:TextBox ID="txtInstalledBy" runat="server" style="display:none" /></td></tr>
<tr><th colspan="2">Responsible Party <asp:Label ID="lblRPPersonID" runat="server" Visible="false" />
 <asp:Button ID="btnCopySite" runat="server" Text="Copy site address" CausesValidation="false" OnClick="btnCopySite_Click" /></th></tr>
<tr><td>Name (last, first)</td><td><asp:TextBox ID="txtRPLastName" runat="server" /> <asp:TextBox ID="txtRPFirstName" runat="server" /></td></tr>
<tr><td>Address</td><td><asp:TextBox ID="txtRPStrNum" runat="server" Width="60" /> <asp:TextBox ID="txtRPStrPrefix" runat="server" Width="40" />
 <asp:TextBox ID="txtRPStreet" runat="server" /> <asp:TextBox ID="txtRPStrSuffix" runat="server" Width="40" /> <asp:TextBox ID="txtRPStrPostDir" runat="server" Width="40" /></td></tr>
<tr><td>Suite</td><td><asp:TextBox ID="txtRPSuite" runat="server" /></td></tr>
<tr><td>City, State, Zip</td><td><asp:TextBox ID="txtRPCity" runat="server" /> <asp:TextBox ID="txtRPState" runat="server" Width="40" /> <asp:TextBox ID="txtRPZip" runat="server" Width="80" /></td></tr>
<tr><td id="tdEmail2" runat="server">Email</td><td><asp:TextBox ID="txtRPEmail" runat="server" />
 <asp:RequiredFieldValidator ID="RPeMailV1" runat="server" ControlToValidate="txtRPEmail" ErrorMessage="Responsible party email required" /></td></tr>
<tr><td>Phones</td><td><asp:TextBox ID="txtRPPhone1" runat="server" /> <asp:TextBox ID="txtRPPhone2" runat="server" /> <asp:TextBox ID="txtRPPhone3" runat="server" /> <asp:TextBox ID="txtRPPhone4" runat="server" /></td></tr>
<tr><th colspan="2">Contact 1 <asp:Label ID="lblC1PersonID" runat="server" Visible="false" /></th></tr>
<tr><td>Name (last, first)</td><td><asp:TextBox ID="txtC1LastName" runat="server" /> <asp:TextBox ID="txtC1FirstName" runat="server" /></td></tr>
<tr><td>Address, Suite</td><td><asp:TextBox ID="txtC1StrNum" runat="server" Width="60" /> <asp:TextBox ID="txtC1Street" runat="server" /> <asp:TextBox ID="txtC1Suite" runat="server" /></td></tr>
<tr><td>City, State, Zip</td><td><asp:TextBox ID="txtC1City" runat="server" /> <asp:TextBox ID="txtC1State" runat="server" Width="40" /> <asp:TextBox ID="txtC1Zip" runat="server" Width="80" /></td></tr>
<tr><td>Email</td><td><asp:TextBox ID="txtC1Email" runat="server" /></td></tr>
<tr><td>Phones</td><td><asp:TextBox ID="txtC1Phone1" runat="server" /> <asp:TextBox ID="txtC1Phone2" runat="server" /> <asp:TextBox ID="txtC1Phone3" runat="server" /> <asp:TextBox ID="txtC1Phone4" runat="server" /></td></tr>
<tr><th colspan="2">Contact 2 <asp:Label ID="lblC2PersonID" runat="server" Visible="false" /></th></tr>
<tr><td>Name (last, first)</td><td><asp:TextBox ID="txtC2LastName" runat="server" /> <asp:TextBox ID="txtC2FirstName" runat="server" /></td></tr>
<tr><td>Address, Suite</td><td><asp:TextBox ID="txtC2StrNum" runat="server" Width="60" /> <asp:TextBox ID="txtC2Street" runat="server" /> <asp:TextBox ID="txtC2Suite" runat="server" /></td></tr>
<tr><td>City, State, Zip</td><td><asp:TextBox ID="txtC2City" runat="server" /> <asp:TextBox ID="txtC2State" runat="server" Width="40" /> <asp:TextBox ID="txtC2Zip" runat="server" Width="80" /></td></tr>
<tr><td>Email</td><td><asp:TextBox ID="txtC2Email" runat="server" /></td></tr>
<tr><td>Phones</td><td><asp:TextBox ID="txtC2Phone1" runat="server" /> <asp:TextBox ID="txtC2Phone2" runat="server" /> <asp:TextBox ID="txtC2Phone3" runat="server" /> <asp:TextBox ID="txtC2Phone4" runat="server" /></td></tr>
</table>
<asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
</form>
</body>
</html>
