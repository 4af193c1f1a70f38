/*
 * Item definition: a game object whose ObjectType is Item, with Usable, Buildable and Aimable
 * flags that all start false.
 */
using DALROVIK.Util;

namespace DALROVIK.GameData.Objects
{
    public class DALROVIKItemDefinition : DALROVIKGameObject
    {
        public bool Usable { get; set; }
        public bool Buildable { get; set; }
        public bool Aimable { get; set; }

        public DALROVIKItemDefinition() : base()
        {
            this.ObjectType = DALROVIKObjectType.Item;
            this.Usable = false;
            this.Buildable = false;
            this.Aimable = false;
        }
    }
}
