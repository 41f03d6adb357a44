/*
 * Runs the library in an order where each step needs the one before: lookup rows, then accounts,
 * then a contact and an opportunity that point at an account, then an activity that needs the
 * stored opportunity's ID. IDs come from reading rows back through list and search calls and
 * taking the first element, so an empty result throws at that index. The printed searches run
 * last, so they see everything added.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using RaldeFen.CRM;

namespace RaldeFen.CRM.Example
{
	/// <summary>
	/// Uses the library as a caller does: adds an account with its contact, opportunity and activity,
	/// gives an employee the right to see it, and prints what the searches give back.
	/// Usage: RaldeFen.CRM.Example.exe [account name to search for, default Northwind]
	/// </summary>
	class Program
	{
		static void Main(string[] args)
		{
			string search = args.Length > 0 ? args[0] : "Northwind";
			CRMMgr mgr = new CRMMgr();

			Industry industry = new Industry();
			industry.IndustryName = "Wholesale";
			mgr.AddIndustry(industry);
			AccountType type = new AccountType();
			type.AccountTypeName = "Customer";
			mgr.AddAccountType(type);

			foreach (string name in new string[] { "Northwind Trading", "Contoso Pharmaceuticals" })
			{
				Account account = new Account();
				account.AccountName = name;
				account.AccountCity = "Shanghai";
				// Takes whichever type and industry the lists return first, which need not be the
				// ones just added if the database already held rows.
				account.AccountTypeID = ((AccountType)mgr.ListAllAccountType()[0]).AccountTypeID;
				account.IndustryID = ((Industry)mgr.ListAllIndustry()[0]).IndustryID;
				account.ObjectID = Guid.NewGuid().ToString();
				mgr.AddAccount(account);
			}
			// Read back by name so that AccountID and ObjectID come from the stored row; if
			// several accounts match, the first one is used.
			Account first = (Account)mgr.FindAccounts("Northwind Trading")[0];

			Contact contact = new Contact();
			contact.AccountID = first.AccountID;
			contact.ContactLastName = "Wang";
			contact.ContactFirstName = "Li";
			contact.ContactPosition = "Purchasing manager";
			mgr.AddContact(contact);

			Opportunity opportunity = new Opportunity();
			opportunity.AccountID = first.AccountID;
			opportunity.OpportunityTitle = "Spring restock";
			opportunity.OpportunityAmount = 48000;
			mgr.AddOpportunity(opportunity);
			// Replaced by the stored opportunity so that OpportunityID is set before the activity
			// refers to it.
			opportunity = (Opportunity)mgr.ListOpportunitiesByAccount(first.AccountID)[0];

			Activity activity = new Activity();
			activity.AccountID = first.AccountID;
			activity.OpportunityID = opportunity.OpportunityID;
			activity.ActivityTitle = "Visit the warehouse";
			mgr.AddActivity(activity);

			// the employee comes from the wider RaldeFen system
			using (SqlConnection conn = new SqlConnection(ConfigurationManager.AppSettings["connstr"]))
			{
				conn.Open();
				// connstr is also the key BECommand falls back to, so this row lands in the same
				// database as long as the library uses that default.
				new SqlCommand("insert into Employees (EmplID, EmplNameL, EmplNameF, SecurityID) values ('E100', 'Zhao', 'Min', 'S100')", conn).ExecuteNonQuery();
			}
			// Grants on the stored ObjectID of the first account, which the last search for E100
			// is then expected to return.
			new CRM_Else().GrantPermission("E100", first.ObjectID, 1, false);

			Console.WriteLine("Accounts named like '" + search + "':");
			foreach (Account a in mgr.FindAccounts(search))
				Console.WriteLine("  " + a.AccountID + "  " + a.AccountName + ", " + a.AccountCity);
			Console.WriteLine("Contacts of " + first.AccountName + ":");
			foreach (Contact c in mgr.ListContactByAccount(first.AccountID))
				Console.WriteLine("  " + c.ContactLastName + " " + c.ContactFirstName + ", " + c.ContactPosition);
			Console.WriteLine("Opportunities of " + first.AccountName + ":");
			foreach (Opportunity o in mgr.ListOpportunitiesByAccount(first.AccountID))
				Console.WriteLine("  " + o.OpportunityTitle + ", " + o.OpportunityAmount);
			Console.WriteLine("Activities of " + opportunity.OpportunityTitle + ":");
			foreach (Activity a in mgr.FindActivitiesByOpp("", 0, opportunity.OpportunityID))
				Console.WriteLine("  " + a.ActivityTitle);
			Console.WriteLine("Accounts employee E100 may see:");
			foreach (Account a in mgr.FindAccounts("", 0, "E100"))
				Console.WriteLine("  " + a.AccountName);
		}
	}
}
