/*
 * The rover: the player's piece of the probe. It starts on the core with full energy and a load of
 * conduit, carries item stacks and installed items, spends energy on its actions, and knows whether
 * it is connected to the core and what it can pick up or switch on where it stands.
 */
using System.Collections.Generic;
using DALROVIK.GameData;
using DALROVIK.GameData.Objects;
using DALROVIK.Instance;
using DALROVIK.Mapping;
using DALROVIK.Probe.Graphics;
using DALROVIK.Probe.Instances.Items;
using DALROVIK.Probe.Instances.Structures;
using DALROVIK.Util;

namespace DALROVIK.Probe.Instances
{
    class ProbeRover : DALROVIKPlayer
    {
        private const int START_CONDUIT = 20;

        private ProbeEntity probe;
        private LineHighlighter highlights;

        public List<ProbeItemStack> Inventory { get; private set; }
        public List<ProbeInstanceItem> Installed { get; private set; }

        public int Energy { get; set; }
        public int MaxEnergy { get; private set; }

        public DALROVIKPoint Position { get { return new DALROVIKPoint(X, Y); } }

        /// <summary>
        /// Worked out afresh on every read, by searching the probe graph for a path from the
        /// rover's tile to the graph's root node.
        /// </summary>
        public bool Connected { get { return probe.PathExists(Position, probe.Graph.RootNode); } }

        /// <summary>
        /// Each Could flag holds the value its Can flag had before the last CheckPickups or
        /// CheckActivate call. Comparing the pair shows whether standing here changed the answer,
        /// for example from false to true on stepping onto storage.
        /// </summary>
        public bool CanPickup { get; private set; }
        public bool CouldPickup { get; private set; }
        public bool CanActivate { get; private set; }
        public bool CouldActivate { get; private set; }

        public bool IsActivated
        {
            get
            {
                // False on a tile with no structure, or a structure that cannot be switched on.
                ProbeInstanceStructure structure = Map.MapTiles[X, Y].Structure as ProbeInstanceStructure;
                return structure != null && structure.CanActivate && structure.Activated;
            }
        }

        public ProbeRover(ProbeEntity probe, DALROVIKMap map, int x, int y)
            : base(map, LoadedData.Mobs["PROBE_ROVER"], x, y)
        {
            this.probe = probe;
            highlights = new LineHighlighter(map);
            Inventory = new List<ProbeItemStack>();
            Installed = new List<ProbeInstanceItem>();
            MaxEnergy = 100;
            Energy = MaxEnergy;
            // Starts a single conduit stack of START_CONDUIT items, which needs the item data to
            // hold PROBE_CONDUIT.
            AddToInventory("PROBE_CONDUIT", START_CONDUIT);
            Active = true;
        }

        // Spends the energy if there is enough of it.
        public bool UseEnergy(int amount)
        {
            // With Energy 5, a cost of 8 returns false and spends nothing, while a cost of 5
            // leaves Energy at 0.
            if (Energy < amount)
                return false;

            Energy -= amount;
            return true;
        }

        public bool TakeOneIfAvailable(string itemId)
        {
            // Takes from the first matching stack. A stack is removed once it reaches zero, so a
            // stack of 1 is used up and the next call returns false.
            ProbeItemStack stack = Inventory.Find(s => s.Item.Definition.Id == itemId);
            if (stack == null)
                return false;

            stack.Count--;
            if (stack.Count <= 0)
                Inventory.Remove(stack);
            return true;
        }

        public void AddToInventory(string itemId, int count)
        {
            ProbeItemStack.Add(Inventory, itemId, count);
        }

        // Moves one item from the inventory into the installed items, or back.
        public void EquipUnequip(ProbeInstanceItem item, bool install)
        {
            string id = item.Definition.Id;
            if (install)
            {
                // Installs a new item instance made from the id. The passed item supplies only its
                // id, and nothing is installed when no stack holds one.
                if (TakeOneIfAvailable(id))
                    Installed.Add(new ProbeInstanceItem(null, LoadedData.Items[id]));
            }
            else if (Installed.Remove(item))
            {
                // An active camera that is uninstalled switches the probe's camera off first, so
                // the camera is not left running without its item.
                if (item.Activated && id == "PROBE_CAMERA" && probe.CameraOn)
                    probe.ToggleCamera();
                AddToInventory(id, 1);
            }
        }

        public void CheckPickups()
        {
            CouldPickup = CanPickup;
            CanPickup = Map.MapTiles[X, Y].Structure is ProbeInstanceStorage;
        }

        public void CheckActivate()
        {
            CouldActivate = CanActivate;
            ProbeInstanceStructure structure = Map.MapTiles[X, Y].Structure as ProbeInstanceStructure;
            // A dead part counts as not activatable, even if its type can be switched on.
            CanActivate = structure != null && structure.CanActivate && !structure.Dead;
        }

        // Lists and highlights the free tiles beside the rover where a part can be built.
        public void PlaceHighlights(List<DALROVIKDirection> dirs)
        {
            List<DALROVIKPoint> points = new List<DALROVIKPoint>();
            // Only the four orthogonal neighbours are checked, in the order N, S, E, W. dirs and
            // points grow in step, so entry i of each refers to the same tile, and dirs is added
            // to rather than cleared.
            AddBuildDirection(dirs, points, DALROVIKDirection.N, X, Y - 1);
            AddBuildDirection(dirs, points, DALROVIKDirection.S, X, Y + 1);
            AddBuildDirection(dirs, points, DALROVIKDirection.E, X + 1, Y);
            AddBuildDirection(dirs, points, DALROVIKDirection.W, X - 1, Y);
            // SetPoints shuts the earlier highlights first, so each call replaces the last set.
            highlights.SetPoints(points);
        }

        private void AddBuildDirection(List<DALROVIKDirection> dirs, List<DALROVIKPoint> points, DALROVIKDirection dir, int x, int y)
        {
            // A tile is offered only if it does not collide and holds no structure, or only a dead
            // one.
            if (Map.Collision(x, y))
                return;

            DALROVIKInstanceStructure structure = Map.MapTiles[x, y].Structure;
            if (structure == null || structure.Dead)
            {
                dirs.Add(dir);
                points.Add(new DALROVIKPoint(x, y));
            }
        }

        public void ClearHighlights()
        {
            highlights.ShutIt();
        }
    }
}
