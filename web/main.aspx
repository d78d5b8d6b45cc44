<%@ Page Language="C#" %>
<html>
<head><title>entree</title></head>
<body>
<% if (Session["token"] == null) { %>
	<p>未登录。 <a href="login.aspx">登录</a></p>
<% } else { %>
	<p>欢迎 <%= Server.HtmlEncode((string)(Session["WelcomeName"] ?? Session["LoginID"])) %> (<%= Server.HtmlEncode((string)Session["LoginID"]) %>)</p>
	<p><a href="logout.aspx">退出</a></p>
<% } %>
</body>
</html>
