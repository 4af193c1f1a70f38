/*
 * Adds up the outputs of several generation functions and rescales the total into one target
 * range. CalcBounds keeps TotalMin and TotalMax equal to the sums of the members' TargetMin and
 * TargetMax. Get2D then passes the raw sum and both ranges to Normalize.
 */
using System;
using System.Collections.Generic;

namespace DALROVIK.Mapping.MapGeneration
{
    /// <summary>
    /// A set of DALROVIKGenerationFunction that are grouped together to create a single function that combines all functions
    /// </summary>
    public class DALROVIKFunctionSet
    {
        private List<DALROVIKGenerationFunction> Functions;

        // all the good values
        public float TotalMax;

        public float TotalMin;

        public float TargetMax;

        public float TargetMin;

        public DALROVIKFunctionSet()
        {
            Functions = new List<DALROVIKGenerationFunction>();
            TotalMax = 1;
            TotalMin = -1;
            TargetMax = 1;
            TargetMin = -1;
        }

        public void AddFunction(DALROVIKGenerationFunction f)
        {
            Functions.Add(f);
            // Bounds are summed from each member's targets when it is added, so changing a
            // member's targets later needs another CalcBounds call. For example, two members of
            // -1..1 give totals of -2..2.
            CalcBounds();
        }

        public void SetTargetBounds(float min, float max)
        {
            TargetMax = max;
            TargetMin = min;
        }

        public void CalcBounds()
        {
            TotalMax = 0;
            TotalMin = 0;
            foreach (DALROVIKGenerationFunction f in Functions)
            {
                TotalMax += f.TargetMax;
                TotalMin += f.TargetMin;
            }
        }

        public float Get2D(float x, float y)
        {
            // With no functions in the set the sum stays 0.
            float res = 0;
            // combine all the functions
            foreach (DALROVIKGenerationFunction f in Functions)
            {
                res += f.Get2D(x, y);
            }

            return DALROVIKGenerationFunction.Normalize(res, TargetMin, TargetMax, TotalMin, TotalMax);
        }
    }
}
