/*
 * How a sprite picks its frame. Static, Multi and Base3 draw the frame that the instance's Data
 * names; Connected picks it from the neighbours; Animated steps through the frames over time. The
 * game data spells Static as SIMPLE and Single too.
 */
namespace DALROVIK.GameData.Sprites
{
    public enum DALROVIKSpriteMode
    {
        Static,
        Connected,
        Animated,
        Multi,
        Base3,
        SIMPLE = Static,
        Single = Static
    }
}
