/*
 * Round-trips one receivable through CRMMgr: add, read, update, find in the full list, then
 * delete.
 */
using System;
using System.Linq;
using Xunit;

namespace RaldeFen.CRM.Tests
{
	public class ReceivableTests
	{
		[Fact]
		public void ReceivableIsAddedUpdatedFoundAndDeleted()
		{
			CRMMgr mgr = new CRMMgr();
			// The caller sets ReceivableID itself, so the next free ID is taken as the current
			// maximum plus one, or 1 on an empty table.
			int id = Db.Int("select coalesce(max(ReceivableID), 0) + 1 from Receivables");
			Receivable r = new Receivable();
			r.ReceivableID = id;
			r.OrderID = Make.Order(0, 0, 0, Db.Unique("Rcv"));
			r.ReceivableAmount = 1000;
			r.ReceivableDeadline = new DateTime(2030, 6, 30);
			Assert.True(mgr.AddReceivable(r));
			Assert.Equal(new DateTime(2030, 6, 30), mgr.GetReceivable(id).ReceivableDeadline);
			r.ReceivableFinished = 1;
			r.ReceivableFinishAmount = 400.5;
			// The update sends the object built above, not one read back from the database.
			Assert.True(mgr.UpdateReceivable(r));
			Receivable found = mgr.FindReceivables().Cast<Receivable>().Single(x => x.ReceivableID == id);
			Assert.Equal(r.OrderID, found.OrderID);
			Assert.Equal(400.5, found.ReceivableFinishAmount);
			Assert.Equal(1, found.ReceivableFinished);
			Assert.True(mgr.DelReceivable(id));
			Assert.Null(mgr.GetReceivable(id));
		}
	}
}
