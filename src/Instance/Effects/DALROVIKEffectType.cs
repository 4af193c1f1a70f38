/*
 * The kinds of map effect.
 */
namespace DALROVIK.Instance.Effects
{
    public enum DALROVIKEffectType
    {
        Fade
    }
}
