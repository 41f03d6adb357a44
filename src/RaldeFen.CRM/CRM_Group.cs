/*
 * Holds one CRM_Group row as CRM_GroupMgr reads and writes it: ID, name, parent, creator and the
 * ObjectID that links the group to its permissions rows.
 */
using System.Data.OleDb;

using RaldeFen.Common;


namespace RaldeFen.CRM
{
	/// <summary>
	/// CRM_Group 的摘要说明。
	/// </summary>
	public class CRM_Group
	{
		private int m_GroupID;
		private string m_Name;
		/// <summary>
		/// 0 marks a top-level group; GetRootID stops climbing at a group whose ParentID is 0.
		/// </summary>
		private int m_ParentID;
		private string m_Creator;
		private string m_ObjectID;

		public CRM_Group()
		{
			m_GroupID = 0;
			m_Name = "";
			m_ParentID = 0;
			m_Creator = "";
			m_ObjectID = "";
		}

		public int GroupID
		{
			get
			{ return m_GroupID; }
			set
			{ m_GroupID = value; }
		}

		public string Name
		{
			get
			{ return m_Name; }
			set
			{ m_Name = value; }
		}

		public int ParentID
		{
			get
			{ return m_ParentID; }
			set
			{ m_ParentID = value; }
		}

		public string Creator
		{
			get
			{ return m_Creator; }
			set
			{ m_Creator = value; }
		}

		public string ObjectID
		{
			get
			{ return m_ObjectID; }
			set
			{ m_ObjectID = value; }
		}

	}
}
