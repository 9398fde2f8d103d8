/*
 * Rebuilds a Boss from compiled XNA content by reading its fields one after another from the
 * binary stream. The three list fields are read through ReadObject, which passes each element to
 * the Emitter, Gun and WeakPoint readers in the files below.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

using BossSpace;
namespace DogFightBuilder
{
    public class BossContentReader : ContentTypeReader<Boss>
    {
        protected override Boss Read(ContentReader input, Boss existingInstance)
        {
            // The existingInstance argument is ignored, so every load yields a fresh Boss.
            Boss boss = new Boss();
            boss.meshName = input.ReadString();
            boss.emitterDefaultReload = input.ReadSingle();
            boss.emitters = input.ReadObject<List<Boss.Emitter>>();
            boss.ExplosionScale = input.ReadSingle();
            boss.guns = input.ReadObject<List<Boss.Gun>>();
            boss.mobile = input.ReadBoolean();
            boss.movingOffset = input.ReadSingle();
            boss.rotationY = input.ReadSingle();
            boss.position = input.ReadVector3();
            boss.scale = input.ReadVector3();
            boss.weakPoints = input.ReadObject<List<Boss.WeakPoint>>();
            boss.centered = input.ReadBoolean();
            return boss;
        }
    }
}
