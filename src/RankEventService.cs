/*
 * Holds the master-data and player-data repositories used for rank and event matching, and does
 * nothing beyond building them. The five master-data repositories can be passed to the
 * constructor, and any left null is replaced by a default instance. The two user-match
 * repositories are always created internally.
 */
using Mana;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Model.Colosseum;
using Mana.Model.Colosseum.EventMatch;
using Mana.Library;
using Mana.MasterContext;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;

public class RankEventService
{
    private IMasterDataRepository<RankModel> _rankRepository;
    private IMasterDataRepository<RankMatchModel> _rankMatchRepository;
    private IMasterDataRepository<EventMatchModel> _eventMatchRepository;
    private IMasterDataRepository<EventLeagueModel> _eventLeagueRepository;
    private IMasterDataRepository<EventRewardModel> _eventRewardRepository;
    private UserRankMatchRepository _userRankMatchRepository;
    private UserEventMatchRepository _userEventMatchRepository;

    /// <summary>
    /// Every parameter is optional, so a caller can inject only the repositories it wants to
    /// replace and let the rest fall back to defaults built on MasterContextMap.Default.
    /// </summary>
    public RankEventService(
        IMasterDataRepository<RankModel> rankRepository = null,
        IMasterDataRepository<RankMatchModel> rankMatchRepository = null,
        IMasterDataRepository<EventMatchModel> eventMatchRepository = null,
        IMasterDataRepository<EventLeagueModel> eventLeagueRepository = null,
        IMasterDataRepository<EventRewardModel> eventRewardRepository = null
    )
    {
        _rankRepository = rankRepository ?? new RankRepository(MasterContextMap.Default);
        _rankMatchRepository =
            rankMatchRepository ?? new RankMatchRepository(MasterContextMap.Default);

        _eventMatchRepository =
            eventMatchRepository ?? new EventMatchRepository(MasterContextMap.Default);
        _eventLeagueRepository =
            eventLeagueRepository ?? new EventLeagueRepository(MasterContextMap.Default);
        // Unlike the other defaults, the reward repository is built without a master context.
        _eventRewardRepository =
            eventRewardRepository ?? new EventRewardRepository();
        _userEventMatchRepository = new UserEventMatchRepository();
        _userRankMatchRepository = new UserRankMatchRepository();
    }
}
