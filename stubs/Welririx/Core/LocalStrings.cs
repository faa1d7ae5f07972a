// Stand-in for the Welririx string service: reads the "*.Strings" resource of the caller's assembly.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace Welririx.Core
{
	public class LocalStrings
	{
		public static readonly LocalStrings Instance = new LocalStrings();

		public static string Find(Assembly assembly, string key)
		{
			string resource = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(".Strings.resources"));
			if (resource == null || key == null)
			{
				return null;
			}
			var manager = new ResourceManager(resource.Substring(0, resource.Length - ".resources".Length), assembly);
			return manager.GetString(key, CultureInfo.InvariantCulture);
		}

		public Result LoadLocalString(ref string text, object sender, string key, params string[] args)
		{
			string found = Find(sender.GetType().Assembly, key);
			if (found == null)
			{
				return Result.NoDataFound;
			}
			text = args != null && args.Length > 0 ? string.Format(found, args) : found;
			return Result.Success;
		}
	}
}
