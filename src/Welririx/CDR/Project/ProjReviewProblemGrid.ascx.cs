using System;
using Welririx.UI.Web;
using Welririx.Core;
using static Welririx.Core.ServerApplication;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Resources;
using Welririx.CDR;
using System.Resources;
using System.ComponentModel;


namespace Welririx.CDR.Project
{   
    /// <summary>
    ///		Summary description for ProjReviewProblemGrid.
    /// </summary>
    public abstract class ProjReviewProblemGrid : System.Web.UI.UserControl
    {
        /// <summary>
        /// The applet finds this grid by the ID "gReviewProblems", either directly or by client IDs
        /// ending in it, so renaming the control's ID breaks those lookups.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid gReviewProblems;
    
        #region Web Form Designer generated code
        
        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Wires the Load handler before base.OnInit raises Init, so Page_Load is already attached
        /// when Load fires later in the page lifecycle.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }
        
        // <summary>
        // Required method for Designer support - do not modify
        // the contents of this method with the code editor.
        // </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
