using System.Collections.Generic;
using Mana.GameComponent.Common.UI;
using Mana.Model.MasterData;
using Mana.Model.Reward;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Achivement.UI
{
	/// <summary>
	/// The window shown when a mission or a story stage is achieved: the comment, then the rewards one at a
	/// time (a tap moves on; a description reward opens its description window), the alliance unlocked if
	/// any, and then it reports that it finished.
	/// </summary>
	public class AchievedWindow : ModalWindow
	{
		public enum AchiveType
		{
			MissionClear,
			StageClear,
		}

		[SerializeField] private Text _titleText;
		[SerializeField] private Text _commentText;
		[SerializeField] private AchievedItemProductionWindow _itemProductionWindow;
		[SerializeField] private RewardAllianceContainer _rewardAllianceContainer;
		[SerializeField] private DescriptionModalWindow _descriptionModalWindow;

		private readonly Subject<Unit> _onFinishedSubject = new Subject<Unit>();
		private readonly Queue<RewardModel> _rewardQueue = new Queue<RewardModel>();
		private AllianceModel _allianceModel;
		private bool _isShowingDescription;

		public AchiveType Type { get; private set; }

		/// <summary>
		/// The reward on screen now (null before the first and after the last).
		/// </summary>
		public RewardModel CurrentReward { get; private set; }

		/// <summary>
		/// The cards among the rewards that the player did not have before.
		/// </summary>
		public List<uint> NewCardIdList { get; private set; }

		public bool IsFinished { get; private set; }

		public IObservable<Unit> OnFinishedAsObservable
		{
			get { return _onFinishedSubject; }
		}

		public void Show(AchiveType type, string comment, List<RewardModel> rewardList, AllianceModel allianceModel = null, string title = null, List<uint> newCardIdList = null)
		{
			Type = type;
			IsFinished = false;
			NewCardIdList = newCardIdList ?? new List<uint>();
			_allianceModel = allianceModel;
			_rewardQueue.Clear();
			if (rewardList != null)
			{
				foreach (var reward in rewardList)
				{
					_rewardQueue.Enqueue(reward);
				}
			}
			if (_titleText != null)
			{
				_titleText.text = title ?? LocalizationManager.Instance.GetText(type == AchiveType.MissionClear ? "COMMON_ACHIVE_MISSION_CLEAR" : "COMMON_ACHIVE_STAGE_CLEAR");
			}
			if (_commentText != null)
			{
				_commentText.text = comment;
			}
			CachedGameObject.SetActive(true);
			Show();
			_ShowNext();
		}

		/// <summary>
		/// A tap on the window: the next reward, or the end after the last.
		/// </summary>
		public void OnClickScreen()
		{
			if (IsFinished || _isShowingDescription)
			{
				return;
			}
			_ShowNext();
		}

		private void _ShowNext()
		{
			if (_rewardQueue.Count == 0)
			{
				CurrentReward = null;
				if (_allianceModel != null && _rewardAllianceContainer != null)
				{
					var alliance = _allianceModel;
					_allianceModel = null;
					_rewardAllianceContainer.UpdateByAlliance(alliance);
					return;
				}
				_Finish();
				return;
			}

			CurrentReward = _rewardQueue.Dequeue();
			if (CurrentReward.Type == RewardType.Description && _descriptionModalWindow != null)
			{
				_isShowingDescription = true;
				_descriptionModalWindow.ShowDescriptionReward(CurrentReward.Text1, CurrentReward.Text2, CurrentReward.Sprite1)
					.Subscribe(_ =>
					{
						_isShowingDescription = false;
						_ShowNext();
					});
				return;
			}
			if (_itemProductionWindow != null)
			{
				_itemProductionWindow.SetText(_RewardText(CurrentReward));
				if (NewCardIdList.Contains(CurrentReward.RewardId) && CurrentReward.Type == RewardType.Card)
				{
					_itemProductionWindow.SetSubText(LocalizationManager.Instance.GetText("COMMON_NEW_CARD"));
				}
			}
		}

		private static string _RewardText(RewardModel reward)
		{
			if (!string.IsNullOrEmpty(reward.Text1))
			{
				return reward.Text1;
			}
			return reward.Type + " x" + reward.RewardNum;
		}

		private void _Finish()
		{
			IsFinished = true;
			Hide();
			_onFinishedSubject.OnNext(Unit.Default);
		}
	}
}
