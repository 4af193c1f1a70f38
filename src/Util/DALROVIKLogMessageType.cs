/*
 * The kinds of message in the turn tracker's log; the log panel colours each kind.
 */
namespace DALROVIK.Util
{
    public enum DALROVIKLogMessageType
    {
        Standard,
        Unimportant,
        Neutral,
        INFO,
        ACT,
        Warning,
        Error
    }
}
