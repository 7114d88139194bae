/*
 * Runs scripted tutorial sequences on top of a screen. Initialize turns a flat list of animation
 * rows into trigger groups and builds each view part once. ShowTutorial then picks the first group
 * whose trigger matches and plays its rows in order, one row at a time. Each row shows a
 * background and fills up to three part slots. The row moves on when a part reports its end, when
 * the background is clicked, or through the back key. When the rows run out, the slots and
 * background are closed and the caller's callback runs. The active group, the row index, the slot
 * array and the background type are shared by all of these steps.
 */
namespace Mana.GameComponent.Common.Controller
{
    using TeldaRel;
    using Mana.Framework.GameComponent;
    using Mana.GameComponent.Common.Sound;
    using Mana.GameComponent.Common.UI;
    using Mana.GameComponent.Common.UI.BackKey;
    using Mana.GameComponent.Common.UI.Tutorial;
    using Mana.GameComponent.Common.UI.Tutorial.ViewParts;
    using Mana.GameComponent.Common.UI.TouchGuard;
    using Mana.Library;
    using Mana.Model.MasterData;
    using Mana.Model.Tutorial;
    using Mana.Resource;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class CommonTutorialController : GameBehaviour
    {
        // チュートリアルログ用の出力に利用.
        private uint _TUTORIAL_LOG_ANIMATION_ID = 9001001;

        [SerializeField]
        protected Transform _tutorialContainerBase;

        [SerializeField]
        protected GameObject _tutorialContainerPrefab;

        /// <summary>
        /// Maps an action type to the name of the prefab it loads. The two notice types share one
        /// prefab but still get separate instances, because parts are stored per action type. None,
        /// ChangeText and CloseActiveParts have no entry, so no parts are ever built for them.
        /// </summary>
        protected Dictionary<TutorialViewActionType, string> _prefabDictionary = new Dictionary<TutorialViewActionType, string>
        {
            { TutorialViewActionType.ShowTextParts,             "TutorialTextParts" },
            { TutorialViewActionType.ShowNaviTextParts,         "TutorialNaviTextParts" },
            { TutorialViewActionType.ShowModalParts,            "TutorialModalParts" },
            { TutorialViewActionType.ShowNoticeParts,           "TutorialNoticeParts" },
            { TutorialViewActionType.ShowSupportNoticeParts,    "TutorialNoticeParts" },
            { TutorialViewActionType.ShowNoticeInductionParts,  "TutorialNoticeInductionParts" },
            { TutorialViewActionType.ShowTapParts,              "TutorialTapParts" },
            { TutorialViewActionType.ShowHandCardDragParts,     "TutorialHandCardDragParts" },
            { TutorialViewActionType.ShowUnitDragParts,         "TutorialUnitDragParts" },
            { TutorialViewActionType.ShowHandCardGurdianDragParts, "TutorialHandCardGuardianDragParts" }
        };

        protected TutorialBase _tutorialBase;

        /// <summary>
        /// Holds one spawned part per action type, built during deployment and reused by every
        /// group.
        /// </summary>
        protected Dictionary<TutorialViewActionType, AbstractTutorialParts> _tutorialPartsDictionary = new Dictionary<TutorialViewActionType, AbstractTutorialParts>();

        /// <summary>
        /// Slots 0 to 2 match ViewActionType1 to ViewActionType3 of a row and hold the part each
        /// slot currently shows.
        /// </summary>
        protected AbstractTutorialParts[] _currentTutorialPartsArray = new AbstractTutorialParts[3];

        protected TutorialGroup _currentActiveGroup;

        protected int _currentAnimationIndex;

        /// <summary>
        /// Fed back into ShowBackground on every row, so each row's background is chosen knowing
        /// the previous one.
        /// </summary>
        protected TutorialBackgroundType _currentBackgroundType = TutorialBackgroundType.BlackWithClickNext;

        /// <summary>
        /// Belongs to the group now playing. It runs when that group ends, or early when another
        /// ShowTutorial call starts a new group.
        /// </summary>
        protected Action _endTriggerCallback;

        /// <summary>
        /// The back key registration for the current row. It is removed before the row advances, so
        /// a stale entry cannot advance it a second time.
        /// </summary>
        private uint _backKeySeqId;

        private List<TutorialGroup> _tutorialGroupList = new List<TutorialGroup>();

        public bool IsTutorialDisplaying { get; private set; }

        public void Initialize(List<TutorialBattleAnimationModel> tutorialAnimationList)
        {
            // Does nothing for a null or empty list, so ShowTutorial later finds no groups and
            // runs its callback at once.
            _DeployTutorialUI(tutorialAnimationList);
        }

        public virtual void ShowTutorial(TutorialEventTrigger eventTrigger, uint triggerParamId = 0, Action callback = null)
        {
            // With no groups deployed, the callback runs at once and nothing is shown.
            if (_tutorialGroupList.Count == 0)
            {
                CallbackUtil.Run(callback);
                return;
            }

            int hitIndex = -1;
            // The first match in deployment order wins, and ParamId 0 acts as a wildcard. For
            // example, with group A (event X, param 0) before group B (X, 5), a call with X and 5
            // plays A. Groups are never removed, so a group can play again.
            for (int i = 0; i < _tutorialGroupList.Count; i++)
            {
                var group = _tutorialGroupList[i];
                if (group.Trigger.EventTrigger == eventTrigger)
                {
                    if (group.Trigger.ParamId == 0 || group.Trigger.ParamId == triggerParamId)
                    {
                        hitIndex = i;
                        break;
                    }
                }
            }

            if (hitIndex >= 0)
            {
                // A group that is still pending gets its callback run before the new one takes its
                // place. Its open parts are not closed here; they are replaced slot by slot as the
                // new rows play.
                CallbackUtil.Run(_endTriggerCallback);
                _endTriggerCallback = callback;

                _currentActiveGroup = _tutorialGroupList[hitIndex];
                // Restarts from row 0 of the chosen group.
                _PlayTutorialAnimation(0);
            }
            else
            {
                CallbackUtil.Run(callback);
            }
        }

        protected void _DeployTutorialUI(List<TutorialBattleAnimationModel> tutorialBattleAnimationList)
        {
            if (ListUtil.IsNullOrEmpty(tutorialBattleAnimationList))
            {
                return;
            }

            // The container is activated only when there is something to deploy.
            _tutorialContainerBase.gameObject.SetActive(true);

            // The base is spawned and hooked to background clicks only once, so a second call
            // reuses it.
            if (_tutorialBase == null)
            {
                _tutorialBase = CommonUITools.SpawnPrefab<TutorialBase>(_tutorialContainerPrefab, _tutorialContainerBase, true);
                _tutorialBase.onBackgroundClicked += _ClickBackground;
                _tutorialBase.Initialize();
                _tutorialBase.CachedGameObject.SetActive(true);
            }

            uint beforeGroupId = 0;
            TutorialGroup group = null;
            foreach (var model in tutorialBattleAnimationList)
            {
                // Parts are built for every row before grouping, and each action type is built
                // only once.
                _CreateAndSetTutorailParts(model.ViewActionType1);
                _CreateAndSetTutorailParts(model.ViewActionType2);
                _CreateAndSetTutorailParts(model.ViewActionType3);

                // A new group starts whenever GroupId differs from the previous row, so only
                // neighbouring rows are merged. For example, ids 1,1,2,1 give three groups of 2, 1
                // and 1 rows. Each group takes its trigger from its first row.
                if (beforeGroupId != model.GroupId)
                {
                    beforeGroupId = model.GroupId;

                    var trigger = new TutorialTrigger(model.BattleTrigger, model.TriggerTurnNum, model.TriggerParamId);
                    group = new TutorialGroup(trigger);
                    _AddTutorialGroup(group);
                }

                group.AddAnimationModel(model);
            }
        }

        protected virtual void _AddTutorialGroup(TutorialGroup group)
        {
            // Virtual, so a subclass can filter or reorder groups. ShowTutorial matches against
            // the list in the order it is built here.
            _tutorialGroupList.Add(group);
        }

        protected void _ClickBackground()
        {
            // Removed first because the back key registration points back at this method.
            GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeqId);

            // 背景表示が中断して、触っただけで呼び出された場合は、画面にかかっているタッチガードだけ外して戻す.
            if (_currentBackgroundType != TutorialBackgroundType.BlackWithClickNext)
            {
                GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);

                // BackKeyの再処理は、このAnimeの終了時か、TouchGuardの解除を待てばいいので、ここで登録しなおしておく.
                _backKeySeqId = GameSingleton<BackKeyManager>.Instance.PushBackKey(_ClickBackground, true);
                return;
            }

            Singleton<GameAudioManager>.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "cmn_page_1", false, null);
            // Advances to the next row the same way a part does when it finishes.
            _EndTutorialParts();
        }

        protected void _CreateAndSetTutorailParts(TutorialViewActionType actionType)
        {
            // Unmapped types and types already built are skipped, which keeps one instance per
            // type.
            if (!_prefabDictionary.ContainsKey(actionType) || _tutorialPartsDictionary.ContainsKey(actionType))
            {
                return;
            }

            var name = _prefabDictionary[actionType];
            var prefab = Singleton<ResourceManager>.Instance.LoadPrefab(ResourceManager.PrefabType.TutorialParts, name, false);

            // Spawned under the base's parts transform and kept hidden until a row opens it. Its
            // end event advances the group.
            var parts = CommonUITools.SpawnPrefab<AbstractTutorialParts>(prefab, _tutorialBase.GetPartsBaseTransform(), true);
            parts.CachedGameObject.SetActive(false);
            parts.onTutorialPartsEnd += _EndTutorialParts;

            _tutorialPartsDictionary.Add(actionType, parts);
        }

        protected void _EndTutorialParts()
        {
            GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeqId);
            // The pre-increment moves to the next row. Once past the last row, the group ends.
            _PlayTutorialAnimation(++_currentAnimationIndex);
        }

        protected void _PlayTutorialAnimation(int currentAnimationIndex)
        {
            // With no active group, a late end event or click after the group has finished does
            // nothing.
            if (_currentActiveGroup == null)
            {
                return;
            }

            // Any touch guard is cleared before each row or group end, so a guard from the
            // previous row never carries over.
            GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);

            _currentAnimationIndex = currentAnimationIndex;
            if (_currentAnimationIndex >= _currentActiveGroup.AnimationList.Count)
            {
                _EndTutorialGroup();
                return;
            }

            var model = _currentActiveGroup.AnimationList[_currentAnimationIndex];
            _PlayTutorialAnimation(model);
        }

        protected virtual void _PlayTutorialAnimation(TutorialBattleAnimationModel model)
        {
            IsTutorialDisplaying = true;

            // Registered anew for every row because advancing removes the previous registration.
            _backKeySeqId = GameSingleton<BackKeyManager>.Instance.PushBackKey(_ClickBackground, true);
            // Runs before the parts, so hasBackground in _ShowTutorialParts reads this row's
            // background, not the previous one.
            _currentBackgroundType = _tutorialBase.ShowBackground(model.BackgroundType, _currentBackgroundType);

            bool outputTutorialLog = _TUTORIAL_LOG_ANIMATION_ID == model.AnimationId;
            // 上から順.
            _ShowTutorialParts(0, model.ViewActionType1, model.ViewPositionText1, model.ViewImageId1, model.ViewMainText1, model.ViewSubText1, outputTutorialLog);
            _ShowTutorialParts(1, model.ViewActionType2, model.ViewPositionText2, model.ViewImageId2, model.ViewMainText2, model.ViewSubText2, outputTutorialLog);
            _ShowTutorialParts(2, model.ViewActionType3, model.ViewPositionText3, model.ViewImageId3, model.ViewMainText3, model.ViewSubText3, outputTutorialLog);

            if (!string.IsNullOrEmpty(model.VoiceName))
            {
                Singleton<GameAudioManager>.Instance.PlayVoice(GameAudioManager.BankType.VOICE_Common, model.VoiceName, (Action<TeldaRel.DeAL.PlayCompletedAudioNotice>)null);
            }
        }

        private void _ShowTutorialParts(int index, TutorialViewActionType viewActionType, string positionText, uint imageId, string mainText, string subText, bool outputTutorialLog)
        {
            // A None slot leaves whatever part that slot already shows open.
            if (viewActionType == TutorialViewActionType.None)
            {
                return;
            }

            // Every action except ChangeText closes the part in this slot first, so each slot
            // shows at most one part.
            if (!_IsContinuousAction(viewActionType))
            {
                AbstractTutorialParts parts = _currentTutorialPartsArray[index];
                if (parts != null)
                {
                    parts.Close();
                    _currentTutorialPartsArray[index] = null;
                }
            }

            AbstractTutorialParts partsInner = null;
            bool hasBackground = _HasBackground(_currentBackgroundType);
            switch (viewActionType)
            {
                case TutorialViewActionType.ShowTextParts:
                    // 現状CommonControllerではTextPartsを利用する用途はないけど、一応.
                    var textParts = (TutorialTextParts)_tutorialPartsDictionary[viewActionType];
                    textParts.Open(mainText, positionText);
                    partsInner = textParts;
                    break;

                case TutorialViewActionType.ShowNaviTextParts:
                    var naviTextParts = (TutorialNaviTextParts)_tutorialPartsDictionary[viewActionType];
                    naviTextParts.Open(mainText, positionText, imageId);
                    partsInner = naviTextParts;

                    break;
                case TutorialViewActionType.ShowModalParts:
                    var modalParts = (TutorialModalParts)_tutorialPartsDictionary[viewActionType];
                    modalParts.Open(imageId, subText, mainText, outputTutorialLog);
                    partsInner = modalParts;
                    break;
                case TutorialViewActionType.ShowNoticeParts:
                case TutorialViewActionType.ShowSupportNoticeParts:
                    var noticeParts = (TutorialNoticeParts)_tutorialPartsDictionary[viewActionType];
                    if (viewActionType == TutorialViewActionType.ShowNoticeParts)
                    {
                        // Only the plain notice is moved to the last sibling, which Unity draws
                        // above the other parts. The support notice keeps its place.
                        noticeParts.CachedTransform.SetAsLastSibling();
                    }
                    noticeParts.Open(positionText, mainText, hasBackground);
                    partsInner = noticeParts;
                    break;
                case TutorialViewActionType.ShowNoticeInductionParts:
                    var noticeInductionParts = (TutorialNoticeInductionParts)_tutorialPartsDictionary[viewActionType];
                    noticeInductionParts.Open(positionText, hasBackground);
                    partsInner = noticeInductionParts;
                    break;
                case TutorialViewActionType.ShowTapParts:
                    var tapParts = (TutorialTapParts)_tutorialPartsDictionary[viewActionType];
                    tapParts.Open(positionText, hasBackground);
                    partsInner = tapParts;
                    break;

                case TutorialViewActionType.ShowHandCardDragParts:
                    var handCardDragParts = (TutorialHandCardDragParts)_tutorialPartsDictionary[viewActionType];
                    handCardDragParts.Open(positionText, hasBackground);
                    partsInner = handCardDragParts;
                    break;
                case TutorialViewActionType.ShowUnitDragParts:
                    var unitDragParts = (TutorialUnitDragParts)_tutorialPartsDictionary[viewActionType];
                    unitDragParts.Open(positionText, hasBackground);
                    partsInner = unitDragParts;
                    break;
                case TutorialViewActionType.ShowHandCardGurdianDragParts:
                    var handCardGurdianDragParts = (TutorialHandCardGuardianDragParts)_tutorialPartsDictionary[viewActionType];
                    handCardGurdianDragParts.Open(hasBackground);
                    partsInner = handCardGurdianDragParts;
                    break;
                case TutorialViewActionType.ChangeText:
                    // Reuses the part already in this slot instead of the dictionary, and expects
                    // it to be text parts.
                    var changeTextParts = (TutorialTextParts)_currentTutorialPartsArray[index];
                    changeTextParts.ChangeContents(mainText, imageId);
                    break;
                case TutorialViewActionType.CloseActiveParts:
                    // Only slot 0 advances the row. In slots 1 and 2 this action just closes that
                    // slot's part.
                    if (index == 0)
                    {
                        _EndTutorialParts();
                    }
                    break;
            }

            // ChangeText and CloseActiveParts leave partsInner null, so the slot keeps the updated
            // part or stays empty.
            if (partsInner != null)
            {
                _currentTutorialPartsArray[index] = partsInner;
            }
        }

        private bool _HasBackground(TutorialBackgroundType backgroundType)
        {
            // Only the two black backgrounds count as a background. The parts are told whether one
            // is shown.
            switch (backgroundType)
            {
                case TutorialBackgroundType.BlackWithClickNext:
                case TutorialBackgroundType.BlackWithNoClick:
                    return true;

                default:
                    return false;
            }
        }

        protected bool _IsContinuousAction(TutorialViewActionType actionType)
        {
            // ChangeText is the only action that keeps the slot's current part open.
            return actionType == TutorialViewActionType.ChangeText;
        }

        protected void _EndTutorialGroup()
        {
            // Closes all three slots, not only those the last row used.
            for (int i = 0; i < _currentTutorialPartsArray.Length; i++)
            {
                AbstractTutorialParts parts = _currentTutorialPartsArray[i];
                if (parts != null)
                {
                    parts.Close();
                    _currentTutorialPartsArray[i] = null;
                }
            }

            _tutorialBase.CloseCurrentBackground();
            _currentActiveGroup = null;

            // The callback is cleared before running so a later ShowTutorial or group end cannot
            // invoke it twice.
            var endCallback = _endTriggerCallback;
            _endTriggerCallback = null;
            CallbackUtil.Run(endCallback);

            // Cleared only after the callback has run, so the callback still sees the tutorial as
            // displaying.
            IsTutorialDisplaying = false;
        }

        protected class TutorialTrigger
        {
            public TutorialTrigger(TutorialEventTrigger trigger, int turnNum, uint paramId)
            {
                EventTrigger = trigger;
                TurnNum = turnNum;
                ParamId = paramId;
            }

            public TutorialEventTrigger EventTrigger { get; private set; }
            /// <summary>
            /// Stored from the row's TriggerTurnNum, but ShowTutorial matches only on EventTrigger
            /// and ParamId.
            /// </summary>
            public int TurnNum { get; private set; }
            public uint ParamId { get; private set; }
        }

        protected class TutorialGroup
        {
            public TutorialGroup(TutorialTrigger trigger)
            {
                Trigger = trigger;
                AnimationList = new List<TutorialBattleAnimationModel>();
            }

            public TutorialTrigger Trigger { get; private set; }

            /// <summary>
            /// Rows in the order they appeared in the deployed list. Playback goes through them by
            /// index.
            /// </summary>
            public List<TutorialBattleAnimationModel> AnimationList { get; private set; }

            public void AddAnimationModel(TutorialBattleAnimationModel animationModel)
            {
                AnimationList.Add(animationModel);
            }
        }
    }
}
