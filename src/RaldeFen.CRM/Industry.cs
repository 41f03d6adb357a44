/*
 * Holds one industry lookup entry, an ID and a name; the ID goes into Account.IndustryID.
 */
namespace RaldeFen.CRM
{
	public class Industry
	{
		private int	m_IndustryID;
		private string	m_IndustryName;

		public Industry()
		{
			m_IndustryID = 0;
			m_IndustryName = "";
		}
		public int IndustryID
		{
			get { return m_IndustryID; }
			set { m_IndustryID = value; }
		}
		public string IndustryName
		{
			get { return m_IndustryName; }
			set { m_IndustryName = value; }
		}

	}
}
