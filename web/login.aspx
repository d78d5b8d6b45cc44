<%@ Page Language="C#" %>
<%@ Import Namespace="com.entree.authenticate" %>
<script runat="server">
	void Page_Load(object sender, EventArgs e)
	{
		new loginSubmit(this).dispatch();
	}
</script>
<html>
<head><title>登录</title></head>
<body>
<p><%= Server.HtmlEncode(Request.QueryString["msg"] ?? "") %></p>
<form method="post">
	用户 <input name="username" /><br />
	密码 <input type="password" name="password" /><br />
	<input type="submit" value="登录" />
</form>
</body>
</html>
