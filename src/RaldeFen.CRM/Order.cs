/*
 * Carries one order as plain properties with no validation, linking by integer IDs to an account,
 * an opportunity, a contact, a product, a status and an employee. The constructor sets IDs to 0,
 * text to empty strings and all four dates to the current local time, so a fresh order's finish
 * dates equal its sign date until they are set.
 */
using System;
namespace RaldeFen.CRM
{
	/// <summary>
	/// Order 的摘要说明。
	/// </summary>
	public class Order
	{
		private int m_OrderID;
		private string m_OrderNo;
		private string m_OrderTitle;
		private int m_AccountID;
		private int m_OpportunityID;
		private int m_ContactID;
		/// <summary>
		/// A double, so amounts are binary fractions and cent values may not be exact.
		/// </summary>
		private double m_OrderAmount;
		private DateTime m_OrderSignDate;
		private DateTime m_OrderFinishDateEstimate;
		private DateTime m_OrderFinishDate;
		private int m_OrderStatusID;
		private int m_EmployeeID;
		private DateTime m_CreateTime;
		private int m_ProductID;
		/// <summary>
		/// Starts empty, unlike the accounts in the example, which are given a GUID string before
		/// they are added.
		/// </summary>
		private string m_ObjectID;

		public Order()
		{
			m_OrderID = 0;
			m_OrderNo = "";
			m_OrderTitle = "";
			m_AccountID = 0;
			m_OpportunityID = 0;
			m_ContactID = 0;
			m_OrderAmount = 0.0;
			m_OrderSignDate = DateTime.Now;
			m_OrderFinishDateEstimate = DateTime.Now;
			m_OrderFinishDate = DateTime.Now;
			// 0 is the unset value for the status and employee IDs; no setter rejects it or any
			// other number.
			m_OrderStatusID = 0;
			m_EmployeeID = 0;
			m_CreateTime = DateTime.Now;
			m_ProductID = 0;
			m_ObjectID = "";
		}

		public int OrderID
		{
			get
			{ return m_OrderID; }
			set
			{ m_OrderID = value; }
		}

		public string OrderNo
		{
			get
			{ return m_OrderNo; }
			set
			{ m_OrderNo = value; }
		}

		public string OrderTitle
		{
			get
			{ return m_OrderTitle; }
			set
			{ m_OrderTitle = value; }
		}

		public int AccountID
		{
			get
			{ return m_AccountID; }
			set
			{ m_AccountID = value; }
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

		public double OrderAmount
		{
			get
			{ return m_OrderAmount; }
			set
			{ m_OrderAmount = value; }
		}

		public DateTime OrderSignDate
		{
			get
			{ return m_OrderSignDate; }
			set
			{ m_OrderSignDate = value; }
		}

		public DateTime OrderFinishDateEstimate
		{
			get
			{ return m_OrderFinishDateEstimate; }
			set
			{ m_OrderFinishDateEstimate = value; }
		}

		public DateTime OrderFinishDate
		{
			get
			{ return m_OrderFinishDate; }
			set
			{ m_OrderFinishDate = value; }
		}

		public int OrderStatusID
		{
			get
			{ return m_OrderStatusID; }
			set
			{ m_OrderStatusID = value; }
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

		public int ProductID
		{
			get
			{ return m_ProductID; }
			set
			{ m_ProductID = value; }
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
