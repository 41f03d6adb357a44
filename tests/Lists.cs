using System;
using System.Collections;
using System.Linq;
using Xunit;

namespace RaldeFen.CRM.Tests
{
	/// <summary>
	/// Add, Find, ListAll, Update, Get and Del of one reference list, each through the library.
	/// </summary>
	public static class Lists
	{
		public static void RoundTrip<T>(Func<int, string, T> make, Func<T, bool> add, Func<ArrayList> find, Func<ArrayList> listAll,
			Func<T, int> id, Func<T, string> name, Func<T, bool> update, Func<int, T> get, Func<int, bool> del) where T : class
		{
			string n = Db.Unique("Ref");
			// 0 stands for a new row. The real key is found afterwards by the name.
			Assert.True(add(make(0, n)));
			// Single fails if the name shows up twice, so a duplicated add is caught here.
			int key = id(find().Cast<T>().Single(x => name(x) == n));
			Assert.Contains(listAll().Cast<T>(), x => id(x) == key);
			// The update gets a new object carrying the found key, not the fetched one.
			Assert.True(update(make(key, n + "x")));
			Assert.Equal(n + "x", name(get(key)));
			Assert.True(del(key));
			Assert.Null(get(key));
		}
	}
}
