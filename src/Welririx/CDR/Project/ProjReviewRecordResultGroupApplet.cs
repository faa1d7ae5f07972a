/*
 * Records one review result across several reviews at once on a group page. InitView loads each
 * review key and stores a shared group review, the loaded review collection, a re-review template
 * and problem components in CompList. Later handlers fetch those components back by ID on each
 * request. InitialLoad rebuilds the list of unresolved problems, picks which problem grid to show
 * and sets the Save button from the user's access rights. OnRecordResultSave applies the group
 * result to each review, or first sends the user to a re-review or resolve-information page whose
 * OK handlers finish the same per-review loop with extra arguments.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Security.Cryptography;
using Welririx.CDR;
using Welririx.Standard.Messaging;
using Welririx.Foundation.Builders;
using Welririx.Foundation.Builders.Configuration;
using Welririx.Foundation.MacroLanguage;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Project
{
    /// <summary>
    /// All working data lives in CompList components, state values and the session rather than in
    /// instance fields, so each handler looks its components up again by ID before using them.
    /// </summary>
    public class ProjReviewRecordResultGroupApplet : ChildVisualApplet
    {
        /// <summary>
        /// Monikers name the component type to create, while REVIEWS and REVIEW are the CompList
        /// IDs of the loaded review collection and of the group review that holds the result typed
        /// on the page.
        /// </summary>
        private const string REVIEWCOLLECTIONMONIKER = "Welririx.CDR.Project.ReviewCollection";
        private const string REVIEWS = "Reviews";
        private const string REVIEWMONIKER = "Welririx.CDR.Project.Review";
        private const string REVIEW = "Review";

        /// <summary>
        /// Message texts shown to the user; LOADFAILEDMSG gets the failing review key appended.
        /// </summary>
        private const string LOADFAILEDMSG = "Could not load Review: ";
        private const string BADREVIEWCODE = "Review code could not be loaded.";

        /// <summary>
        /// State key of the counter read through NextGridVal; the three constants after the next
        /// one are CompList IDs for the re-review template, the blank problem used as resolve
        /// information and the collection of unresolved problems.
        /// </summary>
        private const string NEXTVAL = "NextVal";
        private const string NOVIOLATION = "Could not find the code violation in the collection.";
        private const string COPYFAILED = "Failed to copy the review.";
        private const string m_ProjReReview = "ReReview";
        private const string m_ProjComplianceInfo = "ReviewCodeViolation";
        private const string M_ReviewProblemInfo = "ReviewProblems";

        /// <summary>
        /// State flag passed to the close calls so the caller learns whether any result was
        /// recorded; SetDefaultValues starts it at false.
        /// </summary>
        private const string UPDATED = "Updated";
        public ProjReviewRecordResultGroupApplet()
        {
        }

        #region Properties

        /// <summary>
        /// Session key, unique to this applet instance, under which a popup handler stores the ID
        /// of the control that opened the popup; PopupClosed reads it and removes it again.
        /// </summary>
        protected string SessionPopupSource { get => VContext.InstanceId + "_SOURCE"; }

        /// <summary>
        /// Post-incrementing counter kept in state: each read returns the stored value and stores
        /// that value plus one. With the start value of 2 from SetDefaultValues, the first read
        /// gives 2 and the next gives 3. It depends on SetDefaultValues having stored NEXTVAL
        /// before the first read.
        /// </summary>
        private int NextGridVal
        {
            get
            {
                int i = (int)GetStateValue(NEXTVAL);
                SaveStateValue(NEXTVAL, i + 1);
                return i;
            }
        }
        /// <summary>
        /// Whether any unresolved problem exists, stored in state under "bViolations".
        /// LoadProblemCollection sets it, InitialLoad reads it to choose a grid, and
        /// CleanUpStateSettings clears it.
        /// </summary>
        private bool DisplayViolations
        {
            get
            {
                return (bool)GetStateValue("bViolations");
            }
            set
            {
                SaveStateValue("bViolations", value);
            }
        }

        #endregion

        /// <exclude/>
        protected override Result RetrieveStateSettings()
        {
            Result result = base.RetrieveStateSettings();

            return result;
        }

        /// <exclude/>
        protected override void CleanUpStateSettings()
        {
            // Clears each state key this class writes and removes the popup-source session entry,
            // so none of them carries over into a later use of the applet.
            base.CleanUpStateSettings();

            ClearStateValue("bViolations");
            ClearStateValue("CurrentPage");
            ClearStateValue(NEXTVAL);
            ClearStateValue(UPDATED);

            VContext.Session.Remove(SessionPopupSource);
        }

        /// <summary>
        /// Queues a client command that enables or disables the nbSave button inside
        /// nbReviewResults; true disables it.
        /// </summary>
        private Result DisableSaveButton(bool Disable)
        {
            Result result = Result.Success;
            string condition = (string)GetControlValueContaining("ebRevResult");
            result += Page.AddCommand(new CmdSetInternalButtonDisabled("nbReviewResults", "nbSave", Disable));
            return result;
        }

        /// <exclude/>
        protected override Result SetDefaultValues()
        {

            // UPDATED starts false, so Cancel and close report no change until a recording loop
            // finishes successfully. The grid counter starts at 2.
            SaveStateValue(UPDATED, false);
            SaveStateValue(NEXTVAL, 2);
            return base.SetDefaultValues();
        }

        /// <summary>
        /// Converts loosely typed keys with Converter.CastToInt and hands them to the int[]
        /// overload, so both entry points share one loading path.
        /// </summary>
        public Result InitView(object[] ReviewKeys)
        {
            IList<int> temp = new List<int>();

            foreach(object item in ReviewKeys)
            {
                temp.Add(Converter.CastToInt(item));
            }

            return InitView(temp.ToArray());
        }

        /// <summary>
        /// Builds every component the group page needs, loads the reviews and opens the page only
        /// when all of them loaded. Exceptions are shown in an error box, and the method then
        /// returns whatever result was last assigned before the throw.
        /// </summary>
        public Result InitView(int[] ReviewKeys)
        {
            Result result = Result.Success;
            try
            {
                // Blank review kept under ReReview for the Reschedule path; the re-review page
                // fills it and OnReReviewOkay reads it back.
                IReview reReview = (IReview)ServerApplication.NewComponent(REVIEWMONIKER, null, base.CurrentUser);
                if (reReview != null)
                {
                    base.CompList.Add(reReview, m_ProjReReview);
                }

                // Blank problem kept under ReviewCodeViolation; OnResolveOkay requires it and
                // passes it to RecordReviewResult as the resolve information.
                IReviewProblem ReviewCodeViolation = (IReviewProblem)ServerApplication.NewComponent("Welririx.CDR.Project.ReviewProblem", null, base.CurrentUser);
                if (ReviewCodeViolation != null)
                {
                    base.CompList.Add(ReviewCodeViolation, m_ProjComplianceInfo);
                }

                // Empty collection that LoadProblemCollection refills with the unresolved problems
                // of all loaded reviews.
                IReviewProblemCollection ReviewViolationsCollection = (IReviewProblemCollection)ServerApplication.NewComponent("Welririx.CDR.Project.ReviewProblemCollection", null, base.CurrentUser);

                if (ReviewViolationsCollection != null)
                {
                    base.CompList.Add(ReviewViolationsCollection, M_ReviewProblemInfo);
                }

                // groupReview is never loaded from the database. It gathers the result entered on
                // the page and is passed to each member review's RecordReviewResult.
                IReviewCollection ReviewCollection = (IReviewCollection)(NewComponent(REVIEWCOLLECTIONMONIKER));
                IReview groupReview = (IReview)(NewComponent(REVIEWMONIKER));
                if ((ReviewCollection != null) && (groupReview != null))
                {
                    // Keys are loaded in order. The first load that fails or finds no data shows a
                    // message with that key and ends the loop, leaving a failed or no-data result
                    // that keeps the page from opening. Example: with keys 11 and 12 where 12 is
                    // missing, 11 is loaded and added, "Could not load Review: 12" is shown, and
                    // nothing is stored or opened.
                    for (int i = 0; i < ReviewKeys.Length; i++)
                    {
                        IReview review = (IReview)(NewComponent(REVIEWMONIKER));
                        if (review != null)
                        {
                            review.ReviewKey = ReviewKeys[i];

                            result = review.LoadByKey();

                            if (!result.IsSuccess || result.IsNoDataFound)
                            {
                                this.OpenMessageBox(LOADFAILEDMSG + ReviewKeys[i].ToString());
                                break;
                            }
                            else
                            {
                                // The group review takes its review type and project application
                                // from the first key's review; reviews after it do not change
                                // them.
                                if (i == 0)
                                {
                                    groupReview.ReviewType = review.ReviewType;
                                    groupReview.ProjectApplication = review.ProjectApplication;
                                }
                                else
                                {
                                    int revTypekey1 = review.ReviewType.ReviewTypeKey;
                                    int revTypekey2 = groupReview.ReviewType.ReviewTypeKey;
                                }

                                ReviewCollection.Add(review);
                            }
                        }
                    }

                    // With an empty key array the loop never runs, result stays Success, and the
                    // page opens with an empty collection and a group review that has no type set.
                    if(result.IsSuccess && !result.IsNoDataFound)
                    {
                        if (result.IsSuccess)
                        {
                            // The group review and the collection are registered only after every
                            // key loaded, so a failed load leaves no partial set for later
                            // handlers. CurrentPage tells InitialLoad that the group page is the
                            // one showing.
                            base.CompList.Add(groupReview, REVIEW);
                            base.CompList.Add(ReviewCollection, REVIEWS);

                            SaveStateValue("CurrentPage", "ProjReviewRecordResultGroup.aspx");

                            result = OpenWindow(base.PagePath + "/ProjReviewRecordResultGroup.aspx", 800, 514);
                        }
                        else
                        {
                            OpenMessageBox(BADREVIEWCODE);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return result;
        }

        /// <summary>
        /// Disables Save only when the user may not record results on any loaded review. bNoAccess
        /// starts true and stays true only while every review fails one of the two checks. Example:
        /// with two reviews and both rights granted on the second only, bNoAccess turns false and
        /// Save stays enabled. An empty collection leaves it true, so Save is disabled; a missing
        /// collection leaves the button untouched. The method always returns Success.
        /// </summary>
        private Result SetAccessFromReviewType()
        {
            Result result = Result.Success;

            IReviewCollection Reviews = (IReviewCollection)CompList.GetByID(REVIEWS);

            if (null != Reviews)
            {
                bool bNoAccess = true;

                foreach (IReview review in Reviews)
                {
                    string applicationType = review.ReviewType.ApplicationType.ApplicationType;
                    string reviewType = review.ReviewType.Code;

                    // A review counts as accessible only with both rights: recording results for
                    // its application type and review type, and viewing its project application's
                    // status code.
                    bNoAccess = bNoAccess && !(CurrentUser.HasAccess("CDR", "Project", "Application Types", applicationType, "Review", reviewType, "Record Review Results", "Record Review Results")
                                        && CurrentUser.HasAccess("CDR", "Project", "Status Codes", "Review", "Record Review Results", "View", "Status", review.ProjectApplication.ProjectApplicationStatus.Code));
                }

                DisableSaveButton(bNoAccess);
            }

            return result;
        }

        /// <exclude/>
        protected override Result InitialLoad()
        {
            // LoadProblemCollection runs on every initial load, whichever page is showing, so
            // DisplayViolations is current before the grid choice below and the problem list
            // reflects any results just recorded.
            Result result = Result.Success;
            string s = "";
            s = (string)GetStateValue("CurrentPage");
            result += LoadProblemCollection();

            // Only the group page swaps a grid into uccSwap. The re-review and resolve-information
            // pages set a different CurrentPage and skip this step.
            if (s.Length > 0 && s.CompareTo("ProjReviewRecordResultGroup.aspx") == 0)
            {
                PageValidationMode = PageValidationMode.None;
                // With at least one unresolved problem the problem grid is shown; otherwise the
                // page for no problems is shown.
                if (DisplayViolations)
                {
                    CmdSwapView swapCommand;
                    SwapView("uccSwap", base.PagePath + "/ProjReviewRecordResultProblemGrid.ascx", out swapCommand);
                }
                else
                {
                    CmdSwapView swapCommand;
                    SwapView("uccSwap", base.PagePath + "/NoProjReviewProblemGrid.ascx", out swapCommand);
                }
            }

            // Access is checked again on each initial load, because recording results can change a
            // review's status and with it the status-code right.
            result += SetAccessFromReviewType(); //accounts for the change of access 

            return result;
        }// InitialLoad

        /// <summary>
        /// Shows the code-violation grid in uccSwap; the keys are not used and the result is always
        /// Success.
        /// </summary>
        public Result Rule_swpCodeViolationsGrid(params object[] keys)
        {
            Result result = Result.Success;
            CmdSwapView swapCommand;
            SwapView("uccSwap", base.PagePath + "/ProjRevCodeViolationGrid.ascx", out swapCommand);
            return result;
        }

        /// <summary>
        /// Opens the result-code popup seeded with the code currently typed in the ebRevResult
        /// control. The source control ID goes into the session first, so PopupClosed can write the
        /// chosen key back into it. The popup also receives the loaded reviews; if the ReviewResult
        /// component cannot be created, null is passed in its place.
        /// </summary>
        public Result OnResultCodePopup()
        {
            Result result = Result.Success;
            IReviewCollection Reviews = (IReviewCollection)(this.CompList.GetByID(REVIEWS));
            IReviewResult ReviewResult = (IReviewResult)ServerApplication.NewComponent("Welririx.CDR.Project.ReviewResult", null, CurrentUser);

            if (ReviewResult != null)
            {
                ReviewResult.Code = (string)GetControlValueContaining("ebRevResult");
            }

            VContext.Session[SessionPopupSource] = VContext.SourceID;

            result = base.CallChildApplet("Welririx.CDR.Project.ProjReviewResultCodePopupApplet", new EventDelegate(PopupClosed), new object[] { ReviewResult, Reviews });

            return result;
        }

        /// <summary>
        /// Applies the group result to every review. A blank code, or one that is a single space,
        /// does nothing and returns Success. Reschedule and, in some cases, Resolve leave early to
        /// open another page whose OK handler does the recording instead.
        /// </summary>
        public Result OnRecordResultSave()
        {
            Result result = Result.Success;
            if (base.ValidatePageControls())
            {
                HashSet<string> lstIdsWithoutAccess = new HashSet<string>();
                bool bHasErrors = false;
                bool IfResolveInfoDisplayed = false;
                IReviewCollection Reviews = (IReviewCollection)(CompList.GetByID(REVIEWS));
                IReview Review = (IReview)CompList.GetByID(REVIEW);
                if ((Review != null) && (Reviews != null))
                {
                    // set the employee id if not modified (because user is not allowed for modification 
                    foreach (IReview reviewitem in Reviews)
                    {
                        if (string.IsNullOrWhiteSpace(Review.ResultBy.EmployeeID))
                        {
                            reviewitem.ResultBy.EmployeeID = CurrentUser.Employee.EmployeeID;
                        }
                    }

                    if (Review.ReviewResult.Code.Length > 0 && Review.ReviewResult.Code.CompareTo(" ") != 0)
                    {
                        // Reschedule opens the re-review page and returns without recording;
                        // OnReReviewOkay records the results once that page is confirmed.
                        // CurrentPage is updated so InitialLoad skips the grid swap on that page.
                        if (Review.ReviewResult.ResultAction == ProjectReviewResultAction.Reschedule) //schedule new rereview
                        {
                            result  = base.OpenModalWindow(base.PagePath + "/ProjReReview.aspx", 500, 636, "Reschedule Review" );

                            SaveStateValue("CurrentPage", "ProjReReview.aspx"); 
                            return result; 
                        }
                        else if (Review.ReviewResult.ResultAction == ProjectReviewResultAction.Resolve) // resolve issues
                        {
                            // Resolve takes the detour only when at least one review still has
                            // open problems and the result code sets no auto-resolve problem code.
                            // In every other case the code falls through and records directly.
                            foreach (IReview reviewItem in Reviews)
                            {
                                if (reviewItem.GetOpenProblemCount() > 0)
                                {
                                    IfResolveInfoDisplayed = true;
                                    break;
                                }
                            }

                            if (IfResolveInfoDisplayed)
                            {
                                if (Review.ReviewResult.AutoResolveProblem.Code.Length == 0 || Review.ReviewResult.AutoResolveProblem.Code.CompareTo(" ") == 0)
                                {
                                    result = base.OpenModalWindow(base.PagePath + "/ProjReviewResolveInfo.aspx", 500, 336, "Resolve Information");
                                    SaveStateValue("CurrentPage", "ProjReviewResolveInfo.aspx");
                                    return result; 
                                }
                            }
                        }

                        string errorMSG = "";

                        // For each review, a result code not allowed for its review type is added
                        // to errorMSG, and a review the user lacks rights on is noted and skipped.
                        // The first failing RecordReviewResult ends the loop, so later reviews are
                        // not attempted, while earlier ones keep whatever that call did.
                        foreach (IReview review in Reviews)
                        {
                            review.ProcessCollectionsRecursively = true;

                            if (CDRUtils.ValidateFilterCode(CDRProductFamily.Project, CDRFilterCodeGroupType.ReviewResult, review.ReviewType.ReviewTypeKey, Review.ReviewResult.Code, CurrentUser))
                            {
                                string applicationType = review.ReviewType.ApplicationType.ApplicationType;
                                string reviewType = review.ReviewType.Code;

                                //check security rights
                                if (!(CurrentUser.HasAccess("CDR", "Project", "Application Types", applicationType, "Review", reviewType, "Record Review Results", "Record Review Results")
                                      && CurrentUser.HasAccess("CDR", "Project", "Status Codes", "Review", "Record Review Results", "View", "Status", review.ProjectApplication.ProjectApplicationStatus.Code)))
                                {
                                    // A HashSet keeps each review key once in the
                                    // insufficient-access message.
                                    lstIdsWithoutAccess.Add(review.ReviewKey.ToString());
                                    bHasErrors = true;
                                    continue;
                                }

                                result = review.RecordReviewResult(Review);

                                if (result.IsSuccess)
                                {
                                    continue;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            else
                            {
                                errorMSG = errorMSG + "Review# " + review.ReviewKey + "\n";
                            }
                        }

                        // All denied keys are joined into one localized message, for example "15,
                        // 18" for two reviews without rights.
                        if (bHasErrors)
                        {
                            string[] keys = new string[lstIdsWithoutAccess.Count];
                            lstIdsWithoutAccess.CopyTo(keys);
                            OpenMessageBox(LoadLocalString("RecordResultsInsufficientAccessRights", new string[] { string.Join(", ", keys) }));
                        }

                        // Lists every review whose type does not allow the chosen result code, one
                        // "Review# key" per line.
                        if (errorMSG != "")
                        {
                            OpenMessageBox("Following Reveiw(s) do not allow result code (" + Review.ReviewResult.Code + ") \n\n" + errorMSG);
                        }

                        // result holds the outcome of the last RecordReviewResult call, or Success
                        // if none ran. So when every review was skipped by the filter or access
                        // checks, UPDATED is still set true and the group view closes after the
                        // messages.
                        if (result.IsSuccess)
                        {
                            SaveStateValue(UPDATED, true);

                            if (result.IsSuccess)
                            {
                                result = CloseGroupView();
                            }
                        }
                    }
                }

            }
            return result;    
        }

        /// <summary>
        /// Finds the problem with the given key among the group review's problems and hands the
        /// child applet a copy of it, so the edits reach the live problem only when UpdateCode
        /// copies them back. The key must be a boxed int, because it is cast directly.
        /// </summary>
        public Result OnProblemChange(object key)
        {
            Result result = Result.Success;
            try
            {
                IReview Review = (IReview)CompList.GetByID(REVIEW);
                if (Review != null)
                {
                    IReviewProblem rcViolation = null;
                    IReviewProblem rvViolation = null;
                    
                    foreach (IReviewProblem violation in Review.ReviewProblems)
                    {
                        if (violation.ReviewProblemKey == (int)key)
                        {
                            rcViolation = violation;
                            break;
                        }
                    }
                    if (rcViolation != null)
                    {
                        rvViolation = CreateProblemCopy(rcViolation);
                        result = base.CallChildApplet("Welririx.CDR.Project.ProjReviewProblemGroupApplet",
                                                      new EventDelegate(this.UpdateCode),
                                                      new object[] {Review, rvViolation});
                    }
                    else
                    {
                        base.OpenMessageBox(NOVIOLATION);
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return result;
        }


        /// <summary>
        /// Opens the problem editor for a new entry and passes the next grid number, which uses up
        /// one step of the NextGridVal counter. LoadCode runs when the editor closes.
        /// </summary>
        public Result OnProblemAdd()
        {
            Result result = Result.Success;
            try
            {
                IReview Review = (IReview)CompList.GetByID(REVIEW);
                if (Review != null)
                {
                    result = base.CallChildApplet("Welririx.CDR.Project.ProjReviewProblemGroupApplet",
                                                  new EventDelegate(this.LoadCode),
                                                  new object[] { Review, NextGridVal });
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return result;
        }

        /// <summary>
        /// Closes the modal view with true whether or not anything was recorded.
        /// </summary>
        public Result OnCloseReviews()
        {
            Result result = Result.Success;
            result = base.CloseModalView(true);
            return result;
        }


        /// <summary>
        /// Runs when the re-review page is confirmed. It records the group result on every review
        /// together with the re-review template, using the same filter, access and
        /// stop-on-first-failure rules as OnRecordResultSave.
        /// </summary>
        public Result OnReReviewOkay()
        {
            Result result = Result.Success;
            bool bError = true;

            if (base.ValidatePageControls())
            {
                HashSet<string> lstIdsWithoutAccess = new HashSet<string>();
                bool bHasErrors = false;

                IReview reReview = (IReview)CompList.GetByID(m_ProjReReview);

                if (reReview != null)
                {
                    // The re-review counts as assigned only when it has an assignee whose employee
                    // ID is neither empty nor a single space.
                    if (reReview.AssignedTo != null && reReview.AssignedTo.EmployeeID.Length > 0 && reReview.AssignedTo.EmployeeID.CompareTo(" ") != 0)
                    {
                        reReview.IsAssigned = true;
                    }
                    else
                    {
                        reReview.IsAssigned = false;
                    }

                    if (bError)
                    {
                        IReview Review = (IReview)CompList.GetByID(REVIEW);
                        IReviewCollection Reviews = (IReviewCollection)CompList.GetByID(REVIEWS);

                        if ((Review != null) && (reReview != null) && (Reviews != null))
                        {
                            string errorMSG = "";

                            foreach (IReview review in Reviews)
                            {
                                review.ProcessCollectionsRecursively = true;

                                if (CDRUtils.ValidateFilterCode(CDRProductFamily.Project, CDRFilterCodeGroupType.ReviewResult, review.ReviewType.ReviewTypeKey, Review.ReviewResult.Code, CurrentUser))
                                {
                                    string applicationType = review.ReviewType.ApplicationType.ApplicationType;
                                    string reviewType = review.ReviewType.Code;

                                    //check security rights
                                    if (!(CurrentUser.HasAccess("CDR", "Project", "Application Types", applicationType, "Review", reviewType, "Record Review Results", "Record Review Results")
                                          && CurrentUser.HasAccess("CDR", "Project", "Status Codes", "Review", "Record Review Results", "View", "Status", review.ProjectApplication.ProjectApplicationStatus.Code)))
                                    {
                                        lstIdsWithoutAccess.Add(review.ReviewKey.ToString());
                                        bHasErrors = true;
                                        continue;
                                    }

                                    // Unlike the direct save, this call passes no problem, passes
                                    // the re-review template and passes the flags false and true.
                                    result = review.RecordReviewResult(Review, null, reReview, false, true);

                                    if (result.IsSuccess)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    errorMSG = errorMSG + "Review# " + review.ReviewKey + "\n";
                                }
                            }  

                            if(bHasErrors)
                            {
                                string[] keys = new string[lstIdsWithoutAccess.Count];
                                lstIdsWithoutAccess.CopyTo(keys);
                                OpenMessageBox(LoadLocalString("RecordResultsInsufficientAccessRights", new string[] { string.Join(", ", keys) }));
                            }

                            if (errorMSG != "")
                            {
                                OpenMessageBox("Following Reveiw(s) do not allow result code (" + Review.ReviewResult.Code + ") \n\n" + errorMSG);
                            }

                            // As in OnRecordResultSave, a loop in which no review was recorded
                            // leaves result at Success, so UPDATED is set and the modal closes.
                            if (result.IsSuccess)
                            {
                                SaveStateValue(UPDATED, true);
                                // Closes the modal page, passing the name SaveReview and two false
                                // flags; SaveReview below only disables the Save button.
                                result = base.CloseModalView("SaveReview", false, false);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Runs when the resolve-information page is confirmed. It needs the ReviewCodeViolation
        /// problem filled on that page and passes it to each review's RecordReviewResult with no
        /// re-review and the flag true. The filter, access and stop rules are the same as in the
        /// other recording loops.
        /// </summary>
        public Result OnResolveOkay()
        {
            Result result = Result.Success;
            if (base.ValidatePageControls())
            {
                HashSet<string> lstIdsWithoutAccess = new HashSet<string>();
                bool bHasErrors = false;
                IReviewCollection Reviews = (IReviewCollection)CompList.GetByID(REVIEWS);
                IReview Review = (IReview)CompList.GetByID(REVIEW);
                IReviewProblem reviewCodeViolation = (IReviewProblem)CompList.GetByID(m_ProjComplianceInfo);

                if ((Review != null) && (Reviews != null) && (reviewCodeViolation != null))
                {
                    string errorMSG = "";
                    foreach (IReview review in Reviews)
                    {
                        review.ProcessCollectionsRecursively = true;

                        if (CDRUtils.ValidateFilterCode(CDRProductFamily.Project, CDRFilterCodeGroupType.ReviewResult, review.ReviewType.ReviewTypeKey, Review.ReviewResult.Code, CurrentUser))
                        {
                            string applicationType = review.ReviewType.ApplicationType.ApplicationType;
                            string reviewType = review.ReviewType.Code;

                            //check security rights
                            if (!(CurrentUser.HasAccess("CDR", "Project", "Application Types", applicationType, "Review", reviewType, "Record Review Results", "Record Review Results")
                                  && CurrentUser.HasAccess("CDR", "Project", "Status Codes", "Review", "Record Review Results", "View", "Status", review.ProjectApplication.ProjectApplicationStatus.Code)))
                            {
                                lstIdsWithoutAccess.Add(review.ReviewKey.ToString());
                                bHasErrors = true;
                                continue;
                            }

                            result = review.RecordReviewResult(Review, reviewCodeViolation, null, true);

                            if (result.IsSuccess)
                            {
                                continue;
                            }
                            else
                            {
                                break;
                            }
                        }
                        else
                        {
                            errorMSG = errorMSG + "Review# " + review.ReviewKey + "\n";
                        }
                    }

                    if(bHasErrors)
                    {
                        string[] keys = new string[lstIdsWithoutAccess.Count];
                        lstIdsWithoutAccess.CopyTo(keys);
                        OpenMessageBox(LoadLocalString("RecordResultsInsufficientAccessRights", new string[] { string.Join(", ", keys) }));
                    }

                    if (errorMSG != "")
                    {
                        OpenMessageBox("Following Reveiw(s) do not allow result code (" + Review.ReviewResult.Code + ") \n\n" + errorMSG);
                    }

                    if (result.IsSuccess)
                    {
                        SaveStateValue(UPDATED, true);
                        result = base.CloseModalView("SaveReview", false, false);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Disables Save and returns Success; neither parameter is used.
        /// </summary>
        public Result SaveReview(bool bUseDefault, bool bCloseStatus)
        {
            Result result = Result.Success;
            DisableSaveButton(true);  //once save is pressed don't allow user to save succesively 
            return result;
        }

        /// <summary>
        /// Opens the review popup with a single argument of true, after storing the source control
        /// ID so PopupClosed can fill that control with the chosen key.
        /// </summary>
        public Result OnProjReviewPopup()
        {
            Result result = Result.Success;

            object[] keys = { true }; //Values to be passed to the popup windows

            VContext.Session[SessionPopupSource] = VContext.SourceID;

            result = base.CallChildApplet("Welririx.CDR.Project.ProjReviewPopupApplet", new EventDelegate(PopupClosed), keys);
            return result;
        }

        /// <summary>
        /// Acts only when the first argument is a GridState and a popup source is recorded for this
        /// instance. The session entry is removed before the value is written, so a repeated
        /// callback cannot write a second time. When no row was selected the entry is still
        /// removed, nothing is written and Success is returned.
        /// </summary>
        public Result PopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
            {
                PerformToWindow = false;
                string control = (string)VContext.Session[SessionPopupSource];

                VContext.Session.Remove(SessionPopupSource);

                GridState state = info[0] as GridState;

                if (state.SelectedKey != null)
                {
                    return SetControlValue(control, Converter.CastToString(state.SelectedKey));
                }
            }
            return Welririx.Core.Result.Success;
        }
        /// <summary>
        /// Closes the modal view, reporting through UPDATED whether any recording loop finished
        /// successfully.
        /// </summary>
        public Result OnCancelClick()
        {
            bool bUpdated = (bool)GetStateValue(UPDATED);
            return this.CloseModalView(bUpdated);
        }
        
        /// <summary>
        /// Closes the group view and passes the UPDATED flag on to the caller.
        /// </summary>
        public Result CloseGroupView()
        {
            return base.CloseView(true, (bool)GetStateValue(UPDATED));
        }

        /// <summary>
        /// The resolve dialog opens only when at least one problem row is selected. Otherwise a
        /// localized validation message is attached to the gReviewProblems grid and no dialog
        /// opens.
        /// </summary>
        public Result OnClickResolveProblems()
        {
            Result result = Result.Success;

            GridState grdProblemState = GetControlValue(base.GetDecoratedName("gReviewProblems")) as GridState;

            if (grdProblemState != null && grdProblemState.SelectedRows.Count > 0)
            {
                result = base.CallChildApplet("Welririx.CDR.Project.ProjResolveReviewProblemApplet", new EventDelegate(this.UpdateReviewProblemsResolutionStatus));
            }
            else
            {
                result += DisplayMessage("GridEntryMustBeSelected", base.GetDecoratedName(("gReviewProblems")));
            }

            return result;
        }

        /// <summary>
        /// Callback from the resolve dialog. It expects, in order, a resolution date, resolution
        /// code, resolved-by employee ID, resolved version and comments. It loads each selected
        /// problem, applies the supplied values and saves them all in one bulk update.
        /// </summary>
        public Result UpdateReviewProblemsResolutionStatus(params object[] obj)
        {
            Result result = Result.Success;

            if (obj != null && obj.Length > 0)
            {
                GridState grdProblemState = GetControlValue(base.GetDecoratedName("gReviewProblems")) as GridState;

                if (grdProblemState != null)
                {
                    if (grdProblemState.SelectedRows.Count > 0)
                    {
                        GridState.GridRowCollection gridRows = grdProblemState.SelectedRows;
                        IReviewProblemCollection reviewProblemCol = (IReviewProblemCollection)NewComponent("Welririx.CDR.Project.ReviewProblemCollection", CurrentUser);

                        if (reviewProblemCol != null)
                        {
                            // The loop ends as soon as the result has failed or the row's key cell
                            // is not bound to ReviewProblemKey. Problems from rows before that
                            // point are already in the collection, but the bulk update below runs
                            // only if the result is still successful.
                            foreach (GridState.GridRow selectedRow in gridRows) //First loop: loads all the selected problems and update them.
                            {
                                GridState.GridCell key = selectedRow.Cells.GetByInternalColumnID("ReviewProblemKey");

                                if (!result.IsSuccess || !key.Column.Bind.Equals("ReviewProblemKey"))
                                    break;

                                IReviewProblem problem = (IReviewProblem)NewComponent("Welririx.CDR.Project.ReviewProblem", CurrentUser);

                                if (problem != null)
                                {
                                    problem.ReviewProblemKey = Converter.CastToInt(key.Value);
                                    result += problem.LoadByKey();

                                    if (result.IsSuccess)
                                    {
                                        DateTime dResolutionDate = (DateTime)obj[0];
                                        string sResolutionCode = Converter.CastToString(obj[1]);
                                        string sResolvedBy = Converter.CastToString(obj[2]);
                                        string sResolvedVersion = Converter.CastToString(obj[3]);
                                        string sComments = Converter.CastToString(obj[4]);
                            
                                        // A value equal to its NullDefault means the dialog left
                                        // that field blank, so the problem's existing value is
                                        // kept.
                                        if(!dResolutionDate.Equals(NullDefault.DateTimeDefault))
                                            problem.ResolutionDate = dResolutionDate;
                            
                                        if(!sResolutionCode.Equals(NullDefault.StringDefault))
                                            problem.Resolution.Code = sResolutionCode;
                                
                                        if(!sResolvedBy.Equals(NullDefault.StringDefault))
                                            problem.ResolvedBy.EmployeeID = sResolvedBy;
                                
                                        if(!sResolvedVersion.Equals(NullDefault.StringDefault))
                                            problem.ResolutionVersion = sResolvedVersion;

                                        // New comments are appended after a double break, and
                                        // double breaks already in the old text collapse to single
                                        // ones. Example: old "A<br><br>B" plus new "C" gives
                                        // "A<br>B<br><br>C". Old comments equal to the default are
                                        // simply replaced by the new text.
                                        if (!problem.Comments.Equals(NullDefault.StringDefault))
                                        {
                                            if (!sComments.Equals(NullDefault.StringDefault))
                                                problem.Comments = (problem.Comments.Replace("<br><br>", "<br>")) + "<br><br>" + sComments;
                                        }
                                        else
                                            problem.Comments = sComments;
                                       
                                        reviewProblemCol.Add(problem);
                                    }
                                }
                            }

                            // Saving and the grid refresh both happen only when every selected
                            // problem loaded successfully; the refresh first rebuilds the
                            // unresolved-problem collection so that resolved rows drop out.
                            if (result.IsSuccess)
                            {
                                result += reviewProblemCol.ManageBulkUpdateReviewProblems();

                                if (result.IsSuccess)
                                {
                                    result += RefreshGrids(grdProblemState);
                                }
                            }
                        }
                    }
                }
            }
            
            return result;
        }

        /// <summary>
        /// Rebuilds the unresolved-problem collection and then refreshes the given grid; the
        /// refresh is skipped if the rebuild failed.
        /// </summary>
        private Result RefreshGrids(GridState grdProblemState)
        {
            Result result = Result.Success;
            result += LoadProblemCollection();

            if (result.IsSuccess)
            {
                result += grdProblemState.Refresh(true);
            }

            return result;
        }

        /// <summary>
        /// Loads a localized message by ID. A control ID equal to the default string shows it in an
        /// OK-only message box; any other ID attaches it as a validation message on that control.
        /// Each failure adds an error result with one of the two ResultCodesApplet codes.
        /// </summary>
        private Result DisplayMessage(string p_strMsgID, string p_strControlID)
        {
            Result objResult = Result.Success;
            string strMessage = NullDefault.StringDefault;

            objResult += ServerApplication.Strings.LoadLocalString(ref strMessage, this, p_strMsgID);

            if (objResult.IsSuccess)
            {
                if (p_strControlID.Equals(NullDefault.StringDefault))
                {
                    objResult += OpenMessageBox(strMessage, CmdShowMessageBox.MessageBoxType.OKOnly);
                }
                else
                {
                    objResult += Page.AddCommand(new CmdSetValidationMsg(p_strControlID, strMessage));
                }

                if (!objResult.IsSuccess)
                {
                    objResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "DisplayMessage() failed.");
                }
            }
            else
            {
                objResult += new Result(this, ResultCodesApplet.UNABLEToReadResource, ResultSeverity.Error, "Unable to read resource file in DisplayMessage().");
            }

            return objResult;
        }

        /// <summary>
        /// Callback from the problem editor opened by OnProblemChange. keys[0] is the edited copy,
        /// and its fields are written back to the group review's problem with the same key. If no
        /// key matches, nothing is copied but the gRevCodeViols grid is still refreshed.
        /// </summary>
        public Result UpdateCode(params object[] keys)
        {
            Result result = Result.Success;
            if (keys.Length > 0)
            {
                IReviewProblem rvViolation = (IReviewProblem)keys[0];
                IReview Review = (IReview)CompList.GetByID(REVIEW);
                foreach (IReviewProblem violation in Review.ReviewProblems)
                {
                    if (violation.ReviewProblemKey == rvViolation.ReviewProblemKey)
                    {
                        violation.CodeViolation.Code = rvViolation.CodeViolation.Code;
                        violation.CodeViolation.Description = rvViolation.CodeViolation.Description;
                        //Problem Information
                        violation.RecordedDate = rvViolation.RecordedDate;
                        violation.RecordedBy.EmployeeID = rvViolation.RecordedBy.EmployeeID;
                        violation.RecordedVersion = rvViolation.RecordedVersion;

                        //Resolution Information
                        violation.Resolution.Code = rvViolation.Resolution.Code;
                        violation.Comments = rvViolation.Comments;
                        violation.CodeViolation.CodeText = rvViolation.CodeViolation.CodeText;
                        violation.ResolutionDate = rvViolation.ResolutionDate;
                        violation.ResolvedBy.EmployeeID = rvViolation.ResolvedBy.EmployeeID;
                        violation.ResolutionVersion = rvViolation.ResolutionVersion;

                        break;
                    }
                }
                GridState grdReviewProb = (GridState)GetControlValueContaining("gRevCodeViols");
                if (grdReviewProb != null)
                {
                    grdReviewProb.Refresh(true);
                }

            }
            return result;
        }

        /// <summary>
        /// Callback from the problem editor opened by OnProblemAdd. keys[0] must be a bool, and
        /// only true refreshes the gReviewProblems grid.
        /// </summary>
        public Result LoadCode(params object[] keys)
        {
            Result result = Result.Success;

            if (keys.Length > 0)
            {
                bool bRefresh = (bool)keys[0];

                if (bRefresh)
                {
                    GridState grdReviewProb = (GridState)GetControlValueContaining("gReviewProblems");

                    if (grdReviewProb != null)
                    {
                        IReview Review = (IReview)CompList.GetByID(REVIEW);
                        grdReviewProb.Refresh(true);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a detached problem holding the key and the recorded and resolution fields of the
        /// source, for editing without touching the live problem. The result is null when the
        /// source or the new component is null, or when an exception was shown in an error box.
        /// </summary>
        private IReviewProblem CreateProblemCopy(IReviewProblem problem)
        {
            IReviewProblem newProblem = null;

            try
            {
                newProblem = (IReviewProblem)NewComponent("Welririx.CDR.Project.ReviewProblem");

                if (problem != null && newProblem != null)
                {
                    newProblem.ReviewProblemKey = problem.ReviewProblemKey;
                    newProblem.CodeViolation.Code = problem.CodeViolation.Code;
                    newProblem.CodeViolation.Description = problem.CodeViolation.Description;
                    //Problem Information
                    newProblem.RecordedDate = problem.RecordedDate;
                    newProblem.RecordedBy.EmployeeID = problem.RecordedBy.EmployeeID;
                    newProblem.RecordedVersion = problem.RecordedVersion;

                    //Resolution Information
                    newProblem.Resolution.Code = problem.Resolution.Code;
                    newProblem.ResolutionDate = problem.ResolutionDate;
                    newProblem.ResolvedBy.EmployeeID = problem.ResolvedBy.EmployeeID;
                    newProblem.ResolutionVersion = problem.ResolutionVersion;
                    newProblem.Comments = problem.Comments;

                }
                else
                {
                    newProblem = null;
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return newProblem;
        }

        /// <summary>
        /// Rebuilds the collection of unresolved problems from every loaded review. A problem
        /// counts as unresolved when it has no resolution or its resolution code is empty or a
        /// single space. DisplayViolations is reset to false first and turns true only after a
        /// successful rebuild that found at least one problem, so a missing collection or review
        /// list leaves the no-problem grid selected.
        /// </summary>
        private Result LoadProblemCollection()
        {
            Result result = Result.Success;
            DisplayViolations = false;

            IReviewCollection Reviews = (IReviewCollection)CompList.GetByID(REVIEWS);
            IReviewProblemCollection reviewProblemCollection = (IReviewProblemCollection)CompList.GetByID(M_ReviewProblemInfo);

            if ((Reviews != null) && (reviewProblemCollection != null))
            {
                result += reviewProblemCollection.Clear(); //make sure we are starting fresh on the collection had and account for collection being displayed 
                if (result.IsSuccess)
                {
                    foreach (IReview Review in Reviews)
                    {
                        foreach (IReviewProblem violation in Review.ReviewProblems)
                        {
                            result += Review.LoadByKey(); // we only need to call this once, but it is inside of the for loop because our call to ReviewProblems does not make an actual call to the db, but results in consolidated auto-generated sql 
                            if (violation != null)
                            {
                                if (violation.Resolution == null || violation.Resolution.Code.Length == 0 || violation.Resolution.Code.CompareTo(" ") == 0)
                                {
                                    result += reviewProblemCollection.Add(violation);
                                    // A failed add ends the scan of the current review's problems.
                                    if (result.HasFailed)
                                        break;
                                }
                            }
                        }
                    }

                    if (result.IsSuccess && reviewProblemCollection.Count > 0)
                    {
                        DisplayViolations = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Result codes that DisplayMessage attaches to its two error cases: a failed display and a
        /// message that could not be loaded.
        /// </summary>
        public struct ResultCodesApplet
        {
            public static long FAILEDOperation = 1;
            public static long UNABLEToReadResource = 2;
        }
    }
}
