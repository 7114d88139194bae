using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using Mana.GameComponent.Common;
using Mana.GameComponent.Battle;
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Battle.UI.Guardian;
using Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.Battle.UI.Field;
using Mana.Model.Battle;
using Mana.Model.Battle.Skill;
using Mana.Model.Card;
using Mana.Repository;
using Mana.Repository.MasterData;
using Mana.MasterContext;
using static Mana.Model.Config;
using Mana.Library;
using Mana.Library.Animation;
using Mana.GameComponent.Battle.Command.Effect;
using Mana.GameComponent.Battle.Command;
using Mana.Model.Battle.Command;

namespace Mana.GameComponent.ManaDebug.DebugMenu
{
    public class BattleSceneDebug : CommonSceneDebug
    {
        public UnityEvent onWinClicked;
        public UnityEvent onLoseClicked;

        protected override float _GetButtonW()
        {
            // Buttons here are 10% wider than the base menu so the two-line labels fit.
            return base._GetButtonW() * 1.1f;
        }
            
        protected override void SetupDebugMenu()
        {
            base.SetupDebugMenu();

            #region バトル結果
            AddLabel("Battle Result");

            AddButton("Win", (() =>
            {
                // The window is closed before the result event fires so it does not sit over the
                // result screen.
                SwitchDebugWindow(false);
                onWinClicked.Invoke();
            }));

            AddButton("Lose", (() =>
            {
                SwitchDebugWindow(false);
                onLoseClicked.Invoke();
            }));
            #endregion

            #region バトル画面
            AddLabel("Battle Menu (BatteryStatus:" + Mana.Library.BatteryManager.GetBatteryStatus().ToString() + ")");

            AddButton("Show Modal", (() =>
            {
                SwitchDebugWindow(false);
            }));

            // 対戦開始演出 ON/OFF
            var isBattleStartSequenceSkip = DebugConfig.IsSkipBattleStartSequence();
            // The label shows the skip setting as read when the menu is built; this button's
            // handler is empty, so pressing it changes neither the setting nor the label.
            var battleStartSequenceSkipButtonLabelAndValue = isBattleStartSequenceSkip ? "ON" : "OFF";
            AddButton("Skip Opening" + "\n" + battleStartSequenceSkipButtonLabelAndValue, (() =>
            {
            }));

            // 相手の手札を見えるようにするか
            var isOpponentHandOpen = false;
            AddButton("Open" + "\n" + "Opponent Hand", (() =>
            {
                // The toggle state is captured by this closure, so it lives only as long as this
                // menu setup and starts as false on every setup.
                isOpponentHandOpen = isOpponentHandOpen ? false : true;
                _SwitchOpponentHandOpenSetting(isOpponentHandOpen);
                SwitchDebugWindow(false);
            }));

            // バトル背景
            AddInputField("Change BG", (input =>
            {
                try
                {
                    var backgroundId = UInt32.Parse(input);
                    var bgController = SceneSingleton<BattleUI>.Instance.GetBackgroundController();
                    bgController.ChangeBackground(backgroundId);
                }
                catch
                {
                }
            }));

            AddButton("Raise Exception", (() =>
            {
                throw new Exception();
            }));
            #endregion

            #region 自分
            AddLabel("Debug Menu For Self");

            AddInputField("SetNextDraw", (input =>
            {
                _SetNextDraw(SceneSingleton<BattleGameInfo>.Instance.GetSelfUser().UserId, input);
            }));

            AddInputField("DrawCard", (input =>
            {
                _DrawCard(SceneSingleton<BattleGameInfo>.Instance.GetSelfUser().UserId, input);
            }));

            AddButton("DeckNumTo1", (() =>
            {
                SwitchDebugWindow(false);
                _ChangeCardLibrary(SceneSingleton<BattleGameInfo>.Instance.GetSelfUser().UserId, 1);
            }));

            AddButton("Plus 10 Mana", (() =>
            {
                _ChangeMana(SceneSingleton<BattleGameInfo>.Instance.GetSelfUser().UserId, 10, false);
            }));

            AddInputField("Increase Mana", (input =>
            {
                int num;
                // Input that does not parse as an int is ignored; a negative value is passed on
                // unchanged.
                if (int.TryParse(input, out num))
                {
                    _ChangeMana(SceneSingleton<BattleGameInfo>.Instance.GetSelfUser().UserId, num, false);
                }
            }));

            AddButton("Increase Cur. &" + "\n" + " Max Mana by 5", (() =>
            {
                _ChangeMana(SceneSingleton<BattleGameInfo>.Instance.GetSelfUser().UserId, 5, true);
            }));

            AddButton("FillHand", (() =>
            {
                _FillHand();
            }));

            AddButton("FillUnit", (() =>
            {
                _FillUnit(SceneSingleton<BattleGameInfo>.Instance.GetSelfUser().UserId);
            }));

            AddButton("FillAllUnit", (() =>
            {
                _FillAllUnit();
            }));

            AddButton("EmptySelfHand", (() =>
            {
                _EmptyHand(SceneSingleton<BattleGameInfo>.Instance.GetSelfUser().UserId);
            }));

            AddButton("EmptyOppHand", (() =>
            {
                _EmptyHand(SceneSingleton<BattleGameInfo>.Instance.GetOpponentUser().UserId);
            }));

            AddButton("DestroyAll" + "\n" + "SelfUnit", (() =>
            {
                _DestroyAllUnit(SceneSingleton<BattleGameInfo>.Instance.GetSelfUser().UserId);
            }));

            AddButton("DestroyAll" + "\n" + "OppUnit", (() =>
            {
                _DestroyAllUnit(SceneSingleton<BattleGameInfo>.Instance.GetOpponentUser().UserId);
            }));

            AddInputField("Change Life", (input =>
            {
                BattleUser _battleUser = SceneSingleton<BattleGameInfo>.Instance.GetSelfUser();
                _UpdateLife(_battleUser.UserId, input);
            }));

            AddInputField("Add Damage", (input =>
            {
                BattleUser _battleUser = SceneSingleton<BattleGameInfo>.Instance.GetSelfUser();
                _ApplyDamage(_battleUser.UserId, input);
            }));
            #endregion

            #region 対戦相手
            AddLabel("Debug Menu for Opponent");

            AddInputField("SetNextDraw", (input =>
            {
                _SetNextDraw(SceneSingleton<BattleGameInfo>.Instance.GetOpponentUser().UserId, input);
            }));
            
            AddInputField("Draw Card", (input =>
            {
                _DrawCard(SceneSingleton<BattleGameInfo>.Instance.GetOpponentUser().UserId, input);
            }));

            AddButton("Deck Num to 1", (() =>
            {
                SwitchDebugWindow(false);
                _ChangeCardLibrary(SceneSingleton<BattleGameInfo>.Instance.GetOpponentUser().UserId, 1);
            }));

            AddButton("FillUnit", (() =>
            {
                _FillUnit(SceneSingleton<BattleGameInfo>.Instance.GetOpponentUser().UserId);
            }));

            AddInputField("Change Life", (input =>
            {
                BattleUser _battleUser = SceneSingleton<BattleGameInfo>.Instance.GetOpponentUser();
                _UpdateLife(_battleUser.UserId, input);
            }));

            AddInputField("Add Damage", (input =>
            {
                BattleUser _battleUser = SceneSingleton<BattleGameInfo>.Instance.GetOpponentUser();
                _ApplyDamage(_battleUser.UserId, input);
            }));
            #endregion

            #region スキル
            AddLabel("SkillMenu");

            AddInputField("SkillEffect", (input =>
            {
                StartCoroutine(_PlaySkillEffect(input, AfterSkillType.None));
            }));

            AddLine();

            AddInputField("With" + "\n" + "Death Effect", (input =>
            {
                StartCoroutine(_PlaySkillEffect(input, AfterSkillType.Die));
            }));

            AddInputField("Remain" + "\n" + "Briefly", (input =>
            {
                StartCoroutine(_PlaySkillEffect(input, AfterSkillType.Stay));
            }));
            #endregion
        }
        
        void _SwitchOpponentHandOpenSetting(bool isOpen)
        {
        }
        
        void _SetNextDraw(uint userId, string cardIdStr)
        {
            try
            {
                uint cardId = UInt32.Parse(cardIdStr);

                var battleUser = SceneSingleton<BattleGameInfo>.Instance.GetUserByUserId(userId);
                var cardInfo = CardInfo.Create(cardId);

                // Inserting at index 0 puts the card on top of the library, which is what makes it
                // the next draw. Bad input or an unknown id is swallowed and the library is left
                // unchanged.
                battleUser.CardInfoListInLibrary.Insert(0, cardInfo);
            }
            catch
            {
            }
        }

        void _DrawCard(uint userId, string cardIdStr)
        {
            // The card is pushed on top first so the single draw that follows takes exactly that
            // card; if parsing failed, the draw still happens and takes whatever is on top.
            _SetNextDraw(userId, cardIdStr);
            SceneSingleton<BattleSceneController>.Instance.DrawCard(userId, userId, 1, true, true);
        }

        void _UpdateLife(uint userId, string lifeStr)
        {
            // 値は0以上が入力されること前提
            uint life= 0;
            try {
                life = UInt32.Parse(lifeStr);
            } catch {
                return;
            }

            var user = SceneSingleton<BattleGameInfo>.Instance.GetUserByUserId(userId);
            var guardian = SceneSingleton<BattleUI>.Instance.GetGuardianController().GetFieldGuardianByUserId(userId);

            // Input above the current max life is clamped to it, so life can only be set within
            // 0..CurrentMaxLife.
            if (life > user.CurrentMaxLife) {
                life = (uint)user.CurrentMaxLife;
            }

            int damageDelta;

            // The difference is applied as damage or heal through the user model so the life shown
            // and stored stay in step; the signed delta is negative for damage and positive for
            // heal and drives the life text.
            if(user.GetCurrentLife() > life) {
                uint damage = user.GetCurrentLife() - life;
                user.ApplyDamage(damage, true);
                damageDelta = (int)-damage;
            }else {
                uint heal = life - user.GetCurrentLife();
                user.ApplyHeal(heal);
                damageDelta = (int)heal;
            }
            guardian.UpdateLifeTextByDelta(damageDelta);
        }
        
        void _ApplyDamage(uint userId, string damageStr)
        {
            // 値は0以上が入力されること前提
            uint damage = 0;
            try {
                damage = UInt32.Parse(damageStr);
            } catch {
                return;
            }

            SwitchDebugWindow(false);

            var user = SceneSingleton<BattleGameInfo>.Instance.GetUserByUserId(userId);
            user.ApplyDamage(damage, true);

            var guardianController = SceneSingleton<BattleUI>.Instance.GetGuardianController();
            var fieldGuardian = guardianController.GetFieldGuardianByUserId(userId);
            fieldGuardian.PlayDamageSwingAnimation(damage);

            SceneSingleton<BattleUI>.Instance.GetCameraController().ShakeCameraByDamage(damage, fieldGuardian);

            var effectPositionController = SceneSingleton<BattleUI>.Instance.GetEffectPositionController();
            var fieldGuardianEffectPositionMarker = effectPositionController.GetFieldGuardianEffectPositionMarker(fieldGuardian);
            var effectPosition = fieldGuardianEffectPositionMarker.markerTransform.position;

            var battleUI = SceneSingleton<BattleUI>.Instance;
            var effectController = battleUI.GetEffectController();
            effectController.PlayAnimation(
                "Prefabs/BattleScene/Effect/Damage/EffectDamageFieldCard",
                "EffectDamageParticle",
                battleUI.GetInnerBattleOverlayCanvasRectTransform(),
                effectPosition,
                true
            );

            // The damage number appears 150 ms after the hit effect starts, so it shows over the
            // particle rather than before it.
            Observable
                .Timer(TimeSpan.FromMilliseconds(150))
                .Subscribe(_ =>
                {
                    LifeViewHelper.ShowDamageValue(battleUI, damage, false, false, effectPosition, fieldGuardian, true, true, true);
                })
            ;
        }

        void _FillHand()
        {
            var battleUser = SceneSingleton<BattleGameInfo>.Instance.GetSelfUser();
            var handCardCount = battleUser.CardInfoListInHand.Count;
            // Draws only the cards missing up to Config.MAX_HAND_CARD_NUM; a full or overfull hand
            // draws nothing.
            var needDrawCardCount = Config.MAX_HAND_CARD_NUM - handCardCount;

            if(needDrawCardCount > 0) {
                var userId = battleUser.UserId;
                SceneSingleton<BattleSceneController>.Instance.DrawCard(userId,userId, (uint)needDrawCardCount, true, true);
            }
            
        }

        void _EmptyHand(uint userId)
        {
            var battleUser = SceneSingleton<BattleGameInfo>.Instance.GetUserByUserId(userId);
            var handCardController = SceneSingleton<BattleUI>.Instance.GetHandCardController();

            var handCardList = handCardController.GetHandCardListByUserId(battleUser.UserId);
            // Both lists are copied with ToList before iterating because Discard and
            // RemoveHandCard change the collections being walked. Model cards are discarded first,
            // then the hand card views are removed.
            battleUser.CardInfoListInHand.ToList().ForEach(cardInfo =>
            {
                battleUser.Discard(cardInfo);
            });
            handCardList.ToList().ForEach(handCard =>
            {
                handCardController.RemoveHandCardByUserIdAndSequentialCardId(battleUser.UserId, handCard.GetSequentialId());
            });
        }

        void _FillAllUnit()
        {
            var battleInfo = SceneSingleton<BattleGameInfo>.Instance.GetBattleInfo();
            // FillAllUnit walks one shared index through this list for both sides, so self and
            // opponent take consecutive ids and the index wraps to 0 after the last entry.
            var unitIdList = new List<uint>(){1210080,1310090,1330070,1410080,1510060,1510080,1630010,1710020,1710040,1710100,1710130,1710160,1710190,1710210,1710220,1720200};
            var commandInvoker = new LogicCommandInvoker(battleInfo);
            int index = 0;
            var groupId = battleInfo.GetSequentialCommandGroupID();
            for (var fieldIndex = 0; fieldIndex < Config.FIELD_CARD_NUM; fieldIndex++)
            {
                if (battleInfo.SelfUser.GetCreatureUserCardByFieldIndex((uint)fieldIndex) == null)
                {
                    var currentUserId = battleInfo.SelfUser.UserId;
                    var id = unitIdList[index];
                    CardInfo cardInfo = new CardInfoRepository().CreateByCardId(id);
                    // Every summoned unit gets SequentialID.CPU_DUMMY_START_ID and one command
                    // group id, so all summons of this call play back as a single group.
                    var commandBuildInfo = new SummonCommandBuildInfo(CommandSource.BuildPlayerCommandSource(currentUserId, cardInfo), battleInfo, new BattleTargetInfo(currentUserId, new TargetFieldArea((uint)fieldIndex, currentUserId)), null, cardInfo, SequentialID.CPU_DUMMY_START_ID, groupId);
                    commandInvoker.AddCommand(LogicCommandFactory.Build(commandBuildInfo));

                    index++;
                    if (unitIdList.Count == index)
                    {
                        index = 0;
                    }
                }

                if (battleInfo.OpponentUser.GetCreatureUserCardByFieldIndex((uint)fieldIndex) == null)
                {
                    var currentUserId = battleInfo.OpponentUser.UserId;
                    var id = unitIdList[index];
                    CardInfo cardInfo = new CardInfoRepository().CreateByCardId(id);
                    var commandBuildInfo = new SummonCommandBuildInfo(CommandSource.BuildPlayerCommandSource(currentUserId, cardInfo), battleInfo, new BattleTargetInfo(currentUserId, new TargetFieldArea((uint)fieldIndex, currentUserId)), null, cardInfo, SequentialID.CPU_DUMMY_START_ID, groupId);
                    commandInvoker.AddCommand(LogicCommandFactory.Build(commandBuildInfo));

                    index++;
                    if (unitIdList.Count == index)
                    {
                        index = 0;
                    }
                }
            }

            SceneSingleton<BattleSceneController>.Instance.PlayForDebug(commandInvoker.Execute());
        }

        void _FillUnit(uint userId)
        {
            var battleInfo = SceneSingleton<BattleGameInfo>.Instance.GetBattleInfo();
            var unitIdList = new List<uint>(){1210080,1310090,1330070,1410080,1510060,1510080,1630010,1710020,1710040,1710100,1710130,1710160,1710190,1710210,1710220,1720200};
            var commandInvoker = new LogicCommandInvoker(battleInfo);
            var groupId = battleInfo.GetSequentialCommandGroupID();
            for (var fieldIndex = 0; fieldIndex < Config.FIELD_CARD_NUM; fieldIndex++)
            {
                if (battleInfo.GetUserByUserId(userId).GetCreatureUserCardByFieldIndex((uint)fieldIndex) == null)
                {
                    // Here the field index picks the id directly, so the list must hold at least
                    // Config.FIELD_CARD_NUM entries or this throws when a high slot is empty.
                    var id = unitIdList[fieldIndex];
                    CardInfo cardInfo = new CardInfoRepository().CreateByCardId(id);
                    var commandBuildInfo = new SummonCommandBuildInfo(CommandSource.BuildPlayerCommandSource(userId, cardInfo), battleInfo, new BattleTargetInfo(userId, new TargetFieldArea((uint)fieldIndex, userId)), null, cardInfo, SequentialID.CPU_DUMMY_START_ID, groupId);
                    commandInvoker.AddCommand(LogicCommandFactory.Build(commandBuildInfo));
                }
            }

            SceneSingleton<BattleSceneController>.Instance.PlayForDebug(commandInvoker.Execute());
        }

        void _DestroyAllUnit(uint userId)
        {
            var battleInfo = SceneSingleton<BattleGameInfo>.Instance.GetBattleInfo();
            // A destroy skill aimed at all of the owner's units clears that side's board in one
            // command; the card id only serves as the command source.
            var skillCommandInfo = SubSkillLogicCommandFactory.Build(
                CommandSource.BuildPlayerCommandSource(userId, CardInfo.Create(1211040)),
                battleInfo,
                new BattleTargetInfo(userId, new TargetFieldArea(0, userId)),
                new SubSkill(SkillType.DestroyCreatureSkill,0,0,0,0,0,0,0,0,0,SkillTargetType.AllOwnerUnit, ContinuousType.Eternal,TimingType.Instant,null, ConditionType.None,null,0),
                0);

            var commandInvoker = new LogicCommandInvoker(battleInfo);

            commandInvoker.AddCommand(skillCommandInfo);

            SceneSingleton<BattleSceneController>.Instance.PlayForDebug(commandInvoker.Execute());
        }
        
        void _ChangeMana(uint userId, int num, bool isIncrementMaxMana)
        {
            var battleInfo = SceneSingleton<BattleGameInfo>.Instance.GetBattleInfo();

            var commandInvoker = new LogicCommandInvoker(battleInfo);

            // When max mana is raised, that command is queued before the mana change so current
            // mana can rise by the same amount within the new cap.
            if (isIncrementMaxMana)
            {
                var commandBuildInfo1 = new CommandBuildIntegerInfo(
                        CommandSource.BuildSystemCommandSource(userId),
                        CommandType.AddMaxMana.ToString(),
                        battleInfo,
                        new BattleTargetInfo(userId, userId),
                        null,
                        new int[] { num }
                );

                commandInvoker.AddCommand(LogicCommandFactory.Build(commandBuildInfo1));
            }

            var commandBuildInfo2 = new ChangeManaCommandBuildInfo(
                CommandSource.BuildSystemCommandSource(userId),
                battleInfo,
                new BattleTargetInfo(userId, userId),
                null,
                num
            );

            commandInvoker.AddCommand(LogicCommandFactory.Build(commandBuildInfo2));

            SceneSingleton<BattleSceneController>.Instance.PlayForDebug(commandInvoker.Execute());
        }

        void _ChangeCardLibrary(uint userId,int maxLibraryNum)
        {
            var battleUser = SceneSingleton<BattleGameInfo>.Instance.GetUserByUserId(userId);
            var cardInfoListInLibraryCount = battleUser.CardInfoListInLibrary.Count;

            // Removes from the top of the library until maxLibraryNum cards are left; when the
            // library already holds that many or fewer, the loop body never runs.
            for (var i = 0; i < (cardInfoListInLibraryCount - maxLibraryNum); i++)
            {
                battleUser.RemoveCard(0);
            }
        }

        private IEnumerator _ViewExecute(ViewCommandInvoker viewCommandInvoker)
        {
            // Drives the view queue one Update per frame until every queued command has finished.
            while (viewCommandInvoker.CommandCount() > 0) {
                viewCommandInvoker.Update();
                yield return null;
            }
        }

        private enum AfterSkillType : byte{
            None = 0,
            Die = 1,
            Stay = 2
        }

        private IEnumerator _PlaySkillEffect(string input, AfterSkillType afterSkillType)
        {
            BattleSkill skill;

            try
            {
                var skillId = UInt32.Parse(input);
                // A parse failure or an unknown skill id ends the preview before anything is
                // summoned or hidden.
                skill = new BattleSkill(new SkillRepository(MasterContextMap.Default).CreateById(skillId), SkillKeywordRepository.GetKeyToSkillKeywordModelMap());
            }
            catch
            {
                yield break;
            }

            BattleUI battleUI = SceneSingleton<BattleUI>.Instance;
            BattleInfo battleInfo = SceneSingleton<BattleGameInfo>.Instance.GetBattleInfo();
            BattleUser selfUser = battleInfo.SelfUser;
            BattleUser opponentUser = battleInfo.OpponentUser;

            ViewCommandFactory viewCommandFactory = new ViewCommandFactory();
            ViewCommandInvoker viewCommandInvoker = new ViewCommandInvoker();

            var rnd = new System.Random();
            // The dummy unit lands on a random side, so repeated previews show the effect on both
            // boards.
            BattleUser targetUser = rnd.Next(0, 2) == 0? selfUser : opponentUser;

            // 対象ユーザの盤面に空白マスを探す
            bool isFoundEmptyField = false;
            uint emptyFieldIndex = 0;
            // The six slots are shuffled and the first empty one is used; if the chosen side has
            // no empty slot the preview stops quietly, leaving the debug window open.
            var targetFieldIndexList = new List<uint>() {0,1,2,3,4,5 };
            targetFieldIndexList.Shuffle();
            foreach (uint fieldIndex in targetFieldIndexList)
            {

                FieldCard _targetFieldCard = battleUI.GetFieldCardController().GetFieldCardByUserIdAndFieldIndex(
                    targetUser.UserId,
                    fieldIndex
                );
                if (_targetFieldCard == null)
                {
                    emptyFieldIndex = fieldIndex;
                    isFoundEmptyField = true;
                    break;
                }
            }

            if(!isFoundEmptyField)
            {
                yield break;
            }

            // The window is hidden only once the preview is sure to run; the completion callback
            // queued below shows it again.
            SwitchDebugWindow(false);

            uint skillAllianceId = _ExtractAllianceId(skill.ID);

            if (skillAllianceId == 0)
            {
                skillAllianceId = 1;
            }

            // 対象ユーザの盤面にCPUユニットを召喚
            uint dummyCardId = 1010010 + skillAllianceId * 100000;
            AnimationResult result = battleUI.GetFieldCardController().SummonCreature(
                    Mana.GameComponent.Battle.Card.UserCardBuilder.CreateByCardId(
                        targetUser.UserId,
                        SequentialID.CPU_DUMMY_START_ID,
                        dummyCardId,
                        true,
                        emptyFieldIndex,
                        battleInfo
                    ),
                    targetUser.UserId,
                    emptyFieldIndex
             );

            // 上記処理が完了するのを待機
            while(!result.IsDone)
            {
                yield return null;
            }

            var targetFieldArea = new TargetFieldArea(emptyFieldIndex, targetUser.UserId);

            // view command

            SubSkill subSkill = skill.subSkillList[0];

            BattleTargetInfo battleTargetInfo;
            // Guardian-targeting skills aim at a guardian, always from the self user's side; every
            // other target type aims at the dummy unit's slot.
            switch(subSkill.targetType)
            {
                case SkillTargetType.EnemyGuardian:
                    battleTargetInfo = new BattleTargetInfo(selfUser.UserId, opponentUser.UserId);
                    break;
                case SkillTargetType.OwnerGuardian:
                    battleTargetInfo = new BattleTargetInfo(selfUser.UserId, selfUser.UserId);
                    break;
                default:
                    battleTargetInfo = new BattleTargetInfo(targetUser.UserId, targetFieldArea);
                    break;
            }

            // The effect value is random in 1..10, since Random.Range with ints excludes the upper
            // bound.
            TargetValueSet targetValueSet = new TargetValueSet(battleTargetInfo, subSkill.skillType, UnityEngine.Random.Range(1,11), 0, 0, default(bool), default(bool));
            TargetValueSet returnTargetValueSet = new TargetValueSet(new BattleTargetInfo(selfUser.UserId, selfUser.UserId), subSkill.skillType, 0, 0,0, default(bool), default(bool));

            var commandSource = Mana.Model.Battle.Command.CommandSource.BuildPlayerCommandSource(selfUser.UserId, CardInfo.Create(dummyCardId));
            SubSkillLogicResultData resultData = new SubSkillLogicResultData(
                    commandSource,
                    battleInfo,
                    subSkill,
                    targetValueSet,
                    returnTargetValueSet,
                    0,
                    null
            );

            // 指定スキルの演出を再生
            viewCommandInvoker.AddCommand(new SubSkillEffectCommand(resultData, battleUI), null);

            // 対象ユーザの盤面に先程召喚したCPUユニットのFieldCardを取得
            FieldCard targetFieldCard = battleUI.GetFieldCardController().GetFieldCardByUserIdAndFieldIndex(
                targetUser.UserId,
                emptyFieldIndex
            );

            // 指定後演出を再生
            IViewCommand afterViewCommand;
            switch (afterSkillType)
            {
                case AfterSkillType.Die:
                    // The death effect is built for the dummy unit's own field card so it plays on
                    // the same slot the skill hit.
                    afterViewCommand = new DieEffectCommand(new DieCommandResult(
                        CommandType.Die.ToString(), 
                        CommandSource.BuildSystemCommandSource(targetUser.UserId), 
                        battleInfo, 
                        new BattleTargetInfo(selfUser.UserId, targetFieldArea), 
                        battleInfo.GetSequentialCommandGroupID(),
                        targetFieldCard.GetUserCard()
                    ), 
                    battleUI);
                    break;
                case AfterSkillType.Stay:
                    // Holds the board for 3000 ms so the skill's result stays visible before the
                    // dummy unit is removed.
                    afterViewCommand = new StayViewCommand();
                    break;
                default:
                    // With no follow-up chosen, a 1000 ms pause still runs before cleanup so the
                    // effect can finish.
                    afterViewCommand = new DebugViewCommand();
                    break;
            }

            // The callback removes the dummy unit after the follow-up effect and reopens the
            // window, so the board goes back to how it was before the preview.
            viewCommandInvoker.AddCommand(afterViewCommand, () =>
            {
                if (targetFieldCard != null)
                {
                    battleUI.GetFieldCardController().RemoveCreature(targetFieldCard);
                }
                
                SwitchDebugWindow(true);
            });

            StartCoroutine(_ViewExecute(viewCommandInvoker));
            yield break;
        }

        private uint _ExtractAllianceId(uint skillId) {
	        // The alliance digit is read by id length: a 4-digit id uses its first digit, 6- and
	        // 7-digit ids use the digit six places from the end (for 7 digits that is the second
	        // digit). Any other length returns 0, which the caller turns into 1.
	        string skillIdStr = Convert.ToString(skillId);
	        int skillIdStrLength = skillIdStr.Length;
	        switch (skillIdStrLength)
	        {
		        case 4:
			        return uint.Parse(skillIdStr[skillIdStrLength - 4].ToString());
		        case 6:
			        return uint.Parse(skillIdStr[skillIdStrLength - 6].ToString());
		        case 7:
			        return uint.Parse(skillIdStr[skillIdStrLength - 6].ToString());
		        default:
			        return 0;
            }
        }
    }

    /// <summary>
    /// Waits one second on a UniRx timer, yielding each frame until the timer fires.
    /// </summary>
    public class DebugViewCommand : IViewCommand
    {
        public IEnumerator Execute()
        {
            bool isWaitingFinished = false;
            Observable.Timer(TimeSpan.FromMilliseconds(1000)).Subscribe(_ =>
            {
                isWaitingFinished = true;
            });

            while (!isWaitingFinished) {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Waits three seconds on a UniRx timer, yielding each frame until the timer fires.
    /// </summary>
    public class StayViewCommand : IViewCommand
    {
        public IEnumerator Execute()
        {
            bool isWaitingFinished = false;
            Observable.Timer(TimeSpan.FromMilliseconds(3000)).Subscribe(_ =>
            {
                isWaitingFinished = true;
            });

            while (!isWaitingFinished) {
                yield return null;
            }
        }
    }
}
