/*
 * An internal class with no fields and an empty constructor.
 */
namespace DALROVIK.Mapping
{
	internal class DALROVIKMapChunk
	{
		public DALROVIKMapChunk()
		{
		}
	}
}
