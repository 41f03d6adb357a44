/*
 * Exercises CRMMgr's activity calls against the shared database: add, update, list, search,
 * delete, and the links between activities and contacts. Each test builds its rows through Make
 * under a prefix unique to the test instance, then reads them back through the manager. The Ids
 * helpers keep only rows with that prefix, so rows left by other tests or earlier runs do not
 * change the expected arrays.
 */
using System;
using System.Collections;
using System.Linq;
using Xunit;

namespace RaldeFen.CRM.Tests
{
	public class ActivityTests
	{
		readonly CRMMgr mgr = new CRMMgr();
		readonly string n = Db.Unique("Act");

		/// <summary>
		/// Keeps the order the library returned, so a test can check sorting, and drops every
		/// activity whose title lacks this instance's prefix.
		/// </summary>
		int[] Ids(ArrayList list)
		{
			return list.Cast<Activity>().Where(a => a.ActivityTitle.StartsWith(n)).Select(a => a.ActivityID).ToArray();
		}

		/// <summary>
		/// For searches whose order is not under test, the same filtered ids sorted ascending.
		/// </summary>
		int[] Sorted(ArrayList list)
		{
			return Ids(list).OrderBy(i => i).ToArray();
		}

		[Fact]
		public void ActivityIsAddedUpdatedAndDeletedWithItsCosts()
		{
			int account = Make.Account(n);
			int id = Make.Activity(account, 0, n + "-call");
			Activity a = mgr.GetActivity(id);
			Assert.Equal(account, a.AccountID);
			a.ActivityBudget = 12.5;
			a.ActivityLocation = "Paris";
			Assert.True(mgr.UpdateActivity(a));
			Assert.Equal(12.5, mgr.GetActivity(id).ActivityBudget);
			Assert.Equal(new[] { id }, Ids(mgr.ListAllActivities()));
			// No cost refers to the activity yet. Adding one cost that carries its ActivityID is
			// what makes HaveChildActivity answer true.
			Assert.False(mgr.HaveChildActivity(id));
			Cost cost = new Cost();
			cost.ActivityID = id;
			Assert.True(mgr.AddCost(cost));
			Assert.True(mgr.HaveChildActivity(id));

			// Deleting the activity also removes its costs, as the count on Costs checks.
			Assert.True(mgr.DelActivity(id));
			Assert.Null(mgr.GetActivity(id));
			Assert.Equal(0, Db.Int("select count(*) from Costs where ActivityID=@p0", id));
		}

		[Fact]
		public void SearchesFilterByAccountOpportunityStateTypeAndTitle()
		{
			int account = Make.Account(n + "-acc");
			int opp = Make.Opportunity(account, n + "-deal");
			int a = Make.Activity(account, opp, n + "-a-visit");
			int b = Make.Activity(account, 0, n + "-b-call");
			// a has both an account and an opportunity, b only the account, and c only the
			// opportunity, so each filter picks a different pair.
			int c = Make.Activity(0, opp, n + "-c-call");
			Activity ab = mgr.GetActivity(b);
			ab.ActivityStateID = 3;
			ab.ActivityTypeID = 4;
			Assert.True(mgr.UpdateActivity(ab));

			// The arguments are account name, opportunity title, state id, type id and title text.
			// An empty string or a zero leaves that filter out.
			Assert.Equal(new[] { a, b }, Sorted(mgr.FindActivities(n + "-acc", "", 0, 0, "")));
			Assert.Equal(new[] { a, c }, Sorted(mgr.FindActivities("", n + "-deal", 0, 0, "")));
			Assert.Empty(mgr.FindActivities(n + "-none", n + "-none", 0, 0, ""));
			Assert.Equal(new[] { b }, Ids(mgr.FindActivities("", "", 3, 0, n)));
			Assert.Equal(new[] { b }, Ids(mgr.FindActivities("", "", 0, 4, n)));
			// Title text matches inside the title, so "call" finds both "-b-call" and "-c-call".
			Assert.Equal(new[] { b, c }, Sorted(mgr.FindActivities("", "", 0, 0, "call")));
			Assert.Equal(new[] { a }, Ids(mgr.FindActivities(n + "-acc", n + "-deal", 0, 0, "visit")));
			Assert.Equal(opp.ToString(), mgr.GetOppID(n + "-deal"));

			// With OrderDesc 1 and ordering by title, "-b-call" comes before "-a-visit".
			Assert.Equal(new[] { b, a }, Ids(mgr.FindActivitiesByAccount("ActivityTitle", 1, account)));
			Assert.Equal(new[] { c, a }, Ids(mgr.FindActivitiesByOpp("ActivityTitle", 1, opp)));
			// an unsafe order falls back to the title
			Assert.Equal(new[] { a, c }, Ids(mgr.FindActivitiesByOpp("ActivityTitle;drop table Activities", 0, opp)));
			// The two-argument overload searches every activity, and descending by title gives c,
			// b, a among this test's rows.
			Assert.Equal(new[] { c, b, a }, Ids(mgr.FindActivities("ActivityTitle", 1)));
		}

		[Fact]
		public void ContactsOfAnActivity()
		{
			CRMMgr m = mgr;
			int id = Make.Activity(0, 0, n);
			ActivityContact link = new ActivityContact();
			link.ActivityID = id;
			link.ContactID = 77;
			Assert.True(m.AddActivityContact(link));
			// the pair is the key: a second add is refused
			Assert.False(m.AddActivityContact(link));
			// The refused add left a single row for the pair.
			Assert.Equal(1, Db.Int("select count(*) from ActivityContact where ActivityID=@p0", id));
			Assert.True(m.UpdateActivityContact(link));
			Assert.Equal(77, m.GetActivityContact(id, 77).ContactID);
			Assert.Contains(m.FindActivityContact().Cast<ActivityContact>(), l => l.ActivityID == id);
			Assert.True(m.DelActivityContact(id, 77));
			Assert.Null(m.GetActivityContact(id, 77));
		}
	}
}
