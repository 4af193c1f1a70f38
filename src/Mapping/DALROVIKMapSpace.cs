/*
 * One map cell: its terrain, structure, items and effect, plus the knowledge flags (Visible, Seen,
 * Lit, AlwaysVisible and the private scanned) that decide what the player is told about it.
 * GetObject, GetDescription and GetSpriteFrame turn the contents and flags into text or a frame,
 * each looking up a mob in the map's MobTracker by this cell's Position. Scan records which scan
 * glyph to show later, and GetSpriteFrame records lastSeen, so cells that are only remembered keep
 * showing their last known look. Passability, transparency and rail come from the structure and
 * terrain definitions, and dead pieces stop counting as blockers. Static helpers deep-copy and
 * rotate 2D arrays of cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALROVIK.Util;
using DALROVIK.Instance;
using DALROVIK.GameData;
using DALROVIK.GameData.Sprites;

namespace DALROVIK.Mapping
{
    public class DALROVIKMapSpace
    {
        #region fields
        public DALROVIKInstanceTerrain TerrainTile;
        public DALROVIKInstanceStructure Structure;
        public DALROVIKPoint Position;
        public List<DALROVIKInstanceItem> Items;
        /// <summary>
        /// Needed for the mob lookup and the BlackOut switch.
        /// </summary>
        DALROVIKMap map;
        
        public bool Checked;
        public DALROVIKPoint CameFrom;

        /// <summary>
        /// UI glyph key chosen by Scan; it stays null until the first scan.
        /// </summary>
        string lastScanChar;
        /// <summary>
        /// Set only by Scan and never cleared in this class.
        /// </summary>
        bool scanned;

        /// <summary>
        /// Mapspace is seen, but not visible (hackers with door cameras)
        /// </summary>
        public bool Seen;

        /// <summary>
        /// Mapspace struck by ambient light
        /// </summary>
        public bool Lit;

        /// <summary>
        /// Mapspace has a players LOS
        /// </summary>
        public bool Visible;

        /// <summary>
        /// UI should not use this information for FOW
        /// </summary>
        public bool UIVisible;

        /// <summary>
        /// No fog of war, ever.
        /// </summary>
        public bool AlwaysVisible;
        /// <summary>
        /// When set, its colour becomes the frame background, provided the cell is known in some
        /// way or the effect itself scans or is always visible.
        /// </summary>
        public DALROVIK.Instance.Effects.DALROVIKEffect Effect;
        /// <summary>
        /// Copy of the last frame drawn while the cell was in view; reused when the cell is only
        /// Seen.
        /// </summary>
        public DALROVIKSpriteFrame lastSeen;

        /// <summary>
        /// Glyph shown when nothing is known about the mapspace
        /// </summary>
        public string DefaultGlyph { get; set; }

        /// <summary>
        /// Frame offset of the default glyph
        /// </summary>
        public byte DefaultData { get; set; }

        public int CostSoFar = -1;

        #endregion

        /// <summary>
        /// Mapspace constructor
        /// </summary>
        /// <param name="m">Reference to the map this is included in</param>
        /// <param name="x">Location x</param>
        /// <param name="y">Location y</param>
        public DALROVIKMapSpace(DALROVIKMap m, int x, int y)
        {
            map = m;
            Position = new DALROVIKPoint(x, y);
            TerrainTile = null;
            Structure = null;
            Items = new List<DALROVIKInstanceItem>();
            Seen = false;
            Visible = false;
            Lit = false;
            scanned = false;
            AlwaysVisible = false;
            Effect = null;

            // default frames
            DefaultGlyph = "STATIC";
            // Alternate rows start the default glyph one frame apart: with y = 3 this is 1, and
            // GetSpriteFrame adds it to the animation offset.
            DefaultData = (byte)(y % 2);
        }

        /// <summary>
        /// Hitchance representation of the mapspace
        /// </summary>
        /// <returns>Hit chance</returns>
        public int GetHitChance()
        {
            // Checked in priority order. Any cell that is Visible gives 90; seen but not visible
            // gives 60 whether or not it was scanned; only scanned gives 50; nothing known gives
            // 10. AlwaysVisible does not enter into it.
            if(Seen == false && Visible == false && scanned == false)
            {
                return 10;
            }
            if (scanned == true && Visible == false && Seen == false)
            {
                return 50;
            }
            if (Seen == true && Visible == false)
            {
                return 60;
            }
            if (Visible == true)
            {
                return 90;
            }
            return 0;
        }

        /// <summary>
        /// Retreive the display name and description of this mapspace
        /// </summary>
        /// <param name="name">return variable for name</param>
        /// <param name="desctiption">return variable for description</param>
        public void GetObject(out string name, out string desctiption)
        {
            // Left empty if no branch below assigns, for example a scanned cell with neither
            // structure nor terrain.
            string n = "";
            string d = "";

            DALROVIKInstanceMob m;
            // Mob text is written first, and the blocks below overwrite it whenever they assign. A
            // visible cell holding both a mob and a structure therefore reports the structure. An
            // unknown cell with a mob reports "Unknown".
            if (map.Entites.MobTracker.TryGetValue(Position, out m))
            {
                if (Visible || AlwaysVisible)
                {
                    if (m.Dead)
                    {
                        n = m.Definition.Name + " (Dead)";
                        d = m.Definition.Description;
                    }
                    else
                    {
                        n = m.Definition.Name;
                        d = m.Definition.Description;
                    }
                }
                else if (scanned)
                {
                    if (m.Dead)
                    {
                        n = m.Definition.ScannedName + " (Dead)";
                        d = m.Definition.ScannedDescription;
                    }
                    else
                    {
                        n = m.Definition.ScannedName;
                        d = m.Definition.ScannedDescription;
                    }
                }
            }


            // Seen alone is enough to describe the structure or terrain, unlike the mob text
            // above, which needs Visible or AlwaysVisible.
            if (Visible || AlwaysVisible || Seen)
            {
                if (Structure != null)
                {
                    if (Structure.Dead)
                    {
                        n = Structure.Name + " (Destroyed)";
                        d = "This used to be a " + Structure.Name + ", but now looks more like a pile of wreckage";
                    }
                    else
                    {
                        n = Structure.Name;
                        d = Structure.Definition.Description;
                    }
                }
                else if (TerrainTile != null)
                {
                    if (TerrainTile.Dead)
                    {
                        n = TerrainTile.Name;
                        // Dead terrain keeps its name and only gets the burnt description.
                        d = "The " + TerrainTile.Name+ ", is charred black and smoke drifts up from the ash.";
                    }
                    else
                    {
                        n = TerrainTile.Name;
                        d = TerrainTile.Definition.Description;
                    } 
                }
            }
            else if (scanned)
            {
                if (Structure != null)
                {
                    n = "Unknown Object";
                    d = "The scan shows something is here, but no detail on what it actually is.";
                }
                else if (TerrainTile != null)
                {
                    n = "Unknown Terrain";
                    d = "Nothing shows up on the scanner.";
                }

                      
            }
            else
            {
                n = "Unknown";
                d = "Scan or use a camera to identify what is here.";
            }

            name = n;
            desctiption = d;

        }

        /// <summary>
        /// Retreive a displayname to represent this mapspace, intended for furture use parsing the input
        /// </summary>
        /// <returns>Display name</returns>
        public string GetDescription()
        {

            // Unlike GetObject this returns early, so a mob that is visible or scanned wins over
            // the structure. When a mob is present but neither visible nor scanned, the whole
            // else-if chain is skipped and the result is "Unknown", even on a Seen cell.
            DALROVIKInstanceMob m;
            if (map.Entites.MobTracker.TryGetValue(Position, out m))
            {
                if (Visible || AlwaysVisible)
                {
                    if (m.Dead)
                    {
                        return m.Definition.Name + " (Dead)";
                    }
                    else
                    {
                        return m.Definition.Name;
                    }
                }
                else if (scanned)
                {
                    if (m.Dead)
                    {
                        return m.Definition.ScannedName + " (Dead)";
                    }
                    else
                    {
                        return m.Definition.ScannedName;
                    }
                }
            }
            else if (Visible || AlwaysVisible || Seen)
            {
                // Structure or terrain names are given only when the cell holds no items;
                // otherwise the result falls through to "Unknown".
                if (Items.Count <= 0)
                {
                    if (Structure != null)
                    {
                        if (Structure.Dead)
                        {
                            return Structure.Name + " (Destroyed)";
                        }
                        else
                        {
                            return Structure.Name;
                        }
                    }
                    else if (TerrainTile != null)
                    {
                        if (TerrainTile.Dead)
                        {
                            // Uses the definition's name, while GetObject uses TerrainTile.Name.
                            return TerrainTile.Definition.Name + " (Singed)";
                        }
                        else
                        {
                            return TerrainTile.Definition.Name;
                        }
                    }
                }
            }
            else if (scanned)
            {
                if (Items.Count <= 0)
                {
                    if (Structure != null)
                    {
                        return "Unknown Object";
                    }
                    else if (TerrainTile != null)
                    {
                        return "Unknown Terrain";
                    }
                }
            }
            return "Unknown";

        }

        /// <summary>
        /// Retrieve a frame representing the mapspace
        /// </summary>
        /// <param name="animationOffset">Current animation frame</param>
        /// <returns></returns>
        public DALROVIKSpriteFrame GetSpriteFrame(byte animationOffset)
        {
            DALROVIKSpriteFrame frame = null;
            byte d = 0;

            DALROVIKInstanceMob m;
            // m stays null when no mob stands here, and the branches below test for that.
            map.Entites.MobTracker.TryGetValue(Position, out m);

            // During a blackout every cell shows the animated default glyph regardless of what it
            // holds or what is known about it.
            if(map.BlackOut == true)
            {
                // With animationOffset 5, DefaultData 1 and 4 frames, this gives (5 + 1) % 4 = 2.
                int ofs = (animationOffset + DefaultData) % LoadedData.UI[DefaultGlyph].Frames.Count;
                frame = LoadedData.UI[DefaultGlyph].Frames[(byte)ofs].Clone();
            }
            else
            {
                if ((Visible || AlwaysVisible) && m != null)
                {
                    // Reached only when AlwaysVisible is set without Visible: the mob is drawn as
                    // the generic scan marker, not with its own sprite.
                    if(Visible == false)
                    {
                        frame = LoadedData.UI["SCAN_MOB"].Frames[0].Clone();
                    }
                    else if(m.Dead)
                    {
                        // Dead mobs need a DeadFrame on their definition.
                        frame = m.Definition.DeadFrame.Clone();
                    }
                    else
                    {
                        // Animated sprites advance only in lit cells; unlit ones stay on Data
                        // modulo the frame count. With Data 2, 3 frames and offset 4, lit gives 6
                        // % 3 = 0 and unlit gives 2. Static sprites use Data directly as the key,
                        // with no modulo.
                        if (m.Definition.SpriteMode == DALROVIKSpriteMode.Animated)
                        {
                            if (Lit)
                            {
                                d = (byte)((animationOffset + m.Data) % m.Definition.Frames.Count);
                            }
                            else
                            {
                                d = (byte)((m.Data) % m.Definition.Frames.Count);
                            }
                        }
                        else
                        {
                            d = m.Data;
                        }

                        frame = m.Definition.Frames[d].Clone();
                        // lastSeen is updated here only for live mobs in view, so the cell later
                        // remembers the mob rather than the ground.
                        lastSeen = frame.Clone();
                    }

                    if(frame != null)
                    {
                        if (Visible == false && AlwaysVisible == false && Seen == false)
                        {
                            frame.Color = DALROVIKColor.Black;
                        }
                        else if (Visible == false && AlwaysVisible == false && Seen == true)
                        {
                            frame.Color = new DALROVIKColor("#FF162a36");
                        }
                    }

                    else
                    {
                        int ofs = (animationOffset + DefaultData) % LoadedData.UI[DefaultGlyph].Frames.Count;
                        frame = LoadedData.UI[DefaultGlyph].Frames[(byte)ofs].Clone();
                    }
                }
                //Scanned
                else if (scanned && Seen && !Visible && !AlwaysVisible && m != null)
                {
                    if (lastScanChar == "SCAN_MOB")
                    {
                        frame = LoadedData.UI[lastScanChar].Frames[0].Clone();
                    }
                    else
                    {
                        frame = lastSeen != null ? lastSeen.Clone() : LoadedData.UI[lastScanChar].Frames[0].Clone();
                    }

                    if (frame != null)
                    {
                        if (Visible == false && AlwaysVisible == false && Seen == false)
                        {
                            frame.Color = DALROVIKColor.Black;
                        }
                        else if (Visible == false && AlwaysVisible == false && Seen == true)
                        {
                            frame.Color = new DALROVIKColor("#FF162a36");
                        }
                    }
                }
                else if (Visible || Seen || AlwaysVisible)
                {
                    // Cells that are only Seen show their remembered frame rather than their
                    // current contents, so changes made out of sight stay hidden until the cell is
                    // visible again.
                    if (Seen && !Visible && !AlwaysVisible && lastSeen != null)
                    {
                        frame = lastSeen.Clone();
                    }
                    else if (Structure != null)
                    {
                        if(Structure.Dead)
                        {
                            frame = Structure.Definition.DeadFrame.Clone();
                        }
                        else
                        {
                            if (Structure.Definition.SpriteMode == DALROVIKSpriteMode.Animated)
                            {
                                if (Lit)
                                {
                                    d = (byte)((animationOffset + Structure.Data) % Structure.Definition.Frames.Count);
                                }
                                else
                                {
                                    d = (byte)((Structure.Data) % Structure.Definition.Frames.Count);
                                }
                            }
                            else
                            {
                                d = Structure.Data;
                            }

                            frame = Structure.Definition.Frames[d].Clone();
                        }
                    }
                    else if (TerrainTile != null)
                    {
                        if (TerrainTile.Dead)
                        {
                            frame = TerrainTile.Definition.DeadFrame.Clone();
                        }
                        else
                        {
                            if (TerrainTile.Definition.SpriteMode == DALROVIKSpriteMode.Animated)
                            {
                                if (Lit)
                                {
                                    d = (byte)((animationOffset + TerrainTile.Data) % TerrainTile.Definition.Frames.Count);
                                }
                                else
                                {
                                    d = (byte)((TerrainTile.Data) % TerrainTile.Definition.Frames.Count);
                                }
                            }
                            else
                            {
                                d = TerrainTile.Data;
                            }

                            frame = TerrainTile.Definition.Frames[d].Clone(); 
                        }
                    }

                    if (frame != null)
                    {
                        if (Visible == false && AlwaysVisible == false && Seen == false)
                        {
                            frame.Color = DALROVIKColor.Black;
                        }
                        else if (Visible == false && AlwaysVisible == false && Seen == true)
                        {
                            frame.Color = new DALROVIKColor("#FF162a36");
                        }
                    }
                    else
                    {
                        int ofs = (animationOffset + DefaultData) % LoadedData.UI[DefaultGlyph].Frames.Count;
                        frame = LoadedData.UI[DefaultGlyph].Frames[(byte)ofs].Clone();
                    }
                    // Stores whatever was just drawn, including any tint, as the new memory of
                    // this cell.
                    lastSeen = frame.Clone();
                }
                else if (scanned && lastScanChar != "")
                {
                    frame = LoadedData.UI[lastScanChar].Frames[0].Clone();
                }
                else
                {
                    int ofs = (animationOffset + DefaultData) % LoadedData.UI[DefaultGlyph].Frames.Count;
                    frame = LoadedData.UI[DefaultGlyph].Frames[(byte)ofs].Clone();
                }
            }

            
            if(Effect != null)
            {
                // The effect colour goes on the background, so the sprite underneath stays
                // readable.
                if(Visible || UIVisible || Seen || scanned || Effect.Scans || Effect.AlwaysVisible)
                {
                    frame.BackColor = this.Effect.GetColor();
                }
            }

            if (frame == null)
            {
                frame.BackColor = new DALROVIK.Util.DALROVIKColor("#FF162a36");
            }

            return frame;
        }

        /// <summary>
        /// Perform a scanning operation from a device
        /// </summary>
        public void Scan()
        {
            // Chosen in priority order: mob, rail structure, solid structure, solid terrain, open.
            // A structure that is both rail and solid therefore scans as rail. Dead status is not
            // considered.
            DALROVIKInstanceMob m;
            map.Entites.MobTracker.TryGetValue(Position, out m);

            scanned = true;
            if (m != null)
            {
                //Scan: Mob
                lastScanChar = "SCAN_MOB";
            }
            else if (Structure != null && Structure.Definition.Rail == true)
            {
                // Scanned rail
                lastScanChar = "SCAN_RAIL";
            }
            else if (Structure != null && Structure.Definition.Solid == true)
            {
                // scanned solid structure;
                lastScanChar = "SCAN_SMALL";
            }
            else if (TerrainTile != null && TerrainTile.Definition.Solid == true)
            {
                //scanned solid terrain
                lastScanChar = "SCAN_TERRAIN";
            }
            else
            {
                //scanned open
                lastScanChar = "SCAN_OPEN";
            }

        }

        /// <summary>
        /// Is this map space rail?
        /// </summary>
        public bool IsRail {
            get
            {
                // Terrain is checked first: when its rail flag is set, the answer comes from the
                // terrain alone, and a dead rail terrain gives false without the structure being
                // looked at.
                if (TerrainTile != null && TerrainTile.Definition.Rail == true)
                {
                    if (TerrainTile.Dead)
                    {
                        return false;
                    }
                    return true;
                }
                else if (Structure != null && Structure.Definition.Rail == true)
                {
                    if (Structure.Dead)
                    {
                        return false;
                    }
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Is this map space passable
        /// </summary>
        /// <param name="log">Should the turn tracker announce failure reason</param>
        /// <returns></returns>
        public bool IsPassable(bool log = false)
        {
            // Only solid terrain or a solid structure blocks; items and mobs are not considered.
            // Terrain is checked first, so dead solid terrain returns true without the structure
            // being looked at. The message is logged only when the cell blocks and log is true.
            if (TerrainTile != null && TerrainTile.Definition.Solid == true)
            {
                if (TerrainTile.Dead)
                {
                    return true;
                }
                else
                {
                    if(log)
                    {
                        DALROVIKEngine.TurnTracker.LogAction(TerrainTile.Name + " is in the way.", DALROVIKLogMessageType.Standard);
                    }
                    return false;
                }
            }
            else if (Structure != null && Structure.Definition.Solid == true)
            {
                if (Structure.Dead)
                {
                    return true;
                }
                else
                {
                    if (log)
                    {
                        DALROVIKEngine.TurnTracker.LogAction(Structure.Name + " is in the way.", DALROVIKLogMessageType.Standard);
                    }
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// Is this map space transparent
        /// </summary>
        public bool IsTransparent {
            get
            {
                // The structure is checked before the terrain, the reverse of IsPassable. A dead
                // opaque structure returns true without the terrain being looked at.
                if (Structure != null && Structure.Definition.Transparent == false)
                {
                    if (Structure.Dead)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (TerrainTile != null && TerrainTile.Definition.Transparent == false)
                {
                    if (TerrainTile.Dead)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Copies the contents through their copy constructors but builds a fresh cell. Knowledge
        /// flags, scan state, lastSeen and Effect are not carried over and keep their constructor
        /// defaults, and the copy refers to the same map.
        /// </summary>
        public DALROVIKMapSpace Clone()
        {
            DALROVIKMapSpace space = new DALROVIKMapSpace(map, Position.X, Position.Y);
            space.TerrainTile = new DALROVIKInstanceTerrain(TerrainTile);
            if (Structure != null)
            {
                space.Structure = new DALROVIKInstanceStructure(Structure);
            }
            

            foreach (DALROVIKInstanceItem item in Items)
            {
                space.Items.Add(new DALROVIKInstanceItem(item));
            }

            return space;
        }

        /// <summary>
        /// The hash comes from Position alone; Equals is not overridden, so equality is still by
        /// reference.
        /// </summary>
        public override int GetHashCode()
        {
            return Position.GetHashCode();
        }

        /// <summary>
        /// A live structure takes all the damage; the terrain is damaged only when there is no live
        /// structure. Items and mobs are untouched.
        /// </summary>
        public void TakeDamage(int amount)
        {
            if(Structure != null && Structure.Dead == false)
            {
                Structure.TakeDamage(amount);
            }
            else if(TerrainTile != null && TerrainTile.Dead == false)
            {
                TerrainTile.TakeDamage(amount);
            }
        }


        #region Static methods
        // http://stackoverflow.com/questions/2720676/how-would-i-do-a-fast-rotation-of-an-array-in-c-sharp
        /// <summary>
        /// Rotate a 2 dimensional array of mapspaces
        /// </summary>
        /// <param name="array">Array to rotate</param>
        /// <param name="rotate">
        /// Rotational degree to rotate array by
        ///  None - no rotation                    [[0][0][0]]
        ///                                        [[0][0][0]]
        ///                                        [[0][0][0]] 
        ///   
        ///  W    - 90o CCW                        [[2][1][0]]
        ///                                        [[2][1][0]]
        ///                                        [[2][1][0]]     
        ///  
        ///  S    - 180o CCW                       [[2][2][2]]
        ///                                        [[1][1][1]]
        ///                                        [[0][0][0]]     
        ///  
        ///  E    - 90o CCW                        [[0][1][2]]
        ///                                        [[0][1][2]]
        ///                                        [[0][1][2]]     
        /// </param>
        /// <returns>Rotated mapspace array</returns>
        public static DALROVIKMapSpace[,] RotateArray(DALROVIKMapSpace[,] array, DALROVIKDirection rotate)
        {
            // Works on a deep copy, so the input array is left unchanged, and directions not
            // listed return that copy unrotated. For W, a 2x3 array [a b c; d e f] transposes to
            // [a d; b e; c f], then each row reverses to [d a; e b; f c]. Cells keep their
            // original Position values.
            DALROVIKMapSpace[,] noob = CopyArray(array);
            switch (rotate)
            {
                case DALROVIKDirection.W:
                    noob = DALROVIKMapSpace.Transpose(noob);
                    DALROVIKMapSpace.ReverseRows(noob);
                    break;
                case DALROVIKDirection.E:
                    noob = DALROVIKMapSpace.Transpose(noob);
                    DALROVIKMapSpace.ReverseColumns(noob);
                    break;
                case DALROVIKDirection.S:
                    DALROVIKMapSpace.ReverseRows(noob);
                    DALROVIKMapSpace.ReverseColumns(noob);
                    break;
            }
            return noob;
        }

        /// <summary>
        /// Create a new indepedent array 
        /// </summary>
        /// <param name="array">Array to clone</param>
        /// <returns>A cloned array</returns>
        public static DALROVIKMapSpace[,] CopyArray(DALROVIKMapSpace[,] array)
        {
            // Every entry is cloned, so every entry must be non-null or Clone throws.
            DALROVIKMapSpace[,] temp = new DALROVIKMapSpace[array.GetLength(0), array.GetLength(1)];
            for (int x = 0; x < array.GetLength(0); x++)
            {
                for (int y = 0; y < array.GetLength(1); y++)
                {
                    temp[x, y] = array[x, y].Clone();
                }
            }
            return temp;

        }

        /// <summary>
        /// Transpose an array
        /// </summary>
        /// <param name="array">Array to transpose</param>
        /// <returns>The transposed array, its sides swapped</returns>
        public static DALROVIKMapSpace[,] Transpose(DALROVIKMapSpace[,] array)
        {
            // The dimensions swap: a 2x3 input gives a 3x2 result. Only the references move; no
            // cell is copied.
            DALROVIKMapSpace[,] transposed = new DALROVIKMapSpace[array.GetLength(1), array.GetLength(0)];
            for (int row = 0; row < array.GetLength(0); ++row)
            {
                for (int col = 0; col < array.GetLength(1); ++col)
                {
                    transposed[col, row] = array[row, col];
                }
            }
            return transposed;
        }

        /// <summary>
        /// Reverse mapspaces in a given row
        /// </summary>
        /// <param name="array">Array to reverse</param>
        /// <param name="row">Index of the row</param>
        public static void ReverseRow(DALROVIKMapSpace[,] array, int row)
        {
            // The two indices walk toward each other and stop when they meet. For a row of length
            // 5 this swaps 0 with 4 and 1 with 3, and 2 stays in place.
            for (int i = 0, j = array.GetLength(1) - 1; i < j; i++, j--)
            {
                DALROVIKMapSpace tmp = array[row, i];
                array[row, i] = array[row, j];
                array[row, j] = tmp;
            }
        }

        /// <summary>
        /// Reverse all rows
        /// </summary>
        /// <param name="array">Array to reverse</param>
        public static void ReverseRows(DALROVIKMapSpace[,] array)
        {
            for (int i = 0; i < array.GetLength(0); i++)
            {
                ReverseRow(array, i);
            }
            
        }

        /// <summary>
        /// Reverse mapspaces in a given column
        /// </summary>
        /// <param name="array">Array to reverse</param>
        /// <param name="col">Index of the column</param>
        public static void ReverseCol(DALROVIKMapSpace[,] array, int col)
        {

            // Same walk as ReverseRow, but along the first dimension of one column.
            for (int i = 0, j = array.GetLength(0) - 1; i < j; i++, j--)
            {
                DALROVIKMapSpace tmp = array[i, col];
                array[i, col] = array[j, col];
                array[j, col] = tmp;
            }
        }

        /// <summary>
        /// Reverse all columns
        /// </summary>
        /// <param name="array">Array to reverse</param>
        public static void ReverseColumns(DALROVIKMapSpace[,] array)
        {
            // Runs once for each index of the second dimension, so every column is reversed in
            // place.
            for (int i = 0; i < array.GetLength(1); i++)
            {
                ReverseCol(array, i);
            }

        }
        #endregion
    }
}
