// Stand-in for the Welririx data layer's schema loader, SQL builder and data source: they return
// tables of the selected property paths, read from the business components.
using System;
namespace Welririx.Core.Data
{
	public class SchemaLoader
	{
	}
}
