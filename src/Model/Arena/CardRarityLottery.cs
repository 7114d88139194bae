/*
 * Draws a card rarity from 1 to 5, weighted by the five Rarity fields of one weight model. The
 * list constructor picks the model whose PickCount matches the pick count, or else the model with
 * PickCount 0, and passes it to the single-model constructor. Lot unwraps the drawn GuardUint to a
 * plain uint and by default zeroes that rarity's weight.
 */
using System.Collections.Generic;
using System.Linq;
using MIDEFEN.Domain.Collections.Generic;
using MIDEFEN.Domain.Collections.Generic.Lot;
using GuardProperty;
using Mana.Model.MasterData;

namespace Mana.Model.Arena
{
    public class CardRarityLottery
    {
        private LottableList<GuardUint, RelativeLot> _lottableList;

        public CardRarityLottery(List<ArenaPickCardRarityWeightModel> arenaPickCardRarityWeightModelList, int pickCount) : this(_GetWeightModel(arenaPickCardRarityWeightModelList, pickCount))
        {
        }

        public CardRarityLottery(ArenaPickCardRarityWeightModel arenaPickCardRarityWeightModel)
        {
            _lottableList = new LottableList<GuardUint, RelativeLot>();
            // Each rarity number is the key and the matching Rarity field is its relative weight.
            // For example, weights 50, 30, 15, 5, 0 never yield rarity 5.
            _lottableList.Add(new GuardUint(1), arenaPickCardRarityWeightModel.Rarity1);
            _lottableList.Add(new GuardUint(2), arenaPickCardRarityWeightModel.Rarity2);
            _lottableList.Add(new GuardUint(3), arenaPickCardRarityWeightModel.Rarity3);
            _lottableList.Add(new GuardUint(4), arenaPickCardRarityWeightModel.Rarity4);
            _lottableList.Add(new GuardUint(5), arenaPickCardRarityWeightModel.Rarity5);
        }

        private static ArenaPickCardRarityWeightModel _GetWeightModel(List<ArenaPickCardRarityWeightModel> arenaPickCardRarityWeightModelList, int pickCount)
        {
            ArenaPickCardRarityWeightModel model = arenaPickCardRarityWeightModelList.FirstOrDefault(m => m.PickCount == pickCount);
            if (model == null)
            {
                // First throws InvalidOperationException when no model matches the pick count and
                // none has PickCount 0.
                model = arenaPickCardRarityWeightModelList.First(m => m.PickCount == 0);
            }

            return model;
        }

        public uint Lot(bool removeLotted = true)
        {
            GuardUint rarityGuardUint = _lottableList.Lot();
            if (removeLotted)
            {
                _lottableList.Replace(rarityGuardUint, 0);
            }

            return rarityGuardUint.Value;
        }
    }
}
