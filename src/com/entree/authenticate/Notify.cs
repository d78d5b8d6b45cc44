/*
 * Wraps a set of remote SOAP notification operations (general messages, email, popup messages, SMS
 * send and receive) as typed C# methods over SoapHttpClientProtocol. Each operation comes as a
 * blocking call plus a Begin/End pair for asynchronous use, and all of them pass their arguments
 * as an ordered object array to the base class's Invoke or BeginInvoke. Replies come back as an
 * object array where index 0 is the operation's return value, and for the SMS send variants index
 * 1 carries the returned message ID. The endpoint is read from application configuration when an
 * instance is constructed, so every call on that instance goes to the same configured URL.
 */
namespace com.entree.authenticate {
	using System.Diagnostics;
	using System.Xml.Serialization;
	using System;
	using System.Web.Services.Protocols;
	using System.Web.Services;
	using System.ComponentModel;
	using System.Data;
    
	/// <summary>
	/// DebuggerStepThrough makes the debugger step over these proxy methods. WebServiceBinding ties
	/// the class to the named SOAP binding and namespace that the per-method attributes below also
	/// use.
	/// </summary>
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Web.Services.WebServiceBindingAttribute(Name="NotifySoap", Namespace="http://notify.example/WebService/")]
	public class Notify : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
		public Notify() {
			// The endpoint comes only from the named appSettings entry. Nothing here supplies a
			// default, so the entry must be configured before any call is made.
			this.Url = System.Configuration.ConfigurationSettings.AppSettings["__EAPSMS__"];
		}
        
		/// <summary>
		/// Document/literal, wrapped style: the arguments are serialized as child elements of a
		/// wrapper element named after the operation, in the namespace given here, and the
		/// SOAPAction header is the URI in the first argument.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://notify.example/WebService/SendGeneralMessage", RequestNamespace="http://notify.example/WebService/", ResponseNamespace="http://notify.example/WebService/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public bool SendGeneralMessage(string systemID, string userID, string subject, string body, string sender) {
			// Invoke matches the array to the method's parameters by position, so the array order
			// must stay identical to the parameter list of SendGeneralMessage.
			object[] results = this.Invoke("SendGeneralMessage", new object[] {
																		   systemID,
																		   userID,
																		   subject,
																		   body,
																		   sender});
			// The wrapped response is deserialized into an array whose first element is the
			// service's boolean result; the service decides what true or false means.
			return ((bool)(results[0]));
		}
        
		/// <summary>
		/// Starts the same SendGeneralMessage request without blocking; callback runs when the
		/// reply arrives and asyncState is handed back unchanged through the IAsyncResult.
		/// </summary>
		public System.IAsyncResult BeginSendGeneralMessage(string systemID, string userID, string subject, string body, string sender, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("SendGeneralMessage", new object[] {
																	   systemID,
																	   userID,
																	   subject,
																	   body,
																	   sender}, callback, asyncState);
		}
        
		/// <summary>
		/// Must be given the IAsyncResult from the matching BeginSendGeneralMessage; EndInvoke
		/// waits for completion and surfaces any SOAP fault or transport error as an exception
		/// here.
		/// </summary>
		public bool EndSendGeneralMessage(System.IAsyncResult asyncResult) {
			object[] results = this.EndInvoke(asyncResult);
			return ((bool)(results[0]));
		}
        
		/// <summary>
		/// Note the argument order differs from SendGeneralMessage: the recipient list comes before
		/// systemID. The list is one string whose format is left to the service.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://notify.example/WebService/SendEmail", RequestNamespace="http://notify.example/WebService/", ResponseNamespace="http://notify.example/WebService/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public bool SendEmail(string userIDList, string systemID, string subject, string body) {
			// Array order must mirror the signature exactly, since the binding is positional.
			object[] results = this.Invoke("SendEmail", new object[] {
																	 userIDList,
																	 systemID,
																	 subject,
																	 body});
			return ((bool)(results[0]));
		}
        
		public System.IAsyncResult BeginSendEmail(string userIDList, string systemID, string subject, string body, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("SendEmail", new object[] {
																  userIDList,
																  systemID,
																  subject,
																  body}, callback, asyncState);
		}
        
		public bool EndSendEmail(System.IAsyncResult asyncResult) {
			object[] results = this.EndInvoke(asyncResult);
			return ((bool)(results[0]));
		}
        
		/// <summary>
		/// Same shape as SendEmail, but the first argument lists addresses rather than user IDs.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://notify.example/WebService/SendEmailByAddress", RequestNamespace="http://notify.example/WebService/", ResponseNamespace="http://notify.example/WebService/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public bool SendEmailByAddress(string emailList, string systemID, string subject, string body) {
			object[] results = this.Invoke("SendEmailByAddress", new object[] {
																			 emailList,
																			 systemID,
																			 subject,
																			 body});
			return ((bool)(results[0]));
		}
        
		public System.IAsyncResult BeginSendEmailByAddress(string emailList, string systemID, string subject, string body, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("SendEmailByAddress", new object[] {
																		   emailList,
																		   systemID,
																		   subject,
																		   body}, callback, asyncState);
		}
        
		public bool EndSendEmailByAddress(System.IAsyncResult asyncResult) {
			object[] results = this.EndInvoke(asyncResult);
			return ((bool)(results[0]));
		}
        
		/// <summary>
		/// Popup delivery takes a body and a sender but no subject, unlike the email operations.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://notify.example/WebService/SendPopupMessage", RequestNamespace="http://notify.example/WebService/", ResponseNamespace="http://notify.example/WebService/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public bool SendPopupMessage(string userID, string systemID, string body, string sender) {
			object[] results = this.Invoke("SendPopupMessage", new object[] {
																			userID,
																			systemID,
																			body,
																			sender});
			return ((bool)(results[0]));
		}
        
		public System.IAsyncResult BeginSendPopupMessage(string userID, string systemID, string body, string sender, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("SendPopupMessage", new object[] {
																		 userID,
																		 systemID,
																		 body,
																		 sender}, callback, asyncState);
		}
        
		public bool EndSendPopupMessage(System.IAsyncResult asyncResult) {
			object[] results = this.EndInvoke(asyncResult);
			return ((bool)(results[0]));
		}
        
		/// <summary>
		/// sendSMSID is sent in the request and then overwritten with the value the service
		/// returns, so callers see the service-assigned ID after the call.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://notify.example/WebService/SendSMS", RequestNamespace="http://notify.example/WebService/", ResponseNamespace="http://notify.example/WebService/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public bool SendSMS(string userID, string systemID, string content, ref string sendSMSID) {
			// The current sendSMSID value travels as the fourth request element even though it is
			// replaced on return.
			object[] results = this.Invoke("SendSMS", new object[] {
																   userID,
																   systemID,
																   content,
																   sendSMSID});
			// For operations with a ref or out parameter, the response array holds the return
			// value at index 0 and the by-reference value at index 1; for example, a reply of
			// {true, "X"} sets sendSMSID to "X" and returns true.
			sendSMSID = ((string)(results[1]));
			return ((bool)(results[0]));
		}
        
		/// <summary>
		/// The asynchronous form takes sendSMSID by value; the service's returned ID is only
		/// available later through EndSendSMS's out parameter.
		/// </summary>
		public System.IAsyncResult BeginSendSMS(string userID, string systemID, string content, string sendSMSID, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("SendSMS", new object[] {
																userID,
																systemID,
																content,
																sendSMSID}, callback, asyncState);
		}
        
		/// <summary>
		/// Reads the same two-element reply as SendSMS, copying index 1 into sendSMSID before
		/// returning index 0.
		/// </summary>
		public bool EndSendSMS(System.IAsyncResult asyncResult, out string sendSMSID) {
			object[] results = this.EndInvoke(asyncResult);
			sendSMSID = ((string)(results[1]));
			return ((bool)(results[0]));
		}
        
		/// <summary>
		/// Same exchange as SendSMS with a scheduled time inserted before sendSMSID; the DateTime
		/// is serialized by XmlSerializer as an XML date-time value.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://notify.example/WebService/SendSMS_Time", RequestNamespace="http://notify.example/WebService/", ResponseNamespace="http://notify.example/WebService/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public bool SendSMS_Time(string userID, string systemID, string content, System.DateTime sendTime, ref string sendSMSID) {
			object[] results = this.Invoke("SendSMS_Time", new object[] {
																		userID,
																		systemID,
																		content,
																		sendTime,
																		sendSMSID});
			// Index 1 again carries the returned ID, independent of where sendTime sits in the
			// request.
			sendSMSID = ((string)(results[1]));
			return ((bool)(results[0]));
		}
        
		public System.IAsyncResult BeginSendSMS_Time(string userID, string systemID, string content, System.DateTime sendTime, string sendSMSID, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("SendSMS_Time", new object[] {
																	 userID,
																	 systemID,
																	 content,
																	 sendTime,
																	 sendSMSID}, callback, asyncState);
		}
        
		public bool EndSendSMS_Time(System.IAsyncResult asyncResult, out string sendSMSID) {
			object[] results = this.EndInvoke(asyncResult);
			sendSMSID = ((string)(results[1]));
			return ((bool)(results[0]));
		}
        
		/// <summary>
		/// Addresses the SMS by a phone number instead of a user ID; loginSubmit.sendAPassword uses
		/// this call to deliver its one-time code.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://notify.example/WebService/SendSMS_Mobile", RequestNamespace="http://notify.example/WebService/", ResponseNamespace="http://notify.example/WebService/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public bool SendSMS_Mobile(string Mobile_Num, string systemID, string content, ref string sendSMSID) {
			object[] results = this.Invoke("SendSMS_Mobile", new object[] {
																		 Mobile_Num,
																		 systemID,
																		 content,
																		 sendSMSID});
			sendSMSID = ((string)(results[1]));
			return ((bool)(results[0]));
		}
        
		public System.IAsyncResult BeginSendSMS_Mobile(string Mobile_Num, string systemID, string content, string sendSMSID, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("SendSMS_Mobile", new object[] {
																	   Mobile_Num,
																	   systemID,
																	   content,
																	   sendSMSID}, callback, asyncState);
		}
        
		public bool EndSendSMS_Mobile(System.IAsyncResult asyncResult, out string sendSMSID) {
			object[] results = this.EndInvoke(asyncResult);
			sendSMSID = ((string)(results[1]));
			return ((bool)(results[0]));
		}
        
		/// <summary>
		/// Returns whatever DataSet the service serializes; autoClose is passed through to the
		/// service unchanged, and its effect is decided remotely.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://notify.example/WebService/ReceiveSMS", RequestNamespace="http://notify.example/WebService/", ResponseNamespace="http://notify.example/WebService/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public System.Data.DataSet ReceiveSMS(string systemID, bool autoClose) {
			object[] results = this.Invoke("ReceiveSMS", new object[] {
																		  systemID,
																		  autoClose});
			return ((System.Data.DataSet)(results[0]));
		}
        
		public System.IAsyncResult BeginReceiveSMS(string systemID, bool autoClose, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("ReceiveSMS", new object[] {
																   systemID,
																   autoClose}, callback, asyncState);
		}
        
		public System.Data.DataSet EndReceiveSMS(System.IAsyncResult asyncResult) {
			object[] results = this.EndInvoke(asyncResult);
			return ((System.Data.DataSet)(results[0]));
		}
        
		/// <summary>
		/// Takes a received-message ID together with systemID and returns the service's boolean
		/// result.
		/// </summary>
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://notify.example/WebService/CloseReceivedSMS", RequestNamespace="http://notify.example/WebService/", ResponseNamespace="http://notify.example/WebService/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
		public bool CloseReceivedSMS(string systemID, string receivedSMSID) {
			object[] results = this.Invoke("CloseReceivedSMS", new object[] {
																			systemID,
																			receivedSMSID});
			return ((bool)(results[0]));
		}
        
		public System.IAsyncResult BeginCloseReceivedSMS(string systemID, string receivedSMSID, System.AsyncCallback callback, object asyncState) {
			return this.BeginInvoke("CloseReceivedSMS", new object[] {
																		systemID,
																		receivedSMSID}, callback, asyncState);
		}
        
		public bool EndCloseReceivedSMS(System.IAsyncResult asyncResult) {
			object[] results = this.EndInvoke(asyncResult);
			return ((bool)(results[0]));
		}
	}
}
