/*
 * Holds a fixed-size grid of console tiles addressed by column then row, each tile carrying a
 * glyph name plus foreground and background colors. The constructor delegates to Resize, which
 * checks both sizes and rebuilds every tile with the default blank look. Clear repaints the
 * existing tiles in place without reallocating.
 */
using System;

using DALROVIK.Console.Panels;
using DALROVIK.Instance;
using DALROVIK.Mapping;
using DALROVIK.Util;
using DALROVIK.GameData.Objects;

namespace DALROVIK.Console
{
	public class DALROVIKConsole
	{
		DALROVIKConsoleTile[,] consoleTiles;

		public int TilesWide { get; protected set; }
		public int TilesHigh { get; protected set; }

		/// <summary>
		/// Returns the tile object itself, so callers change a cell by setting its properties; an x
		/// or y outside the grid throws from the array.
		/// </summary>
		public DALROVIKConsoleTile this[int x, int y]
		{
			get
			{
				return this.consoleTiles[x, y];
			}
		}

		public DALROVIKConsole(int tilesWide, int tilesHigh)
		{
			this.Resize(tilesWide, tilesHigh);
		}

		public void Resize(int tilesWide, int tilesHigh)
		{
			if (tilesWide <= 0)
			{
				throw new ArgumentOutOfRangeException("Console width must be greater than zero.");
			}

			if (tilesHigh <= 0)
			{
				throw new ArgumentOutOfRangeException("Console height must be greater than zero.");
			}

			this.TilesWide = tilesWide;
			this.TilesHigh = tilesHigh;
			// Reallocating drops every previous tile, so anything drawn before a resize is lost
			// and old tile references no longer belong to the grid.
			this.consoleTiles = new DALROVIKConsoleTile[this.TilesWide, this.TilesHigh];

			for (int x = 0; x < this.TilesWide; x++)
			{
				for (int y = 0; y < this.TilesHigh; y++)
				{
					this.consoleTiles[x, y] = new DALROVIKConsoleTile();
                    this.consoleTiles[x, y].Glyph = "BLANK";
                    this.consoleTiles[x, y].BackgroundColor = DALROVIKColor.Black;
                    this.consoleTiles[x, y].ForegroundColor = new DALROVIKColor("#FF1d394d");
				}
			}
		}

		public void Clear()
		{
            // Uses the same glyph and colors that Resize gives new tiles, so a cleared console
            // looks freshly built.
            this.Clear("BLANK", new DALROVIKColor("#FF1d394d"), DALROVIKColor.Black);
		}

		public void Clear(string glyph, DALROVIKColor foreColor, DALROVIKColor backColor)
		{
			for (int x = 0; x < this.TilesWide; x++)
			{
				for (int y = 0; y < this.TilesHigh; y++)
				{
					this.consoleTiles[x, y].Glyph = glyph;
					this.consoleTiles[x, y].BackgroundColor = backColor;
					this.consoleTiles[x, y].ForegroundColor = foreColor;
				}
			}
		}
	}
}
