using System;
using System.Reflection;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Project
{
	// Clear(): every settable property back to empty. (BusinessComponent has no Clear of its own.)
	internal static class ComponentReset
	{
		public static Result Clear(BusinessComponent component)
		{
			foreach (PropertyInfo prop in component.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (prop.CanWrite && prop.GetIndexParameters().Length == 0 && prop.DeclaringType != typeof(BusinessComponent)
					&& !typeof(IComponentCollection).IsAssignableFrom(prop.PropertyType))
					prop.SetValue(component, null, null);
			}
			component.Key = null;
			return Result.Success;
		}
	}
}
