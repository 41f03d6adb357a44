/*
 * Holds one opportunity state lookup entry, an ID and a name, both neutral (0 and "") until set.
 */
namespace RaldeFen.CRM
{
	public class OpportunityState
	{
		private int	m_OpportunityStateID;
		private string	m_OpportunityStateName;

		public OpportunityState()
		{
			m_OpportunityStateID = 0;
			m_OpportunityStateName = "";
		}
		public int OpportunityStateID
		{
			get { return m_OpportunityStateID; }
			set { m_OpportunityStateID = value; }
		}
		public string OpportunityStateName
		{
			get { return m_OpportunityStateName; }
			set { m_OpportunityStateName = value; }
		}
	}
}
