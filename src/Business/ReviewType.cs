/*
 * Declares review types, each with a code, description, owning application type and effective
 * span, and their collection. Load looks a type up by its trimmed Code, matched without regard to
 * case. When the set application type has a key, the lookup is limited to that type. It then
 * reloads this instance by the first match's key, and ValidateReviewType runs the same lookup. The
 * collection adds FindByKey, which searches only the members it already holds and compares keys as
 * invariant-culture text.
 */
using System;
using System.Globalization;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.Project
{
	#region IReviewType

	public interface IReviewType : IComponent
	{
		int ReviewTypeKey { get; set; }
		string Code { get; set; }
		string Description { get; set; }
		IApplicationType ApplicationType { get; set; }
		DateTime? EffectiveDate { get; set; }
		DateTime? ExpireDate { get; set; }

		Result Load();
		Result ValidateReviewType();
	}

	#endregion

	#region ReviewType

	public class ReviewType : BusinessComponent, IReviewType
	{
		public int ReviewTypeKey { get { return Get<int>(); } set { Set(value); } }
		public string Code { get { return Get<string>(); } set { Set(value); } }
		public string Description { get { return Get<string>(); } set { Set(value); } }
		public IApplicationType ApplicationType { get { return Get<IApplicationType>(); } set { Set(value); } }
		public DateTime? EffectiveDate { get { return Get<DateTime?>(); } set { Set(value); } }
		public DateTime? ExpireDate { get { return Get<DateTime?>(); } set { Set(value); } }

		// Finds the review type of this Code within its application type (where one is set).
		public Result ValidateReviewType()
		{
			return Load();
		}

		// Loads the review type of this Code (and of this application type, where one is set).
		public Result Load()
		{
			var all = (IReviewTypeCollection)ServerApplication.NewComponent(typeof(IReviewTypeCollection), CurrentUser);
			// Code and ApplicationType must both be set before the call, because both are read
			// here. The code is trimmed here and each stored code is trimmed in the filter, so "
			// AB " matches "ab".
			string code = Code.Trim();
			int applicationType = ApplicationType.ApplicationTypeKey;
			var ops = new DBOperativeCollection();
			// When the application type has no key, the second clause holds for every row and the
			// code alone decides the match.
			ops.Add<IReviewType>(t => string.Equals(t.Code.Trim(), code, StringComparison.OrdinalIgnoreCase)
				&& (!HasKey(applicationType) || t.ApplicationType.ApplicationTypeKey == applicationType));
			Result result = all.Load(ops);
			// A failure or no match is returned unchanged, and Key keeps its earlier value.
			if (!result.IsSuccess || result.IsNoDataFound)
			{
				return result;
			}
			// Only the first match is used, and the reload by key then fills this instance.
			Key = all[0].Key;
			return LoadByKey();
		}
	}

	#endregion

	#region IReviewTypeCollection

	public interface IReviewTypeCollection : IComponentCollection<IReviewType>
	{
		Result FindByKey(object key, ref IReviewType existing);
	}

	#endregion

	#region ReviewTypeCollection

	public class ReviewTypeCollection : ComponentCollection<IReviewType>, IReviewTypeCollection
	{

		// The member of this collection with that key, or null.
		public Result FindByKey(object key, ref IReviewType existing)
		{
			// Keys are compared as invariant-culture strings, so an int key of 5 finds a member
			// whose Key is the text "5".
			string text = Convert.ToString(key, CultureInfo.InvariantCulture);
			existing = this.FirstOrDefault(item => Convert.ToString(item.Key, CultureInfo.InvariantCulture) == text);
			// When nothing matches, existing is null and the result is NoDataFound. When several
			// members match, the first one held is returned.
			return existing == null ? Result.NoDataFound : Result.Success;
		}
	}

	#endregion
}
