/*
 * Reads and deletes CRM entity and lookup rows in SQL Server, returning mapped objects in
 * ArrayLists, single objects, or booleans. Each query method opens its own SqlConnection from
 * connstr, runs one or more commands, and closes the reader and connection when done. On any
 * exception it disposes the connection, writes the method signature and the exception message to
 * LogService, and returns a fallback: null for lists and objects, false for most booleans, true
 * for the child-record checks. Rows are turned into objects by the GetXFromDataReader mappers, and
 * list methods leave out rows whose mapper returned null. The employee-filtered overloads first
 * fetch the employee's security IDs, then expand them into numbered parameters with
 * AddSecurityIDParameters before building their IN clauses.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using RaldeFen.Common;
using RaldeFen.Security;

namespace RaldeFen.CRM
{
	public partial class CRMMgr
	{
		private static string AddSecurityIDParameters(SqlCommand cmd, string securityid)
		{
			string[] _ids=(securityid==null ? "" : securityid).Split(new string[]{"','"},StringSplitOptions.None);
			string[] _names=new string[_ids.Length];
			for(int i=0;i<_ids.Length;i++)
			{
				// Names are numbered by position, so each ID gets its own parameter name on the
				// command.
				_names[i]="@SecurityID"+i;
				cmd.Parameters.AddWithValue(_names[i],_ids[i]);
			}
			// The caller may put this list into its SQL more than once; every occurrence refers to
			// the same bound values.
			return string.Join(",",_names);
		}

		//TaskState
				public bool DelTaskState(int TaskStateID)
		{
			// Deletes the TaskState row with the given ID. Returns true whenever the command runs
			// without error, even if no row matched, and false after logging any exception.
			SqlConnection _conn=null;
			try
			{
				_conn=new SqlConnection(connstr);
				_conn.Open();

				string _sqlstr="delete from TaskState where TaskStateID=@TaskStateID";
				SqlCommand _cmd=new SqlCommand(_sqlstr,_conn);
				_cmd.Parameters.Add("@TaskStateID",TaskStateID);
				_cmd.ExecuteNonQuery();

				// On success the connection is closed and disposed here. On failure the catch
				// block disposes it, so the connection is released on both paths.
				_conn.Close();
				_conn.Dispose();
				return true;
			}
			catch(Exception Ex)
			{
				if(_conn!=null) _conn.Dispose();
				// The signature and the exception message are written as two separate log entries,
				// a pattern every catch block in this class follows.
				LogService.Write("DelTaskState(int TaskStateID)");
				LogService.Write(Ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Maps the current row of an open reader to a TaskState, setting a property only when its
		/// column is neither null nor DBNull, so NULL columns leave the TaskState defaults. A
		/// missing column or a value of another type throws inside the try; the method then logs
		/// and returns null, which the list callers skip.
		/// </summary>
		public TaskState GetTaskStateFromDataReader(SqlDataReader dr)
		{
			try
			{
				TaskState _TaskState=new TaskState();
				if(dr["TaskStateID"]!=null && !object.Equals(dr["TaskStateID"],DBNull.Value))
				{
					_TaskState.TaskStateID=(int)dr["TaskStateID"];
				}
				if(dr["TaskStateName"]!=null && !object.Equals(dr["TaskStateName"],DBNull.Value))
				{
					_TaskState.TaskStateName=(string)dr["TaskStateName"];
				}
				return _TaskState;
			}
			catch(Exception Ex)
			{
				LogService.Write("GetTaskStateFromDataReader for TaskState");
				LogService.Write(Ex.Message);
				return null;
			}
		}
		/// <summary>
		/// Returns the TaskState with this ID, or null when no row matches or an error occurred.
		/// Callers cannot tell these two null cases apart.
		/// </summary>
		public TaskState GetTaskState(int TaskStateID)
		{
			SqlConnection _conn=null;
			try
			{
				TaskState _TaskState=null;
				_conn=new SqlConnection(connstr);
				_conn.Open();

				string _sqlstr="select * from TaskState where TaskStateID=@TaskStateID";
				SqlCommand _cmd=new SqlCommand(_sqlstr,_conn);
				_cmd.Parameters.Add("@TaskStateID",TaskStateID);
				SqlDataReader _dr=_cmd.ExecuteReader();
				// Only the first row is read; any further rows with the same ID would be ignored.
				if(_dr.Read())
				{
					_TaskState=GetTaskStateFromDataReader(_dr);
				}
				_dr.Close();
				_conn.Close();
				_conn.Dispose();
				return _TaskState;
			}
			catch(Exception Ex)
			{
				if(_conn!=null) _conn.Dispose();
				LogService.Write("GetTaskState(int TaskStateID)");
				LogService.Write(Ex.Message);
				return null;
			}
		}
		/// <summary>
		/// Returns every TaskState row in the order the server sends them. The list is empty, not
		/// null, when the table is empty; null means an exception was logged.
		/// </summary>
		public ArrayList FindTaskState()
		{
			SqlConnection _conn=null;
			try
			{
				ArrayList _list=new ArrayList();
				_conn=new SqlConnection(connstr);
				_conn.Open();

				string _sqlstr="select * from TaskState";
				SqlCommand _cmd=new SqlCommand(_sqlstr,_conn);
				SqlDataReader _dr=_cmd.ExecuteReader();
				while(_dr.Read())
				{
					TaskState _TaskState=GetTaskStateFromDataReader(_dr);
					// A row the mapper returns as null is skipped, so one bad row shortens the
					// list instead of failing the whole call.
					if(_TaskState!=null)
					{
						_list.Add(_TaskState);
					}
				}
				_dr.Close();
				_conn.Close();
				_conn.Dispose();
				return _list;
			}
			catch(Exception Ex)
			{
				if(_conn!=null) _conn.Dispose();
				LogService.Write("FindTaskState()");
				LogService.Write(Ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Lists opportunities from OpportunityLastActivity_noOrder whose OpportunityStateID is
		/// neither 10 nor 9, ordered by LastActivityDays from largest to smallest. Each row's ID is
		/// used to load the full Opportunity through GetOpportunity. That object's LastActivityDays
		/// is then set from this query, so the list keeps the query's ordering.
		/// </summary>
		public ArrayList FindOpportunitiesWithLastActivityDays()
		{
			SqlConnection _conn=null;
			try
			{
				ArrayList _list=new ArrayList();
				_conn=new SqlConnection(connstr);
				_conn.Open();

				string _sqlstr="SELECT LastActivityDays, OpportunityID FROM OpportunityLastActivity_noOrder " 
									+ " WHERE OpportunityStateID<>10 and OpportunityStateID<>9 ORDER BY OpportunityLastActivity_noOrder.LastActivityDays DESC";
				SqlCommand _cmd=new SqlCommand(_sqlstr,_conn);
				SqlDataReader _dr=_cmd.ExecuteReader();
				while(_dr.Read())
				{
					// Columns are read by position: index 1 is OpportunityID and index 0 is
					// LastActivityDays, matching the select list. Reordering the SELECT would
					// break these casts. Rows for which GetOpportunity returns null are left out.
					Opportunity op=GetOpportunity((int)_dr[1]);
					if(op!=null)
					{
						// -9999 is the value kept when LastActivityDays is NULL, and a non-null
						// value replaces it. In SQL Server NULLs sort lowest, so under DESC those
						// entries come last.
						op.LastActivityDays =-9999;
						if(_dr[0]!=null && !object.Equals(_dr[0],DBNull.Value))
						{
							op.LastActivityDays =(int)_dr[0];
						}
						_list.Add(op);
					}
				}
				_dr.Close();
				_conn.Close();
				_conn.Dispose();
				return _list;
			}
			catch(Exception Ex)
			{
				if(_conn!=null) _conn.Dispose();
				LogService.Write("FindOpportunitiesWithLastActivityDays()");
				LogService.Write(Ex.Message);
				return null;
			}
		}
		//AccountType
		public ArrayList ListAllAccountType()
		{
			SqlConnection _conn=null;
			try
			{
				// Lists every AccountType row; the result is empty rather than null when the table
				// has no rows.
				ArrayList _list=new ArrayList();
				_conn=new SqlConnection(connstr);
				_conn.Open();

				string _sqlstr="SELECT * from AccountType ";
				SqlCommand _cmd=new SqlCommand(_sqlstr,_conn);
				SqlDataReader _dr=_cmd.ExecuteReader();
				while(_dr.Read())
				{
					AccountType _AccountType=GetAccountTypeFromDataReader(_dr);
					if(_AccountType!=null)
					{
						_list.Add(_AccountType);
					}
				}
				_dr.Close();
				_conn.Close();
				_conn.Dispose();
				return _list;
			}
			catch(Exception Ex)
			{
				if(_conn!=null) _conn.Dispose();
				LogService.Write("ListAllAccountType()");
				LogService.Write(Ex.Message);
				return null;
			}
		}
		//Account
		public bool IsAccountNameRepeat(string AccountName)
		{
			SqlConnection _conn=null;
			try
			{
				// The flag becomes true as soon as one Accounts row has this AccountName, compared
				// under the column's collation. On error the method returns false, which looks the
				// same as finding no match.
				bool flag=false;
				_conn=new SqlConnection(connstr);
				_conn.Open();

				string _sqlstr="SELECT * from Accounts where AccountName=@AccountName ";
				SqlCommand _cmd=new SqlCommand(_sqlstr,_conn);
				_cmd.Parameters.Add("@AccountName",AccountName);
				SqlDataReader _dr=_cmd.ExecuteReader();
				if(_dr.Read())
				{
					flag=true;
				}
				_dr.Close();
				_conn.Close();
				_conn.Dispose();
				return flag;
			}
			catch(Exception Ex)
			{
				if(_conn!=null) _conn.Dispose();
				LogService.Write("IsAccountNameRepeat(string AccountName)");
				LogService.Write(Ex.Message);
				return false;
			}
		}
		/// <summary>
		/// Lists every Accounts row with no permission filter; the EmplID overload below applies
		/// one.
		/// </summary>
		public ArrayList ListAllAccounts()
		{
			SqlConnection _conn=null;
			try
			{
				ArrayList _list=new ArrayList();
				_conn=new SqlConnection(connstr);
				_conn.Open();

				string _sqlstr="SELECT * from Accounts ";
				SqlCommand _cmd=new SqlCommand(_sqlstr,_conn);
				SqlDataReader _dr=_cmd.ExecuteReader();
				while(_dr.Read())
				{
					Account _Account=GetAccountFromDataReader(_dr);
					if(_Account!=null)
					{
						_list.Add(_Account);
					}
				}
				_dr.Close();
				_conn.Close();
				_conn.Dispose();
				return _list;
			}
			catch(Exception Ex)
			{
				if(_conn!=null) _conn.Dispose();
				LogService.Write("ListAllAccounts()");
				LogService.Write(Ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Lists the accounts an employee can see. These are accounts whose own objectid has a
		/// Permissions row with UserRight above 0 for any of the employee's security IDs, plus
		/// accounts linked through CRM_GroupAccounts to a crm_group whose objectid has such a row.
		/// The outer AccountID IN (select distinct ...) returns each qualifying account once, even
		/// when both paths match it.
		/// </summary>
		public ArrayList ListAllAccounts(string EmplID)
		{
			SqlConnection _conn=null;
			try
			{
				ArrayList _list=new ArrayList();
				string _securityid="";
				// The returned string is split on ',' by AddSecurityIDParameters, so that
				// separator must sit between the IDs.
				_securityid=GetSecurityIDByEmplID(EmplID);
				
				_conn=new SqlConnection(connstr);
				_conn.Open();
				// The command is built before its text because AddSecurityIDParameters has to add
				// the parameters to it and return their names for the SQL.
				SqlCommand _cmd=new SqlCommand();
				_cmd.Connection=_conn;
				string _securityParams=AddSecurityIDParameters(_cmd,_securityid);
				// The same parameter list appears in both IN clauses and binds to one set of
				// parameters.
				string _sqlstr="select * from Accounts where AccountID in (select distinct AccountID from Accounts where accountid in  (select accountid from accounts where objectid in "
								+ " (select objectid from permissions where  securityid in (" + _securityParams + ") and UserRight>0 )) or accountid in "
								+ "(select accountid from CRM_GroupAccounts where groupid in (select groupid from crm_group where objectid in "
								+ " (select objectid from permissions where  securityid in (" + _securityParams + ") and UserRight>0))))" ;
				_cmd.CommandText=_sqlstr;
				SqlDataReader _dr=_cmd.ExecuteReader();
				while(_dr.Read())
				{
					Account _Account=GetAccountFromDataReader(_dr);
					if(_Account!=null)
					{
						_list.Add(_Account);
					}
				}
				_dr.Close();
				_conn.Close();
				_conn.Dispose();
				return _list;
			}
			catch(Exception Ex)
			{
				if(_conn!=null) _conn.Dispose();
				LogService.Write("ListAllAccounts()");
				LogService.Write(Ex.Message);
				return null;
			}
		}

		public ArrayList ListAllContacts()
		{
			SqlConnection _conn=null;
			try
			{
				// Lists every Contacts row with no filter; contacts the mapper cannot convert are
				// left out.
				ArrayList _list=new ArrayList();
				_conn=new SqlConnection(connstr);
				_conn.Open();

				string _sqlstr="SELECT * from Contacts ";
				SqlCommand _cmd=new SqlCommand(_sqlstr,_conn);
				SqlDataReader _dr=_cmd.ExecuteReader();
				while(_dr.Read())
				{
					Contact _Contact=GetContactFromDataReader(_dr);
					if(_Contact!=null)
					{
						_list.Add(_Contact);
					}
				}
				_dr.Close();
				_conn.Close();
				_conn.Dispose();
				return _list;
			}
			catch(Exception Ex)
			{
				if(_conn!=null) _conn.Dispose();
				LogService.Write("ListAllContacts()");
				LogService.Write(Ex.Message);
				return null;
			}
		}
		//Opportunity
		public ArrayList ListAllOpportunities()
		{
			SqlConnection _conn=null;
			try
			{
				// Lists every Opportunities row with no account, title or permission filter.
				ArrayList _list=new ArrayList();
				_conn=new SqlConnection(connstr);
				_conn.Open();

				string _sqlstr="SELECT * from Opportunities ";
				SqlCommand _cmd=new SqlCommand(_sqlstr,_conn);
				SqlDataReader _dr=_cmd.ExecuteReader();
				while(_dr.Read())
				{
					Opportunity _Opportunity=GetOpportunityFromDataReader(_dr);
					if(_Opportunity!=null)
					{
						_list.Add(_Opportunity);
					}
				}
				_dr.Close();
				_conn.Close();
				_conn.Dispose();
				return _list;
			}
			catch(Exception Ex)
			{
				if(_conn!=null) _conn.Dispose();
				LogService.Write("ListAllOpportunities()");
				LogService.Write(Ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Filters Opportunities by account and title. An AccountID of 0 turns off the account
		/// filter and an empty title turns off the title filter. For example, AccountID 4 and title
		/// "net" produce where AccountID=4 and OpportunityTitle like '%net%', while 0 and "" return
		/// every row.
		/// </summary>
		public ArrayList ListAllOpportunities(int AccountID, string OpportunityTitle)
		{
			SqlConnection _conn=null;
			try
			{
				ArrayList _list=new ArrayList();
				_conn=new SqlConnection(connstr);
				_conn.Open();
				String _sqlstr="";
				String _whereCls="";
				if(AccountID != 0)
				{
					// AccountID is an int, so it is written into the SQL text directly; the title
					// goes through a parameter.
					_whereCls = " AccountID=" + AccountID;
				}
				// A null title does not equal "", so it turns the filter on and is bound below as
				// an empty string. That gives like '%%', which matches every non-null title.
				if(OpportunityTitle != "")
				{
					if(_whereCls!="")
					{
						// The joining and is added only when the account condition already exists,
						// so the WHERE clause is well formed for each combination.
						_whereCls=_whereCls + " and  OpportunityTitle like '%' + @OpportunityTitle + '%' ";
					}
					else
					{
						_whereCls=_whereCls + " OpportunityTitle like '%' + @OpportunityTitle + '%' ";
					}

				}

				_sqlstr="SELECT * from Opportunities ";
				if(_whereCls!="")
				{
					_sqlstr=_sqlstr+" where "+_whereCls;
				}

				SqlCommand _cmd=new SqlCommand(_sqlstr,_conn);
				// The parameter is added under the same test that put @OpportunityTitle into the
				// text, so the text and the parameters always match.
				if(OpportunityTitle != "")
				{
					_cmd.Parameters.AddWithValue("@OpportunityTitle",OpportunityTitle==null ? "" : OpportunityTitle);
				}
				SqlDataReader _dr=_cmd.ExecuteReader();
				while(_dr.Read())
				{
					Opportunity _Opportunity=GetOpportunityFromDataReader(_dr);
					if(_Opportunity!=null)
					{
						_list.Add(_Opportunity);
					}
				}
				_dr.Close();
				_conn.Close();
				_conn.Dispose();
				return _list;
			}
			catch(Exception Ex)
			{
				if(_conn!=null) _conn.Dispose();
				LogService.Write("ListAllOpportunities(int AccountID,string OpportunityTitle)");
				LogService.Write(Ex.Message);
				return null;
			}
		}


		/// <summary>
		/// Applies the same account and title filters as the two-argument overload, but inside a
		/// permission subquery. Only opportunities joined to a Permissions row with UserRight above
		/// 0 for one of the employee's security IDs are returned.
		/// </summary>
		public ArrayList ListAllOpportunities(int AccountID, string OpportunityTitle,string EmplID)
		{
			SqlConnection _conn=null;
			try
			{
				ArrayList _list=new ArrayList();
				

				string _securityid="";
				_securityid=GetSecurityIDByEmplID(EmplID);
				
				
				_conn=new SqlConnection(connstr);
				_conn.Open();
				String _sqlstr="";
				String _whereCls="";
				SqlCommand _cmd=new SqlCommand();
				_cmd.Connection=_conn;
				string _securityParams=AddSecurityIDParameters(_cmd,_securityid);
				// The subquery's opening parenthesis is left open here. Both branches below append
				// the closing one, with any filters placed inside it. For example, AccountID 3 and
				// an empty title end the text with and b.UserRight>0 and a.AccountID=3).
				_sqlstr="select * from Opportunities where OpportunityID in (select distinct a.OpportunityID from Opportunities a left join [Permissions] b on a.objectid=b.objectid where b.securityid in (" + _securityParams + ") and b.UserRight>0 " ;

				if(AccountID != 0)
				{
					// The filters use alias a because they sit inside the subquery that joins
					// Opportunities a to Permissions b.
					_whereCls = " a.AccountID=" + AccountID;
				}
				if(OpportunityTitle != "")
				{
					if(_whereCls!="")
					{
						_whereCls=_whereCls + " and  a.OpportunityTitle like '%' + @OpportunityTitle + '%' ";
					}
					else
					{
						_whereCls=_whereCls + " a.OpportunityTitle like '%' + @OpportunityTitle + '%' ";
					}

				}


				if(_whereCls!="")
				{
					_sqlstr=_sqlstr+" and "+_whereCls +")";
				}
				else
				{
					_sqlstr=_sqlstr+")";
				}

				// The security ID parameters were added when the command was created; the title
				// parameter is added here, before execution.
				_cmd.CommandText=_sqlstr;
				if(OpportunityTitle != "")
				{
					_cmd.Parameters.AddWithValue("@OpportunityTitle",OpportunityTitle==null ? "" : OpportunityTitle);
				}
				SqlDataReader _dr=_cmd.ExecuteReader();
				while(_dr.Read())
				{
					Opportunity _Opportunity=GetOpportunityFromDataReader(_dr);
					if(_Opportunity!=null)
					{
						_list.Add(_Opportunity);
					}
				}
				_dr.Close();
				_conn.Close();
				_conn.Dispose();
				return _list;
			}
			catch(Exception Ex)
			{
				if(_conn!=null) _conn.Dispose();
				LogService.Write("ListAllOpportunities()");
				LogService.Write(Ex.Message);
				return null;
			}
		}
		
		public ArrayList ListOpportunitiesByAccount(int AccountID)
		{
			SqlConnection _conn=null;
			try
			{
				// Returns the opportunities of one account, an empty list when it has none, or
				// null on error.
				ArrayList _list=new ArrayList();
				_conn=new SqlConnection(connstr);
				_conn.Open();

				string _sqlstr="SELECT * from Opportunities where AccountID=@AccountID";
				SqlCommand _cmd=new SqlCommand(_sqlstr,_conn);
				_cmd.Parameters.Add("@AccountID",AccountID);
				SqlDataReader _dr=_cmd.ExecuteReader();
				while(_dr.Read())
				{
					Opportunity _Opportunity=GetOpportunityFromDataReader(_dr);
					if(_Opportunity!=null)
					{
						_list.Add(_Opportunity);
					}
				}
				_dr.Close();
				_conn.Close();
				_conn.Dispose();
				return _list;
			}
			catch(Exception Ex)
			{
				if(_conn!=null) _conn.Dispose();
				LogService.Write("ListOpportunitiesByAccount(int AccountID)");
				LogService.Write(Ex.Message);
				return null;
			}
		}

		//Contact
		public ArrayList ListContactByAccount(int AccountID)
		{
			SqlConnection _conn=null;
			try
			{
				// Returns the contacts of one account by its AccountID; the result is empty when
				// no contact refers to it.
				ArrayList _list=new ArrayList();
				_conn=new SqlConnection(connstr);
				_conn.Open();

				string _sqlstr="SELECT * from Contacts where AccountID=@AccountID";
				SqlCommand _cmd=new SqlCommand(_sqlstr,_conn);
				_cmd.Parameters.Add("@AccountID",AccountID);
				SqlDataReader _dr=_cmd.ExecuteReader();
				while(_dr.Read())
				{
					Contact _Contact=GetContactFromDataReader(_dr);
					if(_Contact!=null)
					{
						_list.Add(_Contact);
					}
				}
				_dr.Close();
				_conn.Close();
				_conn.Dispose();
				return _list;
			}
			catch(Exception Ex)
			{
				if(_conn!=null) _conn.Dispose();
				LogService.Write("ListContactByAccount(int AccountID)");
				LogService.Write(Ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Returns every OpportunityState row in the order the server sends them, because the query
		/// has no ORDER BY.
		/// </summary>
		public ArrayList ListAllOpportunityState()
		{
			SqlConnection _conn=null;
			try
			{
				ArrayList _list=new ArrayList();
				_conn=new SqlConnection(connstr);
				_conn.Open();

				string _sqlstr="SELECT * from OpportunityState ";
				SqlCommand _cmd=new SqlCommand(_sqlstr,_conn);
				SqlDataReader _dr=_cmd.ExecuteReader();
				while(_dr.Read())
				{
					OpportunityState _OpportunityState=GetOpportunityStateFromDataReader(_dr);
					if(_OpportunityState!=null)
					{
						_list.Add(_OpportunityState);
					}
				}
				_dr.Close();
				_conn.Close();
				_conn.Dispose();
				return _list;
			}
			catch(Exception Ex)
			{
				if(_conn!=null) _conn.Dispose();
				LogService.Write("ListAllOpportunityState()");
				LogService.Write(Ex.Message);
				return null;
			}
		}
		//ActivityType
		public ArrayList ListAllActivityType()
		{
			SqlConnection _conn=null;
			try
			{
				// Lists every ActivityType row; null is returned only after a logged exception.
				ArrayList _list=new ArrayList();
				_conn=new SqlConnection(connstr);
				_conn.Open();

				string _sqlstr="SELECT * from ActivityType ";
				SqlCommand _cmd=new SqlCommand(_sqlstr,_conn);
				SqlDataReader _dr=_cmd.ExecuteReader();
				while(_dr.Read())
				{
					ActivityType _ActivityType=GetActivityTypeFromDataReader(_dr);
					if(_ActivityType!=null)
					{
						_list.Add(_ActivityType);
					}
				}
				_dr.Close();
				_conn.Close();
				_conn.Dispose();
				return _list;
			}
			catch(Exception Ex)
			{
				if(_conn!=null) _conn.Dispose();
				LogService.Write("ListAllActivityType()");
				LogService.Write(Ex.Message);
				return null;
			}
		}
		//ActivityState
		public ArrayList ListAllActivityState()
		{
			SqlConnection _conn=null;
			try
			{
				// Lists every ActivityState row, leaving out any the mapper turns into null.
				ArrayList _list=new ArrayList();
				_conn=new SqlConnection(connstr);
				_conn.Open();

				string _sqlstr="SELECT * from ActivityState ";
				SqlCommand _cmd=new SqlCommand(_sqlstr,_conn);
				SqlDataReader _dr=_cmd.ExecuteReader();
				while(_dr.Read())
				{
					ActivityState _ActivityState=GetActivityStateFromDataReader(_dr);
					if(_ActivityState!=null)
					{
						_list.Add(_ActivityState);
					}
				}
				_dr.Close();
				_conn.Close();
				_conn.Dispose();
				return _list;
			}
			catch(Exception Ex)
			{
				if(_conn!=null) _conn.Dispose();
				LogService.Write("ListAllActivityState()");
				LogService.Write(Ex.Message);
				return null;
			}
		}
		//OpportunityType
		public ArrayList ListAllOpportunityType()
		{
			SqlConnection _conn=null;
			try
			{
				// Lists every OpportunityType row in server order.
				ArrayList _list=new ArrayList();
				_conn=new SqlConnection(connstr);
				_conn.Open();

				string _sqlstr="SELECT * from OpportunityType ";
				SqlCommand _cmd=new SqlCommand(_sqlstr,_conn);
				SqlDataReader _dr=_cmd.ExecuteReader();
				while(_dr.Read())
				{
					OpportunityType _OpportunityType=GetOpportunityTypeFromDataReader(_dr);
					if(_OpportunityType!=null)
					{
						_list.Add(_OpportunityType);
					}
				}
				_dr.Close();
				_conn.Close();
				_conn.Dispose();
				return _list;
			}
			catch(Exception Ex)
			{
				if(_conn!=null) _conn.Dispose();
				LogService.Write("ListAllOpportunityType()");
				LogService.Write(Ex.Message);
				return null;
			}
		}
		//OpportunityRate
		public ArrayList ListAllOpportunityRate()
		{
			SqlConnection _conn=null;
			try
			{
				// Lists every OpportunityRate row; the result is empty rather than null for an
				// empty table.
				ArrayList _list=new ArrayList();
				_conn=new SqlConnection(connstr);
				_conn.Open();

				string _sqlstr="SELECT * from OpportunityRate ";
				SqlCommand _cmd=new SqlCommand(_sqlstr,_conn);
				SqlDataReader _dr=_cmd.ExecuteReader();
				while(_dr.Read())
				{
					OpportunityRate _OpportunityRate=GetOpportunityRateFromDataReader(_dr);
					if(_OpportunityRate!=null)
					{
						_list.Add(_OpportunityRate);
					}
				}
				_dr.Close();
				_conn.Close();
				_conn.Dispose();
				return _list;
			}
			catch(Exception Ex)
			{
				if(_conn!=null) _conn.Dispose();
				LogService.Write("ListAllOpportunityRate()");
				LogService.Write(Ex.Message);
				return null;
			}
		}
		//OrderStatus
		public ArrayList ListAllOrderStatus()
		{
			SqlConnection _conn=null;
			try
			{
				// Lists every OrderStatus row, leaving out rows the mapper cannot convert.
				ArrayList _list=new ArrayList();
				_conn=new SqlConnection(connstr);
				_conn.Open();

				string _sqlstr="SELECT * from OrderStatus ";
				SqlCommand _cmd=new SqlCommand(_sqlstr,_conn);
				SqlDataReader _dr=_cmd.ExecuteReader();
				while(_dr.Read())
				{
					OrderStatus _OrderStatus=GetOrderStatusFromDataReader(_dr);
					if(_OrderStatus!=null)
					{
						_list.Add(_OrderStatus);
					}
				}
				_dr.Close();
				_conn.Close();
				_conn.Dispose();
				return _list;
			}
			catch(Exception Ex)
			{
				if(_conn!=null) _conn.Dispose();
				LogService.Write("ListAllOrderStatus()");
				LogService.Write(Ex.Message);
				return null;
			}
		}
		//ProductType
		public ArrayList ListAllProductType()
		{
			SqlConnection _conn=null;
			try
			{
				// Lists every ProductType row in server order.
				ArrayList _list=new ArrayList();
				_conn=new SqlConnection(connstr);
				_conn.Open();

				string _sqlstr="SELECT * from ProductType ";
				SqlCommand _cmd=new SqlCommand(_sqlstr,_conn);
				SqlDataReader _dr=_cmd.ExecuteReader();
				while(_dr.Read())
				{
					ProductType _ProductType=GetProductTypeFromDataReader(_dr);
					if(_ProductType!=null)
					{
						_list.Add(_ProductType);
					}
				}
				_dr.Close();
				_conn.Close();
				_conn.Dispose();
				return _list;
			}
			catch(Exception Ex)
			{
				if(_conn!=null) _conn.Dispose();
				LogService.Write("ListAllProductType()");
				LogService.Write(Ex.Message);
				return null;
			}
		}
		//Product
		public ArrayList ListAllProducts()
		{
			SqlConnection _conn=null;
			try
			{
				// Lists every Products row with no filter.
				ArrayList _list=new ArrayList();
				_conn=new SqlConnection(connstr);
				_conn.Open();

				string _sqlstr="SELECT * from Products ";
				SqlCommand _cmd=new SqlCommand(_sqlstr,_conn);
				SqlDataReader _dr=_cmd.ExecuteReader();
				while(_dr.Read())
				{
					Product _Product=GetProductFromDataReader(_dr);
					if(_Product!=null)
					{
						_list.Add(_Product);
					}
				}
				_dr.Close();
				_conn.Close();
				_conn.Dispose();
				return _list;
			}
			catch(Exception Ex)
			{
				if(_conn!=null) _conn.Dispose();
				LogService.Write("ListAllProducts()");
				LogService.Write(Ex.Message);
				return null;
			}
		}
		//Activity
		public Activity GetActivityFromDataReader(BEDataReader dr)
		{
			// Builds an Activity from dr.Get lookups by column name. Each of the fourteen columns
			// is copied only when it is neither null nor DBNull, and each value is fetched twice:
			// once for the check and once for the cast. Any failed cast or lookup is logged and
			// makes the whole row map to null.
			try
			{
				Activity _Activity=new Activity();
				if(dr.Get("ActivityID")!=null && !object.Equals(dr.Get("ActivityID"),DBNull.Value))
				{
					_Activity.ActivityID=(int)dr.Get("ActivityID");
				}
				if(dr.Get("ActivityTitle")!=null && !object.Equals(dr.Get("ActivityTitle"),DBNull.Value))
				{
					_Activity.ActivityTitle=(string)dr.Get("ActivityTitle");
				}
				if(dr.Get("OpportunityID")!=null && !object.Equals(dr.Get("OpportunityID"),DBNull.Value))
				{
					_Activity.OpportunityID=(int)dr.Get("OpportunityID");
				}
				if(dr.Get("ActivityStateID")!=null && !object.Equals(dr.Get("ActivityStateID"),DBNull.Value))
				{
					_Activity.ActivityStateID=(int)dr.Get("ActivityStateID");
				}
				if(dr.Get("ActivityDeadline")!=null && !object.Equals(dr.Get("ActivityDeadline"),DBNull.Value))
				{
					// The three time columns are unboxed as DateTime, so those columns must hold
					// date or time values.
					_Activity.ActivityDeadline=(DateTime)dr.Get("ActivityDeadline");
				}
				if(dr.Get("ActivityTimeBegin")!=null && !object.Equals(dr.Get("ActivityTimeBegin"),DBNull.Value))
				{
					_Activity.ActivityTimeBegin=(DateTime)dr.Get("ActivityTimeBegin");
				}
				if(dr.Get("ActivityTimeEnd")!=null && !object.Equals(dr.Get("ActivityTimeEnd"),DBNull.Value))
				{
					_Activity.ActivityTimeEnd=(DateTime)dr.Get("ActivityTimeEnd");
				}
				if(dr.Get("ActivityTypeID")!=null && !object.Equals(dr.Get("ActivityTypeID"),DBNull.Value))
				{
					_Activity.ActivityTypeID=(int)dr.Get("ActivityTypeID");
				}
				if(dr.Get("ActivityEmployeeID")!=null && !object.Equals(dr.Get("ActivityEmployeeID"),DBNull.Value))
				{
					_Activity.ActivityEmployeeID=(int)dr.Get("ActivityEmployeeID");
				}
				if(dr.Get("ActivityLocation")!=null && !object.Equals(dr.Get("ActivityLocation"),DBNull.Value))
				{
					_Activity.ActivityLocation=(string)dr.Get("ActivityLocation");
				}
				if(dr.Get("ActivityBudget")!=null && !object.Equals(dr.Get("ActivityBudget"),DBNull.Value))
				{
					// The budget is unboxed as double, so the column must come back as a double;
					// any other numeric type throws and the row maps to null.
					_Activity.ActivityBudget=(double)dr.Get("ActivityBudget");
				}
				if(dr.Get("ActivityMemo")!=null && !object.Equals(dr.Get("ActivityMemo"),DBNull.Value))
				{
					_Activity.ActivityMemo=(string)dr.Get("ActivityMemo");
				}
				if(dr.Get("CreateTime")!=null && !object.Equals(dr.Get("CreateTime"),DBNull.Value))
				{
					_Activity.CreateTime=(DateTime)dr.Get("CreateTime");
				}
				if(dr.Get("ObjectID")!=null && !object.Equals(dr.Get("ObjectID"),DBNull.Value))
				{
					// ObjectID is unboxed as a string, so this column must come back as a
					// character type rather than a number or GUID.
					_Activity.ObjectID=(string)dr.Get("ObjectID");
				}
				return _Activity;
			}
			catch(Exception Ex)
			{
				LogService.Write("GetActivityFromDataReader for Activities");
				LogService.Write(Ex.Message);
				return null;
			}
		}
		public ArrayList ListAllActivities()
		{
			SqlConnection _conn=null;
			try
			{
				// Lists every Activities row; rows the mapper cannot convert are left out.
				ArrayList _list=new ArrayList();
				_conn=new SqlConnection(connstr);
				_conn.Open();

				string _sqlstr="SELECT * from Activities ";
				SqlCommand _cmd=new SqlCommand(_sqlstr,_conn);
				SqlDataReader _dr=_cmd.ExecuteReader();
				while(_dr.Read())
				{
					Activity _Activity=GetActivityFromDataReader(_dr);
					if(_Activity!=null)
					{
						_list.Add(_Activity);
					}
				}
				_dr.Close();
				_conn.Close();
				_conn.Dispose();
				return _list;
			}
			catch(Exception Ex)
			{
				if(_conn!=null) _conn.Dispose();
				LogService.Write("ListAllActivities()");
				LogService.Write(Ex.Message);
				return null;
			}
		}
		//CostType
		public ArrayList ListAllCostType()
		{
			SqlConnection _conn=null;
			try
			{
				// Lists every CostType row in server order.
				ArrayList _list=new ArrayList();
				_conn=new SqlConnection(connstr);
				_conn.Open();

				string _sqlstr="SELECT * from CostType ";
				SqlCommand _cmd=new SqlCommand(_sqlstr,_conn);
				SqlDataReader _dr=_cmd.ExecuteReader();
				while(_dr.Read())
				{
					CostType _CostType=GetCostTypeFromDataReader(_dr);
					if(_CostType!=null)
					{
						_list.Add(_CostType);
					}
				}
				_dr.Close();
				_conn.Close();
				_conn.Dispose();
				return _list;
			}
			catch(Exception Ex)
			{
				if(_conn!=null) _conn.Dispose();
				LogService.Write("ListAllCostType()");
				LogService.Write(Ex.Message);
				return null;
			}
		}
		//Industry
		public ArrayList ListAllIndustry()
		{
			SqlConnection _conn=null;
			try
			{
				// Lists every Industry row; the result is empty when the table is empty.
				ArrayList _list=new ArrayList();
				_conn=new SqlConnection(connstr);
				_conn.Open();

				string _sqlstr="SELECT * from Industry ";
				SqlCommand _cmd=new SqlCommand(_sqlstr,_conn);
				SqlDataReader _dr=_cmd.ExecuteReader();
				while(_dr.Read())
				{
					Industry _Industry=GetIndustryFromDataReader(_dr);
					if(_Industry!=null)
					{
						_list.Add(_Industry);
					}
				}
				_dr.Close();
				_conn.Close();
				_conn.Dispose();
				return _list;
			}
			catch(Exception Ex)
			{
				if(_conn!=null) _conn.Dispose();
				LogService.Write("ListAllIndustry()");
				LogService.Write(Ex.Message);
				return null;
			}
		}
		//account和contact是否有子记录
		public bool HaveChildAccount(int AccountID)
		{
			SqlConnection _conn=null;
			try
			{
				// Reports whether any Contacts, Opportunities or Orders row refers to the account,
				// running one COUNT(*) query per table on the same connection. Each reader is
				// closed before the next command runs, because a connection allows only one open
				// reader unless multiple active result sets are enabled. For example, counts of 0,
				// 2 and 0 give true.
				bool _flag=false;
				
				_conn=new SqlConnection(connstr);
				_conn.Open();

				//test contact
				string _sqlstr="SELECT Count(*) from Contacts where AccountID=" + AccountID;
				SqlCommand _cmd=new SqlCommand(_sqlstr,_conn);
				SqlDataReader _dr=_cmd.ExecuteReader();
				while(_dr.Read())
				{
					// Count(*) without GROUP BY returns one int row, which GetInt32 reads, so this
					// loop runs once.
					if(_dr.GetInt32(0)!=0)
					{
						_flag=true;
					}
				}
				_dr.Close();
				//test opportunity
				_sqlstr="SELECT Count(*) from Opportunities where AccountID=" + AccountID;
				SqlCommand _cmd1=new SqlCommand(_sqlstr,_conn);
				SqlDataReader _dr1=_cmd1.ExecuteReader();
				while(_dr1.Read())
				{
					if(_dr1.GetInt32(0)!=0)
					{
						_flag=true;
					}
				}
				_dr1.Close();
				//test orders
				_sqlstr="SELECT Count(*) from Orders where AccountID=" + AccountID;
				SqlCommand _cmd2=new SqlCommand(_sqlstr,_conn);
				SqlDataReader _dr2=_cmd2.ExecuteReader();
				while(_dr2.Read())
				{
					if(_dr2.GetInt32(0)!=0)
					{
						_flag=true;
					}
				}
				_dr2.Close();
				_conn.Close();
				_conn.Dispose();
				return _flag;
			}
			catch(Exception Ex)
			{
				if(_conn!=null) _conn.Dispose();
				LogService.Write("HaveChildAccount(int AccountID)");
				LogService.Write(Ex.Message);
				// On error the method returns true, so a failed check reports the account as
				// having child records.
				return true;
			}
		}

		/// <summary>
		/// Reports whether any Orders row refers to the contact. Like HaveChildAccount, it returns
		/// true on error, the same result as finding an order.
		/// </summary>
		public bool HaveChildContact(int ContactID)
		{
			SqlConnection _conn=null;
			try
			{
				bool _flag=false;
				_conn=new SqlConnection(connstr);
				_conn.Open();

				string _sqlstr="SELECT Count(*) from Orders where ContactID=" + ContactID;
				SqlCommand _cmd=new SqlCommand(_sqlstr,_conn);
				SqlDataReader _dr=_cmd.ExecuteReader();
				while(_dr.Read())
				{
					if(_dr.GetInt32(0)!=0)
					{
						_flag=true;
					}
				}
				_dr.Close();
				_conn.Close();
				_conn.Dispose();
				return _flag;
			}
			catch(Exception Ex)
			{
				if(_conn!=null) _conn.Dispose();
				LogService.Write("HaveChildContact(int ContactID)");
				LogService.Write(Ex.Message);
				return true;
			}
		}
	}
}
