// Stands in for the FlatRedBall engine: a Text's alignment about its position.
namespace FlatRedBall.Graphics
{
    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right
    }

    public enum VerticalAlignment
    {
        Top,
        Center,
        Bottom
    }
}
