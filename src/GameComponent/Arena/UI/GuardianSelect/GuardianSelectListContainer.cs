/*
 * Builds and runs the guardian selection screen. Open spawns one GuardianSelectButtonContainer per
 * guardian, listens for their selections and keeps the decision button disabled until one is
 * chosen. Each selection highlights that button and stores it, and the decision button reports its
 * GuardianModel through onDecitionButtonClicked. Close animates the unchosen buttons away, plays a
 * list close animation picked by the chosen button's index, and destroys all spawned buttons.
 */
namespace Mana.GameComponent.Arena.UI.GuardianSelect
{
    using Mana.GameComponent.Common;
    using Mana.GameComponent.Common.UI;
    using Mana.Library;
    using Mana.Library.Animation;
    using Mana.Model.Battle.Skill;
    using Mana.Model.MasterData;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class GuardianSelectListContainer : GameBehaviour
    {
        #region Attribute

        [SerializeField]
        private AnimatorHandler _animatorHandler;

        /// <summary>
        /// Indexed by button position, like the parent transform list; each list needs at least as
        /// many entries as there are guardians passed to Open.
        /// </summary>
        [SerializeField]
        private List<string> _guardianSelectButtonContainerOpenAnimationNameList;

        /// <summary>
        /// Indexed by the position of the selected button, e.g. choosing the second guardian plays
        /// the entry at index 1.
        /// </summary>
        [SerializeField]
        private List<string> _guardianSelectListContainerCloseAnimationNameList;

        [SerializeField]
        private GameObject _guardianSelectButtonContainerPrefab;

        [SerializeField]
        private List<Transform> _guardianSelectButtonParentTransformList;

        [SerializeField]
        private PatternButton _decisionButton;

        private List<GuardianSelectButtonContainer> _buttonContainerList;

        private GuardianSelectButtonContainer _selectedButtonContainer;

        #endregion


        #region Property

        public event Action<GuardianModel> onDecitionButtonClicked = a => {};

        #endregion


        #region Public Method

        public void Open(List<GuardianModel> guardianModelList, List<BattleSkill> guardianSkillList, Action onAnimationEnd = null)
        {
            _buttonContainerList = new List<GuardianSelectButtonContainer>();

            CachedGameObject.SetActive(true);

            // guardianModelList, guardianSkillList, the open animation names and the parent
            // transforms are all read by the same index i, so guardian i gets skill i and slot i.
            for (int i = 0; i < guardianModelList.Count; i++)
            {
                var parentTransform = _guardianSelectButtonParentTransformList[i];

                var guardianSelectButtonContainer = CommonUITools.SpawnPrefab<GuardianSelectButtonContainer>(_guardianSelectButtonContainerPrefab, parentTransform);
                _buttonContainerList.Add(guardianSelectButtonContainer);

                guardianSelectButtonContainer.Initialize();
                guardianSelectButtonContainer.onGuardianSelected += _OnGuardianSelected;
                guardianSelectButtonContainer.Show(guardianModelList[i], guardianSkillList[i], _guardianSelectButtonContainerOpenAnimationNameList[i]);
            }

            _decisionButton.SetButtonEnabled(false, true);

            _animatorHandler.Play("GuardianSelectMainTimeline", onAnimationEnd);
        }

        public void Close(Action onNext = null)
        {
            int removeIndex = _buttonContainerList.FindIndex(buttonContainer => buttonContainer == _selectedButtonContainer);
            // FindIndex gives -1 when no button was selected; then nothing is animated and onNext
            // runs at once.
            if (removeIndex == -1)
            {
                CallbackUtil.Run(onNext);
                return;
            }

            _selectedButtonContainer.SwitchBackground(false, true);

            _buttonContainerList
                .Where(buttonContainer => buttonContainer != _selectedButtonContainer)
                .ToList()
                .ForEach(buttonContainer => buttonContainer.Close());
            // The first callback continues with onNext; the second destroys every spawned button,
            // the selected one included.
            _animatorHandler.PlayWithNext(
                _guardianSelectListContainerCloseAnimationNameList[removeIndex],
                () => { CallbackUtil.Run(onNext); },
                () =>
                {
                    _buttonContainerList.ForEach(buttonContainer => Destroy(buttonContainer.CachedGameObject));
                });
        }

        public void OnDecisionButtonClicked()
        {
            // Relies on a prior selection; the decision button is enabled only after
            // _OnGuardianSelected has stored one.
            GuardianModel guardianModel = _selectedButtonContainer.GuardianModel;
            onDecitionButtonClicked(guardianModel);
        }

        #endregion


        #region Private Method

        private void _OnGuardianSelected(
            GuardianSelectButtonContainer selectedButtonContainer)
        {
            // Comparing each button with the new choice turns that one on, while every other
            // button, the previous choice included, plays its background Close animation.
            _buttonContainerList.ForEach(buttonContainer => buttonContainer.SwitchBackground(buttonContainer == selectedButtonContainer, true));
            _selectedButtonContainer = selectedButtonContainer;

            _decisionButton.SetButtonEnabled(true, true);
        }

        #endregion
    }
}
