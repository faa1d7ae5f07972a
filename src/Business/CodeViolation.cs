/*
 * Declares code violations, the groups they belong to, and the link that ties a group to a review
 * type over an effective-to-expire span. Violations and groups name their Code string as the key
 * through the KeyName override, in place of a numeric key property. The link type has no key
 * override and no key property of its own. All properties go through the base component's Get and
 * Set, and the dates are nullable, so either end of a span may be unset.
 */
using System;
using Welririx.Core.Business;

namespace Welririx.CDR.Project
{
	#region ICodeViolation

	public interface ICodeViolation : IComponent
	{
		string Code { get; set; }
		string CodeText { get; set; }
		string Description { get; set; }
		ICodeViolationGroup CodeViolationGroup { get; set; }
		DateTime? EffectiveDate { get; set; }
		DateTime? ExpireDate { get; set; }
	}

	#endregion

	#region CodeViolation

	public class CodeViolation : BusinessComponent, ICodeViolation
	{
		/// <summary>
		/// Returns the name of the Code property below, so the inherited key handling works on that
		/// string.
		/// </summary>
		public override string KeyName
		{
			get { return "Code"; }
		}

		public string Code { get { return Get<string>(); } set { Set(value); } }
		public string CodeText { get { return Get<string>(); } set { Set(value); } }
		public string Description { get { return Get<string>(); } set { Set(value); } }
		/// <summary>
		/// A violation points at one group, and that group is in turn keyed by its own Code.
		/// </summary>
		public ICodeViolationGroup CodeViolationGroup { get { return Get<ICodeViolationGroup>(); } set { Set(value); } }
		/// <summary>
		/// Both dates are nullable, so a violation may have no start date, no end date, or neither.
		/// </summary>
		public DateTime? EffectiveDate { get { return Get<DateTime?>(); } set { Set(value); } }
		public DateTime? ExpireDate { get { return Get<DateTime?>(); } set { Set(value); } }
	}

	#endregion

	#region ICodeViolationCollection

	public interface ICodeViolationCollection : IComponentCollection<ICodeViolation>
	{
	}

	#endregion

	#region CodeViolationCollection

	public class CodeViolationCollection : ComponentCollection<ICodeViolation>, ICodeViolationCollection
	{

	}

	#endregion

	#region ICodeViolationGroup

	public interface ICodeViolationGroup : IComponent
	{
		string Code { get; set; }
		string Description { get; set; }
		DateTime? EffectiveDate { get; set; }
		DateTime? ExpireDate { get; set; }
	}

	#endregion

	#region CodeViolationGroup

	public class CodeViolationGroup : BusinessComponent, ICodeViolationGroup
	{
		/// <summary>
		/// Same key rule as CodeViolation: a group is identified by its Code string.
		/// </summary>
		public override string KeyName
		{
			get { return "Code"; }
		}

		public string Code { get { return Get<string>(); } set { Set(value); } }
		public string Description { get { return Get<string>(); } set { Set(value); } }
		public DateTime? EffectiveDate { get { return Get<DateTime?>(); } set { Set(value); } }
		public DateTime? ExpireDate { get { return Get<DateTime?>(); } set { Set(value); } }
	}

	#endregion

	#region IReviewTypeCodeViolationGroup

	// Links a code-violation group to a review type, for a time.
	public interface IReviewTypeCodeViolationGroup : IComponent
	{
		IReviewType ReviewType { get; set; }
		ICodeViolationGroup CodeViolationGroup { get; set; }
		DateTime? EffectiveDate { get; set; }
		DateTime? ExpireDate { get; set; }
	}

	#endregion

	#region ReviewTypeCodeViolationGroup

	public class ReviewTypeCodeViolationGroup : BusinessComponent, IReviewTypeCodeViolationGroup
	{
		/// <summary>
		/// The link holds both ends as component references plus its own span. This span is
		/// separate from the dates on the group itself.
		/// </summary>
		public IReviewType ReviewType { get { return Get<IReviewType>(); } set { Set(value); } }
		public ICodeViolationGroup CodeViolationGroup { get { return Get<ICodeViolationGroup>(); } set { Set(value); } }
		public DateTime? EffectiveDate { get { return Get<DateTime?>(); } set { Set(value); } }
		public DateTime? ExpireDate { get { return Get<DateTime?>(); } set { Set(value); } }
	}

	#endregion
}
