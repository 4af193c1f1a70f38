/*
 * Builds one generated planet from a seed string. Generate draws a color scheme and a planet type
 * from a seeded random source, then registers terrain, plant and creature definitions under fixed
 * ids in the shared LoadedData tables and keeps those ids in public fields. GenerateTerrain(map)
 * then fills a map from Perlin noise layers seeded from the same planet seed, placing the
 * registered terrain and plants. Unload removes every registered id again. Generate must run
 * before GenerateTerrain(map), because the map pass reads the planet type, the water choice and
 * the recorded ids, and every random choice comes from one DALROVIKRandom, so the order of draws
 * decides the result for a seed.
 */
using DALROVIK.Mapping;
using DALROVIK.Mapping.MapGeneration;
using DALROVIK.Util;
using DALROVIK.Probe.PlanetDefs;
using System;
using System.Collections.Generic;
using System.Linq;
using DALROVIK.GameData.Sprites;
using DALROVIK.GameData;
using DALROVIK.GameData.Objects;
using DALROVIK.Instance;

namespace DALROVIK.Probe.Map
{
    /// <summary>
    /// Holds the generated definitions for one planet and the state the map pass needs to place
    /// them.
    /// </summary>
    internal class PlanetDefinition
    {
        /// <summary>
        /// The seed that rand starts from, and the base for the noise layers in
        /// GenerateTerrain(map), which add offsets 0 to 5 so each layer differs but repeats for the
        /// same seed.
        /// </summary>
        private int planetSeed;
        /// <summary>
        /// Shared by every generation step and never reseeded after construction, so each draw
        /// shifts all later ones; adding, removing or reordering a draw changes what an existing
        /// seed produces.
        /// </summary>
        private DALROVIKRandom rand;
        public DALROVIKRandom Rand { get { return rand; } }

        List<string> animalGlyphs = new List<string>();
        /// <summary>
        /// GeneratePlants removes shrub and tree colors from this scheme as it hands them out, so
        /// each color is used at most once per planet.
        /// </summary>
        private PlanetColorScheme colorScheme;
        private PlanetType planetType;

        /// <summary>
        /// Set by GenerateTerrain(): when true, low ground becomes ALIEN_WATER and the
        /// rock-interior pass in GenerateTerrain(map) is skipped.
        /// </summary>
        private bool waterOnWorld;
        /// <summary>
        /// Ids of definitions this planet added to LoadedData. Terrain is the floor tile, Plants
        /// the single grass structure, and Walls holds either the water id or the rock and space
        /// ids.
        /// </summary>
        public string Terrain, Plants;
        public List<string> Walls, Shrubs, Trees;
        public string Vermin, LargeAnimal;

        /// <summary>
        /// Ids of the four hominoid mob definitions registered by GenerateAnimals.
        /// </summary>
        public string Child, Civilian, Scientist, Soldier;

        /******************************
        * Constructor(s)              *
        ******************************/

        public PlanetDefinition(string seed)
        {
            // An empty seed gives a fresh random planet; any other string is turned into the seed
            // with GetHashCode.
            if (seed == "") { planetSeed = DALROVIKRand.Rand.Next(Int32.MinValue, Int32.MaxValue); }
            else { planetSeed = seed.GetHashCode(); }
            // All later draws in Generate, GenerateAnimals and the plant placement in
            // GenerateTerrain(map) come from this one instance.
            rand = new DALROVIKRandom(planetSeed);

            // Ids and lists start empty; Generate fills them as it registers definitions.
            Terrain = "";
            Walls = new List<string>();
            Plants = "";
            Shrubs = new List<string>();
            Trees = new List<string>();
            Vermin = "";
            LargeAnimal = "";

            Child = "";
            Civilian = "";
            Scientist = "";
            Soldier = "";
        }

        /// <summary>
        /// Removes from the shared LoadedData tables each id this planet recorded: floor and wall
        /// ids from Terrain, grass, shrubs and trees from Structures, and the six mobs from Mobs.
        /// The ids are fixed strings, so this has to run before another planet registers the same
        /// ids.
        /// </summary>
        public void Unload()
        {
            LoadedData.Terrain.Remove(Terrain);
            LoadedData.Structures.Remove(Plants);
            foreach(string s in Walls) { LoadedData.Terrain.Remove(s); }
            foreach(string s in Shrubs) { LoadedData.Structures.Remove(s); }
            foreach(string s in Trees) { LoadedData.Structures.Remove(s); }
            LoadedData.Mobs.Remove(Vermin);
            LoadedData.Mobs.Remove(LargeAnimal);

            LoadedData.Mobs.Remove(Child);
            LoadedData.Mobs.Remove(Civilian);
            LoadedData.Mobs.Remove(Scientist);
            LoadedData.Mobs.Remove(Soldier);
        }

        /******************************
        * Primary Function(s)         *
        ******************************/

        public void Generate()
        {
            // Picks one scheme by index from PlanetData.ColorSchemes; the RemoveAt calls in
            // GeneratePlants act on the Clone() result kept here.
            colorScheme = PlanetData.ColorSchemes[rand.Index(PlanetData.ColorSchemes.Count)].Clone();
            if (DALROVIKEngine.DebugMode) { System.Console.WriteLine(colorScheme.ColorSchemeName); }

            // The numeric draw is cast to PlanetType; the switches below handle Lush, Water and
            // Desert by name.
            planetType = (PlanetType)rand.Between(0, 2);
            if (DALROVIKEngine.DebugMode) { System.Console.WriteLine(planetType.ToString()); }

            // Order matters: GenerateTerrain sets waterOnWorld and the floor id, GeneratePlants
            // takes colors out of the scheme, and each step advances rand for the next.
            GenerateTerrain();
            GeneratePlants();
            GenerateAnimals();
        }

        private void GenerateTerrain()
        {
            waterOnWorld = false;
            string glyph = " ";
            string color = colorScheme.TerrainColor.ToHex();

            // Lush worlds get water on a coin flip, Water worlds always, and any other type,
            // Desert included, keeps waterOnWorld false.
            switch (planetType)
            {
                case PlanetType.Lush:
                    {
                        waterOnWorld = rand.CoinFlip();
                        break;
                    }
                case PlanetType.Water:
                    {
                        waterOnWorld = true;
                        break;
                    }
            }

            if (waterOnWorld)
            {
                // Water is Solid yet Transparent and is stored in Walls, so it takes the place of
                // rock on low ground.
                PlanetTerrainDefinition water = new PlanetTerrainDefinition();
                water.Id = "ALIEN_WATER";
                water.Name = "Alien Water";
                water.Description = "A liquid substance not unlike water.  It may get you wet, or it may get you.";
                water.Transparent = true;
                water.Solid = true;
                water.SpriteMode = DALROVIKSpriteMode.Multi;

                // Three shades: the scheme's water color, then that color lerped 90% of the way
                // toward white and 90% toward black.
                List<string> colors = new List<string>();
                colors.Add(colorScheme.WaterColor.ToHex());
                colors.Add(DALROVIKColor.Lerp(colorScheme.WaterColor, DALROVIKColor.White, 0.9f).ToHex());
                colors.Add(DALROVIKColor.Lerp(colorScheme.WaterColor, DALROVIKColor.Black, 0.9f).ToHex());

                glyph = "APPROXIMATE";

                // Ten frames keyed 0 to 9, in the pattern base, base, light, light, light, base,
                // dark, dark, dark, dark; GenerateTerrain(map) stores a noise bucket from 0 to 9
                // in each water tile's Data, the same keys.
                water.Frames.Add(0, new DALROVIKSpriteFrame(glyph, colors[0], "#FF000000"));
                water.Frames.Add(1, new DALROVIKSpriteFrame(glyph, colors[0], "#FF000000"));
                water.Frames.Add(2, new DALROVIKSpriteFrame(glyph, colors[1], "#FF000000"));
                water.Frames.Add(3, new DALROVIKSpriteFrame(glyph, colors[1], "#FF000000"));
                water.Frames.Add(4, new DALROVIKSpriteFrame(glyph, colors[1], "#FF000000"));
                water.Frames.Add(5, new DALROVIKSpriteFrame(glyph, colors[0], "#FF000000"));
                water.Frames.Add(6, new DALROVIKSpriteFrame(glyph, colors[2], "#FF000000"));
                water.Frames.Add(7, new DALROVIKSpriteFrame(glyph, colors[2], "#FF000000"));
                water.Frames.Add(8, new DALROVIKSpriteFrame(glyph, colors[2], "#FF000000"));
                water.Frames.Add(9, new DALROVIKSpriteFrame(glyph, colors[2], "#FF000000"));

                LoadedData.Terrain.Add(water.Id, water);
                Walls.Add(water.Id);
            }
            else
            {
                // Without water, low ground becomes rock: ALIEN_WALL drawn as '#' in the terrain
                // color, plus ALIEN_SPACE, a black blank tile that GenerateTerrain(map) puts in
                // place of rock enclosed on all four sides.
                PlanetTerrainDefinition wall = new PlanetTerrainDefinition();
                wall.Id = "ALIEN_WALL";
                wall.Name = "Alien Rock";
                wall.Description = "A wall of alien rock.";
                wall.Transparent = false;
                wall.Solid = true;
                wall.SpriteMode = DALROVIKSpriteMode.Single;

                glyph = "#";

                wall.Frames.Add(0, new DALROVIKSpriteFrame(glyph, color, "#FF000000"));
                LoadedData.Terrain.Add(wall.Id, wall);
                Walls.Add(wall.Id);

                wall = new PlanetTerrainDefinition();
                wall.Id = "ALIEN_SPACE";
                wall.Name = "Unknown";
                wall.Description = "Assuming it's more alien rock...";
                wall.Transparent = false;
                wall.Solid = true;
                wall.SpriteMode = DALROVIKSpriteMode.Single;

                glyph = "BLANK";

                wall.Frames.Add(0, new DALROVIKSpriteFrame(glyph, DALROVIKColor.Black.ToHex(), "#FF000000"));
                LoadedData.Terrain.Add(wall.Id, wall);
                Walls.Add(wall.Id);
            }

            // The floor is registered on every planet whatever its type; its id goes into Terrain,
            // which the map pass uses for all ground above the height cutoff.
            PlanetTerrainDefinition floor = new PlanetTerrainDefinition();
            floor.Id = "ALIEN_DIRT";
            floor.Name = "Alien Dirt";
            floor.Description = "This is alien and dirty alien dirt.";
            floor.Transparent = true;
            floor.Solid = false;
            floor.SpriteMode = DALROVIKSpriteMode.Single;

            glyph = ".";

            floor.Frames.Add(0, new DALROVIKSpriteFrame(glyph, colorScheme.TerrainColor.ToHex(), "#FF000000"));
            floor.DeadFrame = new DALROVIKSpriteFrame(".", DALROVIKColor.DarkGrey.ToHex(), "#FF000000");
            LoadedData.Terrain.Add(floor.Id, floor);
            Terrain = floor.Id;
        }

        private void GeneratePlants()
        {
            List<string> glyphs = new List<string>();
            glyphs.Add(".");
            glyphs.Add(",");
            glyphs.Add("'");
            glyphs.Add("`");

            int count = rand.Between(2, 4);

            string glyph = " ";

            // One grass structure per planet, drawn as ',' in the grass color with health 5 and a
            // grey '.' once dead; its id in Plants is the fallback plant in the map pass.
            PlanetPlantDefinition grass = new PlanetPlantDefinition();
            grass.Solid = false;
            grass.Id = "ALIEN_GRASS";
            grass.Name = "Alien Grass";
            grass.Description = "Alien grass grows up from this alien soil";
            grass.Transparent = true;
            grass.Solid = false;
            grass.SpriteMode = DALROVIKSpriteMode.Single;

            glyph = ",";

            grass.TakesDamage = true;
            grass.MaxHealth = 5;

            grass.DeadFrame = new DALROVIKSpriteFrame(".", DALROVIKColor.DarkGrey.ToHex(), "#FF000000");
            grass.Frames.Add(0, new DALROVIKSpriteFrame(glyph, colorScheme.GrassColor.ToHex(), "#FF000000"));

            LoadedData.Structures.Add(grass.Id, grass);

            Plants = grass.Id;

            // Shrub glyphs; the loop indexes glyphs[i], so the shrub count must not exceed the two
            // entries here.
            glyphs.Clear();
            glyphs.Add(":");
            glyphs.Add(";");

            count = rand.Between(1, 2);

            for (int i = 0; i < count; i++)
            {
                PlanetPlantDefinition shrub = new PlanetPlantDefinition();
                shrub.Id = "ALIEN_SHRUB" + i.ToString();
                shrub.Name = "Alien Shrubbery";
                shrub.Description = "Alien enough, but not large enough to be an alien tree.";
                shrub.Transparent = true;
                shrub.Solid = true;
                shrub.SpriteMode = DALROVIKSpriteMode.Single;
                glyph = glyphs[i];

                // Each shrub takes a random scheme color and removes it, so two shrubs never share
                // one; ShrubColors needs at least count entries.
                int index = rand.Index(colorScheme.ShrubColors.Count);
                shrub.Frames.Add(0, new DALROVIKSpriteFrame(glyph, colorScheme.ShrubColors[index].ToHex(), "#FF000000"));
                colorScheme.ShrubColors.RemoveAt(index);

                shrub.TakesDamage = true;
                shrub.MaxHealth = 5;

                shrub.DeadFrame = new DALROVIKSpriteFrame(",", DALROVIKColor.DarkGrey.ToHex(), "#FF000000");

                LoadedData.Structures.Add(shrub.Id, shrub);
                Shrubs.Add(shrub.Id);
            }

            glyphs.Clear();
            glyphs.Add("CLUB");
            glyphs.Add("SPADE");
            glyphs.Add("ARROW_UP");
            glyphs.Add("YEN");

            // Tree count by type: Lush 2 to 4, Water 1 to 3, Desert exactly 1. A type not listed
            // keeps the shrub count from above.
            switch (planetType)
            {
                case PlanetType.Lush:
                    {
                        count = rand.Between(2,4);
                        break;
                    }
                case PlanetType.Water:
                    {
                        count = rand.Between(1,3);
                        break;
                    }
                case PlanetType.Desert:
                    {
                        count = 1;
                        break;
                    }
            }

            
            for (int j = 0; j < count; j++)
            {
                PlanetPlantDefinition tree = new PlanetPlantDefinition();
                tree.Id = "ALIEN_TREE" + j.ToString();
                tree.Name = "Alien Tree";
                tree.Description = "If it falls and no one is on the planet...  Does it make a sound?";
                tree.Transparent = false;
                tree.Solid = true;
                tree.SpriteMode = DALROVIKSpriteMode.Single;

                // Two draws: rand.Index gives a bound below the list size and Between picks from
                // zero up to it, so earlier glyphs in the list come up more often. Removing the
                // pick keeps tree glyphs distinct, which needs count to stay at most four.
                int index = rand.Between(0, rand.Index(glyphs.Count));
                glyph = glyphs[index];
                glyphs.RemoveAt(index);

                tree.TakesDamage = true;
                tree.MaxHealth = 15;

                tree.DeadFrame = new DALROVIKSpriteFrame("-", DALROVIKColor.DarkGrey.ToHex(), "#FF000000");
                // Tree colors are drawn and removed the same way as shrub colors, so TreeColors
                // needs at least count entries.
                index = rand.Index(colorScheme.TreeColors.Count);
                tree.Frames.Add(0, new DALROVIKSpriteFrame(glyph, colorScheme.TreeColors[index].ToHex(), "#FF000000"));
                colorScheme.TreeColors.RemoveAt(index);

                LoadedData.Structures.Add(tree.Id, tree);
                Trees.Add(tree.Id);
            }
        }

        /// <summary>
        /// Rebuilds every tile of map for this planet. Terrain comes only from noise layers seeded
        /// from planetSeed, so it repeats for the same seed, while plant placement draws from the
        /// shared rand and so also depends on how many draws came before this call. Needs Generate
        /// first, as it looks up ALIEN_WATER or ALIEN_WALL, the floor id and the Trees and Shrubs
        /// lists, and indexes Trees and Shrubs, which must not be empty.
        /// </summary>
        public void GenerateTerrain(DALROVIKMap map)
        {
            map.AllLit = false;
            map.Clear();

            // Height layer; a tile whose value falls below wallRate becomes water or rock,
            // otherwise floor.
            DALROVIKGenerationFunction heightMap = new DALROVIKGenerationFunction(DALROVIKMapGenFunctionType.Perlin, planetSeed);
            heightMap.Scale = 0.04f;

            // Mapped to 0 to 1 and read only on water tiles, where it picks the frame bucket
            // stored in Data.
            DALROVIKGenerationFunction randomFuncA = new DALROVIKGenerationFunction(DALROVIKMapGenFunctionType.Perlin, planetSeed + 1);
            randomFuncA.Scale = 0.6f;
            randomFuncA.TargetMin = 0.0f;
            randomFuncA.TargetMax = 1.0f;

            DALROVIKGenerationFunction randomFuncB = new DALROVIKGenerationFunction(DALROVIKMapGenFunctionType.Perlin, planetSeed + 2);
            randomFuncB.Scale = 0.05f;
            randomFuncB.TargetMin = 0.0f;
            randomFuncB.TargetMax = 1.0f;

            // plantFloorRate is the randomFuncC threshold under which a floor tile is a plant
            // candidate; rarePlantRate is the argument to that tile's OneIn gate. These defaults
            // last only for a type the switch does not name.
            float plantFloorRate = 0.5f;
            int rarePlantRate = 10;

            switch (planetType)
            {
                case PlanetType.Desert:
                    {
                        randomFuncB.Scale = 3f;
                        plantFloorRate = 0.1f;
                        rarePlantRate = 2;
                        break;
                    }
                case PlanetType.Lush:
                    {
                        randomFuncB.Scale = 0.02f;
                        plantFloorRate = 0.7f;
                        rarePlantRate = 2;
                        break;
                    }
                case PlanetType.Water:
                    {
                        randomFuncB.Scale = 0.7f;
                        plantFloorRate = 0.5f;
                        rarePlantRate = 4;
                        break;
                    }
            }

            // Mapped to 0 to 1 and compared with plantFloorRate, so Desert at 0.1 admits only the
            // bottom tenth of the range, Lush at 0.7 most of it.
            DALROVIKGenerationFunction randomFuncC = new DALROVIKGenerationFunction(DALROVIKMapGenFunctionType.Perlin, planetSeed + 3);
            randomFuncC.Scale = 0.2f;

            randomFuncC.TargetMin = 0.0f;
            randomFuncC.TargetMax = 1.0f;

            DALROVIKGenerationFunction darkFog = new DALROVIKGenerationFunction(DALROVIKMapGenFunctionType.Perlin, planetSeed + 4);
            darkFog.Scale = 0.2f;

            DALROVIKGenerationFunction immoluation = new DALROVIKGenerationFunction(DALROVIKMapGenFunctionType.Perlin, planetSeed + 5);
            immoluation.Scale = 0.1f;
            immoluation.TargetMin = 0.0f;
            immoluation.TargetMax = 1.0f;

            // Height cutoff: a tile reading -0.75 becomes water or rock, one reading -0.6 becomes
            // floor.
            float wallRate = -0.7f;

            for (int x = 0; x < map.Width; x++)
            {
                for (int y = 0; y < map.Height; y++)
                {
                    // Each tile is replaced with a fresh space marked unseen, unlit and not always
                    // visible, so nothing from an earlier map survives.
                    map.MapTiles[x, y] = new DALROVIKMapSpace(map, x, y);
                    map.MapTiles[x, y].Visible = false;
                    map.MapTiles[x, y].Seen = false;
                    map.MapTiles[x, y].Lit = false;
                    map.MapTiles[x, y].AlwaysVisible = false;

                    float val = heightMap.Get2D(x, y);

                    if (val < wallRate)
                    {
                        if (waterOnWorld)
                        {
                            map.MapTiles[x, y].TerrainTile = new DALROVIKInstanceTerrain(map, LoadedData.Terrain["ALIEN_WATER"], x, y);
                            // Buckets by tenths: randVal 0.37 fails the tests below 0.1, 0.2 and
                            // 0.3 and passes below 0.4, giving Data 3; anything from 0.9 up gives
                            // 9.
                            float randVal = randomFuncA.Get2D(x, y);

                            if (randVal < 0.1f) { map.MapTiles[x, y].TerrainTile.Data = 0; }
                            else if (randVal < 0.2f) { map.MapTiles[x, y].TerrainTile.Data = 1; }
                            else if (randVal < 0.3f) { map.MapTiles[x, y].TerrainTile.Data = 2; }
                            else if (randVal < 0.4f) { map.MapTiles[x, y].TerrainTile.Data = 3; }
                            else if (randVal < 0.5f) { map.MapTiles[x, y].TerrainTile.Data = 4; }
                            else if (randVal < 0.6f) { map.MapTiles[x, y].TerrainTile.Data = 5; }
                            else if (randVal < 0.7f) { map.MapTiles[x, y].TerrainTile.Data = 6; }
                            else if (randVal < 0.8f) { map.MapTiles[x, y].TerrainTile.Data = 7; }
                            else if (randVal < 0.9f) { map.MapTiles[x, y].TerrainTile.Data = 8; }
                            else { map.MapTiles[x, y].TerrainTile.Data = 9; }
                        }
                        else
                        {
                            // Only ALIEN_WALL is placed here; the second pass below turns enclosed
                            // rock into ALIEN_SPACE.
                            map.MapTiles[x, y].TerrainTile = new DALROVIKInstanceTerrain(map, LoadedData.Terrain["ALIEN_WALL"], x, y);
                        }
                    }
                    else
                    {
                        // Floor tiles are the only ones that can get a plant structure.
                        map.MapTiles[x, y].TerrainTile = new DALROVIKInstanceTerrain(map, LoadedData.Terrain[Terrain], x, y);
                        float plantVal = randomFuncC.Get2D(x, y);
                        if (plantVal < plantFloorRate)
                        {

                            // Lush and Water place a plant when OneIn(rarePlantRate) fails, the
                            // reverse of the final branch. Inside, a tree is tried first with
                            // OneIn(10), then a shrub with OneIn(10), and grass is the fallback.
                            if (planetType == PlanetType.Lush)
                            {
                                if (!rand.OneIn(rarePlantRate))
                                {
                                    if (rand.OneIn(10))
                                    {
                                        map.MapTiles[x, y].Structure = new DALROVIKInstanceStructure(map, LoadedData.Structures[Trees[rand.Index(Trees.Count)]], x, y);
                                    }
                                    else if (rand.OneIn(10))
                                    {
                                        map.MapTiles[x, y].Structure = new DALROVIKInstanceStructure(map, LoadedData.Structures[Shrubs[rand.Index(Shrubs.Count)]], x, y);
                                    }
                                    else
                                    {
                                        map.MapTiles[x, y].Structure = new DALROVIKInstanceStructure(map, LoadedData.Structures[Plants], x, y);
                                    }
                                }
                            }
                            else if (planetType == PlanetType.Water)
                            {
                                // Same gate and tree, shrub, grass order as Lush; only
                                // rarePlantRate and plantFloorRate differ between the two.
                                if (!rand.OneIn(rarePlantRate))
                                {
                                    if (rand.OneIn(10))
                                    {
                                        map.MapTiles[x, y].Structure = new DALROVIKInstanceStructure(map, LoadedData.Structures[Trees[rand.Index(Trees.Count)]], x, y);
                                    }
                                    else if (rand.OneIn(10))
                                    {
                                        map.MapTiles[x, y].Structure = new DALROVIKInstanceStructure(map, LoadedData.Structures[Shrubs[rand.Index(Shrubs.Count)]], x, y);
                                    }
                                    else
                                    {
                                        map.MapTiles[x, y].Structure = new DALROVIKInstanceStructure(map, LoadedData.Structures[Plants], x, y);
                                    }
                                }
                            }
                            else
                            {
                                // Desert and any other type place a plant only when
                                // OneIn(rarePlantRate) succeeds, and trees are tried with
                                // OneIn(20) instead of 10.
                                if (rand.OneIn(rarePlantRate))
                                {
                                    if (rand.OneIn(20))
                                    {
                                        map.MapTiles[x, y].Structure = new DALROVIKInstanceStructure(map, LoadedData.Structures[Trees[rand.Index(Trees.Count)]], x, y);
                                    }
                                    else if (rand.OneIn(10))
                                    {
                                        map.MapTiles[x, y].Structure = new DALROVIKInstanceStructure(map, LoadedData.Structures[Shrubs[rand.Index(Shrubs.Count)]], x, y);
                                    }
                                    else
                                    {
                                        map.MapTiles[x, y].Structure = new DALROVIKInstanceStructure(map, LoadedData.Structures[Plants], x, y);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Rock whose four orthogonal neighbours are all rock or space becomes ALIEN_SPACE, so
            // only rock touching open ground keeps its '#'. The scan changes tiles in place, so a
            // neighbour already turned into space must still count as enclosed, hence both ids in
            // each test. Water worlds skip this, as no ALIEN_WALL tiles are placed on them.
            if (!waterOnWorld)
            {
                for (int x = 0; x < map.Width; x++)
                {
                    for (int y = 0; y < map.Height; y++)
                    {
                        if (map.IsTerrainType("ALIEN_WALL", x, y))
                        {
                            if (map.IsTerrainType("ALIEN_WALL", x + 1, y) || map.IsTerrainType("ALIEN_SPACE", x + 1, y))
                            {
                                if (map.IsTerrainType("ALIEN_WALL", x - 1, y) || map.IsTerrainType("ALIEN_SPACE", x - 1, y))
                                {
                                    if (map.IsTerrainType("ALIEN_WALL", x, y + 1) || map.IsTerrainType("ALIEN_SPACE", x, y + 1))
                                    {
                                        if (map.IsTerrainType("ALIEN_WALL", x, y - 1) || map.IsTerrainType("ALIEN_SPACE", x, y - 1))
                                        {
                                            map.MapTiles[x, y].TerrainTile = new DALROVIKInstanceTerrain(map, LoadedData.Terrain["ALIEN_SPACE"], x, y);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Visibility is computed once every tile has its final terrain and structure.
            map.CalcVisibility();

        }

        /// <summary>
        /// Registers six mob definitions under fixed ids and records each id. The vermin and beast
        /// are fixed; each hominoid draws MaxHealth with rand.Between(20, 35) and then Damage with
        /// rand.Between(1, 2), in the order child, civilian, scientist, soldier, so the stats for a
        /// seed stay the same only while the draws made before this method stay the same. Generate
        /// calls it last; a second call registers the same ids again.
        /// </summary>
        public void GenerateAnimals()
        {
            PlanetMobDefinition mob = new PlanetMobDefinition();
            mob.Id = "ALIEN_VERMIN";
            mob.Name = "Alien Vermin";
            mob.Description = "A small alien creature.  Harmless, unless they start gnawing on the power cables.";
            mob.ScannedName = "Life form";
            mob.ScannedDescription = "Slight movement detected";
            mob.Transparent = true;
            // Both animals carry Threat 1, against 100 for child, scientist and soldier and 50 for
            // the civilian.
            mob.Threat = 1;
            mob.Solid = true;
            mob.MaxHealth = 2;
            mob.TakesDamage = true;
            mob.Damage = 1;
            mob.SpriteMode = DALROVIKSpriteMode.Single;
            mob.Frames.Add(0, new DALROVIKSpriteFrame("v", "#F63E02", "#FF000000"));
            mob.DeadFrame = new DALROVIKSpriteFrame("%", DALROVIKColor.DarkGrey.ToHex(), "#FF000000");
            LoadedData.Mobs.Add(mob.Id, mob);
            Vermin = mob.Id;

            mob = new PlanetMobDefinition();
            mob.Id = "ALIEN_BEAST";
            mob.Name = "Large Alien Beast";
            mob.Description = "A large alien creature.  Could cause damage with it's mindless wandering.";
            mob.ScannedName = "Life form";
            mob.ScannedDescription = "Slow movement detected";
            mob.Transparent = true;
            mob.Threat = 1;
            mob.Solid = true;
            mob.MaxHealth = 15;
            mob.TakesDamage = true;
            mob.Damage = 1;
            mob.SpriteMode = DALROVIKSpriteMode.Single;
            mob.Frames.Add(0, new DALROVIKSpriteFrame("b", "#35A7FF", "#FF000000"));
            mob.DeadFrame = new DALROVIKSpriteFrame("%", DALROVIKColor.DarkGrey.ToHex(), "#FF000000");
            LoadedData.Mobs.Add(mob.Id, mob);
            LargeAnimal = mob.Id;

            //Child, Civilian, Scientist, Soldier

            mob = new PlanetMobDefinition();
            mob.Id = "ALIEN_CHILD";
            mob.Name = "Alien Child";
            mob.Description = "A small alien hominoid creature.  Possibly prone to a little alien mischief";
            mob.ScannedName = "Life form";
            mob.ScannedDescription = "Movement detected";
            mob.Transparent = true;
            mob.Threat = 100;
            mob.Solid = true;
            // First of the eight draws in this method, two per hominoid; their order sets which
            // value each stat gets.
            mob.MaxHealth = rand.Between(20, 35);
            mob.TakesDamage = true;
            mob.Damage = rand.Between(1, 2);
            mob.SpriteMode = DALROVIKSpriteMode.Single;
            mob.Frames.Add(0, new DALROVIKSpriteFrame("c", "#FF2121", "#FF000000"));
            mob.DeadFrame = new DALROVIKSpriteFrame("%", DALROVIKColor.DarkGrey.ToHex(), "#FF000000");
            LoadedData.Mobs.Add(mob.Id, mob);
            Child = mob.Id;

            mob = new PlanetMobDefinition();
            mob.Id = "ALIEN_CIVILIAN";
            mob.Name = "Alien";
            mob.Description = "An averege sized alien hominoid creature, doing averege sized alien things.";
            mob.ScannedName = "Life form";
            mob.ScannedDescription = "Movement detected";
            mob.Threat = 50;
            mob.Transparent = true;
            mob.Solid = true;
            // The civilian is the only hominoid with Threat 50; its health and damage come from
            // the same ranges as the others.
            mob.MaxHealth = rand.Between(20, 35);
            mob.TakesDamage = true;
            mob.Damage = rand.Between(1, 2);
            mob.SpriteMode = DALROVIKSpriteMode.Single;
            mob.Frames.Add(0, new DALROVIKSpriteFrame("a", "#FFE347", "#FF000000"));
            mob.DeadFrame = new DALROVIKSpriteFrame("%", DALROVIKColor.DarkGrey.ToHex(), "#FF000000");
            LoadedData.Mobs.Add(mob.Id, mob);
            Civilian = mob.Id;

            mob = new PlanetMobDefinition();
            mob.Id = "ALIEN_SCIENTIST";
            mob.Name = "Alien Scientist";
            mob.Description = "An curious, average sized alien hominoid creature.  Slight fascination with probing non-alien things with alien probes.";
            mob.ScannedName = "Life form";
            mob.ScannedDescription = "Movement and interference detected.";
            mob.Transparent = true;
            mob.Threat = 100;
            mob.Solid = true;
            mob.MaxHealth = rand.Between(20, 35);
            mob.TakesDamage = true;
            mob.Damage = rand.Between(1, 2);
            mob.SpriteMode = DALROVIKSpriteMode.Single;
            mob.Frames.Add(0, new DALROVIKSpriteFrame("S", "#3AFF29", "#FF000000"));
            mob.DeadFrame = new DALROVIKSpriteFrame("%", DALROVIKColor.DarkGrey.ToHex(), "#FF000000");
            LoadedData.Mobs.Add(mob.Id, mob);
            Scientist = mob.Id;

            mob = new PlanetMobDefinition();
            mob.Id = "ALIEN_SOLDIER";
            mob.Name = "Alien Enforcer";
            mob.Description = "An large alien hominoid creature.  Slight fascination with filling non-alien things with alien bullets.";
            mob.ScannedName = "Life form";
            mob.ScannedDescription = "Movement and interference detected.";
            mob.Transparent = true;
            mob.Threat = 100;
            mob.Solid = true;
            mob.MaxHealth = rand.Between(20, 35);
            mob.TakesDamage = true;
            mob.Damage = rand.Between(1, 2);
            mob.SpriteMode = DALROVIKSpriteMode.Single;
            mob.Frames.Add(0, new DALROVIKSpriteFrame("E", "#FB62F6", "#FF000000"));
            mob.DeadFrame = new DALROVIKSpriteFrame("%", DALROVIKColor.DarkGrey.ToHex(), "#FF000000");
            LoadedData.Mobs.Add(mob.Id, mob);
            // These ids are removed again by Unload, along with Vermin and LargeAnimal.
            Soldier = mob.Id;
        }
    }
}
