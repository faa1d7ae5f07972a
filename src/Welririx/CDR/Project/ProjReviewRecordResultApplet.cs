/*
 * Drives the web page where a user records the result of a single project review, with tabs for
 * details, attachments, plan tracking, conditions, log and problems. SetDefaultValues seeds the
 * component list with three fresh business components: the review itself under "Review", a second
 * review under "ReReview" for scheduling a follow-up, and a review problem under "ReviewProblem"
 * for resolution data. InitView loads the review by key and opens the page. InitialLoad then fills
 * the tabs and applies access rights built from the application type, review type and application
 * status codes. Saving goes through OnRecordResultSave, which branches on the result's action into
 * a re-review popup, a resolve-information popup or a direct save. The modal OK handlers hand back
 * to SaveReview, and the view state values "Updated" and "CurrentAction" carry the outcome between
 * these steps.
 */
namespace Welririx.CDR.Project
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Events;
    using Welririx.Resources;
    using Welririx.Core.AccessControl;
    using System.Web.UI.WebControls;
    using System.Security;
    /// <summary>
    /// The applet keeps its components in CompList under the string ids declared below. Its
    /// per-instance session entries are keyed by VContext.InstanceId, so two open instances in one
    /// session do not overwrite each other.
    /// </summary>
    public class ProjReviewRecordResultApplet : InfoViewerApplet
    {
        /// <summary>
        /// Component id of the review being recorded; every lookup of the main review in this class
        /// uses it.
        /// </summary>
        private const string m_Review = "Review";
        private const int m_nActionAdd = 1;
        private const int m_nActionUpd = 2;
        private const string ApplicationDetailMoniker = "Welririx.CDR.Project.ApplicationDetail";
        private const string ReviewDetailMoniker = "Welririx.CDR.Project.ReviewDetail";
        private const string ApplicationDetailsPopupAppletMoniker = "Welririx.CDR.Project.ProjApplicationDetailsPopupApplet";
        private const string ReviewDetailsPopupAppletMoniker = "Welririx.CDR.Project.ProjReviewDetailsPopupApplet";
        private const string m_ProjReview = "Review";
        /// <summary>
        /// Component id of the second review that OnReReviewOkay and SaveReview pass to
        /// RecordReviewResult as the re-review.
        /// </summary>
        private const string m_ProjReReview = "ReReview";
        /// <summary>
        /// Component id of the review problem that carries resolution information into SaveReview.
        /// </summary>
        private const string m_ProjResolutionInfo = "ReviewProblem";
        /// <summary>
        /// View state key for a flag set true once a result has been recorded or a modal was
        /// confirmed. OnClose and OnCancelClick report it back to the caller.
        /// </summary>
        private const string UPDATED = "Updated";
        public ProjReviewRecordResultApplet()
        {
        }
        /// <summary>
        /// Session key for the info viewer's initial value, prefixed with the instance id;
        /// CleanUpStateSettings removes it from the session.
        /// </summary>
        private string InitialValue
        {
            get
            {
                return VContext.InstanceId + "_InfoViewerInitVal";
            }
        }
        public string ComponentName
        {
            get
            {
                return VContext.InstanceId + "_InfoViewerComponentName";
            }
        }
        private string GridName
        {
            get
            {
                return VContext.InstanceId + "_InfoViewerGridName";
            }
        }
        /// <summary>
        /// Session key for the last zoom column; removed from the session on clean-up.
        /// </summary>
        private string ZoomColumn
        {
            get
            {
                return VContext.InstanceId + "_LastZoomColumn";
            }
        }
        /// <summary>
        /// Returns the key of the "Review" component, or 0 when no such component is in CompList,
        /// for example before SetDefaultValues has run.
        /// </summary>
        public int ReviewKey
        {
            get
            {
                int key = 0;
                if (CompList.GetById<IReview>(m_Review) != null)
                {
                    IReview review = CompList.GetById<IReview>(m_Review);
                    if (review != null)
                    {
                        key = review.ReviewKey;
                    }
                }
                return key;
            }
        }
        protected override string PageUrl
        {
            get
            {
                return PagePath + "/ProjReviewRecordResult.aspx";
            }
        }
        /// <summary>
        /// Session key that records which control opened a popup, so PopupClosed knows where to
        /// write the chosen value. Its value is the source control id.
        /// </summary>
        protected string SessionPopupSource
        {
            get
            {
                return VContext.InstanceId + "_SOURCE";
            }
        }
        /// <summary>
        /// Holds "applicationType/reviewType" as written by SetAccessFromReviewType. It is null
        /// until that method first runs, and is cleared in CleanUpStateSettings.
        /// </summary>
        protected string CurrentReviewType
        {
            get
            {
                return (string)GetStateValue("CurrentReviewType");
            }
            set { SaveStateValue("CurrentReviewType", value); }
        }
        public string AccessType { get { return "RevRecordResult"; } }
        /// <summary>
        /// Builds the access-right prefix from CurrentReviewType, or returns null when it is unset.
        /// Example: "Residential/Final" splits into "Residential" and "Final" and gives
        /// "CDR/Project/Application Types/Residential/Review/Final/Record Review Results/".
        /// </summary>
        public string BaseAccessPath
        {
            get
            {

                if (CurrentReviewType != null)
                {
                    String applicationType = CurrentReviewType.Split('/')[0];
                    String reviewType = CurrentReviewType.Split('/')[1];
                    return "CDR/Project/Application Types/" + applicationType + "/Review/" + reviewType + "/Record Review Results/";
                }
                else
                    return null;
            }
        }
        protected override Result RetrieveStateSettings()
        {
            Result result = base.RetrieveStateSettings();
            return result;
        }
        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
        }
        /// <summary>
        /// Clears every view state value this applet writes, including the per-instance popup
        /// source key, and then removes the instance-prefixed session entries. Both stores are
        /// used, so both must be cleaned.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            this.ClearStateValue("CurrentPage");
            this.ClearStateValue("CurrentReviewType");
            this.ClearStateValue("InfoViewerGridName");
            this.ClearStateValue("InfoViewerInitVal");
            this.ClearStateValue("InfoViewerComponentName");
            this.ClearStateValue("LastZoomColumn");
            this.ClearStateValue(this.SessionPopupSource);
            this.ClearStateValue("IsZoomView");
            this.ClearStateValue("CurrentAction");
            this.ClearStateValue(UPDATED);
            VContext.Session.Remove(SessionPopupSource);
            VContext.Session.Remove(GridName);
            VContext.Session.Remove(ZoomColumn);
            VContext.Session.Remove(ComponentName);
            VContext.Session.Remove(InitialValue);
        }
        /// <summary>
        /// Resets the page to a fresh set of components. The list is cleared first so components
        /// from an earlier view do not remain next to the new ones. Exceptions are shown in an
        /// error box, and the result from base.SetDefaultValues is still returned.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;
            PageValidationMode = PageValidationMode.Full;
            try
            {
                result = base.SetDefaultValues();

                if (CompList != null)
                {
                    CompList.Clear();
                }

                // Three separate components are created. The same Review moniker is used for both
                // the main review and the re-review, but each is stored under its own id.
                IReview review = (IReview)ServerApplication.NewComponent("Welririx.CDR.Project.Review", null, CurrentUser);
                if (review != null)
                {
                    CompList.Add(review, m_Review);
                }

                IReview reReview = (IReview)ServerApplication.NewComponent("Welririx.CDR.Project.Review", null, CurrentUser);
                if (reReview != null)
                {
                    CompList.Add(reReview, m_ProjReReview);
                }

                IReviewProblem reviewProblem = (IReviewProblem)ServerApplication.NewComponent("Welririx.CDR.Project.ReviewProblem", null, CurrentUser);
                if (reviewProblem != null)
                {
                    CompList.Add(reviewProblem, m_ProjResolutionInfo);
                }

                // OnCancelClick and OnClose cast this value to bool, so it has to be set before
                // either of them runs.
                SaveStateValue(UPDATED, false);
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// Declares a single page item that ties ProjReviewRecordResult.aspx to the
        /// ProjectApplication business object under "Review".
        /// </summary>
        public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
        {

            BusObjColl = new BusObjPageCollection();
            BusObjColl.Add(new BusObjPageItem("ProjReviewRecordResult.aspx",
                                    "Welririx.CDR.Project.ProjectApplication",
                                    "Review"));

            return Result.Success;
        }
        /// <summary>
        /// Sends client commands that enable or disable both the assign-review and save-and-close
        /// buttons on the page's navigation bar. The Result values from both commands are combined.
        /// </summary>
        private Result DisableSaveButton(bool disable)
        {
            Result result = Result.Success;
            result += Page.AddCommand(new CmdSetInternalButtonDisabled("nbProjReviewRecordResult", "btnAssignReview", disable));
            result += Page.AddCommand(new CmdSetInternalButtonDisabled("nbProjReviewRecordResult", "btnSaveClose", disable));

            return result;
        }
        /// <summary>
        /// Searches the control tree depth first and returns the first NavigationBar found,
        /// checking the control itself before its children in order. It returns null when none is
        /// found.
        /// </summary>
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
                    {
                        return nb;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Entry point with a bare review key. It stores the info viewer settings, loads the review
        /// with its collections, and opens the 800 by 636 window. It also records CurrentPage so
        /// that InitialLoad recognizes this page on the next request.
        /// </summary>
        public override Result InitView(object objKey)
        {
            Result result = Result.Success;
            try
            {
                // The key is unboxed directly, so the caller must pass a boxed int.
                int reviewKey = (int)objKey;
                // IsZoomView defaults to false only when it is unset, so a value stored by the
                // array overload before it calls here is kept.
                if (GetStateValue("IsZoomView") == null)
                {
                    SaveStateValue("IsZoomView", false);
                }
                InitInfoViewer(reviewKey, m_Review);
                IReview review = CompList.GetByID(m_Review) as IReview;
                review.ReviewKey = reviewKey;
                review.ProcessCollectionsRecursively = true;
                result = review.LoadByKey();
                if (result.IsSuccess)
                {
                    // The linked project application is loaded only when its key is greater than
                    // 1. Otherwise it stays as loaded with the review.
                    if (review.ProjectApplication.ProjectApplicationKey > 1)
                    {
                        review.ProjectApplication.LoadByKey();
                    }
                    result = OpenWindow(PagePath + "/ProjReviewRecordResult.aspx", 800, 636);
                    SaveStateValue("CurrentPage", "ProjReviewRecordResult.aspx");
                }
                else
                {
                    // A failed load is rethrown so it reaches the catch and is shown in an error
                    // box. The failing result is still returned to the caller.
                    throw new Exception(result.Description);
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return result;
        }
        /// <summary>
        /// Takes the review key at index 0 and, when exactly two items are passed, stores index 1
        /// as IsZoomView before delegating to InitView(object). A null array returns an error
        /// result with code 3622002 and does not open anything.
        /// </summary>
        public Result InitView(object[] oParam)//objects will be the Key and the IsClosed bool variable.
        {
            Result result = Result.Success;
            if (oParam != null)
            {
                int reviewKey = (int)oParam[0];
                if (oParam.Length == 2)
                {
                    SaveStateValue("IsZoomView", (bool)oParam[1]);
                }
                result = this.InitView(reviewKey);
            }
            else
            {
                result = new Result(3622002L, ResultSeverity.Error, "No Review Key Provided");
            }
            return result;
        }

        protected override Result InitialLoad(string id)
        {
            Result result = Result.Success;
            result += base.InitialLoad(id);
            return result;
        }
        /// <summary>
        /// Runs page-level setup only when the stored current page is ProjReviewRecordResult.aspx.
        /// The re-review and resolve-info pages also change CurrentPage, and for them this setup is
        /// skipped.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            string sessionCurrentPage = "";
            sessionCurrentPage = (string)GetStateValue("CurrentPage");
            if (sessionCurrentPage.Length > 0 &&
                sessionCurrentPage.CompareTo("ProjReviewRecordResult.aspx") == 0)
            {
                ProjReviewRecordResult page = this.VContext.Page as ProjReviewRecordResult;
                TabPane TPane = page.FindControl("tpResultInfo") as TabPane;
                // Each tab page bound to this applet's moniker is tied to this instance. Its
                // content is then loaded by its Method name: results, problems or conditions. Tabs
                // with other methods are left for the Rule_swp handlers.
                foreach (System.Web.UI.Control item in TPane.Controls)
                {
                    TabPage tp = item as TabPage;
                    if (tp.Moniker == "Welririx.CDR.Project.ProjReviewRecordResultApplet")
                    {
                        tp.AppletId = VContext.InstanceId;
                        switch (tp.Method)
                        {
                            case "Rule_swpResults":
                                result += tp.LoadContent(PagePath + "/ProjRevRecResultsTabResults.ascx");
                                break;
                            case "Rule_swpProblems":
                                result += tp.LoadContent(PagePath + "/ProjRevRecResultsTabProblems.ascx");
                                break;
                            case "Rule_swpConditions":
                                result += tp.LoadContent(PagePath + "/ProjRevRecResultsTabConditions.ascx");
                                break;
                        }
                    }
                }
                // Access is applied after the base load, with cameFromNextPrevious false. The save
                // buttons are therefore only re-evaluated when the application and review type
                // pair has changed.
                result += base.InitialLoad();
                result += this.SetAccessFromReviewType(false);
            }
            return result;
        }

        /// <summary>
        /// Does not load anything. It only records in view state the decorated grid name, the
        /// starting key, the component id and "Review.ReviewKey" as the zoom column, which the info
        /// viewer base uses for paging.
        /// </summary>
        public override Result InitInfoViewer(object key, string componentName)
        {
            this.SaveStateValue("InfoViewerGridName", GetDecoratedName("gProjReviews"));
            this.SaveStateValue("InfoViewerInitVal", key);
            this.SaveStateValue("InfoViewerComponentName", componentName);
            this.SaveStateValue("LastZoomColumn", "Review.ReviewKey");
            return Result.Success;
        }


        /// <summary>
        /// Handles paging to an adjacent review. A non-string value is taken as the new review key:
        /// the review is reloaded and access is re-applied with cameFromNextPrevious true, so the
        /// save buttons follow the new record's status. A string value skips the reload.
        /// </summary>
        public override Result InfoPreviousButtonClicked(object val, bool windowClosed)
        {
            Result result = Result.Success;
            if (!(val is string))
            {
                IReview review = CompList.GetByID(m_Review) as IReview;
                if (review != null)
                {
                    review.ReviewKey = (int)val;
                    review.LoadByKey();
                }
                result += this.SetAccessFromReviewType(true);
            }
            result += base.InfoPreviousButtonClicked(val, windowClosed);
            if (result.IsSuccess)
            {
                // The assigned plan copy child applet, when it exists, is told to reset to the
                // current ReviewKey so it shows data for the new review.
                VisualDelegate vd = FindChild("Welririx.CDR.AssignedPlanCopyApplet");
                if (vd != null)
                {
                    result += CallChildApplet(vd, "ResetReview", ReviewKey);
                }
            }
            if (result.IsSuccess)
            {
                this.SetAccessOnAttachmentArea();
            }
            // These last two steps assign rather than add to result, so the returned result
            // reflects the most recent access step.
            if (result.IsSuccess)
            {
                result = this.SetAccessOnApplicationDetailArea();
            }
            if (result.IsSuccess)
            {
                result = this.SetAccessOnReviewDetailArea();
            }


            return result;
        }
        /// <summary>
        /// Mirrors InfoPreviousButtonClicked for the next record: the same reload, the same child
        /// reset and the same access steps in the same order.
        /// </summary>
        public override Result InfoNextButtonClicked(object val, bool windowClosed)
        {
            Result result = Result.Success;
            if (!(val is string))
            {
                IReview review = CompList.GetByID(m_Review) as IReview;
                if (review != null)
                {
                    review.ReviewKey = (int)val;
                    review.LoadByKey();
                }
                result += this.SetAccessFromReviewType(true);
            }
            result += base.InfoNextButtonClicked(val, windowClosed);
            if (result.IsSuccess)
            {
                VisualDelegate vd = FindChild("Welririx.CDR.AssignedPlanCopyApplet");
                if (vd != null)
                {
                    result += CallChildApplet(vd, "ResetReview", ReviewKey);
                }
            }
            if (result.IsSuccess)
            {
                this.SetAccessOnAttachmentArea();
            }
            if (result.IsSuccess)
            {
                result = this.SetAccessOnApplicationDetailArea();
            }
            if (result.IsSuccess)
            {
                result = this.SetAccessOnReviewDetailArea();
            }


            return result;
        }


        /// <summary>
        /// Loads the application details user control into the tab named by keys[0]. Access is
        /// applied afterwards because the grid only exists once the control has been loaded.
        /// </summary>
        public Result Rule_swpApplicationDetails(params object[] keys)
        {
            Result result = Result.Success;
            result = base.FillTab(VContext.SourceID, (string)keys[0], PagePath + "/ProjReviewApplicationDetails.ascx");
            if (result.IsSuccess)
            {
                result = this.SetAccessOnApplicationDetailArea();
            }
            return result;
        }

        /// <summary>
        /// Loads the review details control into the requested tab and then applies its grid
        /// access, for the same reason as the application details tab.
        /// </summary>
        public Result Rule_swpReviewDetails(params object[] keys)
        {
            Result result = Result.Success;
            result = base.FillTab(VContext.SourceID, (string)keys[0], PagePath + "/ProjReviewReviewDetails.ascx");
            if (result.IsSuccess)
            {
                result = this.SetAccessOnReviewDetailArea();
            }
            return result;
        }
        public Result Rule_swpPlanTracking(params object[] keys)
        {
            Result result = Result.Success;
            result = base.FillTab(VContext.SourceID, (string)keys[0], PagePath + "/ProjReviewPlanTrackingTab.ascx");
            return result;
        }

        public Result Rule_swpComments(params object[] keys)
        {
            Result result = Result.Success;
            result = base.FillTab(VContext.SourceID, (string)keys[0], PagePath + "/ProjRevRecResultsTabComments.ascx");
            return result;
        }


        public Result Rule_swpLog(params object[] keys)
        {
            Result result = Result.Success;
            result = base.FillTab(VContext.SourceID, (string)keys[0], PagePath + "/ProjRevRecResultsTabLog.ascx");
            return result;
        }
        /// <summary>
        /// Refills the attachments tab using fixed pane and page ids rather than the event source,
        /// so it can be called outside a tab-swap event.
        /// </summary>
        private Result ReloadAttachments()
        {
            Result result = Result.Success;
            result = base.FillTab("tpResultInfo", "tpgAttachments", PagePath + "/ProjReviewAttachmentsTab.ascx");
            return result;
        }
        /// <summary>
        /// Loads the attachments control and then pushes view, add and delete access onto it.
        /// </summary>
        public Result Rule_swpAttachments(params object[] keys)
        {
            Result result = Result.Success;
            result = base.FillTab(VContext.SourceID, (string)keys[0], PagePath + "/ProjReviewAttachmentsTab.ascx");
            if (result.IsSuccess)
            {
                this.SetAccessOnAttachmentArea();
            }
            return result;
        }

        /// <summary>
        /// Opens the filter-code popup for review result codes. The code typed in the result box is
        /// passed as the starting value, and the review type key restricts the list.
        /// </summary>
        public Result OnResultCodePopup()
        {
            Result result = Result.Success;
            IReviewResult reviewResult = (IReviewResult)ServerApplication.NewComponent("Welririx.CDR.Project.ReviewResult", null, CurrentUser);
            if (reviewResult != null)
            {
                reviewResult.Code = GetControlValueContaining<string>("ebReviewResult");
            }
            IReview review = CompList.GetByID(m_Review) as IReview;
            if (review != null)
            {
                // The source control id is stored so that PopupClosed writes the chosen code back
                // into the same control.
                VContext.Session[SessionPopupSource] = VContext.SourceID;
                result = CallChildApplet("Welririx.CDR.Project.ProjFilterCodePopupApplet", new EventDelegate(PopupClosed), CDRFilterCodeGroupType.REVIEW_RESULT_TYPE, review.ReviewType.ReviewTypeKey, reviewResult.Code);
            }
            return result;
        }
        /// <summary>
        /// Callback for the popups. A GridState as the first item writes its selected key into the
        /// stored source control. Any other first item writes its string form instead. Null or
        /// empty input does nothing.
        /// </summary>
        public Result PopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                if (VContext.Session[SessionPopupSource] != null)
                {
                    this.PerformToWindow = false;
                    string popupId = (string)VContext.Session[SessionPopupSource];
                    // The source entry is removed before the value is written, so a repeated
                    // callback finds no entry and changes nothing.
                    VContext.Session.Remove(SessionPopupSource);
                    GridState gs = info[0] as GridState;
                    if (gs.SelectedKey != null)
                    {
                        return SetControlValue(popupId, Converter.CastToString(gs.SelectedKey));
                    }
                }
            }
            else if (info != null && info.Length > 0)
            {
                if (VContext.Session[SessionPopupSource] != null)
                {
                    string popupId = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);
                    base.SetControlValue(popupId, info[0].ToString());
                }
            }
            return Result.Success;
        }
        /// <summary>
        /// Discards all components and closes the view without reporting anything back.
        /// </summary>
        public void OnRecordResultCancel()
        {
            this.CompList.Clear();
            base.CloseView();
        }
        /// <summary>
        /// Closes the modal view and passes the Updated flag, so the caller can tell whether
        /// anything was saved.
        /// </summary>
        public Result OnCancelClick()
        {
            bool isClosed = (bool)GetStateValue(UPDATED);
            return CloseModalView(isClosed);
        }
        /// <summary>
        /// OK handler on the re-review page. After page validation it marks the re-review as
        /// assigned only when AssignedTo has an EmployeeID that is neither empty nor a single
        /// space. It then closes the modal, naming SaveReview with two false arguments, which
        /// matches SaveReview's signature.
        /// </summary>
        public Result OnReReviewOkay()
        {
            Result result = Result.Success;
            bool saveReview = true;

            if (ValidatePageControls())
            {
                IReview reReview = CompList.GetByID(m_ProjReReview) as IReview;
                if (reReview != null)
                {
                    if (reReview.AssignedTo != null && reReview.AssignedTo.EmployeeID.Length > 0 &&
                    reReview.AssignedTo.EmployeeID.CompareTo(" ") != 0)
                    {
                        reReview.IsAssigned = true;
                    }
                    else
                    {
                        reReview.IsAssigned = false;
                    }
                    if (saveReview)
                    {
                        SaveStateValue(UPDATED, true);
                        result = CloseModalView("SaveReview", false, false);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// OK handler on the resolve-information page. When validation passes it sets Updated and
        /// closes the modal the same way, so SaveReview records with the resolution data entered
        /// there.
        /// </summary>
        public Result OnResolveOkay()
        {
            Result result = Result.Success;
            if (ValidatePageControls())
            {
                SaveStateValue(UPDATED, true);
                result = CloseModalView("SaveReview", false, false);
            }
            return result;
        }
        /// <summary>
        /// Records the result using the main review, the re-review and the resolution-info problem
        /// together. It does nothing unless all three components are present. On an exception it
        /// rolls back the review's transaction and shows the error.
        /// </summary>
        public Result SaveReview(bool bUseDefault, bool bCloseProblem)
        {
            Result result = Result.Success;
            IReview review = CompList.GetByID(m_Review) as IReview;
            IReview reReview = CompList.GetByID(m_ProjReReview) as IReview;
            IReviewProblem resolutionInfo = CompList.GetByID(m_ProjResolutionInfo) as IReviewProblem;
            if (review != null && reReview != null && resolutionInfo != null)
            {

                try
                {
                    result += review.RecordReviewResult(reReview, resolutionInfo);
                    if (result.IsSuccess)
                    {
                        // CurrentAction was stored by OnRecordResultSave. "Save&Close" closes the
                        // view, while "Save" or no value keeps the page open and refreshes the
                        // problems grid.
                        if (GetStateValue("CurrentAction") != null)
                        {
                            string str = Converter.CastToString(GetStateValue("CurrentAction"));
                            if (str.Equals("Save&Close"))
                            {
                                SaveStateValue(UPDATED, true);
                                result += OnClose();
                            }
                            else
                            {
                                ReloadProblemsGrid();
                            }
                        }
                        else
                        {
                            ReloadProblemsGrid();
                        }
                    }

                }
                catch (Exception ex)
                {
                    result += review.RollBackTransaction();
                    this.OpenErrorBox(ex);
                }
            }
            return result;
        }

        /// <summary>
        /// Sends a ReloadProblemsGrid event to every child applet whose moniker is the problem grid
        /// applet. For each one it builds a context from this instance's id and page and the
        /// child's id and moniker, and the results of all calls are added together.
        /// </summary>
        public Result ReloadProblemsGrid()
        {
            Result result = Result.Success;
            foreach (VisualDelegate vd in ChildDelegates)
            {
                if (vd.Moniker.Equals("Welririx.CDR.Project.ProjReviewProblemGridApplet"))
                {
                    result += VisualApplet.CallEventProc(
                        new VisualContext(VContext.InstanceId,
                            VContext.Page,
                            null,
                            vd.AppletID,
                            vd.Moniker,
                            null,
                            null),
                            "ReloadProblemsGrid",
                            null,
                            true);
                }
            }

            return result;
        }

        /// <summary>
        /// Save-and-close button handler; it runs the normal save path with "Save&amp;Close" as the
        /// next action.
        /// </summary>
        public Result OnClickRecordCodeViolationSaveAndClose()
        {
            Result result = Result.Success;
            result += OnRecordResultSave("Save&Close");
            return result;
        }
        /// <summary>
        /// Main save path. objValues[0], when given, is the next action ("Save&amp;Close" or
        /// anything else) and is kept in CurrentAction for the later SaveReview step. The method
        /// validates the result code, loads the result definition, and then takes one of three
        /// routes by the result's action.
        /// </summary>
        public Result OnRecordResultSave(params object[] objValues)
        {
            Result result = Result.Success;

            string successKey = "RecordResultSuccess";
            IReview review =
                          CompList.GetByID(m_Review) as IReview;
            if (review != null)
            {
                bool bValidated = true;
                // A blank code skips the filter check. A non-blank code must be valid for the
                // review result group and this review type; otherwise a validation message is set
                // on the result box.
                if (review.ReviewResult.Code.Trim() != "" && !CDRUtils.ValidateFilterCode(CDRProductFamily.PROJECT,
                      CDRFilterCodeGroupType.REVIEW_RESULT_TYPE, review.ReviewType.ReviewTypeKey, review.ReviewResult.Code,
                      CurrentUser))
                {
                    string msg = "Invalid Review Result";
                    result += SetValidationMessage(GetDecoratedName("ebReviewResult"), msg);

                    bValidated = false;
                }
                // Page validation still runs when the code check failed, so all messages appear at
                // once. The save only proceeds when both checks passed and the code is neither
                // empty nor a single space.
                if (ValidatePageControls())
                {
                    if (bValidated && review.ReviewResult.Code.Length > 0 &&
                        review.ReviewResult.Code.CompareTo(" ") != 0)
                    {
                        string strNextAction = Welririx.Core.Business.NullDefault.StringDefault;
                        // With no arguments, CurrentAction is left as it was and strNextAction
                        // keeps its default, so the direct-save branches below behave as a plain
                        // save.
                        if (objValues != null && objValues.Length > 0)
                        {
                            strNextAction = Converter.CastToString(objValues[0]);
                            if (strNextAction.Equals("Save&Close"))
                            {
                                SaveStateValue("CurrentAction", "Save&Close");
                            }
                            else
                            {
                                SaveStateValue("CurrentAction", "Save");
                            }
                        }
                        bool openProblem = false;
                        if (review.GetOpenProblemCount() > 0)
                        {
                            openProblem = true;
                        }
                        // A blank ResultBy is filled with the current user's employee id before
                        // saving.
                        if (string.IsNullOrWhiteSpace(review.ResultBy.EmployeeID))
                        {
                            review.ResultBy.EmployeeID = CurrentUser.Employee.EmployeeID;
                        }

                        // The result is loaded by key so that ResultAction and the auto-resolve
                        // code are known before the route is chosen.
                        result = review.ReviewResult.LoadByKey();
                        if (result.IsSuccess)
                        {

                            if (review.ReviewResult.ResultAction == ProjectReviewResultAction.RE_REVIEW)
                            {
                                // Re-review route: it opens the scheduling modal and returns at
                                // once. The actual save happens later, through OnReReviewOkay and
                                // SaveReview.
                                result = OpenModalWindow(PagePath + "/ProjReReview.aspx", 500, 636, "Schedule Re-Review");
                                SaveStateValue("CurrentPage", "ProjReReview.aspx");
                                return result;
                            }
                            else if (result.IsSuccess && review.ReviewResult.ResultAction == ProjectReviewResultAction.CLOSE)
                            {
                                // Close route: when there is no auto-resolve code and problems are
                                // still open, the user is asked for resolution details in a modal.
                                // In every other case the review is closed directly below.
                                if (string.IsNullOrEmpty(review.ReviewResult.AutoResolveProblem.Code.Trim()))
                                {
                                    if (openProblem)
                                    {
                                        result = OpenModalWindow(PagePath + "/ProjReviewResolveInfo.aspx", 500, 336, "Resolve Information");
                                        SaveStateValue("CurrentPage", "ProjReviewResolveInfo.aspx");
                                        return result;
                                    }
                                }
                                // A new problem carries the auto-resolve code, which may be blank
                                // when no problems were open, and the current time as the
                                // resolution date. It is recorded with no re-review.
                                IReviewProblem problem = NewComponent<IReviewProblem>();
                                if (problem != null)
                                {
                                    problem.Resolution.Code = review.ReviewResult.AutoResolveProblem.Code;
                                    problem.ResolutionDate = DateTime.Now;
                                    result = review.RecordReviewResult(null, problem);
                                    if (result.IsSuccess)
                                    {
                                        this.IsClean = true;
                                        SaveStateValue(UPDATED, true);
                                        if (strNextAction.Equals("Save&Close"))
                                        {
                                            result = OnClose();
                                        }
                                        else
                                        {
                                            OpenMessageBox(LoadLocalString(successKey));
                                            result = ReloadProblemsGrid();

                                        }
                                    }
                                }
                                else
                                {
                                    result = OpenMessageBox("Cannot create ReviewProblem Component");
                                }
                            }
                            else if (result.IsSuccess)
                            {
                                // For any other action the result is recorded with no re-review
                                // and no resolution data.
                                result = review.RecordReviewResult();
                                if (result.IsSuccess)
                                {
                                    if (GetStateValue("IsZoomView") != null)
                                    {
                                        bool isZoomView = (bool)GetStateValue("IsZoomView");

                                    }
                                    this.IsClean = true;
                                    SaveStateValue(UPDATED, true);
                                    if (strNextAction.Equals("Save&Close"))
                                    {
                                        result += OnClose();
                                    }
                                    else
                                    {
                                        OpenMessageBox(LoadLocalString(successKey));

                                        ReloadProblemsGrid();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Closes the view and passes back a single value, the Updated flag.
        /// </summary>
        public Result OnClose()
        {
            bool isClosed = true;
            object[] values = new object[] { (bool)GetStateValue(UPDATED) };
           
            return CloseView(isClosed, values);
        }
        /// <summary>
        /// Finds a grid's state among the posted control values. The key must equal the id or
        /// contain "_" plus the id; for example "x1_gridApplicationDetails" matches
        /// "gridApplicationDetails". The value's type is compared by full name, and null is
        /// returned when nothing matches.
        /// </summary>
        private GridState FindGridState(string sGridID)
        {
            string sName = "_" + sGridID;
            IDictionaryEnumerator enumerator = VContext.ControlValues.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if ((enumerator.Key.ToString() == sGridID) ||
                    (enumerator.Key.ToString().IndexOf(sName) != -1))
                {
                    if (enumerator.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState")
                    {
                        return (GridState)enumerator.Value;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Callback that forces the application details grid to refresh when its state is posted.
        /// It always returns success.
        /// </summary>
        public Result UpdateDetailsGrid(params object[] val)
        {
            Result result = Result.Success;
            GridState gridState = FindGridState("gridApplicationDetails");
            if (gridState != null)
            {
                gridState.Refresh(true);
            }
            return result;
        }
        /// <summary>
        /// Opens the application detail type picker for the review's application type. The source
        /// control is recorded first, and OnApplicationDetailPopupClosed handles the choice.
        /// </summary>
        public Result OnAddApplicationDetail()
        {
            Result result = Result.Success;
            IProjectApplication application = (CompList.GetByID(m_Review) as IReview).ProjectApplication;
            if (application != null)
            {
                VContext.Session[SessionPopupSource] = VContext.SourceID;
                result = CallChildApplet(ApplicationDetailsPopupAppletMoniker, new EventDelegate(OnApplicationDetailPopupClosed), application.ApplicationType.ApplicationTypeKey);
            }
            return result;
        }
        /// <summary>
        /// Opens the review detail picker with the whole review passed in.
        /// OnReviewDetailPopupClosed handles the result.
        /// </summary>
        public Result OnAddReviewDetail()
        {
            Result result = Result.Success;
            IReview review = CompList.GetByID(m_Review) as IReview;
            if (review != null)
            {
                VContext.Session[SessionPopupSource] = VContext.SourceID;
                result = CallChildApplet(ReviewDetailsPopupAppletMoniker, new EventDelegate(OnReviewDetailPopupClosed), review);
            }
            return result;
        }
        /// <summary>
        /// Expects the chosen detail type key as text in val[2]; for example "17" parses to 17. A
        /// detail of that type is added and saved only when the application has none yet, and the
        /// grid refreshes only after a successful add.
        /// </summary>
        public Result OnApplicationDetailPopupClosed(params object[] val)
        {
            Result result = Result.Success;
            int appDetailTypeKey;
            GridState gridState = FindGridState("gridApplicationDetails");
            if (gridState != null && val.Length > 2 && val[2].ToString().Length > 0)
            {
                bool found = false;
                appDetailTypeKey = int.Parse(val[2].ToString());
                IProjectApplication application = (CompList.GetByID(m_Review) as IReview).ProjectApplication;
                foreach (IApplicationDetail appDetail in application.Details)
                {
                    if (appDetail.ApplicationDetailType.ApplicationDetailTypeKey == appDetailTypeKey)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    IApplicationDetail detail = (IApplicationDetail)NewComponent(ApplicationDetailMoniker);
                    detail.ApplicationDetailType.ApplicationDetailTypeKey = appDetailTypeKey;
                    detail.ProjectApplication.ProjectApplicationKey = application.ProjectApplicationKey;
                    result = detail.AddApplicationDetail();
                    if (result.IsSuccess)
                    {
                        application.Details.Add(detail);
                        gridState.Refresh(true);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Same flow as OnApplicationDetailPopupClosed, but for review details: val[2] is parsed,
        /// duplicates of the same type are skipped, and a new detail is saved and then added to the
        /// review's collection.
        /// </summary>
        public Result OnReviewDetailPopupClosed(params object[] val)
        {
            Result result = Result.Success;
            int reviewDetailTypeKey;
            GridState gridState = FindGridState("gridReviewDetails");
            if (gridState != null && val.Length > 2 && val[2].ToString().Length > 0)
            {
                bool found = false;
                reviewDetailTypeKey = int.Parse(val[2].ToString());
                IReview review = CompList.GetByID(m_Review) as IReview;
                foreach (IReviewDetail reviewDetail in review.ReviewDetails)
                {
                    if (reviewDetail.ReviewDetailType.ReviewDetailTypeKey == reviewDetailTypeKey)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    IReviewDetail detail = (IReviewDetail)NewComponent(ReviewDetailMoniker);
                    detail.ReviewDetailType.ReviewDetailTypeKey = reviewDetailTypeKey;
                    detail.Review.ReviewKey = review.ReviewKey;
                    result = detail.AddReviewDetail();
                    if (result.IsSuccess)
                    {
                        review.ReviewDetails.Add(detail);
                        gridState.Refresh(true);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Opens the application detail editor for the review's application; UpdateDetailsGrid
        /// refreshes the grid when it closes.
        /// </summary>
        public Result OnEditApplicationDetail()
        {
            Result result = Result.Success;
            IProjectApplication application = (CompList.GetByID(m_Review) as IReview).ProjectApplication;
            if (application != null)
            {
                CallChildApplet("Welririx.CDR.Project.ProjApplicationDetailApplet", new EventDelegate(UpdateDetailsGrid), application);
            }
            return result;
        }
        /// <summary>
        /// Opens the read-only application viewer only when the application key is greater than 1.
        /// </summary>
        public Result OnApplicationViewer()
        {
            Result result = Result.Success;
            IReview review = CompList.GetByID(m_Review) as IReview;
            if (review != null && review.ProjectApplication.ProjectApplicationKey > 1)
            {
                CallChildApplet("Welririx.CDR.Project.ProjApplicationViewerApplet", null, review.ProjectApplication.ProjectApplicationKey);
            }
            return result;
        }

        #region Access Functions
        /// <summary>
        /// Sets view, add and delete access on the attachments area. Each right requires both the
        /// application-type path and the status-code path. It does nothing when the application
        /// type, review type or application status is blank.
        /// </summary>
        private Result SetAccessOnAttachmentArea()
        {
            Result result = Result.Success;
            string appType = "";
            string revType = "";
            string planStat = "";

            IReview review = CompList.GetByID(m_Review) as IReview;
            if (review != null)
            {
                appType = review.ProjectApplication.ApplicationType.ApplicationType;
                revType = review.ReviewType.Code;
                planStat = review.ProjectApplication.ProjectApplicationStatus.Code;
            }

            if (!string.IsNullOrEmpty(appType.Trim()) && !string.IsNullOrEmpty(revType.Trim()) && !string.IsNullOrEmpty(planStat.Trim()))
            {
                // The non-short-circuit & evaluates both HasAccess calls and is true only when
                // both are true.
                bool viewAccess = CurrentUser.HasAccess("CDR", "Project", "Application Types", appType, "Review", revType, "Record Review Results", "View Attachments", "View Attachments") &
                    CurrentUser.HasAccess("CDR", "Project", "Status Codes", "Review", "Record Review Results", "View Attachments", "View", "Status", planStat);
                bool deleteAccess = CurrentUser.HasAccess("CDR", "Project", "Application Types", appType, "Review", revType, "Record Review Results", "View Attachments", "Delete") &
                    CurrentUser.HasAccess("CDR", "Project", "Status Codes", "Review", "Record Review Results", "View Attachments", "Delete", "Status", planStat);
                bool addAccess = CurrentUser.HasAccess("CDR", "Project", "Application Types", appType, "Review", revType, "Record Review Results", "View Attachments", "Add") &
                    CurrentUser.HasAccess("CDR", "Project", "Status Codes", "Review", "Record Review Results", "View Attachments", "Add", "Status", planStat);

                // When the control exists on the server in this request, its access ids are set
                // directly to 0 when allowed and -1 when not. Otherwise client commands set the
                // same permissions and ask the control to refresh its buttons.
                AttachmentsCtl attCtl = (AttachmentsCtl)FindControl(GetDecoratedName("AttachmentsCtl1"));
                if (attCtl != null)
                {
                    attCtl.ViewAccessId = viewAccess ? 0 : -1;
                    attCtl.DeleteAccessId = deleteAccess ? 0 : -1;
                    attCtl.AddAccessId = addAccess ? 0 : -1;

                }
                else
                {
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanView", viewAccess));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanDelete", deleteAccess));
                    result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName("AttachmentsCtl1"), "CanAdd", addAccess));
                    result += Page.AddCommand(new CmdInvokeMethod(GetDecoratedName("AttachmentsCtl1"), "RefreshButtonAccess"));
                }
            }
            return result;
        }
        /// <summary>
        /// Sets view, add and delete access on the application details grid, using the same
        /// two-path check and the same blank-value guard as the attachments area.
        /// </summary>
        private Result SetAccessOnApplicationDetailArea()
        {
            Result result = Result.Success;
            string appType = "";
            string revType = "";
            string planStat = "";

            IReview review = CompList.GetByID(m_Review) as IReview;
            if (review != null)
            {
                appType = review.ProjectApplication.ApplicationType.ApplicationType;
                revType = review.ReviewType.Code;
                planStat = review.ProjectApplication.ProjectApplicationStatus.Code;
            }

            if (!string.IsNullOrEmpty(appType.Trim()) && !string.IsNullOrEmpty(revType.Trim()) && !string.IsNullOrEmpty(planStat.Trim()))
            {
                bool viewAccess = CurrentUser.HasAccess("CDR", "Project", "Application Types", appType, "Review", revType, "Record Review Results", "View Application Details", "View Application Details") &
                    CurrentUser.HasAccess("CDR", "Project", "Status Codes", "Review", "Record Review Results", "View Application Details", "View", "Status", planStat);
                bool deleteAccess = CurrentUser.HasAccess("CDR", "Project", "Application Types", appType, "Review", revType, "Record Review Results", "View Application Details", "Delete") &
                                    CurrentUser.HasAccess("CDR", "Project", "Status Codes", "Review", "Record Review Results", "View Application Details", "Delete", "Status", planStat);
                bool addAccess = CurrentUser.HasAccess("CDR", "Project", "Application Types", appType, "Review", revType, "Record Review Results", "View Application Details", "Add") &
                                   CurrentUser.HasAccess("CDR", "Project", "Status Codes", "Review", "Record Review Results", "View Application Details", "Add", "Status", planStat);

                const string sGridName = "gridApplicationDetails";
                Grid grid = (Grid)FindControl(GetDecoratedName(sGridName));
                if (grid != null)
                {
                    grid.ViewAccessID = viewAccess ? 0 : -1;
                    grid.DeleteAccessID = deleteAccess ? 0 : -1;
                    grid.AddAccessID = addAccess ? 0 : -1;
                }
                else
                {
                    // Without a server-side grid, the posted grid state gets the add and delete
                    // flags, and view access shows or hides the grid's "_Outer" wrapper element.
                    GridState gridState = GetControlValueContaining<GridState>(GetDecoratedName(sGridName));
                    if (gridState != null)
                    {
                        gridState.CanDelete = deleteAccess;
                        gridState.CanAdd = addAccess;
                        result += ShowControl(GetDecoratedName(sGridName) + "_Outer", viewAccess);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Sets the same three rights for the review details grid, with the same server-side and
        /// posted-state fallback.
        /// </summary>
        private Result SetAccessOnReviewDetailArea()
        {
            Result result = Result.Success;
            string appType = "";
            string revType = "";
            string planStat = "";

            IReview review = CompList.GetByID(m_Review) as IReview;
            if (review != null)
            {
                appType = review.ProjectApplication.ApplicationType.ApplicationType;
                revType = review.ReviewType.Code;
                planStat = review.ProjectApplication.ProjectApplicationStatus.Code;
            }

            if (!string.IsNullOrEmpty(appType.Trim()) && !string.IsNullOrEmpty(revType.Trim()) && !string.IsNullOrEmpty(planStat.Trim()))
            {
                bool viewAccess = CurrentUser.HasAccess("CDR", "Project", "Application Types", appType, "Review", revType, "Record Review Results", "View Review Details", "View Review Details") &
                    CurrentUser.HasAccess("CDR", "Project", "Status Codes", "Review", "Record Review Results", "View Review Details", "View", "Status", planStat);
                bool deleteAccess = CurrentUser.HasAccess("CDR", "Project", "Application Types", appType, "Review", revType, "Record Review Results", "View Review Details", "Delete") &
                                    CurrentUser.HasAccess("CDR", "Project", "Status Codes", "Review", "Record Review Results", "View Review Details", "Delete", "Status", planStat);
                bool addAccess = CurrentUser.HasAccess("CDR", "Project", "Application Types", appType, "Review", revType, "Record Review Results", "View Review Details", "Add") &
                                   CurrentUser.HasAccess("CDR", "Project", "Status Codes", "Review", "Record Review Results", "View Review Details", "Add", "Status", planStat);

                const string sGridName = "gridReviewDetails";
                Grid grid = (Grid)FindControl(GetDecoratedName(sGridName));
                if (grid != null)
                {
                    grid.ViewAccessID = viewAccess ? 0 : -1;
                    grid.DeleteAccessID = deleteAccess ? 0 : -1;
                    grid.AddAccessID = addAccess ? 0 : -1;
                }
                else
                {
                    GridState gridState = GetControlValueContaining<GridState>(GetDecoratedName(sGridName));
                    if (gridState != null)
                    {
                        gridState.CanDelete = deleteAccess;
                        gridState.CanAdd = addAccess;
                        result += ShowControl(GetDecoratedName(sGridName) + "_Outer", viewAccess);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Applies type-based access. Tab visibility and save buttons are recomputed only when the
        /// "appType/revType" pair differs from CurrentReviewType. When paging with an unchanged
        /// pair, only the save buttons are recomputed, since the application status may differ.
        /// </summary>
        private Result SetAccessFromReviewType(bool cameFromNextPrevious)
        {
            Result result = Result.Success;
            IReview review = CompList.GetByID(m_Review) as IReview;
            if (review != null)
            {
                string appType = review.ProjectApplication.ApplicationType.ApplicationType;
                string revType = review.ReviewType.Code;

                if (this.CurrentReviewType == null || this.CurrentReviewType != (appType + "/" + revType))
                {
                    this.CurrentReviewType = appType + "/" + revType;

                    result += this.SetAccessOnTabPanes(appType, revType, review.ProjectApplication.ProjectApplicationStatus.Code);

                    // The save buttons are disabled when the user lacks the record-results right
                    // for this type pair, checked together with the status path for the current
                    // application status.
                    bool noUpdateAccess = !CurrentUser.HaveAccRight("CDR/Project/Application Types/" + appType + "/Review/" + revType + "/Record Review Results/Record Review Results",
                        "CDR/Project/Status Codes/Review/Record Review Results/View/Status/" + review.ProjectApplication.ProjectApplicationStatus.Code);
                    DisableSaveButton(noUpdateAccess);
                }
                else if (cameFromNextPrevious)
                {
                    bool noUpdateAccess = !CurrentUser.HaveAccRight("CDR/Project/Application Types/" + appType + "/Review/" + revType + "/Record Review Results/Record Review Results",
                        "CDR/Project/Status Codes/Review/Record Review Results/View/Status/" + review.ProjectApplication.ProjectApplicationStatus.Code);
                    DisableSaveButton(noUpdateAccess);
                }
            }
            return result;
        }

        private Result SetAccessOnTabSwap()
        {
            Result result = Result.Success;
            return result;
        }
        private Result SetAccessGridItems(string apType, string revType)
        {
            Result result = Result.Success;
            return result;
        }
        private Result SetAccessGridItemsInOnLoad(string apType, string revType)
        {
            Result result = Result.Success;
            return result;
        }

        /// <summary>
        /// Shows or hides each tab in the results pane based on one type-specific right and one
        /// status-specific right. Example: with "Commercial" and "Fire", the plan tracking tab
        /// checks "CDR/Project/Application Types/Commercial/Review/Fire/Record Review Results/View
        /// Plan Copy/View Plan Copy".
        /// </summary>
        private Result SetAccessOnTabPanes(string apType, string revType, string apStatus)
        {
            Result result = Result.Success;
            bool show;

            string path = "CDR/Project/Application Types/" + apType + "/Review/" + revType + "/Record Review Results/";

            #region Plan Tracking
            {
                show = CurrentUser.HaveAccRight(path + "View Plan Copy/View Plan Copy",
                                                "CDR/Project/Status Codes/Review/Record Review Results/View Plan Copy/View/Status/" + apStatus);
                result += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgPlanTracking", show));
            }
            #endregion
            #region Review Details
            {
                show = CurrentUser.HaveAccRight(path + "View Review Details/View Review Details",
                                                "CDR/Project/Status Codes/Review/Record Review Results/View Review Details/View/Status/" + apStatus);
                result += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgReviewDetailsPage", show));
            }
            #endregion
            #region Application Details
            {
                show = CurrentUser.HaveAccRight(path + "View Application Details/View Application Details",
                                                "CDR/Project/Status Codes/Review/Record Review Results/View Application Details/View/Status/" + apStatus);
                result += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgApplDetailsPage", show));
            }
            #endregion

            #region Attachments
            {
                show = CurrentUser.HaveAccRight(path + "View Attachments/View Attachments",
                                                "CDR/Project/Status Codes/Review/Record Review Results/View Attachments/View/Status/" + apStatus);
                result += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgAttachments", show));
            }
            #endregion
            #region Conditions
            {
                // The conditions, log and problems rights use a repeated segment in both paths,
                // for example "View Log/View Log/View Log".
                show = CurrentUser.HaveAccRight(path + "View Conditions/View Conditions/View Conditions",
                                                "CDR/Project/Status Codes/Review/Record Review Results/View Conditions/View Conditions/View/Status/" + apStatus);
                result += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgConditions", show));
            }
            #endregion
            #region Log
            {
                show = CurrentUser.HaveAccRight(path + "View Log/View Log/View Log",
                                                "CDR/Project/Status Codes/Review/Record Review Results/View Log/View Log/View/Status/" + apStatus);
                result += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgLog", show));
            }
            #endregion
            #region Results
            {
                show = CurrentUser.HaveAccRight(path + "View Problems/View Problems/View Problems",
                                                "CDR/Project/Status Codes/Review/Record Review Results/View Problems/View Problems/View/Status/" + apStatus);
                result += Page.AddCommand(new CmdShowTab("tpResultInfo", "tpgProblems", show));
            }
            #endregion
            return result;
        }
        /// <summary>
        /// Handles row deletion for the two detail grids, which are matched by a substring of the
        /// grid id; other grids go to the base class. Each deleted key is loaded, and it is deleted
        /// only when the user holds the Delete right derived from that detail type's access item
        /// plus the status right.
        /// </summary>
        protected override Result DeleteGridRows(GridState gs)
        {
            Result result = Result.Success;
            if (gs.ID.IndexOf("gridApplicationDetails") != -1)
            {
                foreach (int key in gs.DeletedKeys)
                {
                    IApplicationDetail detail = (IApplicationDetail)NewComponent(ApplicationDetailMoniker);
                    detail.ApplicationDetailKey = key;
                    result = detail.LoadByKey();
                    if (result.IsSuccess)
                    {
                        int accessID = detail.ApplicationDetailType.AccessItem.AccessId;
                        // Access ids 0 and 1 are refused with a validation message and no path
                        // lookup.
                        if (accessID != 0 && accessID != 1)
                        {
                            string accessPath = "";
                            Result res = CurrentUser.GetAccPath(accessID, ref accessPath);
                            if (res.IsSuccess)
                            {
                                // The last path segment is cut off and "/Delete" appended; for
                                // example "CDR/Project/Details/Sewer/View" becomes
                                // "CDR/Project/Details/Sewer/Delete".
                                int index = accessPath.LastIndexOf("/");
                                accessPath = accessPath.Remove(index, accessPath.Length - index);
                                if (CurrentUser.HaveAccRight(accessPath + "/Delete", "CDR/Project/Status Codes/Application Detail/Delete/Status/" + detail.ProjectApplication.ProjectApplicationStatus.Code))
                                {
                                    result += detail.Delete();
                                }
                                else
                                {
                                    SetValidationMessage(gs.ID, "User does not have access to delete " + detail.ApplicationDetailType.Description + " application details.");
                                }
                            }
                            else
                            {
                                OpenMessageBox("There was an error getting the access path from the access id.");
                            }
                        }
                        else
                        {
                            SetValidationMessage(gs.ID, "User does not have access to delete " + detail.ApplicationDetailType.Description + " application details.");
                        }
                    }
                }
                // The grid is refreshed once after all keys are processed, so rows that could not
                // be deleted reappear.
                gs.Refresh(true);
            }
            else if (gs.ID.IndexOf("gridReviewDetails") != -1)
            {
                foreach (int key in gs.DeletedKeys)
                {
                    IReviewDetail detail = (IReviewDetail)NewComponent(ReviewDetailMoniker);
                    detail.ReviewDetailKey = key;
                    result = detail.LoadByKey();
                    if (result.IsSuccess)
                    {
                        int accessID = detail.ReviewDetailType.AccessItem.AccessId;
                        if (accessID != 0 && accessID != 1)
                        {
                            string accessPath = "";
                            Result res = CurrentUser.GetAccPath(accessID, ref accessPath);
                            if (res.IsSuccess)
                            {
                                int index = accessPath.LastIndexOf("/");
                                accessPath = accessPath.Remove(index, accessPath.Length - index);
                                // Review details use their own status path, "Review/Review
                                // Detail/Delete", and read the status through the detail's review
                                // and its application.
                                if (CurrentUser.HaveAccRight(accessPath + "/Delete", "CDR/Project/Status Codes/Review/Review Detail/Delete/Status/" + detail.Review.ProjectApplication.ProjectApplicationStatus.Code))
                                {
                                    result += detail.Delete();
                                }
                                else
                                {
                                    SetValidationMessage(gs.ID, "User does not have access to delete " + detail.ReviewDetailType.Description + " revection details.");
                                }
                            }
                            else
                            {
                                OpenMessageBox("There was an error getting the access path from the access id.");
                            }
                        }
                        else
                        {
                            SetValidationMessage(gs.ID, "User does not have access to delete " + detail.ReviewDetailType.Description + " revection details.");
                        }
                    }
                }
                gs.Refresh(true);
            }
            else
            {
                result = base.DeleteGridRows(gs);
            }

            return result;
        }
        #endregion
    }
}
