/*
 * Opens the resolve-review-problems page in an 800x600 window and hands the entered resolution
 * back to the parent. SetDefaultValues creates a new ReviewProblem component and stores it in
 * CompList under the ID "ReviewProblem". OnClickSave reads that component's resolution fields and
 * passes them in a fixed order to CloseView. A per-instance session key is removed during cleanup.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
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
	/// Summary description for ProjResolveReviewProblemApplet.
	/// </summary>
	public class ProjResolveReviewProblemApplet : Welririx.UI.Web.ChildVisualApplet
	{
        #region Fields
        private const string m_UPDATEStatusPage = "/ProjResolveReviewProblems.aspx";
		private const int m_PageWidth = 800;
		private const int m_PageHeight = 600;
		private const string m_RevProblem = "ReviewProblem";

        #endregion

        #region States
        protected string SessionPopupSource
        {
            get
            {
                return VContext.InstanceId + "_SOURCE";
            }
        }
        # endregion

        #region Inherited Region (VContext)
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            // Removes the entry straight from the session, keyed by instance ID.
            VContext.Session.Remove(SessionPopupSource);
        }

        protected override Result InitialLoad()
        {
            Result m_Result = Result.Success;
            // Adding to Success merges in the base result, so any failure from the base load
            // carries through.
            m_Result += base.InitialLoad();

            return m_Result;
        }

        public override Result InitView()
        {
            Result m_Result = Result.Success;

            try
            {
                m_Result = OpenWindow(PagePath + m_UPDATEStatusPage, m_PageWidth, m_PageHeight);
            }
            catch (System.Exception e)
            {
                base.OpenErrorBox(e);
            }
            return m_Result;
        }

        protected override Result SetDefaultValues()
        {
            Result m_Result = Result.Success;
            m_Result += base.SetDefaultValues();
            if (m_Result.IsSuccess)
            {
                // The component is created only after the base defaults succeed. If it comes back
                // null, nothing is stored under "ReviewProblem" and OnClickSave returns without
                // closing.
                IReviewProblem m_RevProblemComp = (IReviewProblem)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.Project.ReviewProblem", null, CurrentUser);
                if (m_RevProblemComp != null)
                {
                    CompList.Add(m_RevProblemComp, m_RevProblem);
                }
            }

            return m_Result;
        }

        #endregion
        #region Interface Methods
        public Result OnClickSave()
        {
            Result m_Result = Result.Success;
            // A validation failure returns Success and leaves the window open.
            if (this.ValidatePageControls())
            {
                IReviewProblem m_RevProblemComp = (IReviewProblem)CompList.GetByID(m_RevProblem);
                if (m_RevProblemComp != null)
                {
                    System.DateTime m_ResolutionDate = m_RevProblemComp.ResolutionDate;
                    string m_Res = m_RevProblemComp.Resolution.Code;
                    string m_ReslvBy = m_RevProblemComp.ResolvedBy.EmployeeID;
                    string m_ResVer = m_RevProblemComp.ResolutionVersion;
                    string m_strComments = m_RevProblemComp.Comments;

                    // The receiver gets values by position: resolution date, resolution code,
                    // resolver's employee ID, resolution version, comments. Reordering breaks
                    // whoever consumes the array.
                    object[] m_Values = { m_ResolutionDate, m_Res, m_ReslvBy, m_ResVer, m_strComments };

                    m_Result += base.CloseView(m_Values);
                }
            }
            return m_Result;
        }

        #endregion
    }
}
