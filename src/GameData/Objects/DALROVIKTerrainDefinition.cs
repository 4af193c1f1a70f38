/*
 * A game object whose only addition is to tag itself with the Terrain object type when it is
 * constructed.
 */
namespace DALROVIK.GameData.Objects
{
    /// <summary>
    /// Definition for a terrain type
    /// </summary>
    public class DALROVIKTerrainDefinition : DALROVIKGameObject
    {
        public DALROVIKTerrainDefinition() : base()
        {
            this.ObjectType = DALROVIKObjectType.Terrain;
        }
    }
}
