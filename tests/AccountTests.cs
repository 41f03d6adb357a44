/*
 * xUnit tests that drive CRMMgr's account methods against a live database, using the Db and Make
 * helpers to seed and inspect rows. Each test prefixes its names with Db.Unique, so tests can
 * share the database and still pick out only their own rows. Together they check the add, find,
 * update and delete round trip, search filters and ordering, the child-record check, a cascading
 * delete that must spare an unrelated account, and the false result plus log entry when the
 * database refuses a row.
 */
using System;
using System.Collections;
using System.Linq;
using Xunit;

namespace RaldeFen.CRM.Tests
{
	public class AccountTests
	{
		[Fact]
		public void AccountIsAddedFoundUpdatedAndDeleted()
		{
			CRMMgr mgr = new CRMMgr();
			string name = Db.Unique("Acme");
			AccountType type = new AccountType();
			type.AccountTypeName = name;
			Assert.True(mgr.AddAccountType(type));
			int typeID = 0;
			// The new type's ID is recovered by scanning every type for the unique name, since
			// AddAccountType returns only a bool.
			foreach (AccountType t in mgr.FindAccountType())
				if (t.AccountTypeName == name) typeID = t.AccountTypeID;

			// A fixed time with whole seconds, so the later Assert.Equal tests the stored value
			// against a known instant rather than the clock.
			DateTime init = new DateTime(2024, 3, 15, 10, 30, 0);
			Account first = new Account();
			first.AccountName = name + "-one";
			first.AccountNo = "N1";
			first.AccountTypeID = typeID;
			first.AccountInitTime = init;
			first.ObjectID = name + "-obj";
			// The second account gets only a name, which shows that the other defaults are enough
			// for an insert.
			Account second = new Account();
			second.AccountName = name + "-two";
			Assert.True(mgr.AddAccount(first));
			Assert.True(mgr.AddAccount(second));

			// A name lookup must return just the "-one" account, not its "-two" sibling that
			// shares the prefix.
			ArrayList found = mgr.FindAccounts(name + "-one");
			Assert.Single(found);
			Account got = (Account)found[0];
			Assert.Equal("N1", got.AccountNo);
			Assert.Equal(typeID, got.AccountTypeID);
			Assert.Equal(init, got.AccountInitTime);
			Assert.Equal(name + "-obj", got.ObjectID);

			got.AccountCity = "Lyon";
			Assert.True(mgr.UpdateAccount(got));
			Assert.Equal("Lyon", mgr.GetAccount(got.AccountID).AccountCity);

			// After the delete GetAccount must return null, while the sibling must survive, so the
			// delete reaches only the given ID.
			Assert.True(mgr.DelAccount(got.AccountID, got.ObjectID));
			Assert.Null(mgr.GetAccount(got.AccountID));
			Assert.Single(mgr.FindAccounts(name + "-two"));
		}

		/// <summary>
		/// Keeps only names that start with the test's prefix, so other rows in a shared database
		/// do not disturb the result.
		/// </summary>
		static string[] Names(ArrayList accounts, string prefix)
		{
			return accounts.Cast<Account>().Select(a => a.AccountName).Where(n => n.StartsWith(prefix)).ToArray();
		}

		[Fact]
		public void SearchesFilterOrderAndCheckNames()
		{
			CRMMgr mgr = new CRMMgr();
			string name = Db.Unique("Srch");
			int a = Make.Account(name + "-a"), b = Make.Account(name + "-b"), c = Make.Account(name + "-c");
			int[] ids = { a, b, c };
			string[] nos = { "-n1", "-n2", "-n3" };
			// Set up so that each filter picks a different pair: type 7001 gives a and b, industry
			// 8001 gives a and c, and both together give only a.
			int[] types = { 7001, 7001, 0 };
			int[] industries = { 8001, 0, 8001 };
			for (int i = 0; i < 3; i++)
			{
				Account acc = mgr.GetAccount(ids[i]);
				acc.AccountNo = name + nos[i];
				acc.AccountTypeID = types[i];
				acc.IndustryID = industries[i];
				Assert.True(mgr.UpdateAccount(acc));
			}

			// A zero type or industry means no filter, as the second and third calls show by also
			// returning an account whose value there is 0.
			Assert.Equal(new[] { name + "-a" }, Names(mgr.FindAccounts(name + "-n1", "", 0, 0), name));
			Assert.Equal(new[] { name + "-a", name + "-b" }, Names(mgr.FindAccounts("", name, 7001, 0), name).OrderBy(n => n));
			Assert.Equal(new[] { name + "-a", name + "-c" }, Names(mgr.FindAccounts("", name, 0, 8001), name).OrderBy(n => n));
			Assert.Equal(new[] { name + "-a" }, Names(mgr.FindAccounts("", name, 7001, 8001), name));

			// an order column as asked, or the name when the column is unsafe
			Assert.Equal(new[] { name + "-c", name + "-b", name + "-a" }, Names(mgr.FindAccounts("AccountNo", 1), name));
			// Numbers n1 < n2 < n3 made the call above, with 1, list c, b, a in descending order;
			// here the bad column with 0 must fall back to ascending names a, b, c, and Accounts
			// must still exist for the count that follows.
			Assert.Equal(new[] { name + "-a", name + "-b", name + "-c" }, Names(mgr.FindAccounts("AccountNo;drop table Accounts", 0), name));
			Assert.Equal(3, Names(mgr.ListAllAccounts(), name).Length);

			Assert.True(mgr.IsAccountNameRepeat(name + "-a"));
			Assert.False(mgr.IsAccountNameRepeat(name + "-z"));
			// GetAccountIDStr returns IDs joined by commas; the sort on both sides makes the
			// comparison ignore order.
			Assert.Equal(ids.OrderBy(i => i), mgr.GetAccountIDStr(name).Split(',').Select(int.Parse).OrderBy(i => i));
		}

		[Fact]
		public void HaveChildAccountCountsContactsOpportunitiesAndOrders()
		{
			CRMMgr mgr = new CRMMgr();
			string name = Db.Unique("Child");
			int withContact = Make.Account(name + "-c"), withOpp = Make.Account(name + "-o");
			int withOrder = Make.Account(name + "-r"), bare = Make.Account(name + "-b");
			Make.Contact(withContact, name + "-contact");
			Make.Opportunity(withOpp, name + "-opp");
			Make.Order(withOrder, 0, 0, name + "-order");
			// Any one kind of child, whether contact, opportunity or order, is enough for true;
			// only the account with none gives false.
			Assert.True(mgr.HaveChildAccount(withContact));
			Assert.True(mgr.HaveChildAccount(withOpp));
			Assert.True(mgr.HaveChildAccount(withOrder));
			Assert.False(mgr.HaveChildAccount(bare));
		}

		[Fact]
		public void DelAccountRemovesWhatHangsOffItAndNothingElse()
		{
			CRMMgr mgr = new CRMMgr();
			string n = Db.Unique("Del");
			int acc = Make.Account(n, n + "-acc");
			int contact = Make.Contact(acc, n + "-contact", n + "-con");
			int opp = Make.Opportunity(acc, n + "-opp", n + "-opp");
			int act = Make.Activity(acc, 0, n + "-act", n + "-act");
			int oppAct = Make.Activity(0, opp, n + "-oppact", n + "-oppact");
			Make.Order(acc, 0, 0, n + "-order", n + "-ord");
			Make.Order(0, opp, 0, n + "-opporder", n + "-oppord");
			Make.Order(0, 0, contact, n + "-conorder", n + "-conord");
			// Every object gets a Permissions row, so the check after the delete can show that
			// DelAccount cleared them by ObjectID.
			foreach (string obj in new[] { "-acc", "-con", "-opp", "-act", "-oppact", "-ord", "-oppord", "-conord" })
				Assert.True(new RaldeFen.Security.SecurityMgr().SetPermission(n + obj, "S" + n, 1));
			Db.Exec("insert into Costs (ActivityID) values (@p0)", act);
			Db.Exec("insert into Costs (ActivityID) values (@p0)", oppAct);
			Db.Exec("insert into CRM_GroupAccounts (GroupID, AccountID, RootID) values (1, @p0, 1)", acc);
			// One recent-access row each for the account, the opportunity and the activity, all of
			// which must be gone after the delete.
			Db.Exec("insert into CRM_Recent (Type, TheID) values ('Account', @p0), ('Opp', @p1), ('Act', @p2)", acc, opp, act);

			string other = Db.Unique("Keep");
			int keep = Make.Account(other, other + "-acc");
			int keepContact = Make.Contact(keep, other + "-contact");
			Make.Order(keep, 0, keepContact, other + "-order", other + "-ord");
			// The kept order shares the deleted account's security ID, so a delete keyed on
			// SecurityID rather than ObjectID would fail the last assert.
			Assert.True(new RaldeFen.Security.SecurityMgr().SetPermission(other + "-ord", "S" + n, 1));

			// Both the ID and the ObjectID are passed, and the asserts below show the delete
			// follows links two levels deep: costs of activities on the opportunity, and orders on
			// the contact.
			Assert.True(mgr.DelAccount(acc, n + "-acc"));

			Assert.Equal(0, Db.Int("select count(*) from Contacts where AccountID=@p0", acc));
			Assert.Equal(0, Db.Int("select count(*) from Opportunities where AccountID=@p0", acc));
			Assert.Equal(0, Db.Int("select count(*) from Activities where ActivityID in (@p0, @p1)", act, oppAct));
			Assert.Equal(0, Db.Int("select count(*) from Costs where ActivityID in (@p0, @p1)", act, oppAct));
			Assert.Equal(0, Db.Int("select count(*) from Orders where OrderTitle like @p0", n + "%"));
			Assert.Equal(0, Db.Int("select count(*) from CRM_GroupAccounts where AccountID=@p0", acc));
			Assert.Equal(0, Db.Int("select count(*) from CRM_Recent where TheID in (@p0, @p1, @p2)", acc, opp, act));
			Assert.Equal(0, Db.Int("select count(*) from Permissions where ObjectID like @p0", n + "%"));
			Assert.NotNull(mgr.GetAccount(keep));
			Assert.NotNull(mgr.GetContact(keepContact));
			Assert.Equal(1, Db.Int("select count(*) from Orders where OrderTitle=@p0", other + "-order"));
			Assert.Equal(1, Db.Int("select count(*) from Permissions where ObjectID=@p0", other + "-ord"));
		}

		[Fact]
		public void RefusedStatementReturnsFalseAndLogs()
		{
			Account account = new Account();
			// A 60-character name, long enough for the database to refuse the insert.
			account.AccountName = new string('x', 60);
			bool added = true;
			// Db.Logged returns what was logged while the action ran; the method must report false
			// and log its own signature, not throw.
			string log = Db.Logged(() => added = new CRMMgr().AddAccount(account));
			Assert.False(added);
			Assert.Contains("AddAccount(Account theAccount)", log);
		}
	}
}
