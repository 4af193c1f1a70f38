/*
 * How panel text shows while a text effect runs: Fade reveals it, the others hold it back
 * until the effect ends.
 */
namespace DALROVIK.Console.Panels
{
    public enum DALROVIKRenderTextStyle
    {
        None,
        Plain,
        Fade
    }
}
