/*
 * Defines the states of the battle state machine. Each state below sets its stateName, does setup
 * in _OnBeginState, and runs a coroutine that waits on animations or other pending work before
 * calling StateMachine.Goto. Init builds the battle data, mode and logic and waits for the
 * opponent. DeployingGuardians, Dueling and GiveOpeningHand play opening steps and go to the
 * waiting state. Ending closes a turn and moves to Beginning, which starts the next turn. Shared
 * data is reached through singleton instances such as BattleGameInfo, BattleUI and
 * BattleSceneController, and a touch guard set in Init is cleared only after the duel effect
 * finishes.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UniRx;

using Mana.Framework.GameComponent;

using Mana.Library.Animation;

using Mana.Model;
using Mana.Model.Battle;
using Mana.Model.Battle.CPU;
using Mana.Model.Card;
using Mana.Model.Card.Ability;
using Mana.Model.SceneParameter;
using Mana.Model.AnalysisLog;

using Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.Battle.UI.Field;
using Mana.GameComponent.Battle.UI.Chat;

using Mana.GameComponent.Common;
using Mana.GameComponent.MainMenu.Controller;
using Mana.GameComponent.Common.UI.TouchGuard;

using Mana.Service;
using Mana.Service.PvP;


namespace Mana.GameComponent.Battle
{
  /// <summary>
  /// Adds nothing to ManaState; each battle state below derives from it.
  /// </summary>
  public class BattleStateBase : ManaState
  {
  }

  // 対戦開始とターン開始アニメーションを実装する
  public class BattleStateBeginning : BattleStateBase
  {
    BattleInfo _battleInfo;

    public BattleStateBeginning()
    {
      stateName = "beginning";
    }

    protected override void _OnBeginState(string previousPhase)
    {
      // The battle info is captured on entry because _OnEndState reads it again when the state is
      // left after the turn animation.
      _battleInfo = SceneSingleton<BattleGameInfo>.Instance.GetBattleInfo();
    }

    protected override void _OnEndState(string nextPhase)
    {
      BattleUser attacker = _battleInfo.GetAttackingSideUser();
      // The next turn starts when this state is left rather than when it is entered, so TurnStart
      // runs only after the turn-start animation has finished and Goto has been called. The
      // attacker is passed as both caller and target.
      SceneSingleton<BattleSceneController>.Instance.TurnStart(attacker.UserId, attacker.UserId);

      // チャットボタン表示
      SceneSingleton<BattleUI>.Instance.GetChatController().ShowAutoChat(
        ChatBalloon.AutoChatType.Opening,
        attacker.UserId
      );

      // 「対戦開始」時のマナ更新
      if (_battleInfo.Turn == 1)
      {
        // Mana is refreshed in full only on turn 1, which is when the battle starts.
        SceneSingleton<BattleUI>.Instance.GetManaController().UpdateAllMana();
      }
    }

    protected override IEnumerator _Coroutine()
    {
      AnimationResult result = SceneSingleton<BattleUI>.Instance.GetTurnController().TurnStart(_battleInfo.IsSelfTurn());

      while (!result.IsDone) yield return null;
      StateMachine.Goto("waiting");
    }
  }

  public class BattleStateDeployingGuardians :
    BattleStateBase
  {
    public BattleStateDeployingGuardians()
    {
      stateName = "deployingGuardians";
    }

    protected override IEnumerator _Coroutine()
    {
      var openingController =
        SceneSingleton<BattleUI>.Instance.GetOpeningController();

      var result = openingController.StartBackgroundEffect();

      while (!result.IsDone) yield return null;

      StateMachine.Goto("waiting");
    }
  }

  // 決闘アニメーション
  public class BattleStateDueling : BattleStateBase
  {
    public BattleStateDueling()
    {
      stateName = "dueling";
    }

    protected override void _OnBeginState(string previousPhase)
    {
      _DeployInitialCards();
    }
    
    void _DeployInitialCards()
    {
      BattleInfo battleInfo =
        SceneSingleton<BattleGameInfo>.Instance.GetBattleInfo();

      // Nothing is deployed when the init parameters carry no placement list.
      if (battleInfo.InitParam.InitPlacementList == null) return;

      SceneSingleton<BattleSceneController>.Instance.DeployCard(battleInfo.InitParam.InitPlacementList);
    }

    protected override IEnumerator _Coroutine()
    {
      var openingController =
        SceneSingleton<BattleUI>.Instance.GetOpeningController();

      var result = openingController.StartDuelEffect();

      while (!result.IsDone) yield return null;

      // Clears the touch guard that Init set on entry, so input stays blocked until the duel
      // effect has finished.
      TouchGuardManager.Instance.Clear(Config.BATTLE_INIT_TOUCH_GUARD_KEY);
      StateMachine.Goto("waiting");
    }
  }

  public class BattleStateEnding : BattleStateBase
  {
    BattleInfo _battleInfo;
    BattleUI _battleUI;
    FieldCardController _fieldCardController;

    public BattleStateEnding()
    {
      stateName = "ending";
    }

    protected override void _OnBeginState(string previousPhase)
    {
      _battleInfo = SceneSingleton<BattleGameInfo>.Instance.GetBattleInfo();
      _battleUI = SceneSingleton<BattleUI>.Instance;
      _fieldCardController = _battleUI.GetFieldCardController();

      // ターン終了時のフィールド表示更新
      _fieldCardController
        .GetFieldCardListByUser(true)
        .ForEach((fieldCard) => {
          fieldCard.UpdateCardInfo();
        });

      _fieldCardController
        .GetFieldCardListByUser(false)
        .ForEach((fieldCard) => {
          fieldCard.UpdateCardInfo();
        });

      // ターン終了前の処理
      bool playerOwnerEndedTurn = !_battleInfo.IsSelfTurn();
      BattleUser turnEndedUser = _battleInfo.GetAttackingSideUser();

      // The time-up flag comes from whichever user playerOwnerEndedTurn selects: the self user's
      // flag when it is true, and the opponent's otherwise.
      bool isTimeUp = playerOwnerEndedTurn
        ? _battleInfo.SelfUser.IsTimeUpBeforeTurn
        : _battleInfo.OpponentUser.IsTimeUpBeforeTurn;

      // Mana texts are refreshed for the attacking-side user before the UI controllers run their
      // turn-end steps. The mana controller receives the self user's maximum mana whichever side
      // ended the turn.
      _battleUI.GetManaController().UpdateManaTexts(turnEndedUser.UserId);
      _battleUI.GetManaController().UpdateMaxManaTexts(turnEndedUser.UserId);
      _battleUI.GetTurnController().TurnEnd(playerOwnerEndedTurn, isTimeUp);
      _battleUI.GetManaController().TurnEnd(playerOwnerEndedTurn, _battleInfo.SelfUser.MaxMana);
      _battleUI.GetGuardianPowerController().TurnEnd(playerOwnerEndedTurn);
      _battleUI.GetOpponentActionController().TurnEnd();
      _battleUI.GetTerrainCardController().TurnEnd();
      _battleUI.GetChoiceTargetController().TurnEnd();
      _battleUI.GetHandCardController().TurnEnd();
      _fieldCardController.TurnEnd();

      // 対戦終了時の処理
      new BattleResultChecker().Put(_battleInfo, false);
    }

    protected override IEnumerator _Coroutine()
    {
      // With view commands still pending, this plays them frame by frame until the count reaches
      // zero, then moves on.
      while (0 < SceneSingleton<BattleSceneController>.Instance.ViewCommandCount())
      {
        SceneSingleton<BattleSceneController>.Instance.UpdateViewCommandInvoker();
        yield return null;
      }

      // Returning to beginning starts the next turn, so Ending and Beginning form the turn loop.
      StateMachine.Goto("beginning");
    }
  }

  // 対戦開始時の手札を各プレイヤーに配る
  public class BattleStateGiveOpeningHand :
    BattleStateBase
  {
    BattleGameInfo _battleGameInfo;
    BattleInfo _battleInfo;
    BattleUser _selfUser;
    BattleUser _opponentUser;

    public BattleStateGiveOpeningHand()
    {
      stateName = "giveOpeningHand";
    }

    protected override void _OnBeginState(string previousPhase)
    {
      _battleGameInfo = SceneSingleton<BattleGameInfo>.Instance;
      _selfUser = _battleGameInfo.GetSelfUser();
      _opponentUser = _battleGameInfo.GetOpponentUser();

      _battleInfo = _battleGameInfo.GetBattleInfo();

      // Whether the self user attacks first decides the draw counts below.
      bool isSelfAttacking = _battleInfo.IsSelfUser(_battleInfo.AttackingSide.UserId);

      BattleUserTriggerAbilityStatus selfUserTriggerAbilityStatus = _selfUser.BattleUserAbilityCollection.CreateTriggerAbilityStatus(_battleInfo);
      selfUserTriggerAbilityStatus.UpdateStatus();

      BattleUserTriggerAbilityStatus opponentUserTriggerAbilityStatus = _opponentUser.BattleUserAbilityCollection.CreateTriggerAbilityStatus(_battleInfo);
      opponentUserTriggerAbilityStatus.UpdateStatus();

      // The attacking side draws INITIAL_CARD_NUM cards and the other side one more. With a value
      // of 3, for instance, an attacking self user draws 3 and the opponent draws 4.
      uint selfUserDrawNum = (isSelfAttacking) ? Config.INITIAL_CARD_NUM : Config.INITIAL_CARD_NUM + 1;
      uint opponentUserDrawNum = (isSelfAttacking) ? Config.INITIAL_CARD_NUM + 1 : Config.INITIAL_CARD_NUM;

      // The self user's cards go straight from deck to hand in the model, while the opponent's
      // draw goes through the scene controller with animation.
      for (int i = 0; i < selfUserDrawNum; ++i)
      {
        _selfUser.AddCardToHand(_selfUser.DrawCard());
      }

      SceneSingleton<BattleSceneController>.Instance.DrawCard(
        _opponentUser.UserId,
        _opponentUser.UserId,
        opponentUserDrawNum,
        isAnimation: true
      );
    }

    protected override void _OnEndState(string nextPhase)
    {
    }

    protected override IEnumerator _Coroutine()
    {
      var handCardController = SceneSingleton<BattleUI>.Instance.GetHandCardController();
      // In both branches below, the post-attacker bonus card goes to the defending side's user.
      uint bonusCardGetterUserId = _battleInfo.GetDefenderSideUser().UserId;

      if (_battleInfo.InitParam.HasMulligan)
      {
        // 手札引き直し
        var mulliganController = SceneSingleton<BattleUI>.Instance.GetMulliganController();
        var mulliganResult = mulliganController.ExecuteMulligan();

        while (!mulliganResult.IsDone) yield return null;

        // In VS mode only, the state also waits for the opponent's mulligan to finish before
        // showing the opponent's cards.
        if (_battleGameInfo.GetBattleInfo().IsVSMode)
        {
          while (!_opponentUser.FinishedMulligan) yield return null;
        }

        var opponentInitResult = handCardController.AddInitCards(_opponentUser.UserId, _opponentUser.CardIdListInHand, true);
        while (!opponentInitResult.IsDone) yield return null;

        // マリガン終了エフェクト
        AnimationResult postMulliganResult = null;
        AnimationResult bonusCardResult = null;

        mulliganController.CloseMulliganWindow(() => {
          postMulliganResult = mulliganController.BeginPostMulliganProcess();
          bonusCardResult = handCardController.AddPostAttackerBonusCard(bonusCardGetterUserId);
        });

        // Both results start as null and are assigned only inside the close-window callback, so
        // this loop must also check for null until that callback has run.
        while (postMulliganResult == null || bonusCardResult == null || !postMulliganResult.IsDone || !bonusCardResult.IsDone)
        {
          yield return null;
        }
      }
      else
      {
        // Without a mulligan the opponent's cards are placed first. The self user's cards and the
        // bonus card then animate together, and the state waits for both.
        var opponentInitResult = handCardController.AddInitCards(_opponentUser.UserId, _opponentUser.CardIdListInHand, true);
        while (!opponentInitResult.IsDone) yield return null;

        var selfInitResult = handCardController.AddInitCards(_selfUser.UserId, _selfUser.CardIdListInHand, true);
        AnimationResult bonusCardResult = handCardController.AddPostAttackerBonusCard(bonusCardGetterUserId);

        while (!selfInitResult.IsDone || !bonusCardResult.IsDone)
        {
          yield return null;
        }
      }

      StateMachine.Goto("waiting");
    }
  }

  public class BattleStateInit :
    BattleStateBase
  {
    protected BattleInfo _battleInfo;

    protected BattleSceneParam _battleSceneParam;

    [SerializeField]
    protected uint _editorOnlyBattleId = 9001201;

    public BattleStateInit()
    {
      stateName = "init";
    }

    protected override void _OnBeginState(string previousPhase)
    {
      // Blocks touch input for the opening; the guard is cleared in the dueling state after its
      // duel effect.
      TouchGuardManager.Instance.Guard(Config.BATTLE_INIT_TOUCH_GUARD_KEY);

      _battleInfo = SceneSingleton<BattleGameInfo>.Instance.GetBattleInfo();

      // Battle data, mode and logic are set up before the UI is initialized with both users.
      _SetupBattleInfoAndLogic();
      SceneSingleton<BattleUI>.Instance.Initialize(
        _battleInfo, new List<BattleUser>() { _battleInfo.SelfUser, _battleInfo.OpponentUser });
    }

    protected override void _OnEndState(string nextPhase)
    {
    }

    protected override IEnumerator _Coroutine()
    {
      // 相手の準備ができるまで待つ
      while (SceneSingleton<BattleSceneController>.Instance.BattleMode.WaitUntilOpponentReady(() => { }).MoveNext())
      {
        // Each check creates a new enumerator and advances it once. For BattleModeVS, MoveNext
        // returns true while the handler is not in a room and false once it is, so the state
        // yields one frame per check until the room is joined.
        yield return null;
      }

      StateMachine.Goto("waiting");

      _SendAnalysisLog();

      var resultChecker = new BattleResultChecker();

      // Any stored result record is deleted before a new one is put with the scene param's
      // creation time.
      resultChecker.Delete();
      resultChecker.Put(_battleInfo, false, _battleSceneParam.CreatedAt);
    }

    void _SendAnalysisLog() {
      if (_battleInfo == null) Debug.Log("_battleInfo is null");

      // PVPによる BATTLE_START
      switch (_battleInfo.Type) {
        // PvP types share one start log, and free and private matches share another. Story battles
        // log a stage start built from StoryStage. Any other type enqueues nothing, though
        // SendQueued still runs.
        case BattleType.RankBattle:
        case BattleType.EventBattle:
        case BattleType.Colosseum:
        case BattleType.ArenaBattle:
          AnalysisLogManager.Enqueue(AnalysisLog_PVP_START.Create(_battleInfo));
          break;
        case BattleType.FreeBattle:
        case BattleType.PrivateBattle:
          AnalysisLogManager.Enqueue(AnalysisLog_FREE_MATCH_START.Create(_battleInfo));
          break;
        case BattleType.StoryBattle:
          AnalysisLogManager.Enqueue(AnalysisLog_STAGE_BATTLE_START.Create(_battleSceneParam.StoryStage));
          break;
      }

      AnalysisLogManager.SendQueued();
    }

    void _SetupBattleInfoAndLogic()
    {
      // The scene param is kept in a field because the analysis log and the result record read it
      // after setup.
      _battleSceneParam = _GetBattleSceneParam();

      var battleInitParamService = new BattleInitParamService();
      BattleInitParam battleInitParam = battleInitParamService.CreateBattleInitParam(_battleSceneParam);

      SceneSingleton<BattleGameInfo>.Instance.InitializeBattleDataByBattleInitParam(battleInitParam);

      // The battle mode is created and initialized before it is handed to the scene controller
      // with a new BattleLogic; for a VS mode that initialization already starts the network
      // connection.
      BattleModeBase battleMode = _CreateBattleModel(_battleSceneParam);
      SceneSingleton<BattleSceneController>.Instance.SetupBattleModeAndLogic(battleMode, new BattleLogic(_battleInfo));

      // フィールドカードにこのバトルで必要になる画像を突っ込む
      var neededImageIds =
        _battleSceneParam.SelfCardIds
        .Select((cardId) => { return CardInfo.Create(cardId).ImageId; })
        .ToList();

      // Image ids from both decks go into one list for FieldCardPacker, and a card present in both
      // decks adds its id twice.
      neededImageIds.AddRange(
        _battleSceneParam.OpponentCardIds
        .Select((cardId) => { return CardInfo.Create(cardId).ImageId; })
        .ToList()
      );

      FieldCardPacker.Instance.AddTextures(neededImageIds);
    }

    BattleModeBase _CreateBattleModel(BattleSceneParam battleSceneParam)
    {
      BattleModeBase battleMode;

      // ForceCPUMode overrides the battle type, so even a rank or private battle then runs as a
      // CPU battle.
      if (battleSceneParam.ForceCPUMode)
      {
        battleMode = _CreateCPUMode(_battleInfo);
      }
      else
      {
        switch (battleSceneParam.Type)
        {
          case BattleType.StoryBattle:
            battleMode = _CreateCPUMode(_battleInfo);
            break;
          case BattleType.RankBattle:
          case BattleType.EventBattle:
          case BattleType.FreeBattle:
          case BattleType.PrivateBattle:
          case BattleType.ArenaBattle:
            battleMode = new BattleModeVS(
              _battleInfo, SceneSingleton<BattleUI>.Instance.GetNetworkAlertController(),
              new MultiplayServerService().GetMultiplayServerAppId(SakashoLoginSetting.SakashoGameId));

            break;
          default:
            // Types not listed, including Colosseum, throw here; None is already rejected in
            // _GetBattleSceneParam.
            throw new Exception("Undefined GetParam method with BattleType: " + battleSceneParam.Type.ToString());
        }
      }

      battleMode.Initialize();

      return battleMode;
    }

    BattleModeCPU _CreateCPUMode(BattleInfo battleInfo)
    {
      // CPUAIController is given the scene controller together with AI logic built from this
      // battle's info.
      CPUAILogicBase cpuAILogic = AIFactory.Build(battleInfo);
      var battleSceneController = SceneSingleton<BattleSceneController>.Instance;
      CPUAIController cpuAIController = new CPUAIController(battleSceneController, cpuAILogic);

      BattleModeCPU battleModeCPU = new BattleModeCPU(battleInfo, cpuAIController);

      return battleModeCPU;
    }

    BattleSceneParam _GetBattleSceneParam()
    {
      BattleSceneParam battleSceneParam = SceneSwitcher.GetAndDestroyParam<BattleSceneParam>();

      // A scene param with type None stops setup with an exception before any battle data is
      // built.
      if (battleSceneParam.Type == BattleType.None)
      {
        throw new Exception("Undefined GetParam method with BattleType: " + battleSceneParam.Type.ToString());
      }

      return battleSceneParam;
    }
  }
}
