/*
 * Builds the probe definitions in code and registers them under their Ids in LoadedData's shared
 * Mobs, Structures and Items collections. LoadContent is the only public entry. It fills in the
 * rover mob and nine structures first, then five items, and last builds UI tiles in the panel
 * border color. Structures and items that share an Id, such as PROBE_CAMERA, are kept in separate
 * collections, so the matching names do not collide. Every frame is built from a sprite name, a
 * foreground color hex and the same background string.
 */
using DALROVIK.GameData;
using DALROVIK.GameData.Objects;
using DALROVIK.GameData.Sprites;
using DALROVIK.Util;

namespace DALROVIK.Probe.PlanetDefs
{
    static class RoverData
    {
        /// <summary>
        /// Runs the three steps in a fixed order. PANEL_BORDER_COLOR is a mutable static, so the
        /// tiles get whatever value it holds when this runs.
        /// </summary>
        public static void LoadContent()
        {
            GenerateProbeStructures();
            GenerateProbeItems();
            LoadedData.GenerateUITiles(ProbeConsts.PANEL_BORDER_COLOR);
        }

        /// <summary>
        /// Registers the rover mob and nine structures. Each block builds one definition, sets its
        /// flags, health and frames, then adds it under its Id.
        /// </summary>
        private static void GenerateProbeStructures()
        {
            // The rover is the only mob defined here: Speed 5, SightRadius 0, OnRails true and 20
            // max health. Its dead frame keeps the '@' glyph but turns dark grey.
            DALROVIKMobDefinition rover = new DALROVIKMobDefinition();
            rover.ObjectType = DALROVIKObjectType.MOB;
            rover.Id = "PROBE_ROVER";
            rover.Name = "Rover";
            rover.Description = "This is a highly sophisiticated grouping of wires that somehow you consist of";
            rover.SpriteMode = DALROVIKSpriteMode.SIMPLE;
            rover.Speed = 5;
            rover.Solid = true;
            rover.Transparent = true;
            rover.OnRails = true;
            rover.SightRadius = 0;
            rover.EmitsLight = false;
            rover.TakesDamage = true;
            rover.MaxHealth = 20;
            rover.Frames.Add(0, new DALROVIKSpriteFrame("@", DALROVIKColor.White.ToHex(), "#FF000000"));
            rover.DeadFrame = new DALROVIKSpriteFrame("@", DALROVIKColor.DarkGrey.ToHex(), "#FF000000");
            LoadedData.Mobs.Add(rover.Id, rover);

            // One dead frame is assigned to seven structures: storage, battery, solar panel,
            // camera, radar, laser and transmitter. The rover, core and conduit use their own dead
            // frames, so changing this one changes only those seven.
            DALROVIKSpriteFrame ROVER_DEAD_FRAME = new DALROVIKSpriteFrame("!!", DALROVIKColor.DarkGrey.ToHex(), "#FF000000");

            // The core has 100 max health, four to ten times that of the other structures. Like
            // storage, battery and solar panel, it is not debuildable.
            DALROVIKStructureDefinition probeCore = new DALROVIKStructureDefinition();
            probeCore.ObjectType = DALROVIKObjectType.STRUCTURE;
            probeCore.Id = "PROBE_CORE";
            probeCore.Name = "Probe Core";
            probeCore.Description = "This bundle of wires is responsible for communications and power distribution.";
            probeCore.SpriteMode = DALROVIKSpriteMode.SIMPLE;
            probeCore.Solid = true;
            probeCore.Transparent = true;
            probeCore.Rail = true;
            probeCore.Debuildable = false;
            probeCore.TakesDamage = true;
            probeCore.MaxHealth = 100;
            probeCore.Frames.Add(0, new DALROVIKSpriteFrame("SUN", DALROVIKColor.White.ToHex(), "#FF000000"));
            probeCore.DeadFrame = new DALROVIKSpriteFrame("SUN", DALROVIKColor.DarkGrey.ToHex(), "#FF000000");
            LoadedData.Structures.Add(probeCore.Id, probeCore);

            // Storage is the only structure here with Transparent set to false; every other one,
            // the conduit included, is transparent.
            DALROVIKStructureDefinition probeStorage = new DALROVIKStructureDefinition();
            probeStorage.ObjectType = DALROVIKObjectType.STRUCTURE;
            probeStorage.Id = "PROBE_STORAGE_CONTAINER";
            probeStorage.Name = "Storage Unit";
            probeStorage.Description = "A large box, usually filled with extra widgets and gizmos.";
            probeStorage.SpriteMode = DALROVIKSpriteMode.SIMPLE;
            probeStorage.Solid = true;
            probeStorage.Transparent = false;
            probeStorage.Rail = true;
            probeStorage.Debuildable = false;
            probeStorage.TakesDamage = true;
            probeStorage.MaxHealth = 25;
            probeStorage.Frames.Add(0, new DALROVIKSpriteFrame("DOT_OUTLINE_INVERSE", DALROVIKColor.White.ToHex(), "#FF000000"));
            probeStorage.DeadFrame = ROVER_DEAD_FRAME;
            LoadedData.Structures.Add(probeStorage.Id, probeStorage);

            // Battery and solar panel match in every flag and in health, with 25 max health and
            // the shared dead frame; they differ only in Id, text and sprite name.
            DALROVIKStructureDefinition probeBattery = new DALROVIKStructureDefinition();
            probeBattery.ObjectType = DALROVIKObjectType.STRUCTURE;
            probeBattery.Id = "PROBE_BATTERY";
            probeBattery.Name = "Battery";
            probeBattery.Description = "Used for long term power storage.";
            probeBattery.SpriteMode = DALROVIKSpriteMode.SIMPLE;
            probeBattery.Solid = true;
            probeBattery.Transparent = true;
            probeBattery.Rail = true;
            probeBattery.Debuildable = false;
            probeBattery.TakesDamage = true;
            probeBattery.MaxHealth = 25;
            probeBattery.Frames.Add(0, new DALROVIKSpriteFrame("IDENTICAL", DALROVIKColor.White.ToHex(), "#FF000000"));
            probeBattery.DeadFrame = ROVER_DEAD_FRAME;
            LoadedData.Structures.Add(probeBattery.Id, probeBattery);

            DALROVIKStructureDefinition probeSolar = new DALROVIKStructureDefinition();
            probeSolar.ObjectType = DALROVIKObjectType.STRUCTURE;
            probeSolar.Id = "PROBE_SOLAR_PANEL";
            probeSolar.Name = "Solar Panel";
            probeSolar.Description = "Can produce power.";
            probeSolar.SpriteMode = DALROVIKSpriteMode.SIMPLE;
            probeSolar.Solid = true;
            probeSolar.Transparent = true;
            probeSolar.Rail = true;
            probeSolar.Debuildable = false;
            probeSolar.TakesDamage = true;
            probeSolar.MaxHealth = 25;
            probeSolar.Frames.Add(0, new DALROVIKSpriteFrame("SHADE_50", DALROVIKColor.White.ToHex(), "#FF000000"));
            probeSolar.DeadFrame = ROVER_DEAD_FRAME;
            LoadedData.Structures.Add(probeSolar.Id, probeSolar);

            // Camera is the only structure that emits light, with LightRadius 20. Camera, radar,
            // laser and transmitter each add two frames with the same sprite name: key 1 in white
            // and key 0 in grey.
            DALROVIKStructureDefinition probeCamera = new DALROVIKStructureDefinition();
            probeCamera.ObjectType = DALROVIKObjectType.STRUCTURE;
            probeCamera.Id = "PROBE_CAMERA";
            probeCamera.Name = "Camera";
            probeCamera.Description = "When activated, can provide a visual survey of the area.";
            probeCamera.SpriteMode = DALROVIKSpriteMode.SIMPLE;
            probeCamera.Solid = true;
            probeCamera.Transparent = true;
            probeCamera.Rail = true;
            probeCamera.Debuildable = true;
            probeCamera.EmitsLight = true;
            probeCamera.LightRadius = 20;
            probeCamera.TakesDamage = true;
            probeCamera.MaxHealth = 25;
            probeCamera.Frames.Add(1, new DALROVIKSpriteFrame("PHI", DALROVIKColor.White.ToHex(), "#FF000000"));
            probeCamera.Frames.Add(0, new DALROVIKSpriteFrame("PHI", DALROVIKColor.Grey.ToHex(), "#FF000000"));
            probeCamera.DeadFrame = ROVER_DEAD_FRAME;
            LoadedData.Structures.Add(probeCamera.Id, probeCamera);

            // Radar, laser and transmitter repeat the camera block without light: debuildable, 25
            // max health, and frames keyed 1 and 0.
            DALROVIKStructureDefinition probeRadar = new DALROVIKStructureDefinition();
            probeRadar.ObjectType = DALROVIKObjectType.STRUCTURE;
            probeRadar.Id = "PROBE_RADAR";
            probeRadar.Name = "Radar";
            probeRadar.Description = "When activated, will maintain an up to date scan of the area.";
            probeRadar.SpriteMode = DALROVIKSpriteMode.SIMPLE;
            probeRadar.Solid = true;
            probeRadar.Transparent = true;
            probeRadar.Rail = true;
            probeRadar.Debuildable = true;
            probeRadar.TakesDamage = true;
            probeRadar.MaxHealth = 25;
            probeRadar.Frames.Add(1, new DALROVIKSpriteFrame("OMEGA", DALROVIKColor.White.ToHex(), "#FF000000"));
            probeRadar.Frames.Add(0, new DALROVIKSpriteFrame("OMEGA", DALROVIKColor.Grey.ToHex(), "#FF000000"));
            probeRadar.DeadFrame = ROVER_DEAD_FRAME;
            LoadedData.Structures.Add(probeRadar.Id, probeRadar);

            DALROVIKStructureDefinition probeLaser = new DALROVIKStructureDefinition();
            probeLaser.ObjectType = DALROVIKObjectType.STRUCTURE;
            probeLaser.Id = "PROBE_LASER";
            probeLaser.Name = "Laser";
            probeLaser.Description = "When activated, provides automated defense.";
            probeLaser.SpriteMode = DALROVIKSpriteMode.SIMPLE;
            probeLaser.Solid = true;
            probeLaser.Transparent = true;
            probeLaser.Rail = true;
            probeLaser.Debuildable = true;
            probeLaser.TakesDamage = true;
            probeLaser.MaxHealth = 25;
            probeLaser.Frames.Add(1, new DALROVIKSpriteFrame("MALE", DALROVIKColor.White.ToHex(), "#FF000000"));
            probeLaser.Frames.Add(0, new DALROVIKSpriteFrame("MALE", DALROVIKColor.Grey.ToHex(), "#FF000000"));
            probeLaser.DeadFrame = ROVER_DEAD_FRAME;
            LoadedData.Structures.Add(probeLaser.Id, probeLaser);

            DALROVIKStructureDefinition probeComm = new DALROVIKStructureDefinition();
            probeComm.ObjectType = DALROVIKObjectType.STRUCTURE;
            probeComm.Id = "PROBE_COMM";
            probeComm.Name = "Transmitter";
            probeComm.Description = "This can be activated to send a call back to Earth, completing your mission.";
            probeComm.SpriteMode = DALROVIKSpriteMode.SIMPLE;
            probeComm.Solid = true;
            probeComm.Transparent = true;
            probeComm.Rail = true;
            probeComm.Debuildable = true;
            probeComm.TakesDamage = true;
            probeComm.MaxHealth = 25;
            probeComm.Frames.Add(1, new DALROVIKSpriteFrame("TAU", DALROVIKColor.White.ToHex(), "#FF000000"));
            probeComm.Frames.Add(0, new DALROVIKSpriteFrame("TAU", DALROVIKColor.Grey.ToHex(), "#FF000000"));
            probeComm.DeadFrame = ROVER_DEAD_FRAME;
            LoadedData.Structures.Add(probeComm.Id, probeComm);

            // The conduit is the only structure that is not Solid, and it has the lowest max
            // health, 10. It is also the only one using Base3 sprite mode instead of SIMPLE.
            DALROVIKStructureDefinition probeConduit = new DALROVIKStructureDefinition();
            probeConduit.ObjectType = DALROVIKObjectType.STRUCTURE;
            probeConduit.Id = "PROBE_CONDUIT";
            probeConduit.Name = "Conduit";
            probeConduit.Description = "Transfers power and communications with the core.  Provides mobility.";
            probeConduit.Solid = false;
            probeConduit.Transparent = true;
            probeConduit.Rail = true;
            probeConduit.Debuildable = true;
            probeConduit.TakesDamage = true;
            probeConduit.MaxHealth = 10;
            probeConduit.SpriteMode = DALROVIKSpriteMode.Base3;
            // The sixteen keys are every four-digit string of 0s and 1s passed through FromBase3,
            // so no key uses the digit 2. Keys with two or more 1s get a sprite named by the same
            // digits. The single-1 keys 0001 and 0010 fall back to WALL_0011, 0100 and 1000 fall
            // back to WALL_1100, and 0000 uses WALL_1111.
            probeConduit.Frames.Add(DALROVIKMath.FromBase3("0000"), new DALROVIKSpriteFrame("WALL_1111", DALROVIKColor.Grey.ToHex(), "#FF000000"));
            probeConduit.Frames.Add(DALROVIKMath.FromBase3("0001"), new DALROVIKSpriteFrame("WALL_0011", DALROVIKColor.Grey.ToHex(), "#FF000000"));
            probeConduit.Frames.Add(DALROVIKMath.FromBase3("0010"), new DALROVIKSpriteFrame("WALL_0011", DALROVIKColor.Grey.ToHex(), "#FF000000"));
            probeConduit.Frames.Add(DALROVIKMath.FromBase3("0011"), new DALROVIKSpriteFrame("WALL_0011", DALROVIKColor.Grey.ToHex(), "#FF000000"));
            probeConduit.Frames.Add(DALROVIKMath.FromBase3("0100"), new DALROVIKSpriteFrame("WALL_1100", DALROVIKColor.Grey.ToHex(), "#FF000000"));
            probeConduit.Frames.Add(DALROVIKMath.FromBase3("0101"), new DALROVIKSpriteFrame("WALL_0101", DALROVIKColor.Grey.ToHex(), "#FF000000"));
            probeConduit.Frames.Add(DALROVIKMath.FromBase3("0110"), new DALROVIKSpriteFrame("WALL_0110", DALROVIKColor.Grey.ToHex(), "#FF000000"));
            probeConduit.Frames.Add(DALROVIKMath.FromBase3("0111"), new DALROVIKSpriteFrame("WALL_0111", DALROVIKColor.Grey.ToHex(), "#FF000000"));
            probeConduit.Frames.Add(DALROVIKMath.FromBase3("1000"), new DALROVIKSpriteFrame("WALL_1100", DALROVIKColor.Grey.ToHex(), "#FF000000"));
            probeConduit.Frames.Add(DALROVIKMath.FromBase3("1001"), new DALROVIKSpriteFrame("WALL_1001", DALROVIKColor.Grey.ToHex(), "#FF000000"));
            probeConduit.Frames.Add(DALROVIKMath.FromBase3("1010"), new DALROVIKSpriteFrame("WALL_1010", DALROVIKColor.Grey.ToHex(), "#FF000000"));
            probeConduit.Frames.Add(DALROVIKMath.FromBase3("1011"), new DALROVIKSpriteFrame("WALL_1011", DALROVIKColor.Grey.ToHex(), "#FF000000"));
            probeConduit.Frames.Add(DALROVIKMath.FromBase3("1100"), new DALROVIKSpriteFrame("WALL_1100", DALROVIKColor.Grey.ToHex(), "#FF000000"));
            probeConduit.Frames.Add(DALROVIKMath.FromBase3("1101"), new DALROVIKSpriteFrame("WALL_1101", DALROVIKColor.Grey.ToHex(), "#FF000000"));
            probeConduit.Frames.Add(DALROVIKMath.FromBase3("1110"), new DALROVIKSpriteFrame("WALL_1110", DALROVIKColor.Grey.ToHex(), "#FF000000"));
            probeConduit.Frames.Add(DALROVIKMath.FromBase3("1111"), new DALROVIKSpriteFrame("WALL_1111", DALROVIKColor.Grey.ToHex(), "#FF000000"));
            // A dead conduit shows ':' in dark grey rather than the shared dead frame.
            probeConduit.DeadFrame = new DALROVIKSpriteFrame(":", DALROVIKColor.DarkGrey.ToHex(), "#FF000000");
            LoadedData.Structures.Add(probeConduit.Id, probeConduit);
        }

        /// <summary>
        /// Registers five items: conduit, camera, radar, laser and battery. No item shares an Id
        /// with the core, storage, solar panel or transmitter structures.
        /// </summary>
        private static void GenerateProbeItems()
        {
            // The conduit item is Buildable but not Usable. It draws as '+' rather than the wall
            // sprites of its structure.
            DALROVIKItemDefinition conduit = new DALROVIKItemDefinition();
            conduit.ObjectType = DALROVIKObjectType.ITEM;
            conduit.Id = "PROBE_CONDUIT";
            conduit.Name = "Conduit";
            conduit.Description = "Transfers power and communications with the core.  Provides mobility.";
            conduit.SpriteMode = DALROVIKSpriteMode.SIMPLE;
            conduit.Frames.Add(0, new DALROVIKSpriteFrame("+", DALROVIKColor.White.ToHex(), "#FF000000"));
            conduit.Buildable = true;
            conduit.Usable = false;
            LoadedData.Items.Add(conduit.Id, conduit);

            // Camera, radar and battery never set Aimable, so they keep the definition class's
            // default.
            DALROVIKItemDefinition camera = new DALROVIKItemDefinition();
            camera.ObjectType = DALROVIKObjectType.ITEM;
            camera.Id = "PROBE_CAMERA";
            camera.Name = "Camera";
            camera.Description = "Can be used to shortly extend visual range.  Can be built to greatly increase visible range.";
            camera.SpriteMode = DALROVIKSpriteMode.SIMPLE;
            camera.Frames.Add(0, new DALROVIKSpriteFrame("PHI", DALROVIKColor.White.ToHex(), "#FF000000"));
            camera.Buildable = true;
            camera.Usable = true;
            LoadedData.Items.Add(camera.Id, camera);

            DALROVIKItemDefinition radar = new DALROVIKItemDefinition();
            radar.ObjectType = DALROVIKObjectType.ITEM;
            radar.Id = "PROBE_RADAR";
            radar.Name = "Radar";
            radar.Description = "Can be used to shortly scan the local area.  Can be built to greatly increase scan range.";
            radar.SpriteMode = DALROVIKSpriteMode.SIMPLE;
            radar.Frames.Add(0, new DALROVIKSpriteFrame("OMEGA", DALROVIKColor.White.ToHex(), "#FF000000"));
            radar.Buildable = true;
            radar.Usable = true;
            LoadedData.Items.Add(radar.Id, radar);

            // Laser is the only Aimable item, and ProbeInstanceItem copies that flag into
            // UseRequiresAiming. It is also the only item with Buildable false, even though a
            // PROBE_LASER structure is registered above.
            DALROVIKItemDefinition laser = new DALROVIKItemDefinition();
            laser.ObjectType = DALROVIKObjectType.ITEM;
            laser.Id = "PROBE_LASER";
            laser.Name = "Laser";
            laser.Description = "Can be installed to fire laser bullets.  Can be deployed for automated defenses.";
            laser.SpriteMode = DALROVIKSpriteMode.SIMPLE;
            laser.Frames.Add(0, new DALROVIKSpriteFrame("MALE", DALROVIKColor.White.ToHex(), "#FF000000"));
            laser.Buildable = false;
            laser.Usable = true;
            laser.Aimable = true;
            LoadedData.Items.Add(laser.Id, laser);

            DALROVIKItemDefinition battery = new DALROVIKItemDefinition();
            battery.ObjectType = DALROVIKObjectType.ITEM;
            battery.Id = "PROBE_BATTERY";
            battery.Name = "Battery";
            battery.Description = "Can be built to greatly increase power storage capacity.";
            battery.SpriteMode = DALROVIKSpriteMode.SIMPLE;
            battery.Frames.Add(0, new DALROVIKSpriteFrame("IDENTICAL", DALROVIKColor.White.ToHex(), "#FF000000"));
            battery.Buildable = true;
            battery.Usable = true;
            LoadedData.Items.Add(battery.Id, battery);
        }

        /// <summary>
        /// These are public const values, so they are compiled into every caller; changing one
        /// means rebuilding the code that uses it. Nothing in this class reads them.
        /// </summary>
        public const int SolarPowerPulse = 5;
        public const int CoreToRoverPulse = 10;
        public const int BattToCorePulse = 5;
        public const int CoreSpeed = 8;
    }
}
