/*
 * Holds the SQL Server data access for activities, activity-contact links, activity states,
 * activity types and contacts. Most methods open their own SqlConnection from connstr, run one
 * statement and close it again. Searches build SELECT text and pass each row through the matching
 * Get...FromDataReader helper into an ArrayList. The overloads that take EmplID first narrow the
 * ActivityIDs to those whose objectid has a Permissions row with UserRight above zero for the
 * employee's security IDs. On any exception, reads return null and writes return false after
 * logging through LogService, while DelContact runs its four deletes inside one BECommand
 * transaction.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using RaldeFen.Common;

namespace RaldeFen.CRM
{
	public partial class CRMMgr        
	{
		//Activity	
		public ArrayList FindActivities(string AccountName ,string OpportunityTitle ,int ActivityStateID,int ActivityTypeID,string ActivityTitle,string EmplID)
		{
			SqlConnection con = null;
			try
			{
				// The list starts empty, so an empty ArrayList means the query ran and matched
				// nothing, while null (from the catch) means it failed.
				ArrayList theActivities = new ArrayList();
				string strSecurityIDs="";
				// The returned string is placed verbatim between the single quotes of the IN
				// clause below, so its format alone decides which Permissions.securityid values
				// match.
				strSecurityIDs=GetSecurityIDByEmplID(EmplID);
				con = new SqlConnection(connstr);
				con.Open();
				
				// The outer select reloads full Activities rows for the distinct IDs found by the
				// inner subquery, so an activity matched through several Permissions rows comes
				// back once.
				string sql="select * from Activities where ActivityID in (";
				//get activity ids at first
				sql=sql+" select distinct a.ActivityID from ";
				// Because the WHERE clause then filters on b.securityid, activities with no
				// Permissions row are dropped even though the join is a left join.
				sql=sql+" Activities a left join [Permissions] b on a.objectid=b.objectid " ;
				sql=sql+" where b.securityid in ('" + strSecurityIDs + "')";
				sql=sql+" and b.UserRight>0 ";

				string condition="";
				// The lookup runs even when AccountName is empty; an empty result becomes the SQL
				// literal null, so "a.AccountID in (null)" matches no rows instead of producing
				// the invalid text "in ()".
				string strAccountID=GetAccountIDStr(AccountName);
				if (strAccountID=="") strAccountID="null";
				// The account filter is added only when a name was given, so an empty AccountName
				// means any account.
				if (AccountName!="")
				{
					condition=condition + " a.AccountID in (" + strAccountID +") ";
				}
				
				// The opportunity lookup follows the account one: an empty result becomes null, so
				// a title that resolves to no opportunity makes the search return nothing.
				string strOppID=GetOppID(OpportunityTitle);
				if (strOppID=="") strOppID="null";
				if (OpportunityTitle!="")
				{
					// Each optional filter adds " and " only when condition already holds text, so
					// any subset of filters joins into valid SQL.
					if (condition!="")
						
						condition=condition+" and a.OpportunityID in (" + strOppID + ")";
					else
						condition=condition+" a.OpportunityID in (" + strOppID + ")";
				}
				
				// A zero ActivityStateID means any state; ActivityTypeID below follows the same
				// rule.
				if (ActivityStateID!=0)
				{
					if(condition!="")
						condition=condition+" and a.ActivityStateID="+ActivityStateID;
					else
						condition=condition+" a.ActivityStateID="+ActivityStateID;
				}
				if (ActivityTypeID!=0)
				{
					if(condition!="")
						condition=condition+" and a.ActivityTypeID="+ActivityTypeID;
					else
						condition=condition+" a.ActivityTypeID="+ActivityTypeID;
				}
				// The title is matched through the @ActivityTitle parameter, which is bound below
				// only under the same non-empty test, so the clause and the parameter always
				// appear together.
				if (ActivityTitle!="")
				{
					if(condition!="")
						condition=condition+" and a.ActivityTitle like @ActivityTitle ";
					else
						condition=condition+" a.ActivityTitle like @ActivityTitle ";
				}
				// The subquery's closing parenthesis is added in both branches; with state 2 and
				// type 3 the tail reads "b.UserRight>0  and  a.ActivityStateID=2 and
				// a.ActivityTypeID=3)".
				if (condition!="")
					sql=sql+" and "+condition+")";
				else
					sql=sql+")";
				SqlCommand command = new SqlCommand(sql, con);
				if (ActivityTitle!="")
					command.Parameters.Add("@ActivityTitle", "%"+ActivityTitle+"%");
				SqlDataReader r = command.ExecuteReader();

				while (r.Read()) 
				{
					// Rows the mapper fails on come back as null and are skipped, so one bad row
					// shortens the list rather than failing the search.
					Activity theActivity = GetActivityFromDataReader(r);
					if (theActivity!=null)
					{
						theActivities.Add(theActivity);
					}
				}
				// The reader is closed before the connection, which is closed and disposed before
				// returning; the catch path disposes only the connection.
				r.Close();
				con.Close();
				con.Dispose();
				return theActivities;
			}
			catch(Exception e)
			{
				// Failure returns null rather than an empty list, so callers must test for null
				// before iterating.
				if (con!=null) con.Dispose();
				LogService.Write( "FindActivities(int AccountID,int OpportunityID,int ActivityStateID,int ActivityTypeID,string ActivityTitle)" ); 
				LogService.Write( e.Message );
				return null;
			}
		}
		/// <summary>
		/// Lists every activity of one account with no permission check, sorted by OrderBy when it
		/// is accepted, otherwise by ActivityTitle.
		/// </summary>
		public ArrayList FindActivitiesByAccount( string OrderBy, int OrderDesc,int AccountID)
		{
			SqlConnection con = null;
			try
			{
				ArrayList theActivities = new ArrayList();
				con = new SqlConnection(connstr);
				con.Open();

				// OrderBy is appended to the SQL as raw text; when IsSafeOrderBy rejects it, it is
				// cleared and the ActivityTitle default is used.
				if (!IsSafeOrderBy(OrderBy)) OrderBy="";
				string sql;			
				if (OrderBy=="") 
					sql="select * from Activities "
						+ " where AccountID="
						+AccountID
						+" order by ActivityTitle";
				else
					sql="select * from Activities "
						+ " where AccountID="
						+AccountID
						+" order by "+ OrderBy;
				// desc applies to whichever column was chosen, so OrderBy "" with OrderDesc 1
				// gives "order by ActivityTitle desc"; any value of 0 or below keeps ascending
				// order.
				if(OrderDesc>0) sql=sql+" desc";
				
				SqlCommand command = new SqlCommand(sql, con);
				SqlDataReader r = command.ExecuteReader();

				while (r.Read()) 
				{
					Activity theActivity = GetActivityFromDataReader(r);
					if (theActivity!=null)
					{
						theActivities.Add(theActivity);
					}
				}
				r.Close();
				con.Close();
				con.Dispose();
				return theActivities;
			}
			catch(Exception e)
			{
				if (con!=null) con.Dispose();
				LogService.Write( "FindActivities()" ); 
				LogService.Write( e.Message );
				return null;
			}
		}
		/// <summary>
		/// Same result as the overload above, but limited to activities the employee's security IDs
		/// grant a positive UserRight on.
		/// </summary>
		public ArrayList FindActivitiesByAccount( string OrderBy, int OrderDesc,int AccountID,string EmplID)
		{
			SqlConnection con = null;
			try
			{
				ArrayList theActivities = new ArrayList();
				string strSecurityIDs="";
				strSecurityIDs=GetSecurityIDByEmplID(EmplID);
				con = new SqlConnection(connstr);
				con.Open();

				// The AccountID test sits inside the subquery and its closing parenthesis ends it,
				// so the ORDER BY added next applies to the outer select of full rows.
				string sql="select * from Activities where ActivityID in (";
				//get activity ids at first
				sql=sql+" select distinct a.ActivityID from "
					+ " Activities a left join [Permissions] b on a.objectid=b.objectid " 
					+ " where b.securityid in ('" + strSecurityIDs + "')"
					+ " and b.UserRight>0 and a.AccountID="+AccountID + " )";		

				// Only the outer query is sorted; the subquery is used just for membership through
				// IN.
				if (!IsSafeOrderBy(OrderBy)) OrderBy="";
				if (OrderBy=="")
					sql=sql+" order by ActivityTitle";
				else
					sql=sql+" order by "+ OrderBy;
				if(OrderDesc>0) sql=sql+" desc";
				
				SqlCommand command = new SqlCommand(sql, con);
				SqlDataReader r = command.ExecuteReader();

				while (r.Read()) 
				{
					Activity theActivity = GetActivityFromDataReader(r);
					if (theActivity!=null)
					{
						theActivities.Add(theActivity);
					}
				}
				r.Close();
				con.Close();
				con.Dispose();
				return theActivities;
			}
			catch(Exception e)
			{
				if (con!=null) con.Dispose();
				LogService.Write( "FindActivities()" ); 
				LogService.Write( e.Message );
				return null;
			}
		}
		/// <summary>
		/// Lists every activity of one opportunity with no permission check, using the same OrderBy
		/// fallback and desc rule as FindActivitiesByAccount.
		/// </summary>
		public ArrayList FindActivitiesByOpp( string OrderBy, int OrderDesc,int OpportunityID)
		{
			SqlConnection con = null;
			try
			{
				ArrayList theActivities = new ArrayList();
				con = new SqlConnection(connstr);
				con.Open();

				// When the column name is rejected, sorting falls back to ActivityTitle.
				if (!IsSafeOrderBy(OrderBy)) OrderBy="";
				string sql;			
				if (OrderBy=="") 
					sql="select * from Activities "
						+ " where OpportunityID="
						+OpportunityID
						+" order by ActivityTitle";
				else
					sql="select * from Activities "
						+ " where OpportunityID="
						+OpportunityID
						+" order by "+ OrderBy;
				if(OrderDesc>0) sql=sql+" desc";
				
				SqlCommand command = new SqlCommand(sql, con);
				SqlDataReader r = command.ExecuteReader();

				while (r.Read()) 
				{
					Activity theActivity = GetActivityFromDataReader(r);
					if (theActivity!=null)
					{
						theActivities.Add(theActivity);
					}
				}
				r.Close();
				con.Close();
				con.Dispose();
				return theActivities;
			}
			catch(Exception e)
			{
				if (con!=null) con.Dispose();
				LogService.Write( "FindActivities()" ); 
				LogService.Write( e.Message );
				return null;
			}
		}
		/// <summary>
		/// Permission-filtered form of FindActivitiesByOpp; the security ID list is built from
		/// EmplID exactly as in FindActivities.
		/// </summary>
		public ArrayList FindActivitiesByOpp( string OrderBy, int OrderDesc,int OpportunityID,string EmplID)
		{
			SqlConnection con = null;
			try
			{
				ArrayList theActivities = new ArrayList();
				string strSecurityIDs="";
				strSecurityIDs=GetSecurityIDByEmplID(EmplID);
				con = new SqlConnection(connstr);
				con.Open();

				string sql="select * from Activities where ActivityID in (";
				//get activity ids at first
				sql=sql+" select distinct a.ActivityID from "
					+ " Activities a left join [Permissions] b on a.objectid=b.objectid " 
					+ " where b.securityid in ('" + strSecurityIDs + "')"
					+ " and b.UserRight>0 ";

				if (!IsSafeOrderBy(OrderBy)) OrderBy="";
				// Here the opportunity test and the subquery's closing parenthesis are added
				// inside each ORDER BY branch, so both branches must keep the ")" before "order
				// by".
				if (OrderBy=="") 
					sql=sql
						+ " and a.OpportunityID="
						+OpportunityID
						+") order by ActivityTitle";
				else
					sql=sql
						+ " and a.OpportunityID="
						+OpportunityID
						+") order by "+ OrderBy;
				if(OrderDesc>0) sql=sql+" desc";
				
				SqlCommand command = new SqlCommand(sql, con);
				SqlDataReader r = command.ExecuteReader();

				while (r.Read()) 
				{
					Activity theActivity = GetActivityFromDataReader(r);
					if (theActivity!=null)
					{
						theActivities.Add(theActivity);
					}
				}
				r.Close();
				con.Close();
				con.Dispose();
				return theActivities;
			}
			catch(Exception e)
			{
				if (con!=null) con.Dispose();
				LogService.Write( "FindActivities()" ); 
				LogService.Write( e.Message );
				return null;
			}
		}
		/// <summary>
		/// Inserts one activity-to-contact link row from the two IDs on the object.
		/// </summary>
		public bool AddActivityContact(ActivityContact theActivityContact)
		{
			SqlConnection con = null;
			try
			{
				con = new SqlConnection(connstr);
				con.Open();

				string sql = "insert into ActivityContact (ActivityID, ContactID) values (@ActivityID, @ContactID)";
				SqlCommand command = new SqlCommand(sql, con);
				command.Parameters.Add("@ActivityID", theActivityContact.ActivityID);
				command.Parameters.Add("@ContactID", theActivityContact.ContactID);

				// The affected-row count is not checked, so true means only that no exception was
				// thrown.
				command.ExecuteNonQuery();

				con.Close();
				con.Dispose();
				return true;
			}
			catch(Exception e)
			{
				if (con!=null) con.Dispose();
				LogService.Write( "AddActivityContact(ActivityContact theActivityContact)" ); 
				LogService.Write( e.Message );
				return false;
			}
		}
		public bool UpdateActivityContact(ActivityContact theActivityContact)
		{
			SqlConnection con = null;
			try
			{
				con = new SqlConnection(connstr);
				con.Open();

				// The pair is both the match key and the assigned values.
				string sql = "update ActivityContact set ActivityID=@ActivityID, ContactID=@ContactID where ActivityID=@ActivityID and ContactID=@ContactID";
				SqlCommand command = new SqlCommand(sql, con);
				command.Parameters.Add("@ActivityID", theActivityContact.ActivityID);
				command.Parameters.Add("@ContactID", theActivityContact.ContactID);

				command.ExecuteNonQuery();

				con.Close();
				con.Dispose();
				return true;
			}
			catch(Exception e)
			{
				if (con!=null) con.Dispose();
				LogService.Write( "UpdateActivityContact(ActivityContact theActivityContact)" ); 
				LogService.Write( e.Message );
				return false;
			}
		}
		/// <summary>
		/// Removes the link for the given pair; returns true even when no row matched, because
		/// ExecuteNonQuery's count is ignored.
		/// </summary>
		public bool DelActivityContact(int ActivityID, int ContactID)
		{
			SqlConnection con = null;
			try
			{
				con = new SqlConnection(connstr);
				con.Open();

				string sql = "delete from ActivityContact where ActivityID=@ActivityID and ContactID=@ContactID";
				SqlCommand command = new SqlCommand(sql, con);
				command.Parameters.Add("@ActivityID", ActivityID);
				command.Parameters.Add("@ContactID", ContactID);

				command.ExecuteNonQuery();

				con.Close();
				con.Dispose();
				return true;
			}
			catch(Exception e)
			{
				if (con!=null) con.Dispose();
				LogService.Write( "DelActivityContact(int ActivityID, int ContactID)" ); 
				LogService.Write( e.Message );
				return false;
			}
		}
		/// <summary>
		/// Each column is copied only when it is present and not DBNull, so a null column leaves
		/// that property as the new object holds it; a missing column or a non-int value throws,
		/// and the catch returns null, which the list builders skip.
		/// </summary>
		public ActivityContact GetActivityContactFromDataReader(System.Data.SqlClient.SqlDataReader dr)
		{
			try
			{
				ActivityContact theActivityContact=new ActivityContact();
				
				if ( (dr["ActivityID"]!=null) && (!object.Equals(dr["ActivityID"],System.DBNull.Value)) )
				{
					theActivityContact.ActivityID = (int)dr["ActivityID"];
				}
				
				if ( (dr["ContactID"]!=null) && (!object.Equals(dr["ContactID"],System.DBNull.Value)) )
				{
					theActivityContact.ContactID = (int)dr["ContactID"];
				}
				
				
				return theActivityContact;
			}
			catch(Exception e)
			{
				LogService.Write( "GetActivityContactFromDataReader for ActivityContact" ); 
				LogService.Write( e.Message );
				return null;
			}
		}
		/// <summary>
		/// Returns null both when no link row exists for the pair and when the query fails, so
		/// callers cannot tell the two apart.
		/// </summary>
		public ActivityContact GetActivityContact(int ActivityID, int ContactID)
		{
			SqlConnection con = null;
			try
			{
				ActivityContact theActivityContact=null;
				con = new SqlConnection(connstr);
				con.Open();
				
				string sql = "select * from ActivityContact where ActivityID=@ActivityID and ContactID=@ContactID";
				SqlCommand command = new SqlCommand(sql, con);
				command.Parameters.Add("@ActivityID", ActivityID);
				command.Parameters.Add("@ContactID", ContactID);
				SqlDataReader r = command.ExecuteReader();

				// Only the first row is read; any further rows for the same pair are ignored.
				if (r.Read()) 
				{
					theActivityContact = GetActivityContactFromDataReader(r);
				}
				r.Close();
				con.Close();
				con.Dispose();
				return theActivityContact;
			}
			catch(Exception e)
			{
				if (con!=null) con.Dispose();
				LogService.Write( "GetActivityContact(int ActivityID, int ContactID)" ); 
				LogService.Write( e.Message );
				return null;
			}
		}
		/// <summary>
		/// Reads the whole ActivityContact table with no filter or ordering.
		/// </summary>
		public ArrayList FindActivityContact()
		{
			SqlConnection con = null;
			try
			{
				ArrayList theActivityContacts = new ArrayList();
				con = new SqlConnection(connstr);
				con.Open();
				
				string sql="select * from ActivityContact";
				SqlCommand command = new SqlCommand(sql, con);
				SqlDataReader r = command.ExecuteReader();

				while (r.Read()) 
				{
					ActivityContact theActivityContact = GetActivityContactFromDataReader(r);
					if (theActivityContact!=null)
					{
						theActivityContacts.Add(theActivityContact);
					}
				}
				r.Close();
				con.Close();
				con.Dispose();
				return theActivityContacts;
			}
			catch(Exception e)
			{
				if (con!=null) con.Dispose();
				LogService.Write( "FindActivityContact()" ); 
				LogService.Write( e.Message );
				return null;
			}
		}
		/// <summary>
		/// Only the name is inserted; ActivityStateID on the object is not sent with the insert.
		/// </summary>
		public bool AddActivityState(ActivityState theActivityState)
		{
			SqlConnection con = null;
			try
			{
				con = new SqlConnection(connstr);
				con.Open();

				string sql = "insert into ActivityState (ActivityStateName) values (@ActivityStateName)";
				SqlCommand command = new SqlCommand(sql, con);
				command.Parameters.Add("@ActivityStateName", theActivityState.ActivityStateName);

				command.ExecuteNonQuery();

				con.Close();
				con.Dispose();
				return true;
			}
			catch(Exception e)
			{
				if (con!=null) con.Dispose();
				LogService.Write( "AddActivityState(ActivityState theActivityState)" ); 
				LogService.Write( e.Message );
				return false;
			}
		}
		public bool UpdateActivityState(ActivityState theActivityState)
		{
			SqlConnection con = null;
			try
			{
				con = new SqlConnection(connstr);
				con.Open();

				// Parameters are bound by name, so the order in which they are added does not have
				// to follow the SQL text.
				string sql = "update ActivityState set ActivityStateName=@ActivityStateName where ActivityStateID=@ActivityStateID";
				SqlCommand command = new SqlCommand(sql, con);
				command.Parameters.Add("@ActivityStateID", theActivityState.ActivityStateID);
				command.Parameters.Add("@ActivityStateName", theActivityState.ActivityStateName);

				command.ExecuteNonQuery();

				con.Close();
				con.Dispose();
				return true;
			}
			catch(Exception e)
			{
				if (con!=null) con.Dispose();
				LogService.Write( "UpdateActivityState(ActivityState theActivityState)" ); 
				LogService.Write( e.Message );
				return false;
			}
		}
		/// <summary>
		/// Deletes only the ActivityState row; Activities rows that carry this ActivityStateID are
		/// not touched here.
		/// </summary>
		public bool DelActivityState(int ActivityStateID)
		{
			SqlConnection con = null;
			try
			{
				con = new SqlConnection(connstr);
				con.Open();

				string sql = "delete from ActivityState where ActivityStateID=@ActivityStateID";
				SqlCommand command = new SqlCommand(sql, con);
				command.Parameters.Add("@ActivityStateID", ActivityStateID);

				command.ExecuteNonQuery();

				con.Close();
				con.Dispose();
				return true;
			}
			catch(Exception e)
			{
				if (con!=null) con.Dispose();
				LogService.Write( "DelActivityState(int ActivityStateID)" ); 
				LogService.Write( e.Message );
				return false;
			}
		}
		/// <summary>
		/// ActivityStateID is cast to int and ActivityStateName to string; either cast failing
		/// makes the method log and return null.
		/// </summary>
		public ActivityState GetActivityStateFromDataReader(System.Data.SqlClient.SqlDataReader dr)
		{
			try
			{
				ActivityState theActivityState=new ActivityState();
				
				if ( (dr["ActivityStateID"]!=null) && (!object.Equals(dr["ActivityStateID"],System.DBNull.Value)) )
				{
					theActivityState.ActivityStateID = (int)dr["ActivityStateID"];
				}
				
				if ( (dr["ActivityStateName"]!=null) && (!object.Equals(dr["ActivityStateName"],System.DBNull.Value)) )
				{
					theActivityState.ActivityStateName = (string)dr["ActivityStateName"];
				}
				
				
				return theActivityState;
			}
			catch(Exception e)
			{
				LogService.Write( "GetActivityStateFromDataReader for ActivityState" ); 
				LogService.Write( e.Message );
				return null;
			}
		}
		/// <summary>
		/// Returns the state with this ID, or null when none matches or the query fails.
		/// </summary>
		public ActivityState GetActivityState(int ActivityStateID)
		{
			SqlConnection con = null;
			try
			{
				ActivityState theActivityState=null;
				con = new SqlConnection(connstr);
				con.Open();
				
				string sql = "select * from ActivityState where ActivityStateID=@ActivityStateID";
				SqlCommand command = new SqlCommand(sql, con);
				command.Parameters.Add("@ActivityStateID", ActivityStateID);
				SqlDataReader r = command.ExecuteReader();

				if (r.Read()) 
				{
					theActivityState = GetActivityStateFromDataReader(r);
				}
				r.Close();
				con.Close();
				con.Dispose();
				return theActivityState;
			}
			catch(Exception e)
			{
				if (con!=null) con.Dispose();
				LogService.Write( "GetActivityState(int ActivityStateID)" ); 
				LogService.Write( e.Message );
				return null;
			}
		}
		/// <summary>
		/// Returns every ActivityState row in the order SQL Server returns them, since no ORDER BY
		/// is given.
		/// </summary>
		public ArrayList FindActivityState()
		{
			SqlConnection con = null;
			try
			{
				ArrayList theActivityStates = new ArrayList();
				con = new SqlConnection(connstr);
				con.Open();
				
				string sql="select * from ActivityState";
				SqlCommand command = new SqlCommand(sql, con);
				SqlDataReader r = command.ExecuteReader();

				while (r.Read()) 
				{
					ActivityState theActivityState = GetActivityStateFromDataReader(r);
					if (theActivityState!=null)
					{
						theActivityStates.Add(theActivityState);
					}
				}
				r.Close();
				con.Close();
				con.Dispose();
				return theActivityStates;
			}
			catch(Exception e)
			{
				if (con!=null) con.Dispose();
				LogService.Write( "FindActivityState()" ); 
				LogService.Write( e.Message );
				return null;
			}
		}
		/// <summary>
		/// Only the name is inserted; ActivityTypeID on the object is not sent with the insert.
		/// </summary>
		public bool AddActivityType(ActivityType theActivityType)
		{
			SqlConnection con = null;
			try
			{
				con = new SqlConnection(connstr);
				con.Open();

				string sql = "insert into ActivityType (ActivityTypeName) values (@ActivityTypeName)";
				SqlCommand command = new SqlCommand(sql, con);
				command.Parameters.Add("@ActivityTypeName", theActivityType.ActivityTypeName);

				command.ExecuteNonQuery();

				con.Close();
				con.Dispose();
				return true;
			}
			catch(Exception e)
			{
				if (con!=null) con.Dispose();
				LogService.Write( "AddActivityType(ActivityType theActivityType)" ); 
				LogService.Write( e.Message );
				return false;
			}
		}
		/// <summary>
		/// Renames the type whose ActivityTypeID matches; returns true even when no row has that
		/// ID.
		/// </summary>
		public bool UpdateActivityType(ActivityType theActivityType)
		{
			SqlConnection con = null;
			try
			{
				con = new SqlConnection(connstr);
				con.Open();

				string sql = "update ActivityType set ActivityTypeName=@ActivityTypeName where ActivityTypeID=@ActivityTypeID";
				SqlCommand command = new SqlCommand(sql, con);
				command.Parameters.Add("@ActivityTypeID", theActivityType.ActivityTypeID);
				command.Parameters.Add("@ActivityTypeName", theActivityType.ActivityTypeName);

				command.ExecuteNonQuery();

				con.Close();
				con.Dispose();
				return true;
			}
			catch(Exception e)
			{
				if (con!=null) con.Dispose();
				LogService.Write( "UpdateActivityType(ActivityType theActivityType)" ); 
				LogService.Write( e.Message );
				return false;
			}
		}
		/// <summary>
		/// Deletes only the ActivityType row; activities using this ActivityTypeID are left as they
		/// are.
		/// </summary>
		public bool DelActivityType(int ActivityTypeID)
		{
			SqlConnection con = null;
			try
			{
				con = new SqlConnection(connstr);
				con.Open();

				string sql = "delete from ActivityType where ActivityTypeID=@ActivityTypeID";
				SqlCommand command = new SqlCommand(sql, con);
				command.Parameters.Add("@ActivityTypeID", ActivityTypeID);

				command.ExecuteNonQuery();

				con.Close();
				con.Dispose();
				return true;
			}
			catch(Exception e)
			{
				if (con!=null) con.Dispose();
				LogService.Write( "DelActivityType(int ActivityTypeID)" ); 
				LogService.Write( e.Message );
				return false;
			}
		}
		/// <summary>
		/// Same null-guarded copy as the other mappers: ActivityTypeID is cast to int and
		/// ActivityTypeName to string.
		/// </summary>
		public ActivityType GetActivityTypeFromDataReader(System.Data.SqlClient.SqlDataReader dr)
		{
			try
			{
				ActivityType theActivityType=new ActivityType();
				
				if ( (dr["ActivityTypeID"]!=null) && (!object.Equals(dr["ActivityTypeID"],System.DBNull.Value)) )
				{
					theActivityType.ActivityTypeID = (int)dr["ActivityTypeID"];
				}
				
				if ( (dr["ActivityTypeName"]!=null) && (!object.Equals(dr["ActivityTypeName"],System.DBNull.Value)) )
				{
					theActivityType.ActivityTypeName = (string)dr["ActivityTypeName"];
				}
				
				
				return theActivityType;
			}
			catch(Exception e)
			{
				LogService.Write( "GetActivityTypeFromDataReader for ActivityType" ); 
				LogService.Write( e.Message );
				return null;
			}
		}
		/// <summary>
		/// Returns null when no type has the ID as well as on failure.
		/// </summary>
		public ActivityType GetActivityType(int ActivityTypeID)
		{
			SqlConnection con = null;
			try
			{
				ActivityType theActivityType=null;
				con = new SqlConnection(connstr);
				con.Open();
				
				string sql = "select * from ActivityType where ActivityTypeID=@ActivityTypeID";
				SqlCommand command = new SqlCommand(sql, con);
				command.Parameters.Add("@ActivityTypeID", ActivityTypeID);
				SqlDataReader r = command.ExecuteReader();

				if (r.Read()) 
				{
					theActivityType = GetActivityTypeFromDataReader(r);
				}
				r.Close();
				con.Close();
				con.Dispose();
				return theActivityType;
			}
			catch(Exception e)
			{
				if (con!=null) con.Dispose();
				LogService.Write( "GetActivityType(int ActivityTypeID)" ); 
				LogService.Write( e.Message );
				return null;
			}
		}
		/// <summary>
		/// Returns every ActivityType row, unsorted, skipping any row the mapper returns as null
		/// for.
		/// </summary>
		public ArrayList FindActivityType()
		{
			SqlConnection con = null;
			try
			{
				ArrayList theActivityTypes = new ArrayList();
				con = new SqlConnection(connstr);
				con.Open();
				
				string sql="select * from ActivityType";
				SqlCommand command = new SqlCommand(sql, con);
				SqlDataReader r = command.ExecuteReader();

				while (r.Read()) 
				{
					ActivityType theActivityType = GetActivityTypeFromDataReader(r);
					if (theActivityType!=null)
					{
						theActivityTypes.Add(theActivityType);
					}
				}
				r.Close();
				con.Close();
				con.Dispose();
				return theActivityTypes;
			}
			catch(Exception e)
			{
				if (con!=null) con.Dispose();
				LogService.Write( "FindActivityType()" ); 
				LogService.Write( e.Message );
				return null;
			}
		}

		/// <summary>
		/// ContactID is not in the column list, while ObjectID is supplied by the caller; ObjectID
		/// is the key that Permissions rows are matched on in DelContact.
		/// </summary>
		public bool AddContact(Contact theContact)
		{
			SqlConnection con = null;
			try
			{
				con = new SqlConnection(connstr);
				con.Open();

				// Fourteen columns and fourteen parameters; a column added here needs both its
				// placeholder and a Parameters.Add line.
				string sql = "insert into Contacts (ContactLastName, ContactFirstName, AccountID, ContactPosition, ContactDepartment, ContactSex, ContactTel, ContactMobile, ContactEmail, ContactFax, ContactAddress, ContactInitTime, CreateTime,ObjectID) values (@ContactLastName, @ContactFirstName, @AccountID, @ContactPosition, @ContactDepartment, @ContactSex, @ContactTel, @ContactMobile, @ContactEmail, @ContactFax, @ContactAddress, @ContactInitTime, @CreateTime,@ObjectID)";
				SqlCommand command = new SqlCommand(sql, con);
				command.Parameters.Add("@ContactLastName", theContact.ContactLastName);
				command.Parameters.Add("@ContactFirstName", theContact.ContactFirstName);
				command.Parameters.Add("@AccountID", theContact.AccountID);
				command.Parameters.Add("@ContactPosition", theContact.ContactPosition);
				command.Parameters.Add("@ContactDepartment", theContact.ContactDepartment);
				command.Parameters.Add("@ContactSex", theContact.ContactSex);
				command.Parameters.Add("@ContactTel", theContact.ContactTel);
				command.Parameters.Add("@ContactMobile", theContact.ContactMobile);
				command.Parameters.Add("@ContactEmail", theContact.ContactEmail);
				command.Parameters.Add("@ContactFax", theContact.ContactFax);
				command.Parameters.Add("@ContactAddress", theContact.ContactAddress);
				command.Parameters.Add("@ContactInitTime", theContact.ContactInitTime);
				command.Parameters.Add("@CreateTime", theContact.CreateTime);
				command.Parameters.Add("@ObjectID", theContact.ObjectID);

				command.ExecuteNonQuery();

				con.Close();
				con.Dispose();
				return true;
			}
			catch(Exception e)
			{
				if (con!=null) con.Dispose();
				LogService.Write( "AddContact(Contact theContact)" ); 
				LogService.Write( e.Message );
				return false;
			}
		}
		/// <summary>
		/// Every column, CreateTime and ObjectID included, is overwritten from the object, so the
		/// caller should pass a fully loaded Contact or those fields take whatever the object
		/// holds.
		/// </summary>
		public bool UpdateContact(Contact theContact)
		{
			SqlConnection con = null;
			try
			{
				con = new SqlConnection(connstr);
				con.Open();

				string sql = "update Contacts set ContactLastName=@ContactLastName, ContactFirstName=@ContactFirstName, AccountID=@AccountID, ContactPosition=@ContactPosition, ContactDepartment=@ContactDepartment, ContactSex=@ContactSex, ContactTel=@ContactTel, ContactMobile=@ContactMobile, ContactEmail=@ContactEmail, ContactFax=@ContactFax, ContactAddress=@ContactAddress, ContactInitTime=@ContactInitTime, CreateTime=@CreateTime, ObjectID=@ObjectID where ContactID=@ContactID";
				SqlCommand command = new SqlCommand(sql, con);
				// ContactID is used only in the WHERE clause to pick the row.
				command.Parameters.Add("@ContactID", theContact.ContactID);
				command.Parameters.Add("@ContactLastName", theContact.ContactLastName);
				command.Parameters.Add("@ContactFirstName", theContact.ContactFirstName);
				command.Parameters.Add("@AccountID", theContact.AccountID);
				command.Parameters.Add("@ContactPosition", theContact.ContactPosition);
				command.Parameters.Add("@ContactDepartment", theContact.ContactDepartment);
				command.Parameters.Add("@ContactSex", theContact.ContactSex);
				command.Parameters.Add("@ContactTel", theContact.ContactTel);
				command.Parameters.Add("@ContactMobile", theContact.ContactMobile);
				command.Parameters.Add("@ContactEmail", theContact.ContactEmail);
				command.Parameters.Add("@ContactFax", theContact.ContactFax);
				command.Parameters.Add("@ContactAddress", theContact.ContactAddress);
				command.Parameters.Add("@ContactInitTime", theContact.ContactInitTime);
				command.Parameters.Add("@CreateTime", theContact.CreateTime);
				command.Parameters.Add("@ObjectID", theContact.ObjectID);

				command.ExecuteNonQuery();

				con.Close();
				con.Dispose();
				return true;
			}
			catch(Exception e)
			{
				if (con!=null) con.Dispose();
				LogService.Write( "UpdateContact(Contact theContact)" ); 
				LogService.Write( e.Message );
				return false;
			}
		}
		/// <summary>
		/// Deletes a contact with its orders and the Permissions rows of both, in an order that
		/// keeps each subquery's rows present until it has run.
		/// </summary>
		public bool DelContact(int ContactID)
		{
			// The orders' permissions go first because this subquery reads objectid from orders,
			// which the next statement deletes; ContactID 42 gives "...where ContactID=42)".
			string sql="delete from permissions where ObjectID in (select objectid from orders where ContactID="+ContactID+")";

			BECommand cmd=new BECommand(sql,"","");
			// The transaction is started before any statement runs, so all four deletes commit
			// together or are rolled back together.
			cmd.SetTransaction();
			//delete related orders
			try
			{
				cmd.ExecuteNonQuery();
				sql="delete from orders where ContactID =" +ContactID;
				cmd.SetSQL(sql);
				cmd.ExecuteNonQuery();
				// The contact's own Permissions rows are removed while the Contacts row still
				// exists, because this subquery reads its objectid.
				sql="delete from permissions where ObjectID in (select objectid from Contacts where ContactID="+ContactID+")";
				cmd.SetSQL(sql);
				cmd.ExecuteNonQuery();
				sql="delete from Contacts where ContactID="+ContactID;
				cmd.SetSQL(sql);
				cmd.ExecuteNonQuery();
				// Commit happens only after all four statements succeed; cmd is then closed.
				cmd.Commit();
				cmd.Close();
				return true;
			}
			catch(Exception e)
			{
				// Rollback undoes whichever of the four deletes had already run, so a failure
				// leaves the contact, its orders and their permissions as they were before the
				// call.
				cmd.Rollback();
				cmd.Close();
				LogService.Write( "DelContact(int ContactID)" ); 
				LogService.Write( e.Message );
				return false;
			}
		}
	}

}
