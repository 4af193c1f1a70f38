/*
 * Radar scanning of the planet map. A scan marks every tile within its radius as scanned, so the
 * map shows what the scan found there. A sweep spreads outward one ring at a time, flashing the
 * tiles it passes; a quiet scan marks the whole area at once.
 */
using System.Collections.Generic;
using DALROVIK.Probe.Effects.Periphs;
using DALROVIK.Probe.Map;
using DALROVIK.Util;

namespace DALROVIK.Probe.Periphs
{
    class PlanetScanner
    {
        private const float RING_TIME = 0.05f; // seconds per ring of a sweep

        private class Sweep
        {
            public DALROVIKPoint Center;
            public int Radius;
            public int Ring;
            public float Elapsed;
        }

        private PlanetMap map;
        private List<Sweep> sweeps;

        public PlanetScanner(PlanetMap map)
        {
            this.map = map;
            sweeps = new List<Sweep>();
        }

        public void StartScan(DALROVIKPoint center, int radius, bool sweep)
        {
            if (sweep)
            {
                sweeps.Add(new Sweep { Center = center, Radius = radius });
                return;
            }

            ScanRings(center, 0, radius, false);
        }

        public void Update(float time)
        {
            foreach (Sweep sweep in sweeps)
            {
                sweep.Elapsed += time;
                while (sweep.Elapsed >= RING_TIME && sweep.Ring <= sweep.Radius)
                {
                    sweep.Elapsed -= RING_TIME;
                    ScanRings(sweep.Center, sweep.Ring, sweep.Ring, true);
                    sweep.Ring++;
                }
            }
            sweeps.RemoveAll(s => s.Ring > s.Radius);
        }

        // Scans the tiles whose distance from the center rounds to a ring from first to last.
        private void ScanRings(DALROVIKPoint center, int first, int last, bool flash)
        {
            for (int x = center.X - last; x <= center.X + last; x++)
            {
                for (int y = center.Y - last; y <= center.Y + last; y++)
                {
                    int ring = (int)System.Math.Round(map.GetDistance(center.X, center.Y, x, y));
                    if (!map.InBounds(x, y) || ring < first || ring > last)
                        continue;

                    map.MapTiles[x, y].Scan();
                    if (flash)
                        map.PlaceEffect(x, y, new ScanEffect(), true, true);
                }
            }
        }
    }
}
