/*
 * Drives a modal page that checks a plan copy out to the person a review is assigned to. InitView
 * loads the plan copy by key and, only when it is found, stores it and the given review in
 * CompList under fixed IDs before opening the page. InitialLoad then stamps both of the plan
 * copy's dates with the current time. OnSavePlanCopy reads both components back, copies the
 * review's assignee onto the plan copy and checks it out. On success it closes the modal and
 * returns the plan copy key.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Document = Welririx.Document;
using Welririx.Resources;
using Welririx.Web.NetControls;
using Env = Welririx.Core.Environment;

namespace Welririx.CDR.Project
{
	/// <summary>
	/// Summary description for ProjPlanCopyReviewerCheckOutApplet.
	/// </summary>
	public class ProjPlanCopyReviewerCheckOutApplet : Welririx.UI.Web.ChildVisualApplet
	{
		#region Fields
		private const string WINDOW_TITLE = "Reviewer Check Out Plan Copy";

		/// <summary>
		/// CompList IDs shared by InitView, InitialLoad and OnSavePlanCopy; the lookups return
		/// nothing unless InitView stored components under these exact strings.
		/// </summary>
		private const string PLANCOPY = "PlanCopy";
		private const string PLANCOPYMONIKER = "Welririx.CDR.Project.PlanCopy";
		private const string REVIEW = "Review";
		#endregion

		#region Constructor
		public ProjPlanCopyReviewerCheckOutApplet()
		{

		}
		#endregion

		#region Properties
		# region VChannel
		/// <summary>
		/// Property which returns the popup page URL.
		/// </summary>
		protected override string PageUrl
		{
			get 
			{
				return base.PagePath + "/ProjPlanCopyReviewerCheckOut.aspx";
			}
		}
		#endregion Visual

		#region States
		/// <summary>
		/// Session key is prefixed with the instance ID, so each applet instance gets its own
		/// entry; CleanUpStateSettings clears it.
		/// </summary>
		protected string SessionPopupSource
		{
			get
			{
				return VContext.InstanceId +"_SOURCE";
			}
		}
		#endregion States
		#endregion

		# region Inherited Region (Vcontext)

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			this.ClearStateValue(SessionPopupSource);
		}

		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;

			try
			{
				result = base.SetDefaultValues();
			}
			catch(Exception exception)
			{
				base.OpenErrorBox(exception);
			}

			return result;
		}

		protected override Result InitialLoad()
		{
			Result result = Result.Success;

			result = base.InitialLoad();

			// The plan copy may be missing from CompList, for example when InitView's load found
			// no data, so the date stamping is skipped.
			IPlanCopy planCopy = (IPlanCopy)CompList.GetByID(PLANCOPY);
			if(planCopy != null)
			{
				// Both dates get the same current time, so the form opens with the location and
				// status times in step.
				planCopy.CurrentLocationDateTime = System.DateTime.Now;
				planCopy.CopyStatusDateTime = System.DateTime.Now;
			}

			return result;
		}

		#endregion  Inherited Region (Vcontext)

		#region Interface Methods

		/// <summary>
		/// The review is cast to IReview when stored; a wrong type throws, is caught and shown in
		/// the error box. Whatever result the failure left is returned.
		/// </summary>
		public Result InitView(object review, int planCopyKey)
		{
			Result result = Result.Success;

			try
			{
				IPlanCopy planCopy = (IPlanCopy)NewComponent(PLANCOPYMONIKER);
				
				if(planCopy != null)
				{
					planCopy.PlanCopyKey = planCopyKey;
					result = planCopy.Load();

					// A load that succeeds but finds no row is not treated as an error. No
					// components are stored, no window opens, and the Load result is returned as
					// is.
					if(result.IsSuccess && result.IsNoDataFound == false)
					{
						CompList.Add(planCopy, PLANCOPY);
						CompList.Add((IReview)review, REVIEW);
						result = OpenModalWindow(PageUrl,650,361, WINDOW_TITLE);
					}
				}
			}
			catch(Exception ex)
			{
				base.OpenErrorBox(ex);
			}

			return(result);
		}

		public Result OnSavePlanCopy()
		{
			Result result = Result.Success;

			// If validation fails nothing is saved and Success is returned, which leaves the modal
			// open.
			if(ValidatePageControls())
			{
				try
				{
					IPlanCopy planCopy = (IPlanCopy)CompList.GetByID(PLANCOPY);
					IReview review = (IReview)CompList.GetByID(REVIEW);

					if(planCopy != null && review != null)
					{
						planCopy.Reviewer = review.AssignedTo;
						// The status time takes whatever location time the page now holds, so the
						// two stamps agree after check-out.
						planCopy.CopyStatusDateTime = planCopy.CurrentLocationDateTime;
						result = planCopy.CheckOutToReviewer();

						if(result.IsSuccess)
						{
							// Only a successful check-out closes the modal; on failure it stays
							// open and the failing result goes back to the caller.
							base.CloseModalView(planCopy.PlanCopyKey);
						}
					}
				}
				catch(Exception ex)
				{
					base.OpenErrorBox(ex);
				}
			}
			
			return(result);
		}

		public Result OnClosePlanCopy()
		{
			Result result = Result.Success;

			result = CloseModalView();

			return(result);
		}

		#endregion Interface Methods
	}
}
