/*
 * Holds one activity type as an integer ID and a name, both freely settable, starting from 0 and
 * an empty string.
 */
using System.Data.OleDb;

using RaldeFen.Common;

namespace RaldeFen.CRM
{
	/// <summary>
	/// ActivityType 的摘要说明。
	/// </summary>
	public class ActivityType
	{
		private int m_ActivityTypeID;
		private string m_ActivityTypeName;

		public ActivityType()
		{
			m_ActivityTypeID = 0;
			m_ActivityTypeName = "";
		}

		public int ActivityTypeID
		{
			get
			{ return m_ActivityTypeID; }
			set
			{ m_ActivityTypeID = value; }
		}

		public string ActivityTypeName
		{
			get
			{ return m_ActivityTypeName; }
			set
			{ m_ActivityTypeName = value; }
		}

	}
}
