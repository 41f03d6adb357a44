/*
 * Carries one sales opportunity as plain settable values: the account it belongs to, type and
 * state IDs, begin and finish dates, amount, next step, rate IDs, employee, creation time and
 * ObjectID. The constructor gives every date DateTime.Now and every number 0, so a fresh object
 * already holds current dates rather than DateTime.MinValue.
 */
using System;
using System.Data.OleDb;

using RaldeFen.Common;

namespace RaldeFen.CRM
{
	/// <summary>
	/// Opportunity 的摘要说明。
	/// </summary>
	public class Opportunity
	{
		private int m_OpportunityID;
		private string m_OpportunityTitle;
		private int m_AccountID;
		private int m_OpportunityTypeID;
		private DateTime m_OpportunityBegin;
		private DateTime m_OpportunityFinishDateEstimated;
		private DateTime m_OpportunityFinishDate;
		/// <summary>
		/// Stored as a double, so amounts carry binary floating-point rounding.
		/// </summary>
		private double m_OpportunityAmount;
		private int m_OpportunityStateID;
		private string m_OpportunityNextStep;
		private int m_OpportunityRateIDMax;
		private int m_OpportunityRateIDCurrent;
		private int m_EmployeeID;
		private DateTime m_CreateTime;
		private string m_ObjectID;
		/// <summary>
		/// Unlike the other values this is a public field with no property and no assignment in the
		/// constructor, so it starts at the int default of 0 and must be filled by whoever loads
		/// the object.
		/// </summary>
		public int LastActivityDays;

		public Opportunity()
		{
			m_OpportunityID = 0;
			m_OpportunityTitle = "";
			m_AccountID = 0;
			m_OpportunityTypeID = 0;
			// Each DateTime.Now call reads the clock separately, so the four timestamps can differ
			// by a few ticks; do not expect them to compare equal.
			m_OpportunityBegin = DateTime.Now;
			m_OpportunityFinishDateEstimated = DateTime.Now;
			m_OpportunityFinishDate = DateTime.Now;
			m_OpportunityAmount = 0.0;
			m_OpportunityStateID = 0;
			m_OpportunityNextStep = "";
			m_OpportunityRateIDMax = 0;
			m_OpportunityRateIDCurrent = 0;
			m_EmployeeID = 0;
			m_CreateTime = DateTime.Now;
			m_ObjectID = "";
		}

		public int OpportunityID
		{
			get
			{ return m_OpportunityID; }
			set
			{ m_OpportunityID = value; }
		}

		public string OpportunityTitle
		{
			get
			{ return m_OpportunityTitle; }
			set
			{ m_OpportunityTitle = value; }
		}

		public int AccountID
		{
			get
			{ return m_AccountID; }
			set
			{ m_AccountID = value; }
		}

		public int OpportunityTypeID
		{
			get
			{ return m_OpportunityTypeID; }
			set
			{ m_OpportunityTypeID = value; }
		}

		public DateTime OpportunityBegin
		{
			get
			{ return m_OpportunityBegin; }
			set
			{ m_OpportunityBegin = value; }
		}

		public DateTime OpportunityFinishDateEstimated
		{
			get
			{ return m_OpportunityFinishDateEstimated; }
			set
			{ m_OpportunityFinishDateEstimated = value; }
		}

		public DateTime OpportunityFinishDate
		{
			get
			{ return m_OpportunityFinishDate; }
			set
			{ m_OpportunityFinishDate = value; }
		}

		public double OpportunityAmount
		{
			get
			{ return m_OpportunityAmount; }
			set
			{ m_OpportunityAmount = value; }
		}

		public int OpportunityStateID
		{
			get
			{ return m_OpportunityStateID; }
			set
			{ m_OpportunityStateID = value; }
		}

		public string OpportunityNextStep
		{
			get
			{ return m_OpportunityNextStep; }
			set
			{ m_OpportunityNextStep = value; }
		}

		public int OpportunityRateIDMax
		{
			get
			{ return m_OpportunityRateIDMax; }
			set
			{ m_OpportunityRateIDMax = value; }
		}

		public int OpportunityRateIDCurrent
		{
			get
			{ return m_OpportunityRateIDCurrent; }
			set
			{ m_OpportunityRateIDCurrent = value; }
		}

		public int EmployeeID
		{
			get
			{ return m_EmployeeID; }
			set
			{ m_EmployeeID = value; }
		}

		public DateTime CreateTime
		{
			get
			{ return m_CreateTime; }
			set
			{ m_CreateTime = value; }
		}

		public string ObjectID
		{
			get
			{ return m_ObjectID; }
			set
			{ m_ObjectID = value; }
		}

	}
}
