/*
 * Lists the collision shapes a splination object can choose from, or None.
 */
namespace GSD.Roads.Splination
{
    public enum CollisionTypeEnum
    {
        None,
        SimpleMeshTriangle,
        SimpleMeshTrapezoid,
        MeshCollision,
        BoxCollision
    };
}
