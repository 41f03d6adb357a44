/*
 * Holds one opportunity type as an integer ID and a name, both settable, starting from 0 and an
 * empty string.
 */
using System.Data.OleDb;

using RaldeFen.Common;

namespace RaldeFen.CRM
{
	/// <summary>
	/// OpportunityType 的摘要说明。
	/// </summary>
	public class OpportunityType
	{
		private int m_OpportunityTypeID;
		private string m_OpportunityTypeName;

		public OpportunityType()
		{
			m_OpportunityTypeID = 0;
			m_OpportunityTypeName = "";
		}

		public int OpportunityTypeID
		{
			get
			{ return m_OpportunityTypeID; }
			set
			{ m_OpportunityTypeID = value; }
		}

		public string OpportunityTypeName
		{
			get
			{ return m_OpportunityTypeName; }
			set
			{ m_OpportunityTypeName = value; }
		}

	}
}
