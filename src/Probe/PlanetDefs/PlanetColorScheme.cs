/*
 * The colours a planet is drawn in. A planet definition works on a clone and removes the shrub
 * and tree colours it uses, so Clone copies those lists.
 */
using System.Collections.Generic;
using System.Linq;
using DALROVIK.Util;

namespace DALROVIK.Probe.PlanetDefs
{
    public class PlanetColorScheme
    {
        public string ColorSchemeName { get; set; }
        public DALROVIKColor TerrainColor { get; set; }
        public DALROVIKColor WaterColor { get; set; }
        public DALROVIKColor GrassColor { get; set; }
        public List<DALROVIKColor> ShrubColors { get; set; }
        public List<DALROVIKColor> TreeColors { get; set; }

        public PlanetColorScheme(string name, string terrain, string water, string grass, string[] shrubs, string[] trees)
        {
            ColorSchemeName = name;
            TerrainColor = new DALROVIKColor(terrain);
            WaterColor = new DALROVIKColor(water);
            GrassColor = new DALROVIKColor(grass);
            ShrubColors = shrubs.Select(c => new DALROVIKColor(c)).ToList();
            TreeColors = trees.Select(c => new DALROVIKColor(c)).ToList();
        }

        public PlanetColorScheme Clone()
        {
            PlanetColorScheme copy = (PlanetColorScheme)MemberwiseClone();
            copy.ShrubColors = new List<DALROVIKColor>(ShrubColors);
            copy.TreeColors = new List<DALROVIKColor>(TreeColors);
            return copy;
        }
    }
}
