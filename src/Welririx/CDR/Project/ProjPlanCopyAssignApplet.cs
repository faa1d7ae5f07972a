using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Project
{
	/// <summary>
	/// Assigns a project review to a plan copy.
	/// </summary>
	public class ProjPlanCopyAssignApplet : Welririx.UI.Web.ChildVisualApplet
	{
		#region Constants
      
		private const string PROJREVIEW = "ProjReview";	
		private const string PLANCOPYREVIEW = "Welririx.CDR.Project.PlanCopyReview";	
		private const string m_InvalidCopyNumber = "Invalid Copy Number";

		#endregion 
      
	    #region WebFormDesigner Generated Code
		public ProjPlanCopyAssignApplet()
		{
		}

        protected override string PageUrl
        {
            get
            {
                return PagePath + "/ProjPlanCopyAssign.aspx";
            }
        }
        protected string SessionPopupSource
        {
            get 
            { 
                // The key includes the instance id, so two open instances of this applet keep
                // separate popup sources in the shared session.
                return VContext.InstanceId + "_SOURCE";
            }
        }
		#endregion

		#region State Methods

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			// Drop the popup source with the rest of this applet's state so a later instance
			// cannot reuse a stale control id.
			this.ClearStateValue(SessionPopupSource);
		}
		#endregion

		#region LifeCycleCalls

		/// <summary>
		/// Sets property and control acl configurations.
		/// </summary>
		/// <returns>A Result object.</returns>
		protected override Result SetDefaultValues()
		{		
			Result oResult = Result.Success;
			try
			{
				// If the base call throws, the error is shown and Success is still returned.
				oResult = base.SetDefaultValues();
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return oResult;

		}


		/// <summary>
		/// Opens the view.
		/// </summary>
		/// <param name="projReview">Object that must be cast to a valid IReview.</param>
		/// <returns>A Result object.</returns>
		public override Result InitView(object projReview)
		{		
			Result result = Result.Success;
			try
			{
				// Add the component to be used throughout the Applet
				this.CompList.Add((IReview)projReview, PROJREVIEW);
				//Open the window passing the required info to the .aspx
				if (result.IsSuccess)
				{				
					result = OpenModalWindow(this.PageUrl,300,146,"Assign Copy #");
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return result;
		}
		#endregion		

		//Custom Methods

        /// <summary>
        /// Called by Log button
        /// </summary>
        /// <param name="key">AppKey for the Log Applet</param>
		/// <returns>A Result object.</returns>
	    public Result OnLogHistory(object key)
        {
            Result result = Result.Success;

            result = CallChildApplet("Welririx.CDR.Project.ProjPlanCopyLogApplet", null, key);

            return result;
        }

        //Event Handler Methods
        /// <summary>
        /// Called when ProjPlanCopyPopup closes, sets the returned value into the source control
        /// </summary>
        /// <param name="info"></param>
		/// <returns>A Result object.</returns>
		public Result OnAssignPopupClosed(params object[] info)
		{		
			Result result = Result.Success;
			try
			{
				// Get the point of origin - always the current instance id
				if (info.Length > 0)
				{
                    // The first returned value goes into the control recorded in
                    // OnPlanCopyNoPopupRule; an empty info array leaves every control unchanged.
                    this.SetControlValue(this.VContext.Session[SessionPopupSource].ToString(), info[0].ToString());
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return result; 
		}

        /// <summary>
        /// Opens the plan copy popup for the loaded review; without a review it does nothing and
        /// returns Success.
        /// </summary>
        public Result OnPlanCopyNoPopupRule()
        {
            Result result = Result.Success;
            IReview oProjReview = (IReview)this.CompList.GetByID(PROJREVIEW);

            if (oProjReview != null)
            {
                // Remember which control opened the popup, so OnAssignPopupClosed knows where to
                // write the chosen value.
                this.VContext.Session[SessionPopupSource] = this.VContext.SourceID;
                result = CallChildApplet(
                    "Welririx.CDR.Project.ProjPlanCopyPopupApplet",
                    new EventDelegate(this.OnAssignPopupClosed),
                    new object[] {
                                oProjReview.ProjectApplication.PlanCopies,
                                oProjReview
                    }
                );
            }

            return result;
        }

		/// <summary>
		/// Called by the Save and Close button, dismisses the modal window.
		/// </summary>
		public void OnClose()
		{		
			
			//Clear the CompList to reduce the server/client states
			this.CompList.Clear();
			this.CloseView();
		}

		/// <summary>
        /// Called by the SaveWithResult button, calls the AssignReview method on a new PlanCopyReview
		/// </summary>
        /// <returns>A Result object.</returns>
        public Result OnSaveAssign()
		{		
			Result result = Result.Success;
			
			if (this.ValidatePageControls())
			{				
				//Get the Review Component
				IReview oProjReview = (IReview)this.CompList.GetByID(PROJREVIEW);
				if (oProjReview != null)
				{
					bool bFound = false;
					int intCopy = int.Parse(this.GetControlValue("ebCopyNo").ToString());
					//Loop through the Plan Copies associated with the Project
					foreach (IPlanCopy oProjCopy in oProjReview.ProjectApplication.PlanCopies)
					{
						//If the copy number retrieved from the page is the same, then assign a review to that copy
						if (oProjCopy.CopyNumber == intCopy)
						{
							bFound = true;
							//Create the review
							IPlanCopyReview oCopyReview = (IPlanCopyReview)this.NewComponent(PLANCOPYREVIEW);
							oCopyReview.PlanCopy = oProjCopy;
							oCopyReview.Review = oProjReview;

							//Assign the Review.						
							result = oCopyReview.AssignReview();
							if (result.IsSuccess)
							{
								// The assigned copy's PlanCopyKey is handed back to the caller of
								// this modal view.
								this.CloseModalView(new object[] {oProjCopy.PlanCopyKey});
							}
							// Only the first copy with a matching number is used. bFound is
							// already true here, so a failed assignment shows no invalid-number
							// message.
							break;
						}
					}
					// No copy on the project has the entered number.
					if (!bFound)
					{
						this.OpenMessageBox(m_InvalidCopyNumber);
					}					
				}
			}
			return result;
		}		
	}
}
