/*
 * Indexes a user's news read logs by news ID, so read checks and lookups are dictionary hits. A
 * news item counts as read exactly when any log exists for its ID.
 */
using Mana.Model.PlayerData;
using System.Collections.Generic;
using MIDEFEN.Domain.Collections.Generic;

namespace Mana.Model.Information
{
    public class UserNewsReadLogsModel
    {
        private TypedDictionary<int, UserNewsReadLogModel> _logDict = new TypedDictionary<int, UserNewsReadLogModel>();

        public UserNewsReadLogsModel(IList<UserNewsReadLogModel> logList)
        {
            Reset(logList);
        }

        /// <summary>
        /// Clears first, so a reset fully replaces the old logs. When news IDs repeat, the first
        /// log in list order is kept and later ones are skipped.
        /// </summary>
        public void Reset(IList<UserNewsReadLogModel> logList)
        {
            _logDict.Clear();
            for (int idx = 0, size = logList.Count; idx < size; idx++)
            {
                var log = logList[idx];
                if (!_logDict.ContainsKey(log.NewsId))
                {
                    _logDict.Add(log.NewsId, log);
                }
            }
        }

        public bool IsNewsRead(int newsId)
        {
            return _logDict.ContainsKey(newsId);
        }

        /// <summary>
        /// Returns null instead of throwing for an unknown ID.
        /// </summary>
        public UserNewsReadLogModel GetByNewsId(int newsId)
        {
            if (_logDict.ContainsKey(newsId))
            {
                return _logDict[newsId];
            }
            else
            {
                return null;
            }
        }
    }
}
