/*
 * Reads and writes integer rights in the Permissions table, keyed by a pair of ObjectID and
 * SecurityID. GetPermission reads one right, SetPermission updates or inserts it for one or more
 * security IDs, and FindPermissions lists every pair stored for an object. Each method builds its
 * own BECommand, closes it, and on any exception logs the signature and the message and returns 0,
 * false or null.
 */
using System;
using System.Collections;

using RaldeFen.Common;

namespace RaldeFen.Security
{
	/// <summary>
	/// 权限管理类，表Permissions (ObjectID, SecurityID, UserRight)
	/// </summary>
	public class SecurityMgr
	{
		/// <summary>
		/// 取权限，没有时为0
		/// </summary>
		public int GetPermission(string ObjectID,string SecurityID)
		{
			BECommand theCommand=null;
			try
			{
				// 0 is returned for a missing row, a NULL UserRight and any failure alike.
				int theUserRight=0;
				string strSql="select UserRight from Permissions where ObjectID=@ObjectID and SecurityID=@SecurityID";
				theCommand=new BECommand(strSql,"","");
				theCommand.SetParameters("@ObjectID",ObjectID);
				theCommand.SetParameters("@SecurityID",SecurityID);

				BEDataReader dr=new BEDataReader();
				dr.SetReader(theCommand.ExecuteReader());
				if(dr.Read())
				{
					// Column 0 is UserRight, the only column selected.
					if(dr.Get(0)!=null && !dr.Get(0).Equals(System.DBNull.Value))
					{
						theUserRight=(int)dr.Get(0);
					}
				}
				dr.Close();
				theCommand.Close();

				return theUserRight;
			}
			catch(Exception ex)
			{
				if(theCommand!=null) theCommand.Close();
				LogService.Write("GetPermission(string ObjectID,string SecurityID)");
				LogService.Write(ex.Message);
				return 0;
			}
		}
		/// <summary>
		/// 设权限，SecurityID可为逗号分隔的多个，空的略过
		/// </summary>
		public bool SetPermission(string ObjectID,string SecurityID,int UserRight)
		{
			BECommand theCommand=null;
			try
			{
				// No trimming is done: "A,,B" gives "A", "", "B", the empty part is skipped, and "
				// B" with its space is stored as it stands. A null SecurityID throws here and ends
				// as false.
				foreach(string theSecurityID in SecurityID.Split(','))
				{
					if(theSecurityID=="")
					{
						continue;
					}
					string strSql="update Permissions set UserRight=@UserRight where ObjectID=@ObjectID and SecurityID=@SecurityID";
					theCommand=new BECommand(strSql,"","");
					theCommand.SetParameters("@ObjectID",ObjectID);
					theCommand.SetParameters("@SecurityID",theSecurityID);
					theCommand.SetParameters("@UserRight",UserRight);
					// Works as an upsert: the update runs first, and only when it changes no row
					// is the same command reused for the insert.
					if(theCommand.ExecuteNonQuery()==0)
					{
						theCommand.SetSQL("insert into Permissions (ObjectID, SecurityID, UserRight) values (@ObjectID, @SecurityID, @UserRight)");
						theCommand.SetParameters("@ObjectID",ObjectID);
						theCommand.SetParameters("@SecurityID",theSecurityID);
						theCommand.SetParameters("@UserRight",UserRight);
						theCommand.ExecuteNonQuery();
					}
					// Closed once per security ID, after whichever statement ran last.
					theCommand.Close();
				}
				// Reached only when every listed ID was written.
				return true;
			}
			catch(Exception ex)
			{
				// IDs handled earlier in the list stay written when a later one fails.
				if(theCommand!=null) theCommand.Close();
				LogService.Write("SetPermission(string ObjectID,string SecurityID,int UserRight)");
				LogService.Write(ex.Message);
				return false;
			}
		}
		/// <summary>
		/// 一个对象的所有权限
		/// </summary>
		public ArrayList FindPermissions(string ObjectID)
		{
			BECommand theCommand=null;
			try
			{
				ArrayList thePermissions=new ArrayList();
				string strSql="select SecurityID, UserRight from Permissions where ObjectID=@ObjectID";
				theCommand=new BECommand(strSql,"","");
				theCommand.SetParameters("@ObjectID",ObjectID);

				BEDataReader dr=new BEDataReader();
				dr.SetReader(theCommand.ExecuteReader());
				while(dr.Read())
				{
					// A row whose fields are NULL is still added, with those properties left at
					// the Permission defaults.
					Permission thePermission=new Permission();
					if(dr.Get("SecurityID")!=null && !dr.Get("SecurityID").Equals(System.DBNull.Value))
					{
						thePermission.SecurityID=(string)dr.Get("SecurityID");
					}
					if(dr.Get("UserRight")!=null && !dr.Get("UserRight").Equals(System.DBNull.Value))
					{
						thePermission.UserRight=(int)dr.Get("UserRight");
					}
					thePermissions.Add(thePermission);
				}
				dr.Close();
				theCommand.Close();

				return thePermissions;
			}
			catch(Exception ex)
			{
				if(theCommand!=null) theCommand.Close();
				LogService.Write("FindPermissions(string ObjectID)");
				LogService.Write(ex.Message);
				// null means failure; an object with no rows gives an empty list.
				return null;
			}
		}
	}
}
