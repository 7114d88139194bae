/*
 * Decides whether a news entry gets the "New" mark, from the time since it opened and the user's
 * read log. The current time and the read logs are loaded lazily on first use and then cached for
 * the life of the instance, so checks on many entries share one snapshot. RefreshCurrentTime
 * replaces the cached time. This class never reloads the read logs once they are cached.
 */
using System;
using Mana.Library;
using static Mana.Model.Config;
using Mana.Model.Information;
using Mana.Model.PlayerData;
using MIDEFEN.Domain.TransactionObject.Response;
using TeldaRel;

namespace Mana.Service.Information
{
    public class GetNewsNewStatusForUserService
    {
        UserNewsReadLogsModel _readLogsModel;
        UnixTime? _currentUnixTime;

        public GetNewsNewStatusForUserService()
        {
        }

        private UserNewsReadLogsModel _ReadLogsModelCache
        {
            get
            {
                if (_readLogsModel == null)
                {
                    _readLogsModel = new GetUserNewsReadLogsService().GetModel();
                }
                return _readLogsModel;
            }
        }

        private UnixTime _CurrentUnixTimeCache
        {
            get
            {
                if (!_currentUnixTime.HasValue)
                {
                    this.RefreshCurrentTime();
                }
                return _currentUnixTime.Value;
            }
        }

        /// <summary>
        /// 現在時刻の再取得
        /// </summary>
        public void RefreshCurrentTime()
        {
            _currentUnixTime = new UnixTime(DateTimeUtil.UtcCurrentUnixTime());
        }

        /// <summary>
        /// 「新着(New)」属性を返す
        /// </summary>
        public bool IsNew(MIDEFEN.Domain.TransactionObject.Response.Information info)
        {
            //  開催日時から，有効なNews表示時間だけ，「New」を付与
            var timeFromRelease = this._CurrentUnixTimeCache - info.OpenedAt;
            // Entries opened more than three days ago are never new; an entry opened four days ago
            // returns false. An OpenedAt in the future gives a negative span and passes this
            // check.
            if( timeFromRelease > new TimeSpan(3, 0, 0, 0) )
            {
                return false;
            }

            // 表示が一度でもされていないか，表示済みでも最終表示以後に更新が入っている場合，「New」を付与
            UserNewsReadLogModel logModel = this._ReadLogsModelCache.GetByNewsId(info.ID);
            // A log time of 100 against an OpenedAt of 120 means the entry reopened after it was
            // read, so it is new again. A log time of 120 or later means it is not new.
            if (logModel != null && logModel.OpenAtUnixTime >= info.OpenedAt)
            {
                return false;
            }

            return true;
        }

    }
}
