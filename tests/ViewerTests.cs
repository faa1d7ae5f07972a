/*
 * Drives the review viewer, its detail applet and its detail-log applet through the host. Tests
 * sign in as the admin user or the view-only user and compare what each may see and do. A tab is
 * switched by calling its rule handler with the tab page ID, which must come before that tab's
 * controls are read. Refused actions are checked through the Description the host returns, which
 * names the control that blocked them.
 */
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.CDR.Project;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.Project.Tests
{
	// The review viewer, its tabs and details, through the host as ReviewHost drives it.
	public class ViewerTests : HostTest
	{
		private const string Viewer = "Welririx.CDR.Project.ProjReviewViewerApplet";

		public ViewerTests()
		{
		}

		private string[] Rows(string grid)
		{
			// Reads the second cell of each row. Concatenating an empty string turns a null value
			// into "" instead of throwing.
			return ((Grid)TopControl(grid)).State.Rows.Select(r => r.Cells[1].Value + "").ToArray();
		}

		private string[] VisibleTabs()
		{
			// Only pages whose Visible is true are listed, so a tab hidden for the user is absent.
			return ((TabPane)TopControl("tpApplInfo")).Pages.Where(p => p.Visible).Select(p => p.ID).ToArray();
		}

		private void Open(string user, int key)
		{
			m_Host.SignIn(user);
			// Signs in before opening, so the viewer builds its tabs for that user. A failed open
			// stops the test here.
			Assert.True(m_Host.Open(Viewer, key).IsSuccess);
		}

		[Fact]
		public void OpenShowsTheReviewItsTabsAndLockedSiteWithoutAsset()
		{
			Open("admin", 20);
			Assert.Equal(new object[] { 20, "FIRE", 1 }, new[] { Value("ebReviewNo"), Value("ebReviewType"), Value("ebReviewTypeNo") });
			Assert.Contains("tpgPlanTracking", VisibleTabs());
			Assert.DoesNotContain("tabPageHidden", VisibleTabs());
			Assert.True(TopControl("mcProjRecordResults").Visible);
			Assert.False(TopControl("ebAsset").Visible);
			Assert.False(((WebControl)TopControl("ebParcel")).Enabled);
			// On the site tab the asset field is hidden, so the asset drill-down is refused,
			// naming that control.
			Call("Rule_swpSite", "tabPage3");
			Assert.Equal("refused: OnAssetInfoViewer: ebAsset is hidden", Call("OnAssetInfoViewer").Description);
		}

		[Fact]
		public void ViewOnlyUserSeesFewerTabsAndTheNoAccessTabWhereHeMayViewNone()
		{
			Open("viewer", 20);
			Assert.DoesNotContain("tpgPlanTracking", VisibleTabs());
			Assert.DoesNotContain("tabPage6", VisibleTabs());
			Assert.False(TopControl("mcProjRecordResults").Visible);
			m_Host.CloseTop();
			// Review 6 gives the view-only user no viewable tab, so only the no-access page is
			// shown.
			Open("viewer", 6);
			Assert.Equal(new[] { "tabPageHidden" }, VisibleTabs());
		}

		[Fact]
		public void InfoTabConstraintsHideAndLockFields()
		{
			Open("admin", 20);
			Call("Rule_swpInfo", "tabPage2");
			Assert.Equal("P-2026-0020", Value("ebAPNo"));
			// These constraints depend on the review: the next/previous test shows the calculated
			// field for review 2 and hides it again for 20.
			Assert.False(TopControl("ebCalculatedValuation").Visible);
			Assert.False(((WebControl)TopControl("ebDeclaredValuation")).Enabled);
		}

		[Fact]
		public void TabsShowTheirDataForTheReview()
		{
			Open("admin", 2);
			Call("Rule_swHistory", "tabHistory");
			Assert.Equal(new[] { "2", "3", "4" }, Keys("historyGrid"));
			m_Host.CloseTop();
			Open("admin", 20);
			Call("Rule_swpReviewDetails", "tpgReviewDetailsPage");
			Assert.Equal(new[] { "Fire flow", "Legacy notes" }, Rows("gridReviewDetails"));
			Call("Rule_swpApplicationDetails", "tpgApplDetailsPage");
			Assert.Equal(new[] { "Fire sprinklers" }, Rows("gridApplicationDetails"));
			Call("Rule_swpAttachments", "tabPage6");
			Assert.Equal(new[] { "sprinkler-layout.pdf" }, Rows("gridAttachments"));
			Call("Rule_swpPlanTracking", "tpgPlanTracking");
			// The plan tracking tab embeds a control whose label records the applet and key it was
			// called with.
			Assert.Equal("Called Welririx.CDR.AssignedPlanCopyApplet(20)", ((System.Web.UI.WebControls.Label)TopControl("uccConditionGrid_Called")).Text);
			Call("Rule_swpProblems", "tabPage5");
			Assert.Equal("tabPage5", ((TabPane)TopControl("tpApplInfo")).SelectedTab);
		}

		[Fact]
		public void EditWithTheUpdateRightSavesTheReview()
		{
			Open("admin", 20);
			Call("Rule_swpReview", "tabPage1");
			// The edit button enables the field, and UpdateRule saves and locks it again.
			// Reopening shows the value was stored.
			Call("InfoEditButtonClicked", "gaReview");
			Assert.True(((WebControl)TopControl("ebDepartment")).Enabled);
			m_Host.Type("ebDepartment", "PLAN");
			Call("UpdateRule");
			Assert.False(((WebControl)TopControl("ebDepartment")).Enabled);
			m_Host.CloseTop();
			Open("admin", 20);
			Call("Rule_swpReview", "tabPage1");
			Assert.Equal("PLAN", Value("ebDepartment"));
		}

		[Fact]
		public void EditWithoutTheUpdateRightIsRefused()
		{
			Open("viewer", 20);
			Call("Rule_swpReview", "tabPage1");
			Call("InfoEditButtonClicked", "gaReview");
			Assert.Equal(new[] { "You do not have access to edit this review." }, m_Host.Top.Messages);
			// The refused edit leaves the field disabled, so typing into it is refused too.
			Assert.Equal("refused: ebDepartment is disabled", m_Host.Type("ebDepartment", "HACK").Description);
		}

		[Fact]
		public void NextAndPreviousShowThatReviewWithItsConstraints()
		{
			Open("admin", 20);
			Call("Rule_swpInfo", "tabPage2");
			// Next takes the target review key. The info tab's constraints are applied again for
			// the review it shows.
			Call("InfoNextButtonClicked", 2, false);
			Assert.Equal(new object[] { 2, "STRUCT", "P-2026-0001" }, new[] { Value("ebReviewNo"), Value("ebReviewType"), Value("ebAPNo") });
			Assert.True(TopControl("ebCalculatedValuation").Visible);
			Call("InfoPreviousButtonClicked", 20, false);
			Assert.Equal(20, Value("ebReviewNo"));
			Assert.False(TopControl("ebCalculatedValuation").Visible);
		}

		[Fact]
		public void NextAndPreviousShowThatReviewsProblemsInTheProblemsTab()
		{
			Open("admin", 2);
			Call("Rule_swpProblems", "tabPage5");
			Call("InfoNextButtonClicked", 5, false);
			// The problems grid follows the shown review: 53 to 55 for review 5, and 61 for review
			// 2.
			Assert.Equal(new[] { "53", "54", "55" }, Keys("gReviewProblems"));
			Call("InfoPreviousButtonClicked", 2, false);
			Assert.Equal(new[] { "61" }, Keys("gReviewProblems"));
		}

		[Fact]
		public void AfterRecordingFromTheViewerItsProblemsTabShowsTheProblemResolved()
		{
			Open("admin", 2);
			Call("Rule_swpProblems", "tabPage5");
			// Recording APPRA from the viewer resolves review 2's open problem as RES. Back in the
			// viewer, the problems tab shows this without reopening.
			Call("OnProjRecordResults");
			m_Host.Type("ebReviewResult", "APPRA");
			Call("OnClickRecordCodeViolationSaveAndClose");
			Assert.IsType<ProjReviewViewerApplet>(m_Host.Top.Applet);
			Assert.Equal(new object[] { "RES" }, Grid("gReviewProblems").State.Rows.Select(r => r["Resolution.Code"]).ToArray());
		}

		[Fact]
		public void ReviewDetailPopupListsTheTypesTheUserMayAddAndAddsTheChosenOne()
		{
			Open("admin", 20);
			Call("Rule_swpReviewDetails", "tpgReviewDetailsPage");
			Call("OnAddReviewDetail");
			// For admin the popup offers detail types 21 and 20, and choosing 20 adds the
			// Structural row.
			Assert.Equal(new[] { "21", "20" }, Keys("ReviewDetailTypeGrid"));
			m_Host.Select("ReviewDetailTypeGrid", new[] { "20" });
			Call("OnGridSelected");
			Assert.Equal(new[] { "Fire flow", "Legacy notes", "Structural" }, Rows("gridReviewDetails"));
			// Signing in as the view-only user on the same window leaves no type to add, so the
			// list is rebuilt on each call from the signed-in user's rights.
			m_Host.SignIn("viewer");
			Call("OnAddReviewDetail");
			Assert.Empty(Keys("ReviewDetailTypeGrid"));
		}

		[Fact]
		public void ApplicationDetailChosenInTheOutsidePopupIsAdded()
		{
			Open("admin", 20);
			Call("Rule_swpApplicationDetails", "tpgApplDetailsPage");
			Call("OnAddApplicationDetail");
			Assert.Equal("Welririx.CDR.Project.ProjApplicationDetailsPopupApplet", m_Host.Top.OutsideMoniker);
			// Only the answer's third element is set; with 21 the Parking row is added.
			m_Host.Return(new object[] { "", "", 21 });
			Assert.Equal(new[] { "Fire sprinklers", "Parking" }, Rows("gridApplicationDetails"));
		}

		[Fact]
		public void DetailDeleteNeedsTheDetailTypesDeleteRight()
		{
			Open("admin", 20);
			Call("Rule_swpReviewDetails", "tpgReviewDetailsPage");
			// Detail 20 is removed and 21 stays, with the missing delete right for its type
			// reported on the grid.
			m_Host.Delete("gridReviewDetails", new[] { "20", "21" });
			Assert.Equal("User does not have access to delete Legacy notes review details.", m_Host.Top.ValidationMessages["gridReviewDetails"]);
			Assert.Equal(new[] { "21" }, Keys("gridReviewDetails"));
			m_Host.CloseTop();
			Open("admin", 2);
			Call("Rule_swpApplicationDetails", "tpgApplDetailsPage");
			m_Host.Delete("gridApplicationDetails", new[] { "21", "22" });
			Assert.Equal(new[] { "22" }, Keys("gridApplicationDetails"));
			m_Host.CloseTop();
			Open("viewer", 20);
			Call("Rule_swpApplicationDetails", "tpgApplDetailsPage");
			// For the view-only user the grid refuses any delete outright, and row 20 stays.
			Assert.Equal("refused: gridApplicationDetails refuses delete", m_Host.Delete("gridApplicationDetails", new[] { "20" }).Description);
			Assert.Equal(new[] { "20" }, Keys("gridApplicationDetails"));
		}

		[Fact]
		public void RecordResultsFromTheActionMenuAndTheHistoryTab()
		{
			Open("admin", 2);
			Call("OnProjRecordResults");
			Assert.Equal("ProjReviewRecordResult.aspx", m_Host.Top.ViewFile);
			m_Host.CloseTop();
			Open("admin", 2);
			Call("Rule_swHistory", "tabHistory");
			// The history tab's record action needs a selected row: none gives a message, and one
			// opens the single record-result window.
			Call("OnRecordResult");
			Assert.Equal(new[] { "No reviews are selected in the grid." }, m_Host.Top.Messages);
			m_Host.Select("historyGrid", new[] { "3" });
			Call("OnRecordResult");
			Assert.Equal("ProjReviewRecordResult.aspx", m_Host.Top.ViewFile);
		}

		[Fact]
		public void RecordResultForSeveralHistoryRowsCallsTheGroupWindow()
		{
			Open("admin", 2);
			Call("Rule_swHistory", "tabHistory");
			m_Host.Select("historyGrid", new[] { "2", "4" });
			Call("OnRecordResult");
			// Two selected history rows open the group window instead.
			Assert.Equal("ProjReviewRecordResultGroup.aspx", m_Host.Top.ViewFile);
		}

		[Theory]
		[InlineData("OnApplicationViewer", "Welririx.CDR.Project.ProjApplicationViewerApplet", 20)]
		[InlineData("OnParcelInfoViewer", "Welririx.Property.ParcelViewerApplet", 41)]
		[InlineData("OnPropertyInfoViewer", "Welririx.Property.PropertyViewerApplet", 51)]
		[InlineData("OnAddressInfoViewer", "Welririx.Property.AddressViewerApplet", 31)]
		public void DrillDownsCallTheOutsideViewerWithItsKey(string method, string moniker, int key)
		{
			Open("admin", 20);
			Call("Rule_swpSite", "tabPage3");
			Call(method);
			Assert.Equal(moniker, m_Host.Top.OutsideMoniker);
			// Each drill-down passes its key as the first outside argument: 20 for the
			// application, 41 parcel, 51 property and 31 address.
			Assert.Equal(key, m_Host.Top.OutsideArgs[0]);
		}

		[Fact]
		public void DetailViewerSavesWithTheUpdateRightAndDisablesSaveWithout()
		{
			// Opened directly on detail 20, without the viewer.
			Assert.True(m_Host.Open("Welririx.CDR.Project.ProjReviewViewerDetailApplet", 20).IsSuccess);
			Assert.Equal("Fire flow", Value("ebDetailType"));
			Call("Rule_swpComments");
			m_Host.Type("hcComments", "Hydrant flow 1450 gpm");
			Assert.True(m_Host.Call("OnSave", new object[0]).IsSuccess);
			m_Host.CloseTop();
			m_Host.SignIn("viewer");
			m_Host.Open("Welririx.CDR.Project.ProjReviewViewerDetailApplet", 20);
			// For the view-only user save is disabled, yet the comment the admin saved is shown.
			Assert.False(((WebControl)TopControl("btnSave")).Enabled);
			Call("Rule_swpComments");
			Assert.Equal("Hydrant flow 1450 gpm", Value("hcComments"));
		}

		[Fact]
		public void DetailLogListsThatDetailsEntries()
		{
			Assert.True(m_Host.Open("Welririx.CDR.Project.ProjReviewDetailLogApplet", 20).IsSuccess);
			// The log lists the entries of detail 20 in this order.
			Assert.Equal(new[] { "Flow test requested", "Flow test received" }, Rows("gDetailsLog"));
		}
	}
}
