/*
 * The kinds of missile.
 */
namespace DALROVIK.Instance.Missles
{
    public enum DALROVIKMissleType
    {
        Flare
    }
}
