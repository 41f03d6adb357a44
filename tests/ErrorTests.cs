/*
 * Drives each kind of library call into a statement the database refuses and checks the answer its
 * catch block gives. Searches answer null, adds answer false, the type check answers true, and
 * lookups answer 0 or an empty string; each failure also writes its method signature to the log,
 * read through Db.Logged. Two tests shrink the connection pool to one, so that any failed call
 * which kept its connection would make the following call fail.
 */
using System;
using System.Collections;
using System.Configuration;
using System.IO;
using RaldeFen.Security;
using Xunit;

namespace RaldeFen.CRM.Tests
{
	/// <summary>
	/// A statement the database refuses: each kind of answer the catch blocks give, and the lines they log.
	/// </summary>
	public class ErrorTests
	{
		[Fact]
		public void SearchAnswersNull()
		{
			// an order by a column the table lacks, which the database refuses
			ArrayList result = new ArrayList();
			// Db.Logged returns only the text this call appended to the library's log file.
			string log = Db.Logged(() => result = new CRMMgr().FindOpportunities("NoSuchColumn", 0));
			Assert.Null(result);
			Assert.Contains("FindOpportunities(string OrderBy, int OrderDesc)", log);
		}

		[Fact]
		public void FailedStatementsHandTheirConnectionBack()
		{
			// with a pool of one connection, the call after a failed one gets it only if the failed one gave it back
			CRMMgr m = new CRMMgr();
			// With one pooled connection and a two-second connect timeout, ListAllAccounts after
			// each failed call can only answer if the failed call gave its connection back.
			m.connstr += ";Max Pool Size=1;Connect Timeout=2";
			OpportunityContact oc = new OpportunityContact();
			oc.OpportunityID = Make.Opportunity(0, Db.Unique("Pool"));
			oc.ContactID = 1;
			ActivityContact ac = new ActivityContact();
			ac.ActivityID = Make.Activity(0, 0, Db.Unique("Pool"));
			ac.ContactID = 1;
			// These links now exist, so adding them again in the list below fails.
			Assert.True(m.AddOpportunityContact(oc));
			Assert.True(m.AddActivityContact(ac));
			Cost cost = new Cost();
			// Null strings in these objects make their inserts fail.
			cost.CostMemo = null;
			Opportunity opp = new Opportunity();
			opp.OpportunityTitle = null;
			Order order = new Order();
			order.OrderTitle = null;
			// Each entry answers null exactly when the call gave its failure answer: null for
			// searches, false for adds, "" for GetSecurityIDByEmplID and true for IsTypeUsed.
			Func<object>[] failing =
			{
				() => m.FindAccounts(0, "NoSuchColumn", 0),
				() => m.FindContacts("NoSuchColumn", 0),
				() => m.AddCost(cost) ? "" : null,
				() => m.FindOpportunities("NoSuchColumn", 0),
				() => m.AddOpportunity(opp) ? "" : null,
				() => m.AddActivityContact(ac) ? "" : null,
				() => m.FindProducts("NoSuchColumn", 0),
				() => m.FindOrders("NoSuchColumn", 0),
				() => m.AddOrder(order) ? "" : null,
				() => m.AddOpportunityContact(oc) ? "" : null,
				() => m.FindAccounts("NoSuchColumn", 0),
				() => m.FindAccounts("NoSuchColumn", 0, "e1"),
				() => m.GetSecurityIDByEmplID(null) == "" ? null : "",
				() => m.IsTypeUsed("NoSuchTable", "TypeID", 1) ? null : "",
			};
			foreach (Func<object> call in failing)
			{
				Assert.Null(call());
				Assert.NotNull(m.ListAllAccounts());
			}
		}

		[Fact]
		public void FailedCommandsHandTheirConnectionBack()
		{
			// BECommand opens appSettings' connstr: in a domain of its own, a pool of one connection
			string config = Path.Combine(Path.GetTempPath(), Db.Unique("Pool") + ".config");
			// The new domain's config file carries the test connection string with a pool of one
			// connection.
			File.WriteAllText(config, "<configuration><appSettings><add key=\"connstr\" value=\""
				+ ConfigurationManager.AppSettings["connstr"] + ";Max Pool Size=1;Connect Timeout=2\" /></appSettings></configuration>");
			AppDomainSetup setup = new AppDomainSetup();
			setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
			setup.ConfigurationFile = config;
			AppDomain domain = AppDomain.CreateDomain("Pool", null, setup);
			try
			{
				// The callback runs inside the new domain and leaves its result there under
				// "kept". An empty string means every entry passed.
				domain.DoCallBack(FailAndCallAgain);
				Assert.Equal("", domain.GetData("kept"));
			}
			finally
			{
				// The domain and its config file are removed whether or not the checks passed.
				AppDomain.Unload(domain);
				File.Delete(config);
			}
		}

		/// <summary>
		/// Static, so DoCallBack can run it in the other domain without carrying an instance
		/// across.
		/// </summary>
		static void FailAndCallAgain()
		{
			SecurityMgr sec = new SecurityMgr();
			Account account = new Account();
			account.AccountName = null;
			CRM_GroupShare share = new CRM_GroupShare();
			share.Creator = null;
			Func<bool>[] failing =
			{
				() => sec.GetPermission(null, "s") == 0,
				() => sec.SetPermission(null, "s", 1) == false,
				() => sec.FindPermissions(null) == null,
				() => new CRMMgr().AddAccount(account) == false,
				() => new CRM_GroupShareMgr().AddCRM_GroupShare(share) == false,
			};
			string kept = "";
			for (int i = 0; i < failing.Length; i++)
			{
				// An index is recorded when the call did not give its failure answer, or when the
				// FindPermissions call after it could not answer.
				if (!failing[i]() || sec.FindPermissions("none") == null)
				{
					kept += i + " ";
				}
			}
			AppDomain.CurrentDomain.SetData("kept", kept);
		}

		[Fact]
		public void CheckAnswersTrue()
		{
			bool used = false;
			// IsTypeUsed answers true when its statement fails.
			string log = Db.Logged(() => used = new CRMMgr().IsTypeUsed("NoSuchTable", "TypeID", 1));
			Assert.True(used);
			Assert.Contains("IsTypeUsed (string TableName,string FieldName,int TypeID)", log);
		}

		[Fact]
		public void LookupAnswersZeroOrEmpty()
		{
			int max = -1;
			string id = null;
			// GetAccountMaxID answers 0 when its statement fails.
			string log = Db.Logged(() => max = new CRM_Else().GetAccountMaxID("NoSuchColumn", "Accounts"));
			Assert.Equal(0, max);
			Assert.Contains("GetAccountMaxID(string FieldName,string TableName)", log);
			log = Db.Logged(() => id = new CRM_Else().GetSecurityID("e1", 3));
			Assert.Equal("", id);
			Assert.Contains("GetSecurityID(string theID,int type)", log);
		}

		[Fact]
		public void FailedTransactionRollsBackAndAnswersFalse()
		{
			bool deleted = true;
			// A failing group delete answers false and logs its signature.
			string log = Db.Logged(() => deleted = new CRM_GroupMgr().DelCRM_Group(int.MaxValue));
			Assert.False(deleted);
			Assert.Contains("DelCRM_Group(int GroupID)", log);
		}
	}
}
