/*
 * Exercises the review search's actions: assigning selected reviews, deleting one through a
 * confirm step, and filling criteria from an inline type popup and from outside popups. The
 * constructor opens the search applet and fails if that does not succeed, so each test starts on
 * it. The Search helper runs PerformSearch and reads the grid's row keys as strings. It is called
 * again after an action to see the action's effect.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using Welririx.CDR.Project;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.Project.Tests
{
	// Assign, delete and look-ups in the review search, through the host as ReviewHost drives it.
	public class SearchActionsTests : HostTest
	{
		public SearchActionsTests()
		{
			Assert.True(m_Host.Open("Welririx.CDR.Project.SearchProjReviewsApplet").IsSuccess);
		}

		private string[] Search()
		{
			m_Host.Call("PerformSearch", new object[0]);
			// Keys are turned into strings so they compare with the string arrays used for
			// selection.
			return ((Grid)TopControl("gProjReviews")).State.Rows.Select(r => r.Key.ToString()).ToArray();
		}

		[Fact]
		public void AssignSelectedReviews()
		{
			// The search runs first so the grid has rows to select.
			Search();
			m_Host.Select("gProjReviews", new[] { "4", "5" });
			m_Host.Call("OnReviewAssignTo", new object[0]);
			Assert.Equal("Assign Reviews", m_Host.Top.Title);
			// Each assign target is switched on by its check box before its value is typed.
			m_Host.Type("cbAssignToEmp", "true");
			m_Host.Type("ebAssignedTo", "AKHAN");
			m_Host.Type("cbAssignToDepartment", "true");
			m_Host.Type("ebAssignToDepartment", "FIRE");
			m_Host.Call("OnAssignToSave", new object[0]);

			Assert.Equal(new List<string> { "Reviews assigned successfully" }, m_Host.Top.Messages);
			Search();
			GridState.GridRow row = ((Grid)TopControl("gProjReviews")).State.FindRow(4);
			Assert.Equal("AKHAN", row["Review.AssignedTo.EmployeeID"]);
			Assert.Equal("FIRE", row["Review.Department"]);
			// Review 4 was the only unassigned one, so after assigning 4 and 5 the unassigned-only
			// search is empty.
			m_Host.Type("cbUnassignedOnly", "true");
			Assert.Empty(Search());
		}

		[Fact]
		public void AssignWithoutSelectedRowAsksForOne()
		{
			Search();
			m_Host.Call("OnReviewAssignTo", new object[0]);
			Assert.IsType<SearchProjReviewsApplet>(m_Host.Top.Applet);
			Assert.Equal(new List<string> { "Select a row from the grid." }, m_Host.Top.Messages);
		}

		[Fact]
		public void DeleteConfirmedReview()
		{
			Search();
			m_Host.Select("gProjReviews", new[] { "4" });
			m_Host.Call("OnDeleteReview", new object[0]);
			// Matched exactly, including the two leading spaces.
			Assert.Equal("  Delete Review # 4?", ((Label)TopControl("lblProjDeleteConfirm")).Text);
			m_Host.Call("OnDeleteConfirmOK", new object[0]);

			// Confirming returns to the search view with the grid already refreshed, with no new
			// search. The review is also gone from its application's review list.
			Assert.Equal("SearchProjReviews.ascx", m_Host.Top.ViewFile);
			Assert.Equal(new List<string> { "Review # 4 was deleted." }, m_Host.Top.Messages);
			string[] listed = ((Grid)TopControl("gProjReviews")).State.Rows.Select(r => r.Key.ToString()).ToArray();
			Assert.DoesNotContain("4", listed);
			Assert.Contains("2", listed);
			Assert.DoesNotContain(Load<IReview>(2).ProjectApplication.Reviews, r => r.ReviewKey == 4);
		}

		[Fact]
		public void CancelClosesOnlyTheConfirmAndKeepsTheReview()
		{
			Search();
			m_Host.Select("gProjReviews", new[] { "4" });
			m_Host.Call("OnDeleteReview", new object[0]);
			m_Host.Call("OnDeleteConfirmCancel", new object[0]);

			// Only the search window is left; cancel closed the confirm window alone.
			Assert.Single(m_Host.Windows);
			Assert.Equal("SearchProjReviews.ascx", m_Host.Top.ViewFile);
			Assert.Contains("4", Search());
		}

		[Fact]
		public void DeleteWithTwoRowsAsksForOne()
		{
			Search();
			m_Host.Select("gProjReviews", new[] { "2", "4" });
			// Delete takes exactly one row. With two selected, the search stays alone on top with
			// a message.
			m_Host.Call("OnDeleteReview", new object[0]);

			Assert.Single(m_Host.Windows);
			Assert.Equal(new List<string> { "Select only one row from the grid." }, m_Host.Top.Messages);
		}

		[Fact]
		public void ReviewTypePopupFillsReviewType()
		{
			m_Host.Type("cbUnassignedOnly", "true");
			m_Host.Call("ShowReviewAppTypePopup", new object[0]);
			Assert.Equal("ProjReviewAppTypePopup.ascx", m_Host.Top.ViewFile);
			// The popup lists five types. Selecting row 3 alone closes it and puts that type's
			// code into ebReviewType, with no further call.
			Assert.Equal(5, ((Grid)TopControl("gReviewTypes")).State.Rows.Count);
			m_Host.Select("gReviewTypes", new[] { "3" });

			Assert.Equal("SearchProjReviews.ascx", m_Host.Top.ViewFile);
			Assert.Equal("STRM", Value("ebReviewType"));
		}

		[Fact]
		public void OutsidePopupsReturnIntoTheirFields()
		{
			m_Host.Call("ProjApplicationsPopup", new object[0]);
			Assert.Equal("Welririx.CDR.Project.ProjApplicationsPopupApplet", m_Host.Top.OutsideMoniker);
			// ReturnRow plays the popup's chosen row as column and value pairs; the application
			// number column fills ebApNumber.
			m_Host.ReturnRow(new Dictionary<string, string> { { "ProjectApplication.ApplicationNumber", "P-2026-0002" } });
			Assert.Equal("P-2026-0002", Value("ebApNumber"));

			m_Host.Call("OnGroupNamePopup", new object[0]);
			Assert.Equal("Welririx.CDR.ApplicationGroupPopupApplet", m_Host.Top.OutsideMoniker);
			// Both key and name are returned, but only the name is checked in ebGroupName.
			m_Host.ReturnRow(new Dictionary<string, string> { { "ApplicationGroup.ApplicationGroupKey", "7" }, { "ApplicationGroup.ApplicationGroupName", "Harbour" } });
			Assert.Equal("Harbour", Value("ebGroupName"));
		}
	}
}
