/*
 * One room of a finished layout: its rectangle and what it is used for.
 */
using DALROVIK.Util;

namespace DALROVIK.Mapping.MapGeneration.Layout
{
    class LayoutCell
    {
        public DALROVIKRect Bounds { get; private set; }
        public LayoutType LayoutType { get; private set; }

        public LayoutCell(DALROVIKRect bounds, LayoutType type)
        {
            Bounds = bounds;
            LayoutType = type;
        }
    }
}
