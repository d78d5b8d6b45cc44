/*
 * Handles single sign-on logins. SSO is a SOAP client proxy for remote login, password and
 * cookie-string operations, and SSOlogin turns an encrypted request argument into a local session.
 * SSOlogin.dispatch hex-decodes the EDATA argument through decryptXML, which writes the bytes to a
 * temporary file, runs the native blf_file routine on it and loads the file as XML. If the XML's
 * timestamp is within 15 minutes of the server clock, dispatch overwrites the local user's profile
 * from the XML, lets the VDIR argument pick an application or report, then writes session values
 * and a _en_session row before redirecting the browser. The private helpers depend on the common
 * object that dispatch creates, so dispatch must run first.
 */
namespace com.entree.authenticate {
//-----------------------------------------------------------------------------
using System;
using System.Web;
using System.Web.UI;  // default of Page.aspx.cs
using System.Configuration;
using com.entree.utility;
using System.IO;

/// <remarks/>
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Web.Services.WebServiceBindingAttribute(Name="SSOSoap", Namespace="http://sso.example/WS/")]
public class SSO : System.Web.Services.Protocols.SoapHttpClientProtocol {
    
    /// <remarks/>
    public SSO() {
        // The endpoint comes from the __SSOWS__ app setting, so each new proxy uses whatever
        // address configuration holds at construction time, and changing the setting affects only
        // proxies created afterwards.
        this.Url = System.Configuration.ConfigurationSettings.AppSettings["__SSOWS__"];
    }
    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sso.example/WS/LoginCheck", RequestNamespace="http://sso.example/WS/", ResponseNamespace="http://sso.example/WS/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public ActionResult LoginCheck(string SystemID, string wsPassword, string LoginID, string Password) {
        // Invoke sends the four values as wrapped literal SOAP parameters in this exact order and
        // blocks until the reply arrives.
        object[] results = this.Invoke("LoginCheck", new object[] {
                    SystemID,
                    wsPassword,
                    LoginID,
                    Password});
        // The reply's first element is the operation's result; a null element comes back as a null
        // ActionResult rather than an exception.
        return ((ActionResult)(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BeginLoginCheck(string SystemID, string wsPassword, string LoginID, string Password, System.AsyncCallback callback, object asyncState) {
        // Starts the same call without blocking; the IAsyncResult must later go to EndLoginCheck
        // to collect the result or any fault.
        return this.BeginInvoke("LoginCheck", new object[] {
                    SystemID,
                    wsPassword,
                    LoginID,
                    Password}, callback, asyncState);
    }
    
    /// <remarks/>
    public ActionResult EndLoginCheck(System.IAsyncResult asyncResult) {
        // EndInvoke waits if the call has not finished and rethrows any SOAP fault here rather
        // than in BeginLoginCheck.
        object[] results = this.EndInvoke(asyncResult);
        return ((ActionResult)(results[0]));
    }

    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sso.example/WS/ResetPassword", RequestNamespace="http://sso.example/WS/", ResponseNamespace="http://sso.example/WS/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public ActionResult ResetPassword(string SystemID, string wsPassword, string LoginID, string SendType) {
        // SendType is passed through unchecked; like every method on this proxy, no argument is
        // validated locally, so any check happens on the remote side.
        object[] results = this.Invoke("ResetPassword", new object[] {
                    SystemID,
                    wsPassword,
                    LoginID,
                    SendType});
        return ((ActionResult)(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BeginResetPassword(string SystemID, string wsPassword, string LoginID, string SendType, System.AsyncCallback callback, object asyncState) {
        // Asynchronous form of ResetPassword; pair it with EndResetPassword on the same
        // IAsyncResult.
        return this.BeginInvoke("ResetPassword", new object[] {
                    SystemID,
                    wsPassword,
                    LoginID,
                    SendType}, callback, asyncState);
    }
    
    /// <remarks/>
    public ActionResult EndResetPassword(System.IAsyncResult asyncResult) {
        // Gets the first reply element as ActionResult, blocking until the call completes.
        object[] results = this.EndInvoke(asyncResult);
        return ((ActionResult)(results[0]));
    }

    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sso.example/WS/ChangePassword", RequestNamespace="http://sso.example/WS/", ResponseNamespace="http://sso.example/WS/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public ActionResult ChangePassword(string SystemID, string wsPassword, string LoginID, string OrigiPassword, string NewPassword) {
        // Five parameters here; OrigiPassword must come before NewPassword, because the order in
        // this array is the order they are sent in.
        object[] results = this.Invoke("ChangePassword", new object[] {
                    SystemID,
                    wsPassword,
                    LoginID,
                    OrigiPassword,
                    NewPassword});
        return ((ActionResult)(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BeginChangePassword(string SystemID, string wsPassword, string LoginID, string OrigiPassword, string NewPassword, System.AsyncCallback callback, object asyncState) {
        // Same argument order as ChangePassword; the result is collected with EndChangePassword.
        return this.BeginInvoke("ChangePassword", new object[] {
                    SystemID,
                    wsPassword,
                    LoginID,
                    OrigiPassword,
                    NewPassword}, callback, asyncState);
    }
    
    /// <remarks/>
    public ActionResult EndChangePassword(System.IAsyncResult asyncResult) {
        // Any fault from the remote ChangePassword call surfaces here.
        object[] results = this.EndInvoke(asyncResult);
        return ((ActionResult)(results[0]));
    }

    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sso.example/WS/GetPAPCookieValue", RequestNamespace="http://sso.example/WS/", ResponseNamespace="http://sso.example/WS/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public ActionResult GetPAPCookieValue(string SystemID, string wsPassword) {
        // Needs only the system identity and service password, with no user-specific argument.
        object[] results = this.Invoke("GetPAPCookieValue", new object[] {
                    SystemID,
                    wsPassword});
        return ((ActionResult)(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BeginGetPAPCookieValue(string SystemID, string wsPassword, System.AsyncCallback callback, object asyncState) {
        // Asynchronous form of GetPAPCookieValue.
        return this.BeginInvoke("GetPAPCookieValue", new object[] {
                    SystemID,
                    wsPassword}, callback, asyncState);
    }
    
    /// <remarks/>
    public ActionResult EndGetPAPCookieValue(System.IAsyncResult asyncResult) {
        // Blocks until done, then casts the first reply element to ActionResult.
        object[] results = this.EndInvoke(asyncResult);
        return ((ActionResult)(results[0]));
    }

    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sso.example/WS/CreateCookie", RequestNamespace="http://sso.example/WS/", ResponseNamespace="http://sso.example/WS/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public ActionResult CreateCookie(string SystemID, string wsAccount, string wsPassword, string originalString) {
        // Unlike the other operations, wsAccount sits between SystemID and wsPassword, so callers
        // must not reuse the argument order of the others.
        object[] results = this.Invoke("CreateCookie", new object[] {
                    SystemID,
                    wsAccount,
                    wsPassword,
                    originalString});
        return ((ActionResult)(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BeginCreateCookie(string SystemID, string wsAccount, string wsPassword, string originalString, System.AsyncCallback callback, object asyncState) {
        // Same four-argument order as CreateCookie.
        return this.BeginInvoke("CreateCookie", new object[] {
                    SystemID,
                    wsAccount,
                    wsPassword,
                    originalString}, callback, asyncState);
    }
    
    /// <remarks/>
    public ActionResult EndCreateCookie(System.IAsyncResult asyncResult) {
        // Gets the CreateCookie reply as ActionResult.
        object[] results = this.EndInvoke(asyncResult);
        return ((ActionResult)(results[0]));
    }

    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sso.example/WS/EncryptStringForCookie", RequestNamespace="http://sso.example/WS/", ResponseNamespace="http://sso.example/WS/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public string EncryptStringForCookie(string originalString, int iServerEncode) {
        // Returns a bare string instead of an ActionResult, so there is no returnCode to check;
        // the int flag is sent unchanged.
        object[] results = this.Invoke("EncryptStringForCookie", new object[] {
                    originalString,
                    iServerEncode});
        // Only the first reply element is read; if it is null, null is returned.
        return ((string)(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BeginEncryptStringForCookie(string originalString, int iServerEncode, System.AsyncCallback callback, object asyncState) {
        // Asynchronous form of EncryptStringForCookie.
        return this.BeginInvoke("EncryptStringForCookie", new object[] {
                    originalString,
                    iServerEncode}, callback, asyncState);
    }
    
    /// <remarks/>
    public string EndEncryptStringForCookie(System.IAsyncResult asyncResult) {
        // Gets the encrypted string once the call completes.
        object[] results = this.EndInvoke(asyncResult);
        return ((string)(results[0]));
    }

    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://sso.example/WS/DecryptStringForCookie", RequestNamespace="http://sso.example/WS/", ResponseNamespace="http://sso.example/WS/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public string DecryptStringForCookie(string originalString, int iServerDecode) {
        // Mirror of EncryptStringForCookie with the same argument shape and a string result.
        object[] results = this.Invoke("DecryptStringForCookie", new object[] {
                    originalString,
                    iServerDecode});
        return ((string)(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BeginDecryptStringForCookie(string originalString, int iServerDecode, System.AsyncCallback callback, object asyncState) {
        // Asynchronous form of DecryptStringForCookie.
        return this.BeginInvoke("DecryptStringForCookie", new object[] {
                    originalString,
                    iServerDecode}, callback, asyncState);
    }
    
    /// <remarks/>
    public string EndDecryptStringForCookie(System.IAsyncResult asyncResult) {
        // Gets the decrypted string once the call completes.
        object[] results = this.EndInvoke(asyncResult);
        return ((string)(results[0]));
    }
}

/// <remarks/>
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://sso.example/WS/")]
public class ActionResult {
    
    /// <remarks/>
    public int returnCode;
    
    /// <remarks/>
    public string returnValue;
    
    /// <remarks/>
    public string[] addInfo;
    
    /// <remarks/>
    public string returnMessage;
}
//-----------------------------------------------------------------------------
public class SSOlogin {
    
        /// <summary>
        /// The constructor captures the page and its request and response; dispatch uses the
        /// response to redirect or print errors and reads the client address from the request.
        /// </summary>
        Page page;
        HttpRequest  request;
        HttpResponse response;
        /// <summary>
        /// Assigned only at the start of dispatch, not in the constructor; getXmlAttribForSql and
        /// decryptXML dereference it, so calling them before dispatch would fail.
        /// </summary>
        common ocm;
        
	/**
	 * Constructor
	 * Save the page, request, response objects
	 */ 
	public SSOlogin(Page page){
			// Kept so dispatch can build its common object from the same page.
			this.page     = page;

			// Request and response are cached once, so later code does not have to go back through
			// page.
			request  = page.Request;
			response = page.Response;
	}      

  /// <summary>
  /// Native routine in the FSBLF library. decryptXML calls it on a file path with a mode string, a
  /// key and its length, and two 32-bit values taken from the input, then loads that same path as
  /// XML, so the routine must leave XML in that file.
  /// </summary>
  [System.Runtime.InteropServices.DllImport("FSBLF", EntryPoint = "blf_file")]
  private static extern void blf_file(string fname, String smode, string key, int l, uint iv1, uint iv2);


        /// <summary>
        /// Returns silently, with nothing written and no redirect, whenever decryption fails, the
        /// timestamp is outside the window, the login id is unknown, VDIR is unrecognised, a report
        /// QID is missing, the application check fails or the user is not active. Only exceptions
        /// produce output.
        /// </summary>
        public void dispatch(){
            DB db;
            string uid;
            string SQL;
            xmldom xml;
            string vdir;
            string reqchkvalue;
            string reqappid;
            string defgrpid;
            string guidList;
            string redirectto;
            string xml_chklogintime;
            System.DateTime chklogintime;
            // Read once, so the window check and the LoginTime session value use the same instant.
            System.DateTime curtime = DateTime.Now;
            System.Globalization.DateTimeFormatInfo dateTimeFormat   = new System.Globalization.DateTimeFormatInfo();

            redirectto = "";
            ocm = new common(page, true, false, false);

            try {
                xml = new xmldom();

                // EDATA must decrypt into XML; a malformed or failing value skips the whole login
                // path.
                if(decryptXML(xml, ocm.argv("EDATA"))){
                    db = new DB(ocm);
                    //解密后判断时间
                    xml_chklogintime = getXmlAttrib(xml, "/SSO/USER", "TS");
                    // The parse uses a format object whose full pattern is yyyy-MM-dd HH:mm:ss,
                    // matching how the TS attribute is written.
                    dateTimeFormat.FullDateTimePattern = "yyyy-MM-dd HH:mm:ss";
                    // A missing TS attribute comes back as an empty string, and parsing it throws,
                    // which sends control to the catch block below.
                    chklogintime = DateTime.Parse( xml_chklogintime, dateTimeFormat);
                    string loginid =getXmlAttrib(xml, "/SSO/USER/Row[@Name='loginid']", "Value");
                    // The lookup runs before the time check, but its row is only read if the
                    // timestamp passes.
                    db.Execute("select \"uid\", defgrpid from \"_en_user\" where loginid='" + ocm.EscapeSQL(loginid) + "'");
                    // The window is open at both ends. With TS 10:00:00 the check passes at
                    // 10:14:59, but at 10:15:00 TS plus 15 minutes equals the current time, the
                    // second CompareTo returns 0, and the login is dropped.
                    if((chklogintime.AddMinutes(-15.0)).CompareTo(curtime) < 0 && (chklogintime.AddMinutes(15.0)).CompareTo(curtime) > 0  ) {
                        if(db.next()){
                            defgrpid = db.rs("defgrpid");
                            uid = db.rs("uid");
                            // Profile columns are replaced from the XML on every login; a missing
                            // Row yields '' and blanks that column rather than keeping the old
                            // value.
                            SQL = "update \"_en_user\" "
                                + " set fullname = " + getXmlAttribForSql(xml, "/SSO/USER/Row[@Name='fullname']", "Value")
                                + " , email = " + getXmlAttribForSql(xml, "/SSO/USER/Row[@Name='email']", "Value")
                                + " , deflanguage = " + getXmlAttribForSql(xml, "/SSO/USER/Row[@Name='lang']", "Value");
                            SQL = SQL
                                + " where loginid = '" + ocm.EscapeSQL(loginid) + "'";
                            db.ExecuteUpdate(SQL);
                            //更新eCRM_user表信息
                            SQL = "update eCRM_USER set usr_phone1 = " + getXmlAttribForSql(xml, "/SSO/USER/Row[@Name='phone']", "Value")
                                + ", usr_phone2 = " + getXmlAttribForSql(xml, "/SSO/USER/Row[@Name='phone2']", "Value")
                                + ", usr_fax = " + getXmlAttribForSql(xml, "/SSO/USER/Row[@Name='fax']", "Value")
                                + ", usr_mobile = " + getXmlAttribForSql(xml, "/SSO/USER/Row[@Name='cellular']", "Value")
                                + ", usr_department = " + getXmlAttribForSql(xml, "/SSO/USER/Row[@Name='department']", "Value")
                                + ", usr_title = " + getXmlAttribForSql(xml, "/SSO/USER/Row[@Name='title']", "Value")
                                + ", usr_company = " + getXmlAttribForSql(xml, "/SSO/USER/Row[@Name='company']", "Value");
                            // The extended profile table is keyed by uid, which comes from the
                            // lookup above, not by loginid.
                            db.ExecuteUpdate(SQL + " where uid = '" + ocm.EscapeSQL(uid) + "'");

                            // The group list is stored in the session before the application check
                            // and is reused later in the _en_session row.
                            guidList = ocm.GetUGIDList(uid);
                            ocm.setSession("GUIDList", guidList);

                            reqappid    = null;
                            vdir = ocm.argv("VDIR");
                            // URLA and URLS each map to a fixed application class id; URLG instead
                            // needs a QID from the ARGV section and sets the redirect target.
                            if (vdir.Equals("URLA")){
                                reqappid = "entree_ecrm_analysis_report";
                            }else if (vdir.Equals("URLS")){
                                reqappid = "entree_ecrm_status_report";
                            }else if (vdir.Equals("URLG")){
                                reqchkvalue = getXmlAttrib(xml, "/SSO/ARGV/Row[@Name='QID']", "Value");
                                // A URLG request without a QID ends the login before any session
                                // identity is set.
                                if(reqchkvalue.Equals("")){
                                    return;
                                }
                                redirectto = "getrpt.aspx?QID=" + reqchkvalue;
                            }else return;
                            // Only URLA and URLS set reqappid, so URLG skips the application
                            // check, and so does a user with no default group.
                            if(  reqappid != null &&  ! ( "".Equals(defgrpid) ) ) {
                                reqchkvalue    = "";
                                // Finds an active application of the requested class under the
                                // user's default group; only the first matching row is used.
                                db.Execute("select objid from \"_en_application\" where status='A' and pobjid = '" + ocm.EscapeSQL(defgrpid) + "' and classid = '" + ocm.EscapeSQL(reqappid) + "'");
                                if(db.next()){
                                    reqchkvalue = db.rs("objid");
                                }
                                // Both a missing application and a failed rd permission check end
                                // the login without a session.
                                if(reqchkvalue.Equals("") || ! ocm.isAclAllowTo("rd", reqchkvalue, db, false) ){
                                    return;
                                }

                                ocm.setSession("$APPID$", reqchkvalue);
                            }
                            // The user row is read again after the updates, so the session gets
                            // the new fullname and deflanguage; status must be A or no session is
                            // created.
                            db.Execute("select * from \"_en_user\" where loginid='" + ocm.EscapeSQL(loginid) + "'");
                            if( db.next() && db.rs("status").Equals("A") ){
                                ocm.setSession("UID", db.rs("uid") );
                                ocm.setSession("LoginTime", ocm.getDateTime(curtime, "D3") );
                                ocm.setSession("DefGroupID", db.rs("defgrpid") );
                                ocm.setSession("Status",  db.rs("status")  );
                                ocm.setSession("LoginID", loginid );
                                ocm.setSession("FullName", db.rs("fullname") );
                                ocm.setSession("MyGID", db.rs("myGID") );
                                // The token is a fresh value from CreateGUID and becomes the key
                                // of the _en_session row inserted below.
                                ocm.setSession("token",  ocm.CreateGUID()  );
                                // The stored language value is the user's deflanguage with a %
                                // sign in front.
                                ocm.setSession("language", "%" + db.rs("deflanguage") );
                                // Records the session with the client address from REMOTE_ADDR and
                                // the group list saved earlier.
                                db.ExecuteUpdate("insert into \"_en_session\" (token, \"uid\", logintime, ipaddress, ugidlist) values('" + ocm.Session("token") + "','" + ocm.EscapeSQL(ocm.Session("UID")) + "'," + ocm.saveDateTime(System.DateTime.Now) + ",'" +  ocm.EscapeSQL(request.ServerVariables.Get("REMOTE_ADDR")) + "','" + ocm.EscapeSQL(ocm.Session("GUIDList") ) +  "')" );
                                // WelcomeName is optional, so any failure in this lookup is
                                // ignored and the login still completes.
                                try {	
                                    db.Execute("select WelcomeName from v_en_user_detail where \"uid\" = '" + ocm.EscapeSQL(ocm.Session("UID")) + "'" );
                                    if( db.next() ){
                                        string welcomeName = db.rs("WelcomeName");
                                        if( ! welcomeName.Equals("") )
                                            ocm.setSession("WelcomeName",welcomeName);
                                    }
                                }catch(Exception){ }
                                db.close();
                                // With no report target, the redirect goes to the
                                // application-level entree value.
                                if (redirectto.Equals("")) redirectto = ocm.Application("entree");
                                ocm.browserRedirect(response, redirectto);
                            }
                        }  // end of if (db.next())
                    }
                }
            }catch(Exception e){
                // The error is logged in full, but the page shows only the exception text before
                // the stack trace.
                ocm.logError(e);
                response.Write("<ul>");
                foreach(string ss in e.ToString().Split('\n')){
                    // Lines of the exception text are printed until the first one starting with
                    // three spaces and at, where the stack frames begin.
                    if(ss.IndexOf("   at")==0){
                        break;
                    }
                    // Each line is HTML-encoded before it goes into the list.
                    response.Write("<li>"+HttpUtility.HtmlEncode(ss)+"</li>");
                }
                response.Write("</ul>");
            }

        }  // ;;;; end of dispatch ();;;;

        private string getXmlAttrib(xmldom oXML, string xpath, string attr) {
            // getAttr takes no node argument, so it depends on the selectNode call just before it
            // on the same object; a missing node returns an empty string instead of reading an
            // attribute.
            return (oXML.selectNode(xpath) != null) ? oXML.getAttr(attr) : "";
        }
        private string getXmlAttribForSql(xmldom oXML, string xpath, string attr) {
            // The value is escaped and wrapped in single quotes, ready to drop into the SQL text;
            // a missing node becomes ''.
            return "'" + ocm.EscapeSQL(getXmlAttrib(oXML, xpath, attr)) + "'";
        }

        private Boolean decryptXML(xmldom oXML, string codedata){
            FileStream fs = null;
            string fileName = "";
            string key = "<BLOWFISH_KEY>";
            // The input needs at least 16 hex characters for the two 32-bit values.
            if (codedata.Length < 16){
                return false;
            }
            try{
                // Characters 0 to 7 and 8 to 15 are each parsed as a hexadecimal UInt32; a non-hex
                // character throws, and the catch returns false.
                uint iv1 = UInt32.Parse(codedata.Substring(0, 8)  , System.Globalization.NumberStyles.HexNumber );
                uint iv2 = UInt32.Parse(codedata.Substring(8, 8)  , System.Globalization.NumberStyles.HexNumber );
                // The rest must be whole 8-byte blocks. For a 48-character input, l is 32, 32 % 16
                // is 0, and the array gets 16 bytes; for a 40-character input, l is 24 and the
                // input is rejected.
                int l = codedata.Length - 16;
                if(l % 16 != 0){
                    return false;
                }
                byte[] cryptArray = new byte[l/2];
                int i=0;
                // Every two hex characters after position 16 become one byte, in order.
                for (int k=16; k< codedata.Length; k+=2 ){
                    cryptArray[i++] = byte.Parse( codedata.Substring(k, 2), System.Globalization.NumberStyles.HexNumber );
                }
                // The file name comes from WorkingDir plus a CreateGUID value, so each call writes
                // its own file.
                fileName = ocm.Application("WorkingDir") + ocm.CreateGUID() + ".xml" ;
                fs = new FileStream( fileName, System.IO.FileMode.Create );
                fs.Write(cryptArray, 0, cryptArray.Length);
                fs.Close();
                // Cleared after closing so the finally block does not close it again.
                fs = null;
                blf_file(fileName, "DI", key, key.Length, iv1 , iv2);
                // The XML is loaded into memory before the finally block deletes the file, so oXML
                // stays usable afterwards.
                oXML.loadFile(fileName);
                return true;
            }catch(Exception e) {
                // Any failure is logged and reported as false, so dispatch treats bad input like a
                // missing login.
                ocm.logError(e);
                return false;
            }finally{
                // Closes the stream only if an exception came between opening and closing it.
                if(fs != null){
                    fs.Close();
                }
                // The temporary file is removed on success and on failure, whenever a name was
                // assigned.
                if(! fileName.Equals("")){
                    FileInfo fl = new FileInfo(fileName);
                    if(fl.Exists)
                        fl.Delete();
                }
            }
        }


}
}
