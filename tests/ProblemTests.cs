/*
 * Opens the problem grid of review 28 in the constructor, so every test starts there. Search types
 * a code pattern and the effective-only flag into the record-problems window and returns the keys
 * of its result grid. Tests cover code violations recorded as problems, how codes match, refusals
 * when no row is picked, and changing, deleting and bulk-resolving problems.
 */
using System;
using System.Linq;
using Welririx.CDR.Project;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.Project.Tests
{
	// The review problem grid of review 28 and its record-problems window, through the host as
	// ReviewHost drives it, on the shipped data.
	public class ProblemTests : HostTest
	{
		public ProblemTests()
		{
			Assert.True(m_Host.Open("Welririx.CDR.Project.ProjReviewProblemGridApplet", 28).IsSuccess);
		}

		private string[] Search(string code, bool effectiveOnly)
		{
			m_Host.Type("ebCodeViol", code);
			m_Host.Type("ckEffectiveOnly", effectiveOnly ? "true" : "false");
			m_Host.Call("OnClickSearch", new object[0]);
			return Keys("gdSearch");
		}

		[Fact]
		public void RecordedCodeViolationsBecomeProblemsOfTheReview()
		{
			m_Host.Call("OnProblemAdd", new object[0]);
			Search("", true);
			// Both chosen codes are saved with the typed version. They follow the two shipped
			// rows, which is why the check skips two.
			m_Host.Select("gdSearch", new[] { "S-101", "S-102" });
			m_Host.Type("ebViolatedLocation", "v2");
			m_Host.Call("OnProblemSave", new object[0]);
			m_Host.Call("OnCloseProblem", new object[0]);
			GridState.GridRow[] added = Grid("gReviewProblems").State.Rows.Skip(2).ToArray();
			Assert.Equal(new[] { "S-101", "S-102" }, added.Select(r => r["CodeViolation.Code"]));
			Assert.All(added, r => Assert.Equal("v2", r["RecordedVersion"]));
		}

		[Fact]
		public void SearchTakesCodesExactlyOrByWildcardsOnlyInTheReviewTypesGroups()
		{
			m_Host.Call("OnProblemAdd", new object[0]);
			// An exact code matches one row, ? matches one character, and % matches all.
			// Unchecking effective-only adds O-101 and S-201.
			Assert.Equal(new[] { "S-101" }, Search("S-101", true));
			Assert.Equal(new[] { "S-101", "S-102" }, Search("S-10?", true));
			Assert.Equal(new[] { "S-101", "S-102" }, Search("%", true));
			Assert.Equal(new[] { "O-101", "S-101", "S-102", "S-201" }, Search("%", false));
		}

		[Fact]
		public void NoRowSelectedIsRefused()
		{
			// Both actions refuse without a selection, and each refusal message sits on its own
			// grid. No code violation is added.
			m_Host.Call("OnClickResolveProblems", new object[0]);
			Assert.Equal("Select a row from the grid.", m_Host.Top.ValidationMessages["gReviewProblems"]);
			m_Host.Call("OnProblemAdd", new object[0]);
			m_Host.Call("OnProblemSave", new object[0]);
			Assert.Equal("Select a row from the grid.", m_Host.Top.ValidationMessages["gdSearch"]);
			Assert.Empty(Keys("gdCodeViolation"));
		}

		[Fact]
		public void ChangedProblemIsSaved()
		{
			// OnProblemChange loads problem 52; saving after the edit changes its row in place.
			m_Host.Call("OnProblemChange", new object[] { 52 });
			m_Host.Type("ebResolveCode", "FIXED");
			m_Host.Type("ebResolutionDateTime", "2026-12-01");
			m_Host.Call("OnProblemSave", new object[0]);
			GridState.GridRow row = Grid("gReviewProblems").State.FindRow(52);
			Assert.Equal("FIXED", row["Resolution.Code"]);
			Assert.Equal(new DateTime(2026, 12, 1), row["ResolutionDate"]);
		}

		[Fact]
		public void DeleteTakesOneProblemAtATime()
		{
			// As with the log grid, two marked rows delete nothing and a single marked row is
			// deleted.
			m_Host.Delete("gReviewProblems", new[] { "51", "52" });
			Assert.Equal(new[] { "51", "52" }, Keys("gReviewProblems"));
			m_Host.Delete("gReviewProblems", new[] { "51" });
			Assert.Equal(new[] { "52" }, Keys("gReviewProblems"));
		}

		[Fact]
		public void BulkResolveResolvesEachSelectedProblem()
		{
			m_Host.Select("gReviewProblems", new[] { "51", "52" });
			// The arguments are the date, resolution code, employee, version and comment. The
			// comment is added after a problem's existing comment with two line breaks between, or
			// stands alone on problem 52, which has no comment.
			m_Host.Call("UpdateReviewProblemsResolutionStatus", new object[] { new DateTime(2026, 12, 5), "WAIVED", "MBROWN", "v3", "not needed" });
			GridState grid = Grid("gReviewProblems").State;
			Assert.All(grid.Rows, r => Assert.Equal("WAIVED", r["Resolution.Code"]));
			Assert.Equal("Beam B4 over span<br><br>not needed", grid.FindRow(51)["Comments"]);
			Assert.Equal("not needed", grid.FindRow(52)["Comments"]);
		}
	}
}
