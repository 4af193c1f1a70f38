/*
 * A named object holding a queue of GameEvent components and an optional map, which is null until
 * assigned.
 */
using DALROVIK.Mapping;
using DALROVIK.Util.Queue;

namespace DALROVIK.AlphaBeta
{
	public class GameObject
	{
		public string Id { get; private set; }
		public DALROVIKQueue<GameEvent> Components { get; private set; }
		public DALROVIKMap Map { get; set; }

		public GameObject(string objectId)
		{
			Id = objectId;
			Components = new DALROVIKQueue<GameEvent>();
			Map = null;
		}
	}
}
