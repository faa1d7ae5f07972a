/*
 * Drives the review calendar applet through the shared host and reads back the lines its top
 * window writes. Items passes a date range, employee IDs and two flags to the host's calendar
 * command and snapshots the resulting server lines. Each snapshot lists day counts first, then one
 * item per review with its key, due date and assignee. The reschedule test checks the redrawn
 * calendar and then reloads review 5 from the store.
 */
using System;
using System.Linq;
using Welririx.CDR.Project;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.CDR.Project.Tests
{
	// The review calendar, filled through ICalendarPopulator as ReviewHost's calendar command does.
	public class CalendarTests : HostTest
	{
		private const string Calendar = "Welririx.CDR.Project.ProjReviewCalendarApplet";

		public CalendarTests()
		{
		}

		/// <summary>
		/// The flags come before the employees here because a params array must be last, while the
		/// host's Calendar takes the employees first. The lines are copied into an array, so a
		/// later call cannot change an earlier result.
		/// </summary>
		private string[] Items(DateTime from, DateTime to, bool completed, bool unassigned, params string[] employees)
		{
			m_Host.Calendar(Calendar, from, to, employees, completed, unassigned);
			return m_Host.Top.ServerLines().ToArray();
		}

		[Fact]
		public void DaysCountAndItemsListTheEmployeesOpenReviewsDueInTheRange()
		{
			// Both JSMITH and MBROWN are asked for, but only JSMITH's reviews 2 and 5 fall open in
			// December, so each day line counts one.
			string[] lines = Items(new DateTime(2026, 12, 1), new DateTime(2026, 12, 31), false, false, "JSMITH", "MBROWN");
			Assert.Equal(new[]
			{
				"day 2026-12-15: 1 review(s) due",
				"day 2026-12-18: 1 review(s) due",
				"item 2 2026-12-15 JSMITH Review: STRUCT review due (can reschedule)",
				"item 5 2026-12-18 JSMITH Review: STRUCT review due (can reschedule)",
			}, lines);
		}

		[Fact]
		public void ShowCompletedAddsReviewsWithAResult()
		{
			string[] lines = Items(new DateTime(2026, 11, 1), new DateTime(2026, 11, 30), true, false, "MBROWN");
			Assert.Contains("item 3 2026-11-30 MBROWN Review: FIRE review due (can reschedule)", lines);
			// Review 3 already has a result, so it appears only when completed reviews are shown;
			// without the flag the same range returns no lines at all.
			Assert.Empty(Items(new DateTime(2026, 11, 1), new DateTime(2026, 11, 30), false, false, "MBROWN"));
		}

		[Fact]
		public void ShowUnassignedAddsReviewsOfNoEmployee()
		{
			string[] lines = Items(new DateTime(2026, 12, 19), new DateTime(2026, 12, 21), false, true, "JSMITH");
			// Review 4 has no assignee, so its item line has an empty employee field and a double
			// space after the date.
			Assert.Equal(new[] { "day 2026-12-20: 1 review(s) due", "item 4 2026-12-20  Review: STRM review due (can reschedule)" }, lines);
		}

		[Fact]
		public void RescheduleStoresTheNewAssigneeAndDueDate()
		{
			// The calendar must be the top window before the reschedule call. OnRescheduleItem
			// takes the key as text, then the new employee and the new date.
			Items(new DateTime(2026, 12, 1), new DateTime(2026, 12, 31), false, false, "JSMITH");
			Assert.True(m_Host.Call("OnRescheduleItem", new object[] { "5", "AKHAN", new DateTime(2026, 12, 22) }).IsSuccess);
			Assert.Contains("item 5 2026-12-22 AKHAN Review: STRUCT review due (can reschedule)", m_Host.Top.ServerLines());
			Assert.DoesNotContain("day 2026-12-18: 1 review(s) due", m_Host.Top.ServerLines());
			// The redrawn lines alone do not show that the change was stored, so the review is
			// loaded fresh by key.
			var review = (IReview)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.Project.Review", null, m_Host.CurrentUser);
			review.ReviewKey = 5;
			review.LoadByKey();
			Assert.Equal("AKHAN", review.AssignedTo.EmployeeID);
			Assert.Equal(new DateTime(2026, 12, 22), review.DueDate);
		}
	}
}
