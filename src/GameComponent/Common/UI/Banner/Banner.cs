/*
 * One clickable banner. Initialize keeps its model, loads its localized image and prepares a web
 * view. OnClickBanner then acts on the model's banner type: it opens an external URL, switches
 * scene, opens a support-site page in the web view, or passes a mission ID to the callback. Param1
 * carries the type-specific argument.
 */
using System;
using Mana.Framework;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.Resource;
using Mana.Scene;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using SceneParameter = Mana.Model.SceneParameter;
using BannerType = Mana.Model.MainMenu.BannerType;
using Mana.Model.MasterData;

namespace Mana.GameComponent.Common.UI.Banner
{
    /// <summary>
    /// MissionChannelのようなアコーディオンタイプのメニュー用のバナー
    /// 他のメニューでも使用可
    /// バナータイプ毎に、クリック時の遷移先が異なる
    /// </summary>
    public class Banner : GameBehaviour
    {
        [SerializeField]
        private RawImage _bannerImage;

        private BannerModel _bannerModel;
        private Action<int> _onMissionBannerClicked;

        private SakashoWebView _webView = new SakashoWebView();

        public void Initialize(BannerModel bannerModel, Action<int> onMissionBannerClicked = null)
        {
            _bannerModel = bannerModel;

            _bannerImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadLocalizedTexture<Texture>(
                ResourceManager.TextureType.Banner, _bannerModel.ImagePath);

            _webView.Initialize();
            // A null callback keeps any callback stored by an earlier Initialize call.
            if (onMissionBannerClicked != null)
            {
                _onMissionBannerClicked = onMissionBannerClicked;
            }
        }

        /// <summary>
        /// バナーをクリックした際の処理
        /// 各バナータイプ毎に遷移先が異なる
        /// </summary>
        public void OnClickBanner()
        {
            // Initialize must run first, since the model is read here.
            switch (_bannerModel.BannerType)
            {
                case BannerType.Browser:
                    Application.OpenURL(_bannerModel.Param1);

                    // ブラウザが表示されている間にタッチガードが効いていると嫌なので解除しておきます
                    TouchGuardManager.Instance.Clear(string.Empty);
                    break;

                case BannerType.Colosseum:
                    SceneSwitcher.SwitchScene(Scenes.Colosseum);
                    break;

                case BannerType.Gacha:
                    SceneSwitcher.SwitchScene(Scenes.Gacha);
                    break;

                case BannerType.Episode:
                    // uint.Parse throws if Param1 is not a whole number.
                    uint episodeId = uint.Parse(_bannerModel.Param1);
                    var sceneParam = new SceneParameter.StorySceneParam(SceneParameter.StorySceneParam.SceneType.EpisodeSelect, episodeId);
                    SceneSwitcher.SwitchScene(Scenes.Story, sceneParam);
                    break;

                case BannerType.Information:
                    // An empty Param1 opens the information page; any other value opens the detail
                    // target with Param1 as its argument.
                    var target = Service.SakashoGetSupportSiteUrlProcess.Target.Information;
                    if (!string.IsNullOrEmpty(_bannerModel.Param1))
                    {
                        target = Service.SakashoGetSupportSiteUrlProcess.Target.InformationDetail;
                    }

                    // Subscribe starts the open, and AddTo(this) disposes the subscription when
                    // this component's GameObject is destroyed.
                    _webView.Open(target, _bannerModel.Param1).Subscribe().AddTo(this);
                    break;

                case BannerType.Mission:
                    // Mission banners do nothing without a callback; int.Parse throws on a
                    // non-numeric Param1.
                    if (_onMissionBannerClicked != null)
                    {
                        _onMissionBannerClicked(int.Parse(_bannerModel.Param1));
                    }
                    break;

                case BannerType.Arena:
                    SceneSwitcher.SwitchScene(Scenes.Arena);
                    break;

                default:
                    // Any other banner type is reported through MANA_ASSERT with the
                    // invalid-parameters code.
                    MANA_ASSERT.Fail(Model.Config.ErrorCode.INVALID_PARAMETERS, "不正なバナータイプです:" + _bannerModel.BannerType.ToString());
                    break;
            }
        }
    }
}
