/*
 * Pairs one opportunity ID with one contact ID; both start at 0 and can be set freely.
 */
using System.Data.OleDb;

using RaldeFen.Common;

namespace RaldeFen.CRM
{
	/// <summary>
	/// OpportunityContact 的摘要说明。
	/// </summary>
	public class OpportunityContact
	{
		private int m_OpportunityID;
		private int m_ContactID;

		public OpportunityContact()
		{
			m_OpportunityID = 0;
			m_ContactID = 0;
		}

		public int OpportunityID
		{
			get
			{ return m_OpportunityID; }
			set
			{ m_OpportunityID = value; }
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
