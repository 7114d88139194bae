/*
 * Renders one mission row. UpdateMission takes a user mission and its reward details, then
 * switches the row between cleared and uncleared looks, fills the reward thumbnail by reward type,
 * draws the progress text and bar, and shows a remaining-time label for missions that are not
 * normal ones. The model from the last UpdateMission call is kept in UserMissionModel and passed
 * to touchItemHandler or touchAdviceHandler when the item or advice button is clicked.
 * ToBeProgressNoticeWindowView and ToBeProgressListWindowView hide parts of the row for other
 * windows, so they must run after UpdateMission, which can turn some of those parts back on.
 */
using System;
using Mana.GameComponent.Common.UI;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Gacha.UI
{
    public class MissionListContainer : GameBehaviour
    {
        /// <summary>
        /// Starts as a no-op, so a click before the owner assigns a handler does nothing.
        /// OnClickItemButton passes it the model from the last UpdateMission call.
        /// </summary>
        public Action<Model.PlayerData.UserMissionModel> touchItemHandler = (a) => {};
        
        /// <summary>
        /// Called by OnClickAdviceButton with the current UserMissionModel, and also defaults to a
        /// no-op.
        /// </summary>
        public Action<Model.PlayerData.UserMissionModel> touchAdviceHandler = (a) => {};

        [SerializeField]
        private Image _missionBaseImage;

        [SerializeField]
        private Image _misionTypeImage;

        [SerializeField]
        private Text _missionDescriptionText;

        [SerializeField]
        private Text _missionRestTimeText;

        [SerializeField]
        private Button _itemButton;
        [SerializeField]
        private RawImage _itemImage;
        [SerializeField]
        private Text _itemNameText;
        [SerializeField]
        private Text _itemNumText;
        [SerializeField]
        private Text _itemTitleText;
        [SerializeField]
        private Image _itemCenterBarImage;
        [SerializeField]
        private Image _goldenCardIconImage;
        [SerializeField]
        private Image _goldenCardFrameImage;

        [SerializeField]
        private RectTransform _barSprite;
        [SerializeField]
        private Text _progressCountText;

        [SerializeField]
        private GameObject _limitTimeFrame;
        [SerializeField]
        private Text _limitTimeText;

        [SerializeField]
        private GameObject _clearFrame;

        [SerializeField]
        private PatternButton _hintButton;

        [SerializeField]
        private Image _thumbnailFrameImage;

        /// <summary> 0がタップ可能なアイテムの時のframe画像, 1がタップ不可能なアイテムの時のframe画像 </summary>
        [SerializeField]
        [Tooltip("0がタップ可能なアイテムの時のframe画像, 1がタップ不可能なアイテムの時のframe画像")]
        private Sprite[] _thumbnailFrameSprites;

        /// <summary>
        /// Used for the texts and the center bar of uncleared missions. Cleared missions use white
        /// text on _CLEARED_BG_COLOR instead.
        /// </summary>
        [SerializeField]
        private Color _CHALENGEABLE_TEXT_COLOR = new Color(4f / 255f, 8f / 255f, 37f / 255f);
        [SerializeField]
        private Color _CLEARED_BG_COLOR = new Color(0f, 0f, 0.2f);

        /// <summary>
        /// Null until the first UpdateMission call, so the click handlers receive null if a button
        /// is clicked before then.
        /// </summary>
        public Model.PlayerData.UserMissionModel UserMissionModel { get; private set; }

        public void UpdateMission(Model.PlayerData.UserMissionModel userMissionModel,
            int rewardNum, 
            Model.MasterData.GuardianModel guardianModel = null, Model.MasterData.TitleModel titleModel = null)
        {
            UserMissionModel = userMissionModel;

            // Both branches set the same frames, colors and hint state, so a row reused for
            // another mission never keeps the previous mission's look.
            if (userMissionModel.IsClear())
            {
                // クリアしている時の見た目
                _clearFrame.SetActive(true);
                _limitTimeFrame.SetActive(false);

                _missionDescriptionText.color = Color.white;
                _itemNameText.color = Color.white;
                _progressCountText.color = Color.white;
                _itemTitleText.color = Color.white;
                _itemCenterBarImage.color = Color.white;
                _missionBaseImage.color = _CLEARED_BG_COLOR;

                // The hint is offered only while the mission is still uncleared, so it is both
                // hidden and disabled here.
                _hintButton.gameObject.SetActive(false);
                _hintButton.SetButtonEnabled(false);
            }
            else
            {
                // 未クリアの時の見た目
                _clearFrame.SetActive(false);
                // Shown here, but hidden again further down for normal missions, and only when
                // _limitTimeText is assigned.
                _limitTimeFrame.SetActive(true);

                _missionDescriptionText.color = _CHALENGEABLE_TEXT_COLOR;
                _itemNameText.color = _CHALENGEABLE_TEXT_COLOR;
                _progressCountText.color = _CHALENGEABLE_TEXT_COLOR;
                _itemTitleText.color = _CHALENGEABLE_TEXT_COLOR;
                _itemCenterBarImage.color = _CHALENGEABLE_TEXT_COLOR;
                _missionBaseImage.color = Color.white;

                _hintButton.gameObject.SetActive(true);
                _hintButton.SetButtonEnabled(true);
            }

            if (_missionDescriptionText != null)
            {
                // ミッションなので表示名
                _missionDescriptionText.text = userMissionModel.MissionModel.Title;
            }

            //報酬によって描画を変える
            _goldenCardIconImage.gameObject.SetActive(false);
            // Both golden overlays are reset before the switch because only the Card case can turn
            // them back on. Without this reset, a row that last showed a golden card would keep
            // its overlays.
            _goldenCardFrameImage.gameObject.SetActive(false);
            // Each case sets interactivity, texture, name, count visibility and frame sprite. A
            // reward type not listed here leaves all of these as they were.
            switch (userMissionModel.MissionModel.RewardItemType)
            {
                case Model.Reward.RewardType.Gem:
                    // Currency-like rewards cannot be tapped and use the non-tappable frame at
                    // index 1. The count reads "x" plus rewardNum, so 50 gives "x50".
                    _itemButton.interactable = false;
                    _itemImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.Item, Model.Config.GEM_ITEM_IMAGE_ID);
                    _itemNameText.text = LocalizationManager.Instance.GetText(TextType.COMMON_ITEM_GEM.ToString());
                    _itemNumText.gameObject.SetActive(true);
                    _itemNumText.text = "x" + rewardNum;
                    _thumbnailFrameImage.sprite = _thumbnailFrameSprites [1];
                    break;
                case Model.Reward.RewardType.Dust:
                    _itemButton.interactable = false;
                    _itemImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.Item, Model.Config.DUST_ITEM_IMAGE_ID);
                    _itemNameText.text = LocalizationManager.Instance.GetText(TextType.COMMON_ITEM_DUST.ToString());
                    _itemNumText.gameObject.SetActive(true);
                    _itemNumText.text = "x" + rewardNum;
                    _thumbnailFrameImage.sprite = _thumbnailFrameSprites [1];
                    break;
                case Model.Reward.RewardType.Card:
                    // Card rewards can be tapped only while the mission is uncleared, which
                    // matches the tappable frame at index 0.
                    _itemButton.interactable = !userMissionModel.IsClear();
                    // RewardForeignKey holds the card id as text. uint.Parse throws if the text is
                    // not an unsigned decimal number.
                    var cardModel = Model.Card.CardInfo.Create(uint.Parse(userMissionModel.MissionModel.RewardForeignKey));
                    _itemImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.Card, cardModel.ImageId);
                    _itemNameText.text = cardModel.Name;
                    _goldenCardIconImage.gameObject.SetActive(cardModel.IsGolden);
                    _goldenCardFrameImage.gameObject.SetActive(cardModel.IsGolden);
                    _itemNumText.gameObject.SetActive(true);
                    _itemNumText.text = "x" + rewardNum;
                    _thumbnailFrameImage.sprite = _thumbnailFrameSprites [0];
                    break;
                case Model.Reward.RewardType.Coin:
                    _itemButton.interactable = false;
                    _itemImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.Item, Model.Config.COIN_ITEM_IMAGE_ID);
                    _itemNameText.text = LocalizationManager.Instance.GetText(TextType.COMMON_ITEM_COIN.ToString());
                    _itemNumText.gameObject.SetActive(true);
                    _itemNumText.text = "x" + rewardNum;
                    _thumbnailFrameImage.sprite = _thumbnailFrameSprites [1];
                    break;
                case Model.Reward.RewardType.Ticket:
                    _itemButton.interactable = false;
                    // For tickets, the foreign key is parsed the same way and used to look up the
                    // gacha hall entry. That entry's ID picks the ticket thumbnail.
                    var ticketModel = Repository.MasterData.GachaHallRepository.GetRepository().CreateById(uint.Parse(userMissionModel.MissionModel.RewardForeignKey));
                    _itemImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.GachaTicketThumbnail, ticketModel.ID);
                    _itemNameText.text = ticketModel.TicketName;
                    _itemNumText.gameObject.SetActive(true);
                    _itemNumText.text = "x" + rewardNum;
                    _thumbnailFrameImage.sprite = _thumbnailFrameSprites [1];
                    break;
                case Model.Reward.RewardType.Guardian:
                    // Without a guardianModel the item view is left as it was before this call,
                    // since the name comes from that model.
                    if (guardianModel != null)
                    {
                        _itemButton.interactable = !userMissionModel.IsClear();
                        // Here the foreign key string is passed straight to LoadTexture as the
                        // item image id, without parsing.
                        _itemImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.Item, userMissionModel.MissionModel.RewardForeignKey);
                        // Japanese uses SubName, and every other language uses Name.
                        _itemNameText.text = LocalizationManager.Instance.IsJapanese() ? guardianModel.SubName : guardianModel.Name;
                        // Guardians and titles have no count, so the number text is hidden.
                        _itemNumText.gameObject.SetActive(false);
                        _thumbnailFrameImage.sprite = _thumbnailFrameSprites [0];
                    }
                    break;
                case Model.Reward.RewardType.Title:
                    // As with guardians, a missing titleModel leaves the item view untouched.
                    if (titleModel != null)
                    {
                        _itemButton.interactable = false;
                        _itemImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.Item, Model.Config.TITLE_ITEM_IMAGE_ID);
                        // The localized label and the title name are joined with " : ".
                        _itemNameText.text = LocalizationManager.Instance.GetText("MISSION_SCENE_TITLE_NAME")+" : "+titleModel.Name;
                        _itemNumText.gameObject.SetActive(false);
                        _thumbnailFrameImage.sprite = _thumbnailFrameSprites [1];
                    }
                    break;
                case Model.Reward.RewardType.ArenaChip:
                    _itemButton.interactable = false;
                    _itemImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.Item, Model.Config.ARENA_CHIP_ITEM_IMAGE_ID);
                    _itemNameText.text = LocalizationManager.Instance.GetText(TextType.COMMON_ITEM_ARENA_CHIP.ToString());
                    _itemNumText.gameObject.SetActive(true);
                    _itemNumText.text = "x" + rewardNum;
                    _thumbnailFrameImage.sprite = _thumbnailFrameSprites [1];
                    break;
            }

            _progressCountText.text = userMissionModel.CurrentNum + "/" + userMissionModel.MissionModel.ConditionNum;
            // The cast makes this a float division. For example, 3 of 10 scales the bar to 0.3 on
            // x, while y and z stay at 1.
            _barSprite.transform.localScale = new Vector3((float)userMissionModel.CurrentNum / userMissionModel.MissionModel.ConditionNum, 1f, 1f);

            // The remaining-time label is handled only when its text is assigned. Otherwise the
            // frame keeps the state set in the branches above.
            if (_limitTimeText != null)
            {
                // Cleared and normal missions show no deadline, which undoes the activation done
                // in the uncleared branch.
                if (userMissionModel.IsClear() || userMissionModel.MissionModel.IsNormalMission)
                {
                    _limitTimeFrame.SetActive(false);
                }
                else
                {
                    // Limited missions supply a ready-made span. Other missions count down to
                    // ResetsAt, parsed as a date string and compared with the current JST time.
                    var remainTimeString =
                        userMissionModel.MissionModel.IsLimitedMission
                        ? _GetRemainTimeByTimeSpan(userMissionModel.MissionModel.RestTimeSpan)
                        : _GetRemainTimeByClosedAtString(userMissionModel.ResetsAt);
                    _limitTimeFrame.SetActive(true);
                    _limitTimeText.text = remainTimeString;
                }
            }
        }

        /// <summary>
        /// Hides the name, title, center bar, golden icon, clear frame and hint, but leaves the
        /// image, count and progress visible. UpdateMission reactivates the clear frame for cleared
        /// missions, so call this after it.
        /// </summary>
        public void ToBeProgressNoticeWindowView()
        {
            _itemNameText.gameObject.SetActive(false);
            _itemTitleText.gameObject.SetActive(false);
            _itemCenterBarImage.gameObject.SetActive(false);
            _goldenCardIconImage.gameObject.SetActive(false);
            _clearFrame.SetActive(false);
            _hintButton.CachedGameObject.SetActive(false);
        }

        /// <summary>
        /// A lighter variant that hides only the clear frame and the hint button. It has the same
        /// ordering requirement after UpdateMission.
        /// </summary>
        public void ToBeProgressListWindowView()
        {
            _clearFrame.SetActive(false);
            _hintButton.CachedGameObject.SetActive(false);
        }

        public void OnClickItemButton()
        {
            touchItemHandler(UserMissionModel);
        }

        public void OnClickAdviceButton()
        {
            touchAdviceHandler(UserMissionModel);
        }

        private string _GetRemainTimeByClosedAtString(string closedAtString)
        {
            // DateTime.Parse throws a FormatException on a string it cannot read.
            var closedAt = DateTime.Parse(closedAtString);
            // A deadline at least a minute in the past gives a negative component, so
            // _GetRemainTimeByTimeSpan returns an empty label.
            var remainTime = closedAt - TimeManager.Instance.GetCurrentJSTTime();

            return _GetRemainTimeByTimeSpan(remainTime);
        }

        /// <summary>
        /// Picks the largest non-zero unit. For example, 2 days 5 hours gives the day text with 2,
        /// 3 hours 20 minutes gives the hour text with 3, and 45 minutes gives the minute text with
        /// 45. Seconds are dropped, so any span under a minute, including a slightly negative one,
        /// gives the minute text with 0.
        /// </summary>
        private string _GetRemainTimeByTimeSpan(TimeSpan remainTime)
        {
            string timeType = TextType.GACHA_SCENE_REMAIN_TIME_MINUTE.ToString();
            int remainTimeNum = remainTime.Minutes;

            // Negative spans, and spans of _INFINITE_DAY days or more (for example 400 days),
            // return an empty string so that no deadline is shown.
            if (remainTime.Days < 0 ||
                remainTime.Hours < 0 ||
                remainTime.Minutes < 0 ||
                remainTime.Days >= _INFINITE_DAY)
            {
                return string.Empty;
            }

            if (remainTime.Days > 0)
            {
                timeType = TextType.GACHA_SCENE_REMAIN_TIME_DAY.ToString();
                remainTimeNum = remainTime.Days;
            }
            else if (remainTime.Hours > 0)
            {
                timeType = TextType.GACHA_SCENE_REMAIN_TIME_HOUR.ToString();
                remainTimeNum = remainTime.Hours;
            }

            // The number is passed as the argument of the localized text for the chosen key.
            return LocalizationManager.Instance.GetText(timeType, remainTimeNum);
        }

        /// <summary>
        /// A span of this many days or more counts as having no deadline.
        /// </summary>
        private static readonly int _INFINITE_DAY = 365;

        /// <summary>
        /// Each member is turned into a string with ToString and used as a localization key.
        /// </summary>
        private enum TextType
        {
            COMMON_ITEM_GEM,
            COMMON_ITEM_DUST,
            COMMON_ITEM_COIN,
            COMMON_ITEM_ARENA_CHIP,
            GACHA_SCENE_REMAIN_TIME_NONE,
            GACHA_SCENE_REMAIN_TIME_MINUTE,
            GACHA_SCENE_REMAIN_TIME_DAY,
            GACHA_SCENE_REMAIN_TIME_HOUR,
        }
    }
}
