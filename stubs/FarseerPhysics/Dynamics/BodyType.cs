// Stands in for Farseer Physics 3.3: how a body moves.
namespace FarseerPhysics.Dynamics
{
    public enum BodyType
    {
        Static,
        Kinematic,
        Dynamic
    }
}
