<%@ Page Language="C#" %>
<html>
<head><title>My Alarm Account</title></head>
<body>
<h2>My Alarm Account</h2>
<p><a href="UpdateUser.aspx">Update registration</a></p>
</body>
</html>
