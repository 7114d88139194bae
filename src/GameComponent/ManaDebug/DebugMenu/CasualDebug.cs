/*
 * Adds a casual-scene debug menu with two input fields that each start a free battle, one against
 * a chosen guardian and one against an NPC id. The guardian path parses the id and builds a
 * BattleSceneParam from the player's first deck with a valid card count and from the CPU battle
 * entry for that guardian. It then switches to the Battle scene with that parameter.
 */
using Mana.GameComponent.Common;
using Mana.Model.Battle;
using Mana.Model.Deck;
using Mana.Model.MasterData;
using Mana.Model.SceneParameter;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;
using Mana.Service.Deck;
using System.Collections.Generic;
using System.Linq;
using Mana.Library;
using Mana.Framework.GameComponent;
using Mana.Model;

namespace Mana.GameComponent.ManaDebug.DebugMenu
{
	public class CasualDebug : CommonSceneDebug
	{
		/// <summary>
		/// Base debug data is set up first, then the casual-scene entries are added.
		/// </summary>
		protected override void SetupDebugData()
		{
			base.SetupDebugData();

			this._SetupCasualMenu();
		}

		private void _SetupCasualMenu()
		{
			this.AddLabel("CasualScene Menu");
			this.AddInputField("Opponent\nGuardianId",
				(input)=>
				{
					this._GoToBattleWith(input);
				},
				string.Empty
				);

			this.AddInputField("NpcId",
				(input) =>
				{
					this._GoToBattleWithNPC(input);
				},
				string.Empty
				);
		}

		/// <summary>
		/// Any exception is swallowed, so the menu stays open with no feedback. This covers a
		/// non-numeric or overflowing id, a player with no valid deck, or a guardian with no CPU
		/// battle entry.
		/// </summary>
		private void _GoToBattleWith(string guardianIdStr)
		{
			try
			{
				uint guardianId = uint.Parse(guardianIdStr);

				BattleSceneParam param = this._CreateBattleParam(guardianId);
				SceneSwitcher.SwitchScene(Scenes.Battle, param);
			}
			catch
			{
				// do nothing.
			}
		}

		/// <summary>
		/// Parsing here has no catch, so empty or non-numeric input throws FormatException out of
		/// the input callback.
		/// </summary>
		private void _GoToBattleWithNPC(string npcIdStr)
		{
			uint npcId = uint.Parse(npcIdStr);

			BattleSceneParam param = this._CreateBattleParamByNpcId(npcId, BattleType.FreeBattle);
			SceneSwitcher.SwitchScene(Scenes.Battle, param);
		}

		private BattleSceneParam _CreateBattleParam(uint guardianId)
		{
			DeckService deckService = new DeckService();
			// First() throws InvalidOperationException when no deck has a valid card count.
			UserDeck selfUserDeck = deckService.CreateAllUserDeckList().Where(deck => deck.IsValidDeckCardNum).First<UserDeck>();
			Guardian selfGuardian = new GuardianService().CreateById(selfUserDeck.GuardianId);
			Guardian opponentGuardian = new GuardianService().CreateById(guardianId);	
			// Banned cards are replaced before the card list is copied, so cardIdList holds the
			// replaced deck.
			selfUserDeck.CheckBanCardAndReplace();
			List<uint> cardIdList = selfUserDeck.CardIdList.ToList();
			CpuBattleRepository repo = new CpuBattleRepository();
			// The opponent deck comes from the first CPU battle entry whose EnemyGuardianId equals
			// the typed id. There is no match for ids without an entry.
			CpuBattleModel cpuBattleModel = repo.CreateAll().First<CpuBattleModel>(cpuBattle => cpuBattle.EnemyGuardianId == guardianId);
			List<uint> opponentCardIdList = cpuBattleModel.EnemyCardIds.ToList();
			// Wraps the opponent's card ids in a throwaway UserDeck so the same banned-card
			// replacement runs on them. guardianIdList holds those card ids.
			var dummyUserDeck = new UserDeck(0, string.Empty, 0, 0, opponentCardIdList, string.Empty);
			dummyUserDeck.CheckBanCardAndReplace();
			List<uint> guardianIdList = dummyUserDeck.CardIdList.ToList();

			UserProfileRepository profileRepo = new UserProfileRepository();
			var profileModel = profileRepo.CreateSingleOrDefault();
			// The opponent id is the player's own profile id.
			uint opponentId = profileModel.SakashoUserId;
			BattleSceneParam param = new BattleSceneParam(
				BattleType.FreeBattle,
				profileModel.SakashoUserId,
				0,
				cardIdList.ToArray(),
				guardianIdList.ToArray(),
				selfGuardian,
				opponentGuardian,
				Config.INITIAL_LIFE,
				Config.INITIAL_LIFE,
				profileModel.UserName,
				"Dummy",
				string.Empty,
				string.Empty,
				0,
				0,
				new System.Random().Next(),
				new System.Random().Next(),
				0,
				0,
				0,
				0,
				opponentId,
				new Rate(0),
				new Rate(0),
				null,
				null
				);
			// Forcing CPU mode with Evaluation AI makes the opponent play under AI control.
			param.SetAILogic(AILogicType.Evaluation, 0);
			param.ChangeForceCPUMode(true);
			return param;
		}
	}
}
