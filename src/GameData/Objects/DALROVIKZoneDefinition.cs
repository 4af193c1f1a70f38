/*
 * Abstract base whose constructor tags every zone object with the Zone object type.
 */
namespace DALROVIK.GameData.Objects
{
    public abstract class DALROVIKZoneDefinition : DALROVIKGameObject
    {
        public DALROVIKZoneDefinition()
        {
            this.ObjectType = DALROVIKObjectType.Zone;
        }
    }
}
