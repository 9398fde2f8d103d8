using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace TerrainSpace
{
    /// <summary>
    /// This class will be instantiated by the XNA Framework Content
    /// Pipeline to read the specialized data type that we have
    /// defined.
    /// </summary>
    public class HeightMapInfoReader : ContentTypeReader<HeightMapInfo>
    {
        /// <summary>
        /// existingInstance is ignored; a new HeightMapInfo is always built.
        /// </summary>
        protected override HeightMapInfo Read(ContentReader input,
       HeightMapInfo existingInstance)
        {
            // Values are read in the order they were serialized, so reordering these reads without
            // matching the writer shifts every later value.
            float terrainScale = input.ReadSingle();
            int width = input.ReadInt32();
            int height = input.ReadInt32();

            float[,] heights = new float[width, height];
            Vector3[,] normals = new Vector3[width, height];

            // All heights come first, x outer and z inner, then all normals in the same order.
            for (int x = 0; x < width; x++)
            {
                for (int z = 0; z < height; z++)
                {
                    heights[x, z] = input.ReadSingle();
                }
            }
            for (int x = 0; x < width; x++)
            {
                for (int z = 0; z < height; z++)
                {
                    normals[x, z] = input.ReadVector3();
                }
            }

            return new HeightMapInfo(heights, normals, terrainScale);
        }
    }
}
