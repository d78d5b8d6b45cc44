<%@ Page Language="C#" %>
<%@ Import Namespace="com.entree.authenticate" %>
<script runat="server">
	void Page_Load(object sender, EventArgs e)
	{
		new SSOlogin(this).dispatch();
	}
</script>
