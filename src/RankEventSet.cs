/*
 * Groups private references to rank match and event match master and user models in one class.
 */
using Mana.Model.MasterData;
using Mana.Model.PlayerData;

public class RankEventSet
{
    private RankModel _rankModel;
    private RankMatchModel _rankMatchModel;
    private UserRankMatchModel _userRankMatchModel;
    
    private EventMatchModel _eventMatchModel;
    private EventLeagueModel _eventLeagueModel;
    private UserEventMatchModel _userEventMatchModel;
}
