namespace Welririx.CDR.Project
{
	#region Enums

	// Where callers spell one value in two ways, the second spelling is an alias of the first.
	public enum CDRConstraintsEnum
	{
		Show,
		Hide,
		Lock,
	}

	public enum CDRConstraintControlEnum
	{
		Address,
		CalculatedValuation,
		Comments,
		DeclaredValuation,
		NoOfPages,
		NoOfProjs,
		OccupancyType,
		PhaseName,
		PhaseNo,
		Priority,
		Site,
		SizeArea,
		SizeDescription,
		SubdivisionName,
		WorkType,
	}

	public enum ProjectReviewResultAction
	{
		None,
		ReReview,
		RE_REVIEW = ReReview,
		Close,
		CLOSE = Close,
		Resolve = Close,
		Reschedule = ReReview,
	}

	public enum CopyStatus
	{
		Active,
		CheckedOut,
		CheckedIn,
	}

	#endregion
}
