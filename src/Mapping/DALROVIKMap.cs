/*
 * Holds a grid of map spaces and the sets of light sources, always-visible things, running effects
 * and missiles that act on it. Clear fills every space with the terrain named by prePopChar, and
 * Connect then sets each connected tile's Data from its four neighbours. Each frame, Update
 * advances the entities, missiles and effects and drops any that went inactive; CalcVisibility
 * rebuilds the Lit and Visible flags from those sets. Line, GetPathAlongLine and ProjectilePath
 * produce straight squares between two points. FindPath runs a search whose scratch state
 * (Checked, CameFrom, CostSoFar) lives on the spaces and is reset by ClearChecks after each run.
 */
using System;
using System.Collections.Generic;
using DALROVIK.Instance;
using DALROVIK.Instance.Effects;
using DALROVIK.Instance.Missles;
using DALROVIK.Util;
using DALROVIK.Console;
using DALROVIK.Console.Panels;
using DALROVIK.Mapping.FOV;
using DALROVIK.GameData.Sprites;

namespace DALROVIK.Mapping
{
	public class DALROVIKMap
	{
        public bool BlackOut { get; set; }
		public bool AllLit;

		public int Width { get; private set; }
		public int Height { get; private set; }
		public DALROVIKMapSpace[,] MapTiles;

        public HashSet<DALROVIKEffect> ActiveEffects;
        public HashSet<DALROVIKMissle> ActiveMissles;

        /// <summary>
        /// Set by Update when effects were running at the start of the frame and none are left at
        /// the end.
        /// </summary>
        private bool EffectsJustEmtied = false;

		public HashSet<DALROVIKInstance> LightSources;
		public HashSet<DALROVIKInstance> VisionSources;
		public HashSet<DALROVIKInstance> AlwaysVisible;

		public DALROVIKInstanceManager Entites;

		/// <summary>
		/// Every point passed to MarkChecked during a search, emptied again by ClearChecks.
		/// </summary>
		private List<DALROVIKPoint> checkedCells;
        /// <summary>
        /// Key into LoadedData.Terrain that Clear uses for every space, so that key must exist
        /// before the map is built.
        /// </summary>
        private string prePopChar;

		public DALROVIKMap(int w, int h)
		{
            AllLit = false;

			Width = w;
			Height = h;

			MapTiles = new DALROVIKMapSpace[Width, Height];

			ActiveEffects = new HashSet<DALROVIKEffect>();
            ActiveMissles = new HashSet<DALROVIKMissle>();
			LightSources = new HashSet<DALROVIKInstance>();
			Entites = new DALROVIKInstanceManager();
			AlwaysVisible = new HashSet<DALROVIKInstance>();
			VisionSources = new HashSet<DALROVIKInstance>();

            prePopChar = "DEFAULT";

			checkedCells = new List<DALROVIKPoint>();

			// Clear reads prePopChar and the sets, so it has to run after they are assigned.
			Clear();
		}

		public DALROVIKMap(int w, int h, string prepopChar)
		{
            AllLit = false;

			Width = w;
			Height = h;

			MapTiles = new DALROVIKMapSpace[Width, Height];

            this.prePopChar = prepopChar;

			ActiveEffects = new HashSet<DALROVIKEffect>();
            ActiveMissles = new HashSet<DALROVIKMissle>();
			LightSources = new HashSet<DALROVIKInstance>();
			Entites = new DALROVIKInstanceManager();
			AlwaysVisible = new HashSet<DALROVIKInstance>();
			VisionSources = new HashSet<DALROVIKInstance>();
			checkedCells = new List<DALROVIKPoint>();

			Clear();
		}

        public int GetHitChance(DALROVIKPoint p)
        {
            if (InBounds(p.X, p.Y))
            {
                return MapTiles[p.X, p.Y].GetHitChance();
            }

            return 0;
        }

		/// <summary>
		/// Unlike Clear, this also empties VisionSources and the entity manager, but it leaves the
		/// map spaces as they are.
		/// </summary>
		public void ClearEntityCaches()
		{
            ActiveEffects.Clear();
            ActiveMissles.Clear();
			LightSources.Clear();
			VisionSources.Clear();
			AlwaysVisible.Clear();

			Entites.Clear();
		}

		public void Update(float time)
		{
			Entites.Update(time);

			// Burnt-out items are gathered here and removed after the loops, because removing from
			// a HashSet while a foreach walks it would throw.
			HashSet<DALROVIKEffect> burnouts = new HashSet<DALROVIKEffect>();
            HashSet<DALROVIKMissle> missleBurnouts = new HashSet<DALROVIKMissle>();

            bool lightsUpdated = false;

            // Records whether effects were running before this frame's updates, so the end of the
            // method can tell when the last one has expired.
            if (ActiveEffects.Count > 0)
            {
                lightsUpdated = true;
            }

            // Missiles are advanced before effects; ShutDown only changes the missile itself, so
            // calling it inside the loop leaves the set untouched.
            foreach (DALROVIKMissle m in ActiveMissles)
            {
                m.Update(time);

                if (m.Active== false)
                {
                    missleBurnouts.Add(m);
                    m.ShutDown();
                }
            }


			foreach (DALROVIKEffect e in ActiveEffects)
			{
				e.Update(time);

				if (e.Active == false)
				{
					burnouts.Add(e);
					e.ShutDown();
				}
			}

			foreach (DALROVIKEffect burn in burnouts)
			{
				ActiveEffects.Remove(burn);
			}

            foreach (DALROVIKMissle mb in missleBurnouts)
            {
                ActiveMissles.Remove(mb);
            }

            if( lightsUpdated == true && ActiveEffects.Count == 0)
            {
                EffectsJustEmtied = true;
                
            }
		}

		public void GetObjectAt(int x, int y, ref string name, ref string desctiption)
		{
			name = "";
			desctiption = "";

			if (InBounds(x, y))
			{
				MapTiles[x, y].GetObject(out name, out desctiption);
			}
		}

		/// <summary>
		/// Rebuilds every space from scratch, so structures, effects and flags on the old spaces
		/// are lost; Seen, Visible and Lit start as AllLit. VisionSources and Entites are left
		/// alone.
		/// </summary>
		public void Clear()
		{
			ActiveEffects.Clear();
            ActiveMissles.Clear();
			LightSources.Clear();
			AlwaysVisible.Clear();

			for (int x = 0; x < Width; x++)
			{
				for (int y = 0; y < Height; y++)
				{
					MapTiles[x, y] = new DALROVIKMapSpace(this, x, y);
                    MapTiles[x, y].Visible = AllLit;
                    MapTiles[x, y].Seen = AllLit;
                    MapTiles[x, y].Lit = AllLit;
                    MapTiles[x, y].TerrainTile = new DALROVIKInstanceTerrain(this, GameData.LoadedData.Terrain[prePopChar], x, y);
				}
			}
		}

        public void Light()
        {
            // Setting AllLit as well makes a later Clear or CalcVisibility keep the whole map lit
            // instead of undoing this.
            AllLit = true;
			for (int x = 0; x < Width; x++)
			{
				for (int y = 0; y < Height; y++)
				{
					MapTiles[x, y].Visible = true;
                    MapTiles[x, y].Seen = true;
                    MapTiles[x, y].Lit = true;
				}
			}
        }

		/// <summary>
		/// For each tile that is in Connected mode, builds a four-character string in the order up,
		/// down, right, left, with 1 where that neighbour also connects, and stores FromBase3 of it
		/// as Data. For example, connected neighbours above and to the right give "1010". A
		/// neighbour off the map counts as 0.
		/// </summary>
		public void Connect()
		{
			for (int x = 0; x < Width; x++)
			{
				for (int y = 0; y < Height; y++)
				{
					if (IsTerrainConnected(x, y))
					{
						string choices = "";

						if (IsTerrainConnected(x, y - 1))
						{
							choices += "1";
						}
						else
						{
							choices += "0";
						}
						if (IsTerrainConnected(x, y + 1))
						{
							choices += "1";
						}
						else
						{
							choices += "0";
						}
						if (IsTerrainConnected(x + 1, y))
						{
							choices += "1";
						}
						else
						{
							choices += "0";
						}
						if (IsTerrainConnected(x - 1, y))
						{
							choices += "1";
						}
						else
						{
							choices += "0";
						}

                        MapTiles[x, y].TerrainTile.Data = DALROVIKMath.FromBase3(choices);
					}

                    // For a structure, any structure next to it counts as a link, whatever its
                    // sprite mode, but only structures that are themselves Connected get a new
                    // Data.
                    if (MapTiles[x, y].Structure != null)
                    {
                        if (IsStructureConnected(x, y))
                        {
                            string choices = "";

                            if (IsStructure(x, y - 1))
                            {
                                choices += "1";
                            }
                            else
                            {
                                choices += "0";
                            }
                            if (IsStructure(x, y + 1))
                            {
                                choices += "1";
                            }
                            else
                            {
                                choices += "0";
                            }
                            if (IsStructure(x + 1, y))
                            {
                                choices += "1";
                            }
                            else
                            {
                                choices += "0";
                            }
                            if (IsStructure(x - 1, y))
                            {
                                choices += "1";
                            }
                            else
                            {
                                choices += "0";
                            }

                            MapTiles[x, y].Structure.Data = DALROVIKMath.FromBase3(choices);
                        }
                    }
                }
			}
        }

        public bool IsStructureConnected(int x, int y)
        {
            if (InBounds(x, y))
            {
                if (MapTiles[x, y].Structure != null)
                {
                    return MapTiles[x, y].Structure.Definition.SpriteMode == DALROVIKSpriteMode.Connected;
                }
            }

            return false;
        }

        public bool IsStructure(int x, int y)
        {
            if (InBounds(x, y))
            {
                return MapTiles[x, y].Structure != null;
            }

            return false;
        }

		public bool IsTerrainConnected(int x, int y)
		{
			if (InBounds(x, y))
			{
                if (MapTiles[x, y].TerrainTile != null)
                {
                    return MapTiles[x, y].TerrainTile.Definition.SpriteMode == DALROVIKSpriteMode.Connected;
                }
			}

			return false;
		}

		/// <summary>
		/// A point off the map counts as a match for every type.
		/// </summary>
		public bool IsTerrainType(string type, int x, int y)
		{
			if (InBounds(x, y) == false)
			{
				return true;
			}
            return MapTiles[x, y].TerrainTile.Definition.Id == type;
		}

		public bool InBounds(int x, int y)
		{
			return (x >= 0 && x < Width && y >= 0 && y < Height);
		}

		public void Draw(DALROVIKConsole console, DALROVIKPanelMap mapPanel, byte animationOffset, bool drawEntities)
		{
			int screenX = 0;
			int screenY = 0;

			int mapX = 0;
			int mapY = 0;

			// Walks the panel's cells and reads the map at the panel position plus the anchor;
			// cells that fall past the right or bottom edge of the map are left undrawn.
			for (int x = 0; x < mapPanel.Bounds.Width; x++)
			{
				screenX = x + mapPanel.Bounds.X;
				mapX = x + mapPanel.XAnchor;
				for (int y = 0; y < mapPanel.Bounds.Height; y++)
				{
					if (mapX < Width && y + mapPanel.YAnchor < Height)
					{
						screenY = y + mapPanel.Bounds.Y;
						mapY = y + mapPanel.YAnchor;

                        string glyph = MapTiles[mapX, mapY].TerrainTile.Definition.Name;
                   
                        DALROVIKSpriteFrame sprite = MapTiles[mapX, mapY].GetSpriteFrame(animationOffset);

						console[screenX, screenY].Glyph = sprite.Glyph;
                        console[screenX, screenY].ForegroundColor = sprite.Color;
						console[screenX, screenY].BackgroundColor = sprite.BackColor;
					}
				}
			}

			// The entity offset is anchor minus panel origin, so Entites can turn a map position
			// back into a screen cell by subtracting it.
			DALROVIKRect mapBounds = new DALROVIKRect(mapPanel.XAnchor, mapPanel.YAnchor, mapPanel.Bounds.Width, mapPanel.Bounds.Height, true);
			if (drawEntities)
			{
				Entites.Draw(console, mapBounds, mapPanel.XAnchor - mapPanel.Bounds.X, mapPanel.YAnchor - mapPanel.Bounds.Y, animationOffset);
			}
		}

		public void MovePlayer(int x, int y)
		{
		}

		/// <summary>
		/// Keeps LightSources in step with the player's definition after its EmitsLight flag may
		/// have changed.
		/// </summary>
		public void RecheckPlayer()
		{
			if (Entites.Player.Definition.EmitsLight)
			{
                if (LightSources.Contains(Entites.Player) == false)
                {
                    LightSources.Add(Entites.Player);
                }
			}
			else
			{
				if (LightSources.Contains(Entites.Player))
				{
					LightSources.Remove(Entites.Player);
				}
			}
		}

		/// <summary>
		/// The coordinates are only used for the bounds check; out-of-range calls add nothing.
		/// </summary>
		public void PlacePlayer(int x, int y, DALROVIKPlayer player)
		{

			if (OutOfBounds(x, y))
			{
				return;
			}

            Entites.AddPlayer(player);
			
			if (player.Definition.EmitsLight)
			{
				LightSources.Add(player);
			}

			if (player.Definition.AlwaysVisible)
			{
				AlwaysVisible.Add(player);
			}
		}

		public void PlaceMob(int x, int y, DALROVIKInstanceMob mob)
		{
			if (OutOfBounds(x, y))
			{
				return;
			}

			Entites.AddEntity(mob);

			if (mob.Definition.EmitsLight)
			{
				LightSources.Add(mob);
			}

			if (mob.Definition.AlwaysVisible)
			{
				AlwaysVisible.Add(mob);
			}
		}

        public void RemoveMob(DALROVIKInstanceMob mob)
        {
            Entites.Remove(mob);

            if (mob.Definition.EmitsLight)
            {
                LightSources.Remove(mob);
            }

            if (mob.Definition.AlwaysVisible)
            {
                AlwaysVisible.Remove(mob);
            }
        }

		public void SetAlwaysVisible(int x, int y, bool flag)
		{
			if (OutOfBounds(x, y))
			{
				return;
			}

			MapTiles[x, y].AlwaysVisible = flag;
		}

        public void PlaceStructure(int x, int y, DALROVIKInstanceStructure structure)
        {
            if (OutOfBounds(x, y))
            {
                return;
            }

            // The structure is stored on the space itself, not in Entites, so Collision checks it
            // through the space's own passability.
            MapTiles[x, y].Structure = structure;
            
            if (structure.Definition.EmitsLight)
            {
                LightSources.Add(structure);
            }

            if (structure.Definition.AlwaysVisible)
            {
                AlwaysVisible.Add(structure);
            }
        }

		public void PlaceEntity(int x, int y, DALROVIKInstance entity)
		{
			if (OutOfBounds(x, y))
			{
				return;
			}

			Entites.AddEntity(entity);

			if (entity.Definition.EmitsLight)
			{
				this.LightSources.Add(entity);
			}
		}

        public void PlaceMissle(DALROVIKMissle missle)
        {
            missle.Start();
            ActiveMissles.Add(missle);
        }

		/// <summary>
		/// When the space already holds an effect, the new one replaces it only if overwriteAll is
		/// set, or if overwriteSame is set and both share the same group other than -1. For
		/// example, two group-3 effects with overwriteSame replace, but a group -1 effect is
		/// refused unless overwriteAll is set. A replaced effect stays in ActiveEffects until it
		/// expires, and its ShutDown then leaves the new effect on the space.
		/// </summary>
		public void PlaceEffect(int x, int y, DALROVIKEffect effect, bool overwriteSame, bool overwriteAll)
		{
			if (OutOfBounds(x, y))
			{
				return;
			}

			if (MapTiles[x, y].Effect != null)
			{
				if (effect.EffectGroup == -1 || MapTiles[x, y].Effect.EffectGroup != effect.EffectGroup || overwriteSame == false)
				{
					if (overwriteAll == false)
					{
						return;
					}
				}
			}

			effect.Start(MapTiles[x, y]);

			ActiveEffects.Add(effect);
		}

		public DALROVIKInstance EntityCollide(int x, int y)
		{
			return Entites.Collides(x, y);
		}

		/// <summary>
		/// A move is blocked off the map, by any entity standing there (logged by name when log is
		/// set), or by an impassable space.
		/// </summary>
		public bool Collision(int x, int y, bool log = false)
		{
			if (x < 0 || x >= Width || y < 0 || y >= Height)
			{
				return true;
			}
			else
			{
				DALROVIKInstance e = Entites.Collides(x, y);
				if (e != null)
				{
                    if (log)
                    {
                        DALROVIKEngine.TurnTracker.LogAction(e.Name + " blocks this movement.", Util.DALROVIKLogMessageType.Standard);
                    }

					return true;
				}

				return (MapTiles[x, y].IsPassable(log) == false);
			}
		}

		/// <summary>
		/// Off the map counts as not being on a rail.
		/// </summary>
		public bool OnRail(int x, int y)
		{
			if (x < 0 || x > Width - 1 || y < 0 || y > Height - 1)
			{
				return false;
			}

			return MapTiles[x, y].IsRail;
		}

		/// <summary>
		/// Lit, Visible and UIVisible are reset each call, but Seen is left alone so tiles seen
		/// before stay remembered. With AllLit set, everything stays lit and nothing is recast.
		/// </summary>
		public void CalcVisibility()
		{
			for (int x = 0; x < Width; x++)
			{
				for (int y = 0; y < Height; y++)
				{
					MapTiles[x, y].Visible = AllLit;
                    MapTiles[x, y].UIVisible = AllLit;
                    MapTiles[x, y].Lit = AllLit;
				}
			}

            if (AllLit == false)
            {

                DALROVIKMilazzo milaz = new FOV.DALROVIKMilazzo(this);

                // Lights from light sources and light-giving effects are cast before any View;
                // SeeTile further down marks a tile Visible only when it is already Lit.
                foreach (DALROVIKInstance a in this.LightSources)
                {
                    milaz.Light(new DALROVIKPoint(a.X, a.Y), a.Definition.LightRadius);
                }

                foreach (DALROVIKEffect e in this.ActiveEffects)
                {
                    if (e.UIEffect && e.CurrentSpace != null)
                    {
                        
                        UISeeTile(e.CurrentSpace.Position.X, e.CurrentSpace.Position.Y);
                    }

                    // An effect's LightRadius shrinks as it runs: with MaxLightRadius 4 and
                    // PercentDone 0.5 the radius is (int)(4 * 0.5) = 2.
                    if (e.EmitsLight && e.CurrentSpace != null)
                    {
                        milaz.Light(new DALROVIKPoint(e.CurrentSpace.Position.X, e.CurrentSpace.Position.Y), e.LightRadius);
                    }
                }

                if (this.Entites.Player != null)
                {
                    milaz.View(new DALROVIKPoint(Entites.Player.X, Entites.Player.Y), Entites.Player.MobDefinition.SightRadius);
                }

                // A vision source both lights and views its own radius, so its area shows even in
                // darkness.
                foreach (DALROVIKInstance v in VisionSources)
                {
                    milaz.Light(new DALROVIKPoint(v.X, v.Y), v.LightRadius);
                    milaz.View(new DALROVIKPoint(v.X, v.Y), v.LightRadius);
                }
            }
		}

		public bool IsTransparent(int x, int y)
		{
			if (OutOfBounds(x, y))
			{
				return false;
			}

			return MapTiles[x, y].IsTransparent;
		}

		public bool IsPassable(int x, int y, bool log = false)
		{
			if (OutOfBounds(x, y))
			{
				return false;
			}

			return MapTiles[x, y].IsPassable(log);
		}

		/// <summary>
		/// Straight-line (Euclidean) distance; with the end left at its defaults it measures from
		/// (0, 0), so (3, 4) gives 5.
		/// </summary>
		public float GetDistance(int x, int y, int endX = 0, int endY = 0)
		{
			return (float) Math.Sqrt((endX - x) * (endX - x) + (endY - y) * (endY - y));
		}

		public void UISeeTile(int x, int y)
		{
			if (OutOfBounds(x, y))
			{
				return;
			}

			MapTiles[x, y].UIVisible = true;
		}

		public void LightTile(int x, int y)
		{
			if (OutOfBounds(x, y))
			{
				return;
			}

			MapTiles[x, y].Lit = true;
		}

		/// <summary>
		/// Only a lit tile can become Seen and Visible, which ties sight to the lights cast earlier
		/// in CalcVisibility.
		/// </summary>
		public void SeeTile(int x, int y)
		{
			if (OutOfBounds(x, y))
			{
				return;
			}

			if (MapTiles[x, y].Lit)
			{
				MapTiles[x, y].Seen = true;
				MapTiles[x, y].Visible = true;
			}
		}

		public bool OutOfBounds(int x, int y)
		{
			return (x < 0 || y < 0 || x >= Width || y >= Height);
		}

		/// <summary>
		/// Gives the same clamped line of squares as Line, passability ignored.
		/// </summary>
		public List<DALROVIKPoint> GetPathAlongLinePrecalc(int xOrigin, int yOrigin, int xDestination, int yDestination)
		{
			List<DALROVIKPoint> path = new List<DALROVIKPoint>();

			if (xOrigin < 0) { xOrigin = 0; }
			if (xOrigin > Width - 1) { xOrigin = Width - 1; }
			if (xDestination < 0) { xDestination = 0; }
			if (xDestination > Width - 1) { xDestination = Width - 1; }
			if (yOrigin < 0) { yOrigin = 0; }
			if (yOrigin > Height - 1) { yOrigin = Height - 1; }
			if (yDestination < 0) { yDestination = 0; }
			if (yDestination > Height - 1) { yDestination = Height - 1; }

			int dx = Math.Abs(xDestination - xOrigin);
			int dy = Math.Abs(yDestination - yOrigin);
			int sx = xOrigin < xDestination ? 1 : -1;
			int sy = yOrigin < yDestination ? 1 : -1;
			int err = dx - dy;
			int e2;

			while (true)
			{
				path.Add(new DALROVIKPoint(xOrigin, yOrigin));

				if (xOrigin == xDestination && yOrigin == yDestination)
				{
					break;
				}

				e2 = 2 * err;

				if (e2 > -dy)
				{
					err = err - dy;
					xOrigin = xOrigin + sx;
				}

				if (e2 < dx)
				{
					err = err + dx;
					yOrigin = yOrigin + sy;
				}
			}

			return path;
		}

		/// <summary>
		/// Walks the same clamped line as Line but stops before the first impassable square,
		/// leaving it out of the result; if the start itself is impassable the list comes back
		/// empty.
		/// </summary>
		public List<DALROVIKPoint> GetPathAlongLine(int xOrigin, int yOrigin, int xDestination, int yDestination)
		{
			List<DALROVIKPoint> path = new List<DALROVIKPoint>();
			
			if (xOrigin < 0 ) {xOrigin = 0;}
			if (xOrigin > Width - 1) {xOrigin = Width - 1;}
			if (xDestination < 0){xDestination = 0;}
			if (xDestination > Width - 1){xDestination = Width - 1;}
			if (yOrigin < 0){yOrigin = 0;}
			if (yOrigin > Height - 1){yOrigin = Height - 1;}
			if (yDestination < 0){yDestination = 0;}
			if (yDestination > Height - 1){yDestination = Height - 1;}


			int dx = Math.Abs(xDestination - xOrigin);
			int dy = Math.Abs(yDestination - yOrigin);
			int sx = xOrigin < xDestination ? 1 : -1;
			int sy = yOrigin < yDestination ? 1 : -1;
			int err = dx - dy;
			int e2;

            while (true)
			{
				if (IsPassable(xOrigin, yOrigin))
				{
					path.Add(new DALROVIKPoint(xOrigin, yOrigin));

					if (xOrigin == xDestination && yOrigin == yDestination)
					{
						break;
					}

					e2 = 2 * err;

					if (e2 > -dy)
					{
						err = err - dy;
						xOrigin = xOrigin + sx;
					}

					if (e2 < dx)
					{
						err = err + dx;
						yOrigin = yOrigin + sy;
					}
				}
				else
				{
					break;
				}
			}

			return path;
		}

		/// <summary>
		/// Copies the points up to and including the first impassable one, so a shot ends on the
		/// square it hits. The first point is never tested, which lets a shooter standing on a
		/// blocked square still fire. Points are indexed without a bounds check, so they must
		/// already lie on the map, as Line's clamped output does.
		/// </summary>
		public List<DALROVIKPoint> ProjectilePath(List<DALROVIKPoint> points)
		{
			List<DALROVIKPoint> path = new List<DALROVIKPoint>();

			bool projecting = false;

			bool first = true;
			foreach (DALROVIKPoint p in points)
			{
				if (projecting)
				{
					break;
				}

				if (first == false)
				{
					if (projecting)
					{
						break;
					}
					else if (MapTiles[p.X, p.Y].IsPassable() == false)
					{
						projecting = true;
					}
				}

				first = false;
				path.Add(p);

			}

			return path;
		}

		/// <summary>
		/// Clamps both ends onto the map, then steps along the line with the integer error term,
		/// including both ends. For example, (0,0) to (3,1) gives (0,0), (1,0), (2,1), (3,1).
		/// </summary>
		public List<DALROVIKPoint> Line(int xOrigin, int yOrigin, int xDestination, int yDestination)
		{
			List<DALROVIKPoint> path = new List<DALROVIKPoint>();

			if (xOrigin < 0) { xOrigin = 0; }
			if (xOrigin > Width - 1) { xOrigin = Width - 1; }
			if (xDestination < 0) { xDestination = 0; }
			if (xDestination > Width - 1) { xDestination = Width - 1; }
			if (yOrigin < 0) { yOrigin = 0; }
			if (yOrigin > Height - 1) { yOrigin = Height - 1; }
			if (yDestination < 0) { yDestination = 0; }
			if (yDestination > Height - 1) { yDestination = Height - 1; }


			int dx = Math.Abs(xDestination - xOrigin);
			int dy = Math.Abs(yDestination - yOrigin);
			int sx = xOrigin < xDestination ? 1 : -1;
			int sy = yOrigin < yDestination ? 1 : -1;
			int err = dx - dy;
			int e2;

			while (true)
			{
				path.Add(new DALROVIKPoint(xOrigin, yOrigin));

				if (xOrigin == xDestination && yOrigin == yDestination)
				{
					break;
				}

				e2 = 2 * err;

				if (e2 > -dy)
				{
					err = err - dy;
					xOrigin = xOrigin + sx;
				}

				if (e2 < dx)
				{
					err = err + dx;
					yOrigin = yOrigin + sy;
				}
			}

			return path;
		}

		/// <summary>
		/// An entity on the point takes the damage first; the space takes it only when
		/// Entites.TakeDamage returns false. The point is not bounds-checked.
		/// </summary>
		public void TakeDamage(DALROVIKPoint p, int amount)
		{
			if (this.Entites.TakeDamage(p, amount) == false)
			{
				this.MapTiles[p.X, p.Y].TakeDamage(amount);
			}
		}

		/// <summary>
		/// Resets the search scratch on every space so the next FindPath starts from nothing; the
		/// flag has no effect on what is reset.
		/// </summary>
		public void ClearChecks(bool effect)
		{
			for (int x =0; x < this.Width; x++)
			{
				for (int y = 0; y < this.Height; y++)
				{
					MapTiles[x, y].Checked = false;
					MapTiles[x, y].CameFrom = null;
					MapTiles[x, y].CostSoFar = -1;
				}
			}

			checkedCells.Clear();
		}

		public void MarkChecked(DALROVIKPoint p)
		{
			MapTiles[p.X, p.Y].Checked = true;
			checkedCells.Add(p);
		}

		/// <summary>
		/// Searches over eight neighbours, each step costing 1, with frontier priority equal to
		/// cost so far plus the Manhattan distance to the end. A space keeps the first CameFrom it
		/// gets, because a space that already has one is never offered again.
		/// </summary>
		public void FindPath(DALROVIKPoint start, DALROVIKPoint end, List<DALROVIKPoint> path)
		{
			List<DALROVIKPoint> moveList = new List<DALROVIKPoint>();
			moveList.Add(new DALROVIKPoint(-1, -1));
			moveList.Add(new DALROVIKPoint(0, -1));
			moveList.Add(new DALROVIKPoint(1, -1));
			moveList.Add(new DALROVIKPoint(1, 0));
			moveList.Add(new DALROVIKPoint(1, 1));
			moveList.Add(new DALROVIKPoint(0, 1));
			moveList.Add(new DALROVIKPoint(-1, 1));
			moveList.Add(new DALROVIKPoint(-1, 0));

			int checks = 0;
			int curCum = 0;

			try
			{
				DALROVIKPoint currentPos = start;
				DALROVIKPoint endPoint = end;

				Util.Queue.DALROVIKQueue<DALROVIKPoint> frontier = new Util.Queue.DALROVIKQueue<DALROVIKPoint>();
				frontier.Enqueue(currentPos, 0);

				MarkChecked(currentPos);
				MapTiles[currentPos.X, currentPos.Y].CostSoFar = 0;

				while (frontier.Count > 0)
				{
					currentPos = frontier.Dequeue();
					checks++;

                    MarkChecked(currentPos);
					curCum = MapTiles[currentPos.X, currentPos.Y].CostSoFar;

					if (currentPos == endPoint)
					{
						break;
					}

					foreach (DALROVIKPoint v in moveList)
					{
						DALROVIKPoint candidate = new DALROVIKPoint(currentPos.X + v.X, currentPos.Y + v.Y);

						// A candidate has to be on the map, not reached yet and free under
						// Collision, so squares holding entities count as walls. An end square
						// that holds an entity therefore cannot be reached.
						if (InBounds(candidate.X, candidate.Y) &&
							MapTiles[candidate.X, candidate.Y].CameFrom == null &&
							MapTiles[candidate.X, candidate.Y].Checked == false &&
							Collision(candidate.X, candidate.Y) == false)
						{
							int cost = curCum + 1;

							if (MapTiles[candidate.X, candidate.Y].CostSoFar < 0 ||
								MapTiles[candidate.X, candidate.Y].CostSoFar > cost)
							{
								frontier.Enqueue(candidate, cost + DALROVIKPoint.ManhattanDistance(endPoint, candidate));
								
								MapTiles[candidate.X, candidate.Y].CameFrom = currentPos;
								MapTiles[candidate.X, candidate.Y].CostSoFar = cost;
							}
						}
					}
				}

				// Follows CameFrom back from the end until it reaches the start, whose CameFrom
				// stays null. If the end was never reached, only the end itself is added.
				int resultCount = 0;

				path.Clear();
				currentPos = endPoint;
				while (currentPos != null)
				{
					resultCount += 1;
					path.Add(currentPos);
					currentPos = MapTiles[currentPos.X, currentPos.Y].CameFrom;
				}

                if (DALROVIKEngine.DebugMode)
                {

                    System.Console.WriteLine(start.ToString() + " -> " + end.ToString() + " - Checks :" + checks + "  Results : " + resultCount);
                }

                // The scratch state is cleared before returning so that a later search, or a
                // second caller, does not see this run's marks.
                ClearChecks(resultCount == 1);

                // After reversing, the path runs from start to end, and removing the first entry
                // drops the start. An unreachable end, or an end equal to the start, leaves only
                // one entry, so the path comes back empty.
                path.Reverse();
				path.RemoveAt(0);
			}
			catch
			{
                // Any failure during the search still clears the scratch state; the path is left
                // as it was when the failure happened.
                ClearChecks(true);
			}
		}
	}
}
