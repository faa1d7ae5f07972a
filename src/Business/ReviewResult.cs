/*
 * Defines a review result: a code-keyed entry with a description, the action it triggers, a
 * problem resolution to apply automatically, and an optional effective and expiry date. Its
 * collection finds one of its members by key without going back to the data layer.
 */
using System;
using System.Globalization;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Project
{
	#region IReviewResult

	public interface IReviewResult : IComponent
	{
		string Code { get; set; }
		string Description { get; set; }
		ProjectReviewResultAction ResultAction { get; set; }
		IProblemResolution AutoResolveProblem { get; set; }
		DateTime? EffectiveDate { get; set; }
		DateTime? ExpireDate { get; set; }

		/// <summary>
		/// ReviewResult declares no Clear of its own, so this member is met by the one
		/// BusinessComponent provides.
		/// </summary>
		Result Clear();
	}

	#endregion

	#region ReviewResult

	public class ReviewResult : BusinessComponent, IReviewResult
	{
		public override string KeyName
		{
			get { return "Code"; }
		}

		public string Code { get { return Get<string>(); } set { Set(value); } }
		public string Description { get { return Get<string>(); } set { Set(value); } }
		public ProjectReviewResultAction ResultAction { get { return Get<ProjectReviewResultAction>(); } set { Set(value); } }
		public IProblemResolution AutoResolveProblem { get { return Get<IProblemResolution>(); } set { Set(value); } }
		/// <summary>
		/// Both dates are nullable, so an unset date reads as null, unlike the plain DateTime dates
		/// of a review problem.
		/// </summary>
		public DateTime? EffectiveDate { get { return Get<DateTime?>(); } set { Set(value); } }
		public DateTime? ExpireDate { get { return Get<DateTime?>(); } set { Set(value); } }

	}

	#endregion

	#region IReviewResultCollection

	public interface IReviewResultCollection : IComponentCollection<IReviewResult>
	{
		Result FindByKey(object key, ref IReviewResult existing);
	}

	#endregion

	#region ReviewResultCollection

	public class ReviewResultCollection : ComponentCollection<IReviewResult>, IReviewResultCollection
	{

		// The member of this collection with that key, or null.
		public Result FindByKey(object key, ref IReviewResult existing)
		{
			// Both sides are compared as invariant-culture text, so an int key 7 finds a member
			// whose key is the string "7". A null key becomes "" and matches a member whose key is
			// null or empty.
			string text = Convert.ToString(key, CultureInfo.InvariantCulture);
			// The comparison is ordinal and case-sensitive, so "abc" does not find "ABC". With
			// duplicate keys the first member in collection order wins.
			existing = this.FirstOrDefault(item => Convert.ToString(item.Key, CultureInfo.InvariantCulture) == text);
			return existing == null ? Result.NoDataFound : Result.Success;
		}
	}

	#endregion
}
