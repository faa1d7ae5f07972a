/*
 * Drives the plan copy applets: the assign popup, the check-out and check-in windows, and the
 * combined assign-and-check-out window. CopiesOf loads the plan copy links of one review and
 * returns their copy keys. Save opens the combined window with a loaded review and a check-out
 * flag, then selects one copy; when checking out it also types the locations and date, then saves.
 * The results are checked on the stored PlanCopy rows and on the host's open windows.
 */
using System;
using System.Linq;
using Welririx.CDR.Project;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.Project.Tests
{
	// Plan copies assigned, checked out, checked in and reassigned, through the host as ReviewHost drives it.
	public class PlanCopyTests : HostTest
	{
		public PlanCopyTests()
		{
		}

		private static int[] CopiesOf(int reviewKey)
		{
			// Filtering by review key limits the loaded links to copies assigned to that one
			// review.
			var assigned = new PlanCopyReviewCollection { Review = reviewKey };
			assigned.Load();
			return assigned.Select(a => a.PlanCopy.PlanCopyKey).ToArray();
		}

		private void Save(int reviewKey, bool checkOut, string planCopyKey)
		{
			// The loaded review component itself is passed, not its key. ebCheckInLocation is
			// where a copy already out goes back in.
			m_Host.Open("Welririx.CDR.Project.ProjPlanCopyReviewerAssignCheckOutApplet", Load<Review>(reviewKey), checkOut);
			m_Host.Select("gPlanCopy", new[] { planCopyKey });
			if (checkOut)
			{
				m_Host.Type("ebLocation", "REVDESK");
				m_Host.Type("ebCheckInLocation", "VAULT");
				m_Host.Type("ebStatusDate", "2026-12-03");
			}
			m_Host.Call("OnSavePlanCopy", new object[0]);
		}

		[Fact]
		public void PopupListsUnheldActiveCopiesOnceAndTheChosenCopyIsAssigned()
		{
			m_Host.Open("Welririx.CDR.Project.ProjPlanCopyAssignApplet", Load<Review>(4));
			m_Host.Call("OnPlanCopyNoPopupRule", new object[0]);
			Assert.Equal(new[] { "3", "4" }, Keys("PlanCopyGrid"));
			m_Host.Select("PlanCopyGrid", new[] { "3" });
			m_Host.Call("OnGridSelected", new object[0]);
			m_Host.Call("OnSaveAssign", new object[0]);
			// No windows remain, so the save closed the popup and the assign window. Review 4 then
			// holds exactly copy 4.
			Assert.Empty(m_Host.Windows);
			Assert.Equal(new[] { 4 }, CopiesOf(4));
		}

		[Fact]
		public void UnknownCopyNumberIsRefused()
		{
			m_Host.Open("Welririx.CDR.Project.ProjPlanCopyAssignApplet", Load<Review>(4));
			// Copy number 9 is unknown, so the save shows a message and assigns nothing.
			m_Host.Type("ebCopyNo", "9");
			m_Host.Call("OnSaveAssign", new object[0]);
			Assert.Equal(new[] { "Invalid Copy Number" }, m_Host.Top.Messages);
			Assert.Empty(CopiesOf(4));
		}

		[Fact]
		public void CopyIsCheckedOutToTheAssigneeAndCheckedBackIn()
		{
			// The check-out window gets review 5 and copy 7. Checking out records the status, date
			// and location, and sets the reviewer to JSMITH.
			m_Host.Open("Welririx.CDR.Project.ProjPlanCopyReviewerCheckOutApplet", Load<Review>(5), 7);
			m_Host.Type("ebLocation", "REVDESK");
			m_Host.Type("ebStatusDate", "2026-12-02");
			m_Host.Call("OnSavePlanCopy", new object[0]);
			PlanCopy copy = Load<PlanCopy>(7);
			Assert.Equal(new object[] { CopyStatus.CheckedOut, new DateTime(2026, 12, 2), "REVDESK", "JSMITH" },
				new object[] { copy.CopyStatus, copy.CopyStatusDateTime, copy.CurrentLocation.Code, copy.Reviewer.EmployeeID });

			m_Host.Open("Welririx.CDR.Project.ProjPlanCopyReviewerCheckInApplet", Load<Review>(5), 7);
			m_Host.Type("ebLocation", "VAULT");
			m_Host.Type("ebStatusDate", "2026-12-09");
			m_Host.Call("OnSavePlanCopy", new object[0]);
			copy = Load<PlanCopy>(7);
			Assert.Equal(new object[] { CopyStatus.CheckedIn, new DateTime(2026, 12, 9), "VAULT" },
				new object[] { copy.CopyStatus, copy.CopyStatusDateTime, copy.CurrentLocation.Code });

			// No copy of the application is on a review yet: the popup still offers active copies only.
			m_Host.Open("Welririx.CDR.Project.ProjPlanCopyAssignApplet", Load<Review>(5));
			// After the check-in, the popup for review 5 offers copy 2 alone.
			m_Host.Call("OnPlanCopyNoPopupRule", new object[0]);
			Assert.Equal(new[] { "2" }, Keys("PlanCopyGrid"));
		}

		[Fact]
		public void CopyIsAssignedAndCheckedOutToTheReviewer()
		{
			Save(5, true, "8");
			Assert.Empty(m_Host.Windows);
			Assert.Equal(new[] { 8 }, CopiesOf(5));
			PlanCopy copy = Load<PlanCopy>(8);
			Assert.Equal(new object[] { CopyStatus.CheckedOut, "REVDESK", "JSMITH" },
				new object[] { copy.CopyStatus, copy.CurrentLocation.Code, copy.Reviewer.EmployeeID });
		}

		[Fact]
		public void CopyAlreadyOutIsCheckedInBeforeTheNewOneGoesOut()
		{
			// Review 2 already has copy 3 out. Checking out copy 4 first checks 3 back in at
			// VAULT, then sends 4 out to REVDESK.
			Save(2, true, "4");
			PlanCopy old = Load<PlanCopy>(3);
			PlanCopy now = Load<PlanCopy>(4);
			Assert.Equal(new[] { 4 }, CopiesOf(2));
			Assert.Equal(new object[] { CopyStatus.CheckedIn, "VAULT", CopyStatus.CheckedOut, "REVDESK", "JSMITH" },
				new object[] { old.CopyStatus, old.CurrentLocation.Code, now.CopyStatus, now.CurrentLocation.Code, now.Reviewer.EmployeeID });
		}

		[Fact]
		public void ReassignMovesTheReviewToAnotherCopyOfItsApplication()
		{
			// With check-out off, the window reassigns. It lists copies 3 to 6, and the chosen
			// copy 5 stays Active.
			m_Host.Open("Welririx.CDR.Project.ProjPlanCopyReviewerAssignCheckOutApplet", Load<Review>(3), false);
			Assert.Equal(new[] { "3", "4", "5", "6" }, Keys("gPlanCopy"));
			m_Host.Select("gPlanCopy", new[] { "5" });
			m_Host.Call("OnSavePlanCopy", new object[0]);
			Assert.Equal(new[] { 5 }, CopiesOf(3));
			Assert.Equal(CopyStatus.Active, Load<PlanCopy>(5).CopyStatus);
		}

		[Fact]
		public void SaveWithoutARowAsksForOne()
		{
			m_Host.Open("Welririx.CDR.Project.ProjPlanCopyReviewerAssignCheckOutApplet", Load<Review>(2), true);
			// Saving without a row only asks for one, and copy 3 stays checked out.
			m_Host.Call("OnSavePlanCopy", new object[0]);
			Assert.Equal(new[] { "Select a row from the grid." }, m_Host.Top.Messages);
			Assert.Equal(CopyStatus.CheckedOut, Load<PlanCopy>(3).CopyStatus);
		}
	}
}
