/*
 * Runs a modal popup page for editing one review problem, in add or update mode. Either InitView
 * overload stores the mode and a key in state, registers the review and a problem component in
 * CompList and opens the popup. OnProblemSave reads the mode back. It either appends the problem
 * to the review's collection or returns the edited copy through CloseModalView. The cancel and
 * save paths clear CompList before closing.
 */
using System;
using System.Web.UI.WebControls;
using System.Resources;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Security;
using Welririx.UI.Utility;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Threading.Messages;
using Welririx.Threading.Messages.Common;
using Welririx.CDR.Common;

namespace Welririx.CDR.Project
{   
	// This is a ChildVisualApplet class that encapsulates an add/update function. 

	public class ProjReviewProblemGroupApplet : Welririx.UI.Web.ChildVisualApplet
	 {
		private const string m_Problem			= "ReviewProblem";
		private const string m_Review				= "Review";
		private const string DUMMYKEY			= "DummyKey";

		public ProjReviewProblemGroupApplet()
		{
		}

		protected override string PageUrl
		{
			get
			{
				return this.PagePath + "/ProjReviewProblem.aspx";
			}
		}

		/// <summary>
		/// Session key for the control that started a lookup popup. PopupClosed reads it and
		/// removes it.
		/// </summary>
		protected string SessionPopupSource
		{
			get
			{
				return VContext.InstanceId+"_SOURCE";
			}
		}


		//Handles the event when cancel button is clicked on the problem screen  
		public Result OnCloseProblem()
		{
			Result result = Result.Success;
			// Empties CompList before closing so no components are kept after the popup.
			this.CompList.Clear();
			result = CloseModalView(true);
			return result;
		}


		protected override Result InitialLoad()
		{
			Result	result = Result.Success;

			// Exceptions are shown in an error box rather than thrown, and result stays Success.
			try
			{
				result = base.InitialLoad();
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return result;
		}	


		public Result InitView(IReview oReview, int dProblemKey)
		{
			Result	result = Result.Success;

			try
			{
				// Add mode stores the caller's key in DUMMYKEY. OnProblemSave later gives that key
				// to the new problem.
				SaveStateValue("CurrentMode", "Add");
				SaveStateValue(DUMMYKEY, dProblemKey);

				
				CompList.Add(oReview,m_Review);

				IReviewProblem	oProblem = (IReviewProblem) ServerApplication.NewComponent("Welririx.CDR.Project.ReviewProblem", null, this.CurrentUser);

				if (oProblem != null)
				{
					CompList.Add(oProblem, m_Problem);
				}

				// Popup the applet.
				result = OpenModalWindow(this.PageUrl, 700, 636, "Problem");

			}
			catch (Exception ex)
			{
				this.OpenErrorBox(ex);
			}

			return result;
		}

		//Use this overloaded method to open the applet in update mode

		public Result InitView(IReview oReview, IReviewProblem oProblemCopy)
		{
			Result	result = Result.Success;

			try
			{
				SaveStateValue("CurrentMode", "Update");				
			
				CompList.Add(oReview, m_Review);
				
				// With a null copy, nothing is registered as the problem and DUMMYKEY keeps its
				// earlier value.
				if (oProblemCopy != null)
				{
					SaveStateValue(DUMMYKEY, oProblemCopy.ReviewProblemKey);
					CompList.Add(oProblemCopy, m_Problem);
				}
				// Popup the applet.
				result = OpenModalWindow(this.PageUrl, 700, 636, "Problem");

			}
			catch (Exception ex)
			{
				this.OpenErrorBox(ex);
			}

			return result;
		}



		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue("CurrentMode");
			ClearStateValue(SessionPopupSource);
			ClearStateValue(DUMMYKEY);
		}

		protected override Result SetDefaultValues()
		{
			Result	result = Result.Success;

			try
			{
				// Defaults are an empty mode and key 1. An empty mode later takes the update path
				// in OnProblemSave.
				SaveStateValue("CurrentMode", "");		
				SaveStateValue(DUMMYKEY,1);
			
		
				result = base.SetDefaultValues();

				if (this.CompList != null)
				{
					this.CompList.Clear();
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return result;
		}


		public Result OnProblemSave()
		{
			Result				result = Result.Success;
			IReview			 oReview		=(IReview)CompList.GetByID(m_Review);
			IReviewProblem	oProblem	=(IReviewProblem)CompList.GetByID(m_Problem);

			// Nothing is saved unless the review is registered and the page controls validate. In
			// that case the method returns Success.
			if(oReview!=null&&ValidatePageControls())
			{
			
				string sCurrMode = (string) this.GetStateValue("CurrentMode");


				if(sCurrMode=="Add")
				{
					// For example, InitView(review, 5) makes the new problem's key 5 before it
					// joins review.ReviewProblems.
					oProblem.ReviewProblemKey =(int)GetStateValue(DUMMYKEY);
					oReview.ReviewProblems.Add(oProblem);

					if (result.IsSuccess)
					{
						CompList.Clear();
						result = CloseModalView(true,true);		
					}
				}
				else
				{

					if (result.IsSuccess)
					{
						CompList.Clear();
						// The update path returns the edited problem to the opener and does not
						// add it to the review here.
						result = CloseModalView(oProblem);		
					}
				}

				
			}

			return result;

		}


		public Result PopupClosed(params object[] info)
		{
			// Acts only when the first argument is a GridState and a source control was stored in
			// session. The session entry is removed so it is used once, and a non-null selected
			// key is written into that control as a string.
			if (info != null && info.Length > 0 && info[0] is GridState)
			{
				if (VContext.Session[SessionPopupSource] != null)
				{
					string srcControl = (string)VContext.Session[SessionPopupSource];
					VContext.Session.Remove(SessionPopupSource);

					GridState gs = info[0] as GridState;
					if (gs.SelectedKey != null)
						return SetControlValue(srcControl, Converter.CastToString(gs.SelectedKey));
				}
			}

			return Result.Success;
		}

	}
}
