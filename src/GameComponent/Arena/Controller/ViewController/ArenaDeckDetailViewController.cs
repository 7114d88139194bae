/*
 * Shows the deck of the user's current arena challenge. On Open it builds a UserDeck from the
 * challenge's guardian and card ids, hands it to the container, blanks the header, and sets a
 * footer whose back button runs the parameter's callback. Tapping the guardian opens a
 * guardian-detail modal with its battle skill, tapping a card opens a card-detail modal, and the
 * footer's list button opens a titled card list of the same deck.
 */
using System;
using System.Linq;
using UnityEngine;

using Mana.Framework.GameComponent;
using Mana.GameComponent.Arena.UI.Common;
using Mana.GameComponent.Arena.UI.DeckDetail;
using Mana.GameComponent.Common.UI.Modal;
using Mana.Model.Card;
using Mana.Model.Deck;
using Mana.Model.MasterData;
using Mana.Model.Battle.Skill;
using Mana.Model.PlayerData;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;

namespace Mana.GameComponent.Arena.Controller.ViewController
{
	/// <summary>
	/// Carries only the back-button callback, which the transition controller points at the landing
	/// view.
	/// </summary>
	public class ArenaDeckDetailViewControllerParam : ArenaViewControllerParamBase
	{

		public ArenaDeckDetailViewControllerParam(Action onBackButtonClicked)
											: base(onBackButtonClicked)
		{
		}
	}

	public class ArenaDeckDetailViewController : ArenaViewControllerBase
	{
		[SerializeField]
		ArenaDeckDetailContainer _arenaDeckDetailContainer;

		UserArenaChallengeRepository _userArenaChallengeRepository;

		GuardianRepository _guardianRepository;

		SkillRepository _skillRepository;

		SkillKeywordRepository _skillKeywordRepository;

		/// <summary>
		/// The base Initialize runs first, so _header, _footer and _modalWindowManager are set
		/// before anything else here uses them.
		/// </summary>
		public override void Initialize(ArenaMainHeader header, ArenaMainFooter footer, ModalWindowManager modalWindowManager)
		{
			base.Initialize(header, footer, modalWindowManager);

			_arenaDeckDetailContainer.Initialize();
			_arenaDeckDetailContainer.onGuardianClicked += _OnGuardianClicked;
			_arenaDeckDetailContainer.onDeckCardClicked += _OnDeckCardClicked;

			_userArenaChallengeRepository = new UserArenaChallengeRepository();
			_guardianRepository = new GuardianRepository(MasterContextMap.Default);
			_skillRepository = new SkillRepository(MasterContextMap.Default);
			_skillKeywordRepository = new SkillKeywordRepository(MasterContextMap.Default);
		}

		public override void Open(ArenaViewControllerParamBase arenaViewParam, Action onAnimationEnd = null)
		{
			// The cast throws InvalidCastException if a parameter of another type is passed.
			var viewControllerParam = (ArenaDeckDetailViewControllerParam)arenaViewParam;
			// The challenge is reread on every open, so the deck reflects picks saved since the
			// last one.
			var userArena = _userArenaChallengeRepository.CreateSingleOrDefault();

			// Create user deck
			var masterGuardian = _guardianRepository.CreateById(userArena.GuardianId);
			// The alliance comes from the master guardian, not from the challenge record.
			var userDeck = new UserDeck(0, string.Empty, masterGuardian.AllianceId, masterGuardian.ID, userArena.CardIds.ToList(), string.Empty);

			_arenaDeckDetailContainer.Open(userDeck, onAnimationEnd);

			_header.Show(string.Empty, string.Empty, string.Empty);
			// The middle footer slot is null, so deck detail offers only back and the deck-list
			// button.
			_footer.Show(viewControllerParam.onBackButtonClicked, null, _OnDeckCardListButtonClicked);
		}

		public override void Close(Action onAnimationEnd = null)
		{
			_arenaDeckDetailContainer.Close(onAnimationEnd);
		}

		void _OnGuardianClicked(ArenaDeckBaseContainer container)
		{
			var deck = container.GetDeck();

			var guardianModel = deck.SelectedGuardianModel;
			var allianceModel = deck.AllianceModel;

			var skillModel = _skillRepository.CreateById(guardianModel.SkillId);
			// Every click rebuilds the full keyword map keyed by Key; two keywords with the same
			// Key would throw ArgumentException.
			var skillKeywordModelMap = _skillKeywordRepository.CreateAll().ToDictionary((key) => key.Key, (value) => value);
			var battleSkillModel = new BattleSkill(skillModel, skillKeywordModelMap);

			var modalWindow = _modalWindowManager.Get<GuardianDetailModalWindow>();
			modalWindow.Show(guardianModel, allianceModel, battleSkillModel);
		}

		void _OnDeckCardClicked(CardInfo cardInfo)
		{
			var modalWindow = _modalWindowManager.Get<CommonCardDetailModalWindow>();
			modalWindow.Show(cardInfo);
		}

		void _OnDeckCardListButtonClicked()
		{
			var userArenaChallenge = _userArenaChallengeRepository.CreateSingleOrDefault();
			var masterGuardian = _guardianRepository.CreateById(userArenaChallenge.GuardianId);
			// Unlike Open, this deck gets a localized title, which the list modal can show.
			var text = LocalizationManager.Instance.GetText("ARENA_SCENE_CURRENT_DECK_TITLE");
			var userDeck = new UserDeck(0, text, masterGuardian.AllianceId, masterGuardian.ID, userArenaChallenge.CardIds.ToList(), string.Empty);

			var modalWindow = _modalWindowManager.Get<DeckCardListModalWindow>();
			modalWindow.Show(userDeck, true, false);
		}
	}
}
