/*
 * Creates rows through the library's own add calls, as a caller would, and returns the new ids.
 * Each add answers only a bool, so the helper asserts success and then reads the id back by the
 * column it just set: name, last name or title. Callers must pass values no other row has, or
 * ExecuteScalar hands back the first matching row's id. Group reads its id back through the
 * library's lookup by object id, and GroupAccount returns nothing.
 */
using Xunit;

namespace RaldeFen.CRM.Tests
{
	/// <summary>
	/// Rows added through the library, as a caller adds them; each returns the new id.
	/// </summary>
	public static class Make
	{
		/// <summary>
		/// objectID defaults to "". Tests that set permissions pass their own.
		/// </summary>
		public static int Account(string name, string objectID = "")
		{
			Account a = new Account();
			a.AccountName = name;
			a.ObjectID = objectID;
			Assert.True(new CRMMgr().AddAccount(a));
			return Db.Int("select AccountID from Accounts where AccountName=@p0", name);
		}

		public static int Contact(int accountID, string lastName, string objectID = "")
		{
			Contact c = new Contact();
			c.AccountID = accountID;
			c.ContactLastName = lastName;
			c.ObjectID = objectID;
			Assert.True(new CRMMgr().AddContact(c));
			return Db.Int("select ContactID from Contacts where ContactLastName=@p0", lastName);
		}

		public static int Opportunity(int accountID, string title, string objectID = "")
		{
			Opportunity o = new Opportunity();
			o.AccountID = accountID;
			o.OpportunityTitle = title;
			o.ObjectID = objectID;
			Assert.True(new CRMMgr().AddOpportunity(o));
			return Db.Int("select OpportunityID from Opportunities where OpportunityTitle=@p0", title);
		}

		public static int Activity(int accountID, int opportunityID, string title, string objectID = "")
		{
			Activity a = new Activity();
			a.AccountID = accountID;
			a.OpportunityID = opportunityID;
			a.ActivityTitle = title;
			a.ObjectID = objectID;
			Assert.True(new CRMMgr().AddActivity(a));
			return Db.Int("select ActivityID from Activities where ActivityTitle=@p0", title);
		}

		/// <summary>
		/// Zero is passed for any account, opportunity, contact or product the test does not need.
		/// </summary>
		public static int Order(int accountID, int opportunityID, int contactID, string title, string objectID = "", int productID = 0)
		{
			Order o = new Order();
			o.AccountID = accountID;
			o.OpportunityID = opportunityID;
			o.ContactID = contactID;
			o.OrderTitle = title;
			o.ObjectID = objectID;
			o.ProductID = productID;
			Assert.True(new CRMMgr().AddOrder(o));
			return Db.Int("select OrderID from Orders where OrderTitle=@p0", title);
		}

		public static int Group(string name, int parentID, string objectID)
		{
			CRM_Group g = new CRM_Group();
			g.Name = name;
			g.ParentID = parentID;
			g.ObjectID = objectID;
			Assert.True(new CRM_GroupMgr().AddCRM_Group(g));
			// Looked up by objectID, so each group needs an object id no other group has.
			return new CRM_GroupMgr().GetCRM_Group(objectID).GroupID;
		}

		public static void GroupAccount(int groupID, int accountID, int rootID)
		{
			CRM_GroupAccount link = new CRM_GroupAccount();
			link.GroupID = groupID;
			link.AccountID = accountID;
			link.RootID = rootID;
			Assert.True(new CRM_GroupAccountMgr().AddCRM_GroupAccount(link));
		}
	}
}
