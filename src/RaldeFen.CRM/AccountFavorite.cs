/*
 * Holds one favorite link between an account ID and an employee ID, plus the FavoriteID that
 * AccountFavoriteMgr uses to update, fetch or delete the row; all start at 0 or empty.
 */
using RaldeFen.Common;

namespace RaldeFen.CRM
{
	/// <summary>
	/// AccountFavorite 的摘要说明。
	/// </summary>
	public class AccountFavorite
	{
		private int m_FavoriteID;
		private int m_AccountID;
		private string m_EmplID;

		public AccountFavorite()
		{
			m_FavoriteID = 0;
			m_AccountID = 0;
			m_EmplID = "";
		}

		public int FavoriteID
		{
			get
			{ return m_FavoriteID; }
			set
			{ m_FavoriteID = value; }
		}

		public int AccountID
		{
			get
			{ return m_AccountID; }
			set
			{ m_AccountID = value; }
		}

		public string EmplID
		{
			get
			{ return m_EmplID; }
			set
			{ m_EmplID = value; }
		}

	}
}
