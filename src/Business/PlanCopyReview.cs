using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.Project
{
	#region IPlanCopyReview

	public interface IPlanCopyReview : IComponent
	{
		int PlanCopyReviewKey { get; set; }
		IPlanCopy PlanCopy { get; set; }
		IReview Review { get; set; }

		Result Clear();
		Result AssignReview();
		Result ReassignReviewer();
		Result ReassignReviewPlanCopy(IPlanCopy planCopy, IPlanCopy savedPlanCopy, IPlanCopyLocation location);
	}

	#endregion

	#region PlanCopyReview

	public class PlanCopyReview : BusinessComponent, IPlanCopyReview
	{
		public int PlanCopyReviewKey { get { return Get<int>(); } set { Set(value); } }
		public IPlanCopy PlanCopy { get { return Get<IPlanCopy>(); } set { Set(value); } }
		public IReview Review { get { return Get<IReview>(); } set { Set(value); } }

		#region Methods

		// Ties the plan copy to the review.
		public Result AssignReview()
		{
			return HasKey(Key) && !IsNew ? Update() : Add();
		}

		// Stores the plan copy the caller gave this review's copy assignment.
		public Result ReassignReviewer()
		{
			return Update();
		}

		// Ties this copy assignment to the copy chosen (savedPlanCopy) through the generic assign. Only
		// assigned, the copy stays where it is: the window's copy and location are for a check-out.
		public Result ReassignReviewPlanCopy(IPlanCopy planCopy, IPlanCopy savedPlanCopy, IPlanCopyLocation location)
		{
			PlanCopy = savedPlanCopy;
			return AssignReview();
		}

		#endregion
	}

	#endregion

	#region IPlanCopyReviewCollection

	public interface IPlanCopyReviewCollection : IComponentCollection<IPlanCopyReview>
	{
		int Review { get; set; }
		int PlanCopy { get; set; }
	}

	#endregion

	#region PlanCopyReviewCollection

	public class PlanCopyReviewCollection : ComponentCollection<IPlanCopyReview>, IPlanCopyReviewCollection
	{
		public int Review { get; set; }
		public int PlanCopy { get; set; }

		public override Result Load(DBOperativeCollection columns, DBOperativeCollection wheres, DBOperativeCollection sorts)
		{
			var all = new DBOperativeCollection();
			if (wheres != null)
			{
				all.AddRange(wheres);
			}
			if (BusinessComponent.HasKey(Review))
			{
				all.Add<IPlanCopyReview>(r => r.Review.ReviewKey == Review);
			}
			if (BusinessComponent.HasKey(PlanCopy))
			{
				all.Add<IPlanCopyReview>(r => r.PlanCopy.PlanCopyKey == PlanCopy);
			}
			return base.Load(columns, all, sorts);
		}
	}

	#endregion
}
