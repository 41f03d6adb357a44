/*
 * Holds one link of group, account and root ID, all 0 until set; DelAccount is expected to remove
 * such rows for the deleted account.
 */
namespace RaldeFen.CRM
{
	public class CRM_GroupAccount
	{
		private int		m_GroupID;
		private int		m_AccountID;
		private int		m_RootID;

		public CRM_GroupAccount()
		{
			m_GroupID = 0;
			m_AccountID = 0;
			m_RootID = 0;
		}
		public int GroupID
		{
			get { return m_GroupID; }
			set { m_GroupID = value; }
		}
		public int AccountID
		{
			get { return m_AccountID; }
			set { m_AccountID = value; }
		}
		public int RootID
		{
			get { return m_RootID; }
			set { m_RootID = value; }
		}
	}
}
