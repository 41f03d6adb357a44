using System;
using System.Collections;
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
			// a name that matches no account builds "in ()", which the database refuses
			ArrayList result = new ArrayList();
			string log = Db.Logged(() => result = new CRMMgr().FindActivities(Db.Unique("None"), "", 0, 0, ""));
			Assert.Null(result);
			Assert.Contains("FindActivities(int AccountID,int OpportunityID,int ActivityStateID,int ActivityTypeID,string ActivityTitle)", log);
		}

		[Fact]
		public void CheckAnswersTrue()
		{
			bool used = false;
			string log = Db.Logged(() => used = new CRMMgr().IsTypeUsed("NoSuchTable", "TypeID", 1));
			Assert.True(used);
			Assert.Contains("IsTypeUsed (string TableName,string FieldName,int TypeID)", log);
		}

		[Fact]
		public void LookupAnswersZeroOrEmpty()
		{
			int max = -1;
			string id = null;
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
			string log = Db.Logged(() => deleted = new CRM_GroupMgr().DelCRM_Group(int.MaxValue));
			Assert.False(deleted);
			Assert.Contains("DelCRM_Group(int GroupID)", log);
		}
	}
}
