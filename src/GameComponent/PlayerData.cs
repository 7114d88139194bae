/*
 * Keeps per-session player state as a single shared instance: the local user id, the deck ids for
 * self and opponent, and a ready flag per user id. AddReadyUserId fills the ready map, and
 * IsAllPlayerReady reads it to decide whether a two-player match can go ahead.
 */
using System.Collections.Generic;
using System.Linq;
using TeldaRel;

namespace Mana.GameComponent
{
    public class PlayerData : Singleton<PlayerData>
    {
        public Dictionary<uint, uint[]> userIdToDeckIds;
        public Dictionary<uint, bool> userIdToIsReady;

        public uint UserId { get; private set; }
        public uint SelfDeckId { get; private set; }
        public uint OpponentDeckId { get; private set; }

        public PlayerData()
        {
        }

        public void SetUserId(uint val)
        {
            UserId = val;
        }

        public void SetSelfDeckId(uint val)
        {
            SelfDeckId = val;
        }

        public void SetOpponentDeckId(uint val)
        {
            OpponentDeckId = val;
        }

        /// <summary>
        /// Creates the map on first use; calling this again for the same id keeps a single entry,
        /// set to true.
        /// </summary>
        public void AddReadyUserId(uint userId)
        {
            if (userIdToIsReady == null)
            {
                userIdToIsReady = new Dictionary<uint, bool>();
            }

            if (userIdToIsReady.ContainsKey(userId))
            {
                userIdToIsReady[userId] = true;
            }
            else
            {
                userIdToIsReady.Add(userId, true);
            }
        }

        /// <summary>
        /// True only when exactly two user ids are recorded and every flag is true; one or three
        /// entries give false whatever the flags.
        /// </summary>
        public bool IsAllPlayerReady()
        {
            if (userIdToIsReady == null)
            {
                userIdToIsReady = new Dictionary<uint, bool>();
            }

            if (userIdToIsReady.Keys.Count() != 2)
            {
                return false;
            }

            return userIdToIsReady.Values.All((isReady) => isReady == true);
        }
    }
}
