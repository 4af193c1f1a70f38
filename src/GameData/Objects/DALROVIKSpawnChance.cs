/*
 * Pairs an integer chance with an item name. Equality, hashing and ordering look only at the
 * chance, so two entries for different items with the same chance compare equal and sort as ties.
 */
using System;

namespace DALROVIK.GameData.Objects
{
    public class DALROVIKSpawnChance : IComparable
    {
        private int spawnChance;
        private string spawnItem;

        public DALROVIKSpawnChance(int chance, string item)
        {
            this.spawnChance = chance;
            this.spawnItem = item;
        }

        public override string ToString()
        {
            return string.Format("{0}, {1}", this.spawnChance, this.spawnItem);
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is DALROVIKSpawnChance))
            {
                return false;
            }

            return spawnChance == ((DALROVIKSpawnChance)obj).spawnChance;
        }

        public override int GetHashCode()
        {
            return this.spawnChance.GetHashCode();
        }

        /// <summary>
        /// Orders ascending by chance: an entry with chance 5 compared with one of chance 20
        /// returns -1, and the reverse returns 1.
        /// </summary>
        public int CompareTo( object obj )
        {
            DALROVIKSpawnChance other = obj as DALROVIKSpawnChance;
            if (this.spawnChance == other.spawnChance)
            {
                return 0;
            }

            if (this.spawnChance < other.spawnChance)
            {
                return -1;
            }

            return 1;
        }
    }
}
