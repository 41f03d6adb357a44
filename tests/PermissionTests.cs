/*
 * Checks how rights are stored and resolved. SecurityMgr writes one right per object and security
 * ID. CRM_Else and CRMMgr build on those rows to map employees, departments and roles to security
 * IDs, walk manager chains, grant rights to an employee and their managers, and copy rights
 * between objects. Rights reads every row of an object back as sorted "securityID=right" strings,
 * so each assertion sees the whole set of rows.
 */
using System;
using System.Collections;
using System.Linq;
using RaldeFen.Security;
using Xunit;

namespace RaldeFen.CRM.Tests
{
	public class PermissionTests
	{
		readonly SecurityMgr sec = new SecurityMgr();
		readonly CRM_Else crm = new CRM_Else();
		readonly string n = Db.Unique("Per");

		static string[] Sorted(string list)
		{
			return list.Split(',').OrderBy(s => s).ToArray();
		}

		string[] Rights(string objectID)
		{
			return sec.FindPermissions(objectID).Cast<Permission>().Select(p => p.SecurityID + "=" + p.UserRight).OrderBy(s => s).ToArray();
		}

		[Fact]
		public void PermissionsAreSetReadAndListed()
		{
			string obj = n + "-obj";
			Assert.True(sec.SetPermission(obj, n + "-s1", 2));
			// Setting the same pair again replaces the right: Rights below shows a single s1 row
			// holding 5.
			Assert.True(sec.SetPermission(obj, n + "-s1", 5));
			Assert.Equal(5, sec.GetPermission(obj, n + "-s1"));
			Assert.Equal(0, sec.GetPermission(obj, n + "-s9"));
			// A comma list sets the same right for each security ID. An empty list returns true
			// without adding a row.
			Assert.True(sec.SetPermission(obj, n + "-s2," + n + "-s3", 1));
			Assert.True(sec.SetPermission(obj, "", 7));
			Assert.Equal(new[] { n + "-s1=5", n + "-s2=1", n + "-s3=1" }, Rights(obj));
		}

		[Fact]
		public void OpportunityRightFallsBackToItsAccount()
		{
			CRMMgr mgr = new CRMMgr();
			int account = Make.Account(n, n + "-acc");
			int opp = Make.Opportunity(account, n + "-opp", n + "-opp");
			Assert.True(sec.SetPermission(n + "-acc", n + "-s", 3));
			// The right on the account's object reaches the account's Contacts. The opportunity,
			// which has no row of its own, falls back to it for Activities. Once the opportunity
			// gets its own right of 4, that right wins.
			Assert.Equal(3, mgr.GetPermission("Contacts", account, n + "-s"));
			Assert.Equal(3, mgr.GetPermission("Activities", opp, n + "-s"));
			Assert.True(sec.SetPermission(n + "-opp", n + "-s", 4));
			Assert.Equal(4, mgr.GetPermission("Activities", opp, n + "-s"));
			Assert.Equal(0, mgr.GetPermission("Contacts", account, n + "-other"));
		}

		[Fact]
		public void SecurityIDsNamesAndManagers()
		{
			Db.Employee(n + "-e1", n + "-s1", n + "-e2");
			Db.Employee(n + "-e2", n + "-s2", n + "-e3");
			Db.Employee(n + "-e3", n + "-s3");
			Db.Exec("insert into Departments (DeptID, DeptName, SecurityID) values (@p0, 'Sales', @p1)", n + "-d", n + "-sd");
			Db.Exec("insert into Roles (RoleID, RoleName, SecurityID) values (@p0, 'Admin', @p1)", n + "-r", n + "-sr");

			Assert.Equal(n + "-s1", crm.GetSecurityID(n + "-e1", 0));
			// The second argument picks the kind: 0 for employees, 1 for departments, 2 for roles.
			// Several IDs give a comma list.
			Assert.Equal(new[] { n + "-s1", n + "-s2" }, Sorted(crm.GetSecurityID(n + "-e1," + n + "-e2", 0)));
			Assert.Equal(n + "-sd", crm.GetSecurityID(n + "-d", 1));
			Assert.Equal(n + "-sr", crm.GetSecurityID(n + "-r", 2));
			Assert.Equal(n + "-e1,L" + n + "-e1F" + n + "-e1", crm.GetTheID(n + "-s1", 0));
			Assert.Equal(n + "-d,Sales", crm.GetTheID(n + "-sd", 1));
			Assert.Equal(n + "-r,Admin", crm.GetTheID(n + "-sr", 2));

			// the whole chain of managers, for one employee or several
			Assert.Equal(n + "-e2," + n + "-e3", crm.GetManagerID(n + "-e1"));
			Assert.Equal("", crm.GetManagerID(n + "-e3"));
			// The chains are joined one after another without removing repeats, so e3 appears
			// twice.
			Assert.Equal(n + "-e2," + n + "-e3," + n + "-e3", crm.GetManagerID(n + "-e1," + n + "-e2"));

			int a = Make.Account(n + "-a", n + "-oa"), b = Make.Account(n + "-b", n + "-ob");
			Assert.Equal(new[] { n + "-oa", n + "-ob" }, crm.GetObjectID(a + "," + b).Cast<string>().OrderBy(s => s));
			Assert.Equal(Db.Int("select max(AccountID) from Accounts"), crm.GetAccountMaxID("AccountID", "Accounts"));
			// A column argument that is not a plain column name yields 0 instead of a maximum.
			Assert.Equal(0, crm.GetAccountMaxID("AccountID) from Accounts;--", "Accounts"));
		}

		[Fact]
		public void GrantNotAndInheritPermissions()
		{
			Db.Employee(n + "-e1", n + "-s1", n + "-e2");
			Db.Employee(n + "-e2", n + "-s2", n + "-e3");
			Db.Employee(n + "-e3", n + "-s3");

			crm.GrantPermission(n + "-e1", n + "-own", 3, false);
			Assert.Equal(new[] { n + "-s1=3" }, Rights(n + "-own"));
			crm.GrantPermission(n + "-e1", n + "-all", 3, true);
			// With the last argument true, the right also goes to each manager up e1's chain.
			Assert.Equal(new[] { n + "-s1=3", n + "-s2=3", n + "-s3=3" }, Rights(n + "-all"));

			Assert.True(sec.SetPermission(n + "-all", n + "-s4", 0));
			Assert.Equal(new[] { n + "-s1", n + "-s2", n + "-s3" }, Sorted(crm.GetSecurityIDByObjectID(n + "-all")));
			// s4 holds right 0, so GetSecurityIDByObjectID leaves it out. GetSecurityIDNot drops
			// only the listed IDs, so it keeps s4.
			Assert.Equal(new[] { n + "-s2", n + "-s3", n + "-s4" }, Sorted(crm.GetSecurityIDNot(n + "-all", n + "-s1")));

			Assert.True(crm.SetNotPermission(n + "-all", n + "-s1," + n + "-s2", 1));
			// Every holder not in the list gets right 1, and the listed ones keep 3. On -own, s1
			// is the only holder, so nothing changes.
			Assert.Equal(new[] { n + "-s1=3", n + "-s2=3", n + "-s3=1", n + "-s4=1" }, Rights(n + "-all"));
			Assert.True(crm.SetNotPermission(n + "-own", n + "-s1", 1));
			Assert.Equal(new[] { n + "-s1=3" }, Rights(n + "-own"));

			crm.InheritPermission(n + "-child", n + "-all");
			Assert.Equal(Rights(n + "-all"), Rights(n + "-child"));
		}
	}
}
