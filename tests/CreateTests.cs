/*
 * Creates reviews end to end on the create applet. Open signs in and opens the applet for an
 * application number, Set types field values, and SaveProjReview is called through the host. A
 * successful save is checked through the stored review under the key read before the test and the
 * hand-off to the status applet. A refused save is checked by the view staying put, a message on
 * the field and nothing stored. Other tests cover the type popup opened by a wildcard code, and
 * the re-review window opened by a result code.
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
	// Creating a review, through the host as ReviewHost drives it, on the shipped data.
	public class CreateTests : HostTest
	{
		private const string c_Create = "Welririx.CDR.Project.CreateProjReviewApplet";

		public CreateTests()
		{
			// The key is read in the constructor, before anything in the test saves. So the first
			// review the test stores lands at m_New, and a follow-up review lands at m_New + 1.
			m_New = Welririx.Core.Data.Database.NextKey("Review");
		}

		// The key the next stored review gets.
		private readonly int m_New;

		/// <summary>
		/// Both steps are asserted, so a failed sign-in or open stops the test at its cause rather
		/// than at a later, unrelated check.
		/// </summary>
		private void Open(string user, string applicationNumber)
		{
			Assert.True(m_Host.SignIn(user).IsSuccess);
			Assert.True(m_Host.Open(c_Create, applicationNumber).IsSuccess);
		}

		/// <summary>
		/// The arguments alternate field ID and value, and the loop steps by two, so the count must
		/// be even.
		/// </summary>
		private void Set(params string[] idValues)
		{
			for (int i = 0; i < idValues.Length; i += 2)
				m_Host.Type(idValues[i], idValues[i + 1]);
		}

		[Fact]
		public void SaveAddsTheReviewUnderTheNextKeyAndHandsOn()
		{
			// In the shipped data, application P-2026-0001 has key 2, as the check on the stored
			// review shows.
			Open("admin", "P-2026-0001");
			Set("ebReviewType", "STRUCT", "ebAssignedTo", "MBROWN", "ebDepartment", "FIRE",
				"ebIssuedDate", "2026-12-01", "ebDueDate", "2026-12-20", "hcComments", "Second pass");
			Assert.True(m_Host.Call("SaveProjReview", new object[0]).IsSuccess);

			// After the save the create window hands control to the status applet. The arguments
			// carry the new key twice: once as text after the message, and once as the key for the
			// viewer applet.
			Assert.Equal("Welririx.CDR.Project.ProjectApplicationStatusApplet", m_Host.Top.OutsideMoniker);
			Assert.Equal(new object[] { true, true, 2, "Successfully created Review #", m_New.ToString(), "", "Welririx.CDR.Project.ProjReviewViewerApplet", m_New }, m_Host.Top.OutsideArgs);
			IReview review = Load<IReview>(m_New);
			Assert.Equal(2, review.ProjectApplication.ProjectApplicationKey);
			Assert.Equal("STRUCT", review.ReviewType.Code);
			Assert.Equal("MBROWN", review.AssignedTo.EmployeeID);
			Assert.Equal("FIRE", review.Department);
			Assert.Equal(new DateTime(2026, 12, 20), review.DueDate);
			Assert.Equal("Second pass", review.Comments);
			// No field set the scheduler; the save filled it in as JSMITH, although the user typed
			// admin at sign-in.
			Assert.Equal("JSMITH", review.ScheduledBy.EmployeeID);
			// A review saved without a result leaves the application in process state 2.
			Assert.Equal(2, Load<IProjectApplication>(2).ProcessState.ProcessStateKey);
		}

		[Fact]
		public void AResultCodeMovesTheApplicationToItsNextState()
		{
			Open("admin", "P-2026-0001");
			// APPR is a result code, so the save also records who entered the result. It moves the
			// application from process state 2 to 3, with status INREV.
			Set("ebReviewType", "FIRE", "ebReviewResult", "APPR");
			Assert.True(m_Host.Call("SaveProjReview", new object[0]).IsSuccess);

			Assert.Equal("APPR", Load<IReview>(m_New).ReviewResult.Code);
			Assert.Equal("JSMITH", Load<IReview>(m_New).ResultBy.EmployeeID);
			IProjectApplication application = Load<IProjectApplication>(2);
			Assert.Equal(3, application.ProcessState.ProcessStateKey);
			Assert.Equal("INREV", application.ProjectApplicationStatus.Code);
		}

		[Fact]
		public void ACreatedReviewWithAnAssigneeIsNotListedAsUnassigned()
		{
			Open("admin", "P-2026-0001");
			Set("ebReviewType", "FIRE", "ebAssignedTo", "AKHAN");
			Assert.True(m_Host.Call("SaveProjReview", new object[0]).IsSuccess);
			m_Host.Open("Welririx.CDR.Project.SearchProjReviewsApplet");
			// The unassigned search lists only shipped review 4, so the new review with assignee
			// AKHAN is not among the results.
			m_Host.Type("cbUnassignedOnly", "true");
			m_Host.Call("PerformSearch", new object[0]);
			Assert.Equal(new[] { "4" }, Keys("gProjReviews"));
		}

		[Fact]
		public void TheTypeTypedAfterARefusedSaveIsTheOneSaved()
		{
			Open("admin", "P-2026-0001");
			// HOLD is not allowed for STRUCT (see the theory rows), so this save is refused and
			// stores nothing. The second save must take the newly typed FIRE with an empty result,
			// not anything left over from the refused attempt.
			Set("ebReviewType", "STRUCT", "ebReviewResult", "HOLD");
			m_Host.Call("SaveProjReview", new object[0]);
			Assert.Null(Load<IReview>(m_New));
			Set("ebReviewType", "FIRE", "ebReviewResult", "");
			Assert.True(m_Host.Call("SaveProjReview", new object[0]).IsSuccess);
			Assert.Equal("FIRE", Load<IReview>(m_New).ReviewType.Code);
		}

		/// <summary>
		/// Each row gives the user, the application number, the type, the result code and the
		/// actual time. It also gives the field expected to carry the message and the message key.
		/// A null key stands for the required-value message on an empty type.
		/// </summary>
		[Theory]
		[InlineData("admin", "P-2026-0001", "STRUCT", "", "-2", "ebReviewActualTime", "NegativeActualTime")]
		[InlineData("admin", "P-2026-0001", "XYZ", "", "", "ebReviewType", "InvalidReviewType")]
		[InlineData("viewer", "P-2026-0001", "FIRE", "", "", "ebReviewType", "InvalidUserAccessReviewType")]
		[InlineData("admin", "S-2026-0001", "GRADE", "", "", "ebReviewType", "InvalidReviewTypeAccess")]
		[InlineData("creator", "P-2026-0001", "FIRE", "APPR", "", "ebReviewResult", "InvalidResultsAccess")]
		[InlineData("admin", "P-2026-0001", "STRUCT", "HOLD", "", "ebReviewResult", "InvalidResult")]
		[InlineData("admin", "P-2026-0001", "", "", "", "ebReviewType", null)]
		public void AnErrorShowsOnItsFieldAndStoresNothing(string user, string application, string type, string resultCode, string actualTime, string field, string messageKey)
		{
			Open(user, application);
			// All three fields are typed in every row, empty strings included, so no value carries
			// over from another field's default.
			Set("ebReviewType", type, "ebReviewResult", resultCode, "ebReviewActualTime", actualTime);
			m_Host.Call("SaveProjReview", new object[0]);

			Assert.Equal("CreateProjReview.aspx", m_Host.Top.ViewFile);
			// The expected text is looked up in the applet assembly's local strings, so a change
			// to the wording does not break the test.
			string expected = messageKey == null ? "A value is required." : LocalStrings.Find(typeof(CreateProjReviewApplet).Assembly, messageKey);
			Assert.Equal(expected, m_Host.Top.ValidationMessages[field]);
			Assert.Null(Load<IReview>(m_New));
		}

		[Fact]
		public void SeveralMatchesOpenThePopupAndTheChoiceFillsTheType()
		{
			Open("admin", "P-2026-0001");
			// ST% matches more than one type, so the save opens the type popup instead of storing
			// anything. The popup lists types 2 and 3.
			Set("ebReviewType", "ST%");
			m_Host.Call("SaveProjReview", new object[0]);
			var grid = (Grid)TopControl("gReviewTypes");
			Assert.Equal(new object[] { 2, 3 }, grid.State.Rows.Select(r => r.Key).ToArray());

			// Picking row 3 writes the code and description back into the create window, and the
			// next save stores type key 3.
			m_Host.Select("gReviewTypes", new[] { "3" });
			Assert.Equal("STRM", ((EditBox)TopControl("ebReviewType")).Value);
			Assert.Equal("Storm water review", ((EditBox)TopControl("ebReviewDescription")).Value);
			Assert.True(m_Host.Call("SaveProjReview", new object[0]).IsSuccess);
			Assert.Equal(3, Load<IReview>(m_New).ReviewType.ReviewTypeKey);
		}

		[Fact]
		public void ThePopupListsOnlyEffectiveTypesOfTheApplicationTypeTheUserMayCreate()
		{
			Open("admin", "P-2026-0001");
			Set("ebReviewType", "ST%");
			m_Host.Call("SaveProjReview", new object[0]);
			var grid = (Grid)TopControl("gReviewTypes");
			// The application-type column is hidden, and effective-only starts checked. Unchecking
			// it and searching again adds type 5.
			Assert.False(((GridColumn)TopControl("gcApplicationType")).Visible);
			m_Host.Type("ckEffectiveOnly", "false");
			m_Host.Call("PerformSearch", new object[0]);
			Assert.Equal(new object[] { 2, 3, 5 }, grid.State.Rows.Select(r => r.Key).ToArray());

			// Two windows are closed, the popup and then the create window, before the viewer
			// signs in. For the viewer the same search lists no types.
			m_Host.CloseTop();
			m_Host.CloseTop();
			Open("viewer", "P-2026-0001");
			Set("ebReviewType", "ST%");
			m_Host.Call("SaveProjReview", new object[0]);
			Assert.Empty(((Grid)TopControl("gReviewTypes")).State.Rows);

			// Opened without a review: unrestricted it lists every type, restricted it still keeps to the rights.
			Assert.True(m_Host.Open("Welririx.CDR.Project.ProjReviewTypePopupApplet").IsSuccess);
			Assert.Equal(new[] { "2", "3", "4", "6" }, Keys("gReviewTypes"));
			m_Host.Open("Welririx.CDR.Project.ProjReviewTypePopupApplet", true, 2, true);
			Assert.Empty(Keys("gReviewTypes"));
		}

		[Fact]
		public void OneMatchFillsTheDescription()
		{
			Open("viewer", "P-2026-0001");
			// With a single match no popup is needed, and the description is filled in place.
			Set("ebReviewType", "FIRE");
			m_Host.Call("SaveProjReview", new object[0]);
			Assert.Equal("Fire review", ((EditBox)TopControl("ebReviewDescription")).Value);
		}

		[Fact]
		public void AReReviewResultSchedulesTheFollowUpReview()
		{
			Open("admin", "P-2026-0001");
			// CORR opens ProjReReview.aspx instead of saving, so the first review is stored only
			// once the re-review is confirmed.
			Set("ebReviewType", "STRUCT", "ebAssignedTo", "JSMITH", "ebDueDate", "2026-12-10", "ebReviewResult", "CORR");
			m_Host.Call("SaveProjReview", new object[0]);
			Assert.Equal("ProjReReview.aspx", m_Host.Top.ViewFile);
			Assert.Null(Load<IReview>(m_New));

			Set("ebIssuedDate", "2026-12-11", "ebDueDate", "2027-01-15", "ebDepartment", "PLAN", "ebAssign", "AKHAN");
			// Confirming stores the completed CORR review at m_New and the follow-up at m_New + 1.
			// The follow-up has the same application and type key 2, with the typed assignee,
			// department and dates.
			Assert.True(m_Host.Call("OnReReviewOkay", new object[0]).IsSuccess);

			Assert.Equal("Welririx.CDR.Project.ProjectApplicationStatusApplet", m_Host.Top.OutsideMoniker);
			IReview review = Load<IReview>(m_New);
			Assert.Equal("CORR", review.ReviewResult.Code);
			Assert.NotNull(review.CompletedDateTime);
			IReview reReview = Load<IReview>(m_New + 1);
			Assert.Equal(2, reReview.ProjectApplication.ProjectApplicationKey);
			Assert.Equal(2, reReview.ReviewType.ReviewTypeKey);
			Assert.Equal("AKHAN", reReview.AssignedTo.EmployeeID);
			Assert.True(reReview.IsAssigned);
			Assert.Equal("PLAN", reReview.Department);
			Assert.Equal(new DateTime(2026, 12, 11), reReview.IssuedDateTime);
			Assert.Equal(new DateTime(2027, 1, 15), reReview.DueDate);
		}

		[Fact]
		public void CancellingTheReReviewSavesNothing()
		{
			Open("admin", "P-2026-0001");
			Set("ebReviewType", "STRUCT", "ebReviewResult", "CORR");
			m_Host.Call("SaveProjReview", new object[0]);
			// Cancelling the re-review returns to the create view, and nothing has been saved.
			m_Host.Call("OnCancelClick", new object[0]);

			Assert.Equal("CreateProjReview.aspx", m_Host.Top.ViewFile);
			Assert.Null(Load<IReview>(m_New));
		}
	}
}
