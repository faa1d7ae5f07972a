// Stand-in for the Welririx CDR common module: product families, template setup, filter codes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Security;

namespace Welririx.CDR
{
	public enum CDRProductFamily
	{
		Project = 1,
		PROJECT = Project,
		Projects = Project,
	}

	public enum CDRFilterCodeGroupType
	{
		ReviewResult = 1,
		RVResult = ReviewResult,
		REVIEW_RESULT_TYPE = ReviewResult,
		RC = ReviewResult,
	}

	public interface ITemplateSetup : IComponent
	{
		CDRProductFamily CDRProductFamily { get; set; }
		new CDRProductFamily PrimaryKey { get; set; }
		bool ShowAsset { get; set; }
	}

	// One row a product family, keyed by the family's number.
	public class TemplateSetup : BusinessComponent, ITemplateSetup
	{
		public override string KeyName
		{
			get { return "CDRProductFamily"; }
		}

		public CDRProductFamily CDRProductFamily { get { return Get<CDRProductFamily>(); } set { Set((int)value); } }
		public bool ShowAsset { get { return Get<bool>(); } set { Set(value); } }

		public new CDRProductFamily PrimaryKey
		{
			get { return CDRProductFamily; }
			set { CDRProductFamily = value; }
		}
	}

	public static class CDRUtils
	{
		// A code passes when a filter group of that type linked to the review type holds it, when such
		// a group shows all codes, or when the review type has no such group. The groups are the data
		// file's FilterGroup rows, linked by FilterGroupReviewTypeLink rows; their codes are
		// ReviewResultGroupLink rows.
		public static bool ValidateFilterCode(CDRProductFamily family, CDRFilterCodeGroupType type, int reviewTypeKey, string code, User user)
		{
			string typeKey = reviewTypeKey.ToString(CultureInfo.InvariantCulture);
			List<Dictionary<string, object>> groups = Rows("FilterGroupReviewTypeLink")
				.Where(link => Text(link, "ReviewType") == typeKey)
				.Select(link => Database.Row("FilterGroup", Text(link, "FilterGroup")))
				.Where(group => group != null && (CDRFilterCodeGroupType)BusinessComponent.ConvertTo(Text(group, "GroupType"), typeof(CDRFilterCodeGroupType)) == type)
				.ToList();
			if (groups.Count == 0 || groups.Any(group => (bool)BusinessComponent.ConvertTo(Text(group, "ShowAllCode"), typeof(bool))))
			{
				return true;
			}
			var groupKeys = new HashSet<string>(groups.Select(group => Text(group, "FilterGroupKey")));
			return Rows("ReviewResultGroupLink").Any(link => groupKeys.Contains(Text(link, "FilterGroup"))
				&& string.Equals(Text(link, "ReviewResult").Trim(), (code ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
		}

		private static IEnumerable<Dictionary<string, object>> Rows(string table)
		{
			return Database.Keys(table).Select(key => Database.Row(table, key));
		}

		private static string Text(Dictionary<string, object> row, string name)
		{
			object value;
			return row.TryGetValue(name, out value) ? Convert.ToString(value, CultureInfo.InvariantCulture) : "";
		}
	}
}
