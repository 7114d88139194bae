/*
 * Confirmation modal with a pull-down list for choosing one item id. Initialize spawns one cell
 * per id and marks the current one. Tapping a cell stores it as a pending choice, shows its text
 * and closes the pull-down. Yes commits the pending choice and publishes it, or publishes null
 * when nothing changed; No drops the pending choice, restores the committed text, hides the window
 * and publishes. Subclasses supply the display text for each id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.Library.Animation;

namespace Mana.GameComponent.Common.UI
{
    public abstract class PulldownYesOrNoModalWindow : ModalWindow
    {
        [SerializeField] GameObject _itemListCellPrefab;
        [SerializeField] Transform _itemListCellParentTransform;
        [SerializeField] RectTransform _pulldownBackLayerImageRectTransform;
        [SerializeField] AnimatorHandler _pulldownRoolAnimatorHandler;
        [SerializeField] AnimatorHandler _pulldownBackLayerAnimatorHandler;

        [SerializeField] Text _currentItemText;

        /// <summary>
        /// Committed selection. It stays null if Initialize finds no id equal to currentItemId.
        /// </summary>
        IRollItemListCell _currentRollItemListCell;
        /// <summary>
        /// Pending selection from the pull-down, reset in Show and OnNoClicked; only OnYesClicked
        /// commits it.
        /// </summary>
        IRollItemListCell _tempRollItemListCell;


        List<IRollItemListCell> _rollItemListCellList;

        Subject<IRollItemListCell> _onYesClickedSubject = new Subject<IRollItemListCell>();
        Subject<Unit> _onNoClickedSubject = new Subject<Unit>();


        enum _Trigger { Open, Close };

        protected PulldownYesOrNoModalWindow()
        {

        }

        /// <summary>
        /// Calls the base Initialize, then builds a fresh cell list; calling it twice spawns a
        /// second set of cells without removing the first. If currentItemId appears more than once,
        /// the last match wins.
        /// </summary>
        public virtual void Initialize(uint[] itemIds, uint currentItemId)
        {
            Initialize();

            _rollItemListCellList = new List<IRollItemListCell>();

            for( var i = 0; i < itemIds.Length; i++)
            {
                // The prefab must carry a component implementing IRollItemListCell; otherwise the
                // as-cast yields null.
                var rollItemListCell = CommonUITools.SpawnPrefab(_itemListCellPrefab, _itemListCellParentTransform).GetComponent(typeof(IRollItemListCell)) as IRollItemListCell;

                var itemId = itemIds[i];
                rollItemListCell.Initialize(itemId, GetTextByItemId(itemId));
                rollItemListCell.onClick += OnClickItem;
                if (itemId == currentItemId)
                {
                    _currentRollItemListCell = rollItemListCell;
                    _currentItemText.text = _currentRollItemListCell.Text;
                }

                _rollItemListCellList.Add(rollItemListCell);
            }
        }

        public abstract string GetTextByItemId(uint id);

        public override void Show()
        {
            _tempRollItemListCell = null;
            base.Show();
        }

        /// <summary>
        /// IDをセットして表示を変更する
        /// </summary>
        public virtual void SetCurrent(uint id)
        {
            // First throws InvalidOperationException when no cell has this id.
            _currentRollItemListCell = _rollItemListCellList.First( a => a.Id == id);
            _currentItemText.text = _currentRollItemListCell.Text;
        }

        public void OnYesClicked()
        {
            // Example: with current cell A, tapping B in the pull-down and then Yes makes B
            // current and publishes it. Tapping A again, or tapping nothing, publishes null
            // instead.
            if (_tempRollItemListCell != null && _currentRollItemListCell != _tempRollItemListCell)
            {
                _currentRollItemListCell = _tempRollItemListCell;
                _onYesClickedSubject.OnNext(_currentRollItemListCell);
            }
            else
            {
                // Yes never hides the window; subscribers decide what happens next.
                _onYesClickedSubject.OnNext(null);
            }
        }


        public IObservable<IRollItemListCell> OnYesObservable()
        {
            return _onYesClickedSubject.AsObservable();
        }

        public void OnNoClicked()
        {
            _tempRollItemListCell = null;
            // Undoes the preview text written by OnClickItem.
            _currentItemText.text = _currentRollItemListCell.Text;
            base.Hide();
            _onNoClickedSubject.OnNext(Unit.Default);
        }

        public IObservable<Unit> OnNoObservable()
        {
            return _onNoClickedSubject.AsObservable();
        }

        public virtual void ShowPulldown()
        {

            // The back key and touch guard are set only after the open animation ends, and the
            // back key then closes the pull-down, not the window.
            _pulldownRoolAnimatorHandler.Play(_Trigger.Open.ToString(),
                () =>
                { 
                    // Stores the pull-down's registration in the same field the base class uses
                    // for the window's registration.
                    _backKeySeq = GameSingleton<BackKeyManager>.Instance.PushBackKey(HidePulldown);
                    GameSingleton<TouchGuardManager>.Instance.Clear();
                });

            _pulldownBackLayerAnimatorHandler.CachedGameObject.SetActive(true);
            _pulldownBackLayerAnimatorHandler.Play(_Trigger.Open.ToString() );
        }

        public void HidePulldown()
        {

            _pulldownRoolAnimatorHandler.Play(_Trigger.Close.ToString());
            // Cleanup runs when the background layer's close animation ends: it unregisters the
            // back key, hides the layer and clears the touch guard.
            _pulldownBackLayerAnimatorHandler.Play(_Trigger.Close.ToString(),
                ()=>
                {
                    GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);
                    _pulldownBackLayerAnimatorHandler.CachedGameObject.SetActive(false);
                    GameSingleton<TouchGuardManager>.Instance.Clear();
                });

           
        }

        public virtual void OnClickItem(IRollItemListCell rollItemListCell)
        {
            // This is only a preview; the committed cell changes on Yes.
            _tempRollItemListCell = rollItemListCell;
            _currentItemText.text = _tempRollItemListCell.Text ;
            HidePulldown();
        }
    }
}
