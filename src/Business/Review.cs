using System;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Resources;

namespace Welririx.CDR.Project
{
	#region IReviewBase

	public interface IReviewBase
	{
		int ReviewKey { get; set; }
	}

	#endregion

	#region IReview

	public interface IReview : IReviewBase, IComponent
	{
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
		Result RecordReviewResult(IReview resultFrom, IReviewProblem resolution, IReview reReview, bool flag1);
		Result RecordReviewResult(IReview resultFrom, IReviewProblem resolution, IReview reReview, bool flag1, bool flag2);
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
				return ProjectApplication.Reviews.Count(review => review.ReviewType.Code == type && review.ReviewKey <= key);
			}
		}

		// Not stored: whether saving this review also saves its child collections.
		public bool ProcessCollectionsRecursively { get; set; }

		public bool IsLoaded
		{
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
			get
			{
				IReviewProblemCollection problems = Children<IReviewProblemCollection>("Review");
				problems.Review = ReviewKey;
				return problems;
			}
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
			IsAssigned = HasKey(AssignedTo.EmployeeID) || Department.Trim().Length > 0;
			return Update();
		}

		public Result AssignDepartment(string department)
		{
			Department = department;
			IsAssigned = HasKey(AssignedTo.EmployeeID) || Department.Trim().Length > 0;
			return Update();
		}

		public int GetOpenProblemCount()
		{
			return ReviewProblems.Count(problem => problem.ResolutionDate == DateTime.MinValue);
		}

		// Stores the result code and the completion data.
		public Result RecordReviewResult()
		{
			DateTime now = ServerApplication.GetDateNow();
			if (ResultDateTime == null)
				ResultDateTime = now;
			if (CompletedDateTime == null)
				CompletedDateTime = now;
			if (!HasKey(ResultBy.EmployeeID) && CurrentUser != null && CurrentUser.Employee != null)
				ResultBy = CurrentUser.Employee;
			LastModifiedDateTime = now;
			return Update();
		}

		// The result, its date, recorder and comments copied from another review, then recorded.
		public Result RecordReviewResult(IReview resultFrom)
		{
			if (resultFrom != null)
			{
				ReviewResult = resultFrom.ReviewResult;
				ResultDateTime = resultFrom.ResultDateTime;
				if (HasKey(resultFrom.ResultBy.EmployeeID))
					ResultBy = resultFrom.ResultBy;
				if (resultFrom.Comments.Trim().Length > 0)
					Comments = resultFrom.Comments;
			}
			return RecordReviewResult();
		}

		// Records the result; as the result's action says, a re-review of the same type is added to the
		// same application, or a resolution closes the open problems.
		public Result RecordReviewResult(IReview reReview, IReviewProblem resolution)
		{
			Result result = Result.Success;
			ProjectReviewResultAction action = ReviewResult.ResultAction;
			Database.BeginTransaction();
			result += RecordReviewResult();
			if (result.IsSuccess && resolution != null && action == ProjectReviewResultAction.Close)
			{
				foreach (IReviewProblem problem in ReviewProblems.Where(p => p.ResolutionDate == DateTime.MinValue).ToList())
				{
					problem.Resolution = resolution.Resolution;
					problem.ResolutionDate = resolution.ResolutionDate != DateTime.MinValue ? resolution.ResolutionDate : ServerApplication.GetDateNow();
					problem.ResolvedBy = HasKey(resolution.ResolvedBy.EmployeeID) ? resolution.ResolvedBy : ResultBy;
					problem.ResolutionVersion = resolution.ResolutionVersion;
					result += problem.UpdateReviewProblem();
				}
			}
			if (result.IsSuccess && reReview != null && action == ProjectReviewResultAction.ReReview)
			{
				reReview.ProjectApplication = ProjectApplication;
				if (!HasKey(reReview.ReviewType.ReviewTypeKey))
					reReview.ReviewType = ReviewType;
				result += reReview.Add();
			}
			if (result.IsSuccess)
				Database.CommitTransaction();
			else
				Database.RollBackTransaction();
			return result;
		}

		// What the two flags of the group recording mean is not clear from the callers.
		public Result RecordReviewResult(IReview resultFrom, IReviewProblem resolution, IReview reReview, bool flag1)
		{
			throw new NotImplementedException();
		}

		public Result RecordReviewResult(IReview resultFrom, IReviewProblem resolution, IReview reReview, bool flag1, bool flag2)
		{
			throw new NotImplementedException();
		}

		public Result RollBackTransaction()
		{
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
				all.AddRange(wheres);
			if (BusinessComponent.HasKey(ProjectApplication))
				all.Add<IReview>(r => r.ProjectApplication.ProjectApplicationKey == ProjectApplication);
			return base.Load(columns, all, sorts);
		}
	}

	#endregion
}
