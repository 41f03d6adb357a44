/*
 * Reads and writes rows of CRM_GroupAccounts, keyed by GroupID and AccountID, with RootID as the
 * only other column written. Each method builds a parameterised statement on a BECommand, runs it
 * and closes the command. On an exception it closes the command, logs the method name and message,
 * and returns false or null. The two read methods map each row through
 * GetCRM_GroupAccountFromDataReader.
 */
using System;
using System.Collections;
using RaldeFen.Common;

namespace RaldeFen.CRM
{
	/// <summary>
	/// 客户群组管理类
	/// </summary>
	public class CRM_GroupAccountMgr
	{
		public bool AddCRM_GroupAccount(CRM_GroupAccount theCRM_GroupAccount)
		{
			BECommand theCommand=null;
			try
			{
				
				string strSql="insert into CRM_GroupAccounts (GroupID, AccountID, RootID) values (@GroupID, @AccountID, @RootID)";
				theCommand=new BECommand(strSql,"","");

				theCommand.SetParameters("@GroupID", theCRM_GroupAccount.GroupID);
				theCommand.SetParameters("@AccountID", theCRM_GroupAccount.AccountID);
				theCommand.SetParameters("@RootID", theCRM_GroupAccount.RootID);
				
				theCommand.ExecuteNonQuery();
				theCommand.Close();
				return true;
			}
			catch(Exception ex)
			{
				if(theCommand!=null) theCommand.Close();
				LogService.Write("AddCRM_GroupAccount(CRM_GroupAccount theCRM_GroupAccount)");
				LogService.Write(ex.Message);
				return false;
			}
		}
		public bool UpdateCRM_GroupAccount(CRM_GroupAccount theCRM_GroupAccount)
		{
			BECommand theCommand=null;
			try
			{
				
				// Only RootID changes, because GroupID and AccountID are the match keys. Moving a
				// link to another group therefore takes a delete and an add. The method returns
				// true whenever the statement runs, even if no row matched.
				string strSql="update CRM_GroupAccounts set RootID=@RootID where GroupID=@GroupID and AccountID=@AccountID";
				theCommand=new BECommand(strSql,"","");

				theCommand.SetParameters("@GroupID", theCRM_GroupAccount.GroupID);
				theCommand.SetParameters("@AccountID", theCRM_GroupAccount.AccountID);
				theCommand.SetParameters("@RootID", theCRM_GroupAccount.RootID);
				
				theCommand.ExecuteNonQuery();
				theCommand.Close();
				return true;
			}
			catch(Exception ex)
			{
				if(theCommand!=null) theCommand.Close();
				LogService.Write("UpdateCRM_GroupAccount(CRM_GroupAccount theCRM_GroupAccount)");
				LogService.Write(ex.Message);
				return false;
			}
		}
		public bool DelCRM_GroupAccount(int GroupID,int AccountID)
		{
			BECommand theCommand=null;
			try
			{
				
				string strSql="delete from CRM_GroupAccounts where GroupID=@GroupID and AccountID=@AccountID";
				theCommand=new BECommand(strSql,"","");
				theCommand.SetParameters("@GroupID", GroupID);
				theCommand.SetParameters("@AccountID", AccountID);
				
				// Also returns true when no row matched.
				theCommand.ExecuteNonQuery();
				theCommand.Close();
				return true;
			}
			catch(Exception ex)
			{
				if(theCommand!=null) theCommand.Close();
				LogService.Write("DelCRM_GroupAccount(int GroupID, int AccountID)");
				LogService.Write(ex.Message);
				return false;
			}
		}
		/// <summary>
		/// Maps the reader's current row by column name, so Read must already have been called. A
		/// NULL column leaves that property as a new CRM_GroupAccount holds it. A failed int cast
		/// is logged and gives null.
		/// </summary>
		public CRM_GroupAccount GetCRM_GroupAccountFromDataReader(BEDataReader dr)
		{
			try
			{
				CRM_GroupAccount theCRM_GroupAccount=new CRM_GroupAccount();

				if(dr.Get("GroupID")!=null && !dr.Get("GroupID").Equals(System.DBNull.Value))
				{
					theCRM_GroupAccount.GroupID=(int)dr.Get("GroupID");
				}
				if(dr.Get("AccountID")!=null && !dr.Get("AccountID").Equals(System.DBNull.Value))
				{
					theCRM_GroupAccount.AccountID=(int)dr.Get("AccountID");
				}
				if(dr.Get("RootID")!=null && !dr.Get("RootID").Equals(System.DBNull.Value))
				{
					theCRM_GroupAccount.RootID=(int)dr.Get("RootID");
				}
								
				return theCRM_GroupAccount;
			}
			catch(Exception ex)
			{
				LogService.Write("GetCRM_GroupAccountFromDataReader for CRM_GroupAccounts");
				LogService.Write(ex.Message);
				return null;
			}
		}
		public CRM_GroupAccount GetCRM_GroupAccount(int GroupID,int AccountID)
		{
			BECommand theCommand=null;
			try
			{
				CRM_GroupAccount theCRM_GroupAccount=null;

				string strSql="select * from CRM_GroupAccounts where GroupID=@GroupID and AccountID=@AccountID";
				theCommand=new BECommand(strSql,"","");

				theCommand.SetParameters("@GroupID",GroupID);
				theCommand.SetParameters("@AccountID",AccountID);
				
				BEDataReader dr=new BEDataReader();
				dr.SetReader(theCommand.ExecuteReader());

				// Only the first row is mapped. The method returns null both when nothing matches
				// and when the query fails.
				if(dr.Read())
				{
					theCRM_GroupAccount=GetCRM_GroupAccountFromDataReader(dr);
				}
				dr.Close();
				theCommand.Close();

				return theCRM_GroupAccount;
			}
			catch(Exception ex)
			{
				if(theCommand!=null) theCommand.Close();
				LogService.Write("GetCRM_GroupAccount(int GroupID, int AccountID)");
				LogService.Write(ex.Message);
				return null;
			}
		}
		public ArrayList FindCRM_GroupAccounts(int GroupID,int AccountID,int RootID)
		{
			BECommand theCommand=null;
			try
			{
				ArrayList theCRM_GroupAccounts=new ArrayList();

				// All three values must match exactly.
				string strSql="select * from CRM_GroupAccounts where GroupID=@GroupID and AccountID=@AccountID and RootID=@RootID";
				theCommand=new BECommand(strSql,"","");

				theCommand.SetParameters("@GroupID",GroupID);
				theCommand.SetParameters("@AccountID",AccountID);
				theCommand.SetParameters("@RootID",RootID);
				
				BEDataReader dr=new BEDataReader();
				dr.SetReader(theCommand.ExecuteReader());

				while(dr.Read())
				{
					CRM_GroupAccount theCRM_GroupAccount=GetCRM_GroupAccountFromDataReader(dr);
					// Rows the mapper returns as null are skipped.
					if(theCRM_GroupAccount!=null)
					{
						theCRM_GroupAccounts.Add(theCRM_GroupAccount);
					}
				}
				dr.Close();
				theCommand.Close();

				return theCRM_GroupAccounts;
			}
			catch(Exception ex)
			{
				if(theCommand!=null) theCommand.Close();
				LogService.Write("FindCRM_GroupAccounts(int GroupID, int AccountID, int RootID)");
				LogService.Write(ex.Message);
				// Returns null on failure and an empty list when nothing matches.
				return null;
			}
		}
	}
}
