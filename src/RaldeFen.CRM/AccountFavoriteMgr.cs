/*
 * Stores and reads the links between employees and their favorite accounts in the AccountFavorite
 * table. Each public method opens its own BECommand, binds named parameters, runs one statement
 * and closes the command. Failures are caught, written to LogService as the method signature
 * followed by the exception message, and reported as false or null rather than thrown. Both
 * reading methods hand each row to GetAccountFavoriteFromDataReader, so that method alone decides
 * how columns become fields.
 */
using System;
using System.Collections;

using RaldeFen.Common;

namespace RaldeFen.CRM
{
	/// <summary>
	/// AccountFavoriteMgr 的摘要说明。
	/// </summary>
	public class AccountFavoriteMgr
	{
		public bool AddAccountFavorite(AccountFavorite theAccountFavorite)
			{
				BECommand cmd = null;
				try
					{
						// FavoriteID is not in the column list, so whatever the object holds there
						// is ignored, and the new row's ID is not read back into the object.
						String strSQL = "insert into AccountFavorite (AccountID, EmplID) values (@AccountID, @EmplID)";
						cmd =  new BECommand(strSQL,"","");
						cmd.SetParameters("@AccountID",theAccountFavorite.AccountID);
						cmd.SetParameters("@EmplID",theAccountFavorite.EmplID);
						cmd.ExecuteNonQuery();
						cmd.Close();

						return true;
					}
				catch(Exception ex)
					{
						// cmd is still null if the BECommand constructor threw, hence the check
						// before closing.
						if(cmd!=null) cmd.Close();
						LogService.Write("AddAccountFavorite(AccountFavorite theAccountFavorite)");
						LogService.Write(ex.Message);
						return false;
					}
			}
		public bool UpdateAccountFavorite(AccountFavorite theAccountFavorite)
			{
				BECommand cmd = null;
				try
					{
					// Rewrites both columns of the row whose FavoriteID matches; if none matches,
					// nothing changes and true is still returned.
					String strSQL = "update AccountFavorite set AccountID=@AccountID, EmplID=@EmplID where FavoriteID=@FavoriteID";
					cmd =  new BECommand(strSQL,"","");
						cmd.SetParameters("@FavoriteID",theAccountFavorite.FavoriteID);
						cmd.SetParameters("@AccountID",theAccountFavorite.AccountID);
						cmd.SetParameters("@EmplID",theAccountFavorite.EmplID);	
					cmd.ExecuteNonQuery();
					cmd.Close();

						return true;
					}
				catch(Exception ex)
					{
						if(cmd!=null) cmd.Close();
						LogService.Write("UpdateAccountFavorite(AccountFavorite theAccountFavorite)");
						LogService.Write(ex.Message);
						return false;
					}
			}
		public bool DelAccountFavorite(int FavoriteID)
			{
				BECommand cmd = null;
				try
					{
						// The affected row count is not checked, so true comes back even when no
						// row had this FavoriteID.
						String strSQL = "delete from AccountFavorite where FavoriteID=@FavoriteID";
						cmd =  new BECommand(strSQL,"","");
						cmd.SetParameters("@FavoriteID",FavoriteID);
						cmd.ExecuteNonQuery();
						cmd.Close();

						return true;
					}
				catch(Exception ex)
					{
						if(cmd!=null) cmd.Close();
						LogService.Write("DelAccountFavorite(int FavoriteID)");
						LogService.Write(ex.Message);
						return false;
					}
			}
		/// <summary>
		/// Copies each column into a fresh AccountFavorite only when it is neither null nor DBNull,
		/// so missing values keep the defaults of 0 and empty string. The casts need exactly Int32
		/// and String; any other type throws and the row comes back as null.
		/// </summary>
		public AccountFavorite GetAccountFavoriteFromDataReader(BEDataReader dr)
		{
			try
			{
				AccountFavorite theAccountFavorite =  new AccountFavorite();
				if(dr.Get("FavoriteID")!=null&&!dr.Get("FavoriteID").Equals(System.DBNull.Value)) theAccountFavorite.FavoriteID = (System.Int32)dr.Get("FavoriteID");
				if(dr.Get("AccountID")!=null&&!dr.Get("AccountID").Equals(System.DBNull.Value)) theAccountFavorite.AccountID = (System.Int32)dr.Get("AccountID");
				if(dr.Get("EmplID")!=null&&!dr.Get("EmplID").Equals(System.DBNull.Value)) theAccountFavorite.EmplID = (System.String)dr.Get("EmplID");
				
				return theAccountFavorite;

			}
			catch(Exception ex)
			{
				LogService.Write("GetAccountFavoriteFromDataReader for AccountFavorite");
				LogService.Write(ex.Message);
				return null;
			}
		}
		public AccountFavorite GetAccountFavorite(int FavoriteID)
			{
				BECommand cmd = null;
				try
					{
						AccountFavorite theAccountFavorite = null;
						String strSQL = "select * from AccountFavorite where FavoriteID=@FavoriteID";
						cmd =  new BECommand(strSQL,"","");
						cmd.SetParameters("@FavoriteID",FavoriteID);
						BEDataReader dr = new BEDataReader();
						dr.SetReader(cmd.ExecuteReader());

						// Only the first row is used; with no match the method returns null, the
						// same value it returns on error.
						if(dr.Read())
							{
								theAccountFavorite = GetAccountFavoriteFromDataReader(dr);
							}
						dr.Close();
						cmd.Close();

						return theAccountFavorite;
					}
				catch(Exception ex)
					{
						if(cmd!=null) cmd.Close();
						LogService.Write("GetAccountFavorite(int FavoriteID)");
						LogService.Write(ex.Message);
						return null;
					}
			}
		public bool DelAccountFavoriteByEmplID(string EmplID)
		{
			BECommand cmd = null;
			try
			{
				// Removes every favorite the employee has in one statement.
				String strSQL = "delete from AccountFavorite where EmplID=@EmplID";
				cmd =  new BECommand(strSQL,"","");
				cmd.SetParameters("@EmplID",EmplID);
				cmd.ExecuteNonQuery();
				cmd.Close();
		
				return true;
			}
			catch(Exception ex)
			{
				if(cmd!=null) cmd.Close();
				LogService.Write("DelAccountFavoriteByEmplID(int EmplID)");
				LogService.Write(ex.Message);
				return false;
			}
		}
		public ArrayList GetAccountFavoriteByEmpl(String EmplID)
			{
				BECommand cmd = null;
				try
					{
						ArrayList theAccountFavorites = new ArrayList();
						String strSQL = "select * from AccountFavorite where EmplID=@EmplID";
						cmd =  new BECommand(strSQL,"","");

						cmd.SetParameters("@EmplID",EmplID);

						BEDataReader dr = new BEDataReader();
						dr.SetReader(cmd.ExecuteReader());

						// Rows that fail to map come back as null and are skipped, so the list can
						// be shorter than the result set; no rows gives an empty list, while null
						// means the query failed.
						while(dr.Read())
							{
								AccountFavorite tmpAccountFavorite = GetAccountFavoriteFromDataReader(dr);
								if(tmpAccountFavorite!=null)theAccountFavorites.Add(tmpAccountFavorite);
							}
						dr.Close();
						cmd.Close();

						return theAccountFavorites;
					}
				catch(Exception ex)
					{
						if(cmd!=null) cmd.Close();
						LogService.Write("GetAccountFavoriteByEmpl(string Empl)");
						LogService.Write(ex.Message);
						return null;
					}
			}

	}
}
