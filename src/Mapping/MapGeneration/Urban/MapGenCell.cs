/*
 * One cell of the city template. A cell wider or taller than the generator's MAX_CELL_WIDTH or
 * MAX_CELL_HEIGHT splits across its longer side into two children no smaller than MIN_CELL_WIDTH or
 * MIN_CELL_HEIGHT. Each SplitCells call splits every leaf once at most, so the map divides one level
 * per step. A child keeps its parent's zone (0 houses, 1 commercial, 2 park) or, one time in four,
 * rolls a new one.
 */
using System.Collections.Generic;
using DALROVIK.Util;

namespace DALROVIK.Mapping.MapGeneration.Urban
{
    class MapGenCell
    {
        private UrbanMapGenerator generator;
        private int x, y, width, height, zone;
        private MapGenCell first, second;

        public MapGenCell(UrbanMapGenerator gen, int x, int y, int w, int h, int zone)
        {
            generator = gen;
            this.x = x;
            this.y = y;
            width = w;
            height = h;
            this.zone = zone;
        }

        /// <summary>
        /// Splits each leaf that is still too big and returns how many splits happened; 0 means
        /// every leaf fits.
        /// </summary>
        public int SplitCells()
        {
            if (first != null)
            {
                return first.SplitCells() + second.SplitCells();
            }

            bool splitWide = width > UrbanMapGenerator.MAX_CELL_WIDTH && width >= 2 * UrbanMapGenerator.MIN_CELL_WIDTH;
            bool splitHigh = height > UrbanMapGenerator.MAX_CELL_HEIGHT && height >= 2 * UrbanMapGenerator.MIN_CELL_HEIGHT;
            if (!splitWide && !splitHigh)
            {
                return 0;
            }

            if (splitWide && (!splitHigh || width >= height))
            {
                int cut = DALROVIKRand.Rand.Between(UrbanMapGenerator.MIN_CELL_WIDTH, width - UrbanMapGenerator.MIN_CELL_WIDTH);
                first = new MapGenCell(generator, x, y, cut, height, ChildZone());
                second = new MapGenCell(generator, x + cut, y, width - cut, height, ChildZone());
            }
            else
            {
                int cut = DALROVIKRand.Rand.Between(UrbanMapGenerator.MIN_CELL_HEIGHT, height - UrbanMapGenerator.MIN_CELL_HEIGHT);
                first = new MapGenCell(generator, x, y, width, cut, ChildZone());
                second = new MapGenCell(generator, x, y + cut, width, height - cut, ChildZone());
            }
            return 1;
        }

        private int ChildZone()
        {
            return DALROVIKRand.Rand.OneIn(3) ? DALROVIKRand.Rand.Between(0, 2) : zone;
        }

        /// <summary>
        /// Adds the leaf cells, which together cover this cell without overlapping.
        /// </summary>
        public void Get(List<ZoneRect> list)
        {
            if (first != null)
            {
                first.Get(list);
                second.Get(list);
            }
            else
            {
                list.Add(new ZoneRect(x, y, width, height, zone));
            }
        }
    }
}
