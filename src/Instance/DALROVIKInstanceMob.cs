/*
 * A creature instance that exposes its definition as a DALROVIKMobDefinition and takes part in
 * turns through IKRLTurnTaker, with an empty turn body.
 */
namespace DALROVIK.Instance
{
	public class DALROVIKInstanceMob : DALROVIKInstance, IKRLTurnTaker
	{
		public DALROVIK.GameData.Objects.DALROVIKMobDefinition MobDefinition { get { return (DALROVIK.GameData.Objects.DALROVIKMobDefinition)instanceDefinition; } }

		public DALROVIKInstanceMob(DALROVIK.Mapping.DALROVIKMap theMap, DALROVIK.GameData.Objects.DALROVIKMobDefinition objectDefinition, int x, int y)
			: base(theMap, objectDefinition, x, y)
		{

		}

		public DALROVIKInstanceMob(DALROVIKInstanceMob copy) : base(copy)
		{
			
		}
		
		public virtual void TakeTurn(DALROVIK.Util.DALROVIKTemporal temporal)
		{
			
		}
	}
}
