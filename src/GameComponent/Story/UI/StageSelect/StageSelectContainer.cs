/*
 * Manages a pool of stage rows under one parent for the stage select screen. Initialize sets up
 * the eyecatch and pre-spawns as many battle and scenario rows as the subclass asks for. Show
 * records the world and episode and frees the rows in use. It then takes a row per stage in list
 * order, spawning one if none is free, and shows the eyecatch. When the eyecatch finishes, Show
 * enables the extra content and reveals the rows one after another. _currentStageList holds the
 * rows in use; a pooled row is free while it is absent from that list.
 */
using System;
using System.Collections.Generic;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Story.UI.Common;
using Mana.Library;
using Mana.Library.Animation;
using Mana.Model.Story;
using UnityEngine;

namespace Mana.GameComponent.Story.UI.StageSelect {
    ////////////////////////////////////////////////////////////////////////////////
    // StageSelectContainer
    //   stage select screen container
    //
    public abstract class StageSelectContainer : GameBehaviour {
        //////////////////////////////////////////////////////////////////////
        // serialized fields
        [SerializeField] private GameObject _battleStageListBasePrefab;
        [SerializeField] private GameObject _scenarioStageListBasePrefab;
        [SerializeField] private Transform  _stageListParentTransform;
        [SerializeField] protected Eyecatch _eyecatch;
        /// <summary>
        /// Extra content objects, turned on after the eyecatch has shown and turned off in Hide.
        /// </summary>
        [SerializeField] protected List<GameObject> _stageContentList;
        [SerializeField] protected CanvasGroup      _canvasGroup;

        //////////////////////////////////////////////////////////////////////
        // public fields
        public event Action<StoryStage, StoryWorld, StoryEpisode> onStageClicked = (a, b, c) => {};
        public event Action<StoryStage> onStageDetailClicked = (a) => {};

        //////////////////////////////////////////////////////////////////////
        // private fields
        private List<StageListBase> _allBattleStageList = new List<StageListBase>();
        private List<StageListBase> _allScenarioStageList = new List<StageListBase>();

        /// <summary>
        /// Rows in use, in display order; this order drives the one-by-one reveal in _ShowStageView
        /// and the set hidden by _HideStageViewList.
        /// </summary>
        private List<StageListBase> _currentStageList = new List<StageListBase>();

        private StoryEpisode _selectedEpisode;
        private StoryWorld _selectedWorld;

        //////////////////////////////////////////////////////////////////////
        // public method
        public void Initialize() {
            _eyecatch.Initialize();

            _PreloadStageView(StageType.Battle, GetPreloadBattleStageNum());
            _PreloadStageView(StageType.Scenario, GetPreloadScenarioStageNum());
        }

        public void Show(
            List<StoryStage> stageList, StoryWorld world, StoryEpisode episode,
            bool isAnimation, Action callback
        ) {
            _selectedEpisode = episode;
            _selectedWorld = world;
            _eyecatch.SyncHeader(_selectedEpisode, _selectedWorld);

            // Reset before deploy so rows from the previous list return to the pool; otherwise
            // none would be reused and every Show would spawn new rows.
            _ResetStageView();
            _DeployStageView(stageList);

            CachedGameObject.SetActive(true);
            _eyecatch.Show(isAnimation, () => {
                _stageContentList.ForEach((content) => content.SetActive(true));

                _ShowStageView(callback);
            });
        }

        public void Hide() {
            CachedGameObject.SetActive(false);
            _eyecatch.CachedGameObject.SetActive(false);
            _stageContentList.ForEach((content) => content.SetActive(false));
        }

        //////////////////////////////////////////////////////////////////////
        // protected method
        public abstract int GetPreloadBattleStageNum();
        public abstract int GetPreloadScenarioStageNum();

        //////////////////////////////////////////////////////////////////////
        // private method
        private void _PreloadStageView(StageType stageType, int num) {
            for(int i = 0; i < num; ++i) {
                // _GetOrCreateStageListBase also appends each row to _currentStageList, so
                // preloaded rows count as in use until Show resets the list. Without that, the
                // free-row lookup would return the same row each iteration and only one row would
                // be spawned.
                var listBase = _GetOrCreateStageListBase(stageType);
                listBase.CachedGameObject.SetActive(false);
            }
        }

        private void _DeployStageView(List<StoryStage> stageList) {
            for(int i = 0; i < stageList.Count; ++i) {
                StoryStage story = stageList[i];

                StageListBase stageListBase = _GetOrCreateStageListBase(story.StageModel.StageType);

                // Sibling index i keeps the on-screen order equal to the stage list order even
                // when reused rows sit elsewhere under the parent; a reused row at sibling 4 moves
                // to 0 when it serves the first stage.
                stageListBase.CachedTransform.SetSiblingIndex(i);
                // SetStage leaves the row inactive and transparent; it appears only when
                // _ShowStageView reaches it.
                stageListBase.SetStage(story);
            }
        }

        /// <summary>
        /// Reveals rows one at a time by recursing through each row's Show callback. With three
        /// rows, index 0 shows and its callback calls index 1, then 2. At index 3 the index equals
        /// Count and the final callback runs. An empty list runs the callback at once.
        /// </summary>
        protected void _ShowStageView(Action callback, int index = 0) {
            if (index >= _currentStageList.Count) {
                CallbackUtil.Run(callback);
                return;
            }

            StageListBase stageListBase = _currentStageList[index];
            stageListBase.Show(() => { 
                _ShowStageView(callback, index + 1);
            });
        }

        protected void _HideStageViewList(Action callback) {
            if (_currentStageList.Count == 0) {
                CallbackUtil.Run(callback);
                return;
            }

            // Unlike showing, all rows start hiding together; the counter runs the callback only
            // after the last Hide callback returns, e.g. after the third completion with three
            // rows.
            int currentNum = 0;
            _currentStageList.ForEach((stage) => 
                stage.Hide(() => {
                    ++currentNum;
                    if (currentNum == _currentStageList.Count) {
                        CallbackUtil.Run(callback);
                    }
                })
            );
        }

        private void _ResetStageView() {
            // Only hides and releases rows; no objects are destroyed, and inactive pooled rows stay
            // under the parent.
            _currentStageList.ForEach((listBase) => listBase.CachedGameObject.SetActive(false));
            _currentStageList.Clear();
        }

        /// <summary>
        /// Reuses a free pooled row of the type or spawns one from the type's prefab; either way
        /// the row is marked in use by appending it to _currentStageList.
        /// </summary>
        private StageListBase _GetOrCreateStageListBase(StageType stageType) { 
            StageListBase listBase = _GetAvailableStageBase(stageType);
            if (listBase == null) {
                var prefab = _GetStagePrefab(stageType);
                listBase =
                    CommonUITools.SpawnPrefab<StageListBase>(prefab, _stageListParentTransform, worldPositionStays: true);

                // Handlers are attached only when a row is spawned, so reused rows are not
                // subscribed twice; the lambda reads _selectedWorld and _selectedEpisode at click
                // time, giving the values from the latest Show.
                listBase.onStageClicked += (selectedStage) => onStageClicked(selectedStage, _selectedWorld, _selectedEpisode);
                listBase.onStageDetailClicked += (selectedStage) => onStageDetailClicked(selectedStage);

                _GetAllStageList(stageType).Add(listBase);
            }
            _currentStageList.Add(listBase);
            return listBase;
        }

        private StageListBase _GetAvailableStageBase(StageType stageType) {
            var listBaseList = _GetAllStageList(stageType);
            foreach (StageListBase listBase in listBaseList) {
                // Contains is a linear search, so finding a free row scans the rows in use once
                // per pooled row.
                if (!_currentStageList.Contains(listBase)) {
                    return listBase;
                }
            }
            return null;
        }

        private GameObject _GetStagePrefab(StageType stageType) {
            switch (stageType) {
            case StageType.Battle: return _battleStageListBasePrefab;
            case StageType.Scenario: return _scenarioStageListBasePrefab;
            // Stage types other than Battle and Scenario have no prefab or pool here.
            default: return null;
            }
        }

        private List<StageListBase> _GetAllStageList(StageType stageType) {
            switch (stageType) {
            case StageType.Battle: return _allBattleStageList;
            case StageType.Scenario: return _allScenarioStageList;
            default: return null;
            }
        }
    }
}
