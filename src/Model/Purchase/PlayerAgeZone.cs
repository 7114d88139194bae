/*
 * Describes an age band with nullable upper and lower limits and a name; HasSetBirthday is false
 * only for the parameterless constructor, which sets no band.
 */
namespace Mana.Model.Purchase
{
    public class PlayerAgeZone
    {
        private int? _upperLimit;
        private int? _lowerLimit;
        private string _zoneName;

        public PlayerAgeZone()
        {
            HasSetBirthday = false;
        }

        public PlayerAgeZone(int? upperLimit, int? lowerLimit, string zoneName)
        {
            _upperLimit = upperLimit;
            _lowerLimit = lowerLimit;
            _zoneName = zoneName;
            HasSetBirthday = true;
        }

        public bool HasSetBirthday { get; private set; }
    }
}
