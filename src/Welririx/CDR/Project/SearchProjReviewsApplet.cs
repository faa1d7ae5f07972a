/*
 * Drives the project-review search screen: it sets up the search view, turns checkbox values into
 * extra search conditions, opens popups for application groups, review types and project
 * applications, and runs a confirm-then-delete flow for one review. Values shared between
 * postbacks sit in view state under the keys CurrentPage, DeletedKey, ApGroupKey and HasAsset, all
 * cleared in CleanUpStateSettings. Deleting a review takes a fixed order of calls: OnDeleteReview
 * saves the key and the confirm page name, opens the modal, and InitialLoad on that page fills its
 * label from DeletedKey. OnDeleteConfirmOK then closes the modal naming DeleteProjReview, which
 * deletes the review and reruns PerformSearch.
 */
namespace Welririx.CDR.Project
{
    #region

    using System;
    using System.Collections;
    using System.Linq;

    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Data;
    using Welririx.Search;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Events;

    #endregion

    public class SearchProjReviewsApplet : SearchApplet
    {
        #region Constants and Fields

        /// <summary>
        /// Passed to HasPurchasedServerLicense as the server license name that enables asset
        /// features.
        /// </summary>
        private const string c_Asset = "Asset Management"; // Everywhere we use this string assume it is not translatable

        #endregion

        #region Constructors and Destructors

        public SearchProjReviewsApplet()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Cached flag: the first read loads the Project template setup and stores the answer in
        /// state, and later reads return the stored value until CleanUpStateSettings clears it or
        /// the setter overwrites it.
        /// </summary>
        protected bool HasAsset
        {
            get
            {
                // A null state value means the flag has not been worked out yet; a stored false is
                // not null, so it is not recomputed.
                if (GetStateValue("HasAsset") == null)
                {
                    var setup = NewComponent<ITemplateSetup>();
                    setup.CDRProductFamily = CDRProductFamily.Project;
                    setup.LoadByKey();
                    // Both conditions must hold: with ShowAsset true but no purchased asset
                    // license the flag is false.
                    bool hasAsset = setup.ShowAsset && CurrentUser.HasPurchasedServerLicense(c_Asset);
                    SaveStateValue("HasAsset", hasAsset);

                    return hasAsset;
                }
                else
                    return (bool)GetStateValue("HasAsset");
            }
            set
            {
                SaveStateValue("HasAsset", value);
            }
        }

        /// <summary>
        /// Session key that is unique per applet instance, so two open instances don't share a
        /// popup target; an instance id of 7 gives "7_SOURCE".
        /// </summary>
        protected string SessionPopupSource
        {
            get { return VContext.InstanceId + "_SOURCE"; }
        }

        #endregion

        #region Public Methods and Operators

        public override Result InitView()
        {
            // InitialLoad reads CurrentPage back and casts it to string, so it has to be set here
            // before the view loads; the search page name skips the delete-label step.
            SaveStateValue("CurrentPage", "SearchProjReviews.ascx");
            return base.InitView(false, this.PagePath + "/SearchProjReviews.ascx");
        }

        /// <summary>
        /// Clears every state key this applet writes, so a reopened view recomputes HasAsset and
        /// can't pick up an old delete key or group key.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            ClearStateValue("CurrentPage");
            ClearStateValue("DeletedKey");
            ClearStateValue("ApGroupKey");
            ClearStateValue("HasAsset");
        }

        /// <summary>
        /// Runs the base load first and does its own work only when that succeeds; any exception is
        /// shown in an error box and the last assigned result is returned.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result res = Result.Success;
            try
            {
                res = base.InitialLoad();
                if (res.IsSuccess)
                {
                    string currentPage = (string)GetStateValue("CurrentPage");
                    // OnDeleteReview saves this page name just before opening the confirm modal,
                    // so this branch runs only while the confirm page is loading.
                    if (currentPage.CompareTo("ProjReviewDeleteConfirm.aspx") == 0)
                    {
                        int nDeletedKey = (int)GetStateValue("DeletedKey");
                        var lblProjDelConfirm = (Label)FindControl("lblProjDeleteConfirm");
                        // Uses the same "greater than 1" key rule as OnDeleteReview and
                        // DeleteProjReview; the label exists only on the confirm page, so a null
                        // lookup skips the step.
                        if (lblProjDelConfirm != null && nDeletedKey > 1)
                        {
                            var reviewBeingDeleted = (IReview)ServerApplication.NewComponent("Welririx.CDR.Project.Review", null, CurrentUser);
                            if (reviewBeingDeleted != null)
                            {
                                reviewBeingDeleted.ReviewKey = nDeletedKey;
                                // If loading fails, that failure becomes the method's result and
                                // the label is left unchanged; for key 42 a successful load shows
                                // "  Delete Review # 42?".
                                res = reviewBeingDeleted.LoadByKey();
                                if (res.IsSuccess)
                                {
                                    string sMsg = "  Delete Review # " + reviewBeingDeleted.ReviewKey + "?";
                                    lblProjDelConfirm.Text = sMsg;
                                }
                            }
                        }
                    }

                    // Reading HasAsset here may compute and cache it on the first load.
                    if (!HasAsset)
                    {
                        var assetControl = (AssetControl)FindControl("assetControl");
                        if (assetControl != null)
                        {
                            assetControl.Visible = false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return res;
        }

        /// <summary>
        /// Scans all posted control values for the two checkboxes and builds extra where-conditions
        /// from them; unchecked boxes add nothing.
        /// </summary>
        public override Result PerformSearch()
        {
            Result res = Result.Success;
            string key;
            bool b;

            var collect = new DBOperativeCollection();

            IDictionaryEnumerator vEnumerator = VContext.ControlValues.GetEnumerator();
            if (vEnumerator != null)
            {
                while (vEnumerator.MoveNext())
                {
                    key = vEnumerator.Key.ToString();
                    // Keys are matched by suffix because control keys carry a prefix in front of
                    // the control ID.
                    if (key.EndsWith("cbUnassignedOnly"))
                    {
                        // Checkbox values are stored as booleans, so the value is cast directly.
                        b = (bool)vEnumerator.Value;

                        if (b)
                        {
                            collect.Add(
                                new IDOperativeByCommonID(
                                    "CDR.Project", "Review.IsAssigned", ComparisonOperator.Equal, "N"));
                        }
                    }
                    else if (key.EndsWith("cbNoResultRecorded"))
                    {
                        b = (bool)vEnumerator.Value;

                        if (b)
                        {
                            // A review counts as having no result when its result code is either
                            // null or a single space, so both tests go into one nested collection
                            // and are combined with the other conditions as a single unit.
                            var collect2 = new DBOperativeCollection();
                            collect2.Add(
                                new IDOperativeByCommonID(
                                    "CDR.Project", "Review.ReviewResult.Code", ComparisonOperator.IsNull, "null"));
                            collect2.Add(
                                new IDOperativeByCommonID(
                                    "CDR.Project", "Review.ReviewResult.Code", ComparisonOperator.Equal, " "));
                            collect.Add(new IDOpNestCollection(collect2, Concatinator.And, Concatinator.Or));
                        }
                    }
                }
            }

            // With neither box checked the plain base search runs; with either checked the
            // collected conditions are added to the search.
            if (collect.Count > 0)
            {
                res = PerformSearchAddingWhereOps(collect);
            }
            else
            {
                res = base.PerformSearch();
            }
            return res;
        }

        /// <summary>
        /// Opens the application-group popup with the text currently typed in the group-name box,
        /// and OnGroupClosePopup runs when the popup closes.
        /// </summary>
        public Result OnGroupNamePopup()
        {
            Result res = Result.Success;
            var grpName = GetControlValueContaining("ebGroupName").ToString();

            res = CallChildApplet(
                      "Welririx.CDR.ApplicationGroupPopupApplet", OnGroupClosePopup, true, CDRProductFamily.Project, grpName);
            return res;
        }

        /// <summary>
        /// Reads the rows picked in the group popup: the key column is saved to state as ApGroupKey
        /// when it exceeds 1, and the name column is written into the control whose ID is
        /// VContext.SourceID. It returns Success whatever was selected.
        /// </summary>
        public Result OnGroupClosePopup(params object[] val)
        {
            Result res = Result.Success;
            if (val != null && val.Length > 0 && val[0] is GridState)
            {
                var gridState = val[0] as GridState;

                if (gridState != null && gridState.SelectedRows.Count > 0)
                {
                    foreach (GridState.GridRow row in gridState.SelectedRows)
                    {
                        foreach (GridState.GridCell cell in row.Cells)
                        {
                            if (cell.Column.ID != null)
                            {
                                if (cell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupKey") == 0)
                                {
                                    var setKey = int.Parse(cell.Value.ToString());
                                    if (setKey > 1)
                                        SaveStateValue("ApGroupKey", setKey);
                                }
                                else if (cell.Column.Bind.CompareTo("ApplicationGroup.ApplicationGroupName") == 0)
                                {
                                    SetControlValue(VContext.SourceID, cell.Value.ToString());
                                }
                            }
                        }
                    }
                }
            }

            return res;
        }

        public Result OnReviewAssignToFromGIS(ComponentList cl)
        {
            Result res = Result.Success;

            if (cl.Count > 0)
            {
                // Select is lazy; ToList runs it once so the ArrayList gets plain integer keys.
                var keys = cl.Select(x => ((IReview)x).ReviewKey);

                // An empty component list skips the call and returns Success.
                res = CallChildApplet("Welririx.CDR.Project.ProjReviewAssignToApplet", null, new ArrayList(keys.ToList()));
            }

            return res;
        }

        /// <summary>
        /// Sends every selected grid review key to the assign-to applet; with nothing selected, or
        /// no grid found, the user is asked to pick a row instead.
        /// </summary>
        public Result OnReviewAssignTo()
        {
            Result res = Result.Success;

            ArrayList keyVals = null;
            keyVals = GetSelectedReviews();
            if (keyVals != null && keyVals.Count > 0)
            {
                res = CallChildApplet("Welririx.CDR.Project.ProjReviewAssignToApplet", null, keyVals);
            }
            else
            {
                OpenMessageBox("Select a row from the grid.");
            }
            return res;
        }

        /// <summary>
        /// GetReviewKey returns 0 when zero or several rows are selected and has already shown a
        /// message, so that case does nothing more here.
        /// </summary>
        public Result OnDeleteReview()
        {
            Result res = Result.Success;
            int nSelectedKey = 0;
            nSelectedKey = GetReviewKey();
            if (nSelectedKey > 1)
            {
                // The key and page name must be saved before the modal opens, because InitialLoad
                // on the confirm page reads both.
                SaveStateValue("DeletedKey", nSelectedKey);
                SaveStateValue("CurrentPage", "ProjReviewDeleteConfirm.aspx");
                // Opens the confirm page as a 400 by 151 modal window.
                res = OpenModalWindow(this.PagePath + "/ProjReviewDeleteConfirm.aspx", 400, 151, "Review Delete Confirm");
            }
            else if (nSelectedKey == 1)
            {
                OpenMessageBox("There is no APPROJKEY associated with the selected record");
            }
            return res;
        }

        public Result OnDeleteConfirmCancel()
        {
            return this.CloseView(false);
        }

        public Result OnDeleteConfirmOK()
        {
            // Closes the confirm modal and names DeleteProjReview as the follow-up action.
            return CloseModalView("DeleteProjReview");
        }

        /// <summary>
        /// Reads the key saved by OnDeleteReview; if it is missing the cast throws and the error
        /// box shows the exception.
        /// </summary>
        public Result DeleteProjReview()
        {
            Result res = Result.Success;

            try
            {
                var nDeletedKey = (int)GetStateValue("DeletedKey");
                if (nDeletedKey > 1)
                {
                    res = DoProjDelete(nDeletedKey);
                }
            }
            catch (Exception e)
            {
                OpenErrorBox(e);
            }
            return res;
        }

        public Result ShowReviewAppTypePopup()
        {
            // Opens the review-type search popup; ReviewAppTypePopupClosed handles the selection.
            return OpenCustomSearchWindow(
                ReviewAppTypePopupClosed, true, true, this.PagePath + "/ProjReviewAppTypePopup.ascx");
        }

        /// <summary>
        /// Copies the ReviewType.Code cell of the first selected row into the first control whose
        /// key contains ebReviewType. Returns NoDataFound when nothing was selected or no such
        /// control exists.
        /// </summary>
        public Result ReviewAppTypePopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                var gridRes = info[0] as GridState;
                string selColName = "ReviewType.Code";
                if (gridRes != null && gridRes.SelectedKey != null && selColName != null && gridRes.SelectedRows.Count > 0)
                {
                    int index = 0;
                    // Leaves index at the first column bound to ReviewType.Code.
                    for (index = 0; index < gridRes.Columns.Count; index++)
                    {
                        if (gridRes.Columns[index].Bind == selColName)
                        {
                            break;
                        }
                    }

                    IDictionaryEnumerator vEnumerator = VContext.ControlValues.GetEnumerator();
                    while (vEnumerator.MoveNext())
                    {
                        if (vEnumerator.Key.ToString().IndexOf("ebReviewType") != -1)
                        {
                            // Stops at the first matching control and returns that control's set
                            // result.
                            return SetControlValue(
                                vEnumerator.Key.ToString(), Converter.CastToString(gridRes.SelectedRows[0].Cells[index].Value));
                        }
                    }
                }
            }
            return Result.NoDataFound;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loads the review by key, deletes it through its project application, shows the
        /// ReviewDeleted message with the key, then reruns the search so the grid no longer lists
        /// it.
        /// </summary>
        private Result DoProjDelete(int nSelectedKey)
        {
            Result res = Result.Success;

            var objReview = (IReview)ServerApplication.NewComponent("Welririx.CDR.Project.Review", null, CurrentUser);

            if (objReview != null)
            {
                objReview.ReviewKey = nSelectedKey;
                res = objReview.LoadByKey();
                if (res.IsSuccess)
                {
                    res = objReview.ProjectApplication.DeleteReview(objReview);
                    if (res.IsSuccess)
                    {
                        object[] sParams = {
											   nSelectedKey
										   };
                        DisplayMessage("ReviewDeleted", sParams);
                        // The search result is combined with the delete result through the Result
                        // + operator.
                        res += PerformSearch();
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Returns null when the grid or a selection is missing; otherwise one int key per selected
        /// row, taken from the first Review.ReviewKey cell of that row.
        /// </summary>
        private ArrayList GetSelectedReviews()
        {
            ArrayList tempkeyVals = null;
            string gridName = GetDecoratedName("gProjReviews");

            if (gridName != null)
            {
                var gs = GetControlValue(gridName) as GridState;

                if (gs != null && gs.SelectedRows.Count > 0)
                {
                    tempkeyVals = new ArrayList(gs.SelectedRows.Count);
                    foreach (GridState.GridRow row in gs.SelectedRows)
                    {
                        foreach (GridState.GridCell cell in row.Cells)
                        {
                            if (cell.Column.ID != null && cell.Column.Bind.CompareTo("Review.ReviewKey") == 0)
                            {
                                tempkeyVals.Add(int.Parse(cell.Value.ToString()));
                                break;
                            }
                        }
                    }
                }
            }

            return tempkeyVals;
        }

        /// <summary>
        /// Returns the review key of the only selected row, or 0 with a message when the grid state
        /// is missing or the selection count isn't exactly one.
        /// </summary>
        private int GetReviewKey()
        {
            int nSelectedKey = 0;

            string gridProjName = "";
            // Look through the name/value pairs in the VContext.ControlValues
            // and find gProjReviews, that gives the name of the control which we are looking for
            foreach (DictionaryEntry de in VContext.ControlValues)
            {
                if (de.Key.ToString().EndsWith("gProjReviews"))
                {
                    gridProjName = de.Key.ToString(); // Get the control ID

                    break;
                }
            }

            if (gridProjName != null)
            {
                var gridState = GetControlValue(gridProjName) as GridState;

                if (gridState != null)
                {
                    // Zero selected rows also reach the else branch and show SingleGridEntryOnly.
                    if (gridState.SelectedRows.Count == 1)
                    {
                        foreach (GridState.GridRow gridStateRowVals in gridState.SelectedRows)
                        {
                            foreach (GridState.GridCell cell in gridStateRowVals.Cells)
                            {
                                if (cell.Column.ID != null && cell.Column.Bind.CompareTo("Review.ReviewKey") == 0)
                                {
                                    nSelectedKey = int.Parse(cell.Value.ToString());
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        DisplayMessage("SingleGridEntryOnly");
                    };
                }
                else
                {
                    DisplayMessage("GridEntryMustBeSelected");
                };
            }

            return nSelectedKey;
        }

        /// <summary>
        /// Loads the localized text for the message ID and shows it; a NoDataFound lookup shows
        /// nothing and passes that result back.
        /// </summary>
        private Result DisplayMessage(string sMsgID)
        {
            Result res = Result.Success;
            string sMessage = null;

            res = LoadLocalString(ref sMessage, sMsgID);

            if (!res.IsNoDataFound)
            {
                OpenMessageBox(sMessage);
            }
            return res;
        }

        /// <summary>
        /// Fills format placeholders from one to five parameters; a null, empty or longer array
        /// shows the loaded text unformatted. With one parameter of 42, any {0} in the text becomes
        /// 42.
        /// </summary>
        private Result DisplayMessage(string sMsgID, object[] sParam)
        {
            Result res = Result.Success;
            string sMsg = "";

            res = LoadLocalString(ref sMsg, sMsgID);
            if (!res.IsNoDataFound)
            {
                if (sParam != null)
                {
                    int count = sParam.Length;

                    switch (count)
                    {
                        case 1:
                            sMsg = string.Format(sMsg, sParam[0]);
                            break;
                        case 2:
                            sMsg = string.Format(sMsg, sParam[0], sParam[1]);
                            break;
                        case 3:
                            sMsg = string.Format(sMsg, sParam[0], sParam[1], sParam[2]);
                            break;
                        case 4:
                            sMsg = string.Format(sMsg, sParam[0], sParam[1], sParam[2], sParam[3]);
                            break;
                        case 5:
                            sMsg = string.Format(sMsg, sParam[0], sParam[1], sParam[2], sParam[3], sParam[4]);
                            break;
                        default:
                            break;
                    }
                }
                OpenMessageBox(sMsg);
            }
            return res;
        }

        /// <summary>
        /// Saves the calling control's ID in session before opening the project-applications popup,
        /// because PopupClosed needs it to know which control to fill; the single true argument
        /// asks the popup to reset its search.
        /// </summary>
        public Result ProjApplicationsPopup()
        {
            Result res = Result.Success;
            var arguments = new object[1];
            arguments[0] = true; // reset the search

            VContext.Session[this.SessionPopupSource] = VContext.SourceID; // To return the value to

            res = this.CallChildApplet("Welririx.CDR.Project.ProjApplicationsPopupApplet", this.PopupClosed, arguments);

            return res;
        }

        /// <summary>
        /// Fills the saved source control with the selected key from the closed popup; without a
        /// grid result or a saved source it does nothing and returns Success.
        /// </summary>
        public Result PopupClosed(params object[] info)
        {
            // EventDelegate when the Project List Popup is closed
            if (info != null && info.Length > 0 && info[0] is GridState
                && VContext.Session[this.SessionPopupSource] != null)
            {
                var editControl = (string)VContext.Session[this.SessionPopupSource]; // Get control to edit
                // The session entry is removed even when no key was selected, so a later close
                // without a fresh ProjApplicationsPopup call does nothing.
                VContext.Session.Remove(this.SessionPopupSource);

                var gridRes = info[0] as GridState;

                if (gridRes.SelectedKey != null)
                {
                    return this.SetControlValue(editControl, Converter.CastToString(gridRes.SelectedKey));
                }
            }
            return Result.Success;
        }

        #endregion
    }
}
