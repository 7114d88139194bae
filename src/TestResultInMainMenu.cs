/*
 * Test scene for the event-match result flow. OnButtonOpen replaces the cut-in and shows its
 * opening. OnButtonClose destroys earlier instances and builds fixed league, reward, ranking and
 * user-event models. It then spawns a cut-in whose closing callback spawns the result modal and
 * fills it. _cutin and _modal hold the current instances so that each press replaces them.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

using Mana.Scene;
using Mana.Model.Card;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Model.Colosseum.EventMatch;
using static Mana.Model.Colosseum.RankingReward;
using Mana.Repository;
using Mana.GameComponent.Common.UI;

public class TestResultInMainMenu : SceneRoot
{
	[SerializeField] private GameObject _eventMatchCutInPrefab;
	[SerializeField] private GameObject _eventMatchResultModalPrefab;
	/// <summary>
	/// Passed unchanged as the reward model's card id field; GetCardIdList on that model produces
	/// the ids looked up for the bonus cards.
	/// </summary>
	[SerializeField] private string _rewardCardIdList;

	private GameObject _cutin = null;
	private GameObject _modal = null;

	protected override void _Initialize()
	{
		base._Initialize();
	}

	public void OnButtonClose()
	{
		// Clearing both earlier instances first means repeated presses never stack cut-ins or
		// modals.
		if (_cutin != null) { Destroy(_cutin); }
		if (_modal != null) { Destroy(_modal); }

		var cardInfoRepository = new CardInfoRepository();

        var leagueModel = new EventLeagueModel(
        0,//Id
        70001,//event_league_id
        "70001",//event_id
        "2016/01/01", //開催開始日
        "2016/02/01", //開催終了日
        0, //開催終了表示区切り-日=5, 時=6
        null,//参戦条件者山
        "TEST_LEAGUE",
        string.Empty,
        string.Empty);

        //報酬
        var rewardModel = new EventRewardModel(
            0,  //Id
            0,  //openPoint
            0,  //rewardId
            0,  //reward_number
            _rewardCardIdList,//reward_card_id
            1,  //reward_card_number
            1,  //reward_levelup_material_id
            0,  //reward_levelup_material_num
            2,  //reward_jewel_id
            2,  //reward_jewel_num
            0,  //reward_gold_id
            8,  //reward_gold_num
            8,  //reward_point_id
            0,  //reward_point_num
            20001,  //topPercentageFirstID
            21, //topPercentageFirstNum
            0,  //top_percentage_second_id
            20013,  //top_percentage_second_num
            13, //top_percentage_third_id
            0,  //top_percentage_third_num
            0,
            0,
            0);

        //参加者表示用のカードデータ
        var bonusDeckCards = rewardModel.GetCardIdList().Select(a => cardInfoRepository.CreateByCardId(a)).ToArray();

        // Four fixed reward items that, together with the bonus card array, make up the ranking
        // reward shown in the modal.
        var ranking = new List<RewardItemModel>();
        ranking.Add(new RewardItemModel(8, 9, 0));
        ranking.Add(new RewardItemModel(20001, 23, 0));
        ranking.Add(new RewardItemModel(20012, 23, 0));
        //パックが足りない時
        ranking.Add(new RewardItemModel(2, 100, 0));

        // The card array comes from the reward model's card ids, each looked up in a fresh
        // CardInfoRepository.
        var rankingReward = new EventRankingReward(0, 0, 0, bonusDeckCards, ranking);

        var userEvent = new UserEventMatchModel(
            0,
            0,
            0,
            3,
            4,
            5,
            6,
            7,
            0,
            0,
            104,
            new uint[] { });

        var rankNum = (uint)999;

        _cutin = CommonUITools.SpawnPrefab(_eventMatchCutInPrefab, this.gameObject.transform);
        var modalRoot = _cutin.GetComponent<EventMatchCutIn>();
        // The result modal is spawned only when the cut-in invokes this callback, not at the
        // moment the button is pressed.
        modalRoot.ShowClose(leagueModel.EventID, () =>
        {
            _modal = CommonUITools.SpawnPrefab(_eventMatchResultModalPrefab, this.gameObject.transform);
            var modalWin = _modal.GetComponent<EventMatchResultModal>();

            // The modal uses a mock card repository, separate from the CardInfoRepository that
            // built the bonus cards above.
            modalWin.SetCardInfoRepository(new MockCardInfoRepository());
            // The id 104 given here is the same value passed to the user event model above.
            var rankMasterData = new RankModel(104, 0, 0, 0, 0, 0, "ZZ");

            var eventModel = new EventMatchModel(
                0,
                0,
                0,
                true,
                true,
                Mana.Model.EventMatch.EventMatchType.NORMAL,
                "EVENT_NAME",
                "DESC");

            modalWin.Show(eventModel, leagueModel, rankingReward, userEvent, rankNum, rankMasterData);

        });
    }

    public void OnButtonOpen()
    {
        // Only the cut-in is replaced here; any result modal that is already open stays in place.
        if (_cutin != null) { Destroy(_cutin); }

        _cutin = CommonUITools.SpawnPrefab(_eventMatchCutInPrefab, this.gameObject.transform);
        var modalRoot = _cutin.GetComponent<EventMatchCutIn>();

        // The event id 70001 is hard-coded here rather than read from a league model.
        modalRoot.ShowOpen(70001);
    }
}
