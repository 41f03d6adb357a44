/*
 * Runs existence checks and permission lookups against CRM tables. Each method opens its own
 * connection from connstr, runs a Count(*) or lookup query, and closes the connection before
 * returning. No state is shared between calls except connstr. On an exception every method logs
 * through LogService and returns a fallback value instead of throwing. The fallback is true for
 * the checks, -1 for GetPermission and "" for GetAccountIDStr. GetPermission's "Activities" branch
 * calls its own "Contacts" branch to fall back to the owning account's permission.
 */
using System;
using RaldeFen.Common;
using RaldeFen.Security;


using System.Data;
using System.Data.SqlClient;

namespace RaldeFen.CRM
{

	public partial class CRMMgr
	{

		/// <summary>
		/// Returns true when at least one Costs row references the activity. Count(*) yields
		/// exactly one row, so the loop reads once. On any exception it logs and returns true, the
		/// same answer as when rows exist.
		/// </summary>
		public bool HaveChildActivity(int ActivityID)
		{
			SqlConnection con = null;
			try
			{

				bool IsHave = false; 


				con = new SqlConnection(connstr);

				con.Open();

				string strsql = "SELECT Count(*) from Costs where ActivityID=@ActivityID";
				SqlCommand cmd = new SqlCommand(strsql ,con  );
				cmd.Parameters.Add("@ActivityID"  ,ActivityID);
				SqlDataReader dr = cmd.ExecuteReader();

				while (dr.Read())
				{
					if(dr.GetInt32(0)!=0)
					{
						IsHave = true; 
					}				
				}
				dr.Close();

				con.Close();
				con.Dispose();

				return IsHave;
			}
			catch(Exception e)
			{
				if(con!=null) con.Dispose();
				LogService.Write("HaveChildActivity(int ActivityID)");
				LogService.Write(e.Message);
				return true;
			}
		}


		/// <summary>
		/// Returns true if either Activities or Orders has a row for the opportunity. Both queries
		/// run on the same open connection.
		/// </summary>
		public bool HaveChildOpportunities(int OpportunityID)
		{
			SqlConnection con = null;
			try
			{

				bool IsHave = false; 


				con = new SqlConnection(connstr);

				con.Open();

				string strsql = "SELECT Count(*) from Activities where OpportunityID=@OpportunityID";
				SqlCommand cmd = new SqlCommand(strsql ,con  );
				cmd.Parameters.Add("@OpportunityID"  ,OpportunityID);
				SqlDataReader dr = cmd.ExecuteReader();

				while (dr.Read())
				{
					if(dr.GetInt32(0)!=0)
					{
						IsHave = true; 
					}				
				}
				// The first reader must be closed before cmd2 executes, because a connection
				// allows only one open reader by default. Otherwise ExecuteReader throws, and the
				// catch would turn that into true.
				dr.Close();
				strsql = "SELECT Count(*) from Orders where OpportunityID=@OpportunityID";
				SqlCommand cmd2 = new SqlCommand(strsql ,con  );
				cmd2.Parameters.Add("@OpportunityID"  ,OpportunityID);
				SqlDataReader dr2 = cmd2.ExecuteReader();

				while (dr2.Read())
				{
					if(dr2.GetInt32(0)!=0)
					{
						IsHave = true; 
					}				
				}
				dr2.Close();

				con.Close();
				con.Dispose();

				return IsHave;
			}
			catch(Exception e)
			{
				if(con!=null) con.Dispose();
				LogService.Write("HaveChildOpportunities(int OpportunityID)");
				LogService.Write(e.Message);
				return true;
			}
		}
	
		/// <summary>
		/// Same pattern as HaveChildActivity, counting Products rows for the order.
		/// </summary>
		public bool HaveChildProduct(int OrderID)
		{
			SqlConnection con = null;
			try
			{

				bool IsHave = false; 


				con = new SqlConnection(connstr);

				con.Open();

				string strsql = "SELECT Count(*) from Products where OrderID=@OrderID";
				SqlCommand cmd = new SqlCommand(strsql ,con  );
				cmd.Parameters.Add("@OrderID"  ,OrderID);
				SqlDataReader dr = cmd.ExecuteReader();

				while (dr.Read())
				{
					if(dr.GetInt32(0)!=0)
					{
						IsHave = true; 
					}				
				}
				dr.Close();

				con.Close();
				con.Dispose();

				return IsHave;
			}
			catch(Exception e)
			{
				if(con!=null) con.Dispose();
				LogService.Write("HaveChildProduct(int OrderID)");
				LogService.Write(e.Message);
				return true;
			}
		}


		public bool IsTypeUsed(string TableName ,string FieldName ,int TypeID)
		{
			SqlConnection con = null;
			try
			{

				bool IsUsed = false; 


				con = new SqlConnection(connstr);

				con.Open();

				string strsql = "SELECT Count(*) from " +TableName +" where "+ FieldName +"=@TypeID";
				SqlCommand cmd = new SqlCommand(strsql ,con  );
				cmd.Parameters.Add("@TypeID"  ,TypeID);
				SqlDataReader dr = cmd.ExecuteReader();

				while (dr.Read())
				{
					if(dr.GetInt32(0)!=0)
					{
						IsUsed = true; 
					}				
				}
				dr.Close();

				con.Close();
				con.Dispose();

				return IsUsed;
			}
			catch(Exception e)
			{
				if(con!=null) con.Dispose();
				LogService.Write("IsTypeUsed (string TableName,string FieldName,int TypeID)");
				LogService.Write(e.Message);
				return true;
			}
		}



		/// <summary>
		/// Resolves a permission level through SecurityMgr using the ObjectID stored on a parent
		/// record. theID is an AccountID for "Contacts" and an OpportunityID for "Activities". Any
		/// other Type returns 0 without touching the database. A missing row or NULL ObjectID also
		/// gives 0, and an exception gives -1.
		/// </summary>
		public int GetPermission(string Type,int theID,string SecurityID)
		{
			SqlConnection con = null;
			try
			{

				int theResult=0;
				string theObjectID="";

				if(Type =="Contacts")
				{

					con = new SqlConnection(connstr);

					con.Open();

					string sql = "select ObjectID from Accounts where AccountID=@AccountID";
					SqlCommand cmd = new SqlCommand(sql,con);
					cmd.Parameters.Add("@AccountID"  ,theID);
					SqlDataReader dr=cmd.ExecuteReader();

					if(dr.Read())
					{
						// GetString throws on NULL, so the IsDBNull test must come first.
						if(!dr.IsDBNull(0) && dr.GetString(0)!=null)
						{
							theObjectID =dr.GetString(0);
						}				
					}

					dr.Close();
					if(theObjectID!="")
					{

						SecurityMgr theSecurityMgr=new SecurityMgr();
						theResult=theSecurityMgr.GetPermission(theObjectID ,SecurityID);

					}		
					
					
					con.Close();
					con.Dispose();

				}


				if(Type =="Activities")
				{

					con = new SqlConnection(connstr);

					con.Open();

					int theOppResult=0;
					int theAccountID=0;

					string sql = "select ObjectID,AccountID from Opportunities where OpportunityID=@OpportunityID";
					SqlCommand cmd = new SqlCommand(sql,con);
					cmd.Parameters.Add("@OpportunityID"  ,theID);
					SqlDataReader dr=cmd.ExecuteReader();

					if(dr.Read())
					{
						// A NULL AccountID leaves theAccountID at 0, and that 0 is passed
						// unchanged to the Contacts lookup below.
						if(dr[0]!=null && !dr.IsDBNull(0))
						{
							theObjectID =dr.GetString(0);
						}				
						if(dr[1]!=null && !dr.IsDBNull(1))
						{
							theAccountID =dr.GetInt32(1);
						}				
					}

					dr.Close();
					if(theObjectID!="")
					{

						SecurityMgr theSecurityMgr=new SecurityMgr();
						theOppResult=theSecurityMgr.GetPermission(theObjectID ,SecurityID);

						// When the opportunity grants 0, the recursive call uses the owning
						// account's ObjectID instead. That call opens a second connection while
						// this one is still open. It returns -1 rather than throwing on failure,
						// so -1 can surface from here.
						if	(theOppResult==0)
						{
							theResult=GetPermission ("Contacts",theAccountID ,SecurityID);
						}
						else
						{
							theResult=theOppResult;
						}
					}		
					
					
					con.Close();
					con.Dispose();

				}


				return theResult;

			}
			catch(Exception e)
			{
				if(con!=null) con.Dispose();
				LogService.WriteLog("GetPermission(string Type,string theID,string SecurityID)");
				LogService.WriteLog(e.Message);
				return -1;
			}

		}



		/// <summary>
		/// Returns a comma-separated list of AccountIDs in the group and in groups whose parentid
		/// equals it, one level deep only. For example, rows 4 and 9 give "4,9". No rows and errors
		/// both give "".
		/// </summary>
		public string GetAccountIDStr(int GroupID)
		{
			SqlConnection con = null;
			try
			{


				string theResult="";

					con = new SqlConnection(connstr);

					con.Open();

				string sql="select AccountID from CRM_GroupAccounts where GroupID in (select GroupID from CRM_Group where GroupID=@GroupID or parentid=@GroupID)";
					SqlCommand cmd = new SqlCommand(sql,con);

					cmd.Parameters.Add("@GroupID"  ,GroupID);
					SqlDataReader dr=cmd.ExecuteReader();

					while(dr.Read())
					{
						int theAccountID=0;
						if(dr[0]!=null && !dr[0].Equals(System.DBNull.Value ))
						{
							// A NULL AccountID stays 0 and is still appended as "0".
							theAccountID =(int)dr[0];
						}				
					    
						if(theResult!="")
							theResult =theResult + ","+theAccountID.ToString();
						else
							theResult =theAccountID.ToString();
					}

					dr.Close();					

					con.Close();
					con.Dispose();

				return theResult;

			}
			catch(Exception e)
			{
				if(con!=null) con.Dispose();
				LogService.WriteLog("GetAccountIDStr()");
				LogService.WriteLog(e.Message);
				return "";
			}

		}


	}
}
