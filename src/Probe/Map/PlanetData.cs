/*
 * Content every planet draws on: the colour schemes a planet picks from, and the engine's blank
 * "DEFAULT" terrain a new map is cleared to, when the data file does not already hold it.
 * LoadContent runs for every new game and leaves the same content each time.
 */
using System.Collections.Generic;
using DALROVIK.GameData;
using DALROVIK.GameData.Sprites;
using DALROVIK.Probe.PlanetDefs;

namespace DALROVIK.Probe.Map
{
    static class PlanetData
    {
        public static List<PlanetColorScheme> ColorSchemes { get; private set; }

        public static void LoadContent()
        {
            ColorSchemes = new List<PlanetColorScheme>
            {
                new PlanetColorScheme("Verdant", "#8B6B3D", "#2E6FD8", "#3FA34D",
                    new[] { "#2E7D32", "#6B8E23" }, new[] { "#1B5E20", "#33691E", "#4E7D2F", "#827717" }),
                new PlanetColorScheme("Crimson", "#A0522D", "#8E44AD", "#C0392B",
                    new[] { "#E74C3C", "#D35400" }, new[] { "#922B21", "#B03A2E", "#E67E22", "#F1C40F" }),
                new PlanetColorScheme("Frost", "#B0C4DE", "#5DADE2", "#A3E4D7",
                    new[] { "#48C9B0", "#76D7C4" }, new[] { "#1ABC9C", "#117A65", "#D6EAF8", "#85C1E9" }),
                new PlanetColorScheme("Toxic", "#6E7F3A", "#9ACD32", "#ADFF2F",
                    new[] { "#7FFF00", "#B8E986" }, new[] { "#556B2F", "#8FBC8F", "#6B8E23", "#DAA520" })
            };

            if (!LoadedData.Terrain.ContainsKey("DEFAULT"))
            {
                PlanetTerrainDefinition nothing = new PlanetTerrainDefinition();
                nothing.Id = "DEFAULT";
                nothing.Name = "Nothing";
                nothing.Description = "There is nothing here.";
                nothing.Transparent = true;
                nothing.SpriteMode = DALROVIKSpriteMode.Single;
                nothing.Frames.Add(0, new DALROVIKSpriteFrame("BLANK", "#FF000000", "#FF000000"));
                LoadedData.Terrain.Add(nothing.Id, nothing);
            }
        }
    }
}
