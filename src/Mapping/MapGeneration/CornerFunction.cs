/*
 * Declares an internal class named CornerFunction that has no members.
 */
namespace DALROVIK.Mapping.MapGeneration {
	internal class CornerFunction {
	}
}
