/*
 * A structure instance that adds nothing to its base: one constructor places an object definition
 * on a map at given coordinates, and the other builds a new structure from an existing one.
 */
using DALROVIK.Mapping;
using DALROVIK.GameData.Objects;
using DALROVIK.Instance;using DALROVIK.Util;using System.Collections.Generic;

namespace DALROVIK.Instance
{
	/// <summary>
	/// Placed instance of a DALROVIKGameObject
	/// </summary>
	public class DALROVIKInstanceStructure : DALROVIKInstance
	{
		public DALROVIKInstanceStructure(DALROVIKMap theMap, DALROVIKGameObject objectDefinition, int x, int y) : base(theMap, objectDefinition, x, y)
		{
		}

		public DALROVIKInstanceStructure(DALROVIKInstanceStructure copy) : base(copy)
		{
		}
	}
}
