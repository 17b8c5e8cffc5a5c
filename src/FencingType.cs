/// <summary>
/// Picks Slice.makeFencing's gaps: Interior open, Entrance/Exit one gap, doubles two door pairs.
/// </summary>
public enum FencingType
{
	Interior,
	Entrance,
	Exit,
	DoubleEntrance,
	DoubleExit
}
