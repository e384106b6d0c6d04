// Stands in for the FlatRedBall engine: Camera (an orthogonal view mapped onto DestinationRectangle).
using Microsoft.Xna.Framework;

namespace FlatRedBall
{
    public class Camera : PositionedObject
    {
        public Rectangle DestinationRectangle;
        public bool Orthogonal = true;
        public float OrthogonalWidth;
        public float OrthogonalHeight;

        public void UsePixelCoordinates(bool moveCornerToOrigin, int desiredWidth, int desiredHeight)
        {
            Orthogonal = true;
            OrthogonalWidth = desiredWidth;
            OrthogonalHeight = desiredHeight;
            X = moveCornerToOrigin ? desiredWidth * 0.5f : 0;
            Y = moveCornerToOrigin ? desiredHeight * 0.5f : 0;
        }

        public float AbsoluteTopYEdgeAt(float z)
        {
            return Y + OrthogonalHeight * 0.5f;
        }

        // world units to pixels of the destination rectangle (y down, relative to its corner)
        internal Vector2 WorldToScreen(Vector3 position)
        {
            return new Vector2((position.X - X + OrthogonalWidth * 0.5f) * DestinationRectangle.Width / OrthogonalWidth,
                (Y - position.Y + OrthogonalHeight * 0.5f) * DestinationRectangle.Height / OrthogonalHeight);
        }
    }
}
