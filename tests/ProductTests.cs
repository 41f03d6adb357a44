/*
 * Covers product storage and search in CRMMgr. Products are added with names and codes under a
 * per-instance prefix and read back by name to learn their IDs. They are then updated, searched,
 * sorted and deleted. Deleting a product is checked to remove its orders and those orders'
 * permission rows, while another product's orders and permissions stay. The last test hands the
 * product type methods to the shared Lists.RoundTrip check.
 */
using System;
using System.Collections;
using System.Linq;
using RaldeFen.Security;
using Xunit;

namespace RaldeFen.CRM.Tests
{
	public class ProductTests
	{
		readonly CRMMgr mgr = new CRMMgr();
		readonly string n = Db.Unique("Prd");

		int Product(string name, string code, int type)
		{
			Product p = new Product();
			p.ProductName = n + name;
			p.ProductCode = n + code;
			p.ProductTypeID = type;
			Assert.True(mgr.AddProduct(p));
			// AddProduct only reports success, so the ID is read back by the unique name.
			return Db.Int("select ProductID from Products where ProductName=@p0", n + name);
		}

		int[] Ids(ArrayList list)
		{
			return list.Cast<Product>().Where(p => p.ProductName.StartsWith(n)).Select(p => p.ProductID).ToArray();
		}

		[Fact]
		public void ProductIsAddedUpdatedAndDeletedWithItsOrders()
		{
			int id = Product("-pump", "-P1", 0);
			int kept = Product("-valve", "-V1", 0);
			Product p = mgr.GetProduct(id);
			p.ProductPrice = 19.9;
			Assert.True(mgr.UpdateProduct(p));
			Assert.Equal(19.9, mgr.GetProduct(id).ProductPrice);
			Assert.Equal(new[] { id, kept }, Ids(mgr.ListAllProducts()).OrderBy(i => i));
			// The fifth argument is the object ID that the permissions below are set on, and the
			// sixth is the product.
			Make.Order(0, 0, 0, n + "-o1", n + "-r1", id);
			Make.Order(0, 0, 0, n + "-o2", n + "-r2", kept);
			Assert.True(new SecurityMgr().SetPermission(n + "-r1", "S" + n, 1));
			Assert.True(new SecurityMgr().SetPermission(n + "-r2", "S" + n, 1));

			// Removes the product together with its order and that order's permission row, which
			// the counts below confirm. kept's order and permission stay.
			Assert.True(mgr.DelProduct(id));

			Assert.Null(mgr.GetProduct(id));
			Assert.Equal(0, Db.Int("select count(*) from Orders where ProductID=@p0", id));
			Assert.Equal(0, Db.Int("select count(*) from Permissions where ObjectID=@p0", n + "-r1"));
			Assert.NotNull(mgr.GetProduct(kept));
			Assert.Equal(1, Db.Int("select count(*) from Orders where ProductID=@p0", kept));
			Assert.Equal(1, Db.Int("select count(*) from Permissions where ObjectID=@p0", n + "-r2"));
		}

		[Fact]
		public void SearchesFilterAndOrder()
		{
			int a = Product("-a-pump", "-X1", 61), b = Product("-b-pump", "-Y1", 62), c = Product("-c-valve", "-X2", 61);
			// The arguments are name text, code text and type, where an empty string or 0 means no
			// filter.
			Assert.Equal(new[] { a, c }, Ids(mgr.FindProducts("", "", 61)).OrderBy(i => i));
			// the search ignores case, as SQL Server's default collation does
			Assert.Equal(new[] { a, b }, Ids(mgr.FindProducts("PUMP", "", 0)).OrderBy(i => i));
			Assert.Equal(new[] { a, c }, Ids(mgr.FindProducts("", "-X", 0)).OrderBy(i => i));
			Assert.Equal(new[] { a }, Ids(mgr.FindProducts("pump", "-X", 61)));
			// Direction 1 sorts descending by name, giving c-valve, b-pump, a-pump.
			Assert.Equal(new[] { c, b, a }, Ids(mgr.FindProducts("ProductName", 1)));
			Assert.Equal(new[] { a, b, c }, Ids(mgr.FindProducts("ProductName desc", 0)));

			int order = Make.Order(0, 0, 0, n + "-order", "", b);
			Assert.Equal(new[] { b }, mgr.FindProducts("", 0, order).Cast<Product>().Select(p => p.ProductID));
			// HaveChildProduct turns true only once a product's OrderID column points at the
			// order, which the update below sets directly.
			Assert.False(mgr.HaveChildProduct(order));
			Db.Exec("update Products set OrderID=@p0 where ProductID=@p1", order, b);
			Assert.True(mgr.HaveChildProduct(order));
		}

		[Fact]
		public void ProductTypes()
		{
			Lists.RoundTrip((id, nm) => new ProductType { ProductTypeID = id, ProductTypeName = nm }, mgr.AddProductType,
				mgr.FindProductType, mgr.ListAllProductType, x => x.ProductTypeID, x => x.ProductTypeName,
				mgr.UpdateProductType, mgr.GetProductType, mgr.DelProductType);
		}
	}
}
