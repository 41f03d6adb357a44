/*
 * Holds one activity state as an integer ID and a name, both freely settable; a new instance
 * starts at 0 and an empty string.
 */
using System.Data.OleDb;

using RaldeFen.Common;

namespace RaldeFen.CRM
{
	/// <summary>
	/// ActivityState 的摘要说明。
	/// </summary>
	public class ActivityState
	{
		private int m_ActivityStateID;
		private string m_ActivityStateName;

		public ActivityState()
		{
			m_ActivityStateID = 0;
			m_ActivityStateName = "";
		}

		public int ActivityStateID
		{
			get
			{ return m_ActivityStateID; }
			set
			{ m_ActivityStateID = value; }
		}

		public string ActivityStateName
		{
			get
			{ return m_ActivityStateName; }
			set
			{ m_ActivityStateName = value; }
		}

	}
}
