/*
 * Checks which reviews each search criterion lists on the shipped data, by key and in grid order.
 * The constructor opens the search applet for each test. The Search helper runs the search and
 * finds gProjReviews by walking every control under the top window's root.
 */
using System.Linq;
using Welririx.CDR.Project;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.Project.Tests
{
	// The review search, through the host as ReviewHost drives it, on the shipped data.
	public class SearchTests : HostTest
	{
		public SearchTests()
		{
			Assert.True(m_Host.Open("Welririx.CDR.Project.SearchProjReviewsApplet").IsSuccess);
		}

		private string[] Search()
		{
			m_Host.Call("PerformSearch", new object[0]);
			var grid = (Grid)ViewLoader.All(m_Host.Top.Root).First(c => c.ID == "gProjReviews");
			return grid.State.Rows.Select(r => r.Key.ToString()).ToArray();
		}

		[Fact]
		public void CriteriaListExactlyTheMatchingReviews()
		{
			m_Host.Type("ebAssignedTo", "JSMITH");
			m_Host.Type("srDueDate", "2026-12-01..2026-12-16");
			Assert.Equal(new[] { "2" }, Search());
		}

		[Fact]
		public void ApplicationNameNarrowsToThatApplicationsReviews()
		{
			m_Host.Type("ebApplName", "Mill Lane");
			Assert.Equal(new[] { "5", "28" }, Search());
		}

		[Fact]
		public void NoCheckboxListsEveryReview()
		{
			// With no criteria set every review is listed, in ascending numeric key order.
			Assert.Equal(new[] { "2", "3", "4", "5", "6", "20", "28" }, Search());
		}

		[Fact]
		public void UnassignedOnlyKeepsUnassignedReviews()
		{
			m_Host.Type("cbUnassignedOnly", "true");
			Assert.Equal(new[] { "4" }, Search());
		}

		[Fact]
		public void NoResultRecordedKeepsReviewsWithoutResultAndTheOtherCriteria()
		{
			// The type text and the no-result check box both apply, so a review must meet both to
			// be listed.
			m_Host.Type("ebReviewType", "ST");
			m_Host.Type("cbNoResultRecorded", "true");
			Assert.Equal(new[] { "2", "4", "5", "28" }, Search());
		}
	}
}
