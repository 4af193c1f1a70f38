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

            for (int ring = 0; ring <= radius; ring++)
                ScanRing(center, ring, false);
        }

        public void Update(float time)
        {
            foreach (Sweep sweep in sweeps)
            {
                sweep.Elapsed += time;
                while (sweep.Elapsed >= RING_TIME && sweep.Ring <= sweep.Radius)
                {
                    sweep.Elapsed -= RING_TIME;
                    ScanRing(sweep.Center, sweep.Ring, true);
                    sweep.Ring++;
                }
            }
            sweeps.RemoveAll(s => s.Ring > s.Radius);
        }

        // Scans the tiles whose distance from the center rounds to ring.
        private void ScanRing(DALROVIKPoint center, int ring, bool flash)
        {
            for (int x = center.X - ring; x <= center.X + ring; x++)
            {
                for (int y = center.Y - ring; y <= center.Y + ring; y++)
                {
                    if (!map.InBounds(x, y) || (int)System.Math.Round(map.GetDistance(center.X, center.Y, x, y)) != ring)
                        continue;

                    map.MapTiles[x, y].Scan();
                    if (flash)
                        map.PlaceEffect(x, y, new ScanEffect(), true, true);
                }
            }
        }
    }
}
