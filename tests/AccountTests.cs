using System;
using System.Collections;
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
			foreach (AccountType t in mgr.FindAccountType())
				if (t.AccountTypeName == name) typeID = t.AccountTypeID;

			DateTime init = new DateTime(2024, 3, 15, 10, 30, 0);
			Account first = new Account();
			first.AccountName = name + "-one";
			first.AccountNo = "N1";
			first.AccountTypeID = typeID;
			first.AccountInitTime = init;
			first.ObjectID = name + "-obj";
			Account second = new Account();
			second.AccountName = name + "-two";
			Assert.True(mgr.AddAccount(first));
			Assert.True(mgr.AddAccount(second));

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

			Assert.True(mgr.DelAccount(got.AccountID, got.ObjectID));
			Assert.Null(mgr.GetAccount(got.AccountID));
			Assert.Single(mgr.FindAccounts(name + "-two"));
		}

		[Fact]
		public void RefusedStatementReturnsFalseAndLogs()
		{
			long start = Db.LogLength();
			Account account = new Account();
			account.AccountName = new string('x', 60);
			Assert.False(new CRMMgr().AddAccount(account));
			Assert.Contains("AddAccount(Account theAccount)", Db.LogSince(start));
		}
	}
}
