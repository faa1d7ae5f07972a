using System;


namespace Welririx.CDR.Project
{
	/// <summary>
	/// Details tab of the review detail viewer.
	/// </summary>
	public class ProjReviewViewerDetailsTab : System.Web.UI.UserControl
	{
	

		/// <summary>
		/// Handles the <see cref="E:System.Web.UI.Control.Load"/> event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">A <see cref="T:System.EventArgs"/> object that contains the event data.</param>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			
		}
	}


}
