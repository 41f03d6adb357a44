/*
 * Reads, writes and deletes customer account rows in the Accounts table and builds Account objects
 * from query results. Single-row insert, update and lookup go through BECommand with named
 * parameters, while the list searches open their own SqlConnection from connstr and map every row
 * through GetAccountFromDataReader, skipping rows that fail to map. DelAccount removes an account
 * and its dependent contacts, opportunities, activities, orders, costs, permission rows and
 * recent-item entries inside one BECommand transaction. The two permission-filtered searches first
 * turn an employee ID into a quoted security-ID list through a stored procedure, then keep only
 * accounts that list can see. Every public method catches its own exceptions, logs the method
 * label and message through LogService, and reports failure as false or null.
 */
using System;
using System.Data.SqlClient;
using System.Collections;
using System.Configuration;
using System.Text.RegularExpressions;
using RaldeFen.Common ;


namespace RaldeFen.CRM
{
	/// <summary>
	/// Summary description for Account management class.
	/// </summary>
	public partial class CRMMgr
	{		
		/// <summary>
		/// Only the SqlConnection-based search methods and GetSecurityIDByEmplID read this; the
		/// BECommand-based methods never use it.
		/// </summary>
		public string connstr = "";

		public CRMMgr()
		{
			// If the "connstr" key is absent this is null, and SqlConnection.Open then throws, so
			// every search returns null until the setting exists.
			connstr = ConfigurationSettings.AppSettings["connstr"];
		}

		/// <summary>
		/// Returns true once the insert runs without throwing and false after logging any
		/// exception, so callers learn success or failure but get no generated key back.
		/// </summary>
		public bool AddAccount(Account theAccount)
		{
			BECommand cmd = null;
			try
			{
				// AccountID is not among the inserted columns, so the passed object's AccountID is
				// neither written nor refreshed by this call.
				string sql = "insert into Accounts (AccountNo, AccountName, AccountTypeID, AccountAddress, AccountTel, AccountFax, AccountPostCode, AccountProvince, AccountCity, AccountInitTime, AccountInitBy, IndustryID, CreateTime, ObjectID, AccountBank, AccountBankNo, AccountStockNo, AccountTaxNo, AccountTaxName, AccountTaxBank, AccountTaxBankNo, AccountTaxBankTel, AccountTaxBankAddress,AccountHomePage) values (@AccountNo, @AccountName, @AccountTypeID, @AccountAddress, @AccountTel, @AccountFax, @AccountPostCode, @AccountProvince, @AccountCity, @AccountInitTime, @AccountInitBy, @IndustryID, @CreateTime, @ObjectID, @AccountBank, @AccountBankNo, @AccountStockNo, @AccountTaxNo, @AccountTaxName, @AccountTaxBank, @AccountTaxBankNo, @AccountTaxBankTel, @AccountTaxBankAddress,@AccountHomePage)";

				cmd = new BECommand(sql,"","");
				cmd.SetParameters("@AccountNo",theAccount.AccountNo);		
				cmd.SetParameters("@AccountName",theAccount.AccountName);		
				cmd.SetParameters("@AccountTypeID",theAccount.AccountTypeID);		
				cmd.SetParameters("@AccountAddress",theAccount.AccountAddress);		
				cmd.SetParameters("@AccountTel",theAccount.AccountTel);		
				cmd.SetParameters("@AccountFax",theAccount.AccountFax);		
				cmd.SetParameters("@AccountPostCode",theAccount.AccountPostCode);		
				cmd.SetParameters("@AccountProvince",theAccount.AccountProvince);		
				cmd.SetParameters("@AccountCity",theAccount.AccountCity);		
				cmd.SetParameters("@AccountInitTime",theAccount.AccountInitTime);		
				cmd.SetParameters("@AccountInitBy",theAccount.AccountInitBy);		
				cmd.SetParameters("@IndustryID",theAccount.IndustryID);		
				cmd.SetParameters("@CreateTime",theAccount.CreateTime);		
				cmd.SetParameters("@ObjectID",theAccount.ObjectID);		
				cmd.SetParameters("@AccountBank",theAccount.AccountBank);		
				cmd.SetParameters("@AccountBankNo",theAccount.AccountBankNo);		
				cmd.SetParameters("@AccountStockNo",theAccount.AccountStockNo);		
				cmd.SetParameters("@AccountTaxNo",theAccount.AccountTaxNo);		
				cmd.SetParameters("@AccountTaxName",theAccount.AccountTaxName);		
				cmd.SetParameters("@AccountTaxBank",theAccount.AccountTaxBank);		
				cmd.SetParameters("@AccountTaxBankNo",theAccount.AccountTaxBankNo);		
				cmd.SetParameters("@AccountTaxBankTel",theAccount.AccountTaxBankTel);		
				cmd.SetParameters("@AccountTaxBankAddress",theAccount.AccountTaxBankAddress);		
				cmd.SetParameters("@AccountHomePage",theAccount.AccountHomePage);		
				// The affected-row count is ignored; success means only that no exception was
				// thrown.
				cmd.ExecuteNonQuery();
				cmd.Close();
				return true;
			}
			catch(Exception ex)
			{
				// cmd is still null if the BECommand constructor itself threw, so the check avoids
				// a second exception inside the handler.
				if(cmd!=null) cmd.Close();
				LogService.Write("AddAccount(Account theAccount)");
				LogService.Write(ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Overwrites every listed column of the row whose AccountID matches, including CreateTime
		/// and ObjectID, so the caller must pass a fully loaded Account (for example from
		/// GetAccount) or those fields are replaced with whatever the object holds.
		/// </summary>
		public bool UpdateAccount(Account theAccount)
		{
			BECommand cmd = null;
			try
			{
				string sql = "update Accounts set AccountNo=@AccountNo, AccountName=@AccountName, AccountTypeID=@AccountTypeID, AccountAddress=@AccountAddress, AccountTel=@AccountTel, AccountFax=@AccountFax, AccountPostCode=@AccountPostCode, AccountProvince=@AccountProvince, AccountCity=@AccountCity, AccountInitTime=@AccountInitTime, AccountInitBy=@AccountInitBy, IndustryID=@IndustryID, CreateTime=@CreateTime, ObjectID=@ObjectID, AccountBank=@AccountBank, AccountBankNo=@AccountBankNo, AccountStockNo=@AccountStockNo, AccountTaxNo=@AccountTaxNo, AccountTaxName=@AccountTaxName, AccountTaxBank=@AccountTaxBank, AccountTaxBankNo=@AccountTaxBankNo, AccountTaxBankTel=@AccountTaxBankTel, AccountTaxBankAddress=@AccountTaxBankAddress, AccountHomePage=@AccountHomePage where AccountID=@AccountID";

				cmd = new BECommand(sql,"","");
				// @AccountID only drives the where clause; if no row has that ID, zero rows change
				// and the method still returns true.
				cmd.SetParameters("@AccountID",theAccount.AccountID);		
				cmd.SetParameters("@AccountNo",theAccount.AccountNo);		
				cmd.SetParameters("@AccountName",theAccount.AccountName);		
				cmd.SetParameters("@AccountTypeID",theAccount.AccountTypeID);		
				cmd.SetParameters("@AccountAddress",theAccount.AccountAddress);		
				cmd.SetParameters("@AccountTel",theAccount.AccountTel);		
				cmd.SetParameters("@AccountFax",theAccount.AccountFax);		
				cmd.SetParameters("@AccountPostCode",theAccount.AccountPostCode);		
				cmd.SetParameters("@AccountProvince",theAccount.AccountProvince);		
				cmd.SetParameters("@AccountCity",theAccount.AccountCity);		
				cmd.SetParameters("@AccountInitTime",theAccount.AccountInitTime);		
				cmd.SetParameters("@AccountInitBy",theAccount.AccountInitBy);		
				cmd.SetParameters("@IndustryID",theAccount.IndustryID);		
				cmd.SetParameters("@CreateTime",theAccount.CreateTime);		
				cmd.SetParameters("@ObjectID",theAccount.ObjectID);		
				cmd.SetParameters("@AccountBank",theAccount.AccountBank);		
				cmd.SetParameters("@AccountBankNo",theAccount.AccountBankNo);		
				cmd.SetParameters("@AccountStockNo",theAccount.AccountStockNo);		
				cmd.SetParameters("@AccountTaxNo",theAccount.AccountTaxNo);		
				cmd.SetParameters("@AccountTaxName",theAccount.AccountTaxName);		
				cmd.SetParameters("@AccountTaxBank",theAccount.AccountTaxBank);		
				cmd.SetParameters("@AccountTaxBankNo",theAccount.AccountTaxBankNo);		
				cmd.SetParameters("@AccountTaxBankTel",theAccount.AccountTaxBankTel);		
				cmd.SetParameters("@AccountTaxBankAddress",theAccount.AccountTaxBankAddress);		
				cmd.SetParameters("@AccountHomePage",theAccount.AccountHomePage);		
				cmd.ExecuteNonQuery();
				cmd.Close();
				return true;
			}
			catch(Exception ex)
			{
				if(cmd!=null) cmd.Close();
				LogService.Write("UpdateAccount(Account theAccount)");
				LogService.Write(ex.Message);
				return false;
			}
		}
		
		/// <summary>
		/// Removes one account and everything hanging off it within a single transaction, returning
		/// true after commit or false after rollback, so a failure midway leaves no partial delete.
		/// </summary>
		public bool DelAccount(int AccountID, string objid)
		{
			// Only objid is spliced in as text, so it is made null-tolerant and any single quote
			// is doubled; for example objid "a'b" becomes ObjectID='a''b'.
			string sql = "delete from permissions where ObjectID='" + (objid == null ? "" : objid.Replace("'", "''")) + "'";
			BECommand cmd = new BECommand(sql,"","");
			// The transaction is opened before the try, so a failure in the constructor or here
			// propagates to the caller instead of returning false.
			cmd.SetTransaction();  
			try
			{
				// Deletes the permission rows for the account's own object before the account row
				// and its recent-list and group-membership links.
				cmd.ExecuteNonQuery();
				// AccountID is an int, so concatenating it yields only digits and an optional
				// minus sign.
				sql = "delete from Accounts where AccountID="+AccountID;
				cmd.SetSQL(sql);
				cmd.ExecuteNonQuery();

				sql = "delete from crm_recent where type='Account' and theid="+AccountID;
				cmd.SetSQL(sql);
				cmd.ExecuteNonQuery();

				sql = "delete from CRM_GroupAccounts where AccountID="+AccountID;
				cmd.SetSQL(sql);
				cmd.ExecuteNonQuery();
				
				sql = "delete from permissions where ObjectID in (select objectid from activities where AccountID="+ AccountID + ")";
				cmd.SetSQL(sql);
				cmd.ExecuteNonQuery();
				
				sql = "delete from crm_recent where type='Act' and theid in (select activityid from activities where AccountID="+ AccountID + ")";
				cmd.SetSQL(sql);
				cmd.ExecuteNonQuery();
				
				// Costs are linked by ActivityID, so this uses the activity IDs while they still
				// exist.
				sql = "delete from costs where ActivityID in (select activityid from activities where AccountID="+ AccountID + ")";
				cmd.SetSQL(sql);
				cmd.ExecuteNonQuery();

				// From here on, activities that belong directly to the account are gone;
				// activities reached only through the account's opportunities are handled next.
				sql = "delete from Activities where AccountID=" + AccountID;
				cmd.SetSQL(sql);
				cmd.ExecuteNonQuery();

				sql = "delete from permissions where ObjectID in (select objectid from activities where OpportunityID in (select OpportunityID from Opportunities where AccountID="+ AccountID + "))";
				cmd.SetSQL(sql);
				cmd.ExecuteNonQuery();
				
				sql = "delete from crm_recent where type='Act' and theid in (select activityid from activities where OpportunityID in (select OpportunityID from Opportunities where AccountID="+ AccountID + "))";
				cmd.SetSQL(sql);
				cmd.ExecuteNonQuery();
				
				sql = "delete from costs where ActivityID in (select activityid from activities where OpportunityID in (select OpportunityID from Opportunities where AccountID="+ AccountID + "))";
				cmd.SetSQL(sql);
				cmd.ExecuteNonQuery();

				// Activities tied to the account's opportunities are removed only after their
				// permissions, recent entries and costs.
				sql = "delete from Activities where OpportunityID in (select OpportunityID from Opportunities where AccountID="+ AccountID + ")";
				cmd.SetSQL(sql);
				cmd.ExecuteNonQuery();

				// Each orders delete is preceded by the permission delete that selects objectid
				// from the same orders rows.
				sql = "delete from permissions where ObjectID in (select objectid from orders where AccountID=" + AccountID + ")";
				cmd.SetSQL(sql);
				cmd.ExecuteNonQuery();
				
				sql = "delete from orders where AccountID=" + AccountID;
				cmd.SetSQL(sql);
				cmd.ExecuteNonQuery();

				// Orders can reach the account three ways: directly by AccountID, through its
				// opportunities, or through its contacts, and each path gets its own permission
				// and orders delete.
				sql = "delete from permissions where ObjectID in (select objectid from orders where opportunityid in (select opportunityid from Opportunities where AccountID=" + AccountID + "))";
				cmd.SetSQL(sql);
				cmd.ExecuteNonQuery();
				
				sql = "delete from orders where OpportunityID in (select OpportunityID from Opportunities where AccountID=" + AccountID + ")";
				cmd.SetSQL(sql);
				cmd.ExecuteNonQuery();

				sql = "delete from permissions where ObjectID in (select objectid from orders where contactid in (select contactid from Contacts where AccountID=" + AccountID + "))";
				cmd.SetSQL(sql);
				cmd.ExecuteNonQuery();
				
				sql = "delete from orders where ContactID in (select ContactID from Contacts where AccountID=" + AccountID + ")";
				cmd.SetSQL(sql);
				cmd.ExecuteNonQuery();

				// Opportunity permissions and recent entries are removed only after every activity
				// and order delete that selects from Opportunities has run.
				sql = "delete from permissions where ObjectID in (select objectid from Opportunities where AccountID=" + AccountID + ")";
				cmd.SetSQL(sql);
				cmd.ExecuteNonQuery();
				
				sql = "delete from crm_recent where type='Opp' and theid in (select OpportunityID from Opportunities where AccountID=" + AccountID + ")";
				cmd.SetSQL(sql);
				cmd.ExecuteNonQuery();				

				// Deleting opportunities here is safe for the order of steps because nothing later
				// selects from Opportunities.
				sql = "delete from Opportunities where AccountID=" + AccountID;
				cmd.SetSQL(sql);
				cmd.ExecuteNonQuery();

				// Contacts are handled last because the contact-based orders delete above needed
				// their ContactIDs.
				sql = "delete from permissions where ObjectID in (select objectid from Contacts where AccountID=" + AccountID + ")";
				cmd.SetSQL(sql);
				cmd.ExecuteNonQuery();

				sql = "delete from Contacts where AccountID=" + AccountID;
				cmd.SetSQL(sql);
				cmd.ExecuteNonQuery();

				// Commit happens only after all nineteen statements succeed.
				cmd.Commit();
				cmd.Close();
				return true;
			}
			catch(Exception ex)
			{
				// Undoes every delete done so far; the log label names only the AccountID
				// parameter.
				cmd.Rollback();
				LogService.Write("DelAccount(int AccountID)");
				LogService.Write(ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Maps the current row of a plain SqlDataReader to a new Account; callers must have
		/// advanced the reader with Read first.
		/// </summary>
		public Account GetAccountFromDataReader(SqlDataReader dr)
		{
			try
			{
				Account theAccount = new Account();
				// Each column is copied only when it holds a value, so a DBNull leaves that
				// property at whatever the Account constructor set.
				if(dr["AccountID"] != null && ! dr["AccountID"].Equals(System.DBNull.Value))
				{
					// The casts are exact, so a column whose database type does not unbox to int,
					// string or DateTime throws InvalidCastException; a column missing from the
					// result set makes the SqlDataReader indexer throw as well.
					theAccount.AccountID = (int) dr["AccountID"];
				}
				if(dr["AccountNo"] != null && ! dr["AccountNo"].Equals(System.DBNull.Value))
				{
					theAccount.AccountNo = (string) dr["AccountNo"];
				}
				if(dr["AccountName"] != null && ! dr["AccountName"].Equals(System.DBNull.Value))
				{
					theAccount.AccountName = (string) dr["AccountName"];
				}
				if(dr["AccountTypeID"] != null && ! dr["AccountTypeID"].Equals(System.DBNull.Value))
				{
					theAccount.AccountTypeID = (int) dr["AccountTypeID"];
				}
				if(dr["AccountAddress"] != null && ! dr["AccountAddress"].Equals(System.DBNull.Value))
				{
					theAccount.AccountAddress = (string) dr["AccountAddress"];
				}
				if(dr["AccountTel"] != null && ! dr["AccountTel"].Equals(System.DBNull.Value))
				{
					theAccount.AccountTel = (string) dr["AccountTel"];
				}
				if(dr["AccountFax"] != null && ! dr["AccountFax"].Equals(System.DBNull.Value))
				{
					theAccount.AccountFax = (string) dr["AccountFax"];
				}
				if(dr["AccountPostCode"] != null && ! dr["AccountPostCode"].Equals(System.DBNull.Value))
				{
					theAccount.AccountPostCode = (string) dr["AccountPostCode"];
				}
				if(dr["AccountProvince"] != null && ! dr["AccountProvince"].Equals(System.DBNull.Value))
				{
					theAccount.AccountProvince = (string) dr["AccountProvince"];
				}
				if(dr["AccountCity"] != null && ! dr["AccountCity"].Equals(System.DBNull.Value))
				{
					theAccount.AccountCity = (string) dr["AccountCity"];
				}
				if(dr["AccountInitTime"] != null && ! dr["AccountInitTime"].Equals(System.DBNull.Value))
				{
					theAccount.AccountInitTime = (System.DateTime) dr["AccountInitTime"];
				}
				if(dr["AccountInitBy"] != null && ! dr["AccountInitBy"].Equals(System.DBNull.Value))
				{
					theAccount.AccountInitBy = (string) dr["AccountInitBy"];
				}
				if(dr["IndustryID"] != null && ! dr["IndustryID"].Equals(System.DBNull.Value))
				{
					theAccount.IndustryID = (int) dr["IndustryID"];
				}
				if(dr["CreateTime"] != null && ! dr["CreateTime"].Equals(System.DBNull.Value))
				{
					theAccount.CreateTime = (System.DateTime) dr["CreateTime"];
				}
				if(dr["ObjectID"] != null && ! dr["ObjectID"].Equals(System.DBNull.Value))
				{
					theAccount.ObjectID = (string) dr["ObjectID"];
				}
				if(dr["AccountBank"] != null && ! dr["AccountBank"].Equals(System.DBNull.Value))
				{
					theAccount.AccountBank = (string) dr["AccountBank"];
				}
				if(dr["AccountBankNo"] != null && ! dr["AccountBankNo"].Equals(System.DBNull.Value))
				{
					theAccount.AccountBankNo = (string) dr["AccountBankNo"];
				}
				if(dr["AccountStockNo"] != null && ! dr["AccountStockNo"].Equals(System.DBNull.Value))
				{
					theAccount.AccountStockNo = (string) dr["AccountStockNo"];
				}
				if(dr["AccountTaxNo"] != null && ! dr["AccountTaxNo"].Equals(System.DBNull.Value))
				{
					theAccount.AccountTaxNo = (string) dr["AccountTaxNo"];
				}
				if(dr["AccountTaxName"] != null && ! dr["AccountTaxName"].Equals(System.DBNull.Value))
				{
					theAccount.AccountTaxName = (string) dr["AccountTaxName"];
				}
				if(dr["AccountTaxBank"] != null && ! dr["AccountTaxBank"].Equals(System.DBNull.Value))
				{
					theAccount.AccountTaxBank = (string) dr["AccountTaxBank"];
				}
				if(dr["AccountTaxBankNo"] != null && ! dr["AccountTaxBankNo"].Equals(System.DBNull.Value))
				{
					theAccount.AccountTaxBankNo = (string) dr["AccountTaxBankNo"];
				}
				if(dr["AccountTaxBankTel"] != null && ! dr["AccountTaxBankTel"].Equals(System.DBNull.Value))
				{
					theAccount.AccountTaxBankTel = (string) dr["AccountTaxBankTel"];
				}
				if(dr["AccountTaxBankAddress"] != null && ! dr["AccountTaxBankAddress"].Equals(System.DBNull.Value))
				{
					theAccount.AccountTaxBankAddress = (string) dr["AccountTaxBankAddress"];
				}
				if(dr["AccountHomePage"] != null && ! dr["AccountHomePage"].Equals(System.DBNull.Value))
				{
					theAccount.AccountHomePage = (string) dr["AccountHomePage"];
				}				
				// Reached only when all twenty-four columns mapped, so a returned object is never
				// half-filled by an error.
				return theAccount;
			}
			catch(Exception ex)
			{
				LogService.Write("GetAccountFromDataReader for Accounts");
				LogService.Write(ex.Message);
				// The search loops treat this null as a row to skip, so one unmappable row drops
				// out of the list instead of failing the whole search.
				return null;
			}
		}

		/// <summary>
		/// Same mapping as GetAccountFromDataReader but read through BEDataReader.Get, used by
		/// GetAccount; it calls Get up to three times per column.
		/// </summary>
		public Account GetAccountBEFromDataReader(BEDataReader dr)
		{
			try
			{
				Account theAccount = new Account();
				// A value is assigned only when Get returns something that is neither null nor
				// DBNull.
				if( dr.Get("AccountID") != null && ! dr.Get("AccountID").Equals(System.DBNull.Value))
				{
					theAccount.AccountID = (int) dr.Get("AccountID");
				}
				if( dr.Get("AccountNo") != null && ! dr.Get("AccountNo").Equals(System.DBNull.Value))
				{
					theAccount.AccountNo = (string) dr.Get("AccountNo");
				}
				if( dr.Get("AccountName") != null && ! dr.Get("AccountName").Equals(System.DBNull.Value))
				{
					theAccount.AccountName = (string) dr.Get("AccountName");
				}
				if( dr.Get("AccountTypeID") != null && ! dr.Get("AccountTypeID").Equals(System.DBNull.Value))
				{
					theAccount.AccountTypeID = (int) dr.Get("AccountTypeID");
				}
				if( dr.Get("AccountAddress") != null && ! dr.Get("AccountAddress").Equals(System.DBNull.Value))
				{
					theAccount.AccountAddress = (string) dr.Get("AccountAddress");
				}
				if( dr.Get("AccountTel") != null && ! dr.Get("AccountTel").Equals(System.DBNull.Value))
				{
					theAccount.AccountTel = (string) dr.Get("AccountTel");
				}
				if( dr.Get("AccountFax") != null && ! dr.Get("AccountFax").Equals(System.DBNull.Value))
				{
					theAccount.AccountFax = (string) dr.Get("AccountFax");
				}
				if( dr.Get("AccountPostCode") != null && ! dr.Get("AccountPostCode").Equals(System.DBNull.Value))
				{
					theAccount.AccountPostCode = (string) dr.Get("AccountPostCode");
				}
				if( dr.Get("AccountProvince") != null && ! dr.Get("AccountProvince").Equals(System.DBNull.Value))
				{
					theAccount.AccountProvince = (string) dr.Get("AccountProvince");
				}
				if( dr.Get("AccountCity") != null && ! dr.Get("AccountCity").Equals(System.DBNull.Value))
				{
					theAccount.AccountCity = (string) dr.Get("AccountCity");
				}
				if( dr.Get("AccountInitTime") != null && ! dr.Get("AccountInitTime").Equals(System.DBNull.Value))
				{
					theAccount.AccountInitTime = (System.DateTime) dr.Get("AccountInitTime");
				}
				if( dr.Get("AccountInitBy") != null && ! dr.Get("AccountInitBy").Equals(System.DBNull.Value))
				{
					theAccount.AccountInitBy = (string) dr.Get("AccountInitBy");
				}
				if( dr.Get("IndustryID") != null && ! dr.Get("IndustryID").Equals(System.DBNull.Value))
				{
					theAccount.IndustryID = (int) dr.Get("IndustryID");
				}
				if( dr.Get("CreateTime") != null && ! dr.Get("CreateTime").Equals(System.DBNull.Value))
				{
					theAccount.CreateTime = (System.DateTime) dr.Get("CreateTime");
				}
				if( dr.Get("ObjectID") != null && ! dr.Get("ObjectID").Equals(System.DBNull.Value))
				{
					theAccount.ObjectID = (string) dr.Get("ObjectID");
				}
				if( dr.Get("AccountBank") != null && ! dr.Get("AccountBank").Equals(System.DBNull.Value))
				{
					theAccount.AccountBank = (string) dr.Get("AccountBank");
				}
				if( dr.Get("AccountBankNo") != null && ! dr.Get("AccountBankNo").Equals(System.DBNull.Value))
				{
					theAccount.AccountBankNo = (string) dr.Get("AccountBankNo");
				}
				if( dr.Get("AccountStockNo") != null && ! dr.Get("AccountStockNo").Equals(System.DBNull.Value))
				{
					theAccount.AccountStockNo = (string) dr.Get("AccountStockNo");
				}
				if( dr.Get("AccountTaxNo") != null && ! dr.Get("AccountTaxNo").Equals(System.DBNull.Value))
				{
					theAccount.AccountTaxNo = (string) dr.Get("AccountTaxNo");
				}
				if( dr.Get("AccountTaxName") != null && ! dr.Get("AccountTaxName").Equals(System.DBNull.Value))
				{
					theAccount.AccountTaxName = (string) dr.Get("AccountTaxName");
				}
				if( dr.Get("AccountTaxBank") != null && ! dr.Get("AccountTaxBank").Equals(System.DBNull.Value))
				{
					theAccount.AccountTaxBank = (string) dr.Get("AccountTaxBank");
				}
				if( dr.Get("AccountTaxBankNo") != null && ! dr.Get("AccountTaxBankNo").Equals(System.DBNull.Value))
				{
					theAccount.AccountTaxBankNo = (string) dr.Get("AccountTaxBankNo");
				}
				if( dr.Get("AccountTaxBankTel") != null && ! dr.Get("AccountTaxBankTel").Equals(System.DBNull.Value))
				{
					theAccount.AccountTaxBankTel = (string) dr.Get("AccountTaxBankTel");
				}
				if( dr.Get("AccountTaxBankAddress") != null && ! dr.Get("AccountTaxBankAddress").Equals(System.DBNull.Value))
				{
					theAccount.AccountTaxBankAddress = (string) dr.Get("AccountTaxBankAddress");
				}
				if( dr.Get("AccountHomePage") != null && ! dr.Get("AccountHomePage").Equals(System.DBNull.Value))
				{
					theAccount.AccountHomePage = (string) dr.Get("AccountHomePage");
				}				
				return theAccount;
			}
			catch(Exception ex)
			{
				// Logs the same label as the SqlDataReader version, so the log alone does not say
				// which mapper failed.
				LogService.Write("GetAccountFromDataReader for Accounts");
				LogService.Write(ex.Message);
				return null;
			}
		}
		/// <summary>
		/// Looks up one account by its key and returns it, or null when no row matches, mapping
		/// fails, or the query throws; callers cannot tell these cases apart.
		/// </summary>
		public Account GetAccount(int AccountID)
		{
			BECommand cmd = null;
			try
			{
				Account theAccount = null;
				string sql = "select * from Accounts where AccountID=@AccountID";
				cmd	= new	BECommand(sql,"","");
				cmd.SetParameters("@AccountID",AccountID);
				BEDataReader dr	=	new	BEDataReader();
				dr.SetReader(cmd.ExecuteReader());
				// Only the first row is read; AccountID is expected to identify a single row.
				if(dr.Read())
				{
					theAccount = GetAccountBEFromDataReader(dr);
				}
				dr.Close();
				cmd.Close();
				// theAccount stays null when Read returned false, so a missing ID yields null
				// without logging anything.
				return theAccount;
			}
			catch(Exception ex)
			{
				if(cmd!=null) cmd.Close();
				LogService.Write("GetAccount(int AccountID)");
				LogService.Write(ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Returns every account, sorted by the caller's column list or by AccountName, as an
		/// ArrayList of Account; null means the query failed.
		/// </summary>
		public ArrayList FindAccounts(string OrderBy, int OrderDesc)
		{
			SqlConnection cn = null;
			try
			{
				ArrayList myList=new ArrayList();
				cn = new SqlConnection( connstr );
				cn.Open();
				string sql;
				// OrderBy may only hold word characters, whitespace, commas, dots and square
				// brackets; an empty string or any other character, such as a quote or
				// parenthesis, falls back to AccountName. A null OrderBy makes Regex.IsMatch
				// throw, which ends in the catch and a null result.
				if(OrderBy == "" || !Regex.IsMatch(OrderBy, @"^[\w\s,\.\[\]]+$"))
				{
					sql = "select * from Accounts order by AccountName";				
				}
				else
				{
					sql = "select * from Accounts order by " + OrderBy;
				}
				// " desc" is appended to the whole clause, so with "AccountName, AccountNo" only
				// the last column is reversed; any other OrderDesc value keeps ascending order.
				if(OrderDesc == 1)
				{
					sql+=" desc";		
				}
				SqlCommand myCommand = new SqlCommand(sql, cn);
				SqlDataReader myReader = myCommand.ExecuteReader();
				while(myReader.Read())
				{
					// Rows that fail to map come back null and are left out, so the list can hold
					// fewer items than the query returned.
					Account theAccount = GetAccountFromDataReader(myReader);
					if(theAccount != null)
					{
						myList.Add(theAccount);
					}
				}
				myReader.Close();
				cn.Close();
				cn.Dispose();
				return myList;
			}
			catch(Exception ex)
			{
				// Disposing the connection also releases a reader left open by the exception.
				if(cn!=null) cn.Dispose();
				LogService.Write("FindAccounts()");
				LogService.Write(ex.Message);
				return null;
			}
			
		}
		// 增加安全策略，当登陆雇员对客户账户相应的CRM对象权限为只没有 直属或子属关系的权限时也不能查询到
		public ArrayList FindAccounts(string OrderBy, int OrderDesc , string EmplID)
		{
			// Like the unfiltered overload but limited to accounts the employee can see; the
			// security-ID list is fetched on its own connection before this one opens.
			SqlConnection cn = null;
			try
			{
				ArrayList myList=new ArrayList();
				string SecurityID = "";
				// Returns "" on any failure or when the stored procedure gives no row.
				SecurityID = GetSecurityIDByEmplID(EmplID);
				
				cn = new SqlConnection( connstr );
				cn.Open();
				// An account is kept when a permissions row with UserRight above zero for one of
				// the security IDs points either at the account's own objectid or at the objectid
				// of a crm_group the account belongs to through CRM_GroupAccounts. The IDs are
				// spliced inside ('...'); for SecurityID "3','7" the filter reads securityid in
				// ('3','7').
				string sql = "select * from Accounts where AccountID in (select distinct AccountID from Accounts where accountid in  (select accountid from accounts where objectid in (select objectid from permissions where  securityid in ('" + SecurityID + "') and UserRight>0 )) or accountid in (select accountid from CRM_GroupAccounts where groupid in (select groupid from crm_group where objectid in (select objectid from permissions where  securityid in ('" + SecurityID + "') and UserRight>0))))";
				// Same OrderBy check and fallback as the unfiltered overload, appended after the
				// permission filter.
				if(OrderBy == "" || !Regex.IsMatch(OrderBy, @"^[\w\s,\.\[\]]+$"))
				{					
					sql+= " order by AccountName";
				}
				else
				{
					sql = sql + " order by " + OrderBy ;
				}
				if(OrderDesc == 1)
				{
					sql += " desc";		
				}
				SqlCommand myCommand = new SqlCommand(sql, cn);
				SqlDataReader myReader = myCommand.ExecuteReader();
				while(myReader.Read())
				{
					Account theAccount = GetAccountFromDataReader(myReader);
					if(theAccount != null)
					{
						myList.Add(theAccount);
					}
				}
				myReader.Close();
				cn.Close();
				cn.Dispose();
				return myList;
			}
			catch(Exception ex)
			{
				if(cn!=null) cn.Dispose();
				LogService.Write("FindAccounts()");
				LogService.Write(ex.Message);
				return null;
			}			
		}
		// 根据雇员编号获取对象权限编号
		public string GetSecurityIDByEmplID(string EmplID)
		{
			SqlConnection sqlConnection = null;
			try
			{
				// If the stored procedure returns several rows, the loop keeps only the first
				// column of the last row.
				string SecurityID = "";
				sqlConnection = new SqlConnection( connstr );
				sqlConnection.Open();
				// Runs the stored procedure CRM_GetSecurityIDByEmplID with the employee ID as its
				// only parameter; GetString throws if that first column is not a string, which
				// lands in the catch and returns "".
				string proc = "CRM_GetSecurityIDByEmplID";
				SqlCommand cmd = new SqlCommand(proc, sqlConnection);				
				cmd.CommandType = System.Data.CommandType.StoredProcedure;
				cmd.Parameters.Add("@EmplID", EmplID);
				SqlDataReader sdr = cmd.ExecuteReader();				
				while(sdr.Read())
				{
					SecurityID = sdr.GetString(0);
				}				
				sdr.Close();
				sqlConnection.Close();
 				sqlConnection.Dispose();
				// Turns a comma-separated list into one ready to sit between single quotes in an
				// in clause: "3,7" becomes "3','7", which the callers wrap as ('3','7'). Spaces
				// after commas are kept inside the quotes.
				if(SecurityID != "")
				{
					SecurityID = SecurityID.Replace(",","','");  
				}
				return SecurityID;
			}
			catch(Exception ex)
			{
				if(sqlConnection!=null) sqlConnection.Dispose();
				LogService.Write("GetSecurityIDByEmplID(string EmplID)");
				LogService.Write(ex.Message);
				return "";
			}	
		}
	
		/// <summary>
		/// Returns accounts whose AccountName contains the given text anywhere, ordered by name, or
		/// null if the query fails.
		/// </summary>
		public ArrayList FindAccounts(string AccountName)
		{
			SqlConnection cn = null;
			try
			{
				ArrayList myList=new ArrayList();
				cn = new SqlConnection( connstr );
				cn.Open();
				string sql;
				sql = "select * from Accounts where AccountName like @AccountName order by AccountName";
				SqlCommand myCommand = new SqlCommand(sql, cn);
				// The text is wrapped in % on both sides and passed as a parameter; a null or
				// empty AccountName gives "%%", which matches every non-null name, and %, _ or [
				// in the input still act as LIKE wildcards.
				myCommand.Parameters.AddWithValue("@AccountName", "%" + AccountName + "%");
				SqlDataReader myReader = myCommand.ExecuteReader();

				while(myReader.Read())
				{
					Account theAccount = GetAccountFromDataReader(myReader);
					if(theAccount != null)
					{
						myList.Add(theAccount);
					}
				}
				myReader.Close();
				cn.Close();
				cn.Dispose();
				return myList;
			}
			catch(Exception ex)
			{
				if(cn!=null) cn.Dispose();
				LogService.Write("FindAccounts(string AccountName)");
				LogService.Write(ex.Message);
				return null;
			}			
		}
		// 增加安全策略，当登陆雇员对客户账户相应的CRM对象权限为只没有 直属或子属关系的权限时也不能查询到
		public ArrayList FindAccounts(string AccountName , string EmplID)
		{
			// Combines the substring name match with the same employee permission filter as the
			// sorted secured overload, always ordering by AccountName.
			SqlConnection cn = null;
			try
			{
				ArrayList myList=new ArrayList();
				string SecurityID = "";
				// The security IDs are fetched first on a separate connection, then spliced into
				// the query text, while the name goes in as a parameter.
				SecurityID = GetSecurityIDByEmplID(EmplID);
				
				cn = new SqlConnection( connstr );
				cn.Open();
				// The name condition sits inside the distinct subquery, alongside the two
				// permission paths (direct account permission or group membership), so an account
				// must pass both the permission filter and the name match.
				string sql = "select * from Accounts where AccountID in (select distinct AccountID from Accounts where (accountid in  (select accountid from accounts where objectid in (select objectid from permissions where  securityid in ('" + SecurityID + "') and UserRight>0 )) or accountid in (select accountid from CRM_GroupAccounts where groupid in (select groupid from crm_group where objectid in (select objectid from permissions where  securityid in ('" + SecurityID + "') and UserRight>0)))) and (AccountName like @AccountName)) order by AccountName";
				SqlCommand myCommand = new SqlCommand(sql, cn);
				// Same %text% wrapping as the unfiltered name search, so null or empty input
				// matches every visible account with a non-null name.
				myCommand.Parameters.AddWithValue("@AccountName", "%" + AccountName + "%");
				SqlDataReader myReader = myCommand.ExecuteReader();
				while(myReader.Read())
				{
					Account theAccount = GetAccountFromDataReader(myReader);
					if(theAccount != null)
					{
						myList.Add(theAccount);
					}
				}
				myReader.Close();
				cn.Close();
				cn.Dispose();
				return myList;
			}
			catch(Exception ex)
			{
				if(cn!=null) cn.Dispose();
				LogService.Write("FindAccounts(string AccountName)");
				LogService.Write(ex.Message);
				return null;
			}			
		}
		
	}
}
