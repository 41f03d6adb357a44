/*
 * Looks up security IDs, entity IDs, manager chains and account object IDs in the Employees,
 * Departments, Roles, Accounts and Permissions tables. It then writes permissions through
 * SecurityMgr using those results. Most lookups split a comma-separated ID string, turn it into
 * numbered placeholders with InList, bind the values with SetInParameters, and join the values
 * they read back into a comma-separated string. GrantPermission and SetNotPermission chain these
 * lookups into SecurityMgr.SetPermission calls. Each lookup catches its own exceptions, closes the
 * command, logs the method name and message, and returns "", null or 0.
 */
using System;
using System.Collections;

using RaldeFen.Common;
using RaldeFen.Security;

namespace RaldeFen.CRM
{
	/// <summary>
	/// 公共管理类
	/// </summary>
	public	class CRM_Else
	{
		public CRM_Else()
		{
			
		}
		/// <summary>
		/// 生成参数列表
		/// </summary>
		private static string InList(string[] ids,string prefix)
		{
			string sList="";
			for(int i=0;i<ids.Length;i++)
			{
				if(sList!="")
				{
					sList=sList+",";
				}
				sList=sList+prefix+i;
			}
			return sList;
		}
		/// <summary>
		/// 设置参数列表的值
		/// </summary>
		private static void SetInParameters(BECommand theCommand,string prefix,string[] ids)
		{
			// Binds ids[i] to prefix+i, which is the i-th placeholder InList produced.
			for(int i=0;i<ids.Length;i++)
			{
				theCommand.SetParameters(prefix+i,ids[i]);
			}
		}
		/// <summary>
		/// 检查字段名或表名
		/// </summary>
		private static bool IsSafeName(string name)
		{
			// Returns true only for a non-empty name made of letters, digits, underscores, dots
			// and square brackets. So "dbo.[Accounts]" passes, and "Accounts x" fails on the
			// space. GetAccountMaxID depends on this because table and column names go straight
			// into the SQL text.
			if(name==null || name=="")
			{
				return false;
			}
			foreach(char ch in name)
			{
				if(!char.IsLetterOrDigit(ch) && ch!='_' && ch!='.' && ch!='[' && ch!=']')
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// 取安全ID
		/// </summary>
		public string GetSecurityID(string theID,int type)
		{
			BECommand theCommand=null;
			try
			{
				string theSecurityID="";
				string sql="";
				// String.Split always returns at least one element, so "3,7" becomes @ID0 and
				// @ID1. The type argument picks the table: 0 is Employees by EmplID, 1 is
				// Departments by DeptID, and 2 is Roles by RoleID.
				string[] theIDs=theID.Split(',');
				if(type==0)
				{
					sql="select SecurityID from Employees where EmplID in ("+InList(theIDs,"@ID")+")";
				}
				if(type==1)
				{
					sql="select SecurityID from Departments where DeptID in ("+InList(theIDs,"@ID")+")";
				}
				if(type==2)
				{
					sql="select SecurityID from Roles where RoleID in ("+InList(theIDs,"@ID")+")";
				}
				theCommand=new BECommand(sql,"","");
				SetInParameters(theCommand,"@ID",theIDs);

				BEDataReader dr=new BEDataReader();
				dr.SetReader(theCommand.ExecuteReader());

				while(dr.Read())
				{
					// NULL SecurityID values are skipped, so the result holds only the non-null
					// values in reader order, e.g. "S1,S2".
					if(dr.Get(0)!=null && !dr.Get(0).Equals(System.DBNull.Value))
					{
						string strSecurityID=(string)dr.Get(0);
						if(theSecurityID!="")
						{
							theSecurityID=theSecurityID+","+strSecurityID;
						}
						else
						{
							theSecurityID=strSecurityID;
						}
					}
				}
				dr.Close();
				theCommand.Close();

				return theSecurityID;
			}
			catch(Exception ex)
			{
				if(theCommand!=null) theCommand.Close();
				LogService.Write("GetSecurityID(string theID,int type)");
				LogService.Write(ex.Message);
				return "";
			}
		}
		
		/// <summary>
		/// 取ID
		/// </summary>
		public string GetTheID(string securityID,int type)
		{
			BECommand theCommand=null;
			try
			{
				string sReturn="";
				string Description="";
				string sql="";
				// Works the reverse way from GetSecurityID: the same type codes pick the table,
				// but rows are matched on SecurityID.
				string[] securityIDs=securityID.Split(',');
				if(type==0)
				{
					sql="select EmplID,EmplNameL + EmplNameF from Employees where SecurityID in ("+InList(securityIDs,"@SecurityID")+")";
				}
				if(type==1)
				{
					sql="select DeptID,DeptName from Departments where SecurityID in ("+InList(securityIDs,"@SecurityID")+")";
				}
				if(type==2)
				{
					sql="select RoleID,RoleName from Roles where SecurityID in ("+InList(securityIDs,"@SecurityID")+")";
				}

				theCommand=new BECommand(sql,"","");
				SetInParameters(theCommand,"@SecurityID",securityIDs);
				BEDataReader dr=new BEDataReader();
				dr.SetReader(theCommand.ExecuteReader());

				while(dr.Read())
				{
					// Both parts are reset for each row, so a NULL column gives an empty part
					// rather than the previous row's value.
					string strID="";
					Description="";
					if(dr.Get(0)!=null && !dr.Get(0).Equals(System.DBNull.Value))
					{
						strID=(string)dr.Get(0);
					}
					if(dr.Get(1)!=null && !dr.Get(1).Equals(System.DBNull.Value))
					{
						Description=(string)dr.Get(1);
					}

					// Rows are joined as "ID,Description" pairs separated by "|", e.g.
					// "5,Sales|6,Support".
					if(sReturn!="")
					{
						sReturn=sReturn+"|"+strID+","+Description;
					}
					else
					{
						sReturn=strID+","+Description;
					}
				}
				dr.Close();
				theCommand.Close();

				return(sReturn);
			}
			catch(Exception ex)
			{
				if(theCommand!=null) theCommand.Close();
				LogService.Write("GetTheID(string securityID,int type)");
				LogService.Write(ex.Message);
				return "";
			}
		}
		/// <summary>
		/// 取管理人员员工
		/// </summary>
		public string GetManagerID(string EmplID)
		{
			BECommand theCommand=null;
			try
			{
				string sReturn="";
				string sql="";
				// A comma-separated input recurses on each ID and joins the non-empty chains.
				// Repeats are kept: if A and D both report to B, and B reports to C, "A,D" gives
				// "B,C,B,C".
				if(EmplID.IndexOf(",")!=-1)
				{
					string[] IDArr=EmplID.Split(',');
					foreach(string theEmplID in IDArr)
					{
						string str=GetManagerID(theEmplID);
						if(str!="")
						{
							if(sReturn!="")
							{
								sReturn=sReturn+","+str;
							}
							else
							{
								sReturn=str;
							}
						}
					}
				}
				else
				{
					sql="select ManagerID from Employees where EmplID = @EmplID";
					theCommand=new BECommand(sql,"","");
					theCommand.SetParameters("@EmplID",EmplID);
					BEDataReader dr=new BEDataReader();
					dr.SetReader(theCommand.ExecuteReader());
					//查询所主管
					string ManagerID="";
					if(dr.Read())
					{
						if(dr.Get(0)!=null && !dr.Get(0).Equals(System.DBNull.Value))
						{
							ManagerID=(string)dr.Get(0);
						}
					}
					// The reader and command are closed before recursing, so no level keeps a
					// command open while deeper levels run.
					dr.Close();
					theCommand.Close();
					
					if(ManagerID!="")
					{
						if(sReturn!="")
						{
							sReturn=sReturn+","+ManagerID;
						}
						else
						{
							sReturn=ManagerID;
						}

						// Walks up the management chain. If A's manager is B and B's is C, the
						// call for A takes "B" and appends GetManagerID("B"), which is "C", giving
						// "B,C". The walk stops at an employee whose ManagerID is NULL or empty.
						string sManagerIDs=GetManagerID(ManagerID);
						if(sManagerIDs!="")
						{
							if(sReturn!="")
							{
								sReturn=sReturn+","+sManagerIDs;
							}
							else
							{
								sReturn=sManagerIDs;
							}
						}
					}
				}

				return sReturn;
			}
			catch(Exception ex)
			{
				if(theCommand!=null) theCommand.Close();
				LogService.Write("GetManagerID(string EmplID)");
				LogService.Write(ex.Message);
				return "";
			}
		}
		/// <summary>
		/// 取客户的ObjectID
		/// </summary>
		public ArrayList GetObjectID(string AccountID)
		{
			BECommand theCommand=null;
			try
			{
				ArrayList sReturn=new ArrayList();
				string[] AccountIDs=AccountID.Split(',');
				string sql="";
				
				sql="select ObjectID from Accounts where AccountID in ("+InList(AccountIDs,"@AccountID")+")";
				
				theCommand=new BECommand(sql,"","");
				SetInParameters(theCommand,"@AccountID",AccountIDs);
				BEDataReader dr=new BEDataReader();
				dr.SetReader(theCommand.ExecuteReader());

				while(dr.Read())
				{
					if(dr.Get(0)!=null && !dr.Get(0).Equals(System.DBNull.Value))
					{
						sReturn.Add((string)dr.Get(0));
					}
				}
				dr.Close();
				theCommand.Close();

				return sReturn;
			}
			catch(Exception ex)
			{
				if(theCommand!=null) theCommand.Close();
				LogService.Write("GetObjectID(string AccountID)");
				LogService.Write(ex.Message);
				// Returns null on failure and an empty list when no account matches.
				return null;
			}
		}
		/// <summary>
		/// 根据ObjectID 得到SecurityID
		/// </summary>
		public string GetSecurityIDByObjectID(string ObjectID)
		{
			BECommand theCommand=null;
			try
			{
				string sReturn="";
				string sql="";

				// Only rows with UserRight above zero are counted.
				sql="select SecurityID from Permissions where ObjectID=@ObjectID and UserRight>0";

				theCommand=new BECommand(sql,"","");
				theCommand.SetParameters("@ObjectID",ObjectID);
				BEDataReader dr=new BEDataReader();
				dr.SetReader(theCommand.ExecuteReader());

				while(dr.Read())
				{
					if(dr.Get(0)!=null && !dr.Get(0).Equals(System.DBNull.Value))
					{
						if(sReturn!="")
						{
							sReturn=sReturn+","+(string)dr.Get(0);
						}
						else
						{
							sReturn=(string)dr.Get(0);
						}
					}
				}
				dr.Close();
				theCommand.Close();
				return sReturn;
			}
			catch(Exception ex)
			{
				if(theCommand!=null) theCommand.Close();
				LogService.Write("GetSecurityIDByObjectID(string ObjectID)");
				LogService.Write(ex.Message);
				return "";
			}
		}
		/// <summary>
		/// 根据ObjectID 得到SecurityID 但SecurityID不等于 某一个
		/// </summary>
		public string GetSecurityIDNot(string ObjectID,string SecurityID)
		{
			BECommand theCommand=null;
			try
			{
				string sReturn="";
				string sql="";
				string[] SecurityIDs=SecurityID.Split(',');
				// Returns every security ID that has a permission row on the object, except the
				// listed ones, whatever its UserRight.
				sql="select SecurityID from Permissions where ObjectID=@ObjectID and SecurityID not in ("+InList(SecurityIDs,"@SecurityID")+")";
				
				theCommand=new BECommand(sql,"","");
				theCommand.SetParameters("@ObjectID",ObjectID);
				SetInParameters(theCommand,"@SecurityID",SecurityIDs);
				BEDataReader dr=new BEDataReader();
				dr.SetReader(theCommand.ExecuteReader());

				while(dr.Read())
				{
					if(dr.Get(0)!=null && !dr.Get(0).Equals(System.DBNull.Value))
					{
						if(sReturn!="")
						{
							sReturn=sReturn+","+(string)dr.Get(0);
						}
						else
						{
							sReturn=(string)dr.Get(0);
						}
					}
				}
				dr.Close();
				theCommand.Close();
				return sReturn;
			}			
			catch(Exception ex)
			{
				if(theCommand!=null) theCommand.Close();
				LogService.Write("GetSecurityIDNot(string ObjectID,string SecurityID)");
				LogService.Write(ex.Message);
				return "";
			}
		}
		/// <summary>
		/// 修改该权限
		/// </summary>
		public bool SetNotPermission(string ObjectID,string SecurityID,int UserRight)
		{
			try
			{
				bool bReturn=true;
				SecurityMgr theSec=new SecurityMgr();
				
				// Applies UserRight to every other holder. With holders S1, S2 and S3 and
				// SecurityID "S1", it sets S2 and S3.
				string SecurityIDsNot=GetSecurityIDNot(ObjectID,SecurityID);
				foreach(string theSecurityID in SecurityIDsNot.Split(','))
				{

					// A failed call makes the result false, but the loop goes on with the
					// remaining IDs.
					if(!theSec.SetPermission(ObjectID,theSecurityID,UserRight))
					{
						bReturn=false;
					}
				}
				return bReturn;
			}
			catch(Exception ex)
			{
				LogService.Write("SetNotPermission(string ObjectID,string SecurityID,int UserRight)");
				LogService.Write(ex.Message);
				return false;
			}
		}
		/// <summary>
		/// 查出表中最大的值
		/// </summary>
		public int GetAccountMaxID(string FieldName,string TableName)
		{
			BECommand theCommand=null;
			try
			{
				int iReturn=0;
				string sql="";
				if(!IsSafeName(FieldName) || !IsSafeName(TableName))
				{
					return 0;
				}
				sql="select max("+FieldName+") from "+TableName;

				theCommand=new BECommand(sql,"","");
				BEDataReader dr=new BEDataReader();
				dr.SetReader(theCommand.ExecuteReader());

				if(dr.Read())
				{
					if(dr.Get(0)!=null && !dr.Get(0).Equals(System.DBNull.Value))
					{
						// MAX over an empty table is NULL, which leaves the result at 0. A
						// rejected name or any caught failure also gives 0.
						iReturn=(int)dr.Get(0);
					}
				}
				dr.Close();
				theCommand.Close();

				return iReturn;
			}
			catch(Exception ex)
			{
				if(theCommand!=null) theCommand.Close();
				LogService.Write("GetAccountMaxID(string FieldName,string TableName)");
				LogService.Write(ex.Message);
				return 0;
			}
		}
		/// <summary>
		/// 赋予权限
		/// </summary>
		public void GrantPermission(string EmplID,string ObjectID,int Permission,bool bIncludeManager)
		{
			// Sets Permission for the employee's own security ID first. When bIncludeManager is
			// set, it then does the same for the security IDs of the whole manager chain, passed
			// as one comma-joined string. There is no catch here, so anything SecurityMgr throws
			// reaches the caller.
			SecurityMgr theSec=new SecurityMgr();
			//自己
			string SecurityID=GetSecurityID(EmplID,0);
			theSec.SetPermission(ObjectID,SecurityID,Permission);

			if(bIncludeManager)
			{
				//经理
				string ManagerEmplIDs=GetManagerID(EmplID);
				if(ManagerEmplIDs!="")
				{
					string ManagerSecurityIDs=GetSecurityID(ManagerEmplIDs,0);
					theSec.SetPermission(ObjectID,ManagerSecurityIDs,Permission);
				}
			}
		}
		/// <summary>
		/// 继承上级权限
		/// </summary>
		public void InheritPermission(string ObjectID,string ParentObjectID)
		{
			SecurityMgr theSec=new SecurityMgr();
			ArrayList pers=theSec.FindPermissions(ParentObjectID);
			// Copies each parent entry onto ObjectID with the same SecurityID and UserRight.
			// Entries the child has that the parent lacks are left as they are.
			foreach(Permission per in pers)
			{
				theSec.SetPermission(ObjectID,per.SecurityID,per.UserRight);
			}
		}
	}
}
