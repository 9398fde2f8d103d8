/*
 * Holds the settings for one level: terrain asset names and size, lighting, water shading,
 * enemies, position-triggered sound events and the final boss. The constructor fills every scalar,
 * string and vector field with a default, so a level file only needs to give the values it
 * changes. Ground is skipped by the content serializer and must be assigned at runtime before
 * Clear or SetGroundAttributes is called. CloneEnemies hands out copies, so the Enemies list
 * itself stays as loaded.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using TerrainSpace;
using EnemySpace;
using BossSpace;

namespace GameClasses
{
    ///--This class defines a level with all of its side elements. 
    public class LevelSettings
    {
        //Event class that triggers sounds :
        public class SoundEvent
        {
            public string soundCueName;
            public float triggerPos;
            public bool played;
            public string prompt;            

        }
        //declaration of Lists
        public List<SoundEvent> SoundEvents = new List<SoundEvent>();
        /// <summary>
        /// The base enemy list as loaded; gameplay should work on the list returned by CloneEnemies
        /// rather than on this one.
        /// </summary>
        public List<Enemy> Enemies = new List<Enemy>();
        //enemies to be loaded and cloned when you play
        public string LevelName;
        //The level body
        public string LevelHeightMapName;
        public string LevelTextureName;
        public string LevelEffectName;
        public float LevelWidth;
        public float LevelLength;
        public float LevelWaterHeight;
        
        //Lighting settings
        public Vector4 LightColor;
        public Vector3 LightPosition;
        public Vector4 AmbientLightColor;
        public float TerrainShininess;
        public float TerrainSpecularPower;


        //water Stuff
        public float WaterBumpHeight;
        public Vector2 WaterBumpSpeed;
        public Vector2 WaterTextureScale;
        public float WaterFresnelBias;
        public float WaterFresnelPower;
        public float WaterHRDMultiplier;
        public Vector4 WaterDeepWaterColor;
        public Vector4 WaterShallowWaterColor;
        public Vector4 WaterReflectionColor;
        public float WaterReflectionAmount;
        public float WaterWaterAmount;
        public float WaterWaveAmplitude;
        public float WaterWaveFrequency;
        public bool WaterActive;

        //Enemies
        public string EnemiesListName;
        //the final boss
        public Boss BossFinal;
        //the terrain
        [Microsoft.Xna.Framework.Content.ContentSerializerIgnore]
        public Terrain Ground;


        //level constructors:
        public LevelSettings()
        {
            LevelName = "";
            LevelHeightMapName = "";
            LevelTextureName = "";
            LevelEffectName = "";

            // Defaults to a 512 by 512 level, with the water plane at height 0.
            LevelWidth = 512;
            LevelLength = 512;
            LevelWaterHeight = 0.0f;

            LightColor = Vector4.One;
            LightPosition = Vector3.One;
            AmbientLightColor = Vector4.One;
            TerrainShininess = 0.1f;
            TerrainSpecularPower = 0.1f;

            WaterBumpHeight = 2.0f;
            WaterTextureScale = new Vector2(4.0f, 4.0f);
            WaterBumpSpeed = new Vector2(0.0f, 0.5f);
            WaterFresnelBias = 0.5f;
            WaterFresnelPower = 0.5f;
            WaterHRDMultiplier = 1.0f;
            WaterDeepWaterColor = Vector4.One;
            WaterShallowWaterColor = Vector4.One;
            WaterReflectionColor = Vector4.One;
            WaterReflectionAmount = 0.5f;
            WaterWaterAmount = 0.0f;
            WaterWaveAmplitude = 0.5f;
            WaterWaveFrequency = 0.1f;
            WaterActive = true;

            EnemiesListName = "";            
        }

        /// <summary>
        /// Clone all enemies so you can play without losing the base setting.
        /// </summary>
        /// <returns></returns>
        public List<Enemy> CloneEnemies()
        {
            // A new list, so adding or removing enemies during play does not change Enemies; each
            // entry is whatever the enemy's clone() returns.
            List<Enemy> tempEnemies = new List<Enemy>();
            foreach (Enemy e in Enemies)
            {
                tempEnemies.Add(e.clone());
            }
            return tempEnemies;
        }

        public void Clear()
        {
            // Ground has to be set first, or this line throws before Enemies is cleared.
            Ground.Dispose();            
            Enemies.Clear();
        }

        /// <summary>
        /// sends the information in here to the ground
        /// </summary>
        public void SetGroundAttributes()
        {
            // Copies the five lighting values into the terrain's public fields, which Terrain.Draw
            // sends to its shader each frame; call this again after changing any of them here.
            Ground.ambientLightColor = AmbientLightColor;
            Ground.lightColor = LightColor;
            Ground.lightPosition = LightPosition;
            Ground.shininess = TerrainShininess;
            Ground.specularPower = TerrainSpecularPower;
        }

    }
}
