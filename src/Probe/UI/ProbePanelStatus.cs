/*
 * The power panel: the energy of the rover, the core and the batteries joined to the probe, as
 * energy/most. Its first two lines (rover, core) show when collapsed; expanded, the batteries too.
 */
using System.Collections.Generic;
using System.Linq;
using DALROVIK.Console;
using DALROVIK.Console.Panels;
using DALROVIK.Probe.Instances;
using DALROVIK.Probe.Instances.Structures;
using DALROVIK.Util;

namespace DALROVIK.Probe.UI
{
    class ProbePanelStatus : DALROVIKPanelText
    {
        public ProbeEntity Probe { get; set; }

        private List<string> shown = new List<string>();

        public ProbePanelStatus(DALROVIKConsole parent, DALROVIKRect bounds, DALROVIKPanelStyle style) : base(parent, bounds, style)
        {
        }

        public override void Update(float time)
        {
            List<ProbeInstanceBattery> batteries = Probe.Structures.OfType<ProbeInstanceBattery>().ToList();

            List<string> lines = new List<string>();
            lines.Add("rover     " + Figure(Probe.Rover.Energy, Probe.Rover.MaxEnergy));
            lines.Add("core      " + Figure(Probe.Core.Energy, Probe.Core.MaxEnergy));
            lines.Add("batteries " + Figure(batteries.Sum(b => b.Energy), batteries.Sum(b => b.MaxEnergy)));
            foreach (ProbeInstanceBattery battery in batteries)
            {
                lines.Add("  battery " + Figure(battery.Energy, battery.MaxEnergy));
            }

            //Only print again when a figure changed
            if (!lines.SequenceEqual(shown))
            {
                shown = lines;
                ClearText();
                foreach (string line in lines)
                {
                    AddText(line);
                }
            }

            base.Update(time);
        }

        private string Figure(int energy, int max)
        {
            return "{" + ProbeConsts.PANEL_HIGHLIGHT_COLOR.ToShortHex() + "}" + energy + "/" + max + "{#}";
        }
    }
}
