/*
 * Records one result for several reviews in the group window. The window is reached by selecting
 * reviews either in the record-result search or in the viewer's history tab and calling
 * OnRecordResult. Tests type a result, save it, and check the stored reviews and problems. Some
 * codes branch: a reschedule code opens the re-review window, and a closing code with open
 * problems asks for a resolution or resolves them itself. Refusals name the reviews they affect.
 * The result-code popup, and problems added or resolved within the group, are covered as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welririx.CDR.Project;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.Project.Tests
{
	// One result for several reviews, the result-code popup and the group's problems, through
	// the host as ReviewHost drives it, on the shipped data.
	public class RecordResultGroupTests : HostTest
	{
		private const string Search = "Welririx.CDR.Project.ProjReviewRecordResultSearchApplet";
		private const string Viewer = "Welririx.CDR.Project.ProjReviewViewerApplet";
		private const string Popup = "Welririx.CDR.Project.ProjReviewResultCodePopupApplet";

		public RecordResultGroupTests()
		{
		}

		// The group window from the record-result search, over the search.
		private void OpenGroup(params string[] keys)
		{
			m_Host.Open(Search);
			m_Host.Select("gProjReviews", keys);
			Call("OnRecordResult");
			Assert.IsType<ProjReviewRecordResultGroupApplet>(m_Host.Top.Applet);
		}

		// The group window from the viewer's history tab, for reviews the search does not list.
		private void OpenGroupFromHistory(params string[] keys)
		{
			// The viewer opens on review 2, and its history tab must be switched to before
			// historyGrid has rows to select.
			m_Host.Open(Viewer, 2);
			Call("Rule_swHistory", "tabHistory");
			m_Host.Select("historyGrid", keys);
			Call("OnRecordResult");
			Assert.IsType<ProjReviewRecordResultGroupApplet>(m_Host.Top.Applet);
		}

		[Fact]
		public void OneResultIsRecordedForEveryReview()
		{
			OpenGroup("2", "5");
			// The group's problem grid lists the open problems of both reviews: 61 from review 2,
			// then 53 and 54.
			Assert.Equal(new[] { "61", "53", "54" }, Keys("gReviewProblems"));
			m_Host.Type("ebRevResult", "COMM");
			m_Host.Type("ebInspComplDate", "2026-12-01");
			m_Host.Type("ebActualTime", "1.5");
			Call("OnRecordResultSave");
			// A successful save returns to the search applet, and each review holds the same code,
			// date and time.
			Assert.IsType<ProjReviewRecordResultSearchApplet>(m_Host.Top.Applet);
			foreach (int key in new[] { 2, 5 })
			{
				IReview review = Load<Review>(key);
				Assert.Equal("COMM", review.ReviewResult.Code);
				Assert.Equal(new DateTime(2026, 12, 1), review.CompletedDateTime);
				Assert.Equal(1.5, review.ActualTime);
			}
		}

		[Fact]
		public void ReviewsWithoutOpenProblemsShowTheNoProblemsView()
		{
			// Reviews 3 and 4 have no open problems, so the no-problems control is shown in place
			// of the grid.
			OpenGroupFromHistory("3", "4");
			Assert.Contains(ViewLoader.All(m_Host.Top.Root), c => c.ID == "NoProjReviewProblemGrid");
			Assert.DoesNotContain(ViewLoader.All(m_Host.Top.Root), c => c.ID == "gReviewProblems");
		}

		[Fact]
		public void AReviewTheUserMayNotRecordIsNamedAndTheOthersRecorded()
		{
			m_Host.SignIn("recorder");
			OpenGroup("20", "28");
			m_Host.Type("ebRevResult", "COMM");
			// Recorder is not allowed to record review 20, so that review is named in the message
			// and left without a result. Review 28 is still saved.
			Call("OnRecordResultSave");
			Assert.Contains("You do not have the right to record results for review(s) 20.", m_Host.Top.Messages);
			Assert.Equal("", Load<Review>(20).ReviewResult.Code);
			Assert.Equal("COMM", Load<Review>(28).ReviewResult.Code);
		}

		[Fact]
		public void ACodeNotAllowedForOneReviewsTypeNamesThatReview()
		{
			OpenGroupFromHistory("2", "4");
			m_Host.Type("ebRevResult", "HOLD");
			// HOLD is refused for review 2's type but stored on review 4. The message is compared
			// verbatim, line breaks included.
			Call("OnRecordResultSave");
			Assert.Contains("Following Reveiw(s) do not allow result code (HOLD) \n\nReview# 2\n", m_Host.Top.Messages);
			Assert.Equal("", Load<Review>(2).ReviewResult.Code);
			Assert.Equal("HOLD", Load<Review>(4).ReviewResult.Code);
		}

		[Fact]
		public void ARescheduleCodeOpensReReviewAndSchedulesAReviewForEach()
		{
			// Counting the keys beforehand lets the test take the keys past that count as the
			// added reviews.
			int before = Welririx.Core.Data.Database.Keys("Review").Count();
			OpenGroup("2", "5");
			m_Host.Type("ebRevResult", "CORR");
			Call("OnRecordResultSave");
			Assert.Equal("ProjReReview.aspx", m_Host.Top.ViewFile);
			m_Host.Type("ebDueDate", "2027-01-20");
			m_Host.Type("ebAssign", "MBROWN");
			Call("OnReReviewOkay");
			// Confirming the re-review returns to the group window, not the search. One STRUCT
			// review for MBROWN is scheduled per original review, on applications 2 and 3.
			Assert.Equal("ProjReviewRecordResultGroup.aspx", m_Host.Top.ViewFile);
			Assert.Equal("CORR", Load<Review>(2).ReviewResult.Code);
			Assert.Equal("CORR", Load<Review>(5).ReviewResult.Code);
			List<IReview> added = Welririx.Core.Data.Database.Keys("Review").Skip(before).Select(k => (IReview)Load<Review>(k)).ToList();
			Assert.Equal(new[] { 2, 3 }, added.Select(r => r.ProjectApplication.ProjectApplicationKey).OrderBy(k => k).ToArray());
			Assert.All(added, r => Assert.Equal("STRUCT", r.ReviewType.Code));
			Assert.All(added, r => Assert.Equal("MBROWN", r.AssignedTo.EmployeeID));
		}

		[Fact]
		public void ClosingWithOpenProblemsAsksForTheResolutionOrAutoResolves()
		{
			OpenGroup("2", "5");
			m_Host.Type("ebRevResult", "APPR");
			// APPR with open problems opens the resolve window. The typed FIXED resolves all three
			// problems, 61, 53 and 54.
			Call("OnRecordResultSave");
			Assert.Equal("ProjReviewResolveInfo.aspx", m_Host.Top.ViewFile);
			m_Host.Type("EBResolution", "FIXED");
			Call("OnResolveOkay");
			Assert.Equal("APPR", Load<Review>(5).ReviewResult.Code);
			foreach (int key in new[] { 61, 53, 54 })
				Assert.Equal("FIXED", Load<ReviewProblem>(key).Resolution.Code);

			// Recording APPRA on review 28 resolves its problems as RES with a date set, and no
			// resolve window is opened.
			m_Host.Open("Welririx.CDR.Project.ProjReviewRecordResultGroupApplet", 28, 5);
			m_Host.Type("ebRevResult", "APPRA");
			Call("OnRecordResultSave");
			Assert.Equal("APPRA", Load<Review>(28).ReviewResult.Code);
			Assert.Equal("RES", Load<ReviewProblem>(51).Resolution.Code);
			Assert.NotEqual(DateTime.MinValue, Load<ReviewProblem>(52).ResolutionDate);
		}

		[Fact]
		public void ThePopupListsTheCodesOfTheReviewsTypeAndFillsTheResult()
		{
			OpenGroup("2", "5");
			// The popup lists the codes of the group's review type. A code pattern or a
			// description pattern narrows the list, and choosing a code writes it into ebRevResult
			// back in the group window.
			Call("OnResultCodePopup");
			Assert.Equal(new[] { "APPR", "CORR", "APPRA", "COMM" }, Keys("gReviewResult"));
			m_Host.Type("ebResultCode", "AP%");
			Call("OnReviewResultSearch");
			Assert.Equal(new[] { "APPR", "APPRA" }, Keys("gReviewResult"));
			m_Host.Type("ebResultCode", "");
			m_Host.Type("ebCodeDesc", "Comments%");
			Call("OnReviewResultSearch");
			Assert.Equal(new[] { "COMM" }, Keys("gReviewResult"));
			m_Host.Select("gReviewResult", new[] { "COMM" });
			Call("OnReviewResultSelect");
			Assert.IsType<ProjReviewRecordResultGroupApplet>(m_Host.Top.Applet);
			Assert.Equal("COMM", Value("ebRevResult"));
		}

		[Fact]
		public void ReviewsOfSeveralTypesGetAllCodesAndEffectiveOnlyLeavesOutRetiredOnes()
		{
			OpenGroupFromHistory("2", "4");
			Call("OnResultCodePopup");
			// The reviews are of different types, so the codes of both are listed. Unchecking
			// effective-only adds REJ.
			Assert.Equal(new[] { "APPR", "APPRA", "COMM", "CORR", "HOLD" }, Keys("gReviewResult"));
			m_Host.Type("ckEffectiveOnly", "false");
			Call("OnReviewResultSearch");
			Assert.Contains("REJ", Keys("gReviewResult"));
		}

		[Fact]
		public void AnUnusedCodeIsDeletedAndOneInUseStays()
		{
			// The popup is opened on its own with a new result component. A code in use stays and
			// shows a message, and two marked codes delete nothing. A single unused code leaves
			// both the grid and the store.
			m_Host.Open(Popup, ServerApplication.NewComponent(typeof(ReviewResult), m_Host.CurrentUser));
			m_Host.Delete("gReviewResult", new[] { "APPR" });
			Assert.Contains("APPR", Keys("gReviewResult"));
			Assert.Contains("The result code cannot be deleted because it is currently in use.", m_Host.Top.Messages);
			m_Host.Delete("gReviewResult", new[] { "HOLD", "APPR" });
			Assert.Contains("APPR", Keys("gReviewResult"));
			m_Host.Delete("gReviewResult", new[] { "HOLD" });
			Assert.DoesNotContain("HOLD", Keys("gReviewResult"));
			Assert.Null(Welririx.Core.Data.Database.Row("ReviewResult", "HOLD"));
		}

		[Fact]
		public void ProblemsAreAddedChangedAndRecordedOnEachReview()
		{
			OpenGroup("2", "5");
			// The code-violations tab has to be switched to before problems can be added. The
			// added problem appears in gRevCodeViols under key 2 and is changed by that key.
			Call("Rule_swpCodeViolationsGrid");
			Call("OnProblemAdd");
			Assert.Equal("ProjReviewProblem.aspx", m_Host.Top.ViewFile);
			m_Host.Type("ebProblem", "S-102");
			m_Host.Type("ebRecordedDateTime", "2026-12-02");
			m_Host.Type("HTMLComments2", "Shear wall on grid C");
			Call("OnProblemSave");
			Assert.Equal(new[] { "2" }, Keys("gRevCodeViols"));
			Call("OnProblemChange", 2);
			m_Host.Type("HTMLComments2", "Shear walls on grids C and D");
			Call("OnProblemSave");
			m_Host.Type("ebRevResult", "COMM");
			Call("OnRecordResultSave");
			foreach (int key in new[] { 2, 5 })
			{
				// Recording the result stores the problem, with its changed comment, once on each
				// review.
				IReviewProblem added = Load<Review>(key).ReviewProblems.Single(p => p.CodeViolation.Code == "S-102");
				Assert.Equal("Shear walls on grids C and D", added.Comments);
			}
		}

		[Fact]
		public void SelectedProblemsAreResolvedTogetherAndNoneSelectedIsRefused()
		{
			OpenGroup("2", "5");
			Call("OnClickResolveProblems");
			Assert.Equal("Select a row from the grid.", m_Host.Top.ValidationMessages["gReviewProblems"]);
			// Only the selected problems 61 and 53 get the code and date, so 54 alone remains open
			// in the grid.
			m_Host.Select("gReviewProblems", new[] { "61", "53" });
			Call("OnClickResolveProblems");
			Assert.Equal("ProjResolveReviewProblems.aspx", m_Host.Top.ViewFile);
			m_Host.Type("ebResolveCode", "FIXED");
			m_Host.Type("ebResolutionDateTime", "2026-12-02");
			Call("OnClickSave");
			Assert.Equal(new[] { "54" }, Keys("gReviewProblems"));
			foreach (int key in new[] { 61, 53 })
			{
				IReviewProblem problem = Load<ReviewProblem>(key);
				Assert.Equal("FIXED", problem.Resolution.Code);
				Assert.Equal(new DateTime(2026, 12, 2), problem.ResolutionDate);
			}
		}
	}
}
