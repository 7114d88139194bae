/*
 * Stores a batch of news read logs in one repository call through the caller's transaction. It
 * keeps the list reference it is given, so any changes made to that list before Execute are
 * included.
 */
using System.Collections.Generic;
using Mana.Model.Information;
using Mana.Model.PlayerData;
using Mana.Repository.PlayerData;
using MIDEFEN.Repository;

namespace Mana.Service.Information
{
    public class UserNewsReadLogListSaveService: IStoreService
    {
        IList<UserNewsReadLogModel> _logList;
        UserNewsReadLogRepository _userNewsReadLogRepository;
        public UserNewsReadLogListSaveService(IList<UserNewsReadLogModel> logList)
        {
            _logList = logList;
        }

        UserNewsReadLogRepository _UserNewsReadLogRepository
        {
            get
            {
                if( _userNewsReadLogRepository == null )
                {
                    _userNewsReadLogRepository = new UserNewsReadLogRepository();
                }
                return _userNewsReadLogRepository;
            }
        }

        public void Execute(IStorableDaoTransaction tx)
        {
            // The repository is created on first use here; the whole list is passed in a single
            // Store call.
            _UserNewsReadLogRepository.Store(_logList, tx);
        }
    }
}
