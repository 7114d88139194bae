/*
 * Highlights the places a dragged card can be dropped and tracks which one the drag is hovering
 * over. ShowCandidates replaces the candidate list with the one TargetCandidateFinder gives for
 * the card's type and target type. OnCandidateTargeted focuses the first hovered entry that is in
 * that list, and ClearAllCandidates removes the focus and hides everything. ShowCandidates and
 * OnCandidateTargeted do nothing for an unusable droppable.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Battle.Helper;
using Mana.Model.Battle;
using Mana.Model.Card;
using Mana.Model.Battle.Skill;

namespace Mana.GameComponent.Battle
{
    public class ShowDropTargetCandidateHelper
    {
        BattleUI _battleUI;

        List<ITargetCandidate> _currentCandidateList = new List<ITargetCandidate>();
        /// <summary>
        /// At most one candidate is focused at a time; the field is null when nothing is focused.
        /// </summary>
        ITargetCandidate _selectedTargetCandidate;

        public ShowDropTargetCandidateHelper(BattleUI battleUI)
        {
            _battleUI = battleUI;
        }

        /// <summary>
        /// ドラッグして候補に入った、候補以外を選択した時のみTrueを返す
        /// </summary>
        /// <returns>true:選択除外</returns>
        public bool OnCandidateTargeted(IDroppable droppableObject, List<ITargetCandidate> candidateTargetList)
        {
            if (!droppableObject.IsUsable)
            {
                return false;
            }

            // The drag is still over the already focused candidate, so nothing changes and false
            // is returned. True therefore marks only a new focus.
            if (candidateTargetList.Contains(_selectedTargetCandidate))
            {
                return false;
            }

            // Leaving all candidates removes the current focus.
            if (candidateTargetList.Count == 0)
            {
                _UnFocusTargetCandidate();
            }

            // 候補が重なっている場合は、先頭の候補を優先する
            foreach (var candidate in candidateTargetList)
            {
                // Unfocusing on each pass drops an earlier focus even when no listed entry
                // qualifies. Null entries and entries not currently shown are skipped.
                _UnFocusTargetCandidate();
                if (candidate == null)
                {
                    continue;
                }
                if (!_currentCandidateList.Contains(candidate))
                {
                    continue;
                }
                // Example: hovering over overlapping candidates [A, B], both shown, focuses A and
                // returns true.
                _selectedTargetCandidate = candidate;
                _selectedTargetCandidate.FocusTargetCandidate();
                return true;
            }

            return false;
        }

        /// <summary>
        /// ターゲット候補の表示
        /// </summary>
        public void ShowCandidates(IDroppable droppableObject, BattleInfo battleInfo)
        {
            if (droppableObject.IsUsable)
            {
                ClearAllCandidates();
                _currentCandidateList = TargetCandidateFinder.GetTargetCandidateList(droppableObject.GetCardType(), droppableObject.GetTargetType(), battleInfo, _battleUI);
                _currentCandidateList.ForEach(candidate =>
                {
                    candidate.ShowTargetCandidate();
                });
            }
        }

        /// <summary>
        /// ターゲット候補の非表示
        /// </summary>
        public void ClearAllCandidates()
        {
            _UnFocusTargetCandidate();
            _currentCandidateList.ForEach(candidate =>
            {
                candidate.HideTargetCandidate();
            });
            _currentCandidateList.Clear();
        }

        void _UnFocusTargetCandidate()
        {
            if (_selectedTargetCandidate != null)
            {
                _selectedTargetCandidate.UnfocusTargetCandidate();
                _selectedTargetCandidate = null;
            }
        }
    }
}
