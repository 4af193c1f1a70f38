/*
 * Returns a float for a 2D or 3D point according to the function type: a random integer in the
 * target range, the constant TargetMax, or octaves of Perlin noise summed and rescaled from the
 * Total range into the Target range. The constructor creates only the generator for the type it is
 * given and sets default tuning values, which callers may change through the public fields before
 * sampling.
 */
using System;
using DALROVIK.Util;

namespace DALROVIK.Mapping.MapGeneration
{
	public class DALROVIKGenerationFunction
	{
		public DALROVIKMapGenFunctionType FunctionType;
		Random rand;

		/// <summary>
		/// The Target range bounds the output; the Total range is the span the raw noise sum is
		/// mapped from.
		/// </summary>
		public float TargetMax, TargetMin, TotalMax, TotalMin;
		public float Scale,	Frequency;
		public int Octaves;
		public float Persistence, Lacunarity;

		int Seed;
		DALROVIKPerlin perlin;

		public DALROVIKGenerationFunction(DALROVIKMapGenFunctionType type, int seed = 0)
		{
			this.FunctionType = type;

			this.Seed = seed;


			if (this.FunctionType == DALROVIKMapGenFunctionType.Perlin) {
				this.perlin = new DALROVIKPerlin (this.Seed);
			} else if (this.FunctionType == DALROVIKMapGenFunctionType.Random) {
				this.rand = new Random (this.Seed);
			}

			this.Scale = 1f;
			this.Frequency = 1f;
			this.Octaves = 1;
			this.Persistence = 0.5f;
			this.Lacunarity = 2f;

			this.TotalMax = 1f;
			this.TotalMin = -1f;
			this.TargetMax = 1f;
			this.TargetMin = -1f;
		}

		public float Get2D(float x, float y)
		{
			switch (this.FunctionType)
			{
			case DALROVIKMapGenFunctionType.Random:
				// Random.Next excludes its upper bound, so the +1 makes TargetMax reachable; with
				// −1..1 the results are −1, 0 or 1.
				return this.rand.Next((int)this.TargetMin, (int)this.TargetMax + 1);

			case DALROVIKMapGenFunctionType.Constant:
				return this.TargetMax;

			case DALROVIKMapGenFunctionType.Perlin:
				int i = 0;
				float val = 0f;
				float sum = 0f;
				float amplitude = 1f;

				float perlinX = x * this.Scale;
				float perlinY = y * this.Scale;

				perlinX *= this.Frequency;
				perlinY *= this.Frequency;

				// Each octave multiplies the coordinates by Lacunarity and the weight by
				// Persistence; with defaults and 3 octaves the weights are 1, 0.5 and 0.25. With 0
				// octaves the sum 0 is normalized.
				for (i = 0; i < this.Octaves; i++)
				{
					val = this.perlin.Noise2(perlinX, perlinY);

					sum += val * amplitude;

					perlinX *= Lacunarity;
					perlinY *= Lacunarity;

					amplitude *= Persistence;
				}

				return Normalize(sum, TargetMin, TargetMax, TotalMin, TotalMax);
			}

			// Any other type gives the middle of the target range, e.g. 0 for −1..1.
			return TargetMax - ((TargetMax - TargetMin) / 2);
		}

		/// <summary>
		/// Same as Get2D with a third coordinate passed to the 3D noise.
		/// </summary>
		public float Get3D(float x, float y, float z)
		{
			switch (this.FunctionType)
			{
			case DALROVIKMapGenFunctionType.Random:
				return this.rand.Next((int)this.TargetMin, (int)this.TargetMax + 1);

			case DALROVIKMapGenFunctionType.Constant:
				return this.TargetMax;

			case DALROVIKMapGenFunctionType.Perlin:
				int i = 0;
				float val = 0f;
				float sum = 0f;
				float amplitude = 1f;

				float perlinX = x * this.Scale;
				float perlinY = y * this.Scale;
				float perlinZ = z * this.Scale;

				perlinX *= this.Frequency;
				perlinY *= this.Frequency;
				perlinZ *= this.Frequency;

				for (i = 0; i < this.Octaves; i++)
				{
					val = this.perlin.Noise3(perlinX, perlinY, perlinZ);

					sum += val * amplitude;

					perlinX *= Lacunarity;
					perlinY *= Lacunarity;
					perlinZ *= Lacunarity;

					amplitude *= Persistence;
				}

				return Normalize(sum, TargetMin, TargetMax, TotalMin, TotalMax);
			}

			return TargetMax - ((TargetMax - TargetMin) / 2);
		}


		/// <summary>
		/// Maps value linearly from [minTotal, maxTotal] onto [minVal, maxVal], then clamps it.
		/// Example: 0.5 with total −1..1 and target 0..10 gives scale 5, offset 5, result 7.5.
		/// </summary>
		public static float Normalize(float value, float minVal, float maxVal, float minTotal, float maxTotal)
		{
			float nrange = (maxVal - minVal)/(maxTotal - minTotal);
			float nb = minVal - minTotal * nrange;
			float val = nrange * value + nb;

			if (val < minVal) {
				val = minVal;
			} else if (val > maxVal) {
				val = maxVal;
			}

			return val;
		}
	}
}
