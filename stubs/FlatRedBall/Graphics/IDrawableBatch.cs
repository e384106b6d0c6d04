// Stands in for the FlatRedBall engine: IDrawableBatch (own drawing code in the sprites' Z order).
namespace FlatRedBall.Graphics
{
    public interface IDrawableBatch
    {
        float Z { get; set; }

        bool UpdateEveryFrame { get; }

        void Draw(Camera camera);

        void Update();

        void Destroy();
    }
}
