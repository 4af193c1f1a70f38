/*
 * The planet of a new game comes from its name.
 */
using System.Linq;
using DALROVIK.GameStates;
using DALROVIK.Mapping;
using DALROVIK.Probe;
using DALROVIK.Probe.Map;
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

        // A desert planet is the only kind with no water and a single kind of tree.
        [Fact]
        public void SomePlanetNamesGiveADesert()
        {
            Assert.Contains(Enumerable.Range(0, 20), i =>
            {
                ProbePlayState state = TestSupport.NewGame("Kepler", "Planet" + i);
                PlanetDefinition def = state.ProbeEntity.PlanetDef;
                state.CleanUp();
                return def.Trees.Count == 1 && !def.Walls.Contains("ALIEN_WATER");
            });
        }
    }
}
