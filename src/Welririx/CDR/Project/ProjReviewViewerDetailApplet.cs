/*
 * Loads one review detail, opens its viewer page, and controls the save buttons, the comments
 * control and the agency extension controls through two access checks. InitView loads the detail
 * by key and stores it in CompList under m_REVIEWDETAIL_ID. InitialLoad, the previous/next
 * handlers, the tab rules and OnSave all read it back from CompList by that ID. A session entry
 * keyed by the instance ID plus "_SOURCE" holds the source ID while the base navigation handlers
 * run, and is removed afterwards and on cleanup.
 */
using System;
using System.Collections;

using Welririx.Core;
using Welririx.Core.Messages;
using Welririx.Core.Business;
using Welririx.Core.Persistence;
using Welririx.Core.BaseComponents;
using Welririx.Core.QueryControlsVisitor;
using Welririx.Security;
using Welririx.Security.Policy;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

using Welririx.Core.AccessControl;
using Welririx.Core.UserManagement.UserComponents;
using Welririx.Core.UserManagement;
using System.Collections.Generic;


namespace Welririx.CDR.Project
{
	/// <summary>
	///  Viewer applet for a single review detail.
	/// </summary>
	public class ProjReviewViewerDetailApplet : InfoViewerApplet
	{								 
		#region private members
		private const string m_REVIEWDETAIL_ID  = "ReviewDetail";
		private const string NavBarSaveButton	= "NavBarSaveButton";
		private const string NavigationBarID = "nbDetail";
		private const string ReviewViewerDetailAppletMoniker = "Welririx.CDR.Project.ProjReviewViewerDetailApplet";
		private const string ReviewDetailMoniker = "Welririx.CDR.Project.ReviewDetail";

		// The following constants are for the navigation bar buttons' session identifiers.
		private const string SaveButtonSessionIdentifier	= "btnSave";
		private const string SaveCloseButtonSessionIdentifier	= "btnSaveClose";
		#endregion
		#region Protected Members
		protected string SessionPopupSource
		{
			// The key is per applet instance: an instance ID of X gives "X_SOURCE", so separate
			// viewers use separate entries.
			get { return VContext.InstanceId + "_SOURCE";}	
		}

		#endregion		

		#region overrides
		public ProjReviewViewerDetailApplet( ) : base()
		{
		}

		protected override Result RetrieveStateSettings()
		{
			Result res = base.RetrieveStateSettings();	
			return res;
		}

		protected override void SaveStateSettings(bool final)
		{		
			base.SaveStateSettings(final);
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			if (this.SessionPopupSource != null)
			{
				// Drops any source ID a navigation handler left behind when this applet's state is
				// cleaned up.
				this.VContext.Session.Remove(this.SessionPopupSource);
			}			
		}

		private NavigationBar findNavBar(System.Web.UI.Control cont)
		{
			if (cont is NavigationBar)
			{
				return cont as NavigationBar;
			}

			if (cont.HasControls())
			{
				for (int i = 0; i < cont.Controls.Count; i++)
				{
					NavigationBar nb = findNavBar(cont.Controls[i]);
					if (nb != null)
						return nb;
				}
			}
			return null;
		}
		/*****************************************************
		 * InitView
		 * @param  reviewDetailKey int
		 * Returns Welririx.Core.Result
		 *		Result.Success if everything goes well
		 * Purpose: Loads the review detail by key and opens the viewer window.
		 * *****************************************************/
		public override Result InitView(object reviewDetailKey)
		{
			Result result = Result.Success;
			// The viewer is initialised with the key and ID before loading, even if the load below
			// later fails.
			InitInfoViewer(reviewDetailKey,m_REVIEWDETAIL_ID);
			try
			{
				IReviewDetail reviewDetail  = (IReviewDetail) NewComponent(ReviewDetailMoniker);
				if (reviewDetail != null)
				{
					// The key goes through its string form, so both the int 42 and the string "42"
					// give 42; non-numeric text throws FormatException, which the catch below
					// turns into an error result.
					reviewDetail.ReviewDetailKey = int.Parse(reviewDetailKey.ToString());
					result = reviewDetail.LoadByKey();
					// The detail is added to CompList and the window opened only after a
					// successful LoadByKey; a failed load result is returned with no window, and a
					// null from NewComponent returns Success with nothing opened.
					if (result.IsSuccess)
					{
						this.CompList.Add(reviewDetail,m_REVIEWDETAIL_ID);
						this.OpenWindow(PagePath + "/ProjReviewViewerDetail.aspx", 685, 536);
					}
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
				// After the error box is shown, the exception becomes an error Result with code
				// 1004, so the caller sees the failure.
				result = new Result(1004, ResultSeverity.Error, e.Message, e);
			}
			return result;
		}

		protected override Result InitialLoad()
		{
			//Set the access level of what is visible/enabled based on the reviewdetail key passed in.
			Result result = Result.Success;
			try
			{
				IReviewDetail reviewDetail = (IReviewDetail) this.CompList.GetByID(m_REVIEWDETAIL_ID);
				// Save buttons are disabled exactly when the user lacks "Update" access to this
				// detail. Any exception is shown in a box, but base.InitialLoad still runs.
				result += DisableSaveButton(!HasAccess("Update", reviewDetail));
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			result += base.InitialLoad();
			return result;
		}

		private Result DisableSaveButton(bool disable)
		{
			Result result = Result.Success;

			// Save and Save&Close are always toggled together, through page commands that address
			// each button by its session identifier.
			result += Page.AddCommand(new CmdSetInternalButtonDisabled(SaveButtonSessionIdentifier, disable));
			result += Page.AddCommand(new CmdSetInternalButtonDisabled(SaveCloseButtonSessionIdentifier, disable));
			return result;
		}

		public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
		{
			Result result = Result.Success;
			IReviewDetail reviewDetail = (IReviewDetail) this.CompList.GetByID(m_REVIEWDETAIL_ID);
			if (reviewDetail != null)
			{	
				// Agency children are removed, and the screen refreshed below, only when val has
				// non-empty text; null or "" skips both.
				if (val != null && val.ToString().Length > 0)
				{
					result += reviewDetail.RemoveAgencyChildren();
				}
				// The source ID is stored just for the base call. It is removed at the end even
				// when the detail is missing from CompList.
				this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;
				result += base.InfoPreviousButtonClicked(val, windowClosed);
				// After a successful move, the details tab, the comments visibility and the save
				// buttons are recomputed using the reviewDetail reference fetched before the base
				// call.
				if (val != null && val.ToString().Length > 0 && result.IsSuccess)
				{
					Rule_swpDetails();
					OnSelectComments();
					result += DisableSaveButton(!HasAccess("Update", reviewDetail));
				}
			}
			if (this.SessionPopupSource != null)
			{
				this.VContext.Session.Remove(this.SessionPopupSource);
			}			
			return result;
		}
		/// <summary>
		/// Same sequence as InfoPreviousButtonClicked, but it calls base.InfoNextButtonClicked.
		/// </summary>
		public override Result InfoNextButtonClicked(object val, bool windowClosed )
		{
			Result result = Result.Success;
			IReviewDetail reviewDetail = (IReviewDetail) this.CompList.GetByID(m_REVIEWDETAIL_ID);
			if (reviewDetail != null)
			{
				if (val != null && val.ToString().Length > 0)
				{
					result += reviewDetail.RemoveAgencyChildren();
				}
				this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;
				result += base.InfoNextButtonClicked(val, windowClosed);
				if (val != null && val.ToString().Length > 0 && result.IsSuccess)
				{
					Rule_swpDetails();
					OnSelectComments();
					result += DisableSaveButton(!HasAccess("Update", reviewDetail));
				}
			}
			if (this.SessionPopupSource != null)
			{
				this.VContext.Session.Remove(this.SessionPopupSource);
			}			
			return result;
		}
		
		#endregion
		#region Event handler

		/// <summary>
		/// Grants access only if both paths pass. The first is the user's path for the detail
		/// type's access item, with its last element replaced by accessRight, so [..., X] becomes
		/// [..., "Update"]. The second is fixed: CDR/Project/Status Codes/Review/Review
		/// Detail/accessRight/Status/status code. If the path lookup fails, a message box is shown
		/// and false is returned.
		/// </summary>
		public bool HasAccess(string accessRight, IReviewDetail dtl)
		{
			bool hasAccess = false;
			IList<string> accessPath;
			IList<string> customAccessPath = new List<string>();
			customAccessPath.Add("CDR");
			customAccessPath.Add("Project");
			customAccessPath.Add("Status Codes");
			customAccessPath.Add("Review");
			customAccessPath.Add("Review Detail");
			customAccessPath.Add(accessRight);
			customAccessPath.Add("Status");
			// Walks detail, review, project application and status; a null anywhere in that chain
			// throws.
			customAccessPath.Add(dtl.Review.ProjectApplication.ProjectApplicationStatus.Code);

			Result result = CurrentUser.GetAccessPath(dtl.ReviewDetailType.AccessItem.AccessId, out accessPath);
			if (result.IsSuccess)
			{
				// An empty path would make i equal -1, and RemoveAt would throw
				// ArgumentOutOfRangeException.
				int i = accessPath.Count-1;
				accessPath.RemoveAt(i);
				accessPath.Add(accessRight);

				if (CurrentUser.HasAccess(accessPath) && CurrentUser.HasAccess(customAccessPath) )
				{
					hasAccess = true;
				}
			}
			else
			{
				OpenMessageBox("There was a problem getting the access id from the review detail type. "+result.Description);
			}
			return hasAccess;
		}
		/*****************************************************
		 * Rule_swpDetails
		 * @param
		 * Returns
		 *	Result
		 * Purpose: Load Details tab
		 * *****************************************************/

		public Result Rule_swpDetails()
		{
			Result result = Result.Success;	
			string detailsTabID = "tbDetail";			
			// Fills tab tbDetail of the decorated tpViewerDetail container; agency extensions are
			// considered only if this succeeds.
			result += FillTab(GetDecoratedName("tpViewerDetail"),detailsTabID,PagePath + "/ProjReviewViewerDetailsTab.ascx"); 
			if (result.IsSuccess)
			{
				//Get reference to review detail for use in security checks.
				IReviewDetail dtl = (IReviewDetail) this.CompList.GetByID(m_REVIEWDETAIL_ID);
				//Load Agency Customs tab at runtime
				if (dtl.ReviewDetailType.ClassName.Length > 0)
				{
					AgencyPageExtensionColl pageExtColl;
					ArrayList pageExtParms= new ArrayList();				
					pageExtParms.Add(dtl.ReviewDetailType.ClassName);
					if (HasAccess("View", dtl))
					{
						// Assignment, not +=, so this result replaces the FillTab result.
						result = ServerApplication.GetPageExtensionCollection(pageExtParms, out pageExtColl);
						if (pageExtColl != null)
						{
							// Extension controls go into UserControlUcc after it is tagged with
							// this instance's ID and this applet's moniker; if the control is not
							// found, the extensions are skipped without error.
							System.Web.UI.Control ucc = FindControl("UserControlUcc");
							if (ucc != null)
							{
								UserControlContainer ucContainer = ucc as UserControlContainer;
								ucContainer.AppletId = this.VContext.InstanceId;
								ucContainer.AppletMoniker = ProjReviewViewerDetailApplet.ReviewViewerDetailAppletMoniker;
								result += ServerControlUtils.AddPageExtensionCollection(pageExtColl, "ProjReviewViewerDetail.aspx", ucc);
							}
						}
					}
				}
			}
	
			return result;

		}

		public Result Rule_swpComments()

		{
			Result result = Result.Success;	
			string commentTabID = "tbComment";
			// Loads the comments tab into the same tpViewerDetail container as the details tab.
			result += FillTab(GetDecoratedName("tpViewerDetail"),commentTabID,PagePath + "/ProjReviewViewerDetailCommentsTab.ascx");
			return result;
		}

		public Result OnSelectComments()
		{
			Result result = Result.Success;

			IReviewDetail dtl = (IReviewDetail) this.CompList.GetByID(m_REVIEWDETAIL_ID);
			System.Web.UI.Control ctrl = FindControl("hcComments");

			// Three cases. If the control is found, its visibility is set directly. Otherwise it
			// is set by decorated name. If that name is null, the comments tab is filled and the
			// method calls itself again, discarding the retry's result.
			if (ctrl is HTMLComments)
			{
				HTMLComments comments = (HTMLComments) ctrl;
				comments.Visible = HasAccess("View", dtl);
			}
			else
			{
				string htmlCommentsDC = GetDecoratedName("hcComments");
				if (htmlCommentsDC != null)
				{
					result += SetControlAttribute(htmlCommentsDC,"visible", HasAccess("View", dtl));
				}
				else
				{
					Rule_swpComments();
					OnSelectComments();
				}
			}
			return result;
		}

		#region event- OnClickSaveAndClose
		public Result OnClickSaveAndClose()
		{
			Result result = Result.Success;		
			// The "Save&Close" marker tells OnSave to close the modal view after a successful
			// save.
			result += OnSave(new object[1]{"Save&Close"});
			return result;
		}
		#endregion
		#region event- OnSave
		public Result OnSave(params object[] objValues)
		{
			Result result = Result.Success;
			// If page validation fails, nothing is saved and Success is returned.
			if (ValidatePageControls())
			{
				IReviewDetail dtl = (IReviewDetail) this.CompList.GetByID(m_REVIEWDETAIL_ID);
				if (dtl != null)
				{
					// Only a first argument equal to exactly "Save&Close" closes the view; any
					// other value or no argument just saves.
					String param  = NullDefault.StringDefault;
				
					if ( objValues != null && objValues.Length > 0 )
					{
						param = Converter.CastToString(objValues[0]);
					}
					// DefaultSaveRule runs only after a successful update, and its result replaces
					// the update's result; the view closes only if both succeed.
					result = dtl.UpdateReviewDetail();
					if (result.IsSuccess)
					{
						result =  DefaultSaveRule();
					}
					if (result.IsSuccess && param.Equals("Save&Close"))
					{
						result +=CloseModalView();
					}
				}
				// One message covers a failure in the update, the save rule or the close.
				if (!result.IsSuccess)
				{
					OpenMessageBox("Save Failed");
				}
			}
			return result;
		}
		#endregion
		#endregion



	}
}
