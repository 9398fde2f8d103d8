/*
 * Draws a heightmapped terrain model and answers height queries against it. SetEnvironment must
 * run before LoadContent, because the asset path is built from the two strings it stores.
 * LoadContent reads the model's HeightMapInfo from its Tag, and GetHeight and Draw both depend on
 * that having succeeded.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using TerrainSpace;
using GameClasses;

namespace TerrainSpace
{
    public class Terrain : Microsoft.Xna.Framework.DrawableGameComponent
    {

        Model terrainMesh;
        public HeightMapInfo heightMapInfo;

        // max height of the map in pixels
        float maxHeight;
        //location of the graphics:
        string heightMapImage;
        string currentLevel;

        //Lighting, responsibility of LevelSettings
        public Vector4 lightColor = new Vector4(0.5f, 0.5f, 0.5f, 1);
        /// <summary>
        /// Defaults used until LevelSettings.SetGroundAttributes overwrites these lighting fields.
        /// </summary>
        public Vector3 lightPosition = new Vector3(200, 0, 100);
        public Vector4 ambientLightColor = new Vector4(0.5f, 0.5f, 0.5f, 1);
        public float shininess = 0.2f;
        public float specularPower = 0.5f;
        

        public Terrain(Game game) : base(game)
        {

        }

        /// <summary>
        /// pretty self explanatory
        /// </summary>
        /// <returns></returns>
        public float GetHeight(float x, float z)
        {
            // Only X and Z are read by GetHeightAndNormal, so Y is left at 0. The point must lie
            // inside the map, because the lookup also reads the next cell's corner;
            // HeightMapInfo.IsOnHeightmap can check this first.
            Vector3 tempPosition = new Vector3(x, 0, z);

            Vector3 normal = new Vector3();

            float actualHeight = 0.0f;
            heightMapInfo.GetHeightAndNormal(tempPosition, out actualHeight, out normal);

            return actualHeight;
        }

        public override void Initialize()
        {

            base.Initialize();
        }

        /// <summary>
        /// loads in the assets
        /// </summary>
        public void LoadContent()
        {
            // The level prefix and image name are joined with no separator, so any folder
            // separator has to be part of one of the two strings.
            terrainMesh = Game.Content.Load<Model>(currentLevel + this.heightMapImage);
            // The content processor stores the collision data in Tag; `as` yields null for any
            // other type, and that case is reported by the exception below.
            heightMapInfo = terrainMesh.Tag as HeightMapInfo;
            if (heightMapInfo == null)
            {
                string message = "The terrain model did not have a HeightMapInfo " +
                                 "object attached. Are you sure you are using the " +
                                 "TerrainProcessor?";
                throw new InvalidOperationException(message);
            }

            // GetMapHeight returns the map's length along Z, (rows − 1) × scale, not an elevation.
            maxHeight = heightMapInfo.GetMapHeight();


        }
        public void SetEnvironment(string CurrentLevel, string HeightMapImage)
        {
            
            currentLevel = CurrentLevel;
            heightMapImage = HeightMapImage;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {

            Matrix[] bones = new Matrix[terrainMesh.Bones.Count];
            terrainMesh.CopyAbsoluteBoneTransformsTo(bones);
            foreach (ModelMesh mesh in terrainMesh.Meshes)
            {
                foreach (Effect currentEffect in mesh.Effects)
                {
                    currentEffect.Begin(SaveStateMode.SaveState);
                    // An identity World matrix keeps the drawn mesh on the same coordinates that
                    // HeightMapInfo uses, whose origin is zero, so drawn heights match GetHeight.
                    currentEffect.Parameters["World"].SetValue(Matrix.Identity);
                    currentEffect.Parameters["View"].SetValue(GameCamera.myView);
                    currentEffect.Parameters["Projection"].SetValue(GameCamera.myProjection);
                    currentEffect.Parameters["LightPosition"].SetValue(lightPosition);
                    currentEffect.Parameters["LightColor"].SetValue(lightColor);
                    currentEffect.Parameters["AmbientLightColor"].SetValue(ambientLightColor);
                    currentEffect.Parameters["Shininess"].SetValue(shininess);
                    currentEffect.Parameters["SpecularPower"].SetValue(specularPower);
                    // A fixed -400 is sent to the shader here; maxHeight is not used for it.
                    currentEffect.Parameters["TerrainMaxHeight"].SetValue(-400);


                    currentEffect.End();

                }
                mesh.Draw();
            }
            base.Draw(gameTime);
        }

        protected override void UnloadContent()
        {
            base.UnloadContent();
        }
    }

}
