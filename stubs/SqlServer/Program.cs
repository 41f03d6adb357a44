// Stand-in for Microsoft SQL Server (not the real server), which these machines cannot have.
// Usage: SqlServer <schema.sql> [port, default 1433] [PostgreSQL connection string]
// At its start it empties its PostgreSQL database, makes the helpers of TSql.Helpers, runs the schema
// batch by batch (split by GO lines) through the same translation, then listens on 127.0.0.1.
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Npgsql;

namespace SqlServerStandIn
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: SqlServer <schema.sql> [port] [postgres connection string]");
				return 2;
			}
			int port = args.Length > 1 ? int.Parse(args[1]) : 1433;
			string pg = args.Length > 2 ? args[2] : "Host=127.0.0.1;Username=crm;Password=crm;Database=crm";

			using (NpgsqlConnection conn = new NpgsqlConnection(pg))
			{
				conn.Open();
				Run(conn, "drop schema public cascade; create schema public;" + TSql.Helpers);
				foreach (string batch in Regex.Split(File.ReadAllText(args[0]), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
				{
					if (batch.Trim() == "" || TSql.KeepProcedure(batch))
						continue;
					Run(conn, TSql.Translate(batch).Sql);
				}
			}

			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Console.WriteLine("SQL Server stand-in listening on 127.0.0.1," + port);
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				client.NoDelay = true;
				new Thread(() => new TdsSession(client, pg).Run()) { IsBackground = true }.Start();
			}
		}

		static void Run(NpgsqlConnection conn, string sql)
		{
			using NpgsqlCommand cmd = new NpgsqlCommand(sql, conn);
			cmd.ExecuteNonQuery();
		}
	}
}
