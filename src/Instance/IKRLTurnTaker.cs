/*
 * Anything the turn tracker calls when its scheduled turn comes.
 */
using DALROVIK.Util;

namespace DALROVIK.Instance
{
    public interface IKRLTurnTaker
    {
        void TakeTurn(DALROVIKTemporal temporal);
    }
}
