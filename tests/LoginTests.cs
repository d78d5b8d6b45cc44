// HTTP tests against the host that ../start.sh starts on 127.0.0.1:8080; rows are checked in PostgreSQL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LoginTests
{
	const string Base = "http://127.0.0.1:8080/";
	const string Connection = "Host=127.0.0.1;Database=security;Username=security;Password=security";
	const string PapCookie = "__SZPAPADLogin-Passport__";
	const string ErrorUrl = "http://partners.portal.example/aspx/e2Error.aspx";
	/// <summary>
	/// Redirects are not followed, so tests can read the 302 Location. With no cookie store, each
	/// request carries only the cookies passed to Send.
	/// </summary>
	static readonly HttpClient http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false });

	public LoginTests()
	{
		// Sessions counts rows for U1 absolutely, so every test starts from zero.
		Sql("delete from _en_session where uid = 'U1'");
	}

	static HttpResponseMessage Send(string path, string cookies, params string[] form)
	{
		// form holds alternating name/value pairs: ("username","demo","password","x") posts two
		// fields, and no pairs sends a GET.
		HttpRequestMessage m = new HttpRequestMessage(form.Length > 0 ? HttpMethod.Post : HttpMethod.Get, Base + path);
		if (cookies != null)
			m.Headers.Add("Cookie", cookies);
		if (form.Length > 0)
			m.Content = new FormUrlEncodedContent(Enumerable.Range(0, form.Length / 2)
				.Select(i => new KeyValuePair<string, string>(form[2 * i], form[2 * i + 1])));
		return http.SendAsync(m).Result;
	}

	static string Cookie(HttpResponseMessage r, string name)
	{
		IEnumerable<string> all;
		if (!r.Headers.TryGetValues("Set-Cookie", out all))
			return null;
		string c = all.FirstOrDefault(s => s.StartsWith(name + "="));
		// Returns the value before the first attribute, so "name=abc; path=/" gives "abc". It
		// returns null when the cookie isn't set.
		return c == null ? null : c.Split(';')[0].Substring(name.Length + 1);
	}

	static string Location(HttpResponseMessage r)
	{
		// Fails unless the response is a 302, so every Location call also asserts the redirect.
		Assert.Equal(HttpStatusCode.Found, r.StatusCode);
		return r.Headers.Location.OriginalString;
	}

	static object Sql(string sql)
	{
		using (NpgsqlConnection con = new NpgsqlConnection(Connection))
		{
			con.Open();
			return new NpgsqlCommand(sql, con).ExecuteScalar();
		}
	}

	static long Sessions()
	{
		return (long)Sql("select count(*) from _en_session where uid = 'U1'");
	}

	static string DynamicPassword(string user, string password)		//presses the button, reads the password from the stand-in's outbox
	{
		HttpResponseMessage r = Send("login.aspx", null, "username", user, "password", password, "dtpwd", "", "getpwd", "x");
		// Uses the newest outbox line, split on tabs, where field 0 is the cookie name and field 2
		// the password. The assert checks that the response set that cookie to the same value. The
		// result is a ready Cookie header such as name=value.
		string[] sms = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/outbox.txt")).Last().Split('\t');
		Assert.Equal(sms[2], Cookie(r, sms[0]));
		return sms[0] + "=" + sms[2];
	}

	static HttpResponseMessage Login(string user, string password, string dynamicCookie, string dtpwd)
	{
		return Send("login.aspx", dynamicCookie, "username", user, "password", password, "dtpwd", dtpwd);
	}

	static string PapValue(string userAndAccount)
	{
		// The cookie value is the base64 of the UTF-8 text, for example of "U1|demo".
		return PapCookie + "=" + Convert.ToBase64String(Encoding.UTF8.GetBytes(userAndAccount));
	}

	[Fact]
	public void FormLoginWithDynamicPasswordOpensASession()
	{
		// The count is taken before the login, so the final check proves exactly one new syslog
		// row whatever earlier tests left.
		long records = (long)Sql("select count(*) from _en_syslog where uid = 'U1'");
		string dynamicCookie = DynamicPassword("demo", "demo123");
		HttpResponseMessage r = Login("demo", "demo123", dynamicCookie, dynamicCookie.Split('=')[1]);
		Assert.Equal("/main.aspx", Location(r));
		Assert.Equal(1, Sessions());
		Assert.NotNull(Cookie(r, PapCookie));
		Assert.Equal(records + 1, (long)Sql("select count(*) from _en_syslog where uid = 'U1'"));
	}

	[Fact]
	public void PapCookieLogsInWithoutTheForm()
	{
		Assert.Equal("/main.aspx", Location(Send("login.aspx", PapValue("U1|demo"))));
		Assert.Equal(1, Sessions());
		// An unknown user X is sent to the error page instead of main.
		Assert.Equal(ErrorUrl, Location(Send("login.aspx", PapValue("X|guest"))));
		// A relative FROMURL is followed after decoding, while an absolute URL to another host
		// falls back to /main.aspx.
		Assert.Equal("/main.aspx?x=1", Location(Send("login.aspx?FROMURL=%2Fmain.aspx%3Fx%3D1", PapValue("U1|demo"))));
		Assert.Equal("/main.aspx", Location(Send("login.aspx?FROMURL=http://elsewhere.example/", PapValue("U1|demo"))));
	}

	static void WriteConfig(string config, string text)		//replaced whole, then waits for the host to restart on it
	{
		File.WriteAllText(config + ".new", text);
		// The text goes to a side file that then replaces the config whole, so the host never
		// reads a half-written file.
		File.Replace(config + ".new", config, null);
		Thread.Sleep(2000);
		Send("login.aspx", null);
	}

	[Fact]
	public void ConcurrentLoginsAllowedKeepEachSession()
	{
		string config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../web/Web.config");
		string given = File.ReadAllText(config);
		// Relies on the config holding that exact attribute text. The finally block restores the
		// original text even when an assert fails.
		WriteConfig(config, given.Replace("\"LoginConcurrent\" value=\"false\"", "\"LoginConcurrent\" value=\"true\""));
		try
		{
			Assert.Equal("/main.aspx", Location(Send("login.aspx", PapValue("U1|demo"))));
			Assert.Equal("/main.aspx", Location(Send("login.aspx", PapValue("U1|demo"))));
			// With concurrency on, the second PAP login keeps the first session instead of
			// replacing it.
			Assert.Equal(2, Sessions());
		}
		finally
		{
			WriteConfig(config, given);
		}
	}

	[Fact]
	public void LogoutEndsTheSession()
	{
		HttpResponseMessage r = Send("login.aspx", PapValue("U1|demo"));
		// Taken right after this login, the highest id for U1 is that login's syslog row.
		object record = Sql("select max(id) from _en_syslog where uid = 'U1'");
		// Logout gets only the ASP.NET session cookie from the login response.
		Send("logout.aspx", "ASP.NET_SessionId=" + Cookie(r, "ASP.NET_SessionId"));
		Assert.Equal(0, Sessions());
		Assert.NotNull(Sql("select logouttime from _en_syslog where id = " + record));
	}

	[Theory]
	[InlineData(false, "请先获取动态密码")]
	[InlineData(true, "密码不正确")]
	public void LoginWithoutTheRightDynamicPasswordIsRefused(bool withCookie, string alert)
	{
		string dynamicCookie = DynamicPassword("demo", "demo123");
		// Both cases post "wrong" as the dynamic password; they differ in whether the dynamic
		// cookie is sent, and each expects its own alert text.
		HttpResponseMessage r = Login("demo", "demo123", withCookie ? dynamicCookie : null, "wrong");
		Assert.Contains(alert, r.Content.ReadAsStringAsync().Result);
		Assert.Equal(0, Sessions());
	}

	[Theory]
	[InlineData("guest", "guest123", "A")]
	[InlineData("demo", "demo123", "S")]
	public void UnknownOrSuspendedUserGoesBackWithAMessage(string user, string password, string status)
	{
		// The guest case keeps U1 active and logs in as an unknown user, while the demo case sets
		// U1's own status to S. The finally block resets the status to A.
		Sql("update _en_user set status = '" + status + "' where uid = 'U1'");
		try
		{
			string dynamicCookie = DynamicPassword(user, password);
			Assert.StartsWith("/login.aspx?msg=", Location(Login(user, password, dynamicCookie, dynamicCookie.Split('=')[1])));
			Assert.Equal(0, Sessions());
		}
		finally
		{
			Sql("update _en_user set status = 'A' where uid = 'U1'");
		}
	}

	[DllImport("FSBLF")]
	static extern void blf_file(string fname, string smode, string key, int l, uint iv1, uint iv2);

	static string Edata(DateTime ts, string fullname)		//what the portal sends: iv1, iv2, Blowfish-CBC of the XML
	{
		string xml = "<SSO><USER TS=\"" + ts.ToString("yyyy-MM-dd HH:mm:ss") + "\"><Row Name=\"loginid\" Value=\"demo\"/>"
			+ "<Row Name=\"fullname\" Value=\"" + fullname + "\"/><Row Name=\"company\" Value=\"ACME\"/></USER>"
			+ "<ARGV><Row Name=\"QID\" Value=\"42\"/></ARGV></SSO>";
		string file = Path.GetTempFileName();
		// Blowfish works on 8-byte blocks, so the text is padded with spaces: 150 characters round
		// up to (150+7)/8*8 = 152.
		File.WriteAllText(file, xml.PadRight((xml.Length + 7) / 8 * 8));
		blf_file(file, "EI", "<BLOWFISH_KEY>", 14, 0x01234567, 0x89abcdef);
		string hex = BitConverter.ToString(File.ReadAllBytes(file)).Replace("-", "");
		File.Delete(file);
		// The 16 hex characters in front are iv1 and iv2 written out, followed by the ciphertext
		// as uppercase hex.
		return "0123456789abcdef" + hex;
	}

	static HttpResponseMessage SsoLogin(string vdir, string edata)
	{
		return Send("ssologin.aspx?VDIR=" + vdir + "&EDATA=" + edata, null);
	}

	[Fact]
	public void PortalSignOnUpdatesTheUserAndOpensASession()
	{
		// A fresh name per run proves that this sign-on is what wrote fullname.
		string name = "Portal " + Guid.NewGuid().ToString("N").Substring(0, 8);
		Assert.Equal("/main.aspx", Location(SsoLogin("URLA", Edata(DateTime.Now, name))));
		Assert.Equal(name, Sql("select fullname from _en_user where uid = 'U1'"));
		Assert.Equal("ACME", Sql("select usr_company from ecrm_user where uid = 'U1'"));
		Assert.Equal(1, Sessions());
	}

	[Fact]
	public void PortalSignOnToAReportGoesToGetrpt()
	{
		// With URLG, the ARGV row QID=42 is carried into the redirect's query string.
		Assert.Equal("/getrpt.aspx?QID=42", Location(SsoLogin("URLG", Edata(DateTime.Now, "Demo User"))));
	}

	[Theory]
	[InlineData(-20, "URLA")]		//TS older than 15 minutes
	[InlineData(0, "URLS")]			//the group may write, not read, the status report
	public void PortalSignOnIsRefused(int minutes, string vdir)
	{
		// The test inserts an application row and an ACL row for group G1, and the finally block
		// deletes both again so later tests see the original tables.
		Sql("insert into _en_application values ('APP2', 'G1', 'entree_ecrm_status_report', 'A'); insert into _en_acl values ('APP2', 'G1', 'wr')");
		try
		{
			SsoLogin(vdir, Edata(DateTime.Now.AddMinutes(minutes), "Demo User"));
			Assert.Equal(0, Sessions());
		}
		finally
		{
			Sql("delete from _en_acl where objid = 'APP2'; delete from _en_application where objid = 'APP2'");
		}
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void MalformedEdataLogsInNobody(bool tooShort)
	{
		string edata = Edata(DateTime.Now, "Demo User");
		// Fifteen characters are shorter than the 16-character IV prefix. Appending "00" adds one
		// byte, so the ciphertext is no longer a whole number of 8-byte blocks.
		SsoLogin("URLA", tooShort ? edata.Substring(0, 15) : edata + "00");
		Assert.Equal(0, Sessions());
	}
}
