using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Security;
using Welririx.Resources;

namespace Welririx.CDR.Project
{
	#region IFilterGroup

	public interface IFilterGroup : IComponent
	{
		int FilterGroupKey { get; set; }
		string Name { get; set; }
		bool ShowAllCode { get; set; }
		CDRFilterCodeGroupType GroupType { get; set; }
	}

	#endregion

	#region FilterGroup

	public class FilterGroup : BusinessComponent, IFilterGroup
	{
		public int FilterGroupKey { get { return Get<int>(); } set { Set(value); } }
		public string Name { get { return Get<string>(); } set { Set(value); } }
		public bool ShowAllCode { get { return Get<bool>(); } set { Set(value); } }
		public CDRFilterCodeGroupType GroupType { get { return Get<CDRFilterCodeGroupType>(); } set { Set(value); } }
	}

	#endregion

	#region IFilterGroupCollection

	public interface IFilterGroupCollection : IComponentCollection, IEnumerable<IFilterGroup>
	{
		IFilterGroup this[int index] { get; }
		Result FindByKey(object key, ref IFilterGroup existing);
		Result Add(IFilterGroup item);
		Result Clear();
		Result Load();
		Result Load(DBOperativeCollection wheres);
		Result Load(DBOperativeCollection wheres, DBOperativeCollection sorts);
		Result Load(DBOperativeCollection columns, DBOperativeCollection wheres, DBOperativeCollection sorts);
	}

	#endregion

	#region FilterGroupCollection

	public class FilterGroupCollection : ComponentCollection<IFilterGroup>, IFilterGroupCollection
	{

		public new Result Add(IFilterGroup item)
		{
			base.Add(item);
			return Result.Success;
		}

		public new Result Clear()
		{
			base.Clear();
			return Result.Success;
		}

		// The member of this collection with that key, or null.
		public Result FindByKey(object key, ref IFilterGroup existing)
		{
			string text = Convert.ToString(key, CultureInfo.InvariantCulture);
			existing = this.FirstOrDefault(item => Convert.ToString(item.Key, CultureInfo.InvariantCulture) == text);
			return existing == null ? Result.NoDataFound : Result.Success;
		}
	}

	#endregion

	#region IReviewResultGroupLinkBase

	public interface IReviewResultGroupLinkBase
	{
		IReviewResult ReviewResult { get; set; }
	}

	#endregion

	#region IReviewResultGroupLink

	public interface IReviewResultGroupLink : IReviewResultGroupLinkBase, IComponent
	{
		int ReviewResultGroupLinkKey { get; set; }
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

	public interface IReviewResultGroupLinkCollection : IComponentCollection, IEnumerable<IReviewResultGroupLink>
	{
		IReviewResultGroupLink this[int index] { get; }
		Result Add(IReviewResultGroupLink item);
		Result Clear();
		Result Load();
		Result Load(DBOperativeCollection wheres);
		Result Load(DBOperativeCollection wheres, DBOperativeCollection sorts);
		Result Load(DBOperativeCollection columns, DBOperativeCollection wheres, DBOperativeCollection sorts);
	}

	#endregion

	#region ReviewResultGroupLinkCollection

	public class ReviewResultGroupLinkCollection : ComponentCollection<IReviewResultGroupLink>, IReviewResultGroupLinkCollection
	{

		public new Result Add(IReviewResultGroupLink item)
		{
			base.Add(item);
			return Result.Success;
		}

		public new Result Clear()
		{
			base.Clear();
			return Result.Success;
		}
	}

	#endregion
}
