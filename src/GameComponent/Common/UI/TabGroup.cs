/*
 * Keeps the tabs registered through Tab.OnEnable, with no duplicates, and turns off every tab
 * except the one that just turned on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mana.GameComponent.Common.UI
{
    public class TabGroup : GameBehaviour
    {
        public List<Tab> _tabList = new List<Tab>();
        /// <summary>
        /// any slot toggle action is set
        /// disable active other tab group
        /// </summary>
        /// <param name="tab"></param>
        public void NotifyTabOn(Tab tab)
        {
            for (int i = 0; i < _tabList.Count; i++)
            {
                if (_tabList[i] == tab) continue;
                // Setting IsOn runs the tab's Set, which raises onValueChanged only if that tab
                // was on.
                _tabList[i].IsOn = false;
            }
        }
        public void RegisterTab(Tab tab)
        {
            if (!_tabList.Contains(tab))
                _tabList.Add(tab);
        }
        public void UnregisterTab(Tab tab)
        {
            if (_tabList.Contains(tab))
                _tabList.Remove(tab);
        }
        public bool AnyTabsOn()
        {
            // Returns true if any registered tab is on, and false for an empty list.
            return _tabList.Find(tab => tab.IsOn) != null;
        }
    }
}
