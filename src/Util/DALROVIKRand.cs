/*
 * One shared DALROVIKRandom, created when the type is first used.
 */
using DALROVIK.GameData;

namespace DALROVIK.Util
{
	public static class DALROVIKRand
	{
		public static DALROVIKRandom Rand = new DALROVIKRandom();	
	}
}
