/*
 * Definition of a creature, marked as DALROVIKObjectType.Mob so the instance manager files its
 * instances under mobs. Speed is the turns between its moves, SightRadius how far it sees, and
 * OnRails whether it keeps to rails.
 */
namespace DALROVIK.GameData.Objects
{
    public class DALROVIKMobDefinition : DALROVIKGameObject
    {
        public int Speed { get; set; }
        public int SightRadius { get; set; }
        public bool OnRails { get; set; }

        public DALROVIKMobDefinition() : base()
        {
            this.ObjectType = DALROVIKObjectType.Mob;
        }
    }
}
