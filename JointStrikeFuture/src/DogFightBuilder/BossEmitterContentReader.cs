/*
 * Reads one boss emitter from compiled content as position, reload time and direction, in that
 * fixed order, and serves each element of the Boss emitter list.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

using BossSpace;
namespace DogFightBuilder
{
    public class BossEmitterContentReader : ContentTypeReader<Boss.Emitter>
    {
        protected override Boss.Emitter Read(ContentReader input, Boss.Emitter existingInstance)
        {
            Boss.Emitter emitter = new Boss.Emitter();
            emitter.position = input.ReadVector3();
            emitter.reload = input.ReadSingle();
            emitter.direction = input.ReadVector3();
            return emitter;
        }
    }
}
