using System.Linq;
using Mana.Model.DeckCode;
using Mana.Tests.Deck;
using Xunit;

namespace Mana.Tests.Services
{
    public class DeckCodeTests
    {
        /// <summary>
        /// Deck codes over the deck code API that the game's master data names (served in this process): a deck
        /// published and read back is the same deck; a code whose deck breaks the copy limit is refused by the game's
        /// own check.
        /// </summary>
        [Fact]
        public void DeckCode_PublishedDeckReadBack_OverCopyLimitRefused()
        {
            DeckMasterData.NewPlayer(new System.Collections.Generic.Dictionary<uint, int>(), 0,
                new[] { DeckMasterData.DeckCodeApi("https://deckcode.test", "key") });

            var cards = new uint[] { DeckMasterData.Soldier, DeckMasterData.Soldier, DeckMasterData.Giant };
            string code = ServerSession.Wait(DeckCodeHelper.GetDeckCode(DeckMasterData.Alliance, DeckMasterData.Guardian, cards));
            Assert.Equal(code, ServerSession.Wait(DeckCodeHelper.GetDeckCode(DeckMasterData.Alliance, DeckMasterData.Guardian, cards)));

            var recipe = ServerSession.Wait(DeckCodeHelper.GetDeckInfoByDeckCode(code));
            Assert.Equal(DeckMasterData.Guardian, recipe.GuardianId);
            Assert.Equal(DeckMasterData.Alliance, recipe.AllianceId);
            // Card ids travel as the API keeps them; the game reads each back as its card status (the id less its last digit).
            Assert.Equal(cards.Select(id => id / 10).OrderBy(id => id), recipe.CardStatusIds.OrderBy(id => id));

            // Legend may stand once in a deck.
            string overLimit = ServerSession.Wait(DeckCodeHelper.GetDeckCode(DeckMasterData.Alliance, DeckMasterData.Guardian,
                new uint[] { DeckMasterData.Legend, DeckMasterData.Legend }));
            Assert.NotEqual(code, overLimit);
            Assert.Throws<System.Exception>(() => ServerSession.Wait(DeckCodeHelper.GetDeckInfoByDeckCode(overLimit)));
        }
    }
}
