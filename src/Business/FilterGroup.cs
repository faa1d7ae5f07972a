/*
 * Declares filter groups and the link components around them. A filter group has a name, a
 * show-all flag and a group type, and its review-type links are its child collection.
 * FilterGroupReviewTypeLink joins a group to a review type, and ReviewResultGroupLink joins a
 * review result to a group. FilterGroupCollection can find a member by key among the members it
 * already holds; it does not query again.
 */
using System;
using System.Globalization;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Project
{
	#region IFilterGroup

	public interface IFilterGroup : IComponent
	{
		int FilterGroupKey { get; set; }
		string Name { get; set; }
		bool ShowAllCode { get; set; }
		CDRFilterCodeGroupType GroupType { get; set; }
		IFilterGroupReviewTypeLinkCollection ReviewTypeLinks { get; }
	}

	#endregion

	#region FilterGroup

	public class FilterGroup : BusinessComponent, IFilterGroup
	{
		public int FilterGroupKey { get { return Get<int>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public bool ShowAllCode { get { return Get<bool>(); } set { Set(value); } }
		public CDRFilterCodeGroupType GroupType { get { return Get<CDRFilterCodeGroupType>(); } set { Set(value); } }

		// The review types the group's codes are for.
		public IFilterGroupReviewTypeLinkCollection ReviewTypeLinks
		{
			// The child links are read through the base component's Children under the
			// "FilterGroup" name, so no query is written here.
			get { return Children<IFilterGroupReviewTypeLinkCollection>("FilterGroup"); }
		}
	}

	#endregion

	#region IFilterGroupCollection

	public interface IFilterGroupCollection : IComponentCollection<IFilterGroup>
	{
		Result FindByKey(object key, ref IFilterGroup existing);
	}

	#endregion

	#region FilterGroupCollection

	public class FilterGroupCollection : ComponentCollection<IFilterGroup>, IFilterGroupCollection
	{

		// The member of this collection with that key, or null.
		public Result FindByKey(object key, ref IFilterGroup existing)
		{
			// Keys are compared as invariant-culture strings, so an int key 7 and the text "7"
			// find the same member.
			string text = Convert.ToString(key, CultureInfo.InvariantCulture);
			// The search covers only the members already loaded into this collection; when keys
			// repeat, the first one in collection order is returned.
			existing = this.FirstOrDefault(item => Convert.ToString(item.Key, CultureInfo.InvariantCulture) == text);
			// When nothing matches, existing is set to null and NoDataFound is returned, so
			// callers must check the result before using existing.
			return existing == null ? Result.NoDataFound : Result.Success;
		}
	}

	#endregion

	#region IFilterGroupReviewTypeLink

	public interface IFilterGroupReviewTypeLink : IComponent
	{
		int FilterGroupReviewTypeLinkKey { get; set; }
		IFilterGroup FilterGroup { get; set; }
		IReviewType ReviewType { get; set; }
	}

	#endregion

	#region FilterGroupReviewTypeLink

	public class FilterGroupReviewTypeLink : BusinessComponent, IFilterGroupReviewTypeLink
	{
		public int FilterGroupReviewTypeLinkKey { get { return Get<int>(); } set { Set(value); } }
		public IFilterGroup FilterGroup { get { return Get<IFilterGroup>(); } set { Set(value); } }
		public IReviewType ReviewType { get { return Get<IReviewType>(); } set { Set(value); } }
	}

	#endregion

	#region IFilterGroupReviewTypeLinkCollection

	public interface IFilterGroupReviewTypeLinkCollection : IComponentCollection<IFilterGroupReviewTypeLink>
	{
	}

	#endregion

	#region FilterGroupReviewTypeLinkCollection

	public class FilterGroupReviewTypeLinkCollection : ComponentCollection<IFilterGroupReviewTypeLink>, IFilterGroupReviewTypeLinkCollection
	{
	}

	#endregion

	#region IReviewResultGroupLink

	/// <summary>
	/// Records that a review result belongs to a filter group; it mirrors
	/// FilterGroupReviewTypeLink, with a review result in place of a review type.
	/// </summary>
	public interface IReviewResultGroupLink : IComponent
	{
		int ReviewResultGroupLinkKey { get; set; }
		IReviewResult ReviewResult { get; set; }
		IFilterGroup FilterGroup { get; set; }
	}

	#endregion

	#region ReviewResultGroupLink

	public class ReviewResultGroupLink : BusinessComponent, IReviewResultGroupLink
	{
		public int ReviewResultGroupLinkKey { get { return Get<int>(); } set { Set(value); } }
		public IReviewResult ReviewResult { get { return Get<IReviewResult>(); } set { Set(value); } }
		public IFilterGroup FilterGroup { get { return Get<IFilterGroup>(); } set { Set(value); } }
	}

	#endregion

	#region IReviewResultGroupLinkCollection

	public interface IReviewResultGroupLinkCollection : IComponentCollection<IReviewResultGroupLink>
	{
	}

	#endregion

	#region ReviewResultGroupLinkCollection

	public class ReviewResultGroupLinkCollection : ComponentCollection<IReviewResultGroupLink>, IReviewResultGroupLinkCollection
	{

	}

	#endregion
}
