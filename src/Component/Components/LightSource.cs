/*
 * A component holding an on/off flag and an integer radius; its event handler matches no id and
 * always returns false.
 */
using DALROVIK.AlphaBeta;
using DALROVIK.Util;

namespace DALROVIK.Component.Components
{
	public class LightSource : GameComponent
	{
		public bool Active { get; set; }

		public int Radius { get; set; }

		public LightSource (string componentId, GameObject parent) : base ("LightSource", parent)
		{
		}

		public override bool Event (GameEvent e)
		{
			switch (e.Id) {
			
			default:
				break;
			}

			return false;
		}
	}
}
