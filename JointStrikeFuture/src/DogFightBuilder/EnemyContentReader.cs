/*
 * Rebuilds an enemy from compiled content by reading its settings in a fixed order that must match
 * how they were stored. It returns a new Enemy each time rather than reusing existingInstance.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace DogFightBuilder
{
    public class EnemyContentReader : ContentTypeReader<EnemySpace.Enemy>
    {
        protected override EnemySpace.Enemy Read(ContentReader input, EnemySpace.Enemy existingInstance)
        {
            EnemySpace.Enemy enemy = new EnemySpace.Enemy();
            enemy.Size = input.ReadSingle();
            // Position and Orientation go through ReadObject rather than a raw read such as
            // ReadVector3, so their stored form carries the content pipeline's object framing.
            enemy.Position = input.ReadObject<Vector3>();
            enemy.Orientation = input.ReadObject<Matrix>();
            enemy.ModelName = input.ReadString();
            // Both path curves are read through ReadObject, each as a separate object in the
            // stream.
            enemy.PathXZ = input.ReadObject<Curve>();
            enemy.PathYZ = input.ReadObject<Curve>();
            enemy.Stationary = input.ReadBoolean();
            enemy.Airborne = input.ReadBoolean();
            enemy.AimForward = input.ReadBoolean();
            enemy.ShootTimer = input.ReadSingle();
            enemy.Life = input.ReadInt32();
            enemy.PropBool = input.ReadBoolean();
            enemy.PointForward = input.ReadBoolean();
            enemy.ConcurrentShots = input.ReadInt32();
            enemy.Speed = input.ReadInt32();
            enemy.ShotType = input.ReadInt32();
            enemy.PulseFireCounter = input.ReadInt32();
            enemy.PulseCeaseFireCounter = input.ReadInt32();
            enemy.Affinity = input.ReadInt32();
            enemy.ExpellPowerUp = input.ReadBoolean();
            return enemy;
        }
    }
}
