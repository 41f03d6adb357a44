/*
 * Reads and writes contact, cost and cost-type rows in SQL Server and turns each result row into a
 * Contact, Cost or CostType object. Each method that queries the database opens its own
 * SqlConnection from the connstr field, runs one command and closes the connection. On an
 * exception it logs through LogService and returns null, false or an empty string instead of
 * throwing. The list methods build their SQL as text, and all share one row mapper per entity, so
 * a row the mapper rejects is skipped rather than aborting the list. Overloads that take an EmplID
 * add a Permissions subquery keyed on the value GetSecurityIDByEmplID returns.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using RaldeFen.Common;
using System.Collections;

namespace RaldeFen.CRM
{
	public partial class CRMMgr
	{
		/// <summary>
		/// Accepts text only if every character is a Unicode letter or digit, an underscore, dot,
		/// comma, space or square bracket. For example, "ContactLastName, [CreateTime]" passes,
		/// while text with a quote, dash, semicolon or parenthesis fails. A null argument returns
		/// true, and so does an empty string, because the loop never runs. Callers treat false by
		/// returning null before any connection is opened.
		/// </summary>
		private static bool IsSafeSqlFragment(string text)
		{
			if(text==null)
			{
				return true;
			}
			foreach(char c in text)
			{
				if(!char.IsLetterOrDigit(c) && c!='_' && c!='.' && c!=',' && c!=' ' && c!='[' && c!=']')
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Copies the current row of a reader that has already been positioned by Read() into a new
		/// Contact. Each property is set only when its column is not DBNull, so a NULL column
		/// leaves the property at whatever Contact starts with. The direct casts need the exact
		/// boxed type; for example, ContactID must come back as an int. A missing column or a
		/// column of another type throws, and the catch turns that into a null return, which the
		/// list methods skip.
		/// </summary>
		public Contact  GetContactFromDataReader(SqlDataReader dr)
		{
			try
			{
				Contact theContact=new Contact();
				if(dr["ContactID"] !=null && !Object.Equals(dr["ContactID"],System.DBNull.Value))
				{
					theContact.ContactID=(int)dr["ContactID"];
				}
				if(dr["ContactLastName"] !=null && !Object.Equals(dr["ContactLastName"],System.DBNull.Value))
				{
					theContact.ContactLastName=(string)dr["ContactLastName"];
				}
				if(dr["ContactFirstName"] !=null && !Object.Equals(dr["ContactFirstName"],System.DBNull.Value))
				{
					theContact.ContactFirstName=(string)dr["ContactFirstName"];
				}
				if(dr["AccountID"] !=null && !Object.Equals(dr["AccountID"],System.DBNull.Value))
				{
					theContact.AccountID=(int)dr["AccountID"];
				}
				if(dr["ContactPosition"] !=null && !Object.Equals(dr["ContactPosition"],System.DBNull.Value))
				{
					theContact.ContactPosition=(string)dr["ContactPosition"];
				}
				if(dr["ContactDepartment"] !=null && !Object.Equals(dr["ContactDepartment"],System.DBNull.Value))
				{
					theContact.ContactDepartment=(string)dr["ContactDepartment"];
				}
				if(dr["ContactSex"] !=null && !Object.Equals(dr["ContactSex"],System.DBNull.Value))
				{
					theContact.ContactSex=(string)dr["ContactSex"];
				}
				if(dr["ContactTel"] !=null && !Object.Equals(dr["ContactTel"],System.DBNull.Value))
				{
					theContact.ContactTel=(string)dr["ContactTel"];
				}
				if(dr["ContactMobile"] !=null && !Object.Equals(dr["ContactMobile"],System.DBNull.Value))
				{
					theContact.ContactMobile=(string)dr["ContactMobile"];
				}
				if(dr["ContactEmail"] !=null && !Object.Equals(dr["ContactEmail"],System.DBNull.Value))
				{
					theContact.ContactEmail=(string)dr["ContactEmail"];
				}
				if(dr["ContactFax"] !=null && !Object.Equals(dr["ContactFax"],System.DBNull.Value))
				{
					theContact.ContactFax=(string)dr["ContactFax"];
				}
				if(dr["ContactAddress"] !=null && !Object.Equals(dr["ContactAddress"],System.DBNull.Value))
				{
					theContact.ContactAddress=(string)dr["ContactAddress"];
				}
				if(dr["ContactInitTime"] !=null && !Object.Equals(dr["ContactInitTime"],System.DBNull.Value))
				{
					theContact.ContactInitTime=(DateTime)dr["ContactInitTime"];
				}
				if(dr["CreateTime"] !=null && !Object.Equals(dr["CreateTime"],System.DBNull.Value))
				{
					theContact.CreateTime=(DateTime)dr["CreateTime"];
				}
				if(dr["ObjectID"] !=null && !Object.Equals(dr["ObjectID"],System.DBNull.Value))
				{
					theContact.ObjectID=(string)dr["ObjectID"];
				}
				return theContact;
			}
			catch(Exception ex)
			{
				LogService.Write("GetContactFromDataReader for Contacts");
				LogService.Write(ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Returns the Contact with this ContactID, or null when no row matches, when the row
		/// cannot be mapped or when the query fails. The return value alone does not tell these
		/// cases apart. Only the first row is read.
		/// </summary>
		public Contact GetContact(int ContactID)
		{
			SqlConnection cnn=null;
			try
			{
				Contact theContact=null;
				cnn=new SqlConnection(connstr);
				cnn.Open();
				string CommandText="select * from Contacts where ContactID=@ContactID";
				SqlCommand mycmd=new SqlCommand(CommandText,cnn);
				mycmd.Parameters.Add("@ContactID",ContactID);
				SqlDataReader dr=mycmd.ExecuteReader();
				if(dr.Read())
				{
					theContact = GetContactFromDataReader(dr);
				}
				// The reader is closed before the connection on the success path. The catch block
				// disposes only the connection.
				dr.Close();
				cnn.Close();
				cnn.Dispose();
				return theContact;			
			}
			catch(Exception ex)
			{
				if(cnn!=null) cnn.Dispose();
				LogService.Write("GetContact(int ContactID)");
				LogService.Write(ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Lists every contact, sorted by OrderBy, or by ContactLastName when OrderBy is empty.
		/// Returns null if OrderBy fails the character check or the query throws, and an empty list
		/// when the table has no rows.
		/// </summary>
		public ArrayList FindContacts(string OrderBy,int OrderDesc)
		{
			SqlConnection cnn=null;
			try
			{
				// OrderBy is concatenated into the SQL text, so it goes through the character
				// check before anything else runs.
				if(!IsSafeSqlFragment(OrderBy))
				{
					return null;
				}
				ArrayList theContacts=new ArrayList();
				cnn=new SqlConnection(connstr);
				cnn.Open();
				string CommandText;
				// An empty OrderBy selects the default sort column.
				if (OrderBy=="")
				{
					CommandText="select * from Contacts order by ContactLastName";
				}
				else
				{
					CommandText="select * from Contacts order by "+ OrderBy;
				}
				// Any positive OrderDesc appends " desc", which SQL Server applies only to the
				// last column of the list. For example, OrderBy "AccountID, ContactLastName" with
				// OrderDesc 1 gives "order by AccountID, ContactLastName desc", so AccountID still
				// sorts ascending. Zero or a negative value leaves every column ascending.
				if (OrderDesc>0)
				{
					CommandText=CommandText+" desc";
				}
				SqlCommand mycmd=new SqlCommand(CommandText,cnn);
				SqlDataReader dr=mycmd.ExecuteReader();
				// Rows that GetContactFromDataReader maps to null are dropped, so the list can be
				// shorter than the result set.
				while(dr.Read())
				{
					Contact theContact = GetContactFromDataReader(dr);
					if(theContact != null)
					{
						theContacts.Add(theContact);
					}			
				}
				dr.Close();
				cnn.Close();
				cnn.Dispose();
				return theContacts;			
			}
			catch(Exception ex)
			{
				if(cnn!=null) cnn.Dispose();
				LogService.Write("FindContacts()");
				LogService.Write(ex.Message);
				return null;
			}
		}
		//查找联系人，根据登录者ID限定
		public ArrayList FindContacts(string OrderBy,int OrderDesc,string EmplID)
		{
			// Lists only the contacts that the employee's security ID grants a right on, with the
			// same sorting rules as the unfiltered listing.
			SqlConnection cnn=null;
			try
			{
				if(!IsSafeSqlFragment(OrderBy))
				{
					return null;
				}
				ArrayList theContacts=new ArrayList();
				string SecurityID="";
				// The security ID is fetched before the connection opens. Its value is written
				// between single quotes inside the "in (...)" list of the subquery.
				SecurityID=GetSecurityIDByEmplID(EmplID);
				cnn=new SqlConnection(connstr);
				cnn.Open();
				string CommandText;
				// The inner query keeps contacts that have a Permissions row for the security ID
				// with UserRight above zero. Although it is written as a left join, the where
				// conditions on b drop contacts that have no matching Permissions row. distinct,
				// together with the outer "ContactID in (...)", returns each contact once even
				// when several permission rows match.
				CommandText="select * from Contacts where ContactID in (";
				CommandText=CommandText + "select distinct a.ContactID from Contacts a left join [Permissions] b on a.objectid=b.objectid ";
				CommandText=CommandText + "where b.securityid in ('"+SecurityID+"') and b.UserRight>0 )";
				// The order by follows the closing parenthesis, so it sorts the outer select,
				// where OrderBy names Contacts columns without an alias.
				if (OrderBy=="")
				{
					CommandText=CommandText+" order by ContactLastName";
				}
				else
				{
					CommandText=CommandText+" order by "+ OrderBy;
				}
				if (OrderDesc>0)
				{
					CommandText=CommandText+" desc";
				}
				SqlCommand mycmd=new SqlCommand(CommandText,cnn);
				SqlDataReader dr=mycmd.ExecuteReader();
				while(dr.Read())
				{
					Contact theContact = GetContactFromDataReader(dr);
					if(theContact != null)
					{
						theContacts.Add(theContact);
					}			
				}
				dr.Close();
				cnn.Close();
				cnn.Dispose();
				return theContacts;			
			}
			catch(Exception ex)
			{
				if(cnn!=null) cnn.Dispose();
				LogService.Write("FindContacts()");
				LogService.Write(ex.Message);
				return null;
			}
		}
		/// <summary>
		/// Lists the contacts of one account. AccountID is an int, so concatenating it adds only
		/// digits and possibly a minus sign. OrderBy gets the "a." prefix: "ContactFirstName"
		/// becomes "order by a.ContactFirstName". In a comma list only the first name is prefixed,
		/// which still resolves because the query reads a single table.
		/// </summary>
		public ArrayList FindContacts(string OrderBy,int OrderDesc,int AccountID)
		{
			SqlConnection cnn=null;
			try
			{
				if(!IsSafeSqlFragment(OrderBy))
				{
					return null;
				}
				ArrayList theContacts=new ArrayList();
				cnn=new SqlConnection(connstr);
				cnn.Open();
				string CommandText;
				if (OrderBy=="")
				{
					// For example, AccountID 12 with an empty OrderBy and OrderDesc 0 gives
					// "select a.* from Contacts a where a.AccountID=12 order by
					// a.ContactLastName".
					CommandText="select a.* from Contacts a where a.AccountID="+AccountID+" order by a.ContactLastName";
				}
				else
				{
					CommandText="select a.* from Contacts a where a.AccountID="+AccountID+" order by a."+ OrderBy;
				}
				if (OrderDesc>0)
				{
					CommandText=CommandText+" desc";
				}
				SqlCommand mycmd=new SqlCommand(CommandText,cnn);
				SqlDataReader dr=mycmd.ExecuteReader();
				while(dr.Read())
				{
					Contact theContact = GetContactFromDataReader(dr);
					if(theContact != null)
					{
						theContacts.Add(theContact);
					}			
				}
				dr.Close();
				cnn.Close();
				cnn.Dispose();
				return theContacts;			
			}
			catch(Exception ex)
			{
				if(cnn!=null) cnn.Dispose();
				LogService.Write("FindContacts()");
				LogService.Write(ex.Message);
				return null;
			}
		}
		/// <summary>
		/// Combines the permission subquery with an account filter. The account condition sits
		/// inside the subquery, so both branches write the ")" that closes it before "order by",
		/// and the sort applies to the outer select.
		/// </summary>
		public ArrayList FindContacts(string OrderBy,int OrderDesc,int AccountID,string EmplID)
		{
			SqlConnection cnn=null;
			try
			{
				if(!IsSafeSqlFragment(OrderBy))
				{
					return null;
				}
				ArrayList theContacts=new ArrayList();
				string SecurityID="";
				SecurityID=GetSecurityIDByEmplID(EmplID);
				cnn=new SqlConnection(connstr);
				cnn.Open();
				string CommandText;
				CommandText="select * from Contacts where ContactID in (";
				CommandText=CommandText + "select distinct a.ContactID from Contacts a left join [Permissions] b on a.objectid=b.objectid ";
				CommandText=CommandText + "where b.securityid in ('"+SecurityID+"') and b.UserRight>0 ";
				if (OrderBy=="")
				{
					// For example, AccountID 5 with an empty OrderBy and OrderDesc 1 ends the text
					// with "and a.AccountID=5) order by ContactLastName desc".
					CommandText=CommandText+" and a.AccountID="+AccountID+") order by ContactLastName";
				}
				else
				{
					CommandText=CommandText+" and a.AccountID="+AccountID+") order by "+ OrderBy;
				}
				if (OrderDesc>0)
				{
					CommandText=CommandText+" desc";
				}
				SqlCommand mycmd=new SqlCommand(CommandText,cnn);
				SqlDataReader dr=mycmd.ExecuteReader();
				while(dr.Read())
				{
					Contact theContact = GetContactFromDataReader(dr);
					if(theContact != null)
					{
						theContacts.Add(theContact);
					}			
				}
				dr.Close();
				cnn.Close();
				cnn.Dispose();
				return theContacts;			
			}
			catch(Exception ex)
			{
				if(cnn!=null) cnn.Dispose();
				LogService.Write("FindContacts()");
				LogService.Write(ex.Message);
				return null;
			}
		}
		/// <summary>
		/// Returns the AccountIDs of every account whose name contains AccountName, joined with
		/// commas; matches 3 and 7 give "3,7". No match and a failure both return "". A null
		/// argument is sent as "", so the pattern is '%%' and matches every account with a non-null
		/// name. dr.GetInt32(0) requires AccountID to be read as an int.
		/// </summary>
		public string GetAccountIDStr(string AccountName)
		{
			SqlConnection cnn=null;
			try
			{
				string AccountIDStr="";
				cnn=new SqlConnection(connstr);
				cnn.Open();
				string CommandText="";
				// The '%' wrapping is done in SQL, so the value stays a parameter. Any % or _
				// inside AccountName still acts as a LIKE wildcard.
				CommandText="select AccountID from Accounts where AccountName like '%'+@AccountName+'%' ";
				SqlCommand mycmd=new SqlCommand(CommandText,cnn);
				mycmd.Parameters.Add("@AccountName",AccountName==null?"":AccountName);
				SqlDataReader dr=mycmd.ExecuteReader();
				while(dr.Read())
				{
					// The first ID has no leading comma and later ones get one, so the result fits
					// directly into an "in (...)" list.
					if(AccountIDStr!="")
					{
						AccountIDStr=AccountIDStr+","+dr.GetInt32(0).ToString();
					}
					else
					{
						AccountIDStr=dr.GetInt32(0).ToString();
					}
				}
				dr.Close();
				cnn.Close();
				cnn.Dispose();
				return AccountIDStr;			
			}
			catch(Exception ex)
			{
				if(cnn!=null) cnn.Dispose();
				LogService.Write("GetAccountIDStr(string AccountName)");
				LogService.Write(ex.Message);
				return "";
			}
		}

		/// <summary>
		/// Searches contacts by an AccountID list, a name fragment and a position fragment. Each
		/// condition is added only when its argument is not "", and the conditions are joined with
		/// "and". With all three empty, every contact is returned. AccountID is a comma-separated
		/// ID string such as "3,7"; it is checked by the character filter and then pasted into "in
		/// (...)". Results are sorted by ContactLastName.
		/// </summary>
		public ArrayList FindContactsNew(string AccountName,string ContactName,string ContactPosition,string AccountID)
		{
			SqlConnection cnn=null;
			try
			{
				if(!IsSafeSqlFragment(AccountID))
				{
					return null;
				}
				ArrayList theContacts=new ArrayList();
				cnn=new SqlConnection(connstr);
				cnn.Open();
				string CommandText;
				string SearchString="";
				// Pass "" rather than null to skip the account filter. A null AccountID passes the
				// character check and is not equal to "", so it produces " AccountID in () ". SQL
				// Server rejects that text, and the catch returns null.
				if(AccountID!="")
				{
					SearchString=SearchString+" AccountID in ("+AccountID+") ";
				}
				// The name fragment is matched against the last name followed directly by the
				// first name, so "LeeAn" matches last name "Lee" with first name "Ann". A null
				// ContactName also differs from "", so the clause is added, and it runs with an
				// empty pattern.
				if(ContactName!="")
				{
					// "and" is written only when an earlier condition exists, so the where clause
					// never begins with it.
					if(SearchString!="")
					{
						SearchString=SearchString+" and ContactLastName + ContactFirstName like '%'+@ContactName+'%' ";
					}
					else
					{
						SearchString=SearchString+" ContactLastName + ContactFirstName like '%'+@ContactName+'%' ";
					}
				}
				if(ContactPosition!="")
				{
					if(SearchString!="")
					{
						SearchString=SearchString+" and ContactPosition like '%'+@ContactPosition+'%' ";
					}
					else
					{
						SearchString=SearchString+" ContactPosition like '%'+@ContactPosition+'%' ";
					}
				}
				// "where" is added only when at least one condition exists, so an all-empty search
				// reads the whole table.
				CommandText="select * from Contacts ";
				if(SearchString!="")
				{
					CommandText=CommandText+" where "+ SearchString;
				}
				CommandText=CommandText+" order by ContactLastName";
				SqlCommand mycmd=new SqlCommand(CommandText,cnn);
				// Both parameters are always added, even when their clause was not appended, and
				// an unreferenced parameter does not change the result. Null is replaced with ""
				// so each parameter carries a string.
				mycmd.Parameters.Add("@ContactName",ContactName==null?"":ContactName);
				mycmd.Parameters.Add("@ContactPosition",ContactPosition==null?"":ContactPosition);
				SqlDataReader dr=mycmd.ExecuteReader();
				while(dr.Read())
				{
					Contact theContact = GetContactFromDataReader(dr);
					if(theContact != null)
					{
						theContacts.Add(theContact);
					}			
				}
				dr.Close();
				cnn.Close();
				cnn.Dispose();
				return theContacts;			
			}
			catch(Exception ex)
			{
				if(cnn!=null) cnn.Dispose();
				LogService.Write("FindContactsNew(int AccountID, string ContactName, string ContactPosition)");
				LogService.Write(ex.Message);
				return null;
			}
		}
		/// <summary>
		/// The permission-restricted form of the search above. The same conditions, written with
		/// "a." aliases, go inside the permission subquery, and the outer select is sorted by
		/// ContactLastName.
		/// </summary>
		public ArrayList FindContactsNew(string AccountName,string ContactName,string ContactPosition,string EmplID,string AccountID)
		{
			SqlConnection cnn=null;
			try
			{
				if(!IsSafeSqlFragment(AccountID))
				{
					return null;
				}
				ArrayList theContacts=new ArrayList();
				string SecurityID="";
				SecurityID=GetSecurityIDByEmplID(EmplID);
				cnn=new SqlConnection(connstr);
				cnn.Open();
				string CommandText;
				CommandText="select * from Contacts where ContactID in (";
				CommandText=CommandText + "select distinct a.ContactID from Contacts a left join [Permissions] b on a.objectid=b.objectid ";
				// The trailing space keeps the next piece separate. With AccountID "3,7" the text
				// continues as "b.UserRight>0  and  a.AccountID in (3,7) ) order by
				// ContactLastName".
				CommandText=CommandText + "where b.securityid in ('"+SecurityID+"') and b.UserRight>0 ";
				string SearchString="";
				if(AccountID!="")
				{
					SearchString=SearchString+" a.AccountID in ("+AccountID+") ";
				}
				if(ContactName!="")
				{
					if(SearchString!="")
					{
						SearchString=SearchString+" and a.ContactLastName + a.ContactFirstName like '%'+@ContactName+'%' ";
					}
					else
					{
						SearchString=SearchString+" a.ContactLastName + a.ContactFirstName like '%'+@ContactName+'%' ";
					}
				}
				if(ContactPosition!="")
				{
					if(SearchString!="")
					{
						SearchString=SearchString+" and a.ContactPosition like '%'+@ContactPosition+'%' ";
					}
					else
					{
						SearchString=SearchString+" a.ContactPosition like '%'+@ContactPosition+'%' ";
					}
				}
				// Both branches must supply the ")" that closes "ContactID in (", or the command
				// text is malformed.
				if(SearchString!="")
				{
					CommandText=CommandText+" and "+ SearchString +") order by ContactLastName";
				}
				else
				{
					CommandText=CommandText+") order by ContactLastName";
				}

				SqlCommand mycmd=new SqlCommand(CommandText,cnn);
				mycmd.Parameters.Add("@ContactName",ContactName==null?"":ContactName);
				mycmd.Parameters.Add("@ContactPosition",ContactPosition==null?"":ContactPosition);
				SqlDataReader dr=mycmd.ExecuteReader();
				while(dr.Read())
				{
					Contact theContact = GetContactFromDataReader(dr);
					if(theContact != null)
					{
						theContacts.Add(theContact);
					}			
				}
				dr.Close();
				cnn.Close();
				cnn.Dispose();
				return theContacts;			
			}
			catch(Exception ex)
			{
				if(cnn!=null) cnn.Dispose();
				LogService.Write("FindContacts(int AccountID, string ContactName, string ContactPosition,string EmplID))");
				LogService.Write(ex.Message);
				return null;
			}
		}
		/// <summary>
		/// Works like the AccountID-list search, but first resolves AccountName through
		/// GetAccountIDStr, which opens a second connection. No order by is appended, so rows come
		/// back in whatever order the server returns them.
		/// </summary>
		public ArrayList FindContacts(string AccountName,string ContactName,string ContactPosition)
		{
			SqlConnection cnn=null;
			try
			{
				ArrayList theContacts=new ArrayList();
				cnn=new SqlConnection(connstr);
				cnn.Open();
				string CommandText;
				string SearchString="";
				string AccountIDStr=GetAccountIDStr(AccountName);
				// When no account name matches, the list becomes "null", giving "AccountID in
				// (null)", which matches no row. A name such as "xyz" with no matching account
				// therefore yields an empty list instead of dropping the account filter.
				if(AccountIDStr=="") AccountIDStr="null";
				// The account filter depends on AccountName, not on the ID list. An empty
				// AccountName skips it, even though GetAccountIDStr then returns every named
				// account.
				if(AccountName!="")
				{
					SearchString=SearchString+" AccountID in ("+AccountIDStr+") ";
				}
				if(ContactName!="")
				{
					if(SearchString!="")
					{
						SearchString=SearchString+" and ContactLastName + ContactFirstName like '%'+@ContactName+'%' ";
					}
					else
					{
						SearchString=SearchString+" ContactLastName + ContactFirstName like '%'+@ContactName+'%' ";
					}
				}
				if(ContactPosition!="")
				{
					if(SearchString!="")
					{
						SearchString=SearchString+" and ContactPosition like '%'+@ContactPosition+'%' ";
					}
					else
					{
						SearchString=SearchString+" ContactPosition like '%'+@ContactPosition+'%' ";
					}
				}
				CommandText="select * from Contacts ";
				if(SearchString!="")
				{
					CommandText=CommandText+" where "+ SearchString;
				}

				SqlCommand mycmd=new SqlCommand(CommandText,cnn);
				mycmd.Parameters.Add("@ContactName",ContactName==null?"":ContactName);
				mycmd.Parameters.Add("@ContactPosition",ContactPosition==null?"":ContactPosition);
				SqlDataReader dr=mycmd.ExecuteReader();
				while(dr.Read())
				{
					Contact theContact = GetContactFromDataReader(dr);
					if(theContact != null)
					{
						theContacts.Add(theContact);
					}			
				}
				dr.Close();
				cnn.Close();
				cnn.Dispose();
				return theContacts;			
			}
			catch(Exception ex)
			{
				if(cnn!=null) cnn.Dispose();
				LogService.Write("FindContacts(int AccountID, string ContactName, string ContactPosition)");
				LogService.Write(ex.Message);
				return null;
			}
		}
		/// <summary>
		/// The permission-restricted form of the account-name search. Its conditions go inside the
		/// subquery with "a." aliases, and again no order by is added.
		/// </summary>
		public ArrayList FindContacts(string AccountName,string ContactName,string ContactPosition,string EmplID)
		{
			SqlConnection cnn=null;
			try
			{
				ArrayList theContacts=new ArrayList();
				string SecurityID="";
				SecurityID=GetSecurityIDByEmplID(EmplID);
				cnn=new SqlConnection(connstr);
				cnn.Open();
				string CommandText;
				CommandText="select * from Contacts where ContactID in (";
				CommandText=CommandText + "select distinct a.ContactID from Contacts a left join [Permissions] b on a.objectid=b.objectid ";
				CommandText=CommandText + "where b.securityid in ('"+SecurityID+"') and b.UserRight>0 ";
				string SearchString="";
				string AccountIDStr=GetAccountIDStr(AccountName);
				// This is the same "null" substitution as in the unrestricted search. An unmatched
				// account name gives "a.AccountID in (null)" and an empty result.
				if(AccountIDStr=="") AccountIDStr="null";
				if(AccountName!="")
				{
					SearchString=SearchString+" a.AccountID in ("+AccountIDStr+") ";
				}
				if(ContactName!="")
				{
					if(SearchString!="")
					{
						SearchString=SearchString+" and a.ContactLastName + a.ContactFirstName like '%'+@ContactName+'%' ";
					}
					else
					{
						SearchString=SearchString+" a.ContactLastName + a.ContactFirstName like '%'+@ContactName+'%' ";
					}
				}
				if(ContactPosition!="")
				{
					if(SearchString!="")
					{
						SearchString=SearchString+" and a.ContactPosition like '%'+@ContactPosition+'%' ";
					}
					else
					{
						SearchString=SearchString+" a.ContactPosition like '%'+@ContactPosition+'%' ";
					}
				}
				// Both branches append the ")" that closes "ContactID in (".
				if(SearchString!="")
				{
					CommandText=CommandText+" and "+ SearchString +")";
				}
				else
				{
					CommandText=CommandText+")";
				}

				SqlCommand mycmd=new SqlCommand(CommandText,cnn);
				mycmd.Parameters.Add("@ContactName",ContactName==null?"":ContactName);
				mycmd.Parameters.Add("@ContactPosition",ContactPosition==null?"":ContactPosition);
				SqlDataReader dr=mycmd.ExecuteReader();
				while(dr.Read())
				{
					Contact theContact = GetContactFromDataReader(dr);
					if(theContact != null)
					{
						theContacts.Add(theContact);
					}			
				}
				dr.Close();
				cnn.Close();
				cnn.Dispose();
				return theContacts;			
			}
			catch(Exception ex)
			{
				if(cnn!=null) cnn.Dispose();
				LogService.Write("FindContacts(int AccountID, string ContactName, string ContactPosition,string EmplID))");
				LogService.Write(ex.Message);
				return null;
			}
		}
		
		/// <summary>
		/// Inserts one Costs row from the object's properties; CostID is not among the written
		/// columns. Returns true when the insert runs without an exception, and false after logging
		/// otherwise.
		/// </summary>
		public bool AddCost(Cost theCost)
		{
			SqlConnection cnn=null;
			try
			{
				cnn=new SqlConnection(connstr);
				cnn.Open();
				string CommandText="insert into Costs (ActivityID, CostTypeID, CostDate, CostAmount, CostMemo, CostInitBy, CostInitTime, CostApprovedBy, CostApprovedTime, CreateTime) values (@ActivityID, @CostTypeID, @CostDate, @CostAmount, @CostMemo, @CostInitBy, @CostInitTime, @CostApprovedBy, @CostApprovedTime, @CreateTime)";
				SqlCommand mycmd=new SqlCommand(CommandText,cnn);
				mycmd.Parameters.Add("@ActivityID",theCost.ActivityID);
				mycmd.Parameters.Add("@CostTypeID",theCost.CostTypeID);
				mycmd.Parameters.Add("@CostDate",theCost.CostDate);
				mycmd.Parameters.Add("@CostAmount",theCost.CostAmount);
				mycmd.Parameters.Add("@CostMemo",theCost.CostMemo);
				mycmd.Parameters.Add("@CostInitBy",theCost.CostInitBy);
				mycmd.Parameters.Add("@CostInitTime",theCost.CostInitTime);
				mycmd.Parameters.Add("@CostApprovedBy",theCost.CostApprovedBy);
				mycmd.Parameters.Add("@CostApprovedTime",theCost.CostApprovedTime);
				mycmd.Parameters.Add("@CreateTime",theCost.CreateTime);
				// The row count returned by ExecuteNonQuery is not checked.
				mycmd.ExecuteNonQuery();
				cnn.Close();
				cnn.Dispose();
				return true;
			}
			catch(Exception ex)
			{
				if(cnn!=null) cnn.Dispose();
				LogService.Write("AddCost(Cost theCost)");
				LogService.Write(ex.Message);
				return false;
			}

		}

		/// <summary>
		/// Overwrites every listed column of the row with this CostID, CreateTime included. The
		/// affected-row count is ignored, so true means only that no exception occurred; a CostID
		/// with no row still returns true.
		/// </summary>
		public bool UpdateCost(Cost theCost)
		{
			SqlConnection cnn=null;
			try
			{
				cnn=new SqlConnection(connstr);
				cnn.Open();
				string CommandText="update Costs set ActivityID=@ActivityID, CostTypeID=@CostTypeID, CostDate=@CostDate, CostAmount=@CostAmount, CostMemo=@CostMemo, CostInitBy=@CostInitBy, CostInitTime=@CostInitTime, CostApprovedBy=@CostApprovedBy, CostApprovedTime=@CostApprovedTime, CreateTime=@CreateTime where CostID=@CostID";
				SqlCommand mycmd=new SqlCommand(CommandText,cnn);
				mycmd.Parameters.Add("@CostID",theCost.CostID);
				mycmd.Parameters.Add("@ActivityID",theCost.ActivityID);
				mycmd.Parameters.Add("@CostTypeID",theCost.CostTypeID);
				mycmd.Parameters.Add("@CostDate",theCost.CostDate);
				mycmd.Parameters.Add("@CostAmount",theCost.CostAmount);
				mycmd.Parameters.Add("@CostMemo",theCost.CostMemo);
				mycmd.Parameters.Add("@CostInitBy",theCost.CostInitBy);
				mycmd.Parameters.Add("@CostInitTime",theCost.CostInitTime);
				mycmd.Parameters.Add("@CostApprovedBy",theCost.CostApprovedBy);
				mycmd.Parameters.Add("@CostApprovedTime",theCost.CostApprovedTime);
				mycmd.Parameters.Add("@CreateTime",theCost.CreateTime);
				mycmd.ExecuteNonQuery();
				cnn.Close();
				cnn.Dispose();
				return true;
			}
			catch(Exception ex)
			{
				if(cnn!=null) cnn.Dispose();
				LogService.Write("UpdateCost(Cost theCost)");
				LogService.Write(ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Deletes by CostID. As in UpdateCost, true is returned even when no row had that ID.
		/// </summary>
		public bool DelCost(int CostID)
		{
			SqlConnection cnn=null;
			try
			{
				cnn=new SqlConnection(connstr);
				cnn.Open();
				string CommandText="delete from Costs where CostID=@CostID";
				SqlCommand mycmd=new SqlCommand(CommandText,cnn);
				mycmd.Parameters.Add("@CostID",CostID);
				mycmd.ExecuteNonQuery();
				cnn.Close();
				cnn.Dispose();
				return true;
			}
			catch(Exception ex)
			{
				if(cnn!=null) cnn.Dispose();
				LogService.Write("DelCost(int CostID)");
				LogService.Write(ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Maps the current reader row to a Cost using the same DBNull checks as the contact
		/// mapper. CostAmount is cast straight to double, which works only when the column comes
		/// back as System.Double, that is, a SQL float. A decimal or money column would throw, and
		/// the method would return null.
		/// </summary>
		public Cost  GetCostFromDataReader(SqlDataReader dr)
		{
			try
			{
				Cost theCost=new Cost();
				if(dr["CostID"] !=null && !Object.Equals(dr["CostID"],System.DBNull.Value))
				{
					theCost.CostID=(int)dr["CostID"];
				}
				if(dr["ActivityID"] !=null && !Object.Equals(dr["ActivityID"],System.DBNull.Value))
				{
					theCost.ActivityID=(int)dr["ActivityID"];
				}
				if(dr["CostTypeID"] !=null && !Object.Equals(dr["CostTypeID"],System.DBNull.Value))
				{
					theCost.CostTypeID=(int)dr["CostTypeID"];
				}
				if(dr["CostDate"] !=null && !Object.Equals(dr["CostDate"],System.DBNull.Value))
				{
					theCost.CostDate=(DateTime)dr["CostDate"];
				}
				if(dr["CostAmount"] !=null && !Object.Equals(dr["CostAmount"],System.DBNull.Value))
				{
					theCost.CostAmount=(double)dr["CostAmount"];
				}
				if(dr["CostMemo"] !=null && !Object.Equals(dr["CostMemo"],System.DBNull.Value))
				{
					theCost.CostMemo=(string)dr["CostMemo"];
				}
				if(dr["CostInitBy"] !=null && !Object.Equals(dr["CostInitBy"],System.DBNull.Value))
				{
					theCost.CostInitBy=(string)dr["CostInitBy"];
				}
				if(dr["CostInitTime"] !=null && !Object.Equals(dr["CostInitTime"],System.DBNull.Value))
				{
					theCost.CostInitTime=(DateTime)dr["CostInitTime"];
				}
				if(dr["CostApprovedBy"] !=null && !Object.Equals(dr["CostApprovedBy"],System.DBNull.Value))
				{
					theCost.CostApprovedBy=(string)dr["CostApprovedBy"];
				}
				if(dr["CostApprovedTime"] !=null && !Object.Equals(dr["CostApprovedTime"],System.DBNull.Value))
				{
					theCost.CostApprovedTime=(DateTime)dr["CostApprovedTime"];
				}
				if(dr["CreateTime"] !=null && !Object.Equals(dr["CreateTime"],System.DBNull.Value))
				{
					theCost.CreateTime=(DateTime)dr["CreateTime"];
				}
				return theCost;
			}
			catch(Exception ex)
			{
				LogService.Write("GetCostFromDataReader for Costs");
				LogService.Write(ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Returns the Cost with this CostID, or null when there is no row, the row cannot be
		/// mapped or the query fails.
		/// </summary>
		public Cost GetCost(int CostID)
		{
			SqlConnection cnn=null;
			try
			{
				Cost theCost=null;
				cnn=new SqlConnection(connstr);
				cnn.Open();
				string CommandText="select * from Costs where CostID=@CostID";
				SqlCommand mycmd=new SqlCommand(CommandText,cnn);
				mycmd.Parameters.Add("@CostID",CostID);
				SqlDataReader dr=mycmd.ExecuteReader();
				if(dr.Read())
				{
					theCost = GetCostFromDataReader(dr);
				}
				dr.Close();
				cnn.Close();
				cnn.Dispose();
				return theCost;			
			}
			catch(Exception ex)
			{
				if(cnn!=null) cnn.Dispose();
				LogService.Write("GetCost(int CostID)");
				LogService.Write(ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Lists the costs of one activity, sorted by CostDate when OrderBy is empty. For example,
		/// ActivityID 4, OrderBy "CostAmount" and OrderDesc 1 give "select * from Costs where
		/// ActivityID=4 order by CostAmount desc".
		/// </summary>
		public ArrayList FindCosts(string OrderBy,int OrderDesc,int ActivityID)
		{
			SqlConnection cnn=null;
			try
			{
				if(!IsSafeSqlFragment(OrderBy))
				{
					return null;
				}
				ArrayList theCosts=new ArrayList();
				cnn=new SqlConnection(connstr);
				cnn.Open();
				string CommandText;
				if (OrderBy=="")
				{
					CommandText="select * from Costs where ActivityID="+ActivityID+" order by CostDate";
				}
				else
				{
					CommandText="select * from Costs where ActivityID="+ActivityID+" order by "+ OrderBy;
				}
				if (OrderDesc>0)
				{
					CommandText=CommandText+" desc";
				}
				SqlCommand mycmd=new SqlCommand(CommandText,cnn);
				SqlDataReader dr=mycmd.ExecuteReader();
				while(dr.Read())
				{
					Cost theCost = GetCostFromDataReader(dr);
					if(theCost != null)
					{
						theCosts.Add(theCost);
					}			
				}
				dr.Close();
				cnn.Close();
				cnn.Dispose();
				return theCosts;			
			}
			catch(Exception ex)
			{
				if(cnn!=null) cnn.Dispose();
				LogService.Write("FindCosts()");
				LogService.Write(ex.Message);
				return null;
			}
		}
		//根据机会查找费用
		public ArrayList FindCostsByOpp(string OrderBy,int OrderDesc,int OpportunityID)
		{
			// Lists the costs of every activity that belongs to one opportunity, by joining Costs
			// to Activities on ActivityID. Only a.* is selected, so GetCostFromDataReader sees the
			// same columns as in FindCosts. OrderBy gets no alias, so a column present in both
			// tables, such as ActivityID, must be written as a.ActivityID or SQL Server reports it
			// as ambiguous.
			SqlConnection cnn=null;
			try
			{
				if(!IsSafeSqlFragment(OrderBy))
				{
					return null;
				}
				ArrayList theCosts=new ArrayList();
				cnn=new SqlConnection(connstr);
				cnn.Open();
				string CommandText;
				if (OrderBy=="")
				{
					CommandText="select a.* from Costs a, Activities b where a.ActivityID=b.ActivityID and b.OpportunityID="+OpportunityID+" order by CostDate";
				}
				else
				{
					CommandText="select a.* from Costs a, Activities b where a.ActivityID=b.ActivityID and b.OpportunityID="+OpportunityID+" order by "+ OrderBy;
				}
				if (OrderDesc>0)
				{
					CommandText=CommandText+" desc";
				}
				SqlCommand mycmd=new SqlCommand(CommandText,cnn);
				SqlDataReader dr=mycmd.ExecuteReader();
				while(dr.Read())
				{
					Cost theCost = GetCostFromDataReader(dr);
					if(theCost != null)
					{
						theCosts.Add(theCost);
					}			
				}
				dr.Close();
				cnn.Close();
				cnn.Dispose();
				return theCosts;			
			}
			catch(Exception ex)
			{
				if(cnn!=null) cnn.Dispose();
				LogService.Write("FindCosts()");
				LogService.Write(ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Inserts a CostType with only its name; CostTypeID is not written. Returns false after
		/// logging if the insert throws.
		/// </summary>
		public bool AddCostType(CostType theCostType)
		{
			SqlConnection cnn=null;
			try
			{
				cnn=new SqlConnection(connstr);
				cnn.Open();
				string CommandText="insert into CostType (CostTypeName) values (@CostTypeName)";
				SqlCommand mycmd=new SqlCommand(CommandText,cnn);
				mycmd.Parameters.Add("@CostTypeName",theCostType.CostTypeName);
				mycmd.ExecuteNonQuery();
				cnn.Close();
				cnn.Dispose();
				return true;
			}
			catch(Exception ex)
			{
				if(cnn!=null) cnn.Dispose();
				LogService.Write("AddCostType(CostType theCostType)");
				LogService.Write(ex.Message);
				return false;
			}

		}

		/// <summary>
		/// Renames the CostType with the given CostTypeID. Returns true without checking whether
		/// any row matched.
		/// </summary>
		public bool UpdateCostType(CostType theCostType)
		{
			SqlConnection cnn=null;
			try
			{
				cnn=new SqlConnection(connstr);
				cnn.Open();
				string CommandText="update CostType set CostTypeName=@CostTypeName where CostTypeID=@CostTypeID";
				SqlCommand mycmd=new SqlCommand(CommandText,cnn);
				mycmd.Parameters.Add("@CostTypeID",theCostType.CostTypeID);
				mycmd.Parameters.Add("@CostTypeName",theCostType.CostTypeName);
				mycmd.ExecuteNonQuery();
				cnn.Close();
				cnn.Dispose();
				return true;
			}
			catch(Exception ex)
			{
				if(cnn!=null) cnn.Dispose();
				LogService.Write("UpdateCostType(CostType theCostType)");
				LogService.Write(ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Deletes a CostType by ID and returns true whenever no exception occurs, whether or not a
		/// row was removed.
		/// </summary>
		public bool DelCostType(int CostTypeID)
		{
			SqlConnection cnn=null;
			try
			{
				cnn=new SqlConnection(connstr);
				cnn.Open();
				string CommandText="delete from CostType where CostTypeID=@CostTypeID";
				SqlCommand mycmd=new SqlCommand(CommandText,cnn);
				mycmd.Parameters.Add("@CostTypeID",CostTypeID);
				mycmd.ExecuteNonQuery();
				cnn.Close();
				cnn.Dispose();
				return true;
			}
			catch(Exception ex)
			{
				if(cnn!=null) cnn.Dispose();
				LogService.Write("DelCostType(int CostTypeID)");
				LogService.Write(ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Maps the current row to a CostType with the same DBNull checks. A missing column or a
		/// CostTypeID that is not an int throws, which is logged and returned as null.
		/// </summary>
		public CostType  GetCostTypeFromDataReader(SqlDataReader dr)
		{
			try
			{
				CostType theCostType=new CostType();
				if(dr["CostTypeID"] !=null && !Object.Equals(dr["CostTypeID"],System.DBNull.Value))
				{
					theCostType.CostTypeID=(int)dr["CostTypeID"];
				}
				if(dr["CostTypeName"] !=null && !Object.Equals(dr["CostTypeName"],System.DBNull.Value))
				{
					theCostType.CostTypeName=(string)dr["CostTypeName"];
				}
				return theCostType;
			}
			catch(Exception ex)
			{
				LogService.Write("GetCostTypeFromDataReader for CostType");
				LogService.Write(ex.Message);
				return null;
			}
		}
	}
}
