/*
 * Holds one planet element as a name paired with an integer value, both set by the constructor.
 */
namespace DALROVIK.Probe.PlanetDefs
{
    public class PlanetElement
    {
        public string ElementName { get; set; }
        public int ElementValue { get; set; }
        public PlanetElement(string name, int value)
        {
            ElementName = name;
            ElementValue = value;
        }
    }
}
