/*
 * Records login and logout times in _en_syslog. tblog_login inserts a row and returns its
 * generated id as a string. tblog_logout takes that id back, which must parse as an int, and
 * stamps the logout time on the row.
 */
namespace com.entree.utility
{
	using System;

	public class entreeSysLogBO
	{
		private common ocm;

		public entreeSysLogBO(common ocm)
		{
			this.ocm = ocm;
		}

		public string tblog_login(DateTime loginTime, string uid, string ip, string ip2, string serverAddr)		//returns the record id
		{
			DB db = new DB(ocm);
			db.Execute("insert into _en_syslog (logintime, uid, ipaddress, ipaddress2, serveraddr) values (@p0, @p1, @p2, @p3, @p4) returning id",
				loginTime, uid, ip, ip2, serverAddr);
			db.next();
			return db.rs("id");
		}

		public void tblog_logout(string id, DateTime logoutTime)
		{
			new DB(ocm).ExecuteUpdate("update _en_syslog set logouttime = @p0 where id = @p1", logoutTime, int.Parse(id));
		}
	}
}
