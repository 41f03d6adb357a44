/*
 * Holds one security ID with an integer right value, starting at an empty string and 0, with no
 * checks.
 */
using System;

namespace RaldeFen.Security
{
	/// <summary>
	/// 权限：安全ID对一个对象的权限
	/// </summary>
	public class Permission
	{
		private string m_SecurityID;
		private int m_UserRight;

		public Permission()
		{
			m_SecurityID = "";
			m_UserRight = 0;
		}

		public string SecurityID
		{
			get
			{ return m_SecurityID; }
			set
			{ m_SecurityID = value; }
		}

		public int UserRight
		{
			get
			{ return m_UserRight; }
			set
			{ m_UserRight = value; }
		}
	}
}
