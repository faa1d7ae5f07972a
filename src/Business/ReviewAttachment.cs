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
