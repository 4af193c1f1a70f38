/*
 * Stores the constructor's map so derived Light and View implementations can read it.
 */
using DALROVIK.Mapping;
using DALROVIK.Util;
namespace DALROVIK.Mapping.FOV {
	abstract class DALROVIKFov {
		protected DALROVIKMap Map;

		public abstract void Light(DALROVIKPoint origin, int radius);
		public abstract void View(DALROVIKPoint origin, int radius);

		public DALROVIKFov(DALROVIKMap theMap) {
			Map = theMap;
		}
	}
}
