/*
 * Exercises CRMMgr's contact calls: add, update, list, search by account, name and position,
 * ordered searches, and delete with its cascade to orders and permissions. Rows come from Make
 * under a per-instance prefix on the last name, and Ids keeps only those rows so the shared
 * database's other contacts do not disturb the checks.
 */
using System.Collections;
using System.Linq;
using RaldeFen.Security;
using Xunit;

namespace RaldeFen.CRM.Tests
{
	public class ContactTests
	{
		readonly CRMMgr mgr = new CRMMgr();
		readonly string n = Db.Unique("Con");

		int[] Ids(ArrayList list)
		{
			// Keeps the library's order and only contacts whose last name starts with this
			// instance's prefix.
			return list.Cast<Contact>().Where(c => c.ContactLastName.StartsWith(n)).Select(c => c.ContactID).ToArray();
		}

		[Fact]
		public void ContactIsAddedUpdatedListedAndDeleted()
		{
			int account = Make.Account(n);
			int id = Make.Contact(account, n + "-smith");
			Contact c = mgr.GetContact(id);
			Assert.Equal(account, c.AccountID);
			c.ContactPosition = "Buyer";
			Assert.True(mgr.UpdateContact(c));
			Assert.Equal("Buyer", mgr.GetContact(id).ContactPosition);
			Assert.Equal(new[] { id }, Ids(mgr.ListContactByAccount(account)));
			Assert.Equal(new[] { id }, Ids(mgr.ListAllContacts()));
			Assert.True(mgr.DelContact(id));
			Assert.Null(mgr.GetContact(id));
		}

		[Fact]
		public void SearchesFilterByAccountNamePositionAndOrder()
		{
			int account = Make.Account(n + "-acc");
			int other = Make.Account(n + "-oth");
			// a and b belong to the "-acc" account and c to the other one.
			int a = Make.Contact(account, n + "-a"), b = Make.Contact(account, n + "-b"), c = Make.Contact(other, n + "-c");
			Contact cb = mgr.GetContact(b);
			cb.ContactFirstName = "Ann";
			cb.ContactPosition = "Chief buyer";
			Assert.True(mgr.UpdateContact(cb));

			Assert.Equal(new[] { a, b }, Ids(mgr.FindContacts(n + "-acc", "", "")).OrderBy(i => i));
			Assert.Empty(mgr.FindContacts(n + "-none", "", ""));
			// The name filter sees the last name followed by the first name. "-bAnn" only appears
			// where b's last name, ending in "-b", runs into its first name "Ann".
			Assert.Equal(new[] { b }, Ids(mgr.FindContacts("", "-bAnn", "")));
			Assert.Equal(new[] { b }, Ids(mgr.FindContacts("", "", "buyer")));
			Assert.Equal(new[] { b }, Ids(mgr.FindContacts(n + "-acc", "Ann", "buyer")));
			// The fourth argument is a comma-separated list of account ids. Both accounts are
			// given here, so c is found too.
			Assert.Equal(new[] { b }, Ids(mgr.FindContactsNew("", "Ann", "", account + "," + other)));
			Assert.Equal(new[] { a, b, c }, Ids(mgr.FindContactsNew("", "", "", account + "," + other)));
			// A list that is not plain comma-separated ids makes the search answer null instead of
			// widening it.
			Assert.Null(mgr.FindContactsNew("", "", "", "1) or (1=1"));

			Assert.Equal(new[] { c, b, a }, Ids(mgr.FindContacts("ContactLastName", 1)));
			Assert.Equal(new[] { b, a }, Ids(mgr.FindContacts("ContactLastName", 1, account)));
			// Unlike FindActivitiesByOpp, an order text that is more than a column name makes this
			// search answer null.
			Assert.Null(mgr.FindContacts("ContactLastName;drop table Contacts", 0));
		}

		[Fact]
		public void DelContactRemovesItsOrdersAndTheirPermissionsOnly()
		{
			int account = Make.Account(n);
			// Both contacts get object ids so that permissions can be set on them and checked
			// after the delete.
			int gone = Make.Contact(account, n + "-gone", n + "-cg");
			int kept = Make.Contact(account, n + "-kept", n + "-ck");
			Make.Order(account, 0, gone, n + "-o1", n + "-og");
			Make.Order(account, 0, kept, n + "-o2", n + "-ok");
			SecurityMgr sec = new SecurityMgr();
			foreach (string obj in new[] { "-cg", "-ck", "-og", "-ok" })
				Assert.True(sec.SetPermission(n + obj, "S" + n, 1));
			// gone has an order, so it counts as having children.
			Assert.True(mgr.HaveChildContact(gone));

			Assert.True(mgr.DelContact(gone));

			Assert.Equal(0, Db.Int("select count(*) from Orders where ContactID=@p0", gone));
			// Only the permissions on the deleted contact and on its order are gone. Those on kept
			// and on kept's order remain.
			Assert.Equal(new[] { n + "-ck", n + "-ok" }, new[] { "-cg", "-ck", "-og", "-ok" }
				.Where(o => sec.GetPermission(n + o, "S" + n) == 1).Select(o => n + o));
			Assert.NotNull(mgr.GetContact(kept));
			Assert.False(mgr.HaveChildContact(account * 1000));
		}
	}
}
