/*
 * Drives a tabbed viewer window for one project review record: it keeps the review and the
 * projects template setup as named components, opens the page, loads tab contents and moves
 * between records with next and previous. Each load or move recomputes what the current user may
 * see or do by pairing a path under the application type and review type with a path under the
 * application status. It hides, locks or re-shows fields by configured constraints for the
 * application's process state. Flags in applet state carry facts between calls, and
 * CleanUpStateSettings clears them. Child popups report back through callbacks that reload data
 * and refresh grids.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;

using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Attribute;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.AssetManagement;

namespace Welririx.CDR.Project
{
	/// <summary>
	/// Summary description for ProjReviewViewerApplet.
	/// </summary>
	public class ProjReviewViewerApplet : InfoViewerApplet
	{
		// constants for components
		private const string ApplicationDetailMoniker = "Welririx.CDR.Project.ApplicationDetail";
		/// <summary>
		/// These four monikers are passed to NewComponent and CallChildApplet. The two detail
		/// monikers create single application or review detail rows for adding and deleting. The
		/// two popup monikers open the pickers whose choices come back to
		/// OnApplicationDetailPopupClosed and OnReviewDetailPopupClosed.
		/// </summary>
		private const string ReviewDetailMoniker = "Welririx.CDR.Project.ReviewDetail";
		private const string ApplicationDetailsPopupAppletMoniker = "Welririx.CDR.Project.ProjApplicationDetailsPopupApplet";
		private const string ReviewDetailsPopupAppletMoniker = "Welririx.CDR.Project.ProjReviewDetailsPopupApplet";

		/// <summary>
		/// Resource key for the message that OnRecordResult shows when no history row is selected.
		/// </summary>
		private const string NoSelectedReviewsLocalizedKey = "NoSelectedReviews";

		//Change the name to the name of the component you want to access
		private const String m_REV = "Review";
		/// <summary>
		/// Keys under which SetDefaultValues registers components in CompList: m_REV names the
		/// review and m_TMPL the projects template setup. m_REV is also the literal "Review"
		/// segment inside every access path built in this class, so changing its text changes which
		/// access rights are checked.
		/// </summary>
		private const String m_TMPL = "TemplateSetup";

		// Move Actions
		private const int m_nActionAdd = 1;
		private const int m_nActionUpd = 2;

		private const string m_Asset = "Asset Management";

		/// <summary>
		/// A substring, not a full id, looked up with GetControlValContaining to reach the history
		/// grid state in OnRecordResult and OnRecordResultCallback.
		/// </summary>
		private const string HistoryGridKey = "historyGrid";


		#region Properties

		/// <summary>
		/// Session key scoped to this applet instance; for example, instance id "X" gives
		/// "X_SOURCE". The viewer and detail handlers store the source control id under it before
		/// opening a child, and CleanUpStateSettings removes it from the session.
		/// </summary>
		protected string SessionPopupSource
		{
			get
			{
				return VContext.InstanceId + "_SOURCE";
			}
		}

		/// <summary>
		/// True only when the template's ShowAsset flag for the projects family and a purchased
		/// asset management license are both true. The first read computes the value and caches it
		/// in applet state through the setter, so later reads skip loading the template.
		/// CleanUpStateSettings clears the cache, so the next read recomputes it.
		/// </summary>
		protected bool HasAsset
		{
			get
			{
				if (GetStateValue("HasAsset") == null)
				{
					// See if the user has access to this screen.
					Result res = Result.Success;

					// A separate template setup is loaded here just to read ShowAsset; the copy
					// registered under m_TMPL is not used for this.
					ITemplateSetup template = NewComponent<ITemplateSetup>();
					template.CDRProductFamily = CDRProductFamily.Projects;
					template.LoadByKey();

					// Set the has asset now. Cache it so loading the template setup each time isn't needed.
					HasAsset = template.ShowAsset && CurrentUser.HasPurchasedServerLicense(m_Asset);
				}
				// The unboxing cannot meet null here, because the branch above stores a bool
				// whenever the state value was missing.
				return (bool) GetStateValue("HasAsset");
			}
			set
			{
				SaveStateValue("HasAsset", value);
			}
		}

		/// <summary>
		/// Key of the review held in CompList under m_REV, or 0 when no review component is
		/// registered. It is passed to the plan copy child as the review to reset after navigation
		/// or result recording.
		/// </summary>
		public int ReviewKey
		{
			get
			{
				int rk = 0;
				if (CompList.GetById<IReview>(m_REV) != null)
				{
					IReview rev = CompList.GetById<IReview>(m_REV);
					if (rev != null)
					{
						rk = rev.ReviewKey;
					}
				}
				return rk;
			}
		}

		/// <summary>
		/// Application type and review type code joined as "type/code", for example "T/R".
		/// SetAccessFromReviewType and the next and previous handlers write it, and BaseAccessPath
		/// reads it. It is kept in applet state so it survives between requests.
		/// </summary>
		protected string CurrentRevType
		{
			get
			{
				return (string)GetStateValue("CurrentRevType");
			}
			set
			{
				SaveStateValue("CurrentRevType", value);
			}
		}

		/// <summary>
		/// A fixed name for this viewer's access type; it does not vary with the review.
		/// </summary>
		public string AccessType
		{
			get
			{
				return "ReviewViewer";
			}
		}

		/// <summary>
		/// Access path prefix for viewing the current review, built from CurrentRevType, or null
		/// before any type is stored. CurrentRevType must contain the slash of the "type/code"
		/// form. With "T/R" the result is "CDR/Project/Application Types/T/Review/R/View Review/".
		/// </summary>
		public string BaseAccessPath
		{
			get
			{
				if (CurrentRevType != null)
				{
					string typeGroup = CurrentRevType.Split('/')[0];
					string type = CurrentRevType.Split('/')[1];

					//Must be in the form "CDR/Project/Application Types/*/Review/*/View Review/"
					return "CDR/Project/Application Types/" + typeGroup + "/Review/" + type + "/View Review/";
				}
				return null;
			}
		}

		#endregion

		/// <summary>
		/// InitView opens this page in a 900 by 636 window; the path is relative to the applet's
		/// page path.
		/// </summary>
		protected override string PageUrl
		{
			get
			{
				return base.PagePath + "/ProjReviewViewer.aspx";
			}
		}

		/// <summary>
		/// Opens the edit page only when the user holds Update under both the application type and
		/// review type path and the status path for the application's current status. If either
		/// check fails, a localized no-access message box appears and the base edit handler is not
		/// called.
		/// </summary>
		public override Result InfoEditButtonClicked(string editID)
		{
			Result res = Result.Success;

			IReview rev = (IReview)CompList.GetByID(m_REV);

			bool accessValid = true;
			// Both arrays are path segments. The first walks application type, review type, View
			// Review and Update. The second walks the status codes branch and ends in the
			// application's status code, so a change of status alone can revoke editing.
			string[] typeAccessArray = { "CDR", "Project", "Application Types", rev.ProjectApplication.ApplicationType.ApplicationType, m_REV, rev.ReviewType.Code, "View Review", "Update" };
			string[] statusAccessArray = { "CDR", "Project", "Status Codes", m_REV, "View Review", "Update", "Status", rev.ProjectApplication.ProjectApplicationStatus.Code };

			accessValid = CurrentUser.HasAccess(typeAccessArray) && CurrentUser.HasAccess(statusAccessArray);

			//user can invoke edit page
			if (accessValid)
			{
				res = base.InfoEditButtonClicked(editID);
			}
			else
			{
				string localizedKey = "NoEditAccess";
				string msgText = base.LoadLocalString(localizedKey);
				res = OpenMessageBox(msgText);
			}
			return res;

		}

		/// <summary>
		/// First load of the viewer page. It binds this applet to the tabs it owns, loads the site
		/// and problems tab contents up front and applies tab and action button access from the
		/// review type. It then runs the base load and, when the review was opened from the status
		/// grid, hides next and previous. The other Rule_ methods in this class fill tabs through
		/// FillTab.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result res = Result.Success;

			// Marks the tab-loading phase; InitialLoad(string) checks this flag and skips its tab
			// swap step while it is set. The flag is cleared before base.InitialLoad, so calls
			// made during the base load take the normal path.
			SaveStateValue("InOriginalInitialLoad", true);

			ProjReviewViewer page = VContext.Page as ProjReviewViewer;

			TabPane tpCol = (TabPane)page.FindControl("tpApplInfo");

			// Assumes every child of tpApplInfo is a TabPage, because the result of the as-cast is
			// used without a null check.
			foreach(Control control in tpCol.Controls)
			{
				TabPage tp = control as TabPage;

				// Only tabs declared with this applet's moniker are bound to this instance and
				// loaded; each tab's Method names the rule it stands for.
				if (tp.Moniker == "Welririx.CDR.Project.ProjReviewViewerApplet")
				{
					tp.AppletId = VContext.InstanceId;
					switch (tp.Method)
					{
						case "Rule_swpSite":
							res = tp.LoadContent(base.PagePath + "/ProjReviewSiteTab.ascx");

							//If the user does not have permission to view assets, don't show the control.
							if (!HasAsset)
							{
								// Without asset permission, the asset box is hidden as soon as the
								// site tab content loads, before the site constraints are checked.
								EditBox ebAsset = FindControl<EditBox>(GetDecoratedName("ebAsset"));
								if (ebAsset != null)
								{
									ebAsset.Visible = false;
								}
							}

							// Applies the Site constraint for the current process state to the
							// site controls just loaded, adding its result to the tab load result.
							res += InitialLoadCheckConstraints("ProjReviewSiteTab");
							break;
						case "Rule_swpProblems":
							// The problems tab content is loaded up front with no further access
							// or constraint step.
							res = tp.LoadContent(base.PagePath + "/ProjReviewProblemsTab.ascx");
							break;
						default:
							break;
					}
				}
			}

			// Sets tab visibility and the record results action from the review and stores
			// CurrentRevType, while still inside the flagged phase.
			res += SetAccessFromReviewType();

			ClearStateValue("InOriginalInitialLoad");
			res += base.InitialLoad();

			//Check to see if hide the Next Previous Buttons
			if (res.IsSuccess && GetStateValue("IsCheckStatusGrid") != null)
			{
				// InitView(int) sets IsCheckStatusGrid when the source control id contains
				// "grevStatus". In that case the navigation buttons are hidden. After a successful
				// load the flag is cleared whether it was true or false, so it applies to one
				// opening only.
				if ((bool)GetStateValue("IsCheckStatusGrid"))
				{
					Button next = (Button)FindControl("btNext");
					Button prev = (Button)FindControl("btPrevious");
					if (next != null)
					{
						next.Visible = false;
					}
					if (prev != null)
					{
						prev.Visible = false;
					}
				}

				ClearStateValue("IsCheckStatusGrid");
			}

			return res;
		}

		/// <summary>
		/// Per-control initial load; it adds the tab swap step only when it is not running inside
		/// the flagged phase of InitialLoad().
		/// </summary>
		protected override Result InitialLoad(string id)
		{
			Result res = Result.Success;

			res += base.InitialLoad(id);

			if (GetStateValue("InOriginalInitialLoad") == null)
			{
				res += SetAccessOnTabSwap();
			}

			return res;
		}

		/// <summary>
		/// Sets IsZoomView to false when it is unset, because OnProjRecordResults unboxes it. The
		/// viewer page opens at 900 by 636 only when the template setup registered by
		/// SetDefaultValues is present; otherwise the method returns success without opening
		/// anything.
		/// </summary>
		public override Result InitView()
		{
			Result res = Result.Success;

			if (GetStateValue("IsZoomView") == null)
			{
				SaveStateValue("IsZoomView", false);
			}

			ITemplateSetup ts = (ITemplateSetup)CompList.GetByID(m_TMPL);

			if (ts != null)
			{
				res = OpenWindow(PageUrl, 900, 636);
			}

			return res;
		}

		/// <summary>
		/// Accepts a key that may arrive wrapped in an array. After UnwrapArray it is converted
		/// with Convert.ToInt32, so a numeric string such as "42" becomes 42.
		/// </summary>
		public override Result InitView(object key)
		{
			key = UnwrapArray(key);
			return InitView(Convert.ToInt32(key));
		}

		/// <summary>
		/// Opens the viewer on the review with the given primary key. The method turns the
		/// navigation buttons off when the parent is the plan tracking applet, initializes the
		/// viewer with the key, loads the review by that key and opens the window. It also records
		/// whether the viewer was opened from the status grid, for InitialLoad.
		/// </summary>
		public Result InitView(int nAPProjReviewKey)
		{
			Result res = Result.Success;

			if (ParentDelegate != null && ParentDelegate.AppletID.Contains("Welririx.CDR.PlanTrackingApplet"))
			{
				SaveStateValue("ShowNextPrevButton", false);
			}

			//Must be the primary key
			base.InitInfoViewer(nAPProjReviewKey, m_REV);

			// The review is loaded directly by the same key, so its type and status are set before
			// InitView() opens the page.
			IComponent rev = CompList.GetByID(m_REV);
			rev.PrimaryKey = nAPProjReviewKey;
			rev.LoadByKey();

			res = InitView();

			// A source id containing "grevStatus" marks an opening from the status grid;
			// InitialLoad reads this flag to hide next and previous.
			if(VContext.SourceID != null && VContext.SourceID.Contains("grevStatus"))
			{
				SaveStateValue("IsCheckStatusGrid", true);
			}
			
			return res;
		}

		/// <summary>
		/// Dispatches on the argument count. With no arguments or more than two, it behaves like
		/// InitView(): it sets the zoom default and opens the window. With one or two, the first is
		/// the review key as a string or an int, and an optional second bool sets IsZoomView. For
		/// example, ("42", true) stores zoom true and opens review 42. A null array falls back to
		/// InitView().
		/// </summary>
		public Result InitView(params object[] val)
		{
			Result res = Result.Success;

			if (val != null)
			{
				if (val.Length == 0 || val.Length > 2)
				{
					if (GetStateValue("IsZoomView") == null)
					{
						SaveStateValue("IsZoomView", false);
					}
					ITemplateSetup ts = (ITemplateSetup)CompList.GetByID(m_TMPL);

					if (ts != null)
					{
						res = OpenWindow(PageUrl, 900, 636);
					}
				}
				else
				{
					int nIndex;
					// Only a string is parsed; any other first argument is unboxed as int. A boxed
					// long therefore raises InvalidCastException, and a non-numeric string raises
					// FormatException.
					if (val[0].GetType() == typeof(string))
						nIndex = int.Parse((string)val[0]);
					else
						nIndex = (int)val[0];
					
					// With one argument, IsZoomView keeps its earlier value; InitView() later sets
					// it to false if it was never set.
					if (val.Length == 2)
					{
						if ((bool)val[1])
						{
							SaveStateValue("IsZoomView", true);
						}
						else
						{
							SaveStateValue("IsZoomView", false);
						}
					}

					res = InitView(nIndex);
				}
			}
			else
			{
				res = InitView();
			}

			return res;
		}

		/// <summary>
		/// After the base defaults succeed, registers an empty review under m_REV and a template
		/// setup loaded for the projects family under m_TMPL. Other methods fetch both by these
		/// keys. If the template cannot be created, InitView never opens the window.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result res = base.SetDefaultValues();

			if (res.IsSuccess)
			{
				CompList.Add("Welririx.CDR.Project.Review", m_REV);

				// Created for the current user and loaded with the projects product family as its
				// primary key.
				ITemplateSetup tpl = (ITemplateSetup)NewComponent("Welririx.CDR.TemplateSetup", Context.CurrentUser);
				if (tpl != null)
				{
					tpl.PrimaryKey = CDRProductFamily.Projects;
					tpl.LoadByKey();

					CompList.Add(tpl, m_TMPL);
				}
			}

			return res;
		}

		/// <summary>
		/// Declares the two pages, the parcel variant and the main viewer, that show the review
		/// under m_REV for the project application business object.
		/// </summary>
		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();
			BusObjColl.Add(new BusObjPageItem("ProjReviewViewerParcel.aspx", "Welririx.CDR.Project.ProjectApplication", m_REV));
			BusObjColl.Add(new BusObjPageItem("ProjReviewViewer.aspx", "Welririx.CDR.Project.ProjectApplication", m_REV));
			return Result.Success;
		}

		/// <summary>
		/// Moves to the next review. A non-string val is treated as the next review's key, and the
		/// review is reloaded first so the base handler and every access step below work on the new
		/// record. Each later step runs only while the result is still successful, so a failed load
		/// skips base navigation and all access updates.
		/// </summary>
		public override Result InfoNextButtonClicked(object val, bool windowClosed)
		{
			Result res = Result.Success;

			// A string val skips the reload and goes straight to the base handler.
			if (res.IsSuccess && (!(val is string)))
			{
				IReview rev = (IReview)CompList.GetByID(m_REV);
				if (rev != null)
				{
					// The cast assumes that a non-string val is a boxed int key.
					rev.ReviewKey = (int)val;
					res = rev.LoadByKey();

					// This first value uses the review type's application type;
					// SetAccessFromReviewType below rewrites it from the project application's
					// type.
					CurrentRevType = rev.ReviewType.ApplicationType.ApplicationType + "/" + rev.ReviewType.Code;
				}
			}

			if (res.IsSuccess)
			{
				// application NEXT button click
				res = base.InfoNextButtonClicked(val, windowClosed);
			}

			if (res.IsSuccess)
			{
				res += SetAccessFromReviewType();
			}

			if (res.IsSuccess)
			{
				// Re-evaluates field constraints for the new record's process state by queuing
				// client commands instead of changing server controls.
				res = InfoNextPrevCheckConstraints();
			}
			if (res.IsSuccess)
			{
				// If the plan copy child is open, it is told which review is now current.
				VisualDelegate dgtPlanCopy = FindChild("Welririx.CDR.AssignedPlanCopyApplet");
				if (dgtPlanCopy != null)
				{
					res += CallChildApplet(dgtPlanCopy, "ResetReview", new object [] {ReviewKey});
				}
			}
			if (res.IsSuccess)
			{
				// Attachment, application detail and review detail access depend on type and
				// status, so all three are recomputed for the new record.
				SetAccessOnAttachmentArea();
			}
			if (res.IsSuccess)
			{
				res = SetAccessOnApplicationDetailArea();
			}
			if (res.IsSuccess)
			{
				res = SetAccessOnReviewDetailArea();
			}
		
			return res;
		}

		/// <summary>
		/// Mirrors InfoNextButtonClicked step for step but calls the base previous handler; the two
		/// must be changed together.
		/// </summary>
		public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
		{
			Result res = Result.Success;

			if (res.IsSuccess && (!(val is string)))
			{
				IReview rev = (IReview)CompList.GetByID(m_REV);
				if (rev != null)
				{
					rev.ReviewKey = (int)val;
					res = rev.LoadByKey();

					CurrentRevType = rev.ReviewType.ApplicationType.ApplicationType + "/" + rev.ReviewType.Code;
				}
			}

			if (res.IsSuccess)
			{
				res = base.InfoPreviousButtonClicked(val, windowClosed);
			}

			if (res.IsSuccess)
			{
				res += SetAccessFromReviewType();
			}

			if (res.IsSuccess)
			{
				res = InfoNextPrevCheckConstraints();
			}

			if (res.IsSuccess)
			{
				VisualDelegate dgtPlanCopy = FindChild("Welririx.CDR.AssignedPlanCopyApplet");
				if (dgtPlanCopy != null)
				{
					res += CallChildApplet(dgtPlanCopy, "ResetReview", new object[] { ReviewKey });
				}
			}
			if (res.IsSuccess)
			{
				SetAccessOnAttachmentArea();
			}
			if (res.IsSuccess)
			{
				res = SetAccessOnApplicationDetailArea();
			}
			if (res.IsSuccess)
			{
				res = SetAccessOnReviewDetailArea();
			}

			return res;
		}

		/// <summary>
		/// Saves the review held under m_REV and, when the result is successful, queues the update
		/// success command. With no review registered the result stays successful, so the success
		/// command is still queued.
		/// </summary>
		public Result UpdateRule()
		{
			Result res = Result.Success;

			IReview rev = (IReview) CompList.GetByID(m_REV);

			if (rev != null)
			{
				res += rev.Update();
			}

			if (res.IsSuccess)
			{
				// Queued only after the update succeeds; a failed update returns its result
				// without this command.
				Page.AddCommand(new CmdUpdateRecordSuccess());
			}

			return res;
		}

		/// <summary>
		/// Handles deletion for the two detail grids itself and passes any other grid to the base.
		/// For each deleted key, it loads the detail and resolves its type's access item to an
		/// access path. The row is deleted only when the user holds Delete under that path and
		/// under the status path for the application's status; a refused row puts a validation
		/// message on the grid. The grid state is refreshed once after all keys.
		/// </summary>
		protected override Result DeleteGridRows(GridState gs)
		{
			Result res = Result.Success;

			// Grids are matched by substring, so decorated ids such as
			// "prefix_gridApplicationDetails" still match.
			if (gs.ID.IndexOf("gridApplicationDetails") != -1)
			{
				foreach (int key in gs.DeletedKeys)
				{
					IApplicationDetail deltd = (IApplicationDetail) NewComponent(ApplicationDetailMoniker);
					deltd.ApplicationDetailKey = key;
					res = deltd.LoadByKey();
					if (res.IsSuccess)
					{
						// The access item of the detail's type decides which access path governs
						// deleting it.
						int accessID = deltd.ApplicationDetailType.AccessItem.AccessId;

						// Access ids 0 and 1 are treated as having no usable access path, and the
						// delete is refused with a validation message.
						if (accessID != 0 && accessID != 1)
						{
							string path = "";
							Result pRes = CurrentUser.GetAccPath(accessID, ref path);
							if (pRes.IsSuccess)
							{
								// Drops the last path segment before /Delete is appended. For
								// example, "A/B/View" has its last slash at index 3, Remove(3, 5)
								// leaves "A/B", and the right checked is "A/B/Delete".
								int pLast = path.LastIndexOf("/");
								path = path.Remove(pLast, path.Length - pLast);

								// HaveAccRight receives the type-based path and the status-based
								// path; the status path ends in the application's current status
								// code.
								if (CurrentUser.HaveAccRight(path + "/Delete", "CDR/Project/Status Codes/Application Detail/Delete/Status/" + deltd.ProjectApplication.ProjectApplicationStatus.Code))
								{
									res += deltd.Delete();
								}
								else
								{
									base.SetValidationMessage(gs.ID, "User does not have access to delete " + deltd.ApplicationDetailType.Description + " application details.");
								}
							}
							else
							{
								// If the path cannot be resolved, a message box is shown and this
								// row is not deleted; the loop continues with the next key.
								base.OpenMessageBox("There was an error getting the access path from the access id.");
							}
						}
						else
						{
							base.SetValidationMessage(gs.ID, "User does not have access to delete " + deltd.ApplicationDetailType.Description + " application details.");
						}
					}
				}

				gs.Refresh(true);
			}
			else if (gs.ID.IndexOf("gridReviewDetails") != -1)
			{
				// Same flow as the application detail branch, using the review detail type's
				// access item and the review detail status path.
				foreach (int key in gs.DeletedKeys)
				{
					IReviewDetail deltd = (IReviewDetail) NewComponent(ReviewDetailMoniker);
					deltd.ReviewDetailKey = key;
					res = deltd.LoadByKey();
					if (res.IsSuccess)
					{
						int accessID = deltd.ReviewDetailType.AccessItem.AccessId;

						if (accessID != 0 && accessID != 1)
						{
							string path = "";
							Result pRes = CurrentUser.GetAccPath(accessID, ref path);
							if (pRes.IsSuccess)
							{
								int pLast = path.LastIndexOf("/");
								path = path.Remove(pLast, path.Length - pLast);

								if (CurrentUser.HaveAccRight(path + "/Delete", "CDR/Project/Status Codes/Review/Review Detail/Delete/Status/" + deltd.Review.ProjectApplication.ProjectApplicationStatus.Code))
								{
									res += deltd.Delete();
								}
								else
								{
									base.SetValidationMessage(gs.ID, "User does not have access to delete " + deltd.ReviewDetailType.Description + " inspection details.");
								}
							}
							else
							{
								base.OpenMessageBox("There was an error getting the access path from the access id.");
							}
						}
						else
						{
							base.SetValidationMessage(gs.ID, "User does not have access to delete " + deltd.ReviewDetailType.Description + " review details.");
						}
					}
				}

				gs.Refresh(true);
			}
			else
			{
				// The base handler deletes rows for every other grid.
				res = base.DeleteGridRows(gs);
			}

			return res;
		}

		/// <summary>
		/// After the base cleanup, clears every applet state value this class writes, plus the
		/// session entry that holds the popup source. Any new state key added to this class must
		/// also be cleared here.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			ClearStateValue("ShowNextPrevButton");
			ClearStateValue("CurrentRevType");
			ClearStateValue("InOriginalInitialLoad");
			ClearStateValue("IsZoomView");
			ClearStateValue("IsCheckStatusGrid");
			// The popup source lives in the session, not in applet state, so it is removed
			// separately.
			VContext.Session.Remove(SessionPopupSource);
			ClearStateValue("HasAsset");
		}

		// Invoke Record Results applet for current Review
		public Result OnProjRecordResults()
		{
			// Opens the record results child for the current review, with ReloadInfoViewer as the
			// callback; in zoom view an extra true argument is passed. Keys of 1 or less are
			// ignored. IsZoomView is unboxed directly, so one of the InitView overloads must
			// already have set it.
			Result res = Result.Success;

			IReview rev = (IReview) CompList.GetByID(m_REV);

			if (rev != null && rev.ReviewKey > 1)
			{
				if ((bool)GetStateValue("IsZoomView"))
				{
					CallChildApplet("Welririx.CDR.Project.ProjReviewRecordResultApplet", ReloadInfoViewer, rev.ReviewKey, true);
				}
				else
				{
					CallChildApplet("Welririx.CDR.Project.ProjReviewRecordResultApplet", ReloadInfoViewer, rev.ReviewKey);
				}
			}
			return res;
		}

		/// <summary>
		/// Callback after results are recorded. It loads the review's collections, then loads a
		/// fresh copy of the same review into a separate component and copies the result, timing,
		/// assignment and date fields onto the held review. The held instance and its loaded
		/// collections stay in place while its fields come to match storage. Grids and the plan
		/// copy child are then refreshed, and OnRecordResultCallback receives the popup values to
		/// refresh the history grid.
		/// </summary>
		public Result ReloadInfoViewer(params object[] val)
		{
			Result res = Result.Success;

			IReview rev = (IReview)CompList.GetByID(m_REV);
			// A separate instance is created so the copy can be loaded by key without replacing
			// the held review.
			IReview repRev = (IReview)NewComponent("Welririx.CDR.Project.Review");

			// Assumes that ReviewKey = PrimaryKey
			if (rev != null && repRev != null && rev.ReviewKey > 1)
			{
				// Make it load all of the data first.
				res += rev.ProjectApplication.Details.Load();
				// Each collection loads only if the one before succeeded; the fresh copy below
				// loads regardless of these results.
				if (res.IsSuccess)
				{
					res += rev.ReviewDetails.Load();
				}
				if (res.IsSuccess)
				{
					res += rev.ReviewAttachments.Load();
				}
				if (res.IsSuccess)
				{
					res += rev.ReviewProblems.Load();
				}
				if (res.IsSuccess)
				{
					res += rev.Log.Load();
				}

				// The copy's outcome is kept in repRes, not res, so a failed reload leaves the
				// held fields unchanged without failing the callback.
				repRev.ReviewKey = rev.ReviewKey;
				Result repRes = repRev.LoadByKey();

				if (repRes.IsSuccess)
				{
					// Only these fields are copied; every other field of the held review keeps its
					// in-memory value.
					rev.ResultDateTime = repRev.ResultDateTime;

					rev.ResultBy = repRev.ResultBy;

					rev.StartDateTime = repRev.StartDateTime;
					
					rev.CompletedDateTime = repRev.CompletedDateTime;

					rev.ActualTime = repRev.ActualTime;
					
					rev.ReviewResult = repRev.ReviewResult;
					
					rev.Comments = repRev.Comments;
					
					rev.AssignedTo = repRev.AssignedTo;
					
					rev.Department = repRev.Department;
					
					rev.IsAssigned = repRev.IsAssigned;
					
					rev.IssuedDateTime = repRev.IssuedDateTime;
					
					rev.DueDate = repRev.DueDate;

					rev.LastModifiedDateTime = repRev.LastModifiedDateTime;
				}
			}

			if (res.IsSuccess)
			{
				// UpdateGridStates and the problem grid reload run only when every collection
				// loaded successfully.
				UpdateGridStates();
				RefreshReviewCodeViolationsGrid();
			}

			if (res.IsSuccess)
			{
				VisualDelegate dgtPlanCopy = FindChild("Welririx.CDR.AssignedPlanCopyApplet");
				if (dgtPlanCopy != null)
				{
					res += CallChildApplet(dgtPlanCopy, "ResetReview", new object[] { ReviewKey });
				}
			}

			// Runs even when earlier steps failed, and its result is added to the total.
			res += OnRecordResultCallback(val);

			return res;
		}

		/// <summary>
		/// Asks each child applet with the problem grid moniker to run its ReloadProblemsGrid event
		/// procedure. For each call it builds a visual context that targets that child under this
		/// instance.
		/// </summary>
		private Result RefreshReviewCodeViolationsGrid()
		{
			Result result = Result.Success;

			foreach (VisualDelegate child in ChildDelegates)
			{
				if (child.Moniker.Equals("Welririx.CDR.Project.ProjReviewProblemGridApplet"))
				{
					// The combined result collects the outcome of every matching child.
					result += VisualApplet.CallEventProc(new VisualContext(VContext.InstanceId, VContext.Page, null, child.AppletID, child.Moniker, null, null), "ReloadProblemsGrid", null, true);
				}
			}

			return result;
		}

		/// <summary>
		/// Display the Application Viewer applet for the current Application
		/// </summary>
		public Result OnApplicationViewer()
		{
			// Opens the application viewer child for the review's project application; no callback
			// is registered.
			Result res = Result.Success;

			IReview rev = (IReview) CompList.GetByID(m_REV);

			// Keys of 1 or less are treated as no application, so nothing opens.
			if (rev != null && rev.ProjectApplication.ProjectApplicationKey > 1)
			{
				CallChildApplet("Welririx.CDR.Project.ProjApplicationViewerApplet", null, rev.ProjectApplication.ProjectApplicationKey);
			}

			return res;
		}
		
		/// <summary>
		/// Display the Parcel Viewer applet for the current Parcel
		/// </summary>
		public Result OnParcelInfoViewer()
		{
			// Opens the parcel viewer for the review's parcel. The review is loaded first if
			// needed, keys of 1 or less are ignored, and the current source id is stored under
			// SessionPopupSource before the child opens.
			Result res = Result.Success;

			IReview rev = (IReview) CompList.GetByID(m_REV);

			if (rev == null)
			{
				return res;
			}
			
			// The review is loaded only when it is not loaded already.
			if (!rev.IsLoaded)
			{
				rev.LoadByKey();
			}
				
			object key = rev.ProjectApplication.Parcel.ParcelKey;
			// The parcel key is an object that may be a string or an int; ParseKey converts it for
			// the comparison, while the original object is passed to the child.
			if (ParseKey(key) <= 1)
			{
				return res;
			}
				
			// set session variable to source ID so spawned applet knows to come back to its source
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			
			// The key is passed as is, so a string key reaches the parcel viewer as a string.
			res = CallChildApplet("Welririx.Property.ParcelViewerApplet", null, key);

			return res;
		}
		

		/// <summary>
		/// Display the Property Viewer applet for the current Property
		/// </summary>
		public Result OnPropertyInfoViewer()
		{
			// Same flow as OnParcelInfoViewer, using the property key and the property viewer
			// applet.
			Result res = Result.Success;
				
			IReview rev = (IReview) CompList.GetByID(m_REV);

			if (rev == null)
			{
				return res;
			}
			
			if (!rev.IsLoaded)
			{
				rev.LoadByKey();
			}

			object key = rev.ProjectApplication.Property.PropertyKey;
			if (ParseKey(key) <= 1)
			{
				return res;
			}
				
			// set session variable to source ID so spawned applet knows to come back to its source
			VContext.Session[SessionPopupSource] = VContext.SourceID;
				
			res = CallChildApplet("Welririx.Property.PropertyViewerApplet", null, key);
		
			return res;
		}

		/// <summary>
		/// Same flow for the address, whose key is already an int; the address viewer child
		/// receives an extra true argument.
		/// </summary>
		public Result OnAddressInfoViewer()
		{
			Result res = Result.Success;

			IReview rev = (IReview) CompList.GetByID(m_REV);

			if (rev == null)
			{
				return res;
			}

			if (!rev.IsLoaded)
			{
				rev.LoadByKey();
			}

			int key = rev.ProjectApplication.Address.AddressKey;

			// Address keys of 1 or less are treated as no address.
			if (key <= 1)
			{
				return res;
			}

			// set session variable to source ID so spawned applet knows to come back to its source
			VContext.Session[SessionPopupSource] = VContext.SourceID;

			res = CallChildApplet("Welririx.Property.AddressViewerApplet", null, key, true);

			return res;
		}

		/// <summary>
		/// Converts a key object to int: a string is parsed, so "17" gives 17, and anything else is
		/// unboxed as int. A non-numeric string raises FormatException, and a boxed value that is
		/// not an int raises InvalidCastException.
		/// </summary>
		private static int ParseKey(object key)
		{
			int returnKey;

			if (key.GetType() == typeof(string))
				returnKey = int.Parse((string) key);
			else if (key.GetType() == typeof(int))
				returnKey = (int) key;
			else
				returnKey = (int) key;

			return returnKey;
		}

		//Rule_swpReviewDetails
		public Result Rule_swpReviewDetails(params object[] keys)
		{
			// keys[0] is the tab id that FillTab fills with the review details control; access for
			// the review details grid is then applied once the fill succeeds.
			Result result = Result.Success;

			//Load the page on the understanding that all the visible fields are required.
			result = FillTab(VContext.SourceID, (string) keys[0], base.PagePath + "/ProjReviewReviewDetails.ascx");

			//Set Access rights for the review details grid
			if (result.IsSuccess)
			{
				result = SetAccessOnReviewDetailArea();
			}

			return result;
		}

		/// <summary>
		/// Fills the history tab, then shows the record results link only when the user has Record
		/// Results under View History for both the application type and review type and for the
		/// application's status. The link is set whether or not FillTab succeeded.
		/// </summary>
		public Result Rule_swHistory(params object[] keys)
		{
			Result result = FillTab(VContext.SourceID, (string)keys[0], base.PagePath + "/ProjReviewHistory.ascx");
            IReview rev = CompList.GetById<IReview>(m_REV);
			string reviewTypeCode = rev.ReviewType.Code;
			string appType = rev.ProjectApplication.ApplicationType.ApplicationType;

			// && short-circuits, so the status path is checked only when the type path grants
			// Record Results.
			bool show = CurrentUser.HasAccess("CDR", "Project", "Application Types", appType, m_REV, reviewTypeCode, "View Review", "View History", "Record Results") &&
				CurrentUser.HasAccess("CDR", "Project", "Status Codes", m_REV, "View Review", "View History", "Record Results", "Status", rev.ProjectApplication.ProjectApplicationStatus.Code);

			SetControlAttribute("recordResultsLink", "Visible", show);

			return result;
		}

		/// <summary>
		/// Fills the application details tab and, once the fill succeeds, applies access for its
		/// grid.
		/// </summary>
		public Result Rule_swpApplicationDetails(params object[] keys)
		{
			Result result = Result.Success;
			result = FillTab(VContext.SourceID, (string) keys[0], base.PagePath + "/ProjReviewApplicationDetails.ascx");

			//Set Access rights for the application details grid
			if (result.IsSuccess)
			{
				result = SetAccessOnApplicationDetailArea();
			}
			return result;
		}

		/// <summary>
		/// Each Rule_ method from here on fills the tab named by keys[0] with one user control from
		/// this applet's page path, so keys must hold at least one string.
		/// </summary>
		public Result Rule_swpReview(params object[] keys)
		{
			Result result = Result.Success;

			result = FillTab(VContext.SourceID, (string)keys[0], base.PagePath + "/ProjReviewTab.ascx");

			return result;
		}

		public Result Rule_swpInfo(params object[] keys)
		{
			Result result = Result.Success;

			result = FillTab(VContext.SourceID, (string) keys[0], base.PagePath + "/ProjReviewInfoTab.ascx");

			//Check constraints
			if(result.IsSuccess)
			{
				// Applies the info tab's field constraints for the current process state to the
				// controls just loaded.
				result = InitialLoadCheckConstraints("ProjReviewInfoTab");
			}

			return result;
		}

		public Result Rule_swpResults(params object[] keys)
		{
			Result result = Result.Success;

			result = FillTab(VContext.SourceID, (string) keys[0], base.PagePath + "/ProjReviewResultsTab.ascx");

			return result;
		}

		public Result Rule_swpPlanTracking(params object[] keys)
		{
			Result result = Result.Success;

			result = FillTab(VContext.SourceID, (string) keys[0], base.PagePath + "/ProjReviewPlanTrackingTab.ascx");


			return result;
		}

		/// <summary>
		/// Attachment access is applied after the fill, but its result is not added to the returned
		/// result.
		/// </summary>
		public Result Rule_swpAttachments(params object[] keys)
		{
			Result result = Result.Success;

			result = FillTab(VContext.SourceID, (string) keys[0], base.PagePath + "/ProjReviewAttachmentsTab.ascx");

			//Determine Access rights
			if (result.IsSuccess)
			{
				SetAccessOnAttachmentArea();
			}

			return result;
		}

		public Result Rule_swpLog(params object[] keys)
		{
			Result result = Result.Success;

			result = FillTab(VContext.SourceID, (string) keys[0], base.PagePath + "/ProjRevRecResultsTabLog.ascx");

			return result;
		}

		/// <summary>
		/// Fills the tab with the no-access control.
		/// </summary>
		public Result Rule_swpPermission(params object[] keys)
		{
			Result result = Result.Success;

			result = FillTab(VContext.SourceID, (string) keys[0], base.PagePath + "/ProjReviewNoAccessTab.ascx");

			return result;
		}

		/// <summary>
		/// Scans the submitted control values for a grid state whose key equals the grid id or
		/// contains it after an underscore; for "gridReviewDetails", "Applet1_gridReviewDetails"
		/// matches. It returns the first match whose value has exactly the GridState type name, or
		/// null when nothing matches.
		/// </summary>
		private GridState FindGridState(string sGridID)
		{
			String sWGridID = "_" + sGridID;
			IDictionaryEnumerator iEnum = VContext.ControlValues.GetEnumerator();
			while (iEnum.MoveNext())
			{
				if (iEnum.Key.ToString() == sGridID || iEnum.Key.ToString().IndexOf(sWGridID) != -1)
				{
					// The full type name is compared, so only an exact GridState matches and
					// values of other types stored under a similar key are skipped.
					if (iEnum.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState")
					{
						return (GridState)iEnum.Value;
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Reload the application detail grid
		/// </summary>
		public Result UpdateDetailsGrid(params object[] val)
		{
			// Callback for the application detail editor: refreshes the application details grid
			// if its state is found, and otherwise does nothing.
			Result res = Result.Success;

			GridState gs = FindGridState("gridApplicationDetails");
			if (gs != null)
			{
				gs.Refresh(true);
			}

			return res;
		}

		/// <summary>
		/// Opens the application detail picker for the application's type, storing the source id
		/// first; the chosen type comes back through OnApplicationDetailPopupClosed. The review
		/// under m_REV must be registered, because its ProjectApplication is read before the null
		/// check.
		/// </summary>
		public Result OnAddApplicationDetail()
		{
			Result res = Result.Success;

			IProjectApplication app = ((IReview) CompList.GetByID(m_REV)).ProjectApplication;
			if (app != null)
			{
				VContext.Session[SessionPopupSource] = VContext.SourceID;
				res = CallChildApplet(ApplicationDetailsPopupAppletMoniker, OnApplicationDetailPopupClosed, app.ApplicationType.ApplicationTypeKey, true);
			}
			return res;
		}

		/// <summary>
		/// Opens the review detail picker, passing the review itself; the chosen type comes back
		/// through OnReviewDetailPopupClosed.
		/// </summary>
		public Result OnAddReviewDetail()
		{
			Result res = Result.Success;

			IReview rev = (IReview) CompList.GetByID(m_REV);
			if (rev != null)
			{
				VContext.Session[SessionPopupSource] = VContext.SourceID;
				res = CallChildApplet(ReviewDetailsPopupAppletMoniker, OnReviewDetailPopupClosed, rev, true);
			}
			return res;
		}

		/// <summary>
		/// Adds the detail type chosen in the popup, which val[2] carries as text. Fewer than three
		/// values, an empty third value or a missing grid state end the call with success. If a
		/// detail of that type already exists, nothing is added; otherwise a new detail is saved
		/// with AddApplicationDetail and, only on success, added to the in-memory list and the grid
		/// refreshed. For example, with existing types 4 and 9, a returned "9" adds nothing and
		/// "12" adds one row.
		/// </summary>
		public Result OnApplicationDetailPopupClosed(params object[] val)
		{
			Result res = Result.Success;

			GridState gs = FindGridState("gridApplicationDetails");
			if ((gs != null) && (val.Length > 2) && (val[2].ToString().Length > 0))
			{
				bool dupe = false;
				int key = int.Parse(val[2].ToString());
				IProjectApplication app = ((IReview) CompList.GetByID(m_REV)).ProjectApplication;
				// The duplicate check compares type keys against the application's current
				// in-memory details, and int.Parse above throws on non-numeric text.
				foreach (IApplicationDetail apDtl in app.Details)
				{
					if (apDtl.ApplicationDetailType.ApplicationDetailTypeKey == key)
					{
						dupe = true;
						break;
					}
				}

				if (!dupe)
				{
					IApplicationDetail dtl = (IApplicationDetail) NewComponent(ApplicationDetailMoniker);
					dtl.ApplicationDetailType.ApplicationDetailTypeKey = key;
					dtl.ProjectApplication.ProjectApplicationKey = app.ProjectApplicationKey;
					// AddApplicationDetail saves the row; if it fails, the list and grid are left
					// untouched and the failure is returned.
					res = dtl.AddApplicationDetail();
					if (res.IsSuccess)
					{
						app.Details.Add(dtl);
						gs.Refresh(true);
					}
				}
			}
			return res;
		}

		/// <summary>
		/// Follows the same rules as OnApplicationDetailPopupClosed for review details: val[2] is
		/// the type key, a duplicate type is ignored, and the new detail joins the review's list
		/// only after AddReviewDetail succeeds.
		/// </summary>
		public Result OnReviewDetailPopupClosed(params object[] val)
		{
			Result res = Result.Success;

			GridState gs = FindGridState("gridReviewDetails");
			if ((gs != null) && (val.Length > 2) && (val[2].ToString().Length > 0))
			{
				bool dupe = false;
				int key = int.Parse(val[2].ToString());
				IReview rev = (IReview) CompList.GetByID(m_REV);
				foreach (IReviewDetail rvwDtl in rev.ReviewDetails)
				{
					if (rvwDtl.ReviewDetailType.ReviewDetailTypeKey == key)
					{
						dupe = true;
						break;
					}
				}

				if (!dupe)
				{
					IReviewDetail dtl = (IReviewDetail) NewComponent(ReviewDetailMoniker);
					dtl.ReviewDetailType.ReviewDetailTypeKey = key;
					// The new detail is tied to the review by key only.
					dtl.Review.ReviewKey = rev.ReviewKey;
					res = dtl.AddReviewDetail();
					if (res.IsSuccess)
					{
						rev.ReviewDetails.Add(dtl);
						gs.Refresh(true);
					}
				}
			}
			return res;
		}
		
		/// <summary>
		/// Opens the application detail editor for the application with UpdateDetailsGrid as the
		/// callback; the result of the child call is not checked.
		/// </summary>
		public Result OnEditApplicationDetail()
		{
			Result res = Result.Success;

			IProjectApplication app = ((IReview) CompList.GetByID(m_REV)).ProjectApplication;
			if (app != null)
			{
				//refresh data grid with changes if user chooses okay, no refresh if Cancel
				CallChildApplet("Welririx.CDR.Project.ProjApplicationDetailApplet", UpdateDetailsGrid, app);
			}
			return res;
		}

		/// <summary>
		/// Computes view, delete and add rights for the attachments control from the type path and
		/// the status path. It does nothing when the application type, review type code or status
		/// is blank, which includes the case where no review is registered. Each right uses the
		/// non-short-circuit &amp; so both HasAccess calls run, and a right is granted only when
		/// both return true.
		/// </summary>
		private Result SetAccessOnAttachmentArea()
		{
			Result res = Result.Success;

			string apType = "";
			string revType = "";
			string apStatus = "";

			IReview rev = (IReview)CompList.GetByID(m_REV);
			if (rev != null)
			{
				apType = rev.ProjectApplication.ApplicationType.ApplicationType;
				revType = rev.ReviewType.Code;
				apStatus = rev.ProjectApplication.ProjectApplicationStatus.Code;
			}

			// Trim is called on each value, so all three must be non-null; blank values skip every
			// access change.
			if(!string.IsNullOrEmpty(apType.Trim()) && !string.IsNullOrEmpty(revType.Trim()) && !string.IsNullOrEmpty(apStatus.Trim()))
			{
				bool show = CurrentUser.HasAccess("CDR", "Project", "Application Types", apType, m_REV, revType, "View Review", "View Attachments", "View Attachments") &
					CurrentUser.HasAccess("CDR", "Project", "Status Codes", m_REV, "View Review", "View Attachments", "View", "Status", apStatus);

				bool delAttach = CurrentUser.HasAccess("CDR", "Project", "Application Types", apType, m_REV, revType, "View Review", "View Attachments", "Delete") &
					CurrentUser.HasAccess("CDR", "Project", "Status Codes", m_REV, "View Review", "View Attachments", "Delete", "Status", apStatus);

				bool addAttach = CurrentUser.HasAccess("CDR", "Project", "Application Types", apType, m_REV, revType, "View Review", "View Attachments", "Add") &
					CurrentUser.HasAccess("CDR", "Project", "Status Codes", m_REV, "View Review", "View Attachments", "Add", "Status", apStatus);

				/* Using Access Ctrl Id */
				AttachmentsCtl attCtl = (AttachmentsCtl)FindControl(GetDecoratedName("AttachmentsCtl1"));				

				// When the control exists on the server, access ids are set directly, 0 for
				// granted and -1 for denied.
				if ( attCtl != null)
				{
					attCtl.ViewAccessId = show ? 0 : -1;
					attCtl.DeleteAccessId = delAttach ? 0 : -1;
					attCtl.AddAccessId = addAttach ? 0 : -1;   
				}
				else
				{
					// Otherwise client commands set CanView, CanDelete and CanAdd from the boolean
					// rights and then invoke the control's RefreshButtonAccess method.
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanView", show));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanDelete", delAttach));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanAdd", addAttach));
					res += Page.AddCommand(new CmdInvokeMethod(GetDecoratedName("AttachmentsCtl1"), "RefreshButtonAccess"));				
				}
			}

			return res;
		}

		/// <summary>
		/// Same access rules as SetAccessOnAttachmentArea under View Application Details, applied
		/// to the application details grid.
		/// </summary>
		private Result SetAccessOnApplicationDetailArea()
		{
			Result res = Result.Success;

			string apType = "";
			string revType = "";
			string apStatus = "";

			IReview rev = (IReview) CompList.GetByID(m_REV);
			if (rev != null)
			{
				apType = rev.ProjectApplication.ApplicationType.ApplicationType;
				revType = rev.ReviewType.Code;
				apStatus = rev.ProjectApplication.ProjectApplicationStatus.Code;
			}

			if(!string.IsNullOrEmpty(apType.Trim()) && !string.IsNullOrEmpty(revType.Trim()) && !string.IsNullOrEmpty(apStatus.Trim()))
			{
				bool show = CurrentUser.HasAccess("CDR", "Project", "Application Types", apType, m_REV, revType, "View Review", "View Application Details", "View Application Details") &
					CurrentUser.HasAccess("CDR", "Project", "Status Codes", m_REV, "View Review", "View Application Details", "View", "Status", apStatus);

				bool delAppDetail = CurrentUser.HasAccess("CDR", "Project", "Application Types", apType, m_REV, revType, "View Review", "View Application Details", "Delete") &
					CurrentUser.HasAccess("CDR", "Project", "Status Codes", m_REV, "View Review", "View Application Details", "Delete", "Status", apStatus);

				bool addAppDetail = CurrentUser.HasAccess("CDR", "Project", "Application Types", apType, m_REV, revType, "View Review", "View Application Details", "Add") &
					CurrentUser.HasAccess("CDR", "Project", "Status Codes", m_REV, "View Review", "View Application Details", "Add", "Status", apStatus);

				string gridName = "gridApplicationDetails";

				Grid gridCtl = (Grid)FindControl(GetDecoratedName(gridName));

				// A grid control found on the server takes access ids, 0 granting and -1 denying.
				if (gridCtl != null)
				{
					gridCtl.ViewAccessID = show ? 0 : -1;
					gridCtl.DeleteAccessID = delAppDetail ? 0 : -1;
					gridCtl.AddAccessID = addAppDetail ? 0 : -1;
				}
				else
				{
					// Without a server control, the submitted grid state takes the add and delete
					// flags, and view access is applied by showing or hiding the wrapper element
					// named with an _Outer suffix.
					GridState gridState = GetControlValueContaining<GridState>(GetDecoratedName(gridName));
					if (gridState != null)
					{
						gridState.CanDelete = delAppDetail;
						gridState.CanAdd = addAppDetail;
						
						res += ShowControl(GetDecoratedName(gridName) + "_Outer", show);
					}
				}
			}

			return res;
		
		}

		/// <summary>
		/// Same rules as SetAccessOnApplicationDetailArea under View Review Details, for the review
		/// details grid.
		/// </summary>
		private Result SetAccessOnReviewDetailArea()
		{
			Result res = Result.Success;

			string apType = "";
			string revType = "";
			string apStatus = "";

			IReview rev = (IReview) CompList.GetByID(m_REV);
			if (rev != null)
			{
				apType = rev.ProjectApplication.ApplicationType.ApplicationType;
				revType = rev.ReviewType.Code;
				apStatus = rev.ProjectApplication.ProjectApplicationStatus.Code;
			}

			if(!string.IsNullOrEmpty(apType.Trim()) && !string.IsNullOrEmpty(revType.Trim()) && !string.IsNullOrEmpty(apStatus.Trim()))
			{
				bool show = CurrentUser.HasAccess("CDR", "Project", "Application Types", apType, m_REV, revType, "View Review", "View Review Details", "View Review Details") &
					CurrentUser.HasAccess("CDR", "Project", "Status Codes", m_REV, "View Review", "View Review Details", "View", "Status", apStatus);

				bool delDetail = CurrentUser.HasAccess("CDR", "Project", "Application Types", apType, m_REV, revType, "View Review", "View Review Details", "Delete") &
					CurrentUser.HasAccess("CDR", "Project", "Status Codes", m_REV, "View Review", "View Review Details", "Delete", "Status", apStatus);

				bool addDetail = CurrentUser.HasAccess("CDR", "Project", "Application Types", apType, m_REV, revType, "View Review", "View Review Details", "Add") &
					CurrentUser.HasAccess("CDR", "Project", "Status Codes", m_REV, "View Review", "View Review Details", "Add", "Status", apStatus);

				string gridName = "gridReviewDetails";

				Grid gridCtl = (Grid)FindControl(GetDecoratedName(gridName));

				if (gridCtl != null)
				{
					gridCtl.ViewAccessID = show ? 0 : -1;
					gridCtl.DeleteAccessID = delDetail ? 0 : -1;
					gridCtl.AddAccessID = addDetail ? 0 : -1;
				}
				else
				{
					GridState gridState = GetControlValueContaining<GridState>(GetDecoratedName(gridName));
					if (gridState != null)
					{
						gridState.CanDelete = delDetail;
						gridState.CanAdd = addDetail;
						
						res += ShowControl(GetDecoratedName(gridName) + "_Outer", show);						
					}
				}
			}

			return res;
		
		}
		
		/// <summary>
		/// Stores "application type/review code" in CurrentRevType and sets tab visibility and the
		/// record results action from that type, the review code and the application's status. With
		/// no review registered it changes nothing.
		/// </summary>
		private Result SetAccessFromReviewType()
		{
			Result res = Result.Success;

			IReview rev = (IReview) CompList.GetByID(m_REV);
			if (rev != null)
			{
				string apType = rev.ProjectApplication.ApplicationType.ApplicationType;
				string revType = rev.ReviewType.Code;
				CurrentRevType = apType + "/" + revType;

				// Tabs come first, then the record results action; both use the same type, review
				// code and status.
				res += SetAccessOnTabPanes(apType, revType, rev.ProjectApplication.ProjectApplicationStatus.Code);
				res += SetAccessOnActionButtons(apType, revType, rev.ProjectApplication.ProjectApplicationStatus.Code);
			}

			return res;

		}

		private Result SetAccessOnTabSwap()
		{
			Result res = Result.Success;

			return res;

		}

		private Result SetAccessGridItems(string apType, string reviewType)
		{
			Result res = Result.Success;

			return res;

		}
		
		private Result SetAccessGridItemsInOnLoad(string apType, string reviewType)
		{
			Result res = Result.Success;

			return res;

		}

		/// <summary>
		/// Shows or hides each tab of tpApplInfo with a client command. Each tab needs its right
		/// under both the type path and the status path for the given status. The site tab can also
		/// be hidden by a Site constraint, and the history tab uses segment lists instead. If no
		/// tab ends up visible, a placeholder tab is shown and selected and the reports button is
		/// disabled, so the pane is not left empty.
		/// </summary>
		private Result SetAccessOnTabPanes(string apType, string revType, string apStatus)
		{
			Result res = Result.Success;

			bool show;

			IReview rev = (IReview) CompList.GetByID(m_REV);
			// Set when any tab is shown; it decides at the end whether the placeholder tab is
			// hidden or selected.
			bool oneTabVisible = false;

			if (rev != null)
			{
				// Type path for this review: type "T" and code "R" give "CDR/Project/Application
				// Types/T/Review/R/View Review/". Each tab appends its own right, such as "View
				// Results/View Results".
				string typePath = "CDR/Project/Application Types/" + apType + "/Review/" + revType + "/View Review/";

				//Plan Tracking tab
				show = CurrentUser.HaveAccRight(typePath + "View Plan Copy/View Plan Copy", "CDR/Project/Status Codes/Review/View Review/View Plan Copy/View/Status/" + apStatus);
				// Each command targets the tpApplInfo pane and a tab id, and the ids are matched
				// as written, so renaming a tab on the page means changing it here too.
				res += Page.AddCommand(new CmdShowTab("tpApplInfo", "tpgPlanTracking", show));
				if (show)
				{
					oneTabVisible = true;
				}

				//Inspection Details tab
				show = CurrentUser.HaveAccRight(typePath + "View Review Details/View Review Details", "CDR/Project/Status Codes/Review/View Review/View Review Details/View/Status/" + apStatus);
				res += Page.AddCommand(new CmdShowTab("tpApplInfo", "tpgReviewDetailsPage", show));
				if (show)
				{
					oneTabVisible = true;
				}					
					
				//Application Details tab
				show = CurrentUser.HaveAccRight(typePath + "View Application Details/View Application Details", "CDR/Project/Status Codes/Review/View Review/View Application Details/View/Status/" + apStatus);
				res += Page.AddCommand(new CmdShowTab("tpApplInfo", "tpgApplDetailsPage", show));
				if (show)
				{
					oneTabVisible = true;
				}					

				//Attachments tab
				show = CurrentUser.HaveAccRight(typePath + "View Attachments/View Attachments", "CDR/Project/Status Codes/Review/View Review/View Attachments/View/Status/" + apStatus);
				res += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabPage6", show));
				if (show)
				{
					oneTabVisible = true;
				}					

				//Log tab
				show = CurrentUser.HaveAccRight(typePath + "View Log/View Log/View Log", "CDR/Project/Status Codes/Review/View Review/View Log/View Log/View/Status/" + apStatus);
				res += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabPage7", show));
				if (show)
				{
					oneTabVisible = true;
				}					

				//Problems tab
				show = CurrentUser.HaveAccRight(typePath + "View Problems/View Problems/View Problems", "CDR/Project/Status Codes/Review/View Review/View Problems/View Problems/View/Status/" + apStatus);
				res += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabPage5", show));
				if (show)
				{
					oneTabVisible = true;
				}					

				//Results tab
				show = CurrentUser.HaveAccRight(typePath + "View Results/View Results", "CDR/Project/Status Codes/Review/View Review/View Results/View/Status/" + apStatus);
				res += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabPage4", show));
				if (show)
				{
					oneTabVisible = true;
				}					

				//Site Property tab
				show = CurrentUser.HaveAccRight(typePath + "View Site Property/View Site Property", "CDR/Project/Status Codes/Review/View Review/View Site Property/View/Status/" + apStatus);

				//Default state or blank review state
				if (show && (rev.ProjectApplication.ProcessState.ProcessStateKey> 1))
				{
					// This runs only when the process state key is above 1 and the right is
					// already granted. A Site constraint configured for that state with Hide
					// overrides the right; with no matching constraint the right stays in effect.
					IConstraint con = (IConstraint) ServerApplication.NewComponent("Welririx.CDR.Project.Constraint", null, CurrentUser);
					if (con != null)
					{
						DBOperativeCollection ops = new DBOperativeCollection();
						// The filter pairs the Site control type with the application's current
						// process state key.
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.Site));
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));

						res = con.Load(ops);
						if (res.IsSuccess && (!res.IsNoDataFound))
						{
							// Lock or Show settings do not affect tab visibility; only Hide does.
							if (con.Setting == CDRConstraintsEnum.Hide)
							{
								show = false;
							}
						}
					}
				}

				res += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabPage3", show));
				if (show)
				{
					oneTabVisible = true;
				}					

				//Appl Info tab
				show = CurrentUser.HaveAccRight(typePath + "View Application Information/View Application Information", "CDR/Project/Status Codes/Review/View Review/View Application Information/View/Status/" + apStatus);
				res += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabPage2", show));
				if (show)
				{
					oneTabVisible = true;
				}					

				//Review tab
				show = CurrentUser.HaveAccRight(typePath + "View Project Review/View Project Review", "CDR/Project/Status Codes/Review/View Review/View Project Review/View/Status/" + apStatus);
				res += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabPage1", show));
				if (show)
				{
					oneTabVisible = true;
				}

				// History tab
				show = CurrentUser.HasAccess("CDR", "Project", "Application Types", apType, m_REV, revType, "View Review", "View History", "View History") &&
					CurrentUser.HasAccess("CDR", "Project", "Status Codes", m_REV, "View Review", "View History", "View", "Status", apStatus);
				// History rights come from HasAccess with segment lists, joined by && so the
				// status check runs only after the type check passes.
				res += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabHistory", show));
				if (show)
				{
					oneTabVisible = true;
				}

				// tabPageHidden is hidden whenever at least one real tab is visible.
				if (oneTabVisible)
				{
					res += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabPageHidden", false));
				}
				else
				{
					// When the user may see none of the tabs, the placeholder is also made current
					// and reports are disabled.
					res += Page.AddCommand(new CmdShowTab("tpApplInfo", "tabPageHidden", true));
					SetCurrentTab(GetDecoratedName("tpApplInfo"), "tabPageHidden");
					res += Page.AddCommand(new CmdSetInternalButtonDisabled("btReports", true));
				}
			}

			return res;

		}

		/// <summary>
		/// Shows the Record Results command in the action menu only when the user holds it under
		/// both the type action menu path and the status action menu path.
		/// </summary>
		private Result SetAccessOnActionButtons(string apType, string reviewType, string apStatus)
		{
			Result res = Result.Success;
			bool show;
			string typePath = "CDR/Project/Application Types/" + apType + "/Review/" + reviewType + "/View Review/Action Menu/";

			//Record Results button
			show = CurrentUser.HaveAccRight(typePath + "Record Results", "CDR/Project/Status Codes/Review/View Review/Action Menu/Record Results/Status/" + apStatus);
			// Toggles the mcProjRecordResults command inside the btAction menu.
			res += Page.AddCommand(new CmdSetActionButtonCommandsVisibility("btAction", true, "mcProjRecordResults", show));

			return res;
		}

		/// <summary>
		/// Applies process state constraints to server controls right after a tab's content loads,
		/// with loadingPage selecting the field set. "ProjReviewInfoTab" covers the valuation,
		/// size, phase, subdivision, work type, count, priority, occupancy and comments fields, and
		/// "ProjReviewSiteTab" covers the site fields. Nothing changes when the process state key
		/// is 1 or less, when no constraint exists for a field, or when the setting is Show.
		/// </summary>
		private Result InitialLoadCheckConstraints(string loadingPage)
		{
			Result res = Result.Success;
			IReview rev = (IReview)CompList.GetByID(m_REV);

			// Get access to the constraints
			if (rev != null)
			{
				// Process state keys of 1 or less skip every constraint query.
				if (rev.ProjectApplication.ProcessState.ProcessStateKey > 1)
				{
					IConstraint con = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.Project.Constraint", null, CurrentUser);
					if (con != null)
					{
						// Each block follows one pattern: a fresh filter on control type and the
						// milestone's process state key, a load into the cleared constraint, then
						// Hide sets Visible false and Lock sets Enabled false on the field if
						// found. Each load replaces res, so the method returns the result of the
						// last query.
						DBOperativeCollection ops = new DBOperativeCollection();

						// Any loadingPage other than these two names applies no constraints.
						if (loadingPage == "ProjReviewInfoTab")
						{
							//CALCULATED VALUATION
							ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.CalculatedValuation));
							ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));
							res = con.Load(ops);
							if (res.IsSuccess && (!res.IsNoDataFound))
							{
								// Show needs no change, so the control is looked up only for other
								// settings; settings other than Hide and Lock change nothing.
								if (con.Setting != CDRConstraintsEnum.Show)
								{
									EditBox ebCalculatedValuation = (EditBox)FindControl(GetDecoratedName("ebCalculatedValuation"));
									if (ebCalculatedValuation != null)
									{
										switch (con.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebCalculatedValuation.Visible = false;
												break;

											case CDRConstraintsEnum.Lock:
												ebCalculatedValuation.Enabled = false;
												break;
										}
									}
								}
							}

							//DECLAREDVALUATION
							ops = new DBOperativeCollection();
							// Clearing the component and rebuilding the filter before each query
							// keeps the previous field's setting and filters out of this one.
							con.Clear();
							ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.DeclaredValuation));
							ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));
							res = con.Load(ops);
							if (res.IsSuccess && (!res.IsNoDataFound))
							{
								if (con.Setting != CDRConstraintsEnum.Show)
								{
									EditBox ebDeclaredValuation = (EditBox)FindControl(GetDecoratedName("ebDeclaredValuation"));
									if (ebDeclaredValuation != null)
									{
										switch (con.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebDeclaredValuation.Visible = false;
												break;

											case CDRConstraintsEnum.Lock:
												ebDeclaredValuation.Enabled = false;
												break;
										}
									}
								}
							}

							//SIZE - AREA
							ops = new DBOperativeCollection();
							con.Clear();
							ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.SizeArea));
							ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));
							res = con.Load(ops);
							if (res.IsSuccess && (!res.IsNoDataFound))
							{
								if (con.Setting != CDRConstraintsEnum.Show)
								{
									EditBox ebSizeArea = (EditBox)FindControl(GetDecoratedName("ebSizeArea"));
									if (ebSizeArea != null)
									{
										switch (con.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebSizeArea.Visible = false;
												break;

											case CDRConstraintsEnum.Lock:
												ebSizeArea.Enabled = false;
												break;

											default:
												break;
										}
									}

									//UNIT OF MEASURE
									EditBox ebUOM = (EditBox)FindControl(GetDecoratedName("ebUOM"));
									// The unit of measure box follows the size area constraint,
									// with the same hide or lock effect.
									if (ebUOM != null)
									{
										switch (con.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebUOM.Visible = false;
												break;

											case CDRConstraintsEnum.Lock:
												ebUOM.Enabled = false;
												break;

											default:
												break;
										}
									}
								}
							}

							//SIZE - DESCRIPTION
							ops = new DBOperativeCollection();
							con.Clear();
							ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.SizeDescription));
							ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));
							res = con.Load(ops);
							if (res.IsSuccess && (!res.IsNoDataFound))
							{
								if (con.Setting != CDRConstraintsEnum.Show)
								{
									EditBox ebSizeDescription = (EditBox)FindControl(GetDecoratedName("ebSizeDescription"));
									if (ebSizeDescription != null)
									{
										switch (con.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebSizeDescription.Visible = false;
												break;

											case CDRConstraintsEnum.Lock:
												ebSizeDescription.Enabled = false;
												break;
										}
									}
								}
							}

							//PHASE NAME
							ops = new DBOperativeCollection();
							con.Clear();
							ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.PhaseName));
							ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));
							res = con.Load(ops);
							if (res.IsSuccess && (!res.IsNoDataFound))
							{
								if (con.Setting != CDRConstraintsEnum.Show)
								{
									EditBox ebPhaseName = (EditBox)FindControl(GetDecoratedName("ebPhaseName"));
									if (ebPhaseName != null)
									{
										switch (con.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebPhaseName.Visible = false;
												break;

											case CDRConstraintsEnum.Lock:
												ebPhaseName.Enabled = false;
												break;
										}
									}
								}
							}

							//PHASE NUMBER
							ops = new DBOperativeCollection();
							con.Clear();
							ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.PhaseNo));
							ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));
							res = con.Load(ops);
							if (res.IsSuccess && (!res.IsNoDataFound))
							{
								if (con.Setting != CDRConstraintsEnum.Show)
								{
									EditBox ebPhaseNumber = (EditBox)FindControl(GetDecoratedName("ebPhaseNumber"));
									if (ebPhaseNumber != null)
									{
										switch (con.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebPhaseNumber.Visible = false;
												break;

											case CDRConstraintsEnum.Lock:
												ebPhaseNumber.Enabled = false;
												break;
										}
									}
								}
							}

							//SUBDIVISION
							ops = new DBOperativeCollection();
							con.Clear();
							ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.SubdivisionName));
							ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));
							res = con.Load(ops);
							if (res.IsSuccess && (!res.IsNoDataFound))
							{
								if (con.Setting != CDRConstraintsEnum.Show)
								{
									EditBox ebSubdivision = (EditBox)FindControl(GetDecoratedName("ebSubdivision"));
									if (ebSubdivision != null)
									{
										switch (con.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebSubdivision.Visible = false;
												break;

											case CDRConstraintsEnum.Lock:
												ebSubdivision.Enabled = false;
												break;
										}
									}
								}
							}

							//WORK TYPE
							ops = new DBOperativeCollection();
							con.Clear();
							ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.WorkType));
							ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));
							res = con.Load(ops);
							if (res.IsSuccess && (!res.IsNoDataFound))
							{
								if (con.Setting != CDRConstraintsEnum.Show)
								{
									EditBox ebWorkType = (EditBox)FindControl(GetDecoratedName("ebWorkType"));
									if (ebWorkType != null)
									{
										switch (con.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebWorkType.Visible = false;
												break;

											case CDRConstraintsEnum.Lock:
												ebWorkType.Enabled = false;
												break;

											default:
												break;
										}
									}

									// Description boxes are only hidden; a Lock setting leaves
									// them enabled.
									EditBox ebWorkTypeDesc = (EditBox)FindControl(GetDecoratedName("ebWorkTypeDesc"));
									if (ebWorkTypeDesc != null)
									{
										if (con.Setting == CDRConstraintsEnum.Hide)
										{
											ebWorkTypeDesc.Visible = false;
										}
									}
								}
							}

							//NUMBER OF PROJ
							ops = new DBOperativeCollection();
							con.Clear();
							ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.NoOfProjs));
							ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));
							res = con.Load(ops);
							if (res.IsSuccess && (!res.IsNoDataFound))
							{
								if (con.Setting != CDRConstraintsEnum.Show)
								{
									EditBox ebNoOfProjs = (EditBox)FindControl(GetDecoratedName("ebNoOfProjs"));
									if (ebNoOfProjs != null)
									{
										switch (con.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebNoOfProjs.Visible = false;
												break;

											case CDRConstraintsEnum.Lock:
												ebNoOfProjs.Enabled = false;
												break;
										}
									}
								}
							}

							//NUMBER OF PAGES
							ops = new DBOperativeCollection();
							con.Clear();
							ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.NoOfPages));
							ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));
							res = con.Load(ops);
							if (res.IsSuccess && (!res.IsNoDataFound))
							{
								if (con.Setting != CDRConstraintsEnum.Show)
								{
									EditBox ebNoOfPages = (EditBox)FindControl(GetDecoratedName("ebNoOfPages"));
									if (ebNoOfPages != null)
									{
										switch (con.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebNoOfPages.Visible = false;
												break;

											case CDRConstraintsEnum.Lock:
												ebNoOfPages.Enabled = false;
												break;
										}
									}
								}
							}

							//PRIORITY
							ops = new DBOperativeCollection();
							con.Clear();
							ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.Priority));
							ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));
							res = con.Load(ops);
							if (res.IsSuccess && (!res.IsNoDataFound))
							{
								if (con.Setting != CDRConstraintsEnum.Show)
								{
									EditBox ebPriority = (EditBox)FindControl(GetDecoratedName("ebPriority"));
									if (ebPriority != null)
									{
										switch (con.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebPriority.Visible = false;
												break;

											case CDRConstraintsEnum.Lock:
												ebPriority.Enabled = false;
												break;
										}
									}

									EditBox ebPriorityDesc = (EditBox)FindControl(GetDecoratedName("ebPriorityDesc"));
									if (ebPriorityDesc != null)
									{
										if (con.Setting == CDRConstraintsEnum.Hide)
										{
											ebPriorityDesc.Visible = false;
										}
									}
								}
							}

							//OCCUPANCY TYPE
							ops = new DBOperativeCollection();
							con.Clear();
							ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.OccupancyType));
							ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));
							res = con.Load(ops);
							if (res.IsSuccess && (!res.IsNoDataFound))
							{
								if (con.Setting != CDRConstraintsEnum.Show)
								{
									EditBox ebOccupancyType = (EditBox)FindControl(GetDecoratedName("ebOccupancyType"));
									if (ebOccupancyType != null)
									{
										switch (con.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebOccupancyType.Visible = false;
												break;

											case CDRConstraintsEnum.Lock:
												ebOccupancyType.Enabled = false;
												break;
										}
									}

									EditBox ebOccupancyTypeDesc = (EditBox)FindControl(GetDecoratedName("ebOccupancyTypeDesc"));
									if (ebOccupancyTypeDesc != null)
									{
										if (con.Setting == CDRConstraintsEnum.Hide)
										{
											ebOccupancyTypeDesc.Visible = false;
										}
									}
								}
							}

							//COMMENTS
							ops = new DBOperativeCollection();
							con.Clear();
							ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.Comments));
							ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));
							res = con.Load(ops);
							if (res.IsSuccess && (!res.IsNoDataFound))
							{
								if (con.Setting != CDRConstraintsEnum.Show)
								{
									HTMLComments ebComments = (HTMLComments)FindControl(GetDecoratedName("ebComments"));
									if (ebComments != null)
									{
										switch (con.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebComments.Visible = false;
												break;

											case CDRConstraintsEnum.Lock:
												ebComments.Enabled = false;
												break;
										}
									}
								}
							}
						}


						// The site constraint affects the address, parcel, property id and
						// location boxes only when all four are found.
						if (loadingPage == "ProjReviewSiteTab")
						{
							//SITE
							ops = new DBOperativeCollection();
							con.Clear();
							ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.Site));
							ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));
							res = con.Load(ops);
							if (res.IsSuccess && (!res.IsNoDataFound))
							{
								if (con.Setting != CDRConstraintsEnum.Show)
								{
									EditBox ebAddress = (EditBox)FindControl(GetDecoratedName("ebAddress"));
									EditBox ebParcel = (EditBox)FindControl(GetDecoratedName("ebParcel"));
									EditBox ebPropertyID = (EditBox)FindControl(GetDecoratedName("ebPropertyID"));
									EditBox ebApplLocation = (EditBox)FindControl(GetDecoratedName("ebApplLocation"));

									if ((ebAddress != null) &&
										(ebParcel != null) &&
										(ebPropertyID != null) &&
										(ebApplLocation != null))
									{
										// The asset box is optional here; if it is found, it
										// follows the other four.
										EditBox ebAsset = (EditBox)FindControl(GetDecoratedName("ebAsset"));

										switch (con.Setting)
										{
											case CDRConstraintsEnum.Hide:
												ebAddress.Visible = false;
												ebParcel.Visible = false;
												ebPropertyID.Visible = false;
												ebApplLocation.Visible = false;

												if (ebAsset != null)
												{
													ebAsset.Visible = false;
												}
												break;

											case CDRConstraintsEnum.Lock:
												ebAddress.Enabled = false;
												ebParcel.Enabled = false;
												ebPropertyID.Enabled = false;
												ebApplLocation.Enabled = false;

												if (ebAsset != null)
												{
													ebAsset.Enabled = false;
												}
												break;
										}
									}
								}
							}
						}
					}
				}
			}

			return res;

		}

		/// <summary>
		/// Re-applies constraints after next or previous navigation by queuing client attribute
		/// commands instead of changing server controls. For each field that has a constraint,
		/// Required is set to false, and Visible is set to false for Hide or true for any other
		/// setting, so Lock shows the field here. Fields without a constraint get no command and
		/// keep their current page state. With a process state key of 1 or less, every field is
		/// reset to visible and not required.
		/// </summary>
		private Result InfoNextPrevCheckConstraints()
		{
			Result res = Result.Success;

			// Get access to the constraints
			IReview rev = (IReview)CompList.GetByID(m_REV);
			if (rev != null)
			{
				if (rev.ProjectApplication.ProcessState.ProcessStateKey > 1)
				{
					IConstraint con = (IConstraint)ServerApplication.NewComponent("Welririx.CDR.Project.Constraint", null, CurrentUser);
					if (con != null)
					{
						DBOperativeCollection ops = new DBOperativeCollection();

						//INFO TAB

						//CALCULATED VALUATION
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.CalculatedValuation));
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));
						res = con.Load(ops);
						if (res.IsSuccess && (!res.IsNoDataFound))
						{
							// Required is set to false in both branches; only Visible depends on
							// the setting.
							if (con.Setting == CDRConstraintsEnum.Hide)
							{
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"), "Visible", false));
							}
							else
							{
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"), "Visible", true));
							}
						}

						//DECLAREDVALUATION
						ops = new DBOperativeCollection();
						con.Clear();
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.DeclaredValuation));
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));
						res = con.Load(ops);
						if (res.IsSuccess && (!res.IsNoDataFound))
						{
							if (con.Setting == CDRConstraintsEnum.Hide)
							{
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"), "Visible", false));
							}
							else
							{
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"), "Visible", true));
							}
						}

						//SIZE - AREA
						ops = new DBOperativeCollection();
						con.Clear();
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.SizeArea));
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));
						res = con.Load(ops);
						if (res.IsSuccess && (!res.IsNoDataFound))
						{
							if (con.Setting == CDRConstraintsEnum.Hide)
							{
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeArea"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeArea"), "Visible", false));
								// The size area constraint also hides or shows the unit of measure
								// box.
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebUOM"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebUOM"), "Visible", false));
							}
							else
							{
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeArea"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeArea"), "Visible", true));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebUOM"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebUOM"), "Visible", true));
							}
						}

						//SIZE - DESCRIPTION
						ops = new DBOperativeCollection();
						con.Clear();
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.SizeDescription));
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));
						res = con.Load(ops);
						if (res.IsSuccess && (!res.IsNoDataFound))
						{
							if (con.Setting == CDRConstraintsEnum.Hide)
							{
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeDescription"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeDescription"), "Visible", false));
							}
							else
							{
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeDescription"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeDescription"), "Visible", true));
							}
						}

						//PHASE NAME
						ops = new DBOperativeCollection();
						con.Clear();
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.PhaseName));
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));
						res = con.Load(ops);
						if (res.IsSuccess && (!res.IsNoDataFound))
						{
							if (con.Setting == CDRConstraintsEnum.Hide)
							{
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseName"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseName"), "Visible", false));
							}
							else
							{
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseName"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseName"), "Visible", true));
							}
						}

						//PHASE NUMBER
						ops = new DBOperativeCollection();
						con.Clear();
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.PhaseNo));
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));
						res = con.Load(ops);
						if (res.IsSuccess && (!res.IsNoDataFound))
						{
							if (con.Setting == CDRConstraintsEnum.Hide)
							{
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseNumber"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseNumber"), "Visible", false));
							}
							else
							{
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseNumber"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseNumber"), "Visible", true));
							}
						}

						//SUBDIVISION
						ops = new DBOperativeCollection();
						con.Clear();
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.SubdivisionName));
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));
						res = con.Load(ops);
						if (res.IsSuccess && (!res.IsNoDataFound))
						{
							if (con.Setting == CDRConstraintsEnum.Hide)
							{
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSubdivision"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSubdivision"), "Visible", false));
							}
							else
							{
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSubdivision"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSubdivision"), "Visible", true));
							}
						}

						//WORK TYPE
						ops = new DBOperativeCollection();
						con.Clear();
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.WorkType));
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));
						res = con.Load(ops);
						if (res.IsSuccess && (!res.IsNoDataFound))
						{
							if (con.Setting == CDRConstraintsEnum.Hide)
							{
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkType"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkType"), "Visible", false));
								// The work type description follows the work type constraint here,
								// and any setting other than Hide shows it.
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkTypeDesc"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkTypeDesc"), "Visible", false));
							}
							else
							{
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkType"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkType"), "Visible", true));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkTypeDesc"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkTypeDesc"), "Visible", true));
							}
						}

						//NUMBER OF PROJ
						ops = new DBOperativeCollection();
						con.Clear();
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.NoOfProjs));
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));
						res = con.Load(ops);
						if (res.IsSuccess && (!res.IsNoDataFound))
						{
							if (con.Setting == CDRConstraintsEnum.Hide)
							{
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfProjs"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfProjs"), "Visible", false));
							}
							else
							{
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfProjs"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfProjs"), "Visible", true));
							}
						}

						//NUMBER OF PAGES
						ops = new DBOperativeCollection();
						con.Clear();
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.NoOfPages));
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));
						res = con.Load(ops);
						if (res.IsSuccess && (!res.IsNoDataFound))
						{
							if (con.Setting == CDRConstraintsEnum.Hide)
							{
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"), "Visible", false));
							}
							else
							{
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"), "Visible", true));
							}
						}

						//PRIORITY
						ops = new DBOperativeCollection();
						con.Clear();
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.Priority));
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));
						res = con.Load(ops);
						if (res.IsSuccess && (!res.IsNoDataFound))
						{
							if (con.Setting == CDRConstraintsEnum.Hide)
							{
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Visible", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"), "Visible", false));
							}
							else
							{
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Visible", true));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"), "Visible", true));
							}
						}

						//OCCUPANCY TYPE
						ops = new DBOperativeCollection();
						con.Clear();
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.OccupancyType));
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));
						res = con.Load(ops);
						if (res.IsSuccess && (!res.IsNoDataFound))
						{
							if (con.Setting == CDRConstraintsEnum.Hide)
							{
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"), "Visible", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"), "Visible", false));
							}
							else
							{
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"), "Visible", true));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"), "Visible", true));
							}
						}

						//COMMENTS
						ops = new DBOperativeCollection();
						con.Clear();
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.Comments));
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));
						res = con.Load(ops);
						if (res.IsSuccess && (!res.IsNoDataFound))
						{
							if (con.Setting == CDRConstraintsEnum.Hide)
							{
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Visible", false));
							}
							else
							{
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Required", false));
								res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Visible", true));
							}
						}

						// SITE TAB

						// ADDRESS
						ops = new DBOperativeCollection();
						con.Clear();
						// On this path the site fields are governed by the Address constraint
						// type, not Site. The location box gets only Visible, never Required.
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.ConstraintControlType", ComparisonOperator.EqualsTo, CDRConstraintControlEnum.Address));
						ops.Add(new IDOperativeByCommonID("CDR.Project", "Constraint.Milestone.ProcessStateKey", ComparisonOperator.EqualsTo, rev.ProjectApplication.ProcessState.ProcessStateKey));
						res = con.Load(ops);
						if (res.IsSuccess && (!res.IsNoDataFound))
						{
							switch (con.Setting)
							{
								case CDRConstraintsEnum.Hide:
									res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Required", false));
									res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Visible", false));

									// Parcel.
									res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"), "Required", false));
									res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"), "Visible", false));

									// Property Id.
									res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"), "Required", false));
									res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"), "Visible", false));

									// When HasAsset is false, ebAsset gets no command, so it keeps
									// the hidden state InitialLoad gave it.
									if (HasAsset)
									{
										// Asset Id.
										res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Required", false));
										res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Visible", false));
									}

									// Appl. Location
									res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebApplLocation"), "Visible", false));
									break;

								default:
									res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Required", false));
									res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Visible", true));

									// Parcel.
									res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"), "Required", false));
									res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"), "Visible", true));

									// Property Id.
									res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"), "Required", false));
									res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"), "Visible", true));

									if (HasAsset)
									{
										// Asset Id.
										res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Required", false));
										res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Visible", true));
									}

									// Appl. Location
									res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebApplLocation"), "Visible", true));
									break;
							}
						}
					}
				}
				else
				{
					// With a process state key of 1 or less, every constrained field is shown and
					// made optional, which undoes any hiding left over from the previously viewed
					// review.
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"), "Required", false));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebCalculatedValuation"), "Visible", true));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"), "Required", false));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebDeclaredValuation"), "Visible", true));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeArea"), "Required", false));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeArea"), "Visible", true));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebUOM"), "Required", false));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebUOM"), "Visible", true));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeDescription"), "Required", false));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSizeDescription"), "Visible", true));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseName"), "Required", false));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseName"), "Visible", true));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseNumber"), "Required", false));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPhaseNumber"), "Visible", true));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSubdivision"), "Required", false));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebSubdivision"), "Visible", true));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkType"), "Required", false));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkType"), "Visible", true));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkTypeDesc"), "Required", false));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebWorkTypeDesc"), "Visible", true));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfProjs"), "Required", false));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfProjs"), "Visible", true));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"), "Required", false));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebNoOfPages"), "Visible", true));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Required", false));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriority"), "Visible", true));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"), "Required", false));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPriorityDesc"), "Visible", true));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"), "Required", false));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyType"), "Visible", true));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"), "Required", false));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebOccupancyTypeDesc"), "Visible", true));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Required", false));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebComments"), "Visible", true));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Required", false));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAddress"), "Visible", true));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"), "Required", false));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebParcel"), "Visible", true));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"), "Required", false));
					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebPropertyID"), "Visible", true));

					// The asset box is reset only when the user may see assets.
					if (HasAsset)
					{
						// Asset Id.
						res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Required", false));
						res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebAsset"), "Visible", true));
					}

					res += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("ebApplLocation"), "Visible", true));
				}
			}

			return res;

		}

		/// <summary>
		/// Opens the asset viewer for the application's asset when its key is above 1, loading the
		/// application first if needed. When the linear from and to values are both 0 or less, the
		/// plain asset viewer opens. Otherwise the roadway viewer gets the asset key and the range;
		/// for example, from 0 to 250 opens the roadway viewer for that span.
		/// </summary>
		public Result OnAssetInfoViewer()
		{
			Result res = Result.Success;

			IReview rev = (IReview)CompList.GetByID(m_REV);

			if (rev != null)
			{
				// The application is loaded only when not loaded already, so its asset key and
				// linear range can be read.
				if (!rev.ProjectApplication.IsLoaded)
				{
					rev.ProjectApplication.LoadByKey();
				}
				int key = rev.ProjectApplication.Asset.AssetKey;
				if (key > 1)
				{
					if ((rev.ProjectApplication.LinearFromFeet <= 0.0) && (rev.ProjectApplication.LinearToFeet <= 0.0))
						res = CallChildApplet("Welririx.AssetManagement.AssetInfoViewerApplet", null, rev.ProjectApplication.Asset.AssetKey);
					else
					{
						res = CallChildApplet("Welririx.AssetManagement.Roadway.RoadwayInfoViewerApplet", null, rev.ProjectApplication.Asset.AssetKey, rev.ProjectApplication.LinearFromFeet, rev.ProjectApplication.LinearToFeet, true);
					}
				}
			}

			return res;
		}

		/// <summary>
		/// Records results from the history tab, refreshing the grid state before reading its
		/// selection. One selected row opens the single-record applet with that row's ReviewKey
		/// cell, several rows open the group applet with all selected keys, and none shows a
		/// localized message. The history grid state must be found, because it is used without a
		/// null check.
		/// </summary>
		public Result OnRecordResult()
		{
			Result res = Result.Success;

			GridState gs = GetControlValContaining<GridState>(HistoryGridKey);

			gs.Refresh(true);
			if (gs.SelectedKeys != null && gs.SelectedKeys.Length > 0)
			{
				if (gs.SelectedKeys.Length == 1)
				{
					// The single-record applet receives the ReviewKey cell of the first selected
					// row, not the grid's selected key.
					CallChildApplet("Welririx.CDR.Project.ProjReviewRecordResultApplet", OnRecordResultCallback, gs.SelectedRows[0].Cells["ReviewKey"].Value);
				}
				else
				{
					CallChildApplet("Welririx.CDR.Project.ProjReviewRecordResultGroupApplet", OnRecordResultCallback, gs.SelectedKeys);
				}
			}
			else
			{
				OpenMessageBox(LoadLocalString(NoSelectedReviewsLocalizedKey));
			}

			return res;
		}

		/// <summary>
		/// Callback for the record results applets and for ReloadInfoViewer. values[0], converted
		/// to bool, says whether to refresh: when true, the application's reviews are reloaded and
		/// the history grid is refreshed. A null or empty values array returns success.
		/// </summary>
		public Result OnRecordResultCallback(params object[] values)
		{
			Result res = Result.Success;

			if ((values != null) && (values.Length > 0))
			{
				if (Convert.ToBoolean(values[0]))
				{
					IReview rev = CompList.GetById<IReview>(m_REV);
					// The reviews are reloaded before the grid refresh, and the refresh is skipped
					// if that load fails.
					res = rev.ProjectApplication.Reviews.Load();

					if (res.IsSuccess)
					{
						// Any exception while finding or refreshing the grid is caught here and
						// returned as a critical result instead of propagating.
						try
						{
							// ReviewHistoryGridApplet/historyGrid
							GridState gs = GetControlValContaining<GridState>(HistoryGridKey);
							
							if (gs != null)
							{
								res = gs.Refresh(true);
							}
						}
						catch (Exception e)
						{
							// The result carries code -1 with Critical severity and has the caught
							// exception attached.
							res = new Result(-1, ResultSeverity.Critical, "Could not find history gridstate.", e);
						}
					}
				}
			}

			return res;
		}
	}
}
