/*
 * Reads and writes rows of the CRM_GroupShare table, each of which ties a group to a creator and a
 * shared employee ID. Every method builds a parameterised BECommand, runs it, closes it and
 * returns. On any exception it closes the command if one was made, logs the method's signature and
 * then the message through LogService, and returns false or null instead of throwing.
 * GetCRM_GroupShare and FindCRM_GroupShare both turn their rows into objects through
 * GetCRM_GroupShareFromDataReader, so a column change needs that mapper and the SQL strings
 * changed together.
 */
using System;
using RaldeFen.Common;

namespace RaldeFen.CRM
{
	public class CRM_GroupShareMgr
	{

		/// <summary>
		/// ShareID is not among the inserted columns; only GroupID, Creator and ShareEmplID are
		/// written.
		/// </summary>
		public bool AddCRM_GroupShare(CRM_GroupShare theCRM_GroupShare )

		{
			BECommand theCommand=null;
			try
			{

				string strSql="insert into CRM_GroupShare (GroupID, Creator, ShareEmplID) values (@GroupID, @Creator, @ShareEmplID)";

				theCommand=new BECommand(strSql ,"" ,"");

				theCommand.SetParameters("@GroupID"  ,theCRM_GroupShare.GroupID );
				theCommand.SetParameters("@Creator"  ,theCRM_GroupShare.Creator );
				theCommand.SetParameters("@ShareEmplID"  ,theCRM_GroupShare.ShareEmplID );

				theCommand.ExecuteNonQuery();


				// Closed on the success path here and on the failure path in the catch block, so
				// each path closes the command once.
				theCommand.Close();

				return true;

			}
			catch(Exception e)
			{
				if(theCommand!=null) theCommand.Close();
				// The fixed signature line comes first, so the logged message can be tied to the
				// method that failed.
				LogService.Write("AddCRM_GroupShare(CRM_GroupShare theCRM_GroupShare)");
				LogService.Write(e.Message);

				return false;
			}

		}

		public bool UpdateCRM_GroupShare(CRM_GroupShare theCRM_GroupShare )
		{
			BECommand theCommand=null;
			try
			{

				// The ShareID value only picks the row; an ID that matches nothing changes no row,
				// yet the method still returns true because the affected-row count is not read.
				string strSql="update CRM_GroupShare set GroupID=@GroupID, Creator=@Creator, ShareEmplID=@ShareEmplID where ShareID=@ShareID";

				theCommand=new BECommand(strSql ,"" ,"");

				theCommand.SetParameters("@ShareID"  ,theCRM_GroupShare.ShareID );
				theCommand.SetParameters("@GroupID"  ,theCRM_GroupShare.GroupID );
				theCommand.SetParameters("@Creator"  ,theCRM_GroupShare.Creator );
				theCommand.SetParameters("@ShareEmplID"  ,theCRM_GroupShare.ShareEmplID );

				theCommand.ExecuteNonQuery();


				theCommand.Close();

				return true;

			}
			catch(Exception e)
			{
				if(theCommand!=null) theCommand.Close();
				LogService.Write("UpdateCRM_GroupShare(CRM_GroupShare theCRM_GroupShare)");
				LogService.Write(e.Message);

				return false;
			}

		}


		public bool DelCRM_GroupShare(int ShareID)
		{
			BECommand theCommand=null;
			try
			{

				// Deletes at most the row with this key; a missing ID is not an error and gives
				// true.
				string strSql="delete from CRM_GroupShare where ShareID=@ShareID";

				theCommand=new BECommand(strSql ,"" ,"");
				theCommand.SetParameters("@ShareID"  ,ShareID  );
				theCommand.ExecuteNonQuery();
				theCommand.Close();

				return true;

			}
			catch(Exception e)
			{
				if(theCommand!=null) theCommand.Close();
				LogService.Write("DelCRM_GroupShare(int ShareID)");
				LogService.Write(e.Message);

				return false;
			}

		}

		/// <summary>
		/// Maps the reader's current row to a new object; a column for which dr.Get returns null or
		/// DBNull leaves that property unset. A value of another type makes the cast throw, and the
		/// catch then logs and returns null, which FindCRM_GroupShare skips.
		/// </summary>
		public CRM_GroupShare GetCRM_GroupShareFromDataReader(BEDataReader dr)
		{
			try
			{
				CRM_GroupShare theCRM_GroupShare =new CRM_GroupShare();
				// dr.Get is called twice per column, once for each test, before the value is read
				// a third time.
				if((dr.Get("ShareID")!=null) && (!dr.Get("ShareID").Equals(System.DBNull.Value )))
				{
					theCRM_GroupShare.ShareID =(int)dr.Get("ShareID");
				}
				if((dr.Get("GroupID")!=null) && (!dr.Get("GroupID").Equals(System.DBNull.Value )))
				{
					theCRM_GroupShare.GroupID =(int)dr.Get("GroupID");
				}
				if((dr.Get("Creator")!=null) && (!dr.Get("Creator").Equals(System.DBNull.Value )))
				{
					theCRM_GroupShare.Creator =(string)dr.Get("Creator");
				}
				if((dr.Get("ShareEmplID")!=null) && (!dr.Get("ShareEmplID").Equals(System.DBNull.Value )))
				{
					theCRM_GroupShare.ShareEmplID =(string)dr.Get("ShareEmplID");
				}

				return theCRM_GroupShare;

			}
			catch(Exception e)
			{
				LogService.Write("GetCRM_GroupShareFromDataReader for CRM_GroupShare");
				LogService.Write(e.Message);
				return null ;
			}
	
		}

		/// <summary>
		/// Returns null both when no row has this ShareID and when anything fails, so a caller
		/// cannot tell the two apart.
		/// </summary>
		public CRM_GroupShare GetCRM_GroupShare(int ShareID)
		{
			BECommand theBECommand=null;
			try
			{
				CRM_GroupShare theCRM_GroupShare=null;

				string sql="select * from CRM_GroupShare where ShareID=@ShareID";
				theBECommand =new BECommand (sql  , ""  , "");

				theBECommand.SetParameters ("@ShareID", ShareID );
				BEDataReader dr=new BEDataReader();

				dr.SetReader (theBECommand.ExecuteReader ());
				// Only the first row is read; ShareID is the only key in the where clause.
				if(dr.Read())
				{
					theCRM_GroupShare=GetCRM_GroupShareFromDataReader (dr);
				}
	
				dr.Close();
				theBECommand.Close();
				return theCRM_GroupShare;

			}
			catch(Exception e)
			{
				if(theBECommand!=null) theBECommand.Close();
				LogService.Write("GetCRM_GroupShare(int ShareID)");
				LogService.Write(e.Message);
				return null ;
			}
	
		} 

		/// <summary>
		/// Every argument must match exactly, since the four conditions are joined with and and
		/// carry no wildcards. An empty list means no match; null means failure.
		/// </summary>
		public System.Collections.ArrayList FindCRM_GroupShare(int ShareID, int GroupID, string Creator, string ShareEmplID)
		{
			BECommand theBECommand=null;
			try
			{
				System.Collections.ArrayList theResult=new System.Collections.ArrayList();

				string sql="select * from CRM_GroupShare where ShareID=@ShareID and GroupID=@GroupID and Creator=@Creator and ShareEmplID=@ShareEmplID";
				theBECommand =new BECommand (sql  , ""  , "");

				theBECommand.SetParameters ("@ShareID", ShareID );
				theBECommand.SetParameters ("@GroupID", GroupID );
				theBECommand.SetParameters ("@Creator", Creator );
				theBECommand.SetParameters ("@ShareEmplID", ShareEmplID );
				BEDataReader dr=new BEDataReader();

				dr.SetReader (theBECommand.ExecuteReader ());
				while(dr.Read())
				{
					CRM_GroupShare theCRM_GroupShare=GetCRM_GroupShareFromDataReader (dr);
					// Rows the mapper could not read are dropped rather than added as null.
					if (theCRM_GroupShare!=null)
						theResult.Add(theCRM_GroupShare);
				}
	
				dr.Close();
				theBECommand.Close();
				return theResult;

			}
			catch(Exception e)
			{
				if(theBECommand!=null) theBECommand.Close();
				LogService.Write("FindCRM_GroupShare(int ShareID, int GroupID, string Creator, string ShareEmplID)");
				LogService.Write(e.Message);
				return null ;
			}
	
		} 



	}
}
