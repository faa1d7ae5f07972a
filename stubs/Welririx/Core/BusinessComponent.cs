// Stand-in for the Welririx business-component framework: components keep their values in a
// row of the in-memory Database; component-typed properties hold the key of the other row.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Welririx.Core.Data;
using Welririx.Core.Security;

namespace Welririx.Core.Business
{
	public interface IComponent
	{
		User CurrentUser { get; set; }
		string ComponentName { get; }
		object Key { get; set; }
		object PrimaryKey { get; set; }
		Result Clear();
		Result LoadByKey();
		Result Add();
		Result Update();
		Result Delete();
	}

	public abstract class BusinessComponent : IComponent
	{
		private Dictionary<string, object> m_Values = new Dictionary<string, object>();
		private readonly Dictionary<string, object> m_Loaded = new Dictionary<string, object>();

		public User CurrentUser { get; set; }

		// The table: the class name ("Review").
		public virtual string ComponentName
		{
			get { return GetType().Name; }
		}

		// The key column: "<ComponentName>Key" ("ReviewKey"), or "Code" for code tables.
		public virtual string KeyName
		{
			get { return ComponentName + "Key"; }
		}

		public object Key
		{
			get { return Raw(KeyName); }
			set { m_Values[KeyName] = value; }
		}

		public object PrimaryKey
		{
			get { return Key; }
			set { Key = value; }
		}

		// Empties every value: the component stands for no row until it is given a key again.
		public virtual Result Clear()
		{
			m_Values = new Dictionary<string, object>();
			m_Loaded.Clear();
			return Result.Success;
		}

		protected string KeyText
		{
			get { return Convert.ToString(Key, CultureInfo.InvariantCulture); }
		}

		public bool IsNew
		{
			get { return Database.Row(ComponentName, KeyText) == null; }
		}

		protected object Raw(string name)
		{
			object value;
			return m_Values.TryGetValue(name, out value) ? value : null;
		}

		// A property's value, converted to its type (a missing text is ""); a component-typed value
		// is the component loaded by its key, or an empty one with a blank key where none is set.
		protected T Get<T>([CallerMemberName] string name = null)
		{
			object value = Raw(name);
			// A component given no more than its key reads its row when another value is first read.
			if (value == null && name != KeyName && m_Values.Count == 1 && HasKey(Key) && !IsNew)
			{
				LoadByKey();
				value = Raw(name);
			}
			if (typeof(IComponent).IsAssignableFrom(typeof(T)))
			{
				object loaded;
				if (m_Loaded.TryGetValue(name, out loaded))
				{
					return (T)loaded;
				}
				var comp = (IComponent)ServerApplication.NewComponent(typeof(T), CurrentUser);
				if (HasKey(value))
				{
					comp.Key = value;
					Result result = comp.LoadByKey();
					if (!result.IsSuccess || result.IsNoDataFound)
					{
						comp.Key = null;
					}
				}
				m_Loaded[name] = comp;
				return (T)comp;
			}
			if (typeof(T) == typeof(string) && value == null)
			{
				return (T)(object)"";
			}
			return (T)ConvertTo(value, typeof(T));
		}

		// A referenced component may have been given another key since it was read.
		private void StoreReferences()
		{
			foreach (var loaded in m_Loaded)
			{
				var comp = loaded.Value as IComponent;
				if (comp != null && !(comp is IComponentCollection))
				{
					m_Values[loaded.Key] = comp.Key;
				}
			}
		}

		protected void Set(object value, [CallerMemberName] string name = null)
		{
			m_Loaded.Remove(name);
			var comp = value as IComponent;
			if (comp != null)
			{
				m_Values[name] = comp.Key;
				m_Loaded[name] = comp;
			}
			else
			{
				m_Values[name] = value;
			}
		}

		// Keys <= 1 (or blank) mean "none".
		public static bool HasKey(object key)
		{
			if (key == null || key is DBNull)
			{
				return false;
			}
			string s = Convert.ToString(key, CultureInfo.InvariantCulture).Trim();
			int n;
			return s.Length > 0 && (!int.TryParse(s, out n) || n > 1);
		}

		public static object ConvertTo(object value, Type type)
		{
			Type plain = Nullable.GetUnderlyingType(type) ?? type;
			if (value == null || value is DBNull || (value is string && ((string)value).Length == 0 && plain != typeof(string)))
			{
				return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
			}
			if (plain.IsInstanceOfType(value))
			{
				return value;
			}
			if (plain == typeof(bool))
			{
				string s = Convert.ToString(value).Trim().ToUpperInvariant();
				return s == "Y" || s == "TRUE" || s == "1";
			}
			if (plain.IsEnum)
			{
				return Enum.Parse(plain, Convert.ToString(value), true);
			}
			if (plain == typeof(DateTime))
			{
				return DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
			}
			return Convert.ChangeType(value, plain, CultureInfo.InvariantCulture);
		}

		// The rows of another table whose 'parentProperty' holds this component's key.
		protected TColl Children<TColl>(string parentProperty) where TColl : class
		{
			object cached;
			string cacheName = "children:" + typeof(TColl).Name;
			if (m_Loaded.TryGetValue(cacheName, out cached))
			{
				return (TColl)cached;
			}
			var coll = (IComponentCollection)ServerApplication.NewComponent(typeof(TColl), CurrentUser);
			string key = KeyText;
			coll.ScopeTo(row => HasKey(key) && key == Convert.ToString(row.Raw(parentProperty), CultureInfo.InvariantCulture));
			m_Loaded[cacheName] = coll;
			return (TColl)coll;
		}

		protected void ForgetChildren()
		{
			foreach (string name in m_Loaded.Keys.Where(k => k.StartsWith("children:")).ToList())
			{
				m_Loaded.Remove(name);
			}
		}

		// Child collections are read again from the database when next used, here and in the
		// components this one has read.
		public void ForgetLoadedChildren()
		{
			ForgetLoadedChildren(new HashSet<BusinessComponent>());
		}

		private void ForgetLoadedChildren(HashSet<BusinessComponent> seen)
		{
			if (!seen.Add(this))
			{
				return;
			}
			// A component with no row yet keeps what was added to its collections in memory.
			if (HasKey(Key))
			{
				ForgetChildren();
			}
			foreach (BusinessComponent loaded in m_Loaded.Values.OfType<BusinessComponent>().ToList())
			{
				loaded.ForgetLoadedChildren(seen);
			}
		}

		public virtual Result LoadByKey()
		{
			Dictionary<string, object> row = HasKey(Key) ? Database.Row(ComponentName, KeyText) : null;
			if (row == null)
			{
				return Result.NoDataFound;
			}
			m_Values = row;
			m_Loaded.Clear();
			return Result.Success;
		}

		internal void LoadRow(Dictionary<string, object> row)
		{
			m_Values = row;
			m_Loaded.Clear();
		}

		public virtual Result Add()
		{
			if (!HasKey(Key))
			{
				Key = Database.NextKey(ComponentName);
			}
			else if (!IsNew)
			{
				return new Result(2001, ResultSeverity.Error, ComponentName + " " + KeyText + " already exists.");
			}
			StoreReferences();
			Database.Save(ComponentName, KeyText, m_Values);
			return Result.Success;
		}

		public virtual Result Update()
		{
			if (!HasKey(Key) || IsNew)
			{
				return Result.NoDataFound;
			}
			StoreReferences();
			Database.Save(ComponentName, KeyText, m_Values);
			return Result.Success;
		}

		public virtual Result Delete()
		{
			return Database.Delete(ComponentName, KeyText) ? Result.Success : Result.NoDataFound;
		}

		// A component stands for its key where a plain value is compared with it.
		public override string ToString()
		{
			return KeyText;
		}
	}

	// The framework's empty values.
	public static class NullDefault
	{
		public const string StringDefault = "";
		public static readonly DateTime DateTimeDefault = DateTime.MinValue;
	}

	public interface IReadOnlyComponent
	{
		Welririx.Core.Security.Provider GetProvider();
	}

	// The framework's business strings (action names and the like), from the data file's
	// <BusinessResources><Resource Key=".." Value=".." /></BusinessResources>; the default where none is set.
	public static class BusinessResource
	{
		public static string Get(string key, User user, string defaultValue)
		{
			System.Xml.Linq.XElement resources = Database.Document == null ? null : Database.Document.Element("BusinessResources");
			System.Xml.Linq.XElement found = resources == null ? null
				: resources.Elements("Resource").FirstOrDefault(r => (string)r.Attribute("Key") == key);
			return found == null ? defaultValue : (string)found.Attribute("Value");
		}
	}

	public interface IComponentCollection : IComponent, IEnumerable
	{
		int Count { get; }
		// Loads the rows the scope admits; every later Load stays within it (a parent's child rows).
		void ScopeTo(Func<BusinessComponent, bool> scope);
	}

	public interface IComponentCollection<T> : IComponentCollection, IEnumerable<T>
	{
		T this[int index] { get; }
		Result Add(T item);
		Result Load();
		Result Load(DBOperativeCollection wheres);
		Result Load(DBOperativeCollection columns, DBOperativeCollection wheres);
		Result Load(DBOperativeCollection columns, DBOperativeCollection wheres, DBOperativeCollection sorts);
	}

	// A list of components of one table, loaded by operatives evaluated against each row.
	public abstract class ComponentCollection<T> : IComponentCollection<T> where T : class
	{
		protected List<T> m_Items = new List<T>();

		public User CurrentUser { get; set; }

		public string ComponentName
		{
			get { return GetType().Name; }
		}

		public object Key { get; set; }

		public object PrimaryKey
		{
			get { return Key; }
			set { Key = value; }
		}

		public int Count
		{
			get { return m_Items.Count; }
		}

		public T this[int index]
		{
			get { return m_Items[index]; }
		}

		public virtual Result Add(T item)
		{
			m_Items.Add(item);
			return Result.Success;
		}

		public virtual bool Remove(T item)
		{
			return m_Items.Remove(item);
		}

		public virtual Result Clear()
		{
			m_Items.Clear();
			return Result.Success;
		}

		public IEnumerator<T> GetEnumerator()
		{
			return m_Items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_Items.GetEnumerator();
		}

		private IEnumerable<BusinessComponent> AllRows()
		{
			var proto = (BusinessComponent)ServerApplication.NewComponent(typeof(T), CurrentUser);
			foreach (string key in Database.Keys(proto.ComponentName))
			{
				var comp = (BusinessComponent)ServerApplication.NewComponent(typeof(T), CurrentUser);
				comp.LoadRow(Database.Row(proto.ComponentName, key));
				yield return comp;
			}
		}

		private Func<BusinessComponent, bool> m_Scope = row => true;

		public void ScopeTo(Func<BusinessComponent, bool> scope)
		{
			m_Scope = scope;
			m_Items = AllRows().Where(scope).Cast<T>().ToList();
		}

		public virtual Result Load()
		{
			return Load(null);
		}

		public virtual Result Load(DBOperativeCollection wheres)
		{
			return Load(null, wheres, null);
		}

		// The columns (tables) to read, then the wheres.
		public virtual Result Load(DBOperativeCollection columns, DBOperativeCollection wheres)
		{
			return Load(columns, wheres, null);
		}

		// The first collection (the columns to read) does not narrow what a component holds.
		public virtual Result Load(DBOperativeCollection columns, DBOperativeCollection wheres, DBOperativeCollection sorts)
		{
			IEnumerable<BusinessComponent> rows = AllRows().Where(r => m_Scope(r) && (wheres == null || wheres.Matches(r)));
			if (sorts != null)
			{
				foreach (IDOperativeByCommonID sort in sorts.OfType<IDOperativeByCommonID>().Reverse())
				{
					rows = rows.OrderBy(r => PropertyPaths.Plain(PropertyPaths.Eval(r, sort.PropertyPath)), SortOrder.Instance);
				}
			}
			m_Items = rows.Cast<T>().ToList();
			return m_Items.Count > 0 ? Result.Success : Result.NoDataFound;
		}

		public Result LoadByKey()
		{
			return Load();
		}

		public Result Add()
		{
			Result result = Result.Success;
			foreach (IComponent item in m_Items)
			{
				result += item.Add();
			}
			return result;
		}

		public Result Update()
		{
			Result result = Result.Success;
			foreach (IComponent item in m_Items)
			{
				result += item.Update();
			}
			return result;
		}

		public Result Delete()
		{
			Result result = Result.Success;
			foreach (IComponent item in m_Items)
			{
				result += item.Delete();
			}
			return result;
		}
	}

	internal class SortOrder : IComparer<object>
	{
		public static readonly SortOrder Instance = new SortOrder();

		public int Compare(object a, object b)
		{
			if (a == null || b == null)
			{
				return a == null ? (b == null ? 0 : -1) : 1;
			}
			return IDOperativeByCommonID.CompareValues(a, b);
		}
	}

	public class ComponentList : List<IComponent>
	{
		private readonly Dictionary<string, IComponent> m_ById = new Dictionary<string, IComponent>();

		public User CurrentUser { get; set; }

		public IComponent GetByID(string id)
		{
			IComponent comp;
			return id != null && m_ById.TryGetValue(id, out comp) ? comp : null;
		}

		public T GetById<T>(string id) where T : class
		{
			return GetByID(id) as T;
		}

		public void Add(IComponent component, string id)
		{
			Remove(id);
			m_ById[id] = component;
			Add(component);
		}

		public IComponent Add(string moniker, string id)
		{
			var comp = (IComponent)ServerApplication.NewComponent(moniker, null, CurrentUser);
			Add(comp, id);
			return comp;
		}

		public void Remove(string id)
		{
			IComponent old;
			if (m_ById.TryGetValue(id, out old))
			{
				m_ById.Remove(id);
				Remove(old);
			}
		}

		public new Result Clear()
		{
			m_ById.Clear();
			base.Clear();
			return Result.Success;
		}
	}

}
