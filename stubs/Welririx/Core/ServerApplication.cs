// Stand-in for the Welririx server application: component creation by moniker or type,
// today's date, strings and the schema loader of the data layer.
using System;
using System.Collections;
using System.Linq;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Security;

namespace Welririx.Core
{
	public static class ServerApplication
	{
		private static DateTime? s_Today;

		// The date the server takes as today: the machine's, unless the tests fix it.
		public static DateTime? FixedToday
		{
			get { return s_Today; }
			set { s_Today = value; }
		}

		public static DateTime GetDateToday()
		{
			return (s_Today ?? DateTime.Now).Date;
		}

		public static DateTime GetDateNow()
		{
			return s_Today.HasValue ? s_Today.Value.Date + DateTime.Now.TimeOfDay : DateTime.Now;
		}

		public static LocalStrings Strings
		{
			get { return LocalStrings.Instance; }
		}

		// "Welririx.CDR.Project.Review" -> the type of that full name in the loaded assemblies.
		public static Type FindType(string moniker)
		{
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type = assembly.GetType(moniker, false);
				if (type != null)
				{
					return type;
				}
			}
			return null;
		}

		// An interface IReview is made by the class Review beside it.
		public static Type ImplementationOf(Type type)
		{
			if (!type.IsInterface && !type.IsAbstract)
			{
				return type;
			}
			string name = type.Name.StartsWith("I") ? type.Name.Substring(1) : type.Name;
			Type impl = FindType(type.Namespace + "." + name);
			if (impl == null || !type.IsAssignableFrom(impl))
			{
				impl = AppDomain.CurrentDomain.GetAssemblies().SelectMany(SafeTypes)
					.FirstOrDefault(t => !t.IsAbstract && !t.IsInterface && type.IsAssignableFrom(t) && t.Name == name);
			}
			if (impl == null)
			{
				throw new TypeLoadException("No component implements " + type.FullName);
			}
			return impl;
		}

		private static Type[] SafeTypes(System.Reflection.Assembly assembly)
		{
			try { return assembly.GetTypes(); }
			catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
		}

		public static object NewComponent(string moniker, object parent, User user)
		{
			Type type = FindType(moniker);
			return type == null ? null : NewComponent(type, user);
		}

		public static object NewComponent(Type type, User user)
		{
			object comp = Activator.CreateInstance(ImplementationOf(type));
			var ic = comp as IComponent;
			if (ic != null)
			{
				ic.CurrentUser = user;
			}
			return comp;
		}

		public static T NewComponent<T>(User user)
		{
			return (T)NewComponent(typeof(T), user);
		}

		public static Result GetPageExtensionCollection(System.Collections.ArrayList classNames, out Welririx.UI.Web.AgencyPageExtensionColl extensions)
		{
			extensions = new Welririx.UI.Web.AgencyPageExtensionColl();
			var root = Database.Document == null ? null : Database.Document.Element("PageExtensions");
			if (root != null)
			{
				foreach (var extension in root.Elements("PageExtension"))
				{
					if (classNames.Contains((string)extension.Attribute("Class")))
					{
						extensions.Add((string)extension.Attribute("View"));
					}
				}
			}
			return extensions.Count > 0 ? Result.Success : Result.NoDataFound;
		}

		public static SchemaLoader GetSchemaLoader(Provider provider)
		{
			return new SchemaLoader();
		}
	}
}
