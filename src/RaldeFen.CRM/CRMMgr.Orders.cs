/*
 * Reads and writes rows of the Orders, OrderStatus and Products tables for the CRMMgr class. Each
 * public method opens its own SqlConnection from connstr, runs one command, and closes the
 * connection before it returns. Rows come back through GetOrderFromDataReader and
 * GetOrderStatusFromDataReader, which map one reader row to an object and return null on a failed
 * mapping, so the list methods silently skip such rows. Order lists come in pairs: a plain query,
 * and an EmplID variant that keeps only orders whose ObjectID has a Permissions row with UserRight
 * above zero for the security ID looked up from the employee. Failures never reach the caller;
 * each method logs its own signature and the exception message, then returns false or null.
 */
using System;
using System.Collections;

using System.Data.SqlClient;
using RaldeFen.Common;


namespace RaldeFen.CRM 
{
	public partial class CRMMgr
	{

		/// <summary>
		/// Checks the caller-supplied sort text that the FindOrders methods splice into an order by
		/// clause. It accepts only non-empty text made of letters, digits, underscores, dots and
		/// commas. For example, "OrderNo,CreateTime" and "Orders.OrderNo" pass, while "OrderNo
		/// desc" fails on its space, and the caller then falls back to ordering by OrderID.
		/// </summary>
		private static bool IsSafeOrderBy(string OrderBy)
		{
			// Null and empty text both count as rejected, so callers that also test for "" get the
			// same fallback either way, and a null OrderBy never reaches the string concatenation.
			if (OrderBy == null || OrderBy == "")
				return false;
			foreach (char ch in OrderBy)
			{
				// char.IsLetterOrDigit accepts Unicode letters and digits as well as ASCII ones.
				// Any other character, including spaces, brackets and quotes, rejects the whole
				// string at its first occurrence.
				if (!char.IsLetterOrDigit(ch) && ch != '_' && ch != '.' && ch != ',')
					return false;
			}
			// Reached only after every character has passed the check above.
			return true;
		}

		//methods for Orders
		public bool AddOrder(Order theOrder)
		{
			// Declared outside the try so the catch block can dispose a connection created before
			// the failure; it stays null when the constructor itself throws.
			SqlConnection conn=null;
			try
			{
				conn=new SqlConnection(connstr);

				conn.Open();

				// OrderID is not in the column list, so the database has to produce it. The method
				// returns only success or failure, so a caller that needs the new ID must look it
				// up afterwards.
				string sql="insert into Orders (OrderNo, OrderTitle, AccountID, OpportunityID, ContactID, OrderAmount, OrderSignDate, OrderFinishDateEstimate, OrderFinishDate, OrderStatusID, EmployeeID, CreateTime,ProductID,ObjectID) values (@OrderNo, @OrderTitle, @AccountID, @OpportunityID, @ContactID, @OrderAmount, @OrderSignDate, @OrderFinishDateEstimate, @OrderFinishDate, @OrderStatusID, @EmployeeID, @CreateTime,@ProductID,@ObjectID)";
				SqlCommand cmd=new SqlCommand(sql,conn);

				// Parameters.Add with a name and a value infers each SQL type from the runtime
				// type of the property, so changing a property's C# type changes the parameter
				// type sent to the server.
				cmd.Parameters.Add("@OrderNo",theOrder.OrderNo);
				cmd.Parameters.Add("@OrderTitle",theOrder.OrderTitle);
				cmd.Parameters.Add("@AccountID",theOrder.AccountID);
				cmd.Parameters.Add("@OpportunityID",theOrder.OpportunityID);
				cmd.Parameters.Add("@ContactID",theOrder.ContactID);
				cmd.Parameters.Add("@OrderAmount",theOrder.OrderAmount);
				cmd.Parameters.Add("@OrderSignDate",theOrder.OrderSignDate);
				cmd.Parameters.Add("@OrderFinishDateEstimate",theOrder.OrderFinishDateEstimate);
				cmd.Parameters.Add("@OrderFinishDate",theOrder.OrderFinishDate);
				cmd.Parameters.Add("@OrderStatusID",theOrder.OrderStatusID);
				cmd.Parameters.Add("@EmployeeID",theOrder.EmployeeID);
				cmd.Parameters.Add("@CreateTime",theOrder.CreateTime);
				cmd.Parameters.Add("@ProductID",theOrder.ProductID);
				cmd.Parameters.Add("@ObjectID",theOrder.ObjectID);

				// The affected-row count is ignored; success here means only that no exception was
				// raised.
				cmd.ExecuteNonQuery();
		
				conn.Close();
                conn.Dispose();
				return true;

			}
			catch (Exception e) 
			{
				// The catch disposes rather than closes, which also closes an open connection. The
				// log gets the method signature first and then the message, so entries can be
				// matched to the call.
				if (conn!=null) conn.Dispose();
				LogService.Write("AddOrder(Order theOrder)");
				LogService.Write(e.Message);
				return false;
			}

		}
		
		/// <summary>
		/// Overwrites every column of the row whose OrderID matches, including CreateTime and
		/// ObjectID, with the values on theOrder. A caller changing one field should therefore
		/// start from an Order loaded with GetOrder. Returns true even when no row has that
		/// OrderID.
		/// </summary>
		public bool UpdateOrder(Order theOrder)
		{

			SqlConnection conn=null;
			try
			{
				conn=new SqlConnection(connstr);

				conn.Open();
			
				string sql="update Orders set OrderNo=@OrderNo, OrderTitle=@OrderTitle, AccountID=@AccountID, OpportunityID=@OpportunityID, ContactID=@ContactID, OrderAmount=@OrderAmount, OrderSignDate=@OrderSignDate, OrderFinishDateEstimate=@OrderFinishDateEstimate, OrderFinishDate=@OrderFinishDate, OrderStatusID=@OrderStatusID, EmployeeID=@EmployeeID, CreateTime=@CreateTime, ProductID=@ProductID,ObjectID=@ObjectID where OrderID=@OrderID";
				SqlCommand cmd=new SqlCommand(sql,conn);
				
				// Named parameters bind by name, so the order of these Add calls does not need to
				// follow the order of placeholders in the statement.
				cmd.Parameters.Add("@OrderID",theOrder.OrderID);
				cmd.Parameters.Add("@OrderNo",theOrder.OrderNo);
				cmd.Parameters.Add("@OrderTitle",theOrder.OrderTitle);
				cmd.Parameters.Add("@AccountID",theOrder.AccountID);
				cmd.Parameters.Add("@OpportunityID",theOrder.OpportunityID);
				cmd.Parameters.Add("@ContactID",theOrder.ContactID);
				cmd.Parameters.Add("@OrderAmount",theOrder.OrderAmount);
				cmd.Parameters.Add("@OrderSignDate",theOrder.OrderSignDate);
				cmd.Parameters.Add("@OrderFinishDateEstimate",theOrder.OrderFinishDateEstimate);
				cmd.Parameters.Add("@OrderFinishDate",theOrder.OrderFinishDate);
				cmd.Parameters.Add("@OrderStatusID",theOrder.OrderStatusID);
				cmd.Parameters.Add("@EmployeeID",theOrder.EmployeeID);
				cmd.Parameters.Add("@CreateTime",theOrder.CreateTime);
				cmd.Parameters.Add("@ProductID",theOrder.ProductID);
				cmd.Parameters.Add("@ObjectID",theOrder.ObjectID);
				
				cmd.ExecuteNonQuery();
		
				conn.Close();
                conn.Dispose();
				return true;
			}
			catch (Exception e) 
			{
				if (conn!=null) conn.Dispose();
				LogService.Write("UpdateOrder(Order theOrder)");
				LogService.Write(e.Message);
				return false;
			}

		}

		/// <summary>
		/// Deletes the row with this OrderID and returns true whether or not such a row existed;
		/// false means the command failed.
		/// </summary>
		public bool DelOrder(int OrderID)
		{

			SqlConnection conn=null;
			try
			{
				conn=new SqlConnection(connstr);

				conn.Open();
			
				string sql="delete from Orders where OrderID=@OrderID";
				SqlCommand cmd=new SqlCommand(sql,conn);
				
				cmd.Parameters.Add("@OrderID",OrderID);
				
				cmd.ExecuteNonQuery();
		
				conn.Close();
                conn.Dispose();
				return true;
			}
			catch (Exception e) 
			{
				if (conn!=null) conn.Dispose();
				LogService.Write("DelOrder(int OrderID)");
				LogService.Write(e.Message);
				return false;
			}

		}

		/// <summary>
		/// Maps the current row of an already-positioned reader onto a new Order, so the caller
		/// must have called Read and received true. Each column is copied only when it holds a
		/// value; a database NULL leaves that property at whatever a new Order holds.
		/// </summary>
		public Order GetOrderFromDataReader(SqlDataReader dr)
		{
			try
			{
				Order theOrder=new Order();

				// Every named column must exist in the result, because the indexer throws for an
				// unknown name and the catch then turns the whole row into null. The queries in
				// this class use select *, which returns every column named here.
				if (dr["OrderID"]!=null && !object.Equals(dr["OrderID"],DBNull.Value))
				{
					theOrder.OrderID=(int)dr["OrderID"];
				}
				
				if (dr["OrderNo"]!=null && !object.Equals(dr["OrderNo"],DBNull.Value))
				{
					theOrder.OrderNo=(string)dr["OrderNo"];
				}
				
				if (dr["OrderTitle"]!=null && !object.Equals(dr["OrderTitle"],DBNull.Value))
				{
					theOrder.OrderTitle=(string)dr["OrderTitle"];
				}
				
				if (dr["AccountID"]!=null && !object.Equals(dr["AccountID"],DBNull.Value))
				{
					theOrder.AccountID=(int)dr["AccountID"];
				}
				
				if (dr["OpportunityID"]!=null && !object.Equals(dr["OpportunityID"],DBNull.Value))
				{
					theOrder.OpportunityID=(int)dr["OpportunityID"];
				}
				
				if (dr["ContactID"]!=null && !object.Equals(dr["ContactID"],DBNull.Value))
				{
					theOrder.ContactID=(int)dr["ContactID"];
				}
				
				if (dr["OrderAmount"]!=null && !object.Equals(dr["OrderAmount"],DBNull.Value))
				{
					// The direct casts require exact storage types: OrderAmount must come back as
					// a double, which SQL float gives, and the ID columns as int. A decimal or
					// bigint column would throw InvalidCastException, and the row would map to
					// null.
					theOrder.OrderAmount=(double)dr["OrderAmount"];
				}
				
				if (dr["OrderSignDate"]!=null && !object.Equals(dr["OrderSignDate"],DBNull.Value))
				{
					theOrder.OrderSignDate=(DateTime)dr["OrderSignDate"];
				}
				
				if (dr["OrderFinishDateEstimate"]!=null && !object.Equals(dr["OrderFinishDateEstimate"],DBNull.Value))
				{
					theOrder.OrderFinishDateEstimate=(DateTime)dr["OrderFinishDateEstimate"];
				}
				
				if (dr["OrderFinishDate"]!=null && !object.Equals(dr["OrderFinishDate"],DBNull.Value))
				{
					theOrder.OrderFinishDate=(DateTime)dr["OrderFinishDate"];
				}
				
				if (dr["OrderStatusID"]!=null && !object.Equals(dr["OrderStatusID"],DBNull.Value))
				{
					theOrder.OrderStatusID=(int)dr["OrderStatusID"];
				}
				
				if (dr["EmployeeID"]!=null && !object.Equals(dr["EmployeeID"],DBNull.Value))
				{
					theOrder.EmployeeID=(int)dr["EmployeeID"];
				}
				
				if (dr["CreateTime"]!=null && !object.Equals(dr["CreateTime"],DBNull.Value))
				{
					theOrder.CreateTime=(DateTime)dr["CreateTime"];
				}
				
				if (dr["ProductID"]!=null && !object.Equals(dr["ProductID"],DBNull.Value))
				{
					theOrder.ProductID=(int)dr["ProductID"];
				}
				
				if (dr["ObjectID"]!=null && !object.Equals(dr["ObjectID"],DBNull.Value))
				{
					// ObjectID is read as text; it is the column that the permission-filtered
					// queries join against Permissions.
					theOrder.ObjectID=(string)dr["ObjectID"];
				}
				
				return theOrder;
			}
			catch (Exception e) 
			{
				LogService.Write("GetOrderFromDataReader for Orders");
				LogService.Write(e.Message);
				// A null result tells callers to skip the row: GetOrder then returns null as
				// though the order were missing, and the list methods leave it out of their
				// results.
				return null;
			}

		}

		/// <summary>
		/// Returns the order with this OrderID, or null both when no row matches and when the query
		/// or mapping fails; only the log tells the two cases apart.
		/// </summary>
		public Order GetOrder(int OrderID)
		{
			SqlConnection conn=null;
			try
			{
				Order theOrder=null;
				conn=new SqlConnection(connstr);

				conn.Open();
			
				string sql="select * from Orders where OrderID=@OrderID";
				SqlCommand cmd=new SqlCommand(sql,conn);
				
				cmd.Parameters.Add("@OrderID",OrderID);
				
				SqlDataReader dr=cmd.ExecuteReader();
			
				// Only the first row is read, so OrderID is relied on to match at most one row.
				if (dr.Read())
				{
					theOrder=GetOrderFromDataReader(dr);
				}

				dr.Close();
				conn.Close();
                conn.Dispose();
				return theOrder;
			}
			catch (Exception e) 
			{
				if (conn!=null) conn.Dispose();
				LogService.Write("GetOrder(int OrderID)");
				LogService.Write(e.Message);
				return null;
			}

		}

		/// <summary>
		/// Lists every order sorted by the given column list, ascending unless OrderDesc is
		/// positive. Returns an empty list when the table is empty and null on failure.
		/// </summary>
		public ArrayList FindOrders(string OrderBy, int OrderDesc)
		{
			SqlConnection conn=null;
			try
			{
				ArrayList alOrders=new ArrayList();

				conn=new SqlConnection(connstr);

				conn.Open();

				string sql;
				// OrderBy text that fails IsSafeOrderBy is replaced by OrderID rather than
				// rejected, so a bad sort request still returns rows.
				if (OrderBy=="" || !IsSafeOrderBy(OrderBy))
				sql="select * from Orders order by OrderID";
				else
                 sql="select * from Orders order by "+OrderBy;
				// The keyword is appended after the whole list, so it applies only to the last
				// column. For example, "OrderNo,CreateTime" with OrderDesc 1 gives order by
				// OrderNo,CreateTime desc, sorting OrderNo ascending and CreateTime descending.
				if (OrderDesc>0)
					sql=sql+" desc";
				SqlCommand cmd=new SqlCommand(sql,conn);
				
				SqlDataReader dr=cmd.ExecuteReader();
			
				while (dr.Read())
				{
					Order theOrder=GetOrderFromDataReader(dr);

					// Rows that GetOrderFromDataReader could not map are left out instead of
					// ending the read.
					if (theOrder!=null)
					{
                      alOrders.Add(theOrder);
					}
				}

				dr.Close();
				conn.Close();
                conn.Dispose();
				return alOrders;
			}
			catch (Exception e) 
			{
				if (conn!=null) conn.Dispose();
				LogService.Write("FindOrders(string OrderBy, int OrderDesc)");
				LogService.Write(e.Message);
				// Returning null rather than an empty list lets callers tell a failed query from
				// one that found no orders.
				return null;
			}
		}

        /// <summary>
        /// Works like the two-argument FindOrders but keeps only orders the employee may see.
        /// GetSecurityIDByEmplID runs before the connection opens, and its result is written into
        /// the SQL text between single quotes as the in-list.
        /// </summary>
        public ArrayList FindOrders(string OrderBy, int OrderDesc,string EmplID)
        {
            SqlConnection conn = null;
            try
            {
                ArrayList alOrders = new ArrayList();

                string SecurityID;
                SecurityID = GetSecurityIDByEmplID(EmplID);

                conn = new SqlConnection(connstr);

                conn.Open();

                string sql;
                // The subquery collects the IDs of orders that have a Permissions row with the
                // same objectid, the given securityid and a UserRight above zero. Although it is a
                // left join, the where clause tests columns of b, so orders with no matching
                // Permissions row drop out just as with an inner join. The distinct and the outer
                // in keep each order once even when several permission rows match.
                sql = "select * from Orders where OrderID in " +
                    "(select distinct a.OrderID from Orders a left join [Permissions] b on a.objectid=b.objectid where b.securityid in ('" + SecurityID + "') and b.UserRight>0 )";
                // The sort and desc follow the subquery's closing bracket and so apply to the
                // outer query over Orders; the column names therefore refer to Orders columns.
                if (OrderBy == "" || !IsSafeOrderBy(OrderBy))
                    sql = sql + " order by OrderID";
                else
                    sql = sql + " order by " + OrderBy;
                if (OrderDesc > 0)
                    sql = sql + " desc";
                SqlCommand cmd = new SqlCommand(sql, conn);

                SqlDataReader dr = cmd.ExecuteReader();

                while (dr.Read())
                {
                    Order theOrder = GetOrderFromDataReader(dr);

                    if (theOrder != null)
                    {
                        alOrders.Add(theOrder);
                    }
                }

                dr.Close();
                conn.Close();
                conn.Dispose();
                return alOrders;
            }
            catch (Exception e)
            {
                if (conn!=null) conn.Dispose();
                LogService.Write("FindOrders(string OrderBy, int OrderDesc,string EmplID)");
                LogService.Write(e.Message);
                return null;
            }
        }


        /// <summary>
        /// Searches orders by any mix of five filters, combining the ones in use with and. Empty
        /// strings and an OrderStatusID of 0 mean no filter, and with no filter at all every order
        /// is returned. The query has no order by, so the server decides row order.
        /// </summary>
        public ArrayList FindOrders(string AccountName,string OpportunityTitle,int OrderStatusID,string OrderNo, string OrderTitle)
		{
			SqlConnection conn=null;
			try
			{
				ArrayList alOrders=new ArrayList();

				conn=new SqlConnection(connstr);

				conn.Open();
			
				string sql;
				string strWhere;
				strWhere="";

				string AccountIDStr;
				// GetAccountIDStr is called even when AccountName is empty; its result is then
				// unused because the clause below is skipped.
				AccountIDStr=GetAccountIDStr(AccountName);
				// An empty ID list becomes the literal null, so the clause reads AccountID in
				// (null). That comparison is never true, so a name that matches no account returns
				// no orders instead of producing the invalid text in ().
				if (AccountIDStr=="") AccountIDStr="null";
				
				// Each filter below prefixes " and " only when strWhere already holds a condition,
				// so the first condition used never starts with and.
				if (AccountName !="")
				{
					strWhere=strWhere + " AccountID in ("+AccountIDStr+") ";
				}


				string OppID="";
				OppID=GetOppID(OpportunityTitle);
				// Same substitution as for accounts: a title that matches no opportunity gives
				// OpportunityID in (null) and therefore no rows.
				if (OppID=="") OppID="null";
				
				if (OpportunityTitle !="")
                {
					if (strWhere!="")
                      strWhere = strWhere + " and OpportunityID in (" + OppID + ")";
					else
						strWhere=strWhere + " OpportunityID in (" + OppID + ")";
               	}

				// OrderStatusID is an int, so concatenating it puts only a number into the SQL
				// text.
				if (OrderStatusID!=0)
				{
					if (strWhere!="")
						strWhere=strWhere + " and OrderStatusID="+OrderStatusID;
					else
						strWhere=strWhere + " OrderStatusID="+OrderStatusID;
				}

				// OrderNo and OrderTitle go in as parameters wrapped in % on both sides for a
				// contains match; any % or _ inside the value still acts as a wildcard.
				if (OrderNo!="")
				{
					if (strWhere!="")
						strWhere=strWhere + " and OrderNo like '%'+@OrderNo+'%' " ;
					else
						strWhere=strWhere +" OrderNo like '%'+@OrderNo+'%' ";
				}

				if (OrderTitle!="")
				{
					if (strWhere!="")
						strWhere=strWhere+" and OrderTitle like '%'+@OrderTitle+'%' ";
					else
						strWhere=strWhere+" OrderTitle like '%'+@OrderTitle+'%' ";
				}
				
				
				// The where keyword is added only when at least one filter produced a condition.
				sql="select * from Orders";

				if (strWhere!="")
					sql=sql+" where "+strWhere;


				SqlCommand cmd=new SqlCommand(sql,conn);

				// Parameters are added under the same conditions that put their placeholders into
				// the text, so every placeholder has a value. A null OrderNo passes the != ""
				// test, adds the like clause and binds "", giving '%%', which matches every
				// non-null OrderNo.
				if (OrderNo!="")
					cmd.Parameters.Add("@OrderNo",OrderNo ?? "");
				if (OrderTitle!="")
					cmd.Parameters.Add("@OrderTitle",OrderTitle ?? "");
				
				SqlDataReader dr=cmd.ExecuteReader();
			
				while (dr.Read())
				{
					Order theOrder= GetOrderFromDataReader(dr) ;

					if (theOrder!=null)
					{
						alOrders.Add(theOrder);
					}
				}

				dr.Close();
				conn.Close();
                conn.Dispose();
				return alOrders;
			}
			catch (Exception e) 
			{
				if (conn!=null) conn.Dispose();
				LogService.Write("FindOrders(string AccountName,string OpportunityTitle,int OrderStatusID,string OrderNo, string OrderTitle)");
				LogService.Write(e.Message);
				return null;
			}
		}

        /// <summary>
        /// Uses the same filters as the five-argument search, but places the conditions inside the
        /// permission subquery and uses the a. alias of its Orders table.
        /// </summary>
        public ArrayList FindOrders(string AccountName, string OpportunityTitle, int OrderStatusID, string OrderNo, string OrderTitle,string EmplID)
        {
            SqlConnection conn = null;
            try
            {
                ArrayList alOrders = new ArrayList();

                string SecurityID;
                SecurityID = GetSecurityIDByEmplID(EmplID);

                conn = new SqlConnection(connstr);

                conn.Open();

                string sql;

                // The subquery is left open here; the closing bracket is added below, after the
                // optional filters.
                sql="select * from Orders where OrderID in " +
                    "(select distinct a.OrderID from Orders a left join [Permissions] b on a.objectid=b.objectid where b.securityid in ('" + SecurityID + "') and b.UserRight>0 ";


                string strWhere;
                strWhere = "";

          

                string AccountIDStr;
                AccountIDStr = GetAccountIDStr(AccountName);
                if (AccountIDStr == "") AccountIDStr = "null";

                if (AccountName != "")
                {
                    // Each filter names a.-prefixed columns so that it refers to the Orders side
                    // of the join inside the subquery.
                    strWhere = strWhere + " a.AccountID in (" + AccountIDStr + ") ";
                }


                string OppID = "";
                OppID = GetOppID(OpportunityTitle);
                if (OppID == "") OppID = "null";

                if (OpportunityTitle != "")
                {
                    if (strWhere != "")
                        strWhere = strWhere + " and a.OpportunityID in (" + OppID + ")";
                    else
                        strWhere = strWhere + " a.OpportunityID in (" + OppID + ")";
                }

                if (OrderStatusID != 0)
                {
                    if (strWhere != "")
                        strWhere = strWhere + " and a.OrderStatusID=" + OrderStatusID;
                    else
                        strWhere = strWhere + " a.OrderStatusID=" + OrderStatusID;
                }

                if (OrderNo != "")
                {
                    if (strWhere != "")
                        strWhere = strWhere + " and a.OrderNo like '%'+@OrderNo+'%' ";
                    else
                        strWhere = strWhere + " a.OrderNo like '%'+@OrderNo+'%' ";
                }

                if (OrderTitle != "")
                {
                    if (strWhere != "")
                        strWhere = strWhere + " and a.OrderTitle like '%'+@OrderTitle+'%' ";
                    else
                        strWhere = strWhere + " a.OrderTitle like '%'+@OrderTitle+'%' ";
                }

                // Both branches must close the subquery's bracket. The filters are joined to the
                // permission conditions with and, so they narrow the set of permitted orders
                // rather than widening it.
                if (strWhere != "")
                    sql = sql + " and " + strWhere + ")";
                else
                    sql = sql + ")";


                SqlCommand cmd = new SqlCommand(sql, conn);

                // Bound under the same conditions that added the placeholders inside the subquery.
                if (OrderNo != "")
                    cmd.Parameters.Add("@OrderNo", OrderNo ?? "");
                if (OrderTitle != "")
                    cmd.Parameters.Add("@OrderTitle", OrderTitle ?? "");

                SqlDataReader dr = cmd.ExecuteReader();

                while (dr.Read())
                {
                    Order theOrder = GetOrderFromDataReader(dr);

                    if (theOrder != null)
                    {
                        alOrders.Add(theOrder);
                    }
                }

                dr.Close();
                conn.Close();
                conn.Dispose();
                return alOrders;
            }
            catch (Exception e)
            {
                if (conn!=null) conn.Dispose();
                LogService.Write("FindOrders(string AccountName,string OpportunityTitle,int OrderStatusID,string OrderNo, string OrderTitle,string EmplID)");
                LogService.Write(e.Message);
                return null;
            }
        }

		/// <summary>
		/// Lists the orders of one account, sorted in the same way as the two-argument FindOrders.
		/// </summary>
		public ArrayList FindOrders(string OrderBy, int OrderDesc, int AccountID)
		{
			SqlConnection conn=null;
			try
			{
				ArrayList alOrders=new ArrayList();

				conn=new SqlConnection(connstr);

				conn.Open();

				string sql;
				// AccountID is an int, so it enters the SQL text as a plain number, and in both
				// branches the where clause comes before order by.
				if (OrderBy=="" || !IsSafeOrderBy(OrderBy))
					sql="select * from Orders where AccountID=" + AccountID+" order by OrderID";
				else
					sql="select * from Orders where AccountID="+AccountID+" order by "+OrderBy;
				if (OrderDesc>0)
					sql=sql+" desc";
				SqlCommand cmd=new SqlCommand(sql,conn);
				
				SqlDataReader dr=cmd.ExecuteReader();
			
				while (dr.Read())
				{
					Order theOrder=GetOrderFromDataReader(dr);

					if (theOrder!=null)
					{
						alOrders.Add(theOrder);
					}
				}

				dr.Close();
				conn.Close();
                conn.Dispose();
				return alOrders;
			}
			catch (Exception e) 
			{
				if (conn!=null) conn.Dispose();
				LogService.Write("FindOrders(string OrderBy, int OrderDesc, int AccountID)");
				LogService.Write(e.Message);
				return null;
			}
		}

        /// <summary>
        /// Lists the orders of one account that the employee may see; the account test sits inside
        /// the permission subquery next to the UserRight check.
        /// </summary>
        public ArrayList FindOrders(string OrderBy, int OrderDesc, int AccountID,string EmplID)
        {
            SqlConnection conn = null;
            try
            {
                ArrayList alOrders = new ArrayList();

                string SecurityID;
                SecurityID = GetSecurityIDByEmplID(EmplID);

                conn = new SqlConnection(connstr);

                conn.Open();

                string sql;
                sql = "select * from Orders where OrderID in " +
                    "(select distinct a.OrderID from Orders a left join [Permissions] b on a.objectid=b.objectid where b.securityid in ('" + SecurityID + "') and b.UserRight>0 ";

                // The text above ends with a space, so "and" follows it directly. The bracket
                // closes the subquery before order by, which then applies to the outer select.
                if (OrderBy == "" || !IsSafeOrderBy(OrderBy))
                    sql = sql+"and a.AccountID=" + AccountID + ") order by OrderID";
                else
                    sql = sql + "and a.AccountID=" + AccountID + ") order by " + OrderBy;
                if (OrderDesc > 0)
                    sql = sql + " desc";
                SqlCommand cmd = new SqlCommand(sql, conn);

                SqlDataReader dr = cmd.ExecuteReader();

                while (dr.Read())
                {
                    Order theOrder = GetOrderFromDataReader(dr);

                    if (theOrder != null)
                    {
                        alOrders.Add(theOrder);
                    }
                }

                dr.Close();
                conn.Close();
                conn.Dispose();
                return alOrders;
            }
            catch (Exception e)
            {
                if (conn!=null) conn.Dispose();
                LogService.Write("FindOrders(string OrderBy, int OrderDesc, int AccountID,string EmplID)");
                LogService.Write(e.Message);
                return null;
            }
        }

		/// <summary>
		/// Lists the orders that reference one product, sorted in the same way as the other
		/// FindOrders overloads; a ProductID that no order uses gives an empty list, not null.
		/// </summary>
		public ArrayList FindOrdersByProductID(string OrderBy, int OrderDesc, int ProductID)
		{
			SqlConnection conn=null;
			try
			{
				ArrayList alOrders=new ArrayList();

				conn=new SqlConnection(connstr);

				conn.Open();

				string sql;
				if (OrderBy=="" || !IsSafeOrderBy(OrderBy))
					sql="select * from Orders where ProductID=" + ProductID+" order by OrderID";
				else
					sql="select * from Orders where ProductID="+ProductID+" order by "+OrderBy;
				if (OrderDesc>0)
					sql=sql+" desc";
				SqlCommand cmd=new SqlCommand(sql,conn);
				
				SqlDataReader dr=cmd.ExecuteReader();
			
				while (dr.Read())
				{
					Order theOrder=GetOrderFromDataReader(dr);

					if (theOrder!=null)
					{
						alOrders.Add(theOrder);
					}
				}

				dr.Close();
				conn.Close();
                conn.Dispose();
				return alOrders;
			}
			catch (Exception e) 
			{
				if (conn!=null) conn.Dispose();
				LogService.Write(" FindOrdersByProductID(string OrderBy, int OrderDesc, int ProductID)");
				LogService.Write(e.Message);
				return null;
			}
		}

        /// <summary>
        /// Permission-filtered form of FindOrdersByProductID, built the same way as the account
        /// variant with ProductID in place of AccountID.
        /// </summary>
        public ArrayList FindOrdersByProductID(string OrderBy, int OrderDesc, int ProductID,string EmplID)
        {
            SqlConnection conn = null;
            try
            {
                ArrayList alOrders = new ArrayList();

                string SecurityID;
                SecurityID = GetSecurityIDByEmplID(EmplID);

                conn = new SqlConnection(connstr);

                conn.Open();

                string sql;
                sql = "select * from Orders where OrderID in " +
                    "(select distinct a.OrderID from Orders a left join [Permissions] b on a.objectid=b.objectid where b.securityid in ('" + SecurityID + "') and b.UserRight>0 ";
                if (OrderBy == "" || !IsSafeOrderBy(OrderBy))
                    sql = sql + "and a.ProductID=" + ProductID + ") order by OrderID";
                else
                    sql = sql + "and a.ProductID=" + ProductID + ") order by " + OrderBy;
                if (OrderDesc > 0)
                    sql = sql + " desc";
                SqlCommand cmd = new SqlCommand(sql, conn);

                SqlDataReader dr = cmd.ExecuteReader();

                while (dr.Read())
                {
                    Order theOrder = GetOrderFromDataReader(dr);

                    if (theOrder != null)
                    {
                        alOrders.Add(theOrder);
                    }
                }

                dr.Close();
                conn.Close();
                conn.Dispose();
                return alOrders;
            }
            catch (Exception e)
            {
                if (conn!=null) conn.Dispose();
                LogService.Write(" FindOrdersByProductID(string OrderBy, int OrderDesc, int ProductID)");
                LogService.Write(e.Message);
                return null;
            }
        }



		//methods for OrderStatus
		public bool AddOrderStatus(OrderStatus theOrderStatus)
		{
			SqlConnection conn=null;
			try
			{
				conn=new SqlConnection(connstr);

				conn.Open();

				// Only the name is inserted; OrderStatusID must be produced by the database.
				string sql="insert into OrderStatus (OrderStatusName) values (@OrderStatusName)";
				SqlCommand cmd=new SqlCommand(sql,conn);

				cmd.Parameters.Add("@OrderStatusName",theOrderStatus.OrderStatusName);

				cmd.ExecuteNonQuery();
		
				conn.Close();
                conn.Dispose();
				return true;

			}
			catch (Exception e) 
			{
				if (conn!=null) conn.Dispose();
				LogService.Write("AddOrderStatus(OrderStatus theOrderStatus)");
				LogService.Write(e.Message);
				return false;
			}

		}
		
		/// <summary>
		/// Renames the status with this OrderStatusID and returns true even when no row matched.
		/// </summary>
		public bool UpdateOrderStatus(OrderStatus theOrderStatus)
		{

			SqlConnection conn=null;
			try
			{
				conn=new SqlConnection(connstr);

				conn.Open();
			
				string sql="update OrderStatus set OrderStatusName=@OrderStatusName where OrderStatusID=@OrderStatusID";
				SqlCommand cmd=new SqlCommand(sql,conn);
				
				cmd.Parameters.Add("@OrderStatusID",theOrderStatus.OrderStatusID);
				cmd.Parameters.Add("@OrderStatusName",theOrderStatus.OrderStatusName);
				
				cmd.ExecuteNonQuery();
		
				conn.Close();
                conn.Dispose();
				return true;
			}
			catch (Exception e) 
			{
				if (conn!=null) conn.Dispose();
				LogService.Write("UpdateOrderStatus(OrderStatus theOrderStatus)");
				LogService.Write(e.Message);
				return false;
			}

		}

		/// <summary>
		/// Removes the status row and reports only whether the command ran without an exception.
		/// </summary>
		public bool DelOrderStatus(int OrderStatusID)
		{

			SqlConnection conn=null;
			try
			{
				conn=new SqlConnection(connstr);

				conn.Open();
			
				string sql="delete from OrderStatus where OrderStatusID=@OrderStatusID";
				SqlCommand cmd=new SqlCommand(sql,conn);
				
				cmd.Parameters.Add("@OrderStatusID",OrderStatusID);
				
				cmd.ExecuteNonQuery();
		
				conn.Close();
                conn.Dispose();
				return true;
			}
			catch (Exception e) 
			{
				if (conn!=null) conn.Dispose();
				LogService.Write("DelOrderStatus(int OrderStatusID)");
				LogService.Write(e.Message);
				return false;
			}

		}

		/// <summary>
		/// Maps the current reader row onto a new OrderStatus in the same way as
		/// GetOrderFromDataReader: NULL columns are skipped and any failure yields null.
		/// </summary>
		public OrderStatus GetOrderStatusFromDataReader(SqlDataReader dr)
		{
			try
			{
				OrderStatus theOrderStatus=new OrderStatus();

				if (dr["OrderStatusID"]!=null && !object.Equals(dr["OrderStatusID"],DBNull.Value))
				{
					theOrderStatus.OrderStatusID=(int)dr["OrderStatusID"];
				}
				
				if (dr["OrderStatusName"]!=null && !object.Equals(dr["OrderStatusName"],DBNull.Value))
				{
					theOrderStatus.OrderStatusName=(string)dr["OrderStatusName"];
				}
				

				return theOrderStatus;
			}
			catch (Exception e) 
			{
				LogService.Write("GetOrderStatusFromDataReader for OrderStatus");
				LogService.Write(e.Message);
				return null;
			}

		}

		/// <summary>
		/// Returns the matching status, or null when it is missing or the read fails.
		/// </summary>
		public OrderStatus GetOrderStatus(int OrderStatusID)
		{
			SqlConnection conn=null;
			try
			{
				OrderStatus theOrderStatus=null;
				conn=new SqlConnection(connstr);

				conn.Open();
			
				string sql="select * from OrderStatus where OrderStatusID=@OrderStatusID";
				SqlCommand cmd=new SqlCommand(sql,conn);
				
				cmd.Parameters.Add("@OrderStatusID",OrderStatusID);
				
				SqlDataReader dr=cmd.ExecuteReader();
			
				if (dr.Read())
				{
					theOrderStatus=GetOrderStatusFromDataReader(dr);
				}

				dr.Close();
				conn.Close();
                conn.Dispose();
				return theOrderStatus;
			}
			catch (Exception e) 
			{
				if (conn!=null) conn.Dispose();
				LogService.Write("GetOrderStatus(int OrderStatusID)");
				LogService.Write(e.Message);
				return null;
			}

		}

		/// <summary>
		/// Returns every status row in whatever order the server yields them, an empty list for an
		/// empty table, and null on failure.
		/// </summary>
		public ArrayList FindOrderStatus()
		{
			SqlConnection conn=null;
			try
			{
				ArrayList alOrderStatus=new ArrayList();

				conn=new SqlConnection(connstr);

				conn.Open();

				string sql="select * from OrderStatus";
				SqlCommand cmd=new SqlCommand(sql,conn);
				
				SqlDataReader dr=cmd.ExecuteReader();
			
				while (dr.Read())
				{
					OrderStatus theOrderStatus=GetOrderStatusFromDataReader(dr);

					if (theOrderStatus!=null)
					{
						alOrderStatus.Add(theOrderStatus);
					}
				}

				dr.Close();
				conn.Close();
                conn.Dispose();
				return alOrderStatus;
			}
			catch (Exception e) 
			{
				if (conn!=null) conn.Dispose();
				LogService.Write("FindOrderStatus()");
				LogService.Write(e.Message);
				return null;
			}
		}
		//methods for Products
		public bool AddProduct(Product theProduct)
		{
			SqlConnection conn=null;
			try
			{
				conn=new SqlConnection(connstr);

				conn.Open();

				// ProductID is not in the column list, so the database supplies it; the method
				// does not report the new ID.
				string sql="insert into Products (ProductCode, ProductName, ProductTypeID, ProductPrice, ProductUnit, ProductDescr, CreateTime) values (@ProductCode, @ProductName, @ProductTypeID, @ProductPrice, @ProductUnit, @ProductDescr, @CreateTime)";
				SqlCommand cmd=new SqlCommand(sql,conn);

				cmd.Parameters.Add("@ProductCode",theProduct.ProductCode);
				cmd.Parameters.Add("@ProductName",theProduct.ProductName);
				cmd.Parameters.Add("@ProductTypeID",theProduct.ProductTypeID);
				cmd.Parameters.Add("@ProductPrice",theProduct.ProductPrice);
				cmd.Parameters.Add("@ProductUnit",theProduct.ProductUnit);
				cmd.Parameters.Add("@ProductDescr",theProduct.ProductDescr);
				cmd.Parameters.Add("@CreateTime",theProduct.CreateTime);

				cmd.ExecuteNonQuery();
		
				conn.Close();
                conn.Dispose();
				return true;

			}
			catch (Exception e) 
			{
				if (conn!=null) conn.Dispose();
				LogService.Write("AddProduct(Product theProduct)");
				LogService.Write(e.Message);
				return false;
			}

		}
		
		/// <summary>
		/// Replaces every listed column of the product with this ProductID, CreateTime included,
		/// and returns true even when no row matched.
		/// </summary>
		public bool UpdateProduct(Product theProduct)
		{

			SqlConnection conn=null;
			try
			{
				conn=new SqlConnection(connstr);

				conn.Open();
			
				string sql="update Products set ProductCode=@ProductCode, ProductName=@ProductName, ProductTypeID=@ProductTypeID, ProductPrice=@ProductPrice, ProductUnit=@ProductUnit, ProductDescr=@ProductDescr, CreateTime=@CreateTime where ProductID=@ProductID";
				SqlCommand cmd=new SqlCommand(sql,conn);
				
				cmd.Parameters.Add("@ProductID",theProduct.ProductID);
				cmd.Parameters.Add("@ProductCode",theProduct.ProductCode);
				cmd.Parameters.Add("@ProductName",theProduct.ProductName);
				cmd.Parameters.Add("@ProductTypeID",theProduct.ProductTypeID);
				cmd.Parameters.Add("@ProductPrice",theProduct.ProductPrice);
				cmd.Parameters.Add("@ProductUnit",theProduct.ProductUnit);
				cmd.Parameters.Add("@ProductDescr",theProduct.ProductDescr);
				cmd.Parameters.Add("@CreateTime",theProduct.CreateTime);
				
				// As in the other writers, the row count is ignored, and only an exception turns
				// the result to false.
				cmd.ExecuteNonQuery();
		
				conn.Close();
                conn.Dispose();
				return true;
			}
			catch (Exception e) 
			{
				if (conn!=null) conn.Dispose();
				LogService.Write("UpdateProduct(Product theProduct)");
				LogService.Write(e.Message);
				return false;
			}

		}
	}
}
