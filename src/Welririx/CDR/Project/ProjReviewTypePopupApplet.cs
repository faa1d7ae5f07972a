/*
 * Runs a popup search over review types and narrows the results by application type, process
 * state, effective dates and the current user's access. Callers choose an InitView overload. It
 * opens the popup page and records the application type key and status code in session, under keys
 * tied to this instance. It keeps the flags and the process state key in applet state.
 * PerformSearch turns these values into extra conditions. LoadGridData then drops rows the user
 * may not create, or clears every row when a required type key is missing. CleanUpStateSettings
 * removes each of these stored values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Search;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Project
{

    #region	"Overview of Class Usage"

    /*
    * ProjReviewTypePopupApplet
    * 
    * Each time the applet is activated, the following methods are sequentially called:
    * 
    * - Constructor
    * - LoadControlSettings
    * - LoadTableSettings
    * - LoadOtherData
    * - InitialLoad
    * - <Event handler for control interaction> (e.g. a button click)
    * - (If, in the above event handler, a call to RedirectResultMessage() is made:
    *      - PrepareChildCallback
    *      - <Message box event handler>)
    * - AppletToJavascript
    * - <Periodic calls to AJAX refresh methods (e.g. LoadGridData())>
    */

    #endregion

    /// <summary>
    /// Subclass ProjReviewTypePopupApplet from SearchApplet
    /// This applet allows the user to search for or view Review Types in the CDR database, with a flexible WHERE
    /// clause used to filter types of interest.
    /// See the Page.ascx file for this applet for a detailed description of its use.
    /// </summary>
    public class ProjReviewTypePopupApplet : SearchApplet
    {
        /// <summary>
        /// Name the popup's review is kept under in CompList, and also one segment of both access
        /// paths checked in RemoveTypesWithoutAccess.
        /// </summary>
        private const string m_Review = "Review";

        public ProjReviewTypePopupApplet()
        {
            this.DefaultTitle = "Review Type Popup";
        } // end constructor

        /// <summary>
        /// Prefixed with the instance id so that two open copies of the applet keep separate
        /// application type keys in the same session.
        /// </summary>
        protected string SessionApplTypeKey
        {
            get
            { return this.VContext.InstanceId + "_APPLTYPEKEY"; }
        }

        /// <summary>
        /// Uses the same instance-id prefix, so each copy of the applet keeps its own status code.
        /// </summary>
        protected string SessionApplStatusCode
        {
            get
            { return this.VContext.InstanceId + "_APPLSTATUSCODE"; }
        } // end="SessionApplStatusCode" 

        /// <summary>
        /// Used when the applet is called using the initview method with a true value for the Restrictresults parameter.
        /// When set, the ReviewType search is restricted to types respecting matching Routing Access Control permissions.
        /// </summary>
        protected bool RestrictResults
        {
            get
            {
                // A flag that was never saved reads as false.
                return (this.GetStateValue("RestrictResults") != null) && (bool)this.GetStateValue("RestrictResults");
            }
            set
            {
                this.SaveStateValue("RestrictResults", value);
            }
        }

        /// <summary>
        /// Used when the applet is called using the initview method with a true value for the mustHaveApplType parameter.
        /// When set, no ReviewTypes are listed unless an application type key greater than 1 has been supplied.
        /// </summary>
        protected bool MustHaveApplicationType
        {
            get
            {
                if (this.GetStateValue("MustHaveApplicationType") == null)
                    return false;
                return (bool)this.GetStateValue("MustHaveApplicationType");
            }
            set
            {
                this.SaveStateValue("MustHaveApplicationType", value);
            }
        }

        protected override Result InitialLoad()
        {
            //Get Applicaton Type Key and force Type on Grid
            int nApplTypeKey = Converter.CastToInt(this.VContext.Session[SessionApplTypeKey]);
            // A key of 1 adds no application type filter in PerformSearch, so types of every
            // application type are listed. The application type column is therefore shown even if
            // it is set to stay hidden.
            if (nApplTypeKey == 1)
            {
                GridColumn gcApplicationType = (GridColumn)this.FindControl("gcApplicationType");
                if (gcApplicationType != null)
                    //Force show
                    gcApplicationType.HideAlways = false;
            }

            return base.InitialLoad();
        }
        //InitialLoad   

        #region "Init View methods"

        public override Result InitView() { return InitView(true, this.PagePath + "/ProjReviewTypePopup.ascx"); }
        public Result InitView(bool modal) { return InitView(modal, true, this.PagePath + "/ProjReviewTypePopup.ascx"); }

        /// <summary>
        /// The base view is opened first and the key is stored afterwards in session, where
        /// PerformSearch, LoadGridData and RemoveTypesWithoutAccess read it.
        /// </summary>
        public Result InitView(bool modal, int nProjApplTypeKey)
        {
            Result result = InitView(modal);
            this.VContext.Session[SessionApplTypeKey] = nProjApplTypeKey;
            return result;
        } // end="InitView(bool" 

        public Result InitView(bool modal, DBOperativeCollection wheres)
        { return InitView(modal, true, this.PagePath + "/ProjReviewTypePopup.ascx", wheres); }

        public Result InitView(bool modal, int nProjApplTypeKey, int nProcessStateKey)
        {
            Result result = InitView(modal);
            this.VContext.Session[SessionApplTypeKey] = nProjApplTypeKey;
            // PerformSearch treats a missing process state key as 1, and only keys above 1 become
            // a filter.
            this.SaveStateValue("ProcessStateKey", nProcessStateKey);
            return result;
        } // end="InitView(bool" 

        public Result InitView(bool modal, int nProjApplTypeKey, bool restrictResults)
        {
            Result result = InitView(modal);
            this.RestrictResults = restrictResults;
            this.VContext.Session[SessionApplTypeKey] = nProjApplTypeKey;
            return result;
        }// end="InitView(bool" 

        public Result InitView(bool modal, int nProjApplTypeKey, bool restrictResults, bool mustHaveApplType)
        {
            // Set before delegating, unlike RestrictResults, which the called overload sets after
            // opening the view.
            this.MustHaveApplicationType = mustHaveApplType;
            return InitView(modal, nProjApplTypeKey, restrictResults);
        }// end="InitView(bool" 

        public Result InitView(bool modal, int nProjApplTypeKey, string sProjAppStatusCode, bool restrictResults)
        {
            Result result = InitView(modal);
            this.RestrictResults = restrictResults;
            this.VContext.Session[SessionApplTypeKey] = nProjApplTypeKey;
            // The status code is used by RemoveTypesWithoutAccess only when no review was stored
            // in CompList.
            this.VContext.Session[SessionApplStatusCode] = sProjAppStatusCode;
            return result;
        }// end="InitView(bool" 

        public Result InitView(bool modal, IReview oReview, bool restrictResults, string RevCode, string RevDescription)
        {
            Result result = Result.Success;

            DBOperativeCollection wheres = new DBOperativeCollection();
            // Each non-empty prefix becomes a begins-with condition. For example, RevCode "AB"
            // with an empty description gives one condition on ReviewType.Code. With both empty,
            // the unfiltered overload is used.
            if (RevCode.Length > 0)
            { wheres.Add(new IDOperativeByCommonID("CDR.Project", "ReviewType.Code", ComparisonOperator.BeginsWithMC, RevCode)); }
            if (RevDescription.Length > 0)
            { wheres.Add(new IDOperativeByCommonID("CDR.Project", "ReviewType.Description", ComparisonOperator.BeginsWithMC, RevDescription)); }

            if (wheres.Count > 0)
            { result = InitView(modal, wheres); }
            else
            { result = InitView(modal); }

            this.RestrictResults = restrictResults;
            // The key comes from the review's own application, so any application type filter
            // follows that review.
            this.VContext.Session[SessionApplTypeKey] = oReview.ProjectApplication.ApplicationType.ApplicationTypeKey;
            // Stored so RemoveTypesWithoutAccess takes the status from this review's application
            // instead of from session.
            CompList.Add(oReview, m_Review);

            return result;
        }// end="InitView(bool" 

        protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
        {
            Result result = Result.Success;
            // These defaults add no filter: 0 and 1 both fail the greater-than-1 tests below.
            int nAppType = 0;
            int nProcessState = 1;


            if (this.VContext.Session[SessionApplTypeKey] != null)
            {
                nAppType = (int)this.VContext.Session[SessionApplTypeKey];
            }

            if (this.GetStateValue("ProcessStateKey") != null)
            {
                nProcessState = (int)this.GetStateValue("ProcessStateKey");
            }
            //Else no value

            // Add additional qualification.
            //
            if (wheres == null)
            {
                wheres = new DBOperativeCollection();
            }
            else if (wheres.Count > 0 && (wheres[0].Value != null) && (wheres[0].Value.ToString().Length == 0))
            {
                // Filter out empty-string search values
                wheres.RemoveAt(0);
            }
            else if (wheres.Count > 0)
            {   //search on leading WHERE clause
                // Any other leading condition is repointed at the review type code, so its value
                // is matched against codes whatever field it first targeted.
                IDOperativeByCommonID ido = wheres[0] as IDOperativeByCommonID;
                ido.QualifiedCommonID = "ReviewType.Code";
            }

            if (wheres != null)
            {

                //Filter by ApplicationType if Type Key is greater than 1.
                if (nAppType > 1)
                {
                    // For example, key 5 adds ApplicationTypeKey = 5, while keys 0 and 1 leave
                    // every application type in the results.
                    wheres.Add(new IDOperativeByCommonID("CDR.Project",
                        "ReviewType.ApplicationType.ApplicationTypeKey", ComparisonOperator.Equal, nAppType));
                }

                if (nProcessState > 1)
                {
                    wheres.Add(new IDOperativeByCommonID("CDR.Project",
                      "ReviewType.AddOnProcessState.ProcessStateKey", ComparisonOperator.Equal, nProcessState));
                }

                //Show only currently-effective types.                
                string effBoxName = GetDecoratedName("ckEffectiveOnly");
                // If no decorated checkbox name is found, the date filter is applied by default;
                // otherwise the checkbox value decides.
                if ((effBoxName == null) || (bool)GetControlValue(effBoxName))
                {
                    string x = "CDR.Project";
                    string y = "ReviewType";

                    DBOperativeCollection dbEDateOp = new DBOperativeCollection();
                    // Each date gets a NotEqual "null" check paired with a comparison to today.
                    // Each pair is added to the search as its own nested collection.
                    dbEDateOp.Add(new IDOperativeByCommonID(x, y + ".EffectiveDate", ComparisonOperator.NotEqual, "null"));
                    dbEDateOp.Add(new IDOperativeByCommonID(x, y + ".EffectiveDate",
                        ComparisonOperator.LessThanOrEqual, ServerApplication.GetDateToday()));
                    wheres.Add(new IDOpNestCollection(dbEDateOp, Concatinator.And, Concatinator.None));

                    DBOperativeCollection dbEXDateOp = new DBOperativeCollection();
                    dbEXDateOp.Add(new IDOperativeByCommonID(x, y + ".ExpireDate", ComparisonOperator.NotEqual, "null"));
                    dbEXDateOp.Add(new IDOperativeByCommonID(x, y + ".ExpireDate",
                        ComparisonOperator.MoreThanOrEqual, ServerApplication.GetDateToday()));
                    wheres.Add(new IDOpNestCollection(dbEXDateOp, Concatinator.And, Concatinator.None));
                } //end="(if (GetControl" 

                result = base.PerformSearch(wheres, substitute);
            }

            return result;
        } // end="PerformSearch" 

        protected override void CleanUpStateSettings()
        {
            // Session can be absent here, so removal is guarded.
            if (this.VContext.Session != null)
            {
                if (this.VContext.Session[SessionApplTypeKey] != null)
                {
                    this.VContext.Session.Remove(SessionApplTypeKey);
                }
                if (this.VContext.Session[SessionApplStatusCode] != null)
                {
                    this.VContext.Session.Remove(SessionApplStatusCode);
                }
            }
            base.CleanUpStateSettings();

            // Once these are cleared, the next activation reads both flags as false and the
            // process state as 1 unless an InitView overload sets them again.
            this.ClearStateValue("RestrictResults");
            this.ClearStateValue("MustHaveApplicationType");
            this.ClearStateValue("ProcessStateKey");
        } // end="CleanUpStateSettings" 

        protected override Result LoadGridData(DataTablePager table, GridState gridState)
        {
            Result result = Result.Success;
            // Access filtering runs before the base load, so removed rows are already gone when
            // the table is passed on.
            if (this.RestrictResults)
                result += this.RemoveTypesWithoutAccess(ref table);

            if (this.MustHaveApplicationType)
            {
                int nApplTypeKey = (int)this.VContext.Session[SessionApplTypeKey];
                // For example, key 0 or 1 empties the grid, while key 3 keeps the rows.
                if (nApplTypeKey <= 1)
                    table.Rows.Clear();
            }

            result += base.LoadGridData(table, gridState);
            return result;
        } // end="LoadGridData" 

        private Result RemoveTypesWithoutAccess(ref DataTablePager table)
        {
            Result result = Result.Success;
            ArrayList rowsToRemove = new ArrayList();
            IApplicationType applicationType = (IApplicationType)this.NewComponent("Welririx.CDR.Project.ApplicationType");
            // Without a stored application type key the table is left unchanged.
            if ((applicationType != null) && (this.VContext.Session[SessionApplTypeKey] != null))
            {
                // The status is the review's application's, else the one the caller gave.
                IReview review = (IReview)this.CompList.GetByID(m_Review);
                string strStatusCode = review != null ? review.ProjectApplication.ProjectApplicationStatus.Code : (string)this.VContext.Session[SessionApplStatusCode];
                int nApplTypeKey = (int)this.VContext.Session[SessionApplTypeKey];
                applicationType.ApplicationTypeKey = nApplTypeKey;
                // Loads the type record to get its code, which forms one segment of each row's
                // access path.
                applicationType.LoadByKey();
                string strApplTypeCode = applicationType.ApplicationType;

                string[] revAccessKeys;
                string[] revStatusCode;
                foreach (DataRow componentData in table.Rows)
                {
                    // For each row, the user needs two rights: the create right for this review
                    // type under the application type, and the create right for the application's
                    // status. Failing either check removes the row.
                    revAccessKeys = new string[]{"CDR"
                        , "Project"
                        , "Application Types"
                        , strApplTypeCode 
                        , ProjReviewTypePopupApplet.m_Review
                        , (string)componentData["REVIEWTYPE"]
                        , "Create Review"
                        , "Create Review"};
                    revStatusCode = new string[]{"CDR"
                        , "Project"
                        , "Status Codes"
                        , ProjReviewTypePopupApplet.m_Review
                        , "Create Review"
                        , "Status"
                        , strStatusCode};

                    if (!this.CurrentUser.HasAccess(revAccessKeys) ||
                        !this.CurrentUser.HasAccess(revStatusCode))
                        rowsToRemove.Add(componentData);
                }

                // Rows are removed after the loop so the row collection is not changed while it is
                // being enumerated.
                foreach (DataRow componentData in rowsToRemove)
                {
                    table.Rows.Remove(componentData);
                }
            }
            return result;
        } // end="RemoveTypesWithoutAccess" 

        #endregion "Init View methods"
    } // end="ProjReviewTypePopupApplet" 
} // end="Welririx.CDR.Project"
