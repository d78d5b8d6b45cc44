<%@ Page Language="C#" %>
<%@ Import Namespace="com.entree.authenticate" %>
<script runat="server">
	void Page_Load(object sender, EventArgs e)
	{
		new loginSubmit(this).logout();
		Response.Redirect("login.aspx", false);
	}
</script>
