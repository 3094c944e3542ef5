<%@ Page Language="C#" AutoEventWireup="true" Inherits="users_CitizenMain" %>
<html>
<head runat="server"><title>Payment Receipt</title></head>
<body>
<form id="form1" runat="server">
<h2>Payment Receipt</h2>
<table>
<tr><td>Account</td><td><asp:Label ID="lblAccount" runat="server" /></td></tr>
<tr><td>Name and Address</td><td><asp:Label ID="lblNameAddress" runat="server" /></td></tr>
<tr><td>False Alarms</td><td><asp:Label ID="lblFAs" runat="server" /></td></tr>
<tr><td>Balance Owed</td><td><asp:Label ID="lblOwed" runat="server" /></td></tr>
<tr><td>Reference Number</td><td><asp:Label ID="lblReferenceNumber" runat="server" /></td></tr>
<tr><td>Date Paid</td><td><asp:Label ID="lblDatePaid" runat="server" /></td></tr>
<tr><td>Invoices Paid</td><td><asp:Label ID="lblInvoicesPaid" runat="server" /></td></tr>
<tr><td>Total Paid</td><td><asp:Label ID="lblTotalPaid" runat="server" /></td></tr>
</table>
<asp:Button ID="btnSubmit" runat="server" Text="Continue" OnClick="btnSubmit_Click" />
</form>
</body>
</html>
