/*
 * Builds level settings and their sound events from compiled content by reading fields in a fixed
 * sequence, so the order of reads is the binary layout and moving one read shifts every later
 * field. LevelContentReader reads scalar, vector and string fields first, then hands the nested
 * sound event list, enemy list and final boss to ReadObject. ReadObject selects the registered
 * reader for each type, so each SoundEvent element is decoded by SoundEventContentReader. That
 * reader sets every event to unplayed on load.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

using GameClasses;

namespace DogFightBuilder
{
	public class LevelContentReader : ContentTypeReader<LevelSettings>
	{
		/// <summary>
		/// existingInstance is ignored; each call returns a freshly built LevelSettings.
		/// </summary>
		protected override LevelSettings Read(ContentReader input, LevelSettings existingInstance)
		{
			LevelSettings Settings = new LevelSettings();

			Settings.LevelName = input.ReadString();
			Settings.LevelHeightMapName = input.ReadString();
			Settings.LevelTextureName = input.ReadString();
			Settings.LevelEffectName = input.ReadString();
			Settings.LevelWidth = input.ReadSingle();
			Settings.LevelLength = input.ReadSingle();
			Settings.LevelWaterHeight = input.ReadSingle();
			Settings.LightColor = input.ReadVector4();
			Settings.LightPosition = input.ReadVector3();
			Settings.AmbientLightColor = input.ReadVector4();
			Settings.TerrainShininess = input.ReadSingle();
			Settings.TerrainSpecularPower = input.ReadSingle();
			Settings.WaterBumpHeight = input.ReadSingle();
			Settings.WaterBumpSpeed = input.ReadVector2();
			Settings.WaterTextureScale = input.ReadVector2();
			Settings.WaterFresnelBias = input.ReadSingle();
			Settings.WaterFresnelPower = input.ReadSingle();
			Settings.WaterHRDMultiplier = input.ReadSingle();
			Settings.WaterDeepWaterColor = input.ReadVector4();
			Settings.WaterShallowWaterColor = input.ReadVector4();
			Settings.WaterReflectionColor = input.ReadVector4();
			Settings.WaterReflectionAmount = input.ReadSingle();
			Settings.WaterWaterAmount = input.ReadSingle();
			Settings.WaterWaveAmplitude = input.ReadSingle();
			Settings.WaterWaveFrequency = input.ReadSingle();
			Settings.WaterActive = input.ReadBoolean();

			Settings.EnemiesListName = input.ReadString();
			// The list's elements are read one by one through SoundEventContentReader below.
			Settings.SoundEvents = input.ReadObject<System.Collections.Generic.List<LevelSettings.SoundEvent>>();

			Settings.Enemies = input.ReadObject<System.Collections.Generic.List<EnemySpace.Enemy>>();


			// The boss is read last, so it sits after the enemy list in the stream.
			Settings.BossFinal = input.ReadObject<BossSpace.Boss>();


			return Settings;
		}
	}
	public class SoundEventContentReader : ContentTypeReader<LevelSettings.SoundEvent>
	{
		protected override LevelSettings.SoundEvent Read(Microsoft.Xna.Framework.Content.ContentReader input, LevelSettings.SoundEvent existingInstance)
		{
			LevelSettings.SoundEvent result = new LevelSettings.SoundEvent();
			result.soundCueName = input.ReadString();
			result.triggerPos = input.ReadSingle();
			// The stored boolean is read only to move the stream past it; its value is discarded.
			input.ReadBoolean();
			// Played is always reset, so a reloaded level triggers every sound event again.
			result.played = false;
			result.prompt = input.ReadString();
			return result;
		}
	}
}
