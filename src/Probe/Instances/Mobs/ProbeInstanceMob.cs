/*
 * An alien on the planet. It joins the group that moves it as soon as it is made, follows Path a
 * step at a time, and carries a Tag its group reads: -1 once it has been hurt. Hurting an alien
 * raises the aliens' threat by its definition's Threat. A dead alien stays where it fell and is
 * drawn with its corpse frame.
 */
using System.Collections.Generic;
using DALROVIK.GameData.Objects;
using DALROVIK.Instance;
using DALROVIK.Mapping;
using DALROVIK.Probe.PlanetDefs;
using DALROVIK.Util;

namespace DALROVIK.Probe.Instances.Mobs
{
    class ProbeInstanceMob : DALROVIKInstanceMob
    {
        public MobGroup Group { get; private set; }
        public List<DALROVIKPoint> Path { get; private set; }
        public int Tag { get; set; }

        public ProbeInstanceMob(DALROVIKMap map, DALROVIKMobDefinition definition, int x, int y, MobGroup group)
            : base(map, definition, x, y)
        {
            Group = group;
            Path = new List<DALROVIKPoint>();
            group.Members.Add(this);
        }

        public override void TakeDamage(int amount)
        {
            if (Dead || !Definition.TakesDamage)
                return;

            base.TakeDamage(amount);
            Tag = -1;
            Group.Manager.UpdateThreat(((PlanetMobDefinition)Definition).Threat);
        }
    }
}
