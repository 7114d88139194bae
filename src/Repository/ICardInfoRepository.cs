/*
 * Creates CardInfo values by card id, or as lists of all, usable or randomized-skill cards;
 * shouldIncludeTitans defaults to false.
 */
using System.Collections.Generic;
using Mana.Model.Card;

namespace Mana.Repository
{
    public interface ICardInfoRepository
    {
        CardInfo CreateByCardId(uint id);
        List<CardInfo> CreateAll();
        List<CardInfo> CreateUsableAll();
        List<CardInfo> CreateForRandomizedSkillAll(bool shouldIncludeTitans = false);
    }
}
