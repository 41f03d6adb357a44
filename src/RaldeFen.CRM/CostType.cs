/*
 * Holds one cost type as an ID and a name, starting at 0 and an empty string, with no checks on
 * either value.
 */
namespace RaldeFen.CRM
{
	/// <summary>
	/// CostType 的摘要说明。
	/// </summary>
	public class CostType
	{
		private int m_CostTypeID;
		private string m_CostTypeName;

		public CostType()
		{
			m_CostTypeID = 0;
			m_CostTypeName = "";
		}

		public int CostTypeID
		{
			get
			{ return m_CostTypeID; }
			set
			{ m_CostTypeID = value; }
		}

		public string CostTypeName
		{
			get
			{ return m_CostTypeName; }
			set
			{ m_CostTypeName = value; }
		}
	}
}
