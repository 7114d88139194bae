/*
 * Draws arena rewards at random, each weighted by its Weight, from a relative-weight LottableList
 * filled once in the constructor. By default Lot sets the drawn reward's weight to 0, so repeated
 * calls behave as draws without replacement.
 */
using System;
using System.Collections.Generic;
using MIDEFEN.Domain.Collections.Generic;
using MIDEFEN.Domain.Collections.Generic.Lot;
using Mana.Model.MasterData;

namespace Mana.Model.Arena
{
    public class ArenaRewardLottery
    {
        private LottableList<ArenaRewardModel, RelativeLot> _lottableList;

        public ArenaRewardLottery(List<ArenaRewardModel> arenaRewardModelList)
        {
            _lottableList = new LottableList<ArenaRewardModel, RelativeLot>();
            arenaRewardModelList.ForEach(model =>
            {
                _lottableList.Add(model, model.Weight);
            });
        }

        public ArenaRewardModel Lot(bool removeLotted = true)
        {
            ArenaRewardModel model = _lottableList.Lot();
            if (removeLotted)
            {
                _lottableList.Replace(model, 0);
            }

            return model;
        }
    }
}
