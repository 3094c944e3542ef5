<%@ Page Language="C#" %>
<html>
<head><title>Registration Saved</title></head>
<body>
<p>Your registration was saved.</p>
<p><a href="UserMain.aspx">Back to my account</a></p>
</body>
</html>
