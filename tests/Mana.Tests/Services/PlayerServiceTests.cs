using System.Linq;

namespace Mana.Tests.Services
{
    /// <summary>The services' new player, for the tests of other folders.</summary>
    public class PlayerServiceTests
    {
        /// <summary>
        /// A new player's data as the title makes it: profile, decks, cards, titles, guardians, missions; the server
        /// holds the services' master data and these tables.
        /// </summary>
        internal static uint NewInitializedPlayer(params TeldaRel.Transaction.Dao[] masters)
        {
            return ServerSession.NewPlayer(ServicesMasterData.Tables().Concat(masters));
        }
    }
}
