using Welririx.CDR;
using Welririx.Core;
using Welririx.Core.Business;
using static Welririx.Core.ServerApplication;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System;
using System.ComponentModel;
using System.Collections;
using System.Resources;




namespace Welririx.CDR.Project
{
    /// <summary>
    /// ProjReviewProblemGrid Applet
    /// </summary>
    public class ProjReviewProblemGridApplet : ContainedVisualApplet
    {

        #region Constants

        /// <summary>
        /// Component ID of the Review in CompList. It is also passed to the violation type popup.
        /// </summary>
        private const string m_ProjReview = "Review";
        private const int m_nActionAdd = 1;
        private const int m_nActionUpd = 2;
        /// <summary>
        /// State key under which the list of grid client IDs is saved between requests.
        /// </summary>
        private const string m_GridNames = "GridNames"; // Collection of grid names in the page
        #endregion

        #region Private Members

        // Keep track of the control's ids as contained in the page
        private System.Collections.ArrayList m_GridNamesList;

        #endregion

        #region Public First LifeCycle Methods

        protected override string PageUrl
        {
            get { return PagePath + "/ProjReviewProblemGrid.ascx"; }
        }

        /// <summary>
        /// Return the session variable key for the source control if using Popup page 
        /// </summary>
        protected string SessionPopupSource
        {
            // Scoped by instance ID so that several instances of this applet in one session keep
            // separate popup sources. Example: instance "A" uses "A_SOURCE".
            get { return VContext.InstanceId + "_SOURCE"; }
        }
        /// <summary>
        /// Sets the default values when the applet is first initialized.
        ///  1. Creates Components that will be added to the complist
        /// </summary>
        /// <returns>Result:SUCCESS if successful</returns>
        protected override Result SetDefaultValues()
        {
            // Base defaults must run first. The Review component is registered only if they
            // succeeded, but the grid name list is created either way.
            Result theResult = base.SetDefaultValues();  // this has to be at top

            // Add Components that will be in the complist


            m_GridNamesList = new ArrayList();

            if (theResult.IsSuccess)
            {
                CompList.Add("Welririx.CDR.Project.Review", m_ProjReview);
            }

            return theResult;
        }


        #region State Saving Methods

        /// <summary>
        ///   CleanUpStateSettings is used to clean up any of the state variables you
        ///   may have not used after finished the request.  It is used primarily when
        ///   you have both a search and a result everything so you only need one of
        ///   them and you can clean the other.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            // Drops the saved grid names so that a new request rebuilds them from the page.
            ClearStateValue(m_GridNames);
        }

        /// <summary>
        ///   This is used whenever the applet is initialized in a request and the page can
        ///   be hit with a postback or a new href request. Do any objects / state retrieval
        ///   for all cases here
        /// </summary>
        /// <returns>SUCCESS if state was retireved </returns>
        protected override Result RetrieveStateSettings()
        {
            Result theResult = base.RetrieveStateSettings();

            // Replaces the list created in SetDefaultValues with the one saved by
            // SaveStateSettings. If nothing was saved this is null, and the null checks in
            // InitViewEx and InitialLoad then skip recording grid names.
            m_GridNamesList = (ArrayList)GetStateValue(m_GridNames);

            return theResult;
        }

        /// <summary>
        /// This is used for saving any number of objects or state to the VContext for
        /// retrieval later.
        /// </summary>
        /// <param name="final">true when request is about to end and new request will start from href</param>
        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);

            // Saved on every request so that client IDs gathered during InitViewEx and InitialLoad
            // are still available on postbacks, where GetGridID resolves the grid's decorated name
            // from them.
            SaveStateValue(m_GridNames, m_GridNamesList);
        }
        #endregion


        #endregion

        #region Public Second LifeCycle Methods

        /// <summary>
        /// InitView sets the default view of your applet and loads the Review for the given key.
        /// </summary>
        /// <param name="key">Undetermined object typically passed from container typically key of some sort</param>
        /// <returns> SUCCESS if successful</returns>
        public override Result InitView(Object key)
        {
            Result theResult = Result.Success;

            //Check to see if this is a miscellaneous container
            theResult = base.InitView(key);

            // Only a boxed int greater than 1 loads a review. Any other key type or value leaves
            // the Review component as the base left it.
            if (key != null && key is int && (int)key > 1)
            {
                IReview Review = (IReview)CompList.GetByID(m_ProjReview);
                // Cleared before the key is set so that no fields from a previously loaded review
                // remain after LoadByKey.
                Review.Clear();
                Review.ReviewKey = (int)key;
                theResult = Review.LoadByKey();


            }

            return theResult;
        }

        /// <summary>
        /// InitViewEx is if you are using a UserControlContainer in your page.  
        /// 1. You can check here and act something different like if its miscellaneous and it implements ContainedVisualApplet
        ///       you can do something different than if its normal.
        /// 2. You can also just set the default view of your applet before the contained userControl loads for first page load 
        /// </summary>
        /// <param name="key">Undetermined object typically passed from container typically key of some sort</param>
        /// <param name="ucc">Any seperate user control objects</param>
        /// <returns> SUCCESS if successful</returns>
        public override Result InitViewEx(Object key, UserControlContainer ucc)
        {
            Result theResult = Result.Success;

            //Check to see if this is a miscellaneous container
            theResult = base.InitViewEx(key, ucc);

            if (theResult.IsSuccess)
            {
                IReview Review;

                // Only two levels are searched: the container's children and their direct
                // children. A grid nested deeper is not recorded and cannot be found later by
                // GetGridID.
                if (ucc.Controls.Count > 0)
                {
                    foreach (System.Web.UI.Control ctrlHolder in ucc.Controls)
                    {
                        foreach (System.Web.UI.Control ctrl in ctrlHolder.Controls)
                        {
                            if (ctrl != null)
                            {
                                Grid ctrlGrid = ctrl as Grid;
                                if (ctrlGrid != null && m_GridNamesList != null && ctrlGrid.ClientID.Length > 0)
                                {
                                    // The same client ID can also be added by InitialLoad.
                                    // Duplicates do no harm because GetGridID returns the first
                                    // match.
                                    m_GridNamesList.Add(ctrlGrid.ClientID.ToString());                                
                                }
                            }
                        }
                    }
                }

                if (key != null && key is int && (int)key > 1)
                {
                    Review = (IReview)CompList.GetByID(m_ProjReview);
                    Review.Clear();
                    Review.ReviewKey = (int)key;
                    theResult = Review.LoadByKey();
                }
            }

            return theResult;
        }

        /// <summary>
        /// Called after all the components have been retrieved so now you can load the presentation.
        /// </summary>
        /// <returns></returns>
        protected override Result InitialLoad()
        {
            // Get the base class's result for the first time in this lifecycle method.
            Result theResult = base.InitialLoad();
            String nAppID = ParentDelegate.AppletID;
            Grid grid = (Grid)FindControl("gReviewProblems");
            // Access rights and name recording happen only when the grid is found by its plain ID.
            if (grid != null)
            {
                // first check the security on the grid
                theResult += SetAccessFromRevType();

                if (m_GridNamesList != null && grid.ClientID.Length > 0)
                {
                    m_GridNamesList.Add(grid.ClientID.ToString());
                }
            }
            return theResult;
        }


        /// <summary>
        /// Validates the fields based on the component methods or use your own validate code.
        /// </summary>
        /// <returns></returns>
        public override Result OnValidate()
        {
            Result theResult = Result.Success;

            theResult = base.OnValidate();

            return theResult;
        }

        #endregion


        #region ProjCVTypePopup event handler; review problem codes

        /// <summary>
        /// Opens the code violation type popup for the current review type.
        /// </summary>
        /// <returns></returns>
        public Result ProjCVTypePopup()
        {
            Result theResult = Result.Success;
            IReview Review = (IReview)CompList.GetByID(m_ProjReview);
            if (Review != null)
            {
                // Set the source control so we can put its value in the popup by looking it up later in PopupClosed()
                VContext.Session[SessionPopupSource] = VContext.SourceID;

                // The popup receives the current review type key, from which it lists code
                // violation types.
                theResult = CallChildApplet("Welririx.CDR.Project.ProjCodeViolationTypePopupApplet", new EventDelegate(PopupClosed), true, m_ProjReview, Review.ReviewType.ReviewTypeKey);
            }
            else
            {
                OpenMessageBox("Unable to load Review component.");
            }
            return theResult;
        }

        public Result PopupClosed(params object[] info)
        {
            // Nothing happens unless the popup returned a GridState and a source control was
            // recorded by ProjCVTypePopup. Otherwise the call still reports success.
            if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
            {
                string sSource = (string)VContext.Session[SessionPopupSource];
                // The session entry is removed before SelectedKey is checked, so a popup closed
                // without a selection leaves no stale source behind for the next popup.
                VContext.Session.Remove(SessionPopupSource);  // Better kill the session variable whether there is a selected key or not

                // info[0] is the Grid inside the popup
                // selected key is the ReviewTypeKey
                GridState theState = info[0] as GridState;

                if(theState.SelectedKey != null)
                {
                    return SetControlValue(sSource, Converter.CastToString(theState.SelectedKey));
                }
            }

            return Result.Success;
        }
        #endregion

        #region Review Problems grid handlers

        /// <summary>
        /// Method for AddRow and UpdateRow
        /// </summary>
        /// <param name="nAction">m_nActionAdd or m_nActionUpd</param>
        /// <returns>Result</returns>
        private Result DoAddOrUpdateProblem(int nAction)
        {
            Result theResult = Result.Success;

            IReviewProblem theReviewProblem = (IReviewProblem)NewComponent("Welririx.CDR.Project.ReviewProblem");
            string strGridID = "gReviewProblems";

            IReview Review = (IReview)CompList.GetByID(m_ProjReview);
            if (Review != null)
            {
                string strValue = "";

                if (nAction == m_nActionUpd)
                {
                    strValue = GetGridCellData("ReviewProblemKey", strGridID, nAction);
                    theReviewProblem.ReviewProblemKey = (int)TypeDescriptor.GetConverter(typeof(Int32)).ConvertFromString(strValue);
                    theReviewProblem.LoadByKey();
                }
                else
                {
                    theReviewProblem.Review = Review;
                    theReviewProblem.Review.LoadByKey();
                }

                theReviewProblem.CodeViolation.Code = GetGridCellData("CodeViolation.Code", strGridID, nAction);

                strValue = GetGridCellData("RecordedDate", strGridID, nAction);

                try
                {
                    theReviewProblem.RecordedDate = (DateTime)TypeDescriptor.GetConverter(typeof(DateTime)).ConvertFromString(strValue);
                }
                catch (Exception exc)
                {
                    theResult = new Result(1004L, ResultSeverity.Fatal, exc.Message, exc);
                }

                if (theResult.IsSuccess)
                {
                    theReviewProblem.RecordedBy.EmployeeID = GetGridCellData("RecordedBy.EmployeeID", strGridID, nAction);
                    theReviewProblem.RecordedVersion = GetGridCellData("RecordedVersion", strGridID, nAction);
                }

                // Resolution is optional
                // !!Note: Optional codes in the grid are set to missing values not to nulls!!
                theReviewProblem.Resolution.Code = GetGridCellData("Resolution.Code", strGridID, nAction);


                if (theResult.IsSuccess)
                {
                    strValue = GetGridCellData("ResolutionDate", strGridID, nAction);

                    try
                    {
                        theReviewProblem.ResolutionDate = (DateTime)TypeDescriptor.GetConverter(typeof(DateTime)).ConvertFromString(strValue);
                    }
                    catch (Exception exc)
                    {
                        theResult = new Result(1004L, ResultSeverity.Fatal, exc.Message, exc);
                    }
                }

                if (theResult.IsSuccess)
                {
                    theReviewProblem.ResolvedBy.EmployeeID = GetGridCellData("ResolvedBy.EmployeeID", strGridID, nAction);
                    theReviewProblem.ResolutionVersion = GetGridCellData("ResolutionVersion", strGridID, nAction);
                }

                if (theResult.IsSuccess)
                {
                    theReviewProblem.Comments = GetGridCellData("Comments", strGridID, nAction);
                }
                if (theResult.IsSuccess)
                {
                    // Add Or Update the Review Problem first before the Review.
                    if (nAction == m_nActionUpd)
                    {
                        theResult = theReviewProblem.BeginTransaction();
                        if (theResult.IsSuccess)
                        {
                            theResult = theReviewProblem.Update();

                            if (theResult.IsSuccess)
                            {
                                theReviewProblem.CommitTransaction();
                            }
                            else
                            {
                                theReviewProblem.RollBackTransaction();
                            }
                        }
                    }
                    else
                    {
                        theResult = theReviewProblem.BeginTransaction();
                        if (theResult.IsSuccess)
                        {
                            theResult = theReviewProblem.Add();

                            if (theResult.IsSuccess)
                            {
                                theReviewProblem.CommitTransaction();
                            }
                            else
                            {
                                theReviewProblem.RollBackTransaction();
                            }
                        }
                    }
                }

                // Before we leave the page we need to refresh the Review.
                if (Review.ReviewKey > 1)
                {
                    Review.LoadByKey();
                }
            }
            return theResult;
        }

        /// <summary>
        /// Add a new problem line and open ProjReviewProblemApplet
        /// </summary>
        /// <returns>Result</returns>
        public Result OnProblemAdd()
        {
            Result theResult = Result.Success;

            try
            {
                IReview Review = (IReview)CompList.GetByID(m_ProjReview);
                if (Review != null)
                {
                    // m_nActionAdd (1) goes in the key slot where OnProblemChange passes the
                    // selected row's key. LoadProblem is the callback for both.
                    theResult = CallChildApplet("Welririx.CDR.Project.ProjReviewProblemApplet", new EventDelegate(LoadProblem), m_nActionAdd, Review.ReviewKey, BusinessResource.Get("AddAction", this.CurrentUser, "Add"));
                }
            }
            catch (Exception e)
            {
                // An exception is shown in an error box, and the method still returns success.
                OpenErrorBox(e);
            }

            return theResult;
        }

        /// <summary>
        /// Loads new problem to the grid
        /// </summary>
        /// <returns>theResult</returns>
        public Result LoadProblem(params object[] keys)
        {
            Result theResult = Result.Success;

            // The child applet must return a bool as its first value. Null, empty or non-bool
            // input throws here.
            bool retSuccess = (bool)keys[0];

            if (retSuccess == true)
            {
                GridState grdReviewProblemState = (GridState)GetControlValueContaining("gReviewProblems");

                if (grdReviewProblemState != null)
                {
                    IReview Review = (IReview)CompList.GetByID(m_ProjReview);
                    // The problem collection is reloaded before the grid refresh so that the grid
                    // binds to the newly saved rows.
                    Review.ReviewProblems.Load();

                    grdReviewProblemState.Refresh(true);
                }
            }

            return theResult;
        }

        /// <summary>
        /// Updates problem to the grid
        /// </summary>
        /// <returns>theResult</returns>
        public Result OnProblemChange(object key)
        {
            Result theResult = Result.Success;

            try
            {
                IReview Review = (IReview)CompList.GetByID(m_ProjReview);
                if (Review != null)
                {
                    theResult = CallChildApplet("Welririx.CDR.Project.ProjReviewProblemApplet", new EventDelegate(LoadProblem), key, Review.ReviewKey, BusinessResource.Get("UpdateAction", this.CurrentUser, "Update"));
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }

            return theResult;
        }

        /// <summary>
        /// Delete Problem from grid
        /// </summary>
        /// <returns>theResult</returns>
        public Result OnProblemDelete()
        {
            Result theResult = Result.Success;

            IReviewProblem theReviewProblem = (IReviewProblem)NewComponent("Welririx.CDR.Project.ReviewProblem");

            string strGridID = GetGridID("gReviewProblems");

            if (strGridID != null)
            {
                Object o = GetControlValue(strGridID);

                if (o is GridState)
                {
                    ArrayList deletedKeys = ((GridState)o).DeletedKeys;

                    // A delete is performed only when exactly one key was deleted in the grid.
                    // With none or several, nothing is removed, but the review below is still
                    // reloaded.
                    if (deletedKeys.Count == 1)
                    {
                        string strValue = deletedKeys[0].ToString();

                        try
                        {
                            theReviewProblem.ReviewProblemKey = (int)TypeDescriptor.GetConverter(typeof(Int32)).ConvertFromString(strValue);
                        }
                        catch (Exception exc)
                        {
                            // A key that is not a valid integer becomes fatal result 1004, and the
                            // delete is skipped.
                            theResult = new Result(1004L, ResultSeverity.Fatal, exc.Message, exc);
                        }

                        if (theResult.IsSuccess)
                        {
                            // Keys of 1 or less are never deleted.
                            if (theReviewProblem.ReviewProblemKey > 1)
                            {
                                theResult = theReviewProblem.BeginTransaction();

                                if (theResult.IsSuccess)
                                {
                                    // The problem is loaded inside the transaction before Delete.
                                    // A failure in either step rolls the whole transaction back.
                                    theResult = theReviewProblem.LoadByKey();
                                    if (theResult.IsSuccess)
                                    {
                                        theResult = theReviewProblem.Delete();
                                    }

                                    if (theResult.IsSuccess)
                                    {
                                        theReviewProblem.CommitTransaction();
                                    }
                                    else
                                    {
                                        theReviewProblem.RollBackTransaction();
                                    }
                                }
                            }
                        }
                    }

                    // Before we leave the page we need to refresh the Review.
                    IReview Review = (IReview)CompList.GetByID(m_ProjReview);
                    if (Review != null)
                    {
                        if (Review.ReviewKey > 1)
                        {
                            Review.LoadByKey();
                        }
                    }
                }
            }

            return theResult;
        }

        private Result DisplayMessage(string p_strMsgID, string p_strControlID)
        {
            Result theResult = Result.Success;

            string strError = NullDefault.StringDefault;

            theResult += Strings.LoadLocalString(ref strError, this, p_strMsgID, new string[] { });

            if (theResult.IsSuccess)
            {
                // With no control ID, a message box is shown. Otherwise the message is attached to
                // that control as a validation message.
                if (p_strControlID.Equals(NullDefault.StringDefault))
                {
                    theResult += base.OpenMessageBox(strError, CmdShowMessageBox.MessageBoxType.Ok);
                }
                else
                {
                    theResult += base.Page.AddCommand(new CmdSetValidationMsg(p_strControlID, strError));
                }

                // Results are accumulated with +=, so a failure from the resource load or the
                // command is kept alongside this extra error.
                if (!theResult.IsSuccess)
                {
                    // OpenMessageBox failed...
                    theResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "DisplayMessage() failed.");
                }

            }
            else
            {
                // Can't read the string resource...
                theResult += new Result(this, ResultCodesApplet.UNABLEToReadResource, ResultSeverity.Error, "Unable to read resource file in DisplayMessage().");
            }
            return theResult;
        }
        private string GetGridCellData(string sBind, string sGridName, int nActionFlag)
        {
            string sGridCellData = "";
            string strDecoratedName = "";

            if (sGridName != null && sGridName.Length > 0)
            {
                strDecoratedName = GetGridID(sGridName);
                if (strDecoratedName != null)
                {
                    GridState gridState = GetControlValue(strDecoratedName) as GridState;

                    if (gridState != null)
                    {
                        GridState.GridRowCollection gridRows = null;

                        if (nActionFlag == m_nActionAdd)
                        {
                            gridRows = gridState.AddedRows;
                        }
                        else
                        {
                            gridRows = gridState.UpdatedRows;
                        }

                        if (gridRows.Count == 1)
                        {
                            foreach (GridState.GridCell cell in gridRows[0].Cells)
                            {
                                if (cell.Column.ID != null && cell.Column.Bind.CompareTo(sBind) == 0)
                                {
                                    sGridCellData = cell.Value.ToString();
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return sGridCellData;
        }

        private string GetGridID(string sGridID)
        {
            string sClientID = "";

            foreach (object sName in m_GridNamesList)
            {
                sClientID = (string)sName;

                // Matches by suffix because the stored names are client IDs that include the
                // naming container's prefix. The first listed ID ending in the name wins, so
                // another grid whose ID ends the same way would be returned if listed first.
                // Returns null when nothing matches.
                if (sClientID.EndsWith(sGridID))
                {
                    return sClientID;
                }
            }

            return null;
        }

        #endregion

        #region UpdateReviewProblems 
        /// <summary>
        /// This method will set/reset access based on review type ("RevRecordResult" or "ReviewViewer"). It should be called
        /// before and after the grid is loaded
        /// </summary>
        /// <returns>Success or failure</returns>
        private Result SetAccessFromRevType()
        {
            Result theResult = Result.Success;

            if (ParentDelegate != null)
            {
                string sBaseAccessPath = (string)GetDelegateProperty(ParentDelegate, "BaseAccessPath");
                string sAccessType = (string)GetDelegateProperty(ParentDelegate, "AccessType");
                // With an access type other than the two listed cases, sBase stays empty and the
                // second right path begins at "View Problems/".
                string sBase = "";
                // Access is left unchanged unless the parent delegate exposes both BaseAccessPath
                // and AccessType.
                if (sBaseAccessPath != null && sAccessType != null)
                {
                    Grid grid = (Grid)FindControl(GetDecoratedName("gReviewProblems"));
                    Label lUpdateStatus = (Label)FindControl("lblUpdateStatus");

                    if (grid != null && lUpdateStatus != null)
                    {
                        switch (sAccessType)
                        {
                            case "RevRecordResult":
                                sBase = "CDR/Project/Status Codes/Review/Record Review Results/";
                                break;
                            case "ReviewViewer":
                                sBase = "CDR/Project/Status Codes/Review/View Review/";
                                break;
                            default:
                                break;
                        }

                        IReview Review = (IReview)CompList.GetByID(m_ProjReview);

                        if (Review != null)
                        {
                            // Every right is checked against the current status code of the
                            // review's project application, so the same user can gain or lose add,
                            // edit and delete rights as that status changes.
                            grid.CanAdd = CurrentUser.HaveAccRight(sBaseAccessPath + "View Problems/View Problems/Add", sBase + "View Problems/View Problems/Add/Status/" + Review.ProjectApplication.ProjectApplicationStatus.Code);
                            grid.CanEdit = CurrentUser.HaveAccRight(sBaseAccessPath + "View Problems/View Problems/Update", sBase + "View Problems/View Problems/Update/Status/" + Review.ProjectApplication.ProjectApplicationStatus.Code);
                            grid.CanDelete = CurrentUser.HaveAccRight(sBaseAccessPath + "View Problems/View Problems/Delete", sBase + "View Problems/View Problems/Delete/Status/" + Review.ProjectApplication.ProjectApplicationStatus.Code);
                            theResult += ShowControl(GetDecoratedName("gReviewProblems"), CurrentUser.HaveAccRight(sBaseAccessPath + "View Problems/View Problems/View Problems", sBase + "View Problems/View Problems/View/Status/" + Review.ProjectApplication.ProjectApplicationStatus.Code));

                            // if the grid is read-only set "*" invisible
                            if (!grid.CanEdit)
                            {
                                // Only hides the label. Restoring it when edit rights return is
                                // handled in LoadPrimaryComponent.
                                lUpdateStatus.IsVisible = false;
                            }
                        }
                    }
                }
            }
            return theResult;

        }

        /// <summary>
        /// We need to re-load the primary component after update to set the grid access right and still be updated on inited and InitalLoad.
        /// There are 7 messages being sent by the framework from initialize to inital load. The last message contains all the Grids registered 
        /// for update in the page
        /// </summary>
        /// <returns>Success or failure</returns>
        protected override Result LoadPrimaryComponent()
        {
            Result theResult = base.LoadPrimaryComponent();
            if (ParentDelegate != null)
            {
                string sBaseAccessPath = (string)GetDelegateProperty(ParentDelegate, "BaseAccessPath");
                string sAccessType = (string)GetDelegateProperty(ParentDelegate, "AccessType");
                // With an access type other than the two listed cases, sBase stays empty and the
                // second right path begins at "View Problems/".
                string sBase = "";
                if (sBaseAccessPath != null && sAccessType != null)
                {
                    GridState gridState = (GridState)GetControlValueContaining("gReviewProblems");

                    if (gridState != null)
                    {
                        switch (sAccessType)
                        {
                            case "RevRecordResult":
                                sBase = "CDR/Project/Status Codes/Review/Record Review Results/";
                                break;
                            case "ReviewViewer":
                                sBase = "CDR/Project/Status Codes/Review/View Review/";
                                break;
                            default:
                                break;
                        }

                        IReview Review = (IReview)CompList.GetByID(m_ProjReview);

                        if (Review != null)
                        {
                            // Sets the rights on the posted GridState rather than on the Grid
                            // control, because this runs on postbacks where the state, not the
                            // control, carries the grid's settings back to the page.
                            gridState.CanAdd = CurrentUser.HaveAccRight(sBaseAccessPath + "View Problems/View Problems/Add", sBase + "View Problems/View Problems/Add/Status/" + Review.ProjectApplication.ProjectApplicationStatus.Code);
                            gridState.CanEdit = CurrentUser.HaveAccRight(sBaseAccessPath + "View Problems/View Problems/Update", sBase + "View Problems/View Problems/Update/Status/" + Review.ProjectApplication.ProjectApplicationStatus.Code);
                            gridState.CanDelete = CurrentUser.HaveAccRight(sBaseAccessPath + "View Problems/View Problems/Delete", sBase + "View Problems/View Problems/Delete/Status/" + Review.ProjectApplication.ProjectApplicationStatus.Code);
                            theResult += ShowControl(GetDecoratedName("gReviewProblems"), CurrentUser.HaveAccRight(sBaseAccessPath + "View Problems/View Problems/View Problems", sBase + "View Problems/View Problems/View/Status/" + Review.ProjectApplication.ProjectApplicationStatus.Code));

                            // The label is addressed by its decorated name. The step is skipped
                            // when no control value name ends in "lblUpdateStatus".
                            string ctrlName = GetControlName("lblUpdateStatus");
                            if (!ctrlName.Equals(NullDefault.StringDefault))
                            {
                                // if the grid is read-only set "*" invisible
                                if (!gridState.CanEdit)
                                {
                                    // The label is set both ways here, so it becomes visible again
                                    // when edit rights come back. SetAccessFromRevType only ever
                                    // hides it.
                                    SetControlAttribute(ctrlName, "Visible", false);
                                }
                                else
                                {
                                    SetControlAttribute(ctrlName, "Visible", true);
                                }
                            }
                        }
                    }
                }
            }
            return theResult;
        }

        /// <summary>
        /// Search thru the "VContext.ControlValues" to find the matching name.
        /// This is a work around because the developer needs to search by decorated name to 
        /// set a control attribute. This method is used to return the decorated name.
        /// </summary>
        /// <param name="sName">Control name (only search the first found occurence)</param>
        /// <returns>The decorated name or empty string</returns>
        private string GetControlName(string sName)
        {
            string sContainedName = "";
            // Returns the first key ending with sName, or an empty string when none does.
            System.Collections.IDictionaryEnumerator ctrlEnum = VContext.ControlValues.GetEnumerator();

            if (ctrlEnum != null)
            {
                while (ctrlEnum.MoveNext())
                {
                    if (ctrlEnum.Key.ToString().EndsWith(sName))
                    {
                        sContainedName = ctrlEnum.Key.ToString();
                        break;
                    }
                }
            }
            return sContainedName;
        }

        /// <summary>
        /// Iterate thru all the grid state to find the valid problems and save it to the ReviewProblemCollection property. Only
        /// If all the grid state is valid we commit the data to database if not it will roll back
        /// </summary>
        /// <param name="obj"> Array of values from the popup</param>
        /// <returns>Success or failure</returns>
        public Result UpdateReviewProblemsResolutionStatus(params object[] obj)
        {
            Result theResult = Result.Success;

            if (obj != null && obj.Length > 0)
            {
                GridState grdProblemState = GetControlValue(GetDecoratedName("gReviewProblems")) as GridState;
                if (grdProblemState != null && grdProblemState.SelectedRows.Count > 0)
                {

                    GridState.GridRowCollection gridRows = grdProblemState.SelectedRows;

                    // Create new collection
                    IReviewProblemCollection probColl = (IReviewProblemCollection)NewComponent("Welririx.CDR.Project.ReviewProblemCollection", CurrentUser);

                    if (probColl != null)
                    {
                        foreach (Welririx.UI.Web.Controls.GridState.GridRow row in gridRows)
                        {
                            GridState.GridCell gridCell = row.Cells.GetByInternalColumnID("ReviewProblemKey");

                            // ReviewProblemKey is a mandatory field, abort the operation if not set.
                            if (!theResult.IsSuccess || !gridCell.Column.Bind.Equals("ReviewProblemKey"))
                            {
                                break;
                            }
                            
                            IReviewProblem prob = (IReviewProblem)NewComponent("Welririx.CDR.Project.ReviewProblem", CurrentUser);
                            if (prob != null)
                            {
                                prob.ReviewProblemKey = Converter.CastToInt(gridCell.Value);

                                // load the review problem. returns false if not found.
                                theResult += prob.LoadByKey();

                                if (theResult.IsSuccess)
                                {
                                    // The popup must return at least five values in this order:
                                    // resolution date as a DateTime, resolution code, resolver ID,
                                    // version and comments. Only a non-empty array is checked
                                    // above, so a shorter array throws here.
                                    DateTime resolutionDate = (DateTime)obj[0];
                                    string strResolutionStatus = Converter.CastToString(obj[1]);
                                    string strResolutionBy = Converter.CastToString(obj[2]);
                                    string strResolutionVersion = Converter.CastToString(obj[3]);
                                    string strComments = Converter.CastToString(obj[4]);

                                    // Any value left at its default keeps the problem's stored
                                    // value, so the popup only overwrites the fields the user
                                    // filled in.
                                    if (!resolutionDate.Equals(NullDefault.DateTimeDefault))
                                    {
                                        prob.ResolutionDate = resolutionDate;
                                    }

                                    if (!strResolutionStatus.Equals(NullDefault.StringDefault))
                                    {
                                        prob.Resolution.Code = strResolutionStatus;
                                    }

                                    if (!strResolutionBy.Equals(NullDefault.StringDefault))
                                    {
                                        prob.ResolvedBy.EmployeeID = strResolutionBy;
                                    }

                                    if (!strResolutionVersion.Equals(NullDefault.StringDefault))
                                    {
                                        prob.ResolutionVersion = strResolutionVersion;
                                    }

                                    if (!prob.Comments.Equals(NullDefault.StringDefault))
                                    {
                                        if (!strComments.Equals(NullDefault.StringDefault))
                                        {
                                            // Existing doubled breaks are collapsed before
                                            // appending, so earlier entries keep single breaks and
                                            // only the newest entry is set off by a blank line.
                                            // Example: "a<br><br>b" plus "c" becomes
                                            // "a<br>b<br><br>c".
                                            prob.Comments = prob.Comments.Replace("<br><br>", "<br>") + "<br><br>" + strComments;
                                        }
                                    }
                                    else
                                    {
                                        // With no existing comment, the popup's comment replaces
                                        // it outright, even when that comment is itself the
                                        // default value.
                                        prob.Comments = strComments;
                                    }

                                    probColl.Add(prob);
                                }
                            }
                        }

                        // if all is ok so far, try to commit.
                        if (theResult.IsSuccess)
                        {
                            // All selected problems are saved in one bulk call. If any row failed
                            // to load earlier, nothing is saved.
                            theResult += probColl.ManageBulkUpdateReviewProblems();

                            // no errors? refresh all the grids!
                            // we could have just refreshed the problems grid but the solution history grid, and if there is no history
                            // to be seen, then refreshing the whole window is more sensible.
                            if (theResult.IsSuccess)
                            {
                                theResult += RefreshGrids(grdProblemState);
                            }
                        }
                    }
                }
            }

            return theResult;
        }

        /// <summary>
        /// Handler for the page custom event which is sent whenever a review problem is added, updated or deleted on - page.
        /// this refreshes the grid. the orig implementation did not assume that event parameters may not be sent, so
        /// new handler exists for events to custom events
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        public Result ReloadProblemsGrid(params object[] keys)
        {
            Result theResult = Result.Success;

            GridState grdProblemState = GetControlValue(GetDecoratedName("gReviewProblems")) as GridState;
            if (grdProblemState != null)
            {
                theResult = RefreshGrids(grdProblemState);
            }

            return theResult;
        }

        /// <summary>
        /// Allows more than one grid to switch to updating status.
        /// </summary>
        /// <returns></returns>
        public Result OnClickResolveProblems()
        {
            Result theResult = Result.Success;

            GridState grdProblemState = GetControlValue(GetDecoratedName("gReviewProblems")) as GridState;

            // The resolve popup opens only when at least one row is selected. Otherwise a
            // validation message is attached to the grid.
            if (grdProblemState != null && grdProblemState.SelectedRows.Count > 0)
            {
                theResult = CallChildApplet
                    (
                       "Welririx.CDR.Project.ProjResolveReviewProblemApplet",
                        new EventDelegate(UpdateReviewProblemsResolutionStatus)
                    );
            }
            else
            {
                theResult += DisplayMessage("GridEntryMustBeSelected", GetDecoratedName("gReviewProblems"));
            }

            return theResult;
        }

        /// <summary>
        /// Refreshes all of the grids contained in the applet
        /// </summary>
        /// <returns></returns>
        /// 
        private Result RefreshGrids(GridState grdProblemState)
        {
            Result theResult = Result.Success;

            // The Review is reloaded first so that the grid refresh binds to current data. The
            // grid is not refreshed if the reload fails.
            theResult += RefreshComplist();

            if (theResult.IsSuccess)
            {
                theResult += grdProblemState.Refresh(true);
            }
            return theResult;
        }

        /// <summary>
        /// Refreshes the Review component
        /// </summary>
        /// <returns></returns>
        private Result RefreshComplist()
        {
            Result theResult = Result.Success;

            IReview Review = (IReview)CompList.GetByID(m_ProjReview);

            if (Review != null)
            {
                if (Review.ReviewKey > 1)
                {
                    // The key is kept across Clear and set back before loading, so the same review
                    // is reloaded from storage. A review with a key of 1 or less is left as it is
                    // and still reports success.
                    int nReviewKey = Review.ReviewKey;
                    theResult += Review.Clear();
                    if (theResult.IsSuccess)
                    {
                        Review.ReviewKey = nReviewKey;
                        theResult += Review.LoadByKey();
                    }
                }
            }
            else
            {
                theResult += new Result(ResultCodesApplet.NULLComplist, ResultSeverity.Error, "Unable to retrive Review object from the complist in RefreshComplist()");
            }
            return theResult;
        }

        #endregion

        #region Nested Classes

        /// <summary>
        ///   Used for returning ResultCodes from your application.
        ///   Define your result codes in this structure.
        /// </summary>
        public struct ResultCodesApplet
        {
            /// <summary>
            /// Codes local to this applet, used by DisplayMessage and RefreshComplist.
            /// </summary>
            public static Int64 NULLComplist = 0;
            public static Int64 FAILEDOperation = 1;
            public static Int64 UNABLEToReadResource = 2;
        };

        #endregion
    }
}
