/*
 * A card reward window. Play spawns the reward container once, plays the card (new or not),
 * registers ClickNextButton as the back-key action and clears the touch guard. ClickNextButton
 * removes that back-key entry, emits on the stream from OnClickNextAsObservable and deactivates
 * the GameObject.
 */
using System;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.Model.Card;
using UniRx;
using UnityEngine;

namespace Mana.GameComponent.Common.UI.Reward
{
    public class GetCardRewardModalWindow : ModalWindow
    {
        [SerializeField] private GameObject _getCardRewardContainerPrefab;
        [SerializeField] private Transform _touchArea;

        private GetCardRewardContainer _getCardRewardContainer;

        private Subject<Unit> _onClickNextSubject = new Subject<Unit>();
        
        public GetCardRewardModalWindow()
            : base()
        {
        }        
        
        public void Play(CardInfo cardInfo, bool isNew = false)
        {
            // The container is spawned on the first Play only and is reused by later calls.
            if (_getCardRewardContainer == null)
            {
                _getCardRewardContainer =
                    CommonUITools.SpawnPrefab<GetCardRewardContainer>(_getCardRewardContainerPrefab, _touchArea);
            }
            
            _getCardRewardContainer.Play(cardInfo,isNew);

            _backKeySeq = BackKeyManager.Instance.PushBackKey(this.ClickNextButton, true);
            
            TouchGuardManager.Instance.Clear();
        }

        public void ClickNextButton()
        {
            BackKeyManager.Instance.RemoveIfContains(_backKeySeq);
            _onClickNextSubject.OnNext(Unit.Default);
            
            // Deactivates the GameObject directly instead of calling Hide.
            this.gameObject.SetActive(false);
        }

        public IObservable<Unit> OnClickNextAsObservable()
        {
            // Subscribers get one Unit for each ClickNextButton call, whether it comes from the
            // button or from the back key.
            return _onClickNextSubject.AsUnitObservable();
        }
    }
}
