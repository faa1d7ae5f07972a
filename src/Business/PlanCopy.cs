/*
 * Declares a physical plan copy with its number, check status, current location and reviewer, plus
 * its collection and the locations keyed by Code. Check-in and check-out change only the status
 * and its timestamp, then save the whole component through Update. The timestamp is copied from
 * CurrentLocationDateTime, so that field has to hold the arrival date before either call.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Resources;

namespace Welririx.CDR.Project
{
	#region IPlanCopy

	public interface IPlanCopy : IComponent
	{
		int PlanCopyKey { get; set; }
		int CopyNumber { get; set; }
		CopyStatus CopyStatus { get; set; }
		/// <summary>
		/// After each check-in or check-out this holds the location date, not the clock time of the
		/// call.
		/// </summary>
		DateTime CopyStatusDateTime { get; set; }
		IPlanCopyLocation CurrentLocation { get; set; }
		DateTime CurrentLocationDateTime { get; set; }
		string LogComments { get; set; }
		IEmployee Reviewer { get; set; }

		Result Load();
		Result CheckInCopy();
		Result CheckOutToReviewer();
		Result ReassignAndCheckOutToReviewer(IEmployee reviewer);
	}

	#endregion

	#region PlanCopy

	public class PlanCopy : BusinessComponent, IPlanCopy
	{
		public int PlanCopyKey { get { return Get<int>(); } set { Set(value); } }
		public int CopyNumber { get { return Get<int>(); } set { Set(value); } }
		public CopyStatus CopyStatus { get { return Get<CopyStatus>(); } set { Set(value); } }
		public DateTime CopyStatusDateTime { get { return Get<DateTime>(); } set { Set(value); } }
		public IPlanCopyLocation CurrentLocation { get { return Get<IPlanCopyLocation>(); } set { Set(value); } }
		public DateTime CurrentLocationDateTime { get { return Get<DateTime>(); } set { Set(value); } }
		public string LogComments { get { return Get<string>(); } set { Set(value); } }
		public IEmployee Reviewer { get { return Get<IEmployee>(); } set { Set(value); } }

		#region Methods

		/// <summary>
		/// Reads only by the Key already set on this instance.
		/// </summary>
		public Result Load()
		{
			return LoadByKey();
		}

		// The callers set the location, its date, the reviewer and the log comments the copy moves with;
		// the status changes as of the date the copy reached its location.
		public Result CheckInCopy()
		{
			CopyStatus = CopyStatus.CheckedIn;
			// If CurrentLocationDateTime was never set, the status date becomes DateTime's default
			// value.
			CopyStatusDateTime = CurrentLocationDateTime;
			return Update();
		}

		public Result CheckOutToReviewer()
		{
			CopyStatus = CopyStatus.CheckedOut;
			CopyStatusDateTime = CurrentLocationDateTime;
			return Update();
		}

		public Result ReassignAndCheckOutToReviewer(IEmployee reviewer)
		{
			// The reviewer is assigned first so that the single Update in the check-out saves both
			// changes. If that Update fails, this instance still holds the new reviewer and the
			// CheckedOut status.
			Reviewer = reviewer;
			return CheckOutToReviewer();
		}

		#endregion
	}

	#endregion

	#region IPlanCopyCollection

	public interface IPlanCopyCollection : IComponentCollection<IPlanCopy>
	{
	}

	#endregion

	#region PlanCopyCollection

	public class PlanCopyCollection : ComponentCollection<IPlanCopy>, IPlanCopyCollection
	{

	}

	#endregion

	#region IPlanCopyLocation

	public interface IPlanCopyLocation : IComponent
	{
		string Code { get; set; }
		string Description { get; set; }
	}

	#endregion

	#region PlanCopyLocation

	public class PlanCopyLocation : BusinessComponent, IPlanCopyLocation
	{
		/// <summary>
		/// Locations, like log types, are keyed by their Code string.
		/// </summary>
		public override string KeyName
		{
			get { return "Code"; }
		}

		public string Code { get { return Get<string>(); } set { Set(value); } }
		public string Description { get { return Get<string>(); } set { Set(value); } }
	}

	#endregion
}
