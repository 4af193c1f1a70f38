/*
 * Flare-type magic missile that deals 10 damage and gives off no light. It leaves a small arcane
 * trail at its start square and on each tile it moves into. A full-strength burst (1f against
 * 0.3f) marks the end square once the flight completes.
 */
using DALROVIK.GameData;
using DALROVIK.GameData.Effects.Particles;
using DALROVIK.GameData.Sprites;
using DALROVIK.Mapping;
using DALROVIK.Util;

namespace DALROVIK.Instance.Missles
{
    public class DALROVIKMissleMagic :  DALROVIKMissle
    {
        public DALROVIKMissleMagic(DALROVIKMap map, DALROVIKPoint startPoint, DALROVIKPoint endPoint):
            base(DALROVIKMissleType.Flare, map, startPoint, endPoint)
        {
            Speed = 0.0005f; // seconds per tile
            EmitsLight = false;
            MaxLightRadius = 0;
            Damage = 10;
            CausesDamage = true;
            Name = "Magic Missle";
        }

        public override void Start()
        {
            base.Start();
            DALROVIKEffectGenerator.ArcaneTrail(Map, CurrentMapSpace.X, CurrentMapSpace.Y, 0.3f, 10, false);
        }

        public override void Update(float time)
        {
            base.Update(time);
            if (Active && MovedThisRound)
            {
               DALROVIKEffectGenerator.ArcaneTrail(Map, CurrentMapSpace.X, CurrentMapSpace.Y, 0.3f, 10, false);
            }
            if (JustCompleted)
            {
                DALROVIKEffectGenerator.ArcaneTrail(Map, EndMapSpace.X, EndMapSpace.Y, 1f, 10, false);
            }
        }
    }
}
