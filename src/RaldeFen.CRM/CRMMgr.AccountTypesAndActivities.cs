/*
 * Data access for accounts, account types and activities on the partial CRMMgr class. Most methods
 * open their own SqlConnection from connstr, run one SQL statement, and map rows into ArrayLists
 * or single objects through the GetXFromDataReader helpers. Search methods build a WHERE clause
 * piece by piece, adding " and " only after the first condition. The EmplID overloads first call
 * GetSecurityIDByEmplID and keep only rows with a permissions entry for that id where UserRight is
 * above zero. Errors are logged through LogService as a method tag plus the message; lookups then
 * return null and writes return false, so callers must check the result. DelActivity instead runs
 * four deletes on one BECommand inside a transaction.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using RaldeFen.Common;
using RaldeFen.Security;

namespace RaldeFen.CRM
{
	/// <summary>
	/// CRM 类 用来处理CRM的所有业务
	/// </summary>
	public partial class CRMMgr
	{

		///////////////////////////////////////////////////////////////////////////
		// For Account
		public ArrayList FindAccounts(int GroupID, string OrderBy, int OrderDesc)
		{
			// Returns accounts linked through CRM_GroupAccounts to group GroupID or to any group
			// whose parentid is GroupID, which covers one level of children only and not
			// grandchildren. The result is an empty list when nothing matches and null on any
			// error.
			SqlConnection conn = null;
			try
			{
				ArrayList alAccounts = new ArrayList();

				conn = new SqlConnection(connstr);
				conn.Open();
				
				string sql;
				// OrderBy is spliced into the SQL text rather than passed as a parameter, so any
				// value IsSafeOrderBy rejects is blanked and the sort falls back to AccountName.
				if (!IsSafeOrderBy(OrderBy)) OrderBy="";
				if (OrderBy=="") sql = "select * from Accounts where AccountID in (select AccountID from CRM_GroupAccounts where GroupID in (select GroupID from CRM_Group where GroupID=@GroupID or parentid=@GroupID)) order by AccountName";
				else sql = "select * from Accounts where AccountID in (select AccountID from CRM_GroupAccounts where GroupID in (select GroupID from CRM_Group where GroupID=@GroupID or parentid=@GroupID)) order by "+OrderBy;
				// Only OrderDesc == 1 sorts descending. " desc" binds to the last sort expression
				// alone, so an OrderBy of "a, b" sorts only b descending.
				if (OrderDesc==1) sql = sql + " desc";
				SqlCommand cmd = new SqlCommand(sql,conn);
				// The single @GroupID parameter fills both placeholders, in the GroupID test and
				// in the parentid test.
				cmd.Parameters.Add ( "@GroupID", GroupID );

				// 执行
				SqlDataReader dr = cmd.ExecuteReader();
				while ( dr.Read() ) 
				{
					Account theAccount = GetAccountFromDataReader(dr);
					// A row that GetAccountFromDataReader maps to null is skipped silently instead
					// of failing the whole search.
					if (theAccount!=null) alAccounts.Add(theAccount);
				}
				dr.Close();
				conn.Close();
				
				conn.Dispose();

				return alAccounts;
			}
			catch(Exception e)
			{
				// conn is still null if the SqlConnection constructor itself throws, which is why
				// it is checked before disposing.
				if (conn!=null) conn.Dispose();
				LogService.Write("FindAccounts()");
				LogService.Write( e.Message );
				return null;
			}		
		}//end of FindAccounts()

		
		/// <summary>
		/// Uses the same group filter as the three-argument overload, but keeps only accounts the
		/// employee may see. An account qualifies if its own objectid has a permissions row for the
		/// employee's security id with UserRight &gt; 0, or if it belongs to a group whose objectid
		/// has such a row.
		/// </summary>
		public ArrayList FindAccounts(int GroupID,string OrderBy,int OrderDesc,string EmplID)
		{
			SqlConnection conn = null;
			try 
			{
			ArrayList alAccounts = new ArrayList();
			string SecurityID="";

			//取得securityid
			SecurityID = GetSecurityIDByEmplID(EmplID);

			// SecurityID is resolved before the connection opens and is placed inside quotes in
			// "in ('...')", so it matches exactly one securityid value.
			conn = new SqlConnection(connstr);
			conn.Open();
				
			// The outer "AccountID in (" is left open on purpose. The group condition appended
			// next therefore lands inside the subquery's WHERE, giving (permitted by account OR
			// permitted by group) AND in group, and its trailing parentheses close the statement.
			// The two string pieces must be edited together.
			string sql = "select * from Accounts where AccountID in (select distinct AccountID from Accounts where (accountid in  (select accountid from accounts where objectid in (select objectid from permissions where  securityid in ('"+SecurityID+"') and UserRight>0 )) or accountid in (select accountid from CRM_GroupAccounts where groupid in (select groupid from crm_group where objectid in (select objectid from permissions where  securityid in ('"+SecurityID+"') and UserRight>0))))";
				
			if (!IsSafeOrderBy(OrderBy)) OrderBy="";
			if (OrderBy=="") sql = sql + " and (AccountID in (select AccountID from CRM_GroupAccounts where GroupID in (select GroupID from CRM_Group where GroupID=@GroupID or parentid=@GroupID)))) order by AccountName";
			else sql = sql + " and (AccountID in (select AccountID from CRM_GroupAccounts where GroupID in (select GroupID from CRM_Group where GroupID=@GroupID or parentid=@GroupID)))) order by "+OrderBy;
			if (OrderDesc==1) sql = sql + " desc";
			SqlCommand cmd = new SqlCommand(sql,conn);
			cmd.Parameters.Add ( "@GroupID", GroupID );

				// 执行
			SqlDataReader dr = cmd.ExecuteReader();
			while ( dr.Read() ) 
			{
				Account theAccount = GetAccountFromDataReader(dr);
				if (theAccount!=null) alAccounts.Add(theAccount);
			}
			dr.Close();
			conn.Close();
				
			conn.Dispose();

			return alAccounts;
			}
			catch(Exception e)
			{
				if (conn!=null) conn.Dispose();
				LogService.Write("FindAccounts()");
				LogService.Write( e.Message );
				return null;
			}		
		}//end of FindAccounts()

		//进行精确查找 2008.07.04
		public ArrayList FindAccounts(string AccountNO, string AccountName,int AccountTypeID,int IndustryID,string EmplID)
		{
			// Criteria search limited to accounts visible to EmplID, where an empty string or a
			// zero id means no filter on that field. AccountNO and AccountName match as
			// substrings, so "12" finds "A1234". With every filter empty it returns all permitted
			// accounts. There is no ORDER BY, so the row order is whatever the server returns.
			SqlConnection conn = null;
			try
			{
				ArrayList alAccounts = new ArrayList();
				string SecurityID="";

				//取得securityid
				SecurityID = GetSecurityIDByEmplID(EmplID);

				conn = new SqlConnection(connstr);
				conn.Open();
				
				string strWhere="",sql;
				// Each condition gets a leading " and " only when strWhere already holds one. For
				// example, AccountName "Li" with IndustryID 3 yields " (AccountName like
				// @AccountName)  and (IndustryID=3)".
				if (AccountNO!="")
					strWhere = strWhere + " (AccountNO like @AccountNO) " ;
				if (AccountName!="")
				{
					if(strWhere!="")
						strWhere = strWhere + " and (AccountName like @AccountName) " ;
					else
						strWhere = strWhere + " (AccountName like @AccountName) " ;
				}
				// Numeric ids are concatenated as integer text and only the two string filters go
				// through parameters. A zero id is treated as "any", so zero can never be searched
				// for.
				if (AccountTypeID!=0)
				{
					if(strWhere!="")
						strWhere = strWhere + " and (AccountTypeID="+AccountTypeID+")" ;
					else
						strWhere = strWhere + " (AccountTypeID="+AccountTypeID+")" ;
				}
				if (IndustryID!=0)
				{
					if(strWhere!="")
						strWhere = strWhere + " and (IndustryID="+IndustryID+")" ;
					else
						strWhere = strWhere + " (IndustryID="+IndustryID+")" ;
				}
					
				// Unlike the group overload, this permission query closes all of its parentheses,
				// so the user filters below join the outer WHERE.
				sql = "select * from Accounts where AccountID in (select distinct AccountID from Accounts where (accountid in  (select accountid from accounts where objectid in (select objectid from permissions where  securityid in ('"+SecurityID+"') and UserRight>0 )) or accountid in (select accountid from CRM_GroupAccounts where groupid in (select groupid from crm_group where objectid in (select objectid from permissions where  securityid in ('"+SecurityID+"') and UserRight>0)))))";
				
				if (strWhere!="")
					sql = sql + " and "+ strWhere;

				// 执行
				SqlCommand cmd = new SqlCommand(sql,conn);
				// These checks must mirror the ones that put the placeholders into strWhere. A
				// placeholder without its parameter makes SQL Server reject the command, and the
				// method then returns null.
				if (AccountNO!="") cmd.Parameters.Add ( "@AccountNO", "%" + AccountNO + "%" );
				if (AccountName!="") cmd.Parameters.Add ( "@AccountName", "%" + AccountName + "%" );

				SqlDataReader dr = cmd.ExecuteReader();
				while ( dr.Read() ) 
				{
					Account theAccount = GetAccountFromDataReader(dr);
					if (theAccount!=null) alAccounts.Add(theAccount);
				}
				dr.Close();
				conn.Close();
				
				conn.Dispose();

				return alAccounts;
			}
			catch(Exception e)
			{
				if (conn!=null) conn.Dispose();
				LogService.Write("FindAccounts(string AccountNO, string AccountName,int AccountTypeID)");
				LogService.Write( e.Message );
				return null;
			}		
		}//end of FindAccounts(string AccountNO, string AccountName,int AccountTypeID)

		/// <summary>
		/// Runs the same field filters as the EmplID overload, but over all Accounts (aliased a)
		/// with no permission check. With every filter empty it returns every account. Its log tag
		/// is identical to the other overload's, so the log cannot tell them apart.
		/// </summary>
		public ArrayList FindAccounts(string AccountNO, string AccountName,int AccountTypeID,int IndustryID)
		{
			SqlConnection conn = null;
			try
			{
				ArrayList alAccounts = new ArrayList();

				conn = new SqlConnection(connstr);
				conn.Open();
				
				string strWhere="",sql;
				if (AccountNO!="")
					strWhere = strWhere + " a.AccountNO like @AccountNO " ;
				if (AccountName!="")
				{
					if(strWhere!="")  strWhere = strWhere + " and a.AccountName like @AccountName " ;
					else strWhere = strWhere + " a.AccountName like @AccountName " ;
				}
				if (AccountTypeID!=0)
				{
					if(strWhere!="")  strWhere = strWhere + " and a.AccountTypeID=" + AccountTypeID;
					else strWhere = strWhere + " a.AccountTypeID=" + AccountTypeID;
				}
				if (IndustryID!=0)
				{
					if(strWhere!="")  strWhere = strWhere + " and a.IndustryID=" + IndustryID;
					else strWhere = strWhere + " a.IndustryID=" + IndustryID;
				}
					
				sql = "select * from Accounts a";
				if (strWhere!="")
					sql +=  " where " + strWhere;
				// 执行
				SqlCommand cmd = new SqlCommand(sql,conn);
				if (AccountNO!="") cmd.Parameters.Add ( "@AccountNO", "%" + AccountNO + "%" );
				if (AccountName!="") cmd.Parameters.Add ( "@AccountName", "%" + AccountName + "%" );

				SqlDataReader dr = cmd.ExecuteReader();
				while ( dr.Read() ) 
				{
					Account theAccount = GetAccountFromDataReader(dr);
					if (theAccount!=null) alAccounts.Add(theAccount);
				}
				dr.Close();
				conn.Close();
				
				conn.Dispose();

				return alAccounts;
			}
			catch(Exception e)
			{
				if (conn!=null) conn.Dispose();
				LogService.Write("FindAccounts(string AccountNO, string AccountName,int AccountTypeID)");
				LogService.Write( e.Message );
				return null;
			}		
		}//end of FindAccounts(string AccountNO, string AccountName,int AccountTypeID)
		

		/////////////////////////////////////////////////////
		//For AccountType
		public bool AddAccountType (AccountType theAccountType)
		{
			// Inserts only the name. AccountTypeID on the passed object is neither read nor
			// updated, so the caller does not learn the new id.
			SqlConnection conn = null;
			try
			{
				conn = new SqlConnection(connstr);
				conn.Open();

				string sql = "insert into AccountType (AccountTypeName) values (@AccountTypeName)";
				SqlCommand cmd = new SqlCommand(sql,conn);
				cmd.Parameters.Add ( "@AccountTypeName", theAccountType.AccountTypeName );
				  
				// 执行
				cmd.ExecuteNonQuery();
				
				conn.Close();
				conn.Dispose();
				
				// The count returned by ExecuteNonQuery is ignored, so true means the statement
				// ran without error, not that a row was written.
				return true;
			}
			catch(Exception e)
			{
				if (conn!=null) conn.Dispose();
				LogService.Write("AddAccountType(AccountType theAccountType)");
				LogService.Write( e.Message );
				return false;
			}		
		}//end of AddAccountType (AccountType theAccountType)

		public bool UpdateAccountType(AccountType theAccountType)
		{
			// Matches on AccountTypeID and returns true even when no row has that id, because the
			// affected-row count is not checked.
			SqlConnection conn = null;
			try
			{
				conn = new SqlConnection(connstr);
				conn.Open();

				string sql = "update AccountType set AccountTypeName=@AccountTypeName where AccountTypeID=@AccountTypeID";
				SqlCommand cmd = new SqlCommand(sql,conn);
				cmd.Parameters.Add ( "@AccountTypeID", theAccountType.AccountTypeID );
				cmd.Parameters.Add ( "@AccountTypeName", theAccountType.AccountTypeName );
				  
				// 执行
				cmd.ExecuteNonQuery();
				
				conn.Close();
				conn.Dispose();
				
				return true;
			}
			catch(Exception e)
			{
				if (conn!=null) conn.Dispose();
				LogService.Write("UpdateAccountType(AccountType theAccountType)");
				LogService.Write( e.Message );
				return false;
			}		
		}//end of UpdateAccountType(AccountType theAccountType)

		public bool DelAccountType(int AccountTypeID)
		{
			// Deletes only the AccountType row. It returns true when no row matched and false on
			// any database error.
			SqlConnection conn = null;
			try
			{
				conn = new SqlConnection(connstr);
				conn.Open();

				string sql = "delete from AccountType where AccountTypeID=@AccountTypeID";
				SqlCommand cmd = new SqlCommand(sql,conn);
				cmd.Parameters.Add ( "@AccountTypeID", AccountTypeID );
				  
				// 执行
				cmd.ExecuteNonQuery();
				
				conn.Close();
				conn.Dispose();
				
				return true;
			}
			catch(Exception e)
			{
				if (conn!=null) conn.Dispose();
				LogService.Write("DelAccountType(int AccountTypeID)");
				LogService.Write( e.Message );
				return false;
			}		
		}
		//end of DelAccountType(int AccountTypeID)
		
		public AccountType GetAccountTypeFromDataReader(SqlDataReader dr)
		{
			// Reads the row the reader is currently on, so the caller must already have called
			// Read(). A column is copied only when it is present and not DBNull; otherwise the
			// AccountType default stays. A missing column name or a cast that does not fit the
			// stored type throws, and the error is logged and returned as null.
			try
			{
				AccountType aAccountType = new AccountType();
				if (dr["AccountTypeID"]!=null && !Object.Equals(dr["AccountTypeID"],System.DBNull.Value))
					aAccountType.AccountTypeID = (int)dr["AccountTypeID"];
				if (dr["AccountTypeName"]!=null && !Object.Equals(dr["AccountTypeName"],System.DBNull.Value))
					aAccountType.AccountTypeName = (string)dr["AccountTypeName"];
				return aAccountType;
			}
			catch(Exception e)
			{
				LogService.Write("GetAccountTypeFromDataReader for AccountType");
				LogService.Write( e.Message );
				return null;
			}		
		}
		//end of GetAccountTypeFromDataReader(SqlDataReader dr)

		/// <summary>
		/// AccountType信息获取
		/// </summary>
		public AccountType GetAccountType(int AccountTypeID)
		{
			// Returns null both when no row matches and on error, so callers cannot tell the two
			// apart. Only the first matching row is read.
			SqlConnection conn = null;
			try
			{
				AccountType theAccountType = null;

				conn = new SqlConnection(connstr);
				conn.Open();

				string sql = "select * from AccountType where AccountTypeID=@AccountTypeID";
									
				SqlCommand cmd = new SqlCommand(sql,conn);
				cmd.Parameters.Add ( "@AccountTypeID", AccountTypeID );

				SqlDataReader dr = cmd.ExecuteReader();	
				if ( dr.Read() ) 
				{
					// 获取业务数据
					theAccountType = GetAccountTypeFromDataReader(dr);
				}
				dr.Close();
				conn.Close();
				
				conn.Dispose();
				return theAccountType;
			}
			catch(Exception e)
			{
				if (conn!=null) conn.Dispose();
				LogService.Write("GetAccountType(int AccountTypeID)");
				LogService.Write( e.Message );
				return null;
			}		
		}//end of GetAccountType(int AccountTypeID)

		public ArrayList FindAccountType()
		{
			// Returns every account type in server order, skipping any row that fails mapping.
			SqlConnection conn = null;
			try
			{
				ArrayList alAccountType = new ArrayList();

				conn = new SqlConnection(connstr);
				conn.Open();

				string sql = "select * from AccountType";
				SqlCommand cmd = new SqlCommand(sql,conn);

				SqlDataReader dr = cmd.ExecuteReader();
				while ( dr.Read() ) 
				{
					AccountType theAccountType = GetAccountTypeFromDataReader(dr);
					if (theAccountType!=null) alAccountType.Add(theAccountType);
				}
				dr.Close();
				conn.Close();
				
				conn.Dispose();

				return alAccountType;
			}
			catch(Exception e)
			{
				if (conn!=null) conn.Dispose();
				LogService.Write("FindAccountType()");
				LogService.Write( e.Message );
				return null;
			}		
		}//end of FindAccountType()

		/////////////////////////////////////////////////////
		//For Activity
		public bool AddActivity ( Activity theActivity )
		{
			// Writes fourteen columns straight from theActivity, including CreateTime and
			// ObjectID, so the caller must fill those in. ActivityID is not set on the object
			// afterwards.
			SqlConnection conn = null;
			try
			{
				conn = new SqlConnection(connstr);
				conn.Open();

				string sql = "insert into Activities (ActivityTitle, OpportunityID, ActivityStateID, ActivityDeadline, ActivityTimeBegin, ActivityTimeEnd, ActivityTypeID, ActivityEmployeeID, ActivityLocation, ActivityBudget, ActivityMemo, CreateTime,ObjectID,AccountID) values (@ActivityTitle, @OpportunityID, @ActivityStateID, @ActivityDeadline, @ActivityTimeBegin, @ActivityTimeEnd, @ActivityTypeID, @ActivityEmployeeID, @ActivityLocation, @ActivityBudget, @ActivityMemo, @CreateTime,@ObjectID,@AccountID)";
				SqlCommand cmd = new SqlCommand(sql,conn);
				// Parameters.Add(name, value) infers the SQL type from the runtime value. A null
				// string property leaves its parameter without a value, which SQL Server reports
				// as not supplied, so the insert fails and false is returned.
				cmd.Parameters.Add ( "@ActivityTitle", theActivity.ActivityTitle );
				cmd.Parameters.Add ( "@OpportunityID", theActivity.OpportunityID );
				cmd.Parameters.Add ( "@ActivityStateID", theActivity.ActivityStateID );
				cmd.Parameters.Add ( "@ActivityDeadline", theActivity.ActivityDeadline );
				cmd.Parameters.Add ( "@ActivityTimeBegin", theActivity.ActivityTimeBegin );
				cmd.Parameters.Add ( "@ActivityTimeEnd", theActivity.ActivityTimeEnd );
				cmd.Parameters.Add ( "@ActivityTypeID", theActivity.ActivityTypeID );
				cmd.Parameters.Add ( "@ActivityEmployeeID", theActivity.ActivityEmployeeID );
				cmd.Parameters.Add ( "@ActivityLocation", theActivity.ActivityLocation );
				cmd.Parameters.Add ( "@ActivityBudget", theActivity.ActivityBudget );
				cmd.Parameters.Add ( "@ActivityMemo", theActivity.ActivityMemo );
				cmd.Parameters.Add ( "@CreateTime", theActivity.CreateTime );
				cmd.Parameters.Add ( "@ObjectID", theActivity.ObjectID );
				cmd.Parameters.Add ( "@AccountID", theActivity.AccountID );
				  
				// 执行
				cmd.ExecuteNonQuery();
				
				conn.Close();
				conn.Dispose();
				
				return true;
			}
			catch(Exception e)
			{
				if (conn!=null) conn.Dispose();
				LogService.Write("AddActivity(Activity theActivity)");
				LogService.Write( e.Message );
				return false;
			}		
		}//end of AddActivity(Activity theActivity)

		public bool UpdateActivity(Activity theActivity)
		{
			// Rewrites every column, CreateTime and ObjectID included, from the object. A partly
			// filled Activity therefore overwrites stored values with its defaults. It returns
			// true even if no row has that ActivityID.
			SqlConnection conn = null;
			try
			{
				conn = new SqlConnection(connstr);
				conn.Open();

				string sql = "update Activities set ActivityTitle=@ActivityTitle, OpportunityID=@OpportunityID, ActivityStateID=@ActivityStateID, ActivityDeadline=@ActivityDeadline, ActivityTimeBegin=@ActivityTimeBegin, ActivityTimeEnd=@ActivityTimeEnd, ActivityTypeID=@ActivityTypeID, ActivityEmployeeID=@ActivityEmployeeID, ActivityLocation=@ActivityLocation, ActivityBudget=@ActivityBudget, ActivityMemo=@ActivityMemo, CreateTime=@CreateTime,ObjectID=@ObjectID,AccountID=@AccountID where ActivityID=@ActivityID";
				SqlCommand cmd = new SqlCommand(sql,conn);
				cmd.Parameters.Add ( "@ActivityID", theActivity.ActivityID );
				cmd.Parameters.Add ( "@ActivityTitle", theActivity.ActivityTitle );
				cmd.Parameters.Add ( "@OpportunityID", theActivity.OpportunityID );
				cmd.Parameters.Add ( "@ActivityStateID", theActivity.ActivityStateID );
				cmd.Parameters.Add ( "@ActivityDeadline", theActivity.ActivityDeadline );
				cmd.Parameters.Add ( "@ActivityTimeBegin", theActivity.ActivityTimeBegin );
				cmd.Parameters.Add ( "@ActivityTimeEnd", theActivity.ActivityTimeEnd );
				cmd.Parameters.Add ( "@ActivityTypeID", theActivity.ActivityTypeID );
				cmd.Parameters.Add ( "@ActivityEmployeeID", theActivity.ActivityEmployeeID );
				cmd.Parameters.Add ( "@ActivityLocation", theActivity.ActivityLocation );
				cmd.Parameters.Add ( "@ActivityBudget", theActivity.ActivityBudget );
				cmd.Parameters.Add ( "@ActivityMemo", theActivity.ActivityMemo );
				cmd.Parameters.Add ( "@CreateTime", theActivity.CreateTime );
				cmd.Parameters.Add ( "@ObjectID", theActivity.ObjectID );
				cmd.Parameters.Add ( "@AccountID", theActivity.AccountID );
				  
				// 执行
				cmd.ExecuteNonQuery();
				
				conn.Close();
				conn.Dispose();
				
				return true;
			}
			catch(Exception e)
			{
				if (conn!=null) conn.Dispose();
				LogService.Write("UpdateActivity(Activity theActivity)");
				LogService.Write( e.Message );
				return false;
			}		
		}//end of UpdateActivity(Activity theActivity)

		/// <summary>
		/// 删除活动，为了在删除活动的同时，删除该活动下所有费用记录，这里使用了事物
		/// </summary>
		public bool DelActivity(int ActivityID)
		{
			// The deletes run in this order: permissions for the activity's objectid, crm_recent
			// entries of type 'Act', costs, and finally the activity row. Permissions must go
			// first because its subquery looks up objectid from the activity row, which would
			// already be gone if deleted earlier.
			string sql = "delete from permissions where ObjectID in (select objectid from activities where ActivityID=" + ActivityID + ")";
			BECommand cmd = new BECommand(sql,"","");
			// All four statements share the transaction started here. Commit comes only after the
			// last one, so a failure in any of them rolls back the deletes already run.
			cmd.SetTransaction();

			try
			{
				cmd.ExecuteNonQuery();
				
				sql = "delete from crm_recent where type='Act' and theid =" + ActivityID;
				cmd.SetSQL(sql);
				cmd.ExecuteNonQuery();
				
				sql = "delete from costs where ActivityID =" + ActivityID;
				cmd.SetSQL(sql);
				cmd.ExecuteNonQuery();

				sql = "delete from Activities where ActivityID=" + ActivityID;
				cmd.SetSQL(sql);
				cmd.ExecuteNonQuery();

				cmd.Commit();
				cmd.Close();
				return true;
			}
			catch(Exception e)
			{
				// Rollback comes before Close, and the error is logged only after that; the caller
				// sees false.
				cmd.Rollback();
				cmd.Close();
			
				LogService.Write("DelActivity(int ActivityID)");
				LogService.Write( e.Message );
				return false;
			}		
		}//end of DelActivity(int ActivityID)


		public Activity GetActivityFromDataReader(SqlDataReader dr)
		{
			try
			{
				// Each column is copied only when present and not DBNull, and each cast is a
				// direct unbox. ActivityBudget must come back as a double and ObjectID as a
				// string, or the cast throws and the whole row is returned as null.
				Activity aActivity = new Activity();
				if (dr["ActivityID"]!=null && !Object.Equals(dr["ActivityID"],System.DBNull.Value))
					aActivity.ActivityID = (int)dr["ActivityID"];
				if (dr["ActivityTitle"]!=null && !Object.Equals(dr["ActivityTitle"],System.DBNull.Value))
					aActivity.ActivityTitle = (string)dr["ActivityTitle"];
				if (dr["OpportunityID"]!=null && !Object.Equals(dr["OpportunityID"],System.DBNull.Value))
					aActivity.OpportunityID = (int)dr["OpportunityID"];
				if (dr["ActivityStateID"]!=null && !Object.Equals(dr["ActivityStateID"],System.DBNull.Value))
					aActivity.ActivityStateID = (int)dr["ActivityStateID"];
				if (dr["ActivityDeadline"]!=null && !Object.Equals(dr["ActivityDeadline"],System.DBNull.Value))
					aActivity.ActivityDeadline = (DateTime)dr["ActivityDeadline"];
				if (dr["ActivityTimeBegin"]!=null && !Object.Equals(dr["ActivityTimeBegin"],System.DBNull.Value))
					aActivity.ActivityTimeBegin = (DateTime)dr["ActivityTimeBegin"];
				if (dr["ActivityTimeEnd"]!=null && !Object.Equals(dr["ActivityTimeEnd"],System.DBNull.Value))
					aActivity.ActivityTimeEnd = (DateTime)dr["ActivityTimeEnd"];
				if (dr["ActivityTypeID"]!=null && !Object.Equals(dr["ActivityTypeID"],System.DBNull.Value))
					aActivity.ActivityTypeID = (int)dr["ActivityTypeID"];
				if (dr["ActivityEmployeeID"]!=null && !Object.Equals(dr["ActivityEmployeeID"],System.DBNull.Value))
					aActivity.ActivityEmployeeID = (int)dr["ActivityEmployeeID"];
				if (dr["ActivityLocation"]!=null && !Object.Equals(dr["ActivityLocation"],System.DBNull.Value))
					aActivity.ActivityLocation = (string)dr["ActivityLocation"];
				if (dr["ActivityBudget"]!=null && !Object.Equals(dr["ActivityBudget"],System.DBNull.Value))
					aActivity.ActivityBudget = (double)dr["ActivityBudget"];
				if (dr["ActivityMemo"]!=null && !Object.Equals(dr["ActivityMemo"],System.DBNull.Value))
					aActivity.ActivityMemo = (string)dr["ActivityMemo"];
				if (dr["CreateTime"]!=null && !Object.Equals(dr["CreateTime"],System.DBNull.Value))
					aActivity.CreateTime = (DateTime)dr["CreateTime"];
				if (dr["ObjectID"]!=null && !Object.Equals(dr["ObjectID"],System.DBNull.Value))
					aActivity.ObjectID = (string)dr["ObjectID"];
				if (dr["AccountID"]!=null && !Object.Equals(dr["AccountID"],System.DBNull.Value))
					aActivity.AccountID = (int)dr["AccountID"];
				return aActivity;
			}
			catch(Exception e)
			{
				LogService.Write("GetActivityFromDataReader for Activities");
				LogService.Write( e.Message );
				return null;
			}		
		}
		//end of GetActivityFromDataReader(SqlDataReader dr)

		/// <summary>
		/// Activity获取
		/// </summary>
		public Activity GetActivity(int ActivityID)
		{
			SqlConnection conn = null;
			try
			{
				// Returns null both when the id is not found and on error, and only the first row
				// is read.
				Activity theActivity = null;

				conn = new SqlConnection(connstr);
				conn.Open();

				string sql = "select * from Activities where ActivityID=@ActivityID";
									
				SqlCommand cmd = new SqlCommand(sql,conn);
				cmd.Parameters.Add ( "@ActivityID", ActivityID );

				SqlDataReader dr = cmd.ExecuteReader();	
				if ( dr.Read() ) 
				{
					// 获取业务数据
					theActivity = GetActivityFromDataReader(dr);
				}
				dr.Close();
				conn.Close();
				
				conn.Dispose();
				return theActivity;
			}
			catch(Exception e)
			{
				if (conn!=null) conn.Dispose();
				LogService.Write("GetActivity(int ActivityID)");
				LogService.Write( e.Message );
				return null;
			}		
		}//end of GetActivity(int ActivityID)

		public ArrayList FindActivities(string OrderBy,int OrderDesc)
		{
			// Returns all activities, sorted by ActivityTitle unless a valid OrderBy is given.
			// Here any OrderDesc > 0 means descending, whereas FindAccounts needs exactly 1. For
			// example, OrderDesc 2 sorts descending here but ascending there.
			SqlConnection conn = null;
			try
			{
				ArrayList alActivities = new ArrayList();

				conn = new SqlConnection(connstr);
				conn.Open();

				string sql;
				if (!IsSafeOrderBy(OrderBy)) OrderBy="";
				if (OrderBy=="") sql = "select * from Activities order by ActivityTitle";
				else sql = "select * from Activities order by "+OrderBy;
				if (OrderDesc>0) sql+=" desc";
				SqlCommand cmd = new SqlCommand(sql,conn);
				  
				// 执行
				SqlDataReader dr = cmd.ExecuteReader();
				while ( dr.Read() ) 
				{
					Activity theActivity = GetActivityFromDataReader(dr);
					if (theActivity!=null) alActivities.Add(theActivity);
				}
				dr.Close();
				conn.Close();
				
				conn.Dispose();

				return alActivities;
			}
			catch(Exception e)
			{
				if (conn!=null) conn.Dispose();
				LogService.Write("FindActivities()");
				LogService.Write( e.Message );
				return null;
			}		
		}//end of FindActivities()

		public ArrayList FindActivities(string OrderBy,int OrderDesc,string EmplID) //取得指定EmplID的活动
		{
			SqlConnection conn = null;
			try
			{
				// Keeps activities whose objectid has a permissions row for the employee's
				// security id with UserRight > 0. Because the WHERE tests columns of b, the left
				// join acts as an inner join. The outer "ActivityID in (...)" returns each
				// activity once, even when it has several permission rows.
				ArrayList alActivities = new ArrayList();

				//取得securityid
				string SecurityID="";

				SecurityID = GetSecurityIDByEmplID(EmplID);

				conn = new SqlConnection(connstr);
				conn.Open();

				string sql = "select * from Activities where ActivityID in (select distinct a.ActivityID from Activities a left join [Permissions] b on a.objectid=b.objectid where b.securityid in ('"+SecurityID+"') and b.UserRight>0 )";
				if (!IsSafeOrderBy(OrderBy)) OrderBy="";
				if (OrderBy=="") sql = sql + " order by ActivityTitle";
				else sql = sql + " order by "+OrderBy;
				if (OrderDesc>0) sql+=" desc";
				SqlCommand cmd = new SqlCommand(sql,conn);
				  
				// 执行
				SqlDataReader dr = cmd.ExecuteReader();
				while ( dr.Read() ) 
				{
					Activity theActivity = GetActivityFromDataReader(dr);
					if (theActivity!=null) alActivities.Add(theActivity);
				}
				dr.Close();
				conn.Close();
				
				conn.Dispose();

				return alActivities;
			}
			catch(Exception e)
			{
				if (conn!=null) conn.Dispose();
				LogService.Write("FindActivities()");
				LogService.Write( e.Message );
				return null;
			}		
		}//end of FindActivities() for EmplID

		/// <summary>
		/// 通过机会抬头查在机会ID 2008.07.01
		/// </summary>
		public string GetOppID(string OpportunityTitle)
		{
			SqlConnection conn = null;
			try
			{
				// Builds a comma-separated list of ids for opportunities whose title contains the
				// text; ids 4 and 9 give "4,9". It returns "" when nothing matches and null on
				// error. An empty title becomes the pattern "%%", which matches every non-null
				// title. GetInt32(0) requires an int column.
				string retID="";
				string sql = "select OpportunityID from Opportunities where OpportunityTitle like @OpportunityTitle";
				conn = new SqlConnection(connstr);
				conn.Open();
				  
				// 执行
				SqlCommand cmd = new SqlCommand(sql,conn);
				cmd.Parameters.Add ( "@OpportunityTitle", "%" + OpportunityTitle + "%" );
				SqlDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					if (retID!="")
						retID+=","+dr.GetInt32(0).ToString();
					else
						retID = dr.GetInt32(0).ToString();
				}
				dr.Close();
				conn.Close();
				conn.Dispose();

				return retID;
			}
			catch(Exception e)
			{
				if (conn!=null) conn.Dispose();
				LogService.Write("FindActivities()");
				LogService.Write( e.Message );
				return null;
			}		
		}//end of GetOppID


		public ArrayList FindActivities(string AccountName, string OpportunityTitle,int ActivityStateID,int ActivityTypeID,string ActivityTitle)
		{
			SqlConnection conn = null;
			try
			{

				// Account names and opportunity titles are first turned into id lists by
				// GetAccountIDStr and GetOppID. Those lists are then placed in IN (...) clauses,
				// and the other filters are added with the same " and " joining as the account
				// searches.
				ArrayList alActivities = new ArrayList();

				conn = new SqlConnection(connstr);
				conn.Open();

				string sql,strWhere="";
				// Both lookups run even when their filter text is empty, but their results are
				// used only when that text is non-empty. GetOppID opens a second connection while
				// this one is still open.
				string strAccountID = GetAccountIDStr(AccountName);
				// An empty id list becomes "null", so "AccountID in (null)" matches no rows and is
				// still valid SQL. An account name with no match therefore returns no activities
				// rather than all of them.
				if (strAccountID=="") strAccountID="null";
				if (AccountName != "")
					strWhere += " AccountID in ("+strAccountID+") ";
				
				// If GetOppID fails it returns null, which is not replaced. The clause then
				// becomes "in ()", the query fails, and this method returns null as well.
				string strOppID = GetOppID(OpportunityTitle);
				if (strOppID=="") strOppID="null";
				if (OpportunityTitle!="")
				{
					if(strWhere!="")
						strWhere+=" and OpportunityID in ("+strOppID+")";
					else
						strWhere+=" OpportunityID in ("+strOppID+")";
				}
				if (ActivityStateID!=0)
				{
					if(strWhere!="")
						strWhere=strWhere+" and ActivityStateID="+ActivityStateID;
					else
						strWhere=strWhere+" ActivityStateID="+ActivityStateID;
				}
				if (ActivityTypeID != 0)
				{
					if (strWhere!="")
						strWhere=strWhere+" and ActivityTypeID="+ActivityTypeID;
					else
						strWhere=strWhere+" ActivityTypeID="+ActivityTypeID;
				}
				
				if (ActivityTitle!="")
				{
					if(strWhere!="")
						strWhere+=" and ActivityTitle like @ActivityTitle ";
					else
						strWhere+=" ActivityTitle like @ActivityTitle ";
				}
					
				// With no filters the method returns every activity, in server order, since there
				// is no ORDER BY.
				sql = "select * from Activities ";
				if (strWhere!="")
					sql+= " where "+strWhere;
				SqlCommand cmd = new SqlCommand(sql,conn); 
				// This guard must match the one that added the @ActivityTitle placeholder;
				// otherwise the command fails for want of the parameter.
				if (ActivityTitle!="") cmd.Parameters.Add ( "@ActivityTitle", "%" + ActivityTitle + "%" );
				// 执行
				SqlDataReader dr = cmd.ExecuteReader();
				while ( dr.Read() ) 
				{
					Activity theActivity = GetActivityFromDataReader(dr);
					if (theActivity!=null) alActivities.Add(theActivity);
				}
				dr.Close();
				conn.Close();
				
				conn.Dispose();

				return alActivities;
			}
			catch(Exception e)
			{
				if (conn!=null) conn.Dispose();
				LogService.Write("FindActivities(int AccountID,int OpportunityID,int ActivityStateID,int ActivityTypeID,string ActivityTitle)");
				LogService.Write( e.Message );
				return null;
			}		
		}//end of FindActivities(int AccountID,int OpportunityID,int ActivityStateID,int ActivityTypeID,string ActivityTitle)
	}
}
