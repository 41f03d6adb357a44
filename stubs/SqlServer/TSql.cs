// Stand-in for Microsoft SQL Server (not the real server): turns the T-SQL that RaldeFen CRM and
// sql/crm.sql use into PostgreSQL, and keeps the procedures that crm.sql creates.
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
	/// <summary>A statement in PostgreSQL form, with its @names in the order of their $1, $2, ...</summary>
	public class Translated
	{
		public string Sql;
		public List<string> ParamNames = new List<string>();
	}

	public static class TSql
	{
		/// <summary>
		/// Helpers made in PostgreSQL at the start: the collation ci, which ignores case as SQL Server's
		/// default SQL_Latin1_General_CP1_CI_AS does, string + string, Year(), Month(), GETDATE()
		/// and DATEDIFF(day, ...) (as datediff_day).
		/// </summary>
		public const string Helpers =
			"create collation ci (provider = icu, locale = 'und-u-ks-level2', deterministic = false);" +
			"create operator + (leftarg = text, rightarg = text, function = textcat);" +
			"create function year(timestamp) returns int language sql immutable as 'select extract(year from $1)::int';" +
			"create function month(timestamp) returns int language sql immutable as 'select extract(month from $1)::int';" +
			"create function getdate() returns timestamp language sql as 'select localtimestamp';" +
			"create function datediff_day(timestamp, timestamp) returns int language sql immutable as 'select $2::date - $1::date';";

		static readonly Regex ProcRegex = new Regex(@"^(?:\s*--[^\n]*)*\s*create\s+proc(?:edure)?\s+(\w+)(.*?)\bas\b(.*)$",
			RegexOptions.IgnoreCase | RegexOptions.Singleline);
		static readonly Regex Length = new Regex(@"\G\s*(\(\s*\d+\s*\))?");
		static readonly Regex Identity = new Regex(@"\G\s*\(\s*\d+\s*,\s*\d+\s*\)");
		static readonly Regex DateDiffDay = new Regex(@"\G\s*\(\s*day\s*,", RegexOptions.IgnoreCase);

		/// <summary>The bodies of the procedures kept from CREATE PROCEDURE, by name; run with the caller's named parameters.</summary>
		public static readonly Dictionary<string, string> Procedures =
			new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>Keeps a CREATE PROCEDURE batch; false when the batch is something else.</summary>
		public static bool KeepProcedure(string batch)
		{
			Match m = ProcRegex.Match(batch);
			if (!m.Success)
				return false;
			Procedures[m.Groups[1].Value] = m.Groups[3].Value.Trim();
			return true;
		}

		/// <summary>
		/// Rewrites one statement: [names] become quoted lower-case names, @names become $n,
		/// nvarchar(n)/datetime/IDENTITY(1,1) become varchar(n) collate ci/timestamp/identity, DATEDIFF(day, a, b) datediff_day(a, b),
		/// LIKE a case-blind ILIKE (PostgreSQL refuses LIKE under ci) and DESC sorts NULL last, as SQL Server does.
		/// Strings, quoted names and comments are left as they are.
		/// </summary>
		public static Translated Translate(string sql)
		{
			Translated t = new Translated();
			StringBuilder sb = new StringBuilder();
			int i = 0;
			while (i < sql.Length)
			{
				char c = sql[i];
				if (c == '\'' || c == '"')
				{
					int end = i + 1;
					while (end < sql.Length && !(sql[end] == c && (end + 1 >= sql.Length || sql[end + 1] != c)))
						end += sql[end] == c ? 2 : 1;
					sb.Append(sql, i, Math.Min(end + 1, sql.Length) - i);
					i = end + 1;
				}
				else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
				{
					int end = sql.IndexOf('\n', i);
					if (end < 0) end = sql.Length;
					sb.Append(sql, i, end - i);
					i = end;
				}
				else if (c == '[')
				{
					StringBuilder name = new StringBuilder();
					i++;
					while (i < sql.Length && !(sql[i] == ']' && (i + 1 >= sql.Length || sql[i + 1] != ']')))
					{
						name.Append(sql[i]);
						i += sql[i] == ']' ? 2 : 1;
					}
					i++;
					sb.Append('"').Append(name.ToString().ToLowerInvariant().Replace("\"", "\"\"")).Append('"');
				}
				else if (c == '@')
				{
					int end = i + 1;
					while (end < sql.Length && (char.IsLetterOrDigit(sql[end]) || sql[end] == '_'))
						end++;
					string name = sql.Substring(i, end - i);
					int n = t.ParamNames.FindIndex(p => string.Equals(p, name, StringComparison.OrdinalIgnoreCase));
					if (n < 0)
					{
						t.ParamNames.Add(name);
						n = t.ParamNames.Count - 1;
					}
					sb.Append('$').Append(n + 1);
					i = end;
				}
				else if (char.IsLetter(c) || c == '_')
				{
					int end = i;
					while (end < sql.Length && (char.IsLetterOrDigit(sql[end]) || sql[end] == '_'))
						end++;
					string word = sql.Substring(i, end - i);
					i = end;
					Match m;
					switch (word.ToLowerInvariant())
					{
						case "nvarchar":
							m = Length.Match(sql, i);
							i += m.Length;
							sb.Append("varchar").Append(m.Value).Append(" collate ci");
							break;
						case "like": sb.Append("collate \"default\" ilike"); break;
						case "desc": sb.Append(word).Append(" nulls last"); break;
						case "datetime": sb.Append("timestamp"); break;
						case "identity":
							m = Identity.Match(sql, i);
							if (m.Success) i += m.Length;
							sb.Append("generated by default as identity");
							break;
						case "datediff":
							m = DateDiffDay.Match(sql, i);
							if (m.Success)
							{
								i += m.Length;
								sb.Append("datediff_day(");
							}
							else sb.Append(word);
							break;
						default: sb.Append(word); break;
					}
				}
				else
				{
					sb.Append(c);
					i++;
				}
			}
			t.Sql = sb.ToString();
			return t;
		}
	}
}
