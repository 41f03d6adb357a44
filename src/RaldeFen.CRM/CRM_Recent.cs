/*
 * Holds one access record: the employee, the accessed record's ID in TheID, the access time and a
 * Type string. The deletion test inserts rows typed 'Account', 'Opp' and 'Act', whose TheID points
 * at an account, an opportunity and an activity.
 */
using System;

namespace RaldeFen.CRM
{
	public class CRM_Recent
	{
		private int		m_RecID;
		private string		m_EmplID;
		private int		m_TheID;
		private DateTime		m_AccessTime;
		private string		m_Type;

		public CRM_Recent()
		{
			m_RecID = 0;
			m_EmplID = "";
			m_TheID = 0;
			// Set to the construction time unless a caller overwrites it.
			m_AccessTime = System.DateTime.Now;
			m_Type = "";
		}

		public int RecID
		{
			get { return m_RecID; }
			set { m_RecID = value; }
		}
		public string EmplID
		{
			get { return m_EmplID; }
			set { m_EmplID = value; }
		}
		public int TheID
		{
			get { return m_TheID; }
			set { m_TheID = value; }
		}
		public DateTime AccessTime
		{
			get { return m_AccessTime; }
			set { m_AccessTime = value; }
		}
		public string Type
		{
			get { return m_Type; }
			set { m_Type = value; }
		}
	}
}
