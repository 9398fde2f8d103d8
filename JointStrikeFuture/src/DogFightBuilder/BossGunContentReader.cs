/*
 * Reads one boss gun from compiled content field by field, and is used for each element of the
 * Boss gun list.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

using BossSpace;
namespace DogFightBuilder
{
    public class BossGunContentReader : ContentTypeReader<Boss.Gun>
    {
        protected override Boss.Gun Read(ContentReader input, Boss.Gun existingInstance)
        {
            Boss.Gun gun = new Boss.Gun();
            // The reads must follow the exact order and types in which the gun was written,
            // because a swapped or missing field shifts every later value.
            gun.burstFire = input.ReadInt32();
            gun.burstPause = input.ReadInt32();
            gun.direction = input.ReadVector3();
            gun.life = input.ReadInt32();
            gun.position = input.ReadVector3();
            gun.power = input.ReadInt32();
            gun.radius = input.ReadSingle();
            gun.reloadDefaultTime = input.ReadSingle();
            gun.reloadTimer = input.ReadSingle();
            gun.type = input.ReadInt32();
            gun.fireCounter = input.ReadInt32();
            gun.aimAtPlayer = input.ReadBoolean();
            return gun;
        }
    }
}
