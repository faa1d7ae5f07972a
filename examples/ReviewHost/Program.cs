// ReviewHost: the console start of the Project Application Review module. It does the Welririx
// server's part for a user: reads one command a line from standard input, echoes it, and calls
// the host stand-in (see README.md for the commands).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;

namespace ReviewHost
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			// Loads the module's assembly, where the applets and views live.
			typeof(Welririx.CDR.Project.SearchProjReviewsApplet).ToString();
			var host = new AppletHost(args.Length > 0 ? args[0] : null);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
					continue;
				Console.WriteLine("> " + line);
				try
				{
					Result result = Run(host, Words(line));
					if (result != null && !result.IsSuccess)
						Console.WriteLine("result: " + result);
				}
				catch (Exception e)
				{
					Console.WriteLine("error: " + (e.InnerException ?? e).Message);
				}
			}
			return 0;
		}

		private static Result Run(AppletHost host, List<string> words)
		{
			string command = words[0];
			List<string> rest = words.Skip(1).ToList();
			switch (command)
			{
				case "user": return host.SignIn(rest[0]);
				case "open": return host.Open(rest[0], rest.Skip(1).Select(Value).ToArray());
				case "set": return host.Type(rest[0], string.Join(" ", rest.Skip(1)));
				case "select": return host.Select(rest[0], rest.Skip(1));
				case "delete": return host.Delete(rest[0], rest.Skip(1));
				case "add": return host.AddRow(rest[0], Cells(rest.Skip(1)));
				case "edit": return host.EditRow(rest[0], rest[1], Cells(rest.Skip(2)));
				case "call": return host.Call(rest[0], rest.Skip(1).Select(Value).ToArray());
				case "return":
					if (rest.Count > 0 && rest.All(w => w.Contains("=")))
						return host.ReturnRow(Cells(rest));
					return host.Return(rest.Select(Value).ToArray());
				case "close": return host.CloseTop();
				case "todo": return host.ToDo(rest[0]);
				case "calendar":
					return host.Calendar(rest[0], (DateTime)Value(rest[1]), (DateTime)Value(rest[2]), rest[3].Split(','),
						rest.Contains("completed"), rest.Contains("unassigned"));
				case "show":
					Console.Write(host.Show());
					return Result.Success;
			}
			throw new ArgumentException("Unknown command " + command);
		}

		// BIND=VALUE pairs of a grid row.
		private static Dictionary<string, string> Cells(IEnumerable<string> pairs)
		{
			return pairs.Select(p => p.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : "");
		}

		// Words of a line; a quoted word may hold spaces.
		private static List<string> Words(string line)
		{
			return Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Cast<Match>()
				.Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
		}

		// An argument: integer, true/false, date, Name#KEY (a component loaded by key), else text.
		private static object Value(string word)
		{
			int n;
			bool b;
			DateTime d;
			if (int.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
				return n;
			if (bool.TryParse(word, out b))
				return b;
			if (Regex.IsMatch(word, @"^\d{4}-\d{2}-\d{2}$") && DateTime.TryParse(word, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
				return d;
			Match component = Regex.Match(word, @"^(\w+)#(\w+)$");
			if (component.Success)
			{
				var comp = (IComponent)ServerApplication.NewComponent("Welririx.CDR.Project." + component.Groups[1].Value, null, null);
				comp.Key = component.Groups[2].Value;
				Result loaded = comp.LoadByKey();
				if (!loaded.IsSuccess || loaded.IsNoDataFound)
					throw new ArgumentException("No " + word);
				return comp;
			}
			return word;
		}
	}
}
