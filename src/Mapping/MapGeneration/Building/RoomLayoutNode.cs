/*
 * A room in a house layout tree. Every node gets its own id when it is made. Next walks the tree
 * parents first and hands out each node not yet Added, marking it Added; Reset clears the marks.
 */
using System.Collections.Generic;

namespace DALROVIK.Mapping.MapGeneration.Building
{
    class RoomLayoutNode
    {
        private static int nextId = 0;

        public int Id { get; private set; }
        public RoomType RoomType { get; private set; }
        public RoomLayoutNode RoomParent { get; private set; }
        public List<RoomLayoutNode> RoomChildren { get; private set; }
        public bool Added { get; set; }

        public RoomLayoutNode(RoomLayoutNode parent, RoomType type)
        {
            Id = nextId++;
            RoomParent = parent;
            RoomType = type;
            RoomChildren = new List<RoomLayoutNode>();
        }

        public void Reset()
        {
            Added = false;
            foreach (RoomLayoutNode child in RoomChildren)
            {
                child.Reset();
            }
        }

        /// <summary>
        /// The next node of this subtree not yet Added, or null when all are.
        /// </summary>
        public RoomLayoutNode Next()
        {
            if (!Added)
            {
                Added = true;
                return this;
            }
            foreach (RoomLayoutNode child in RoomChildren)
            {
                RoomLayoutNode next = child.Next();
                if (next != null)
                {
                    return next;
                }
            }
            return null;
        }
    }
}
