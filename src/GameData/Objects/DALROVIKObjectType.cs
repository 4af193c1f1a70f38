/*
 * What kind of thing a definition describes; the entity manager routes instances by it. The game
 * data spells three of them in capitals, which name the same values.
 */
namespace DALROVIK.GameData.Objects
{
    public enum DALROVIKObjectType
    {
        Mob,
        Item,
        Structure,
        Zone,
        Terrain,
        MOB = Mob,
        ITEM = Item,
        STRUCTURE = Structure
    }
}
