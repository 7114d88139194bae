/*
 * Stores one news read log when Execute runs inside a transaction. The news-model constructor
 * reuses the existing log for that news id, or creates one stamped with the news item's OpenedAt.
 * The other constructor takes a log that is already built. The repository is created on first use.
 */
using System.Linq;
using Mana.Model.Information;
using Mana.Model.PlayerData;
using Mana.Repository.PlayerData;
using MIDEFEN.Repository;

namespace Mana.Service.Information
{
    public class SaveUserNewsReadLogService : IStoreService
    {
        UserNewsReadLogModel _logModel;
        UserNewsReadLogRepository userNewsReadLogRepository;

        /// <summary>
        /// DBから同じnewsIDの情報を検索し, 見つけた場合
        /// 何もせず維持する
        /// </summary>
        /// <param name="newsModel">News model.</param>
        public SaveUserNewsReadLogService(NewsTopModel newsModel)
        {
            // A linear search over all stored logs by NewsId. A log that is found keeps its
            // earlier OpenAtUnixTime.
            var readLog = UserNewsReadLogRepository.CreateAll()
                                                   .FirstOrDefault(model => model.NewsId == newsModel.MetaInformation.ID);

            if (readLog == null)
            {
                // This requires MetaInformation.OpenedAt to hold a value, because it is read
                // through .Value.
                readLog = UserNewsReadLogRepository.Create(newsModel.MetaInformation.ID, newsModel.MetaInformation.OpenedAt.Value);
            }

            _logModel = readLog;
        }

        public SaveUserNewsReadLogService(UserNewsReadLogModel logModel)
        {
            _logModel = logModel;
        }

        UserNewsReadLogRepository UserNewsReadLogRepository
        {
            get
            {
                if (userNewsReadLogRepository == null)
                {
                    userNewsReadLogRepository = new UserNewsReadLogRepository();
                }
                return userNewsReadLogRepository;
            }
        }

        public void Execute(IStorableDaoTransaction tx)
        {
            // The write goes through the caller's transaction, so it is committed or rolled back
            // with it.
            UserNewsReadLogRepository.Store(_logModel, tx);
        }
    }
}
