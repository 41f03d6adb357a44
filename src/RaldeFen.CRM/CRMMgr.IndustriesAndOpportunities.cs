/*
 * Reads and writes cost types, industries and opportunities in SQL Server through ADO.NET; most
 * methods open their own short-lived connection from connstr and close it before returning. Each
 * reader method runs a query, turns each row into an object through a matching FromDataReader
 * mapper, and skips rows that the mapper returns as null. Every public method catches its own
 * exceptions, writes the method name and message to LogService, and returns null or false instead
 * of throwing. The opportunity searches share QuoteOrderByColumn for caller-chosen sort columns,
 * and DelOpportunity alone runs its chain of deletes through one transactional BECommand.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using RaldeFen.Common;

namespace RaldeFen.CRM
{
	public partial class CRMMgr
	{
		/// <summary>
		/// Returns the single CostType with this ID, or null. Null comes back both when no row
		/// matches and when any step fails, so callers cannot tell the two cases apart. Only the
		/// first row read is mapped.
		/// </summary>
		public CostType GetCostType(int CostTypeID)
		{
			SqlConnection cn=null;
			try
			{
				CostType theCostType=null;
				cn=new SqlConnection(connstr);
				cn.Open();
				string selectsql="select * from CostType where CostTypeID=@CostTypeID";
				SqlCommand cmd1=new SqlCommand(selectsql,cn);
				cmd1.Parameters.Add("@CostTypeID", CostTypeID);
				SqlDataReader dr=cmd1.ExecuteReader();
				if(dr.Read())
				{
					theCostType=GetCostTypeFromDataReader(dr);
				}
				dr.Close();
				cn.Close();
				cn.Dispose();
				return theCostType;
			}
			catch(Exception error)
			{
				// The connection may already be open when the exception is thrown, so it is
				// disposed here as well. Disposing it also releases any open reader.
				if(cn!=null) cn.Dispose();
				LogService.Write("GetCostType(int CostTypeID)");
				LogService.Write(error.Message);
				return null;
			}
		}

		/// <summary>
		/// Lists every CostType row in the order the server returns it. An empty table gives an
		/// empty list, while a failure gives null, so callers must check for both. Rows that the
		/// mapper turns into null are dropped from the list.
		/// </summary>
		public ArrayList FindCostType()
		{
			SqlConnection cn=null;
			try
			{
				ArrayList theCostTypes=new ArrayList();
				cn=new SqlConnection(connstr);
				cn.Open();
				string selectsql="select * from CostType";
				SqlCommand cmd=new SqlCommand(selectsql,cn);
				SqlDataReader dr=cmd.ExecuteReader();
				while(dr.Read())
				{
					CostType theCostType=GetCostTypeFromDataReader(dr);
					if(theCostType!=null)
					{
						theCostTypes.Add(theCostType);
					}
				}
				dr.Close();
				cn.Close();
				cn.Dispose();
				return theCostTypes;
			}
			catch(Exception error)
			{
				if(cn!=null) cn.Dispose();
				LogService.Write("FindCostType()");
				LogService.Write(error.Message);
				return null;
			}
		}


		/// <summary>
		/// Inserts a new Industry row using only IndustryName. IndustryID on the argument is not
		/// sent, so the database must supply the new row's ID. Returns false on any exception,
		/// including a null argument.
		/// </summary>
		public bool AddIndustry(Industry theIndustry)
		{
			SqlConnection cn=null;
			try
			{
				cn=new SqlConnection(connstr);
				cn.Open();
				string insertsql="insert into Industry (IndustryName) values (@IndustryName)";
				SqlCommand cmd=new SqlCommand(insertsql,cn);
				cmd.Parameters.Add("@IndustryName", theIndustry.IndustryName);
				cmd.ExecuteNonQuery();
				cn.Close();
				cn.Dispose();
				return true;
			}
			catch(Exception error)
			{
				if(cn!=null) cn.Dispose();
				LogService.Write("AddIndustry(Industry theIndustry)");
				LogService.Write(error.Message);
				return false;
			}
		}

		/// <summary>
		/// Overwrites IndustryName for the row matching IndustryID. The affected-row count is not
		/// checked, so the method returns true even when the ID matches no row.
		/// </summary>
		public bool UpdateIndustry(Industry theIndustry)
		{
			SqlConnection cn=null;
			try
			{
				cn=new SqlConnection(connstr);
				cn.Open();
				string updatesql="update Industry set IndustryName=@IndustryName where IndustryID=@IndustryID";
				SqlCommand cmd=new SqlCommand(updatesql,cn);
				cmd.Parameters.Add("@IndustryID", theIndustry.IndustryID);
				cmd.Parameters.Add("@IndustryName", theIndustry.IndustryName);
				cmd.ExecuteNonQuery();
				cn.Close();
				cn.Dispose();
				return true;
			}
			catch(Exception error)
			{
				if(cn!=null) cn.Dispose();
				LogService.Write("UpdateIndustry(Industry theIndustry)");
				LogService.Write(error.Message);
				return false;
			}
		}

		/// <summary>
		/// Deletes the Industry with this ID and returns true whether or not a row was removed. Any
		/// database error, such as a constraint rejecting the delete, is logged and gives false.
		/// </summary>
		public bool DelIndustry(int IndustryID)
		{
			SqlConnection cn=null;
			try
			{
				cn=new SqlConnection(connstr);
				cn.Open();
				string delsql="delete from Industry where IndustryID=@IndustryID";
				SqlCommand cmd=new SqlCommand(delsql,cn);
				cmd.Parameters.Add("@IndustryID", IndustryID);
				cmd.ExecuteNonQuery();
				cn.Close();
				cn.Dispose();
				return true;
			}
			catch(Exception error)
			{
				if(cn!=null) cn.Dispose();
				LogService.Write("DelIndustry(int IndustryID)");
				LogService.Write(error.Message);
				return false;
			}
		}

		/// <summary>
		/// Maps the reader's current row to an Industry, setting each property only when its column
		/// holds a non-null value. Otherwise the property keeps whatever the new object started
		/// with. A missing column makes the indexer throw, and a column type other than int or
		/// string makes the cast throw. In both cases the catch turns the failure into a null
		/// result, and the Find methods skip that row.
		/// </summary>
		public Industry GetIndustryFromDataReader(SqlDataReader dr)
		{
			try
			{
				Industry theIndustry=new Industry();
				if(dr["IndustryID"]!=null && !Object.Equals(dr["IndustryID"],System.DBNull.Value))
				{
					theIndustry.IndustryID=(int)dr["IndustryID"];
				}
				if(dr["IndustryName"]!=null && !Object.Equals(dr["IndustryName"],System.DBNull.Value))
				{
					theIndustry.IndustryName=(string)dr["IndustryName"];
				}
				return theIndustry;
			}
			catch(Exception error)
			{
				LogService.Write("GetIndustryFromDataReader for Industry");
				LogService.Write(error.Message);
				return null;
			}
		}

		/// <summary>
		/// Fetches one Industry by ID. The result is null if no row matches or anything fails.
		/// </summary>
		public Industry GetIndustry(int IndustryID)
		{
			SqlConnection cn=null;
			try
			{
				Industry theIndustry=null;
				cn=new SqlConnection(connstr);
				cn.Open();
				string selectsql="select * from Industry where IndustryID=@IndustryID";
				SqlCommand cmd1=new SqlCommand(selectsql,cn);
				cmd1.Parameters.Add("@IndustryID", IndustryID);
				SqlDataReader dr=cmd1.ExecuteReader();
				if(dr.Read())
				{
					theIndustry=GetIndustryFromDataReader(dr);
				}
				dr.Close();
				cn.Close();
				cn.Dispose();
				return theIndustry;
			}
			catch(Exception error)
			{
				if(cn!=null) cn.Dispose();
				LogService.Write("GetIndustry(int IndustryID)");
				LogService.Write(error.Message);
				return null;
			}
		}

		/// <summary>
		/// Returns all Industry rows as an ArrayList of Industry objects. The list is empty for an
		/// empty table and null on error.
		/// </summary>
		public ArrayList FindIndustry()
		{
			SqlConnection cn=null;
			try
			{
				ArrayList theIndustries=new ArrayList();
				cn=new SqlConnection(connstr);
				cn.Open();
				string selectsql="select * from Industry";
				SqlCommand cmd=new SqlCommand(selectsql,cn);
				SqlDataReader dr=cmd.ExecuteReader();
				while(dr.Read())
				{
					Industry theIndustry=GetIndustryFromDataReader(dr);
					if(theIndustry!=null)
					{
						theIndustries.Add(theIndustry);
					}
				}
				dr.Close();
				cn.Close();
				cn.Dispose();
				return theIndustries;
			}
			catch(Exception error)
			{
				if(cn!=null) cn.Dispose();
				LogService.Write("FindIndustry()");
				LogService.Write(error.Message);
				return null;
			}
		}

		/// <summary>
		/// Inserts an Opportunity with fourteen bound parameters, one for each column listed in the
		/// insert. OpportunityID is not included, so the database must assign it. Each parameter
		/// takes its type from the property value, and a null reference value such as a null title
		/// has no matching value, so the command fails and the method returns false.
		/// </summary>
		public bool AddOpportunity(Opportunity theOpportunity)
		{
			SqlConnection cn=null;
			try
			{
				cn=new SqlConnection(connstr);
				cn.Open();
				string insertsql="insert into Opportunities (OpportunityTitle, AccountID, OpportunityTypeID, OpportunityBegin, OpportunityFinishDateEstimated, OpportunityFinishDate, OpportunityAmount, OpportunityStateID, OpportunityNextStep, OpportunityRateIDMax, OpportunityRateIDCurrent, EmployeeID, CreateTime,ObjectID) values (@OpportunityTitle, @AccountID, @OpportunityTypeID, @OpportunityBegin, @OpportunityFinishDateEstimated, @OpportunityFinishDate, @OpportunityAmount, @OpportunityStateID, @OpportunityNextStep, @OpportunityRateIDMax, @OpportunityRateIDCurrent, @EmployeeID, @CreateTime,@ObjectID)";
				SqlCommand cmd=new SqlCommand(insertsql,cn);
				cmd.Parameters.Add("@OpportunityTitle", theOpportunity.OpportunityTitle);
				cmd.Parameters.Add("@AccountID", theOpportunity.AccountID);
				cmd.Parameters.Add("@OpportunityTypeID", theOpportunity.OpportunityTypeID);
				cmd.Parameters.Add("@OpportunityBegin", theOpportunity.OpportunityBegin);
				cmd.Parameters.Add("@OpportunityFinishDateEstimated", theOpportunity.OpportunityFinishDateEstimated);
				cmd.Parameters.Add("@OpportunityFinishDate", theOpportunity.OpportunityFinishDate);
				cmd.Parameters.Add("@OpportunityAmount", theOpportunity.OpportunityAmount);
				cmd.Parameters.Add("@OpportunityStateID", theOpportunity.OpportunityStateID);
				cmd.Parameters.Add("@OpportunityNextStep", theOpportunity.OpportunityNextStep);
				cmd.Parameters.Add("@OpportunityRateIDMax", theOpportunity.OpportunityRateIDMax);
				cmd.Parameters.Add("@OpportunityRateIDCurrent", theOpportunity.OpportunityRateIDCurrent);
				cmd.Parameters.Add("@EmployeeID", theOpportunity.EmployeeID);
				cmd.Parameters.Add("@CreateTime", theOpportunity.CreateTime);
				cmd.Parameters.Add("@ObjectID", theOpportunity.ObjectID);
				cmd.ExecuteNonQuery();
				cn.Close();
				cn.Dispose();
				return true;
			}
			catch(Exception error)
			{
				if(cn!=null) cn.Dispose();
				LogService.Write("AddOpportunity(Opportunity theOpportunity)");
				LogService.Write(error.Message);
				return false;
			}
		}

		/// <summary>
		/// Rewrites every column of the Opportunity row matching OpportunityID from the object,
		/// including CreateTime and ObjectID. Callers should therefore pass a fully loaded object
		/// rather than a partial one. The method returns true even when no row matched, because the
		/// affected count is not checked.
		/// </summary>
		public bool UpdateOpportunity(Opportunity theOpportunity)
		{
			SqlConnection cn=null;
			try
			{
				cn=new SqlConnection(connstr);
				cn.Open();
				string updatesql="update Opportunities set OpportunityTitle=@OpportunityTitle, AccountID=@AccountID, OpportunityTypeID=@OpportunityTypeID, OpportunityBegin=@OpportunityBegin, OpportunityFinishDateEstimated=@OpportunityFinishDateEstimated, OpportunityFinishDate=@OpportunityFinishDate, OpportunityAmount=@OpportunityAmount, OpportunityStateID=@OpportunityStateID, OpportunityNextStep=@OpportunityNextStep, OpportunityRateIDMax=@OpportunityRateIDMax, OpportunityRateIDCurrent=@OpportunityRateIDCurrent, EmployeeID=@EmployeeID, CreateTime=@CreateTime, ObjectID=@ObjectID where OpportunityID=@OpportunityID";
				SqlCommand cmd=new SqlCommand(updatesql,cn);
				cmd.Parameters.Add("@OpportunityID", theOpportunity.OpportunityID);
				cmd.Parameters.Add("@OpportunityTitle", theOpportunity.OpportunityTitle);
				cmd.Parameters.Add("@AccountID", theOpportunity.AccountID);
				cmd.Parameters.Add("@OpportunityTypeID", theOpportunity.OpportunityTypeID);
				cmd.Parameters.Add("@OpportunityBegin", theOpportunity.OpportunityBegin);
				cmd.Parameters.Add("@OpportunityFinishDateEstimated", theOpportunity.OpportunityFinishDateEstimated);
				cmd.Parameters.Add("@OpportunityFinishDate", theOpportunity.OpportunityFinishDate);
				cmd.Parameters.Add("@OpportunityAmount", theOpportunity.OpportunityAmount);
				cmd.Parameters.Add("@OpportunityStateID", theOpportunity.OpportunityStateID);
				cmd.Parameters.Add("@OpportunityNextStep", theOpportunity.OpportunityNextStep);
				cmd.Parameters.Add("@OpportunityRateIDMax", theOpportunity.OpportunityRateIDMax);
				cmd.Parameters.Add("@OpportunityRateIDCurrent", theOpportunity.OpportunityRateIDCurrent);
				cmd.Parameters.Add("@EmployeeID", theOpportunity.EmployeeID);
				cmd.Parameters.Add("@CreateTime", theOpportunity.CreateTime);
				cmd.Parameters.Add("@ObjectID", theOpportunity.ObjectID);
				cmd.ExecuteNonQuery();
				cn.Close();
				cn.Dispose();
				return true;
			}
			catch(Exception error)
			{
				if(cn!=null) cn.Dispose();
				LogService.Write("UpdateOpportunity(Opportunity theOpportunity)");
				LogService.Write(error.Message);
				return false;
			}
		}

		/// <summary>
		/// Removes an opportunity together with its dependent rows in permissions, crm_recent,
		/// costs, activities and orders. All the statements run on one BECommand set up with
		/// SetTransaction. Commit is reached only after all nine statements have succeeded, and any
		/// exception leads to Rollback, Close, a log entry and false.
		/// </summary>
		public bool DelOpportunity(int OpportunityID)
		{
			// The opportunity's activities must still exist when this statement and the next two
			// run, because their subqueries find the dependent rows through the activities table.
			// If Activities were deleted first, these subqueries would match nothing and the
			// permissions, recent entries and costs would be left behind.
			string delsql="delete from permissions where ObjectID in (select objectid from activities where OpportunityID ="+OpportunityID+")";
			BECommand cmd=new BECommand(delsql,"","");
			cmd.SetTransaction();
			try
			{
				cmd.ExecuteNonQuery();
				
				delsql="delete from crm_recent where type='Act' and theid in (select activityid from activities where OpportunityID ="+OpportunityID+")";
				cmd.SetSQL(delsql);
				cmd.ExecuteNonQuery();

				delsql="delete from costs where ActivityID in (select activityid from activities where OpportunityID ="+OpportunityID+")";
				cmd.SetSQL(delsql);
				cmd.ExecuteNonQuery();

				delsql="delete from Activities where OpportunityID ="+OpportunityID;
				cmd.SetSQL(delsql);
				cmd.ExecuteNonQuery();
				
				// Order permissions are removed before the orders themselves for the same reason:
				// the subquery reads objectid from orders.
				delsql="delete from permissions where ObjectID in (select objectid from orders where OpportunityID="+OpportunityID+")";
				cmd.SetSQL(delsql);
				cmd.ExecuteNonQuery();

				delsql="delete from orders where OpportunityID ="+OpportunityID;
				cmd.SetSQL(delsql);
				cmd.ExecuteNonQuery();

				// This statement and the crm_recent delete both look up the Opportunities row, so
				// they must run before that row is deleted in the final statement.
				delsql="delete from permissions where ObjectID in (select objectid from Opportunities where OpportunityID="+OpportunityID+")";
				cmd.SetSQL(delsql);
				cmd.ExecuteNonQuery();

				delsql="delete from crm_recent where type='Opp' and theid in (select OpportunityID from Opportunities where OpportunityID="+OpportunityID+")";
				cmd.SetSQL(delsql);
				cmd.ExecuteNonQuery();

				delsql="delete from Opportunities where OpportunityID="+OpportunityID;
				cmd.SetSQL(delsql);
				cmd.ExecuteNonQuery();

				cmd.Commit();
				cmd.Close();

				return true;
			}
			catch(Exception error)
			{
				cmd.Rollback();
				cmd.Close();
				LogService.Write("DelOpportunity(int OpportunityID)");
				LogService.Write(error.Message);
				return false;
			}
		}

		/// <summary>
		/// Maps the current row to an Opportunity, copying each non-null column into its property.
		/// Every cast needs an exact type match: OpportunityAmount must arrive as a double, meaning
		/// an SQL float, and ObjectID must arrive as a string. Any other type throws inside the
		/// try, and the row maps to null. A single missing column has the same effect.
		/// </summary>
		public Opportunity GetOpportunityFromDataReader(SqlDataReader dr)
		{
			try
			{
				Opportunity theOpportunity=new Opportunity();
				if(dr["OpportunityID"]!=null && !Object.Equals(dr["OpportunityID"],System.DBNull.Value))
				{
					theOpportunity.OpportunityID=(int)dr["OpportunityID"];
				}
				if(dr["OpportunityTitle"]!=null && !Object.Equals(dr["OpportunityTitle"],System.DBNull.Value))
				{
					theOpportunity.OpportunityTitle=(string)dr["OpportunityTitle"];
				}
				if(dr["AccountID"]!=null && !Object.Equals(dr["AccountID"],System.DBNull.Value))
				{
					theOpportunity.AccountID=(int)dr["AccountID"];
				}
				if(dr["OpportunityTypeID"]!=null && !Object.Equals(dr["OpportunityTypeID"],System.DBNull.Value))
				{
					theOpportunity.OpportunityTypeID=(int)dr["OpportunityTypeID"];
				}
				if(dr["OpportunityBegin"]!=null && !Object.Equals(dr["OpportunityBegin"],System.DBNull.Value))
				{
					theOpportunity.OpportunityBegin=(DateTime)dr["OpportunityBegin"];
				}
				if(dr["OpportunityFinishDateEstimated"]!=null && !Object.Equals(dr["OpportunityFinishDateEstimated"],System.DBNull.Value))
				{
					theOpportunity.OpportunityFinishDateEstimated=(DateTime)dr["OpportunityFinishDateEstimated"];
				}
				if(dr["OpportunityFinishDate"]!=null && !Object.Equals(dr["OpportunityFinishDate"],System.DBNull.Value))
				{
					theOpportunity.OpportunityFinishDate=(DateTime)dr["OpportunityFinishDate"];
				}
				if(dr["OpportunityAmount"]!=null && !Object.Equals(dr["OpportunityAmount"],System.DBNull.Value))
				{
					theOpportunity.OpportunityAmount=(double)dr["OpportunityAmount"];
				}
				if(dr["OpportunityStateID"]!=null && !Object.Equals(dr["OpportunityStateID"],System.DBNull.Value))
				{
					theOpportunity.OpportunityStateID=(int)dr["OpportunityStateID"];
				}
				if(dr["OpportunityNextStep"]!=null && !Object.Equals(dr["OpportunityNextStep"],System.DBNull.Value))
				{
					theOpportunity.OpportunityNextStep=(string)dr["OpportunityNextStep"];
				}
				if(dr["OpportunityRateIDMax"]!=null && !Object.Equals(dr["OpportunityRateIDMax"],System.DBNull.Value))
				{
					theOpportunity.OpportunityRateIDMax=(int)dr["OpportunityRateIDMax"];
				}
				if(dr["OpportunityRateIDCurrent"]!=null && !Object.Equals(dr["OpportunityRateIDCurrent"],System.DBNull.Value))
				{
					theOpportunity.OpportunityRateIDCurrent=(int)dr["OpportunityRateIDCurrent"];
				}
				if(dr["EmployeeID"]!=null && !Object.Equals(dr["EmployeeID"],System.DBNull.Value))
				{
					theOpportunity.EmployeeID=(int)dr["EmployeeID"];
				}
				if(dr["CreateTime"]!=null && !Object.Equals(dr["CreateTime"],System.DBNull.Value))
				{
					theOpportunity.CreateTime=(DateTime)dr["CreateTime"];
				}
                if(dr["ObjectID"]!=null && !Object.Equals(dr["ObjectID"],System.DBNull.Value))
				{
					theOpportunity.ObjectID=(string)dr["ObjectID"];
				}
				return theOpportunity;
			}
			catch(Exception error)
			{
				LogService.Write("GetOpportunityFromDataReader for Opportunities");
				LogService.Write(error.Message);
				return null;
			}
		}

		/// <summary>
		/// Loads one Opportunity by primary key. The result is null when nothing matches or on
		/// error.
		/// </summary>
		public Opportunity GetOpportunity(int OpportunityID)
		{
			SqlConnection cn=null;
			try
			{
				Opportunity theOpportunity=null;
				cn=new SqlConnection(connstr);
				cn.Open();
				string selectsql="select * from Opportunities where OpportunityID=@OpportunityID";
				SqlCommand cmd1=new SqlCommand(selectsql,cn);
				cmd1.Parameters.Add("@OpportunityID", OpportunityID);
				SqlDataReader dr=cmd1.ExecuteReader();
				if(dr.Read())
				{
					theOpportunity=GetOpportunityFromDataReader(dr);
				}
				dr.Close();
				cn.Close();
				cn.Dispose();
				return theOpportunity;
			}
			catch(Exception error)
			{
				if(cn!=null) cn.Dispose();
				LogService.Write("GetOpportunity(int OpportunityID)");
				LogService.Write(error.Message);
				return null;
			}
		}

		/// <summary>
		/// Lists every opportunity, sorted by OpportunityBegin when OrderBy is empty and by the
		/// quoted column otherwise. For example, OrderBy "OpportunityAmount" with OrderDesc 1 gives
		/// "select * from Opportunities order by [OpportunityAmount] desc". Any OrderDesc of zero
		/// or below keeps ascending order. A null OrderBy is not equal to "", so it goes to
		/// QuoteOrderByColumn, which throws, and the method returns null.
		/// </summary>
		public ArrayList FindOpportunities(string OrderBy,int OrderDesc)
		{
			SqlConnection cn=null;
			try
			{
				ArrayList theOpportunities=new ArrayList();
				cn=new SqlConnection(connstr);
				cn.Open();
				string selectsql;
				if(OrderBy=="")
				{
					selectsql="select * from Opportunities order by OpportunityBegin";
				}
				else
				{
					selectsql="select * from Opportunities order by "+QuoteOrderByColumn(OrderBy);
				}
				if(OrderDesc>0)
				{
					selectsql=selectsql+" desc";
				}
				SqlCommand cmd=new SqlCommand(selectsql,cn);
				SqlDataReader dr=cmd.ExecuteReader();
				while(dr.Read())
				{
					Opportunity theOpportunity=GetOpportunityFromDataReader(dr);
					if(theOpportunity!=null)
					{
						theOpportunities.Add(theOpportunity);
					}
				}
				dr.Close();
				cn.Close();
				cn.Dispose();
				return theOpportunities;
			}
			catch(Exception error)
			{
				if(cn!=null) cn.Dispose();
				LogService.Write("FindOpportunities(string OrderBy, int OrderDesc)");
				LogService.Write(error.Message);
				return null;
			}
		}

		//----------------------------
		//FindOpportunities(string OrderBy,int OrderDesc,string EmpID)
		//res_type depend empid
		//----------------------------		
		public ArrayList FindOpportunities(string OrderBy,int OrderDesc,string EmplID)
		{
			SqlConnection cn=null;
			try
			{
				ArrayList theOpportunities=new ArrayList();
				string SecurityID="";
				SecurityID=GetSecurityIDByEmplID(EmplID);

				cn=new SqlConnection(connstr);
				cn.Open();
				// The inner select uses distinct and the outer query picks rows by ID, so an
				// opportunity with several matching permission rows still appears once. The
				// b.securityid condition in the WHERE clause drops the unmatched rows of the left
				// join, so opportunities with no permission row never appear. SecurityID is placed
				// between single quotes as a single value.
				string selectsql="select c.* from Opportunities c where c.OpportunityID in (select distinct a.OpportunityID from Opportunities a left join [Permissions] b on a.objectid=b.objectid where b.securityid in ('"+SecurityID+"') and b.UserRight>0 )";
				if(OrderBy=="")
				{
					selectsql=selectsql+" order by c.OpportunityBegin";
				}
				else
				{
					// The "c." prefix ties the sort column to the outer alias. OrderBy
					// "OpportunityTitle" becomes "order by c.[OpportunityTitle]".
					selectsql=selectsql+" order by c."+QuoteOrderByColumn(OrderBy);
				}
				if(OrderDesc>0)
				{
					selectsql=selectsql+" desc";
				}
				SqlCommand cmd=new SqlCommand(selectsql,cn);
				SqlDataReader dr=cmd.ExecuteReader();
				while(dr.Read())
				{
					Opportunity theOpportunity=GetOpportunityFromDataReader(dr);
					if(theOpportunity!=null)
					{
						theOpportunities.Add(theOpportunity);
					}
				}
				dr.Close();
				cn.Close();
				cn.Dispose();
				return theOpportunities;
			}
			catch(Exception error)
			{
				if(cn!=null) cn.Dispose();
				LogService.Write("FindOpportunities(string OrderBy, int OrderDesc,string EmplID)");
				LogService.Write(error.Message);
				return null;
			}
		}


		/// <summary>
		/// Searches opportunities with optional filters. An empty AccountName or title, or a zero
		/// ID argument, means that filter is not applied, and with no filters every row is
		/// returned. The active conditions are joined with "and".
		/// </summary>
		public ArrayList FindOpportunities(string AccountName,int OpportunityTypeID,int OpportunityStateID,int OpportunityRateIDCurrent, string OpportunityTitle)
		{
			SqlConnection cn=null;
			try
			{
				ArrayList theOpportunities=new ArrayList();
				cn=new SqlConnection(connstr);
				cn.Open();
				string selectsql;
				string MyWhere="";

				string AccountIDStr;
				AccountIDStr=GetAccountIDStr(AccountName);
				// An empty ID list would give "in ()", which is a syntax error. Substituting
				// "null" gives "AccountID in (null)", which runs but matches no row, so an account
				// name that finds nothing returns an empty list. GetAccountIDStr is called even
				// when AccountName is empty, but its result is then not used.
				if(AccountIDStr=="") AccountIDStr="null";
				if(AccountName!="")
				{
					MyWhere=MyWhere+" AccountID in ("+AccountIDStr+") ";
				}
				// Each filter adds "and" only when an earlier filter has already written to
				// MyWhere. For example, type 2 plus title "net", with the other filters off, gives
				// "where  OpportunityTypeID=2 and OpportunityTitle like @OpportunityTitle ".
				if(OpportunityTypeID!=0)
				{
					if(MyWhere!="")
					{
						MyWhere=MyWhere+" and OpportunityTypeID="+OpportunityTypeID;
					}
					else
					{
						MyWhere=MyWhere+" OpportunityTypeID="+OpportunityTypeID;										
					}
				}
				if(OpportunityStateID!=0)
				{
					if(MyWhere!="")
					{
						MyWhere=MyWhere+" and OpportunityStateID="+OpportunityStateID;
					}
					else
					{
						MyWhere=MyWhere+" OpportunityStateID="+OpportunityStateID;
					}
				}
				if(OpportunityRateIDCurrent!=0)
				{
					if(MyWhere!="")
					{
						MyWhere=MyWhere+" and OpportunityRateIDCurrent="+OpportunityRateIDCurrent;
					}
					else
					{
						MyWhere=MyWhere+" OpportunityRateIDCurrent="+OpportunityRateIDCurrent;
					}
				}
				if(OpportunityTitle!="")
				{
					if(MyWhere!="")
					{
						MyWhere=MyWhere+" and OpportunityTitle like @OpportunityTitle ";
					}
					else
					{
						MyWhere=MyWhere+" OpportunityTitle like @OpportunityTitle ";
					}
				}
				
				selectsql="select * from Opportunities";
				if(MyWhere!="")
				{
					selectsql=selectsql+" where "+MyWhere;
				}

				SqlCommand cmd=new SqlCommand(selectsql,cn);
				// The parameter is added under the same condition that put @OpportunityTitle into
				// the SQL, so the two must stay in step. The percent signs make the LIKE match the
				// text anywhere in the title.
				if(OpportunityTitle!="")
				{
					cmd.Parameters.Add("@OpportunityTitle", "%"+OpportunityTitle+"%");
				}
				SqlDataReader dr=cmd.ExecuteReader();
				while(dr.Read())
				{
					Opportunity theOpportunity=GetOpportunityFromDataReader(dr);
					if(theOpportunity!=null)
					{
						theOpportunities.Add(theOpportunity);
					}
				}
				dr.Close();
				cn.Close();
				cn.Dispose();
				return theOpportunities;
			}
			catch(Exception error)
			{
				if(cn!=null) cn.Dispose();
				LogService.Write("FindOpportunities(int AccountID,int OpportunityTypeID,int OpportunityStateID,int OpportunityRateIDCurrent, string OpportunityTitle)");
				LogService.Write(error.Message);
				return null;
			}
		}

		/// <summary>
		/// Combines the filtered search with the permission check of the EmplID overload. The
		/// filters are applied to alias "a" inside the permission subquery rather than to the outer
		/// select.
		/// </summary>
		public ArrayList FindOpportunities(string AccountName,int OpportunityTypeID,int OpportunityStateID,int OpportunityRateIDCurrent, string OpportunityTitle,string EmplID)
		{
			SqlConnection cn=null;
			try
			{
				ArrayList theOpportunities=new ArrayList();
				string SecurityID="";
				SecurityID=GetSecurityIDByEmplID(EmplID);

				cn=new SqlConnection(connstr);
				cn.Open();
				string MyWhere="";


				string selectsql;
				// This string deliberately leaves the subquery's parenthesis open. Both branches
				// below append the closing ")", so any edit must keep that closing parenthesis in
				// each path.
				selectsql="select * from Opportunities where OpportunityID in (select distinct a.OpportunityID from Opportunities a left join [Permissions] b on a.objectid=b.objectid where b.securityid in ('"+SecurityID+"') and b.UserRight>0 ";

				string AccountIDStr;
				AccountIDStr=GetAccountIDStr(AccountName);
				// As in the unrestricted search, "null" keeps the IN list valid when no account
				// IDs are found, so the search then yields nothing.
				if(AccountIDStr=="") AccountIDStr="null";
				if(AccountName!="")
				{
					MyWhere=MyWhere+" a.AccountID in ("+AccountIDStr+") ";
				}
				if(OpportunityTypeID!=0)
				{
					if(MyWhere!="")
					{
						MyWhere=MyWhere+" and a.OpportunityTypeID="+OpportunityTypeID;
					}
					else
					{
						MyWhere=MyWhere+" a.OpportunityTypeID="+OpportunityTypeID;										
					}
				}
				if(OpportunityStateID!=0)
				{
					if(MyWhere!="")
					{
						MyWhere=MyWhere+" and a.OpportunityStateID="+OpportunityStateID;
					}
					else
					{
						MyWhere=MyWhere+" a.OpportunityStateID="+OpportunityStateID;
					}
				}
				if(OpportunityRateIDCurrent!=0)
				{
					if(MyWhere!="")
					{
						MyWhere=MyWhere+" and a.OpportunityRateIDCurrent="+OpportunityRateIDCurrent;
					}
					else
					{
						MyWhere=MyWhere+" a.OpportunityRateIDCurrent="+OpportunityRateIDCurrent;
					}
				}
				if(OpportunityTitle!="")
				{
					if(MyWhere!="")
					{
						MyWhere=MyWhere+" and a.OpportunityTitle like @OpportunityTitle ";
					}
					else
					{
						MyWhere=MyWhere+" a.OpportunityTitle like @OpportunityTitle ";
					}
				}

				if(MyWhere!="")
				{
					// The filters follow the permission condition, so the result is opportunities
					// that pass both. For example, state 3 alone produces "... b.UserRight>0  and
					// a.OpportunityStateID=3)".
					selectsql=selectsql+" and "+MyWhere+")";
				}
				else
				{
					selectsql=selectsql+")";
				}

				SqlCommand cmd=new SqlCommand(selectsql,cn);
				if(OpportunityTitle!="")
				{
					cmd.Parameters.Add("@OpportunityTitle", "%"+OpportunityTitle+"%");
				}
				SqlDataReader dr=cmd.ExecuteReader();
				while(dr.Read())
				{
					Opportunity theOpportunity=GetOpportunityFromDataReader(dr);
					if(theOpportunity!=null)
					{
						theOpportunities.Add(theOpportunity);
					}
				}
				dr.Close();
				cn.Close();
				cn.Dispose();
				return theOpportunities;
			}
			catch(Exception error)
			{
				if(cn!=null) cn.Dispose();
				LogService.Write("FindOpportunities(int AccountID,int OpportunityTypeID,int OpportunityStateID,int OpportunityRateIDCurrent, string OpportunityTitle)");
				LogService.Write(error.Message);
				return null;
			}
		}

		//----------------------------
		//FindOpportunitiesToBeSucc(string OrderBy,int OrderDesc,int year,int month)
		//FindOpportunities 查找要赢得的机会
		//----------------------------		
		public ArrayList FindOpportunitiesToBeSucc(string OrderBy,int OrderDesc,int year,int month)
		{
			SqlConnection cn=null;
			try
			{
				ArrayList theOpportunities=new ArrayList();
				cn=new SqlConnection(connstr);
				cn.Open();
				string selectsql;
				if(OrderBy=="")
				{
					selectsql="select * from Opportunities where OpportunityStateID<>9 and OpportunityStateID<>10 and Year(OpportunityFinishDateEstimated)="+year+" and Month(OpportunityFinishDateEstimated)="+month+" order by OpportunityBegin";
				}
				else
				{
					selectsql="select * from Opportunities where OpportunityStateID<>9 and OpportunityStateID<>10 and Year(OpportunityFinishDateEstimated)="+year+" and Month(OpportunityFinishDateEstimated)="+month+" order by "+QuoteOrderByColumn(OrderBy);
				}
				if(OrderDesc>0)
				{
					selectsql=selectsql+" desc";
				}
				SqlCommand cmd=new SqlCommand(selectsql,cn);
				SqlDataReader dr=cmd.ExecuteReader();
				while(dr.Read())
				{
					Opportunity theOpportunity=GetOpportunityFromDataReader(dr);
					if(theOpportunity!=null)
					{
						theOpportunities.Add(theOpportunity);
					}
				}
				dr.Close();
				cn.Close();
				cn.Dispose();
				return theOpportunities;
			}
			catch(Exception error)
			{
				if(cn!=null) cn.Dispose();
				LogService.Write("FindOpportunitiesToBeSucc(string OrderBy, int OrderDesc, int year, int month)");
				LogService.Write(error.Message);
				return null;
			}
		}


		/// <summary>
		/// Lists one account's opportunities using the usual OrderBy and OrderDesc rules. This
		/// overload is chosen over the EmplID version only when the third argument is an int. Its
		/// log entry reads "FindOpportunities()".
		/// </summary>
		public ArrayList FindOpportunities(string OrderBy,int OrderDesc,int AccountID)
		{
			SqlConnection cn=null;
			try
			{
				ArrayList theOpportunities=new ArrayList();
				cn=new SqlConnection(connstr);
				cn.Open();
				string selectsql;
				if(OrderBy=="")
				{
					selectsql="select * from Opportunities where AccountID="+AccountID+" order by OpportunityBegin";
				}
				else
				{
					selectsql="select * from Opportunities where AccountID="+AccountID+" order by "+QuoteOrderByColumn(OrderBy);
				}
				if(OrderDesc>0)
				{
					selectsql=selectsql+" desc";
				}
				SqlCommand cmd=new SqlCommand(selectsql,cn);
				SqlDataReader dr=cmd.ExecuteReader();
				while(dr.Read())
				{
					Opportunity theOpportunity=GetOpportunityFromDataReader(dr);
					if(theOpportunity!=null)
					{
						theOpportunities.Add(theOpportunity);
					}
				}
				dr.Close();
				cn.Close();
				cn.Dispose();
				return theOpportunities;
			}
			catch(Exception error)
			{
				if(cn!=null) cn.Dispose();
				LogService.Write("FindOpportunities()");
				LogService.Write(error.Message);
				return null;
			}
		}

		/// <summary>
		/// Turns a caller-supplied column name into a bracket-quoted identifier, so the text is
		/// read as one column name after ORDER BY. For example, "OpportunityAmount" becomes
		/// "[OpportunityAmount]", and any "]" inside the name is doubled. An unknown name still
		/// fails at execution with an invalid-column error, which the calling method logs before
		/// returning null.
		/// </summary>
		private static string QuoteOrderByColumn(string column)
		{
			using(SqlCommandBuilder builder=new SqlCommandBuilder())
			{
				return builder.QuoteIdentifier(column);
			}
		}
	}
}
