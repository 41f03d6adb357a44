/*
 * Pairs one activity ID with one contact ID; both start at 0, and the class holds no other data or
 * behaviour.
 */
namespace RaldeFen.CRM
{
	/// <summary>
	/// ActivityContact 的摘要说明。
	/// </summary>
	public class ActivityContact
	{
		private int m_ActivityID;
		private int m_ContactID;

		public ActivityContact()
		{
			m_ActivityID = 0;
			m_ContactID = 0;
		}

		public int ActivityID
		{
			get
			{ return m_ActivityID; }
			set
			{ m_ActivityID = value; }
		}

		public int ContactID
		{
			get
			{ return m_ContactID; }
			set
			{ m_ContactID = value; }
		}
	}
}
