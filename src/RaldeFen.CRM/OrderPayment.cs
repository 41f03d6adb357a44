/*
 * A property bag for an order payment record: each property reads and writes its backing field
 * with no checks or database access.
 */
using System;

using RaldeFen.Common;
using RaldeFen.Security;

namespace RaldeFen.CRM
{
	/// <summary>
	/// 订单付款比例管理类
	/// </summary>
	public class OrderPayment 
	{

		private int m_OrderPaymentID;
		private int m_OrderID;
		private int m_OrderPaymentNo;
		private double m_OrderPaymentAmount;
		private string m_OrderPaymentNote;
		private int m_OrderPaymentState;
		private DateTime m_OrderPaymentDate;
		private DateTime m_CreateTime;

		/// <summary>
		/// IDs, amount and state start at zero and the note starts empty rather than null. Both
		/// dates are set to the moment of construction, so an unset OrderPaymentDate is that
		/// moment, not DateTime.MinValue.
		/// </summary>
		public OrderPayment()
		{
			m_OrderPaymentID=0;
			m_OrderID=0;
			m_OrderPaymentNo=0;
			m_OrderPaymentAmount=0;
			m_OrderPaymentNote="";
			m_OrderPaymentState=0;
			m_OrderPaymentDate=DateTime.Now;
			m_CreateTime=DateTime.Now;
		}
		
		public int OrderPaymentID
		{
			set{m_OrderPaymentID=value;}
			get{return m_OrderPaymentID;}
		}
		public int OrderID
		{
			set{m_OrderID=value;}
			get{return m_OrderID;}
		}
		public int OrderPaymentNo
		{
			set{m_OrderPaymentNo=value;}
			get{return m_OrderPaymentNo;}
		}
		public double OrderPaymentAmount
		{
			set{m_OrderPaymentAmount=value;}
			get{return m_OrderPaymentAmount;}
		}
		public string OrderPaymentNote
		{
			set{m_OrderPaymentNote=value;}
			get{return m_OrderPaymentNote;}
		}

		public int OrderPaymentState
		{
			set{m_OrderPaymentState=value;}
			get{return m_OrderPaymentState;}
		}

		public DateTime OrderPaymentDate
		{
			set{m_OrderPaymentDate=value;}
			get{return m_OrderPaymentDate;}
		}
		public DateTime CreateTime
		{
			set{m_CreateTime=value;}
			get{return m_CreateTime;}
		}
		
	}
}
