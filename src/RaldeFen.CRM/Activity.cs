/*
 * Plain data holder for one activity: its title, state, type and employee IDs, three times,
 * location, budget and memo, plus the IDs that tie it to an account or an opportunity. The
 * constructor gives every field a neutral value, and each property only reads or writes its field,
 * with no checks. In the deletion test one activity hangs off an account (OpportunityID 0) and
 * another off an opportunity (AccountID 0); both must go when the account is deleted.
 */
using System;

namespace RaldeFen.CRM
{
	public class Activity
	{
		private int		m_ActivityID;
		private string		m_ActivityTitle;
		/// <summary>
		/// 0 means the activity does not hang off an opportunity; see AccountID for the other link.
		/// </summary>
		private int		m_OpportunityID;
		private int		m_ActivityStateID;
		private DateTime		m_ActivityDeadline;
		private DateTime		m_ActivityTimeBegin;
		private DateTime		m_ActivityTimeEnd;
		private int		m_ActivityTypeID;
		private int		m_ActivityEmployeeID;
		private string		m_ActivityLocation;
		/// <summary>
		/// Stored as a double, so sums of budgets can carry binary rounding error.
		/// </summary>
		private double		m_ActivityBudget;
		private string		m_ActivityMemo;
		private DateTime		m_CreateTime;
		private string		m_ObjectID;
		private int		m_AccountID;

		public Activity()
		{
			m_ActivityID = 0;
			m_ActivityTitle = "";
			m_OpportunityID = 0;
			m_ActivityStateID = 0;
			// Deadline, begin and end each read the clock on their own, so a new activity has no
			// fixed order between them; set them before saving.
			m_ActivityDeadline = System.DateTime.Now;
			m_ActivityTimeBegin = System.DateTime.Now;
			m_ActivityTimeEnd = System.DateTime.Now;
			m_ActivityTypeID = 0;
			m_ActivityEmployeeID = 0;
			m_ActivityLocation = "";
			m_ActivityBudget =0;
			m_ActivityMemo = "";
			m_CreateTime = System.DateTime.Now;
			m_ObjectID = "";
			m_AccountID = 0;
		}

		public int ActivityID
		{
			get { return m_ActivityID; }
			set { m_ActivityID = value; }
		}
		public string ActivityTitle
		{
			get { return m_ActivityTitle; }
			set { m_ActivityTitle = value; }
		}
		public int OpportunityID
		{
			get { return m_OpportunityID; }
			set { m_OpportunityID = value; }
		}
		public int ActivityStateID
		{
			get { return m_ActivityStateID; }
			set { m_ActivityStateID = value; }
		}
		public DateTime ActivityDeadline
		{
			get { return m_ActivityDeadline; }
			set { m_ActivityDeadline = value; }
		}
		public DateTime ActivityTimeBegin
		{
			get { return m_ActivityTimeBegin; }
			set { m_ActivityTimeBegin = value; }
		}
		public DateTime ActivityTimeEnd
		{
			get { return m_ActivityTimeEnd; }
			set { m_ActivityTimeEnd = value; }
		}
		public int ActivityTypeID
		{
			get { return m_ActivityTypeID; }
			set { m_ActivityTypeID = value; }
		}
		public int ActivityEmployeeID
		{
			get { return m_ActivityEmployeeID; }
			set { m_ActivityEmployeeID = value; }
		}
		public string ActivityLocation
		{
			get { return m_ActivityLocation; }
			set { m_ActivityLocation = value; }
		}
		public double ActivityBudget
		{
			get { return m_ActivityBudget; }
			set { m_ActivityBudget = value; }
		}
		public string ActivityMemo
		{
			get { return m_ActivityMemo; }
			set { m_ActivityMemo = value; }
		}
		public DateTime CreateTime
		{
			get { return m_CreateTime; }
			set { m_CreateTime = value; }
		}
		public string ObjectID
		{
			get { return m_ObjectID; }
			set { m_ObjectID = value; }
		}
		public int AccountID
		{
			get { return m_AccountID; }
			set { m_AccountID = value; }
		}

	}
}
