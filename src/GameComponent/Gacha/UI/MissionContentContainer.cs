/*
 * Builds and drives the mission screen: a tab strip, a pooled scrolling list of mission rows,
 * badge counts, page controls and the advice, card and guardian detail modals. Initialize must run
 * first, because it creates the row pool and registers the modal initializers that the other
 * methods depend on. A page is normally drawn by calling DestroyAllMissionList, then
 * CreateMissionList once per mission, then UpdateMissionList, which reads how many rows were
 * added. _activeModalWindow records the modal last opened here, so a back press either closes that
 * modal or leaves the screen. Button presses are relayed outward through the on* events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Mission.Controller;
using Mana.GameComponent.Mission.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Model.PlayerData;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;
using UnityEngine.UI;
using Mana.GameComponent.Achievement;
using MIDEFEN.Domain.TransactionObject.Response;
using Mana.Model.Card;
using Mana.GameComponent.Common.UI.Modal;
using Mana.Model.Battle.Skill;

namespace Mana.GameComponent.Gacha.UI
{
    public class MissionContentContainer : GameBehaviour
    {
        [SerializeField] ModalWindow _modalWindow;
        [SerializeField] UIScrollControl _scrollControl;

        [SerializeField] Transform _missionScrollParent;
        [SerializeField] Text _dailyMissionBadgeCountText;
        [SerializeField] Text _limitedMissionBadgeCountText;
        [SerializeField] TextLocalization _scrollBackText;
        [SerializeField] Image _fotterButtonImage;
        [SerializeField] GameObject _missionListPrefab;
        [SerializeField] List<MissionTab> _missionTabList = new List<MissionTab>();
        [SerializeField] List<TextLocalization> _missionTabTextList = new List<TextLocalization>();
        [SerializeField] Sprite _footerButtonAchieved;
        [SerializeField] Sprite _footerButtonUnachieved;
        [SerializeField] Text _achievedLabelText;
        [SerializeField] Text _unAchievedLabelText;
        [SerializeField] TextLocalization _titleEn;
        [SerializeField] TextLocalization _titleJp;
        [SerializeField] Ticker _ticker;
        [SerializeField] Text _pageText;
        [SerializeField] UIGameButton _previousPageButton;
        [SerializeField] UIGameButton _nextPageButton;

        /// <summary>
        /// Rows taken from _objectPool and currently shown; DestroyAllMissionList gives them back,
        /// and UpdateMissionList uses its count to decide whether to show the empty-list text.
        /// </summary>
        List<GameObject> _missionList = new List<GameObject>();

        ObjectPool _objectPool;
        GuardianRepository _guardianRepository;
        TitleRepository _titleRepository;

        /// <summary>
        /// Modal last opened by one of the Show*ModalWindow methods, or null when none is open;
        /// CloseModalWindow uses it to choose between closing a modal and going back.
        /// </summary>
        ModalWindow _activeModalWindow;
        ModalWindowManager _modalWindowManager;

        /// <summary>
        /// 前の画面に戻ることを通知するハンドラ
        /// </summary>
        public event Action onBackToPrevious = () => { };

        /// <summary>
        /// タブボタンを切り替えたことを通知するハンドラ
        /// </summary>
        public event Action onChangeTabButton = () => { };

        /// <summary>
        /// 次のページに移動することを通知するハンドラ
        /// </summary>
        public event Action onTouchNextPage = () => { };

        /// <summary>
        /// 前のページに移動することを通知するハンドラ
        /// </summary>
        public event Action onTouchPreviousPage = () => { };

        /// <summary>
        /// Passed to the scroll control on every UpdateMissionList call.
        /// </summary>
        static readonly Vector2 _CONTENT_SIZE = new Vector2(640f, 284f);

        public void Initialize(GuardianRepository guardianRepository, TitleRepository titleRepository, Action<Tab> onTabClicked, Action onModalWindowClosed,
            ModalWindowManager modalWindowManager)
        {
            _guardianRepository = guardianRepository;
            _titleRepository = titleRepository;

            // Every tab reports its value changes straight to the caller's handler.
            _missionTabList.ForEach(tab => tab.onValueChanged += onTabClicked);

            _modalWindowManager = modalWindowManager;
            // Each initializer wires the modal's close event first to this container, which clears
            // _activeModalWindow and unlocks scrolling, and then to the caller's handler.
            _modalWindowManager.SetInitializer<MissionAdviceModalWindow>(
                modalWindow => {
                    modalWindow.onClosed += ClosedModalWindowCallback;
                    modalWindow.onClosed += onModalWindowClosed;
                });
            _modalWindowManager.SetInitializer<CommonCardDetailModalWindow>(
                modalWindow => {
                    modalWindow.onClosed += ClosedModalWindowCallback;
                    modalWindow.onClosed += onModalWindowClosed;
                });
            _modalWindowManager.SetInitializer<GuardianDetailModalWindow>(
                modalWindow => {
                    modalWindow.onClosed += ClosedModalWindowCallback;
                    modalWindow.onClosed += onModalWindowClosed;
                    // Clicking the guardian description opens the skill detail modal, titled with
                    // the guardian power name and listing the cards and keywords the skill refers
                    // to.
                    modalWindow.onDescriptionAreaClicked += (GuardianModel guardianModel, AllianceModel allianceModel, BattleSkill battleSkill) => _modalWindowManager.Get<SkillDetailModalWindow>()
                        .Show(guardianModel.GuardianPowerName, battleSkill.ReferredCardInfoList, battleSkill.ReferredKeywordInfoList);
                }
            );

            // Must exist before CreateMissionList is called, since rows come only from this pool.
            _objectPool = new ObjectPool(_missionListPrefab, 0);
            _objectPool.Initialize();
        }

        /// <summary>
        /// ミッション画面を表示する
        /// </summary>
        public void Show()
        {
            _modalWindow.Show(false);
        }

        /// <summary>
        /// ミッション画面を閉じる
        /// </summary>
        public void Close()
        {
            _modalWindow.Hide();
        }

        /// <summary>
        /// デイリーミッションの受け取れる件数をセットする
        /// </summary>
        /// <param name="num">0以上の整数</param>
        public void SetDailyMissionChallengableNum(int num)
        {
            _dailyMissionBadgeCountText.text = num.ToString();
        }

        public void ShowDailyMissionChallengableNum()
        {
            // Toggles the text's parent object, so whatever shares that parent (such as a badge
            // background) shows and hides with the number.
            _dailyMissionBadgeCountText.transform.parent.gameObject.SetActive(true);
        }

        public void HideDailyMissionChallengableNum()
        {
            _dailyMissionBadgeCountText.transform.parent.gameObject.SetActive(false);
        }

        /// <summary>
        /// リミテッドミッションの受け取れる件数をセットする
        /// </summary>
        /// <param name="num">0以上の整数</param>
        public void SetLimitedMissionChallengableNum(int num)
        {
            _limitedMissionBadgeCountText.text = num.ToString();
        }

        public void ShowLimitedMissionChallengableNum()
        {
            // Same as the daily badge: the parent object is toggled, not the text itself.
            _limitedMissionBadgeCountText.transform.parent.gameObject.SetActive(true);
        }

        public void HideLimitedMissionChallengableNum()
        {
            _limitedMissionBadgeCountText.transform.parent.gameObject.SetActive(false);
        }

        /// <summary>
        /// ミッションリストを作成、リストに追加する
        /// </summary>
        /// <param name="userMissionModel">ユーザーミッションモデル</param>
        public void CreateMissionList(UserMissionModel userMissionModel, Action<UserMissionModel> touchItemHandler, Action<UserMissionModel> touchAdviceHandler)
        {
            // Pooled rows can carry state from an earlier page; every field set below is
            // overwritten on each call for that reason.
            var missionObject = _objectPool.Get();
            missionObject.transform.SetParent(_missionScrollParent);

            MissionListContainer missionListContainer = missionObject.GetComponent<MissionListContainer>();
            // SetParent keeps the world transform by default, which can change the local scale, so
            // the scale is reset to keep rows at their normal size.
            missionListContainer.CachedTransform.localScale = Vector3.one;
            int rewardCount = 0;
            GuardianModel guardianModel = null;
            TitleModel titleModel = null;
            // The reward count shown depends on the reward type. Guardian and title rewards always
            // show 1 and load their model by the foreign key, which uint.Parse requires to be
            // numeric. Gem rewards use the count of the first prize item, for example 50 gems
            // gives 50, and stay 0 if no prize is found. Every other type uses RewardNum.
            if(userMissionModel.MissionModel.RewardItemType == Model.Reward.RewardType.Guardian)
            {
                rewardCount = 1;
                guardianModel = _guardianRepository.CreateById(uint.Parse(userMissionModel.MissionModel.RewardForeignKey));
            }
            else if(userMissionModel.MissionModel.RewardItemType == Model.Reward.RewardType.Title)
            {
                rewardCount = 1;
                titleModel = _titleRepository.CreateById(uint.Parse(userMissionModel.MissionModel.RewardForeignKey));
            }
            else if (userMissionModel.MissionModel.RewardItemType == Model.Reward.RewardType.Gem) 
            {
                AchievementPrize achievementPrize = AchievementManager.Instance.GetAchievementPrize(uint.Parse(userMissionModel.MissionModel.RewardForeignKey));
                if (achievementPrize != null) 
                {
                    rewardCount = achievementPrize.ItemList.FirstOrDefault().Count;
                }
            }
            else
            {
                rewardCount = userMissionModel.MissionModel.RewardNum;
            }
            missionListContainer.UpdateMission(userMissionModel, rewardCount, guardianModel, titleModel);
            // Both branches assign handlers, so a recycled row never keeps the callbacks from its
            // previous mission; rows that cannot be challenged get no-op handlers and ignore taps.
            if(userMissionModel.CanChallenge())
            {
                missionListContainer.touchItemHandler = touchItemHandler;
                missionListContainer.touchAdviceHandler = touchAdviceHandler;
            }
            else
            {
                missionListContainer.touchItemHandler = (_) => {};
                missionListContainer.touchAdviceHandler = (_) => {};
            }

            _missionList.Add(missionObject);
        }

        /// <summary>
        /// ミッション一覧リストの更新をします
        /// </summary>
        /// <param name="type">達成か未達成で表示内容が変わります</param>
        /// <param name="tabIndex">表示中のtabIndex</param>
        public void UpdateMissionList(MissionController.MissionDisplayType type, int tabIndex)
        {
            // ティッカー更新
            if(type == MissionController.MissionDisplayType.Challengable)
            {
                // The ticker text is chosen only by display type, whatever the tab.
                _ticker.Run(TextType.MISSION_SCENE_NOT_ACHIEVED_TICKER.ToString());
            }
            else
            {
                _ticker.Run(TextType.MISSION_SCENE_ACHIEVED_TICKER.ToString());
            }

            // ミッションがないときの説明文
            if (_missionList.Count == 0)
            {
                _scrollBackText.gameObject.SetActive(true);
                TextType textType;
                if (type == MissionController.MissionDisplayType.Challengable)
                {
                    if (tabIndex == MissionController.TAB_LEFT)
                    {
                        textType = TextType.MISSION_SCENE_LIST_NULL_DAILY;
                    }
                    else if (tabIndex == MissionController.TAB_CENTER)
                    {
                        textType = TextType.MISSION_SCENE_LIST_NULL_NORMAL;
                    }
                    else
                    {
                        textType = TextType.MISSION_SCENE_LIST_NULL_LIMITED;
                    }
                }
                else
                {
                    if (tabIndex == MissionController.TAB_LEFT)
                    {
                        textType = TextType.MISSION_SCENE_LIST_NULL_ACHIEVED_DAILY;
                    }
                    else if (tabIndex == MissionController.TAB_CENTER)
                    {
                        textType = TextType.MISSION_SCENE_LIST_NULL_ACHIEVED_NORMAL;
                    }
                    else
                    {
                        textType = TextType.MISSION_SCENE_LIST_NULL_ACHIEVED_LIMITED;
                    }
                }
                _scrollBackText.ReplaceTextByKey(textType.ToString());
            }
            else
            {
                _scrollBackText.gameObject.SetActive(false);
            }

            // スクロール更新
            _scrollControl.SetContentSize(_CONTENT_SIZE);
        }

        /// <summary>
        /// 全てのミッション情報を削除する
        /// </summary>
        public void DestroyAllMissionList()
        {
            // Releasing every row and clearing the list lets the next page start from an empty
            // count.
            _missionList.ForEach(missionObject => _objectPool.Release(missionObject, true));
            _missionList.Clear();
        }


        /// <summary>
        /// 引数に指定したindexのリストここまでスクロールする
        /// </summary>
        /// <param name="index">indexのリスト</param>
        /// <param name="animation">アニメーションするか否か</param>
        public void MoveScrollListIndex(int index, bool animation = true)
        {
            // Animated scrolling moves to the index over time; without animation it jumps there at
            // once.
            if (animation)
            {
                _scrollControl.MoveContentsScroll(index);
            }
            else
            {
                _scrollControl.SetContentsScroll(index);
            }
        }

        /// <summary>
        /// スクロールにロックをかけます(タブ操作含む)
        /// </summary>
        /// <param name="isLock">ロックするかどうか</param>
        public void SetScrollLock(bool isLock)
        {
            _scrollControl.SetScrollLock(isLock);
            // Locking disables every tab button. Unlocking re-enables only tabs that are not on,
            // so the selected tab stays non-interactive.
            if(isLock)
            {
                _missionTabList.ForEach(missionTab => {
                    missionTab.PatternButton.GetComponent<UIGameButton>().interactable = false;
                });
            }
            else
            {
                _missionTabList.ForEach(missionTab => {
                    if(!missionTab.IsOn)
                    {
                        missionTab.PatternButton.GetComponent<UIGameButton>().interactable = true;
                    }
                });
            }
        }

        /// <summary>
        /// タブのテキストを入れ替える
        /// </summary>
        /// <param name="type">達成ミッションか未達成ミッションかで入れ替わります</param>
        public void SetTabText(MissionController.MissionDisplayType type)
        {
            // Challengable sets isAchieved to true, which picks the DAILY tab keys, the achieved
            // footer sprite and label, and the UNACHIEVED title keys. Any other type picks the
            // CLEAR keys, the unachieved sprite and label, and the ACHIEVED titles.
            bool isAchieved = type == MissionController.MissionDisplayType.Challengable;

            var textKeyDaily = isAchieved ? TextType.MISSION_SCENE_TAB_DAILY_LEFT.ToString() : TextType.MISSION_SCENE_TAB_CLEAR_LEFT.ToString();
            var textKeyNormal = isAchieved ? TextType.MISSION_SCENE_TAB_DAILY_CENTER.ToString() : TextType.MISSION_SCENE_TAB_CLEAR_CENTER.ToString();
            var textKeyLimited = isAchieved ? TextType.MISSION_SCENE_TAB_DAILY_RIGHT.ToString() : TextType.MISSION_SCENE_TAB_CLEAR_RIGHT.ToString();

            // Indexes 0 to 2 assume _missionTabTextList has at least three entries in left, center
            // and right order.
            _missionTabTextList[0].ReplaceTextByKey(textKeyDaily);
            _missionTabTextList[1].ReplaceTextByKey(textKeyNormal);
            _missionTabTextList[2].ReplaceTextByKey(textKeyLimited);

            if (isAchieved)
            {
                _fotterButtonImage.sprite = _footerButtonAchieved;
                _achievedLabelText.gameObject.SetActive(true);
                _unAchievedLabelText.gameObject.SetActive(false);
            }
            else
            {
                _fotterButtonImage.sprite = _footerButtonUnachieved;
                _achievedLabelText.gameObject.SetActive(false);
                _unAchievedLabelText.gameObject.SetActive(true);
            }
            _titleJp.ReplaceTextByKey(isAchieved ? TextType.MISSION_SCENE_TITLE_UNACHIEVED_JP.ToString() : TextType.MISSION_SCENE_TITLE_ACHIEVED_JP.ToString());
            _titleEn.ReplaceTextByKey(isAchieved ? TextType.MISSION_SCENE_TITLE_UNACHIEVED_EN.ToString() : TextType.MISSION_SCENE_TITLE_ACHIEVED_EN.ToString());
        }

        public void SetTab(int index)
        {
            // Only the chosen tab is switched on here; every tab then redraws its view from its
            // own IsOn state.
            _missionTabList[index].IsOn = true;
            _missionTabList.ForEach(tab => tab.UpdateView());
        }

        /// <summary>
        /// アドバイス表示モーダルウィンドウを表示します
        /// </summary>
        /// <param name="comment">表示するアドバイス</param>
        /// <param name="characterId">表示するキャラID</param>
        public void ShowAdviceModalWindow(string comment, uint characterId)
        {
            // The modal is recorded before it is shown so that a later CloseModalWindow can hide
            // it.
            _activeModalWindow = _modalWindowManager.Get<MissionAdviceModalWindow>();
            _modalWindowManager.Get<MissionAdviceModalWindow>().Show(comment, characterId);
        }


        /// <summary>
        /// モーダルウィンドウを表示します
        /// </summary>
        /// <param name="cardInfo">表示するカード</param>
        public void ShowCardDetailModalWindow(CardInfo cardInfo)
        {
            _activeModalWindow = _modalWindowManager.Get<CommonCardDetailModalWindow>();
            _modalWindowManager.Get<CommonCardDetailModalWindow>().Show(cardInfo);
        }

        /// <summary>
        /// モーダルウィンドウを表示します
        /// </summary>
        public void ShowGuardianDetailModalWindow(GuardianModel guardianModel, AllianceModel AllianceModel, SkillModel skillModel, Dictionary<string, SkillKeywordModel> keyToSkillKeywordModelMap)
        {
            // A BattleSkill is built from the skill model and keyword map so that the modal
            // receives the skill in its battle form.
            BattleSkill battleSkill = new BattleSkill(skillModel, keyToSkillKeywordModelMap);
            _activeModalWindow = _modalWindowManager.Get<GuardianDetailModalWindow>();
            _modalWindowManager.Get<GuardianDetailModalWindow>().Show(guardianModel, AllianceModel, battleSkill);
        }

        /// <summary>
        /// モーダルウィンドウを閉じます
        /// </summary>
        public void CloseModalWindow()
        {
            // With no modal open, a close request is treated as going back from the screen.
            // Otherwise only the modal closes, and scrolling and tabs are unlocked again.
            if(_activeModalWindow == null)
            {
                onBackToPrevious();
            }
            else
            {
                _activeModalWindow.Hide();
                _activeModalWindow = null;
                SetScrollLock(false);
            }
        }

        /// <summary>
        /// Hooked to the close event of every modal type registered in Initialize, so a modal
        /// closed by its own controls also clears the record and unlocks scrolling.
        /// </summary>
        public void ClosedModalWindowCallback()
        {
            _activeModalWindow = null;
            SetScrollLock(false);
        }

        /// <summary>
        /// ページングの更新処理
        /// </summary>
        /// <param name="currentPage">現在のページ</param>
        /// <param name="lastPage">最後のページ</param>
        public void UpdatePageText(int currentPage, int lastPage)
        {
            // Example: page 1 of 3 hides previous, shows next and reads "1 / 3"; page 1 of 1 hides
            // both buttons.
            _previousPageButton.gameObject.SetActive(currentPage != 1);
            _nextPageButton.gameObject.SetActive(currentPage != lastPage);
            _pageText.text = string.Format("{0} / {1}", currentPage, lastPage);
        }

        /// <summary>
        /// The UI button methods below only relay the press; the events start with empty handlers,
        /// so raising them with no subscriber is harmless.
        /// </summary>
        public void OnChangeTabButton()
        {
            onChangeTabButton();
        }

        public void OnTouchNextPage()
        {
            onTouchNextPage();
        }

        public void OnTouchPreviousPage()
        {
            onTouchPreviousPage();
        }

        /// <summary>
        /// Members are turned into localization keys with ToString(), so renaming one changes the
        /// key that is looked up.
        /// </summary>
        enum TextType
        {
            MISSION_SCENE_TAB_DAILY_LEFT,
            MISSION_SCENE_TAB_DAILY_CENTER,
            MISSION_SCENE_TAB_DAILY_RIGHT,

            MISSION_SCENE_TAB_CLEAR_LEFT,
            MISSION_SCENE_TAB_CLEAR_CENTER,
            MISSION_SCENE_TAB_CLEAR_RIGHT,

            MISSION_SCENE_LIST_NULL_ACHIEVED_DAILY,
            MISSION_SCENE_LIST_NULL_ACHIEVED_NORMAL,
            MISSION_SCENE_LIST_NULL_ACHIEVED_LIMITED,

            MISSION_SCENE_LIST_NULL_DAILY,
            MISSION_SCENE_LIST_NULL_NORMAL,
            MISSION_SCENE_LIST_NULL_LIMITED,

            MISSION_SCENE_TITLE_ACHIEVED_EN,
            MISSION_SCENE_TITLE_ACHIEVED_JP,
            MISSION_SCENE_TITLE_UNACHIEVED_EN,
            MISSION_SCENE_TITLE_UNACHIEVED_JP,

            MISSION_SCENE_ACHIEVED_TICKER,
            MISSION_SCENE_NOT_ACHIEVED_TICKER,
        }
    }
}
