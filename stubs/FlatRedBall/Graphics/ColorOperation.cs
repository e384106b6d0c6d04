// Stands in for the FlatRedBall engine: how a sprite's or text's colour meets its texture.
namespace FlatRedBall.Graphics
{
    public enum ColorOperation
    {
        Texture,
        Color,
        ColorTextureAlpha,
        Modulate
    }
}
