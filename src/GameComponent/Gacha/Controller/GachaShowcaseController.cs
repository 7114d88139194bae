/*
 * Builds the gacha showcase page. CreateGachaProductList stores every gacha hall and the free and
 * gem products on the scene controller, and BuildPage turns those lists into at most one banner
 * per hall, so the product stream must have completed first. Free and gem banners are both made by
 * _CreateGachaBanner, which instantiates the prefab under the banner parent and keeps it in
 * _gachaBanners for DestroyPage. A per-hall preference key records that a hall's banner has been
 * shown.
 */
using MIDEFEN;
using TeldaRel;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Gacha.UI;
using Mana.Library;
using static Mana.Model.Config;
using Mana.Model.Gacha;
using Mana.Model.MasterData;
using Mana.Resource;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Mana.GameComponent.Gacha.Controller
{
	/// <summary>
	/// ガシャカテゴリーを制御するタワーコンポーネント
	/// </summary>
	public class GachaShowcaseController : GameBehaviour
	{
		[SerializeField]
		private Transform _bannerParent;

		[SerializeField]
		private GameObject _showcaseObject;

		[SerializeField]
		private GameObject _movieSkipFrameObject;

		private GachaSceneController _gachaSceneController;

		private string _gachaBannerReaded = "GachaBannerReaded";

		private string _gachaBgAnimation = "GachaBg";

		private readonly string _bannerPrefabName = "Gacha/GachaBanner.prefab";

		/// <summary>
		/// Filled by _CreateGachaBanner, walked by DestroyPage, and cleared at the start of each
		/// BuildPage.
		/// </summary>
		private List<GachaBanner> _gachaBanners = new List<GachaBanner>();

		public void Initialize(GachaSceneController controller)
		{
			_gachaSceneController = controller;
		}

		/// <summary>
		/// The hall list is stored at once, but the product list only when the returned stream
		/// runs. Each subscription clears the list and appends free products before gem products.
		/// That order decides what BuildPage's FirstOrDefault finds for a hall that has both.
		/// </summary>
		public IObservable<Unit> CreateGachaProductList()
		{
			var gachaHallModelList = _gachaSceneController.GachaServiceManager.GachaHallRepository.CreateAll();
			_gachaSceneController.SetGachaHallList(gachaHallModelList);

			var showcase = new GachaShowcase();
			var freeGachaStream = showcase.GetGachas(VirtualCurrency.Free);
			var gemGachaStream = showcase.GetGachas(VirtualCurrency.Gem);

			var gachaProductList = new List<GachaProduct>();
			return Observable.ReturnUnit()
				.Do(_ => gachaProductList.Clear())
				.SelectMany(_ => freeGachaStream)
				.Do(a => gachaProductList.AddRange(a))
				.SelectMany(_ => gemGachaStream)
				.Do(a => gachaProductList.AddRange(a))
				.Do(_ => _gachaSceneController.SetGachaProductList(gachaProductList))
				.AsUnitObservable();
		}

		public void BuildPage(Action<uint> onTouchBanner)
		{
			GameAudioManager manager = Singleton<GameAudioManager>.Instance;
			manager.PlayBGM(GameAudioManager.BankType.BGM_Common, "bgm_gacha");

			//GachaMovieの制御でGameObjectがアクティブだと正常に呼ばれないのでここは非アクティブ確定
			_movieSkipFrameObject.SetActive(false);

			// ガシャリストがなければ準備中
			if (_gachaSceneController.GachaHallList == null) return;

			// Passed to the free banner as the number of draws the dust covers, rounded down: 250
			// dust at a price of 100 gives 2.
			var currentDust = _gachaSceneController.UserProfile.UserProfileModel.DustNum;

			var prefab = Singleton<ResourceManager>.Instance.Load<GameObject>(_bannerPrefabName, true);
			MANA_ASSERT.IsNotNull(prefab, string.Format("Prefab[{0}]がありません", _bannerPrefabName));
			_gachaBanners.Clear();
			// Halls are visited in ascending DispOrder. A hall gets no banner when it has no
			// product under its buy limit, when the current JST time lies outside that product's
			// open and close times, or when its currency is neither free nor gem.
			_gachaSceneController.GachaHallList.OrderBy(a => a.DispOrder).ToList().ForEach(gachaHallModel =>
			{
				var gachaProduct = _gachaSceneController.GachaProductList.FirstOrDefault(gacha =>
					gacha.GachaHallId == gachaHallModel.ID && !gacha.IsReachedBuyLimit());
				if (gachaProduct == null) return;

				if (!DateTimeUtil.IsInPeriod(TimeManager.Instance.GetCurrentJSTTime(),
					TimeManager.Instance.GetJSTTime(gachaProduct.OpenedAt.ToDateTime().ToUniversalTime()),
					TimeManager.Instance.GetJSTTime(gachaProduct.ClosedAt.ToDateTime().ToUniversalTime())))
				{
					return;
				}

				if (gachaProduct.CurrencyId == VirtualCurrency.Free.Id)
				{
					_CreateFreeGachaBanner(prefab, gachaHallModel.ID, gachaProduct.ClosedAt,
						(int)Mathf.Floor(currentDust / (int) gachaProduct.Price), onTouchBanner);
				}
				else if (gachaProduct.CurrencyId == VirtualCurrency.Gem.Id)
				{
					_CreateVariousGachaGemBanner(prefab, gachaHallModel, gachaProduct.ClosedAt, onTouchBanner);
				}
			});

			_gachaSceneController.GachaBgContainer.Set(GachaBgContainer.BgType.GachaTemple);
		}

		public void DestroyPage()
		{
			foreach (var banner in _gachaBanners)
			{
				UnityEngine.Object.Destroy(banner.CachedTransform.gameObject);
			}
		}

		/// <summary>
		/// Free banners never show the first-show highlight or ticket info; the seen key is only
		/// written when it is missing.
		/// </summary>
		private void _CreateFreeGachaBanner(GameObject prefab, uint gachaHallId, UnixTime closedAt, int dustCount, Action<uint> onTouchBanner)
		{
			var banner = _CreateGachaBanner(prefab, gachaHallId, closedAt, onTouchBanner);
			banner.FirstShow(false);
			banner.ShowTicketInfo(false);

			var keyString = string.Format("{0}{1}", PlayerPreferenceKey.GachaBannerFirstShow.ToString(), gachaHallId);
			if (!PreferenceAccessor.PreferenceAccessor.Instance.HasKey(keyString))
			{
				PreferenceAccessor.PreferenceAccessor.Instance.SetInt(keyString, 1);
				PreferenceAccessor.PreferenceAccessor.Instance.Save();
			}
		}

		private void _CreateVariousGachaGemBanner(GameObject prefab, GachaHallModel gachaHallModel, UnixTime closedAt, Action<uint> onTouchBanner)
		{
			// A rank-up sale hall gets a banner only while the user's time-limited sale record
			// exists and is enabled. Its countdown ends at whichever comes first, so a sale
			// closing at 1000 and a product closing at 2000 give 1000.
			if (gachaHallModel.IsRankUpSaleGacha())
			{
				var userTimeLimitedSaleGachaModel = _gachaSceneController.GachaServiceManager.UserTimeLimitedSaleGachaRepository.CreateByGachaHallId(gachaHallModel.ID);
				if (userTimeLimitedSaleGachaModel == null || !userTimeLimitedSaleGachaModel.IsEnableTimeLimitedSaleGacha())
				{
					return;
				}
				var timeLimitedSaleCloseAt = userTimeLimitedSaleGachaModel.GetTimeLimitedSaleCloseUnixTime();
				var closeAt = (timeLimitedSaleCloseAt < closedAt) ? timeLimitedSaleCloseAt : closedAt;
				_CreateGachaGemBanner(prefab, gachaHallModel.ID, closeAt, gachaHallModel.PayableResourceType, onTouchBanner);
			}
			else
			{
				_CreateGachaGemBanner(prefab, gachaHallModel.ID, closedAt, gachaHallModel.PayableResourceType, onTouchBanner);
			}
		}

		private void _CreateGachaGemBanner(GameObject prefab, uint gachaHallId, UnixTime closedAt, PayableResourceType payableResourceType, Action<uint> onTouchBanner)
		{
			var banner = _CreateGachaBanner(prefab, gachaHallId, closedAt, onTouchBanner);

			// All shows the user's tickets for this hall; GemOnly hides ticket info. Any other
			// value fails the assertion, after the banner was already created and kept.
			switch(payableResourceType)
			{
				case PayableResourceType.All:
					banner.ShowTicketInfo(true);
					banner.SetTicketNum(gachaHallId, _gachaSceneController.GachaServiceManager.GetUserTicket(gachaHallId));
					break;
				case PayableResourceType.GemOnly:
					banner.ShowTicketInfo(false);
					break;
				default:
					MANA_ASSERT.Fail(ErrorCode.UNEXPECTED_VALUE, "不正な PayableResourceType です: " + payableResourceType.ToString());
					break;
			}

			var keyString = string.Format("{0}{1}", PlayerPreferenceKey.GachaBannerFirstShow.ToString(), gachaHallId);
			// The highlight shows only on the first build where the key is missing or not 1. The
			// key is then set to 1 and saved at once, so later builds show the banner as seen.
			if (PreferenceAccessor.PreferenceAccessor.Instance.HasKey(keyString) && PreferenceAccessor.PreferenceAccessor.Instance.GetInt(keyString, 0) == 1)
			{
				banner.FirstShow(false);
			}
			else
			{
				banner.FirstShow(true);
				PreferenceAccessor.PreferenceAccessor.Instance.SetInt(keyString, 1);
				PreferenceAccessor.PreferenceAccessor.Instance.Save();
			}
		}

		private GachaBanner _CreateGachaBanner(GameObject prefab, uint gachaHallId, UnixTime closedAt, Action<uint> onTouchBanner)
		{
			var bannerObject = UnityEngine.Object.Instantiate(prefab);
			// SetParent keeps the world transform, so under a scaled parent the local scale may
			// not be one; it is reset next.
			bannerObject.transform.SetParent(_bannerParent);
			bannerObject.GetComponent<RectTransform>().localScale = Vector3.one;
			bannerObject.SetActive(true);

			var banner = bannerObject.GetComponent<GachaBanner>();
			MANA_ASSERT.IsNotNull(banner, string.Format("Prefab[{0}]にGachaBannerComponentがアタッチされていません", prefab.name));
			banner.touchHandler = onTouchBanner;
			banner.SetImage(gachaHallId, GameSingleton<LocalizationManager>.Instance.Language);
			banner.SetRemainTime(_gachaSceneController.GetRemainTime(closedAt));
			_gachaBanners.Add(banner);
			return banner;
		}
	}
}
