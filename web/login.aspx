<%@ Page Language="C#" %>
<%@ Import Namespace="com.entree.authenticate" %>
<script runat="server">
	void Page_Load(object sender, EventArgs e)
	{
		if (Request.Form["getpwd"] != null)
			new loginSubmit(this).sendAPassword();
		else
			new loginSubmit(this).dispatch();
	}
</script>
<html>
<head><title>登录</title></head>
<body>
<p><%= Server.HtmlEncode(Request.QueryString["msg"] ?? "") %></p>
<form method="post">
	用户 <input name="username" value="<%= Server.HtmlEncode(Request.Form["username"] ?? "") %>" /><br />
	密码 <input type="password" name="password" /><br />
	动态密码 <input name="dtpwd" /> <input type="submit" name="getpwd" value="获取动态密码" /><br />
	<input type="submit" value="登录" />
</form>
</body>
</html>
