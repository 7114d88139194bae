/*
 * Wraps every stored news read log in a UserNewsReadLogsModel. The repository is created on first
 * access and reused after that.
 */
using System.Collections.Generic;
using Mana.Repository.PlayerData;
using Mana.Model.PlayerData;
using Mana.Model.Information;

namespace Mana.Service.Information
{
    public class GetUserNewsReadLogsService
    {
        UserNewsReadLogRepository _newsReadLogRepository;

        public GetUserNewsReadLogsService()
        {
        }

        public UserNewsReadLogRepository NewsReadLogRepository
        {
            get
            {
                if( _newsReadLogRepository == null )
                {
                    _newsReadLogRepository = new UserNewsReadLogRepository();
                }
                return _newsReadLogRepository;
            }
        }

        public UserNewsReadLogsModel GetModel()
        {
            // Each GetModel call reads all records again; any caching is left to the caller, as in
            // GetNewsNewStatusForUserService.
            List<UserNewsReadLogModel> list = NewsReadLogRepository.CreateAll();

            return new UserNewsReadLogsModel(list);
        }
    }
}
