/*
 * Drives the review log grid and the combined problem-and-log grids for review 2, checking both
 * the grid rows and the stored rows. Rows turns each grid row into key:value for one bound column,
 * formatted by AppletHost.Format, so expected values compare as short strings in grid order.
 * Adding and changing go through the update window and OnClickSaveEventLog, then back to the grid
 * control. The inline grids add, edit and delete rows directly.
 */
using System.Linq;
using Welririx.CDR.Project;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.Project.Tests
{
	// The review log grid and the inline problem and log grids, opened alone with
	// review 2 (log entries 61 and 62, problem 61), through the host as ReviewHost drives it.
	public class LogTests : HostTest
	{
		public LogTests()
		{
		}

		private string[] Rows(string id, string bind)
		{
			return Grid(id).State.Rows.Select(r => r.Key + ":" + AppletHost.Format(r[bind])).ToArray();
		}

		private void OpenLogGrid()
		{
			Assert.True(m_Host.Open("Welririx.CDR.Project.ProjReviewLogGridApplet", 2).IsSuccess);
		}

		[Fact]
		public void AnEntryFilledInTheWindowIsStoredAndListed()
		{
			OpenLogGrid();
			// OnLogAdd swaps the grid for the update window, and the save swaps it back.
			m_Host.Call("OnLogAdd", new object[0]);
			Assert.Equal("ProjReviewLogGridUpdate.aspx", m_Host.Top.ViewFile);
			m_Host.Type("ebLogType", "SITE");
			m_Host.Type("ebLogFromDate", "2026-12-01 08:00");
			m_Host.Type("ebTotalTime", "2");
			m_Host.Type("HTMLComments1", "Framing checked");
			Assert.True(m_Host.Call("OnClickSaveEventLog", new object[0]).IsSuccess);

			Assert.Equal("ProjReviewLogGrid.ascx", m_Host.Top.ViewFile);
			// The new entry takes the next key, 63, after the shipped entries 61 and 62.
			Assert.Equal(new[] { "61:Footings inspected", "62:Called the engineer", "63:Framing checked" }, Rows("gEventLog", "Comments"));
			var log = new Log { LogKey = 63 };
			Assert.True(log.LoadByKey().IsSuccess);
			// The stored row is linked to review 2 and to application 2, and its typed total time
			// is stored as the double 2.0.
			Assert.Equal(new object[] { 2, 2, "SITE", 2.0 }, new object[] { log.Review.ReviewKey, log.ProjectApplication.ProjectApplicationKey, log.LogType.Code, log.TotalTime });
		}

		[Fact]
		public void SavingAfterAChangeUpdatesTheEntryInsteadOfAddingOne()
		{
			OpenLogGrid();
			// OnLogChange loads entry 62 into the same window with its stored time 0.5. Saving
			// after the edit rewrites 62, so the grid still has two rows.
			m_Host.Call("OnLogChange", new object[] { 62 });
			Assert.Equal("0.5", AppletHost.Format(((EditBox)ViewLoader.All(m_Host.Top.Root).First(c => c.ID == "ebTotalTime")).Value));
			m_Host.Type("ebTotalTime", "0.75");
			m_Host.Call("OnClickSaveEventLog", new object[0]);

			Assert.Equal(new[] { "61:2.5", "62:0.75" }, Rows("gEventLog", "TotalTime"));
		}

		[Fact]
		public void DeleteRemovesAnEntryOnlyWhenOneRowIsMarked()
		{
			OpenLogGrid();
			// With two rows marked, nothing is deleted. With one marked, the entry leaves both the
			// grid and the store.
			m_Host.Delete("gEventLog", new[] { "61", "62" });
			Assert.Equal(new[] { "61", "62" }, Grid("gEventLog").State.Rows.Select(r => r.Key.ToString()).ToArray());

			m_Host.Delete("gEventLog", new[] { "61" });
			Assert.Equal(new[] { "62" }, Grid("gEventLog").State.Rows.Select(r => r.Key.ToString()).ToArray());
			Assert.True(new Log { LogKey = 61 }.LoadByKey().IsNoDataFound);
		}

		// The hosting viewer's rights narrow the grid: the view-only user is refused its actions.
		[Fact]
		public void TheViewOnlyUserIsRefusedTheViewersLogActions()
		{
			m_Host.SignIn("viewer");
			Assert.True(m_Host.Open("Welririx.CDR.Project.ProjReviewViewerApplet", 2).IsSuccess);
			// The log tab has to be switched to before its grid exists to act on. Refusals come
			// back as result descriptions, and OnLogAdd fails without leaving the viewer.
			m_Host.Call("Rule_swpLog", new object[] { "tabPage7" });
			Assert.Equal("refused: gEventLog refuses delete", m_Host.Delete("gEventLog", new[] { "62" }).Description);
			Assert.Equal("refused: gEventLog refuses change", m_Host.EditRow("gEventLog", "62", new System.Collections.Generic.Dictionary<string, string> { { "TotalTime", "3" } }).Description);
			Assert.False(m_Host.Call("OnLogAdd", new object[0]).IsSuccess);
			Assert.Equal("ProjReviewViewer.aspx", m_Host.Top.ViewFile);
			// The refused edit left entry 62's stored time at 0.5.
			Assert.Equal(0.5, Load<Log>(62).TotalTime);
		}

		[Fact]
		public void InlineRowsStoreChangeAndRemoveLogEntriesAndProblems()
		{
			Assert.True(m_Host.Open("Welririx.CDR.Project.ProjReviewProbLogGridsApplet", 2).IsSuccess);
			m_Host.AddRow("gEventLog", new System.Collections.Generic.Dictionary<string, string> {
				{ "LogType.Code", "SITE" }, { "StartDateTime", "2026-12-02" }, { "StartedBy.EmployeeID", "MBROWN" }, { "TotalTime", "1.5" },
				{ "StopDateTime", "2026-12-02" }, { "StoppedBy.EmployeeID", "MBROWN" }, { "Comments", "Roof trusses" } });
			// A row without a total time is refused with code 1004, so only the first added row is
			// stored, as 63.
			Assert.Equal(1004, m_Host.AddRow("gEventLog", new System.Collections.Generic.Dictionary<string, string> {
				{ "LogType.Code", "PHONE" }, { "StartDateTime", "2026-12-02" }, { "TotalTime", "" }, { "Comments", "No time" } }).Code);
			m_Host.EditRow("gEventLog", "62", new System.Collections.Generic.Dictionary<string, string> { { "TotalTime", "1" } });
			m_Host.Delete("gEventLog", new[] { "61" });
			// After the edit and the delete, 62 shows time 1 and the new 63 shows 1.5.
			Assert.Equal(new[] { "62:1", "63:1.5" }, Rows("gEventLog", "TotalTime"));

			m_Host.AddRow("gReviewProblems", new System.Collections.Generic.Dictionary<string, string> {
				{ "CodeViolation.Code", "EGRESS" }, { "RecordedDate", "2026-12-02" }, { "RecordedBy.EmployeeID", "JSMITH" }, { "Comments", "Stair 3" } });
			m_Host.EditRow("gReviewProblems", "61", new System.Collections.Generic.Dictionary<string, string> { { "Resolution.Code", "FIXED" }, { "ResolutionDate", "2026-12-03" } });
			// Problem 61 now shows FIXED, while the new problem 62 has no resolution and shows an
			// empty value.
			Assert.Equal(new[] { "61:FIXED", "62:" }, Rows("gReviewProblems", "Resolution.Code"));
			m_Host.Delete("gReviewProblems", new[] { "62" });
			// Deleting 62 leaves only 61, with its code SEISMIC.
			Assert.Equal(new[] { "61:SEISMIC" }, Rows("gReviewProblems", "CodeViolation.Code"));
		}
	}
}
