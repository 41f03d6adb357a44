/*
 * Plain data holder for one account row: a parameterless constructor fills every field with a
 * neutral value, and each field is then read and written only through its matching get/set
 * property. Nothing here checks, trims or converts a value, so whatever a caller stores, including
 * null or an over-long string, reaches the database code unchanged. The tests build accounts this
 * way, pass them to CRMMgr for insert and update, and compare the copies read back field by field.
 */
using System;

namespace RaldeFen.CRM
{
	public class Account
	{
		/// <summary>
		/// Row key; it stays 0 on a new object and is read back from the database, as the tests do
		/// with GetAccount(got.AccountID).
		/// </summary>
		private int		m_AccountID;
		private string		m_AccountNo;
		private string		m_AccountName;
		/// <summary>
		/// Holds an account type ID; the tests store the ID they find by name through
		/// FindAccountType, and 0 when no type is wanted.
		/// </summary>
		private int		m_AccountTypeID;
		private string		m_AccountAddress;
		private string		m_AccountTel;
		private string		m_AccountFax;
		private string		m_AccountPostCode;
		private string		m_AccountProvince;
		private string		m_AccountCity;
		/// <summary>
		/// Compared exactly after a round trip in the tests, so any change in stored precision
		/// shows up there.
		/// </summary>
		private DateTime		m_AccountInitTime;
		private string		m_AccountInitBy;
		private int		m_IndustryID;
		private DateTime		m_CreateTime;
		/// <summary>
		/// String key that ties the account to its rows in Permissions; DelAccount takes it next to
		/// AccountID.
		/// </summary>
		private string		m_ObjectID;
		private string		m_AccountBank;
		private string		m_AccountBankNo;
		private string		m_AccountStockNo;
		private string		m_AccountTaxNo;
		private string		m_AccountTaxName;
		private string		m_AccountTaxBank;
		private string		m_AccountTaxBankNo;
		private string		m_AccountTaxBankTel;
		private string		m_AccountTaxBankAddress;
		private string		m_AccountHomePage;

		/// <summary>
		/// Every string starts as "" rather than null and every number as 0, so a fresh object can
		/// be saved with only the fields a caller sets.
		/// </summary>
		public Account()
		{
			m_AccountID = 0;
			m_AccountNo = "";
			m_AccountName = "";
			m_AccountTypeID = 0;
			m_AccountAddress = "";
			m_AccountTel = "";
			m_AccountFax = "";
			m_AccountPostCode = "";
			m_AccountProvince = "";
			m_AccountCity = "";
			// Each DateTime.Now call reads the clock on its own, so the two times may differ by a
			// few ticks; a caller who wants a fixed time must set it.
			m_AccountInitTime = System.DateTime.Now;
			m_AccountInitBy = "";
			m_IndustryID = 0;
			m_CreateTime = System.DateTime.Now;
			m_ObjectID = "";
			m_AccountBank = "";
			m_AccountBankNo = "";
			m_AccountStockNo = "";
			m_AccountTaxNo = "";
			m_AccountTaxName = "";
			m_AccountTaxBank = "";
			m_AccountTaxBankNo = "";
			m_AccountTaxBankTel = "";
			m_AccountTaxBankAddress = "";
			m_AccountHomePage = "";
		}

		/// <summary>
		/// Every property below is a bare pass-through to its field, with no side effects and no
		/// checks.
		/// </summary>
		public int AccountID
		{
			get { return m_AccountID; }
			set { m_AccountID = value; }
		}
		public string AccountNo
		{
			get { return m_AccountNo; }
			set { m_AccountNo = value; }
		}
		public string AccountName
		{
			get { return m_AccountName; }
			set { m_AccountName = value; }
		}
		public int AccountTypeID
		{
			get { return m_AccountTypeID; }
			set { m_AccountTypeID = value; }
		}
		public string AccountAddress
		{
			get { return m_AccountAddress; }
			set { m_AccountAddress = value; }
		}
		public string AccountTel
		{
			get { return m_AccountTel; }
			set { m_AccountTel = value; }
		}
		public string AccountFax
		{
			get { return m_AccountFax; }
			set { m_AccountFax = value; }
		}
		public string AccountPostCode
		{
			get { return m_AccountPostCode; }
			set { m_AccountPostCode = value; }
		}
		public string AccountProvince
		{
			get { return m_AccountProvince; }
			set { m_AccountProvince = value; }
		}
		public string AccountCity
		{
			get { return m_AccountCity; }
			set { m_AccountCity = value; }
		}
		public DateTime AccountInitTime
		{
			get { return m_AccountInitTime; }
			set { m_AccountInitTime = value; }
		}
		public string AccountInitBy
		{
			get { return m_AccountInitBy; }
			set { m_AccountInitBy = value; }
		}
		public int IndustryID
		{
			get { return m_IndustryID; }
			set { m_IndustryID = value; }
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
		public string AccountBank
		{
			get { return m_AccountBank; }
			set { m_AccountBank = value; }
		}
		public string AccountBankNo
		{
			get { return m_AccountBankNo; }
			set { m_AccountBankNo = value; }
		}
		public string AccountStockNo
		{
			get { return m_AccountStockNo; }
			set { m_AccountStockNo = value; }
		}
		public string AccountTaxNo
		{
			get { return m_AccountTaxNo; }
			set { m_AccountTaxNo = value; }
		}
		public string AccountTaxName
		{
			get { return m_AccountTaxName; }
			set { m_AccountTaxName = value; }
		}
		public string AccountTaxBank
		{
			get { return m_AccountTaxBank; }
			set { m_AccountTaxBank = value; }
		}
		public string AccountTaxBankNo
		{
			get { return m_AccountTaxBankNo; }
			set { m_AccountTaxBankNo = value; }
		}
		public string AccountTaxBankTel
		{
			get { return m_AccountTaxBankTel; }
			set { m_AccountTaxBankTel = value; }
		}
		public string AccountTaxBankAddress
		{
			get { return m_AccountTaxBankAddress; }
			set { m_AccountTaxBankAddress = value; }
		}
		public string AccountHomePage
		{
			get { return m_AccountHomePage; }
			set { m_AccountHomePage = value; }
		}
	}
}
