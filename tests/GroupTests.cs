/*
 * Exercises the group managers: groups with their permissions, nested groups and the accounts
 * linked to them, and group shares. Group and account names carry a per-instance prefix. Accounts
 * keeps only those names and sorts the ids, so checks compare membership only.
 */
using System;
using System.Collections;
using System.Linq;
using RaldeFen.Security;
using Xunit;

namespace RaldeFen.CRM.Tests
{
	public class GroupTests
	{
		readonly CRM_GroupMgr groups = new CRM_GroupMgr();
		readonly CRM_GroupAccountMgr links = new CRM_GroupAccountMgr();
		readonly string n = Db.Unique("Grp");

		int Group(string name, int parent)
		{
			// The object id is the name plus "-obj", which Make.Group uses to find the new group.
			return Make.Group(n + name, parent, n + name + "-obj");
		}

		int[] Accounts(ArrayList list)
		{
			return list.Cast<Account>().Where(a => a.AccountName.StartsWith(n)).Select(a => a.AccountID).OrderBy(i => i).ToArray();
		}

		[Fact]
		public void GroupIsAddedUpdatedFoundAndDeletedWithItsPermissions()
		{
			int id = Group("-sales", 0);
			CRM_Group g = groups.GetCRM_Group(id);
			g.Name = n + "-north";
			Assert.True(groups.UpdateCRM_Group(g));
			Assert.Equal(n + "-north", groups.GetCRM_Group(id).Name);
			// A search by both id and the new name finds the group, and its first row is taken.
			Assert.Equal(id, ((CRM_Group)groups.FindCRM_Group(id, n + "-north", 0)[0]).GroupID);
			Assert.True(new SecurityMgr().SetPermission(g.ObjectID, "S" + n, 1));

			// Deleting the group also removes the permission set on its object id.
			Assert.True(groups.DelCRM_Group(id));

			Assert.Null(groups.GetCRM_Group(id));
			Assert.Empty(new SecurityMgr().FindPermissions(g.ObjectID));
			int other = Group("-other", 0);
			// The string overload deletes a group by its object id.
			Assert.True(groups.DelCRM_Group(n + "-other-obj"));
			Assert.Null(groups.GetCRM_Group(other));
		}

		[Fact]
		public void NestedGroupsHoldAccounts()
		{
			int root = Group("-root", 0), child = Group("-child", root), grandchild = Group("-grandchild", child);
			// Only direct children are listed, so grandchild is not among root's.
			Assert.Equal(new[] { child }, groups.GetCRM_GroupArray(root).Cast<CRM_Group>().Select(g => g.GroupID));
			Assert.Equal(root, groups.GetRootID(grandchild));
			Assert.Equal(root, groups.GetRootID(root));

			int a = Make.Account(n + "-a"), b = Make.Account(n + "-b"), c = Make.Account(n + "-c"), free = Make.Account(n + "-free");
			Make.GroupAccount(root, a, root);
			Make.GroupAccount(child, b, root);
			// c's link starts with RootID 0 and is then updated to root.
			Make.GroupAccount(grandchild, c, 0);
			CRM_GroupAccount lc = links.GetCRM_GroupAccount(grandchild, c);
			lc.RootID = root;
			Assert.True(links.UpdateCRM_GroupAccount(lc));
			Assert.Single(links.FindCRM_GroupAccounts(grandchild, c, root));

			// a group's accounts are its own and those of its direct children
			Assert.Equal(new[] { a, b }, Accounts(new CRMMgr().FindAccounts(root, "", 0)));
			// child's own account b plus c from its direct child grandchild.
			Assert.Equal(new[] { b, c }, Accounts(new CRMMgr().FindAccounts(child, "AccountName", 1)));
			// GetAccountIDStr gives the same ids as FindAccounts(root), as a comma-separated
			// string.
			Assert.Equal(new[] { a, b }, new CRMMgr().GetAccountIDStr(root).Split(',').Select(int.Parse).OrderBy(i => i));
			// accounts not yet under the root
			Assert.Equal(new[] { free }, Accounts(groups.GetCRM_GroupArrayNotIn(root)));

			Assert.True(links.DelCRM_GroupAccount(grandchild, c));
			Assert.Null(links.GetCRM_GroupAccount(grandchild, c));
		}

		[Fact]
		public void GroupsAreShared()
		{
			CRM_GroupShareMgr shares = new CRM_GroupShareMgr();
			int group = Group("-shared", 0);
			CRM_GroupShare s = new CRM_GroupShare();
			s.GroupID = group;
			s.Creator = n;
			s.ShareEmplID = "e2";
			Assert.True(shares.AddCRM_GroupShare(s));
			// AddCRM_GroupShare answers only a bool. Creator holds the unique prefix, so it finds
			// the new ShareID.
			int id = Db.Int("select ShareID from CRM_GroupShare where Creator=@p0", n);
			s = shares.GetCRM_GroupShare(id);
			s.ShareEmplID = "e3";
			Assert.True(shares.UpdateCRM_GroupShare(s));
			// All four filters together match only this share after the update.
			Assert.Single(shares.FindCRM_GroupShare(id, group, n, "e3"));
			Assert.True(shares.DelCRM_GroupShare(id));
			Assert.Null(shares.GetCRM_GroupShare(id));
		}
	}
}
