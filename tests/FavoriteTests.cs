/*
 * Runs AccountFavoriteMgr's calls for one employee id made unique by Db.Unique, so every read by
 * employee sees only this test's favourites: add, the refused null add, update, single and bulk
 * delete.
 */
using System.Linq;
using Xunit;

namespace RaldeFen.CRM.Tests
{
	public class FavoriteTests
	{
		[Fact]
		public void FavouritesOfAnEmployee()
		{
			AccountFavoriteMgr mgr = new AccountFavoriteMgr();
			string empl = Db.Unique("Fav");
			foreach (int account in new[] { 11, 12 })
			{
				AccountFavorite f = new AccountFavorite();
				f.AccountID = account;
				f.EmplID = empl;
				Assert.True(mgr.AddAccountFavorite(f));
			}
			// a null is sent as a parameter without a value, which SQL Server refuses
			AccountFavorite nobody = new AccountFavorite();
			nobody.AccountID = 11;
			nobody.EmplID = null;
			Assert.False(mgr.AddAccountFavorite(nobody));
			// Sorted by AccountID, since the test does not rely on the library's order.
			AccountFavorite[] mine = mgr.GetAccountFavoriteByEmpl(empl).Cast<AccountFavorite>().OrderBy(f => f.AccountID).ToArray();
			Assert.Equal(new[] { 11, 12 }, mine.Select(f => f.AccountID));
			mine[0].AccountID = 13;
			Assert.True(mgr.UpdateAccountFavorite(mine[0]));
			Assert.Equal(13, mgr.GetAccountFavorite(mine[0].FavoriteID).AccountID);
			Assert.True(mgr.DelAccountFavorite(mine[1].FavoriteID));
			Assert.Null(mgr.GetAccountFavorite(mine[1].FavoriteID));
			Assert.Single(mgr.GetAccountFavoriteByEmpl(empl));
			// Removes every favourite of the employee at once, leaving none.
			Assert.True(mgr.DelAccountFavoriteByEmplID(empl));
			Assert.Empty(mgr.GetAccountFavoriteByEmpl(empl));
		}
	}
}
