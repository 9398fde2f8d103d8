using System;
using Microsoft.Xna.Framework;

namespace TerrainSpace
{
    /// <summary>
    /// Height and normal lookup over a grid of samples spaced terrainScale apart, with the grid's
    /// corner at heightmapPosition.
    /// </summary>
    public class HeightMapInfo
    {
        #region Fields

        float terrainScale;
        public float heightmapWidth, heightmapHeight;
        float[,] heights;
        Vector3[,] normals;
        Vector3 heightmapPosition;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructs a new heightmap collision info object.
        /// </summary>
        public HeightMapInfo(float[,] heights, Vector3[,] normals, float terrainScale)
        {
            if (heights == null)
            {
                throw new ArgumentNullException("heights");
            }

            if (normals == null)
            {
                throw new ArgumentNullException("normals");
            }

            this.terrainScale = terrainScale;
            this.heights = heights;
            this.normals = normals;

            // World extent is one less than the sample count times the spacing: 5 samples at scale
            // 10 span 40 units.
            heightmapWidth = (heights.GetLength(0) - 1) * terrainScale;
            heightmapHeight = (heights.GetLength(1) - 1) * terrainScale;

            // The grid corner sits at the world origin, and every lookup subtracts it first.
            heightmapPosition = Vector3.Zero;
        }


        #endregion

        #region Public Methods


        /// <summary>
        /// Checks whether the specified x and z coordinates are
        /// within the boundaries of the heightmap.
        /// </summary>
        public bool IsOnHeightmap(Vector3 position)
        {
            // The bounds are strict, so a point exactly on an edge line counts as off the map.
            Vector3 positionOnHeightmap = position - heightmapPosition;

            return (positionOnHeightmap.X > 0) && (positionOnHeightmap.X < heightmapWidth) &&
                (positionOnHeightmap.Z > 0) && (positionOnHeightmap.Z < heightmapHeight);
        }

        /// <summary>
        /// Calculates the height of the heightmap at the specified
        /// x and z position. Uses bilinear interpolation to
        /// smooth the returned height between data points. Stores
        /// the normal at the specified point in the corresponding out parameter.
        /// </summary>
        public void GetHeightAndNormal(Vector3 position, out float height, out Vector3 normal)
        {
            // Translate the position where the character is to the terrain space
            Vector3 positionOnHeightmap = position - heightmapPosition;

            // get the index of the corner of the cell we are in.
            int cellX = (int)(positionOnHeightmap.X / terrainScale);
            // Casting truncates, and the lookups below read cellX + 1 and cellZ + 1, so the
            // position must pass IsOnHeightmap first or the array index goes out of range.
            int cellZ = (int)(positionOnHeightmap.Z / terrainScale);

            // get the fractional position of the point, within the "cell" (read: position offset from the cell's 'origin')
            //then, divide by the scale we set, so it gives us a number from 0 to 1. 0 being the start of the cell, 1 being the end. In between can be anywhere.
            float xFactor = (positionOnHeightmap.X % terrainScale) / terrainScale;
            // Example: X = 25 at scale 10 gives cell 2 and factor 0.5, halfway between samples 2
            // and 3.
            float zFactor = (positionOnHeightmap.Z % terrainScale) / terrainScale;

            // get the height:
            float heightTopEdge = MathHelper.Lerp(heights[cellX, cellZ], heights[cellX + 1, cellZ], xFactor);
            float heightBottomEdge = MathHelper.Lerp(heights[cellX, cellZ + 1], heights[cellX + 1,
            cellZ + 1], xFactor);
            // Blend along X on both Z edges of the cell, then blend those two results along Z.
            height = MathHelper.Lerp(heightTopEdge, heightBottomEdge, zFactor);

            // get the normal:
            Vector3 normalTopEdge = Vector3.Lerp(normals[cellX, cellZ], normals[cellX + 1,
            cellZ], xFactor);
            Vector3 normalBottomEdge = Vector3.Lerp(normals[cellX, cellZ + 1],
            normals[cellX + 1, cellZ + 1], xFactor);
            normal = Vector3.Lerp(normalTopEdge, normalBottomEdge, zFactor);
            // Blending two unit normals yields a shorter vector between samples, so it is brought
            // back to unit length.
            normal.Normalize();
        }

        public float GetMapHeight() { return heightmapHeight; }
        public float GetMapWidth() { return heightmapWidth; }

        public float GetHighestPoint()
        {
            // The running maximum starts at zero, so a map whose samples are all below zero
            // reports 0.
            float high = 0.0f;
            for (int i = 0; i < heights.GetLength(0); i++)
            {
                for (int j = 0; j < heights.GetLength(1); j++)
                {
                    if (heights[i, j] > high)
                        high = heights[i, j];
                }
            }
            return high;
        }

        #endregion
    }
}
