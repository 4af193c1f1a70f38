/*
 * A placed room: its type, layout id and rectangle. Flock, Smoosh and Center move the rectangle one
 * tile per axis per call and return true when it moved. A room never leaves the map bounds, and
 * Smoosh and Center never move it onto another room.
 */
using System;
using System.Collections.Generic;
using DALROVIK.Util;

namespace DALROVIK.Mapping.MapGeneration.Building
{
    class RoomNode
    {
        private DALROVIKRect mapBounds;

        public int Id { get; private set; }
        public RoomType RoomType { get; private set; }

        /// <summary>
        /// The one rectangle this room keeps; callers move the room by changing it.
        /// </summary>
        public DALROVIKRect Bounds { get; private set; }

        public RoomNode(RoomType type, DALROVIKRect bounds, DALROVIKRect mapBounds, int id)
        {
            RoomType = type;
            Bounds = bounds;
            this.mapBounds = mapBounds;
            Id = id;
        }

        /// <summary>
        /// While this room overlaps other, the two step apart along the axis where they overlap
        /// least, each as far as the map allows; rooms with the same centre on that axis part by their ids.
        /// </summary>
        public bool Flock(RoomNode other)
        {
            if (!Bounds.Intersects(other.Bounds))
            {
                return false;
            }

            int overlapX = Math.Min(Bounds.Right, other.Bounds.Right) - Math.Max(Bounds.X, other.Bounds.X);
            int overlapY = Math.Min(Bounds.Bottom, other.Bounds.Bottom) - Math.Max(Bounds.Y, other.Bounds.Y);
            int dx = 0, dy = 0;
            if (overlapX <= overlapY)
            {
                dx = Math.Sign(Bounds.Center.X - other.Bounds.Center.X);
                if (dx == 0)
                {
                    dx = Id < other.Id ? -1 : 1;
                }
            }
            else
            {
                dy = Math.Sign(Bounds.Center.Y - other.Bounds.Center.Y);
                if (dy == 0)
                {
                    dy = Id < other.Id ? -1 : 1;
                }
            }

            return other.Shift(-dx, -dy) | Shift(dx, dy);
        }

        private bool Shift(int dx, int dy)
        {
            if (!InMap(Bounds.X + dx, Bounds.Y + dy))
            {
                return false;
            }
            Bounds.X += dx;
            Bounds.Y += dy;
            return true;
        }

        /// <summary>
        /// Slides one tile along each axis of direction that is free.
        /// </summary>
        public bool Smoosh(DALROVIKPoint direction, List<RoomNode> nodes)
        {
            return Step(direction.X, direction.Y, nodes);
        }

        /// <summary>
        /// Steps this room's centre one tile along each axis toward target where that is free.
        /// </summary>
        public bool Center(DALROVIKPoint target, List<RoomNode> nodes)
        {
            return Step(Math.Sign(target.X - Bounds.Center.X), Math.Sign(target.Y - Bounds.Center.Y), nodes);
        }

        private bool Step(int dx, int dy, List<RoomNode> nodes)
        {
            bool moved = false;
            if (dx != 0 && Free(Bounds.X + dx, Bounds.Y, nodes))
            {
                Bounds.X += dx;
                moved = true;
            }
            if (dy != 0 && Free(Bounds.X, Bounds.Y + dy, nodes))
            {
                Bounds.Y += dy;
                moved = true;
            }
            return moved;
        }

        private bool InMap(int x, int y)
        {
            return x >= mapBounds.X && y >= mapBounds.Y &&
                x + Bounds.Width <= mapBounds.X + mapBounds.Width && y + Bounds.Height <= mapBounds.Y + mapBounds.Height;
        }

        private bool Free(int x, int y, List<RoomNode> nodes)
        {
            if (!InMap(x, y))
            {
                return false;
            }
            DALROVIKRect moved = new DALROVIKRect(x, y, Bounds.Width, Bounds.Height, true);
            foreach (RoomNode node in nodes)
            {
                if (node != this && moved.Intersects(node.Bounds))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
