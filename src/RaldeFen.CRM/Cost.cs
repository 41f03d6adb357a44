/*
 * Carries one cost record as plain get/set properties with no checks of their own. The constructor
 * stamps every date field with the current local time, so the dates alone cannot tell whether a
 * cost was approved; only CostApprovedBy starts empty.
 */
using System;
namespace RaldeFen.CRM
{
	/// <summary>
	/// Cost 的摘要说明。
	/// </summary>
	public class Cost
	{
		private int m_CostID;
		private int m_ActivityID;
		private int m_CostTypeID;
		private DateTime m_CostDate;
		/// <summary>
		/// A double holds binary fractions, so amounts such as 0.1 are not exact and sums of many
		/// cents can drift.
		/// </summary>
		private double m_CostAmount;
		private string m_CostMemo;
		private string m_CostInitBy;
		private DateTime m_CostInitTime;
		private string m_CostApprovedBy;
		private DateTime m_CostApprovedTime;
		private DateTime m_CreateTime;

		public Cost()
		{
			m_CostID = 0;
			m_ActivityID = 0;
			m_CostTypeID = 0;
			// Each field takes its own DateTime.Now call, so the four stamps can differ by a few
			// ticks.
			m_CostDate = DateTime.Now;
			m_CostAmount = 0.0;
			m_CostMemo = "";
			m_CostInitBy = "";
			m_CostInitTime = DateTime.Now;
			m_CostApprovedBy = "";
			m_CostApprovedTime = DateTime.Now;
			m_CreateTime = DateTime.Now;
		}

		public int CostID
		{
			get
			{ return m_CostID; }
			set
			{ m_CostID = value; }
		}

		public int ActivityID
		{
			get
			{ return m_ActivityID; }
			set
			{ m_ActivityID = value; }
		}

		public int CostTypeID
		{
			get
			{ return m_CostTypeID; }
			set
			{ m_CostTypeID = value; }
		}

		public DateTime CostDate
		{
			get
			{ return m_CostDate; }
			set
			{ m_CostDate = value; }
		}

		public double CostAmount
		{
			get
			{ return m_CostAmount; }
			set
			{ m_CostAmount = value; }
		}

		public string CostMemo
		{
			get
			{ return m_CostMemo; }
			set
			{ m_CostMemo = value; }
		}

		public string CostInitBy
		{
			get
			{ return m_CostInitBy; }
			set
			{ m_CostInitBy = value; }
		}

		public DateTime CostInitTime
		{
			get
			{ return m_CostInitTime; }
			set
			{ m_CostInitTime = value; }
		}

		public string CostApprovedBy
		{
			get
			{ return m_CostApprovedBy; }
			set
			{ m_CostApprovedBy = value; }
		}

		public DateTime CostApprovedTime
		{
			get
			{ return m_CostApprovedTime; }
			set
			{ m_CostApprovedTime = value; }
		}

		public DateTime CreateTime
		{
			get
			{ return m_CreateTime; }
			set
			{ m_CreateTime = value; }
		}
	}
}
