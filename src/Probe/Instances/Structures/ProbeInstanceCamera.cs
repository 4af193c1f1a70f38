/*
 * A camera: switched on, it uses CAMERA_STRUCTURE_ENERGY_USE every CAMERA_STRUCTURE_TURNS turns
 * and, while that power lasts, lights and shows the area around it. Off, unpowered or cut off from
 * the probe, it shows nothing.
 */
using DALROVIK.GameData;
using DALROVIK.Mapping;

namespace DALROVIK.Probe.Instances.Structures
{
    class ProbeInstanceCamera : ProbeInstanceStructure, IEnergyUser
    {
        protected override int TurnDelay { get { return ProbeConsts.CAMERA_STRUCTURE_TURNS; } }

        public ProbeInstanceCamera(DALROVIKMap map, int x, int y)
            : base(ProbePart.Camera, map, LoadedData.Structures["PROBE_CAMERA"], x, y)
        {
            CanActivate = true;
            MaxEnergy = ProbeConsts.CAMERA_STRUCTURE_ENERGY;
        }

        public override void ToggleActivation()
        {
            base.ToggleActivation();
            if (!Activated)
                Stop();
        }

        protected override void Work()
        {
            if (Activated && Energy >= ProbeConsts.CAMERA_STRUCTURE_ENERGY_USE)
            {
                Energy -= ProbeConsts.CAMERA_STRUCTURE_ENERGY_USE;
                Show(true);
            }
            else
            {
                Show(false);
            }
        }

        protected override void Stop()
        {
            Show(false);
        }

        private void Show(bool on)
        {
            // The definition emits light, so placing the camera made it a light source.
            Map.LightSources.Remove(this);
            if (on == Map.VisionSources.Contains(this))
                return;

            if (on)
                Map.VisionSources.Add(this);
            else
                Map.VisionSources.Remove(this);
            Map.CalcVisibility();
        }
    }
}
