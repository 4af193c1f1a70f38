/*
 * Definition of a placeable structure, marked as DALROVIKObjectType.Structure so the instance manager
 * files its instances under Structures, with Debuildable off unless set.
 */
using DALROVIK.GameData.Sprites;
using DALROVIK.Instance;
using DALROVIK.Util;

namespace DALROVIK.GameData.Objects
{
    public class DALROVIKStructureDefinition : DALROVIKGameObject
    {
        // can we mine this thing?
        public bool Debuildable { get; set; }

        public DALROVIKStructureDefinition()
            : base()
        {
            ObjectType = DALROVIKObjectType.Structure;

            // mining is off by default
            Debuildable = false;
        }
    }
}
