/*
 * One node of the layout's split tree. A node wider or taller than MAX_SIZE splits across its longer
 * side into two children at least MIN_SIZE across, so every room keeps floor inside its walls. Each
 * SplitCells call splits every leaf once at most, so the layout divides one level per step.
 */
using System.Collections.Generic;
using DALROVIK.Util;

namespace DALROVIK.Mapping.MapGeneration.Layout
{
    class LayoutNode
    {
        public static int MAX_SIZE = 12;
        public static int MIN_SIZE = 5;

        private LayoutGenerator generator;
        private int x, y, width, height;
        private LayoutNode first, second;

        public LayoutNode(LayoutGenerator gen, int x, int y, int w, int h)
        {
            generator = gen;
            this.x = x;
            this.y = y;
            width = w;
            height = h;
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

            bool splitWide = width > MAX_SIZE && width >= 2 * MIN_SIZE;
            bool splitHigh = height > MAX_SIZE && height >= 2 * MIN_SIZE;
            if (!splitWide && !splitHigh)
            {
                return 0;
            }

            if (splitWide && (!splitHigh || width >= height))
            {
                int cut = DALROVIKRand.Rand.Between(MIN_SIZE, width - MIN_SIZE);
                first = new LayoutNode(generator, x, y, cut, height);
                second = new LayoutNode(generator, x + cut, y, width - cut, height);
            }
            else
            {
                int cut = DALROVIKRand.Rand.Between(MIN_SIZE, height - MIN_SIZE);
                first = new LayoutNode(generator, x, y, width, cut);
                second = new LayoutNode(generator, x, y + cut, width, height - cut);
            }
            return 1;
        }

        /// <summary>
        /// Adds the rectangles of the leaf nodes, which together cover this node without overlapping.
        /// </summary>
        public void Get(List<DALROVIKRect> cells)
        {
            if (first != null)
            {
                first.Get(cells);
                second.Get(cells);
            }
            else
            {
                cells.Add(new DALROVIKRect(x, y, width, height, true));
            }
        }
    }
}
