public class AnimatedFloater : Floater
{
}
