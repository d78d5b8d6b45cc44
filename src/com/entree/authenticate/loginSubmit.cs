/*
 * Drives login and logout for a hosting ASP.NET page. dispatch takes the user identity from the
 * single sign-on module or, failing that, from posted form fields, optionally checks a one-time
 * SMS code, confirms credentials through SSO.LoginCheck, loads the user row, fills session values,
 * records a row in _en_session, and redirects. sendAPassword must run before a login post when
 * code checking is enabled, because it stores the code in a cookie that checkAPassword later
 * compares against the posted dtpwd field. logout removes the user's _en_session rows, closes the
 * login record when system logging is on, and abandons the session.
 */
namespace com.entree.authenticate
{
	using System;
	using System.IO;
	using System.Web.UI;
	using System.Web;
	using com.entree.utility;
	using net.DrariFen.Web2;
	using System.Data;
	using System.Security.Cryptography;

	/// <summary>
	/// Holds the page plus its request and response so every method works against the current HTTP
	/// exchange.
	/// </summary>
	public class loginSubmit
	{
		private const string CONTENT_TYPE = "text/html; charset=BIG5";
		/// <summary>
		/// One message is shown for an empty password, an unknown login name, a rejected LoginCheck
		/// and a suspended account, so the redirect never tells them apart.
		/// </summary>
		private const string LOGINFAILEDMSG = "对不起，你输入的用户/密码错误，请确认是否正确！";
		private Page page;
		private System.Web.HttpRequest request;
		private System.Web.HttpResponse response;

		/// <summary>
		/// The page must already have a live Request and Response, as they are captured once here.
		/// </summary>
		public loginSubmit(Page page)
		{
			this.page = page;
			request = page.Request;
			response = page.Response;

		}

		/// <summary>
		/// Deletes every _en_session row for the current UID, so all of that user's session tokens
		/// are removed, not just this browser's.
		/// </summary>
		public void logout()
		{
			common ocm;
			ocm = new common(page);
			ocm.xml = new xmldom();


			/* 清除 _en_session 中的 token */
			DB db;

			db = new DB(ocm.Application("connection"), ocm.Application("Trace"));

			db.ExecuteUpdate("delete from \"_en_session\" where \"uid\"='" + ocm.EscapeSQL(ocm.Session("UID")) + "'");

			db.close();

			// Logging failures are swallowed so Session.Abandon below still runs.
			try
			{
				if (ocm.isSession("$TBLogLoginRecordID"))
					if (ocm.needSysLog())
					{
						string sID = ocm.Session("$TBLogLoginRecordID");

						entreeSysLogBO o = ocm.getSysLogInstance();

						if (o != null)
							o.tblog_logout(sID, DateTime.Now);
					}
			}
			catch(Exception e2)
			{
			}

			// Abandoning last keeps UID and the log record ID readable for the steps above.
			page.Session.Abandon();
		}

		public void dispatch()
		{
			string message = "";
			common ocm;
			ocm = new common(page);

			bool verifyOKState = false;

			try
			{
				
				string verSetting = ocm.Application("__verifyPassword__");
				string userid ="";
				string username = "";
				string password = "";
				// An empty account from the single sign-on module selects the form-based login
				// path; a non-empty one skips the form and the one-time code check.
				userid=PAP.SSO.GMCCPAPModule.GetUserID();
				username = PAP.SSO.GMCCPAPModule.GetUserAccount();
				if (username.Trim()=="")		//使用直接登录
				{
					// An empty form means the page is being shown rather than posted, so nothing
					// is done.
					if (request.Form.Count <= 0)	//初入登录窗口
						return;

					username = request.Form.Get("username").Trim();		//用户登陆名
					password = request.Form.Get("password").Trim();	//登陆密码

					// checkAPassword writes its own alert script on failure, so dispatch just
					// returns without redirecting.
					if (!checkAPassword(verSetting))		//动态密码
						return;
				}

				DB db = new DB(ocm);
				// A session marked "Locked" stops the login silently; this method itself only ever
				// sets LoginCount to "1".
				if ( ocm.Session("LoginCount") == "Locked")
					return;

				ocm.logClass("default.doPost");

				try
				{
					string loggedAppID = "SZ";

					string cookieDomain = "portal.example";

					// With loggedAppID "SZ" the cookie name becomes "__SZPAPADLogin-Passport__";
					// its presence decides which branch below runs.
					string cookieNamePattern = "__" + loggedAppID.Trim().ToUpper() + "PAPADLogin-Passport__";

					SSO papSSO = new SSO();

					if ( request.Cookies[cookieNamePattern] == null)
					{
						// Without the passport cookie a password is required; an empty one
						// redirects to the login page with the failure message.
						if (password.Trim() == "")
						{
							ocm.logMessage("Invalid Password");
							message = LOGINFAILEDMSG;
				
							ocm.browserRedirect(response,ocm.Application("LoginPage") + "?msg=" + page.Server.UrlEncode(message));
							return;
						}

						db.Execute("select uid  from \"_en_user\" where loginid='" + ocm.EscapeSQL(username) + "'");

						// If no row matches the login name, LoginCheck is skipped and the lookup
						// after this block fails as well, producing the failure message.
						if (db.next())
						{
							userid = db.rs("UID");
							
							ActionResult retValue =	papSSO.LoginCheck(ocm.Application("__SystemID__") ,ocm.Application("__SysPassword__") ,username,password);

							if (retValue.returnCode == 1)
							{
								HttpCookie loginCookie = new HttpCookie(cookieNamePattern);
								loginCookie.Domain = cookieDomain;
								// The cookie carries the encrypted "uid|loginid" pair, for example
								// "U1|alice" before encryption.
								loginCookie.Value = papSSO.EncryptStringForCookie(userid.Trim() + "|" + username.Trim(),1);
								response.Cookies.Add(loginCookie);
							}
							else
							{
						
								message = LOGINFAILEDMSG;
								ocm.logMessage("Invalid User name = " + username);

								ocm.browserRedirect(response,ocm.Application("LoginPage") + "?msg=" + page.Server.UrlEncode(message));
								return;
							}
						}
					}
					else
					{
						// With the passport cookie present, the identity is re-read from the
						// single sign-on module and only existence in _en_user is checked.
						userid = PAP.SSO.GMCCPAPModule.GetUserID();
						username = PAP.SSO.GMCCPAPModule.GetUserAccount();
						HttpCookie loginCookie = new HttpCookie(cookieNamePattern);
						loginCookie.Domain = cookieDomain;

						db.Execute("select * from \"_en_user\" where loginid='" + ocm.EscapeSQL(username) + "'");

						if (!db.next())
						{
							ocm.logMessage("userid=" + userid + "and loginid=" +username);
							ocm.browserRedirect(response,"http://partners.portal.example/aspx/e2Error.aspx");
							return;
						}
					}
				}
				catch(Exception oe)
				{
					ocm.logError(oe);
					throw oe;
				}

				// Trimmed so trailing spaces typed by the user still match loginid.
				username=username.Trim(); //users input maybe "xxxxx "

				db.Execute("select * from \"_en_user\" where loginid='" + ocm.EscapeSQL(username) + "'");

				if (!db.next())
				{
				
					message = LOGINFAILEDMSG;
					ocm.logMessage("Invalid User name = " + username);
				}
				else
				{

					ocm.logMessage("User=" + username);
					ocm.setSession("LoginID", username);

					string vp= db.rs("PasswordDigest");

					ocm.setSession("UID", db.rs("uid"));
					// Prefixes the password with the UID; for UID "U1" and password "pw" this
					// gives "U1pw".
					password = ocm.Session("UID") + password;

					// Only a status of exactly "A" lets the login continue.
					if (!db.rs("status").Equals("A"))
					{
						ocm.logMessage("User suspended");
					
						message = LOGINFAILEDMSG;
					}
					else
					{
						// IsConcurrentLogin returns false on every path, so this branch always
						// runs once status is "A".
						if ( IsConcurrentLogin(username,ocm) == false )
						{
							DateTime dtNow = DateTime.Now;

							ocm.setSession("LoginTime",ocm.getDateTime(dtNow,"D3"));
							ocm.setSession("DefGroupID",db.rs("defgrpid"));
							ocm.setSession("Status",db.rs("status"));
							ocm.setSession("LoginID",username);
							ocm.setSession("FullName",db.rs("fullname"));
							ocm.setSession("MyGID",db.rs("myGID"));
							// The new GUID token becomes the key of the _en_session row inserted
							// below, which logout later deletes by UID.
							ocm.setSession("token",ocm.CreateGUID());
							ocm.setSession("language","%" + db.rs("deflanguage"));
							ocm.setSession("GUIDList",ocm.GetUGIDList(ocm.Session("UID")));
					
							// Values are passed through EscapeSQL before being spliced into the
							// statement text.
							db.ExecuteUpdate("insert into \"_en_session\" (token, \"uid\", logintime, ipaddress, ugidlist) values('" 
								+ ocm.EscapeSQL(ocm.Session("token")) 
								+ "','" + ocm.EscapeSQL(ocm.Session("UID")) + "'" + "," 
								+ ocm.saveDateTime(DateTime.Now) + ",'" 
								+ ocm.EscapeSQL(request.ServerVariables.Get("REMOTE_ADDR")) + "','" + ocm.EscapeSQL(ocm.Session("GUIDList")) + "')");

							// WelcomeName is optional: lookup errors are ignored and an empty
							// value leaves the session key unset.
							try
							{
								db.Execute("select WelcomeName from v_en_user_detail where \"uid\" = '" + ocm.EscapeSQL(ocm.Session("UID")) + "'");

								if (db.next())
								{
									string welcomeName = db.rs("WelcomeName");
									if ( ! welcomeName.Equals("") )
										ocm.setSession("WelcomeName",welcomeName);
								}
							}
							catch(Exception e)
							{
							}

							db.close();
							verifyOKState = true;
						}
					}
				}




				// Runs for both successful and failed verification before the redirect.
				ocm.setSession("LoginCount","1");					

				if (verifyOKState)
				{
					
					string redirectURL = page.Request.QueryString.Get("FROMURL");
					Uri fromURL;

					// FROMURL is resolved against the current URL and kept only if it lands on the
					// same authority. "/app/x?y=1" on this host becomes "/app/x?y=1", while a link
					// to another host falls back to the configured "entree" page.
					if (redirectURL == null || redirectURL.Length <= 0 || !Uri.TryCreate(page.Request.Url, redirectURL, out fromURL) || fromURL.Authority != page.Request.Url.Authority)	//only to this site
						redirectURL = ocm.Application("entree");
					else
						redirectURL = fromURL.PathAndQuery + fromURL.Fragment;

					try
					{
						if (ocm.needSysLog())
						{
							entreeSysLogBO o = ocm.getSysLogInstance();

							if (o != null)
							{
								string strIPAddress = page.Request.ServerVariables.Get("REMOTE_ADDR");

								// The returned record ID is kept in session so logout can close
								// the same log entry.
								string sRecordID = o.tblog_login(DateTime.Now, ocm.Session("UID"), strIPAddress, strIPAddress, page.Request.ServerVariables.Get("LOCAL_ADDR"));

								ocm.setSession("$TBLogLoginRecordID", sRecordID);
							}
						}
					}
					catch(Exception e2)
					{
					}

					ocm.browserRedirect(response, redirectURL);
					
				}
				else
					ocm.browserRedirect(response,ocm.Application("LoginPage") + "?msg=" + page.Server.UrlEncode(message));
			}
			catch(Exception oe)
			{
				// The response is replaced by the exception text with one list item per line,
				// stopping at the first line starting with "   at". A message line followed by a
				// stack frame therefore yields a single item.
				if (ocm != null)
					ocm.logError(oe);

				response.Clear();

				response.Write("<ul>");
				
				foreach( string x in oe.ToString().Split('\n'))
				{
					if (x.IndexOf("   at") == 0) 
					{
						break;
					}
					else
					{
						response.Write("<li>" + x + "</li>");
					}
				}
				
				response.Write("</ul>");

				response.End();
			}
		}

		/// <summary>
		/// When LoginConcurrent is anything other than "true", existing _en_session rows for the
		/// UID are deleted so the new login replaces them. Every path, including errors, returns
		/// false.
		/// </summary>
		private bool IsConcurrentLogin(string loginId,common ocm )
		{
			DB db = new DB(ocm); 

			try
			{
				if (ocm.Application("LoginConcurrent").CompareTo("true") != 0 )	//No concurrent login is allowed
				{
					db.Execute("select \"uid\" from \"_en_session\" where \"uid\"='" + ocm.EscapeSQL(ocm.Session("UID")) + "'");

					if ( db.next())		//user already loggedin, DELETE the past login session

						db.ExecuteUpdate("delete from \"_en_session\" where \"uid\"='" + ocm.EscapeSQL(ocm.Session("UID")) + "'");					
					db.close();

                    return false;

				}
				else
				{
					return false;

				}
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Generates a six-letter code, texts it to the phone number that strGetMobile finds, and
		/// only on a true reply sets a cookie named by that number holding the code.
		/// </summary>
		public void sendAPassword()		//发送动态密码
		{
			common ocm = new common(page);
			string mobile = strGetMobile();
			string sPwd = buildRandomLetter();
			string sendSMSID = "";

			if (new Notify().SendSMS_Mobile(mobile, ocm.Application("__SystemID__"), sPwd, ref sendSMSID))
				response.Cookies.Add(new HttpCookie(mobile, sPwd));
		}

		/// <summary>
		/// Makes its own LoginCheck with the posted username and password, then reads TelPhone from
		/// the account details. It returns an empty string when LoginCheck does not return 1.
		/// </summary>
		string strGetMobile()		//取得手机号码
		{
			string sUserName = request.Form.Get("username").Trim();	//取得用户名
			string sPassWord = request.Form.Get("password").Trim();	//取得用户密码
			string sUserID = "";
			string myPhone ="";
			SSO pap = new SSO();
			//用户登陆
			ActionResult actionResult = 
								pap.LoginCheck(
								"YOUR_PAP_APP_ID", //用户应用程序标识
								"YOUR_PAP_APP_PASSWORD",  //应用程序密码
								sUserName, //登陆用户名
								sPassWord  //登陆密码
								);
			//判断用户登陆是否成功
			if(actionResult.returnCode==1)
			{
				//如果登陆成功后获取用户UserID
				sUserID = actionResult.returnValue;

				//实例化得到用户ID的UserData
				UserData oUserData = new UserData();

				//实例化用户详细信息
				PartnerUserDetail oDetail = 
						oUserData.GetAccountDetail(
						"YOUR_PAP_APP_ID",	//用户应用程序标识
						"YOUR_PAP_APP_PASSWORD",	//应用程序密码
						sUserID	//用户UserID
						);
				
				myPhone = oDetail.TelPhone;	//获取用户手机
				
				return myPhone;
			}
			else
				return myPhone;			
		}

		string buildRandomLetter()
		{
			// A cryptographic generator is used instead of System.Random for the code letters.
			RandomNumberGenerator r = RandomNumberGenerator.Create();
			byte[] buffer = new byte[1];
			char letter;   
			
			string letters="";   
			
			for (int i=0; i<6; i++)   
			{   
				do
				{
					r.GetBytes(buffer);
				} while (buffer[0] >= 234);
				// For example, a byte of 27 gives 27 % 26 = 1, which is 'b'.
				letter=(char)('a' + buffer[0] % 26);   
				letters=letters+letter;

			}
			
			return letters;


		}

		 //验证动态密码正确性
		bool checkAPassword(string sVerify)
		{
			// Compares the posted dtpwd field with the cookie that sendAPassword set under the
			// phone number that strGetMobile returns. On a missing or mismatched cookie it writes
			// an alert script and returns false.
			string mobile=strGetMobile();		//获取手机号
			bool returnValue=true;

			string sPwd=request.Form.Get("dtpwd").Trim();		//获取动态密码

			// The check runs only when the setting is "true" in any letter case; any other value
			// accepts the login without a code.
			if(sVerify.Trim().ToLower()=="true")		//是否验证动态密码
			{
				
				
				HttpCookie cookRePwd=request.Cookies.Get(mobile);		//取得Cookie保存动态密码
				if(cookRePwd==null)		//Cookie不存在返回
				{
					response.Write("<script language=javascript>alert(\"请先获取动态密码。\");</script>");
					returnValue=false;
				}
				else if(sPwd==cookRePwd.Value.ToString())		//动态密码验证正确返回
				{
					returnValue=true;
				}
				else								//动态密码验证错误返回
				{
					response.Write("<script language=javascript>alert(\"密码不正确。\");</script>");
					returnValue=false;
				}

			}
			else
			{
				returnValue=true;
			}
			return returnValue;
		}
	}
}
