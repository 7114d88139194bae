/*
 * One entry in a news list, built once per news item. Initialize copies a news model's date,
 * label, colours, period, title and body into the view. It may also start an async banner download
 * that reveals the body image only if the download succeeds. OnClicked hides the "new" badge and
 * publishes the model on OnClickedAsObservable, which the parent list listens to.
 */
using System;
using Mana.Framework.WebTexture;
using Mana.Library;
using Mana.Model.Information;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.Modal
{
    /// <summary>
    /// お知らせモーダル以下で使われるリスト
    /// お知らせの数だけ生成し使用する
    /// </summary>
    public class PickupInformationListCommon : GameBehaviour
    {
        /// <summary>
        /// 背景用
        /// </summary>
        [Tooltip("背景用")]
        [SerializeField] 
        private RawImage _baseImage;

        /// <summary>
        /// お知らせの日付が載っているタイトルバー部分
        /// </summary>
        [SerializeField] 
        [Tooltip("お知らせの日付が載っているタイトルバー部分")]
        private Image _titleImage;

        /// <summary>
        /// '重要'のようなラベルの背景画像
        /// </summary>
        [Tooltip("'重要'のようなラベルの背景画像")]
        [SerializeField] private Image _titleLabelImage;

        /// <summary>
        /// '重要'のようなラベル
        /// </summary>
        [SerializeField]
        [Tooltip("'重要'のようなラベル")]
        private Text _labelText;

        /// <summary>
        /// お知らせ掲示の日時
        /// </summary>
        [SerializeField] 
        [Tooltip("お知らせ掲示の日時")]
        private Text _dateText;

        /// <summary>
        /// New表示のバッジ
        /// </summary>
        [SerializeField] 
        [Tooltip("New表示のバッジ")]
        private GameObject _badgeNewGameObject;

        /// <summary>
        /// お知らせの画像
        /// </summary>
        [SerializeField] 
        [Tooltip("お知らせの画像")]
        private RawImage _bodyImage;
        /// <summary>
        /// お知らせの画像の高さ
        /// </summary>
        [Tooltip("お知らせの画像の高さ")] 
        [SerializeField]
        private LayoutElement _bodyImageLayoutElement;

        /// <summary>
        /// お知らせの期間表示コンテナオブジェクト
        /// </summary>
        [Tooltip("お知らせの期間表示コンテナオブジェクト")] 
        [SerializeField] 
        private GameObject _periodTextContainerGameObject;

        /// <summary>
        /// お知らせの期間表示テキスト
        /// </summary>
        [Tooltip("お知らせの期間表示テキスト")] 
        [SerializeField]
        private Text _periodText;

        /// <summary>
        /// 画像の上に表示するタイトルテキスト
        /// </summary>
        [Tooltip("画像の上に表示するタイトルテキスト")]
        [SerializeField] 
        private Text _titleText;

        /// <summary>
        /// 本文
        /// </summary>
        [SerializeField] 
        [Tooltip("本文")]
        private Text _bodyText;
        
        /// <summary>
        /// お知らせのモデル
        /// </summary>
        private NewsTopModel _newsTopModel;
        
        /// <summary>
        /// 初期化メソッド
        /// </summary>
        /// <param name="newsTopModel"></param>
        public void Initialize(NewsTopModel newsTopModel)
        {
            // Stored so OnClicked can publish the same model.
            _newsTopModel = newsTopModel;
            
            // OpenedAt is Unix time, converted to local time and shown as year/month/day
            // hour:minute.
            var date = DateTimeUtil.UnixTimeToLocalDateTime(newsTopModel.MetaInformation.OpenedAt.Value);
            _dateText.text = date.ToString("yyyy/MM/dd HH:mm");

            // The badge reflects the read flag at setup; OnClicked hides it without changing the
            // model.
            _badgeNewGameObject.SetActive(!newsTopModel.IsRead);
            
            _labelText.text = newsTopModel.MetaInformation.KindName;
            _baseImage.color = newsTopModel.ColorForBackground;
            _titleLabelImage.color = newsTopModel.ColorForLabel;
            _titleImage.color = newsTopModel.ColorForTitleBar;
            // The image stays hidden until a banner finishes loading, so a missing or failed
            // banner leaves no empty frame.
            _bodyImage.gameObject.SetActive(false);

            // A banner is requested only when one exists and has a positive height. A height of 0
            // skips the download.
            if (newsTopModel.HasExtraBanner && newsTopModel.ExtraBannerHeight > 0)
            {
                _SetBannerImage(newsTopModel.ExtraBanner, newsTopModel.ExtraBannerHeight);
            }

            if (newsTopModel.HasExtraPeriod)
            {
                _periodTextContainerGameObject.SetActive(true);
                _periodText.text = newsTopModel.ExtraPeriod;
            }
            else
            {
                // The period row is toggled both ways, so each item shows it only when its model
                // has a period.
                _periodTextContainerGameObject.SetActive(false);
            }

            _titleText.text = newsTopModel.ExtraTitle;

            if (newsTopModel.HasExtraBody)
            {
                _bodyText.text = newsTopModel.ExtraBody;
            }
            else
            {
                // Without a body the text object is deactivated rather than left holding empty
                // text.
                _bodyText.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// クリックのstreamを返す
        /// </summary>
        public IObservable<NewsTopModel> OnClickedAsObservable()
        {
            return _onClickSubject.AsObservable();
        }

        /// <summary>
        /// クリック
        /// </summary>
        public void OnClicked()
        {
            // The badge is hidden right away in the view before listeners hear about the click.
            _badgeNewGameObject.SetActive(false);
            _onClickSubject.OnNext(_newsTopModel);
        }

        /// <summary>
        /// クリックのstream
        /// </summary>
        private Subject<NewsTopModel> _onClickSubject = new Subject<NewsTopModel>();

        /// <summary>
        /// Holds the pending banner load. Clear disposes it and leaves the container usable for the
        /// next load.
        /// </summary>
        private CompositeDisposable _loadBannerSubscriptions = new CompositeDisposable();

        private void _SetBannerImage(string bannerPath, float bannerHeight)
        {
            // Cancels any earlier download first, so a slower earlier response cannot overwrite a
            // newer banner.
            _loadBannerSubscriptions.Clear();
            // The banner path is relative to "static/img/"; for example "a.png" becomes
            // "static/img/a.png".
            var wwwPath = "static/img/" + bannerPath;
            WebTextureManager.LoadAsync(wwwPath)
                .DoOnError(_ => { })
                .CatchIgnore()
                .Subscribe(sprite =>
                {
                    _bodyImage.texture = sprite.texture;
                    _bodyImage.gameObject.SetActive(true);
                    // The layout reserves the height given by the model, for example 300 gives a
                    // minHeight of 300 for the banner.
                    _bodyImageLayoutElement.minHeight = bannerHeight;
                })
                .AddTo(_loadBannerSubscriptions);
        }
    }
}
