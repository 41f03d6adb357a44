/*
 * Reads and writes opportunities, the links between opportunities and contacts, three name tables
 * for opportunity rates, states and types, and order payments, against SQL Server through
 * System.Data.SqlClient. Each database call opens its own connection from connstr and disposes it
 * before returning, so no connection or reader is shared between calls. Add, Update and Del
 * methods run one parameterized statement and report success as a bool. Get methods read one row
 * by key, and Find methods read many rows into an ArrayList, both through a matching
 * FromDataReader method that turns a row into an object. Every method catches any exception, logs
 * its own signature and the message through LogService, and returns false or null instead of
 * throwing.
 */
using System; 
using System.Collections; 
using System.Data.SqlTypes;
using RaldeFen.Common;


namespace RaldeFen.CRM { 

	public partial class CRMMgr { 

		/// <summary>
		/// Returns the opportunities of one account on which any of the employee's security IDs has
		/// a Permissions row with UserRight above zero, sorted by the requested column. On failure
		/// it returns null rather than an empty list, so callers must tell "no rows" from "error"
		/// by checking for null.
		/// </summary>
		public ArrayList FindOpportunities(string OrderBy, int OrderDesc, int AccountID,string EmplID)
		{
			System.Data.SqlClient.SqlConnection conn = null;
			try {
				ArrayList al = new ArrayList();

        string SecurityID = "";
        // The security lookup runs inside the try block and before the connection opens, so a
        // failure in it is also logged and turned into a null result.
        SecurityID = this.GetSecurityIDByEmplID(EmplID);

				conn = new System.Data.SqlClient.SqlConnection(connstr);
				conn.Open();
				
				string sSQL;

        // The string is split on the three-character sequence quote, comma, quote; for example
        // "A','B" gives ["A", "B"]. A null result is swapped for an empty string so that Split
        // still returns one element, which keeps the IN list built below from ever being empty.
        string[] securityIDs = (SecurityID == null ? "" : SecurityID).Split(new string[] { "','" }, StringSplitOptions.None);
        string securityParams = "";
        // Builds one placeholder per split piece, separated by commas: two pieces give
        // "@SecurityID0, @SecurityID1". These names must match the ones bound after the command is
        // created, which use the same index scheme.
        for (int i = 0; i < securityIDs.Length; i++)
        {
          if (i > 0)
          {
            securityParams += ", ";
          }
          securityParams += "@SecurityID" + i;
        }

        // The subquery collects distinct opportunity IDs that have a matching permission with a
        // positive right, and the outer select returns each such opportunity once even when
        // several permission rows match it. Because the where clause filters on b's columns,
        // opportunities with no matching permission row are dropped despite the left join. The
        // subquery's parenthesis is left open here and is closed by whichever AccountID clause is
        // appended next.
        sSQL = "select * from Opportunities where OpportunityID in (select distinct a.OpportunityID from Opportunities a left join [Permissions] b on a.objectid=b.objectid where b.securityid in (" + securityParams + ") and b.UserRight>0 ";

        // A null or empty OrderBy falls back to sorting by OpportunityBegin.
        if (OrderBy == null || OrderBy == "")
        {
          sSQL += " and a.AccountID=@AccountID) order by OpportunityBegin";
        }
        else
        {
          // The column name is put in square brackets, and every closing bracket inside it is
          // doubled so it stays part of one bracketed identifier; for example "a]b" becomes
          // [a]]b]. A name that matches no column makes the query fail, and the method then
          // returns null.
          sSQL += " and a.AccountID=@AccountID) order by [" + OrderBy.Replace("]", "]]") + "]";
        }


        // Any positive OrderDesc reverses the sort, and zero or a negative value keeps it
        // ascending. This applies to the default OpportunityBegin sort as well.
        if (OrderDesc > 0)
        {
          sSQL += " desc";
        }

				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSQL, conn);
				// Values are bound with the same index as the placeholders built above, one per
				// split piece, so both loops must walk the same array.
				for (int i = 0; i < securityIDs.Length; i++)
				{
					cmd.Parameters.Add("@SecurityID" + i, securityIDs[i]);
				}
				// AccountID is bound once, and the subquery is the only place it is used.
				cmd.Parameters.Add("@AccountID", AccountID);
				System.Data.SqlClient.SqlDataReader dr = cmd.ExecuteReader();

				// Rows for which GetOpportunityFromDataReader returns null are skipped, so the
				// list can hold fewer items than the query returned rows without the caller being
				// told.
				while(dr.Read()){
					Opportunity oOpportunity = GetOpportunityFromDataReader(dr);
					if(oOpportunity != null){
            al.Add(oOpportunity);
					}
				}
				dr.Close();
				conn.Close();
				conn.Dispose();

				return al;
			} catch( Exception e ) {
				if(conn!=null) conn.Dispose();
				LogService.Write("FindOpportunities(string OrderBy, int OrderDesc, int AccountID,string EmplID)");
				LogService.Write(e.Message);
				return null;
			}
		}





		/// <summary>
		/// Inserts one link row for the pair of IDs. The affected-row count from ExecuteNonQuery is
		/// discarded, so true means only that no exception was thrown.
		/// </summary>
		public bool AddOpportunityContact(OpportunityContact theOpportunityContact)
		{
			System.Data.SqlClient.SqlConnection conn = null;
			try {
				conn = new System.Data.SqlClient.SqlConnection(connstr);
				conn.Open();

				string sSQL = "insert into OpportunityContact (OpportunityID, ContactID) values (@OpportunityID, @ContactID)";

				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSQL, conn);
				cmd.Parameters.Add("@OpportunityID", theOpportunityContact.OpportunityID);
				cmd.Parameters.Add("@ContactID", theOpportunityContact.ContactID);
				cmd.ExecuteNonQuery();
				conn.Close();
				conn.Dispose();

				return true;
			} catch( Exception e ) {
				if(conn!=null) conn.Dispose();
				LogService.Write("AddOpportunityContact(OpportunityContact theOpportunityContact)");
				LogService.Write(e.Message);
				return false;
			}
		}

		/// <summary>
		/// The set and where clauses use the same two parameters, so a matched row is rewritten
		/// with the values it already had. To move a link to another opportunity or contact, delete
		/// the old pair and add the new one.
		/// </summary>
		public bool UpdateOpportunityContact(OpportunityContact theOpportunityContact)
		{
			System.Data.SqlClient.SqlConnection conn = null;
			try {
				conn = new System.Data.SqlClient.SqlConnection(connstr);
				conn.Open();

				string sSQL = "update OpportunityContact set OpportunityID=@OpportunityID, ContactID=@ContactID where OpportunityID=@OpportunityID and ContactID=@ContactID";

				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSQL, conn);
				cmd.Parameters.Add("@OpportunityID", theOpportunityContact.OpportunityID);
				cmd.Parameters.Add("@ContactID", theOpportunityContact.ContactID);
				cmd.ExecuteNonQuery();
				conn.Close();
				conn.Dispose();

				return true;
			} catch( Exception e ) {
				if(conn!=null) conn.Dispose();
				LogService.Write("UpdateOpportunityContact(OpportunityContact theOpportunityContact)");
				LogService.Write(e.Message);
				return false;
			}
		}

		/// <summary>
		/// Removes the link named by both IDs. It returns true even when no row matched, because
		/// the affected-row count is ignored.
		/// </summary>
		public bool DelOpportunityContact( int OpportunityID, int ContactID )
		{
			System.Data.SqlClient.SqlConnection conn = null;
			try {
				conn = new System.Data.SqlClient.SqlConnection(connstr);
				conn.Open();

				string sSQL = "delete from OpportunityContact where OpportunityID=@OpportunityID and ContactID=@ContactID";
 
				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSQL, conn);
				cmd.Parameters.Add("@OpportunityID", OpportunityID);
				cmd.Parameters.Add("@ContactID", ContactID);

				cmd.ExecuteNonQuery();
				conn.Close();
				conn.Dispose();

				return true;
			} catch( Exception e ) {
				if(conn!=null) conn.Dispose();
				LogService.Write("DelOpportunityContact(int OpportunityID, int ContactID)");
				LogService.Write(e.Message);
				return false;
			}
		}

		/// <summary>
		/// Copies each column that is present and not DBNull onto a new object; a DBNull column
		/// leaves the property at whatever the OpportunityContact constructor sets. The casts unbox
		/// directly, so both columns must come back as int. Any other type throws, is logged here,
		/// and yields null, which GetOpportunityContact returns as "not found" and
		/// FindOpportunityContact skips.
		/// </summary>
		public OpportunityContact GetOpportunityContactFromDataReader(System.Data.SqlClient.SqlDataReader dr)
		{
			try {
				OpportunityContact theOpportunityContact = new OpportunityContact();
				if( dr["OpportunityID"] != null && !dr["OpportunityID"].Equals(System.DBNull.Value)){
					theOpportunityContact.OpportunityID = (int)dr["OpportunityID"];
				}
				if( dr["ContactID"] != null && !dr["ContactID"].Equals(System.DBNull.Value)){
					theOpportunityContact.ContactID = (int)dr["ContactID"];
				}

				return theOpportunityContact;
			} catch( Exception e ) {
				LogService.Write("GetOpportunityContactFromDataReader for OpportunityContact");
				LogService.Write(e.Message);
				return null;
			}
		}

		/// <summary>
		/// Looks up the link by both IDs and converts only the first row read. Null is returned
		/// when no row matches, when the conversion fails and when the query fails, so these cases
		/// look the same to the caller.
		/// </summary>
		public OpportunityContact GetOpportunityContact( int OpportunityID, int ContactID )
		{
			System.Data.SqlClient.SqlConnection conn = null;
			try {
				OpportunityContact theOpportunityContact = null;
				conn = new System.Data.SqlClient.SqlConnection(connstr);
				conn.Open();				

				string sSQL = "select * from OpportunityContact where OpportunityID=@OpportunityID and ContactID=@ContactID";

				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSQL, conn);
				cmd.Parameters.Add("@OpportunityID", OpportunityID);
				cmd.Parameters.Add("@ContactID", ContactID);
				System.Data.SqlClient.SqlDataReader dr = cmd.ExecuteReader();

				if(dr.Read()){
					theOpportunityContact = GetOpportunityContactFromDataReader(dr);
				}
				dr.Close();
				conn.Close();
				conn.Dispose();

				return theOpportunityContact;
			} catch( Exception e ) {
				if(conn!=null) conn.Dispose();
				LogService.Write( "GetOpportunityContact(int OpportunityID, int ContactID)" );
				LogService.Write(e.Message);
				return null;
			}
		}

		/// <summary>
		/// Returns every link row, with no filter and no ORDER BY, so the row order is whatever the
		/// server produces. An empty table gives an empty list, and an error gives null.
		/// </summary>
		public ArrayList FindOpportunityContact()
		{
			System.Data.SqlClient.SqlConnection conn = null;
			try {
				ArrayList al = new ArrayList();

				conn = new System.Data.SqlClient.SqlConnection(connstr);
				conn.Open();
				string sSQL = "select * from OpportunityContact";
				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSQL, conn);
				System.Data.SqlClient.SqlDataReader dr = cmd.ExecuteReader();

				while(dr.Read()){
					OpportunityContact oOpportunityContact = GetOpportunityContactFromDataReader(dr);
					if(oOpportunityContact != null){
						al.Add( oOpportunityContact );
					}
				}
				dr.Close();
				conn.Close();
				conn.Dispose();

				return al;
			} catch( Exception e ) {
				if(conn!=null) conn.Dispose();
				LogService.Write("FindOpportunityContact()");
				LogService.Write(e.Message);
				return null;
			}
		}

		/// <summary>
		/// Only the name is written. The ID on the passed object is neither sent nor updated from
		/// the new row, so the caller has to read the table again to learn the new record's ID.
		/// </summary>
		public bool AddOpportunityRate(OpportunityRate theOpportunityRate)
		{
			System.Data.SqlClient.SqlConnection conn = null;
			try {
				conn = new System.Data.SqlClient.SqlConnection(connstr);
				conn.Open();

				string sSQL = "insert into OpportunityRate (OpportunityRateName) values (@OpportunityRateName)";

				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSQL, conn);
				cmd.Parameters.Add("@OpportunityRateName", theOpportunityRate.OpportunityRateName);
				cmd.ExecuteNonQuery();
				conn.Close();
				conn.Dispose();

				return true;
			} catch( Exception e ) {
				if(conn!=null) conn.Dispose();
				LogService.Write("AddOpportunityRate(OpportunityRate theOpportunityRate)");
				LogService.Write(e.Message);
				return false;
			}
		}

		/// <summary>
		/// The row is chosen by the object's OpportunityRateID, and only its name changes. An ID
		/// that matches no row still returns true.
		/// </summary>
		public bool UpdateOpportunityRate(OpportunityRate theOpportunityRate)
		{
			System.Data.SqlClient.SqlConnection conn = null;
			try {
				conn = new System.Data.SqlClient.SqlConnection(connstr);
				conn.Open();

				string sSQL = "update OpportunityRate set OpportunityRateName=@OpportunityRateName where OpportunityRateID=@OpportunityRateID";

				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSQL, conn);
				cmd.Parameters.Add("@OpportunityRateID", theOpportunityRate.OpportunityRateID);
				cmd.Parameters.Add("@OpportunityRateName", theOpportunityRate.OpportunityRateName);
				cmd.ExecuteNonQuery();
				conn.Close();
				conn.Dispose();

				return true;
			} catch( Exception e ) {
				if(conn!=null) conn.Dispose();
				LogService.Write("UpdateOpportunityRate(OpportunityRate theOpportunityRate)");
				LogService.Write(e.Message);
				return false;
			}
		}

		/// <summary>
		/// Returns true whether or not a row with this ID existed.
		/// </summary>
		public bool DelOpportunityRate( int OpportunityRateID )
		{
			System.Data.SqlClient.SqlConnection conn = null;
			try {
				conn = new System.Data.SqlClient.SqlConnection(connstr);
				conn.Open();

				string sSQL = "delete from OpportunityRate where OpportunityRateID=@OpportunityRateID";
 
				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSQL, conn);
				cmd.Parameters.Add("@OpportunityRateID", OpportunityRateID);

				cmd.ExecuteNonQuery();
				conn.Close();
				conn.Dispose();

				return true;
			} catch( Exception e ) {
				if(conn!=null) conn.Dispose();
				LogService.Write("DelOpportunityRate(int OpportunityRateID)");
				LogService.Write(e.Message);
				return false;
			}
		}

		/// <summary>
		/// The ID must unbox as int and the name as string. A DBNull column leaves that property at
		/// its constructor value, and a type mismatch makes the whole row null.
		/// </summary>
		public OpportunityRate GetOpportunityRateFromDataReader(System.Data.SqlClient.SqlDataReader dr)
		{
			try {
				OpportunityRate theOpportunityRate = new OpportunityRate();
				if( dr["OpportunityRateID"] != null && !dr["OpportunityRateID"].Equals(System.DBNull.Value)){
					theOpportunityRate.OpportunityRateID = (int)dr["OpportunityRateID"];
				}
				if( dr["OpportunityRateName"] != null && !dr["OpportunityRateName"].Equals(System.DBNull.Value)){
					theOpportunityRate.OpportunityRateName = (string)dr["OpportunityRateName"];
				}

				return theOpportunityRate;
			} catch( Exception e ) {
				LogService.Write("GetOpportunityRateFromDataReader for OpportunityRate");
				LogService.Write(e.Message);
				return null;
			}
		}

		/// <summary>
		/// Converts the first row matching the ID. Null means the row was not found or the call
		/// failed.
		/// </summary>
		public OpportunityRate GetOpportunityRate( int OpportunityRateID )
		{
			System.Data.SqlClient.SqlConnection conn = null;
			try {
				OpportunityRate theOpportunityRate = null;
				conn = new System.Data.SqlClient.SqlConnection(connstr);
				conn.Open();				

				string sSQL = "select * from OpportunityRate where OpportunityRateID=@OpportunityRateID";

				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSQL, conn);
				cmd.Parameters.Add("@OpportunityRateID", OpportunityRateID);
				System.Data.SqlClient.SqlDataReader dr = cmd.ExecuteReader();

				if(dr.Read()){
					theOpportunityRate = GetOpportunityRateFromDataReader(dr);
				}
				dr.Close();
				conn.Close();
				conn.Dispose();

				return theOpportunityRate;
			} catch( Exception e ) {
				if(conn!=null) conn.Dispose();
				LogService.Write( "GetOpportunityRate(int OpportunityRateID)" );
				LogService.Write(e.Message);
				return null;
			}
		}

		/// <summary>
		/// Returns all rates in server order, leaving out rows whose conversion returned null.
		/// </summary>
		public ArrayList FindOpportunityRate()
		{
			System.Data.SqlClient.SqlConnection conn = null;
			try {
				ArrayList al = new ArrayList();

				conn = new System.Data.SqlClient.SqlConnection(connstr);
				conn.Open();
				string sSQL = "select * from OpportunityRate";
				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSQL, conn);
				System.Data.SqlClient.SqlDataReader dr = cmd.ExecuteReader();

				while(dr.Read()){
					OpportunityRate oOpportunityRate = GetOpportunityRateFromDataReader(dr);
					if(oOpportunityRate != null){
						al.Add( oOpportunityRate );
					}
				}
				dr.Close();
				conn.Close();
				conn.Dispose();

				return al;
			} catch( Exception e ) {
				if(conn!=null) conn.Dispose();
				LogService.Write("FindOpportunityRate()");
				LogService.Write(e.Message);
				return null;
			}
		}

		/// <summary>
		/// Works like AddOpportunityRate for the state table: only the name is written, and the
		/// object's ID is not set afterwards.
		/// </summary>
		public bool AddOpportunityState(OpportunityState theOpportunityState)
		{
			System.Data.SqlClient.SqlConnection conn = null;
			try {
				conn = new System.Data.SqlClient.SqlConnection(connstr);
				conn.Open();

				string sSQL = "insert into OpportunityState (OpportunityStateName) values (@OpportunityStateName)";

				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSQL, conn);
				cmd.Parameters.Add("@OpportunityStateName", theOpportunityState.OpportunityStateName);
				cmd.ExecuteNonQuery();
				conn.Close();
				conn.Dispose();

				return true;
			} catch( Exception e ) {
				if(conn!=null) conn.Dispose();
				LogService.Write("AddOpportunityState(OpportunityState theOpportunityState)");
				LogService.Write(e.Message);
				return false;
			}
		}

		/// <summary>
		/// Renames the state whose ID is on the object. A missing ID still counts as success.
		/// </summary>
		public bool UpdateOpportunityState(OpportunityState theOpportunityState)
		{
			System.Data.SqlClient.SqlConnection conn = null;
			try {
				conn = new System.Data.SqlClient.SqlConnection(connstr);
				conn.Open();

				string sSQL = "update OpportunityState set OpportunityStateName=@OpportunityStateName where OpportunityStateID=@OpportunityStateID";

				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSQL, conn);
				cmd.Parameters.Add("@OpportunityStateID", theOpportunityState.OpportunityStateID);
				cmd.Parameters.Add("@OpportunityStateName", theOpportunityState.OpportunityStateName);
				cmd.ExecuteNonQuery();
				conn.Close();
				conn.Dispose();

				return true;
			} catch( Exception e ) {
				if(conn!=null) conn.Dispose();
				LogService.Write("UpdateOpportunityState(OpportunityState theOpportunityState)");
				LogService.Write(e.Message);
				return false;
			}
		}

		/// <summary>
		/// Returns true even when no state has this ID.
		/// </summary>
		public bool DelOpportunityState( int OpportunityStateID )
		{
			System.Data.SqlClient.SqlConnection conn = null;
			try {
				conn = new System.Data.SqlClient.SqlConnection(connstr);
				conn.Open();

				string sSQL = "delete from OpportunityState where OpportunityStateID=@OpportunityStateID";
 
				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSQL, conn);
				cmd.Parameters.Add("@OpportunityStateID", OpportunityStateID);

				cmd.ExecuteNonQuery();
				conn.Close();
				conn.Dispose();

				return true;
			} catch( Exception e ) {
				if(conn!=null) conn.Dispose();
				LogService.Write("DelOpportunityState(int OpportunityStateID)");
				LogService.Write(e.Message);
				return false;
			}
		}

		/// <summary>
		/// The ID must unbox as int and the name as string. A null or DBNull column leaves the
		/// default, and a cast failure yields null.
		/// </summary>
		public OpportunityState GetOpportunityStateFromDataReader(System.Data.SqlClient.SqlDataReader dr)
		{
			try {
				OpportunityState theOpportunityState = new OpportunityState();
				if( dr["OpportunityStateID"] != null && !dr["OpportunityStateID"].Equals(System.DBNull.Value)){
					theOpportunityState.OpportunityStateID = (int)dr["OpportunityStateID"];
				}
				if( dr["OpportunityStateName"] != null && !dr["OpportunityStateName"].Equals(System.DBNull.Value)){
					theOpportunityState.OpportunityStateName = (string)dr["OpportunityStateName"];
				}

				return theOpportunityState;
			} catch( Exception e ) {
				LogService.Write("GetOpportunityStateFromDataReader for OpportunityState");
				LogService.Write(e.Message);
				return null;
			}
		}

		/// <summary>
		/// Null stands for both "no such state" and "query failed".
		/// </summary>
		public OpportunityState GetOpportunityState( int OpportunityStateID )
		{
			System.Data.SqlClient.SqlConnection conn = null;
			try {
				OpportunityState theOpportunityState = null;
				conn = new System.Data.SqlClient.SqlConnection(connstr);
				conn.Open();				

				string sSQL = "select * from OpportunityState where OpportunityStateID=@OpportunityStateID";

				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSQL, conn);
				cmd.Parameters.Add("@OpportunityStateID", OpportunityStateID);
				System.Data.SqlClient.SqlDataReader dr = cmd.ExecuteReader();

				if(dr.Read()){
					theOpportunityState = GetOpportunityStateFromDataReader(dr);
				}
				dr.Close();
				conn.Close();
				conn.Dispose();

				return theOpportunityState;
			} catch( Exception e ) {
				if(conn!=null) conn.Dispose();
				LogService.Write( "GetOpportunityState(int OpportunityStateID)" );
				LogService.Write(e.Message);
				return null;
			}
		}

		/// <summary>
		/// Returns every state with no ORDER BY, so callers that need a stable order must sort the
		/// list themselves.
		/// </summary>
		public ArrayList FindOpportunityState()
		{
			System.Data.SqlClient.SqlConnection conn = null;
			try {
				ArrayList al = new ArrayList();

				conn = new System.Data.SqlClient.SqlConnection(connstr);
				conn.Open();
				string sSQL = "select * from OpportunityState";
				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSQL, conn);
				System.Data.SqlClient.SqlDataReader dr = cmd.ExecuteReader();

				while(dr.Read()){
					OpportunityState oOpportunityState = GetOpportunityStateFromDataReader(dr);
					if(oOpportunityState != null){
						al.Add( oOpportunityState );
					}
				}
				dr.Close();
				conn.Close();
				conn.Dispose();

				return al;
			} catch( Exception e ) {
				if(conn!=null) conn.Dispose();
				LogService.Write("FindOpportunityState()");
				LogService.Write(e.Message);
				return null;
			}
		}

		/// <summary>
		/// Inserts a type by name only, and the new ID is not read back onto the object.
		/// </summary>
		public bool AddOpportunityType(OpportunityType theOpportunityType)
		{
			System.Data.SqlClient.SqlConnection conn = null;
			try {
				conn = new System.Data.SqlClient.SqlConnection(connstr);
				conn.Open();

				string sSQL = "insert into OpportunityType (OpportunityTypeName) values (@OpportunityTypeName)";

				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSQL, conn);
				cmd.Parameters.Add("@OpportunityTypeName", theOpportunityType.OpportunityTypeName);
				cmd.ExecuteNonQuery();
				conn.Close();
				conn.Dispose();

				return true;
			} catch( Exception e ) {
				if(conn!=null) conn.Dispose();
				LogService.Write("AddOpportunityType(OpportunityType theOpportunityType)");
				LogService.Write(e.Message);
				return false;
			}
		}

		/// <summary>
		/// Changes only the name of the type with the object's ID, and returns true even if that ID
		/// is absent.
		/// </summary>
		public bool UpdateOpportunityType(OpportunityType theOpportunityType)
		{
			System.Data.SqlClient.SqlConnection conn = null;
			try {
				conn = new System.Data.SqlClient.SqlConnection(connstr);
				conn.Open();

				string sSQL = "update OpportunityType set OpportunityTypeName=@OpportunityTypeName where OpportunityTypeID=@OpportunityTypeID";

				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSQL, conn);
				cmd.Parameters.Add("@OpportunityTypeID", theOpportunityType.OpportunityTypeID);
				cmd.Parameters.Add("@OpportunityTypeName", theOpportunityType.OpportunityTypeName);
				cmd.ExecuteNonQuery();
				conn.Close();
				conn.Dispose();

				return true;
			} catch( Exception e ) {
				if(conn!=null) conn.Dispose();
				LogService.Write("UpdateOpportunityType(OpportunityType theOpportunityType)");
				LogService.Write(e.Message);
				return false;
			}
		}

		/// <summary>
		/// Returns true even when no type has this ID.
		/// </summary>
		public bool DelOpportunityType( int OpportunityTypeID )
		{
			System.Data.SqlClient.SqlConnection conn = null;
			try {
				conn = new System.Data.SqlClient.SqlConnection(connstr);
				conn.Open();

				string sSQL = "delete from OpportunityType where OpportunityTypeID=@OpportunityTypeID";
 
				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSQL, conn);
				cmd.Parameters.Add("@OpportunityTypeID", OpportunityTypeID);

				cmd.ExecuteNonQuery();
				conn.Close();
				conn.Dispose();

				return true;
			} catch( Exception e ) {
				if(conn!=null) conn.Dispose();
				LogService.Write("DelOpportunityType(int OpportunityTypeID)");
				LogService.Write(e.Message);
				return false;
			}
		}

		/// <summary>
		/// Same conversion rules as the rate and state readers: int ID, string name, DBNull left at
		/// the default, null on a cast failure.
		/// </summary>
		public OpportunityType GetOpportunityTypeFromDataReader(System.Data.SqlClient.SqlDataReader dr)
		{
			try {
				OpportunityType theOpportunityType = new OpportunityType();
				if( dr["OpportunityTypeID"] != null && !dr["OpportunityTypeID"].Equals(System.DBNull.Value)){
					theOpportunityType.OpportunityTypeID = (int)dr["OpportunityTypeID"];
				}
				if( dr["OpportunityTypeName"] != null && !dr["OpportunityTypeName"].Equals(System.DBNull.Value)){
					theOpportunityType.OpportunityTypeName = (string)dr["OpportunityTypeName"];
				}

				return theOpportunityType;
			} catch( Exception e ) {
				LogService.Write("GetOpportunityTypeFromDataReader for OpportunityType");
				LogService.Write(e.Message);
				return null;
			}
		}

		/// <summary>
		/// Reads at most one row. Null means not found or failed.
		/// </summary>
		public OpportunityType GetOpportunityType( int OpportunityTypeID )
		{
			System.Data.SqlClient.SqlConnection conn = null;
			try {
				OpportunityType theOpportunityType = null;
				conn = new System.Data.SqlClient.SqlConnection(connstr);
				conn.Open();				

				string sSQL = "select * from OpportunityType where OpportunityTypeID=@OpportunityTypeID";

				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSQL, conn);
				cmd.Parameters.Add("@OpportunityTypeID", OpportunityTypeID);
				System.Data.SqlClient.SqlDataReader dr = cmd.ExecuteReader();

				if(dr.Read()){
					theOpportunityType = GetOpportunityTypeFromDataReader(dr);
				}
				dr.Close();
				conn.Close();
				conn.Dispose();

				return theOpportunityType;
			} catch( Exception e ) {
				if(conn!=null) conn.Dispose();
				LogService.Write( "GetOpportunityType(int OpportunityTypeID)" );
				LogService.Write(e.Message);
				return null;
			}
		}

		/// <summary>
		/// Returns all types unordered, without the rows that failed conversion.
		/// </summary>
		public ArrayList FindOpportunityType()
		{
			System.Data.SqlClient.SqlConnection conn = null;
			try {
				ArrayList al = new ArrayList();

				conn = new System.Data.SqlClient.SqlConnection(connstr);
				conn.Open();
				string sSQL = "select * from OpportunityType";
				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSQL, conn);
				System.Data.SqlClient.SqlDataReader dr = cmd.ExecuteReader();

				while(dr.Read()){
					OpportunityType oOpportunityType = GetOpportunityTypeFromDataReader(dr);
					if(oOpportunityType != null){
						al.Add( oOpportunityType );
					}
				}
				dr.Close();
				conn.Close();
				conn.Dispose();

				return al;
			} catch( Exception e ) {
				if(conn!=null) conn.Dispose();
				LogService.Write("FindOpportunityType()");
				LogService.Write(e.Message);
				return null;
			}
		}

		/// <summary>
		/// Inserts a payment with every column except OrderPaymentID, which is not written.
		/// CreateTime is taken from the object rather than set here, so the caller must fill it in.
		/// Parameters are bound by name, so the order of the Add calls need not match the column
		/// list.
		/// </summary>
		public bool AddOrderPayment(OrderPayment theOrderPayment)
		{
			System.Data.SqlClient.SqlConnection conn = null;
			try {
				conn = new System.Data.SqlClient.SqlConnection(connstr);
				conn.Open();

				string sSQL = "insert into OrderPayment (OrderID, OrderPaymentNo, OrderPaymentAmount, OrderPaymentNote, OrderPaymentState, OrderPaymentDate, CreateTime) values (@OrderID, @OrderPaymentNo, @OrderPaymentAmount, @OrderPaymentNote, @OrderPaymentState, @OrderPaymentDate, @CreateTime)";

				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSQL, conn);
				cmd.Parameters.Add("@OrderID", theOrderPayment.OrderID);
				cmd.Parameters.Add("@OrderPaymentNo", theOrderPayment.OrderPaymentNo);
				cmd.Parameters.Add("@OrderPaymentAmount", theOrderPayment.OrderPaymentAmount);
				cmd.Parameters.Add("@OrderPaymentNote", theOrderPayment.OrderPaymentNote);
				cmd.Parameters.Add("@OrderPaymentState", theOrderPayment.OrderPaymentState);
				cmd.Parameters.Add("@OrderPaymentDate", theOrderPayment.OrderPaymentDate);
				cmd.Parameters.Add("@CreateTime", theOrderPayment.CreateTime);
				cmd.ExecuteNonQuery();
				conn.Close();
				conn.Dispose();

				return true;
			} catch( Exception e ) {
				if(conn!=null) conn.Dispose();
				LogService.Write("AddOrderPayment(OrderPayment theOrderPayment)");
				LogService.Write(e.Message);
				return false;
			}
		}

		/// <summary>
		/// Overwrites every column of the row named by OrderPaymentID with the object's values,
		/// CreateTime included. An object built by hand rather than loaded through GetOrderPayment
		/// must therefore carry the stored CreateTime, or that value will be replaced. It returns
		/// true even when no row has the ID.
		/// </summary>
		public bool UpdateOrderPayment(OrderPayment theOrderPayment)
		{
			System.Data.SqlClient.SqlConnection conn = null;
			try {
				conn = new System.Data.SqlClient.SqlConnection(connstr);
				conn.Open();

				string sSQL = "update OrderPayment set OrderID=@OrderID, OrderPaymentNo=@OrderPaymentNo, OrderPaymentAmount=@OrderPaymentAmount, OrderPaymentNote=@OrderPaymentNote, OrderPaymentState=@OrderPaymentState, OrderPaymentDate=@OrderPaymentDate, CreateTime=@CreateTime where OrderPaymentID=@OrderPaymentID";

				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSQL, conn);
				cmd.Parameters.Add("@OrderPaymentID", theOrderPayment.OrderPaymentID);
				cmd.Parameters.Add("@OrderID", theOrderPayment.OrderID);
				cmd.Parameters.Add("@OrderPaymentNo", theOrderPayment.OrderPaymentNo);
				cmd.Parameters.Add("@OrderPaymentAmount", theOrderPayment.OrderPaymentAmount);
				cmd.Parameters.Add("@OrderPaymentNote", theOrderPayment.OrderPaymentNote);
				cmd.Parameters.Add("@OrderPaymentState", theOrderPayment.OrderPaymentState);
				cmd.Parameters.Add("@OrderPaymentDate", theOrderPayment.OrderPaymentDate);
				cmd.Parameters.Add("@CreateTime", theOrderPayment.CreateTime);
				cmd.ExecuteNonQuery();
				conn.Close();
				conn.Dispose();

				return true;
			} catch( Exception e ) {
				if(conn!=null) conn.Dispose();
				LogService.Write("UpdateOrderPayment(OrderPayment theOrderPayment)");
				LogService.Write(e.Message);
				return false;
			}
		}

		/// <summary>
		/// Deletes by ID and returns true whether or not a row was removed.
		/// </summary>
		public bool DelOrderPayment( int OrderPaymentID )
		{
			System.Data.SqlClient.SqlConnection conn = null;
			try {
				conn = new System.Data.SqlClient.SqlConnection(connstr);
				conn.Open();

				string sSQL = "delete from OrderPayment where OrderPaymentID=@OrderPaymentID";
 
				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSQL, conn);
				cmd.Parameters.Add("@OrderPaymentID", OrderPaymentID);

				cmd.ExecuteNonQuery();
				conn.Close();
				conn.Dispose();

				return true;
			} catch( Exception e ) {
				if(conn!=null) conn.Dispose();
				LogService.Write("DelOrderPayment(int OrderPaymentID)");
				LogService.Write(e.Message);
				return false;
			}
		}

		/// <summary>
		/// Each column is copied only when it is present and not DBNull, so DBNull columns keep the
		/// OrderPayment constructor's values. The unboxing casts need exact types: int for the
		/// three number columns, double for OrderPaymentAmount (a SQL float column), string for the
		/// note and DateTime for both dates. A decimal or money amount column would throw
		/// InvalidCastException here, which is logged and makes the whole row null.
		/// </summary>
		public OrderPayment GetOrderPaymentFromDataReader(System.Data.SqlClient.SqlDataReader dr)
		{
			try {
				OrderPayment theOrderPayment = new OrderPayment();
				if( dr["OrderPaymentID"] != null && !dr["OrderPaymentID"].Equals(System.DBNull.Value)){
					theOrderPayment.OrderPaymentID = (int)dr["OrderPaymentID"];
				}
				if( dr["OrderID"] != null && !dr["OrderID"].Equals(System.DBNull.Value)){
					theOrderPayment.OrderID = (int)dr["OrderID"];
				}
				if( dr["OrderPaymentNo"] != null && !dr["OrderPaymentNo"].Equals(System.DBNull.Value)){
					theOrderPayment.OrderPaymentNo = (int)dr["OrderPaymentNo"];
				}
				if( dr["OrderPaymentAmount"] != null && !dr["OrderPaymentAmount"].Equals(System.DBNull.Value)){
					theOrderPayment.OrderPaymentAmount = (double)dr["OrderPaymentAmount"];
				}
				if( dr["OrderPaymentNote"] != null && !dr["OrderPaymentNote"].Equals(System.DBNull.Value)){
					theOrderPayment.OrderPaymentNote = (string)dr["OrderPaymentNote"];
				}
				if( dr["OrderPaymentState"] != null && !dr["OrderPaymentState"].Equals(System.DBNull.Value)){
					theOrderPayment.OrderPaymentState = (int)dr["OrderPaymentState"];
				}
				if( dr["OrderPaymentDate"] != null && !dr["OrderPaymentDate"].Equals(System.DBNull.Value)){
					theOrderPayment.OrderPaymentDate = (DateTime)dr["OrderPaymentDate"];
				}
				if( dr["CreateTime"] != null && !dr["CreateTime"].Equals(System.DBNull.Value)){
					theOrderPayment.CreateTime = (DateTime)dr["CreateTime"];
				}

				return theOrderPayment;
			} catch( Exception e ) {
				LogService.Write("GetOrderPaymentFromDataReader for OrderPayment");
				LogService.Write(e.Message);
				return null;
			}
		}

		/// <summary>
		/// Converts the first row for the ID. A row that fails conversion, a missing row and a
		/// failed query all come back as null.
		/// </summary>
		public OrderPayment GetOrderPayment( int OrderPaymentID )
		{
			System.Data.SqlClient.SqlConnection conn = null;
			try {
				OrderPayment theOrderPayment = null;
				conn = new System.Data.SqlClient.SqlConnection(connstr);
				conn.Open();				

				string sSQL = "select * from OrderPayment where OrderPaymentID=@OrderPaymentID";

				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSQL, conn);
				cmd.Parameters.Add("@OrderPaymentID", OrderPaymentID);
				System.Data.SqlClient.SqlDataReader dr = cmd.ExecuteReader();

				if(dr.Read()){
					theOrderPayment = GetOrderPaymentFromDataReader(dr);
				}
				dr.Close();
				conn.Close();
				conn.Dispose();

				return theOrderPayment;
			} catch( Exception e ) {
				if(conn!=null) conn.Dispose();
				LogService.Write( "GetOrderPayment(int OrderPaymentID)" );
				LogService.Write(e.Message);
				return null;
			}
		}

		/// <summary>
		/// Returns all payments with no filter and no ORDER BY. Rows that fail conversion, for
		/// example because of an amount type mismatch, are silently left out of the list.
		/// </summary>
		public ArrayList FindOrderPayment()
		{
			System.Data.SqlClient.SqlConnection conn = null;
			try {
				ArrayList al = new ArrayList();

				conn = new System.Data.SqlClient.SqlConnection(connstr);
				conn.Open();
				string sSQL = "select * from OrderPayment";
				System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sSQL, conn);
				System.Data.SqlClient.SqlDataReader dr = cmd.ExecuteReader();

				while(dr.Read()){
					OrderPayment oOrderPayment = GetOrderPaymentFromDataReader(dr);
					if(oOrderPayment != null){
						al.Add( oOrderPayment );
					}
				}
				dr.Close();
				conn.Close();
				conn.Dispose();

				return al;
			} catch( Exception e ) {
				if(conn!=null) conn.Dispose();
				LogService.Write("FindOrderPayment()");
				LogService.Write(e.Message);
				return null;
			}
		}
	}
}
