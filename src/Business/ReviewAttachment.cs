/*
 * Declares a file attachment of a review, holding its key, the owning review and the file name. It
 * comes with its interface and a collection type that adds nothing to the base collection. Values
 * are kept through the inherited Get and Set of the business component.
 */
using Welririx.Core.Business;

namespace Welririx.CDR.Project
{
	#region IReviewAttachment

	public interface IReviewAttachment : IComponent
	{
		int ReviewAttachmentKey { get; set; }
		IReview Review { get; set; }
		string FileName { get; set; }
	}

	#endregion

	#region ReviewAttachment

	public class ReviewAttachment : BusinessComponent, IReviewAttachment
	{
		public int ReviewAttachmentKey { get { return Get<int>(); } set { Set(value); } }
		public IReview Review { get { return Get<IReview>(); } set { Set(value); } }
		public string FileName { get { return Get<string>(); } set { Set(value); } }
	}

	#endregion

	#region IReviewAttachmentCollection

	public interface IReviewAttachmentCollection : IComponentCollection<IReviewAttachment>
	{
	}

	#endregion

	#region ReviewAttachmentCollection

	public class ReviewAttachmentCollection : ComponentCollection<IReviewAttachment>, IReviewAttachmentCollection
	{

	}

	#endregion
}
