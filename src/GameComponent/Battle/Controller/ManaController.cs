/*
 * Drives the self player's mana crystal grid and both players' mana number texts during a battle.
 * Initialize spawns Config.MAX_MANA boxes and crystals, and the crystal list order is the slot
 * order that every later Skip/Take index refers to. Refresh, use and max-mana changes each run as
 * one tracked coroutine. The coroutine starts crystal animations whose callbacks count
 * completions, and its finish callback sets CurrentState back to Idle. While the state is Playing,
 * highlight and lowlight calls are ignored, and _StopBeforeAnimation cancels the coroutine and
 * forces Idle. Only the self user has a grid, so crystal calls for any other id do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.Battle.UI.ManaCost;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Common.UI;
using Mana.Model;
using Mana.Model.Battle;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Battle.Controller
{
    public class ManaController : GameBehaviour
    {
        /// <summary>
        /// Playing lasts from _StartNewAnimation until a coroutine's finish callback or the next
        /// _StopBeforeAnimation.
        /// </summary>
        public enum AnimationState
        {
            Idle,
            Playing
        }

        [SerializeField]
        ManaGridContainer _manaGridContainer;
        [SerializeField]
        ManaIconContainer _selfManaIconContainer;
        [SerializeField]
        ManaIconContainer _opponentManaIconContainer;

        [SerializeField]
        GameObject _manaBoxPrefab;
        [SerializeField]
        GameObject _manaCrystalPrefab;
        [SerializeField]
        GridLayoutGroup _selfManaBoxGrid;
        [SerializeField]
        GridLayoutGroup _selfManaCrystalGrid;
        [SerializeField]
        Text _selfManaText;
        [SerializeField]
        Text _selfNegativeManaText;
        [SerializeField]
        Text _selfMaxManaText;
        [SerializeField]
        Text _opponentManaText;
        [SerializeField]
        Text _opponentMaxManaText;

        [SerializeField]
        float _refreshAnimationDuration;
        [SerializeField]
        float _useAnimationDuration;

        /// <summary>
        /// One crystal per mana slot, index 0 first; filled only by Initialize.
        /// </summary>
        List<ManaCrystal> _manaCrystalList = new List<ManaCrystal>();
        /// <summary>
        /// Holds the running animation so that it can be stopped; null when none is tracked.
        /// </summary>
        IEnumerator _animationCoroutine = null;
        BattleInfo _battleInfo;

        public AnimationState CurrentState { get; private set; }

        public void Initialize(BattleInfo battleInfo)
        {
            _battleInfo = battleInfo;
            _animationCoroutine = null;
            CurrentState = AnimationState.Idle;
            // Boxes and crystals go into separate grids, one of each per slot.
            for(var i = 0; i < Config.MAX_MANA; i++)
            {
                _AddManaBox(_selfManaBoxGrid);
                _manaCrystalList.Add(_AddManaCrystal(_selfManaCrystalGrid));
            }
        }

        /// <summary>
        /// Stopping the coroutine skips its finish callback, so the state is reset here; otherwise
        /// it would stay Playing and block the highlight calls.
        /// </summary>
        void _StopBeforeAnimation()
        {
            if (_animationCoroutine != null)
            {
                StopCoroutine(_animationCoroutine);
                _animationCoroutine = null;
            }
            CurrentState = AnimationState.Idle;
        }

        void _StartNewAnimation()
        {
            // Any running animation is cancelled before the new one is marked Playing, so at most
            // one coroutine is tracked.
            _StopBeforeAnimation();
            CurrentState = AnimationState.Playing;
        }

        public void TurnStart(bool isSelfTurn)
        {
            if (isSelfTurn)
            {
                _StopBeforeAnimation();
                // Cancels any animation still running before the grid is shown.
                _manaGridContainer.Show();
            }
        }

        public void TurnEnd(bool isSelfTurn, int maxMana)
        {
            if(isSelfTurn)
            {
                // Example: maxMana 5 with Config.MAX_MANA 10 gives overManaIndex 6, and the
                // crystals at indices 6 to 9 hide their frames.
                var overManaIndex = maxMana + 1;
                if (Config.MAX_MANA > overManaIndex)
                {
                    _manaCrystalList
                        .Skip(overManaIndex).Take(Config.MAX_MANA - overManaIndex).ToList()
                        .ForEach(manaCrystal => manaCrystal.HideManaFrame());
                }

                _StopBeforeAnimation();
                _manaGridContainer.Hide();
            }
        }

        public void HighlightPositiveMana(uint userId, int highlightNum)
        {
            if (highlightNum <= 0) return;
            if (CurrentState == AnimationState.Playing) return;
            if (_HasGrid(userId))
            {
                _StopBeforeAnimation();
                // Reverse then Take picks the last usable crystals in slot order: with usable
                // crystals at 0 to 4 and highlightNum 2, those at 4 and 3 are highlighted.
                _manaCrystalList
                    .Where(manaCrystal => manaCrystal.CanUseMana())
                    .Reverse().Take(highlightNum).ToList()
                    .ForEach(manaCrystal => manaCrystal.HighlightPositiveMana());
            }
        }
        public void HighlightAllNegativeMana(uint userId)
        {
            if (CurrentState == AnimationState.Playing) return;
            if (_HasGrid(userId))
            {
                _selfManaText.gameObject.SetActive(false);
                // The negative text carries the same number as the normal one and replaces it
                // while the crystals show the negative highlight; LowlightManaAll swaps them back.
                _selfNegativeManaText.gameObject.SetActive(true);
                _StopBeforeAnimation();
                _manaCrystalList
                    .Where(manaCrystal => manaCrystal.CanUseMana())
                    .ToList()
                    .ForEach(manaCrystal => manaCrystal.HighlightNegativeMana());
            }
        }
        public void LowlightManaAll(uint userId)
        {
            if (CurrentState == AnimationState.Playing) return;
            if (_HasGrid(userId))
            {
                _selfManaText.gameObject.SetActive(true);
                _selfNegativeManaText.gameObject.SetActive(false);
                _StopBeforeAnimation();
                _LowlightManaAll();
            }
        }
        void _LowlightManaAll()
        {
            foreach (var manaCrystal in _manaCrystalList)
            {
                manaCrystal.LowlightMana();
            }
        }

        // ターン開始時に使用する
        public ManaCrystal GetNextInitManaCrystal(uint userId)
        {
            if (_HasGrid(userId))
            {
                // Null when no crystal is still in its init state, or when the id is not the self
                // user.
                return _manaCrystalList.FirstOrDefault(a => a.IsInit());
            }
            return null;
        }

        public void AddMaxManaAnimation(uint userId, int afterMaxMana)
        {
            if (!_HasGrid(userId)) return;
            SetSelfMaxMana(afterMaxMana);
        }

        public void SetSelfMaxMana(int maxMana)
        {
            // Counts crystals no longer in init state and treats that many at the front of the
            // list as already created. For example, 3 such crystals and maxMana 5 select the
            // crystals at 3 and 4. When maxMana is not above the count, the list is empty, the
            // coroutine runs its finish callback inside StartCoroutine, and the state returns to
            // Idle at once.
            var beforeMaxMana = _manaCrystalList.Count(a => !a.IsInit());
            var createCountMana = _manaCrystalList.Skip(beforeMaxMana).Take(maxMana - beforeMaxMana).ToList();

            _StartNewAnimation();
            _animationCoroutine = _CreateMaxManaAnimation(
                createCountMana,
                () =>
                {
                    CurrentState = AnimationState.Idle;
                }
            );
            StartCoroutine(_animationCoroutine);
        }

        public void GrantManaAnimation(uint userId, int afterMana)
        {
            if (!_HasGrid(userId)) return;
            SetSelfMana(afterMana);
        }

        public void SetSelfMana(int toMana)
        {
            // toMana is clamped to the slot count before the range is worked out.
            toMana = Mathf.Min(toMana,Config.MAX_MANA);
            // Crystals that can't be filled and aren't in init state are counted as already full,
            // and the refresh starts after them. Example: 2 such crystals and toMana 5 refresh the
            // crystals at 2, 3 and 4, one every _refreshAnimationDuration seconds.
            var beforeRefreshNum = _manaCrystalList.Count(a => !a.CanFillMana() && !a.IsInit());
            var refreshMana = _manaCrystalList.Skip(beforeRefreshNum).Take(toMana - beforeRefreshNum).ToList();
            _StartNewAnimation();
            _animationCoroutine = _GradualRefreshManaAnimation(
                refreshMana,
                _refreshAnimationDuration,
                () =>
                {
                    CurrentState = AnimationState.Idle;
                }
            );
            StartCoroutine(_animationCoroutine);
        }

        public void UseManaAnimation(uint userId, int beforeMana, int afterMana, int maxMana)
        {
            beforeMana = Mathf.Min(beforeMana, Config.MAX_MANA);
            // Also returns when mana did not go down, so nothing is animated in that case.
            if (!_HasGrid(userId) || afterMana >= beforeMana) return;

            // Crystals are used from the highest slot down: beforeMana 5 and afterMana 2 give
            // slots 4, 3 and 2.
            var useMana = _manaCrystalList.Skip(afterMana).Take(beforeMana - afterMana).Reverse().ToList();
            _StartNewAnimation();
            _animationCoroutine = _GradualUseManaAnimation(
                useMana,
                _useAnimationDuration,
                () =>
                {
                    // 最大マナがバトル前のマナから少なくなった場合
                    if (maxMana < beforeMana)
                    {
                        // Frames are hidden from the larger of maxMana and afterMana up to
                        // beforeMana: maxMana 3, beforeMana 5 and afterMana 2 give maxIndex 3, so
                        // slots 3 and 4 lose their frames after the use animation ends.
                        var maxIndex = maxMana < afterMana ? afterMana : maxMana;
                        var unusedMana = _manaCrystalList.Skip(maxIndex).Take(beforeMana - maxIndex).ToList();// 非アクティブにするマナ
                        unusedMana.ForEach(manaCrystal => manaCrystal.HideManaFrame());
                    }
                    CurrentState = AnimationState.Idle;
                }
            );
            StartCoroutine(_animationCoroutine);
        }

        #region マナアニメ適応後。 ※このメソッドを使う時は適応させなければ行けない箇所のテキスト・アイコン・キューブは変化しない。


        /// <summary>
        /// Sets the texts from the given value without touching crystals or icons; both self texts
        /// get the number so that either one can be shown.
        /// </summary>
        public void UpdateManaTexts(uint userId, int mana)
        {
            if (_battleInfo.IsSelfUser(userId))
            {
                _selfManaText.text = mana.ToString();
                _selfNegativeManaText.text = mana.ToString();
            }
            else
            {
                _opponentManaText.text = mana.ToString();
            }
        }

        public void UpdateMaxManaTexts(uint userId, int maxMana)
        {
            if (_battleInfo.IsSelfUser(userId))
            {
                _selfMaxManaText.text = maxMana.ToString();
            }
            else
            {
                _opponentMaxManaText.text = maxMana.ToString();
            }
        }

        #endregion

        #region マナの値を現在のデータで更新
        /// <summary>
        /// Reads the current values from _battleInfo instead of taking them as arguments.
        /// </summary>
        public void UpdateManaTexts(uint userId)
        {
            if (_battleInfo.IsSelfUser(userId))
            {
                _UpdateSelfManaTexts();
            }
            else
            {
                _UpdateOpponentManaTexts();
            }
        }
        public void UpdateMaxManaTexts(uint userId)
        {
            if (_battleInfo.IsSelfUser(userId))
            {
                _UpdateSelfMaxManaTexts();
            }
            else
            {
                _UpdateOpponentMaxManaTexts();
            }
        }
        public void UpdateAllMana()
        {
            _UpdateSelfManaTexts();
            _UpdateOpponentManaTexts();
            _UpdateSelfMaxManaTexts();
            _UpdateOpponentMaxManaTexts();
        }

        void _UpdateSelfManaTexts()
        {
            _selfManaText.text = _battleInfo.SelfUser.CurrentMana.ToString();
            // Keeps the negative text equal to the normal one, so swapping which text is visible
            // never shows a stale number.
            _selfNegativeManaText.text = _selfManaText.text;
        }
        void _UpdateOpponentManaTexts()
        {
            _opponentManaText.text = _battleInfo.OpponentUser.CurrentMana.ToString();
        }
        void _UpdateSelfMaxManaTexts()
        {
            _selfMaxManaText.text = _battleInfo.SelfUser.MaxMana.ToString();
        }
        void _UpdateOpponentMaxManaTexts()
        {
            _opponentMaxManaText.text = _battleInfo.OpponentUser.MaxMana.ToString();
        }


        #endregion

        IEnumerator _GradualRefreshManaAnimation(List<ManaCrystal> list, float duration, Action onFinishCallback)
        {
            int finishedAnimationCount = 0;
            // The sound plays once per refresh, and only if at least one crystal is refreshed.
            if (list.Count > 0)
            {
                GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "btl_012_recover_mana");
            }
            foreach (var manaCrystal in list)
            {
                manaCrystal.RefreshMana((_manaCrystal) =>
                {
                    finishedAnimationCount++;
                });
                // Starts are staggered by duration; earlier crystal animations may still be
                // running when the loop ends.
                yield return new WaitForSeconds(duration);
            }
            // Waits one frame at a time until every crystal callback has fired; if one never
            // fires, the finish callback is not reached and the state stays Playing until the next
            // stop.
            while (finishedAnimationCount != list.Count)
            {
                yield return null;
            }
            onFinishCallback();
        }
        IEnumerator _GradualUseManaAnimation(List<ManaCrystal> list, float duration, Action onFinishCallback)
        {
            var finishedAnimationCount = 0;
            foreach (var manaCrystal in list)
            {
                manaCrystal.UseMana((_manaCrystal) =>
                {
                    finishedAnimationCount++;
                });
                yield return new WaitForSeconds(duration);
            }
            while (finishedAnimationCount != list.Count)
            {
                yield return null;
            }
            onFinishCallback();
        }
        IEnumerator _CreateMaxManaAnimation(List<ManaCrystal> list, Action onFinishCallback)
        {
            int finishedAnimationCount = 0;
            // Every crystal starts in the same frame with no delay; those still in init state are
            // spawned, and the rest only show their frame again.
            foreach (var manaCrystal in list)
            {
                if (manaCrystal.IsInit())
                {
                    manaCrystal.SpawnMana(() => finishedAnimationCount++);
                }
                else
                {
                    manaCrystal.DispManaFrame(() => finishedAnimationCount++);
                }
            }
            while (finishedAnimationCount != list.Count)
            {
                yield return null;
            }
            onFinishCallback();
        }

        bool _HasGrid(uint userId)
        {
            // Only the self user has a crystal grid.
            return _battleInfo.IsSelfUser(userId);
        }
        public void _AddManaBox(GridLayoutGroup grid)
        {
            _manaBoxPrefab.SpawnPrefab(grid.transform);
        }
        ManaCrystal _AddManaCrystal(GridLayoutGroup grid)
        {
            var manaCrystal = _manaCrystalPrefab.SpawnPrefab<ManaCrystal>(grid.transform, true);
            return manaCrystal;
        }

        public void HideManaView()
        {
            _ChangeManaView(false);
        }

        public void ShowManaView()
        {
            _ChangeManaView(true);
        }

        /// <summary>
        /// Switches the grid and both icon containers together, skipping their animations.
        /// </summary>
        private void _ChangeManaView(bool status)
        {
            if (status)
            {
                _manaGridContainer.ShowWithoutAnimation();
                _selfManaIconContainer.ShowWithoutAnimation();
                _opponentManaIconContainer.ShowWithoutAnimation();
            }
            else
            {
                _manaGridContainer.HideWithoutAnimation();
                _selfManaIconContainer.HideWithoutAnimation();
                _opponentManaIconContainer.HideWithoutAnimation();
            }
        }
    }
}
