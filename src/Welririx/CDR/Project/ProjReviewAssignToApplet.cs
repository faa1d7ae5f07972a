/*
 * Assigns an employee and/or a department to several selected reviews at once. InitView takes an
 * ArrayList of review keys and opens the 575x465 "Assign Reviews" modal. The key list survives
 * between requests only through the state save and retrieve overrides, under "SelectedReviews".
 * SetDefaultValues empties CompList and adds one fresh Review that holds the assignee and
 * department entered on the page. OnAssignToSave loads each selected review and applies those
 * values according to the two checkboxes.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.ComponentModel;
using System.Collections;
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
	/// Summary description for ProjReviewAssignToApplet.
	/// </summary>
	public class ProjReviewAssignToApplet : Welririx.UI.Web.ChildVisualApplet
	{
		#region Constructor
		public ProjReviewAssignToApplet()
		{

		}
		#endregion

		#region Fields
		private const string m_ProjReview = "Review";
		private const string m_SelectedReviews = "SelectedReviews";
		/// <summary>
		/// Keys of the reviews to assign. Set by InitView and restored by RetrieveStateSettings;
		/// the cast there yields null when nothing was saved.
		/// </summary>
		private System.Collections.ArrayList m_ReviewArrayList;
		#endregion

		#region Properties
		protected override string PageUrl
		{
			get
			{
				return base.PagePath + "/ProjReviewAssignTo.aspx";
			}
		}
		#endregion

		# region  Inherited region


		protected override Result RetrieveStateSettings()
		{
			Result result = base.RetrieveStateSettings();
			m_ReviewArrayList = (ArrayList) GetStateValue(m_SelectedReviews);

			return result;
		}
		
		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
			SaveStateValue(m_SelectedReviews, m_ReviewArrayList);
		}
		
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			this.ClearStateValue(m_SelectedReviews);
		}
		
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			try
			{
				result = base.SetDefaultValues();
				
				if (CompList != null)
				{
					// Clearing first leaves the new blank review as the only component, under
					// "Review".
					CompList.Clear();
				}
				
				IReview projReview = (IReview) Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.Project.Review", null, CurrentUser);
				
				if (projReview != null)
				{
					CompList.Add(projReview, m_ProjReview);
				}
			}
			catch (Exception e)
			{
				base.OpenErrorBox(e);
			}
			return result;
		}
		#endregion

		#region Interface Methods

		public override Result GetMainBusObjPageCollection(out Welririx.UI.Web.BusObjPageCollection BusObjColl)
		{
			BusObjColl = new Welririx.UI.Web.BusObjPageCollection();
			// Binds the page to the component stored under "Review", so the page's fields belong
			// to that holder review.
			BusObjColl.Add(new Welririx.UI.Web.BusObjPageItem("ProjReviewAssignTo.aspx", "Welririx.CDR.Project.ProjectApplication", m_ProjReview));

			return Result.Success;
		}

		/// <summary>
		/// This method Open the Assign To popup Box.
		/// </summary>
		/// <param name="objKeys"></param>
		/// <returns></returns>
		public override Result InitView(object objKeys)
		{
			Result result = Result.Success;

			// A null key list opens nothing and returns Success.
			if (objKeys != null)
			{
				try
				{
					// A value that is not an ArrayList throws here; the exception is caught and
					// shown in the error box.
					m_ReviewArrayList = (ArrayList)objKeys;

					if (result.IsSuccess)
					{
						result = base.OpenModalWindow(PagePath + "/ProjReviewAssignTo.aspx", 575, 465, "Assign Reviews");

					}
					else
					{
						throw (new Exception(result.Description));
					}
				}
				catch (System.Exception e)
				{
					base.OpenErrorBox(e);
				}
			}
			return result;
		}

		/// <summary>
		/// Close the Assin To popupBox.
		/// </summary>
		public void OnAssignToCancel()
		{
			// Components are dropped before closing, so nothing entered is kept.
			CompList.Clear();
			CloseView();
		}

		/// <summary>
		/// Save Assign To fields in all selected Project Reviews.
		/// </summary>
		/// <returns></returns>
		public Result OnAssignToSave()
		{
			Result result = Result.Success;
			IReview projReview = (IReview) CompList.GetByID(m_ProjReview);
			// A single instance is reused for every key; each LoadByKey replaces the previous
			// review's data.
			IReview projReviewNewInstance = (IReview)NewComponent("Welririx.CDR.Project.Review");
			bool assigned = false;
			if (ValidatePageControls() && projReview != null && projReviewNewInstance != null)
			{
				foreach (object reviewKey in m_ReviewArrayList)
				{					
						// Once a step fails, later keys are skipped but earlier ones keep their
						// assignment. With keys [5, 8, 9], if loading 8 fails, 5 stays assigned
						// and 9 is untouched.
						if (result.IsSuccess && (projReviewNewInstance != null))
						{
							projReviewNewInstance.ReviewKey = (int)reviewKey;
							
							result += projReviewNewInstance.LoadByKey();
							
							if(result.IsSuccess)
							{ 
							if ((bool) GetControlValue("cbAssignToEmp"))
							{
								// Every selected review receives the same employee and department,
								// taken from the holder review the page edited.
								result = projReviewNewInstance.AssignReview(projReview.AssignedTo);
								assigned = true;
							}
	                      
							if (result.IsSuccess)
							{
								if ((bool) GetControlValue("cbAssignToDepartment"))
								{
									result = projReviewNewInstance.AssignDepartment(projReview.Department);
									assigned = true;
								}								
							}

							}
						}
				}
				if (result.IsSuccess)
				{

					// With neither checkbox ticked nothing is assigned: no message is shown, the
					// view stays open, and Success is returned.
					if(assigned)
					{
					base.OpenMessageBox("Reviews assigned successfully");
					base.CloseView();
				}
				}
			}
			return result;
		}
		#endregion Interface Methods

	}
}
