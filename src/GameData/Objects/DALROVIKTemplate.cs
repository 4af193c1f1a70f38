/*
 * One template of the template sheet: the cell at (X, Y), counted in templates. Compile turns the
 * cell's pixels into map spaces of a small map of its own, each pixel colour giving the terrain
 * named for it in LoadedData.TemplateColors.
 */
using System.Drawing;
using DALROVIK.Instance;
using DALROVIK.Mapping;

namespace DALROVIK.GameData.Objects
{
    public class DALROVIKTemplate
    {
        private int cellX;
        private int cellY;

        public DALROVIKMapSpace[,] MapSpaces { get; private set; }

        public DALROVIKTemplate(int x, int y)
        {
            this.cellX = x;
            this.cellY = y;
        }

        public void Compile(Bitmap templates, int width, int height)
        {
            DALROVIKMap map = new DALROVIKMap(width, height);
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    Color pixel = templates.GetPixel(cellX * width + x, cellY * height + y);
                    string terrain = LoadedData.TemplateColors[pixel.ToArgb()];
                    map.MapTiles[x, y].TerrainTile = new DALROVIKInstanceTerrain(map, LoadedData.Terrain[terrain], x, y);
                }
            }
            this.MapSpaces = map.MapTiles;
        }
    }
}
