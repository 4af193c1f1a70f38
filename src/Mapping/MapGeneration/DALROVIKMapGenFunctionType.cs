/*
 * The kinds of value a DALROVIKGenerationFunction can produce: seeded Perlin noise, seeded random
 * whole numbers, or its constant TargetMax.
 */
namespace DALROVIK.Mapping.MapGeneration
{
    public enum DALROVIKMapGenFunctionType
    {
        Perlin,
        Random,
        Constant
    }
}
