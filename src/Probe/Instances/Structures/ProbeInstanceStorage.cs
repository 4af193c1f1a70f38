/*
 * A storage container: a box of item stacks the rover can take from and put into.
 */
using System.Collections.Generic;
using DALROVIK.GameData;
using DALROVIK.Mapping;
using DALROVIK.Probe.Instances.Items;

namespace DALROVIK.Probe.Instances.Structures
{
    class ProbeInstanceStorage : ProbeInstanceStructure
    {
        public List<ProbeItemStack> Inventory { get; private set; }

        public ProbeInstanceStorage(DALROVIKMap map, int x, int y)
            : base(ProbePart.Storage, map, LoadedData.Structures["PROBE_STORAGE_CONTAINER"], x, y)
        {
            Inventory = new List<ProbeItemStack>();
            CanActivate = false;
        }

        public void AddToInventory(string itemId, int count)
        {
            ProbeItemStack.Add(Inventory, itemId, count);
        }

        // Removes the whole stack of that item and returns how many it held.
        public int TakeAll(string itemId)
        {
            ProbeItemStack stack = Inventory.Find(s => s.Item.Definition.Id == itemId);
            if (stack == null)
                return 0;

            Inventory.Remove(stack);
            return stack.Count;
        }
    }
}
