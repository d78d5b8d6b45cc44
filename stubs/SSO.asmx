<%@ WebService Language="C#" Class="SSOStandIn" %>
// Stand-in for the sign-on (SSO) web service: checks LoginID and Password against
// accounts.txt beside it; no system credentials are checked. Cookie values are Base64.
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Services;

public class ActionResult
{
	public int returnCode;
	public string returnValue;
	public string[] addInfo;
	public string returnMessage;
}

[WebService(Namespace = "http://sso.example/WS/")]
public class SSOStandIn : WebService
{
	[WebMethod]
	public ActionResult LoginCheck(string SystemID, string wsPassword, string LoginID, string Password)
	{
		ActionResult r = new ActionResult();
		r.returnMessage = "invalid login";
		foreach (string line in File.ReadAllLines(Server.MapPath("accounts.txt")))
		{
			string[] a = line.Split('\t');		//LoginID Password AccountID TelPhone
			if (a[0] == LoginID && a[1] == Password)
			{
				r.returnCode = 1;
				r.returnValue = a[2];
				r.returnMessage = "";
			}
		}
		return r;
	}

	[WebMethod]
	public string EncryptStringForCookie(string originalString, int iServerEncode)
	{
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(originalString));
	}

	[WebMethod]
	public string DecryptStringForCookie(string originalString, int iServerDecode)
	{
		return Encoding.UTF8.GetString(Convert.FromBase64String(originalString));
	}
}
