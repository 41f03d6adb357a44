/*
 * Manages groups in the CRM_Group table, which form a tree through ParentID, and finds accounts
 * not yet placed under a given root group. Each method opens its own BECommand, binds named
 * parameters and closes it; errors are logged through LogService and returned as false, null or 0
 * instead of thrown. Group rows become objects through GetCRM_GroupFromDataReader and account rows
 * through GetAccountFromDataReader. Deleting a group by ID also removes the permissions rows tied
 * to its ObjectID in one transaction.
 */
using System;
using System.Collections;
using System.Data.OleDb;

using RaldeFen.Common;

namespace RaldeFen.CRM
{
	/// <summary>
	/// CRM_GroupMgr 的摘要说明。
	/// </summary>
	public class CRM_GroupMgr
	{
		public CRM_GroupMgr()
		{
			
		}
		public bool AddCRM_Group(CRM_Group theCRM_Group)
			{
				BECommand cmd = null;
				try
					{
						// GroupID is left out of the insert, so the value on the object is not
						// stored.
						String strSQL = "insert into CRM_Group (Name, ParentID,Creator,ObjectID) values (@Name, @ParentID,@Creator,@ObjectID)";
						cmd =  new BECommand(strSQL,"","");
							cmd.SetParameters("@Name",theCRM_Group.Name);
							cmd.SetParameters("@ParentID",theCRM_Group.ParentID);
							cmd.SetParameters("@Creator",theCRM_Group.Creator);
							cmd.SetParameters("@ObjectID",theCRM_Group.ObjectID);
						cmd.ExecuteNonQuery();
						cmd.Close();

						return true;
					}
				catch(Exception ex)
					{
						if(cmd!=null) cmd.Close();
						LogService.Write("AddCRM_Group(CRM_Group theCRM_Group)");
						LogService.Write(ex.Message);
						return false;
					}
			}
		public bool UpdateCRM_Group(CRM_Group theCRM_Group)
			{
				BECommand cmd = null;
				try
					{
					// The row is chosen by GroupID and all four other columns are overwritten, so
					// the caller must pass a fully filled object.
					String strSQL = "update CRM_Group set Name=@Name, ParentID=@ParentID,Creator=@Creator,ObjectID=@ObjectID where GroupID=@GroupID";
					cmd =  new BECommand(strSQL,"","");
						cmd.SetParameters("@GroupID",theCRM_Group.GroupID);
						cmd.SetParameters("@Name",theCRM_Group.Name);
						cmd.SetParameters("@ParentID",theCRM_Group.ParentID);
						cmd.SetParameters("@Creator",theCRM_Group.Creator);
						cmd.SetParameters("@ObjectID",theCRM_Group.ObjectID);
					cmd.ExecuteNonQuery();
					cmd.Close();

						return true;
					}
				catch(Exception ex)
					{
						if(cmd!=null) cmd.Close();
						LogService.Write("UpdateCRM_Group(CRM_Group theCRM_Group)");
						LogService.Write(ex.Message);
						return false;
					}
			}
		public bool DelCRM_Group(int GroupID)
		{
			// The group is read before anything is deleted because its ObjectID is needed for the
			// second delete, after the row itself is gone.
			CRM_Group theCRM_Group = this.GetCRM_Group(GroupID);
			String strSQL = "delete from CRM_Group where GroupID=" +GroupID;
			BECommand cmd = new BECommand(strSQL,"","");
			// Both deletes run on this one command and its transaction, so the group and its
			// permissions rows either vanish together or, after Rollback, neither does.
			cmd.SetTransaction();
			try
			{
				cmd.ExecuteNonQuery();
				strSQL = "delete from permissions where objectid=@ObjectID";
				cmd.SetSQL(strSQL);
				// If no group had this ID, GetCRM_Group returned null and reading ObjectID here
				// throws, so the first delete is rolled back and false is returned.
				cmd.SetParameters("@ObjectID",theCRM_Group.ObjectID);
				cmd.ExecuteNonQuery();
				cmd.Commit();
				cmd.Close();

				return true;
			}
				catch(Exception ex)
				{
					cmd.Rollback();
					cmd.Close();
					LogService.Write("DelCRM_Group(int GroupID)");
					LogService.Write(ex.Message);
					return false;
				}
		}
		/// <summary>
		/// Unlike the overload taking an int, this deletes only from CRM_Group by ObjectID and
		/// leaves permissions rows untouched.
		/// </summary>
		public bool DelCRM_Group(string ObjectID)
		{
			BECommand cmd = null;
			try
			{
				String strSQL = "delete from CRM_Group where ObjectID=@ObjectID";
				cmd = new BECommand(strSQL,"","");
				cmd.SetParameters("@ObjectID",ObjectID);
				cmd.ExecuteNonQuery();
				cmd.Close();

				return true;
			}
			catch(Exception ex)
			{
				if(cmd!=null) cmd.Close();
				LogService.Write("DelCRM_Group(string ObjectID)");
				LogService.Write(ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Same null and DBNull guard as the other readers: unset columns keep 0 and empty string,
		/// and a column of an unexpected type makes the cast throw, so null is returned.
		/// </summary>
		public CRM_Group GetCRM_GroupFromDataReader(BEDataReader dr)
			{
				try
				{
					CRM_Group theCRM_Group =  new CRM_Group();
					if(dr.Get("GroupID")!=null&&!dr.Get("GroupID").Equals(System.DBNull.Value)) theCRM_Group.GroupID = (System.Int32)dr.Get("GroupID");
					if(dr.Get("Name")!=null&&!dr.Get("Name").Equals(System.DBNull.Value)) theCRM_Group.Name = (System.String)dr.Get("Name");
					if(dr.Get("ParentID")!=null&&!dr.Get("ParentID").Equals(System.DBNull.Value)) theCRM_Group.ParentID = (System.Int32)dr.Get("ParentID");
					if(dr.Get("Creator")!=null&&!dr.Get("Creator").Equals(System.DBNull.Value)) theCRM_Group.Creator = (System.String)dr.Get("Creator");
					if(dr.Get("ObjectID")!=null&&!dr.Get("ObjectID").Equals(System.DBNull.Value)) theCRM_Group.ObjectID = (System.String)dr.Get("ObjectID");
				
					return theCRM_Group;

				}
				catch(Exception ex)
				{
					LogService.Write("GetCRM_GroupFromDataReader for CRM_Group");
					LogService.Write(ex.Message);
					return null;
				}
			}
		public CRM_Group GetCRM_Group(int GroupID)
			{
				BECommand cmd = null;
				try
					{
						CRM_Group theCRM_Group = null;
						String strSQL = "select * from CRM_Group where GroupID=@GroupID";
						cmd =  new BECommand(strSQL,"","");
						cmd.SetParameters("@GroupID",GroupID);
						BEDataReader dr = new BEDataReader();
						dr.SetReader(cmd.ExecuteReader());

						// Only the first matching row is mapped; null means either no such group
						// or a failed query.
						if(dr.Read())
							{
								theCRM_Group = GetCRM_GroupFromDataReader(dr);
							}
						dr.Close();
						cmd.Close();

						return theCRM_Group;
					}
				catch(Exception ex)
					{
						if(cmd!=null) cmd.Close();
						LogService.Write("GetCRM_Group(int GroupID)");
						LogService.Write(ex.Message);
						return null;
					}
			}
		public CRM_Group GetCRM_Group(String ObjectID)
		{
			BECommand cmd = null;
			try
			{
				CRM_Group theCRM_Group = null;
				String strSQL = "select * from CRM_Group where ObjectID=@ObjectID";
				cmd = new BECommand(strSQL,"","");
				cmd.SetParameters("@ObjectID",ObjectID);
				BEDataReader dr = new BEDataReader();
				dr.SetReader(cmd.ExecuteReader());

				if(dr.Read())
				{
					theCRM_Group = GetCRM_GroupFromDataReader(dr);
				}
				dr.Close();
				cmd.Close();

				return theCRM_Group;
				}
			catch(Exception ex)
			{
				if(cmd!=null) cmd.Close();
				LogService.Write("GetCRM_Group(string ObjectID)");
				LogService.Write(ex.Message);
				return null;
			}
		}
		public ArrayList FindCRM_Group(int GroupID,String Name,int ParentID)
			{
				BECommand cmd = null;
				try
					{
						ArrayList theCRM_Groups = new ArrayList();
						// All three conditions use exact equality joined by AND, so every argument
						// must match; a blank Name is matched literally, not skipped.
						String strSQL = "select * from CRM_Group where GroupID=@GroupID and Name=@Name and ParentID=@ParentID";
						cmd =  new BECommand(strSQL,"","");

						cmd.SetParameters("@GroupID",GroupID);
						cmd.SetParameters("@Name",Name);
						cmd.SetParameters("@ParentID",ParentID);

						BEDataReader dr = new BEDataReader();
						dr.SetReader(cmd.ExecuteReader());

						while(dr.Read())
						{
							CRM_Group tmpCRM_Group = GetCRM_GroupFromDataReader(dr);
							if(tmpCRM_Group!=null)theCRM_Groups.Add(tmpCRM_Group);
						}
						dr.Close();
						cmd.Close();

						return theCRM_Groups;
					}
				catch(Exception ex)
					{
						if(cmd!=null) cmd.Close();
						LogService.Write("FindCRM_Group(int GroupID, string Name, int ParentID)");
						LogService.Write(ex.Message);
						return null;
					}
			}
		public ArrayList GetCRM_GroupArray(int ParentID)
		{
			BECommand cmd = null;
			try
			{
				ArrayList theCRM_Groups = new ArrayList();
				// Returns only direct children of ParentID, not deeper descendants; passing 0
				// gives the groups GetRootID treats as roots.
				String strSQL = "SELECT * FROM CRM_Group WHERE ParentID=@ParentID";
				
				cmd =  new BECommand(strSQL,"","");

				cmd.SetParameters("@ParentID",ParentID);

				
				BEDataReader dr = new BEDataReader();
				dr.SetReader(cmd.ExecuteReader());

				while(dr.Read())
					{
						CRM_Group tmpCRM_Group = GetCRM_GroupFromDataReader(dr);
						if(tmpCRM_Group!=null)theCRM_Groups.Add(tmpCRM_Group);
					}
				dr.Close();
				cmd.Close();

				return theCRM_Groups;
			}
			catch(Exception ex)
			{
				if(cmd!=null) cmd.Close();
				LogService.Write("GetCRM_GroupArray(int ParentID)");
				LogService.Write(ex.Message);
				return null;
			}
		}
		/// <summary>
		/// The list holds Account objects: every account whose AccountID has no row in
		/// CRM_groupaccounts under this RootID.
		/// </summary>
		public ArrayList GetCRM_GroupArrayNotIn(int RootID)
		{
			BECommand cmd = null;
			try
			{
				ArrayList theAccounts = new ArrayList();
				
				string strSQL = "SELECT * FROM Accounts WHERE (AccountID NOT IN (SELECT accountid FROM CRM_groupaccounts WHERE RootID = @RootID))";

				cmd =  new BECommand(strSQL,"","");
				cmd.SetParameters("@RootID",RootID);
				
				BEDataReader dr = new BEDataReader();
				dr.SetReader(cmd.ExecuteReader());
				while(dr.Read())
				{
					Account tmpAccount = GetAccountFromDataReader(dr);
					if(tmpAccount!=null)theAccounts.Add(tmpAccount);
				}
				dr.Close();
				cmd.Close();
			
				return theAccounts;
			}
			catch(Exception ex)
			{
				if(cmd!=null) cmd.Close();
				LogService.Write("GetCRM_GroupArrayNotIn(int RootID)");
				LogService.Write(ex.Message);
				return null;
			}
		}
		/// <summary>
		/// Narrows the previous overload to accounts the employee may see. An account qualifies
		/// when a permissions row with one of the employee's security IDs and UserRight above 0
		/// names its ObjectID, or when it belongs through CRM_GroupAccounts to a group whose
		/// ObjectID has such a row. Accounts already under RootID are excluded, and the rest are
		/// sorted by AccountName.
		/// </summary>
		public ArrayList GetCRM_GroupArrayNotIn(int RootID,string EmplID)
		{
			BECommand cmd = null;
			try
			{
				ArrayList theAccounts = new ArrayList();
				CRMMgr theCRMMgr = new CRMMgr();
				string SecurityID = "";
				//Get SecurityID
				SecurityID = theCRMMgr.GetSecurityIDByEmplID(EmplID);
				// A null lookup result becomes an empty string so Split always has input.
				if(SecurityID==null) SecurityID = "";
				// Splits a quoted list such as a','b','c into three IDs. An empty string still
				// yields one empty element, so each IN list gets at least one placeholder and
				// never becomes an empty IN ().
				string[] SecurityIDs = SecurityID.Split(new string[]{"','"}, StringSplitOptions.None);
				
				// The same IDs appear in two IN clauses, so two placeholder sets with prefixes A
				// and B are generated; for three IDs the first is
				// @SecurityIDA0,@SecurityIDA1,@SecurityIDA2.
				string strSQL = "select distinct * from Accounts where (accountid in  (select accountid from accounts where objectid in (select objectid from permissions where  securityid in (" 
					+ GetInPlaceholders("@SecurityIDA", SecurityIDs.Length) + ") and UserRight>0 )) or accountid in (select accountid from CRM_GroupAccounts where groupid in (select groupid from crm_group where objectid in (select objectid from permissions where  securityid in (" + GetInPlaceholders("@SecurityIDB", SecurityIDs.Length) + ") and UserRight>0)))) and (AccountID NOT IN (SELECT accountid FROM CRM_groupaccounts WHERE RootID = @RootID))  order by AccountName";

				cmd =  new BECommand(strSQL,"","");
				// Bound with the same prefixes and suffixes GetInPlaceholders produced, so index i
				// in both sets refers to SecurityIDs[i].
				for(int i=0;i<SecurityIDs.Length;i++)
				{
					cmd.SetParameters("@SecurityIDA"+i,SecurityIDs[i]);
				}
				for(int i=0;i<SecurityIDs.Length;i++)
				{
					cmd.SetParameters("@SecurityIDB"+i,SecurityIDs[i]);
				}
				cmd.SetParameters("@RootID",RootID);
				
				BEDataReader dr = new BEDataReader();
				dr.SetReader(cmd.ExecuteReader());
				while(dr.Read())
				{
					Account tmpAccount = GetAccountFromDataReader(dr);
					if(tmpAccount!=null)theAccounts.Add(tmpAccount);
				}
				dr.Close();
				cmd.Close();
			
				return theAccounts;
			}
			catch(Exception ex)
			{
				if(cmd!=null) cmd.Close();
				LogService.Write("GetCRM_GroupArrayNotIn(int RootID)");
				LogService.Write(ex.Message);
				return null;
			}
		}
		private static string GetInPlaceholders(string prefix, int count)
		{
			string[] names = new string[count];
			for(int i=0;i<count;i++)
			{
				names[i] = prefix + i;
			}
			return String.Join(",", names);
		}
		/// <summary>
		/// Maps one Accounts row onto an Account, copying each of the 15 listed columns only when
		/// it is neither null nor DBNull. The casts demand exact Int32, String or DateTime values,
		/// so a differently typed column throws and the whole row is logged and returned as null,
		/// which callers skip.
		/// </summary>
		public Account GetAccountFromDataReader(BEDataReader dr)
		{
			try
			{
				Account theAccount =  new Account();
				if(dr.Get("AccountID")!=null&&!dr.Get("AccountID").Equals(System.DBNull.Value)) theAccount.AccountID = (System.Int32)dr.Get("AccountID");
				if(dr.Get("AccountNo")!=null&&!dr.Get("AccountNo").Equals(System.DBNull.Value)) theAccount.AccountNo = (System.String)dr.Get("AccountNo");
				if(dr.Get("AccountName")!=null&&!dr.Get("AccountName").Equals(System.DBNull.Value)) theAccount.AccountName = (System.String)dr.Get("AccountName");
				if(dr.Get("AccountTypeID")!=null&&!dr.Get("AccountTypeID").Equals(System.DBNull.Value)) theAccount.AccountTypeID = (System.Int32)dr.Get("AccountTypeID");
				if(dr.Get("AccountAddress")!=null&&!dr.Get("AccountAddress").Equals(System.DBNull.Value)) theAccount.AccountAddress = (System.String)dr.Get("AccountAddress");
				if(dr.Get("AccountTel")!=null&&!dr.Get("AccountTel").Equals(System.DBNull.Value)) theAccount.AccountTel = (System.String)dr.Get("AccountTel");
				if(dr.Get("AccountFax")!=null&&!dr.Get("AccountFax").Equals(System.DBNull.Value)) theAccount.AccountFax = (System.String)dr.Get("AccountFax");
				if(dr.Get("AccountPostCode")!=null&&!dr.Get("AccountPostCode").Equals(System.DBNull.Value)) theAccount.AccountPostCode = (System.String)dr.Get("AccountPostCode");
				if(dr.Get("AccountProvince")!=null&&!dr.Get("AccountProvince").Equals(System.DBNull.Value)) theAccount.AccountProvince = (System.String)dr.Get("AccountProvince");
				if(dr.Get("AccountCity")!=null&&!dr.Get("AccountCity").Equals(System.DBNull.Value)) theAccount.AccountCity = (System.String)dr.Get("AccountCity");
				if(dr.Get("AccountInitTime")!=null&&!dr.Get("AccountInitTime").Equals(System.DBNull.Value)) theAccount.AccountInitTime = (System.DateTime)dr.Get("AccountInitTime");
				if(dr.Get("AccountInitBy")!=null&&!dr.Get("AccountInitBy").Equals(System.DBNull.Value)) theAccount.AccountInitBy = (System.String)dr.Get("AccountInitBy");
				if(dr.Get("IndustryID")!=null&&!dr.Get("IndustryID").Equals(System.DBNull.Value)) theAccount.IndustryID = (System.Int32)dr.Get("IndustryID");
				if(dr.Get("CreateTime")!=null&&!dr.Get("CreateTime").Equals(System.DBNull.Value)) theAccount.CreateTime = (System.DateTime)dr.Get("CreateTime");
				if(dr.Get("ObjectID")!=null&&!dr.Get("ObjectID").Equals(System.DBNull.Value)) theAccount.ObjectID = (System.String)dr.Get("ObjectID");
				
				return theAccount;

			}
			catch(Exception ex)
			{
				LogService.Write("GetAccountFromDataReader for Accounts");
				LogService.Write(ex.Message);
				return null;
			}
		}

		//通过子Group获取RootID！
		public int GetRootID(int GroupID)
		{
			// Walks up the tree one query per level: a group with ParentID 0, a null ParentID or
			// no row at all is its own root. For example, if group 7 has parent 3 and group 3 has
			// parent 0, GetRootID(7) calls GetRootID(3), which returns 3.
			BECommand cmd = null;
			try
			{
				int RootID = 0;
				int ParentID = 0;

				String strSQL = "select ParentID from CRM_Group where GroupID=@GroupID";
				cmd =  new BECommand(strSQL,"","");
				cmd.SetParameters("@GroupID",GroupID);
				BEDataReader dr = new BEDataReader();
				dr.SetReader(cmd.ExecuteReader());
					
				if(dr.Read())
				{
					// Convert.ToInt32 is used instead of a cast, so any numeric column type is
					// accepted.
					if(dr.Get(0)!=null&&!dr.Get(0).Equals(System.DBNull.Value)) ParentID=System.Convert.ToInt32(dr.Get(0));			 
				}
				// Reader and command are closed before recursing, so each level releases its
				// command before the next query runs.
				dr.Close();
				cmd.Close();
		
				// Recursion ends only on a ParentID of 0 or a missing group, so the ParentID chain
				// must reach one.
				if (ParentID==0) 
					{
						RootID=GroupID;
					}
				else 
				{
					RootID = GetRootID(ParentID);
			
				}
				return RootID;
			}
			catch(Exception ex)
			{
				if(cmd!=null) cmd.Close();
				LogService.Write("GetRootID(int GroupID)");
				LogService.Write(ex.Message);
				// A failure at any level returns 0, which each outer call passes back up unchanged
				// as the root.
				return 0;
			}
		}

	}
}
