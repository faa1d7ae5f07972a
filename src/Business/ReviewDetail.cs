/*
 * Declares the parts of a review: a detail that ties a review to a detail type and comments, and
 * the detail type that says how a detail is shown. The type carries a class name, page path,
 * display order, an add-on condition formula and an access item. The file also holds that formula
 * and a log of entries against a detail. The log collection narrows its loads to one detail when
 * ReviewDetail holds a key, on top of any filters the caller passes. The add and update methods
 * pass straight to the base component.
 */
using System;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Security;

namespace Welririx.CDR.Project
{
	#region IReviewDetail

	public interface IReviewDetail : IComponent
	{
		int ReviewDetailKey { get; set; }
		IReview Review { get; set; }
		IReviewDetailType ReviewDetailType { get; set; }
		string Comments { get; set; }

		Result AddReviewDetail();
		Result UpdateReviewDetail();
		Result RemoveAgencyChildren();
	}

	#endregion

	#region ReviewDetail

	public class ReviewDetail : BusinessComponent, IReviewDetail
	{
		public int ReviewDetailKey { get { return Get<int>(); } set { Set(value); } }
		public IReview Review { get { return Get<IReview>(); } set { Set(value); } }
		public IReviewDetailType ReviewDetailType { get { return Get<IReviewDetailType>(); } set { Set(value); } }
		public string Comments { get { return Get<string>(); } set { Set(value); } }

		public Result AddReviewDetail()
		{
			return Add();
		}

		public Result UpdateReviewDetail()
		{
			return Update();
		}

		// Drops the children read for this detail (the agency tabs' components), so that the
		// detail the viewer steps to reads its own.
		public Result RemoveAgencyChildren()
		{
			// The result is always Success; nothing from ForgetChildren is passed back to the
			// caller.
			ForgetChildren();
			return Result.Success;
		}
	}

	#endregion

	#region IReviewDetailCollection

	public interface IReviewDetailCollection : IComponentCollection<IReviewDetail>
	{
	}

	#endregion

	#region ReviewDetailCollection

	public class ReviewDetailCollection : ComponentCollection<IReviewDetail>, IReviewDetailCollection
	{

	}

	#endregion

	#region IReviewDetailType

	public interface IReviewDetailType : IComponent
	{
		int ReviewDetailTypeKey { get; set; }
		string Description { get; set; }
		IReviewType ReviewType { get; set; }
		string ClassName { get; set; }
		int DisplayOrder { get; set; }
		string PagePath { get; set; }
		IAddOnConditionFormula AddOnConditionFormula { get; set; }
		AccessItem AccessItem { get; set; }
		User UserInfo { get; }
	}

	#endregion

	#region ReviewDetailType

	public class ReviewDetailType : BusinessComponent, IReviewDetailType
	{
		public int ReviewDetailTypeKey { get { return Get<int>(); } set { Set(value); } }
		public string Description { get { return Get<string>(); } set { Set(value); } }
		public IReviewType ReviewType { get { return Get<IReviewType>(); } set { Set(value); } }
		public string ClassName { get { return Get<string>(); } set { Set(value); } }
		public int DisplayOrder { get { return Get<int>(); } set { Set(value); } }
		public string PagePath { get { return Get<string>(); } set { Set(value); } }
		public IAddOnConditionFormula AddOnConditionFormula { get { return Get<IAddOnConditionFormula>(); } set { Set(value); } }

		// The access item of the stored id.
		public AccessItem AccessItem
		{
			// A new AccessItem is built from the stored integer on every read, as in
			// ApplicationDetailType.
			get { return new AccessItem(Get<int>()); }
			// Null is stored as 0, so after setting null a read returns an AccessItem built from 0
			// rather than null.
			set { Set(value == null ? 0 : value.AccessId); }
		}

		public User UserInfo
		{
			// Exposes the inherited CurrentUser, the user this component works for. The property
			// has no setter.
			get { return CurrentUser; }
		}
	}

	#endregion

	#region IAddOnConditionFormula

	public interface IAddOnConditionFormula : IComponent
	{
		int AddOnConditionFormulaKey { get; set; }
		string HandlerDisplayName { get; set; }
	}

	#endregion

	#region AddOnConditionFormula

	public class AddOnConditionFormula : BusinessComponent, IAddOnConditionFormula
	{
		public int AddOnConditionFormulaKey { get { return Get<int>(); } set { Set(value); } }
		public string HandlerDisplayName { get { return Get<string>(); } set { Set(value); } }
	}

	#endregion

	#region IReviewDetailLog

	public interface IReviewDetailLog : IComponent
	{
		int ReviewDetailLogKey { get; set; }
		IReviewDetail ReviewDetail { get; set; }
		DateTime? LogDateTime { get; set; }
		string Description { get; set; }
		string EnteredBy { get; set; }
	}

	#endregion

	#region ReviewDetailLog

	public class ReviewDetailLog : BusinessComponent, IReviewDetailLog
	{
		public int ReviewDetailLogKey { get { return Get<int>(); } set { Set(value); } }
		public IReviewDetail ReviewDetail { get { return Get<IReviewDetail>(); } set { Set(value); } }
		/// <summary>
		/// Nullable, unlike the stamps on Log, so an entry may have no time.
		/// </summary>
		public DateTime? LogDateTime { get { return Get<DateTime?>(); } set { Set(value); } }
		public string Description { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// The author is kept as plain text, not as an employee reference.
		/// </summary>
		public string EnteredBy { get { return Get<string>(); } set { Set(value); } }
	}

	#endregion

	#region IReviewDetailLogCollection

	public interface IReviewDetailLogCollection : IComponentCollection<IReviewDetailLog>
	{
		int ReviewDetail { get; set; }
	}

	#endregion

	#region ReviewDetailLogCollection

	public class ReviewDetailLogCollection : ComponentCollection<IReviewDetailLog>, IReviewDetailLogCollection
	{
		public int ReviewDetail { get; set; }

		/// <summary>
		/// Overrides the base load so every load of this collection also honours the ReviewDetail
		/// filter.
		/// </summary>
		public override Result Load(DBOperativeCollection columns, DBOperativeCollection wheres, DBOperativeCollection sorts)
		{
			// The caller's filters are copied into a new collection, so the added detail condition
			// never changes the caller's own collection.
			var all = new DBOperativeCollection();
			// A null wheres is allowed and simply means there are no caller filters.
			if (wheres != null)
			{
				all.AddRange(wheres);
			}
			// When HasKey rejects the value, no detail condition is added and only the caller's
			// filters limit the load.
			if (BusinessComponent.HasKey(ReviewDetail))
			{
				// The condition compares each entry's detail key with the current ReviewDetail.
				// For example, ReviewDetail 42 loads only the entries of detail 42.
				all.Add<IReviewDetailLog>(r => r.ReviewDetail.ReviewDetailKey == ReviewDetail);
			}
			return base.Load(columns, all, sorts);
		}
	}

	#endregion
}
