/*
 * Runs a group of mobs through a fixed sequence against an enemy probe. First it picks a part of
 * the probe that is neither Empty nor Rover and paths each member to a tile beside it. The group
 * then waits there for a random number of turns, then flees together toward one map edge and
 * leaves the map. TakeTurn advances the group state once per turn and fills each member's Path.
 * Behave moves one mob a single step along that Path, so mobs only move once TakeTurn has given
 * them paths. Any member found dead or tagged -1 during the approach or the wait sends the group
 * straight to fleeing.
 */
using System.Collections.Generic;

using DALROVIK.Instance;
using DALROVIK.Mapping;
using DALROVIK.Probe.Instances.Structures;
using DALROVIK.Util;

namespace DALROVIK.Probe.Instances.Mobs {
    internal class MobGroupMischief : MobGroup {

        /// <summary>
        /// States are entered in declaration order, and Retreat is never left once reached.
        /// </summary>
        private enum Mode {
            Start,
            Seek,
            Mischief,
            Panic,
            Retreat
        }

        // Current state of the mob group
        private Mode mode;

        // The enemy probe
        public ProbeEntity entity;

        // The structure the player is defending
        ProbeInstanceStructure target;

        // The amount abouts of time that group should do mischief
        int mischiefTimer;

        /// <summary>
        /// The mischief length is drawn once here, so each group waits a number of turns fixed when
        /// it is created.
        /// </summary>
        public MobGroupMischief(MobManager manager, DALROVIKMap map, int speed, ProbeEntity e) : base(manager, map, speed) {
            mode = Mode.Start;
            entity = e;
            mischiefTimer = DALROVIKRand.Rand.Between(10, 20);
        }

        /// <summary>
        /// Moves a mob at most one tile per call. In Mischief members hold position even if path
        /// remains. A blocked next tile keeps that step, so the mob retries it on a later call
        /// instead of skipping it.
        /// </summary>
        public override void Behave(ProbeInstanceMob mob) {
            if(mode == Mode.Mischief) {
                return;
            }

            if(mob.Path == null || mob.Path.Count == 0) {
                return;
            }

            if(mob.Map.Collision(mob.Path[0].X, mob.Path[0].Y)) {
                return;
            }

            mob.X = mob.Path[0].X;
            mob.Y = mob.Path[0].Y;
            

            // Stepping onto a PROBE_CONDUIT structure deals 1 damage to it in any moving mode,
            // both on the approach and during the retreat.
            if(mob.Map.MapTiles[mob.X, mob.Y].Structure != null && mob.Map.MapTiles[mob.X,mob.Y].Structure.Definition.Id == "PROBE_CONDUIT") {
                mob.Map.MapTiles[mob.X, mob.Y].Structure.TakeDamage(1);
            }
            
            // The step is consumed only after a successful move, so Path[0] stays the next tile to
            // enter.
            mob.Path.RemoveAt(0);
        }

        public override void TakeTurn(DALROVIKTemporal temporal) {

            if(mode == Mode.Start) {
                // Pick a part to walk towards
                if(entity.Structures.Count > 0) {
                    target = entity.Structures[DALROVIKRand.Rand.Index(entity.Structures.Count)];
                    int count = 0;
                    // Rerolls up to six times, seven picks in all. If every pick is Empty or
                    // Rover, the check below fails and the group stays in Start to try again next
                    // turn.
                    while(target.Part == ProbePart.Empty || target.Part == ProbePart.Rover) {
                        target = entity.Structures[DALROVIKRand.Rand.Index(entity.Structures.Count)];

                        count++;
                        if(count > 5) {
                            break;
                        }
                    }
                    
                    if(target.Part != ProbePart.Empty && target.Part != ProbePart.Rover) {
                        // Shuffling the offsets spreads members over different tiles around the
                        // target each time.
                        DALROVIKRand.Rand.Shuffle(points);

                        int index = 0;
                        foreach(ProbeInstanceMob mob in Members) {
                            mob.Path.Clear();

                            DALROVIKPoint end = new DALROVIKPoint();
                            end.X = target.X + points[index].X;
                            end.Y = target.Y + points[index].Y;

                            bool shouldPath = true;

                            // Advances through the offsets until a free tile is found. If the list
                            // ends on a blocked tile, the mob gets no path and its cleared Path
                            // stays empty.
                            while(Map.Collision(end.X, end.Y)) {
                                shouldPath = false;
                                if(index < points.Count - 1) {
                                    index++;
                                    end.X = target.X + points[index].X;
                                    end.Y = target.Y + points[index].Y;
                                    shouldPath = true;
                                }
                                else {
                                    break;
                                }
                            }
                            if(shouldPath) {
                                Map.FindPath(new DALROVIKPoint(mob.X, mob.Y), end, mob.Path);
                            }
                            // The next mob starts at the next offset so members aim for distinct
                            // tiles; once the last offset is reached, remaining members share it.
                            if(index < points.Count - 1) {
                                index++;
                            }
                        }

                        mode = Mode.Seek;
                    }
                }
            }
            else if(mode == Mode.Seek) {
                bool finished = false;
                bool dead = false;
                // finished is set as soon as any single member has an empty path, including one
                // that got no path in Start. So the wait can begin before the whole group arrives.
                foreach(ProbeInstanceMob mob in Members) {
                    if(mob.Dead || mob.Tag == -1) {
                        dead = true;
                    }
                    if(mob.Path.Count == 0) {
                        finished = true;
                    }
                }
                if(dead) {
                    MobPanic();
                }
                else if(finished) {
                    mode = Mode.Mischief;
                }
            }
            else if(mode == Mode.Mischief) {
                // Counted in turns. For example, a timer of 12 reaches 0 on the twelfth Mischief
                // turn, which switches to Panic without checking for dead members.
                mischiefTimer--;
                if(mischiefTimer <= 0) {
                    mode = Mode.Panic;
                }
                else {
                    bool dead = false;
                    foreach(ProbeInstanceMob mob in Members) {
                        if(mob.Dead || mob.Tag == -1) {
                            dead = true;
                        }
                    }
                    if(dead) {
                        MobPanic();
                    }
                }
            }
            else if(mode == Mode.Panic) {
                // Panic lasts a single turn because MobPanic switches the mode to Retreat.
                MobPanic();
            }
            else {
                // Members with an empty path have reached their edge tile or never got a path, and
                // leave the map. They are collected first so Members is not changed while it is
                // being enumerated.
                List<ProbeInstanceMob> shouldRemove = new List<ProbeInstanceMob>();
                foreach(ProbeInstanceMob mob in Members) {
                    if(mob.Path.Count == 0) {
                        shouldRemove.Add(mob);
                    }
                }
                foreach(ProbeInstanceMob mob in shouldRemove) {
                    Map.RemoveMob(mob);
                    Members.Remove(mob);
                }
            }
            

            // The base turn runs after the state update on every turn, in every mode.
            base.TakeTurn(temporal);
        }

        /// <summary>
        /// One side is chosen for the whole group, and each member then picks its own random tile
        /// on that edge.
        /// </summary>
        public void MobPanic() {
            int direction = DALROVIKRand.Rand.Between(0, 3);
            foreach(ProbeInstanceMob mob in Members) {
                DALROVIKPoint end = new DALROVIKPoint();
                int count = 0;
                switch(direction) {
                    case 0:
                        end.X = DALROVIKRand.Rand.Between(0, Map.Width - 1);
                        end.Y = 0;
                        // After 21 retries on blocked tiles, count is 21 and the mob keeps an
                        // empty path, so Retreat removes it where it stands on the next turn.
                        while(Map.Collision(end.X, end.Y)) {
                            end.X = DALROVIKRand.Rand.Between(0, Map.Width - 1);
                            end.Y = 0;
                            count++;
                            if(count > 20) {
                                break;
                            }
                        }
                        break;
                    case 1:
                        end.X = DALROVIKRand.Rand.Between(0, Map.Width - 1);
                        end.Y = Map.Height - 1;
                        while(Map.Collision(end.X, end.Y)) {
                            end.X = DALROVIKRand.Rand.Between(0, Map.Width - 1);
                            end.Y = Map.Height - 1;
                            count++;
                            if(count > 20) {
                                break;
                            }
                        }
                        break;
                    case 2:
                        end.X = 0;
                        end.Y = DALROVIKRand.Rand.Between(0, Map.Height - 1);
                        while(Map.Collision(end.X, end.Y)) {
                            end.X = 0;
                            end.Y = DALROVIKRand.Rand.Between(0, Map.Height - 1);
                            count++;
                            if(count > 20) {
                                break;
                            }
                        }
                        break;
                    case 3:
                        end.X = Map.Width - 1;
                        end.Y = DALROVIKRand.Rand.Between(0, Map.Height - 1);
                        while(Map.Collision(end.X, end.Y)) {
                            end.X = Map.Width - 1;
                            end.Y = DALROVIKRand.Rand.Between(0, Map.Height - 1);
                            count++;
                            if(count > 20) {
                                break;
                            }
                        }
                        break;
                }
                mob.Path.Clear();
                if(count <= 20) {
                    Map.FindPath(new DALROVIKPoint(mob.X, mob.Y), end, mob.Path);
                }
            }
            // Set after all members have new paths, so every caller of MobPanic ends the turn in
            // Retreat.
            mode = Mode.Retreat;
        }

    }
}
