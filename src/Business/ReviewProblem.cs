/*
 * Defines a review problem and the types around it: one problem records a code violation on a
 * review, with who recorded it, when and on which version, and then who resolved it, how, when and
 * on which version. The add, update and delete methods hand straight to the base component's Add,
 * Update and Delete. The transaction methods hand to the static Database, so a caller can wrap
 * several saves in BeginTransaction and then CommitTransaction or RollBackTransaction. The
 * collection adds or updates all its problems in one pass, and ProblemResolution is the code table
 * a resolution points to.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Resources;

namespace Welririx.CDR.Project
{
	#region IReviewProblem

	public interface IReviewProblem : IComponent
	{
		int ReviewProblemKey { get; set; }
		IReview Review { get; set; }
		ICodeViolation CodeViolation { get; set; }
		string Comments { get; set; }
		IEmployee RecordedBy { get; set; }
		DateTime RecordedDate { get; set; }
		string RecordedVersion { get; set; }
		IProblemResolution Resolution { get; set; }
		DateTime ResolutionDate { get; set; }
		string ResolutionVersion { get; set; }
		IEmployee ResolvedBy { get; set; }

		Result AddReviewProblem();
		Result UpdateReviewProblem();
		Result DeleteReviewProblem();
		Result CopyFrom(IReviewProblem other);
		Result BeginTransaction();
		Result CommitTransaction();
		Result RollBackTransaction();
	}

	#endregion

	#region ReviewProblem

	public class ReviewProblem : BusinessComponent, IReviewProblem
	{
		public int ReviewProblemKey { get { return Get<int>(); } set { Set(value); } }
		public IReview Review { get { return Get<IReview>(); } set { Set(value); } }
		public ICodeViolation CodeViolation { get { return Get<ICodeViolation>(); } set { Set(value); } }
		public string Comments { get { return Get<string>(); } set { Set(value); } }
		public IEmployee RecordedBy { get { return Get<IEmployee>(); } set { Set(value); } }
		public DateTime RecordedDate { get { return Get<DateTime>(); } set { Set(value); } }
		public string RecordedVersion { get { return Get<string>(); } set { Set(value); } }
		public IProblemResolution Resolution { get { return Get<IProblemResolution>(); } set { Set(value); } }
		public DateTime ResolutionDate { get { return Get<DateTime>(); } set { Set(value); } }
		public string ResolutionVersion { get { return Get<string>(); } set { Set(value); } }
		public IEmployee ResolvedBy { get { return Get<IEmployee>(); } set { Set(value); } }

		#region Methods

		public Result AddReviewProblem()
		{
			return Add();
		}

		/// <summary>
		/// Only forwards to the base Update. The problem must already carry its key.
		/// </summary>
		public Result UpdateReviewProblem()
		{
			return Update();
		}

		public Result DeleteReviewProblem()
		{
			return Delete();
		}

		// Everything but the key and the review; the referenced rows are read anew, so that a copy's
		// code violation can be changed without changing the original's.
		public Result CopyFrom(IReviewProblem other)
		{
			// GetType is called on each of the four references, so the source problem needs
			// CodeViolation, RecordedBy, Resolution and ResolvedBy all set. The dates, version
			// strings and comments are plain values and are assigned as they are.
			CodeViolation = Reread(other.CodeViolation);
			Comments = other.Comments;
			RecordedBy = Reread(other.RecordedBy);
			RecordedDate = other.RecordedDate;
			RecordedVersion = other.RecordedVersion;
			Resolution = Reread(other.Resolution);
			ResolutionDate = other.ResolutionDate;
			ResolutionVersion = other.ResolutionVersion;
			ResolvedBy = Reread(other.ResolvedBy);
			return Result.Success;
		}

		/// <summary>
		/// Builds a second component of the same runtime type as 'other', for this problem's user,
		/// and gives it other's key. The reread row then belongs to this problem alone, not to the
		/// source.
		/// </summary>
		private T Reread<T>(T other) where T : class, IComponent
		{
			var comp = (T)ServerApplication.NewComponent(other.GetType(), CurrentUser);
			comp.Key = other.Key;
			// The Result of LoadByKey is dropped. A key with no row still gives a component
			// carrying that key, and CopyFrom still returns Success.
			comp.LoadByKey();
			return comp;
		}

		/// <summary>
		/// Each of the three transaction methods returns Success unconditionally once the Database
		/// call comes back. A failure would reach the caller only as an exception.
		/// </summary>
		public Result BeginTransaction()
		{
			Database.BeginTransaction();
			return Result.Success;
		}

		public Result CommitTransaction()
		{
			Database.CommitTransaction();
			return Result.Success;
		}

		public Result RollBackTransaction()
		{
			Database.RollBackTransaction();
			return Result.Success;
		}

		#endregion
	}

	#endregion

	#region IReviewProblemCollection

	public interface IReviewProblemCollection : IComponentCollection<IReviewProblem>
	{
		Result ManageBulkAddReviewProblems();
		Result ManageBulkUpdateReviewProblems();
	}

	#endregion

	#region ReviewProblemCollection

	public class ReviewProblemCollection : ComponentCollection<IReviewProblem>, IReviewProblemCollection
	{
		public Result ManageBulkAddReviewProblems()
		{
			Result result = Result.Success;
			// Each added problem is read back, with the code violation it names.
			foreach (IReviewProblem problem in this)
			{
				// A failed add goes into the total as it is, and that problem is not read back.
				// The loop still goes on to the next problem.
				Result added = problem.AddReviewProblem();
				if (added.IsSuccess)
				{
					// The reload's outcome is joined to the add's, so a problem that saved but
					// could not be read back still counts against the total.
					added += problem.LoadByKey();
				}
				result += added;
			}
			return result;
		}

		public Result ManageBulkUpdateReviewProblems()
		{
			Result result = Result.Success;
			foreach (IReviewProblem problem in this)
			{
				// Every problem is updated even after one fails. The caller gets all outcomes
				// joined with +=.
				result += problem.UpdateReviewProblem();
			}
			return result;
		}
	}

	#endregion

	#region IProblemResolution

	public interface IProblemResolution : IComponent
	{
		string Code { get; set; }
		string Description { get; set; }
	}

	#endregion

	#region ProblemResolution

	public class ProblemResolution : BusinessComponent, IProblemResolution
	{
		/// <summary>
		/// Resolutions are found by their Code rather than by a numeric key column.
		/// </summary>
		public override string KeyName
		{
			get { return "Code"; }
		}

		public string Code { get { return Get<string>(); } set { Set(value); } }
		public string Description { get { return Get<string>(); } set { Set(value); } }
	}

	#endregion
}
