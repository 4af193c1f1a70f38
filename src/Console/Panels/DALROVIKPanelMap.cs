/*
 * Map panel that scrolls so the look cursor, or the player outside look mode, sits near the panel
 * centre, clamped at the map edges. Update recomputes the anchors and advances the map each frame.
 * UpdateConsole draws the map, and the cursor too while in look mode.
 */
using System;

using DALROVIK.GameData;
using DALROVIK.Util;
using DALROVIK.Input;
using DALROVIK.Instance;
using DALROVIK.GameData.Sprites;
using DALROVIK.Instance.Missles;
using DALROVIK.Mapping;

using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace DALROVIK.Console.Panels
{
    public class DALROVIKPanelMap : DALROVIKPanel
    {
        /// <summary>
        /// XAnchor and YAnchor are the first map column and row shown; XOffset and YOffset are the
        /// screen position of the followed point.
        /// </summary>
        public int XAnchor; // left side / top side
        public int YAnchor;
        public int XOffset;
        public int YOffset;
        public DALROVIKMap Map;
        public DALROVIKMapCursor Cursor;
        public DALROVIKPlayer Player;
        bool lookMode;

        public bool LookMode
        {
            get
            {
                return lookMode;
            }
            set
            {
                lookMode = value;
            }
        }

        /// <summary>
        /// Starts in look mode, with the cursor at the map centre, until SetPlayer is called.
        /// </summary>
        public DALROVIKPanelMap(DALROVIKConsole parent, DALROVIKRect bounds, DALROVIKPanelStyle style, DALROVIKMap map)
            : base(parent, bounds, style)
        {
            Map = map;
            Clear();
            XAnchor = 0;
            YAnchor = 0;
            lookMode = true;
            Cursor = new DALROVIKMapCursor(Map, Map.Width / 2, Map.Height / 2);
        }

        /// <summary>
        /// The player and look mode are kept, but the cursor is rebuilt for the new map.
        /// </summary>
        public void SetMap(DALROVIKMap map)
        {
            Clear();
            XAnchor = 0;
            YAnchor = 0;
            Map = map;
            Cursor = new DALROVIKMapCursor(Map, Map.Width / 2, Map.Height / 2);
        }

        public void SetPlayer(DALROVIKPlayer p)
        {
            Player = p;
            lookMode = false;
            // The player is placed on the current map, so SetMap must come first when switching
            // maps.
            Map.PlacePlayer(p.X, p.Y, p);
        }

        public override void Clear()
        {
        }

        /// <summary>
        /// Example: Map.Width 100, Bounds.Width 40, Bounds.X 0, focus x=5 gives XAnchor -15, which
        /// is clamped to 0, and XOffset 20-15=5. Focus x=95 gives XAnchor 75, clamped to 60, and
        /// XOffset 35, and 95-60=35 is the focus's screen column.
        /// </summary>
        public void UpdateAnchors()
        {
            int focusX = 0;
            int focusY = 0;
            if (lookMode)
            {
                focusX = Cursor.X;
                focusY = Cursor.Y;
            }
            else if (Player != null)
            {
                focusX = Player.X;
                focusY = Player.Y;
            }

            if (Map.Width > Bounds.Width)
            {
                XAnchor = focusX - (Bounds.Width / 2);
                XOffset = (Bounds.Width / 2) + Bounds.X;

                if (XAnchor < 0)
                {
                    XOffset += XAnchor;
                    XAnchor = 0;
                }
                if (XAnchor > Map.Width - Bounds.Width)
                {
                    XOffset += (XAnchor- (Map.Width - Bounds.Width));
                    XAnchor = Map.Width - Bounds.Width;
                }
            }
            else
            {
                // When the map fits in the panel it is shown from column 0, and XOffset keeps its
                // last value.
                XAnchor = 0;
            }

            if (Map.Height > Bounds.Height)
            {
                YAnchor = focusY - (Bounds.Height / 2);
                YOffset = (Bounds.Height / 2) + Bounds.Y;
                if (YAnchor < 0)
                {
                    YOffset += YAnchor;
                    YAnchor = 0;
                }
                if (YAnchor > Map.Height - Bounds.Height)
                {
                    YOffset += (YAnchor - (Map.Height - Bounds.Height));
                    YAnchor = Map.Height - Bounds.Height;
                }
            }
            else
            {
                YAnchor = 0;
            }
            WasUpdated = true;
        }

        public void Update(float time)
        {
            UpdateAnchors();
            Map.Update(time);
        }

        public override void UpdateConsole(byte animationOffset)
        {
            if (IShouldUpdate)
            {
                Map.Draw(ParentConsole, this, animationOffset, true);

                if (lookMode)
                {
                    Cursor.Draw(ParentConsole, XAnchor - Bounds.X, YAnchor - Bounds.Y, animationOffset);
                }
            }
        }
    }
}
