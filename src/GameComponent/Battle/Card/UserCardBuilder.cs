/*
 * Builds UserCard instances for battle. It works out which user counts as the card's caller and
 * can draw the next sequential card id from BattleInfo before delegating to
 * UserCard.CreateByCardId.
 */
using Mana.Model.Card;
using UnityEngine;
using BattleCon = Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.Common;
using Mana.Model.Battle;

namespace Mana.GameComponent.Battle.Card {
	public class UserCardBuilder : MonoBehaviour {
        public static UserCard CreateByCardId(uint controllerUserId, uint sequentialCardId, uint cardId, bool isSelfCard, uint fieldIndex, BattleInfo battleInfo) {
			uint callerUserId = controllerUserId;

			// When isSelfCard is false, the caller becomes the controller's opponent: controller
			// 10 facing user 20 gives callerUserId 20.
			if (!isSelfCard) {
				BattleUser controllerBattleUser = battleInfo.GetUserByUserId(controllerUserId);
				BattleUser opponentBattleUser = battleInfo.GetOpponentBattleUserOf(controllerBattleUser);
				callerUserId = opponentBattleUser.UserId;
			}

			return UserCard.CreateByCardId(controllerUserId, sequentialCardId, cardId, callerUserId, fieldIndex, battleInfo);
		}

		public static UserCard CreateByCardId(uint controllerUserId, uint cardId, bool isSelfCard, uint fieldIndex, BattleInfo battleInfo) {
			// Each call takes a new sequential id for the controller from battleInfo and then uses
			// the overload above.
			uint sequentialCardId = battleInfo.GetSequentialCardID(controllerUserId);

			return CreateByCardId(controllerUserId, sequentialCardId, cardId, isSelfCard, fieldIndex, battleInfo);
		}
	}
}
