/*
 * Mob instance whose MyTurn flag is set by the main constructor and by each TakeTurn call.
 * PlayerMoved is simply its inverse, and MapSpaceName describes the map tile at the player's
 * current position.
 */
using DALROVIK.GameData.Objects;
using DALROVIK.Util;
using DALROVIK.Mapping;

namespace DALROVIK.Instance
{
	public class DALROVIKPlayer : DALROVIKInstanceMob
	{
		public bool MyTurn;

		public bool PlayerMoved { get { return !this.MyTurn; } }

		public bool Active { get; set; }

		public string MapSpaceName { get { return Map.MapTiles [X, Y].GetDescription (); } }

		public DALROVIKPlayer (DALROVIKMap theMap, DALROVIKMobDefinition objectDefinition, int x, int y) : base(theMap, objectDefinition, x, y)
		{
			MyTurn = true;
		}

		/// <summary>
		/// MyTurn is not copied here, so a copy starts with it false.
		/// </summary>
		public DALROVIKPlayer (DALROVIKPlayer copy) : base (copy)
		{
		}

		public override void TakeTurn (DALROVIKTemporal temporal)
		{
			MyTurn = true;
		}
	}
}
