/*
 * Plain data holder for one contact person: the two name parts, the owning account's ID, position,
 * department, sex, phone numbers, email, fax, address and two times, plus ObjectID. The
 * constructor fills every field with "" or 0 and the current time, and each property only reads or
 * writes its field. In the deletion test contacts hang off an account through AccountID, orders
 * can in turn hang off a contact, and all of these must vanish when the account is deleted.
 */
using System;

namespace RaldeFen.CRM
{
	public class Contact
	{
		private int		m_ContactID;
		/// <summary>
		/// Last and first name are kept apart; anything that shows a full name has to join them.
		/// </summary>
		private string		m_ContactLastName;
		private string		m_ContactFirstName;
		/// <summary>
		/// Links the contact to its account; DelAccount removes contacts by this value.
		/// </summary>
		private int		m_AccountID;
		private string		m_ContactPosition;
		private string		m_ContactDepartment;
		private string		m_ContactSex;
		private string		m_ContactTel;
		private string		m_ContactMobile;
		private string		m_ContactEmail;
		private string		m_ContactFax;
		private string		m_ContactAddress;
		private DateTime		m_ContactInitTime;
		private DateTime		m_CreateTime;
		/// <summary>
		/// String key under which Permissions rows are kept for this contact.
		/// </summary>
		private string		m_ObjectID;

		public Contact()
		{
			m_ContactID = 0;
			m_ContactLastName = "";
			m_ContactFirstName = "";
			m_AccountID = 0;
			m_ContactPosition = "";
			m_ContactDepartment = "";
			m_ContactSex = "";
			m_ContactTel = "";
			m_ContactMobile = "";
			m_ContactEmail = "";
			m_ContactFax = "";
			m_ContactAddress = "";
			// Both times are separate reads of the clock, set at construction.
			m_ContactInitTime = System.DateTime.Now;
			m_CreateTime = System.DateTime.Now;
			m_ObjectID = "";
		}

		public int ContactID
		{
			get { return m_ContactID; }
			set { m_ContactID = value; }
		}
		public string ContactLastName
		{
			get { return m_ContactLastName; }
			set { m_ContactLastName = value; }
		}
		public string ContactFirstName
		{
			get { return m_ContactFirstName; }
			set { m_ContactFirstName = value; }
		}
		public int AccountID
		{
			get { return m_AccountID; }
			set { m_AccountID = value; }
		}
		public string ContactPosition
		{
			get { return m_ContactPosition; }
			set { m_ContactPosition = value; }
		}
		public string ContactDepartment
		{
			get { return m_ContactDepartment; }
			set { m_ContactDepartment = value; }
		}
		public string ContactSex
		{
			get { return m_ContactSex; }
			set { m_ContactSex = value; }
		}
		public string ContactTel
		{
			get { return m_ContactTel; }
			set { m_ContactTel = value; }
		}
		public string ContactMobile
		{
			get { return m_ContactMobile; }
			set { m_ContactMobile = value; }
		}
		public string ContactEmail
		{
			get { return m_ContactEmail; }
			set { m_ContactEmail = value; }
		}
		public string ContactFax
		{
			get { return m_ContactFax; }
			set { m_ContactFax = value; }
		}
		public string ContactAddress
		{
			get { return m_ContactAddress; }
			set { m_ContactAddress = value; }
		}
		public DateTime ContactInitTime
		{
			get { return m_ContactInitTime; }
			set { m_ContactInitTime = value; }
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
	}
}
