/*
 * Reads one boss weak point from compiled content as its life, position, hit radius, type and
 * damage time, in a fixed stream order, and serves each element of the Boss weak-point list.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

using BossSpace;
namespace DogFightBuilder
{
    public class BossWeakPointContentReader : ContentTypeReader<Boss.WeakPoint>
    {
        protected override Boss.WeakPoint Read(ContentReader input, Boss.WeakPoint existingInstance)
        {
            Boss.WeakPoint weakPoint = new Boss.WeakPoint();
            weakPoint.life = input.ReadInt32();
            weakPoint.position = input.ReadVector3();
            weakPoint.radius = input.ReadSingle();
            weakPoint.type = input.ReadInt32();
            weakPoint.damageTime = input.ReadSingle();
            return weakPoint;
        }
    }
}
