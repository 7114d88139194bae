/*
 * Modal that lists the cards and keywords a card refers to, with one card container or keyword
 * container per entry under a scroll list. Containers are pooled: Show takes them from cache
 * stacks or spawns new ones and records them in active lists, and _CloseWindow deactivates every
 * active container and pushes it back onto its stack. Terrain cards are shown with keyword
 * containers. Closing skips the close animation because the close animation name is null.
 */
#pragma warning disable 0414, 0219
using System.Collections.Generic;
using UnityEngine;
using Mana.Framework;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.Model.Battle.Skill;
using Mana.Model.Card;
using Mana.GameComponent.Common.UI.Modal.SkillDetail;
using Mana.Library.Animation;

namespace Mana.GameComponent.Common.UI.Modal
{
    public class SkillDetailModalWindow : ModalWindow
    {
        /// <summary>
        /// Parent for every container; its child order is the order shown on screen.
        /// </summary>
        [SerializeField] RectTransform _scrollListContainerTransform;

        [SerializeField] GameObject _skillDetailBaseContainerPrefab;
        [SerializeField] GameObject _skillDetailKeywordBaseContainerPrefab;

        [SerializeField] UnityEngine.UI.Text _skillDetailSubjectText;

        /// <summary>
        /// Containers shown during the current open. They are emptied in _CloseWindow after being
        /// moved to the caches.
        /// </summary>
        List<SkillDetailBaseContainer> _skillDetailBaseContainerList = new List<SkillDetailBaseContainer>();
        List<SkillDetailKeywordBaseContainer> _skillDetailKeywordBaseContainerList = new List<SkillDetailKeywordBaseContainer>();

        /// <summary>
        /// Inactive containers kept for reuse. Because this is a stack, the most recently cached
        /// container is handed out first.
        /// </summary>
        Stack<SkillDetailBaseContainer> _skillDetailBaseContainerCacheStack = new Stack<SkillDetailBaseContainer>();
        Stack<SkillDetailKeywordBaseContainer> _skillDetailKeywordBaseContainerCacheStack = new Stack<SkillDetailKeywordBaseContainer>();


        /// <summary>
        /// Uses the card's name as the heading and its referred card and keyword lists as the
        /// content.
        /// </summary>
        public void Show(CardInfo cardInfo)
        {
            string subjectText = cardInfo.Name;
            var referredCardInfoList = cardInfo.ReferredCardInfoList;
            var referredKeywordInfoList = cardInfo.ReferredKeywordInfoList;

            Show(subjectText, referredCardInfoList, referredKeywordInfoList );
        }


        /// <summary>
        /// Entries are placed in processing order: every referred card in list order (terrain ones
        /// as keyword containers), then every referred keyword. Calling Show again without closing
        /// appends to the containers already shown, since the active lists are only cleared on
        /// close.
        /// </summary>
        public void Show(string subjectText, List<CardInfo> referredCardInfoList, List<ReferredKeywordInfo> referredKeywordInfoList)
        {
            // base.Show() calls Show(true), so Hide is registered on the back key once the open
            // animation ends.
            base.Show();

            _skillDetailSubjectText.text = subjectText;
            referredCardInfoList.ForEach
            (
                referredCardInfo =>
                {
                    // 地形カードはキーワード扱いにする
                    if (referredCardInfo.IsTerrain())
                    {
                        SkillDetailKeywordBaseContainer keywordContainer = _GetSkillDetailKeywordBaseContainer();
                        keywordContainer.Initialize(referredCardInfo.Name, referredCardInfo.Description);

                        _skillDetailKeywordBaseContainerList.Add(keywordContainer);
                        // The return moves ForEach on to the next card, so a terrain card never
                        // gets a card container.
                        return;
                    }

                    SkillDetailBaseContainer container = _GetSkillDetailBaseContainer();
                    container.Initialize(referredCardInfo);

                    _skillDetailBaseContainerList.Add(container);
                }
            );

            referredKeywordInfoList.ForEach
            (
                keywordInfo =>
                {
                    SkillDetailKeywordBaseContainer container = _GetSkillDetailKeywordBaseContainer();
                    container.Initialize(keywordInfo);

                    _skillDetailKeywordBaseContainerList.Add(container);
                }
            );
        }

        /// <summary>
        /// Runs after the hide animation, or at once without one. It returns containers to the
        /// caches before the base class closes the window.
        /// </summary>
        protected override void _CloseWindow()
        {
            _skillDetailBaseContainerList.ForEach
            (
                container =>
                {
                    // The container is deactivated rather than destroyed, so the next Show can
                    // reuse it.
                    container.CachedGameObject.SetActive( false );
                    _skillDetailBaseContainerCacheStack.Push(container);
                }
            );

            _skillDetailKeywordBaseContainerList.ForEach
            (
                container =>
                {
                    container.CachedGameObject.SetActive( false );
                    _skillDetailKeywordBaseContainerCacheStack.Push(container);
                }
            );

            // Clearing after both loops leaves the active lists empty for the next Show. The
            // containers now exist only in the caches and as inactive children.
            _skillDetailBaseContainerList.Clear();
            _skillDetailKeywordBaseContainerList.Clear();

            base._CloseWindow();
        }

        protected override string _GetCloseAnimationName()
        {
            // Null makes the base _CloseWindow skip the close animation and close at once; the
            // hide animation from Hide still plays first.
            return null;
        }

        SkillDetailBaseContainer _GetSkillDetailBaseContainer()
        {
            // Reuses a cached container if there is one. For example, after a close with three
            // card containers, the next Show pops all three before spawning a fourth.
            if (_skillDetailBaseContainerCacheStack.Count > 0)
            {
                SkillDetailBaseContainer container = _skillDetailBaseContainerCacheStack.Pop();
                container.CachedGameObject.SetActive(true);

                // 表示順を合わせる為、使い回すContainerは表示順を最後尾に設定する
                container.CachedTransform.SetAsLastSibling();

                return container;
            }

            // With the cache empty, a new container is spawned from the prefab under the scroll
            // list parent.
            SkillDetailBaseContainer newContainer = CommonUITools.SpawnPrefab<SkillDetailBaseContainer>(_skillDetailBaseContainerPrefab, _scrollListContainerTransform);
            newContainer.CachedGameObject.SetActive(true);
            return newContainer;
        }

        /// <summary>
        /// Same pooling as _GetSkillDetailBaseContainer, for keyword containers.
        /// </summary>
        SkillDetailKeywordBaseContainer _GetSkillDetailKeywordBaseContainer()
        {
            if (_skillDetailKeywordBaseContainerCacheStack.Count > 0)
            {
                SkillDetailKeywordBaseContainer container = _skillDetailKeywordBaseContainerCacheStack.Pop();
                container.CachedGameObject.SetActive(true);

                // 表示順を合わせる為、使い回すContainerは表示順を最後尾に設定する
                container.CachedTransform.SetAsLastSibling();

                return container;
            }

            SkillDetailKeywordBaseContainer newContainer = CommonUITools.SpawnPrefab<SkillDetailKeywordBaseContainer>(_skillDetailKeywordBaseContainerPrefab, _scrollListContainerTransform);
            newContainer.CachedGameObject.SetActive(true);
            return newContainer;
        }
    }
}
