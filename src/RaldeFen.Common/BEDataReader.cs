/*
 * Wraps a SqlDataReader handed in by SetReader, forwarding Read, column access by name or
 * position, and Close; any call before SetReader fails because the field is still null.
 */
using System;
using System.Data.SqlClient;

namespace RaldeFen.Common
{
	/// <summary>
	/// 数据读取类，包装BECommand.ExecuteReader()的结果
	/// </summary>
	public class BEDataReader
	{
		private SqlDataReader m_Reader;

		public void SetReader(SqlDataReader Reader)
		{
			m_Reader=Reader;
		}

		public bool Read()
		{
			return m_Reader.Read();
		}

		/// <summary>
		/// 列值，DBNull原样返回
		/// </summary>
		public object Get(string Column)
		{
			return m_Reader[Column];
		}

		public object Get(int Index)
		{
			return m_Reader[Index];
		}

		public void Close()
		{
			m_Reader.Close();
		}
	}
}
