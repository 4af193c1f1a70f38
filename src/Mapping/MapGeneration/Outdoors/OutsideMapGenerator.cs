/*
 * Fills every tile of a map with outdoor terrain in one pass, driven by three Perlin functions
 * seeded from worldSeed, worldSeed + 1 and worldSeed + 2. The broad baseHeight value sorts each
 * tile into water, beach or inland. Water tiles then take a depth level from main, and inland
 * tiles choose dirt or grass from the noise band plus a Rand roll. Every tile is made visible,
 * seen and lit, and the map's visibility is recalculated only after all tiles exist.
 */
using DALROVIK.GameData;
using DALROVIK.GameData.Objects;
using DALROVIK.Instance;
using static DALROVIK.Util.DALROVIKRand;

namespace DALROVIK.Mapping.MapGeneration.Outdoors
{
    public class OutsideMapGenerator
    {
        /// <summary>
        /// Base seed. Each generation function adds its own offset to it, so the three noise fields
        /// differ from each other yet repeat for the same seed.
        /// </summary>
        private int worldSeed;

        public OutsideMapGenerator(int seed)
        {
            this.worldSeed = seed;
        }

        /// <summary>
        /// Creates a new DALROVIKMapSpace for every cell and replaces whatever was there, so
        /// MapTiles must already be sized at least Width by Height.
        /// </summary>
        public void GenerateTerrain(DALROVIKMap map)
        {
            // The whole outdoor map counts as lit, and each tile also sets Lit below.
            map.AllLit = true;

            //create three functions
            DALROVIKGenerationFunction main = new DALROVIKGenerationFunction(DALROVIKMapGenFunctionType.Perlin, worldSeed + 2);
            main.Scale = .8f; // seems a good scale for this interesting function
            main.TargetMin = 0f; // we want normalized data back
            main.TargetMax = 1f;

            // Its low scale makes this the slowest-changing field, so it shapes large areas of
            // water and land. Its output range is left at the function's own setting, and the -.5
            // and -.45 thresholds below are measured against that range.
            DALROVIKGenerationFunction baseHeight = new DALROVIKGenerationFunction(DALROVIKMapGenFunctionType.Perlin, worldSeed);
            baseHeight.Scale = .02f;

            // This mid-scale field varies faster than baseHeight and only decides the inland band
            // of a tile.
            DALROVIKGenerationFunction noise = new DALROVIKGenerationFunction(DALROVIKMapGenFunctionType.Perlin, worldSeed + 1);
            noise.Scale = .2f;

            for (int mapX = 0; mapX < map.Width; mapX++)
            {
                for (int mapY = 0; mapY < map.Height; mapY++)
                {
                    // Sampled first for every tile because it alone decides between water, beach
                    // and land.
                    float nV = baseHeight.Get2D(mapX, mapY);
                    map.MapTiles[mapX, mapY] = new DALROVIKMapSpace(map, mapX, mapY);
                    map.MapTiles[mapX, mapY].Visible = true;
                    map.MapTiles[mapX, mapY].Seen = true;
                    map.MapTiles[mapX, mapY].Lit = true;

                    if (nV < -.5f)
                    {//water, all the water!
                        map.MapTiles[mapX, mapY].TerrainTile = new Instance.DALROVIKInstanceTerrain(map,
                            LoadedData.Terrain["TERRAIN_WATER"], mapX, mapY);

                        // and an extra layer for deepness?
                        float depth = main.Get2D(mapX, mapY);
                        // Buckets depth into ten steps of .1, so Data is the tenths digit clamped
                        // to 0..9. For example, depth .37 gives 3, depth .95 gives 9, and anything
                        // under .1 gives 0.
                        if (depth < .1f)
                            map.MapTiles[mapX, mapY].TerrainTile.Data = 0;
                        else if (depth < .2f)
                            map.MapTiles[mapX, mapY].TerrainTile.Data = 1;
                        else if (depth < .3f)
                            map.MapTiles[mapX, mapY].TerrainTile.Data = 2;
                        else if (depth < .4f)
                            map.MapTiles[mapX, mapY].TerrainTile.Data = 3;
                        else if (depth < .5f)
                            map.MapTiles[mapX, mapY].TerrainTile.Data = 4;
                        else if (depth < .6f)
                            map.MapTiles[mapX, mapY].TerrainTile.Data = 5;
                        else if (depth < .7f)
                            map.MapTiles[mapX, mapY].TerrainTile.Data = 6;
                        else if (depth < .8f)
                            map.MapTiles[mapX, mapY].TerrainTile.Data = 7;
                        else if (depth < .9f)
                            map.MapTiles[mapX, mapY].TerrainTile.Data = 8;
                        else
                            map.MapTiles[mapX, mapY].TerrainTile.Data = 9;
                    }
                    else if (nV < -.45f)//beach
                    {
                        // A thin ring: only nV in [-.5, -.45) lands here, so beaches hug the edge
                        // of the water. For example, nV -.47 is beach and nV -.44 is land.
                        map.MapTiles[mapX, mapY].TerrainTile = new DALROVIKInstanceTerrain(map, LoadedData.Terrain["TERRAIN_DIRT"], mapX, mapY);
                    }
                    else
                    {
                        // Inland tiles split into three bands by noiseV: below -.5, from -.5 up to
                        // .5, and .5 or more. Within each band a Rand roll picks the terrain type,
                        // so these choices come from Rand and not from the seeded functions.
                        float noiseV = noise.Get2D(mapX, mapY);
                        if (noiseV < -.5f)
                        {
                            if (Rand.Between(0, 10) < 5)
                            {
                                map.MapTiles[mapX, mapY].TerrainTile = new DALROVIKInstanceTerrain(map,
                                    LoadedData.Terrain["TERRAIN_DIRT"], mapX, mapY);
                            }
                            else
                            {
                                map.MapTiles[mapX, mapY].TerrainTile = new DALROVIKInstanceTerrain(map,
                                    LoadedData.Terrain["TERRAIN_GRASS"], mapX, mapY);
                            }
                        }
                        else if (noiseV < .5f)
                        {
                            if (Rand.Between(0, 10) < 5)
                            {
                                map.MapTiles[mapX, mapY].TerrainTile = new DALROVIKInstanceTerrain(map,
                                    LoadedData.Terrain["TERRAIN_GRASS"], mapX, mapY);
                            }
                            else
                            {
                                map.MapTiles[mapX, mapY].TerrainTile = new DALROVIKInstanceTerrain(map,
                                    LoadedData.Terrain["TERRAIN_TALL_GRASS"], mapX, mapY);
                                map.MapTiles[mapX, mapY].TerrainTile = new DALROVIKInstanceTerrain(map,
                                    LoadedData.Terrain["TERRAIN_GRASS"], mapX, mapY);
                            }
                        }
                        else
                        {
                            if (Rand.Between(0, 10) < 5)
                            {
                                map.MapTiles[mapX, mapY].TerrainTile = new DALROVIKInstanceTerrain(map,
                                    LoadedData.Terrain["TERRAIN_DIRT"], mapX, mapY);
                            }
                            else
                            {
                                if (Rand.Between(0, 10) < 5)
                                {
                                    map.MapTiles[mapX, mapY].TerrainTile = new DALROVIKInstanceTerrain(map,
                                        LoadedData.Terrain["TERRAIN_TALL_GRASS"], mapX, mapY);
                                    map.MapTiles[mapX, mapY].TerrainTile = new DALROVIKInstanceTerrain(map,
                                        LoadedData.Terrain["TERRAIN_GRASS"], mapX, mapY);
                                }
                                else
                                {
                                    map.MapTiles[mapX, mapY].TerrainTile = new DALROVIKInstanceTerrain(map,
                                        LoadedData.Terrain["TERRAIN_GRASS"], mapX, mapY);
                                }
                            }
                        }
                    }
                }
            }

            // Runs once, after both loops, so that every tile's terrain is already in place when
            // visibility is worked out.
            map.CalcVisibility();
        }
    }
}
