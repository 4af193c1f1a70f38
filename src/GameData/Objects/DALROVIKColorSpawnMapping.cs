/*
 * Collects spawn chances by color for one object type, keeping each color's list ordered by chance
 * value. Add creates a color's list the first time that color appears.
 */
using System.Collections.Generic;
using DALROVIK.Util;

namespace DALROVIK.GameData.Objects
{	
    public class DALROVIKColorSpawnMapping
    {
        private DALROVIKObjectType mappingType;
        private Dictionary<DALROVIKColor, List<DALROVIKSpawnChance>> mapping;

        public DALROVIKObjectType Type { get { return this.mappingType; } }
        private Dictionary<DALROVIKColor, List<DALROVIKSpawnChance>> Mapping { get { return this.mapping; } }

        public DALROVIKColorSpawnMapping(DALROVIKObjectType type)
        {
            this.mappingType = type;
            mapping = new Dictionary<DALROVIKColor, List<DALROVIKSpawnChance>>();
        }

        public void Add(DALROVIKColor color, DALROVIKSpawnChance chance)
        {
            if (this.mapping.ContainsKey(color) == false)
            {
                this.mapping.Add(color, new List<DALROVIKSpawnChance>());

                this.mapping[color].Add(chance);
            }
            else
            {
                this.mapping[color].Add(chance);
                // Sorting relies on DALROVIKSpawnChance.CompareTo, so lists stay ascending by
                // chance; a new one-item list needs no sort.
                this.mapping[color].Sort();
            }
        }
    }
}
