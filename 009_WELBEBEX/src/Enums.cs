namespace WELBEBEX
{
	/// <summary>Where axis height labels go; the first seven are the source list's order (0-6); kLL and kR are its two interval sources.</summary>
	public enum KotePositions
	{
		GeometricPoints,
		PolylineInterval,
		AxisInterval,
		AxisPoints,
		Profiles,
		LS,
		Manual,
		kLL = PolylineInterval,
		kR = AxisInterval,
	}

	/// <summary>How a road width runs from one vertex to the next.</summary>
	public enum ERoadWidthConnType
	{
		eUnknown,
		eLinear,
		eStraight,
		eArcStart,
		eArcEnd,
		e2Parabel,
		e2ParabelWithLine,
	}
}
