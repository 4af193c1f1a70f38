/*
 * Wraps System.Random with helpers for games: inclusive integer ranges, dice, coin flips, float
 * ranges, random colours and an in-place list shuffle. Every helper draws from the one Random
 * instance, so a given seed replays the same sequence of results.
 */
using DALROVIK.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALROVIK.Util
{
    public class DALROVIKRandom
    {
        private Random Rand;

        private int randSeed;

        public DALROVIKRandom(int seed)
        {
            this.Seed(seed);
        }

        public DALROVIKRandom()
        {
            this.randSeed = 0;
            // This Random is seeded from the system clock, so results differ from run to run even
            // though randSeed reads 0.
            Rand = new Random();
        }

        public int Next(int min, int max)
        {
            return Rand.Next(min, max);
        }

        public void Seed(int seed)
        {
            this.randSeed = seed;
            // Replacing the Random restarts the sequence, so calling Seed twice with the same
            // value repeats the same results.
            Rand = new Random(seed);
        }

        /// <summary>
        /// Returns a bool value emulating flipping a random coin (50% true, 50% false)
        /// </summary>
        /// <returns>True/False - flippy coin flippy</returns>
        public bool CoinFlip()
        {
            // Between(0, 1) yields 0 or 1, each about half the time.
            return this.Between(0, 1) == 0;
        }

        /// <summary>
        /// Returns true with a "1 in (max + 1)" chance
        /// </summary>
        /// <param name="max">number to roll between, if 0 always returns true, else 1 tells if true</param>
        /// <returns></returns>
        public bool OneIn(int max)
        {
            // Between(0, max) has max + 1 outcomes. So OneIn(3) is true about 1 time in 4, and
            // OneIn(0) is always true.
            return this.Between(0, max) == 0;
        }

        /// <summary>
        /// Rolls a set of random dice
        /// </summary>
        /// <param name="numberOfDice">How many dice in the roll</param>
        /// <param name="numberOfSides">The number of sides on the dice</param>
        /// <returns></returns>
        public int RollDice(int numberOfDice, int numberOfSides)
        {

            int result = 0;

            for (int i = 0; i < numberOfDice; i++)
            {
                // Each die gives 1..numberOfSides, so RollDice(2, 6) ranges from 2 to 12. Zero
                // dice returns 0.
                result += this.Between(1, numberOfSides);
            }

            return result;
        }

        /// <summary>
        /// Picks a random int value from full range
        /// </summary>
        /// <returns>random int</returns>
        public int RandomInt()
        {
            return Rand.Next(int.MinValue, int.MaxValue);
        }

        /// <summary>
        /// Gets a random number between min and max (INCLUSIVE)
        /// </summary>
        /// <param name="min">Minimmum randm value returned</param>
        /// <param name="max">Maximum random value returned</param>
        /// <returns>Number between min and max (inclusive)</returns>
        public int Between(int min, int max)
        {
            // Random.Next leaves out its upper bound, so passing max + 1 makes max itself
            // reachable. For example, Between(1, 6) calls Next(1, 7) and yields 1 to 6. min must
            // not be greater than max.
            return Rand.Next(min, max + 1);
        }

        /// <summary>
        /// Gets a float between min and max
        /// </summary>
        /// <param name="min">lowest value</param>
        /// <param name="max">highest value</param>
        /// <returns>random float</returns>
        public float Between(float min, float max)
        {
            // NextDouble lies in [0, 1), so the result runs from min up to, but not including,
            // max. For example, Between(2f, 4f) with a draw of .5 gives 3.
            return min + (float)Rand.NextDouble() * (max - min);
        }

        /// <summary>
        /// Gets a random double (usually used for %'s)
        /// </summary>
        /// <returns>random value between 0 and 1</returns>
        public float NextDouble()
        {
            return (float)Rand.NextDouble();
        }

        /// <summary>
        /// returns a random index for use in array and list elements
        /// </summary>
        /// <param name="count">number of elements in the container</param>
        /// <returns></returns>
        public int Index(int count)
        {
            // Returns 0 to count - 1, which is a valid index for any container that is not empty.
            return Rand.Next(0, count);
        }

        /// <summary>
        /// Gets a random color
        /// </summary>
        /// <returns>a randomly picked color with alpha 255</returns>
        public DALROVIKColor RandomColor()
        {
            return new DALROVIKColor(Rand.Next(0, 256), Rand.Next(0, 256), Rand.Next(0, 256), 255);
        }

        /// <summary>
        /// Fisher-Yates "plane-place" list randomization - src http://stackoverflow.com/questions/273313/randomize-a-listt-in-c-sharp
        /// </summary>
        /// <typeparam name="T">Type of the item contained in the list</typeparam>
        /// <param name="list">The list to be shuffled</param>
        public void Shuffle<T>(List<T> list)
        {

            int n = list.Count;
            while (n > 1)
            {
                // Walks n down from the end. Each step swaps the last unshuffled slot with a
                // random slot k in 0..n-1, so every slot is settled once. For [A, B, C], n = 3
                // picks k from 0..2 and swaps it with index 2, then n = 2 picks k from 0..1 for
                // index 1. Empty and one-item lists are left as they are.
                int k = Rand.Next(0, n);
                n--;
                T value = list[n];
                list[n] = list[k];
                list[k] = value;
            }
        }
    }
}
