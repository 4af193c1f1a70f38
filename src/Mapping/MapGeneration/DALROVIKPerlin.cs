/*
 * Seeded gradient (Perlin) noise in two and three dimensions. The seed shuffles the permutation
 * table, so the same seed always gives the same field. Values are 0 on whole-number coordinates
 * and stay within -1..1 between them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALROVIK.Util;

namespace DALROVIK.Mapping.MapGeneration
{
    class DALROVIKPerlin
    {
        /// <summary>
        /// Shuffled 0..255, stored twice so lookups of perm[perm[x] + y] never wrap.
        /// </summary>
        private int[] perm;

        public DALROVIKPerlin(int seed)
        {
            List<int> p = Enumerable.Range(0, 256).ToList();
            new DALROVIKRandom(seed).Shuffle(p);

            perm = new int[512];
            for (int i = 0; i < 512; i++)
            {
                perm[i] = p[i & 255];
            }
        }

        public float Noise2(float x, float y)
        {
            int fx = (int)Math.Floor(x);
            int fy = (int)Math.Floor(y);
            int X = fx & 255;
            int Y = fy & 255;
            x -= fx;
            y -= fy;
            float u = Fade(x);
            float v = Fade(y);

            int a = perm[X] + Y;
            int b = perm[X + 1] + Y;

            float res = Lerp(v,
                Lerp(u, Grad2(perm[a], x, y), Grad2(perm[b], x - 1, y)),
                Lerp(u, Grad2(perm[a + 1], x, y - 1), Grad2(perm[b + 1], x - 1, y - 1)));

            // diagonal gradients of length sqrt(2) already keep the 2D result within -1..1
            return res;
        }

        public float Noise3(float x, float y, float z)
        {
            int fx = (int)Math.Floor(x);
            int fy = (int)Math.Floor(y);
            int fz = (int)Math.Floor(z);
            int X = fx & 255;
            int Y = fy & 255;
            int Z = fz & 255;
            x -= fx;
            y -= fy;
            z -= fz;
            float u = Fade(x);
            float v = Fade(y);
            float w = Fade(z);

            int a = perm[X] + Y, aa = perm[a] + Z, ab = perm[a + 1] + Z;
            int b = perm[X + 1] + Y, ba = perm[b] + Z, bb = perm[b + 1] + Z;

            float res = Lerp(w,
                Lerp(v, Lerp(u, Grad3(perm[aa], x, y, z), Grad3(perm[ba], x - 1, y, z)),
                        Lerp(u, Grad3(perm[ab], x, y - 1, z), Grad3(perm[bb], x - 1, y - 1, z))),
                Lerp(v, Lerp(u, Grad3(perm[aa + 1], x, y, z - 1), Grad3(perm[ba + 1], x - 1, y, z - 1)),
                        Lerp(u, Grad3(perm[ab + 1], x, y - 1, z - 1), Grad3(perm[bb + 1], x - 1, y - 1, z - 1))));

            // the twelve edge gradients can reach a little past 1, so clamp the rare overshoot
            return Math.Max(-1f, Math.Min(1f, res));
        }

        private static float Fade(float t)
        {
            return t * t * t * (t * (t * 6 - 15) + 10);
        }

        private static float Lerp(float t, float a, float b)
        {
            return a + t * (b - a);
        }

        private static float Grad2(int hash, float x, float y)
        {
            return ((hash & 1) == 0 ? x : -x) + ((hash & 2) == 0 ? y : -y);
        }

        private static float Grad3(int hash, float x, float y, float z)
        {
            int h = hash & 15;
            float u = h < 8 ? x : y;
            float v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
            return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
        }
    }
}
