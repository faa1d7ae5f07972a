/*
 * Supplies project reviews to a calendar in two forms: a per-day count as summary items, and one
 * detail item per review. Both forms load reviews filtered by assigned employee ID and a whole-day
 * due-date range, and can also keep only reviews whose result code is a single space. Zooming
 * opens a viewer child applet for the review key; when the viewer closes, the parent's
 * RefreshForChild delegate runs. Rescheduling loads a review by key, sets its assignee and due
 * date, saves it, and adds a fresh detail item.
 */
using Welririx.CDR.Project;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Calendar;
using Welririx.Core.Data;
using Welririx.Core.Runtime;
using Welririx.Core.Search;
using Welririx.Resources;
using Welririx.UI.Web.Events;
using System;
using System.Collections;

namespace Welririx.CDR.Project
{
    public class ProjReviewCalendarApplet : Welririx.UI.Web.ContainedVisualApplet, Welririx.Core.Calendar.ICalendarPopulator
    {
        public ProjReviewCalendarApplet() : base() {}

        /// <summary>
        /// Needs no view setup and reports success.
        /// </summary>
        public override Result InitView()
        {
            Result vResult = Result.Success;

            return vResult;
        }

        public Result GetSummaryCalendarItems(ISummaryCalendarItemCollection oItems, string[] oEmployeeIds, bool showCompleted, bool showUnassigned)
        {
            Result vResult = Result.Success;
            string caption = "ProjectReviewMonthAssignedDisplay";

            // If no employee IDs are given, no query runs and Success is returned with no items
            // added.
            if (oEmployeeIds.Length > 0)
            {
                // The IDs are copied into an ArrayList to serve as the InCollection operand. When
                // showUnassigned is set, a single-space ID is appended so that reviews with that
                // employee ID also match.
                ArrayList employeeIds = new ArrayList();
                foreach (string emp in oEmployeeIds)
                {
                    employeeIds.Add(emp);
                }

                if (showUnassigned)
                {
                    employeeIds.Add(" ");
                }

                IReviewCollection reviews = (IReviewCollection)this.NewComponent("Welririx.CDR.Project.ReviewCollection");
                reviews.Clear();

                DBOperativeCollection dbOps = new DBOperativeCollection();
                dbOps.Add(new IDOperativeByCommonID("CDR.Project", "Review.AssignedTo.EmployeeID", Welririx.Core.Data.ComparisonOperator.InCollection, employeeIds));
                // The range is widened to whole days. For example, a range from day 3 14:00 to day
                // 5 09:00 queries due dates from day 3 00:00:00 through day 5 23:59:59.
                dbOps.Add(new IDOperativeByCommonID("CDR.Project", "Review.DueDate", Welririx.Core.Data.ComparisonOperator.GreaterThanEqual, new DateTime(oItems.BeginRange.Year, oItems.BeginRange.Month, oItems.BeginRange.Day, 0, 0, 0)));
                dbOps.Add(new IDOperativeByCommonID("CDR.Project", "Review.DueDate", Welririx.Core.Data.ComparisonOperator.LessThanEqual, new DateTime(oItems.EndRange.Year, oItems.EndRange.Month, oItems.EndRange.Day, 23, 59, 59)));
                if (!showCompleted)
                {
                    dbOps.Add(new IDOperativeByCommonID("CDR.Project", "Review.ReviewResult.Code", Welririx.Core.Data.ComparisonOperator.Equal, " "));
                }
                // The load result is added into vResult, and counting only happens if that
                // combined result is still a success.
                vResult += reviews.Load(dbOps);
                int counter;
                if(vResult.IsSuccess && reviews.Count > 0)
                {
                    // Days are visited while date < EndRange, comparing full timestamps. With
                    // BeginRange at day 1 00:00 and EndRange at day 3 00:00, only days 1 and 2 get
                    // items, even though reviews due on day 3 were loaded. Every review is scanned
                    // for each day.
                    for (DateTime date = oItems.BeginRange; date < oItems.EndRange; date = date.AddDays(1))
                    {
                        counter = 0;
                        foreach (IReview review in reviews)
                        {
                            if (review.DueDate.Date == date.Date)
                            {
                                counter++;
                            }
                        }

                        // Days with no reviews get no item. The caption is reset to the key each
                        // time because LoadLocalString overwrites it through ref, with the count
                        // passed as its argument.
                        if (counter > 0)
                        {
                            caption = "ProjectReviewMonthAssignedDisplay";
                            vResult += LoadLocalString(ref caption, caption, new string[] { counter.ToString() });
                            oItems.Add(new SummaryCalendarItem(date, caption));
                        }
                    }
                }
            }
            return vResult;
        }

        public Result GetDetailCalendarItems(IDetailCalendarItemCollection oItems, string[] oEmployeeIds, bool showCompleted, bool showUnassigned)
        {
            Result vResult = Result.Success;
            string type = "ReviewAssignedDailyType";
            string desc = "ReviewAssignedDailyDesc";

            if (oEmployeeIds.Length > 0)
            {
                ArrayList employeeIds = new ArrayList();
                foreach (string emp in oEmployeeIds)
                {
                    employeeIds.Add(emp);
                }

                if (showUnassigned)
                {
                    employeeIds.Add(" ");
                }

                // Unlike the summary method, this checks the created collection for null and does
                // nothing when it is null.
                IReviewCollection reviews = (IReviewCollection)this.NewComponent("Welririx.CDR.Project.ReviewCollection");
                if (reviews != null)
                {
                    reviews.Clear();

                    DBOperativeCollection dbOps = new DBOperativeCollection();
                    dbOps.Add(new IDOperativeByCommonID("CDR.Project", "Review.DueDate", Welririx.Core.Data.ComparisonOperator.GreaterThanEqual, new DateTime(oItems.BeginRange.Year, oItems.BeginRange.Month, oItems.BeginRange.Day, 0, 0, 0)));
                    dbOps.Add(new IDOperativeByCommonID("CDR.Project", "Review.DueDate", Welririx.Core.Data.ComparisonOperator.LessThanEqual, new DateTime(oItems.EndRange.Year, oItems.EndRange.Month, oItems.EndRange.Day, 23, 59, 59)));
                    dbOps.Add(new IDOperativeByCommonID("CDR.Project", "Review.AssignedTo.EmployeeID", Welririx.Core.Data.ComparisonOperator.InCollection, employeeIds));
                    if (!showCompleted)
                    {
                        dbOps.Add(new IDOperativeByCommonID("CDR.Project", "Review.ReviewResult.Code", Welririx.Core.Data.ComparisonOperator.Equal, " "));
                    }
                    vResult += reviews.Load(dbOps);
                    if (vResult.IsSuccess && reviews.Count > 0)
                    {
                        foreach (IReview review in reviews)
                        {
                            type = "ReviewAssignedDailyType";
                            desc = "ReviewAssignedDailyDesc";
                            // Type and desc are reset on each pass because LoadLocalString
                            // replaces them by ref. Desc receives the review type code as its
                            // argument. Results from these calls are not added to vResult.
                            LoadLocalString(ref type, type, new string[0]);
                            LoadLocalString(ref desc, desc, new string[] { review.ReviewType.Code });

                            // The item key is ReviewKey as a string, which OnZoom and
                            // OnRescheduleItem convert back to an int. Start and end are both the
                            // due date, the owner is the assigned employee, and the review object
                            // is attached.
                            DetailCalendarItem item = new DetailCalendarItem(
                                review.ReviewKey.ToString(),
                                review.DueDate,
                                review.DueDate,
                                type,
                                review.AssignedTo.EmployeeID,
                                desc,
                                review
                                );
                            oItems.Add(item);
                        }
                    }
                    // This runs whenever the collection exists, even if nothing loaded. Type holds
                    // localised text only when at least one review was loaded; otherwise it still
                    // holds the key name.
                    oItems.SetCanReschedule(true, type);
                }
            }
            return vResult;
        }

        public Result OnZoom(string sKey)
        {
            Result vResult = Result.Success;

            // The key is converted with Converter.CastToInt, and ViewerClosed is passed as the
            // callback for when the viewer returns.
            vResult += this.CallChildApplet ("Welririx.CDR.Project.ProjReviewViewerApplet", new Welririx.UI.Web.Events.EventDelegate (this.ViewerClosed), Welririx.Core.Converter.CastToInt (sKey), true);

            return vResult;
        }

        public Result ViewerClosed(params object[] returnValues)
        {
            // Ignores the viewer's return values and asks the parent to run its RefreshForChild
            // delegate.
            return this.CallParentDelegate("RefreshForChild");
        }

        public Result OnRescheduleItem(string key, string empid, DateTime startDate, IDetailCalendarItemCollection items)
        {
            Result vResult = Result.Success;
            IReview review = (IReview)this.NewComponent("Welririx.CDR.Project.Review");

            // int.Parse throws on a non-numeric key instead of returning a failed Result.
            review.ReviewKey = int.Parse(key);
            // vResult is assigned rather than accumulated, so each step's result replaces the last
            // one.
            vResult = review.LoadByKey();

            if (vResult.IsSuccess)
            {
                review.AssignedTo.EmployeeID = empid;
                // The time of day is dropped, so the stored due date is midnight of startDate's
                // date.
                review.DueDate = startDate.Date;
                vResult = review.Update();

                if (vResult.IsSuccess)
                {
                    string type = "ReviewAssignedDailyType";
                    string desc = "ReviewAssignedDailyDesc";

                    LoadLocalString(ref type, type, new string[0]);
                    LoadLocalString(ref desc, desc, new string[] { review.ReviewType.Code });

                    // Built the same way as in GetDetailCalendarItems. It is marked reschedulable
                    // and added to items only after Update succeeds.
                    DetailCalendarItem item = new DetailCalendarItem
                    (
                        review.ReviewKey.ToString(),
                        review.DueDate,
                        review.DueDate,
                        type,
                        review.AssignedTo.EmployeeID,
                        desc,
                        review
                    );
                    item.CanReschedule = true;
                    items.Add(item);
                }
            }

            return vResult;
        }
    }
}
