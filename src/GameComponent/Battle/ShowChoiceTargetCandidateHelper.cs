/*
 * Tracks which battle elements are offered as targets for a choice-type skill and works out which
 * users and cards fall outside them. UpdateCandidateList hides the previous candidates, then asks
 * TargetCandidateFinder for a new list. ShowCandidates shows that list and starts appealing it,
 * and ClearAllCandidates hides it and stops the appeal. The two GetNonAppeal methods return the
 * entries a candidate list cannot reach. Guardian candidates are matched against user IDs by side,
 * and all other candidates against cards by side and by the field cells their type covers.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Battle.Helper;
using Mana.Model.Battle;
using Mana.Model.Battle.Skill;
using Mana.Model;
using Mana.Model.Card;
using static Mana.Model.Config;
using Mana.Model.Battle.Helper;

namespace Mana.GameComponent.Battle
{
    public class ShowChoiceTargetCandidateHelper
    {
        BattleUI _battleUI;

        /// <summary>
        /// UpdateCandidateList returns this same instance. A later ClearAllCandidates, including
        /// the one that starts the next update, therefore empties the list the caller holds.
        /// </summary>
        List<ITargetCandidate> _currentCandidateList = new List<ITargetCandidate>();

        public ShowChoiceTargetCandidateHelper(BattleUI battleUI)
        {
            _battleUI = battleUI;
        }

        /// <summary>
        /// ターゲット候補者の一覧を取得します
        /// </summary>
        /// <returns>ターゲット候補者の一覧</returns>
        public List<ITargetCandidate> UpdateCandidateList(SkillTarget skillTarget, BattleInfo battleInfo, BattleTargetInfo dropBattleTargetInfo)
        {
            // Hides the old candidates first so none stays highlighted when the new set differs.
            ClearAllCandidates();
            _currentCandidateList = TargetCandidateFinder.GetTargetCandidateList(skillTarget, battleInfo, _battleUI, dropBattleTargetInfo);
            return _currentCandidateList;
        }

        /// <summary>
        /// ターゲット候補の表示
        /// </summary>
        public void ShowCandidates()
        {
            _currentCandidateList.ForEach(candidate =>
            {
                candidate.ShowTargetCandidate();
                candidate.StartAppealCandidate();
            });
        }

        /// <summary>
        /// ターゲット候補の非表示
        /// </summary>
        public void ClearAllCandidates()
        {
            _currentCandidateList.ForEach(candidate =>
            {
                candidate.HideTargetCandidate();
                candidate.StopAppealCandidate();
            });
            _currentCandidateList.Clear();
        }

        /// <summary>
        /// 可能性のないユーザIDリストを返します（今のところ、ガーディアン向け）
        /// </summary>
        /// <returns>可能性のないユーザIDリスト</returns>
        /// <param name="battleInfo">バトル情報</param>
        /// <param name="candidateList">候補リスト</param>
        /// <param name="userIdList">ユーザIDリスト</param>
        public List<uint> GetNonAppealUserIdList(BattleInfo battleInfo, List<ITargetCandidate> candidateList, List<uint> userIdList)
        {
            var guardianCandidateList = candidateList.Where(candidate => candidate.GetType() == TargetCandidateType.Guardian).ToList();
            // With no guardian candidate, every user counts as out of reach, and the input list
            // itself is returned rather than a new list.
            if (guardianCandidateList.Count == 0)
            {
                return userIdList;
            }

            // A guardian candidate covering both sides reaches every user, so nothing is returned.
            if (guardianCandidateList.Any(candidate => candidate.GetSide() == TargetCandidateSide.Both))
            {
                return new List<uint>();
            }

            // Example: with one Self-side guardian candidate and the IDs of the player and one
            // opponent, only the opponent's ID is returned.
            return userIdList.Where(userId => !_IsTargetCandidateUserId(battleInfo, guardianCandidateList, userId)).ToList();
        }

        /// <summary>
        /// A user is reachable when some guardian candidate covers that user's side, as decided by
        /// BattleInfo.IsSelfUser.
        /// </summary>
        bool _IsTargetCandidateUserId(BattleInfo battleInfo, List<ITargetCandidate> guardianCandidateList, uint userId)
        {
            if (battleInfo.IsSelfUser(userId))
            {
                return guardianCandidateList.Any(candidate => candidate.GetSide() == TargetCandidateSide.Self);
            }

            return guardianCandidateList.Any(candidate => candidate.GetSide() == TargetCandidateSide.Opponent);
        }


        /// <summary>
        /// 可能性のないユーザーカードリストを返します（ガーディアン以外）
        /// </summary>
        /// <returns>可能性のないユーザーカードリスト</returns>
        /// <param name="battleInfo">バトル情報</param>
        /// <param name="candidateList">候補リスト</param>
        /// <param name="userCardList">ユーザーカードリスト</param>
        public List<UserCard> GetNonAppealUserCardList(BattleInfo battleInfo, List<ITargetCandidate> candidateList, List<UserCard> userCardList)
        {
            var userCardCandidateList = candidateList.Where(candidate => candidate.GetType() != TargetCandidateType.Guardian).ToList();
            if (userCardCandidateList.Count == 0)
            {
                // With no non-guardian candidate, the input list itself is returned.
                return userCardList;
            }

            // A card stays in the result only if no candidate both covers its owner's side and
            // includes its FieldIndex.
            return userCardList.Where(userCard => !_IsTargetCandidateUserCard(battleInfo, userCardCandidateList, userCard)).ToList();
        }

        bool _IsTargetCandidateUserCard(BattleInfo battleInfo, List<ITargetCandidate> userCardCandidateList, UserCard userCard)
        {
            return userCardCandidateList.Any(candidate =>
            {
                if (!_IsTargetSideUserCard(battleInfo, candidate.GetSide(), userCard))
                {
                    return false;
                }

                // Example: a Column candidate with index 1 yields the field indices of column 1. A
                // card on the matching side whose FieldIndex lies in that column is targeted and
                // left out of the result.
                var fieldIndexList = _GetTargetCandidateFieldIndexList(candidate.GetType(), candidate.GetIndex());
                return fieldIndexList.Contains(userCard.FieldIndex);
            });
        }

        /// <summary>
        /// Both accepts any card. Self accepts only cards whose current side belongs to the player,
        /// and Opponent accepts only the others.
        /// </summary>
        bool _IsTargetSideUserCard(BattleInfo battleInfo, TargetCandidateSide side, UserCard userCard)
        {
            switch (side)
            {
                case TargetCandidateSide.Both:
                    {
                        break;
                    }

                case TargetCandidateSide.Self:
                    {
                        if (!battleInfo.IsSelfUser(userCard.CurrentSide.UserId))
                        {
                            return false;
                        }
                        break;
                    }

                case TargetCandidateSide.Opponent:
                    {
                        if (battleInfo.IsSelfUser(userCard.CurrentSide.UserId))
                        {
                            return false;
                        }
                        break;
                    }

                // None and unknown values raise an assertion. If execution continues past it, the
                // card is treated as being on the target side.
                case TargetCandidateSide.None:
                    {
                        MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, "想定しないTargetCandidateSideが検出されました。対象のFieldAreaへSideを設定して下さい。");
                        break;
                    }

                default:
                    {
                        MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, "存在しないTargetCandidateSideが検出されました");
                        break;
                    }
            }

            return true;
        }

        /// <summary>
        /// Translates a candidate type and its index into the field indices it covers. Only Cell,
        /// Column and Row read the index.
        /// </summary>
        List<uint> _GetTargetCandidateFieldIndexList(TargetCandidateType type, uint targetIndex)
        {
            var result = new List<uint>();

            switch (type)
            {
                case TargetCandidateType.Area:
                    {
                        result = FieldIndexHelper.GetAreaFieldIndexList();
                        break;
                    }

                case TargetCandidateType.Cell:
                    {
                        result.Add(targetIndex);
                        break;
                    }

                case TargetCandidateType.Column:
                    {
                        result = FieldIndexHelper.GetColumnFieldIndexListByColumnIndex(targetIndex);
                        break;
                    }

                // Front and Rear ignore the index and use rows 0 and 1.
                case TargetCandidateType.Front:
                    {
                        result = FieldIndexHelper.GetRowFieldIndexListByRowIndex(0u);
                        break;
                    }

                case TargetCandidateType.Rear:
                    {
                        result = FieldIndexHelper.GetRowFieldIndexListByRowIndex(1u);
                        break;
                    }

                case TargetCandidateType.Row:
                    {
                        result = FieldIndexHelper.GetRowFieldIndexListByRowIndex(targetIndex);
                        break;
                    }

                // Guardian candidates never reach here, because the only caller filters them out.
                // Any other unlisted type asserts and, if execution continues, yields an empty
                // list that matches no card.
                default:
                    {
                        MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, "存在しないTargetCandidateTypeが検出されました");
                        break;
                    }
            }

            return result;
        }
    }
}
