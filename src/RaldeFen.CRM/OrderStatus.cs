/*
 * Holds one order status lookup entry, an ID and its name, 0 and "" until set.
 */
namespace RaldeFen.CRM
{
	public class OrderStatus
	{
		private int	m_OrderStatusID;
		private string	m_OrderStatusName;

		public OrderStatus()
		{
			m_OrderStatusID = 0;
			m_OrderStatusName = "";
		}
		public int OrderStatusID
		{
			get { return m_OrderStatusID; }
			set { m_OrderStatusID = value; }
		}
		public string OrderStatusName
		{
			get { return m_OrderStatusName; }
			set { m_OrderStatusName = value; }
		}
	}
}
