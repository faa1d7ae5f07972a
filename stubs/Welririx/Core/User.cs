// Stand-in for the Welririx user and access-control service: users, their employees and their
// rights come from the data file. A right is an access path; '*' matches one segment, and a
// granted path grants everything below it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Resources;

namespace Welririx.Core.Security
{
	public class User : IReadOnlyComponent, Welririx.Core.AccessControl.IAccessUser
	{
		private readonly List<string[]> m_Rights;

		public User(string name, string employeeKey, IEnumerable<string> rights)
		{
			Name = name;
			EmployeeKey = employeeKey;
			m_Rights = rights.Select(r => r.Split('/')).ToList();
		}

		public string Name { get; private set; }
		public string EmployeeKey { get; private set; }

		public User UserInfo
		{
			get { return this; }
		}

		public Provider UsersDefaultProvider
		{
			get { return Provider.Default; }
		}

		public IEmployee Employee
		{
			get
			{
				var employee = (IEmployee)ServerApplication.NewComponent(typeof(IEmployee), this);
				employee.Key = EmployeeKey;
				Result result = employee.LoadByKey();
				return result.IsSuccess && !result.IsNoDataFound ? employee : null;
			}
		}

		public Provider GetProvider()
		{
			return Provider.Default;
		}

		// Users and rights: <Users><User Name=".." Employee="KEY"><Right Path="CDR/Project/*" /></User></Users>
		public static IList<User> LoadUsers()
		{
			XElement users = Database.Document == null ? null : Database.Document.Element("Users");
			if (users == null)
			{
				return new List<User>();
			}
			return users.Elements("User").Select(u => new User(
				(string)u.Attribute("Name"), (string)u.Attribute("Employee"),
				u.Elements("Right").Select(r => (string)r.Attribute("Path")))).ToList();
		}

		public bool HasAccess(IList<string> path)
		{
			return HasAccess(path.ToArray());
		}

		public bool HasAccess(params string[] path)
		{
			if (path == null || path.Length == 0)
			{
				return false;
			}
			if (path.Length == 1 && path[0] != null && path[0].Contains("/"))
			{
				path = path[0].Split('/');
			}
			return m_Rights.Any(right => Grants(right, path));
		}

		private static bool Grants(string[] right, string[] path)
		{
			if (right.Length > path.Length)
			{
				return false;
			}
			for (int i = 0; i < right.Length; i++)
			{
				if (right[i] != "*" && !string.Equals(right[i], (path[i] ?? "").Trim(), StringComparison.OrdinalIgnoreCase))
				{
					return false;
				}
			}
			return true;
		}

		// The first path is the right itself; the second, where given, must be granted too (the status path).
		public bool HaveAccRight(string accessPath)
		{
			return HasAccess(accessPath.TrimEnd('/').Split('/'));
		}

		public bool HaveAccRight(string accessPath, string statusPath)
		{
			return HaveAccRight(accessPath) && HaveAccRight(statusPath);
		}

		// Access items: <AccessItems><AccessItem Id="5" Path="CDR/Project/..." /></AccessItems>
		private static IEnumerable<XElement> AccessItems()
		{
			XElement items = Database.Document == null ? null : Database.Document.Element("AccessItems");
			return items == null ? Enumerable.Empty<XElement>() : items.Elements("AccessItem");
		}

		public Result GetAccPath(int accessId, ref string path)
		{
			XElement item = AccessItems().FirstOrDefault(i => (int)i.Attribute("Id") == accessId);
			if (item == null)
			{
				return new Result(1, ResultSeverity.Error, "No access item " + accessId + ".");
			}
			path = (string)item.Attribute("Path");
			return Result.Success;
		}

		public Result GetAccessPath(int accessId, out IList<string> path)
		{
			string text = null;
			Result result = GetAccPath(accessId, ref text);
			path = text == null ? null : text.Split('/').ToList();
			return result;
		}

		// An access item's '*' segment stands for any one segment (an item set up for every type).
		public Result GetAccessId(string[] path, out Result result)
		{
			XElement item = AccessItems().FirstOrDefault(i => ((string)i.Attribute("Path")).Split('/').Length == path.Length
				&& Grants(((string)i.Attribute("Path")).Split('/'), path));
			result = item == null ? new Result(1, ResultSeverity.Error, "No access item for " + string.Join("/", path) + ".") : Result.Success;
			return result;
		}

		// The licence check stays in force: no server licence is sold with the stand-in.
		public bool HasPurchasedServerLicense(string product)
		{
			return false;
		}
	}

	public class Provider
	{
		public static readonly Provider Default = new Provider();

		public int GetInt(object value)
		{
			return value == null || value is DBNull || Convert.ToString(value).Trim().Length == 0 ? 0 : Convert.ToInt32(Convert.ToString(value).Trim());
		}
	}
}
