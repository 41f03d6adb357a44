/*
 * A property bag for a product type: an ID starting at 0 and a name starting empty, with no
 * checks.
 */
using RaldeFen.Common;
using RaldeFen.Security;

namespace RaldeFen.CRM
{
	/// <summary>
	/// 产品类别管理类
	/// </summary>
	public class ProductType 
	{

		private int m_ProductTypeID;
		private string m_ProductTypeName;


		public ProductType()
		{
			m_ProductTypeID=0;
			m_ProductTypeName="";
		}
		
		public int ProductTypeID
		{
			set{m_ProductTypeID=value;}
			get{return m_ProductTypeID;}
		}
		public string ProductTypeName
		{
			set{m_ProductTypeName=value;}
			get{return m_ProductTypeName;}
		}
		
	}
}
