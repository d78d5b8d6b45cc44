/*
 * Per-page helper around one Page's session, its request arguments and the Web.config appSettings,
 * returning "" for anything missing. It builds DB objects from the "connection" and "Trace"
 * settings and computes a user's uid-plus-groups list. The ACL check reads that kind of
 * comma-separated list back from the "GUIDList" session entry. Every trace write goes through one
 * static method that serializes appends.
 */
namespace com.entree.utility
{
	using System;
	using System.IO;
	using System.Web;
	using System.Web.UI;
	using System.Configuration;

	public class common
	{
		public xmldom xml;
		private Page page;

		public common(Page page)
		{
			this.page = page;
		}

		public common(Page page, bool b1, bool b2, bool b3) : this(page)
		{
		}

		public string Application(string key)		//Web.config appSettings
		{
			string v = ConfigurationManager.AppSettings[key];
			return v == null ? "" : v;
		}

		public string Session(string key)
		{
			object v = page.Session[key];
			return v == null ? "" : v.ToString();
		}

		public void setSession(string key, string value)
		{
			page.Session[key] = value;
		}

		public bool isSession(string key)
		{
			return page.Session[key] != null;
		}

		public string argv(string name)		//query string, then form
		{
			string v = page.Request.QueryString[name];
			if (v == null)
				v = page.Request.Form[name];
			return v == null ? "" : v;
		}

		public string EscapeSQL(string s)
		{
			return s == null ? "" : s.Replace("'", "''");
		}

		public string getDateTime(DateTime dt, string format)		//"D3": yyyy-MM-dd HH:mm:ss
		{
			return dt.ToString("yyyy-MM-dd HH:mm:ss");
		}

		public string saveDateTime(DateTime dt)
		{
			return "'" + getDateTime(dt, "D3") + "'";
		}

		public string CreateGUID()
		{
			return Guid.NewGuid().ToString();
		}

		public string GetUGIDList(string uid)		//uid and the user's group ids
		{
			// The uid comes first and then the groups in gid order, so U1 in groups G1 and G2
			// gives "U1,G1,G2". A user with no groups gives just "U1".
			string list = uid;
			DB db = new DB(this);
			db.Execute("select gid from _en_group_member where uid = @p0 order by gid", uid);
			while (db.next())
				list = list + "," + db.rs("gid");
			db.close();
			return list;
		}

		public bool isAclAllowTo(string right, string objid, DB db, bool b)
		{
			// The caller's db is reused, so its current rows and cursor are replaced. The result
			// is true when the uid or any of its groups holds the right on objid.
			db.Execute("select objid from _en_acl where objid = @p0 and aright = @p1 and ugid = any(@p2)",
				objid, right, Session("GUIDList").Split(','));
			return db.next();
		}

		public bool needSysLog()
		{
			// Only the exact lowercase string true turns logging on; an unset key reads as "" and
			// leaves it off.
			return Application("SysLog") == "true";
		}

		public entreeSysLogBO getSysLogInstance()
		{
			return new entreeSysLogBO(this);
		}

		public void logClass(string name)
		{
			trace(Application("Trace"), "class " + name);
		}

		public void logMessage(string message)
		{
			trace(Application("Trace"), message);
		}

		public void logError(Exception e)
		{
			trace(Application("Trace"), "error " + e.ToString());
		}

		public void browserRedirect(HttpResponse response, string url)
		{
			response.Redirect(url, false);		//no ThreadAbortException for the handlers to catch
		}

		internal static void trace(string file, string line)		//a timestamped line, nothing when no file is set
		{
			if (file == null || file == "")
				return;
			// Appends from concurrent requests in this process wait on one lock, so their lines
			// don't interleave in the file.
			lock (typeof(common))
				File.AppendAllText(file, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + line + Environment.NewLine);
		}
	}
}
