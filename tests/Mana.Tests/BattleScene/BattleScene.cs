using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.GameComponent.Battle;
using Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.Common;
using Mana.Model.Battle;
using Mana.Model.Card;
using Mana.Model.SceneParameter;
using Mana.Repository;
using Mana.Repository.MasterData;
using Mana.Scene;
using Mana.Start;
using Mana.Tests.Battle;
using Mana.Tests.Services;
using TeldaRel.Transaction;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Mana.GameComponent.Battle.UI.Hand;
using Mana.GameComponent.Battle.UI.TurnEnd;

namespace Mana.Tests.BattleScene
{
    /// <summary>
    /// The battle scene as the scene file holds it, on the engine stand-in: the root with BattleRoot, the battle state
    /// machine with the battle states, the battle game info, the scene controller and the battle UI with its
    /// controllers and views (BattleSceneFiller), the board's cells; a story (CPU) battle's scene parameter handed
    /// over as the scene switch does; the card master data of the battle tests; blank card art and empty texts where
    /// the game loads them; the server clock running with the frame loop, so that the battle's timers run out.
    /// </summary>
    public sealed class BattleScene
    {
        public const uint BonusCardId = 1711040;

        private BattleScene()
        {
        }

        public GameObject Root { get; private set; }

        public ManaBattleStateMachine StateMachine { get; private set; }

        public BattleSceneController SceneController { get; private set; }

        public BattleUI UI { get; private set; }

        public BattleInfo BattleInfo
        {
            get { return BattleGameInfo.Instance != null ? BattleGameInfo.Instance.GetBattleInfo() : null; }
        }

        public string StateName
        {
            get { return StateMachine.CurrentState != null ? StateMachine.CurrentState.StateName : null; }
        }

        /// <summary>
        /// Builds the scene for a story battle of these decks and lives, the player attacking first, and starts it (the
        /// root object becomes active, as when the scene loads).
        /// </summary>
        public static BattleScene Start(uint[] selfDeck, uint[] cpuDeck, int selfLife, int cpuLife)
        {
            Mana.Tests.Menu.MenuScene.NewPlayer();
            Program.UseResources();
            _LoadMasterData();

            var keywords = SkillKeywordRepository.GetKeyToSkillKeywordModelMap();
            var guardianModel = GuardianRepository.GetRepository().CreateById(BattleMasterData.GuardianId);
            Func<Guardian> guardian = () => new Guardian(guardianModel, new Mana.Model.Battle.Skill.BattleSkill(guardianModel.SkillId, keywords), null);
            var param = new BattleSceneParam(BattleType.StoryBattle, BattleMasterData.SelfUserId, BattleMasterData.OpponentUserId, selfDeck, cpuDeck,
                guardian(), guardian(), selfLife, cpuLife, "Self", "CPU", "", "", 1, 1, 7, 11, 0, 0, 0, 0, BattleMasterData.SelfUserId, new Rate(0), new Rate(0));
            SakashoServer.Now = new DateTime(2026, 1, 1, 3, 0, 0, DateTimeKind.Utc);
            return Switch(param);
        }

        /// <summary>
        /// Switches into the battle as the screens do (SceneSwitcher.SwitchScene with the battle's parameter); the
        /// start's scene loader builds it.
        /// </summary>
        public static BattleScene Switch(BattleSceneParam param)
        {
            SceneManager.SceneLoader = name => Program.BuildScene(name);
            SceneSwitcher.SwitchScene(Scenes.Battle, param);
            return Find();
        }

        /// <summary>The battle scene standing now.</summary>
        public static BattleScene Find()
        {
            var scene = new BattleScene();
            scene.Root = UnityEngine.Object.FindObjectOfType<BattleRoot>().gameObject;
            scene.StateMachine = scene.Root.GetComponentInChildren<ManaBattleStateMachine>(true);
            scene.SceneController = scene.Root.GetComponentInChildren<BattleSceneController>(true);
            scene.UI = scene.Root.GetComponentInChildren<BattleUI>(true);
            return scene;
        }

        /// <summary>
        /// The player's taps in its own main state once the board is still, one a frame (and the opening hand kept), on the handlers the screen's
        /// buttons and drags call: a unit's attack, the guardian power dropped on the opponent's guardian when it can be paid, a card
        /// from hand dropped on the first cell that takes it, then the turn end button. Returns what was tapped.
        /// </summary>
        public string PlayerTap()
        {
            var info = BattleInfo;
            // The opening hand kept: the mulligan window's button once it shows.
            var mulligan = Root.GetComponentInChildren<Mana.GameComponent.Battle.UI.Mulligan.MulliganWindow>(true);
            if (StateName == "giveOpeningHand" && mulligan != null && Mana.Tests.Menu.MenuScene.Get<GameObject>(mulligan, "_buttonAreaObject").activeInHierarchy)
            {
                mulligan.OnClickMulliganButton();
                return "keep";
            }
            if (StateName != "main" || info == null || info.SelfUser == null || !info.IsSelfTurn() || SceneController.ViewCommandCount() != 0)
            {
                _tappedTurn = StateName == "main" ? _tappedTurn : 0;
                return null;
            }
            if (_tappedTurn == info.Turn)
            {
                return null;
            }
            var self = info.SelfUser;
            var fields = UI.GetFieldCardController();
            var attacker = fields.GetFieldCardListByUser(true).FirstOrDefault(card => card.GetUserCard().CanAttack());
            if (attacker != null)
            {
                fields.OnAttack(attacker);
                return "attack";
            }
            var power = UI.GetGuardianPowerController();
            if (_powerTurn != info.Turn && self.HasEnoughManaForGuardianPowerUse())
            {
                _powerTurn = info.Turn;
                if (power.OnDropped(power.GetGuardianPowerByUserId(self.UserId), UI.GetGuardianController().GetFieldGuardianByUser(false)))
                {
                    return "guardian power";
                }
            }
            var hand = UI.GetHandCardController();
            foreach (var card in hand.GetHandCardListByUserId(self.UserId).OfType<SelfHandCard>().Where(card => card.GetCardInfo().IsCreature() && self.HasEnoughManaForUse(card.GetCardInfo())))
            {
                for (uint cell = 0; cell < Mana.Model.Config.FIELD_CARD_NUM; cell++)
                {
                    if (hand.OnDropped(card, fields.GetFieldCellByUserAndFieldIndex(true, cell)))
                    {
                        return "drop";
                    }
                }
            }
            _tappedTurn = info.Turn;
            Root.GetComponentInChildren<TurnEndContainer>(true).ClickTurnEndButton();
            return "turn end";
        }

        private uint _tappedTurn;
        private uint _powerTurn;
        private bool _retired;

        /// <summary>
        /// Plays the battle on the screen's handlers (PlayerTap; to retire, once in its main state: the menu button, the menu's
        /// retire, OK on its confirm), taps the result modal's screen once it is open, and runs until the result modal of this
        /// type is open or something throws; returns it (null if none opened).
        /// </summary>
        public T PlayToResult<T>(bool retire = false, int frames = 8000) where T : Mana.GameComponent.Common.UI.ModalWindow
        {
            T result = null;
            Action taps = () =>
            {
                if (retire && StateName == "main")
                {
                    if (!_retired)
                    {
                        _Retire();
                    }
                }
                else
                {
                    PlayerTap();
                }
                var modal = UnityEngine.Object.FindObjectOfType<Mana.GameComponent.Battle.UI.Result.BattleResultModal>();
                if (modal != null && modal.IsOpen && result == null)
                {
                    modal.OnScreenClick();
                }
                result = result ?? UnityEngine.Object.FindObjectOfType<T>();
            };
            int errors = EngineLoop.Exceptions.Count;
            EngineLoop.AfterUpdate += taps;
            EngineLoop.RunUntil(() => (result != null && result.IsOpen) || EngineLoop.Exceptions.Count > errors, frames);
            EngineLoop.AfterUpdate -= taps;
            return result != null && result.IsOpen ? result : null;
        }

        private void _Retire()
        {
            var confirm = Root.GetComponentInChildren<Mana.GameComponent.Battle.UI.Menu.BattleConfirmModalWindow>(true);
            var menu = Root.GetComponentInChildren<Mana.GameComponent.Battle.UI.Menu.MenuModalWindow>(true);
            if (confirm.IsOpen)
            {
                confirm.ClickOkButton();
                _retired = true;
            }
            else if (menu.IsOpen)
            {
                menu.ClickRetireButton();
            }
            else
            {
                Root.GetComponentInChildren<Mana.GameComponent.Battle.UI.Menu.MenuContainer>(true).ClickMenuButton();
            }
        }

        /// <summary>
        /// The battle tests' cards, and the bonus card that the side attacking second gets (a spell of the guardian
        /// power's one damage here).
        /// </summary>
        private static void _LoadMasterData()
        {
            var statuses = new ArrayList
            {
                _Status(101, CardType.Creature, 1, 2, 2, 0),
                _Status(102, CardType.Creature, 3, 3, 4, 0),
                _Status(201, CardType.Sorcery, 1, 0, 0, 5001),
                _Status(171104, CardType.Sorcery, 0, 0, 0, 5002),
            };
            ServerSession.GiveMasters(BattleMasterData.Tables());
            ServerSession.GiveMasters(new TeldaRel.Transaction.Dao[]
            {
                new CardStatusMaster(statuses),
                new CardMaster(new ArrayList
                {
                    _Card(BattleMasterData.Soldier, 101), _Card(BattleMasterData.Giant, 102), _Card(BattleMasterData.Bolt, 201), _Card(BonusCardId, 171104),
                }),
                // The rank match rewards table, which the game always has (empty here: no special guardian frames), so
                // that a ranked match open at the clock's time finds no frame.
                new RankMatchRewardMaster(new ArrayList()),
            });
            ServerSession.LoadMasters();
        }

        private static IDictionary _Status(uint id, CardType cardType, long cost, long power, long toughness, uint skillId)
        {
            return new Dictionary<string, object>
            {
                { "ID", (long)id }, { "AllianceId", 1L }, { "Rarity", 1L }, { "MaxNumInDeck", 3L }, { "Power", power }, { "Toughness", toughness },
                { "Cost", cost }, { "Element", 0L }, { "CardType", (long)cardType }, { "TribeId", 1L }, { "SkillId1", (long)skillId },
            };
        }

        private static IDictionary _Card(uint id, uint statusId)
        {
            return new Dictionary<string, object>
            {
                { "ID", (long)id }, { "CardStatusId", (long)statusId }, { "IsGolden", false }, { "ReleaseDate", "2017/01/01 00:00:00" },
            };
        }
    }
}
