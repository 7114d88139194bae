/*
 * A birth year and month picker shown before a purchase. Initialize fills a year list (1900 to
 * 2010) and a month list (1 to 12) with clickable cells and shows the defaults 1980 and 1. Clicks
 * on the input areas, on either background or on a cell all go through _SwitchState, which closes
 * whichever pulldown is open and then opens the requested one. The Next button parses the
 * displayed year and month, hides the window and raises onAgeInputed with the product given to
 * Show.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Mana.Model.MasterData;
using Mana.Library.Animation;
using Mana.Library;


namespace Mana.GameComponent.Common.UI.Purchase
{
    public class AgeConfirmModalWindow : ModalWindow
    {
        /// <summary>
        /// Records which pulldown is open; None means both are closed.
        /// </summary>
        private enum _InputState
        {
            None,
            YearSelecting,
            MonthSelecting,
        }

        /// <summary>
        /// The names are passed through ToString to AnimatorHandler.Play, so renaming a member
        /// changes the animation that is requested.
        /// </summary>
        private enum _Trigger
        {
            Open,
            Close,
        }

        private const int _MIN_YEAR = 1900;
        private const int _MAX_YEAR = 2010;
        private const int _DEFAULT_YEAR = 1980;
        private const int _MIN_MONTH = 1;
        private const int _MAX_MONTH = 12;
        private const int _DEFAULT_MONTH = 1;
        /// <summary>
        /// A fixed anchored Y for the year list parent. It is not derived from _DEFAULT_YEAR, so
        /// changing the default year or the cell size does not move it.
        /// </summary>
        private const int _DEFAULT_YEAR_POS_Y = 3840;

        [SerializeField]
        private AnimatorHandler _pulldownBackgroundHandler = null;
        [SerializeField]
        private AnimatorHandler _yearPulldownHandler = null;
        [SerializeField]
        private AnimatorHandler _monthPulldownHandler = null;
        [SerializeField] private GameObject _itemListCellPrefab = null;
        [SerializeField] private RectTransform _yearListCellParentTransform = null;
        [SerializeField] private RectTransform _monthListCellParentTransform = null;

        [SerializeField] private Text _yearText = null;
        [SerializeField] private Text _monthText = null;

        /// <summary>
        /// Defaults to a no-op, so it can be raised without a null check.
        /// </summary>
        public event System.Action<ProductItemSetModel, int, int> onAgeInputed = (a, b, c) => { };

        private _InputState _currentState = _InputState.None;
        private ProductItemSetModel _productItemSetModel = null;

        public AgeConfirmModalWindow() : base()
        {
        }

        public override void Initialize()
        {
            base.Initialize();

            RollItemListCell itemListCell = null;
            // The bounds are inclusive, which gives 111 year cells, each initialized with its year
            // as both id and label.
            for (int year = _MIN_YEAR; year <= _MAX_YEAR; year++)
            {
                itemListCell = CommonUITools.SpawnPrefab<RollItemListCell>(_itemListCellPrefab, _yearListCellParentTransform);
                itemListCell.onClick += _ChangePullDownYear;
                itemListCell.Initialize((uint)year, year.ToString());
            }

            for (int month = _MIN_MONTH; month <= _MAX_MONTH; month++)
            {
                itemListCell = CommonUITools.SpawnPrefab<RollItemListCell>(_itemListCellPrefab, _monthListCellParentTransform);
                itemListCell.onClick += _ChangePullDownMonth;
                itemListCell.Initialize((uint)month, month.ToString());
            }

            _yearText.text = _DEFAULT_YEAR.ToString();
            _monthText.text = _DEFAULT_MONTH.ToString();

            Vector3 pos = _yearListCellParentTransform.anchoredPosition;
            _yearListCellParentTransform.anchoredPosition = new Vector3(pos.x, _DEFAULT_YEAR_POS_Y, pos.z);
        }

        public void Show(ProductItemSetModel productItemSetModel)
        {
            _productItemSetModel = productItemSetModel;

            this.Show();
        }

        public void ClickWindowBackground()
        {
            if (_currentState == _InputState.None)
            {
                this.Hide();
            }
            else
            {
                _SwitchState(_InputState.None);
            }
        }

        public void ClickYearInputArea()
        {
            // Clicking the year area toggles it. When nothing or the month list is open, the state
            // goes to YearSelecting. When the year list is open, it goes to None.
            var nextState = (_currentState != _InputState.YearSelecting) ? _InputState.YearSelecting : _InputState.None;
            _SwitchState(nextState);
        }

        public void ClickMonthInputArea()
        {
            var nextState = (_currentState != _InputState.MonthSelecting) ? _InputState.MonthSelecting : _InputState.None;
            _SwitchState(nextState);
        }

        public void ClickPulldownBackground()
        {
            _SwitchState(_InputState.None);
        }

        /// <summary>
        /// Closes the open pulldown first and opens the target only if it differs from the current
        /// state. Trace: with the year list open, a month-area click closes the year list and opens
        /// the month list. A second year-area click instead gives None, which closes the year list
        /// and opens nothing.
        /// </summary>
        private void _SwitchState(_InputState nextState)
        {
            _CloseSelectingPullDown();
            if (nextState != _currentState)
            {
                switch (nextState)
                {
                    case _InputState.YearSelecting:
                        _DisplaySelecting(_yearPulldownHandler, _Trigger.Open);
                        break;
                    case _InputState.MonthSelecting:
                        _DisplaySelecting(_monthPulldownHandler, _Trigger.Open);
                        break;
                }
            }

            _currentState = nextState;
        }

        private void _CloseSelectingPullDown()
        {
            switch (_currentState)
            {
                case _InputState.YearSelecting:
                    _DisplaySelecting(_yearPulldownHandler, _Trigger.Close);
                    break;

                case _InputState.MonthSelecting:
                    _DisplaySelecting(_monthPulldownHandler, _Trigger.Close);
                    break;
            }
        }

        /// <summary>
        /// The trigger plays on the pulldown and on the shared background. The background is
        /// activated before it plays. When its animation ends, it stays active only after Open, and
        /// the touch guard is cleared.
        /// </summary>
        private void _DisplaySelecting(AnimatorHandler handler, _Trigger trigger)
        {
            handler.Play(trigger.ToString(), false);
            _pulldownBackgroundHandler.CachedGameObject.SetActive(true);
            _pulldownBackgroundHandler.Play(trigger.ToString(), () => {
                _pulldownBackgroundHandler.CachedGameObject.SetActive((trigger == _Trigger.Close) ? false : true);
                TouchGuard.TouchGuardManager.Instance.Clear(String.Empty);
            }, false);
        }

        private void _ChangePullDownYear(IRollItemListCell cell)
        {
            // The cell's label becomes the displayed value that ClickNextButton later parses, and
            // then the pulldown closes.
            _yearText.text = cell.Text;
            _SwitchState(_InputState.None);
        }

        private void _ChangePullDownMonth(IRollItemListCell cell)
        {
            _monthText.text = cell.Text;
            _SwitchState(_InputState.None);
        }

        public void ClickNextButton()
        {
            // Int32.Parse throws if the displayed text is not an integer.
            var year = Int32.Parse(_yearText.text);
            var month = Int32.Parse(_monthText.text);

            Hide();

            // The product is null if the window was shown without Show(ProductItemSetModel).
            this.onAgeInputed(_productItemSetModel, year, month);
        }
    }
}
