/*
 * Reads and writes products, product types, receivables, tasks and task states in a SQL Server
 * database for the CRMMgr class. Each method opens its own SqlConnection from connstr, runs one
 * command, then closes and disposes the connection before returning. No state is kept between
 * calls, so the methods can be called in any order. The Get and Find methods pass each row they
 * read to a GetXFromDataReader helper that builds the object. No exception reaches the caller:
 * each method logs its own signature and the message through LogService, then returns false or
 * null. DelProduct alone works through BECommand with a transaction, so it can delete from three
 * tables as one unit.
 */
using System;
using System.Data.SqlClient;
using System.Collections;

using RaldeFen.Security;
using RaldeFen.Common;

namespace RaldeFen.CRM {
	public partial class CRMMgr {

        /// <summary>
        /// Removes a product, its orders and the permissions rows tied to those orders inside one
        /// BECommand transaction. Returns true after the commit and false after a rollback, so the
        /// caller never sees a half-deleted product.
        /// </summary>
        public bool DelProduct(int ProductID) {
            // Permissions go first because the subquery finds them through the orders rows. If
            // orders were deleted first, the subquery would match nothing and those permissions
            // rows would remain. ProductID is an int, so only its digits are appended, e.g. 42
            // gives "...where ProductID=42)".
            string sql = "delete from permissions where ObjectID in (select objectid from orders where ProductID=" + ProductID + ")";
            BECommand cmd = new BECommand(sql, "", "");
            // The transaction starts before any statement runs, so the three deletes below commit
            // or roll back together.
            cmd.SetTransaction();
            try {
                cmd.ExecuteNonQuery();
                sql = "delete from orders where ProductID=" + ProductID;
                // The same command and its transaction are reused for each step; only the SQL text
                // changes.
                cmd.SetSQL(sql);
                cmd.ExecuteNonQuery();
                // The product row goes last, after every order that named it has been removed.
                sql = "delete from Products where ProductID=" + ProductID;
                cmd.SetSQL(sql);
                cmd.ExecuteNonQuery();
                // Nothing is final until Commit. An exception in any earlier step jumps to the
                // catch, which rolls back all the deletes that already ran.
                cmd.Commit();
                cmd.Close();

                return true;
            }
            catch (Exception e) {
                // Rollback restores every table touched so far. For example, if the permissions
                // delete ran and the orders delete failed, both tables end up as they were before
                // the call.
                cmd.Rollback();
                cmd.Close();
                LogService.Write("DelProduct(int ProductID)");
                LogService.Write(e.Message);
                return false;
            }
		}

        /// <summary>
        /// Maps the current row of dr to a new Product, one column at a time. A SQL NULL leaves
        /// that property at the value a new Product starts with. An unknown column name or a value
        /// of another type throws, and the exception becomes a logged null. The Find methods skip
        /// that null and GetProduct returns it.
        /// </summary>
        public Product GetProductFromDataReader(SqlDataReader dr) {
			try {
				Product obj = new Product();

				// ProductID Int4
				if(dr["ProductID"] != null && !System.DBNull.Value.Equals(dr["ProductID"])) {
                    obj.ProductID = (int)dr["ProductID"];
                }
				// ProductCode VarChar
				if(dr["ProductCode"] != null && !System.DBNull.Value.Equals(dr["ProductCode"])) {
                    obj.ProductCode = (string)dr["ProductCode"];
                }
				// ProductName VarChar
				if(dr["ProductName"] != null && !System.DBNull.Value.Equals(dr["ProductName"])) {
                    obj.ProductName = (string)dr["ProductName"];
                }
				// ProductTypeID Int4
				if(dr["ProductTypeID"] != null && !System.DBNull.Value.Equals(dr["ProductTypeID"])) {
                    obj.ProductTypeID = (int)dr["ProductTypeID"];
                }
				// ProductPrice Float8
				if(dr["ProductPrice"] != null && !System.DBNull.Value.Equals(dr["ProductPrice"])) {
                    // Unboxing needs the column to arrive as a double (SQL float). A decimal or
                    // real column would throw here, and the whole row would map to null.
                    obj.ProductPrice = (double)dr["ProductPrice"];
                }
				// ProductUnit VarChar
				if(dr["ProductUnit"] != null && !System.DBNull.Value.Equals(dr["ProductUnit"])) {
                    obj.ProductUnit = (string)dr["ProductUnit"];
                }
				// ProductDescr VarChar
				if(dr["ProductDescr"] != null && !System.DBNull.Value.Equals(dr["ProductDescr"])) {
                    obj.ProductDescr = (string)dr["ProductDescr"];
                }
				// CreateTime DateTime
				if(dr["CreateTime"] != null && !System.DBNull.Value.Equals(dr["CreateTime"])) {
                    obj.CreateTime = (DateTime)dr["CreateTime"];
                }
				return obj;
			} catch(Exception e) {
				LogService.Write("GetProductFromDataReader for Products");
                LogService.Write(e.Message);
				return null;
			}
		}

		/// <summary>
		/// Looks up one product by key with a parameterised query. Returns null both when no row
		/// matches and when anything fails, so the result alone cannot tell the two cases apart.
		/// </summary>
		public Product GetProduct(int ProductID)
		{
			SqlConnection conn = null;
			try
			{ 
				Product obj = null;

				// Create a connection
				conn = new SqlConnection(connstr);
				conn.Open();
    
				// Create and execute a command
				string sql = "select * from Products where ProductID=@ProductID";
				SqlCommand cmd = new SqlCommand(sql,conn);
				// This Add overload takes the value as an object and infers the SQL type from it,
				// here an int.
				cmd.Parameters.Add("@ProductID",ProductID);

				SqlDataReader dr = cmd.ExecuteReader();
				// Only the first row is read; any further rows with the same ProductID are
				// ignored.
				if(dr.Read())
				{
					obj = GetProductFromDataReader(dr);
				}
				dr.Close();

				// Close the connection
				conn.Close();
				conn.Dispose();

				return obj;
			}
			catch (Exception e)
			{
				// conn is still null only if the SqlConnection constructor itself threw, for
				// example on a malformed connstr. The check keeps the catch block from throwing a
				// NullReferenceException of its own.
				if(conn!=null) conn.Dispose();
				LogService.Write("GetProduct(int ProductID)");
                LogService.Write(e.Message);
				return null;
			}
		}

        /// <summary>
        /// Lists every product sorted by OrderBy, or by ProductName when OrderBy is empty or
        /// IsSafeOrderBy rejects it. An OrderDesc above zero sorts descending; zero or a negative
        /// value keeps ascending order.
        /// </summary>
        public ArrayList FindProducts(string OrderBy,int OrderDesc) {
			SqlConnection conn = null;
			try {
				ArrayList theProducts = new ArrayList();
	
				// Create a connection
				conn = new SqlConnection(connstr);
				
				conn.Open();
				string sql;
				// OrderBy is pasted into the SQL text because a sort column cannot be passed as a
				// parameter. Only text that IsSafeOrderBy accepts gets that far. Example:
				// "ProductPrice" gives "select * from Products order by ProductPrice".
				if(OrderBy=="" || !IsSafeOrderBy(OrderBy)){
                    sql = "select * from Products order by ProductName";
                }
				else{
                    sql = "select * from Products order by " + OrderBy;
                }
				if(OrderDesc>0){
                    // " desc" attaches only to the last sort key. If IsSafeOrderBy accepts
                    // "ProductTypeID, ProductPrice" and OrderDesc is 1, types sort ascending and
                    // prices sort descending within each type.
                    sql = sql + " desc";
                }
				SqlCommand cmd = new SqlCommand( sql,conn);
				SqlDataReader dr = cmd.ExecuteReader();
				while(dr.Read()){
					Product obj = GetProductFromDataReader(dr);
					// Rows that fail to map come back as null and are left out, so the list can be
					// shorter than the number of rows the query returned.
					if(obj!=null)
						theProducts.Add(obj);
				}
				dr.Close();

				// Close the connection
				conn.Close();
				conn.Dispose();

				return theProducts;
			}
			catch (Exception e)
			{
				if(conn!=null) conn.Dispose();
				LogService.Write("FindProducts()");
                LogService.Write(e.Message);
				return null;
			}
		}
 
        /// <summary>
        /// Searches products by any mix of three filters joined with "and". A filter is off when
        /// ProductTypeID is 0 or a string is empty. With all three off there is no where clause and
        /// every product comes back, in no set order.
        /// </summary>
        public ArrayList FindProducts(string ProductName, string ProductCode,int ProductTypeID) {
			SqlConnection conn = null;
			try {
				ArrayList theProducts = new ArrayList();
	
				// Create a connection
				conn = new SqlConnection(connstr);
				
				conn.Open();
				string sql;
				string strWhere="";

				// ProductTypeID is an int, so concatenating it adds only digits; 0 means any type.
				if(ProductTypeID!=0){
					strWhere+=" ProductTypeID="+ProductTypeID;
				}

				// Each later clause adds " and " only when an earlier clause is already present.
				// Example: type 3, name "pen" and code "" give " ProductTypeID=3 and ProductName
				// like @ProductName ".
				if(ProductName!=""){
					if(strWhere!="")
						strWhere=strWhere+" and ProductName like @ProductName ";
					else
						strWhere=strWhere+" ProductName like @ProductName ";
				}

				if(ProductCode!=""){
					if(strWhere!="")
						strWhere=strWhere+" and ProductCode like @ProductCode ";
					else
						strWhere=strWhere+" ProductCode like @ProductCode ";
				}
	
				sql = "select * from Products";
				if(strWhere!=""){
					sql = sql+" where "+strWhere;
				}
				
				SqlCommand cmd = new SqlCommand( sql,conn);
				// Parameters are added under the same tests that put their names into strWhere, so
				// every placeholder has a value and no parameter is extra. Wrapping the value in %
				// matches it anywhere in the column: "pen" becomes "%pen%". A % or _ typed by the
				// user keeps its LIKE meaning.
				if(ProductName!=""){
					// A null ProductName passes the test above, and "%" + null + "%" is "%%",
					// which matches every non-NULL name.
					cmd.Parameters.Add("@ProductName","%"+ProductName+"%");
				}
				if(ProductCode!=""){
					cmd.Parameters.Add("@ProductCode","%"+ProductCode+"%");
				}
				SqlDataReader dr = cmd.ExecuteReader();
				while(dr.Read()){
					Product obj = GetProductFromDataReader(dr);
					if(obj!=null)
						theProducts.Add(obj);
				}
				dr.Close();

				// Close the connection
				conn.Close();
				conn.Dispose();

				return theProducts;
			}
			catch (Exception e)
			{
				if(conn!=null) conn.Dispose();
				LogService.Write("FindProducts(string ProductName, string ProductCode,int ProductTypeID)");
                LogService.Write(e.Message);
				return null;
			}
		}

        /// <summary>
        /// Returns, as a list, the products whose ProductID equals that of order OrderID. Sorting
        /// follows the same rules as FindProducts(OrderBy, OrderDesc).
        /// </summary>
        public ArrayList FindProducts(string OrderBy,int OrderDesc,int OrderID) {
			SqlConnection conn = null;
			try {
				int ProductID=0;
				// GetOrder runs before this method opens its own connection. If no order is found,
				// ProductID stays 0, and the query then matches only a product whose ID is 0.
				Order theOrder = GetOrder(OrderID);
				if(theOrder!=null){
                    ProductID = theOrder.ProductID;
                }

				ArrayList theProducts = new ArrayList();
	
				// Create a connection
				conn = new SqlConnection(connstr);
				

				conn.Open();
				string sql;
				if(OrderBy=="" || !IsSafeOrderBy(OrderBy)){
                    sql = "select * from Products where ProductID=@ProductID order by ProductName";
                }
				else{
                    sql = "select * from Products where ProductID=@ProductID order by " + OrderBy;
                }
				if(OrderDesc>0){
                    sql = sql + " desc";
                }
				SqlCommand cmd = new SqlCommand( sql,conn);
				// The product filter is a parameter, while the sort text was chosen by the same
				// IsSafeOrderBy test as in the other overload.
				cmd.Parameters.Add("@ProductID",ProductID);

				SqlDataReader dr = cmd.ExecuteReader();
				while(dr.Read())
				{
					Product obj = GetProductFromDataReader(dr);
					if(obj!=null)
						theProducts.Add(obj);
				}
				dr.Close();

				// Close the connection
				conn.Close();
				conn.Dispose();

				return theProducts;
			}
			catch (Exception e)
			{
				if(conn!=null) conn.Dispose();
				LogService.Write("FindProducts(string OrderBy, int OrderDesc,int OrderID)");
                LogService.Write(e.Message);
				return null;
			}
		}
 
        /// <summary>
        /// Inserts a product type with only its name. ProductTypeID is not in the column list, so
        /// the table sets the key, and theProductType.ProductTypeID is not updated by this call.
        /// </summary>
        public bool AddProductType(ProductType theProductType) {
			SqlConnection conn = null;
			try {
				// Create a connection
				conn = new SqlConnection(connstr);
				conn.Open();
    
				// Create and execute a command
				string sql = "insert into ProductType (ProductTypeName) values (@ProductTypeName)";
				SqlCommand cmd = new SqlCommand(sql,conn);

				cmd.Parameters.Add("@ProductTypeName",theProductType.ProductTypeName);
				cmd.ExecuteNonQuery();

				// Close the connection
				conn.Close();
				conn.Dispose();
				return true;
			}
			catch (Exception e)
			{
				if(conn!=null) conn.Dispose();
				LogService.Write("AddProductType(ProductType theProductType)");
                LogService.Write(e.Message);
				return false;
			}
		}

		/// <summary>
		/// Renames the type whose ProductTypeID matches. Returns true even when no row matches,
		/// because the row count from ExecuteNonQuery is not checked; false means an exception
		/// occurred.
		/// </summary>
		public bool UpdateProductType(ProductType theProductType) {
			SqlConnection conn = null;
			try {
				// Create a connection
				conn = new SqlConnection(connstr);
				conn.Open();
    
				// Create and execute a command
				string sql = "update ProductType set ProductTypeName=@ProductTypeName where ProductTypeID=@ProductTypeID";
				SqlCommand cmd = new SqlCommand(sql,conn);
				// The order in which parameters are added does not matter, since SqlClient binds
				// @-named parameters by name.
				cmd.Parameters.Add("@ProductTypeID",theProductType.ProductTypeID);
				cmd.Parameters.Add("@ProductTypeName",theProductType.ProductTypeName);
				cmd.ExecuteNonQuery();

				// Close the connection
				conn.Close();
				conn.Dispose();
				return true;
			}
			catch (Exception e)
			{
				if(conn!=null) conn.Dispose();
				LogService.Write("UpdateProductType(ProductType theProductType)");
                LogService.Write(e.Message);
				return false;
			}
		}
 
        /// <summary>
        /// Deletes one type by key. Products that still hold this ProductTypeID are not touched by
        /// this method. As in the other delete methods, true means no exception, not that a row was
        /// removed.
        /// </summary>
        public bool DelProductType(int ProductTypeID) {
			SqlConnection conn = null;
			try {
				// Create a connection
				conn = new SqlConnection(connstr);
				conn.Open();
    
				// Create and execute a command
				string sql = "delete from ProductType where ProductTypeID=@ProductTypeID";
				SqlCommand cmd = new SqlCommand(sql,conn);
				cmd.Parameters.Add("@ProductTypeID",ProductTypeID);
				cmd.ExecuteNonQuery();

				// Close the connection
				conn.Close();
				conn.Dispose();
				return true;
			}
			catch (Exception e)
			{
				if(conn!=null) conn.Dispose();
				LogService.Write("DelProductType(int ProductTypeID)");
                LogService.Write(e.Message);
				return false;
			}
		}

        /// <summary>
        /// Uses the same mapping rules as GetProductFromDataReader: NULL columns keep the new
        /// object's value, and any read or cast error gives null.
        /// </summary>
        public ProductType GetProductTypeFromDataReader(SqlDataReader dr)
		{
			try
			{
				ProductType obj = new ProductType();

				// ProductTypeID Int4
				if(dr["ProductTypeID"] != null && !System.DBNull.Value.Equals(dr["ProductTypeID"])){
                    obj.ProductTypeID = (int)dr["ProductTypeID"];
                }
				// ProductTypeName VarChar
				if(dr["ProductTypeName"] != null && !System.DBNull.Value.Equals(dr["ProductTypeName"])){
                    obj.ProductTypeName = (string)dr["ProductTypeName"];
                }
				return obj;
			}
			catch(Exception e)
			{
				LogService.Write("GetProductTypeFromDataReader for ProductType");
                LogService.Write(e.Message);
				return null;
			}
		}

		/// <summary>
		/// Returns the first ProductType row with this key, or null when there is none or on
		/// failure.
		/// </summary>
		public ProductType GetProductType(int ProductTypeID)
		{
			SqlConnection conn = null;
			try
			{ 
				ProductType obj = null;

				// Create a connection
				conn = new SqlConnection(connstr);
				conn.Open();
    
				// Create and execute a command
				string sql = "select * from ProductType where ProductTypeID=@ProductTypeID";
				SqlCommand cmd = new SqlCommand(sql,conn);
				cmd.Parameters.Add("@ProductTypeID",ProductTypeID);

				SqlDataReader dr = cmd.ExecuteReader();
				if(dr.Read())
				{
					obj = GetProductTypeFromDataReader(dr);
				}
				dr.Close();

				// Close the connection
				conn.Close();
				conn.Dispose();

				return obj;
			}
			catch (Exception e)
			{
				if(conn!=null) conn.Dispose();
				LogService.Write("GetProductType(int ProductTypeID)");
                LogService.Write(e.Message);
				return null;
			}
		}

        /// <summary>
        /// Returns all product types, unfiltered and unsorted. An empty table gives an empty list,
        /// and an error gives null.
        /// </summary>
        public ArrayList FindProductType() {
			SqlConnection conn = null;
			try {
				ArrayList theProductTypes = new ArrayList();
	
				// Create a connection
				conn = new SqlConnection(connstr);
				
				conn.Open();
				string sql;
				
				sql = "select * from ProductType";
			
				SqlCommand cmd = new SqlCommand( sql,conn);
				SqlDataReader dr = cmd.ExecuteReader();
				while(dr.Read())
				{
					ProductType obj = GetProductTypeFromDataReader(dr);
					if(obj!=null)
						theProductTypes.Add(obj);
				}
				dr.Close();

				// Close the connection
				conn.Close();
				conn.Dispose();

				return theProductTypes;
			}
			catch (Exception e)
			{
				if(conn!=null) conn.Dispose();
				LogService.Write("FindProductType()");
                LogService.Write(e.Message);
				return null;
			}
		}

        /// <summary>
        /// Inserts a receivable with all eleven columns, including ReceivableID taken from
        /// theReceivable, so the caller supplies the key.
        /// </summary>
        public bool AddReceivable(Receivable theReceivable) {
			SqlConnection conn = null;
			try {
				// Create a connection
				conn = new SqlConnection(connstr);
				conn.Open();
    
				// Create and execute a command
				string sql = "insert into Receivables (ReceivableID, OrderID, ReceivableAmount, ReceivableBeginTime, ReceivableFinishTimeEstimated, ReceivableDeadline, ReceivableFinished, ReceivableFinishAmount, ReceivableFinishTime, EmployeeID, CreateTime) values (@ReceivableID, @OrderID, @ReceivableAmount, @ReceivableBeginTime, @ReceivableFinishTimeEstimated, @ReceivableDeadline, @ReceivableFinished, @ReceivableFinishAmount, @ReceivableFinishTime, @EmployeeID, @CreateTime)";
				SqlCommand cmd = new SqlCommand(sql,conn);
				cmd.Parameters.Add("@ReceivableID",theReceivable.ReceivableID);
				cmd.Parameters.Add("@OrderID",theReceivable.OrderID);
				cmd.Parameters.Add("@ReceivableAmount",theReceivable.ReceivableAmount);
				cmd.Parameters.Add("@ReceivableBeginTime",theReceivable.ReceivableBeginTime);
				cmd.Parameters.Add("@ReceivableFinishTimeEstimated",theReceivable.ReceivableFinishTimeEstimated);
				cmd.Parameters.Add("@ReceivableDeadline",theReceivable.ReceivableDeadline);
				// ReceivableFinished is stored as an int (the reader casts it back to int), not as
				// a bool.
				cmd.Parameters.Add("@ReceivableFinished",theReceivable.ReceivableFinished);
				cmd.Parameters.Add("@ReceivableFinishAmount",theReceivable.ReceivableFinishAmount);
				cmd.Parameters.Add("@ReceivableFinishTime",theReceivable.ReceivableFinishTime);
				cmd.Parameters.Add("@EmployeeID",theReceivable.EmployeeID);
				cmd.Parameters.Add("@CreateTime",theReceivable.CreateTime);
				cmd.ExecuteNonQuery();

				// Close the connection
				conn.Close();
				conn.Dispose();
				return true;
			}
			catch (Exception e)
			{
				if(conn!=null) conn.Dispose();
				LogService.Write("AddReceivable(Receivable theReceivable)");
                LogService.Write(e.Message);
				return false;
			}
		}

		/// <summary>
		/// Overwrites every column of the matching row, CreateTime included, with the values in
		/// theReceivable. Any property the caller left at its default is written as that default,
		/// so a partly filled object erases stored data.
		/// </summary>
		public bool UpdateReceivable(Receivable theReceivable) {
			SqlConnection conn = null;
			try {
				// Create a connection
				conn = new SqlConnection(connstr);
				conn.Open();
    
				// Create and execute a command
				string sql = "update Receivables set OrderID=@OrderID, ReceivableAmount=@ReceivableAmount, ReceivableBeginTime=@ReceivableBeginTime, ReceivableFinishTimeEstimated=@ReceivableFinishTimeEstimated, ReceivableDeadline=@ReceivableDeadline, ReceivableFinished=@ReceivableFinished, ReceivableFinishAmount=@ReceivableFinishAmount, ReceivableFinishTime=@ReceivableFinishTime, EmployeeID=@EmployeeID, CreateTime=@CreateTime where ReceivableID=@ReceivableID";
				SqlCommand cmd = new SqlCommand(sql,conn);
				// ReceivableID serves only as the key in the where clause; this update cannot
				// change it.
				cmd.Parameters.Add("@ReceivableID",theReceivable.ReceivableID);
				cmd.Parameters.Add("@OrderID",theReceivable.OrderID);
				cmd.Parameters.Add("@ReceivableAmount",theReceivable.ReceivableAmount);
				cmd.Parameters.Add("@ReceivableBeginTime",theReceivable.ReceivableBeginTime);
				cmd.Parameters.Add("@ReceivableFinishTimeEstimated",theReceivable.ReceivableFinishTimeEstimated);
				cmd.Parameters.Add("@ReceivableDeadline",theReceivable.ReceivableDeadline);
				cmd.Parameters.Add("@ReceivableFinished",theReceivable.ReceivableFinished);
				cmd.Parameters.Add("@ReceivableFinishAmount",theReceivable.ReceivableFinishAmount);
				cmd.Parameters.Add("@ReceivableFinishTime",theReceivable.ReceivableFinishTime);
				cmd.Parameters.Add("@EmployeeID",theReceivable.EmployeeID);
				cmd.Parameters.Add("@CreateTime",theReceivable.CreateTime);
				cmd.ExecuteNonQuery();

				// Close the connection
				conn.Close();
				conn.Dispose();
				return true;
			}
			catch (Exception e)
			{
				if(conn!=null) conn.Dispose();
				LogService.Write("UpdateReceivable(Receivable theReceivable)");
                LogService.Write(e.Message);
				return false;
			}
		}
 
        /// <summary>
        /// Deletes by key; returns true whenever no exception occurs, including when no row had
        /// that ID.
        /// </summary>
        public bool DelReceivable(int ReceivableID) {
			SqlConnection conn = null;
			try {
				// Create a connection
				conn = new SqlConnection(connstr);
				conn.Open();
    
				// Create and execute a command
				string sql = "delete from Receivables where ReceivableID=@ReceivableID";
				SqlCommand cmd = new SqlCommand(sql,conn);
				cmd.Parameters.Add("@ReceivableID",ReceivableID);
				cmd.ExecuteNonQuery();

				// Close the connection
				conn.Close();
				conn.Dispose();
				return true;
			}
			catch (Exception e)
			{
				if(conn!=null) conn.Dispose();
				LogService.Write("DelReceivable(int ReceivableID)");
                LogService.Write(e.Message);
				return false;
			}
		}

        /// <summary>
        /// The casts need exactly int, double and DateTime, as the column comments show. A mismatch
        /// in any one column makes the whole receivable null.
        /// </summary>
        public Receivable GetReceivableFromDataReader(SqlDataReader dr)
		{
			try
			{
				Receivable obj = new Receivable();

				// ReceivableID Int4
				if(dr["ReceivableID"] != null && !System.DBNull.Value.Equals(dr["ReceivableID"])){
                    obj.ReceivableID = (int)dr["ReceivableID"];
                }
				// OrderID Int4
				if(dr["OrderID"] != null && !System.DBNull.Value.Equals(dr["OrderID"])){
                    obj.OrderID = (int)dr["OrderID"];
                }
				// ReceivableAmount Float8
				if(dr["ReceivableAmount"] != null && !System.DBNull.Value.Equals(dr["ReceivableAmount"])){
                    obj.ReceivableAmount = (double)dr["ReceivableAmount"];
                }
				// ReceivableBeginTime DateTime
				if(dr["ReceivableBeginTime"] != null && !System.DBNull.Value.Equals(dr["ReceivableBeginTime"])){
                    obj.ReceivableBeginTime = (DateTime)dr["ReceivableBeginTime"];
                }
				// ReceivableFinishTimeEstimated DateTime
				if(dr["ReceivableFinishTimeEstimated"] != null && !System.DBNull.Value.Equals(dr["ReceivableFinishTimeEstimated"])){
                    obj.ReceivableFinishTimeEstimated = (DateTime)dr["ReceivableFinishTimeEstimated"];
                }
				// ReceivableDeadline DateTime
				if(dr["ReceivableDeadline"] != null && !System.DBNull.Value.Equals(dr["ReceivableDeadline"])){
                    obj.ReceivableDeadline = (DateTime)dr["ReceivableDeadline"];
                }
				// ReceivableFinished Int4
				if(dr["ReceivableFinished"] != null && !System.DBNull.Value.Equals(dr["ReceivableFinished"])){
                    obj.ReceivableFinished = (int)dr["ReceivableFinished"];
                }
				// ReceivableFinishAmount Float8
				if(dr["ReceivableFinishAmount"] != null && !System.DBNull.Value.Equals(dr["ReceivableFinishAmount"])){
                    obj.ReceivableFinishAmount = (double)dr["ReceivableFinishAmount"];
                }
				// ReceivableFinishTime DateTime
				if(dr["ReceivableFinishTime"] != null && !System.DBNull.Value.Equals(dr["ReceivableFinishTime"])){
                    obj.ReceivableFinishTime = (DateTime)dr["ReceivableFinishTime"];
                }
				// EmployeeID Int4
				if(dr["EmployeeID"] != null && !System.DBNull.Value.Equals(dr["EmployeeID"])){
                    obj.EmployeeID = (int)dr["EmployeeID"];
                }
				// CreateTime DateTime
				if(dr["CreateTime"] != null && !System.DBNull.Value.Equals(dr["CreateTime"])){
                    obj.CreateTime = (DateTime)dr["CreateTime"];
                }
				return obj;
			}
			catch(Exception e)
			{
				LogService.Write("GetReceivableFromDataReader for Receivables");
                LogService.Write(e.Message);
				return null;
			}
		}

		/// <summary>
		/// Returns the first receivable with this key, or null when none matches or on failure.
		/// </summary>
		public Receivable GetReceivable(int ReceivableID)
		{
			SqlConnection conn = null;
			try
			{ 
				Receivable obj = null;

				// Create a connection
				conn = new SqlConnection(connstr);
				conn.Open();
    
				// Create and execute a command
				string sql = "select * from Receivables where ReceivableID=@ReceivableID";
				SqlCommand cmd = new SqlCommand(sql,conn);
				cmd.Parameters.Add("@ReceivableID",ReceivableID);

				SqlDataReader dr = cmd.ExecuteReader();
				if(dr.Read())
				{
					obj = GetReceivableFromDataReader(dr);
				}
				dr.Close();

				// Close the connection
				conn.Close();
				conn.Dispose();

				return obj;
			}
			catch (Exception e)
			{
				if(conn!=null) conn.Dispose();
				LogService.Write("GetReceivable(int ReceivableID)");
                LogService.Write(e.Message);
				return null;
			}
		}

        /// <summary>
        /// Loads every receivable with no filter or sort; unreadable rows are skipped, and an error
        /// returns null.
        /// </summary>
        public ArrayList FindReceivables() {
			SqlConnection conn = null;
			try {
				ArrayList theReceivables = new ArrayList();
	
				// Create a connection
				conn = new SqlConnection(connstr);
				
				conn.Open();
				string sql;
				
				sql = "select * from Receivables";
				
				SqlCommand cmd = new SqlCommand( sql,conn);
				SqlDataReader dr = cmd.ExecuteReader();
				while(dr.Read())
				{
					Receivable obj = GetReceivableFromDataReader(dr);
					if(obj!=null)
						theReceivables.Add(obj);
				}
				dr.Close();

				// Close the connection
				conn.Close();
				conn.Dispose();

				return theReceivables;
			}
			catch (Exception e)
			{
				if(conn!=null) conn.Dispose();
				LogService.Write("FindReceivables()");
                LogService.Write(e.Message);
				return null;
			}
		}

        /// <summary>
        /// Inserts a task. TaskID is not in the column list, so theTask.TaskID is ignored, the
        /// table sets the new row's TaskID, and that key is not copied back to theTask.
        /// </summary>
        public bool AddTask(Task theTask) {
			SqlConnection conn = null;
			try {
				// Create a connection
				conn = new SqlConnection(connstr);
				conn.Open();
    
				// Create and execute a command
				string sql = "insert into CrmTasks (TaskTitle, OpportunityID, TaskDeadline, TaskMemo, EmployeeID, TaskState, TaskBegin, TaskEnd, CreateTime) values (@TaskTitle, @OpportunityID, @TaskDeadline, @TaskMemo, @EmployeeID, @TaskState, @TaskBegin, @TaskEnd, @CreateTime)";
				SqlCommand cmd = new SqlCommand(sql,conn);
				cmd.Parameters.Add("@TaskTitle",theTask.TaskTitle);
				cmd.Parameters.Add("@OpportunityID",theTask.OpportunityID);
				cmd.Parameters.Add("@TaskDeadline",theTask.TaskDeadline);
				cmd.Parameters.Add("@TaskMemo",theTask.TaskMemo);
				cmd.Parameters.Add("@EmployeeID",theTask.EmployeeID);
				cmd.Parameters.Add("@TaskState",theTask.TaskState);
				cmd.Parameters.Add("@TaskBegin",theTask.TaskBegin);
				cmd.Parameters.Add("@TaskEnd",theTask.TaskEnd);
				cmd.Parameters.Add("@CreateTime",theTask.CreateTime);
				cmd.ExecuteNonQuery();

				// Close the connection
				conn.Close();
				conn.Dispose();
				return true;
			}
			catch (Exception e)
			{
				if(conn!=null) conn.Dispose();
				LogService.Write("AddTask(Task theTask)");
                LogService.Write(e.Message);
				return false;
			}
		}

		/// <summary>
		/// Rewrites all nine data columns, CreateTime included, of the row whose TaskID matches.
		/// The object passed in should be fully loaded, for example from GetTask.
		/// </summary>
		public bool UpdateTask(Task theTask) {
			SqlConnection conn = null;
			try {
				// Create a connection
				conn = new SqlConnection(connstr);
				conn.Open();
    
				// Create and execute a command
				string sql = "update CrmTasks set TaskTitle=@TaskTitle, OpportunityID=@OpportunityID, TaskDeadline=@TaskDeadline, TaskMemo=@TaskMemo, EmployeeID=@EmployeeID, TaskState=@TaskState, TaskBegin=@TaskBegin, TaskEnd=@TaskEnd, CreateTime=@CreateTime where TaskID=@TaskID";
				SqlCommand cmd = new SqlCommand(sql,conn);
				cmd.Parameters.Add("@TaskID",theTask.TaskID);
				cmd.Parameters.Add("@TaskTitle",theTask.TaskTitle);
				cmd.Parameters.Add("@OpportunityID",theTask.OpportunityID);
				cmd.Parameters.Add("@TaskDeadline",theTask.TaskDeadline);
				cmd.Parameters.Add("@TaskMemo",theTask.TaskMemo);
				cmd.Parameters.Add("@EmployeeID",theTask.EmployeeID);
				// This is the int TaskState property of the task, not the TaskState type handled
				// by AddTaskState.
				cmd.Parameters.Add("@TaskState",theTask.TaskState);
				cmd.Parameters.Add("@TaskBegin",theTask.TaskBegin);
				cmd.Parameters.Add("@TaskEnd",theTask.TaskEnd);
				cmd.Parameters.Add("@CreateTime",theTask.CreateTime);
				cmd.ExecuteNonQuery();

				// Close the connection
				conn.Close();
				conn.Dispose();
				return true;
			}
			catch (Exception e)
			{
				if(conn!=null) conn.Dispose();
				LogService.Write("UpdateTask(Task theTask)");
                LogService.Write(e.Message);
				return false;
			}
		}
 
        /// <summary>
        /// Deletes one task by key; true means no exception, not that a row existed.
        /// </summary>
        public bool DelTask(int TaskID) {
			SqlConnection conn = null;
			try {
				// Create a connection
				conn = new SqlConnection(connstr);
				conn.Open();
    
				// Create and execute a command
				string sql = "delete from CrmTasks where TaskID=@TaskID";
				SqlCommand cmd = new SqlCommand(sql,conn);
				cmd.Parameters.Add("@TaskID",TaskID);
				cmd.ExecuteNonQuery();

				// Close the connection
				conn.Close();
				conn.Dispose();
				return true;
			}
			catch (Exception e)
			{
				if(conn!=null) conn.Dispose();
				LogService.Write("DelTask(int TaskID)");
                LogService.Write(e.Message);
				return false;
			}
		}

        /// <summary>
        /// Maps one CrmTasks row with the same NULL and error rules as the other readers.
        /// </summary>
        public Task GetTaskFromDataReader(SqlDataReader dr)
		{
			try
			{
				Task obj = new Task();

				// TaskID Int4
				if(dr["TaskID"] != null && !System.DBNull.Value.Equals(dr["TaskID"])){
                    obj.TaskID = (int)dr["TaskID"];
                }
				// TaskTitle VarChar
				if(dr["TaskTitle"] != null && !System.DBNull.Value.Equals(dr["TaskTitle"])){
                    obj.TaskTitle = (string)dr["TaskTitle"];
                }
				// OpportunityID Int4
				if(dr["OpportunityID"] != null && !System.DBNull.Value.Equals(dr["OpportunityID"])){
                    obj.OpportunityID = (int)dr["OpportunityID"];
                }
				// TaskDeadline DateTime
				if(dr["TaskDeadline"] != null && !System.DBNull.Value.Equals(dr["TaskDeadline"])){
                    obj.TaskDeadline = (DateTime)dr["TaskDeadline"];
                }
				// TaskMemo VarChar
				if(dr["TaskMemo"] != null && !System.DBNull.Value.Equals(dr["TaskMemo"])){
                    obj.TaskMemo = (string)dr["TaskMemo"];
                }
				// EmployeeID Int4
				if(dr["EmployeeID"] != null && !System.DBNull.Value.Equals(dr["EmployeeID"])){
                    obj.EmployeeID = (int)dr["EmployeeID"];
                }
				// TaskState Int4
				if(dr["TaskState"] != null && !System.DBNull.Value.Equals(dr["TaskState"])){
                    obj.TaskState = (int)dr["TaskState"];
                }
				// TaskBegin DateTime
				if(dr["TaskBegin"] != null && !System.DBNull.Value.Equals(dr["TaskBegin"])){
                    obj.TaskBegin = (DateTime)dr["TaskBegin"];
                }
				// TaskEnd DateTime
				if(dr["TaskEnd"] != null && !System.DBNull.Value.Equals(dr["TaskEnd"])){
                    obj.TaskEnd = (DateTime)dr["TaskEnd"];
                }
				// CreateTime DateTime
				if(dr["CreateTime"] != null && !System.DBNull.Value.Equals(dr["CreateTime"])){
                    obj.CreateTime = (DateTime)dr["CreateTime"];
                }
				return obj;
			}
			catch(Exception e)
			{
				LogService.Write("GetTaskFromDataReader for Tasks");
                LogService.Write(e.Message);
				return null;
			}
		}

		/// <summary>
		/// Returns the first CrmTasks row with this TaskID, or null when none matches or on
		/// failure.
		/// </summary>
		public Task GetTask(int TaskID)
		{
			SqlConnection conn = null;
			try
			{ 
				Task obj = null;

				// Create a connection
				conn = new SqlConnection(connstr);
				conn.Open();
    
				// Create and execute a command
				string sql = "select * from CrmTasks where TaskID=@TaskID";
				SqlCommand cmd = new SqlCommand(sql,conn);
				cmd.Parameters.Add("@TaskID",TaskID);

				SqlDataReader dr = cmd.ExecuteReader();
				if(dr.Read())
				{
					obj = GetTaskFromDataReader(dr);
				}
				dr.Close();

				// Close the connection
				conn.Close();
				conn.Dispose();

				return obj;
			}
			catch (Exception e)
			{
				if(conn!=null) conn.Dispose();
				LogService.Write("GetTask(int TaskID)");
                LogService.Write(e.Message);
				return null;
			}
		}

        /// <summary>
        /// Loads every task without filter or order; rows that fail to map are left out.
        /// </summary>
        public ArrayList FindTasks() {
			SqlConnection conn = null;
			try {
				ArrayList theTasks = new ArrayList();
	
				// Create a connection
				conn = new SqlConnection(connstr);
				
				conn.Open();
				string sql;
				
				sql = "select * from CrmTasks";
			
				SqlCommand cmd = new SqlCommand( sql,conn);
				SqlDataReader dr = cmd.ExecuteReader();
				while(dr.Read())
				{
					Task obj = GetTaskFromDataReader(dr);
					if(obj!=null)
						theTasks.Add(obj);
				}
				dr.Close();

				// Close the connection
				conn.Close();
				conn.Dispose();

				return theTasks;
			}
			catch (Exception e)
			{
				if(conn!=null) conn.Dispose();
				LogService.Write("FindTasks()");
                LogService.Write(e.Message);
				return null;
			}
		}

        /// <summary>
        /// Adds a named task state. As in AddProductType, only the name is sent, and TaskStateID
        /// comes from the table.
        /// </summary>
        public bool AddTaskState(TaskState theTaskState) {
			SqlConnection conn = null;
			try {
				// Create a connection
				conn = new SqlConnection(connstr);
				conn.Open();
    
				// Create and execute a command
				string sql = "insert into TaskState (TaskStateName) values (@TaskStateName)";
				SqlCommand cmd = new SqlCommand(sql,conn);

				cmd.Parameters.Add("@TaskStateName",theTaskState.TaskStateName);
				cmd.ExecuteNonQuery();

				// Close the connection
				conn.Close();
				conn.Dispose();
				return true;
			}
			catch (Exception e)
			{
				if(conn!=null) conn.Dispose();
				LogService.Write("AddTaskState(TaskState theTaskState)");
                LogService.Write(e.Message);
				return false;
			}
		}

		/// <summary>
		/// Renames the state with the matching TaskStateID. Returns true whenever no exception
		/// occurs, even if no row matched.
		/// </summary>
		public bool UpdateTaskState(TaskState theTaskState) {
			SqlConnection conn = null;
			try {
				// Create a connection
				conn = new SqlConnection(connstr);
				conn.Open();
    
				// Create and execute a command
				string sql = "update TaskState set TaskStateName=@TaskStateName where TaskStateID=@TaskStateID";
				SqlCommand cmd = new SqlCommand(sql,conn);
				cmd.Parameters.Add("@TaskStateID",theTaskState.TaskStateID);
				cmd.Parameters.Add("@TaskStateName",theTaskState.TaskStateName);
				cmd.ExecuteNonQuery();

				// Close the connection
				conn.Close();
				conn.Dispose();
				return true;
			}
			catch (Exception e)
			{
				if(conn!=null) conn.Dispose();
				LogService.Write("UpdateTaskState(TaskState theTaskState)");
                LogService.Write(e.Message);
				return false;
			}
		}
	}
}
