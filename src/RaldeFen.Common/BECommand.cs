/*
 * Wraps one SqlConnection and one SqlCommand that are reused for every statement the caller runs.
 * SetSQL swaps in the next statement and clears its parameters while keeping the connection and
 * any transaction, and the connection opens on the first execute or SetTransaction. Close must be
 * called to release the connection.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;

namespace RaldeFen.Common
{
	/// <summary>
	/// 数据库命令类：一个连接上执行一条或多条语句，可在一个事务中
	/// </summary>
	public class BECommand
	{
		private SqlConnection m_Connection;
		private SqlTransaction m_Transaction;
		private SqlCommand m_Command;

		/// <summary>
		/// ConnStr为空时用appSettings中ConnKey（为空时为"connstr"）的连接串
		/// </summary>
		public BECommand(string SQL, string ConnStr, string ConnKey)
		{
			if(ConnStr==null || ConnStr=="")
			{
				// A missing key gives null, which the connection accepts here and then refuses
				// when it is opened.
				ConnStr=ConfigurationSettings.AppSettings[(ConnKey==null || ConnKey=="") ? "connstr" : ConnKey];
			}
			m_Connection=new SqlConnection(ConnStr);
			m_Command=new SqlCommand(SQL,m_Connection);
		}

		public void SetParameters(string Name, object Value)
		{
			m_Command.Parameters.AddWithValue(Name,Value);
		}

		/// <summary>
		/// 下一条语句：同一连接和事务，新的参数
		/// </summary>
		public void SetSQL(string SQL)
		{
			m_Command.CommandText=SQL;
			m_Command.Parameters.Clear();
		}

		private void Open()
		{
			if(m_Connection.State!=System.Data.ConnectionState.Open)
			{
				m_Connection.Open();
			}
		}

		public int ExecuteNonQuery()
		{
			Open();
			return m_Command.ExecuteNonQuery();
		}

		public SqlDataReader ExecuteReader()
		{
			Open();
			// The reader keeps the connection busy, so it must be closed before the next execute
			// on this command.
			return m_Command.ExecuteReader();
		}

		/// <summary>
		/// 在本连接上开始事务
		/// </summary>
		public void SetTransaction()
		{
			Open();
			m_Transaction=m_Connection.BeginTransaction();
			// The command must carry the transaction, or SqlClient refuses to execute it while the
			// connection has one pending.
			m_Command.Transaction=m_Transaction;
		}

		public void Commit()
		{
			m_Transaction.Commit();
			m_Transaction=null;
		}

		public void Rollback()
		{
			try
			{
				if(m_Transaction!=null)
				{
					m_Transaction.Rollback();
					m_Transaction=null;
				}
			}
			catch(Exception ex)
			{
				// Rollback errors are logged and swallowed, so callers continue as if the rollback
				// succeeded.
				LogService.Write("BECommand.Rollback()");
				LogService.Write(ex.Message);
			}
		}

		public void Close()
		{
			m_Connection.Close();
			m_Connection.Dispose();
		}
	}
}
