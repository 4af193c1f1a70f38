/*
 * Casts a line from origin toward (x2, y2), placing effect on each transparent tile and stopping
 * at the first opaque tile or past rangeLimit; it returns the last tile reached, else origin.
 */
using System;
using System.Drawing;
using DALROVIK.Instance.Effects;
using DALROVIK.Util;
using DALROVIK.Instance;

namespace DALROVIK.Mapping
{
	public class DALROVIKPathFinder
	{
		private Point TraceLine(DALROVIKMap Map, DALROVIKEffect effect, Point origin, int x2, int y2, int rangeLimit)
		{
			System.Drawing.Point lastValid = new System.Drawing.Point (origin.X, origin.Y);

			int x = 0;
			int y = 0;
			int w = x2 - origin.X;
			int h = y2 - origin.Y;
			var dx1 = Math.Abs(w);
			var dy1 = Math.Abs(h);
			var px  = Math.Sign(w);
			// X and Y are packed into one int with X in the low 16 bits, so a Y step adds 1 << 16.
			var py  = Math.Sign(h) << 16;

			var xy = (origin.Y << 16) + origin.X;

			if (dx1 < dy1)
			{
				var temp = dx1;
				dx1 = dy1;
				dy1 = temp;
				temp = px;
				px = py;
				py = temp;
			}

			var e  = dy1*2;
			var d  = -dx1;
			var de = dx1*2;


			// Steps once per tile of the longer axis and skips origin: (0,0) to (4,2) visits
			// (1,0), (2,1), (3,1), (4,2).
			for( ; (dx1 -= 1) >= 0;)
			{
				xy = xy + px;
				d = d + e;
				if(d > 0)
				{
					d = d - de;
					xy = xy + py;
				} 

				x = xy & 0xFFFF;
				y = xy >> 16;

				if (rangeLimit >= 0) {
					if (Map.GetDistance (origin.X, origin.Y, x, y) > rangeLimit) {
						break;
					}
				}
				if (Map.IsTransparent (x,y)) {
					Map.PlaceEffect (x, y, effect, true, false);
					lastValid.X = x;
					lastValid.Y = y;
				} else {
					return lastValid;
				}
			}

			return lastValid;
		}
	}
}
