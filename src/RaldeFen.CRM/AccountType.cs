/*
 * Holds one account type as a numeric ID and a name, starting at 0 and an empty string until the
 * caller sets them.
 */
namespace RaldeFen.CRM
{
	/// <summary>
	/// AccountType 的摘要说明。
	/// </summary>
	public class AccountType
	{
		private int m_AccountTypeID;
		private string m_AccountTypeName;

		public AccountType()
		{
			m_AccountTypeID = 0;
			m_AccountTypeName = "";
		}

		public int AccountTypeID
		{
			get
			{ return m_AccountTypeID; }
			set
			{ m_AccountTypeID = value; }
		}

		public string AccountTypeName
		{
			get
			{ return m_AccountTypeName; }
			set
			{ m_AccountTypeName = value; }
		}
	}
}
