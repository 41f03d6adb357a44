/*
 * Checks the reference lists of types and states that other records point at, and whether a type
 * is in use.
 */
using Xunit;

namespace RaldeFen.CRM.Tests
{
	public class ReferenceListTests
	{
		readonly CRMMgr mgr = new CRMMgr();

		[Fact]
		public void EachListIsAddedListedUpdatedAndDeleted()
		{
			// Each of the eight calls hands Lists.RoundTrip a factory that builds an item from an
			// id and a name. It also passes the manager's add, find and list-all methods,
			// accessors for the id and the name, and the update, get and delete methods, so every
			// list runs through the same checks.
			Lists.RoundTrip((id, nm) => new AccountType { AccountTypeID = id, AccountTypeName = nm }, mgr.AddAccountType,
				mgr.FindAccountType, mgr.ListAllAccountType, x => x.AccountTypeID, x => x.AccountTypeName,
				mgr.UpdateAccountType, mgr.GetAccountType, mgr.DelAccountType);
			Lists.RoundTrip((id, nm) => new ActivityState { ActivityStateID = id, ActivityStateName = nm }, mgr.AddActivityState,
				mgr.FindActivityState, mgr.ListAllActivityState, x => x.ActivityStateID, x => x.ActivityStateName,
				mgr.UpdateActivityState, mgr.GetActivityState, mgr.DelActivityState);
			Lists.RoundTrip((id, nm) => new ActivityType { ActivityTypeID = id, ActivityTypeName = nm }, mgr.AddActivityType,
				mgr.FindActivityType, mgr.ListAllActivityType, x => x.ActivityTypeID, x => x.ActivityTypeName,
				mgr.UpdateActivityType, mgr.GetActivityType, mgr.DelActivityType);
			Lists.RoundTrip((id, nm) => new Industry { IndustryID = id, IndustryName = nm }, mgr.AddIndustry,
				mgr.FindIndustry, mgr.ListAllIndustry, x => x.IndustryID, x => x.IndustryName,
				mgr.UpdateIndustry, mgr.GetIndustry, mgr.DelIndustry);
			Lists.RoundTrip((id, nm) => new OpportunityRate { OpportunityRateID = id, OpportunityRateName = nm }, mgr.AddOpportunityRate,
				mgr.FindOpportunityRate, mgr.ListAllOpportunityRate, x => x.OpportunityRateID, x => x.OpportunityRateName,
				mgr.UpdateOpportunityRate, mgr.GetOpportunityRate, mgr.DelOpportunityRate);
			Lists.RoundTrip((id, nm) => new OpportunityState { OpportunityStateID = id, OpportunityStateName = nm }, mgr.AddOpportunityState,
				mgr.FindOpportunityState, mgr.ListAllOpportunityState, x => x.OpportunityStateID, x => x.OpportunityStateName,
				mgr.UpdateOpportunityState, mgr.GetOpportunityState, mgr.DelOpportunityState);
			Lists.RoundTrip((id, nm) => new OpportunityType { OpportunityTypeID = id, OpportunityTypeName = nm }, mgr.AddOpportunityType,
				mgr.FindOpportunityType, mgr.ListAllOpportunityType, x => x.OpportunityTypeID, x => x.OpportunityTypeName,
				mgr.UpdateOpportunityType, mgr.GetOpportunityType, mgr.DelOpportunityType);
			Lists.RoundTrip((id, nm) => new OrderStatus { OrderStatusID = id, OrderStatusName = nm }, mgr.AddOrderStatus,
				mgr.FindOrderStatus, mgr.ListAllOrderStatus, x => x.OrderStatusID, x => x.OrderStatusName,
				mgr.UpdateOrderStatus, mgr.GetOrderStatus, mgr.DelOrderStatus);
		}

		[Fact]
		public void IsTypeUsedCountsTheRowsThatUseTheType()
		{
			// Taking 1000 above the highest AccountTypeID in Accounts gives a type no account uses
			// yet, so the first check is false. On an empty table the value is 1000.
			int type = Db.Int("select coalesce(max(AccountTypeID), 0) + 1000 from Accounts");
			Assert.False(mgr.IsTypeUsed("Accounts", "AccountTypeID", type));
			int account = Make.Account(Db.Unique("Typ"));
			Account a = mgr.GetAccount(account);
			a.AccountTypeID = type;
			Assert.True(mgr.UpdateAccount(a));
			// Once one account is set to the type, IsTypeUsed finds a row in the given table and
			// column and returns true.
			Assert.True(mgr.IsTypeUsed("Accounts", "AccountTypeID", type));
		}
	}
}
