/*
 * Plays a gacha draw sequence in three stages, using the result cards held by
 * GachaSceneController. CreateMovie picks an animation by a weighted lottery on the highest card
 * rarity. A coroutine then loads and spawns the matching SpriteStudio prefab and stores its
 * PartsRoot. StartMovie plays that animation and routes taps, the back key and the animation's own
 * end hook to AnimationFinishCallback, which completes the observable it returned.
 * StartGachaResultAnimation then shows the result cards one at a time, waiting for a tap on each,
 * and restores the header, footer and background when done. Initialize must run first, StartMovie
 * needs CreateMovie's observable to have fired, and _backKeySeq tracks the back-key entry swapped
 * at each stage change.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Gacha.UI;
using Mana.Model.Card;
using static Mana.Model.Config;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;
using Mana.Resource;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Gacha.Controller
{
    /// <summary>
    /// ガチャ演出再生用Controller
    /// プレハブ作成時に「PartsName=="SE"」のcell"でSE再生
    /// </summary>
    public class GachaAnimationController : GameBehaviour
    {
        /// <summary>
        /// SpriteStudioの再生タイプ,LoopAnimation
        /// </summary>
        private const int _SS_ANIME_NO_LOOP = 1;

        /// <summary>
        /// カード枚数テキスト
        /// </summary>
        private const string _CARD_NUM_TEXT = "{0}/{1}";

        /// <summary>
        /// SpriteStudio用オブジェクト格納Transform
        /// </summary>
        [SerializeField]
        private Transform _spriteStudioRootView = null;

        /// <summary>
        /// ガチャスキップコンポーネント
        /// </summary>
        [SerializeField]
        private GachaMovieSkip _gachaMovieSkip = null;

        /// <summary>
        /// カード詳細画面
        /// </summary>
        [SerializeField]
        private GachaMovieResultCardDetailContainer _gachaMovieResultCardDetailContainer = null;

        /// <summary>
        /// ルートコンテンツ上のコンテナ
        /// </summary>
        [SerializeField]
        private GameObject _rootContentsContainer = null;

        /// <summary>
        /// ヘッダーコンテナ
        /// </summary>
        [SerializeField]
        private GameObject _headerContainer = null;

        /// <summary>
        /// フッターコンテナ
        /// </summary>
        [SerializeField]
        private GameObject _footerContainer = null;

        /// <summary>
        /// スキップフレームオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _movieSkipFrameObject = null;

        /// <summary>
        /// カード枚数
        /// </summary>
        [SerializeField]
        private Text _cardNumberText = null;

        /// <summary>
        /// スキップボタン
        /// </summary>
        [SerializeField]
        private Button _skipButton = null;

        /// <summary>
        /// スキップボタンの親オブジェクト
        /// </summary>
        [SerializeField]
        private GameObject _cardNumObject = null;

        /// <summary>
        /// SSアニメーション用GameObject
        /// </summary>
        private GameObject _ssAnimation;

        /// <summary>
        /// SSアニメーション用GameObject
        /// </summary>
        private Script_SpriteStudio_PartsRoot _ssRoot;

        /// <summary>
        /// ガチャ演出管理Controller
        /// </summary>
        private GachaSceneController _gachaSceneController = null;

        /// <summary>
        /// レアリティアニメーションが終わればコールバック
        /// </summary>
        public event System.Action AnimationFinishCallback = () => { };

        /// <summary>
        /// レアリティ別に表示するカードリスト
        /// </summary>
        private List<CardInfo> _cardInfoList;

        /// <summary>
        /// ランクアップ演出
        /// </summary>
        private bool _rankupEffect;

        /// <summary>
        /// デバックガチャアニメーション設定
        /// </summary>
        private int _debugGachaAnimationIndex;

        /// <summary>
        /// デバックガチャアニメーション設定
        /// </summary>
        public int DebugGachaAnimationIndex
        {
            // A positive value replaces the lottery result for the next CreateMovie call only;
            // CreateMovie then resets it to -1, so zero or a negative value means no override.
            set { _debugGachaAnimationIndex = value; }
            get { return _debugGachaAnimationIndex; }
        }

        /// <summary>
        /// カード演出スキップレアリティ
        /// </summary>
        private uint _skipRarity;

        /// <summary>
        /// カード演出レアリティ
        /// </summary>
        private uint _currentRarity;

        /// <summary>
        /// 演出スキップ監視モジュール
        /// </summary>
        private bool _touchScreen;

        /// <summary>
        /// バックキー登録シーケンスNo
        /// </summary>
        private uint _backKeySeq;

        /// <summary>
        /// ガチャ演出準備完了通知
        /// </summary>
        private Subject<Unit> _onMovieCreatedSubject = new Subject<Unit>();

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="controller">ガチャコントローラー</param>
        public void Initialize(GachaSceneController controller)
        {
            // Must be called before anything else, since every stage reads result cards, services
            // or the background container from this controller.
            _gachaSceneController = controller;
        }

        /// <summary>
        /// 一番レアリティの高いカードを基に
        /// 演出を抽選し、演出プレハブを作成する
        /// </summary>
        public IObservable<Unit> CreateMovie()
        {
            var subject = new Subject<Unit>();

            // The highest rarity among the results decides which weight column the lottery uses;
            // LINQ Max throws InvalidOperationException if the result list is empty.
            var rarity = _gachaSceneController.ResultCardInfoList.Max(cardInfo => cardInfo.Rarity);
            // _rankupEffect is filled here and later passed to each card's detail display.
            var index = _AnimationLot(rarity, out _rankupEffect);

            // The debug override wins over the lottery and is consumed by setting it to -1, so the
            // following draw uses the lottery again.
            if (DebugGachaAnimationIndex > 0)
            {
                index = DebugGachaAnimationIndex;
                DebugGachaAnimationIndex = -1;
            }

            // Creation spans several frames, so the subject is returned now and fires once the
            // prefab is spawned and its component found.
            StartCoroutine(_CreateMovie(subject, index));

            return subject;
        }

        /// <summary>
        /// ガチャ演出アニメーション開始
        /// </summary>
        /// <returns>演出開始完了</returns>
        public IObservable<Unit> StartMovie()
        {
            var result = new Subject<Unit>();

            // アニメーションをスキップされれば完了する
            var startTime = Time.time;
            // Replaced on each StartMovie call so that whichever comes first, the natural end of
            // the animation or a skip, completes this call's observable.
            AnimationFinishCallback = () =>
            {
                result.OnNext(Unit.Default);
                result.OnCompleted();
            };

            // startTime is taken when StartMovie runs, so taps within one second of the animation
            // starting are ignored; e.g. started at 10.0s, a tap at 10.6s does nothing and one at
            // 11.2s skips.
            _gachaMovieSkip.onClick = () =>
            {
                // タッチ後1秒はスキップ不可
                if ((Time.time - startTime) < 1f) { return; }

                _SkipMovie();
            };

            // The back key skips without the one-second delay; its sequence number is kept so the
            // result stage can remove this entry.
            _backKeySeq = BackKeyManager.Instance.PushBackKey(() =>
            {
                _SkipMovie();
                TouchGuardManager.Instance.Clear();
            });

            // ガチャアニメーション開始
            _ssRoot.AnimationPlay(0, _SS_ANIME_NO_LOOP);

            // The end hook reports completion, and the user-data hook turns keys on parts named SE
            // into sound effects.
            _ssRoot.FunctionPlayEnd = AnimationEnd;
            _ssRoot.FunctionUserData = FunctionCallBackUserData;

            // スキップ用フレーム表示
            _movieSkipFrameObject.SetActive(true);

            // ヘッダーとフッターを非表示に
            _headerContainer.SetActive(false);
            // Header and footer stay hidden through the movie and the card sequence, and are shown
            // again only in the completion callback of StartGachaResultAnimation.
            _footerContainer.SetActive(false);

            // 背景設定
            _gachaSceneController.GachaBgContainer.Set(GachaBgContainer.BgType.Black);

            TeldaRel.Singleton<GameAudioManager>.Instance.PlayJingle(GameAudioManager.BankType.BGM_Common, "jing_gacha");

            // TouchGuard消去
            TouchGuardManager.Instance.Clear();

            return result;
        }

        /// <summary>
        /// ガチャ演出スキップ
        /// </summary>
        private void _SkipMovie()
        {
            // The null check makes this a no-op once the animation has ended or been skipped, so a
            // second tap or back press cannot fire the finish callback again. Clearing
            // FunctionPlayEnd before Destroy keeps AnimationEnd from also running.
            if (_ssAnimation != null)
            {
                _ssRoot.FunctionPlayEnd = null;
                Destroy(_ssAnimation);
                _ssAnimation = null;
                // Re-enables the container that _CreateMovie hid before spawning the animation.
                _rootContentsContainer.SetActive(true);
                AnimationFinishCallback();
            }
        }

        /// <summary>
        /// ガチャ結果アニメーションを開始
        /// </summary>
        /// <returns>演出開始完了</returns>
        public IObservable<Unit> StartGachaResultAnimation()
        {
            var result = new Subject<Unit>();

            TeldaRel.Singleton<GameAudioManager>.Instance.PlayBGM(GameAudioManager.BankType.BGM_Common, "bgm_gacha");

            // カード枚数表示
            _cardNumObject.SetActive(true);
            _skipButton.gameObject.SetActive(true);
            // From here on, taps advance cards instead of skipping the movie.
            _gachaMovieSkip.onClick = OnClickNextCard;

            // Drops the movie-stage back-key entry before pushing one that skips by rarity, so
            // this controller keeps only one entry registered.
            BackKeyManager.Instance.RemoveIfContains(_backKeySeq);
            _backKeySeq = BackKeyManager.Instance.PushBackKey(() =>
            {
                SkipRarity();
                TouchGuardManager.Instance.Clear();
            });

            // The callback runs after the last card, undoes the movie-stage UI changes, and then
            // completes the returned observable.
            StartCoroutine(_CardListAnimation(() =>
            {
                _gachaMovieResultCardDetailContainer.SetActive(false);

                // カード枚数非表示
                _cardNumObject.SetActive(false);

                // ヘッダーとフッター表示
                _headerContainer.SetActive(true);
                _footerContainer.SetActive(true);

                // 背景設定
                _gachaSceneController.GachaBgContainer.Set(GachaBgContainer.BgType.Default);

                _movieSkipFrameObject.SetActive(false);
                _skipButton.gameObject.SetActive(false);
                BackKeyManager.Instance.RemoveIfContains(_backKeySeq);
                result.OnNext(Unit.Default);
                result.OnCompleted();
            }));

            return result;
        }

        /// <summary>
        /// すべてのカードを一枚づつ表示
        /// </summary>
        /// <param name="onFinished">「すべてのカード表示完了時」コールバック</param>
        /// <returns>遅延実行用コルーチン</returns>
        private IEnumerator _CardListAnimation(Action onFinished)
        {
            // Clears any tap left over from before, so the first card is not dismissed as soon as
            // its minimum time passes.
            _touchScreen = false;

            int currentCount = 0;
            int totalCount = _gachaSceneController.ResultCardInfoList.Count;
            // Starts at zero of the total, e.g. "0/10" for ten cards.
            _cardNumberText.text = string.Format(_CARD_NUM_TEXT, currentCount, totalCount);

            // Zero means nothing has been skipped yet; SkipRarity raises it to the rarity of the
            // card being shown.
            _skipRarity = 0;
            _gachaMovieResultCardDetailContainer.SetActive(true);
            _gachaMovieResultCardDetailContainer.Initialize();

            foreach (var cardInfo in _gachaSceneController.ResultCardInfoList)
            {
                _currentRarity = cardInfo.Rarity;
                // Counted before the skip check, so the text matches the card's position even when
                // earlier cards were passed over; e.g. if cards 2 and 3 are skipped, the next
                // shown card reads "4/10".
                ++currentCount;
                
                // Cards at or below the skipped rarity get no display and no wait; e.g. after a
                // skip at rarity 3, later rarity 2 and 3 cards are passed and a rarity 4 card is
                // shown again.
                if (_currentRarity <= _skipRarity) { continue; }　// レアスキップ判定

                _cardNumberText.text = string.Format(_CARD_NUM_TEXT, currentCount, totalCount);
                _gachaMovieResultCardDetailContainer.Play(cardInfo, _gachaSceneController.IsNewCard(cardInfo.ID), _rankupEffect);
                // Each card stays up for at least one second. A tap during this second already
                // sets _touchScreen, so the card closes as soon as the second ends.
                yield return new WaitForSeconds(1.0f);

                // Polls once per frame until OnClickNextCard or SkipRarity sets the flag.
                while (!_touchScreen) { yield return null; }

                _gachaMovieResultCardDetailContainer.Stop();
                // Leaves one frame after Stop before the next card plays.
                yield return null;

                // Reset after that frame, so a tap made during Stop's frame is discarded.
                _touchScreen = false;
            }

            // すべてのカード表示完了
            onFinished();
        }

        /// <summary>
        /// 現在のカードを飛ばして次のカードを表示
        /// </summary>
        public void OnClickNextCard()
        {
            // Only sets a flag; the wait loop in _CardListAnimation reads it and resets it after
            // each card.
            _touchScreen = true;
        }

        /// <summary>
        /// 演出スキップ
        /// </summary>
        public void SkipRarity()
        {
            // Re-registers itself so repeated back presses keep skipping, each time replacing the
            // previous entry held in _backKeySeq.
            BackKeyManager.Instance.RemoveIfContains(_backKeySeq);
            _backKeySeq = BackKeyManager.Instance.PushBackKey(() =>
            {
                SkipRarity();
                TouchGuardManager.Instance.Clear();
            });

            // Passes over the rest of this rarity and below, then closes the current card through
            // the same flag a tap uses.
            _skipRarity = _currentRarity;
            OnClickNextCard();
        }

        /// <summary>
        /// アニメーションが終わればコールバック
        /// </summary>
        /// <returns>音を鳴らすならTrue</returns>
        public bool AnimationEnd(GameObject obj)
        {
            // Called when SpriteStudio playback ends. Clearing _ssAnimation makes a later
            // _SkipMovie do nothing; the spawned object itself is not destroyed here.
            AnimationFinishCallback();
            _rootContentsContainer.SetActive(true);

            _ssAnimation = null;
            return false;
        }

        /// <summary>
        /// SSアニメーション内でSEを再生させる
        /// </summary>
        /// <param name="ObjectControl">対象GameObject</param>
        /// <param name="PartsName">Animation実行Parts名</param>
        /// <param name="AnimationDataParts">Animation実行AnimationPackParts</param>
        /// <param name="AnimationNo">Animation実行番号</param>
        /// <param name="FrameNoDecode">Animation実行Frame番号</param>
        /// <param name="FrameNoKeyData">元フレーム番号</param>
        /// <param name="Data">ユーザー定義データ渡し用のデータ</param>
        /// <param name="FlagWayBack">再生方向</param>
        public void FunctionCallBackUserData(GameObject ObjectControl, string PartsName, Library_SpriteStudio.AnimationData AnimationDataParts, int AnimationNo, int FrameNoDecode, int FrameNoKeyData, Library_SpriteStudio.KeyFrame.ValueUser.Data Data, bool FlagWayBack)
        {
            // Only parts named exactly "SE" trigger sound, and the key's text is used as the sound
            // effect name.
            if (PartsName == "SE")
            {
                TeldaRel.Singleton<GameAudioManager>.Instance.PlaySE(GameAudioManager.BankType.SE_Common, Data.Text);
            }
        }

        /// <summary>
        /// アニメーションを抽選
        /// </summary>
        /// <param name="maxRarity"></param>
        /// <param name="rankupEffect"></param>
        /// <returns></returns>
        private int _AnimationLot(uint maxRarity, out bool rankupEffect)
        {
            rankupEffect = false;
            // Each lot row carries one weight column per rarity, plus an animation ID and a rankup
            // flag.
            var repository   = _gachaSceneController.GachaServiceManager.GachaAnimationLotRepository;
            List<GachaAnimationLotModel> _pattern = repository.CreateAll();

            uint lotSum = 0;
            Dictionary<uint, uint> lots = new Dictionary<uint, uint>();
            _pattern.ForEach(gachaAnimationLot =>
            {
                // Reflection picks the weight column by name, e.g. maxRarity 4 reads property
                // "Rarity4". A missing property yields null, so GetValue then throws, and the
                // value must be a boxed uint for the cast.
                var Rarity = gachaAnimationLot.GetType().GetProperty(string.Format("Rarity{0}", maxRarity));
                lots[gachaAnimationLot.ID] = (uint)Rarity.GetValue(gachaAnimationLot, null);
                lotSum += lots[gachaAnimationLot.ID];
            });

            // Random.Range with int arguments excludes the maximum, so lotIndex runs from 0 to
            // lotSum-1.
            var lotIndex = UnityEngine.Random.Range(0, (int)lotSum);

            // Subtracts weights until the index goes negative; e.g. with weights 10 and 30 and
            // lotIndex 25: 25-10=15, then 15-30=-15, so the second entry wins. Zero-weight entries
            // can never win.
            foreach (var lot in lots)
            {
                lotIndex -= (int)lot.Value;
                if (lotIndex < 0)
                {
                    GachaAnimationLotModel selectModel = _pattern.First(gachaAnimationLot => gachaAnimationLot.ID == lot.Key);
                    // A Rankup value of 1 turns on the rankup card effect; any other value leaves
                    // it off.
                    rankupEffect = selectModel.Rankup == 1 ? true : false;
                    return selectModel.AnimationId;
                }
            }

            // Reached only when no weight drove the index negative, which happens when there are
            // no rows or every weight for this rarity is zero.
            MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, string.Format("AnimationLot Error : maxRarity = {0}", maxRarity));
            // Gives the method a return value after the assert call.
            return 0; // for build error
        }

        /// <summary>
        /// ムービーが出来た時にCallbackが来る
        /// </summary>
        public IObservable<Unit> CreateMovieObservable()
        {
            // Subscribers receive whatever is pushed to _onMovieCreatedSubject.
            return _onMovieCreatedSubject.AsUnitObservable();
        }

        /// <summary>
        /// ガチャ演出作成
        /// </summary>
        /// <param name="subject">Callback用Subject</param>
        /// <param name="index">演出番号</param>
        /// <returns>生成完了遅延用Coroutine</returns>
        private IEnumerator _CreateMovie(Subject<Unit> subject, int index)
        {
            // floorのSetActiveを消しておく、次のFrame後にfalseすると演出が再生されない
            _rootContentsContainer.SetActive(false);

            // Frames are yielded between hiding, loading, spawning and fetching the component,
            // which spreads the work over several frames.
            yield return null;

            // プレファブ取得
            var path = string.Format("GachaMovie/Prefab/GachaMovie{0:D2}.prefab", index);
            // The index is zero-padded to two digits; e.g. 3 loads
            // "GachaMovie/Prefab/GachaMovie03.prefab".
            var prefab = TeldaRel.Singleton<ResourceManager>.Instance.Load<GameObject>(path, true);
            MANA_ASSERT.IsNotNull(prefab, string.Format("Prefab[{0}]がありません", path));

            yield return null;

            // Movie作成
            _ssAnimation = CommonUITools.SpawnPrefab(prefab, CachedTransform);
            // Spawned under this object first, then reparented below.
            MANA_ASSERT.IsNotNull(_ssAnimation, "SS Animationが設定されていません");

            // レンダリング順制御
            _ssAnimation.transform.parent = _spriteStudioRootView;

            yield return null;

            // コンポーネント取得
            _ssRoot = _ssAnimation.GetComponent<Script_SpriteStudio_PartsRoot>();
            MANA_ASSERT.IsNotNull(_ssRoot, "Componentが存在しません");

            // Fires only after _ssRoot is set, so StartMovie can be called once this subject
            // emits.
            subject.OnNext(Unit.Default);
            subject.OnCompleted();
        }
    }
}
