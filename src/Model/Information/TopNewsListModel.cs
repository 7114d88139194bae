/*
 * Holds the news shown on the top screen, rebuilt from server information items with read flags
 * derived from a per-user new-status service. A read flag can later be changed by matching an
 * item's ID.
 */
using System.Collections.Generic;
using System.Linq;
using MIDEFEN.Domain.TransactionObject.Response;
using Mana.Service.Information;

namespace Mana.Model.Information
{
    public class TopNewsListModel
    {
        private List<NewsTopModel> _newsModels;

        public List<NewsTopModel> News {
            get {
                return _newsModels;
            }
        }

        public TopNewsListModel() {
            _newsModels = new List<NewsTopModel>();
        }

        /// <summary>
        /// Replaces the whole list, so read flags set earlier are discarded. An item is marked read
        /// exactly when the service says it is not new.
        /// </summary>
        public void Reset(List<MIDEFEN.Domain.TransactionObject.Response.Information> informationList) {
            var getNewsNewStatusService = new GetNewsNewStatusForUserService();
            _newsModels = informationList.Select(i => {
                var isNew = getNewsNewStatusService.IsNew(i);
                return new NewsTopModel(i, !isNew);
            }).ToList();
        }

        /// <summary>
        /// お知らせの既読状態を指定のものに変更する
        /// </summary>
        /// <param name="model">更新したいNewsModel</param>
        /// <param name="isRead">変更したい値</param>
        /// <returns>指定のモデルが見つからない時にfalse</returns>
        public bool SetNewsRead(NewsTopModel model, bool isRead = true) {
            // Linear search by ID that updates only the first match, so duplicates with the same
            // ID keep their old flag.
            for (int i = 0,count= _newsModels.Count; i < count; i++)
            {
                var newsTopModel = _newsModels[i];
                if (newsTopModel.MetaInformation.ID == model.MetaInformation.ID)
                {
                    newsTopModel.IsRead = isRead;
                    return true;
                }
            }

            return false;
        }
    }
}
