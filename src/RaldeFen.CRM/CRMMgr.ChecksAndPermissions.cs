using System;
using RaldeFen.Common;
using RaldeFen.Security;


using System.Data;
using System.Data.SqlClient;

namespace RaldeFen.CRM
{

	public partial class CRMMgr
	{

		public bool HaveChildActivity(int ActivityID)
		{
			try
			{

				bool IsHave = false; 


				SqlConnection con = new SqlConnection(connstr);

				con.Open();

				string strsql = "SELECT Count(*) from Costs where ActivityID=@ActivityID";
				SqlCommand cmd = new SqlCommand(strsql ,con  );
				cmd.Parameters.Add("@ActivityID"  ,ActivityID);
				SqlDataReader dr = cmd.ExecuteReader();

				while (dr.Read())
				{
					if(dr.GetInt32(0)!=0)
					{
						IsHave = true; 
					}				
				}
				dr.Close();

				con.Close();
				con.Dispose();

				return IsHave;
			}
			catch(Exception e)
			{
				LogService.Write("HaveChildActivity(int ActivityID)");
				LogService.Write(e.Message);
				return true;
			}
		}


		public bool HaveChildOpportunities(int OpportunityID)
		{
			try
			{

				bool IsHave = false; 


				SqlConnection con = new SqlConnection(connstr);

				con.Open();

				string strsql = "SELECT Count(*) from Activities where OpportunityID=@OpportunityID";
				SqlCommand cmd = new SqlCommand(strsql ,con  );
				cmd.Parameters.Add("@OpportunityID"  ,OpportunityID);
				SqlDataReader dr = cmd.ExecuteReader();

				while (dr.Read())
				{
					if(dr.GetInt32(0)!=0)
					{
						IsHave = true; 
					}				
				}
				dr.Close();
				strsql = "SELECT Count(*) from Orders where OpportunityID=@OpportunityID";
				SqlCommand cmd2 = new SqlCommand(strsql ,con  );
				cmd2.Parameters.Add("@OpportunityID"  ,OpportunityID);
				SqlDataReader dr2 = cmd2.ExecuteReader();

				while (dr2.Read())
				{
					if(dr2.GetInt32(0)!=0)
					{
						IsHave = true; 
					}				
				}
				dr2.Close();

				con.Close();
				con.Dispose();

				return IsHave;
			}
			catch(Exception e)
			{
				LogService.Write("HaveChildOpportunities(int OpportunityID)");
				LogService.Write(e.Message);
				return true;
			}
		}
	
		public bool HaveChildProduct(int OrderID)
		{
			try
			{

				bool IsHave = false; 


				SqlConnection con = new SqlConnection(connstr);

				con.Open();

				string strsql = "SELECT Count(*) from Products where OrderID=@OrderID";
				SqlCommand cmd = new SqlCommand(strsql ,con  );
				cmd.Parameters.Add("@OrderID"  ,OrderID);
				SqlDataReader dr = cmd.ExecuteReader();

				while (dr.Read())
				{
					if(dr.GetInt32(0)!=0)
					{
						IsHave = true; 
					}				
				}
				dr.Close();

				con.Close();
				con.Dispose();

				return IsHave;
			}
			catch(Exception e)
			{
				LogService.Write("HaveChildProduct(int OrderID)");
				LogService.Write(e.Message);
				return true;
			}
		}


		public bool IsTypeUsed(string TableName ,string FieldName ,int TypeID)
		{
			try
			{

				bool IsUsed = false; 


				SqlConnection con = new SqlConnection(connstr);

				con.Open();

				string strsql = "SELECT Count(*) from " +TableName +" where "+ FieldName +"=@TypeID";
				SqlCommand cmd = new SqlCommand(strsql ,con  );
				cmd.Parameters.Add("@TypeID"  ,TypeID);
				SqlDataReader dr = cmd.ExecuteReader();

				while (dr.Read())
				{
					if(dr.GetInt32(0)!=0)
					{
						IsUsed = true; 
					}				
				}
				dr.Close();

				con.Close();
				con.Dispose();

				return IsUsed;
			}
			catch(Exception e)
			{
				LogService.Write("IsTypeUsed (string TableName,string FieldName,int TypeID)");
				LogService.Write(e.Message);
				return true;
			}
		}



		public int GetPermission(string Type,int theID,string SecurityID)
		{
			try
			{

				int theResult=0;
				string theObjectID="";

				if(Type =="Contacts")
				{

					SqlConnection con = new SqlConnection(connstr);

					con.Open();

					string sql = "select ObjectID from Accounts where AccountID=@AccountID";
					SqlCommand cmd = new SqlCommand(sql,con);
					cmd.Parameters.Add("@AccountID"  ,theID);
					SqlDataReader dr=cmd.ExecuteReader();

					if(dr.Read())
					{
						if(!dr.IsDBNull(0) && dr.GetString(0)!=null)
						{
							theObjectID =dr.GetString(0);
						}				
					}

					dr.Close();
					if(theObjectID!="")
					{

						SecurityMgr theSecurityMgr=new SecurityMgr();
						theResult=theSecurityMgr.GetPermission(theObjectID ,SecurityID);

					}		
					
					
					con.Close();
					con.Dispose();

				}


				if(Type =="Activities")
				{

					SqlConnection con = new SqlConnection(connstr);

					con.Open();

					int theResult1=0;
					int theAccountID=0;

					string sql = "select ObjectID,AccountID from Opportunities where OpportunityID=@OpportunityID";
					SqlCommand cmd = new SqlCommand(sql,con);
					cmd.Parameters.Add("@OpportunityID"  ,theID);
					SqlDataReader dr=cmd.ExecuteReader();

					if(dr.Read())
					{
						if(dr[0]!=null && !dr.IsDBNull(0))
						{
							theObjectID =dr.GetString(0);
						}				
						if(dr[1]!=null && !dr.IsDBNull(1))
						{
							theAccountID =dr.GetInt32(1);
						}				
					}

					dr.Close();
					if(theObjectID!="")
					{

						SecurityMgr theSecurityMgr=new SecurityMgr();
						theResult1=theSecurityMgr.GetPermission(theObjectID ,SecurityID);

						if	(theResult1==0)
						{
							theResult=GetPermission ("Contacts",theAccountID ,SecurityID);
						}
						else
						{
							theResult=theResult1;
						}
					}		
					
					
					con.Close();
					con.Dispose();

				}


				return theResult;

			}
			catch(Exception e)
			{
				LogService.WriteLog("GetPermission(string Type,string theID,string SecurityID)");
				LogService.WriteLog(e.Message);
				return -1;
			}

		}



		public string GetAccountIDStr(int GroupID)
		{
			try
			{


				string theResult="";

					SqlConnection con = new SqlConnection(connstr);

					con.Open();

				string sql="select AccountID from CRM_GroupAccounts where GroupID in (select GroupID from CRM_Group where GroupID=@GroupID or parentid=@GroupID)";
					SqlCommand cmd = new SqlCommand(sql,con);

					cmd.Parameters.Add("@GroupID"  ,GroupID);
					SqlDataReader dr=cmd.ExecuteReader();

					while(dr.Read())
					{
						int theAccountID=0;
						if(dr[0]!=null && !dr[0].Equals(System.DBNull.Value ))
						{
							theAccountID =(int)dr[0];
						}				
					    
						if(theResult!="")
							theResult =theResult + ","+theAccountID.ToString();
						else
							theResult =theAccountID.ToString();
					}

					dr.Close();					

					con.Close();
					con.Dispose();

				return theResult;

			}
			catch(Exception e)
			{
				LogService.WriteLog("GetAccountIDStr()");
				LogService.WriteLog(e.Message);
				return "";
			}

		}


	}

	public class Contact
	{
		private int		m_ContactID;
		private string		m_ContactLastName;
		private string		m_ContactFirstName;
		private int		m_AccountID;
		private string		m_ContactPosition;
		private string		m_ContactDepartment;
		private string		m_ContactSex;
		private string		m_ContactTel;
		private string		m_ContactMobile;
		private string		m_ContactEmail;
		private string		m_ContactFax;
		private string		m_ContactAddress;
		private DateTime		m_ContactInitTime;
		private DateTime		m_CreateTime;
		private string		m_ObjectID;

		public Contact()
		{
			m_ContactID = 0;
			m_ContactLastName = "";
			m_ContactFirstName = "";
			m_AccountID = 0;
			m_ContactPosition = "";
			m_ContactDepartment = "";
			m_ContactSex = "";
			m_ContactTel = "";
			m_ContactMobile = "";
			m_ContactEmail = "";
			m_ContactFax = "";
			m_ContactAddress = "";
			m_ContactInitTime = System.DateTime.Now;
			m_CreateTime = System.DateTime.Now;
			m_ObjectID = "";
		}

		public int ContactID
		{
			get { return m_ContactID; }
			set { m_ContactID = value; }
		}
		public string ContactLastName
		{
			get { return m_ContactLastName; }
			set { m_ContactLastName = value; }
		}
		public string ContactFirstName
		{
			get { return m_ContactFirstName; }
			set { m_ContactFirstName = value; }
		}
		public int AccountID
		{
			get { return m_AccountID; }
			set { m_AccountID = value; }
		}
		public string ContactPosition
		{
			get { return m_ContactPosition; }
			set { m_ContactPosition = value; }
		}
		public string ContactDepartment
		{
			get { return m_ContactDepartment; }
			set { m_ContactDepartment = value; }
		}
		public string ContactSex
		{
			get { return m_ContactSex; }
			set { m_ContactSex = value; }
		}
		public string ContactTel
		{
			get { return m_ContactTel; }
			set { m_ContactTel = value; }
		}
		public string ContactMobile
		{
			get { return m_ContactMobile; }
			set { m_ContactMobile = value; }
		}
		public string ContactEmail
		{
			get { return m_ContactEmail; }
			set { m_ContactEmail = value; }
		}
		public string ContactFax
		{
			get { return m_ContactFax; }
			set { m_ContactFax = value; }
		}
		public string ContactAddress
		{
			get { return m_ContactAddress; }
			set { m_ContactAddress = value; }
		}
		public DateTime ContactInitTime
		{
			get { return m_ContactInitTime; }
			set { m_ContactInitTime = value; }
		}
		public DateTime CreateTime
		{
			get { return m_CreateTime; }
			set { m_CreateTime = value; }
		}
		public string ObjectID
		{
			get { return m_ObjectID; }
			set { m_ObjectID = value; }
		}
	}

	public class Activity
	{
		private int		m_ActivityID;
		private string		m_ActivityTitle;
		private int		m_OpportunityID;
		private int		m_ActivityStateID;
		private DateTime		m_ActivityDeadline;
		private DateTime		m_ActivityTimeBegin;
		private DateTime		m_ActivityTimeEnd;
		private int		m_ActivityTypeID;
		private int		m_ActivityEmployeeID;
		private string		m_ActivityLocation;
		private double		m_ActivityBudget;
		private string		m_ActivityMemo;
		private DateTime		m_CreateTime;
		private string		m_ObjectID;
		private int		m_AccountID;

		public Activity()
		{
			m_ActivityID = 0;
			m_ActivityTitle = "";
			m_OpportunityID = 0;
			m_ActivityStateID = 0;
			m_ActivityDeadline = System.DateTime.Now;
			m_ActivityTimeBegin = System.DateTime.Now;
			m_ActivityTimeEnd = System.DateTime.Now;
			m_ActivityTypeID = 0;
			m_ActivityEmployeeID = 0;
			m_ActivityLocation = "";
			m_ActivityBudget =0;
			m_ActivityMemo = "";
			m_CreateTime = System.DateTime.Now;
			m_ObjectID = "";
			m_AccountID = 0;
		}

		public int ActivityID
		{
			get { return m_ActivityID; }
			set { m_ActivityID = value; }
		}
		public string ActivityTitle
		{
			get { return m_ActivityTitle; }
			set { m_ActivityTitle = value; }
		}
		public int OpportunityID
		{
			get { return m_OpportunityID; }
			set { m_OpportunityID = value; }
		}
		public int ActivityStateID
		{
			get { return m_ActivityStateID; }
			set { m_ActivityStateID = value; }
		}
		public DateTime ActivityDeadline
		{
			get { return m_ActivityDeadline; }
			set { m_ActivityDeadline = value; }
		}
		public DateTime ActivityTimeBegin
		{
			get { return m_ActivityTimeBegin; }
			set { m_ActivityTimeBegin = value; }
		}
		public DateTime ActivityTimeEnd
		{
			get { return m_ActivityTimeEnd; }
			set { m_ActivityTimeEnd = value; }
		}
		public int ActivityTypeID
		{
			get { return m_ActivityTypeID; }
			set { m_ActivityTypeID = value; }
		}
		public int ActivityEmployeeID
		{
			get { return m_ActivityEmployeeID; }
			set { m_ActivityEmployeeID = value; }
		}
		public string ActivityLocation
		{
			get { return m_ActivityLocation; }
			set { m_ActivityLocation = value; }
		}
		public double ActivityBudget
		{
			get { return m_ActivityBudget; }
			set { m_ActivityBudget = value; }
		}
		public string ActivityMemo
		{
			get { return m_ActivityMemo; }
			set { m_ActivityMemo = value; }
		}
		public DateTime CreateTime
		{
			get { return m_CreateTime; }
			set { m_CreateTime = value; }
		}
		public string ObjectID
		{
			get { return m_ObjectID; }
			set { m_ObjectID = value; }
		}
		public int AccountID
		{
			get { return m_AccountID; }
			set { m_AccountID = value; }
		}

	}

	public class OpportunityRate
	{
		private int	m_OpportunityRateID;
		private string	m_OpportunityRateName;

		public OpportunityRate()
		{
			m_OpportunityRateID = 0;
			m_OpportunityRateName = "";
		}
		public int OpportunityRateID
		{
			get { return m_OpportunityRateID; }
			set { m_OpportunityRateID = value; }
		}
		public string OpportunityRateName
		{
			get { return m_OpportunityRateName; }
			set { m_OpportunityRateName = value; }
		}
	}

	public class CRM_GroupShareMgr
	{

		public bool AddCRM_GroupShare(CRM_GroupShare theCRM_GroupShare )

		{
			try
			{

				string strSql="insert into CRM_GroupShare (GroupID, Creator, ShareEmplID) values (@GroupID, @Creator, @ShareEmplID)";

				BECommand theCommand=new BECommand(strSql ,"" ,"");

				theCommand.SetParameters("@GroupID"  ,theCRM_GroupShare.GroupID );
				theCommand.SetParameters("@Creator"  ,theCRM_GroupShare.Creator );
				theCommand.SetParameters("@ShareEmplID"  ,theCRM_GroupShare.ShareEmplID );

				theCommand.ExecuteNonQuery();


				theCommand.Close();

				return true;

			}
			catch(Exception e)
			{
				LogService.Write("AddCRM_GroupShare(CRM_GroupShare theCRM_GroupShare)");
				LogService.Write(e.Message);

				return false;
			}

		}

		public bool UpdateCRM_GroupShare(CRM_GroupShare theCRM_GroupShare )
		{
			try
			{

				string strSql="update CRM_GroupShare set GroupID=@GroupID, Creator=@Creator, ShareEmplID=@ShareEmplID where ShareID=@ShareID";

				BECommand theCommand=new BECommand(strSql ,"" ,"");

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
				LogService.Write("UpdateCRM_GroupShare(CRM_GroupShare theCRM_GroupShare)");
				LogService.Write(e.Message);

				return false;
			}

		}


		public bool DelCRM_GroupShare(int ShareID)
		{
			try
			{

				string strSql="delete from CRM_GroupShare where ShareID=@ShareID";

				BECommand theCommand=new BECommand(strSql ,"" ,"");
				theCommand.SetParameters("@ShareID"  ,ShareID  );
				theCommand.ExecuteNonQuery();
				theCommand.Close();

				return true;

			}
			catch(Exception e)
			{
				LogService.Write("DelCRM_GroupShare(int ShareID)");
				LogService.Write(e.Message);

				return false;
			}

		}

		public CRM_GroupShare GetCRM_GroupShareFromDataReader(BEDataReader dr)
		{
			try
			{
				CRM_GroupShare theCRM_GroupShare =new CRM_GroupShare();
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

		public CRM_GroupShare GetCRM_GroupShare(int ShareID)
		{
			try
			{
				CRM_GroupShare theCRM_GroupShare=null;

				string sql="select * from CRM_GroupShare where ShareID=@ShareID";
				BECommand theBECommand =new BECommand (sql  , ""  , "");

				theBECommand.SetParameters ("@ShareID", ShareID );
				BEDataReader dr=new BEDataReader();

				dr.SetReader (theBECommand.ExecuteReader ());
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
				LogService.Write("GetCRM_GroupShare(int ShareID)");
				LogService.Write(e.Message);
				return null ;
			}
	
		} 

		public System.Collections.ArrayList FindCRM_GroupShare(int ShareID, int GroupID, string Creator, string ShareEmplID)
		{
			try
			{
				System.Collections.ArrayList theResult=new System.Collections.ArrayList();

				string sql="select * from CRM_GroupShare where ShareID=@ShareID and GroupID=@GroupID and Creator=@Creator and ShareEmplID=@ShareEmplID";
				BECommand theBECommand =new BECommand (sql  , ""  , "");

				theBECommand.SetParameters ("@ShareID", ShareID );
				theBECommand.SetParameters ("@GroupID", GroupID );
				theBECommand.SetParameters ("@Creator", Creator );
				theBECommand.SetParameters ("@ShareEmplID", ShareEmplID );
				BEDataReader dr=new BEDataReader();

				dr.SetReader (theBECommand.ExecuteReader ());
				while(dr.Read())
				{
					CRM_GroupShare theCRM_GroupShare=GetCRM_GroupShareFromDataReader (dr);
					if (theCRM_GroupShare!=null)
						theResult.Add(theCRM_GroupShare);
				}
	
				dr.Close();
				theBECommand.Close();
				return theResult;

			}
			catch(Exception e)
			{
				LogService.Write("FindCRM_GroupShare(int ShareID, int GroupID, string Creator, string ShareEmplID)");
				LogService.Write(e.Message);
				return null ;
			}
	
		} 



	}

	public class OrderStatus
	{
		private int	m_OrderStatusID;
		private string	m_OrderStatusName;

		public OrderStatus()
		{
			m_OrderStatusID = 0;
			m_OrderStatusName = "";
		}
		public int OrderStatusID
		{
			get { return m_OrderStatusID; }
			set { m_OrderStatusID = value; }
		}
		public string OrderStatusName
		{
			get { return m_OrderStatusName; }
			set { m_OrderStatusName = value; }
		}
	}

	public class CRM_GroupAccount
	{
		private int		m_GroupID;
		private int		m_AccountID;
		private int		m_RootID;

		public CRM_GroupAccount()
		{
			m_GroupID = 0;
			m_AccountID = 0;
			m_RootID = 0;
		}
		public int GroupID
		{
			get { return m_GroupID; }
			set { m_GroupID = value; }
		}
		public int AccountID
		{
			get { return m_AccountID; }
			set { m_AccountID = value; }
		}
		public int RootID
		{
			get { return m_RootID; }
			set { m_RootID = value; }
		}
	}



	public class Account
	{
		private int		m_AccountID;
		private string		m_AccountNo;
		private string		m_AccountName;
		private int		m_AccountTypeID;
		private string		m_AccountAddress;
		private string		m_AccountTel;
		private string		m_AccountFax;
		private string		m_AccountPostCode;
		private string		m_AccountProvince;
		private string		m_AccountCity;
		private DateTime		m_AccountInitTime;
		private string		m_AccountInitBy;
		private int		m_IndustryID;
		private DateTime		m_CreateTime;
		private string		m_ObjectID;
		private string		m_AccountBank;
		private string		m_AccountBankNo;
		private string		m_AccountStockNo;
		private string		m_AccountTaxNo;
		private string		m_AccountTaxName;
		private string		m_AccountTaxBank;
		private string		m_AccountTaxBankNo;
		private string		m_AccountTaxBankTel;
		private string		m_AccountTaxBankAddress;
		private string		m_AccountHomePage;

		public Account()
		{
			m_AccountID = 0;
			m_AccountNo = "";
			m_AccountName = "";
			m_AccountTypeID = 0;
			m_AccountAddress = "";
			m_AccountTel = "";
			m_AccountFax = "";
			m_AccountPostCode = "";
			m_AccountProvince = "";
			m_AccountCity = "";
			m_AccountInitTime = System.DateTime.Now;
			m_AccountInitBy = "";
			m_IndustryID = 0;
			m_CreateTime = System.DateTime.Now;
			m_ObjectID = "";
			m_AccountBank = "";
			m_AccountBankNo = "";
			m_AccountStockNo = "";
			m_AccountTaxNo = "";
			m_AccountTaxName = "";
			m_AccountTaxBank = "";
			m_AccountTaxBankNo = "";
			m_AccountTaxBankTel = "";
			m_AccountTaxBankAddress = "";
			m_AccountHomePage = "";
		}

		public int AccountID
		{
			get { return m_AccountID; }
			set { m_AccountID = value; }
		}
		public string AccountNo
		{
			get { return m_AccountNo; }
			set { m_AccountNo = value; }
		}
		public string AccountName
		{
			get { return m_AccountName; }
			set { m_AccountName = value; }
		}
		public int AccountTypeID
		{
			get { return m_AccountTypeID; }
			set { m_AccountTypeID = value; }
		}
		public string AccountAddress
		{
			get { return m_AccountAddress; }
			set { m_AccountAddress = value; }
		}
		public string AccountTel
		{
			get { return m_AccountTel; }
			set { m_AccountTel = value; }
		}
		public string AccountFax
		{
			get { return m_AccountFax; }
			set { m_AccountFax = value; }
		}
		public string AccountPostCode
		{
			get { return m_AccountPostCode; }
			set { m_AccountPostCode = value; }
		}
		public string AccountProvince
		{
			get { return m_AccountProvince; }
			set { m_AccountProvince = value; }
		}
		public string AccountCity
		{
			get { return m_AccountCity; }
			set { m_AccountCity = value; }
		}
		public DateTime AccountInitTime
		{
			get { return m_AccountInitTime; }
			set { m_AccountInitTime = value; }
		}
		public string AccountInitBy
		{
			get { return m_AccountInitBy; }
			set { m_AccountInitBy = value; }
		}
		public int IndustryID
		{
			get { return m_IndustryID; }
			set { m_IndustryID = value; }
		}
		public DateTime CreateTime
		{
			get { return m_CreateTime; }
			set { m_CreateTime = value; }
		}
		public string ObjectID
		{
			get { return m_ObjectID; }
			set { m_ObjectID = value; }
		}
		public string AccountBank
		{
			get { return m_AccountBank; }
			set { m_AccountBank = value; }
		}
		public string AccountBankNo
		{
			get { return m_AccountBankNo; }
			set { m_AccountBankNo = value; }
		}
		public string AccountStockNo
		{
			get { return m_AccountStockNo; }
			set { m_AccountStockNo = value; }
		}
		public string AccountTaxNo
		{
			get { return m_AccountTaxNo; }
			set { m_AccountTaxNo = value; }
		}
		public string AccountTaxName
		{
			get { return m_AccountTaxName; }
			set { m_AccountTaxName = value; }
		}
		public string AccountTaxBank
		{
			get { return m_AccountTaxBank; }
			set { m_AccountTaxBank = value; }
		}
		public string AccountTaxBankNo
		{
			get { return m_AccountTaxBankNo; }
			set { m_AccountTaxBankNo = value; }
		}
		public string AccountTaxBankTel
		{
			get { return m_AccountTaxBankTel; }
			set { m_AccountTaxBankTel = value; }
		}
		public string AccountTaxBankAddress
		{
			get { return m_AccountTaxBankAddress; }
			set { m_AccountTaxBankAddress = value; }
		}
		public string AccountHomePage
		{
			get { return m_AccountHomePage; }
			set { m_AccountHomePage = value; }
		}
	}

	public class OpportunityState
	{
		private int	m_OpportunityStateID;
		private string	m_OpportunityStateName;

		public OpportunityState()
		{
			m_OpportunityStateID = 0;
			m_OpportunityStateName = "";
		}
		public int OpportunityStateID
		{
			get { return m_OpportunityStateID; }
			set { m_OpportunityStateID = value; }
		}
		public string OpportunityStateName
		{
			get { return m_OpportunityStateName; }
			set { m_OpportunityStateName = value; }
		}
	}

	public class Industry
	{
		private int	m_IndustryID;
		private string	m_IndustryName;

		public Industry()
		{
			m_IndustryID = 0;
			m_IndustryName = "";
		}
		public int IndustryID
		{
			get { return m_IndustryID; }
			set { m_IndustryID = value; }
		}
		public string IndustryName
		{
			get { return m_IndustryName; }
			set { m_IndustryName = value; }
		}

	}



	public class TaskState
	{
		private int	m_TaskStateID;
		private string	m_TaskStateName;

		public TaskState()
		{
			m_TaskStateID = 0;
			m_TaskStateName = "";
		}
		public int TaskStateID
		{
			get { return m_TaskStateID; }
			set { m_TaskStateID = value; }
		}
		public string TaskStateName
		{
			get { return m_TaskStateName; }
			set { m_TaskStateName = value; }
		}
	}

	public class CRM_Recent
	{
		private int		m_RecID;
		private string		m_EmplID;
		private int		m_TheID;
		private DateTime		m_AccessTime;
		private string		m_Type;

		public CRM_Recent()
		{
			m_RecID = 0;
			m_EmplID = "";
			m_TheID = 0;
			m_AccessTime = System.DateTime.Now;
			m_Type = "";
		}

		public int RecID
		{
			get { return m_RecID; }
			set { m_RecID = value; }
		}
		public string EmplID
		{
			get { return m_EmplID; }
			set { m_EmplID = value; }
		}
		public int TheID
		{
			get { return m_TheID; }
			set { m_TheID = value; }
		}
		public DateTime AccessTime
		{
			get { return m_AccessTime; }
			set { m_AccessTime = value; }
		}
		public string Type
		{
			get { return m_Type; }
			set { m_Type = value; }
		}
	}



}
