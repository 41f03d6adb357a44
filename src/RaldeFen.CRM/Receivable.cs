/*
 * Carries one receivable tied to an order: amount, begin, estimated finish and deadline dates, a
 * finished value, finish amount and time, employee and creation time. The constructor sets every
 * date to DateTime.Now and every number to 0, so an object whose dates were never loaded cannot be
 * told apart by its dates alone.
 */
using System;
using System.Data.OleDb;

using RaldeFen.Common;

namespace RaldeFen.CRM
{
	/// <summary>
	/// Receivable 的摘要说明。
	/// </summary>
	public class Receivable
	{
		private int m_ReceivableID;
		private int m_OrderID;
		private double m_ReceivableAmount;
		private DateTime m_ReceivableBeginTime;
		private DateTime m_ReceivableFinishTimeEstimated;
		private DateTime m_ReceivableDeadline;
		/// <summary>
		/// Kept as an int rather than a bool; it starts at 0 and no range is enforced here.
		/// </summary>
		private int m_ReceivableFinished;
		/// <summary>
		/// A double like ReceivableAmount, so comparing the two is subject to floating-point
		/// rounding.
		/// </summary>
		private double m_ReceivableFinishAmount;
		private DateTime m_ReceivableFinishTime;
		private int m_EmployeeID;
		private DateTime m_CreateTime;

		/// <summary>
		/// The five DateTime.Now reads happen one after another and can differ by a few ticks.
		/// </summary>
		public Receivable()
		{
			m_ReceivableID = 0;
			m_OrderID = 0;
			m_ReceivableAmount = 0.0;
			m_ReceivableBeginTime = DateTime.Now;
			m_ReceivableFinishTimeEstimated = DateTime.Now;
			m_ReceivableDeadline = DateTime.Now;
			m_ReceivableFinished = 0;
			m_ReceivableFinishAmount = 0.0;
			m_ReceivableFinishTime = DateTime.Now;
			m_EmployeeID = 0;
			m_CreateTime = DateTime.Now;
		}

		public int ReceivableID
		{
			get
			{ return m_ReceivableID; }
			set
			{ m_ReceivableID = value; }
		}

		public int OrderID
		{
			get
			{ return m_OrderID; }
			set
			{ m_OrderID = value; }
		}

		public double ReceivableAmount
		{
			get
			{ return m_ReceivableAmount; }
			set
			{ m_ReceivableAmount = value; }
		}

		public DateTime ReceivableBeginTime
		{
			get
			{ return m_ReceivableBeginTime; }
			set
			{ m_ReceivableBeginTime = value; }
		}

		public DateTime ReceivableFinishTimeEstimated
		{
			get
			{ return m_ReceivableFinishTimeEstimated; }
			set
			{ m_ReceivableFinishTimeEstimated = value; }
		}

		public DateTime ReceivableDeadline
		{
			get
			{ return m_ReceivableDeadline; }
			set
			{ m_ReceivableDeadline = value; }
		}

		public int ReceivableFinished
		{
			get
			{ return m_ReceivableFinished; }
			set
			{ m_ReceivableFinished = value; }
		}

		public double ReceivableFinishAmount
		{
			get
			{ return m_ReceivableFinishAmount; }
			set
			{ m_ReceivableFinishAmount = value; }
		}

		public DateTime ReceivableFinishTime
		{
			get
			{ return m_ReceivableFinishTime; }
			set
			{ m_ReceivableFinishTime = value; }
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
	}
}
