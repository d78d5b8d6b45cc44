<%@ WebService Language="C#" Class="NotifyStandIn" %>
// Stand-in for the notification (Notify) web service: SendSMS_Mobile appends the message
// to outbox.txt beside it instead of sending a text message.
using System;
using System.IO;
using System.Web.Services;

[WebService(Namespace = "http://notify.example/WebService/")]
public class NotifyStandIn : WebService
{
	[WebMethod]
	public bool SendSMS_Mobile(string Mobile_Num, string systemID, string content, ref string sendSMSID)
	{
		sendSMSID = Guid.NewGuid().ToString();
		lock (typeof(NotifyStandIn))
			File.AppendAllText(Server.MapPath("outbox.txt"), Mobile_Num + "\t" + systemID + "\t" + content + "\n");
		return true;
	}
}
