/*
 * Models a project application together with the status and process-state components it moves
 * through. LoadByID finds an application by its number and then loads it by key. AddReview and
 * ProcessNextState call LoadByID first whenever IsLoaded is false, so ApplicationNumber must be
 * set before either runs on a new component. AddReview accepts a review only if its type belongs
 * to the application's type. ProcessNextState moves to the next state of the same application type
 * in key order.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.AssetManagement;
using Welririx.Property;

namespace Welririx.CDR.Project
{
	#region IProjectApplication

	public interface IProjectApplication : IApplication, IComponent
	{
		int ProjectApplicationKey { get; set; }
		string ApplicationNumber { get; set; }
		string Description { get; set; }
		IApplicationType ApplicationType { get; set; }
		IProjectApplicationStatus ProjectApplicationStatus { get; set; }
		IProcessState ProcessState { get; set; }
		DateTime? ExpireDateTime { get; set; }
		double LinearFromFeet { get; set; }
		double LinearToFeet { get; set; }
		IAddress Address { get; set; }
		IParcel Parcel { get; set; }
		IProperty Property { get; set; }
		IAsset Asset { get; set; }
		bool IsLoaded { get; }
		IPlanCopyCollection PlanCopies { get; }
		IApplication Application { get; }
		IApplicationDetailCollection Details { get; }
		IReviewCollection Reviews { get; }

		Result LoadByID();
		Result AddReview(IReview review);
		Result DeleteReview(IReview review);
		Result ProcessNextState();
	}

	#endregion

	#region ProjectApplication

	public class ProjectApplication : BusinessComponent, IProjectApplication
	{
		public int ProjectApplicationKey { get { return Get<int>(); } set { Set(value); } }
		public string ApplicationNumber { get { return Get<string>(); } set { Set(value); } }
		public string Description { get { return Get<string>(); } set { Set(value); } }
		public IApplicationType ApplicationType { get { return Get<IApplicationType>(); } set { Set(value); } }
		public IProjectApplicationStatus ProjectApplicationStatus { get { return Get<IProjectApplicationStatus>(); } set { Set(value); } }
		public IProcessState ProcessState { get { return Get<IProcessState>(); } set { Set(value); } }
		public DateTime? ExpireDateTime { get { return Get<DateTime?>(); } set { Set(value); } }
		public double LinearFromFeet { get { return Get<double>(); } set { Set(value); } }
		public double LinearToFeet { get { return Get<double>(); } set { Set(value); } }
		public IAddress Address { get { return Get<IAddress>(); } set { Set(value); } }
		public IParcel Parcel { get { return Get<IParcel>(); } set { Set(value); } }
		public IProperty Property { get { return Get<IProperty>(); } set { Set(value); } }
		public IAsset Asset { get { return Get<IAsset>(); } set { Set(value); } }

		/// <summary>
		/// True only for a component that has a key and is not new; AddReview and ProcessNextState
		/// load by number when it is false.
		/// </summary>
		public bool IsLoaded
		{
			get { return HasKey(Key) && !IsNew; }
		}

		// A project application is the CDR application of the same key.
		public int ApplicationKey
		{
			get { return ProjectApplicationKey; }
		}

		public IApplication Application
		{
			// Returns the same object, so the application view and the project view share their
			// values.
			get { return this; }
		}

		#region Children

		public IApplicationDetailCollection Details
		{
			get { return Children<IApplicationDetailCollection>("ProjectApplication"); }
		}

		public IReviewCollection Reviews
		{
			get { return Children<IReviewCollection>("ProjectApplication"); }
		}

		public IPlanCopyCollection PlanCopies
		{
			get { return Children<IPlanCopyCollection>("ProjectApplication"); }
		}

		#endregion

		#region Methods

		// Loads the application whose number ApplicationNumber holds.
		public Result LoadByID()
		{
			// Copied into a local so that the query filter captures a plain string, not a property
			// read from this component.
			string applicationNumber = ApplicationNumber;
			var all = (IProjectApplicationCollection)ServerApplication.NewComponent(typeof(IProjectApplicationCollection), CurrentUser);
			var ops = new DBOperativeCollection();
			// Both sides are trimmed and compared without case, so " ab-12 " matches "AB-12"; a
			// null number is compared as an empty string.
			ops.Add<IProjectApplication>(a => string.Equals(a.ApplicationNumber.Trim(), (applicationNumber ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
			Result result = all.Load(ops);
			// On a failed load or no match, the result is returned unchanged and Key is not
			// touched.
			if (!result.IsSuccess || result.IsNoDataFound)
			{
				return result;
			}
			// If several applications match after trimming and case folding, the first one loaded
			// supplies the key.
			Key = all[0].Key;
			return LoadByKey();
		}

		// Stores the review under the next key; a review type the application type does not have fails with 3622004.
		public Result AddReview(IReview review)
		{
			Result result = Result.Success;
			if (!IsLoaded)
			{
				// Results are combined with +=, so a failed load makes result unsuccessful and the
				// method stops before the review-type check.
				result += LoadByID();
			}
			if (!result.IsSuccess)
			{
				return result;
			}
			int reviewType = review.ReviewType.ReviewTypeKey;
			int applicationType = ApplicationType.ApplicationTypeKey;
			var types = (IReviewTypeCollection)ServerApplication.NewComponent(typeof(IReviewTypeCollection), CurrentUser);
			var ops = new DBOperativeCollection();
			// HasKey(reviewType) is part of the filter, so a review with no type key matches
			// nothing and fails with 3622004 instead of passing.
			ops.Add<IReviewType>(t => HasKey(reviewType) && t.ReviewTypeKey == reviewType && t.ApplicationType.ApplicationTypeKey == applicationType);
			Result found = types.Load(ops);
			if (!found.IsSuccess || found.IsNoDataFound)
			{
				return new Result(3622004, ResultSeverity.Error, "The application type has no review type " + review.ReviewType.Code + ".");
			}
			// The parent is set before Add, so the stored review belongs to this application.
			review.ProjectApplication = this;
			result += review.Add();
			// Marked assigned while it has an employee or a department, as AssignDepartment marks it.
			if (result.IsSuccess)
			{
				result += review.AssignDepartment(review.Department);
			}
			// Runs whether or not the add succeeded.
			ForgetChildren();
			return result;
		}

		public Result DeleteReview(IReview review)
		{
			// The review is deleted directly; unlike AddReview, this does not load the application
			// first.
			Result result = review.Delete();
			ForgetChildren();
			return result;
		}

		// Moves the application to the process state of its type that follows its current one (in key
		// order), and to that state's status; the last state stays.
		public Result ProcessNextState()
		{
			Result result = Result.Success;
			if (!IsLoaded)
			{
				result += LoadByID();
			}
			if (!result.IsSuccess)
			{
				return result;
			}
			int applicationType = ApplicationType.ApplicationTypeKey;
			int current = ProcessState.ProcessStateKey;
			var states = (IProcessStateCollection)ServerApplication.NewComponent(typeof(IProcessStateCollection), CurrentUser);
			var ops = new DBOperativeCollection();
			// Only states of this application type with a larger key are read. For example, with
			// state keys 1, 3, 5 and 8 and a current key of 3, the candidates are 5 and 8.
			ops.Add<IProcessState>(s => s.ApplicationType.ApplicationTypeKey == applicationType && s.ProcessStateKey > current);
			var sorts = new DBOperativeCollection();
			// This sort on ProcessStateKey makes states[0] the nearest later state, 5 in the
			// example above; without it the load order would decide.
			sorts.Add(new IDOperativeByCommonID("CDR.Project", "ProcessState.ProcessStateKey"));
			Result found = states.Load(null, ops, sorts);
			if (!found.IsSuccess || found.IsNoDataFound)
			{
				// If no later state exists, the method returns Success and leaves state, status
				// and the stored row as they are; a failed load is returned as it is.
				return found.IsSuccess ? Result.Success : found;
			}
			ProcessState = states[0];
			// The status comes from the new state, so state and status change together in a single
			// Update.
			ProjectApplicationStatus = states[0].ProjectApplicationStatus;
			return Update();
		}

		#endregion
	}

	#endregion

	#region IProjectApplicationCollection

	public interface IProjectApplicationCollection : IComponentCollection<IProjectApplication>
	{
	}

	#endregion

	#region ProjectApplicationCollection

	public class ProjectApplicationCollection : ComponentCollection<IProjectApplication>, IProjectApplicationCollection
	{

	}

	#endregion

	#region IProjectApplicationStatus

	public interface IProjectApplicationStatus : IComponent
	{
		string Code { get; set; }
		string Description { get; set; }
	}

	#endregion

	#region ProjectApplicationStatus

	public class ProjectApplicationStatus : BusinessComponent, IProjectApplicationStatus
	{
		public override string KeyName
		{
			// Statuses are identified by their Code text, not by a numeric key.
			get { return "Code"; }
		}

		public string Code { get { return Get<string>(); } set { Set(value); } }
		public string Description { get { return Get<string>(); } set { Set(value); } }
	}

	#endregion

	#region IProcessState

	public interface IProcessState : IComponent
	{
		int ProcessStateKey { get; set; }
		string Description { get; set; }
		IApplicationType ApplicationType { get; set; }
		IProjectApplicationStatus ProjectApplicationStatus { get; set; }
	}

	#endregion

	#region ProcessState

	/// <summary>
	/// A process state belongs to one application type and names the status an application takes on
	/// when it reaches that state.
	/// </summary>
	public class ProcessState : BusinessComponent, IProcessState
	{
		public int ProcessStateKey { get { return Get<int>(); } set { Set(value); } }
		public string Description { get { return Get<string>(); } set { Set(value); } }
		public IApplicationType ApplicationType { get { return Get<IApplicationType>(); } set { Set(value); } }
		public IProjectApplicationStatus ProjectApplicationStatus { get { return Get<IProjectApplicationStatus>(); } set { Set(value); } }
	}

	#endregion

	#region IProcessStateCollection

	public interface IProcessStateCollection : IComponentCollection<IProcessState>
	{
	}

	#endregion

	#region ProcessStateCollection

	public class ProcessStateCollection : ComponentCollection<IProcessState>, IProcessStateCollection
	{

	}

	#endregion
}
