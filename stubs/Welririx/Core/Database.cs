// Stand-in for the Welririx data layer: one in-memory database, filled from the data file,
// holding rows by component type and key. Values read from the file are strings; the
// business components convert them to their property types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Welririx.Core.Data
{
	public static class Database
	{
		private static Dictionary<string, SortedDictionary<string, Dictionary<string, object>>> s_Tables =
			new Dictionary<string, SortedDictionary<string, Dictionary<string, object>>>();
		private static Stack<Dictionary<string, SortedDictionary<string, Dictionary<string, object>>>> s_Snapshots =
			new Stack<Dictionary<string, SortedDictionary<string, Dictionary<string, object>>>>();

		public static XElement Document { get; private set; }

		public static string DefaultDataFile
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Welririx.data.xml"); }
		}

		// Every child of <Tables> is a row: the element name is the component type, the attributes its values.
		public static void Load(string path)
		{
			Document = XElement.Load(path ?? DefaultDataFile);
			s_Tables.Clear();
			s_Snapshots.Clear();
			XElement tables = Document.Element("Tables");
			if (tables == null)
			{
				return;
			}
			foreach (XElement row in tables.Elements())
			{
				string table = row.Name.LocalName;
				var values = row.Attributes().ToDictionary(a => a.Name.LocalName, a => (object)a.Value);
				object key;
				values.TryGetValue(KeyName(table), out key);
				Table(table)[Convert.ToString(key)] = values;
			}
		}

		// The key column of a table: the KeyName of the component class of that name, else "<Table>Key".
		private static readonly Dictionary<string, string> s_KeyNames = new Dictionary<string, string>();

		private static string KeyName(string table)
		{
			string known;
			if (s_KeyNames.TryGetValue(table, out known))
			{
				return known;
			}
			return s_KeyNames[table] = FindKeyName(table);
		}

		private static string FindKeyName(string table)
		{
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type;
				try
				{
					type = assembly.GetTypes().FirstOrDefault(t => t.Name == table && typeof(Welririx.Core.Business.BusinessComponent).IsAssignableFrom(t) && !t.IsAbstract);
				}
				catch (System.Reflection.ReflectionTypeLoadException)
				{
					continue;
				}
				if (type != null)
				{
					return ((Welririx.Core.Business.BusinessComponent)Activator.CreateInstance(type)).KeyName;
				}
			}
			return table + "Key";
		}

		private static SortedDictionary<string, Dictionary<string, object>> Table(string table)
		{
			SortedDictionary<string, Dictionary<string, object>> rows;
			if (!s_Tables.TryGetValue(table, out rows))
			{
				rows = new SortedDictionary<string, Dictionary<string, object>>(KeyOrder.Instance);
				s_Tables[table] = rows;
			}
			return rows;
		}

		public static IEnumerable<string> Keys(string table)
		{
			return Table(table).Keys.ToList();
		}

		public static Dictionary<string, object> Row(string table, string key)
		{
			Dictionary<string, object> row;
			return Table(table).TryGetValue(key, out row) ? new Dictionary<string, object>(row) : null;
		}

		// Keys <= 1 mean "none", so the first real key is 2.
		public static int NextKey(string table)
		{
			var rows = Table(table);
			int max = 1, n;
			foreach (string key in rows.Keys)
			{
				if (int.TryParse(key, out n) && n > max)
				{
					max = n;
				}
			}
			return max + 1;
		}

		public static void Save(string table, string key, Dictionary<string, object> values)
		{
			Table(table)[key] = new Dictionary<string, object>(values);
		}

		public static bool Delete(string table, string key)
		{
			return Table(table).Remove(key);
		}

		public static void BeginTransaction()
		{
			s_Snapshots.Push(Copy(s_Tables));
		}

		public static void CommitTransaction()
		{
			if (s_Snapshots.Count > 0)
			{
				s_Snapshots.Pop();
			}
		}

		public static void RollBackTransaction()
		{
			if (s_Snapshots.Count > 0)
			{
				s_Tables = s_Snapshots.Pop();
			}
		}

		private static Dictionary<string, SortedDictionary<string, Dictionary<string, object>>> Copy(
			Dictionary<string, SortedDictionary<string, Dictionary<string, object>>> tables)
		{
			var copy = new Dictionary<string, SortedDictionary<string, Dictionary<string, object>>>();
			foreach (var table in tables)
			{
				var rows = new SortedDictionary<string, Dictionary<string, object>>(KeyOrder.Instance);
				foreach (var row in table.Value)
				{
					rows[row.Key] = new Dictionary<string, object>(row.Value);
				}
				copy[table.Key] = rows;
			}
			return copy;
		}
	}

	// Numeric keys in number order, codes after them in text order.
	internal class KeyOrder : IComparer<string>
	{
		public static readonly KeyOrder Instance = new KeyOrder();

		public int Compare(string a, string b)
		{
			int x, y;
			bool nx = int.TryParse(a, out x), ny = int.TryParse(b, out y);
			if (nx && ny)
			{
				return x.CompareTo(y);
			}
			if (nx != ny)
			{
				return nx ? -1 : 1;
			}
			return string.CompareOrdinal(a, b);
		}
	}
}
