// Left: cars face and drive toward -x.
public enum RoadDirection
{
	Left,
	Right
}
