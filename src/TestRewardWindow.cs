/*
 * Test scene for reward windows. _Initialize finds and initializes the ModalWindowManager, creates
 * a mock card repository and shows the reward window for event league 7000101. In that window,
 * each reward is converted to a ranking reward. _ShowListBase passes one hand-built reward through
 * EventMatchService parsing into the list view. TestShowModal opens the card detail modal with a
 * null card.
 */
using UnityEngine;

using Mana;
using Mana.Scene;
using Mana.Repository;
using System.Linq;
using Mana.Resource;
using Mana.Service.Colosseum;
using Mana.GameComponent.Common.UI.Modal;
using Mana.Model.Colosseum.EventMatch;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Colosseum.UI.Reward;
using Mana.Model.MasterData;
using Mana.GameComponent.Deck.UI.Modal;
using Mana.Model.Card;

public class TestRewardWindow : SceneRoot
{
	public RewardWindow _rewardWin;
	public RewardListBase _rewardListBase;

	MockCardInfoRepository _repo;
	ModalWindowManager _mwm;

	protected override void _Initialize()
	{
		// GameObject.Find matches by name and returns only active objects, so the scene needs an
		// active object named GameObject that holds the manager. TestShowModal relies on _mwm
		// being set here.
		_mwm = GameObject.Find("GameObject").GetComponent<ModalWindowManager>();
		_mwm.Initialize();

		_repo = new MockCardInfoRepository();

		_ShowWindow();
	}

	void _ShowListBase()
	{
		// Comma-separated card ids with spaces, given as the reward's card id field.
		string cardId = "1110010, 1110020, 1110040";

        var reward = new EventRewardModel(
		0,  //Id
		0,  //openPoint
		1,//rewardId
		109, //reward_number
        cardId,//reward_card_id
		1,  //reward_card_number
		1,  //reward_levelup_material_id　//灯火のトランク（青）
		0,  //reward_levelup_material_num
		2,  //reward_jewel_id
		2,//reward_jewel_num
		0,  //reward_gold_id　//0=ゴールド
		8, //gold_ num 
		8,  //reward_point_id
        0,//reward_point_num
		20001,  //topPercentageFirstID
        21,  //topPercentageFirstNum
        0,  //top_percentage_second_id
		20013,  //top_percentage_second_num
		13, //top_percentage_third_id
		0, //top_percentage_third_num
		0,
		0,
		0);

		// Both constructor arguments are null here; only the parsing and reward lookup calls below
		// are used.
		EventMatchService service
			= new EventMatchService(null, null);

		var rewardModel = service.ParseEventRewardModel(reward);

        _rewardListBase.SetData(rewardModel.ToRankingReward());


	}

    void _ShowWindow()
    {
        //service
        var service = new EventMatchService(null, null);

        //eventLeagueId=　７０００１０１　ories=1
        //報酬
        var rewardList = service.GetRewardListByEventLeagueId(7000101);

        // Asserts that the league has at least one reward, with UNEXPECTED_VALUE as the error
        // code.
        MANA_ASSERT.Assert(rewardList.Count > 0, Mana.Model.Config.ErrorCode.UNEXPECTED_VALUE);

        // Every reward is mapped to a ranking reward before the list is handed to the window.
        var slotModel = rewardList.Select(eventReward => eventReward.ToRankingReward()).ToList();

        _rewardWin.Show(slotModel, "COLOSSEUM_MODAL_REWARD_TITLE", 0, false, false);
    }

    public void TestShowModal()
    {
        CardDetailModalWindow cardData = _mwm.Get<CardDetailModalWindow>();

        cardData.Show(null, true);
    }
}
