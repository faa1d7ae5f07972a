/*
 * Drives three applets through the shared host: the record-result window, its search and the to-do
 * list. Each test opens an applet by its type name, types into controls by ID and calls handlers
 * by name. It then checks the top window's view file, messages and validation text, and reloads
 * the saved records from the store. Tests that may create reviews take the review count first. A
 * follow-up review then shows as exactly one more key, and a refused one as no change. The Save
 * helper is the shortest path: open a review, type a result code and call the save handler with no
 * arguments.
 */
using System;
using System.Linq;
using Welririx.CDR.Project;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.Project.Tests
{
	// Recording a review's result, its record-result search and the to-do list, through the
	// host as ReviewHost drives it, on the shipped data.
	public class RecordResultTests : HostTest
	{
		private const string RecordResult = "Welririx.CDR.Project.ProjReviewRecordResultApplet";
		private const string Search = "Welririx.CDR.Project.ProjReviewRecordResultSearchApplet";
		private const string ToDo = "Welririx.CDR.Project.ProjReviewCheckToDoListApplet";
		/// <summary>
		/// Compared by containment, so other messages may sit beside it in the top window's list.
		/// </summary>
		private const string Success = "Review result recorded successfully.";

		public RecordResultTests()
		{
		}

		/// <summary>
		/// Sets only the result code. A code may lead to a further window instead of an immediate
		/// save, so each caller checks what followed.
		/// </summary>
		private void Save(int key, string code)
		{
			m_Host.Open(RecordResult, key);
			m_Host.Type("ebReviewResult", code);
			m_Host.Call("OnRecordResultSave", new object[0]);
		}

		private int ReviewCount()
		{
			// Counts every stored review key, not only one application's, so the count shows
			// whether a save created a review anywhere.
			return Welririx.Core.Data.Database.Keys("Review").Count();
		}

		[Fact]
		public void APlainResultIsRecorded()
		{
			m_Host.Open(RecordResult, 2);
			m_Host.Type("ebReviewResult", "COMM");
			m_Host.Type("ebStartDate", "2026-12-01");
			m_Host.Call("Rule_swpComments", new object[] { "tpgComments" });
			m_Host.Type("hcReviewComments", "Comments sent to the applicant");
			m_Host.Call("OnRecordResultSave", new object[0]);
			Assert.Contains(Success, m_Host.Top.Messages);
			IReview review = Load<IReview>(2);
			Assert.Equal("COMM", review.ReviewResult.Code);
			// ResultBy and CompletedDateTime are never typed by the test, so they show what the
			// save filled in itself.
			Assert.Equal("JSMITH", review.ResultBy.EmployeeID);
			Assert.Equal(new DateTime(2026, 12, 1), review.StartDateTime);
			Assert.NotNull(review.CompletedDateTime);
			Assert.Equal("Comments sent to the applicant", review.Comments);
		}

		[Fact]
		public void AnInvalidCodeIsRefusedOnItsField()
		{
			// An unknown code is reported on the result field itself, and the stored result stays
			// empty, so nothing was saved.
			Save(2, "XYZ");
			Assert.Equal("Invalid Review Result", m_Host.Top.ValidationMessages["ebReviewResult"]);
			Assert.Equal("", Load<IReview>(2).ReviewResult.Code);
		}

		[Fact]
		public void AReReviewCodeSchedulesTheFollowUpReview()
		{
			// Taken before the save, so the single review the re-review window adds can be checked
			// as this count plus one.
			int reviews = ReviewCount();
			Save(2, "CORR");
			// A re-review code does not save at once. The re-review window opens first, and the
			// code is stored only after OnReReviewOkay returns to the record-result view.
			Assert.Equal("ProjReReview.aspx", m_Host.Top.ViewFile);
			m_Host.Type("ebIssuedDate", "2026-12-10");
			m_Host.Type("ebDueDate", "2026-12-28");
			m_Host.Type("ebAssign", "AKHAN");
			m_Host.Call("OnReReviewOkay", new object[0]);
			Assert.Equal("ProjReviewRecordResult.aspx", m_Host.Top.ViewFile);
			Assert.Equal("CORR", Load<IReview>(2).ReviewResult.Code);
			Assert.Equal(reviews + 1, ReviewCount());
			// The new review is the highest numeric key. Keys are parsed to int so that "28" ranks
			// above "6", which a string maximum would get the other way round.
			IReview next = Load<IReview>(Welririx.Core.Data.Database.Keys("Review").Select(int.Parse).Max());
			// The follow-up takes its application and review type from review 2, the typed
			// assignee and due date, and starts with no result.
			Assert.Equal(2, next.ProjectApplication.ProjectApplicationKey);
			Assert.Equal("STRUCT", next.ReviewType.Code);
			Assert.Equal("AKHAN", next.AssignedTo.EmployeeID);
			Assert.True(next.IsAssigned);
			Assert.Equal(new DateTime(2026, 12, 28), next.DueDate);
			Assert.Equal("", next.ReviewResult.Code);
		}

		[Fact]
		public void TheReReviewWindowWantsADueDate()
		{
			int reviews = ReviewCount();
			Save(2, "CORR");
			// OnReReviewOkay is called before any due date is typed, so the window stays open with
			// a required-value message and no review is added.
			m_Host.Call("OnReReviewOkay", new object[0]);
			Assert.Equal("ProjReReview.aspx", m_Host.Top.ViewFile);
			Assert.Equal("A value is required.", m_Host.Top.ValidationMessages["ebDueDate"]);
			Assert.Equal(reviews, ReviewCount());
		}

		[Fact]
		public void WithoutTheRecordRightSaveIsDisabledAndRecordsNothing()
		{
			m_Host.SignIn("viewer");
			m_Host.Open(RecordResult, 20);
			m_Host.Type("ebReviewResult", "COMM");
			// Without the right the save button is disabled, so the host refuses the handler call;
			// its Description names the blocking control.
			Assert.Equal("refused: OnRecordResultSave: btnAssignReview is disabled", m_Host.Call("OnRecordResultSave", new object[0]).Description);
			Assert.Equal("", Load<IReview>(20).ReviewResult.Code);
		}

		[Fact]
		public void ACloseCodeOnOpenProblemsAsksHowTheyAreResolved()
		{
			int reviews = ReviewCount();
			// On review 5, close code APPR finds open problems and opens the resolve window
			// instead of saving.
			Save(5, "APPR");
			Assert.Equal("ProjReviewResolveInfo.aspx", m_Host.Top.ViewFile);
			m_Host.Type("EBResolution", "FIXED");
			m_Host.Type("EBResolveDateTime", "2026-12-09");
			m_Host.Call("OnResolveOkay", new object[0]);
			Assert.Equal("APPR", Load<IReview>(5).ReviewResult.Code);
			foreach (int key in new[] { 53, 54 })
			{
				IReviewProblem problem = Load<IReviewProblem>(key);
				Assert.Equal("FIXED", problem.Resolution.Code);
				Assert.Equal(new DateTime(2026, 12, 9), problem.ResolutionDate);
			}
			// Problem 55 keeps its earlier resolution date, so the typed resolution reaches only
			// problems 53 and 54.
			Assert.Equal(new DateTime(2026, 11, 18), Load<IReviewProblem>(55).ResolutionDate);
			Assert.Equal(reviews, ReviewCount());
		}

		[Fact]
		public void CloseCodesWithAnAutoResolveCodeOrWithoutOpenProblemsRecordAtOnce()
		{
			// APPRA resolves open problems 53 and 54 with code RES without asking, while problem
			// 55 keeps FIXED.
			Save(5, "APPRA");
			Assert.Contains(Success, m_Host.Top.Messages);
			Assert.Equal("RES", Load<IReviewProblem>(53).Resolution.Code);
			Assert.Equal("RES", Load<IReviewProblem>(54).Resolution.Code);
			Assert.Equal("FIXED", Load<IReviewProblem>(55).Resolution.Code);

			// On review 4 even APPR saves at once: the record-result view stays on top with the
			// success message.
			Save(4, "APPR");
			Assert.Equal("ProjReviewRecordResult.aspx", m_Host.Top.ViewFile);
			Assert.Contains(Success, m_Host.Top.Messages);
			Assert.Equal("APPR", Load<IReview>(4).ReviewResult.Code);
		}

		// Of the marked detail rows, those of a type the user may not delete stay.
		[Fact]
		public void DetailDeleteRemovesOnlyTheRowsTheUserMayDelete()
		{
			m_Host.Open(RecordResult, 3);
			m_Host.Call("Rule_swpApplicationDetails", new object[] { "tpgApplDetailsPage" });
			m_Host.Delete("gridApplicationDetails", new[] { "22", "21" });
			Assert.Equal(new[] { "22" }, Keys("gridApplicationDetails"));
			// A second case on the review details grid of review 20, where row 21 is the one kept.
			m_Host.Open(RecordResult, 20);
			m_Host.Call("Rule_swpReviewDetails", new object[] { "tpgReviewDetailsPage" });
			m_Host.Delete("gridReviewDetails", new[] { "21", "20" });
			Assert.Equal(new[] { "21" }, Keys("gridReviewDetails"));
		}

		[Fact]
		public void TheResultCodeLookUpFillsTheResultField()
		{
			m_Host.Open(RecordResult, 5);
			m_Host.Type("ebReviewResult", "AP");
			m_Host.Call("OnResultCodePopup", new object[0]);
			Assert.Equal("Welririx.CDR.Project.ProjFilterCodePopupApplet", m_Host.Top.OutsideMoniker);
			// The popup gets the code group, the number 2 and the typed prefix "AP". Return then
			// plays the popup's answer, whose first element becomes the field value.
			Assert.Equal(new object[] { CDRFilterCodeGroupType.ReviewResult, 2, "AP" }, m_Host.Top.OutsideArgs);
			m_Host.Return(new object[] { "APPRA" });
			Assert.Equal("APPRA", Value("ebReviewResult"));
		}

		[Fact]
		public void TheSearchRecordsTheSelectedReviewAndSearchesAgain()
		{
			m_Host.Open(Search);
			// Unfiltered on open, the search lists reviews 2 and 5.
			Assert.Equal(new[] { "2", "5" }, Keys("gProjReviews"));
			m_Host.Select("gProjReviews", new[] { "2" });
			m_Host.Call("OnRecordResult", new object[0]);
			Assert.Equal(2, Value("ebReviewNo"));
			m_Host.Type("ebReviewResult", "COMM");
			// Save and close goes back to the search, which runs again. Review 2 now has a result
			// and drops out, so only 5 is listed.
			m_Host.Call("OnClickRecordCodeViolationSaveAndClose", new object[0]);
			Assert.IsType<ProjReviewRecordResultSearchApplet>(m_Host.Top.Applet);
			Assert.Equal(new[] { "5" }, Keys("gProjReviews"));
		}

		[Fact]
		public void TheSearchWantsASelectionAndSendsSeveralToTheGroupWindow()
		{
			m_Host.Open(Search);
			m_Host.Call("OnRecordResult", new object[0]);
			// With nothing selected, the handler only adds this message and opens nothing.
			Assert.Contains("No reviews are selected in the grid.", m_Host.Top.Messages);

			m_Host.Select("gProjReviews", new[] { "2", "5" });
			m_Host.Call("OnRecordResult", new object[0]);
			// Two selected rows open the group window with reviews 2 and 5 in that order, and no
			// single record-result window is opened.
			var group = Assert.IsType<ProjReviewRecordResultGroupApplet>(m_Host.Top.Applet);
			Assert.Equal(new[] { 2, 5 }, ((IReviewCollection)group.CompList.GetByID("Reviews")).Select(r => r.ReviewKey).ToArray());
			Assert.DoesNotContain(m_Host.Windows, w => w.Applet is ProjReviewRecordResultApplet);
		}

		[Fact]
		public void TheSearchOfAnApplicationListsItsReviewsOnly()
		{
			// Opened with key 3, the search keeps to that application's review 5.
			m_Host.Open(Search, 3);
			Assert.Equal(new[] { "5" }, Keys("gProjReviews"));
		}

		[Fact]
		public void TheToDoListRecordsAResultAndIsRefreshed()
		{
			m_Host.ToDo(ToDo);
			Assert.Equal(new[] { "2", "5" }, Keys("gToDo"));
			m_Host.Select("gToDo", new[] { "5" });
			m_Host.Call("OnRecordResult", new object[0]);
			Assert.Equal(5, Value("ebReviewNo"));
			m_Host.Type("ebReviewResult", "COMM");
			m_Host.Call("OnClickRecordCodeViolationSaveAndClose", new object[0]);
			// After save and close, the to-do list is on top again and refreshed, so review 5 is
			// gone.
			Assert.Equal("(to-do list)", m_Host.Top.ViewFile);
			Assert.Equal(new[] { "2" }, Keys("gToDo"));
		}

		[Fact]
		public void TheToDoListLeavesOutReviewsOfExpiredApplications()
		{
			// Both reviews get the same assignee. Only 4 then joins the list; the test name puts
			// this down to 6's application having expired.
			foreach (int key in new[] { 4, 6 })
			{
				IReview review = Load<IReview>(key);
				review.AssignedTo = Load<Welririx.Resources.IEmployee>("JSMITH");
				Assert.True(review.Update().IsSuccess);
			}
			m_Host.ToDo(ToDo);
			Assert.Equal(new[] { "2", "4", "5" }, Keys("gToDo"));
		}
	}
}
