/*
 * A property bag for a product record: each property reads and writes its backing field with no
 * checks or database access.
 */
using System;

using RaldeFen.Common;
using RaldeFen.Security;

namespace RaldeFen.CRM
{
	/// <summary>
	/// 产品管理类
	/// </summary>
	public class Product 
	{

		private int m_ProductID;
		private string m_ProductCode;
		private string m_ProductName;
		private int m_ProductTypeID;
		private double m_ProductPrice;
		private string m_ProductUnit;
		private string m_ProductDescr;
		private DateTime m_CreateTime;

		/// <summary>
		/// IDs and price start at zero, and code, name, unit and description start as empty strings
		/// rather than null. CreateTime takes the moment of construction.
		/// </summary>
		public Product()
		{
			m_ProductID=0;
			m_ProductCode="";
			m_ProductName="";
			m_ProductTypeID=0;
			m_ProductPrice=0;
			m_ProductUnit="";
			m_ProductDescr="";
			m_CreateTime=DateTime.Now;
		}
		
		public int ProductID
		{
			set{m_ProductID=value;}
			get{return m_ProductID;}
		}
		public string ProductCode
		{
			set{m_ProductCode=value;}
			get{return m_ProductCode;}
		}
		public string ProductName
		{
			set{m_ProductName=value;}
			get{return m_ProductName;}
		}
		public int ProductTypeID
		{
			set{m_ProductTypeID=value;}
			get{return m_ProductTypeID;}
		}
		public double ProductPrice
		{
			set{m_ProductPrice=value;}
			get{return m_ProductPrice;}
		}
		public string ProductUnit
		{
			set{m_ProductUnit=value;}
			get{return m_ProductUnit;}
		}
		public string ProductDescr
		{
			set{m_ProductDescr=value;}
			get{return m_ProductDescr;}
		}
		public DateTime CreateTime
		{
			set{m_CreateTime=value;}
			get{return m_CreateTime;}
		}
		
	}
}
