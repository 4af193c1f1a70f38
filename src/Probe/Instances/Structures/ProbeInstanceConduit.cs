/*
 * Rail piece of the probe network, built as a ProbePart.Conduit from the PROBE_CONDUIT structure
 * data.
 */
using System.Collections.Generic;
using DALROVIK.Util;
using DALROVIK.Mapping;
using DALROVIK.GameData;
using DALROVIK.Probe.Graphics;
using DALROVIK.Instance;
using DALROVIK.GameData.Objects;

namespace DALROVIK.Probe.Instances.Structures
{
    // A piece of the probes system.
    //  The structure the probe is controlling and powering.
    class ProbeInstanceConduit : ProbeInstanceStructure
    {
        private Dictionary<DALROVIKDirection, ProbeInstanceConduit> neighbors;

        public ProbeInstanceConduit(DALROVIKMap theMap, int x, int y)
            : base(ProbePart.Conduit, theMap, LoadedData.Structures["PROBE_CONDUIT"], x, y)
        {
            neighbors = new Dictionary<DALROVIKDirection, ProbeInstanceConduit>();

            // Starts with Activated true and CanActivate false, unlike parts that UseItem toggles.
            CanActivate = false;
            Activated = true; 
        }
    }
}
