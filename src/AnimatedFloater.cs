/// <summary>
/// A Floater adding nothing; used for the dock and raft floaters.
/// </summary>
public class AnimatedFloater : Floater
{
}
