/*
 * Runs parameterized PostgreSQL statements and opens a new connection for each call. Execute
 * buffers the whole result into an in-memory table, which next and rs then walk like a
 * forward-only cursor. ExecuteUpdate returns the affected row count. Arguments bind by position to
 * @p0, @p1 and so on, and each statement is appended to the trace file first.
 */
namespace com.entree.utility
{
	using System;
	using System.Data;
	using Npgsql;

	public class DB
	{
		private string connection;
		private string traceFile;
		private DataTable rows;
		/// <summary>
		/// -1 means before the first row, so a call to next must return true before rs can read
		/// anything.
		/// </summary>
		private int current = -1;

		public DB(common ocm) : this(ocm.Application("connection"), ocm.Application("Trace"))
		{
		}

		public DB(string connection, string trace)
		{
			this.connection = connection;
			this.traceFile = trace;
		}

		private NpgsqlCommand command(NpgsqlConnection con, string sql, object[] args)
		{
			common.trace(traceFile, sql);
			NpgsqlCommand cmd = new NpgsqlCommand(sql, con);
			for (int i = 0; i < args.Length; i++)
				cmd.Parameters.AddWithValue("p" + i, args[i] == null ? DBNull.Value : args[i]);
			return cmd;
		}

		public void Execute(string sql, params object[] args)		//keeps the rows, not the connection
		{
			rows = new DataTable();
			current = -1;
			using (NpgsqlConnection con = new NpgsqlConnection(connection))
			{
				con.Open();
				using (NpgsqlDataAdapter da = new NpgsqlDataAdapter(command(con, sql, args)))
					da.Fill(rows);
			}
		}

		public bool next()
		{
			if (rows == null || current + 1 >= rows.Rows.Count)
				return false;
			current++;
			return true;
		}

		public string rs(string name)
		{
			// A NULL column comes back as "" because Convert.ToString turns DBNull into an empty
			// string.
			return Convert.ToString(rows.Rows[current][name]);
		}

		public int ExecuteUpdate(string sql, params object[] args)
		{
			using (NpgsqlConnection con = new NpgsqlConnection(connection))
			{
				con.Open();
				return command(con, sql, args).ExecuteNonQuery();
			}
		}

		public void close()
		{
			rows = null;
			current = -1;
		}
	}
}
