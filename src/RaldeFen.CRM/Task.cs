/*
 * Carries one task tied to an opportunity and an employee by integer IDs, with a deadline, begin
 * and end times, a memo and an integer state. Nothing checks the order of the dates: a new task
 * has all four set to the current moment, and every setter accepts any value.
 */
using System;
namespace RaldeFen.CRM
{
	/// <summary>
	/// Task 的摘要说明。
	/// </summary>
	public class Task
	{
		private int m_TaskID;
		private string m_TaskTitle;
		private int m_OpportunityID;
		private DateTime m_TaskDeadline;
		private string m_TaskMemo;
		private int m_EmployeeID;
		/// <summary>
		/// A bare int starting at 0; this class defines no allowed values for it.
		/// </summary>
		private int m_TaskState;
		private DateTime m_TaskBegin;
		private DateTime m_TaskEnd;
		private DateTime m_CreateTime;

		public Task()
		{
			m_TaskID = 0;
			m_TaskTitle = "";
			m_OpportunityID = 0;
			m_TaskDeadline = DateTime.Now;
			m_TaskMemo = "";
			m_EmployeeID = 0;
			m_TaskState = 0;
			m_TaskBegin = DateTime.Now;
			m_TaskEnd = DateTime.Now;
			m_CreateTime = DateTime.Now;
		}

		public int TaskID
		{
			get
			{ return m_TaskID; }
			set
			{ m_TaskID = value; }
		}

		public string TaskTitle
		{
			get
			{ return m_TaskTitle; }
			set
			{ m_TaskTitle = value; }
		}

		public int OpportunityID
		{
			get
			{ return m_OpportunityID; }
			set
			{ m_OpportunityID = value; }
		}

		public DateTime TaskDeadline
		{
			get
			{ return m_TaskDeadline; }
			set
			{ m_TaskDeadline = value; }
		}

		public string TaskMemo
		{
			get
			{ return m_TaskMemo; }
			set
			{ m_TaskMemo = value; }
		}

		public int EmployeeID
		{
			get
			{ return m_EmployeeID; }
			set
			{ m_EmployeeID = value; }
		}

		public int TaskState
		{
			get
			{ return m_TaskState; }
			set
			{ m_TaskState = value; }
		}

		public DateTime TaskBegin
		{
			get
			{ return m_TaskBegin; }
			set
			{ m_TaskBegin = value; }
		}

		public DateTime TaskEnd
		{
			get
			{ return m_TaskEnd; }
			set
			{ m_TaskEnd = value; }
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
