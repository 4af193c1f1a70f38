/*
 * Holds the player's probe: a core, a rover and the parts joined to the core through rail tiles,
 * and keeps their lists, graph and conduit shapes in step with the map. Placing or removing a part
 * changes the map first; then RebuildGraph clears the lists and flood-fills outward from the core
 * to register every connected part, and StructureCoinduits recomputes each conduit's neighbour
 * code. Update runs once per tick. It fires queued laser shots on a delay, sends a highlight pulse
 * along every structure at a fixed interval, ages power pulses and ends the game once a connected
 * communication part reports a win. Rover items spend rover energy before they act.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALROVIK.Util;
using DALROVIK.Mapping;
using DALROVIK.Console;
using DALROVIK.Instance;
using DALROVIK.Probe.Periphs;
using DALROVIK.Probe.Instances.Items;
using DALROVIK.Probe.Instances.Structures;
using DALROVIK.Probe.Instances.Graphing;
using DALROVIK.Probe.Graphics;
using DALROVIK.Probe.Effects;
using DALROVIK.Probe.Map;
using DALROVIK.Probe.Effects.Periphs;
using DALROVIK.GameStates;
using DALROVIK.Console.Panels;

namespace DALROVIK.Probe.Instances
{
    class ProbeEntity
    {
        public DALROVIKPanelMap MapPanel { get; private set; }   // The panel this entity is shown in.

        public PlanetMap Map { get { return (PlanetMap)MapPanel.Map; } }  // The current map shown.

        /// <summary>
        /// Cleared and refilled on every graph rebuild, so it holds only conduits currently
        /// reachable from the core.
        /// </summary>
        public List<ProbeInstanceConduit> Conduits { get; private set; }
        /// <summary>
        /// Never cleared by a rebuild. It only loses entries in Remove, or in StructureCoinduits
        /// when the conduit's tile is empty, so it can still hold conduits that are cut off from
        /// the core.
        /// </summary>
        public HashSet<ProbeInstanceConduit> AllConduits { get; private set; }

        public List<ProbeInstanceStructure> Structures { get; private set; }

        public List<ProbeInstanceStructure> SolidStructures { get; private set; }

        public PlanetDefinition PlanetDef { get; set; }

        public List<IEnergyUser> EnergyUsers { get; private set; }

        public ProbeInstanceCore Core { get; private set; }

        public ProbeRover Rover { get; private set; }

        public PlanetScanner Scanner { get; private set; }

        public ProbeGraph Graph { get; private set; }

        /// <summary>
        /// Counts entries in Structures, so it changes only when parts are registered or when a
        /// rebuild leaves them out.
        /// </summary>
        public int Mass { get { return Structures.Count; } }

        /// <summary>
        /// Gap between queued laser shots, in the same time units that Update receives.
        /// </summary>
        private float laserDelay = 0.7f;

        private float powerPump = 1;
        public bool CameraOn;
        /// <summary>
        /// Interval between highlight pulses sent along the core and every structure.
        /// </summary>
        private float pulseTime = 5;
        private float debugPulse = 1;

        public LineHighlighter AimHighlight = null;

        public List<ProbePowerPulse> Pulses = null;

        private float elapsed; // Track time elapsed
        private float pulseElapsed;
        private float debugElapsed;

        private ProbeInstanceComm Comm = null;

        private List<DALROVIKPoint> laserPath = null;
        /// <summary>
        /// Shots still waiting to fire. FireMaLasers sets it, each FireLaser call lowers it by one,
        /// and Update drains it.
        /// </summary>
        private int laserQueue;
        private float laserElapsed;

        // Controls the main game state machine.
        private ProbePlayState gameState;

        public ProbeEntity(DALROVIKPoint p, DALROVIKPanelMap map, ProbePlayState playState)
        {
            gameState = playState;
            MapPanel = map;

            CameraOn = false;

            if (DALROVIKEngine.DebugMode)
            {
                System.Console.WriteLine("Entity Location : " + p.ToString());
            }
            Conduits = new List<ProbeInstanceConduit>();
            AllConduits = new HashSet<ProbeInstanceConduit>();

            SolidStructures = new List<ProbeInstanceStructure>();

            Structures = new List<ProbeInstanceStructure>();

            EnergyUsers = new List<IEnergyUser>();

            // Create starting structures.
            Core = new ProbeInstanceCore(Map, p.X, p.Y);
            Rover = new ProbeRover(this, Map, p.X, p.Y);
            Pulses = new List<ProbePowerPulse>();

            // The rover starts dark with zero sight, which matches CameraOn being false;
            // ToggleCamera raises these to 10.
            Rover.MobDefinition.EmitsLight = false;
            Rover.MobDefinition.LightRadius = 0;
            Rover.MobDefinition.SightRadius = 0;

            AimHighlight = new LineHighlighter(map.Map);

            Core.Probe = this;

            // The core is scheduled and given a starting graph rooted at its own tile; the first
            // RebuildGraph replaces that graph.
            Core.Schedule();

            Graph = new ProbeGraph(Map, this, new DALROVIKPoint(Core.X, Core.Y), Core.InstanceId, Core.Part);

            // The core's tile is kept visible so the player can always see the base of the
            // network.
            Map.PlaceStructure(p.X, p.Y, Core);
            Map.SetAlwaysVisible(p.X, p.Y, true);

            Scanner = new PlanetScanner(Map);
            elapsed = 0;
            pulseElapsed = 0;
        }

        public void Drain()
        {
            Rover.Energy = 0;
            Core.Energy = 0;
        }

        /// <summary>
        /// Each installed item with id PROBE_LASER tries to take LASER_STRUCTURE_ENERGY_USE from
        /// the rover, and each success queues one shot. For example, with two lasers and energy for
        /// only one, the queue is 1, the second laser logs a failure, and true is returned.
        /// </summary>
        public bool FireMaLasers(List<DALROVIKPoint> points)
        {
            bool fired = false;

            // The path is computed once and shared by every queued shot, so later shots hit the
            // same target even though they fire after a delay.
            laserPath = MapPanel.Map.ProjectilePath(points);
            laserQueue = 0;

            foreach(ProbeInstanceItem item in Rover.Installed)
            {
                if(item.Definition.Id == "PROBE_LASER")
                {
                    if(Rover.UseEnergy(ProbeConsts.LASER_STRUCTURE_ENERGY_USE))
                    {
                        fired = true;
                        laserElapsed = 0;
                        laserQueue++;
                        
                    } else
                    {
                        DALROVIKEngine.TurnTracker.LogAction("Cannot fire laser " + (laserQueue + 1) + ". Not enough energy.", DALROVIKLogMessageType.INFO);
                    }
                }
            }

            // The first shot fires at once and lowers the queue; Update fires the rest, one per
            // laserDelay.
            if(laserQueue > 0)  // If bulk of energy was used, shoot it first, and wait for queue to finish.
            {
                FireLaser();
            }

            return fired;
        }

        /// <summary>
        /// Needs laserPath set by FireMaLasers with at least one point. The last point is the
        /// target and the first is where the missile starts.
        /// </summary>
        public void FireLaser()
        {
            int chance = MapPanel.Map.GetHitChance(laserPath[laserPath.Count - 1]);
            DALROVIKEngine.TurnTracker.LogAction("Firing Laser [" + chance + "%]", DALROVIKLogMessageType.ACT);
            MapPanel.Map.PlaceMissle(new Instance.Missles.DALROVIKMissleMagic(MapPanel.Map, laserPath[0], laserPath[laserPath.Count - 1]));
            DALROVIKEngine.SoundPlayer.Play("FIRELASER");
            // Hits when the chance is greater than the roll. For example, chance 70 hits on a roll
            // of 65 and misses on a roll of 70. A hit deals 10 damage to the target tile.
            if (chance > PlanetDef.Rand.Between(0, 100))
            {
                MapPanel.Map.TakeDamage(laserPath[laserPath.Count - 1], 10);
            }
            else
            {
                DALROVIKEngine.TurnTracker.LogAction("Shot Missed.", DALROVIKLogMessageType.INFO);
            }

            laserQueue--;
        }

        /// <summary>
        /// Radar and camera each cost 5 rover energy; if UseEnergy fails, nothing happens. Any
        /// other item id is ignored.
        /// </summary>
        public void UseItem(ProbeInstanceItem item)
        {
            if (item.Definition.Id == "PROBE_RADAR")
            {
                if (Rover.UseEnergy(5))
                {
                    DALROVIKEngine.TurnTracker.LogAction("Initiating Radar Scan.", DALROVIKLogMessageType.INFO);
                    Scan();
                }
            }
            else if(item.Definition.Id == "PROBE_CAMERA")
            {
                if (Rover.UseEnergy(5))
                {
                    item.Activated = ToggleCamera();
                }
            }
        }

        /// <summary>
        /// Flips CameraOn and returns the new state; UseItem stores this in the item's Activated
        /// flag.
        /// </summary>
        public bool ToggleCamera()
        {

            CameraOn = !CameraOn;
            if (CameraOn)
            {
                DALROVIKEngine.TurnTracker.LogAction("Powering On Camera.", DALROVIKLogMessageType.INFO);

                Rover.MobDefinition.EmitsLight = true;
                Rover.MobDefinition.LightRadius = 10;
                Rover.MobDefinition.SightRadius = 10;
                // Visibility is recalculated right after the radius change, so tiles become seen
                // or hidden at once.
                Map.RecheckPlayer();
                Map.CalcVisibility();
            }
            else {

                DALROVIKEngine.TurnTracker.LogAction("Powering Camera Off.", DALROVIKLogMessageType.INFO);
                Rover.Definition.EmitsLight = false;
                Rover.Definition.LightRadius = 0;
                Rover.MobDefinition.SightRadius = 0;
                Map.RecheckPlayer();
                Map.CalcVisibility();
            }

            return CameraOn;
        }

        /// <summary>
        /// Called each tick with the elapsed time. Laser shots, highlight pulses and power pulses
        /// each keep their own timer.
        /// </summary>
        public void Update(float time)
        {
            Scanner.Update(time);

            debugElapsed += time;

            if (debugElapsed > debugPulse)
            {
                debugElapsed -= debugPulse;
            }

            if (laserQueue > 0)
            {
                laserElapsed += time;
                if(laserElapsed > laserDelay)
                {
                    // Subtracting the delay keeps the remainder. For example, laserElapsed 0.75
                    // fires a shot and carries 0.05 forward. At most one shot fires per call.
                    laserElapsed -= laserDelay;
                    FireLaser();
                }
            }

            pulseElapsed += time;
            
            bool pulse = false;
            // Subtracting keeps the overshoot, so pulses stay on a steady 5-unit rhythm and no one
            // tick fires two.
            if(pulseElapsed > pulseTime)
            {
                pulseElapsed -= pulseTime;
                pulse = true;
            }

            if(pulse)
            {
                Core.HighlightPath();
            }

            

            foreach(ProbeInstanceStructure structure in Structures)
            {
                structure.Update(time);
                if(pulse)
                {
                    structure.HighlightPath();
                }
            }
            
            // Checked on every tick, so CallGameOver is called again on each tick while the
            // connected comm part stays won.
            if(Comm != null && Comm.Won)
            {
                gameState.CallGameOver(true);
            }

            if (Pulses.Count > 0)
            {
                // Finished pulses are gathered first and removed afterwards, because removing from
                // a List inside its own foreach throws an InvalidOperationException.
                List<ProbePowerPulse> remPulses = new List<ProbePowerPulse>();
                foreach (ProbePowerPulse powerPulse in Pulses)
                {
                    powerPulse.Update(time);
                    if (!powerPulse.Active)
                    {
                        remPulses.Add(powerPulse);
                    }
                }
                foreach (ProbePowerPulse tagForRemove in remPulses)
                {
                    Pulses.Remove(tagForRemove);
                }
            }
        }

        // Removes the conduit where the Rover is located.
        //  Just checks tile map.
        public void RemoveConduit()
        {
            // Only a conduit on the rover's tile is removed; any other structure there is left in
            // place.
            if (Map.MapTiles[Rover.X, Rover.Y].Structure != null)
            {
                ProbeInstanceStructure structure = (ProbeInstanceStructure)Map.MapTiles[Rover.X, Rover.Y].Structure;
                if(structure != null)
                {
                    if (structure.Part == ProbePart.Conduit)
                    {
                        Map.MapTiles[Rover.X, Rover.Y].Structure = null;
                        Map.SetAlwaysVisible(Rover.X, Rover.Y, false);
                        Map.MapTiles[Rover.X, Rover.Y].Scan();
                        // Remove rebuilds the graph, so any parts reachable only through this
                        // conduit drop out of Structures.
                        Remove(structure.InstanceId);
                    }
                }
            }
        }

        // Scans for planet map signals.
        public void Scan()
        {
            Scanner.StartScan(new DALROVIKPoint(Rover.X, Rover.Y), 10, true);
        }

        // Removes the structure with the supplied id number.
        //  This includes conduits.
        public void Remove(int id)
        {
            // Searches Conduits, Structures and EnergyUsers by id and drops every match, then
            // rebuilds the network from the map.
            ProbeInstanceConduit rem = null;
            foreach (ProbeInstanceConduit conduit in Conduits)
            {
                if (id == conduit.InstanceId)
                {
                    rem = conduit;
                    break;
                }
            }
            if (rem != null)
            {
                Conduits.Remove(rem);
                AllConduits.Remove(rem);
            }

            ProbeInstanceStructure remStruct = null;
            foreach (ProbeInstanceStructure structure in Structures)
            {
                if (id == structure.InstanceId)
                {
                    remStruct = structure;
                    break;
                }
            }
            if (remStruct != null)
            {
                // Detaches the part from this probe before it leaves the lists.
                remStruct.Probe = null;
                Structures.Remove(remStruct);
                SolidStructures.Remove(remStruct);

                // The stored comm link is cleared so Update stops checking it for a win.
                if(remStruct.Part == ProbePart.Communication)
                {
                    Comm = null;
                }
            }

            IEnergyUser remUser = null;
            foreach (IEnergyUser usr in EnergyUsers)
            {
                if (usr.InstanceId == id)
                {
                    remUser = usr;
                }
            }
            if (remUser != null)
            {
                EnergyUsers.Remove(remUser);
            }

            // The graph is rebuilt first so that StructureCoinduits sees the new network.
            RebuildGraph();

            StructureCoinduits();
        }

        /// <summary>
        /// Takes one of the selected item from the rover's inventory, and builds only if one was
        /// there. The item id picks which structure class is placed at x, y.
        /// </summary>
        public void BuildItem(ProbeItemStack SelectedStack, int x, int y)
        {
            ProbeInstanceStructure structure = null;
            if (Rover.TakeOneIfAvailable(SelectedStack.Item.Definition.Id))
            {
                switch (SelectedStack.Item.Definition.Id)
                {
                    case "PROBE_CONDUIT":
                        structure = new ProbeInstanceConduit(Map, x, y);
                        break;
                    case "PROBE_CAMERA":
                        structure = new ProbeInstanceCamera(Map, x, y);
                        break;
                    case "PROBE_RADAR":
                        structure = new ProbeInstanceRadar(Map, x, y);
                        break;
                    case "PROBE_LASER":
                        structure = new ProbeInstanceLaser(Map, x, y);
                        break;
                    case "PROBE_BATTERY":
                        structure = new ProbeInstanceBattery(Map, x, y);
                        break;
                }
                AddPart(structure, x, y);
            }
        }

        /// <summary>
        /// Places a conduit without drawing from inventory, then moves the rover onto it.
        /// </summary>
        public void AddConduit(int x, int y)
        {
            ProbeInstanceConduit conduit = new ProbeInstanceConduit(Map, x, y);
            AddPart(conduit, x, y);

            Rover.X = x;
            Rover.Y = y;
            Map.CalcVisibility();
            
        }

        /// <summary>
        /// Adds a part to the lists that match its type. Conduits go only into Conduits and
        /// AllConduits. Solar panels are solid but not energy users. Every other listed type is
        /// scheduled and goes into both EnergyUsers and SolidStructures. Every part goes into
        /// Structures, is linked to this probe, and has its tile made always visible.
        /// </summary>
        public void RegisterPart(ProbeInstanceStructure structure, int x, int y)
        {
            switch (structure.Part)
            {
                case ProbePart.Conduit:
                    Conduits.Add((ProbeInstanceConduit)structure);
                    AllConduits.Add((ProbeInstanceConduit)structure);
                    break;
                case ProbePart.Camera:
                    ProbeInstanceCamera cam = (ProbeInstanceCamera)structure;
                    cam.Schedule();
                    EnergyUsers.Add(cam);
                    SolidStructures.Add(cam);
                    break;
                case ProbePart.Radar:
                    ProbeInstanceRadar radar = (ProbeInstanceRadar)structure;
                    radar.Schedule();
                    EnergyUsers.Add(radar);
                    SolidStructures.Add(radar);
                    break;
                case ProbePart.Laser:
                    ProbeInstanceLaser laser = (ProbeInstanceLaser)structure;
                    laser.Schedule();
                    EnergyUsers.Add(laser);
                    SolidStructures.Add(laser);
                    break;

                case ProbePart.Communication:
                    ProbeInstanceComm comm = (ProbeInstanceComm)structure;
                    comm.Schedule();
                    EnergyUsers.Add(comm);
                    SolidStructures.Add(comm);
                        // Kept so Update can check the comm part for a win and Remove can clear
                        // it.
                        Comm = comm;
                    break;

                case ProbePart.LargeBattery:
                    ProbeInstanceBattery bat = (ProbeInstanceBattery)structure;
                    bat.Schedule();
                    EnergyUsers.Add(bat);
                    SolidStructures.Add(bat);
                    break;

                    case ProbePart.SolarPanel:
                    ProbeInstanceSolar solar = (ProbeInstanceSolar)structure;
                    solar.Schedule();
                    SolidStructures.Add(solar);
                    break;
            }

            Structures.Add(structure);

            structure.Probe = this;
            Map.SetAlwaysVisible(x, y, true);
        }
        // Places a part on the map and rebuilds the network.
        public void AddPart(ProbeInstanceStructure structure, int x, int y)
        {
            // The part is only placed on the map here. It is registered by the rebuild, and only
            // if a chain of rail tiles joins it to the core.
            Map.PlaceStructure(x, y, structure);

            RebuildGraph();

            StructureCoinduits();
            

            Map.CalcVisibility();
        }

        public void DebugGraph()
        {
        }

        public void Debug()
        {
            Graph.Debug();
        }

        public void RoverActive(bool value)
        {
            if(Rover != null)
            {
                Rover.Active = value;
            }
        }

        // Checks for MapTiles if they are on rail,
        // new structures it finds, it will call register on it.
        // works only on cardinal axis
        public void SearchForNewConnections(int x, int y)
        {
            // Registers any structure on a rail tile at x, y that is not registered yet, then
            // recurses up, down, right and left. The Structures.Contains check stops loops in the
            // rail from recursing forever.
            if (Map.OnRail(x, y))
            {
                ProbeInstanceStructure structure = (ProbeInstanceStructure)Map.MapTiles[x, y].Structure;

                if (!Structures.Contains(structure))
                {
                    RegisterPart(structure, x, y);
                    SearchForNewConnections(x, y - 1);
                    SearchForNewConnections(x, y + 1);
                    SearchForNewConnections(x + 1, y);
                    SearchForNewConnections(x - 1, y);
                }
            }
        }

        // Checks id, to find if there are new structures that need to be added.
        // works only on cardinal axis
        public string CheckIfConnectionNeeded(int x, int y, bool walk = true)
        {
            // With walk true it registers and recurses like SearchForNewConnections, ignoring the
            // results of the recursive calls. With walk false it only reports whether the tile is
            // on the rail: "1" if it is, "0" if not.
            if (Map.OnRail(x, y))
            {
                if (walk)
                {
                    ProbeInstanceStructure structure = (ProbeInstanceStructure)Map.MapTiles[x, y].Structure;

                    if (!Structures.Contains(structure))
                    {
                        RegisterPart(structure, x, y);
                        CheckIfConnectionNeeded(x, y - 1, walk);
                        CheckIfConnectionNeeded(x, y + 1, walk);
                        CheckIfConnectionNeeded(x + 1, y, walk);
                        CheckIfConnectionNeeded(x - 1, y, walk);
                    }
                }

                return "1";
            }
            return "0";
        }

        /// <summary>
        /// Replaces the graph and rebuilds every list from the map, starting at the core.
        /// </summary>
        public void RebuildGraph()
        {
            Graph = new ProbeGraph(Map, this, new DALROVIKPoint(Core.X, Core.Y), Core.InstanceId, ProbePart.Core);

            foreach (ProbeInstanceStructure structure in Structures)
            {
                // Clear passed structures so modifications skip them.
                structure.Probe = null; // Clear passed structures so modifications skip them.
            }
            Core.Probe = this; // The core stays on its probe even with no rail beside it.

            // AllConduits is left alone here; StructureCoinduits prunes it by checking the map.
            Conduits.Clear();
            Structures.Clear();
            EnergyUsers.Clear();
            SolidStructures.Clear();

            Map.MapTiles[Core.X, Core.Y].AlwaysVisible = true;
            // Starts the flood fill at the core's four neighbours. Anything not reached stays on
            // the map but is no longer registered.
            CheckIfConnectionNeeded(Core.X + 1, Core.Y);
            CheckIfConnectionNeeded(Core.X - 1, Core.Y);
            CheckIfConnectionNeeded(Core.X, Core.Y + 1);
            CheckIfConnectionNeeded(Core.X, Core.Y - 1);

            // Nodes are added only after the fill has finished, then the graph is walked from its
            // root.
            foreach (ProbeInstanceStructure structure in Structures)
            {
                Graph.AddNode(structure.InstanceId, new DALROVIKPoint(structure.X, structure.Y), structure.Part);
            }
            Graph.Walk(Graph.RootNode);
        }



        // Encodes, for each conduit still on the map, which of its four neighbors are on the rail.
        //  Conduits no longer on the map are dropped from the list.
        public void StructureCoinduits()
        {
            // Iterates over a copy because entries are removed from AllConduits inside the loop.
            List<ProbeInstanceConduit> conduits = new List<ProbeInstanceConduit>();
            conduits.AddRange(AllConduits);

            

            foreach (ProbeInstanceConduit conduit in conduits)
            {
                if(Map.MapTiles[conduit.X, conduit.Y].Structure != null)
                {
                    // Builds four digits, one each for the tiles at y-1, y+1, x+1 and x-1, with 1
                    // where that tile is on the rail. The digits are converted with FromBase3 and
                    // stored as the conduit tile's Data.
                    string s = CheckIfConnectionNeeded(conduit.X, conduit.Y - 1, false);
                    s += CheckIfConnectionNeeded(conduit.X, conduit.Y + 1, false);
                    s += CheckIfConnectionNeeded(conduit.X + 1, conduit.Y, false);
                    s += CheckIfConnectionNeeded(conduit.X - 1, conduit.Y, false);
                    Map.MapTiles[conduit.X, conduit.Y].Structure.Data = DALROVIKMath.FromBase3(s);
                } else
                {
                    AllConduits.Remove(conduit);
                }
            }
        }

        /// <summary>
        /// A null result from FindPath means the two points are not connected.
        /// </summary>
        public bool PathExists(DALROVIKPoint p, DALROVIKPoint p2)
        {
            return (Graph.FindPath(p, p2) != null);
        }

        // Returns a point CLOSEST to p2 that still exists on the graph.
        public DALROVIKPoint PathToTarget(DALROVIKPoint p, DALROVIKPoint p2)
        {
            // A null path returns null, an empty path returns the start p, and otherwise the last
            // point of the path is returned.
            List<DALROVIKPoint> result = Graph.FindPath(p, p2);
            if (result != null)
            {
                if (result.Count > 0)
                {
                    return result[result.Count - 1];
                } else
                {
                    return p;
                }
            } else
            {
                return null;
            }
        }

        public DALROVIKPoint PathToCore(DALROVIKPoint p)
        {
            // Follows the same rule as PathToTarget, with the graph's root as the target.
            List<DALROVIKPoint> result = Graph.FindPath(p, Graph.RootNode);
            if (result != null)
            {
                if (result.Count > 0)
                {
                    return result[result.Count - 1];
                }
                else
                {
                    return p;
                }
            }
            else
            {
                return null;
            }
        }

        

        // Finds the structure that exists on probe network that has least amount of energy
        public ProbeInstanceStructure GetStructureThatNeedsPower(HashSet<int> alreadyUsed)
        {
            // Only LargeBattery parts are considered. It picks the battery with the lowest energy
            // that is neither full nor already in alreadyUsed, and adds its id to that set, so
            // repeated calls with the same set hand out different batteries. For example, with
            // batteries at 3, 8 and full, the first call returns the one at 3, the next returns
            // the one at 8, and the third returns null.
            ProbeInstanceStructure empty = null;
            int lowestEnergy = Int32.MaxValue;
            List<ProbeInstanceBattery> batteryList = new List<ProbeInstanceBattery>();

            foreach(ProbeInstanceStructure structure in Structures)
            {
                switch(structure.Part)
                {
                   
                    case ProbePart.LargeBattery:
                        batteryList.Add((ProbeInstanceBattery)structure);
                        break;
                    

                }
            }

            foreach (ProbeInstanceBattery battery in batteryList)
            {
                // The strict less-than means that, on a tie, the battery found first in Structures
                // is kept.
                if (battery.Energy < lowestEnergy && battery.Energy != battery.MaxEnergy && !alreadyUsed.Contains(battery.InstanceId))
                {
                    lowestEnergy = battery.Energy;
                    empty = battery;
                }
            }

            if (empty != null)
            {
                alreadyUsed.Add(empty.InstanceId);
            }

            return empty;
        }

    }
}
