/*
 * Base for anything placed on a map: it holds a definition, a tile position, a health counter and
 * a byte of per-instance data. Health starts at the definition's maximum, and TakeDamage lowers it
 * and writes to the engine's turn log. Draw writes one glyph and colour onto the console at the
 * position relative to the view offset. Equality and hashing use only the instance id, which comes
 * from a static counter.
 */
using System;

namespace DALROVIK.Instance
{
	public abstract class DALROVIKInstance
	{
		#region Fields
		/// <summary>
		/// Shared by every subclass, so ids rise across all instance kinds in creation order.
		/// </summary>
		private static int idCounter;

		protected int instanceId;
		protected DALROVIK.Mapping.DALROVIKMap instanceMap;
		/// <summary>
		/// Also used by Draw as the starting animation frame index.
		/// </summary>
		protected byte instanceData;

		protected DALROVIK.GameData.Objects.DALROVIKGameObject instanceDefinition;

		protected int instanceX;
		protected int instanceY;

		protected int instanceCurrentHealth;
		#endregion

		#region Properties
		public virtual string Name
		{
			get { return Definition.Name; }
		}
		
		public virtual bool EmitsLight
		{
			get { return Definition.EmitsLight; }
		}
		
		public virtual int LightRadius
		{
			get { return Definition.LightRadius; }
		}
		
		public int InstanceId { get { return instanceId; } }
		public DALROVIK.GameData.Objects.DALROVIKGameObject Definition { get { return instanceDefinition; } }
		public DALROVIK.Mapping.DALROVIKMap Map { get { return instanceMap; } }
		public byte Data { get { return instanceData; } set { instanceData = value; } }

		public bool Dead { get { return instanceCurrentHealth <= 0; } }
		/// <summary>
		/// Current over maximum health, e.g. 5 of 20 gives 0.25; it goes negative once damage
		/// passes zero.
		/// </summary>
		public float HealthPercent { get { return (float)instanceCurrentHealth / instanceDefinition.MaxHealth; } }

		public int X { get { return instanceX; } set { instanceX = value; } }
		public int Y { get { return instanceY; } set { instanceY = value; } }
		#endregion

		#region Constructors
		public DALROVIKInstance(DALROVIK.Mapping.DALROVIKMap theMap, DALROVIK.GameData.Objects.DALROVIKGameObject objectDefinition, int x, int y)
		{
			// Generate an instance Id by increasing a counter.
			instanceId = idCounter++;

			// Save the definition.
			instanceDefinition = objectDefinition;

			instanceCurrentHealth = objectDefinition.MaxHealth;

			// Save the map.
			instanceMap = theMap;

			// Save the position.
			instanceX = x;
			instanceY = y;
		}

		public DALROVIKInstance(DALROVIKInstance copy)
		{
			// A copy is a new instance, so it takes the next id, and keeps the original's data byte.
			instanceId = idCounter++;
			instanceData = copy.instanceData;

			// Save the definition.
			instanceDefinition = copy.instanceDefinition;
			// Copies the current health, not the maximum, so a damaged instance stays damaged in
			// the copy.
			instanceCurrentHealth = copy.instanceCurrentHealth;

			// Save the map.
			instanceMap = copy.Map;

			// Save the position.
			instanceX = copy.X;
			instanceY = copy.Y;
		}
		#endregion

		#region Taking Damage
		public virtual void TakeDamage(int amount)
		{
			// Instances whose definition does not take damage, or that are already dead, ignore
			// the call and log nothing.
			if (instanceDefinition.TakesDamage && !Dead)
			{
				instanceCurrentHealth -= amount;

				DALROVIKEngine.TurnTracker.LogAction(instanceDefinition.Name + " takes " + amount + " damage!", DALROVIK.Util.DALROVIKLogMessageType.Standard);
				// Checked after subtracting, so one call can log both messages, e.g. 3 health
				// taking 5 damage ends at -2 and logs the death.
				if (Dead) DALROVIKEngine.TurnTracker.LogAction(instanceDefinition.Name + " dies!", DALROVIK.Util.DALROVIKLogMessageType.Standard);
			}
		}
		#endregion

		#region Base
		public virtual bool Collides(int x, int y)
		{
			return (x == X) && (y == Y);
		}

		public virtual bool Update(float time)
		{
			return false;
		}

		public virtual void Draw(DALROVIK.Console.DALROVIKConsole console, int xOffset, int yOffset, byte animationOffset)
		{
			// The frame index wraps over the frame count, e.g. data 2 plus offset 3 with 4 frames
			// picks frame 1.
			var frame = DALROVIK.GameData.LoadedData.GetFrame(Definition, (byte)((instanceData + animationOffset) % Definition.Frames.Count));

			if (frame != null)
			{
				int x = X - xOffset, y = Y - yOffset;
				// Tiles that fall outside the console after the offset are skipped rather than
				// written.
				if (x < 0 || y < 0 || x > console.TilesWide - 1 || y > console.TilesHigh - 1) return;
				
				console[x, y].Glyph = frame.Glyph;
				console[x, y].ForegroundColor = frame.Color;
			}
		}

		public override string ToString()
		{
			return Definition.Name;
		}

		public override int GetHashCode()
		{
			return instanceId.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			DALROVIKInstance instance = (DALROVIKInstance)obj;

			if (instance != null && instanceId == instance.instanceId)
				return true;

			return false;
		}
		#endregion
	}
}
