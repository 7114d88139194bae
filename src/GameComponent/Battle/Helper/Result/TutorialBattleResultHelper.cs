/*
 * Runs the result flow for a tutorial battle. When results are stored, the tutorial step from the
 * battle's init parameters is written into the same claim transaction. When the result ends, the
 * mission achievement process plays, then a localized description modal, and then the tutorial
 * manager switches to that step. ShowNextBattleResultModal only caches the prefab and parent
 * transform that the modal later spawns from, so it and StoreBattleResult must run before
 * EndResult.
 */
using System;
using UniRx;
using UnityEngine;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Achivement.UI;
using Mana.Model.Battle;
using Mana.Model;
using Mana.Model.Battle.Skill;
using Mana.Service.Tutorial;
using MIDEFEN.Repository;
using Mana.GameComponent.Tutorial;
using Mana.Service.Battle.Manager;

namespace Mana.GameComponent.Battle.Helper.Result
{
    public class TutorialBattleResultHelper : BattleResultHelper
    {
        // 機能紹介チュートリアルの画像ID
        const uint _DESCRIPTION_MODAL_IMAGE_ID = 30009;
        const string _DESCRIPTION_MODAL_TITLE_KEY = "TUTORIAL_BATTLE_RESULT_DESCRIPTION_MODAL_TITLE";
        const string _DESCRIPTION_MODAL_TEXT_KEY = "TUTORIAL_BATTLE_RESULT_DESCRIPTION_MODAL_TEXT";

        // チュートリアル次のstep
        int _tutorialStep = 0;

        Transform _baseTransform;
        GameObject _resultPrefab;

        public TutorialBattleResultHelper(BattleInfo battleInfo, BattleServiceManager serviceManager, BattleUI battleUI)
            : base(battleInfo, serviceManager, battleUI)
        {
            // Tutorial battles are reported with the story battle type.
            BattleType = BattleType.StoryBattle;
        }

        public override void StoreBattleResult(bool isWin, StorableClaimAchievementTransaction tx)
        {
            // トランザクションなどにbattle結果を保存
            base.StoreBattleResult(isWin, tx);

            // チュートリアルの情報取得
            _tutorialStep = _battleInfo.InitParam.TutorialStep;

            // トランザクションにチュートリアルのstepを渡す
            var tutorialProgressService = new TutorialProgressService();
            // The step goes into the same transaction the base call has just written to.
            tutorialProgressService.StoreTutorialStep(tx, _tutorialStep);
        }

        public override IObservable<Unit> ShowNextBattleResultModal(GameObject prefab, Transform baseTransform)
        {
            // No modal is shown here. The values are kept for _ShowTutorialDescription, and the
            // returned observable completes at once, so the caller moves on without waiting.
            _baseTransform = baseTransform;
            _resultPrefab = prefab;
            return Observable.ReturnUnit();
        }

        public override void EndResult()
        {
            // The achievements play first, then the description modal, and the tutorial step is
            // switched only after the modal reports it has finished. The subscription is tied to
            // _subscriptions.
            _battleUI.GetMissionAchievementController().StartProcess()
                .SelectMany(_ => _ShowTutorialDescription())
                .Subscribe(_ =>
                {
                    // _tutorialStep is still 0 unless StoreBattleResult ran first.
                    GameSingleton<TutorialManager>.Instance.SwitchTutorialStep(_tutorialStep);
                }).AddTo(_subscriptions);
        }

        IObservable<Unit> _ShowTutorialDescription()
        {
            string title = GameSingleton<LocalizationManager>.Instance.GetText(_DESCRIPTION_MODAL_TITLE_KEY);
            string text = GameSingleton<LocalizationManager>.Instance.GetText(_DESCRIPTION_MODAL_TEXT_KEY);
            var image = TeldaRel.Singleton<Mana.Resource.ResourceManager>.Instance.LoadLocalizedSprite(Mana.Resource.ResourceManager.TextureType.Tutorial, "thumb_" + _DESCRIPTION_MODAL_IMAGE_ID);

            // Spawns the modal from the prefab cached by ShowNextBattleResultModal, under the
            // cached transform.
            var modalWindow = CommonUITools.SpawnPrefab<DescriptionModalWindow>(_resultPrefab, _baseTransform, true);
            modalWindow.Show(title, text, image);

            return modalWindow.OnFinishedAsObservable;
        }
    }
}
