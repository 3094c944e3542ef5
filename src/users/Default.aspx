<%@ Page Language="C#" AutoEventWireup="true" Inherits="users_Default" %>
<%-- Stand-in for the sign-in: takes an account number with no password. --%>
<html>
<head runat="server"><title>Sign In</title></head>
<body>
<form id="form1" runat="server">
<p>Sign-in stand-in: enter your alarm account number.</p>
Account <asp:TextBox ID="txtAlarmNo" runat="server" />
<asp:RequiredFieldValidator ID="AlarmNoV1" runat="server" ControlToValidate="txtAlarmNo" ErrorMessage="Account required" />
<asp:Button ID="btnSignIn" runat="server" Text="Sign in" OnClick="btnSignIn_Click" />
</form>
</body>
</html>
