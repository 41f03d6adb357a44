/*
 * Holds a share record tying a group ID to a creator and to the employee ID it is shared with,
 * each a plain settable value starting at 0 or an empty string.
 */
using RaldeFen.Common;

namespace RaldeFen.CRM
{
	/// <summary>
	/// CRM_GroupShare 的摘要说明。
	/// </summary>
	public class CRM_GroupShare
	{
		private int m_ShareID;
		private int m_GroupID;
		private string m_Creator;
		private string m_ShareEmplID;


		public CRM_GroupShare()
		{
			m_ShareID = 0;
			m_GroupID = 0;
			m_Creator = "";
			m_ShareEmplID = "";
		}

		public int ShareID
		{
			get
			{ return m_ShareID; }
			set
			{ m_ShareID = value; }
		}

		public int GroupID
		{
			get
			{ return m_GroupID; }
			set
			{ m_GroupID = value; }
		}

		public string Creator
		{
			get
			{ return m_Creator; }
			set
			{ m_Creator = value; }
		}

		public string ShareEmplID
		{
			get
			{ return m_ShareEmplID; }
			set
			{ m_ShareEmplID = value; }
		}


	}
}
