/*
 * Backs a modal popup for searching, picking and deleting review result codes. Three components
 * (the search criteria, the result list and a set of filter groups) are registered in
 * SetDefaultValues and shared through CompList, so every other method reads the same instances.
 * InitView copies the caller's criteria in, optionally narrows the filter groups from the review
 * types of the given reviews, and opens the page. LoadFilterCode then fills the result list either
 * through group links or from all codes. Selecting returns the grid to the parent, and deleting is
 * allowed only when no review uses any marked code.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Validation;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.CDR;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Project
{
	/// <summary>
	/// Child applet that opens as a modal window and hands its grid back to the parent applet
	/// through CloseModalView.
	/// </summary>
	public class ProjReviewResultCodePopupApplet : ChildVisualApplet
    {
        /// <summary>
        /// Shown by DeleteGridRows when OnReviewResultDelete finds a review that still uses one of
        /// the marked codes.
        /// </summary>
        private const string CODEINUSE = "The result code cannot be deleted because it is currently in use.";
        /// <summary>
        /// Used both as the component ID in CompList and as the final part of the registered type
        /// name, so the two must stay in step.
        /// </summary>
        private const string filterGroup = "FilterGroupCollection";

        # region "Constructor"
        /// <summary>
        /// Constructor
        /// </summary>
        public ProjReviewResultCodePopupApplet() : base()
		{
		}
        # endregion

        # region "Properties"
        /// <summary>
        /// Page that OpenModalWindow loads for both InitView overloads.
        /// </summary>
        protected override String PageUrl
        {
          get {return PagePath+"/ProjReviewResultCodePopup.aspx";}
        }

        /// <summary>
        /// Key built from the applet instance ID, so two open popups get different keys, for
        /// example instance "X1" gives "X1_SOURCE".
        /// </summary>
        protected string SessionPopupSource
        {
            get { return (this.VContext.InstanceId + "_SOURCE"); }
        }
        # endregion

        # region "Grid handler Delete Routines"
        /// <summary>
        /// DeleteGridRows
        /// Deletes grid rows
        /// </summary>
        /// <param name="gs"></param>
        /// <returns></returns>
        protected override Result DeleteGridRows(GridState gs)
        {
            Result res = Result.Success;
            // The usage check runs before any row is removed, so a blocked delete leaves the data
            // untouched.
            res = OnReviewResultDelete();
            // Deleting needs both a successful check and "no data found", meaning no review
            // referenced the codes. For example, marking A and B where a review uses B stops at B
            // and takes the else branch.
            if (res.IsSuccess && res.IsNoDataFound == true)
            {
                res = base.DeleteGridRows(gs);

                // The result list is reloaded after the base delete so the grid no longer shows
                // the removed codes.
                IReviewResultCollection ch = (IReviewResultCollection)CompList.GetByID("ReviewResults");
                if (ch != null)
                {
                    res += ch.Load();
                }
            }
            else
            {
                // Refreshing the grid puts the marked rows back into view before the message
                // explains why nothing was deleted.
                gs.Refresh(true);
                OpenMessageBox(CODEINUSE);
            }
            return res;
        }
        # endregion

        # region "Set Default Values"
        /// <summary>
        /// SetDefaultValues
        /// </summary>
        /// <returns></returns>
        protected override Result SetDefaultValues()
        {
            // Components are registered only after the base defaults succeed. The IDs given here
            // are the ones every GetByID call in this class relies on.
            Result res = base.SetDefaultValues();

            // Add components that need to be bound
            if (res.IsSuccess)
            {
                CompList.Add("Welririx.CDR.Project.ReviewResult", "ReviewResult");
                CompList.Add("Welririx.CDR.Project.ReviewResultCollection", "ReviewResults");
                CompList.Add("Welririx.CDR.Project.FilterGroupCollection", filterGroup);
			}
            return res;
        }
        # endregion

        # region "Initial Load - Calls the Load Method"
        /// <summary>
        /// Initial load of form method
        /// </summary>
        /// <returns></returns>
        protected override Result InitialLoad()
        {
            Result res = Result.Success;

            // The base load runs first, then the list is filled from whatever criteria and filter
            // groups InitView left in the shared components.
            res += base.InitialLoad();

            IReviewResult reviewRes = (IReviewResult)CompList.GetByID("ReviewResult");
            res += LoadFilterCode(reviewRes);

            return res;
        }
        # endregion

        #region "OpenModule"

        /// <summary>
        /// Copies the caller's code and description into the shared criteria and opens the popup.
        /// The filter groups are not touched, so the list shows whatever groups are already
        /// present.
        /// </summary>
        public Result InitView(IReviewResult oReviewRes)
        {
            Result res = Result.Success;
            // Marks the view as unchanged before it opens.
            IsClean = true;

            if (res.IsSuccess)
            {
                IReviewResult objReviewRes = (IReviewResult)CompList.GetByID("ReviewResult");
                objReviewRes.Code = oReviewRes.Code;
                objReviewRes.Description = oReviewRes.Description;

                res = OpenModalWindow(PageUrl, 800, 536, "Result Code Popup");
            }
            return res;
        }

        /// <summary>
        /// Like the one-argument overload, but it first narrows the filter groups to the review
        /// type the reviews have in common. An empty filter group collection makes LoadFilterCode
        /// list all codes.
        /// </summary>
        public Result InitView(IReviewResult oReviewRes, IReviewCollection objReviews)
        {
            Result res = Result.Success;
            IsClean = true;
            // Declared outside the loops because both are read after them to decide between
            // narrowed groups and all codes.
            int reviewTypeKey = 0;
            bool showAll = false;

            if (res.IsSuccess)
            {
                IReviewResult objReviewRes = (IReviewResult)CompList.GetByID("ReviewResult");
                objReviewRes.Code = oReviewRes.Code;
                objReviewRes.Description = oReviewRes.Description;

                bool showAllFiltergroup = false;
                bool addFiltergroups = false;
                IFilterGroupCollection objFilterGroups = (IFilterGroupCollection)CompList.GetByID(filterGroup);
                IReviewTypeCollection objTypes = (IReviewTypeCollection)NewComponent(typeof(ReviewTypeCollection), CurrentUser.UserInfo);
                // If either collection is missing, no narrowing is done and the existing filter
                // groups stay as they are.
                if ((objFilterGroups != null) && (objTypes != null))
                {
                    foreach (IReview objReview in objReviews)
                    {
                        reviewTypeKey = Converter.CastToInt(objReview.ReviewType.ReviewTypeKey);
                        // Only keys above 1 take part. For example, reviews of types 0 and 1 add
                        // nothing, objTypes stays empty, and the popup shows all codes.
                        if (reviewTypeKey > 1)
                        {
                            IReviewType existObjRT = null;
                            objTypes.FindByKey(reviewTypeKey, ref existObjRT);
                            // Each distinct type is added once, so the count only grows when a new
                            // type appears.
                            if (existObjRT == null)
                            {
                                objTypes.Add(objReview.ReviewType);
                            }
                            // Types 3, 3, 5 give {3}, then {3, 5}. The count reaches 2, the list
                            // is emptied and the loop stops, so all codes are shown.
                            if (objTypes.Count > 1) // Limit the filtergroup only if the reviewTypeKeys are all same in all reviews
                            {
                                objTypes.Clear();
                                break; // No need to find different reviewType, we are going to show all ResultCodes
                            }
                        }
                    }
                    // Clearing first means groups left over from an earlier InitView call do not
                    // mix with the new type.
                    objFilterGroups.Clear(); // To avoid duplicates
                    foreach (IReviewType objType in objTypes)
                    {
                        // A fresh operative set and temporary collection per type, so one type's
                        // conditions don't carry into the next load.
                        DBOperativeCollection oOperativeColl = new DBOperativeCollection();
                        IFilterGroupCollection objTempFilterGroups = (IFilterGroupCollection)NewComponent(typeof(FilterGroupCollection), CurrentUser.UserInfo);
                        if ((objFilterGroups != null) && (objTempFilterGroups != null))
                        {
                            // Restricts the load to groups of the result-code group type that are
                            // linked to the current review type.
                            oOperativeColl.Add(new IDOperativeByCommonID("CDR.Project", "FilterGroup.GroupType", ComparisonOperator.Equal, CDRFilterCodeGroupType.RC));
                            oOperativeColl.Add(new IDOperativeByCommonID("CDR.Project", "FilterGroup.ReviewTypeLinks.ReviewType", ComparisonOperator.Equal, objType.ReviewTypeKey));
                            res += objTempFilterGroups.Load(oOperativeColl);
                            // A type with no linked groups cannot be narrowed, so the loop stops
                            // and the list is cleared below, showing all codes.
                            if (objTempFilterGroups.Count == 0)
                            {
                                addFiltergroups = true;
                                break;
                            }

                            if (addFiltergroups == false)
                            {
                                foreach (IFilterGroup objFilterGroup in objTempFilterGroups)
                                {
                                    // One group flagged to show all codes is enough to drop
                                    // narrowing for every type.
                                    if (objFilterGroup.ShowAllCode)
                                    {
                                        showAll = true;
                                        break;
                                    }
                                    else
                                    {
                                        // A group is added only if its key is not already present,
                                        // so a group linked to several types appears once.
                                        IFilterGroup existObjGroup = null;
                                        objFilterGroups.FindByKey(objFilterGroup.FilterGroupKey, ref existObjGroup);
                                        if (existObjGroup == null)
                                        {
                                            res += objFilterGroups.Add(objFilterGroup);
                                        }
                                    }
                                }
                            }

                            if (showAll == true)
                            {
                                break; // No need to loop into other ReviewTypes, since all codes are shown
                            }
                        }
                    }
                    // Either case empties the filter groups, which LoadFilterCode reads as "load
                    // every code".
                    if ((showAll == true) || (addFiltergroups == true)) 
                    {
                        // That means atleast one reviewTypeKey needs all codes
                        res += objFilterGroups.Clear(); // No need to have result code specific to reviewType, instead show all codes
                    }
                }

                // The window opens even when narrowing was skipped or a load reported a problem,
                // and any such result is added to the returned one.
                res += OpenModalWindow(PageUrl, 800, 536, "Result Code Popup");
            }
            return res;
        }


        /// <summary>
        /// Blanks the result code and description search fields of this view. It stops at the first
        /// SetControlValue failure and returns that result.
        /// </summary>
        public Result OnClearSearchCriteria()
        {
            Result res = Result.Success;
            // Keys are gathered in a first pass and written in a second, so the dictionary is not
            // written to while it is being enumerated.
            IDictionaryEnumerator keys = this.VContext.ControlValues.GetEnumerator();
            ArrayList resCode = new ArrayList();

            while (keys.MoveNext())
            {
                // Matching on the ending catches the fields whatever prefix the control names
                // carry.
                if (keys.Key.ToString().EndsWith("ebResultCode") || keys.Key.ToString().EndsWith("ebCodeDesc"))
                {
                    resCode.Add(keys.Key.ToString());
                }
            }
            foreach (String contName in resCode)
            {   
                if (contName.Length > 0)
                    res = SetControlValue(contName, "");
                // res holds only the last write, so an earlier success does not hide a later
                // failure.
                if (!res.IsSuccess)
                    break;
            }
            return res;
        }

        # endregion

        # region "onReviewResultSearch"
        /// <summary>
        /// onResultReviewSearch
        /// This method perform search based on the criteria the user enter.
        /// The criteria could be full or parital, or the search criteria could be empty.
        /// If the search criteria is empty, then all records will be returned from the database.
        /// </summary>
        /// <returns></returns>
        public Result OnReviewResultSearch()
        {
            Result res = Result.Success;
            // Runs the same load as InitialLoad with the criteria bound to the search fields. A
            // missing criteria component leaves the list as it was and returns Success.
            IReviewResult objRevResult = (IReviewResult)CompList.GetByID("ReviewResult");
            if (objRevResult != null)
            {
                res = LoadFilterCode(objRevResult);
            }
            return res;
        }
        #endregion

        # region "OnReviewResultSelect"
        /// <summary>
        /// OnReviewResultSelect()
        /// Set the selected Review result to the parent applet.
        /// Calls the CloseModalView to pass control back to the parent applet.
        /// </summary>
        /// <returns></returns>
        public Result OnReviewResultSelect()
        {
            Result res = Result.Success;
            string decoratedLookupGridKey = "gReviewResult";
            if (decoratedLookupGridKey != null)
            {
                // Retrieve the Review result grid object from the control render list
                GridState objGrid = GetControlValue(decoratedLookupGridKey) as GridState;

                // Check for Review result grid is not null
                if (objGrid != null)
                {
                    // Check if any Review result has been selected
                    if (objGrid.SelectedRows.Count > 0)
                    {
                        // Pass back control to the parent applet along with the grid object.
                        CloseModalView(objGrid);
                    }
                }
            }
            return res;
        }
        # endregion

        # region "OnReviewResultClose"
        /// <summary>
        /// OnReviewResultClose()
        /// Calls the CloseModalView to pass control back to the parent applet.
        /// </summary>
        public void OnReviewResultClose()
        {
            // Closes without passing a grid, so the parent receives no selection.
            CloseModalView();
        }
        # endregion

        #region "OnReviewResultDelete"
        /// <summary>
        /// OnReviewResultDelete()
        /// Delete the selected review result.
        /// </summary>
        /// <returns></returns>
        public Result OnReviewResultDelete()
        {
            // Result stays "no data found" only while every checked code is unused. That is the
            // condition DeleteGridRows tests before it deletes.
            Result res = Result.Success;
            GridState deletedState = (GridState)GetControlValueContaining("gReviewResult");
            // Without a grid or deleted keys there is nothing to check, and an informational
            // result with code 100 is returned instead.
            if ((deletedState == null) || (deletedState.DeletedKeys.Count == 0))
            {
                return new Result(100, ResultSeverity.Information,
                    "Could not find grid or grids deleted keys in control list");
            }

            foreach (string reviewResult in deletedState.DeletedKeys)
            {
                // Empty keys and a single space are skipped, and res keeps its value from the
                // previous key.
                if ((reviewResult != null) && (reviewResult.Length > 0) && (reviewResult.CompareTo(" ") != 0))
                {
                    IReviewCollection objReviews = (IReviewCollection)NewComponent(typeof(ReviewCollection));
                    if (objReviews != null)
                    {
                        DBOperativeCollection ReviewOpeColl = new DBOperativeCollection();
                        DBOperativeCollection OpeColl = new DBOperativeCollection();
                        if (ReviewOpeColl != null && OpeColl != null)
                        {
                            ReviewOpeColl.Add(new IDOperative("CDR.Project", "PROJREVIEW"));
                            // The code goes straight into a free-form condition, so single quotes
                            // are doubled. For example, O'K becomes 'O''K'.
                            OpeColl.Add(new IDOpFreeForm(" PROJREVIEW.RESULT = '" + reviewResult.Replace("'", "''") + "'"));
                            // This load only tests whether a review uses the code. The loaded
                            // reviews themselves are never read.
                            res = objReviews.Load(ReviewOpeColl, OpeColl);
                        }
                    }

                }
                // A code in use keeps every marked code.
                if (!res.IsNoDataFound)
                {
                    break;
                }
            }
            return res;
        }
        #endregion

        #region "Private Method"

        /// <summary>
        /// Clears and refills the shared result list from the search criteria, then refreshes the
        /// grid. Non-empty filter groups limit the codes to those linked to the groups. An empty
        /// collection loads every code sorted by code.
        /// </summary>
        private Result LoadFilterCode(IReviewResult objRevResult)
        {
            Result res = Result.Success;
            IReviewResultCollection objResultCollection = (IReviewResultCollection)CompList.GetByID("ReviewResults");
            IFilterGroupCollection FilterGroups = (IFilterGroupCollection)CompList.GetByID(filterGroup);
            DBOperativeCollection oOperativeColl = new DBOperativeCollection();

            // When either shared collection is missing, nothing is loaded and Success is returned.
            if ((res.IsSuccess) && FilterGroups != null && objResultCollection != null)
            {
                if (res.IsSuccess)
                {
                    // The list is emptied first so the new search replaces the old rows rather
                    // than adding to them.
                    objResultCollection.Clear();

                    GridState gs = (GridState)this.GetControlValueContaining("gReviewResult");

                    // A non-empty collection means InitView narrowed the codes to one review
                    // type's groups.
                    if (FilterGroups.Count > 0) // Load specific to Review Types
                    {
                        string linktable = "ReviewResultGroupLink";
                        string BOname = "ReviewResult";
                        if (objResultCollection != null)
                        {
                            // Current way of loading filtergroups will work, since all the FilterGroup will have one or more corresponding ResultGroupLink
                            DBOperativeCollection FilterGroupWhereClause = new DBOperativeCollection();
                            IReviewResultGroupLinkCollection objLinkCollection = (IReviewResultGroupLinkCollection)NewComponent(typeof(ReviewResultGroupLinkCollection), base.CurrentUser);
                            FilterGroupWhereClause = new DBOperativeCollection();
                            foreach (IFilterGroup objFilterGroup in FilterGroups)
                            {
                                // One condition per group name, gathered in a nested group so a
                                // link matching any of the groups is kept.
                                FilterGroupWhereClause.Add(new IDOperativeByCommonID("CDR.Project", linktable + ".FilterGroup.Name", ComparisonOperator.Equal, objFilterGroup.Name));
                            }
                            oOperativeColl.Add(new IDOpNestCollection(FilterGroupWhereClause, Concatinator.And, Concatinator.Or));

                            // Blank or single-space criteria add no condition, so an empty search
                            // returns every linked code.
                            if ((objRevResult != null) && (objRevResult.Code.Length > 0) && !objRevResult.Code.Equals(" "))
                            {
                                oOperativeColl.Add(new IDOperativeByCommonID("CDR.Project", linktable + "." + BOname + ".Code", ComparisonOperator.Like, objRevResult.Code));
                            }
                            if ((objRevResult.Description != null) && (objRevResult.Description.Length > 0) && !objRevResult.Description.Equals(" "))
                            {
                                oOperativeColl.Add(new IDOperativeByCommonID("CDR.Project", linktable + "." + BOname + ".Description", ComparisonOperator.Like, objRevResult.Description));
                            }
                            // The date window is applied when the "effective only" box is checked,
                            // and also when its name cannot be resolved.
                            string chkEffdt = GetDecoratedName("ckEffectiveOnly");
                            if (chkEffdt == null || (bool)GetControlValue(chkEffdt) == true)
                            {
                                // Each date test pairs a null check with a bound against today's
                                // date: the effective date must be blank or not after today, and
                                // the expire date blank or later than today.
                                DBOperativeCollection EffDateWhereClause = new DBOperativeCollection();
                                EffDateWhereClause.Add(new IDOperativeByCommonID("CDR.Project", linktable + "." + BOname + ".EffectiveDate", ComparisonOperator.EqualOrIsNull, "null"));
                                EffDateWhereClause.Add(new IDOperativeByCommonID("CDR.Project", linktable + "." + BOname + ".EffectiveDate", ComparisonOperator.LessThanOrEqual, ServerApplication.GetDateToday()));
                                oOperativeColl.Add(new IDOpNestCollection(EffDateWhereClause, Concatinator.And, Concatinator.Or));

                                DBOperativeCollection exptDateWhereClause = new DBOperativeCollection();
                                exptDateWhereClause.Add(new IDOperativeByCommonID("CDR.Project", linktable + "." + BOname + ".ExpireDate", ComparisonOperator.EqualOrIsNull, "null"));
                                exptDateWhereClause.Add(new IDOperativeByCommonID("CDR.Project", linktable + "." + BOname + ".ExpireDate", ComparisonOperator.GreaterThan, ServerApplication.GetDateToday()));
                                oOperativeColl.Add(new IDOpNestCollection(exptDateWhereClause, Concatinator.And, Concatinator.Or));

                            }
                            // The links are loaded rather than the codes. Each link is then
                            // resolved to its full result code below.
                            res = objLinkCollection.Load(oOperativeColl);

                            foreach (IReviewResultGroupLink objResGroupLink in objLinkCollection)
                            {
                                IReviewResult objResult = (IReviewResult)NewComponent(typeof(ReviewResult), base.CurrentUser);
                                objResult.Code = objResGroupLink.ReviewResult.Code;
                                // Loads the full code by its key, since the link supplies only the
                                // code value.
                                res += objResult.LoadByKey();
                                if (res.IsSuccess && !res.IsNoDataFound)
                                {
                                    IReviewResult existObjResult = null;
                                    // A code linked through several groups is added only once.
                                    objResultCollection.FindByKey(objResult.Code, ref existObjResult);
                                    if (existObjResult == null)
                                    {
                                        res = objResultCollection.Add(objResult);
                                    }
                                }
                            }
                        }
                    }
                    else // All Codes
                    {
                        // In the all-codes path, the returned data is named by this identifier and
                        // passed to the load together with the filters and sort order.
                        DBOperativeCollection colRetCol = new DBOperativeCollection();
                        colRetCol.Add(new IDOperative("CDR.Project", "PROJREVIEWRESULT"));
                      
                        // The same blank and single-space rule as the group path, applied directly
                        // to the result code fields.
                        if ((objRevResult != null) && (objRevResult.Code.Length > 0) && !objRevResult.Code.Equals(" "))
                        {
                            oOperativeColl.Add(new IDOperativeByCommonID("CDR.Project", "ReviewResult.Code", ComparisonOperator.Like, objRevResult.Code));
                        }
                        if ((objRevResult.Description != null) && (objRevResult.Description.Length > 0) && !objRevResult.Description.Equals(" "))
                        {
                            oOperativeColl.Add(new IDOperativeByCommonID("CDR.Project", "ReviewResult.Description", ComparisonOperator.Like, objRevResult.Description));
                        }
                        // The same effective-only rule as above, but the window is measured
                        // against GetDateNow instead of GetDateToday.
                        string chkEffdt = GetDecoratedName("ckEffectiveOnly");
                        if (chkEffdt == null || (bool)GetControlValue(chkEffdt) == true)
                        {
                            DBOperativeCollection EffDateWhereClause = new DBOperativeCollection();
                            EffDateWhereClause.Add(new IDOperativeByCommonID("CDR.Project", "ReviewResult.EffectiveDate", ComparisonOperator.EqualOrIsNull, "null"));
                            EffDateWhereClause.Add(new IDOperativeByCommonID("CDR.Project", "ReviewResult.EffectiveDate", ComparisonOperator.LessThanOrEqual, ServerApplication.GetDateNow()));
                            oOperativeColl.Add(new IDOpNestCollection(EffDateWhereClause, Concatinator.And, Concatinator.Or));

                            DBOperativeCollection exptDateWhereClause = new DBOperativeCollection();
                            exptDateWhereClause.Add(new IDOperativeByCommonID("CDR.Project", "ReviewResult.ExpireDate", ComparisonOperator.EqualOrIsNull, "null"));
                            exptDateWhereClause.Add(new IDOperativeByCommonID("CDR.Project", "ReviewResult.ExpireDate", ComparisonOperator.GreaterThan, ServerApplication.GetDateNow()));
                            oOperativeColl.Add(new IDOpNestCollection(exptDateWhereClause, Concatinator.And, Concatinator.Or));

                        }
                        // Results come back ordered by code, while the group path keeps the order
                        // the links were loaded in.
                        DBOperativeCollection oSortColl = new DBOperativeCollection();
                        oSortColl.Add(new IDOperativeByCommonID("CDR.Project", "ReviewResult.Code"));
                        res = objResultCollection.Load((colRetCol),oOperativeColl, oSortColl);
                    }

                    // The grid is refreshed only if it was found, so the view shows the reloaded
                    // list.
                    if (gs != null)
                    {
                        gs.Refresh(true);
                    }
                }
            }
            return res;
        }
        #endregion
    }
}
