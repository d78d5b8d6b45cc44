// Stand-in for the sign-on vendor's PAP module (not the vendor's code): it reads the
// current request's PAP cookie and hands its value to the SSO service to decode.
namespace PAP.SSO
{
	using System.Web;

	public class GMCCPAPModule
	{
		private const string COOKIE = "__SZPAPADLogin-Passport__";

		public static string GetUserID()
		{
			return part(0);
		}

		public static string GetUserAccount()
		{
			return part(1);
		}

		private static string part(int i)		//"userid|account", "" when there is no cookie
		{
			HttpCookie c = HttpContext.Current.Request.Cookies[COOKIE];
			if (c == null || c.Value == "")
				return "";
			string[] v = new com.entree.authenticate.SSO().DecryptStringForCookie(c.Value, 1).Split('|');
			return v.Length > i ? v[i] : "";
		}
	}
}
