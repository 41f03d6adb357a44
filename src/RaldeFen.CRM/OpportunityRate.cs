/*
 * Holds one opportunity rate lookup entry, an ID and a name, both neutral (0 and "") until set.
 */
namespace RaldeFen.CRM
{
	public class OpportunityRate
	{
		private int	m_OpportunityRateID;
		private string	m_OpportunityRateName;

		public OpportunityRate()
		{
			m_OpportunityRateID = 0;
			m_OpportunityRateName = "";
		}
		public int OpportunityRateID
		{
			get { return m_OpportunityRateID; }
			set { m_OpportunityRateID = value; }
		}
		public string OpportunityRateName
		{
			get { return m_OpportunityRateName; }
			set { m_OpportunityRateName = value; }
		}
	}
}
