/*
 * Draws an arena pick offer of three cards and stores it as one record. A rarity is drawn first
 * from the rarity weights. Then three cards are drawn from the cards of that rarity only, through
 * a CardLottery given the card weights plus spell, cost and expansion adjusters built from
 * ArenaVarious rows. All inputs come through the constructor, so Execute needs no further setup.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Mana.Model.Arena;
using Mana.Model.Card;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;

namespace Mana.Service.Arena
{
	public class LotPickCardListService
	{
		private UserArenaPickCardRepository _userArenaPickCardRepository;

		private ArenaVariousRepository _arenaVariousRepository;

		private List<ArenaPickCardRarityWeightModel> _arenaPickCardRarityWeightModelList;

		private List<CardInfo> _cardInfoList;

		private List<ArenaPickCardWeightModel> _arenaPickCardWeightModelList;

		private int _pickCount;

		public LotPickCardListService(UserArenaPickCardRepository userArenaPickCardRepository, ArenaVariousRepository arenaVariousRepository, List<CardInfo> cardInfoList, List<ArenaPickCardRarityWeightModel> arenaPickCardRarityWeightModelList, List<ArenaPickCardWeightModel> arenaPickCardWeightModelList, int pickCount)
		{
			this._userArenaPickCardRepository = userArenaPickCardRepository;
			this._arenaVariousRepository = arenaVariousRepository;
			this._cardInfoList = cardInfoList;
			this._arenaPickCardRarityWeightModelList = arenaPickCardRarityWeightModelList;
			this._arenaPickCardWeightModelList = arenaPickCardWeightModelList;
			this._pickCount = pickCount;
		}

		public void Execute(MIDEFEN.Repository.IStorableDaoTransaction tx)
		{
			// The rarity is drawn once per Execute, so all three offered cards share it.
			CardRarityLottery cardRarityLottery = new CardRarityLottery(this._arenaPickCardRarityWeightModelList, this._pickCount);
			uint targetRarity = cardRarityLottery.Lot(true);
			// This default ratio of 1f stays in effect when no PickRatioSpellCard row exists.
			SpellRatioAdjuster spellRatioAdjuster = new SpellRatioAdjuster(1f);
			CostRatioAdjuster costRatioAdjuster = new CostRatioAdjuster();
			ExpansionRatioAdjuster expansionRatioAdjuster = new ExpansionRatioAdjuster();
			ArenaVariousModel arenaVariousModel = this._arenaVariousRepository.CreateByType(ArenaVariousType.PickRatioSpellCard).FirstOrDefault<ArenaVariousModel>();
			if (arenaVariousModel != null)
			{
				// Only the first PickRatioSpellCard row is used. Value1 is parsed with the
				// invariant culture, so "1.5" reads as 1.5 whatever the device locale, and an
				// unparsable value throws before anything is stored.
				spellRatioAdjuster = new SpellRatioAdjuster(float.Parse(arenaVariousModel.Value1, CultureInfo.InvariantCulture));
			}
			List<ArenaVariousModel> arenaVariousModelList = this._arenaVariousRepository.CreateByType(ArenaVariousType.PickRatioCost);
			arenaVariousModelList.ForEach(delegate(ArenaVariousModel variousModel)
			{
				// Each PickRatioCost row adds one entry, with Value1 as the float ratio and Value2
				// as a uint; with no rows the adjuster gets no entries.
				costRatioAdjuster.Add(float.Parse(variousModel.Value1, CultureInfo.InvariantCulture), uint.Parse(variousModel.Value2));
			});
			List<ArenaVariousModel> arenaVariousModelList2 = this._arenaVariousRepository.CreateByType(ArenaVariousType.PickRatioExpansion);
			arenaVariousModelList2.ForEach(delegate(ArenaVariousModel variousModel)
			{
				expansionRatioAdjuster.Add(float.Parse(variousModel.Value1, CultureInfo.InvariantCulture), uint.Parse(variousModel.Value2));
			});
			CardLottery cardLottery = new CardLottery(this._cardInfoList.Where((CardInfo cardInfo) => cardInfo.Rarity == targetRarity).ToList<CardInfo>(), this._arenaPickCardWeightModelList, spellRatioAdjuster, costRatioAdjuster, expansionRatioAdjuster);
			// Arguments evaluate left to right, so the first Lot result fills the second
			// constructor argument, and each of the three IDs comes from its own draw.
			this._userArenaPickCardRepository.Store(new UserArenaPickCardModel(1u, cardLottery.Lot(true).ID, cardLottery.Lot(true).ID, cardLottery.Lot(true).ID), tx);
		}
	}
}
