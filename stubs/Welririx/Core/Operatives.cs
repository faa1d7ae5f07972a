// Stand-in for the Welririx data layer: where-clause operatives, evaluated against the
// property paths of business components instead of being turned into SQL.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Welririx.Core.Data
{
	public enum ComparisonOperator
	{
		None,
		Equal, Equals = Equal, EqualTo = Equal, EqualsTo = Equal,
		NotEqual,
		EqualOrIsNull,
		GreaterThan,
		GreaterThanEqual, GreaterThanOrEqualTo = GreaterThanEqual, MoreThanOrEqual = GreaterThanEqual,
		LessThan,
		LessThanEqual, LessThanOrEqual = LessThanEqual, LessThanOrEqualTo = LessThanEqual,
		Like,
		BeginsWithMC,
		IsNull,
		IsNotNull,
		InCollection,
		NotIn,
	}

	public enum Concatinator { None, And, Or }

	// An operative naming a table (of a column list); it narrows nothing.
	public class IDOperative
	{
		protected IDOperative()
		{
		}

		public IDOperative(string module, string table)
		{
			Concat = Concatinator.And;
		}

		// How this operative joins the ones before it.
		public Concatinator Concat { get; protected set; }

		public virtual object Value
		{
			get { return null; }
		}

		public virtual bool Matches(object row)
		{
			return true;
		}
	}

	public class IDOperativeByCommonID : IDOperative
	{
		public IDOperativeByCommonID(string module, string commonID)
			: this(module, commonID, ComparisonOperator.None, null)
		{
		}

		public IDOperativeByCommonID(string module, string commonID, ComparisonOperator op)
			: this(module, commonID, op, null)
		{
		}

		public IDOperativeByCommonID(string module, string commonID, ComparisonOperator op, object value)
		{
			CommonID = commonID;
			Operator = op;
			m_Value = value;
			Concat = Concatinator.And;
		}

		private readonly object m_Value;

		public string CommonID { get; private set; }
		public ComparisonOperator Operator { get; private set; }

		public override object Value
		{
			get { return m_Value; }
		}

		// The path the operative reads, as "Component.Property...".
		public string QualifiedCommonID
		{
			get { return CommonID; }
			set { CommonID = value; }
		}

		// The path without its leading component name: "Review.ReviewType.Code" -> "ReviewType.Code".
		public string PropertyPath
		{
			get
			{
				int dot = CommonID.IndexOf('.');
				return dot < 0 ? "" : CommonID.Substring(dot + 1);
			}
		}

		// A path through a collection matches when any of its items does, as a join would.
		public override bool Matches(object row)
		{
			return Operator == ComparisonOperator.None || PropertyPaths.EvalAll(row, PropertyPath).Any(v => Compare(v, Operator, Value));
		}

		public static bool Compare(object actual, ComparisonOperator op, object value)
		{
			actual = PropertyPaths.Plain(actual);
			value = PropertyPaths.Plain(value);
			bool isNull = IsBlank(actual);
			switch (op)
			{
				case ComparisonOperator.IsNull:
					return isNull;
				case ComparisonOperator.IsNotNull:
					return !isNull;
				case ComparisonOperator.EqualOrIsNull:
					return isNull || (!IsBlank(value) && CompareValues(actual, value) == 0);
				case ComparisonOperator.Equal:
					return IsBlank(value) ? isNull : !isNull && CompareValues(actual, value) == 0;
				case ComparisonOperator.NotEqual:
					return IsBlank(value) ? !isNull : isNull || CompareValues(actual, value) != 0;
				case ComparisonOperator.InCollection:
				case ComparisonOperator.NotIn:
					bool found = Items(value).Any(v => isNull ? IsBlank(v) : !IsBlank(v) && CompareValues(actual, PropertyPaths.Plain(v)) == 0);
					return op == ComparisonOperator.InCollection ? found : !found;
				case ComparisonOperator.Like:
					return !isNull && Regex.IsMatch(Convert.ToString(actual, CultureInfo.InvariantCulture), LikePattern(Convert.ToString(value)), RegexOptions.IgnoreCase);
				case ComparisonOperator.BeginsWithMC:
					// SQL's LIKE 'value%': wildcards in the value work as in Like.
					return !isNull && Regex.IsMatch(Convert.ToString(actual, CultureInfo.InvariantCulture), LikePattern(Convert.ToString(value) + "%"), RegexOptions.IgnoreCase);
			}
			if (isNull || IsBlank(value))
			{
				return false;
			}
			int c = CompareValues(actual, value);
			switch (op)
			{
				case ComparisonOperator.GreaterThan: return c > 0;
				case ComparisonOperator.GreaterThanEqual: return c >= 0;
				case ComparisonOperator.LessThan: return c < 0;
				case ComparisonOperator.LessThanEqual: return c <= 0;
			}
			return false;
		}

		// SQL LIKE: % any run, _ one character.
		private static string LikePattern(string like)
		{
			string pattern = Regex.Escape(like ?? "").Replace("%", ".*").Replace("_", ".");
			return "^" + pattern + "$";
		}

		private static IEnumerable<object> Items(object value)
		{
			if (value is string || !(value is IEnumerable))
			{
				return new[] { value };
			}
			return ((IEnumerable)value).Cast<object>();
		}

		private static bool IsBlank(object value)
		{
			return value == null || value is DBNull || (value is string && ((string)value).Trim().Length == 0)
				|| "null".Equals(value);
		}

		public static int CompareValues(object actual, object value)
		{
			if (actual is DateTime)
			{
				return ((DateTime)actual).CompareTo(Convert.ToDateTime(value, CultureInfo.InvariantCulture));
			}
			if (actual is int || actual is long || actual is decimal || actual is double || actual is short)
			{
				decimal d;
				if (decimal.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out d))
				{
					return Convert.ToDecimal(actual).CompareTo(d);
				}
			}
			if (actual is bool)
			{
				string s = Convert.ToString(value).Trim().ToUpperInvariant();
				bool b = s == "Y" || s == "TRUE" || s == "1";
				return ((bool)actual).CompareTo(b);
			}
			return string.Compare(Convert.ToString(actual, CultureInfo.InvariantCulture).Trim(),
				Convert.ToString(value, CultureInfo.InvariantCulture).Trim(), StringComparison.OrdinalIgnoreCase);
		}
	}

	// A nested group: joined to what comes before it by 'outer', its members joined by 'inner'.
	public class IDOpNestCollection : IDOperative
	{
		public IDOpNestCollection(DBOperativeCollection operatives, Concatinator outer, Concatinator inner)
		{
			Operatives = operatives;
			Concat = outer;
			Inner = inner;
		}

		public DBOperativeCollection Operatives { get; private set; }
		public Concatinator Inner { get; private set; }

		public override bool Matches(object row)
		{
			return Operatives.Matches(row, Inner);
		}
	}

	// A free SQL fragment "TABLE.COLUMN = 'value'": the stand-in reads the column as the property of
	// that name, else the one whose name ends with it (RESULT: ReviewResult).
	public class IDOpFreeForm : IDOperative
	{
		private static readonly Regex s_Clause = new Regex(@"^\s*\w+\.(\w+)\s*=\s*'(.*)'\s*$");

		public IDOpFreeForm(string clause)
		{
			Clause = clause;
			Concat = Concatinator.And;
		}

		public string Clause { get; private set; }

		public override bool Matches(object row)
		{
			Match m = s_Clause.Match(Clause);
			if (!m.Success)
			{
				throw new NotImplementedException("Free-form clause: " + Clause);
			}
			string column = m.Groups[1].Value;
			PropertyInfo prop = row.GetType().GetProperties().FirstOrDefault(p => p.Name.Equals(column, StringComparison.OrdinalIgnoreCase))
				?? row.GetType().GetProperties().FirstOrDefault(p => p.Name.EndsWith(column, StringComparison.OrdinalIgnoreCase));
			object actual = prop == null ? null : prop.GetValue(row, null);
			return IDOperativeByCommonID.Compare(actual, ComparisonOperator.Equal, m.Groups[2].Value.Replace("''", "'"));
		}
	}

	public class IDOpLambda<T> : IDOperative
	{
		private readonly Func<T, bool> m_Predicate;

		public IDOpLambda(Func<T, bool> predicate)
		{
			m_Predicate = predicate;
			Concat = Concatinator.And;
		}

		public override bool Matches(object row)
		{
			return row is T && m_Predicate((T)row);
		}
	}

	public class DBOperativeCollection : List<IDOperative>
	{
		public void Add<T>(Func<T, bool> predicate)
		{
			Add(new IDOpLambda<T>(predicate));
		}

		public bool Matches(object row)
		{
			return Matches(row, Concatinator.And);
		}

		// Left to right: each operative joins what came before by its own concatinator, or all by Or when 'inner' is Or.
		public bool Matches(object row, Concatinator inner)
		{
			bool? result = null;
			foreach (IDOperative op in this)
			{
				var ioc = op as IDOperativeByCommonID;
				if (ioc != null && ioc.Operator == ComparisonOperator.None)
				{
					continue;
				}
				bool m = op.Matches(row);
				Concatinator join = inner == Concatinator.Or || op.Concat == Concatinator.Or ? Concatinator.Or : Concatinator.And;
				result = result == null ? m : join == Concatinator.Or ? result.Value || m : result.Value && m;
			}
			return result ?? true;
		}
	}

	// Reads property paths ("ReviewType.Code") off objects by reflection.
	public static class PropertyPaths
	{
		public static object Eval(object target, string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return target;
			}
			foreach (string part in path.Split('.'))
			{
				if (target == null)
				{
					return null;
				}
				PropertyInfo prop = FindProperty(target.GetType(), part);
				if (prop == null)
				{
					throw new ArgumentException("No property " + part + " on " + target.GetType().Name + " (path " + path + ")");
				}
				target = prop.GetValue(target, null);
			}
			return target;
		}

		// Every value a path reaches, following each item of a collection on the way.
		public static IEnumerable<object> EvalAll(object target, string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return new[] { target };
			}
			int dot = path.IndexOf('.');
			string part = dot < 0 ? path : path.Substring(0, dot);
			string rest = dot < 0 ? "" : path.Substring(dot + 1);
			if (target == null)
			{
				return new object[] { null };
			}
			var items = target as IEnumerable;
			if (items != null && !(target is string))
			{
				return items.Cast<object>().SelectMany(item => EvalAll(item, path)).ToList();
			}
			return EvalAll(Eval(target, part), rest);
		}

		public static PropertyInfo FindProperty(Type type, string name)
		{
			PropertyInfo found = null;
			foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (p.Name == name && p.GetIndexParameters().Length == 0 && (found == null || p.DeclaringType.IsSubclassOf(found.DeclaringType)))
				{
					found = p;
				}
			}
			if (found == null)
			{
				foreach (Type i in type.GetInterfaces())
				{
					found = i.GetProperty(name);
					if (found != null)
					{
						break;
					}
				}
			}
			return found;
		}

		// A component compared with a plain value stands for its identity (its ToString).
		public static object Plain(object value)
		{
			if (value != null && value.GetType().GetInterface("Welririx.Core.Business.IComponent") != null)
			{
				return value.ToString();
			}
			if (value is Enum)
			{
				return value.ToString();
			}
			return value;
		}
	}
}
