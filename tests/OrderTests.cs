/*
 * Exercises CRMMgr's order and order payment methods against the database. Rows are created
 * through the Make helpers, and the test then checks what the manager reads back. Each instance
 * draws a prefix n, and every title or note it writes starts with n, so filtering on it keeps
 * other rows out of the comparisons. Searches are checked both for which orders they match and for
 * the sequence they return them in.
 */
using System;
using System.Collections;
using System.Linq;
using Xunit;

namespace RaldeFen.CRM.Tests
{
	public class OrderTests
	{
		readonly CRMMgr mgr = new CRMMgr();
		readonly string n = Db.Unique("Ord");

		int[] Ids(ArrayList list)
		{
			// Keeps the sequence the search returned. Tests that check sort order use the ids as
			// they come, and the rest sort them first.
			return list.Cast<Order>().Where(o => o.OrderTitle.StartsWith(n)).Select(o => o.OrderID).ToArray();
		}

		[Fact]
		public void OrderIsAddedUpdatedAndDeleted()
		{
			int account = Make.Account(n);
			int id = Make.Order(account, 0, 0, n + "-first");
			Order o = mgr.GetOrder(id);
			Assert.Equal(account, o.AccountID);
			o.OrderAmount = 99.75;
			o.OrderNo = n + "-no";
			Assert.True(mgr.UpdateOrder(o));
			Assert.Equal(99.75, mgr.GetOrder(id).OrderAmount);
			Assert.True(mgr.DelOrder(id));
			Assert.Null(mgr.GetOrder(id));
		}

		[Fact]
		public void SearchesFilterAndOrder()
		{
			int account = Make.Account(n + "-acc");
			int opp = Make.Opportunity(0, n + "-deal");
			// a and b share the account and product 501, b and c share the opportunity, and only c
			// has no account.
			int a = Make.Order(account, 0, 0, n + "-a-pumps", "", 501);
			int b = Make.Order(account, opp, 0, n + "-b-valves", "", 501);
			int c = Make.Order(0, opp, 0, n + "-c-pumps");
			Order ob = mgr.GetOrder(b);
			ob.OrderStatusID = 2;
			ob.OrderNo = n + "-PO7";
			Assert.True(mgr.UpdateOrder(ob));

			// The five-argument search filters by account name, opportunity name, status (0 for
			// any), order number and title text. Here only the account name is set, which gives a
			// and b.
			Assert.Equal(new[] { a, b }, Ids(mgr.FindOrders(n + "-acc", "", 0, "", "")).OrderBy(i => i));
			Assert.Equal(new[] { b, c }, Ids(mgr.FindOrders("", n + "-deal", 0, "", "")).OrderBy(i => i));
			Assert.Empty(mgr.FindOrders(n + "-none", n + "-none", 0, "", ""));
			Assert.Equal(new[] { b }, Ids(mgr.FindOrders("", "", 2, "", n)));
			Assert.Equal(new[] { b }, Ids(mgr.FindOrders("", "", 0, "PO7", "")));
			Assert.Equal(new[] { a, c }, Ids(mgr.FindOrders("", "", 0, "", "pumps")).OrderBy(i => i));
			Assert.Equal(new[] { b }, Ids(mgr.FindOrders(n + "-acc", n + "-deal", 2, "PO", "valves")));

			// Direction 1 sorts descending, so the titles -c-pumps, -b-valves and -a-pumps give c,
			// b, a.
			Assert.Equal(new[] { c, b, a }, Ids(mgr.FindOrders("OrderTitle", 1)));
			Assert.Equal(new[] { b, a }, Ids(mgr.FindOrders("OrderTitle", 1, account)));
			// an unsafe order falls back to the id
			Assert.Equal(new[] { a, b }, Ids(mgr.FindOrders("OrderTitle desc", 0, account)));
			Assert.Equal(new[] { b, a }, Ids(mgr.FindOrdersByProductID("OrderTitle", 1, 501)));
		}

		[Fact]
		public void PaymentsOfAnOrder()
		{
			int order = Make.Order(0, 0, 0, n);
			OrderPayment p = new OrderPayment();
			p.OrderID = order;
			p.OrderPaymentNote = n;
			Assert.True(mgr.AddOrderPayment(p));
			// AddOrderPayment only reports success, so the new row is found again by its unique
			// note.
			OrderPayment got = mgr.FindOrderPayment().Cast<OrderPayment>().Single(x => x.OrderPaymentNote == n);
			Assert.Equal(order, got.OrderID);
			got.OrderPaymentAmount = 40.5;
			got.OrderPaymentNo = 2;
			Assert.True(mgr.UpdateOrderPayment(got));
			Assert.Equal(40.5, mgr.GetOrderPayment(got.OrderPaymentID).OrderPaymentAmount);
			Assert.True(mgr.DelOrderPayment(got.OrderPaymentID));
			Assert.Null(mgr.GetOrderPayment(got.OrderPaymentID));
		}
	}
}
