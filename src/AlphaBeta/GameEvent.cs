/*
 * Carries an event id, the object that raised it and a string-keyed bag of parameters that callers
 * fill in after construction.
 */
using System.Collections.Generic;

namespace DALROVIK.AlphaBeta
{
	public class GameEvent
	{
		public string Id { get; private set; }

		public Dictionary<string, object> Params;

		/// <summary>
		/// Reading a name that was never set gives null rather than throwing, and writing either
		/// adds the entry or replaces its value.
		/// </summary>
		public object this[string paramName] {
			get
			{
				object val;
				if(Params.TryGetValue(paramName, out val))
					return val;

				return null;
			}
			set
			{
				if (!Params.ContainsKey (paramName))
					Params.Add (paramName, value);
				else
					Params [paramName] = value;
			}
		}

		public GameObject Sender{ get; private set; }

		public GameEvent (string eventId, GameObject sender)
		{
			this.Id = eventId;
			this.Params = new Dictionary<string, object> ();
			this.Sender = sender;
		}

	}
}
