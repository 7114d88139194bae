/*
 * Describes one login bonus campaign: its display name, API name, current count and the day cells
 * added to it one by one. Helpers find the newest and next cells by their flags and map an API
 * name to the normal or beginner type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Mana.Model.Card;

namespace Mana.Model.MainMenu {
    public class LoginBonusViewModel {
        public enum Type {
            Normal = 0,
            Beginner = 1
        };

        /// <summary>
        /// Cells keep the order in which they were added. ItemList exposes this same list, so
        /// callers can change it directly.
        /// </summary>
        private List<LoginBonusItemListCell> itemList = new List<LoginBonusItemListCell>();

        public List<LoginBonusItemListCell> ItemList {
            get {
                return itemList;
            }
        }

        public string Name { get; private set; }
        public string APIName { get; private set; }
        public int CurrentCount { get; private set; }

        public LoginBonusViewModel(string name, string apiName, int currentCount) {
            Name = name;
            APIName = apiName;
            CurrentCount = currentCount;
        }

        public LoginBonusItemListCell GetNewestItem() {
            // Returns the first cell flagged newest in insertion order, or null when no cell is
            // flagged.
            return itemList.Where(x => x.IsNewest).FirstOrDefault();
        }

        public LoginBonusItemListCell GetNextItem() {
            // Unlike GetNewestItem, First throws InvalidOperationException when no cell is flagged
            // next, for example when the list is empty.
            return itemList.Where(x => x.IsNext).First();
        }

        public void AddItem(LoginBonusItemListCell item) {
            itemList.Add(item);
        }

        private static readonly string _NORMAL_LOGIN_BONUS = "normal_login_bonus";
        private static readonly string _BEGINNER_LOGIN_BONUS = "beginner_login_bonus";

        /// <summary>
        /// Uses only the argument, not this instance's APIName. Comparison is exact, and any other
        /// string, including null, throws.
        /// </summary>
        public LoginBonusViewModel.Type GetLoginBonusType(string apiName) {
            if (apiName == _NORMAL_LOGIN_BONUS) {
                return LoginBonusViewModel.Type.Normal;
            } else if (apiName == _BEGINNER_LOGIN_BONUS) {
                return LoginBonusViewModel.Type.Beginner;
            } else {
                throw new System.InvalidOperationException("not match login bonus type. " + apiName);
            }
        }
    }
}
