/*
 * The planet of a new game comes from its name.
 */
using System.Linq;
using DALROVIK.GameStates;
using DALROVIK.Mapping;
using DALROVIK.Probe;
using DALROVIK.Probe.PlanetDefs;
using Xunit;

namespace DALROVIK.Tests
{
    public class PlanetTests
    {
        // Every tile's terrain and structure, and the core's place, of a new game on the named planet.
        private static string Planet(string name)
        {
            ProbePlayState state = TestSupport.NewGame("Kepler", name);
            string tiles = string.Concat(state.MapPanel.Map.MapTiles.Cast<DALROVIKMapSpace>()
                .Select(s => s.TerrainTile.Definition.Id + (s.Structure == null ? "" : s.Structure.Definition.Id) + ";"));
            state.CleanUp();
            return tiles + state.ProbeEntity.Core.X + "," + state.ProbeEntity.Core.Y;
        }

        [Fact]
        public void TheSamePlanetNameGivesTheSamePlanet()
        {
            Assert.Equal(Planet("Kepler"), Planet("Kepler"));
            Assert.NotEqual(Planet("Kepler"), Planet("Gliese"));
        }
    }
}
