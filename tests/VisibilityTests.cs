/*
 * Checks that CRMMgr and CRM_GroupMgr, given an employee ID, return only records that employee may
 * see. The constructor sets up one employee and four accounts, and xUnit rebuilds this setup for
 * every test. direct has right 1 on its own object, and viaGroup is seen through a group whose
 * object carries right 2. rightZero has a row with right 0, and none has no row. Contacts,
 * activities, opportunities and orders are then shown to follow the permission on their own
 * object, not their account's.
 */
using System;
using System.Collections;
using System.Linq;
using RaldeFen.Security;
using Xunit;

namespace RaldeFen.CRM.Tests
{
	/// <summary>
	/// What an employee may see: a permission (UserRight &gt; 0) for one of their security IDs,
	/// on the object or on a group holding the account.
	/// </summary>
	public class VisibilityTests
	{
		readonly CRMMgr mgr = new CRMMgr();
		readonly SecurityMgr sec = new SecurityMgr();
		readonly string n = Db.Unique("Vis");
		readonly string empl, security;
		/// <summary>
		/// The account IDs of the four cases, and the group that holds viaGroup.
		/// </summary>
		readonly int direct, viaGroup, rightZero, none, group;

		public VisibilityTests()
		{
			empl = n + "-e";
			security = n + "-s";
			Db.Employee(empl, security);
			direct = Make.Account(n + "-a", n + "-acc-a");
			viaGroup = Make.Account(n + "-b", n + "-acc-b");
			rightZero = Make.Account(n + "-c", n + "-acc-c");
			none = Make.Account(n + "-d", n + "-acc-d");
			// These two calls grant 1 on direct and 0 on rightZero. none gets no row.
			Assert.True(sec.SetPermission(n + "-acc-a", security, 1));
			Assert.True(sec.SetPermission(n + "-acc-c", security, 0));
			group = Make.Group(n + "-g", 0, n + "-grp");
			// viaGroup gets no row of its own, so it can only be seen through the group's right.
			Make.GroupAccount(group, viaGroup, group);
			Assert.True(sec.SetPermission(n + "-grp", security, 2));
		}

		int[] Accounts(ArrayList list)
		{
			// The ids are sorted, so comparisons ignore the order the search returned.
			return list.Cast<Account>().Where(a => a.AccountName.StartsWith(n)).Select(a => a.AccountID).OrderBy(i => i).ToArray();
		}

		[Fact]
		public void EmployeeSeesAccountsByPermissionOrGroup()
		{
			Assert.Equal(security, mgr.GetSecurityIDByEmplID(empl));
			Assert.Equal(new[] { direct, viaGroup }, Accounts(mgr.FindAccounts("", 0, empl)));
		}

		[Fact]
		public void EveryAccountOverloadWithEmplIDFilters()
		{
			int[] seen = { direct, viaGroup };
			Assert.Equal(seen, Accounts(mgr.ListAllAccounts(empl)));
			Assert.Equal(seen, Accounts(mgr.FindAccounts(n, empl)));
			Assert.Equal(seen, Accounts(mgr.FindAccounts("", n, 0, 0, empl)));
			// With a group ID the search narrows to that group's accounts, so direct drops out.
			Assert.Equal(new[] { viaGroup }, Accounts(mgr.FindAccounts(group, "", 0, empl)));
			// accounts seen and not yet in the root group
			Assert.Equal(new[] { direct }, Accounts(new CRM_GroupMgr().GetCRM_GroupArrayNotIn(group, empl)));
			// an employee without a row sees nothing
			Assert.Empty(Accounts(mgr.FindAccounts("", 0, n + "-nobody")));
		}

		/// <summary>
		/// Checks only that seen is among the ids and hidden is not, so other rows may be present
		/// too.
		/// </summary>
		static void Only<T>(ArrayList list, Func<T, int> id, int seen, int hidden)
		{
			Assert.NotNull(list);
			int[] ids = list.Cast<T>().Select(id).ToArray();
			Assert.Contains(seen, ids);
			Assert.DoesNotContain(hidden, ids);
		}

		[Fact]
		public void ContactsActivitiesOpportunitiesAndOrdersFollowTheirOwnPermission()
		{
			int opp = Make.Opportunity(direct, n + "-opp1", n + "-o1");
			int oppHidden = Make.Opportunity(direct, n + "-opp2", n + "-o2");
			int con = Make.Contact(direct, n + "-con1", n + "-c1");
			int conHidden = Make.Contact(direct, n + "-con2", n + "-c2");
			int act = Make.Activity(direct, opp, n + "-act1", n + "-a1");
			int actHidden = Make.Activity(direct, opp, n + "-act2", n + "-a2");
			int actNoOpp = Make.Activity(direct, 0, n + "-act3", n + "-a3");
			int ord = Make.Order(direct, opp, con, n + "-ord1", n + "-r1", 9001);
			int ordHidden = Make.Order(direct, opp, con, n + "-ord2", n + "-r2", 9001);
			// Each child object of the visible account gets its own row. One of each kind, plus
			// actNoOpp, gets right 1, and each hidden twin gets right 0.
			foreach (string obj in new[] { "-o1", "-c1", "-a1", "-a3", "-r1" })
				Assert.True(sec.SetPermission(n + obj, security, 1));
			foreach (string obj in new[] { "-o2", "-c2", "-a2", "-r2" })
				Assert.True(sec.SetPermission(n + obj, security, 0));

			Func<Contact, int> c = x => x.ContactID;
			// direct itself is visible, yet the contact with right 0 on its own object stays
			// hidden.
			Only(mgr.FindContacts("", 0, empl), c, con, conHidden);
			Only(mgr.FindContacts("", 0, direct, empl), c, con, conHidden);
			Only(mgr.FindContacts(n + "-a", "", "", empl), c, con, conHidden);
			// a name that matches no account finds nothing
			Assert.Empty(mgr.FindContacts(n + "-none", "", "", empl));
			Assert.Empty(mgr.FindActivities(n + "-none", "", 0, 0, "", empl));
			Assert.Empty(mgr.FindOpportunities(n + "-none", 0, 0, 0, "", empl));
			Assert.Empty(mgr.FindOrders(n + "-none", "", 0, "", "", empl));
			Only(mgr.FindContactsNew("", "", "", empl, direct.ToString()), c, con, conHidden);

			Func<Activity, int> a = x => x.ActivityID;
			Only(mgr.FindActivities("", 0, empl), a, act, actHidden);
			Only(mgr.FindActivities(n + "-a", "", 0, 0, "", empl), a, act, actHidden);
			Only(mgr.FindActivitiesByAccount("", 0, direct, empl), a, act, actHidden);
			// an activity of the account with no opportunity
			Only(mgr.FindActivitiesByAccount("", 0, direct, empl), a, actNoOpp, actHidden);
			Only(mgr.FindActivitiesByOpp("", 0, opp, empl), a, act, actHidden);
			Only(mgr.FindActivitiesByOpp("ActivityTitle", 1, opp, empl), a, act, actHidden);

			Func<Opportunity, int> o = x => x.OpportunityID;
			Only(mgr.FindOpportunities("", 0, empl), o, opp, oppHidden);
			Only(mgr.FindOpportunities(n + "-a", 0, 0, 0, "", empl), o, opp, oppHidden);
			Only(mgr.FindOpportunities("", 0, direct, empl), o, opp, oppHidden);
			Only(mgr.ListAllOpportunities(direct, "", empl), o, opp, oppHidden);

			Func<Order, int> r = x => x.OrderID;
			Only(mgr.FindOrders("", 0, empl), r, ord, ordHidden);
			Only(mgr.FindOrders(n + "-a", "", 0, "", "", empl), r, ord, ordHidden);
			Only(mgr.FindOrders("", 0, direct, empl), r, ord, ordHidden);
			// 9001 is the product both orders were made with.
			Only(mgr.FindOrdersByProductID("", 0, 9001, empl), r, ord, ordHidden);
		}
	}
}
