<%@ WebService Language="C#" Class="UserDataStandIn" %>
// Stand-in for the user-directory (UserData) web service: answers GetAccountDetail
// from accounts.txt beside it, in the namespaces the client's PartnerUserDetail uses.
using System.IO;
using System.Web.Services;
using System.Xml.Serialization;

[XmlType(Namespace = "http://uap.web.net/ws/")]
public class PartnerUserDetail
{
	public string AccountID;
	public string LoginID;
	public string TelPhone;
}

[WebService(Namespace = "http://uap.example/ws/")]
public class UserDataStandIn : WebService
{
	[WebMethod]
	public PartnerUserDetail GetAccountDetail(string SystemID, string wsPassword, string AccountID)
	{
		foreach (string line in File.ReadAllLines(Server.MapPath("accounts.txt")))
		{
			string[] a = line.Split('\t');		//LoginID Password AccountID TelPhone
			if (a[2] == AccountID)
			{
				PartnerUserDetail d = new PartnerUserDetail();
				d.LoginID = a[0];
				d.AccountID = a[2];
				d.TelPhone = a[3];
				return d;
			}
		}
		return null;
	}
}
