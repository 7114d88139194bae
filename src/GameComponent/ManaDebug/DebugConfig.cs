/*
 * Debug settings kept in PlayerPrefs under the PlayerPrefKey names: a flag to skip the battle
 * start sequence and a list of recently used card ids. The two write methods carry Conditional
 * attributes, so calls to them are removed unless DEBUG or DEBUG_MENU_ENABLED is defined, while
 * the read methods stay callable in every build.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Mana.Library;
using UnityEngine;

namespace Mana.GameComponent.ManaDebug
{
    public class DebugConfig
    {
        public enum PlayerPrefKey : byte
        {
            SkipBattleStartSequence,
            RecentUsedCardIdList
        }

        [Serializable]
        private class SerializableRecentUsedCardIdList
        {
            /// <summary>
            /// Insertion order, oldest first; ids are unique because AddRecentUsedCardId skips
            /// repeats.
            /// </summary>
            public List<uint> cardIdList = new List<uint>();

            public void AddRecentUsedCardId(uint cardId)
            {
                // A repeated id keeps its old position instead of moving to the end.
                if (cardIdList.All(targetCardId => targetCardId != cardId))
                {
                    cardIdList.Add(cardId);
                }
            }
        }

        private static int _recentUsedCardMaxNum = 20;

        public static bool IsSkipBattleStartSequence()
        {
            // Non-debug builds never skip, whatever is stored.
            if (!UnityEngine.Debug.isDebugBuild)
            {
                return false;
            }

            var key = PlayerPrefKey.SkipBattleStartSequence.ToString();
            if (!PlayerPrefs.HasKey(key))
            {
                return false;
            }

            // The flag is stored as 1 for true and 0 for false.
            return PlayerPrefs.GetInt(key) == Convert.ToInt32(true);
        }

        [Conditional("DEBUG")]
        [Conditional("DEBUG_MENU_ENABLED")]
        public static void ToggleSkipBattleStartSequence()
        {
            // Reads through IsSkipBattleStartSequence, so in a non-debug build this always stores
            // 1.
            var isSkip = IsSkipBattleStartSequence();

            var key = PlayerPrefKey.SkipBattleStartSequence.ToString();
            PlayerPrefs.SetInt(key, Convert.ToInt32(!isSkip));
            PlayerPrefs.Save();
        }

        [Conditional("DEBUG")]
        [Conditional("DEBUG_MENU_ENABLED")]
        public static void SaveRecentUsedCard(uint cardId)
        {
            var key = PlayerPrefKey.RecentUsedCardIdList.ToString();
            var recentUsedCardIdList = Mana.Library.PlayerPrefsUtil.GetObject<SerializableRecentUsedCardIdList>(key);
            // When GetObject returns null, a new empty list is used.
            if (recentUsedCardIdList == null)
            {
                recentUsedCardIdList = new SerializableRecentUsedCardIdList();
            }

            recentUsedCardIdList.AddRecentUsedCardId(cardId);
            // Only one id is added per call, so the list reaches at most 21; GetRange(1, 20) then
            // drops the oldest entry at index 0.
            if (recentUsedCardIdList.cardIdList.Count > _recentUsedCardMaxNum)
            {
                recentUsedCardIdList.cardIdList =
                    recentUsedCardIdList.cardIdList.GetRange(1, _recentUsedCardMaxNum);
            }

            PlayerPrefsUtil.SetObject(key, recentUsedCardIdList);
            PlayerPrefs.Save();
        }

        public static List<uint> LoadRecentUsedCardList()
        {
            return LoadRecentUsedCardListWithPreset(new List<uint>());
        }

        public static List<uint> LoadRecentUsedCardListWithPreset(List<uint> presetCardIdList)
        {
            var cardIdList = new List<uint>();
            cardIdList.AddRange(presetCardIdList); // 順番を固定するために先に追加

            var key = PlayerPrefKey.RecentUsedCardIdList.ToString();
            var recentUsedCardIdList = Mana.Library.PlayerPrefsUtil.GetObject<SerializableRecentUsedCardIdList>(key);
            if (recentUsedCardIdList != null)
            {
                cardIdList.AddRange(recentUsedCardIdList.cardIdList);
                // Distinct keeps the first occurrence, so preset ids keep their leading positions
                // and stored copies of them are dropped. Example: preset [5, 7] and stored [7, 9]
                // give [5, 7, 9].
                return cardIdList.Distinct().ToList();
            }

            // With nothing stored, the preset comes back as given, duplicates included.
            return cardIdList;
        }
    }
}
