/*
 * Recursive shadowcasting field of view. Light and View mark the origin and then sweep the eight
 * octants around it, calling Compute with the same arguments except the lighting flag, which
 * decides whether tiles are lit or seen. Compute works in octant-local coordinates, with x as the
 * distance along the main axis and y as the offset toward the diagonal. It scans column by column,
 * keeping the visible wedge between a top and a bottom Slope. It narrows that wedge or recurses
 * when walls split it. BlocksLight, SetLit and SetVisible turn local coordinates into map
 * coordinates with the same octant switch.
 */
using DALROVIK.Util;

namespace DALROVIK.Mapping.FOV
{
	class DALROVIKMilazzo : DALROVIKFov
	{
		public DALROVIKMilazzo(DALROVIKMap theMap) : base(theMap)
		{

		}

		public override void Light(DALROVIKPoint origin, int radius)
		{
			Map.LightTile (origin.X, origin.Y);

			for (var k = 0u; k < 8u; k++) {
				// Each octant starts at column 1 with a wedge from the diagonal (1/1) down to the
				// axis (0/1).
				Compute(true, k, origin, radius, 1u, new Slope(1u, 1u), new Slope(0u, 1u));
			}
		}

		public override void View(DALROVIKPoint origin, int radius)
		{
			Map.SeeTile (origin.X, origin.Y);

			for (var k = 0u; k < 8u; k++) {
				Compute (false, k, origin, radius, 1u, new Slope (1u, 1u), new Slope (0u, 1u));
			}
		}

		/// <summary>
		/// Wedge boundaries change as the method runs; a negative rangeLimit skips the distance
		/// check on each tile.
		/// </summary>
		private void Compute(bool lighting, uint octant, DALROVIKPoint origin, int rangeLimit, uint x, Slope top, Slope bottom) 
		{
			for (; x <= (uint)rangeLimit; x++) {
				uint topY;

				if (top.X == 1u) {
					topY = x;
				} else {
					// Rounds the row where the top line crosses x − ½. Example: top 1/2, x 3 gives
					// (5 * 1 + 2) / 4 = 1.
					topY = ((x * 2u - 1u) * top.Y + top.X) / (top.X * 2u);

					// Adjusts the top row by one tile: from a wall it moves up when the line
					// reaches the wall's upper edge and the tile above is clear; from a clear tile
					// it moves up when the line passes above the upper edge, measured half a
					// column further when the tile diagonally ahead blocks.
					if (this.BlocksLight (x, topY, octant, origin)) {
						if (top.GreaterOrEqual (topY * 2u + 1u, x * 2u) &&
							!this.BlocksLight (x, topY + 1u, octant, origin)) {
							topY++;
						}
					} else {
						var ax = x * 2u;

						if (this.BlocksLight (x + 1u, topY + 1u, octant, origin)) {
							ax++;
						}

						if (top.Greater (topY * 2u + 1u, ax)) {
							topY++;
						}
					}
				}

				uint bottomY;

				if (bottom.Y == 0u) {
					bottomY = 0u;
				} else {
					bottomY = ((x * 2u - 1u) * bottom.Y + bottom.X) / (bottom.X * 2u);

					// Skips up past a wall on the bottom row when the bottom line reaches that
					// wall's upper edge and the tile above is clear.
					if (bottom.GreaterOrEqual (bottomY * 2u + 1u, x * 2u) &&
						this.BlocksLight (x, bottomY, octant, origin) &&
						!(this.BlocksLight (x, bottomY + 1u, octant, origin))) {
						bottomY++;
					}
				}

				// The value is −1 before any tile in range, 0 after a clear tile and 1 after a
				// wall.
				var wasOpaque = -1;

				// The int casts let the loop end when bottomY is 0, because y-- on an unsigned 0
				// wraps to a value that casts to −1.
				for (var y = topY; (int)y >= (int)bottomY; y--) {
					if (rangeLimit < 0 || Map.GetDistance ((int)x, (int)y, 0, 0) <= rangeLimit) {
						var isOpaque = this.BlocksLight (x, y, octant, origin);
						// Walls always show. A clear tile on the top or bottom row shows only if
						// the wedge passes a point a quarter tile inside its corner: (x + ¼, y −
						// ¼) for the top row and (x − ¼, y + ¼) for the bottom row.
						var isVisible = isOpaque ||
						                ((y != topY || top.Greater (y * 4u - 1u, x * 4u + 1u)) &&
										(y != bottomY || bottom.Less (y * 4u + 1u, x * 4u - 1u)));

						if (isVisible) {
							if (lighting) {
								this.SetLit (x, y, octant, origin);
							} else {
								this.SetVisible (x, y, octant, origin);
							}
						}

						// The last column feeds no further columns, so the wedge bookkeeping is
						// skipped.
						if (x == rangeLimit) {
							continue;
						}

						if (isOpaque) {
							// A clear run above has ended at a wall. If the gap still lies under
							// the top line, it becomes the new bottom at the last row; otherwise
							// it is scanned by recursion while this column continues. If the gap
							// is not under the top line and this is the last row, nothing is left
							// to scan.
							if (wasOpaque == 0) {
								var nx = x * 2u;
								var ny = y * 2u + 1u;

								if (this.BlocksLight (x, y + 1u, octant, origin)) {
									nx--;
								}

								if (top.Greater (ny, nx)) {
									if (y == bottomY) {
										bottom = new Slope (ny, nx);
										break;
									} else {
										this.Compute (lighting, octant, origin, rangeLimit, x + 1u, top, new Slope (ny, nx));
									}
								} else {
									if (y == bottomY) {
										return;
									}
								}
							}

							wasOpaque = 1;
						} else {
							// A wall run above has ended at a clear tile, so the top line drops to
							// the wall's lower edge. If that meets the bottom line, the wedge is
							// closed.
							if (wasOpaque > 0) {
								var nx = x * 2u;
								var ny = y * 2u + 1u;

								if (this.BlocksLight (x + 1u, y + 1u, octant, origin)) {
									nx++;
								}

								if (bottom.GreaterOrEqual (ny, nx)) {
									return;
								}

								top = new Slope (ny, nx);
							}

							wasOpaque = 0;
						}
					}
				}

				// The column ended on a wall or had no tile in range, so no open wedge reaches the
				// next column.
				if (wasOpaque != 0) {
					return;
				}
			}
		}

		/// <summary>
		/// Example: origin (10,10), octant 1, local (3,1) gives map (11,7). This switch must stay
		/// identical to the ones in SetLit and SetVisible.
		/// </summary>
		private bool BlocksLight (uint x, uint y, uint octant, DALROVIKPoint origin)
		{
			var nx = origin.X;
			var ny = origin.Y;

			switch (octant) {
			case 0:
				nx += (int)x;
				ny -= (int)y;
				break;

			case 1:
				nx += (int)y;
				ny -= (int)x;
				break;

			case 2:
				nx -= (int)y;
				ny -= (int)x;
				break;

			case 3:
				nx -= (int)x;
				ny -= (int)y;
				break;

			case 4:
				nx -= (int)x;
				ny += (int)y;
				break;

			case 5:
				nx -= (int)y;
				ny += (int)x;
				break;

			case 6:
				nx += (int)y;
				ny += (int)x;
				break;

			case 7:
				nx += (int)x;
				ny += (int)y;
				break;
			}

			return !(Map.IsTransparent (nx, ny));
		}

		private void SetLit (uint x, uint y, uint octant, DALROVIKPoint origin)
		{
			var nx = origin.X;
			var ny = origin.Y;

			switch (octant) {
			case 0:
				nx += (int)x;
				ny -= (int)y;
				break;

			case 1:
				nx += (int)y;
				ny -= (int)x;
				break;

			case 2:
				nx -= (int)y;
				ny -= (int)x;
				break;

			case 3:
				nx -= (int)x;
				ny -= (int)y;
				break;

			case 4:
				nx -= (int)x;
				ny += (int)y;
				break;

			case 5:
				nx -= (int)y;
				ny += (int)x;
				break;

			case 6:
				nx += (int)y;
				ny += (int)x;
				break;

			case 7:
				nx += (int)x;
				ny += (int)y;
				break;
			}
			Map.LightTile (nx, ny);
		}

		private void SetVisible (uint x, uint y, uint octant, DALROVIKPoint origin)
		{
			var nx = origin.X;
			var ny = origin.Y;

			switch (octant) {
			case 0:
				nx += (int)x;
				ny -= (int)y;
				break;

			case 1:
				nx += (int)y;
				ny -= (int)x;
				break;

			case 2:
				nx -= (int)y;
				ny -= (int)x;
				break;

			case 3:
				nx -= (int)x;
				ny -= (int)y;
				break;

			case 4:
				nx -= (int)x;
				ny += (int)y;
				break;

			case 5:
				nx -= (int)y;
				ny += (int)x;
				break;

			case 6:
				nx += (int)y;
				ny += (int)x;
				break;

			case 7:
				nx += (int)x;
				ny += (int)y;
				break;
			}

			Map.SeeTile (nx, ny);
		}

		/// <summary>
		/// A slope is the fraction Y/X in unsigned integers; the comparisons cross-multiply, so
		/// Greater(y, x) tests Y/X &gt; y/x without division. The constructor takes y before x.
		/// </summary>
		private struct Slope
		{
			public readonly uint X;
			public readonly uint Y;

			public Slope(uint y, uint x)
			{
				this.Y = y;
				this.X = x;
			}

			public bool Greater(uint y, uint x)
			{
				return this.Y * x > this.X * y;
			}

			public bool GreaterOrEqual(uint y, uint x)
			{
				return this.Y * x >= this.X * y;
			}

			public bool Less(uint y, uint x)
			{
				return this.Y * x < this.X * y;
			}
		}
	}
}
