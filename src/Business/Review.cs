using System;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Resources;

namespace Welririx.CDR.Project
{
	#region IReview

	public interface IReview : IComponent
	{
		int ReviewKey { get; set; }
		IProjectApplication ProjectApplication { get; set; }
		IReviewType ReviewType { get; set; }
		IReviewResult ReviewResult { get; set; }
		IEmployee AssignedTo { get; set; }
		bool IsAssigned { get; set; }
		string Department { get; set; }
		DateTime DueDate { get; set; }
		DateTime ScheduledDateTime { get; set; }
		IEmployee ScheduledBy { get; set; }
		IEmployee ResultBy { get; set; }
		DateTime? ResultDateTime { get; set; }
		DateTime? StartDateTime { get; set; }
		DateTime? CompletedDateTime { get; set; }
		DateTime? IssuedDateTime { get; set; }
		DateTime? LastModifiedDateTime { get; set; }
		double ActualTime { get; set; }
		string Comments { get; set; }
		int ReviewTypeNumber { get; }
		bool IsLoaded { get; }
		bool ProcessCollectionsRecursively { get; set; }
		ILogCollection Log { get; }
		IReviewProblemCollection ReviewProblems { get; }
		IReviewDetailCollection ReviewDetails { get; }
		IReviewAttachmentCollection ReviewAttachments { get; }

		Result Clear();
		Result AssignReview(IEmployee employee);
		Result AssignDepartment(string department);
		int GetOpenProblemCount();
		Result RecordReviewResult();
		Result RecordReviewResult(IReview resultFrom);
		Result RecordReviewResult(IReview reReview, IReviewProblem resolution);
		Result RecordReviewResult(IReview resultFrom, IReviewProblem resolution, IReview reReview, bool resolveProblems);
		Result RecordReviewResult(IReview resultFrom, IReviewProblem resolution, IReview reReview, bool resolveProblems, bool scheduleReReview);
		Result RollBackTransaction();
	}

	#endregion

	#region Review

	public class Review : BusinessComponent, IReview
	{
		public int ReviewKey { get { return Get<int>(); } set { Set(value); } }
		public IProjectApplication ProjectApplication { get { return Get<IProjectApplication>(); } set { Set(value); } }
		public IReviewType ReviewType { get { return Get<IReviewType>(); } set { Set(value); } }
		public IReviewResult ReviewResult { get { return Get<IReviewResult>(); } set { Set(value); } }
		public IEmployee AssignedTo { get { return Get<IEmployee>(); } set { Set(value); } }
		public bool IsAssigned { get { return Get<bool>(); } set { Set(value); } }
		public string Department { get { return Get<string>(); } set { Set(value); } }
		public DateTime DueDate { get { return Get<DateTime>(); } set { Set(value); } }
		public DateTime ScheduledDateTime { get { return Get<DateTime>(); } set { Set(value); } }
		public IEmployee ScheduledBy { get { return Get<IEmployee>(); } set { Set(value); } }
		public IEmployee ResultBy { get { return Get<IEmployee>(); } set { Set(value); } }
		public DateTime? ResultDateTime { get { return Get<DateTime?>(); } set { Set(value); } }
		public DateTime? StartDateTime { get { return Get<DateTime?>(); } set { Set(value); } }
		public DateTime? CompletedDateTime { get { return Get<DateTime?>(); } set { Set(value); } }
		public DateTime? IssuedDateTime { get { return Get<DateTime?>(); } set { Set(value); } }
		public DateTime? LastModifiedDateTime { get { return Get<DateTime?>(); } set { Set(value); } }
		public double ActualTime { get { return Get<double>(); } set { Set(value); } }
		public string Comments { get { return Get<string>(); } set { Set(value); } }

		// Not stored: the review's number among its application's reviews of its type, in key order.
		public int ReviewTypeNumber
		{
			get
			{
				string type = ReviewType.Code;
				int key = ReviewKey;
				// Example: reviews of code "BLD" with keys 4, 7 and 9 give review 7 the number 2.
				// Order is by key, not by date.
				return ProjectApplication.Reviews.Count(review => review.ReviewType.Code == type && review.ReviewKey <= key);
			}
		}

		// Not stored: whether saving this review also saves its child collections.
		public bool ProcessCollectionsRecursively { get; set; }

		public bool IsLoaded
		{
			// True once the review has a key and is not new.
			get { return HasKey(Key) && !IsNew; }
		}

		#region Children

		public ILogCollection Log
		{
			get { return Children<ILogCollection>("Review"); }
		}

		// Its Review narrows a Load() again to this review's problems.
		public IReviewProblemCollection ReviewProblems
		{
			get { return Children<IReviewProblemCollection>("Review"); }
		}

		public IReviewDetailCollection ReviewDetails
		{
			get { return Children<IReviewDetailCollection>("Review"); }
		}

		public IReviewAttachmentCollection ReviewAttachments
		{
			get { return Children<IReviewAttachmentCollection>("Review"); }
		}

		#endregion

		#region Methods

		// A review is assigned while it has an employee or a department.
		public Result AssignReview(IEmployee employee)
		{
			AssignedTo = employee;
			// A department of only spaces does not count. Employee, department flag and review are
			// saved by one Update.
			IsAssigned = HasKey(AssignedTo.EmployeeID) || Department.Trim().Length > 0;
			return Update();
		}

		public Result AssignDepartment(string department)
		{
			Department = department;
			// Same rule as AssignReview; keep the two alike.
			IsAssigned = HasKey(AssignedTo.EmployeeID) || Department.Trim().Length > 0;
			return Update();
		}

		public int GetOpenProblemCount()
		{
			// Open means ResolutionDate still holds DateTime.MinValue; ResolveOpenProblems uses
			// the same test.
			return ReviewProblems.Count(problem => problem.ResolutionDate == DateTime.MinValue);
		}

		// Stores the result code and the completion data.
		public Result RecordReviewResult()
		{
			// One timestamp serves every field. Result and completion times set earlier are kept;
			// LastModifiedDateTime is always overwritten.
			DateTime now = ServerApplication.GetDateNow();
			if (ResultDateTime == null)
			{
				ResultDateTime = now;
			}
			if (CompletedDateTime == null)
			{
				CompletedDateTime = now;
			}
			// The recorder is filled only when empty and the current user has an employee.
			if (!HasKey(ResultBy.EmployeeID) && CurrentUser != null && CurrentUser.Employee != null)
			{
				ResultBy = CurrentUser.Employee;
			}
			LastModifiedDateTime = now;
			return Update();
		}

		// The result of a group of reviews (the group window's review) recorded on this one: its code,
		// dates, recorder, actual time and comments, and the problems recorded with it. A closing result
		// that resolves problems by itself resolves the open ones with its code.
		public Result RecordReviewResult(IReview resultFrom)
		{
			// A null resultFrom is allowed: there is no resolution, and only the stamps of
			// RecordReviewResult() are set.
			IReviewProblem resolution = null;
			if (resultFrom != null && resultFrom.ReviewResult.ResultAction == ProjectReviewResultAction.Close && HasKey(resultFrom.ReviewResult.AutoResolveProblem.Code))
			{
				resolution = (IReviewProblem)ServerApplication.NewComponent(typeof(ReviewProblem), CurrentUser);
				// Only the code is set; the unset date and resolver make ResolveOpenProblems use
				// now and this review's ResultBy.
				resolution.Resolution = resultFrom.ReviewResult.AutoResolveProblem;
			}
			// This overload never schedules a re-review.
			return RecordReviewResult(resultFrom, resolution, null, resolution != null, false);
		}

		// Records the result; as the result's action says, a re-review of the same type is added to the
		// same application, or a resolution closes the open problems.
		public Result RecordReviewResult(IReview reReview, IReviewProblem resolution)
		{
			Result result = Result.Success;
			// Read before the save. The two branches below exclude each other, as one action
			// cannot be both Close and ReReview.
			ProjectReviewResultAction action = ReviewResult.ResultAction;
			// Every save below commits or rolls back together.
			Database.BeginTransaction();
			result += RecordReviewResult();
			if (result.IsSuccess && resolution != null && action == ProjectReviewResultAction.Close)
			{
				result += ResolveOpenProblems(resolution);
			}
			if (result.IsSuccess && reReview != null && action == ProjectReviewResultAction.ReReview)
			{
				reReview.ProjectApplication = ProjectApplication;
				// A re-review with no type key takes this review's type. reReview itself is stored
				// here, not a copy of it.
				if (!HasKey(reReview.ReviewType.ReviewTypeKey))
				{
					reReview.ReviewType = ReviewType;
				}
				result += reReview.Add();
			}
			if (result.IsSuccess)
			{
				Database.CommitTransaction();
			}
			else
			{
				Database.RollBackTransaction();
			}
			return result;
		}

		// The group's result with the resolution of the open problems (resolveProblems).
		public Result RecordReviewResult(IReview resultFrom, IReviewProblem resolution, IReview reReview, bool resolveProblems)
		{
			return RecordReviewResult(resultFrom, resolution, reReview, resolveProblems, false);
		}

		// The group's result (see above); resolveProblems: the open problems take the resolution;
		// scheduleReReview: a review like reReview (which stays as it is, for the group's other
		// reviews) is added to this review's application, of this review's type unless it names one.
		public Result RecordReviewResult(IReview resultFrom, IReviewProblem resolution, IReview reReview, bool resolveProblems, bool scheduleReReview)
		{
			Result result = Result.Success;
			Database.BeginTransaction();
			if (resultFrom != null)
			{
				// The result code is always taken. Other fields are taken only when resultFrom has
				// a value (a non-null date, non-zero time, keyed recorder or non-blank comments);
				// otherwise this review keeps its own.
				ReviewResult = resultFrom.ReviewResult;
				if (resultFrom.ResultDateTime != null)
				{
					ResultDateTime = resultFrom.ResultDateTime;
				}
				if (resultFrom.StartDateTime != null)
				{
					StartDateTime = resultFrom.StartDateTime;
				}
				if (resultFrom.CompletedDateTime != null)
				{
					CompletedDateTime = resultFrom.CompletedDateTime;
				}
				if (resultFrom.ActualTime != 0)
				{
					ActualTime = resultFrom.ActualTime;
				}
				if (HasKey(resultFrom.ResultBy.EmployeeID))
				{
					ResultBy = resultFrom.ResultBy;
				}
				if (resultFrom.Comments.Trim().Length > 0)
				{
					Comments = resultFrom.Comments;
				}
			}
			// Runs after the copying, so it fills only times that are still empty.
			result += RecordReviewResult();
			// Needs both resolveProblems and a resolution; the result action is not tested here,
			// unlike the two-argument overload.
			if (result.IsSuccess && resolveProblems && resolution != null)
			{
				result += ResolveOpenProblems(resolution);
			}
			if (result.IsSuccess && scheduleReReview && reReview != null)
			{
				var next = (IReview)ServerApplication.NewComponent(typeof(Review), CurrentUser);
				next.ProjectApplication = ProjectApplication;
				next.ReviewType = HasKey(reReview.ReviewType.ReviewTypeKey) ? reReview.ReviewType : ReviewType;
				next.IssuedDateTime = reReview.IssuedDateTime;
				next.DueDate = reReview.DueDate;
				next.Department = reReview.Department;
				next.AssignedTo = reReview.AssignedTo;
				next.IsAssigned = reReview.IsAssigned;
				next.Comments = reReview.Comments;
				result += next.Add();
			}
			// The problems recorded in the group window (not stored yet) are added to this review.
			if (result.IsSuccess && resultFrom != null && !resultFrom.IsLoaded)
			{
				// Runs after ResolveOpenProblems, so copied problems keep their own resolution
				// data. A stored resultFrom is skipped. The loop stops at the first failure, and
				// the whole transaction then rolls back.
				foreach (IReviewProblem problem in resultFrom.ReviewProblems)
				{
					var copy = (IReviewProblem)ServerApplication.NewComponent(typeof(ReviewProblem), CurrentUser);
					result += copy.CopyFrom(problem);
					copy.Review = this;
					result += copy.AddReviewProblem();
					if (!result.IsSuccess)
					{
						break;
					}
				}
				ForgetChildren();
			}
			if (result.IsSuccess)
			{
				Database.CommitTransaction();
			}
			else
			{
				Database.RollBackTransaction();
			}
			return result;
		}

		// Each open problem takes the resolution's code, date (else now), resolver (else the result's)
		// and version.
		private Result ResolveOpenProblems(IReviewProblem resolution)
		{
			Result result = Result.Success;
			// ToList fixes the set before any update. A failed update does not stop the loop; the
			// caller rolls back on the accumulated failure.
			foreach (IReviewProblem problem in ReviewProblems.Where(p => p.ResolutionDate == DateTime.MinValue).ToList())
			{
				problem.Resolution = resolution.Resolution;
				// DateTime.MinValue counts as no date, so now is used.
				problem.ResolutionDate = resolution.ResolutionDate != DateTime.MinValue ? resolution.ResolutionDate : ServerApplication.GetDateNow();
				problem.ResolvedBy = HasKey(resolution.ResolvedBy.EmployeeID) ? resolution.ResolvedBy : ResultBy;
				problem.ResolutionVersion = resolution.ResolutionVersion;
				result += problem.UpdateReviewProblem();
			}
			return result;
		}

		public Result RollBackTransaction()
		{
			// Always returns Success, whatever the rollback does.
			Database.RollBackTransaction();
			return Result.Success;
		}

		#endregion
	}

	#endregion

	#region IReviewCollection

	public interface IReviewCollection : IComponentCollection<IReview>
	{
		int ProjectApplication { get; set; }
		Result Add(IReview review);
	}

	#endregion

	#region ReviewCollection

	public class ReviewCollection : ComponentCollection<IReview>, IReviewCollection
	{
		// Where set, Load reads only the reviews of this project application.
		public int ProjectApplication { get; set; }

		public override Result Load(DBOperativeCollection columns, DBOperativeCollection wheres, DBOperativeCollection sorts)
		{
			var all = new DBOperativeCollection();
			if (wheres != null)
			{
				all.AddRange(wheres);
			}
			// A ProjectApplication without a key adds no filter, so every review matching wheres
			// is read. The caller's wheres are copied into a new collection and left unchanged.
			if (BusinessComponent.HasKey(ProjectApplication))
			{
				all.Add<IReview>(r => r.ProjectApplication.ProjectApplicationKey == ProjectApplication);
			}
			return base.Load(columns, all, sorts);
		}
	}

	#endregion
}
