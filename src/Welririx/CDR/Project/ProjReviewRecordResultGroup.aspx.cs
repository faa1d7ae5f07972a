#region Using directives

using System;
using Welririx.UI.Web.Controls;

#endregion Using directives

namespace Welririx.CDR.Project
{
    public class ProjReviewRecordResultGroup : Welririx.UI.Web.Controls.Page
    {
        /* Generated Protected Components */
        protected Welririx.UI.Web.Controls.UserControlContainer uccSwap;
       /// <summary>
       /// These stay protected: the page class built from the markup derives from this one and
       /// binds each control to the field whose name matches its ID.
       /// </summary>
       protected Welririx.UI.Web.Controls.GroupBox gbMain; protected Welririx.UI.Web.Controls.EditBox ebInspStartedDate; protected Welririx.UI.Web.Controls.EditBox ebInspComplDate; protected Welririx.UI.Web.Controls.EditBox ebInspResultDate;protected Welririx.UI.Web.Controls.EditBox ebActualTime; protected Welririx.UI.Web.Controls.EditBox ebRevResult; protected Welririx.UI.Web.Controls.NavigationBar nbReviewResults;
       /* Generated Protected Componnents End */

        private void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// InitializeComponent runs before base.OnInit so the Load handler it attaches is already
        /// subscribed when the Init phase starts, ahead of Load.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// This method is required for Designer support 
        ///
        /// DO NOT MODIFY the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }

        #region Event /* Do Not Remove! CDR: #region Event */
        private void ebInspResultDate_TextChanged(object sender, System.EventArgs e)
        {
        }
        #endregion

    }
}
