/*
 * A toggle tab that registers with its TabGroup when enabled. When a tab turns on, it asks the
 * group to turn every other registered tab off. Clicking always raises onTabClick, but a click can
 * only turn a tab on, never off.
 */
using System;
using UnityEngine;

namespace Mana.GameComponent.Common.UI
{
    public class Tab : GameBehaviour
    {
        [SerializeField]
        protected TabGroup _group;
        [Tooltip("Is the toggle currently on or off?")]
        [SerializeField]
        protected bool _isOn;
        public event Action<Tab> onValueChanged = (a) => { };
        public event Action onTabClick = () => { };
        public bool IsOn
        {
            get { return _isOn; }
            set { Set(value); }
        }
        /// <summary>
        /// OnEnable passes the current group, so newGroup equals before. Only registration happens
        /// here; NotifyTabOn is not called.
        /// </summary>
        void OnEnable() { SetTabGroup(_group); }

        public virtual void OnTabClick()
        {
            onTabClick();
            if (_isOn)
                return;

            Set(true);
        }
        protected virtual void _OnValueChanged(Tab tab)
        {
            onValueChanged(tab);
        }
        /// <summary>
        /// グループと、そのグループのアクティブなタブを設定する
        /// </summary>
        /// <param name="newGroup"></param>
        private void SetTabGroup(TabGroup newGroup)
        {
            var before = _group;
            if (_group != null)
                _group.UnregisterTab(this);

            _group = newGroup;

            if (_group != null)
                _group.RegisterTab(this);
            // When the group actually changes and this tab is already on, the other tabs in the
            // new group are turned off.
            if (newGroup != null && newGroup != before && _isOn)
                _group.NotifyTabOn(this);
        }
        /// <summary>
        /// タブのボタンがをクリックした際、クリックしたタブを_isOnにする
        /// 他のタブは_isOnをfalseにする。
        /// 変更を通知は_OnValueChanged()内で行っている。
        /// </summary>
        /// <param name="value"></param>
        private void Set(bool value)
        {
            if (_isOn == value)
                return;

            _isOn = value;

            // The group turns the other tabs off first, and each of them raises its own
            // onValueChanged before this tab raises its own.
            if (IsOn && _group != null)
                _group.NotifyTabOn(this);

            _OnValueChanged(this);
        }
    }
}
