/*
 * Runs the page that creates a project review, holding its business objects in CompList under the
 * IDs "Review", "ProjectApplication", "ReReview" and "ReviewProblem", which SetDefaultValues adds.
 * InitView(object) puts a passed application number in state and on the components, and
 * InitialLoad then locks the number box. SaveProjReview reads the page, settles the review type
 * (possibly through a popup) and runs Validate. It then either opens the re-review modal or adds
 * the review, processes the next state and closes. OnReReviewOkay sets the "SaveReview" state flag
 * to "true", which sends the next SaveProjReview call down the re-review path. Each popup stores
 * the calling control's ID in session under SessionPopupSource, and its close handler reads and
 * removes that entry.
 */
using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Project
{
    /// <summary>
    /// CreateProjReviewApplet is used to create a new Project Review
    /// </summary>
    public class CreateProjReviewApplet : Welririx.UI.Web.ChildVisualApplet
    {
        //Constants
        private const string m_REVIEW = "Review";
        /// <summary>
        /// CompList ID of the re-review component created in SetDefaultValues and read by
        /// ScheduleReReview and OnReReviewOkay.
        /// </summary>
        private const string m_ProjReReview = "ReReview";
        /// <summary>
        /// CompList ID of the review-problem component that ScheduleReReview passes with the
        /// re-review to RecordReviewResult.
        /// </summary>
        private const string m_ProjResolutionInfo = "ReviewProblem";
        /// <summary>
        /// Replaced by the page control in InitialLoad and carried across postbacks through applet
        /// state, so SaveProjReview can attach the negative-time message to its ID.
        /// </summary>
        private EditBox ebActualTime = new EditBox();

        #region Web Form Designer generated code

        public CreateProjReviewApplet()
        {
        }

        protected override string PageUrl
        {
            get
            {
                return PagePath + "/CreateProjReview.aspx";
            }
        }
        /// <summary>
        /// The key includes the applet's InstanceId, so instances with different IDs in one session
        /// keep separate popup return targets.
        /// </summary>
        protected string SessionPopupSource
        {
            get
            {
                return this.VContext.InstanceId + "_SOURCE";
            }
        }
        #endregion

        //InitView Methods
        /// <summary>
        /// InitView method override that sets CreateProjReview.aspx as the view page.
        /// </summary>
		/// <returns>Result</returns>
        public override Result InitView()
        {
            // This overload stores no InitialAPNo, so InitialLoad leaves the application number
            // box editable.
            return SetViewPage(PagePath + "/CreateProjReview.aspx");
        }

        //Initial LoadPackage call
        /// <summary>
        /// Disables the ApplicationNo EditBox when an ApplicationNumber was passed to InitView and gets the ActualTime control
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = base.InitialLoad();
            EditBox ebApplicationNo = (EditBox)FindControl("ebApplicationNumber");
            // The box is locked only for a non-empty stored string: a passed "A123" disables it,
            // while null or an empty string leaves it editable.
            if (ebApplicationNo != null && this.GetStateValue("InitialAPNo") != null && ((string)this.GetStateValue("InitialAPNo")).Length > 0)
            {
                ebApplicationNo.Enabled = false;
            }
            // The value is cleared once it has been used, so a later InitialLoad won't lock the
            // box unless InitView(object) stores a number again.
            this.ClearStateValue("InitialAPNo");
            // The control is looked up and saved to state here because later postbacks get it back
            // only through RetrieveStateSettings.
            this.ebActualTime = this.FindControl<EditBox>("ebReviewActualTime");
            this.SaveStateValue("ebActualTime", this.ebActualTime);
            return result;
        }

        //InitView Overload method used to open applet from within another
        /// <summary>
        /// An InitView overload method that accepts an IProjectApplication
        /// </summary>
        /// <param name="comp">IProjectApplication used to get the ApplicationNo Key</param>
		/// <returns>Result</returns>
        public Result InitView(IProjectApplication comp)
        {
            // Hands the application's number to the object overload, which does the state and
            // component setup.
            return InitView((object)comp.ApplicationNumber);
        }

        //InitView Overload method used to open applet from within another
        /// <summary>
        /// An InitView overload method that accepts an object of the ApplicationNo
        /// </summary>
        /// <param name="objKey">Object that needs to be cast to a string in order to set the Review's ApplicationNo</param>
        /// <returns>Result</returns>
        public Result InitView(object objKey)
        {
            Result result = Result.Success;
            // This is a direct cast, so a non-string key throws; a null key passes and skips the
            // component updates below.
            string strApplicationNumber = (string)objKey;

            // InitialLoad reads this raw key to decide whether to disable the application number
            // box.
            this.SaveStateValue("InitialAPNo", objKey);
            result = base.OpenWindow(this.PagePath + "/CreateProjReview.aspx", 800, 636);
            //If an application number was passed, set it on the Review and the ProjectApplication
            if (strApplicationNumber != null)
            {
                // Both the review's nested application and the separate ProjectApplication
                // component get the number, so each starts out with the caller's application.
                IReview Review = (IReview)CompList.GetByID(m_REVIEW);
                Review.ProjectApplication.ApplicationNumber = strApplicationNumber;

                IProjectApplication ProjectApplication = (IProjectApplication)CompList.GetByID("ProjectApplication");
                if (ProjectApplication != null)
                {
                    ProjectApplication.ApplicationNumber = strApplicationNumber;
                }
            }

            return result;
        }

        /// <summary>
        /// SetDefaultValues is used to add the Review and ProjectApplication Components to the Applet's Component CompList and also creates a Re-Review Component 
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();
            // The components are only added when the base defaults succeed.
            if (result.IsSuccess)
            {
                //If Review is not already in the CompList, then add it
                if (CompList.GetByID(m_REVIEW) == null)
                {
                    // Each addition is guarded by an ID lookup, so repeated calls don't add a
                    // second "Review" or "ProjectApplication".
                    CompList.Add("Welririx.CDR.Project.Review", m_REVIEW);
                }

                //If ProjectApplication is not already in the CompList, then add it
                if (CompList.GetByID("ProjectApplication") == null)
                {
                    CompList.Add("Welririx.CDR.Project.ProjectApplication", "ProjectApplication");
                }

                // Create re-review component
                //If ReReview is not already in the CompList, then add it
                IReview reReview = ServerApplication.NewComponent<IReview>(this.CurrentUser);

                // A new re-review component is created on every call, but it is stored only when
                // the ID is not yet in CompList.
                if (CompList.GetByID(m_ProjReReview) == null)
                {
                    CompList.Add(reReview, m_ProjReReview);
                }

                // Create resolution problem component
                IReviewProblem resolutionProblem = ServerApplication.NewComponent<IReviewProblem>(this.CurrentUser);

                // The problem component is added whenever NewComponent returns one; unlike the
                // other IDs, no lookup precedes the addition.
                if (resolutionProblem != null)
                {
                    CompList.Add(resolutionProblem, m_ProjResolutionInfo);
                }
            }

            return result;
        }

        //Return all applet business objects and pages
        /// <summary>
        /// The method is used to specify all applet business objects and the pages on which they are used
        /// </summary>
		/// <param name="BusObjColl">The collection of BusObjPageItems</param>
        /// <returns>Result</returns>
        public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
        {
            BusObjColl = new BusObjPageCollection();
            // This is the only page/business-object entry: CreateProjReview.aspx with the
            // ProjectApplication type under the "Review" ID.
            BusObjColl.Add(new BusObjPageItem("CreateProjReview.aspx", "Welririx.CDR.Project.ProjectApplication", m_REVIEW));
            return Result.Success;
        }

        /// <summary>
        /// Used to clear any state values
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            this.ClearStateValue("InitialAPNo");
            // The session entry is removed only if present, so a popup still open at cleanup does
            // not leave a stale return target.
            if ((this.VContext.Session[this.SessionPopupSource]) != null)
            {
                this.VContext.Session.Remove(this.SessionPopupSource);
            }

            // Clearing the flag means a later save starts on the normal path and does not inherit
            // a pending re-review.
            this.ClearStateValue("SaveReview");
            this.ClearStateValue("ebActualTime");
        }

        protected override void SaveStateSettings()
        {
            base.SaveStateSettings();
            // The edit box is kept in state so RetrieveStateSettings can restore it on the next
            // postback.
            this.SaveStateValue("ebActualTime", this.ebActualTime);
        }

        protected override Result RetrieveStateSettings()
        {
            Result result = base.RetrieveStateSettings();
            // This stays null if nothing was saved under "ebActualTime".
            this.ebActualTime = (EditBox)this.GetStateValue("ebActualTime");
            return result;
        }

        //Custom Methods

        /// <summary>
        /// Creates a Project Review
        /// </summary>
        /// <returns>Result</returns>
        public Result SaveProjReview()
        {
            Result result = Result.Success;
            bool bValidationError = false;
            // Starts as "" so the CompareTo("true") checks below work when the flag is absent.
            string sReReview = "";

            if (this.GetStateValue("SaveReview") != null)
            {
                // The flag holds "true" after OnReReviewOkay and marks this call as the second,
                // re-review pass.
                sReReview = (string)this.GetStateValue("SaveReview");
            }

            string strActualTime = Converter.CastToString(this.GetControlValueContaining("ebReviewActualTime"));
            //Check for a negative actual time
            if (strActualTime.Length > 0 && strActualTime.Contains("-"))
            {
                string strMsgID = "NegativeActualTime";
                // The message is attached to the ID of the edit box restored from state, not to
                // the control matched by name above.
                this.Page.AddCommand(new CmdSetValidationMsg(ebActualTime.ID, LoadLocalString(strMsgID, strMsgID)));
            }
            else
            {
                IReview oProjReview = (IReview)CompList.GetByID(m_REVIEW);
                IProjectApplication oProj = (IProjectApplication)CompList.GetByID("ProjectApplication");

                // If either component is missing, nothing is saved and Success is returned.
                if (oProjReview != null && oProj != null)
                {
                    // The type lookup and validation run only on the first pass; with the flag set
                    // to "true" they are skipped and the review is saved as validated earlier.
                    if (sReReview.CompareTo("true") != 0)
                    {
                        string ebReviewType = "";
                        string ebReviewDescription = "";

                        ebReviewType = (string)this.GetControlValContaining("ebReviewType");
                        ebReviewDescription = (string)this.GetControlValContaining("ebReviewDescription");

                        // The application is loaded from the typed number so its type key can
                        // narrow the review type lookup below.
                        oProjReview.ProjectApplication.ApplicationNumber = (string)this.GetControlValue("ebApplicationNumber");
                        oProjReview.ProjectApplication.LoadByID();
                        oProjReview.ReviewType.ApplicationType.ApplicationTypeKey = oProjReview.ProjectApplication.ApplicationType.ApplicationTypeKey;

                        // If Description is empty, we must filter select list
                        if (ebReviewDescription == "")
                        {
                            IReviewTypeCollection oReviewTypeColl = this.NewComponent<IReviewTypeCollection>();
                            DBOperativeCollection opsColl = new DBOperativeCollection();
                            opsColl.Add(new IDOperativeByCommonID(
                                "CDR.Project",
                                "ReviewType.ApplicationType",
                                ComparisonOperator.Equals,
                                oProjReview.ProjectApplication.ApplicationType.ApplicationTypeKey)
                            );
                            opsColl.Add(new IDOperativeByCommonID(
                                "CDR.Project",
                                "ReviewType.Code",
                                ComparisonOperator.Like,
                                ebReviewType)
                            );
                            // The filter combines an Equals on the application type key with a
                            // Like on the typed code.
                            oReviewTypeColl.Load(opsColl);

                            // Multiple records, we need a popup
                            if (oReviewTypeColl.Count > 1)
                            {
                                result = result + ProjReviewTypePopup();
                                return result;
                            }
                            // Only one record, we can just set the description for the user
                            else if (oReviewTypeColl.Count == 1)
                            {
                                IReviewType oReviewType = this.NewComponent<IReviewType>();
                                oReviewType.Code = ebReviewType;
                                oReviewType.ApplicationType.ApplicationTypeKey = oProjReview.ProjectApplication.ApplicationType.ApplicationTypeKey;

                                oReviewType.Load();

                                result = result + this.SetControlValueContaining("ebReviewDescription", oReviewType.Description);
                            }
                        }

                        // Validate sets bValidationError whenever it blocks the save, and any
                        // message results are added to result.
                        result = result + this.Validate(oProjReview, oProj, out bValidationError);
                    }

                    // Saving needs a successful result that is not NoDataFound and no validation
                    // error.
                    if (result.IsSuccess && !result.IsNoDataFound && !bValidationError)
                    {
                        //If the user is trying to create a Re-Review then display the Re-Review Applet
                        if (sReReview.CompareTo("true") != 0 && oProjReview.ReviewResult.ResultAction == ProjectReviewResultAction.ReReview)
                        {
                            result = result + OpenModalWindow(PagePath + "/ProjReReview.aspx", 700, 636, "Schedule Re-Review");
                            return result;
                        }

                        DateTime dtScheduled = oProjReview.ScheduledDateTime;
                        // The review is recorded as scheduled by the current user's employee.
                        oProjReview.ScheduledBy.EmployeeID = CurrentUser.Employee.EmployeeID;

                        result += oProj.AddReview(oProjReview);

                        if (result.HasFailed)
                        {
                            // Only this one failure code is turned into the "InvalidReviewType"
                            // message on the type box; other failures return unchanged.
                            if (result.Code == 3622004)
                            {
                                result += DisplayMessage("InvalidReviewType", "ebReviewType");
                            }
                        }
                        else if (result.IsSuccess)
                        {
                            //If the user is trying to create a Re-Review then process the Re-Review
                            if (sReReview.CompareTo("true") == 0)
                            {
                                // On the re-review pass the saved review records its result with
                                // the re-review and problem components.
                                result += ScheduleReReview(oProjReview);
                            }

                            if (result.IsSuccess)
                            {
                                // The application moves to its next state only when a result code
                                // was entered; a blank code leaves its state unchanged.
                                if (oProjReview.ReviewResult.Code.Trim() != "")
                                {
                                    // Process to the next state
                                    result += oProj.ProcessNextState();
                                }

                                if (result.IsSuccess)
                                {
                                    int intAppKey = oProjReview.ProjectApplication.ProjectApplicationKey;
                                    string strReviewKey = oProjReview.ReviewKey.ToString();
                                    int reviewKey = oProjReview.ReviewKey;
                                    // When a parent opened this applet, the success details go
                                    // back to it on close; otherwise the view closes and the
                                    // status applet opens with the same details.
                                    if (this.ParentDelegate != null)
                                    {
                                        this.CloseView(false, null, true, true,
                                           intAppKey,
                                           "Successfully created Review #",
                                           strReviewKey,
                                           "",
                                           "Welririx.CDR.Project.ProjReviewViewerApplet",
                                           reviewKey);
                                    }
                                    else
                                    {
                                        this.CloseView();

                                        this.CallChildApplet("Welririx.CDR.Project.ProjectApplicationStatusApplet", null, true, true,
                                         intAppKey,
                                         "Successfully created Review #",
                                         strReviewKey,
                                         "",
                                         "Welririx.CDR.Project.ProjReviewViewerApplet",
                                         reviewKey);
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
        /// Runs the review type, result and access checks on the review. failed becomes true for
        /// any blocking problem, including page controls that fail validation, while result
        /// collects the results of the messages shown. If either argument is null, nothing is
        /// checked and failed stays false.
        /// </summary>
        public Result Validate(IReview objProjReview, IProjectApplication oProj, out bool failed)
        {
            Result result = Result.Success;
            failed = false;

            if (objProjReview != null && oProj != null)
            {
                // retrieve the review type first, so the validations works
                if (objProjReview != null && oProj != null
                    && objProjReview.ReviewType.ReviewTypeKey <= 1
                    && objProjReview.ReviewType.Code.Length > 0
                    && objProjReview.ReviewType.Code.CompareTo(" ") != 0)
                {
                    //If object is new i.e. not loaded from database
                    objProjReview.ReviewType.ValidateReviewType();
                }

                // A blank result code clears both the result and ResultBy, so no result is
                // recorded with the review.
                if (objProjReview.ReviewResult.Code.Trim().Equals(NullDefault.StringDefault))
                {
                    objProjReview.ReviewResult.Clear();
                    objProjReview.ResultBy.Clear();
                }

                if (ValidatePageControls() && result.IsSuccess)
                {
                    Result aclResult, aclResult1;
                    string appType = objProjReview.ProjectApplication.ApplicationType.ApplicationType;
                    string reviewType = objProjReview.ReviewType.Code;
                    // Access is checked on two ACL paths, one by application type and review type
                    // and one by the application's status code. Both must resolve, giving
                    // "InvalidReviewTypeAccess" if not, and both must grant access, giving
                    // "InvalidUserAccessReviewType" if not.
                    string[] args = new string[] { "CDR", "Project", "Application Types", appType, CreateProjReviewApplet.m_REVIEW, reviewType, "Create Review", "Create Review" };
                    string[] args1 = new string[] { "CDR", "Project", "Status Codes", CreateProjReviewApplet.m_REVIEW, "Create Review", "Create", "Status", objProjReview.ProjectApplication.ProjectApplicationStatus.Code };
                    CurrentUser.GetAccessId(args, out aclResult);
                    CurrentUser.GetAccessId(args1, out aclResult1);
                    if (aclResult.IsSuccess && aclResult1.IsSuccess)
                    {
                        if (CurrentUser.HasAccess(args) && CurrentUser.HasAccess(args1))
                        {
                            // A blank or single-space number on the application component is
                            // filled from the review's application.
                            if (oProj.ApplicationNumber.Length == 0 || oProj.ApplicationNumber.CompareTo(" ") == 0)
                            {
                                oProj.ApplicationNumber = objProjReview.ProjectApplication.ApplicationNumber;
                            }

                            // Users who can create review types but not record results cannot enter result code or result info
                            // except when recording resolution problem as it results in the RE status
                            args = new string[] { "CDR", "Project", "Application Types", appType, CreateProjReviewApplet.m_REVIEW, reviewType, "Record Review Results", "Record Review Results" };
                            args1 = new string[] { "CDR", "Project", "Status Codes", CreateProjReviewApplet.m_REVIEW, "Record Review Results", "View", "Status", objProjReview.ProjectApplication.ProjectApplicationStatus.Code };
                            // Rights to record results are checked only when a result code was
                            // entered; a blank code needs no such access.
                            if (objProjReview.ReviewResult.Code.Trim() != "")
                            {
                                if (!CurrentUser.HasAccess(args) || !CurrentUser.HasAccess(args1))
                                {
                                    result = result + DisplayMessage("InvalidResultsAccess", "ebReviewResult");
                                    failed = true;
                                }
                                else
                                {
                                    // The entered result code must be in the RVResult filter codes
                                    // for this review type.
                                    bool isValid = CDRUtils.ValidateFilterCode(CDRProductFamily.Project, CDRFilterCodeGroupType.RVResult, objProjReview.ReviewType.ReviewTypeKey, objProjReview.ReviewResult.Code, CurrentUser);
                                    if (!isValid)
                                    {
                                        result = result + DisplayMessage("InvalidResult", "ebReviewResult");
                                        failed = true;
                                    }

                                    // ResultBy defaults to the current user when it is blank or a
                                    // single space, even when the code check above failed.
                                    if (objProjReview.ResultBy.EmployeeID.CompareTo(" ") == 0 || objProjReview.ResultBy.EmployeeID.Length <= 0)
                                    {
                                        objProjReview.ResultBy.EmployeeID = CurrentUser.Employee.EmployeeID;
                                    }
                                }
                            }
                        }
                        else
                        {
                            result = result + DisplayMessage("InvalidUserAccessReviewType", "ebReviewType");
                            failed = true;
                        }
                    }
                    else
                    {
                        result = result + DisplayMessage("InvalidReviewTypeAccess", "ebReviewType");
                        failed = true;
                    }
                }
                else
                {
                    failed = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Schedules a Re-Review
        /// </summary>
        /// <returns>Result</returns>
        public Result ScheduleReReview(IReview objProjReview)
        {
            Result result = Result.Success;

            IReview reReview = (IReview)CompList.GetByID(m_ProjReReview);
            IReviewProblem resolutionProblem = (IReviewProblem)this.CompList.GetByID(CreateProjReviewApplet.m_ProjResolutionInfo);

            // If any of the three components is missing, nothing is recorded and Success is
            // returned.
            if (objProjReview != null && reReview != null && resolutionProblem != null)
            {
                result = result + objProjReview.RecordReviewResult(reReview, resolutionProblem);
            }

            return result;
        }

        /// <summary>
        /// Loads the localized text for the message ID, then shows it either as an error box, when
        /// the control ID equals the null default string, or as a validation message on that
        /// control. If loading fails, nothing is shown and the failure is returned.
        /// </summary>
        private Result DisplayMessage(string p_strMsgID, string p_strControlID)
        {
            Result result = Result.Success;
            string strMessages = NullDefault.StringDefault;
            result = result + ServerApplication.Strings.LoadLocalString(ref strMessages, this, p_strMsgID);

            //If there are no system errors display the validation message, otherwise display a message to the user
            if (result.IsSuccess)
            {
                if (p_strControlID.Equals(NullDefault.StringDefault))
                {
                    result = result + OpenMessageBox(strMessages, CmdShowMessageBox.MessageBoxType.ERROR);
                }
                else
                {
                    result = result + SetValidationMessage(p_strControlID, strMessages);
                }
            }

            return result;
        }

        /// <summary>
        /// Opens the ProjApplicationsPopup applet
        /// </summary>
        /// <returns>Result</returns>
        public Result ProjApplicationsPopup()
        {
            Result result = Result.Success;
            object[] infoArr = new object[1];
            infoArr[0] = true;
            // The source ID is stored as the return target, and PopupClosed writes the selected
            // key into that control.
            this.VContext.Session[SessionPopupSource] = this.VContext.SourceID;
            result = CallChildApplet("Welririx.CDR.Project.ProjApplicationsPopupApplet", new EventDelegate(this.PopupClosed), infoArr);
            return result;
        }

        /// <summary>
        /// Opens the ProjReviewTypePopup applet
        /// </summary>
        /// <returns>Result</returns>
        public Result ProjReviewTypePopup()
        {
            Result result = Result.Success;

            string ebReviewType = "";
            string ebReviewDescription = "";

            ebReviewType = (string)this.GetControlValContaining("ebReviewType");
            ebReviewDescription = (string)this.GetControlValContaining("ebReviewDescription");

            IReview oProjReview = (IReview)CompList.GetByID(m_REVIEW);
            if (oProjReview != null)
            {
                oProjReview.ProjectApplication.ApplicationNumber = (string)this.GetControlValue("ebApplicationNumber");
                // The application is loaded before the call, so the popup receives the review with
                // its application type; this load's result replaces the earlier one.
                result = oProjReview.ProjectApplication.LoadByID();
            }
            this.VContext.Session[SessionPopupSource] = this.VContext.SourceID;
            // The typed code and description go to the popup along with the review.
            result += CallChildApplet("Welririx.CDR.Project.ProjReviewTypePopupApplet", new EventDelegate(ReviewTypePopupClosed), true, oProjReview, true, ebReviewType, ebReviewDescription);

            return result;
        }

        /// <summary>
        /// Called when ProjReviewTypePopup closes, deals with populating the correct edit box depending on column clicked.
        /// </summary>
        /// <param name="info">The popup sends the selected Grid Row as info</param>
        /// <returns>Result</returns>
        public Result ReviewTypePopupClosed(params object[] info)
        {
            int intReviewTypeKey = 0;

            // The handler acts only on a GridState while a return target is stored; anything else
            // is ignored and Success is returned.
            if (info != null && info.Length > 0 && info[0] is GridState && this.VContext.Session[SessionPopupSource] != null)
            {
                string resultBoxId = (string)this.VContext.Session[SessionPopupSource];
                // The target is removed before the grid is processed, so a later close cannot
                // reuse it.
                this.VContext.Session.Remove(SessionPopupSource);

                GridState gridSelection = info[0] as GridState;
                if (gridSelection != null && gridSelection.SelectedRows.Count > 0)
                {
                    foreach (GridState.GridRow item in gridSelection.SelectedRows)
                    {
                        foreach (GridState.GridCell cell in item.Cells)
                        {
                            if (cell.Column.ID != null)
                            {
                                // Each cell is routed by its bound column: the code goes to the
                                // source control, the description to ebReviewDescription and the
                                // key to the review. If several rows are selected, the last row's
                                // values remain.
                                if (cell.Column.Bind.CompareTo("ReviewType.Code") == 0)
                                {
                                    SetControlValue(resultBoxId, cell.Value.ToString());
                                }
                                else if (cell.Column.Bind.CompareTo("ReviewType.Description") == 0)
                                {
                                    SetControlValueContaining("ebReviewDescription", cell.Value.ToString());
                                }
                                else if (cell.Column.Bind.CompareTo("ReviewType.ReviewTypeKey") == 0)
                                {
                                    // int.Parse throws if the key cell is not an integer.
                                    intReviewTypeKey = int.Parse(cell.Value.ToString());
                                    // Only keys above 1 are stored, which lets Validate treat the
                                    // type as resolved.
                                    if (intReviewTypeKey > 1)
                                    {
                                        IReview oProjReview = (IReview)CompList.GetByID(m_REVIEW);
                                        if (oProjReview != null)
                                        {
                                            oProjReview.ReviewType.ReviewTypeKey = intReviewTypeKey;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return Result.Success;
        }

        /// <summary>
        /// Called when LookUpPopup closes, deals with populating the correct edit box depending on column clicked.
        /// </summary>
        /// <param name="info">The popup sends the selected Grid Row as info</param>
        /// <returns>Result</returns>
        public Result PopupClosed(params object[] info)
        {
            // A grid selection writes its SelectedKey to the source control, and any other value
            // is written as its string. In both cases the session target is removed first.
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                if ((this.VContext.Session[SessionPopupSource]) != null)
                {
                    string resultBoxId = (string)this.VContext.Session[SessionPopupSource];
                    this.VContext.Session.Remove(SessionPopupSource);

                    GridState gridSelection = info[0] as GridState;

                    // With a null SelectedKey the target is already removed and no control is
                    // changed.
                    if (gridSelection.SelectedKey != null)
                    {
                        return SetControlValue(resultBoxId, Converter.CastToString(gridSelection.SelectedKey));
                    }
                }
            }
            else if (info != null && info.Length > 0 && (this.VContext.Session[SessionPopupSource]) != null)
            {
                string resultBoxId = (string)this.VContext.Session[SessionPopupSource];
                this.VContext.Session.Remove(SessionPopupSource);

                this.SetControlValue(resultBoxId, info[0].ToString());
            }

            return Result.Success;
        }

        /// <summary>
        /// Displays the result code popup.
        /// </summary>
        public Result OnResultCodePopup()
        {
            Result result = Result.Success;

            // This component only carries the typed result code to the popup.
            IReviewResult objReviewResult = (IReviewResult)ServerApplication.NewComponent("Welririx.CDR.Project.ReviewResult", null, this.CurrentUser);

            if (objReviewResult != null)
            {
                objReviewResult.Code = (string)GetControlValueContaining("ebReviewResult");
            }

            IReview oProjReview = (IReview)CompList.GetByID(m_REVIEW);
            if (oProjReview != null)
            {
                VContext.Session[SessionPopupSource] = VContext.SourceID;
                // The filter code popup gets the RVResult group, the review's type key and the
                // current code.
                result = CallChildApplet(
                    "Welririx.CDR.Project.ProjFilterCodePopupApplet",
                    new EventDelegate(this.PopupClosed),
                    new object[] { CDRFilterCodeGroupType.RVResult, oProjReview.ReviewType.ReviewTypeKey, objReviewResult.Code }
                );
            }

            return result;
        }

        public Result OnReReviewOkay()
        {
            Result result = Result.Success;
            bool isValid = true;

            if (this.ValidatePageControls())
            {
                IReview objReReview = (IReview)CompList.GetByID(m_ProjReReview);

                if (objReReview != null)
                {
                    // IsAssigned is true only when the re-review has an employee ID that is
                    // neither empty nor a single space.
                    if (objReReview.AssignedTo != null && objReReview.AssignedTo.EmployeeID.Length > 0 && objReReview.AssignedTo.EmployeeID.CompareTo(" ") != 0)
                    {
                        objReReview.IsAssigned = true;
                    }
                    else
                    {
                        objReReview.IsAssigned = false;
                    }

                    if (isValid)
                    {
                        // The modal closes with "SaveProjReview", and the flag below tells
                        // SaveProjReview to take the re-review path.
                        result = CloseModalView("SaveProjReview");
                        //Used to save the key value into state between postbacks
                        this.SaveStateValue("SaveReview", "true");
                    }
                }
            }

            return result;
        }

        public Result OnCancelClick()
        {
            // Closes the modal with false and sets no re-review flag.
            return this.CloseModalView(false);
        }
    }
}
