/*
 * Exercises the cost calls: add, update and delete of one cost, searches by activity and by
 * opportunity with their default and descending date orders, and a round trip of the cost-type
 * reference list. Costs hang off activities made here, so no prefix filter is needed on results.
 */
using System;
using System.Collections;
using System.Linq;
using Xunit;

namespace RaldeFen.CRM.Tests
{
	public class CostTests
	{
		readonly CRMMgr mgr = new CRMMgr();
		readonly string n = Db.Unique("Cst");

		/// <summary>
		/// AddCost answers only a bool, so the new id is read back by the memo, which the instance
		/// prefix keeps unique.
		/// </summary>
		int Cost(int activity, string memo, DateTime date)
		{
			Cost c = new Cost();
			c.ActivityID = activity;
			c.CostMemo = n + memo;
			c.CostDate = date;
			Assert.True(mgr.AddCost(c));
			return Db.Int("select CostID from Costs where CostMemo=@p0", n + memo);
		}

		int[] Ids(ArrayList list)
		{
			// No prefix filter is applied because every search here is by an activity or
			// opportunity this test made.
			return list.Cast<Cost>().Select(c => c.CostID).ToArray();
		}

		[Fact]
		public void CostIsAddedUpdatedAndDeleted()
		{
			int activity = Make.Activity(0, 0, n);
			int id = Cost(activity, "-taxi", new DateTime(2025, 1, 2));
			Cost c = mgr.GetCost(id);
			c.CostAmount = 30.25;
			c.CostApprovedBy = "boss";
			Assert.True(mgr.UpdateCost(c));
			Assert.Equal("boss", mgr.GetCost(id).CostApprovedBy);
			Assert.Equal(30.25, mgr.GetCost(id).CostAmount);
			Assert.True(mgr.DelCost(id));
			Assert.Null(mgr.GetCost(id));
		}

		[Fact]
		public void CostsOfAnActivityAndOfAnOpportunity()
		{
			int opp = Make.Opportunity(0, n);
			int first = Make.Activity(0, opp, n + "-1"), second = Make.Activity(0, opp, n + "-2"), other = Make.Activity(0, 0, n + "-3");
			int a = Cost(first, "-a", new DateTime(2025, 3, 1));
			int b = Cost(first, "-b", new DateTime(2025, 1, 1));
			int c = Cost(second, "-c", new DateTime(2025, 2, 1));
			Cost(other, "-d", new DateTime(2025, 2, 1));
			// With no order column, costs come by date ascending: b (January) before a (March),
			// though a was added first.
			Assert.Equal(new[] { b, a }, Ids(mgr.FindCosts("", 0, first)));
			Assert.Equal(new[] { a, b }, Ids(mgr.FindCosts("CostDate", 1, first)));
			Assert.Null(mgr.FindCosts("CostDate;drop table Costs", 0, first));
			// This returns the costs of both activities under the opportunity, by date: b in
			// January, c in February, a in March. d belongs to an activity with no opportunity.
			Assert.Equal(new[] { b, c, a }, Ids(mgr.FindCostsByOpp("", 0, opp)));
			Assert.Equal(new[] { a, c, b }, Ids(mgr.FindCostsByOpp("CostDate", 1, opp)));
		}

		[Fact]
		public void CostTypes()
		{
			Lists.RoundTrip((id, nm) => new CostType { CostTypeID = id, CostTypeName = nm }, mgr.AddCostType,
				mgr.FindCostType, mgr.ListAllCostType, x => x.CostTypeID, x => x.CostTypeName,
				mgr.UpdateCostType, mgr.GetCostType, mgr.DelCostType);
		}
	}
}
