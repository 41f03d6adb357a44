/*
 * Exercises CRMMgr's opportunity calls: add, update, list, delete with its cascade, filtered and
 * ordered searches, the month search, the last-activity report and contact links. Titles carry a
 * per-instance prefix. Ids keeps only those rows in library order, and Sorted sorts them for
 * checks where order does not matter.
 */
using System;
using System.Collections;
using System.Linq;
using RaldeFen.Security;
using Xunit;

namespace RaldeFen.CRM.Tests
{
	public class OpportunityTests
	{
		readonly CRMMgr mgr = new CRMMgr();
		readonly string n = Db.Unique("Opp");

		int[] Ids(ArrayList list)
		{
			return list.Cast<Opportunity>().Where(o => o.OpportunityTitle.StartsWith(n)).Select(o => o.OpportunityID).ToArray();
		}

		int[] Sorted(ArrayList list)
		{
			return Ids(list).OrderBy(i => i).ToArray();
		}

		/// <summary>
		/// Make.Opportunity sets only account and title, so state and estimated finish date are set
		/// by a following update.
		/// </summary>
		int With(int account, string title, int state, DateTime finish)
		{
			int id = Make.Opportunity(account, n + title);
			Opportunity o = mgr.GetOpportunity(id);
			o.OpportunityStateID = state;
			o.OpportunityFinishDateEstimated = finish;
			Assert.True(mgr.UpdateOpportunity(o));
			return id;
		}

		[Fact]
		public void OpportunityIsAddedUpdatedListedAndDeleted()
		{
			int account = Make.Account(n);
			int id = Make.Opportunity(account, n + "-deal");
			Opportunity o = mgr.GetOpportunity(id);
			o.OpportunityAmount = 2500.5;
			Assert.True(mgr.UpdateOpportunity(o));
			Assert.Equal(2500.5, mgr.GetOpportunity(id).OpportunityAmount);
			Assert.Equal(new[] { id }, Ids(mgr.ListOpportunitiesByAccount(account)));
			Assert.Equal(new[] { id }, Ids(mgr.ListAllOpportunities()));
			Assert.True(mgr.DelOpportunity(id));
			Assert.Null(mgr.GetOpportunity(id));
		}

		[Fact]
		public void DelOpportunityRemovesItsActivitiesCostsOrdersAndPermissions()
		{
			int account = Make.Account(n);
			int id = Make.Opportunity(account, n + "-deal", n + "-o");
			int kept = Make.Opportunity(account, n + "-kept");
			int act = Make.Activity(0, id, n + "-act", n + "-a");
			Make.Order(0, id, 0, n + "-ord", n + "-r");
			Make.Order(0, kept, 0, n + "-kept-ord");
			// The cost goes in by plain SQL, carrying only its ActivityID.
			Db.Exec("insert into Costs (ActivityID) values (@p0)", act);
			foreach (string obj in new[] { "-o", "-a", "-r" })
				Assert.True(new SecurityMgr().SetPermission(n + obj, "S" + n, 1));
			// id has an activity and an order, and kept has an order, so both have children.
			Assert.True(mgr.HaveChildOpportunities(id));
			Assert.True(mgr.HaveChildOpportunities(kept));

			Assert.True(mgr.DelOpportunity(id));

			Assert.Equal(0, Db.Int("select count(*) from Activities where OpportunityID=@p0", id));
			// The cost of the deleted opportunity's activity goes too.
			Assert.Equal(0, Db.Int("select count(*) from Costs where ActivityID=@p0", act));
			Assert.Equal(0, Db.Int("select count(*) from Orders where OpportunityID=@p0", id));
			// Every permission under this prefix is gone: the opportunity's, its activity's and
			// its order's.
			Assert.Equal(0, Db.Int("select count(*) from Permissions where ObjectID like @p0", n + "%"));
			// Only the deleted opportunity's orders go, and the kept one's order stays.
			Assert.Equal(1, Db.Int("select count(*) from Orders where OpportunityID=@p0", kept));
			Assert.False(mgr.HaveChildOpportunities(id));
		}

		[Fact]
		public void SearchesFilterAndOrder()
		{
			int account = Make.Account(n + "-acc");
			int a = Make.Opportunity(account, n + "-a-big");
			int b = Make.Opportunity(account, n + "-b-small");
			int c = Make.Opportunity(Make.Account(n + "-oth"), n + "-c-big");
			Opportunity ob = mgr.GetOpportunity(b);
			ob.OpportunityTypeID = 5;
			ob.OpportunityStateID = 6;
			ob.OpportunityRateIDCurrent = 7;
			Assert.True(mgr.UpdateOpportunity(ob));

			// The arguments are account name, type id, state id, current rate id and title text. A
			// zero or an empty string leaves that filter out.
			Assert.Equal(new[] { a, b }, Sorted(mgr.FindOpportunities(n + "-acc", 0, 0, 0, "")));
			Assert.Empty(mgr.FindOpportunities(n + "-none", 0, 0, 0, ""));
			Assert.Equal(new[] { b }, Ids(mgr.FindOpportunities("", 5, 0, 0, n)));
			Assert.Equal(new[] { b }, Ids(mgr.FindOpportunities("", 0, 6, 0, n)));
			Assert.Equal(new[] { b }, Ids(mgr.FindOpportunities("", 0, 0, 7, n)));
			// The % in the title acts as a wildcard, so "-a-big" and "-c-big" match but "-b-small"
			// does not.
			Assert.Equal(new[] { a, c }, Sorted(mgr.FindOpportunities("", 0, 0, 0, n + "%big")));
			Assert.Equal(new[] { a }, Ids(mgr.FindOpportunities(n + "-acc", 0, 0, 0, "big")));
			// With account 0, ListAllOpportunities searches every account.
			Assert.Equal(new[] { a, c }, Sorted(mgr.ListAllOpportunities(0, "big")));
			Assert.Equal(new[] { b }, Ids(mgr.ListAllOpportunities(account, "small")));

			Assert.Equal(new[] { c, b, a }, Ids(mgr.FindOpportunities("OpportunityTitle", 1)));
			Assert.Equal(new[] { b, a }, Ids(mgr.FindOpportunities("OpportunityTitle", 1, account)));
		}

		[Fact]
		public void ToBeSucceededPicksTheMonthAndLeavesOutStates9And10()
		{
			int account = Make.Account(n);
			DateTime may = new DateTime(2031, 5, 20);
			// Only open matches year 2031 and month 5 with a state other than 9 or 10. "-june"
			// misses by month and "-lastyear" by year.
			int open = With(account, "-open", 1, may);
			With(account, "-won", 9, may);
			With(account, "-lost", 10, may);
			With(account, "-june", 1, may.AddMonths(1));
			With(account, "-lastyear", 1, may.AddYears(-1));
			Assert.Equal(new[] { open }, Ids(mgr.FindOpportunitiesToBeSucc("", 0, 2031, 5)));
			Assert.Equal(new[] { open }, Ids(mgr.FindOpportunitiesToBeSucc("OpportunityTitle", 1, 2031, 5)));
		}

		[Fact]
		public void LastActivityDaysOfOpenOpportunitiesWithoutOrder()
		{
			int account = Make.Account(n);
			int active = With(account, "-active", 1, DateTime.Today);
			int quiet = With(account, "-quiet", 1, DateTime.Today);
			int ordered = With(account, "-ordered", 1, DateTime.Today);
			int won = With(account, "-won", 9, DateTime.Today);
			foreach (int opp in new[] { active, ordered, won })
			{
				Activity old = new Activity();
				old.OpportunityID = opp;
				old.ActivityTitle = n + "-old" + opp;
				// Two activities per opportunity, at noon 10 days back and at noon 3 days back.
				old.ActivityTimeBegin = DateTime.Today.AddDays(-10).AddHours(12);
				Assert.True(mgr.AddActivity(old));
				Activity last = new Activity();
				last.OpportunityID = opp;
				last.ActivityTitle = n + "-last" + opp;
				last.ActivityTimeBegin = DateTime.Today.AddDays(-3).AddHours(12);
				Assert.True(mgr.AddActivity(last));
			}
			// The order drops ordered from the result, as state 9 drops won.
			Make.Order(0, ordered, 0, n + "-order");

			// most days first; no activity (NULL) last, as SQL Server sorts NULL in a descending order
			Opportunity[] found = mgr.FindOpportunitiesWithLastActivityDays().Cast<Opportunity>()
				.Where(o => o.OpportunityTitle.StartsWith(n)).ToArray();
			// active shows the days since its latest activity, 3, not the older 10. quiet has no
			// activity and gets -9999.
			Assert.Equal(new[] { active, quiet }, found.Select(o => o.OpportunityID));
			Assert.Equal(new[] { 3, -9999 }, found.Select(o => o.LastActivityDays));
		}

		[Fact]
		public void ContactsOfAnOpportunity()
		{
			int id = Make.Opportunity(0, n);
			OpportunityContact link = new OpportunityContact();
			link.OpportunityID = id;
			link.ContactID = 88;
			Assert.True(mgr.AddOpportunityContact(link));
			// Updating with the same pair answers true.
			Assert.True(mgr.UpdateOpportunityContact(link));
			Assert.Equal(88, mgr.GetOpportunityContact(id, 88).ContactID);
			Assert.Contains(mgr.FindOpportunityContact().Cast<OpportunityContact>(), l => l.OpportunityID == id);
			Assert.True(mgr.DelOpportunityContact(id, 88));
			Assert.Null(mgr.GetOpportunityContact(id, 88));
		}
	}
}
