/*
 * Shows the player's progressed missions whose rewards are still unclaimed, first as a single
 * notice window for the top mission and, when that notice is tapped, as a list of several
 * missions. Initialize must run first, because it stores the MissionManager and the two
 * repositories that every later call uses. ShowMissionProgressIfNeeded opens the notice only when
 * MissionManager has progressed models. Both windows pick and order missions with the same sort
 * and work out each reward count with the same rules by reward type. Each window is built once and
 * then reused, with the two flags recording whether that build has happened.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Achievement;
using Mana.GameComponent.Common.UI.MissionProgress;
using Mana.GameComponent.Gacha.UI;
using Mana.Model.MasterData;
using Mana.Model.Mission;
using Mana.Model.PlayerData;
using Mana.Model.Reward;
using Mana.MasterContext;
using Mana.Repository.MasterData;
using Mana.Scene.Mission.Manager;

namespace Mana.GameComponent.Common.Controller
{
    /// <summary>
    /// 未受け取りのミッション報酬があることを通知し，
    /// ホーム画面からミッション報酬の受取処理を開始させるためのクラスです．
    /// </summary>
    public class MissionProgressModalController : GameBehaviour
    {
        /// <summary>
        /// アセットバンドル名「Global/Common/UI」内のプレハブ「UICanvas-ModalWindowBase」のTransformです．
        /// リソースの削除が必要になった場合にはこのプロパティの値をnullにし，自力で破棄してください．
        /// </summary>
        [SerializeField]
        private Transform _modalWindowBaseTransform;

        /// <summary>
        /// アセットバンドル名「Global/Common/UI」内のプレハブ「UIPrefab-MissionProgressListModalWindow」のコンポーネントです．
        /// </summary>
        [SerializeField]
        private MissionProgressListModalWindow _listModalWindow;

        /// <summary>
        /// アセットバンドル名「Global/Gacha/UI」内のプレハブ「UIPrefab-MissionListContainer」のコンポーネントです．
        /// </summary>
        [SerializeField]
        private MissionListContainer _noticeModalWindow;

        /// <summary>
        /// ミッション進捗UIの表示を担当する<see cref="MissionManager"/>クラスです．
        /// </summary>
        private MissionManager _missionManager;

        /// <summary>
        /// ガーディアンのマスタデータを扱うレポジトリクラスです．
        /// </summary>
        private GuardianRepository _guardianRepository;

        /// <summary>
        /// 称号のマスタデータを扱うレポジトリクラスです．
        /// </summary>
        private TitleRepository _titleRepository;

        /// <summary>
        /// ミッションお知らせ用表示の初期化が完了しているかを返します．<c>true</c>の場合は初期化が終わっています．
        /// </summary>
        private bool _isNoticeModalWindowInitialized;

        /// <summary>
        /// ミッション一覧ウィンドウの初期化が完了しているかを返します．<c>true</c>の場合は初期化が終わっています．
        /// </summary>
        private bool _isListModalWindowInitialized;

        /// <summary>
        /// UIの初期化を行います．
        /// </summary>
        public void Initialize()
        {
            // Every Show method uses these fields without a null check, so calling a Show method
            // before Initialize fails.
            _missionManager = GameSingleton<MissionManager>.Instance;
            _guardianRepository = new GuardianRepository(MasterContextMap.Default);
            _titleRepository = new TitleRepository(MasterContextMap.Default);
            // Setting both flags back to false makes the next Show rebuild the windows from the
            // current ProgressedModels.
            _isNoticeModalWindowInitialized = false;
            _isListModalWindowInitialized = false;
        }

        /// <summary>
        /// 表示すべき報酬がある場合，ミッション進捗UIを表示します．
        /// </summary>
        public void ShowMissionProgressIfNeeded()
        {
            // Besides skipping an empty notice, this return keeps ShowNoticeModalWindow from
            // calling First on an empty sequence, which would throw.
            if (_missionManager.ProgressedModels.Count == 0)
            {
                return;
            }
            ShowNoticeModalWindow();
        }

        /// <summary>
        /// ミッション進捗表示をノーキ用UIで表示します．
        /// ノーキ表示は，報酬が未受取である進捗状態のミッションを表示します．
        /// </summary>
        public void ShowNoticeModalWindow()
        {
            if (_isNoticeModalWindowInitialized)
            {
                // A reused window keeps the mission and reward it was built with, even if
                // ProgressedModels has changed since then.
                var window = _noticeModalWindow.GetComponent<MissionProgressNoticeModalWindow>();
                window.Show();
            }
            else
            {
                // Only the first mission after sorting appears in the notice, and First throws if
                // there are no progressed models.
                var userMissionModel =
                    _GetSortedUserMissionModelEnumerable(_missionManager.ProgressedModels).First();

                // 報酬の表示に仕様上ハードコーディングが必要です．（特にタイトルやガーディアンは）
                int rewardCount = 0;
                GuardianModel guardianModel = null;
                TitleModel titleModel = null;
                // Guardian and Title rewards always count as 1 and load their master model; Gem
                // takes its count from an achievement prize; any other type uses RewardNum.
                if (userMissionModel.MissionModel.RewardItemType == RewardType.Guardian)
                {
                    rewardCount = 1;
                    // RewardForeignKey is parsed as a master ID, so a key that is not a number
                    // makes uint.Parse throw.
                    guardianModel = _guardianRepository.CreateById(
                        uint.Parse(userMissionModel.MissionModel.RewardForeignKey));
                }
                else if (userMissionModel.MissionModel.RewardItemType == RewardType.Title)
                {
                    rewardCount = 1;
                    titleModel = _titleRepository.CreateById(
                        uint.Parse(userMissionModel.MissionModel.RewardForeignKey));
                }
                else if (userMissionModel.MissionModel.RewardItemType == RewardType.Gem)
                {
                    // For Gem the foreign key is an achievement prize ID, and the count comes from
                    // the prize's first item.
                    var prize = GameSingleton
                        <AchievementManager>.Instance
                        .GetAchievementPrize(uint.Parse(userMissionModel.MissionModel.RewardForeignKey));
                    // If no prize is found, rewardCount stays 0 and the notice still opens.
                    if (prize != null)
                    {
                        rewardCount = prize.ItemList.FirstOrDefault().Count;
                    }
                }
                else
                {
                    rewardCount = userMissionModel.MissionModel.RewardNum;
                }

                _noticeModalWindow.UpdateMission(
                    userMissionModel,
                    rewardCount,
                    guardianModel,
                    titleModel);
                _noticeModalWindow.ToBeProgressNoticeWindowView();
                var modalWindow = _noticeModalWindow.GetComponent<MissionProgressNoticeModalWindow>();
                modalWindow.Initialize();
                // Tapping the notice opens the list window, which hides this notice.
                modalWindow.onTapNoticeModalWindow += ShowProgressListModalWindow;
                modalWindow.Show();
                // The flag is set only after the window is set up and shown, so a later call just
                // shows this same window again.
                _isNoticeModalWindowInitialized = true;
            }
        }

        /// <summary>
        /// ミッション進捗を一覧表示します．
        /// </summary>
        public void ShowProgressListModalWindow()
        {
            // ノーキを隠す
            var window = _noticeModalWindow.GetComponent<MissionProgressNoticeModalWindow>();
            // The notice is deactivated first so it does not stay visible under the list window.
            window.CachedGameObject.SetActive(false);

            // 使い回すためもしくは初期化する．
            if (_isListModalWindowInitialized)
            {
                _listModalWindow.Show();
            }
            else
            {
                var maxProgressedNum = MissionConfig.PROGRESS_MISSION_DISPLAY_NUM;
                // The list has at most PROGRESS_MISSION_DISPLAY_NUM entries; if the limit were 3
                // and five missions had progressed, only the top three after sorting would be
                // listed.
                var modelList = _GetSortedUserMissionModelEnumerable(_missionManager.ProgressedModels)
                    .Take(maxProgressedNum).ToList();
                _listModalWindow.Initialize();
                for (var i = 0; i < modelList.Count; ++i)
                {
                    var model = modelList[i];

                    int rewardCount = 0;
                    GuardianModel guardianModel = null;
                    TitleModel titleModel = null;
                    // The reward count follows the same rules as the notice, so the top list entry
                    // matches what the notice showed.
                    if (model.MissionModel.RewardItemType == RewardType.Guardian)
                    {
                        rewardCount = 1;
                        guardianModel = _guardianRepository.CreateById(
                            uint.Parse(model.MissionModel.RewardForeignKey));
                    }
                    else if (model.MissionModel.RewardItemType == RewardType.Title)
                    {
                        rewardCount = 1;
                        titleModel = _titleRepository.CreateById(
                            uint.Parse(model.MissionModel.RewardForeignKey));
                    }
                    else if (model.MissionModel.RewardItemType == RewardType.Gem)
                    {
                        var prize = GameSingleton<AchievementManager>
                            .Instance
                            .GetAchievementPrize(uint.Parse(model.MissionModel.RewardForeignKey));
                        if (prize != null)
                        {
                            rewardCount = prize.ItemList.FirstOrDefault().Count;
                        }
                    }
                    else
                    {
                        rewardCount = model.MissionModel.RewardNum;
                    }
                    _listModalWindow.CreateMissionList(model, rewardCount, guardianModel, titleModel);
                }
                _listModalWindow.Show();

                // Later calls only show this list again, so missions that progress afterwards are
                // not added until Initialize resets the flag.
                _isListModalWindowInitialized = true;
            }
        }

        /// <summary>
        /// 表示すべきミッション情報のリストを返します．
        /// ミッション情報は一律のソートが行われます．
        /// </summary>
        /// <param name="userMissionModelList">ソートをかける<see cref="UserMissionModel"/>のリスト．</param>
        /// <returns>元のリストをソートしたもの．</returns>
        private IOrderedEnumerable<UserMissionModel> _GetSortedUserMissionModelEnumerable(
            List<UserMissionModel> userMissionModelList)
        {
            // Higher DisplayOrder comes first, then higher MissionType value, then the earliest
            // ClosedAt, then higher progress rate, and finally lower ID; for example, two missions
            // with equal order and type are listed by whichever closes sooner.
            return userMissionModelList.OrderByDescending(x => x.MissionModel.DisplayOrder)
                    .ThenByDescending(x => (int)x.MissionModel.MissionType)
                    .ThenBy(x => x.MissionModel.Schedule.ClosedAt)
                    .ThenByDescending(x => x.ProgressRate())
                    .ThenBy(x => (int)x.MissionModel.ID);
        }
    }
}
