// Stand-in for the Welririx data layer's schema loader, SQL builder and data source: they
// return tables of the selected property paths, read from the business components.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core.Business;
using Welririx.Core.Data.Paging;
using Welririx.Core.Security;

namespace Welririx.Core.Data
{
	public static class Sql
	{
		// Joins the parts of a column's name in a result table: "ReviewDetailType.ReviewDetailTypeKey".
		public const string KeySep = ".";
	}

	public class CDBSchema
	{
		public CDBSchema(string module, string commonID)
		{
			Module = module;
			Component = commonID.Split('.')[0];
		}

		public string Module { get; private set; }
		public string Component { get; private set; }
	}

	public class SchemaLoader
	{
		public Result GenerateSchemaByCommonID(string module, string commonID, ref CDBSchema schema)
		{
			schema = new CDBSchema(module, commonID);
			return Result.Success;
		}

		// The stand-in reads every path of the component, so a joined table needs no schema of its own.
		public Result AddToSchemaByCommonID(string module, string commonID, ref CDBSchema schema)
		{
			return schema == null ? GenerateSchemaByCommonID(module, commonID, ref schema) : Result.Success;
		}
	}

	public class DataSource
	{
		private CDBSchema m_Schema;

		public Result Init(CDBSchema schema, Provider provider)
		{
			m_Schema = schema;
			return Result.Success;
		}

		public Result Select_AsSingleTable(DBOperativeCollection columns, DBOperativeCollection wheres, DBOperativeCollection sorts, ref DataSetPager result)
		{
			List<string> paths = columns.OfType<IDOperativeByCommonID>().Select(c => c.CommonID).ToList();
			result = new DataSetPager();
			result.Tables.Add(Query(m_Schema.Module, m_Schema.Component, paths, wheres, sorts));
			return Result.Success;
		}

		// The rows of a component ("Review" of module "CDR.Project") that match the wheres,
		// one column a selected path (named by the path, "Review.ReviewType.Code").
		public static DataTablePager Query(string module, string component, IList<string> paths, DBOperativeCollection wheres, DBOperativeCollection sorts)
		{
			Type type = ServerApplication.FindType("Welririx." + module + "." + component);
			if (type == null)
			{
				throw new ArgumentException("No component " + component + " in " + module);
			}
			var table = new DataTablePager();
			foreach (string path in paths.Distinct())
			{
				table.Columns.Add(path, typeof(object));
			}
			var rows = Database.Keys(component).Select(key =>
			{
				var comp = (BusinessComponent)ServerApplication.NewComponent(type, null);
				comp.Key = key;
				comp.LoadByKey();
				return comp;
			}).Where(comp => wheres == null || wheres.Matches(comp));
			if (sorts != null)
			{
				foreach (IDOperativeByCommonID sort in sorts.OfType<IDOperativeByCommonID>().Reverse())
				{
					rows = rows.OrderBy(r => PropertyPaths.Plain(PropertyPaths.Eval(r, sort.PropertyPath)), SortOrder.Instance);
				}
			}
			foreach (BusinessComponent comp in rows)
			{
				DataRow row = table.NewRow();
				foreach (string path in paths.Distinct())
				{
					int dot = path.IndexOf('.');
					object value = PropertyPaths.Plain(PropertyPaths.Eval(comp, dot < 0 ? "" : path.Substring(dot + 1)));
					row[path] = value ?? DBNull.Value;
				}
				table.Rows.Add(row);
			}
			return table;
		}
	}

	public class SqlBuilder
	{
		private readonly List<string> m_Columns = new List<string>();
		private readonly DBOperativeCollection m_Sorts = new DBOperativeCollection();
		private DBOperativeCollection m_Wheres;
		private string m_Module;

		public SqlBuilder(Provider provider)
		{
		}

		public Result InitializeQuery()
		{
			m_Columns.Clear();
			m_Sorts.Clear();
			m_Wheres = null;
			return Result.Success;
		}

		public Result AddTableToQuery(string module, string commonID)
		{
			m_Module = module;
			return Result.Success;
		}

		public Result AddSelectColumn(string module, string commonID)
		{
			m_Module = module;
			m_Columns.Add(commonID);
			return Result.Success;
		}

		public Result AddOrderBy(string module, string commonID)
		{
			m_Sorts.Add(new IDOperativeByCommonID(module, commonID));
			return Result.Success;
		}

		public Result SetAllWhereOperatives(DBOperativeCollection wheres)
		{
			m_Wheres = wheres;
			return Result.Success;
		}

		public Result ExecuteSql(out DataSetPager result)
		{
			result = new DataSetPager();
			result.Tables.Add(DataSource.Query(m_Module, m_Columns[0].Split('.')[0], m_Columns, m_Wheres, m_Sorts));
			return Result.Success;
		}
	}
}

namespace Welririx.Core.Data.Paging
{
	public class DataTablePager : DataTable
	{
	}

	public class DataSetPager
	{
		public DataSetPager()
		{
			Tables = new DataTablePagerCollection();
		}

		public DataTablePagerCollection Tables { get; private set; }
	}

	public class DataTablePagerCollection : List<DataTablePager>
	{
	}
}
