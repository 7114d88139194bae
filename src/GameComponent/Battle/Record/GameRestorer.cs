/*
 * Rebuilds a BattleLogic by replaying a JSON game log. The log is parsed with MiniJSON. Its
 * battle_info players become BattleUsers whose libraries are built from card ids through the card
 * info repository. Then each entry of logs is dispatched by name to the matching BattleLogic call,
 * in order, all on the one _battleLogic. SetLogJSON, which Restore calls first, must run before
 * RestoreBattleInfo, since that method reads _jsonObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Battle;
using Mana.Model.Card;
using Mana.Model.Battle.Command;
using Mana.Repository;
using Mana.Model.Battle.Skill;
using Mana.Library;
using Mana.Model.Battle.Validator;

namespace Mana.GameComponent.Battle.Record
{
	public class GameRestorer
	{
		private BattleLogic _battleLogic;
		private IDictionary _jsonObject;
		private ICardInfoRepository _cardInfoRepo;

		public GameRestorer(ICardInfoRepository cardInfoRepo = null)
		{
			_cardInfoRepo = cardInfoRepo ?? new MockCardInfoRepository();
		}

		public void SetLogJSON(string gameLogJson)
		{
			// If the text is not a JSON object, the as cast leaves _jsonObject null.
			_jsonObject = MiniJSON.Json.Deserialize(gameLogJson) as IDictionary;
		}

		public BattleLogic Restore(string gameLogJson)
		{
			SetLogJSON(gameLogJson);

			var battleInfo = RestoreBattleInfo();
			_battleLogic = new BattleLogic(battleInfo);

			// Each log entry is a list whose first element is the action name and whose remaining
			// elements are that action's arguments.
			var logs = _jsonObject["logs"] as List<object>;
			foreach (var log in logs)
			{
				var log_i = log as List<object>;
				var actionType = log_i[0] as string;
				try
				{
					_InvokeAction(actionType, log_i);
				}
				catch (Exception e)
				{
					// Replay stops at the first failing entry, and the wrapping exception carries
					// the action name as its message.
					throw new Exception(actionType, e);
				}
			}
			return _battleLogic;
		}

		private void _InvokeAction(string actionType, List<object> record)
		{
			// Drops the action name, so ["DrawCard", 1, 42, 7] gives args [1, 42, 7].
			var args = record.GetRange(1, record.Count - 1);
			Queue<LogicResultDataBase> logicResults;
			switch (actionType)
			{
				case "DoMulligan":
					var l2 = args[1] as List<object>;
					// MiniJSON yields numbers as boxed long or double, so each card id goes
					// through Convert.ToUInt32 rather than a direct cast.
					var arr = l2.Select(a => Convert.ToUInt32(a)).ToArray();
					logicResults = _battleLogic.DoMulligan(Convert.ToUInt32(args[0]), arr);
					break;
				case "TurnStart":
					logicResults = _battleLogic.TurnStart(Convert.ToUInt32(args[0]), Convert.ToUInt32(args[1]));
					// The log has no entry of its own for the main phase, so the attacking side is
					// moved into it here, straight after each TurnStart.
					_battleLogic.BattleInfo.AttackingSide.BattleStateMainStart();
					break;
				case "TurnEnd":
					logicResults = _battleLogic.TurnEnd(Convert.ToUInt32(args[0]), Convert.ToBoolean(args[1]));
					break;
				case "DrawCard":
					logicResults = _battleLogic.DrawCard(Convert.ToUInt32(args[0]), Convert.ToUInt32(args[1]), Convert.ToUInt32(args[2]));
					break;
				case "UseCard":
					var userId = Convert.ToUInt32(args[0]);
					var usedCardUUID = Convert.ToUInt32(args[1]);
					var usedCardId = Convert.ToUInt32(args[2]);
					var cardInfo = _cardInfoRepo.CreateByCardId(usedCardId);
					var targetInfo = (BattleTargetInfo)Serializer.Deserialize<BattleTargetInfo>((string)args[3]);
					logicResults = _battleLogic.ValidateUseCard(userId, usedCardUUID, cardInfo, targetInfo);
					// UseCard runs only when ValidateUseCard returns null. Otherwise the
					// validation queue is kept and is inspected below.
					if (logicResults == null)
					{
						logicResults = _battleLogic.UseCard(userId, usedCardUUID, cardInfo, targetInfo);
					}
					break;
				case "Attack":
					var attackTargetInfo = (BattleTargetInfo)Serializer.Deserialize<BattleTargetInfo>((string)args[2]);
					logicResults = _battleLogic.Attack(Convert.ToUInt32(args[0]), Convert.ToUInt32(args[1]), attackTargetInfo);
					break;
				case "UseGuardianPower":
					var guardianPowerUserId = Convert.ToUInt32(args[0]);
					BattleSkill guardianPower = _battleLogic.BattleInfo.GetUserByUserId(guardianPowerUserId).GuardianPowerSkill;
					var guardianPowerTargetInfo = (BattleTargetInfo)Serializer.Deserialize<BattleTargetInfo>((string)args[3]);
					BattleSkill giftSkill = null;
					logicResults = _battleLogic.UseGuardianPower(guardianPowerUserId, giftSkill, guardianPowerTargetInfo);
					break;
				default:
					throw new NotSupportedException(actionType);
			}
			// Only the head of the queue is checked. A ValidationResultData there means the logged
			// action was rejected on replay, and replay aborts.
			if (logicResults.Peek() is ValidationResultData)
			{
				throw new Exception(string.Format("akan: {0}, {1}", actionType, logicResults.Peek().name));
			}
		}

		public BattleInfo RestoreBattleInfo()
		{
			var battle_info = _jsonObject["battle_info"] as IDictionary;
			return _DeserializeBattleInfo(battle_info);
		}

		private BattleInfo _DeserializeBattleInfo(IDictionary battle_info)
		{
			// The order of players in the log sets their sides: index 0 gets side 0, index 1 gets
			// side 1.
			var players = battle_info["players"] as IList<object>;
			var players_i = _DeserializePlayerList(players);
			var controllerSide = players_i[0].Side;

			return InitializeData(players_i);
		}

		private List<BattleUser> _DeserializePlayerList(IList<object> players)
		{
			var userList = new List<BattleUser>();
			var side = 0;
			foreach (IDictionary player in players)
			{
				var player_i = _DeserializePlayer(player, side);
				userList.Add(player_i);
				side++;
			}
			return userList;
		}

		private BattleUser _DeserializePlayer(IDictionary player, int side)
		{
			// MiniJSON parses integers as long, so the id is unboxed as long before it is narrowed
			// to uint.
			var userId = (long)player["id"];
			var deckCardIds = player["card_ids"] as List<object>;
			var cardIds = deckCardIds.Select(a => Convert.ToUInt32(a)).ToArray();
			var user = BattleUser.Create((uint)userId, new Side(side, (uint)userId));
			_CreateCardInfos(user, cardIds);
			return user;
		}

		private void _CreateCardInfos(BattleUser user, uint[] cardIds)
		{
			var cardInfoList = new List<CardInfo>();
			foreach (var cardId in cardIds)
			{
				var cardInfo = _cardInfoRepo.CreateByCardId(cardId);
				cardInfoList.Add(cardInfo);
			}
			user.SetLibrary(cardInfoList);
		}

		private BattleInfo InitializeData(List<BattleUser> userList)
		{
			// Only the first two players are used, and fewer than two throws. The first player's
			// side is passed as the controlling side; the other parameters are fixed values.
			var battleInitParam = BattleInitParam.CreateBattleInitParam(
				userList[0], userList[1], userList[0].Side, 
				BattleType.RankBattle, 0, "battleName", "battleSubName", 0, "bgmName", 
				AILogicType.Manual, 0, null, null, null, false, 0, 0);
			var battleInfo = new BattleInfo();
			battleInfo.InitializeBattleDataByBattleInitParam(battleInitParam);
			return battleInfo;
		}
	}
}
