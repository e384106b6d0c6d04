using System.Collections.Generic;

using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;

using StickyBump.Others;
using StickyBump.Physics;

namespace StickyBump.GameObjects.Car
{
    /// <summary>
    /// The bumper of a sticky: the pylons it collected ride on the car until they are turned in or dropped.
    /// </summary>
    public class StickyBumper
    {
        private const int maxPylons = 8;

        private BumperCar bumperCar;
        private List<Pylon> pylons;

        public int PylonCount
        {
            get { return pylons.Count; }
        }

        public StickyBumper(BumperCar bumperCar)
        {
            this.bumperCar = bumperCar;
            pylons = new List<Pylon>(maxPylons);
        }

        /// <summary>
        /// Sticks the pylon to the car where it touched; false when the bumper is full.
        /// </summary>
        public bool AttachPylon(Pylon pylon)
        {
            if (pylons.Count >= maxPylons)
                return false;

            // where the bodies touch now: the sprites' positions may be a step behind
            Body carBody = bumperCar.PhysicsBody;
            Vector2 offset = Helper.RotateVectorOverAngle(pylon.PhysicsBody.Position - carBody.Position, -carBody.Rotation);
            pylon.RelativePosition = new Vector3(offset / PhysicsManager.FLAT_REDBALL_TO_METERS, pylon.Z - bumperCar.Z);
            pylon.RelativeRotationZ = pylon.PhysicsBody.Rotation - carBody.Rotation;
            pylon.AttachTo(bumperCar);
            pylons.Add(pylon);
            return true;
        }

        public void ClearBumper()
        {
            foreach (Pylon pylon in pylons)
            {
                pylon.Detach();
                pylon.DetachFromBumper();
            }
            pylons.Clear();
        }

        public void Dispose()
        {
            ClearBumper();
        }
    }
}
