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
	}

	#endregion

	#region ReviewAttachment

	public class ReviewAttachment : BusinessComponent, IReviewAttachment
	{
		public int ReviewAttachmentKey { get { return Get<int>(); } set { Set(value); } }
		public IReview Review { get { return Get<IReview>(); } set { Set(value); } }
	}

	#endregion

	#region IReviewAttachmentCollection

	public interface IReviewAttachmentCollection : IComponentCollection, IEnumerable<IReviewAttachment>
	{
		IReviewAttachment this[int index] { get; }
		Result Add(IReviewAttachment item);
		Result Clear();
		Result Load();
		Result Load(DBOperativeCollection wheres);
		Result Load(DBOperativeCollection wheres, DBOperativeCollection sorts);
		Result Load(DBOperativeCollection columns, DBOperativeCollection wheres, DBOperativeCollection sorts);
	}

	#endregion

	#region ReviewAttachmentCollection

	public class ReviewAttachmentCollection : ComponentCollection<IReviewAttachment>, IReviewAttachmentCollection
	{

		public new Result Add(IReviewAttachment item)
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
