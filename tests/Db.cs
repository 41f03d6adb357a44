using System;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RaldeFen.CRM.Tests
{
	/// <summary>
	/// Plain SQL for the rows no job of the library writes, and the log the library writes to.
	/// </summary>
	public static class Db
	{
		public static int Exec(string sql, params object[] values)
		{
			using (SqlConnection conn = new SqlConnection(ConfigurationManager.AppSettings["connstr"]))
			{
				conn.Open();
				SqlCommand cmd = new SqlCommand(sql, conn);
				for (int i = 0; i < values.Length; i++)
				{
					// Values bind to @p0, @p1, ... in argument order.
					cmd.Parameters.AddWithValue("@p" + i, values[i]);
				}
				return cmd.ExecuteNonQuery();
			}
		}

		public static object Scalar(string sql, params object[] values)
		{
			using (SqlConnection conn = new SqlConnection(ConfigurationManager.AppSettings["connstr"]))
			{
				conn.Open();
				SqlCommand cmd = new SqlCommand(sql, conn);
				for (int i = 0; i < values.Length; i++)
				{
					cmd.Parameters.AddWithValue("@p" + i, values[i]);
				}
				return cmd.ExecuteScalar();
			}
		}

		/// <summary>An id or a count(*).</summary>
		public static int Int(string sql, params object[] values)
		{
			// Convert accepts whatever boxed number the scalar comes back as. No row gives null,
			// which converts to 0.
			return Convert.ToInt32(Scalar(sql, values));
		}

		/// <summary>An employee of the wider RaldeFen system, as it would have the row.</summary>
		public static void Employee(string emplID, string securityID, string managerID = null)
		{
			// A null ManagerID is sent as DBNull, since AddWithValue with a null value leaves the
			// parameter unsent.
			Exec("insert into Employees (EmplID, EmplNameL, EmplNameF, SecurityID, ManagerID) values (@p0, @p1, @p2, @p3, @p4)",
				emplID, "L" + emplID, "F" + emplID, securityID, (object)managerID ?? DBNull.Value);
		}

		/// <summary>A name no other test uses.</summary>
		public static string Unique(string prefix)
		{
			// Prefix plus 8 hex characters of a new Guid, e.g. "Act" gives an 11-character name.
			return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
		}

		static string LogPath
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RaldeFen.CRM.log"); }
		}

		/// <summary>What the library logged during the call.</summary>
		public static string Logged(Action call)
		{
			// Only what is written after this offset belongs to the call. A missing file counts as
			// length 0.
			long start = File.Exists(LogPath) ? new FileInfo(LogPath).Length : 0;
			call();
			// ReadWrite sharing lets the file be read while the library may still hold it open for
			// writing.
			using (FileStream fs = new FileStream(LogPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				fs.Seek(start, SeekOrigin.Begin);
				return new StreamReader(fs).ReadToEnd();
			}
		}
	}
}
