// Stands in for the FlatRedBall engine: PositionedObject (position, velocity, attachment).
using Microsoft.Xna.Framework;

namespace FlatRedBall
{
    public class PositionedObject
    {
        public Vector3 Position;
        public Vector3 Velocity;
        public Vector3 RelativePosition;

        public float RotationZ;
        public float RelativeRotationZ;
        public float RelativeRotationZVelocity;

        private PositionedObject parent;

        public float X
        {
            get { return Position.X; }
            set { Position.X = value; }
        }

        public float Y
        {
            get { return Position.Y; }
            set { Position.Y = value; }
        }

        public float Z
        {
            get { return Position.Z; }
            set { Position.Z = value; }
        }

        public float RelativeX
        {
            get { return RelativePosition.X; }
            set { RelativePosition.X = value; }
        }

        public float RelativeY
        {
            get { return RelativePosition.Y; }
            set { RelativePosition.Y = value; }
        }

        public float RelativeZ
        {
            get { return RelativePosition.Z; }
            set { RelativePosition.Z = value; }
        }

        // changeRelative: the relative values are computed so that the object stays where it is
        public void AttachTo(PositionedObject parent, bool changeRelative = false)
        {
            this.parent = parent;
            if (changeRelative)
            {
                parent.ForceUpdateDependencies();
                RelativePosition = Vector3.Transform(Position - parent.Position, Matrix.CreateRotationZ(-parent.RotationZ));
                RelativeRotationZ = RotationZ - parent.RotationZ;
            }
        }

        public void Detach()
        {
            parent = null;
        }

        public void ForceUpdateDependencies()
        {
            if (parent == null)
            {
                return;
            }
            parent.ForceUpdateDependencies();
            // Only the parent's Z rotation turns the relative position in this stub; FlatRedBall's
            // attachment uses the parent's full rotation, X and Y included.
            Position = parent.Position + Vector3.Transform(RelativePosition, Matrix.CreateRotationZ(parent.RotationZ));
            RotationZ = parent.RotationZ + RelativeRotationZ;
        }

        internal virtual void TimedUpdate(float seconds)
        {
            if (parent == null)
            {
                Position += Velocity * seconds;
            }
            RelativeRotationZ += RelativeRotationZVelocity * seconds;
        }
    }
}
