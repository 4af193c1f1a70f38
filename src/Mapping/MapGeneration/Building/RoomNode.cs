/*
 * A placed room: its type, layout id and rectangle. Flock pushes two overlapping rooms apart, and
 * Smoosh and Center slide a room where no other room is; each moves a room one tile per axis per
 * call and returns true when something moved. A room never leaves the map bounds.
 */
using System;
using System.Collections.Generic;
using DALROVIK.Util;

namespace DALROVIK.Mapping.MapGeneration.Building
{
    class RoomNode
    {
        private DALROVIKRect mapBounds;
        private int flockMoves;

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
        /// While this room overlaps other, each steps one tile away from the other's centre on
        /// both axes where the map allows; rooms with the same centre part along X by their ids.
        /// </summary>
        public bool Flock(RoomNode other)
        {
            if (!Bounds.Intersects(other.Bounds))
            {
                return false;
            }

            int dx = Math.Sign(Bounds.Center.X - other.Bounds.Center.X);
            int dy = Math.Sign(Bounds.Center.Y - other.Bounds.Center.Y);
            if (dx == 0 && dy == 0)
            {
                dx = Id < other.Id ? -1 : 1;
            }

            return other.Shift(-dx, -dy) | Shift(dx, dy);
        }

        /// <summary>
        /// Moves one tile along each given axis the map allows. A room stops flocking after as many
        /// steps as the map is wide and high, so spacing ends even where rooms cannot all part.
        /// </summary>
        private bool Shift(int dx, int dy)
        {
            if (flockMoves >= mapBounds.Width + mapBounds.Height)
            {
                return false;
            }
            flockMoves++;
            return Move(dx, dy, InMap);
        }

        /// <summary>
        /// Slides one tile along each axis of direction that is free.
        /// </summary>
        public bool Smoosh(DALROVIKPoint direction, List<RoomNode> nodes)
        {
            return Move(direction.X, direction.Y, (x, y) => Free(x, y, nodes));
        }

        /// <summary>
        /// Steps this room's centre one tile along each axis toward target where that is free.
        /// </summary>
        public bool Center(DALROVIKPoint target, List<RoomNode> nodes)
        {
            return Move(Math.Sign(target.X - Bounds.Center.X), Math.Sign(target.Y - Bounds.Center.Y), (x, y) => Free(x, y, nodes));
        }

        /// <summary>
        /// Moves one tile along each non-zero axis, X first, where allowed accepts the new position.
        /// </summary>
        private bool Move(int dx, int dy, Func<int, int, bool> allowed)
        {
            bool moved = false;
            if (dx != 0 && allowed(Bounds.X + dx, Bounds.Y))
            {
                Bounds.X += dx;
                moved = true;
            }
            if (dy != 0 && allowed(Bounds.X, Bounds.Y + dy))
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
