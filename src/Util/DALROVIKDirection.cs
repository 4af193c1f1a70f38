/*
 * The four compass directions.
 */
namespace DALROVIK.Util
{
    public enum DALROVIKDirection
    {
        N,
        S,
        E,
        W
    }
}
